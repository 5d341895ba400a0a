/*
 * Runs the gameplay overlay, which holds the reef health readout, the daily reward countdown, the
 * capacity counter, the camera menu and the shortcut bar. Start registers the singleton and
 * subscribes SetReefHealth to the health event. It then waits in a coroutine until the world has
 * spawned every owned fish, and only then builds the static sortedFishWorldIdList that the
 * camera's Prev and Next buttons and the fish selection view read. Each frame, Update ticks the ad
 * and reward timers and pulses the expand button while the reef is full. Camera calls are
 * forwarded to UIGamePlayCameraControll and shortcut calls to UIGamePlayShortcuts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGamePlayOther : UIViewController
{
    public static UIGamePlayOther instance;
    [SerializeField] public UIGamePlayCameraControll cameraControll;
    [SerializeField] private UIGamePlayAdCounter adCounter;
    [SerializeField] private UIGamePlayShortcuts shortcuts;


    public Image happinessPercentageImage, listImage;
    public Text happinessPercentageText;

    public Text nextDailyRewardText;
    public Image nextDailyRewardImage;
    public RectTransform dailyRewardRect;
    public Sprite closedListSprite, openedListSprite;

    public RectTransform goalsPopUpContainerRect;

    public TextMeshProUGUI capityText;
    public Image expandReefButtonImage;
    public GameObject screenShootButton;

    /// <summary>
    /// Static and rebuilt in full by RefreshFishList, ordered by maximum hearts, highest first,
    /// then by name.
    /// </summary>
    public static List<SortingData> sortedFishWorldIdList = new List<SortingData>();

    [Serializable]
    public struct SortingData
    {
        public int worldId;
        public int maxHearts;
        public UserData.FishData fishData;

        /// <summary>
        /// maxHearts is read once from the species entry here, and the comparer uses only this
        /// copy.
        /// </summary>
        public SortingData(int fishWorldId, UserData.FishData _fishData)
        {
            worldId = fishWorldId;
            fishData = _fishData;
            maxHearts = MasterData.game.animals[fishData.speciesID].game.heartMaxCount;
        }
    }

    public override void Start()
    {
        instance = this;
        SetGoalsPopUp(goalsPopUpContainerRect);
        // Removed in OnDestroy, so a destroyed view is not left on the health object.
        Master.player.data.health.OnUpdatedReefHealth += SetReefHealth;
        // The update is requested after subscribing, so any health notification it raises reaches
        // SetReefHealth.
        Master.player.data.health.UpdateReefHealth();

        StartCoroutine(LoadFishList());
        Audio.instance.PlayClip(GameResources.SoundsResources.LoadClip("audio-bg-reef"), true, true);

        shortcuts.SetUp();
        CheckAquariumCapity();
        Master.server.GetEShopCount();

        screenShootButton.SetActive(false);
    }

    void OnDestroy()
    {
        Master.player.data.health.OnUpdatedReefHealth -= SetReefHealth;
    }

    public override void AlphaAnimationShow()
    {
        shortcuts.SetChellangesCount();
        base.AlphaAnimationShow();
    }

    void Update()
    {
        if (Master.player.data.health == null)
            Dev.LogError("null");
        adCounter.UpdateDemoTimer(); UpdateRewardTimer();
        // While the fish count equals the reef capacity, the expand button's size ping-pongs
        // between 0 and 5 units, taking one second each way because Time.time * 5 advances 5 per
        // second.
        if (Player.Data.fishes.Count == Player.Data.GetReefExpand().capacity)
            expandReefButtonImage.rectTransform.sizeDelta = 1 * Vector2.one * Mathf.PingPong(Time.time * 5, 5f);
    }
    public void Dealloc()
    {
        shortcuts.Dealloc();
    }
    #region Camera and shortcus button functionality
    public void ShotrcutsToggle()
    {
        shortcuts.ShotrcutsToggle();
    }
    #endregion


    #region List of Followed
    public static void RefreshFishList()
    {
        sortedFishWorldIdList.Clear();

        // Each entry takes its data from the first world fish with the same worldID. After
        // sorting, the selection view's cells are reset to match the new order.
        foreach (var f in GamePlay.world.fishes)
        {
            sortedFishWorldIdList.Add(new SortingData(
                f.worldID, GamePlay.world.fishes.Find(x => x.worldID == f.worldID).data));
        }
        sortedFishWorldIdList.Sort(CompareFishesData);
        UIFishesInSelectionViewController.instance.ResetCells();
    }
    /// <summary>
    /// Example: a fish with 5 max hearts sorts before one with 3. Two fish with 4 each are ordered
    /// by String.Compare on their names, which uses the current culture.
    /// </summary>
    static int CompareFishesData(SortingData c1, SortingData c2)
    {
        int heart1 = c1.maxHearts;
        int heart2 = c2.maxHearts;

        if (heart1 > heart2)
            return -1;
        else if (heart1 < heart2)
            return 1;
        else
            return String.Compare(c1.fishData.name, c2.fishData.name);
    }
    IEnumerator LoadFishList()
    {
        // The list is built only once the world exists and holds as many fish as the player owns,
        // so every owned fish is included. The first fish in sorted order then becomes the
        // followed ID.
        yield return new WaitUntil(() => {
            if (GamePlay.world == null)
                return false;
            if (GamePlay.world.fishes.Count == Player.Data.fishes.Count)
                return true;
            return false;
                } );
        RefreshFishList();
        if (UIGamePlayOther.sortedFishWorldIdList.Count > 0)
            GameMaster.gameplay.actualyFollowedID = UIGamePlayOther.sortedFishWorldIdList[0].worldId;
        yield return true;
    }

    #endregion
    #region Info and szne buttons functionality
    public void ShowHelp()
    {
        UIGamePlayViewController.instance.GoToMenu();
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.help);
    }
    public void ShowChat()
    {
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.messages);
    }
    public void TakePhoto()
    {
        GameMaster.gameplay.TakeScreenshot();
    }
    #endregion
    #region  More Button and its functions
    public void ShowDailyReward()
    {
        UIGamePlayViewController.instance.GoToMenu();
        UIDailyRewardController.instance.AlphaAnimationShow();
    }
    public void ShowMenu()
    {
        UIGamePlayViewController.instance.GoToMenu();
        UIMenuViewController.instance.AlphaAnimationShow();
    }
    #endregion

    #region Missions functionality

    public void CameraChoiceToggle()
    {
        if (cameraControll.CameraChoiceToggle())
        {
            if (UIFishesInSelectionViewController.instance.isShown)
                UIFishesInSelectionViewController.instance.ToggleShow();
        }
    }

    public void SetCameraChoice (bool active)
    {
        cameraControll.cameraChoiceOn = active;
    }

    public bool IsCameraChoiceActive()
    {
        return cameraControll.cameraChoiceOn;
    }
    public void BackCamera()
    {
        cameraControll.BackCamera();
    }
    #endregion

    #region Timers and Events
    #region Daily Reward
    public void UpdateRewardTimer()
    {
        TimeSpan rewardTime = GameMaster.gameplay.DailyRewardTime();
        if (rewardTime.TotalMinutes > 0)
        {
            string text;
            // Examples: 1 day 5 hours left shows "1D 5H", 90 minutes shows "1H 30M", 10 minutes
            // shows "10M 0S" and 40 seconds shows "40S".
            if (rewardTime.TotalDays > 1)
                text = string.Format("{0:D}D {1:D}H", rewardTime.Days, rewardTime.Hours);
            else if (rewardTime.TotalHours > 1)
                text = string.Format("{0:D}H {1:D}M", rewardTime.Hours, rewardTime.Minutes);
            else if (rewardTime.TotalMinutes > 1)
                text = string.Format("{0:D}M {1:D}S", rewardTime.Minutes, rewardTime.Seconds);
            else
                text = string.Format("{0:D}S", rewardTime.Seconds);
            nextDailyRewardText.text = text;
            dailyRewardRect.sizeDelta = Vector2.zero;
        }
        else
        {
            nextDailyRewardText.text = GameDictionary.GetText("bonus_reward_ready");
            // Once the wait is over, the label shows the ready text and the rect's width bounces.
            // PingPong rises from 0 to 1 in a third of a second and falls back, is eased, and is
            // scaled by 10 along x.
            dailyRewardRect.sizeDelta = UIMasterGamePlay.InOutQuadBlend(Mathf.PingPong(Time.time * 3, 1f)) * 10 * Vector2.right;
        }
        // The fill is the minutes elapsed since the last reward divided by reward_time_break * 60.
        // With a value of 24 and 360 minutes elapsed, the fill is 0.25.
        nextDailyRewardImage.fillAmount = (float)(DateTime.UtcNow - Master.player.data.lastReward).TotalMinutes / (MasterData.appConfig.reward_time_break * 60);
    }

    /// <summary>
    /// Called by event
    /// </summary>
    public void SetReefHealth(float healthPercentage)
    {
        // Example: 0.734 shows "73%". Any value below 0.2 turns the food badge on.
        happinessPercentageText.text = Mathf.RoundToInt(healthPercentage * 100).ToString() + "%";
        happinessPercentageImage.fillAmount = healthPercentage;
        shortcuts.SetFoodBadge(healthPercentage < 0.2f);
    }
    public void RestoreReefHealth()
    {
        UIMessageBox.instance.RestoreHealth(GameMaster.shop.restoreHealthPrice);
    }
    #endregion
    public void ExpandReefButton()
    {
        UICapityFullPopUpViewController.instance.AlphaAnimationShow();
        // When the popup exits, the gameplay view is marked as showing again and set as the
        // current UI.
        UICapityFullPopUpViewController.instance.OnExitSet(() =>
        { UIMasterGamePlay.showingGame = true; UIMasterGamePlay.instance.uICurrentlyOn = UIGamePlayViewController.instance.gameObject; });
    }
    #endregion
    public void CheckAquariumCapity()
    {
        // Breeding fish count toward capacity. Both operands are ints, so the quotient is whole: 9
        // of 10 gives 0 and 10 of 10 gives 1. The red text, sprite 0 and red button therefore
        // appear only at full capacity.
        float capityPercentage = (Player.Data.fishes.Count + Player.Data.breeding.Count) / Player.Data.GetReefExpand().capacity;
        capityText.text = string.Format("<sprite={2}> {0}/{1}", Player.Data.fishes.Count + Player.Data.breeding.Count, Player.Data.GetReefExpand().capacity, capityPercentage >= 0.99f ? 0 : 1);
        capityText.color = capityPercentage >= 0.99f ? new Color(1f, 0f, 0f, 0.5f) : new Color(0.78125f, 0.78125f, 0.78125f);
        expandReefButtonImage.color = capityPercentage >= 0.99f ? Color.red : Color.white;
    }

    void SetGoalsPopUp(RectTransform goalsPopUp)
    {
        // Example: with a 400-wide rect and a safe area 90% of the screen width, sizeDelta.x
        // becomes (360 - 400) / 2 = -20, applied with the pivot moved to the right edge.
        float safeAreaRatio = Screen.safeArea.width / Screen.width;
        float width = goalsPopUp.rect.width;
        float rectWidthWithSafeArea = width * safeAreaRatio;
        goalsPopUp.pivot = new Vector2(1f, 0.5f);
        goalsPopUp.sizeDelta = new Vector2((rectWidthWithSafeArea - width) / 2, 0);
    }
}
