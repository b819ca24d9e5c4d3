/*
 * Shows a window dungeon's details for the current stage: difficulty tabs, the guardian monsters
 * that appear, the soul stone reward, the remaining entry count and a live countdown, plus one
 * info box per active window dungeon. Init must run first. It finds the scene and child widgets,
 * builds the info boxes, converts the server end time and picks the tab to open, then starts a
 * coroutine that writes the time left until midnight onto boxes with no stamina. Picking a tab
 * goes through RefreshUI, which rebuilds the monster icons and stores the pick per character class
 * so the same tab reopens next time. Entering a stage hands m_SelectMapID to StagePropertie, and
 * closing destroys the spawned objects and pops the window's entry from the global UI closer
 * stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server;

/// <summary>
/// 던전 정보 UI 표시
/// </summary>
public class WindowDungeonInfoUI : GHSingleton<WindowDungeonInfoUI, WindowDungeonInfoUIAttribute>
{
	//----------------------------------------------------------------------------------------------------------------
	#region 멤버
	private Transform m_menuMainItemListUI;
	/// <summary>
	/// Popup panel that holds the area markers and camera start positions for both scrolling
	/// strips.
	/// </summary>
	private Transform m_menuAttackMonsterPopUpUI;					//해당 Prefab
	/// <summary>
	/// Panel that hosts the info box list together with its camera and anchor.
	/// </summary>
	private Transform m_MenuAttackMonsterItemListUI3;

	private GameObject m_ItemInfoCamera;
	/// <summary>
	/// Template cloned once per guardian icon in RefreshUI; the clones are tracked in
	/// m_ItemBoxList.
	/// </summary>
	private GameObject m_ItemBox;
	private Transform m_itemListParent;
	private Transform m_InfoBox;
	/// <summary>
	/// Template cloned by CreateWindowInfoBox for each active window dungeon and parented under
	/// m_InfoBox.
	/// </summary>
	private GameObject m_InfoBoxOriginal;
	private UILabel m_lblinfoBox;
	//던전 정보
	private UITexture m_spSoulStone;						//Image : 소울스톤 GFx
	private UILabel m_lblStageName;							//Label : 스테이지 이름
	private UILabel m_lblSoulStoneName;						//Label : 소울스톤 이름
	private UILabel m_lblRewardCnt;							//획득 수량 명기
	private UILabel m_lblCnt;								//Label : 도전 가능한 횟수
	private TextMesh m_lblTime;								//Label : 시간


	//Taps
	private GameObject m_Normal; //일반 난이도
	private UISprite m_NormalBG;
	private UISprite m_NormalName;
	private UILabel m_lblNormalLevel;
	//Hard
	private GameObject m_Hard; //고급
	private UISprite m_HardBG;
	private UISprite m_HardName;
	private UILabel m_lblHardLevel;
	//Elite
	private GameObject m_Elite; // 정예
	private UISprite m_EliteBG;
	private UISprite m_EliteName;
	private UILabel m_lblEliteLevel;

	//몬스터 표시 스파인 영역
	private UIDraggableCamera m_UIDraggableCameraInfoBox;
	/// <summary>
	/// Viewport, markers and anchor for the info box strip; RefreshUI points them at the parent
	/// camera and the area markers found in SettingPrefabs.
	/// </summary>
	private UIViewport m_UIViewportInfoBox;
	private Transform m_CameraInitPosTrInfoBox;
	private Transform m_TopLeftInfoBox;
	private Transform m_BottomRightInfoBox;
	private UIAnchor m_ItemBoxUIAnchorInfoBox;

	/// <summary>
	/// The same set of fields for the guardian icon strip.
	/// </summary>
	private UIDraggableCamera m_UIDraggableCamera;
	private UIViewport m_UIViewport;
	private Transform m_CameraInitPosTr;
	private Transform m_TopLeft;
	private Transform m_BottomRight;
	private UIAnchor m_ItemBoxUIAnchor;
	/// <summary>
	/// Clones of m_ItemBox. The list is created lazily in Init, so it is null until Init has run,
	/// which ItemBoxClear checks for.
	/// </summary>
	private BetterList<GameObject> m_ItemBoxList;

	//윈도우 던전 ID
	private int m_SelectMapID;
	//선택한 윈도우 던전 ID
	private int m_NormalWindowDungeonID;
	private int m_HardWindowDungeonID;
	private int m_EliteWindowDungeonID;
	private int m_HellWindowDungeonID;
	
	/// <summary>
	/// Set once SettingPrefabs has looked up the child widgets. Update does nothing until then
	/// because m_lblTime is only assigned in that block.
	/// </summary>
	private bool isSettingPrefab = false;
	/// <summary>
	/// Converted from the server SYSTEMTIME in Init and SetNewDungeonInfo; Update counts down to it
	/// every frame.
	/// </summary>
	private DateTime endTimeCurrentDungeon; //현재 던전이 마감되는 시간

	/// <summary>
	/// Guards the one-time reset of the info box camera position in RefreshUI. It is never cleared,
	/// so that reset happens once per component lifetime.
	/// </summary>
	private bool isSettingCameraEnd = false;
	/// <summary>
	/// Info box components made by CreateWindowInfoBox, in WindowDungeonList order with inactive
	/// entries left out. The stamina countdown reads it, and GetwindowDungeonItemBoxList exposes
	/// it.
	/// </summary>
	private List<WindowDungeonBox> windowDungeonItemBoxList = new List<WindowDungeonBox>();

	/// <summary>
	/// Remaining entries for the current window dungeon, refreshed by SetWindowDungeonStaminaCnt.
	/// </summary>
	private int currentAbleEnterCount = 0;

	#endregion
	//----------------------------------------------------------------------------------------------------------------
	#region OVERRIDE METHOD

	private void OnEnable()
	{
		// Cleared on every enable, even when the stage has not started and the rest of the method
		// is skipped.
		StagePropertie.prevStagePropertieInfo.isSetThisPropertieInfo = false;

		// Without a started stage, the window skips its scale tween and is not registered with the
		// closer stack.
		if (!StagePropertie.instance.StageStart)
			return;

		GHGlobal.UIScaleTween(gameObject);

		// The closer is keyed by this object's instance ID so that OnDisable removes the same
		// entry; its close function is MessageClose.
		GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		closer.tr = transform;
		closer.closeFn = this.MessageClose;
		GHGlobal.PushUiCloserStack(closer);

		// This flag is turned off here and turned back on in MessageClose.
		if (GHGlobal.instance != null)
			GHGlobal.instance.Set_isAttackMenuBack(false);
	}

	private void OnDisable()
	{

		// Runs whenever the window is hidden, including the hides done by MessageClose and
		// MessageEnterStage.
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	private void OnDestroy()
	{
		// Clears the singleton only if it still points at this object, so a newer instance is not
		// lost.
		if (m_instance == this)
			instance = null;

		ItemBoxClear();
		m_ItemBoxList.Release();
		DestroyWindowInfoBox();
	}

	#endregion
	//----------------------------------------------------------------------------------------------------------------
	#region Public Method
	public void MessageClose()
	{
		// Tears down the guardian icons, then the info boxes, then the icon list itself, before
		// hiding the window.
		ItemBoxClear();
		DestroyWindowInfoBox();
		m_ItemBoxList.Release();
		if (GHGlobal.instance)
		{
			GHGlobal.instance.Set_isAttackMenuBack(true);
		}
		// Deactivating triggers OnDisable, which removes the closer stack entry pushed in
		// OnEnable.
		gameObject.SetActive(false);
		m_UIDraggableCameraInfoBox.gameObject.SetActive(false);
	}

	/// <summary>
	/// Looks up the other panels by name on every call, and the widgets under this transform only
	/// on the first call. GameObject.Find returns active objects only, so the three named panels
	/// must be active when Init runs.
	/// </summary>
	private void SettingPrefabs()
	{
		//요 패널 밑으로 가디언 리스트 생성
		m_menuMainItemListUI = GameObject.Find("MenuAttackMonsterItemListUI2").transform;
		m_menuAttackMonsterPopUpUI = GameObject.Find("MenuAttackMonsterPopUpUI").transform;

		m_MenuAttackMonsterItemListUI3 = GameObject.Find("MenuAttackMonsterItemListUI3").transform;

		m_ItemInfoCamera = m_menuAttackMonsterPopUpUI.FindChild("ItemInfoCamera").gameObject;
		m_ItemInfoCamera.SetActive(false);

		m_UIDraggableCameraInfoBox = m_MenuAttackMonsterItemListUI3.FindChild("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchorInfoBox = m_MenuAttackMonsterItemListUI3.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		m_UIViewportInfoBox = m_MenuAttackMonsterItemListUI3.FindChild("Camera").GetComponent<UIViewport>();

		m_TopLeftInfoBox = m_menuAttackMonsterPopUpUI.FindChild("Camera/WindowDungeonInfoBoxListArea/topLeft");
		m_BottomRightInfoBox = m_menuAttackMonsterPopUpUI.FindChild("Camera/WindowDungeonInfoBoxListArea/BottomRight").transform;
		m_CameraInitPosTrInfoBox = m_menuAttackMonsterPopUpUI.FindChild("Camera/WindowDungeonInfoBoxListArea/CameraSetPos").transform;
		// The info box camera is shown here and hidden again by MessageClose.
		m_UIDraggableCameraInfoBox.gameObject.SetActive(true);

		m_itemListParent = m_menuMainItemListUI.FindChild("AnchorCenter/Panel/AppearGuardianListWindowDungeon");
		m_ItemBox = m_menuMainItemListUI.FindChild("AnchorCenter/Panel/AppearGuardian").gameObject;
		m_UIDraggableCamera = m_menuMainItemListUI.FindChild("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor = m_menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		m_UIViewport = m_menuMainItemListUI.FindChild("Camera").GetComponent<UIViewport>();

		m_TopLeft = m_menuAttackMonsterPopUpUI.FindChild("Camera/AppearGuardianArea_WindowDungeon/TopLeft");
		m_BottomRight = m_menuAttackMonsterPopUpUI.FindChild("Camera/AppearGuardianArea_WindowDungeon/BottomRight").transform;
		m_CameraInitPosTr = m_menuAttackMonsterPopUpUI.FindChild("Camera/AppearGuardianArea_WindowDungeon/CameraInitPos").transform;

		
		if (!isSettingPrefab)
		{ 
			//정보 박스
			m_InfoBox = m_MenuAttackMonsterItemListUI3.FindChild("AnchorCenter/Panel/WindowDungeonInfoBoxList");
			m_InfoBoxOriginal = m_MenuAttackMonsterItemListUI3.FindChild("AnchorCenter/Panel/WindowDungeonInfoBoxList/originBox").gameObject;
			m_lblinfoBox = m_MenuAttackMonsterItemListUI3.FindChild("AnchorCenter/Panel/WindowDungeonInfoBoxList/originBox/lblinfoBox").GetComponent<UILabel>();
			m_spSoulStone = this.transform.FindChild("DungeonInfo/spSoulStone").GetComponent<UITexture>();
			m_lblStageName = this.transform.FindChild("DungeonInfo/StageName").GetComponent<UILabel>();
			m_lblSoulStoneName = this.transform.FindChild("DungeonInfo/lblSoulStoneName").GetComponent<UILabel>();
			m_lblRewardCnt = this.transform.FindChild("DungeonInfo/lblRewardCnt").GetComponent<UILabel>();
			m_lblCnt = this.transform.FindChild("PlayInfo/PlayCount/icon_Cnt").GetComponent<UILabel>();
			m_lblTime = this.transform.FindChild("PlayInfo/TimeRemaining/lblTime").GetComponent<TextMesh>();

			m_Normal = this.transform.FindChild("DungeonInfo/Taps/Normal").gameObject;
			m_NormalBG = this.transform.FindChild("DungeonInfo/Taps/Normal/TapNormal").GetComponent<UISprite>();
			m_NormalName = this.transform.FindChild("DungeonInfo/Taps/Normal/lblNormal").GetComponent<UISprite>();
			m_lblNormalLevel = this.transform.FindChild("DungeonInfo/Taps/Normal/lblNormalLevel").GetComponent<UILabel>();

			//Hard
			m_Hard = this.transform.FindChild("DungeonInfo/Taps/Hard").gameObject;
			m_HardBG = this.transform.FindChild("DungeonInfo/Taps/Hard/TapHard").GetComponent<UISprite>();
			m_HardName = this.transform.FindChild("DungeonInfo/Taps/Hard/lblHard").GetComponent<UISprite>();
			m_lblHardLevel = this.transform.FindChild("DungeonInfo/Taps/Hard/lblHardLevel").GetComponent<UILabel>();

			//Elite
			m_Elite = this.transform.FindChild("DungeonInfo/Taps/Elite").gameObject;
			m_EliteBG = this.transform.FindChild("DungeonInfo/Taps/Elite/TapElite").GetComponent<UISprite>();
			m_EliteName = this.transform.FindChild("DungeonInfo/Taps/Elite/lblElite").GetComponent<UISprite>();
			m_lblEliteLevel = this.transform.FindChild("DungeonInfo/Taps/Elite/lblEliteLevel").GetComponent<UILabel>();

			isSettingPrefab = true;
		}
	}

	/// <summary>
	/// Prepares the whole window. _windowDungeonIDs must hold at least three entries (normal, hard,
	/// elite), and _endTime is the closing time of the current dungeon.
	/// </summary>
	public void Init(int[] _windowDungeonIDs, SYSTEMTIME _endTime)
	{
		if (m_ItemBoxList == null)
			m_ItemBoxList = new BetterList<GameObject>();
		m_ItemBoxList.Clear();

		// SettingPrefabs must run first, since every later step uses the references it finds.
		SettingPrefabs();
		TapEffectReset();
		SetWindowDungeonStaminaCnt();
		// Destroying before creating keeps a repeated Init from stacking a second set of info
		// boxes.
		DestroyWindowInfoBox();
		CreateWindowInfoBox();
		endTimeCurrentDungeon = TG.GetDateTimeFromSystemTime(_endTime);
		// Runs after CreateWindowInfoBox because it highlights one of the newly made boxes.
		SetDungeonInfo(_windowDungeonIDs);

		//활동력 초기화 시간
		StartCoroutine(SetRefreshStaminaTime());
	}

	/// <summary>
	/// Every second, formats the time left until the next local midnight as hh:mm:ss and shows it
	/// on each info box whose stamina is zero. For example, at 21:30:15 the span is 2 h 29 m 45 s,
	/// written as "02:29:45". The loop ends once the real time passes that midnight.
	/// </summary>
	private IEnumerator SetRefreshStaminaTime()
	{
		DateTime _timeNow = GHGlobal.GetCurrentRealDateTime();
		// The target is fixed when the coroutine starts, so a run begun at 23:59 ends about one
		// minute later rather than rolling over to the next day.
		DateTime _timeTomorrow = DateTime.Today.AddDays(1);
		float fOneSec = 1.0f;

		TimeSpan _tempSpan = _timeTomorrow - _timeNow;
		string strTime = string.Empty;

		while (_timeTomorrow > _timeNow)
		{
			_timeNow = GHGlobal.GetCurrentRealDateTime();
			_tempSpan = _timeTomorrow - _timeNow;
			strTime = string.Format("{0:00}:{1:00}:{2:00}", _tempSpan.Hours, _tempSpan.Minutes, _tempSpan.Seconds);

			for (int i = 0; i < windowDungeonItemBoxList.Count; i++)
			{
				// Boxes with stamina left keep whatever they show; only the boxes with zero
				// stamina get the reset time.
				if (windowDungeonItemBoxList[i].staminaCount == 0)
					windowDungeonItemBoxList[i].ShowResetTime(strTime);
			}

			yield return new WaitForSeconds(fOneSec);
		}
	}

	public List<WindowDungeonBox> GetwindowDungeonItemBoxList()
	{
		return windowDungeonItemBoxList;
	}
	#endregion
	//----------------------------------------------------------------------------------------------------------------
	#region Private Method

	private void CreateWindowInfoBox()
	{
		int boxCount = 0;
		// When WindowDungeonList is empty, boxCount stays 0, nothing is built and m_InfoBox is
		// left as it was.
		if (GHGlobal.WindowDungeonList.Count > 0)
		{
			m_InfoBox.gameObject.SetActive(true);
			boxCount = GHGlobal.WindowDungeonList.Count;
		}

		// Boxes are laid out left to right, 290 units apart, starting at x = -290 on a single row
		// at y = 105. The first three active boxes sit at -290, 0 and 290.
		float nextPosX = -290.0f;
		float posY = 105.0f;
		float nextPosXPlus = 290.0f;
		// box
		for (int i = 0; i < boxCount; i++)
		{
			// Inactive entries are skipped without advancing nextPosX, so the row has no gaps. The
			// index i used in the name and passed to Init still counts the skipped entries.
			if (!GHGlobal.WindowDungeonList[i].isActive)
				continue;

			GameObject _originBox = (GameObject)TG.Instantiate(m_InfoBoxOriginal);
			_originBox.transform.parent = m_InfoBox;
			_originBox.name = string.Format("WindowDungeonInfoBox{0}", i);

			WindowDungeonBox _originBoxComponet = _originBox.GetComponent<WindowDungeonBox>();
			_originBoxComponet.transform.localScale = Vector3.one;
			_originBoxComponet.transform.localPosition = new Vector3(nextPosX, posY, 0);
			nextPosX += nextPosXPlus;

			// Added before Init, so the list order matches the row order.
			windowDungeonItemBoxList.Add(_originBoxComponet);

			_originBoxComponet.Init(GHGlobal.WindowDungeonList[i], i);
		}
	}


	private void DestroyWindowInfoBox()
	{
		if (windowDungeonItemBoxList.Count <= 0)
			return;

		for (int i = 0; i < windowDungeonItemBoxList.Count; i++)
		{
			// Unity's overloaded bool check also catches boxes that were already destroyed
			// elsewhere.
			if (windowDungeonItemBoxList[i])
			{ 
				Destroy(windowDungeonItemBoxList[i].gameObject);
			}
		}
		// Cleared after destruction so that CreateWindowInfoBox and the countdown never see
		// destroyed entries.
		windowDungeonItemBoxList.Clear();
	}

	/// <summary>
	/// Updates the end time and entry count for a changed dungeon without rebuilding the info
	/// boxes.
	/// </summary>
	public void SetNewDungeonInfo(int[] _windowDungeonIDs, SYSTEMTIME _endTime)
	{
		endTimeCurrentDungeon = TG.GetDateTimeFromSystemTime(_endTime);
		SetWindowDungeonStaminaCnt();

		//이 함수 들어가기 전에 던전 리스트 변경 되었다.
		//현재 셋팅하려는 던전 난이도에 맞추어 UI우선 세팅 해줘야 한다.
		RefreshUI(DungeonDifficult.Normal);

		// RefreshUI above has already run with Normal. SetDungeonInfo then picks the saved or
		// easiest tab, which calls RefreshUI again.
		SetDungeonInfo(_windowDungeonIDs);

	}

	/// <summary>
	/// EnterGameCmd 사용할때 정보들 받아오면 호출
	/// </summary>
	/// <param name="_windowDungeonIDs"></param>
	private void SetDungeonInfo(int[] _windowDungeonIDs)
	{
		//Normal, Hard, Elite 구분만 하여 넣어 줘야 한다  <---->  [스테이지 마다] 해당 던전 리스트가 나뉘어 진다는 소리

		bool _isNormal = false;
		bool _isHard = false;
		bool _isElite = false;

		//Normal
		if (_windowDungeonIDs[0] > 0)
		{
			// Index 0 is normal, 1 is hard and 2 is elite. A non-positive entry hides that tab but
			// leaves the stored ID field unchanged.
			m_NormalWindowDungeonID = _windowDungeonIDs[0];
			_isNormal = true;
		}
		//Hard
		if (_windowDungeonIDs[1] > 0)
		{
			m_HardWindowDungeonID = _windowDungeonIDs[1];
			_isHard = true;
		}
		//Elite
		if (_windowDungeonIDs[2] > 0)
		{
			m_EliteWindowDungeonID = _windowDungeonIDs[2];
			_isElite = true;
		}
		// A tab is shown only when its ID in this call was positive.
		m_Normal.SetActive(_isNormal);
		m_Hard.SetActive(_isHard);
		m_Elite.SetActive(_isElite);


		//처음에 보여줄 창 투사 던전 종류- 배열로 받았으니, 여기서 처리해준다
		//가장 쉬운 던전부터 표시해 줌

		bool isLastSelect = false;

		// The saved choice is keyed by the normal dungeon ID, matching LastSelectLevelSave.
		if (m_NormalWindowDungeonID > 0)
		{
			// The warrior map is read first as the default. The switch overrides it for archer and
			// magician, and any other class keeps the warrior value.
			Server.DungeonType _dungeonLastSelect = (Server.DungeonType)GHGlobal.instance.keepDifficultLevelWarrior.Get(m_NormalWindowDungeonID);

			switch (GHGlobal.instance.userInfo.startCharacterClassType)
			{
				case Server.ClassType.PC_Warrior:
					_dungeonLastSelect = (Server.DungeonType)GHGlobal.instance.keepDifficultLevelWarrior.Get(m_NormalWindowDungeonID);
					break;
				case Server.ClassType.PC_Archer:
					_dungeonLastSelect = (Server.DungeonType)GHGlobal.instance.keepDifficultLevelArcher.Get(m_NormalWindowDungeonID);
					break;
				case Server.ClassType.PC_Magician:
					_dungeonLastSelect = (Server.DungeonType)GHGlobal.instance.keepDifficultLevelWizard.Get(m_NormalWindowDungeonID);
					break;
			}
			// The saved tab is reopened only when that tab is present in this call; otherwise
			// isLastSelect stays false and the fallback below runs. Each branch ends in RefreshUI,
			// which sets m_SelectMapID from its own branch.
			switch (_dungeonLastSelect)
			{
				case Server.DungeonType.StageHard:
					if (_isHard)
					{
						m_SelectMapID = m_EliteWindowDungeonID;
						MessageSelectHard();
						isLastSelect = true;
					}
					break;
				case Server.DungeonType.StageElite:

					if (_isElite)
					{
						m_SelectMapID = m_HardWindowDungeonID;
						MessageSelectElite();
						isLastSelect = true;
					}
					break;
				case Server.DungeonType.StageHell:

					if (_isElite)
					{
						m_SelectMapID = m_HellWindowDungeonID;
						MessageSelectElite();
						isLastSelect = true;
					}
					break;
				default:
					if (_isNormal)
					{
						m_SelectMapID = m_NormalWindowDungeonID;
						MessageSelectNormal();
						isLastSelect = true;
					}
					break;
			}
		}

		// Falls back to the easiest tab present: normal, then hard, then elite, and the last
		// branch when none is present.
		if (!isLastSelect)
		{
			if (_isNormal)
			{
				m_SelectMapID = m_NormalWindowDungeonID;
				MessageSelectNormal();
			}
			else if (_isHard)
			{
				m_SelectMapID = m_HardWindowDungeonID;
				MessageSelectHard();
			}
			else if (_isElite)
			{
				m_SelectMapID = m_EliteWindowDungeonID;
				MessageSelectElite();
			}
			else
			{
				m_SelectMapID = m_HellWindowDungeonID;
				MessageSelectHell();
			}
		}

		// Highlights the first info box whose dungeon UID matches the current window dungeon. Null
		// boxes and boxes without data are skipped.
		for (int i = 0; i < windowDungeonItemBoxList.Count; i++)
		{
			if (windowDungeonItemBoxList[i] == null)
				continue;
			Data.CWindowDungeonInfo _windowDungeonInfo = windowDungeonItemBoxList[i].GetcurrentWindowDungeonData();
			if (_windowDungeonInfo == null)
				continue;

			if (_windowDungeonInfo.m_UID == GHGlobal.windowdungeonData.currentWindowDungeonInfo.m_UID)
			{
				windowDungeonItemBoxList[i].SetInfoBoxBG();
				break;
			}
		}
	}

	private void Update()
	{
		if (!isSettingPrefab)
			return;

		// Runs every frame, so the remaining-time label stays current while the window is active.
		GetRemainTimeCurrentDungeon();
	}
	/// <summary>
	/// Shows the time left until endTimeCurrentDungeon in hours and minutes, adding days when at
	/// least one full day remains; seconds are dropped. For a span of 1 day 3 h 20 min, the second
	/// format receives 1, 3 and 20 with the localized unit words.
	/// </summary>
	private void GetRemainTimeCurrentDungeon()
	{
		DateTime timeNow = GHGlobal.GetCurrentRealDateTime();

		TimeSpan timeSpan = endTimeCurrentDungeon - timeNow;

		//1일 미만인경우.
		if (timeSpan.Days < 1)
		{
			m_lblTime.text = string.Format("{0}{1} {2}{3}", timeSpan.Hours, GetLoc.Get("시간"), timeSpan.Minutes, GetLoc.Get("분"));
		}
		else
		{
			m_lblTime.text = string.Format("{0}{1} {2}{3} {4}{5}", timeSpan.Days, GetLoc.Get("일"), timeSpan.Hours, GetLoc.Get("시간"), timeSpan.Minutes, GetLoc.Get("분"));
		}
	}


	#endregion
	// 버튼 이벤트
	#region UI Event
	private void MessageSelectNormal()
	{
		RefreshUI(DungeonDifficult.Normal);
	}
	private void MessageSelectHard()
	{
		RefreshUI(DungeonDifficult.Hard);
	}
	private void MessageSelectElite()
	{
		RefreshUI(DungeonDifficult.Elite);
	}

	private void MessageSelectHell()
	{
		RefreshUI(DungeonDifficult.Hell);
	}

	/// <summary>
	/// Restyles the tabs, rebuilds the guardian icon strip, and rewrites the stage, soul stone and
	/// reward labels. Every tab part is first dimmed to UIColor.tr20, and only the selected tab's
	/// three parts are set back to white in the switch.
	/// </summary>
	private void RefreshUI(DungeonDifficult dungeonDifficult)
	{
		//Tab UI Setting
		SetTabButton(m_NormalName, false);
		SetTabButton(m_HardName, false);
		SetTabButton(m_EliteName, false);

		SetTabButton(m_NormalBG, false);
		SetTabButton(m_HardBG, false);
		SetTabButton(m_EliteBG, false);

		SetTabButton(m_lblNormalLevel, false);
		SetTabButton(m_lblHardLevel, false);
		SetTabButton(m_lblEliteLevel, false);

		StagePropertie.RegisteUnload(this, false, null);

		// Old icons are destroyed before new ones are made, so repeated tab switches do not pile
		// them up.
		ItemBoxClear();

		//몬스터 표시 카메라
		m_UIViewport.topLeft = m_TopLeft;
		m_UIViewport.bottomRight = m_BottomRight;
		m_UIViewport.sourceCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
		m_UIDraggableCamera.Press(true);

		//정보 카메라
		m_UIViewportInfoBox.topLeft = m_TopLeftInfoBox;
		m_UIViewportInfoBox.bottomRight = m_BottomRightInfoBox;
		m_UIViewportInfoBox.sourceCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
		m_ItemBoxUIAnchorInfoBox.uiCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
		m_UIDraggableCameraInfoBox.Press(true);

		List<int> _guardianIDs = new List<int>();

		// Icons and labels come from the current window dungeon, not from the tab. If its title is
		// empty, the first listed dungeon is used instead.
		Data.CWindowDungeonInfo _windowDungeonInfo = GHGlobal.windowdungeonData.currentWindowDungeonInfo;

		if (string.IsNullOrEmpty(_windowDungeonInfo.m_Title))
			_windowDungeonInfo = GHGlobal.WindowDungeonList[0];

		// The boss comes first, then monsters 1 to 5 in order. IDs of zero or less are left out,
		// so the list holds at most six IDs.
		if (_windowDungeonInfo.BossID > 0)
			_guardianIDs.Add(_windowDungeonInfo.BossID);

		if (_windowDungeonInfo.Monster1_ID > 0)
			_guardianIDs.Add(_windowDungeonInfo.Monster1_ID);

		if (_windowDungeonInfo.Monster2_ID > 0)
			_guardianIDs.Add(_windowDungeonInfo.Monster2_ID);

		if (_windowDungeonInfo.Monster3_ID > 0)
			_guardianIDs.Add(_windowDungeonInfo.Monster3_ID);

		if (_windowDungeonInfo.Monster4_ID > 0)
			_guardianIDs.Add(_windowDungeonInfo.Monster4_ID);

		if (_windowDungeonInfo.Monster5_ID > 0)
			_guardianIDs.Add(_windowDungeonInfo.Monster5_ID);

		int[] guardianIDs = _guardianIDs.ToArray();
		bool dragEnable = guardianIDs.Length > 6 ? true : false;

		int count = 0;
		
		//보여줄 몬스터 리스트
		switch (dungeonDifficult)
		{
			// Each branch records the difficulty globally, sets m_SelectMapID to that tab's
			// dungeon ID, highlights the tab and saves it as the last choice.
			default:

				GHGlobal.windowdungeonData.currentWindowDungeonDifficulty = WindowdungeonGlobalData.WindowDungeonDifficulty.Normal;
				m_SelectMapID = m_NormalWindowDungeonID;
				m_NormalBG.spriteName = "contentsBoxA";
				m_NormalName.spriteName = "modeNormal";

				SetTabButton(m_NormalName, true);
				SetTabButton(m_NormalBG, true);
				SetTabButton(m_lblNormalLevel, true);

				LastSelectLevelSave(Server.DungeonType.StageNormal);
				break;
			case DungeonDifficult.Hard:
				GHGlobal.windowdungeonData.currentWindowDungeonDifficulty = WindowdungeonGlobalData.WindowDungeonDifficulty.Hard;
				m_SelectMapID = m_HardWindowDungeonID;
				m_HardBG.spriteName = "contentsBoxA";
				m_HardName.spriteName = "modeHard";

				SetTabButton(m_HardName, true);
				SetTabButton(m_HardBG, true);
				SetTabButton(m_lblHardLevel, true);

				LastSelectLevelSave(Server.DungeonType.StageHard);
				break;
			case DungeonDifficult.Elite:
				GHGlobal.windowdungeonData.currentWindowDungeonDifficulty = WindowdungeonGlobalData.WindowDungeonDifficulty.Elite;
				m_SelectMapID = m_EliteWindowDungeonID;
				m_EliteBG.spriteName = "contentsBoxA";
				m_EliteName.spriteName = "modeElite";

				SetTabButton(m_EliteName, true);
				SetTabButton(m_EliteBG, true);
				SetTabButton(m_lblEliteLevel, true);

				LastSelectLevelSave(Server.DungeonType.StageElite);
				break;
		}

		//보여줄 몬스터 리스트
		foreach (int guardianId in guardianIDs)
		{
			// Each icon is a copy of m_ItemBox whose texture BundleManager loads in a coroutine
			// from the monster's icon index.
			GameObject _itemBox = (GameObject)TG.Instantiate(m_ItemBox);
			UITexture _texture = _itemBox.AddComponent<UITexture>();

			GlobalData.MonsterAttribute _attributeGuardian = GlobalData.GetMonsterAttributeByGuardianID(guardianId);
			BundleManager.instance.StartCoroutine(
				BundleManager.BundleTextureLoad(_texture, _attributeGuardian.IconIndex, Shader.Find("Unlit/Transparent Colored"), false));

			_itemBox.name = m_ItemBox.name + count;
			_itemBox.transform.parent = m_itemListParent;
			// Icons sit in a row 95 units apart at scale 90, leaving a 5-unit gap between them.
			// The first three sit at x = 0, 95 and 190.
			_itemBox.transform.localPosition = new Vector3(95 * count, 0, 0);
			_itemBox.transform.localScale = new Vector3(90, 90, 1);

			_itemBox.GetComponent<UIDragCamera>().enabled = dragEnable;

			m_ItemBoxList.Add(_itemBox);

			//show monster info
			int _showMonsterInfoID = 0;
			// The info ID is taken from the last guardian in the collect-rate map whose base ID
			// matches this monster. It stays 0 if none match.
			foreach (GlobalData.GuardianAttribute _guardian in GlobalData.instance.guardianCollectRateAttributeMap.Values)
			{
				if (_guardian.GuardianBaseID == _attributeGuardian.Id)
					_showMonsterInfoID = _guardian.ID;
			}

			BoxCollider _boxCollider = _itemBox.GetComponent<BoxCollider>();

			if (_boxCollider == null)
			{
				_boxCollider = _itemBox.AddComponent<BoxCollider>();
			}
			// Because the icon is scaled to 90, a unit-sized collider covers the whole icon; its
			// center is offset to local z = -50.
			_boxCollider.center = new Vector3(0, 0, -50);
			_boxCollider.size = Vector3.one;


			PreviewGuardianInfo _previewGuardianInfo = _itemBox.AddComponent<PreviewGuardianInfo>();
			_previewGuardianInfo.guardianId = _showMonsterInfoID;

			// Press shows and release hides the guardian info. Both messages go to the icon
			// itself, which carries the PreviewGuardianInfo set above.
			GHButtonMessage _buttonMessagePress = _itemBox.AddComponent<GHButtonMessage>();
			_buttonMessagePress.target = _itemBox;
			_buttonMessagePress.functionName = "MessageShowGuardianInfo3";
			_buttonMessagePress.trigger = UIButtonMessage.Trigger.OnPress;

			GHButtonMessage _buttonMessageRelease = _itemBox.AddComponent<GHButtonMessage>();
			_buttonMessageRelease.target = _itemBox;
			_buttonMessageRelease.functionName = "MessageHideGuardianInfo3";
			_buttonMessageRelease.trigger = UIButtonMessage.Trigger.OnRelease;

			_itemBox.SetActive(true);

			// The icon camera is reset to its start position on every pass; the info box camera is
			// reset only the first time.
			m_UIDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
			m_UIDraggableCamera.scale = new Vector2(1, 0);

			if (!isSettingCameraEnd)
			{
				//////정보용
				m_UIDraggableCameraInfoBox.transform.localPosition = m_CameraInitPosTrInfoBox.localPosition;
				m_UIDraggableCameraInfoBox.scale = new Vector2(1, 0);
				isSettingCameraEnd = true;
			}
			++count;
		}

		GlobalData.NormalItemAttribute _guardianSoulStone = null;

		// The last soul stone attribute whose Id matches the dungeon's SoulStoneID supplies the
		// image and the name.
		for (int i = 0; i < GlobalData.instance.SoulStoneAttributes.Length; ++i)
		{
			if (GlobalData.instance.SoulStoneAttributes[i].Id == _windowDungeonInfo.SoulStoneID)
				_guardianSoulStone = GlobalData.instance.SoulStoneAttributes[i];
		}

		// 정보 셋팅
		m_lblStageName.text = GetLoc.Get(_windowDungeonInfo.m_Title);
		BundleManager.instance.StartCoroutine(
			BundleManager.BundleTextureLoad(m_spSoulStone, _guardianSoulStone.IconIndex, null, false));
		m_lblSoulStoneName.text = GetLoc.Get(_guardianSoulStone.Name);
		
		// The reward text depends on the tab passed in, while the other labels depend on the
		// current dungeon.
		m_lblRewardCnt.text = GetRewardInfoAndCnt(dungeonDifficult);
	}

	/// <summary>
	/// Selected parts are white and the others get the UIColor.tr20 tint; the overload below does
	/// the same for labels.
	/// </summary>
	private void SetTabButton(UISprite sprite, bool isActive)
	{
		sprite.color = UnityEngine.Color.white;
		if (isActive == false)
			sprite.color = UIColor.tr20;
	}
	private void SetTabButton(UILabel label, bool isActive)
	{
		label.color = UnityEngine.Color.white;
		if (isActive == false)
			label.color = UIColor.tr20;
	}

	/// <summary>
	/// Does nothing before Init, since the list is still null then. Otherwise it destroys each icon
	/// and empties the list.
	/// </summary>
	private void ItemBoxClear()
	{
		if (m_ItemBoxList != null)
		{
			foreach (GameObject _item in m_ItemBoxList)
			{
				Destroy(_item);
			}
			m_ItemBoxList.Clear();
		}
	}
	private void TapEffectReset()
	{
		// & Effect정보 리셋
		Color32 _color = new Color32(193, 166, 122, 255);
		m_lblinfoBox.color = _color;
		m_lblinfoBox.color = UIColor.Yellow;
	}

	/// <summary>
	/// Builds "&lt;label&gt; &lt;count&gt;", where count is the first value of the difficulty's
	/// SoulStoneCount code in the WindowDungeon group. Hard and Elite have their own keys, and any
	/// other value uses the normal key.
	/// </summary>
	private string GetRewardInfoAndCnt(DungeonDifficult dungeonDifficult)
	{

		string rewardInfo = string.Empty;
		string rewardIndex = string.Empty;
		string soulstoneCount = string.Empty;

		switch(dungeonDifficult)
		{
			default:
				soulstoneCount = CodeMGR.GetCode("WindowDungeon", "SoulStoneCountNormal", true)[0];
				break;
			case DungeonDifficult.Hard:
				soulstoneCount = CodeMGR.GetCode("WindowDungeon", "SoulStoneCountHard", true)[0];
				break;
			case DungeonDifficult.Elite:
				soulstoneCount = CodeMGR.GetCode("WindowDungeon", "SoulStoneCountElite", true)[0];
				break;
		}
		rewardInfo = string.Format("{0} {1}", GetLoc.Get(rewardIndex), soulstoneCount);

		return rewardInfo;
	}

	private void SetWindowDungeonStaminaCnt()
	{
		// Shows the remaining entries over the refill count for the current window dungeon; for
		// example, two entries left of five gives "2 / 5".
		int _currentUID = GHGlobal.windowdungeonData.currentWindowDungeonInfo.m_UID;
		currentAbleEnterCount = GHGlobal.windowdungeonData.GetWindowDungeonRemainStamina(_currentUID);
		//리필 횟수, 리필 최대 횟수
		m_lblCnt.text = string.Format("{0} / {1}", currentAbleEnterCount, GHGlobal.windowdungeonData.currentWindowDungeonInfo.RefillStaminaCount);
	}
	#endregion
	//----------------------------------------------------------------------------------------------------------------
	// 입장
	#region Message Function
	/// <summary>
	/// 스테이지 진입 버튼 누르고 진입 할때 불림
	/// </summary>
	public void MessageEnterStage()
	{
		// Order matters here: icons are cleared, the selected map ID and mode are stored, guardian
		// data is loaded, and the guardian change window is initialised, all before this window
		// hides.
		ItemBoxClear();

		//입장할떄 사용할 변수 (원래라면 현재 활성화된 던전 ID)
		StagePropertie.SetCurrentDungeonStagePropertieInfo(m_SelectMapID, GHGlobal.GameMode.WindowDungeon);
		//수호신 배열에 장착해둔 가디언 바셋팅할 정보들
		GHGlobal.windowdungeonData.GetWindowDungeonGuardianData();

		WindowDungeonGuardianChange.instance.Init();
		// Hiding fires OnDisable, which removes the closer entry.
		this.gameObject.SetActive(false);
		m_InfoBox.gameObject.SetActive(false);
	}

	/// <summary>
	/// 활동력이 부족한 경우  CashBuyWindow.Show(REWARD_TYPE.eREWARD_STAMINA, isEnoughGemCB);
	/// </summary>
	/// <param name="quaryType"></param>
	private void ShortageStaminaCB(ConfirmUI.QueryType quaryType)
	{
		// Only a Yes answer opens the stamina purchase window; any other answer does nothing.
		if (quaryType == ConfirmUI.QueryType.Yes)
		{
			if (GHGlobal.ShowDebugLog) Debug.Log("활동력 구입 창으로 간다");
			CashBuyWindow.Show(REWARD_TYPE.eREWARD_STAMINA, isEnoughGemCB);
		}
	}
	/// <summary>
	/// CashBuyWindow 에서 넘어오는 부분
	/// </summary>
	private void isEnoughGemCB()
	{
		// Does nothing when StageInfoUI has no instance.
		if (StageInfoUI.instance == null)
			return;

		StageInfoUI.instance.CheckEnoughMoney();
	}
	#endregion

	/// <summary>
	/// Saves the chosen difficulty for the current character class, keyed by the normal dungeon ID
	/// so that SetDungeonInfo can read it back. Nothing is saved when that ID is not positive or
	/// the class is not one of the three handled.
	/// </summary>
	private void LastSelectLevelSave(Server.DungeonType DungeonType)
	{
		int _sceneIndex = m_NormalWindowDungeonID;
		if (_sceneIndex <= 0)
			return;
		switch (GHGlobal.instance.userInfo.startCharacterClassType)
		{
			case Server.ClassType.PC_Warrior:
				GHGlobal.instance.keepDifficultLevelWarrior.Set(_sceneIndex, (int)DungeonType);
				break;
			case Server.ClassType.PC_Archer:
				GHGlobal.instance.keepDifficultLevelArcher.Set(_sceneIndex, (int)DungeonType);
				break;
			case Server.ClassType.PC_Magician:
				GHGlobal.instance.keepDifficultLevelWizard.Set(_sceneIndex, (int)DungeonType);
				break;
		}
	}
}
