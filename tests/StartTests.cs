using System.Collections.Generic;
using System.IO;
using System.Linq;
using FantomLib;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// The start (jobs 1-6): the host's boot scene, run against the server stand-in in-process.
public class StartTests : GameTest
{
    GameInitalizer initalizer;
    readonly List<string> requests = new List<string>();

    public StartTests()
    {
        StartServer().Log = line => { lock (requests) requests.Add(line); };
    }

    // A start, the requests of this start noted.
    void NewStart()
    {
        lock (requests) requests.Clear();
        initalizer = Boot();
    }

    void RunToGame() { RunUntil(() => GameMaster.gameStarted); }

    bool Asked(string request) { lock (requests) return requests.Any(line => line.Contains(request)); }

    // The player's upload as the server keeps it (read after its request was answered).
    UserData Uploaded(int id)
    {
        string file = Path.Combine(server.DataFolder, "users", id + ".json");
        return JsonUtility.FromJson<UserData>(JsonConvert.DeserializeObject<GameServer.UserRecord>(File.ReadAllText(file)).gamedata);
    }

    // Runs the action, then frames until the upload of the save it makes was answered.
    void Saving(System.Action action)
    {
        lock (requests) requests.Clear();
        action();
        RunUntil(() => Asked("data=sent&actions=" + Player.Data.actionsCount + " "));
    }

    string StarterSpecies(UserData data) { return string.Join(",", data.fishes.Select(f => f.speciesID)); }

    public override void Dispose()
    {
        Application.version = "1.6";
        base.Dispose();
    }

    // Job 1: the first start downloads the game data and assets, passes the version check, makes a
    // new account with the game data's starter fish, hearts and pearls, uploads it, logs in, loads
    // the Game scene and starts the game, the starter fish in the world.
    [Fact]
    public void FirstStartMakesUploadsAndLogsInANewAccount()
    {
        NewStart();
        RunToGame();
        RunUntil(() => Asked("data=sent"));
        Assert.True(Master.gameReady);
        Assert.Equal(Player.Data.fishes.Select(f => f.id), GamePlay.world.fishes.Select(f => f.data.id));

        AppConfig config = MasterData.appConfig;
        Assert.True(Asked("POST /loaduser.php?device=" + SystemInfo.deviceUniqueIdentifier + "&p=0"));
        Assert.True(Master.data.assets.assetsList.Where(a => a.required).All(a => a.ready));
        Assert.True(initalizer.userReady);
        Assert.Equal(config.start_vc_hearts, Player.Data.heartsCount);
        Assert.Equal(config.start_vc_pearls, Player.Data.pearlsCount);
        Assert.Equal(config.start_animals, StarterSpecies(Player.Data));
        Assert.Equal(config.start_animals, StarterSpecies(Uploaded(Player.Data.user_id)));
    }

    // Job 2: the second start logs in with the saved session (no new account) and takes the
    // server's data over an older local save.
    [Fact]
    public void SecondStartLogsInWithTheSavedSession()
    {
        NewStart();
        RunToGame();
        RunUntil(() => Asked("data=sent"));
        int id = Player.Data.user_id;
        Player.Data.heartsCount = 0;
        Player.Data.actionsCount = 0;
        Master.player.SaveInGame();

        NewStart();
        RunToGame();

        Assert.True(Asked("POST /user.php?ssid=" + ZPlayerPrefs.GetString("ssid") + "&actions=1 "));
        Assert.False(Asked("loaduser.php"));
        Assert.Equal(id, Player.Data.user_id);
        Assert.Equal(MasterData.appConfig.start_vc_hearts, Player.Data.heartsCount);
    }

    // Job 3: once the game is loaded, pausing and quitting each upload the save (user.php). Pausing
    // closes the web page screen first (a new player's start page).
    [Fact]
    public void PauseAndQuitUploadTheSave()
    {
        NewStart();
        RunToGame();
        Assert.True(UIWikiDotViewController.isShown);
        int id = Player.Data.user_id;

        Player.Data.heartsCount = 150;
        Saving(() => StandIn.Pause(true));
        Assert.Equal(150, Uploaded(id).heartsCount);
        Assert.False(UIWikiDotViewController.isShown);

        Player.Data.pearlsCount = 3;
        Saving(StandIn.Quit);
        Assert.Equal(3, Uploaded(id).pearlsCount);
    }

    // Job 4: an asset saved at an older version than the served one is downloaded again and its new
    // version saved; current ones are not downloaded; then all needed assets are ready.
    [Fact]
    public void AssetUpdateDownloadsOnlyOutdatedAssets()
    {
        var saved = (AssetsVersionData)XMLData.LoadFromText(File.ReadAllText(ServerFile("XML/Assets-android2.xml")), typeof(AssetsVersionData));
        Assert.Equal("scene", saved.assetsArray[0].name);
        saved.assetsArray[0].version = 0;
        Directory.CreateDirectory(dataFolder + "/XML");
        saved.Save(dataFolder + MasterData.assetsDataFilePath, typeof(AssetsVersionData));

        NewStart();
        RunUntil(() => initalizer.assetsReady);

        Assert.True(Asked("GET /cdn/bundles/scene.bundle"));
        Assert.False(Asked("GET /cdn/bundles/plants.bundle"));
        Assert.True(File.Exists(dataFolder + "/BundleAssets/bundles/scene.bundle"));
        saved = (AssetsVersionData)XMLData.LoadFromFile(dataFolder + MasterData.assetsDataFilePath, typeof(AssetsVersionData));
        Assert.Equal(1, saved.assetsArray[0].version);
    }

    // Job 5: a build older than min_version stops at the version check with an update alert and
    // never logs in; one at or below notify_version is asked to update and goes on.
    [Fact]
    public void VersionGateBlocksOldBuildsAndAsksOnNotifyVersion()
    {
        Application.version = "0.9";
        NewStart();
        RunUntil(() => initalizer.xmlReady);
        float later = Time.time + 1f;
        RunUntil(() => Time.time > later);

        Assert.Equal("Please Update!", AndroidPlugin.shown);
        Assert.False(Asked("user.php"));

        Application.version = "1.6";
        MasterData.appConfig.notify_version = 2;
        Assert.True(initalizer.checkGameVersion());
        Assert.Equal("Please Update", AndroidPlugin.shown);
    }

    // Job 6: after a reset (local data wiped, "logedOUT" set) the start stops at the login screen;
    // its new game button makes a new account for this already known device (p=1) and starts it.
    [Fact]
    public void NewGameFromTheLoginScreenMakesANewAccount()
    {
        NewStart();
        RunUntil(() => initalizer.userReady);
        int first = Player.Data.user_id;
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("logedOUT", 1);

        NewStart();
        RunUntil(() => initalizer.loginUI.activeSelf);
        Assert.False(Asked("loaduser.php"));

        UILogin.instance.ShowWelcomeScreen();
        RunToGame();

        Assert.True(Asked("POST /loaduser.php?device=" + SystemInfo.deviceUniqueIdentifier + "&p=1"));
        Assert.NotEqual(first, Player.Data.user_id);
        Assert.Equal(MasterData.appConfig.start_animals, StarterSpecies(Player.Data));
    }
}
