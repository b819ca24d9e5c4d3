/// <summary>
/// Server state in the server list.
/// </summary>
public enum SERVER_STATUS
{
	SERVER_STATE_CLOSED,
}
