/// <summary>
/// Where the user is playing, as reported to the server.
/// </summary>
public enum EInGameState
{
	Stage,
	PartyPlay,
	Infinity,
	MonsterChallenge,
	BossRaid,
	GuildWar,
}
