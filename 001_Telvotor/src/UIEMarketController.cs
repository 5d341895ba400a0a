using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player market: other players' fish on sale, listed from the server a page at a time and
/// bought through UIEshopPopUp and Server.Market_BuyItem.
/// </summary>
public class UIEMarketController : UIViewController
{
    public static UIEMarketController instance;

    [SerializeField] UIEMarketView view;
    public UIEShopCell cellPrefab;

    private List<UIEShopCell> cells = new List<UIEShopCell>();
    private int cellsOnScreenCount;
    private int page;

    void Awake()
    {
        instance = this;
    }

    // The market is part of the game's UI and waits hidden until a shortcut or the menu opens it.
    public override void Start()
    {
        base.Start();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The list is asked for again on every opening, so sold items drop out.
    /// </summary>
    public override void AlphaAnimationShow()
    {
        base.AlphaAnimationShow();
        view.SetUp(ref cellsOnScreenCount);
        Refresh();
    }

    public void Refresh()
    {
        StartCoroutine(Master.server.Market_GetItems(text =>
        {
            // A failed request gives "", which is shown as an empty market.
            ProductsStream stream = text.StartsWith("{") ? JsonUtility.FromJson<ProductsStream>(text) : null;
            ProductsStream.Product[] products = stream != null && stream.products != null ? stream.products : new ProductsStream.Product[0];

            ClearCells();
            foreach (ProductsStream.Product product in products)
            {
                UIEShopCell cell = Instantiate(cellPrefab, cellPrefab.transform.parent);
                cell.SetUp(product.id, product.user_id, product.price, product.species_id);
                cells.Add(cell);
            }

            view.SetEmpty(products.Length == 0);
            view.RefreshOfferAmmount(cellsOnScreenCount, products.Length);
            ScrollProducts(0);
        }));
    }

    /// <summary>
    /// 0 goes to the first page, any other value moves by that many pages within the list.
    /// </summary>
    public void ScrollProducts(int scrollWay)
    {
        int perPage = Mathf.Max(1, cellsOnScreenCount);
        int lastPage = Mathf.Max(0, (cells.Count - 1) / perPage);
        page = scrollWay == 0 ? 0 : Mathf.Clamp(page + scrollWay, 0, lastPage);

        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].gameObject.SetActive(i / perPage == page);
        }
        view.SetArrows(page > 0, page < lastPage);
    }

    public void ShowRemoteItemDetails(ProductsStream.Product product)
    {
        UIEshopPopUp.instance.PopUp(new UIEshopPopUp.EshopDetails(product.species_id, product.user_id, product.price.ToString(), product.id), () =>
        {
            Master.server.Market_BuyItem(product);
        });
    }

    public void Dealloc()
    {
        StopAllCoroutines();
        ClearCells();
    }

    void ClearCells()
    {
        foreach (UIEShopCell cell in cells)
        {
            Destroy(cell.gameObject);
        }
        cells.Clear();
    }
}
