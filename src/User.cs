/*
 * Holds an account's data: name, balance, rank, wins, losses, score, a network player handle and
 * an acknowledgement flag. All of it is read and written through properties that do no checks.
 */
using UnityEngine;
using UnityEngine.Networking;

public class User {

    NetworkPlayer player;
    private string userName;
    private int moneyBalance;
    private int userRank;
    private int userWins;
    private int userLosses;
    private int userScore;

    private bool userAck;

    public NetworkPlayer Player
    {
        get { return player; }
        set { player = value; }
    } 

    public string UserName
    {
        get { return userName; }
        set { userName = value; }
    }

    public int MoneyBalance
    {
        get { return moneyBalance; }
        set { moneyBalance = value; }
    }

    public int UserRank
    {
        get { return userRank; }
        set { userRank = value; }
    }

    public int UserWins
    {
        get { return userWins; }
        set { userWins = value; }
    }

    public int UserLosses
    {
        get { return userLosses; }
        set { userLosses = value; }
    }

    public int UserScore
    {
        get { return userScore; }
        set { userScore = value; }
    }

    public bool UserAck
    {
        get { return userAck; }
        set { userAck = value; }
    }
    /// <summary>
    /// Rank isn't taken here, so it stays 0; userAck starts true, as in the other constructor.
    /// </summary>
    public User(string userName, int moneyBalance, int userWins, int userLoses, NetworkPlayer player, int userScore)
    {
        UserName = userName;
        MoneyBalance = moneyBalance;
        UserWins = userWins;
        UserLosses = userLoses;
        UserScore = userScore;
        this.player = player;
        userAck = true;
    }

    /// <summary>
    /// An empty account with a null name; Menu creates one of these in Start.
    /// </summary>
    public User()
    {
        UserName = null;
        MoneyBalance = 0;
        UserRank = 0;
        UserWins = 0;
        UserLosses = 0;
        UserScore = 0;
        userAck = true;
    }
}
