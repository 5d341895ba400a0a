/*
 * Tears down the running game so the app restarts from its first scene. Start stops game time and
 * the initializer, optionally wipes stored preferences, destroys active GameObjects except this
 * one and those tagged Loading, and resets the static instances and flags of the UI controllers
 * and masters. It then clears the asset cache and unloads asset bundles, and a coroutine waits one
 * second before loading scene 0.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class Deleter : MonoBehaviour {

    /// <summary>
    /// Static so it can be set before this component starts; when true, Start erases stored
    /// preferences and clears the flag again.
    /// </summary>
    public static bool deleteData = false;

    void Start() {
        // Runs first because Master.game and Master.instance are set to null further down.
        Master.game.time.Dealloc();
        // The initializer lives until the end of this frame: its Update would load the Game scene
        // again once the loading flags below are cleared.
        Master.instance.initalizer.enabled = false;

        // Captured before any Destroy call; FindObjectsOfType returns only active objects, so
        // inactive ones are not in this list.
        GameObject[] objs = FindObjectsOfType<GameObject>();


        if (deleteData) {
            PlayerPrefs.DeleteAll();
            ZPlayerPrefs.DeleteAll();
            deleteData = false;
            // Written after both DeleteAll calls so the wipe does not remove it.
            PlayerPrefs.SetInt("logedOUT", 1);
        }

        foreach (GameObject obj in objs) {
            // Destroy takes effect at the end of the frame and also removes children, so a Loading
            // object parented under a destroyed object still goes.
            if (obj != gameObject && obj.gameObject.tag != "Loading") {
                Destroy(obj);

            }
        }
        // Statics survive the scene change, so each singleton reference and flag is reset here by
        // hand.
        UILeaderBoardViewController.instance = null;
        UIFishOnSale.fish_price = 0;
        UIFishCollectionsViewController.instance = null;
        LoadingScreen.debug = null;
        LoadingScreen.progress = 0;
        LoadingScreen.instance = null;
        LoadingScreen.showInstruction = false;
        LoadingScreen.hideProcess = false;
        GameMaster.loading2 = false;
        UILeaderboardPopUp.instance = null;
        UIScreenShotViewController.instance = null;
        UIGameBreedingViewController.instance = null;
        SnoopingUIMaster.instance = null;
        GameMaster.data = null;
        GameMaster.gameplay = null;
        GameMaster.loading = false;
        GameMaster.loaded = false;
        GameMaster.gameStarted = false;

        InitWebView.instance = null;

        // Dealloc runs while the reference is still set; it is nulled right after.
        if (UIEMarketController.instance != null)
            UIEMarketController.instance.Dealloc();
        UIEMarketController.instance = null;
        // The profile screen went with the Game scene and ran its OnDisable then; its getter would
        // make a new one here.

        if (UIGamePlayOther.instance != null)
            UIGamePlayOther.instance.Dealloc();


        SecrectClam.instance = null;
        MainMenuUIMaster.instance = null;
        UIDailyRewardController.instance = null;


        // showingGame is set to true, not cleared, as its reset state.
        UIMasterGamePlay.instance = null; UIMasterGamePlay.showingGame = true;

        AssetsUpdater.instance = null;
        UIAppNotificationViewController.instance = null;
        Audio.instance = null;
        UIGamePlayOther.instance = null;
        UIUsernameChangeViewController.instance = null;
        UIMessageBox.instance = null;
        UISettingsViewCotroller.instance = null;
        UIOtherPlayerVewController.instance = null;
        UIWikiDotViewController.instance = null;
        UICapityFullPopUpViewController.instance = null;

        UIWikiDotViewController.uniwebEnabled = false;
        UIGamePlayViewController.instance = null;
        UIShopController.instance = null;
        UIChallengesController.instance = null;
        Debugger.instance = null;
        UIGameFishDetailsViewController.instance = null;
        GamePlay.world = null;
        UiBuyMenuViewController.instance = null;
        UIUserProfileController.instance = null;
        Master.instance = null;
        Master.data = null;
        Master.game = null;
        Master.server = null;
        Master.assetsUpdater = null;
        Master.runLink = null;
        Master.showingLoadingScreen = false;
        Master.input = null;
        Master.loadingGame = false;
        Master.gameReady = false;
        // Before the player is replaced: the goals' handlers are on its data.
        GameMaster.goals.Dealloc();
        // The player is replaced with a new Player rather than set to null.
        Master.player = new Player();
        Master.snoopingMode = false;
        Master.snoopedPlayer = null;
        AdLauncher.instance = null;
        UIFishesInSelectionViewController.instance = null;
        UITipsViewController.instance = null;
        UILogin.instance = null;
        WorldCamera.gyroEnabled = false;
        UIAppPurchaseStoreController.instance = null;
        UIMainMenuViewController.instance = null;
        UISellFishViewController.instance = null;

        UIMenuViewController.instance = null;

        UIEshopPopUp.instance = null;

        // ClearCache returns false when the cache is in use, so this only logs the outcome.
        if (Caching.ClearCache()) {
            Debug.Log("Successfully cleaned the cache.");
        }
        else {
            Debug.Log("Cache is being used.");
        }


        // true also unloads the objects already loaded from the bundles.
        AssetBundle.UnloadAllAssetBundles(true);
        // The coroutine runs on this object, which the loop above left in place.
        StartCoroutine(WaitASecond());
    }

    IEnumerator WaitASecond() {
        // WaitForSeconds uses scaled time, so the reload depends on Time.timeScale.
        yield return new WaitForSeconds(1.0f);

        // Loads the first scene in the build settings.
        Application.LoadLevel(0);
    }
}
