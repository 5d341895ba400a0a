/*
 * Shows a one-time tip popup for a named view. ShowTip looks up the tip text by view name, shows
 * it and records a "Tips" plus view-name key in ZPlayerPrefs. WillShowTip stays true until that
 * key exists. AnimatedShow shows or hides the reef king according to the flag that ShowTip sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITipsViewController : UIViewController
{
	[HideInInspector]private const string prefabName = "UITipsViewController";

	private static UITipsViewController _instance;
	public static UITipsViewController instance
	{
		get
		{
			if(_instance == null)
			{
				var prefab = Resources.Load<UITipsViewController>(UIMasterGamePlay.uiPrefabsPath+prefabName);
				_instance = Instantiate(prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
				_instance.master = FindObjectOfType<UIMaster>();
			}
			return _instance;
		}
		set{ _instance = value;}
	}

	public Text header;
	public AnimatedReefking reefKing;
	public bool reefKingVisiable = true;

	/// <summary>
	/// If no tip matches, nothing shows and no key is written, so WillShowTip keeps returning true
	/// for that view.
	/// </summary>
	public static void ShowTip(string viewName, bool showReefKing)
	{
		GameData.PageTip pageTip = Master.data.gameData.pagesTip.Find(x => x.viewcontroller == viewName);

		if(pageTip != null){
			instance.reefKingVisiable = showReefKing;
			instance.BringToFront();
			instance.AlphaAnimationShow();
			instance.header.text = pageTip.message;
			ZPlayerPrefs.SetInt("Tips" + viewName, 1);
		}
	}

	public static bool WillShowTip(string viewName)
	{
		return !ZPlayerPrefs.HasKey("Tips" + viewName);
	}

	public override void AnimatedShow(TweenTypes tweenType, float speed = 1)
	{
		// Registers the name in the open-views list before animating. Hide in other controllers
		// removes names from this list.
		UIMasterGamePlay.instance.viewControllersCurrentlyOn.Add(name);
		Animate(tweenType, speed);
		Show();

		if(reefKingVisiable){
			reefKing.Show ();
		}else{
			reefKing.gameObject.SetActive(false);
		}
	}

	public override void AlphaAnimationHide ()
	{
		// Hides the reef king before the popup's own fade-out.
		reefKing.Hide ();
		
		base.AlphaAnimationHide ();
	}
}
