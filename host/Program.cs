// The start, doing Unity's part: builds the boot scene and each scene the game then asks for, runs the
// frame loop at 30 frames a second (the game's log goes to the console), lets the reef play, then
// quits and prints the player.
// `mono Host.exe <serverBaseAddress> <dataFolder> [seconds the reef plays]`
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static partial class Host
{
    static string api;

    // The boot scene as Unity loads it: the Debugger first, then
    // the Master object, with what the serializer would fill in: MasterData with GameData, AppConfig
    // and an empty assets list, AssetsUpdater's lists, leaderboardUsersID, the loading sound's source,
    // the login screen (UILogin and UIRemindPassword) hidden. api: the server stand-in, as GameInitalizer's bootstrap API
    // address and the Server's avatar service.
    public static GameInitalizer BuildBootScene(string api)
    {
        Host.api = api;
        StandIn.sceneBuilder = BuildScene;
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("Debugger").AddComponent<Debugger>().gameObject);
        GameInitalizer initalizer = StandIn.Build<GameInitalizer>("Master");
        initalizer.bootstrapApi = api;
        initalizer.loadingBackgroundSound.AddComponent<AudioSource>();
        initalizer.loginUI.SetActive(false);
        StandIn.Build<UILogin>("UILogin", initalizer.loginUI.transform, 2);
        StandIn.Build<UIRemindPassword>("UIRemindPassword", initalizer.loginUI.transform);
        Master master = initalizer.master;
        master.initalizer = initalizer;
        master.masterData = new MasterData { assets = new AssetsVersionData { assetsArray = new AssetData[0] } };
        master.leaderboardUsersID = new List<int>();
        GameObject go = initalizer.gameObject;
        go.AddComponent<Server>().avatarApi = api + "avatars/";
        go.AddComponent<XMLDownloader>();
        AssetsUpdater updater = go.AddComponent<AssetsUpdater>();
        updater.assetsToUpdate = new List<int>();
        updater.updatedWhenLoading = new List<int>();
        go.AddComponent<AdLauncher>();
        return initalizer;
    }

    // The scene the game asks for, by name or build index: 0 is the boot scene, 2 the reset's.
    static void BuildScene(string scene)
    {
        if (scene == "Game") BuildGameScene();
        else if (scene == "0") BuildBootScene(api);
        else if (scene == "2") new GameObject("Deleter").AddComponent<Deleter>();
    }

    // Frames at 30 a second in real time, until done or the time is up.
    static bool Run(Func<bool> done, float seconds)
    {
        for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(33))
        {
            if (DateTime.Now > end) return false;
            StandIn.Step(1f / 30f);
        }
        return true;
    }

    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: mono Host.exe <serverBaseAddress> <dataFolder> [seconds the reef plays]");
            return 1;
        }
        Application.persistentDataPath = args[1];
        BuildBootScene(args[0].TrimEnd('/') + "/");
        bool started = Run(() => GameMaster.gameStarted, 60);
        Console.WriteLine(started ? "== the game started" : "== time is up");
        if (started) Run(() => false, args.Length > 2 ? float.Parse(args[2]) : 5f);
        // Server.StreamUserData notes in bytess that its upload went out.
        FieldInfo sent = typeof(Server).GetField("bytess", BindingFlags.Instance | BindingFlags.NonPublic);
        sent.SetValue(Master.server, null);
        StandIn.Quit();
        Console.WriteLine(started && Run(() => sent.GetValue(Master.server) != null, 10) ? "== saved on quit" : "== nothing saved on quit");
        UserData p = Master.player.data;
        if (p != null)
            Console.WriteLine("== player " + p.user_id + " \"" + p.user_name + "\": level " + p.level + ", " + p.heartsCount + " hearts, " + p.pearlsCount
                + " pearls, " + p.fishes.Count + " fish (" + string.Join(", ", p.fishes.Select(f => f.name + ", species " + f.speciesID)) + ")");
        Console.WriteLine("== game started: " + GameMaster.gameStarted + ", gameReady: " + Master.gameReady + ", "
            + (GamePlay.world != null ? GamePlay.world.fishes.Count(f => f && f.hasGraphics) : 0) + " fish swim in the world");
        return started ? 0 : 2;
    }
}
