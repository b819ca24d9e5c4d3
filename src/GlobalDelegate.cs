using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs delayed work for code that has no object of its own to run coroutines on. It is
/// created on first use and kept across scenes. A delayed call with a condition asks the
/// condition once per frame and keeps going while it answers true; when it answers false the
/// action runs.
/// </summary>
public class GlobalDelegate : MonoBehaviour
{
	private static GlobalDelegate m_instance;

	public static GlobalDelegate instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("GlobalDelegate");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<GlobalDelegate>();
			}
			return m_instance;
		}
	}

	void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	public bool DeleayFunctionCall(Func<bool> keepWaiting, Action action)
	{
		StartCoroutine(WhileCo(keepWaiting, action));
		return true;
	}

	public bool DeleayFunctionCall(float delaySeconds, Action action)
	{
		StartCoroutine(DelayCo(delaySeconds, action));
		return true;
	}

	/// <summary>
	/// Runs the action once no loading screen is up.
	/// </summary>
	public bool LoadAnimationEndIfCallBack(Action action)
	{
		return DeleayFunctionCall(() => LoadingAnimatiion.ingLoadingAnimation, action);
	}

	/// <summary>
	/// Makes sure the bundle is loaded, then runs the action with the bundle's name. With
	/// downloadMessage the wait is reported on the global status text.
	/// </summary>
	public void BundleLoadAndExcute(string bundleName, Action<string> action, bool downloadMessage = true)
	{
		StartCoroutine(BundleLoadCo(bundleName, action, downloadMessage));
	}

	/// <summary>
	/// Makes sure the bundle is loaded, then instantiates its object and hands it over.
	/// </summary>
	public void BundleLoadAndInstantiate(string bundleName, Action<GameObject> action, bool downloadMessage = true)
	{
		BundleLoadAndExcute(bundleName, name =>
		{
			GameObject go = (GameObject)BundleManager.InstantiateObject(name);
			action(go);
		}, downloadMessage);
	}

	IEnumerator WhileCo(Func<bool> keepWaiting, Action action)
	{
		while (keepWaiting())
		{
			yield return null;
		}
		action();
	}

	IEnumerator DelayCo(float delaySeconds, Action action)
	{
		yield return new WaitForSeconds(delaySeconds);
		action();
	}

	IEnumerator BundleLoadCo(string bundleName, Action<string> action, bool downloadMessage)
	{
		if (downloadMessage)
			GHGlobal.SetGuiText(string.Format("Load {0}", bundleName));
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(bundleName));
		action(bundleName);
	}
}
