using System.Collections.Generic;
using System.Globalization;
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

    // An asset the CDN fails to send is not saved: no file is written and it stays not ready.
    [Fact]
    public void AFailedAssetDownloadIsNotMarkedReady()
    {
        Directory.CreateDirectory(Path.Combine(server.DataFolder, "XML"));
        File.WriteAllText(Path.Combine(server.DataFolder, "XML/Assets-android2.xml"),
            File.ReadAllText(ServerFile("XML/Assets-android2.xml")).Replace("icons/species_0_dirt.png", "icons/missing.png"));

        NewStart();
        RunUntil(() => Asked("GET /cdn/icons/species_1_dirt.png")); // the download after the failed one

        Assert.True(Asked("GET /cdn/icons/missing.png"));
        Assert.False(Master.data.assets.assetsList.Find(a => a.name == "species_0_dirt").ready);
        Assert.False(File.Exists(dataFolder + "/BundleAssets/icons/missing.png"));
    }

    // When the assets list cannot be fetched, nothing is saved in its place and the start does not
    // go on as if it had been.
    [Fact]
    public void AFailedAssetsListDownloadIsNotSaved()
    {
        server.Stop();
        string shipped = Path.Combine(dataFolder, "shipped"); // the game data XML alone
        Directory.CreateDirectory(Path.Combine(shipped, "XML"));
        File.Copy(ServerFile("XML/AppDataAndroid2.xml"), Path.Combine(shipped, "XML/AppDataAndroid2.xml"));
        server = new GameServer.Server();
        server.Start(0, Path.Combine(dataFolder, "server"), shipped);
        AndroidPlugin.shown = null;

        NewStart();
        RunUntil(() => AndroidPlugin.shown == "Error");

        Assert.False(File.Exists(dataFolder + MasterData.newAssetsDataFilePath));
        Assert.False(initalizer.xmlReady);
    }

    // While the required assets download, the loading bar moves towards their share downloaded.
    [Fact]
    public void LoadingBarFollowsTheRequiredDownloads()
    {
        float bar = 0;
        NewStart();
        RunUntil(() =>
        {
            if (Master.assetsUpdater != null && Master.assetsUpdater.requiredCount > 0) bar = Master.instance.loadingScreen.progress2;
            return initalizer.assetsReady;
        });

        Assert.True(bar > 0.1f, "bar " + bar);
    }

    // The scene asset not ready yet: the world is given the demo world once.
    [Fact]
    public void SceneNotReadyGivesTheDemoWorldOnce()
    {
        NewStart();
        RunToGame();
        Master.data.assets.assetsList.Find(a => a.name == "scene").ready = false;
        int calls = 0;

        Run(Master.assetsUpdater.LoadScenePrefab(0, asset => calls++));

        Assert.Equal(1, calls);
        Assert.True(GamePlay.world.demoScene);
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

        AndroidPlugin.shown = null;
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a device with a decimal comma
        try { Assert.True(initalizer.checkGameVersion()); }
        finally { CultureInfo.CurrentCulture = culture; }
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
