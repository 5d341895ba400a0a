/*
 * Runs the in-game mode of the aquarium. While state is playing, Update reads the single touch
 * controller. A drag emits the camera move effect. A press and release on the same fish collider
 * counts as a click: it follows that fish, or collects from it if it is already followed. A
 * clam-tagged hit collects the secret clam instead. Every frame UpdateTimer counts seconds played,
 * periodically syncs notifications and births, and shows any due scheduled notification with its
 * deep-link action. Start registers this instance in GameMaster.gameplay and loads the UI.
 * InitGame starts world generation, and StartGame switches to playing. The nested Events class
 * relays fish events to static subscribers, and Particles spawns heart and pearl effects.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
 
///<summary>
///Súčasť herného režimu, mozog všetkých ostatných súčastí ako pohyb kamery reakcie na vstup, generovanie rýb..
///<summary>
public class GamePlay : MonoBehaviour {
    #region Main
    ///<summary>
    ///Referencia na kameru v hre
    ///<summary>
    public WorldCamera gameCamera;
    ///<summary>
    ///Referencia na svet (prostredie)
    ///<summary>
    public static WorldManager world;
    ///<summary>
    ///Reaferncia na hernú aplikačnú jadro
    ///<summary>
    public GameMaster gameCore;
    ///<summary>
    ///Stavy v ktorých sa hra môže nachádzať
    ///<summary>
    public enum GameStates { playing, pause }
    ///<summary>
    ///Aktuálny stav hry
    ///<summary>
    public GameStates state = GameStates.pause;
    ///<summary>
    ///Reference na objekty, ktoré môžu byť položené v hernom svete
    ///<summary>
    public UnityEngine.Object stepObject;
    ///<summary>
    ///Ktorá ryba je v popredi
    ///<summary>
    public GameFish followedFish;
    ///<summary>
    ///Reference na systém objektov hry, ktoré majú častice (onamné gule, kvety ryba na Zoomovanie)
    ///<summary>
    public Particles particles;
    
    ///<summary>
    ///Stavy kliknutzi
    ///</summary>
    public bool doubleClickFish = false;
    /// <summary>
    /// Set on each fish click and cleared 0.2 s later by Undouble, or earlier by FollowFish.
    /// </summary>
    public bool doubleClicked = false;
    public bool inited = false;

   
    /// <summary>
    /// Deep link of the last notification that came due in UpdateTimer.
    /// </summary>
    public DeepLink link;

    /// <summary>
    /// Fish-layer object hit when the touch began; a release only counts as a click if it hits this
    /// same object.
    /// </summary>
    private GameObject click = null;
    #endregion
    public static Events events = new Events();
    ///<summary>
    ///Udalosti
    ///<summary>
    public class Events
    {
        /// <summary>
        /// Each raising method below fires its event only when it has subscribers, so calling it
        /// with none attached does nothing.
        /// </summary>
        public delegate void FishHeartsCollected(UserData.FishData fish);
        public static event FishHeartsCollected OnFishHeartsCollected;
        public delegate void FishHappinessUpdated(UserData.FishData fish);
        public static event FishHappinessUpdated OnFishHappinessUpdated;
        public delegate void FishBreedingStarted();
        public static event FishBreedingStarted OnFishBreedingStarted;
        public delegate void FishBorn(UserData.FishData fish);
        public static event FishBorn OnFishBorn;
        public delegate void FishRemoved(int id);
        public static event FishRemoved OnFishRemoved;

        public static void FishWasHeartsCollected(UserData.FishData fish)
        {
            if(OnFishHeartsCollected != null)
            {
                OnFishHeartsCollected(fish);
            }
        }
        public static void FishWasRemoved(int id)
        {
            if (OnFishRemoved != null)
            {
                OnFishRemoved(id);
            }
        }
        public static void FishWasBorn(UserData.FishData fish)
        {
            if (OnFishBorn != null)
            {
                OnFishBorn(fish);
            }
        }
        public static void FishHappinesUpdated(UserData.FishData fish)
        {
            if(OnFishHappinessUpdated != null)
            {
                OnFishHappinessUpdated(fish);
            }
        }
        public static void BreedStarted()
        {
            if(OnFishBreedingStarted != null)
            {
                OnFishBreedingStarted();
            }
        }
    }
    /// <summary>
    /// Runs ScreenShot as a coroutine on this component, so it stops if this GameObject is
    /// deactivated.
    /// </summary>
    public void TakeScreenshot()
    {
        StartCoroutine(ScreenShot());
    }
    private IEnumerator ScreenShot()
    {
        // The UI is paused and idle switching turned off, and the badge stays active until the
        // image has been loaded.
        UIMasterGamePlay.ScreenShotPause();
        UIGamePlayViewController.instance.IdleSwitcher(false);
        UIMasterGamePlay.instance.badge.gameObject.SetActive(true);

        // Capture waits until idleSwitched reads false.
        yield return new WaitUntil(() => UIGamePlayViewController.idleSwitched == false);

        // Stays empty if the capture callback never runs, and then no image is loaded into the
        // screenshot view.
        string path = string.Empty;

        yield return StartCoroutine(Master.device.TakeScreenShot(savedPath => {
            path = savedPath;
            Audio.instance.PlayClip(GameResources.SoundsResources.screenshotSound, false, false);
            UIScreenShotViewController.instance.AlphaAnimationShow();
        }));
        // The image is loaded only once the screenshot view controller instance exists.
        yield return new WaitUntil(() => UIScreenShotViewController.instance != null);
        if (path != string.Empty)
        {
            UIScreenShotViewController.instance.LoadImage(path);
        }

        // Idle switching is restored and the badge hidden only after the view reports its image
        // loaded.
        yield return new WaitUntil(() => UIScreenShotViewController.imageLoaded);
        UIGamePlayViewController.instance.IdleSwitcher(true);

        UIMasterGamePlay.instance.badge.gameObject.SetActive(false);
    }
    ///<summary>
    ///Vstup
    ///<summary>
    void Update()
    {
        // Input is handled only while playing; UpdateTimer at the end runs in both states.
        if (state == GameStates.playing)
        {
            #region Udiv styl menu
            if (gameCamera != null)
            {
                // In VR mode each Fire1 release toggles the gameplay UI on or off.
                if(gameCamera.isVRMode == true)
                {
                    if (Input.GetButtonUp("Fire1"))
                    {
                        UIMasterGamePlay.instance.gameObject.SetActive(!UIMasterGamePlay.instance.gameObject.activeSelf);
                    }
                }
            }
            #endregion
            
            // Input is ignored when there is no UI, when the game view is not shown, or when the
            // touch began on UI.
            if (Master.game.UI != null && UIMasterGamePlay.showingGame && !Master.input.actualControllers.beganOnUI)
            {
                #region Efekt kamery pri posune
                // A drag counts only when the absolute sum of the x and y deltas exceeds 1 and the
                // move effect is enabled.
                if (Master.input.actualControllers.Single.phase == Phases.moving &&
                    (Mathf.Abs(Master.input.actualControllers.Single.deltaPosition.x + Master.input.actualControllers.Single.deltaPosition.y) > 1f) && 
                    GameMaster.gameplay.gameCamera.moveEffect.enabled)
                {
                    Vector3 delta = Master.input.actualControllers.Single.deltaPosition;
             
                    // Emit point in viewport units starts at the centre; a left drag moves it past
                    // the right edge (1.2), a right drag past the left (-0.2), and the same for y.
                    // For example, delta (-3, 2) gives (1.2, -0.2).
                    Vector2 position = new Vector2(0.5f, 0.5f);
                    if (delta.x < -0.5f)
                    {
                        position = new Vector2(1.2f, 0.5f);
                    }
                    if (delta.x > 0.5f)
                    {
                        position = new Vector2(-0.2f, 0.5f);
                    }
                    if (delta.y < -0.5f)
                    {
                        position = new Vector2(position.x, 1.2f);
                    }
                    if (delta.y > 0.5f)
                    {
                        position = new Vector2(position.x, -0.2f);
                    }
                    // Strength is the squared drag length over the squared screen diagonal: delta
                    // (30, 40) on a 300x400 screen gives 2500 / 250000 = 0.01.
                    GameMaster.gameplay.gameCamera.moveEffect.Emit(position, true, Vector2.SqrMagnitude(delta) / Vector2.SqrMagnitude(new Vector2(Screen.width, Screen.height)));
                }
                #endregion 

                #region Klik na rybu
                //DETEKUJEM KLIK PRVY PRST NA RYBU ALE NECHAVAM JU KLIKNUT, KLIKNUTIE DETEKUJEM AZ ZDVIHUTIM
                if (Master.input.actualControllers.Single.phase == Phases.began)
                {           
                    RaycastHit hit; 
                    Ray ray = GameMaster.gameplay.gameCamera.camera.ScreenPointToRay(Master.input.actualControllers.Single.position); 
                    // Only the fish layer is tested, up to 100 units from the camera.
                    if (Physics.Raycast(ray, out hit, 100, world.fishMask)) //DETEKCIA KLIKU NA MASKU RYBY
                    {
                        click = hit.transform.gameObject;
                    }
                }

                //KLIKNUTIE DETEKUJEM AZ ZDVIHUTIM A SKONTROLUJEM ZE NEPOSUVAM A RAZ ESTE EFEKTUJEM KLIKNUTIE               (TO SA NAYVA AJKO KLIKNUTIE)
                if (Master.input.actualControllers.Single.phase == Phases.ended && !Master.input.actualControllers.Single.isOnUI && Mathf.Abs(Master.input.actualControllers.Single.deltaPosition.x + Master.input.actualControllers.Single.deltaPosition.y) < 10)
                {
                    // A release counts as a tap only if it is not on UI and the absolute sum of
                    // the deltas is under 10.
                    RaycastHit hit; 
                    Ray ray = GameMaster.gameplay.gameCamera.camera.ScreenPointToRay(Master.input.actualControllers.Single.position); 
                    // The touch pointer is shown only when the move effect is disabled and no fish
                    // is followed.
                    if (GameMaster.gameplay.gameCamera.moveEffect.enabled == false && followedFish == null)
                    {
                        UIGamePlayViewController.instance.ShowTouchPointer(Master.input.actualControllers.Single.position, true);
                    }
                    
                    if (Physics.Raycast(ray, out hit, 100, world.fishMask)) //DETEKCIA KLIKU NA MASKU RYBY
                    {
                        // The hit must be the object pressed at touch start, so a drag from one
                        // fish onto another is not a click.
                        if(hit.transform.gameObject == click)
                        {
                            if(hit.transform.gameObject.tag != "Clam")
                            {
                                // The GameFish component is taken from two levels above the hit
                                // collider's transform.
                                GameFish targetFish = hit.transform.parent.parent.gameObject.GetComponent<GameFish>();
                                // Short burst at the tap point, converted to viewport fractions,
                                // with fixed strength 0.2.
                                GameMaster.gameplay.gameCamera.moveEffect.Emit(new Vector2(Master.input.actualControllers.Single.position.x / Screen.width, Master.input.actualControllers.Single.position.y / Screen.height), false, 0.2f);
                                FishClicked(targetFish);
                                doubleClicked = true;
                                // Invoke looks the method up by name, so renaming Undouble breaks
                                // the reset.
                                Invoke("Undouble", 0.2f);
                            }
                            else
                            {
                                if(SecrectClam.instance != null)
                                {
                                    SecrectClam.instance.Collect();
                                }
                            }
                        }
                    }
                }
                #endregion
            }            
        }
        // The timer advances every frame, even while paused.
        UpdateTimer();
    }
    /// <summary>
    /// Frame time accumulated toward the next whole second.
    /// </summary>
    private float deltaTime = 0;
    /// <summary>
    /// Whole seconds since the last notification sync.
    /// </summary>
    private int synchornizationSeconds = 0;
    void UpdateTimer()
    {
        deltaTime += Time.deltaTime;
        // Once past 1 s, one second is counted and the accumulator reset to 0, dropping the
        // excess: frames summing 1.02 s count as 1 s.
        if (deltaTime > 1)
        {
            Player.Data.stats.seconds_played++;
            synchornizationSeconds++;
            // Exact equality: a configured value of zero or below is never reached, so the sync
            // never runs.
            if (synchornizationSeconds == MasterData.appConfig.sync_notifications_time)
            {
                synchornizationSeconds = 0;
                StartCoroutine(Master.server.GetNotifications());
                // Births are checked on the same period as the notification sync.
                CheckFishBreeding();
            }

            deltaTime = 0;
        }
        // The scheduled notification is checked every frame, not once per second.
        var targetNotification = Master.notificationsManager.schedule.notificationToShow;
        if(targetNotification != null)
        {
            // Due once the current UTC time is at or after fireDate.
            if (System.DateTime.Compare(System.DateTime.UtcNow, targetNotification.fireDate) >= 0)
            {
                link = targetNotification.deepLink;
                // The callback reads targetNotification.deepLink when clicked, so it uses this new
                // DeepLink built from the same action and detailsID.
                targetNotification.deepLink = new DeepLink(link.action, link.detailsID);
               
                Action action = new Action(() =>
                {
                    print("Notification Clicked");
                 
                    GoToDeepLink(targetNotification.deepLink);
                });
                UIAppNotificationViewController.instance.ShowNotify(new UIAppNotificationViewController.Details("ReefLife", targetNotification.alertBody), action);
                Master.notificationsManager.schedule.NotificationWatched(targetNotification);
            }
              
        }
        else
        {
            Dev.Log("Null");
        }
    }
    /// <summary>
    /// Walks the breeding entries. An unborn entry past its birthDate is born through
    /// Master.player.FishBorn, and the fish at the last index of Player.Data.fishes is spawned.
    /// Entries already flagged born are removed, with i-- so the next entry is not skipped. A born
    /// entry is therefore removed on a later pass.
    /// </summary>
    public void CheckFishBreeding()
    {
        bool refresh = false;

        for (int i = 0; i < Player.Data.breeding.Count; i++)
        {
            if (!Player.Data.breeding[i].born)
            {
                if ((Player.Data.breeding[i].birthDate - DateTime.UtcNow).TotalSeconds < 0)
                {
                    refresh = true;
                    Master.player.FishBorn(i);
                    UIGamePlayViewController.instance.RefreshXP(Player.Data.experience);
                    // The newborn is taken as the fish at the last index of Player.Data.fishes,
                    // read from the viewed player's fish list.
                    world.GenerateUserFish(Master.PlayerOnView().data.fishes[Player.Data.fishes.Count - 1]);
                    Audio.instance.PlayClip(GameResources.SoundsResources.newBornSound, false, false);
                    
                    if (GameMaster.gameplay.followedFish != null)
                    {
                        if (GameMaster.gameplay.followedFish.data.id == Player.Data.breeding[i].parentID || GameMaster.gameplay.followedFish.data.id == Player.Data.breeding[i].secondParentID)
                        {
                            // If the followed fish is a parent, -1 wraps to the last fish in
                            // world.fishes.
                            GameMaster.gameplay.FollowFishWithIndex(-1);
                        }
                    }
                }
            }
            else
            {
                Player.Data.breeding.RemoveAt(i--);
                refresh = true;
            }
        }
        // Aquarium capacity and the fish list are refreshed once, only if any entry changed.
        if (refresh)
        {
            UIGamePlayOther.instance.CheckAquariumCapity();
            UIGamePlayOther.RefreshFishList();
        }
    }
    public void SetDoubleClick(bool status)
    {
        doubleClickFish = status;
    }
    /// <summary>
    /// Resets the fish pivot, points the camera at it, opens its details view and records its
    /// worldID; the selection list is synced only while it is shown.
    /// </summary>
    public void FollowFish(GameFish fish, bool setFocusInlist = true)
    {
        fish.ResetPivot();
        gameCamera.FollowFish(fish);
        followedFish = fish;
        UIGameFishDetailsViewController.instance.fish = fish;
        UIGameFishDetailsViewController.instance.ShowMenu();
        UIGameFishDetailsViewController.instance.Show();
        doubleClicked = false;
        actualyFollowedID = fish.worldID;
        if (UIFishesInSelectionViewController.instance.isShown)
        {
            UIFishesInSelectionViewController.instance.ChangeFollowed(fish.data.id, setFocusInlist);
        }
    }
    /// <summary>
    /// The fish is looked up by worldID with Find; nothing happens when the world has no fish.
    /// </summary>
    public void FolowFishWithWorldID(int id, bool setFocusInList = true)
    {
        if (world.fishes.Count > 0)
        {
            FollowFish(world.fishes.Find(new Predicate<GameFish>(x => x.worldID == id)), setFocusInList);
        }
    }
    /// <summary>
    /// Out-of-range indexes wrap: above the last becomes 0, negative becomes the last. With 5 fish,
    /// 7 becomes 0 and -1 becomes 4. Nothing happens with no fish.
    /// </summary>
    public void FollowFishWithIndex(int index, bool setFocusInList = true)
    {
        Dev.LogError("FollowFishWithIndex: " + index, false);
        if (world.fishes.Count > 0)
        {
            if (index > world.fishes.Count -1)
            {
                index = 0;
            }
            else if(index < 0)
            {
                index = world.fishes.Count - 1;
            }
            FollowFish(world.fishes[index], setFocusInList); 
        }
    }
    /// <summary>
    /// Fish without an AI keep their previous lastPosition.
    /// </summary>
    public void UpdateUserDataLastFishPosition()
    {
        for (int i = 0; i< world.fishes.Count; i++)
        {
            if(world.fishes[i].AI != null)
            {
                world.fishes[i].data.lastPosition = world.fishes[i].AI.transform.position;
            }
        }
    }
    /// <summary>
    /// worldID of the fish last passed to FollowFish.
    /// </summary>
    public int actualyFollowedID;
    /// <summary>
    /// A click on a fish that is not disappearing follows it, with pointer and sound. A click on
    /// the already followed fish presses its collect button instead, unless in snooping mode.
    /// </summary>
    private void FishClicked(GameFish fish)
    {
        Debug.Log("Fish was raycasted");
        if(doubleClickFish == false)
        {
            doubleClicked = true;
        }
        if (fish.disapear == false)
        {
            if (followedFish != fish)
            {
                FollowFish(fish);
               
                UIGamePlayViewController.instance.ShowTouchPointer(Master.input.actualControllers.Single.position, false);
                Audio.instance.PlayClip(GameResources.SoundsResources.tapRippleClick, false, false);
            }
            else
            {
                if(Master.snoopingMode == false) UIGameFishDetailsViewController.instance.CollectButton_Click();
            }
        }
    }
    private void Undouble()
    {
        doubleClicked = false;
    }
    #region Hearts

    public void HeartsCount(int count)
    {
        HeartsCount(count, 1);
    }
    /// <summary>
    /// speed is not used. StartCoroutine by name passes count as the single argument. A running
    /// animation is stopped first; it has already added its count, so the new one starts from the
    /// raised total.
    /// </summary>
    public void HeartsCount(int count, int speed)
    {
        if (heartsCoroutineRunning)
        {
            StopCoroutine("Hearts");
        }
        heartsCoroutineRunning = true;
        StartCoroutine("Hearts", count);
    }
    private bool heartsCoroutineRunning = false;
    /// <summary>
    /// Adds count to the stored hearts at once, then for about 1 s shows a value lerped by elapsed
    /// time, refreshing every 0.07 real seconds. From 50 with count 10, it shows 55 at 0.5 s, then
    /// the final total.
    /// </summary>
    IEnumerator Hearts(int count)
    {
        UIGamePlayViewController.instance.RefreshHearts(Master.player.data.heartsCount);
        float start_time = Time.time;
        int start_hearts = Master.player.data.heartsCount;
        Master.player.data.heartsCount += count;

        while (Time.time - start_time < 1.0f)
        {
            UIGamePlayViewController.instance.RefreshHearts(Mathf.Lerp(start_hearts, start_hearts + count, Time.time - start_time));
            yield return new WaitForSecondsRealtime(0.07f);
        }
        UIGamePlayViewController.instance.RefreshHearts(Master.player.data.heartsCount);
        heartsCoroutineRunning = false;
        yield return true;
    }
    /// <summary>
    /// Same sequence as the one-argument overload; speed has no effect.
    /// </summary>
    IEnumerator Hearts(int count, int speed)
    {
        UIGamePlayViewController.instance.RefreshHearts(Master.player.data.heartsCount);
        float start_time = Time.time;
        int start_hearts = Master.player.data.heartsCount;
        Master.player.data.heartsCount += count;

        while (Time.time - start_time < 1.0f)
        {
            UIGamePlayViewController.instance.RefreshHearts(Mathf.Lerp(start_hearts, start_hearts + count, Time.time - start_time));
            yield return new WaitForSecondsRealtime(0.07f);
        }
        UIGamePlayViewController.instance.RefreshHearts(Master.player.data.heartsCount);
        heartsCoroutineRunning = false;
        yield return true;
    }
    #endregion
    void Start()
    {
        // Registers this instance as the shared gameplay reference used by the Particles helpers.
        GameMaster.gameplay = this;
        Master.instance.initalizer.LogLoadingStep("Gameplay");

        if (gameCore.UI == null)
        {
            Dev.Log("Load UI");
            // Instantiates the UI prefab for the loaded level only if none exists yet.
            gameCore.UI = (Instantiate(GameResources.UIResources.MasterPrefab(Application.loadedLevelName), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<UIMaster>();      
        }

    }
    /// <summary>
    /// After 10 s, asks each fish that has an AI to generate food, once.
    /// </summary>
    IEnumerator GenerateFoods()
    {
        yield return new WaitForSeconds(10);
        for (int i = 0; i < world.fishes.Count; i++)
        {
            if (world.fishes[i].AI != null)
            {
                world.fishes[i].AI.GenerateFoods();
            }
        }
    }

    public void StartGame()
    {
        gameObject.SetActive(true);
        gameCamera.gameObject.SetActive(true);
        if (Master.runLink != null)
        {
            // A link the app was launched with is followed before the game starts playing.
            GoToDeepLink(Master.runLink);
        }
        Master.instance.CheckLink();
        StartCoroutine(GenerateFoods());

        if (Master.firstPlay == false)
        {
            // When announcements_auto is 0, the announcements page opens only if the stored period
            // is below the configured one, which is then stored. Otherwise it opens on every
            // start, and the start page opens on the first play.
            if (Master.data.gameData.appConfig.annoucements_auto == 0)
            {
                if (Master.player.data.annoucment_last < Master.data.gameData.appConfig.annoucements_period)
                {
                    Master.player.data.annoucment_last = Master.data.gameData.appConfig.annoucements_period;
                    UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.annoucments, string.Empty, true);
                }
            }
            else
            {
                UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.annoucments, string.Empty, true);
            }
        }
        else
        {
            UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.start, string.Empty, true);
        }
        
        state = GameStates.playing;
        Dev.Log(world);
        ClamReward();
    }
    /// <summary>
    /// Spawns a clam at (0, 0, 20) once clam_interval hours have passed since lastClamShow. For
    /// example, last shown at 10:00 with an interval of 6 gives a spawn from 16:00 UTC.
    /// </summary>
    public void ClamReward()
    {
        DateTime rewardDate = Master.player.data.lastClamShow.AddHours(MasterData.appConfig.clam_interval);
        double remainTime = (rewardDate - DateTime.UtcNow).TotalMinutes;
        if(remainTime <= 0)
        {
            Instantiate(GameResources.GamePlayResources.otherPrefab("NewSecrectClam"), new Vector3(0, 0, 20), Quaternion.identity);
        }
    }
    /// <summary>
    /// Time left until the daily reward: lastReward plus reward_time_break hours, minus now. It is
    /// negative once the reward is available.
    /// </summary>
    public TimeSpan DailyRewardTime()
    {
        DateTime claimDate = Master.player.data.lastReward.AddHours(MasterData.appConfig.reward_time_break);
        return claimDate - DateTime.UtcNow;
    }

    public void GoToDeepLink(DeepLink link)
    {       
        // Deep links are ignored in snooping mode; actions other than the two fish ones do
        // nothing.
        if (Master.snoopingMode == false)
        {
            switch (link.action)
            {
                case DeepLink.Actions.ShowFish:
                    FollowFish(world.gameFishByID(link.detailsID));
                    break;
                case DeepLink.Actions.ShowFishChild:
                    // The child is found through the parent's id.
                    FollowFish(world.gameFishByID(UserData.FishByID(link.detailsID).childID));
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// inited is set as soon as world generation is started, not when it finishes.
    /// </summary>
    public void InitGame()
    {
        StartCoroutine(world.GenerateWorld());
        inited = true;
    }

	GameObject GameObjectUnderController(Vector2 inputPosition)
	{
		return null;
	}
	#region Particles
	/// <summary>
	/// Serializable, so its effect prefabs and sizes are set in the Inspector. Without a position,
	/// effects spawn 2 units along world z from the camera, not along its forward.
	/// </summary>
	[System.Serializable]
	public class Particles
	{
		public GameObject waterDirtParticle;
		public UnityEngine.Object risePearlsEfect;
		public UnityEngine.Object dropPearlsEfect;
		public UnityEngine.Object riseHeartsEfect;
		public UnityEngine.Object dropHeartsEfect;
		public UnityEngine.Object speedUpEffect;
		public float baseSize;
		public float sizeIncrementation;
		public void SpeedUp(Vector3? position)
		{
			Vector3 spawnPosition = position ?? new Vector3(0, 0, 2) + GameMaster.gameplay.gameCamera.camera.transform.position;
			GameObject effect = Instantiate(speedUpEffect, spawnPosition, Quaternion.identity) as GameObject;
			// The speed-up effect is destroyed after 2 s.
			Destroy(effect, 2f);
		}
		public void RiseHearts(Vector3? position, int heartsCount)
		{
			// Only rising hearts also animate the hearts counter; the other effects are visual
			// only.
			DoEffect(position, heartsCount, riseHeartsEfect, EffectType.rise);
			GameMaster.gameplay.HeartsCount(heartsCount);
		}
		public void RisePearls(Vector3? position, int pearlsCount)
		{
			DoEffect(position, pearlsCount, risePearlsEfect, EffectType.rise);
		}
		public void DropHearts(Vector3? position, int heartsCount)
		{
			DoEffect(position, heartsCount, dropHeartsEfect, EffectType.drop);
		}
		public void DropPearls(Vector3? position, int pearlsCount)
		{
			DoEffect(position, pearlsCount, dropPearlsEfect, EffectType.drop);
		}
		enum EffectType { rise, drop }
		/// <summary>
		/// Spawns one particle system per nonzero decimal place of count, larger for higher places.
		/// Count 120 gives amounts [0,2,1,0,0], so systems of size baseSize + sizeIncrementation
		/// and baseSize + 2 * sizeIncrementation. Every system gets the same particle cap from the
		/// whole count.
		/// </summary>
		void DoEffect(Vector3? position, int count, UnityEngine.Object effect, EffectType type)
		{
			Vector3 spawnPosition = position ?? new Vector3(0, 0, 2) + GameMaster.gameplay.gameCamera.camera.transform.position;
			int[] amounts = Amounts(count);
			for (int i = 0; i < amounts.Length; i++)
			{
				if (amounts[i] > 0)
				{
					ParticleSystem part = (Instantiate(effect, spawnPosition, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
					ParticleSystem.MainModule main = part.main;
					main.startSize = baseSize + i * sizeIncrementation;
					if (type == EffectType.rise)
					{
						part.transform.Rotate(new Vector3(-90, 0, 0));
					}
					else if (type == EffectType.drop)
					{
						part.transform.Rotate(new Vector3(0, 0, 52.5f));
					}
					// Up to 15 the cap equals count; above that it grows as the square root: 60
					// gives round(sqrt(900)) = 30.
					part.maxParticles = count <= 15 ? count : Mathf.RoundToInt(Mathf.Sqrt(15 * count));
					part.Play();
					Destroy(part.gameObject, 2.5f);
				}
			}
		}
		/// <summary>
		/// Splits amount by decimal place, where the index is the power of ten: 3042 gives
		/// [2,4,0,3,0]. From 100000 up, all the excess goes to index 4: 123456 gives 12 there. Zero
		/// or negative gives all zeros.
		/// </summary>
		public static int[] Amounts(int amount)
		{
			int[] numbers = new int[5];
			int rest = amount;
			int sum = 0;
			int power = 4;
			while (rest >= 1)
			{
				int placeValue = (int)Mathf.Pow(10, power);
				if (rest >= placeValue)
				{
					Dev.Log(power);
					// Place 0 has placeValue 1, which always takes the remaining rest, so power never
					// drops below zero.
					int cut = (int)Mathf.Floor((float)rest / placeValue);
					numbers[power] += cut; sum += cut; rest -= cut * placeValue;
					power -= 1;
				}
				else
				{
					power -= 1;
				}
			}
			return numbers;
		}
	}
	#endregion

}
