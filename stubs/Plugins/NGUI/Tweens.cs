// Stand-in for NGUI (TweenColor, TweenScale): Begin puts the tween component on the object and
// jumps straight to the end value; nothing is animated over time.
using UnityEngine;

public class TweenColor : MonoBehaviour
{
	// The colour goes to the widget on the object, or the first one under it.
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = go.GetComponent<TweenColor>();
		if (tween == null)
			tween = go.AddComponent<TweenColor>();
		UIWidget widget = go.GetComponentInChildren<UIWidget>();
		if (widget != null)
			widget.color = color;
		tween.enabled = false;
		return tween;
	}
}

public class TweenScale : MonoBehaviour
{
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = go.GetComponent<TweenScale>();
		if (tween == null)
			tween = go.AddComponent<TweenScale>();
		go.transform.localScale = scale;
		tween.enabled = false;
		return tween;
	}
}
