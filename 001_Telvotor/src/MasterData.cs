/*
 * Holds the game's loaded data and file locations, and exposes static shortcuts into
 * Master.data.gameData. GetFilePath picks the storage root, creates the XML folder or loads the
 * saved asset versions, and the relative path constants are appended to that root. It also handles
 * the social sign-in that persists a key so later launches sign in again, and it builds a fresh
 * player profile from the app config's starting values.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class MasterData
{

    public AssetsVersionData assets;
    public bool gameCenterEnabled;
    public GameData gameData = new GameData();
    public static string gameDataFilePath = "/XML/AppData160.xml";
    public static GameData game {
		get { return Master.data.gameData; }
	}
    public static AppConfig appConfig {
		get { return Master.data.gameData.appConfig; }
	}
    public static GameDictionary dictionary {
		get { return Master.data.gameData.dictionary; }
	}

    /// <summary>
    /// Static and set by GetFilePath. It must be set before any of the relative paths below are
    /// combined with it.
    /// </summary>
    public static string filePath;
    public static string userDataFilePath = "/XML/UserData.xml";
    public static string assetsDataFilePath = "/XML/oldAssetsData.xml";
    public static string newAssetsDataFilePath = "/XML/newAssetsData.xml";

    /// <summary>
    /// Only signs in automatically if an earlier successful sign-in stored the key.
    /// </summary>
    public void InitGameCenter() {
		if(ZPlayerPrefs.HasKey("GameCenter")) {
			StartGameCenter();
		}
	}

	/// <summary>
	/// Authentication completes in a callback. The flag and the saved key are written only on
	/// success.
	/// </summary>
	public void StartGameCenter() {
		Social.localUser.Authenticate(delegate(bool success) {
			if(success) {
				gameCenterEnabled = true;
				ZPlayerPrefs.SetInt("GameCenter",1);
			}
		});
	}

	/// <summary>
	/// Editor runs read and write inside the project folder, and device builds use the persistent
	/// data folder. When the XML folder has just been created, asset data is not loaded and assets
	/// stays unset.
	/// </summary>
	public void GetFilePath() {
		if(Application.isEditor) {
			filePath = Application.dataPath;
		}
		else {
			filePath = Application.persistentDataPath;
		}
		if(!Directory.Exists(filePath + "/XML")) {
			Directory.CreateDirectory(filePath + "/XML");
			Debug.Log("There is no xml file - > reset!");
		}
		else if(File.Exists(filePath + assetsDataFilePath)) {
			assets = (XMLData.LoadFromFile(filePath + assetsDataFilePath,typeof(AssetsVersionData)) as AssetsVersionData);
		}
	}

	public void ClearBundlePrefabsMemmory() {
	}

	/// <summary>
	/// Loads a comma-separated name list from Resources and returns one entry chosen uniformly at
	/// random.
	/// </summary>
	public  static string randomName() {
		TextAsset names = Resources.Load ("Names/firstnames") as TextAsset;
		string[] possibleNames =names.text.Split (new char[1]{ ',' });
		// The integer overload of Range excludes its upper bound, so the index always falls inside
		// the array.
		int randomedNameId = UnityEngine.Random.Range(0, possibleNames.Length);
		return possibleNames[randomedNameId];
	}
	
	/// <summary>
	/// Returns true for as long as the key is absent from ZPlayerPrefs.
	/// </summary>
	public bool isFirstRun() {

		return !ZPlayerPrefs.HasKey("FirstRun2010");
	}

	/// <summary>
	/// Replaces the player's data with starting values. Each id in start_animals, a comma-separated
	/// list parsed with int.Parse, becomes a fish with a random name. All fish start fully happy at
	/// level 1 with full health.
	/// </summary>
	public void CreateNewUserWithDataValues() {
		Master.player.data = new UserData();
		Master.player.data.heartsCount = game.appConfig.start_vc_hearts;
		Master.player.data.pearlsCount = game.appConfig.start_vc_pearls;
		// Set 24 hours in the past, so the last reward counts as a full day old.
		Master.player.data.lastReward = DateTime.UtcNow.AddHours(-24);
		string[] animals = game.appConfig.start_animals.Split(',');
		for(int i = 0; i < animals.Length; i++) {
			Master.player.AddFishNEWUSER(randomName(),int.Parse(animals[i]),-1);
		}

		foreach(UserData.FishData fishData in Master.player.data.fishes)
		{
			fishData.happiness=1f;
		}
				
		Master.player.data.level = 1;
		Master.player.data.health.RestoreHealth();


	}

	/// <summary>
	/// GetFilePath runs on the instance already held in Master.data before this instance replaces
	/// it. Because filePath is static, the path is still set for the save that follows.
	/// </summary>
	public void Start()
	{
		Master.data.GetFilePath();
		Master.data=this;
		gameData.Save(filePath + "/chuj.xml", typeof(GameData));
	}

}
