/*
 * A genus picker that narrows a species list. Initialize labels the prefab cell as the all entry
 * (genus index -1, id 0), records genus names in sorted order and sizes the grid. Show then builds
 * cells with that prefab at slot 0 and one instance per genus in name order, so each cell id
 * equals its slot. Hide turns the selection into genusFilteredList and calls the callback, while
 * Exit resets to all and calls the exit action. Both destroy the instances and deactivate the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGenusFilter : MonoBehaviour
{ 
    // instantiate this for the prefab
    public UIGenusCell cellPrefab;

    /// <summary>
    /// Maps a genus name to its index in animalsGenuses. Add throws on a repeated name, so
    /// Initialize may run only once per component.
    /// </summary>
    SortedDictionary<string, int> sortedGenusList = new SortedDictionary<string, int>();

    [HideInInspector]
    public List<int> genusFilteredList = new List<int>();

    /// <summary>
    /// Reads -1 while no cells are built. The setter moves the orange circle from the old cell to
    /// the new one; when no cells exist, it only stores the value.
    /// </summary>
    public int currentlyClicked
    {
        get
        {
            if (cells == null)
                return -1;

            if (cells.Length == 0)
                return -1;


            return _currentlyClicked;
        }
        set
        {
            if (cells != null && cells.Length > 0)
            {
                if (_currentlyClicked != -1)
                    cells[_currentlyClicked].orangeCircle.SetActive(false);

                cells[value].orangeCircle.SetActive(true);
            }

            _currentlyClicked = value;
        }
    }

    int _currentlyClicked = 0;

    UIGenusCell[] cells;

    public GridLayoutGroup cellsGridGroup;
    public RectTransform genusListTransform;

    public bool filteredByGenus = false;

    System.Action callback;
    System.Action exitAction;

    public RawImage currentGenusImage;
    public Text currentGenusText;

    public Text backButtonText;


    public void Initialize(System.Action callback_action, System.Action exit_action)
    {   
        cellPrefab.genusName.text = GameDictionary.GetText("family_selected_all");
        backButtonText.text = GameDictionary.GetText("family_select_back_button");
        currentGenusText.text = GameDictionary.GetText("family_selected_all");

        cellPrefab.genusCount.text = MasterData.game.animals.Length.ToString();
        cellPrefab.genusIndex = -1;
        cellPrefab.cellId = 0;

        CellClick(cellPrefab);

        for(int i = 0; i< MasterData.game.animalsGenuses.Length; i++)
        {
            sortedGenusList.Add(MasterData.game.animalsGenuses[i], i);
        }

        callback = callback_action;
        exitAction = exit_action;

        // Makes square cells sized from the list width: a width of 600, three columns and spacing
        // of 10 give 190 by 190.
        cellsGridGroup.cellSize = (genusListTransform.rect.width / cellsGridGroup.constraintCount - cellsGridGroup.spacing.x) * Vector2.one;
    }

    UIGenusCell InstantiateCell()
    {
        return Instantiate<UIGenusCell>(cellPrefab, genusListTransform, true).GetComponent<UIGenusCell>();
    }


    void SetList()
    {
        
        // Cell 0 is the all entry, which leaves the filter null and off. Any other cell filters to
        // the species in its genus.
        if (currentlyClicked == 0)
        {
            genusFilteredList = null;
            filteredByGenus = false;
        }
        else
        {
            int genusIndex = cells[currentlyClicked].genusIndex;
            filteredByGenus = true;
            genusFilteredList = new List<int>(MasterData.game.speciesInGenus(MasterData.game.animalsGenuses[genusIndex]));
        }
    }

    public void Show()
    {
        cells = new UIGenusCell[MasterData.game.animalsGenuses.Length + 1];
        cells[0] = cellPrefab;

        int i = 1;

        foreach (int genus_index in sortedGenusList.Values)
        {
            cells[i] = InstantiateCell();

            cells[i].Initialize(genus_index, i);

            i++;
        }

        cells[currentlyClicked].orangeCircle.SetActive(true);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        SetList();

        ClearMenu();

        callback();
    }

    public void Exit()
    {
        // Set while cells still exist, so the setter moves the circle back to the all cell before
        // ClearMenu destroys the rest.
        currentlyClicked = 0;

        genusFilteredList = null;
        filteredByGenus = false;
        CellClick(cellPrefab);
        ClearMenu();

        exitAction();
    }
    
    void ClearMenu()
    {
        cellPrefab.orangeCircle.SetActive(false);

        if (cells != null)
        {
            // Starts at 1 because cells[0] is the prefab itself, which must survive for the next
            // Show.
            for (int i = 1; i < cells.Length; i++)
            {
                if (cells[i] != null)
                    Destroy(cells[i].gameObject);
            }

            cells = null;
        }

        gameObject.SetActive(false);
    }

    public void CellClick (UIGenusCell cell)
    {
        currentlyClicked = cell.cellId;

        currentGenusImage.texture = cell.genusImage.texture;
        // The header shows the name followed by a smaller, semi-transparent white species count in
        // parentheses.
        currentGenusText.text = cell.genusName.text + "<color=#ffffff88><size=11> (" + cell.genusCount.text + ")</size></color>";
    }
}
