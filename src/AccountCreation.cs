/*
 * Validates the account sign-up form and runs the client side of account creation.
 * CheckValidAcccountInfo copies the eight input fields into strings, flags each field that fails a
 * length or character check, tints the flagged fields, and asks NetworkInfo to connect only if
 * none failed. Once connected, UserNetworkController calls the static ValidateInfo, which is why
 * email and userName are static. The server's uniqueness answer returns through
 * CreateAccountQueryResponse, which either reports the clash and disconnects or sends the creation
 * request. The static infoQuery flag is raised for the uniqueness check, and OnGUI disables the
 * create button while it is set.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class AccountCreation : MonoBehaviour
{
    /// <summary>
    /// Set in Start and null until then, so static callers such as UserNetworkController can only
    /// reach this component after it has started.
    /// </summary>
    public static AccountCreation script;

    //error holders
    private bool firstNameError;
    private bool lastNameError;
    private bool emailError;
    private bool passError;
    private bool security1Error;
    private bool security2Error;
    private bool userNameError;

    //input fields
    private TMP_InputField firstNameInput;
    private TMP_InputField lastNameInput;
    private TMP_InputField emailInput;
    private TMP_InputField usernameInput;
    private TMP_InputField pass1Input;
    private TMP_InputField pass2Input;
    private TMP_InputField sec1Input;
    private TMP_InputField sec2Input;

    //button
    private Button createButton;

    //bool to determine the request state of server
    private static bool infoQuery = false;

    //input strings
    private string firstName;
    private string lastName;
    /// <summary>
    /// Static because the static ValidateInfo reads them; they hold the values from the most recent
    /// UpdateStrings call.
    /// </summary>
    private static string email;
    private static string userName;
    private string password;
    private string password2;
    private string security1;
    private string security2;

    /// <summary>
    /// normalBlock is the first-name field's original colors, and errorBlock is a copy with a light
    /// red normal color. UpdateErrorVisual assigns one of them to every field, so after the first
    /// check all fields share the first-name field's other colors.
    /// </summary>
    private ColorBlock normalBlock;
    private ColorBlock errorBlock;

    public static bool InfoQuery
    {
        get
        {
            return infoQuery;
        }

        set
        {
            infoQuery = value;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Static fields outlive the component, so the flag is reset when this instance starts.
        infoQuery = false;
        script = this;

        firstNameInput = transform.Find("Firstnameinput").gameObject.GetComponent<TMP_InputField>();
        lastNameInput = transform.Find("Lastnameinput").gameObject.GetComponent<TMP_InputField>();
        usernameInput = transform.Find("Usernameinput").gameObject.GetComponent<TMP_InputField>();
        emailInput = transform.Find("Emailinput").gameObject.GetComponent<TMP_InputField>();
        pass1Input = transform.Find("Pass1input").gameObject.GetComponent<TMP_InputField>();
        pass2Input = transform.Find("Pass2input").gameObject.GetComponent<TMP_InputField>();
        sec1Input = transform.Find("Security1input").gameObject.GetComponent<TMP_InputField>();
        sec2Input = transform.Find("Security2input").gameObject.GetComponent<TMP_InputField>();

        createButton = transform.Find("Createaccountbutton").gameObject.GetComponent<Button>();

        normalBlock = firstNameInput.colors;
        // ColorBlock is a struct, so this is a separate copy and changing its normalColor leaves
        // normalBlock untouched; the color is RGB 240, 128, 128 scaled to the 0 to 1 range.
        errorBlock = firstNameInput.colors;
        errorBlock.normalColor = new Color(240f / 255f, 128f / 255f, 128f / 255f, 1f);
    }

    private void OnGUI()
    {
        // Runs on every GUI event, keeping the button component's enabled state in step with
        // infoQuery so it stops responding while the server checks uniqueness.
        if (infoQuery)
        {
            createButton.enabled = false;
        }
        else
        {
            createButton.enabled = true;
        }
    }

    private void UpdateStrings()
    {
        firstName = firstNameInput.text;
        lastName = lastNameInput.text;
        email = emailInput.text;
        userName = usernameInput.text;
        password = pass1Input.text;
        password2 = pass2Input.text;
        security1 = sec1Input.text;
        security2 = sec2Input.text;
    }

    public void CheckValidAcccountInfo()
    {
        // Reads the fields again so the checks see the current text, and refreshes the static
        // email and userName that ValidateInfo later sends.
        UpdateStrings();

        // Every flag is cleared first, so a field corrected since the last attempt loses its red
        // tint.
        firstNameError = false;
        lastNameError = false;
        userNameError = false;
        emailError = false;
        passError = false;
        security1Error = false;
        security2Error = false;

        // effective ranges

        if (!StringChecker.CheckLengthInclusive(firstName, 1, 60))
        {
            firstNameError = true;
        }
        if (!StringChecker.CheckLengthInclusive(lastName, 1, 60))
        {
            lastNameError = true;
        }
        // The two numbers are the minimum and maximum lengths passed to StringChecker; for
        // example, a 2-character username falls outside 3 to 16 and is flagged.
        if (!StringChecker.CheckLengthInclusive(userName, 3, 16))
        {
            userNameError = true;
        }
        if (!StringChecker.CheckLengthInclusive(email, 5, 40))
        {
            emailError = true;
        }
        if (!StringChecker.CheckLengthInclusive(password, 6, 60))
        {
            passError = true;
        }
        if (!StringChecker.CheckLengthInclusive(security1, 1, 60))
        {
            security1Error = true;
        }
        if (!StringChecker.CheckLengthInclusive(security2, 1, 60))
        {
            security2Error = true;
        }

        // Only password gets the length and character checks; password2 is only compared with it,
        // ordinally and case-sensitively. A mismatch sets passError, which tints both password
        // fields.
        if (!password.Equals(password2))
        {
            passError = true;
        }

        // regex checks

        if (!StringChecker.IsAlphabetical(firstName))
        {
            firstNameError = true;
        }
        if (!StringChecker.IsAlphabetical(lastName))
        {
            lastNameError = true;
        }
        if (!StringChecker.IsAlphanumeric(userName))
        {
            userNameError = true;
        }
        if (!StringChecker.IsEmail(email))
        {
            emailError = true;
        }
        if (!StringChecker.IsPasswordChar(password))
        {
            passError = true;
        }
        if (!StringChecker.IsAlphanumeric(security1))
        {
            security1Error = true;
        }
        if (!StringChecker.IsAlphanumeric(security2))
        {
            security2Error = true;
        }

        // Tinting happens before the outcome is decided, so every field shows its state whether or
        // not the form passes.
        UpdateErrorVisual();


        // Only the connection is started here; the uniqueness check is sent from
        // UserNetworkController.OnConnectedToServer when the create-account panel is active. If
        // the server can't be found, this method shows no message.
        if (!firstNameError && !lastNameError && !userNameError && !emailError && !passError && !security1Error && !security2Error)
        {
            // if no errors were found
            if(NetworkInfo.CanFindServer())
            {
                NetworkInfo.AttemptConnectToServer();
            }
        }
        else
        {
            TextMessage.script.DisplayError("Something was invalid");
        }
    }

    public static void ValidateInfo()
    {
        // send RPC to start the info query
        Debug.Log("Validating Info...");
        // The server's answer arrives through UserNetworkController.AccountInfoResponse.
        UserNetworkController.script.RequestValidateAccountInfo(email, userName);
    }

    private void CreateAccount()
    {
        Debug.Log("Creating the account. Please wait...");
        // Passes the raw password and answers; UserNetworkController.RequestAccountCreation salts
        // and hashes them before the RPC.
        UserNetworkController.script.RequestAccountCreation(firstName, lastName, email, userName, password, security1, security2);
    }

    public void CreateAccountQueryResponse(bool validEmail, bool validUsername)
    {
        // Each taken-value case shows its message and disconnects. Only when both values are free
        // is the creation request sent, over the same connection.
        if (!validEmail && !validUsername)
        {
            TextMessage.script.DisplayError("Email AND Username already taken");
            UserNetworkController.AccountCreationFailed();
        }
        else if (validEmail && !validUsername)
        {
            TextMessage.script.DisplayError("Username already taken");
            UserNetworkController.AccountCreationFailed();
        }
        else if (!validEmail && validUsername)
        {
            TextMessage.script.DisplayError("Email already taken");
            UserNetworkController.AccountCreationFailed();
        }
        else
        {
            CreateAccount();
        }
        // Runs in every case: it re-enables the create button and retints the email and username
        // fields from the server's answer. The other flags keep their values from the last local
        // validation.
        infoQuery = false;
        emailError = !validEmail;
        userNameError = !validUsername;
        UpdateErrorVisual();
    }

    public void SuccessfulAccountCreation(string name)
    {
        TextMessage.script.DisplayMessage("Account successfully created, welcome " + name + "!");
    }

    private void UpdateErrorVisual()
    {
        if (firstNameError)
        {
            firstNameInput.colors = errorBlock;
        }
        else
        {
            firstNameInput.colors = normalBlock;
        }

        if (lastNameError)
        {
            lastNameInput.colors = errorBlock;
        }
        else
        {
            lastNameInput.colors = normalBlock;
        }

        if (userNameError)
        {
            usernameInput.colors = errorBlock;
        }
        else
        {
            usernameInput.colors = normalBlock;
        }

        if (emailError)
        {
            emailInput.colors = errorBlock;
        }
        else
        {
            emailInput.colors = normalBlock;
        }

        if (passError)
        {
            pass1Input.colors = errorBlock;
            pass2Input.colors = errorBlock;
        }
        else
        {
            pass1Input.colors = normalBlock;
            pass2Input.colors = normalBlock;
        }

        if (security1Error)
        {
            sec1Input.colors = errorBlock;
        }
        else
        {
            sec1Input.colors = normalBlock;
        }

        if (security2Error)
        {
            sec2Input.colors = errorBlock;
        }
        else
        {
            sec2Input.colors = normalBlock;
        }
    }
}
