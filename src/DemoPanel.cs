/*
 * Gates the app behind a demo code. The typed text is hashed with a fixed salt and compared with
 * three stored hash strings, and each match leads to a different outcome.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DemoPanel : MonoBehaviour {

    Image panel;
    TMP_InputField demoInput;

    /// <summary>
    /// Must be the same salt used when the stored hash strings were made, or no input can match any
    /// of them.
    /// </summary>
    int salt = 432854328;
    string demoCode = "BB-6F-DB-12-FD-9A-6C-46-0E-25-E3-34-A3-C0-A2-BA-1E-D5-C1-35-E0-D6-87-91-78-85-D8-D5-5E-04-91-51";
    string serverCode = "E7-87-1E-C0-76-93-2D-99-B5-28-76-18-9E-0E-4B-D4-47-A8-E5-C0-3D-9A-23-45-22-E7-1B-31-20-42-44-CE";
    string presentationCode = "B9-6D-7B-4B-A7-CE-01-5E-3C-76-AA-79-25-E2-EC-96-6F-F5-6F-4C-CA-A3-E8-3B-9E-3C-50-EA-0D-E6-62-70";

	// Use this for initialization
	void Start ()
    {
        panel = GetComponent<Image>();
        demoInput = GetComponentInChildren<TMP_InputField>();
	}

    public void CheckInput()
    {
        // The comparison is plain string equality, so a match depends on Hashing.ComputeHash
        // producing text in the same format as the stored values.
        string hashedInput = Hashing.ComputeHash(demoInput.text, salt);

        if (hashedInput == demoCode)
        {
            HideDemoPanel();
        }
        else if (hashedInput == serverCode)
        {
            ServerScene();
        }
        else if (hashedInput == presentationCode)
        {
            PresentationScene();
        }
        else
        {
            TextMessage.script.DisplayError("Invalid demo code!");
        }
    }

    void HideDemoPanel()
    {
        panel.gameObject.SetActive(false);
    }

    void PresentationScene()
    {
        Application.LoadLevel("PresentationScene");
    }

    void ServerScene()
    {
            Application.LoadLevel("MasterServer");
    }
}
