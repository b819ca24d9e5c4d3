/*
 * Shows a raid boss's stats, a 3D preview model and a ranked list of past raid joiners in a
 * singleton popup, then starts either raid entry or a guild boss summon. Init and
 * InitGuildRaidOpen each find the scene UI parts, fill in the boss data and start two coroutines:
 * one loads the preview mesh and one polls the entry deadline. The challenge button's target
 * function name picks which handler runs: MessageChallenge leads to BeginEnterBossRaid, and
 * MessageOpenGuildBoss leads to a guild boss call. Server replies come back through callbacks that
 * store results in GHGlobal, close this window and load the boss map. The static itemBoxs list and
 * openUserEid are shared between these instance and static paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SharedBossInfo : GHSingleton<SharedBossInfo, SharedBossInfoAttribute> {
	TextMesh		attack;
	TextMesh		defense;
	TextMesh		healthPoint;
	UISprite		hpGauge;
	Vector3			hpGaugeOriginalSize;
	UILabel			hpLabel;
	TextMesh		recommendLevel;
	Transform		spawnPoint;

	TextMesh		bossname;
	UISprite		rune;
	UILabel			rankLabel;

	GameObject				m_ItemBox;
	/// <summary>
	/// Static, so the rows survive across instances; it is created lazily in SettingPrefabs and
	/// released in OnDestroy.
	/// </summary>
	static BetterList<GameObject>	itemBoxs;
	UIDraggableCamera		uIDraggableCamera;
	UIViewport				uIViewport;
	Transform				cameraInitPosTr;
	Transform				topLeft;
	Transform				bottomRight;
	UIAnchor				m_ItemBoxUIAnchor;
	Transform				itemListParent;
	UIDragCamera			uIDragCamera;

	GameObject				dot;

	Data.CBossRaidInfo		boss;
	/// <summary>
	/// Static because the static entry paths (BeginEnterBossRaid, InsufficientStamina) send it with
	/// the enter request.
	/// </summary>
	static long				openUserEid;

	GlobalData.RaidBossAttribute		raidBossAttackAttribute;
	public bool				isGuildRaid;

	GameObject previewGuardian;

	/// <summary>
	/// Every spawned preview is queued so DeletePreviewGuardian can destroy all of them, not only
	/// the latest one.
	/// </summary>
	Queue<GameObject> previewGuardianQueue = new Queue<GameObject>();

	Transform _viewPosition;

	/// <summary>
	/// Set by the SetRemainTime coroutine and read by MessageChallenge to refuse entry once the
	/// deadline has passed.
	/// </summary>
	bool			isEndRemainTime = false;

	UISlicedSprite	iconSp;
	UILabel			textText1;
	SendMessageParent	btnChallenge;
	GHLocalize		textText;
	GHLocalize		textTitle;
	GHLocalize		textHelper;


	/** 길드전용 소환시 필요한 길드 포인트 */
	int openNeedGuildPoint = 0;
	
	/** 선택된 보스 UID */
	long bossUID;

	/// <summary>
	/// Clears the singleton reference only if it still points at this object, then releases the
	/// shared row list so a later SettingPrefabs call builds a fresh one.
	/// </summary>
	void OnDestroy()
	{
		if (this == m_instance)  instance = null;

		if (itemBoxs != null) {
			itemBoxs.Release();
			itemBoxs = null;
		}
	}
	/// <summary>
	/// Registers MessageClose with the UI closer stack under this object's instance id; OnDisable
	/// removes it with the same id, so each enable is matched by one removal.
	/// </summary>
	void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);

		GHGlobal.UICloser rtnCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		rtnCloser.closeFn = MessageClose;
		rtnCloser.tr = transform;
		GHGlobal.PushUiCloserStack(rtnCloser);
	}

	/// <summary>
	/// Caches the child widgets of this window by hierarchy path. Both init methods call it first,
	/// because everything they write to depends on these references. The gauge's original scale is
	/// saved here, and its x is overwritten later.
	/// </summary>
	void SettingPrefabs()
	{
		if (itemBoxs == null) {
			itemBoxs = new BetterList<GameObject>();
		}
		attack					= transform.FindChild("DetailInfo/Attack")					.GetComponent<TextMesh>();
		defense					= transform.FindChild("DetailInfo/Defense")					.GetComponent<TextMesh>();
		healthPoint				= transform.FindChild("DetailInfo/HealthPoint")				.GetComponent<TextMesh>();
		hpGauge					= transform.FindChild("DefaultInfo/HpGroup/HpGauge/HpGauge")	.GetComponent<UISprite>();
		hpGaugeOriginalSize		= hpGauge.transform.localScale;
		hpLabel					= transform.FindChild("DefaultInfo/HpGroup/HpGauge/HpLabel")	.GetComponent<UILabel>();
		recommendLevel			= transform.FindChild("DetailInfo/RecommendLevel")			.GetComponent<TextMesh>();
		spawnPoint				= transform.FindChild("DefaultInfo/SpawnPoint");

		bossname				= transform.FindChild("DefaultInfo/HpGroup/BossName")			.GetComponent<TextMesh>();
		rune					= transform.FindChild("DefaultInfo/HpGroup/HpGauge/Rune")		.GetComponent<UISprite>();
		rankLabel				= transform.FindChild("DefaultInfo/HpGroup/HpGauge/RankLabel")	.GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Sets the window up for joining a raid. It wires the joiner list area to the shared draggable
	/// camera, fills the boss data, asks the server for the joiner list and starts the preview and
	/// deadline coroutines. It must run after the object is active, because StartCoroutine needs an
	/// active GameObject.
	/// </summary>
	public void Init(Data.CBossRaidInfo _boss, int bossHp, int _openUserEid, ShareBossItem shareBossItem, bool _isGuildRaid = false)
	{
		isGuildRaid = _isGuildRaid;

		boss		= _boss;
		openUserEid	= _openUserEid;
		SettingPrefabs();

		Transform menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		Transform menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;


		itemListParent			= menuMainItemListUI2.FindChild("AnchorCenter/Panel/SharedBossInfoList");
		m_ItemBox				= menuMainItemListUI2.FindChild("AnchorCenter/Panel/SharedBossInfoItem").gameObject;
		uIDraggableCamera		= menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor		= menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		uIViewport				= menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();
		topLeft					= menuContentsUI2.FindChild("Camera/SharedBossInfoArea/TopLeft");
		bottomRight				= menuContentsUI2.FindChild("Camera/SharedBossInfoArea/BottomRight").transform;
		cameraInitPosTr			= menuContentsUI2.FindChild("Camera/SharedBossInfoArea/CameraInitPos").transform;
		uIDragCamera			= transform.FindChild("DetailInfo/BackGround").GetComponent<UIDragCamera>();
		uIDragCamera.draggableCamera = uIDraggableCamera;

		dot						= itemListParent.FindChild("Dot").gameObject;

		uIViewport.topLeft		= topLeft;
		uIViewport.bottomRight	= bottomRight;
		uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		// The list camera's scale is set to (0, 1), which allows vertical dragging only.
		uIDraggableCamera.Press(true);
		uIDraggableCamera.scale = new Vector2(0, 1);


		// SetUI must run before the button, icon and text fields below are used, because it is the
		// method that finds them.
		SetUI();
		btnChallenge.functionName = "MessageChallenge";

		if (!_isGuildRaid) {
			iconSp.spriteName = "iconBossRaidKeyOn";
		}
		else {
			iconSp.spriteName = "iconSword";
		}
		
		textText.key			= GetLoc.Get("대전");
		textText1.text			= "1";
		
		textTitle.key			= "_ShareBossChallenge";
		textHelper.key			= "SharedBossInfo_Text1";

		
		// The reply arrives later in OnReceiveRaidJoinerList, which builds the ranked rows.
		ServerMessage.instance.RequestRaidJoinerList(_boss.m_UID, openUserEid, OnReceiveRaidJoinerList, _isGuildRaid);


		StagePropertie.RegisteUnload(this);


		// Indexing the map throws if the boss ID has no entry, so the attribute table must hold
		// every boss the server sends.
		raidBossAttackAttribute = GlobalData.instance.raidBossAttributeMap[_boss.m_BossID];
		
		string		atbuteName		= string.Empty;

		
		// Maps the element type to a rune sprite name. A type not listed here leaves the name
		// empty.
		switch (raidBossAttackAttribute.AttributeType)
		{
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_NO_2:
			atbuteName = "dot"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_FIRE:
			atbuteName = "attributeFire"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_WATER:
			atbuteName = "attributeWater"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_NATURE:
			atbuteName = "attributeNature"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_LIGHT:
			atbuteName = "attributeLight"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_DARK:
			atbuteName = "attributeDarkness"; break;
		default:
			break;
		}
		
				
		attack.text				= string.Format("{0:n0}", _boss.m_BossAtk);
		defense.text			= string.Format("{0:n0}", _boss.m_BossDef);
		healthPoint.text		= string.Format("{0:n0}", _boss.m_BossHP);
		recommendLevel.text		= string.Format("{0}Lv", _boss.m_RecommendLev);

		bossname.text			= GetLoc.Get(raidBossAttackAttribute.Name);
		rune.spriteName			= atbuteName;

		// Star grade 0 to 4 becomes rank E to A. Any other value leaves the label text as it was.
		switch (raidBossAttackAttribute.StarGrade)
		{
		case 0:
			rankLabel.text = "E";
			break;
		case 1:
			rankLabel.text = "D";
			break;
		case 2:
			rankLabel.text = "C";
			break;
		case 3:
			rankLabel.text = "B";
			break;
		case 4:
			rankLabel.text = "A";
			break;
		default:
			break;
		}
		
		
		
		// Current HP is capped at the maximum, so the gauge never grows past full. Example: bossHp
		// 1500 with m_BossHP 1000 shows "1,000 / 1,000".
		int hp = bossHp;
		
		if (hp > _boss.m_BossHP) {
			hp = _boss.m_BossHP;
		}
		
		hpLabel.text = string.Format("{0:n0} / {1:n0}", hp, _boss.m_BossHP);
		// The gauge's full width is fixed at 255 units, and the x scale is the HP ratio times
		// that. Example: 500 of 1000 HP gives 0.5 × 255 = 127.5.
		hpGaugeOriginalSize.x = 255;
		hpGauge.transform.localScale = new Vector3(hp / (float)_boss.m_BossHP * hpGaugeOriginalSize.x, hpGaugeOriginalSize.y, hpGaugeOriginalSize.z);
		
		StartCoroutine(LoadPreviewBossMeshCo(raidBossAttackAttribute));		// 가디언 프리뷰창
		StartCoroutine(SetRemainTime(shareBossItem));
	}
	

	/// <summary>
	/// It waits one frame, then waits for the boss prefab's bundle to be ready. Only after that
	/// does it remove older previews and spawn the new one under spawnPoint.
	/// </summary>
	IEnumerator LoadPreviewBossMeshCo(GlobalData.RaidBossAttribute selectedRaidBoss)
	{
		yield return null;
		// This yield blocks until the bundle load coroutine finishes, so LoadResource below can
		// find the prefab.
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(selectedRaidBoss.PrefabName));
	
		DeletePreviewGuardian();
	
		previewGuardian = (GameObject) MonsterList.LoadResource(selectedRaidBoss.PrefabName, Vector3.zero);
		previewGuardianQueue.Enqueue(previewGuardian);
		SkinnedMeshRenderer smr = previewGuardian.GetComponentInChildren<SkinnedMeshRenderer>();
		GHGlobal.LoadBigTexture(smr);
		SpawnGuardianMesh(previewGuardian, spawnPoint);
	}

	/// <summary>
	/// 프리뷰 창의 몬스터 배치
	/// Set localposition , localscale , localrotation , gameObjectlayer
	/// </summary>
	void SpawnGuardianMesh(GameObject previewGuardian , Transform parent) {
		previewGuardian.GetComponent<Collider>().enabled = false;
		Destroy(previewGuardian.GetComponent<MonsterFSM>());
		Destroy(previewGuardian.GetComponent<AudioSource>());
		Destroy(previewGuardian.GetComponent<NavMeshAgent>());
		Destroy(previewGuardian.GetComponent<Rigidbody>());
		// Unity's Destroy is deferred until the end of the frame, so the MonsterFSM is still
		// readable here for viewScale and viewAngle.
		MonsterFSM mf = previewGuardian.GetComponent<MonsterFSM>();
		Vector3 originaleScale = previewGuardian.transform.localScale;
		previewGuardian.transform.parent = parent;
		RotateByDrag		rotateMeshByDrag = previewGuardian.AddComponent<RotateByDrag>();
		rotateMeshByDrag.uiCamera = TG.FindParent("Camera", previewGuardian.transform).GetComponent<Camera>();

		// The preview is enlarged by 20 times the monster's viewScale. Example: a local scale of 1
		// with viewScale 1.5 becomes 30.
		float		scaleValue = 20;

		previewGuardian.transform.localScale = originaleScale * scaleValue * mf.viewScale;
		if (previewGuardian.transform.FindChild("viewPosition") != null) {
			_viewPosition = previewGuardian.transform.FindChild("viewPosition").transform;
		} else {
			previewGuardian.transform.localPosition = Vector3.zero;
		}

		// When a viewPosition child exists, its local position becomes the model's local position
		// under spawnPoint. Otherwise the model sits at the slot's origin.
		if (_viewPosition != null)
		{
			Transform[] allChildren = mf.GetComponentsInChildren<Transform>();
			foreach (Transform child in allChildren)
			{
				if (child.name == "viewPosition")
				{
					previewGuardian.transform.localPosition = child.localPosition;
					break;
				}
			}
		}
		else
		{
			previewGuardian.transform.localPosition = Vector3.zero;
		}

		// The model is turned 180 degrees around Y, plus the monster's own viewAngle.
		previewGuardian.transform.localRotation = Quaternion.Euler(0 , 180 + mf.viewAngle , 0);
		// The whole hierarchy takes this window's layer, so it is drawn in the same layer as the
		// popup.
		NGUITools.SetLayer(previewGuardian, gameObject.layer);
		Animation anim	= previewGuardian.GetComponentInChildren<Animation>();

		// A defense idle clip is preferred when the model has one, and the plain idle is played
		// otherwise.
		if (anim.GetComponent<Animation>().GetClip(AniKind.monster_defenseIdle) != null)
		{
			anim.Play(AniKind.monster_defenseIdle);			// 방어형 휴식
		} else {
			anim.Play(AniKind.idle);							// NPC를 제외한 대기 모션
		}		
	}

	/// <summary>
	/// Destroys every queued preview, skipping entries already destroyed. It then unloads the
	/// bundles and unused assets to free the memory of the previous model.
	/// </summary>
	void DeletePreviewGuardian() {
		while(previewGuardianQueue.Count > 0) {
			GameObject gameobject = previewGuardianQueue.Dequeue();
			if(gameobject != null) {
				Destroy(gameobject);
			}
		}
		BundleManager.UnLoadBundles();
		Resources.UnloadUnusedAssets();
	}


	/// <summary>
	/// Checks once per second whether the list item reports a remaining time of "0". The loop ends
	/// when the item is destroyed, because Unity objects test false after destruction. Once set,
	/// the flag stays true while the loop runs.
	/// </summary>
	IEnumerator SetRemainTime(ShareBossItem shareBossItem)
	{
		isEndRemainTime = false;
		
		while (shareBossItem) {
			if (shareBossItem.GetRemainTime() == "0") {
				isEndRemainTime = true;
			}
			
			yield return new WaitForSeconds(1.0f);
		}
	}		
	
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	/// <summary>
	/// Destroys the joiner rows, hides the window and frees the preview model. The closer stack and
	/// the enter reply handlers both call it.
	/// </summary>
	void MessageClose()
	{
		DestroyItemBox();

		if (dot)					dot.SetActive(false);
		if (gameObject)				gameObject.SetActive(false);
		
		DeletePreviewGuardian();	// 창 닫을 때 메쉬 삭제

	}
	
	/// <summary>
	/// Entry is refused when the deadline has passed, or when the selected deck has no guardian
	/// with a nonzero eid. Only after both checks is the boss stored globally for the static entry
	/// path.
	/// </summary>
	void MessageChallenge()
	{
		if (isEndRemainTime == true) {
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입장시간초과_타이틀"), GetLoc.Get("입장시간초과_내용"), Modalable.ModalType.Modeless);
			return;
		}

		RaidGuardianInfo raidGuardianInfo = GHGlobal.RaidGuardian;
		RadeGuardianDeck deckInfo = raidGuardianInfo.deck[raidGuardianInfo.CurrentSelectIndex];

		bool beDeployed = false;
		foreach (var item in deckInfo.guardians) {
			if (item.eid != 0) {
				beDeployed = true;
				break;
			}
		}

		if (beDeployed == false) {
			ConfirmUI.ShowOnlyConfirm(null
				, GetLoc.Get("_배치된가디언없음타이틀")
				, GetLoc.Get("_가디언을배치해주세요")
				, Modalable.ModalType.Modal);
			return;
		}


		GHGlobal.instance.raidBoss = boss;
		BeginEnterBossRaid();
	}
	
	void MessageBossInfo()
	{
		Debug.Log("MessageBossInfo");
		GHSingleton<RaidBossSkillNStory, RaidBossSkillNStoryAttribute>.instance.Init(raidBossAttackAttribute);
	}

	/// <summary>
	/// Static so the stamina confirm callback can run it again without this instance. The raid type
	/// is read from the singleton's isGuildRaid flag.
	/// </summary>
	public static void BeginEnterBossRaid()
	{
		if (GHGlobal.instance == null) {
			return;
		}
		if (GHGlobal.instance.userInfo == null) {
			return;
		}


		if (GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.isGuildRaid == false) {
			// With zero or less stamina, the player is asked whether to spend crystals instead.
			// The answer goes to InsufficientStamina.
			if (GHGlobal.instance.userInfo.nBRStamina <= 0) {
				if (GHGlobal.ShowDebugLog) {
					Debug.Log("GHGlobal.instance.userInfo.nBRStamina <= 0");
				}
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(InsufficientStamina, GetLoc.Get("안내"), GetLoc.Get("레이드열쇠부족_크리스탈로입장질의"), Modalable.ModalType.Modal);
			}
			else {
				
				bool isUseItem = false;
				ServerMessage.instance.SendEnterBossRaid(isUseItem, GHGlobal.instance.raidBoss.m_UID, openUserEid, OnReceiveEnterBossRaid);
			
			}
		} else {
			// 길드 보스 레이드일 경우

			// SMESSAGE_REQUEST_BOSS_RAID_JOIN
			Server.MsgStruct.SMESSAGE_REQUEST_BOSS_RAID_JOIN	sendMSG = new Server.MsgStruct.SMESSAGE_REQUEST_BOSS_RAID_JOIN();
			// For a guild raid, the open user field carries the guild eid and no crystals are
			// spent. The reply is handled inline here rather than by OnReceiveEnterBossRaid, and
			// unlike that handler it does not touch stamina or crystals.
			sendMSG.sBossRaidType			= 1;		// 0 : 일반,	1 : 길드
			sendMSG.eidBossRaid				= GHGlobal.instance.raidBoss.m_UID;
			sendMSG.eidOpenUser				= GuildManager.instance.UserGuildInfo.eidGuild;
			sendMSG.nEnterUseCrystal		= 0;	// 길드 보스 레이드는 입장시 크리스탈 사용 안함
			
			if (GHGlobal.ShowDebugLog) {
				Debug.Log(string.Format("SMESSAGE_REQUEST_BOSS_RAID_JOIN send"));
			}
			
			ServerMessage.instance.SendToServer(sendMSG
				, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_JOIN
				, rb =>
			{
				GHGlobal.instance.raidBossEnterResult = new Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_JOIN(rb);
				Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_JOIN		rMsg = new Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_JOIN(rb);
				// The boss is looked up in the global list by the UID echoed in the reply to find
				// its map name.
				Data.CBossRaidInfo info = GHGlobal.BossRaidList.Find(x => x.m_UID == rMsg.eidBossRaid);
				var raidBossAttribute = GlobalData.instance.raidBossAttributeMap[info.m_BossID];
				
				GHGlobal.remainedRaidBossHp = rMsg.nNowBossHP;
				
				
				
				
				// Open raid windows are closed before the scene load, so none of them stays
				// registered or visible.
				if (GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.IsInitInstance)	GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.MessageClose();
				
				// 결과 지워진 상태에서 들어오는 레이드를 위해 싱글턴 조건에 추가
				if (BossRaidResult.instance) BossRaidResult.instance.CloseUI();
				if (BossRaidAppear.instance) BossRaidAppear.instance.MessageClose();
				
				
				SceneLoader.LoadScene(raidBossAttribute.MapName);
				// 스테이지정보 => SceneLoad.cs, 몬스터 타입 BOSS 지정 => MonsterList.cs

				
				if (GHGlobal.ShowDebugLog) {
					Debug.Log(string.Format("보스eid = {0}, 길드 eid = {1}", rMsg.eidBossRaid, rMsg.eidOpenUser));
				}
				
				if (GHGlobal.ShowDebugLog) {
					Debug.Log(string.Format("SMESSAGE_REQUEST_BOSS_RAID_JOIN SUCCESS recv"));
				}
			});
		}
	} 
		
	/// <summary>
	/// Runs when the player answers the stamina prompt. Yes sends the enter request with crystal
	/// use if the player has any crystals, and opens the crystal shortage prompt otherwise. Any
	/// other answer does nothing.
	/// </summary>
	static void InsufficientStamina(ConfirmUI.QueryType query)
	{
		switch (query)
		{
			case ConfirmUI.QueryType.Yes:
				
				if (GHGlobal.instance == null)	{ Debug.Log("Global instance null");	return; }
				if (ServerMessage.instance == null) { Debug.Log("ServerM instance null");	return; }
				
				bool isUseItem;
				if (GHGlobal.instance.UserCrystal > 0) {
					isUseItem = true;
					ServerMessage.instance.SendEnterBossRaid(isUseItem, GHGlobal.instance.raidBoss.m_UID, openUserEid, OnReceiveEnterBossRaid);
				}
				else {
					ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(CashBuyWindow.InsufficientCrystalkFn, GetLoc.Get("크리스탈 부족"), GetLoc.Get("크리스탈부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// eid, 닉네임, 보스 hp, 참가 횟수
	/// </summary>
	/// <param name="receiveByte"></param>
	void OnReceiveRaidJoinerList(byte[] receiveByte)
	{
		Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_JOINER_LIST	rMsg = new Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_JOINER_LIST(receiveByte);
		int								boxCount		= 0;
		bool							isDragable		= !(rMsg.listJoiner.Count <= 9);

		dot.SetActive(true);
		
		rMsg.listJoiner.Sort((x, y) => y.nDamagedBossHP.CompareTo(x.nDamagedBossHP));
		
		foreach(var item in rMsg.listJoiner) {
			Debug.Log(string.Format("item.strNickName={0}, item.nDamagedBossHP={1}, HpMax = {2}, item.nJoinCount={3}", item.strNickName, item.nDamagedBossHP,
				GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.raidBossAttackAttribute.HpMax, item.nJoinCount));

			CreateBox(boxCount, item.strNickName, item.nDamagedBossHP, item.nJoinCount, isDragable);
			++boxCount;
		}
		
		// Resets the list camera to its start position so the top rows are in view after the rows
		// are built.
		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
	}
	
	
	/// <summary>
	/// Instantiates a copy of the row template, 30 units below the previous row, and keeps it in
	/// itemBoxs for later cleanup. Example: boxCount 3 is placed at y = -90 and named with the
	/// suffix 4.
	/// </summary>
	void CreateBox(int boxCount, string nickName, int damage, int joinCount, bool isDragable)
	{
		GameObject		current		= (GameObject)TG.Instantiate(m_ItemBox);
		itemBoxs.Add(current);
		current.name = m_ItemBox.name + (boxCount + 1).ToString();

		current.transform.parent		= itemListParent;
		current.transform.localPosition = new Vector3(0, -30 * boxCount, 0);
		current.transform.localScale	= Vector3.one;
		
		SharedBossInfoItem sharedBossInfoItem	= current.GetComponent<SharedBossInfoItem>();
		// The damage is shown against the boss's max HP, and the attribute table's HpMax is used
		// only when no boss is set.
		float damage_RaidBossAttribute = (boss == null ? GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.raidBossAttackAttribute.HpMax : boss.m_BossHP);
		sharedBossInfoItem.Init(boxCount, nickName, damage, damage_RaidBossAttribute, joinCount, isDragable);
		current.SetActive(true);
	}


/// <summary>
/// Handles the server's reply to a normal raid entry. It stores the join result, subtracts any
/// crystals the server reports as spent, copies the new stamina and refresh time, records the
/// boss's current HP, closes the raid windows and loads the boss map.
/// </summary>
public static void OnReceiveEnterBossRaid(byte[] receiveByte)
{
	GHGlobal.instance.raidBossEnterResult = new Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_JOIN(receiveByte);
	
	Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_JOIN enterResult = GHGlobal.instance.raidBossEnterResult;
	
	if (enterResult.nEnterUsedCrystalAmount > 0) {
		GHGlobal.instance.UserCrystal -= enterResult.nEnterUsedCrystalAmount;
	}

	GHGlobal.instance.userInfo.nBRStamina = enterResult.nUpdateStamina;
	GHGlobal.instance.userInfo.SetBRLastRefreshStaminaTime(TG.GetDateTimeFromSystemTime(enterResult.timeRefresh));
	
	Data.CBossRaidInfo info = GHGlobal.BossRaidList.Find(x => x.m_UID == enterResult.eidBossRaid);
	var raidBossAttribute = GlobalData.instance.raidBossAttributeMap[info.m_BossID];

	GHGlobal.remainedRaidBossHp = enterResult.nNowBossHP;

	
	if (GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.IsInitInstance)	GHSingleton<SharedBossInfo, SharedBossInfoAttribute>.instance.MessageClose();

	// 결과 지워진 상태에서 들어오는 레이드를 위해 싱글턴 조건에 추가
	if (BossRaidResult.instance) BossRaidResult.instance.CloseUI();
	if (BossRaidAppear.instance) BossRaidAppear.instance.MessageClose();


	SceneLoader.LoadScene(raidBossAttribute.MapName);
	// 스테이지정보 => SceneLoad.cs, 몬스터 타입 BOSS 지정 => MonsterList.cs
}


	/// <summary>
	/// Destroys each created row, skipping ones Unity has already destroyed, then empties the list
	/// so the next joiner reply starts from zero.
	/// </summary>
	void DestroyItemBox()
	{
		if (itemBoxs == null) {
			return;
		}
		foreach (GameObject _itemBox in itemBoxs) {
			if (_itemBox == null) {
				continue;
			}
			
			Destroy(_itemBox);
		}
		itemBoxs.Clear();
	}

	/// <summary>
	/// Finds the challenge button parts and the title and helper labels. Both init methods need it
	/// before they set the button's function name and texts.
	/// </summary>
	void SetUI()
	{
		iconSp					= transform.FindChild("BtnChallenge/Icon")				.GetComponent<UISlicedSprite>();
		textText				= transform.FindChild("BtnChallenge/Text")				.GetComponent<GHLocalize>();
		textText1				= transform.FindChild("BtnChallenge/Text1")				.GetComponent<UILabel>();
		btnChallenge			= transform.FindChild("BtnChallenge")					.GetComponent<SendMessageParent>();
		textTitle				= transform.FindChild("Title")							.GetComponent<GHLocalize>();
		textHelper				= transform.FindChild("HelperlInfo/_Helper")			.GetComponent<GHLocalize>();
	}
	
	
	
	
	// 길드포인트 소모하여 길드전 오픈하는 내용
	public void InitGuildRaidOpen(Data.CBossRaidInfo _boss, int bossHp, int _openUserEid, ShareBossItem shareBossItem, bool _isGuildRaid, int _openNeedGuildPoint)
	{
		isGuildRaid = _isGuildRaid;
		
		boss		= _boss;
		openUserEid	= _openUserEid;
		
		openNeedGuildPoint	= _openNeedGuildPoint;
		bossUID				= _boss.m_UID;
		
		
		SettingPrefabs();
		
		Transform menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		Transform menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
		
		
		itemListParent			= menuMainItemListUI2.FindChild("AnchorCenter/Panel/SharedBossInfoList");
		m_ItemBox				= menuMainItemListUI2.FindChild("AnchorCenter/Panel/SharedBossInfoItem").gameObject;
		uIDraggableCamera		= menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor		= menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		uIViewport				= menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();
		topLeft					= menuContentsUI2.FindChild("Camera/SharedBossInfoArea/TopLeft");
		bottomRight				= menuContentsUI2.FindChild("Camera/SharedBossInfoArea/BottomRight").transform;
		cameraInitPosTr			= menuContentsUI2.FindChild("Camera/SharedBossInfoArea/CameraInitPos").transform;
		uIDragCamera			= transform.FindChild("DetailInfo/BackGround").GetComponent<UIDragCamera>();
		uIDragCamera.draggableCamera = uIDraggableCamera;
		
		dot						= itemListParent.FindChild("Dot").gameObject;
		
		uIViewport.topLeft		= topLeft;
		uIViewport.bottomRight	= bottomRight;
		uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		uIDraggableCamera.Press(true);
		uIDraggableCamera.scale = new Vector2(0, 1);
		
		
		SetUI();
		
		// The button is routed to MessageOpenGuildBoss, so the summon confirm replaces the entry
		// flow.
		btnChallenge.functionName = "MessageOpenGuildBoss";
		
		iconSp.spriteName = "iconGuildpoint";
		
		
		textText.key			= GetLoc.Get("소환");
		textText1.text			= _openNeedGuildPoint.ToString();
		
		textTitle.key			= isGuildRaid == false ? "_ShareBossChallenge" : "길드 보스 레이드 소환";
		textHelper.key			= "_길드_레이드";
		
		
		StagePropertie.RegisteUnload(this);
		
		
		raidBossAttackAttribute = GlobalData.instance.raidBossAttributeMap[_boss.m_BossID];
		
		string		atbuteName		= string.Empty;
		
		
		switch (raidBossAttackAttribute.AttributeType)
		{
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_NO_2:
			atbuteName = "dot"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_FIRE:
			atbuteName = "attributeFire"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_WATER:
			atbuteName = "attributeWater"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_NATURE:
			atbuteName = "attributeNature"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_LIGHT:
			atbuteName = "attributeLight"; break;
		case (int)Server.MsgStruct.ATTRIBUTE_TYPE.ATTRIBUTE_DARK:
			atbuteName = "attributeDarkness"; break;
		default:
			break;
		}
		
		
		attack.text				= string.Format("{0:n0}", _boss.m_BossAtk);
		defense.text			= string.Format("{0:n0}", _boss.m_BossDef);
		healthPoint.text		= string.Format("{0:n0}", _boss.m_BossHP);
		recommendLevel.text		= string.Format("{0}Lv", _boss.m_RecommendLev);
		
		bossname.text			= GetLoc.Get(raidBossAttackAttribute.Name);
		rune.spriteName			= atbuteName;
		
		switch (raidBossAttackAttribute.StarGrade)
		{
		case 0:
			rankLabel.text = "E";
			break;
		case 1:
			rankLabel.text = "D";
			break;
		case 2:
			rankLabel.text = "C";
			break;
		case 3:
			rankLabel.text = "B";
			break;
		case 4:
			rankLabel.text = "A";
			break;
		default:
			break;
		}
		
		
		
		int hp = bossHp;
		
		if (hp > _boss.m_BossHP) {
			hp = _boss.m_BossHP;
		}
		
		hpLabel.text = string.Format("{0:n0} / {1:n0}", hp, _boss.m_BossHP);
		hpGaugeOriginalSize.x = 255;
		hpGauge.transform.localScale = new Vector3(hp / (float)_boss.m_BossHP * hpGaugeOriginalSize.x, hpGaugeOriginalSize.y, hpGaugeOriginalSize.z);
		
		StartCoroutine(LoadPreviewBossMeshCo(raidBossAttackAttribute));		// 가디언 프리뷰창
		StartCoroutine(SetRemainTime(shareBossItem));
	}
	
	
	
	
	/// <summary>
	/// Shows a modal confirm with the guild point cost formatted into the text, and sends the
	/// answer to MessageOpenGuildBossCB.
	/// </summary>
	void MessageOpenGuildBoss()
	{
		// 길드 포인트 소모하여 길드 보스 레이드 오픈하는 코드
		string		title	= GetLoc.Get("길드 보스 레이드 소환");
		string		desc	= string.Format(GetLoc.Get("_길드레이드소환"), openNeedGuildPoint);
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(MessageOpenGuildBossCB, title, desc, Modalable.ModalType.Modal);
	}
	
	/// <summary>
	/// On Yes, it asks the server to summon the stored boss for the player's guild. On success it
	/// refreshes the raid list if it exists and deducts the cost from the cached guild points. The
	/// window is hidden whatever the result is.
	/// </summary>
	void MessageOpenGuildBossCB(ConfirmUI.QueryType type)
	{
		switch (type)
		{
		case ConfirmUI.QueryType.Yes :
			
			Server.MsgStruct.SMESSAGE_REQUEST_GUILD_BOSS_CALL 	sendMSG = new Server.MsgStruct.SMESSAGE_REQUEST_GUILD_BOSS_CALL();
			sendMSG.eidBossRaid		= bossUID;
			sendMSG.eidGuild		= GuildManager.instance.UserGuildInfo.eidGuild;
			
			ServerMessage.instance.SendToServer(sendMSG
				, Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_BOSS_CALL
				, rb =>
			{
				Server.MsgStruct.SMESSAGE_RESULT_GUILD_BOSS_CALL	receiveMSG = new Server.MsgStruct.SMESSAGE_RESULT_GUILD_BOSS_CALL(rb);
				
				if (receiveMSG.nResult == (byte)Server.MsgStruct.RESULT_CALL_GUILD_BOSS.RESULT_CALL_GUILD_BOSS_SUCCESS) {
					
					if (GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.IsInitInstance) GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.instance.Init(MenuBtnTopUI.topMenuMode);
					
					// The local guild point total is reduced by the same cost shown in the
					// confirm, without waiting for the server to send a new total.
					GuildManager.instance.MyGuildInfo.nGuildPoint	-= openNeedGuildPoint;
					GHSingleton<BossRaidInfo, BossRaidInfoAttribute>.instance.RefreshGuildPoint();
				}
				else {
					if (GHGlobal.ShowDebugLog) {
						Debug.Log(string.Format("SMESSAGE_RESULT_GUILD_BOSS_CALL FAIL recv {0} ", receiveMSG.nResult));
					}
				}
				
				gameObject.SetActive(false);
			});
			break;
		case ConfirmUI.QueryType.No :
			break;
		}
	}

}
