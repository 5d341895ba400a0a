// Stand-in for ZPlayerPrefs (encrypted PlayerPrefs): hands every call on to PlayerPrefs, unencrypted.
using UnityEngine;
public static class ZPlayerPrefs {
	/// <summary>
	/// Password and salt go unused here, where ZPlayerPrefs keys its encryption with them.
	/// </summary>
	public static void Initialize(string newPassword, string newSalt) { }
	public static int GetInt(string key, int defaultValue = 0, bool isDecrypt = true) { return PlayerPrefs.GetInt(key, defaultValue); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static string GetString(string key) { return PlayerPrefs.GetString(key); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
}
