/*
 * Plain serializable record of one in-app purchase offer, holding its ids, price as text, item
 * count, description, and purchase and product kinds.
 */
using System;

[Serializable]
public class IAPurchase
{
    public enum ProductType
    {
        Pearls,
        Hearts,
        Premmium
    }
    public enum PurchaseType
    {
        Consumable,
        Subscription
    }
    public int item_id;
    public string product_id;
    public string price;
    public int product_count;
    public string description;
    public PurchaseType purchase_type;
    public ProductType product_type;
}
