/*
 * One match room held by the master server. It collects Users until numPlayers have joined, then
 * runs the start sequence and relays each player action to every user still in the room. All
 * traffic goes through MasterServer.script.nView, addressed to each User's Player. userList holds
 * the players currently present and shrinks as they leave, while fullList keeps everyone who
 * joined so the leaderboard can be written after the room empties.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class Server : MonoBehaviour {

    #region definitions

    private List<string> seed;
    private string seedString;
    public TMP_Text text;
    public int numPlayers;
    public int serverID;
    public List<User> userList;

    public List<User> fullList;

    /// <summary>
    /// Three starting-player indices, drawn once per room and sent unchanged to every client so all
    /// clients agree on them.
    /// </summary>
    private int a, b, c;
    
    public bool p1, p2, p3, p4;

    private bool started = false;

    private bool startFinished;

    private bool endTimerStarted;

    #endregion

    #region startup / requests

    public void StartCall() {

        // Initialize containers
        userList = new List<User>();
        fullList = new List<User>();
        seed = new List<string>();

        // Generate card order for players
        seed = DeckShuffler.GenerateSeed(numPlayers);
        seedString = DeckShuffler.ConvertToString(seed);

        // The integer Random.Range excludes its upper bound, so with 4 players each index falls
        // between 0 and 3.
        a = Random.Range(0, numPlayers);
        b = Random.Range(0, numPlayers);
        c = Random.Range(0, numPlayers);

        startFinished = true;


    }

    void Update()
    {

        // started latches so the start sequence runs only once. userList.Count is read first, so
        // StartCall must already have created the lists.
        if (userList.Count == numPlayers && !started && startFinished)
        {
            started = true;
            StartCoroutine(StartMatch());
        }
    }
    
    private IEnumerator StartMatch()
    {

        PushMatchLoad(numPlayers);

        // The pauses give clients time to load the match scene after ConnectToMatch, before
        // numbers, names and the seed arrive.
        yield return new WaitForSeconds(5f);

        SetPlayerNumbers();

        yield return new WaitForSeconds(.5f);

        foreach (User user in userList) {
            MasterServer.script.nView.RPC("UpdateStartingPlayer", user.Player, a, b, c);

            yield return new WaitForSeconds(.05f);
                    
            // Set names
            if (numPlayers == 2) {
                // Names are sent in userList order, the same order SetPlayerNumbers uses, so name
                // i belongs to player number i. A numPlayers outside 2 to 4 sends no names.
                MasterServer.script.nView.RPC("Set2PlayerNames", user.Player, userList[0].UserName, userList[1].UserName);
            }

            if (numPlayers == 3) {
                MasterServer.script.nView.RPC("Set3PlayerNames", user.Player, userList[0].UserName, userList[1].UserName, userList[2].UserName);
            }

            if (numPlayers == 4) {
                MasterServer.script.nView.RPC("Set4PlayerNames", user.Player, userList[0].UserName, userList[1].UserName, userList[2].UserName, userList[3].UserName);
            }
        }

        yield return new WaitForSeconds(.5f);
        
        foreach (User user in userList) {
            // Every client receives the same seed string, so all clients build the same card
            // order.
            MasterServer.script.nView.RPC("StartNetworkGame", user.Player, seedString);
        }
        
    }
    #endregion

    #region network functions

    // Send message to all clients in room
    public void PushMessage(string message, string sender) {
        foreach(User user in userList) {
            MasterServer.script.nView.RPC("RecieveServerMessage", user.Player, message, sender);
        }
    }

    public void SelectServer() {
        MasterServer.script.SelectServer(this);
    }

    public void SetText(string arg) {
        text.text = arg;
    }

    public void AddUser(User user) {
        userList.Add(user);
        fullList.Add(user);
    }

    #endregion

    #region match ops

    public void FlipAllCardsServer() {
        PushMessage("Server called FlipAll!", "EOS");
        foreach (User user in userList) {
            MasterServer.script.nView.RPC("FlipAllCardsBase", user.Player);
        }
    }

    public void SkipTurnServer() {
        foreach (User user in userList) {
            MasterServer.script.nView.RPC("SkipTurnBase", user.Player);
        }
    }

    public void ExtraCardServer() {
        foreach (User user in userList) {
            MasterServer.script.nView.RPC("ExtraCardBase", user.Player);
        }
    }

    public void SwapServer(int index) {
        foreach (User user in userList) {
            MasterServer.script.nView.RPC("SwapRequest", user.Player, index);
        }
    }

    public void FlipServer(int index) {
        foreach (User user in userList) {
            MasterServer.script.nView.RPC("FlipServerRequest", user.Player, index);
        }
    }

    #endregion

    #region randomly put together for join/leave actions

    public void PushMatchLoad(int numPlayers) {
        foreach (User user in userList) {
            MasterServer.script.nView.RPC("ConnectToMatch", user.Player, numPlayers);
        }
    }

    public void SetPlayerNumbers() {
        for (int i = 0; i < userList.Count; i++) {
            // Player numbers are 0-based positions in userList.
            MasterServer.script.nView.RPC("SetPlayerNumber", userList[i].Player, i);
        }
    }

    public void PlayerDidExit(User user) {
        
        Debug.Log("Player called EndServer: " + user.UserName);

        Debug.Log("Player left, players remaining: " + numPlayers);

        userList.Remove(user);

        Debug.Log("Removed user from userList: " + user.UserName);
        
        // Only the first exit starts the 20-second end timer; later exits just remove the user.
        if (!endTimerStarted) {

            StartCoroutine(MatchEndTimer());

        }

        // Results are written when the last user leaves. fullList is used so that players who left
        // earlier are still counted, along with the p1 to p4 flags as they stand.
        if (userList.Count == 0) {
            if (fullList.Count == 4) {
                MasterServer.script.UpdateLeaderboard(this, fullList[0], fullList[1], fullList[2], fullList[3], p1, p2, p3, p4);
            }

            if (fullList.Count == 3) {
                MasterServer.script.UpdateLeaderboard(this, fullList[0], fullList[1], fullList[2], p1, p2, p3);
            }

            if (fullList.Count == 2) {
                MasterServer.script.UpdateLeaderboard(this, fullList[0], fullList[1], p1, p2);
            }
        }
          
    }

    IEnumerator MatchEndTimer() {
        
        endTimerStarted = true;
        
        PushMessage("Match ending in 20s", "SERVER");
        
        yield return new WaitForSeconds(20f);
        
        // After the 20 seconds, only users still in userList are sent back to the menu.
        foreach (User user in userList) 
            MasterServer.script.nView.RPC("ReturnFromMatch", user.Player);

    }

    public void LoadOnlineMatch(int players) {
        Match.numPlayers = players;
        Match.localMatch = false;
        Application.LoadLevel("BasicMatch");
    }

    public void RequestScoreboard() {
        // Only the first user still in the room is asked for the scoreboard.
        MasterServer.script.nView.RPC("ScoreboardRequest", userList[0].Player);
    }

    public void ForceQuitPlayers() {
        foreach (User user in userList) {
            MasterServer.script.nView.RPC("ForceQuitMatch", user.Player);
        }
        
    }

    #endregion

}
