// Stand-in for Unity Ads (UnityEngine.Advertisements): after Initialize an ad is ready, and Show finishes it at once as watched to the end.
using System;
namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}
	public static class Advertisement {
		static bool initialized;
		public static void Initialize(string gameId, bool testMode = false) { initialized = true; }
		public static bool IsReady(string placementId) { return initialized; }
		public static void Show(string placementId, ShowOptions showOptions) {
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(initialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
