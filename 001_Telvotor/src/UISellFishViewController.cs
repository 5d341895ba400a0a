/*
 * Runs the popup for selling one fish, either at once for pearls or by listing it on the market.
 * ShowSellMenu must come first: it stores the fish and the static base price, then shows the
 * popup. Show fills in the fish's name, species and icon and opens the choice panel. OnClick then
 * opens either the rush panel or the market panel, whose price slider is bounded by the base
 * price. SellOnRush and SellOnMarket finish the sale, and both call Hide before returning to
 * gameplay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UISellFishViewController : UIViewController
{	
	[HideInInspector]private const string prefabName = "UISellFishViewController";	
	
	private static UISellFishViewController _instance;
	/// <summary>
	/// On first access, loads the prefab from Resources at uiPrefabsPath plus prefabName, clones it
	/// under the popups parent and wires it to the scene's UIMaster. Start also assigns this, so a
	/// copy already in the scene replaces the stored one.
	/// </summary>
	public static UISellFishViewController instance
	{
		get
		{
			if(_instance == null)
			{
				var prefab = Resources.Load<UISellFishViewController>(UIMasterGamePlay.uiPrefabsPath+prefabName);
				_instance = Instantiate(prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
				_instance.master = FindObjectOfType<UIMaster>();
			}
			return _instance;
		}
		set{ _instance = value;}
	}

	public UserData.FishData fish;

	public GameObject rushSale;

	public GameObject chooseHowToSell;
	public Text rushSellButtonText;
	public Text sellInMarektButtonText;

	public GameObject eMarketPanel;
	public Slider priceSlider;
	public Text fishName;
	public Text speciesName;
	public RawImage fishIcon;
	public TextMeshProUGUI eMarketPrice;
	public TextMeshProUGUI rushPriceText;
	public TextMeshProUGUI rushEarnText;

	/// <summary>
	/// Static, so every instance shares it. ShowSellMenu sets it and SetUpEmarketSale reads it for
	/// the slider bounds.
	/// </summary>
	private static int fishPrice;
	
	public override void Start()
	{
		base.Start();
		rushSellButtonText.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.sell_fish_speed_sell);
		sellInMarektButtonText.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.sell_fish_market_sell);

		instance = this;
	}

	public void ShowSellMenu(UserData.FishData fishToSell)
	{
		fish = fishToSell;

		// The base is the species' shop rush_sell_price, scaled for pearl species by the rounded
		// pearl hour value. For example, a price of 50 with pearl_value_time_hr 2.6 rounds to 3,
		// giving 150.
		fishPrice = Master.data.gameData.animals [fish.speciesID].shop.rush_sell_price;
		if(MasterData.game.animals[fish.speciesID].shop.currency == GameMaster.GameCurrencies.pearls)
		{
			fishPrice *= Mathf.RoundToInt(Master.data.gameData.appConfig.pearl_value_time_hr);
		}
		AlphaAnimationShow();
	}

	/// <summary>
	/// Reads fish, so it depends on ShowSellMenu having run first. The choice panel starts open and
	/// both sale panels closed.
	/// </summary>
	public override void Show ()
	{
		base.Show ();	
		fishName.text = fish.name;
		speciesName.text = MasterData.game.animals [fish.speciesID].name;
		fishIcon.texture = GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals [fish.speciesID].shop.icon);

		chooseHowToSell.SetActive (true);
		
		rushSale.SetActive (false);
		eMarketPanel.SetActive (false);
	}

	/// <summary>
	/// Rounds the slider value and prints it with group separators after sprite 0.
	/// </summary>
	public void SliderUpdate()
	{
		eMarketPrice.text = string.Format("<sprite=0> {0:n0}",Mathf.RoundToInt(priceSlider.value));
	}

	public void SetUpEmarketSale()
	{
		eMarketPanel.SetActive (true);

		// Integer division and multiplication: a base of 150 gives a range of 37 to 600, starting
		// at 150.
		priceSlider.minValue = fishPrice / 4;

		priceSlider.maxValue = fishPrice * 4;

		priceSlider.value = fishPrice;

		SliderUpdate();
	}

	public void SetUpRushSell()
	{	
		rushSale.SetActive (true);

		// Earn uses the species' unscaled shop rush_sell_price, not fishPrice. In both texts, {1}
		// is the localized label and {0} the amount.
		int earn = Mathf.RoundToInt(Master.data.gameData.animals [fish.speciesID].shop.rush_sell_price);
		int cost = MasterData.game.animals [fish.speciesID].game.rush_sell_pearls_cost;

		rushEarnText.text = string.Format ("{1}   <sprite=0> <color=#FF0000>{0:n0}</color>", earn, GameDictionary.GetText(I2.Loc.ScriptLocalization.sell_fish_speed_earn));
		rushPriceText.text = string.Format ("{1}   <sprite=1> <color=#EAC2C4FF>{0:n0}</color>", cost, GameDictionary.GetText(I2.Loc.ScriptLocalization.sell_fish_speed_cost));

	}

	public void SellOnMarket()
	{
		Hide ();
		UIGamePlayViewController.instance.BackToGameplay();
		UIGamePlayOther.instance.BackCamera();
		// The listing price is the slider value rounded to an int.
		Master.player.AddFishToMarket(fish, Mathf.RoundToInt(priceSlider.value));
	}

	public void SellOnRush()
	{
		// The popup hides before the pearl check, so it closes whatever the outcome.
		Hide ();
		if(Master.player.data.pearlsCount >= MasterData.game.animals [fish.speciesID].game.rush_sell_pearls_cost)
		{
			// Credits the game-section rush_sell_price, then deducts the rush pearl cost.
			Master.game.SellFishLocaly(fish, MasterData.game.animals [fish.speciesID].game.rush_sell_price);
			Master.player.data.pearlsCount -= MasterData.game.animals [fish.speciesID].game.rush_sell_pearls_cost;
			UIGamePlayViewController.instance.BackToGameplay();
			UIGamePlayOther.instance.BackCamera();
		}
		else
		{
			// Not enough pearls: the message box offers buy, sell and cancel. Each callback hides
			// this popup; buy opens the purchase screen.
			UIMessageBox.instance.NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.pearls], MasterData.game.animals [fish.speciesID].game.rush_sell_pearls_cost, 
			() => //BUY
			{
				UISellFishViewController.instance.AlphaAnimationHide();
				UIMasterGamePlay.instance.LaunchAppPurchaseViewController();
			},
			() => //SELL
			{
				UISellFishViewController.instance.AlphaAnimationHide();
				UIGamePlayViewController.instance.BackToGameplay();
			},
			() => //CANCEL
			{
				UISellFishViewController.instance.AlphaAnimationHide();
				UIGamePlayViewController.instance.BackToGameplay();
			});
		}
	}

	public override void Hide ()
	{
		// Removes every occurrence of this view's name, because the list can hold it more than
		// once.
		while(	UIMasterGamePlay.instance.viewControllersCurrentlyOn.Contains(name))
		{
			UIMasterGamePlay.instance.viewControllersCurrentlyOn.Remove(name);
		}
		base.Hide ();
	}

	/// <summary>
	/// Option -1 closes and returns to gameplay, 0 opens the rush panel and 1 the market panel. Any
	/// other value does nothing.
	/// </summary>
	public void OnClick(int option)
	{
		switch(option)
		{
			case -1:
				AlphaAnimationHide();
				UIGamePlayViewController.instance.BackToGameplay();
				eMarketPanel.SetActive (false);
			break;	
			case 0:
				chooseHowToSell.SetActive (false);
				SetUpRushSell ();
			break;
			case 1:
				chooseHowToSell.SetActive (false);
				SetUpEmarketSale();
			break;
		}
	}
}
