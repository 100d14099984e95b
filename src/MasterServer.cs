using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using Mono.Data.Sqlite;
using System.Data;
using System;
using UnityEngine.Networking;

/// <summary>
/// Central process of the legacy Unity networking setup. It keeps the logged-in users, the three
/// matchmaking queues and the live Server instances, and answers client RPCs from a SQLite file.
/// Every RPC handler takes the caller's NetworkPlayer as its first argument and answers that player
/// only.
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class MasterServer : MonoBehaviour
{
    #region TextMeshProObjects
    TMP_Text NumServersText;
    TMP_Text NumUsersText;
    TMP_Text SelectedServerText;
    TMP_Text ScoreboardText;
    TMP_InputField GlobalMessageInput;
    public ChatBox chatBox;
    #endregion TextMeshProObjects

    #region UnityEditableObjects
    public NetworkView nView;
    /// <summary>
    /// Filled in OnPlayerConnected and emptied only in Logout.
    /// </summary>
    public List<NetworkPlayer> nPlayers;
    #endregion UnityEditableObjects

    GameObject ServerContainer;
    RectTransform ServerContainerRect;

    public static int port = 25001;
    public static MasterServer script;

    private float next1secTime;
    private float next5minTime;

    private float next30secTime;

    /// <summary>
    /// numServers and numUsers count live entries, while totServers and totUsers only ever
    /// increase.
    /// </summary>
    int numServers;
    int totServers;
    int numUsers;
    int totUsers;

    List<User> userList;
    List<Server> serverList;
    List<User> twopqueue;
    List<User> threepqueue;
    List<User> fourpqueue;
    Server selectedServer; // variable that keeps track of which server is selected in the scroll view

    // usernames whose security answers each connection has answered correctly, awaiting a new password
    private Dictionary<NetworkPlayer, string> verifiedPasswordResets = new Dictionary<NetworkPlayer, string>();

    string dbConn;


    //This function is started as soon as the game object the script is attached to spawns
    void Start()
    {
        next1secTime = 0;
        next5minTime = 0;
        next30secTime = 0;

        dbConn = "URI=file:" + Application.dataPath + "/StreamingAssets/ElementsOfSurprise.db"; // assigns path for the db

        userList = new List<User>();
        serverList = new List<Server>();
        twopqueue = new List<User>();
        threepqueue = new List<User>();
        fourpqueue = new List<User>();

        // Static handle to this instance; another MasterServer starting later would replace it.
        script = this;

        nView = GetComponent<NetworkView>();
        nPlayers = new List<NetworkPlayer>();



        //This code makes the text boxes display information on the serverside
        #region TextMeshProObjectsInitialization
        NumServersText = transform.Find("Textboxes/NumServerInstances").gameObject.GetComponent<TMP_Text>();
        NumUsersText = transform.Find("Textboxes/NumUsers").gameObject.GetComponent<TMP_Text>();
        SelectedServerText = transform.Find("Textboxes/SelectedServer").gameObject.GetComponent<TMP_Text>();
        ScoreboardText = transform.Find("Textboxes/ServerScoreboard").gameObject.GetComponent<TMP_Text>();
        #endregion TextMeshProObjectsInitialization


        GlobalMessageInput = transform.Find("Buttons/Global Message/InputBox").gameObject.GetComponent<TMP_InputField>();
        ServerContainer = transform.Find("Scrollbars/ServerInstance/ServerInstanceScroller/ServerContainer").gameObject;
        ServerContainerRect = ServerContainer.GetComponent<RectTransform>();

        // Listens on port with room for 10 connections.
        Network.InitializeServer(10, MasterServer.port);
        chatBox.RecieveMessage("Am I a server?: " + Network.isServer, "Debug");
        chatBox.RecieveMessage("Listening on " + port, "Debug");
    }

    void OnMasterServerEvent(MasterServerEvent msEvent)
    {
        Debug.LogError(msEvent.ToString());
    }

    //This function is constantly looped
    void Update()
    {
        // The three timers start at zero, so all three fire on the first frame. Each one
        // reschedules from the current unscaled time, which Time.timeScale does not affect. A long
        // frame therefore delays the next tick rather than causing catch-up calls.
        if (Time.unscaledTime >= next1secTime)
        {
            next1secTime = Time.unscaledTime + 1F;
            OneSecUpdate();
        }

        // This branch reschedules 5 seconds ahead, so FiveMinUpdate runs every 5 seconds.
        if (Time.fixedUnscaledTime >= next5minTime)
        {
            next5minTime = Time.unscaledTime + 5F;
            FiveMinUpdate();
        }
        if (Time.fixedUnscaledTime >= next30secTime)
        {
            next30secTime = Time.unscaledTime + 30F;
            ThirtySecUpdate();
        }

    }
    void OneSecUpdate()
    {
        CheckQueueCount();
    }

    void FiveMinUpdate()
    {
        FullLeaderboardRanking();
    }

    /// <summary>
    /// Order matters here. Users are kicked for not answering the SynAck sent by the previous run,
    /// and only then are the flags cleared and a new SynAck sent. A user therefore has until the
    /// next run, about 30 seconds, to call Ack.
    /// </summary>
    void ThirtySecUpdate()
    {
        chatBox.RecieveMessage("ThirySec called", "SERVER");

        // Iterates a copy because Logout removes from userList, and removing from the list while
        // enumerating it would throw.
        foreach (User u in userList.ToArray())
        {
            if (!u.UserAck)
            {
                chatBox.RecieveMessage("Player kicked for inactivity: " + u.UserName, "SERVER");
                Logout(u.Player, u.UserName);
            }
        }
        SynUser();

    }

    void SynUser()
    {
        chatBox.RecieveMessage("SynUser called", "SERVER");

        //User ack false for all set
        foreach (User u in userList)
        {
            u.UserAck = false;

            try
            {
                // The try sits inside the loop so that one player's failed RPC does not stop the
                // acks to the rest.
                nView.RPC("SynAck", u.Player, u.Player);
            }
            catch (Exception ex)
            {
                Debug.Log("Exception in SynUser: " + ex);
            }
        }
    }

    [RPC]
    void Ack(NetworkPlayer player)
    {
        // The caller's user is found by connection only; an Ack from a connection without a user
        // only logs.
        User user = GrabUser(player);

        if (user != null)
            user.UserAck = true;

        Debug.Log("Player acknowledged");
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
        // This code is executed when someone attempts to connect to the masterserver
        nPlayers.Add(player);
    }

    //this function is an RPC used to login
    [RPC]
    public void CheckForLogin(NetworkPlayer player, string userName, string passWord)
    {

        // A username may be logged in only once at a time. A second attempt is answered with
        // AlreadyLoggedInResponse and no query runs. The password is compared exactly as the
        // client sent it, in the WHERE clause of the join.
        bool dupLogin = false;

        string query = "SELECT u.UserName, u.MoneyTotal, u.Wins, u.Losses, u.Score FROM UserInfo u, Login l WHERE u.UserName = @NAME AND l.UserName = u.UserName AND l.Password = @PASSWORD; ";

        SqliteConnection sqlConn = new SqliteConnection(dbConn); // sets the db connection path
        SqliteCommand sqlComm = new SqliteCommand(query, sqlConn); // inserts the query and connection path 

        foreach (var user in userList)
        {
            if (user.UserName == userName)
            {
                dupLogin = true;
            }
        }

        if (!dupLogin)
        {
            sqlComm.Parameters.AddWithValue("@NAME", userName); // inserts the SQL data type to the query
            sqlComm.Parameters.AddWithValue("@PASSWORD", passWord); // inserts the SQL data type to the query 

            try
            {
                sqlConn.Open(); // opens the connection for the server with the DB
                SqliteDataReader reader = sqlComm.ExecuteReader();

                if (reader.HasRows) // verifies there's a data in the returned query
                {
                    while (reader.Read())
                    {
                        CreateUser(reader.GetString(0), (Int32)reader.GetInt32(1), (Int32)reader.GetInt32(2), (Int32)reader.GetInt32(3), player, reader.GetInt32(4));
                    }

                    // The user created last in the loop is the one reported back; with a single
                    // matching row, that is the user just logged in.
                    User tempsaved = userList[userList.Count - 1];
                    chatBox.RecieveMessage(tempsaved.UserName + " logged in!", "DEBUG");
                    nView.RPC("GotGoodPasswordResponse", player, tempsaved.UserName, tempsaved.MoneyBalance); // Tempsaved is holding the value of the last user that was logged in 
                }
                else
                {
                    chatBox.RecieveMessage("A user login failed! - Username \"" + userName + "\"", "DEBUG");
                    nView.RPC("GotBadPasswordResponse", player); // outputs an error message back to the client's login script
                }
                // clean up
                sqlConn.Close(); // closes the connection for the server with the DB
                sqlConn = null; // sets the sql connection equal to null 
                reader.Close(); // closes the data reader 
                reader = null; // sets the data reader to null 
                sqlComm.Dispose(); // disposes of the sql command 
                sqlComm = null; // sets the SQL command to null
            }
            catch (Exception ex)
            {
                chatBox.RecieveMessage("DB call problem- " + ex.Message, "Exception");
            }
        }
        else
        {
            nView.RPC("AlreadyLoggedInResponse", player);
        }
    }

    //logout function
    [RPC]
    public void Logout(NetworkPlayer player, string Username)
    {
        bool found = false;

        // Only the pair of this connection and this username logs out. A matching name on another
        // connection is left alone and reported as LogoutFailed.
        for (int i = 0; i < userList.Count; i++)
        {
            // only the connection the user logged in on can log that user out
            if (userList[i].UserName == Username && userList[i].Player == player)
            {
                // DeleteUser also takes the user out of any queue before the list entry is
                // removed.
                DeleteUser(userList[i]);
                try
                {
                    nView.RPC("AcceptLogout", player);
                }
                catch (Exception ex)
                {
                    chatBox.RecieveMessage("Logout RPC failed: " + ex.ToString(), "SERVER");
                }
                nPlayers.Remove(player);
                chatBox.RecieveMessage("User Logout Successful, username is " + Username + "!", "DEBUG");
                found = true;
            }
            if (found)
            {
                break;
            }
        }

        if (!found)
        {
            try
            {
                nView.RPC("LogoutFailed", player);
            }
            catch (Exception ex)
            {
                chatBox.RecieveMessage("Logout Failure failed: " + ex.ToString(), "SERVER");
            }

            chatBox.RecieveMessage("User Logout problem, username is " + Username + "!", "DEBUG");
        }
    }

    // Leaderboard Request function 
    [RPC]
    public void RequestLeaderboard(NetworkPlayer player)
    {
        // The reply format is rank#name#score# repeated, with a trailing '#'. For two rows it
        // reads "1#nameA#120#2#nameB#95#". With no rows the client gets an empty string.
        string leaderBoard = string.Empty;

        chatBox.RecieveMessage("Querying DB", "DEBUG");

        // Highest scores come first, at most 100 rows, so the rank runs from 1 to 100.
        string query = "select UserName, Score From UserInfo Order By Score desc limit 100;";
        SqliteConnection cn = new SqliteConnection(dbConn);
        SqliteCommand cmd = new SqliteCommand(query, cn);

        cn.Open();
        SqliteDataReader reader = cmd.ExecuteReader();
        int i = 0;
        while (reader.Read())
        {
            i++;
            leaderBoard += (i + "#" + reader.GetString(0) + "#" + reader.GetInt32(1) + "#");
        }

        cn.Close();
        cn = null;
        reader.Close();
        reader = null;
        cmd.Dispose();
        cmd = null;

        nView.RPC("RecieveLeaderboard", player, leaderBoard);
    }

    // create Account function 
    [RPC]
    public void CreateAccount(NetworkPlayer player, string firstName, string lastName, string email, string userName,
    string password, string security1, string security2, int SaltP, int SaltS1, int SaltS2)
    {
        chatBox.RecieveMessage("Creating Account", "DEBUG");

        // The client sends the password and security answers as they are stored, together with the
        // three salts. @SALT1, @SALT2 and @SALT3 map to SaltP, SaltS1 and SaltS2.
        string query1 = "INSERT INTO `Login`(`UserName`,`Password`,`SecurityQ1`,`SecurityQ2`,`SaltP`,`SaltS1`,`SaltS2`) VALUES(@USERNAME, @PASSWORD, @SECURITYQ1, @SECURITYQ2, @SALT1, @SALT2, @SALT3);";
        string query2 = "INSERT INTO `UserInfo`(`UserName`,`EmailAddress`,`FirstName`,`LastName`,`LastLogin`) VALUES (@USERNAME,@EMAILADDRESS,@FIRSTNAME,@LASTNAME,CURRENT_TIMESTAMP);";
        SqliteConnection sqlConn = new SqliteConnection(dbConn); // sets the db connection path

        SqliteCommand sqlComm1 = new SqliteCommand(query1, sqlConn); // creates the query and the connection
        SqliteCommand sqlComm2 = new SqliteCommand(query2, sqlConn); // creates the query and the connection

        sqlComm1.Parameters.AddWithValue("@USERNAME", userName); // inserts the SQL data type to the query 
        sqlComm1.Parameters.AddWithValue("@PASSWORD", password); // inserts the SQL data type to the query
        sqlComm1.Parameters.AddWithValue("@SECURITYQ1", security1); // inserts the SQL data type to the query
        sqlComm1.Parameters.AddWithValue("@SECURITYQ2", security2); // inserts the SQL data type to the query
        sqlComm1.Parameters.AddWithValue("@SALT1", SaltP); // inserts the SQL data type to the query
        sqlComm1.Parameters.AddWithValue("@SALT2", SaltS1); // inserts the SQL data type to the query
        sqlComm1.Parameters.AddWithValue("@SALT3", SaltS2); // inserts the SQL data type to the query 

        sqlComm2.Parameters.AddWithValue("@USERNAME", userName); // inserts the SQL data type to the query 
        sqlComm2.Parameters.AddWithValue("@EMAILADDRESS", email); // inserts the SQL data type to the query 
        sqlComm2.Parameters.AddWithValue("@FIRSTNAME", firstName); // inserts the SQL data type to the query 
        sqlComm2.Parameters.AddWithValue("@LASTNAME", lastName); // inserts the SQL data type to the query 

        try
        {
            sqlConn.Open(); // opens the connection for the server with the DB
            SqliteDataReader newReader;
            // Both inserts run on one open connection, UserInfo first and Login second. The
            // success RPCs are sent only after both returned without throwing; on an exception
            // nothing is sent to the client.
            SqliteDataReader reader1 = sqlComm2.ExecuteReader();
            newReader = sqlComm1.ExecuteReader(); // executes the sql command to the server and returns a sql object of the result from the query 
            nView.RPC("OnSuccessfulAccountCreation", player, userName);
            nView.RPC("PushToLogin", player);
            chatBox.RecieveMessage("Account created!", "Debug");
            // clean up
            sqlConn.Close(); // closes the connection for the server with the DB
            sqlConn = null; // sets the sql connection equal to null
            newReader.Close(); // closes the data reader 
            newReader = null; // sets the data reader to null 
            reader1.Close();
            reader1 = null;
            sqlComm1.Dispose(); // disposes of the sql command
            sqlComm1 = null; // sets the SQL command to null
        }
        catch (Exception ex)
        {
            chatBox.RecieveMessage("DB call problem- " + ex.Message, "Exception");
        }

    }

    // salt retrieving for login 
    [RPC]
    public void PasswordSaltRequest(NetworkPlayer player, string username)
    {
        // The reply is always sent, even for an unknown user or a database error; the salt is then
        // an empty string. An unknown user also gets an error message first.
        long saltInt = 0;
        string saltString = string.Empty;
        string query = "SELECT SaltP FROM Login WHERE UserName = @USERNAME; ";

        SqliteConnection sqlConn = new SqliteConnection(dbConn); // sets the db connection path
        SqliteCommand sqlComm = new SqliteCommand(query, sqlConn); // inserts the query and connection path       

        sqlComm.Parameters.AddWithValue("@USERNAME", username); // inserts the SQL data type to the query

        try
        {
            sqlConn.Open(); // opens the connection for the server with the DB
            SqliteDataReader reader = sqlComm.ExecuteReader();

            if (reader.Read()) // verifies there's a data in the returned query
            {
                // SQLite hands integer columns back as Int64, hence the cast to long. A value
                // stored as another type makes this cast throw, which the catch below logs.
                saltInt = (long)reader.GetValue(0);
                saltString = saltInt.ToString();
            }
            else
            {
                PushMessage(player, "Username not found!", true);
            }

            reader.Close(); // closes the data reader 
            reader = null; // sets the data reader to null 
        }
        catch (Exception ex)
        {
            chatBox.RecieveMessage("DB call problem- " + ex.Message, "DBexception");
        }

        sqlConn.Close(); // closes the connection for the server with the DB
        sqlConn = null; // sets the sql connection equal to null
        sqlComm.Dispose(); // disposes of the sql command
        sqlComm = null; // sets the SQL command to null

        nView.RPC("PasswordSaltResponse", player, saltString); // gives the client the users salt 
    }

    // salt retrieving for SecurityQA
    [RPC]
    public void RecoverySaltRequest(NetworkPlayer player, string username)
    {
        // Same contract as PasswordSaltRequest, with the two security-answer salts returned in
        // column order SaltS1, SaltS2.
        long saltInt = 0;
        string saltString = string.Empty;
        long saltInt2 = 0;
        string saltString2 = string.Empty;
        string query = "SELECT SaltS1, SaltS2 FROM Login WHERE UserName = @USERNAME; ";

        SqliteConnection sqlConn = new SqliteConnection(dbConn); // sets the db connection path
        SqliteCommand sqlComm = new SqliteCommand(query, sqlConn); // inserts the query and connection path

        sqlComm.Parameters.AddWithValue("@USERNAME", username); // inserts the SQL data type to the query         

        try
        {
            sqlConn.Open(); // opens the connection for the server with the DB
            SqliteDataReader reader = sqlComm.ExecuteReader();

            if (reader.Read()) // verifies there's a data in the returned query
            {
                saltInt = (long)reader.GetValue(0);
                saltString = saltInt.ToString();
                saltInt2 = (long)reader.GetValue(1);
                saltString2 = saltInt2.ToString();
            }
            else
            {
                PushMessage(player, "Username not found!", true);
            }

            reader.Close(); // closes the data reader 
            reader = null; // sets the data reader to null 
        }
        catch (Exception ex)
        {
            chatBox.RecieveMessage("DB call problem- " + ex.Message, "DBexception");
        }


        sqlConn.Close(); // closes the connection for the server with the DB
        sqlConn = null; // sets the sql connection equal to null 
        sqlComm.Dispose(); // disposes of the sql command
        sqlComm = null; // sets the SQL command to null


        nView.RPC("RecoverySaltResponse", player, saltString, saltString2); // gives the client the users salt 
    }

    // request function to check whether the email address and username are not yet in use
    [RPC]
    public void CheckValidAccountInfo(NetworkPlayer player, string email, string username)
    {
        // Each flag is true when no UserInfo row matches. Both queries run on one connection with
        // both readers open together.
        bool emailIsUnique = true;
        bool usernameIsUnique = true;

        string query1 = "SELECT * FROM UserInfo WHERE EmailAddress = @EMAILADDRESS";
        string query2 = "SELECT * FROM UserInfo WHERE UserName = @USERNAME";

        SqliteConnection sqlConn = new SqliteConnection(dbConn); // sets the db connection path 
        SqliteCommand sqlComm1 = new SqliteCommand(query1, sqlConn); // inserts the query and connection path 
        SqliteCommand sqlComm2 = new SqliteCommand(query2, sqlConn); // inserts the query and connection path 

        sqlComm1.Parameters.AddWithValue("@EMAILADDRESS", email);
        sqlComm2.Parameters.AddWithValue("@USERNAME", username);

        try
        {
            sqlConn.Open(); // opens the connection for the server with the DB
            SqliteDataReader reader1 = sqlComm1.ExecuteReader(); // returns the results of the query case where the email is found in the DB
            SqliteDataReader reader2 = sqlComm2.ExecuteReader(); // returns the results of the query case where the username is found in the DB

            if (reader1.HasRows) // verifies there's a data in the returned query
            {
                emailIsUnique = false;
            }
            if (reader2.HasRows) // verifies there's a data in the returned query
            {
                usernameIsUnique = false;
            }
            // clean up
            sqlConn.Close(); // closes the connection for the server with the DB
            sqlConn = null; // sets the sql connection equal to null 
            reader1.Close(); // closes the data reader 
            reader1 = null; // sets the data reader to null 
            reader2.Close(); // closes the data reader 
            reader2 = null; // sets the data reader to null  
            sqlComm1.Dispose(); // disposes of the sql command            
            sqlComm1 = null; // sets the SQL command to null 
            sqlComm2.Dispose(); // disposes of the sql command            
            sqlComm1 = null; // sets the SQL command to null

            // Sent only from inside the try, so on a database error the client gets no
            // AccountInfoResponse.
            nView.RPC("AccountInfoResponse", player, emailIsUnique, usernameIsUnique); // outputs the result of the queries, outputs true if the info is unique, false otherwise
        }
        catch (Exception ex)
        {
            chatBox.RecieveMessage("DB call problem- " + ex.Message, "DBexception");
        }
    }

    // request function to check the username and the answers to security question one and security question 2 against the DB
    [RPC]
    public void VerifyPasswordResetInfo(NetworkPlayer player, string username, string secQ1, string secQ2)
    {
        chatBox.RecieveMessage("VerifyPasswordResetInfo called ", "Debug");
        // All three flags start true. The answers are checked only when the username exists, so
        // for an unknown user the client receives false, true, true.
        bool userResult = true;
        bool secQ1Result = true;
        bool secQ2Result = true;
        bool verified = false;
        // Any earlier verification of this connection is dropped first, so a failed attempt
        // revokes a previous success.
        verifiedPasswordResets.Remove(player);

        string query1 = "SELECT * FROM Login WHERE UserName = @USERNAME";
        string query2 = "SELECT * FROM Login WHERE SecurityQ1 = @SECURITYQ1 AND UserName = @USERNAME";
        string query3 = "SELECT * FROM Login WHERE SecurityQ2 = @SECURITYQ2 AND UserName = @USERNAME";

        SqliteConnection sqlConn = new SqliteConnection(dbConn); // sets the db connection path 
        SqliteCommand sqlComm1 = new SqliteCommand(query1, sqlConn); // inserts the query and connection path   
        SqliteCommand sqlComm2 = new SqliteCommand(query2, sqlConn); // inserts the query and connection path   
        SqliteCommand sqlComm3 = new SqliteCommand(query3, sqlConn); // inserts the query and connection path    

        sqlComm1.Parameters.AddWithValue("@USERNAME", username);
        sqlComm2.Parameters.AddWithValue("@USERNAME", username);
        sqlComm2.Parameters.AddWithValue("@SECURITYQ1", secQ1);
        sqlComm3.Parameters.AddWithValue("@USERNAME", username);
        sqlComm3.Parameters.AddWithValue("@SECURITYQ2", secQ2);

        try
        {
            sqlConn.Open(); // opens the connection for the server with the DB


            SqliteDataReader reader1 = sqlComm1.ExecuteReader();
            userResult &= reader1.HasRows;

            if (userResult)
            {
                SqliteDataReader reader2 = sqlComm2.ExecuteReader();
                SqliteDataReader reader3 = sqlComm3.ExecuteReader();

                secQ1Result &= reader2.HasRows;
                secQ2Result &= reader3.HasRows;
                reader2.Close();
                reader3.Close();
                reader2 = null;
                reader3 = null;

                // A reset is allowed only when the username and both answers matched in the same
                // call.
                verified = secQ1Result && secQ2Result;
            }

            sqlConn.Close(); // closes the connection for the server with the DB
            sqlConn = null; // sets the sql connection equal to null            
            reader1.Close(); // closes the data reader 
            reader1 = null; // sets the data reader to null            
            sqlComm1.Dispose(); // disposes of the sql command            
            sqlComm1 = null; // sets the SQL command to null            
            sqlComm2.Dispose(); // disposes of the sql command            
            sqlComm1 = null; // sets the SQL command to null            
            sqlComm3.Dispose(); // disposes of the sql command            
            sqlComm1 = null; // sets the SQL command to null
        }
        catch (Exception ex)
        {
            chatBox.RecieveMessage("DB call problem- " + ex.Message, "DBexception");
            // Flags computed before the exception are still sent below; only the stored
            // verification is withheld.
            verified = false;
        }

        if (verified)
        {
            verifiedPasswordResets[player] = username;
        }

        nView.RPC("PasswordResetInfoResponse", player, userResult, secQ1Result, secQ2Result); // outputs the result of the queries, outputs true if the info matches, false otherwise
    }

    // request function to set the new password when the user wants to reset their password
    [RPC]
    public void SetPasswordRequest(NetworkPlayer player, string username, string newPassword, int salt)
    {
        // A new password is accepted only from the connection that passed VerifyPasswordResetInfo,
        // and only for that same username.
        string verifiedName;
        if (!verifiedPasswordResets.TryGetValue(player, out verifiedName) || verifiedName != username)
        {
            PushMessage(player, "Password reset could not be verified", true);
            nView.RPC("PushToLogin", player);
            return;
        }
        // The verification is used up before the update runs, so it allows one attempt even if the
        // update throws.
        verifiedPasswordResets.Remove(player);

        string query = "UPDATE `Login` SET `Password`=@PASSWORD, `SaltP` = @SALT WHERE UserName=@USERNAME;";

        SqliteConnection sqlConn = new SqliteConnection(dbConn); // sets the db connection path
        SqliteCommand sqlComm = new SqliteCommand(query, sqlConn); // inserts the query and connection path 
        sqlComm.Parameters.AddWithValue("@PASSWORD", newPassword);
        sqlComm.Parameters.AddWithValue("@USERNAME", username);
        // The salt is bound as text here, while CreateAccount binds it as an integer.
        sqlComm.Parameters.AddWithValue("@SALT", salt.ToString());

        try
        {
            sqlConn.Open(); // opens the connection for the server with the DB
            SqliteDataReader reader = sqlComm.ExecuteReader(); // executes the sql command to the server and returns a sql object of the result from the query 
            chatBox.RecieveMessage(username + "'s password got reset!", "DEBUG");
            PushMessage(player, "Password successfully set", false); // sends a message back to the cleint to let the user know that the password got reset                   

            sqlComm.Dispose(); // disposes of the sql command
            reader.Close(); // closes the data reader
            sqlConn.Close(); ; // closes the connection for the server with the DB
            // clean up 
            reader = null; // sets the data reader to null
            sqlComm = null; // sets the SQL command to null
            sqlConn = null; // sets the sql connection equal to null    
        }
        catch (Exception ex)
        {
            chatBox.RecieveMessage("DB Exception: " + ex, "DBException");
        }

        // Sent on success and on a database error alike.
        nView.RPC("PushToLogin", player); // pushes the client back to the login screen       
    }

    public void SendGlobalMessage()
    {
        Debug.Log("TODO: Actually send message - " + GlobalMessageInput.text);
    }

    //This function handles the logic of a server selection
    public void SelectServer(Server server)
    {
        // A null server only resets the two text boxes.
        if (server != null)
        {
            selectedServer = server;
            SelectedServerText.text = "Selected Server - " + selectedServer.name;
        }
        else
        {
            ScoreboardText.text = string.Empty;
            SelectedServerText.text = "Selected Server - " + "null";
        }
    }

    public void FullLeaderboardRanking()
    {
    }
    #region CommandStationCommands

    /// <summary>
    /// serverID and the name come from totServers, which never goes down, so they stay unique for
    /// the lifetime of the process. The third server ever created, if it is for 2 players, is named
    /// "2P_#2". StartCall runs after numPlayers and serverID are set.
    /// </summary>
    public void CreateServer(int numPlayers)
    {
        Server newServer = Instantiate(Resources.Load("Prefabs/UI Fabs/Server_Prefab") as GameObject, ServerContainer.transform.position, ServerContainer.transform.rotation, ServerContainer.transform).GetComponent<Server>();
        serverList.Add(newServer);
        newServer.numPlayers = numPlayers;
        newServer.serverID = totServers;
        newServer.name = numPlayers + "P_#" + totServers;
        newServer.SetText(numPlayers + "P_#" + totServers);
        numServers++;
        totServers++;
        newServer.StartCall();

        // Each server button moves the container 12.5 units down; DeleteServer moves it back up by
        // the same amount.
        ServerButtonsCreateOffset();
        UpdateNumServersText();
    }

    public void DeleteServer(Server server)
    {
        // Coroutines stop before the object is destroyed. A selected server is deselected first so
        // the text boxes don't name a server that is gone.
        server.StopAllCoroutines();
        if (selectedServer == server)
        {
            SelectServer(null);
        }
        serverList.Remove(server);
        Destroy(server.gameObject);
        numServers--;
        ServerButtonsDeleteOffset();
        UpdateNumServersText();
    }

    public void CreateUser(string userName, int moneyBalance, int userWins, int userLoses, NetworkPlayer player, int score)
    {
        User newUser = new User(userName, moneyBalance, userWins, userLoses, player, score);
        userList.Add(newUser);
        numUsers++;
        totUsers++;
        UpdateNumUsersText();
    }

    public void DeleteUser(User user)
    {
        // Leaving the queue first keeps a logged-out user from being matched.
        LeaveQueue(user.Player);
        userList.Remove(user);
        numUsers--;
        UpdateNumUsersText();
    }

    public void PushMessage(NetworkPlayer player, string message, bool isError)
    {
        nView.RPC("RecieveMessage", player, message, isError);
    }

    #endregion CommandStationCommands

    #region Helper Functions

    void ServerButtonsCreateOffset()
    {
        ServerContainerRect.position = new Vector3(ServerContainerRect.position.x, ServerContainerRect.position.y - 12.5f, ServerContainerRect.position.z);
    }

    void ServerButtonsDeleteOffset()
    {
        ServerContainerRect.position = new Vector3(ServerContainerRect.position.x, ServerContainerRect.position.y + 12.5f, ServerContainerRect.position.z);
    }

    void UpdateNumServersText()
    {
        NumServersText.text = "Servers - " + numServers + " curr, " + totServers + " total";
    }

    void UpdateNumUsersText()
    {
        NumUsersText.text = "Users - " + numUsers + " curr, " + totUsers + " total";
    }

    /// <summary>
    /// At most one match per queue is made each second, taking users from the front of each queue,
    /// first come first served. The new server is the last entry of serverList because CreateServer
    /// appends it.
    /// </summary>
    void CheckQueueCount()
    {
        User u;

        if (twopqueue.Count >= 2)
        {
            CreateServer(2);
            u = twopqueue[0];
            twopqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            u = twopqueue[0];
            twopqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            chatBox.RecieveMessage("A two player match just started!", "Server");
        }
        if (threepqueue.Count >= 3)
        {
            CreateServer(3);
            u = threepqueue[0];
            threepqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            u = threepqueue[0];
            threepqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            u = threepqueue[0];
            threepqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            chatBox.RecieveMessage("A three player match just started!", "Server");
        }
        if (fourpqueue.Count >= 4)
        {
            CreateServer(4);
            u = fourpqueue[0];
            fourpqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            u = fourpqueue[0];
            fourpqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            u = fourpqueue[0];
            fourpqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            u = fourpqueue[0];
            fourpqueue.Remove(u);
            serverList[serverList.Count - 1].AddUser(u);
            chatBox.RecieveMessage("A four player match just started!", "Server");
        }
    }

    /// <summary>
    /// Each waiting user is told the size of the queue they are in.
    /// </summary>
    public void QueueNumUpdate()
    {
        foreach (User u in twopqueue)
        {
            nView.RPC("UpdateNumInQueue", u.Player, twopqueue.Count);
        }
        foreach (User u in threepqueue)
        {
            nView.RPC("UpdateNumInQueue", u.Player, threepqueue.Count);
        }
        foreach (User u in fourpqueue)
        {
            nView.RPC("UpdateNumInQueue", u.Player, fourpqueue.Count);
        }
    }

    /// <summary>
    /// Returns the first user on this connection, or null after logging.
    /// </summary>
    public User GrabUser(NetworkPlayer player)
    {
        foreach (User u in userList)
        {
            if (player == u.Player)
                return u;
        }

        chatBox.RecieveMessage("GrabUser failed, player not assigned a user!", "EXCEPTION");
        return null;
    }

    /// <summary>
    /// Returns the first server whose user list holds this player, or null.
    /// </summary>
    public Server GrabServer(NetworkPlayer player)
    {
        foreach (Server s in serverList)
        {
            foreach (User u in s.userList)
            {
                if (player == u.Player)
                    return s;
            }
        }

        return null;
    }
    #endregion Helper Functions

    #region Serverside Queue Calls
    [RPC]
    public void EnterQueue(NetworkPlayer player, int mode)
    {
        // only a logged in user who waits in no queue yet enters one
        User user = GrabUser(player);
        // Only a logged-in user who waits in no queue can enter one, so a user is in at most one
        // queue.
        if (user == null || twopqueue.Contains(user) || threepqueue.Contains(user) || fourpqueue.Contains(user))
            return;

        // Any mode other than 2 or 3 joins the four-person queue.
        switch (mode)
        {
            case 2:
                twopqueue.Add(user);
                nView.RPC("RecieveMessage", player, "You have entered the 2 person queue!", false);
                nView.RPC("QueueConfirmation", player, mode);
                break;
            case 3:
                threepqueue.Add(user);
                nView.RPC("RecieveMessage", player, "You have entered the 3 person queue!", false);
                nView.RPC("QueueConfirmation", player, mode);
                break;
            default:
                fourpqueue.Add(user);
                nView.RPC("RecieveMessage", player, "You have entered the 4 person queue!", false);
                nView.RPC("QueueConfirmation", player, mode);
                break;
        }
        QueueNumUpdate();
    }

    [RPC]
    public void LeaveQueue(NetworkPlayer player)
    {
        foreach (User u in twopqueue)
        {
            // The break is needed because Remove changes the list inside its own foreach, and the
            // next step of the enumerator would throw.
            if (u.Player == player) { twopqueue.Remove(GrabUser(player)); break; }
        }
        foreach (User u in threepqueue)
        {
            if (u.Player == player) { threepqueue.Remove(GrabUser(player)); break; }
        }
        foreach (User u in fourpqueue)
        {
            if (u.Player == player) { fourpqueue.Remove(GrabUser(player)); break; }
        }
        QueueNumUpdate();
    }
    #endregion Serverside Queue Calls

    #region Serverside Powerup Calls
    [RPC]
    public void SwapServer(NetworkPlayer player, int cardNum)
    {
        GrabServer(player).SwapServer(cardNum);
    }

    [RPC]
    public void SkipTurnServer(NetworkPlayer player)
    {
        GrabServer(player).SkipTurnServer();
    }

    [RPC]
    public void ExtraCardServer(NetworkPlayer player)
    {

        GrabServer(player).ExtraCardServer();
    }

    [RPC]
    public void FlipAllCardsServer(NetworkPlayer player)
    {
        GrabServer(player).FlipAllCardsServer();
    }

    [RPC]
    public void FlipServer(NetworkPlayer player, int index)
    {
        GrabServer(player).FlipServer(index);
    }
    #endregion Serverside Powerup Calls


    //This is the RPC called to update the calling user's instance of the scoreboard
    [RPC]
    public void UpdateServerLeaderboard(string un, string r1, string r2, string r3)
    {
        // Writes into the NewScoreboard of the process this runs on.
        NewScoreboard.script.usernames.text = un;
        NewScoreboard.script.round1.text = r1;
        NewScoreboard.script.round2.text = r2;
        NewScoreboard.script.round3.text = r3;
    }

    [RPC]
    public void ReportResults(NetworkPlayer player, bool p1, bool p2, bool p3, bool p4)
    {
        Server server = GrabServer(player);
        Debug.Log(server);
        // The results are stored on the caller's server before PlayerDidExit runs.
        server.p1 = p1;
        server.p2 = p2;
        server.p3 = p3;
        server.p4 = p4;
        Debug.Log(p1 + " " + p2 + " " + p3 + " " + p4);
        GrabServer(player).PlayerDidExit(GrabUser(player));
    }

    //Request a scoreboard update for me
    public void RequestScoreboardUpdate()
    {
        if (selectedServer != null)
            selectedServer.RequestScoreboard();
    }

    //Global message to all servers 
    public void GlobalMessage()
    {
        foreach (Server s in serverList)
        {
            s.PushMessage(GlobalMessageInput.text, "Master server");
        }
    }

    //Testing function
    public void FlipAllOnServer()
    {
        selectedServer.FlipAllCardsServer();
    }

    /// <summary>
    /// Points move only from losers to winners. The winners share a gain of 60 and the losers share
    /// a loss of 60. One winner and three losers gives +60 and -20 each. Two and two gives +30 and
    /// -30. When all four win or all four lose, nothing changes. 60 divides evenly by 1, 2 and 3,
    /// so integer division loses no points.
    /// </summary>
    public void UpdateLeaderboard(Server server, User a, User b, User c, User d, bool aw, bool bw, bool cw, bool dw)
    {
        //Find out who wins 
        const int WIN_POINTS = 60;
        List<User> winners = new List<User>();
        List<User> losers = new List<User>();
        if (aw)
        {
            winners.Add(a);
        }
        else
        {
            losers.Add(a);
        }
        if (bw)
        {
            winners.Add(b);
        }
        else
        {
            losers.Add(b);
        }
        if (cw)
        {
            winners.Add(c);
        }
        else
        {
            losers.Add(c);
        }
        if (dw)
        {
            winners.Add(d);
        }
        else
        {
            losers.Add(d);
        }

        // points only move from losers to winners, so with no loser or no winner none move
        bool pointsMove = winners.Count > 0 && losers.Count > 0;
        int scoreIncrease = pointsMove ? WIN_POINTS / winners.Count : 0;
        int scoreDecrease = pointsMove ? WIN_POINTS / losers.Count : 0;

        //Calculate and set scores in db
        int newASc;
        if (aw)
            newASc = a.UserScore + scoreIncrease;
        else
            newASc = a.UserScore - scoreDecrease;

        int newBSc;
        if (bw)
            newBSc = b.UserScore + scoreIncrease;
        else
            newBSc = b.UserScore - scoreDecrease;

        int newCSc;
        if (cw)
            newCSc = c.UserScore + scoreIncrease;
        else
            newCSc = c.UserScore - scoreDecrease;

        int newDSc;
        if (dw)
            newDSc = d.UserScore + scoreIncrease;
        else
            newDSc = d.UserScore - scoreDecrease;


        UpdateScore(a, newASc);
        UpdateScore(b, newBSc);
        UpdateScore(c, newCSc);
        UpdateScore(d, newDSc);

        //Delete done server
        DeleteServer(server);
    }

    /// <summary>
    /// Same rule with 30 points. One winner and two losers gives +30 and -15 each. Two winners and
    /// one loser gives +15 each and -30. 30 divides evenly by 1 and 2.
    /// </summary>
    public void UpdateLeaderboard(Server server, User a, User b, User c, bool aw, bool bw, bool cw)
    {
        //Find out who wins 
        const int WIN_POINTS = 30;
        List<User> winners = new List<User>();
        List<User> losers = new List<User>();
        if (aw)
        {
            winners.Add(a);
        }
        else
        {
            losers.Add(a);
        }
        if (bw)
        {
            winners.Add(b);
        }
        else
        {
            losers.Add(b);
        }
        if (cw)
        {
            winners.Add(c);
        }
        else
        {
            losers.Add(c);
        }

        // points only move from losers to winners, so with no loser or no winner none move
        bool pointsMove = winners.Count > 0 && losers.Count > 0;
        int scoreIncrease = pointsMove ? WIN_POINTS / winners.Count : 0;
        int scoreDecrease = pointsMove ? WIN_POINTS / losers.Count : 0;

        //Calculate and set scores in db
        int newASc;
        if (aw)
            newASc = a.UserScore + scoreIncrease;
        else
            newASc = a.UserScore - scoreDecrease;

        int newBSc;
        if (bw)
            newBSc = b.UserScore + scoreIncrease;
        else
            newBSc = b.UserScore - scoreDecrease;

        int newCSc;
        if (cw)
            newCSc = c.UserScore + scoreIncrease;
        else
            newCSc = c.UserScore - scoreDecrease;

        UpdateScore(a, newASc);
        UpdateScore(b, newBSc);
        UpdateScore(c, newCSc);

        //Delete done server
        DeleteServer(server);
    }

    /// <summary>
    /// The third argument is a's result: 1 for a win, 0 for a loss, 0.5 for a draw. b's score moves
    /// by exactly the opposite of a's change, so the sum of both scores stays the same.
    /// </summary>
    public void UpdateLeaderboard(Server server, User a, User b, bool aw, bool bw)
    {
        float aSc = a.UserScore;
        float newASc = 0f;
        if (aw && !bw)
        {
            newASc = MMR.AdjRat2(a.UserScore, b.UserScore, 1f);
        }
        else if (!aw && bw)
        {
            newASc = MMR.AdjRat2(a.UserScore, b.UserScore, 0f);
        }
        else // both won or both lost: a draw
        {
            newASc = MMR.AdjRat2(a.UserScore, b.UserScore, 0.5f);
        }
        // The cast drops the fraction toward zero, so a change of 7.8 becomes 7 and -7.8 becomes
        // -7.
        int diff = (int)(newASc - aSc);
        UpdateScore(a, a.UserScore + diff);
        UpdateScore(b, b.UserScore - diff);

        DeleteServer(server);
    }

    /// <summary>
    /// Writes only the database row; the User object's UserScore stays as it was. An unknown
    /// username updates no row and raises no error.
    /// </summary>
    private void UpdateScore(User user, int score)
    {
        string query = "UPDATE `UserInfo` SET `Score`=@SCORE WHERE UserName=@USERNAME;";

        SqliteConnection sqlConn = new SqliteConnection(dbConn); // sets the db connection path 
        SqliteCommand sqlComm = new SqliteCommand(query, sqlConn); // inserts the query and connection path

        sqlComm.Parameters.AddWithValue("@SCORE", score); // inserts the SQL data type to the query 
        sqlComm.Parameters.AddWithValue("@USERNAME", user.UserName); // inserts the SQL data type to the query 

        try
        {
            sqlConn.Open(); // opens the connection for the server with the DB
            SqliteDataReader reader = sqlComm.ExecuteReader(); // executes the sql command to the server and returns a sql object of the result from the query 
            reader.Close(); // closes the data reader
            reader = null; // sets the data reader to null

        }
        catch (Exception ex)
        {
            ChatBox.script.RecieveMessage("DB error -" + ex, "DBException");
        }

        // Close and Dispose sit after the catch, so they run whether or not the update threw.
        sqlConn.Close(); // closes the connection for the server with the DB
        sqlConn = null; // sets the sql connection equal to null 

        sqlComm.Dispose(); // disposes of the sql command
        sqlComm = null; // sets the SQL command to null

    }
}
