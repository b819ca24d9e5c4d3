/// <summary>
/// Chat type of a sent message: 10 is a party play message, shown without the sender name.
/// </summary>
public enum ChatKind
{
	JoinWaitRoom = 10,
}
