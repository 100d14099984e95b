/*
    The class that will do the Network calls for the user panels in the menu.
*/

using System;
using System.Security.Cryptography;
using UnityEngine;

public class UserNetworkController : MonoBehaviour
{
    public static UserNetworkController script = null;
    public static bool DidConnectAsClient;
    /// <summary>
    /// Every outgoing RPC is sent through this NetworkView, and the [RPC] methods below receive
    /// calls on the same object.
    /// </summary>
    private NetworkView nView;

    private void Start()
    {
        script = this; //this should always be present in the menu scene and we don't have to worry about destroyOnLoad.
        nView = GetComponent<NetworkView>();
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("Failed to connect to server: " + error.ToString());
        // Any connection failure shows the same menu message; the specific error appears only in
        // the log.
        Menu.MenuMessage.DisplayError("Couldn't connect to the server!");
    }
    
    private void RequestMasterServerVerification(string u, string p, string salt)
    {
        // The salt arrives as text. Convert.ToInt32 throws if it isn't a valid 32-bit integer, and
        // the hash call needs the int form.
        int iSalt = Convert.ToInt32(salt);

        Debug.Log("Calling Server for verification...");
        // The username is stored before verification; GotGoodPasswordResponse later overwrites it
        // with the name the server returns.
        Menu.user.UserName = u;
        p = Hashing.ComputeHash(p, iSalt);
        // Only the salted hash of the password is sent, together with this client's NetworkPlayer
        // and the username.
        nView.RPC("CheckForLogin", RPCMode.Server, Network.player, u, p);
    }

    [RPC]
    public void PasswordSaltResponse(string salt)
    {
        // An empty salt is treated as an unknown username, so the connection is closed instead of
        // the login continuing.
        if (salt.Equals(string.Empty))
        {
            TextMessage.script.DisplayError("Username not found!");
            Network.Disconnect();
        }
        else
            RequestMasterServerVerification(Login.script.GetUsername(), Login.script.GetPassword(), salt);
    }

    public void RequestSalt()
    {
        // First login step after connecting: only the username is sent, and the salt reply is
        // handled by PasswordSaltResponse.
        nView.RPC("PasswordSaltRequest", RPCMode.Server, Network.player, Login.script.GetUsername());
    }

    void OnConnectedToServer()
    {
        Debug.Log("Connected!");
        // The three panel checks are independent ifs, so each active panel among login (0), forgot
        // password (8) and create account (7) sends its own request.
        if (Menu.menuObjects[0].active == true) //login
        {
            Debug.Log("We logging in?: " + Menu.menuObjects[7].active);
            RequestSalt();
        }
        if (Menu.menuObjects[8].active == true) //forgot password
        {
            Debug.Log("We resetting a password?: " + Menu.menuObjects[8].active);
            // The server keeps the answers hashed with their salts, so the salts are asked for first.
            RequestRecoverySalt();
        }
        if (Menu.menuObjects[7].active == true) //create account
        {
            Debug.Log("We making an account?: " + Menu.menuObjects[7].active);
            // Raised before the query goes out, so the create button stays disabled until
            // CreateAccountQueryResponse clears the flag.
            AccountCreation.InfoQuery = true;
            Menu.MenuMessage.DisplayMessage("Checking if it is a unique email/username");
            AccountCreation.ValidateInfo();
        }
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        Debug.LogError("OnDisconnectedFromServer called: " + info.ToString());
    }

    [RPC]
    public void GotBadPasswordResponse() //server is not near database for verification
    {
        Debug.Log("Bad Password/Verification. Check database calls.");
        // Disconnecting is skipped if already disconnected; 500 is the timeout in milliseconds for
        // notifying the server.
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            Network.Disconnect(500);
        }

        Menu.MenuMessage.DisplayError("Invalid username/password combination");
    }

    [RPC]
    public void AlreadyLoggedInResponse()
    {
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            Network.Disconnect(500);            
        }

        Menu.MenuMessage.DisplayError("User already logged in.");
    }

    [RPC]
    public void GotGoodPasswordResponse(string UserName, int moneyBalance) //server is near database for verification, correct PW is sent back
    {
        Debug.Log("Verified!");
        // Menu.user takes the server's username and balance before the menu switches, so the main
        // menu (index 1) opens with current values.
        Menu.user.UserName = UserName;
        Menu.user.MoneyBalance = moneyBalance;
        Menu.script.ChangeMenu(1);
        Menu.MenuMessage.DisplayMessage("Welcome, " + Menu.user.UserName + ".");
    }

    [RPC]
    public void AcceptLogout()
    {
        // Disconnects, then replaces Menu.user with a fresh User and returns to the login menu;
        // LogoutFailed does the same but keeps Menu.user.
        Network.Disconnect();
        ResetUser();
        Menu.script.ChangeMenu(0); // login menu
        Menu.MenuMessage.DisplayMessage("Logout successful!");
    }
       
    [RPC]
    public void PasswordResetInfoResponse(bool validUsername, bool validQ1, bool validQ2)
    {
        // Forwards the server's verdict on the username and both answers to PasswordChange.
        PasswordChange.script.PasswordResetInfoResponse(validUsername, validQ1, validQ2);
    }

    [RPC]
    public void SynAck(NetworkPlayer player)
    {
        // SERVER recieves the synchronization packet, sends RPC back
        nView.RPC("Ack", RPCMode.Server, player);
    }

    [RPC]
    public void LogoutFailed()
    {
        Network.Disconnect();
        Menu.MenuMessage.DisplayError("Logout failed?");
        Menu.script.ChangeMenu(0); // login menu
    }

    public static void AccountCreationFailed()
    {
        // Closes the connection opened for the uniqueness check, so the next attempt starts from a
        // disconnected state.
        Network.Disconnect();
    }

    private void ResetUser()
    {
        Menu.user = new User();
    }

    void GotBadNetworkConnectionResponse(NetworkConnectionError e)
    {
        Debug.LogError("Bad connection response: " + e.ToString());
    }

    public void AttemptConnection()
    { 
        Debug.Log("AttemptConnection() Called");
        Debug.Log("Current Network Peer Type: " + Network.peerType);
        // Connects only from the disconnected state. Any exception from NetworkInfo is logged
        // rather than passed on, and no menu message is shown for it.
        if (Network.peerType == NetworkPeerType.Disconnected)
        {
            try
            {
                NetworkInfo.AttemptConnectToServer();
            }
            catch (Exception e)
            {
                Debug.LogError("Exception Caught: " + e.ToString());
            }
        }
    }

    public void AttemptLogin()
    {
        // When the server answers the ping, FinishedPing is called before connecting; if it
        // doesn't answer, no connection is attempted.
        if(NetworkInfo.CanFindServer()) //ping the server, check it!
        {
            //we're done looking for the server
            NetworkInfo.FinishedPing();
            //now connect
            Debug.Log("Server found.");
            AttemptConnection();
        }
        else
        {
            Menu.MenuMessage.DisplayError("Unable to find the server. Check your network connection.");
            Debug.Log("Could not find server. Are you sure you're connected to the network?");
        }
    }
    public void AttemptLogout()
    {
        //log out, then disconnect
        if (Network.isClient)
        {
            // Disconnecting is left to AcceptLogout or LogoutFailed, so the logout RPC goes out
            // while the connection is still open.
            nView.RPC("Logout", RPCMode.Server, Network.player, Menu.user.UserName); //log the user out
        }
        else
        {
            // Not connected as a client, so there is no server session to end and only the menu
            // changes.
            Menu.script.ChangeMenu(0);
        }
    }

    public void RequestLeaderboardUpdate()
    {
        nView.RPC("RequestLeaderboard", RPCMode.Server, Network.player);
    }

    private static int GenerateSalt()
    {
        // Four bytes from the cryptographic generator become one Int32, so the salt can be any
        // 32-bit value, including a negative one.
        byte[] bytes = new byte[4];
        RandomNumberGenerator.Create().GetBytes(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }

    public void RequestPasswordSet(string username, string password)
    {
        // A new salt on each call, sent with the hash in the same RPC.
        int salt = GenerateSalt();

        password = Hashing.ComputeHash(password, salt);

        nView.RPC("SetPasswordRequest", RPCMode.Server, Network.player, username, password, salt);
    }

    public void RequestValidateAccountInfo(string email, string userName)
    {
        Debug.Log("RPC Call for validating account");
        nView.RPC("CheckValidAccountInfo", RPCMode.Server, Network.player, email, userName);
    }

    [RPC]
    public void RecieveLeaderboard(string leaderboard)
    {
        Leaderboard.script.UpdateLeaderboard(leaderboard);
    }

    public void RequestAccountCreation(string firstName, string lastName, string email, string userName, string password, string security1, string security2)
    {
        Debug.Log("RPC Call for creating account");
        // The password and each security answer get their own salt, and all three salts travel in
        // the same RPC as the hashes; the names and email are sent as typed.
        int salt = GenerateSalt();
        int sSalt1 = GenerateSalt();
        int sSalt2 = GenerateSalt();

        password = Hashing.ComputeHash(password, salt);
        security1 = Hashing.ComputeHash(security1, sSalt1);
        security2 = Hashing.ComputeHash(security2, sSalt2);

        nView.RPC("CreateAccount", RPCMode.Server, Network.player, firstName, lastName, email, userName, password, security1, security2, salt, sSalt1, sSalt2);
    }

    public void RequestRecoverySalt()
    {
        nView.RPC("RecoverySaltRequest", RPCMode.Server, Network.player, PasswordChange.script.GetUsername());
    }

    [RPC]
    public void RecoverySaltResponse(string SaltS1, string SaltS2)
    {
        // Both salts arrive as text and are parsed with Convert.ToInt32, which throws on
        // non-numeric input. Each answer is hashed with its own salt, matching how
        // RequestAccountCreation salted the security answers.
        RequestPasswordInfoCheck(
                        PasswordChange.script.GetUsername(), 
                        Hashing.ComputeHash(PasswordChange.script.GetSecQ1(), Convert.ToInt32(SaltS1)),
                        Hashing.ComputeHash(PasswordChange.script.GetSecQ2(), Convert.ToInt32(SaltS2)));
    }

    public void RequestPasswordInfoCheck(string username, string secQ1, string secQ2)
    {
        Debug.Log("Requesting a password reset on: " + username);
        nView.RPC("VerifyPasswordResetInfo", RPCMode.Server, Network.player, username, secQ1, secQ2);
    }

    [RPC]
    public void AccountInfoResponse(bool validEmail, bool validUsername)
    {
        Debug.Log("Got info back from server:\nEmail: " + validEmail + "\nUsername: " + validUsername);
        // The server's answer goes to AccountCreation, which either reports the taken values or
        // sends the creation request.
        AccountCreation.script.CreateAccountQueryResponse(validEmail, validUsername);
    }

    [RPC]
    public void OnSuccessfulAccountCreation(string name)
    {
        Debug.Log("Server says: Account Successfully created.");
        AccountCreation.script.SuccessfulAccountCreation(name);
    }

    [RPC]
    public void PushToLogin()
    {
        Network.Disconnect();
        Menu.script.ChangeMenu(0);
    }

    [RPC]
    public void RecieveMessage(string message, bool isError)
    {
        if (isError)
        {
            // Lets the server push any menu message; isError selects the error style over the
            // normal one.
            Menu.MenuMessage.DisplayError(message);
        }
        else
        {
            Menu.MenuMessage.DisplayMessage(message);
        }
    }

    [RPC]
    public void ConnectToMatch(int n)
    {
        // Clears the queue readout before loading match n.
        Menu.queueText.text = string.Empty;
        Menu.script.LoadOnlineMatch(n);
    }

    public void RequestEnterQueue(int n)
    {
        nView.RPC("EnterQueue", RPCMode.Server, Network.player, n);
    }

    [RPC]
    public void UpdateNumInQueue(int number)
    {
        // The enum value is concatenated by name; for example, number 3 gives "Number in <status
        // name> queue: 3".
        Menu.queueText.text = "Number in " + Menu.queueStatus + " queue: " + number;
    }

    public void RequestLeaveQueue()
    {
        nView.RPC("LeaveQueue", RPCMode.Server, Network.player);
        // The local queue state is reset right after the RPC is sent, without waiting for a reply.
        Menu.queueText.text = string.Empty;
        Menu.queueStatus = Menu.QueueStatus.none;
    }

    [RPC]
    public void QueueConfirmation(int mode)
    {
        // The cast happens before the subtraction, so the stored status has underlying value mode
        // minus one; for example, mode 2 becomes value 1.
        Menu.queueStatus = (Menu.QueueStatus)mode - 1;      
    }   
}
