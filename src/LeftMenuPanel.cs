/*
 * Toggles the left slide-out menu by playing its animation forward to open and backward to close,
 * and rotates the arrow icon to match. While the clip runs, the three menu buttons ignore clicks
 * and isUpDownCan blocks further toggles. A coroutine restores both once the clip stops and
 * another 0.1 seconds pass. Opening also disables the chat UI camera, and closing enables it
 * again.
 */
using UnityEngine;
using System.Collections;

public class LeftMenuPanel : MonoBehaviour
{
	/// <summary>
	/// Set by the first panel to wake; OnDestroy clears it.
	/// </summary>
	public static LeftMenuPanel instance;
	public bool isMenuOn;
	Transform arrowIcon;
	
	Transform menuPanel;

	MenuHomeButton BtnOption;
	MenuHomeButton BtnFriend;
	MenuHomeButton BtnChangeHero;

	/// <summary>
	/// False while an open or close animation runs, so OnClick ignores repeated taps.
	/// </summary>
	bool isUpDownCan = true;

	private string animationFIleName;


	Camera chattingCamera;
	UICamera chattingUICamera;
	GameObject chattingCameraObj;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		arrowIcon = transform.FindChild ("ArrowIcon");

		menuPanel = transform.parent.FindChild("Menu");
		BtnOption = menuPanel.transform.FindChild("BtnOption").GetComponent<MenuHomeButton>();
		BtnFriend = menuPanel.transform.FindChild("BtnFriend").GetComponent<MenuHomeButton>();
		BtnChangeHero = menuPanel.transform.FindChild("BtnChangeHero").GetComponent<MenuHomeButton>();
        animationFIleName = "leftMenu";

    }

    void OnDestroy()
    {
		if (instance)
		{
			instance = null;
		}
    }

    void OnClick()
    {
		// Clicks do nothing before the stage starts. When the menu is disabled globally, a
		// maintenance notice is shown instead.
		if (!StagePropertie.IsStageStart)
		{
			return;	
		}
		if (!GHGlobal.instance.useMenu)
		{
			MenuBtnUI.ShowMaintainance();
			return;	
		}

		if(!isUpDownCan)
		return;

		// The buttons stay unclickable until WaitMenuBtnClickOn or HideSubMenu enables them again.
		DontClickMenuBtn (false);

		if(isMenuOn)
			HideSubMenu();
		else
		{
			ShowSubMenu();

			if(MenuBtnUI.instance)
			{
				MenuBtnUI.instance.HeroGuardianStoneInfoOff();
			}
		}

		if( MenuBtnTopUI.instance )
		{
			MenuBtnTopUI.instance.RefreshAllNewAlarm();
		}

    }

    void ShowSubMenu()
    {
        menuPanel.GetComponent<Animation>()[animationFIleName].time = 0f;
        menuPanel.GetComponent<Animation>()[animationFIleName].speed = 1f;
		isMenuOn = true;
        menuPanel.GetComponent<Animation>().Play(animationFIleName);
        arrowIcon.localRotation = Quaternion.Euler (0,0,180);

		StartCoroutine (WaitMenuBtnClickOn ());

		// If the chat camera is missing, the method returns early, and any camera found on an
		// earlier open is kept for HideSubMenu.
		GameObject tempChattingCameraObj = GameObject.Find("ChattingUIRoot/ChattingUI/Camera");
		if (tempChattingCameraObj == null)
			return;

		chattingCameraObj = tempChattingCameraObj;
		if(chattingCameraObj != null)
		{
			chattingCamera =  GameObject.Find("ChattingUIRoot/ChattingUI/Camera").GetComponent<Camera>();
			chattingUICamera =  GameObject.Find("ChattingUIRoot/ChattingUI/Camera").GetComponent<UICamera>();
			
			chattingCamera.enabled = false;
			chattingUICamera.enabled = false;
		}
		
    }


	public void HideSubMenu()
	{
		// Reverse playback starting at 0.1 seconds runs the clip back toward its start, which
		// closes the menu.
		menuPanel.GetComponent<Animation>()[animationFIleName].time = 0.1f;
		menuPanel.GetComponent<Animation>()[animationFIleName].speed = -1f;
		isMenuOn = false;
		menuPanel.GetComponent<Animation>().Play(animationFIleName);
		arrowIcon.localRotation = Quaternion.Euler (0,0,0);


		StartCoroutine (WaitMenuBtnClickOn ());
		if (chattingCameraObj != null)
		{
			chattingUICamera.enabled = true;

			chattingCamera.enabled = true;
		}

		// If the clip has already stopped, the buttons are enabled at once instead of waiting for
		// the coroutine.
		if(!menuPanel.GetComponent<Animation>().isPlaying)
		{
			DontClickMenuBtn(true);
		}

	}

	void DontClickMenuBtn(bool isBoolen)
	{
		BtnOption.isActive_Click(isBoolen);
		BtnFriend.isActive_Click(isBoolen);
		BtnChangeHero.isActive_Click(isBoolen);
	}

	IEnumerator WaitMenuBtnClickOn()
	{
		isUpDownCan = false;
		
		while (menuPanel.GetComponent<Animation>().isPlaying)
		{
			yield return null;
		}

		yield return new WaitForSeconds (0.1f);
		DontClickMenuBtn (true);
		isUpDownCan = true;
	}

	
	public void InitMenuBtn(bool isEnable)
	{
		isUpDownCan = isEnable;
		// Plays the clip backwards from time 0, so the panel stays at its start pose; isMenuOn is
		// left unchanged.
		menuPanel.GetComponent<Animation>()[animationFIleName].time = 0f;
		menuPanel.GetComponent<Animation>()[animationFIleName].speed = -1f;
		menuPanel.GetComponent<Animation>().Play(animationFIleName);

	}
}
