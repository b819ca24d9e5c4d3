// Stand-in for NGUI (NGUITools): the helpers the game calls, working on the engine's object model.
using UnityEngine;

public static class NGUITools
{
	// Studio addition: whether effect sounds are muted (set from the options screen).
	public static bool IsEffectSoundMute;

	// Puts the object and everything under it on the layer.
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			SetLayer(t.GetChild(i).gameObject, layer);
	}

	// Every active component of type T in the loaded scenes.
	public static T[] FindActive<T>() where T : Component
	{
		Object[] found = Object.FindObjectsOfType(typeof(T));
		T[] result = new T[found.Length];
		for (int i = 0; i < found.Length; ++i)
			result[i] = (T)found[i];
		return result;
	}

	// Activates or deactivates each direct child of the object.
	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			t.GetChild(i).gameObject.SetActive(state);
	}
}
