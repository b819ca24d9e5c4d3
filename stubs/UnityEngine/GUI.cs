// Stand-in for the Unity engine (UnityEngine.GUI, GUILayout, GUILayoutUtility, GUILayoutOption, GUIStyle,
// GUIStyleState, GUISkin, GUIContent, RectOffset): the immediate-mode GUI draws nothing and is never clicked, so
// buttons answer false and fields give back what they were given.
using System;

namespace UnityEngine
{
	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool stretchWidth { get; set; } = true;
		public bool stretchHeight { get; set; }
		public RectOffset padding { get; set; } = new RectOffset();
		public GUIStyleState normal { get; set; } = new GUIStyleState();

		/// <summary>A style named by a string ("Box", ...).</summary>
		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea" };
	}

	public class GUIContent
	{
		public string text { get; set; } = "";
		public string tooltip { get; set; } = "";

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();

		/// <summary>
		/// Nothing is ever clicked, so this always returns false; Unity's GUI.Button returns true
		/// on the frame it is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static string TextArea(Rect position, string text) { return text; }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class GUILayout
	{
		static GUILayoutOption Option() { return new GUILayoutOption(); }

		/// <summary>
		/// The size argument is ignored and every option is empty, whereas Unity's options carry
		/// the width or height into the layout.
		/// </summary>
		public static GUILayoutOption Width(float width) { return Option(); }
		public static GUILayoutOption Height(float height) { return Option(); }
		public static GUILayoutOption MinWidth(float minWidth) { return Option(); }
		public static GUILayoutOption MinHeight(float minHeight) { return Option(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return Option(); }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// Nothing scrolls, so the given position comes back unchanged; Unity returns the position
		/// the user scrolled to.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
	}

	public class GUILayoutUtility
	{
		/// <summary>Space of the asked size at the top-left corner.</summary>
		public static Rect GetRect(float width, float height) { return new Rect(0f, 0f, width, height); }
	}
}
