/*
 * Checks the card placement rules and the input checks on a scene that is built once for each
 * test, because xUnit makes a new instance per test. Get finds cards and anchors by name, and
 * CanPlace passes them to Util.CanPlaceOn.
 */
using System;
using System.Linq;
using script;
using UnityEngine;
using Xunit;

/// <summary>The rules that the moves rest on, on cards laid in the example's scene.</summary>
public class RuleTests
{
    private readonly Scene scene = Scene.Build();

    /// <summary>
    /// Anchors are searched along with cards so that empty piles such as "main3" can be targets.
    /// First throws if no name matches.
    /// </summary>
    private GameObject Get(string name) =>
        scene.deck.cards.Concat(scene.anchors).First(o => o.name == name);

    private bool CanPlace(string card, string target) => Util.CanPlaceOn(Get(card), Get(target));

    [Fact]
    public void CanPlaceOnTakesOnlyAFittingTop()
    {
        scene.Do("button NewGame");
        GameTests.Lay(scene, "main1: 8S 7H", "deck2: 4C", "finish1: AS", "main2: 2S 9D", "finish3: AD", "main4: 2D");

        // 8S is covered by 7H. 6C fits 7H, while the same-colour 6D and the too-low 5C do not.
        Assert.False(CanPlace("6C", "8S"));
        Assert.True(CanPlace("6C", "7H"));
        Assert.False(CanPlace("6D", "7H"));
        Assert.False(CanPlace("5C", "7H"));

        Assert.True(CanPlace("KC", "4C"));
        Assert.False(CanPlace("7H", "4C"));

        // An empty main pile takes a king, and an empty finish pile takes an ace.
        Assert.True(CanPlace("KH", "main3"));
        Assert.False(CanPlace("QH", "main3"));
        Assert.True(CanPlace("AH", "finish2"));
        Assert.False(CanPlace("2H", "finish2"));

        // Finish piles build up one rank at a time in the same suit.
        Assert.True(CanPlace("2D", "AD"));
        Assert.False(CanPlace("2S", "AS"));
        Assert.False(CanPlace("2D", "AS"));
        Assert.False(CanPlace("3S", "AS"));
    }

    [Fact]
    public void BadNamesAndValuesThrow()
    {
        Assert.Throws<InvalidOperationException>(() => Util.AsCard(new GameObject("7X") { tag = "Card" }));
        Assert.Throws<ArgumentException>(() => new Card(0, Suit.Hearts));
        Assert.Throws<ArgumentException>(() => new Card(14, Suit.Hearts));
        Assert.Throws<ArgumentException>(() => Deck.GetSprite("1H"));
    }
}
