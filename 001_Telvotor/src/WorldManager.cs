/*
 * Builds and runs the reef scene. GenerateWorld first loads the world-part prefab and the plant
 * bundle, then GenerateWorldCapacity creates pivot transforms, spawns the viewed player's fish at
 * them, links breeding partners, shows plants and places the side limits. Start registers this
 * instance as GamePlay.world and subscribes to player health, level and reef-expansion events, and
 * OnDisable removes those same handlers. Reef health sets target fog and ambient colours, and
 * Update eases the render settings toward those targets every frame. In a demo scene, Update waits
 * for the "scene" asset and swaps in a freshly loaded world part.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static GameData;
using UnityEngine;
using Random = UnityEngine.Random;

public class WorldManager : MonoBehaviour
{
    public List<GameFish> fishes;
    public GamePlay gamePlay;
    public Shader fishShader;

    public Transform limitTop;
    public Transform limitBottom;
    public Transform limitleft;
    public Transform limitRight;
    public Transform limitFront;
    public Transform limitBack;

    public List<WorldPart> loadedWorldParts = new List<WorldPart>();
    public AnimationClip weedClip;
    public LayerMask obstacles;

    public GameObject ARWORLD;
    public Transform[] pivots;
    public Vector3 limits;

    public LayerMask fishMask;



    public UnityEngine.Object fishGenertaionPrefab;

    public Shader trans;
    public Shader eloo;

    public GameObject dust;

    public Color fogColor;
    public Color sickFogColor;
    public Color nightAmbient;
    public Color dayAmbient;
    public Color sickAmbient;
    public Color actalFogColor;
    public Color actalAmbientSkyColor;

    public List<GameObject> plants;

    /// <summary>
    /// Cached index of the "scene" asset in the assets list, -1 until Update first looks it up in a
    /// demo scene.
    /// </summary>
    private int assetID = -1;

    /// <summary>
    /// Only stores target colours; Update blends the live RenderSettings toward them. Night ambient
    /// applies from 21:00 to 02:59 local time. Color.Lerp clamps health to 0..1, so with health 0.5
    /// the fog sits halfway between sickFogColor and fogColor.
    /// </summary>
    private void UpdateWorldColor(float health)
    {
        int hours = DateTime.Now.Hour;
        Color actalDayColor = hours < 3 || hours >= 21 ? nightAmbient : dayAmbient;

        actalFogColor = Color.Lerp(sickFogColor, fogColor, health);
        actalAmbientSkyColor = Color.Lerp(sickAmbient, actalDayColor, health);
        // Dust particles appear only while health is below 0.3.
        if (health < 0.3)
        {
            dust.SetActive(true);
        }
        else
        {
            dust.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns count food items for one fish. Nothing happens if fish or food is null or count is 0 or
    /// less. Each item asks the fish AI for its own step, so every item gets its own target
    /// position.
    /// </summary>
    public void GenerateFood(GameFish fish, Food food, int count)
    {
        if (food != null && fish != null)
        {
            Dev.Log(fish.name + " " + food.name + " " + count);
            Dev.Log("okaa 1");
            for (int i = 0; i < count; i++)
            {
                Dev.Log("okaa 2");
                Step step = fish.AI.foodStep();
                Dev.Log("okaa 3");
                GameFood Gamefood = (Instantiate(GameResources.GamePlayResources.otherPrefab("GameFood"),
                    step.targetPosition, Quaternion.identity) as GameObject).GetComponent<GameFood>();
                Dev.Log("okaa 4");
                Gamefood.fish = fish;
                Dev.Log("okaa 5");
                Gamefood.step = step;
                Dev.Log("okaa 6");
                Gamefood.SetFood(food);
                Dev.Log("okaa 7");
                int spID = fish.data.speciesID;
                Dev.Log("okaa 7.5");
                // The species ID is used directly as an index into the game data's animals list.
                Animals animals = Master.data.gameData.animals[spID];
                Dev.Log("okaa 7.7");
                // The collider radius takes the species foodSize only when the spawned food has a
                // col reference.
                if (Gamefood != null && Gamefood.col != null)
                {
                    Dev.Log("okaa 7.9");
                    Gamefood.col.radius = animals.game.foodSize;
                }

                Dev.Log("okaa 8");
            }
        }
    }

    /// <summary>
    /// The most recently instantiated world part; ReloadDemo reads it before loading so it can
    /// destroy the previous one afterwards.
    /// </summary>
    private GameObject worldPart;

    void Data_OnLevelUpdated()
    {
        ShowPlants();
    }
    
    public GameObject effect;

    /// <summary>
    /// Scene prefab 0 arrives through a callback from the assets updater, and the plant bundle is
    /// loaded only if its asset is marked ready.
    /// </summary>
    public IEnumerator LoadNeededWorldParts()
    {
        Dev.Log("no world");
		
		yield return StartCoroutine(Master.assetsUpdater.LoadScenePrefab(0, asset =>
		{
		    Dev.Log("iuuuu");
		    if (asset != null && asset.prefab != null)
		    {
		        WorldPart part = (Instantiate(asset.prefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject).GetComponent<WorldPart>();

		        worldPart = part.gameObject;
		        MeshRenderer[] meshRenderers = part.gameObject.GetComponentsInChildren<MeshRenderer>();
		        foreach (MeshRenderer renderer in meshRenderers)
		        foreach (Material material in renderer.materials)
		        {
		            Dev.Log(material.shader.name + " set to Standard");
		            // Every material instance on every MeshRenderer is switched to the eloo shader
		            // with _Mode set to 1.
		            material.shader = eloo;
		            material.SetFloat("_Mode", 1);
		        }
	
		        Dev.Log(part.id);
		
		        try
		        {
		            Renderer[] renderers = part.gameObject.GetComponentsInChildren<Renderer>();
		
		            foreach (Renderer renderer in renderers)
		            {
		                // Shader names are collected before any reassignment, and each shared
		                // material then gets the shader that Shader.Find returns for its own name.
		                var mats = renderer.sharedMaterials;
	                   var names = new string[mats.Length];
	                   for (var i = 0; i < mats.Length; i++)
	                       names[i] = mats[i].shader.name;

	                   for (var i = 0; i < mats.Length; i++)
	                   {
	                       Dev.Log(names[i]);
	                       mats[i].shader = Shader.Find(names[i]);
	                   }
		            }
	
		            // Expects two plant groups, children 0 and 1 of the part's first child. Every
		            // direct child whose name starts with "SeaWeed" gets an Animation looping
		            // weedClip. If the hierarchy is shallower, GetChild throws and the catch skips
		            // the rest of this block, but the part is still parented and recorded.
		            Transform root = part.transform.GetChild(0).GetChild(0);
		            for (int i = 0; i < root.transform.childCount; i++)
		            {
		                Transform plantBase = root.GetChild(i);
		                if (plantBase.gameObject.name.StartsWith("SeaWeed", StringComparison.Ordinal))
		                {
		                    plantBase.gameObject.AddComponent<Animation>().clip = weedClip;
		                    plantBase.gameObject.GetComponent<Animation>().AddClip(weedClip, "weedClip");
		                    plantBase.gameObject.GetComponent<Animation>().Play("weedClip");
		                }
		            }
	
		            root = part.transform.GetChild(0).GetChild(1);
		            for (int i = 0; i < root.transform.childCount; i++)
		            {
		                Transform plantBase = root.GetChild(i);
		                if (plantBase.gameObject.name.StartsWith("SeaWeed", StringComparison.Ordinal))
		                {
		                    plantBase.gameObject.AddComponent<Animation>().clip = weedClip;
		                    plantBase.gameObject.GetComponent<Animation>().AddClip(weedClip, "weedClip");
		                    plantBase.gameObject.GetComponent<Animation>().Play("weedClip");
		                }
		            }
		        }
		        catch (Exception e)
		        {
		            Dev.Log("sfdf");
		        }
	
		        // The part is instantiated at the world origin and then placed 13 units up in this
		        // manager's local space at unit scale.
		        part.transform.SetParent(transform);
		        part.transform.localPosition = new Vector3(0, 13, 0);
		        part.transform.localScale = Vector3.one;
		        loadedWorldParts.Add(part);
		    }
		}));
        
        // The value from assetIDByName("plants") is used as an index into assetsList.
        AssetData plant = Master.data.assets.assetsList[Master.data.assets.assetIDByName("plants")];
        Dev.Log("planty?" +plant.path);
        
       
        if (plant.ready)
        {   
            Dev.Log("seems to be ready?");
            // The bundle file is read synchronously in full from MasterData.filePath/BundleAssets
            // and then decoded asynchronously from memory; loaded is set before the decode
            // finishes.
            AssetBundleCreateRequest bundleLoadRequest =
                AssetBundle.LoadFromMemoryAsync(System.IO.File.ReadAllBytes(MasterData.filePath + "/BundleAssets/" + 
                                                                plant.path));
            Dev.Log("loaded bitch");
            plant.loaded = true;
            yield return bundleLoadRequest;
		
            AssetBundle assetBundle = bundleLoadRequest.assetBundle;
            if (bundleLoadRequest.assetBundle != null)
	        
            { Dev.Log("planty");
                string[] assetNames = assetBundle.GetAllAssetNames();
                // Only the first asset name in the bundle is instantiated.
                GameObject part = (Instantiate(assetBundle.LoadAsset(assetNames[0]), new Vector3(0, 0, 0), Quaternion.identity) as GameObject);
                part.transform.SetParent(transform);
                MeshRenderer[] meshRenderers = part.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer renderer in meshRenderers)
                {
                    // Only the first material of each renderer gets the trans shader. Each
                    // renderer's object is added once to plants, so plant order follows
                    // GetComponentsInChildren order, and that order decides which plants
                    // ShowPlants enables first.
                    renderer.materials[0].shader = trans;
                    if (plants.IndexOf(renderer.gameObject) == -1)
                    {
                        plants.Add(renderer.gameObject);
                    }
                }
                ShowPlants();
            }
        }
    }




    /// <summary>
    /// Returns the position in fishes of the fish whose data id matches, or -1 when there is none.
    /// </summary>
    public int fishWorldIDByID(int searchFishID)
    {
        return fishes.FindIndex(x => x.data.id == searchFishID);
    }

    public GameFish gameFishByID(int id)
    {
        int worldID = fishWorldIDByID(id);
        if (worldID != -1)
        {
            return fishes[worldID];
        }
        Dev.LogError("Can't find a GameFish with id" + id);
        return null;
    }

    private float p = 0;

    #region MonoBehaviour

    void Start()
    {
        // SetLimits reaches the pivots through GamePlay.world, so this assignment must happen
        // before GenerateWorldCapacity runs.
        GamePlay.world = this;

        Master.instance.initalizer.LogLoadingStep("World");

        Master.player.data.health.OnUpdatedReefHealth += UpdateWorldColor;
        Master.player.data.OnLevelUpdated += Data_OnLevelUpdated;
        Master.player.OnReefExpand += ShowPlants;


        // Applies the current health once, because the event only fires on later changes.
        UpdateWorldColor(Master.player.data.health.reefHealth);

        if (Master.data.gameData.appConfig.light == 1)
        {
            effect.SetActive(true);
        }
    }

    /// <summary>
    /// When true, Update waits until the "scene" asset is ready and then reloads the world part
    /// once.
    /// </summary>
    public bool demoScene = false;
    private int generatedFish = 0;

    void Update()
    {
        // Lerping by deltaTime closes a fraction of the remaining gap each frame, about 1/60 at 60
        // fps, so colours ease in rather than jump.
        RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, actalFogColor, Time.deltaTime);
        RenderSettings.ambientSkyColor =
            Color.Lerp(RenderSettings.ambientSkyColor, actalAmbientSkyColor, Time.deltaTime);

        if (demoScene)
        {
            if (assetID == -1)
            {
                assetID = Master.data.assets.assetsList.FindIndex(x => x.name == "scene");
            }

            AssetData scene = Master.data.assets.assetsList[assetID];
            if (scene.ready)
            {
                StartCoroutine(ReloadDemo());
                // Cleared straight away so the reload coroutine starts only once.
                demoScene = false;
            }
        }
    }

    private IEnumerator ReloadDemo()
    {
        // The reference is captured first because the load callback overwrites worldPart; the old
        // part stays visible until the new one exists.
        GameObject last =worldPart.gameObject;
        
        yield return StartCoroutine(LoadNeededWorldParts());
        
        Destroy(last);
    }

    void OnDisable()
    {
        Master.player.data.health.OnUpdatedReefHealth -= UpdateWorldColor;
        Master.player.data.OnLevelUpdated -= Data_OnLevelUpdated;
        Master.player.OnReefExpand -= ShowPlants;
    }

    #endregion

    #region Fishes

    public IEnumerator GenerateWorld()
    {
        yield return StartCoroutine(LoadNeededWorldParts());

        GenerateWorldCapacity();
    }

    public void GenerateWorldCapacity()
    {
        // One empty GameObject is created per pivot position from game data. GenerateFish indexes
        // this array, so it must be filled before any fish is spawned.
        pivots = new Transform[Master.data.gameData.pivots.Length];
        for (int i = 0; i < Master.data.gameData.pivots.Length; i++)
        {
            {
                GameObject pivot = new GameObject();
                pivot.transform.position = Master.data.gameData.pivots[i];
                pivots[i] = pivot.transform;
            }
        }

        Master.instance.initalizer.LogLoadingStep("Scene");
		
        GenerateUserFishes();

        // The side limits come from the player's current reef expansion.
        SetLimits(Master.player.data.GetReefExpand().limits);
    }

    /// <summary>
    /// Moves the four side walls to ±limit on x and z around pivot 0; the top and bottom limits are
    /// left alone. Example: limit = 10 puts the left limit 10 units left of the pivot.
    /// </summary>
    void SetLimits(float limit)
    {
        Dev.Log("limit is" + limit);
        // The four walls are offset only on x and z from pivot 0.
        limitleft.position = GamePlay.world.pivots[0].transform.position + new Vector3(-limit, 0, 0);
        limitRight.position = GamePlay.world.pivots[0].transform.position + new Vector3(limit, 0, 0);
        limitBack.position = GamePlay.world.pivots[0].transform.position + new Vector3(0, 0, limit);
        limitFront.position = GamePlay.world.pivots[0].transform.position + new Vector3(0, 0, -limit);

        // x and z hold the half-extent; y is fixed at 20.
        limits = new Vector3(limit, 20, limit);
    }

    public void CheckUpdatedFishWhenLoading()
    {
    }

    /// <summary>
    /// Clears the cached prefab for the asset, then every fish built from that asset reloads its
    /// graphic from the new bytes on its own coroutine.
    /// </summary>
    public void FishSpeciesGraphicUpdated(int assetID, byte[] bytes)
    {
        Master.data.assets.assetsList[assetID].prefab=null;
        foreach (GameFish fish in fishes)
        {
            if (fish.assetId == assetID)
            {
                fish.StartCoroutine(fish.GraphicUpdated(bytes));
            }
        }
    }

    public void GenerateUserFishes()
    {
        // A mask of -1 turns on every layer for the main camera.
        Camera.main.cullingMask = -1;
        
				
        Debug.Log(Master.PlayerOnView().data.user_name);
        // Fish come from PlayerOnView(), while ShowPlants reads Master.player.
        foreach (UserData.FishData data in Master.PlayerOnView().data.fishes)
        {
            GenerateUserFish(data);
        }
		
        // Runs after every fish is spawned, because partner lookup searches the fishes list.
        SetUpUsersBreeding();
        ShowPlants();
    }

    public void ShowPlants()
    {
        // With actualReefExpandID 2, parts_per_level 5 and 14 plants, shownCount is min(10, 14) =
        // 10: plants 0–9 are enabled and 10–13 disabled. An expansion ID of 0 hides all of them.
        int shownCount = Mathf.Min((Master.player.data.actualReefExpandID) * Master.data.gameData.appConfig.parts_per_level,plants.Count);
        Debug.Log("plantow " + shownCount + " "+plants.Count);
        for (int i = 0; i < shownCount; i++)
        {
            plants[i].SetActive(true);
        }

        for (int i = shownCount; i < plants.Count; i++)
        {
            plants[i].SetActive(false);
        }
    }

    void SetUpUsersBreeding()
    {
        foreach (GameFish fish in fishes)
        {
            // Only the fish recorded as secondParentID gets a partner, set to the parentID fish;
            // if that fish is absent, gameFishByID logs an error and the partner becomes null.
            int breedingIndex =
                Master.PlayerOnView().data.breeding.FindIndex(x => x.secondParentID == fish.data.id);

            if (breedingIndex != -1)
            {
                fish.worldPartner = gameFishByID(Master.PlayerOnView().data.breeding[breedingIndex].parentID);
            }
        }
    }

    public void GenerateUserFish(UserData.FishData fish)
    {
        GameFish newOne = GenerateFish(fish.speciesID, fish);
        newOne.name = "Fish " + fish.id;
        // Restores the AI position saved in the fish data.
        newOne.AIposition = fish.lastPosition;


        // Cleared here; SetUpUsersBreeding assigns partners after all fish exist.
        newOne.worldPartner = null;
    }

    public GameFish GenerateFish(int speciesID, UserData.FishData fishData)
    {
        // Species data comes from MasterData.game here, while GenerateFood reads
        // Master.data.gameData. The fish and its worldPivot are both placed at the species' world
        // pivot.
        Animals animals = MasterData.game.animals[speciesID];
        GameObject fishGameObject = Instantiate(fishGenertaionPrefab,
            pivots[animals.game.worldPivotID].transform.position, Quaternion.identity) as GameObject;
        GameFish newOne = fishGameObject.GetComponent<GameFish>();
        newOne.data = fishData;
        (newOne.worldPivot).transform.position = pivots[animals.game.worldPivotID].transform.position;
        newOne.prefs = animals.game;

        fishes.Add(newOne);

        // The graphic loads asynchronously on this manager's coroutine, so the returned fish does
        // not have its prefab yet.
        StartCoroutine(newOne.LoadPrefab(animals.game.bundle));
        return newOne;
    }

    /// <summary>
    /// Disables both the fish component and its AI component.
    /// </summary>
    public void DisableFishes()
    {
        foreach (GameFish fish in fishes)
        {
            fish.enabled = false;
            fish.AI.enabled = false;
        }
    }

    #endregion
}
