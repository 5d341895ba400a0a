// Stand-in for the MoveEffect camera effect component: plain, Emit draws nothing.
public class MoveEffect : UnityEngine.MonoBehaviour {
	public void Emit(UnityEngine.Vector2 position, bool swipe, float strength) { }
}
