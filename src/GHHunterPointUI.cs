/*
 * Shows the user's hunter point total as "N P" text on a child UILabel and/or TextMesh, counting
 * from the old value to the new one on each refresh. Each instance adds itself to the static list
 * in Awake and removes itself in OnDestroy; the last one to go releases the list and sets it to
 * null. RefreshUI reads GHGlobal.instance.UserHunterPoint, plays the child animations, and then
 * either writes the number directly or starts the counting coroutine. OnEnable resets the shown
 * value to 0 and refreshes, so each enabling counts up from zero.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 유저 헌터 포인트를 표시해 주는 UI Label
/// </summary>
public class GHHunterPointUI : MonoBehaviour
{
	/// <summary>
	/// Holds every instance that has woken and not yet been destroyed; it is null while there are
	/// none.
	/// </summary>
	public static BetterList<GHHunterPointUI> gHHunterPointUIs;								// GHHunterPointUI List
	private UILabel   uILabel;																// uILabel
	private TextMesh  uITextMesh;															// uITextMesh
	public UISprite   cashIcon;																// cashIcon
	private Animation[] anis;																// 애니메이션

	private int       previousValue;														// previousValue
	private int	      currentValue;															// currentValue
	
	private bool      ingAnimate = false;													// ingAnimate
	private	float	  animateTime = 0f;														// animateTime
	private float	  animateEndTime = 0f;													// animateEndTime

	void Awake()
    {
		if( gHHunterPointUIs == null )
		{
			gHHunterPointUIs = new BetterList<GHHunterPointUI>();
		}
		if( gHHunterPointUIs.Contains( this ) == false )
		{
			gHHunterPointUIs.Add( this );
		}

		uILabel = GetComponentInChildren<UILabel>();
		uITextMesh = GetComponentInChildren<TextMesh>();
		anis = GetComponentsInChildren<Animation>();
	}

	void Start()
	{
		RefreshUI();
	}

	void OnDestroy()
	{
		if( gHHunterPointUIs != null )
		{
			gHHunterPointUIs.Remove( this );
			if( gHHunterPointUIs.size == 0 )
			{
				gHHunterPointUIs.Release();
				gHHunterPointUIs = null;
			}
		}

	}

	public void RefreshUI()
	{
		if( this.gameObject.activeInHierarchy == false ) return;
		// Returns only when the global instance exists but has no user info; with no global
		// instance at all, it goes on and shows 0.
		if( GHGlobal.instance && GHGlobal.instance.userInfo == null ) return;

		// Animation Play
		foreach( Animation ani in anis )
		{
			if( ani != null ) ani.Play();
		}

		// The start value is the last target, not the number currently on screen, so a refresh
		// during a count restarts from the old target.
		previousValue = this.currentValue;
		currentValue = GHGlobal.instance ? GHGlobal.instance.UserHunterPoint : 0;
		animateTime = 0.5f;
		// A refresh while the coroutine is running only moves this end time; the running loop
		// reads the new values, so no second coroutine is started.
		animateEndTime = Time.time + animateTime;

        if( GHGlobal.TimeScale == 0f)
        {
            if (uILabel) uILabel.text = string.Format("{0:n0} P", this.currentValue);
            if (uITextMesh) uITextMesh.text = string.Format("{0:n0} P", this.currentValue);
        }
		else
		{
			if ( ingAnimate == false )
				StartCoroutine( AnimateChangeNumberCo() );
		}
	}

	private IEnumerator AnimateChangeNumberCo()
	{
		if( uILabel == null && uITextMesh == null ) yield break;

		ingAnimate = true;
		while( Time.time < animateEndTime )
		{
			// The fraction falls from 1 to 0 as time runs out, so Lerp(current, previous, t) moves
			// from previous to current. With previous 100, current 600 and 0.25 s of 0.5 s left, t
			// is 0.5 and the text shows "350 P".
			float lerpValue = (animateEndTime - Time.time) / animateTime;
			if (uILabel) uILabel.text = string.Format("{0:n0} P", (int)Mathf.Lerp(this.currentValue, this.previousValue, lerpValue));
			if (uITextMesh) uITextMesh.text = string.Format("{0:n0} P", (int)Mathf.Lerp(this.currentValue, this.previousValue, lerpValue));
			yield return new WaitForSeconds(0.05f);
		}

		// The loop can end before t reaches 0, so the exact target is written here.
		if (uILabel) uILabel.text = string.Format("{0:n0} P", this.currentValue);
		if (uITextMesh) uITextMesh.text = string.Format("{0:n0} P", this.currentValue);

		ingAnimate = false;

		if( cashIcon != null )
		{
			cashIcon.MakePixelPerfect();
		}
	}

	void OnEnable()
	{
		// Unity stops coroutines when the object is disabled, which could leave ingAnimate stuck
		// at true; clearing it lets RefreshUI start a fresh count from 0.
		ingAnimate = false;
		currentValue = 0;
		StopAllCoroutines();
		RefreshUI();
	}

	void OnClick()
	{
		Debug.Log( string.Format( "{0} :: OnClick", this ) );
	}
}
