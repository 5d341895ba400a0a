using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The reef as the reef jobs run in it (GameSceneTest): goals and discovery rewards paid already, so
// they pay nothing here, and the first frames run (TimeData's first size update finds the starter
// fish grown).
public class ReefTest : GameSceneTest
{
    protected TimeData time { get { return game.time; } }
    protected WorldCamera cam { get { return play.gameCamera; } }
    protected UIGamePlayShortcuts shortcuts { get { return ui.gameObject.GetComponentInChildren<UIGamePlayShortcuts>(); } }

    public ReefTest()
    {
        frame = 0.5f; // the reef's Run(seconds) steps half-second frames
        data.achievedGoalsID = Master.data.gameData.goals.Select(g => g.id).ToList();
        data.stats.collectedRewardsFromCollection = Master.data.gameData.animals.Select(a => a.id).ToList();
        Run(1);
    }

    // The game shop as the player opens it from the reef's shortcuts, its stock read from the server.
    protected UIShopController OpenShop()
    {
        shortcuts.ShowShop();
        RunUntil(() => UIShopController.instance.generatedList);
        return UIShopController.instance;
    }

    // The fish bred with the partner its breeding view lists, from its details' breed button.
    protected void Breed(UserData.FishData fish)
    {
        play.FollowFish(Fish(fish.id));
        details.BreedButton_Click();
        UIGameBreedingViewController.instance.BreedWithFish();
    }

    // The names of the clips playing.
    protected string[] Sounds()
    {
        return Audio.instance.sounds.Select(s => s.source.clip.name).ToArray();
    }
}

public class ReefTests : ReefTest
{
    // Job 17: a fish bought in the shop goes through the server's two steps; the hearts are charged,
    // the fish joins the reef and is followed, and the purchase gives xp.
    [Fact]
    public void BuyFishInShopChargesAndAddsTheFish()
    {
        UIShopController shop = OpenShop();

        shop.productCells.First(c => c.id == 1).BuyActualFish();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        RunUntil(() => data.fishes.Count == 3);

        UserData.FishData fish = data.fishes[2];
        Assert.Equal(1, fish.speciesID);
        Assert.Equal(200 - 80, data.heartsCount);
        Assert.Equal(40f, data.experience);
        Assert.Same(Fish(fish.id), play.followedFish);
        Assert.Contains("sfx-hearts-spend", Sounds());
    }

    // The shop's filter keeps the fish the player's hearts or pearls (the fish's currency) and level
    // allow; the stock comes from the server.
    [Fact]
    public void ShopFilterAndStock()
    {
        data.heartsCount = 60;
        UIShopController shop = OpenShop();
        Assert.Equal(4, shop.productCells.Count(c => c.gameObject.activeSelf));

        shop.Filter(true);

        Assert.Equal(new[] { 0 }, shop.productCells.Where(c => c.gameObject.activeSelf).Select(c => c.id));
        Assert.Equal(new[] { -1, -1, 5, 2 }, Master.data.gameData.animals.Select(a => a.shop.quantify));

        ((UserDataValues)data).level = 3;
        data.heartsCount = 50; // the first fish's price exactly; the seahorse's 15 are pearls
        shop.Filter(true);
        Assert.Equal(new[] { 0 }, shop.productCells.Where(c => c.gameObject.activeSelf).Select(c => c.id));
        data.pearlsCount = 15;
        shop.Filter(true);
        Assert.Equal(new[] { 0, 3 }, shop.productCells.Where(c => c.gameObject.activeSelf).Select(c => c.id));
    }

    // A fish priced in pearls is charged in pearls, also the player's last ones, whatever the hearts.
    [Fact]
    public void PearlFishCostsItsPearls()
    {
        ((UserDataValues)data).level = 3;
        data.pearlsCount = 15;
        data.heartsCount = 10;
        UIShopController shop = OpenShop();

        shop.productCells.First(c => c.id == 3).BuyActualFish();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        RunUntil(() => data.fishes.Count == 3);

        Assert.Equal(0, data.pearlsCount);
        Assert.Equal(10, data.heartsCount);
        Assert.Contains("sfx-pearls-spend", Sounds());
    }

    // The shop refuses a fish the player's hearts don't cover, one the reef has no room for, and
    // one out of stock; nothing is charged or added.
    [Fact]
    public void ShopRefusesWithoutHeartsRoomOrStock()
    {
        UIShopCell cell = OpenShop().productCells.First(c => c.id == 1);
        Master.data.gameData.animals[1].shop.quantify = -1; // unlimited, as the server lists it
        data.heartsCount = 30;
        cell.BuyActualFish();
        Assert.Same(box.notEnough, box.messageBoxPops.Single());
        box.OnClick((int)UIMessageBox.ClickActionType.cancel);

        data.heartsCount = 200;
        data.breeding.AddRange(new Breeding[3]);
        cell.BuyActualFish();
        Assert.Contains(UICapityFullPopUpViewController.instance.name, ui.viewControllersCurrentlyOn);
        data.breeding.Clear();

        Master.data.gameData.animals[1].shop.quantify = 0;
        cell.BuyActualFish();
        Assert.Same(box.boxWithImage, box.messageBoxPops.Single());

        Assert.Equal(200, data.heartsCount);
        Assert.Equal(2, data.fishes.Count);
    }

    // Job 18: tapping Collect on a fish whose hearts are full credits them once, with xp and the
    // full-collection happiness bonus.
    [Fact]
    public void CollectHeartsCreditsHeartsXpAndHappiness()
    {
        UserData.FishData fish = data.fishes[0];
        fish.happiness = 0.5f;
        play.FollowFish(Fish(fish.id));

        details.CollectButton_Click();
        Run(2);

        Assert.Equal(200 + 10, data.heartsCount);
        Assert.Equal(5f, data.experience);
        Assert.Equal(0.55f, fish.happiness, 3);
        Assert.Equal(0, fish.generatedHeartsCount());
    }

    // One heart collected gives the small happiness bonus; below one heart nothing is collected.
    [Fact]
    public void CollectOneHeartOrNone()
    {
        UserData.FishData fish = data.fishes[0];
        fish.happiness = 0.5f;
        fish.lastHeartData = DateTime.UtcNow.AddMinutes(-5); // a heart every 5 minutes
        play.FollowFish(Fish(fish.id));

        details.CollectButton_Click();
        details.CollectButton_Click();
        Run(2);

        Assert.Equal(200 + 1, data.heartsCount);
        Assert.Equal(0.51f, fish.happiness, 3);
    }

    // Job 19: the food shop plans the food the unhappy fish needs; buying it charges its hearts and
    // drops the food by the fish, which eats it on reaching it: happy again, on its way again.
    [Fact]
    public void FeedTheReef()
    {
        UserData.FishData fish = data.fishes[0]; // eats flakes (+0.1, 2 hearts) and shrimp (+0.7, 10)
        fish.happiness = 0.75f;

        shortcuts.ShowFoodShop();
        UIFoodShopViewController.instance.BuyFood();

        Assert.Equal(200 - 2 * 2 - 10, data.heartsCount);
        Assert.Equal(new[] { 2, 0, 1 }, fish.food_quantifies);
        GameFishAI ai = Fish(fish.id).AI;
        GameFood[] foods = UnityEngine.Object.FindObjectsOfType<GameFood>();
        Assert.Equal(2, foods.Count(f => f.fish.data == fish)); // one of each food it is given
        RunUntil(() => foods.All(f => !f));
        Assert.Equal(1f, fish.happiness);
        Assert.Equal(new[] { 0, 0, 0 }, fish.food_quantifies);
        Assert.DoesNotContain(ai.steps, s => s.isFood);
    }

    // The food shop opens once the last feeding is over a minute old, until then it says so; with
    // every fish happy its shortcut opens nothing.
    [Fact]
    public void FoodShopWaitsForTheLastFeeding()
    {
        data.fishes[0].happiness = 0.5f;
        data.lastFeed = DateTime.UtcNow.AddSeconds(-30);
        shortcuts.ShowFoodShop();
        Assert.Equal("EATING NOW", box.boxWithoutImage.header.text);
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);

        data.lastFeed = DateTime.UtcNow.AddMinutes(-61);
        shortcuts.ShowFoodShop();
        Assert.True(UIFoodShopViewController.instance.gameObject.activeSelf);
        UIFoodShopViewController.instance.Cancel();
        RunUntil(() => !UIFoodShopViewController.instance.gameObject.activeSelf);

        data.health.RestoreHealth();
        shortcuts.ShowFoodShop();
        Assert.False(UIFoodShopViewController.instance.gameObject.activeSelf);
    }

    // Job 20: a young fish grows with its age; the frame's size update marks it grown once its
    // mature time has passed. Growth is sped up for pearls.
    [Fact]
    public void FishGrowsAndGrowthIsSpedUpWithPearls()
    {
        Master.player.AddFish("Baby", 1);
        UserData.FishData baby = data.fishes[2];
        world.GenerateUserFish(baby);
        baby.birthDate = DateTime.UtcNow.AddMinutes(-45); // half of its 90 minutes
        Run(11);
        Assert.Equal(0.6f + 0.6f * 0.5f, Fish(baby.id).targetSize.x, 3);
        Assert.False(baby.isGrown);

        play.FollowFish(Fish(baby.id));
        details.SpeedUPGrowth();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        Run(1);

        Assert.True(baby.isGrown);
        Assert.Equal(10 - 1, data.pearlsCount);
        Assert.Equal(1.2f, Fish(baby.id).targetSize.x, 3);
    }

    // A young fish swims behind its mother, also once a fish before her in the reef is sold.
    [Fact]
    public void YoungFishFollowsItsMotherAfterASale()
    {
        Master.player.AddFish("Baby", 1, data.fishes[1].id);
        world.GenerateUserFish(data.fishes[2]);
        GameFish mother = Fish(data.fishes[1].id), baby = Fish(data.fishes[2].id);
        RushSell(data.fishes[0]);
        Run(2);

        Assert.Equal(0.5f, Vector3.Distance(mother.AI.transform.position, baby.AI.transform.position), 2); // half its babyDistance
    }

    // Speeding growth up costs pearl_value_time_hr pearls an hour left (1 within the last hour);
    // without them nothing changes. A grown fish clears its mother's child link.
    [Fact]
    public void GrowthSpeedUpPriceAndShortfall()
    {
        Master.player.AddFish("Baby", 1, data.fishes[0].id);
        UserData.FishData baby = data.fishes[2];
        data.fishes[0].childID = baby.id;
        world.GenerateUserFish(baby);
        data.pearlsCount = 2;
        GameShop.GrowthSpeededUp(baby); // 1.5 hours left: 3 pearls
        Assert.Same(box.notEnough, box.messageBoxPops.Single());
        box.OnClick((int)UIMessageBox.ClickActionType.cancel);
        Run(11);
        Assert.False(baby.isGrown);

        data.pearlsCount = 3;
        GameShop.GrowthSpeededUp(baby);
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        Run(1);
        Assert.True(baby.isGrown);
        Assert.Equal(0, data.pearlsCount);
        Assert.Equal(-1, data.fishes[0].childID);
    }

    // Job 21: each fish's happiness decays by its species' rate for every decay step passed while
    // the player was away; the reef's health is their mean; restoring it costs pearls by the
    // missing health and makes every fish happy.
    [Fact]
    public void HappinessDecaysAndHealthIsRestoredWithPearls()
    {
        foreach (UserData.FishData fish in data.fishes)
            fish._nextDecay = Date.TimeStamp(DateTime.UtcNow.AddHours(-3).AddMinutes(-1)); // 4 steps due
        game.StartGame();
        Assert.Equal(1 - 4 * 0.02f, data.fishes[0].happiness, 3);
        Assert.Equal(1 - 4 * 0.03f, data.fishes[1].happiness, 3);
        Assert.Equal(0.9f, data.health.reefHealth, 3);

        other.RestoreReefHealth();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);

        Assert.Equal(10 - 5, data.pearlsCount); // 10 points missing at 0.5 pearls each
        Assert.Equal(1f, data.health.reefHealth);
        Assert.True(data.fishes.All(f => f.happiness == 1f));
    }

    // The decay timer keeps running without fish, and restoring health without the pearls for it
    // changes nothing.
    [Fact]
    public void DecayWithoutFishAndRestoreWithoutPearls()
    {
        foreach (UserData.FishData fish in data.fishes) fish.happiness = 0.5f;
        data.pearlsCount = 0;
        other.RestoreReefHealth();
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        Assert.Same(box.notEnough, box.messageBoxPops.Single());
        Assert.Equal(0.5f, data.health.reefHealth);

        data.fishes.Clear();
        game.StartGame();
        Run(21);
        Assert.Null(time.nextDecay);
    }

    // Job 22: a grown fish breeds with a partner the breeding view lists; the hearts are paid and it
    // is pregnant. Once the birth time has passed, the frame's check brings the baby into the reef.
    [Fact]
    public void BreedAndBirth()
    {
        UserData.FishData mother = data.fishes[0], father = data.fishes[1];
        Breed(mother);

        Transform m = Fish(mother.id).AI.transform, f = Fish(father.id).AI.transform;
        Assert.True(Vector3.Distance((m.position + f.position) / 2, Fish(mother.id).AI.steps[0].targetPosition) < 0.01f); // they meet halfway
        Assert.True(mother.isPregnant);
        Assert.Equal(200 - 50, data.heartsCount);
        Breeding breeding = data.breeding.Single();
        Assert.Equal(father.id, breeding.secondParentID);
        breeding.birthDate = DateTime.UtcNow.AddSeconds(-1);
        Run(11);

        UserData.FishData baby = data.fishes.Last();
        Assert.Equal(3, data.fishes.Count);
        Assert.Equal(3, baby.speciesID); // the pair's child species
        Assert.Equal(mother.id, baby.motherID);
        Assert.Equal(baby.id, mother.childID);
        Assert.False(mother.isPregnant);
        Assert.NotNull(Fish(baby.id));
        Assert.Equal(15 * 0.5f, data.experience);
    }

    // A pregnant fish gives its hearts as they come, without xp; the birth is sped up for pearls.
    [Fact]
    public void PregnancyHeartsAndBirthSpeedUp()
    {
        UserData.FishData mother = data.fishes[0];
        Breed(mother);
        Run(1);
        Assert.Equal(200 - 50 + 10, data.heartsCount);
        Assert.Equal(0f, data.experience);

        details.SpeedUpBreed(); // an hour left: 1 pearl
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);

        Assert.Equal(10 - 1, data.pearlsCount);
        Assert.Equal(3, data.fishes.Count);
        Assert.False(mother.isPregnant);
    }

    // The baby is born into the reef also when its father was sold meanwhile.
    [Fact]
    public void BirthAfterTheFatherIsSold()
    {
        UserData.FishData mother = data.fishes[0], father = data.fishes[1];
        Breed(mother);
        RushSell(father);

        data.breeding.Single().birthDate = DateTime.UtcNow.AddSeconds(-1);
        Run(11);
        Assert.Equal(2, data.fishes.Count);
        Assert.NotNull(Fish(data.fishes.Last().id));
    }

    // The breeding view lists only the fish that can breed now, not one listed before that can't.
    [Fact]
    public void BreedingListsOnlyPartnersAbleNow()
    {
        play.FollowFish(Fish(data.fishes[0].id));
        details.BreedButton_Click();
        Assert.Single(UIGameBreedingViewController.instance.cells);
        UIGameBreedingViewController.instance.BackToReef();

        data.fishes[1].isGrown = false;
        play.FollowFish(Fish(data.fishes[0].id));
        details.BreedButton_Click();
        Assert.True(UIGameBreedingViewController.instance.transform.Find("noBreedmatesBox").gameObject.activeSelf);
    }

    // No breeding for a young or pregnant fish, nor in a full reef or without the hearts.
    [Fact]
    public void BreedingRefusals()
    {
        UserData.FishData fish = data.fishes[0];
        play.FollowFish(Fish(fish.id));
        data.fishes[1].isGrown = false;
        details.BreedButton_Click();
        Assert.True(UIGameBreedingViewController.instance.transform.Find("noBreedmatesBox").gameObject.activeSelf);
        data.fishes[1].isGrown = true;

        data.heartsCount = 40;
        details.BreedButton_Click();
        UIGameBreedingViewController.instance.BreedWithFish();
        Assert.Same(box.notEnough, box.messageBoxPops.Single());
        box.OnClick((int)UIMessageBox.ClickActionType.cancel);

        data.heartsCount = 200;
        data.breeding.AddRange(new Breeding[3]);
        details.BreedButton_Click();
        Assert.Contains(UICapityFullPopUpViewController.instance.name, ui.viewControllersCurrentlyOn);
        data.breeding.Clear();

        fish.isPregnant = true;
        Fish(fish.id).StartBreedingFish(Fish(fish.id).breedingPartners()[0]);
        Assert.Empty(data.breeding);
        Assert.Equal(200, data.heartsCount);
    }

    // Job 23: a rush sale pays the species' rush price in hearts, once, for its pearl cost, and the
    // fish leaves the reef.
    [Fact]
    public void RushSale()
    {
        UserData.FishData fish = data.fishes[0];
        RushSell(fish);

        Assert.Equal(200 + 25, data.heartsCount);
        Assert.Equal(10 - 1, data.pearlsCount);
        Assert.Single(data.fishes);
        Assert.Equal(1, data.stats.total_fish_sold);
        Assert.Null(Fish(fish.id));
    }

    // No rush sale without its pearls, and no sale of a fish raising a baby.
    [Fact]
    public void SaleRefusals()
    {
        UserData.FishData fish = data.fishes[0];
        play.FollowFish(Fish(fish.id));
        data.pearlsCount = 0;
        details.SellFishMenu();
        UISellFishViewController.instance.OnClick(0);
        UISellFishViewController.instance.SellOnRush();
        Assert.Same(box.notEnough, box.messageBoxPops.Single());
        box.OnClick((int)UIMessageBox.ClickActionType.cancel);

        fish.childID = data.fishes[1].id;
        details.SellFishMenu();
        Assert.Same(box.boxWithoutImage, box.messageBoxPops.Single());
        Assert.Equal(2, data.fishes.Count);
        Assert.Equal(200, data.heartsCount);
    }

    // A fish on the market sold at once pays the hearts its box shows (a pearl species' rush price
    // times the pearls' value) for its pearl cost; the fish removed is named by its id.
    [Fact]
    public void InstantSaleOfAFishOnTheMarket()
    {
        Master.player.AddFish("Sea", 3);
        UserData.FishData fish = data.fishes[2];
        fish.birthDate = DateTime.UtcNow.AddDays(-1);
        world.GenerateUserFish(fish);
        Master.player.AddFishToMarket(fish, 30);
        RunUntil(() => fish.stockedProductID != -1);
        int removed = -1;
        GamePlay.Events.OnFishRemoved += id => removed = id;
        string exception = null;
        Application.LogCallback handler = (condition, trace, type) => { if (type == LogType.Exception) exception = condition; };
        Application.logMessageReceived += handler;

        details.onSaleMenu.GetComponent<UIFishOnSale>().SellFishLocaly();
        Assert.Equal("<sprite=0> 200", box.boxWithImage.foundsLabel.text); // hearts
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        box.OnClick((int)UIMessageBox.ClickActionType.yesbutton);
        RunUntil(() => fish.stockedProductID == -1); // the server took it off the market
        Application.logMessageReceived -= handler;

        Assert.Null(exception); // the sold fish is not followed then

        Assert.Equal(200 + 100 * 2, data.heartsCount);
        Assert.Equal(10 - 3, data.pearlsCount);
        Assert.Equal(fish.id, removed);
        Assert.Null(UserData.FishByID(fish.id));
    }

    // Job 23: on the market the slider starts at the fish's rush price, between a quarter and four
    // times it; the chosen price goes to the server with the fish.
    [Fact]
    public void MarketSalePrice()
    {
        UserData.FishData fish = data.fishes[0];
        play.FollowFish(Fish(fish.id));
        details.SellFishMenu();
        UISellFishViewController sell = UISellFishViewController.instance;
        sell.OnClick(1);
        Assert.Equal(new[] { 6f, 25f, 100f }, new[] { sell.priceSlider.minValue, sell.priceSlider.value, sell.priceSlider.maxValue });

        sell.priceSlider.value = 40;
        sell.SellOnMarket();
        RunUntil(() => fish.stockedProductID != -1);
        int price = 0;
        Master.server.Market_GetUserStockedFishDetails(fish, p => price = p.price);
        RunUntil(() => price != 0);
        Assert.Equal(40, price);
    }

    // Job 24: the capacity pop-up expands the reef for the next size's pearls.
    [Fact]
    public void ExpandTheReef()
    {
        other.ExpandReefButton();
        UICapityFullPopUpViewController.instance.BuyButton();

        Assert.Equal(1, data.actualReefExpandID);
        Assert.Equal(8, data.GetReefExpand().capacity);
        Assert.Equal(0, data.pearlsCount);
        Assert.True(UIMasterGamePlay.showingGame);
    }

    // The pop-up offers nothing the player's pearls don't cover, and nothing past the largest reef.
    [Fact]
    public void ExpandUpToTheLargestReef()
    {
        data.pearlsCount = 5;
        other.ExpandReefButton();
        StandIn.Step(0.1f);
        UICapityFullPopUpViewController.instance.BuyButton();
        Assert.Equal(0, data.actualReefExpandID);
        UICapityFullPopUpViewController.instance.CancelButton();

        data.pearlsCount = 35;
        foreach (int size in new[] { 1, 2 })
        {
            Run(0.5f); // the last pop-up is gone
            other.ExpandReefButton();
            StandIn.Step(0.1f);
            UICapityFullPopUpViewController.instance.BuyButton();
            Assert.Equal(size, data.actualReefExpandID);
        }
        Assert.Equal(0, data.pearlsCount);
        Run(0.5f);
        other.ExpandReefButton();
        StandIn.Step(0.1f);
        Assert.True(UICapityFullPopUpViewController.instance.maxExpandReachedBox.activeSelf);
    }

    // Job 25: experience that ends level 1 raises the player to level 2, pays that level's rewards
    // and shows the level-up box with the species it unlocks.
    [Fact]
    public void LevelUpPaysRewardsAndShowsTheBox()
    {
        data.experience += 100;

        Assert.Equal(2, data.level);
        Assert.Equal(200 + 50, data.heartsCount);
        Assert.Equal(10 + 2, data.pearlsCount);
        Assert.Same(box.bigLvlWindow, box.messageBoxPops.Single());
        Assert.Equal("You reached level 2!", box.bigLvlWindow.levelText.text);
        Assert.Equal("Starfish", box.bigLvlWindow.fishIconsList.Single().fishNameText.text);
    }

    // Job 26: following a fish switches the camera to follow mode and shows the fish; next and
    // previous step through the reef's fish, back returns to the free camera; the camera modes.
    [Fact]
    public void FollowFishAndCameraModes()
    {
        GameFish first = Fish(data.fishes[0].id), second = Fish(data.fishes[1].id);
        play.FollowFish(first);
        Assert.Equal(WorldCamera.Modes.Follow, cam.actualMode);
        Assert.Equal(first.data.name, details.fishNameText.text);

        other.cameraControll.NextButton();
        Assert.Same(second, play.followedFish);
        other.cameraControll.NextButton();
        Assert.Same(first, play.followedFish);
        other.cameraControll.PrevButton();
        Assert.Same(second, play.followedFish);

        other.BackCamera();
        Assert.Null(play.followedFish);
        Assert.Equal(WorldCamera.Modes.Free, cam.actualMode);

        other.cameraControll.ChangeCamera(2);
        RunUntil(() => cam.actualMode == WorldCamera.Modes.Orbit, 5);
        Assert.True(cam.orbitCamera.enabled);
        other.cameraControll.ChangeCamera(0);
        Assert.Equal(WorldCamera.Modes.Free, cam.actualMode);
        Assert.True(cam.freeCamera.enabled);
    }

    // A followed fish of a star species shows the star mark.
    [Fact]
    public void FollowedFishShowsItsStarMark()
    {
        Master.player.AddFish("Star", 2);
        world.GenerateUserFish(data.fishes[2]);
        play.FollowFish(Fish(data.fishes[2].id));

        Assert.True(details.rareInfoImage.gameObject.activeSelf);
        Assert.Same(details.starRareSprite, details.rareInfoImage.sprite);
    }

    // A screen shown the game's way runs its own show: the screenshot view, once the photo is
    // taken, stops the game display until it is closed.
    [Fact]
    public void ScreenshotViewStopsTheGameDisplay()
    {
        UIScreenShotViewController.instance.LoadImage("photo.png");
        Assert.False(UIMasterGamePlay.showingGame);

        UIScreenShotViewController.instance.CloseButton();
        Assert.True(UIMasterGamePlay.showingGame);
    }
}
