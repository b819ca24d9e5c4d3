/*
 * Points a UIButtonMessage, assigned or found on this object, at the scene object named
 * targetObjectName.
 */
using UnityEngine;

public class UIButtonMessageLinker : MonoBehaviour
{
	public string targetObjectName;
	public UIButtonMessage buttonMessage;

	void Start ()
	{
		if (!buttonMessage)
			buttonMessage = GetComponent<UIButtonMessage>();
		if (buttonMessage)
			buttonMessage.target = GameObject.Find (targetObjectName);
	}
}
