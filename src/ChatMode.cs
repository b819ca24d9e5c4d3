/// <summary>
/// Chat type of a sent message: 0 is ordinary public chat (the kind a chat block stops).
/// </summary>
public enum ChatMode
{
	Public = 0,
}
