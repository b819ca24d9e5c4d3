/// <summary>
/// Guild constants of the server layout.
/// </summary>
public static class GUILD
{
	/// <summary>Characters of a nickname field in guild records (fixed size, NUL padded).</summary>
	public const int CHAR_NAME_NOT_NULL_SIZE = Definition.MAX_NICKNAME_WORDS;
	/// <summary>Characters of a guild name field in guild records (fixed size, NUL padded).</summary>
	public const int CHAR_GUILDNAME_NOT_NULL_SIZE = Definition.MAX_GUILDNAME_WORDS;

	/// <summary>
	/// Guild membership state (DATA_GUILD_INFO.nState, an int): 0 no guild, 1 in a guild (the
	/// creator too), 2 join requested (the state that clears nClass).
	/// </summary>
	public static class GUILD_STATE_TYPE
	{
		public const int GUILD_STATE_NOT_JOIN = 0;
		public const int GUILD_STATE_CREATER = 1;
		public const int GUILD_STATE_JOIN_REQUEST = 2;
	}
}
