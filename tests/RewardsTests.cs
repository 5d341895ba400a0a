using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The reef a new player finds (GameSceneTest), as the reward and settings jobs run in it: its goals
// met already, but in the goals' own tests, so that no goal's pay mixes with the job's.
public class RewardsTest : GameSceneTest
{
    protected RewardsTest(bool goalsMet = true)
    {
        if (goalsMet) data.achievedGoalsID = Master.data.gameData.goals.Select(g => g.id).ToList();
    }

    // The pop-up the message box shows now.
    protected UIMessageBox.MessageBoxPop Shown { get { return box.messageBoxPops.FirstOrDefault(); } }

    protected int[] Wallet { get { return new[] { data.heartsCount, data.pearlsCount, (int)data.experience }; } }
}

public class GoalsTests : RewardsTest
{
    // The goals pop-up that the HUD holds, opened by its Start on the first available goal.
    UIChellangesPopUp popUp { get { return UIChellangesPopUp.instance; } }

    public GoalsTests() : base(false) { }

    // Job 27: the goals pop-up pages to a met click goal ("Buy 2 fish": 4 fish bought in all);
    // Collect pays its hearts, pearls and xp once and drops it from the available goals.
    [Fact]
    public void CollectPaysAMetClickGoalOnce()
    {
        Assert.Equal(new[] { 0, 1, 2 }, popUp.goals.Select(g => g.id));
        data.stats.total_fish_count = 4;
        popUp.Next();
        popUp.Next();
        Assert.Equal("Buy 2 fish", popUp.description.text);

        popUp.Collect();

        Assert.Equal(new[] { 250, 11, 20 }, Wallet);
        Assert.Equal(new[] { 2 }, data.achievedGoalsID);
        Assert.Equal(new[] { 0, 1 }, popUp.goals.Select(g => g.id));
        popUp.Next();
        popUp.Next();
        popUp.Collect(); // goal 1 is not a click goal: nothing more is paid
        Assert.Equal(250, data.heartsCount);
    }

    // The rules goals rest on: an auto goal pays when any change meets it, an event goal on its own
    // event, each once; a goal not yet met is only described ("not completed") and pays nothing.
    [Fact]
    public void AutoAndEventGoalsPayOnceOnTheirEventsAndUnmetGoalsPayNothing()
    {
        popUp.Collect(); // goal 0, "Keep 3 fish": 2 of 3
        Assert.IsType<UIMessageBox.BoxWithoutImage>(Shown);
        Assert.Equal("THIS GOAL IS NOT COMPLETED YET.", box.boxWithoutImage.header.text);
        Assert.Equal("Keep 3 fish\n(2/3)", box.boxWithoutImage.longLabel.text);
        Menu().ShowGoals();
        StandIn.Step(0.1f); // the goals screen lists the available goals
        UIChallengesController.instance.challengeButton.Single(c => c.GoalID == 2 && c.gameObject.activeSelf).Click(); // "Buy 2 fish": 0 of 4
        Assert.Equal(2, box.messageBoxPops.Count);
        Assert.Equal(new[] { 200, 10, 0 }, Wallet);

        Spinner.Spinnedd(); // the wheel was spun: "Spin the wheel" pays 2 pearls and 5 xp
        Spinner.Spinnedd();
        Assert.Equal(new[] { 200, 12, 5 }, Wallet);

        Master.player.AddFish("Nemo", 1); // bought: a third fish, paid in hearts
        data.heartsCount -= 80;
        Assert.Equal(new[] { 150, 12, 15 }, Wallet);
        Assert.Equal(new[] { 0, 1 }, data.achievedGoalsID);
        Assert.Equal(new[] { 2 }, popUp.goals.Select(g => g.id));
        Assert.Contains(box.messageBoxPops, p => p == box.goalReward);
    }

    // A claim on the goals screen lays its grid out again: grown wide enough since it opened for
    // 12 buttons (6 columns) instead of 10, it gets 12, the remaining goals on the first.
    [Fact]
    public void ClaimOnAGridGrownWiderMakesAButtonPerCell()
    {
        data.stats.total_fish_count = 4;
        Menu().ShowGoals();
        StandIn.Step(0.1f);
        UIChallengesController goals = UIChallengesController.instance;
        Assert.Equal(10, goals.challengeButton.Length);
        goals.view.cellsGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 100);

        goals.challengeButton.Single(c => c.GoalID == 2 && c.gameObject.activeSelf).Click();

        Assert.Equal(12, goals.challengeButton.Length);
        Assert.Equal(new[] { 0, 1 }, goals.challengeButton.Where(c => c.gameObject.activeSelf).Select(c => c.GoalID));
    }
}

public class DailyRewardTests : RewardsTest
{
    UIDailyRewardController wheel { get { return UIDailyRewardController.instance; } }

    // The wheel, opened from the HUD's daily reward button.
    void Open()
    {
        other.ShowDailyReward();
        StandIn.Step(0.1f);
    }

    // Job 28: the free spin turns the wheel to a reward, credits it (level 1: 25 hearts, 2 pearls or
    // 15 xp), shows it in the pop-up, and the next free spin is a day away at a price reset to 1.
    [Fact]
    public void FreeSpinCreditsTheRewardAndSetsTheNextFreeSpin()
    {
        Open();
        wheel.SpinButton();
        Assert.True(wheel.isSpinning);
        RunUntil(() => !wheel.isSpinning);

        int[] won = { data.heartsCount - 200, data.pearlsCount - 10, (int)data.experience };
        Assert.Contains(string.Join(",", won), new[] { "25,0,0", "0,2,0", "0,0,15" });
        Assert.Contains(won.Max().ToString(), wheel.view.popUp.rewardText.text);
        Assert.True(wheel.view.popUp.popUpObject.activeSelf);
        Assert.False(wheel.isSpinning);
        Assert.Equal(1, data.stats.total_spins_count);
        Assert.Equal(1, data.rewardPrice);
        Assert.InRange(play.DailyRewardTime().TotalHours, 23.9, 24);
        StandIn.Step(0.1f);
        Assert.Equal("23:59", wheel.view.nextDailyRewardText.text);
    }

    // A spin not yet free is bought: the confirmed price is taken in pearls and doubles (1, 2, 4 ...)
    // until the next free spin; without enough pearls nothing is taken and "not enough" shows.
    [Fact]
    public void SpinsNotYetFreeAreBoughtAtADoublingPrice()
    {
        data.lastReward = DateTime.UtcNow;
        data.rewardPrice = 1;
        Open();
        wheel.SpinButton();
        Assert.False(wheel.isSpinning);
        Assert.Same(box.boxWithImage, Shown);
        Assert.Equal("<sprite=1> 1", box.boxWithImage.foundsLabel.text);
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        Assert.Equal(new[] { 9, 2, 1 }, new[] { data.pearlsCount, data.rewardPrice, data.stats.total_spins_bonus_count });

        wheel.SpinButton(); // the bought spin
        Assert.True(wheel.isSpinning);
        RunUntil(() => !wheel.isSpinning);
        Assert.Equal(2, data.rewardPrice);
        wheel.BuySpinButton();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        Assert.Equal(4, data.rewardPrice);

        data.pearlsCount = 3;
        wheel.BuySpinButton();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        Run(0.5f);
        Assert.Equal(new[] { 3, 4 }, new[] { data.pearlsCount, data.rewardPrice });
        Assert.Same(box.notEnough, Shown);
    }

    // A spin bought while waiting is used first once the free spin has come too: the free spin
    // stays, at the doubled price, and the next spin takes it.
    [Fact]
    public void ABoughtSpinLeavesTheFreeSpinThatHasCome()
    {
        data.lastReward = DateTime.UtcNow;
        Open();
        wheel.BuySpinButton();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        data.lastReward = DateTime.UtcNow.AddHours(-24);
        StandIn.Step(0.1f);

        wheel.SpinButton(); // the bought spin
        RunUntil(() => !wheel.isSpinning);
        Assert.True(play.DailyRewardTime().TotalSeconds <= 0);
        Assert.Equal(2, data.rewardPrice);
        wheel.SpinButton(); // the free spin
        RunUntil(() => !wheel.isSpinning);
        Assert.InRange(play.DailyRewardTime().TotalHours, 23.9, 24);
        Assert.Equal(1, data.rewardPrice);
    }
}

public class SecretClamTests : RewardsTest
{
    // Job 29: GamePlay.ClamReward brings the clam (prefab "NewSecrectClam") only once clam_interval
    // hours (6) have passed since it was last shown (the new player's first came with the start);
    // collecting it pays 2 to 5 pearls once, after its 3 s opening, and starts the interval again.
    [Fact]
    public void ClamComesByItsIntervalAndPaysPearlsOnce()
    {
        SecrectClam first = SecrectClam.instance;
        data.lastClamShow = DateTime.UtcNow.AddHours(-5.9);
        play.ClamReward();
        StandIn.Step(0.1f);
        Assert.Same(first, UnityEngine.Object.FindObjectsOfType<SecrectClam>().Single());

        data.lastClamShow = DateTime.UtcNow.AddHours(-6);
        play.ClamReward();
        StandIn.Step(0.1f);
        SecrectClam clam = SecrectClam.instance;
        Assert.NotSame(first, clam);
        Assert.Equal(10f, clam.transform.position.y); // placed in the reef, at height 10

        clam.Collect();
        clam.Collect();
        Run(3.5f);
        int found = data.pearlsCount - 10;
        Assert.InRange(found, 2, 5);
        Assert.Equal("<sprite=1> <color=#ffffff>" + found + "</color>", box.currencyChange.currencyChangeText.text);
        Assert.Equal("You found the clam!", box.currencyChange.titleText.text);
        play.ClamReward();
        StandIn.Step(0.1f);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<SecrectClam>().Length);
    }
}

public class FishCollectionTests : RewardsTest
{
    UIFishCollectionsViewController collection { get { return UIFishCollectionsViewController.instance; } }

    string[] Cards()
    {
        return collection.cellPrefab.transform.parent.GetComponentsInChildren<UIFishesCollectiotnsCell>().Select(c => c.frontFishName.text)
            .Concat(Enumerable.Repeat("?", collection.toDiscoverPrefab.transform.parent.GetComponentsInChildren<Transform>().Count(t => t.name == "toDiscoverPrefab(Clone)"))).ToArray();
    }

    // Job 30: a fish of a species not yet in the reef (Player.AddFish) discovers it: the collection
    // pop-up, then its discovery bonus (20 xp) and the collection, discovered cards first.
    [Fact]
    public void NewSpeciesPaysItsDiscoveryBonusAndJoinsTheCollection()
    {
        Master.player.AddFish("Patrick", 2);
        Assert.Same(box.collectionsReward, Shown);
        Assert.Equal("Starfish", box.collectionsReward.speciesNameText.text);
        box.OnClick((int)UIMessageBox.ClickActionType.goToMenu);

        Assert.Equal(20, (int)data.experience);
        Assert.Equal(new[] { "Clownfish", "Blue Tang", "Starfish", "?" }, Cards());
        Assert.Equal("3/4", collection.view.ratio.text);
        Assert.Equal("75%", collection.view.percentage.text);
        Assert.False(collection.view.rightButton.activeSelf);
        Master.player.AddFish("Sandy", 2);
        Assert.Null(Shown);
    }

    // The collection pages its cards (10 a page on this grid; the shipped 4 species three times over
    // make 12) and the genus filter keeps only the chosen genus's species, counted apart.
    [Fact]
    public void CollectionPagesAndFiltersByGenus()
    {
        for (int i = 4; i < 12; i++)
        {
            Animals copy = JsonUtility.FromJson<Animals>(JsonUtility.ToJson(Master.data.gameData._animals[i % 4]));
            copy.id = i;
            Master.data.gameData._animals.Add(copy);
        }
        Menu().ShowCollections();
        StandIn.Step(0.1f);
        Assert.Equal(new[] { "Clownfish", "Blue Tang", "?", "?", "?", "?", "?", "?", "?", "?" }, Cards());
        Assert.Equal(new[] { false, true }, new[] { collection.view.leftButton.activeSelf, collection.view.rightButton.activeSelf });
        collection.ScrollProducts(1);
        Assert.Equal(new[] { "?", "?" }, Cards());
        Assert.Equal(new[] { true, false }, new[] { collection.view.leftButton.activeSelf, collection.view.rightButton.activeSelf });

        collection.ShowGenusFilter();
        UIGenusCell fish = collection.genusFilter.genusListTransform.GetComponentsInChildren<UIGenusCell>().Single(c => c.genusName.text == "FISH");
        Assert.Equal("9", fish.genusCount.text);
        collection.genusFilter.CellClick(fish);
        collection.genusFilter.Hide();
        Assert.Equal("2/9", collection.view.ratio.text);
        Assert.Equal(new[] { "Clownfish", "Blue Tang", "?", "?", "?", "?", "?", "?", "?" }, Cards());
        Assert.False(collection.view.rightButton.activeSelf);
    }

    // The genus filter shows each undiscovered species of the genus, wherever it stands in the
    // genus's list: FISH holds the Seahorse third, with 2 species undiscovered in all.
    [Fact]
    public void GenusFilterShowsItsUndiscoveredSpecies()
    {
        Menu().ShowCollections();
        StandIn.Step(0.1f);
        collection.ShowGenusFilter();
        collection.genusFilter.CellClick(collection.genusFilter.genusListTransform.GetComponentsInChildren<UIGenusCell>().Single(c => c.genusName.text == "FISH"));
        collection.genusFilter.Hide();
        Assert.Equal("2/3", collection.view.ratio.text);
        Assert.Equal(new[] { "Clownfish", "Blue Tang", "?" }, Cards());
    }
}

public class NotificationsTests : RewardsTest
{
    NotificationsManager.Notification Next { get { return Master.notificationsManager.schedule.notificationToShow; } }

    // Job 31: the schedule's next notification, once due, shows in the game as the in-app notice:
    // the daily reward a day after the last one (here 23 h ago).
    [Fact]
    public void DueNotificationShowsAsTheInAppNotice()
    {
        UIAppNotificationViewController notice = UIAppNotificationViewController.instance;
        data.lastReward = DateTime.UtcNow.AddHours(-23);
        Master.notificationsManager.schedule.RewardNotification();
        Assert.Equal("Your daily reward is ready!", Next.alertBody);
        Assert.Equal(data.lastReward.AddHours(24), Next.fireDate);

        Next.fireDate = DateTime.UtcNow.AddSeconds(-1); // the hour has come
        StandIn.Step(0.1f);

        Assert.True(notice.gameObject.activeSelf);
        Assert.Equal("Your daily reward is ready!", notice.description.text);
        Assert.Equal("Your reef misses you!", Next.alertBody);
        Run(1.5f);
        Assert.False(notice.gameObject.activeSelf);
    }

    // Each kind is scheduled at its own time: a new fish's growing up, a birth, a fish's full hearts;
    // the permission question is asked once, on reaching push_notification_allow_level (2).
    [Fact]
    public void EachKindIsScheduledAtItsTimeAndPermissionIsAskedAtItsLevel()
    {
        Master.player.AddFish("Nemo", 0);
        Assert.Equal("Nemo has grown up!", Next.alertBody);
        Assert.Equal(data.fishes[2].birthDate.AddMinutes(60), Next.fireDate);

        UserData.FishData mother = data.fishes[0];
        data.breeding.Add(new Breeding { parentID = mother.id, secondParentID = data.fishes[1].id, babySpeciesID = 3, birthDate = DateTime.UtcNow.AddMinutes(30) });
        GamePlay.Events.BreedStarted();
        Assert.Equal(mother.name + " the Clownfish had a baby!", Next.alertBody);
        Assert.Equal(data.breeding[0].birthDate, Next.fireDate);

        UserData.FishData fish = data.fishes[1];
        fish.isGrown = true;
        fish.lastHeartData = DateTime.UtcNow.AddMinutes(-65); // Blue Tang: a heart each 6 min, 12 full
        fish.RefreshHeartFullData();
        GamePlay.Events.FishWasHeartsCollected(fish);
        Assert.Equal(fish.name + " the Blue Tang has a full heart!", Next.alertBody);
        Assert.Equal(fish.heartFullData, Next.fireDate);

        Assert.True(NotificationsManager.shouldASK);
        data.experience = 99;
        Assert.False(NotificationsManager.everAsked);
        data.experience = 100; // level 2
        Assert.True(NotificationsManager.everAsked);
        Assert.False(NotificationsManager.shouldASK);
    }

    // The in-game reminder is the earliest one still pending, also when it is the only one, and it
    // stays so when picked again.
    [Fact]
    public void TheEarliestPendingReminderIsPickedAndKept()
    {
        Notifications reminders = Master.notifications;
        data.lastReward = DateTime.UtcNow.AddHours(-23);
        reminders.RewardNotification();
        reminders.NextLocalNotification();
        Assert.Equal("Your daily reward is ready!", reminders.localGameNotificationToShow.alertBody);
        reminders.NextLocalNotification();
        Assert.Equal("Your daily reward is ready!", reminders.localGameNotificationToShow.alertBody);
    }

    // Tapping the in-app notice follows its fish, found by id: a new fish once the first is sold.
    [Fact]
    public void TappingTheNoticeFollowsItsFish()
    {
        RushSell(data.fishes[0]);
        Master.player.AddFish("Nemo", 0); // id 2, the second fish in the world
        world.GenerateUserFish(data.fishes[1]);
        Next.fireDate = DateTime.UtcNow.AddSeconds(-1);
        StandIn.Step(0.1f);

        UIAppNotificationViewController.instance.OnClick((int)UIAppNotificationViewController.ClickActionType.click);
        Assert.Equal("Nemo", play.followedFish.data.name);
    }
}

public class StoreTests : RewardsTest
{
    UIAppPurchaseStoreController store { get { return UIAppPurchaseStoreController.instance; } }

    public override void Dispose()
    {
        UnityEngine.Purchasing.StandInBilling.pays = false;
        base.Dispose();
    }

    // Job 32: the opened store offers its trade and products; ExchangePearls trades a pearl for
    // pearl_trade_hearts (50) once confirmed; a product's BuyProduct goes to the store, which answers
    // unpaid: nothing is credited and the waiting box closes.
    [Fact]
    public void ExchangeTradesAPearlAndAnUnpaidPurchaseCreditsNothing()
    {
        Menu().ShowInAppPurchases();
        Assert.Equal("<sprite=0> 50", store.gameObject.GetComponentInChildren<UIAppPurchaseStoreView>().tradePearlCount.text);
        UIAppPurchaseCell[] products = store.cellsListRect.GetComponentsInChildren<UIAppPurchaseCell>();
        Assert.Equal(new[] { "+<sprite=1>10", "+<sprite=1>500" }, products.Select(c => c.pearls.text));

        store.ExchangePearls();
        Assert.Same(box.sellWindow, Shown);
        Assert.Equal(new[] { 200, 10 }, Wallet.Take(2));
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        Run(1.2f);
        Assert.Equal(new[] { 250, 9 }, Wallet.Take(2));

        products[0].Clicked();
        Assert.Null(store.waitingBox); // closed on the store's answer
        Run(2f);
        Assert.False(UIWaitingBox.instance.gameObject.activeSelf);
        Assert.Equal(new[] { 250, 9 }, Wallet.Take(2));
    }

    // Without a pearl the trade is refused ("not enough"); a purchase the billing pays (the test's
    // own call) credits the product and reports it to the server (purchase.php).
    [Fact]
    public void NoPearlNoTradeAndAPaidPurchaseIsCreditedAndReported()
    {
        data.pearlsCount = 0;
        ui.LaunchAppPurchaseViewController();
        StandIn.Step(0.1f); // the store's AppPurchases starts Unity IAP
        store.ExchangePearls();
        Assert.Same(box.notEnough, Shown);
        box.OnClick((int)UIMessageBox.ClickActionType.nobutton);
        Assert.Equal(new[] { 200, 0 }, Wallet.Take(2));

        UnityEngine.Purchasing.StandInBilling.pays = true;
        store.BuyProduct("hearts_small");
        Assert.Equal(new[] { 700, 0 }, Wallet.Take(2));
        string user = Path.Combine(server.DataFolder, "users", data.user_id + ".json");
        RunUntil(() => File.ReadAllText(user).Contains("\"hearts_small|"));
    }
}

public class RewardedAdsTests : RewardsTest
{
    // The HUD's ad counter.
    UIGamePlayAdCounter counter { get { return ui.gameObject.GetComponentInChildren<UIGamePlayAdCounter>(); } }

    // The HUD's ad offer, confirmed: the ad (Unity Ads stand-in) is watched to the end; then the
    // "earned" message is closed.
    void WatchAd()
    {
        counter.PlayDailyDemo();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        box.OnClick((int)UIMessageBox.ClickActionType.cancel);
    }

    // Job 33: the HUD's free reward (ad_freereward_settings: first 3 ads 2 pearls each) is granted
    // once the ad is watched, with the "earned" message; the offer counts down.
    [Fact]
    public void WatchedAdGrantsTheFreeReward()
    {
        Assert.Equal(new[] { 3, 2 }, new[] { AdLauncher.actualReward.countLeft, AdLauncher.actualReward.amount });
        WatchAd();
        Assert.Equal(new[] { 200, 12 }, Wallet.Take(2));
        Assert.Equal("You earned pearls!", box.currencyChange.titleText.text);
        Assert.Equal(new[] { 1, 2 }, new[] { data.viewdAdverts, AdLauncher.actualReward.countLeft });
    }

    // Eligibility: after 3 pearl ads come 2 ads of 50 hearts (the message box's ad button among
    // them), then none until the 4 h cooldown since the last ad has passed.
    [Fact]
    public void AdsFollowTheirLimitsAndCooldown()
    {
        WatchAd();
        WatchAd();
        WatchAd();
        Assert.Equal(GameMaster.GameCurrencies.hearts, AdLauncher.actualReward.currency);
        WatchAd();
        data.pearlsCount = 0;
        ui.LaunchAppPurchaseViewController();
        UIAppPurchaseStoreController.instance.ExchangePearls(); // not enough pearls: offers an ad
        box.OnClick((int)UIMessageBox.ClickActionType.showAd);
        Assert.Equal(new[] { 300, 0 }, Wallet.Take(2));
        Assert.True(AdLauncher.actualReward.showTimer);

        int shown = box.messageBoxPops.Count;
        counter.PlayDailyDemo(); // no offer while the timer runs
        Assert.Equal(shown, box.messageBoxPops.Count);
        counter.UpdateDemoTimer();
        Assert.Equal("3H 59M", counter.nextDailyDemoText.text);

        data.lastAdvertView = DateTime.UtcNow.AddHours(-4);
        Assert.False(AdLauncher.actualReward.showTimer);
        Assert.Equal(new[] { 0, 3 }, new[] { data.viewdAdverts, AdLauncher.actualReward.countLeft });
    }

    // A waterfall zone that is not ready (one the AppOnboard SDK was not given at start) passes the
    // ad on to Unity Ads and does not bring up the tutorial.
    [Fact]
    public void AnUnreadyZonePassesTheAdOnWithoutTheTutorial()
    {
        MasterData.appConfig.ad_waterfall = "apponboard,unity";
        MasterData.appConfig.aob_reeftop_zone_id = "reeftop_new";
        data.stats.tutorial_completed = 0;
        WatchAd();
        Run(1);
        Assert.Equal(new[] { 200, 12 }, Wallet.Take(2));
        Assert.Equal(0, data.stats.tutorial_completed);
    }
}

public class SettingsTests : RewardsTest
{
    UISettingsViewCotroller settings { get { return UISettingsViewCotroller.instance; } }

    // The settings, opened from the menu.
    void Open()
    {
        Menu().ShowSettings();
        StandIn.Step(0.1f);
    }

    // The game's next start on this device: a new process, logged in with the saved session.
    void NextStart()
    {
        Boot();
        RunUntil(() => GameMaster.gameStarted);
    }

    // Job 34: muting music and sound effects applies at once and is saved: the next start's Audio
    // and settings screen read it back.
    [Fact]
    public void MusicAndEffectsMuteAreSavedAndReadBack()
    {
        Open();
        settings.BackgroundMusic();
        settings.SoundFx();
        Assert.True(Audio.instance.backgroundMuted && Audio.instance.currentBackgroundMusic.source.mute);
        Assert.True(Audio.instance.fxMuted);

        NextStart();
        Open();
        Assert.True(Audio.instance.backgroundMuted && Audio.instance.currentBackgroundMusic.source.mute);
        Assert.True(Audio.instance.fxMuted);
        Assert.True(settings.backGroundMusic.Enabled && settings.soundFx.Enabled);
        settings.BackgroundMusic();
        Assert.False(Audio.instance.backgroundMuted);
    }

    // Touch sensitivity is saved and read back by the input on the next start; alert sounds are
    // muted for the notifications; push alerts stay off (this build has no push service).
    [Fact]
    public void TouchSensitivityAlertSoundsAndPush()
    {
        Open();
        settings.OnTouchSensitivitySroll(0.8f);
        NextStart();
        Assert.Equal(0.8f, Master.device.touchSensivityMutipler);
        Open();
        Assert.Equal(0.8f, settings.touchSensitivitySlider.value);

        settings.AlertSounds();
        Assert.True(Notifications.mute);
        Assert.Equal(1, ZPlayerPrefs.GetInt("Notifications_Mute"));
        settings.AlertSounds();
        Assert.False(Notifications.mute);

        settings.PushAlerts();
        Assert.False(NotificationsManager.enabled);
        Assert.False(settings.pushAlerts.Enabled);
        Assert.True(settings.pushAlerts.offGraphic.activeSelf);
    }

    // An ad mutes the sound while it plays and then gives back the player's own setting: music
    // muted in the settings stays muted.
    [Fact]
    public void MutedMusicStaysMutedAfterAnAd()
    {
        Open();
        settings.BackgroundMusic();
        ui.gameObject.GetComponentInChildren<UIGamePlayAdCounter>().PlayDailyDemo();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        Assert.Equal(12, data.pearlsCount);
        Assert.True(Audio.instance.currentBackgroundMusic.source.mute);
    }
}
