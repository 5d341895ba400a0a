/*
 * Shows a popup that offers a bundle of fish food for hearts. The popup is created from a prefab
 * on first access. On show, it checks reef health and how much food the fish already hold. It then
 * either builds one cell per product from the shop's feed overview, or shows a message box that
 * leads back to gameplay. BuyFood relies on the price and overview stored by GenerateCells, so a
 * successful show has to come before it. Hiding destroys the cells, so each show rebuilds them
 * from a fresh overview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIFoodShopViewController : UIViewController
{
    /// <summary>
    /// Appended to UIMasterGamePlay.uiPrefabsPath when the instance getter loads the prefab.
    /// </summary>
    private const string prefabName = "UIFishFoodShop";
    private static UIFoodShopViewController _instance;

    public Text headerText;
    public TextMeshProUGUI fullPriceText;

    public UIFoodShopCell foodCellPrefab;

    public RectTransform foodArrayRectTransform;

    /// <summary>
    /// Total bundle price, copied from overview.amount in GenerateCells; BuyFood compares it with
    /// the player's hearts and passes it to the not-enough dialog.
    /// </summary>
    int price;

    public GameShop.FeedOverview overview;

    /// <summary>
    /// Clones made by GenerateCells; ClearCells destroys every one and empties the list, so cells
    /// never pile up across showings.
    /// </summary>
    List<UIFoodShopCell> foodShopCells = new List<UIFoodShopCell>();

    public static UIFoodShopViewController instance
    {
        get
        {
            // On first access, or once the Unity object has been destroyed and compares equal to
            // null, the prefab is loaded, instantiated under the popups parent and given the
            // scene's UIMaster.
            if (_instance == null)
            {
                UIFoodShopViewController _prefab = Resources.Load<UIFoodShopViewController>(UIMasterGamePlay.uiPrefabsPath + UIFoodShopViewController.prefabName);
                _instance = Instantiate(_prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
                _instance.master = FindObjectOfType<UIMaster>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    private void Start()
    {
        this.canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        headerText.text = GameDictionary.GetText("feed_creatures_header");
    }

    public override void AlphaAnimationShow()
    {
        // The object is switched off before the checks; of the three outcomes, only the one that
        // calls base.AlphaAnimationShow goes on to show the popup.
        gameObject.SetActive(false);
        // A reef health of 1 or more counts as fully fed, and the shop is never offered then.
        bool fullyFed = Master.player.data.health.reefHealth >= 1;

        if (!fullyFed)
        {
            // Sums every entry of every fish's food_quantifies list into one total.
            int count = 0;

            foreach (var item in Master.player.data.fishes)
            {
                foreach (var quan in item.food_quantifies)
                {
                    count += quan;
                }
            }

            // Both conditions are needed: more than one minute since the last feed and fewer than
            // 2 food units held. For example, 90 seconds after a feed with a total of 1 opens the
            // shop, while a total of 2 shows the eating-now message.
            if ((DateTime.UtcNow - Master.player.data.lastFeed).TotalMinutes > 1 && count < 2)
            {
                GenerateCells();
                base.AlphaAnimationShow();
            }
            else
            {
                UIMessageBox.instance.Ok(new UIMessageBox.Details(GameDictionary.GetText("food_fish_eating_now"),null, default, default, string.Empty), () => UIGamePlayViewController.instance.BackToGameplay(), string.Empty);
            }
        }
        else
        {
            UIMessageBox.instance.Ok(new UIMessageBox.Details("All fish full.", null, default, default, string.Empty), () => UIGamePlayViewController.instance.BackToGameplay(), string.Empty);
        }
    }

    public override void AlphaAnimationHide()
    {
        ClearCells();
        base.AlphaAnimationHide();
    }

    public void GenerateCells()
    {
        // The template stays hidden; each clone is switched on by itself.
        foodCellPrefab.gameObject.SetActive(false);

        overview = GameMaster.shop.feedOverview();

        foreach (var product in overview.products)
        {
            Dev.Log(product.food.name + " " + product.quantify);

            // The clone is placed at the template's position, then moved under the template's
            // parent so it sits in the same container. Its local scale is reset because
            // reparenting keeps world scale.
            UIFoodShopCell cell = Instantiate(foodCellPrefab, foodCellPrefab.rect.position, Quaternion.identity).GetComponent<UIFoodShopCell>();
            cell.rect.SetParent(foodCellPrefab.rect.parent);
            cell.gameObject.SetActive(true);
            cell.rect.localScale = Vector3.one;

            cell.SetUp(
                product.food.name,
                product.food.icon,
                product.quantify,
                product.amount
                );

            foodShopCells.Add(cell);
        }

        price = overview.amount;

        // The sprite tag is followed by the price with group separators, e.g. 12500 becomes
        // "<sprite=0> 12,500" in a culture that uses commas.
        fullPriceText.text = string.Format("<sprite=0> {0:n0}", price);
    }

    public void ClearCells()
    {
        for (int i = 0; i < foodShopCells.Count; i++)
        {
            Destroy(foodShopCells[i].gameObject);
        }
        foodShopCells.Clear();
    }

    public void BuyFood()
    {
        // The overview is bought only when it is non-null. In both branches the popup hides, which
        // destroys the cells, before moving on.
        if (GameMaster.shop.AffordableInValute(price, Master.player.data.heartsCount))
        {
            if (overview != null)
            {
                GameMaster.shop.BuyFood(overview);
            }

            AlphaAnimationHide();

            UIGamePlayViewController.instance.BackToGameplay();
        }
        else
        {
            AlphaAnimationHide();

            // The first callback closes the shop controller and opens the in-app purchase screen;
            // the other two callbacks return to gameplay.
            UIMessageBox.instance.NotEnough(
                Master.game.currency[(int)GameMaster.GameCurrencies.hearts],
                price,
                () => { UIShopController.instance.AlphaAnimationHide(); UIMasterGamePlay.instance.LaunchAppPurchaseViewController(); },
                () => UIGamePlayViewController.instance.BackToGameplay(),
                () => UIGamePlayViewController.instance.BackToGameplay());
        }
    }

    public void Cancel()
    {
        // The popup hides before gameplay is restored, so its cells are destroyed first.
        AlphaAnimationHide();
        UIGamePlayViewController.instance.BackToGameplay();
    }
}
