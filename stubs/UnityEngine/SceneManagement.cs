// Stand-in for the Unity engine (UnityEngine.SceneManagement): the game only names the namespace
// (scene changes go through Application.LoadLevel), so it holds the scene manager type and nothing more.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
