using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NumConnectedText : MonoBehaviour {

    TMP_Text text;

	// Use this for initialization
	void Start () {
        text = GetComponent<TMP_Text>();
	}
	
	// Update is called once per frame
	void Update () {
        // Shows a count while any player is missing, otherwise a single all-connected message.
        if (Match.numConnected != Match.numPlayers)
            text.text = Match.numConnected + " out of " + Match.numPlayers + " players connected.";
        else
            text.text = "All players are connected.";
	}
}
