// Stand-in for UnityEngine.Time: simulated time, advanced by StandIn.Step.
namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		internal static float realtimeSinceStartup { get; set; }
		internal static int frameCount { get; set; }
	}
}
