/*
 * Runs a visible turn countdown that, when it expires, calls a named method on Match2.script.
 * StartTimer replaces any running countdown. ResetTimer cancels it without calling anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
public class Timer : MonoBehaviour{
    private TMP_Text text;
    public static Timer script;
    private float start_time;
    public static float expire_time;
    public static IEnumerator timer;
    private static float pollingRate = 0.1f;
    private void Start(){
        text = GetComponentInChildren<TMP_Text>();
        script = this;
    }
    public void ResetTimer() {
        text.text = string.Empty;
        // Stops the pending countdown, so its method is never invoked.
        StopAllCoroutines();
    }
    public void StartTimer(float numSeconds, string methodname) {
        StopAllCoroutines();
        timer = IEStartTimer(numSeconds, methodname);
        StartCoroutine(timer);
    }
    IEnumerator IEStartTimer(float numSeconds, string methodname) {
        yield return new WaitForSeconds(.1f);
        start_time = Time.unscaledTime;
        // Unscaled time keeps the countdown independent of Time.timeScale.
        expire_time = Time.unscaledTime + numSeconds;
        while (Time.unscaledTime < expire_time){
            //the remaining seconds are shown in red for the last five seconds, otherwise in white.
            int val = Mathf.CeilToInt(expire_time - Time.unscaledTime);
            if (val <= 5) {
                text.color = Color.red;
            } else {
                text.color = Color.white;
            }
            yield return new WaitForSeconds(pollingRate);
            // The text is written after the wait, so it shows the value computed before the wait.
            text.text = string.Empty + val;
        }
        text.text = string.Empty;
        // methodname must name a method on Match2, because Invoke looks it up by string.
        Match2.script.Invoke(methodname, 0.01f);
    }
}
