/*
 * Keeps the first instance in a static field, hides its object on Awake, and shows or hides it
 * through ShowWindow and MessageClose.
 */
using UnityEngine;

public class LwaShortage  : MonoBehaviour {
	public static LwaShortage instance = null;
	
	
	void Awake()
	{
		if(instance == null)
		{	
			instance = this;
		}
		this.gameObject.SetActive(false);
	}
	void OnEnable()
	{
		GHGlobal.UIScaleTween(this.gameObject);
	}
	void OnDestroy()
	{
		// Clears the shared field when any instance is destroyed, not only the one stored there.
		if(instance)
		{
			instance = null;
		}
	}
	public void ShowWindow()
	{
		this.gameObject.SetActive(true);
	}
	void MessageClose()
	{
		this.gameObject.SetActive(false);
	}
	

}
