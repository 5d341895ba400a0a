// The Game scene as Unity loads it, and the prefabs of the reef that the game's scripts load by name
// or hold as references (the asset bundles' prefabs among them).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static partial class Host
{
    // The scene's objects in Unity's script execution order for this project: GamePlay registers
    // itself (GameMaster.gameplay) before the camera's views start, which read it.
    public static void BuildGameScene()
    {
        if (!Resources.Load("Prefabs/Step"))
        {
            BuildReefPrefabs();
            BuildGameUIPrefab();
            BuildScreenPrefabs();
        }
        GameMaster game = StandIn.Build<GameMaster>("GameMaster", null, 1, g =>
        {
            g.master = Master.instance;
            g.currency = ((GameMaster.GameCurrencies[])Enum.GetValues(typeof(GameMaster.GameCurrencies))).Select(c => new GameMaster.GameCurrency { currency = c }).ToArray();
        });
        StandIn.Build<InputData>("InputData");
        new GameObject("Unimgpicker").AddComponent<Telvotor.Unimgpicker>();
        StandIn.Build<Audio>("Audio", null, 2, a => a.source = Resources.Load("Prefabs/Sound"));

        GamePlay play = StandIn.Build<GamePlay>("GamePlay", null, 0, p =>
        {
            p.gameCore = game;
            p.stepObject = Resources.Load("Prefabs/Step");
            p.particles = new GamePlay.Particles { riseHeartsEfect = Effect("RiseHearts"), dropHeartsEfect = Effect("DropHearts"), risePearlsEfect = Effect("RisePearls"), dropPearlsEfect = Effect("DropPearls"), speedUpEffect = Effect("SpeedUp") };
        });
        WorldCamera camera = play.gameCamera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<WorldCamera>();
        camera.camera = camera.gameObject.AddComponent<Camera>();
        camera.gameObject.AddComponent<BloomOptimized>();
        camera.gameObject.AddComponent<GlobalFog>();
        camera.moveEffect = camera.gameObject.AddComponent<MoveEffect>();
        camera.cameraCollider = Resources.Load<CameraCollider>("Prefabs/CameraCollider");
        camera.cameraObjectNormal = new GameObject("Normal");
        camera.cameraObjectVR = new GameObject("VR");
        camera.cameraObjectVR.SetActive(false);
        GameObject ar = new GameObject("AR");
        ar.SetActive(false);
        typeof(WorldCamera).GetField("argcamera", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(camera, ar);
        typeof(WorldCamera).GetField("blurs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(camera, new BlurOptimized[0]);
        camera.freeCamera = camera.gameObject.AddComponent<FreeCamera>();
        camera.orbitCamera = camera.gameObject.AddComponent<OrbitCamera>();
        camera.followCamera = camera.gameObject.AddComponent<FollowCamera>();
        camera.freeCamera.cameraSpeed = camera.orbitCamera.cameraSpeed = camera.followCamera.cameraSpeed = 5;
        camera.freeCamera.cameraAngleSpeed = camera.orbitCamera.cameraAngleSpeed = camera.followCamera.cameraAngleSpeed = 5;

        StandIn.Build<WorldManager>("World", null, 1, w =>
        {
            w.gamePlay = play;
            w.pivots = new[] { new GameObject("Pivot").transform };
            w.fishGenertaionPrefab = Resources.Load("Prefabs/FishGeneration");
        });
    }

    // The reef's prefabs: the step a fish swims to, the food, the camera's target, the effects, the
    // clam, the sound source, the fish every species' model is loaded into, and the bundles' prefabs.
    static void BuildReefPrefabs()
    {
        Unwire(StandIn.Prefab<Step>("Prefabs/Step"), "fishAI");
        GameFood food = Unwire(Unwire(StandIn.Prefab<GameFood>("Prefabs/GameFood"), "fish"), "col");
        food.col = food.gameObject.AddComponent<SphereCollider>();
        food.gameObject.layer = 15;
        StandIn.Prefab<CameraCollider>("Prefabs/CameraCollider");
        StandIn.Prefab<SecrectClam>("Prefabs/NewSecrectClam").animator.enabled = false; // opens when collected
        StandIn.Prefab<AudioSourceManager>("Prefabs/Sound");
        foreach (string effect in new[] { "RiseHearts", "DropHearts", "RisePearls", "DropPearls", "SpeedUp" })
            StandIn.Prefab<ParticleSystem>("Prefabs/" + effect);

        GameFish fish = Unwire(StandIn.Prefab<GameFish>("Prefabs/FishGeneration"), "worldPartner");
        fish.AI.fishMaster = fish;
        fish.AI.characterPivot = fish.pivot;
        fish.AI.motor = fish.AI.gameObject.AddComponent<CharacterController>();

        // The scene bundle: a world part with its two plant groups.
        WorldPart part = StandIn.Prefab<WorldPart>("AssetBundles/scene");
        Transform ground = new GameObject("Ground").transform;
        ground.SetParent(part.transform, false);
        foreach (string group in new[] { "Front", "Back" })
        {
            Transform plants = new GameObject(group).transform;
            plants.SetParent(ground, false);
            new GameObject("SeaWeed").transform.SetParent(plants, false);
        }
        // The plants bundle: the plants that show as the reef grows.
        GameObject plantsPrefab = StandIn.Prefab<Transform>("AssetBundles/plants").gameObject;
        for (int i = 0; i < 6; i++)
            new GameObject("Plant" + i).AddComponent<MeshRenderer>().transform.SetParent(plantsPrefab.transform, false);
        // The species' bundles: a model, a GameFish whose AI swims with a character controller.
        foreach (Animals species in Master.data.gameData.animals)
        {
            GameFish model = Unwire(StandIn.Prefab<GameFish>("AssetBundles/" + species.game.bundle), "worldPartner");
            model.AI.motor = model.AI.gameObject.AddComponent<CharacterController>();
            new GameObject("Mesh").AddComponent<SkinnedMeshRenderer>().transform.SetParent(model.AI.transform, false);
        }
    }

    static UnityEngine.Object Effect(string name)
    {
        return Resources.Load("Prefabs/" + name);
    }

    // Build fills a reference to another scene script, or to what the game sets at run time, with a
    // blank one; the scene holds none: unset it.
    public static T Unwire<T>(T c, string field) where T : Component
    {
        FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object blank = f.GetValue(c);
        UnityEngine.Object.DestroyImmediate(blank as GameObject ?? ((Component)blank).gameObject);
        f.SetValue(c, null);
        return c;
    }
}
