/*
 * Drives the shared top bar of the menu scenes as a singleton: Awake caches its child objects by
 * hierarchy path, and Start waits for GHGlobal.instance before applying the mode queued in the
 * static NextMenuUI. SetMode is the hub. It records previousMode, resets the bar to a baseline,
 * then, per TopMenuMode, shows or hides the title, profile, money and back button and starts
 * coroutines that open the matching window once the stage has started. MessageHome is the back
 * action: it closes the window of the current mode and usually calls SetMode again to return to
 * MainMenu, Guild or InfiniteWar. Alongside this, AdTextCo scrolls a notice banner,
 * RefreshAllNewAlarm drives the new-friend badges and RefreshExpItemBtn counts down an active
 * experience booster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Server.MsgStruct;

public class MenuBtnTopUI : MonoBehaviour
{
	/// <summary>
	/// Set to the latest bar that ran Awake and set back to null in OnDestroy, so code outside this
	/// bar should check it before use between scenes.
	/// </summary>
	public static MenuBtnTopUI instance;

	private Camera			mCamera;			//배경 카메라가 아닌 메뉴 카메라
	private Camera			adTextCamera;			//배경 카메라가 아닌 메뉴 카메라
	private UICamera		uICamera;			//마우스 컬러이더를 이용하여 카메라를 껏다켰다하면서 포커스를 가져왔다했다하는 용도
	private GameObject		btnBack;			//뒤로가기
	private GameObject		btnMenu;			//그냥 메뉴버튼
	private GameObject		menu;				//그룹화되어있는 메뉴들
	private GameObject		profile;			//프로필 사진 + 이름 + 수비강화 lv
	private GameObject		menuTitle;			//메뉴 이미지 (타이틀)
	private UITexture		menuTitleIcon;		//메뉴 이미지 (타이틀)
	private UISprite		menuTitleIcon_Sprite;		//메뉴 이미지 (타이틀)
	private TextMesh		menuTitleText;		//메뉴 이미지 (타이틀)
	private GameObject		menuBtnUI;			//메뉴 이미지 (타이틀) 중에서도 개별적으로 뽑았음
	private GameObject		moneyGroup;
	private GameObject		subTitleText;		// 서브타이틀이 필요할 경우 여기에 텍스트를 넣어준다.

	private UITexture		faceIcon; 			//페이스북 프로필 사진
	private TextMesh		userName;
	private TextMesh		adText;

	private GameObject		sprite;
	private HelpInfo		helpInfo;
	private GameObject		helpInfoGO;

	//new알림
	private GameObject		_MenuNewAlram;
	private GameObject		_FriendNewAlram;

	private GameObject		_TopAnchor;

	//경험치
	private GameObject		btnExpItem;
	private UISprite		expItemIcon;

	/// <summary>
	/// AdTextCo never ends on its own, so it is stopped by name before each start; without this,
	/// two loops would move the same text twice per frame. Stopping by name works because it is
	/// also started by name.
	/// </summary>
	public void PlayAdTextCo()
	{
		StopCoroutine("AdTextCo");
		StartCoroutine("AdTextCo");
	}

	public enum TopMenuMode
	{
		MainMenu //== 하단 메인메뉴에서 뜨는 LeftMenuPanel ==
		, LeagueInfo //탑다운, 좌배너, UI 리그 좌측 세로 홈. leagueHomeBasic.prefab
		, LeagueMonsterChange //탑다운, 좌배너. UI 리그 몬스터 변경
		, InfiniteWarRanking //좌배너..
		, InfiniteWarMonsterChange //탑다운, 좌배너.
		, InfiniteWar //탑다운, 좌배너. UI 무한 랭킹.

		, MenuAttackMonster // 몬스터 사냥 탑다운, UI

		, FriendHome //페이스북 친구 정보 프로필 사진 있는 버전
		, RankerHome //좌배너
		, MatchMenu
		, BossRaidInfo	//BossRaidInfo.prefab
		, GuildRaidInfo

		, Guild //그냥 나가기 버튼, 배너 없음, 메인으로 이동 없음, 조합하고 경계선
		, NewGuardianBook // 가디언도감, Guild와 Guild 예외 사항들에서 뒤로가기를 리셋시킴

		, HelpInfoGuardian // 가디언 도움말
		, HelpInfoRaid	//레이드 도움말
		, HelpInfoEvolution // 진화 도움말
		, Crusader
		, AttackMonsterMenu
		, HelpInfoAwake // 각성정보
		, GuildWar
		, InventoryUI //인벤토리
		, PartyPlay	// 파티플레이
		, General
		, StoryQuestBook
		, ArenaFindUI
		, ArenaManagingUI
		, ArenaDeployUI
		, BossRaidDeckInfo
		, TowerMonsterChange
		, UnderPrison
		, SellUI
		, ChangeHero
		, GuardianExtraGrowth
	};
	/// <summary>
	/// Mode last applied by SetMode. It is static, so it outlives this component across scene
	/// loads; RefreshExpItemBtn reads it every second.
	/// </summary>
	public static TopMenuMode topMenuMode;
	// The mode before the last SetMode that changed it; SetPreviousMode returns to it.
	public static TopMenuMode previousMode = TopMenuMode.MainMenu;
	/// <summary>
	/// Mode that the next Start applies. Start resets it to MainMenu after use, so a value set
	/// before a scene load is consumed once.
	/// </summary>
	private static TopMenuMode nextMenuUI = TopMenuMode.MainMenu;

	public static TopMenuMode NextMenuUI
	{
		get { return nextMenuUI; }

		set
		{
			nextMenuUI = value;

			if (GHGlobal.ShowDebugLog)
				Debug.LogWarning(string.Format("=== TopMenuMode : {0}", value));
		}
	}

	void Awake()
	{
		// Every path below must exist under this object; a missing child makes FindChild return
		// null, and the following gameObject or GetComponent access throws.
		instance = this;

		transform.FindChild("Camera/Panel/TopAnchor/FriendHome").gameObject.SetActive(true);
		_TopAnchor = transform.FindChild("Camera/Panel/TopAnchor").gameObject;
		mCamera					= transform.FindChild("Camera").GetComponent<Camera>();
		adTextCamera			= transform.FindChild("AdTextCamera").GetComponent<Camera>();
		uICamera				= transform.FindChild("Camera").GetComponent<UICamera>();
		btnBack					= transform.FindChild("Camera/Panel/TopAnchor/BtnBack").gameObject;
		btnMenu					= transform.FindChild("Camera/Panel/TopAnchor/BtnMenu").gameObject;
		menu					= transform.FindChild("Camera/Panel/TopAnchor/Menu").gameObject;
		menuTitle				= transform.FindChild("Camera/Panel/TopAnchor/MenuTitle").gameObject;
		menuTitleText			= transform.FindChild("Camera/Panel/TopAnchor/MenuTitle/MenuTitleText").GetComponent<TextMesh>();
		menuTitleIcon			= transform.FindChild("Camera/Panel/TopAnchor/MenuTitle/MenuTitleIcon").GetComponent<UITexture>();
		menuTitleIcon_Sprite	= transform.FindChild("Camera/Panel/TopAnchor/MenuTitle/MenuTitle_Sprite").GetComponent<UISprite>();
		profile					= transform.FindChild("Camera/Panel/TopAnchor/Profile").gameObject;
		moneyGroup				= transform.FindChild("Camera/Panel/TopAnchor/Money").gameObject;
		subTitleText			= transform.FindChild("Camera/Panel/TopAnchor/SubTitleText").gameObject;
		adText					= transform.FindChild("AdTextCamera/Panel/TopAnchor/AdTextGroup/AdText").GetComponent<TextMesh>();
		// The face icon gets a UITexture added at runtime rather than looked up; OnDestroy passes
		// this same component to GHGlobal.Release.
		faceIcon				= transform.Find("Camera/Panel/TopAnchor/Profile/FaceIcon").gameObject.AddComponent<UITexture>();
		userName				= transform.Find("Camera/Panel/TopAnchor/Profile/UserName").GetComponent<TextMesh>();

		// 기본으로 꺼줘야 하는 것들.
		menuTitle.SetActive(false);		// topMenuMode == MainMenu 일 때만 켜줘야 함
		profile.SetActive(false);
		subTitleText.SetActive(false);
		menuTitleIcon_Sprite.gameObject.SetActive(false);

		sprite					= transform.FindChild("Camera/Panel/TopAnchor/Sprite").gameObject;
		// Also publishes the HelpInfo component as HelpInfo.instance, which MessageHome uses to
		// close the help views.
		HelpInfo.instance		= helpInfo = transform.FindChild("Camera/Panel/TopAnchor/HelpInfo").GetComponent<HelpInfo>();
		helpInfoGO				= transform.FindChild("Camera/Panel/TopAnchor/HelpInfo").gameObject;

		_MenuNewAlram			= transform.FindChild("Camera/Panel/TopAnchor/BtnMenu/iconNew").gameObject;
		_FriendNewAlram			= transform.FindChild("Camera/Panel/TopAnchor/Menu/BtnFriend/iconNew").gameObject;

		//경험치 버튼
		btnExpItem				= transform.FindChild("Camera/Panel/TopAnchor/BtnExpItem").gameObject;
		expItemIcon				= transform.FindChild("Camera/Panel/TopAnchor/BtnExpItem/Background").GetComponent<UISprite>();
	}

	/// <summary>
	/// Runs as a coroutine so that the first SetMode, whose feature checks read GHGlobal.instance,
	/// waits until that instance exists.
	/// </summary>
	private IEnumerator Start()
	{
		// NextMenuUI이 몬스터 사냥일 때, GameMode가 Menu 일 경우 예외 처리를 한다.
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu && NextMenuUI == TopMenuMode.MenuAttackMonster)
		{
			Debug.LogWarning(string.Format("NextMenuUI이 잘못되었음 : {0}, TopMenuMode.MainMenu로 수정", NextMenuUI));
			NextMenuUI = TopMenuMode.MainMenu;
		}
		// NextMenuUI이 마을일 때, GameMode가 AttackMonster일 경우 예외 처리를 한다.
		else if (StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster && NextMenuUI != TopMenuMode.MenuAttackMonster)
		{
			Debug.LogWarning(string.Format("NextMenuUI이 잘못되었음 : {0}, TopMenuMode.MenuAttackMonster로 수정", NextMenuUI));
			NextMenuUI = TopMenuMode.MenuAttackMonster;
		}

		// SetMode and the registration with GHGlobal wait until its instance exists, which can be
		// later than this Start.
		while (GHGlobal.instance == null)
			yield return null;

		SetMode(NextMenuUI);
		// Clearing after use means a later scene load falls back to MainMenu unless something,
		// such as MoveFriendHome, queues another mode.
		NextMenuUI = TopMenuMode.MainMenu;
		// 뉴 알림 갱신
		RefreshAllNewAlarm();
		GHGlobal.instance.GetMenuBtnTopUI(this);
		yield return null;
	}

	void OnDestroy ()
    {
		// Undoes Awake and Start: clears the singleton, releases the added face texture and
		// unregisters from GHGlobal, skipping the last step when GHGlobal.instance is already
		// null.
		instance = null;
		GHGlobal.Release(faceIcon);
		if (GHGlobal.instance != null)
			GHGlobal.instance.DeleteMenuBtnTopUI();

	}

	//혼자 플레이할 때의 페이스북 프로필. TopMenuMode.MainMenu 에서만 쓰인다.
	public void SetUserProfile()
	{
		// The texture load runs on BundleManager's coroutine runner, so it continues even if this
		// bar is disabled before it finishes.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(faceIcon, "Icon_Profile01"));
		userName.text = GHGlobal.UserName;
	}

	// After a nickname change: the top bar shows the new name.
	public void RefreshMainMenuUserNickName()
	{
		userName.text = GHGlobal.UserName;
	}
	
	//친구 초대한 뒤 친구 페이스북 프로필. TopMenuMode.FriendHome 에서만 쓰인다.
	private void SetFriendProfile()
	{
		// Clears the player's own scene before the friend is shown: the player object and both
		// attacker guardians are destroyed if present and the three spawn level labels are
		// blanked. The friend's characters are built later, in RefreshAdditoryInfo, when the
		// server answers.
		if (MenuMainCastle.instance.playerObject)
			Destroy(MenuMainCastle.instance.playerObject);

		if (MenuMainCastle.instance.attackerGuardian1)
			Destroy(MenuMainCastle.instance.attackerGuardian1.gameObject);

		if (MenuMainCastle.instance.attackerGuardian2)
			Destroy(MenuMainCastle.instance.attackerGuardian2.gameObject);

		MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player1].levelLabel.text = string.Empty;
		MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player2].levelLabel.text = string.Empty;
		MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.Player3].levelLabel.text = string.Empty;

		// Reads the static friendInfo, which MoveFriendHome assigns before it calls SetMode.
		userName.text = friendInfo.userNickName;

		//==== 친구 코멘트 정보를 갱신해준다. - 블록으로 가릴 코멘트는 친구 집에 들어가야만 받아볼 수가 있음
		ServerMessage.instance.RequestFriendDetailInfo(friendInfo.friendUID, Definition.Protocol.CGNETMESSAGE_RESULT_DETAIL_FRIEND_INFO, ReceiveFriendAdditoryInfo);
	}

	//==== 리그 랭커 정보.
	public void SetRankerProfile(SMESSAGE_RESULT_RANK_DETAILINFO rankerData)
	{
		// Only the nickname changes; the face texture keeps whatever it showed before.
		userName.text = rankerData.rankInfo.infoBase.aNickName;
	}

	public void SetRankerProfile(string _nickName)
	{
		userName.text = _nickName;
	}

	//==== 친구 코멘트 정보를 받아서 갱신함
	private void ReceiveFriendAdditoryInfo(byte[] byteData)
	{
		// Callback registered in SetFriendProfile: decodes the raw reply into the message struct
		// and passes it on.
		SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO data = new SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO(byteData);

		RefreshAdditoryInfo(data);
	}

	//==== 친구 코멘트 정보를 갱신함
	private void RefreshAdditoryInfo(SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO friendAdditoryInfo)
	{
		// MessageHome goes home by setting CurrentVisitFriendInfo to null and calling
		// InitSceneCharacter, so this pair is the matching step for the friend's castle.
		MenuMainCastle.instance.CurrentVisitFriendInfo = new MenuMainCastle.VisitFriendInfo(friendAdditoryInfo);
		MenuMainCastle.instance.InitSceneCharacter();
	}

	public void SetMode(TopMenuMode _topMenuMode)
	{
		// Three modes are gated by GHGlobal feature flags. When a flag is off, the bar runs
		// MessageHome for the current mode and shows the maintenance notice, and topMenuMode and
		// previousMode stay unchanged.
		if ((
			_topMenuMode == TopMenuMode.Crusader && !GHGlobal.instance.Colosseum) ||
			(_topMenuMode == TopMenuMode.BossRaidInfo && !GHGlobal.instance.BossRaid) ||
			(_topMenuMode == TopMenuMode.GuildRaidInfo && !GHGlobal.instance.GuildBossRaid))
		{
			instance.MessageHome();
			MenuBtnUI.ShowMaintainance();
			return;
		}

		// previousMode moves only on a real change: calling SetMode(LeagueInfo) twice from
		// MainMenu leaves previousMode at MainMenu, not LeagueInfo.
		if (topMenuMode != _topMenuMode)
			previousMode = topMenuMode;
		topMenuMode = _topMenuMode;
		
		// GameObject.Find only sees active objects. The reference is therefore cached, so it can
		// still be reactivated after FriendHome or RankerHome hid it. Back in the menu scene the
		// kept bar is off (it is registered for unload, MenuBtnUI.OldQuestInfoRefresh), so it is
		// taken from MenuBtnUI.instance.
		if (GameObject.Find("MenuBtnUI") != null)
			menuBtnUI = GameObject.Find("MenuBtnUI");//원래는 MenuBtnUI라는 이름으로 열어놓았음.
		else if (menuBtnUI == null && MenuBtnUI.instance != null && StagePropertie.GameMode == GHGlobal.GameMode.Menu)
			menuBtnUI = MenuBtnUI.instance.gameObject;
		if (menuBtnUI != null)
			menuBtnUI.SetActive(true);
		
		// Baseline for every mode. Sprite, money, back button and the title with its texture icon
		// are on; subtitle, menu button, side menu and profile are off. The switch below only
		// overrides this. Modes without a case, such as InfiniteWarRanking or General, keep
		// exactly this baseline, and the title text stays whatever the last mode or a title setter
		// wrote.
		sprite.SetActive(true);
		moneyGroup.SetActive(true);
		subTitleText.SetActive(false);

		// A higher depth draws later, so the menu camera renders over the ad-text camera. MainMenu
		// and MenuAttackMonster drop both to 1 and 0, which keeps the same order.
		mCamera.depth = 7;
		adTextCamera.depth = 6;

		// This is where every later mode gets back the top anchor that GuildWar hides.
		if(!_TopAnchor.activeInHierarchy)
		{
			_TopAnchor.SetActive(true);
		}

		if(!adTextCamera.gameObject.activeInHierarchy)
		{
			adTextCamera.gameObject.SetActive(true);
		}

		btnBack.SetActive(true);
		btnMenu.SetActive(false);
		menu.SetActive(false);

		// Hides the friend overlay on every switch; only the FriendHome case calls Init to show it
		// again.
		FriendHome.instance.Hide();

		// 이후 바뀌지 않더라도 뒤로가기 버튼을 누르면 기존 스크립트로 돌아가기 위해 무조건 다 꺼줌
		profile.SetActive(false);
		menuTitle.SetActive(true);
		menuTitleIcon.gameObject.SetActive(true);
		menuTitleIcon_Sprite.gameObject.SetActive(false);

		// The booster button starts hidden; only the MainMenu case restarts RefreshExpItemBtn,
		// which can show it again.
		ExpItemOff();

		switch (topMenuMode)
		{
			case TopMenuMode.LeagueInfo: // 리그
				menuTitleText.text = GetLoc.Get("아레나");
				menuTitleIcon.mainTexture = TG.GetIcon("Icon_SceneArena");
				break; 

			case TopMenuMode.LeagueMonsterChange: // 리그
				break; 

			case TopMenuMode.InfiniteWar:  // 무한의 탑
				menuTitleText.text = GetLoc.Get("무한던전");
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(menuTitleIcon, "Icon_SceneInfiniteDungeon"));
				StartCoroutine(LoadInfiniteMatchInfo());
				break; 

			case TopMenuMode.BossRaidInfo: // 레이드
				menuTitleText.text = GetLoc.Get("_BossRaid");
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(menuTitleIcon, "Icon_SceneBossRaid"));
				StartCoroutine(LoadBossRaidInfo(topMenuMode));
				break;

			case TopMenuMode.Guild: // 길드
				menuTitleText.text = GetLoc.Get("길드");
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(menuTitleIcon, "Icon_SceneGuild"));
				break; 

			case TopMenuMode.NewGuardianBook: // 가디언 도감
				menuTitleText.text = GetLoc.Get("가디언 도감");
				menuTitleIcon_Sprite.gameObject.SetActive(true);
				menuTitleIcon.gameObject.SetActive(false);
				menuTitleIcon_Sprite.spriteName = "IconGuardianListBook";
				menuTitleIcon_Sprite.transform.localScale = new Vector3(75f, 46f, 1f);
				// 스타트 코루틴을 동시에 2개 돌리면 에러 나서 멈추는 오류가 있어서 로드 함수 분류 후 중지, 코루틴 신규 시작함
				if (newGuardianBookCo != null)
					GHGlobal.instance.StopCoroutine(newGuardianBookCo);
				// The handle is kept because the coroutine runs on GHGlobal.instance rather than
				// on this bar. Stopping it has to go through that same runner, and it keeps
				// running even if this object is destroyed.
				newGuardianBookCo = LoadNewGuardianBook();
				GHGlobal.instance.StartCoroutine(newGuardianBookCo);
				break; 

			case TopMenuMode.InfiniteWarMonsterChange:
				break;

			case TopMenuMode.MenuAttackMonster:
				mCamera.depth = 1;
				adTextCamera.depth = 0;
				menuTitleText.text = GetLoc.Get("몬스터사냥");
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(menuTitleIcon, "Icon_SceneHunt"));
				break; 

			case TopMenuMode.MainMenu: // 메인화면에서 나올떄.
				mCamera.depth = 1;
				adTextCamera.depth = 0;

				btnBack.SetActive(false);
				btnMenu.SetActive(true);
				menu.SetActive(true);

				LeftMenuPanel.instance.InitMenuBtn(true);

				profile.SetActive(true);
				menuTitle.SetActive(false);

				if (MenuBtnUI.instance && MenuBtnUI.instance.gameObject.activeInHierarchy)
					MenuBtnUI.instance.SetEventIcon();

				// Each visit to MainMenu starts a new booster countdown; if no booster is active,
				// the countdown ends at once and keeps the button hidden.
				OnBtnExpItem();

				break; 

			case TopMenuMode.FriendHome: // 친구 집 방문
				moneyGroup.SetActive(false);
				profile.SetActive(true);
				menuTitle.SetActive(false);
				// Requires friendInfo to be set first, which MoveFriendHome does before calling
				// SetMode.
				SetFriendProfile();
				FriendHome.instance.Init();

				if (menuBtnUI != null)
					menuBtnUI.SetActive(false);

				subTitleText.SetActive(true);
				break;

			case TopMenuMode.RankerHome: // 관전모드 들어갈때	
				moneyGroup.SetActive(false);
				profile.SetActive(true);
				menuTitle.SetActive(false);
				LeagueInfo.instance.gameObject.SetActive(false);

				if (menuBtnUI != null)
					menuBtnUI.SetActive(false);
				break; 
			
			case TopMenuMode.MatchMenu :
				profile.SetActive(true);
				menuTitle.SetActive(false);
				btnMenu.SetActive(false);
				break;
				
			// The four help modes share one layout: the HelpInfo panel is shown and tagged with
			// its source through FromMenuM, while back button, money, title and menu button are
			// hidden. Their back handling is HelpInfo.instance.MessageClose in MessageHome.
			case TopMenuMode.HelpInfoGuardian:
				helpInfoGO.SetActive(true);
				helpInfo.Init();
				helpInfo.FromMenuM = HelpInfo.FromMenu.Guardian;
				helpInfo.MessageTabHelpInfoTrain();

				adTextCamera.depth = 0;
				sprite.SetActive(false);
				btnBack.SetActive(false);
				moneyGroup.SetActive(false);
				menuTitle.SetActive(false);
				btnMenu.SetActive(false);
				break;

			case TopMenuMode.HelpInfoRaid:
				BossRaidInfo.instance.DestroyShareBossItemBox();

				helpInfoGO.SetActive(true);
				helpInfo.Init();
				helpInfo.FromMenuM = HelpInfo.FromMenu.Raid;
				helpInfo.MessageTabHelpInfoRaid();

				adTextCamera.depth = 0;
				sprite.SetActive(false);
				btnBack.SetActive(false);
				moneyGroup.SetActive(false);
				menuTitle.SetActive(false);
				btnMenu.SetActive(false);
				break;

			case TopMenuMode.HelpInfoEvolution:
				helpInfoGO.SetActive(true);
				helpInfo.Init();
				helpInfo.FromMenuM = HelpInfo.FromMenu.Evolution;
				helpInfo.MessageTabHelpInfoEvolution();

				adTextCamera.depth = 0;
				sprite.SetActive(false);
				btnBack.SetActive(false);
				moneyGroup.SetActive(false);
				menuTitle.SetActive(false);
				btnMenu.SetActive(false);
				break;

			case TopMenuMode.HelpInfoAwake:
				helpInfoGO.SetActive(true);
				helpInfo.Init();
				helpInfo.FromMenuM = HelpInfo.FromMenu.Awake;
				helpInfo.MessageTabHelpInfoAwake();
				adTextCamera.depth = 0;
				sprite.SetActive(false);
				btnBack.SetActive(false);
				moneyGroup.SetActive(false);
				menuTitle.SetActive(false);
				btnMenu.SetActive(false);
				break;

			case TopMenuMode.Crusader:
				menuTitleText.text = GetLoc.Get("콜로세움");
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(menuTitleIcon, "Icon_SceneCrusader"));
				StartCoroutine(LoadCrusaderMatchInfo());
				break; 

			case TopMenuMode.AttackMonsterMenu:
				profile.SetActive(true);
				menuTitle.SetActive(false);
				btnMenu.SetActive(false);
				break;

			case TopMenuMode.GuildRaidInfo:
				menuTitleText.text = GetLoc.Get("_GuildRaid");
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(menuTitleIcon, "Icon_SceneGuild"));
				StartCoroutine(LoadBossRaidInfo(topMenuMode));
				break;

			case TopMenuMode.GuildWar:
				menuTitleText.text = GetLoc.Get("_GuildWar");
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(menuTitleIcon, "Icon_SceneGuild"));

				// GuildWar hides the whole top anchor; the activeInHierarchy check near the top of
				// SetMode turns it back on for the next mode.
				_TopAnchor.SetActive(false);
				adTextCamera.depth = 0;
				
				StartCoroutine(LoadGuildWarInfo(topMenuMode));
				break;

			case TopMenuMode.InventoryUI: // 인벤토리
				menuTitleText.text = GetLoc.Get("인벤토리");
				menuTitleIcon_Sprite.gameObject.SetActive(true);
				menuTitleIcon.gameObject.SetActive(false);
				menuTitleIcon_Sprite.spriteName = "IconInventory";
				menuTitleIcon_Sprite.transform.localScale = new Vector3(65f, 58f, 1f);
				StartCoroutine(LoadNewInventoryInfo(topMenuMode));
				break;

			case TopMenuMode.PartyPlay: // 파티멤버모집
				menuTitleText.text = GetLoc.Get("_PartyPlay_");
				// Shows only the title text, with the icon off and no load coroutine; the room UI
				// is opened directly.
				menuTitleIcon.gameObject.SetActive(false);
				PartyPlayRoomUI.instance.OpenUI();
				break;
		}

		// Every SetMode that passes the feature check restarts the banner scroll from x = 0 with
		// newly chosen notice text.
		PlayAdTextCo();
	}

	/// <summary>
	/// Waits for bundles, login data and the notice list, plus one more frame, then picks the
	/// banner text and scrolls it left forever.
	/// </summary>
	private IEnumerator AdTextCo()
	{
		// 13만 광역떡밥(인게임 들어가야지만 뜸. 로그인) 11은 메인화면, 흐름 
		while (!BundleManager.LoadComplete || !GHGlobal.instance.initLoginData || !GHGlobal.instance.receiveNoticeList)
			yield return null;
		yield return null;

		string adString = string.Empty;
		
		// Scans all notices. Among those with place 11 whose window strictly contains the current
		// server time, the last one in the list wins; if there are none, the text stays empty and
		// an empty banner still scrolls.
		for (int i = 0; i < GHGlobal.instance.noticeInfos.Count; i++)
		{
			Client.NoticeInfo NotiInfo = GHGlobal.instance.noticeInfos[i];

			if (NotiInfo.place == 11)
			{
				System.DateTime serverNow = GHGlobal.GetCurrentRealDateTime();
				if (NotiInfo.startDate < serverNow && NotiInfo.endDate > serverNow)
				{
					adString = NotiInfo.bannerURL;   // 왠 텍스트파일로 받아옴
				}
			}
		}

		//@가 붙어있다면 adText 갯수만큼 추가함
		int addDistance = 0;
		// Text after the first '@' is read as an integer that widens the scroll range; for
		// example, "Sale@200" shows "Sale" with addDistance 200. Non-numeric text after '@' makes
		// Convert.ToInt32 throw a FormatException, which ends this coroutine.
		if (adString.IndexOf('@') != -1)
		{
			addDistance = System.Convert.ToInt32(adString.Substring(adString.IndexOf('@') + 1));
			adText.text = adString.Substring(0, adString.IndexOf('@'));
		}
		else
		{
			adText.text = adString;
		}

		Vector3 originalAdTextPos = adText.transform.localPosition;
		int addXPos = 0;

		// Moves the text one unit left per frame, starting at x = 0. Once x drops below -(500 +
		// addDistance), for example below -700 for addDistance 200, it jumps to 400 and scrolls in
		// again. The speed is per frame, so it depends on the frame rate.
		while (true)
		{
			adText.transform.localPosition = new Vector3(addXPos, originalAdTextPos.y, originalAdTextPos.z);
			
			addXPos -= 1;
			if (addXPos < -(500 + addDistance))
			{
				addXPos = 400;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Each Load* coroutine follows the same order: wait for StagePropertie.IsStageStart, activate
	/// the window's instance, wait until it is active in the hierarchy, then call Init, so Init
	/// never runs on an inactive window.
	/// </summary>
	private IEnumerator LoadInfiniteMatchInfo()
	{
		while (!StagePropertie.IsStageStart)
			yield return null;

		InfiniteMatchInfo.instance.gameObject.SetActive(true);

		while (!InfiniteMatchInfo.instance.gameObject.activeInHierarchy)
			yield return null;

		InfiniteMatchInfo.instance.Init();
	}

	private IEnumerator LoadCrusaderMatchInfo()
	{
		while (!StagePropertie.IsStageStart)
			yield return null;

		CrusaderMatchInfo.instance.gameObject.SetActive(true);
		
		while (!CrusaderMatchInfo.instance.gameObject.activeInHierarchy)
			yield return null;

		CrusaderMatchInfo.instance.Init();
	}

	private IEnumerator LoadGuildWarInfo(TopMenuMode _topMenuMode)
	{
		while (!StagePropertie.IsStageStart)
			yield return null;

		GuildWarInfo.instance.gameObject.SetActive(true);

		while (!GuildWarInfo.instance.gameObject.activeInHierarchy)
			yield return null;

		GuildWarInfo.instance.Init(_topMenuMode);
	}

	/// <summary>
	/// Shared by the BossRaidInfo and GuildRaidInfo modes; the mode is passed to Init so one window
	/// serves both.
	/// </summary>
	private IEnumerator LoadBossRaidInfo(TopMenuMode _topMenuMode)
	{
		while (!StagePropertie.IsStageStart)
			yield return null;

		BossRaidInfo.instance.gameObject.SetActive(true);

		while (!BossRaidInfo.instance.gameObject.activeInHierarchy)
			yield return null;

		BossRaidInfo.instance.Init(_topMenuMode);
	}

	/// <summary>
	/// Handle of the LoadNewGuardianBook run started by SetMode, or null before the first
	/// NewGuardianBook mode; it is not cleared when the coroutine finishes.
	/// </summary>
	private IEnumerator newGuardianBookCo = null;

	private IEnumerator LoadNewGuardianBook()
	{
		while (!StagePropertie.IsStageStart)
			yield return null;

		NewGuardianBook.instance.gameObject.SetActive(true);

		while (!NewGuardianBook.instance.gameObject.activeInHierarchy)
			yield return null;

		NewGuardianBook.instance.Init();
	}

	private IEnumerator LoadNewInventoryInfo(TopMenuMode _topMenuMode)
	{
		while (!StagePropertie.IsStageStart)
			yield return null;

		NewInventoryUI.instance.gameObject.SetActive(true);

		while (!NewInventoryUI.instance.gameObject.activeInHierarchy)
			yield return null;

		NewInventoryUI.instance.Init();
	}

	/// <summary>
	/// Clearing the visited friend comes before the tutorial check, so it happens even when the two
	/// tutorial steps block the rest of the back action.
	/// </summary>
	public void MessageHome()
	{
		if (MenuMainCastle.instance)
		{
			MenuMainCastle.instance.CurrentVisitFriendInfo = null;
		}

		if( TutorialProcess.instance )
			if( TutorialProcess.instance.currentStep.Index == 20900 ||
			    TutorialProcess.instance.currentStep.Index == 30800 )
				return; // 아레나 3스탭 / 무한던전 8스탭 진행중에는 되돌아가기 x

		// Most branches close the window and then call SetMode with the parent mode.
		// LeagueMonsterChange, NewGuardianBook, the help modes, InventoryUI and PartyPlay only
		// close their window and leave topMenuMode as it is. Guild hands navigation to
		// GHGlobal.MoveBack.
		switch (topMenuMode)
		{
			case TopMenuMode.LeagueInfo: // 리그
				LeagueInfo.instance.MessageClose();

				SetMode(TopMenuMode.MainMenu);
				MatchMenu.instance.ShowMenu(false);
				break;

			case TopMenuMode.LeagueMonsterChange: // 리그
				LeagueMonsterChange.instance.MessageClose();
				break; 

			case TopMenuMode.BossRaidInfo:
				BossRaidInfo.instance.MessageClose();

				SetMode(TopMenuMode.MainMenu);
				AttackMonsterMenu.instance.ShowMenu();
				break;

			case TopMenuMode.GuildRaidInfo:
				BossRaidInfo.instance.MessageClose();

				instance.SetMode(TopMenuMode.Guild);
				GuildWindow.instance.Init();
				break;

			case TopMenuMode.GuildWar:
				GuildWarInfo.instance.MessageClose();

				instance.SetMode(TopMenuMode.Guild);
				GuildWindow.instance.Init();
				break;

			case TopMenuMode.Guild:
				GHGlobal.instance.MoveBack();
				break;
				
			case TopMenuMode.InfiniteWar:
				if (InfiniteMatchInfo.IsInitInstance)
					InfiniteMatchInfo.instance.MessageClose();
				
				SetMode(TopMenuMode.MainMenu);
				MatchMenu.instance.ShowMenu(false);
				break;

			case TopMenuMode.InfiniteWarMonsterChange:
				InfiniteMatchMonsterChange.instance.MessageClose();
				instance.SetMode(TopMenuMode.InfiniteWar);
				break; 

			case TopMenuMode.MenuAttackMonster: // 몬스터사냥
				// NextMenuUI is reset as well, because loading MenuMain runs Start again and Start
				// applies NextMenuUI.
				NextMenuUI = TopMenuMode.MainMenu;
				SetMode(TopMenuMode.MainMenu);
				SceneLoader.LoadScene(StageKind.MenuMain);
				break;

			case TopMenuMode.FriendHome: // 리그매치, 무한의 탑 5문제에서 넘어온
				// Restores the player's own castle: MainMenu bar, own profile, cleared visit info,
				// own characters and guardians. It then reopens the window the visit started from,
				// chosen by FriendHome.FromSceneM.
				NextMenuUI = TopMenuMode.MainMenu;
				SetMode(TopMenuMode.MainMenu);
				SetUserProfile(); // 원본 MainProfile, 내 정보
				MenuMainCastle.instance.CurrentVisitFriendInfo = null;
				MenuMainCastle.instance.InitSceneCharacter();
				MenuMainCastle.instance.LoadDeployedGuardian(); // 수호성신 힘도 원상복귀

				switch (FriendHome.instance.FromSceneM)
				{
					case FriendHome.FromScene.Arena:
						LeagueInfo.instance.Init();
						break;
					case FriendHome.FromScene.InfiniteDungeon:
						InfiniteMatchInfo.instance.Init();
						break;
					case FriendHome.FromScene.RequestGuildUser:
						GuildWindow.instance.InitManagement(); // 원래 창에서 불러와 창닫음
						break;
					default:
						MenuBtnUI.SetButton(MenuMainCastle.UIType.FriendList, false); // 대부분의 창에서 F인것 별관리. 창 호출 추가
						break;
				}
				break;

			case TopMenuMode.RankerHome: // 리그
				// isInitGuildDefenderView marks a ranker view opened from GuildWar. It is reset on
				// the way back, so a later ranker view returns to the league info unless the flag
				// is set again.
				if (!RankerHome.instance.isInitGuildDefenderView)
				{
					SetMode(TopMenuMode.MainMenu);
					SetUserProfile();
					LeagueInfo.instance.Init();
					RankerHome.instance.MessageClose();
				}
				else
				{
					RankerHome.instance.MessageClose();
					RankerHome.instance.isInitGuildDefenderView = false;
					instance.SetMode(TopMenuMode.GuildWar);
				}
				break; 

			case TopMenuMode.MatchMenu: 
				SetMode(TopMenuMode.MainMenu);
				MatchMenu.instance.MessageClose();
				MenuMainCastle.instance.currentUI = MenuMainCastle.UIType.None;
				break;

			case TopMenuMode.NewGuardianBook: // 도감에서 뒤로가기
				NewGuardianBook.instance.MessageClose();
				break;

			case TopMenuMode.HelpInfoGuardian:
			case TopMenuMode.HelpInfoRaid:
			case TopMenuMode.HelpInfoEvolution:
			case TopMenuMode.HelpInfoAwake:
				HelpInfo.instance.MessageClose();
				break;
			
			case TopMenuMode.Crusader:
				if (CrusaderMatchInfo.IsInitInstance)
					CrusaderMatchInfo.instance.MessageClose();

				SetMode(TopMenuMode.MainMenu);
				MatchMenu.instance.ShowMenu(false);
				break;

			case TopMenuMode.AttackMonsterMenu:
				SetMode(TopMenuMode.MainMenu);
				AttackMonsterMenu.instance.MessageClose();
				MenuMainCastle.instance.currentUI = MenuMainCastle.UIType.None;
				break;

			case TopMenuMode.InventoryUI: // 인벤토리에서 뒤로가기
				NewInventoryUI.instance.MessageClose();
				break;

			case TopMenuMode.PartyPlay: // 파티플레이에서 뒤로가기
				PartyPlayRoomUI.instance.UIClose();
				break;

			default: // 메인화면에서 나올떄.
				SetMode(TopMenuMode.MainMenu);
				break;
		}
		// Runs after every branch, but not after the tutorial early return.
		uICamera.enabled = false;
		uICamera.enabled = true;
	}

	/// <summary>
	/// Shared between MoveFriendHome, which sets it, and SetFriendProfile, which reads it; it is
	/// static, so it survives scene loads along with NextMenuUI.
	/// </summary>
	private static Client.FriendInfo friendInfo = null;

	public void MoveFriendHome(Client.FriendInfo friendInfo)
	{
		// The friend must be stored before SetMode, because the FriendHome case reads it at once.
		// NextMenuUI is set afterwards, since SetMode does not touch it, so a scene reload
		// restores FriendHome.
		MenuBtnTopUI.friendInfo = friendInfo;
		FriendHome.instance.friendInfo = friendInfo;
		SetMode(TopMenuMode.FriendHome);
		NextMenuUI = TopMenuMode.FriendHome;
	}

	public TextMesh Get_MenuTitle()
	{
		return menuTitleText;
	}

	public void Set_MenuTitle(string titleText)
	{
		// Passes titleText through GetLoc first, unlike SetMenuTitleText, which shows it as given.
		menuTitleText.text = GetLoc.Get(titleText);
	}

	// The title as given; callers pass text already localized.
	public void SetMenuTitleText(string titleText)
	{
		menuTitleText.text = titleText;
	}

	public void SetPreviousMode()
	{
		// Because SetMode records the current mode as previousMode, calling this twice toggles
		// between two modes: after A then B, it goes to A, then back to B. A feature-gated mode
		// can still be refused.
		SetMode(previousMode);
	}
	
	/// <summary>
	/// 알림 갱신
	/// </summary>
	public void RefreshAllNewAlarm()
	{
		// Only friend alarms feed the badges. With pending friend alarms and the side menu closed,
		// the menu-button badge shows and the friend badge hides; with the menu open, they swap.
		// Without a LeftMenuPanel instance, the menu counts as closed.
		bool isMenuOn = false;
		
		if (LeftMenuPanel.instance)
			isMenuOn = LeftMenuPanel.instance.isMenuOn;

		bool isNewFriend = false;

		isNewFriend = RefreshFriendAlarm(isMenuOn);

		bool isNewAlram = false || isNewFriend;
		
		// 메뉴가 열려 있을 때는 친구에만.
		if (!isMenuOn && isNewAlram != false)
			_MenuNewAlram.gameObject.SetActive(true);
		else
			_MenuNewAlram.gameObject.SetActive(false);
	}
	
	// 친구
	private bool RefreshFriendAlarm(bool isMenuOn)
	{
		// Any entry in GHGlobal.instance.newFriendAlarm counts; an empty list hides both badges.
		bool isNewFriend = GHGlobal.instance.newFriendAlarm.Count > 0;

		if (isMenuOn && isNewFriend != false)
			_FriendNewAlram.gameObject.SetActive(true);
		else
			_FriendNewAlram.gameObject.SetActive(false);
		
		return isNewFriend;
	}

	//경험치 부스터 관련
	IEnumerator RefreshExpItemBtn()
	{
		// Picks the icon from the active item id: two specific ids choose alternate sprites and
		// any other positive id the default one, while zero leaves the sprite unchanged.
		if (GHGlobal.instance.userInfo.isActiveExpItem > 0)
		{
			if(GHGlobal.instance.userInfo.isActiveExpItem == 500076)
				expItemIcon.spriteName = "ExpItem_Icon2";
			else if(GHGlobal.instance.userInfo.isActiveExpItem == 500077)
				expItemIcon.spriteName = "ExpItem_Icon3";
			else
				expItemIcon.spriteName = "ExpItem_Icon";
		}

		System.DateTime dtEnd = GHGlobal.instance.userInfo.isActiveExpItemTime;
		System.TimeSpan span = dtEnd - GHGlobal.GetCurrentRealDateTime();

		// Rechecked once a second, the button shows only while topMenuMode is MainMenu, so it can
		// lag a mode change by up to a second; ExpItemOff in SetMode hides it immediately anyway.
		// If the end time has already passed, the loop is skipped and the booster is cleared at
		// once.
		while (span.Ticks > 0)
		{
			yield return new WaitForSeconds(1f);
			span = dtEnd - GHGlobal.GetCurrentRealDateTime();
			
			if (topMenuMode != TopMenuMode.MainMenu)
			{
				btnExpItem.SetActive(false);
			}
			else
			{
				btnExpItem.SetActive(true);
			}
		}

		//시간이 만료되면 부스터 해제
		EXPItemUseInfo.IsEXPBoostNow = false;
		// Clearing the id makes a later run skip the sprite choice and treats the booster as
		// inactive.
		GHGlobal.instance.userInfo.isActiveExpItem = 0;
		btnExpItem.SetActive(false);

		yield break;
	}

	//경험치 부스터 버튼 클릭
	public void OnBtnExpItem()
	{
		StartCoroutine (RefreshExpItemBtn ());
	}

	private void ExpItemOff()
	{
		btnExpItem.SetActive(false);
	}
}
