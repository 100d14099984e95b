/*
 * Drives the menu's online account pages through TestGame's input commands and checks each answer
 * against a master server started as its own GameProcess. CreateAccount, LogIn and Recover fill in
 * and submit one form each; NewAccount adds a waiting step so that an account exists before the
 * test goes on. Each server test opens the server in a using block, so the process is stopped when
 * the test ends, and then opens the NewUI scene. Between server requests the tests wait for
 * Network.peerType to return to Disconnected before they send the next one. The server's "Users -
 * N curr, M total" line is read with Show to check the user counts that each step leaves.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

// The menu's online account pages against a master server run by the helper in its own process.
public class AccountTests
{
    /// <summary>
    /// Path prefix of the account creation page; each field name is joined onto it in a type
    /// command.
    /// </summary>
    const string Creation = "Menu/AccountCreation/";

    /// <summary>
    /// Switches to menu page 0 first, so the Create Account button on the login panel can be
    /// clicked from any page. When pass2 is left out it equals pass, so the passwords match. The
    /// security answers are always rex and paris, which is why Recover accepts "rex", "paris" and
    /// rejects "rex", "london".
    /// </summary>
    internal static void CreateAccount(string first, string user, string email, string pass, string pass2 = null)
    {
        Menu.script.ChangeMenu(0);
        Do("click Menu/Login Panel/Create Account",
            "type " + Creation + "Firstnameinput = " + first, "type " + Creation + "Lastnameinput = Tester",
            "type " + Creation + "Usernameinput = " + user, "type " + Creation + "Emailinput = " + email,
            "type " + Creation + "Pass1input = " + pass, "type " + Creation + "Pass2input = " + (pass2 ?? pass),
            "type " + Creation + "Security1input = rex", "type " + Creation + "Security2input = paris",
            "click " + Creation + "Createaccountbutton");
    }

    /// <summary>
    /// Polls until the menu's message equals message exactly. A different message does not fail at
    /// once; polling simply continues.
    /// </summary>
    internal static void Expect(string message) { Until(() => Text("Menu/TextMessage") == message); }

    /// <summary>
    /// Does not change the menu page, so the login panel must already be showing.
    /// </summary>
    internal static void LogIn(string user, string pass)
    {
        Do("type Menu/Login Panel/InputField 1 = " + user, "type Menu/Login Panel/InputField 2 = " + pass, "click Menu/Login Panel/Login");
    }

    internal static void NewAccount(string user)
    {
        CreateAccount("Ann", user, user + "@example.com", "secret1");
        Expect("Account successfully created, welcome " + user + "!");
        Until(() => Network.peerType == NetworkPeerType.Disconnected);
    }

    [Fact]
    public void MasterServerStartsListening()
    {
        // The server log must show that it runs as server and listens on port 25001, and its
        // counter must start at 0 current and 0 total users.
        using (var server = GameProcess.MasterServer())
        {
            string log = server.Show("MasterServer/ChatBox/TextLogScroller/Text Container");
            Assert.Contains("[Debug]: Am I a server?: True", log);
            Assert.Contains("[Debug]: Listening on 25001", log);
            Assert.EndsWith("text \"Users - 0 curr, 0 total\"", server.Show("MasterServer/Textboxes/NumUsers"));
        }
    }

    [Fact]
    public void AccountCreationChecksInputAndUniqueness()
    {
        using (GameProcess.MasterServer())
        {
            Open("NewUI");
            // An empty first name and differing passwords are refused at once, without Until,
            // while the peer type stays Disconnected, so no server request is made. The refused
            // fields get a normal colour whose green is 128/255 to three decimals; the untouched
            // last name field stays white.
            CreateAccount("", "annlee", "ann@example.com", "secret1", "secret2");
            Assert.Equal("Something was invalid", Text("Menu/TextMessage"));
            var marked = Get<TMPro.TMP_InputField>(Creation + "Firstnameinput").colors.normalColor;
            Assert.Equal(128f / 255f, marked.g, 3);
            Assert.Equal(marked, Get<TMPro.TMP_InputField>(Creation + "Pass2input").colors.normalColor);
            Assert.Equal(Color.white, Get<TMPro.TMP_InputField>(Creation + "Lastnameinput").colors.normalColor);
            Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);

            NewAccount("annlee");
            Assert.True(Shown("Menu/Login Panel"));
            // Same user name with a new email gives "Username already taken". The next try below
            // reuses the email that NewAccount built from "annlee", so it gives "Email already
            // taken".
            CreateAccount("Bob", "annlee", "bob@example.com", "secret1");
            Expect("Username already taken");
            Until(() => Network.peerType == NetworkPeerType.Disconnected);
            CreateAccount("Bob", "boblee", "annlee@example.com", "secret1");
            Expect("Email already taken");
        }
    }

    [Fact]
    public void LogInChecksPasswordNameAndDuplicates()
    {
        using (var server = GameProcess.MasterServer())
        {
            Open("NewUI");
            NewAccount("annlee");
            LogIn("annlee", "wrong1");
            Expect("Invalid username/password combination");
            Until(() => Network.peerType == NetworkPeerType.Disconnected);
            LogIn("nobody", "secret1");
            Expect("Username not found!");
            Until(() => Network.peerType == NetworkPeerType.Disconnected);
            LogIn("annlee", "secret1");
            Expect("Welcome, annlee.");
            Assert.True(Shown("Menu/Main Menu Panel"));
            // After the one successful login the server counts 1 current and 1 total user.
            Until(() => server.Show("MasterServer/Textboxes/NumUsers").EndsWith("\"Users - 1 curr, 1 total\""));

            // A second game process logs in as the same user and is refused. After that process is
            // disposed the counter still reads 1 and 1, so the refused login added no user.
            using (var second = new GameProcess("NewUI"))
            {
                second.Send("type Menu/Login Panel/InputField 1 = annlee", "type Menu/Login Panel/InputField 2 = secret1", "click Menu/Login Panel/Login");
                Until(() => second.Show("Menu/TextMessage").EndsWith("\"User already logged in.\""));
            }
            Assert.EndsWith("\"Users - 1 curr, 1 total\"", server.Show("MasterServer/Textboxes/NumUsers"));
        }
    }

    [Fact]
    public void LogInWithNoServerRunning()
    {
        // With no master server the login fails with a message and the login panel stays shown.
        Open("NewUI");
        LogIn("annlee", "secret1");
        Expect("Couldn't connect to the server!");
        Assert.True(Shown("Menu/Login Panel"));
    }

    [Fact]
    public void LogOutReturnsToTheLoginPage()
    {
        using (var server = GameProcess.MasterServer())
        {
            Open("NewUI");
            NewAccount("annlee");
            LogIn("annlee", "secret1");
            Expect("Welcome, annlee.");
            Do("click Menu/Main Menu Panel/Logout");
            Expect("Logout successful!");
            Assert.True(Shown("Menu/Login Panel"));
            Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
            // After logout the current count falls back to 0 while the total stays 1.
            Until(() => server.Show("MasterServer/Textboxes/NumUsers").EndsWith("\"Users - 0 curr, 1 total\""));
        }
    }

    /// <summary>
    /// Starts from menu page 0, like CreateAccount, and goes through Forgot Password to submit a
    /// user name and both security answers.
    /// </summary>
    static void Recover(string user, string answer1, string answer2)
    {
        Menu.script.ChangeMenu(0);
        Do("click Menu/Login Panel/Forgot Password", "type Menu/ForgotPassword/usernameInput = " + user,
            "type Menu/ForgotPassword/SecurityQ1 = " + answer1, "type Menu/ForgotPassword/SecurityQ2 = " + answer2,
            "click Menu/ForgotPassword/VerifyInfoButt");
    }

    [Fact]
    public void ForgottenPasswordIsResetWithTheRightAnswers()
    {
        using (GameProcess.MasterServer())
        {
            Open("NewUI");
            NewAccount("annlee");
            Recover("annlee", "rex", "london");
            Expect("Something was invalid");
            Until(() => Network.peerType == NetworkPeerType.Disconnected);
            Recover("annlee", "rex", "paris");
            Until(() => Shown("Menu/SetPassword"));
            // Mismatched new passwords are checked right after the click, without waiting, and the
            // SetPassword page accepts a second try.
            Do("type Menu/SetPassword/CenterFields/Pass1 = newpass1", "type Menu/SetPassword/CenterFields/Pass2 = newpass2", "click Menu/SetPassword/Set Password");
            Assert.Equal("Passwords do not match. Please try again.", Text("Menu/TextMessage"));
            Do("type Menu/SetPassword/CenterFields/Pass1 = newpass1", "type Menu/SetPassword/CenterFields/Pass2 = newpass1", "click Menu/SetPassword/Set Password");
            Expect("Password successfully set");
            Until(() => Shown("Menu/Login Panel") && Network.peerType == NetworkPeerType.Disconnected);
            // Only the new password works after the reset; the old one gives the invalid
            // combination message.
            LogIn("annlee", "secret1");
            Expect("Invalid username/password combination");
            Until(() => Network.peerType == NetworkPeerType.Disconnected);
            LogIn("annlee", "newpass1");
            Expect("Welcome, annlee.");
        }
    }

    [Fact]
    public void LeaderboardListsEveryUser()
    {
        using (GameProcess.MasterServer())
        {
            Open("NewUI");
            // Three accounts; every name ends in "lee", which the count of leaderboard lines below
            // relies on.
            foreach (var user in new[] { "annlee", "boblee", "carlee" }) NewAccount(user);
            LogIn("annlee", "secret1");
            Expect("Welcome, annlee.");
            Do("click Menu/Main Menu Panel/Leaderboard");
            const string names = "Menu/Leaderboard/TextLogScroller/TextContainer/UsernameText";
            Until(() => Text(names).Split('\n').Count(n => n.EndsWith("lee")) == 3);
            // Each new user is listed with rank 1 to 3 and score 0 under the header rows.
            Assert.StartsWith("Rank\n1\n2\n3\n", Text("Menu/Leaderboard/TextLogScroller/TextContainer/RankText"));
            Assert.StartsWith("Score\n0\n0\n0\n", Text("Menu/Leaderboard/TextLogScroller/TextContainer/ScoreText"));
            // The names text is cleared so that the next wait can only pass once Refresh has
            // filled the list again.
            Get<TMPro.TMP_Text>(names).text = "";
            Do("click Menu/Leaderboard/Refresh");
            Until(() => Text(names).Split('\n').Count(n => n.EndsWith("lee")) == 3);
            Get<TMPro.TMP_Text>(names).text = "";
            // Cleared again with no click; after 14 seconds the list must have been filled again
            // without any input.
            Wait(14f);
            Until(() => Text(names).Split('\n').Count(n => n.EndsWith("lee")) == 3);
        }
    }
}

public class AccountErrorTests
{
    [Fact]
    public void RecoveryRefusesBadInputAndUnverifiedResets()
    {
        using (GameProcess.MasterServer())
        {
            Open("NewUI");
            AccountTests.NewAccount("annlee");
            // Jumps straight to a menu page and types in the ForgotPassword fields. The "ann" user
            // name and the "rex1" answer must be marked, "paris" must stay white, and no
            // connection must be open after a second.
            Menu.script.ChangeMenu(8);
            Do("type Menu/ForgotPassword/usernameInput = ann", "type Menu/ForgotPassword/SecurityQ1 = rex1", "type Menu/ForgotPassword/SecurityQ2 = paris", "click Menu/ForgotPassword/VerifyInfoButt");
            Wait(1);
            Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
            Assert.NotEqual(Color.white, Get<TMPro.TMP_InputField>("Menu/ForgotPassword/usernameInput").colors.normalColor);
            Assert.NotEqual(Color.white, Get<TMPro.TMP_InputField>("Menu/ForgotPassword/SecurityQ1").colors.normalColor);
            Assert.Equal(Color.white, Get<TMPro.TMP_InputField>("Menu/ForgotPassword/SecurityQ2").colors.normalColor);

            Menu.script.ChangeMenu(9);
            Do("type Menu/SetPassword/CenterFields/Pass1 = short", "type Menu/SetPassword/CenterFields/Pass2 = short", "click Menu/SetPassword/Set Password");
            // Matching passwords that do not meet the guidelines are refused before any request is
            // sent.
            Assert.Equal("Passwords does not match guidelines.", Text("Menu/TextMessage"));

            // A reset the server has not verified for this connection is refused.
            NetworkInfo.AttemptConnectToServer();
            // The connection is made directly, and RequestPasswordSet is called without a verified
            // recovery. The refusal and the later successful login with secret1 show that the
            // password did not change.
            Until(() => Network.isClient);
            UserNetworkController.script.RequestPasswordSet("annlee", "hijacked");
            AccountTests.Expect("Password reset could not be verified");
            Until(() => Network.peerType == NetworkPeerType.Disconnected && Shown("Menu/Login Panel"));
            AccountTests.LogIn("annlee", "secret1");
            AccountTests.Expect("Welcome, annlee.");
        }
    }
}
