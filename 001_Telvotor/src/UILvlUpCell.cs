/*
 * Activates the cell and shows one fish's name and texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILvlUpCell : MonoBehaviour
{
    public RawImage fishIcon;
    public Text fishNameText;

    public void SetUp(string fishName, Texture2D fishImage)
    {
        gameObject.SetActive(true);

        fishIcon.texture = fishImage;
        fishNameText.text = fishName;
    }


}
