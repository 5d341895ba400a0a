// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): keeps each call it is sent in GameAnalytics.sent, nothing else.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace GameAnalyticsSDK {
	public enum GAResourceFlowType { Source = 1, Sink = 2 }
	public enum GAProgressionStatus { Start = 1, Complete = 2 }
	public static class GameAnalytics {
		static readonly List<string> sent = new List<string>();
		/// <summary>
		/// Each call is only recorded as invariant-culture text in a list, and nothing is sent; the
		/// real GameAnalytics SDK queues events and delivers them to its servers.
		/// </summary>
		static void Keep(params object[] call) { sent.Add(string.Join(" ", call.Select(a => System.Convert.ToString(a, CultureInfo.InvariantCulture)))); }
		public static void SetCustomId(string customId) { Keep("SetCustomId", customId); }
		public static void StartSession() { Keep("StartSession"); }
		public static void SetCustomDimension01(string customDimension) { Keep("SetCustomDimension01", customDimension); }
		public static void NewDesignEvent(string eventName, float eventValue) { Keep("NewDesignEvent", eventName, eventValue); }
		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) { Keep("NewResourceEvent", flowType, currency, amount, itemType, itemId); }
		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) { Keep("NewProgressionEvent", progressionStatus, progression01); }
		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score) { Keep("NewProgressionEvent", progressionStatus, progression01, progression02, progression03, score); }
	}
}
