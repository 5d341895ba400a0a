/*
 * Handles the shop screen's layout and display state for its controller. It sets localized labels,
 * the filter button's look, the page arrows and the current genus info. It sizes the product grid
 * to its parent rect and returns the cells per page through a ref parameter. SetUp runs the
 * mid-menu adjustment before the grid sizing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopView : MonoBehaviour
{
	public RectTransform productsListAnchor;
	public Image filterImage;
	public Text filterText;
	public Sprite filterOnSprite;
	public Sprite filterOffSprite;
	public GameObject leftArrowProducts;
	public GameObject rightArrowProducts;

	public RectTransform midMenuRect;

	public GridLayoutGroup productsGrid;

	public GameObject shopMenu;

	public RawImage currentGenusImage;
	public Text currentGenusText;
	public Text genusFamilySelectText;

	public Text mainMenuLabel;
	public Text backToReefLabel;

	/// <summary>
	/// Threshold on the grid parent's width-to-height ratio. Below it the grid uses three rows; at
	/// or above it, two.
	/// </summary>
	[Range(1,2)]
	public float rectComparer;

	public void SetPageSkipButtons(bool leftActive, bool rightActive)
	{
		leftArrowProducts.SetActive(leftActive);
		rightArrowProducts.SetActive(rightActive);
	}

	public void SetUp(ref int cellsOnScreenCount)
	{
		mainMenuLabel.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.back_to_menu_label);
		backToReefLabel.text =  GameDictionary.GetText(I2.Loc.ScriptLocalization.back_to_reef_label);
		genusFamilySelectText.text = GameDictionary.GetText (I2.Loc.ScriptLocalization.family_select_open_button);

		SetMidMenu();
		SetCellsGrid(ref cellsOnScreenCount);
	}

	public void SetGenusInfo(Texture genusIcon, string genusName)
	{
		currentGenusText.text = genusName;
		currentGenusImage.texture = genusIcon;
	}

	public void SetFilter(bool filterOn)
	{
		filterImage.sprite = filterOn ? filterOnSprite : filterOffSprite;
		// The off label is drawn in translucent white.
		filterText.text = filterOn ? GameDictionary.GetText(I2.Loc.ScriptLocalization.shop_filter_on) : "<color=#ffffff88>" + GameDictionary.GetText(I2.Loc.ScriptLocalization.shop_filter_off) + "</color>";
	}

	public void SetShopMenuActive(bool active)
	{
		shopMenu.SetActive(active);
	}

	public void SetCellsGrid(ref int cellsOnScreenCount)
	{
		Vector2 constantSpacing = productsGrid.spacing;
		RectTransform cellsParentRect = productsGrid.GetComponent<RectTransform>();
		float cellsParentWidth = cellsParentRect.rect.width;
		float cellsParentHeight = cellsParentRect.rect.height;
		float parentRectAspect = cellsParentWidth/cellsParentHeight;
		productsGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

		// Narrow areas get 5 columns by 3 rows, 15 cells, sized to fill the parent with four
		// column gaps and two row gaps.
		if(parentRectAspect < rectComparer)
		{
			cellsOnScreenCount = 15;
			productsGrid.constraintCount = 5; 
			
			float cellWidth = (cellsParentWidth - 4 * constantSpacing.x) / 5;
			float cellHeight = (cellsParentHeight - 2 * constantSpacing.y) / 3;
			productsGrid.cellSize = new Vector2(cellWidth, cellHeight);
		}
		else
		{	
			// Wide areas use two rows; this value is the row height, half the
			// parent height less one spacing.
			float rowHeight = (cellsParentHeight / 2) - constantSpacing.y;
			// Six columns are used when five-column cells would be wider than the row is tall. For
			// example, 1600 by 600 with spacing 10 gives a row height of 290. Five columns would
			// be 312 wide, so six columns of about 258.3 are used and 12 cells fit.
			bool useSixColumns = (((cellsParentWidth - 4 * constantSpacing.x) / 5) > rowHeight);
			float cellWidth = useSixColumns ? (cellsParentWidth - 5 * constantSpacing.x) / 6 : (cellsParentWidth - 4 * constantSpacing.x) / 5;
			cellsOnScreenCount = useSixColumns ? 12 : 10;
			productsGrid.constraintCount = useSixColumns ? 6 : 5;
			productsGrid.cellSize = new Vector2(cellWidth, rowHeight);
		}
	}

	public void SetMidMenu()
	{ 
		// The ratio of the safe area's width to the screen width, 1 when the whole width is safe.
		float safeWidthRatio = Screen.safeArea.width / Screen.width;
		float midMenuWidth = midMenuRect.rect.width;
		float scaledMidMenuWidth = midMenuWidth * safeWidthRatio;
		midMenuRect.pivot = new Vector2(Screen.orientation == ScreenOrientation.LandscapeLeft ? 1 : 0, 0.5f);
		// Sets the width delta to half the lost width. For example, a 400-wide menu at ratio 0.9
		// gets -20. The pivot sits at the right edge for LandscapeLeft and at the left otherwise.
		midMenuRect.sizeDelta = new Vector2((scaledMidMenuWidth - midMenuWidth) / 2, 0);
	}
}
