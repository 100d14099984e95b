/*
 * Builds the SaveEOS menu: a root with eight panels, of which only Login Panel starts active. The
 * same class also builds the single-object Tutorials and Presentation scenes. Here no menu
 * component handles moving between panels. Buttons call the local Show, which turns one panel off
 * and another on, in some cases together with a call into a panel script to fill or clear its
 * fields. All panels share one Message text, and each panel script is handed the legacy input
 * fields it reads and references to panels.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Build;

// The older menu, SaveEOS, on the local database; and the Tutorials and PresentationScene scenes.
internal static class OldMenuScene
{
    internal static void Build()
    {
        var root = Obj("SaveEOS", null).transform;
        var login = Obj("Login Panel", root);
        var main = Obj("Main Menu Panel", root, false);
        var create = Obj("Create Account Panel", root, false);
        var forget = Obj("Forget Account Panel", root, false);
        var edit = Obj("Edit Account Panel", root, false);
        var board = Obj("Leaderboard Panel", root, false);
        var storePanel = Obj("Store Panel", root, false);
        var settingsPanel = Obj("Settings Panel", root, false);
        // Created after the panels, so it is the root's last child; it has no Image, so it covers
        // none of them.
        var message = MenuScene.MessageText(root);

        var loginCode = login.AddComponent<Login_UI_Code>();
        loginCode.userName = LegacyField("Username", login.transform);
        loginCode.passWord = LegacyField("Password", login.transform);
        loginCode.loginStuff = login;
        loginCode.mainMenuStuff = main;
        loginCode.message = message;
        Button("Login", login.transform, loginCode.checkForLogin);
        Button("Create Account", login.transform, () => Show(login, create));
        Button("Forgot Account", login.transform, () => Show(login, forget));
        Button("Quit", login.transform, loginCode.quitGame);

        var mainCode = main.AddComponent<Main_Menu_Code>();
        // The edit and leaderboard scripts are added here because the main-menu lambdas below call
        // them, and C# needs those locals assigned before a lambda uses them.
        var editCode = edit.AddComponent<Edit_Account_Code>();
        var boardCode = board.AddComponent<LeaderBoard_Code>();
        Button("Local Game", main.transform, () => mainCode.launchLocalGame(2));
        Button("Tutorial", main.transform, mainCode.launchTutorial);
        Button("Server", main.transform, () => mainCode.launchServer(2));
        // The panel is shown first and then its fields are filled from the script.
        Button("Edit Account", main.transform, () => { Show(main, edit); editCode.fill_Edit_Fields(); });
        Button("Leaderboard", main.transform, () => { Show(main, board); boardCode.fillBoard(); });
        Button("Store", main.transform, () => Show(main, storePanel));
        Button("Settings", main.transform, () => Show(main, settingsPanel));
        // leaveGame runs before the login panel returns.
        Button("Log Out", main.transform, () => { mainCode.leaveGame(); Show(main, login); });
        Button("Quit", main.transform, mainCode.quitGame);

        var createCode = create.AddComponent<Create_Account_Code>();
        createCode.firstNametextBox = LegacyField("First Name", create.transform);
        createCode.lastNametextBox = LegacyField("Last Name", create.transform);
        createCode.userNameTextBox = LegacyField("Username", create.transform);
        createCode.passwordtextBox = LegacyField("Password", create.transform);
        createCode.e_MailTextBox = LegacyField("Email", create.transform);
        createCode.createAccountStuff = create;
        createCode.mainMenuStuff = main;
        createCode.message = message;
        Button("Create", create.transform, createCode.createAccount);
        Button("Back", create.transform, () => Show(create, login));

        var forgetCode = forget.AddComponent<Forget_Account_Code>();
        forgetCode.e_mailtextbox = LegacyField("Email", forget.transform);
        forgetCode.forgetStuff = forget;
        forgetCode.loginStuff = login;
        forgetCode.message = message;
        Button("Send", forget.transform, forgetCode.checkSendEmail);
        Button("Back", forget.transform, () => Show(forget, login));

        editCode.First_Name_txt = LegacyField("First Name", edit.transform);
        editCode.Last_Name_txt = LegacyField("Last Name", edit.transform);
        editCode.Username_txt = LegacyField("Username", edit.transform);
        editCode.password_txt = LegacyField("Password", edit.transform);
        editCode.email_txt = LegacyField("Email", edit.transform);
        editCode.EditStuff = edit;
        editCode.MainMenuStuff = main;
        editCode.message = message;
        Button("Save", edit.transform, editCode.save_Changes);
        Button("Clear", edit.transform, editCode.clear_Fields);
        Button("Back", edit.transform, () => Show(edit, main));

        boardCode.message = message;
        var places = new InputField[10];
        // Ten fields named "1" to "10" in rank order, handed one by one to the script's fields one
        // through ten.
        for (int i = 0; i < 10; i++) places[i] = LegacyField((i + 1).ToString(), board.transform);
        boardCode.one = places[0]; boardCode.two = places[1]; boardCode.three = places[2]; boardCode.four = places[3]; boardCode.five = places[4];
        boardCode.six = places[5]; boardCode.seven = places[6]; boardCode.eight = places[7]; boardCode.nine = places[8]; boardCode.ten = places[9];
        // The numbers are cleared before the panel hides.
        Button("Close", board.transform, () => { boardCode.clearNums(); Show(board, main); });

        MenuScene.Store(storePanel, message, main);
        Button("Back", storePanel.transform, () => Show(storePanel, main));

        var settings = settingsPanel.AddComponent<Settings_Code>();
        // Unlike the NewUI settings page, this volume slider feeds only setVolume, and there is no
        // sound toggle.
        settings.mixer = new AudioMixer { name = "MasterMixer" };
        var volume = Add<Slider>("Volume", settingsPanel.transform);
        volume.minValue = -80;
        volume.maxValue = 0;
        volume.onValueChanged.AddListener(settings.setVolume);
        Toggle("Full Screen", settingsPanel.transform, false, settings.SetFullScreen);
        Button("Back", settingsPanel.transform, () => Show(settingsPanel, main));
    }

    /// <summary>
    /// The first panel is turned off before the second is turned on, so Show(x, x) leaves x active.
    /// </summary>
    static void Show(GameObject from, GameObject to)
    {
        from.SetActive(false);
        to.SetActive(true);
    }

    internal static void BuildTutorials()
    {
        // The scene is a single page whose Image spans it, carrying the same tutorial manager and
        // buttons as the NewUI tutorial page.
        var page = Obj("Tutorials", null);
        page.AddComponent<Image>();
        MenuScene.Tutorial(page);
    }

    internal static void BuildPresentation()
    {
        // The display gets a blank texture named Presentation.
        Obj("Presentation", null).AddComponent<ImageDisplay>().aTexture = Texture("Presentation");
    }
}
