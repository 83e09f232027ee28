/*
 * Plays the menu, table and shop through Host, either by typed commands or by calling the scene
 * components directly, and checks balances, bet texts, scores and result screens. The constructor
 * gives each test an empty PlayerPrefs store and a freshly loaded menu. Round swaps the deck for
 * chosen cards and feeds the engine frame by frame, so a deal takes exactly those cards.
 * RunUntilIdle then drains every waiting coroutine, and the assertions read the table's state
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scenes as the host builds them, from the menu, with a PlayerPrefs file of its own.
/// </summary>
public class GameTests
{
    /// <summary>
    /// PlayerPrefs reads this variable on every access, so a new name per test starts from an empty
    /// store; the first test checks that the loaded menu then holds 10 coins.
    /// </summary>
    public GameTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Host.Open();
    }

    /// <summary>
    /// Confirms the bet and deals chosen cards: the dealer's two, the player's two, then the cards left to draw.
    /// </summary>
    private static void Round(int[] dealer, int[] player, params int[] draws)
    {
        // Only the dealer's two prefabs go into FixedDeck, so the deck built on confirm holds just
        // them.
        Host.Manager.FixedDeck = dealer.Select(n => Host.Card("c" + n, n)).ToList();
        Host.BetManager.ConfirmBet();
        // Each batch is added only after the deck has run empty. That way the player's pair
        // follows the dealer's, and the draws stay in Deck for hits and the dealer's turn.
        foreach (int[] cards in new[] { player, draws })
        {
            while (Host.Manager.Deck.Count > 0)
            {
                Engine.Step();
            }
            // Instantiate adds each copy to the scene and runs its Awake; default places it at the
            // origin.
            Host.Manager.Deck.AddRange(cards.Select(n => UnityEngine.Object.Instantiate(Host.Card("c" + n, n), default, Quaternion.identity)));
        }
        RunUntilIdle();
    }

    /// <summary>
    /// Stops once no coroutine waits, with no frame limit, unlike the capped loop in the stand
    /// test.
    /// </summary>
    private static void RunUntilIdle()
    {
        while (Engine.Step())
        {
        }
    }

    /// <summary>
    /// Returns null while the screen is hidden, so an assertion can tell a hidden screen from an
    /// empty text.
    /// </summary>
    private static string Shown(GameObject screen, Text bet)
    {
        return screen.activeSelf ? bet.text : null;
    }

    [Fact]
    public void MenuGivesTenCoinsThenPlayShopAndExitWork()
    {
        Assert.Equal(10, PlayerPrefs.GetInt("Money"));
        Assert.True(Host.Click("play"));
        Assert.Equal("10c", Host.UI.Money.text);
        Assert.True(Host.Click("menu"));
        Assert.True(Host.Click("shop"));
        Assert.True(Host.Click("next"));
        Assert.True(Host.Click("menu"));
        Assert.True(Host.Click("exit"));
        // Exit only clears isPlaying; the next test's Open sets it back.
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void BetSliderTopsAtHalfTheBalancePlusOneAndConfirmTakesTheStake()
    {
        Host.Click("play");
        var slider = Host.BetManager.Bet_Slider;
        // With 10 coins the top is 10 / 2 + 1 = 6, and the slider starts at 2.
        Assert.Equal((6f, 2f, "2c"), (slider.maxValue, slider.value, Host.BetManager.Bet_Text.text));
        // 9 is clamped to the top, 6, and confirming takes it: 10 - 6 = 4.
        Host.Click("bet 9");
        Assert.Equal("6c", Host.BetManager.Bet_Text.text);
        Host.Click("confirm");
        Assert.Equal("4c", Host.UI.Money.text);
        Assert.False(Host.BetManager.BetScreen.activeSelf);
    }

    [Fact]
    public void DealLaysTwoCardsEachFaceUpInTheirRowsAndShowsTheScores()
    {
        Host.Click("play");
        double start = Engine.time;
        Host.Click("confirm");
        var manager = Host.Manager;
        // Four deals 0.35 s apart, then the last score's one second pause.
        Assert.Equal(2.4, Engine.time - start, 3);
        // 52 cards less the 4 dealt leaves 48.
        Assert.Equal((2, 2, 48), (manager.Dealler.Count, manager.Player.Count, manager.Deck.Count));
        Assert.All(manager.Dealler, c => Assert.Equal(2.4f, c.transform.position.y));
        Assert.All(manager.Player, c => Assert.Equal(-2.6f, c.transform.position.y));
        Assert.All(manager.Player.Concat(manager.Dealler), c => Assert.True(c.GetComponent<Card>().IsFlip()));
        Assert.Equal(manager.Player.Sum(c => c.GetComponent<Card>().GetNumber()).ToString(), Host.UI.TPlayerScore.text);
        Assert.Equal(manager.Dealler.Sum(c => c.GetComponent<Card>().GetNumber()).ToString(), Host.UI.TDeallerScore.text);
    }

    [Fact]
    public void HitDrawsBehindTheWallAndOver21Loses()
    {
        Host.Click("play");
        // Player 20 against dealer 17; Continue is called directly, so no frame runs before the
        // checks, yet the drawn 10 already counts (30) and the wall still blocks stand.
        Round(new[] { 10, 7 }, new[] { 10, 10 }, 10);
        Host.Manager.Continue();
        Assert.Equal("30", Host.UI.TPlayerScore.text);
        Assert.False(Host.Click("stand"));
        RunUntilIdle();
        // The default stake is 2: 10 - 2 = 8.
        Assert.Equal("- 2c", Shown(Host.UI.LoseScreen, Host.UI.LoseBet));
        Assert.Equal("8c", Host.UI.Money.text);
    }

    [Fact]
    public void HandStopsAtSixCardsAndTheWallComesDown()
    {
        Host.Click("play");
        // Five 2s drawn onto the pair make six cards and 12; the hand stops there, and stand is
        // clickable again.
        Round(new[] { 10, 8 }, new[] { 2, 2 }, 2, 2, 2, 2, 2);
        for (int i = 0; i < 5; i++)
        {
            Host.Click("hit");
        }
        Assert.Equal((6, "12"), (Host.Manager.Player.Count, Host.UI.TPlayerScore.text));
        Assert.True(Host.Click("stand"));
    }

    [Fact]
    public void StandLetsTheDealerDrawTo17AndTheHigherScoreWins()
    {
        Host.Click("play");
        // The dealer's 15 draws the 2 to 17 and stops, and 20 beats 17, so the stake of 2 pays 4:
        // 10 - 2 + 4 = 12.
        Round(new[] { 10, 5 }, new[] { 10, 10 }, 2);
        Host.Click("stand");
        Assert.Equal("+ 4c + 0", Shown(Host.UI.WinScreen, Host.UI.WinBet));
        Assert.Equal("12c", Host.UI.Money.text);
        Host.Click("ok");
        // Six cards end the dealer's turn under 17 too; the stand is stepped by hand, as it once never ended.
        Round(new[] { 2, 2 }, new[] { 10, 10 }, 2, 2, 3, 3);
        // The dealer starts at 4 and draws 2, 2, 3 and 3 to 14 on six cards, still losing to 20:
        // 12 - 2 + 4 = 14. The 100-frame cap makes a turn that keeps going fail the assertions
        // instead of hanging.
        Host.Manager.Stop();
        for (int i = 0; i < 100 && Engine.Step(); i++)
        {
        }
        Assert.Equal(("+ 4c + 0", "14c"), (Shown(Host.UI.WinScreen, Host.UI.WinBet), Host.UI.Money.text));
    }

    [Fact]
    public void DealerBustPaysTwiceTheBetPlusExtraThenTheRoundResets()
    {
        PlayerPrefs.SetInt("Extra", 3);
        Host.Click("play");
        // The dealer's 16 draws the 8 to 24; the win pays 4 plus the stored Extra of 3: 10 - 2 + 4
        // + 3 = 15.
        Round(new[] { 10, 6 }, new[] { 8, 8 }, 8);
        Host.Click("stand");
        Assert.Equal("+ 4c + 3", Shown(Host.UI.WinScreen, Host.UI.WinBet));
        Assert.Equal("15c", Host.UI.Money.text);
        // Checked while the win screen is still up: hands, scores and the bet screen have already
        // been reset.
        Assert.Empty(Host.Manager.Player.Concat(Host.Manager.Dealler));
        Assert.Equal(("-", "-"), (Host.UI.TPlayerScore.text, Host.UI.TDeallerScore.text));
        Assert.True(Host.BetManager.BetScreen.activeSelf);
        Host.Click("ok");
        Assert.False(Host.UI.WinScreen.activeSelf);
    }

    [Fact]
    public void NaturalPaysTripleAndTheDealersNaturalLoses()
    {
        Host.Click("play");
        // An ace and a 10 make 21 in two cards, paying 3 × 2 = 6: 10 - 2 + 6 = 14; the dealer's
        // own natural then counts as a loss, 14 - 2 = 12.
        Round(new[] { 9, 9 }, new[] { 11, 10 });
        Host.Click("stand");
        Assert.Equal("+ 6c + 0", Shown(Host.UI.BlackJackScreen, Host.UI.BlackJackBet));
        Assert.Equal("14c", Host.UI.Money.text);
        Host.Click("ok");
        Round(new[] { 11, 10 }, new[] { 9, 9 });
        Host.Click("stand");
        Assert.Equal("- 2c", Shown(Host.UI.BlackJackScreen, Host.UI.BlackJackBet));
        Assert.Equal("12c", Host.UI.Money.text);
    }

    [Fact]
    public void TwoAcesMakeTwelve()
    {
        Host.Click("play");
        // 11 + 11 would be 22, so the score counts 12 instead.
        Round(new[] { 10, 8 }, new[] { 11, 11 });
        Assert.Equal("12", Host.UI.TPlayerScore.text);
    }

    [Fact]
    public void TieLosesTheSlidersStakeAndAnEmptyBalanceIsRefilledToTen()
    {
        PlayerPrefs.SetInt("Money", 3);
        Host.Click("play");
        // 18 against 18 counts as a loss: 3 - 2 leaves 1.
        Round(new[] { 10, 8 }, new[] { 9, 9 });
        Host.Click("stand");
        Assert.Equal("- 2c", Shown(Host.UI.LoseScreen, Host.UI.LoseBet));
        Host.Click("ok");
        // With 1 coin left the slider tops out at 1, and that is the stake.
        Round(new[] { 10, 8 }, new[] { 9, 9 });
        Host.Click("stand");
        Assert.Equal("- 1c", Shown(Host.UI.LoseScreen, Host.UI.LoseBet));
        // The second loss empties the balance, which reads 10c after the refill.
        Assert.Equal("10c", Host.UI.Money.text);
    }

    [Fact]
    public void BetOfZeroIsRefused()
    {
        Host.Click("play");
        // "bet 0" sets the slider to 0, and the refused confirm leaves the balance, bet screen and
        // empty deck as they were.
        Host.Click("bet 0");
        Host.Click("confirm");
        Assert.True(Host.BetManager.BetScreen.activeSelf);
        Assert.Equal(("10c", 0), (Host.UI.Money.text, Host.Manager.Deck.Count));
    }

    [Fact]
    public void BalanceIsTheSameInTheShopAndInTheNextRun()
    {
        Host.Click("play");
        Host.Click("confirm");
        Host.Click("menu");
        Host.Click("shop");
        Assert.Equal("8c", Host.Shop.GetComponent<UI_Objects>().Money.text);
        // Reopens the menu on the same prefs file, as a new run would.
        Host.Open();
        Host.Click("play");
        Assert.Equal("8c", Host.UI.Money.text);
    }

    [Fact]
    public void ShopSellsCatsItsBalanceCoversAndTheirExtraShowsOnTheBet()
    {
        PlayerPrefs.SetInt("Money", 300);
        Host.Click("shop");
        var shop = Host.Shop;
        // Cats not yet bought show black with their names hidden.
        Assert.Equal((Color.black, false), (shop.Cat_2.GetComponent<Image>().color, shop.Cat_2_name.gameObject.activeSelf));
        Host.Click("buy 100");
        Assert.Equal((Color.white, true), (shop.Cat_2.GetComponent<Image>().color, shop.Cat_2_name.gameObject.activeSelf));
        // Once bought, the button's object is hidden, so a second buy is not there.
        Assert.False(Host.Click("buy 100"));
        Host.Click("buy 200");
        // 300 - 100 - 200 = 0 leaves nothing for the 400 cat, which stays black; Extra reaches 3
        // with the two cats bought.
        Host.Click("buy 400");
        Assert.Equal(Color.black, shop.Cat_4.GetComponent<Image>().color);
        Assert.Equal((0, 3), (PlayerPrefs.GetInt("Money"), PlayerPrefs.GetInt("Extra")));
        Host.Click("menu");
        Host.Click("play");
        Assert.Equal("2c + 3", Host.BetManager.Bet_Text.text);
    }

    [Fact]
    public void GalleryStepsBetweenTheFirstAndTheFourthCat()
    {
        Host.Click("shop");
        // "prev" at the first cat stays at 1, and four presses of "next" stop at the fourth cat.
        Host.Click("prev");
        Assert.Equal(1, Host.Gallery.currentCat);
        for (int i = 0; i < 4; i++)
        {
            Host.Click("next");
        }
        Assert.Equal((4, "3to4"), (Host.Gallery.currentCat, Host.Gallery._Animator.lastTrigger));
        Host.Click("prev");
        Assert.Equal((3, "4to3"), (Host.Gallery.currentCat, Host.Gallery._Animator.lastTrigger));
    }
}
