using UnityEngine;
using System.Collections;

/// <summary>
/// Loading screen shown while a scene changes. ingLoadingAnimation is true from the start of a
/// scene change until the new level has loaded and the screen is taken down; the stage and the
/// talk wait while the screen is still up (Get_is_UIactive). The object is created once from the
/// LoadingAnimation bundle and kept across scenes.
/// </summary>
public class LoadingAnimatiion : MonoBehaviour
{
	public static bool ingLoadingAnimation;

	private static LoadingAnimatiion instance;
	private bool is_UIactive;

	void Awake()
	{
		instance = this;
		is_UIactive = false;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public bool Get_is_UIactive()
	{
		return is_UIactive;
	}

	void SetUIActive(bool active)
	{
		is_UIactive = active;
		for (int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Puts the loading screen up before the old scene goes away.
	/// </summary>
	public static IEnumerator StaticInitLoadingAnimation()
	{
		ingLoadingAnimation = true;
		if (instance != null)
		{
			instance.SetUIActive(true);
		}
		yield return null;
	}

	/// <summary>
	/// Runs alongside a level load until it has finished; the screen stays as it is.
	/// </summary>
	public static IEnumerator StaticStartLoadingAnimation(AsyncOperation asyncOperation)
	{
		while (asyncOperation != null && !asyncOperation.isDone)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The new level is loaded: the stage and the talk of the new scene are told about the screen,
	/// and it is taken down one frame later.
	/// </summary>
	public static void StaticOnLevelWasLoaded()
	{
		if (instance == null)
		{
			ingLoadingAnimation = false;
			return;
		}

		if (GHStage.instance != null)
		{
			GHStage.instance.Get_Loding_UI(instance);
		}
		if (TalkProcess.IsInitInstance)
		{
			TalkProcess.instance.SetLoadingUI(instance);
		}
		instance.StartCoroutine(instance.EndCo());
	}

	IEnumerator EndCo()
	{
		yield return null;
		EndLoadingAnimation();
	}

	/// <summary>
	/// Takes the loading screen down at once.
	/// </summary>
	public static void EndLoadingAnimation()
	{
		ingLoadingAnimation = false;
		if (instance != null)
		{
			instance.SetUIActive(false);
		}
	}
}
