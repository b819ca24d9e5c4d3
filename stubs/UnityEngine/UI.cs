// Stand-in for the Unity engine (UnityEngine.UI.Text, the one uGUI type the game uses): holds its text and font.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public virtual string text { get; set; } = "";
		public Font font { get; set; }
	}
}
