/*
 * Loads scenes by name and quits the application. At start it seeds a balance of 10 coins when the
 * stored money is zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneManaging : MonoBehaviour
{
    public void Start()
    {
        if(PlayerPrefs.GetInt("Money") == 0)
        {
            PlayerPrefs.SetInt("Money", 10);
        }
    }
    public void LoandScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
