/*
 * Flips its own GameObject between active and inactive when ToggleSelf is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPanel : MonoBehaviour {

	void Start () {

    }

	void Update () {
		
	}

    public void ToggleSelf()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

}
