namespace Server
{
	/// <summary>
	/// Chat or notice channel of a message shown in the chat window.
	/// </summary>
	public enum MessageType
	{
		ChatGroup,
		ServerNotice,
		ChannelNotice,
		GuildNotice,
		GameNotice,
		GameAlert,
		GameTip,
		PartyPlayAlarm,
	}
}
