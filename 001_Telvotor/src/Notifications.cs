/*
 * Keeps the game's local notification entries in four lists plus one hearts-full entry, and works
 * out which one fires next. The Set and Update methods build entries from GameData templates and
 * deep links and add them through AddNotificationToList. That method also updates
 * localGameNotificationToShow. NextLocalNotification and ScheduleNotifications first drop entries
 * whose fire time has passed. NextLocalNotification then picks the earliest remaining entry, and
 * ScheduleNotifications sorts everything and hands each entry a rising id. Handing off only
 * reaches the platform when working is true, and it never is while enabled returns false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

[System.Serializable]
public class Notifications
{

    //Debuging 
    public static bool mute = false;
    /// <summary>
    /// mute and beta are static, and every ResetNotifications call reloads them from ZPlayerPrefs.
    /// </summary>
    public static bool beta = false;

    /// <summary>
    /// Static, so it is shared by every Notifications instance and set at most once per run by
    /// InitNotifications.
    /// </summary>
    private static bool inited = false;
    /// <summary>
    /// Needs both enabled and inited. Because enabled always returns false, this is always false,
    /// and Notification.ScheduleNotification never reaches MobileNotification.
    /// </summary>
    public static bool working {
        get
        {
            return enabled && Notifications.inited;
        }
    }

    /// <summary>
    /// Stored as the int 1 or 0 under "Notifications_Disabled"; a missing key reads as 0, meaning
    /// not disabled.
    /// </summary>
    public static bool disabledViaSettings
    {
        get
        {
            return ZPlayerPrefs.GetInt("Notifications_Disabled", 0, true) == 1;
        }
        set
        {
            if(value == true)
                ZPlayerPrefs.SetInt("Notifications_Disabled", 1);
            else
                ZPlayerPrefs.SetInt("Notifications_Disabled", 0);
        }
    }

    /// <summary>
    /// Hard-coded false; this gates working and so every platform schedule call.
    /// </summary>
    private static bool enabled { get { return false; } }

    //Game notifications
    public Notifications.Notification localGameNotificationToShow = new Notifications.Notification();
    /// <summary>
    /// Kept outside the lists and replaced whole by UpdateFullHeartsNotification and
    /// ResetNotifications. NextLocalNotification considers it but never prunes it.
    /// </summary>
    public Notification heartsFullNotification;
    public List<Notifications.Notification> fishHeartsNotifications = new List<Notifications.Notification>();
    public List<Notifications.Notification> breedingNotifications = new List<Notifications.Notification>();
    public List<Notifications.Notification> growthhNotifications = new List<Notifications.Notification>();
    public List<Notifications.Notification> otherNotifications = new List<Notifications.Notification>();

    public void DisableNotifications()
    {
        disabledViaSettings = true;
    }

    public void DeregisterNotifications()
    {
        Debug.LogError("Android Port");
    }

    #region NotificationsManagment

    /// <summary>
    /// Runs its body only on the first call because inited is static; the reset argument does not
    /// change what happens.
    /// </summary>
    public void InitNotifications(bool reset = true)
    {
        if(!inited)
        {
            Debug.LogError("Android Port");

            inited = true;
        }
    }

    /// <summary>
    /// The first callback logs and calls TurnOnNotifications, which has an empty body. The second
    /// marks notifications disabled in prefs through Master.notifications.
    /// </summary>
    public void ShowRegisterNotify()
    {
        UIMessageBox.instance.ShowNotifyInfo(() => {
            Debug.Log("Byda robil notyfikacjo");
            TurnOnNotifications();
            
        }, () => {
            Master.notifications.DisableNotifications();
        });
    }


    public void TurnOnNotifications()
    {
    }
    public void TurnOffNotifications()
    {
    }
    public void RegisterNotifications()
    {
        Debug.Log("ni ma enabled - cinna");
    }

    /// <summary>
    /// Logs each entry of the payload, then opens the messages page whatever the payload holds.
    /// </summary>
    public void RemoteNotificationWasReceivedAtLaunchEvent(System.Collections.IDictionary notification)
    {
        foreach (object c in notification)
        {
            UnityEngine.Dev.Log(c);
        }
        UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.messages, string.Empty, true);
    }

    /// <summary>
    /// Prunes each list of entries whose fire time is now or earlier and cancels them, then sets
    /// localGameNotificationToShow to the earliest remaining entry, or to null when none remain.
    /// Example: with now at 11:00 and entries at 10:00 and 12:00, the 10:00 entry is removed and
    /// the 12:00 entry is chosen.
    /// </summary>
    public void NextLocalNotification()
    {
        List<Notification> allNotificaions = new List<Notification>();
        if (fishHeartsNotifications != null)
        {
            // FindAll returns a new list, so removing from fishHeartsNotifications inside this
            // loop does not change the collection being enumerated.
            foreach (Notification not in fishHeartsNotifications.FindAll(x => DateTime.Compare(DateTime.UtcNow, x.fireDate) >= 0))
            {
                not.Cancel();
                fishHeartsNotifications.Remove(not);
            }
        }
        
        if (breedingNotifications != null)
        {
            foreach (Notification not in breedingNotifications.FindAll(x => DateTime.Compare(DateTime.UtcNow, x.fireDate) >= 0))
            {
                not.Cancel();
                breedingNotifications.Remove(not);
            }
        }

        if(growthhNotifications != null)
        {
            foreach (Notification not in growthhNotifications.FindAll(x => DateTime.Compare(DateTime.UtcNow, x.fireDate) >= 0))
            {
                not.Cancel();
                growthhNotifications.Remove(not);
            }
        }

        if (otherNotifications != null)
        {
            foreach (Notification not in otherNotifications.FindAll(x => DateTime.Compare(DateTime.UtcNow, x.fireDate) >= 0))
            {
                not.Cancel();
                otherNotifications.Remove(not);
            }
        }

        // Gathering happens only after all four lists are pruned, so no expired list entry can be
        // chosen.
        if (fishHeartsNotifications != null)
        {
            allNotificaions.AddRange(fishHeartsNotifications);
        }

        if (breedingNotifications != null)
        {
            allNotificaions.AddRange(breedingNotifications);
        }

        if (growthhNotifications != null)
        {
            allNotificaions.AddRange(growthhNotifications);
        }
        if (otherNotifications != null)
        {
            allNotificaions.AddRange(otherNotifications);
        }
        // heartsFullNotification is added unpruned, so it can be chosen even when its time has
        // passed.
        if (heartsFullNotification != null)
        {
            allNotificaions.Add(heartsFullNotification);
        }

        // compareme sorts null entries last and others by ascending fireDate, so index 0 is the
        // soonest.
        if(allNotificaions.Count > 1)
        {
            allNotificaions.Sort((ps1, ps2) => compareme(ps1, ps2));
        }
        

        if(allNotificaions.Count > 0)
        {
            localGameNotificationToShow = allNotificaions[0];
        }
        else
            localGameNotificationToShow = null;
    }

    /// <summary>
    /// Sort comparer: a negative result puts a before b. A null a returns 2 and a null b returns
    /// -1, which pushes nulls to the end. Example: a at 09:00 and b at 10:00 gives -1, so a comes
    /// first.
    /// </summary>
    public int compareme(Notification a, Notification b)
    {
        if (a == null)
            return 2;
        if (b == null)
            return -1;

        return DateTime.Compare(a.fireDate, b.fireDate);
    }

    /// <summary>
    /// Unlike NextLocalNotification, this does not null-check the four lists, so they must all be
    /// set. heartsFullNotification is not scheduled here.
    /// </summary>
    public void ScheduleNotifications()
    {
        List<Notification> allNotificaions = new List<Notification>();

        // A fish-hearts entry is dropped only when it is past due and also within 3 minutes of
        // heartsFullNotification. That reads heartsFullNotification for each entry, so it must be
        // set whenever this list has items. Example: hearts full at 12:00 and an entry at 11:58
        // that is already past, which is removed.
        foreach (Notification not in fishHeartsNotifications.FindAll(x => DateTime.Compare(DateTime.UtcNow, x.fireDate) >= 0 && Math.Abs((heartsFullNotification.fireDate - x.fireDate).TotalMinutes) < 3))
        {
            not.Cancel();
            fishHeartsNotifications.Remove(not);
        }

        foreach (Notification not in breedingNotifications.FindAll(x => DateTime.Compare(DateTime.UtcNow, x.fireDate) >= 0))
        {
            not.Cancel();
            breedingNotifications.Remove(not);
        }

        foreach (Notification not in growthhNotifications.FindAll(x => DateTime.Compare(DateTime.UtcNow, x.fireDate) >= 0))
        {
            not.Cancel();
            growthhNotifications.Remove(not);
        }

        foreach (Notification not in otherNotifications.FindAll(x => DateTime.Compare(DateTime.UtcNow, x.fireDate) >= 0))
        {
            not.Cancel();
            otherNotifications.Remove(not);
        }

        //First create a large list of notifications we want to schedule

        allNotificaions.AddRange(breedingNotifications);

        allNotificaions.AddRange(otherNotifications);

        allNotificaions.AddRange(growthhNotifications);

        allNotificaions.AddRange(fishHeartsNotifications);


        // Each Frequently template becomes a fresh entry that fires value hours from now, with no
        // deep link. These are rebuilt on every call and are not kept in any list.
        GameData.Notification[] allFrequently = Master.data.gameData.notifications.FindAll(obj => obj.type == GameData.Notification.Type.Frequently).ToArray();
        foreach (GameData.Notification frequently in allFrequently)
        {
            Notification noti = new Notification(frequently.text, DateTime.UtcNow.AddHours(frequently.value), null);
            allNotificaions.Add(noti);
        }

        //Then sort them ASC and schedule so that we are unlimited (hopefully)
        allNotificaions.Sort( (ps1, ps2) => DateTime.Compare(ps1.fireDate, ps2.fireDate));

        // Ids are given after the ascending sort, so the soonest entry gets 1, the next 2, and so
        // on.
        int id = 1;
        foreach (Notification notif in allNotificaions)
        {
            notif.ScheduleNotification(notif, id);
            id++;
        }
    }

    public void LocalNotificationWasReceivedAtLaunchEvent(System.Collections.IDictionary notification)
    {
        // userInfo is expected to carry the deep link JSON; it is stored on Master.runLink and
        // acted on right away only when the game is playing.
        if (notification["userInfo"] != null)
        {
            // Pulls the inner JSON object out of the userInfo text; see DeepLinkFromUserInfo for
            // the split rule.
            string linkData = DeepLinkFromUserInfo(notification["userInfo"].ToString());

            // Master.runLink is set even when the game is not playing, so the link stays stored
            // for later.
            Master.runLink = (DeepLink)JsonUtility.FromJson(linkData, typeof(DeepLink));


            if (GameMaster.gameplay.state == GamePlay.GameStates.playing)
            {
                GameMaster.gameplay.GoToDeepLink(Master.runLink);
            }
        }
    }

    /// <summary>
    /// With check set, the first entry with the same deepLink.detailsID is cancelled and removed
    /// before the new one is added, so one subject keeps at most one entry per list. Both deepLinks
    /// must then be non-null.
    /// </summary>
    private void AddNotificationToList(Notification notification, List<Notification> list, bool check = true)
    {
        if (check)
        {
            int index = list.FindIndex(x => x.deepLink.detailsID == notification.deepLink.detailsID);
            if (index != -1)
            {
                list[index].Cancel();
                list.RemoveAt(index);
            }
        }
        list.Add(notification);
        // Keeps localGameNotificationToShow the earliest entry seen. Example: the current entry is
        // at 14:00 and a new one at 13:00 arrives, so the 13:00 entry becomes current. An equal
        // time keeps the old one.
        if (localGameNotificationToShow != null)
        {
            if (DateTime.Compare(notification.fireDate, localGameNotificationToShow.fireDate) < 0)
            {
                localGameNotificationToShow = notification;
            }
        }
        else if (localGameNotificationToShow == null)
        {
            localGameNotificationToShow = notification;
        }
    }
    #region SetNotifications

    public void SetFishHeartsNotification(UserData.FishData fish, bool check = true)
    {
        if (fish.notificationEnabled)
        {
        }

    }

    /// <summary>
    /// Removes only the first entry matching fishID.
    /// </summary>
    public void RemoveFishNotifications(int fishID)
    {
        int index = fishHeartsNotifications.FindIndex(x => x.deepLink.detailsID == fishID);
        if (index != -1)
        {
            fishHeartsNotifications[index].Cancel();
            fishHeartsNotifications.RemoveAt(index);
        }
    }

    /// <summary>
    /// The old entry is cancelled first. If the "all_hearts_full" template is missing, the
    /// cancelled entry stays in heartsFullNotification.
    /// </summary>
    public void UpdateFullHeartsNotification( DateTime time, int id)
    {
        if (heartsFullNotification != null)
            heartsFullNotification.Cancel();

        DeepLink deeplink = new DeepLink(DeepLink.Actions.None, id);

        GameData.Notification nData = Master.data.gameData.notifications.Find(obj => obj.identiefer == "all_hearts_full");
        if (nData != null)
        {
            heartsFullNotification = new Notification(nData.text, time, deeplink);
        }
    }

    /// <summary>
    /// Fires at breeding.birthDate and deep-links to the parent's child. The # slots in the
    /// template get the parent's name and species name.
    /// </summary>
    public void SetBreedingNotification(Breeding breeding, bool check = true)
    {
        DeepLink deeplink = new DeepLink(DeepLink.Actions.ShowFishChild, breeding.parentID);


        GameData.Notification notificationData = Master.data.gameData.notifications.Find(obj => obj.type == GameData.Notification.Type.Fish_born);

        if (notificationData != null)
        {
            string strNotification = GameDictionary.replaceHashes(notificationData.text, new string[] { UserData.FishByID(breeding.parentID).name, UserData.FishByID(breeding.parentID).speciesData.name });
            Notification notification = new Notification(strNotification , breeding.birthDate, deeplink);
            AddNotificationToList(notification, breedingNotifications, check);
        }
    }

    /// <summary>
    /// Grown fish get nothing. The entry fires at the fish's birth plus the species matureTime in
    /// minutes and deep-links to the fish.
    /// </summary>
    public void SetGrowthNotification(UserData.FishData fish, bool check = true)
    {
        if (!fish.isGrown)
        {
            GameData.Notification notificationData = Master.data.gameData.notifications.Find(x => x.type == GameData.Notification.Type.Fish_grown);

            if (notificationData != null)
            {
                String strNotification = GameDictionary.replaceHashes(notificationData.text, new string[] { fish.name, MasterData.game.animals[fish.speciesID].name });
                DeepLink deeplink = new DeepLink(DeepLink.Actions.ShowFish, fish.id);
                // Example: born at 10:00 with matureTime 90 gives a fire time of 11:30.
                Notification notification = new Notification(strNotification, fish.birthDate.AddMinutes(MasterData.game.animals[fish.speciesID].game.matureTime), deeplink);

                AddNotificationToList(notification, growthhNotifications, check);
            }
        }
    }

    /// <summary>
    /// Fires reward_time_break hours after Player.Data.lastReward. Each reward entry uses the same
    /// detailsID, and check is always true, so a new one replaces the previous reward entry.
    /// </summary>
    public void RewardNotification()
    {
        GameData.Notification nData = Master.data.gameData.notifications.Find(obj => obj.identiefer == "reward");
        if (nData != null)
        {
            DeepLink deeplink = new DeepLink(DeepLink.Actions.Reward, 666);
            Notification notification = new Notification(nData.text, Player.Data.lastReward.AddHours(MasterData.appConfig.reward_time_break), deeplink);
            AddNotificationToList(notification, otherNotifications, true);
        }
    }


    #endregion SetNotifications 

    /// <summary>
    /// Rebuilds every entry from player data: the hearts-full entry comes from the first fish, the
    /// lists are cleared, then growth and breeding entries are added and the lists sorted.
    /// otherNotifications is cleared but not refilled here.
    /// </summary>
    public void ResetNotifications()
    {
        UnityEngine.Dev.Log("Clean notifications");
        beta = ZPlayerPrefs.GetInt("Notifications_Beta") == 1;
        mute = ZPlayerPrefs.GetInt("Notifications_Mute") == 1;
        //Heart Fulness ALL

        if (Master.player.data.fishes.Count > 0)
        {

            // Uses only fishes[0]. With no fish, heartsFullNotification keeps its previous value.
            DeepLink deeplink = new DeepLink(DeepLink.Actions.ShowFish, Master.player.data.fishes[0].id);
            GameData.Notification nData = Master.data.gameData.notifications.Find(obj => obj.identiefer == "fish_full");

            if (nData != null)
            {
                string strNotification = GameDictionary.replaceHashes(nData.text, new string[] { Master.player.data.fishes[0].name, Master.player.data.fishes[0].speciesData.name });
                heartsFullNotification = new Notification(strNotification, Master.player.data.fishes[0].heartFullData, deeplink);
            }
        }

        // Cleared entries are not cancelled first.
        fishHeartsNotifications.Clear();

        growthhNotifications.Clear();

        breedingNotifications.Clear();

        otherNotifications.Clear();

        // Player.Data and Master.player.data are the same object. Fish that are not grown, or are
        // pregnant, go to SetGrowthNotification, which itself skips grown fish, so a grown
        // pregnant fish gets no entry. The branch for grown, not pregnant fish adds nothing.
        foreach (UserData.FishData fish in Player.Data.fishes)
        {
            if (fish.isGrown && !fish.isPregnant)
            {
                if (fish.generatedHeartsCount() < MasterData.game.animals[fish.speciesID].game.heartMaxCount)
                {
                }
            }
            else
                SetGrowthNotification(fish, true);
        }

        foreach (Breeding breeding in Master.player.data.breeding)
        {
            SetBreedingNotification(breeding, true);
        }

        // OrderBy makes new sorted lists, with ties kept in insertion order.
        fishHeartsNotifications = fishHeartsNotifications.OrderBy(x => x.fireDate).ToList();
        breedingNotifications = breedingNotifications.OrderBy(x => x.fireDate).ToList();
        growthhNotifications = growthhNotifications.OrderBy(x => x.fireDate).ToList();
    }

    #endregion NotificationsManagment

    #region Helpers
    /// <summary>
    /// Splits on every brace and wraps piece 2 back in braces, after removing backslashes. Example:
    /// "{a:{b}}" splits into "", "a:", "b", "", "", so the result is "{b}". Text with fewer than
    /// two braces throws IndexOutOfRangeException, and an inner object with its own braces is cut
    /// at its first one.
    /// </summary>
    public string DeepLinkFromUserInfo(string text)
    {
        string[] parts = text.Split(new char[] { '{', '}' });
        string body = parts[2];
        body = body.Replace("\\", string.Empty);// Remove \\
        return "{" + body + "}";
    }

    #endregion Helpers

    /// <summary>
    /// One entry: text, fire time, deep link, and a MobileNotification handle that Cancel and
    /// ScheduleNotification forward to.
    /// </summary>
    [Serializable]
    public class Notification
    {
        public DeepLink deepLink;
        public DateTime fireDate;
        [SerializeField]
        string fireDataString;
        public string alertBody = null;

        public MobileNotification mobileNotification = new MobileNotification();

        /// <summary>
        /// Uses local DateTime.Now one year ahead, so a default entry usually sorts after real
        /// ones.
        /// </summary>
        public Notification()
        {
            fireDate = DateTime.Now.AddYears(1);
        }

        public Notification(string body, DateTime date, DeepLink link)
        {
            alertBody = body;
            fireDate = date;
            // Only the time-of-day text is kept here, not the date.
            fireDataString = date.ToLongTimeString();
            deepLink = link;
        }

        public void Cancel()
        {
            mobileNotification.Cancel();
        }


        /// <summary>
        /// Schedules this instance, not notif, with badgeID, and only when Notifications.working is
        /// true.
        /// </summary>
        public void ScheduleNotification(Notification notif, int badgeID)
        {
            if (Notifications.working)
            {
                mobileNotification.ScheduleMobileNotification(this, badgeID);
            }
        }

        /// <summary>
        /// Both methods have empty bodies, so cancel and schedule calls through it have no effect.
        /// </summary>
        public class MobileNotification
        {
            public MobileNotification()
            {
                
            }

            public void ScheduleMobileNotification(Notification notification, int count)
            {
            }

            public void Cancel()
            {
            }
        }
    }
}

/// <summary>
/// Target of a notification tap: an action and an id whose meaning depends on the action, such as a
/// fish id for ShowFish or a parent id for ShowFishChild.
/// </summary>
[System.Serializable]
public class DeepLink
{

    public int detailsID;
    public Actions action;

    public enum Actions
    {
        None = 0,
        ShowFish = 1,
        ShowFishChild = 2,
        Reward = 3
    }

    public DeepLink(Actions action, int details)
    {
        this.action = action;
        detailsID = details;
    }

    /// <summary>
    /// Returns the link's JSON under the single key "link".
    /// </summary>
    public static System.Collections.IDictionary ToDictionary(DeepLink link)
    {
        System.Collections.IDictionary dictionary = new Dictionary<string, string>();

        dictionary["link"] = JsonUtility.ToJson(link);

        return dictionary;
        
    }
}
