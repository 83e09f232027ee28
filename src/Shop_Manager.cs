/*
 * Runs the cat shop. Buying a cat deducts its price through Money and marks it as owned in
 * PlayerPrefs. UpdateStore then redraws each slot and recomputes the Extra bonus, which BetManager
 * displays and Manager adds to winnings.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_Manager : MonoBehaviour
{
    public GameObject Cat_2, Cat_3, Cat_4;
    public Text Cat_2_name, Cat_3_name, Cat_4_name;
    public Button Cat_2_button, Cat_3_button, Cat_4_button;
    private Money _Money;
    private void Start()
    {
        _Money = GetComponent<Money>();
        UpdateStore();
    }
    public void UpdateStore()
    {
        // Extra adds 1, 2 and 3 for owned cats 2, 3 and 4, so owning all three gives 6.
        int extra = 0;
        //cat 2
        if (PlayerPrefs.GetInt("Cat2") == 0)
        {
            // An unowned cat shows as a black silhouette with its name hidden and its buy button
            // left as it is.
            Cat_2.GetComponent<Image>().color = Color.black;
            Cat_2_name.gameObject.SetActive(false);
        }
        else
        {
            Cat_2.GetComponent<Image>().color = Color.white;
            Cat_2_name.gameObject.SetActive(true);
            // An owned cat turns white with its name shown, and its buy button is hidden so it
            // cannot be bought again.
            Cat_2_button.gameObject.SetActive(false);
            extra++;
        }
        //cat 3
        if (PlayerPrefs.GetInt("Cat3") == 0)
        {
            Cat_3.GetComponent<Image>().color = Color.black;
            Cat_3_name.gameObject.SetActive(false);
        }
        else
        {
            Cat_3.GetComponent<Image>().color = Color.white;
            Cat_3_name.gameObject.SetActive(true);
            Cat_3_button.gameObject.SetActive(false);
            extra += 2;
        }
        //cat 4
        if (PlayerPrefs.GetInt("Cat4") == 0)
        {
            Cat_4.GetComponent<Image>().color = Color.black;
            Cat_4_name.gameObject.SetActive(false);
        }
        else
        {
            Cat_4.GetComponent<Image>().color = Color.white;
            Cat_4_name.gameObject.SetActive(true);
            Cat_4_button.gameObject.SetActive(false);
            extra += 3;
        }


        PlayerPrefs.SetInt("Extra", extra);
    }

    public void BuyCat(int priece)
    {
        // A price above the balance returns before anything is saved.
        if (_Money.GetMoney() >= priece)
        {
            _Money.SetMoney(_Money.GetMoney() - priece);
        }
        else
        {
            return;
        }

        // The price alone selects the cat: 100 unlocks cat 2, 200 unlocks cat 3 and 400 unlocks
        // cat 4.
        switch (priece)
        {
            case 100:
                PlayerPrefs.SetInt("Cat2", 1);
                break;
            case 200:
                PlayerPrefs.SetInt("Cat3", 1);
                break;
            case 400:
                PlayerPrefs.SetInt("Cat4", 1);
                break;
        }
        // Refreshes the slots and the Extra bonus right after the purchase.
        UpdateStore();
    }
}
