// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): a plain object model that lets the game's code run.
namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
	}
}
