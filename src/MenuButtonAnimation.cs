/*
 * Shows or hides a sub-menu by playing its Animation's default clip forward or in reverse, with
 * isMenuOn recording which.
 */
using UnityEngine;

public class MenuButtonAnimation : MonoBehaviour
{
	public static MenuButtonAnimation instance;
	
	public GameObject subMenu;
    public bool isMenuOn;
	
	void OnDestroy()
	{
		// Clears the static reference only if it still points here, so a newer instance stays
		// registered.
		if (instance == this)
			instance = null;
	}
	
	void Awake()
	{
		instance = this;	
	}
	
	void OnClick()
	{
		if (isMenuOn)
			HideSubMenu();
		else 
		    ShowSubMenu();
	}
	
	void ShowSubMenu()
	{		
		subMenu.GetComponent<Animation>()[subMenu.GetComponent<Animation>().clip.name].time = 0;
		subMenu.GetComponent<Animation>()[subMenu.GetComponent<Animation>().clip.name].speed = 1;
		isMenuOn = true;
		subMenu.GetComponent<Animation>().Play();
	}
	
	public void HideSubMenu()
	{
		// Speed -1 plays the clip backward from 0.1 seconds toward its start.
		subMenu.GetComponent<Animation>()[subMenu.GetComponent<Animation>().clip.name].time = 0.1f;
		subMenu.GetComponent<Animation>()[subMenu.GetComponent<Animation>().clip.name].speed = -1;
		isMenuOn = false;
		subMenu.GetComponent<Animation>().Play();
	}
}
