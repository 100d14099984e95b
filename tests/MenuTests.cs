/*
 * Drives the newer Menu scene with TestGame's command strings and checks each page: the demo-code
 * gate, page switching, settings, the store cart and the tutorial images. Each test opens the
 * scene anew, jumps to a page with Menu.script.ChangeMenu, and reads results back through Menu's
 * static fields and the scene's components.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static TestGame;

public class MenuTests
{
    [Fact]
    public void WrongDemoCodeKeepsThePanelAndRefusesClicksBeneathIt()
    {
        // The demo panel opens over the login panel; after a bad code it must stay up and swallow
        // the Login click, so no server ping starts.
        Open("NewUI", demoPanel: true);
        Do("type Menu/DemoPanel/Demo Code = not the code", "click Menu/DemoPanel/Submit");
        Assert.Equal("Invalid demo code!", Text("Menu/TextMessage"));
        Assert.True(Shown("Menu/DemoPanel"));
        Do("click Menu/Login Panel/Login");
        Assert.True(Logged("refused: Menu/Login Panel/Login is covered by Menu/DemoPanel"));
        Assert.False(Logged("Pinging server"));
    }

    /// <summary>
    /// Names of the active entries of Menu.menuObjects, in list order; the page tests expect
    /// exactly one, so a page change must hide the page it left.
    /// </summary>
    static string[] ShownPages() { return Menu.menuObjects.Where(p => p.activeSelf).Select(p => p.name).ToArray(); }

    [Fact]
    public void PagesChangeOneAtATime()
    {
        Open("NewUI");
        Do("click Menu/Login Panel/Create Account");
        Assert.Equal(new[] { "AccountCreation" }, ShownPages());
        Do("click Menu/AccountCreation/Back");
        Assert.Equal(new[] { "Login Panel" }, ShownPages());
        // ChangeMenu(1) is how this test reaches the main menu panel, which each Back below must
        // return to.
        Menu.script.ChangeMenu(1);
        // Each entry is "button:page", split at the colon, because a button's label and its page's
        // name can differ, e.g. "Battle Online" opens "Battle Online!".
        foreach (var page in new[] { "Battle Online:Battle Online!", "Tabletop Mode:Tabletop Mode", "Account:Account Page", "Settings:Settings Page", "Store:Store Page", "Leaderboard:Leaderboard", "Tutorial:Tutorial" })
        {
            string[] p = page.Split(':');
            Do("click Menu/Main Menu Panel/" + p[0]);
            Assert.Equal(new[] { p[1] }, ShownPages());
            Do("click Menu/" + p[1] + "/Back");
            Assert.Equal(new[] { "Main Menu Panel" }, ShownPages());
        }
    }

    [Fact]
    public void SettingsSetVolumeMuteAndFullScreen()
    {
        Open("NewUI");
        Menu.script.ChangeMenu(5);
        // The slider value -20 reaches both the mixer's "volumeForMixer" parameter and
        // Menu.VolumeLevel unchanged; Sound and Full Screen are toggles, so the second pair of
        // clicks turns both off again.
        Do("slide Menu/Settings Page/Volume = -20", "click Menu/Settings Page/Sound", "click Menu/Settings Page/Full Screen");
        float volume;
        Assert.True(Get<Settings_Code>("Menu/Settings Page").mixer.GetFloat("volumeForMixer", out volume));
        Assert.Equal(-20f, volume);
        Assert.Equal(-20, Menu.VolumeLevel);
        Assert.True(Menu.Mute);
        Assert.True(Screen.fullScreen);
        Do("click Menu/Settings Page/Sound", "click Menu/Settings Page/Full Screen");
        Assert.False(Menu.Mute);
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void StoreTotalsOffersAndBuys()
    {
        Open("NewUI");
        Menu.script.ChangeMenu(6);
        Do("click Menu/Store Page/Buy");
        Assert.Equal("You have not selected an amount to buy.", Text("Menu/Message"));
        // Selected offers add up: 10+75+150 = 235 coins for 10+50+100 = 160 dollars.
        Do("click Menu/Store Page/10 Coins for $10", "click Menu/Store Page/75 Coins for $50", "click Menu/Store Page/150 Coins for $100");
        Assert.Equal("235", Get<UnityEngine.UI.InputField>("Menu/Store Page/Coins").text);
        Assert.Equal("160", Get<UnityEngine.UI.InputField>("Menu/Store Page/Dollars").text);
        // Clicking a selected offer again takes it out: 235-75+25 = 185 coins and 160-50+20 = 130
        // dollars.
        Do("click Menu/Store Page/75 Coins for $50", "click Menu/Store Page/25 Coins for $20");
        Assert.Equal("185", Get<UnityEngine.UI.InputField>("Menu/Store Page/Coins").text);
        Assert.Equal("130", Get<UnityEngine.UI.InputField>("Menu/Store Page/Dollars").text);
        Do("click Menu/Store Page/Buy");
        Assert.StartsWith("You will be taken to a secure PayPal account", Text("Menu/Message"));
        Assert.Equal("", Get<UnityEngine.UI.InputField>("Menu/Store Page/Coins").text);
        Assert.True(Shown("Menu/Main Menu Panel"));
        Assert.False(Shown("Menu/Store Page"));
        var message = Get<TMPro.TMP_Text>("Menu/Message");
        // The purchase message must still be enabled after 4.5 seconds and hidden by 5.5 seconds.
        Wait(4.5f);
        Assert.True(message.enabled);
        Wait(1f);
        Assert.False(message.enabled);
    }

    [Fact]
    public void TutorialStepsThroughItsImagesAndStopsAtTheEnds()
    {
        Open("NewUI");
        Menu.script.ChangeMenu(12);
        var image = Get<UnityEngine.UI.Image>("Menu/Tutorial");
        // Previous on the first image stays on Tutorial 1, and six Nexts stop at Tutorial 5.
        Do("click Menu/Tutorial/Previous");
        Assert.Equal("Tutorial 1", image.sprite.name);
        for (int i = 0; i < 6; i++) Do("click Menu/Tutorial/Next");
        Assert.Equal("Tutorial 5", image.sprite.name);
        Do("click Menu/Tutorial/Previous");
        Assert.Equal("Tutorial 4", image.sprite.name);
    }
}
