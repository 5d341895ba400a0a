/*
 * Runs the shop: a paged grid of product cells, one per species, with genus and affordability
 * filters. After each show, Update starts WaitForDetails once. It refreshes quantities from the
 * server, builds the sorted species list the first time, and generates the cells if needed. Filter
 * builds productsAfterFilter from the cells in sorted order, and ScrollProducts shows only the
 * current page. Page size comes from view.SetUp in Start. Hiding destroys the cells and clears
 * generatedList, so the next show rebuilds them.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using TMPro;

public class UIShopController : UIViewController
{
	[HideInInspector]private const string prefabName = "UIShopViewController";

	private static UIShopController _instance;
	public static UIShopController instance
	{
		get
		{
			if(_instance == null)
			{
				var prefab = Resources.Load<UIShopController>(UIMasterGamePlay.uiPrefabsPath+prefabName);
				_instance = Instantiate(prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);
				_instance.master = FindObjectOfType<UIMaster>();
			}
			return _instance;
		}
		set{ _instance = value;}
	}

	[SerializeField] UIShopView view;
	public UIShopCell productCell;

	public UIShopCell[] productCells;

	[SerializeField] UIGenusFilter genusFilter;

	[HideInInspector] public bool filterOn = false;
	private bool productsSorted = false;
	private List<int> productsAfterFilter = new List<int>();
	private List<int> sortedProductList = new List<int>();

	private int cellsOnScreenCount;

	private UIWaitingBox waitingBox;

	/// <summary>
	/// Reset in AlphaAnimationShow and set in Update, so each show starts WaitForDetails once.
	/// </summary>
	private bool corutined = false;
	public bool generatedList = false;
	private int page = 0;

	public override void AlphaAnimationShow()
	{
		corutined = false;
		base.AlphaAnimationShow();
	}

	/// <summary>
	/// Removes the lock overlay from cells whose species level is at or below the player's, then
	/// refilters with the affordability filter off.
	/// </summary>
	public void RefreshShop()
	{
		foreach(var cell in productCells)
		{
			if(MasterData.game.animals[cell.id].level <= Player.Data.level)
			{
				cell.locked.SetActive(false);
			}
		}

		Filter(false);
	}

	private void GenerateProductsList(int group)
	{
		// Cells are clones of the productCell template placed under the template's parent. The
		// array order follows sortedProductList.
		productCells = new UIShopCell[sortedProductList.Count];

		for(int i = 0; i < sortedProductList.Count; i++)
		{
			UIShopCell cell = newProductCell();
			cell.SetUp(sortedProductList[i]);
			cell.rectTransform.SetParent(productCell.rectTransform.parent);
			productCells[i] = cell;

			if(MasterData.game.animals[sortedProductList[i]].game.test == 0 || Master.player.data.meta.developer_mode > 0)
			{
				cell.gameObject.SetActive(true);
			}
			else if(Master.player.data.meta.developer_mode >= 2)
			{
				cell.gameObject.SetActive(true);
			}
		}

		// Set before Filter so Filter goes on to page the new cells.
		generatedList = true;
		Filter(false);
	}

	public void ScrollProducts(int scrollWay)
	{
		// 0 resets to the first page; any other value is added to the page. For example, with 10
		// cells per page and 23 products, page 2 gives start 20 and end 22.
		page = scrollWay == 0 ? 0 : page + scrollWay;
		
		int start = page * cellsOnScreenCount;
		int productsCount = productsAfterFilter.Count;
		int end = productsCount < (page + 1) * cellsOnScreenCount ? productsCount - 1 : (page + 1) * cellsOnScreenCount - 1;
		
		// Hides every cell first, then shows only the current page's slice of productsAfterFilter.
		for(int i = 0; i < sortedProductList.Count; i++)
		{
			var index = GetCellIndexById(sortedProductList[i]);
			productCells[index].gameObject.SetActive(false);
		}

		for(var i = start; i <= end; i++)
		{
			var tempIndex = GetCellIndexById(productsAfterFilter[i]);
			productCells[tempIndex].gameObject.SetActive(true);
		}
		
		// The right arrow shows while products remain after end. With an empty list, end is -1 and
		// both sides are 0, so it stays hidden.
		view.SetPageSkipButtons(page > 0, end + 1 != productsCount);
	}

	/// <summary>
	/// A linear search over productCells. It throws a UnityException when no cell has the id.
	/// </summary>
	private int GetCellIndexById(int fishId)
	{
		for(var i = 0; i < productCells.Length; i++)
		{
			if(productCells[i].id == fishId)
			{
				return i;
			}
		}

		throw new UnityException(string.Format("fish id {0} not found in product cells", fishId));
	}

	/// <summary>
	/// Goes through the singleton's cells and skips destroyed or null entries. A genus filter, when
	/// active, drops cells outside the genus list. With filterOn, only affordable cells are kept.
	/// The result is sorted with ShopProductsCompare. Paging only runs once the cells exist.
	/// </summary>
	public void Filter(bool avilableFilter)
	{
		filterOn = avilableFilter;
		productsAfterFilter = new List<int>();

		List<int> genusList = genusFilter.filteredByGenus ? genusFilter.genusFilteredList : new List<int>();

		foreach(UIShopCell cell in UIShopController.instance.productCells)
		{
			if(cell == null)
				continue;
			
			if(genusFilter.filteredByGenus)
			{
				bool inList = (genusList.FindIndex(item => item == cell.id) != -1);
				if(!inList)
				{
					continue;
				}
			}

			if(filterOn)
			{
				// Affordable means at least the price in the species' currency and a level at or
				// below the player's.
				if((MasterData.game.animals[cell.id].shop.currency == GameMaster.GameCurrencies.hearts ? Player.Data.heartsCount : Player.Data.pearlsCount) >= cell.fishPrice && MasterData.game.animals[cell.id].level <= Player.Data.level)
				{
					productsAfterFilter.Add(cell.id);
				}
			}
			else 
			{
				productsAfterFilter.Add(cell.id);
			}
		}
		productsAfterFilter.Sort(ShopProductsCompare);

		view.SetFilter(filterOn);
		if(generatedList)
			ScrollProducts(0);
	}

	public void TurnFilter()
	{
		Filter(!filterOn);
	}

	IEnumerator WaitForDetails()
	{
		// The waiting box stays up until the quantity update and list building finish.
		waitingBox = UIWaitingBox.NewWithUIHideCancel(UIShopController.instance, true, "Loading...", UIWaitingBox.Icons.fish);
		yield return StartCoroutine(Master.server.UpdateFishesQuantify());
		
		if(!productsSorted)
		{
			// Lists species whose test value is 0, or every species when developer_mode is above
			// zero.
			foreach(var animal in MasterData.game.animals)
			{
				if(animal.game.test == 0 || Master.player.data.meta.developer_mode > 0)
				{
					sortedProductList.Add(animal.id);
				}
				else if(Master.player.data.meta.developer_mode >= 2)
				{
					sortedProductList.Add(animal.id);
				}
			}
			sortedProductList.Sort(ShopProductsCompare);
			// Only reached while productsSorted is false, so this sets it true and the list is
			// built once per controller.
			productsSorted = !productsSorted;
		}
	
		if(!generatedList) 
			GenerateProductsList(0);

		waitingBox.Complete();
	}

	private UIShopCell newProductCell()
	{
		return Instantiate(
			productCell.gameObject, 
			productCell.rectTransform.position, 
			Quaternion.identity).GetComponent<UIShopCell>();
	}

	private void Update()
	{
		// Starts the loading coroutine once and then blocks further starts until
		// AlphaAnimationShow resets the flag.
		if(corutined  == false)
		{
			StartCoroutine(WaitForDetails());
			corutined = true;
		}
	}

	public override void AlphaAnimationHide()
	{
		// Destroys the cloned cells; the array keeps their slots, which is why Filter checks for
		// null.
		foreach(UIShopCell cell in productCells)
		{
			if(cell != null)
			{
				Destroy(cell.gameObject);
			}
		}

		genusFilter.Exit();

		generatedList = false;
		base.AlphaAnimationHide();
	}

	/// <summary>
	/// Orders by species level ascending, then by price in hearts. A pearl price is multiplied by
	/// the rounded pearl_trade_hearts. For example, 5 pearls at a rate of 20 counts as 100 hearts
	/// and sorts after an 80-heart fish of the same level. Ids index MasterData.game.animals
	/// directly.
	/// </summary>
	private static int ShopProductsCompare (int id1, int id2)
	{
		if(MasterData.game.animals == null)
		{
			Debug.Log("None animals found!");
		}
		
		// Compare a with b to rank
		if(MasterData.game.animals[id1].level > MasterData.game.animals[id2].level)
		{
			return 1;
		}
		if(MasterData.game.animals[id1].level < MasterData.game.animals[id2].level)
		{
			return -1;
		}
		else
		{
			int heartsPrice1 = MasterData.game.animals[id1].shop.currency == GameMaster.GameCurrencies.hearts ? MasterData.game.animals[id1].shop.price : MasterData.game.animals[id1].shop.price * Mathf.RoundToInt(Master.data.gameData.appConfig.pearl_trade_hearts);
			int heartsPrice2 = MasterData.game.animals[id2].shop.currency == GameMaster.GameCurrencies.hearts ? MasterData.game.animals[id2].shop.price : MasterData.game.animals[id2].shop.price * Mathf.RoundToInt(Master.data.gameData.appConfig.pearl_trade_hearts);
			
			if(heartsPrice1 > heartsPrice2)
			{
				return 1;
			}
			if(heartsPrice1 < heartsPrice2)
			{
				return -1;
			}
		}
		return 0;
	}

	public void ShowGenusFilter()
	{
		genusFilter.Show();
		// Hides the shop menu while the genus picker is open. Both genusFilter callbacks set in
		// Start show it again.
		view.SetShopMenuActive(false);
	}

	public override void Start()
	{	
		canvasGroup = gameObject.GetComponent<CanvasGroup>();

		// SetUp writes the number of cells per page into cellsOnScreenCount through the ref
		// argument. ScrollProducts depends on that value.
		view.SetUp(ref cellsOnScreenCount);
		view.SetGenusInfo(genusFilter.currentGenusImage.texture, genusFilter.currentGenusText.text);

		ScrollProducts(0);

		// Both callbacks do the same thing: show the menu, reapply the current filter and refresh
		// the genus icon and name.
		genusFilter.Initialize(
			() => 
			{ 
				view.SetShopMenuActive(true);
				instance.Filter(filterOn);
				view.SetGenusInfo(genusFilter.currentGenusImage.texture, genusFilter.currentGenusText.text);
			},
			() =>
			{
				view.SetShopMenuActive(true);
				instance.Filter(filterOn);
				view.SetGenusInfo(genusFilter.currentGenusImage.texture, genusFilter.currentGenusText.text);
			});
	}

}
