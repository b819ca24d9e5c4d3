/// <summary>
/// State of a party play (stage raid) session. A fresh PartyPlayManager holds the first member, and a
/// solo stage must not count as a network game (IsNetworkGameMode), so LocalGame comes first.
/// </summary>
public enum GameState
{
	LocalGame,
	None,
	WaitMasterStartSignal,
	LoadComplete,
	WaitStageRaidBossLoad,
	Playing,
}
