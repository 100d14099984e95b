/*
 * Draws the assigned texture each GUI pass in a fixed 16:9 box, and logs an error instead when
 * none is assigned.
 */
using UnityEngine;

public class ImageDisplay : MonoBehaviour {
    public Texture aTexture;

    void OnGUI() {
        if(!aTexture) {
            Debug.LogError("Assign a Texture in the inspector.");
            return;
        }

        //(2304 x 1296)

        // 16:9 Ratio
        GUI.DrawTexture(new Rect(128, 72, 16 * 144, 9 * 144), aTexture, ScaleMode.ScaleToFit, true, 16.0F / 9.0F);
    }
}
