/*
 * Routes diagnostic messages. In the editor or with devMode set, Log tags a message with an
 * uppercased source file name and prints it only if that file's show flag, saved as JSON in
 * PlayerPrefs under "dev", is on. Otherwise it hands the text to LogCallbackReceived subscribers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Dev {

		public static bool devMode = false;

		[Serializable]
		public class ShowOption {
			public string name;
			public bool show;
			public ShowOption(string name, bool show) {
				this.name = name;
				this.show = show;
			}
		}
	
		[Serializable]
		public class Data {
			public List<ShowOption> keys = new List<ShowOption>();
		}

		public static Data data = null;
		
		public delegate void LogCallback(string log);
	
		public delegate void ErrorCallback(string log);
		
		public static event LogCallback LogCallbackReceived;
	
		public static event ErrorCallback ErrorCallbackReceived;

		public static void Save() {
			if(data != null) PlayerPrefs.SetString("dev", JsonUtility.ToJson(data));
		}

		public static void Log(object log) {
			if(Application.isEditor || devMode) {
				if(data == null) {
					// Loaded lazily on first log; a null result falls back to an empty list.
					data = JsonUtility.FromJson(PlayerPrefs.GetString("dev"), typeof(Data)) as Data;
					if(data == null) data = new Data();
				}

				string[] stackLines = StackTraceUtility.ExtractStackTrace().Split(new string[] {"\n"}, StringSplitOptions.None);
				// For a frame like "(at Assets/Scripts/Player.cs:12)", splitting on '/' and ':'
				// leaves "Player.cs" second-to-last, giving "PLAYER.CS".
				string[] frameParts = stackLines[stackLines.Length-2].Split(new char[] {'/', ':'});
				string filename = frameParts[frameParts.Length-2];
				filename = filename.ToUpper();

				int index = data.keys.FindIndex(x => x.name == filename);
				if(index == -1) {
					Debug.Log(data.keys.Count);
					// A newly seen file defaults to shown and is persisted at once.
					data.keys.Add(new ShowOption(filename, true));
					Save();
					index = data.keys.Count-1;
				}

				if(data.keys[index].show) Debug.Log("<b>[" + filename + "]</b> " + log);
			}
			else {
				if(LogCallbackReceived != null) LogCallbackReceived(log.ToString());
			}
		}
	
		public static void LogError(object log, bool showToUser = false) {
			if(Application.isEditor || devMode) {
				Debug.LogError(log);
			}
			
			// Subscribers are notified in every mode, not just outside dev contexts.
			if(ErrorCallbackReceived != null) ErrorCallbackReceived(log.ToString());
		}
	}
}
