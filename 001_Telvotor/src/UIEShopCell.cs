/*
 * Market cell for one animal listed by another user. SetUp stores the listing and fills the icon,
 * name and price from MasterData.game.animals[speciesId]. Start shows the locked overlay when the
 * species level is above the player's level. ShowBuyMenu opens the details only when the player
 * has enough hearts, meets the level and has free reef capacity.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIEShopCell : UICell
{
	public RawImage icon;
	public Text speciesText;
	public TextMeshProUGUI priceText;
	public GameObject locked;

	public int id;
	public int userId;
	public int speciesId;
	public int price;

	void Start ()
	{
		transform.localScale = Vector3.one;
		CheckIfLocked ();
		
	}
	public void CheckIfLocked()
	{
		locked.SetActive(MasterData.game.animals [speciesId].level > Player.Data.level);
	}
	public void ShowBuyMenu ()
	{
		if (Player.Data.heartsCount >= price && MasterData.game.animals [speciesId].level <= Player.Data.level)
		{
			// Capacity counts fish plus breeding animals. With 8 fish, 2 breeding and capacity 10,
			// the full-capacity pop-up is shown.
			if(Player.Data.fishes.Count + Player.Data.breeding.Count < Player.Data.GetReefExpand().capacity)
            {
				Audio.instance.PlayClip(GameResources.SoundsResources.cellClick);
				UIEMarketController.instance.ShowRemoteItemDetails(new ProductsStream.Product(id,userId,speciesId,price));
			}
            else {
				Audio.instance.PlayClip(GameResources.SoundsResources.shopDenySound);
				UICapityFullPopUpViewController.instance.AlphaAnimationShow();

				// When the capacity pop-up exits, the market becomes the current UI instead of the
				// game view.
				UICapityFullPopUpViewController.instance.OnExitSet(()=> {
					UIMasterGamePlay.showingGame = false;
					UIMasterGamePlay.instance.uICurrentlyOn = UIEMarketController.instance.gameObject;
					
				});
			}
		}
			
		else
		{
			Audio.instance.PlayClip(GameResources.SoundsResources.shopDenySound);
		}
	}
	public void SetUp (int poductId,int userId, int productPrice, int porductSpeciesId)
	{
			id = poductId;
			this.userId = userId;
			price = productPrice;
			// Sprite 0 is the hearts icon, the currency that ShowBuyMenu checks.
			priceText.text = string.Format("<sprite=0> {0:n0}",productPrice); ;
			icon.texture = GameResources.UIResources.fishSpeciesIcon (MasterData.game.animals [porductSpeciesId].shop.icon);
			speciesId = porductSpeciesId;
			speciesText.text = MasterData.game.animals [porductSpeciesId].name;
			gameObject.SetActive (true);
	}
}
