/*
 * Fills one in-app purchase row from an IAPurchase and sends a click to the store controller's
 * BuyProduct with the stored product_id. Initialize and Refresh run the same steps.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UIAppPurchaseCell : MonoBehaviour 
{
	public bool isAdColony = false;
	public Text price;
	public TextMeshProUGUI pearls;
	public Text description;
	public RectTransform productIconRect;
	public Image productIcon;
	public int id;
	public string product_id;
	
	public void Initialize(IAPurchase about)
	{
		if(about == null)
		{
			isAdColony = true;
		}
		RectTransform xModal = gameObject.GetComponent<RectTransform>();	
		xModal.localScale = Vector3.one;
		this.price.text = "$"+about.price;
		// {0:n0} adds group separators, so 1500 appears as "1,500" under en-US. isAdColony adds a
		// "FREE +" prefix and is only set to true here, never cleared.
		this.pearls.text = isAdColony ? string.Format("FREE + <sprite=1> {0:n0}",about.product_count)  : string.Format("+<sprite=1>{0:n0}",about.product_count);
		description.text = about.description;
		id = about.item_id;
		product_id = about.product_id;
	}
	
	public void Refresh(IAPurchase about)
	{
		if(about == null)
		{
			isAdColony = true;
		}
		RectTransform xModal = gameObject.GetComponent<RectTransform>();	
		xModal.localScale = Vector3.one;
		this.price.text = "$"+about.price;
		this.pearls.text = isAdColony ? string.Format("FREE + <sprite=1> {0:n0}",about.product_count)  : string.Format("+<sprite=1>{0:n0}",about.product_count);
		description.text = about.description;
		id = about.item_id;
		product_id = about.product_id;
	}
	
	public void Clicked()
	{
		Audio.instance.PlayClip(GameResources.SoundsResources.addPearlsSound);
		UIAppPurchaseStoreController.instance.BuyProduct(product_id);
	}
}
