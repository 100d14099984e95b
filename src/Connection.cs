/*
 * Holds a private string, initially empty, exposed through a read-only property.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class Connection : MonoBehaviour
{
    private string slqiteConnection = string.Empty;
    
    public string getSqlConnection
    {
        get { return slqiteConnection; }
    }
}
