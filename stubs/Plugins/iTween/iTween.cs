// Stand-in for iTween (iTween): every tween reaches its end state at once, when it is started; a punch ends where it began.
// A handler added to the returned tween's onComplete runs at once, since the tween is already complete.
using System;
using UnityEngine;

/// <remarks>The trailing bool of the game's calls (this build's extra flag) changes nothing when the end state is set at once.</remarks>
public class iTween
{
	public sealed class Tween
	{
		internal static readonly Tween Completed = new Tween();

		public event Action onComplete
		{
			add { if (value != null) value(); }
			remove { }
		}
	}

	public static Tween ScaleTo(GameObject target, Vector3 scale, float time, bool ignoreTimeScale = false)
	{
		target.transform.localScale = scale;
		return Tween.Completed;
	}

	public static Tween MoveTo(GameObject target, Vector3 position, float time, bool ignoreTimeScale = false)
	{
		target.transform.position = position;
		return Tween.Completed;
	}

	public static Tween MoveToLocal(GameObject target, Vector3 position, float time, bool ignoreTimeScale = false)
	{
		target.transform.localPosition = position;
		return Tween.Completed;
	}

	public static Tween MoveAdd(GameObject target, Vector3 amount, float time, bool ignoreTimeScale = false)
	{
		target.transform.Translate(amount);
		return Tween.Completed;
	}

	public static Tween PunchPosition(GameObject target, Vector3 amount, float time, bool ignoreTimeScale = false)
	{
		return Tween.Completed;
	}
}
