/*
 * Brings local asset bundles up to date with a newer manifest and loads the scene prefab, either
 * from a downloaded bundle or from Resources. Start subscribes to
 * GameInitalizer.OnXMLGameDataLoaded. When that fires, the new manifest is read from disk and
 * CompareVersions merges it into Master.data.assets.assetsList, filling assetsToUpdate with list
 * indexes in download order. The UpdateAssets coroutine then fetches each entry in turn from the
 * CDN and writes it under BundleAssets. Once the last required asset is done,
 * OnAllNeededAssetsReady fires, and this component's own handler saves the asset list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class AssetsUpdater : MonoBehaviour
{

    public delegate void AllNeededAssetsReady();
    public static event AllNeededAssetsReady OnAllNeededAssetsReady;

    /// <summary>
    /// Set in Start; RequestBundle's coroutine writes its result through this reference.
    /// </summary>
    public static AssetsUpdater instance;

    [SerializeField]
    public AssetsVersionData newAssets;
    public bool checkeed;
    public GameObject loading_Screen;

    public int downloadedFiles;
    public int filesToDownload;
    public bool save;
    public bool downloading;

    public int requiredCount;
    /// <summary>
    /// Keeps the starting number of required downloads and is used as the denominator in the
    /// loading text, while requiredCount counts down.
    /// </summary>
    public int requiredCountt;
    public int target;

    public List<int> assetsToUpdate;
    public List<int> updatedWhenLoading;


    private WWW fileDownload;

    public AssetBundle requestedBundle;
    private AssetBundleCreateRequest requested;
    object lockObject = new object();

    /// <summary>
    /// For scene 0 it looks up the asset named "scene". If that asset is not ready, it falls back
    /// to the demo_world prefab in Resources and marks the world as a demo scene. Otherwise it
    /// reads the bundle file into memory, loads it asynchronously and hands the asset to onLoaded.
    /// Any other sceneID gets a fresh AssetData holding world_part_0 from Resources. onLoaded is
    /// not called when "scene" is missing or when the bundle fails to load.
    /// </summary>
    public IEnumerator LoadScenePrefab(int sceneID, Action<AssetData> onLoaded)
    {
            if(sceneID==0)
            {
            Dev.Log("scene");
            int assetID = Master.data.assets.assetsList.FindIndex(x => x.name == "scene");
            if(assetID!=-1)
            {
                AssetData asset = Master.data.assets.assetsList[assetID];
                Dev.Log("assetID"+ assetID + Master.data.assets.assetsList[assetID].name);

                //If files was not downloaded, then load it from the resources to avoid game crash
                if(!asset.ready)
                {
                    Dev.Log("Loading from resources");
                    asset.prefab = Resources.Load("Prefabs/demo_world", typeof(UnityEngine.Object));
                    GamePlay.world.demoScene = true;
                    onLoaded(asset);
                    yield break;
                }

                // Returns null for a path that escapes BundleAssets, which sends control to the
                // world_part_0 fallback below.
                string bundlePath = GetBundleAssetPath(asset.path);
                if (asset.ready && bundlePath != null) //If is ready
                {
                        Dev.Log("Asset seems to be ready, let's load it");
                        byte[] bytes = File.ReadAllBytes(bundlePath); //Load file in ram
                        Dev.Log(bytes.Length);
                        Dev.Log("RACHU CIACHU");
                        var bundleLoadRequest = AssetBundle.LoadFromMemoryAsync(bytes);
                        asset.loaded = true;
                        yield return bundleLoadRequest;

                        Dev.Log("i po strachu");
                        var bundle = bundleLoadRequest.assetBundle;


                        if (bundleLoadRequest.assetBundle != null)
                        {
                            var assetNames = bundle.GetAllAssetNames();
                            Dev.Log("Hello it's me");
                            // Each LoadAsset call overwrites prefab, so a bundle with several
                            // assets ends with the last name in the array.
                            foreach (var assetName in assetNames)
                            {
                                Dev.Log("Your friend" + assetName);
                                asset.prefab = bundle.LoadAsset(assetName);
                            }
                            Dev.Log("wow");
                            if (asset != null)
                            {
                                onLoaded(asset);
                            }
                        }
                }
                else
                    {
                        Dev.Log("Something is wrong");
                        if (sceneID == 0)
                        {
                            Dev.Log("Loading from resources");
                            asset.prefab = Resources.Load("world_part_0", typeof(UnityEngine.Object));
                            onLoaded(asset);                 

                        }
                    }
            }
            else
            {
                Master.LogError("Couldn't find scene in asset data", false, null, "Error");
            }
        }
        else
        {

            AssetData asset = new AssetData();
            Dev.Log("Loading from resources");
            asset.prefab = Resources.Load("world_part_0", typeof(UnityEngine.Object));
            onLoaded(asset);

        }
        
        yield return 0;
    }

    void Start()
    {
        // Registers itself as the shared instance before any event can reach it.
        instance = this;
        Master.assetsUpdater = this;
        GameInitalizer.OnXMLGameDataLoaded += XMLDownloader_OnXMLGameDataDownloaded;
        // Subscribing its own handler makes every raise of the event save the asset list.
        OnAllNeededAssetsReady += AssetsUpdater_OnAllNeededAssetsReady;

    }

    void OnDestroy()
    {
        // Removes both subscriptions so neither static event calls into a destroyed component.
        GameInitalizer.OnXMLGameDataLoaded -= XMLDownloader_OnXMLGameDataDownloaded;
        OnAllNeededAssetsReady -= AssetsUpdater_OnAllNeededAssetsReady;
    }

    void AssetsUpdater_OnAllNeededAssetsReady()
    {
        Master.data.assets.SaveIn();
    }

    void XMLDownloader_OnXMLGameDataDownloaded()
    {
       
        // The manifest must be loaded before CompareVersions, and CompareVersions must fill
        // assetsToUpdate before the coroutine walks through it.
        newAssets = (XMLData.LoadFromFile(MasterData.filePath+MasterData.newAssetsDataFilePath,typeof(AssetsVersionData)) as AssetsVersionData);
        CompareVersions();
        StartCoroutine(UpdateAssets());
        GameInitalizer.UpdateTimer();


    }

    public void CheckUpdates()
    {

    }

    /// <summary>
    /// Sorts manifest entries into three kinds: new entries, which are appended to assetsList;
    /// entries with a newer version, which are reset for download; and all others, which are marked
    /// ready. Download order: new required top assets go to the front; new required non-top ones
    /// are inserted at startFrom; new optional top ones are also inserted at startFrom and push it
    /// on; other new optional ones are appended. Outdated required assets go to the front, and
    /// outdated optional ones are appended. filesToDownload counts new required assets plus every
    /// outdated one.
    /// </summary>
    void CompareVersions()
    {
        // Runs before the loop, which looks up entries in assetsList by name.
        Master.data.assets.ToList();


        filesToDownload = 0;
        downloadedFiles = 0;

        int startFrom = 0;
        for (int i = 0; i < newAssets.assetsArray.Length; i++)
        {
            //if its a new asset
            int id = Master.data.assets.assetsList.FindIndex(xx => xx.name == newAssets.assetsArray[i].name);

            if (id == -1)
            {
                AssetData newAsset = newAssets.assetsArray[i];
                // The manifest's own object is added. UpdateToVersion sets its version to 0 and
                // stores the manifest version as targetVersion.
                newAsset.UpdateToVersion(newAssets.assetsArray[i].version);
                newAsset.ready = false;
                Master.data.assets.assetsList.Add(newAsset);
                if (newAsset.required ==true)
                {
                    if(newAsset.top==1)
                    {
                        // Example: with 10 entries already in the list, new assets A (required,
                        // top), B (required), C (optional, top) and D (optional) give the order
                        // [10], then [10,11], then [10,12,11], then [10,12,11,13], with
                        // requiredCount 2.
                        assetsToUpdate.Insert(0, Master.data.assets.assetsList.Count - 1);
                        startFrom++;
                    }
                    else
                    assetsToUpdate.Insert(startFrom, Master.data.assets.assetsList.Count - 1);
                    requiredCount += 1;
                    filesToDownload += 1;
                }
                else
                {
                    if(newAsset.top==1)
                    {
                        assetsToUpdate.Insert(startFrom, Master.data.assets.assetsList.Count - 1);
                        startFrom++;
                    }
                    else
                    assetsToUpdate.Add(Master.data.assets.assetsList.Count - 1);            
                   
                }
                continue;
            }

            //if version is greater
            if (newAssets.assetsArray[i].version > Master.data.assets.assetsList[id].version)
            {
                Dev.Log("Outdated asset" + newAssets.assetsArray[i].name);
                Master.data.assets.assetsList[id].UpdateToVersion(newAssets.assetsArray[i].version);
                if (newAssets.assetsArray[i].required==true)
                {
                    requiredCount += 1;
                    assetsToUpdate.Insert(0, id);
                }
                else
                {
                    assetsToUpdate.Add(id);
                }
                filesToDownload += 1;
                continue;
            }
            else
            {
                // A manifest version that is equal or lower needs no download, so the stored asset
                // is treated as ready.
                Master.data.assets.assetsList[id].ready = true;
            }
            
        }
        checkeed = true;
        target = requiredCount;
        requiredCountt = requiredCount;

        // With nothing required to fetch, the event fires at once, so the list is saved before
        // UpdateAssets starts.
        if(requiredCount==0)
        {
            OnAllNeededAssetsReady();
        }
    }

    /// <summary>
    /// Downloads one asset at a time in assetsToUpdate order, waiting on each WWW request before
    /// moving to the next.
    /// </summary>
    IEnumerator UpdateAssets()
    {
        for (int i = 0; i < assetsToUpdate.Count; i++)
        {
            string targetPath = GetBundleAssetPath(Master.data.assets.assetsList[assetsToUpdate[i]].path);
            // An entry whose path escapes BundleAssets is skipped without downloading and without
            // changing any counter.
            if (targetPath == null)
            {
                Master.LogError("Invalid asset path: " + Master.data.assets.assetsList[assetsToUpdate[i]].name, false, null, "Error");
                continue;
            }
            downloading = true;
            fileDownload = new WWW(MasterData.game.appConfig.domain_cdn + Master.data.assets.assetsList[assetsToUpdate[i]].path);
            
            Master.data.assets.assetsList[assetsToUpdate[i]].downloading = true;
            if (Master.data.assets.assetsList[assetsToUpdate[i]].required == true)
                Master.instance.loadingScreen.loadingText = "Downloading Only Required Assets " + downloadedFiles.ToString() + "/" + requiredCountt.ToString();
            Master.instance.initalizer.timer = (Time.timeSinceLevelLoad-30f);
            yield return fileDownload;
            // On error the version stays 0, ready stays false and downloadedFiles is not
            // incremented, and the loop moves on to the next asset.
            if (fileDownload.error != null)
            {
                Master.LogError("We can't download required assets, please try again later or check FAQ!", true, null, "Error");
                continue;
            }
            // The version is advanced only after a successful download, just before the bytes are
            // written to disk.
            Master.data.assets.assetsList[assetsToUpdate[i]].version = Master.data.assets.assetsList[assetsToUpdate[i]].targetVersion;
            File.WriteAllBytes(targetPath, fileDownload.bytes);
            Master.data.assets.assetsList[assetsToUpdate[i]].downloading = false;
            Master.data.assets.assetsList[assetsToUpdate[i]].downloaded = true;
            GameInitalizer.UpdateTimer();
            Master.data.assets.assetsList[assetsToUpdate[i]].ready = true;
            Master.data.assets.assetsList[assetsToUpdate[i]].willBeDownloaded = false;

            downloading = false;
            downloadedFiles++;

            #region save
            // Optional assets save the list after each download. Required ones only count down,
            // and the save happens through the event handler once the count reaches zero.
            if (!Master.data.assets.assetsList[assetsToUpdate[i]].required)
            {
                Master.data.assets.SaveIn();
            }
            else
            {
                requiredCount--;
                if (requiredCount == 0)
                {
                    OnAllNeededAssetsReady();
                }
            }
            #endregion
            // With a live world, the assetsList index and the bytes are passed on. Otherwise the
            // loop position i, which is a position in assetsToUpdate, is stored instead.
            if(GamePlay.world!=null)
            GamePlay.world.FishSpeciesGraphicUpdated(assetsToUpdate[i], fileDownload.bytes);
            else
            updatedWhenLoading.Add(i);
        }
    }

    /// <summary>
    /// Resolves a relative asset path under BundleAssets and returns null when the result falls
    /// outside it. For example, "fish/a.bundle" resolves inside the folder, while "../a.bundle"
    /// returns null. The prefix check is ordinal.
    /// </summary>
    private static string GetBundleAssetPath(string relativePath)
    {
        string baseDir = Path.GetFullPath(MasterData.filePath + "/BundleAssets/");
        string fullPath = Path.GetFullPath(baseDir + relativePath);
        if (!fullPath.StartsWith(baseDir, StringComparison.Ordinal))
            return null;
        return fullPath;
    }

    void AddAssetIDToDownloadList(int id)
    {
        filesToDownload += 1;
    }

    private IEnumerator DownloadAssetBundle(int id, string url, string path, int version)
    {
        yield return new WaitForSeconds(1f);

    }




    /// <summary>
    /// Clears requestedBundle, stores the request and starts LoadAsset, which fills requestedBundle
    /// after the request has been yielded. The value returned is the request's assetBundle, read
    /// directly.
    /// </summary>
    public AssetBundle RequestBundle(AssetBundleCreateRequest requestion)
    {
        lock (lockObject)
        {
            requestedBundle = null;
            requested = requestion;
            StartCoroutine(LoadAsset());

            return requestion.assetBundle;
        }
    }



    IEnumerator LoadAsset()
    {
        lock (lockObject)
        {
            yield return requested;
            instance.requestedBundle = requested.assetBundle;
        }
    }


    /// <summary>
    /// Does the same as LoadAsset, without taking the lock.
    /// </summary>
    IEnumerator RequestBundlee()
    {
        yield return requested;
        instance.requestedBundle = requested.assetBundle;


    }

}
