// Stand-in for the Unity engine (UnityEngine.Component): a plain object model that lets the game's code run.
namespace UnityEngine
{
	public class Component : Object
	{
	}
}
