/*
 * Soul stone summon window: it lists owned soul stones in the inventory panel, shows the guardian
 * a selected stone yields, and sends the summon request. Init caches UI references and points the
 * inventory viewport and anchor at this window's camera. It then clears the right-hand panel;
 * SoulStoneListRefresh builds m_SortedSoulStoneList, and CreateGuardianBoxs turns it into a
 * two-column grid of SummonGuardianBox clones. SelectItemBox fills the right panel for the chosen
 * box, and SummonStart checks stones and gold before calling the server. OnSummonGuardianResult
 * then updates gold, item counts and guardians and rebuilds the list. The all-round stone count
 * (item 600000) and the current selection are shared across these steps, and MessageClose tears
 * the list down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Client;
using static Server.MsgStruct;

public class GuardianSummonUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return "MenuContentsUI/Camera/SoulStoneSubmonUI";
		}
	}
}

public class GuardianSummonUI : GHSingleton<GuardianSummonUI, GuardianSummonUIAttribute>
{
	enum CircleState : short
	{
		eCircle_ON,
		eCircle_OFF,
	}

	private Transform m_MenuContentsUI;

	private Transform m_MenuMainItemListUI2 = null; // 인벤토리

	private UIAnchor m_ItemBoxUIAnchor = null; // 인벤토리ScrollView 카
	private Transform m_AreaTopLeft = null; // 박스 좌상단 범위 좌표체크
	private Transform m_AreaBotRight = null; // 박스 우하단 범위 좌표체크
	private Transform m_AreaCenter = null; // 박스 초기위치

	private UIViewport m_uiViewport = null; //	인벤토리ScrollView 카메라		
	private UIDraggableCamera m_uiDraggableCamera = null; // 인벤토리ScrollView 카
	private UIScrollBar m_itemListScrollBar = null; // 인벤토리ScrollView 스크롤바

	private Transform m_SoulStoneItemList = null; // 영혼석 인벤토리 아이템방
	private GameObject m_SoulStoneItemBox = null; // 영혼석 인벤토리 아이템

	private Transform m_SelectMark = null;  // 인벤토리 선택 마크
	private Transform m_TopDot = null; // 인벤토리 제일 윗쪽 더미(인벤토리가 끝부분에 위치하면 마지막 아이템 드러나지 않음)
	private Transform m_BotDot = null;

	private GameObject m_NeedGold = null;	//  변신 필요 골드 UI
	private UISprite m_NeedGoldIcon = null;	// 변신 필요 골드 아이콘
	/// <summary>
	/// Seven star sprites, Star_01 to Star_07; SetStarGradeViewMax lays out at most these seven.
	/// </summary>
	private UISprite[] m_StarGrade = new UISprite[7];  // 변신 재료 별 등급	
	private UILabel m_GuardianName = null;	// 변신 결과 수호석 이름
	private UITexture m_GuardianIcon = null;	// 변신 결과 수호석 아이콘
	private UILabel m_SummonNeedGold = null;	// 변신 필요 골드
	private UILabel m_SummonAllStoneCnt = null;	// 변신 사용 슬롯수

	private UITexture m_Circle_On = null; // 변신 재료 O
	private UITexture m_Circle_Off = null; // 변신 재료 X

	private UISprite m_SummonBtnBG = null;
	private UISprite m_SummonBtnIcon = null;
	private UILabel m_SummonBtnLabel = null;

	private UILabel m_lblAllRoundStoneCount = null;	// 범용 영혼석 개수

	private GameObject m_StarGradeGroup = null;


	/// <summary>
	/// The box the user last picked; Update, SummonStart and the server result callback all read
	/// it, and the list rebuilds in this class do not reset it.
	/// </summary>
	private SummonGuardianBox m_CurrSelectBoxInfo = null;

	/// <summary>
	/// Filtered and sorted stone entries rebuilt by SoulStoneListRefresh; their order sets the grid
	/// order.
	/// </summary>
	private BetterList<SoulStoneInfo> m_SortedSoulStoneList = new BetterList<SoulStoneInfo>();	// 소유한 영혼석 정보 리스트	
	/// <summary>
	/// The instantiated boxes, kept so DestroySoulStoneBox can remove them before each rebuild or
	/// on close.
	/// </summary>
	private BetterList<GameObject> m_SoulStoneInfoBoxs = new BetterList<GameObject>();		// 인벤토리 > 영혼석 정보 리스트

	/// <summary>
	/// Owned count of item 600000, found during SoulStoneListRefresh and passed into every box.
	/// </summary>
	public int nAllRound_StoneCount { get; private set; } // 범용 영혼석 개수


	/// <summary>
	/// When true, SoulStoneListRefresh keeps only the stones that can be summoned now.
	/// </summary>
	private bool m_IsSummonViewCheck = false; // 소환 가능 리스트로 표시

	void Update()
	{
		// Runs every frame so the selection mark follows the selected box while the list scrolls.
		// The mark is snapped to the box, then shifted 195 units left and 0.1 along -z in local
		// space.
		if (m_CurrSelectBoxInfo != null && m_SelectMark.gameObject.activeSelf)
		{
			m_SelectMark.transform.position = m_CurrSelectBoxInfo.transform.position;
			m_SelectMark.transform.localPosition = m_SelectMark.transform.localPosition + new Vector3(-195.0f, 0.0f, -0.1f);
		}
	}

	void OnEnable()		// 흔들기 애니메이션
	{
		GHGlobal.UIScaleTween(this.gameObject);

		GHGlobal.UICloser uiCloser			= new GHGlobal.UICloser(this.gameObject.GetInstanceID());

		// Closing through the UI closer stack runs MessageClose.
		uiCloser.closeFn					= MessageClose;
		uiCloser.tr							= this.transform;

		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
	}

	#region Init
	private bool isSettingPrefab = false;

	/// <summary>
	/// The inventory-side lookups run on every call, while the right-panel lookups sit behind
	/// isSettingPrefab and run once. Each star is found if missing, reset to the origin and hidden.
	/// </summary>
	private void SettingPrefabs()
	{
		// 인벤토리 영혼석 UI
		m_MenuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		m_MenuContentsUI = GameObject.Find("MenuContentsUI").transform;
		m_SoulStoneItemList = m_MenuMainItemListUI2.FindChild("AnchorCenter/Panel/SoulStoneItemList");
		m_SoulStoneItemBox = m_MenuMainItemListUI2.FindChild("AnchorCenter/Panel/SoulStoneItemBox").gameObject;
		m_ItemBoxUIAnchor = m_MenuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		m_TopDot = m_MenuMainItemListUI2.FindChild("AnchorCenter/Panel/SoulStoneItemList/TopDot");
		m_BotDot = m_MenuMainItemListUI2.FindChild("AnchorCenter/Panel/SoulStoneItemList/BotDot");
		m_SelectMark = m_MenuMainItemListUI2.FindChild("AnchorCenter/Panel2/IsSelectMark");

		m_AreaTopLeft = m_MenuContentsUI.FindChild("Camera/GuardianSummonInventoryArea/TopLeft");
		m_AreaBotRight = m_MenuContentsUI.FindChild("Camera/GuardianSummonInventoryArea/BottomRight");
		m_AreaCenter = m_MenuContentsUI.FindChild("Camera/GuardianSummonInventoryArea/CameraInitPos");
		m_uiViewport = GameObject.Find("MenuMainItemListUI2/Camera").GetComponent<UIViewport>();
		m_uiDraggableCamera = GameObject.Find("MenuMainItemListUI2/Camera").GetComponent<UIDraggableCamera>();

		// 오른쪽 영역 UI
		if (!isSettingPrefab)
		{
			m_NeedGold = transform.FindChild("RightInfo/SummonMatInfo/Gold").gameObject;
			m_NeedGoldIcon = transform.FindChild("RightInfo/SummonMatInfo/Gold/GoldIcon").GetComponent<UISprite>();
			m_GuardianName = transform.FindChild("RightInfo/lblGuardianName").GetComponent<UILabel>();
			m_GuardianIcon = transform.FindChild("RightInfo/ResultIcon/Icon").GetComponent<UITexture>();
			m_SummonNeedGold = transform.FindChild("RightInfo/SummonMatInfo/Gold/lblNeedGold").GetComponent<UILabel>();
			m_SummonAllStoneCnt = transform.FindChild("RightInfo/SummonMatInfo/AllSoulStone/lblCnt").GetComponent<UILabel>();
			m_Circle_On = transform.FindChild("RightInfo/Circle/Circle_On").GetComponent<UITexture>();
			m_Circle_Off = transform.FindChild("RightInfo/Circle/Circle_Off").GetComponent<UITexture>();
			m_SummonBtnBG = transform.FindChild("RightInfo/SummonMatInfo/SummonBtn/BG").GetComponent<UISprite>();
			m_SummonBtnIcon = transform.FindChild("RightInfo/SummonMatInfo/SummonBtn/Icon").GetComponent<UISprite>();
			m_SummonBtnLabel = transform.FindChild("RightInfo/SummonMatInfo/SummonBtn/lblSummonStart").GetComponent<UILabel>();
			m_StarGradeGroup = transform.FindChild("RightInfo/StarGroup").gameObject;

			m_lblAllRoundStoneCount = transform.FindChild("AllRoundStone/Label").GetComponent<UILabel>();

			for (int i = 0; i < 7; i++)
			{
				if (m_StarGrade[i] == null)
				{
					m_StarGrade[i] = transform.FindChild(string.Format("RightInfo/StarGroup/Star_0{0}", (i + 1))).GetComponent<UISprite>();
				}

				m_StarGrade[i].transform.localPosition = Vector3.zero;
				m_StarGrade[i].gameObject.SetActive(false);
			}

			m_itemListScrollBar = transform.FindChild("LeftInfo/ScrollBar").GetComponent<UIScrollBar>();

			isSettingPrefab = true;
		}
	}

	public void Init()
	{
		StagePropertie.RegisteUnload(this, false, null);

		SettingPrefabs(); // 셋팅

		// The viewport clips the inventory list to this window's TopLeft/BottomRight area, using
		// the Camera found by TG.FindParent above this window as its source.
		m_uiViewport.topLeft = m_AreaTopLeft;
		m_uiViewport.bottomRight = m_AreaBotRight;
		m_uiViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		// The panel starts empty, with the circle off and the summon button disabled until a box
		// is selected.
		RightInfoUIActive(false);
		RightInfoCircleState(CircleState.eCircle_OFF);
		SetSummonStartBtnState(false);

		m_TopDot.gameObject.SetActive(true);
		m_BotDot.gameObject.SetActive(true);

		// Refresh must come before CreateGuardianBoxs, which builds the boxes from
		// m_SortedSoulStoneList.
		SoulStoneListRefresh(m_IsSummonViewCheck);
		CreateGuardianBoxs();
	}
	#endregion Init

	#region Soul Stone
	/// <summary>
	/// Builds one entry per soul stone attribute, taking its owned count and item UID from the
	/// inventory. It skips the all-round stone itself and, when IsSummon is true, any stone that
	/// cannot be summoned. The list is then sorted summonable first, then by higher owned count,
	/// then by higher SoulNeedCnt: two summonable stones with counts 4 and 9 order as 9 then 4.
	/// </summary>
	private void SoulStoneListRefresh(bool IsSummon)
	{
		nAllRound_StoneCount = 0;
		m_lblAllRoundStoneCount.text = "0";

		m_SortedSoulStoneList.Clear();
		bool isFind = false;
		SoulStoneInfo info;

		GlobalData.NormalItemAttribute[] array = GlobalData.instance.SoulStoneAttributes;

		for (int i = 0; i < array.Length; i++)
		{
			info = new SoulStoneInfo();
			info.nCnt = 0;
			info.eid = 0;

			foreach (KeyValuePair<long, InventorySlotData> item in GHGlobal.inventoryItemUIDMap)
			{
				// The search for item 600000 stops once it is found. Until then, each inventory
				// scan skips past 600000 and goes on matching the current stone. Its count therefore
				// comes from the first attribute pass, and later passes only look for the stone
				// itself.
				if (!isFind)
				{
					if (item.Value.id == 600000) // 영혼 합치석
					{
						nAllRound_StoneCount = item.Value.count;
						m_lblAllRoundStoneCount.text = nAllRound_StoneCount.ToString();

						isFind = true;
						continue;
					}
				}

				if (item.Value.id == array[i].Id)
				{
					info.nCnt = item.Value.count;
					info.eid = item.Value.itemUID;
					break;
				}
			}

			// Item 600000 is still scanned above so its count is picked up, but it never becomes a
			// list entry.
			if (array[i].Id == 600000)  // 영혼 합치석 제외
			{
				continue;
			}

			info.itemAttribute = array[i];

			// 범용 영혼석 사용숫자
			int nUseAllRoundStoneCnt = nAllRound_StoneCount;
			// The all-round stones a recipe may use are capped by UseAllRoundStoneMaxCount: owning
			// 10 with a cap of 5 gives 5.
			if (info.itemAttribute.UseAllRoundStoneMaxCount < nUseAllRoundStoneCnt)
			{
				nUseAllRoundStoneCnt = info.itemAttribute.UseAllRoundStoneMaxCount;
			}

			// Example: 3 own stones plus 5 usable all-round stones against SoulNeedCnt 8 gives 8
			// >= 8, so the stone is summonable.
			info.IsSummon = (info.nCnt + nUseAllRoundStoneCnt >= info.itemAttribute.SoulNeedCnt); // 가능 여부 확인

			if (IsSummon && !info.IsSummon)
			{
				continue;
			}

			m_SortedSoulStoneList.Add(info);
		}

		// 소유한 영혼석 정렬(변신가능여부>소유개수>변신재료요구)
		m_SortedSoulStoneList.Sort((SoulStoneInfo a, SoulStoneInfo b) => { return (a.IsSummon != b.IsSummon) ? ((a.IsSummon == true) ? -1 : 1) : ((a.nCnt != b.nCnt) ? ((a.nCnt > b.nCnt) ? -1 : 1) : ((a.itemAttribute.SoulNeedCnt == b.itemAttribute.SoulNeedCnt) ? 0 : ((a.itemAttribute.SoulNeedCnt > b.itemAttribute.SoulNeedCnt) ? -1 : 1))); });

	}

	/// <summary>
	/// Destroys the previous boxes, then clones m_SoulStoneItemBox for each entry; an empty list
	/// hides the scroll bar and leaves the grid empty.
	/// </summary>
	private void CreateGuardianBoxs()
	{
		DestroySoulStoneBox();

		if (m_SortedSoulStoneList.size == 0)
		{
			m_itemListScrollBar.gameObject.SetActive(false);
			return;
		}

		int nCount = 0;                             // 영혼석 수
		int nWidthCnt = 0;                          // 영혼석 가로 갯수(0~)
		int nHightCnt = 0;                          // 영혼석 세로 갯수(0~)
		// More than 10 entries means more than five rows; each box receives this flag.
		bool isLineOver = (m_SortedSoulStoneList.size > 10);	// 스크롤바 생성여부

		for (int i = 0; i < m_SortedSoulStoneList.size; i++)
		{
			SoulStoneInfo pstInfo = m_SortedSoulStoneList[i];

			// Entry n goes to column n % 2 and row n / 2. Its x is -230 or 55 and its y drops 97
			// per row from 180, so the fourth entry (n = 3) lands at (55, 83).
			nWidthCnt = (nCount % 2);
			nHightCnt = (nCount / 2);

			++nCount;

			Vector3 boxpos = new Vector3(nWidthCnt * 285 - 230, nHightCnt * -97 + 180, 0.0f);

			// TopDot marks the first box and BotDot the last; with a single entry the else branch
			// never runs, and BotDot keeps its earlier position.
			if (i == 0)
			{
				m_TopDot.localPosition = boxpos;
			}
			else if (m_SortedSoulStoneList.size == nCount)
			{
				m_BotDot.localPosition = boxpos;
			}

			GameObject obj = (GameObject)TG.Instantiate(m_SoulStoneItemBox);

			obj.name = string.Format("{0}{1}", pstInfo.itemAttribute.Name, nCount);
			obj.transform.parent = m_SoulStoneItemList;
			obj.transform.localPosition = boxpos;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);

			m_SoulStoneInfoBoxs.Add(obj);

			SummonGuardianBox box = obj.GetComponent<SummonGuardianBox>();

			// Every box receives the full all-round count, not the per-stone capped value.
			box.Init(pstInfo.eid, pstInfo.itemAttribute, pstInfo.nCnt, nAllRound_StoneCount, isLineOver);
		}

		m_itemListScrollBar.gameObject.SetActive(true);

		// nHightCnt still holds the last entry's row, so 11 entries (last row 5) give a height of
		// 400.
		int nListHeight = nHightCnt * 80;

		ScrollPosition scrollPostion = m_itemListScrollBar.GetComponent<ScrollPosition>();

		scrollPostion.SetScrollbarSize(nListHeight, m_itemListScrollBar, m_AreaTopLeft, m_AreaBotRight, false);
		scrollPostion.InitHeight(m_TopDot.position.y, nListHeight, m_uiViewport);

		// The drag camera returns to the area's starting point, and a scale of (0, 1) lets it move
		// only vertically.
		m_uiDraggableCamera.transform.position = m_AreaCenter.position;
		m_uiDraggableCamera.scale = new Vector2(0.0f, 1.0f);
	}

	/// <summary>
	///  영혼석 Selected
	/// </summary>
	/// <param name="SelectBox"> SummonGuardianBox </param>
	public void SelectItemBox(SummonGuardianBox SelectBox)
	{
		// Picking the already selected box changes nothing.
		if (m_CurrSelectBoxInfo == SelectBox)
		{
			return;
		}

		RightInfoUIActive(true);
		m_SelectMark.gameObject.SetActive(true);

		m_CurrSelectBoxInfo = SelectBox;

		GlobalData.GuardianAttribute gAtt = GlobalData.GetGuardianAttributeByGuardianID(m_CurrSelectBoxInfo.m_ItemInfo.SoulGetGuardianID);
		GlobalData.MonsterAttribute mAtt = GlobalData.GetMonsterAttributeByGuardianID(m_CurrSelectBoxInfo.m_ItemInfo.SoulGetGuardianID);

		// The gold cost comes from the SoulStone/NeedGold code list indexed by star grade minus
		// one, so a 3-star guardian reads entry 2.
		int nCost = int.Parse(CodeMGR.GetCode("SoulStone", "NeedGold", true)[gAtt.StarGrade - 1]);

		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_GuardianIcon, mAtt.IconIndex, StagePropertie.AlphaTest, false));

		SetStarGradeViewMax(gAtt.StarGrade, gAtt.MaxGrade);

		m_GuardianName.text = GetLoc.Get(mAtt.Name);
		m_SummonNeedGold.text = string.Format("{0:n0}", nCost);
		m_SummonAllStoneCnt.text = SelectBox.m_ItemInfo.UseAllRoundStoneMaxCount.ToString();

		// The button is enabled when own stones plus the box's all-round count reach SoulNeedCnt.
		if (SelectBox.m_nCnt + SelectBox.m_nAllRoundStoneCnt >= SelectBox.m_ItemInfo.SoulNeedCnt)
		{
			RightInfoCircleState(CircleState.eCircle_ON);
			SetSummonStartBtnState(true);
		}
		else
		{
			RightInfoCircleState(CircleState.eCircle_OFF);
			SetSummonStartBtnState(false);
		}
	}

	/// <summary>
	/// 별 등급 표시
	/// </summary>
	/// <param name="_currentGrade"></param>
	/// <param name="_maxGrade"></param>
	private void SetStarGradeViewMax(int _currentGrade, int _maxGrade)
	{
		// Stars sit 30 units apart, starting (max - 1) × -15 from the origin so the row is
		// centered: max 5 places them at -60, -30, 0, 30 and 60. The first _currentGrade stars use
		// the lit sprite and the rest up to _maxGrade use the off sprite. Stars past _maxGrade are
		// hidden.
		float fMinusPos = 0.0f;
		float fViewSize = 15.0f;

		if (_maxGrade > 1)
		{
			fMinusPos = (_maxGrade - 1) * -fViewSize;
		}

		for (int i = 0; i < 7; i++)
		{
			if (i >= _maxGrade)
			{
				m_StarGrade[i].gameObject.SetActive(false);
				continue;
			}

			m_StarGrade[i].transform.localPosition = Vector3.zero;
			m_StarGrade[i].spriteName = (i >= _currentGrade) ? "iconStarLOff" : "iconStarL";
			m_StarGrade[i].transform.localPosition = new Vector3(m_StarGrade[i].transform.localPosition.x + fMinusPos + (i * (fViewSize * 2.0f)), m_StarGrade[i].transform.localPosition.y, m_StarGrade[i].transform.localPosition.z);
			m_StarGrade[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Showing or hiding the panel also turns the circle off and disables the button, so
	/// SelectItemBox must set them after calling this.
	/// </summary>
	private void RightInfoUIActive(bool b)
	{
		m_GuardianName.gameObject.SetActive(b);
		m_StarGradeGroup.gameObject.SetActive(b);
		m_GuardianIcon.gameObject.SetActive(b);
		m_NeedGold.SetActive(b);
		m_SummonAllStoneCnt.gameObject.SetActive(b);

		RightInfoCircleState(CircleState.eCircle_OFF);
		SetSummonStartBtnState(false);
	}

	private void RightInfoCircleState(CircleState state)
	{
		if (state == CircleState.eCircle_ON)
		{
			m_Circle_On.gameObject.SetActive(true);
			m_Circle_Off.gameObject.SetActive(false);
		}
		else if (state == CircleState.eCircle_OFF)
		{
			m_Circle_On.gameObject.SetActive(false);
			m_Circle_Off.gameObject.SetActive(true);
		}
	}

	private void SetSummonStartBtnState(bool isOn)
	{
		m_SummonBtnBG.color = (isOn == true) ? Color.white : UIColor.tr20;
		m_SummonBtnIcon.color = (isOn == true) ? Color.white : UIColor.tr20;
		m_SummonBtnLabel.color = (isOn == true) ? UIColor.white : UIColor.inactiveBtnText;
		m_SummonNeedGold.color = (isOn == true) ? UIColor.white : UIColor.inactiveBtnText;
		m_NeedGoldIcon.color = (isOn == true) ? Color.white : UIColor.tr20;

		// Disabling the collider is what blocks clicks; the colors only change the button's
		// appearance.
		m_SummonBtnBG.gameObject.GetComponent<Collider>().enabled = isOn == true ? true : false;
	}

	private void DestroySoulStoneBox()
	{
		for (int i = 0; i < m_SoulStoneInfoBoxs.size; i++)
		{
			if (m_SoulStoneInfoBoxs[i] != null)
			{
				// 인벤토리 박스들 삭제
				Destroy(m_SoulStoneInfoBoxs[i]);
			}
		}

		// Release empties the list after its objects are destroyed.
		m_SoulStoneInfoBoxs.Release();
	}

	// 소환가능 여부 체크
	private void MessageIsSummonView(bool IsCheck)
	{
		// Toggling the filter rebuilds the list and grid and clears the right panel and the
		// selection mark.
		m_IsSummonViewCheck = IsCheck;

		SoulStoneListRefresh(m_IsSummonViewCheck);
		CreateGuardianBoxs();

		RightInfoUIActive(false);
		m_SelectMark.gameObject.SetActive(false);
	}

	private void MessageSummonStart()
	{
		GHSingleton<SummonWindow, SummonWindowAttribute>.instance.Init(m_CurrSelectBoxInfo);
	}

	public void SummonStart(bool bUseAllRoundStone)
	{
		int nUserStoneValue = 0;

		if (bUseAllRoundStone)
		{
			// When all-round stones are allowed, the box's full all-round count is added;
			// otherwise only own stones count.
			nUserStoneValue = m_CurrSelectBoxInfo.m_nCnt + m_CurrSelectBoxInfo.m_nAllRoundStoneCnt;
		}
		else
		{
			nUserStoneValue = m_CurrSelectBoxInfo.m_nCnt;
		}

		// 재료가 요구량 보다 적을시
		if (nUserStoneValue < m_CurrSelectBoxInfo.m_ItemInfo.SoulNeedCnt)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("ERROR_REASON_NOT_ENOUGH_SOULSTONE"));
			return;
		}

		GlobalData.GuardianAttribute gAtt = GlobalData.GetGuardianAttributeByGuardianID(m_CurrSelectBoxInfo.m_ItemInfo.SoulGetGuardianID);
		// Uses the same cost rule as SelectItemBox; with too little gold, the user is offered the
		// shop via OnNeedMoneyConfirmCB and nothing is sent.
		int nCost = int.Parse(CodeMGR.GetCode("SoulStone", "NeedGold", true)[gAtt.StarGrade - 1]);

		if (GHGlobal.instance.UserGold < nCost)
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(OnNeedMoneyConfirmCB, GetLoc.Get("골드 부족"), GetLoc.Get("골드 부족_상점유도"), Modalable.ModalType.Modal);            
			return;
		}

		ITEM.ENTITY	item	= new ITEM.ENTITY();

		item.eid			= m_CurrSelectBoxInfo.m_ItemEID;
		item.cid			= m_CurrSelectBoxInfo.m_ItemInfo.Id;
		// The request carries only own stones in nCount; whether all-round stones are used travels
		// as the separate flag.
		item.nCount			= m_CurrSelectBoxInfo.m_nCnt;

		ServerMessage.instance.SummonGuardian(item, bUseAllRoundStone, Definition.Protocol.CGNETMESSAGE_RESULT_RECALL_GUARDIAN, OnSummonGuardianResult);
	}

	private void OnNeedMoneyConfirmCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			// Yes opens the gold purchase window; any other answer does nothing.
			CashBuyWindow.Show(REWARD_TYPE.eREWARD_GOLD);
		}
	}

	/// <summary>
	/// Shared teardown for closing: it drops the stone list and boxes and turns off the guardian
	/// menu button if it is on. It then hides the markers, unloads bundles and unused assets, and
	/// deactivates the window.
	/// </summary>
	private void MessageClose()
	{
		// 인벤토리 > 영혼석 리스트 삭제
		m_SortedSoulStoneList.Release();

		// 인벤토리 > 영혼석 정보 삭제
		DestroySoulStoneBox();

		// 선택됬던 가디언 메뉴버튼 비활성
		if (GuardianMenu.isOn)
		{
			MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);
		}

		m_TopDot.gameObject.SetActive(false);
		m_BotDot.gameObject.SetActive(false);
		m_SelectMark.gameObject.SetActive(false);

		BundleManager.UnLoadBundles();
		Resources.UnloadUnusedAssets();
		this.gameObject.SetActive(false);
	}
	#endregion Soul Stone

	#region Server ResultMsg
	void OnSummonGuardianResult(byte[] receiveByte)
	{
		Debug.Log("OnSummonGuardianResult");

		m_SelectMark.gameObject.SetActive(false);

		SMESSAGE_RESULT_RECALL_GUARDIAN rst = new SMESSAGE_RESULT_RECALL_GUARDIAN(receiveByte);

		// Any result other than 1 shows the code in an error dialog and leaves all local data
		// unchanged.
		if (rst.nResult != 1)
		{
			ConfirmUI.ShowOnlyConfirm(GHGlobal.ErrorComfirmCB, GetLoc.Get("에러"), string.Format("Error : {0}", rst.nResult));
			return;
		}

		// 재화 갱신
		GHGlobal.instance.SpendMoney(m_CurrSelectBoxInfo.m_ItemInfo.CashType, rst.sUseCost.nCost);

		// 인벤토리 > 영혼석 갱신
		GHGlobal.ItemCount soulCount = new GHGlobal.ItemCount(m_CurrSelectBoxInfo.m_ItemInfo.Id);
		// Own stones drop by the need minus the all-round stones the server used: a need of 8 with
		// 3 all-round stones used removes 5 own stones and 3 all-round stones.
		soulCount.Count -= (m_CurrSelectBoxInfo.m_ItemInfo.SoulNeedCnt - rst.nUseAllRoundStoneCount);

		GHGlobal.ItemCount allSoulCount = new GHGlobal.ItemCount(600000); // 영혼 합치석
		allSoulCount.Count -= rst.nUseAllRoundStoneCount;


		// 인벤토리의 가디언 리스트에 소환한 가디언이 없는 경우 추가
		if (!GHGlobal.instance.guardianInfoMap.ContainsUID(rst.eidRecallGuardian))
		{
			GHGlobal.instance.guardianInfoMap.AddGuardian(new GuardianInfo(rst.eidRecallGuardian, rst.cidRecallGuardian, rst.nRecallGuardianLev, 1, 0));
		}

		// New 표시 요청
		GHGlobal.instance.newGuardianAlarm.AddID(rst.eidRecallGuardian);
		GHGlobal.instance.AddNewMonsterCheck(GlobalData.GetGuardianAttributeByGuardianID(rst.cidRecallGuardian).GuardianBaseID);

		// 인벤토리 > 영혼석 리스트 갱신
		SoulStoneListRefresh(m_IsSummonViewCheck);
		// 인벤토리 > 영혼석 정보 삭제 & 신규생성
		CreateGuardianBoxs();
		// 영혼석 정보창 비활성화
		RightInfoUIActive(false);

		// 소환 애니메이션 시작
		GHSingleton<GuardianSummonDirecting, GuardianSummonDirectingAttribute>.instance.AnimationStart(rst.cidRecallGuardian);

        // 소환 성공시 등급별 오버레이 메시지
        GlobalData.MonsterAttribute mAtt = GlobalData.GetMonsterAttributeByGuardianID(rst.cidRecallGuardian);
        // Only guardians listed in monsterStarGradeMap with a value of 5 or more trigger a chat
        // announcement naming the user's nickname, the stone and the guardian.
        if (GlobalData.instance.monsterStarGradeMap.ContainsKey(mAtt.Id))
        {
            int nSoulStone = GlobalData.instance.monsterStarGradeMap[mAtt.Id];

            if (nSoulStone >= 5)
            {   // 스타등급 5성 부터 처리            
                
                string strText = string.Format(GetLoc.Get("채팅알림_영혼석소환"), GHGlobal.instance.userInfo.nickName, GetLoc.Get(m_CurrSelectBoxInfo.m_ItemInfo.Name), GetLoc.Get(mAtt.Name));

                ServerMessage.instance.SendChatMessage(strText, 1);
            }
        }
	}
	#endregion Server ResultMsg

	// 영혼석 정보
	struct SoulStoneInfo
	{
		/// <summary>
		/// Held by value in m_SortedSoulStoneList. eid is the inventory item UID, left 0 when the
		/// stone is not owned, and IsSummon holds the check computed in SoulStoneListRefresh.
		/// </summary>
		public GlobalData.NormalItemAttribute itemAttribute;
		public long eid;
		public int nCnt;
		public bool IsSummon;
	}
}
