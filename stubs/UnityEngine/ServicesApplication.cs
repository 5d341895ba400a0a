// Stand-in for UnityEngine.Application: paths and version are settings of the host and the tests; level loads hand on to StandIn.
using System.IO;

namespace UnityEngine {
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

		static string persistent = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
		static string data = Path.Combine(Path.GetTempPath(), "unity-standin", "data");
		public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set { persistent = value; } }
		public static string dataPath { get { return data; } set { data = value; } }
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string version { get; set; } = "1.6";
		public static bool isEditor => false;
		/// <summary>
		/// Fixed true on any host, unlike Unity, which reports the real platform.
		/// </summary>
		public static bool isMobilePlatform => true;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		public static string lastOpenedURL;
		/// <summary>
		/// Only records the URL, whereas Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { lastOpenedURL = url; }

		public static string loadedLevelName => StandIn.loadedSceneName;
		public static void LoadLevel(int index) { StandIn.LoadScene(index.ToString()); }
		public static AsyncOperation LoadLevelAsync(string levelName) => StandIn.LoadScene(levelName);
	}
}
