/*
 * Checks a username and password against the database and, on a match, copies the account's stats
 * into the static User_Info_Stuff. Both queries run on one open connection. The user ID is fetched
 * first because the stored password is a hash salted with that ID, and the credential query then
 * needs both name and hash to match. A success switches the login panel to the main menu; a
 * mismatch shows an error and clears both fields.
 */
using System;
using System.Text;
using UnityEngine;
using Mono.Data.Sqlite;
using UnityEngine.UI;
using TMPro;

public class Login_UI_Code : MonoBehaviour {
    public InputField userName;
    public InputField passWord;
    public GameObject loginStuff;
    public GameObject mainMenuStuff;
    public static string userNameString;

    public Message message;
    private TMP_Text messageText;

    /// <summary>
    /// Copies the current username text into a static field that outlives this component.
    /// </summary>
    public void setUsernameString() {
        userNameString = userName.text;
    }

    public void checkForLogin() {
        string connectionString = Connection_String.getSqlConnection;
        string commandString = "SELECT u.UserID, u.UserName, u.Rank, u.MoneyTotal, u.Wins, u.Loses FROM UserInfo u, Login l WHERE u.UserID = l.UserID AND u.UserName = @NAME AND l.Password = @PASSWORD; ";
        SqliteConnection cnn = new SqliteConnection(connectionString);
        SqliteCommand cmd = new SqliteCommand(commandString, cnn);
        cmd.Parameters.AddWithValue("@NAME", userName.text);

        try {
            {
                cnn.Open();
                // The password is stored as its hash salted with the user's ID, so the ID is looked up first.
                SqliteCommand idCmd = new SqliteCommand("SELECT UserID FROM UserInfo WHERE UserName = @NAME;", cnn);
                idCmd.Parameters.AddWithValue("@NAME", userName.text);
                // When no user has this name, ExecuteScalar returns null and Convert.ToInt32 turns
                // it into 0, so a hash salted with 0 is built and the following query finds no
                // row.
                cmd.Parameters.AddWithValue("@PASSWORD", Hashing.ComputeHash(passWord.text, Convert.ToInt32(idCmd.ExecuteScalar())));
                idCmd.Dispose();
                SqliteDataReader myReader = cmd.ExecuteReader();

                if (myReader.HasRows) {
                    while (myReader.Read()) {
                        // The column order must match the SELECT list: ID, name, rank, money,
                        // wins, losses.
                        User_Info_Stuff.userIDGetSet = myReader.GetInt32(0);
                        User_Info_Stuff.userNameGetSet = myReader.GetString(1);
                        User_Info_Stuff.userRankGetSet = myReader.GetInt32(2);
                        User_Info_Stuff.moneyBalanceGetSet = myReader.GetInt32(3);
                        User_Info_Stuff.userWinsGetSet = myReader.GetInt32(4);
                        User_Info_Stuff.userLosesGetSet = myReader.GetInt32(5);
                    }

                    // Both fields are cleared on success too, so a return to the login screen
                    // starts empty.
                    userName.text = string.Empty;
                    passWord.text = string.Empty;
                    loginStuff.SetActive(false);
                    mainMenuStuff.SetActive(true);
                }

                else {
                    message.DisplayMessage("Username or Password is incorrect.", 5f);
                    userName.text = string.Empty;
                    passWord.text = string.Empty;
                }

                cnn.Close();
                cnn = null;
                myReader.Close();
                myReader = null;
                cmd.Dispose();
                cmd = null;
            }
        }
        catch (System.Exception err) {
            string errMessage = "Login Test: " + err.Message;
            message.DisplayMessage(errMessage, 5f);
        }
    }

    /// <summary>
    /// Application.Quit is ignored when running inside the Unity editor, so only the log line shows
    /// there.
    /// </summary>
    public void quitGame() {
        Debug.Log("I'm Qutting!!!");
        Application.Quit();
    }
}
