// Stand-in for the AppsFlyer attribution SDK: keeps each call it is sent in AppsFlyer.sent, nothing else.
using System.Collections.Generic;
using System.Linq;
public static class AppsFlyer {
	static readonly List<string> sent = new List<string>();
	public static void setAppsFlyerKey(string key) { sent.Add("setAppsFlyerKey " + key); }
	public static void setAppID(string appleAppId) { sent.Add("setAppID " + appleAppId); }
	public static void init(string devKey, string callbackObject) { sent.Add("init " + devKey + " " + callbackObject); }
	public static void trackAppLaunch() { sent.Add("trackAppLaunch"); }
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) {
		sent.Add("trackRichEvent " + eventName + " " + string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value)));
	}
}
