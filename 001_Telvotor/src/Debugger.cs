/*
 * An in-game debugging component. It collects Unity log output into a text buffer, uploads that
 * buffer through the server on errors, and draws IMGUI panels: a paged log console, a goal list
 * that can grant goals, and a world-pivot marker. HandleLog is subscribed only while the component
 * is enabled, and it prepends each new message to lastMessage. The console shows that buffer in
 * 5000-character slices, and its buttons can replace the buffer with the text of stored data
 * files. Start sets the static instance, which other components use to toggle showDebug, world and
 * showGoals.
 */
using System;
using System.IO;
using UnityEngine;

public class Debugger : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it stays null until the first frame of this
    /// component and holds whichever Debugger ran Start last.
    /// </summary>
    public static Debugger instance = null;

    public UserData user;
    public GameData game;

    public Goal[] goals;

    [HideInInspector]
    public string lastMessage;

    [HideInInspector]
    public string last;

    /// <summary>
    /// Counts automatic uploads started while player data is loaded. HandleLog stops at 10, and
    /// nothing in this class lowers it again.
    /// </summary>
    int count = 0;

    public bool showDebug;

    private bool _showGoals;

    private class GoalDebug
    {
        public Goal goal;
        public bool valid;
    }

    public int page;
    public GUISkin skin;
    Vector2 scrollPosition;

    /// <summary>
    /// Filled only by the showGoals setter. OnGUI reads it only while showGoals is true, which can
    /// only happen after the setter has run.
    /// </summary>
    GoalDebug[] goalDebugs;


    void Start()
    {
        instance = this;
        // Dev messages are re-logged through Unity with a "dev" prefix, so while this component is
        // enabled they also reach HandleLog.
        Dev.LogCallbackReceived += Dev_LogCallbackReceived;
        Dev.ErrorCallbackReceived += Dev_ErrorCallbackReceived;
    }

    private void Dev_ErrorCallbackReceived(string log)
    {
        Debug.Log("dev" + log);
    }

    private void Dev_LogCallbackReceived(string log)
    {
        Debug.Log("dev" + log);
    }


    void Update()
    {
       
    }

    /// <summary>
    /// Static and toggled from GameDebug. When true, it hides the Send Log button.
    /// </summary>
    public static bool hide = false;

    public static void CheckEvents()
    {

    }

    // Logged through Unity, so HandleLog records and reports them like any other error.
    public static void LogError(string error)
    {
        Debug.LogError(error);
    }

    /// <summary>
    /// The exception goes through Unity logging and so is recorded by HandleLog. Only its Message
    /// text is passed on to Master.LogError, and only when showToUser is true.
    /// </summary>
    public static void LogError(Exception exception, bool showToUser)
    {
        Debug.LogError(exception);
        if (showToUser) Master.LogError(exception.Message);
    }

    
    void OnEnable()
    {
        // Pairing this with the removal in OnDisable means a disabled debugger stops recording,
        // and re-enabling it does not add a second handler.
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }


    void HandleLog(string logString, string stackTrace, LogType type)
    {

        // Messages containing this text are dropped before formatting, duplicate checks or
        // uploads.
        if (logString.Contains("AssetBundle with the"))
        {
            return;
        }

        if (type != LogType.Log)
        {
            // Non-Log types get a type tag, so an error "Missing" becomes "[Error]Missing". This
            // tagged form is what gets compared with and stored in last.
            logString = "[" + type.ToString() + "]" + logString;
        }

        // Only consecutive repeats are skipped: for messages A, A, B, A the buffer records A, B,
        // A.
        if (last != logString)
        {
            last = logString;

            // The new entry goes in front: message, a blank line, the UTC time followed directly
            // by the stack trace, another blank line, then the old buffer. Page 0 therefore always
            // shows the newest entry.
            lastMessage = logString + "\n\n" + DateTime.UtcNow.ToLongTimeString() + stackTrace + "\n\n" + lastMessage;
            if(type != LogType.Log)
            {
                // Because Log and Warning are excluded, only the remaining types (Error, Assert,
                // Exception) lead to an upload.
                if (type != LogType.Warning)
                {
                    if (Master.server != null)
                    {
                        // The marker is prepended to the whole buffer, so each automatic upload
                        // adds another "Auto" line at the top.
                        lastMessage = "Auto\n" + lastMessage;
                        // With no player data loaded, every error triggers an upload; once player
                        // data exists, only the first 10 counted errors do.
                        if (Master.player == null || Master.player.data == null)
                        {
                            StartCoroutine(Master.server.StreamDebug());
                        }
                        else if (count < 10)
                        {
                            count += 1;

                            StartCoroutine(Master.server.StreamDebug());
                        }
                    }
                }
            }
        }
    }


    public bool world;

    public UnityEngine.Object cube;
    public GameObject cubee;

    #region Files
    /// <summary>
    /// Each reader joins MasterData.filePath with a file-specific path and returns the whole file
    /// as text. File.ReadAllText throws if the file does not exist.
    /// </summary>
    public string ReadAssetData()
    {
        return File.ReadAllText(MasterData.filePath + MasterData.assetsDataFilePath);
    }

    public string ReadUserData()
    {
        return File.ReadAllText(MasterData.filePath + MasterData.userDataFilePath);
    }

    public string ReadGameData()
    {
        return File.ReadAllText(MasterData.filePath + MasterData.gameDataFilePath);
    }
    #endregion

    /// <summary>
    /// The setter rebuilds the goal snapshot for any value, including false. It reads
    /// Master.data.gameData.goals and Master.player.data, so both must be loaded before it is set.
    /// </summary>
    public bool showGoals
    {
        get
        {
            return _showGoals;
        }
        set
        {
            goalDebugs = new GoalDebug[Master.data.gameData.goals.Length];
            Debug.Log(goalDebugs.Length);

            for (int i = 0; i < goalDebugs.Length; i++)
            {
                goalDebugs[i] = new GoalDebug();
                goalDebugs[i].goal = Master.data.gameData.goals[i];
                // A goal is valid unless its target stat reads below zero: a stat of -1 shows red,
                // while 0 shows green.
                goalDebugs[i].valid = !(Master.player.data.stats.StatByName(goalDebugs[i].goal.targetName, true) < 0f);
            }
            _showGoals = value;
        }
    }

    private void OnGUI()
    {
        GUI.skin = skin;

        // Shown only when the world toggle is on and a fish is followed. Each click destroys the
        // previous marker and spawns the cube at that species' world pivot, scaled to twice its
        // spaceRadius.
        if(world)
        if (GameMaster.gameplay.followedFish != null)
            if (GUI.Button(new Rect(0f, Screen.height * 0.6f, Screen.width * 0.1f, Screen.height * 0.1f), "PIVOT= " + GameMaster.gameplay.followedFish.SpeciesGameDetails.worldPivotID + "\nradius:" + GameMaster.gameplay.followedFish.SpeciesGameDetails.spaceRadius))
            {
               if (cubee != null) Destroy(cubee);

               cubee = Instantiate(cube, GamePlay.world.pivots[GameMaster.gameplay.followedFish.SpeciesGameDetails.worldPivotID].transform.position, Quaternion.identity) as GameObject;
               cubee.transform.localScale = GameMaster.gameplay.followedFish.SpeciesGameDetails.spaceRadius * 2;
            }

        if (showGoals)
        {
            // These widths are written into the shared skin and stay in effect for any later GUI
            // using it.
            GUI.skin.verticalScrollbar.fixedWidth = 50;
            GUI.skin.verticalScrollbarThumb.fixedWidth = 50;

            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
            // The goals view and the console share the same scrollPosition, so switching views
            // keeps the scroll offset.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height * 0.9f));
            if (GUILayout.Button("Close", GUILayout.Height(100)))
            {
                // Closing goes through the setter, so the snapshot is rebuilt once more even
                // though it is then hidden.
                showGoals = false;
            }

            foreach (var goalDebug in goalDebugs)
            {
                // The colour is set on the skin's button style, so after the loop buttons keep the
                // last goal's colour.
                GUI.skin.button.normal.textColor = goalDebug.valid ? Color.green : Color.red;
                if (GUILayout.Button(goalDebug.goal.title + "(" + goalDebug.goal.targetName + ")", GUILayout.Height(100)))
                {
                    // Collecting does not remove the goal from the snapshot; it stays listed and
                    // can be clicked again.
                    GameMaster.goals.CollectGoal(goalDebug.goal, false);
                }
            }
            GUILayout.EndScrollView();
        }

        if (showDebug)
        {


            if (GUI.Button(new Rect(200, 50, 100, 50), "Hide"))
            {
                showDebug = false;
            }

            if (GUI.Button(new Rect(300, 50, 100, 50), "Clean"))
            {
                lastMessage = string.Empty;
                page = 0;
            }

            if (GUI.Button(new Rect(400, 50, 100, 50), "UserData"))
            {
                lastMessage = ReadUserData();
                page = 0;
            }

            if (GUI.Button(new Rect(500, 50, 100, 50), "GameData"))
            {
                lastMessage = ReadGameData();
                page = 0;
            }

            if (GUI.Button(new Rect(600, 50, 100, 50), "AssetsData"))
            {
                lastMessage = ReadAssetData();
                page = 0;
            }

            // Replaces the shader on every material of every MeshRenderer under the world with the
            // world's eloo shader and sets _Cutoff to 0.5.
            if (GUI.Button(new Rect(700, 50, 100, 50), "GPU"))
            {
                var renderers = GamePlay.world.gameObject.GetComponentsInChildren<MeshRenderer>();

                foreach (MeshRenderer mRenderer in renderers)
                {
                    foreach (Material currentMat in mRenderer.materials)
                    {
                        Dev.Log(currentMat.shader.name + " set to Standard");
                        currentMat.shader = GamePlay.world.eloo;
                        currentMat.SetFloat("_Cutoff", 0.5f);
                    }
                }
            }


            // The text is shown in 5000-character pages. With 12000 characters, pages 0 and 1 show
            // "+" because 5000 and 10000 are below 12000; page 2 does not because 15000 is not.
            if ((page + 1) * 5000 < lastMessage.Length)
            if (GUI.Button(new Rect(800, 50, 50, 50), "+" + page))
            {
                page += 1;
            }

            if (page > 0)
            if (GUI.Button(new Rect(850, 50, 50, 50), "-"))
            {
                page -= 1;
            }

            GUILayout.BeginArea(new Rect(0, 100, Screen.width, Screen.height - 100));
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));
            // Shows one slice starting at page*5000, with length capped by what remains. For 12000
            // characters, page 2 gives Substring(10000, 2000).
            GUILayout.TextField(instance.lastMessage.Substring(page * 5000, Mathf.Min(5000, instance.lastMessage.Length - page * 5000)));
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }


        // Send Log appears only when player data exists, snooping mode is off, hide is false and
        // developer_mode is positive. It passes true to StreamDebug, unlike the automatic uploads.
        if (Master.player.data != null && !Master.snoopingMode && !hide)
        {
            if (Player.Data.meta.developer_mode > 0)
            {
                if (GUI.Button(new Rect(Screen.width * 0.7f, 0, Screen.width * 0.1f, 50), "Send Log"))
                {
                    StartCoroutine(Master.server.StreamDebug(true));
                }
            }
        }
        
    }
}
