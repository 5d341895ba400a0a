/*
 * Shop grid cell for one species. SetUp fills the name, icon, price and stock counter from game
 * data and stores the species id. Start locks the cell when the species' level is above the
 * player's. BuyActualFish checks stock, then level, then space and currency through
 * CheckIfAffordable, and buys only when all of them pass.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UIShopCell : UICell
{

	public enum PriceType
	{
		pearls = 0,
		hearts = 1
	}

	public RawImage icon;
	public TextMeshProUGUI speciesText;
	public TextMeshProUGUI priceText;
	public GameObject locked;
	public Text lockedLabel;
	public int id;
	public Text quantifyText;
	public GameObject quantifyObject;
	public GameObject notDiscoveredImage;

	public int fishPrice;

	void Start()
	{
		this.transform.localScale = Vector3.one;
		// Locked cells show the required level in their label.
		if (MasterData.game.animals[id].level > Player.Data.level)
		{
			locked.SetActive(true);
			lockedLabel.text = MasterData.game.animals[id].level.ToString();
		}
	}

	public void InitPrice(int price, GameMaster.GameCurrencies currency)
	{
		fishPrice = price;

        // Rich text: hearts get a red tint and sprite 0, pearls a light tint and sprite 1,
        // followed by the number.
        this.priceText.text = string.Format("{0} {1}", currency == GameMaster.GameCurrencies.hearts ? "<color=#EE2A00FF><sprite=0>" : "<color=#F8DFCCFF><sprite=1>", price);
    }

    /// <summary>
    /// Returns true only when there is space and enough of the species' currency. Every other case
    /// shows a prompt and returns false.
    /// </summary>
    bool CheckIfAffordable()
	{



		Action onHeartsNotEnough = () =>
		{
			// The prompt shows the shortfall: a price of 50 with 30 hearts asks for 20 more.
			UIMessageBox.instance.NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.hearts], fishPrice - Player.Data.heartsCount
			,()=> { UIShopController.instance.AlphaAnimationHide(); UIMasterGamePlay.instance.LaunchAppPurchaseViewController(); }, null, null);
		};

		Action onPearlsNotEnough = () =>
		{
			UIMessageBox.instance.NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.pearls], fishPrice - Player.Data.pearlsCount
			,()=> { UIShopController.instance.AlphaAnimationHide(); UIMasterGamePlay.instance.LaunchAppPurchaseViewController(); }, null, null);
		};




		if (GameMaster.shop.AffordableInSpace())
		{
			if (MasterData.game.animals[id].shop.currency == GameMaster.GameCurrencies.hearts && !GameMaster.shop.AffordableInValute(MasterData.game.animals[id].shop.price, Player.Data.heartsCount))
			{
				onHeartsNotEnough();
			}
			else if (MasterData.game.animals[id].shop.currency == GameMaster.GameCurrencies.pearls && !GameMaster.shop.AffordableInValute(MasterData.game.animals[id].shop.price, Player.Data.pearlsCount))
			{
				onPearlsNotEnough();
			}
			else
				return true;
		}
		else
        {
            // With no space, the capacity popup opens. On its exit, the shop is made current again
            // and any currency shortfall is reported too.
            UICapityFullPopUpViewController.instance.AlphaAnimationShow();
            UICapityFullPopUpViewController.instance.OnExitSet(() =>
            {
                UIMasterGamePlay.showingGame = false;
                UIMasterGamePlay.instance.uICurrentlyOn = UIShopController.instance.gameObject;
                
                if (MasterData.game.animals[id].shop.currency == GameMaster.GameCurrencies.hearts && !GameMaster.shop.AffordableInValute(MasterData.game.animals[id].shop.price, Player.Data.heartsCount))
                {
                    onHeartsNotEnough();
                }
                else if (MasterData.game.animals[id].shop.currency == GameMaster.GameCurrencies.pearls && !GameMaster.shop.AffordableInValute(MasterData.game.animals[id].shop.price, Player.Data.pearlsCount))
                {
                    onPearlsNotEnough();
                }
            });
		}


		return false;

	}



	public void BuyActualFish()
	{
        
        // A quantify of -1 passes like stock on hand; SetUp also hides the counter for it.
        if (MasterData.game.animals[id].shop.quantify > 0 || MasterData.game.animals[id].shop.quantify == -1)
        {

            
            if (MasterData.game.animals[id].level <= Player.Data.level)
            {
                

                if (CheckIfAffordable())
                {
                    // The bought fish gets a random name.
                    GameMaster.shop.BuyFish(MasterData.randomName(), id);
                    Audio.instance.PlayClip(GameResources.SoundsResources.cellClick);

                }
            }
            
            else
            {
                Audio.instance.PlayClip(GameResources.SoundsResources.shopDenySound);
            }
        }else
        {
            UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("message_box_out_of_order")), null, GameDictionary.GetText("message_box_out_of_order_label"));
        }
	}

	public void SetUp(int animalIndex)
	{

        // The stock counter appears only for limited stock on species the player has unlocked.
        if (Master.data.gameData.animals[animalIndex].shop.quantify != -1 && MasterData.game.animals[animalIndex].level <= Player.Data.level)
        {
            quantifyObject.SetActive(true);
            quantifyText.text = Master.data.gameData.animals[animalIndex].shop.quantify.ToString();
        }


        // The not-discovered image shows for unlocked species the player has not discovered yet.
        notDiscoveredImage.SetActive(!Master.player.data.stats.discoveredSpeciesID.Contains(MasterData.game.animals[animalIndex].id) && !(MasterData.game.animals[animalIndex].level > Player.Data.level));


        // Rare and star species get sprite 0 or 1 before the name.
        switch (MasterData.game.animals[animalIndex].shop.special)
        {
            case Animals.ShopDetails.SpecialMark.rare:
                this.speciesText.text = string.Format("<sprite=0> {0}", MasterData.game.animals[animalIndex].name);
                break;
            case Animals.ShopDetails.SpecialMark.star:
                this.speciesText.text = string.Format("<sprite=1> {0}", MasterData.game.animals[animalIndex].name);
                break;
            default:
                this.speciesText.text = string.Format("{0}", MasterData.game.animals[animalIndex].name);
                break;
        }


		this.icon.texture = GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals[animalIndex].shop.icon);
		// id takes the animal's own id value, and Start and BuyActualFish later use it to index
		// the animals list.
		this.id = MasterData.game.animals[animalIndex].id;
		InitPrice(MasterData.game.animals[animalIndex].shop.price, MasterData.game.animals[animalIndex].shop.currency);
	}


}
