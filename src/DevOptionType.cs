/*
 * Indexes developer options; StartIndex and LastIndex bracket the real entries, so the real
 * options run from zero up to LastIndex minus one.
 */
using UnityEngine;

public enum DevOptionType
{
	/// <summary>
	/// Being -1 makes the next member, MosnterLog, equal zero.
	/// </summary>
	StartIndex = -1,
	
	MosnterLog,
	PlayerLog,
	AutoStartP2pStage,
	AutoStartP2pBossraid,
	StopBossRaidAppearAnimation,
	ShowForwardLog,
	RealTimeBattleAutoConnect,

	StateChangeLog,

	ShowFsmLoopAlive,
	ShowHunterAnimationLog,
	ShowGameStateLog,
	ShowMonsterCurrentAttackLog,

	ShowHunterActionSendLog,
	ShowHunterMoveLog,

	ShowStageEventLog,

    MonsterRandomLogShow,
    MonsterReceiveMessageShow,
	TimeScaleShow,
	IsFight,

	HunterFsmChange,
	MonsterFsmChange,
	GuardianFsmChange,
	HP,

    ignoreTimeOutStageRaid,

    RecordLogString,
    UserNumberFolder,
	DisableAutoReconnectingMatchingServer,
	ShowRoyalEnemyDeck,
	DominateStopRespawn,
	SaveRigidbody,
	/// <summary>
	/// Sits last, so its value equals the count of options before it.
	/// </summary>
	LastIndex,
};
