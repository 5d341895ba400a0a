// Stand-in for the RippleEffect camera effect component: plain.
public class RippleEffect : UnityEngine.MonoBehaviour { }
