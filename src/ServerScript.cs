/*
 * Standalone host for one match. Start builds the card seed and opens a Unity server on the fixed
 * port; each connecting player is then numbered, asked for a name and counted. When pcount players
 * are connected, it broadcasts the starting players and, two seconds later, the names and the seed
 * that starts the game. Card actions received as RPCs are rebroadcast to the other peers with
 * buffering, so Unity replays them to peers that connect later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerScript : MonoBehaviour {

    // Semi-properties public for set controls:
    public static string ip_addr = "192.168.1.69";
    public static int port = 25001;
    public static int pcount = 2;

    public NetworkView nView;
    
    public List<NetworkPlayer> nPlayers;
    private List<string> seed;
    private string seedString;

    int playerNum;
    List<string> playerNames;


	// Use this for initialization
	void Start () {
        // Placeholder names; any slot never filled by SetPlayerName is sent with its placeholder.
        playerNames = new List<string> { "pfft", "pfft", "pfft", "pfft" };
        seed = new List<string>();
        nView = GetComponent<NetworkView>();
        Match.localMatch = false;
        // pcount only sets the initial capacity; the list starts empty.
        nPlayers = new List<NetworkPlayer>(pcount);
        seed = DeckShuffler.GenerateSeed(pcount);
        seedString = DeckShuffler.ConvertToString(seed);

        // Allows up to 10 connections, more than pcount.
        Network.InitializeServer(10, port);
	}
    

    void OnGUI()
    {
        
        if (Network.peerType == NetworkPeerType.Disconnected)
        {
            return;
        }
        else if (Network.peerType == NetworkPeerType.Server)
        {
            GUI.Label(new Rect(100, 125, 100, 25), "Connections: " + Network.connections.Length);

            // The button appears only while the connection count equals pcount exactly.
            if (Network.connections.Length == pcount)
                if (GUI.Button(new Rect(100, 100, 130, 25), "Flip all!"))
                {
                    FlipAllCardsServer();
                }
        }
    }

    void OnPlayerConnected (NetworkPlayer player)
    {
        nPlayers.Add(player);
        // Numbers sent here are 1-based counts; for example, the second player to connect gets 2,
        // which matches SetPlayerName's 1-based index.
        nView.RPC("SetPlayerNumber", player, nPlayers.Count);

        StartCoroutine(RequestNames(player));
        PushNumPlayers();

        // The match starts only when the count equals pcount exactly. A later connection pushes
        // the count past pcount and does not restart the match.
        if(nPlayers.Count == pcount)
        {            
            PushStartingPlayer();
            StartCoroutine("StartMatch");
        }
    }

    IEnumerator RequestNames(NetworkPlayer player)
    {
        // The half-second delay lets the client handle its number before the name request arrives.
        yield return new WaitForSeconds(.5f);
        nView.RPC("NameRequest", player);
    }

    void PushStartingPlayer()
    {
        nView.RPC("UpdateStartingPlayer", RPCMode.Others, Random.Range(0, nPlayers.Count), Random.Range(0, nPlayers.Count), Random.Range(0, nPlayers.Count));
    }

    void PushNumPlayers()
    {
        nView.RPC("SetConnectedCount", RPCMode.Others, nPlayers.Count);
    }

    void PushPlayerNames()
    {
        nView.RPC("SetPlayerNames", RPCMode.Others, playerNames[0], playerNames[1], playerNames[2], playerNames[3]);
    }

    void PushStartingSoon()
    {
        nView.RPC("StartingSoon", RPCMode.Others);
    }

    IEnumerator StartMatch()
    {
        yield return new WaitForSeconds(2f);
        PushPlayerNames();
        nView.RPC("StartNetworkGame", RPCMode.OthersBuffered, seedString);
    }
    	#region events / misc
        void RequestPlayerNames()
        {
            nView.RPC("NameRequest", RPCMode.OthersBuffered);
        }

        void PushMessage(string message, int delay)
        {
            nView.RPC("RecieveServerMessage", RPCMode.Others, message, delay);
        }

        [RPC]
        void SetPlayerName(int index, string name)
        {
            // Rejects indexes outside 1 to 4, such as 0 or 5, before the 1-based index becomes a
            // list slot.
            if (index < 1 || index > playerNames.Count)
            {
                Debug.LogWarning("SetPlayerName: index out of range: " + index);
                return;
            }
            playerNames[index - 1] = name;
            PushMessage(name + " joined!", 3);
        }
        #endregion

    #region server RPCs
    [RPC]
    public void PlayerNumberRequest(NetworkPlayer player)
    {
        // Uses its own counter starting at 0, separate from the numbering OnPlayerConnected sends.
        nView.RPC("SetPlayerNumber", player, playerNum);
        playerNum += 1;
    }

    [RPC]
    public void FlipAllCardsServer()
    {
        PushMessage("Server called FlipAll!", 3);
        nView.RPC("FlipAllCardsBase", RPCMode.OthersBuffered);
    }

    [RPC]
    public void SkipTurnServer()
    {
        nView.RPC("SkipTurnBase", RPCMode.OthersBuffered);
    }

    [RPC]
    public void ExtraCardServer()
    {
        nView.RPC("ExtraCardBase", RPCMode.OthersBuffered);
    }

    [RPC]
    public void SwapServer(int index)
    {
        nView.RPC("SwapRequest", RPCMode.OthersBuffered, index);
    }

    [RPC]
    public void FlipServer(int index)
    {
        nView.RPC("FlipServerRequest", RPCMode.OthersBuffered, index);
    }
    #endregion

}
