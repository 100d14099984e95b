/*
 * Runs the forgotten-password flow in two steps. CheckValidPassInfo reads the username and two
 * security answers, checks their length and characters locally, tints bad fields, and starts a
 * connection when all pass and the server can be found. PasswordResetInfoResponse takes the
 * server's verdict: on success it locks the fields and opens the SetPassword menu, otherwise it
 * disconnects and shows an error. SetPassword checks and compares the two new password entries and
 * sends the request with the stored username. The static infoQuery flag blocks the verify button
 * while a request is pending.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PasswordChange : MonoBehaviour
{
    public static PasswordChange script;

    /// <summary>
    /// Static so other code can set it through InfoQuery without a reference to this instance.
    /// </summary>
    private static bool infoQuery;
    private bool usernameInputError;
    private bool securityQ1InputError;
    private bool securityQ2InputError;

    private bool pass1error;
    private bool pass2error;

    private TMP_InputField usernameInput;
    private TMP_InputField sec1Input;
    private TMP_InputField sec2Input;
    private TMP_InputField pass1Input;
    private TMP_InputField pass2Input;

    private Button checkInfoButton;
    private Button setPassword;

    /// <summary>
    /// Copies of the input text taken by UpdateStrings. The getters return these, so they hold what
    /// was in the fields at the last check, not the live text.
    /// </summary>
    private string username;
    private string securityQ1;
    private string securityQ2;

    private ColorBlock normalBlock;
    private ColorBlock errorBlock;

    public static bool InfoQuery
    {
        get { return infoQuery; }
        set { infoQuery = value; }
    }

    private void Start()
    {
        infoQuery = false;
        script = this;
        // Paths are relative to this object, which must have both the ForgotPassword and
        // SetPassword panels as children.
        usernameInput = transform.Find("ForgotPassword/usernameInput").gameObject.GetComponent<TMP_InputField>();
        sec1Input = transform.Find("ForgotPassword/SecurityQ1").gameObject.GetComponent<TMP_InputField>();
        sec2Input = transform.Find("ForgotPassword/SecurityQ2").gameObject.GetComponent<TMP_InputField>();

        pass1Input = transform.Find("SetPassword/CenterFields/Pass1").gameObject.GetComponent<TMP_InputField>();
        pass2Input = transform.Find("SetPassword/CenterFields/Pass2").gameObject.GetComponent<TMP_InputField>();

        checkInfoButton = transform.Find("ForgotPassword/VerifyInfoButt").gameObject.GetComponent<Button>();

        // ColorBlock is a struct, so these are two separate copies; changing errorBlock leaves
        // normalBlock and the field's own colors as they were.
        normalBlock = usernameInput.colors;
        errorBlock = usernameInput.colors;
        // Light red (240, 128, 128), converted to 0-1 floats.
        errorBlock.normalColor = new Color(240.0f / 255, 128.0f / 255, 128.0f / 255, 1.0f);
    }

    void Update()
    {
        //Does not allow you to validate user info if a request is already pending
        if (infoQuery)
            checkInfoButton.enabled = false;
        else
            checkInfoButton.enabled = true;
    }

    private void UpdateStrings()
    {
        username = usernameInput.text;
        securityQ1 = sec1Input.text;
        securityQ2 = sec2Input.text;
    }

    public void RequestSecuritySalts()
    {
        UserNetworkController.script.RequestRecoverySalt();
    }

    public void CheckValidPassInfo()
    {
        UpdateStrings();
        usernameInputError = false;
        securityQ1InputError = false;
        securityQ2InputError = false;

        // Each flag collects every failure with |=. The username must be 5 to 40 letters or
        // digits, and each answer must be 1 to 60 letters only, so an answer containing a space
        // fails.
        usernameInputError |= !StringChecker.CheckLengthInclusive(username, 5, 40);
        securityQ1InputError |= !StringChecker.CheckLengthInclusive(securityQ1, 1, 60);
        securityQ2InputError |= !StringChecker.CheckLengthInclusive(securityQ2, 1, 60);


        usernameInputError |= !StringChecker.IsAlphanumeric(username);
        securityQ1InputError |= !StringChecker.IsAlphabetical(securityQ1);
        securityQ2InputError |= !StringChecker.IsAlphabetical(securityQ2);

        // Visuals update before the network step, so errors show even when nothing is sent.
        UpdateErrorVisual();
        if (!usernameInputError && !securityQ1InputError && !securityQ2InputError)
        {
            // If the server can't be found, nothing more happens.
            if (NetworkInfo.CanFindServer())
            {
                NetworkInfo.AttemptConnectToServer();
            }
        }
    }

    public string GetUsername()
    {
        return username;
    }

    public string GetSecQ1()
    {
        return securityQ1;
    }

    public string GetSecQ2()
    {
        return securityQ2;
    }

    private void UpdateErrorVisual()
    {
        if (usernameInputError)
        {
            usernameInput.colors = errorBlock;
        }
        else
        {
            usernameInput.colors = normalBlock;
        }

        if (securityQ1InputError)
        {
            sec1Input.colors = errorBlock;
        }
        else
        {
            sec1Input.colors = normalBlock;
        }

        if (securityQ2InputError)
        {
            sec2Input.colors = errorBlock;
        }
        else
        {
            sec2Input.colors = normalBlock;
        }
    }

    /// <summary>
    /// The server's result replaces the local flags rather than adding to them.
    /// </summary>
    public void PasswordResetInfoResponse(bool validUsername, bool validQ1, bool validQ2)
    {
        usernameInputError = !validUsername;
        securityQ1InputError = !validQ1;
        securityQ2InputError = !validQ2;
        UpdateErrorVisual();
        if (validUsername && validQ1 && validQ2)
        {
            // Locking these keeps the username from changing before SetPassword reads it through
            // GetUsername.
            usernameInput.enabled = false;
            sec1Input.enabled = false;
            sec2Input.enabled = false;
            // 9 is Menus.SetPassword in Menu's panel order.
            Menu.script.ChangeMenu(9);
        }
        else
        {
            Network.Disconnect();
            TextMessage.script.DisplayError("Something was invalid");
        }
    }

    /// <summary>
    /// The password must be 6 to 60 characters, each from '!' to '~', so spaces fail.
    /// </summary>
    public void SetPassword()
    {
        string password1 = pass1Input.text;
        string password2 = pass2Input.text;

        //Clear input fields on attempted set regardless of success
        pass1Input.text = string.Empty;
        pass2Input.text = string.Empty;

        // Failing this check leaves pass1error and pass2error as they were.
        if (!StringChecker.IsPasswordChar(password1) || !StringChecker.CheckLengthInclusive(password1, 6, 60))
        {
            TextMessage.script.DisplayError("Passwords does not match guidelines.");
        }
        else if (!password1.Equals(password2))
        {
            pass1error = true;
            pass2error = true;
            TextMessage.script.DisplayError("Passwords do not match. Please try again.");
        }
        else
        {
            pass2error = false;
            pass1error = false;

            UserNetworkController.script.RequestPasswordSet(GetUsername(), password1);
            pass1Input.text = string.Empty;
            pass2Input.text = string.Empty;
        }
        // Repaints the username and answer fields from their flags.
        UpdateErrorVisual();
    }
}
