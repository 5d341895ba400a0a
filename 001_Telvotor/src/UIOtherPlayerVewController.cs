/*
 * View used while looking at another player's reef. It shows that player's level, animated XP bar,
 * name and picture, all from Master.PlayerOnView(). Its buttons move to a random or next user
 * through Master, open message or add-friend web pages, step through followed fish and cycle
 * camera modes on GameMaster.gameplay.gameCamera. ExitView resets the camera, destroys the parent
 * object and turns snooping off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIOtherPlayerVewController : UIViewController
{

	public static UIOtherPlayerVewController instance;

	public Image cameraImage;
	public Text backToReefLabel;

	public Text xpText;
	public Text levelText;
	public Text usernameText;
	public RawImage profilePicture;

	public Image xpProgrssBar;


	public int currentCameraMode;

	public List<Sprite> cameraModePictures = new List<Sprite>();

	public override void Start()
	{
		instance = this;
		SetRect();
		backToReefLabel.text = GameDictionary.GetText("back_to_reef_label");
		// Every button in the fish details view is made non-interactable while another player's
		// reef is on view.
		foreach (Button button in UIGameFishDetailsViewController.instance.gameObject.GetComponentsInChildren<Button>())
		{

			button.interactable = false;
		}


		// If the camera starts in Follow mode, the first call leaves follow through
		// BackFromFollowCamera. Once the mode has changed, the second call takes the branch that
		// moves the camera to its initial position.
		BackCamera();
		BackCamera();
		RefreshUserInfo();
	}

	public void SetRect()
	{
		// With a safe height of 1000 out of 1080, ratio is about 0.926. A 600-wide rect gives
		// newWidth of about 555.6, so both sizeDelta axes become about -44.4.
		float ratio = Screen.safeArea.height / Screen.height;
		float currentWidth = rectTransform.rect.width;
		float newWidth = currentWidth * ratio;
		rectTransform.pivot = new Vector2((Screen.orientation == ScreenOrientation.LandscapeLeft) ? 1 : 0, 0.5f);
		rectTransform.sizeDelta = Vector2.one * (newWidth - currentWidth);
	}

	public void RandomUser()
	{


		Master.instance.SnoopRandomUser();
	}


	public void NextUser()
	{
		Master.instance.SnoopNextUser();
	}

	public void MessageUser()
	{



		UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.composeMessage, Master.PlayerOnView().data.user_name, true);
	}

	public void AddFriend()
	{
		Dev.Log("AddFriend");
		UIWikiDotViewController.ShowWebWithID(UIWikiDotViewController.Pages.addfriend, Master.PlayerOnView().data.user_id.ToString(), true);
	}


	public void ExitView()
	{
		BackCamera();
		// The parent is destroyed, so this view and everything under that parent go with it.
		Destroy(transform.parent.gameObject);
		Master.instance.TurnSnoopingOff();
	}

	public void BackCamera()
	{

		if (GameMaster.gameplay.gameCamera.actualMode == WorldCamera.Modes.Follow)
		{


			GameMaster.gameplay.gameCamera.BackFromFollowCamera();
			UIGameFishDetailsViewController.instance.HideMenu();
		}
		else
		{
			GameMaster.gameplay.gameCamera.MoveActualToInitPosition();
		}

		GameMaster.gameplay.followedFish = null;

	}
	public void FishFollowNumber(int number)
	{

		// The offset is relative to the current index: following index 4 with number -1 requests
		// index 3.
		GameMaster.gameplay.FollowFishWithIndex(GameMaster.gameplay.actualyFollowedID + number, true);

	}


	public void RefreshUserInfo()
	{
		float xp = Master.PlayerOnView().data.experience;

		int level = Master.PlayerOnView().data.level;
		// Level n reads levels[n-1] as the XP to reach the next level and levels[n-2] as where the
		// current level starts. Level 3 therefore spans levels[1].xp to levels[2].xp, and level 1
		// starts at 0.
		int nextLevelXP = MasterData.game.levels[level - 1].xp;
		int currentLevelXP = level == 1 ? 0 : MasterData.game.levels[level - 2].xp;
		StartCoroutine(AnimateXP(xp, currentLevelXP, nextLevelXP));
		xpText.text = xp.ToString("F0");
		levelText.text = level.ToString();
		usernameText.text = Master.PlayerOnView().data.user_name;
		profilePicture.texture = Master.PlayerOnView().data.profilePicture;

	}

	IEnumerator AnimateXP(float currentXP, int currentLevelXP, int nextLevelXP)
	{
		// This is the fraction of the current level completed: 150 XP between 100 and 300 gives
		// 0.25. Twenty-five steps of 0.04 s grow the fill to 96% of that, and the final line sets
		// the exact value.
		float percenAge = (currentXP - currentLevelXP) / (nextLevelXP - currentLevelXP);
		for (int i = 0; i < 25; i++)
		{
			xpProgrssBar.fillAmount = Mathf.Lerp(0, percenAge, (i * 4) / 100.0f);
			yield return new WaitForSeconds(0.04f);
		}
		xpProgrssBar.fillAmount = percenAge;
		yield return true;
	}



	public void CameraButton()
	{

		// The cycle is 0 → 1 → 3 → 0, and any other value stays as it is. Because
		// currentCameraMode indexes cameraModePictures, the list needs at least four sprites.
		if (currentCameraMode == 0)
		{
			currentCameraMode = 1;
		}
		else if (currentCameraMode == 1)
		{
			currentCameraMode = 3;
		}
		else if (currentCameraMode == 3)
		{
			currentCameraMode = 0;
		}


		cameraImage.sprite = cameraModePictures[currentCameraMode];


		switch (currentCameraMode)
		{

			case 0:

				GameMaster.gameplay.gameCamera.SetFreeMode();
				WorldCamera.gyroEnabled = false;
				break;
			case 1:
				GameMaster.gameplay.gameCamera.SetOrbitMode();

				break;
			case 2:
				GameMaster.gameplay.gameCamera.SetFreeMode();
				break;

			case 3:
				GameMaster.gameplay.gameCamera.SetFreeMode();
				// Mode 3 calibrates the gyro with 0 before enabling it, and mode 0 turns the gyro
				// off again.
				Master.input.CalibrateGyroRotation(0f);
				WorldCamera.gyroEnabled = true;
				break;
			case 4:
				GameMaster.gameplay.gameCamera.SetFreeMode();
				break;


		}

	}
}
