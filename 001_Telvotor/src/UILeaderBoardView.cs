/*
 * Handles the layout and look of the leaderboard screen. It localizes labels and sizes the grid
 * cells to the container's aspect ratio. It reports how many cells fit, pads the middle menu for
 * the screen's safe area, and recolors the filter tabs and the rank toggle. The controller calls
 * SetUp with a ref count, which SetCellsGrid writes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderBoardView : MonoBehaviour
{
    public Color clicked, unClicked;


    public Sprite rankFilterOff, rankFilterOn;
    public Image rankImage;
    public Text myRankText, myRankLabel, globalText, countryText, localText;
    public Image globalImage, countryImage, localImage;
    public RectTransform bottomMenuTransform;
    public GridLayoutGroup gridLayoutGroup;

    public Text mainMenuLabel, backToReefLabel;
    public RectTransform midMenuRect;

    /// <summary>
    /// Width-to-height threshold: below it the grid uses the 5 by 3 layout, at or above it a
    /// two-row layout.
    /// </summary>
    [Range(1, 3)]
    public float rectComparer;

    /// <summary>
    /// Labels are localized first; then the grid is sized, which sets cellsOnScreen for the caller.
    /// </summary>
    public void SetUp(ref int cellsOnScreen)
    {
        mainMenuLabel.text = GameDictionary.GetText("back_to_menu_label");
        backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");
        myRankLabel.text = GameDictionary.GetText("leaderboard_rank");
        globalText.text = GameDictionary.GetText("leaderboard_global");
        countryText.text = GameDictionary.GetText("leaderboard_country");
        localText.text = GameDictionary.GetText("leaderboard_local");

        SetCellsGrid(ref cellsOnScreen);
        SetMidMenu();
    }

    /// <summary>
    /// The new tab is colored as clicked and the previous one as unclicked; unknown names,
    /// including null, match no case and change nothing.
    /// </summary>
    public void SetFilter(string newFilter, string prevFilter)
    {
        switch (newFilter)
        {
            case "Global": globalImage.color = clicked; break;
            case "Local": localImage.color = clicked; break;
            case "Country": countryImage.color = clicked; break;
        }
        switch (prevFilter)
        {
            case "Global": globalImage.color = unClicked; break;
            case "Local": localImage.color = unClicked; break;
            case "Country": countryImage.color = unClicked; break;
        }
    }

    public void ToggleRank(bool rankFilter)
    {
        rankImage.sprite = rankFilter ? rankFilterOn : rankFilterOff;
    }

    private void SetCellsGrid(ref int cellsOnScreen)
    {
        Vector2 space = gridLayoutGroup.spacing;

        RectTransform rectTransform = gridLayoutGroup.GetComponent<RectTransform>();

        float width = rectTransform.rect.width;
        float height = rectTransform.rect.height;

        float rectCoefficient = width / height;

        gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

        // Narrow layout: 5 columns by 3 rows, 15 cells. For example, with width 1000, height 600,
        // spacing 10 and a comparer of 2, the ratio 1.67 gives cells of 192 by about 193.3.
        if (rectCoefficient < rectComparer)
        {
            cellsOnScreen = 15;
            gridLayoutGroup.constraintCount = 5;

            float imageWidth = (width - space.x * 4) / 5;
            float imageHeight = (height - 2 * space.y) / 3;

            gridLayoutGroup.cellSize = new Vector2(imageWidth, imageHeight);
        }
        else
        {
            // Wide layout: two rows. If a five-column cell would be wider than the row height, six
            // columns and 12 cells are used, otherwise five and 10. For example, 1800 by 600 with
            // spacing 10 gives a height of 290; 352 exceeds that, so cells are about 291.7 wide.
            float cellHeight = height / 2 - space.y;
            float cellWidth = (width - space.x * 4) / 5 > cellHeight ? (width - space.x * 5) / 6 : (width - space.x * 4) / 5;
            
            cellsOnScreen = (width - space.x * 4) / 5 > cellHeight ? 12 : 10;
            gridLayoutGroup.constraintCount = (width - space.x * 4) / 5 > cellHeight ? 6 : 5;

            gridLayoutGroup.cellSize = new Vector2(cellWidth, cellHeight);
        }
    }

    private void SetMidMenu()
    {
        // The size delta is half the width lost to the safe area, so it is zero or negative. For
        // example, a width of 800 with ratio 0.9 gives -40. The pivot sits on the right for
        // LandscapeLeft and on the left otherwise.
        float safeAreaWidthRatio = Screen.safeArea.width / Screen.width;
        float midMenuWidth = midMenuRect.rect.width;
        float necessaryWidth = midMenuWidth * safeAreaWidthRatio;

        midMenuRect.pivot = new Vector2(Screen.orientation == ScreenOrientation.LandscapeLeft ? 1 : 0, 0.5f);
        midMenuRect.sizeDelta = new Vector2((necessaryWidth - midMenuWidth) / 2, 0);
    }

    public void SetMyRank(int rank)
    {
        myRankText.text = "#" + rank.ToString();
    }
}
