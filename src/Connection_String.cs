/*
 * Builds one static SQLite connection string for a database file inside the game's data folder.
 */
using UnityEngine;
public class Connection_String : MonoBehaviour{
    public static string getSqlConnection {
        get {
            return slqiteConnection;
        }
    }
    private static string slqiteConnection = "URI=file:" + Application.dataPath + "/ElementsOfSurprise.db";
}
