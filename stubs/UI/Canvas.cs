// Stand-in for UnityEngine.Canvas and CanvasGroup: plain, nothing is drawn.
namespace UnityEngine {
	public sealed class Canvas : Behaviour { }
	public sealed class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}
}
