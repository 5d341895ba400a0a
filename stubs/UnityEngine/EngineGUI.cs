// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): draws nothing, no button is ever pressed.
namespace UnityEngine {
	public enum TextAnchor { UpperLeft }
	public class GUIStyleState { public Texture2D background; public Color textColor = Color.black; }
	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), onHover = new GUIStyleState(), onFocused = new GUIStyleState();
		public int fontSize;
		public float fixedWidth;
		public TextAnchor alignment;
		/// <summary>
		/// The style name is ignored and a new blank style is returned, unlike Unity, which looks
		/// the name up in the current GUI skin.
		/// </summary>
		public static implicit operator GUIStyle(string styleName) => new GUIStyle();
	}
	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), textArea = new GUIStyle(), verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
	}
	public sealed class GUILayoutOption { }
	public class Event { }

	public static class GUI {
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin current = defaultSkin;
		public static GUISkin skin { get => current; set => current = value ?? defaultSkin; }
		public static Color color = Color.white, contentColor = Color.white;
		public static bool Button(Rect position, string text) => false;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}
	public static class GUILayout {
		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static string TextField(string text, params GUILayoutOption[] options) => text;
		public static string TextArea(string text, params GUILayoutOption[] options) => text;
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
	}
}
