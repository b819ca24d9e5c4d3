/// <summary>
/// Party room command sent by a member or the master; 2 is the load (ServerMessage.StartSendLoad)
/// and 6 the start (ServerMessage.SendRoomCommandStart).
/// </summary>
public enum ROOM_COMMAND
{
	ROOM_COMMAND_NOT_READY,
	ROOM_COMMAND_READY,
	ROOM_COMMAND_KICK = 3,
	ROOM_COMMAND_CLOSE,
	ROOM_COMMAND_OPEN,
	ROOM_COMMAND_START = 6,
}
