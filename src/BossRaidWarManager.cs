/*
 * Runs a boss raid scene from loading to the result screen. Start waits for the global singletons,
 * builds eight guardian slots from the selected deck, loads and places the boss, and queues the
 * enemy guardian waves; after the camera walk ends it starts the fight timer. The eight slots form
 * two teams of four (indexes 0-3 and 4-7), and swapedMonster tells which team is on the field.
 * SwapUserGuardian saves the fielded team's state into its slots before flipping that flag, and
 * the MonsterFSM removal callback swaps automatically when the fielded team is wiped. The raid
 * ends either when FightTimeCal runs out or through ShowBossRaidResultUI, and both paths finish in
 * PopupResultWindow.
 */
using UnityEngine;
using System.Collections;

using CodeStage.AntiCheat.ObscuredTypes;

using System.Collections.Generic;
using System;

public class BossRaidWarManager : MonoBehaviour {
	public enum RaidGuardianStateType
	{
		NotUse,
		ReadyToLoad,
		BeginLoad,
		AliveHide,		
		ReLoad,
		Die
	}

	/// <summary>
	/// Per-slot snapshot of a player guardian, kept while its team is off the field: where it
	/// stood, its hit points, its cooldown start and which awakenings it had used.
	/// </summary>
	[System.Serializable]
	public class RaidMonsterTempInfo
	{
		public float startCoolTime;
		public Vector3 position;
		public float hitPoint;
		RaidGuardianStateType m_state;
		public RaidGuardianStateType state
		{
			get
			{
				return m_state;
			}
			set
			{
				m_state = value;
			}
		}
		/// <summary>
		/// SwapUserGuardian assigns the monster's own dictionary here, so afterwards the slot
		/// shares that map instead of holding a copy.
		/// </summary>
		public Dictionary<GlobalData.AwakeningName, bool> awakeningUsedMap = new Dictionary<GlobalData.AwakeningName, bool>();

		public RaidMonsterTempInfo( RaidGuardianStateType _state )
		{
			state = _state;
		}
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. BossRaidSpawnPoint reads the boss position through
	/// it.
	/// </summary>
	public static BossRaidWarManager instance = null;

	public bool swapedMonster = false;
	GlobalData globalData;

	Coroutine raidCameraWalkAnimationCoroutine = null;
	public AnimationClip cameraBossAppearClip;

    int sumSpawned = 0;
	public bool isSpawnComplete = false;	
	/// <summary>
	/// Enemy guardians whose spawn effect is playing but which are not loaded yet. It is added to
	/// the live monster count so that pending spawns also respect the monster cap.
	/// </summary>
	public static int waitSpawnCount = 0;
	
	RaidBossFSM boss;

	int fightTime;

	bool isGameOver = false;

	/// <summary>
	/// Seconds the swap stays locked at the start of the raid; coolTimeSwap is the lock applied
	/// after each swap.
	/// </summary>
	float coolTimeSwapStart = 20;
	float coolTimeSwap = 30;

	UISprite iconSpriteSwapBtn;

	public List<RaidMonsterTempInfo> userGuardianInfo;
	/// <summary>
	/// Maps a guardian ID to its slot in userGuardianInfo. RemoveUserGuardian ignores any guardian
	/// whose ID is not in it.
	/// </summary>
	public Dictionary< int, int > guardianIndexMap = new Dictionary< int, int >( 8 );

	/// <summary>
	/// Cleared while a swap cooldown runs, and SwapUserGuardian refuses to swap until it is set
	/// again.
	/// </summary>
	bool useableSwap = true;

	public GHSoundType raidClearSound = null;

	/// <summary>
	/// The callbacks are on MonsterFSM's type, so OnDestroy must unregister them; otherwise they
	/// would keep calling into a destroyed manager.
	/// </summary>
	void Awake() {
		instance = this;	
		MonsterFSM.removeUserGuardianCallBack += RemoveUserGuardian;
		MonsterFSM.addUserGuardianCallBack += AddUserGuardian;
	}
	
	void OnDestroy() {
		instance = null;

		//레이드가 깨질수도 있으니 초기화 합니다.
		MonsterFSM.sg_MonsterStance = MonsterFSM.MonsterStanceType.FreeFight;
		MonsterFSM.removeUserGuardianCallBack -= RemoveUserGuardian;
		MonsterFSM.addUserGuardianCallBack -= AddUserGuardian;
	}

	/// <summary>
	/// Each of these loops polls once per frame until the singletons and login data used below are
	/// available.
	/// </summary>
	IEnumerator Start()
	{
		while( GHGlobal.instance == null ) yield return null;
		while( GHGlobal.instance.initLoginData == false ) yield return null;
		while( FightTime.instance == null ) yield return null;
		while( GlobalData.instance == null ) yield return null;

		StartCoroutine( RaidBossAnimationPlayer.Init() );
		
		// 레이드 참가 길드원 정보
		userGuardianInfo = new List<RaidMonsterTempInfo>( 8 );
		RadeGuardianDeck deck = GHGlobal.RaidGuardian.deck[ GHGlobal.RaidGuardian.CurrentSelectIndex ];
		// Pads the deck to eight entries so that the slot loop below can index 0-7 safely.
		if( deck.guardians.Count < 8 ) {
			Debug.LogWarning( string.Format( "radeGuardianDeck.guardians.Count < 8 :: {0}", deck.guardians.Count ) );
			while( deck.guardians.Count < 8 ) deck.guardians.Add( new RadeGuardianInfo() );
		}
		// A slot whose eid is 0 starts as NotUse; any other slot starts as ReadyToLoad.
		for( int i = 0 ; i < 8 ; i++ ) {
			userGuardianInfo.Add( new RaidMonsterTempInfo( ( deck.guardians[ i ].eid == 0 ? RaidGuardianStateType.NotUse : RaidGuardianStateType.ReadyToLoad ) ) );
		}

		globalData = GlobalData.instance;
		GlobalData.RaidBossAttribute raidBossAttribute = GlobalData.instance.raidBossAttributeMap[ GHGlobal.instance.raidBoss.m_BossID ];
		
		string prefabName = raidBossAttribute.PrefabName;

		if( prefabName.Contains( "Robot" ) ) {
			GHCameraMove.instance.MinimumZoomDistance = 32f;
		}

		if (BundleManager.IsVersionAssetBundle(prefabName) == false) {
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
		}
		
		GameObject monster = (GameObject)MonsterList.LoadResource( prefabName, Vector3.zero );
		boss = monster.GetComponent< RaidBossFSM >();
		boss.isBoss = true;
		boss.raidBossAttribute = raidBossAttribute;

		boss.GuardianLevel = GHGlobal.instance.raidBoss.m_BossLev;
		
		// The boss marker is read with the random offset, so the boss lands somewhere inside that
		// marker's distance square.
		Vector3 pos = BossRaidSpawnPoint.GetPosition( BossRaidSpawnPoint.SpawnType.Boss, true );
		
		boss.transform.position = pos;
		
		List<Data.CBossRaidMonsterInfo> enemyGuardians = GHGlobal.instance.raidBoss.MonsterInfos;
		// One waiting coroutine runs per enemy guardian entry. Each waits for its own boss HP
		// threshold, so several waves can be pending at once.
		for( int i = 0 ; i < enemyGuardians.Count ; i++) {
				StartCoroutine(QueueingBossRaidNormalGuardian(enemyGuardians[i]));
		}
		
		yield return null;
		
		iconSpriteSwapBtn = GameObject.Find( "StageUIRoot" ).transform.FindChild( "Camera/NoneStaticPanel/TopRightAnchor/BossRaidDeck/BtnSwap/Background" ).GetComponent< UISprite >();
		iconSpriteSwapBtn.gameObject.SetActive( true );
		// The swap button stays locked for coolTimeSwapStart seconds from this point, which
		// overlaps the camera walk.
		StartCoroutine( SetCoolTime_RaidSwapBtn( coolTimeSwapStart ) );

		//보스가 카메라에 잡힐때까지 기다립니다.
		while( RaidBossAnimationPlayer.isIngBossIdleAnimation == false ) { yield return null; }

		while( GHCameraMove.instance.GetisLiveCameraMove() == false ) { yield return null; }

		// 레이드 카메라 워킹
		raidCameraWalkAnimationCoroutine = StartCoroutine( RaidBossAnimationPlayer.RaidCameraWalkAnimation() );
		yield return raidCameraWalkAnimationCoroutine;

		// 실제 전투만 카운드 체크
		StartCoroutine("FightTimeCal");
		
		// Fighting, camera updates and auto pan are turned on only after the walk finishes.
		// SpawnEnemyGuardian keeps enemy spawns waiting until IsFight is true.
		SetManagerWhereEndBossLoad();
	}

	void SetManagerWhereEndBossLoad()
	{
		GHStage.IsFight = true;
		GHCameraMove.instance.enableUpdate = true;
		if( GHCameraMove.instance.playerTransform == null && Player.SelectPlayer != null ) {
			GHCameraMove.instance.playerTransform = Player.SelectPlayer.transform;
		}
		MatchModeManager.CameraPanMode = MatchModeManager.CameraPanModeType.Auto;
	}
	
	void Update() {
	}

	IEnumerator StopRaidBossAppearAnimationCoroutine() {
		yield return null;		
		yield return null;
		StopRaidBossAppearAnimation();
	}
	/// <summary>
	/// Cuts the camera walk short: stops its coroutine, re-enables the UI and effect cameras,
	/// resets the raid camera's local pose, fades the background, then starts the timer and sets
	/// fighting itself.
	/// </summary>
	void StopRaidBossAppearAnimation() {
		StopCoroutine( raidCameraWalkAnimationCoroutine );
		
		Camera mainRaidCamera = RaidBossAnimationPlayer.raidMainCamera.transform.FindChild("EffectCamera").GetComponent<Camera>();
		
		GameObject stageUIRoot = GameObject.Find( "StageUIRoot" );
		
		Camera[] cameras = new Camera[2];
		cameras[0] = stageUIRoot.transform.FindChild("Camera").GetComponent<Camera>();
		cameras[1] = stageUIRoot.transform.FindChild("SubCamera").GetComponent<Camera>();
		
		UICamera[] uiCameras = stageUIRoot.GetComponentsInChildren<UICamera>();
		
		Vector3 camp= GHCameraMove.instance.transform.position;
		Quaternion cquad = GHCameraMove.instance.transform.rotation;
		
		GHCameraMove.instance.transform.position = camp;
		GHCameraMove.instance.transform.rotation = cquad;
		
		
		RaidBossAnimationPlayer.raidMainCamera.transform.localPosition = Vector3.zero;
		RaidBossAnimationPlayer.raidMainCamera.transform.localEulerAngles = Vector3.zero;
		
		foreach( Camera cam in cameras ) cam.enabled = true;
		foreach( UICamera cam in uiCameras ) cam.enabled = true;
		
		mainRaidCamera.enabled = true;
		
		RaidBossAnimationPlayer.raidmaincameraAnimation.Stop();
		RaidBossAnimationPlayer.ingCameraWalk = false;
		StartCoroutine( RaidBossAnimationPlayer.BgBlackAlphaAnimation( true ) );

		StartCoroutine("FightTimeCal");
		GHStage.IsFight = true;
	}

	/// <summary>
	/// Polls the boss HP as a percentage every frame. Once it drops to m_Monster_RegenTime or
	/// below, it starts m_Monster_MaxRegenCount spawn coroutines. For example, a threshold of 50
	/// with a count of 3 spawns nothing until the boss is at half health, then starts three spawns
	/// together.
	/// </summary>
	IEnumerator QueueingBossRaidNormalGuardian( Data.CBossRaidMonsterInfo enemyGuardian ) {
		float BossHPPercent = 1.0f;

		BossHPPercent = ( ( float )boss.HitPoint / ( float )boss.HpMax ) * 100f;

		while( BossHPPercent > enemyGuardian.m_Monster_RegenTime )
		{
			yield return null;
			BossHPPercent = ( ( float )boss.HitPoint / ( float )boss.HpMax ) * 100f;
		}

		for( int i = 0 ; i < enemyGuardian.m_Monster_MaxRegenCount ; i++ ) {
			StartCoroutine( SpawnEnemyGuardian( enemyGuardian ) );
		}
	}

	IEnumerator SpawnEnemyGuardian( Data.CBossRaidMonsterInfo enemyGuardian ) {
		while ( GHStage.IsFight == false ) {
			yield return null;
		}
		
		// While live monsters plus pending spawns reach StagePropertie.MaximumMonsterCount, this
		// retries after a random wait of 0-1 seconds, which staggers competing spawn coroutines.
		// For example, with a cap of 20, 18 alive and 2 pending, it keeps waiting.
		while ((MonsterFSM.monsters.Count + waitSpawnCount >= StagePropertie.MaximumMonsterCount)) {
			float waitTime = UnityEngine.Random.value;
			yield return new WaitForSeconds(waitTime);
		}
		sumSpawned += 1;
		// The slot is reserved before the yields below, so other spawn coroutines already count
		// this spawn against the cap.
		waitSpawnCount++;

		Vector3 spawnPosition = BossRaidSpawnPoint.GetPosition( (BossRaidSpawnPoint.SpawnType)enemyGuardian.m_Monster_SpawnIndex );
		// Y is flattened to the ground plane, since custom spawn positions can carry the player's
		// or the boss's height.
		spawnPosition.y = 0f;
		
		// spawn effect
		yield return StartCoroutine(
			BundleManager.ReadyToLoadAssetBundle("SpawnEffectPre")
		);
		
		GameObject inst = LimitPool.instance.Spawn(
			(GameObject)
			BundleManager.Load("SpawnEffectPre", typeof(GameObject))
		);
		
		inst.transform.position = spawnPosition;
		
		// wait spawn
		yield return new WaitForSeconds(
			GoblinHunterOption.instance.spawnEffectRegenTime);
		yield return new WaitForSeconds(0.7f);
		// The reservation is released before the spawnMonster check, so a cancelled spawn also
		// frees its place under the cap.
		waitSpawnCount--;
		
		// 소환중지
		if (GHStage.instance.spawnMonster == false) {
			yield break;
		}
		// load guardian
		yield return StartCoroutine(LoadGuardian(
			enemyGuardian,
			spawnPosition)
		);
	}
	
	/// <summary>
	/// Resolves the guardian's base monster through two attribute maps to find the bundle to
	/// preload, then spawns it through MatchModeManager at the chosen point. An ID missing from
	/// guardianCollectRateAttributeMap ends the coroutine without spawning anything.
	/// </summary>
	IEnumerator LoadGuardian(Data.CBossRaidMonsterInfo enemyGuardian, Vector3 spawnPosition) {
		// key가 없는 정보를 참조할경우 에러가 나지만 혹시나를 위해
		if (globalData.guardianCollectRateAttributeMap.ContainsKey(
			enemyGuardian.m_Monster_ID) == false)
		{
			yield break;
		}
		GlobalData.GuardianAttribute guardianInfo =
			globalData.guardianCollectRateAttributeMap[enemyGuardian.m_Monster_ID];
		GlobalData.MonsterAttribute monsterInfo =
			globalData.monsterAttributeMap[guardianInfo.GuardianBaseID];
		// 미리 로딩해줌
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterInfo.GuardianName));
		// spawn
		MatchModeManager.LoadAttackGuardian(
			enemyGuardian.m_Monster_ID,
			enemyGuardian.m_Monster_Lev, 
			1,
			null,
			spawnPosition,
			false,
			null);
	}
	
	/// <summary>
	/// Returns the zero vector until Start has created the boss.
	/// </summary>
	public Vector3 GetBossPos() {
		if (boss == null) {
			return Vector3.zero;
		}
		return boss.transform.position;
	}
	
	int MaxPlayTime {
		get {
			if (Is.PcsPC) {
				return 99999;
			} else {
				return 150;
			}
		}
	}

	public bool IsGameOver {
		get { return isGameOver; }
	}
	
	/// <summary>
	/// Elapsed fight seconds, found by subtracting the time left from the limit: with a 150-second
	/// limit and 40 seconds left this gives 110. Before FightTimeCal first runs, fightTime is 0, so
	/// this returns the full limit.
	/// </summary>
	public int GetPlayTime() {
		return MaxPlayTime - fightTime;
	}
	
	/// <summary>
	/// Counts down against GHGlobal's real clock instead of frame time, so time scale changes do
	/// not stretch the limit. It is started by name so that ShowBossRaidResultUI can stop it by
	/// name. On expiry it stops spawning, continues past an open pause panel, marks game over and
	/// opens the result after 2 seconds.
	/// </summary>
	IEnumerator FightTimeCal() {
		fightTime = MaxPlayTime;
		DateTime startTime = GHGlobal.GetCurrentRealDateTime();
		DateTime endTime = startTime.AddSeconds(MaxPlayTime);
		
		do {
			// 시간
			RaidBossStateUI.instance.ShowTime(fightTime);
			yield return null;
			
			// The cast truncates toward zero, so 0.9 seconds left becomes 0 and ends the loop.
			fightTime = (int)(endTime - GHGlobal.GetCurrentRealDateTime()).TotalSeconds;
		} while(fightTime > 0);
		
		GHStage.instance.spawnMonster = false;
		RaidBossStateUI.instance.ShowTime(0);
		if( RaidPauseUI.instance.gameObject.activeInHierarchy ) {
			RaidPauseUI.instance.MessageContinue();
		}
		TextAlert.instance.Init( "TIME OVER" );
		isGameOver = true;
		
		yield return new WaitForSeconds(2f);
		
		PopupResultWindow();
	}
	
	void PopupResultWindow() {
		// Halts coroutines on every Attackable before the result appears. Tutorial runs go back to
		// the menu scene instead of showing the result window.
		foreach( Attackable attackable in Attackable.attackables ) {
			attackable.StopAllCoroutines();
		}
		
		MatchAttackMonster.HideAllEffect();
		
		if( TutorialProcess.instance ) {
			ReadyToHome();
		} else {
			BossRaidResult.instance.Init();
		}
	}

	void ReadyToHome()
	{
		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.BossRaidInfo;
		SceneLoader.LoadScene(StageKind.MenuMain);
	}

	void TutorialBossRaidEndCB( ConfirmUI.QueryType type) {
		SceneLoader.LoadScene(StageKind.MenuMain);
	}

	internal void ShowBossRaidResultUI( bool isWin ) {
		isGameOver = true;

		if( ChattingUI.instance ) ChattingUI.instance.MessageChattingBoxOff();
		// Stopping the timer by name prevents the timeout path from also reaching
		// PopupResultWindow a second time.
		StopCoroutine( "FightTimeCal" );
		StartCoroutine( GameOverCo( isWin ) );
	}

	IEnumerator GameOverCo( bool isWin ) {
		GHStage.instance.spawnMonster = false;

		if( isWin ) {
			TextAlert.instance.ShowText( "CLEAR" );
		} else {
			TextAlert.instance.ShowText( "GAME OVER" );
		}

		yield return new WaitForSeconds( 4f );
		PopupResultWindow();
	}

	/// <summary>
	/// Fills the swap icon from 0 to 1 over the cooldown: with 30 seconds, 12 seconds in, the fill
	/// is 1 - 18/30 = 0.4. It uses Time.time, so the wait follows the game time scale.
	/// </summary>
	IEnumerator SetCoolTime_RaidSwapBtn( float _cooltimeSwap ) {
		if( iconSpriteSwapBtn == null ) {
			iconSpriteSwapBtn = GameObject.Find( "StageUIRoot" ).transform.FindChild( "Camera/NoneStaticPanel/TopRightAnchor/BossRaidDeck/BtnSwap/Background" ).GetComponent< UISprite >();
		}
		useableSwap = false;
		float endTime = Time.time + _cooltimeSwap;
		while( Time.time < endTime ) {
			if( iconSpriteSwapBtn != null ) {
				iconSpriteSwapBtn.fillAmount = 1f - ( ( endTime - Time.time ) / _cooltimeSwap );
			}
			yield return null;
		}
		if( iconSpriteSwapBtn != null ) {
			iconSpriteSwapBtn.fillAmount = 1f;
		}
		useableSwap = true;
	}

	/// <summary>
	/// Looks at the team that is off the field (slots 4-7 while swapedMonster is false, 0-3
	/// otherwise). A swap is allowed when any of those slots is alive but hidden, or not yet
	/// loaded.
	/// </summary>
	bool Swapable() {
		int id = ( swapedMonster == false ? 4 : 0 );
		for (int i = 0; i < 4; i++) {
			RaidMonsterTempInfo info = userGuardianInfo[ id + i ];
			if( info.state == RaidGuardianStateType.AliveHide || info.state == RaidGuardianStateType.ReadyToLoad ) {
				return true;
			} else {
				if( GHGlobal.ShowDebugLog )
                {
                    if (info.state == RaidGuardianStateType.BeginLoad || info.state == RaidGuardianStateType.ReLoad )
                    {
                        Debug.LogWarning(string.Format("{2}, {3}, {0}, {1}", info.hitPoint, info.state, i, swapedMonster));
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Takes the team to check directly and returns true when any of its four slots is loading or
	/// loaded, meaning BeginLoad or ReLoad.
	/// </summary>
	bool IsStillAliveTeam( bool swapedTeam ) {
		int id = ( swapedTeam == false ? 0 : 4 );
		for( int i = 0 ; i < 4 ; i++ ) {
			RaidMonsterTempInfo info = userGuardianInfo[ id + i ];
			if( info.state == RaidGuardianStateType.BeginLoad || info.state == RaidGuardianStateType.ReLoad ) {
				return true;
			} else {
				if( GHGlobal.ShowDebugLog )
					if( info.state == RaidGuardianStateType.AliveHide || info.state == RaidGuardianStateType.ReadyToLoad ) {
						Debug.LogError( info.state );
					}
			}
		}
		return false;
	}

	internal void SwapUserGuardian() {
		// Both conditions must pass: there is a team to swap to, and the cooldown has finished.
		if( Swapable() == false ) {
			return;
		}
		if( useableSwap == false ) {
			return;
		}
		
		if( Player.SelectPlayer ) {
			Player.SelectPlayer.ClearGuardianAwakningBuff();
		}
		
		StartCoroutine( SetCoolTime_RaidSwapBtn( coolTimeSwap ) );
		
		// helperGuardians 0-3 hold the team on the field, and their state is saved into that
		// team's half of the slots.
		int startIndex = ( swapedMonster == false ? 0 : 4 );
		for( int i = 0 ; i < 4 ; i++ ) {
			if( GHStage.instance.helperGuardians[ i ] == null || GHStage.instance.helperGuardians[ i ].attackGuardianID == 0 ) continue;
			
			MonsterFSM monsterFSM = GHStage.instance.helperGuardians[ i ].guardian;
			RaidMonsterTempInfo  tempInfo = userGuardianInfo[ i + startIndex ];
			
			if( monsterFSM != null ) {
				// A guardian that has already used DeadANDAlive is stored with zero hit points, so
				// it is saved as dead.
				if( monsterFSM.awakeningUsedMap.ContainsKey( GlobalData.AwakeningName.DeadANDAlive ) && monsterFSM.awakeningUsedMap[ GlobalData.AwakeningName.DeadANDAlive ] ) {
					monsterFSM.HitPoint = 0f;
				}
				tempInfo.position = monsterFSM.transform.position;
				tempInfo.hitPoint = monsterFSM.HitPoint;
				tempInfo.awakeningUsedMap = monsterFSM.awakeningUsedMap;
			} else {
				if( GHGlobal.ShowDebugLog ) Debug.Log( string.Format( "monsterFSM != null :: {0}", GHStage.instance.helperGuardians[ i ].attackGuardianID ) );
				if( GHGlobal.ShowDebugLog ) foreach( MonsterFSM monsterHelper in MonsterFSM.userGuardians ) Debug.Log( monsterHelper.GuardianID );
			}
			
			// Zero hit points marks the slot as Die; any other value marks it AliveHide, which
			// Swapable later accepts as a swap target. When no monster was found, the hit points
			// from the previous snapshot decide the state.
			tempInfo.state = ( tempInfo.hitPoint == 0f ? RaidGuardianStateType.Die : RaidGuardianStateType.AliveHide );
			tempInfo.startCoolTime = GHStage.instance.helperGuardians[ i ].GetStartTime();
			GHStage.instance.helperGuardians[ i ].ResetCoolTimeUI();
			
			GHStage.instance.helperGuardians[ i ].gameObject.SetActive( false );
		}
		
		// The flag flips after the old team's slots are saved and before BeginLoadRaidGuardian is
		// called.
		swapedMonster = !swapedMonster;
		GHStage.instance.BeginLoadRaidGuardian();
		
		Player.DestroyHelpersSpawnObject();
	}

	// 도우미 몬스터가 죽으면 호출되요~, index 번째만 변경
	// 도우미 몬스터 소멸
	void RemoveUserGuardian( MonsterFSM monsterFSM ) {
		if( guardianIndexMap.ContainsKey( monsterFSM.GuardianID ) == false ) {
			if( GHGlobal.ShowDebugLog ) {
				Debug.Log( monsterFSM.GuardianID );
			}
			return;
		}
		int index = guardianIndexMap[ monsterFSM.GuardianID ];
		
		if( GHGlobal.ShowDebugLog ) {
			Debug.LogWarning( string.Format( "{0} 이 지워짐, index : {1}", monsterFSM.name, index ) );
		}
		
		// Only a dead monster marks its slot as Die; a removal without a death leaves the slot
		// state unchanged.
		if( monsterFSM.IsDie() ) {
			userGuardianInfo[ index ].state = RaidGuardianStateType.Die;
		}
		RaidMonsterTempInfo find = userGuardianInfo.Find( x => x.hitPoint > 0f );
		if( find != null && GHGlobal.ShowDebugLog ) Debug.Log( string.Format( "{0}, {1}, {2}", find.state, find.hitPoint, find.startCoolTime ) );
		
		// Slots 4-7 are the team on the field while swapedMonster is true. When the removed
		// guardian belongs to the fielded team and none of that team is still loaded, the other
		// team is swapped in, subject to Swapable and the cooldown.
		bool isTheEndTeam = ( index >= 4 );
		if( isTheEndTeam == swapedMonster && IsStillAliveTeam( isTheEndTeam ) == false ) {
			SwapUserGuardian();
		}
	}

	void AddUserGuardian( MonsterFSM monsterFSM ) {
	}

	public void ClearBossRaid() {
		StartCoroutine( ClearBossRaidCo() );
	}

	/// <summary>
	/// Plays the clear sequence: stage clear, slow motion at a 0.1 time scale, a ramp back to
	/// normal, the clear sound, and after 3.5 more seconds it hides the HUD and freezes the player.
	/// </summary>
	IEnumerator ClearBossRaidCo() {
		
		GHStage.instance.StageClear();
		
		GHGlobal.TimeScale = 0.1f;

		yield return new WaitForSeconds( 0.2f );

		// Time scale rises by 0.02 per frame for one second of game time, then snaps back to 1.
		float rampEndTime = Time.time + 1f;
		while( Time.time < rampEndTime ) {
			GHGlobal.TimeScale += 0.02f;
			yield return null;
		}

		GHGlobal.TimeScale = 1f;
		raidClearSound.PlaySound();

		yield return new WaitForSeconds( 3.5f );
		HUDController.instance.Hide();

		if( Player.SelectPlayer != null ) {
			// Disables attacking and movement and leaves the player on the idle animation for the
			// clear screen.
			Player.SelectPlayer.playerAttackBase.enabled = false;
			Player.SelectPlayer.PlayAnimation( AniKind.idle );
			Player.SelectPlayer.enabled = false;
			if( Player.SelectPlayer.moveControll != null ) Player.SelectPlayer.moveControll.enabled = false;
		}
		
		GHStage.instance.DontMoveCharacter();
	}


	/// <summary>
	/// Seconds left in the fight. It is 0 before FightTimeCal first runs and reaches 0 again when
	/// time runs out.
	/// </summary>
	public int GetLeftTime() {
		return fightTime;
	}
}
