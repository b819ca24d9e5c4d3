using System;
using UnityEngine;

/// <summary>
/// 게임과 관련된 상수 정의
/// </summary>
public class Definition
{
	private const int BUY_ARCHER_ID = 500024;
	private const int BUY_MAGICIAN_ID = 500025;
	private const int SKILLINDEX_WARRIOR = 511001;
	private const int SKILLINDEX_ARCHER = 512001;
	private const int SKILLINDEX_MAGICIAN = 513001;
	public const int MAX_LUCKYBOX_GUARDIAN_GRADE = 6;
	private const uint OBJECT_TYPE_SYSTEM_CHARACTER = 0u;
	private const short RESULT_SUCCESS = 1;
	/// <summary>
	/// This is the same value as RESULT_SUCCESS, so a comparison against either one accepts the
	/// same result code.
	/// </summary>
	private const short RESULT_SUCCESS_TYPE2 = 1;
	private const short RESULT_FAIL = 0;

	/// <summary>
	/// Head values use bits 12 and 13 and tale values use bits 8 to 11, so one of each can be ORed
	/// without overlap: CODE_TYPE_HEAD_1 | CODE_TYPE_TALE_5 gives 0x1500.
	/// </summary>
	public const int CODE_TYPE_HEAD_0 = 0;
	public const int CODE_TYPE_HEAD_1 = 0x1000;
	public const int CODE_TYPE_HEAD_2 = 0x2000;
	public const int CODE_TYPE_HEAD_3 = 0x3000;

	/// <summary>
	/// The low byte stays free in every combination, since each tale value ends in 00. For example,
	/// HEAD_3 | TALE_F gives 0x3F00, the highest code this scheme can build.
	/// </summary>
	public const int CODE_TYPE_TALE_0 = 0x0000;
	public const int CODE_TYPE_TALE_1 = 0x0100;
	public const int CODE_TYPE_TALE_2 = 0x0200;
	public const int CODE_TYPE_TALE_3 = 0x0300;
	public const int CODE_TYPE_TALE_4 = 0x0400;
	public const int CODE_TYPE_TALE_5 = 0x0500;
	public const int CODE_TYPE_TALE_6 = 0x0600;
	public const int CODE_TYPE_TALE_7 = 0x0700;
	public const int CODE_TYPE_TALE_8 = 0x0800;
	public const int CODE_TYPE_TALE_9 = 0x0900;
	public const int CODE_TYPE_TALE_10 = 0x0A00;
	/// <summary>
	/// The letter names are aliases for the numbered ones, with the same values: TALE_A and TALE_10
	/// are both 0x0A00. Change both together if either one changes.
	/// </summary>
	public const int CODE_TYPE_TALE_A = 0x0A00;
	public const int CODE_TYPE_TALE_11 = 0x0B00;
	public const int CODE_TYPE_TALE_B = 0x0B00;
	public const int CODE_TYPE_TALE_12 = 0x0C00;
	public const int CODE_TYPE_TALE_C = 0x0C00;
	public const int CODE_TYPE_TALE_13 = 0x0D00;
	public const int CODE_TYPE_TALE_D = 0x0D00;
	public const int CODE_TYPE_TALE_14 = 0x0E00;
	public const int CODE_TYPE_TALE_E = 0x0E00;
	public const int CODE_TYPE_TALE_15 = 0x0F00;
	public const int CODE_TYPE_TALE_F = 0x0F00;

	public const int REWARD_GOLD_ID = 500012;
	public const int REWARD_EXP_ID = 500013;
	public const int HUNTER_POINT_GUARDIAN_GACHA_ID = 500070;
	public const int ALLROUND_STONE_ID = 600000;
	/// <summary>
	/// This map ID is negative, so it cannot collide with the positive IDs used for ordinary maps
	/// elsewhere in this file.
	/// </summary>
	private const int DEFENSE_MATCH_MAP_ID = -200;
	private const int INIT_MAX_FRIEND_COUNT = 10;

	public const string GLOBAL_DATA_VERSION_KEY = "globaldataVersionKey";
	public const string ASSET_VERSION_INI_SECTION = "AssetVersion";

	/// <summary>
	/// At FRIEND_ACQUIRE_POINT (10) per gain, it takes 100 gains to reach the 1000 cap. At
	/// NOTFRIEND_ACQUIRE_POINT (5), it takes 200.
	/// </summary>
	public const int MAX_FRIENDSHIP_POINT = 1000;
	public const int FRIEND_ACQUIRE_POINT = 10;
	public const int NOTFRIEND_ACQUIRE_POINT = 5;
	public const int USEABLE_FRIEND_TIME = 12;
	public const int MAX_GUARDIAN_LEV = 50;
	public const int MAX_CHARACTER_LEV = 50;
	public const int MAX_STAGE_NUMBER = 50;
	public const int SKILL_INFO_BYTE = 20;
	public const int STAGE_CLEAR_INFO_BYTE = 128;
	public const int MAX_GUARDIAN_DEPLOY_COUNT = 4;
	public const int MAX_HAD_MONSTER_COUNT = 127;
	/// <summary>
	/// This value is 512, while MAX_HAD_MONSER_BYTE_LENGTH, spelled differently, is 2048. Pick the
	/// right one by name when sizing a buffer.
	/// </summary>
	public const int MAX_HAD_MONSTER_BYTE_LENGTH = 512;
	/// <summary>
	/// -2 is a sentinel value, so it must stay outside the range of real quest group indexes.
	/// </summary>
	public const int QUEST_GROUP_COMPLETE = -2;
	public const int USE_FRIEND_TIME = 23;
	public const int USE_FRIEND_ADD_TIME = 8;
	public const int ENTER_COST_IW = 1;
	public const int ENTER_COST_MA = 1;
	public const int MAX_TOTAL_MILEAGE = 5000;

	// 스테미나
	public const int STAGE_STAMINA_BASE_COUNT = 5;
	/// <summary>
	/// The base count and the maximum are both 5, so a stage stamina pool starts full.
	/// </summary>
	public const int STAGE_STAMINA_MAX = 5;
	public const int DAY_DUNGEON_COUNT_MAX = 3;
	public const int MONSTER_ARENA_STAMINA_MAX = 10;
	public const int INFINITE_WAR_STAMINA_MAX = 5;
	public const int BOSS_RAID_STAMINA_MAX = 5;
	public const int RESTORE_STAGE_STAMINA_MIN = 20;
	public const int RESTORE_MONSTER_ARENA_STAMINA_MIN = 30;
	public const int RESTORE_INFINITE_WAR_STAMINA_MIN = 30;
	public const int RESTORE_BOSS_RAID_STAMINA_MIN = 59;

	public const int MAX_STAGE_DROP_MONSTER_KIND_COUNT = 6;
	public const int MAX_STAGE_DROP_GUARDIAN_COUNT = 7;
	public const int MAX_ITEM_UPGRADE = 7;
	public const int MAX_GROUPITEM_COUNT = 17;
	public const int MAX_DUNGEON_GROUPITEM_COUNT = 5;
	public const int MAX_MATERIAL_GUARDIAN_COUNT = 4;
	/// <summary>
	/// This star grade cap is 6, the same as MAX_LUCKYBOX_GUARDIAN_GRADE.
	/// </summary>
	public const int MAX_GUARDIAN_STAR_GRADE = 6;
	public const int REVIVE_CRYSTAL_PRICE = 5;
	public const int GUARDIAN_LEVELUP_LIMIT = 0;
	public const int HSP_GROUP_INDEX = 100;

	// 길드
	public const int REQUIRE_GOLD_CREATE_GUILD = 200000;
	public const int REQUIRE_LEVEL_CREATE_GUILD = 15;
	public const int MIN_GUILD_NAMESIZE = 2;
	public const int MAX_GUILD_NAMESIZE = 10;
	public const int MAX_GUILD_NOTICESIZE = 90;
	public const int REQUIRE_LEVEL_JOIN_GUILD = 10;
	/// <summary>
	/// The word limits here are wider than the guild size limits: the name size is 2 to 10, while
	/// the word limit is 33. Check both when a name or notice length changes.
	/// </summary>
	public const int MAX_GUILDNAME_WORDS = 33;
	public const int MAX_GUILDNOTICE_WORDS = 513;
	public const int MAX_GUILD_LIST_COUNT = 100;
	/// <summary>
	/// 100 listed guilds at 5 rows per page gives 20 pages at most.
	/// </summary>
	public const int GUILD_LIST_ONE_PAGE_ROW_SIZE = 5;
	public const int MAX_SUBMASTER_COUNT = 3;
	public const int MAX_GUILD_LEVEL = 20;
	/// <summary>
	/// This name is spelled GOID, not GOLD.
	/// </summary>
	public const int MIN_GUILD_DONATION_GOID = 1000;
	public const int GUILD_ATTENDANCE_POINT = 100;
	/// <summary>
	/// At 100 gold per point, the minimum donation of 1000 gold turns into 10 guild points.
	/// </summary>
	public const int GUILD_GOLD_TO_POINT = 100;

	public const int MAX_MAINQUEST_COUNT = 37;
	public const int MAX_DAILYQUEST_COUNT = 4;
	public const int MAX_NICKNAME_WORDS = 33;
	public const int MAX_COUPONTITLE_WORDS = 513;
	/// <summary>
	/// The spelling differs from MAX_HAD_MONSTER_BYTE_LENGTH, so both constants compile side by
	/// side with different values.
	/// </summary>
	public const int MAX_HAD_MONSER_BYTE_LENGTH = 2048;
	public const int MAX_MAIL_CONTENTS_LENGTH = 513;
	public const int MAX_COPON_LENGTH = 17;
	public const int MAX_MONSTER_ARENA_REQUEST_COUNT = 10;
	public const int MAX_ITEM_INVENTORY_COUNT = 1000;
	public const int MAX_GUARDIAN_INVENTORY_COUNT = 3000;
	public const int MAX_RUNE_INVENTORY_COUNT = 1000;
	public const int MAX_GEM_INVENTORY_COUNT = 200;

	// 푸시
	public const int COUNT_OF_ONE_TIME_GET_PUSHKEY = 500;
	public const int MAX_LENGTH_OF_PUSH_KEY = 129;
	public const int MAX_LENGTH_OF_PUSH_MESSAGE = 129;
	public const int MAX_PUSH_KEY_LENGTH = 257;
	public const int MAX_SERVER_CONFIG_KEY_LENGTH = 33;
	public const int MAX_SERVER_CONFIG_STRING_VALUE_LENGTH = 129;
	public const int MAX_LENGTH_OF_SERVER_INSPECTION_MESSAGE = 65;
	/// <summary>
	/// 0 marks push as used and -1 marks it as canceled. Values are compared as numbers, not as
	/// flags.
	/// </summary>
	public const int USEPUSH_ENABLE_USED = 0;
	public const int USEPUSH_ENABLE_CANCELED = -1;

	// 유저 타입
	public const int USER_TYPE_NORMAL = 0;
	public const int USER_TYPE_TESTER = 1;
	public const int USER_TYPE_DEVELOPER = 2;

	// 컨텐츠 오픈 레벨
	public const int UNLOCK_LEVEL_INFINITE_DUNGEON = 5;
	public const int UNLOCK_LEVEL_MONSTER_ARENA = 10;
	public const int UNLOCK_LEVEL_BOSS_RAID = 15;
	public const int UNLOCK_LEVEL_COLOSSEUM = 15;
	public const int UNLOCK_LEVEL_PARTYPLAY = 5;

	public const int MAX_MAILRECEIVER_COUNT = 5;
	public const int MAX_MAILSEND_COUNT = 50;
	public const int MAX_GUILD_MAIL_SEND_COUNT = 5;
	public const int MAX_CRUSADER_PLAYER_BASE_GUARDIAN = 20;
	public const int MAX_CRUSADER_BETTLE_GUARDIAN = 5;

	/// <summary>
	/// Unlike the consts above, these are per-instance fields that can be written. A value read
	/// from one Definition instance does not follow a change made through another instance.
	/// </summary>
	public int INIT_MEDAL;
	public int INIT_RATING_SCORE;
	public int HP_POTION_ID = 500031;
	public int MP_POTION_ID = 500036;
	public int ENCHANT_STONE_ID = 500005;
	public int REVIVE_STONE_ID = 500009;
	/// <summary>
	/// DEFAULT_TICKET_ID and LUCKYBOX_GUARDIAN_TICKET_ID share the item ID 500041.
	/// </summary>
	public int DEFAULT_TICKET_ID = 500041;
	public int INIT_LAST_STAGE_ID = 401001;
	public int DEFAULT_BOSS_GUARDIAN_ID = 800002;
	public int DEFAULT_BOSS_GUARDIAN_BASEID = 301002;
	public int DEFAULT_MAIN_GUARDIAN_ID = 800006;
	public int DEFAULT_MAIN_GUARDIAN_BASEID = 301004;
	/// <summary>
	/// Each class's default weapon and armor IDs share their last digits and differ by 100000:
	/// 100002 and 200002, 100038 and 200038, 100074 and 200074.
	/// </summary>
	public int DEFAULT_WARRIOR_EQUIP_WEAPON_ID = 100002;
	public int DEFAULT_WARRIOR_EQUIP_ARMOR_ID = 200002;
	public int DEFAULT_ARCHER_EQUIP_WEAPON_ID = 100038;
	public int DEFAULT_ARCHER_EQUIP_ARMOR_ID = 200038;
	public int DEFAULT_MAGICIAN_EQUIP_WEAPON_ID = 100074;
	public int DEFAULT_MAGICIAN_EQUIP_ARMOR_ID = 200074;
	public int ITEM_INVENTORY_EXTEND_ID = 500029;
	public int GUARDIAN_INVENTORY_EXTEND_ID = 500030;
	public int RUNE_INVENTORY_EXTEND_ID = 500069;
	public int LUCKYBOX_GUARDIAN_TICKET_ID = 500041;
	public int LUCKYBOX_CASHITEM_TICKET_ID = 500042;
	public int LUCKYBOX_ITEM_TICKET_ID = 500043;
	public int INIT_GOLD = 1000;
	public int INIT_CRYSTAL = 10;
	public int INIT_ITEM_SLOT_COUNT = 15;
	public int INIT_GUARDIAN_SLOT_COUNT = 20;

	/// <summary>
	/// Each skill table holds 20 entries, the same count as SKILL_INFO_BYTE; keep both in step if
	/// either changes length.
	/// </summary>
	public readonly byte[] Eg_aWarriorSkill = new byte[] { 1, 1, 1, 1, 0, 0, 0, 1, 1, 0, 0, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
	public readonly byte[] Eg_aArcherSkill = new byte[] { 1, 1, 1, 1, 0, 0, 0, 1, 1, 0, 0, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
	public readonly byte[] Eg_aMagicianSkill = new byte[] { 1, 1, 1, 1, 0, 0, 0, 1, 1, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0 };

	public class Notice
	{
		/// <summary>
		/// Where a notice is shown. The popup places are Server.NoticePlaceType (0 to 7); the event
		/// button banner follows them.
		/// </summary>
		public enum NoticePlace
		{
			btnEvent = 8,
		}
	}

	/// <summary>
	/// Message codes are carried as ints, and the order of the members here does not matter. Each
	/// member has an explicit value, so moving or adding a member never shifts another code.
	/// </summary>
	public enum Protocol
	{
		// SYSTEM 관련
		CGNETMESSAGE_HEART_BEAT_TO_CLIENT = 0,  // 서버에서 클라이언트로 보내는 하트비트
		CGNETMESSAGE_HEART_BEAT_TO_SERVER = 1,  // 클라이언트에서 서버로 보내는 하트비트

		// CHEAT 관련
		NULL_REQUEST = 16128, 

		// set level
		CheatMessageRequestSetSelectCharacterLevel = 0x1501,
		CheatMessageResultSetSelectCharacterLevel = 0x1502,

		// get guardian 
		CheatMessageRequestGetGuardian = 0x1503,
		CheatMessageResultGetGuardian = 0x1504,

		// SERVER_MESSAGE
		LOGOUT_REQUEST = 0x1A01,			// 강제 로그 아웃

		/// <summary>
		/// This code is one more than LOGOUT_REQUEST and 0x1A02 is left unused, so requests and
		/// results here are not strictly paired as odd and even.
		/// </summary>
		SERVER_MESSAGE_REQUEST = 0x1A03,	// 서버에서 공지를 보냄
		SERVER_MESSAGE_RESULT = 0x1A04,

		// LOGINTOOL
		RELOAD_DATA_REQUEST = 0x0201,
		RELOAD_DATA_RESULT = 0x0202,
		RELOAD_NOTICE_REQUEST = 0x0203,
		RELOAD_NOTICE_RESULT = 0x0204,

		//-----------------------------------------------------------------
		// Server 정보 공유 관련
		//-----------------------------------------------------------------
		CGNETMESSAGE_IDENTIFICATION_INFO = 0x1100, // 서버가 모니터링 서버에게 자신의 정보를 전달
		CGNETMESSAGE_IDENTIFICATION_ACCEPT = 0x1101, // 모니터링 서버가 서버에게 확인 메시지를 전달
		CGNETMESSAGE_REQUEST_SERVER_INFO = 0x1102, // 게임서버가 모니터링 서버에게 각 타입의 서버 정보를 요청함
		CGNETMESSAGE_GAMESERVER_INFO = 0x1103, // 모니터링 서버가 게임 서버의 리스트를 보냄
		CGNETMESSAGE_FIELDSERVER_INFO = 0x1104, // 모니터링 서버가 필드 서버의 리스트를 보냄
		CGNETMESSAGE_REQUEST_START_ACCEPTUSER = 0x1105, // 모니터링 서버가 서버에게 인증 완료 메시지 전달
		CGNETMESSAGE_REQUEST_STOP_ACCEPTUSER = 0x1106, // 어드민툴에서 로그인서버에게 외부 인증을 중지할 것을 요청

		//-----------------------------------------------------------------
		// 모니터링 서버의 정보 교환
		//-----------------------------------------------------------------
		CGNETMESSAGE_SEND_LOGINSERVER_STATE = 0x1107, // 모니터링 서버에게 LoginServer의 현재 상태를 보냄
		CGNETMESSAGE_SEND_LOGINDBSERVER_STATE = 0x1108, // 모니터링 서버에게 LoginDBServer의 현재 상태를 보냄
		CGNETMESSAGE_SEND_GAMESERVER_STATE = 0x1109, // 모니터링 서버에게 GameServer의 현재 상태를 보냄
		CGNETMESSAGE_SEND_GAMEDBSERVER_STATE = 0x110A, // 모니터링 서버에게 GameDBServer의 현재 상태를 보냄
		CGNETMESSAGE_SEND_CHATTINGSERVER_STATE = 0x110B, // 모니터링 서버에게 ChattingServer의 현재 상태를 보냄

		//-----------------------------------------------------------------
		// 계정 관련 (LoginServer <-> LoginDBServer, GameServer <-> GameDBServer)
		//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_ACCOUNT_LOGIN = 0x110E, // 계정 로그인 요청
		CGNETMESSAGE_RESULT_ACCOUNT_LOGIN = 0x110F, // 계정 로그인 결과
		CGNETMESSAGE_REQUEST_ACCOUNT_LOGOUT = 0x1110, // 계정 로그아웃 요청
		CGNETMESSAGE_RESULT_ACCOUNT_LOGOUT = 0x1111, // 계정 로그아웃 결과
		CGNETMESSAGE_REQUEST_ACCOUNT_UPDATE = 0x1112, // 계정 정보 갱신 요청
		CGNETMESSAGE_REQUEST_USER_CHECKIN		= 0x1114,
		CGNETMESSAGE_RESULT_USER_CHECKIN		= 0x1115,
		CGNETMESSAGE_REQUEST_USER_CHECKOUT		= 0x1116,
		CGNETMESSAGE_RESULT_USER_SOCKET_READY	= 0x1117,	// 계정 소켓 생성 완료

		//-----------------------------------------------------------------
		// 유저 관련 (GameServer <-> GameDBServer)
		//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_USER_ENTER = 0x1119, // 특정 유저 입장 요청
		CGNETMESSAGE_RESULT_USER_ENTER = 0x111A, // 특정 유저 입장 결과
		CGNETMESSAGE_REQUEST_USER_LEAVE = 0x111B, // 특정 유저 퇴장 요청
		CGNETMESSAGE_RESULT_USER_LEAVE = 0x111C, // 특정 유저 퇴장 결과
		CGNETMESSAGE_REQUEST_USER_UPDATE = 0x111D, // 특정 유저 정보 갱신 요청

		//-----------------------------------------------------------------
		// 계정 관련
		//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_ACCOUNT_CREATE = 0x111F, // 계정 생성 요청
		CGNETMESSAGE_RESULT_ACCOUNT_CREATE = 0x1120, // 계정 생성 결과

		//-----------------------------------------------------------------
		// 데이터 요청 Query
		//	Local Cache 요청 : Slave, 결과 데이터를 Global Data에서 서비스 한다.
		//-----------------------------------------------------------------
		CGNETMESSAGE_NOTIFY_CODE_DATA = 0x1125,

		//-----------------------------------------------------------------
		// 라우터 서버 <-> 로비 서버 그룹
		//-----------------------------------------------------------------
		CGNETMESSAGE_LOBBYSERVER_ADD = 0x1128, // 로비 서버 그룹 추가 요청
		CGNETMESSAGE_LOBBYSERVER_REMOVE = 0x1129, // 로비 서버 그룹 제거 요청
		CGNETMESSAGE_LOBBYSERVER_UPDATE = 0x112A, // 로비 서버 그룹 갱신 요청

		//-----------------------------------------------------------------
		// 로비 서버 <-> 클라이언트
		//-----------------------------------------------------------------
		CGNETMESSAGE_SEND_ACCOUNTINFO = 0x112C,
		CGNETMESSAGE_SEND_RESULT_ENTER_LOBBY = 0x112D,
		CGNETMESSAGE_UPDATE_LOBBYSERVER_STATE = 0x112E, // 서버 상태 정보 갱신

		//-----------------------------------------------------------------
		// 로비 서버 <-> 게임 서버
		//-----------------------------------------------------------------
		CGNETMESSAGE_SCENE_REQUEST = 0x112F,
		CGNETMESSAGE_SCENE_ENTER = 0x1130,
		CGNETMESSAGE_REQUEST_CANCEL = 0x1131,
		CGNETMESSAGE_REQUEST_GAMEDATA = 0x1132,
		CGNETMESSAGE_SEND_GAMEDATA = 0x1133,

		//-----------------------------------------------------------------
		// 로비 서버 <-> 로비 DB 서버
		//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_ENTER_GAMESERVER = 0x1135,
		CGNETMESSAGE_SEND_ACCEPTORINFO = 0x1136,

		//-----------------------------------------------------------------
		// 유저 정보
		//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_USER_INFO			= 0x1137,
		CGNETMESSAGE_RESULT_USER_INFO			= 0x1138,
		CGNETMESSAGE_ERROR_CERTIFICATION		= 0x1139,
		CGNETMESSAGE_REQUEST_USER_DISCONNECT	= 0x113C,
		CGNETMESSAGE_RESULT_USER_DISCONNECT		= 0x113D,
		/// <summary>
		/// These two codes jump to 0x123E and 0x123F in the middle of a 0x113x to 0x115x run.
		/// Search the whole enum for a value before you reuse one.
		/// </summary>
		CGNETMESSAGE_NEW_USER_GAME				= 0x123E,
		CGNETMESSAGE_REQUEST_REGISTER_NEW_USER	= 0x123F,
		CGNETMESSAGE_REQUEST_VALID_NICKNAME		= 0x1241,
		CGNETMESSAGE_RESULT_VALID_NICKNAME		= 0x1242,
		CGNETMESSAGE_RESULT_ERROR				= 0x1150,
		CGNETMESSAGE_CANCEL_REQUEST				= 0x1151,
		CGNETMESSAGE_RESULT_ERROR_RESEND		= 0x1153,
		CGNETMESSAGE_SEND_UPDATEDB_CHAR_INFO	= 0x1156,
		CGNETMESSAGE_SEND_MAP_LIST_INFO			= 0x1157,

		// 방
		CGNETMESSAGE_REQUEST_CREATE_ROOM		= 0x1158,
		CGNETMESSAGE_REQUEST_ENTER_ROOM			= 0x1159,
		CGNETMESSAGE_REQUEST_LEAVE_ROOM			= 0x115A,
		CGNETMESSAGE_ENTER_ROOM_MEMBER			= 0x115B,
		CGNETMESSAGE_CHAT_MSG					= 0x115C,
		CGNETMESSAGE_REQUEST_REMOVE_ROOM		= 0x115D,
		CGNETMESSAGE_ROOM_INFO_EMPTY			= 0x115E,
		CGNETMESSAGE_REQUEST_ROOM_INFO			= 0x115F,
		CGNETMESSAGE_CREATE_ROOM_SUCCESS		= 0x1160,
		CGNETMESSAGE_CREATE_ROOM_FAIL			= 0x1161,
		CGNETMESSAGE_NOT_FIND_ROOM				= 0x1162,
		CGNETMESSAGE_REQUEST_ACCOUNT_LOGOUT_AND_DELETE_MAP_LOGIN = 0x1163,

		//-----------------------------------------------------------------
		// 게이머 캐릭터(GC) 정보
		//-----------------------------------------------------------------
		CGNETMESSAGE_SEND_USERINFO			= 0x1164, // 계정 정보
		CGNETMESSAGE_SEND_CHARACTERINFO		= 0x1165, // 1. 캐릭터 정보
		CGNETMESSAGE_SEND_ITEMINFO			= 0x1167, // 2. 아이템 정보
		CGNETMESSAGE_REQUEST_GACHAINFO		= 0x1168,
		CGNETMESSAGE_SEND_GUARDIANINFO		= 0x1169, // 3. 수호신 정보
		CGNETMESSAGE_SEND_MAILINFO			= 0x116B, // 5. 우편 정보
		CGNETMESSAGE_SEND_GACHAINFO			= 0x116C,
		CGNETMESSAGE_SEND_BOSS_RAID_INFO	= 0x116D,
		CGNETMESSAGE_FAILED_LOADING_INFO	= 0x116E,
		CGNETMESSAGE_SEND_LOADING_INFO		= 0x116F,

		//-----------------------------------------------------------------
		// 크루세이드(공성전) 정보 (GameServer <-> LobbyServer)
		//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_CRUSADE_STATUS		= 0x120A, // 크루세이드 각 요소의 상태 값 요청 (개인정보포함)
		CGNETMESSAGE_RESULT_CRUSADE_STATUS		= 0x120B, // 크루세이드 각 요소의 상태 값 요청 결과
		CGNETMESSAGE_REQUEST_CRUSADE_FORMATION	= 0x120C, // 크루세이드 진형에 대한 요청
		CGNETMESSAGE_RESULT_CRUSADE_FORMATION	= 0x120D, // 크루세이드 진형에 대한 요청 결과
		CGNETMESSAGE_REQUEST_CRUSADE_ENEMY_FORMATION	= 0x120E, // 적 크루세이드 진형에 대한 요청
		CGNETMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION		= 0x120F, // 적 크루세이드 진형에 대한 요청 결과
		CGNETMESSAGE_REQUEST_CRUSADE_DEPLOY			= 0x1210, // 크루세이드 진형에 할당된 레벨을 채우기 위한 요청
		CGNETMESSAGE_RESULT_CRUSADE_DEPLOY			= 0x1211, // 크루세이드 진형에 할당된 레벨을 채우기 위한 요청 결과
		CGNETMESSAGE_REQUEST_CRUSADE_UPDATE			= 0x1212, // 크루세이드가 수행됐을 때 레벨 갱신에 대한 요청 
		CGNETMESSAGE_RESULT_CRUSADE_UPDATE			= 0x1213, // 크루세이드가 수행됐을 때 레벨 갱신에 대한 요청 결과

		CGNETMESSAGE_SEND_NEW_QUEST_INFO = 0x121E, // [서버 -> 클라이언트]퀘스트(서브퀘스트,데일리 퀘스트) 요구 정보 전달.

		CGNETMESSAGE_SEND_NEW_QUEST_USER_INFO = 0x121F, // [서버 -> 클라이언트]개인이 마지막까지 진행한 퀘스트의 성공 정보 전달.

		CGNETMESSAGE_REQUEST_NEW_QUEST_REWARD = 0x1220, // [클라이언트->서버]개인의 퀘스트 보상 요청(기존 : 그룹단위 -> 개선 : 개인단위).
		CGNETMESSAGE_RESULT_NEW_QUEST_REWARD = 0x1221, // [서버->클라이언트]개인의 퀘스트보상 결과 반환(기존 : 그룹단위 -> 개선 : 개인단위).

		// 캐릭터 선택 변경
		CGNETMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER	= 0x1273,
		CGNETMESSAGE_RESULT_CHANGE_SELECT_CHARACTER		= 0x1274,

		// 수호신 전략 편성
		CGNETMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA	= 0x127B,
		CGNETMESSAGE_RESULT_GUARDIAN_DEPLOY_MONSTER_ARENA	= 0x127C,

		CGNETMESSAGE_REQUEST_USE_ITEM				= 0x128B,
		CGNETMESSAGE_RESULT_USE_ITEM				= 0x128C,
		CGNETMESSAGE_REQUEST_BUY_CASH				= 0x1291,
		CGNETMESSAGE_RESULT_BUY_CASH				= 0x1292,
		CGNETMESSAGE_REQUEST_FRIEND_REQUEST			= 0x1293,
		CGNETMESSAGE_RESULT_FRIEND_REQUEST			= 0x1294,
		CGNETMESSAGE_REQUEST_SET_START_CHARACTER	= 0x12A9,
		CGNETMESSAGE_RESULT_SET_START_CHARACTER		= 0x12AA,
		CGNETMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER	= 0x12B3,
		CGNETMESSAGE_RESULT_GUARDIAN_DEPLOY_ATTACKER	= 0x12B4,
		CGNETMESSAGE_REQUEST_USE_CRYSTAL			= 0x12B5,
		CGNETMESSAGE_RESULT_USE_CRYSTAL				= 0x12B6,
		CGNETMESSAGE_REQUEST_RECOMMEND_FRIEND_INIT	= 0x12BF,
		CGNETMESSAGE_RESULT_RECOMMEND_FRIEND_INIT	= 0x12C0,
		CGNETMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST	= 0x12C5,
		CGNETMESSAGE_RESULT_RECOMMEND_FRIEND_LIST	= 0x12C6,
		CGNETMESSAGE_REQUEST_FRIEND_REQUEST_LIST	= 0x12C7,
		CGNETMESSAGE_RESULT_FRIEND_REQUEST_LIST		= 0x12C8,
		/// <summary>
		/// Here the result (0x12CB) comes one value before its request (0x12CC), the reverse of
		/// most pairs in this enum.
		/// </summary>
		CGNETMESSAGE_RESULT_BM_INFO					= 0x12CB,
		CGNETMESSAGE_REQUEST_BM_INFO				= 0x12CC,
		CGNETMESSAGE_REQUEST_UPDATE_MAINQUEST_PROGRESS	= 0x12D1,
		CGNETMESSAGE_RESULT_UPDATE_MAINQUEST_PROGRESS	= 0x12D2,
		CGNETMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL	= 0x12D3,
		CGNETMESSAGE_RESULT_ENCHANT_ITEM_USE_CRYSTAL	= 0x12D4,
		CGNETMESSAGE_REQUEST_DELETE_FRIEND			= 0x12D7,
		CGNETMESSAGE_RESULT_DELETE_FRIEND			= 0x12D8,
		CGNETMESSAGE_REQUEST_NOTICE_LIST			= 0x12DB,
		CGNETMESSAGE_RESULT_NOTICE_LIST				= 0x12DC,
		CGNETMESSAGE_REQUEST_DETAIL_FRIEND_INFO		= 0x12DD,
		CGNETMESSAGE_RESULT_DETAIL_FRIEND_INFO		= 0x12DE,
		CGNETMESSAGE_RESULT_FORCE_LOGOUT			= 0x12E6,
		CGNETMESSAGE_REQUEST_SEND_CHAT_MSG			= 0x12E7,
		CGNETMESSAGE_RESULT_SEND_CHAT_MSG			= 0x12E8,
		CGNETMESSAGE_REQUEST_CHALLENGE_FRIEND		= 0x12ED,
		CGNETMESSAGE_RESULT_CHALLENGE_FRIEND		= 0x12EE,
		CGNETMESSAGE_REQUEST_CHALLENGE_FRIEND_RESULT	= 0x12EF,
		CGNETMESSAGE_RESULT_CHALLENGE_FRIEND_RESULT		= 0x12F0,
		CGNETMESSAGE_REQUEST_USE_COUPON				= 0x12F7,
		CGNETMESSAGE_RESULT_USE_COUPON				= 0x12F8,
		CGNETMESSAGE_REQUEST_REGISTER_RECOMMENDER	= 0x12FD,
		CGNETMESSAGE_RESULT_REGISTER_RECOMMENDER	= 0x12FE,

		//-----------------------------------------------------------------
		// 기타 정보 전달
		//-----------------------------------------------------------------

		// 스테이지 정보 (스테이지 업데이트 요청은 스테이지 클리어시에만 요청 됨)
		// 스테이지 업데이트
		CGNETMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO = 0x1275, // 스테이지 갱신 요청
		CGNETMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO = 0x1276, // 스테이지 갱신 결과

		// 스테이지 시작
		CGNETMESSAGE_REQUEST_ENTER_STAGE = 0x12A1, // 스테이지 시작 요청
		CGNETMESSAGE_RESULT_ENTER_STAGE = 0x12A2, // 스테이지 시작 결과

		// 스테이지 포기
		CGNETMESSAGE_REQUEST_STAGE_GIVEUP = 0x12AB, // 스테이지 포기 요청
		CGNETMESSAGE_RESULT_STAGE_GIVEUP = 0x12AC, // 스테이지 포기 결과

		// 캐쉬 보상 아이템 획득
		CGNETMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM	= 0x12F3,
		CGNETMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM	= 0x12F4,

		//-----------------------------------------------------------------
		// 채보던전
		//-----------------------------------------------------------------

		// 채보던전(광산던전) 리스트 전송
		CGNETMESSAGE_SNED_DATA_WINDOW_DUNGEON_LIST		= 0x1200, // 채보던전 목록 전송

		// 스테이지 > 채보던전 스태미나 조회
		CGNETMESSAGE_REQUEST_WINDOW_DUNGEON_STAMINA		= 0x1201, // 채보던전 스테미나 조회
		CGNETMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA		= 0x1202, // 채보던전 스테미나 조회 결과

		// 스테이지 > 채보던전 입장 시도
		CGNETMESSAGE_REQUEST_ENTER_WINDOW_DUNGEON		= 0x1203, // 채보던전 입장 시도
		CGNETMESSAGE_RESULT_ENTER_WINDOW_DUNGEON		= 0x1204, // 채보던전 입장 시도 결과

		// 스테이지 >  채보던전 클리어 시도
		CGNETMESSAGE_REQUEST_CLEAR_WINDOW_DUNGEON		= 0x1205, // 채보던전 클리어 시도
		CGNETMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON		= 0x1206, // 채보던전 클리어 시도 결과

		// 스테이지 > 채보던전 포기하기
		CGNETMESSAGE_REQUEST_GIVEUP_WINDOW_DUNGEON		= 0x1207, // 채보던전 포기하기
		CGNETMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON		= 0x1208, // 채보던전 포기하기 결과

		// 스테미나 갱신
		CGNETMESSAGE_REQUEST_UPDATE_STAMINA				= 0x1209,	// 스테미나 갱신

		// 스테이지 > 영웅던전 리스트 전송
		CGNETMESSAGE_SNED_DATA_STAGE_RAID_LIST			= 0x1217, // 영웅던전 목록 전송

//--------------------------------------------------
// 무한 던전
//--------------------------------------------------

				// 무한 전쟁(무한 던전) 시작, 결과, 랭킹 받기
				CGNETMESSAGE_REQUEST_INFINITE_WAR_BEGIN		= 0x1305,
				/// <summary>
				/// 0x1364 is the infinite war calculation result. It is numbered apart from its
				/// 0x1305 to 0x130A group.
				/// </summary>
				CGNETMESSAGE_RESULT_INFINITE_WAR_BEGIN		= 0x1306,
				
				CGNETMESSAGE_REQUEST_INFINITE_WAR_RESULT	= 0x1307,
				CGNETMESSAGE_RESULT_INFINITE_WAR_RESULT		= 0x1308,
				
				CGNETMESSAGE_REQUEST_INFINITE_WAR_RANK		= 0x1309,
				CGNETMESSAGE_RESULT_INFINITE_WAR_RANK		= 0x130A,

				CGNETMESSAGE_RESULT_CALC_INFINITE_WAR		= 0x1364,

				/// <summary>
				/// These two values are also used by CGNETMESSAGE_LOG_SERVER_EVENT and
				/// CGNETMESSAGE_LOG_USER_EVENT; check both groups before adding a switch case or a
				/// dictionary key for either number.
				/// </summary>
				CGNETMESSAGE_REQUEST_DELETE_REDIS_INFO		= 0x1328, // redis 서버 데이타 삭제 요청
				CGNETMESSAGE_RESULT_DELETE_REDIS_INFO		= 0x1329, // redis 서버 데이타 결과

//-----------------------------------------------------------------
// 몬스터아레나
//-----------------------------------------------------------------
				// 몬스터아레나(컬로세움) 매칭  유저 찾기
				CGNETMESSAGE_REQUEST_FIND_MONSTER_ARENA_MATCH_USER  = 0x1170,
				CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER	= 0x1171,

				// 몬스터아레나 공격 팀(5개) 수호신 정보 업데이트
				CGNETMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO		= 0x127D, // 몬스터아레나 공격 팀이 갱신
				CGNETMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO		= 0x127E, // 몬스터아레나 공격 팀

				// 몬스터아레나 입장
				CGNETMESSAGE_REQUEST_ENTER_MONSTER_ARENA			= 0x12C9, // 몬스터아레나 입장 요청
				CGNETMESSAGE_RESULT_ENTER_MONSTER_ARENA				= 0x12CA, // 몬스터아레나 입장 결과 전송

				// 몬스터 아레나 개인 전체 랭킹을 가져옴
				CGNETMESSAGE_REQUEST_MONSTER_ARENA_RANK				= 0x130B,
				CGNETMESSAGE_RESULT_MONSTER_ARENA_RANK				= 0x130C,

				// 몬스터 아레나 개인 주간 랭킹을 가져옴
				CGNETMESSAGE_REQUEST_MONSTER_ARENA_RANK_WEEK		= 0x130D,
				CGNETMESSAGE_RESULT_MONSTER_ARENA_RANK_WEEK			= 0x130E,
				
				CGNETMESSAGE_RESULT_CALC_MONSTER_ARENA				= 0x130F,

		//-----------------------------------------------------------------
		// 아이템
		//-----------------------------------------------------------------

		// 아이템 착용 변경
		CGNETMESSAGE_REQUEST_CHANGE_EQUIP_ITEM	= 0x1281,
		CGNETMESSAGE_RESULT_CHANGE_EQUIP_ITEM	= 0x1282,

		CGNETMESSAGE_REQUEST_SELL_ITEM			= 0x1287,
		CGNETMESSAGE_RESULT_SELL_ITEM			= 0x1288,
		CGNETMESSAGE_REQUEST_ENCHANT_ITEM		= 0x1289,
		CGNETMESSAGE_RESULT_ENCHANT_ITEM		= 0x128A,
		CGNETMESSAGE_REQUEST_EXTEND_INVENTORY	= 0x12D5,
		CGNETMESSAGE_RESULT_EXTEND_INVENTORY	= 0x12D6,
		CGNETMESSAGE_REQUEST_USE_ITEM_INVEN		= 0x12E0,
		CGNETMESSAGE_RESULT_USE_ITEM_INVEN		= 0x12E1,

		// 보석
		CGNETMESSAGE_REQUEST_MOUNT_GEM			= 0x1222,
		CGNETMESSAGE_RESULT_MOUNT_GEM			= 0x1223,
		CGNETMESSAGE_REQUEST_UPGRADE_GEM		= 0x1224,
		CGNETMESSAGE_RESULT_UPGRADE_GEM			= 0x1225,
		CGNETMESSAGE_REQUEST_OPTIONCHANGE_GEM	= 0x1226,
		CGNETMESSAGE_RESULT_OPTIONCHANGE_GEM	= 0x1227,
		CGNETMESSAGE_REQUEST_EXPAND_SOCKET		= 0x1228,
		CGNETMESSAGE_RESULT_EXPAND_SOCKET		= 0x1229,
		CGNETMESSAGE_REQUEST_SELL_GEM			= 0x122A,
		CGNETMESSAGE_RESULT_SELL_GEM			= 0x122B,
		CGNETMESSAGE_REQUEST_DETACH_GEM			= 0x122C,
		CGNETMESSAGE_RESULT_DETACH_GEM			= 0x122D,
		CGNETMESSAGE_REQUEST_NEWSOCKET_GEM		= 0x122E,
		CGNETMESSAGE_RESULT_NEWSOCKET_GEM		= 0x122F,

		// 상점
		CGNETMESSAGE_REQUEST_BUY_EXIST_ITEM		= 0x1283,
		CGNETMESSAGE_RESULT_BUY_EXIST_ITEM		= 0x1284,
		CGNETMESSAGE_REQUEST_BUY_NEW_ITEM		= 0x1285,
		CGNETMESSAGE_RESULT_BUY_NEW_ITEM		= 0x1286,
		CGNETMESSAGE_REQUEST_VIEW_BOSSRAIDSHOP	= 0x12E2,
		CGNETMESSAGE_RESULT_VIEW_BOSSRAIDSHOP	= 0x12E3,
		CGNETMESSAGE_REQUEST_BUY_BOSSRAIDSHOP	= 0x12E4,
		CGNETMESSAGE_RESULT_BUY_BOSSRAIDSHOP	= 0x12E5,
		CGNETMESSAGE_REQUEST_REFRESH_COUNT_BOSSRAIDSHOP	= 0x12E9,
		CGNETMESSAGE_RESULT_REFRESH_COUNT_BOSSRAIDSHOP	= 0x12EA,

		// 수호신
		CGNETMESSAGE_REQUEST_GUARDIAN_COMPOSE	= 0x128D,
		CGNETMESSAGE_RESULT_GUARDIAN_COMPOSE	= 0x128E,
		CGNETMESSAGE_REQUEST_GUARDIAN_AWAKE		= 0x128F,
		CGNETMESSAGE_RESULT_GUARDIAN_AWAKE		= 0x1290,
		CGNETMESSAGE_REQUEST_EVOLUTION_GUARDIAN	= 0x12F1,
		CGNETMESSAGE_RESULT_EVOLUTION_GUARDIAN	= 0x12F2,
		CGNETMESSAGE_REQUEST_RECALL_GUARDIAN	= 0x12A4,
		CGNETMESSAGE_RESULT_RECALL_GUARDIAN		= 0x12A5,
		CGNETMESSAGE_REQUEST_SELL_GUARDIAN_LIST	= 0x12C1,
		CGNETMESSAGE_RESULT_SELL_GUARDIAN_LIST	= 0x12C2,

		// 스킬
		CGNETMESSAGE_REQUEST_UPGRADE_SKILL		= 0x12A7,
		CGNETMESSAGE_RESULT_UPGRADE_SKILL		= 0x12A8,

		// 럭키박스
		CGNETMESSAGE_REQUEST_OPEN_LUCKBOX		= 0x12C3,
		CGNETMESSAGE_RESULT_OPEN_LUCKBOX		= 0x12C4,

		// 친구
		CGNETMESSAGE_REQUEST_FRIEND_ANSWER		= 0x1295,
		CGNETMESSAGE_RESULT_FRIEND_ANSWER		= 0x1296,
		CGNETMESSAGE_REQUEST_FRIEND_LIST		= 0x1297,
		CGNETMESSAGE_RESULT_FRIEND_LIST			= 0x1298,
		CGNETMESSAGE_NOTIFY_FRIEND_REQUEST		= 0x12AD,
		CGNETMESSAGE_REQUEST_FIND_USER			= 0x12CD,
		CGNETMESSAGE_RESULT_FIND_USER			= 0x12CE,
		CGNETMESSAGE_FRIEND_ADD					= 0x12CF,
		CGNETMESSAGE_REQUEST_FRIEND_CONNECT_CHK	= 0x12EC,
		/// <summary>
		/// This value, 0x12ED, is the same as CGNETMESSAGE_REQUEST_CHALLENGE_FRIEND. C# allows enum
		/// members to share a value, but a switch on Protocol cannot have a case label for both,
		/// and ToString on this number may return either name.
		/// </summary>
		CGNETMESSAGE_RESULT_FRIEND_CONNECT_CHK	= 0x12ED,

		/// <summary>
		/// The value 0x12EE is shared with CGNETMESSAGE_RESULT_CHALLENGE_FRIEND, so an incoming
		/// code of 0x12EE cannot tell the two apart by value alone.
		/// </summary>
		CGNETMESSAGE_REQUEST_FRIEND_ROOM_INVITATION		= 0x12EE, // [클라이언트 -> 게임서버] 친구 초대 요청
		/// <summary>
		/// The value 0x12EF is shared with CGNETMESSAGE_REQUEST_CHALLENGE_FRIEND_RESULT, with the
		/// same switch and ToString limits as above.
		/// </summary>
		CGNETMESSAGE_NOTIFY_FRIEND_ROOM_INVITATION		= 0x12EF,

		// 우편
		CGNETMESSAGE_REQUEST_MAIL_LIST			= 0x1299,
		CGNETMESSAGE_RESULT_MAIL_LIST			= 0x129A,
		CGNETMESSAGE_REQUEST_SEND_MAIL			= 0x129B,
		CGNETMESSAGE_RESULT_SEND_MAIL			= 0x129C,
		CGNETMESSAGE_REQUEST_DELETE_MAIL		= 0x129D,
		CGNETMESSAGE_RESULT_DELETE_MAIL			= 0x129E,
		CGNETMESSAGE_REQUEST_READ_MAIL			= 0x129F,
		CGNETMESSAGE_RESULT_READ_MAIL			= 0x12A0,
		CGNETMESSAGE_RECV_MAIL					= 0x12A3,
		CGNETMESSAGE_REQUEST_RECV_ITEM_IN_MAIL	= 0x1303,
		CGNETMESSAGE_RESULT_RECV_ITEM_IN_MAIL	= 0x1304,

		CGNETMESSAGE_REQUEST_GUILD_ARENA_RANK	= 0x1310,
		CGNETMESSAGE_RESULT_GUILD_ARENA_RANK	= 0x1311,

		// 채팅
		CGNETMESSAGE_REQUEST_ENTER_CHATTING_ROOM	= 0x1315,
		CGNETMESSAGE_REQUEST_EXIT_CHATTING_ROOM		= 0x1316,
		CGNETMESSAGE_NOTIFY_ENTER					= 0x1317,
		CGNETMESSAGE_NOTIFY_LEAVE					= 0x1318,
		CGNETMESSAGE_REQUEST_CREATE_CHANNEL			= 0x1319,
		CGNETMESSAGE_RESULT_CREATE_CHANNEL			= 0x131A,
		CGNETMESSAGE_REQUEST_DESTROY_CHANNEL		= 0x131B,
		CGNETMESSAGE_REQUEST_ENTER_CHANNEL			= 0x131C,
		CGNETMESSAGE_RESULT_ENTER_CHANNEL			= 0x131D,
		CGNETMESSAGE_REQUEST_LEAVE_CHANNEL			= 0x131E,
		CGNETMESSAGE_REQUEST_ENTER_USER				= 0x131F,
		CGNETMESSAGE_LOGINSERVER_INFO				= 0x1320,
		CGNETMESSAGE_REQUEST_CLOSE_SOCKET			= 0x1321,
		CGNETMESSAGE_RESULT_ENTER_CHANNEL_INFO		= 0x1322,

		CGNETMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP	= 0x1323,
		CGNETMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP	= 0x1324,

		// 로그
		CGNETMESSAGE_LOG_SERVER_EVENT	= 0x1328,
		CGNETMESSAGE_LOG_USER_EVENT		= 0x1329,
		CGNETMESSAGE_LOG_ITEM_EVENT		= 0x132A,
		CGNETMESSAGE_LOG_PLAY_EVENT		= 0x132B,

		CGNETMESSAGE_REQUEST_WHO_DID_I_RECOMMEND	= 0x132C,
		CGNETMESSAGE_RESULT_WHO_DID_I_RECOMMEND		= 0x132D,
		CGNETMESSAGE_REQUEST_ACTIVE_EVENT_LIST		= 0x132E,
		CGNETMESSAGE_RESULT_ACTIVE_EVENT_LIST		= 0x132F,
		CGNETMESSAGE_RESULT_FAIL					= 0x134B,
		CGNETMESSAGE_REQUEST_UPDATE_ATTEND_EVENT	= 0x134C,
		CGNETMESSAGE_RESULT_UPDATE_ATTEND_EVENT		= 0x134D,

//-----------------------------------------------------------------
// 퀘스트
//-----------------------------------------------------------------

		// 퀘스트 완료
		CGNETMESSAGE_REQUEST_QUEST_COMPLETE			= 0x134E,	// 퀘스트 완료 요청 클라이언트 -> 게임 서버
		CGNETMESSAGE_RESULT_QUEST_COMPLETE			= 0x134F,	// 퀘스트 완료 

//-----------------------------------------------------------------
// 몬스터 아레나(컬로세움) Log(서버 <-> 클라이언트)
//-----------------------------------------------------------------
				CGNETMESSAGE_REQUEST_MONSTER_ARENA_LOG	= 0x1350,
				CGNETMESSAGE_RESULT_MONSTER_ARENA_LOG	= 0x1351,

		CGNETMESSAGE_REQUEST_UPDATE_DEVICE_INFO		= 0x1353,
		/// <summary>
		/// The numbered variant has a value after CGNETMESSAGE_RESULT_UPDATE_DEVICE_INFO in this
		/// list, so the request and its result are not adjacent values.
		/// </summary>
		CGNETMESSAGE_REQUEST_UPDATE_DEVICE_INFO2	= 0x1363,
		CGNETMESSAGE_RESULT_UPDATE_DEVICE_INFO		= 0x1354,
		CGNETMESSAGE_REQUEST_MY_QUEST_INFO			= 0x1355,
		CGNETMESSAGE_RESULT_MY_QUEST_INFO			= 0x1356,
		CGNETMESSAGE_REQUEST_DENY_ACCESS			= 0x1357,
		CGNETMESSAGE_RESULT_DENY_ACCESS				= 0x1358,
		CGNETMESSAGE_REQUEST_SERVER_CONFIG_LIST		= 0x1359,
		CGNETMESSAGE_RESULT_SERVER_CONFIG_LIST		= 0x135A,
		CGNETMESSAGE_POPUP_MESSAGE					= 0x135B,
		CGNETMESSAGE_REQUEST_CLIENT_VERSION_INFO_HEAD	= 0x135C,
		CGNETMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD	= 0x135D,
		CGNETMESSAGE_REQUEST_REFRESH_MAIL_LIST		= 0x135E,
		CGNETMESSAGE_RESULT_SERVER_CONFIG_LIST_TO_GAMESERVER	= 0x135F,
		CGNETMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO	= 0x1360,
		CGNETMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO	= 0x1361,
		CGNETMESSAGE_RESULT_GACHA_LIST				= 0x1362,
		CGNETMESSAGE_REQUEST_CLIENT_LUCKY_BOX_LIST	= 0x1365,
		CGNETMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST	= 0x1366,
		CGNETMESSAGE_REQUEST_APP_REVIEW_URL			= 0x1367,
		CGNETMESSAGE_RESULT_APP_REVIEW_URL			= 0x1368,
		CGNETMESSAGE_REQUEST_MAINTAINANCE_URL		= 0x1369,
		CGNETMESSAGE_RESULT_MAINTAINANCE_URL		= 0x136A,
		CGNETMESSAGE_NOTIFY_ENABLE_CONTENTS			= 0x136B,
		CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX		= 0x136C,
		CGNETMESSAGE_RESULT_OPEN_EVENT_LUCKBOX		= 0x136D,
		CGNETMESSAGE_NOTIFY_SERVER_INSPECTION		= 0x136E,
		CGNETMESSAGE_SET_TUTORIAL_PROGRESS			= 0x136F,
		CGNETMESSAGE_NOTIFY_SERVER_TIME				= 0x1370,
		CGNETMESSAGE_NOTIFY_REFUSE_FRIEND_REQUEST	= 0x1371,
		CGNETMESSAGE_SEND_DATA_UI_TAG				= 0x1372,
		CGNETMESSAGE_NOTIFY_ENABLE_CONTENTS_ANDROID	= 0x1378,
		CGNETMESSAGE_REQUEST_NOTI_POPUP_MESSAGE		= 0x137A,
		CGNETMESSAGE_SEND_DATA_GUARDIAN_PARAMETER	= 0x137B,
		CGNETMESSAGE_HEART_BEAT_CLIENT				= 0x137C,
		CGNETMESSAGE_REQUEST_TAP_ALL_GET_MAIL_ITEM	= 0x137E,
		CGNETMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM	= 0x137F,
		CGNETMESSAGE_SEND_DATA_BOSS_RAID_LIST		= 0x1380,

		// 룬
		CGNETMESSAGE_REQUEST_CHANGE_EQUIP_RUNE		= 0x1381,
		CGNETMESSAGE_RESULT_CHANGE_EQUIP_RUNE		= 0x1382,
		CGNETMESSAGE_REQUEST_ENCHANT_RUNE			= 0x1383,
		CGNETMESSAGE_RESULT_ENCHANT_RUNE			= 0x1384,
		CGNETMESSAGE_REQUEST_ENCHANT_RUNE_SERVER	= 0x1385,
		CGNETMESSAGE_RESULT_ENCHANT_RUNE_SERVER		= 0x1386,
		CGNETMESSAGE_REQUEST_SELL_RUNE				= 0x1387,
		CGNETMESSAGE_RESULT_SELL_RUNE				= 0x1388,

		CGNETMESSAGE_NOTI_CDN_UPATE_CLIENT			= 0x138D,
		CGNETMESSAGE_REQUEST_CDN_UPDATE_COMPLETE	= 0x138E,
		CGNETMESSAGE_REQUEST_SET_LANGUAGE			= 0x138F,
		CGNETMESSAGE_RESULT_SET_LANGUAGE			= 0x1390,

//-----------------------------------------------------------------
// 길드(guild)
//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_CREATE_GUILD = 0x1391,		// 길드 생성 => 포함 -> 초기값 유저정보, 길드정보 (초기화면)
		CGNETMESSAGE_RESULT_CREATE_GUILD = 0x1392,		// 길드 생성 => 포함 -> 초기값 유저정보, 길드정보 (초기화면)

		CGNETMESSAGE_REQUEST_GUILD_INFO = 0x1393,		//길드 상세정보 요청
		CGNETMESSAGE_RESULT_GUILD_INFO = 0x1394,		//길드 상세정보 응답 => 상세정보, 가입신청목록 버튼 출력

		CGNETMESSAGE_REQUEST_GUILD_SKILL_INFO = 0x1395,
		CGNETMESSAGE_RESULT_GUILD_SKILL_INFO = 0x1396, 

		CGNETMESSAGE_REQUEST_UNJOIN_GUILD = 0x1397,		// 길드 가입 해지
		CGNETMESSAGE_RESULT_UNJOIN_GUILD = 0x1398,		// 길드 가입 해지

		CGNETMESSAGE_REQUEST_FIND_GUILD = 0x1399,		// 특정 길드 찾기 요청 => 개최 (길드명 or 길드UID)
		CGNETMESSAGE_RESULT_FIND_GUILD = 0x139A,		// 특정 길드 찾기 응답

		CGNETMESSAGE_REQUEST_REQUEST_JOIN_GUILD = 0x139B,			//길드 가입 신청
		CGNETMESSAGE_RESULT_REQUEST_JOIN_GUILD = 0x139C,			//길드 가입 신청 -> 유저리스트 요청

		CGNETMESSAGE_REQUEST_ALLOW_JOIN_GUILD = 0x139D,				// 가입허락
		CGNETMESSAGE_RESULT_ALLOW_JOIN_GUILD = 0x139E,				// 가입허락

		CGNETMESSAGE_REQUEST_REFUSE_JOIN_GUILD = 0x139F,			//가입거절
		CGNETMESSAGE_RESULT_REFUSE_JOIN_GUILD = 0x13A0,				//가입거절

		CGNETMESSAGE_REQUEST_GUILD_MEMBER_LIST = 0x13A1,			//길드원 리스트 요청	// 가입요청 & 리더클래스체인지 지원
		CGNETMESSAGE_RESULT_GUILD_MEMBER_LIST = 0x13A2,				//길드원 리스트 응답

		CGNETMESSAGE_NOTI_DB_UPDATE_COMPLETE_IN_RUNTIME = 0x13A3,  // 게임중(런타임중) DB 업데이트 완료 변경되는 데이타 ==  [curr_version, bundle_index]

		CGNETMESSAGE_REQUEST_GUILD_LEVELUP = 0x13A4,			//길드 레벨업 요청
		CGNETMESSAGE_RESULT_GUILD_LEVELUP = 0x13A5,				//길드 레벨업 응답

		CGNETMESSAGE_REQUEST_SET_GUILD_NOTICE = 0x13A6,			//길드 공지 설정요청
		CGNETMESSAGE_RESULT_SET_GUILD_NOTICE = 0x13A7,			//길드 공지 설정응답

		CGNETMESSAGE_REQUEST_GUILD_MAIL_SEND = 0x13A8,			//길드 메일 발송 요청
		CGNETMESSAGE_RESULT_GUILD_MAIL_SEND = 0x13A9,			//길드 메일 발송 응답

//-----------------------------------------------------------------
// 중복가입 체크
//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_IS_EXIST_MACHINE_UID	= 0x13AA,	// 다른 UID(계정)로 가입된 Device 가 있는지 확인
		CGNETMESSAGE_RESULT_IS_EXIST_MACHINE_UID	= 0x13AB,	// 다른 UID(계정)로 가입된 Device 가 있는지 확인

		CGNETMESSAGE_REQUEST_ACCOUNT_MAPPING		= 0x13AC,	// 서버 머신 UID 가져오기
		CGNETMESSAGE_RESULT_ACCOUNT_MAPPING			= 0x13AD,	// 서버 머신 UID 가져오기

//-----------------------------------------------------------------
// 돈(캐쉬) 구매/ 교환
//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_BUY_CASH_HSP = 0x13AE,
		CGNETMESSAGE_RESULT_BUY_CASH_HSP = 0x13AF,

		CGNETMESSAGE_REQUEST_CAMPAIGN_COMPLETE		 = 0x13B0,
		CGNETMESSAGE_RESULT_CAMPAIGN_COMPLETE		 = 0x13B1,

		CGNETMESSAGE_NOTIFY_ENABLE_CONTENTS_TSTORE	= 0x13B2,

		CGNETMESSAGE_REQUEST_BUY_GUARDIAN			= 0x13B3,
		CGNETMESSAGE_RESULT_BUY_GUARDIAN			= 0x13B4,

//-----------------------------------------------------------------
// 페이스북 관련
//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_REGISTER_FACEBOOK		= 0x13B5,
		CGNETMESSAGE_RESULT_REGISTER_FACEBOOK		= 0x13B6,

		CGNETMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST	= 0x13B7,
		CGNETMESSAGE_RESULT_FACEBOOK_FRIEND_LIST	= 0x13B8,

		CGNETMESSAGE_REQUEST_FACEBOOK_INVITATION	= 0x13B9,
		CGNETMESSAGE_RESULT_FACEBOOK_INVITATION		= 0x13BA,

		CGNETMESSAGE_REQUEST_FACEBOOK_FRIEND_GAME_LIST = 0x13BB,
		CGNETMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST  = 0x13BC,

		/// <summary>
		/// These variants are separate codes, 0x13BE and 0x13BF, from the 0x13AA and 0x13AB pair
		/// above that carries the same description.
		/// </summary>
		CGNETMESSAGE_REQUEST_IS_EXIST_MACHINE_UID2	= 0x13BE,	// 다른 UID(계정)로 가입된 Device 가 있는지 확인
		CGNETMESSAGE_RESULT_IS_EXIST_MACHINE_UID2	= 0x13BF,	// 다른 UID(계정)로 가입된 Device 가 있는지 확인

		CGNETMESSAGE_REQUEST_EXTRACT_RUNE			= 0x13C0,
		CGNETMESSAGE_RESULT_EXTRACT_RUNE			= 0x13C1,

		CGNETMESSAGE_REQUEST_CHECK_BM_INFO			= 0x13C2,
		CGNETMESSAGE_RESULT_CHECK_BM_INFO			= 0x13C3,

//-----------------------------------------------------------------
// 그룹 보상
//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_GROUPITEM_RECEIVE	= 0x13C4,	// 그룹 보상
		CGNETMESSAGE_RESULT_GROUPITEM_RECEIVE	= 0x13C5,

		CGNETMESSAGE_REQUEST_GROUPITEM_LIST	= 0x13C6,	// 그룹 목록 요청
		CGNETMESSAGE_RESULT_GROUPITEM_LIST	= 0x13C7,	// 그룹 목록 응답

		CGNETMESSAGE_REQUEST_SELECT_GROUPITEM = 0x13C8, // 그룹 아이템을 선택했을때.

		CGNETMESSAGE_REQUEST_GUILD_MAIL_INFO			=	0x13C9,
		CGNETMESSAGE_RESULT_GUILD_MAIL_INFO				=	0x13CA,

		//-----------------------------------------------------
		// 그룹보상2는 그룹보상 공통적으로 쓰이기 힘들어서 새로 생기는 컨텐츠 별로 2타입의 메시지를 만들었다.
		// 그냥 아이템 쏴주면 되는 보상. ( 퇴마 이벤트의 출석보상, 퀘스트 보상 기타등등에 쓰임.)
		//-----------------------------------------------------
		CGNETMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM	= 0x13CB,	// 획득장소에 대한 그룹 아이템 뽑아주는 메세지의 요청
		CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM	= 0x13CC,	// 	- 응답

		CGNETMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM2	= 0x13CD,	// 획득장소에 대한 그룹 아이템 뽑아주는 메세지의 요청2
		CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM2	= 0x13CE,	// 	- 응답2 (groupName을 포함시킨다.)

		/// <summary>
		/// This code and the two after it sit in 0x22xx, away from the 0x1xxx range most game
		/// messages use.
		/// </summary>
		CGNETMESSAGE_RESULT_WORK_AFTER_ACCOUNT_TRANSFER = 0x2201, // 계정 이전에 대한 후처리 (해당 계정의 접속을 끊으면됨)

		// 서버 보상 이벤트
		CGNETMESSAGE_IS_ALIVE_FOR_REWARD_SERVER_EVENT	= 0x2202,
		CGNETMESSAGE_REQUEST_REWARD_SERVER_EVENT		= 0x2203,

		//-----------------------------------------------------------------
		// 로깅 메시지 리스트 시작
		//-----------------------------------------------------------------
		CGNETMESSAGE_LOG_CONCURRENT_CONNECTION = 0x1401,
		CGNETMESSAGE_LOG_PAYMENT_EVENT = 0x1402, // 돈으로 뭔가 구매시 보내는 로깅 메시지
		CGNETMESSAGE_LOG_MONEY_EVENT = 0x1403, // 재화를 소비하거나 증가시킬때 보내는 메시지
		CGNETMESSAGE_LOG_DAILY_ACTIVE_USER = 0x1405, // 하루에 접속 유저의 단말기 정보
		CGNETMESSAGE_LOG_QUEST_ACHIEVEMENT = 0x1406, // 퀘스트를 완료했을때 보내는 메시지
		CGNETMESSAGE_LOG_OPEN_EVENT_LUCKYBOX = 0x1407, // 퇴마이벤트 럭키박스 오픈시 날리는 로깅 메시지
		CGNETMESSAGE_LOG_BUY_ITEM = 0x1408,
		CGNETMESSAGE_LOG_ACCOUNT_TRANSFER_BETWEEN_DIFFERENT_OS = 0x1409, // 계정 이전이 일어났을 때 호출되는 메시지
		CGNETMESSAGE_LOG_USER_OS_TYPE = 0x140A, // 계정 이전하려는 계정의 OS 정보
		CGNETMESSAGE_LOG_BUY_GUARDIAN = 0x140B, // 수호신 을 구매할 때 로그를 남기는 메시지
		CGNETMESSAGE_LOG_GUILD_EVENT = 0x140C, // 길드 이벤트 로그 메시지.(생성, 가입승인, 가입해지, 등등.)
		CGNETMESSAGE_LOG_RANK_REWARD = 0x140D, // 순위 보상 로그 메시지.
		CGNETMESSAGE_LOG_SERVER = 0x140E, // 서버 로그 메시지
		CGNETMESSAGE_LOG_WINDOW_DUNGEON = 0x140F,   // 채보던전 로그 메시지
		//-----------------------------------------------------------------
		// 로깅 메시지 리스트 끝
		//-----------------------------------------------------------------

//-----------------------------------------------------------------
// 길드 수호전
//-----------------------------------------------------------------

		// 수호신 배치
		CGNETMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN	= 0x1410,
		CGNETMESSAGE_RESULT_GUILDWAR_SET_DEFENCE_GUARDIAN	= 0x1411,

		// 수호신 확인
		CGNETMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN	= 0x1412,
		CGNETMESSAGE_RESULT_GUILDWAR_GET_DEFENCE_GUARDIAN	= 0x1413,

		// 회복 소대
		CGNETMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN	= 0x1414,
		CGNETMESSAGE_RESULT_GUILDWAR_USE_CAMP_GUARDIAN	= 0x1415,

		// 수호전 참여 여부
		CGNETMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO	= 0x1416,
		CGNETMESSAGE_RESULT_GUILDWAR_SET_ATTEND_INFO	= 0x1417,

		// 수호전 스케줄
		CGNETMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO	= 0x1418,
		CGNETMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO	= 0x1419,

		// 회복 소대
		CGNETMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN	= 0x141A,
		CGNETMESSAGE_RESULT_GUILDWAR_SET_CAMP_GUARDIAN	= 0x141B,

		// 회복 소대
		CGNETMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN	= 0x141C,
		CGNETMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN	= 0x141D,
		
		// 벤 설정
		CGNETMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST	= 0x141E,
		CGNETMESSAGE_RESULT_GUILDWAR_SET_BEN_LIST	= 0x141F,

		// 응원 카드 (개인)
		CGNETMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST	= 0x1420,
		CGNETMESSAGE_RESULT_GUILDWAR_SET_CARD_LIST	= 0x1421,
		
		// 수호전 정보
		CGNETMESSAGE_REQUEST_GET_GUILDWAR_INFO	= 0x1422,
		CGNETMESSAGE_RESULT_GET_GUILDWAR_INFO	= 0x1423,

		// 입장
		CGNETMESSAGE_REQUEST_GUILDWAR_ENTER_ATTACK	= 0x1424,
		CGNETMESSAGE_RESULT_GUILDWAR_ENTER_ATTACK	= 0x1425,

		// 전투 결과
		CGNETMESSAGE_REQUEST_GUILDWAR_RESULT_ATTACK	= 0x1426,
		CGNETMESSAGE_RESULT_GUILDWAR_RESULT_ATTACK	= 0x1427,

		// 전투 로그
		CGNETMESSAGE_REQUEST_GUILDWAR_GET_BATTLE_LOG	= 0x1428,
		CGNETMESSAGE_RESULT_GUILDWAR_GET_BATTLE_LOG	= 0x1429,

		// 랭킹 리스트
		CGNETMESSAGE_REQUEST_GUILDWAR_RANK_LIST	= 0x142A,
		CGNETMESSAGE_RESULT_GUILDWAR_RANK_LIST	= 0x142B,

		//길드 스킬 
		CGNETMESSAGE_REQUEST_GUILD_SKILL_IS_AUTO    = 0x142C, //길드 스킬 자동세팅 요청
		CGNETMESSAGE_RESULT_GUILD_SKILL_IS_AUTO     = 0x142D, //길드 스킬 자동세팅 응답

		// 친구 요청 개수
		CGNETMESSAGE_RESULT_FRIEND_REQUEST_SEND_LIST	= 0x1404,	// 내가 보낸 친구 요청 리스트

		// 서버 그룹 SYSTEM
		// LobbyDBServer <-> RouterServer
		CGNETMESSAGE_NOFITY_DISCONNECT_GAMESERVER_USER			= 0x1480,	// 게임 서버에 접속 중인 유저 블럭 통지

		// LobbyDBServer <-> RouterServer &   LobbyServer
		CGNETMESSAGE_HEART_BEAT					= 0x1481,	// 그룹 서버에서 정기적으로 수행

		// LobbyServer <-> RouterServer		(디비 갱신할 때, 라우터 서버를 거쳐서 SubMaster 에게 넘겨준다.)
		// LobbyServer <-> SubMaster
		CGNETMESSAGE_INFINITE_WAR_INDIVIDUAL_RANK_INFO			= 0x1482,	// 인피니티 워 랭크 정보 통지 요청

		CGNETMESSAGE_INFINITE_WAR_STANDARD_POINTS				= 0x1483,	// 인피니티 현재 포인트 요청

		CGNETMESSAGE_NOTIFY_FULL_CHAT_CHANNEL			= 0x1484,
		CGNETMESSAGE_REQUEST_DELETE_ITEM				= 0x1485, // 아이템 삭제 요청
		CGNETMESSAGE_RESULT_DELETE_ITEM					= 0x1486,

		//--------------------------------------------------
		// Server to Client 관련 (GS -> RS -> SM -> CL)
		//--------------------------------------------------
		CGNETMESSAGE_NOFITY_GAMESERVER_USER_COUNT 				= 0x1487,	// 각 GameServer 의 유저 수 통지  

		CGNETMESSAGE_NOFITY_CONNECTED_RANK_SERVER 				= 0x1488,	// 게임 서버 Rank 서버 접속 통지

		CGNETMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO			= 0x148B,	// 몬스터 아레나 개인전 랭킹 정보 (1~50등 + 나) 통지

		CGNETMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO		= 0x148C,	// 몬스터 아레나 개인전 랭킹 주간 랭킹 정보 (1~50등 + 나) 통지

		CGNETMESSAGE_NOFITY_CALC_TIME							= 0x148E,	// 언어별 시간설정 정보 통지

//-----------------------------------------------------------------
// 보스 레이드 이벤트
//-----------------------------------------------------------------
		CGNETMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST = 0x148F, 
		CGNETMESSAGE_RESULT_BOSS_RAID_OPENED_LIST = 0x1490,  

		CGNETMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST = 0x1491,
		CGNETMESSAGE_RESULT_BOSS_RAID_SHARED_LIST = 0x1492, 

		CGNETMESSAGE_REQUEST_BOSS_RAID_OPEN = 0x1493, // 보스 레이드 오픈 요청
		CGNETMESSAGE_RESULT_BOSS_RAID_OPEN = 0x1494,

		CGNETMESSAGE_REQUEST_BOSS_RAID_SHARE = 0x1495, // 보스 레이드 공유 요청
		CGNETMESSAGE_RESULT_BOSS_RAID_SHARE = 0x1496,

		CGNETMESSAGE_REQUEST_BOSS_RAID_JOIN = 0x1497,
		CGNETMESSAGE_RESULT_BOSS_RAID_JOIN = 0x1498,

		CGNETMESSAGE_REQUEST_BOSS_RAID_UNJOIN = 0x1499,
		CGNETMESSAGE_RESULT_BOSS_RAID_UNJOIN = 0x149A,

		CGNETMESSAGE_REQUEST_BOSS_RAID_DETAIL_INFO = 0x149B,  // 보스 레이드 상세정보 요청, 결과값
		CGNETMESSAGE_RESULT_BOSS_RAID_DETAIL_INFO = 0x149C,

		CGNETMESSAGE_REQUEST_BOSS_RAID_HISTORY = 0x149D,      // 공유된 보스 레이드 히스토리 요청, 결과 SharedUID로 요청, BossRaidEvent는 "참여한" 히스토리만 필요하기 때문
		CGNETMESSAGE_RESULT_BOSS_RAID_HISTORY = 0x149E,

		// 길드 직위 변경
		CGNETMESSAGE_REQUEST_GUILD_CLASS_CHANGE			= 0x149F,
		CGNETMESSAGE_RESULT_GUILD_CLASS_CHANGE			= 0x14A0,

		// 길드 포인트 기부
		CGNETMESSAGE_REQUEST_GUILD_POINT_DONATION		= 0x14A1,
		CGNETMESSAGE_RESULT_GUILD_POINT_DONATION		= 0x14A2,

		// 길드 출석
		CGNETMESSAGE_REQUEST_GUILD_ATTENDANCE			= 0x14A3,
		CGNETMESSAGE_RESULT_GUILD_ATTENDANCE			= 0x14A4,

		CGNETMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD = 0x14A5, // 길드 가입 신청 취소
		CGNETMESSAGE_RESULT_CANCEL_REQUEST_JOIN_GUILD = 0x14A6,  

		// LobbyDBServer <-> RouterServer &   LobbyServer
		CGNETMESSAGE_NOFITY_CALC_TIME_REDIS						= 0x14A7,

		// LobbyDBServer <-> RouterServer &   LobbyServer
		CGNETMESSAGE_REQUEST_BOT_LIST_REDIS						= 0x14A8,

		CGNETMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST = 0x14A9, // 보스 레이드 이벤트 참여자 리스트 요청
		CGNETMESSAGE_RESULT_BOSS_RAID_JOINER_LIST = 0x14AA, // 보스 레이드 이벤트 참여자 리스트 응답

		/// <summary>
		/// This check runs on a schedule over game server connections, as its description says.
		/// Handlers should treat it as repeating, not as a one-time event.
		/// </summary>
		CGNETMESSAGE_NOFITY_ACCOUNT_GUILD						= 0x14AB,	// GS 연결 시에 각각의 계정 정보에서 길드 정보를 정기적으로 체크하는 메시지

		// GameServer -> LobbyServer
		CGNETMESSAGE_REQUEST_GUILD_SKILL_USE		= 0x14AC, //길드 스킬 사용 요청
		CGNETMESSAGE_RESULT_GUILD_SKILL_USE			= 0x14AD, //길드 스킬 사용 응답

		CGNETMESSAGE_REQUEST_UPDATE_BM_INFO			= 0x14B0,
		CGNETMESSAGE_RESULT_UPDATE_BM_INFO			= 0x14B1,

		CGNETMESSAGE_NOFITY_SET_CHATTING_BLOCK 		= 0x14B2, // 채팅 블럭 설정

		CGNETMESSAGE_REQUEST_RANK_DETAILINFO = 0x14B3,
		CGNETMESSAGE_RESULT_RANK_DETAILINFO	= 0x14B4,

		// 보스 레이드 이벤트에서 길드보스 강림
		CGNETMESSAGE_REQUEST_GUILD_BOSS_CALL = 0x14B7, // 길드 보스 요청
		CGNETMESSAGE_RESULT_GUILD_BOSS_CALL	= 0x14B8, // 길드 보스 강림

		// 데일리 던전 오픈 조건
		CGNETMESSAGE_REQUEST_IS_JUNG_SANG				= 0x14B9,
		CGNETMESSAGE_RESULT_IS_JUNG_SANG				= 0x14BA,

		CGNETMESSAGE_REQUEST_RESET_DAYDUNGEON			= 0x14BB,
		CGNETMESSAGE_RESULT_RESET_DAYDUNGEON			= 0x14BC,

		//-----------------------------------------------------------------
		// 실시간 네트워크 (방, 로비, 전투)
		//-----------------------------------------------------------------
		CGNETMESSAGE_NOTIFY_NET_USER_INFO			= 0x3200,
		CGNETMESSAGE_NOTIFY_NET_ROOM_INFO			= 0x3201,
		CGNETMESSAGE_NOTIFY_NET_SERVER_INFO			= 0x3202,
		CGNETMESSAGE_NOTIFY_NET_USER_DISCONNECT		= 0x3203,
		CGNETMESSAGE_NOTIFY_NET_USER_RECONNECT		= 0x3204,
		CGNETMESSAGE_NOTIFY_NET_STATUS_ROOM			= 0x3205,
		CGNETMESSAGE_NOTIFY_NET_SVR_ALL_LOAD		= 0x3206,
		CGNETMESSAGE_NOTIFY_NET_SVR_CLEAR_ROOM		= 0x3207,
		CGNETMESSAGE_NOTIFY_NET_STAGE_RAID_CLEAR	= 0x3208,
		CGNETMESSAGE_NOTIFY_NET_STAGE_RAID_TIMEOUT	= 0x3209,

		/// <summary>
		/// The realtime room and lobby codes sit in the 0x31xx range, and the room notifications
		/// sit in 0x32xx and 0x33xx.
		/// </summary>
		CGNETMESSAGE_REQUEST_NET_ENTER_LOBBY		= 0x310A,
		CGNETMESSAGE_RESULT_NET_ENTER_LOBBY			= 0x310B,
		CGNETMESSAGE_REQUEST_NET_EXIT_LOBBY			= 0x310C,
		CGNETMESSAGE_RESULT_NET_EXIT_LOBBY			= 0x310D,
		CGNETMESSAGE_REQUEST_NET_USER_INFO_SERVER	= 0x310E,
		CGNETMESSAGE_RESULT_NET_USER_INFO_SERVER	= 0x310F,
		CGNETMESSAGE_REQUEST_NET_SVR_CREATE_ROOM	= 0x3110,
		CGNETMESSAGE_RESULT_NET_SVR_CREATE_ROOM		= 0x3111,
		CGNETMESSAGE_REQUEST_NET_SVR_EXIT_ROOM		= 0x3112,
		CGNETMESSAGE_REQUEST_NET_SVR_DESTROY_ROOM	= 0x3113,
		CGNETMESSAGE_REQUEST_NET_CREATE_ROOM		= 0x3114,
		CGNETMESSAGE_REQUEST_NET_ENTER_ROOM			= 0x3115,
		CGNETMESSAGE_REQUEST_NET_STATUS				= 0x3116,
		CGNETMESSAGE_REQUEST_NET_EXIT_ROOM			= 0x3117,
		CGNETMESSAGE_RESULT_NET_EXIT_ROOM			= 0x3118,
		CGNETMESSAGE_REQUEST_NET_ENTER_RANDOM_ROOM	= 0x3119,
		CGNETMESSAGE_RESULT_NET_ENTER_RANDOM_ROOM	= 0x311A,
		CGNETMESSAGE_REQUEST_NET_CANCLE_RANDOM_ROOM	= 0x311B,
		CGNETMESSAGE_RESULT_NET_CANCLE_RANDOM_ROOM	= 0x311C,
		/// <summary>
		/// The two stage raid reward requests have no RESULT pair in this enum.
		/// </summary>
		CGNETMESSAGE_REQUEST_STAGE_RAID_REWARD		= 0x311D,
		CGNETMESSAGE_REQUEST_STAGE_RAID_HUNT_REWARD	= 0x311E,
		CGNETMESSAGE_REQUEST_NET_STAGE_RAID_REWARD_COUNT	= 0x311F,
		CGNETMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL	= 0x3120,
		CGNETMESSAGE_RESULT_NET_STAGE_RAID_REVIVAL	= 0x3121,
		CGNETMESSAGE_REQUEST_NET_ENTER_BATTLE		= 0x3128,
		CGNETMESSAGE_RESULT_NET_ENTER_BATTLE		= 0x3129,
		CGNETMESSAGE_NOTIFY_NET_ALL_LOAD			= 0x312A,
		CGNETMESSAGE_NOTIFY_NET_TICKS				= 0x312B,
		CGNETMESSAGE_NOTIFY_NET_CHANGE_MOVING		= 0x312C,
		CGNETMESSAGE_NOTIFY_NET_EXCUTE_ACTION		= 0x312D,
		CGNETMESSAGE_NOTIFY_NET_STAGE_EVENT			= 0x312E,
		CGNETMESSAGE_NOTIFY_NET_MONSTER_DIE_INFO	= 0x312F,
		CGNETMESSAGE_NOTIFY_NET_HUNTER_DIE_INFO		= 0x3130,
		CGNETMESSAGE_RESULT_NET_TICKS				= 0x3131,
		/// <summary>
		/// This member is apart from CGNETMESSAGE_NOTIFY_NET_CHANGE_MOVING (0x312C); the two names
		/// differ only by NET and carry different values.
		/// </summary>
		CGNETMESSAGE_NOTIFY_CHANGE_MOVING			= 0x3301,
		CGNETMESSAGE_NOTIFY_EXCUTE_ACTION			= 0x3303,
		CGNETMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME	= 0x1601,
		CGNETMESSAGE_RESULT_CHANGE_ACCOUNT_NICKNAME	= 0x1602,
		CGNETMESSAGE_REQUEST_GUILD_NAME_CHANGE		= 0x1603,
		CGNETMESSAGE_RESULT_GUILD_NAME_CHANGE		= 0x1604,
		CGNETMESSAGE_REQUEST_LEVUP_REWARD			= 0x1605,
		CGNETMESSAGE_RESULT_LEVUP_REWARD			= 0x1606,
		CGNETMESSAGE_REQUEST_QUESTSTORY_REWARD		= 0x1607,
		CGNETMESSAGE_RESULT_QUESTSTORY_REWARD		= 0x1608,
		CGNETMESSAGE_REQUEST_QUESTSTORY_UPDATE		= 0x1609,
		CGNETMESSAGE_RESULT_QUESTSTORY_UPDATE		= 0x160A,
		CGNETMESSAGE_REQUEST_GUARDIAN_EXCEED		= 0x160B,
		CGNETMESSAGE_RESULT_GUARDIAN_EXCEED			= 0x160C,
		CGNETMESSAGE_REQUEST_SAVE_DATA				= 0x160D,
		CGNETMESSAGE_RESULT_SAVE_DATA				= 0x160E,
		CGNETMESSAGE_REQUEST_LOAD_DATA				= 0x160F,
		CGNETMESSAGE_RESULT_LOAD_DATA				= 0x1610,
		CGNETMESSAGE_RESULT_UNDER_PRISON_CLEAR		= 0x1611,
		CGNETMESSAGE_REQUEST_BUY_CASH_NATIVE		= 0x1612,
		/// <summary>
		/// The payload after the 6-byte head is a Snappy-compressed packet with its own head.
		/// </summary>
		CGNETMESSAGE_SNAPPY							= 0x1613,
		/// <summary>
		/// Not sent: a waiter with this result protocol accepts any of its resultProtocols.
		/// </summary>
		MANY_RESULT									= 0x1614,
		// Royal (DominateMode) packets on its own socket.
		Request_royal_Login							= 0x1621,
		Result_royal_Login							= 0x1622,
		Notify_royal_Start							= 0x1623,
		Request_royal_RegenMonster					= 0x1624,
		Request_royal_DieInfo						= 0x1625,
	}
}
