/*
 * Runs one blackjack round. Once the bet is confirmed, it copies the prefab deck, deals two cards
 * to the dealer and two to the player, and rescores a hand after each draw. The player draws
 * through Continue and stands through Stop, which hands control to the dealer loop in DeallerIA.
 * UpdateScore ends the round on a bust; otherwise WinCondition compares the scores. EndTurn shows
 * a result screen, pays out through AjustReward and clears every hand before the next bet. The
 * shared _isDealler flag decides which side Continue, AjustHand and UpdateScore act on, so it must
 * be set before each draw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Manager : MonoBehaviour
{
    /// <summary>
    /// FixedDeck holds the prefabs, and Deck holds the live copies not yet drawn, rebuilt by
    /// CreatDeck each round.
    /// </summary>
    public List<GameObject> FixedDeck;
    public List<GameObject> Deck;
    public List<GameObject> Player;
    public List<GameObject> Dealler;
    public int playerScore, deallerScore;
    /// <summary>
    /// True while the dealer's hand is the one being drawn, laid out and scored.
    /// </summary>
    public bool _isDealler;

    private UI_Objects _UI_Objects;
    private Money _Money;
    private BetManager _BetManager;

    void Awake()
    {
        _UI_Objects = GetComponent<UI_Objects>();
        _Money = GetComponent<Money>();
        _BetManager = GetComponent<BetManager>();
    }
    private void Start()
    {
        // Only the bet screen opens here; the deal starts when ConfirmBet calls AfterStart.
        _BetManager.ActiveBetScreen();
    }
    public void AfterStart() 
    {
        StartCoroutine(SetGame());
    }

    public IEnumerator SetGame()
    {
        CreatDeck();

        yield return new WaitForSeconds(.35f);

        // The flag is true for both dealer draws, so AjustHand lays those cards out at the top and
        // their scoring goes to deallerScore. It is cleared before the player's two draws.
        _isDealler = true;
        Continue(Dealler);

        yield return new WaitForSeconds(.35f);

        Continue(Dealler);
        _isDealler = false;

        yield return new WaitForSeconds(.35f);

        Continue(Player);

        yield return new WaitForSeconds(.35f);

        Continue(Player);
    }

    public void ResetGame()
    {
        DeleteHand(Player);
        DeleteHand(Dealler);
        DeleteHand(Deck);
        UpdateScore(Dealler, false);
        UpdateScore(Player, true);
        // Dropping the wall re-enables input, and calling Start reopens the bet screen for the
        // next round.
        GetUI().InvisibleWall.SetActive(false);
        Start();
    }

    /// <summary>
    /// Destroys every card object, then empties the list so no destroyed references remain.
    /// </summary>
    public void DeleteHand(List<GameObject> Hand)
    {
        foreach(GameObject card in Hand)
        {
            Destroy(card);
        }
        Hand.Clear();
    }

    public void Continue()
    {
        if (!_isDealler)
        {
            // InvisibleWall blocks input until UpdateScore turns it off after its one second
            // pause; a full hand draws nothing, so the wall stays down.
            GetUI().InvisibleWall.SetActive(Player.Count <= 5);
            Continue(Player);

        }
        else
        {
            Continue(Dealler);
        }
    }
    public void Continue(List<GameObject> Hand)
    {
        // A hand holds at most six cards, because a draw happens only while it holds five or
        // fewer.
        if (Hand.Count <= 5)
        {
            GetCard(Hand);
            AjustHand(Hand);
            // The current _isDealler value is passed in and decides which score field and text are
            // updated.
            StartCoroutine(UpdateScore(Hand, _isDealler));
        }
    }
    public void Stop()
    {
        GetUI().InvisibleWall.SetActive(true);
        // After the deal the flag is false, so toggling it makes the dealer's hand the target of
        // the draws in DeallerIA.
        _isDealler = !_isDealler;

        StartCoroutine("DeallerIA");
    }

    private IEnumerator DeallerIA()
    {
        // The dealer keeps drawing until it reaches 17 or holds six cards. If it then goes over 21,
        // UpdateScore ends the round as a player win and WinCondition is skipped.
        while (deallerScore < 17 && Dealler.Count <= 5)
        {
            yield return new WaitForSeconds(1f);
            Continue(Dealler);
        }
        if(deallerScore <= 21)
        {
            yield return new WaitForSeconds(1f);
            WinCondition();
        }
    }

    private void WinCondition()
    {
        // Ties go to the dealer: at 19 against 19 the losing branch runs.
        if (playerScore > deallerScore)
        {
            EndTurn(true);
        }
        else
        {
            EndTurn(false);
        }
    }

    private void EndTurn(bool win)
    {
        if (win)
        {
            // A natural is 21 with exactly two cards. Both sides share the BlackJack screen, and
            // the win flag chooses the payout.
            if (playerScore == 21 && Player.Count == 2)
            {
                GetUI().BlackJackScreen.SetActive(true);
                AjustReward(GetUI().BlackJackScreen, true);
            }
            else
            {
                GetUI().WinScreen.SetActive(true);
                AjustReward(GetUI().WinScreen, true);
            }

        }
        else
        {
            if (deallerScore == 21 && Dealler.Count == 2)
            {
                GetUI().BlackJackScreen.SetActive(true);
                AjustReward(GetUI().BlackJackScreen, false);
            }
            else
            {
                GetUI().LoseScreen.SetActive(true);
                AjustReward(GetUI().LoseScreen, false);
            }

        }

        ResetGame();
        GetUI().TPlayerScore.text = "-";
        GetUI().TDeallerScore.text = "-";
    }

    /// <summary>
    /// Each prefab is instantiated at the origin. Drawn cards are removed from Deck, so no card
    /// repeats within a round.
    /// </summary>
    public void CreatDeck()
    {
        foreach (GameObject cartaPrefab in FixedDeck)
        {
            GameObject carta = Instantiate(cartaPrefab, Vector3.zero, Quaternion.identity);
            Deck.Add(carta);
        }
    }
    
    public void GetCard(List<GameObject> Hand)
    {
        // The integer Random.Range excludes its upper bound, so the index stays inside Deck.
        int index = Random.Range(0, Deck.Count);
        Hand.Add(Deck[index]);
        Deck.RemoveAt(index);
        
    }

    /// <summary>
    /// Sums the card values. If a counted ace pushes the total past 21, that ace becomes 1 and the
    /// hand is rescored in a fresh coroutine. For example, ace, ace and 9 total 31, one ace drops
    /// to 1, and the rescore gives 21.
    /// </summary>
    public IEnumerator UpdateScore(List<GameObject> Hand, bool isDealler)
    {
        int score = 0;
        bool containAs = false;
        Card tempCard = null;

        foreach (GameObject o in Hand)
        {
            score += o.GetComponent<Card>().GetNumber();
            if(o.GetComponent<Card>().GetNumber() == 11)//11
            {
                // Keeps the last card in the hand that still counts 11.
                tempCard = o.GetComponent<Card>();
                containAs = true;
            }
        }
        if(containAs && score > 21)
        {
            tempCard.SetNumber(1);
            StartCoroutine(UpdateScore(Hand, isDealler));
            yield break;
        }
        if(!isDealler)
        {
            playerScore = score;
            GetUI().TPlayerScore.text = score.ToString();
        }
        else//dealler
        {
            deallerScore = score;
            GetUI().TDeallerScore.text = score.ToString();
        }
        // The one-second pause lets the score be read before a bust ends the round.
        yield return new WaitForSeconds(1f);
        if (score > 21)
        {
            // A dealer bust is a player win, and a player bust is a loss.
            if (isDealler)
            {
                EndTurn(true);
            }
            else
            {
                EndTurn(false);
            }
        }

        // Lifts the wall set by Continue or Stop, which re-enables input.
        GetUI().InvisibleWall.SetActive(false);
    }

    /// <summary>
    /// Player cards spread rightward from x -1.2 at y -2.6, and dealer cards spread leftward from x
    /// 1.3 at y 2.4. For example, the player's third card (index 2) lands at x -0.2. The z offset
    /// of 0.01 per card separates overlapping cards, and every card in the hand is turned face up.
    /// </summary>
    public void AjustHand(List<GameObject> Hand)
    {
        int index = 0;
        foreach (GameObject o in Hand)
        {
            if (!_isDealler)
            {
                Vector3 temp = o.transform.position;
                temp.x = -1.2f + 0.5f * index;
                temp.y = -2.6f;
                temp.z = (-0.01f * index);
                o.transform.position = temp;
            }
            else //dealler
            {
                Vector3 temp = o.transform.position;
                temp.x = 1.3f - 0.5f * index;
                temp.y = 2.4f;
                temp.z = (0.01f * index);
                o.transform.position = temp;
            }
            index++;
            o.GetComponent<Card>().SetFlip(true);
        }
    }

    private UI_Objects GetUI()
    {
        return _UI_Objects;
    }

    /// <summary>
    /// A win pays twice the bet plus Extra, and a blackjack win pays three times the bet plus
    /// Extra. For example, a bet of 5 with Extra 3 pays 13 or 18. A loss adds nothing, because
    /// ConfirmBet already took the bet.
    /// </summary>
    public void AjustReward(GameObject gameObject, bool win)
    {
        if (gameObject == GetUI().WinScreen)
        {
            GetUI().WinBet.text = "+ " + (_BetManager.GetBet() * 2) + "c + " + PlayerPrefs.GetInt("Extra");
            _Money.SetMoney(_Money.GetMoney() + (_BetManager.GetBet() * 2) + PlayerPrefs.GetInt("Extra"));
        }
        if (gameObject == GetUI().LoseScreen)
        {
            GetUI().LoseBet.text = "- " + _BetManager.GetBet() + "c";
        }
        if (gameObject == GetUI().BlackJackScreen)
        {
            if (win)
            {
                GetUI().BlackJackBet.text = "+ " + (_BetManager.GetBet() * 3) + "c + " + PlayerPrefs.GetInt("Extra");
                _Money.SetMoney(_Money.GetMoney() + (_BetManager.GetBet() * 3) + PlayerPrefs.GetInt("Extra"));
            }
            else
            {
                GetUI().BlackJackBet.text = "- " + _BetManager.GetBet() + "c";
            }
        }

        // An empty balance is reset to 10 so that another bet is possible.
        if (_Money.GetMoney() == 0)
        {
            _Money.SetMoney(10);
        }
    }
}
