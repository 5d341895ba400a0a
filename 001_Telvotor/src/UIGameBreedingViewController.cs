/*
 * Runs the popup where the player picks a breeding partner for a fish. ShowBreeding builds one
 * cell for each partner that is not pregnant, selects the first cell, and shows either the breed
 * box or the no-breedmates box. The chosen cell is held in currentlyClicked, whose setter moves
 * the checkbox between cells. BreedWithFish checks reef space and hearts, starts breeding and then
 * hides the popup. Hiding destroys the cells and returns to the fish details screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UIGameBreedingViewController : UIViewController {
    private const string prefabName = "UIGameBreedingVIewController";
    private static UIGameBreedingViewController _instance = null;
	public new static UIGameBreedingViewController instance
	{
		get
		{
			// On first access the prefab is loaded from Resources and parented under the gameplay
			// popups transform; the setter lets other code replace or reset the instance.
			if(_instance == null){
				var prefab = Resources.Load<UIGameBreedingViewController> (UIMasterGamePlay.uiPrefabsPath + prefabName);
				_instance = Instantiate (prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
                _instance.master = FindObjectOfType<UIMaster>();
			}
			return _instance;
		}
        set { _instance = value; }
    }

	[SerializeField] private RectTransform scrollViewport;
	[SerializeField] private UIGameBreedingCell cell;
	[SerializeField] private GameObject breedBox;
	[SerializeField] private GameObject noBreedmatesBox;

    private UIGameBreedingCell _currentlyClicked;
    public UIGameBreedingCell currentlyClicked
    {
        get
        {
            Dev.Log(_currentlyClicked);
            return _currentlyClicked;
        }
        set
        {
            // A null value only unchecks every cell; the stored selection stays as it was.
            if (value != null)
            {

                // The previous cell is unchecked before the new one is checked, so selecting
                // through this setter leaves one checked cell.
                if (_currentlyClicked != null)
                {
                    _currentlyClicked.CheckBox(false);
                }
                _currentlyClicked = value;
                value.CheckBox(true);
            }
            else
                ClearCheckBoxes();
        }
    }

    [HideInInspector] public GameFish fish;
    public Text nameText;
    public Text speciesText;
    public RawImage fishImage;
    public Text selectBreedmateText;
    public Text noBreedmatesText;
    public List<UIGameBreedingCell> cells = new List<UIGameBreedingCell>();

    public override void Start()
    {
        selectBreedmateText.text = GameDictionary.GetText("breeding_select_breedmates");
        noBreedmatesText.text = GameDictionary.GetText("breeding_no_breedmates");
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
    }

    public override void BackToReef()
    {
        if (loadedFromMemory)
            UIMasterGamePlay.instance.ScreenDestroy(this, false);
        else
            Hide();
        UIGamePlayViewController.instance.BackToGameplay();
    }

    public override void Show()
    {
        base.Show();
        UIMasterGamePlay.showingGame = false;
    }

	public override void Hide()
	{
        base.Hide();
        UIGameFishDetailsViewController.instance.Show();
        UIMasterGamePlay.showingGame = true;
        // ClearCells sets the list to null, so the cells exist again only after ShowBreeding
        // rebuilds them.
        ClearCells();
    }

	void GenerateAbout(){
		nameText.text = fish.data.name;
		speciesText.text = MasterData.game.animals[fish.data.speciesID].name;
		fishImage.texture = GameResources.UIResources.fishSpeciesIcon (MasterData.game.animals [fish.data.speciesID].shop.icon);
	}

	public void ShowBreeding(GameFish fish){
        canvasGroup.interactable = true;
        this.fish = fish;
		// Calling cells[0] is guarded by a count above zero, so the list holds at least one
		// breedable partner.
		if (GenerateBreedingList(fish.breedingPartners())>0)
		{
			breedBox.SetActive (true);
			noBreedmatesBox.SetActive (false);
            GenerateAbout();
            cells[0].Clicked();
        }
		else
		{
			breedBox.SetActive (false);
			noBreedmatesBox.SetActive (true);
		}
        Show();
    }

	public int GenerateBreedingList(GameFish.BreedPartner[] partners){
        int count = 0;
        // A new list is made here, but earlier cells are destroyed only by ClearCells.
        cells = new List<UIGameBreedingCell>();
        for (int i = 0; i < partners.Length; i++) {
            if (CheckIfCanBreed(partners[i].fishData)) {
                count++;
                // The cell id is the index in partners, not in cells: for partners [pregnant,
                // free], one cell is made with id 1.
                GenerateCell(i, partners[i]);
            }
        }
        return count;
    }

    bool CheckIfCanBreed (UserData.FishData fishData)
    {
        if (fishData.isPregnant)
            return false;
        else
            return true;
    }

	private void ClearCells(){
		for(int i = 0; i<cells.Count; i++)
		if(cells[i] != null)
        Destroy(cells[i].gameObject);
        cells = null;
    }

	private void GenerateCell(int cellId, GameFish.BreedPartner partner){
		// Each cell is a clone of the template cell, placed at the template's position.
		var newCell = Instantiate (cell.gameObject, cell.transform.position, Quaternion.identity).GetComponent<UIGameBreedingCell>();
		cells.Add (newCell);
		newCell.SetUp(cellId, cell.rectTransform, partner, partner.fishData);
    }

    bool CheckIfAffordable(int price)
    {
        bool canAffordBreed = Player.Data.heartsCount >= price;
        
        // Fish plus breedings in progress must stay below reef capacity: with capacity 10, 9 + 0
        // passes but 9 + 1 fails. A full reef returns false with no message.
        if (Player.Data.fishes.Count + Player.Data.breeding.Count < Player.Data.GetReefExpand(false).capacity)
        {
            if (canAffordBreed)
            {
                return true;
            }
            else
                UIMessageBox.instance.NotEnough(Master.game.currency[(int)GameMaster.GameCurrencies.hearts], price - Player.Data.heartsCount, delegate () { ClearCells(); gameObject.SetActive(false); UIGamePlayViewController.instance.GoToMenu(); UIMasterGamePlay.instance.LaunchAppPurchaseViewController(); }, null, null);
        }
        return false;
    }

	public void BreedWithFish(){
        if(CheckIfAffordable(currentlyClicked.breedingData.breedingData.price))
        {
            // Input stays blocked until ShowBreeding enables it again.
            canvasGroup.interactable = false;
            fish.StartBreedingFish(currentlyClicked.breedingData);
            // The particle is given the negated price as its amount, so spending 5 hearts shows
            // -5.
            UIMasterGamePlay.instance.particles.GenerateParticle(UIMasterGamePlay.instance.particles.heartsParticle, -currentlyClicked.breedingData.breedingData.price, instance.rectTransform.position);
            Hide();
            UIGameFishDetailsViewController.instance.ShowMenu();
        }
    }

    public void ClearCheckBoxes()
    {
        for (int i = 0; i<cells.Count; i++)
        {
            cells[i].CheckBox(false);
        }
    }
}
