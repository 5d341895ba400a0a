/*
 * A static hub. Start records the instance, begins GameInitalizer's run procedure, sets up
 * AppsFlyer tracking and subscribes to server timeouts, and other code reaches data, server,
 * player and device through the static fields. Snooping replaces the own aquarium with another
 * user's: the snoop methods destroy the current UI, add a fresh LoadingScreen and run
 * StartUserSnooping, while TurnSnoopingOff rebuilds the Game UI and world. Alert buttons are
 * handled by their text in alertButtonClicked, and pause or quit saves and streams the player once
 * the game is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;

using UnityEngine.Advertisements;


/// <summary>
/// Class and methods responsible for loading player's game and conecting to server.
/// </summary>
public class Master : MonoBehaviour {

    /// <summary>
    /// Set in Start. The static notificationsManager property and any code using Master.instance
    /// fail until then.
    /// </summary>
    static public Master instance;
    [SerializeField]
    public static MasterData data;
    [SerializeField]
    public MasterData masterData;

	static public GameMaster game;
	static public Server server;
    static public AssetsUpdater assetsUpdater;
    static public DeepLink runLink;
    public static bool showingLoadingScreen = false;
    public GameInitalizer initalizer;

    public static InputData input;


	static public bool loadingGame;

    public LoadingScreen loadingScreen;

	static public DeviceMaster device = new DeviceMaster ();
	static public bool firstPlay = false;

	static public bool snoopingMode = false;
    static public SnoopedPlayer snoopedPlayer;
    public static NotificationsManager notificationsManager
    {
        get
        {
            return instance._notificationsManager;
        }
    }
    public NotificationsManager _notificationsManager = new NotificationsManager();

    static public Notifications notifications = new Notifications();

    public static bool gameReady = false;

    static public Player player = new Player();
    /// <summary>
    /// Returns snoopedPlayer while snooping and the own player otherwise.
    /// </summary>
    public static User PlayerOnView()
    {
        if (!snoopingMode)
        {
            return player;
        }
        return snoopedPlayer;
    }    

    public void WebViewDone()
    {
        Debug.Log("Close");
        if(UIWikiDotViewController.instance != null)
        UIWikiDotViewController.instance.AlphaAnimationHide();

        if (UIRemindPassword.instace != null)
            UIRemindPassword.instace.Close();
    }

    /// <summary>
    /// Always logs, but shows a device alert only with firstPriority. The default buttons are HELP
    /// and OK, and alertButtonClicked acts on HELP.
    /// </summary>
    static public void LogError(string error,bool firstPriority= false, string[] button = null,string title = "Error")
	{
        Debug.Log("[LogError]" + error);
        if (firstPriority)
        {
            string[] buttons = button != null ? button : new string[] { "HELP", "OK" };
            device.ShowAlertWithTitleMessageAndButtons(title, error, buttons);
        }
	}

	/// <summary>
	/// Starts the debug stream on instance's coroutine runner, so Master.instance must already
	/// exist.
	/// </summary>
	static public void StreamDevError(string what)
	{
        Dev.LogError(what);
        instance.StartCoroutine(server.StreamDebug(false,false));
	}

    public List<int> leaderboardUsersID;

    private DateTime paused;
    private bool pausedd;


    /// <summary>
    /// Destroy takes effect at the end of the frame, so StopUserSnooping waits briefly before it
    /// instantiates the replacement Game UI.
    /// </summary>
    public void TurnSnoopingOff()
    {       
        snoopingMode = false;
        GameMaster.loaded = false;
        Destroy(game.UI.gameObject);
        loadingScreen = gameObject.AddComponent<LoadingScreen>();
        loadingScreen.visiblity = 0;
        StartCoroutine(StopUserSnooping());
        LoadingScreen.debug = "Loading";

        UIMasterGamePlay.showingGame = true;
    }

    IEnumerator StopUserSnooping()
    {

        yield return new WaitForSeconds(0.1f);

        game.UI = (Instantiate(GameResources.UIResources.MasterPrefab("Game"), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<UIMaster>();
        game.ClearActualGamePlay();
        snoopedPlayer = null;


        yield return StartCoroutine(GamePlay.world.GenerateWorld());

        if (UIMasterGamePlay.instance != null)
        {
            UIMasterGamePlay.instance.blocker.SetActive(false);
        }

        GameMaster.loaded = true;

    }

    /// <summary>
    /// text is not used. Of the three buttons, alertButtonClicked handles Log off and Try Again;
    /// Wait matches no branch, so nothing follows.
    /// </summary>
    public void Server_OnRequestTimeOut(string text )
    {
        LogError("It seems that your requests takes longer than excepted", true, new string[] { "Log off","Try Again", "Wait"}, "Connection");
    }

    /// <summary>
    /// Of the snoop methods, only this one counts toward player.data.snoops.
    /// </summary>
    public void SnoopUser(int userID)
    {
        GameMaster.loaded = false;

        if(GameMaster.gameplay != null)
        {
            GamePlay.world.DisableFishes();
        }


        Destroy(game.UI.gameObject);

		snoopingMode = true;

        loadingScreen = gameObject.AddComponent<LoadingScreen>();
        loadingScreen.visiblity = 0;
        player.data.snoops++;
        StartCoroutine(StartUserSnooping(userID));
        LoadingScreen.debug = "Loading";
        
    }

    public void SnoopRandomUser()
    {
        GameMaster.loaded = false;
        if (GameMaster.gameplay != null)
        {
            GamePlay.world.DisableFishes();
        }


        Destroy(game.UI.gameObject);

        snoopingMode = true;

        loadingScreen = gameObject.AddComponent<LoadingScreen>();
        loadingScreen.visiblity = 0;
        // Integer Random.Range excludes its upper bound, so any listed ID can be picked; an empty
        // list fails on the index.
        StartCoroutine(StartUserSnooping(leaderboardUsersID[UnityEngine.Random.Range(0,leaderboardUsersID.Count)]));
        LoadingScreen.debug = "Loading";

    }

    /// <summary>
    /// Snoops entry 1, then drops entry 0, so the snooped ID becomes the head. For example, [5,8,9]
    /// snoops 8 and leaves [8,9]; the next call snoops 9 and leaves [9]; after that, calls do
    /// nothing.
    /// </summary>
    public void SnoopNextUser()
    {
        // Index 1 is read below: at the list's last entry there is no next user.
        if(leaderboardUsersID.Count > 1)
        {
            GameMaster.loaded = false;
            if (GameMaster.gameplay != null)
            {
                GamePlay.world.DisableFishes();
            }


            Destroy(game.UI.gameObject);

            snoopingMode = true;

            loadingScreen = gameObject.AddComponent<LoadingScreen>();
            loadingScreen.visiblity = 0;
            StartCoroutine(StartUserSnooping(leaderboardUsersID[1]));
            leaderboardUsersID.RemoveAt(0);
            LoadingScreen.debug = "Loading";
        }
    }

    /// <summary>
    /// StreamWithServer saves and streams the own player before ClearActualGamePlay. The snooped
    /// user's details are awaited before the world capacity and the Snooping UI are built.
    /// </summary>
    IEnumerator StartUserSnooping(int id)
    {
        yield return new WaitForSeconds(0.5f);       
        StreamWithServer();

        snoopingMode = true;
        LoadingScreen.debug = string.Empty;
        game.ClearActualGamePlay();

        yield return StartCoroutine(server.GetSnoopedUserDetails(id));
        GamePlay.world.GenerateWorldCapacity();

        game.UI = (Instantiate(GameResources.UIResources.MasterPrefab("Snooping"), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<UIMaster>();
        GameMaster.gameplay.gameCamera.blurGameplay = false;

        Audio.instance.PlayClip(GameResources.SoundsResources.LoadClip("audio-bg-reef"), true, true);
        GameMaster.loading = false;
        GameMaster.loaded = true;
        gameReady = true;

    }


    /// <summary>
    /// Dispatches on the pressed button's text, so the labels passed to alerts must match these
    /// strings exactly. Reset All sets Deleter.deleteData before the reload, and an empty wiki_url
    /// falls back to a fixed help page.
    /// </summary>
    void alertButtonClicked(string text)
    {
        if(text == "Update")
        {
            Application.OpenURL(MasterData.game.appConfig.appstore_url);
        }
        else if(text == "HELP")
        {
            if(MasterData.game.appConfig.wiki_url != string.Empty)
            {
                Application.OpenURL(MasterData.game.appConfig.wiki_url);
            }
            else
            {
                Application.OpenURL("https://wiki.aquarium-app.example");
            }
        }
        else if (text == "Try Again")
        {
            ResetGame();
        }
        else if (text == "Log off")
        {
            Master.LogError("You will have to log in again", true, new string[] { "skip", "Reset All" });
        }
        else if (text == "Reset All")
        {            
            Deleter.deleteData = true;
            ResetGame();
        }
    }

    /// <summary>
    /// Reloads the scene at build index 2 through Application.LoadLevel.
    /// </summary>
    public void ResetGame()
    {
        Application.LoadLevel(2);
    }
    public void UpdatePicture()
    {
        if(UIGamePlayViewController.instance != null)
        {
            UIGamePlayViewController.instance.profilePicture.texture = Player.Data.profilePicture;
        }
    }

    /// <summary>
    /// instance is set before StartRunProcedure, so startup code that reaches Master.instance finds
    /// it.
    /// </summary>
    void Start()
    {
        instance = this;
        initalizer.StartRunProcedure();

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        AppsFlyer.trackAppLaunch();

        Server.OnRequestTimeOut += Server_OnRequestTimeOut;
    }

    private void FacebookIntegration_OnLoadedUserSucessfull()
    {
    }
    /// <summary>
    /// Skipped while snooping or offline.
    /// </summary>
    public void StreamUser()
    {
        if (!snoopingMode && server.isConnected())
            server.StreamUser();
    }

    /// <summary>
    /// Counts an action and always saves locally; streaming happens only when connected.
    /// </summary>
    private void StreamWithServer()
    {
        player.data.actionsCount++;
       
        player.SaveInGame();
        if (server.isConnected())
        {
            server.StreamUser();
        }
    }

    void Update()
    {
            
    }



    void OnLevelWasLoaded(int level)
    {
       

    }


    static public void ProgressSnoopLoading(string message)
    {
        if (snoopingMode)
        {
        }
    }

    [Serializable]
    public struct GetUserInfoByID
    {
        public int level;
    }

    /// <summary>
    /// Opens a pending deep link once, then clears it so a later resume does not reopen it.
    /// </summary>
    public void CheckLink()
    {
        if (URLTyper.link != string.Empty)
        {
            UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.showeUser, URLTyper.link,true);
            URLTyper.link = string.Empty;
        }
    }

    /// <summary>
    /// On resume, any pending link is checked first. When a ready game is paused, the wiki web view
    /// reference is dropped and the view hidden, then the player is saved and streamed and
    /// notifications are pushed. Before the game is ready, only the password-reminder web view
    /// reference is cleared.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            CheckLink();
        }

        if (Master.gameReady)
        {
            if (pauseStatus)
            {
                if(UIWikiDotViewController.instance != null)
                {
                    UIWikiDotViewController.instance.uniweb = null;
                    if (UIWikiDotViewController.isShown)
                    {
                        UIWikiDotViewController.instance.AlphaAnimationHide();
                        UIWikiDotViewController.instance.Hide();
                    }
                }
            }


           
                
            if (pauseStatus)
            {
                StreamWithServer();
                notificationsManager.MakeItPush();
            }
        }
        else if(UIRemindPassword.instace != null)
        {
            if (UIRemindPassword.instace.uniweb != null)
                UIRemindPassword.instace.uniweb = null;
        }
    }


    /// <summary>
    /// Does the same save and notify as a pause, but pushes notifications before streaming.
    /// </summary>
    void OnApplicationQuit()
    {
        Debug.Log("Quit");
        if (Master.gameReady)
        {
            notificationsManager.MakeItPush();
            StreamWithServer();
        }
    }

}
