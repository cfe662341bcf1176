/*
 * Plays each test through the example's scene. The constructor captures console output, builds a
 * fresh scene and runs one second, and each test then feeds input lines to Scene.Do and checks
 * Screen, the piles and the printed log. Lay rebuilds a known layout, so a test does not depend on
 * the deal that NewGame made. Build resets shared statics and every line runs a fixed number of
 * frames, so the tests run one at a time and their timings are exact.
 */
using System;
using System.IO;
using System.Linq;
using script;
using UnityEngine;
using Xunit;

// The game's statics and the engine stand-in's are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of shared/JOBS.md, each played through the example's scene and input lines.</summary>
public class GameTests
{
    private readonly StringWriter output = new StringWriter();
    private readonly Scene scene;

    public GameTests()
    {
        // Output is redirected before Build, so the lines printed while the scene wakes and during
        // its first second land in output, as the first test expects.
        Console.SetOut(output);
        scene = Scene.Build();
        scene.Do("wait 1");
    }

    internal static string Pile(Scene scene, string anchor) =>
        string.Join(" ", Scene.Pile(scene.anchors.First(a => a.name == anchor)));

    /// <summary>
    /// Lays every card face down on deck1, then the given piles on top ("main1: -9D 7H", "-" for face down).
    /// </summary>
    internal static void Lay(Scene scene, params string[] piles)
    {
        scene.deck.Reset();
        // This holds every card named in any pile, with its face-down sign stripped; all other
        // cards go face down onto deck1, in the deck's own order.
        var named = piles.SelectMany(p => p.Split(' ')).Select(c => c.TrimStart('-')).ToHashSet();
        var stock = scene.deck.cards.Where(c => !named.Contains(c.name)).Select(c => "-" + c.name);
        foreach (var pile in piles.Prepend("deck1: " + string.Join(" ", stock)).Select(p => p.Split(' ')))
        {
            var anchor = scene.anchors.First(a => a.name == pile[0].TrimEnd(':'));
            foreach (var name in pile.Skip(1))
            {
                var top = Util.GetKid(anchor);
                var card = scene.deck.cards.First(c => c.name == name.TrimStart('-'));
                // The column offset applies only on main anchors and only when the top is not a
                // placeholder; every other card gets the placeholder offset.
                var column = anchor.name.StartsWith("main") && !Util.IsPlaceHolder(top);
                card.transform.position = top.transform.position + (column ? Player.PLACE_OFFSET : Player.PLACEHOLDER_OFFSET);
                card.transform.SetParent(top.transform);
                // Cards written without "-" are flipped once, to face up.
                if (!name.StartsWith('-')) Util.FlipCard(card);
            }
        }
    }

    private string Pile(string anchor) => Pile(scene, anchor);

    private string Screen => scene.Screen();

    [Fact]
    public void StartShowsMenuWithVersionAndSetsPresence()
    {
        Assert.StartsWith("texts: 1.0.0 | Start\nshown: menu\n", Screen);
        Assert.Matches("Discord presence: started [0-9]+, large image solitaire_logo_4\nEverything fine!\n", output.ToString());
    }

    [Fact]
    public void NewGameDealsColumnsAndStock()
    {
        scene.Do("button StartGame");
        Assert.StartsWith("texts: 1.0.0 | Continue\n", Screen);
        scene.Do("button NewGame");
        Assert.Contains("Now playing  \"shuffle1\"", output.ToString());
        Assert.StartsWith("texts: 1.0.0 | Moves: 0 | Time: 00:00\nshown: bar\n", Screen);
        Assert.NotNull(GameObject.Find("layout"));
        // The 52 cards minus the 1 + 2 + ... + 7 = 28 dealt to the columns leaves 24 in the stock.
        Assert.Equal(Enumerable.Repeat("back", 24), Pile("deck1").Split(' '));
        for (var i = 1; i <= 7; i++)
        {
            var column = Pile($"main{i}").Split(' ');
            Assert.Equal(Enumerable.Repeat("back", i - 1), column[..^1]);
            Assert.NotEqual("back", column[^1]);
        }
    }

    [Fact]
    public void ClickOnStockDrawsItsTopCardFaceUp()
    {
        scene.Do("button NewGame");
        Lay(scene, "deck1: -9H");
        scene.Do("click deck1");
        Assert.Equal("9H", Pile("deck2"));
        Assert.Contains("Moves: 1 |", Screen);
    }

    [Fact]
    public void ClickOnEmptyStockTurnsTheWasteBack()
    {
        scene.Do("button NewGame");
        for (var i = 0; i < 24; i++) scene.Do("click deck1");
        var waste = Pile("deck2").Split(' ');
        Assert.Equal(24, waste.Length);
        // After 24 draws the stock is empty, so this click turns the waste back onto deck1. The
        // count stays at 24, so the turn is not a move, and shuffle1 has now played twice: once at
        // the deal and once here.
        scene.Do("click deck1");
        Assert.Equal("", Pile("deck2"));
        Assert.Equal(Enumerable.Repeat("back", 24), Pile("deck1").Split(' '));
        Assert.Contains("Moves: 24 |", Screen);
        Assert.Equal(2, output.ToString().Split("\"shuffle1\"").Length - 1);
        scene.Do("click deck1");
        // The next draw gives waste[0], the first card drawn before the turn.
        Assert.Equal(waste[0], Pile("deck2"));
    }

    [Fact]
    public void StackMovesOntoColumnAndUncoversCard()
    {
        scene.Do("button NewGame");
        Lay(scene, "main1: -5C 8S", "main2: -9D 7H 6C", "main3: 8D", "main4: KD");
        // 7H onto 8D is refused, so main2 keeps its hidden card and the move count stays at 0.
        scene.Do("drag 7H 8D");
        Assert.Equal("back 7H 6C", Pile("main2"));
        Assert.Contains("Moves: 0 |", Screen);
        scene.Do("drag 7H 8S");
        Assert.Equal("back 8S 7H 6C", Pile("main1"));
        // Moving the 7H 6C stack leaves 9D on top of main2, now face up, and next the empty main5
        // takes a king.
        Assert.Equal("9D", Pile("main2"));
        scene.Do("drag KD main5");
        Assert.Equal("KD", Pile("main5"));
        Assert.Contains("Moves: 2 |", Screen);
        Assert.Contains("Now playing  \"up\"", output.ToString());
    }

    [Fact]
    public void AceThenSameSuitOneHigherGoOntoFoundation()
    {
        scene.Do("button NewGame");
        Lay(scene, "main1: AS", "main2: 2S");
        scene.Do("drag AS finish1");
        scene.Do("drag 2S finish1");
        Assert.Equal("AS 2S", Pile("finish1"));
        Assert.Contains("Moves: 2 |", Screen);
        Assert.Contains("\"bell1\" with pitch: 0.6 ", output.ToString());
        Assert.Contains("\"bell1\" with pitch: 0.7 ", output.ToString());
    }

    [Fact]
    public void FourthKingOnFoundationWinsAndStopsInput()
    {
        scene.Do("button NewGame");
        // Kings lie on three foundations and QS on the fourth; putting KS on it wins, and
        // afterwards a click on deck1 draws nothing.
        Lay(scene, "finish1: KC", "finish2: KD", "finish3: KH", "finish4: QS", "main1: KS");
        scene.Do("drag KS finish4");
        Assert.Contains("Win!!!", output.ToString());
        Assert.Contains("\nshown: menu, win text, bar\n", Screen);
        scene.Do("click deck1");
        Assert.Equal("", Pile("deck2"));
    }

    [Fact]
    public void EscapePausesInputAndTimerUntilContinue()
    {
        scene.Do("button NewGame");
        scene.Do("key Escape");
        var paused = Screen;
        Assert.StartsWith("texts: 1.0.0 | Moves: 0 | Time: 00:01 | Start\nshown: menu, continue button, bar\n", paused);
        // Five seconds pass while paused: the clock stays at 00:01 and a click draws nothing, so
        // Screen is unchanged.
        scene.Do("wait 5");
        scene.Do("click deck1");
        Assert.Equal(paused, Screen);
        scene.Do("button Continue");
        scene.Do("click deck1");
        Assert.StartsWith("texts: 1.0.0 | Moves: 1 | Time: 00:02\nshown: bar\n", Screen);
    }

    [Fact]
    public void TimerShowsGameSecondsAsMinutesThenHours()
    {
        scene.Do("button NewGame");
        scene.Do("wait 75");
        Assert.Contains("Time: 01:15\n", Screen);
        // 75 + 3650 = 3725 seconds, which is 1 h 2 min 5 s, so the hours field appears.
        scene.Do("wait 3650");
        Assert.Contains("Time: 01:02:05\n", Screen);
    }

    [Fact]
    public void VolumeSliderScalesEachSound()
    {
        scene.Do("volume 0.5");
        scene.Do("button NewGame");
        Assert.Matches("Now playing  \"shuffle1\" with pitch: [0-9.]+ and volume: 0.5\n", output.ToString());
    }

    [Fact]
    public void QuitClearsPresenceAndEnds()
    {
        // Do returns false once a frame has requested quit; the presence clear and "ClearActivity:
        // OK" are the last lines printed.
        Assert.False(scene.Do("button Quit"));
        Assert.EndsWith("Discord presence: cleared\nClearActivity: OK\n", output.ToString());
    }
}
