namespace Server
{
	/// <summary>
	/// Match mode of a room or a match request (CRoom.gameType).
	/// </summary>
	public enum MatchGameType
	{
		Arena,
		MonsterArena,
		MonsterArenaMatch,
		FriendShipMatch,
		Crusader,
		GuildWar,
	}
}
