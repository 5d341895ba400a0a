/*
 * Popup showing one shop animal's name, price, growth time, heart time and icon, with a button
 * that buys it. LoadProjectData stores the index and fills the fields from
 * MasterData.game.animals. BuyActualFish buys the stored index, so LoadProjectData must run before
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBuyMenuViewController : UIViewController
{

	public static UiBuyMenuViewController instance;

	public Text speciesText;
	public Text priceText;
	public Text growingTimeText;
	public Text heartTimeText;
	public RawImage image;

	/// <summary>
	/// Index into MasterData.game.animals; it is 0 until LoadProjectData sets it.
	/// </summary>
	public int actualProductID;

	void Start()
	{
		instance = this;
		Hide();
	}
	public override void Show()
	{
		base.Show();
	}
	public void Close()
	{
		AnimatedHide(TweenTypes.zoomOUT, 1);


	}

	public override void Hide()
	{
		base.Hide();

	}

	public void LoadProjectData(int loadedProductID)
	{

		actualProductID = loadedProductID;
		speciesText.text = MasterData.game.animals[loadedProductID].name;
		priceText.text = MasterData.game.animals[loadedProductID].shop.price.ToString();
		growingTimeText.text = secondsToString(MasterData.game.animals[loadedProductID].game.matureTime);
		heartTimeText.text = secondsToString(MasterData.game.animals[loadedProductID].game.heartTime);


		image.texture = GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals[loadedProductID].shop.icon);



	}

	/// <summary>
	/// Uses the largest unit whose threshold the value reaches. The value is not rounded, so 90
	/// gives "1.5m" and 5400 gives "1.5h".
	/// </summary>
	string secondsToString(float seconds)
	{
		if (seconds < 60)
		{
			return seconds.ToString() + "s";
		}
		else if (seconds < 3600)
		{
			return (seconds / 60).ToString() + "m";
		}
		else if (seconds < 86400)
		{
			return (seconds / 3600).ToString() + "h";
		}
		else
		{
			return (seconds / 86400).ToString() + "d";
		}
	}

	public void BuyActualFish()
	{
		// The purchased fish gets a name from MasterData.randomName.
		GameMaster.shop.BuyFish(MasterData.randomName(), actualProductID);
	}


}
