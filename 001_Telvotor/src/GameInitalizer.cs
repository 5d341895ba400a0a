/*
 * Drives startup from launch to the loaded Game scene. StartRunProcedure gets the game-data XML,
 * downloaded when online or read from the cached file, and hands it to XML_Dowloaded. That method
 * loads the texts, checks the app version and starts UserRunProcedure, which resumes a stored
 * session or creates a user. Server, downloader and asset callbacks each record a named step in
 * log, and readyCount gates the stages: LoadGame from 4 steps, GameReady from 9, and final setup
 * at 10 once worldReady is set. A 120-second timer, reset as work progresses, raises a timeout
 * alert.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Globalization;
using System.Xml.Serialization;
public class GameInitalizer : MonoBehaviour
{

    public Master master;

    public GameObject loadingBackgroundSound;

    /// <summary>
    /// A single named loading step; readyCount counts the entries whose value is true.
    /// </summary>
    [Serializable]
    public class LogDebug
    {
        public string name;
        public bool value;
    }

    public GameObject loginUI;
    public GameObject welcomeScreenUI;
    public InitWebView webInitlizer;
    public GameObject ui;
    [SerializeField]
    public Dictionary<string, bool> loadingReady = new Dictionary<string, bool>();
    public List<LogDebug> log = new List<LogDebug>();
    bool welcomeShowed = false;
    public bool assetsReady;
    public bool userReady;
    public bool xmlReady;
    public bool finished;
    public bool worldReady;
    /// <summary>
    /// Holds Time.timeSinceLevelLoad at the last sign of progress, and Update compares against it
    /// while countTime is set.
    /// </summary>
    public float timer;
    public bool countTime = false;
    public bool newUserCreated = false;
    public string bootstrapApi = "https://api.aquarium-app.example/";
    public void StartNewGame()
    {
        welcomeShowed = true;
        StartNewAccount();
    }

    IEnumerator StartAccountAfter()
    {
        yield return new WaitForSeconds(4f);
        StartNewAccount();
    }


    /// <summary>
    /// Shows the loading screen and arms the timeout before requesting an account; the failure
    /// handlers below disarm it.
    /// </summary>
    public void StartNewAccount()
    {
        master.loadingScreen.enabled = true;
        LoadingScreen.showInstruction = false;
        timer = Time.timeSinceLevelLoad;
        countTime = true;

        StartCoroutine(InitAccountProcedure());
    }

    IEnumerator InitAccountProcedure()
    {

        // The step is logged only after CreateUser(true) has finished.
        yield return Master.server.CreateUser(true);
        LogLoadingStep("new account");
        loadingBackgroundSound.GetComponent<AudioSource>().volume = 0.7f;
    }



    

    byte[] bits;
    void Start()
    {
        // Must precede anything that reads domain_api, so that later requests built from it use
        // bootstrapApi.
        master.masterData.gameData.appConfig.domain_api = bootstrapApi;


      
        // Runs before VersionCheck and before every later ZPlayerPrefs read or write.
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
        Handheld.PlayFullScreenMovie("intro.mp4", Color.white, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
        // Both objects survive the switch to the Game scene that LoadGame starts.
        DontDestroyOnLoad(master.gameObject);
        DontDestroyOnLoad(gameObject);
        
        Server.OnNewUserCreation += OnNewUserCreation;
        Server.OnLogedIn += Server_OnLogedIn;
        XMLDownloader.OnXMLGameDataDownloaded += XML_Dowloaded;

        Application.targetFrameRate = 30;

        VersionCheck();


        finished = false;

        DontDestroyOnLoad(loadingBackgroundSound);
        master.loadingScreen = master.gameObject.AddComponent<LoadingScreen>();
        master.loadingScreen.loadingText = "Connecting";
        AssetsUpdater.OnAllNeededAssetsReady += AssetsUpdater_OnAllNeededAssetsReady;
        Master.showingLoadingScreen = true;
        Server.OnFailedNewUserCreation += Server_OnFailedNewUserCreation;
        Server.OnFailedLogedIn += Server_OnFailedLogedIn;
        OnXMLGameDataLoaded += GameInitalizer_OnXMLGameDataLoaded;
        TouchScreenKeyboard.hideInput = true;

        timer = Time.timeSinceLevelLoad;

    }

    private void Update()
    {
        if (countTime)
        {
            // After two minutes without progress, alerts once and stops counting until
            // StartNewAccount or XML_Dowloaded sets countTime again.
            if (Time.timeSinceLevelLoad - timer > 120)
            {
                Master.instance.Server_OnRequestTimeOut("Main");
                countTime = false;
            }
        }

        if (userReady)
        {
            // Unlike LogLoadingStep, this path does not wait for xmlReady. loading2 stops it from
            // retrying once LoadGame has begun.
            if (assetsReady && !GameMaster.loading2)
            {
                if (readyCount >= 4)
                {
                    LoadGame();
                  
                }
            }

            // An empty step records nothing, but it re-runs the stage checks every frame until the
            // game is ready.
            if (!Master.gameReady)
                LogLoadingStep(string.Empty);
        }
    }

    static public void UpdateTimer()
    {
        Master.instance.initalizer.timer = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Removes every handler that Start added, because these static events outlive this object.
    /// </summary>
    void OnDestroy()
    {
        Server.OnNewUserCreation -= OnNewUserCreation;
        Server.OnLogedIn -= Server_OnLogedIn;
        XMLDownloader.OnXMLGameDataDownloaded -= XML_Dowloaded;
        Server.OnFailedNewUserCreation -= Server_OnFailedNewUserCreation;
        Server.OnFailedLogedIn -= Server_OnFailedLogedIn;
        OnXMLGameDataLoaded -= GameInitalizer_OnXMLGameDataLoaded;
        AssetsUpdater.OnAllNeededAssetsReady -= AssetsUpdater_OnAllNeededAssetsReady;
    }


    /// <summary>
    /// When login fails, hides the loading screen, shows the login UI and stops the timeout so no
    /// timeout alert follows.
    /// </summary>
    private void Server_OnFailedLogedIn()
    {
        Dev.Log("API GODO TO JE CHUJOWE");

        master.loadingScreen.enabled = false;
        loginUI.SetActive(true);
        countTime = false;
    }

    private void GameInitalizer_OnXMLGameDataLoaded()
    {
        AppOnboard.Instance.InitWithAppIdZoneIds("YOUR_APPONBOARD_APP_ID",MasterData.appConfig.aob_zones);
    }



    private void Server_OnFailedNewUserCreation(string error)
    {
        master.loadingScreen.enabled = false;
        loginUI.SetActive(true);
        countTime = false;
    }

    /// <summary>
    /// Each name is stored once, so repeating a step doesn't raise the count. For example,
    /// "gamedata_xml", "ready", "user" and "assets" give 4, which is enough for LoadGame.
    /// </summary>
    public int readyCount
    {
        get
        {
            int count = 0;
            foreach (LogDebug l in log)
            {
                if (l.value)
                {
                    count++;
                }
            }
            return count;

        }
    }

    /// <summary>
    /// An empty step only re-evaluates the stages. The stage checks below run only once assets,
    /// user and XML are all ready.
    /// </summary>
    public void LogLoadingStep(string step)
    {
        if (step != string.Empty)
        {
            Dev.Log("Loading " + step);
            int indx = log.FindIndex(x => x.name == step);
            if (indx != -1)
            {
                log[indx].value = true;
            }
            else
            {
                LogDebug l = new LogDebug();
                l.name = step;
                l.value = true;
                log.Add(l);
            }
        }


        if (assetsReady && userReady && xmlReady)
        {

            if (readyCount >= 4)
            {
                // Reached again on every later step; the loading flags inside LoadGame turn these
                // repeats into no-ops.
                LoadGame();
            }


            if (readyCount >= 9)
            {
                if (!GameMaster.gameplay.inited)
                {
                    Master.game.GameReady();
                }
            }
            Dev.Log("<b>[LOADING]</b>" + readyCount.ToString() + " / 10 -  " + step);
            if (readyCount >= 10)
            {
                // finished limits this block to one run. Without worldReady it waits for a later
                // step or for Update's empty re-check.
                if (!finished)
                {
                    if (worldReady)
                    {
                        Dev.Log("readycount == 10");
                        countTime = false;
                        
                        // Swaps every material under the world to the world's eloo shader and sets
                        // its _Mode and _Cutoff. Renderer.materials returns per-renderer
                        // instances, so shared material assets stay untouched.
                        foreach (MeshRenderer mesh in GamePlay.world.gameObject.GetComponentsInChildren<MeshRenderer>())
                        {
                            foreach (Material m in mesh.materials)
                            {
                                m.shader = GamePlay.world.eloo;
                                m.SetFloat("_Mode", 1);
                                m.SetFloat("_Cutoff", 0.5f);
                            }
                        }
                        Master.loadingGame = false;
                        finished = true;

                        Player.Data.LoadProfilePicture();
                        GameMaster.loading = false;
                        GameMaster.loaded = true;
                        Master.gameReady = true;

                        Destroy(LoadingScreen.instance);
                        GamePlay.world.CheckUpdatedFishWhenLoading();

                    }
                }
            }

        }
    }

    /// <summary>
    /// Guarded by loading and loading2, so only the first call starts loading the Game scene.
    /// Deleting logedOUT sends a later launch with no session down the create-user path instead of
    /// the logged-out one.
    /// </summary>
    public void LoadGame()
    {
        if (!GameMaster.loading && !GameMaster.loading2)
        {
            GameMaster.loading = true;
            Dev.Log("Loading Loading");
            PlayerPrefs.DeleteKey("logedOUT");
            master.loadingScreen.loadingText = "Loading Game";
            GameMaster.loading2 = true;
            countTime = false;
            GameResources.LoadMainResource();
            StartCoroutine(master.loadingScreen.LoadALevel("Game"));
            timer = Time.timeSinceLevelLoad;

            foreach (UserData.FishData f in Player.Data.fishes)
            {
                f.RefreshHeartFullData();
            }

        }
    }





    /// <summary>
    /// Records "user" before setting userReady, so the stage checks in that LogLoadingStep call are
    /// skipped; Update's per-frame re-check picks them up afterwards.
    /// </summary>
    private void Server_OnLogedIn()
    {
        Dev.Log("User Ready");
        
        timer = Time.timeSinceLevelLoad;

        webInitlizer.LoginToService();

        LogLoadingStep("user");

        master.loadingScreen.loadingText = "Loading Game";

        userReady = true;
    }

    private void AssetsUpdater_OnAllNeededAssetsReady()
    {
        LogLoadingStep("assets");
        assetsReady = true;

        Dev.Log("Assets Ready");
    }


    /// <summary>
    /// RunProcedure also calls this directly when offline with a cached file. The dictionary is
    /// loaded before UserRunProcedure, which reads a tip through GameDictionary.GetText.
    /// </summary>
    private void XML_Dowloaded()
    {
        master.loadingScreen.loadingText = "Synchronizing";
        Master.data.gameData = XMLData.LoadFromFile(MasterData.filePath + MasterData.gameDataFilePath,typeof(GameData)) as GameData;


        Dev.Log("GameData XML LOADED");

        Debugger.instance.game = MasterData.game;

        LogLoadingStep("gamedata_xml");
        Master.data.gameData.dictionary.Load();

        // On an outdated app, no login or user creation starts here, although the UI still
        // appears.
        if (checkGameVersion())
        {
            UserRunProcedure();
        }

        timer = Time.timeSinceLevelLoad;
        countTime = true;

        // xmlReady stays false when no texts were loaded, and that holds back every stage in
        // LogLoadingStep.
        if(Master.data.gameData.dictionary.texts.Count > 0)
        xmlReady = true;
        ui.SetActive(true);

        OnXMLGameDataLoaded();
    }

    public void LoginViaKeychain()
    {
        Dev.Log("try");
        KeyChainUser();
    }


    bool KeyChainUser()
    {
        return false;
    }

    /// <summary>
    /// A stored but empty ssid wipes all ZPlayerPrefs, so the check below then treats the launch as
    /// a first launch.
    /// </summary>
    public void UserRunProcedure()
    {
        Dev.Log("User connecting...");

        if(ZPlayerPrefs.HasKey("ssid") && ZPlayerPrefs.GetString("ssid") == string.Empty)
        {
            Dev.Log("SSID IS EMPTY :(");
            ZPlayerPrefs.DeleteAll();
        }


        LogLoadingStep("ready");
        timer = Time.timeSinceLevelLoad;

        // Resuming needs both ssid and userdata. If either is missing, a new user is created,
        // unless the logedOUT flag routes to the server's logged-out handling instead.
        if (!ZPlayerPrefs.HasKey("ssid") || !ZPlayerPrefs.HasKey("userdata"))
        {
            Master.instance.loadingScreen.tipText = GameDictionary.GetText("initial_launch_tip");
            if (Master.server.isConnected())
            {
                if (!PlayerPrefs.HasKey("logedOUT"))
                {
                    master.loadingScreen.loadingText = "Checking User";
                    Dev.Log("User connecting no ssid...");

                    // KeyChainUser returns false, so this branch always goes on to create a user.
                    if (!KeyChainUser())
                    {
                        master.loadingScreen.loadingText = "Creating New User.";
                        Dev.Log("No Keychain, let's try to create a user.");
                        StartCoroutine(Master.server.CreateUser(false));
                    }
                }
                else
                {
                    Dev.Log("Loged out - we can show dialog.");
                    Master.server.UserLogedOut();
                }
            }
            else
            {

                Master.LogError("No network", true);
            }
        }
        else
        {
            Master.server.ssid = ZPlayerPrefs.GetString("ssid");
        

            Dev.Log("User connecting with ssid..");
            master.loadingScreen.loadingText = "Logging in User";

            Master.player = new Player();
            Master.player.LoadUserDataFromMemory();

            Debugger.instance.user = Master.player.data;




            if (Master.server.isConnected())
            {
                StartCoroutine(Master.server.LoginUserBySession());
            }
            else
            {
                Master.LogError("It seems that you're offline!", true);
            }

        }
        // Picks a random tip when none was set. Integer Random.Range excludes its upper bound, so
        // indexes run from 0 to Length-1, and tips must not be empty.
        if (Master.instance.loadingScreen.tipText == string.Empty)
        {
            Master.instance.loadingScreen.tipText = Master.data.gameData.tips[UnityEngine.Random.Range(0, Master.data.gameData.tips.Length)];
        }
    }

    IEnumerator OfflineLogin()
    {
        yield return new WaitForSeconds(1);
        LogLoadingStep("assets");
        Server_OnLogedIn();
    }


    /// <summary>
    /// Called from Master.Start. Master.data is set here because XML_Dowloaded and UserRunProcedure
    /// go through it.
    /// </summary>
    public void StartRunProcedure()
    {
        Master.data = master.masterData;
        Master.data.Start();
        StartCoroutine(RunProcedure());
        timer = Time.timeSinceLevelLoad;
    }

    IEnumerator RunProcedure()
    {
        // Waiting past the starting frame means the Start methods that subscribe to the downloader
        // event have already run.
        yield return new WaitForSeconds(0.1f);
        if (Master.server.isConnected())
        {
            StartCoroutine(XMLDownloader.instance.DownloadGameData());
        }
        else
        {
            // Offline with no cached XML, it shows an error and nothing further starts from here.
            if (!File.Exists(MasterData.filePath + MasterData.gameDataFilePath))
            {
                Master.LogError("This game sometimes requires network(just for downloading assets), please connect for a while.");

            }
            else
            {
                XML_Dowloaded();
            }
        }
    }

    public static event XMLGameDataLoaded OnXMLGameDataLoaded;
    public delegate void XMLGameDataLoaded();

    private void VersionCheck()
    {
        string lastVersion = ZPlayerPrefs.GetString("lastVersion");

        if (lastVersion != Application.version)
        {
            //New version
            Dev.Log("New version");
            ZPlayerPrefs.SetString("lastVersion",  Application.version);
        }

    }

    /// <summary>
    /// Application.version must parse as a float. For example, version 1.5 with min_version 1.2 and
    /// notify_version 1.6 shows the optional alert and returns true. With min_version 1.6 it shows
    /// the mandatory alert, logs and returns false.
    /// </summary>
    public bool checkGameVersion()
    {
        if (MasterData.game.appConfig.min_version <= float.Parse(Application.version, CultureInfo.InvariantCulture))
        {

            if (MasterData.game.appConfig.notify_version >= float.Parse(Application.version, CultureInfo.InvariantCulture))
            {
                string[] buttons = new string[] { "No thanks", "Update" };
                Master.device.ShowAlertWithTitleMessageAndButtons("Please Update", MasterData.game.appConfig.notify_update_msg, buttons);
            }


            return true;
        }
        else
        {
            string[] buttons = new string[] { "Update" };
            Master.device.ShowAlertWithTitleMessageAndButtons("Please Update!", MasterData.game.appConfig.update_msg, buttons);
            Master.LogError("Outdated version required: " + MasterData.game.appConfig.min_version);

            return false;
        }
    }

    /// <summary>
    /// Fills the new user's data from the server reply, saves it locally and streams it. Setting
    /// lastReward 24 hours back means a full day has already passed since it at creation time.
    /// </summary>
    private void OnNewUserCreation(JSONCreateUserStream stream)
    {
        Dev.Log("1");
        Master.firstPlay = true;
        timer = Time.timeSinceLevelLoad;
        newUserCreated = true;

        Dev.Log("2");
        ZPlayerPrefs.SetString("ssid", stream.ssid);
        Master.data.CreateNewUserWithDataValues();


        Dev.Log("3");
        Master.player.data.user_id = stream.id;
        Master.player.data.user_name = stream.username;
        Master.player.data.location.longName = stream.location_long;
        Master.player.data.actionsCount = 1;
        Master.player.data.rewardPrice = 1;
        Master.player.data.stats.creationDate = DateTime.UtcNow;
        Master.player.data.meta.developer_mode = stream.developer_mode;
        Dev.Log("4");

        Master.player.data.lastReward = DateTime.UtcNow.AddHours(-24);
        Dev.Log("5");

        Master.player.data.location.shortName = stream.location_short;
        Dev.Log("6");

        Master.player.data.lastLoginUp = DateTime.UtcNow;

            Debugger.instance.user = Master.player.data;
        Dev.Log("7");

        // The hash is kept unless the reply carries null or the literal text "null".
        if (stream.password != "null" && stream.password != null)
        {
            ZPlayerPrefs.SetString("passwordHash", stream.password);
        }

        Dev.Log("8");

        Master.player.SaveInGame();

        Dev.Log("9");
        Master.player.AddEvents();

        Dev.Log("uwaga");
        StartCoroutine(Master.server.StreamUserData());
        Dev.Log("Filmik");
        if (AdLauncher.instance != null)
        {
            AdLauncher.instance.ShowAPPTutorial();
        }

        // Sets userReady without logging "user"; InitAccountProcedure logs "new account" for the
        // path it starts.
        userReady = true;

        Master.player.data.health.RestoreHealth();
    }

}
