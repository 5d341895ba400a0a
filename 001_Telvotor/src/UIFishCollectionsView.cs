/*
 * Lays out the fish collection screen. SetUp writes localized labels, narrows the middle menu to
 * the safe area and sizes the cells grid, returning the cells-per-screen count through its ref
 * argument. The other methods show the current genus name and icon, toggle the page buttons and
 * write the discovered percentage and ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFishCollectionsView : MonoBehaviour
{
    public GridLayoutGroup cellsGrid;
    public GameObject leftButton;
    public GameObject rightButton;
    public Text percentage;
    public Text ratio;
    public RawImage currentGenusImage;
    public Text currentGenusText;
    public Text genusFamilySelectText;
    public Text mainMenuLabel;
    public Text backToReefLabel;
    public RectTransform midMenuRect;
    /// <summary>
    /// Width-to-height ratio below which the grid uses 5 by 3 cells instead of two rows.
    /// </summary>
    [Range(1f, 2f)]
    public float rectComparer;
    
    public void SetPageSkipButtons(bool leftActive, bool rightActive)
    {
        leftButton.SetActive(leftActive);
        rightButton.SetActive(rightActive);
    }

    public void UpdateCounter(int all, int discovered)
    {
        // discovered * 100 / all is integer division, so the value is truncated before RoundToInt:
        // 2 of 3 gives "66%". With no species at all the text reads "100%".
        percentage.text = all > 0 ? (Mathf.RoundToInt(discovered * 100 / all) + "%") : "100%";
        ratio.text = discovered + "/" + all;
    }

    public void SetUp(ref int cellsOnScreenCount)
    {
        genusFamilySelectText.text = GameDictionary.GetText("family_select_open_button");
        mainMenuLabel.text = GameDictionary.GetText("back_to_menu_label");
        backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");
        SetMidMenu();
        SetCellsGrid(ref cellsOnScreenCount);
    }

    public void SetGenusInfo(string genusName, Texture genusIcon)
    {
        currentGenusText.text = genusName;
        currentGenusImage.texture = genusIcon;
    }

    private void SetCellsGrid(ref int cellsOnScreenCount)
    {
        var spacing = cellsGrid.spacing;
        var gridRect = cellsGrid.GetComponent<RectTransform>();
        var width = gridRect.rect.width;
        var height = gridRect.rect.height;
        var gridRatio = width / height;
        cellsGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        // Narrow grids get 15 cells in three rows; wide ones get two rows of 6 (12 cells) when a
        // five-column cell would be wider than the row height, else 5 (10 cells).
        if (gridRatio < rectComparer)
        {
            cellsOnScreenCount = 15;
            cellsGrid.constraintCount = 5;
            var cellWidth = (width - 4 * spacing.x) / 5;
            var cellHeight = (height - 2 * spacing.y) / 3;
            cellsGrid.cellSize = new Vector2(cellWidth, cellHeight);
        }
        else
        {
            var cellHeight = height / 2 - spacing.y;
            var cellWidth = ((width - 4 * spacing.x) / 5 > cellHeight ? (width - 5 * spacing.x) / 6 : (width - 4 * spacing.x) / 5);
            cellsOnScreenCount = (width - 4 * spacing.x) / 5 > cellHeight ? 12 : 10;
            cellsGrid.constraintCount = (width - 4 * spacing.x) / 5 > cellHeight ? 6 : 5;
            cellsGrid.cellSize = new Vector2(cellWidth, cellHeight);
        }
    }

    private void SetMidMenu()
    {
        var safeAreaRatio = Screen.safeArea.width / Screen.width;
        var midWidth = midMenuRect.rect.width;
        var width = midWidth * safeAreaRatio;
        // The pivot sits on the right edge in LandscapeLeft and on the left otherwise, which fixes
        // the side that stays put when sizeDelta.x is set to half the width lost to the safe area.
        midMenuRect.pivot = new Vector2((Screen.orientation == ScreenOrientation.LandscapeLeft ? 1f : 0f), 0.5f);
        midMenuRect.sizeDelta = new Vector2((width - midWidth) / 2, 0f);
    }
}
