using UnityEngine;

/// <summary>
/// The auto-control button of the stage HUD. Its effect (the child "Effect") runs while auto
/// control is on.
/// </summary>
public class AutoControlButton : MonoBehaviour
{
	public static AutoControlButton instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void SetActiveEffect(bool active)
	{
		Transform effect = transform.Find("Effect");
		if (effect != null)
		{
			effect.gameObject.SetActive(active);
		}
	}

	public void ShowButton(bool show)
	{
		gameObject.SetActive(show);
	}
}
