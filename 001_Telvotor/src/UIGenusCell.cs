/*
 * Fills one tile of the genus filter. It activates the tile, stores its list position and genus
 * index, and shows the upper-cased genus name, the number of species in that genus, and its icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGenusCell : MonoBehaviour
{
    public Text genusName;
    public Text genusCount;
    public RawImage genusImage;
    public int genusIndex;
    public int cellId;
    public GameObject orangeCircle;

    public void Initialize(int genus_index, int id)
    {
        gameObject.SetActive(true);
        cellId = id;
        genusIndex = genus_index;
        genusName.text = MasterData.game.animalsGenuses[genus_index].ToUpper();
        genusCount.text = MasterData.game.speciesInGenus(MasterData.game.animalsGenuses[genus_index]).Length.ToString();
        genusImage.texture = GameResources.UIResources.genusIcon(MasterData.game.animalsGenuses[genus_index]);
    }

}
