/*
 * Runs the in-game main menu as a lazily created singleton that labels its buttons from the game
 * dictionary. Each button opens either a wiki web page or another view controller. Most panel
 * handlers fade this menu out with AlphaAnimationHide and fade the target in. The purchase and
 * leaderboard handlers only ask UIMasterGamePlay to launch their controller and leave the menu
 * visible.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuViewController : UIViewController
{
    /// <summary>
    /// Name of the prefab under UIMasterGamePlay.uiPrefabsPath that the instance getter loads from
    /// Resources.
    /// </summary>
    private const string prefabName = "UIMainMenuViewCotroller";

    private static UIMenuViewController _instance;

    public GameObject mainMenu;

    public Text backToReefLabel;

    public Text shop_button_text;
    public Text market_button_text;
    public Text store_button_text;
    public Text bonus_button_text;
    public Text discovery_button_text;
    public Text goals_button_text;
    public Text leaders_button_text;
    public Text news_button_text;
    public Text activity_button_text;
    public Text social_button_text;
    public Text support_button_text;
    public Text settings_button_text;

    public static UIMenuViewController instance
    {
        get
        {
            // Unity's null check is also true for a destroyed object, so after the menu is
            // destroyed the next access loads and instantiates a fresh copy under the loaded-menus
            // parent.
            if (_instance == null)
            {
                var prefab = Resources.Load<UIMenuViewController>(UIMasterGamePlay.uiPrefabsPath + prefabName);
                _instance = Instantiate(prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);

                // The new copy gets its UIMaster here; Start repeats the lookup in case master is
                // still unset.
                _instance.master = FindObjectOfType<UIMaster>();
            }

            return _instance;
        }
        set
        {
            _instance = value;
        }
    }


    public override void Start ()
    {
    	backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");
    	shop_button_text.text = GameDictionary.GetText("main_menu_shop");
    	market_button_text.text = GameDictionary.GetText("main_menu_market");
    	store_button_text.text = GameDictionary.GetText("main_menu_store");
    	bonus_button_text.text = GameDictionary.GetText("main_menu_bonus");
    	discovery_button_text.text = GameDictionary.GetText("main_menu_discovery");
    	goals_button_text.text = GameDictionary.GetText("main_menu_goals");
    	leaders_button_text.text = GameDictionary.GetText("main_menu_leaders");
    	news_button_text.text = GameDictionary.GetText("main_menu_news");
    	activity_button_text.text = GameDictionary.GetText("main_menu_activity");
    	social_button_text.text = GameDictionary.GetText("main_menu_social");
    	support_button_text.text = GameDictionary.GetText("main_menu_support");
    	settings_button_text.text = GameDictionary.GetText("main_menu_settings");
        if (master == null)
        {
            master = FindObjectOfType<UIMaster>();
        }
        master.animator.AddButtonAnimations(gameObject);
        // After the master's animator registers this object's buttons, every ButtonsAnimation
        // under mainMenu is set to animate its parent.
        foreach (ButtonsAnimation but in  mainMenu.GetComponentsInChildren<ButtonsAnimation>())
            but.animateParent = true;
    }
    public void ShowWebMessages()
    {
    	UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.messages);
    }
    public void ShowWebFriends()
    {
    	UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.friends);
    }
    public void ShowWebActivity()
    {
    	UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.activity);
    }
    public void ShowWebCommunity()
    {
    	UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.community);
    }
    public void ShowWebHelp()
    {
    	UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.support);
    }

    public void ShowWebSocial()
    {
        // Opens the same community page as ShowWebCommunity.
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.community);
    }
    public void ShowWebNews()
    {
    	UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.news);
    }
    public void ShowDailyReward()
    {
        // The daily reward is shown before the menu hides. ShowSettings, ShowCollections,
        // ShowGoals and ShowShop hide the menu first.
        UIDailyRewardController.instance.Show();
        AlphaAnimationHide();
    }

    public void ShowEShop()
    {
    	UIEMarketController.instance.AlphaAnimationShow();
    	AlphaAnimationHide();
    }

     public void ShowSettings()
     {
         AlphaAnimationHide();
         UISettingsViewCotroller.instance.AlphaAnimationShow();
     }

    public void ShowInAppPurchases()
    {
        // Leaves the menu visible; the purchase controller is launched through UIMasterGamePlay
        // rather than faded in directly.
        UIMasterGamePlay.instance.LaunchAppPurchaseViewController();
    }
    public void ShowCollections()
    {
        AlphaAnimationHide();
        UIFishCollectionsViewController.instance.AlphaAnimationShow();
    }

    public void ShowGoals()
    {
        AlphaAnimationHide();
        UIChallengesController.instance.AlphaAnimationShow();
    }
    public void ShowLeaderBoard()
    {
        UIMasterGamePlay.instance.LaunchLeaderBoardViewController();
    }

    public void ShowShop()
    {
        AlphaAnimationHide();
        UIShopController.instance.AlphaAnimationShow();
    }
}
