/*
 * Lets the player choose a bet with a slider before each round and shows it with any saved Extra
 * bonus. When the bet is confirmed, it subtracts the bet from the saved money and tells Manager to
 * deal.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetManager : MonoBehaviour
{
    private Money _Money;
    private Manager _Manager;

    public int bet;
    public GameObject BetScreen;
    public Slider Bet_Slider;
    public Text Bet_Text;
    private void Awake() 
    {
        _Money = GetComponent<Money>();
        _Manager = GetComponent<Manager>();
    }

    private void Start()
    {
        ActiveBetScreen();
        UpdateBet();
    }

    public void ActiveBetScreen()
    {
        BetScreen.SetActive(true);
        // The cap is half the balance plus one, using integer division. With 20 coins the slider
        // tops out at 11.
        Bet_Slider.maxValue = _Money.GetMoney() / 2 + 1;
        Bet_Slider.value = 2;
        bet = (int)Bet_Slider.value;
    }

    public void UpdateBet()
    {
        bet = (int)Bet_Slider.value;
        if (PlayerPrefs.GetInt("Extra") != 0)
        {
            Bet_Text.text = bet + "c + " + PlayerPrefs.GetInt("Extra");
        }
        else
        {
            Bet_Text.text = bet + "c";
        }
    }
    public void ConfirmBet()
    {
        // A zero bet never starts the round, so the bet screen stays open.
        if (bet != 0)
        {
            BetScreen.SetActive(false);
            _Money.SetMoney(_Money.GetMoney() - bet);
            _Manager.AfterStart();
        }
    }

    public int GetBet()
    {
        return bet;
    }
}
