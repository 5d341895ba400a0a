/*
 * Lays out the market screen. SetUp writes localized labels through GameDictionary, narrows the
 * middle menu to the screen's safe area, then sizes the products grid and passes back through its
 * ref argument how many product cells fit on one screen. The other public methods toggle the page
 * arrows, the empty-shop text and the shown/total counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEMarketView : MonoBehaviour
{
    public GridLayoutGroup productsGrid;
    public GameObject leftArrowSkip;
    public GameObject rightArrowSkip;
    public Text shopEmptyText;
    public Text availableInShopText;
    public Text mainMenuLabel;
    public Text backToReefLabel;
    public RectTransform midMenuTransform;
    public Text refreshButtonText;
    /// <summary>
    /// Threshold on the grid's width-to-height ratio: below it the grid is five columns by three
    /// rows, at or above it two rows.
    /// </summary>
    [Range(1f, 2f)]
    public float rectComparer;

    public void SetArrows(bool leftActive, bool rightActive)
    {
        leftArrowSkip.SetActive(leftActive);
        rightArrowSkip.SetActive(rightActive);
    }

    /// <summary>
    /// Shows how many products one screen can hold over the total, e.g. 15 cells and 40 products
    /// give "15/40", and 15 cells and 7 products give "7/7".
    /// </summary>
    public void RefreshOfferAmmount(int cellsOnScreen, int productsAmmount)
    {
        availableInShopText.text = (productsAmmount >= cellsOnScreen ? cellsOnScreen.ToString() : productsAmmount.ToString()) + "/" + productsAmmount.ToString();
    }

    public void SetEmpty(bool empty)
    {
        shopEmptyText.gameObject.SetActive(empty);
    }

    public void SetUp(ref int cellsOnScreenCount)
    {
        refreshButtonText.text = GameDictionary.GetText("market_refresh");
        shopEmptyText.text = GameDictionary.GetText("marketplace_empty");
        mainMenuLabel.text = GameDictionary.GetText("back_to_menu_label");
        backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");
        SetMidMenu();
        SetCellsGrid(ref cellsOnScreenCount);
    }

    private void SetCellsGrid(ref int cellsOnScreenCount)
    {
        var spacing = productsGrid.spacing;
        var gridRect = productsGrid.GetComponent<RectTransform>();
        var width = gridRect.rect.width;
        var height = gridRect.rect.height;
        var gridRatio = width / height;
        productsGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        if(gridRatio < rectComparer)
        {
            cellsOnScreenCount = 15;
            productsGrid.constraintCount = 5;
            var cellWidth = (width - 4 * spacing.x) / 5;
            // Three rows and their two gaps share the height, e.g. height 600 with spacing.y 20
            // gives cells 186.7 high.
            var cellHeight = (height - 2 * spacing.y) / 3;
            productsGrid.cellSize = new Vector2(cellWidth, cellHeight);
        }
        else
        {
            // Two rows each take half the height less one gap. If a five-column cell would be
            // wider than that height, six columns and 12 cells are used instead of five and 10,
            // e.g. width 1400, height 500 and spacing 20 give height 230 and a five-column width
            // of 264, so six columns 216.7 wide.
            var cellHeight = height / 2 - spacing.y;
            var cellWidth = ((width - 4 * spacing.x) / 5 > cellHeight ? (width - 5 * spacing.x) / 6 : (width - 4 * spacing.x) / 5);
            cellsOnScreenCount = (width - 4 * spacing.x) / 5 > cellHeight ? 12 : 10;
            productsGrid.constraintCount = (width - 4 * spacing.x) / 5 > cellHeight ? 6 : 5;
            productsGrid.cellSize = new Vector2(cellWidth, cellHeight);
        }
    }

    private void SetMidMenu()
    {
        var safeAreaRatio = Screen.safeArea.width / Screen.width;
        var midWidth = midMenuTransform.rect.width;
        var width = midWidth * safeAreaRatio;
        // sizeDelta.x gets half the width lost outside the safe area, a negative value, e.g. 800
        // wide at a 90% safe area gives -40; the pivot picks which edge stays in place.
        midMenuTransform.pivot = new Vector2((Screen.orientation == ScreenOrientation.LandscapeLeft ? 1f : 0f), 0.5f);
        midMenuTransform.sizeDelta = new Vector2((width - midWidth) / 2, 0f);
    }
}
