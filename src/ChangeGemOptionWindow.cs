/*
 * Drives a gem option-change popup: ShowItem binds a gem slot, caches child widgets once, picks
 * the normal or special tab and shows the gem's icon, name and current option text. Each tab
 * refresh reads the stone cost from a code table indexed by gem grade, colours the cost by whether
 * the user holds enough stones, and points the confirm button at ConfirmNormal or ConfirmSpecial.
 * Confirming opens a modal dialog whose Yes callback starts the change on the castle menu with
 * mode 0 or 1. RefreshUI takes the updated slot, moves the previous option text into the first
 * label and writes the new one into the second.
 */
using UnityEngine;
using Server;

/// <summary>
/// OnDestroy clears the shared singleton instance only while it still points at this object, so a
/// newer window is not unregistered by an older one being destroyed.
/// </summary>
public class ChangeGemOptionWindow : GHSingleton<ChangeGemOptionWindow, ChangeGemOptionWindowAttribute>
{
	/// <summary>
	/// In ShowItem, Normal and Special choose which tab is drawn first; OnlySpecial draws the
	/// special tab and routes clicks on the normal tab to TabNormalImpossible; None falls to the
	/// default branch, which only prints a message.
	/// </summary>
	public enum TabType
	{
		None,
		Normal,
		Special,
		OnlySpecial
	}

	UITexture			itemIcon;
	UITexture			itemIconBg;
	TextMesh			itemName;
	UILabel				m_HaveStoneCount;
	UILabel				m_NeedStoneCount;
	TextMesh			m_tabNormalText;
	TextMesh			m_tabSpecialText;
	UISprite			m_tabNormalBg;
	UISprite			m_tabSpecialBg;
	TextMesh			m_textTabExplain;
	UILabel				m_textCurrentOptionA1;
	UILabel				m_textCurrentOptionB1;
	GameObject			m_ConfirmButton;

	/// <summary>
	/// Starts as Normal but is overwritten on every ShowItem call.
	/// </summary>
	public TabType		tabType = TabType.Normal;
	
	GlobalData.GemInfoAttribute			gemInfo;
	Client.GemInventorySlotData			gemInventorySlotData;	
	/// <summary>
	/// Cached from the gem in ShowItem and used by both tab refreshes as the index into the cost
	/// arrays, so ShowItem must run before either tab is drawn.
	/// </summary>
	int				grade;
	int				currentEnchantGrade;
	/// <summary>
	/// Guards SettingPrefabs so the child lookups run once per window object, on the first
	/// ShowItem.
	/// </summary>
	bool			isSettingPrefab				= false;
	string			gemSkillInfo				= string.Empty;
	float			gemSkillLevelStat			= 0.0f;
	
	void OnDestroy()
	{
		if(GHSingleton< ChangeGemOptionWindow, ChangeGemOptionWindowAttribute >.m_instance == this)
			GHSingleton< ChangeGemOptionWindow, ChangeGemOptionWindowAttribute >.instance = null;

		GHGlobal.Release( itemIcon );
	}

	/// <summary>
	/// Each lookup is by child path; if a child is missing, FindChild returns null and the chained
	/// GetComponent throws, so these paths must match the prefab hierarchy.
	/// </summary>
	void SettingPrefabs()
	{
		itemIcon 				= transform.FindChild( "itemIcon" ).GetComponent<UITexture>();
		itemIconBg 				= transform.FindChild( "itemIconBG" ).GetComponent<UITexture>();
		itemName 				= transform.FindChild( "itemName" ).GetComponent<TextMesh>();
		m_HaveStoneCount		= transform.FindChild( "HaveEnchantStone/lbl_enchantStoneCount" ).GetComponent<UILabel>();
		m_NeedStoneCount		= transform.FindChild( "TabInfo/ConfirmButton/lbl_needCostCount" ).GetComponent<UILabel>();
		m_tabNormalText			= transform.FindChild( "NormalTabBtn/Text" ).GetComponent<TextMesh>();
		m_tabSpecialText		= transform.FindChild( "SpecialTabBtn/Text" ).GetComponent<TextMesh>();
		m_tabNormalBg			= transform.FindChild( "NormalTabBtn/Background" ).GetComponent<UISprite>();
		m_tabSpecialBg			= transform.FindChild( "SpecialTabBtn/Background" ).GetComponent<UISprite>();
		m_textTabExplain		= transform.FindChild( "TabInfo/StaticText" ).GetComponent<TextMesh>();
		m_textCurrentOptionA1	= transform.FindChild( "Text_CurrentOptionA1" ).GetComponent<UILabel>();
		m_textCurrentOptionB1	= transform.FindChild( "Text_CurrentOptionB1" ).GetComponent<UILabel>();
		m_ConfirmButton			= transform.FindChild( "TabInfo/ConfirmButton" ).gameObject;
	}

	/// <summary>
	/// Registers a closer keyed by this object's instance ID with Cancle as its close function;
	/// OnDisable removes it by the same ID, so each enable is paired with one removal.
	/// </summary>
	void OnEnable()
	{
		GHGlobal.UIScaleTween( gameObject );

		GHGlobal.UICloser uiCloser  = new GHGlobal.UICloser( gameObject.GetInstanceID() );
		uiCloser.closeFn = Cancle;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack( uiCloser );
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack( gameObject.GetInstanceID() );
	}
	
	/// <summary>
	/// Widgets are resolved first because every step after this writes to them.
	/// </summary>
	public void ShowItem( Client.GemInventorySlotData gemInventorySlotData, TabType changeOptionTabType )
	{
		StagePropertie.RegisteUnload( this, false );

		if(	isSettingPrefab == false)
		{
			SettingPrefabs();
			isSettingPrefab	= true;
		}

		MenuChracterSceneRoot.currentActiveWindow			= gameObject;

		this.gemInventorySlotData							= gemInventorySlotData;
		gemInfo												= gemInventorySlotData.attribute;
		grade												= gemInfo.GemGrade;
		tabType												= changeOptionTabType;
		// Shows the number of enchant stones the user holds, the same Count that the tab refreshes
		// compare against the cost.
		m_HaveStoneCount.text								= string.Format( "{0}", GHGlobal.instance.UserEnchantStone.Count );
		m_textCurrentOptionA1.text							= string.Empty;
		m_textCurrentOptionB1.text							= string.Empty;
		// The component sits on the parent of the normal tab's background, the normal tab button;
		// its functionName decides what a click on that tab calls, so for OnlySpecial a click only
		// shows a notice.
		SendMessageParent		SendMessageParent			= m_tabNormalBg.transform.parent.GetComponent<SendMessageParent>();

		switch( tabType )
		{
		case TabType.Normal:
			TabNormalRefresh();
			SendMessageParent.functionName	= "TabNormalRefresh";
			break;
		case TabType.Special:
			TabSpecialRefresh();
			SendMessageParent.functionName	= "TabNormalRefresh";
			break;
		case TabType.OnlySpecial:
			TabSpecialRefresh();
			SendMessageParent.functionName	= "TabNormalImpossible";
			break;
		default:
			print( "TabType이 없습니다." );
			break;
		}
		
		// The icon name is the gem's IconIndex followed by the shape string derived from iStyle;
		// both textures load through coroutines started on the BundleManager object.
		string		gemIconTextureString				= string.Format( "{0}{1}", gemInventorySlotData.attribute.IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle( gemInventorySlotData.iStyle ) );
		BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad( itemIcon, gemIconTextureString, StagePropertie.AlphaTest ) );
		BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad( itemIconBg, GlobalData.GemInfoAttribute.LoadIconBgStringByGrade(grade), StagePropertie.AlphaTest ) );

		// PartsType 0 takes its shape name from the weapon table and 1 from the armor table; any
		// other value leaves itemName with its previous text.
		if(		gemInfo.PartsType == 0 )
		{
			itemName.text									= string.Format( GetLoc.Get( gemInfo.Name ),  GlobalData.GemInfoAttribute.GetShapeNameFromiStyleWeaponGem( gemInventorySlotData.iStyle ) );
		}
		else if( 
				gemInfo.PartsType == 1 )
		{
			itemName.text									= string.Format( GetLoc.Get( gemInfo.Name ),  GlobalData.GemInfoAttribute.GetShapeNameFromiStyleArmorGem( gemInventorySlotData.iStyle ) );
		}

		// The value is computed before the text key, then substituted into the localized format
		// string for the current option label.
		gemSkillLevelStat									= GetGemSkillValue();
		gemSkillInfo										= CreateGemSkillText();
		m_textCurrentOptionA1.text							= string.Format( GetLoc.Get( gemSkillInfo ), gemSkillLevelStat );
		// The second label is left empty on purpose: RefreshUI checks for that to know the first
		// result after ShowItem has not arrived yet.
		m_textCurrentOptionB1.text							= string.Empty;
	}

	/// <summary>
	/// The first call after ShowItem finds the second label empty and fills it; later calls copy it
	/// into the first label before writing the new text, so the first label holds the previous
	/// option and the second the newest one.
	/// </summary>
	public void RefreshUI( Client.GemInventorySlotData _gemInventorySlotData )
	{
		// Skipped when the widget has not been resolved yet, for example if RefreshUI runs before
		// any ShowItem.
		if( m_HaveStoneCount )
			m_HaveStoneCount.text 	= GHGlobal.instance.UserEnchantStone.ToString();

		gemInventorySlotData	= _gemInventorySlotData;

		if( m_textCurrentOptionB1.text == string.Empty )
		{
			gemSkillLevelStat										= GetGemSkillValue();
			gemSkillInfo											= CreateGemSkillText();
			m_textCurrentOptionB1.text								= string.Format( GetLoc.Get( gemSkillInfo ), gemSkillLevelStat );
		}
		else
		{
			m_textCurrentOptionA1.text								= m_textCurrentOptionB1.text;
			gemSkillLevelStat										= GetGemSkillValue();
			gemSkillInfo											= CreateGemSkillText();
			m_textCurrentOptionB1.text								= string.Format( GetLoc.Get( gemSkillInfo ), gemSkillLevelStat );
		}

		//0903 옵션 변경에 대한 현황을 인벤토리에 반영.
		if( GHSingleton< GemInventoryUI, GemInventoryUIAttribute >.IsInitInstance )
		{
			// Redraws the gem inventory with its own current tab and mode so the changed option
			// shows there too.
			GHSingleton< GemInventoryUI, GemInventoryUIAttribute >.instance.TapRefreshUI( GHSingleton< GemInventoryUI, GemInventoryUIAttribute >.instance.InvenTapType, GHSingleton< GemInventoryUI, GemInventoryUIAttribute >.instance.InvenMode );
		}
	}
	
	/// <summary>
	/// Only recolours the cost label; the confirm button's target is left unchanged.
	/// </summary>
	void IsChangeEnable( bool isEnable )
	{
		m_NeedStoneCount.color	= ( isEnable == false ) ? new Color( 255, 0, 0 ) : new Color( 255, 255, 255 );
	}

	/// <summary>
	/// Deactivating the object triggers OnDisable, which drops this window's closer; the GemCraftUI
	/// flags are reset only when that UI exists.
	/// </summary>
	void Cancle()
	{
		gameObject.SetActive( false );

		//0916 [GemCraftUI] 이벤트의 SetActive(false) 시 마다 작업이 아니라 옵션창이 닫혀있는 형태일 때만 처리해 쓸데없는 지연 최소화
		if( GHSingleton< GemCraftUI, GemCraftUIAttribute >.IsInitInstance )
		{
			GHSingleton< GemCraftUI, GemCraftUIAttribute >.instance.changeLeft		= false;
			GHSingleton< GemCraftUI, GemCraftUIAttribute >.instance.changeMid		= false;
			GHSingleton< GemCraftUI, GemCraftUIAttribute >.instance.changeRight		= false;
		}
	}
	
	void ConfirmNormal()
	{
		int grade				= gemInventorySlotData.attribute.GemGrade;
		// The cost is the grade-th entry of the normal option-change code array parsed as an int;
		// for grade 2 it is the third entry, and a non-numeric entry makes int.Parse throw.
		int cost				= int.Parse( CodeMGR.GetCode( "Gem", "OptionChange", true )[grade] );

		ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ]
			.ShowConfirmUI( ConfirmNormalCB
							, GetLoc.Get( "_일반변경" )
							, string.Format( GetLoc.Get( "_강화석소모옵션변경" ), cost )
							, Modalable.ModalType.Modal );
	}
	
	void ConfirmSpecial()
	{
		int grade				= gemInventorySlotData.attribute.GemGrade;
		// Same lookup as ConfirmNormal but from the special option-change array.
		int cost				= int.Parse( CodeMGR.GetCode( "Gem", "Option2Change", true )[grade] );

		ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ]
			.ShowConfirmUI( ConfirmSpecialCB
							, GetLoc.Get( "_특수변경" )
							, string.Format( GetLoc.Get( "_강화석소모옵션변경" ), cost )
							, Modalable.ModalType.Modal );
	}
	
	void ConfirmNormalCB( ConfirmUI.QueryType queryType )
	{
		// Any answer other than Yes closes the dialog without starting a change.
		if( queryType != ConfirmUI.QueryType.Yes )
			return;

		// Mode 0 requests a normal option change for the bound slot; ConfirmSpecialCB passes 1 for
		// a special change.
		MenuMainCastle.instance.ChangeGemOptionStart( gameObject, gemInventorySlotData, 0 );
	}
	
	void ConfirmSpecialCB( ConfirmUI.QueryType queryType )
	{
		if( queryType != ConfirmUI.QueryType.Yes )
			return;
		
		MenuMainCastle.instance.ChangeGemOptionStart( gameObject, gemInventorySlotData, 1 );
	}
	
	/// <summary>
	/// Highlights the normal tab and dims the special one, then shows the normal explanation and
	/// cost.
	/// </summary>
	void TabNormalRefresh()
	{
		m_tabNormalText.transform.GetComponent<MaterialConfig>().ChangeFontColor( UIColor.Yellow );
		m_tabNormalBg.spriteName				= "BtnTabAActive";
		
		m_tabSpecialText.transform.GetComponent<MaterialConfig>().ChangeFontColor( UIColor.gray150 );
		m_tabSpecialBg.spriteName				= "BtnTabADeactive";
		
		m_textTabExplain.text					= GetLoc.Get( "_일반옵션변경경고" );
		m_NeedStoneCount.text					= CodeMGR.GetCode( "Gem", "OptionChange", true )[grade];
		
		// The button is coloured as unavailable when the held stone count is below the parsed
		// cost, e.g. 3 stones against a cost of 5.
		if(GHGlobal.instance.UserEnchantStone.Count < int.Parse( CodeMGR.GetCode( "Gem", "OptionChange", true )[grade] ))
			IsChangeEnable( false );
		else
			IsChangeEnable( true );

		// Makes the confirm button open the normal confirmation dialog.
		m_ConfirmButton.GetComponent<SendMessageCntParent>().functionName	= "ConfirmNormal";
	}
	
	/// <summary>
	/// Mirror of TabNormalRefresh using the special cost array and confirm handler.
	/// </summary>
	void TabSpecialRefresh()
	{
		m_tabNormalText.transform.GetComponent<MaterialConfig>().ChangeFontColor( UIColor.gray150 );
		m_tabNormalBg.spriteName				= "BtnTabADeactive";
		
		m_tabSpecialText.transform.GetComponent<MaterialConfig>().ChangeFontColor( UIColor.Yellow );
		m_tabSpecialBg.spriteName				= "BtnTabAActive";
		
		m_textTabExplain.text					= GetLoc.Get( "_특수옵션변경경고" );
		m_NeedStoneCount.text					= CodeMGR.GetCode( "Gem", "Option2Change", true )[grade];
		
		if(GHGlobal.instance.UserEnchantStone.Count < int.Parse( CodeMGR.GetCode( "Gem", "Option2Change", true )[grade] ))
			IsChangeEnable( false );
		else
			IsChangeEnable( true );
		
		m_ConfirmButton.GetComponent<SendMessageCntParent>().functionName	= "ConfirmSpecial";
	}
	
	/// <summary>
	/// Shows a notice with no callback; the tab state stays unchanged.
	/// </summary>
	void TabNormalImpossible()
	{
		ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get( "안내" ),  GetLoc.Get( "_일반변경불가" ) );
	}

	// 보석 옵션에 대한 설명 출력.
	string CreateGemSkillText()
	{
		string		gemSkillInfo		= string.Empty;
		
		// A grade of 0 or less yields an empty text key, so the option label gets an empty format.
		if( gemInventorySlotData.attribute.GemGrade > 0 )
			gemSkillInfo				= GlobalData.GemSkillAttribute.GetGemSkillTypeExplain( gemInventorySlotData.attribute.HunterType, gemInventorySlotData.iOptionType1 );
		
		return gemSkillInfo;
	}

	// 보석 수치 값에 대한 반환.
	float GetGemSkillValue()
	{
		float			valueLevel1		= 0.0f;

		// Option types of 0 or less return 0; otherwise the type must exist in
		// gemSkillAttributesMap or the indexer throws.
		if( gemInventorySlotData.iOptionType1 > 0 )
		{
			GlobalData.GemSkillAttribute	gemSkillAttribute		= GlobalData.instance.gemSkillAttributesMap[ gemInventorySlotData.iOptionType1 ];
			print( gemSkillAttribute.OptionLevel1 );
			// Converts the slot's option level into the displayed value using that option's
			// attribute data.
			valueLevel1					= GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level( gemSkillAttribute, gemInventorySlotData.iOptionLev1 );
		}

		return valueLevel1;
	}
}
