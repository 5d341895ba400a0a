/*
 * Shows the countdown and fill bar for a fish listed on the market, and offers an instant local
 * sale or cancelling the listing. The instant sale asks twice: first to accept the displayed
 * hearts price, then to pay a pearl fee. showingGame is cleared at the start and set back when the
 * player declines or when the sale completes.
 */
using System;
using UnityEngine;
using static Animals;
using UnityEngine.UI;








public class UIFishOnSale : MonoBehaviour
{

    public Text timeOnMarketLeftText;
    public Image timeOnMarketBar;

    public static int fish_price;
    public static DateTime end_time;

    static Action onSellYes;
    static Action onSellNo;



    void Update()
    {
        // end_time is in UTC, so the countdown reads the device clock in UTC too.
        TimeSpan timeSpanLeft = end_time - DateTime.UtcNow;


        // After the end time passes, the text shows a loading label and the bar stays full.
        if (timeSpanLeft.TotalSeconds < 0)
        {
            timeOnMarketLeftText.text = "Loading...";
            timeOnMarketBar.fillAmount = 1;
        }
        else
        {
            timeOnMarketLeftText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpanLeft.Hours, timeSpanLeft.Minutes, timeSpanLeft.Seconds);
            // Fill is the hours left divided by the configured stock_time: with stock_time 12 and
            // 3 hours left, the bar sits at 0.25.
            timeOnMarketBar.fillAmount = (float)timeSpanLeft.TotalHours / Master.data.gameData.appConfig.stock_time;
        }



    }


     



    public void SellFishLocaly()
    {
        // Setting showingGame to false also blurs the gameplay camera while the dialogs are open.
        UIMasterGamePlay.showingGame = false;
        int speciesID = UIGameFishDetailsViewController.instance.fish.data.speciesID;



        int price = MasterData.game.animals[speciesID].game.rush_sell_price;


        // For pearl-priced species, the rush price is multiplied by the rounded
        // pearl_value_time_hr: a rush_sell_price of 5 with 2.4 gives 5 * 2 = 10.
        if (MasterData.game.animals[speciesID].shop.currency == GameMaster.GameCurrencies.pearls)
            price = price * Mathf.RoundToInt(Master.data.gameData.appConfig.pearl_value_time_hr);


        Action onSellYes = () =>
        {
            // The fee is checked against the pearl count at the moment the first dialog is
            // accepted.
            if (Master.player.data.pearlsCount >= MasterData.game.animals[speciesID].game.rush_sell_pearls_cost)
            {


                Action onFeeYes = () =>
                {

                    // The fee is charged before the fish is removed from stock and sold for the
                    // price that was displayed.
                    Master.player.data.pearlsCount -= MasterData.game.animals[UIGameFishDetailsViewController.instance.fish.data.speciesID].game.rush_sell_pearls_cost;

                    GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "pearls", MasterData.game.animals[UIGameFishDetailsViewController.instance.fish.data.speciesID].game.rush_sell_pearls_cost, "sell", speciesID.ToString());

                    Master.server.Server_FishRemoveFromStock(UIGameFishDetailsViewController.instance.fish, false);
                    Master.game.SellFishLocaly(UIGameFishDetailsViewController.instance.fish.data, price);
                    UIMasterGamePlay.showingGame = true;
                    UIGamePlayOther.instance.BackCamera();

                };

                Action onFeeNo = () =>
                {
                    UIMasterGamePlay.showingGame = true;
                };

                // The second dialog lists only the pearl fee; declining it just shows the game
                // again.
                UIMessageBox.instance.YesOrNo(new UIMessageBox.Details(GameDictionary.GetText("message_box_sell_instant"),
                    new UIMessageBox.Details.CurrencyData[] { new UIMessageBox.Details.CurrencyData(MasterData.game.animals[speciesID].game.rush_sell_pearls_cost, Master.game.currency[(int)GameMaster.GameCurrencies.pearls]) }, speciesID, true), onFeeYes, onFeeNo);



            } else
            {
                // Closes the message box's yes/no and image panels before opening the not-enough
                // prompt. The prompt's first callback leaves for the purchase store.
                UIMessageBox.instance.YesOrNoParent.SetActive(false);
                UIMessageBox.instance.boxWithImage.Hide();
    UIMessageBox.instance.NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.pearls], MasterData.game.animals[speciesID].game.rush_sell_pearls_cost,()=> { UIGamePlayViewController.instance.GoToMenu(); UIMasterGamePlay.instance.LaunchAppPurchaseViewController(); }, ()=> { UIMasterGamePlay.showingGame = true; }, ()=> { UIMasterGamePlay.showingGame = true; });
            }



        };

        Action onSellNo = ()=>
        {
            UIMasterGamePlay.showingGame = true;
        };



        // The sale pays hearts, whatever the species' shop currency.
        int costIndex = (int)GameMaster.GameCurrencies.hearts;
        UIMessageBox.instance.YesOrNo(new UIMessageBox.Details(GameDictionary.GetText("message_box_sell_instant"),
            new UIMessageBox.Details.CurrencyData[] { new UIMessageBox.Details.CurrencyData(price, Master.game.currency[costIndex]) }, speciesID, true), onSellYes, onSellNo);
    }


    public void CancelSaleOnMarket()
    {
        // On confirm, removes the fish from stock with the flag set to true, unlike the false used
        // by the instant sale, then reopens the fish menu.
        Action action = () =>
        {
            Master.server.Server_FishRemoveFromStock(UIGameFishDetailsViewController.instance.fish, true);
            UIGameFishDetailsViewController.instance.ShowMenu();
        };



        // No decline action is passed, so saying no only closes the box.
        UIMessageBox.instance.YesOrNo(new UIMessageBox.Details(GameDictionary.GetText("message_box_cancel_market"), null, UIGameFishDetailsViewController.instance.fish.data.speciesID), action);
    }


}
