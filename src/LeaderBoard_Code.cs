/*
 * Fills ten leaderboard slots with the usernames whose Rank is 10 or lower, in ascending rank
 * order. The names are read into a list first and padded to ten entries, so the slots are always
 * written even when the query returns fewer rows or fails. clearNums blanks all ten slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using TMPro;

public class LeaderBoard_Code : MonoBehaviour {
    public Message message;
    private TMP_Text messageText;
    public InputField one;
    public InputField two;
    public InputField three;
    public InputField four;
    public InputField five;
    public InputField six;
    public InputField seven;
    public InputField eight;
    public InputField nine;
    public InputField ten;

    public void fillBoard() {
        SqliteConnection cnn = new SqliteConnection(Connection_String.getSqlConnection);
        // Ties on Rank can return more than ten rows; only the first ten read are shown.
        string commandText = "Select UserName From UserInfo Where Rank <= 10 Order By Rank ASC; ";
        SqliteCommand cmd = new SqliteCommand(commandText, cnn);
        SqliteDataReader myReader;

        List<string> namesList = new List<string>();

        try {
            {
                cnn.Open();
                myReader = cmd.ExecuteReader();

                while (myReader.Read()) {
                    namesList.Add(myReader.GetString(0));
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
            string errMessage = "Getting Names: " + err.Message;
            // After a failure the list holds whatever names were read before it, and the padding
            // below still fills the board.
            message.DisplayMessage(errMessage, 5f);
        }

        // Padding guarantees indexes 0 to 9 exist; for example, 4 rows give 6 empty strings, and
        // slots 5 to 10 show only their number.
        while (namesList.Count < 10) {
            namesList.Add(string.Empty);
        }

        one.text = "1. " + namesList[0];
        two.text = "2. " + namesList[1];
        three.text = "3. " + namesList[2];
        four.text = "4. " + namesList[3];
        five.text = "5. " + namesList[4];
        six.text = "6. " + namesList[5];
        seven.text = "7. " + namesList[6];
        eight.text = "8. " + namesList[7];
        nine.text = "9. " + namesList[8];
        ten.text = "10. " + namesList[9];
    }

    public void clearNums() {
        one.text = string.Empty;
        two.text = string.Empty;
        three.text = string.Empty;
        four.text = string.Empty;
        five.text = string.Empty;
        six.text = string.Empty;
        seven.text = string.Empty;
        eight.text = string.Empty;
        nine.text = string.Empty;
        ten.text = string.Empty;
    }
}
