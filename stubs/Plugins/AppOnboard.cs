// Stand-in for the AppOnboard ads SDK: registered zones are ready after InitWithAppIdZoneIds; a shown presentation completes, watched to the end, on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
public class AppOnboard : MonoBehaviour {
	static AppOnboard instance;
	readonly List<string> zones = new List<string>();
	bool showing;
	public Action OnExperienceBegan;
	public Action<bool, bool> OnExperienceCompleted;
	public string AndroidAppId { get; private set; }
	public static AppOnboard Instance {
		get {
			if (instance == null) {
				instance = new GameObject("AppOnboard").AddComponent<AppOnboard>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
	public void InitWithAppIdZoneIds(string appId, string[] zoneIds) {
		AndroidAppId = appId;
		zones.AddRange(zoneIds);
	}
	public bool IsZoneIdReady(string zoneId) { return zones.Contains(zoneId); }
	public bool ShouldShowPresentationForZoneId(string zoneId) { return zones.Contains(zoneId); }
	public void ShowPresentationForZoneId(string zoneId) { if (zones.Contains(zoneId)) showing = true; }
	void Update() {
		if (!showing) return;
		showing = false;
		if (OnExperienceBegan != null) OnExperienceBegan();
		if (OnExperienceCompleted != null) OnExperienceCompleted(true, false);
	}
}
