/*
 * Forwards UI settings changes: the volume value goes to an exposed mixer parameter, and the bool
 * sets fullscreen.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class Settings_Code : MonoBehaviour {
    public AudioMixer mixer;

    public void setVolume(float volume) {
        // The value is passed unchanged; SetFloat returns false and changes nothing if the mixer
        // exposes no parameter with this name.
        mixer.SetFloat("volumeForMixer", volume);
    }

    public void SetFullScreen(bool isFull) {
        Screen.fullScreen = isFull;
    }
}
