/*
 * Shows a text toast for a given number of seconds and then closes it; an empty message or a
 * negative time closes it right away.
 */
using UnityEngine;
using System.Collections;

public class ToastMessage : BasicMainUI<ToastMessage, ToastMessageAttribute>
{
	UILabel messageLabel;
	void Awake()
	{
		messageLabel = transform.Find("message").GetComponent<UILabel>();
	}

	public void Show(string message = null, float time = 3)
	{
		UIOpen(OPTION.UICloser, null);

		if (string.IsNullOrEmpty(message) || time < 0)
		{
			UIClose();
		}
		else
		{
			messageLabel.text = message;

			// Stopping the timer first means a new message shown while one is open gets the full
			// time again.
			StopCoroutine("DisableCo");
			StartCoroutine("DisableCo", time);
		}
	}

	IEnumerator DisableCo(float time)
	{
		yield return new WaitForSeconds(time);
		UIClose();
	}

	protected override bool Clear()
	{
		messageLabel.text = string.Empty;
		return true;
	}

}
