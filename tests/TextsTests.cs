using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class TextsTests : GameTest
{
    // Job 35: GameDictionary.GetText fills '#' placeholders from the game's own dictionary.
    [Fact]
    public void GetTextFillsPlaceholdersFromTheGameDictionary()
    {
        LoadGameData();
        string template = GameDictionary.GetText("lvl_up_reward");
        Assert.Contains("#", template);

        string text = GameDictionary.GetText("lvl_up_reward", "5");

        Assert.Equal(template.Replace("#", "5"), text);
        Assert.Equal("No Var nothing_here", GameDictionary.GetText("nothing_here"));
    }
}

public class DeveloperLogTests : GameTest
{
    // Job 36: Dev.Log keeps a per-file switch in the "dev" preference (named after the script that
    // the engine called); a file switched off stays silent, also after a restart.
    [Fact]
    public void DevLogFiltersByFileAndSavesTheChoice()
    {
        Dev.devMode = true;
        GameInitalizer initalizer = Host.BuildBootScene("http://127.0.0.1:1/");
        initalizer.enabled = initalizer.master.enabled = false; // the boot scene, held before its start
        string seen = null;
        Application.LogCallback handler = (condition, trace, type) => { if (condition.StartsWith("<b>[")) seen = condition; };
        Application.logMessageReceived += handler;
        try
        {
            initalizer.Invoke("LoginViaKeychain", 0);
            StandIn.Step(0.1f);
            Assert.Equal("<b>[GAMEINITALIZER.CS]</b> try", seen);
            Dev.Data saved = JsonUtility.FromJson<Dev.Data>(PlayerPrefs.GetString("dev"));
            Assert.Equal("GAMEINITALIZER.CS", Assert.Single(saved.keys).name);

            saved.keys[0].show = false;
            PlayerPrefs.SetString("dev", JsonUtility.ToJson(saved));
            Dev.data = null;
            seen = null;
            initalizer.Invoke("LoginViaKeychain", 0);
            StandIn.Step(0.1f);
            Assert.Null(seen);
        }
        finally
        {
            Application.logMessageReceived -= handler;
        }
    }

    // With developer mode off and nothing listening yet (the Debugger not started), a log or an
    // error goes on quietly instead of throwing at its caller.
    [Fact]
    public void DevLogWithNoListenerDoesNotThrow()
    {
        Dev.devMode = false;
        Dev.Log("reef loaded");
        Dev.LogError("fish lost");
    }
}

public class WebPagesTests : GameSceneTest
{
    // Job 35: UIWikiDotViewController loads each page at the URL built from the game data's appConfig
    // ([userid] is the player's name; account pages carry the session id).
    [Fact]
    public void EachPageLoadsItsUrlFromAppConfig()
    {
        string s = Master.server.ssid;
        data.user_name = "Diver1";
        string[] urls = // in the order of UIWikiDotViewController.Pages
        {
            "web/setEmail.php?ssid=" + s, "wiki/activity/", "wiki/members/Diver1/messages/", "wiki/members/Diver1/friends/",
            "wiki/forum/", "wiki/support/", "web/changePassword.php?ssid=" + s, "wiki/members/Bob/messages/compose/?r=Bob",
            "web/changeUsername.php?ssid=" + s, "wiki/members/Bob", "wiki/addfriend.php?id=Bob", "web/bug.php", "web/contact.php",
            "web/settingsCredits.php", "wiki/news/", "web/help.php?user=Diver1", "web/news.php", "web/start.php",
        };
        foreach (UIWikiDotViewController.Pages page in Enum.GetValues(typeof(UIWikiDotViewController.Pages)))
        {
            UIWikiDotViewController.ShowWebWithID(page, "Bob");
            Assert.Equal(server.BaseAddress + urls[(int)page], UIWikiDotViewController.instance.uniweb.url);
        }
    }
}

// The Debugger of the boot scene, after the player's first start.
public class DebuggerTests : GameSceneTest
{
    Debugger debugger { get { return Debugger.instance; } }
    string logs { get { return Path.Combine(server.DataFolder, "logs"); } }

    // Job 36: the Debugger keeps the log in one text, newest first and a repeated line once; an
    // error is also reported to the server (debug.php) with that text.
    [Fact]
    public void DebuggerCapturesTheLogAndReportsAnError()
    {
        Debug.Log("fed the reef");
        Debug.Log("fed the reef");
        Debug.LogWarning("reef health low");
        Assert.StartsWith("[Warning]reef health low", debugger.lastMessage);
        Assert.Single(debugger.lastMessage.Split('\n'), l => l == "fed the reef");
        Assert.False(Directory.Exists(logs));

        Debug.LogError("fish lost");
        Assert.Contains("Auto\n[Error]fish lost", debugger.lastMessage);
        RunUntil(() => debugger.lastMessage.Contains("debug.php")); // the report's reply is logged
        string report = File.ReadAllText(Path.Combine(logs, "1.txt"));
        Assert.Contains("[Error]fish lost", report);
        Assert.Contains("[Warning]reef health low", report);
    }

    // With a player's data loaded, at most ten error reports are sent in a session.
    [Fact]
    public void AtMostTenErrorReportsASession()
    {
        for (int i = 1; i <= 12; i++) Debug.LogError("error " + i);
        RunUntil(() => Directory.Exists(logs) && Directory.GetFiles(logs).Length == 10);
        Thread.Sleep(200);
        StandIn.Step(0.1f);
        Assert.Equal(10, Directory.GetFiles(logs).Length);
    }
}
