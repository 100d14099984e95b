/*
 * Shows a text message for a given number of seconds and then hides it. A new message cancels the
 * pending hide, so it always gets its full delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Message : MonoBehaviour {
    public TMP_Text messageText;

    public void DisplayMessage(string message, float delay) {
        IEnumerator displayMessage = ShowMessage(message, delay);
        // Without stopping the earlier coroutine, its timer could hide this newer message early;
        // every coroutine on this component is stopped.
        StopAllCoroutines();
        StartCoroutine(displayMessage);
    }

    IEnumerator ShowMessage(string message, float delay) {
        messageText.text = message;
        messageText.enabled = true;
        yield return new WaitForSeconds(delay); //Wait for set time
        messageText.enabled = false;
    }
}
