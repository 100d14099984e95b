/*
 * Holds static handles on the login panel's username and password fields and forwards login and
 * logout requests to UserNetworkController.
 */
using UnityEngine;
using TMPro;

public class Login : MonoBehaviour
{
    public static Login script;

    public static TMP_InputField UserName;
    public static TMP_InputField PassWord;

    public static GameObject LoginPanel, MainMenuPanel;

    public static string UserNameString;

    static TMP_Text ErrText;

    // Use this for initialization
    void Start()
    {
        script = this;
    }

    /// <summary>
    /// Must run before GetUsername or GetPassword, because the static fields are null until then.
    /// Index 0 of Menu.menuObjects is taken as the login panel and index 1 as the main menu.
    /// </summary>
    public static void OnMenuCreation()
    {
        LoginPanel = Menu.menuObjects[0];
        MainMenuPanel = Menu.menuObjects[1];
        UserName = LoginPanel.transform.Find("InputField 1").GetComponent<TMP_InputField>();
        PassWord = LoginPanel.transform.Find("InputField 2").GetComponent<TMP_InputField>();
    }

    public void RequestLogout()
    {
        UserNetworkController.script.AttemptLogout();
    }

    public void RequestLogin()
    {
        UserNetworkController.script.AttemptLogin();
    }

    public void CreateAccount()
    {
        Debug.Log("Create account called. Yet to be implemented.");
    }

    public void SetPassword()
    {

    }

    public void CheckSecurityQuestions()
    {

    }

    public string GetUsername()
    {
        return UserName.text;
    }

    public string GetPassword()
    {
        // The field is emptied on read, so the password is taken once per login attempt, and a
        // second call returns an empty string.
        string p = PassWord.text;
        PassWord.text = string.Empty;
        return p;
    }
}
