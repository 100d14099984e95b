/*
 * Checks how the master server updates scores after 2-, 3- and 4-player matches. Settle writes
 * players with chosen scores into the StreamingAssets database, creates a server of that size,
 * calls the matching UpdateLeaderboard overload and reads the new scores back. The numbers
 * asserted fix the rules: two players move by their score gap, larger groups split a fixed pool
 * between winners and losers, and a match that all won or all lost changes nothing.
 */
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;
using static TestGame;

// How the master server moves the players' scores at the end of a match.
public class ScoreRuleTests
{
    /// <summary>
    /// This file lives under StreamingAssets, a different path from the one the older menu tests
    /// open.
    /// </summary>
    static string Db { get { return "URI=file:" + Path.Combine(DataPath, "StreamingAssets/ElementsOfSurprise.db"); } }

    static void Sql(string sql, string name, int score)
    {
        using (var c = new SqliteConnection(Db))
        {
            c.Open();
            var cmd = new SqliteCommand(sql, c);
            cmd.Parameters.AddWithValue("@NAME", name);
            cmd.Parameters.AddWithValue("@SCORE", score);
            cmd.ExecuteNonQuery();
        }
    }

    static int ScoreOf(string name)
    {
        using (var c = new SqliteConnection(Db))
        {
            c.Open();
            var cmd = new SqliteCommand("SELECT Score FROM UserInfo WHERE UserName = @NAME", c);
            cmd.Parameters.AddWithValue("@NAME", name);
            // ExecuteScalar gives the first matching row's score, converted to int.
            return System.Convert.ToInt32(cmd.ExecuteScalar());
        }
    }

    // Plays out the end of a match between users with these scores; gives back their new scores.
    static int[] Settle(int[] scores, params bool[] won)
    {
        Open("MasterServer");
        var users = new User[scores.Length];
        for (int i = 0; i < scores.Length; i++)
        {
            Sql("INSERT INTO UserInfo (UserName, Score) VALUES (@NAME, @SCORE)", "player" + i, scores[i]);
            // Each User carries the same score as its database row; the zeros and default
            // NetworkPlayer fill the remaining constructor arguments.
            users[i] = new User("player" + i, 0, 0, 0, default(NetworkPlayer), scores[i]);
        }
        MasterServer.script.CreateServer(scores.Length);
        // CreateServer made one Server, taken as the match being settled.
        var server = Object.FindObjectsOfType<Server>()[0];
        if (scores.Length == 2) MasterServer.script.UpdateLeaderboard(server, users[0], users[1], won[0], won[1]);
        if (scores.Length == 3) MasterServer.script.UpdateLeaderboard(server, users[0], users[1], users[2], won[0], won[1], won[2]);
        if (scores.Length == 4) MasterServer.script.UpdateLeaderboard(server, users[0], users[1], users[2], users[3], won[0], won[1], won[2], won[3]);
        Frames(1);
        // One frame later no Server may remain, so settling also closes the match's server.
        Assert.Empty(Object.FindObjectsOfType<Server>());
        var after = new int[scores.Length];
        for (int i = 0; i < scores.Length; i++) after[i] = ScoreOf("player" + i);
        return after;
    }

    [Fact]
    public void TwoPlayersMoveByTheRatingFormula()
    {
        // Equal scores move 16 either way; two winners or two losers move nothing.
        Assert.Equal(new[] { 116, 84 }, Settle(new[] { 100, 100 }, true, false));
        Assert.Equal(new[] { 84, 116 }, Settle(new[] { 100, 100 }, false, true));
        Assert.Equal(new[] { 100, 100 }, Settle(new[] { 100, 100 }, true, true));
        Assert.Equal(new[] { 100, 100 }, Settle(new[] { 100, 100 }, false, false));
        // With a 400 gap the low scorer winning gains 29 (0 to 29, 400 to 371), while the high
        // scorer winning gains only 2, dropping the loser to -2, so scores can go negative.
        Assert.Equal(new[] { 29, 371 }, Settle(new[] { 0, 400 }, true, false));
        Assert.Equal(new[] { 402, -2 }, Settle(new[] { 400, 0 }, true, false));
    }

    [Fact]
    public void ThreePlayersSplitThirtyPoints()
    {
        // Thirty points: a lone winner takes +30 against -15 for each loser, two winners get +15
        // each against -30.
        Assert.Equal(new[] { 30, -15, -15 }, Settle(new[] { 0, 0, 0 }, true, false, false));
        Assert.Equal(new[] { 15, 15, -30 }, Settle(new[] { 0, 0, 0 }, true, true, false));
        Assert.Equal(new[] { 5, 5, 5 }, Settle(new[] { 5, 5, 5 }, true, true, true));
        Assert.Equal(new[] { 5, 5, 5 }, Settle(new[] { 5, 5, 5 }, false, false, false));
    }

    [Fact]
    public void FourPlayersSplitSixtyPoints()
    {
        // Sixty points: a lone winner +60 against -20 each, two winners +30 against -30, three
        // winners +20 against -60.
        Assert.Equal(new[] { -20, 60, -20, -20 }, Settle(new[] { 0, 0, 0, 0 }, false, true, false, false));
        Assert.Equal(new[] { 30, -30, 30, -30 }, Settle(new[] { 0, 0, 0, 0 }, true, false, true, false));
        Assert.Equal(new[] { 20, 20, 20, -60 }, Settle(new[] { 0, 0, 0, 0 }, true, true, true, false));
        Assert.Equal(new[] { 5, 5, 5, 5 }, Settle(new[] { 5, 5, 5, 5 }, true, true, true, true));
        Assert.Equal(new[] { 5, 5, 5, 5 }, Settle(new[] { 5, 5, 5, 5 }, false, false, false, false));
    }
}
