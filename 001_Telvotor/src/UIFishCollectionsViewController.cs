/*
 * Runs the fish collection screen as a lazily created singleton over UIFishCollectionsView and
 * UIGenusFilter. Each time the screen is shown, one cell per discovered species, ordered by level,
 * and one placeholder per undiscovered species are instantiated into the grid, and all are
 * destroyed when it hides. ScrollProducts pages through them, using the
 * discovered-then-placeholder order when unfiltered and matching species ids when a genus filter
 * is active. SetCounter follows the same filtered or unfiltered list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIFishCollectionsViewController : UIViewController {

    private const string prefabName = "UIFishCollectionsViewController";
    private static UIFishCollectionsViewController _instance;

    public UIFishCollectionsView view;
    public UIGenusFilter genusFilter;
    public UIFishesCollectiotnsCell cellPrefab;
    public GameObject toDiscoverPrefab;
    private List<UIFishesCollectiotnsCell> discoveredCells = new List<UIFishesCollectiotnsCell>();
    private List<GameObject> toDiscover = new List<GameObject>();
    
    private int page;
    private int maxPage;
    private int cellsOnScreenCount;
    public GameObject cellsMenu;
    private int howManyToDiscover;

    /// <summary>
    /// First access loads the prefab from Resources, instantiates it under the gameplay menus
    /// parent and links it to the scene's UIMaster; assigning null lets the next access create a
    /// new one.
    /// </summary>
    public static UIFishCollectionsViewController instance {
		get {
			if (_instance == null) {
				var prefab = Resources.Load<UIFishCollectionsViewController> (UIMasterGamePlay.uiPrefabsPath + prefabName);
				_instance = Instantiate (prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);
				_instance.master = FindObjectOfType<UIMaster> ();
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}

    private void Start()
    {
        view.SetUp(ref cellsOnScreenCount);
        // The first callback also returns to page 0 and recounts for the new list; the second only
        // restores the cells menu and the genus header.
        genusFilter.Initialize(()=> 
        {
            UIFishCollectionsViewController.instance.cellsMenu.SetActive(true);
            ScrollProducts(0);
            SetCounter();
            view.SetGenusInfo(genusFilter.currentGenusText.text, genusFilter.currentGenusImage.texture);
        },
        ()=>
        {
            UIFishCollectionsViewController.instance.cellsMenu.SetActive(true);
            view.SetGenusInfo(genusFilter.currentGenusText.text, genusFilter.currentGenusImage.texture);
        });
        view.SetGenusInfo(genusFilter.currentGenusText.text, genusFilter.currentGenusImage.texture);
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
    }

    public override void AlphaAnimationShow()
    {
        // GenerateFishesCells empties both lists first, so GenerateUndiscovered can index
        // toDiscover from 0.
        GenerateFishesCells();
        GenerateUndiscovered();
        howManyToDiscover = MasterData.game.animals.Length - Master.player.data.stats.discoveredSpeciesID.Count;
        SetCounter();
        base.AlphaAnimationShow();
        // Zero means Start has not run yet; with zero, ScrollProducts would compute last = -1 and
        // show no cell.
        if (cellsOnScreenCount == 0)
            view.SetUp(ref cellsOnScreenCount);
        ScrollProducts(0);
    }

    public void SetCounter()
    {
        int all, discovered = 0;
        if (genusFilter.filteredByGenus)
        {
            foreach (var item in genusFilter.genusFilteredList)
            {
                if (Master.player.data.stats.discoveredSpeciesID.Contains(item))
                    discovered++;
            }
            all = genusFilter.genusFilteredList.Count;
        }
        else
        {
            all = MasterData.game.animals.Length;
            discovered = Master.player.data.stats.discoveredSpeciesID.Count;
        }
        view.UpdateCounter(all, discovered);
    }

    public void DestroyObj()
    {
        foreach (var item in toDiscover)
        {
            Destroy(item.gameObject);
        }
        foreach (var item in discoveredCells)
        {
            Destroy(item.gameObject);
        }
        toDiscover.Clear();
        discoveredCells.Clear();
    }

    public override void AlphaAnimationHide()
    {
        DestroyObj();
        genusFilter.Exit();
        base.AlphaAnimationHide();
    }

    public void ShowGenusFilter()
    {
        genusFilter.Show();
        cellsMenu.SetActive(false);
    }

    public void GenerateFishesCells()
    {
        DestroyObj();
        // This is the player's own list, so the sort reorders the stored discovered IDs by
        // ascending level.
        List<int> discoveredSpeciesIDsSorted = Master.player.data.stats.discoveredSpeciesID;
        discoveredSpeciesIDsSorted.Sort(IdSortByLvl);
        float health_decay_sec = 60 / MasterData.game.appConfig.health_decay_minute;
        foreach (var speciesID in discoveredSpeciesIDsSorted)
        {
            // Instantiated under this object, then moved to the template's parent, where SetParent
            // places it after the earlier children, so the grid order matches the sorted order.
            var cell = Instantiate(cellPrefab.gameObject, transform, true).GetComponent<UIFishesCollectiotnsCell>();
            cell.gameObject.SetActive(true);
            cell.transform.SetParent(cellPrefab.transform.parent);
            var speciesDataRef = Master.data.gameData.animals[speciesID];
            // Species IDs index the animal arrays directly. Hearts per minute is 60 / heartTime
            // rounded, e.g. a heartTime of 7.5 s gives 8.
            cell.SetUp(speciesID, speciesDataRef.name, GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals[speciesID].shop.icon), speciesDataRef.game.happyDecay * health_decay_sec,
                Mathf.RoundToInt (60f/speciesDataRef.game.heartTime), speciesDataRef.game.heartMaxCount, Mathf.RoundToInt (speciesDataRef.game.breedTime), Mathf.RoundToInt (speciesDataRef.game.matureTime), speciesDataRef.level);
            discoveredCells.Add(cell);
        }
    }

    private void GenerateUndiscovered()
    {
        var howManyEmptyCellsNeeded = MasterData.game.animals.Length - Master.player.data.stats.discoveredSpeciesID.Count;
        for (int i = 0; i < howManyEmptyCellsNeeded; i++)
        {
            // Placeholders are appended after all discovered cells, which matches the i -
            // discoveredCells.Count mapping in ScrollProducts.
            toDiscover.Add(Instantiate(toDiscoverPrefab, transform, true));
            toDiscover[i].transform.SetParent(cellPrefab.transform.parent);
            toDiscover[i].gameObject.SetActive(true);
        }
    }

    public void ScrollProducts(int scrollWay)
    {
        // 0 resets to the first page; other values move relative to the current page. last is
        // clamped to the list end, e.g. 15 per screen, 40 species and page 2 give first 30 and
        // last 39.
        page = scrollWay == 0 ? 0 : page + scrollWay;
        int first = page * cellsOnScreenCount;
        int length = genusFilter.filteredByGenus ? genusFilter.genusFilteredList.Count : MasterData.game.animals.Length;
        int last = length < ((page + 1) * cellsOnScreenCount) ? length - 1 : ((page + 1) * cellsOnScreenCount - 1);

        // Hides every cell by walking all species, with indexes past the discovered cells mapped
        // onto placeholders.
        for (int i = 0; i < MasterData.game.animals.Length; i++)
        {
            if (i<discoveredCells.Count)
                discoveredCells[i].gameObject.SetActive(false);
            else
                toDiscover[i - discoveredCells.Count].SetActive(false);
        }

        int placeholder = 0;
        for (int i = first; i <= last; i++)
        {
            if (genusFilter.filteredByGenus)
            {
                // When filtered, each undiscovered species on the page takes the next free
                // placeholder.
                var index = discoveredCells.FindIndex(x => x.id == genusFilter.genusFilteredList[i]);
                if (index == -1)
                    toDiscover[placeholder++].SetActive(true);
                else
                    discoveredCells[index].gameObject.SetActive(true);
            }
            else
            {
                // Unfiltered, page positions run through the discovered cells first, then the
                // placeholders.
                if (i < discoveredCells.Count)
                    discoveredCells[i].gameObject.SetActive(true);
                else
                    toDiscover[i - discoveredCells.Count].SetActive(true);
            }
        }
        // The right button stays hidden once the list's last item is on this page, including an
        // empty filtered list, where last is -1.
        view.SetPageSkipButtons(page > 0, !(last + 1 == length));
    }

    /// <summary>
    /// Orders by ascending level for List.Sort.
    /// </summary>
    private static int IdSortByLvl(int id_1, int id_2)
    {
        return MasterData.game.animals[id_1].level.CompareTo(MasterData.game.animals[id_2].level);
    }
}
