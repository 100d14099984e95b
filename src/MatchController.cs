/*
 * Client-side bridge for a networked match. Unity RPCs that arrive on this object's NetworkView
 * are forwarded to the Match2 and ChatBox singletons, and player actions go back to the server as
 * RPCs named by string. Start stores this instance and its NetworkView in static fields, so other
 * scripts reach them through script and nView only after Start has run. At match end,
 * ReturnFromMatch or ForceQuitMatch switches back to the menu scene, and WaitForMenu unloads the
 * match scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MatchController : MonoBehaviour {
    
    public static MatchController script;
    public static NetworkView nView;

    private void Start() {
        script = this;
        nView = GetComponent<NetworkView>();
    }

    #region client functions

    [RPC]
    public void SetPlayerNumber(int i) {
        Match2.script.SetPlayerNumber(i);
    }

    [RPC]
    public void Set2PlayerNames(string a, string b) {
        // The two- and three-player variants pad the missing names with null, so Match2 always
        // receives four slots.
        Match2.script.SetPlayerNames(a, b, null, null);
    }

    [RPC]
    public void Set3PlayerNames(string a, string b, string c) {
        Match2.script.SetPlayerNames(a, b, c, null);
    }

    [RPC]
    public void Set4PlayerNames(string a, string b, string c, string d) {
        Match2.script.SetPlayerNames(a, b, c, d);
    }

    [RPC]
    public void StartNetworkGame(string seed) {
        Match2.script.StartNetworkGame(seed);
    }

    [RPC]
    public void ExtraCardBase() {
        Match2.script.ExtraCardBASE();
    }

    [RPC]
    public void UpdateStartingPlayer(int r1, int r2, int r3) {
        Match2.script.SetStartingPlayers(r1, r2, r3);
    }

    [RPC]
    public void FlipAllCardsBase() {
        Match2.script.FlipAllBASE();
    }

    [RPC]
    public void SwapRequest(int index) {
        Match2.script.SwapBASE(index);
    }

    [RPC]
    public void FlipServerRequest(int index) {
        Match2.script.FlipCardBASE(index);
    }

    [RPC]
    public void SkipTurnBase() {
        Match2.script.SkipTurnBASE();
    }

    [RPC]
    public void RecieveServerMessage(string message, string sender) {
        ChatBox.script.RecieveMessage(message, sender);
    }

    [RPC]
    public void ScoreboardRequest() {
        Match2.script.UpdateServerScoreboard();
    }

    public void MatchSwapClientRequest(int cardNum) {
        // Unity resolves the method by name on the receiving side, so each string here must match
        // an [RPC] method on the server. Network.player tells the server which client sent the
        // request.
        nView.RPC("SwapServer", RPCMode.Server, Network.player, cardNum);
    }

    public void SkipTurnClientRequest() {
        nView.RPC("SkipTurnServer", RPCMode.Server, Network.player);
    }

    public void ExtraCardClientRequest() {
        nView.RPC("ExtraCardServer", RPCMode.Server, Network.player);
    }

    public void FlipCardsClientRequest(int index) {
        nView.RPC("FlipServer", RPCMode.Server, Network.player, index);
    }

    public void SendServerScoreboard(string un, string r1, string r2, string r3) {
        nView.RPC("UpdateServerLeaderboard", RPCMode.Server, un, r1, r2, r3);
    }

    [RPC]
    public void ReturnFromMatch() {

        // Only networked matches report results. Each flag says whether seat 0 to 3 is in tieList;
        // for example, tieList {1, 3} sends false, true, false, true.
        if (!Match2.localMatch) {
            
            bool t1;
            if (Match2.script.tieList.Contains(0))
                t1 = true;
            else
                t1 = false;

            bool t2;
            if (Match2.script.tieList.Contains(1))
                t2 = true;
            else
                t2 = false;

            bool t3;
            if (Match2.script.tieList.Contains(2))
                t3 = true;
            else
                t3 = false;

            bool t4;
            if (Match2.script.tieList.Contains(3))
                t4 = true;
            else
                t4 = false;
            
            nView.RPC("ReportResults", RPCMode.Server, Network.player, t1, t2, t3, t4);

        }

        
        // GetSceneByName only finds loaded scenes, so NewUI must still be loaded alongside the
        // match for this switch to take effect.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("NewUI"));
        StartCoroutine(WaitForMenu());

    }

    [RPC]
    public void ForceQuitMatch() {
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("NewUI"));
        StartCoroutine(WaitForMenu());
    }

    IEnumerator WaitForMenu() {

        Debug.Log("Returning to menu...");
        
        // Start Game Menu
        Menu.MainCamera.SetActive(true);
        Menu.menuObjects[1].SetActive(true);

        // Unload match scene
        SceneManager.UnloadSceneAsync("RevisedMatch");
        
        yield return new WaitForEndOfFrame();

    }

    #endregion

}
