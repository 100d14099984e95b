/*
 * Shows a temporary message on this object's TMP_Text for five seconds of unscaled time, shrinking
 * the font as it goes. It then clears and hides the text and resets the size to 72. DisplayMessage
 * and DisplayError start the same coroutine and differ only in color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TextMessage : MonoBehaviour {

    public static TextMessage script;
    private TMP_Text messageText;

	void Start () {
        script = this;
        messageText = GetComponent<TMP_Text>();
	}

    public void ResetMessage()
    {
        messageText.text = string.Empty;
        // Stops every coroutine on this component, including all running ShowMessage calls.
        StopAllCoroutines();
    }
	
    public void DisplayMessage(string message)
    {
        Debug.Log("Are we active?: " + messageText.IsActive());
            StartCoroutine(ShowMessage(message));
        // The coroutine's first step runs synchronously inside StartCoroutine, so the text and
        // this color land in the same frame.
        messageText.color = Color.white;
    }

    public void DisplayError(string message)
    {
        StartCoroutine(ShowMessage(message));
        messageText.color = Color.red;

    }

    public IEnumerator ShowMessage(string message)
    {
        float endTime = Time.unscaledTime + 5.0f;
        messageText.text = message;
        messageText.enabled = true;
        // About 60 steps a second each take 0.02 off the size, roughly 6 points over five seconds.
        // Overlapping calls each run their own loop, so both shrink the font, and the earlier one
        // ends first and clears the text.
        while (Time.unscaledTime < endTime)
        {

            messageText.fontSize -= 0.02f;
            yield return new WaitForSeconds(1f / 60f);
        }
        messageText.text = string.Empty;
        messageText.enabled = false;
        messageText.fontSize = 72;

    }
}
