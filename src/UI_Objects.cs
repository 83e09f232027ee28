/*
 * Holds the scene's score texts, result screens with their bet labels, and the input-blocking
 * wall, and sets the balance text for Money.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Objects : MonoBehaviour
{
    public Text TPlayerScore, TDeallerScore, Money;
    public GameObject WinScreen;
    public Text WinBet;
    public GameObject LoseScreen;
    public Text LoseBet;
    public GameObject BlackJackScreen;
    public Text BlackJackBet;
    public GameObject InvisibleWall;

    public void UpdateMoneyText(string text)
    {
        this.Money.text = text;
    }
}
