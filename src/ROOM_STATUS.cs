/// <summary>
/// Party room status (CRoom.roomStatus); 0, the default, is a room not yet started.
/// </summary>
public enum ROOM_STATUS
{
	ROOM_STATUS_PLAY = 1,
	ROOM_STATUS_END,
}
