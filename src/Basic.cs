/*
 * Deactivates its own GameObject when SetDisactive is called, hiding it.
 */
using UnityEngine;

public class Basic : MonoBehaviour
{
    public void SetDisactive()
    {
        this.gameObject.SetActive(false);
    }
}
