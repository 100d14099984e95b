/*
 * Forwards a volume value to the static Menu.VolumeLevel when wired to a slider event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SliderBehaviour : MonoBehaviour {

    private Slider slider;

	void Start () {
        slider = GetComponent<Slider>();
	}

    public void MasterVolumeChange(int arg)
    {
        Menu.VolumeLevel = arg;
    }
}
