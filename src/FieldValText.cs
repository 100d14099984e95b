using UnityEngine;
using TMPro;

public class FieldValText : MonoBehaviour {

    private TMP_Text fieldValueText;
    private Field parentField;

	// Use this for initialization
	void Start () {
        fieldValueText = GetComponentInChildren<TMP_Text>();
        parentField = GetComponentInParent<Player>().GetField();
	}
	
	// Update is called once per frame
	void Update () {
        // Rebuilt every frame, so it shows the field's current value without events.
        fieldValueText.text = "Field Value: " + parentField.GetValue();
	}
}
