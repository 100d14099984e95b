/*
 * Joins a match. JoinMatch pings the loopback address with a five-second real-time timeout. On
 * success it connects on the fixed port, records the player count and online mode in Match's
 * statics, and loads BasicMatch. The server can also trigger the same load through the ServerStart
 * RPC.
 */
using UnityEngine;

public class NetworkLobbyScript : MonoBehaviour {

    // Semi-Properties:
    static string sv_loopback = "127.0.0.1";
    string IP = "192.168.1.69";
    int port = 25001;

    //SearchTimeout:
    float targetTime = 5.0f;

    bool ConnectionTest() {



        return false;
    }
    
    public void JoinMatch(int p) {
        
        // Update IP
        IP = sv_loopback;

        if (Network.peerType == NetworkPeerType.Disconnected) {
            Ping pinger = new Ping(IP);
            float timer = Time.realtimeSinceStartup;
            float targetTimer = timer + targetTime;
            // Busy-waits inside this frame and rereads real time each pass, so a ping that never
            // finishes gives up after five seconds.
            while(!pinger.isDone && timer < targetTimer) {
                timer = Time.realtimeSinceStartup;
                Debug.Log(timer);
            }
            if (!pinger.isDone) {
                Debug.LogError("ERROR: CANNOT FIND SERVER (timeout)");
                return;
            }
            Network.Connect(IP, port);
            Debug.Log("Ping Successful: " + pinger.isDone);
            Debug.Log("Ping time: " + pinger.time);
            Match.numPlayers = p;
            Match.localMatch = false;
            Application.LoadLevel("BasicMatch");

        }
    }

    // Server -> Player communications
    [RPC]
    public void ServerStart() {
        Application.LoadLevel("BasicMatch");
    }



}
