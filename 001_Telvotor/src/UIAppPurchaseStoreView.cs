/*
 * Fills the store screen: localized labels, the pearl trade price and a demo reward cell whose
 * state comes from AdLauncher.actualReward. SetUp sets the static labels and the grid layout.
 * RefreshTutorialCell is a separate call that reads the current reward state and switches between
 * the available and all-used panels. SetCellsMenu shrinks the cell grid to fit the screen's safe
 * area.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAppPurchaseStoreView : MonoBehaviour
{

	public GameObject allDemosUsed;
	public GameObject demosAvilable;


	public Button demoButton;

	public TextMeshProUGUI tradePearlCount;
	public TextMeshProUGUI tutorialPearlCount;

	public Text tutorialHeader;
	public Text tutorialPlayDemoText;
	public Text tutorialsLeftText;

	public Text tradePearlsHeader;
	public Text tradePearlsText;
	public Text noToturialsleftText;
	public Text mainMenuLabel;
	public Text backToReefLabel;
	public RectTransform cellsGridRect;



	public void SetUp()
	{
		mainMenuLabel.text = GameDictionary.GetText("back_to_menu_label");
		backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");

		tutorialHeader.text = GameDictionary.GetText("store_play_demo_header_pearls");
		tutorialPlayDemoText.text = GameDictionary.GetText("store_play_demo_play_demo");

		tradePearlsHeader.text = GameDictionary.GetText("store_trade_header");
		tradePearlsText.text = GameDictionary.GetText("store_trade_reefking_text");

		// "n0" groups thousands and drops decimals, so 1500 shows as "1,500" in an English
		// culture, after sprite 0.
		tradePearlCount.text = string.Format("<sprite=0> {0:n0}", Master.data.gameData.appConfig.pearl_trade_hearts);
		SetCellsMenu();
	}
	void SetCellsMenu()
	{

		// When a notch narrows the safe area, for example 2200 of 2400 px, ratio is about 0.917. A
		// 1200-wide grid then gives newWidth 1100 and sizeDelta.x = -50. The pivot keeps the right
		// edge fixed in LandscapeLeft and the left edge fixed otherwise, so the shrink comes off
		// the other side.
		float ratio = Screen.safeArea.width / Screen.width;
		float currentWidth = cellsGridRect.rect.width;
		float newWidth = currentWidth * ratio;
		cellsGridRect.pivot = new Vector2((Screen.orientation == ScreenOrientation.LandscapeLeft) ? 1 : 0, 0.5f);
		cellsGridRect.sizeDelta = new Vector2( (newWidth - currentWidth)/2, 0);
	}

	/// <summary>
	/// Check If All Demos Are Used
	/// </summary>
	public void RefreshTutorialCell()
	{

		// showTimer means no demos are left until the timer runs out, so the button is disabled
		// and only the all-used panel is visible.
		demoButton.interactable = !AdLauncher.actualReward.showTimer;
		if (AdLauncher.actualReward.showTimer)
		{
			demosAvilable.SetActive(false);
			allDemosUsed.SetActive(true);
		}
		else
		{
			demosAvilable.SetActive(true);
			allDemosUsed.SetActive(false);
			// Only pearls and hearts are handled. For hearts with countLeft at 0, and for any
			// other currency, the header, colour and count line keep their earlier state.
			switch (AdLauncher.actualReward.currency)
			{
				case GameMaster.GameCurrencies.pearls:
					tutorialHeader.text = "EARN\nPEARL";
					tutorialHeader.text = GameDictionary.GetText("store_play_demo_header_pearls");
					tutorialPearlCount.color = Color.white;
					tutorialsLeftText.gameObject.SetActive(true);
					tutorialsLeftText.text = "DAILY LIMIT: " + AdLauncher.actualReward.countLeft;
					tutorialsLeftText.text = GameDictionary.GetText("store_play_demo_demos_left", AdLauncher.actualReward.countLeft.ToString());
					break;
				case GameMaster.GameCurrencies.hearts:
					if (AdLauncher.actualReward.countLeft > 0)
					{
						tutorialHeader.text = "EARN\nHEARTS";
						tutorialHeader.text = GameDictionary.GetText("store_play_demo_header_hearts");
						tutorialPearlCount.color = Color.red;
						tutorialsLeftText.gameObject.SetActive(false);
					}

					break;
			}

			// The format arguments are: {2} is the localized "free" word, {1} is sprite 0 for
			// hearts and 1 otherwise, and {0} is the amount. Hearts with amount 5 gives "<free>
			// <sprite=0> 5".
			tutorialPearlCount.text = string.Format("{2} <sprite={1}> {0}", AdLauncher.actualReward.amount, (AdLauncher.actualReward.currency == GameMaster.GameCurrencies.hearts) ? 0 : 1, GameDictionary.GetText("store_play_demo_free"));
		}

	}


}
