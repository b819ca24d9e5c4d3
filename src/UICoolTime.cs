/*
 * Runs a cooldown display: the coroutine raises the sprite's fill from 0 toward 1 over coolTime
 * seconds, then plays the Animation on the sprite's parent.
 */
using System.Collections;
using UnityEngine;


public class UICoolTime : MonoBehaviour
{
	public IEnumerator SetCoolTime(float coolTime, UIFilledSprite filledIcon)
	{
		float nextEnableTime = Time.time + coolTime;
		
		while(true)
		{
			// Example: coolTime 4 and 1 second elapsed gives 1 - 3/4 = 0.25.
			float curRatio = 1f - (nextEnableTime - Time.time) / coolTime;
			
			if(curRatio >= 1f)
			{
				filledIcon.transform.parent.GetComponent<Animation>().Play();
				yield return null;
				yield break;
			}
			
			filledIcon.fillAmount = curRatio;
			
			yield return null;
		}
	}

    public void StartCoolTime(float coolTime, UIFilledSprite filledIcon)
    {
        StartCoroutine(SetCoolTime(coolTime, filledIcon));
    }
}
