/*
 * Runs the guardian evolution panel, which shows the user's five elemental stone counts and hands
 * the evolution list to FixEvolution. Init registers the panel for unload, wires the item-list UI
 * to the menu contents camera, caches the count labels, and then starts FixEvolution one frame
 * later. While the panel is enabled, a closer keyed by its instance id sits on the global UI close
 * stack, so a global close calls MessageClose. Stone counts live in GHGlobal: RefreshStoneCnt
 * copies them into the labels, GetStoneCnt parses them back from the labels, and SetStoneCnt
 * writes GHGlobal without touching the labels.
 */
using UnityEngine;
using System.Collections;

public class GuardianEvolutionAttribute : GHSingletonAttribute
{
	public override string		OrigianlPath	{ get{ return GHSingletonAttribute.MenuContentsUIMiddleAnchor; } }
	public override string		PrefabName		{ get{ return "GuardianEvolution"; } }
}

public class GuardianEvolution : GHSingleton<GuardianEvolution, GuardianEvolutionAttribute>
{
	private Transform		menuContentsUI;
	private Transform		menuMainItemListUI2;
	
	private UILabel FireCnt;
	private UILabel WaterCnt;
	private UILabel NatureCnt;
	private UILabel LightCnt;
	private UILabel DarkCnt;
	/// <summary>
	/// Guards only the five label lookups; the camera wiring in SettingPrefabs repeats on every
	/// Init.
	/// </summary>
	private bool		isSettingPrefabs = false;
	
	private void SettingPrefabs()
	{
		menuContentsUI = GameObject.Find("MenuContentsUI").transform;
		menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		
		Camera menuContentsUICamera = menuContentsUI.Find("Camera").GetComponent<Camera>();;
		
		UIAnchor menuMainItemListUIAncher = menuMainItemListUI2.GetComponentInChildren<UIAnchor>();
		// The list's anchor and viewport both take the menu contents camera, so the list is
		// positioned and clipped against the camera that renders the menu contents.
		menuMainItemListUIAncher.uiCamera = menuContentsUICamera;
		
		UIViewport menuMainItemListUIViewport = menuMainItemListUI2.GetComponentInChildren<UIViewport>();
		menuMainItemListUIViewport.sourceCamera = menuContentsUICamera;
		 
		 
		// The label lookups run once per instance and use paths under this panel's own transform.
		if( !isSettingPrefabs )
		{
			FireCnt = transform.FindChild("ElementalBase/Elementals/Fire/FireCnt").GetComponent<UILabel>();
			WaterCnt = transform.FindChild("ElementalBase/Elementals/Water/WaterCnt").GetComponent<UILabel>();
			NatureCnt = transform.FindChild("ElementalBase/Elementals/Nature/NatureCnt").GetComponent<UILabel>();
			LightCnt = transform.FindChild("ElementalBase/Elementals/Light/LightCnt").GetComponent<UILabel>();
			DarkCnt = transform.FindChild("ElementalBase/Elementals/Darkness/DarknessCnt").GetComponent<UILabel>();
			isSettingPrefabs = true;
		}
	}
	
	
	void OnEnable ()
	{
        GHGlobal.UIScaleTween(gameObject);

		// The closer is keyed by this object's instance id, and OnDisable removes it with the same
		// id, so exactly one entry exists while the panel is enabled.
		var closeUI = new GHGlobal.UICloser( gameObject.GetInstanceID() );
		closeUI.closeFn = MessageClose;
		closeUI.tr = this.transform;
		GHGlobal.PushUiCloserStack( closeUI);
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack( gameObject.GetInstanceID());
	}
	

    public void MessageClose()
	{
		// The guardian menu button is reset only while the guardian menu is on; the panel is
		// hidden either way.
		if( GuardianMenu.isOn == true )
		{
			MenuBtnUI.SetButton( MenuMainCastle.UIType.GuardianMenu, false);
		}
        gameObject.SetActive(false);
	}
	
	public void MessageHelpInfo()
	{
		gameObject.SetActive( false );
		MenuBtnUI.CloseButton( MenuMainCastle.UIType.GuardianMenu );    // 가디언 메뉴 UI 하단 버튼 상태 원상복귀.
		MenuBtnTopUI.instance.SetMode( MenuBtnTopUI.TopMenuMode.HelpInfoEvolution );
	}
	
	public void Init()
	{
        // Registers with the stage unload list before any scene lookups run.
        StagePropertie.RegisteUnload(this, false, null);
		
		SettingPrefabs();
		StartCoroutine( Refresh() );
	}
	
	private IEnumerator	Refresh()
	{
		// Waits one frame, so FixEvolution.instance.Init runs on the frame after Init and not
		// inside the Init call.
		yield return null;
		
		FixEvolution.instance.Init();		
	} 
	
	public void RefreshStoneCnt()
	{
		// Each label is written as a plain integer, which is the text GetStoneCnt later parses.
		FireCnt.text = string.Format("{0}", GHGlobal.instance.UserFireStone.Count);
		WaterCnt.text = string.Format("{0}", GHGlobal.instance.UserWaterStone.Count);
		NatureCnt.text = string.Format("{0}", GHGlobal.instance.UserNatureStone.Count);
		LightCnt.text = string.Format("{0}", GHGlobal.instance.UserLightStone.Count);
		DarkCnt.text = string.Format("{0}", GHGlobal.instance.UserDarkStone.Count);
	}
	
	/// <summary>
	/// Reads the labels rather than GHGlobal, so the result is the value from the last
	/// RefreshStoneCnt. For example, if the fire count was 3 at the last refresh and SetStoneCnt
	/// later set it to 5, this still returns 3 for Fire. Any element outside the five cases returns
	/// 0.
	/// </summary>
	public int GetStoneCnt(Attackable.MonsterElement Type)
	{
		switch(Type)
		{
		case Attackable.MonsterElement.Fire: return int.Parse(FireCnt.text);
		case Attackable.MonsterElement.Water: return int.Parse(WaterCnt.text);
		case Attackable.MonsterElement.Nature: return int.Parse(NatureCnt.text);
		case Attackable.MonsterElement.Light: return int.Parse(LightCnt.text);
		case Attackable.MonsterElement.Darkness: return int.Parse(DarkCnt.text);
		}
		
		return 0;
	}
	
	/// <summary>
	/// Updates only the stored GHGlobal count, and any other element is ignored; the labels keep
	/// showing the old value until RefreshStoneCnt runs.
	/// </summary>
	public void SetStoneCnt (Attackable.MonsterElement Type, int count)
	{
		switch(Type)
		{
		case Attackable.MonsterElement.Fire: GHGlobal.instance.UserFireStone.Count = count; break;
		case Attackable.MonsterElement.Water: GHGlobal.instance.UserWaterStone.Count = count; break;
		case Attackable.MonsterElement.Nature: GHGlobal.instance.UserNatureStone.Count = count; break;
		case Attackable.MonsterElement.Light: GHGlobal.instance.UserLightStone.Count = count; break;
		case Attackable.MonsterElement.Darkness: GHGlobal.instance.UserDarkStone.Count = count; break;
		}
	}
	
	/// <summary>
	/// Uses the same stone ids, 510001 to 510005 for fire, water, nature, light and dark, that
	/// GuardianEvolutionResult uses to choose its rune effect. An unknown id changes nothing.
	/// </summary>
	public void SetStoneCnt (int StoneID, int count)
	{
		switch(StoneID)
		{
		case 510001: GHGlobal.instance.UserFireStone.Count = count; break;
		case 510002: GHGlobal.instance.UserWaterStone.Count = count; break;
		case 510003: GHGlobal.instance.UserNatureStone.Count = count; break;
		case 510004: GHGlobal.instance.UserLightStone.Count = count; break;
		case 510005: GHGlobal.instance.UserDarkStone.Count = count; break;
		}
	}
}
