/// <summary>
/// Party room command sent by a member or the master.
/// </summary>
public enum ROOM_COMMAND
{
	ROOM_COMMAND_NOT_READY,
	ROOM_COMMAND_READY,
	ROOM_COMMAND_KICK,
	ROOM_COMMAND_CLOSE,
	ROOM_COMMAND_OPEN,
	ROOM_COMMAND_START,
}
