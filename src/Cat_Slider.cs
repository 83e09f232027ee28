/*
 * Moves an animated cat carousel between positions 1 and 4. Each move fires an Animator trigger
 * named after the step, such as "2to3", and then records the new position.
 */
using UnityEngine;

public class Cat_Slider : MonoBehaviour
{
    public Animator _Animator;
    public int currentCat;
    // Start is called before the first frame update
    void Start()
    {
        SetCurrentCat(1);
    }
    public void NextCat()
    {
        // Only positions up to 3 move forward, so 4 is the last one; from 3 the trigger is "3to4".
        if(GetCurrentCat() <= 3)
        {
            print(GetCurrentCat() + "to" + (GetCurrentCat() + 1));
            _Animator.SetTrigger(GetCurrentCat() + "to" + (GetCurrentCat() + 1));
            if (GetCurrentCat() <= 3)
            {
                SetCurrentCat(GetCurrentCat() + 1);
            }
        }
    }
    public void PreviousCat()
    {
        // Position 1 is the floor; from 2 the trigger "2to1" fires.
        if(GetCurrentCat() >= 2)
        {
            print(GetCurrentCat() + "to" + (GetCurrentCat() - 1));
            _Animator.SetTrigger(GetCurrentCat() + "to" + (GetCurrentCat() - 1));
            if (GetCurrentCat() >= 2)
            {
                SetCurrentCat(GetCurrentCat() - 1);
            }
        }
    }

    public void SetCurrentCat(int currentCat)
    {
        this.currentCat = currentCat;
    }
    public int GetCurrentCat()
    {
        return currentCat;
    }
}
