/*
 * Shows a short banner during gameplay with a title, a description and an optional click callback,
 * then slides it in, holds it, slides it out and hides it. The instance property builds the popup
 * on first access from a prefab under the gameplay popups parent. ShowNotify fills the texts,
 * shows the panel and starts HideNotify by name, which lets OnClick stop that same coroutine by
 * name. The shown flag blocks a new notification until Hide clears it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIAppNotificationViewController : UIViewController
{
	private const string prefabName = "UIAppNotifyViewController";
	private static UIAppNotificationViewController _instance;
	public static UIAppNotificationViewController instance
	{
		get
		{
			if (_instance == null)
			{
				// The resource path is uiPrefabsPath plus prefabName, and master is set to the
				// first UIMaster found in the scene.
				UIAppNotificationViewController prefab = Resources.Load<UIAppNotificationViewController>(UIMasterGamePlay.uiPrefabsPath + prefabName);
				_instance = Instantiate<UIAppNotificationViewController>(prefab, UIMasterGamePlay.instance.popupsLoadedParentTransform);
				_instance.master = FindObjectOfType<UIMaster>();
			}
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	public Text title;
	public Text description;
	public System.Action onClick;

	public RectTransform panelRect;
	/// <summary>
	/// StopCoroutine by string only stops coroutines started with the string overload, so both
	/// calls must keep using this name.
	/// </summary>
	private const string notificationHideCoroutine = "HideNotify";

	/// <summary>
	/// Set in ShowNotify and cleared only in Hide, so ShowNotify calls made while a banner is up
	/// are dropped, not queued.
	/// </summary>
	private bool shown = false;

	public void ShowNotify(Details details,System.Action OnClick = null)
	{
		if (!UIMasterGamePlay.showingGame || shown)
		{
			return;
		}
		title.text = details.Title;
		description.text = details.Description;
		// This replaces any earlier callback; with null, a click only dismisses the banner.
		onClick = OnClick;
		Show();
		shown = true;

		StartCoroutine(notificationHideCoroutine);


		Audio.instance.PlayClip(GameResources.SoundsResources.appNotificationSound, false, false);
	}

	public enum ClickActionType
	{
		click,
	}

	public void OnClick(int id)
	{
		// Only id 0 maps to click and runs the callback; any other id skips the callback but still
		// dismisses the banner.
		ClickActionType type = (ClickActionType)id;
		switch (type)
		{
			case ClickActionType.click:

				if (onClick != null)
					onClick();

				break;
		}
		// The timed sequence is stopped first so its own Hide does not run during the tween out.
		StopCoroutine(notificationHideCoroutine);
		AnimatedHide(TweenTypes.topOUT, 1);
	}

	protected IEnumerator HideNotify()
	{
		float time_in_seconds = 0.5f;
		float timeDelta = 0.0f;
		// The panel slides over 0.2 s from y = Screen.height / 3 down to 0; on a 1920-high screen
		// that is 640 to 0.
		while (timeDelta < 0.2f)
		{
			float progress = timeDelta / 0.2f;
			panelRect.anchoredPosition = Vector2.Lerp(new Vector2(0, Screen.height / 3f), Vector2.zero, progress);
			timeDelta += Time.deltaTime;
			yield return null;
		}
		panelRect.anchoredPosition = Vector2.zero;
		timeDelta = 0.0f;

		while (timeDelta < time_in_seconds)
		{

			timeDelta += Time.deltaTime;

			// The 0.5 s hold ends early once the game view is no longer shown.
			if (!UIMasterGamePlay.showingGame)
				break;

			yield return null;
		}
		timeDelta = 0.0f;
		while (timeDelta < 0.2f)
		{
			float progress = timeDelta / 0.2f;
			panelRect.anchoredPosition = Vector2.Lerp(Vector2.zero, new Vector2(0, Screen.height / 3f), progress);
			timeDelta += Time.deltaTime;
			yield return null;
		}
		yield return true;

		//hide
		Hide();
		// Resets the panel so it is not left at the slid-out offset.
		panelRect.anchoredPosition = Vector2.zero;
	}

	public override void Hide()
	{
		base.Hide();
		shown = false;
	}

	public class Details
	{
		public string Title;
		public string Description;

		public Details(string title, string description)
		{

			Title = title;
			Description = description;

		}


	}


}
