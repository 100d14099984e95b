/*
 * Handles main-menu buttons: quit, log out by clearing the cached user, or load a scene. Scene
 * launches set static match or server settings first, so the loaded scene can read them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Main_Menu_Code : MonoBehaviour {
    public void quitGame() {
        Debug.Log("I'm Qutting!!!");
        Application.Quit();
    }

    public void leaveGame() {
        // Only the cached user data is reset; no panel or scene changes here.
        User_Info_Stuff.clearUser();
    }

    public void launchLocalGame(int p) {
        // These statics must be set before LoadLevel, because the new scene reads them once it
        // starts.
        Match.localMatch = true;
        Match.numPlayers = p;
        Application.LoadLevel("BasicMatch");
    }

    public void launchTutorial() {
        Application.LoadLevel("Tutorials");
    }

    public void launchServer(int p) {
        ServerScript.pcount = p;
        Application.LoadLevel("ServerScene");
    }
}
