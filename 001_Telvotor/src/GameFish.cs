/*
 * Manages one player fish in the aquarium scene by pairing its saved data with a GameObject whose
 * AI child holds the visible model, movement and animation. LoadPrefab finds the species asset
 * bundle, then loads it from disk or streaming assets, or waits while another fish finishes
 * loading it. It hands the prefab to LoadGraphic, which swaps the placeholder AI for the model's
 * AI and starts it. UpdateSize sets a target scale from age, and Update eases the model toward
 * that scale each frame; selling shrinks the model to nothing and destroys the object. Breeding
 * goes from breedingPartners, which picks compatible fish, to StartBreedingFish, which makes this
 * fish pregnant, spends hearts and steers it toward its partner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static GameResources;
using UnityEngine;
using UnityEngine.AI;

public class GameFish : MonoBehaviour
{
    /// <summary>
    /// Saved state of this fish; worldID, breeding, growth and the dirt overlay all read it, so it
    /// must be set before Update or UpdateSize run.
    /// </summary>
    public UserData.FishData data;
    /// <summary>
    /// Set on the partner by StartBreedingFish so the partner can reach the fish that started
    /// breeding with it.
    /// </summary>
    public GameFish worldPartner;
    /// <summary>
    /// Child object holding the model; LoadGraphic replaces it, and its scale, not this object's,
    /// is what grows and shrinks.
    /// </summary>
    public GameFishAI AI;

    public Transform worldPivot;
    public Transform pivot;
    bool modelLoaded;

    [HideInInspector]
    public Animals.GameDetails prefs;

    public Animator animator;
    public Transform cameraPivot;
    public Vector3 cameraPosition;

    public Vector3 targetSize;

    public int generatedHearts;

    public float timeToNextHeart;


    /// <summary>
    /// Set by LoadPrefab when it finishes without a prefab to show.
    /// </summary>
    public bool waiting;


    public int worldID
    {
        get
        {
            return GamePlay.world.fishWorldIDByID(data.id);
        }
    }

    public Vector3 AIposition;

    public Vector3 scale;


    /// <summary>
    /// A point ahead of the AI along its facing; headDistance 0.5 at the origin facing +z gives (0,
    /// 0, 0.5).
    /// </summary>
    public Vector3 HeadPosition()
    {
        return AI.transform.position + AI.transform.forward * Master.data.gameData.animals[data.speciesID].game.headDistance;
    }

    public Animals.GameDetails SpeciesGameDetails
    {
        get
        {
            Debug.Log("Szukam " + data.speciesID);

            var species = Master.data.gameData.animals[data.speciesID];

            if (species == null)
            {
                Debug.LogError("Problems with finding id" + data.speciesID);
            }

            return species.game;

        }
    }

    /// <summary>
    /// Persists between calls, so earlier entries keep the breeding data and GameFish they were
    /// built with.
    /// </summary>
    public List<BreedPartner> partners = new List<BreedPartner>();

    public int assetId = -1;


    [Serializable]
    public class BreedPartner
    {
        private int id;
        public UserData.FishData fishData;
        public GameFish gameFish;
        public BreedingSpecial breedingData;

        public BreedPartner(UserData.FishData fishData, BreedingSpecial breedingData)
        {
            this.fishData = fishData;
            // Looked up once here, so the partner holds the scene object that existed when it was
            // built.
            this.gameFish = GamePlay.world.gameFishByID(fishData.id);
            this.breedingData = breedingData;
        }
    }

    [Serializable]
    public class BundleData
    {
        [SerializeField]
        CapsuleCollider collider;

        [SerializeField]
        SkinnedMeshRenderer skin;

        [SerializeField]
        Avatar avatar;

        [SerializeField]
        AnimationClip[] animations;

        public BundleData()
        {

        }
        public SkinnedMeshRenderer skinn()
        {
            return skin;
        }


    }

    public BundleData bundle;




    /// <summary>
    /// Resolves the asset entry by name and shares its prefab among all fish that use the same
    /// bundle, so each bundle is read once.
    /// </summary>
    public IEnumerator LoadPrefab(string prefabName)
    {
        assetId = Master.data.assets.assetIDByName(prefabName);

        if (assetId != -1)
        {
            var asset = Master.data.assets.assetsList[assetId];

            if (asset.ready && asset.prefab == null && !asset.loaded && !asset.downloading)
            {
                AssetBundleCreateRequest assetLoadRequest = AssetBundle.LoadFromMemoryAsync(File.ReadAllBytes(MasterData.filePath + "/BundleAssets/" + asset.path));
                // Marked before the first yield, so another fish asking for this asset during the
                // async load takes the waiting branch instead of loading it again.
                asset.loaded = true;
                yield return assetLoadRequest;
                AssetBundle bundle = assetLoadRequest.assetBundle;


                if (assetLoadRequest.assetBundle != null)
                {
                    string[] names = bundle.GetAllAssetNames();
                    // Only the first asset in the bundle becomes the prefab.
                    Master.data.assets.assetsList[assetId].prefab = bundle.LoadAsset(names[0]);
                }
            }
            else if (asset.prefab == null && asset.loaded)
            {
                // Another fish is already loading this bundle, so this one polls until the prefab
                // appears.
                yield return StartCoroutine(WaitForAsset());
            }
            else
            {
                if (asset.local)
                {

                    // Only the last path segment is used, as the file name under streaming assets.
                    string[] ar = asset.path.Split(new char[] { '/' });

                    if (asset.prefab == null)
                    {
                        AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, ar[ar.Length - 1]));

                        if (bundle != null)
                        {
                            string[] names = bundle.GetAllAssetNames();
                            Master.data.assets.assetsList[assetId].prefab = bundle.LoadAsset(names[0]);
                            // LoadGraphic also runs in the final check below, but that second call
                            // does nothing because hasGraphics is already set.
                            LoadGraphic(Master.data.assets.assetsList[assetId].prefab);
                        }
                    }
                    else
                    {
                        LoadGraphic(Master.data.assets.assetsList[assetId].prefab);
                    }
                }
            }

            // All three branches reach this check; an asset that is neither ready nor local leaves
            // the prefab null and the fish waiting.
            if (asset.prefab != null)
            {
                LoadGraphic(Master.data.assets.assetsList[assetId].prefab);
            }
            else
            {
                waiting = true;
            }
        }
        else
        {
            Master.LogError("Asset Bundle Error for bundle:" + SpeciesGameDetails.bundle);
        }
    }



    /// <summary>
    /// For inputs up to 1 the result is at most 0.6, so a fish with happiness 0 gets a dirt alpha
    /// of 0.6.
    /// </summary>
    float clamp(float value)
    {
        return (value) * 0.6f;
    }

    void FishData_OnHappinessUpdated()
    {
        if (dirt != null)
        {
            float clampVal = data.happiness * 100f > Master.data.gameData.appConfig.unhappy_sick_start ? 
                data.happiness : 1f;

            // Dirt opacity rises as happiness falls: happiness 0.25 gives 1 - 0.25 = 0.75, scaled
            // to an alpha of 0.45.
            dirt.color = new Color(1f, 1f, 1f, clamp(1f- data.happiness));
        }
    }

    /// <summary>
    /// Checks every 0.1 seconds and starts a nested coroutine for each further check; it finishes
    /// only once the shared entry has a prefab.
    /// </summary>
    public IEnumerator WaitForAsset()
    {
        yield return new WaitForSeconds(0.1f);

        if (Master.data.assets.assetsList[assetId].prefab == null)
        {
            yield return StartCoroutine(WaitForAsset());
        }
    }

    /// <summary>
    /// Builds the prefab from the bundle bytes passed in, unless the shared entry already has one,
    /// then shows it.
    /// </summary>
    public IEnumerator GraphicUpdated(byte[] bytes)
    {
        var asset = Master.data.assets.assetsList[assetId];

        if (asset.prefab == null)
        {
            AssetBundleCreateRequest assetLoadRequest = AssetBundle.LoadFromMemoryAsync(bytes);
            yield return assetLoadRequest;
            AssetBundle bundle = assetLoadRequest.assetBundle;


            if (assetLoadRequest.assetBundle != null)
            {
                string[] names = bundle.GetAllAssetNames();
                Master.data.assets.assetsList[assetId].prefab = bundle.LoadAsset(names[0]);
            }
        }

        LoadGraphic(Master.data.assets.assetsList[assetId].prefab);
    }


    Material dirt;
    public void SetMask()
    {
        var list = AI.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (var item in list)
        {
            var lista = item.materials.ToList();

            // Each renderer gets its own new material, and the dirt field keeps the last one made,
            // which is the one the happiness handler tints.
            dirt = new Material(Shader.Find("Transparent/Diffuse"));

            dirt.CopyPropertiesFromMaterial(GamePlayResources.skinMaterial);

            // Without a mask bundle name or a found texture, the layer keeps only the properties
            // copied from the skin material.
            if (data.speciesData.game.dirt_mask_bundle != string.Empty)
            {
                var tx = UIResources.dirtTexture(data.speciesData.game.dirt_mask_bundle);

                if (tx != null)
                {
                    dirt.mainTexture = tx;
                    dirt.mainTextureScale = Vector2.one;
                }

            }

            lista.Add(dirt);

            // Renderer.materials returns a copy, so the extended list must be assigned back for
            // the extra layer to appear.
            item.materials = lista.ToArray();
        }

        // OnDestroy removes this subscription; the direct call sets the opacity for the current
        // happiness without waiting for a change.
        data.OnHappinessUpdated += FishData_OnHappinessUpdated;
        FishData_OnHappinessUpdated();
    }

    public bool hasGraphics = false;

    /// <summary>
    /// The body runs once per fish; hasGraphics is set even when the prefab root has no GameFish,
    /// so later calls do nothing.
    /// </summary>
    public void LoadGraphic(UnityEngine.Object graphicPrefab)
    {
        if (!hasGraphics)
        {

            Destroy(AI.gameObject);
            GameFish fish = (Instantiate(graphicPrefab, transform.position, Quaternion.identity) as GameObject).GetComponent<GameFish>();

            if (fish != null)
            {
                transform.localScale = Vector3.one;

                fish.transform.localScale = Vector3.zero;

                Vector3 posA = data.lastPosition;


                // The model's AI is reparented before the instance root is destroyed below, so it
                // survives that Destroy.
                fish.AI.gameObject.transform.SetParent(gameObject.transform);
                fish.AI.transform.localPosition = Vector3.zero;
                // Starting at zero scale lets Update grow the model smoothly to the target that
                // UpdateSize sets.
                fish.AI.transform.localScale = Vector3.zero;


                AI = fish.AI;
                this.cameraPivot = fish.cameraPivot;
                this.cameraPosition = fish.cameraPosition;
                this.animator = fish.animator;

              

                AI.fishMaster = this;

                AI.characterPivot = this.pivot;

                Destroy(fish.gameObject);
                modelLoaded = true;

                AI.transform.localScale = Vector3.zero;

                targetSize = Vector3.zero;
           


                UpdateSize();

       

                // Bottom dwellers move by NavMesh: they get a NavMeshAgent and lose their motor.
                if (prefs.behavior == Animals.GameDetails.AIbehaviors.bottom)
                {
                    AI.navAgent = AI.gameObject.AddComponent<NavMeshAgent>();

                    AI.navAgent.baseOffset = -0.01f;

                    AI.navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
                    AI.navAgent.autoRepath = false;
                    Destroy(AI.motor);
                }

                if (!Master.loadingGame)
                {
                    Master.ProgressSnoopLoading(gameObject.name);
                }

                // AI starts only after its master, pivot and movement components are in place;
                // SetMask then needs the model's renderers under AI.
                AI.StartAI();
                SetMask();
            }

            hasGraphics = true;
        }


    }

    public static event FishBreeded OnFishBreeded;

    /// <summary>
    /// This collects every other player fish that can breed and is not already listed, keeping only
    /// pairs whose reproduce data has a price other than -1. The partners list accumulates across
    /// calls, less the fish that were sold or can no longer breed, and is returned as a copy.
    /// </summary>
    public BreedPartner[] breedingPartners()
    {
        partners.RemoveAll(listed => !Player.Data.fishes.Contains(listed.fishData) || !listed.fishData.canBreed());

        foreach (var fish in Player.Data.fishes)
        {
            bool canSkip = false;

            // Fish already listed are skipped, so each partner appears once.
            foreach (var partner in partners)
            {
                if (partner.fishData.id == fish.id)
                {
                    canSkip = true;
                }
            }



            if (fish.id != data.id && fish.canBreed() && !canSkip)
            {
                BreedingSpecial breedingData = MasterData.game.getReproduceData(data.speciesID, fish.speciesID);

                // A price of -1 marks a species pair that cannot breed.
                if (breedingData.price != -1)
                {
                    BreedPartner partner = new BreedPartner(fish, breedingData);
                    partners.Add(partner);
                }
            }
        }


        return partners.ToArray();
    }

   public BreedPartner partner;

    public bool breeding = false;

   
    void Update()
    {
        if (data.isPregnant)
        {
            Master.game.CollectHeartsFromFish(data);
        }

        if (!disapear)
        {
            if (AI != null)
            {
                // Easing by 10 × deltaTime closes a fixed share of the gap each frame, about a
                // sixth at 60 frames per second.
                AI.transform.localScale = Vector3.Lerp(AI.transform.localScale, targetSize, 10f * Time.deltaTime);
            }
        }
        else
        {
           AI.transform.localScale = Vector3.Lerp(AI.transform.localScale, Vector3.zero, 10f * Time.deltaTime);

            // When the model is below 0.05 on x, the whole fish object is destroyed, which also
            // runs OnDestroy.
            if (AI.transform.localScale.x < 0.05f)
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void ResetPivot()
    {
        // Shifts the pivot along x by five times the gap between the maximum scale and this
        // object's scale; with a maximum of 1.4 and the scale of one that LoadGraphic sets, the
        // shift is 2.
        this.cameraPivot.transform.localPosition = cameraPosition + new Vector3((prefs.scale.maximum - transform.localScale.x) * 5f, 0f, 0f);
    }

    public void SetSize()
    {
        // Jumps straight to the target and skips the easing in Update.
        AI.transform.localScale = targetSize;
    }

    public float precentage;

    public void StartBreedingFish(BreedPartner partner)
    {
        Dev.Log("Starting breeding");

        Dev.Log(partner);

        if (partner == null)
        {
            Dev.Log("Partner is null");
            return;
        }

        // Breeding starts only when neither fish is pregnant and the reef has room; otherwise
        // nothing changes.
        if (!data.isPregnant && !partner.fishData.isPregnant && Master.player.hasReefCapacity())
        {
            partner.fishData.UpdateBreedDate();

            // Only this fish becomes pregnant; the partner only gets its breed date updated.
            data.GetPregnant(partner.breedingData.childSpecies, partner.breedingData.chance, partner.fishData);

            // The global breeding bonus goes to both fish, and each species-targeted bonus goes
            // only to the fish of that species.
            var increase = GameData.HappinnesIncreases.GetGlobalByEvent(GameData.HappinnesIncreases.Event_Type.Event_Breeding);

            if (increase != null)
            {
                partner.fishData.happiness += increase.happiness;
                data.happiness += increase.happiness;
            }

            increase = GameData.HappinnesIncreases.GetTargetByEvent(GameData.HappinnesIncreases.Event_Type.Event_Breeding, data.speciesID);

            if (increase != null)
            {
                data.happiness += increase.happiness;
            }

            increase = GameData.HappinnesIncreases.GetTargetByEvent(GameData.HappinnesIncreases.Event_Type.Event_Breeding, partner.fishData.speciesID);

            if (increase != null)
            {
                partner.fishData.happiness += increase.happiness;
            }

            Master.player.data.stats.DiscoverBreeding(partner.breedingData.id);

            // Counts bred children per child species and adds an entry the first time a species is
            // bred.
            int index = Master.player.data.stats.speciesBreeding.FindIndex(speciesBreed => speciesBreed.speciesID == partner.breedingData.childSpecies);

            if (index == -1)
            {
                Master.player.data.stats.speciesBreeding.Add(new GameStats.SpeciesBreed(partner.breedingData.childSpecies));
            }
            else
            {
                Master.player.data.stats.speciesBreeding[index].count++;
            }


            // OnFishBreeded needs at least one handler here, because invoking an event that has
            // none throws a NullReferenceException.
            OnFishBreeded();
            Player.Data.heartsCount -= partner.breedingData.price;

            this.breeding = true;
            this.partner = partner;

            GamePlay.Events.BreedStarted();


            Debug.Log("AI Positions");

            // The fish is sent to the point halfway to its partner. regPos points from the partner
            // to this fish, and half of it is taken off this fish's position.
            var regPos = AI.transform.position - partner.gameFish.AI.transform.position;
            // Only the first AI step is retargeted, so steps must hold at least one entry.
            AI.steps[0].targetPosition = AI.transform.position - regPos/2;

            Debug.Log("Getting world parnert");


            UIGamePlayOther.instance.CheckAquariumCapity();

            partner.gameFish.worldPartner = this;
        }
        else
        {
            Dev.Log("Nothing has happened");

        }
    }

    public void Breed()
    {
        // Clears only the flag; partner still refers to the last partner.
        breeding = false;
    }

    

    public delegate void FishBreeded();

    void Start()
    {

        // Gives the fish a pivot from the start, until LoadGraphic replaces it with the model's
        // own camera pivot.
        cameraPivot = new GameObject().transform;
       

    }

    public void Selled()
    {
        // Stops the AI, and Update then shrinks the model until it destroys the fish.
        AI.enabled = false;
        disapear = true;
    }

    public bool disapear;


    private void OnDestroy()
    {
        if (data != null)
        {
            // Drops the subscription that SetMask added, so the data no longer calls into a
            // destroyed fish.
            data.OnHappinessUpdated -= FishData_OnHappinessUpdated;
        }
    }

    public void UpdateSize(bool fast = false)
    {
        if (!data.isGrown)
        {
            TimeSpan dateAge = DateTime.UtcNow - data.birthDate;
            double minutesDif = dateAge.TotalMinutes;

            int intMinutes = Mathf.FloorToInt((float)minutesDif);

            // Maturity is reported with a date of birth plus matureTime minutes rather than the
            // current time; snooping mode skips this.
            if(intMinutes >= prefs.matureTime && !Master.snoopingMode)
            {
                DateTime grownDate = data.birthDate.AddMinutes(prefs.matureTime);

                Master.player.FishGrown(data, grownDate);
            }

            // Capped at 1 below. With a minimum of 0.4, a maximum of 1.0 and a percentage of 0.5,
            // diff is 0.3 and the target is 0.7 on each axis.
            precentage = intMinutes / prefs.matureTime;

            if (precentage > 1f)
            {
                precentage = 1f;
            }

            float diff = (prefs.scale.maximum - prefs.scale.minimum) * precentage;

            targetSize = new Vector3(prefs.scale.minimum + diff, prefs.scale.minimum + diff, prefs.scale.minimum + diff);

            Debug.Log("Licza już to" + data.name + " " + targetSize.x);
        }
        else
        {
            // Grown fish go straight to the maximum scale.
            targetSize = new Vector3(prefs.scale.maximum, prefs.scale.maximum, prefs.scale.maximum);
        }

      
    }
}
