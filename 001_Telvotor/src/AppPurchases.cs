using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app store through Unity IAP, with the game data's in-app products. A paid purchase credits
/// the product's pearls or hearts and is reported to the server; either way the store's waiting
/// box closes.
/// </summary>
public class AppPurchases : MonoBehaviour, IStoreListener
{
    private IStoreController controller;

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPurchase purchase in MasterData.game.inAppPurchases)
        {
            builder.AddProduct(purchase.product_id, purchase.purchase_type == IAPurchase.PurchaseType.Subscription ? ProductType.Subscription : ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Before the store has started, or for a product it does not sell, this fails at once.
    /// </summary>
    public void BuyProductID(string productId)
    {
        Product product = controller != null ? controller.products.WithID(productId) : null;
        if (product != null && product.availableToPurchase)
        {
            controller.InitiatePurchase(product);
        }
        else
        {
            Dev.Log("Purchase not started: " + productId);
            CloseWaitingBox();
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Dev.Log("In-app purchases unavailable: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Product product = args.purchasedProduct;
        IAPurchase purchase = Array.Find(MasterData.game.inAppPurchases, p => p.product_id == product.definition.id);

        if (purchase != null && purchase.product_type == IAPurchase.ProductType.Pearls)
            Master.player.data.pearlsCount += purchase.product_count;
        else if (purchase != null && purchase.product_type == IAPurchase.ProductType.Hearts)
            Master.player.data.heartsCount += purchase.product_count;

        StartCoroutine(Master.server.Purchased(product.definition.id, product.transactionID, product.receipt));
        CloseWaitingBox();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Dev.Log("Purchase failed: " + product.definition.id + " " + failureReason);
        CloseWaitingBox();
    }

    // The reference is cleared so the next purchase opens a new box.
    void CloseWaitingBox()
    {
        UIAppPurchaseStoreController store = UIAppPurchaseStoreController.instance;
        if (store.waitingBox != null)
        {
            store.waitingBox.Complete();
            store.waitingBox = null;
        }
    }
}
