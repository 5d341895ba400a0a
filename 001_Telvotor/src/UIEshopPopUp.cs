/*
 * Confirmation pop-up for buying another user's market listing. instance creates the prefab under
 * the pop-ups parent on first access and reuses it after that. PopUp fills the fish name, icon and
 * price from EshopDetails and stores the onYes callback. It also starts two coroutines that fill
 * in the seller's picture and details when the server answers. OnYesClick runs the callback, hides
 * the pop-up and returns to gameplay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UIEshopPopUp : UIViewController
{
	private const string prefabName = "UIEshopPopUp";
	private static UIEshopPopUp _instance;
	
	public RawImage fishIcon;
	public TextMeshProUGUI priceText;
	public Text fishName;
	public RawImage playerImage;
	public Text exp;
	
	public Text playerName;
	public Text playerLevel;
	public string locInfo;


	int userId;
	int adId;

	System.Action OnYes;
	
	public static UIEshopPopUp instance
	{
		get
		{
			if (_instance == null)
			{
				UIEshopPopUp prefab = Resources.Load<UIEshopPopUp>(UIMasterGamePlay.uiPrefabsPath +  prefabName);
				_instance = Object.Instantiate(prefab,UIMasterGamePlay.instance.popupsLoadedParentTransform);
				_instance.master = FindObjectOfType<UIMaster>();
			}
			return _instance;
		}
		set{ _instance = value;}
	}
	
	
	public void PopUp(EshopDetails details, System.Action onYes)
	{
		gameObject.SetActive(true);
		StartCoroutine(Master.server.GetAPIUserPictureByID(details.userId.ToString(),(texture)=> {
			playerImage.texture = texture;
		}));

		OnYes = onYes;
		// The price arrives as a string and is parsed to int for grouping, so "2500" becomes
		// "2,500". int.Parse throws on text that is not a number.
		priceText.text = string.Format("<sprite=0> {0:n0}",int.Parse(details.price));
		
		fishName.text =MasterData.game.animals[details.fishId].name;
		fishIcon.texture =GameResources.UIResources.fishSpeciesIcon(MasterData.game.animals [details.fishId].shop.icon);

		adId = details.adId;
		userId = details.userId;

		StartCoroutine(GetUserInfoById(userId));
		AlphaAnimationShow();
	}

	private IEnumerator GetUserInfoById(int user_id)
	{
		yield return StartCoroutine(Master.server.GetUserDetails(user_id, (data) => 
		{
			System.String keys = string.Empty;

			foreach (string key in data.Keys) 
			{
				keys += " " + key;
			}

			// The data must contain the keys xp, user_name, level, loc_code, loc_city and
			// loc_region. locInfo is built as "code - city region".
			exp.text = string.Format("{0:n0}", data["xp"]);

			playerName.text = data["user_name"].ToString();
			playerLevel.text = data["level"].ToString();
			locInfo  = data["loc_code"].ToString()+ " - " + data["loc_city"].ToString() + " " + data["loc_region"].ToString();
			
		}));
	}
	
	public void OnNoClick()
	{
		AlphaAnimationHide();
	}
	public void OnYesClick()
	{

		OnYes.Invoke();
		AlphaAnimationHide();
		UIGamePlayViewController.instance.BackToGameplay();
	}


	public override void AnimatedShow(TweenTypes tweenType, float speed = 1)
	{
		// Records the view's name as open before animating it in.
		UIMasterGamePlay.instance.viewControllersCurrentlyOn.Add(name);
		Animate(tweenType, speed,false);
		Show();

	}

	public class EshopDetails
	{
		public int fishId;
		public int userId;
		public string price;
		public int adId;

		public EshopDetails(int fishID,int userID, string Price, int adID)
		{

			fishId = fishID;
			userId = userID;
			this.price = Price;
			this.adId = adID;

		}

	}
}
