using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The Game scene the reef, reward and settings jobs run in: the boot scene's Master (started there
// and kept) with its AdLauncher, and its Server when a job calls the server stand-in; the reef's
// GameMaster and GamePlay; the Game UI with its HUD, the views the menus switch between, the
// message box, and the particle, waiting-box and sound prefabs; and a new player (two starter fish,
// 200 hearts, 10 pearls, level 1, the first spin free) with the ad reward GameMaster.GameReady sets.
public class GameSceneTest : GameTest
{
    protected readonly GameMaster game;
    protected readonly GamePlay play;
    protected readonly UIMasterGamePlay ui;
    protected readonly UIMessageBox box;
    protected UserData data { get { return Master.player.data; } }
    protected float frame = 0.1f; // the frame Run(seconds) steps by

    protected GameSceneTest(bool withServer = false)
    {
        LoadGameData(withServer ? StartServer().BaseAddress : "http://127.0.0.1:1/");
        Master.data.assets = (AssetsVersionData)XMLData.LoadFromText(File.ReadAllText(ServerFile("XML/Assets-android2.xml")), typeof(AssetsVersionData));
        Master.data.assets.ToList();
        // The clips GameResources.LoadMainResource finds in a full build (no sounds ship here).
        foreach (FieldInfo f in typeof(GameResources.SoundsResources).GetFields()) f.SetValue(null, new AudioClip());

        Master master = new GameObject("Master").AddComponent<Master>();
        master.enabled = false; // Master.Start is the boot (jobs 1-6): here the game has booted
        Master.instance = master;
        master.initalizer = master.gameObject.AddComponent<GameInitalizer>();
        master.initalizer.enabled = false;
        Master.server = withServer ? master.gameObject.AddComponent<Server>() : null;
        Master.snoopingMode = false;
        Master.player = new Player();
        Master.data.CreateNewUserWithDataValues();
        Master.player.AddEvents();
        AdLauncher.instance = master.gameObject.AddComponent<AdLauncher>();
        AdLauncher.instance.SetActualReward(); // as GameMaster.GameReady does
        NotificationsManager.inited = false;
        NotificationsManager.config = null;

        ui = StandIn.Build<UIMasterGamePlay>("GameUI", null, 2);
        UIParticle particle = StandIn.Prefab<UIParticle>("Prefabs/UIParticle");
        particle.transform.Find("elementRect").gameObject.AddComponent<Image>();
        ui.particles.heartsParticle = ui.particles.pearlsParticle = ui.particles.pearlsXP = particle.gameObject;
        StandIn.Prefab<UIWaitingBox>(UIMasterGamePlay.uiPrefabsPath + "UIWaitingBox").animationFrame = new Sprite[1];
        Audio.instance = StandIn.Build<Audio>("Audio", null, 2);
        Audio.instance.source = StandIn.Prefab<AudioSourceManager>("Prefabs/Sound").gameObject;

        game = new GameObject("GameMaster").AddComponent<GameMaster>();
        game.currency = ((GameMaster.GameCurrencies[])Enum.GetValues(typeof(GameMaster.GameCurrencies))).Select(c => new GameMaster.GameCurrency { currency = c }).ToArray();
        game.UI = ui;
        Master.game = game;
        play = new GameObject("GamePlay").AddComponent<GamePlay>();
        play.gameCore = game;
        GameMaster.gameplay = play;

        // The HUD and the views the menus switch between.
        UIGamePlayViewController.instance = View(StandIn.Build<UIGamePlayViewController>());
        UIGamePlayViewController.instance.enabled = false;
        UIGamePlayOther.instance = View(StandIn.Build<UIGamePlayOther>(null, null, 2));
        UIGamePlayOther.instance.enabled = false;
        UIFishesInSelectionViewController.instance = View(StandIn.Build<UIFishesInSelectionViewController>(null, null, 2));
        UIGameBreedingViewController.instance = View(StandIn.Build<UIGameBreedingViewController>(null, null, 2));
        box = UIMessageBox.instance = View(StandIn.Build<UIMessageBox>());
        foreach (FieldInfo f in typeof(UIMessageBox).GetFields().Where(f => typeof(UIMessageBox.MessageBoxPop).IsAssignableFrom(f.FieldType)))
            Blanks(f.GetValue(box), box.transform);
        box.bigLvlWindow.cellPrefab = box.smallLvlWindow.cellPrefab = StandIn.Build<UILvlUpCell>();
    }

    public override void Dispose()
    {
        GameMaster.goals.Dealloc();
        base.Dispose();
    }

    // A view as the Game UI holds it: its master is the UI.
    protected T View<T>(T view) where T : UIViewController
    {
        view.master = ui;
        if (!view.GetComponent<CanvasGroup>()) view.gameObject.AddComponent<CanvasGroup>();
        return view;
    }

    // The serialized UI a plain [Serializable] class holds, as blank objects.
    protected static void Blanks(object o, Transform parent)
    {
        foreach (FieldInfo f in o.GetType().GetFields().Where(f => f.GetValue(o) == null && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))))
        {
            GameObject blank = new GameObject(f.Name);
            blank.AddComponent<RectTransform>();
            blank.transform.SetParent(parent);
            f.SetValue(o, f.FieldType == typeof(GameObject) ? (object)blank : blank.GetComponent(f.FieldType) ?? blank.AddComponent(f.FieldType));
        }
    }

    // Build fills a reference to another scene script with a blank one; the scene wires it elsewhere
    // or sets it at run time: unset it.
    protected static T Unwire<T>(T c, string field) where T : Component
    {
        FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        UnityEngine.Object.DestroyImmediate(((Component)f.GetValue(c)).gameObject);
        f.SetValue(c, null);
        return c;
    }

    // Runs frames of the fixture's frame length for the given time.
    protected void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += frame) StandIn.Step(frame);
    }
}
