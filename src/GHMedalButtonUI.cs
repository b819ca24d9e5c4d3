/*
 * Shows the user's medal point total as a grouped number on a child UILabel, counting from the
 * previous value after each refresh. Instances register in the static list on Awake and leave it
 * on OnDestroy; the last one out releases the list. RefreshUI reads
 * GHGlobal.instance.UserMedalPoint and plays the child animations. When a count finishes, the
 * label turns red at 9999 or more and white below that. OnEnable stops any count, resets to 0 and
 * refreshes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 메달(유저 레벨)을 표시해 주는 UI Label
/// </summary>
public class GHMedalButtonUI : MonoBehaviour {

	public static BetterList<GHMedalButtonUI> gHMedalButtonUIs;								// GHMedalButtonUI List

	private UILabel	  uILabel;																// uILabel
	public UISprite	  cashIcon;																// cashIcon
	private Animation[] anis;																// 애니메이션

	private int		  previousValue = 0;													// previousValue
	private int		  currentValue = 0;														// currentValue

	private bool	  ingAnimate = false;													// ingAnimate
	private	float	  animateTime = 0f;														// animateTime
	private float	  animateEndTime = 0f;													// animateEndTime

	void Awake()
    {
		if( gHMedalButtonUIs == null )
		{
			gHMedalButtonUIs = new BetterList<GHMedalButtonUI>();
		}
		if( gHMedalButtonUIs.Contains( this ) == false )
		{
			gHMedalButtonUIs.Add( this );
		}

		uILabel = GetComponentInChildren<UILabel>();
		anis = GetComponentsInChildren<Animation>();
	}

	void OnDestroy()
	{
		if( gHMedalButtonUIs != null )
		{
			gHMedalButtonUIs.Remove( this );
			if( gHMedalButtonUIs.size == 0 )
			{
				gHMedalButtonUIs.Release();
				gHMedalButtonUIs = null;
			}
		}
	}

	void  Start()
	{
		RefreshUI();
	}

	/// <summary>
	/// 메달을 Refresh 한다.
	/// </summary>
	public void RefreshUI()
	{
		// There is no user-info check here; when there is no global instance, the label shows 0.
		if( this.gameObject.activeInHierarchy == false ) return;

		// Animation Play
		foreach( Animation ani in anis )
		{
			if( ani != null ) ani.Play();
		}

		previousValue = currentValue;
		currentValue = GHGlobal.instance ? GHGlobal.instance.UserMedalPoint : 0;
		animateTime = 0.5f;
		animateEndTime = Time.time + animateTime;

        if (GHGlobal.TimeScale == 0f)
		{
            // Only the text is set on this path; the red or white colour is applied only at the
            // end of the coroutine.
            uILabel.text = string.Format( "{0:n0}", this.currentValue );
		}
		else
		{
			if ( ingAnimate == false )
				StartCoroutine( AnimateChangeNumberCo() );
		}
	}
	
	private IEnumerator	AnimateChangeNumberCo()														// AnimateChangeNumberCo()
	{
		if( uILabel == null ) yield break;

		ingAnimate = true;
		while( Time.time < animateEndTime )
		{
			// With previous 0, current 1200 and 0.1 s of 0.5 s left, t is 0.2 and Lerp gives 960.
			float lerpValue = ( animateEndTime - Time.time ) / animateTime;
			if (uILabel) uILabel.text = string.Format("{0:n0}", (int)Mathf.Lerp( this.currentValue, this.previousValue, lerpValue ) );
			yield return new WaitForSeconds(0.05f);
		}       
       // Writes the exact target, because the loop may stop before t reaches 0.
       uILabel.text = string.Format( "{0:n0}", this.currentValue );
	   
		// 유저 메달 수량이 9999개 이상이면 빨간색으로 표시
        if (this.currentValue >= 9999)
            uILabel.color = Color.red;
        else
            uILabel.color = Color.white;

		ingAnimate = false;
		if( cashIcon != null )
		{
			cashIcon.MakePixelPerfect();
		}
	}

	void OnEnable()
	{
		// This reset is needed because coroutines stop on disable and would otherwise leave
		// ingAnimate set.
		ingAnimate = false;
		currentValue = 0;
		StopAllCoroutines();
		RefreshUI();
	}

	void OnClick()
	{
		Debug.Log("Medal을 획득 할 수 있는 방식을 보여준다.");
	}
}
