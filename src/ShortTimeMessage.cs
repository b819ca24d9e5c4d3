/*
 * Shows a timed toast message at a given UI position. Init looks up the label and background,
 * applies the text, position and background height, then starts ShowAndHideCo by name so that
 * Close can stop it by name. For example, with showTime 1 the toast fades in over 0.2s, holds
 * until 1.2s, fades out over 0.5s and deactivates at 1.7s.
 */
using System.Collections;
using UnityEngine;


public class ShortTimeMessage : GHSingleton<ShortTimeMessage, ShortTimeMessageAttribute> 
{
	private Transform ui;
	private UILabel textDescription;
	private UISprite bgSprite;

	public void Init(string showText, Vector3 uiPosition, float showTime = 1f, float height = 80)
	{
		ui = transform.FindChild("UI");
			
		textDescription = transform.FindChild("UI/TextDescription").GetComponent<UILabel>();
		bgSprite = transform.FindChild("UI/BgSprite").GetComponent<UISprite>();
		textDescription.text = showText;

		ui.localPosition = uiPosition;
		// Only the height changes; the two-argument Vector3 sets z to 0.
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
		// Stopping the coroutine before deactivating means a later Init starts a fresh timeline.
		StopCoroutine("ShowAndHideCo");
		gameObject.SetActive(false);
	}
}
