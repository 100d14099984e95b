/*
 * Holds the logged-in user's name, ID, balance, rank, wins and losses in static fields, so the
 * values are shared by every script and survive scene loads. The login screen fills them, the edit
 * screen reads the ID and name, and clearUser resets them on logout.
 */
using UnityEngine;

public class User_Info_Stuff : MonoBehaviour {
    private static string userName;
    private static int userID;
    private static int moneyBalance;
    private static int userRank;
    private static int userWins;
    private static int userLoses;

    /// <summary>
    /// The properties only read and write the backing fields, with no checks or conversion.
    /// </summary>
    public static string userNameGetSet {
        get {
            return userName;
        }
        set {
            userName = value;
        }
    }

    public static int userIDGetSet {
        get {
            return userID;
        }
        set {
            userID = value;
        }
    }

    public static int moneyBalanceGetSet {
        get {
            return moneyBalance;
        }
        set {
            moneyBalance = value;
        }
    }

    public static int userRankGetSet {
        get {
            return userRank;
        }
        set {
            userRank = value;
        }
    }

    public static int userWinsGetSet {
        get {
            return userWins;
        }
        set {
            userWins = value;
        }
    }

    public static int userLosesGetSet {
        get {
            return userLoses;
        }
        set {
            userLoses = value;
        }
    }

    /// <summary>
    /// After clearing, the name is an empty string rather than null and the ID is 0, so database
    /// lookups keyed on the ID match no logged-in account.
    /// </summary>
    public static void clearUser() {
        userName = string.Empty;
        userID = 0;
        moneyBalance = 0;
        userRank = 0;
        userLoses = 0;
        userWins = 0;
    }
}
