// Stand-in for TextMesh Pro's UI text: plain, nothing is drawn.
using UnityEngine.UI;
namespace TMPro {
	public class TextMeshProUGUI : MaskableGraphic { public string text = ""; }
}
