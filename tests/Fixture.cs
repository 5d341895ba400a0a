using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The stand-in keeps Unity's global state (objects, time, prefs): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What every test starts from: a clean stand-in (no objects, time zero), a fresh data folder and
// the game data XML that the server stand-in ships, loaded with the game's own classes.
public class GameTest : IDisposable
{
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "telvotor-test-" + Guid.NewGuid().ToString("N"));

    public GameTest()
    {
        StandIn.Reset();
        NewProcess();
        Directory.CreateDirectory(dataFolder);
        Application.persistentDataPath = dataFolder;
        MasterData.filePath = dataFolder; // as MasterData.GetFilePath sets it on a device
        Master.data = new MasterData();
    }

    // The game's static state as a new process has it: every static field of its classes back to its
    // initial value.
    protected static void NewProcess()
    {
        foreach (Type type in typeof(Master).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, null);
            if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
        }
    }

    public static string ServerFile(string path)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", path);
    }

    // The game data as the server stand-in serves it, its domains pointing at baseAddress.
    protected GameData LoadGameData(string baseAddress = "http://127.0.0.1:1/")
    {
        string xml = File.ReadAllText(ServerFile("XML/AppDataAndroid2.xml")).Replace(GameServer.Server.BasePlaceholder, baseAddress);
        Master.data.gameData = XMLData.LoadFromText(xml, typeof(GameData)) as GameData;
        Master.data.gameData.dictionary.Load();
        return Master.data.gameData;
    }

    // The server stand-in, in-process on a free loopback port, with its own data folder.
    protected GameServer.Server server;

    protected GameServer.Server StartServer()
    {
        server = new GameServer.Server();
        server.Start(0, Path.Combine(dataFolder, "server"), ServerFile("")); // the shipped data: xunit runs a shadow copy
        return server;
    }

    // A start of the game on this data folder in a new process: the host's boot scene.
    protected GameInitalizer Boot()
    {
        StandIn.Reset();
        NewProcess();
        return Host.BuildBootScene(server.BaseAddress);
    }

    // Runs frames at 30 a second until the condition holds; HTTP replies arrive in real time.
    protected void RunUntil(Func<bool> condition, float seconds = 20f)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            StandIn.Step(1f / 30f);
            Thread.Sleep(1);
        }
    }

    // Runs a coroutine of the game on the Master until it ends (HTTP replies come in real time).
    protected void Run(IEnumerator routine)
    {
        bool done = false;
        Master.instance.StartCoroutine(Then(routine, () => done = true));
        RunUntil(() => done);
    }

    protected static IEnumerator Then(IEnumerator routine, Action after)
    {
        yield return routine;
        after();
    }

    public virtual void Dispose()
    {
        StandIn.Reset();
        if (server != null) server.Stop();
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }
}
