/*
 * Runs the party-play lobby screen and switches it between three layouts based on the current
 * room: a stage picker when no room is joined, a member list with a start button when the local
 * user is the master, and a member list with a ready toggle when the user joined someone else's
 * room. OpenUI first asks PartyPlayManager to enter the lobby and runs _OpenUI only when the reply
 * arrives; _OpenUI binds all widgets once through SettingPrefabs, works out _RoomState and applies
 * the matching PartyRoomType_* setup. The chosen stage is kept in _SelectStageInfo, and
 * RefreshSelectStageInfo turns it into the detail panel, the boss-level-based reward row and the
 * alarm countdown. Two draggable cameras scroll the reward and stage lists; their original bounds,
 * active state and depth are saved at setup and put back on close, on guardian swap and while the
 * friend picker is open. Clear first leaves a joined room and reopens the lobby; it exits the
 * lobby and runs _Close only when no room is joined.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Client;
using Data;
using Server;



public class PartyPlayRoomUI : BasicMainUI<PartyPlayRoomUI, PartyPlayRoomUIAttribute>
{
	
	/// <summary>
	/// Number of member slots; SettingPrefabs expects children UserInfo_0 up to
	/// UserInfo_{MAX_MEMBER_COUNT-1}, and AttendMembersUISetting fills exactly this many, so
	/// changing it needs matching scene objects.
	/// </summary>
	private const int MAX_MEMBER_COUNT = 3;

	/// <summary>
	/// One holder per member slot, created in SettingPrefabs; slot i shows RoomInfo.users[i], and
	/// the MessageUserNBanned handlers use the same indices.
	/// </summary>
	PartyMemberUI[] _PartyMemberUIs = new PartyMemberUI[MAX_MEMBER_COUNT];
	/// <summary>
	/// Stage picker entries in the same order as PartyPlayManager.StageRaidInfoList; rebuilt by
	/// RefreshStageListBox and emptied when a room layout is shown.
	/// </summary>
	List<StageInfoAndBox> _StageBoxList = new List<StageInfoAndBox>();
	/// <summary>
	/// Reward preview boxes for the selected stage, destroyed and rebuilt on every
	/// RefreshSelectStageRewardBox.
	/// </summary>
	List<SimpleItemBox_General> _RewardBoxList = new List<SimpleItemBox_General>();
	
	Transform _RewardItemListParent;
	GameObject _RewardItemListDot;
	UIDraggableCamera _RewardList_UIDraggableCamera;
	/// <summary>
	/// Bounds root the reward camera had before this screen changed it; restored when the guardian
	/// list or friend picker opens and in _Close.
	/// </summary>
	Transform _RewardList_OriginRootForBounds;
	UIViewport _RewardList_UIViewport;
	GameObject _RewardList_Camera;
	/// <summary>
	/// Active state of the reward camera before this screen forces it on, restored in _Close.
	/// </summary>
	bool _RewardList_OriginisEnable;
	Transform _RewardList_BotRight;
	Transform _RewardList_TopLeft;
	Transform _RewardList_CameraInitPos;	
	/// <summary>
	/// Depth before _OpenUI raises it to 7; _Close puts it back.
	/// </summary>
	float _RewardList_CameraOriginDepth;

	Transform _StageListParent;
	GameObject _StageListDot;
	UIDraggableCamera _StageList_UIDraggableCamera;
	/// <summary>
	/// Stage-list counterpart of _RewardList_OriginRootForBounds.
	/// </summary>
	Transform _SatgeList_OriginRootForBounds;
	UIViewport _StageList_UIViewport;
	GameObject _StageList_Camera;
	bool _StageList_OriginisEnable;
	Transform _StageList_BotRight;
	Transform _StageList_TopLeft;		
	Transform _StageList_CameraInitPos;
	
	Transform _CameraCharacter;
	/// <summary>
	/// Active state of the main camera's CameraCharacter child before _OpenUI hides it; only set
	/// when that child exists.
	/// </summary>
	bool _CameraCharacterOriginIsEnable;
	private UIAnchor _UIAnchor;
	
	GameObject 	_MyInfoParent;
	GameObject 	_MYGuardianInfoarent;
	UISprite 	_MyHunterImage;
	UILabel 	_MyName;
	UILabel 	_MyLevel;
	UILabel 	_MyClass;
	Transform	_GuardianBoxPos;

	GameObject	_ChattingParent;
	UILabel 	_ChattingText;
 
 	UILabel 	_StageName;
	UILabel 	_StagePlayCount;
	UILabel		_StagePlayTime;
	UILabel		_StageBossLevel;

	UITexture	_StageImage;
 
 	GameObject	_PartyAlarmBtn;
	GameObject	_PartyAlarmBG;
	UISprite	_PartyAlarmBlack;
	UILabel		_PartyAlarmCount;
	
	GameObject	_RoomIsOpenBtn;
	GameObject	_RoomIsOpenBG;
	UISprite	_RoomIsOpenBlack;
	UILabel		_lblRoomIsOpen;
	
	UILabel 	_lblRightUITitle;
	UILabel 	_TodayAttendCount;
	UISprite	_TodayAttendGage;

	UILabel 	_TodaySuccessCount;
	UISprite	_TodaySuccessGage;
	
	UISprite 	_ClickBtnBG;
	UISprite 	_ClickBtn_Image;
	UILabel 	_ClickBtn_Text;

	GameObject 	_RightUIStageListParent;
	GameObject 	_RightUIAttendUserListParent;
	
	/// <summary>
	/// Current layout, chosen in _OpenUI from RoomInfo and reset to ROOM in _Close; the click
	/// handlers and slot setup read it to decide what is allowed.
	/// </summary>
	PartyRoomType	_RoomState;
	/// <summary>
	/// Local ready flag for the ATTEND layout; it flips when the ready command is sent, not from
	/// room data, and is cleared when leaving a room or closing.
	/// </summary>
	bool			_isReady;

	
	GuardianBox_General		_MyInfoGuardianBox;
	
	/// <summary>
	/// Authored full localScale.x of the attend gauge, read once in SettingPrefabs; the gauge is
	/// scaled down from this value.
	/// </summary>
	float	_MaxAttendRewardGageScaleX;
	
	float	_MaxSuccessRewardGageScaleX;
	
	/// <summary>
	/// Selected stage; its Box is null when the stage came from the room info instead of a picker
	/// box.
	/// </summary>
	StageInfoAndBox			_SelectStageInfo;
	
	/// <summary>
	/// Makes SettingPrefabs run its lookups only once per instance.
	/// </summary>
	private bool isSettingPrefabs = false;
	/// <summary>
	/// Blocks MessageAlarmClick from running again before it finishes.
	/// </summary>
	private bool isAlarmClick = false;	
	
	/// <summary>
	/// Pairs stage data with its picker box so a box click can be mapped back to the stage.
	/// </summary>
	class StageInfoAndBox
	{
		public _STAGE_RAID_INFO_HEAD	Info;
		public Boxinterface				Box;
		
		public StageInfoAndBox(_STAGE_RAID_INFO_HEAD p_Info, Boxinterface p_Box)
		{
			Info = p_Info;
			Box = p_Box;
		}
	}
	
	/// <summary>
	/// Cached widgets for one member slot: the Exist subtree shows a joined user, the Empty subtree
	/// shows the invite or waiting state.
	/// </summary>
	class PartyMemberUI
	{
		public GameObject	Exist;
		public GameObject	Empty;
		
		public UISprite	ExistBG;
		public UISprite	ClassIcon;
		public UILabel	lblLevel;
		public UILabel	lblName;
		public UILabel	lblClass;
		public UILabel	lblGuardianName;
		
		public Transform	GuardianIconPos;
		
		public GameObject	ReadyImage;
		public GameObject	BannedBtn;
		public GameObject	SwapBtn;
		
		public GameObject	EmptyBG;
		public GameObject	WaitAttend;
		public GameObject	FrindInvite;
		
		/// <summary>
		/// Created on first need under GuardianIconPos and re-initialised on later refreshes.
		/// </summary>
		public GuardianBox_General AttackGuardianBox;
	}
	
	#region INIT
	/// <summary>
	/// Binds every widget once by hierarchy path, from two other scene roots, the main camera and
	/// this object's children. Each path must exist, because .gameObject or GetComponent on a
	/// missing FindChild result throws. It also records the camera states that _Close restores and
	/// the full gauge widths.
	/// </summary>
	void SettingPrefabs()
	{
		if (isSettingPrefabs)
		{
			return;
		}
		
		Transform mainUiTransform = GameObject.Find("MenuMainItemListUI2").transform;
		
		
		_RewardItemListParent = mainUiTransform.FindChild("AnchorCenter/Panel5/PartyPlayRoomRewardList");
		_RewardItemListDot = mainUiTransform.FindChild("AnchorCenter/Panel5/PartyPlayRoomRewardList/Dot").gameObject;
		_RewardList_UIDraggableCamera = mainUiTransform.FindChild("Camera2").GetComponent<UIDraggableCamera>();
		_RewardList_OriginRootForBounds = _RewardList_UIDraggableCamera.rootForBounds;	
		_RewardList_UIViewport = mainUiTransform.FindChild("Camera2").GetComponent<UIViewport>();
		_RewardList_Camera = mainUiTransform.FindChild("Camera2").gameObject;	
		// Read before this UI toggles the camera so that _Close can restore it.
		_RewardList_OriginisEnable = _RewardList_Camera.activeInHierarchy;
		_RewardList_CameraOriginDepth = _RewardList_Camera.camera.depth;
		
		_StageListParent = mainUiTransform.FindChild("AnchorCenter/Panel6/PartyPlayStageList");
		_StageListDot = mainUiTransform.FindChild("AnchorCenter/Panel6/PartyPlayStageList/Dot").gameObject;
		_StageList_UIDraggableCamera = mainUiTransform.FindChild("Camera").GetComponent<UIDraggableCamera>();
		_SatgeList_OriginRootForBounds = _StageList_UIDraggableCamera.rootForBounds;
		_StageList_UIViewport = mainUiTransform.FindChild("Camera").GetComponent<UIViewport>();
		_StageList_Camera = mainUiTransform.FindChild("Camera").gameObject;
		_StageList_OriginisEnable = _StageList_Camera.activeInHierarchy;
		
		_UIAnchor = mainUiTransform.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		
		
		Transform menuContentsUiTransfrom = GameObject.Find("MenuContentsUI").transform;
		
		_RewardList_BotRight = menuContentsUiTransfrom.FindChild("Camera/PartyPlayRoomUIRewardArea/BottomRight");
		_RewardList_TopLeft = menuContentsUiTransfrom.FindChild("Camera/PartyPlayRoomUIRewardArea/TopLeft");
		_RewardList_CameraInitPos = menuContentsUiTransfrom.FindChild("Camera/PartyPlayRoomUIRewardArea/CameraInitPos");
		
		_StageList_BotRight = menuContentsUiTransfrom.FindChild("Camera/PartyPlayRoomUIStageArea/BottomRight");
		_StageList_TopLeft = menuContentsUiTransfrom.FindChild("Camera/PartyPlayRoomUIStageArea/TopLeft");
		_StageList_CameraInitPos = menuContentsUiTransfrom.FindChild("Camera/PartyPlayRoomUIStageArea/CameraInitPos");
		
		// The main camera may have no such child, so every later use checks for null.
		_CameraCharacter = UnityEngine.Camera.main.transform.Find("CameraCharacter");
		if (_CameraCharacter != null)
			_CameraCharacterOriginIsEnable = _CameraCharacter.gameObject.activeInHierarchy;
		
		_MyInfoParent = transform.FindChild ("LeftTopUI/UserInfo").gameObject;
		_MYGuardianInfoarent = transform.FindChild ("LeftTopUI/GuardianInfo").gameObject;
		_MyHunterImage = transform.FindChild ("LeftTopUI/UserInfo/HunterImage").GetComponent<UISprite>();
		_MyName = transform.FindChild ("LeftTopUI/UserInfo/lblNickName").GetComponent<UILabel>();
		_MyLevel = transform.FindChild ("LeftTopUI/UserInfo/lblLevel").GetComponent<UILabel>();
		_MyClass = transform.FindChild ("LeftTopUI/UserInfo/lblClass").GetComponent<UILabel>();	
		_GuardianBoxPos = transform.FindChild ("LeftTopUI/GuardianInfo/GuardianBoxPos");
		

		_ChattingParent = transform.FindChild ("LeftTopUI/Chatting").gameObject;
		_ChattingText = transform.FindChild ("LeftTopUI/Chatting/lblText").GetComponent<UILabel>();
		
		
		_StageName = transform.FindChild ("LeftMiddleUI/StageInfo/StageName").GetComponent<UILabel>();
		_StagePlayCount = transform.FindChild ("LeftMiddleUI/StageInfo/DetailInfo/Text/lblPlayCount").GetComponent<UILabel>();
		_StagePlayTime = transform.FindChild ("LeftMiddleUI/StageInfo/DetailInfo/Text/lblPlayTime").GetComponent<UILabel>();
		_StageBossLevel = transform.FindChild ("LeftMiddleUI/StageInfo/DetailInfo/Text/lblBossLevel").GetComponent<UILabel>();
		_StageImage = transform.FindChild ("LeftMiddleUI/StageInfo/StageImage").GetComponent<UITexture>();
		
		_PartyAlarmBtn = transform.FindChild ("LeftMiddleUI/StageInfo/AlarmInfo/Btnalarm").gameObject;
		_PartyAlarmBG = transform.FindChild ("LeftMiddleUI/StageInfo/AlarmInfo/Btnalarm/BG").gameObject;
		_PartyAlarmBlack = transform.FindChild ("LeftMiddleUI/StageInfo/AlarmInfo/Btnalarm/Black").GetComponent<UISprite>();
		_PartyAlarmCount = transform.FindChild ("LeftMiddleUI/StageInfo/AlarmInfo/Btnalarm/lblIsAlarm").GetComponent<UILabel>();
		
		_RoomIsOpenBtn = transform.FindChild ("LeftMiddleUI/StageInfo/OpenInfo/BtnOpen").gameObject;
		_RoomIsOpenBG = transform.FindChild ("LeftMiddleUI/StageInfo/OpenInfo/BtnOpen/BG").gameObject;
		_RoomIsOpenBlack = transform.FindChild ("LeftMiddleUI/StageInfo/OpenInfo/BtnOpen/Black").GetComponent<UISprite>();
		_lblRoomIsOpen = transform.FindChild ("LeftMiddleUI/StageInfo/OpenInfo/BtnOpen/lblIsOpen").GetComponent<UILabel>();
		
		
		_lblRightUITitle = transform.FindChild ("RightUI/lblList").GetComponent<UILabel>();
		_TodayAttendCount = transform.FindChild ("RightUI/StageList/TodayAttend/lblCount").GetComponent<UILabel>();
		_TodayAttendGage = transform.FindChild ("RightUI/StageList/TodayAttend/GageBar").GetComponent<UISprite>();
		
		_TodaySuccessCount = transform.FindChild ("RightUI/StageList/TodaySuccess/lblCount").GetComponent<UILabel>();
		_TodaySuccessGage = transform.FindChild ("RightUI/StageList/TodaySuccess/GageBar").GetComponent<UISprite>();
		
		_ClickBtnBG = transform.FindChild("RightUI/AttendUserList/ClickBnt/BG").GetComponent<UISprite>();
		_ClickBtn_Image = transform.FindChild("RightUI/AttendUserList/ClickBnt/Image").GetComponent<UISprite>();
		_ClickBtn_Text = transform.FindChild("RightUI/AttendUserList/ClickBnt/lblText").GetComponent<UILabel>();
		
		_RightUIStageListParent = transform.FindChild ("RightUI/StageList").gameObject;
		_RightUIAttendUserListParent = transform.FindChild ("RightUI/AttendUserList").gameObject;
		
		// Each slot binds to its own UserInfo_{i} subtree, e.g. i = 1 reads
		// RightUI/AttendUserList/UserInfo_1/Exist/BG.
		for (int i = 0 ; i < MAX_MEMBER_COUNT ; ++i)
		{
			if (_PartyMemberUIs[i] == null)
			{
				_PartyMemberUIs[i] = new PartyMemberUI();	
			}

			_PartyMemberUIs[i].Exist = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist",i)).gameObject;
			_PartyMemberUIs[i].Empty = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Empty",i)).gameObject;
			
			_PartyMemberUIs[i].ExistBG = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/BG",i)).GetComponent<UISprite>();
			_PartyMemberUIs[i].ClassIcon = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/ClassIcon",i)).GetComponent<UISprite>();
			_PartyMemberUIs[i].lblLevel = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/Title/lblLev",i)).GetComponent<UILabel>();
			_PartyMemberUIs[i].lblName = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/Title/lblName",i)).GetComponent<UILabel>();
			_PartyMemberUIs[i].lblClass = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/lblClass",i)).GetComponent<UILabel>();
			_PartyMemberUIs[i].lblGuardianName = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/lblGuardianName",i)).GetComponent<UILabel>();
			
			_PartyMemberUIs[i].GuardianIconPos = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/GuardianIconPos",i));
			
			_PartyMemberUIs[i].ReadyImage = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/ReadyImage",i)).gameObject;
			_PartyMemberUIs[i].BannedBtn = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/BannedBtn",i)).gameObject;
			_PartyMemberUIs[i].SwapBtn = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Exist/SwapImage",i)).gameObject;
			
			_PartyMemberUIs[i].EmptyBG = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Empty/BG",i)).gameObject;
			_PartyMemberUIs[i].WaitAttend = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Empty/WaitAttend",i)).gameObject;
			_PartyMemberUIs[i].FrindInvite = transform.FindChild (string.Format("RightUI/AttendUserList/UserInfo_{0}/Empty/FrindInvite",i)).gameObject;	
		}
		
		// Read before any gauge is resized, so these hold the authored full widths that both gauge
		// methods scale from.
		_MaxAttendRewardGageScaleX = _TodayAttendGage.transform.localScale.x;
		_MaxSuccessRewardGageScaleX = _TodaySuccessGage.transform.localScale.x;
		
		
		isSettingPrefabs = true;
	}
	
	/// <summary>
	/// Destroys leftover boxes, then requests lobby entry; setup waits for the reply and is skipped
	/// if the singleton is no longer initialised when the reply arrives.
	/// </summary>
	public void OpenUI()
	{
		AllDestroyBox();
		
		PartyPlayManager.instance.SendEnterLobby(()=>{
			
			if(GHSingleton<PartyPlayRoomUI, PartyPlayRoomUIAttribute>.IsInitInstance == false)
				return;
			
			_OpenUI();
		});
	}
	
	/// <summary>
	/// Builds the screen after the lobby reply: opens the UI, binds widgets, hides the camera
	/// character, fills the chat preview, picks the layout from RoomInfo and restarts the
	/// reward-count polling.
	/// </summary>
	void _OpenUI()
	{
		UIOpen(OPTION.UICloser);

		SettingPrefabs();
		
		if (_CameraCharacter != null)
		{
			_CameraCharacter.gameObject.SetActive(false);	
		}
		
			
		RefreshSimpleChattingText(PartyPlayManager.instance.SimpleChattingText);
		
		// Raised while this screen is open; _Close restores the saved depth.
		_RewardList_Camera.camera.depth = 7;
		
		
		// A room that is already playing or has ended is discarded, so the player gets the stage
		// picker instead of that room.
		if (PartyPlayManager.instance.RoomInfo != null)
		{
			if (PartyPlayManager.instance.RoomInfo.roomStatus == (int)ROOM_STATUS.ROOM_STATUS_PLAY || 
				PartyPlayManager.instance.RoomInfo.roomStatus == (int)ROOM_STATUS.ROOM_STATUS_END)
			{
				PartyPlayManager.instance.RoomInfo = null;
			}
		}

		// No room means the picker; otherwise the master uid decides between CREATE and ATTEND.
		if (PartyPlayManager.instance.RoomInfo == null)
		{
			_RoomState = PartyRoomType.ROOM;
		}
		else
		{
			if ((long)PartyPlayManager.instance.RoomInfo.master == GHGlobal.instance.userInfo.userUID)
			{
				_RoomState = PartyRoomType.CREATE;
			}
			else
			{
				_RoomState = PartyRoomType.ATTEND;
			}
		}
		
		switch (_RoomState)
		{
			case PartyRoomType.ROOM:
				PartyRoomType_RoomUISetting();
			break;
			case PartyRoomType.CREATE:
				PartyRoomType_CreateUISetting();
			break;
			case PartyRoomType.ATTEND:
				PartyRoomType_AttendUISetting();
			break;
		}
		
		// Stopped by name before starting, so reopening does not leave two polling loops running.
		StopCoroutine("ClearTimeCheck");
		
		StartCoroutine("ClearTimeCheck");
		
	}
	
	/// <summary>
	/// Every frame hands RewardCountRefresh to PartyPlayManager.RewardCountResetTimeCheck; the
	/// manager decides when to call it, and it redraws both daily counters.
	/// </summary>
	IEnumerator ClearTimeCheck()
	{
		while (true)
		{
			PartyPlayManager.instance.RewardCountResetTimeCheck(RewardCountRefresh);
			yield return null;
		}
	}
	
	void RewardCountRefresh()
	{
		SetTodayAttendCountUI();
		SetTodaySuccessCountUI();
	}
	
	#region ROOMType UISetting
	/// <summary>
	/// Picker layout for when no room is joined: shows the user's own profile and guardian instead
	/// of chat, rebuilds the stage boxes, refreshes both daily counters and selects a stage; the
	/// alarm and open buttons are hidden because there is no room.
	/// </summary>
	void PartyRoomType_RoomUISetting()
	{
		_RightUIStageListParent.SetActive(true);
		_RightUIAttendUserListParent.SetActive(false);

		MyInfoEnable (true);
		_RightUIStageListParent.SetActive(true);
		
		ClassAttribute charInfo = GHGlobal.instance.CurrentCharacterInfo;
		
		// 나의 인포
		_MyHunterImage.spriteName = StringConverter.ConverHeroIconBName((short)charInfo.classType);
		_MyName.text = GHGlobal.instance.userInfo.nickName;
		_MyLevel.text = string.Format("Lv{0}", charInfo.Level );
		_MyClass.text = StringConverter.ConvertToClassString(charInfo.classType);
		
		RefreshMyInfoGuardianBox();

		// 타이틀 라벨
		_lblRightUITitle.text = GetLoc.Get("_StageList_");
		
		
		//스테이지 리스트;
		RefreshStageListBox();
		
		// 리워드 횟수 UI;
		RewardCountRefresh (); 
	

		// Must come after the stage list rebuild so the selection can fall back to the first new
		// box.
		RefreshSelectStageInfo();
		AlarmActive(false);
		IsOpenActive(false);
	}	
	
	/// <summary>
	/// Decides whether the right-hand button is usable; RoomInfo must be non-null. A non-master
	/// always gets true. The master needs at least one other user, and every non-master user must
	/// be READY; null entries and the master's own entry are skipped. Example: [master, A READY]
	/// gives true; [master, A READY, B not READY] gives false; [master] alone gives false.
	/// </summary>
	static bool IsBtnActive()
	{
		if((long)PartyPlayManager.instance.RoomInfo.master != GHGlobal.UserUID)
			return true;

		bool isAllReady = true;
		
		
		int max = PartyPlayManager.instance.RoomInfo.users.Count;
		
		if (max == 1)
			return false;
		
		for (int i = 0 ; i < max ; ++i)
		{
			CRoomUser user = PartyPlayManager.instance.RoomInfo.users[i];
			if (user == null) 	continue;
			if (user.Uid == PartyPlayManager.instance.RoomInfo.master)		continue;
			if (user.Status != ROOM_USER_STATUS.READY) { isAllReady = false; break; }
		}
		
		
		return isAllReady;
	}	
	
	void PartyRoomType_CreateUISetting()
	{
		_RightUIStageListParent.SetActive(false);
		_RightUIAttendUserListParent.SetActive(true);
		
		
		AlarmActive(true);
		IsOpenActive(true);

		
		AlarmEnable(true);
		IsOpenEnable(true);

		

		// The master's start button stays half transparent and its collider stays off until
		// IsBtnActive allows starting.
		bool isEnable = IsBtnActive();
				// 입장완료 버튼
		if (isEnable)
		{
			_ClickBtnBG.color = new Color(1,1,1,1);
			_ClickBtnBG.GetComponent<BoxCollider>().enabled = true;
			_ClickBtn_Text.color = UIColor.activeBtnText;
		}
		else
		{
			_ClickBtnBG.color = new Color(1,1,1,0.5f);
			_ClickBtnBG.GetComponent<BoxCollider>().enabled = false;
			_ClickBtn_Text.color = UIColor.inactiveBtnText;
		}
		
		// The start button has no icon, so its text sits at x = 0; the attend layout moves it to x
		// = 15 next to its icon.
		_ClickBtn_Image.gameObject.SetActive(false);
		_ClickBtn_Text.text = GetLoc.Get ("_Start_");
		_ClickBtn_Text.transform.localPosition = new Vector3 (0, _ClickBtn_Text.transform.localPosition.y, _ClickBtn_Text.transform.localPosition.z);

		
		// 타이틀 라벨
		_lblRightUITitle.text = GetLoc.Get("_AttendMemberInfo");
		
		
		
		// 유저 정보
		AttendMembersUISetting();
		
		
		//선택된 스테이지 셋팅

		
		RefreshSelectStageInfo();
		
		// The room layouts show chat where the user's own profile was.
		MyInfoEnable (false);
		
		// Picker boxes are removed inside a room; the selection keeps its stage data.
		StageBoxListDestroy();
	}
	
	/// <summary>
	/// Member layout: the button stays clickable and toggles ready, showing the confirm icon with
	/// the Ready key while not ready and the cancel icon with the Cancel key while ready. Only the
	/// text colour follows IsBtnActive, which returns true for every non-master.
	/// </summary>
	void PartyRoomType_AttendUISetting()
	{
		_RightUIStageListParent.SetActive(false);
		_RightUIAttendUserListParent.SetActive(true);

		
		
		//입장완료 버튼
		_ClickBtnBG.color = new Color(1,1,1,1);
		_ClickBtnBG.GetComponent<BoxCollider>().enabled = true;
		
		_ClickBtn_Image.gameObject.SetActive(true);
		
		_ClickBtn_Image.spriteName = (_isReady==false)?("iconConfirm"):("iconCancel");
		_ClickBtn_Text.text = (_isReady==false)?(GetLoc.Get("_Ready_")):(GetLoc.Get("_Cancle_"));
		_ClickBtn_Text.transform.localPosition = new Vector3 (15, _ClickBtn_Text.transform.localPosition.y, _ClickBtn_Text.transform.localPosition.z);	
		
		_ClickBtn_Text.color = (IsBtnActive())?(UIColor.activeBtnText):(UIColor.inactiveBtnText);
		
		// 타이틀 라벨
		_lblRightUITitle.text = GetLoc.Get("_AttendMemberInfo");
		
		
		
		// 유저 정보
		AttendMembersUISetting();
		
		//선택된 스테이지 셋팅
		RefreshSelectStageInfo();
			
		// Members see the open state but cannot change it, and the alarm button is hidden.
		IsOpenActive(true);
		AlarmActive(false);
		IsOpenEnable(false);
		
		MyInfoEnable (false);

		StageBoxListDestroy();
	}
	
	/// <summary>
	/// Fills each slot from RoomInfo.users in order; slots past users.Count get a null user and
	/// show the empty state. Example: with two users, slots 0 and 1 show members, and slot 2 shows
	/// an invite slot to the master or a waiting slot to a member.
	/// </summary>
	public void AttendMembersUISetting()
	{
		if (PartyPlayManager.instance.RoomInfo == null)
			return;
	
		List<CRoomUser> JoinUsers = PartyPlayManager.instance.RoomInfo.users;
		
		for (int i = 0 ; i < MAX_MEMBER_COUNT ; ++i)
		{
			bool isMaster = false;
			CNetUserInfo user = null;
			ROOM_USER_STATUS userStatus = ROOM_USER_STATUS.NONE;
			
			if (JoinUsers.Count > i)
			{
				// The result's uid is read right away, so FindUserInfo has to know every user in
				// the room.
				user = PartyPlayManager.instance.FindUserInfo((long)JoinUsers[i].Uid);
				
				isMaster = ((long)PartyPlayManager.instance.RoomInfo.master == user.uid);
				userStatus = JoinUsers[i].Status;
			}
			
			AttendMemberUISetting(_PartyMemberUIs[i], user,userStatus, isMaster);
		}
		
	}
	
	void AttendMemberUISetting(PartyMemberUI p_MemberUI, CNetUserInfo p_UserInfo, ROOM_USER_STATUS userStatus,bool p_isMaster)
	{
		if (p_UserInfo == null)
		{
			p_MemberUI.Empty.SetActive(true);
			p_MemberUI.Exist.SetActive(false);
			
			// The master gets a clickable invite slot and a member gets a non-clickable waiting
			// slot; in ROOM state neither branch runs.
			if (_RoomState == PartyRoomType.CREATE)
			{
				p_MemberUI.WaitAttend.SetActive(false);
				p_MemberUI.FrindInvite.SetActive(true);
			p_MemberUI.EmptyBG.GetComponent<BoxCollider>().enabled = true;
			}
			else if (_RoomState == PartyRoomType.ATTEND)
			{
				p_MemberUI.WaitAttend.SetActive(true);
				p_MemberUI.FrindInvite.SetActive(false);
			p_MemberUI.EmptyBG.GetComponent<BoxCollider>().enabled = false;
			}
		}
		else
		{
			// The user's own slot uses the BtnD background; other slots use BtnC.
			bool isMine = (p_UserInfo.uid == GHGlobal.instance.userInfo.userUID);
			
			p_MemberUI.Exist.SetActive(true);
			p_MemberUI.Empty.SetActive(false);
			
			
			p_MemberUI.ExistBG.spriteName = (isMine==false)?("BtnC"):("BtnD");
			p_MemberUI.ClassIcon.spriteName = StringConverter.ConverHeroIconBName((short)p_UserInfo.character.nClassType);
			
			p_MemberUI.lblLevel.text = string.Format("Lv {0}", p_UserInfo.character.nLev);
			p_MemberUI.lblName.text = p_UserInfo.strNickName;
			p_MemberUI.lblClass.text = StringConverter.ConvertToClassString((ClassType)p_UserInfo.character.nClassType);
			
			
			DATA_GUARDIAN_INFO	attackGuardianInfo = p_UserInfo.FindAttackGuardian();
			if (attackGuardianInfo != null)
			{
				RefreshPartyMemberGuardianBox(p_MemberUI,attackGuardianInfo);
				
				p_MemberUI.lblGuardianName.text = GetLoc.Get(GlobalDataUtil.instance._GuardianUtil.GetGuardianName(attackGuardianInfo.cid));
			}
			else
			{
				GameObject.Destroy(p_MemberUI.AttackGuardianBox);
				p_MemberUI.lblGuardianName.text = string.Empty;
			}
			
			
			
			// Only the master sees kick buttons, and never on their own slot; the swap button
			// shows only on the user's own slot while not ready; the ready mark never shows for
			// the master.
			p_MemberUI.BannedBtn.SetActive((_RoomState== PartyRoomType.CREATE && !isMine));
			p_MemberUI.SwapBtn.SetActive((isMine && !_isReady));
			p_MemberUI.ReadyImage.SetActive((!p_isMaster && userStatus== ROOM_USER_STATUS.READY));
		}
		
	}
	
	#endregion
	
	
	#region RefreshUI
	/// <summary>
	/// Builds the chat preview by appending p_str from last element to first, so the last element
	/// comes first; each line passes through LengthOverAddString with "..." and 320, and the first
	/// character of the combined text is dropped.
	/// </summary>
	public void RefreshSimpleChattingText(string[] p_str)
	{
		_ChattingText.text = string.Empty;
		
		for (int i = p_str.Length -1 ; i >= 0 ; --i)
		{
			_ChattingText.text += _ChattingText.LengthOverAddString(p_str[i],"...",320);
		}
		
		_ChattingText.text = _ChattingText.text.Substring(1);
	}
	
	/// <summary>
	/// The profile and guardian panels are always toggled opposite to the chat preview.
	/// </summary>
	void MyInfoEnable(bool b)
	{
		_MyInfoParent.SetActive (b);
		_MYGuardianInfoarent.SetActive(b);
		_ChattingParent.SetActive(!b);
	}
	
	void AlarmActive(bool b)
	{
		_PartyAlarmBtn.SetActive(b);
	}
	
	void IsOpenActive(bool b)
	{
		_RoomIsOpenBtn.SetActive(b);
	}
	
	/// <summary>
	/// Unlike AlarmActive, which shows or hides the button, this keeps it visible and only switches
	/// the Black overlay and the collider.
	/// </summary>
	void AlarmEnable(bool b)
	{
		_PartyAlarmBlack.enabled = !b;
		_PartyAlarmBG.GetComponent<BoxCollider>().enabled = b;
		
	}
	
	void IsOpenEnable(bool b)
	{
		_RoomIsOpenBlack.enabled = !b;
		_RoomIsOpenBG.GetComponent<BoxCollider>().enabled = b;
	}
	
	/// <summary>
	/// Picks the stage to show, in this order: the first picker box when nothing is selected; the
	/// first box again in ROOM state when the old selection's box is gone; otherwise the room's
	/// stage, taken from a picker entry if one matches or else from StageRaidInfoList without a
	/// box. It then fills name, time, boss level, image, rewards and the open label, and starts the
	/// alarm countdown.
	/// </summary>
	public void RefreshSelectStageInfo()
	{
		if(_SelectStageInfo == null && _StageBoxList.Count > 0)
		{
			_SelectStageInfo = _StageBoxList[0];
		}
		else if(PartyRoomType.ROOM == _RoomState && _SelectStageInfo != null && _SelectStageInfo.Box == null && _StageBoxList.Count > 0)
		{
			_SelectStageInfo = _StageBoxList[0];
		}
		else
		{
			// Also reached with no selection and an empty picker, as in a room layout, so the
			// room's stage is still found.
			if(PartyPlayManager.instance.RoomInfo != null)
			{
				uint roomCID = PartyPlayManager.instance.RoomInfo.roomCid;
				// Matched by stage CID; if neither lookup finds it, the previous selection stays.
				StageInfoAndBox foundData = _StageBoxList.Find(p=>p.Info.m_CID == roomCID);
				if(foundData != null)
				{
					_SelectStageInfo = foundData;
				}
				else
				{
					_STAGE_RAID_INFO_HEAD info = PartyPlayManager.instance.StageRaidInfoList.Find(p=>p.m_CID == roomCID);
					if(info != null)
						_SelectStageInfo = new StageInfoAndBox(info, null);
				}				
			}			
		}
		
		if(null == _SelectStageInfo)
			return;

		if(_SelectStageInfo.Box != null)
		    _SelectStageInfo.Box.SetSelectMark(true);
		
		_StageName.text = GetLoc.Get(_SelectStageInfo.Info.m_Name);
		// Fixed text, not read from stage data.
		_StagePlayCount.text = "2~3";
		// Shown as minutes and two-digit seconds, e.g. 125 gives "2:05".
		_StagePlayTime.text = string.Format("{0}:{1:D2}", _SelectStageInfo.Info.m_PlayTime / 60, _SelectStageInfo.Info.m_PlayTime % 60);
		_StageBossLevel.text = PartyPlayManager.instance.GetSelectStageBossLev().ToString();

		TG.SetForceActiveTrue(this.transform);
		StartCoroutine(BundleManager.BundleTextureLoad(_StageImage, _SelectStageInfo.Info.m_Icon, StagePropertie.AlphaTest));
		
		RefreshSelectStageRewardBox();
		SetIsOpenUI();
		// 방장 볼수있게 강제 활성화.
		TG.SetForceActiveTrue(this.transform);
		// Each refresh starts another countdown run, which keeps the alarm button dimmed until
		// UsePartyAlarmTime.
		StartCoroutine("StartAlarmDelay");
	}
	
	/// <summary>
	/// Creates the user's own guardian box under _GuardianBoxPos the first time and re-initialises
	/// it afterwards; once AllDestroyBox's Destroy has taken effect (Unity defers it to the end of
	/// the frame), the reference compares equal to null and a new box is created.
	/// </summary>
	public void RefreshMyInfoGuardianBox()
	{
		Boxinterface.BoxBasicInfo	boxBasicInfo = new Boxinterface.BoxBasicInfo();
		
		boxBasicInfo.ItemEID = GHGlobal.instance.userInfo.attackGuardianUID;
		boxBasicInfo.UseSelfPanel = true;

		if (_MyInfoGuardianBox == null)
		{
			_MyInfoGuardianBox = BoxFctoryManager.instance.CreateGuardianBox_General(boxBasicInfo, _GuardianBoxPos);
		}
		else
		{
			BoxFctoryManager.instance.InitGuardianBox_General(boxBasicInfo, _MyInfoGuardianBox);
		}
	}
	
	/// <summary>
	/// Same create-or-reinit pattern per member slot; AllMemberUIGuardianDestroy nulls the
	/// reference so the next call creates a fresh box.
	/// </summary>
	void RefreshPartyMemberGuardianBox(PartyMemberUI p_partyMember,DATA_GUARDIAN_INFO p_GuardianInfo)
	{
		Boxinterface.BoxBasicInfo	boxBasicInfo = new Boxinterface.BoxBasicInfo();
		
		boxBasicInfo.ItemEID = p_GuardianInfo.eid;
		boxBasicInfo.UseSelfPanel = true;
		
		if (p_partyMember.AttackGuardianBox == null)
		{
			p_partyMember.AttackGuardianBox = BoxFctoryManager.instance.CreateGuardianBox_General(boxBasicInfo, p_GuardianInfo,p_partyMember.GuardianIconPos);
		}
		else
		{
			BoxFctoryManager.instance.InitGuardianBox_General(boxBasicInfo, p_GuardianInfo, p_partyMember.AttackGuardianBox);
		}
	}
	
	/// <summary>
	/// Chooses one of six reward groups by boss level in steps of ten: up to 10 uses group 1, 11 to
	/// 20 group 2, and so on, and above 50 group 6; e.g. boss level 27 gives m_RewardGroup3. A
	/// cached list is drawn at once; otherwise every non-zero group id of the stage is requested in
	/// one call, and only the chosen group is drawn from the reply, if the UI is still active and
	/// the reply contains it.
	/// </summary>
	void RefreshSelectStageRewardBox()
	{
		RewardBoxListDestroy();
		
		uint GroupItemID = _SelectStageInfo.Info.m_RewardGroup6;
		int bossLev = PartyPlayManager.instance.GetSelectStageBossLev();
				
		if (bossLev <= 10)
			GroupItemID = _SelectStageInfo.Info.m_RewardGroup1;
		else if (bossLev <= 20)
			GroupItemID = _SelectStageInfo.Info.m_RewardGroup2;
		else if (bossLev <= 30)
			GroupItemID = _SelectStageInfo.Info.m_RewardGroup3;
		else if (bossLev <= 40)
			GroupItemID = _SelectStageInfo.Info.m_RewardGroup4;
		else if (bossLev <= 50)
			GroupItemID = _SelectStageInfo.Info.m_RewardGroup5;
		else 	
			GroupItemID = _SelectStageInfo.Info.m_RewardGroup6;
		
		// A null result takes the request path below.
		List<REWARD_PREVIEW_OBJECT> InfoRewards = GroupItemDataManager.instance.GetRewardList(GroupItemID);
		
		if(null != InfoRewards)
		{
			_RefreshSelectStageRewardBox(InfoRewards);
		}
		else
		{
			List<int> groupItemIDList = new List<int>();
			if(0 < _SelectStageInfo.Info.m_RewardGroup1)
			    groupItemIDList.Add((int)_SelectStageInfo.Info.m_RewardGroup1);
			if(0 < _SelectStageInfo.Info.m_RewardGroup2)
			    groupItemIDList.Add((int)_SelectStageInfo.Info.m_RewardGroup2);
			if(0 < _SelectStageInfo.Info.m_RewardGroup3)
			    groupItemIDList.Add((int)_SelectStageInfo.Info.m_RewardGroup3);
			if(0 < _SelectStageInfo.Info.m_RewardGroup4)
			    groupItemIDList.Add((int)_SelectStageInfo.Info.m_RewardGroup4);
			if(0 < _SelectStageInfo.Info.m_RewardGroup5)
			    groupItemIDList.Add((int)_SelectStageInfo.Info.m_RewardGroup5);
			if(0 < _SelectStageInfo.Info.m_RewardGroup6)
			    groupItemIDList.Add((int)_SelectStageInfo.Info.m_RewardGroup6);
			// A stage with no reward groups requests nothing, and the row stays empty because the
			// old boxes are already gone.
			if(groupItemIDList.Count <= 0)
				return;
			GroupItemDataManager.instance.SendGetGroupItemInfo(groupItemIDList,1,
				(p_InfoRewards)=>
				{	
					if(false == GHSingleton<PartyPlayRoomUI, PartyPlayRoomUIAttribute>.IsActive ) return;
					if(null == p_InfoRewards) return;
					if(false == p_InfoRewards.ContainsKey((int)GroupItemID)) return;
				
					_RefreshSelectStageRewardBox(p_InfoRewards[(int)GroupItemID]);
				});
		}
	}
	
	/// <summary>
	/// Turns on the reward camera and viewport, points the drag bounds at the reward parent and
	/// resets the camera to its start position, then lays the boxes out in one row 100 units apart.
	/// Horizontal dragging (scale 1,0) is on only from five entries up. Entries without an icon
	/// leave no gap because last_index counts only placed boxes: for [A, no icon, B], A goes to x =
	/// -385 and B to x = -285, both at y = -245.
	/// </summary>
	void _RefreshSelectStageRewardBox(List<REWARD_PREVIEW_OBJECT> p_RewardList)
	{
		if(null == p_RewardList)
			return;
		
		bool isOverScrolling = (p_RewardList.Count < 5) ? false : true;
		
		// 활성화
		
		_RewardItemListDot.SetActive(true);
		_RewardList_Camera.SetActive(true);			
		
		_RewardList_UIViewport.topLeft = _RewardList_TopLeft; 
		_RewardList_UIViewport.bottomRight = _RewardList_BotRight;
		_RewardList_UIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		_UIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		_RewardList_UIDraggableCamera.scale = (false==isOverScrolling)?(Vector2.zero):(new Vector2(1,0));
		_RewardList_UIDraggableCamera.rootForBounds = _RewardItemListParent;
		
		// Resets any earlier scroll offset on every rebuild.
		_RewardList_UIDraggableCamera.transform.localPosition = _RewardList_CameraInitPos.transform.localPosition;
		
		
		
		int	last_index = 0;
		for (int i = 0 ; i < p_RewardList.Count ; ++i)
		{
			if(string.IsNullOrEmpty(p_RewardList[i].IconIndex))
				continue;
			
			
			Boxinterface.BoxBasicInfo simpleItemBoxInfo = new Boxinterface.BoxBasicInfo();

			simpleItemBoxInfo.nType = p_RewardList[i].nType;
			simpleItemBoxInfo.ItemEID = 0;
			simpleItemBoxInfo.ItemCID = p_RewardList[i].cid;
			simpleItemBoxInfo.nCount = p_RewardList[i].nMaxValue;
			simpleItemBoxInfo.IsScroll = isOverScrolling;
		
			//박스생성
			_RewardBoxList.Add( BoxFctoryManager.instance.CreateSimpleCustomItemBox_General(simpleItemBoxInfo, _RewardItemListParent, p_RewardList[i].IconIndex));
			
			//위치 선정	
			_RewardBoxList[last_index].transform.localPosition = new Vector3(-385 + (last_index * 100),-245,0);
			
			// Indexing by last_index hits the box just added only because RewardBoxListDestroy
			// emptied the list beforehand.
			_RewardBoxList[last_index].GetComponent<UIDragCamera>().draggableCamera = _RewardList_UIDraggableCamera;
			
			last_index ++;
		}
	}
	
	/// <summary>
	/// Builds one picker box per StageRaidInfoList entry in a four-column grid, 100 units apart,
	/// from (75, 85) downward; index 5 is column 1, row 1, so it sits at (175, -15). Vertical
	/// dragging (scale 0,1) is on only above eight stages, and each box click goes to
	/// cbSelectStage.
	/// </summary>
	void RefreshStageListBox()
	{
		// 박스 제거
		StageBoxListDestroy();
		
		int boxCount = PartyPlayManager.instance.StageRaidInfoList.Count;
		
		
		bool isOverScrolling = (boxCount > 8) ? true : false;
		
		// 활성화
		_StageListDot.SetActive(true);
		_StageList_Camera.SetActive(true);;
		
		_StageList_UIViewport.topLeft = _StageList_TopLeft; 
		_StageList_UIViewport.bottomRight = _StageList_BotRight;
		_StageList_UIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		_UIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		_StageList_UIDraggableCamera.scale = (false==isOverScrolling)?(Vector2.zero):(new Vector2(0,1));
		_StageList_UIDraggableCamera.rootForBounds = _StageListParent;
				
		_StageList_UIDraggableCamera.transform.localPosition = _StageList_CameraInitPos.transform.localPosition;
		
		int last_indexX = 0;
		int last_indexY = 0;
		
		for (int i = 0 ; i < boxCount ; ++i)
		{
			_STAGE_RAID_INFO_HEAD infoStageRaid = PartyPlayManager.instance.StageRaidInfoList[i];
			
			
			Boxinterface.BoxBasicInfo simpleItemBoxInfo = new Boxinterface.BoxBasicInfo();

			simpleItemBoxInfo.nType = (int)GeneralItemType.StageRaid;
			simpleItemBoxInfo.ItemEID = 0;
			simpleItemBoxInfo.ItemCID = 0;
			simpleItemBoxInfo.nCount = 1;
			simpleItemBoxInfo.IsScroll = isOverScrolling;
			simpleItemBoxInfo.cbOnClickFn = cbSelectStage; 
			
			//박스생성
			SimpleItemBox_General simpleItemBox = BoxFctoryManager.instance.CreateSimpleCustomItemBox_General(simpleItemBoxInfo, _StageListParent, infoStageRaid.m_Icon);
			
			//위치 선정
			last_indexX = i % 4;
			last_indexY = i / 4;
			
			simpleItemBox.transform.localPosition = new Vector3(75 + (last_indexX * 100),85 -  (last_indexY * 100),0);
			
			simpleItemBox.GetComponent<UIDragCamera>().draggableCamera = _StageList_UIDraggableCamera;
			
			_StageBoxList.Add(new StageInfoAndBox(infoStageRaid, simpleItemBox));
		}
	}
	
	/// <summary>
	/// No room and isOpen 0 share one localisation key, 1 uses the other key, and any other value
	/// leaves the label unchanged.
	/// </summary>
	void SetIsOpenUI()
	{
		if (PartyPlayManager.instance.RoomInfo == null)
		{
			_lblRoomIsOpen.text = GetLoc.Get("_비공개_");
		}
		else
		{
			switch(PartyPlayManager.instance.RoomInfo.isOpen)
			{
				case 0:
					_lblRoomIsOpen.text = GetLoc.Get("_비공개_");
				
				break;
				case 1:
					_lblRoomIsOpen.text = GetLoc.Get("_공개_");
				
				break;
			}
		}
	}

	/// <summary>
	/// Greys out and disables the alarm button when no alarms are left and shows the count over a
	/// fixed 3, e.g. a count of 2 gives "&lt;Alarm&gt; 2 / 3".
	/// </summary>
	void SetAlarmUI()
	{
		if (PartyPlayManager.instance.PartyAlarmCount <= 0)
		{
			_PartyAlarmBlack.enabled = true;
			_PartyAlarmBG.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			_PartyAlarmBlack.enabled = false;
			_PartyAlarmBG.GetComponent<BoxCollider>().enabled = true;
		}
		
		_PartyAlarmCount.text = string.Format("{0} {1} / {2}",GetLoc.Get("_Alarm_"), PartyPlayManager.instance.PartyAlarmCount, 3);
	}
	
	/// <summary>
	/// Gauge width is the full width times count/max, capped at full: with a full width of 200,
	/// count 3 and max 5 give 120, a count of zero or less gives 0, and a max of 0 with a positive
	/// count divides to infinity, which the cap turns into 200.
	/// </summary>
	void SetTodayAttendCountUI()
	{
		_TodayAttendCount.text = string.Format("{0} / {1}",GHGlobal.instance.userInfoEXT.Data.ParticipationRewardCount, PartyPlayManager.instance.MAX_ATTEND_REWARD_COUNT);
		
		float gageScaleX = (GHGlobal.instance.userInfoEXT.Data.ParticipationRewardCount > 0) ? (_MaxAttendRewardGageScaleX * (((float)GHGlobal.instance.userInfoEXT.Data.ParticipationRewardCount) / (float)PartyPlayManager.instance.MAX_ATTEND_REWARD_COUNT)) : (0f);
		if (gageScaleX >= _MaxAttendRewardGageScaleX)
			gageScaleX = _MaxAttendRewardGageScaleX;
		
		_TodayAttendGage.transform.localScale = new Vector3(gageScaleX, _TodayAttendGage.transform.localScale.y, _TodayAttendGage.transform.localScale.z);
	}
	
	/// <summary>
	/// Same scheme with 7 as the denominator for both label and gauge, so a count of 3 gives 3/7 of
	/// the full width.
	/// </summary>
	void SetTodaySuccessCountUI()
	{
		_TodaySuccessCount.text = string.Format("{0} / {1}",GHGlobal.instance.userInfoEXT.Data.HuntingRewardCount, 7);
		
		float gageScaleX = (GHGlobal.instance.userInfoEXT.Data.HuntingRewardCount > 0)?(_MaxSuccessRewardGageScaleX * (((float)GHGlobal.instance.userInfoEXT.Data.HuntingRewardCount) / 7f)):(0f);
		if (gageScaleX >= _MaxSuccessRewardGageScaleX)
			gageScaleX = _MaxSuccessRewardGageScaleX;
		
		_TodaySuccessGage.transform.localScale = new Vector3(gageScaleX, _TodayAttendGage.transform.localScale.y, _TodayAttendGage.transform.localScale.z);
	}


	
	#endregion
	#endregion
	
	#region ALARM
	/// <summary>
	/// Dims and disables the alarm button, then each frame recomputes the time left until
	/// PartyPlayManager.UsePartyAlarmTime and writes it into the label; when none is left,
	/// SetAlarmUI restores the button and the count. If that time is already past, the loop is
	/// skipped and SetAlarmUI runs right away.
	/// </summary>
	IEnumerator StartAlarmDelay()
	{
		_PartyAlarmBlack.enabled = true;
		_PartyAlarmBG.GetComponent<BoxCollider>().enabled = false;
		
		TimeSpan alarmDelay = PartyPlayManager.instance.UsePartyAlarmTime.Subtract(GHGlobal.GetCurrentRealDateTime());
		
		while(alarmDelay.TotalMilliseconds > 0)
		{			
			alarmDelay = PartyPlayManager.instance.UsePartyAlarmTime.Subtract(GHGlobal.GetCurrentRealDateTime());
			
			_PartyAlarmCount.text = string.Format("[1DDB16]{0}{1}[-] {2}",alarmDelay.Seconds,GetLoc.Get("초"),GetLoc.Get("_남음"));
			
			yield return null;
		}
		
		SetAlarmUI();
	}
	#endregion ALARM
	
	
	
	#region UI_ClickEvents

	/// <summary>
	/// Ignored during multi-touch; opens the chat box, or the maintenance notice when chat is
	/// switched off.
	/// </summary>
	void MessageChattingClick()
	{
		if(Input.touchCount > 1) 
		{
			return;
		}
		if (!GHGlobal.instance.useChatting)
		{
			MenuBtnUI.ShowMaintainance();
		} 
		else 
		{
			ChattingUI.instance.MessageChattingBoxOn();
		}
	}
	
	/// <summary>
	/// Gives the draggable cameras back their original bounds before the guardian list takes over,
	/// then destroys this screen's boxes.
	/// </summary>
	void MessageMyGuardianSwap()
	{
		_RewardList_UIDraggableCamera.rootForBounds = _RewardList_OriginRootForBounds;
		_StageList_UIDraggableCamera.rootForBounds = _SatgeList_OriginRootForBounds;
		GHSingleton<MyGuardianList,MyGuardianListAttribute>.instance.Init(GHGlobal.instance.userInfo.attackGuardianUID , MyGuardianList.ListType.PartyAttackGuardianSwap);
		AllDestroyBox();
	}
	
	/// <summary>
	/// Sends the command for the other state, OPEN when isOpen is 0 and CLOSE when it is 1; this
	/// method does not update the label itself.
	/// </summary>
	void MessageOpenClick()
	{
		if (PartyPlayManager.instance.RoomInfo == null)
			return;
		
		switch(PartyPlayManager.instance.RoomInfo.isOpen)
		{
			case 0:
				PartyPlayManager.instance.SendStatus(ROOM_COMMAND.ROOM_COMMAND_OPEN, 0);
			break;
			case 1:
				PartyPlayManager.instance.SendStatus(ROOM_COMMAND.ROOM_COMMAND_CLOSE,0);
			break;
		}
		
		
	}
	
	/// <summary>
	/// Master only. Spends one alarm locally, sends a chat message built from the nickname, room
	/// eid and stage name, and stores it as the last alarm message. While alarms remain it computes
	/// the next delay and starts the countdown; at zero it shows the used-up state. isAlarmClick is
	/// cleared on both paths.
	/// </summary>
	void MessageAlarmClick()
	{
		if(_RoomState != PartyRoomType.CREATE)
			return;
	
		if (isAlarmClick)
		{
			return;
		}
		isAlarmClick = true;
		
        if (PartyPlayManager.instance.PartyAlarmCount > 0)
        {
			PartyPlayManager.instance.PartyAlarmCount--;
			
			string msg = string.Format(GetLoc.Get("_PartyPlayAlarmMsg_"),
				GHGlobal.instance.userInfo.nickName, 
				PartyPlayManager.instance.RoomInfo.roomEid,
				GetLoc.Get(PartyPlayManager.instance.GetStageRaidName(PartyPlayManager.instance.RoomInfo.roomCid)));
			
            ServerMessage.instance.SendChatMessage(msg, 10);
            PartyPlayManager.instance.PartyAlarmLastMsg = msg;		
			
			if (PartyPlayManager.instance.PartyAlarmCount > 0) // 이메시지에는 이러고 다음 부터는 갱신된 마지막 텍스트 가지고 있다가 그것을 보내는 식으로 처리하기 위함
			{
				PartyPlayManager.instance.ComputePartyAlarmDelayTime();
				StartCoroutine("StartAlarmDelay");
			}
			else
			{
				SetAlarmUI();
			}
			isAlarmClick = false;
        }
        else
        {
			SetAlarmUI();
			isAlarmClick = false;
        }
	}
	#endregion

	
	#region Create_Attent_Button
	/// <summary>
	/// Needs a selection backed by a picker box and at least 1 stamina; low stamina shows the
	/// stamina purchase prompt instead of sending.
	/// </summary>
	void MessageCreateRoomClick()
	{
		if (_SelectStageInfo == null || _SelectStageInfo.Box == null || _SelectStageInfo.Info == null)
			return;
		
		if (GHGlobal.instance.CurrentCharacterStamina < 1)
		{
			GHGlobal.instance.ShowStaminaBuyConfirmUI();
			return;
		}
		
		PartyPlayManager.instance.SendCreateRoom(_SelectStageInfo.Info.m_CID,3);
	}
	
	/// <summary>
	/// Without a usable selection it marks the first picker box and returns, so a second click is
	/// needed to join; the picker must then contain at least one box.
	/// </summary>
	void MessageAttendRoomClick()
	{
		if (_SelectStageInfo == null || _SelectStageInfo.Box == null || _SelectStageInfo.Info == null)
		{
			_SelectStageInfo = _StageBoxList[0];
			_SelectStageInfo.Box.SetSelectMark(true);
			return;
		}
		
		if (GHGlobal.instance.CurrentCharacterStamina < 1)
		{
			GHGlobal.instance.ShowStaminaBuyConfirmUI();
			return;
		}
		
		PartyPlayManager.instance.SendEnterRandomRoom(_SelectStageInfo.Info.m_CID,3);
	}
	#endregion

	
	#region AttendMembersUI_Button
	/// <summary>
	/// Kicks the user in room slot 0 by uid; only the master can do this, and only when that slot
	/// exists.
	/// </summary>
	void MessageUser1Banned()
	{
		if (_RoomState != PartyRoomType.CREATE)
			return;
		
		if (PartyPlayManager.instance.RoomInfo.users.Count <= 0)
			return;
		if (PartyPlayManager.instance.RoomInfo.users[0] == null)
			return;
		
		PartyPlayManager.instance.SendStatus(ROOM_COMMAND.ROOM_COMMAND_KICK,PartyPlayManager.instance.RoomInfo.users[0].Uid);
	}
	
	/// <summary>
	/// Same as MessageUser1Banned, for slot 1.
	/// </summary>
	void MessageUser2Banned()
	{
		if (_RoomState != PartyRoomType.CREATE)
			return;
		
		if (PartyPlayManager.instance.RoomInfo.users.Count <= 1)
			return;
		if (PartyPlayManager.instance.RoomInfo.users[1] == null)
			return;
		
		PartyPlayManager.instance.SendStatus(ROOM_COMMAND.ROOM_COMMAND_KICK,PartyPlayManager.instance.RoomInfo.users[1].Uid);
	}
	
	/// <summary>
	/// Same as MessageUser1Banned, for slot 2.
	/// </summary>
	void MessageUser3Banned()
	{
		if (_RoomState != PartyRoomType.CREATE)
			return;
		
		if (PartyPlayManager.instance.RoomInfo.users.Count <= 2)
			return;
		if (PartyPlayManager.instance.RoomInfo.users[2] == null)
			return;
		
		PartyPlayManager.instance.SendStatus(ROOM_COMMAND.ROOM_COMMAND_KICK,PartyPlayManager.instance.RoomInfo.users[2].Uid);
	}
		
	/// <summary>
	/// Restores the cameras' original bounds while the friend picker is open, fetches the friend
	/// list and opens SelectFriend with it; the chosen friends go to cbinviteFriend_1, which
	/// rebinds the list bounds. The three invite handlers differ only in their callback, and the
	/// three callbacks have the same body.
	/// </summary>
	void MessageUser1FrendInvite()
	{
		_RewardList_UIDraggableCamera.rootForBounds = _RewardList_OriginRootForBounds;
		_StageList_UIDraggableCamera.rootForBounds = _SatgeList_OriginRootForBounds;
		PartyPlayManager.instance.SendGetFriendList(
		p_FrindList=>
		{
			GHSingleton<SelectFriend, SelectFriendAttribute>.instance.Init(
			"친구_초대",
			"_접속친구없음_"
			,-1
			,false
			,p_FrindList
			,null
			,cbinviteFriend_1
			);
			
		});
	}
	
	void MessageUser2FrendInvite()
	{
		_RewardList_UIDraggableCamera.rootForBounds = _RewardList_OriginRootForBounds;
		_StageList_UIDraggableCamera.rootForBounds = _SatgeList_OriginRootForBounds;
		PartyPlayManager.instance.SendGetFriendList(
		p_FrindList=>
		{
			GHSingleton<SelectFriend, SelectFriendAttribute>.instance.Init(
			"친구_초대"
			,"_접속친구없음_"
			,-1
			,false
			,p_FrindList
			,null
			,cbinviteFriend_2
			);
			
		});
	}
	
	void MessageUser3FrendInvite()
	{
		_RewardList_UIDraggableCamera.rootForBounds = _RewardList_OriginRootForBounds;
		_StageList_UIDraggableCamera.rootForBounds = _SatgeList_OriginRootForBounds;
		PartyPlayManager.instance.SendGetFriendList(
		p_FrindList=>
		{
			GHSingleton<SelectFriend, SelectFriendAttribute>.instance.Init(
			"친구_초대"
			,"_접속친구없음_"
			,-1
			,false
			,p_FrindList
			,null
			,cbinviteFriend_3
			);
			
		});
	}

	
	#endregion

	
	#region AttendUserList
	/// <summary>
	/// ATTEND toggles ready and flips _isReady as the command is sent; CREATE sends start; ROOM
	/// does nothing. The button itself is not redrawn here.
	/// </summary>
	void MessageAttendUserListClickBtn()
	{
		switch (_RoomState)
		{
			case PartyRoomType.ATTEND: // 멤버가 타면 준비완료에 서 준비 취소 버튼.
				if (_isReady == true)
				{
					PartyPlayManager.instance.SendStatus(ROOM_COMMAND.ROOM_COMMAND_NOT_READY, 0);
					_isReady = false;
				}
				else
				{
					PartyPlayManager.instance.SendStatus(ROOM_COMMAND.ROOM_COMMAND_READY, 0);
					_isReady = true;
				}
				break;
			case PartyRoomType.CREATE: // 방장이면  게임스타트 버튼
				PartyPlayManager.instance.SendStatus(ROOM_COMMAND.ROOM_COMMAND_START, 0);
				break;
		}
	}
	
	/// <summary>
	/// Rebinds the list bounds even when the selection is empty, and sends an invite only for a
	/// non-empty selection.
	/// </summary>
	void cbinviteFriend_1(List<FriendInfo> p_SelectFrindList)
	{
		_RewardList_UIDraggableCamera.rootForBounds = _RewardItemListParent;
		_StageList_UIDraggableCamera.rootForBounds = _StageListParent;
		if(null == p_SelectFrindList || 0 >= p_SelectFrindList.Count) return;
		PartyPlayManager.instance.SendInviteFriend(p_SelectFrindList);
	}
	
	void cbinviteFriend_2(List<FriendInfo> p_SelectFrindList)
	{
		_RewardList_UIDraggableCamera.rootForBounds = _RewardItemListParent;
		_StageList_UIDraggableCamera.rootForBounds = _StageListParent;
		if(null == p_SelectFrindList || 0 >= p_SelectFrindList.Count) return;
		PartyPlayManager.instance.SendInviteFriend(p_SelectFrindList);
	}
	
	void cbinviteFriend_3(List<FriendInfo> p_SelectFrindList)
	{
		_RewardList_UIDraggableCamera.rootForBounds = _RewardItemListParent;
		_StageList_UIDraggableCamera.rootForBounds = _StageListParent;
		if(null == p_SelectFrindList || 0 >= p_SelectFrindList.Count) return;
		PartyPlayManager.instance.SendInviteFriend(p_SelectFrindList);
	}

	#endregion
	
	#region StageList Click CallBack
	
	/// <summary>
	/// Ignores a click on the box that is already selected and on boxes not in the picker;
	/// otherwise moves the select mark to the new box and refreshes the details and rewards.
	/// </summary>
	void cbSelectStage(Boxinterface p_boxInfo)
	{
		if(_SelectStageInfo.Box == p_boxInfo)
			return;
	
		StageInfoAndBox foundData = _StageBoxList.Find(p=>p.Box == p_boxInfo);
		if(null == foundData)
			return;
		
		if(_SelectStageInfo != null)
			_SelectStageInfo.Box.SetSelectMark(false);
		_SelectStageInfo = foundData;
		_SelectStageInfo.Box.SetSelectMark(true);
		
		RefreshSelectStageInfo();
	}
	#endregion
	
	
	#region Destroy
	/// <summary>
	/// Destroys the GameObject of each non-null box, then empties the list so reward indexing
	/// restarts at 0.
	/// </summary>
	void RewardBoxListDestroy()
	{
		for (int i = 0 ; i < _RewardBoxList.Count ; ++i)
		{
			if (_RewardBoxList[i] == null)
				continue;
			
			GameObject.Destroy(_RewardBoxList[i].gameObject);
		}
		_RewardBoxList.Clear();
	}
	
	/// <summary>
	/// Destroys each picker box and clears the list; _SelectStageInfo can still hold one of the
	/// removed entries.
	/// </summary>
	void StageBoxListDestroy()
	{
		for (int i = 0 ; i < _StageBoxList.Count ; ++i)
		{
			if (_StageBoxList[i] == null)
				continue;
			if (_StageBoxList[i].Box == null)
				continue;
			
			GameObject.Destroy(_StageBoxList[i].Box.gameObject);
		}
		_StageBoxList.Clear();
	}
	
	/// <summary>
	/// Destroys each slot's guardian box and sets the reference to null so that
	/// RefreshPartyMemberGuardianBox creates a new one.
	/// </summary>
	void AllMemberUIGuardianDestroy()
	{
		for (int i = 0 ; i < _PartyMemberUIs.Length; ++i)
		{
			if (_PartyMemberUIs[i] == null)
				continue;
			if (_PartyMemberUIs[i].AttackGuardianBox == null)
				continue;
			
			GameObject.Destroy(_PartyMemberUIs[i].AttackGuardianBox.gameObject);
			_PartyMemberUIs[i].AttackGuardianBox = null;
		}
	}

	/// <summary>
	/// Removes every box this screen creates: the user's own guardian, rewards, stage boxes and
	/// member guardians.
	/// </summary>
	public override void AllDestroyBox ()
	{
		if (_MyInfoGuardianBox != null)
			GameObject.Destroy(_MyInfoGuardianBox.gameObject);
		
		RewardBoxListDestroy();
		StageBoxListDestroy();
		
		AllMemberUIGuardianDestroy();
	}
	
	#endregion
	
	#region CLOSE
	
	/// <summary>
	/// Does nothing and returns false while ServerMessage.isPartyPlayWait is set. Inside a room it
	/// leaves the room, then resets ready and reopens the lobby when the server replies, returning
	/// false. In the picker it leaves the lobby, runs _Close on the reply and returns true.
	/// </summary>
	protected override  bool Clear()
	{
		if (ServerMessage.isPartyPlayWait)
			return false;
		
		if (_RoomState == PartyRoomType.CREATE || _RoomState == PartyRoomType.ATTEND)
		{
			PartyPlayManager.instance.SendExitRoom(() =>
			{
				_isReady = false;
				OpenUI();
			});
			return false;
		}
		
		PartyPlayManager.instance.SendExitLobby(()=>{
			
			_Close();
			
		});
		return true;
	}


	/// <summary>
	/// Reverts what _OpenUI changed on shared scene objects: camera active states, the camera
	/// character, drag bounds, reward camera depth and list dots. Then it resets the room state and
	/// ready flag and switches the top menu to main mode.
	/// </summary>
	void _Close()
	{
		_RewardList_Camera.SetActive(_RewardList_OriginisEnable);
		_StageList_Camera.SetActive(_StageList_OriginisEnable);
		if (_CameraCharacter != null)
		{
			_CameraCharacter.gameObject.SetActive(_CameraCharacterOriginIsEnable);	
		}
		_RewardList_UIDraggableCamera.rootForBounds = _RewardList_OriginRootForBounds;
		_StageList_UIDraggableCamera.rootForBounds = _SatgeList_OriginRootForBounds;
		_RewardList_Camera.camera.depth = _RewardList_CameraOriginDepth;
		_StageListDot.SetActive(false);
		_RewardItemListDot.SetActive(false);
		
		_RoomState = PartyRoomType.ROOM;
		_isReady = false;
		
		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);
	}
	#endregion


	/// <summary>
	/// The three layouts that _OpenUI chooses between.
	/// </summary>
	enum PartyRoomType
	{
		ROOM = 0,
		CREATE = 1,
		ATTEND = 2,
	}
}
