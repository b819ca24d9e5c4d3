// Stand-in for LeanTween (LeanTween, LTDescr, LeanTweenType): every tween reaches its end state at once, when it is started.
// A handler added to the returned description's onComplete runs at once, since the tween is already complete.
using System;
using UnityEngine;

public enum LeanTweenType
{
	notUsed,
	linear,
	easeOutExpo,
}

public class LTDescr
{
	internal static readonly LTDescr Completed = new LTDescr();

	public event Action onComplete
	{
		add { if (value != null) value(); }
		remove { }
	}

	public LTDescr setUseEstimatedTime(bool useEstimatedTime)
	{
		return this;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		return this;
	}
}

public static class LeanTween
{
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		gameObject.transform.localScale = to;
		return LTDescr.Completed;
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		gameObject.transform.position = to;
		return LTDescr.Completed;
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		gameObject.transform.localPosition = to;
		return LTDescr.Completed;
	}

	public static LTDescr color(GameObject gameObject, Color to, float time)
	{
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (renderer != null)
			renderer.material.color = to;
		return LTDescr.Completed;
	}

	public static void cancel(GameObject gameObject)
	{
	}
}
