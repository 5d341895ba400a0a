/*
 * A breeding-partner row that stores the partner's id and breeding data and shows its name,
 * species, icon and price. Clicking it registers the row with the breeding controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameBreedingCell : UICell
{
    public RawImage icon;
    public Text caption;
    public Text species;
    public Text price;

    public int cellId;
    public GameObject checkBox;

    public GameFish.BreedPartner breedingData;

    public int partnerId;

    public void CheckBox(bool isActive)
    {
        checkBox.SetActive(isActive);

        // A checked row's button is made non-interactable, so that row cannot be picked again.
        gameObject.GetComponent<Button>().interactable = !isActive;
    }

    public void SetUp(int id, RectTransform rTransform, GameFish.BreedPartner bData, UserData.FishData partnerData)
    {
        partnerId = partnerData.id;
        gameObject.SetActive(true);

        // Placed beside the given template with the template's scale. Zeroing the x offsets puts
        // the row's left and right edges on its anchors.
        rectTransform.SetParent(rTransform.parent);

        rectTransform.localScale = rTransform.localScale;

        rectTransform.offsetMin = new Vector2(0, rectTransform.offsetMin.y);
        rectTransform.offsetMax = new Vector2(0, rectTransform.offsetMax.y);

        caption.text = partnerData.name;

        species.text = MasterData.game.animals[partnerData.speciesID].name;
        cellId = id;

        breedingData = bData;

        price.text = string.Format("{0:n0}", bData.breedingData.price);

        

        icon.texture = GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals[partnerData.speciesID].shop.icon);
    }

    public void Clicked()
    {
        UIGameBreedingViewController.instance.currentlyClicked = this;
    }
}
