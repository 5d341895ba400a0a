/*
 * Downloads the game XML and then the assets XML from the configured API domain, replacing the
 * local copies under MasterData.filePath. It raises OnXMLGameDataDownloaded once both files are
 * written. DownloadGameData is a coroutine, so it runs through StartCoroutine, and each failure is
 * reported through Master.LogError and ends the run. Start publishes the component as instance.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class XMLDownloader : MonoBehaviour {

	public delegate void XMLGameDataDownloaded ();
	public static event XMLGameDataDownloaded OnXMLGameDataDownloaded;

	/// <summary>
	/// Null until this component's Start has run.
	/// </summary>
	public static XMLDownloader instance;

	private string gameXMLHttp = "AppDataAndroid2.xml";
	private string assetsDataHttp = "Assets-android2.xml";


	void Start () {
		instance = this;
	}

	public IEnumerator DownloadGameData () {

		if (Master.server.isConnected ()) {
			

            // Whole seconds since DateTime's start, appended as ?t=, make the request URL differ
            // from second to second, so caches do not return an older file.
            string seconds = Math.Round (TimeSpan.FromTicks (DateTime.UtcNow.Ticks).TotalSeconds).ToString ();
			var www = new WWW (MasterData.game.appConfig.actual_domain_api + "XML/" + gameXMLHttp + "?t=" + seconds);
			print (www.url);
			// Waits until the request completes before its error is checked.
			yield return www;
			
			if (www.error != null) {
				
				Master.LogError ("We couldn't reach servers, please check your connection. Detail: " + www.error + www.text, true, new string[] {"Continue"}, "Error");
				
				
			} else if (www.bytes != null) {
				Dev.Log ("new gameData");

				if (File.Exists (MasterData.filePath + MasterData.gameDataFilePath)) {
					File.Delete (MasterData.filePath + MasterData.gameDataFilePath);
				}
				 
				// The game data file is already replaced here, so a later assets failure leaves
				// the new game data beside whatever assets file was there before.
				File.WriteAllBytes (MasterData.filePath + MasterData.gameDataFilePath, www.bytes);

				// Load assets data
				var assetsWww = new WWW (MasterData.game.appConfig.actual_domain_api+"XML/" + assetsDataHttp + "?t=" + seconds);
				yield return assetsWww;
				// On an error nothing is written and the download event does not fire.
				if (assetsWww.error != null) {
					Master.LogError ("[2]WARNING2 " + assetsWww.error, true, new string[] {"Continue"}, "Error");
				} else if (assetsWww.bytes != null) {

					if (File.Exists (MasterData.filePath + MasterData.newAssetsDataFilePath)) {
						File.Delete (MasterData.filePath + MasterData.newAssetsDataFilePath);
					}

					File.WriteAllBytes (MasterData.filePath + MasterData.newAssetsDataFilePath, assetsWww.bytes);

					// If gameData has been updated
					if (OnXMLGameDataDownloaded != null) {
						OnXMLGameDataDownloaded ();
					}

				} else {
					Master.LogError ("Assetdata download error", false, null, "Error");
					Master.LogError ("We have trouble with Assets Servers. Please try again later.", true, new string[] {"HELP", "Try Again"}, "Error");
				}
				

			}
			else { // No game data received. Data cannot be loaded!

				Master.LogError ("We have trouble with GameData Servers. Please try again later.", true, new string[] {"HELP", "Try Again"}, "Error");

			}

		} else { // No connection
			Master.LogError ("NOT REACHABLE NETWORK BY SDK!!!!", false, null, "Error");
			Master.LogError ("Your device seems to be offline. Please check connection!", true, new string[] {"HELP", "Try Again"}, "Error");


		}
	}
}
