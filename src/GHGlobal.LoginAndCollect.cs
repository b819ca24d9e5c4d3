/*
 * Turns a login result into the client's in-memory account state and provides UI and reward
 * helpers around it. InitLoginData loads the data in a fixed order. Gems are indexed before items
 * so that item gem sockets pointing at unknown gems can be zeroed. Items come before classes
 * because each class is built from the item map. Runes come before CheckInvalidEquipRune so that
 * guardian rune slots pointing at unknown runes are cleared. SetEnableContents turns a server int
 * array into feature flags, and the arena handlers parse rank messages into fields that the
 * getters read back. The remaining members write build info, swap dynamic fonts, pick reward
 * icons, restart to scene 0, and lay out guardian star rows and awakening marks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System.IO;
using System;

using Server;
using Toast.LogNCrash;
using static Server.MsgStruct;
using Client;
using MATSDK;

public partial class GHGlobal : MonoBehaviour {
	/// <summary>
	/// build시 streamingAssetpath에 빌드 정보 기록한다.
	/// </summary>
	public static void WriteAppInfo() {
		// The output starts with a line holding the entry count, then puts each trimmed key and
		// value on its own line, so a reader can take the count and then read that many pairs. For
		// example, two entries produce five lines.
		Dictionary<string, string> cache = appInfoitems;
		string writeRelativePath = Application.streamingAssetsPath + path_app_info;
		StreamWriter writer = new StreamWriter (writeRelativePath);

		writer.WriteLine (cache.Count.ToString ());
		foreach(KeyValuePair<string, string> item in cache) {
			writer.WriteLine(item.Key.Trim());
			writer.WriteLine(item.Value.Trim());
		}

		if (ShowDebugLog) {
			Debug.Log(string.Format("Finish Compile, Record AppInfo : {0}", cache.Count));
		}
		writer.Close ();

		//temp resource copy
		string staticData = Application.dataPath + "/Resources/" + path_app_info;
		// Copies the file just written into Assets/Resources under the same relative path,
		// overwriting any earlier copy.
		File.Copy (writeRelativePath, staticData, true);
	}

	/// <summary>
	/// Scans tr and its active descendants. Each TextMesh or UILabel that has no font or a dynamic
	/// font is switched to the shared static fonts; components with a non-dynamic font are left
	/// untouched. A null tr does nothing.
	/// </summary>
	public static void RefreshTextMaterial( Transform tr ) {
		
		if( tr == null )
		{
			return;
		}

		TextMesh[] textMeshs = tr.GetComponentsInChildren<TextMesh>( false );
		for ( int i = 0; i < textMeshs.Length; ++i )
		{
			if( textMeshs[ i ].font && textMeshs[ i ].font.dynamic == false)
			{
				continue;
			}

			// The renderer's material is replaced as well, so the mesh draws with the new font's
			// material instead of the one it had.
			textMeshs[ i ].font = StagePropertie.StaticFont;
			if( textMeshs[ i ].GetComponent<Renderer>() != null )
			{
				textMeshs[ i ].GetComponent<Renderer>().material = StagePropertie.StaticFont.material;
			}
		}

		UILabel[] uiLabels = tr.GetComponentsInChildren<UILabel>( false );
		for ( int i = 0; i < uiLabels.Length; ++i )
		{
			if( uiLabels[ i ].font && uiLabels[ i ].font.isDynamic == false)
			{
				continue;
			}

			// Swapped labels are also forced fully opaque. Their renderer gets StaticFont's
			// material, not StaticUIFont's.
			uiLabels[ i ].alpha = 1f;
			uiLabels[ i ].font = StagePropertie.StaticUIFont;
			if( uiLabels[ i ].GetComponent<Renderer>() != null )
			{
				uiLabels[ i ].GetComponent<Renderer>().material = StagePropertie.StaticFont.material;
			}
		}
	}

	/// <summary>
	/// Currency-like reward types map to an icon by type alone. Item, guardian and rune rewards
	/// look cid up in GlobalData maps; a guardian goes through its collect-rate entry to its base
	/// monster's icon. Group items use the group name, and any other type falls back to a treasure
	/// box icon. A cid missing from a map makes the indexer throw KeyNotFoundException.
	/// </summary>
	static internal string GetRewardItemIcon(REWARD_TYPE rewardType, int cid ) {

		string iconIndexValue = string.Empty;

		switch (rewardType)
		{
		case REWARD_TYPE.eREWARD_GOLD:
		case REWARD_TYPE.eREWARD_CRYSTAL:
		case REWARD_TYPE.eREWARD_MEDAL:
		case REWARD_TYPE.eREWARD_STAMINA:
		case REWARD_TYPE.eREWARD_HUNTER_POINT:
		case REWARD_TYPE.eREWARD_MILEAGE:
			iconIndexValue = StringConverter.ConvertCashTypeToString(rewardType);
			break;
		case REWARD_TYPE.eREWARD_ITEM:
			iconIndexValue = GlobalData.instance.itemAttributesMap[cid].IconIndex;
			break;
		case REWARD_TYPE.eREWARD_GUARDIAN:
			var guardianAttr = GlobalData.instance.guardianCollectRateAttributeMap[cid];
			var monstarAttr = GlobalData.instance.monsterAttributeMap[guardianAttr.GuardianBaseID];
			iconIndexValue = monstarAttr.IconIndex;
			break;
		case REWARD_TYPE.eREWARD_RUNE:
			var runeAttr = GlobalData.instance.runeInfoAttributeMap[cid];
			iconIndexValue = runeAttr.IconIndex;
			break;
		case REWARD_TYPE.eREWARD_GROUPITEM:
			iconIndexValue = GHGlobal.GetGroupItemName(cid);
			break;
		default:
			iconIndexValue = "iconTreasureBox";
			break;
		}

		return iconIndexValue;
	}

	//itemid
	/*510001 = 화덩이
	//510002 = 물덩이
	//510003 = 나무덩이
	//510004 = 성력덩이
	//510005 = 암흑덩이*/
	/// <summary>
	/// Gets the stone identifier.
	/// </summary>
	/// <returns>The stone identifier.</returns>
	public int GetStoneID(Attackable.MonsterElement Type)
	{
		// Each of the five elements maps to one of the stone item IDs listed above. Any other
		// element value returns 0.
		switch (Type){
		case Attackable.MonsterElement.Fire:
			return 510001;
		case Attackable.MonsterElement.Water:
			return 510002;
		case Attackable.MonsterElement.Nature:
			return 510003;
		case Attackable.MonsterElement.Light:
			return 510004;
		case Attackable.MonsterElement.Darkness:
			return 510005;
		}
		return 0;
	}
	public bool IsAttributeStone(int itemID)
	{
		// Returns true for the five IDs from GetStoneID plus the runs 510011–510015 and
		// 510021–510025, and false for every other ID.
		switch (itemID)
		{
		case 510001:
		case 510002:
		case 510003:
		case 510004:
		case 510005:
		case 510011:
		case 510012:
		case 510013:
		case 510014:
		case 510015:
		case 510021:
		case 510022:
		case 510023:
		case 510024:
		case 510025:
			return true;
		default:
	     		return false;
		}
	}
	/// <summary>
	/// 로그인 정보 수신후 클라이언트에 기록
	/// </summary>
	/// <param name="dataLoginResult"></param>
	internal void InitLoginData( SMESSAGE_RESULT_ACCOUNT_LOGIN dataLoginResult ) {

		this.initLoginData = true;

		userInfo.InitData( dataLoginResult );
		userInfoEXT.InitData( dataLoginResult.m_sDataExt );
		LogNCrash.SetUserID( userInfo.nickName );
		// Attaches custom fields to crash reports (client version, CDN version, user UID and build
		// info) so that later reports carry them.
		LogNCrash.AddCustomField("clientVersion", ServerMessage.instance.iVersion.ToString());
		LogNCrash.AddCustomField("CDN", cdnVersion.ToString());
		LogNCrash.AddCustomField("UserUID", userInfo.userUID.ToString());
		LogNCrash.AddCustomField("BuilInfo", GetAppInfo("BuilInfo"));
		
		LoginTime = TG.GetTickFromSystemTime(dataLoginResult.serverTime);

		InitNextPremiumDungeonStamina();
		SetEnableContents(dataLoginResult.enableContentsList);

		//init cash field 
		this.UserGold = this.UserGold;
		this.UserCrystal = this.UserCrystal;
		this.UserMedalPoint = this.UserMedalPoint;

		//몬스터 정보 수신
		guardianInfoMap.Clear();

		// Holds one counter per star grade 1–6, indexed by StarGrade - 1. For example, a 4-star
		// guardian increments index 3.
		int[] guardianStarGradeCounts = new int[6];
		foreach (DATA_GUARDIAN_INFO m in dataLoginResult.m_infoGuardian)
		{
			// Entries with cid 0, or with no guardian attribute, are skipped entirely. A guardian
			// whose base monster has no attribute is still counted in the grade totals but is
			// neither added to the map nor used for attacker slots.
			if(m.cid == 0) continue;
			Client.GuardianInfo mInfo = new Client.GuardianInfo( m );
			var attr = GlobalData.GetGuardianAttributeByGuardianID( m.cid );
			if (attr == null)
				continue;

			guardianStarGradeCounts[attr.StarGrade - 1]++;
			int baseId = attr.GuardianBaseID;
			//add monsterdata
			if( GlobalData.instance.monsterAttributeMap.ContainsKey( baseId ) )
			{
				// The main flag wins, so a guardian flagged as both main and sub is recorded only
				// as the main attacker. A later guardian with the same flag overwrites an earlier
				// one.
				if( m.IsMainAttacker == 1 )
				{
					userInfo.attackGuardianUID = m.eid;
				}
				else if( m.IsSubAttacker == 1 )
				{
					userInfo.subAttackGuardianUID = m.eid;
				}

				// Guardians with a non-negative deploy index are also stored in the match map,
				// keyed by eid.
				if (m.iDeployIndex >= 0)
					userInfo.myMatchGuardianInfoMap[m.eid] = new MyMatchGuardianInfo(m);

				mInfo.monsterAttribute = GlobalData.instance.monsterAttributeMap[baseId];
				guardianInfoMap.AddGuardian( mInfo );
			}
		}

		// Scans from the highest grade (index 5) downward and keeps the count of the first grade
		// that is not empty. For example, counts [3,0,2,0,0,0] give 2, the number of 3-star
		// guardians. The result stays 0 if no guardian was counted.
		int maxStarGradeCount = 0;
		for (int i = 5; i >= 0; i--)
		{
			if (guardianStarGradeCounts[i] > 0)
			{
				maxStarGradeCount = guardianStarGradeCounts[i];
				if (ShowDebugLog)
					print ( string.Format ("maxStarGradeCount : {0}", maxStarGradeCount));
				break;
			}
		}

		////보석 정보 수신
		BetterList< Client.GemInventorySlotData > tGemList = new BetterList<Client.GemInventorySlotData>();
		tGemList.Clear();
		inventoryGemUIDMap.Clear();
		foreach( DATA_GEM_INFO m in dataLoginResult.m_infoGem )
		{
			Debug.LogWarning(string.Format("보석 정보 {0}, {1}", m.eid, m.cid));
			tGemList.Add( new Client.GemInventorySlotData( m ) );
		}


		// Gems with id 0 or without a gem attribute are dropped. The rest are keyed by item UID,
		// so a later gem with the same UID replaces an earlier one.
		foreach(var rGemData in tGemList )
		{
			if( rGemData.id == 0 )
				continue;

			if( !GlobalData.instance.gemAttributesMap.ContainsKey( rGemData.id ) )
				continue;

			rGemData.attribute = GlobalData.instance.gemAttributesMap[ rGemData.id ];
			inventoryGemUIDMap[ rGemData.itemUID ] = rGemData;
		}

		//장비 아이템 정보 수신
		BetterList< Client.InventorySlotData > tslotList = new BetterList<Client.InventorySlotData>();
		tslotList.Clear();
		inventoryItemUIDMap.Clear();

		foreach( DATA_ITEM_INFO m in dataLoginResult.m_infoItem )
		{
			// Any left, middle or right socket that refers to a gem not in inventoryGemUIDMap is
			// reset to 0. This relies on the gem map having been rebuilt just above.
			if (m.eidGemLeftStyle != 0 && !inventoryGemUIDMap.ContainsKey(m.eidGemLeftStyle))
			{
				if(ShowDebugLog) Debug.LogWarning(string.Format ("inventoryGemUIDMap.ContainsKey == false, {0}, ", m.eidGemLeftStyle));
				m.eidGemLeftStyle = 0;
			}

			if (m.eidGemMidStyle != 0 && !inventoryGemUIDMap.ContainsKey(m.eidGemMidStyle))
			{
				if(ShowDebugLog) Debug.LogWarning(string.Format ("inventoryGemUIDMap.ContainsKey == false, {0}, ", m.eidGemMidStyle));
				m.eidGemMidStyle = 0;
			}

			if (m.eidGemRightStyle != 0 && !inventoryGemUIDMap.ContainsKey(m.eidGemRightStyle))
			{
				if(ShowDebugLog) Debug.LogWarning(string.Format ("inventoryGemUIDMap.ContainsKey == false, {0}, ", m.eidGemRightStyle));
				m.eidGemRightStyle = 0;
			}
			tslotList.Add( new Client.InventorySlotData(m ) );
		}


		// Items are filtered the same way as gems: id 0 or a missing item attribute is skipped,
		// and the rest are keyed by item UID.
		foreach(var inventorySlotData in tslotList )
		{
			if( inventorySlotData.id == 0 )
				continue;

			if( !GlobalData.instance.itemAttributesMap.ContainsKey( inventorySlotData.id ) )
				continue;

			inventorySlotData.attribute = GlobalData.instance.itemAttributesMap[ inventorySlotData.id ];
			inventoryItemUIDMap[ inventorySlotData.itemUID ] = inventorySlotData;
		}
		
		//직업 정보 수신
		classAttributes.Clear();
		foreach(DATA_CHARACTER_INFO d in dataLoginResult.m_infoCharacter)
		{
			// Each class is built from the item map filled above. Only the class whose type equals
			// the user's start class type is marked as selected.
			Client.ClassAttribute classAtt = new Client.ClassAttribute( d, inventoryItemUIDMap );
			classAtt.IsSelect = (int)userInfo.startCharacterClassType == d.nClassType;
			classAttributes.Add(classAtt);
		}

		// Entries are overwritten per class type; classAttributeMap is not cleared beforehand.
		foreach( Client.ClassAttribute d in classAttributes )
		{
			classAttributeMap[ d.classType ] = d;
		}
		
		//룬 정보 수신
		inventoryRuneUIDMap.Clear();
		// Runes are stored as received, keyed by eid. This must happen before
		// CheckInvalidEquipRune, which checks guardian slots against this map.
		foreach( DATA_RUNE_INFO m in dataLoginResult.m_infoRune )
		{			
			inventoryRuneUIDMap[ m.eid ] = m;
		}

		UpdateQuestInfo();

		CheckInvalidEquipRune();
		//로그인 마치고나서
		MATEvent matEvent = new MATEvent("Login");
		matEvent.attribute2 = UserUID.ToString();
		MATBinding.MeasureEvent(matEvent);

	}
	/*
	 * 룬을 장착한 정보가 넘어와서 바뀌는 예외처리가 문제를 일으킬경우를 
	 * 대비해 예외처리 수행
	 */
	private void CheckInvalidEquipRune() {
		// For every guardian, each of the four rune slots that holds a non-zero eid missing from
		// inventoryRuneUIDMap is reset to 0, so guardians only reference runes the client holds.
		GuardianInfo guardian;
		foreach (var item in guardianInfoMap) {
			guardian = item;
			if (0 != guardian.runeEid1 && !inventoryRuneUIDMap.ContainsKey (guardian.runeEid1)) {
				if(ShowDebugLog) Debug.LogWarning(string.Format ("inventoryRuneUIDMap.ContainsKey == false, {0}, ", guardian.runeEid1));
				guardian.runeEid1 = 0;
			}

			if (0 != guardian.runeEid2 && !inventoryRuneUIDMap.ContainsKey (guardian.runeEid2)) {
				if(ShowDebugLog) Debug.LogWarning(string.Format ("inventoryRuneUIDMap.ContainsKey == false, {0}, ", guardian.runeEid2));
				guardian.runeEid2 = 0;
			}

			if (0 != guardian.runeEid3 && !inventoryRuneUIDMap.ContainsKey (guardian.runeEid3)) {
				if(ShowDebugLog) Debug.LogWarning(string.Format ("inventoryRuneUIDMap.ContainsKey == false, {0}, ", guardian.runeEid3));
				guardian.runeEid3 = 0;
			}

			if (0 != guardian.runeEid4 && !inventoryRuneUIDMap.ContainsKey (guardian.runeEid4)) {
				if(ShowDebugLog) Debug.LogWarning(string.Format ("inventoryRuneUIDMap.ContainsKey == false, {0}, ", guardian.runeEid4));
				guardian.runeEid4 = 0;
			}
		}
	}
	/// <summary>
	/// Updates the quest info.
	/// </summary>
	public void UpdateQuestInfo () {
		//MainQuestInfo 도감 초기화
		userInfo.mainQuestInfo.InitCollectMonsterCheck();

		//메인퀘스트 노드 체크
		ServerMessage.instance.UpdateStageClearQuestInfo( 1 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 2 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 3 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 4 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 13 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 9 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 10 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 11 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 12 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 14 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 15 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 16 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 17 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 18 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 19 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 5 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 6 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 7 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 8 );
		ServerMessage.instance.UpdateStageClearQuestInfo( 20 );
		
		ServerMessage.instance.UpdateArenaQuestInfo();
		
	}
	public void SetEnableContents(int[] enableContentsList)
	{
		// Each flag is true only when its slot holds exactly 1. Slots 0–27 are read by position,
		// so the array needs at least 28 elements or an IndexOutOfRangeException is thrown.
		this.useCouponSystem = (enableContentsList[0] == 1);
		useRecommendFriend = (enableContentsList[1] == 1);
		DungeonEvent = (enableContentsList[2] == 1);
		MonsterArena = (enableContentsList[3] == 1);
		InfiniteWar = (enableContentsList[4] == 1);
		AppReviewRewardLink = (enableContentsList[5] == 1);
		AllowJailBreakedPhone = (enableContentsList[6] == 1);
		AllowIllegalProgram = (enableContentsList[7] == 1);
		// Slot 8 is kept local; it only decides below whether the reporter object gets created.
		var enableLogReporter = (enableContentsList[8] == 1);
		useItemShop = (enableContentsList[9] == 1);
		useGacha = (enableContentsList[10] == 1);
		
		useChatting = (enableContentsList[11] == 1);
		useMenu = (enableContentsList[12] == 1);
		useMail = (enableContentsList[13] == 1);
		useQuest = (enableContentsList[14] == 1);
		useMoneyShop = (enableContentsList[15] == 1);

		tranning = (enableContentsList[16] == 1);
		itemInventory = (enableContentsList[17] == 1);
		guardianMenu = (enableContentsList[18] == 1);
		attackMonster = (enableContentsList[19] == 1);
		useGuild = (enableContentsList[20] == 1);

		EvolutionUI = (enableContentsList[21] == 1);
		SummonUI = (enableContentsList[22] == 1);
		Colosseum = (enableContentsList[23] == 1);
		BossRaid = (enableContentsList[24] == 1);
		GuildBossRaid = (enableContentsList[25] == 1);
		PartyPlay = (enableContentsList[26] == 1);
		GuildWar = (enableContentsList[27] == 1);

		// Disabling the review reward link also sets disableReviewAnswer. Enabling it leaves that
		// field as it was.
		if (false == AppReviewRewardLink) {
			disableReviewAnswer = true;
		}


		// The reporter is created only when slot 8 is on, no Reporter instance exists and this
		// object has no RemoteLogSender; in that case debug logging is switched on too.
		if (enableLogReporter) {
			if (null == Reporter.instance) {
				RemoteLogSender remoteLogger = GetComponent<RemoteLogSender>();
				if (null == remoteLogger) {
					ShowDebugLog = true;
					BundleManager.InstantiatePersistObject ("Reporter", false, true);
				}
			}
		}
	}


	//*****************************내부 함수*****************************
	public void Get_InfiRankingList(List<RANK_INFO_BASE> list) {
		InfiRankingList = list;
	}

	public List<RANK_INFO_BASE> Send_InfiRankingList() {
		return InfiRankingList;
	}

	/// <summary>
	/// Parses the raw bytes as an individual total-rank message and stores its rank and percent on
	/// the global instance, where the total-rank getters read them.
	/// </summary>
	public void OnRequest_Arena_MyTotalRankPercent(byte[] receiveByte){
		
		SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO tmpmonsterarenaindividualrankifo =
			new SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO(receiveByte);
		GHGlobal.instance.changemytotalRank(tmpmonsterarenaindividualrankifo.nRank);

		GHGlobal.instance.changemytotalpercent(tmpmonsterarenaindividualrankifo.fPercent);
		
	}

	public void OnRequest_Arena_MyWeekRankPercent(byte[] receiveByte){
		
		SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO tmpmysweekrankandpercent = 
			new SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO(receiveByte);
		GHGlobal.instance.changemyweekRank(tmpmysweekrankandpercent.nRank);
		GHGlobal.instance.changemyweekpercent(tmpmysweekrankandpercent.fPercent);

		// The season panel is refreshed only if it exists and is active in the hierarchy.
		if (SeasonInfo.instance != null && SeasonInfo.instance.gameObject.activeInHierarchy) {
			SeasonInfo.instance.RefreshArenaInfo();
		}
	}
	public int getmytotalRank(){        return mytotalRank;
	}
	public float getmytotalpercent(){        return mytotalpercent;
	}
	public void changemytotalRank(int nN){        mytotalRank = nN;
	}
	public void changemytotalpercent(float fF){        mytotalpercent = fF;
	}

	
	public int getmyweekRank(){       return myweekRank;
	}
	public float getmyweekpercent(){        return myweekpercent;
	}
	public void changemyweekRank(int nN){  myweekRank = nN;
	}
	public void changemyweekpercent(float fF){  myweekpercent = fF;
	}

	/// <summary>
	/// Grades above 5 pick tier 3 and grades 4–5 pick tier 2. Anything 3 or lower, including zero
	/// or negative values, picks tier 1.
	/// </summary>
	public string EffectNameByGuardianGrade(int grade)
	{
		if (grade > 5)
		{
			return "EvolutionCircleEffectTier3";  //기존 5성, 6성
		}
		else if (grade > 3)
		{
			return "EvolutionCircleEffectTier2";  //기존 4성
		}
		else
		{
			return "EvolutionCircleEffectTier1";  //기존 3성이하
		}
	}
	#region login
	//소켓종료, 로그인 정보 초기화
	public static void ReStartGuardianHunter(bool deleteLocalData = false) {

		Debug.LogWarning("RSGH ST");

		// The steps run in order: close open UI, reset the reconnect timer, close the sockets and
		// reset network state, optionally delete local data, destroy the global and menu objects,
		// then load scene index 0.
		CloseOpenedUI();

		ServerMessage.ResetNextEnableTimeStartConnectHspAndGoblinHunterServer();
		if (ServerMessage.instance)
		{
			ServerMessage.instance.CloseAllSocket(true);
			ServerMessage.instance.ResetNetworkInfo();
		}
		if (deleteLocalData)
		{
			DeleteLocalData(false);
		}
		
		
		//로그인씬으로 넘어갈 시 오브젝트 정리
		//GHGlobal 과  Reporter는 씬 전환에 관계없이 살아 있다 .
		if (instance)
		{
			// Destroy is deferred to the end of the frame, so this static method keeps running and
			// still reaches LoadLevel after destroying the instance's object.
			Destroy(instance.gameObject);
		}
		
		if (MenuUI.instance && MenuUI.instance.gameObject)
		{
			Destroy(MenuUI.instance.gameObject);
		}
		
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Hides the cash purchase window if it is active and closes every confirm dialog.
	/// </summary>
	static private void CloseOpenedUI()
	{
		//케쉬충전창 열려있으면 닫기
		if( CashBuyWindow.instance && CashBuyWindow.instance.gameObject.activeInHierarchy){
			CashBuyWindow.instance.gameObject.SetActive(false);
		}

		ConfirmUI.AllConfirmClose();
	}
	#endregion login
	#region Hera PUSH
	public bool GetisEndAdPushAgree()
	{
		return isEndAdPushAgree;
	}
	
	
	public void SetisEndAdPushAgree(bool _isb)
	{
		isEndAdPushAgree=_isb;
		
	}
	public bool GetisAdPush(){
		if(ShowDebugLog)	Debug.Log( string.Format( "isAdPush={0}", isAdPush ) );
		return isAdPush;}
	public bool GetisNightPush()	{		if(ShowDebugLog )	Debug.Log(string.Format("isNightPush={0}",isNightPush));	return isNightPush;}
	
	
	
	/// <summary>
	/// 허라 푸쉬 정보를 받아 오기위한 Action
	/// </summary>
	/// <returns></returns>
	public System.Action<bool, bool, HSPResult> GetAdPushAgreementAction()
	{
		// The returned callback stores both agreement flags and marks the query finished whether
		// or not the result succeeded; success only changes the log line.
		return ( isAgreedAd, isAgreedNight, result ) =>
		{
			if( result.IsSuccess() )
			{
				Debug.Log("GetAdPushAgreementAction Success");
			}
			else
			{
				Debug.Log("GetAdPushAgreementAction Not Success");
			}
			
			if( ShowDebugLog )	Debug.Log( string.Format( "AdPush isAgreedAd=[{0}], isAgreedNight=[{1}]",
			                                             HSPExampleUtil.GetDisplayCallbackResult( "agreedAd", isAgreedAd, false ),
			                                             HSPExampleUtil.GetDisplayCallbackResult( "agreedNight", isAgreedNight, false ) ) );
			isAdPush = isAgreedAd;
			isNightPush = isAgreedNight;
			isEndAdPushAgree=true;
		};
	}
	#endregion
	
	#region Guardian_Collect
	/// <summary>
	/// Lays out up to seven star sprites named StarGradeValue1..7 under _groupObj, which must be
	/// non-null with all seven children present. Every star is first reset to the origin and
	/// hidden. Then the first MaxGrade stars are shown, filled below StarGrade and off otherwise. A
	/// null attribute leaves all stars hidden.
	/// </summary>
	public void SetGuardianBoxGuardianBookBox(UISprite _faceRect, GlobalData.GuardianAttribute _guardianAttribute, GameObject _groupObj, int _awakeLev, float _xMovePower = 0)
	{
		if (_groupObj != null && _groupObj.activeInHierarchy == false)
		{
			_groupObj.SetActive(true);
		}
		
		int starGrade = 0;
		int maxGrade = 0;
		int maxAwakeCount = 0;
		
		if (_guardianAttribute != null)
		{
			starGrade = _guardianAttribute.StarGrade;
			maxGrade = _guardianAttribute.MaxGrade;
			maxAwakeCount = _guardianAttribute.MaxAwakeCount;
		}
		
		if (_awakeLev > maxAwakeCount)
		{
			_awakeLev = maxAwakeCount;
		}
		
		
		float moveXValue = 0;
		
		float xMovePower = 5.5f;
		if (_xMovePower > 0)
		{
			xMovePower = _xMovePower;
		}
		
		if (maxGrade > 1)
		{
			// Centres the row. With the default spacing of 5.5 and a MaxGrade of 5, moveXValue is
			// -22 and star i sits at -22 + 11i, giving -22, -11, 0, 11 and 22.
			moveXValue = (maxGrade -1) * -xMovePower;
		}
		
		UISprite[] spriteArr = new UISprite[7];
		for (int i = 0 ; i < 7 ; i++)
		{
			if (spriteArr[i] == null)
			{
				spriteArr[i] = _groupObj.transform.FindChild(string.Format("StarGradeValue{0}", i + 1)).GetComponent<UISprite>();
			}
			
			spriteArr[i].transform.localPosition = Vector2.zero;
			spriteArr[i].gameObject.SetActive(false);
		}
		
		string starName = "iconStar";
		string offStarName = "iconStarOff";
		
		if (StagePropertie.IsStageOrStageRaid)
		{
			starName = "iconClearConditionStarOn";
			offStarName = "iconClearConditionStarOff";
		}
		else
		{
			starName = "iconStar";
			// Outside stages, an explicit spacing above 6 switches to the large filled and off
			// star sprites.
			if (_xMovePower > 6)
			{
				starName = starName + "L";
				offStarName = "iconStarLOff";
			}
		}
		
		for (int i = 0 ; i < maxGrade ; i++)
		{
			spriteArr[i].spriteName = (i >= starGrade) ? offStarName : starName;
			spriteArr[i].transform.localPosition = new Vector3(spriteArr[i].transform.localPosition.x + moveXValue + (i*(xMovePower *2)), spriteArr[i].transform.localPosition.y, spriteArr[i].transform.localPosition.z);
			spriteArr[i].gameObject.SetActive(true);
		}
		
		// An awakened guardian shows a fixed awake mark on _faceRect; otherwise the mark is
		// hidden. Because _awakeLev was clamped to MaxAwakeCount, a null attribute (max 0) always
		// hides it.
		if (_awakeLev > 0)
		{
			if (_faceRect != null && _awakeLev > 0)
			{
				_faceRect.spriteName = "Icon_AwakeMark_guardianbook";
				_faceRect.gameObject.SetActive(true);
			}
		}
		else
		{
			if (_faceRect != null)
			{
				_faceRect.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Uses the same star layout and centring as SetGuardianBoxGuardianBookBox, except that filled
	/// stars use awake sprites when _awakeLev is positive and the face mark is delegated to
	/// ChangeAwakeningIconRect.
	/// </summary>
	public void SetGuardianBoxEtcInfo(UISprite _faceRect, GlobalData.GuardianAttribute _guardianAttribute, GameObject _groupObj, int _awakeLev, float _xMovePower = 0)
	{
		if (_groupObj != null && _groupObj.activeInHierarchy == false)
		{
			_groupObj.SetActive(true);
		}
		
		int starGrade = 0;
		int maxGrade = 0;
		int maxAwakeCount = 0;
		
		if (_guardianAttribute != null)
		{
			starGrade = _guardianAttribute.StarGrade;
			maxGrade = _guardianAttribute.MaxGrade;
			maxAwakeCount = _guardianAttribute.MaxAwakeCount;
		}
		
		if (_awakeLev > maxAwakeCount)
		{
			_awakeLev = maxAwakeCount;
		}
		
		
		float moveXValue = 0;
		
		float xMovePower = 5.5f;
		if (_xMovePower > 0)
		{
			xMovePower = _xMovePower;
		}
		
		if (maxGrade > 1)
		{
			moveXValue = (maxGrade -1) * -xMovePower;
		}
		
		UISprite[] spriteArr = new UISprite[7];
		for (int i = 0 ; i < 7 ; i++)
		{
			if (spriteArr[i] == null)
			{
				spriteArr[i] = _groupObj.transform.FindChild(string.Format("StarGradeValue{0}", i + 1)).GetComponent<UISprite>();
			}
			
			spriteArr[i].transform.localPosition = Vector2.zero;
			spriteArr[i].gameObject.SetActive(false);
		}
		
		string starName = "iconStar";
		string offStarName = "iconStarOff";
		
		if (StagePropertie.IsStageOrStageRaid)
		{
			starName = "iconClearConditionStarOn";
			offStarName = "iconClearConditionStarOff";
			
			if (_awakeLev > 0)
			{
				// In stages, awakening changes only the filled star; the off star keeps the
				// clear-condition sprite set above.
				starName = "IconStarAwake2";
			}
		}
		else
		{
			if (_awakeLev > 0)
			{
				starName = "IconStarAwake";
			}
			else
			{
				starName = "iconStar";
			}
			
			if (_xMovePower > 6)
			{
				starName = starName + "L";
				offStarName = "iconStarLOff";
			}
		}
		
		for (int i = 0 ; i < maxGrade ; i++)
		{
			spriteArr[i].spriteName = (i >= starGrade) ? offStarName : starName;
			spriteArr[i].transform.localPosition = new Vector3(spriteArr[i].transform.localPosition.x + moveXValue + (i*(xMovePower *2)), spriteArr[i].transform.localPosition.y, spriteArr[i].transform.localPosition.z);
			spriteArr[i].gameObject.SetActive(true);
		}
		
		if (_awakeLev > 0)
		{
			if (_faceRect != null)
			{
				ChangeAwakeningIconRect(_faceRect, _guardianAttribute, _awakeLev);
				
			}
		}
		else
		{
			if (_faceRect != null)
			{
				_faceRect.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The sprite name joins the element name and the level. For example, Fire at level 2 gives
	/// "faceRectFireLevel2". _guardianAttribute must be non-null because it is read before any null
	/// check.
	/// </summary>
	public void ChangeAwakeningIconRect(UISprite _faceRect ,GlobalData.GuardianAttribute _guardianAttribute, int _awakeLevel)
	{
		string rectname = string.Empty;
		
		rectname = string.Format("faceRect{0}Level{1}", _guardianAttribute.AttributeType, _awakeLevel.ToString());
		
		if (ShowDebugLog)	Debug.Log(rectname);
		
		if (_faceRect != null)
		{
			_faceRect.spriteName = rectname;
			_faceRect.MakePixelPerfect();


			if (_awakeLevel > 0)
			{
				
				_faceRect.gameObject.SetActive(true);
				
				// Levels above 3 also start the max-awakening effect. Each such call starts a new
				// coroutine that attaches another effect instance.
				if (_awakeLevel > 3)
				{
					StartCoroutine(PlayAwakeningMaxEffect(_faceRect.transform, _guardianAttribute.AttributeType));
				}
			}
			else
			{
				_faceRect.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Waits for the effect bundle to be ready and instantiates it under _target at local z -15
	/// with a y scale of 5. It then matches the target's layer and activates the particle child
	/// named for the element; an element outside the five activates none.
	/// </summary>
	private IEnumerator PlayAwakeningMaxEffect( Transform _target, Attackable.MonsterElement _element )
	{
		string checkBundleName = "AwakenIconEffect";
		yield return StartCoroutine (BundleManager.ReadyToLoadAssetBundle (checkBundleName)); // wait until done
		UnityEngine.Object obj = BundleManager.Load(checkBundleName);
		GameObject EffectPrefab = (GameObject) Instantiate( obj );

		Transform effectTranform = EffectPrefab.transform;
		effectTranform.parent = _target;
		
		effectTranform.localPosition = new Vector3(0, 0, -15);
		effectTranform.localScale = new Vector3(1, 5, 1);
		
		NGUITools.SetLayer(EffectPrefab, _target.gameObject.layer);
		Transform _trans = null;
		switch( _element )
		{
		case Attackable.MonsterElement.Fire: _trans = effectTranform.FindChild("ParticleSystemFire"); break;
		case Attackable.MonsterElement.Water: _trans = effectTranform.FindChild("ParticleSystemWater"); break;
		case Attackable.MonsterElement.Nature: _trans = effectTranform.FindChild("ParticleSystemNature"); break;
		case Attackable.MonsterElement.Light: _trans = effectTranform.FindChild("ParticleSystemLight"); break;
		case Attackable.MonsterElement.Darkness: _trans = effectTranform.FindChild("ParticleSystemDarkness"); break;
		}
		
		if( _trans != null ) { _trans.gameObject.SetActive( true ); }
		
	}
	
	#endregion Guardian_Collect
}
