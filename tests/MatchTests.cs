/*
 * Plays local matches through the NewUI menu with TestGame's mouse, drag, click and type commands,
 * then checks the state of Match2, the fields, the discard, the deck, the camera and the match UI.
 * StartLocal starts a match for the chosen number of players and returns only after dealing ends,
 * the discard holds its first card and the player lock is released. After each move Settle waits
 * for the lock and for every card's flip. Fields are reached by casting a Match.Actor to an index,
 * Player1 to 0, while the camera's player positions start at index 1 for Player1. Fixed waits
 * stand in for animations and the turn timer.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class MatchTests
{
    // Opens the menu behind the demo panel and starts a local match from the Tabletop Mode page.
    internal static void StartLocal(int players)
    {
        Open("NewUI");
        Menu.script.ChangeMenu(3);
        Do("click Menu/Tabletop Mode/" + players + " Players");
        // Besides the player lock, the wait also needs the field count and one discard card; after
        // it a further second passes before the test acts.
        Until(() => Match2.script != null && Match2.script.fields.Length == players && Discard.script != null && Discard.script.numCards == 1 && !Match2.PlayerLock());
        Wait(1f);
    }

    /// <summary>
    /// Gives the scene path that the mouse and drag commands take.
    /// </summary>
    internal static string PathOf(Component c) { return Engine.PathOf(c.gameObject); }
    internal static Field FieldOf(Match.Actor a) { return Match2.script.fields[(int)a]; }
    /// <summary>
    /// Looks at the unit cards before the modifier cards. First throws if the field has no
    /// face-down card left.
    /// </summary>
    internal static Card FaceDown(Match.Actor a) { return FieldOf(a).unitCards.Concat(FieldOf(a).modifierCards).First(c => !c.revealedCard); }

    // Waits until the turn has passed and the flip and camera move are over.
    internal static void Settle() { Wait(0.2f); Until(() => !Match2.PlayerLock() && !Match2.script.cardList.Any(c => c.rotating)); }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void LocalMatchDealsAndStartsTheFirstTurn(int players)
    {
        StartLocal(players);
        var match = Match2.script;
        // 30 cards per player, 10 dealt to each field and one to the discard. With 2 players the
        // deck keeps 60 - 20 - 1 = 39 cards.
        Assert.Equal(30 * players, match.cardList.Count);
        foreach (var field in match.fields)
        {
            Assert.Equal(10, field.numCards);
            Assert.All(field.unitCards.Concat(field.modifierCards), c => Assert.False(c.revealedCard));
        }
        Assert.Equal(1, Discard.script.numCards);
        Assert.True(Discard.script.topCard.revealedCard);
        Assert.Equal(30 * players - 10 * players - 1, Deck.script.GetNumCards());
        Assert.Equal(Match.Actor.Player1, Match2.currentPlayersTurn);
        // Player1's camera position is playerPositions[1]; the camera sits at z -1000, and the
        // deck mover's x matches Destinations[1] to one decimal.
        Assert.Same(CameraMovement.script.playerPositions[1], CameraMovement.script.targetPosition);
        Assert.Equal(-1000f, CameraMovement.script.transform.position.z);
        Assert.Equal(DeckMover.script.Destinations[1].transform.position.x, DeckMover.script.transform.position.x, 1);
        Assert.False(Menu.MainCamera.activeSelf);
        Assert.All(Menu.menuObjects, p => Assert.False(p.activeSelf));
        // The Player_3 button is shown only when the match has three or more players.
        Assert.Equal(players >= 3, Shown("Match UI/PlayerButtons/Player_3"));
    }

    [Fact]
    public void ClickFlipsOnlyTheCurrentPlayersCard()
    {
        StartLocal(2);
        var other = FaceDown(Match.Actor.Player2);
        // A click on the other player's card changes nothing, even after 1.5 seconds.
        Do("mouse " + PathOf(other));
        Wait(1.5f);
        Assert.False(other.revealedCard);
        var card = FaceDown(Match.Actor.Player1);
        Do("mouse " + PathOf(card));
        // The lock is set right after the click and is released once the flip ends and the turn
        // has passed.
        Assert.True(Match2.PlayerLock());
        Settle();
        Assert.True(card.revealedCard);
        Assert.Equal(Match.Actor.Player2, Match2.currentPlayersTurn);
        Assert.Equal(FieldOf(Match.Actor.Player1).fieldValue, Match2.scores[0, 0]);
        // The round 1 score equals Player1's field value and sits on its own line of the
        // scoreboard text.
        Assert.Contains("\n" + Match2.scores[0, 0] + "\n", NewScoreboard.script.round1.text);
        Assert.Equal(new[] { card }, Match2.script.cardList.Where(c => c.revealedCard && c.container is Field).ToArray());

        var locked = FaceDown(Match.Actor.Player2);
        // Raising lockActions around the click blocks Player2's flip on their own turn. Lowering
        // it again leaves the count as it was before.
        Match2.lockActions++;
        Do("mouse " + PathOf(locked));
        Match2.lockActions--;
        Wait(1.5f);
        Assert.False(locked.revealedCard);
        Assert.Equal(Match.Actor.Player2, Match2.currentPlayersTurn);
    }

    [Fact]
    public void DraggingSwapsAFieldCardWithTheDiscardTop()
    {
        StartLocal(2);
        var fieldCard = FieldOf(Match.Actor.Player1).unitCards[2];
        var top = Discard.script.topCard;
        // Dragging a field card onto the discard top swaps the two cards, leaves both face up and
        // passes the turn. The second drag shows that a swap also works from the discard onto a
        // modifier slot.
        Do("drag " + PathOf(fieldCard) + " -> " + PathOf(top));
        Settle();
        Assert.Same(fieldCard, Discard.script.topCard);
        Assert.Same(top, FieldOf(Match.Actor.Player1).unitCards[2]);
        Assert.True(fieldCard.revealedCard && top.revealedCard);
        Assert.Equal(Match.Actor.Player2, Match2.currentPlayersTurn);

        top = Discard.script.topCard;
        var target = FieldOf(Match.Actor.Player2).modifierCards[0];
        Do("drag " + PathOf(top) + " -> " + PathOf(target));
        Settle();
        Assert.Same(top, FieldOf(Match.Actor.Player2).modifierCards[0]);
        Assert.Same(target, Discard.script.topCard);
        Assert.Equal(Match.Actor.Player1, Match2.currentPlayersTurn);
    }

    [Fact]
    public void DeckGivesOneExtraCardATurn()
    {
        StartLocal(2);
        int inDeck = Deck.script.GetNumCards();
        // The first click on the deck adds a card to the discard. A second click in the same turn
        // changes nothing: one card left the deck and it is still Player1's turn.
        Do("mouse Match/DeckPos/Deck(Clone)/Decks-visual-top");
        Wait(1.2f);
        Assert.Equal(2, Discard.script.numCards);
        Do("mouse Match/DeckPos/Deck(Clone)/Decks-visual-top");
        Wait(1.2f);
        Assert.Equal(2, Discard.script.numCards);
        Assert.Equal(inDeck - 1, Deck.script.GetNumCards());
        Assert.Equal(Match.Actor.Player1, Match2.currentPlayersTurn);
    }

    [Fact]
    public void SkipShowsOnceNineCardsAreUp()
    {
        StartLocal(2);
        Assert.False(Shown("Match UI/SkipTurn/Skip"));
        var field = FieldOf(Match.Actor.Player1);
        // Nine of Player1's ten cards are revealed directly. CountRevealedCards and two frames let
        // the Skip button appear; clicking it passes the turn and hides it again.
        foreach (var c in field.unitCards.Concat(field.modifierCards).Take(9)) c.RevealSelf();
        Settle();
        field.CountRevealedCards();
        Frames(2);
        Assert.True(Shown("Match UI/SkipTurn/Skip"));
        Do("click Match UI/SkipTurn/Skip");
        Assert.Equal(Match.Actor.Player2, Match2.currentPlayersTurn);
        Frames(2);
        Assert.False(Shown("Match UI/SkipTurn/Skip"));
    }

    [Fact]
    public void TimerFlipsACardWhenItRunsOut()
    {
        StartLocal(2);
        // After 10 seconds it is still Player1's turn and the timer text is set. By 16 seconds the
        // timer has passed the turn and flipped exactly one of Player1's cards.
        Wait(10f);
        Assert.Equal(Match.Actor.Player1, Match2.currentPlayersTurn);
        Assert.NotEqual("", Text("Match UI/Timer/Text"));
        Wait(6f);
        Settle();
        Assert.Equal(Match.Actor.Player2, Match2.currentPlayersTurn);
        Assert.Equal(1, FieldOf(Match.Actor.Player1).unitCards.Concat(FieldOf(Match.Actor.Player1).modifierCards).Count(c => c.revealedCard));
    }

    [Fact]
    public void MatchEndsAndTheMenuComesBack()
    {
        StartLocal(2);
        // Flips the current player's face-down cards turn by turn until Player1's field is all
        // face up or the match object is gone.
        while (Find("Match") != null && !FieldOf(Match.Actor.Player1).allRevealed)
        {
            Do("mouse " + PathOf(FaceDown(Match2.currentPlayersTurn)));
            Settle();
        }
        const string chat = "Match UI/ChatBox/TextLogScroller/Text Container";
        Until(() => Text(chat).Contains("won the game"), 60);
        Wait(3.5f);
        var first = Match2.scores[0, 0];
        var second = Match2.scores[1, 0];
        // On equal scores Player1 is named the winner, and the tie line appears exactly when the
        // scores are equal.
        string winner = first >= second ? "Player 1" : "Player 2";
        Assert.Equal("Camera Positions/" + winner, Engine.PathOf(CameraMovement.script.targetPosition));
        Assert.Contains("[EOS]: " + winner + " won round 1 with a score of " + System.Math.Max(first, second) + "!", Text(chat));
        Assert.Contains("[EOS]: " + winner + " won the game with a score of " + System.Math.Max(first, second) + "!", Text(chat));
        Assert.Equal(first == second, Text(chat).Contains("Player 1 Tied for the win!\n"));
        Assert.True(FieldOf(Match.Actor.Player2).allRevealed);
        // Once the RevisedMatch scene unloads, the menu returns. Starting a new 2-player match
        // must deal 60 fresh cards.
        Until(() => !UnityEngine.SceneManagement.SceneManager.GetSceneByName("RevisedMatch").isLoaded, 60);
        Assert.True(Menu.MainCamera.activeSelf);
        Assert.True(Shown("Menu/Main Menu Panel"));
        Do("click Menu/Main Menu Panel/Tabletop Mode", "click Menu/Tabletop Mode/2 Players");
        Until(() => Discard.script != null && Discard.script.numCards == 1 && Find("Match") != null && !Match2.PlayerLock());
        Assert.Equal(60, Match2.script.cardList.Count);
    }

    [Fact]
    public void ChatScoresPlayerButtonsAndRules()
    {
        StartLocal(2);
        Assert.False(Shown("Match UI/ChatBox/Input"));
        Do("click Match UI/ChatBox/Show Chat", "type Match UI/ChatBox/Input = hello table", "click Match UI/ChatBox/Send");
        // The chat holds only the sent line, with an (h:mm) or (hh:mm) time and the [SERVER] tag.
        Assert.Matches(@"^\(\d{1,2}:\d\d\) \[SERVER\]: hello table\n$", Text("Match UI/ChatBox/TextLogScroller/Text Container"));
        Do("click Match UI/ChatBox/Show Chat");
        Assert.False(Shown("Match UI/ChatBox/Input"));
        Assert.False(Shown("Match UI/NewScoreboard"));
        Do("click Match UI/Scores");
        Assert.True(Shown("Match UI/NewScoreboard"));
        Assert.StartsWith("Username\nPlayer 1\nPlayer 2\n", Text("Match UI/NewScoreboard/Usernames"));
        Do("click Match UI/Scores");
        Assert.False(Shown("Match UI/NewScoreboard"));
        Assert.Equal("Player 2", Text("Match UI/PlayerButtons/Player_2/Text"));
        // Only P1BG is enabled, marking Player1's turn. Clicking Player_2 moves the camera target
        // to playerPositions[2].
        Assert.True(Get<UnityEngine.UI.Image>("Match UI/PlayerButtons/P1BG").enabled);
        Assert.False(Get<UnityEngine.UI.Image>("Match UI/PlayerButtons/P2BG").enabled);
        Do("click Match UI/PlayerButtons/Player_2");
        Assert.Same(CameraMovement.script.playerPositions[2], CameraMovement.script.targetPosition);
        Do("click Match UI/Rules");
        Assert.True(Shown("Match UI/Rules Panel"));
        Do("click Match UI/Rules");
        Assert.False(Shown("Match UI/Rules Panel"));
    }
}
