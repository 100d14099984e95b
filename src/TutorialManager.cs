/*
 * Pages through a list of tutorial sprites on this object's Image. Next and Previous change the
 * index and clamp it to the list's range, and each GUI pass shows the sprite at that index.
 * ReturnMainMenu loads a fixed scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using System.Diagnostics;
using Debug = UnityEngine.Debug;


public class TutorialManager : MonoBehaviour {
    public List<Sprite> Images;
    private Image image;
    private int numImages;
    private int currImage;

    void Start() {
        // The count is taken once at Start, so NextImage's bound ignores sprites added to the list
        // later.
        numImages = Images.Count;
        image = GetComponent<Image>();
    }

    private void OnGUI() {
        if (Images.Count == 0) {
            Debug.LogError("No images assigned");
            return;
        }


        // The sprite is reassigned on every GUI event, so index changes show up on the next pass.
        image.sprite = Images[currImage];

    }

    public void NextImage() {
        // With 3 images the index stops at 2; pressing Next again leaves it there.
        if (currImage < numImages - 1)  {
            currImage++;
        }
    }

    public void PreviousImage() {
        if (currImage > 0)  {
            currImage--;
        }
    }

    public void ReturnMainMenu() {
        Application.LoadLevel("SaveEOS");
    }
}
