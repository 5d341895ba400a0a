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
        GameInitalizer initalizer = new GameObject("Master").AddComponent<GameInitalizer>();
        initalizer.enabled = false;
        string seen = null;
        Application.LogCallback handler = (condition, trace, type) => seen = condition;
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
}
