/*
 * Controls the top gameplay HUD and the switch between gameplay and menus. Start registers the
 * singleton and pads the top corners for the safe area. LoadGameUI then waits for the overlay,
 * fish detail and fish selection singletons before filling in XP, hearts, pearls, capacity, name,
 * picture and rank. GoToMenu and BackToGameplay mirror each other: the first hides the overlay,
 * slides the fish list out, switches to menu music and mutes the looped sound; the second reverses
 * each step and sets UIMasterGamePlay.showingGame back to true. IdleSwitcher hides or restores the
 * same elements and records the state in idleSwitched.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIGamePlayViewController : UIViewController
{
    public static UIGamePlayViewController instance;

    /// <summary>
    /// Holds the last turnOn value passed to IdleSwitcher and stays true until that method is first
    /// called.
    /// </summary>
    public static bool idleSwitched = true;

    public Image xpProgrssBar;
    [SerializeField] Text xpText;
    [SerializeField] Text levelText;
    public Text usernameText;
    public RawImage profilePicture;
    public Text userRankText;
    public TextMeshProUGUI pearlsText;
    [SerializeField] TextMeshProUGUI heartsText;
    float heartsCount;
    [SerializeField] RectTransform topRightRect;
    [SerializeField] RectTransform topLeftRect;

    Coroutine animateXPCoroutine;

    public Object touchPointer;
    public Object touchPointer2;

    public override void Start()
    {
        instance = this;
        if (master == null)
        {
            master = FindObjectOfType<UIMaster>();
        }
        StartCoroutine(LoadGameUI());
        Master.instance.initalizer.LogLoadingStep("UI");
        Master.instance.initalizer.LogLoadingStep("GameplayUI");

        master.animator.AddButtonAnimations(transform.parent.gameObject);

		// Half the unsafe height insets both corners. For example, a 2436-high screen with a 2358
		// safe area gives 39, so topLeft gets (39, -39) and topRight gets (-39, -39).
		if (Screen.height > Screen.safeArea.height)
		{
			topLeftRect.sizeDelta = new Vector2((Screen.height - Screen.safeArea.height) / 2, -(Screen.height - Screen.safeArea.height) / 2);
			topRightRect.sizeDelta = new Vector2(-(Screen.height - Screen.safeArea.height) / 2, -(Screen.height - Screen.safeArea.height) / 2);
		}
	}

    /// <summary>
    /// RefreshUserInfo dereferences UIGamePlayOther.instance, so this waits until the other views'
    /// Start methods have set their singletons.
    /// </summary>
    IEnumerator LoadGameUI()
    {
        yield return new WaitUntil(() => UIGamePlayOther.instance != null);
        yield return new WaitUntil(() => UIGameFishDetailsViewController.instance != null);
        yield return new WaitUntil(() => UIFishesInSelectionViewController.instance != null);
        yield return new WaitUntil(() => UIGameFishDetailsViewController.instance != null);
        RefreshUserInfo();
    }


    #region user Information
    public void RefreshUserInfo()
    {
        RefreshXP(Player.Data.experience);
        RefreshHearts(Player.Data.heartsCount);
        RefreshPearls(Player.Data.pearlsCount);
        UIGamePlayOther.instance.CheckAquariumCapity();
        usernameText.text = Player.Data.user_name;
        if (Master.PlayerOnView().data.hasProfilePicture)
        {
            profilePicture.texture = Master.PlayerOnView().data.profilePicture;
        }
        // Below level 2 the rank shows "-"; otherwise it shows "#" followed by the meta ranking.
        if (Player.Data.level < 2)
            userRankText.text = "-";
        else
            userRankText.text = string.Format("#{0}", Master.player.data.meta.ranking);
    }
    #endregion

    public void GoToMenu()
    {
        UIGamePlayOther.instance.SetCameraChoice(false);
        UIGamePlayOther.instance.AlphaAnimationHide();
        if (GameMaster.gameplay.gameCamera.actualMode == WorldCamera.Modes.Follow)
        {
            UIGameFishDetailsViewController.instance.HideMenu();
        }
        if (UIFishesInSelectionViewController.instance.isShown)
            UIFishesInSelectionViewController.instance.AnimatedShow(TweenTypes.bottomOUT, 1f);

        Audio.instance.PlayClip(GameResources.SoundsResources.LoadClip("audio-bg-menu"), true, true);
        Audio.instance.PlayClip(GameResources.SoundsResources.menuButtonClick);

        if (Audio.instance.loopedSound != null)
        {
            // The looped sound is muted rather than stopped, and BackToGameplay restores its mute
            // state from the fx setting.
            Audio.instance.loopedSound.source.mute = true;
        }

        UIMasterGamePlay.showingGame = false;
    }
    public void BackToGameplay()
    {

        UIGamePlayOther.instance.AlphaAnimationShow();
        if (GameMaster.gameplay.gameCamera.actualMode == WorldCamera.Modes.Follow)
        {
            UIGameFishDetailsViewController.instance.Show();
        }
        if (UIFishesInSelectionViewController.instance.isShown)
            UIFishesInSelectionViewController.instance.AnimatedShow(TweenTypes.bottomIN, 1f);

        Audio.instance.PlayClip(GameResources.SoundsResources.LoadClip("audio-bg-reef"), true, true);
        Audio.instance.PlayClip(GameResources.SoundsResources.backToReefClick);
        // The breeding view is deactivated every time play resumes.
        UIGameBreedingViewController.instance.gameObject.SetActive(false);
        if (Audio.instance.loopedSound != null)
        {
            Audio.instance.loopedSound.source.mute = Audio.instance.fxMuted;
        }
        UIMasterGamePlay.showingGame = true;
    }

    #region Idle
    public void IdleSwitcher(bool turnOn)
    {
        // Only a list marked as shown is toggled, so a closed list stays closed when idle ends.
        if (UIFishesInSelectionViewController.instance.isShown)
            UIFishesInSelectionViewController.instance.gameObject.SetActive(turnOn);
        if (GameMaster.gameplay.gameCamera.actualMode == WorldCamera.Modes.Follow)
        {
            if (turnOn)
            {
                UIGameFishDetailsViewController.instance.Show();
            }
            else
            {
                UIGameFishDetailsViewController.instance.HideMenu();
            }
        }
        UIGamePlayOther.instance.gameObject.SetActive(turnOn);
        idleSwitched = turnOn;
    }
    #endregion


    #region Resources

    public void RefreshHearts(float value)
    {
        if (heartsText != null)
        {
            // heartsCount is stored only when the label exists. Example: 12345.6 rounds to 12346
            // and shows as "12,346" after sprite 0, using the current culture's group separator.
            heartsText.text = string.Format("<sprite=0> {0:n0}",
                Mathf.RoundToInt(value));
            heartsCount = value;
        }
    }
    public void RefreshPearls(float value)
    {
        pearlsText.text = string.Format("<sprite=1> {0:n0}",
           Mathf.RoundToInt(value));
    }
    #endregion

    #region User Info

    /// <summary>
    /// The bar eases from its current fill toward the target over 25 steps of 0.04 seconds, about
    /// one second in total, with the blend factor growing from 0 to 0.96. It then snaps to the
    /// target.
    /// </summary>
    IEnumerator AnimateXP(float currentXP, int currentLevelXP, int nextLevelXP)
    {
        float percentage = (currentXP - currentLevelXP) / (nextLevelXP - currentLevelXP);
        for (int i = 0; i < 25; i++)
        {
            xpProgrssBar.fillAmount = Mathf.Lerp(xpProgrssBar.fillAmount, percentage, i * 4f / 100);
            yield return new WaitForSeconds(0.04f);
        }
        xpProgrssBar.fillAmount = percentage;
        yield return true;

    }
    public void RefreshXP(float xp)
    {

        int level = Player.Data.level;
        // levels[level - 1].xp is the XP that ends the current level, and levels[level - 2].xp is
        // where it began, or 0 at level 1; level must be at least 1. Example: level 3 with
        // thresholds 300 and 500 and 400 XP gives a fill of 0.5.
        int nextLevelXP = MasterData.game.levels[level - 1].xp;
        int currentLevelXP = level == 1 ? 0 : MasterData.game.levels[level - 2].xp;

        // A running animation is stopped first so that two coroutines never write to the bar at
        // once.
        if (animateXPCoroutine != null)
            StopCoroutine(animateXPCoroutine);

        animateXPCoroutine = StartCoroutine(AnimateXP(xp, currentLevelXP, nextLevelXP));

        xpText.text = string.Format("{0:n0}", Mathf.RoundToInt(xp));
        levelText.text = Player.Data.level.ToString();
    }
    #endregion

    public void ShowTouchPointer(Vector2 inputPos, bool highlight = false)
    {
        // A pointer marker is instantiated from the prefab, parented under this view and placed at
        // the given screen position; when highlight is set, its Image is tinted red.
        RectTransform rect = ((GameObject)Instantiate(touchPointer, Vector3.zero, Quaternion.identity)).GetComponent<RectTransform>();
        rect.transform.SetParent(transform);
        rect.transform.position = inputPos;
        if (highlight)
            rect.gameObject.GetComponent<Image>().color = Color.red;
    }

    void ShowNew(Vector2 inputPos)
    {
        RectTransform rect = ((GameObject)Instantiate(touchPointer2, Vector3.zero, Quaternion.identity)).GetComponent<RectTransform>();
        rect.transform.SetParent(transform);
        rect.transform.position = inputPos;
    }

	#region Navigation

	public void ShowFriends()
    {
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.friends);
    }
	#endregion


}
