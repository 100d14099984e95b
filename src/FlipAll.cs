using UnityEngine;
using UnityEngine.UI;

public class FlipAll : MonoBehaviour {

    private Button button;

	// Use this for initialization
	void Start () {
        button = GetComponent<Button>();
        // This button is shown only in local matches.
        if (Match.localMatch)
            button.gameObject.SetActive(true);
        else
            button.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
