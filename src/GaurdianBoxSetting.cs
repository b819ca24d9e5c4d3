/*
 * Manages one guardian slot: a parent transform, its "bg" and "num" placeholder children, and a
 * GuardianBox_General that is built on first use. SetParentTr must run first so the placeholders
 * get collected. RefreshGuardianBox then shows the placeholders for an empty slot, or hides them
 * and creates or reinitializes the box through BoxFctoryManager. The eid overload looks the
 * guardian up, the array overload stamps the slot index, and both end in the single-slot overload.
 */
using UnityEngine;
using System.Collections.Generic;

public class GaurdianBoxSetting
{	
	public GuardianBox_General 			guardianBox_General;
	public List<Transform> 				childTrs = new List<Transform>(2);			//백지 상자, 갯수 
	public Transform 					parentTr;		
	public DATA_GUARDIAN_INFO 			data_guardian_info;
	public Boxinterface.OnClickFn 		onClickFn;

	//---------------------------------------------------------------------------------------
	public void Clear()
	{
		// Dropping the data reference here means a later refresh must supply the guardian data
		// again.
		if(guardianBox_General != null)
			UnityEngine.GameObject.Destroy(guardianBox_General.gameObject);

		guardianBox_General = null;
		data_guardian_info = null;

	}//end Clear

	
	//---------------------------------------------------------------------------------------
	internal void VisibleBlankBox( bool visible )
	{
		for (int i=0; i < childTrs.Count; i++) 
			childTrs[i].gameObject.SetActive( visible );
	}

	//---------------------------------------------------------------------------------------	
	internal void SetChildTr()
	{
		// Placeholders are found by child name; both are shown for an empty slot and hidden once a
		// guardian fills it.
		childTrs.Add( parentTr.Find("bg") );
		childTrs.Add( parentTr.Find("num")  );

		childTrs.Remove(parentTr);
	}

	//---------------------------------------------------------------------------------------
	internal void SetParentTr (Transform tr)
	{
		parentTr = tr;

		SetChildTr ();
	}
	
	//---------------------------------------------------------------------------------------
	internal static void RefreshGuardianBox(GaurdianBoxSetting[] gaurdianBoxSettings, int index, DATA_GUARDIAN_INFO d,bool useSelfPanel = false)
	{
		GaurdianBoxSetting guardianSetting = gaurdianBoxSettings[index];

		// This changes the caller's data object so that it records which slot it was deployed
		// into.
		if(d != null)
			d.iDeployIndex = index;
		
		RefreshGuardianBox(guardianSetting, d,useSelfPanel);
	}

	//---------------------------------------------------------------------------------------
	internal static bool RefreshGuardianBox(GaurdianBoxSetting guardianSetting, DATA_GUARDIAN_INFO d,bool useSelfPanel = false)
	{		
		// A cid of 0 counts as empty, so the existing box is kept but cleared, and false tells the
		// caller nothing was shown.
		if (d == null || d.cid == 0 )
		{
			guardianSetting.VisibleBlankBox (true);
			if( guardianSetting.guardianBox_General != null )
				guardianSetting.guardianBox_General.ClearInfo();


			return false;
		} 
		else 
		{
			guardianSetting.VisibleBlankBox (false);
		}

		guardianSetting.data_guardian_info = d;
		
		Boxinterface.BoxBasicInfo basicBoxInfo = new Boxinterface.BoxBasicInfo(0);
		basicBoxInfo.ItemEID 		= guardianSetting.data_guardian_info.eid;
		basicBoxInfo.cbOnClickFn 	= guardianSetting.onClickFn;
		basicBoxInfo.UseSelfPanel                = useSelfPanel;
		// The box is created once under parentTr; later refreshes reinitialize the same instance,
		// and Clear is what forces a rebuild.
		if( guardianSetting.guardianBox_General == null )
		{
			guardianSetting.guardianBox_General = BoxFctoryManager.instance.
				CreateGuardianBox_General( basicBoxInfo, guardianSetting.data_guardian_info, guardianSetting.parentTr );
		}
		else
		{
			BoxFctoryManager.instance.InitGuardianBox_General( basicBoxInfo, guardianSetting.data_guardian_info, guardianSetting.guardianBox_General);
		}
		return true;
	}

	//---------------------------------------------------------------------------------------
	internal static Client.GuardianInfo RefreshGuardianBox(GaurdianBoxSetting[] gaurdianBoxSettings, long eid, int index,bool useSelfPanel = false)
	{
		// If the eid is not found, info stays null and the slot is refreshed as empty; the lookup
		// result is returned so callers can tell which case happened.
		Client.GuardianInfo gi = GHGlobal.instance.guardianInfoMap.GetByUID ( eid );				//guardian master db 함수, 파라미터로 온것을 가지고 있는지 확인
		DATA_GUARDIAN_INFO info = null;

		if( gi != null )
		{
			info = new DATA_GUARDIAN_INFO( gi );
		}
		RefreshGuardianBox(gaurdianBoxSettings, index, info,useSelfPanel);				//가디언 박스 갱신
		return gi;
	}
}//end
