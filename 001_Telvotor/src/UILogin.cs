/*
 * Drives the login screen. Once the game dictionary has loaded, it fills the intro buttons with
 * localized text. Button presses become login coroutines on Master.server, or web pages shown
 * through UIRemindPassword. The passcode, password and Facebook-handler login paths each start
 * their coroutine, record a loading step and enable the loading screen. The static instance is set
 * in Awake, and the event handlers are removed again in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILogin : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach it from their own Start.
    /// </summary>
    public static UILogin instance;
	public InputField login;
	public InputField passcode;
    public InputField password;
	public GameObject loginPanel;
	public GameObject icloudButton;
	public GameObject loginPasscodeScreen;
	public GameObject introScreen;
	public GameObject welcomeScreen;
	public Text startNewGameText;
	public Text startIcloudText;
	public Text startPasscodeText;
	public Text startFacebookText;
	public Text startReefkingWelcomeText;
	public Text startReefkingNewGameText;
	public Text helpButtonText;
	public AnimatedReefking reefKing;
	public GameObject facebookConnectButtonObj;

    void Awake ()
    {
		facebookConnectButtonObj.SetActive(false);
		instance = this;
        reefKing.Show();
    }

	void Start()
	{
        // Text is filled right away only when the dictionary exists and already holds texts. If
        // the instance is missing or still empty, this waits for the initialized event instead.
        if (GameDictionary.instance == null)
        {
            GameDictionary.OnGameDictionaryIntialized += GameDictionary_OnGameDictionaryIntialized;
        }
        else if (GameDictionary.instance.texts.Count == 0)
        {
            GameDictionary.OnGameDictionaryIntialized += GameDictionary_OnGameDictionaryIntialized;
        }
        else
        {
            GameDictionary_OnGameDictionaryIntialized();
        }
    }

    private void Server_OnHackMe(string passcode)
    {
        // Passes a passcode from the server event into the normal passcode login path, so it also
        // logs a step and shows the loading screen.
        LoginViaPasscode(passcode);
    }

    void Update()
    {
    }
	void OnDisable()
	{
		Debug.Log("UI Login disabled");
		Destructor();
	}
	void Destructor()
	{
		// Removing a handler that was never added leaves the event unchanged, so this is harmless
		// on every disable.
		GameDictionary.OnGameDictionaryIntialized -= GameDictionary_OnGameDictionaryIntialized;
        Server.OnHackMe -= Server_OnHackMe;
	}

    private void GameDictionary_OnGameDictionaryIntialized()
    {
        Debug.Log("GameDictionary_OnGameDictionaryIntialized: Load Text");
        startNewGameText.text = GameDictionary.GetText("intro_start_new_game");
        startIcloudText.text = GameDictionary.GetText("intro_start_icloud");
        startPasscodeText.text = GameDictionary.GetText("intro_start_passcode");
        startFacebookText.text = GameDictionary.GetText("intro_start_facebook");
        helpButtonText.text = GameDictionary.GetText("intro_help");
        startReefkingWelcomeText.text = GameDictionary.GetText("intro_start_box_text");
        // The welcome box and the new-game box read the same dictionary key, so both show
        // identical text.
        startReefkingNewGameText.text = GameDictionary.GetText("intro_start_box_text");
        Debug.Log("GameDictionary_OnGameDictionaryIntialized: Loaded Text count:" + GameDictionary.instance.texts.Count);
        Debug.Log("GameDictionary_OnGameDictionaryIntialized: intro_start_box_text =" +GameDictionary.GetText("intro_start_box_text"));
    }

    public void Help()
    {   
        ForgotPassword();
    }

	public void KeyChainButton()
	{
		Dev.Log("keychain");
		Master.instance.initalizer.LoginViaKeychain();
	}

    public void HelpWiki()
    {
        // The page opens unless a loading screen is both flagged as showing and enabled. During
        // loading the press is dropped, not queued.
        if (!Master.showingLoadingScreen || !Master.instance.loadingScreen.enabled)
        {   // wait for loading
            UIRemindPassword.instace.ShowUrl(MasterData.game.appConfig.wiki_url);
            loginPanel.SetActive(false);
        }
    }

	public void ShowWelcomeScreen()
	{
		introScreen.SetActive(false);
		loginPasscodeScreen.SetActive(false);
		// Only the intro and passcode screens are hidden here; the welcome screen is not
		// activated, and control passes to the initializer's new-game flow.
		Master.instance.initalizer.StartNewGame();
	}
	public void DeviceDetectedScreen()
	{
		introScreen.SetActive(true);
		welcomeScreen.SetActive(false);
		loginPasscodeScreen.SetActive(false);
	}
	public void ShowLoginPasscode()
	{
        UIRemindPassword.instace.ShowUrl(MasterData.game.appConfig.domain_web+"passcode.php");
	}
    public void TryToLogin()
    {
        // The coroutine starts before the step is logged and the loading screen is enabled. The
        // login result is handled inside the server coroutine, not here.
        StartCoroutine(Master.server.LoginUserByLogin(login.text, password.text));
        Master.instance.initalizer.LogLoadingStep("loged in via pass");
        Master.instance.loadingScreen.enabled = true;
    }
    public void LoginViaPasscode(string pass = "")
    {
        StartCoroutine(Master.server.LoginViaPasscode(pass));
        Master.instance.initalizer.LogLoadingStep("loged in via passcode");
        Master.instance.loadingScreen.enabled = true;
    }

    public void ForgotPassword()
    {
		UIRemindPassword.instace.ShowUrl(MasterData.game.appConfig.domain_web+"resetPasscode.php");
		loginPanel.SetActive(false);
    }

    private void FacebookIntegration_OnLoadedUserSucessfull()
    {
        StartCoroutine(Master.server.LoginUserByFacebookSecrect());
        Master.instance.initalizer.LogLoadingStep("Loged in via facebook");
        Master.instance.loadingScreen.enabled = true;
    }

    public void Facebook()
    {
        // Unlike the handler above, this starts the Facebook login without logging a loading step
        // or enabling the loading screen.
        StartCoroutine(Master.server.LoginUserByFacebookSecrect());
    }
}
