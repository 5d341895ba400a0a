// Stand-in for Standard Assets' image effects (UnityStandardAssets.ImageEffects): plain components with the fields set on them.
namespace UnityStandardAssets.ImageEffects {
	public class BloomOptimized : UnityEngine.MonoBehaviour {
		public float intensity, blurSize;
	}
	public class BlurOptimized : UnityEngine.MonoBehaviour {
		public float blurSize;
	}
	public class DepthOfFieldDeprecated : UnityEngine.MonoBehaviour { }
	public class GlobalFog : UnityEngine.MonoBehaviour { }
	public class Fisheye : UnityEngine.MonoBehaviour { }
}
