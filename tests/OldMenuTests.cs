/*
 * Exercises the older SaveEOS account menu against its SQLite file, plus the scenes and loose
 * components named below. Small helpers wrap the UI commands: Create fills every field of the
 * create-account panel, LogIn fills the login panel, and NewUserAndBackToLogin adds a user and
 * returns to the login panel, which most tests do first. Sql opens the same database file the game
 * writes, to read stored values back or to plant triggers that make a chosen write fail. The first
 * account a test creates is expected to get UserID 1.
 */
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The older menu on its local database (fresh for each test), Tutorials, PresentationScene, and the
// components that no scene holds.
public class OldMenuTests
{
    static string Input(string path) { return Get<InputField>(path).text; }
    static string Message { get { return Text("SaveEOS/Message"); } }

    /// <summary>
    /// Opens a new connection per call and returns ExecuteScalar's result: the first column of the
    /// first row, or null when the statement yields no rows, as with CREATE TRIGGER.
    /// </summary>
    static object Sql(string sql)
    {
        using (var c = new SqliteConnection("URI=file:" + Path.Combine(DataPath, "ElementsOfSurprise.db")))
        {
            c.Open();
            return new SqliteCommand(sql, c).ExecuteScalar();
        }
    }

    /// <summary>
    /// Every account made here has last name Lee and password pw1; only username, email and
    /// optionally first name vary, so LogIn(user, "pw1") works for any of them.
    /// </summary>
    static void Create(string user, string email, string first = "Ann")
    {
        Do("click SaveEOS/Login Panel/Create Account");
        foreach (var kv in new[] { "First Name = " + first, "Last Name = Lee", "Username = " + user, "Password = pw1", "Email = " + email })
            Do("type SaveEOS/Create Account Panel/" + kv);
        Do("click SaveEOS/Create Account Panel/Create");
    }

    static void LogIn(string user, string pass)
    {
        Do("type SaveEOS/Login Panel/Username = " + user, "type SaveEOS/Login Panel/Password = " + pass, "click SaveEOS/Login Panel/Login");
    }

    static void NewUserAndBackToLogin(string user)
    {
        Create(user, user + "@example.com");
        Assert.Equal("Person Saved", Message);
        Do("click SaveEOS/Main Menu Panel/Log Out");
    }

    [Fact]
    public void TutorialReturnOpensTheOlderMenu()
    {
        Open("NewUI");
        Menu.script.ChangeMenu(12);
        Do("click Menu/Tutorial/Return");
        // Two frames let the scene switch finish before the Menu object is checked to be gone.
        Frames(2);
        Assert.True(Shown("SaveEOS/Login Panel"));
        Assert.Null(Find("Menu"));
    }

    [Fact]
    public void LocalAccountCreation()
    {
        Open("SaveEOS");
        // Only the first name is filled, so creation is refused with the fields message.
        Do("click SaveEOS/Login Panel/Create Account", "type SaveEOS/Create Account Panel/First Name = Ann", "click SaveEOS/Create Account Panel/Create");
        Assert.Equal("Make sure all fields are filled out.", Message);
        Do("click SaveEOS/Create Account Panel/Back");
        Create("annlee", "ann@example.com");
        Assert.Equal("Person Saved", Message);
        Assert.True(Shown("SaveEOS/Main Menu Panel"));
        Do("click SaveEOS/Main Menu Panel/Log Out");
        // The same username with a different email is refused and the create panel stays up.
        Create("annlee", "other@example.com");
        Assert.Equal("There is someone with that username already.\nPlease choose a different username.", Message);
        Assert.True(Shown("SaveEOS/Create Account Panel"));
    }

    [Fact]
    public void LocalLogIn()
    {
        Open("SaveEOS");
        NewUserAndBackToLogin("annlee");
        // A wrong password empties both login fields, not just the password.
        LogIn("annlee", "wrong");
        Assert.Equal("Username or Password is incorrect.", Message);
        Assert.Equal("", Input("SaveEOS/Login Panel/Username"));
        Assert.Equal("", Input("SaveEOS/Login Panel/Password"));
        LogIn("annlee", "pw1");
        Assert.True(Shown("SaveEOS/Main Menu Panel"));
        Assert.Equal("annlee", User_Info_Stuff.userNameGetSet);
        // As the first account in the test it has id 1, and its balance starts at 0.
        Assert.Equal(1, User_Info_Stuff.userIDGetSet);
        Assert.Equal(0, User_Info_Stuff.moneyBalanceGetSet);
        // The stored password must differ from the typed one, so it is not kept as plain text.
        Assert.NotEqual("pw1", Sql("SELECT Password FROM Login WHERE UserID = 1"));
    }

    [Fact]
    public void EditAccountFillsSavesAndClears()
    {
        Open("SaveEOS");
        NewUserAndBackToLogin("annlee");
        LogIn("annlee", "pw1");
        Do("click SaveEOS/Main Menu Panel/Edit Account");
        const string e = "SaveEOS/Edit Account Panel/";
        // The edit panel opens filled from the logged-in account, except the password field, which
        // starts empty.
        Assert.Equal(new[] { "Ann", "Lee", "annlee", "", "annlee@example.com" }, new[] { "First Name", "Last Name", "Username", "Password", "Email" }.Select(f => Input(e + f)));
        Do("click " + e + "Clear");
        Assert.All(new[] { "First Name", "Last Name", "Username", "Password", "Email" }, f => Assert.Equal("", Input(e + f)));
        Do("click " + e + "Back", "click SaveEOS/Main Menu Panel/Edit Account");
        Do("type " + e + "Username = annsmith", "type " + e + "Password = pw2", "type " + e + "Email = smith@example.com", "click " + e + "Save");
        Assert.Equal("Information Saved", Message);
        Assert.True(Shown("SaveEOS/Main Menu Panel"));
        Do("click SaveEOS/Main Menu Panel/Log Out");
        // After the rename, the old username with the old password no longer logs in.
        LogIn("annlee", "pw1");
        Assert.Equal("Username or Password is incorrect.", Message);
        LogIn("annsmith", "pw2");
        Assert.True(Shown("SaveEOS/Main Menu Panel"));
        Do("click SaveEOS/Main Menu Panel/Edit Account");
        Assert.Equal("smith@example.com", Input(e + "Email"));
        Assert.NotEqual("pw2", Sql("SELECT Password FROM Login WHERE UserID = 1"));
        // Saved with the password left empty, the account keeps its password.
        Do("type " + e + "First Name = Anna", "click " + e + "Save", "click SaveEOS/Main Menu Panel/Log Out");
        LogIn("annsmith", "pw2");
        Assert.True(Shown("SaveEOS/Main Menu Panel"));
    }

    [Fact]
    public void LocalAccountPagesStopAtADatabaseError()
    {
        Open("SaveEOS");
        NewUserAndBackToLogin("annlee");
        // RAISE(ABORT) in a BEFORE trigger makes SQLite abort the triggering statement with this
        // message, so each trigger below makes one table's writes fail on demand.
        const string fail = " BEGIN SELECT RAISE(ABORT, 'disk I/O error'); END;";
        Sql("CREATE TRIGGER NoLogin BEFORE INSERT ON Login" + fail);
        Create("boblee", "bob@example.com");
        // With only Login inserts failing, the message carries the step name "Insert Login: " and
        // account creation stays open.
        Assert.StartsWith("Insert Login: ", Message);
        Assert.True(Shown("SaveEOS/Create Account Panel"));
        Sql("CREATE TRIGGER NoUser BEFORE INSERT ON UserInfo" + fail);
        // With both triggers live the expected prefix names the UserInfo insert, so that insert is
        // reached before the Login one.
        Create("carlee", "carl@example.com");
        Assert.StartsWith("Person Insert: ", Message);
        // With the triggers dropped and UserInfo renamed, the username lookup is what fails.
        Sql("DROP TRIGGER NoLogin; DROP TRIGGER NoUser; ALTER TABLE UserInfo RENAME TO Renamed;");
        Create("carlee", "carl@example.com");
        Assert.StartsWith("User Name Lookup: ", Message);
        Assert.True(Shown("SaveEOS/Create Account Panel"));
        // The table is restored and an update trigger added, so logging in works but saving edits
        // fails.
        Sql("ALTER TABLE Renamed RENAME TO UserInfo; CREATE TRIGGER NoUpdate BEFORE UPDATE ON UserInfo" + fail);
        Do("click SaveEOS/Create Account Panel/Back");
        LogIn("annlee", "pw1");
        Do("click SaveEOS/Main Menu Panel/Edit Account", "type SaveEOS/Edit Account Panel/Username = annsmith", "click SaveEOS/Edit Account Panel/Save");
        Assert.StartsWith("Save Into UserInfo: ", Message);
        // The failed save leaves the in-memory username unchanged and keeps the edit panel open.
        Assert.Equal("annlee", User_Info_Stuff.userNameGetSet);
        Assert.True(Shown("SaveEOS/Edit Account Panel"));
    }

    [Fact]
    public void ForgottenAccountLooksUpTheEmail()
    {
        Open("SaveEOS");
        NewUserAndBackToLogin("annlee");
        Do("click SaveEOS/Login Panel/Forgot Account", "type SaveEOS/Forget Account Panel/Email = nobody@example.com", "click SaveEOS/Forget Account Panel/Send");
        // An unknown address is refused; the registered one sends and returns to the login panel.
        Assert.Equal("Email address not found.\n Please double check email address", Message);
        Do("type SaveEOS/Forget Account Panel/Email = annlee@example.com", "click SaveEOS/Forget Account Panel/Send");
        Assert.Equal("Email Sent", Message);
        Assert.True(Shown("SaveEOS/Login Panel"));
    }

    [Fact]
    public void LocalLeaderboardFillsTenPlacesAndClears()
    {
        Open("SaveEOS");
        foreach (var user in new[] { "annlee", "boblee", "carlee" }) NewUserAndBackToLogin(user);
        LogIn("annlee", "pw1");
        Do("click SaveEOS/Main Menu Panel/Leaderboard");
        var places = Enumerable.Range(1, 10).Select(i => Input("SaveEOS/Leaderboard Panel/" + i)).ToArray();
        // The first three places are sorted before comparing, so the test does not depend on how
        // the three users are ordered.
        Assert.Equal(new[] { "1. annlee", "2. boblee", "3. carlee" }, places.Take(3).OrderBy(p => p));
        // Range(4, 7) yields 4 through 10, so the seven remaining places hold only their number,
        // e.g. "4. ".
        Assert.Equal(Enumerable.Range(4, 7).Select(i => i + ". "), places.Skip(3));
        Do("click SaveEOS/Leaderboard Panel/Close");
        Assert.All(Enumerable.Range(1, 10), i => Assert.Equal("", Input("SaveEOS/Leaderboard Panel/" + i)));
        Assert.True(Shown("SaveEOS/Main Menu Panel"));
    }

    [Fact]
    public void MainPanelButtons()
    {
        Open("SaveEOS");
        // Create leaves the new user logged in on the main panel, so Settings is reachable without
        // LogIn.
        Create("annlee", "annlee@example.com");
        float volume;
        var mixer = Get<Settings_Code>("SaveEOS/Settings Panel").mixer;
        Do("click SaveEOS/Main Menu Panel/Settings", "slide SaveEOS/Settings Panel/Volume = -20");
        Assert.True(mixer.GetFloat("volumeForMixer", out volume));
        Assert.Equal(-20f, volume);
        // The mixer value is clamped: -200 gives -80 and 5 gives 0.
        Do("slide SaveEOS/Settings Panel/Volume = -200");
        mixer.GetFloat("volumeForMixer", out volume);
        Assert.Equal(-80f, volume);
        Do("slide SaveEOS/Settings Panel/Volume = 5");
        mixer.GetFloat("volumeForMixer", out volume);
        Assert.Equal(0f, volume);
        Do("click SaveEOS/Settings Panel/Back");
        // Neither scene is in the build, so loading only logs an error and the main panel stays.
        Do("click SaveEOS/Main Menu Panel/Local Game", "click SaveEOS/Main Menu Panel/Server");
        Assert.True(Logged("Scene 'BasicMatch' couldn't be loaded because it is not built."));
        Assert.True(Logged("Scene 'ServerScene' couldn't be loaded because it is not built."));
        Assert.True(Shown("SaveEOS/Main Menu Panel"));
        Do("click SaveEOS/Main Menu Panel/Tutorial");
        Frames(2);
        var image = Get<Image>("Tutorials");
        // Two Nexts from the first image land on Tutorial 3.
        Do("click Tutorials/Next", "click Tutorials/Next");
        Assert.Equal("Tutorial 3", image.sprite.name);
        Do("click Tutorials/Previous");
        Assert.Equal("Tutorial 2", image.sprite.name);
        Do("click Tutorials/Return");
        Frames(2);
        // Return brings back the older menu's login panel, so logging in works again.
        LogIn("annlee", "pw1");
        Assert.Equal("annlee", User_Info_Stuff.userNameGetSet);
        Do("click SaveEOS/Main Menu Panel/Log Out");
        Assert.Equal("", User_Info_Stuff.userNameGetSet);
        Assert.True(Shown("SaveEOS/Login Panel"));
        Do("click SaveEOS/Login Panel/Quit");
        Assert.True(Engine.quitRequested);
        // Reset so the quit request does not carry into later tests.
        Engine.quitRequested = false;
    }

    [Fact]
    public void PresentationDrawsItsPicture()
    {
        Open("PresentationScene");
        // The picture is drawn at 128,72 with size 2304x1296.
        Assert.Contains("gui texture Presentation at 128,72 2304x1296", GUI.drawn);
        // With the texture removed, the next frame logs a request to assign one.
        Get<ImageDisplay>("Presentation").aTexture = null;
        Frames(1);
        Assert.True(Logged("Assign a Texture in the inspector."));
    }

    [Fact]
    public void ComponentsThatNoSceneHolds()
    {
        Open("PresentationScene");
        var host = new GameObject("Lobby");
        var connector = host.AddComponent<MasterServerConnector>();
        connector.p2pServerListenPort = 25011;
        // Three frames let the connector start hosting and list "build_host" on the master server,
        // which then appears as a button next to Requestlist.
        Frames(3);
        Assert.True(Network.isServer);
        Assert.Equal("build_host", UnityEngine.MasterServer.PollHostList().Single().gameName);
        Assert.Contains("gui button \"build_host\"", GUI.drawn);
        Assert.Contains("gui button \"Requestlist\"", GUI.drawn);
        Do("gui Requestlist");
        // Picking a listed host stops hosting and connects to it.
        Do("gui build_host");
        // The attempt ends in a connection failure, and no "Already connected" may be logged.
        Until(() => Logged("Failedtoconnect:ConnectionFailed"));
        Assert.False(Logged("Already connected"));
        // Disconnecting keeps this network state out of the benchmark below and later tests.
        Network.Disconnect();

        var bench = new GameObject("Benchmark").AddComponent<TMPro.Examples.Benchmark03>();
        bench.NumberOfNPC = 5;
        Frames(1);
        // Benchmark03 with NumberOfNPC 5 must spawn five TextMeshPro objects showing "@" at size
        // 96 within one frame.
        Assert.Equal(5, Object.FindObjectsOfType<TextMeshPro>().Count(t => t.text == "@" && t.fontSize == 96));
    }
}
