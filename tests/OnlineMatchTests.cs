/*
 * Runs matchmaking and online matches over the network. LogInBoth builds a Table of processes and
 * logs one user in on each client; StartOnline then queues both for two players and waits until
 * the match runs and agrees on both sides. Tests send each command to the client whose turn it is
 * through Act, read the other client and the server through Show, and pace themselves with Until
 * and Wait because the processes move on their own. Disposing the Table stops both processes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

// Matchmaking and online matches: the master server and a second client run by the helper in their
// own processes, the first client in the test process.
public class OnlineMatchTests
{
    /// <summary>
    /// Paths read on the local client, the server process and both clients in turn; Servers ends in
    /// a slash so an instance name can be appended.
    /// </summary>
    const string Queue = "Menu/Battle Online!/NumInQueue";
    const string Servers = "MasterServer/Scrollbars/ServerInstance/ServerInstanceScroller/ServerContainer/";
    const string Chat = "Match UI/ChatBox/TextLogScroller/Text Container";

    sealed class Table : IDisposable
    {
        public GameProcess server, other;
        /// <summary>
        /// The second client is stopped before the master server.
        /// </summary>
        public void Dispose() { other.Dispose(); server.Dispose(); }
    }

    static void LogInOther(GameProcess other, string user)
    {
        // InputField 1 and 2 are the username and password fields; the password matches the one
        // the local login uses.
        other.Send("type Menu/Login Panel/InputField 1 = " + user, "type Menu/Login Panel/InputField 2 = secret1", "click Menu/Login Panel/Login");
        Until(() => other.Show("Menu/TextMessage").Contains("Welcome, " + user));
    }

    static Table LogInBoth()
    {
        // The master server process starts before any client logs in.
        var table = new Table { server = GameProcess.MasterServer() };
        Open("NewUI");
        // Both accounts are created from the local client first, so boblee already exists when the
        // second process logs in.
        AccountTests.NewAccount("annlee");
        AccountTests.NewAccount("boblee");
        AccountTests.LogIn("annlee", "secret1");
        AccountTests.Expect("Welcome, annlee.");
        table.other = new GameProcess("NewUI");
        LogInOther(table.other, "boblee");
        return table;
    }

    // Both players queue for two; the match starts on both clients.
    static Table StartOnline()
    {
        var table = LogInBoth();
        Do("click Menu/Main Menu Panel/Battle Online", "click Menu/Battle Online!/2 Players");
        // Joining is staggered: the local client waits to see itself alone in the queue before the
        // second joins.
        Until(() => Text(Queue) == "Number in two queue: 1");
        table.other.Send("click Menu/Main Menu Panel/Battle Online", "click Menu/Battle Online!/2 Players");
        // The match counts as started once the Match object exists, the discard pile holds its
        // first card and players are not locked, allowing up to 30 seconds.
        Until(() => Find("Match") != null && Discard.script != null && Discard.script.numCards == 1 && !Match2.PlayerLock(), 30);
        string top = "Match/DiscardPos/Discard(Clone)/topCardPosition/" + Discard.script.topCard.name;
        // The top discard must be face up on the other client too before moves begin; the extra
        // second lets late updates arrive.
        Until(() => table.other.Show(top).Contains("sprite Card Front"));
        Wait(1f);
        return table;
    }

    /// <summary>
    /// The turn enum cast to int is compared with this client's seat, 0 for the first player.
    /// </summary>
    static bool MyTurn { get { return Match2.myPlayerNumber == (int)Match2.currentPlayersTurn; } }

    // Runs a command on the client whose turn it is (or is not).
    static void Act(Table t, bool current, string command)
    {
        // With current true the command goes to the player whose turn it is, with false to the
        // other, e.g. on annlee's turn Act(t, false, ...) runs on the second process.
        if (MyTurn == current) Do(command);
        else t.other.Send(command);
    }

    /// <summary>
    /// A card is face up remotely when its path on the other client reports the front sprite.
    /// </summary>
    static bool FaceUpOnOther(Table t, Card card) { return t.other.Show(MatchTests.PathOf(card)).Contains("sprite Card Front"); }

    /// <summary>
    /// Waits for the turn to leave the given player, then 2.5 seconds for the move to reach both
    /// clients.
    /// </summary>
    static void NextTurn(Match.Actor from) { Until(() => Match2.currentPlayersTurn != from); Wait(2.5f); }

    [Fact]
    public void QueueEntersAndLeaves()
    {
        using (var t = LogInBoth())
        {
            Do("click Menu/Main Menu Panel/Battle Online", "click Menu/Battle Online!/2 Players");
            AccountTests.Expect("You have entered the 2 person queue!");
            Until(() => Text(Queue) == "Number in two queue: 1");
            // A second click does not queue the same user twice.
            Do("click Menu/Battle Online!/2 Players");
            // The wait gives a match time to start if the second click had filled the queue.
            Wait(2f);
            Assert.Null(Find("Match"));
            Do("click Menu/Battle Online!/Leave Queue");
            // Leaving clears the queue count text entirely.
            Assert.Equal("", Text(Queue));
            t.other.Send("click Menu/Main Menu Panel/Battle Online", "click Menu/Battle Online!/2 Players");
            Until(() => t.other.Show("Menu/Battle Online!/NumInQueue").EndsWith("\"Number in two queue: 1\""));
            Wait(2f);
            Assert.Null(Find("Match"));
            // The server's container shows nothing beyond its own path, so no instance was made.
            Assert.Equal(Servers.TrimEnd('/'), t.server.Show(Servers.TrimEnd('/')));
            // A user who logs out leaves the queue.
            t.other.Send("click Menu/Battle Online!/Back", "click Menu/Main Menu Panel/Logout");
            Until(() => t.other.Show("Menu/TextMessage").EndsWith("\"Logout successful!\""));
            Do("click Menu/Battle Online!/2 Players");
            Wait(2f);
            Assert.Null(Find("Match"));
            // Queued again after the other user logged out, the local user is still alone.
            Assert.Equal("Number in two queue: 1", Text(Queue));
            Assert.Equal(Servers.TrimEnd('/'), t.server.Show(Servers.TrimEnd('/')));
        }
    }

    [Fact]
    public void FullQueueStartsTheSameMatchOnBothClients()
    {
        using (var t = StartOnline())
        {
            // The first two-player instance is named 2P_#0.
            Assert.EndsWith("text \"2P_#0\"", t.server.Show(Servers + "2P_#0/Text"));
            Assert.Equal(new[] { "annlee", "boblee" }, Match2.script.playerNames.Take(2));
            Assert.False(Match2.localMatch);
            // annlee queued first and is seat 0.
            Assert.Equal(0, Match2.myPlayerNumber);
            Assert.Contains(t.other.ShowAll("Match UI/PlayerButtons/Player_2/Text"), l => l.EndsWith("text \"boblee\""));
            // Every unit and modifier card in every field, by local path; the other client must
            // show exactly these paths, each with the card back.
            string[] mine = Match2.script.fields.SelectMany(f => f.unitCards.Concat(f.modifierCards)).Select(MatchTests.PathOf).ToArray();
            string[] theirs = t.other.ShowAll("Match/Player Positions").Where(l => l.EndsWith(": sprite Card Back")).Select(l => l.Substring(0, l.Length - ": sprite Card Back".Length)).ToArray();
            Assert.Equal(mine.OrderBy(p => p), theirs.OrderBy(p => p));
            // Seats count from 0 while labels count from 1, e.g. seat 0 highlights "P1BG".
            int turn = (int)Match2.currentPlayersTurn + 1;
            Assert.EndsWith("P" + turn + "BG: image", t.other.Show("Match UI/PlayerButtons/P" + turn + "BG"));
        }
    }

    [Fact]
    public void MovesMadeByThePlayerWhoseTurnItIsHappenOnBothClients()
    {
        using (var t = StartOnline())
        {
            var current = Match2.currentPlayersTurn;
            var card = MatchTests.FaceDown(current);
            // The player not on turn clicks a face-down card: nothing is revealed and the turn
            // stays.
            Act(t, false, "mouse " + MatchTests.PathOf(card));
            Wait(2f);
            Assert.False(card.revealedCard);
            Assert.Equal(current, Match2.currentPlayersTurn);

            // The same click by the current player reveals the card on both clients and ends the
            // turn.
            Act(t, true, "mouse " + MatchTests.PathOf(card));
            NextTurn(current);
            Assert.True(card.revealedCard);
            Assert.True(FaceUpOnOther(t, card));

            current = Match2.currentPlayersTurn;
            // Drawing from the deck puts a second card on the discard without ending the turn.
            Act(t, true, "mouse Match/DeckPos/Deck(Clone)/Decks-visual-top");
            Until(() => Discard.script.numCards == 2);
            var extra = Discard.script.topCard;
            Until(() => FaceUpOnOther(t, extra));
            Assert.Equal(current, Match2.currentPlayersTurn);

            var fieldCard = MatchTests.FieldOf(current).unitCards[1];
            // Dragging a field card onto the drawn card swaps them: the field card becomes the
            // discard top, the drawn card takes slot 1, and the turn passes.
            Act(t, true, "drag " + MatchTests.PathOf(fieldCard) + " -> " + MatchTests.PathOf(extra));
            NextTurn(current);
            Assert.Same(fieldCard, Discard.script.topCard);
            Assert.Same(extra, MatchTests.FieldOf(current).unitCards[1]);
            Until(() => FaceUpOnOther(t, fieldCard) && t.other.Show(MatchTests.PathOf(fieldCard)).StartsWith("Match/DiscardPos/Discard(Clone)/topCardPosition/"));
        }
    }

    [Fact]
    public void MatchEndReportsResultsAndUpdatesScores()
    {
        using (var t = StartOnline())
        {
            // The server reveals every card, then each player skips once; those two skips end the
            // match here.
            t.server.Send("click " + Servers + "2P_#0", "click MasterServer/Buttons/Flip All");
            Until(() => Match2.script.fields.All(f => f.unitCards.Concat(f.modifierCards).All(c => c.revealedCard)));
            Wait(2f);
            for (int i = 0; i < 2; i++)
            {
                var current = Match2.currentPlayersTurn;
                Until(() => !MyTurn || Shown("Match UI/SkipTurn/Skip"));
                Act(t, true, "click Match UI/SkipTurn/Skip");
                NextTurn(current);
            }
            Until(() => Text(Chat).Contains("won the game"), 30);
            // Index 3 of each player's row in Match2.scores is read while the match scene is still
            // up.
            int mine = Match2.scores[0, 3], theirs = Match2.scores[1, 3];
            Until(() => Shown("Menu/Main Menu Panel"), 40);
            Assert.True(Network.isClient);
            Assert.Equal("annlee", Menu.user.UserName);
            // Zero current servers shows the instance closed after the match.
            Until(() => t.server.Show("MasterServer/Textboxes/NumServerInstances").EndsWith("\"Servers - 0 curr, 1 total\""));
            Until(() => t.other.Show("Menu/Main Menu Panel") == "Menu/Main Menu Panel");

            // The expected move is 16 each way unless the two values tie, matching the two-player
            // rule for equal starting scores in ScoreRuleTests.
            int gain = mine == theirs ? 0 : 16;
            string[] expected = mine >= theirs ? new[] { "annlee", "boblee" } : new[] { "boblee", "annlee" };
            Do("click Menu/Main Menu Panel/Leaderboard", "click Menu/Leaderboard/Refresh");
            Until(() => Text("Menu/Leaderboard/TextLogScroller/TextContainer/ScoreText").StartsWith("Score\n" + gain + "\n" + -gain + "\n"));
            // Name order is only checked when someone won, since a tie leaves both at the same
            // score.
            if (gain > 0) Assert.StartsWith("Username\n" + expected[0] + "\n" + expected[1] + "\n", Text("Menu/Leaderboard/TextLogScroller/TextContainer/UsernameText"));
        }
    }

    [Fact]
    public void AdminCommandsReachTheSelectedServer()
    {
        using (var t = StartOnline())
        {
            // Selecting the instance sends the admin commands below to it.
            t.server.Send("click " + Servers + "2P_#0");
            Until(() => t.server.Show("MasterServer/Textboxes/SelectedServer").EndsWith("\"Selected Server - 2P_#0\""));
            // Chat is opened on the second client so its text container holds the messages.
            t.other.Send("click Match UI/ChatBox/Show Chat");
            t.server.Send("type MasterServer/Buttons/Global Message/InputBox = hello players", "click MasterServer/Buttons/Global Message/Send");
            Until(() => Text(Chat).Contains("[Master server]: hello players"));
            Until(() => t.other.Show(Chat).Contains("[Master server]: hello players"));

            t.server.Send("click MasterServer/Buttons/Flip All");
            // Every card held in any field must be revealed.
            Until(() => Match2.script.cardList.Where(c => c.container is Field).All(c => c.revealedCard));
            Assert.Contains("[EOS]: Server called FlipAll!", Text(Chat));
            // One of Player2's modifier cards is checked as a sample on the other client.
            Until(() => FaceUpOnOther(t, MatchTests.FieldOf(Match.Actor.Player2).modifierCards[4]));

            t.server.Send("click MasterServer/Buttons/Request Scoreboard");
            Until(() => t.server.Show("MasterServer/NewScoreboard/Usernames").EndsWith("\"Username\\nannlee\\nboblee\\n\""));
            // The Round 1 column lists the local player's first-round score.
            Assert.Contains("Round 1\\n" + Match2.scores[0, 0] + "\\n", t.server.Show("MasterServer/NewScoreboard/Round 1"));

            t.server.Send("click MasterServer/Buttons/Create 3P Server");
            // A new three-player server takes the next number: 3P_#1 after 2P_#0.
            Until(() => t.server.Show(Servers + "3P_#1/Text").EndsWith("\"3P_#1\""));
        }
    }

    [Fact]
    public void InactiveClientsAreKicked()
    {
        using (var t = LogInBoth())
        {
            // Both clients must be counted before one is frozen.
            Until(() => t.server.Show("MasterServer/Textboxes/NumUsers").EndsWith("\"Users - 2 curr, 2 total\""));
            t.other.Freeze();
            const string log = "MasterServer/ChatBox/TextLogScroller/Text Container";
            // With the second client frozen, the server must kick it within 75 seconds and keep
            // annlee.
            Until(() => t.server.Show(log).Contains("Player kicked for inactivity: boblee"), 75);
            Assert.DoesNotContain("Player kicked for inactivity: annlee", t.server.Show(log));
            // The total still counts the kicked user, and the local client stays connected.
            Assert.EndsWith("\"Users - 1 curr, 2 total\"", t.server.Show("MasterServer/Textboxes/NumUsers"));
            Assert.True(Network.isClient);
        }
    }
}
