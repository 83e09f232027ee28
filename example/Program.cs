// The host's part that Unity plays: it builds the Menu, Table and Shop scenes in code from the components of src/,
// wires their fields as the editor would, turns each typed line into a click and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the components of the scene being played and the host's screen. Buttons maps each command
/// to a test of whether it is shown and an action, and Lines holds text producers printed in order.
/// Scene clears both on each load, so they describe only the current scene.
/// </summary>
public static class Host
{
    /// <summary>
    /// Set by BuildTable and BuildShop on each load, so commands and tests reach the newest
    /// components; leaving a scene does not clear them.
    /// </summary>
    public static Manager Manager;
    public static BetManager BetManager;
    public static UI_Objects UI;
    public static Shop_Manager Shop;
    public static Cat_Slider Gallery;

    /// <summary>
    /// One back sprite shared by every card prefab.
    /// </summary>
    private static readonly Sprite Back = new Sprite("back");
    private static readonly List<GameObject> Cards = new List<GameObject>();
    /// <summary>
    /// Keyed by the exact command text, such as "buy 100" or "bet"; Click receives the number
    /// parsed from the command's second word.
    /// </summary>
    private static readonly Dictionary<string, (Func<bool> Shown, Action<int> Click)> Buttons = new();
    private static readonly List<Func<string>> Lines = new List<Func<string>>();
    /// <summary>
    /// The last screen printed, so Print writes only when something changed.
    /// </summary>
    private static string lastScreen;

    /// <summary>
    /// Runs before Host is first used, so the three scene builders are registered before Open loads
    /// "Menu".
    /// </summary>
    static Host()
    {
        SceneManager.Scenes["Menu"] = () => Scene("Menu", BuildMenu);
        SceneManager.Scenes["Table"] = () => Scene("Table", BuildTable);
        SceneManager.Scenes["Shop"] = () => Scene("Shop", BuildShop);
        // The 52 card prefabs, made outside any scene: in each suit 2 to 10, 10 for each face and 11 for the ace.
        foreach (char suit in "SHDC")
        {
            // A suit gives 9 + 3 + 1 = 13 cards, named like "10H", "QS" or "AC", with the sprite
            // sharing that name.
            for (int number = 2; number <= 10; number++)
            {
                Cards.Add(Card(number + "" + suit, number));
            }
            Cards.AddRange("JQK".Select(face => Card(face + "" + suit, 10)));
            Cards.Add(Card("A" + suit, 11));
        }
    }

    /// <summary>
    /// Reads commands until input ends or "exit" clears isPlaying, echoing each with "&gt; " so a
    /// piped transcript shows what was typed.
    /// </summary>
    public static void Main()
    {
        Open();
        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Click(line);
        }
    }

    /// <summary>
    /// Setting isPlaying again lets the host reopen after an exit, as each test does; LoadScene
    /// drops the previous scene's objects and coroutines.
    /// </summary>
    public static void Open()
    {
        Application.isPlaying = true;
        SceneManager.LoadScene("Menu");
        Print();
    }

    /// <summary>
    /// A click on a button on the screen, "bet N" moving the slider; then the engine runs until no coroutine waits.
    /// </summary>
    public static bool Click(string line)
    {
        // Removing empty entries lets "  buy   100 " match "buy 100".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return false;
        }
        // The whole normalized line is tried first, so multi-word keys like "buy 100" match;
        // otherwise the first word is used, so "bet 9" reaches "bet". A hidden button counts as
        // not there.
        if (!(Buttons.TryGetValue(string.Join(" ", words), out var button) || Buttons.TryGetValue(words[0], out button))
            || !button.Shown())
        {
            Console.WriteLine(line + ": not there");
            return false;
        }
        // A missing or non-numeric second word leaves number at 0, so "bet" alone moves the slider
        // to 0.
        int.TryParse(words.Length > 1 ? words[1] : "", out int number);
        button.Click(number);
        Print();
        // Printing after each frame shows every step of a timed deal, while unchanged frames print
        // nothing.
        while (Engine.Step())
        {
            Print();
        }
        return true;
    }

    /// <summary>
    /// A card prefab: its front sprite is named after the card.
    /// </summary>
    public static GameObject Card(string name, int number)
    {
        var card = new GameObject(name);
        card.AddComponent<SpriteRenderer>();
        var _Card = card.AddComponent<Card>();
        _Card.number = number;
        _Card.front = new Sprite(name);
        _Card.back = Back;
        return card;
    }

    /// <summary>
    /// The header is added first so it prints at the top, and build then appends the scene's lines
    /// in order.
    /// </summary>
    private static void Scene(string name, Action build)
    {
        Buttons.Clear();
        Lines.Clear();
        Lines.Add(() => "== " + name + " ==");
        build();
    }

    /// <summary>
    /// Each component gets an object of its own; made during a load, it joins the scene and
    /// receives Awake and Start.
    /// </summary>
    private static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    private static GameObject Hidden(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    private static void Button(string name, Func<bool> shown, Action<int> click)
    {
        Buttons[name] = (shown, click);
    }

    private static void BuildMenu()
    {
        var menu = Add<SceneManaging>("Menu");
        Button("play", () => true, _ => menu.LoandScene("Table"));
        Button("shop", () => true, _ => menu.LoandScene("Shop"));
        Button("exit", () => true, _ => menu.ExitGame());
    }

    /// <summary>
    /// All of this runs during the load, so every field and list below is set before LoadScene
    /// calls Awake and Start on the table's components.
    /// </summary>
    private static void BuildTable()
    {
        var table = new GameObject("Table");
        Manager = table.AddComponent<Manager>();
        BetManager = table.AddComponent<BetManager>();
        table.AddComponent<Money>();
        UI = table.AddComponent<UI_Objects>();
        var menu = table.AddComponent<SceneManaging>();

        UI.Money = Add<Text>("Money");
        UI.TDeallerScore = Add<Text>("DeallerScore");
        UI.TPlayerScore = Add<Text>("PlayerScore");
        // Both scores show "-" until a deal writes them.
        UI.TDeallerScore.text = UI.TPlayerScore.text = "-";
        UI.WinScreen = ResultScreen("Win", out UI.WinBet);
        UI.LoseScreen = ResultScreen("Lose", out UI.LoseBet);
        UI.BlackJackScreen = ResultScreen("BlackJack", out UI.BlackJackBet);
        UI.InvisibleWall = Hidden("InvisibleWall");
        BetManager.BetScreen = Hidden("BetScreen");
        BetManager.Bet_Slider = Add<Slider>("Bet_Slider");
        // The slider calls this only when its clamped value changes, so setting the same value
        // twice calls UpdateBet once.
        BetManager.Bet_Slider.onValueChanged = _ => BetManager.UpdateBet();
        BetManager.Bet_Text = Add<Text>("Bet_Text");
        // A fresh copy of the 52 prefabs on each load lets a test replace FixedDeck without
        // touching Cards.
        Manager.FixedDeck = new List<GameObject>(Cards);
        Manager.Deck = new List<GameObject>();
        Manager.Player = new List<GameObject>();
        Manager.Dealler = new List<GameObject>();

        // While the wall is active it hides every table button; betting and playing split the rest
        // by BetScreen, so "bet" and "hit" are never offered together.
        Func<bool> free = () => !UI.InvisibleWall.activeSelf;
        Func<bool> betting = () => free() && BetManager.BetScreen.activeSelf;
        Func<bool> playing = () => free() && !BetManager.BetScreen.activeSelf;
        Button("bet", betting, number => BetManager.Bet_Slider.value = number);
        Button("confirm", betting, _ => BetManager.ConfirmBet());
        Button("hit", playing, _ => Manager.Continue());
        Button("stand", playing, _ => Manager.Stop());
        // Hides whichever result screen is active through its Basic component, checking Win, Lose
        // and BlackJack in that order.
        Button("ok", () => free() && ShownResult() != null, _ => ShownResult().GetComponent<Basic>().SetDisactive());
        Button("menu", free, _ => menu.LoandScene("Menu"));

        Lines.Add(() => "balance: " + UI.Money.text);
        Lines.Add(() => "dealer " + UI.TDeallerScore.text + ": " + Row(Manager.Dealler));
        Lines.Add(() => "player " + UI.TPlayerScore.text + ": " + Row(Manager.Player));
        // Print drops null lines, so this shows only while betting, for example "bet: 2 of 6, 2c".
        Lines.Add(() => BetManager.BetScreen.activeSelf
            ? "bet: " + BetManager.Bet_Slider.value + " of " + BetManager.Bet_Slider.maxValue + ", " + BetManager.Bet_Text.text
            : null);
    }

    /// <summary>
    /// The screen starts hidden; its line prints only while it is active, for example "Lose: - 2c".
    /// </summary>
    private static GameObject ResultScreen(string name, out Text bet)
    {
        var text = Add<Text>(name + "Bet");
        var screen = Hidden(name);
        screen.AddComponent<Basic>();
        Lines.Add(() => screen.activeSelf ? name + ": " + text.text : null);
        bet = text;
        return screen;
    }

    private static GameObject ShownResult()
    {
        // Returns null when no result screen is active, which hides "ok".
        return new[] { UI.WinScreen, UI.LoseScreen, UI.BlackJackScreen }.FirstOrDefault(s => s.activeSelf);
    }

    private static string Row(List<GameObject> hand)
    {
        // Prints the hand in list order as each renderer's current sprite name.
        return string.Join(" ", hand.Select(card => card.GetComponent<SpriteRenderer>().sprite.name));
    }

    /// <summary>
    /// The shop has its own Money and UI_Objects, reading the same PlayerPrefs store as the table.
    /// </summary>
    private static void BuildShop()
    {
        var shop = new GameObject("Shop");
        Shop = shop.AddComponent<Shop_Manager>();
        shop.AddComponent<Money>();
        var ui = shop.AddComponent<UI_Objects>();
        var menu = shop.AddComponent<SceneManaging>();
        ui.Money = Add<Text>("Money");
        Lines.Add(() => "balance: " + ui.Money.text);
        // Each price also names its buy command, as in "buy 100".
        Cat(2, 100, out Shop.Cat_2, out Shop.Cat_2_name, out Shop.Cat_2_button);
        Cat(3, 200, out Shop.Cat_3, out Shop.Cat_3_name, out Shop.Cat_3_button);
        Cat(4, 400, out Shop.Cat_4, out Shop.Cat_4_name, out Shop.Cat_4_button);
        Gallery = Add<Cat_Slider>("Cat_Slider");
        // The animator shares the gallery's object; its last trigger prints, for example "3to4".
        Gallery._Animator = Gallery.gameObject.AddComponent<Animator>();
        Lines.Add(() => "cat shown: " + Gallery.currentCat + " (animator: " + Gallery._Animator.lastTrigger + ")");
        Button("next", () => true, _ => Gallery.NextCat());
        Button("prev", () => true, _ => Gallery.PreviousCat());
        Button("menu", () => true, _ => menu.LoandScene("Menu"));
    }

    /// <summary>
    /// Registers "buy &lt;price&gt;", shown only while the button's object is active, and a line
    /// that prints any image colour other than exact white as black.
    /// </summary>
    private static void Cat(int number, int price, out GameObject cat, out Text name, out Button button)
    {
        var image = Add<Image>("Cat_" + number);
        var catName = Add<Text>("Cat_" + number + "_name");
        var buyButton = Add<Button>("Cat_" + number + "_button");
        catName.text = "Cat " + number;
        Button("buy " + price, () => buyButton.gameObject.activeSelf, _ => Shop.BuyCat(price));
        Lines.Add(() => image.gameObject.name + ": " + (image.color.Equals(Color.white) ? "white" : "black") + ", "
            + (catName.gameObject.activeSelf ? catName.text : "name hidden"));
        cat = image.gameObject;
        name = catName;
        button = buyButton;
    }

    private static void Print()
    {
        // Only buttons whose Shown holds now are listed, in the dictionary's enumeration order.
        string screen = string.Join("\n", Lines.Select(line => line()).Where(line => line != null))
            + "\nbuttons: " + string.Join(", ", Buttons.Where(b => b.Value.Shown()).Select(b => b.Key));
        if (screen != lastScreen)
        {
            Console.WriteLine(screen + "\n");
        }
        lastScreen = screen;
    }
}
