using UnityEngine;

// 캐릭터 클래스 타입
public enum CHARACTER_CLASS_TYPE
{
	/// <summary>
	/// ePUBLIC is -1, outside the class range; eCLASSTYPENUM counts the real classes 0 to 2.
	/// </summary>
	ePUBLIC			= -1,
	eWARRIOR		= 0,
	eARCHER			= 1,
	eMAGICIAN		= 2,
	eCLASSTYPENUM	= 3,
};


public enum EOPERATION
{
	OPERATION_UNKNOWNED			= 1,		// 알 수 없는 오류
	OPERATION_USER_ENTER		= 2,		// 사용자 입장
	OPERATION_LOAD_CHARACTER	= 3,		// 캐릭터 로드
	OPERATION_CHARACTER_NEW		= 4,		// 캐릭터 생성
	OPERATION_CHARACTER_DELETE	= 5,		// 캐릭터 삭제
};

// 닉네임 체크 결과 타입
public enum CHECK_NICKNAME_RESULT_TYPE
{
	eERROR				= 0,
	eVALID				= 1,
	eDUPLICATE			= 2,
	eSPECIAL_CHARACTER	= 3,
	ePROHIBIT_WORD		= 4,
	eSLANG				= 5,
};

internal enum CHAT_MSG_TYPE
{
	CHAT_MSG_TYPE_NORMAL,
	CHAT_MSG_TYPE_NOTICE,
	CHAT_MSG_TYPE_BLOCK,
	CHAT_MSG_TYPE_GUILD_NOTICE,
};

// 금액을 푸시할때는 이넘정보를 봐야함.
public enum ECashType
{
	/// <summary>
	/// Value 5 is skipped and eSTAMINA is pinned to 7, so eHUNTER_POINT is 8 and eCashEnd is 9.
	/// Stored numbers depend on these values.
	/// </summary>
	eNone = -1,

	eGOLD,				// 골드
	eCRYSTAL,			// 크리스탈
	eCRYSTAL_PAY,		// 유료 크리스탈
	eMEDAL,				// 명예의메달
	eItem,				// 아이템
	eSTAMINA = 7,		// 스태미나
	eHUNTER_POINT,		// 헌터 포인트

	eCashEnd,
};

// 푸시알람 활성화 옵션
internal enum DB_PUSH_SET
{
	/// <summary>
	/// Bit flags that can be combined in a single mask.
	/// </summary>
	DB_PUSH_GUERRILLA		= 0x01,
	DB_PUSH_BOSSRAID		= 0x02,
	DB_PUSH_GUILD_MSG		= 0x04,
	DB_PUSH_USER_MSG		= 0x08,
	DB_PUSH_STAGE_STAMINA	= 0x10,
};

// 토벌전 명령
internal enum CRUSADE_COMMAND
{
	CRUSADE_COMMAND_CHECK = 0,
	CRUSADE_COMMAND_START,
	CRUSADE_COMMAND_END,
	CRUSADE_COMMAND_HP_RECOVERY,
	CRUSADE_COMMAND_CASH_INIT,
};

// 토벌전 상태값.
internal enum CRUSADE_STATUS
{
	CRUSADE_STATUS_AVAILABLE_START = 0,
	CRUSADE_STATUS_STARTED,
	CRUSADE_STATUS_NOT_AVAILABLE_START,
	CRUSADE_STATUS_AVAILABLE_CASH_INIT,
};

// 국가 및 언어 번호 리스트
public enum COUNTRY_LANGUAGE
{
	/// <summary>
	/// Languages are numbered in steps of 100 and 0 means none set.
	/// </summary>
	COUNTRY_LANGUAGE_EMPTY		 =  0,
	COUNTRY_LANGUAGE_KOREAN		 =	100,
	COUNTRY_LANGUAGE_JAPANESE	 =	200,
	COUNTRY_LANGUAGE_ENGLISH	 =	300,
	COUNTRY_LANGUAGE_CHINESE_S	 =	400,
	COUNTRY_LANGUAGE_CHINESE_T	 =	500,
	COUNTRY_LANGUAGE_THAI		 =	600,
};

public enum ChannelTypeEnum
{
	Normal = 0,
	Guild = 1,
};


public enum DungeonQuestType
{
	None = 0,
	Attacked,
	LimitTime,
	MaxCombo,
	ClearRank,
	SurviveGuardian,
};
