/*
 * Builds and tracks the game's local notification schedule and the player's notification
 * preferences. Init creates a shared Configs from the game's notification definitions and a
 * Schedule, which subscribes to gameplay events and rebuilds every category. The Schedule keeps
 * one master list plus two category lists, adds and removes entries in both, and after each change
 * Sort drops past entries, orders the rest by fire time and exposes the earliest as
 * notificationToShow. Preferences live in ZPlayerPrefs as 1 or 0, and each change raises OnEnablee
 * through the manager instance in Master.notificationsManager. RealizePushNotifications rebuilds
 * the schedule and passes each entry to its own scheduling call.
 */
using UnityEngine;
using System.Collections;

using System.Linq;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Security.Cryptography;

[Serializable]
public class NotificationsManager  {

	[SerializeField]
	public Schedule schedule;
	/// <summary>
	/// Shared across instances. Init creates it only when it is null, and Dealloc clears it so the
	/// next Init reloads the definitions.
	/// </summary>
	public static Configs config;
	public static bool inited = false;
	public string emo=string.Empty;

	public delegate void StatusChange();


	/// <summary>
	/// Reading always yields false. Assigning true calls Enable and assigning false calls Disable.
	/// </summary>
	public static bool enabled
	{
		get {
			return false;
		}
		set {
			if(value) Enable();
			else Disable();
		}
	}

	/// <summary>
	/// True only when notifications are neither on, nor switched off by the player, nor already
	/// asked about.
	/// </summary>
	public static bool shouldASK
	{
		get {
			Dev.Log("Should ask?");
			return !enabled && !disabledManualy && !everAsked ;
		}
	}

	/// <summary>
	/// Every assignment, including one that does not change the value, raises the status-change
	/// event.
	/// </summary>
	public static bool everAsked
	{
		get {
			return ZPlayerPrefs.GetInt("Notifications_Asked", 0, true) == 1;
		}
		set {
			if(value) ZPlayerPrefs.SetInt("Notifications_Asked", 1);
			else ZPlayerPrefs.SetInt("Notifications_Asked", 0);
			Master.notificationsManager.SDKNotificationsManager_OnNotificationStatusChanged();
		}
	}

	public static bool disabledManualy
	{
		get {
			return ZPlayerPrefs.GetInt("Notifications_Disabled", 0, true) == 1;
		}
		set {
			if(value) ZPlayerPrefs.SetInt("Notifications_Disabled", 1);
			else ZPlayerPrefs.SetInt("Notifications_Disabled", 0); 
			Master.notificationsManager.SDKNotificationsManager_OnNotificationStatusChanged();
		}
	}

	public static event StatusChange OnEnablee;

	/// <summary>
	/// Clearing disabledManualy already raises the event, so subscribers are notified twice per
	/// call. An error is logged if Init has not run.
	/// </summary>
	public static void Enable() {

		disabledManualy = false;

		Master.notificationsManager.SDKNotificationsManager_OnNotificationStatusChanged();

		if(!inited) Dev.LogError("Not inited!");
	}

	public static void Disable() {
		disabledManualy = true;
	}


	/// <summary>
	/// Marks the question as asked before showing the dialog, so it is not offered again. The two
	/// callbacks turn notifications on or off.
	/// </summary>
	public static void ShowQuestion() {
		everAsked = true;
		UIMessageBox.instance.ShowNotifyInfo(()=>{NotificationsManager.enabled=true;},()=>{NotificationsManager.enabled=false;});
	}
	
	public static bool registering=false;
	public static void GetToken() {
	}

	/// <summary>
	/// Guarded by the static inited flag, so repeated calls do nothing until Dealloc resets it.
	/// </summary>
	public void Init() {
		if(!inited) {
			if(config == null) {
				config = new Configs();
			}
			schedule = new Schedule();
			schedule.Init();
			inited = true;
		}
	}

	/// <summary>
	/// If a registration is pending, the token step runs once and the flag is cleared before
	/// listeners are notified.
	/// </summary>
	private void SDKNotificationsManager_OnNotificationStatusChanged() {
		if(registering) {
			GetToken();
			registering = false;
		}
		Debug.Log("Halo Halo");
		if(OnEnablee != null) {
			OnEnablee();
		}
	}

	/// <summary>
	/// Unsubscribes the schedule from gameplay events and resets the static state so that Init can
	/// rebuild it.
	/// </summary>
	public void Dealloc() {
		schedule.DeAlloc();
		inited = false;
		config = null;
	}

	private void EtceteraManager_RemoteNotificationReceivedAtLaunchEvent(IDictionary obj) {
	}

	private void EtceteraManager_LocalNotificationWasReceivedAtLaunchEvent(IDictionary obj) {
	}

	public void MakeItPush() {
		schedule.RealizePushNotifications();
	}

	private void Events_OnFishHeartsCollected(GameFish fish) {
	}

	
	/// <summary>
	/// One pending message: its text, its fire time, a deep link to open, and the category used to
	/// find and replace it.
	/// </summary>
	[Serializable]
	public class Notification  {		
		public DeepLink deepLink;
		public DateTime fireDate;
		/// <summary>
		/// Keeps a readable time-of-day copy of the fire date, because it is written only in the
		/// full constructor.
		/// </summary>
		[SerializeField]
		private string fireDataString;
		public string alertBody;
		public GameData.Notification.Type type;

		public MobileNotification mobileNotification = new MobileNotification();
		
		public Notification(string body, DateTime date, DeepLink link, GameData.Notification.Type type) {
			alertBody = body;
			fireDate = date;
			fireDataString = date.ToLongTimeString();
			deepLink = link;
			this.type = type;
		}

		/// <summary>
		/// With no data, the fire date is set a year ahead.
		/// </summary>
		public Notification()	
		{
			fireDate = DateTime.Now.AddYears(1);
		}
		
		public void Cancel() {
			mobileNotification.Cancel();
		}
		
		/// <summary>
		/// Fills the config text's hash placeholders with the fish name and species name, and fires
		/// when the fish's hearts are full. Returns null when no fish_full definition exists.
		/// </summary>
		public static Notification FishHeartsFull(UserData.FishData fish) {
			GameData.Notification notification = NotificationsManager.config.fish_full;
			if(notification != null) {
				DeepLink link = new DeepLink(DeepLink.Actions.ShowFish, fish.id);

				string text = notification.text;
				text = GameDictionary.replaceHashes(text,new string[]{fish.name,MasterData.game.animals[fish.speciesID].name});
				return new Notification(text, fish.heartFullData, link, GameData.Notification.Type.Fish_hearts_full);
			}
			else {
				Debug.LogError("No notification in config");
				return null;
			}
		}

		/// <summary>
		/// Links to the parent fish and fires at the birth date. If the parent is not found, the
		/// placeholders are left unfilled.
		/// </summary>
		public static Notification Breeding(Breeding breed) {
			GameData.Notification notification = NotificationsManager.config.fish_born;
			if(notification != null) {
				DeepLink link = new DeepLink(DeepLink.Actions.ShowFish, breed.parentID);
				string text = notification.text;
				UserData.FishData fish = UserData.FishByID(breed.parentID);
				if(fish != null) {
					text = GameDictionary.replaceHashes(text,new string[]{fish.name,fish.speciesData.name});
				}
				return new Notification(text, breed.birthDate, link, GameData.Notification.Type.Fish_born);
			}
			else {
				Debug.LogError("No notification in config");
				return null;
			}
		}

		public static Notification FishGrown(UserData.FishData fish) {
			GameData.Notification notification = NotificationsManager.config.fish_grown;
			if(notification != null) {
				DeepLink link = new DeepLink(DeepLink.Actions.ShowFish, fish.id);
				string text = notification.text;
				text = GameDictionary.replaceHashes(text,new string[]{fish.name});
				// Example: a fish born at 10:00 with a matureTime of 90 fires at 11:30.
				return new Notification(text, fish.birthDate.AddMinutes(fish.speciesData.game.matureTime), link, GameData.Notification.Type.Fish_grown);
			}
			else {
				Debug.LogError("No notification in config");
				return null;
			}
		}

		/// <summary>
		/// Does nothing unless enabled reads true. A missing platform handle is recreated before
		/// scheduling.
		/// </summary>
		public void ScheduleNotification(Notification not, int badgeID) {
			UnityEngine.Debug.Log("no dobra");
			if(NotificationsManager.enabled) {
				UnityEngine.Debug.Log("no dobra2");
				if(mobileNotification != null) {
					mobileNotification.ScheduleMobileNotification(not, badgeID);
					UnityEngine.Debug.Log("no dobra3");
				}
				else {
					Dev.LogError("No mobile notificaiton");
					
					mobileNotification = new MobileNotification();
					mobileNotification.ScheduleMobileNotification(not, badgeID);
				}
			}
		}
		
		public class MobileNotification {
			
			public MobileNotification() {
				
			}
			
			public void ScheduleMobileNotification(Notification notification, int count) {
				
			}

			
			public void Cancel() {
				
			}
		}
	}
	
	/// <summary>
	/// The schedule list holds every entry, while _heartsSchedule (per-fish hearts) and
	/// _otherschedule (all other categories) hold subsets. An entry belongs to schedule plus
	/// exactly one subset list.
	/// </summary>
	[Serializable]
	public class Schedule {
		
		[SerializeField]
		List<Notification> schedule;
		[SerializeField]
		List<Notification> _otherschedule;
		[SerializeField]
		List<Notification> _heartsSchedule;
		[SerializeField]
		private Notification _notificationToShow;

		public Notification notificationToShow
		{
			get{
				return _notificationToShow;
			}
		}

		public Notification allFishFull;
		public Notification fullHeartNotificaiton;
		
		public Schedule() {	}
		
		public void Init() {
			schedule = new List<Notification>();
			_heartsSchedule = new List<Notification>();
			_otherschedule = new List<Notification>();
			GamePlay.Events.OnFishHeartsCollected +=FishHeartsFull;
			GamePlay.Events.OnFishBorn += Events_OnFishBorn;
			Spinner.OnSpinned += RewardNotification;
			GamePlay.Events.OnFishBreedingStarted +=Events_OnFishBreedingStarted;
			MakeItClean();
		}
		
		public void DeAlloc() {
			GamePlay.Events.OnFishHeartsCollected -= FishHeartsFull;
			GamePlay.Events.OnFishBorn -= Events_OnFishBorn;
			Spinner.OnSpinned -= RewardNotification;
			GamePlay.Events.OnFishBreedingStarted -=Events_OnFishBreedingStarted;
		}
		
		/// <summary>
		/// Removes the given entry and one other entry with the same text from the master list,
		/// then re-sorts.
		/// </summary>
		public void NotificationWatched(Notification not) {
			Notification sameText = schedule.Find(obj => obj.alertBody == not.alertBody);
			if(sameText != null) {
				schedule.Remove(sameText);
			}
			schedule.Remove(not);
			Sort();
		}

		/// <summary>
		/// Removes entries whose fire time is now or earlier, sorts the rest ascending, and selects
		/// the first non-null entry as notificationToShow.
		/// </summary>
		void Sort()
		{
			_notificationToShow=null;
			schedule.RemoveAll(obj => DateTime.Compare(DateTime.UtcNow,obj.fireDate)>=0);
			schedule.Sort((ps1, ps2) => DateTime.Compare(ps1.fireDate,ps2.fireDate));
			for(int i=0;i<schedule.Count;i++)
			{
				if(schedule[i]!=null)
				{
					_notificationToShow=schedule[i];
					break;
				}
				else
				{
					schedule.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Rebuilds every category from current player data. Per-fish hearts entries are added
		/// without the all-fish update, which then runs once at the end.
		/// </summary>
		private void MakeItClean() {
			schedule.Clear();
			_heartsSchedule.Clear();
			_otherschedule.Clear();
			AllFishHeartsFull();
			RewardNotification();
			GrownNotifications();
			frequentNotifications();
			this.Breeding();
			FullHeartsSchedule();
		}
		
		/// <summary>
		/// Entries already due are dropped without being stored. Accepted entries go into both
		/// lists and trigger a re-sort.
		/// </summary>
		private void AddNotificationToSchedule(Notification notification, List<Notification> _shedule) {
			
			if(DateTime.Compare(DateTime.UtcNow,notification.fireDate)<=0)
			{
				schedule.Add(notification);
				_shedule.Add(notification);
				Sort();
			}			
		}


		void Events_OnFishBreedingStarted ()
		{
			Breeding();
		}
		/// <summary>
		/// Matches are looked up only in the given category list and are then removed from that
		/// list and from the master list.
		/// </summary>
		private void RemoveFromSchedule(Predicate<Notification> filter, List<Notification> _schedule) {
			List<Notification> matches = _schedule.FindAll(filter);
			
			foreach(Notification not in matches) {
				schedule.Remove(not);
				_schedule.Remove(not);
			}
			Sort();
		}
		
		/// <summary>
		/// The count is each entry's 1-based position in fire-time order, passed as its badge
		/// number; the third-earliest entry gets 3. The list is in that order because every add or
		/// remove during the rebuild ends with Sort.
		/// </summary>
		public void RealizePushNotifications() {
			UnityEngine.Debug.Log("Realize it");
			MakeItClean();
			int count = 0;

			foreach(Notification notification in this.schedule) {
				count++;
				if(notification != null) {
					notification.ScheduleNotification(notification, count);
				}
				else
				{
					UnityEngine.Debug.Log("Nulle!");
				}

			}
			UnityEngine.Debug.Log(count+" not to schedule");
		}
		
		/// <summary>
		/// Removes all earlier hearts entries from the master list before clearing the category,
		/// then creates one entry for each fish.
		/// </summary>
		private void AllFishHeartsFull() {
			foreach(Notification notification in this._heartsSchedule) {
				schedule.Remove(notification);
			}
			_heartsSchedule.Clear();
			foreach(UserData.FishData fish in Player.Data.fishes) {
				FishHeartsFull2(fish,false);
				
			}
		}
		/// <summary>
		/// Removes every entry whose deep link points at the given fish id from all three lists.
		/// </summary>
		private void DeleteFishNotification(int id)
		{
			this.schedule.RemoveAll(obj => obj.deepLink.detailsID ==id);
			_heartsSchedule.RemoveAll(obj => obj.deepLink.detailsID ==id);
			_otherschedule.RemoveAll(obj => obj.deepLink.detailsID ==id);
			Sort();
		}
		private void FishHeartsFull(UserData.FishData fish) {
			FishHeartsFull2(fish,true);
		}
		
		private void FishHeartsFull2(UserData.FishData fish, bool check = true) {
			// Only grown, non-pregnant fish with notifications enabled are added, and any earlier
			// hearts entry for the same fish is replaced. With check set, the all-fish entry is
			// refreshed as well.
			if(NotificationsManager.config.fish_full != null && fish.notificationEnabled)
				if(!fish.isPregnant && fish.isGrown) {
					RemoveFromSchedule( obj => obj.deepLink != null && obj.deepLink.detailsID == fish.id,_heartsSchedule);
					AddNotificationToSchedule(Notification.FishHeartsFull(fish), _heartsSchedule);
				}
			
			if(check) FullHeartsSchedule();
		}
		
		/// <summary>
		/// Uses the fish whose hearts fill last, because that is when every fish is full. Example:
		/// fish full at 12:00 and at 14:00 give 14:00.
		/// </summary>
		private void FullHeartsSchedule() {
			if(NotificationsManager.config.all_hearts_full != null) {
				if(Player.Data.fishes.Count>0)
				{
					
					UserData.FishData fishfull = Master.player.data.fishes[0];
					foreach(UserData.FishData fish in Player.Data.fishes) {
						if(DateTime.Compare(fish.heartFullData,fishfull.heartFullData)>0)
						{
							fishfull=fish;
						}
					}
					
					SetAllFishNotification(fishfull);

				}
			}
		}
		
		/// <summary>
		/// Keeps a single all-fish entry. An existing entry gets the new date and fish link and is
		/// re-sorted in place; a new entry goes through the usual add.
		/// </summary>
		public void SetAllFishNotification(UserData.FishData fish) {
			if(NotificationsManager.config.all_hearts_full != null) {
				Notification n = this._otherschedule.Find(obj => obj.type ==GameData.Notification.Type.All_fish_hearts_full);
				bool added = false;
				if(n == null) {
					
					n = new Notification(NotificationsManager.config.all_hearts_full.text, fish.heartFullData, new DeepLink(DeepLink.Actions.ShowFish, fish.id), GameData.Notification.Type.All_fish_hearts_full);
					added = true;
				}
				n.fireDate = fish.heartFullData;
				n.deepLink.detailsID = fish.id;
				if(added)
					AddNotificationToSchedule(n,_otherschedule);
				else
					this.Sort();

			}
		}

		void Events_OnFishBorn (UserData.FishData fish)
		{
			GrownNotifications();
		}
		
		/// <summary>
		/// Replaces all birth entries with one for each breeding currently in progress.
		/// </summary>
		public void Breeding() {
			if(NotificationsManager.config.fish_born != null) {
				RemoveFromSchedule(obj => obj.type == GameData.Notification.Type.Fish_born,_otherschedule);

				foreach(Breeding breed in Player.Data.breeding) {
					AddNotificationToSchedule(Notification.Breeding(breed),_otherschedule);
				}
			}
		}

		public void RewardNotification() {
			this.RemoveFromSchedule(obj => obj.type == GameData.Notification.Type.Reward,_otherschedule);
			if(NotificationsManager.config!=null && NotificationsManager.config.reward!=null)
			{
				// Fires reward_time_break hours after the last reward.
				this.AddNotificationToSchedule(new Notification(NotificationsManager.config.reward.text,Master.player.data.lastReward.AddHours(MasterData.appConfig.reward_time_break), new DeepLink(DeepLink.Actions.Reward, -1), GameData.Notification.Type.Reward),_otherschedule); 
			}
		}

		/// <summary>
		/// Replaces the grown entries, creating one for each fish that has not yet grown.
		/// </summary>
		public void GrownNotifications() {
			if(NotificationsManager.config.fish_grown != null) {
				RemoveFromSchedule(obj => obj.type == GameData.Notification.Type.Fish_grown,_otherschedule);
				List<UserData.FishData> fishes = Player.Data.fishes.FindAll(obj => !obj.isGrown);
				foreach(UserData.FishData fish in fishes) {
					AddNotificationToSchedule(Notification.FishGrown(fish),_otherschedule);
				}
			}
		}
		
		/// <summary>
		/// Each frequent definition fires its value in hours after the rebuild, so each rebuild
		/// moves these entries later. Example: a value of 48 fires two days after
		/// RealizePushNotifications runs.
		/// </summary>
		public void frequentNotifications() {
			RemoveFromSchedule(obj=>obj.type == GameData.Notification.Type.Frequently,_otherschedule);
			foreach(GameData.Notification note in NotificationsManager.config.frequent) {
				Notification frequently = new Notification(note.text,DateTime.UtcNow.AddHours(note.value), new DeepLink(DeepLink.Actions.None, -1), GameData.Notification.Type.Frequently);
				AddNotificationToSchedule(frequently,_otherschedule);
			}
		}
	}
	
	
	
	
	
	/// <summary>
	/// Holds the notification definitions that the Schedule categories read.
	/// </summary>
	public class Configs {
		public GameData.Notification reward = null;
		public GameData.Notification fish_full = null;
		public GameData.Notification fish_grown = null;
		public GameData.Notification all_hearts_full = null;
		public GameData.Notification fish_born = null;
		
		public GameData.Notification[] frequent;

		public Configs() {
			// Find returns null when no definition matches, and each category checks for null
			// before using its definition. Most definitions are found by identifier, fish_born by
			// type, and frequent collects every definition of the Frequently type.
			fish_full = MasterData.game.notifications.Find(obj => obj.identiefer == "fish_full");
			fish_born = MasterData.game.notifications.Find(obj => obj.type == GameData.Notification.Type.Fish_born);
			fish_grown = MasterData.game.notifications.Find(obj => obj.identiefer == "grown");
			reward = MasterData.game.notifications.Find(obj => obj.identiefer == "reward");
			all_hearts_full = MasterData.game.notifications.Find(obj => obj.identiefer == "all_hearts_full");
			frequent = MasterData.game.notifications.FindAll(obj=>obj.type==GameData.Notification.Type.Frequently).ToArray();
		}
	}
	
}
