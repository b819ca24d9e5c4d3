/*
 * Cooldown overlay that drains a sprite's fill from 1 to 0 over buffTime; Awake registers
 * CoolTimeCo, which the base Start then runs.
 */
using System.Collections;
using UnityEngine;

public class BuffCoolTimeEffect : BuffAttribute
{
	public UISprite sprite;

	void Awake()
	{
		buffFn = CoolTimeCo;
		if (sprite == null) sprite = transform.GetComponentInChildren<UIFilledSprite>();
		if (sprite == null) if (GHGlobal.ShowDebugLog) Debug.Log("sprite == null", transform);
	}

	IEnumerator CoolTimeCo(float coolTime)
	{
		float startTime = Time.time;
		float endTime = startTime + coolTime;
		sprite.fillAmount = 1.0f;
		while (Time.time < endTime)
		{
			// Fill falls linearly with elapsed time: with coolTime 4 and 1 second elapsed, it is 1
			// - 1/4 = 0.75.
			sprite.fillAmount = 1.0f - (Time.time - startTime) / coolTime;
			yield return null;
		}
		sprite.fillAmount = 0f;
	}
}
