/*
 * Sets the static Menu.Mute from the toggle, so the game is muted when the toggle is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleBehaviour : MonoBehaviour {

    private Toggle toggle;

	void Start () {
        toggle = GetComponent<Toggle>();	
	}

    public void SetMuted()
    {
        Menu.Mute = !toggle.isOn;
    }
}
