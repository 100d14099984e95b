/*
 * Loads the logged-in user's details into the edit form and writes the edited form back to the
 * SQLite database. Both methods key on the user ID cached in User_Info_Stuff, so they only work
 * after a login has set it. save_Changes updates UserInfo first and Login second, each on its own
 * connection, and stops at the first failure. Only after both succeed does it refresh the cached
 * username, clear the form and swap the edit panel for the main menu.
 */
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Edit_Account_Code : MonoBehaviour {
    public InputField First_Name_txt;
    public InputField Last_Name_txt;
    public InputField Username_txt;
    public InputField password_txt;
    public InputField email_txt;

    public GameObject EditStuff;
    public GameObject MainMenuStuff;
    public Message message;
    private TMP_Text messageText;

    public void fill_Edit_Fields() {
        // The username comes from the cached login state, not from the database, so it shows
        // whatever name save_Changes last stored.
        Username_txt.text = User_Info_Stuff.userNameGetSet;

        SqliteConnection cnn = new SqliteConnection(Connection_String.getSqlConnection);
        // The join returns a row only when the ID exists in both tables; with no row the loop body
        // never runs and the name and email fields keep their previous text.
        string commandText = "Select u.FirstName, u.LastName, u.EmailAddress, l.Password FROM UserInfo u, Login l Where u.UserID = @ID AND u.UserID = l.UserID; ";
        SqliteCommand cmd = new SqliteCommand(commandText, cnn);
        cmd.Parameters.AddWithValue("@ID", User_Info_Stuff.userIDGetSet);

        try {
            {
                cnn.Open();
                SqliteDataReader myReader = cmd.ExecuteReader();

                // If several rows came back, each pass overwrites the fields, so the last row's
                // values remain.
                while (myReader.Read()) {
                    string name = (myReader.GetString(0));
                    First_Name_txt.text = name;
                    First_Name_txt.text = myReader.GetString(0);
                    Last_Name_txt.text = myReader.GetString(1);
                    email_txt.text = myReader.GetString(2);
                }

                // The connection and command are released inside the try, so an exception thrown
                // earlier skips this cleanup and goes straight to the message.
                cnn.Close();
                cnn = null;
                cmd.Dispose();
                cmd = null;
                myReader.Close();
                myReader = null;
            }
        }
        catch (System.Exception err) {
            // The prefix tells this load failure apart from the save failures, which share the
            // same Message display.
            string errMessage = "Getting User Info: " + err.Message;
            message.DisplayMessage(errMessage, 5f);
        }
    }

    public void save_Changes() {
        SqliteConnection cnn = new SqliteConnection(Connection_String.getSqlConnection);
        // The username is also written here, so a rename takes effect in UserInfo even when the
        // password is left unchanged.
        string commandText = "UPDATE UserInfo SET FirstName = @FNAME, LastName = @LNAME, UserName = @USERNAME, EmailAddress = @EMAIL WHERE UserID = @USERID;";
        SqliteCommand cmd = new SqliteCommand(commandText, cnn);
        cmd.Parameters.AddWithValue("@FNAME", First_Name_txt.text);
        cmd.Parameters.AddWithValue("@LNAME", Last_Name_txt.text);
        cmd.Parameters.AddWithValue("@USERNAME", Username_txt.text);
        cmd.Parameters.AddWithValue("@EMAIL", email_txt.text);
        cmd.Parameters.AddWithValue("@USERID", User_Info_Stuff.userIDGetSet);

        try {
            {
                cnn.Open();
                // ExecuteReader is used only to run the UPDATE; no rows are read from it.
                SqliteDataReader myReader = cmd.ExecuteReader();

                cnn.Close();
                cnn = null;
                cmd.Dispose();
                cmd = null;
                myReader.Close();
                myReader = null;
            }
        }
        catch (System.Exception err) {
            string errMessage = "Save Into UserInfo: " + err.Message;
            message.DisplayMessage(errMessage, 5f);
            // Returning here keeps the Login update and the panel switch from running after a
            // failed UserInfo save.
            return;
        }

        // A fresh connection and command are built because the previous ones were nulled after
        // use.
        cnn = new SqliteConnection(Connection_String.getSqlConnection);
        commandText = "UPDATE Login SET Password = @PASS WHERE UserID = @ID;";
        cmd = new SqliteCommand(commandText, cnn);
        //only the password's hash is stored, salted with the user's ID
        cmd.Parameters.AddWithValue("@PASS", Hashing.ComputeHash(password_txt.text, User_Info_Stuff.userIDGetSet));
        cmd.Parameters.AddWithValue("@ID", User_Info_Stuff.userIDGetSet);

        //a password left empty keeps the stored one
        if (password_txt.text != string.Empty) {
            try {
                {
                    cnn.Open();
                    SqliteDataReader myReader = cmd.ExecuteReader();

                    cnn.Close();
                    cnn = null;
                    cmd.Dispose();
                    cmd = null;
                    myReader.Close();
                    myReader = null;
                }
            }
            catch (System.Exception err) {
                string errMessage = "Save Into Login: " + err.Message;
                message.DisplayMessage(errMessage, 5f);
                return;
            }
        }

        // The cached name is updated only after both writes succeed, so a later fill_Edit_Fields
        // shows the new name.
        User_Info_Stuff.userNameGetSet = Username_txt.text;

        message.DisplayMessage("Information Saved", 5f);
        First_Name_txt.text = string.Empty;
        Last_Name_txt.text = string.Empty;
        Username_txt.text = string.Empty;
        password_txt.text = string.Empty;
        email_txt.text = string.Empty;
        EditStuff.SetActive(false);
        MainMenuStuff.SetActive(true);
    }

    /// <summary>
    /// Empties the form without touching the database or the cached user.
    /// </summary>
    public void clear_Fields() {
        First_Name_txt.text = string.Empty;
        Last_Name_txt.text = string.Empty;
        Username_txt.text = string.Empty;
        password_txt.text = string.Empty;
        email_txt.text = string.Empty;
    }
}
