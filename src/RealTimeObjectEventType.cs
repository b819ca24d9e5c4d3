/// <summary>
/// Real-time party play event codes relayed between players (Attackable.SendEvent).
/// </summary>
public enum RealTimeObjectEventType
{
	NONE,
	HunterDestinationChange,
	MonsterDestinationChange,
	AutoControllerChanged_true,
	AutoControllerChanged_false,
	HunterAttacked,
	MonsterAttacked,
	MonsterAttackChange,
	HunterFsmChange,
	StageRaidLoad,
	StageRaidBossLoad,
	StageRaidBossReadyToPlay,
	RequestStagePlayInfo,
	ResultStagePlayInfo,
	HPRecovery,
	MPRecovery,
}
