/*
 * Builds the NewUI menu under one root object, Menu, whose Menu, Login and PasswordChange
 * components receive the buttons' calls. Each page is a child panel, and only Login Panel starts
 * active. Page buttons call ChangeMenu with a page index; Back buttons return to 0, 1 or 4. After
 * the pages come the camera, the message text and, last, the demo panel with its Image. By the
 * console's covering rule, the demo panel lies over everything created before it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Build;

// The first scene, NewUI: the menu with its thirteen pages (in the order of Menu.Menus), the menu
// camera, the message text, and on top of all the demo panel.
internal static class MenuScene
{
    internal static void Build()
    {
        var root = Obj("Menu", null);
        var menu = root.AddComponent<Menu>();
        var login = root.AddComponent<Login>();
        var passwords = root.AddComponent<PasswordChange>();
        var r = root.transform;

        var loginPanel = Obj("Login Panel", r).transform;
        Field("InputField 1", loginPanel);
        Field("InputField 2", loginPanel);
        Button("Login", loginPanel, login.RequestLogin);
        // Index 7 is the account-creation page and index 8 is the forgotten-password page.
        Button("Create Account", loginPanel, () => menu.ChangeMenu(7));
        Button("Forgot Password", loginPanel, () => menu.ChangeMenu(8));
        Button("Start Server", loginPanel, menu.StartServer);

        var main = Obj("Main Menu Panel", r, false).transform;
        string[] pages = { "Battle Online", "Tabletop Mode", "Account", "Settings", "Store" };
        for (int i = 0; i < pages.Length; i++)
        {
            // Battle Online gets index 2 through Store at index 6. The loop value is copied so
            // each lambda keeps its own page.
            int page = i + 2;
            Button(pages[i], main, () => menu.ChangeMenu(page));
        }
        Button("Leaderboard", main, () => menu.ChangeMenu(11));
        Button("Tutorial", main, () => menu.ChangeMenu(12));
        Button("Logout", main, login.RequestLogout);

        var online = Obj("Battle Online!", r, false).transform;
        Text("NumInQueue", online);
        for (int n = 2; n <= 4; n++)
        {
            // Copied so each button passes its own count of 2, 3 or 4.
            int players = n;
            Button(n + " Players", online, () => menu.JoinOnlineQueue(players));
        }
        Button("Leave Queue", online, menu.RequestLeaveQueue);
        Back(online, menu, 1);

        var local = Obj("Tabletop Mode", r, false).transform;
        for (int n = 2; n <= 4; n++)
        {
            int players = n;
            Button(n + " Players", local, () => menu.StartLocalMatch(players));
        }
        Back(local, menu, 1);

        var account = Obj("Account Page", r, false).transform;
        Button("Edit Account", account, () => menu.ChangeMenu(10));
        Back(account, menu, 1);

        var settingsPage = Obj("Settings Page", r, false);
        var settings = settingsPage.AddComponent<Settings_Code>();
        settings.mixer = new AudioMixer { name = "MasterMixer" };
        var volume = Add<Slider>("Volume", settingsPage.transform);
        volume.minValue = -80;
        volume.maxValue = 0;
        var volumeBehaviour = volume.gameObject.AddComponent<SliderBehaviour>();
        volume.onValueChanged.AddListener(settings.setVolume);
        // Each change goes both to setVolume and to SliderBehaviour, the latter as a truncated
        // int: -12.7 becomes -12.
        volume.onValueChanged.AddListener(v => volumeBehaviour.MasterVolumeChange((int)v));
        ToggleBehaviour sound = null;
        // sound is declared first so the lambda can reach the component added after the toggle.
        // Because isOn is set before the listener, SetMuted is not called while building; later
        // changes find sound assigned.
        sound = Toggle("Sound", settingsPage.transform, true, on => sound.SetMuted()).gameObject.AddComponent<ToggleBehaviour>();
        Toggle("Full Screen", settingsPage.transform, false, settings.SetFullScreen);
        Back(settingsPage.transform, menu, 1);

        var storePage = Obj("Store Page", r, false);
        // MessageText runs here, so the Message text becomes a child of Menu placed right after
        // Store Page. It has no Image, so it covers nothing.
        Store(storePage, MessageText(r), main.gameObject);
        Back(storePage.transform, menu, 1);

        var creation = Obj("AccountCreation", r, false);
        var accountCreation = creation.AddComponent<AccountCreation>();
        foreach (var f in new[] { "Firstnameinput", "Lastnameinput", "Usernameinput", "Emailinput", "Pass1input", "Pass2input", "Security1input", "Security2input" })
            Field(f, creation.transform);
        Button("Createaccountbutton", creation.transform, accountCreation.CheckValidAcccountInfo);
        // Account creation is reached from the login page, so its Back returns to index 0.
        Back(creation.transform, menu, 0);

        var forgot = Obj("ForgotPassword", r, false).transform;
        Field("usernameInput", forgot);
        Field("SecurityQ1", forgot);
        Field("SecurityQ2", forgot);
        Button("VerifyInfoButt", forgot, passwords.CheckValidPassInfo);
        Back(forgot, menu, 0);

        var setPassword = Obj("SetPassword", r, false).transform;
        var fields = Obj("CenterFields", setPassword).transform;
        Field("Pass1", fields);
        Field("Pass2", fields);
        Button("Set Password", setPassword, passwords.SetPassword);
        Back(setPassword, menu, 0);

        var edit = Obj("Edit Account Page", r, false).transform;
        // Back returns to index 4, the Account page that opens this one.
        Back(edit, menu, 4);

        var boardPage = Obj("Leaderboard", r, false);
        var board = boardPage.AddComponent<Leaderboard>();
        boardPage.AddComponent<LeaderboardUpdater>();
        var scroller = Add<ScrollRect>("TextLogScroller", boardPage.transform);
        // The leaderboard's three columns are separate texts inside one container, under the
        // scroller.
        var container = Obj("TextContainer", scroller.transform).transform;
        Text("RankText", container);
        Text("UsernameText", container);
        Text("ScoreText", container);
        Add<Scrollbar>("TextLogScrollbar", boardPage.transform);
        Button("Refresh", boardPage.transform, board.RequestUpdate);
        Back(boardPage.transform, menu, 1);

        var tutorialPage = Obj("Tutorial", r, false);
        tutorialPage.AddComponent<Image>();
        var tutorial = Tutorial(tutorialPage);
        Back(tutorialPage.transform, menu, 1);

        var camera = Obj("Main Camera", r);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<NetworkView>();
        camera.AddComponent<UserNetworkController>();

        Text("TextMessage", r).gameObject.AddComponent<TextMessage>();

        // While the demo panel is active, its Image makes the console refuse clicks on every page
        // and on everything else under Menu.
        var demo = Obj("DemoPanel", r);
        demo.AddComponent<Image>();
        var demoPanel = demo.AddComponent<DemoPanel>();
        Field("Demo Code", demo.transform);
        Button("Submit", demo.transform, demoPanel.CheckInput);
    }

    static void Back(Transform page, Menu menu, int to)
    {
        Button("Back", page, () => menu.ChangeMenu(to));
    }

    // The tutorial's images, next, previous and return buttons (the return button opens SaveEOS).
    internal static TutorialManager Tutorial(GameObject page)
    {
        // Loads five sprites named "Tutorial 1" to "Tutorial 5" in order, for Next and Previous to
        // step through.
        var tutorial = page.AddComponent<TutorialManager>();
        tutorial.Images = new List<Sprite>();
        for (int i = 1; i <= 5; i++) tutorial.Images.Add(Sprite("Tutorial " + i));
        Button("Next", page.transform, tutorial.NextImage);
        Button("Previous", page.transform, tutorial.PreviousImage);
        Button("Return", page.transform, tutorial.ReturnMainMenu);
        return tutorial;
    }

    // The store's offers, totals and buy button (on both menus).
    internal static void Store(GameObject page, Message message, GameObject mainMenu)
    {
        // Shared by both menus, with the four offer toggles starting off. The script also gets the
        // store page and the given main menu panel.
        var store = page.AddComponent<Store_Code>();
        Toggle("10 Coins for $10", page.transform, false, store.tenforTen_Changed);
        Toggle("25 Coins for $20", page.transform, false, store.twentyFiveforTwenty_Changed);
        Toggle("75 Coins for $50", page.transform, false, store.SeventyFiveForFifty_Changed);
        Toggle("150 Coins for $100", page.transform, false, store.onefiftyforOneHundred_Changed);
        store.coinTextBox = LegacyField("Coins", page.transform);
        store.dollarTextBox = LegacyField("Dollars", page.transform);
        Button("Buy", page.transform, store.buyStuff);
        store.message = message;
        store.storeStuff = page;
        store.mainMenuStuff = mainMenu;
    }

    internal static Message MessageText(Transform parent)
    {
        // The Message component and the text it writes to share one GameObject.
        var text = Text("Message", parent);
        var message = text.gameObject.AddComponent<Message>();
        message.messageText = text;
        return message;
    }
}
