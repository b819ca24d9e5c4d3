/// <summary>
/// State of a party play (stage raid) session.
/// </summary>
public enum GameState
{
	None,
	LocalGame,
	WaitMasterStartSignal,
	LoadComplete,
	WaitStageRaidBossLoad,
	Playing,
}
