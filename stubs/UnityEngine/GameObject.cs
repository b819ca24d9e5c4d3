// Stand-in for the Unity engine (UnityEngine.GameObject): a plain object model that lets the game's code run.
namespace UnityEngine
{
	public class GameObject : Object
	{
	}
}
