/*
 * Static access points to game assets. Sound clips are null until LoadMainResource fills them from
 * Resources/Sounds. UIResources loads built-in textures from Resources and icon textures from
 * downloaded files under MasterData.filePath, caching the latter by name. GamePlayResources loads
 * materials and prefabs, and AssetBundleRequester wraps a bundle request in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GameResources {
	public class SoundsResources {
		public static AudioClip levelUpSound;
		public static AudioClip fishLevelUpSound;
		public static AudioClip newBornSound;
		public static AudioClip screenshotSound;
		public static AudioClip shopDenySound;
        public static AudioClip spendHeartsSound;
        public static AudioClip spendPearlsSound;
        public static AudioClip addPearlsSound;
        public static AudioClip appNotificationSound;
        public static AudioClip goalAchievedSound;
        public static AudioClip buttonClickSound;
        public static AudioClip menuButtonClick;
        public static AudioClip backToReefClick;
        
        public static AudioClip heartsBeat;
        public static AudioClip heartsCollect;
        public static AudioClip heartsCollectFull;
        public static AudioClip cellClick;
        public static AudioClip spendMoney;
        public static AudioClip tapRippleClick;
        public static AudioClip click;
		public static AudioClip speedUpGrowth;
		public static AudioClip eat;

		/// <summary>
		/// Loads Resources/Sounds/&lt;name&gt;; as returns null when the asset is absent or not an
		/// AudioClip.
		/// </summary>
		public static AudioClip LoadClip (string name) {

			return Resources.Load ("Sounds/"+name) as AudioClip;
		}
	}

	public class UIResources {

		/// <summary>
		/// Shared by fishSpeciesIcon, dirtTexture, genusIcon and foodIcon, so the same name passed
		/// to two of them returns one cached texture.
		/// </summary>
		public static Dictionary<string, Texture2D> loadedTextures = new Dictionary<string, Texture2D> ();

		public static Texture2D GetFlagByName (string flagName) {
			// Returns null when Resources/UI/Flags holds no texture of that name.
			return Resources.Load ("UI/Flags/" + flagName) as Texture2D;
		}

		public static Texture2D GetInstruction (int id) {
			// An id of 3 loads UI/Instruction/3.
			return Resources.Load ("UI/Instruction/" + id.ToString()) as Texture2D;
		}

		public static Texture2D RewardIcon (string name) {

			Dev.Log (name);
			return Resources.Load ("UI/RewardIcons/" + name) as Texture2D;
		}

		/// <summary>
		/// Resolves to "UI/" + sceneName + "UI", so a scene named Shop loads UI/ShopUI.
		/// </summary>
		public static Object MasterPrefab (string sceneName) {

			return Resources.Load ("UI/" + sceneName + "UI");
		}


		/// <summary>
		/// Looks the name up in Master.data.assets, where -1 means unknown and gives null. A cached
		/// texture is returned first. Otherwise a ready asset is read from BundleAssets under
		/// MasterData.filePath into a new texture and cached. An asset still downloading gets the
		/// "loading" placeholder, which is not cached, so a later call tries again.
		/// </summary>
		public static Texture2D fishSpeciesIcon (string name) {
			Texture2D tex;
			int assetId = Master.data.assets.assetIDByName (name);

			if(assetId != -1){
				if (!loadedTextures.ContainsKey (name)) {
					if (Master.data.assets.assetsList [assetId].ready) {// Если загружено
						tex = new Texture2D (64, 64);

						string path = MasterData.filePath + "/BundleAssets/" + Master.data.assets.assetsList [assetId].path;
						if (File.Exists (path)) {
							// LoadImage replaces the 64x64 contents and size with the decoded
							// image; if the file is absent, the blank texture is still cached
							// under this name.
							tex.LoadImage (File.ReadAllBytes (path));
						}
						loadedTextures.Add (name, tex);
						return tex;
					} else {// Еще в загрузке
						return Resources.Load ("loading", typeof(Texture2D)) as Texture2D;
						
					}
				} else {
					return loadedTextures [name];
				}
			}
			else{ // Нету
				return null;

			}

		}


		/// <summary>
		/// Same lookup and caching as fishSpeciesIcon, but an asset that is not yet ready yields
		/// null instead of a placeholder.
		/// </summary>
		public static Texture2D dirtTexture (string name) {
			Texture2D tex;
			int assetId = Master.data.assets.assetIDByName (name);

			if(assetId != -1){
				if (!loadedTextures.ContainsKey (name)) {
					if (Master.data.assets.assetsList [assetId].ready) {// Если загружено
						tex = new Texture2D (64, 64);

						string path = MasterData.filePath + "/BundleAssets/" + Master.data.assets.assetsList [assetId].path;
						if (File.Exists (path)) {
							tex.LoadImage (File.ReadAllBytes (path));
						}
						loadedTextures.Add (name, tex);
						return tex;
					} else {// Еще в загрузке
						// Callers must handle null here even for a known asset.
						return null;

					}
				} else {
					return loadedTextures [name];
				}
			}
			else{ // Нету
				return null;

			}

		}


		public static Texture2D genusIcon (string name) {
			// The cache key and asset name both use the expanded form, so "reef" looks up
			// "genus_reef_icon".
			name = "genus_" + name + "_icon"; 
			Texture2D tex;
			int assetId = Master.data.assets.assetIDByName (name);

			if(assetId != -1){
				if (!loadedTextures.ContainsKey (name)) {
					if (Master.data.assets.assetsList [assetId].ready) {// Если загружено
						tex = new Texture2D (64, 64);

						string path = MasterData.filePath + "/BundleAssets/" + Master.data.assets.assetsList [assetId].path;
						if (File.Exists (path)) {
							tex.LoadImage (File.ReadAllBytes (path));
						}
						loadedTextures.Add (name, tex);
						return tex;
					} else {// Еще в загрузке
						return Resources.Load ("loading", typeof(Texture2D)) as Texture2D;

					}
				} else {
					return loadedTextures [name];
				}
			}
			else{ // Нету
				return null;

			}

		}


		/// <summary>
		/// Same flow as fishSpeciesIcon; an unknown name is also logged as an error.
		/// </summary>
		public static Texture2D foodIcon (string name) {
			Texture2D tex;
			int assetId = Master.data.assets.assetIDByName (name);

			if(assetId != -1){
				if (!loadedTextures.ContainsKey (name)) {
					if (Master.data.assets.assetsList [assetId].ready) {// Если загружено
						tex = new Texture2D (64, 64);

						string path = MasterData.filePath + "/BundleAssets/" + Master.data.assets.assetsList [assetId].path;
						if (File.Exists (path)) {
							tex.LoadImage (File.ReadAllBytes (path));
						}
						loadedTextures.Add (name, tex);
						return tex;
					} else {// Еще в загрузке
						return Resources.Load ("loading", typeof(Texture2D)) as Texture2D;

					}
				} else {
					return loadedTextures [name];
				}
			}
			else{ // Нету
				Dev.LogError ("No asset " + name, false);
				return null;
			}

		}


	}




	public class GamePlayResources {
		public static Material skinMaterial {
			get{ 
				// Loads from Resources on every access; the property keeps no reference.
				return Resources.Load ("Prefabs/FoggySkin") as Material;
			}
		}

		public static Object animalBundlePrefab (string name) {
			

			return null;
		}

		public static Object animalPrefab (string name) {
			return Resources.Load("Fishes/Prefabs/" + name);
		}

		public static Object otherPrefab (string name) {
			return Resources.Load ("Prefabs/" + name);
		}
	}

	public class AssetBundleRequester {
		public AssetBundleCreateRequest request;
		/// <summary>
		/// Yielding the request makes the coroutine wait until the bundle load finishes. request is
		/// set only after that, so callers read it once the coroutine has ended.
		/// </summary>
		public IEnumerator RequestBundle (AssetBundleCreateRequest requested) {
			yield return requested;
			request = requested;
		}
	} 



	/// <summary>
	/// Must run before any sound field is played; each clip whose file is missing stays null.
	/// </summary>
	public static void LoadMainResource () {
        SoundsResources.buttonClickSound = SoundsResources.LoadClip ("sfx-button-default");
        SoundsResources.menuButtonClick = SoundsResources.LoadClip("sfx-button-menu");
        SoundsResources.backToReefClick = SoundsResources.LoadClip("sfx-backtoreef");
        SoundsResources.heartsBeat = SoundsResources.LoadClip("sfx-hearts-full-beat");
        SoundsResources.heartsCollect = SoundsResources.LoadClip("sfx-hearts-collect");
        SoundsResources.heartsCollectFull = SoundsResources.LoadClip("sfx-hearts-full-collect");
        SoundsResources.cellClick = SoundsResources.LoadClip("sfx-cell-select");
        SoundsResources.tapRippleClick = SoundsResources.LoadClip("sfx-tap-ripple");
     
        SoundsResources.levelUpSound = SoundsResources.LoadClip ("sfx-user-levelup");
        SoundsResources.spendHeartsSound = SoundsResources.LoadClip("sfx-hearts-spend");
        SoundsResources.spendPearlsSound = SoundsResources.LoadClip("sfx-pearls-spend");
        SoundsResources.appNotificationSound = SoundsResources.LoadClip ("sfx-app-notification");
		SoundsResources.fishLevelUpSound = SoundsResources.LoadClip ("sfx-fish-levelup");
        SoundsResources.addPearlsSound = SoundsResources.LoadClip("sfx-pearls-add");
        SoundsResources.newBornSound = SoundsResources.LoadClip("sfx-newborn");
        SoundsResources.shopDenySound = SoundsResources.LoadClip("sfx-shop-deny");


        SoundsResources.levelUpSound = SoundsResources.LoadClip ("sfx-user-levelup");
		SoundsResources.click = SoundsResources.LoadClip ("click");
		SoundsResources.screenshotSound = SoundsResources.LoadClip ("sfx-screenshot");
		SoundsResources.speedUpGrowth = SoundsResources.LoadClip ("sfx-fish-speed");
		SoundsResources.goalAchievedSound = SoundsResources.LoadClip ("sfx-goalcomplete");
        SoundsResources.eat = SoundsResources.LoadClip("sfx-food-eat");

    }


	public static void SetUpBundle () {


	}
}
