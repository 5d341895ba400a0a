/*
 * Runs the settings menu: localized labels, sound, notification and ripple toggles, touch
 * sensitivity, and links to credits, review, contact and bug report. Each SettingsToggle pairs a
 * state with an off graphic and a callback. Button handlers flip Enabled, and the callbacks apply
 * the change and save it to ZPlayerPrefs. The push-alert toggle instead follows
 * NotificationsManager through the OnEnablee event. Show subscribes to that event and HideThisMenu
 * unsubscribes, so the two calls are meant to pair. The instance is loaded on demand under the
 * menus parent, like the other view controllers.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityStandardAssets.ImageEffects;

public class UISettingsViewCotroller : UIViewController
{
	[HideInInspector]private const string prefabName = "UISettingsViewCotroller";

	private static UISettingsViewCotroller _instance;
	public static UISettingsViewCotroller instance
	{
		get
		{
			if(_instance == null)
			{
				var prefab = Resources.Load<UISettingsViewCotroller>(UIMasterGamePlay.uiPrefabsPath+prefabName);
				_instance = Instantiate(prefab, UIMasterGamePlay.instance.menusLoadedParentTransform);
				_instance.master = FindObjectOfType<UIMaster>();
			}
			return _instance;
		}
		set{ _instance = value;}
	}

	/// <summary>
	/// Each call adds one more OnEnablee subscription, and HideThisMenu removes one. The slider is
	/// reset to the saved multiplier each time the menu opens.
	/// </summary>
	public override void Show ()
	{
		base.Show ();
		NotificationsManager.OnEnablee += NotificationsManager_OnEnable;
		touchSensitivitySlider.value = Master.device.touchSensivityMutipler;
	}

	/// <summary>
	/// pushAlerts is never passed to Initialize, so setting Enabled here only updates its graphic
	/// and runs no callback.
	/// </summary>
	void NotificationsManager_OnEnable ()
	{
		pushAlerts.Enabled = NotificationsManager.enabled;
		Debug.Log(NotificationsManager.enabled);
	}

	public override void AlphaAnimationShow ()
	{
		base.AlphaAnimationShow ();
		// After the show animation starts, asks the notification question if the manager flags
		// that it should.
		if(NotificationsManager.shouldASK)
		{
			NotificationsManager.ShowQuestion ();
		}	
	}

	public UnityEngine.GameObject debugMenu;
	public UnityEngine.GameObject debugButton;
	
	public SettingsToggle backGroundMusic;
	public SettingsToggle soundFx;
	public SettingsToggle pushAlerts;
	public SettingsToggle alertSounds;
	public SettingsToggle ripple;

	public Text musicLabel;
	public Text notificationsLabel;
	public Text button_text_social;
	public Text button_text_news;
	public Text button_text_game;
	public Text button_text_credits;
	public Text button_text_review;
	public Text button_text_contact;
	public Text button_text_report_bug;
	
	public Text touchSensitivityLabel;
	public Text mainMenuLabel;
	
	public Text backToReefLabel;

	public Slider touchSensitivitySlider;


	/// <summary>
	/// Holds one settings switch. The Enabled setter stores the value, sets the off graphic, then
	/// calls the callback. With negative true, the graphic is the inverse of the value: Enabled
	/// true hides offGraphic.
	/// </summary>
	[Serializable]
	public class SettingsToggle
	{
		public GameObject offGraphic;
		bool enabled;

		Action<bool> onClick;
		public Text buttonText;
		public bool negative;

		public bool Enabled
		{
			get { return enabled;}
			set
			{
				enabled = value;
				offGraphic.SetActive(negative ? !value : value);
					
				if(onClick != null) onClick(value);
			}
		}

		/// <summary>
		/// Sets the state and callback without calling the callback. The graphic is only set for
		/// non-negative toggles.
		/// </summary>
		public void Initialize(Action<bool> _onClick, bool _enabled, string name = "")
		{
			onClick = _onClick;
			enabled = _enabled;
			if(!negative)
			{
				offGraphic.SetActive(enabled);		
			}
		}
	}

	public override void Start()
	{
		// Assigns the instance before setting up the toggles, so lambdas that go through instance
		// resolve to this object.
		instance = this;
		InitializeToggles();
		Dev.Log("IS DEVELOPER"+ Master.player.data.meta.developer_mode);
		
		touchSensitivityLabel.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_touch_sensitivity_label);
		musicLabel.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_music_label);
		notificationsLabel.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_notification_label);
		button_text_social.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_social);
		button_text_news.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_news);
		button_text_game.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_game);
		button_text_credits.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_credits);
		button_text_review.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_review);
		button_text_contact.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_contact);
		button_text_report_bug.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_bug);

		backGroundMusic.buttonText.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_bg);
		soundFx.buttonText.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_fx);
		pushAlerts.buttonText.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_push_alert);
		alertSounds.buttonText.text = GameDictionary.GetText(I2.Loc.ScriptLocalization.settings_alert_sound);
		mainMenuLabel.text =  GameDictionary.GetText(I2.Loc.ScriptLocalization.back_to_menu_label);
		backToReefLabel.text =  GameDictionary.GetText(I2.Loc.ScriptLocalization.back_to_reef_label);

		// The debug button appears for any developer_mode above zero or when running in the
		// editor.
		if(Master.player.data.meta.developer_mode > 0 || Application.isEditor)
		{
			debugButton.SetActive(true);
		}
	}

	public void BackgroundMusic()
	{
		backGroundMusic.Enabled = !backGroundMusic.Enabled;
	}

	public void SoundFx()
	{
		soundFx.Enabled = !soundFx.Enabled;
	}
	
	public void PushAlerts()
	{
		// Flips the manager's flag and logs the new value. The toggle itself changes only through
		// NotificationsManager_OnEnable while subscribed.
		Dev.Log(NotificationsManager.enabled = !NotificationsManager.enabled);
	}

	public void AlertSounds()
	{
		alertSounds.Enabled = !alertSounds.Enabled;
	}	
	
	public void RippleEffect()
	{	
		ripple.Enabled = !ripple.Enabled;
	}
	
	public void Social()
	{
	}
	
	public void News()
	{	
	}
	
	public void Game()
	{
	}

	public void OnTouchSensitivitySroll(float value)
	{
		// Show writes this stored multiplier back into the slider.
		Master.device.touchSensivityMutipler = value;
	}
	
	public void Credits()
	{
		UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.credits, URLTyper.link);		
	}
	
	public void Review()
	{
		AdLauncher.instance.ShowAPPTutorial();
    }
	
	public void Contact()
	{
		// The subject carries the user name. The body carries the user name, the app version
		// prefixed with "a", and the user id.
		Master.device.ShowMailComposer
		("support@studio.example","Support Question: "+Master.player.data.user_name, "\n\nRegards, "+Master.player.data.user_name+"\nversion: a"+Application.version.ToString()+"\nid:"+Master.player.data.user_id);
	}

	public void ReportBug()
	{
		// Shows a cancellable waiting box on this menu before streaming debug data from the server
		// in a coroutine.
		UIWaitingBox.NewWithUIHideCancel(UISettingsViewCotroller.instance, true, "Loading...", UIWaitingBox.Icons.fish);
		StartCoroutine(Master.server.StreamDebug(false, true));
	}
	
	public void HideThisMenu()
	{
		// Plays a right-out tween at speed 1 and drops the notification subscription added in
		// Show.
		AnimatedHide(TweenTypes.rightOUT, 1f);
		NotificationsManager.OnEnablee -= NotificationsManager_OnEnable;
	}

	public void VRModeToggle(bool enabled)
	{
		GameMaster.gameplay.gameCamera.VrMode(enabled);
	}

	public void BloomEfectToggle(bool muted)
	{
	}

	public void FpsShowToggle(bool muted)
	{
	}

	public void BetaNotificationsToggle(bool enable)
	{
		Notifications.beta = enable;
		if(enable)
		{
			// Saves 1 when enabled and 0 when not, then rebuilds notifications so the change
			// applies.
			ZPlayerPrefs.SetInt("Notifications_Beta", 1);
		}
		else
		{
			ZPlayerPrefs.SetInt("Notifications_Beta", 0);
		}
		
		Master.notifications.ResetNotifications();
	
	}

	public void InitializeToggles()
	{
		// negative must be set before Enabled, so the setter uses the inverted graphic mapping.
		pushAlerts.negative = true;
		pushAlerts.Enabled = NotificationsManager.enabled;

		// Ripple always starts enabled whatever its previous state. Its callback switches the
		// ripple, fisheye and move effects on the game camera together.
		ripple.Initialize((x) => 
		{
			GameMaster.gameplay.gameCamera.camera.GetComponent<RippleEffect>().enabled = x; 
			GameMaster.gameplay.gameCamera.camera.GetComponent<Fisheye>().enabled = x; 
			GameMaster.gameplay.gameCamera.camera.GetComponent<MoveEffect>().enabled = x; 

		}, 
		true);

		alertSounds.Initialize
		((x) => 
		{
			// The toggle's state is the mute flag itself: enabled means muted.
			Notifications.mute = x; 
			
			if(x)
			{
				ZPlayerPrefs.SetInt("Notifications_Mute", 1);
			}
			else
			{
				ZPlayerPrefs.SetInt("Notifications_Mute", 0);
			}
			
			Master.notifications.ResetNotifications();
		}, Notifications.mute);

		// Saves 1 when enabled and reads 1 back as enabled. Audio gets the new state with a second
		// argument of true. The sound-effects toggle below follows the same pattern.
		backGroundMusic.Initialize((x) =>
		{	
			Audio.instance.BackgroundEnabled(x, true);
			if(x)
			{
				ZPlayerPrefs.SetInt("BackgroundAudio_Mute", 1);
			}
			else
			{
				ZPlayerPrefs.SetInt("BackgroundAudio_Mute", 0);
			}
		}, ZPlayerPrefs.GetInt("BackgroundAudio_Mute") == 1);

		soundFx.Initialize((x) =>
		{	
			Audio.instance.FxEnabled(x, true);
			if(x)
			{
				ZPlayerPrefs.SetInt("FxAudio_Mute", 1);
			}
			else
			{
				ZPlayerPrefs.SetInt("FxAudio_Mute", 0);
			}
		}, ZPlayerPrefs.GetInt("FxAudio_Mute") == 1);
	}
}
