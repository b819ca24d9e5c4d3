// Stand-in for the Unity engine (UnityEngine.Transform): a plain object model that lets the game's code run.
namespace UnityEngine
{
	public class Transform : Component
	{
	}
}
