/*
 * Holds one guardian's id and stats, and places the shared MiniGuardianInfo popup next to this
 * object. The three show variants differ in timing and anchor. The first shows the popup at once.
 * The second and third start a string-named coroutine that waits 0.2 seconds, and the matching
 * hide methods stop that coroutine by name before hiding the popup. A guardianId of 0 means there
 * is nothing to show.
 */
using UnityEngine;
using System.Collections;

public class PreviewGuardianInfo : MonoBehaviour {
#region Fields
	public int guardianId;
	// The level, skill level and stat weights of the guardian shown, set by SettingInfo.
	public int guardianLevel;
	public int skillLevel;
	public float attackRatio = 1f;
	public float hpRatio = 1f;
#endregion

	public void SettingInfo(int _guardianId, int _level, int _skillLevel, float _attackRatio, float _hpRatio)
	{
		guardianId = _guardianId;
		guardianLevel = _level;
		skillLevel = _skillLevel;
		attackRatio = _attackRatio;
		hpRatio = _hpRatio;
	}
	void MessageShowGuardianInfo()
	{
		if(guardianId == 0)
		{
			return;
		}
		// The popup goes at this object's local position offset by (30, 10), with y minus the
		// camera's local y, so the offset follows a scrolled camera. For example, local y 100 with
		// camera y 40 gives 70.
		MiniGuardianInfo.instance.ShowGuardianInfo(guardianId, 0 ,1);
		Vector3 popUpPosition = transform.localPosition;
		popUpPosition.x = transform.localPosition.x + 30;
		popUpPosition.y = transform.localPosition.y + 10 - TG.FindParent("Camera", transform).transform.localPosition.y;
		MiniGuardianInfo.instance.transform.localPosition = popUpPosition;
	}
	
	void MessageShowGuardianInfo3()
	{
		if(guardianId == 0)
		{
			return;
		}
		// The coroutine is started by name so MessageHideGuardianInfo3 can cancel it if the hide
		// arrives within the 0.2-second delay.
		StartCoroutine("ShowGuardianInfo3Co");		
	}
	
	IEnumerator ShowGuardianInfo3Co()
	{
		yield return new WaitForSeconds(0.2f);
		ShowGuardianInfo3Co2();
	}
	
	void ShowGuardianInfo3Co2()
	{
		MiniGuardianInfo.instance.ShowGuardianInfo(guardianId, 0, 1);
		Vector3 popUpPosition = transform.localPosition;
		Transform cameraTr = TG.FindParent("Camera", transform);
		if(cameraTr!=null)
		{
			// For example, local x 500 with camera x 0 gives 220. Without a camera parent, x stays
			// at the local x and is only capped below.
			popUpPosition.x = transform.localPosition.x-280-cameraTr.localPosition.x;
		}
		if(popUpPosition.x > 220)
		{
			popUpPosition.x = 220;
		}
		
		popUpPosition.y = transform.localPosition.y - 50;
		MiniGuardianInfo.instance.transform.localPosition = popUpPosition;
	}
	
	void MessageHideGuardianInfo3()
	{
		StopCoroutine("ShowGuardianInfo3Co");
		// HideItemInfo is called even if the delayed show never ran.
		MiniGuardianInfo.instance.HideItemInfo();
	}
	
	void MessageShowGuardianInfo2()
	{
		if(guardianId == 0)
		{
			return;
		}
		StartCoroutine("ShowGuardianInfo2Co");		
	}
	
	IEnumerator ShowGuardianInfo2Co()
	{
		yield return new WaitForSeconds(0.2f);
		MiniGuardianInfo.instance.ShowGuardianInfo(guardianId, 0, 1);
		// This variant anchors on the parent's local position with an offset of (90, 60), not on
		// this object.
		Vector3 popUpPosition = transform.parent.localPosition;
		popUpPosition.x = transform.parent.localPosition.x + 90;
		popUpPosition.y = transform.parent.localPosition.y + 60 - TG.FindParent("Camera", transform).transform.localPosition.y;
		MiniGuardianInfo.instance.transform.localPosition = popUpPosition;
	}

	void MessageHideGuardianInfo()
	{
		StopCoroutine("ShowGuardianInfo2Co");
		MiniGuardianInfo.instance.HideItemInfo();
	}
	
}
