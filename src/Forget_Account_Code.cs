/*
 * Looks up whether any UserInfo row has the typed email address and reports the result. A database
 * error shows a message and returns before the result is used. When the address is found, the
 * forgot-password panel is replaced by the login panel and the box is cleared. When it is not
 * found, the box is kept so the user can correct it.
 */
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Forget_Account_Code : MonoBehaviour {
    public InputField e_mailtextbox;
    public GameObject forgetStuff;
    public GameObject loginStuff;
    private bool e_mailExists;

    public Message message;
    private TMP_Text messageText;

    public void checkSendEmail() {
        string connectionString = Connection_String.getSqlConnection;
        string commandString = "Select UserID FROM UserInfo Where EmailAddress = @EMAIL";
        SqliteConnection cnn = new SqliteConnection(connectionString);
        SqliteCommand cmd = new SqliteCommand(commandString, cnn);
        cmd.Parameters.AddWithValue("@EMAIL", e_mailtextbox.text);

        try {
            {
                cnn.Open();
                SqliteDataReader myReader = cmd.ExecuteReader();
                // HasRows only reports whether a match exists; the UserID column is never read.
                if (myReader.HasRows) {
                    e_mailExists = true;
                }

                else {
                    e_mailExists = false;
                }

                cnn.Close();
                cnn = null;
                cmd.Dispose();
                cmd = null;
                myReader.Close();
                myReader = null;
            }
        }
        catch (System.Exception err) {
            string errMessage = "Email Lookup: " + err.Message;
            message.DisplayMessage(errMessage, 5f);
            return;
        }

        // The flag is always set on the success path above, so the value from an earlier call is
        // never reused.
        if (e_mailExists) {
            message.DisplayMessage("Email Sent", 5f);
            forgetStuff.SetActive(false);
            loginStuff.SetActive(true);
            e_mailtextbox.text = string.Empty;
        }

        else {
            // The typed address is left in the box on purpose so it can be edited and retried.
            message.DisplayMessage("Email address not found.\n Please double check email address", 5f);
        }
    }
}
