/*
 * Draws the startup loading screen with Unity's immediate-mode GUI: a background, rising bubbles,
 * a progress bar, a help button, a version label and a hidden developer-console button. Start
 * loads the textures from Resources and seeds the bubbles. Update fades the screen out through
 * visiblity once hideProcess is set and no instruction is showing, then disables the component.
 * OnGUI draws while Master.showingLoadingScreen is true, and once GameMaster.loaded is true it
 * sets hideProcess and calls Master.game.StartGame. The static fields progress, debug,
 * showInstruction and hideProcess are shared with other classes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
[Serializable]
public class LoadingScreen : MonoBehaviour
{
	public Master master;
	public static string debug = null;
	public GUISkin skin;
	public Texture2D loadingBackground;
	public Texture2D loadingBar;
	public Texture2D loadingPixel;
	public Texture2D ralretiaLogo;
	public Texture2D bubble;

	public Texture2D notificationBackground;
	public Texture2D notificationExclamation;

	public static float progress = 0;
	public float progress2 = 0;

	public static LoadingScreen instance;

	public string tipText = string.Empty;

	public string loadingText = "";
	public float progres;

	public float popINTop;

	public static bool showInstruction;

	private bool isIpad;

	public AsyncOperation async = null;
	public bool worldReady = false;

	public Texture2D[] instruction;
    
	int bubbleCount = 20;
	private Vector2[] bubbles;
	private int instructionStep = 0;

	private bool showDebug = false;

	private GUISkin defaultskin;

    public static bool hideProcess;

	[SerializeField]
	public Debugger2 debugger = new Debugger2();

    void Start ()
	{
		loadingBackground = Resources.Load("LoadingScreen/bg-loading") as Texture2D;
		loadingBar = Resources.Load("LoadingScreen/background") as Texture2D;
		loadingPixel = Resources.Load("LoadingScreen/pixel") as Texture2D;
		ralretiaLogo = Resources.Load<Texture2D> ("LoadingScreen/ralretia-poweredby");
		skin = Resources.Load("LoadingScreen/skin") as GUISkin;

		bubble = Resources.Load("LoadingScreen/bubble") as Texture2D;

		notificationBackground = Resources.Load<Texture2D>("LoadingScreen/ui-box-notification");
		notificationExclamation = Resources.Load<Texture2D>("loadingScreen/icon-notification");

		// Starts the pop-in panel above the screen at -1.07 screen heights. Update eases it toward
		// -0.75 once tipText is non-empty. With a 1000-pixel screen it moves from -1070 toward
		// -750.
		popINTop = Screen.height * -1.07f;

		bubbles = new Vector2[bubbleCount];
		for (int i = 0; i < bubbleCount; i ++)
		{
			// Each bubble starts between one and two screen heights down, below the visible area,
			// and rises into view as OnGUI grows bubbleOffset.
			bubbles[i] = new Vector2(UnityEngine.Random.Range(0,Screen.width),UnityEngine.Random.Range(Screen.height,Screen.height*2));
		}
	}

    const string constHelpMessage = "Having problems? Contact support@helpdesk.example for help!";

    /// <summary>
    /// Falls back to the built-in English text when the dictionary does not exist or has no texts
    /// loaded yet. Otherwise it returns the localized help_loading_screen entry.
    /// </summary>
    private static string helpMessage
    {
        get
        {
            if(GameDictionary.instance == null)
            {
                return constHelpMessage;
            }
            else if(GameDictionary.instance.texts.Count == 0)
            {
                return constHelpMessage;
            }
            else
            {
                return GameDictionary.GetText("help_loading_screen");
            }
        }
    }

	[Serializable]
	public class Debugger2
	{
		public bool hi;
		public bool loadedgm;
		public bool loadinggm2;
		public bool loadingm;
		public bool sw;
		public bool ready;
		public bool start;
		public bool user;
		public bool assets;

		public void Update()
		{
			hi = hideProcess;
			loadedgm = GameMaster.loaded;
			loadinggm2 = GameMaster.loading2;
			loadingm = GameMaster.loading;
			sw = showInstruction;
			ready = Master.gameReady;
			start = GameMaster.gameStarted;
			user = Master.instance.initalizer.userReady;
			assets = Master.instance.initalizer.assetsReady;

            Dev.Log(JsonUtility.ToJson(this) + JsonUtility.ToJson(Master.instance.initalizer.log));
		}
	}
    public float visiblity = 1f;
    public float factorTest = -0.1f;

    private int helpPresses = 0;
	// Update is called once per frame
	void Update ()
	{
		// Runs every frame while the component is enabled, so the flag snapshot is logged once per
		// frame.
		debugger.Update();

		if (tipText != string.Empty)
		{
			// Lerp with a factor of 3*deltaTime gives an exponential ease that slows as the panel
			// nears its target.
			popINTop = Mathf.Lerp(popINTop, Screen.height * -0.75f, 3f * Time.deltaTime);
		}

        if (hideProcess)
        {
            if(showInstruction == false)
            {
                // Falls at 1 per second, so a fade from 1 takes about a second. It waits while
                // showInstruction is true.
                visiblity -= 1f * Time.deltaTime;
                if (visiblity < 0.01f)
                {
                    // Disabling the component also stops OnGUI. Clearing hideProcess lets the
                    // fade-in branch run if the component is enabled again.
                    enabled = false;
                    LoadingScreen.hideProcess = false;
                }                
            }
        }
        else
        {
            if(visiblity < 1)
            {
                // Rises at 1 per second. Because the check comes before the add, the value can end
                // slightly above 1.
                visiblity += 1f * Time.deltaTime;
            }
        }
    }
    private void ShowHelp()
    {
        // Counts help presses. A count of exactly 3 lets the hidden console button open the
        // console on a registered device.
        helpPresses++;
        // Shows the help text as an error dialog with four labelled choices. Master.LogError
        // decides what each choice does.
        Master.LogError(helpMessage, true, new string[] { "HELP", "Log off", "Try Again", "Wait" }, "Connection");
    }

    public void ShowInstruction()
	{
		showInstruction = true;       
	}

	/// <summary>
	/// Setting async switches OnGUI's progress formula to the scene-load half of the bar. The debug
	/// text is built once, right after the load starts.
	/// </summary>
	public IEnumerator LoadALevel(string levelName)
	{
		async = Application.LoadLevelAsync(levelName);
		
	   debug = "Loading Scene" + (async.progress*100f).ToString();
		loadingText = "Loading Game";
		yield return async;
	}

	float y;
	float bubbleOffset;

	void OnGUI()
	{
		// OnGUI can run several times per frame (layout and repaint events), so the offset
		// advances once per GUI event rather than once per frame.
		bubbleOffset += Time.deltaTime * 50f;

		GUI.contentColor = Color.white;

		// The alpha applies to everything drawn after this line, so the whole screen fades with
		// visiblity.
		GUI.color = new Color(1, 1, 1, visiblity);
			if (Master.showingLoadingScreen)
			{
				
				GUI.skin = skin;
				GUI.DrawTexture (new Rect (0, 0 , Screen.width, Screen.height), loadingBackground);
				for(int i =0; i < bubbleCount; i ++)
				{
					float y = bubbles[i].y - bubbleOffset;
					GUI.DrawTexture(new Rect(bubbles[i].x,y,64,64),bubble);

					// A bubble that has risen above y = -100 gets its base y reset while keeping
					// its x.
					if (y < -100)
					{
						bubbles[i].y = Screen.height + 10;
					}
				}
				GUI.DrawTexture (new Rect (0, Screen.height * 0.96f, Screen.width, Screen.height * 0.04f), loadingBar);
			
				
				// The help icon is loaded from Resources on every GUI call.
				GUI.DrawTexture (new Rect (Screen.width*0.9127994f, 0, Screen.width*0.0752245f, Screen.width*0.0752245f), Resources.Load ("LoadingScreen/help") as Texture2D);
				GUI.Label (new Rect (Screen.width*0.8927994f, Screen.width*0.0752245f, Screen.width*0.1152245f, Screen.width*0.0752245f), "HELP?", "help-text");
				
				// Invisible button over the help icon: 10% of the screen width wide and about
				// 18.7% of the screen height tall.
				if (GUI.Button (new Rect (Screen.width*0.90041167f, 0, Screen.width*0.1f, Screen.height*0.1870706f), string.Empty))
				{
					ShowHelp ();
				}

				

				if(async != null)
			{
					// Scene loading fills the upper half of the bar: async.progress 0.4 gives 0.5
					// + 0.2 = 0.7. Before a load starts, readyCount/10 is used, so readyCount 3
					// gives 0.3.
					progres = 0.5f + async.progress*0.5f;
			}
			else
			{
                    progres = Master.instance.initalizer.readyCount/10f;

            }


				// Every outstanding required asset lowers the target by 1%. Five pending files
				// lower 0.7 to 0.65.
				progres -= Master.assetsUpdater.requiredCount *0.01f;

				if(Master.assetsUpdater.requiredCount <= 0)
				{
					// progress2 eases toward the target at a rate of deltaTime, so the bar fills
					// smoothly instead of jumping.
					progress2 = Mathf.Lerp(progress2,progres,1f * Time.deltaTime);
					GUI.DrawTexture(new Rect(0,Screen.height * 0.964f,Screen.width*progress2,Screen.height*0.036f),loadingPixel);
		
                        GUI.Label(new Rect(0, Screen.height * 0.9726670f, Screen.width, Screen.height * 0.01667f), "[" + LoadingScreen.debug + "]", "loading-description");
                        GUI.Label(new Rect(0, Screen.height * 0.974f, Screen.width, Screen.height * 0.01667f), loadingText, "loading-text");
				}
				else
				{
                    // While required files are still downloading, the bar shows
                    // downloadedFiles/requiredCountt. For example, 5 of 20 files gives 0.25.
                    progress2 = Mathf.Lerp(progress2,(float)Master.assetsUpdater.downloadedFiles/(float)Master.assetsUpdater.requiredCountt,1f * Time.deltaTime);
					GUI.DrawTexture(new Rect(0,Screen.height * 0.964f,Screen.width*progress2,Screen.height*0.036f),loadingPixel);
					     
                        GUI.Label(new Rect(0, Screen.height * 0.9726670f, Screen.width, Screen.height * 0.01667f), "[" + LoadingScreen.debug + "]", "loading-description");
                        // Overwrites loadingText on each pass so the download count stays current.
                        loadingText = "Downloading Only Required Assets " + Master.assetsUpdater.downloadedFiles.ToString () + "/" + Master.assetsUpdater.requiredCountt.ToString ();
					    GUI.Label(new Rect(0,Screen.height * 0.974f,Screen.width,Screen.height*0.01667f),loadingText,"loading-text");			

				}
				// Logo anchored at the bottom right, sized from the screen height so it keeps its
				// aspect ratio.
				GUI.DrawTexture(new Rect(Screen.width -(Screen.height*0.185f), Screen.height * 0.88f, Screen.height*0.18f, Screen.height*0.065f), ralretiaLogo);
			}


		// Checked on each OnGUI call, so StartGame is called on every GUI event while
		// GameMaster.loaded stays true and the component is still enabled.
		if (GameMaster.loaded)
		{
				hideProcess = true;
				Master.game.StartGame ();
		}
	
		// Changes the loaded skin asset's label style in place.
		skin.label.fontSize = 17;
		skin.label.alignment = TextAnchor.UpperLeft;
		GUI.contentColor = new Color(1,1,1,0.5f);
		// Half-transparent top-left label with the app version and the game-data version.
		GUI.Label(new Rect(0,0,200,200),"build" + Application.version + "\nXML:" + Master.data.gameData.version);
		
		// The console overlay shows Debugger.instance.lastMessage below a Hide button.
		if (showDebug)
		{
			GUI.skin = null;
			if (GUI.Button(new Rect(0,0,100,50), "Reset"))
			{
			}
			
			if (GUI.Button (new Rect (200, 0, 100, 100), "Hide"))
			{
				showDebug = false;
			}
			
			GUILayout.BeginArea (new Rect (0, 100, Screen.width, Screen.height - 100));
			GUILayout.TextArea(Debugger.instance.lastMessage);
			GUILayout.EndArea ();

			if (GUI.Button(new Rect(0,50,100,50), "Console"))
			{
				showDebug = true;
				Dev.devMode = true;
			}
		}
		else
		{

			// Clears the button backgrounds on the current skin so the button below draws nothing
			// visible.
			GUI.skin.button.normal.background = null;
			GUI.skin.button.hover.background = null;
			GUI.skin.button.onHover.background = null;
			GUI.skin.button.onFocused.background = null;

			// Hidden 100×100 button at the left edge, 200 pixels down.
			if (GUI.Button(new Rect(0,200,100,100), string.Empty))
			{
				// The console opens only for registered device IDs, also after exactly three help
				// presses.
				if(Master.data.gameData.devDevices.Contains(SystemInfo.deviceUniqueIdentifier))
				{
					showDebug = true;
					Dev.devMode = true;
					Behind.devMode = true;
					// Turns developer mode on for Dev and Behind, then calls
					// StreamDebug(false,false) on the server.
					Master.server.StreamDebug(false,false);
					
				}
				
				if (helpPresses == 3 && Master.data.gameData.devDevices.Contains(SystemInfo.deviceUniqueIdentifier))
				{
					showDebug = true;
					Dev.devMode = true;
					Behind.devMode = true;
					Master.server.StreamDebug(false,false);
				}
				if(helpPresses == 3 && Master.data.gameData.devDevices.Contains(SystemInfo.deviceUniqueIdentifier))
				{
					showDebug = true;
					Dev.devMode = true;
					Behind.devMode = true;
				}
			} 
		}
	}
}
