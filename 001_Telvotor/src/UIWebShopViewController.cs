/*
 * Shows the web market page inside an embedded web view, built from the app config's web domain
 * and the player's id. When an item is chosen, the web view is hidden and the item's details are
 * requested from the server. ShowRemoteItemDetails then offers a purchase confirmation if the
 * player has enough hearts, or a notice if not, and closing either one brings the web view back.
 */
using UnityEngine;

public class UIWebShopViewController : UIViewController
{
    public static UIWebShopViewController instance;

    [SerializeField]
    public UniWebView uniWeb;
    [SerializeField]
    public GameObject loadingPanel;

    public override void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Enables the web view, then loads the market page for the player's id and shows it.
    /// </summary>
    public override void Show()
    {
        base.Show();

        uniWeb.enabled = true;
        
        uniWeb.url = Master.data.gameData.appConfig.domain_web + "market.php?userID=" + Master.player.data.user_id.ToString();
        uniWeb.Load();
        uniWeb.Show();
    }

    /// <summary>
    /// Clears the web view cache and hides it before the base hide.
    /// </summary>
    public override void Hide()
    {
        uniWeb.CleanCache();
        uniWeb.Hide();
        base.Hide();
    }

    public void BuyRemoteItem(string itemID)
    {
        uniWeb.Hide();
        Master.server.Market_GetItemDetails(itemID);
    }

    /// <summary>
    /// For a price of 30, a player with 30 or more hearts gets a yes/no box showing the details as
    /// JSON with a hearts cost; with 29 hearts, an OK box reports too few hearts.
    /// </summary>
    public void ShowRemoteItemDetails(JSONMarketRemoteItemDetails details)
    {
        System.Action no = () =>
        {
            uniWeb.Show();
        };

        if (Master.player.data.heartsCount >= details.price)
        {
            System.Action yes = () =>
            {
            };

            UIMessageBox.instance.YesOrNo(
                new UIMessageBox.Details(JsonUtility.ToJson(details),
                new UIMessageBox.Details.CurrencyData[] {
                    new UIMessageBox.Details.CurrencyData(details.price, Master.game.currency[(int)GameMaster.GameCurrencies.hearts]),
                }),
                yes, no);
        }
        else
        {
            System.Action Ok = () =>
            {
                uniWeb.Show();
            };

            UIMessageBox.instance.Ok(new UIMessageBox.Details("Sorry", null), Ok, "No Enough Hearts");
        }
    }
}
