/*
 * Switches between menu panels and launches matches. Start finds the thirteen panels by name under
 * this object in the same order as the Menus enum, so an enum value cast to int indexes its panel.
 * Starting a match sets Match2's player count and local flag and loads the RevisedMatch scene
 * additively. A coroutine then waits for that scene, disables the menu camera and panels, and
 * makes it the active scene. Queue actions go through UserNetworkController.script.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Created empty in Start.
    /// </summary>
    public static User user;

    public static Menu script;
    public static TMP_Text queueText;
    public static QueueStatus queueStatus;

    /// <summary>
    /// Records the last menu chosen; set in ChangeMenu.
    /// </summary>
    private static Menus menus;

    private static GameObject mainCamera;

    private static TextMessage menuMessage;

    public static List<GameObject> menuObjects;


    public static GameObject MainCamera
    {
        get { return mainCamera; }
    }

    public static TextMessage MenuMessage
    {
        get { return menuMessage; }
    }

    private static int volumeLevel;

    public static int VolumeLevel
    {
        get { return volumeLevel; }
        set { volumeLevel = value; }
    }

    private static bool muted;

    public static bool Mute
    {
        get { return muted; }
        set { muted = value; }
    }

    public enum QueueStatus
    {
        none,

        two,
        three,
        four
    }
    public enum Menus
    {
        Login,
        Main,
        Online,
        Local,
        Account,
        Settings,
        Store,
        AccountCreation,
        ForgotPassword,
        SetPassword,
        EditAccount,
        LeaderBoard,
        Tutorial
    }

    void Start()
    {
        script = this;

        user = new User();

        // Order must match Menus, so index i is the panel for (Menus)i. Find returns null for a
        // missing child name and .gameObject then throws, so a renamed panel breaks Start.
        menuObjects = new List<GameObject> {
            transform.Find("Login Panel").gameObject,
            transform.Find("Main Menu Panel").gameObject,
            transform.Find("Battle Online!").gameObject,
            transform.Find("Tabletop Mode").gameObject,
            transform.Find("Account Page").gameObject,
            transform.Find("Settings Page").gameObject,
            transform.Find("Store Page").gameObject,
            transform.Find("AccountCreation").gameObject,
            transform.Find("ForgotPassword").gameObject,
            transform.Find("SetPassword").gameObject,
            transform.Find("Edit Account Page").gameObject,
            transform.Find("Leaderboard").gameObject,
            transform.Find("Tutorial").gameObject
        };

        // The path is relative to this object.
        queueText = transform.Find("Battle Online!/NumInQueue").GetComponent<TMP_Text>();

        Login.OnMenuCreation();
        mainCamera = GetComponentInChildren<Camera>().gameObject;
        menuMessage = GetComponentInChildren<TextMessage>();
    }

    /// <summary>
    /// Hides every panel, then shows one. A destMenuInt outside 0 to 12 throws after all panels are
    /// already hidden.
    /// </summary>
    public void ChangeMenu(int destMenuInt)
    {
        foreach (GameObject g in menuObjects)
            g.SetActive(false);
        menuObjects[destMenuInt].SetActive(true);
        // The cast accepts any int without checking it.
        menus = (Menus) destMenuInt;
    }

    public void StartServer()
    {
        SceneManager.LoadSceneAsync("MasterServer", LoadSceneMode.Single);
    }

    public void JoinOnlineQueue(int players)
    {
        UserNetworkController.script.RequestEnterQueue(players);
    }

    public void LoadOnlineMatch(int players)
    {
        Match2.numPlayers = players;
        Match2.localMatch = false;
        // Loaded additively, so the menu scene stays loaded underneath.
        SceneManager.LoadSceneAsync("RevisedMatch", LoadSceneMode.Additive);
        StartCoroutine(WaitForMatch());
    }

    public void RequestLeaveQueue()
    {
        UserNetworkController.script.RequestLeaveQueue();
    }

    public void StartLocalMatch(int players)
    {
        Match2.numPlayers = players;
        Match2.localMatch = true;
        SceneManager.LoadSceneAsync("RevisedMatch", LoadSceneMode.Additive);
        StartCoroutine(WaitForMatch());
    }

    IEnumerator WaitForMatch()
    {
        // LoadSceneAsync returns before the scene is ready, so this polls each frame until it is
        // loaded before touching it.
        while (!SceneManager.GetSceneByName("RevisedMatch").isLoaded)
            yield return new WaitForEndOfFrame();

        // The menu camera is turned off first, and a frame passes before the panels are hidden.
        mainCamera.SetActive(false);
        yield return new WaitForEndOfFrame();
        foreach (GameObject g in menuObjects)
            g.SetActive(false);
        // The active scene is where newly created objects go and whose lighting settings apply.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("RevisedMatch"));
        yield return new WaitForEndOfFrame();

    }
}
