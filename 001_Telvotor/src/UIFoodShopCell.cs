/*
 * Fills one food shop entry with its image, its name, the quantity as x plus the number, and the
 * price after a sprite tag with digit grouping.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFoodShopCell : MonoBehaviour
{
    public Text foodNameText;
    public RawImage foodImage;
    public Text foodAmmountText;
    public TMPro.TextMeshProUGUI foodPriceText;

    public RectTransform rect;

    public void SetUp (string name, Texture2D image, int number, int amount)
    {
        foodImage.texture = image;
        foodNameText.text = name;
        foodAmmountText.text = "x" + number.ToString();

        foodPriceText.text = string.Format("<sprite=0> {0:n0}", amount);

    }
}
