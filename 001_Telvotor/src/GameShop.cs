/*
 * Applies shop purchases on top of Shop: buying fish, speeding up a fish's breeding or growth,
 * restoring reef health, expanding the reef and buying food. Most actions check the balance with
 * AffordableInValute, and also check space with AffordableInSpace for fish and food. On failure
 * they show an Ok box; otherwise a callback updates player data, the world and the UI, then raises
 * OnShopEvent. BuyFish and both speed-ups wait for a YesOrNo answer, and BuyFish also goes through
 * the server before the fish is added. BuyFood charges the total of a FeedOverview built by
 * feedOverview, which also stores each fish's planned food counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using static GameResources;
using UnityEngine;
using static MasterData;
using static Player;
using static UserData;

public class GameShop : Shop
{
    /// <summary>
    /// Static, so every GameShop shares one subscriber list; raised once an action has completed,
    /// with the value naming the action.
    /// </summary>
    public static event ShopEvent OnShopEvent;
    public delegate void ShopEvent(ShopEvents shopEvent);
    public enum ShopEvents { GrowthSpeededUp, BreedSpeedUp, ReefExpand, BuyFishLocally, ReefHealthRestore, FishFeeded, ReefLevelUp }


    /// <summary>
    /// Checks the species' currency (hearts or pearls) before space, so a player short of both sees
    /// only the currency message. Either failure shows an Ok box and returns without charging.
    /// </summary>
    public override void BuyFish(string name, int speciesId)
    {

        // Any currency other than hearts is treated as pearls, both for the balance checked here
        // and for the message and icon shown.
        bool inHearts = game.animals[speciesId].shop.currency == GameMaster.GameCurrencies.hearts;
        if (!AffordableInValute(game.animals[speciesId].shop.price, inHearts ? Player.Data.heartsCount : Player.Data.pearlsCount))
        {

            UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText(inHearts ? "message_box_not_enough_hearts" : "message_box_not_enough_pearls"), new UIMessageBox.Details.CurrencyData[] { new UIMessageBox.Details.CurrencyData(game.animals[speciesId].shop.price, Master.game.currency[inHearts ? (int)GameMaster.GameCurrencies.hearts : (int)GameMaster.GameCurrencies.pearls]) }, 0, false, string.Empty));
            return;
        }
        if (!AffordableInSpace())
        {

            UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_not_enough_space"), null, 0, false, string.Empty));
            return;
        }

        // Handed to the server call below to finish the purchase. It relies on base.BuyFish
        // appending the new fish to Player.Data.fishes, so the last entry is the one to spawn. It
        // also relies on GenerateUserFish appending to world.fishes, which is why the camera then
        // follows index Count - 1.
        Action callBackAfterPayment = () =>
        {
            base.BuyFish(name, speciesId);
            Audio.instance.PlayClip(inHearts ? SoundsResources.spendHeartsSound : SoundsResources.spendPearlsSound);
            GamePlay.world.GenerateUserFish(Player.Data.fishes[Player.Data.fishes.Count - 1]);

            UIGamePlayViewController.instance.BackToGameplay();

            UIShopController.instance.AlphaAnimationHide();

            if (UIFishesInSelectionViewController.instance.isShown) UIFishesInSelectionViewController.instance.ToggleShow();

            GameAnalytics.NewDesignEvent("Fish Bought", speciesId);
            GameAnalytics.NewDesignEvent("FishBought", speciesId);
            GameMaster.gameplay.FolowFishWithWorldID(GamePlay.world.fishes.Count - 1);

            UIGamePlayOther.RefreshFishList();

            OnShopEvent(ShopEvents.BuyFishLocally);
        };

        // Runs when the player confirms the dialog: it shows a negative particle of the price at
        // the message box, then sends the purchase to the server along with callBackAfterPayment.
        Action callBackBeforePayment = () =>
        {
            if (Master.data.gameData.animals[speciesId].shop.currency == GameMaster.GameCurrencies.hearts)
                UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, -Master.data.gameData.animals[speciesId].shop.price, UIMessageBox.instance.rectTransform.position);
            else
                UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, -Master.data.gameData.animals[speciesId].shop.price, UIMessageBox.instance.rectTransform.position);

            Master.server.GameMarket_BuyFish(speciesId, callBackAfterPayment);
        };
        int currencyIndex = (int)Master.data.gameData.animals[speciesId].shop.currency;

        UIMessageBox.instance.YesOrNo(new UIMessageBox.Details(GameDictionary.GetText("message_box_buy_fish"), new UIMessageBox.Details.CurrencyData[] { new UIMessageBox.Details.CurrencyData(MasterData.game.animals[speciesId].shop.price, Master.game.currency[currencyIndex]) },
        speciesId, true, string.Empty), callBackBeforePayment);


        return;
    }


    /// <summary>
    /// Does nothing when the fish has no breeding record. The price is the remaining breeding time
    /// in hours times pearl_value_time_hr, rounded, with a minimum of 1 for an hour or less: 2.5 h
    /// at 4 per hour costs 10, and 0.5 h costs 1. Pearls are deducted locally once the player
    /// confirms.
    /// </summary>
    public static void BirdthSpeededUp(UserData.FishData fish)
    {

        int price = 1;

        if (fish.breeding() != null)
        {
            double t = fish.breeding().timeLeft().TotalHours;

            if (t > 1f)
                price = Mathf.RoundToInt((float)(t) * MasterData.game.appConfig.pearl_value_time_hr);

            if (Player.Data.pearlsCount >= price)
            {

                Action callBackAfterPayment = () =>
                {
                    // The speed-up button stays disabled after a confirmed purchase and is
                    // re-enabled only by the decline callback.
                    UIGameFishDetailsViewController.instance.SpeedUpBreedButtonInteractable(false);

                    // Putting birthDate ten seconds in the past makes the remaining breeding time
                    // already elapsed for the CheckFishBreeding call below.
                    fish.breeding().birthDate = DateTime.UtcNow.AddSeconds(-10);
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "pearls", price, "speedup", "birth");

                    Player.Data.pearlsCount -= price;

                    Master.player.data.stats.total_bonus_breed++;

                    GameMaster.gameplay.CheckFishBreeding();

                    OnShopEvent(ShopEvents.BreedSpeedUp);
                    GameMaster.gameplay.particles.DropPearls(GamePlay.world.gameFishByID(fish.id).AI.gameObject.transform.position, price);
                    GameMaster.gameplay.particles.SpeedUp(GamePlay.world.gameFishByID(fish.id).AI.gameObject.transform.position);
                };
                Action callBackOnDecline = () =>
                {
                    UIGameFishDetailsViewController.instance.SpeedUpBreedButtonInteractable(true);
                };

                UIMessageBox.instance.YesOrNo(new UIMessageBox.Details(GameDictionary.GetText("message_box_speed_breed"), new UIMessageBox.Details.CurrencyData[] { new UIMessageBox.Details.CurrencyData(price, Master.game.currency[(int)GameMaster.GameCurrencies.pearls]) }, 0, false, string.Empty), callBackAfterPayment, callBackOnDecline);
            }
            else
            {

                UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_not_enough_pearls"), new UIMessageBox.Details.CurrencyData[] { new UIMessageBox.Details.CurrencyData(price, Master.game.currency[(int)GameMaster.GameCurrencies.pearls]) }, 0, false, string.Empty));
            }
        }

    }

    /// <summary>
    /// Uses the same pricing as BirdthSpeededUp but on timetoGrowUp; an hour or less, including a
    /// negative time, costs 1 pearl. Without enough pearls it shows NotEnough, whose callback hides
    /// the shop and opens the in-app purchase view.
    /// </summary>
    public static void GrowthSpeededUp(UserData.FishData fish)
    {
        double t = fish.timetoGrowUp().TotalHours;
        int price = 1;

        if (t > 1f)
            price = Mathf.RoundToInt((float)(t) * MasterData.game.appConfig.pearl_value_time_hr);

        if (Player.Data.pearlsCount >= price)
        {
            Action callBackAfterPayment = () =>
            {
                UIGameFishDetailsViewController.instance.SpeedUpInfantButtonInteractable(false);
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "pearls", price, "speedup", "growth");
                // Shifts birthDate back by exactly the remaining time, e.g. 3 hours earlier when
                // timetoGrowUp is 3 hours, so that interval is used up at once.
                fish.birthDate -= fish.timetoGrowUp();

                Player.Data.pearlsCount -= price;

                UIGamePlayViewController.instance.RefreshPearls(Player.Data.pearlsCount);

                Master.player.data.stats.total_bonus_grows++;
                GameMaster.gameplay.particles.DropPearls(GamePlay.world.gameFishByID(fish.id).AI.gameObject.transform.position, price);

                Master.game.time.lastSizeUpdateTime -= 11f;

                OnShopEvent(ShopEvents.GrowthSpeededUp);
                GameMaster.gameplay.particles.SpeedUp(GamePlay.world.gameFishByID(fish.id).AI.gameObject.transform.position);

                Audio.instance.PlayClip(SoundsResources.speedUpGrowth);
            };

            Action callBackOnDecline = () =>
            {
                UIGameFishDetailsViewController.instance.SpeedUpInfantButtonInteractable(true);
            };

            UIMessageBox.instance.YesOrNo(new UIMessageBox.Details(GameDictionary.GetText("message_box_speed_growth"), new UIMessageBox.Details.CurrencyData[] { new UIMessageBox.Details.CurrencyData(price, Master.game.currency[(int)GameMaster.GameCurrencies.pearls]) }, 0, false, string.Empty), callBackAfterPayment, callBackOnDecline);
        }
        else
        {

            Action callBackAfterPayment = () =>
            {
                UIShopController.instance.AlphaAnimationHide();
                UIMasterGamePlay.instance.LaunchAppPurchaseViewController();
            };

            UIMessageBox.instance.NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.pearls], price, callBackAfterPayment);

        }
    }

    /// <summary>
    /// Charges per missing percent of reef health, with reefHealth read as a 0 to 1 fraction. At
    /// 0.73 the missing part is 27, and at a health_restore_price of 2 the price is 54. Full health
    /// costs 0.
    /// </summary>
    public int restoreHealthPrice
    {
        get
        {

            int restoredBy = 100 - Mathf.RoundToInt(Player.Data.health.reefHealth * 100);
            return Mathf.RoundToInt(Master.data.gameData.appConfig.health_restore_price * restoredBy);
        }
    }

    /// <summary>
    /// Charges and restores at once, with no confirmation dialog. When pearls are short it returns
    /// false without charging, and AffordableInValute leaves callBack set to PriceTooHigh.
    /// </summary>
    public bool RestoreHealth()
    {
        int price = restoreHealthPrice;

        if (AffordableInValute(price, Master.player.data.pearlsCount))
        {
            Master.player.data.pearlsCount -= price;
            Master.player.data.health.RestoreHealth();

            Dev.Log("" + Master.player.data.pearlsCount + "-" + restoreHealthPrice + " =");
            Audio.instance.PlayClip(SoundsResources.spendPearlsSound);
            Dev.Log("" + Master.player.data.pearlsCount);
            if (OnShopEvent != null)
                OnShopEvent(ShopEvents.ReefHealthRestore);

            return true;
        }

        return false;
    }



    /// <summary>
    /// bought is set by the base method, so the event fires only when the expansion was paid for.
    /// </summary>
    public override void ExpandReef()
    {
        base.ExpandReef();
        if (bought)
        {
            OnShopEvent(ShopEvents.ReefExpand);
        }


    }

    /// <summary>
    /// Charges feedOverview.amount hearts with no dialog, since the callback is invoked right away.
    /// For every world fish it copies the planned counts into food_quantifies. It then calls
    /// GenerateFood once, with a count of 1, for each food id whose planned count is above zero.
    /// </summary>
    public void BuyFood(FeedOverview feedOverview)
    {
        int ammount = feedOverview.amount;

        if (!AffordableInValute(ammount, Player.Data.heartsCount))
        {
            UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_not_enough_hearts"), new UIMessageBox.Details.CurrencyData[] { new UIMessageBox.Details.CurrencyData(ammount, Master.game.currency[(int)GameMaster.GameCurrencies.hearts]) }, 0, false, string.Empty));
            return;
        }
        if (!AffordableInSpace())
        {
            UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_not_enough_space"), null, 0, false, string.Empty));
            return;
        }

        Action callBackAfterPayment = () =>
        {

            Player.Data.heartsCount -= ammount;
            Player.Data.lastFeed = System.DateTime.UtcNow;
            
            foreach (var fish in GamePlay.world.fishes)
            {
                fish.data.food_quantifies = fish.data.food_quantifiess;
                for (int i = 0; i < fish.data.food_quantifies.Length; i++)
                {
                    if (fish.data.food_quantifies[i] > 0)
                        GamePlay.world.GenerateFood(fish, Master.data.gameData.food.Find(x => x.id == i), 1);
                } 
                

            }

            GameAnalytics.NewDesignEvent("FishFoodBought", ammount);
            Audio.instance.PlayClip(SoundsResources.spendHeartsSound);
            OnShopEvent(ShopEvents.FishFeeded);
            
        };
        
        callBackAfterPayment();
    }
    
    /// <summary>
    /// Rebuilds every player fish's food_quantifiess plan and sums the same foods into the returned
    /// overview. A fish at happiness 1 or above keeps an all-zero plan. Otherwise foods are sorted
    /// by ascending efficiency and taken greedily. The current food is added while its happiness is
    /// below what is still needed, then the next food is tried. When the list runs out, one of the
    /// last food is added to cover the rest.
    /// </summary>
    public FeedOverview feedOverview ()
    {

       
        var result = new FeedOverview();

        foreach (var fish in Master.player.data.fishes)
        {
           // get highest food id
           int foodsCount = Master.data.gameData.food[Master.data.gameData.food.Count-1].id+1;
           Dev.Log(foodsCount);
           // A fresh array on each call, so an earlier plan is cleared, including for fish that
           // need no food.
           fish.food_quantifiess = new int[foodsCount];

            if (fish.happiness < 1)
            {
               
                List<GameData.Food> foodsByEfficiency = fish.food;
                foodsByEfficiency = foodsByEfficiency.OrderBy(arg => arg.efficiency).ToList();

                var neededHappiness = 1 - fish.happiness;


                int i = 0;
                // Example: need 0.5, with foods A (happiness 0.2) then B (0.6). A is added twice,
                // leaving 0.1. A's 0.2 is not below 0.1, so i moves to B. B's 0.6 is not below it
                // either, i reaches Count, and one B is added. Plan: 2 of A, 1 of B.
                while (neededHappiness > 0)
                {
            
                    if (foodsByEfficiency[i].happiness < neededHappiness)
                    {
                        neededHappiness -= foodsByEfficiency[i].happiness;
                        result.IncreaseFood(foodsByEfficiency[i]);
                        fish.food_quantifiess[foodsByEfficiency[i].id]++;
                    }
                    else
                    {
                        i++;
                        if (i == foodsByEfficiency.Count)
                        {
                            result.IncreaseFood(foodsByEfficiency[i-1]);
                            fish.food_quantifiess[foodsByEfficiency[i - 1].id]++;
                            break;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Totals of planned food across all fish: one Product per food id with its count, and amount
    /// as the hearts cost of everything.
    /// </summary>
    public class FeedOverview
    {
        public List<Product> products = new List<Product>();
        
        
        /// <summary>
        /// Finds the product by food id, creating it with a count of 0 on first use, then adds one.
        /// </summary>
        public void IncreaseFood(GameData.Food food)
        {

            

            Product product = products.Find(entry => entry.food.id == food.id);
            if (product == null)
            {
                product = new Product();
                product.food = food;
                products.Add(product);
            }
            product.quantify++;
            

        }

        public int amount
        {
            get
            {

                int result = 0;

                foreach (var item in products)
                {

                    result += item.amount;
                }

                return result;
            }
        }

        public class Product
        {
            public GameData.Food food;
            public int quantify;

            public int amount
            {
                get
                {
                    // A count of 4 at price 3 gives 12.
                    return food.price * quantify;
                }
            }
        }

    }


}
