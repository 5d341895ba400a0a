/*
 * Shows web pages inside the game in a singleton popup. ShowWebWithID builds a fresh web view,
 * takes the URL for the requested page from the app config, and loads it in a fixed frame. Unless
 * the page is full-screen, it also shows a cancellable waiting box. Web view callbacks reveal the
 * page and complete the waiting box, or hide the controller on a close request, a page error or a
 * message with a "hide" argument. AlphaAnimationHide tears the web view down through the uniweb
 * setter and may return to gameplay. The static waitingBox and uniwebEnabled fields carry state
 * between a load request and its callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWikiDotViewController : UIViewController
{
    /// <summary>
    /// Every member has its own case in ShowWebWithID's switch.
    /// </summary>
    public enum Pages
    {
        email,
        activity,
        messages,
        friends,
        community,
        support,
        password,
        composeMessage,
        username,
        showeUser,
        addfriend,
        reportBug,
        contact,
        credits,
        news,
        help,
        annoucments,
        start
    }

    #region Instance variables

    private const string prefabName = "UIWikiDotViewController";
    private static UIWikiDotViewController _instance;
    /// <summary>
    /// ShowWebWithID sets this to 2 for the start and annoucments pages and to -1 for the rest.
    /// Uniweb_OnLoadComplete fades the controller in only when it is 2.
    /// </summary>
    public int loadedWebID = 0;
   
    #endregion

    #region Properties

    /// <summary>
    /// Creates the popup the first time it is read: the prefab is loaded from Resources and
    /// instantiated under the popups parent. Static methods such as ShowWebWithID go through this
    /// getter, so calling them creates the controller.
    /// </summary>
    public static UIWikiDotViewController instance
    {
        get
        {
            if (_instance == null)
            {
                UIWikiDotViewController prefab = Resources.Load<UIWikiDotViewController>(UIMasterGamePlay.uiPrefabsPath + prefabName);

                _instance = Instantiate(prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
                _instance.master = FindObjectOfType<UIMaster>();
            }

            return _instance;
        }
        set
        {
            _instance = value;
        }
    } // Property instance

    #region UniWebView

    [SerializeField]
    private UniWebView _uniweb = null;
    GameObject _uniwebGO;

    public UniWebView uniweb
    {
        get
        {
            if (_uniweb != null)
            {
                return _uniweb;
            }
            else
            {
                return null;
            }

        }

        // Only assigning null while a view exists has any effect; any other assignment is ignored.
        // The view is stopped, hidden and its cache cleared, the five handlers CreateUniWeb added
        // are removed, then the component and its GameObject are destroyed.
        set
        {
            if (value == null && _uniweb != null)
            {                
                _uniweb.Stop();
                _uniweb.Hide();
                _uniweb.CleanCache();
                _uniweb.OnPageFinished -= _uniweb_OnPageFinished;
                _uniweb.OnPageStarted -= Uniweb_OnLoadBegin;
                _uniweb.OnShouldClose -= Uniweb_OnShouldClose;
                _uniweb.OnPageErrorReceived -= Uniweb_OnPageErrorReceived;
                _uniweb.OnMessageReceived -= Uniweb_OnReceivedMessage;                

                Destroy(_uniweb);
                _uniweb = null;

                if (_uniwebGO != null)
                {
                    Destroy(_uniwebGO);
                }
            }
        }
    }

    #endregion
    #endregion




    /// <summary>
    /// Tears down any existing view first, so handlers from an earlier page don't stack. Then it
    /// builds a new GameObject with a web view, disables its back button and subscribes the page
    /// and message handlers.
    /// </summary>
    public void CreateUniWeb()
    {
        if (instance._uniweb != null)
        {
            uniweb = null;
        }

        _uniwebGO = new GameObject("UniWebView");
        _uniweb  = instance._uniwebGO.AddComponent<UniWebView>();
        _uniweb.OnPageFinished += this._uniweb_OnPageFinished;
        _uniweb.OnPageStarted += Uniweb_OnLoadBegin;
        _uniweb.OnShouldClose += Uniweb_OnShouldClose;
        _uniweb.SetBackButtonEnabled(false);
        _uniweb.OnPageErrorReceived += Uniweb_OnPageErrorReceived;
        _uniweb.OnMessageReceived += Uniweb_OnReceivedMessage;
    }

    #region Uniweb

    /// <summary>
    /// Stores the value as the player's email only when field is "email"; any other field is
    /// ignored.
    /// </summary>
    public void Closed(string field = "", string value = "")
    {
        if (field == "email")
        {
            Dev.LogError("robi email: " + value);
            Master.player.data.email = value;
        }
    }

    /// <summary>
    /// Replaces each "[userid]" in a configured URL with the player's user_name. For example,
    /// "/[userid]/friends" with the name "reefy" becomes "/reefy/friends".
    /// </summary>
    static string replaceConfig(string data)
    {
        data = data.Replace("[userid]", Master.player.data.user_name);
        return data;
    }

    /// <summary>
    /// Runs for each finished page: slides the view in from the bottom over 0.4 s, turns on the
    /// loading spinner, shows a toolbar with a "Close" done button, then hands off to
    /// Uniweb_OnLoadComplete.
    /// </summary>
    void _uniweb_OnPageFinished(UniWebView webView, int statusCode, string url)
    {
        Debug.Log("Website loaded");
        _uniweb.Show(true, UniWebViewTransitionEdge.Bottom, 0.4f);
        _uniweb.SetShowSpinnerWhileLoading(true);
        _uniweb.SetShowToolbar(true, true, true, false);
        _uniweb.SetToolbarDoneButtonText("Close");

        Uniweb_OnLoadComplete(webView, statusCode == 1, string.Empty);
    }

    /// <summary>
    /// Always starts from a new web view, then chooses a URL by page, loads it and decides whether
    /// a waiting box covers the load.
    /// </summary>
    public static void ShowWebWithID(Pages page, string detail = "", bool backToGameplay = true)
    {
        instance.CreateUniWeb();

        if (instance == null)
        {
            Debug.LogError("NULL");
        }

        // Stored for AlphaAnimationHide, MenuButton and AnimatedShow, which use it to decide
        // whether to return to gameplay or the menu.
        instance.backToGamePlay = backToGameplay;
        bool fullscreen = false;

        instance.uniweb.enabled = true;

        print(page);
        Debug.Log("Web view");

        instance.uniweb.SetShowToolbar(false);

        
        // Defaults to -1 before the switch, so pages with no assignment of their own are treated
        // as non-full-screen.
        instance.loadedWebID = -1;
        switch (page)
        {
            // With an empty start_url this case sets no URL, leaves loadedWebID at -1 and
            // fullscreen false, so a waiting box is still shown.
            case Pages.start:
                if (Master.data.gameData.appConfig.start_url != string.Empty)
                {
                    instance.loadedWebID = 2;
                    instance.uniweb.url = Master.data.gameData.appConfig.start_url;
                    fullscreen = true;
                }
                break;
            case Pages.showeUser:
                instance.loadedWebID = -1;
                instance.uniweb.url = Master.data.gameData.appConfig.wiki_url + "/members/" + detail;
                break;
            case Pages.help:
                instance.loadedWebID = -1;
                instance.uniweb.url = replaceConfig(Master.data.gameData.appConfig.reef_help_url);
                break;
            // The email, password and username pages pass the server session id as ssid in the
            // query string.
            case Pages.email:
                instance.loadedWebID = -1;
                instance.uniweb.url = MasterData.appConfig.domain_web + "setEmail.php?ssid=" + Master.server.ssid;
                break;
            case Pages.messages:
                instance.uniweb.url = replaceConfig(Master.data.gameData.appConfig.wiki_messages_url);
                break;
            case Pages.friends:
                instance.loadedWebID = -1;
                instance.uniweb.url = replaceConfig(Master.data.gameData.appConfig.wiki_friends_url);
                break;
            case Pages.community:
                instance.uniweb.url = replaceConfig(Master.data.gameData.appConfig.wiki_forum_url);
                break;
            case Pages.credits:
                instance.uniweb.url = Master.data.gameData.appConfig.domain_web + "settingsCredits.php";
                break;
            case Pages.reportBug:
                instance.loadedWebID = -1;
                instance.uniweb.url = MasterData.appConfig.domain_web + "bug.php";
                break;
            case Pages.contact:
                instance.loadedWebID = -1;
                instance.uniweb.url = MasterData.appConfig.domain_web + "contact.php";
                break;
            case Pages.support:
                instance.loadedWebID = -1;
                instance.uniweb.url = Master.data.gameData.appConfig.wiki_support_url + string.Empty;
                Debug.Log("loading " + instance.uniweb.url);
                break;
            case Pages.activity:
                instance.uniweb.url = replaceConfig(Master.data.gameData.appConfig.wiki_activity_url);
                break;
            case Pages.password:
                instance.loadedWebID = -1;
                instance.uniweb.url = MasterData.appConfig.domain_web + "changePassword.php?ssid=" + Master.server.ssid;
                break;
            case Pages.addfriend:
                instance.uniweb.url = Master.data.gameData.appConfig.wiki_url + "/addfriend.php?id=" + detail;
                Debug.Log(instance.uniweb.url);
                break;
            case Pages.username:
                instance.loadedWebID = -1;
                instance.uniweb.url = MasterData.appConfig.domain_web + "changeUsername.php?ssid=" + Master.server.ssid;
                break;
            case Pages.composeMessage:
                // The member detail is used twice: in the member path and as the r parameter.
                instance.uniweb.url = Master.data.gameData.appConfig.wiki_url + "/members/" + detail + "/messages/compose/?r=" + detail;
                break;
            case Pages.news:
                instance.uniweb.url = replaceConfig(Master.data.gameData.appConfig.wiki_news_url);
                break;
            case Pages.annoucments:
                Debug.Log("annoucments");
                instance.uniweb.url = Master.data.gameData.appConfig.annoucements_url;
                fullscreen = true;
                instance.loadedWebID = 2;
                break;
            default:
                instance.uniweb.url = Master.data.gameData.appConfig.wiki_url + "/";
                break;
        }

        // The view spans the full screen height and is 100 px narrower than the screen, e.g. 980
        // px wide on a 1080 px screen.
        instance.uniweb.Frame = new Rect(0, 0, (Screen.width - 100), Screen.height);
        instance.uniweb.Load(instance.uniweb.url);


        // Reset so that the first completed load of this request slides the view in from the top.
        uniwebEnabled = false;
        if (!fullscreen)
        {
            // Only non-full-screen pages get a waiting box; its cancel action hides this
            // controller and returns to gameplay if backToGameplay is set.
            waitingBox = UIWaitingBox.NewWithUIHideCancel(instance, backToGameplay);
            waitingBox.BringToFront();
        }
        else
        {
            Debug.Log("Web view");
        }
    }

    /// <summary>
    /// Box opened by the last non-full-screen ShowWebWithID; Uniweb_OnLoadComplete completes it.
    /// </summary>
    public static UIWaitingBox waitingBox;
    bool backToGamePlay = false;
    #endregion

    /// <summary>
    /// Hides the popup as soon as it starts, so it only appears once a page load or AnimatedShow
    /// shows it.
    /// </summary>
    public override void Start()
    {
        Debug.Log("Web view");
        Hide();
        base.Start();
    }

    /// <summary>
    /// AlphaAnimationHide already tears the view down, so the assignment after it finds no view and
    /// does nothing. Returning true lets the close go ahead.
    /// </summary>
    bool Uniweb_OnShouldClose(UniWebView webView)
    {
        AlphaAnimationHide();
        uniweb = null;

        return true;
    }

    void Uniweb_OnPageErrorReceived(UniWebView webView, int errorCode, string errorMessage)
    {
        AlphaAnimationHide();
    }

    void Uniweb_OnLoadBegin(UniWebView webView, string loadingUrl)
    {
        
    }

    /// <summary>
    /// Any message whose arguments include a "hide" key closes the popup, whatever its value.
    /// </summary>
    void Uniweb_OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        if (message.Args.ContainsKey("hide"))
        {
            AlphaAnimationHide();
        }
    }

    /// <summary>
    /// Fades the controller in only for full-screen pages. The view is shown from the top once per
    /// ShowWebWithID call, and the waiting box, if any, is completed.
    /// </summary>
    void Uniweb_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (loadedWebID == 2)
        {
            AlphaAnimationShow();
        }


        if (!uniwebEnabled)
        {
            uniwebEnabled = true;
            instance.uniweb.Show(true, UniWebViewTransitionEdge.Top, 0.4f);
        }

        if (waitingBox != null)
        {
            waitingBox.Complete();
        }
    }

    /// <summary>
    /// Checks _instance directly, so unlike the instance property it never creates the popup.
    /// </summary>
    public static bool isLoaded
    {
        get
        {
            return _instance != null;
        }
    }

    /// <summary>
    /// False when no instance exists; otherwise whether its GameObject is active in the hierarchy.
    /// </summary>
    public static bool isShown
    {
        get
        {
            if (!isLoaded)
                return false;
            return _instance.gameObject.activeInHierarchy;
        }
    }

    #region Overrides
    
    /// <summary>
    /// Returns to gameplay first when backToGamePlay is set and snooping mode is off, then destroys
    /// the web view before the base fade.
    /// </summary>
    public override void AlphaAnimationHide()
    {
        if (backToGamePlay && !Master.snoopingMode)
        {
            UIGamePlayViewController.instance.BackToGameplay();
        }

        if (uniweb != null)
        {
            uniweb = null;
        }

        base.AlphaAnimationHide();
    }

    /// <summary>
    /// Fades out quickly at speed 0.1, and opens the main menu only when this page was opened to
    /// return to gameplay.
    /// </summary>
    public override void MenuButton()
    {
        AnimatedHide(TweenTypes.alphaOUT, 0.1f);

        if (backToGamePlay)
            UIMenuViewController.instance.AlphaAnimationShow();
    }

    /// <summary>
    /// Becomes the current screen only when backToGamePlay is set, but is always added to the list
    /// of open controllers.
    /// </summary>
    public override void AnimatedShow(TweenTypes tweenType, float speed = 1f)
    {
        if (backToGamePlay)
        {
            UIMasterGamePlay.instance.uICurrentlyOn = this.gameObject;
        }

        UIMasterGamePlay.instance.viewControllersCurrentlyOn.Add(this.name);
        Animate(tweenType, speed);
        Show();
    }

    #endregion

    #region Static

    /// <summary>
    /// False until the first completed load after ShowWebWithID; it keeps later page loads from
    /// sliding in from the top again.
    /// </summary>
    public static bool uniwebEnabled = false;

    #endregion
}
