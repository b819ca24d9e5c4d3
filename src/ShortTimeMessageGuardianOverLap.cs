/*
 * Works like ShortTimeMessage, but adds a choice of balloon background. Init sets the sprite from
 * BalloonDirection, applies the text, position and background height, then starts the same named
 * fade coroutine: 0.2s fade-in, hold for showTime, 0.5s fade-out, then deactivation. Close stops
 * that coroutine by name and hides the object at once, so a new Init begins a fresh timeline.
 */
using System.Collections;
using UnityEngine;


public class ShortTimeMessageGuardianOverLap : GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute> 
{
	private Transform ui;
	private UILabel textDescription;
	private UISprite bgSprite;

	public enum BalloonDirection
	{
		RightDown,
		RightUp,
	}

	public void Init(string showText, Vector3 uiPosition, float showTime= 1f, float height= 80, BalloonDirection direction = BalloonDirection.RightDown)
	{
		ui = transform.FindChild("UI");
			
		textDescription = transform.FindChild("UI/TextDescription").GetComponent<UILabel>();
		bgSprite = transform.FindChild("UI/BgSprite").GetComponent<UISprite>();

		// RightDown is the default and uses the plain overlap sprite. RightUp uses the mirrored
		// variant.
		switch (direction)
		{
			case BalloonDirection.RightDown :
				
				bgSprite.spriteName = "guardianOverlap";
						
				break;
			
			case BalloonDirection.RightUp :
				
				bgSprite.spriteName = "guardianOverlapRightUp";
							
				break;
		}

		textDescription.text = showText;

		ui.localPosition = uiPosition;
		bgSprite.transform.localScale = new Vector3(bgSprite.transform.localScale.x, height);

		StagePropertie.RegisteUnload(this);
		StartCoroutine("ShowAndHideCo", showTime);
	}
	
	/// <summary>
	/// Shows the and hide co.
	/// </summary>
	/// <returns>The and hide co.</returns>
	/// <param name="showTime">Show time.</param>
	private IEnumerator ShowAndHideCo(float showTime)
	{
		float initTime = 0.2f;
		float hideTime = 0.5f;

		textDescription.color = UIColor.tr20;
		bgSprite.color = UIColor.tr20;
				
		TweenColor.Begin(textDescription.gameObject, initTime, Color.white);
		TweenColor.Begin(bgSprite.gameObject, initTime, Color.white);

		// Waits through both the fade-in and the requested display time before starting the
		// fade-out.
		yield return new WaitForSeconds(initTime + showTime);

		TweenColor.Begin(textDescription.gameObject, hideTime, UIColor.tr20);
		TweenColor.Begin(bgSprite.gameObject, hideTime, UIColor.tr20);

		yield return new WaitForSeconds(hideTime);
		
		gameObject.SetActive(false);

	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void Close()
	{
		StopCoroutine("ShowAndHideCo");
		gameObject.SetActive(false);
	}
}
