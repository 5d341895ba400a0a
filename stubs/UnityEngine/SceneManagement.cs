// Stand-in for UnityEngine.SceneManagement: the active scene is the name of the last StandIn.LoadScene.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get { return StandIn.loadedSceneName; } }
	}
	public static class SceneManager {
		public static Scene GetActiveScene() { return new Scene(); }
	}
}
