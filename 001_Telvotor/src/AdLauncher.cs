/*
 * Runs rewarded and tutorial video ads through two providers, Unity Ads and AppOnboard, and tracks
 * the free reward that a finished ad pays out. ShowWaterfall walks a comma-separated provider
 * order from config, shows the first provider that is ready and wires the caller's callbacks to
 * its result. The nested Freereward picks a currency and amount from config, and its Grant credits
 * the player, counts the view and picks the tier again. Each AppOnboard show goes through
 * ShowAppOnboard, after which the caller assigns AppOnboard's begin and completion handlers. Start
 * must run first, since the static members reach the component through instance.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;

public class AdLauncher : MonoBehaviour
{
    /// <summary>
    /// Set by ShowAppOnboard when the tutorial zone is not ready, and by Test; cleared by a
    /// successful show or by the 100 s limit in Update.
    /// </summary>
    public bool checkshowTutorial = false;
    private float timer = 0;
    private float absoluteTimer = 0;
    public static AdLauncher instance;
    /// <summary>
    /// Stays null until SetActualReward runs; it is read through the static actualReward.
    /// </summary>
    public AdLauncher.Freereward _actualReward;
    void OnGUI()
    {
    }
    private void Update()
    {
        // While the tutorial zone was not ready, this polls it every 0.25 s and gives up once
        // checkshowTutorial has been on for 100 s in total; absoluteTimer is never reset, so later
        // retries share that budget.
        if (checkshowTutorial)
        {
            timer += Time.deltaTime;
            absoluteTimer += Time.deltaTime;
            if (absoluteTimer > 100)
                checkshowTutorial = false;
            if (timer > 0.25f)
            {
                ShowAPPTutorial();

                timer = 0;
            }

        }
    }

    /// <summary>
    /// Reads through instance, so it throws before Start has run, and it returns null until
    /// SetActualReward has been called.
    /// </summary>
    public static Freereward actualReward
    {
        get
        {
            return instance._actualReward;
        }
    }

    void Start()
    {
        // Assigned before ad setup so that the static members and ShowWaterfall's AppOnboard
        // branch can reach this component.
        instance = this;
        Initialize();

        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

    }
    public void SetActualReward()
    {
        _actualReward = new Freereward();
    }
	public void Initialize()
    {
    }
    /// <summary>
    /// OnBegan fires when a show starts, OnRechedEnd and reward.Grant fire when the ad is watched
    /// to its end, and OnCompleted fires when it closes in any way. If no listed provider is ready,
    /// none of them is called and nothing is granted. Each callback and the reward may be null.
    /// </summary>
    public static void ShowWaterfall(string zone = null, System.Action OnCompleted = null, System.Action OnRechedEnd = null, System.Action OnBegan = null, Freereward reward = null)
    {
        int id = 0;
        // Names are matched exactly, so a space after a comma makes that name unknown; e.g.
        // "apponboard,unity" tries AppOnboard first and falls back to Unity Ads.
        string[] platforms = MasterData.appConfig.ad_waterfall.Split(',');
        Dictionary<string, string> waterfallEvent = new Dictionary<string, string>();
        waterfallEvent.Add("user", Master.player.data.user_id.ToString());
        // Each branch either shows an ad and breaks out, or advances id; the loop ends after the
        // last entry when nothing was ready.
        while (id < platforms.Length)
        {
            if (platforms[id] == "unity")
            {
                // Unity Ads is tried only through its "rewardedVideo" placement.
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    waterfallEvent.Add("platform", "unity");
                    if (OnBegan != null)
                        OnBegan();
                    // Only Finished grants the reward and calls OnRechedEnd; Skipped and Failed
                    // just call OnCompleted.
                    var options = new ShowOptions {
                        resultCallback = delegate (ShowResult result) {
                            switch (result)
                            {
                                case ShowResult.Finished:
                                    Dev.Log("The ad was successfully shown.");
                                    Audio.instance.MuteSounds(true);
                                    // The string is the source label passed to the analytics
                                    // resource event in Grant.
                                    if (reward != null)
                                        reward.Grant("unityads");
                                    if (OnRechedEnd != null)
                                        OnRechedEnd();
                                    if (OnCompleted != null)
                                        OnCompleted();
                                    break;
                                case ShowResult.Skipped:
                                    Dev.Log("The ad was skipped before reaching the end.");
                                    if (OnCompleted != null)
                                    {
                                        OnCompleted();
                                        waterfallEvent.Add("viewed", "true");
                                        Audio.instance.MuteSounds(false);
                                    }
                                    break;
                                case ShowResult.Failed:
                                    Audio.instance.MuteSounds(false);
                                    Debug.Log("The ad failed to be shown.");
                                    if (OnCompleted != null)
                                        OnCompleted();
                                    break;
                            }
                            // Runs for every result, so audio ends as the player set it even where
                            // a case above muted it.
                            Audio.instance.MuteSounds(false);
                        }
                    };
                    Advertisement.Show("rewardedVideo", options);
                    break;
                }
                else
                {
                    Dev.Log("Unity not ready");
                    id++;
                    continue;
                }
            }
            else if (platforms[id] == "apponboard")
            {
                platforms[id] = "unity";
                Dev.Log("App on Board ZONE " + zone);

                // Goes through instance, so Start must have run; if the zone is not ready, the
                // next provider in the list is tried.
                if (instance.ShowAppOnboard(zone))
                {
                    // These handlers are assigned, not added, so they replace whatever an earlier
                    // show left on AppOnboard.Instance.
                    AppOnboard.Instance.OnExperienceBegan = () =>
                    {
                        Audio.instance.MuteSounds(true);
                        if (OnBegan != null)
                        {
                            OnBegan();
                            waterfallEvent.Add("platform", "aob");
                        }

                    };
                    AppOnboard.Instance.OnExperienceCompleted = (reachedEnd, visitedStore) =>
                    {
                        // The reward is granted only when the experience played to its end;
                        // leaving early still calls OnCompleted.
                        if (reachedEnd)
                        {
                            if (reward != null)
                                reward.Grant("aob_zone" + zone);
                            if (OnRechedEnd != null)
                            {
                                OnRechedEnd();
                                waterfallEvent.Add("viewed", "true");
                            }

                        }
                        if (OnCompleted != null)
                            OnCompleted();
                        Audio.instance.MuteSounds(false);
                    };
                    break;
                }
                else
                {
                    Dev.Log("AOB not ready");
                    id++;
                    continue;
                }
            }
            else
            {
                // Names other than "unity" and "apponboard" are skipped.
                Dev.Log("waterfall not defined");
                id++;
            }
        }
        // Sent once per call, whether or not any provider showed an ad; the dictionary starts with
        // the player's user id.
        AppsFlyer.trackRichEvent("ad_waterfall", waterfallEvent);
    }
    /// <summary>
    /// Shows the tutorial zone from config; if it is not ready, ShowAppOnboard arms the polling in
    /// Update, which calls this method again every 0.25 s until a show succeeds or the time budget
    /// runs out.
    /// </summary>
    public void ShowAPPTutorial()
    {
        Debug.Log("Showing tutorial");

        if (ShowAppOnboard(Master.data.gameData.appConfig.aob_tutorial_zone_id))
        {
            AppOnboard.Instance.OnExperienceBegan = () =>
            {
                if (Audio.instance != null)
                    Audio.instance.MuteSounds(true);
            };
            AppOnboard.Instance.OnExperienceCompleted = (reachedEnd, visitedStore) =>
            {
                if (Audio.instance != null)
                    Audio.instance.MuteSounds(false);
                // The tutorial counts as completed once the experience closes, even if left early;
                // the server call and analytics event need reachedEnd.
                Master.player.data.stats.tutorial_completed = 1;
                if (reachedEnd)
                {
                    Master.server.TutorialWatched();
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("tutorial_watched", 1);
                }
            };
        }

    }
    /// <summary>
    /// Shows the pearl how-to zone; the polling loop never retries this method. It logs the same
    /// "tutorial_watched" design event but does not mark the tutorial completed.
    /// </summary>
    public void ShowAPPTutorial2()
    {
        Debug.Log("Showing Pearl Tutorial");

        if (ShowAppOnboard(Master.data.gameData.appConfig.aob_pearl_howto_zone_id))
        {
            AppOnboard.Instance.OnExperienceBegan = () =>
            {
                if (Audio.instance != null)
                    Audio.instance.MuteSounds(true);
            };
            AppOnboard.Instance.OnExperienceCompleted = (reachedEnd, visitedStore) =>
            {
                if (Audio.instance != null) 
                    Audio.instance.MuteSounds(false);

                if (reachedEnd)
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("tutorial_watched", 1);            }
            };
        }

    }
    /// <summary>
    /// Shows any zone by id and handles muting; nothing is granted or recorded when it ends.
    /// </summary>
    public void ShowAOB(string zoneId)
    {
        if (ShowAppOnboard(zoneId))
        {
            AppOnboard.Instance.OnExperienceBegan = () =>
            {
                if (Audio.instance != null)
                    Audio.instance.MuteSounds(true);
            };
            AppOnboard.Instance.OnExperienceCompleted = (reachedEnd, visitedStore) =>
            {
                if (Audio.instance != null)
                    Audio.instance.MuteSounds(false);
                if (reachedEnd)
                {
                }
            };
        }
    }
    /// <summary>
    /// Steps through the AppOnboard setup with device alert dialogs, using the first entry of
    /// aob_zones, and throws if that collection is empty. When the zone is not ready it arms the
    /// polling in Update, which retries the tutorial zone rather than this one.
    /// </summary>
    public void Test()
    {
        Master.device.ShowAlertWithTitleMessageAndButtons("Test", "AOB Begin Test", new string[] { "ok" });
        Master.device.ShowAlertWithTitleMessageAndButtons("Test", "Android App ID:" + AppOnboard.Instance.AndroidAppId, new string[] {"ok"});

        if (AppOnboard.Instance.isActiveAndEnabled)
        {
            Master.device.ShowAlertWithTitleMessageAndButtons("Test","IS active and enabled", new string[] {"ok"});
        }
        else
        {
            Master.device.ShowAlertWithTitleMessageAndButtons("Test", "IS NOT active and NOT enabled", new string[] {"ok"});
        }
        Master.device.ShowAlertWithTitleMessageAndButtons("Test", "ZONE ID:" + Master.data.gameData.appConfig.aob_zones[0], new string[] {"ok"});
        if (AppOnboard.Instance.IsZoneIdReady(Master.data.gameData.appConfig.aob_zones[0]))
        {
            Master.device.ShowAlertWithTitleMessageAndButtons("Test", Master.data.gameData.appConfig.aob_zones[0] + " ZONE IS READY",
                new string[] {"ok"});
        }
        Master.device.ShowAlertWithTitleMessageAndButtons("Test", "SHOW IT!", new string[] {"ok"});
        var zoneID = Master.data.gameData.appConfig.aob_zones[0];

        if (AppOnboard.Instance.ShouldShowPresentationForZoneId(zoneID))
        {
            Master.device.ShowAlertWithTitleMessageAndButtons("Test", "SHould show presentation", new string[] { "ok" });
            AppOnboard.Instance.ShowPresentationForZoneId(zoneID);
            Master.device.ShowAlertWithTitleMessageAndButtons("Test", "SHOWed?", new string[] { "ok" });
            checkshowTutorial = false;
        }
        else
        {
            Debug.Log("AppOnBoard returned FALSE");
            checkshowTutorial = true;
            Master.device.ShowAlertWithTitleMessageAndButtons("Test", " Should SHow Presentation for ZOne id is false", new string[] { "ok" });

        }
    }

    /// <summary>
    /// Shows the zone if it is ready, returning true. Otherwise it returns false, and for the tutorial
    /// zone arms the Update polling loop.
    /// </summary>
    bool ShowAppOnboard(string zoneId)
    {
        Debug.Log("Show AppOnBoard called");
        Dev.Log("Let's show AOB "+zoneId);
        if (AppOnboard.Instance.ShouldShowPresentationForZoneId(zoneId))
        {
            Debug.Log("AppOnBoard returned TRUE");
            AppOnboard.Instance.ShowPresentationForZoneId(zoneId);
            checkshowTutorial = false;
            return true;
        }
        else
        {
            Debug.Log("AppOnBoard returned FALSE");
            if (zoneId == Master.data.gameData.appConfig.aob_tutorial_zone_id)
                checkshowTutorial = true;
        }
        return false;
    }
    void HandleAppOnboardExperienceBeganDelegate()
    {

    }

    /// <summary>
    /// Free reward offer with two tiers read from ad_freereward_data in groups of four: a currency
    /// flag (0 for pearls, any other value for hearts), an amount, a view limit and a wait in
    /// hours. Tier 0 uses indices 0–3 and tier 1 uses 4–7; both limits are compared with the same
    /// total view count.
    /// </summary>
    public class Freereward
    {
        public GameMaster.GameCurrencies currency;
        public int amount;
        public int countLeft;
        private bool _showTimer;
        public bool ticker;
        /// <summary>
        /// Picks the tier at construction, so the config and player data must already be loaded.
        /// </summary>
        public Freereward()
        {
            Update();
        }
        /// <summary>
        /// Reading this has side effects: it runs rewardTimeLeft for both tiers, which resets the
        /// view count and countLeft once a tier's wait has passed.
        /// </summary>
        public bool showTimer
        {
            get
            {

                rewardTimeLeft(0);
                rewardTimeLeft(1);
                return _showTimer;
            }
            set { _showTimer = value; }
        }
        public System.TimeSpan rewardTimeLeft(int id = 0)
        {
            if (MasterData.appConfig.ad_freereward_data.Length > 2)
            {
                // Time left is the last view plus the tier's wait minus now, in UTC; e.g. a last
                // view at 10:00 with a 12 h wait, read at 18:00, leaves 4 h.
                var left = Master.player.data.lastAdvertView.AddHours(MasterData.appConfig.ad_freereward_data[3 + id * 4]) - System.DateTime.UtcNow;
                // Once the wait has passed, the view count returns to zero and countLeft to the
                // tier-0 limit; currency and amount stay as they are until Update runs again.
                if (left.TotalSeconds < 0)
                {
                    Master.player.data.viewdAdverts = 0;
                    countLeft = MasterData.appConfig.ad_freereward_data[2];
                    showTimer = false;
                    ticker = false;
                }
                return left;
            }
            // Config arrays of two items or fewer give a zero TimeSpan and no reset.
            return new System.TimeSpan();
        }
        /// <summary>
        /// Chooses the first tier with views left. E.g. with data {0,5,3,12, 1,2,5,24} and 0 views,
        /// countLeft is 3 and the offer is 5 pearls. With 3 views tier 0 is used up, id moves to 4,
        /// and the offer is 2 hearts with 2 left. With 5 views both tiers are used up and showTimer
        /// is set. The loop runs at most twice.
        /// </summary>
        public void Update()
        {
            int id = 0;
            for (; ; )
            {
                countLeft = MasterData.appConfig.ad_freereward_data[2 + id] - Master.player.data.viewdAdverts;

                if (countLeft > 0)
                {
                    showTimer = false;
                    currency = (MasterData.appConfig.ad_freereward_data[id] == 0) ? GameMaster.GameCurrencies.pearls : GameMaster.GameCurrencies.hearts;
                    amount = MasterData.appConfig.ad_freereward_data[1 + id];
                    break;
                }
                else
                {
                    if (id == 0)
                    {
                        Debug.Log("move 4");
                        id = 4;
                        // Marks that tier 0 is used up; rewardTimeLeft clears it once the wait has
                        // passed.
                        ticker = true;
                    }
                    else
                    {
                        showTimer = true;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// The ad label ends up in the analytics event; a currency other than hearts or pearls
        /// still counts the view.
        /// </summary>
        public void Grant(string ad = "undefinded")
        {
            Debug.LogError("Grant");
            if (currency == GameMaster.GameCurrencies.hearts)
            {
                Master.player.data.heartsCount += amount;
                Master.player.data.stats.total_free_hearts += amount;
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "hearts", amount, "advertisment", ad);

            }
            else if (currency == GameMaster.GameCurrencies.pearls)
            {
                Master.player.data.pearlsCount += amount;
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "pearls", amount, "advertisment", ad);
                Master.player.data.stats.total_free_pearls += amount;
                // Only the pearl path refreshes the gameplay UI, and that controller instance must
                // exist.
                UIGamePlayViewController.instance.RefreshPearls(Player.Data.pearlsCount);
            }
            // The view is counted and stamped before Update, so the next offer comes from the
            // right tier and rewardTimeLeft measures the wait from now.
            Master.player.data.viewdAdverts++;
            Master.player.data.lastAdvertView = System.DateTime.UtcNow;
            Update();
        }

    }
}
