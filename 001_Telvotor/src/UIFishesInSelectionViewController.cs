using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of the player's fish along the bottom of the reef, one cell per fish in the order of
/// UIGamePlayOther.sortedFishWorldIdList; the followed fish's cell is highlighted.
/// </summary>
public class UIFishesInSelectionViewController : UIViewController
{
    public static UIFishesInSelectionViewController instance;

    public UIFishesInSelectionCell cellPrefab;
    public ScrollRect scrollRect;
    public UIAdultMenu.HappinessImage[] happinessImages;

    [HideInInspector]
    public bool isShown;
    [HideInInspector]
    public UIFishesInSelectionCell currentlyFollowed;

    private List<UIFishesInSelectionCell> cells = new List<UIFishesInSelectionCell>();

    public override void Start()
    {
        instance = this;
        base.Start();
        // The list starts closed; the list button opens it.
        gameObject.SetActive(isShown);
    }

    public void ToggleShow()
    {
        isShown = !isShown;
        UIGamePlayOther.instance.listImage.sprite = isShown ? UIGamePlayOther.instance.openedListSprite : UIGamePlayOther.instance.closedListSprite;

        if (isShown)
        {
            AnimatedShow(TweenTypes.bottomIN, 1f);
            if (GameMaster.gameplay.followedFish != null)
                ChangeFollowed(GameMaster.gameplay.followedFish.data.id, true);
        }
        else
        {
            AnimatedHide(TweenTypes.bottomOUT, 1f);
        }
    }

    public void ResetCells()
    {
        foreach (UIFishesInSelectionCell cell in cells)
        {
            Destroy(cell.gameObject);
        }
        cells.Clear();
        currentlyFollowed = null;

        foreach (UIGamePlayOther.SortingData sorting in UIGamePlayOther.sortedFishWorldIdList)
        {
            UIFishesInSelectionCell cell = Instantiate(cellPrefab, cellPrefab.transform.parent);
            Animals species = MasterData.game.animals[sorting.fishData.speciesID];
            cell.fishData = sorting.fishData;
            cell.fishNameText.text = sorting.fishData.name;
            cell.speciesNameText.text = species.name;
            cell.fishImage.texture = GameResources.UIResources.fishSpeciesIcon(species.shop.icon);
            // Puts the menus in step with the cell's starting state; its Update moves on to the
            // fish's real state.
            cell.ShowCell(UIFishesInSelectionCell.EvolutionState.breeding);
            cell.SetSprite(false);
            cell.gameObject.SetActive(true);
            cells.Add(cell);
        }

        if (GameMaster.gameplay != null && GameMaster.gameplay.followedFish != null)
            ChangeFollowed(GameMaster.gameplay.followedFish.data.id, false);
    }

    /// <summary>
    /// Highlights the cell of the fish with this id (-1 clears); with focus the list scrolls to it.
    /// </summary>
    public void ChangeFollowed(int fishId, bool focus)
    {
        currentlyFollowed = null;
        for (int i = 0; i < cells.Count; i++)
        {
            bool followed = cells[i].fishData.id == fishId;
            cells[i].SetSprite(followed);
            if (!followed)
                continue;

            currentlyFollowed = cells[i];
            if (focus && scrollRect != null)
                scrollRect.horizontalNormalizedPosition = cells.Count > 1 ? (float)i / (cells.Count - 1) : 0;
        }
    }

    /// <summary>
    /// Percent is happiness times 100. The first range holding it wins.
    /// </summary>
    public Sprite GetHappinessImage(float percent)
    {
        foreach (UIAdultMenu.HappinessImage happiness in happinessImages)
        {
            if (happiness.inRange(percent))
                return happiness.image;
        }
        return null;
    }
}
