// Stand-in for UnityEngine.PlayerPrefs: kept in playerprefs.json in Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string PrefsFile => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		static Dictionary<string, object> Prefs {
			get {
				if (prefs == null || loadedFrom != PrefsFile) {
					loadedFrom = PrefsFile;
					prefs = new Dictionary<string, object>();
					if (File.Exists(loadedFrom))
						foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }))
							prefs[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
				}
				return prefs;
			}
		}

		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		/// <summary>
		/// Save is internal in this stub, so game code cannot call it as it can Unity's public
		/// PlayerPrefs.Save, and each change has already been written to the file by then anyway.
		/// </summary>
		internal static void Save() { File.WriteAllText(PrefsFile, JsonConvert.SerializeObject(Prefs)); }
	}
}
