// Stand-in for Unity's audio, animation and video: plain state, nothing is heard or animated.
namespace UnityEngine {
	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop;
		public void Play() { }
	}

	public class Avatar : Object { }
	public class AnimationClip : Object { }
	public class Animator : Behaviour { public float speed = 1f; }
	public class Animation : Behaviour {
		public AnimationClip clip;
		public void AddClip(AnimationClip clip, string newName) { }
		public bool Play(string animation) => true;
	}
}

// Named only in a using of the game: a namespace reaches the game's assembly only with a type
// in it, so it holds an internal placeholder.
namespace UnityEngine.Video { class Placeholder { } }
