using UnityEngine;

/// <summary>
/// Base of the on-screen touch controls (GHScreenButton). Awake hands over to OnAwake, and a
/// control ends its touch handling in OnDestroyTouch; IsPressing tells whether it is held.
/// </summary>
public abstract class GHScreenTouch : MonoBehaviour
{
	void Awake()
	{
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnDestroyTouch()
	{
	}

	public virtual bool IsPressing()
	{
		return false;
	}
}
