/*
 * Runs the in-app purchase store screen, which is created on first use as a singleton from a
 * prefab under the gameplay UI parent. The screen fills a list of product cells from game data and
 * passes purchases on to the purchasing object. It also trades pearls for hearts and offers a
 * rewarded ad. LoadAppPurchase clears away the screen that is currently on, then
 * AlphaAnimationShow sets up the view, draws the cells and shows the animated character. Hide
 * undoes this and returns to gameplay. The cells list is the shared state: DrawCells adds only
 * products that have no cell yet, and Destroy empties the list so the next show rebuilds every
 * cell.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using static GameResources;
using System;
using UnityEngine.UI;

public class UIAppPurchaseStoreController : UIViewController
{
    /// <summary>
    /// The name must match the prefab asset under the UI prefabs path, and LoadAppPurchase adds
    /// "(Clone)" to it to find a live instance, so changing it affects both the load and that
    /// check.
    /// </summary>
    const string prefabName = "UIAppPurhaseController";
    static UIAppPurchaseStoreController _instance;

    public static UIAppPurchaseStoreController instance
    {
        get
        {
            // Unity's == null is also true after the object is destroyed, so reading instance
            // after Hide destroyed it instantiates a fresh copy and looks up master again. Reading
            // the property can therefore create the screen as a side effect.
            if (_instance == null)
            {
                UIAppPurchaseStoreController prefab = Resources.Load<UIAppPurchaseStoreController>(UIMasterGamePlay.uiPrefabsPath + prefabName);
                _instance = MonoBehaviour.Instantiate(prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);
                _instance.master = MonoBehaviour.FindObjectOfType<UIMaster>();
            }

            return _instance;
        }
        // Lets callers clear or replace the cached instance so that the next read builds a new
        // one.
        set { _instance = value; }
    }

    #region Variables
    /// <summary>
    /// Animated reefKing.
    /// </summary>
    [SerializeField]
    AnimatedReefking reefKing;
    /// <summary>
    /// The view.
    /// </summary>
    [SerializeField]
    UIAppPurchaseStoreView view;
    /// <summary>
    /// The purchasing.
    /// </summary>
    public AppPurchases purchasing;


    [SerializeField]
    private UIAppPurchaseCell cellPrefab;
    public RectTransform cellsListRect;
    public UIWaitingBox waitingBox;
    /// <summary>
    /// Holds at most one cell per product id; DrawCells adds to it and Destroy empties it.
    /// </summary>
    List<UIAppPurchaseCell> cells = new List<UIAppPurchaseCell>();

    #endregion

    #region PublicMethods
    /// <summary>
    /// Buies the product.
    /// </summary>
    /// <param name="product">Product.</param>
    public void BuyProduct(string product)
    {
        // The box is created only when none is held and is then kept in the field, so repeated
        // purchases reuse it; a destroyed box counts as null and is rebuilt.
        if (waitingBox == null)
        {
            waitingBox = UIWaitingBox.NewWaitingBox(GameDictionary.GetText("app_purchase_contacting_android"), UIWaitingBox.Icons.fish);
        }

        view.SetUp();
        purchasing.BuyProductID(product);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    public override void Start()
    {
        if (gameObject == null)
        {
            Debug.LogError("Game Object == null");
        }

        // master is assigned by the instance getter right after instantiation, before Unity calls
        // Start, so it is set by the time it is used here.
        master.animator.AddButtonAnimations(gameObject);
    }
    #endregion

    #region PublicMethods
    /// <summary>
    /// Loads the UI App buy (store).
    /// </summary>
    public void LoadAppPurchase()
    {
        // If the screen is already listed as on, nothing happens, so a second call does not hide
        // the current screen or replay the show animation.
        if (!UIMasterGamePlay.instance.viewControllersCurrentlyOn.Contains(prefabName + "(Clone)"))
        {
            if (UIMasterGamePlay.instance.uICurrentlyOn)
            {
                // The current screen is cleared in one of three ways: a running game returns to
                // the menu, a screen loaded from memory is destroyed, and any other screen is
                // faded out.
                if (UIMasterGamePlay.showingGame)
                {
                    UIGamePlayViewController.instance.GoToMenu();
                }
                else if (UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().loadedFromMemory)
                {
                    UIMasterGamePlay.instance.ScreenDestroy(UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>(), false);
                }
                else
                {
                    UIMasterGamePlay.instance.uICurrentlyOn.GetComponent<UIViewController>().AlphaAnimationHide();
                }
            }

            AlphaAnimationShow();
        }
    }

    public override void Hide()
    {
        base.Hide();
        reefKing.Hide();
        // Cells are destroyed on every hide so that the next show redraws them from the current
        // product data.
        Destroy();
        Audio.instance.PlayClip(GameResources.SoundsResources.backToReefClick);
        UIGamePlayViewController.instance.BackToGameplay();
    }
    /// <summary>
    /// Shows the view controller.
    /// </summary>
    public override void AlphaAnimationShow()
    {
        base.AlphaAnimationShow();
        view.SetUp();
        // DrawCells skips ids that already have a cell, so showing the screen again without a Hide
        // in between adds no duplicate cells.
        DrawCells();
        view.RefreshTutorialCell();
        reefKing.Show();
    }


    public void ExchangePearls()
    {
        // A trade costs one pearl, but the pearl is taken only inside confirm, which the sell
        // window receives as its confirm action. For example, pearl_trade_hearts of 2.6 rounds to
        // 3, so the window offers 3 hearts and confirm grants and reports 3.
        if (Master.player.data.pearlsCount >= 1)
        {
            Action confirm = () =>
            {
                Audio.instance.PlayClip(GameResources.SoundsResources.spendPearlsSound);
                Master.player.data.pearlsCount -= 1;
                UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, -1, instance.rectTransform.position);
                UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, Mathf.RoundToInt(Master.data.gameData.appConfig.pearl_trade_hearts), instance.rectTransform.position);
                int hearts = Mathf.RoundToInt(Master.data.gameData.appConfig.pearl_trade_hearts);
                GameMaster.gameplay.HeartsCount(hearts, 20);
                // The sink and source events record the same trade in analytics: one pearl leaving
                // and the rounded number of hearts coming in.
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "pearls", 1, "exchange", string.Empty);
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "hearts", hearts, "exchange", string.Empty);

            };
            UIMessageBox.instance.ShowSellWindow(1, Mathf.RoundToInt(Master.data.gameData.appConfig.pearl_trade_hearts), GameDictionary.GetText("message_box_trade_pearl"), confirm, null);
        }
        else
        {
            //Not enough pearls
            UIMessageBox.instance.NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.pearls], 1, () =>
            {
            }, null, null);
        }
    }

    public void DrawCells()
    {
        for (int i = 0; i < MasterData.game.inAppPurchases.Length; i++)
        {
            // An index of -1 means no cell has this item_id yet. If the data lists the same id
            // twice, the second lookup finds the cell made for the first, so only one cell is
            // made.
            var product = cells.FindIndex(obj => obj.id == MasterData.game.inAppPurchases[i].item_id);
            if (product == -1)
            {
                UIAppPurchaseCell uCell = Instantiate(cellPrefab, cellsListRect);
                uCell.Initialize(MasterData.game.inAppPurchases[i]);
                uCell.gameObject.SetActive(true);
                cells.Add(uCell);
            }
        }
    }

    /// <summary>
    /// Destroy(item.gameObject) resolves to Unity's Object.Destroy overload rather than to this
    /// method. The Clear afterwards leaves no stale references, so DrawCells treats every product
    /// as new.
    /// </summary>
    public void Destroy()
    {
        foreach (var item in cells)
        {
            Destroy(item.gameObject);
        }
        cells.Clear();
    }

    public void TutorialClicked()
    {
        // Any reward currency other than pearls is treated as hearts.
        GameMaster.GameCurrency c = (AdLauncher.actualReward.currency == GameMaster.GameCurrencies.pearls) ? Master.game.currency[(int)GameMaster.GameCurrencies.pearls] : Master.game.currency[(int)GameMaster.GameCurrencies.hearts];
        var rewards = new UIMessageBox.Details.CurrencyData[]
        {
            new UIMessageBox.Details.CurrencyData(AdLauncher.actualReward.amount, c),
        };

        // Runs only if the player accepts the message box shown at the end of the method; it plays
        // an ad from the store zone and passes along the current reward.
        Action yes = () =>
        {
            AdLauncher.ShowWaterfall(Master.data.gameData.appConfig.aob_store_zone_id,
                                     () =>
                                     {
                                         UIGamePlayViewController.instance.canvasGroup.interactable = true;
                                         UIGamePlayViewController.instance.canvasGroup.blocksRaycasts = true;
                                     },
                                     () =>
                                     {
                                         // The rewards array was built when the cell was clicked,
                                         // so the message shows the amount read at that moment,
                                         // while the particle count reads actualReward again.
                                         UIMessageBox.instance.CurrencyChange((c.currency == GameMaster.GameCurrencies.pearls) ? GameDictionary.GetText("adreward_pearls_earned_message") : GameDictionary.GetText("adreward_hearts_earned_message"), rewards, null, false);
                                         if (c.currency == GameMaster.GameCurrencies.pearls)
                                         {
                                             Audio.instance.PlayClip(GameResources.SoundsResources.addPearlsSound);
                                             UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.pearlsParticle, AdLauncher.actualReward.amount, UIGamePlayViewController.instance.rectTransform.position);
                                         }
                                         else
                                         {
                                             Audio.instance.PlayClip(GameResources.SoundsResources.heartsCollectFull);
                                             UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, AdLauncher.actualReward.amount, UIGamePlayViewController.instance.rectTransform.position);
                                         }
                                         // The tutorial cell is refreshed after the reward so that
                                         // it shows the state that follows the ad.
                                         view.RefreshTutorialCell();
                                     },
                                     () =>
                                     {
                                         // This callback turns off input and raycasts on the
                                         // gameplay view. Only the first callback, run however the
                                         // ad ends, turns them back on; the second shows the reward
                                         // of an ad watched to the end.
                                         UIGamePlayViewController.instance.canvasGroup.interactable = false;
                                         UIGamePlayViewController.instance.canvasGroup.blocksRaycasts = false;
                                     },
                                     AdLauncher.actualReward);
        };

        UIMessageBox.instance.CurrencyChange(GameDictionary.GetText("adreward_before_message"), rewards, yes, true);
    }

    /// <summary>
    /// Gives code outside the class a way to refresh the tutorial cell, since view is private.
    /// </summary>
    public void RefreshTutorialCell() {
        view.RefreshTutorialCell();
    }

    #endregion
}
