/*
 * Runs the guardian limit-break ("exceed") screen. Init looks up the target guardian and gathers
 * UI nodes. It builds the main icon and points the shared material-list camera at this screen. For
 * the Exceed type it also fills the level labels, the grid of eligible material guardians, the
 * skill icons and the exp gauge. SetMaterial toggles chosen boxes in listSelectedMaterial and
 * recomputes the projected level and gold cost. MessagePlayExceed checks for blockers and sends
 * the request. On a result of 1, material clones fly into the main icon, consumed guardians leave
 * the global maps, and the result window opens. MessageClose tears the screen down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Server.MsgStruct;
using System.Linq;
using Client;

/// <summary>
/// Most UI fields are null until Init runs with a non-zero UID that resolves to a guardian. The
/// Exceed-only fields (gauge, labels, iconParent, skill icons) are filled only when the type is
/// Exceed.
/// </summary>
public class GuardianExtraGrowth : GHSingleton<GuardianExtraGrowth, GuardianExtraGrowthAttribute> {

	// 동시에 존재하는 스킬 아이콘 갯수, 변경 불가
	private const int SKILL_ICON_COUNT = 12;

	// 진화 종류
	public enum ExtraGrowthType
	{
		None = 0,
		Awakening,
		Exceed,
	}

	/// <summary>
	/// Init sets this field and MessageClose resets it to None. GetIsExtraGrowth reads it together
	/// with the object's active state.
	/// </summary>
	public ExtraGrowthType currentGrowthType;				// 현재 진행중인 진화재료 ( None 이면 창이 닫힌 상태 )

	/// <summary>
	/// 선택된 (진화받을) 가디언
	/// </summary>
	public Client.GuardianInfo currentGuardianInfo;

	/// <summary>
	/// 비용계산 - 기본 비용
	/// </summary>
	private float baseCostExceed;
	/// <summary>
	/// 비용계산 - 재료 1개 당 추가 비용
	/// </summary>
	private float addedCostExceed;
	
	/// <summary>
	/// 한계돌파 설명 UI :  인연 업그레이드에 있는 PopUI에서 끌어옴 ( PopUI / GuardianBox_General)
	/// </summary>
	private GameObject _GuardianBox_General;		
	private UILabel textCost;				// 비용 텍스트
	private Transform iconParent;			// 선택한 메인 가디언의 아이콘이 출력되는 부모
	private Transform menuMainItemListUI;    // 진화 재료 고르기 UI 넣는 부모

	private Transform menuContentsUI;		// 메뉴 컨텐츠 UI 위치

	private UIDraggableCamera uIDraggableCamera = null ;
	private UIViewport uIViewport =null ;
	private Transform topLeft = null ;
	private Transform bottomRight =null ;
	private Transform cameraInitPosTr = null ;

	private UIAnchor m_ItemBoxUIAnchor = null ;

	private GameObject m_materialBox = null ;

	private Transform materialItemParent = null ;

	private Transform m_botdot = null ;

	private GameObject objectMainGuardian = null ;						// 한계돌파하는 가디언

	/// <summary>
	/// Holds every grid box made by ShowMaterialGuardian. They are destroyed by DestroyAllBox on
	/// close, or by AnimationCo after a successful exceed.
	/// </summary>
	private BetterList<GameObject> extraGrowthGuardianList = null ;		// 한계돌파 재료로 사라질 가디언들
	// 한계돌파 상태
	private UILabel textCurrentLevel;
	private UILabel textResultLevel;
	private UISprite iconArrow;

	private UILabel textExp;
	private UISprite gaugeExpBar;
	private Vector3 originGaugeScale;

	private UILabel textSelectedMaterial;

	private class SkillIconGroup
	{
		public GameObject _object = null;
		public UILabel _textLevel = null;
		public UISprite _iconLock = null;
		public UISprite _iconArrow = null;
		public UITexture _iconSkill = null ;
		public UISprite _iconBg = null ;

		public AwakeningIconInfo _iconInfo = null;
	}

	/// <summary>
	/// Slots are created on the first SettingPrefabExceed and reused on later openings, so the
	/// added UITexture components persist across openings.
	/// </summary>
	SkillIconGroup[] skillIconGroups = new SkillIconGroup[SKILL_ICON_COUNT];

	// 진화 가디언 정보
	GlobalData.ExceedAttribute currentExceedAttribute = null;

	// 예상되는 레벨
	int saveEstimateLevel;
	
	// 정렬된 가디언 리스트
	List<Client.GuardianInfo> sortedGuardianList = new List<Client.GuardianInfo>();
	// 돌파 스킬 정보 리스트
	List<GlobalData.ExceedValue> listCurrentGuardianExceedValue = new List<GlobalData.ExceedValue>();

	/// <summary>
	/// Carries the projected exp, the required exp for that level and the projected level into
	/// ShowGaugeAnimation.
	/// </summary>
	public class GaugeAnimationInfo
	{
		public float currentExp;
		public float maxExp;
		public int currentLevel;
		public bool isPlaying;

		public GaugeAnimationInfo(float _cExp, float _mExp, int _cLevel)
		{
			currentExp = _cExp;
			maxExp = _mExp;
			currentLevel = _cLevel;
			isPlaying = false;
		}
	}


	/// <summary>
	/// The chosen material boxes, kept in selection order. SetMaterial caps the list at 10. The
	/// request message and the fly-in animation both follow this order.
	/// </summary>
	List<GuardianBox> listSelectedMaterial = new List<GuardianBox>();

	// 사용한 골드
	float goldUseExceed =0f ;

	// 이펙트 
	GameObject m_effectPrefab = null ;


	/// <summary>
	/// The list is created here so DestroyAllBox and ShowMaterialGuardian can use it before any
	/// Init.
	/// </summary>
	public GuardianExtraGrowth() {
		extraGrowthGuardianList = new BetterList<GameObject> ();
	}

	/// <summary>
	/// True only while the object is active in the hierarchy and a growth type other than None is
	/// set.
	/// </summary>
	public bool GetIsExtraGrowth()
	{
		if ( !gameObject.activeInHierarchy )
		{
			return false;
		}

		if ( currentGrowthType == GuardianExtraGrowth.ExtraGrowthType.None )
		{
			return false ;
		}

		return true ;
	}

	public void Init ( ExtraGrowthType _type , long _guardianUID )
	{
		// A zero UID returns before any field is touched, so the screen stays hidden.
		if ( _guardianUID == 0)
		{
			return ;
		}

		// 종류 설정
		currentGrowthType = _type;

		// 받을 가디언 정보 설정
		currentGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID( _guardianUID ) ;
		if ( currentGuardianInfo == null )
		{
			return ;
		}	

		// 핸드폰 뒤로가기 키에 대한 처리를 진행
		StagePropertie.RegisteUnload(this); 	

		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.GuardianExtraGrowth);

		// 위치 선정
		SettingPrefab() ;

		// 메인 가디언 설정
		SetCurrentGuardian() ;

		// Must run after SettingPrefab, which fetches the viewport, anchor and camera that this
		// call configures.
		SetSubCamera() ;

		// UI 을 킨다
		gameObject.SetActive(true);

		// Both values come from the "ExceedGuardian"/"Gold" code-table entry: index 0 is the base
		// cost and index 1 is the per-material factor. SetMaterial multiplies them. They are
		// re-read on every Init.
		baseCostExceed = GHGlobal.GetCodeTableReturnFloatValue ( "ExceedGuardian" , "Gold" , 0 ) ;
		addedCostExceed = GHGlobal.GetCodeTableReturnFloatValue ( "ExceedGuardian" , "Gold" , 1 ) ;

		// Only Exceed builds type-specific UI. For Awakening, only the common parts set up above
		// exist.
		switch ( _type )
		{
		case ExtraGrowthType.Exceed :
			SetExceedUI () ;
			break;
		case ExtraGrowthType.Awakening :
			break ;
		}
	}

	// UI 에 필요한 Prefab 들 정보
	private void SettingPrefab()
	{
		// Nodes are found by fixed hierarchy paths on every opening. The material camera, anchor
		// and list live under the shared MenuMainItemListUI object, which MessageClose hands back
		// to the guardian list.
		textCost = transform.Find ( "CommonInfo/Right_Info/Cost_Gold/Cost_Text" ).GetComponent<UILabel>() ;
		_GuardianBox_General = BoxFctoryManager.instance.GetGuardianBox_General () ;
		menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
		menuContentsUI = GameObject.Find("MenuContentsUI").transform;

		uIDraggableCamera = menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>() ;
	 	uIViewport = menuMainItemListUI.Find("Camera").GetComponent<UIViewport>() ;
		m_ItemBoxUIAnchor = menuMainItemListUI.Find("AnchorCenter").GetComponent<UIAnchor>() ;

		topLeft = menuContentsUI.Find("Camera/CameraArea/GuardianExtraGrowthArea/TopLeft").transform ;
		bottomRight = menuContentsUI.Find("Camera/CameraArea/GuardianExtraGrowthArea/BottomRight").transform ;
		cameraInitPosTr = menuContentsUI.Find("Camera/CameraArea/GuardianExtraGrowthArea/CameraInitPos").transform ;

		// m_materialBox is the template cloned for each material. BotDot is later moved onto the
		// last grid box.
		m_materialBox = menuMainItemListUI.Find("AnchorCenter/Panel/GuardianItem").transform.gameObject;
		materialItemParent = menuMainItemListUI.Find("AnchorCenter/Panel/ListGroup/ExtraGrowthMaterialList");
		m_botdot = menuMainItemListUI.Find("AnchorCenter/Panel/ListGroup/ExtraGrowthMaterialList/BotDot");



		// 행동양식에 따라서 다른 프리펩이 세팅됨
		switch ( currentGrowthType )
		{
		case ExtraGrowthType.Exceed :
			SettingPrefabExceed () ;
			break;
		case ExtraGrowthType.Awakening :
			break ;		
		}
	}

	// 가디언 (가디언 아이콘) 을 지정한다
	private void SetCurrentGuardian()
	{
		// iconParent is assigned only in SettingPrefabExceed, so this call depends on
		// SettingPrefab having run for the Exceed type first.
		objectMainGuardian = TG.Instantiate(_GuardianBox_General, true);
		GuardianBox_General guardianBox = objectMainGuardian.GetComponent<GuardianBox_General>();

		Boxinterface.BoxBasicInfo boxInfo = new Boxinterface.BoxBasicInfo(0);
		boxInfo.ItemEID = currentGuardianInfo.itemUID;
		boxInfo.ItemCID = currentGuardianInfo.guardianID;
		boxInfo.nType = 5;
		boxInfo.nCount = 0;
		boxInfo.cbOnClickFn = null;
		boxInfo.cbOnPressFn = null;
		boxInfo.IsOnBecame = false;
		boxInfo.IsScroll = false;
		
		objectMainGuardian.transform.parent = iconParent;
		objectMainGuardian.transform.localPosition = new Vector3(0, 0, 0);
		objectMainGuardian.transform.localScale = Vector3.one;
		objectMainGuardian.SetActive(true);

		guardianBox.init(currentGuardianInfo, MyGuardianList.SortType.None, true, boxInfo, GuardianBox_General.BoxGroupType.eStarGroup, 0.0f);
		// Puts the icon on the same layer as iconParent so it is drawn by the camera that renders
		// that branch.
		NGUITools.SetLayer(objectMainGuardian, iconParent.gameObject.layer);
	}

	private void SetSubCamera()
	{
		// Clips the material list to the rectangle between the TopLeft and BottomRight markers.
		// The source camera is found through TG.FindParentCamera from this transform.
		uIViewport.topLeft = topLeft ;
		uIViewport.bottomRight = bottomRight ;
		uIViewport.sourceCamera = TG.FindParentCamera("Camera", transform );

		m_ItemBoxUIAnchor.uiCamera = TG.FindParentCamera("Camera" , transform) ;
		
		// Resets the scroll position to CameraInitPos on every opening. Dragging is then bounded
		// by the material boxes, until MessageClose restores the bounds to menuMainItemListUI.
		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition ;
		uIDraggableCamera.rootForBounds = materialItemParent ;
	}

	// - 닫을 때.
	public void MessageClose()
	{
		// Boxes are destroyed first. The gauge scale that SettingPrefabExceed collapsed is then
		// restored, and the type is set to None before deactivation. Last, the guardian list
		// reopens focused on this guardian.
		DestroyAllBox ();
		 gaugeExpBar.transform.localScale = originGaugeScale;
		currentGrowthType = ExtraGrowthType.None;
		gameObject.SetActive(false);

		uIDraggableCamera.rootForBounds = menuMainItemListUI ;

		MyGuardianList.instance.Init(currentGuardianInfo.itemUID, MyGuardianList.ListType.Normal);
	}

	void OnEnable()
	{
		// Registers a closer keyed by this object's instance ID that calls
		// MenuBtnTopUI.MessageHome. OnDisable removes the same key, so every enable/disable pair
		// balances.
		GHGlobal.PushUiCloserStack(
			new GHGlobal.UICloser(gameObject.GetInstanceID()) {
				closeFn = MenuBtnTopUI.instance.MessageHome,
				tr = transform
			}
		);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	// boxUI 를 전체 Destroy
	private void DestroyAllBox()
	{
		// Destroys the main icon and all grid boxes and clears the selection. Loaded skill
		// textures are dropped without disabling their components, and BotDot is hidden.
		Destroy(objectMainGuardian);

		if ( extraGrowthGuardianList  != null)
		{

			foreach ( GameObject guardianBoxObj in extraGrowthGuardianList )
			{
				// Unity's overloaded bool test skips boxes that were already destroyed.
				if ( guardianBoxObj )
				{
					Destroy(guardianBoxObj);
				}
			}
			extraGrowthGuardianList.Clear();
		}

		listSelectedMaterial.Clear();

		for ( int i = 0; i < SKILL_ICON_COUNT; i++ )
		{
			if ( skillIconGroups[i]._iconSkill != null )
			{
				skillIconGroups[i]._iconSkill.mainTexture = null ;
			}
		}
		m_botdot.gameObject.SetActive(false);
	}

	// UI 의 UI 정보들을 긁는다
	private void SettingPrefabExceed ()
	{
		// 정보 분리
		textCurrentLevel = transform.Find ( "ExceedInfo/Left_Info/Level/Current_Lv" ).GetComponent<UILabel>() ;
		// The result level and arrow stay hidden until a selection projects a level-up.
		textResultLevel = transform.Find ( "ExceedInfo/Left_Info/Level/Result_Lv" ).GetComponent<UILabel>() ;
		iconArrow = transform.Find ( "ExceedInfo/Left_Info/Level/iconArrowA" ).GetComponent<UISprite>() ;

		textResultLevel.enabled = false ;
		iconArrow.enabled = false ;

		textExp = transform.Find ( "ExceedInfo/Left_Info/Exp/Exp_NM" ).GetComponent<UILabel>() ;
		gaugeExpBar = transform.Find ( "ExceedInfo/Left_Info/Exp/ExpBar" ).GetComponent<UISprite>() ;
		// The original scale is saved before the bar is collapsed to zero width, so the first
		// gauge animation grows from empty. MessageClose puts the saved scale back.
		originGaugeScale = gaugeExpBar.transform.localScale ;
		gaugeExpBar.transform.localScale = new Vector3(0,originGaugeScale.y,originGaugeScale.z) ;

		iconParent = transform.Find ( "ExceedInfo/Left_Info/IconPosition" ).transform ;
		textSelectedMaterial = transform.Find( "ExceedInfo/Left_Info/Text_Exceed" ).GetComponent<UILabel>() ;

		// 스킬 아이콘들의 정보를 가져온다
		for ( int i = 0; i < SKILL_ICON_COUNT; i++)
		{
			if ( skillIconGroups[i] == null )
			{
				skillIconGroups[i] = new SkillIconGroup();
			}

			// Children named Skill_1 to Skill_12 map to slots 0 to 11.
			string temp = string.Format( "ExceedInfo/Right_Info/Skill_{0}" , i + 1 ) ;
			skillIconGroups[i]._object = transform.Find ( temp ).gameObject ;
			skillIconGroups[i]._textLevel = skillIconGroups[i]._object.transform.Find ( "Level").GetComponent<UILabel>();
			skillIconGroups[i]._iconLock = skillIconGroups[i]._object.transform.Find ( "iconLock").GetComponent<UISprite>();
			skillIconGroups[i]._iconLock.enabled = true ;
			skillIconGroups[i]._iconArrow = skillIconGroups[i]._object.transform.Find ( "Arrow").GetComponent<UISprite>();
			skillIconGroups[i]._iconArrow.alpha = 0.5f ;
			skillIconGroups[i]._iconBg = skillIconGroups[i]._object.transform.Find ( "SkBase").GetComponent<UISprite>();
			skillIconGroups[i]._iconInfo = skillIconGroups[i]._object.transform.Find ( "SkBase").GetComponent<AwakeningIconInfo>();
			// The UITexture is added only the first time. Adding it on every opening would stack
			// extra components on the same node.
			if ( skillIconGroups[i]._iconSkill == null )
			{
				skillIconGroups[i]._iconSkill = skillIconGroups[i]._object.transform.Find ( "SkillIcon").gameObject.AddComponent<UITexture> () ;			
			}
			// Kept hidden until ShowExceedSkillIcon loads an icon into it.
			skillIconGroups[i]._iconSkill.enabled = false;
		}
	}

	/// <summary>
	/// (한계돌파 UI) 을 설정한다 .
	/// 
	/// 잘못된 가디언이면 출력하지 않는다 
	/// </summary>
	public void SetExceedUI ()
	{
		// 기본 정보 보기
		SetBaseInfo () ;

		// If the guardian has no exceed data, only the counter and the current level label are
		// shown. The grid, skill icons and gauge are skipped.
		if ( SetMainGuardian () ){

			ShowMaterialGuardian () ;		
		}
		else
		{
			return ;
		}
		
		// 스킬아이콘 표시
		ShowExceedSkillIcon () ;

		RefreshExpGauge () ;
	}

	// UI - 기본 정보를 보여준다
	private void SetBaseInfo ()
	{
		// Starts the selected-material counter at 0 of the same 10 that SetMaterial enforces.
		textSelectedMaterial.text = string.Format("{0} ({1} / {2})", GetLoc.Get( "_GuardianList_2Line"), 0 ,10);
	}

	private bool IsFullLevel()
	{
		// Simulates feeding all selected materials. Each material's ExceedGuardianAddExp is added
		// to the stored exp, and a level is taken while the exp covers the "Exp{level}"
		// requirement. Levels above 11 reuse Exp11. For example, at level 2 with 30 exp, if Exp2
		// is 100 and Exp3 is 150 and the materials add 250, the total of 280 becomes 180 at level
		// 3 and then 30 at level 4. Requirements must be positive for the loop to end.
		float ___currentExp = currentGuardianInfo.exceedExp;
		int ___currentLevel = currentGuardianInfo.exceedLevel;

		string ___codetag = string.Empty;
		float ___RequireExp = 0f;

		if (___currentLevel>11)
		{
			___codetag = string.Format("Exp{0}",11);
		}
		else
		{
			___codetag = string.Format("Exp{0}",___currentLevel);
		}
		___RequireExp = float.Parse(CodeMGR.GetCode("ExceedGuardian", ___codetag)[0]);

		for (int i=0; i<listSelectedMaterial.Count; i++ )
		{
			GlobalData.GuardianAttribute ga = GlobalData.GetGuardianAttributeByGuardianID(listSelectedMaterial[i].guardianInfo.guardianID);
			___currentExp+=ga.ExceedGuardianAddExp;
		}

		// This allows several level-ups, like the while loop in RefreshExpGauge, so material exp
		// that covers several levels counts here as that many levels.
		while(___currentExp>=___RequireExp)
		{
			___currentExp-= ___RequireExp;
			++___currentLevel;

			if (___currentLevel>11)
			{
				___codetag = string.Format("Exp{0}",11);
			}
			else
			{
				___codetag = string.Format("Exp{0}",___currentLevel);
			}
			___RequireExp = float.Parse(CodeMGR.GetCode("ExceedGuardian", ___codetag)[0]);
		}

		// Uses currentExceedAttribute from SetMainGuardian. A projected level equal to or beyond
		// the number of exceed steps counts as full.
		if (___currentLevel >= currentExceedAttribute.guardianExceedInfoList.Count)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// UI - 한계돌파 설정시 , 게이지바 를 조정
	/// </summary>
	private void RefreshExpGauge()
	{
		// Repeats IsFullLevel's simulation, and also updates the counter, the exp text, the result
		// level and the gauge. isLevelUp becomes true only when at least one material pushes the
		// exp over a requirement.
		bool isLevelUp=false;

		float ___currentExp = currentGuardianInfo.exceedExp;
		int ___currentLevel = currentGuardianInfo.exceedLevel;

		string ___codetag = string.Empty;
		float ___RequireExp = 0f;

		if (___currentLevel>11)
		{
			___codetag = string.Format("Exp{0}",11);
		}
		else
		{
			___codetag = string.Format("Exp{0}",___currentLevel);
		}
		// This first lookup uses int.Parse, so the table value for the current level must be a
		// whole number here.
		___RequireExp = int.Parse(CodeMGR.GetCode ( "ExceedGuardian" , ___codetag)[0]);

		textSelectedMaterial.text = string.Format("{0} ({1} / {2})", GetLoc.Get( "_GuardianList_2Line"), listSelectedMaterial.Count ,10);

		if ( listSelectedMaterial.Count <= 0 )
		{
			isLevelUp = false;
		}else
		{
			for ( int i = 0 ; i < listSelectedMaterial.Count ; i++ )
			{				
				GlobalData.GuardianAttribute ga = GlobalData.GetGuardianAttributeByGuardianID(listSelectedMaterial[i].guardianInfo.guardianID);
				___currentExp+=ga.ExceedGuardianAddExp;
			}		

			while(___currentExp>=___RequireExp)
			{
				isLevelUp = true;
				___currentExp-= ___RequireExp;
				++___currentLevel;

				if (___currentLevel>11)
				{
					___codetag = string.Format("Exp{0}",11);
				}
				else
				{
					___codetag = string.Format("Exp{0}",___currentLevel);
				}
				___RequireExp = float.Parse(CodeMGR.GetCode ( "ExceedGuardian" , ___codetag)[0]);
			}

		}
		// When full, the label shows the localized "_Max" text in upper case. Otherwise it shows
		// the leftover exp against the requirement of the projected level.
		if (IsFullLevel())
		{
			textExp.text = GetLoc.Get("_Max").ToUpper();
		}
		else
		{
			if (___currentLevel>11)
			{
				___codetag = string.Format("Exp{0}",11);
			}
			else
			{
				___codetag = string.Format("Exp{0}",___currentLevel);
			}
			___RequireExp = float.Parse(CodeMGR.GetCode ( "ExceedGuardian" , ___codetag)[0]);
			textExp.text = string.Format("{0} / {1}",___currentExp,___RequireExp);
		}
		// The label text is always refreshed, but it and the arrow are visible only on a projected
		// level-up.
		textResultLevel.text = string.Format("Lv {0}", ___currentLevel);
		textResultLevel.enabled = isLevelUp;
		iconArrow.enabled = isLevelUp;

		// StartCoroutine runs ShowGaugeAnimation up to its first yield at once. Its level
		// comparison therefore sees the previous projection before saveEstimateLevel is
		// overwritten on the next line.
		StartCoroutine(ShowGaugeAnimation( new GaugeAnimationInfo( ___currentExp , ___RequireExp , ___currentLevel )  ) );
		saveEstimateLevel = ___currentLevel;
	}

	private IEnumerator ShowGaugeAnimation (GaugeAnimationInfo _info )
	{
		float _currentExp = _info.currentExp ;
		float _maxExp = _info.maxExp ;
		int _currentLevel = _info.currentLevel ;

		// The bar's target width is the fraction of the requirement. For example, 30 of 150 gives
		// 0.2 of the original width.
		float _value = _currentExp / _maxExp ;
		float _currentX = gaugeExpBar.transform.localScale.x ;
		float _endX = originGaugeScale.x * _value ;

		float animateTime = 0.25f;
		float animateEndTime = animateTime + Time.time;
		float lerpValue = 0f;
		float _TempValue = 0f ;

		// If the projection rose (say from 3 to 4), the bar first fills to full and snaps to zero.
		// If it fell, the bar drains to zero and snaps to full. Either way the final phase then
		// moves to the new fraction.
		if ( _currentLevel > saveEstimateLevel )
		{
			while (Time.time <  animateEndTime)
			{
				// lerpValue falls from 1 to 0 over 0.25 s, so each Lerp moves from its second
				// argument toward its first.
				lerpValue =  (animateEndTime - Time.time)/animateTime ;
				_TempValue = Mathf.Lerp(originGaugeScale.x, _currentX,lerpValue);
				gaugeExpBar.transform.localScale = new Vector3(_TempValue,originGaugeScale.y,originGaugeScale.z);
				yield return null;
			}
			gaugeExpBar.transform.localScale = new Vector3(0,originGaugeScale.y,originGaugeScale.z);
			_currentX = 0 ;
		}
		else if ( _currentLevel < saveEstimateLevel )
		{
			while (Time.time <  animateEndTime)
			{
				lerpValue =  (animateEndTime - Time.time)/animateTime ;
				_TempValue = Mathf.Lerp(0, _currentX ,lerpValue);
				gaugeExpBar.transform.localScale = new Vector3(_TempValue,originGaugeScale.y,originGaugeScale.z);
				yield return null;
			}
			gaugeExpBar.transform.localScale = new Vector3(originGaugeScale.x,originGaugeScale.y,originGaugeScale.z);
			_currentX = originGaugeScale.x;
		}

		// Second 0.25 s phase, from wherever the wrap left the bar to the target width.
		animateEndTime = animateTime + Time.time;
		while (Time.time < animateEndTime)
		{
			lerpValue =  (animateEndTime - Time.time) / animateTime ;
			_TempValue = Mathf.Lerp( _endX, _currentX , lerpValue ) ;
			gaugeExpBar.transform.localScale = new Vector3(_TempValue,originGaugeScale.y,originGaugeScale.z );
			yield return null;			
		}

		// Final snap: the bar is shown full at maximum level, otherwise at the exact fraction, so
		// frame timing cannot leave it short.
		if (IsFullLevel())
		{
			gaugeExpBar.transform.localScale = new Vector3(originGaugeScale.x,originGaugeScale.y,originGaugeScale.z);
		}
		else
		{
			gaugeExpBar.transform.localScale = new Vector3(originGaugeScale.x * _value , originGaugeScale.y , originGaugeScale.z ) ;
		}
	}

	//=================================================================================
	// 한계돌파 전용 파트
	//=================================================================================

	/// <summary>
	/// UI - 진화 할 가디언의 정보를 설정한다
	/// 
	/// 성공시 true
	/// </summary>
	private bool SetMainGuardian()
	{
		bool isSuccess = false ;

		// 진화 할 수 있는 가디언인가 체크
		if ( !GlobalData.instance.exceedAttributeMap.ContainsKey( currentGuardianInfo.guardianID ) )
		{
			Debug.Log("해당 가디언은 한계돌파가 불가능 합니다");
			isSuccess = false;
		}
		else
		{
			if	( GlobalData.instance.exceedAttributeMap.ContainsKey( currentGuardianInfo.guardianID ) &&
				  GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey( currentGuardianInfo.guardianID ) )
			{
				isSuccess = true ;
			}

			// 가디언 정보 , 돌파 정보를 지정한다
			if ( isSuccess )
			{
				// On failure this field keeps whatever the previous opening stored.
				currentExceedAttribute = GlobalData.instance.exceedAttributeMap[currentGuardianInfo.guardianID];
			}
		}
		
		// 메인 가디언 비용
		textCurrentLevel.text = string.Format("Lv {0}", currentGuardianInfo.exceedLevel);

		
		// The cost text stays blank until SetMaterial has at least one material to price.
		textCost.text = string.Empty;
				
		return isSuccess ;
	}

	/// <summary>
	/// Rebuilt on every ShowMaterialGuardian call. IsUsedGuardian needs it to be non-null, which is
	/// why the builder runs first.
	/// </summary>
	private HashSet<long> deployedUIDs = null ;

	/// <summary>
	/// UI - 진화시킬 가디언 재료 리스트를 보여준다 
	/// </summary>
	private void ShowMaterialGuardian ()
	{
		// 소모되지 않는 가디언 파악
		CreateDontUseDeployMaterialGuardianList () ;

		// 박스 생성		
		sortedGuardianList.Clear () ;
		// A guardian is a candidate when it is not the main guardian and lists the main guardian's
		// ID as ExceedTargetGuardianID1 or 2. It must also be neither deployed nor in
		// likeGuardianList.
		foreach( GuardianInfo guardianInfo in GHGlobal.instance.guardianInfoMap )
		{	
			GlobalData.GuardianAttribute ga = GlobalData.GetGuardianAttributeByGuardianID( guardianInfo.guardianID );

			if ( currentGuardianInfo.itemUID == guardianInfo.itemUID )
			{
				continue;
			}

			// 진화 재료로 올릴 수 있니?
			if ( currentExceedAttribute.GuardianID == ga.ExceedTargetGuardianID1 ||
				 currentExceedAttribute.GuardianID == ga.ExceedTargetGuardianID2 )				 
			{
				if(!IsUsedGuardian(guardianInfo.itemUID) && !GHGlobal.instance.likeGuardianList.Contains(guardianInfo.itemUID))
				{
					sortedGuardianList.Add(guardianInfo);
				}

			}

		}

		// 인라인 함수 GuardianBoxList와의 소트 ( 저 등급 순 ) 
		MyGuardianList.Grade_Comparer comparer = new MyGuardianList.Grade_Comparer();					
		sortedGuardianList.Sort(comparer);



		// Grid of 4 columns with 90-unit cells. Index i sits at column i % 4 and row i / 4
		// (integer division), so i = 5 lands at (90, -90).
		int divVar = 4;			
		int widthVar = 90 ;
		int heightVar = 90 ;
		
		for(int i=0; i< sortedGuardianList.Count; ++i)
		{
			GuardianInfo guardianinfo = sortedGuardianList[i];
			
			GameObject newGuardianBox = TG.Instantiate(m_materialBox, true);
			
			float tempVar = i%divVar ;
			float secondTempVar = i/divVar ;
			
			newGuardianBox.transform.parent = materialItemParent;
			newGuardianBox.transform.localPosition = new Vector3(tempVar * widthVar ,  - secondTempVar * heightVar ,  0 );			
			// BotDot follows each new box and ends on the last one. With no candidates it keeps
			// its previous position and is still shown.
			m_botdot.localPosition = newGuardianBox.transform.localPosition;
			newGuardianBox.transform.localScale = Vector3.one ;
			
			GuardianBox guardianbox = newGuardianBox.GetComponent<GuardianBox>();
			guardianbox.InitGuardianInfo(guardianinfo, MyGuardianList.SortType.None, false);				
			newGuardianBox.SetActive(true);		

			extraGrowthGuardianList.Add( newGuardianBox ) ;
		}

		m_botdot.gameObject.SetActive(true);
	}

	/// <summary>
	/// UI - 스킬 아이콘 를 보여준다 ( 재 배치 )
	/// </summary>
	private void ShowExceedSkillIcon()
	{
		// 스킬 아이콘 정보
		listCurrentGuardianExceedValue.Clear () ;
		// Exceed values are collected in step order. Names missing from exceedValueAttributeMap
		// and null entries are skipped, so later values shift down a slot. At most 12 values fit
		// the icon slots.
		for ( int i = 0; i < currentExceedAttribute.guardianExceedInfoList.Count; i++)
		{
			GlobalData.GuardianExceedInfo gei = currentExceedAttribute.guardianExceedInfoList[i] ;

			if ( !GlobalData.instance.exceedValueAttributeMap.ContainsKey( gei.exceedName ) )
			{
				continue;
			}
			if ( GlobalData.instance.exceedValueAttributeMap[gei.exceedName][gei.exceedIndex] != null )
			{
				listCurrentGuardianExceedValue.Add( 
				                                   GlobalData.instance.exceedValueAttributeMap[gei.exceedName][gei.exceedIndex] ) ; 
			}
		}

		// 보여준다
		for ( int i = 0 ; i < listCurrentGuardianExceedValue.Count ;i++ )
		{
			if ( GHGlobal.ShowDebugLog )
			{
				Debug.Log(string.Format("Exceed {0}, Name={1}{2}, Icon={3}, Explanation={4}",i, listCurrentGuardianExceedValue[i].ExceedName ,listCurrentGuardianExceedValue[i].Index,listCurrentGuardianExceedValue[i].ExceedIcon,listCurrentGuardianExceedValue[i].ExceedExplanation));
			}

			// Slots below exceedLevel are unlocked and shown in colour. The slot at exceedLevel is
			// the next step, unlocked but grey. Higher slots are locked with their icon hidden.
			// For example, exceedLevel 2 colours slots 0 and 1 and greys slot 2.
			if ( currentGuardianInfo.exceedLevel > i )
			{
				skillIconGroups[i]._iconArrow.alpha = 1 ;
				skillIconGroups[i]._iconLock.enabled = false ;
				skillIconGroups[i]._iconBg.enabled = false ;
				IconLoad( skillIconGroups[i]._iconSkill ,listCurrentGuardianExceedValue[i].ExceedIcon , false );
			}
			else if ( currentGuardianInfo.exceedLevel == i )
			{
				skillIconGroups[i]._iconArrow.alpha = 0.5f;
				skillIconGroups[i]._iconLock.enabled = false ;
				skillIconGroups[i]._iconBg.enabled = false ;
				IconLoad ( skillIconGroups[i]._iconSkill , listCurrentGuardianExceedValue[i].ExceedIcon , true );
			}
			else
			{
				skillIconGroups[i]._iconArrow.alpha = 0.5f;
				skillIconGroups[i]._iconLock.enabled = true ;
				skillIconGroups[i]._iconBg.enabled = true ;
				if ( skillIconGroups[i]._iconSkill != null && skillIconGroups[i]._iconSkill.enabled )
				{
					skillIconGroups[i]._iconSkill.enabled = false ;
				}
			}
			// Every shown slot gets its exceed data, whatever its lock state.
			skillIconGroups[i]._iconInfo.SetExceedInfo( listCurrentGuardianExceedValue[i] ) ;
		}
	}

	//스킬아이콘 표시
	private void IconLoad(UITexture _tex, string _iconName, bool _isGray)
	{
		// The load coroutine runs on BundleManager.instance rather than on this component. The
		// icon's material is chosen as AlphaTest for colour or GrayWithAlpha for grey.
		if (_isGray == false)
		{
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_tex, _iconName, StagePropertie.AlphaTest));
		}
		else
		{
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_tex, _iconName, StagePropertie.GrayWithAlpha));
			
		}
		
		// The texture component is enabled right away, without waiting for the load coroutine.
		if (!_tex.enabled)
		{
			_tex.enabled = true;
		}
	}

	/// <summary>
	/// UI - (한계돌파 UI) 에서 , 추가할 진화 재료를 선택하거나 뺀다
	/// 
	/// true : 추가 . Fase : 뺌
	/// </summary>
	public bool SetMaterial ( GuardianBox _box)
	{		
		// Returns true when the box was added and false when it was removed or refused.
		long guardianUID = _box.guardianInfo.itemUID ;
		
		bool isSet = false;

		// The full-level check sees only the current selection and exempts boxes already chosen.
		// Deselecting stays possible at maximum level, and the box that reaches maximum can still
		// be added.
		if (IsFullLevel() && !listSelectedMaterial.Contains(_box))
		{
			ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("한계돌파_최대레벨설명"),new Vector3(206f,-155f,0f) , 2f , 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
			return false;
		}

		if ( guardianUID == 0 )
		{
			isSet = false;
		}
		else if ( listSelectedMaterial.Contains(_box) )
		{		
			listSelectedMaterial.Remove(_box);
			isSet = false;
		}
		else
		{		
			// The same limit of 10 as the counter text.
			if(listSelectedMaterial.Count >= 10)
			{
				ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("한계돌파_너무많은재료"),new Vector3(206f,-155f,0f) , 2f , 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
				return false;
			}
			
			listSelectedMaterial.Add ( _box ) ;
			isSet = true;
		}
		

		// Runs after every toggle, including a zero UID that changed nothing.
		RefreshExpGauge () ;
		
		if ( listSelectedMaterial.Count > 0 )
		{
			// Cost = base × per-material factor × material count × (1 + exceedLevel). For example,
			// 100 × 2 × 3 materials × (1 + 1) = 1,200. The "n0" format adds group separators and
			// drops decimals.
			goldUseExceed = baseCostExceed * addedCostExceed * listSelectedMaterial.Count *  ( 1 + currentGuardianInfo.exceedLevel );
			textCost.text = string.Format ( "{0:n0}" , goldUseExceed );
			
			if ( goldUseExceed > GHGlobal.instance.UserGold )
			{
				textCost.color = UIColor.limit ;
			}
			else
			{
				textCost.color = UIColor.white ;
			}
		}
		else
		{
			textCost.text = string.Empty;
		}
		
		return isSet ;
	}

	// 진화하기전 에러가 있나?
	private bool FindError()
	{
		// The gold check always runs. The placement checks below apply only when
		// RestrictDeloyGuardianGrow is set. Each check shows its own modal and stops at the first
		// hit.
		if (goldUseExceed > GHGlobal.instance.UserGold)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("골드 부족"), GetLoc.Get("골드가 부족합니다."), Modalable.ModalType.Modal);
			return true;
		}

		if ( GHGlobal.RestrictDeloyGuardianGrow )
		{
			// 아레나배치 덱 , 출현중 덱, 특수고행 갱신
			int deckUID ;
			// Match-deck keys are compared with the target guardian's UID, skipping zero keys.
			foreach ( int deckKey in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Keys )
			{
				deckUID = deckKey ;
				if ( deckUID != 0 )
				{
					if ( deckUID == currentGuardianInfo.itemUID )
					{
						ConfirmUI.ShowOnlyConfirm(null , GetLoc.Get("안내"), GetLoc.Get("아레나방어덱배치가디언_한계돌파불가"), Modalable.ModalType.Modal);
						return true ;
					}
				}
			}
			
			if ( CrusaderModeManager.instance.IsHaveBaseGuardian( currentGuardianInfo.itemUID ) )
			{
				ConfirmUI.ShowOnlyConfirm(null , GetLoc.Get("안내"), GetLoc.Get("성전배치가디언_한계돌파불가"), Modalable.ModalType.Modal);
				return true ;
			}

			if ( GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey( GHGlobal.instance.userInfo.userUID ) )
			{
				foreach ( var g in GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[ GHGlobal.instance.userInfo.userUID ] )
				{
						if ( g != null )
						{
	
							if ( g.eid == currentGuardianInfo.itemUID )
							{
								ConfirmUI.ShowOnlyConfirm(null , GetLoc.Get("안내"), GetLoc.Get("길드전방어가디언_한계돌파불가"), Modalable.ModalType.Modal);
								return true ;
							}
						}
				}
			}

			if ( GHGlobal.instance.userInfo.myGuildWarMercenary != 0 )
			{
				if ( GHGlobal.instance.userInfo.myGuildWarMercenary == currentGuardianInfo.itemUID )
				{
					ConfirmUI.ShowOnlyConfirm(null , GetLoc.Get("안내"), GetLoc.Get("길드전용병가디언_한계돌파불가"), Modalable.ModalType.Modal);
					return true ;
				}
			}
		}
		return false;
	}


	/// <summary>
	/// 진화 시작하게끔 메세지를 보낸다
	/// </summary>

	private void MessagePlayExceed ()
	{
		// Validation runs before the empty-selection check, so the gold and placement checks can
		// fire even with no materials chosen.
		if ( FindError() )
		{
			return;
		}

		if ( listSelectedMaterial.Count <= 0 )
		{
			return ;
		}			
		// Material UIDs and IDs go into two parallel lists in selection order.
		SMESSAGE_REQUEST_GUARDIAN_EXCEED info = new SMESSAGE_REQUEST_GUARDIAN_EXCEED();
		info.eidTargetGuardian = currentGuardianInfo.itemUID;
		info.cidTargetGuardian = currentGuardianInfo.guardianID;
		info.ltEidMaterialGuardian = new List<Int64>();
		info.ltCidMaterialGuardian = new List<Int32>();
		
		for (int i=0; i<listSelectedMaterial.Count; i++)
		{
			info.ltEidMaterialGuardian.Add(listSelectedMaterial[i].guardianInfo.itemUID);
			info.ltCidMaterialGuardian.Add(listSelectedMaterial[i].guardianInfo.guardianID);
		}		
		
		ServerMessage.instance.SendToServer(info, Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_EXCEED, comp => {
			SMESSAGE_RESULT_GUARDIAN_EXCEED rInfo = new SMESSAGE_RESULT_GUARDIAN_EXCEED(comp);
			// Only a result of 1 is acted on. Any other result leaves the screen unchanged.
			if (rInfo.nResult == 1)
			{	// 한계돌파 성공					
				Debug.Log(string.Format("돌파 대상 = {0}, 사용 골드 = {1}, 돌파 레벨 = {2}, 돌파 경험치 = {3}", rInfo.eidTargetGuardian, rInfo.subGold, rInfo.ExceedLev, rInfo.Exp));
				ResultExceed(rInfo);
			}
		});
	}
	
	// 한계돌파 결과 창을 미리 보여주고, 애니메이션을 실행시킨다
	private void ResultExceed ( SMESSAGE_RESULT_GUARDIAN_EXCEED _msg )
	{
		// 한계돌파 애니메이션 실행
		AnimationFeedMaterial ( _msg ) ;
	}
	
	// 한계돌파 애니메이션
	private void AnimationFeedMaterial ( SMESSAGE_RESULT_GUARDIAN_EXCEED _msg )
	{
		// Each selected box gets a general-box clone under iconParent. The clone takes the
		// material's world x and y, and a z just in front of the main icon so it draws on top. The
		// source box is hidden.
		List<GameObject> tempExceedMaterialBoxList = new List<GameObject>();
		
		// 진화 재료 UI 애니메이션 적용
		for ( int i = 0 ; i < listSelectedMaterial.Count ; i++ )
		{
			GameObject newObject = TG.Instantiate(_GuardianBox_General, true);
			GuardianBox_General _guardianBox = newObject.GetComponent<GuardianBox_General>();
			
			Boxinterface.BoxBasicInfo boxInfo = new Boxinterface.BoxBasicInfo(0);
			boxInfo.ItemEID = listSelectedMaterial[i].guardianInfo.itemUID;
			boxInfo.ItemCID = listSelectedMaterial[i].guardianInfo.guardianID;
			boxInfo.nType = 5;
			boxInfo.nCount = 0;
			boxInfo.cbOnClickFn = null;
			boxInfo.cbOnPressFn = null;
			boxInfo.IsOnBecame = false;
			boxInfo.IsScroll = false;
			
			newObject.transform.parent = iconParent;
			newObject.transform.position = new Vector3(listSelectedMaterial[i].transform.position.x,
			                                           listSelectedMaterial[i].transform.position.y,
													   objectMainGuardian.transform.position.z - 0.001f);
			newObject.transform.localScale = Vector3.one;
			newObject.SetActive(true);
			
			_guardianBox.init(listSelectedMaterial[i].guardianInfo, MyGuardianList.SortType.None, true, boxInfo, GuardianBox_General.BoxGroupType.eStarGroup, 0.0f);
			NGUITools.SetLayer(newObject, iconParent.gameObject.layer);		
			tempExceedMaterialBoxList.Add ( newObject ) ;
			
			listSelectedMaterial[i].gameObject.SetActive(false) ;
		}
		
		// 코루틴시작
		GHGlobal.instance.UserGold -= _msg.subGold ;
		

		StartCoroutine( AnimationCo( tempExceedMaterialBoxList , _msg ) ) ;
	}

	/// <summary>
	/// Clones share iconParent with the main icon, so its local position is a valid target in the
	/// same space.
	/// </summary>
	private IEnumerator AnimationCo ( List<GameObject> _list , SMESSAGE_RESULT_GUARDIAN_EXCEED _msg )
	{
		// 목표 위치 설정
		Vector3 _goalPos = objectMainGuardian.transform.localPosition;

		// 애니메이션
		{

			// Clones start 0.04 s apart. After the last one starts, the wait is 0.04 s plus 1 s,
			// which is longer than each clone's 0.7 s flight.
			for ( int  i = 0 ; i < _list.Count ; i ++ )
			{
				StartCoroutine( AnimationIndividual ( _list [ i ] , _goalPos ) );
				yield return new WaitForSeconds ( 0.04f );
			}

			yield return new WaitForSeconds ( 1f ) ;

			for ( int i = 0 ; i < _list.Count ; i ++ )
			{
				Destroy( _list [ i ] );
			}

			_list.Clear () ;

			// Each consumed guardian's four rune UIDs leave inventoryRuneUIDMap, and the guardian
			// itself leaves guardianInfoMap.
			for ( int i = 0 ; i < listSelectedMaterial.Count ; i ++ )
			{
				GuardianInfo selledGuardian = GHGlobal.instance.guardianInfoMap.GetByUID( listSelectedMaterial[i].guardianInfo.itemUID ) ;
				GHGlobal.inventoryRuneUIDMap.Remove(selledGuardian.runeEid1) ;
				GHGlobal.inventoryRuneUIDMap.Remove(selledGuardian.runeEid2) ;
				GHGlobal.inventoryRuneUIDMap.Remove(selledGuardian.runeEid3) ;
				GHGlobal.inventoryRuneUIDMap.Remove(selledGuardian.runeEid4) ;				
				GHGlobal.instance.guardianInfoMap.RemoveGuardian ( listSelectedMaterial[i].guardianInfo.itemUID ) ;				
			}
			
			listSelectedMaterial.Clear();

			// The grid is emptied because its boxes now refer to guardians that no longer exist.
			if ( extraGrowthGuardianList != null )
			{

				foreach ( GameObject guardianBoxObj in extraGrowthGuardianList )
				{
					if ( guardianBoxObj )
					{
						Destroy(guardianBoxObj);
					}
				}
				extraGrowthGuardianList.Clear();
			}


			// 결과창 출력
			ResultUI ( _msg ) ;
		}		
	}

	// 키우는 Box 가 사라지는 연출
	IEnumerator AnimationIndividual ( GameObject _obj , Vector3 _des )
	{
		// The clone shrinks from scale 1 to 0.2 over 0.7 s while moving along a spherical
		// interpolation around the midpoint of start and goal.
		Vector3 _ori = _obj.transform.localPosition;
		Vector3 _oriScale = Vector3.one;
		Vector3 _desScale = new Vector3(0.2f,0.2f,0.2f);
		float animateTime = Time.time;
		float animateEndTime = 0.7f;
		float lerpValue = 0f;
		
		// 포물선 좌표를 만든다
		float animatelastTime = animateTime + animateEndTime;
		Vector3 center = (_ori+_des) * 0.5f;

		Vector3 riseRelCenter = _ori - center ;
		Vector3 setRelCenter = _des - center ;

		float xValue = 0f;

		// 시작 x 위치에 따라 날아가는 방향을 다르게 설정한다
		if ( _ori.x < 30f )
		{
			xValue = -2f ;
		}
		else if ( _ori.x < 100f )
		{
			xValue = -3f ;
		}
		else if ( _ori.x < 150f )
		{
			xValue = 3f ;
		}
		else
		{
			xValue = 2f ;
		}

		while(Time.time < animatelastTime)
		{
			// The center shifts by xValue every frame, which bends the arc. The total shift
			// therefore depends on the frame count.
			center -= new Vector3(xValue,0,0);
			riseRelCenter = _ori - center ;
			setRelCenter = _des - center ;

			lerpValue = (Time.time-animateTime)/animateEndTime;
			_obj.transform.localScale = Vector3.Lerp(_oriScale,_desScale,lerpValue);
			_obj.transform.localPosition = Vector3.Slerp( riseRelCenter , setRelCenter, lerpValue);
			_obj.transform.localPosition += center;


			if( _obj == null)
			{
				break;
			}

			yield return null;
		}	
		
		// Each surviving clone spawns its own "selectEffect3" on the main icon at z -15 and is
		// hidden a frame later. m_effectPrefab keeps only the most recent effect.
		if ( _obj )
		{
			// 이펙트 추가
			m_effectPrefab =  ( GameObject ) BundleManager.InstantiateObject("selectEffect3") ;
			m_effectPrefab.transform.parent = objectMainGuardian.transform;			
			m_effectPrefab.transform.localPosition = new Vector3(0,0,-15) ;
			NGUITools.SetLayer(m_effectPrefab, objectMainGuardian.layer );
			yield return null;

			_obj.gameObject.SetActive(false);
		}
	}

	// 한계돌파 결과 창에 결과를 설정한다
	private void ResultUI ( SMESSAGE_RESULT_GUARDIAN_EXCEED _msg )
	{
		// The old level is captured before the new server values are written into
		// currentGuardianInfo. The requirement uses the same "Exp{level}" lookup, capped at Exp11.
		int ___currentLevel = _msg.ExceedLev;
		float ___currentExp = _msg.Exp ;
		int ___originLevel = currentGuardianInfo.exceedLevel;

		string ___codetag = string.Empty;
		float ___RequireExp = 0f;

		if (___currentLevel>11)
		{
			___codetag = string.Format("Exp{0}",11);
		}
		else
		{
			___codetag = string.Format("Exp{0}",___currentLevel);
		}
		___RequireExp = float.Parse(CodeMGR.GetCode ( "ExceedGuardian" , ___codetag)[0]);
		
		currentGuardianInfo.exceedLevel = _msg.ExceedLev;
		currentGuardianInfo.exceedExp = _msg.Exp;
		
		GuardianExtraGrowthResult.instance.Init(___originLevel , ___currentLevel , ___currentExp , ___RequireExp , currentGuardianInfo);
	}


	/// <summary>
	/// True when the UID is in the set built by CreateDontUseDeployMaterialGuardianList.
	/// </summary>
	bool IsUsedGuardian(long guardianUID)
	{
		return deployedUIDs.Contains(guardianUID) ;
	}

	// 배치중이라 재료로 쓸 수 없는 가디언 UID 목록을 만든다
	private void CreateDontUseDeployMaterialGuardianList()
	{
		// Collects the UIDs of guardians placed anywhere, so they are never offered as material.
		// The attack, sub-attack and two window-dungeon guardians are added even when zero. Other
		// sources skip zero or null entries. The HashSet merges duplicates.
		deployedUIDs = new HashSet<long>();

		var gh = GHGlobal.instance;
		deployedUIDs.Add(gh.userInfo.attackGuardianUID);
		deployedUIDs.Add(gh.userInfo.subAttackGuardianUID);
		deployedUIDs.Add(GHGlobal.windowdungeonData.guardian01UID);
		deployedUIDs.Add(GHGlobal.windowdungeonData.guardian02UID);

		foreach (int matchDeckGuardian in gh.userInfo.myMatchGuardianInfoMap.Keys)
		{
			if (matchDeckGuardian == 0) continue;
			deployedUIDs.Add(matchDeckGuardian);
		}

		foreach (var raidDeck in GHGlobal.RaidGuardian.deck)
		{
			foreach (var raidGuardian in raidDeck.guardians)
			{
				if (raidGuardian.eid == 0)continue;
				deployedUIDs.Add(raidGuardian.eid);
			}

		}

		for (int i =0; i < CrusaderModeManager.instance._GuardianBaseInfos.Count; ++i)
		{
			CRUSADE_GUARDIAN _baseGuardian = CrusaderModeManager.instance._GuardianBaseInfos[i];
			if (_baseGuardian.eid == 0)continue;
			deployedUIDs.Add(_baseGuardian.eid);

		}

        if (gh.userInfo.myGuildWarDefenderInfoMap.ContainsKey(gh.userInfo.userUID))
		{
			foreach (var guilddefender in gh.userInfo.myGuildWarDefenderInfoMap[gh.userInfo.userUID])
			{
					if ( guilddefender != null )
					{
						deployedUIDs.Add(guilddefender.eid);
					}
			}
		}

		if (gh.userInfo.myGuildWarMercenary != 0)
		{
			deployedUIDs.Add(gh.userInfo.myGuildWarMercenary);
		}
	}

}
