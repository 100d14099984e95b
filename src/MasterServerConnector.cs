/*
 * Turns this peer into a one-slot host, advertises it on Unity's master server, and lists other
 * hosts so the player can join one. Unity callbacks drive it in order: Start opens the server,
 * OnServerInitialized registers it, a RegistrationSucceeded event requests the host list, Update
 * polls that list each frame, and OnGUI draws a join button per cached host. Registering and
 * requesting both use the game type "smash_cafe", so the two strings must stay identical.
 */
using UnityEngine;
using TMPro;

public class MasterServerConnector : MonoBehaviour
{
    public void Start()
    {
        InitializeP2PServer();
    }

    private void InitializeP2PServer()
    {
        Debug.Log("LobbyInitializer.InitializeP2PServer");
        // One connection slot on p2pServerListenPort, with NAT punchthrough enabled.
        Network.InitializeServer(1, p2pServerListenPort, true);
    }

    #region server-side
    
    public void OnServerInitialized()
    {
        ConnectToMasterServer();
    }

    public bool useOwnMasterServer;
    public string masterServerIP;
    public int masterServerPort;
    public string natFacilitatorIP;
    public int natFacilitatorPort;
    public int p2pServerListenPort;

    private void ConnectToMasterServer()
    {
        // When false, whatever MasterServer and Network addresses are already set stay in effect.
        if (useOwnMasterServer)
        {
            UnityEngine.MasterServer.ipAddress = masterServerIP;
            UnityEngine.MasterServer.port = masterServerPort;

            Network.natFacilitatorIP = natFacilitatorIP;
            Network.natFacilitatorPort = natFacilitatorPort;
        }
        // The host name tells editor sessions apart from builds in the list.
        UnityEngine.MasterServer.RegisterHost("smash_cafe", Application.isEditor ? "editor_host" : "build_host");

    }

    #endregion

    #region client-side

    bool readyToConnect = false;
    HostData[] hostData;

    public void OnMasterServerEvent(MasterServerEvent masterServerEvent)
    {
        Debug.Log("OnMasterServerEvent:" + masterServerEvent);

        if (masterServerEvent == MasterServerEvent.RegistrationSucceeded)
        {
            GetHostList();
        }
    }

    private void GetHostList()
    {
        UnityEngine.MasterServer.RequestHostList("smash_cafe");
    }

    public void Update()
    {
        // Once a non-empty list arrives it is cached and the GUI turns on. Later empty polls leave
        // the previous list on screen, and readyToConnect never goes back to false.
        if (UnityEngine.MasterServer.PollHostList().Length > 0)
        {
            readyToConnect = true;
            hostData = UnityEngine.MasterServer.PollHostList();
        }
    }


    public void OnGUI()
    {
        if (readyToConnect == true)
        {
            if (GUI.Button(new Rect(100f, 100f, 200f, 100f), "Requestlist"))
            {
                GetHostList();
            }

            for (int i = 0; i < hostData.Length; i++)
            {
                // Buttons stack downward 150 units apart from y = 300, so host index 2 is drawn at
                // y = 600.
                if (GUI.Button(new Rect(100f, 300 + (i * 150f), 200f, 100f), hostData[i].gameName))
                {
                    // a peer cannot be server and client at once, so this peer stops hosting to join
                    Network.Disconnect();
                    Network.Connect(hostData[i].guid);
                }
            }
        }
    }

    #endregion

    #region connection callbacks

    public void OnConnectedToServer()
    {
        Debug.Log("OnConnectedToServer");
    }

    public void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("Failedtoconnect:" + error);
    }
    #endregion

    public void OnApplicationQuit()
    {
        // Removes this host's entry so the master server no longer offers it after exit.
        UnityEngine.MasterServer.UnregisterHost();
    }



}
