/*
 * Builds the game's scene in code as the engine would load it: a camera, thirteen anchors under an
 * inactive layout, an inactive card prefab, the board and deck, the UI texts and buttons, and the
 * manager behaviours, whose private fields Set fills by reflection. Build must run first, because
 * PlayerLoop.Load wipes every object and static, and it ends with Awake. Do turns each input line
 * into mouse, key or UI events spread over calls to PlayerLoop.Frame, and Screen reports the
 * active texts, the shown panels and every anchor's pile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using script;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the game's scene as the engine would load it, then runs one input line at a time and
/// shows the screen (see shared/JOBS.md).
/// </summary>
public class Scene
{
    /// <summary>
    /// One frame of game time: Do runs 60 of these per line, so a line lasts one second unless it
    /// is a wait.
    /// </summary>
    private const float FRAME = 1f / 60;
    /// <summary>
    /// Anchors and cards share this size, so the stub raycast hits within 0.5 of the centre across
    /// and 0.7 up or down.
    /// </summary>
    private static readonly Vector2 CardSize = new Vector2(1, 1.4f);

    public Deck deck;
    public GameObject[] anchors;
    private GameObject menu, continueButton, winText, bar;
    private readonly Dictionary<string, (GameObject button, Action click)> buttons = new();
    /// <summary>
    /// Kept in creation order, which is the order Screen prints them in: version, moves, time, then
    /// start.
    /// </summary>
    private readonly List<TextMeshProUGUI> texts = new();
    private Slider volume;
    private Vector3 mouse;

    public static Scene Build()
    {
        // Must come before every Make, because Load clears the engine's object list; the version
        // passed is the first three parts of this assembly's version.
        PlayerLoop.Load(typeof(Scene).Assembly.GetName().Version.ToString(3), typeof(Board).Assembly);
        var scene = new Scene();
        Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();

        var layout = Make("layout");
        layout.SetActive(false);
        // Thirteen anchors in this order: deck1 at (0, 2), deck2 at (1.5, 2), finish1 to finish4
        // at x 4.5, 6, 7.5 and 9 on y 2, then main1 to main7 at x 0 to 9 in steps of 1.5 on y 0.
        scene.anchors = new[] { ("deck1", 0f, 2f), ("deck2", 1.5f, 2f) }
            .Concat(Enumerable.Range(0, 4).Select(i => ($"finish{i + 1}", 4.5f + 1.5f * i, 2f)))
            .Concat(Enumerable.Range(0, 7).Select(i => ($"main{i + 1}", 1.5f * i, 0f)))
            .Select(a => Make(a.Item1, layout, "placeholder", a.Item2, a.Item3)).ToArray();
        foreach (var anchor in scene.anchors) anchor.AddComponent<BoxCollider2D>().size = CardSize;

        var assets = Make("assets");
        // The container is inactive but the prefab itself stays active, so any unparented clone
        // that Instantiate makes of it is active.
        assets.SetActive(false);
        var cardPrefab = Make("card", assets, "Card");
        cardPrefab.AddComponent<SpriteRenderer>();
        cardPrefab.AddComponent<BoxCollider2D>().size = CardSize;
        // Thirteen values times four suits gives 52 names, such as "AS" or "9H", which are the
        // names Pile prints.
        var sprites = "A23456789TJQK".SelectMany(v => "CDHS".Select(s => new Sprite { name = $"{v}{s}" })).ToArray();

        var boardObject = Make("Board");
        scene.deck = Set(boardObject.AddComponent<Deck>(), ("sprites", sprites), ("cardPrefab", cardPrefab));
        scene.deck.back = new Sprite { name = "back" };
        var board = boardObject.AddComponent<Board>();
        board.deck = scene.deck;
        board.deckHolder = scene.anchors[..2];
        board.finishHolder = scene.anchors[2..6];
        board.mainHolder = scene.anchors[6..];

        var canvas = Make("Canvas");
        var versionText = scene.Text("versionText", canvas, "");
        scene.bar = Make("bar", canvas);
        scene.bar.SetActive(false);
        scene.menu = Make("menu", canvas);
        var startButton = Make("StartGame", scene.menu);
        scene.continueButton = Make("Continue", scene.menu);
        scene.continueButton.SetActive(false);
        scene.volume = Make("volume", scene.menu).AddComponent<Slider>();
        scene.volume.value = 1;
        scene.winText = Make("winText", canvas);
        scene.winText.SetActive(false);
        // Each name must match a field of GameManager; for a misspelled name GetField gives null
        // and Set throws a NullReferenceException.
        var game = Set(Make("GameManager").AddComponent<GameManager>(), ("Layout", layout), ("board", board),
            ("versionText", versionText), ("bar", scene.bar),
            ("movesCounterText", scene.Text("movesCounterText", scene.bar, "Moves: 0")),
            ("timeText", scene.Text("timeText", scene.bar, "Time: 00:00")), ("menu", scene.menu),
            ("startText", scene.Text("startText", startButton, "Start")),
            ("continueButton", scene.continueButton), ("winText", scene.winText));
        scene.buttons["NewGame"] = (Make("NewGame", scene.menu), game.NewGame);
        scene.buttons["StartGame"] = (startButton, game.StartGame);
        scene.buttons["Continue"] = (scene.continueButton, game.Continue);
        scene.buttons["Quit"] = (Make("Quit", scene.menu), game.Quit);

        Set(Make("AudioManager").AddComponent<AudioManager>(), ("volumeSlider", scene.volume)).sounds =
            new[] { "shuffle1", "up", "down", "bell1" }.Select(clip => new Sound { clip = new AudioClip { name = clip } }).ToArray();
        Set(Make("Player").AddComponent<Player>(), ("cursor_grab", new Texture2D()), ("cursor_point", new Texture2D()));
        // This runs only once the whole scene exists, so each Awake can reach the other objects;
        // Start waits for the first Frame.
        PlayerLoop.Awake();
        return scene;
    }

    /// <summary>Runs one input line and the frames after it; false once the game has quit.</summary>
    public bool Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The line's budget is 60 frames. Each Step that an action takes is subtracted from it, so
        // a click, which takes two frames, leaves 58 idle frames.
        var frames = 60;
        switch (words.FirstOrDefault())
        {
            // When a guard fails, the line falls through to the default case, so a hidden or
            // unknown button is reported as not taken and only the idle frames run.
            case "button" when words.Length > 1 && buttons.TryGetValue(words[1], out var b) && b.button.activeInHierarchy:
                frames -= Step(uiEvent: b.click);
                break;
            case "key" when words.Length > 1 && Enum.TryParse(words[1], out KeyCode key):
                frames -= Step(keyDown: key);
                break;
            case "click" when words.Length > 1 && Point(words[1]) is { } point:
                mouse = point;
                frames -= Step(mouseDown: true) + Step(mouseUp: true);
                break;
            case "drag" when words.Length > 2 && Point(words[1]) is { } from && Point(words[2]) is { } onto:
                mouse = from;
                frames -= Step(mouseDown: true);
                mouse = onto;
                // One frame at the target with no button event comes before the release, so the
                // game sees the pointer move while the button is still held.
                frames -= Step() + Step(mouseUp: true);
                break;
            case "volume" when words.Length > 1:
                // The line itself takes no frame, and the full 60 idle frames still follow; a
                // number that does not parse throws a FormatException.
                volume.value = float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            case "wait" when words.Length > 1:
                // This replaces the budget: "wait 1.5" gives 90 frames, and a zero or negative
                // time gives none.
                frames = (int)(float.Parse(words[1], CultureInfo.InvariantCulture) * 60);
                break;
            default:
                Console.WriteLine($"Not taken: {line}");
                break;
        }

        while (frames-- > 0 && !PlayerLoop.quitRequested) Step();
        return !PlayerLoop.quitRequested;
    }

    public string Screen()
    {
        var shown = new[] { ("menu", menu), ("continue button", continueButton), ("win text", winText), ("bar", bar) };
        return $"texts: {string.Join(" | ", texts.Where(t => t.gameObject.activeInHierarchy).Select(t => t.text))}\n" +
               $"shown: {string.Join(", ", shown.Where(s => s.Item2.activeInHierarchy).Select(s => s.Item1))}\n" +
               string.Join("\n", anchors.Select(a => $"{a.name}: {string.Join(" ", Pile(a))}"));
    }

    /// <summary>The sprite names of the anchor's pile, from the anchor up.</summary>
    public static IEnumerable<string> Pile(GameObject anchor)
    {
        // A pile is a chain of first children, one card per level; an empty anchor yields nothing
        // and prints as an empty pile.
        for (var t = anchor.transform; t.childCount > 0;)
        {
            t = t.GetChild(0);
            yield return t.gameObject.GetComponent<SpriteRenderer>().sprite.name;
        }
    }

    private int Step(bool mouseDown = false, bool mouseUp = false, KeyCode? keyDown = null, Action uiEvent = null)
    {
        PlayerLoop.Frame(FRAME, mouse, mouseDown, mouseUp, keyDown, uiEvent);
        return 1;
    }

    /// <summary>A card's visible part is the strip at its top edge; an anchor's is its centre.</summary>
    private Vector3? Point(string name)
    {
        var card = deck.cards.FirstOrDefault(c => c.name == name);
        // A card is 1.4 high, so a point 0.6 above its centre lies 0.1 inside its top edge and
        // still within its collider.
        if (card) return card.transform.position + new Vector3(0, 0.6f, 0);
        // This is null when no card or anchor has the name, which makes Do reject the line.
        return anchors.FirstOrDefault(a => a.name == name)?.transform.position;
    }

    private TextMeshProUGUI Text(string name, GameObject parent, string text)
    {
        var component = Make(name, parent).AddComponent<TextMeshProUGUI>();
        component.text = text;
        texts.Add(component);
        return component;
    }

    private static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.position = new Vector3(x, y, 0);
        gameObject.transform.SetParent(parent?.transform);
        return gameObject;
    }

    /// <summary>Sets serialized fields, as the engine's scene loading does.</summary>
    private static T Set<T>(T component, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.SetValue(component, value);
        return component;
    }
}
