// Stand-in for the Unity engine (UnityEngine.TextMesh, GUIText, Font, CharacterInfo, TextAnchor, TextAlignment):
// text components hold their text and settings; nothing is drawn.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		MiddleCenter = 4,
		LowerLeft = 6,
	}

	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
	}

	public struct CharacterInfo
	{
	}

	public class Font : Object
	{
		public Material material { get; set; } = new Material((Shader)null);
		public CharacterInfo[] characterInfo { get; set; }

		/// <summary>Fonts here carry no glyph set of their own, so they count as dynamic (drawn from the system).</summary>
		public bool dynamic { get { return true; } }
	}

	// A text mesh is drawn by the mesh renderer on its object, which Unity adds with it.
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public Font font { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}

	public class GUIText : Behaviour
	{
		Material materialValue;

		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }

		/// <summary>The material the text is drawn with; one of its own is made on first use.</summary>
		public Material material
		{
			get { return materialValue ?? (materialValue = new Material(Shader.Find("GUI/Text Shader"))); }
			set { materialValue = value; }
		}
	}
}
