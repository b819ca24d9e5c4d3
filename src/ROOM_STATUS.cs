/// <summary>
/// Party room status (CRoom.roomStatus).
/// </summary>
public enum ROOM_STATUS
{
	ROOM_STATUS_PLAY,
	ROOM_STATUS_END,
}
