// Stand-in for UnityEngine.SceneManagement, which the scripts name only in usings: a namespace
// reaches the game's assembly only with a type in it, so it holds an internal placeholder.
namespace UnityEngine.SceneManagement {
	class Placeholder { }
}
