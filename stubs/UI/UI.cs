// Stand-in for UnityEngine.UI: graphics, selectables and layout, plain.
using UnityEngine.EventSystems;
namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}
	public abstract class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic {
		float fill = 1f;
		public Sprite sprite;
		public float fillAmount { get { return fill; } set { fill = value < 0f ? 0f : value > 1f ? 1f : value; } }
	}
	public class RawImage : MaskableGraphic {
		public Texture texture;
		public Texture mainTexture { get { return texture; } }
	}
	public class Text : MaskableGraphic {
		public string text = "";
		public float lineSpacing = 1f;
	}

	public class Selectable : UIBehaviour {
		Image targetImage;
		public bool interactable = true;
		/// <summary>
		/// Falls back to the Image on the same object and caches it, unlike Unity, which returns
		/// the target graphic cast to Image.
		/// </summary>
		public Image image { get { if (targetImage == null) targetImage = GetComponent<Image>(); return targetImage; } set { targetImage = value; } }
	}
	public class Button : Selectable { }
	public class Slider : Selectable {
		float min, max = 1f, current;
		public float minValue { get { return min; } set { if (min != value) { min = value; Set(current); } } }
		public float maxValue { get { return max; } set { if (max != value) { max = value; Set(current); } } }
		public float value { get { return current; } set { Set(value); } }
		void Set(float input) {
			current = input < min ? min : input > max ? max : input;
		}
	}
	public class InputField : Selectable {
		string current = "";
		public string text { get { return current; } set { current = value ?? ""; } }
		public virtual void OnPointerClick(PointerEventData eventData) { }
		public void MoveTextEnd(bool shift) { }
	}

	public class ScrollRect : UIBehaviour { public float horizontalNormalizedPosition; }

	public abstract class LayoutGroup : UIBehaviour {
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup {
		public enum Constraint { FixedColumnCount = 1 }
		public Vector2 cellSize = new Vector2(100f, 100f), spacing;
		public Constraint constraint;
		public int constraintCount = 2;
	}
	public class ContentSizeFitter : UIBehaviour {
		public void SetLayoutHorizontal() { }
		public void SetLayoutVertical() { }
	}
	public class LayoutRebuilder {
		/// <summary>
		/// Does nothing, so layout is never computed in this stub, unlike Unity, which rebuilds the
		/// layout at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
	public class CanvasScaler : UIBehaviour { }
}
