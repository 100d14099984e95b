/*
 * Checks the match rules by spawning the game's prefabs from Resources and calling their methods
 * directly, without playing a match. Card builds one card from a two-letter code: the first letter
 * is looked up in "falnew" for its Card.Type, the second in "WSHBG" for its Card.Class, and a
 * leading ~ marks it face down. Score lays out a row of five units and a row of five modifiers on
 * a fresh Field and returns the value the field computes. The permission and winner tests set
 * Match2's static fields themselves, and the permission test restores localMatch to true when it
 * ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

// Rules the match rests on, tried on the prefabs as the start program registers them.
public class MatchRuleTests
{
    /// <summary>
    /// The cast assumes the resource is a GameObject prefab. The new object is placed at the origin
    /// with no rotation, and its T component is returned.
    /// </summary>
    static T Spawn<T>(string prefab) { return ((GameObject)Object.Instantiate(Resources.Load(prefab), Vector3.zero, Quaternion.identity)).GetComponent<T>(); }

    // "fG" is a face-up fire golem; "~fG" the same card face down.
    static Card Card(string code)
    {
        bool down = code.StartsWith("~");
        code = code.TrimStart('~');
        var card = Spawn<Card>("Prefabs/Playing Card Back 1");
        // For "~aS", down is true and the code becomes "aS", so the type is index 1 of "falnew"
        // and the class is index 1 of "WSHBG".
        card.SetCard((Card.Type)"falnew".IndexOf(code[0]), (Card.Class)"WSHBG".IndexOf(code[1]));
        card.revealedCard = !down;
        return card;
    }

    static int Score(string units, string modifiers)
    {
        Open("NewUI");
        var field = Spawn<Field>("Prefabs/Field");
        // Units come first and modifiers after, each in order, so the field receives them in code
        // order.
        var cards = (units + " " + modifiers).Split(' ').Select(c => new { code = c, card = Card(c) }).ToList();
        foreach (var c in cards) field.RecieveInitialCards(c.card);
        // The face of each card is set again from its code after all cards are received, so the
        // values are computed with the faces the codes ask for.
        foreach (var c in cards) c.card.revealedCard = !c.code.StartsWith("~");
        field.CalcValues();
        return field.GetValue();
    }

    /// <summary>
    /// A modifier row with nothing face up, so it adds nothing to the score.
    /// </summary>
    const string Down = "~fG ~fG ~fG ~fG ~fG";

    [Fact]
    public void FaceUpUnitsScoreByClass()
    {
        // The expected sum gives the face-up class values G 5, W 3, B 3, H 2 and S 1, which total
        // 14. Turning the first golem face down drops its 5.
        Assert.Equal(5 + 3 + 3 + 2 + 1, Score("fG aW wB eH nS", Down));
        Assert.Equal(3 + 3 + 2 + 1, Score("~fG aW wB eH nS", Down));
    }

    [Fact]
    public void ModifiersBuffTheElementAfterTheirsByClass()
    {
        const string units = "fS ~aG ~aG fH ~aG";
        // Only fS and fH are face up, which gives 1 + 2 = 3. A face-up aW adds 10, aS adds 6, aH
        // adds 3 and aG adds 5, while wW adds nothing. aB adds 3 in slot 3 but nothing in slot 1,
        // so the slot matters.
        Assert.Equal(3, Score(units, Down));
        Assert.Equal(3 + 5 + 5, Score(units, "~fG ~fG aW ~fG ~fG"));
        Assert.Equal(3 + 3 + 3, Score(units, "~fG aS ~fG ~fG ~fG"));
        Assert.Equal(3 + 2 + 1, Score(units, "aH ~fG ~fG ~fG ~fG"));
        Assert.Equal(3 + 3, Score(units, "~fG ~fG ~fG aB ~fG"));
        Assert.Equal(3, Score(units, "~fG aB ~fG ~fG ~fG"));
        Assert.Equal(3 + 5, Score(units, "aG ~fG ~fG ~fG ~fG"));
        Assert.Equal(3, Score(units, "~fG ~fG wW ~fG ~fG"));
    }

    [Fact]
    public void OpposedPairsCancelTheirIndex()
    {
        // A face-up wW at index 0 cancels fS, leaving only nG's 5; face down it cancels nothing,
        // giving 1 + 5. The zero results show that f and w, l and e, and n and a cancel each other
        // the same way.
        Assert.Equal(5, Score("fS nG ~fG ~fG ~fG", "wW ~fG ~fG ~fG ~fG"));
        Assert.Equal(1 + 5, Score("fS nG ~fG ~fG ~fG", "~wW ~fG ~fG ~fG ~fG"));
        Assert.Equal(0, Score("wG ~fG ~fG ~fG ~fG", "fW ~fG ~fG ~fG ~fG"));
        Assert.Equal(0, Score("lG ~fG ~fG ~fG ~fG", "eW ~fG ~fG ~fG ~fG"));
        Assert.Equal(0, Score("nG ~fG ~fG ~fG ~fG", "aW ~fG ~fG ~fG ~fG"));
    }

    [Fact]
    public void DiscardKeepsTopAndSecondAndSendsFromTheTop()
    {
        Open("NewUI");
        var discard = Spawn<Discard>("Prefabs/Discard");
        // Sending from an empty discard returns null and logs the message.
        Assert.Null(discard.SendCard());
        Assert.True(Logged("Sending card from discard when empty!"));
        var c = Enumerable.Range(0, 4).Select(i => Card("~fG")).ToArray();
        discard.RecieveCard(c[0]);
        Assert.Same(c[0], discard.topCard);
        discard.RecieveCard(c[1]);
        Assert.Same(c[1], discard.topCard);
        Assert.Same(c[0], discard.secondCard);
        discard.RecieveCard(c[2]);
        discard.RecieveCard(c[3]);
        Assert.Equal(4, discard.numCards);
        // With four cards, the two newest are topCard and secondCard and cardList holds the older
        // two. Each send takes the top card and moves the cards below it up one place.
        Assert.Equal(new[] { c[0], c[1] }, discard.cardList);
        Assert.Same(c[3], discard.SendCard());
        Assert.Same(c[2], discard.topCard);
        Assert.Same(c[1], discard.secondCard);
        Assert.Same(c[2], discard.SendCard());
        Assert.Same(c[1], discard.SendCard());
        Assert.Same(c[0], discard.topCard);
        Assert.Null(discard.secondCard);
        Assert.Same(c[0], discard.SendCard());
        Assert.Equal(0, discard.numCards);
        // The cards were made face down, and all of them are face up after passing through the
        // discard.
        Assert.All(c, card => Assert.True(card.revealedCard));
    }

    [Fact]
    public void DeckIsBuiltInSeedOrder()
    {
        Open("NewUI");
        // GenerateDeck adds each card to Match2.script.cardList, so a Match2 with an empty list
        // has to exist before the deck is built.
        Match2.script = Engine.Asset(() => new GameObject("Match")).AddComponent<Match2>();
        Match2.script.cardList = new List<Card>();
        var deck = Spawn<Deck>("Prefabs/Deck");
        deck.DeckStart();
        deck.SetDeckPosition(deck.gameObject);
        // Two 60-letter strings make 120 letters, that is 60 codes. "fW" comes first and "wG"
        // opens the second string, which gives the names checked for cards 0 and 30.
        var seed = DeckShuffler.ConvertToList("fWaSlHnBeGwWfSaHlBnGeWwSfHaBlGnWeSwHfBaGlWnSeHwBfGaWlSnHeBwG" + "wGeBnHlSaWfGwBeHnSlWaGfBwHeSnWlGaBfHwSeWnGlBaHfSwWeGnBlHaSfW");
        deck.GenerateDeck(seed, 2);
        Assert.Equal(60, deck.GetNumCards());
        Assert.Equal("fire_wizard Card #0", deck.decksCards[0].name);
        Assert.Equal("water_golem Card #30", deck.decksCards[30].name);
        Assert.Equal(Enumerable.Range(0, 60), deck.decksCards.Select(c => c.cardNumber));
        Assert.Equal(deck.decksCards, Match2.script.cardList);
        // RemoveCard hands out the deck's first card and makes it active. Once all 60 are gone the
        // top visual is hidden, and one more call returns null and logs.
        var first = deck.RemoveCard();
        Assert.Equal(global::Card.Type.fire, first.GetCardType());
        Assert.Equal(global::Card.Class.wizard, first.GetCardClass());
        Assert.True(first.gameObject.activeSelf);
        for (int i = 1; i < 60; i++) deck.RemoveCard();
        Assert.False(deck.transform.Find("Decks-visual-top").gameObject.activeSelf);
        Assert.Null(deck.RemoveCard());
        Assert.True(Logged("Deck empty when calling remove card"));
    }

    [Fact]
    public void ShuffledSeedHoldsEveryCodeNTimesAndSurvivesTheStringRoundTrip()
    {
        // With 3 copies of each of the 30 codes the seed has 90 entries. Turning it into a string
        // and back keeps its order.
        var seed = DeckShuffler.GenerateSeed(3);
        Assert.Equal(90, seed.Count);
        var counts = seed.GroupBy(s => s).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(30, counts.Count);
        Assert.All(counts.Values, n => Assert.Equal(3, n));
        Assert.All(counts.Keys, k => Assert.Matches("^[falnew][WSHBG]$", k));
        Assert.Equal(seed, DeckShuffler.ConvertToList(DeckShuffler.ConvertToString(seed)));
        var input = new List<string>(seed);
        var shuffled = DeckShuffler.ShuffleList(input);
        // ShuffleList empties the list it is given and returns the same codes in another order.
        Assert.Empty(input);
        Assert.Equal(seed.OrderBy(s => s), shuffled.OrderBy(s => s));
    }

    [Fact]
    public void OnlyTheSeatWhoseTurnItIsMayActAndOnlyWhenUnlocked()
    {
        var match = Engine.Asset(() => new GameObject("Match")).AddComponent<Match2>();
        Match2.lockActions = 0;
        Match2.currentPlayersTurn = Match.Actor.Player2;
        Match2.localMatch = true;
        // In a local match, any unlocked action is allowed on Player2's turn, and one lock blocks
        // it. Online, only player number 1 may act on Player2's turn.
        Assert.True(match.PermissionCheck());
        Match2.lockActions = 1;
        Assert.False(match.PermissionCheck());
        Match2.lockActions = 0;
        Match2.localMatch = false;
        match.SetPlayerNumber(0);
        Assert.False(match.PermissionCheck());
        match.SetPlayerNumber(1);
        Assert.True(match.PermissionCheck());
        Match2.localMatch = true;
    }

    [Fact]
    public void WinnersAndTies()
    {
        var match = Engine.Asset(() => new GameObject("Match")).AddComponent<Match2>();
        match.tieList = new List<int>();
        Match2.numPlayers = 3;
        Match2.scores = new int[4, 4];
        // Players 2 and 3 tie at 9. RoundWinner gives Player2, both indexes go into tieList, and
        // OverallWinner leaves 9 in scores[2, 3].
        int[] round = { 5, 9, 9 };
        for (int i = 0; i < 3; i++) Match2.scores[i, 0] = round[i];
        Assert.Equal(Match.Actor.Player2, match.RoundWinner());
        Assert.Equal(Match.Actor.Player2, match.OverallWinner());
        Assert.Equal(new[] { 1, 2 }, match.tieList);
        Assert.Equal(9, Match2.scores[2, 3]);
        Match2.scores[0, 0] = 12;
        // The list is cleared so that it holds only the results of the next calls; with 12,
        // Player1 wins alone.
        match.tieList.Clear();
        Assert.Equal(Match.Actor.Player1, match.RoundWinner());
        Assert.Equal(Match.Actor.Player1, match.OverallWinner());
        Assert.Equal(new[] { 0 }, match.tieList);
    }
}
