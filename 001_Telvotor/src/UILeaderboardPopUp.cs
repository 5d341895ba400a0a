/*
 * A profile popup for a leaderboard user, created on first access to instance from a Resources
 * prefab under the gameplay popups parent. SetUp fills the texts, avatar and flag, and computes
 * progress within the current level. AnimatedShow registers the object's name as open with the
 * gameplay UI master, and TurnOff removes that name and destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardPopUp : UIViewController
{
    const string prefabName = "UILeaderboardPopUp";

    static UILeaderboardPopUp _instance;

    public int userID;

    public Text userNameText;
    public Text locationText;
    public Text xpText;
    public Text levelText;

    public RawImage userImage;
    public RawImage flag;

    public Image xpFillBarImage;

    public GameObject messageButtonObj;
    public GameObject addToFriendsButtonObj;

    /// <summary>
    /// After TurnOff destroys the object, Unity's overloaded null check treats _instance as null,
    /// so the next access loads a fresh copy.
    /// </summary>
    public static UILeaderboardPopUp instance
    {
        get
        {
            if (_instance == null)
            {
                UILeaderboardPopUp prefab = Resources.Load<UILeaderboardPopUp>(UIMasterGamePlay.uiPrefabsPath + UILeaderboardPopUp.prefabName);
                UILeaderboardPopUp._instance = Instantiate<UILeaderboardPopUp>(prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
                _instance.master = FindObjectOfType<UIMaster>();
            }

            return UILeaderboardPopUp._instance;
        }

        set
        {
            _instance = value;
        }
    }

    public override void Start()
    {
        messageButtonObj.SetActive(false);
        addToFriendsButtonObj.SetActive(false);
    }

    public void SetUp(Leaderboard.User user, Texture userAvatarTexture)
    {
        userNameText.text = user.user_name;
        locationText.text = user.location;
        instance.xpText.text = string.Format("{0:n0}", int.Parse(user.xp));
        levelText.text = user.level;

        userImage.texture = userAvatarTexture;

        flag.texture = GameResources.UIResources.GetFlagByName(user.flag);

        userID = user.user_id;

        int level = int.Parse(user.level);

        // levels is zero-based, and levels[level - 1].xp is the threshold for leaving the current
        // level. Level 1 uses 0 as its lower bound.
        int nextLevelXP = MasterData.game.levels[level - 1].xp; //-1 - indexovane od 0 , -1- dalsi level na ziskanie

        float xpNowhas = float.Parse(user.xp);


        int levelMinus1Xp = (level != 1) ? MasterData.game.levels[level - 2].xp : 0;

        // For example, level 3 with levels[1].xp 200, levels[2].xp 500 and 350 XP fills
        // (350-200)/(500-200) = 0.5.
        xpFillBarImage.fillAmount = (xpNowhas - levelMinus1Xp) / (nextLevelXP - levelMinus1Xp);
    }

    public void AddFriend()
    {
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.addfriend, string.Empty);
    }
    public void Snoop()
    {
            Master.instance.SnoopUser(userID);
    }
    public void MessageUser()
    {

        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.composeMessage, userNameText.text);
    }

    public void TurnOff()
    {
        // Loops because AnimatedShow adds the name on every call, so the list can hold it more
        // than once.
        while (UIMasterGamePlay.instance.viewControllersCurrentlyOn.Contains(gameObject.name))
        {
            UIMasterGamePlay.instance.viewControllersCurrentlyOn.Remove(gameObject.name);
        }
        Destroy(gameObject);
    }

    public override void AnimatedShow(TweenTypes tweenType, float speed = 1.0f)
    {
        UIMasterGamePlay.instance.viewControllersCurrentlyOn.Add(gameObject.name);

        Animate(tweenType, speed);
        Show();
    }
}
