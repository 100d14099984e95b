/*
 * Creates a user account from five input fields, using four SQLite steps in sequence: a username
 * lookup, an insert into UserInfo, a read of the new UserID, and an insert into LOGIN. Each step
 * opens its own connection built from Connection_String. Any exception shows a message prefixed
 * with the step's name and returns, so later steps do not run. The userCheck field carries the
 * lookup's result to the insert branch. On success the form is cleared and the view switches from
 * the create-account panel to the main menu.
 */
using System;
using Mono.Data.Sqlite;
using System.Data;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class Create_Account_Code : MonoBehaviour{
    public InputField firstNametextBox;
    public InputField lastNametextBox;
    public InputField userNameTextBox;
    public InputField passwordtextBox;
    public InputField e_MailTextBox;
    public GameObject createAccountStuff;
    public GameObject mainMenuStuff;
    public Message message;
    private TMP_Text messageText;
    /// <summary>
    /// Set by the username lookup in createAccount: true when a UserInfo row with the entered
    /// username exists. It decides whether the inserts run.
    /// </summary>
    private bool userCheck;
    
    public void createAccount() {
        // Any empty field stops here with a message, and the database is never touched. A field
        // holding only spaces is not equal to string.Empty, so it passes this check.
        if (firstNametextBox.text == string.Empty || lastNametextBox.text == string.Empty || userNameTextBox.text == string.Empty || passwordtextBox.text == string.Empty|| e_MailTextBox.text == string.Empty) {
            message.DisplayMessage("Make sure all fields are filled out.",5.0f);
        }else {
            string connectionString = Connection_String.getSqlConnection;
            //check to see if userName is taken
            string sqlLookUp;
            // The username is bound through @USER, so the typed text is passed as a value and is
            // not spliced into the SQL text.
            sqlLookUp = "Select UserID from UserInfo Where UserName = @USER;";
            SqliteConnection slqiteConnection = new SqliteConnection(connectionString);
            SqliteCommand sqliteCommandUser = new SqliteCommand(sqlLookUp, slqiteConnection);

            sqliteCommandUser.Parameters.AddWithValue("@USER", userNameTextBox.text);
            try{
                slqiteConnection.Open();
                SqliteDataReader sqliteDataReader3;
                sqliteDataReader3 = sqliteCommandUser.ExecuteReader();

                // Only the existence of a match matters; the returned UserID is never read.
                if (sqliteDataReader3.HasRows){ 
                    userCheck = true;
                }else{          
                    userCheck = false;
                }          
                slqiteConnection.Close();         
                slqiteConnection = null;                  
                sqliteCommandUser.Dispose();              
                sqliteCommandUser = null;
                sqliteDataReader3.Close();
                sqliteDataReader3 = null;
            }catch (Exception ex){
                string errorMessage = ("User Name Lookup: " + ex.Message);
                message.DisplayMessage(errorMessage,5.0f);
                // Returning here skips every insert, so a failed lookup never creates an account.
                return;
            }
            //only process if userName isn't already there
            if (!userCheck){
                //save person information in database
                string sqlstmt1;
                // Each new account starts with MoneyTotal 0 and Active 1. Its UserID is not
                // supplied here and is read back afterwards.
                sqlstmt1 = "INSERT INTO UserInfo (UserName, EmailAddress, FirstName, LastName, MoneyTotal, SignOnDate, Active) VALUES (@USERNAME, @EMAIL, @FIRSTNAME, @LASTNAME, @MONEYTOTAL, @SIGNONDATE, @ACTIVE)";
                SqliteConnection slqiteConnection1;
                slqiteConnection1 = new SqliteConnection(connectionString);
                SqliteCommand sqliteCommand1;
                sqliteCommand1 = new SqliteCommand(sqlstmt1, slqiteConnection1);

                //pass parameters
                //person table
                sqliteCommand1.Parameters.AddWithValue("@USERNAME", userNameTextBox.text);
                sqliteCommand1.Parameters.AddWithValue("@EMAIL", e_MailTextBox.text);
                sqliteCommand1.Parameters.AddWithValue("@FIRSTNAME", firstNametextBox.text);
                sqliteCommand1.Parameters.AddWithValue("@LASTNAME", lastNametextBox.text);
                sqliteCommand1.Parameters.AddWithValue("@MONEYTOTAL", 0);
                // The "d" format gives the short date pattern of the current culture, so the
                // layout of the stored text depends on the machine's culture settings.
                sqliteCommand1.Parameters.AddWithValue("@SIGNONDATE", DateTime.Today.ToString("d"));
                sqliteCommand1.Parameters.AddWithValue("@ACTIVE", 1);

                try{
                    slqiteConnection1.Open();
                    SqliteDataReader sqliteDataReader1;
                    sqliteDataReader1 = sqliteCommand1.ExecuteReader();

                    slqiteConnection1.Close();          
                    sqliteDataReader1.Close();          
                    sqliteDataReader1 = null;           
                    slqiteConnection1 = null;           
                    sqliteCommand1.Dispose();           
                    sqliteCommand1 = null;
                }catch (Exception ex){
                    string errorMessage = ("Person Insert: " + ex.Message);
                   message.DisplayMessage(errorMessage,5.0f);
                   return;

                }
                //get person id
                int tempID = 0;
                SqliteConnection slqiteConnection2 = new SqliteConnection(connectionString);
                // The new account's ID is read back as the largest UserID in UserInfo. For
                // example, with existing IDs 1 to 7 and the new row given 8, MAX returns 8, which
                // then keys the LOGIN row and is passed to the hash.
                string sqlLookUp1 = "SELECT MAX(UserID) FROM UserInfo;";
                SqliteCommand sqliteCommand3 = new SqliteCommand(sqlLookUp1, slqiteConnection2);

                try{
                    slqiteConnection2.Open();
                    SqliteDataReader sqliteDataReader2;
                    sqliteDataReader2 = sqliteCommand3.ExecuteReader();

                    // MAX yields a single row, so this loop leaves tempID holding that one value.
                    while (sqliteDataReader2.Read()){
                        tempID = sqliteDataReader2.GetInt32(0);
                    }
                    slqiteConnection2.Close();
                    slqiteConnection2 = null;
                    sqliteCommand3.Dispose();
                    sqliteCommand3 = null;
                    sqliteDataReader2.Close();
                    sqliteDataReader2 = null;
                }catch (Exception ex){
                    string errorMessage = ("Grab ID: " + ex.Message);
                    message.DisplayMessage(errorMessage,5.0f);
                    return;
                }

                //save username and password
                SqliteConnection slqiteConnection3;
                string sqlstmt2;

                // Ties the password entry to the UserInfo row through the UserID read back above.
                sqlstmt2 = "INSERT INTO LOGIN (UserID, Password) VALUES (@USERID, @PASSWORD);";
                slqiteConnection3 = new SqliteConnection(connectionString);
                SqliteCommand sqliteCommand2;
                sqliteCommand2 = new SqliteCommand(sqlstmt2, slqiteConnection3);
                sqliteCommand2.Parameters.AddWithValue("@USERID", tempID);
                //only the password's hash is stored, salted with the user's ID
                sqliteCommand2.Parameters.AddWithValue("@PASSWORD", Hashing.ComputeHash(passwordtextBox.text, tempID));
                try{
                    slqiteConnection3.Open();
                    SqliteDataReader sqliteDataReader;
                    sqliteDataReader = sqliteCommand2.ExecuteReader();
                    slqiteConnection3.Close();
                    slqiteConnection3 = null;
                    sqliteCommand2.Dispose();
                    sqliteCommand2 = null;
                    sqliteDataReader.Close();
                    sqliteDataReader = null;
                }catch (Exception ex){
                    string errorMessage = ("Insert Login: " + ex.Message);
                    message.DisplayMessage(errorMessage,5.0f);
                    return;
                }

                // Reached only after all four database steps succeeded.
                message.DisplayMessage("Person Saved",5.0f);
                // Clearing all five boxes means the form is empty when the panel is shown again.
                firstNametextBox.text = string.Empty;
                lastNametextBox.text = string.Empty;
                userNameTextBox.text = string.Empty;
                passwordtextBox.text = string.Empty;
                e_MailTextBox.text = string.Empty;
                createAccountStuff.SetActive(false);
                mainMenuStuff.SetActive(true);
            }else{ 
                // On a duplicate username the fields are left filled, so only the username needs
                // changing.
                message.DisplayMessage("There is someone with that username already.\nPlease choose a different username.",5.0f);
            }
        }
    }            
}
