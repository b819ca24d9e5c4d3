/*
 * Shows the user's mileage as a percentage on a child label and animates the number toward each
 * new value. Every live instance adds itself to a shared static list in Awake and removes itself
 * in OnDestroy, and the list is dropped when the last one leaves. RefreshUI recomputes the
 * percentage and replays the child animations. It then either writes the value at once or starts a
 * coroutine that counts from the old value to the new one.
 */
using System;
using UnityEngine;

public class GHMileageButtonUI : MonoBehaviour
{
	private const string showFormat = "{0:n1}%";

	/// <summary>
	/// Shared registry of live instances; it is null whenever no instance is registered.
	/// </summary>
	internal static BetterList<GHMileageButtonUI> gHGoldButtonUIs;

	private UILabel uILabel;

	private Animation[] anis;

	private float previousValue;

	private float currentValue;

	private bool ingAnimate;

	private float animateTime;

	private float animateEndTime;

	private void Awake()
	{
		if (GHMileageButtonUI.gHGoldButtonUIs == null)
		{
			GHMileageButtonUI.gHGoldButtonUIs = new BetterList<GHMileageButtonUI>();
		}
		if (!GHMileageButtonUI.gHGoldButtonUIs.Contains(this))
		{
			GHMileageButtonUI.gHGoldButtonUIs.Add(this);
		}
		this.uILabel = base.GetComponentInChildren<UILabel>();
		this.anis = base.GetComponentsInChildren<Animation>();
	}

	private void Start()
	{
		this.RefreshUI();
	}

	private void OnDestroy()
	{
		if (GHMileageButtonUI.gHGoldButtonUIs != null)
		{
			GHMileageButtonUI.gHGoldButtonUIs.Remove(this);
			if (GHMileageButtonUI.gHGoldButtonUIs.size == 0)
			{
				GHMileageButtonUI.gHGoldButtonUIs.Release();
				GHMileageButtonUI.gHGoldButtonUIs = null;
			}
		}
	}

	public void RefreshUI()
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		// Skips the refresh while user data has not arrived, but still runs when there is no
		// GHGlobal instance.
		if (GHGlobal.instance && GHGlobal.instance.userInfo == null)
		{
			return;
		}
		Animation[] array = this.anis;
		for (int i = 0; i < array.Length; i++)
		{
			Animation animation = array[i];
			if (animation != null)
			{
				animation.Play();
			}
		}
		this.previousValue = this.currentValue;
		// Mileage over 5000 as a percentage, e.g. 1250 mileage gives 25.0%; the value is 0 when
		// GHGlobal.instance is missing.
		this.currentValue = (GHGlobal.instance ? ((float)GHGlobal.instance.UserMileage / 5000f * 100f) : 0f);
		this.animateTime = 0.5f;
		// Resetting the end time while the coroutine is already running stretches the current
		// count instead of starting a second one.
		this.animateEndTime = Time.time + this.animateTime;
		if (GHGlobal.TimeScale == 0f)
		{
			this.uILabel.text = string.Format("{0:n1}%", this.currentValue);
		}
		else if (!this.ingAnimate)
		{
			base.StartCoroutine(this.AnimateChangeNumberCo());
		}
	}

	private System.Collections.IEnumerator AnimateChangeNumberCo()
	{
		if (this.uILabel == null)
		{
			yield break;
		}
		this.ingAnimate = true;
		while (Time.time < this.animateEndTime)
		{
			// Falls from 1 to 0 over the 0.5 seconds, so the lerp starts at previousValue and ends
			// at currentValue; the int cast shows whole numbers until the exact final write.
			float lerpValue = (this.animateEndTime - Time.time) / this.animateTime;
			if (this.uILabel)
			{
				this.uILabel.text = string.Format("{0:n1}%", (int)Mathf.Lerp(this.currentValue, this.previousValue, lerpValue));
			}
			yield return new WaitForSeconds(0.05f);
		}
		this.uILabel.text = string.Format("{0:n1}%", this.currentValue);
		this.ingAnimate = false;
	}

	private void OnEnable()
	{
		this.ingAnimate = false;
		// Zeroing here makes the count start from 0 each time the object is re-enabled.
		this.currentValue = 0f;
		base.StopAllCoroutines();
		this.RefreshUI();
	}
}
