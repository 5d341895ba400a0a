/*
 * Popup that offers a reef capacity expansion for pearls. Start sets the labels, clears
 * UIMasterGamePlay.showingGame and runs Setup. Setup either shows the max-expansion box or fills
 * in capacity and price, dimming the confirm button when the player cannot afford it. BuyButton
 * applies the expansion and refreshes the pearl displays. Buy and cancel both end in Exit, which
 * hands the screen to ScreenDestroy and runs the callback given to OnExitSet.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Advertisements;
using System;

public class UICapityFullPopUpViewController : UIViewController
{
	private const string prefabName = "UICapityFullPopUpViewController";
	private static UICapityFullPopUpViewController _instance;
	public static UICapityFullPopUpViewController instance
	{
		get
		{
			if (_instance == null)
			{
				UICapityFullPopUpViewController prefab = UnityEngine.Resources.Load<UICapityFullPopUpViewController>(UIMasterGamePlay.uiPrefabsPath + prefabName);
				_instance = UnityEngine.Object.Instantiate<UICapityFullPopUpViewController>(prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
				_instance.master = UnityEngine.Object.FindObjectOfType<UIMaster>();
			}
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}


	public Text maxExpandText;
	public Text expandReefText;
	public TextMeshProUGUI capityText;
	public TextMeshProUGUI pearlsText;
	public Image confirmButton;
	public GameObject maxExpandReachedBox;

	/// <summary>
	/// Static, so the callback is kept across instances. Exit calls Invoke on it, so OnExitSet must
	/// run before buy or cancel, or a NullReferenceException is thrown.
	/// </summary>
	static Action onExitAction;

	/// <summary>
	/// Only Setup sets this to false, when the price is greater than the pearl count; BuyButton
	/// does nothing while it is false.
	/// </summary>
	bool canAfford = true;


	private void Start()
	{
		instance = this;
		maxExpandText.text = GameDictionary.GetText("expand_reef_max_expand");
		expandReefText.text = GameDictionary.GetText("expand_reef_header");
		// With showingGame false, UIAppNotificationViewController also drops notifications while
		// this popup is open.
		UIMasterGamePlay.showingGame = false;
		this.transform.parent = UIMasterGamePlay.instance.gameObject.transform;
		Setup();
	}

	public void OnExitSet(Action onExit)
	{
		onExitAction = onExit;
	}

	public void Setup()
	{


		// An ID at or past the last index of reefExpand means no further expansion is possible.
		// With five entries, ID 4 or more shows the box and skips the price and affordability
		// checks.
		if (Master.player.data.actualReefExpandID >= (MasterData.game.reefExpand.Length - 1))
		{
			maxExpandReachedBox.SetActive(true);
			return;
		}



		capityText.text = string.Format("<sprite=1> {0}", Player.Data.GetReefExpand(true).capacity);
		pearlsText.text = string.Format("<sprite=1> {0}", Player.Data.GetReefExpand(true).PricePearls);


		if (Player.Data.GetReefExpand(true).PricePearls > Player.Data.pearlsCount)
		{

			canAfford = false;
			confirmButton.color = new UnityEngine.Color(1f, 1f, 1f, 0.25f);

		}
	}

	public void BuyButton()
	{
		if (canAfford)
		{
			// The price is read once and reused for the expansion and for the negative particle
			// amount shown at the popup.
			int price = Player.Data.GetReefExpand(true).PricePearls;
			Master.player.ExpandReef(price);
			UIGamePlayOther.instance.CheckAquariumCapity();
			UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, -price, instance.rectTransform.position);
			UIGamePlayViewController.instance.RefreshPearls(Player.Data.pearlsCount);


			Exit();
		}
	}

	public void CancelButton()
	{
		Exit();
	}

	void Exit()
	{
		maxExpandReachedBox.SetActive(false);
		UIMasterGamePlay.instance.ScreenDestroy(this, false);
		// The callback runs after the screen has been passed to ScreenDestroy.
		onExitAction.Invoke();
	}

}
