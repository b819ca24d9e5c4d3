/*
 * Drives the main menu's button bar. The Start coroutine waits until bundles are loaded, the stage
 * has started and the MenuContentsUI object exists. It then points the item list UI at the menu
 * camera, finds the button objects and turns on "new" badges. The badges are "iconNew" prefabs
 * created under buttons the first time they are needed, then switched on or off from the alarm
 * collections on GHGlobal. SetButton and CloseButton route a MenuMainCastle.UIType to the window
 * that opens or closes it, using MenuMainCastle.currentUI to close the window that was open
 * before. The class also shows the event banner taken from the notice list, the raid alarm buttons
 * and the maintenance popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server;
using Client;
using static Definition;
using static Server.MsgStruct;

/// <summary>
/// Reached statically through instance, which is assigned in SettingPrefabs and cleared in
/// OnDestroy.
/// </summary>
public class MenuBtnUI : MonoBehaviour
{
	/// <summary>
	/// Stays null until SettingPrefabs first runs, either from Start after its waits or from
	/// SetButtonType. SetButton checks for null, but CloseButton uses it directly.
	/// </summary>
	public static MenuBtnUI instance;

	private GameObject btnRaidAlarm;				// 레이드 알람 버튼
	private GameObject btnGuildRaidAlarm;			// 길드레이드 알람 버튼

	/// <summary>
	/// Guards the one-time lookup of the event and raid buttons. The camera wiring and the
	/// BtnSuccesiveIAP lookup run again on every SettingPrefabs call.
	/// </summary>
	private bool IsSettingPrefabs = false;
	private BMEvent_BtnSuccesive tempSuccesiveIAP = null;

	/// <summary>
	/// Each badge field holds the "Child" UISprite of an instantiated icon prefab. The Refresh
	/// methods create it the first time they need it, and after that they only switch its enabled
	/// flag.
	/// </summary>
	public UISprite menuBtnNewIcon = null;
	public UISprite subMenuBtnNewGuardianIcon = null;
	public UISprite subMenuBtnNewMonsterIcon = null;
	public UISprite menuBtnNewGemIcon = null;
	public UISprite menuBtnNewItemIcon = null;
	public UISprite menuBtnNewHeroIcon = null;

	/// <summary>
	/// Cached in Start just before SettingPrefabs. The Refresh alarm methods read the alarm lists
	/// through it, so they depend on Start having reached that point.
	/// </summary>
	private GHGlobal gHGlobal = null;

	// 이벤트 버튼
	private UITexture btnEvent = null;
	/// <summary>
	/// Filled by SetEventIcon from the chosen notice's webURL and opened by
	/// MessageShowIconAlertNotice. It is empty when no banner is shown.
	/// </summary>
	private string eventAdressURL = "";

	/// <summary>
	/// Set in Awake. Unity's overloaded == reports a destroyed object as null, so the checks on
	/// m_go after each yield end Start once this object has been destroyed.
	/// </summary>
	GameObject m_go = null;

	public UISprite menuLevtBtnNewItemIcon = null;

	// 나의 퀘스트 정보
	private bool requestMyQuestInfoToServer = false;

	private UISprite btnRuneTrSprite = null;

	#region Unity Frameworks (OnDestroy)
	/// <summary>
	/// The static is cleared only if it still points to this component, so a newer instance is not
	/// wiped out.
	/// </summary>
	void OnDestroy()
	{
		if (MenuBtnUI.instance == this)
		{
			MenuBtnUI.instance = null;
		}
	}
	#endregion

	/// <summary>
	/// instance is assigned before the checks, so it is set even when setup stops early. A missing
	/// MenuContentsUI camera returns silently, while a missing MenuMainItemListUI logs an error.
	/// </summary>
	void SettingPrefabs()
	{
		MenuBtnUI.instance = this;

		// NcGUITools를 사용하려면 GetComponent<UI Camera>() 필요하므로 이부분 설정하도록 수정함.
		if(GameObject.Find("MenuContentsUI/Camera") == null)
		{
			return;
		}
		if(GameObject.Find("MenuMainItemListUI") == null)
		{
			Debug.LogError("MenuMainItemListUI == null");
			return;
		}
		Camera cam = GameObject.Find("MenuContentsUI/Camera").GetComponent<Camera>();

		// The item list's anchor and viewport are pointed at the MenuContentsUI camera.
		UIAnchor mainItemListUI = GameObject.Find("MenuMainItemListUI/AnchorCenter").GetComponent<UIAnchor>();
		mainItemListUI.uiCamera = cam;
		UIViewport mainItemListViewPort = GameObject.Find("MenuMainItemListUI/Camera").GetComponent<UIViewport>();
		mainItemListViewPort.sourceCamera = cam;

		if(IsSettingPrefabs == false)
		{
			btnEvent = transform.FindChild("Camera/Panel/BottomLeftAnchor/BtnEvent").GetComponent<UITexture>();
			btnRaidAlarm = transform.FindChild("Camera/Panel/CenterAnchor/BtnRaidAlarm").gameObject;
			btnGuildRaidAlarm = transform.FindChild("Camera/Panel/CenterAnchor/BtnGuildRaidAlarm").gameObject;
			IsSettingPrefabs = true;
		}

		// Init runs on every SettingPrefabs call, including each SetButtonType call.
		tempSuccesiveIAP = transform.FindChild("Camera/Panel/TopRightAnchor/BtnSuccesiveIAP").GetComponent<BMEvent_BtnSuccesive>();
		tempSuccesiveIAP.Init();
	}
	public void PlaySuccesiveIAP()
	{
		// The button is looked up again here, so this works whether or not SettingPrefabs has run.
		tempSuccesiveIAP = transform.FindChild("Camera/Panel/TopRightAnchor/BtnSuccesiveIAP").GetComponent<BMEvent_BtnSuccesive>();
		tempSuccesiveIAP.ShowOnlyClientInfo();
	}

	/// <summary>
	/// Order of steps: wait for bundles and stage start, wait for MenuContentsUI, wait one more
	/// frame, set up, hide both raid buttons, wait one second, ready the "iconNew" bundle, then
	/// refresh badges, quests, the banner and raid alarms.
	/// </summary>
	IEnumerator Start()
	{
		// UI 등이 로드될때까지 대기
		while (true)
		{
			if ((BundleManager.LoadComplete == true) && (StagePropertie.IsStageStart == true))
			{
				break;
			}
			yield return null;
		}

		while (GameObject.Find("MenuContentsUI") == null)
		{
			yield return null;
		}
		// One extra frame passes after MenuContentsUI first appears, before its children are
		// looked up.
		yield return null;
		if(m_go == null)
			yield break;

		gHGlobal = GHGlobal.instance;

		SettingPrefabs();

		if(btnRaidAlarm)
			btnRaidAlarm.SetActive(false);
		if(btnGuildRaidAlarm)
			btnGuildRaidAlarm.SetActive(false);
		if(m_go == null)
			yield break;

		yield return new WaitForSeconds(1.0f);
		if(m_go == null)
			yield break;
		// 인벤토리 New 아이콘 로드. 현재는 인벤토리 New 아이콘만 로드
		yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
		if(m_go == null)
			yield break;

		// 모든 New 아이콘 적용하기
		RefreshNewMonsterAlarm();
		// The badges are refreshed only after the "iconNew" bundle has been readied, because
		// ShowNewAlarm instantiates that prefab through BundleManager.
		RefreshNewItemAlarm();
		RefreshNewSkillAlarm();

		// 퀘스트 정보 새로고침.
		OldQuestInfoRefresh();

		// 이벤트 배너 출력
		SetEventIcon();

		// 공격대 알람 버튼 갱신
		RefreshRaidAlarmBtn();
	}
	void Awake()
	{
		// Set here so that m_go is non-null before Start's first check.
		m_go = this.gameObject;
	}

	// 메뉴에서 출력하는 이벤트 배너
	public void SetEventIcon()
	{
		if(m_go == null)
			return;
		gameObject.SetActive(true);

		// The button is hidden and its collider disabled first, so it stays hidden and unclickable
		// when no notice qualifies.
		string imagePath = string.Empty;
		eventAdressURL = string.Empty;
		bool isSetEventIcon = false;

		btnEvent.enabled = false;
		btnEvent.gameObject.SetActive(false);
		btnEvent.GetComponent<Collider>().enabled = false;
		// Takes the first notice that has place btnEvent and a non-empty bannerURL. Any later
		// matching notices are ignored.
		for (int i = 0; i < GHGlobal.instance.noticeInfos.Count; i++)
		{
			Client.NoticeInfo notice = GHGlobal.instance.noticeInfos[i];
			if (notice.place != (byte)Definition.Notice.NoticePlace.btnEvent)
			{
				continue;
			}
			if (string.IsNullOrEmpty(notice.bannerURL))
			{
				continue;
			}
			imagePath = notice.bannerURL;
			eventAdressURL = notice.webURL;
			isSetEventIcon = true;
			break;
			// Place는 현재 btnEvent 1가지 경우만 있음.
			// 리스트는 최신순으로 정렬되어있으므로 첫번째 아이콘 적용
		}

		// 배너 세팅
		if(isSetEventIcon)
		{
			btnEvent.GetComponent<Collider>().enabled = true;
			btnEvent.enabled = true;
			btnEvent.gameObject.SetActive(true);
			// The resize coroutine runs on GHGlobal rather than on this component, so it is not
			// tied to this object's lifetime.
			GHGlobal.DownLoadTexture(imagePath, btnEvent);
			if (GHGlobal.instance != null)
			{
				GHGlobal.instance.StartCoroutine(SetImageSize(btnEvent));
			}
		}
	}
	/// <summary>
	/// Polls every frame until the downloaded texture arrives. The height is capped at 100 and the
	/// aspect ratio kept: a 300x150 texture gives 200x100, while an 80x60 texture stays 80x60. The
	/// result is written into localScale.
	/// </summary>
	IEnumerator SetImageSize(UITexture btnEventTexture)
	{
		while (btnEventTexture.mainTexture == null)
		{
			yield return null;
		}

		float widthSize = 0f;
		float heightSize = 0f;

		if (btnEventTexture.mainTexture.height > 100)
		{
			heightSize = 100;
			widthSize = ((float)((float)btnEventTexture.mainTexture.width / (float)btnEventTexture.mainTexture.height)) * 100f;
		}
		else
		{
			heightSize = btnEventTexture.mainTexture.height;
			widthSize = btnEventTexture.mainTexture.width;
		}

		btnEventTexture.transform.localScale = new Vector3(widthSize, heightSize, 1);
	}

	#region New Alarm
	// 퀘스트 알람을 구 퀘스트 시스템으로 처리하는 동안만 임시적용
	public void OldQuestInfoRefresh()
	{
		// Does nothing until login data has been initialised. Callers have to call again later for
		// the request to go out.
		if (GHGlobal.instance.initLoginData == false)
		{
			return;
		}
		// 퀘스트 정보 응답 받다가 로딩씬으로 넘어가서 패킷 응답 못 받는 경우 처리
		StagePropertie.RegisteUnload(this, false, null);

		// The first call sends the request and MyQuestInfoCB saves afterwards. Later calls save
		// straight away without another request.
		if (requestMyQuestInfoToServer == false)
		{
			requestMyQuestInfoToServer = true;
			// 퀘스트 알림을 위해 획득 가능한 퀘스트 요청
			ServerMessage.instance.SendMyQuestInfo(Definition.Protocol.CGNETMESSAGE_RESULT_MY_QUEST_INFO, MyQuestInfoCB);
		}
		else
		{
			// 중복 요청 방지, 메뉴씬외에서 퀘스트 정보 수정되어 Save 호출될 경우는 Save만 호출
			NewAlarmManager.instance.Quest.SaveDelegateCall();
		}
	}
	/// <summary>
	/// Parses the server's main quest list. For each quest known locally whose progress differs
	/// from the server's, it re-sends the local progress. Unknown quest ids are skipped. The save
	/// call runs whatever the result of the loop.
	/// </summary>
	void MyQuestInfoCB(byte[] receiveByte)
	{
		SMESSAGE_RESULT_MY_QUEST_INFO myQuestInfo = new SMESSAGE_RESULT_MY_QUEST_INFO(receiveByte);
		// 유효하지 않은 퀘스트는 무시
		for (int i = 0; i < myQuestInfo.arrMainQuest.Length; i++)
		{
			if (GHGlobal.instance.userInfo.mainQuestInfo.GetMainQuestData(myQuestInfo.arrMainQuest[i].cidQuest) == null)
			{
				if (GHGlobal.ShowDebugLog)
				{
					Debug.Log(string.Format("invaild MainQuestID : {0}", myQuestInfo.arrMainQuest[i].cidQuest));
				}
				continue;
			}
			Client.UserInfo.QuestData questData = GHGlobal.instance.userInfo.mainQuestInfo.GetMainQuestData(myQuestInfo.arrMainQuest[i].cidQuest);
			if (questData.ProgressValue != myQuestInfo.arrMainQuest[i].iProgress)
			{
				questData.SendToServer();
			}
		}
		NewAlarmManager.instance.Quest.SaveDelegateCall();
	}
	
	/// <summary>New Alarm 갱신 코드 1.기술 획득 가능</summary>
	public void RefreshNewSkillAlarm()
	{
		if(m_go == null)
			return;
		// The badge is created only when there is something to show and the field is still null.
		// If ShowNewAlarm returns null, the truthiness check skips enabling it and the next call
		// tries again.
		if (gHGlobal.newSkillAlarm.Count > 0)
		{
			if (menuBtnNewHeroIcon == null)
			{
				Transform attachParent = transform.FindChild("Camera/Panel/BottomAnchor/BtnHero");
				menuBtnNewHeroIcon = ShowNewAlarm(attachParent);
			}
			if (menuBtnNewHeroIcon)
			{
				menuBtnNewHeroIcon.enabled = true;
			}
		}
		else
		{
			if (menuBtnNewHeroIcon)
			{
				menuBtnNewHeroIcon.enabled = false;
			}
		}
	}
	
	/// <summary>New Alarm 갱신 코드 2. 신규 아이템 메뉴즈</summary>
	public void RefreshNewItemAlarm()
	{
		// The inventory button badge lights for either new items or new gems.
		if (gHGlobal.newItemAlarm.Count > 0 || gHGlobal.newGemAlarm.Count > 0)
		{
			if (menuBtnNewItemIcon == null)
			{
				Transform attachParent = transform.FindChild("Camera/Panel/BottomAnchor/BtnInventory");
				menuBtnNewItemIcon = ShowNewAlarm(attachParent);
			}
			if (menuBtnNewItemIcon)
			{
				menuBtnNewItemIcon.enabled = true;
			}
		}
		else
		{
			if (menuBtnNewItemIcon)
			{
				menuBtnNewItemIcon.enabled = false;
			}
		}
	}
	
	/// <summary>New Alarm 갱신 코드 INVEN 3. 신규 아이템</summary>
	public void RefreshNewItemInventoryAlarm()
	{
		// Uses the same menuBtnNewItemIcon field as RefreshNewItemAlarm. Whichever method creates
		// it first decides its parent and position, and the other method only toggles it.
		if (gHGlobal.newItemAlarm.Count > 0)
		{
			if (menuBtnNewItemIcon == null)
			{
				Transform parentTransform = GameObject.Find("MenuContentsUI").transform;
				Transform attachParent = parentTransform.transform.FindChild("Camera/Panel/MiddleAcnhor/ItemMenu").transform;
				menuBtnNewItemIcon = ShowNewAlarm(attachParent,  new Vector3(-114f, 35, -45),"iconNew",40);
			}
			if (menuBtnNewItemIcon)
			{
				menuBtnNewItemIcon.enabled = true;
			}
		}
		else
		{
			if (menuBtnNewItemIcon)
			{
				menuBtnNewItemIcon.enabled = false;
			}
		}
	}
	
	/// <summary>New Alarm 갱신 코드 4. 룬</summary>
	public void RefreshNewRuneAlarm()
	{
		// Refreshes the guardian menu badges first. Unlike the other badges, the rune badge is
		// created even when the rune count is zero, and it needs MyGuardianList.instance to exist.
		RefreshMenuGarudianAlarm();
		RefreshNewGuardianInvenAlarm();

		if (btnRuneTrSprite == null)
		{
			Transform attachParent = MyGuardianList.instance.transform.FindChild("BtnRune").transform;
			btnRuneTrSprite = ShowNewAlarm(attachParent, new Vector3(50f, 23, 0), "iconNew", 100);
		}

		if (gHGlobal.newRuneAlarm.Count > 0)
		{
			if (btnRuneTrSprite)
			{
				btnRuneTrSprite.enabled = true;
			}
		}
		else
		{
			if (btnRuneTrSprite)
			{
				btnRuneTrSprite.enabled = false;
			}
		}
	}
	
	/// <summary>New Alarm 갱신 코드 INVEN 5. 신규 수호정령</summary>
	public void RefreshNewGuardianInvenAlarm()
	{
		// Created whatever the counts are, which needs GuardianMenu.instance. It lights for new
		// guardians or new runes, and in that case it also refreshes the main guardian button
		// badge.
		if (subMenuBtnNewGuardianIcon == null)
		{
			Transform attachParent = GuardianMenu.instance.transform.FindChild("BtnInventory").transform;
			subMenuBtnNewGuardianIcon = ShowNewAlarm(attachParent, new Vector3(-114f, 35f, 0), "iconNew", 40);
		}
		
		if (gHGlobal.newGuardianAlarm.Count > 0 || gHGlobal.newRuneAlarm.Count > 0)
		{
			RefreshMenuGarudianAlarm();
			if (subMenuBtnNewGuardianIcon)
			{
				subMenuBtnNewGuardianIcon.enabled = true;
			}
		}
		else
		{
			if (subMenuBtnNewGuardianIcon)
			{
				subMenuBtnNewGuardianIcon.enabled = false;
			}
		}
	}
	
	/// <summary>New Alarm 갱신 코드 INVEN 6. 신규 몬스터</summary>
	public void RefreshNewMonsterAlarm()
	{
		// Needs GuardianMenu.instance when the badge is first created. The main guardian button
		// badge is refreshed every time this runs.
		RefreshMenuGarudianAlarm();

		if (subMenuBtnNewMonsterIcon == null)
		{
			Transform attachParent = GuardianMenu.instance.transform.FindChild("BtnListBook");
			subMenuBtnNewMonsterIcon = ShowNewAlarm(attachParent, new Vector3(-114f, 35f, 0), "iconNew", 40);
		}
		if (gHGlobal.newMonsterAlarm.Count > 0)
		{
			if (subMenuBtnNewMonsterIcon)
			{
				subMenuBtnNewMonsterIcon.enabled = true;
			}
		}
		else
		{
			if (subMenuBtnNewMonsterIcon)
			{
				subMenuBtnNewMonsterIcon.enabled = false;
			}
		}
	}

	// MenuGarudianAlarm = 신규 룬 or 신규 몬스터 or Button GuardianMenu
	public void RefreshMenuGarudianAlarm()
	{
		// The main guardian button lights when any of the monster, guardian or rune alarm lists is
		// non-empty.
		if (menuBtnNewIcon == null)
		{
			Transform attachParent = transform.FindChild("Camera/Panel/BottomAnchor/BtnGuardianSetup");
			menuBtnNewIcon = ShowNewAlarm(attachParent);
		}
		if (gHGlobal.newMonsterAlarm.Count > 0 || gHGlobal.newGuardianAlarm.Count > 0 || gHGlobal.newRuneAlarm.Count > 0)
		{
			if (menuBtnNewIcon)
			{
				menuBtnNewIcon.enabled = true;
			}
		}
		else
		{
			if (menuBtnNewIcon)
			{
				menuBtnNewIcon.enabled = false;
			}
		}
	}
	#endregion
	UISprite ShowNewAlarm(Transform btnTransform)
	{
		// Default placement for bottom bar buttons: local offset (43, 35, -45) and sprite depth
		// 40.
		return ShowNewAlarm(btnTransform, new Vector3(43, 35, -45), "iconNew", 40);
	}
	
	/// <summary>
	/// Returns null, having logged a warning, when the parent is null or the prefab could not be
	/// instantiated. The instance becomes a child of the button, takes the button's layer down its
	/// hierarchy, gets scale 1 and the given local position. It returns the prefab's "Child" sprite
	/// with the given depth, made pixel-perfect.
	/// </summary>
	public UISprite ShowNewAlarm(Transform btnTransform, Vector3 newIconPosition, string strIconName = "iconNew", int depth = 40)
	{
		if (btnTransform == null)
		{
			Debug.LogWarning("a btnTransform == null");
			return null;
		}

		GameObject ui_GameObject = (GameObject)BundleManager.InstantiateObject(strIconName);
		if (ui_GameObject == null)
		{
			Debug.LogWarning(strIconName);
			return null;
		}

		if (btnTransform == null)
		{
			Debug.LogWarning("b btnTransform == null");
			return null;
		}
		ui_GameObject.transform.parent = btnTransform;
		NGUITools.SetLayer(ui_GameObject, ui_GameObject.transform.parent.gameObject.layer);
		ui_GameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		ui_GameObject.layer = ui_GameObject.transform.parent.gameObject.layer;
		
		ui_GameObject.transform.localPosition = newIconPosition;
		
		// The prefab must have a child named "Child" that carries a UISprite.
		UISprite ui_Sprite = ui_GameObject.transform.FindChild("Child").GetComponent<UISprite>();
		ui_Sprite.depth = depth;
		ui_Sprite.MakePixelPerfect();
		
		return ui_Sprite;
	}


	/// <summary>
	/// Only writes a debug log.
	/// </summary>
	private void OpenFriendWindow()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("open friend window");
		}
	}
	
	public void HeroGuardianStoneInfoOff()
	{
		// Closes the guardian info and character info windows, each only if its instance exists
		// and is currently on.
		if (MenuGuardianinfo.IsInitInstance && MenuGuardianinfo.instance.isOn)
		{
			MenuGuardianinfo.instance.MessageClose();
		}
		if (MenuCharacterInfo.IsInitInstance && MenuCharacterInfo.instance.isOn)
		{
			MenuCharacterInfo.instance.MessageClose();
		}
	}
	
	/// <summary>
	/// Static entry point for opening a menu window. It logs a warning and does nothing when no
	/// instance exists yet.
	/// </summary>
	public static void SetButton(MenuMainCastle.UIType buttonType, bool isAddedOption = false)
	{
		if (instance == null)
		{
			Debug.LogWarning("(instance == null)");
			return;
		}
		instance.SetButtonType(buttonType, isAddedOption);
	}
	
	/// <summary>
	/// Exceptions thrown anywhere in this method are caught and only logged, and only when
	/// ShowDebugLog is on.
	/// </summary>
	private void SetButtonType(MenuMainCastle.UIType buttonType, bool isAddedOption = false)
	{
		try
		{
			if (GHGlobal.instance == null)
			{
				return;
			}

			// 메인메뉴의 기능요소 가용 여부
			if
			(
				(buttonType == MenuMainCastle.UIType.Shop && GHGlobal.instance.useItemShop == false) ||
				(buttonType == MenuMainCastle.UIType.LuckyBox && GHGlobal.instance.useGacha == false) ||
				(buttonType == MenuMainCastle.UIType.Mail && GHGlobal.instance.useMail == false) ||
				(buttonType == MenuMainCastle.UIType.Quest && GHGlobal.instance.useQuest == false) ||
				(buttonType == MenuMainCastle.UIType.ChangeCharacter && GHGlobal.instance.tranning == false) ||
				(buttonType == MenuMainCastle.UIType.InventoryMenu && GHGlobal.instance.itemInventory == false) ||
				(buttonType == MenuMainCastle.UIType.GuardianMenu && GHGlobal.instance.guardianMenu == false) ||
				(buttonType == MenuMainCastle.UIType.Guild && GHGlobal.instance.useGuild == false) ||
				(buttonType == MenuMainCastle.UIType.GuardianEvolution && GHGlobal.instance.EvolutionUI == false) ||
				(buttonType == MenuMainCastle.UIType.SummonGuardian && GHGlobal.instance.SummonUI == false)
			)
			{
				ShowMaintainance();
				return;
			}

			// Setup runs before any window opens, so the cameras are wired and instance is set
			// even when Start has not finished.
			SettingPrefabs();

			// 좌측 메뉴 숨기기
			if (LeftMenuPanel.instance != null && LeftMenuPanel.instance.isMenuOn)
			{
				LeftMenuPanel.instance.HideSubMenu();
			}

			// 가디언/영웅 보관함 닫기
			HeroGuardianStoneInfoOff();

			if (MenuMainCastle.instance != null)
			{
				// 이전에 활성화되었던 창을 비활성
				if (MenuMainCastle.instance.currentUI != buttonType)
				{
					CloseButton(MenuMainCastle.instance.currentUI);
				}

				MenuMainCastle.instance.currentUI = buttonType;
			}

			// 선택한 창을 활성 //
			switch (buttonType)
			{
				case MenuMainCastle.UIType.FriendList:
					FriendListUI.instance.Init(FriendListUI.FriendListUIType.FriendList);
					break;
				case MenuMainCastle.UIType.Mail:
					MailUI.instance.InitUI();
					break;
				case MenuMainCastle.UIType.Option:
					NewOptionGV.instance.ShowOptionUI();
					break;
				case MenuMainCastle.UIType.Quest:
					QuestUI.instance.Init();
					break;
				case MenuMainCastle.UIType.ChangeCharacter:	// 스킬창 번역 텍스트는 여기서 할것이 아니라, 원본 텍스트가 있는 스킬창에서 해야 한다.				
					HeroUI.instance.Init();
					break;
				case MenuMainCastle.UIType.InventoryMenu:
					ItemMenu.SetActive(true);
					break;
				case MenuMainCastle.UIType.Inventory:
					MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.InventoryUI);
					break;
				case MenuMainCastle.UIType.ItemSell:
					ItemSellUI.instance.Init();
					break;
				case MenuMainCastle.UIType.Shop:
					ShopUI.instance.Init();
					break;
				case MenuMainCastle.UIType.GuardianBook:
					MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.NewGuardianBook);
					break;
				case MenuMainCastle.UIType.LuckyBox:
					LuckyBox.instance.InitInMain(isAddedOption);
					break;
				case MenuMainCastle.UIType.GuardianMenu:
					// 수호정령 UI를 열기 전에, 공성대 덱 메모리에 올리고 보냄
					CrusaderModeManager.instance.CrusadeFormationInit(() =>
					{
						// 수호정령 UI를 열기전에 수성덱 정보 요청
						GuildWarManager.instance.RequestGetGuildWarDefenderFromServer(() =>
						{
							GuardianMenu.SetActive(true);
						});
					});
					break;
				case MenuMainCastle.UIType.GuardianEvolution:
					GuardianEvolution.instance.Init();
					break;
				case MenuMainCastle.UIType.Hero:
					ChangeCharacter.instance.InitInChangeCharacter();
					break;
				case MenuMainCastle.UIType.MatchMenu:
					MatchMenu.instance.ShowMenu(true);
					break;
				case MenuMainCastle.UIType.BattleLog:

					break;
				case MenuMainCastle.UIType.WebNotice:
					Debug.LogWarning("Not use WebNoticeUI");
					break;
				case MenuMainCastle.UIType.Event:
					Debug.LogWarning("Not use WebNoticeUI");
					break;
				case MenuMainCastle.UIType.Guild:
					MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.Guild);
					GuildWindow.instance.Init();
					break;
				case MenuMainCastle.UIType.AttackMonsterMenu:

					// Without an equipped potion for the selected character, a confirm dialog
					// appears. The attack menu opens only through EnterStageCB on Yes, while
					// currentUI has already been set to AttackMonsterMenu.
					if (GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].IsEquipPotion() == false)
					{
						ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(
							EnterStageCB,
							GetLoc.Get("_Warning"),
							GetLoc.Get("포션_미착용알림"),
							Modalable.ModalType.Modal);
						break;
					}
					AttackMonsterMenu.instance.ShowMenu();
					break;
				case MenuMainCastle.UIType.SummonGuardian:
					GuardianSummonUI.instance.Init();
					break;
				case MenuMainCastle.UIType.GemInventory:
					GemInventoryUI.instance.Init();
					break;

				default:
					if (GHGlobal.ShowDebugLog)
					{
						Debug.Log("error! button is none ButtonType");
					}
					break;
			}
		}
		catch (Exception e)
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.LogError(string.Format("L 1215 , {0}", e.Message));
			}
		}
	}

	/// <summary>
	/// Maintenance popup whose result goes to GHGlobal.ResultQueryMoveMaintainance, with a notice
	/// button and a close button.
	/// </summary>
	public static void ShowMaintainance()
	{
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(
			GHGlobal.ResultQueryMoveMaintainance,
			GetLoc.Get("점검_타이틀"),
			GetLoc.Get("_점검가이드"),
			Modalable.ModalType.Modal,
			GetLoc.Get("공지사항으로"),
			GetLoc.Get("닫기"));
	}

	public void HeroChange()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("hero change");
		}
		// Activates the ChangeCharacter object directly, without going through SetButton or
		// currentUI.
		ChangeCharacter.instance.gameObject.SetActive(true);
	}
	
	#region CloseFunction
	/// <summary>
	/// Static entry point for closing a window. It needs instance to be set.
	/// </summary>
	public static void CloseButton(MenuMainCastle.UIType buttonType)
	{
		instance.SetCloseWindow(buttonType);
	}
	
	private void SetCloseWindow(MenuMainCastle.UIType buttonType)
	{
		// Rotations are restored before the switch, so this happens for every type, including ones
		// with no close step.
		RestoreObjectRotation();
		
		switch (buttonType)
		{
			case MenuMainCastle.UIType.FriendList:
				FriendListUI.instance.MessageClose();
				break;
			case MenuMainCastle.UIType.Mail:
				MailUI.instance.UIClose();
				break;
			case MenuMainCastle.UIType.Option:
				NewOptionGV.instance.MessageClose();
				break;
			case MenuMainCastle.UIType.Quest:
				QuestUI.instance.UIClose();
				break;
			case MenuMainCastle.UIType.ChangeCharacter:
				HeroUI.SetActive(false);
				// Clearing the skill alarm list before refreshing turns the hero badge off.
				RTTCamera.Show(false);
				// New Alarm 초기화. 새로운 스킬 획득 가능 확인하고 On/Off 상태 갱신
				GHGlobal.instance.newSkillAlarm.Clear();
				instance.RefreshNewSkillAlarm();
				break;
			case MenuMainCastle.UIType.InventoryMenu:
				ItemMenu.SetActive(false);
				break;
			case MenuMainCastle.UIType.Inventory:
				MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);
				break;
			case MenuMainCastle.UIType.ItemSell:
				// UIClose's Clear reopens the inventory menu (SetButton), so currentUI is moved off ItemSell first.
				MenuMainCastle.instance.currentUI = MenuMainCastle.UIType.InventoryMenu;
				ItemSellUI.instance.UIClose();
				ItemMenu.SetActive(false);
				break;
			case MenuMainCastle.UIType.Shop:
				ShopUI.instance.Close();
				break;
			case MenuMainCastle.UIType.MatchMenu:
				MatchMenu.instance.MessageClose();
				break;
			case MenuMainCastle.UIType.Guild:
				GuildWindow.instance.UIClose();
				break;
			case MenuMainCastle.UIType.LuckyBox:
				LuckyBox.instance.MessageClose();
				break;
			case MenuMainCastle.UIType.GuardianMenu:
				GuardianMenu.SetActive(false);
				// After the guardian menu closes, its alarm lists may have changed, so the main
				// and monster badges are re-evaluated.
				instance.RefreshMenuGarudianAlarm();
				instance.RefreshNewMonsterAlarm();
				break;
			default:
				if (GHGlobal.ShowDebugLog)
				{
					Debug.Log("error! button is none ButtonType : " + buttonType);
				}
				break;
		}
	}
	
	/// <summary>
	/// Resets the player model to identity rotation and the two attacker guardians to fixed yaw
	/// angles of 210 and 204.7 degrees. Each is skipped when its object is missing.
	/// </summary>
	public void RestoreObjectRotation()
	{
		if (MenuMainCastle.instance)
		{
			if (MenuMainCastle.instance.playerObject)
			{
				MenuMainCastle.instance.playerObject.transform.rotation = Quaternion.identity;
			}
			
			if (MenuMainCastle.instance.attackerGuardian1)
			{
				MenuMainCastle.instance.attackerGuardian1.transform.rotation = Quaternion.Euler(0, 210, 0);
			}
			
			if (MenuMainCastle.instance.attackerGuardian2)
			{
				MenuMainCastle.instance.attackerGuardian2.transform.rotation = Quaternion.Euler(0, 204.7f, 0);
			}
		}
	}
	#endregion
	
	public void PlayChatOn()
	{
		// Ignored while more than one finger is touching the screen.
		if (Input.touchCount > 1)
		{
			return;
		}

		// 채팅 비활성 상태이면 점검 안내.
		if(GHGlobal.instance.useChatting == false)
		{
			ShowMaintainance();
			return;
		}

		// Needs LeftMenuPanel.instance to exist. An open left menu is hidden before the chat box
		// opens.
		if (LeftMenuPanel.instance.isMenuOn)
		{
			LeftMenuPanel.instance.HideSubMenu();
		}
		ChattingUI.instance.MessageChattingBoxOn();
	}
	private void MessageChatOn()
	{
		PlayChatOn();
	}
	
	private void MessageShowPromotion()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageShowPromotion");
		}
	}
	
	public void MessageShowIconAlertNotice()
	{
		if (GHGlobal.ShowDebugLog)
		{
			print("MessageShowIconAlertNotice: " + eventAdressURL);
		}
		// 공지사항 예외 처리
		if(StagePropertie.GameMode != GHGlobal.GameMode.Menu)
			return;

		GHGlobal.OpenWebView(eventAdressURL, GetLoc.Get("공식카페"));
	}
	
	// True once the menu has been set up on this object.
	public bool IsExistGameObject()
	{
		return m_go != null;
	}

	/// <summary>
	/// The alarm buttons in the middle of the menu: the achieve level-up button follows
	/// GHGlobal.needAchieveLevelUpAlarm, then the raid buttons are refreshed.
	/// </summary>
	public void RefreshMenuTopAlarmBtn()
	{
		if(m_go == null)
			return;
		Transform btnAchieveLevelUp = transform.FindChild("Camera/Panel/CenterAnchor/BtnAchieveLevelUp");
		if(btnAchieveLevelUp != null)
		{
			btnAchieveLevelUp.gameObject.SetActive(GHGlobal.needAchieveLevelUpAlarm);
		}
		RefreshRaidAlarmBtn();
	}

	public void RefreshRaidAlarmBtn()
	{
		if(m_go == null)
			return;
		// The raid button shows when the shared and personal raid alarm lists hold at least one
		// message between them. It needs SettingPrefabs to have found both buttons.
		if (GHGlobal.instance.raidShareAlramMsgs.Count + GHGlobal.instance.raidAlramMsgs.Count > 0)
		{
			btnRaidAlarm.SetActive(true);
		}
		else
		{
			btnRaidAlarm.SetActive(false);
		}

		// 길드 레이드 알람 비활성화.
		btnGuildRaidAlarm.SetActive(false);
	}
	
	// 공격대전 버튼
	private void MessageShowRaidAlarm()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageShowRaidAlarm");
		}
		// Opens the raid alarm window; the debug log is written first, only when ShowDebugLog is
		// on.
		BossRaidAlarm.instance.Init();
	}

	private void MessageShowGuildRaidAlarm()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageShowGuildRaidAlarm");
		}
		// 임시로 일반 레이드..
		BossRaidAlarm.instance.Init();
	}

	// The level-up reward button (AchieveLevelUp.Init hides it again).
	private void MessageShowAchieveLevelUp()
	{
		AchieveLevelUp.instance.Init();
	}


	
	private void MessageHideInfoOn()
	{
		MainMenuHideInfo.instance.Init();
	}
	
	private void MessageHideIAPOn()
	{
		MainMenuHideIAP.instance.Init();
	}
	
	private void MessageShowAttendPanel()
	{
		// Passes the user's consecutive login day count to the attendance panel.
		AttendEvent.instance.Init(GHGlobal.instance.userInfo.nContinueLoginDayCount);
	}

	private void EnterStageCB(ConfirmUI.QueryType queryType)
	{
		// Only a Yes answer opens the attack menu. Any other answer leaves it closed.
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			AttackMonsterMenu.instance.ShowMenu();
		}
	}

}
