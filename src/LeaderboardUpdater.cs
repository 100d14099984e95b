/*
 * This script requests the leaderboard from the network server. The script runs its update functions every fifteen/sixty seconds
 * after the script starts, continuously; the leaderboard is requested every fifteen seconds while the application is connected as a client.
 */

using UnityEngine;

/// <summary>
/// script points at the most recently started instance.
/// </summary>
public class LeaderboardUpdater : MonoBehaviour {
    //Reference to leaderboard script
    public static LeaderboardUpdater script;
    //float values to be passed into function to commit fifteen second update
    float next15secTime;
    //float values to be passed into function to commit one minute update
    float next1minTime;
    //NetworkView attached to client game
    NetworkView nView;

    void Start() {
        script = this;
        // The main camera must carry a NetworkView, because FifteenSecUpdate sends through nView
        // once this app is a client.
        nView = Camera.main.GetComponent<NetworkView>();

        //This checks if the application should connect to the server
        NetworkInfo.AttemptConnectToServer();
    }

    void OnFailedToConnect(NetworkConnectionError error) {
    }

    /* Update runs every frame and checks the two float values against the game time to see if 15 seconds or
     * 1 minute has passed.  If so, the times are reset to 15 seconds of game time and one minute of game time 
     * from the current game time and the corresponding update function is called.
     */
    void Update()
    {
        // Unscaled time keeps both timers running while Time.timeScale is 0. Both due times start
        // at 0, so each update fires on the first frame. The next due time counts from now, so a
        // long frame delays later ticks instead of causing a catch-up burst.
        if (Time.unscaledTime >= next15secTime)
        {
            next15secTime = Time.unscaledTime + 15;
            FifteenSecUpdate();
        }

        if (Time.unscaledTime >= next1minTime)
        {
            next1minTime = Time.unscaledTime + 60;
            OneMinUpdate();
        }

    }

    void FifteenSecUpdate()
    {
        //Checks if client is connected to the network server
        if (Network.isClient)
        {
            // Passing Network.player lets the server address its reply to this client.
            nView.RPC("RequestLeaderboard", RPCMode.Server, Network.player);
        }
    }

    /* This function is called when the client script recieves a request meant for it ("RecieveLeaderboard")
     * from the network server.  The string that contains leaderboard information is sent to the leaderboard script
     * by calling the "UpdateLeaderboard" function
     */
    [RPC]
    public void RecieveLeaderboard(string leaderboard)
    {
        // Leaderboard.script must be set before a reply arrives.
        Leaderboard.script.UpdateLeaderboard(leaderboard);
    }
    
    void OneMinUpdate()
    {

    }

}
