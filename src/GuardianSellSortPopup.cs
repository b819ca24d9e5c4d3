/*
 * Runs a sort-choice popup singleton placed under the confirm UI's middle anchor. Each sort
 * handler calls the matching method on GuardianSellUI.instance and then hides the popup. Init
 * shows the popup, and SendClose hides it for Back key handling.
 */
using UnityEngine;

public class GuardianSellSortPopupAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
		}
	}
	
	public override string PrefabName
	{
		get
		{
			return "GuardianSellSortPopup";
		}
	}
	
	public override MessageVector3 LocalPosition
	{
		get
		{
			// A local z offset of -1480 and zero x and y.
			return new Vector3(0.0f, 0.0f, -1480f);
		}
	}
}


public class GuardianSellSortPopup : GHSingleton< GuardianSellSortPopup, GuardianSellSortPopupAttribute>
{
	public void Init()
	{
		gameObject.SetActive(true);
	}
	
	private void MessageGradeSort()
	{
		// The sort runs before the popup hides, so GuardianSellUI.instance must already exist.
		GuardianSellUI.instance.MessageGradeSort();
		gameObject.SetActive(false);
	}
	
	private void MessageLevelSort()
	{
		GuardianSellUI.instance.MessageLevelSort();
		gameObject.SetActive(false);
	}
	
	private void MessageNameSort()
	{
		GuardianSellUI.instance.MessageNameSort();
		gameObject.SetActive(false);
	}
	
	private void MessageDateSort()
	{
		GuardianSellUI.instance.MessageDateSort();
		gameObject.SetActive(false);
	}
	
	private void MessageElementSort()
	{
		GuardianSellUI.instance.MessageElementSort();
		gameObject.SetActive(false);
	}
	
	private void MessageClose()
	{
		gameObject.SetActive(false);		
	}
	
	// Back키 처리용
	public void SendClose()
	{
		MessageClose();
	}
}
