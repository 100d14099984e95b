/*
 * Shows an exponentially smoothed frame rate on the TMP_Text on this object. Once 120 frames have
 * passed, it also shows the rolling average of the last 120 readings.
 */
using TMPro;
using UnityEngine;

public class FPSText : MonoBehaviour {

    TMP_Text fpsText;
    float deltaTime;
    float[] fpsArray;
    float fpsAverage;
    int counter;
    int avgFrames = 120;

	// Use this for initialization
	void Start () {
        fpsText = GetComponent<TMP_Text>();
        fpsArray = new float[avgFrames];
	}
	
	// Update is called once per frame
	void Update () {
        counter++;
        // Moves 10% of the way toward the latest frame time each frame, using unscaled time so a
        // changed time scale doesn't skew it.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        fpsText.text = "FPS: " + ((int)(1.0f / deltaTime));

        // Ring buffer: counter modulo 120 picks the slot to overwrite. Unwritten slots are 0, so
        // the average is shown only after the buffer has filled.
        fpsArray[counter % avgFrames] = 1.0f / deltaTime;
        fpsAverage = 0;
        for (int i = 0; i < avgFrames; i++)
        {
            fpsAverage += fpsArray[i];
        }
        fpsAverage /= avgFrames;
        if (counter > avgFrames)
            fpsText.text += "\nAVG: " + (int)fpsAverage + " over " + avgFrames + " frames.";

    }
}
