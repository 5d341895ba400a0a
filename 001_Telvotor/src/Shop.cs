/*
 * Base shop behaviour: affordability checks that record in callBack why they failed
 * ("PriceTooHigh" or "space"), the default fish purchase, and a reef expansion that reports
 * success through bought.
 */
using System;
using GameAnalyticsSDK;
using static GameResources;
using UnityEngine;
using static MasterData;
using static Player;

public abstract class Shop : MonoBehaviour
{
    public bool bought;
    public string callBack;
    public virtual void BuyFish(string name, int speciesId)
    {

        // The name argument is replaced by a random one, so a caller's name has no effect.
        name = randomName();

        // Experience gained is the species price times newfish_xp_hearts_ratio, rounded; the same
        // value is reported to analytics.
        Master.player.data.experience += Mathf.RoundToInt(game.animals[speciesId].shop.price * Master.data.gameData.appConfig.newfish_xp_hearts_ratio);

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "xp", Mathf.RoundToInt(game.animals[speciesId].shop.price * Master.data.gameData.appConfig.newfish_xp_hearts_ratio), "fishbought", "0");
        Master.player.AddFish(name, speciesId);

        Debug.Log("FIsh bought");
        Player.Data.fishes[Player.Data.fishes.Count - 1].motherID = -1;
        
        UIGamePlayOther.instance.CheckAquariumCapity();
    }

    public virtual void ExpandReef()
    {
        int price = Player.Data.GetReefExpand(true).PricePearls;


        if (AffordableInValute(price, Player.Data.pearlsCount))
        {

            Master.player.ExpandReef(price);
            bought = true;
        }
        else
        {
            bought = false;
        }

    }

 
    public bool AffordableInValute(int price, int amount)
    {
       
        if (amount >= price)
        {
            return true;
        }
        else
        {

            callBack = "PriceTooHigh";
            return false;
        }

    }

   

    public bool AffordableInSpace()
    {
        // Fish plus breeding entries must stay below capacity; when they equal it, there is no
        // space.
        if (Player.Data.GetReefExpand(false).capacity > Player.Data.fishes.Count+Player.Data.breeding.Count)
        {
            return true;
        }
        else
        {

            callBack = "space";
            return false;
        }
    }


}
