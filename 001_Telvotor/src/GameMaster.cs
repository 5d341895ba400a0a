/*
 * Controls gameplay at scene level. Start registers it as Master.game and subscribes to player
 * data events, so the UI counters, analytics and level-up rewards follow changes in hearts,
 * pearls, experience and level. GameReady initializes gameplay, goals and notifications and
 * refreshes the UI. StartGame decays fish happiness and sets up time every time it is called, but
 * starts gameplay and applies pending sales only on its first call. Heart collection and fish
 * sales also pass through here, updating player data, world objects, analytics and the fish list
 * together.
 */
using GameAnalyticsSDK;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// Pairs each currency kind with its icon sprite.
    /// </summary>
    public GameMaster.GameCurrency[] currency;

    public static GameData data;
    public Master master;
    public static GamePlay gameplay;

    /// <summary>
    /// Static, so it survives scene reloads and limits the start-up block in StartGame to one run
    /// per session.
    /// </summary>
    public static bool gameStarted = false;

    public UIMaster UI;
    public TimeData time;
    public EventSystem eventSystem;

    public static bool loading;
    public static bool loading2;
    public static bool loaded;

    /// <summary>
    /// Created when the class is first used and shared by all GameMaster instances.
    /// </summary>
    public static GameShop shop = new GameShop();
    public static GoalsController goals = new GoalsController();

    #region Events
    public delegate void MetaChanged();
    public static event MetaChanged OnMetaChanged;

    public delegate void FishSold();
    /// <summary>
    /// Raised at the end of SellFishLocaly.
    /// </summary>
    public static event FishSold OnFishSold;
    #endregion

    [System.Serializable]
    public class GameCurrency
    {
        public Sprite icon;
        public GameCurrencies currency;
    }

    public enum GameCurrencies
    {
        hearts,
        pearls,
        xp
    }

    private void Start()
    {
        Master.game = this;

        Master.instance.initalizer.LogLoadingStep("Game");

        master = Master.instance;
        // Start reads Master.player.data directly, so player data must be loaded before this
        // component starts.
        Master.player.data.OnLevelUpdated += Master_player_data_OnLevelUpdated;
        Master.player.data.OnHeartsCountUpdated += Master_player_data_OnHeartsCountUpdated;
        Master.player.data.OnExperienceChanged += Master_player_data_OnExperienceChanged;
        Master.player.data.OnPearlsCountUpdated += Master_player_data_OnPearlsCountUpdated;

        // Added only when no "Notifications" key is stored. It removes itself on the first level
        // update, so it runs once.
        if (!ZPlayerPrefs.HasKey("Notifications"))
        Master.player.data.OnLevelUpdated += CheckNotifications;
    }

    private void CheckNotifications()
    {
        Master.player.data.OnLevelUpdated -= CheckNotifications;

        // The handler is already detached before this check. If the allow level is 5 and the
        // player reaches 4, no question is asked later in the session either.
        if (Master.player.data.level >= Master.data.gameData.appConfig.push_notification_allow_level)
        {
            if (NotificationsManager.shouldASK)
            {
                NotificationsManager.ShowQuestion();
            }
        }
    }

    /// <summary>
    /// A positive count sends an AppsFlyer event with that amount. The UI always shows the rounded
    /// current total.
    /// </summary>
    private void Master_player_data_OnPearlsCountUpdated(int count = 0)
    {
        if (UIGamePlayViewController.instance != null)
        {
            UIGamePlayViewController.instance.RefreshPearls(Mathf.RoundToInt(Player.Data.pearlsCount));
        }

        if(count > 0)
        {
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("game_currency", "Pearls");
            eventValues.Add("amount", count.ToString());
            AppsFlyer.trackRichEvent("game_currency_total", eventValues);
        }
    }

    private void Master_player_data_OnExperienceChanged()
    {
        Dev.Log("GameMaster experienced");

        if (UIGamePlayViewController.instance != null)
        {
            UIGamePlayViewController.instance.RefreshXP(Mathf.RoundToInt(Player.Data.experience));
        }
    }

    private void Master_player_data_OnHeartsCountUpdated(int count = 0)
    {
        if (UIGamePlayViewController.instance != null)
        {
            UIGamePlayViewController.instance.RefreshHearts(Mathf.RoundToInt(Player.Data.heartsCount));
        }

        if (count > 0)
        {
            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            eventValues.Add("game_currency", "Hearts");
            eventValues.Add("amount", count.ToString());
            AppsFlyer.trackRichEvent("game_currency_total", eventValues);
        }
    }

    private void Master_player_data_OnLevelUpdated()
    {
        // Shows the level-up box, logs a completed progression for "level" plus the new level, and
        // fires pearl and heart reward particles. Both rewards are read from levels indexed by the
        // new level, so level 4 reads levels[4].
        UIMessageBox.instance.ShowLvlUp();
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "level" + Player.Data.level);
        UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, Master.data.gameData.levels[Master.player.data.level].reward_pearls, UIGamePlayViewController.instance.transform.position);
        UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, Master.data.gameData.levels[Master.player.data.level].reward_hearts, UIGamePlayViewController.instance.transform.position);

        // The review is requested on every level update at or above review_ask_level, not just the
        // first.
        if (Master.player.data.level >= Master.data.gameData.appConfig.review_ask_level)
        {
            Master.device.AskForReview();
        }
    }

   /// <summary>
   /// Each fish object is destroyed inside the loop, but the list is cleared only afterwards, so it
   /// is not changed while being enumerated.
   /// </summary>
   public void ClearActualGamePlay()
   {
        foreach (GameFish fish in GamePlay.world.fishes)
        {
            Destroy(fish.gameObject);
        }
        GamePlay.world.fishes.Clear();
   }


   /// <summary>
   /// Order of work: set the ad reward if an ad launcher exists, initialize gameplay, then goals,
   /// then notifications, then refresh the level percentage, the hearts counter and reef health.
   /// </summary>
   public void GameReady()
   {
        if(AdLauncher.instance != null)
            AdLauncher.instance.SetActualReward();

        

        gameplay.InitGame();
        goals.Init();

        Master.notificationsManager.Init();

        Master.PlayerOnView().RefreshLevelPrecentage();

        //UI Refresh
        if (UIGamePlayViewController.instance != null)
        {
            UIGamePlayViewController.instance.RefreshHearts(Mathf.RoundToInt(Master.PlayerOnView().data.heartsCount));
        }

        if (UIGamePlayOther.instance != null)
        {
            UIGamePlayOther.instance.SetReefHealth(Master.player.data.health.reefHealth);
        }
   }

   /// <summary>
   /// Happiness decay and time setup run on every call. Starting gameplay, incrementing runs_count
   /// and applying pending sales run only while gameStarted is false.
   /// </summary>
   public void StartGame()
   {
        Debug.Log("StartGame by loadingScreen");

        foreach(UserData.FishData f in Master.player.data.fishes)
        {
            f.DecayHappinesNow();
        }

        time.Init();

        if (!gameStarted)
        {
            UIMasterGamePlay.instance.blocker.SetActive(false);
            gameplay.StartGame();
            Master.player.data.stats.runs_count++;
            UserMarketUpdate();
            gameStarted = true;
        }
    }

    public void UserMarketUpdate()
    {
        // Applies sales recorded on the player: each sold fish is removed from the world if
        // present, paid out and deleted from user data, and the record is then emptied.
        if (Master.player.soldFishes.Count > 0)
        {
            // Overwritten for each sale, so with several sales the notification names only the
            // last fish processed.
            string name = "unknown";
            foreach (Player.SoldFishData fish in Master.player.soldFishes)
            {
                // -1 means the sold fish is not present in the world.
                int worldID = GamePlay.world.fishWorldIDByID(fish.fishID);
                name = UserData.FishByID(fish.fishID).name;
                if (worldID != -1)
                {
                    GameFish gFish = GamePlay.world.fishes[worldID];
                    gameplay.particles.RiseHearts(gFish.AI.transform.position, fish.price);
                    gFish.Selled();

                    GamePlay.world.fishes.Remove(gFish);
                    UIGamePlayOther.RefreshFishList();

                    // If the details view is open on this exact fish, the camera is moved back.
                    if (UIGameFishDetailsViewController.instance.gameObject.activeInHierarchy)
                    {
                        if (UIGameFishDetailsViewController.instance.fish == gFish)
                        {
                            UIGamePlayOther.instance.BackCamera();
                        }
                    }
                }

                else // RiseHearts above pays a fish in the world
                    gameplay.HeartsCount(fish.price);
                // Both branches then remove the fish from events and user data and recheck
                // aquarium capacity.
                GamePlay.Events.FishWasRemoved(fish.fishID);
                UserData.DeleteFishByID(fish.fishID);

                UIGamePlayOther.instance.CheckAquariumCapity();
            }
            // Cleared after the loop so the list is not changed while it is enumerated, and the
            // same sales are not applied twice.
            Master.player.soldFishes.Clear();

            UIAppNotificationViewController.instance.ShowNotify(new UIAppNotificationViewController.Details("Fish Sold", "Fish " + name + " has been sold!"));
        }
    }

    public void CollectHeartsFromFish(UserData.FishData fish, bool manually = true)
    {
        // Fewer than one heart means nothing happens at all.
        int hearts = fish.generatedHeartsCount();
        if(hearts >= 1)
        {
            Dev.Log("Collected from " + fish.name + hearts);
            gameplay.particles.RiseHearts(GamePlay.world.gameFishByID(fish.id).AI.transform.position, hearts);
            fish.ResetHearts();

            if (!fish.isPregnant)
            {
                // Experience is hearts times the configured ratio: 8 hearts at 0.5 gives 4 xp.
                // Pregnant fish gain no experience or happiness.
                float xp = hearts * Master.data.gameData.appConfig.xp_hearts_ratio;
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "xp", xp, "collected-manually", fish.speciesID.ToString());
                
                Master.player.data.experience += xp;
                // A collection at or above the species' heartMaxCount uses the "full" event,
                // otherwise the "one" event. In both cases a species-specific increase is tried
                // first and the global one is the fallback.
                if (hearts >= fish.speciesData.game.heartMaxCount)
                {
                    var hi = GameData.HappinnesIncreases.GetTargetByEvent(GameData.HappinnesIncreases.Event_Type.Event_CollectHeartsFull, fish.speciesID);

                    if (hi != null)
                        fish.happiness += hi.happiness;
                    else
                    {
                        hi = GameData.HappinnesIncreases.GetGlobalByEvent(GameData.HappinnesIncreases.Event_Type.Event_CollectHeartsFull);
                        if (hi != null) fish.happiness += hi.happiness;
                    }
                }
                else
                {
                    var hi = GameData.HappinnesIncreases.GetTargetByEvent(GameData.HappinnesIncreases.Event_Type.Event_CollectHeartsOne, fish.speciesID);

                    if (hi != null)
                        fish.happiness += hi.happiness;
                    else
                    {
                        hi = GameData.HappinnesIncreases.GetGlobalByEvent(GameData.HappinnesIncreases.Event_Type.Event_CollectHeartsOne);
                        if (hi != null) fish.happiness += hi.happiness;
                    }
                }
            }

            // Only non-pregnant collections raise FishWasHeartsCollected; pregnant ones are logged
            // with a separate breeding source tag.
            if (!fish.isPregnant)
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "hearts", hearts, "collected-manually", fish.speciesID.ToString());
                GamePlay.Events.FishWasHeartsCollected(fish);
            }
            else
            {
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "hearts", hearts, "collected-breeding", fish.speciesID.ToString());
            }
        }
    }

    /// <summary>
    /// Requires the fish to be present in the world. Particles are placed at its position before
    /// Selled runs. Events and user data are then cleared, the sold count rises, the object leaves
    /// the world list, the UI refreshes and OnFishSold is raised last.
    /// </summary>
    public void SellFishLocaly(UserData.FishData fishData, int price)
    {
        GameFish gameFish = GamePlay.world.gameFishByID(fishData.id);
        gameplay.particles.RiseHearts(gameFish.AI.transform.position, price);

        GamePlay.Events.FishWasRemoved(fishData.id);
        UserData.DeleteFishByID(fishData.id);
        Master.player.data.stats.total_fish_sold++;

        gameFish.Selled();
        GamePlay.world.fishes.Remove(gameFish);

        if(UIGamePlayOther.instance != null) UIGamePlayOther.instance.CheckAquariumCapity();
        UIGamePlayOther.RefreshFishList();

        OnFishSold.Invoke();
    }

    public void UpdateUsername(string name)
    {
       // Stores the new name on player data, then asks the gameplay UI to show it.
       Master.player.data.user_name = name;
       UIMasterGamePlay.instance.UpdateUsername();
    }
}
