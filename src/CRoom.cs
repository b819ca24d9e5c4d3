/*
 * Room data received as bytes: CRoom.ByteToClass reads the room fields in a fixed order and then a
 * list of CRoomUser records, each of which reads an 8-byte uid and a status. CRoomUser can also
 * write itself back in the same layout.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Each value is a single bit, so they fit in the 16-bit field that CRoomUser writes.
/// </summary>
public enum ROOM_USER_STATUS
{
    NONE        = 0x0000,
    READY       = 0x0001,
    MASTER      = 0x0002,
    ROOM_USER_STATUS_LOAD         = 0x0004,
    ROOM_USER_STATUS_DISCONNECTED = 0x0008,
}

public class CRoomUser : IByteConvertable 
{
    public CRoomUser() { }

    UInt64 uid;
    public UInt64 Uid
    {
        get { return uid; }
        set { uid = value; }
    }

    ROOM_USER_STATUS status;
    public ROOM_USER_STATUS Status
    {
        get { return status; }
        // The setter is private, so outside code can only change the status through ByteToClass.
        private set { status = value; }
    }

    public Byte[] ToByte()
    {
        return AddMemoryStream(null).ToArray();
    }

    public MemoryStream AddMemoryStream(MemoryStream s )
    {
        if (s == null)
        {
            s = new MemoryStream();
        }

        Server.MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( uid ) );
        // Status goes out as 2 bytes, matching the ByteToWORD read in ByteToClass.
        Server.MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( ( UInt16 )status ) );
        
        return s;
    }

    public Int32 ByteToClass(Byte[] byteData, ref Int32 bytePosition)
    {
        uid = TG.ByteToQWORD( byteData, ref bytePosition );                // 8
        status = ( ROOM_USER_STATUS )TG.ByteToWORD( byteData, ref bytePosition );

        return bytePosition;
    }
}

public class CRoom
{
    public UInt32 roomCid;      // 방 정보 cid
    public UInt32 roomEid;      // 방 고유 id
    public Int32 gameType;      // MatchGameType
    public UInt16 isOpen;      // 거래소리스트에 open
    public UInt16 roomStatus;   // ROOM_STATUS
    public Time_t timeStart;    // 게임 시작 시간 
    public UInt64 master;         // 방장 uid
    public List<CRoomUser> users;

    public CRoom() { }

    public CRoom(Byte[] data, ref Int32 bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    public Int32 ByteToClass(Byte[] data, ref Int32 bytePosition)
    {
        roomCid = TG.ByteToDWORD(data, ref bytePosition);
        roomEid = TG.ByteToDWORD(data, ref bytePosition);
        gameType = TG.ByteToint(data, ref bytePosition);
        isOpen = TG.ByteToWORD(data, ref bytePosition);
        roomStatus = TG.ByteToWORD(data, ref bytePosition);
        timeStart.ByteToClass(data, ref bytePosition);
        master = TG.ByteToQWORD(data, ref bytePosition);
        users = TG.ByteToList<CRoomUser>(data, ref bytePosition);

        return bytePosition;
    }

    /// <summary>
    /// users must be set by ByteToClass first, since its Count is read here. The format puts isOpen
    /// at index 7, the last argument, so it prints fourth even though it is passed last.
    /// </summary>
    public override string ToString()
    {
        return string.Format("roomCid : {0}, roomeid : {1}, gameType : {2}, isOpen : {7}, roomStatus : {3}, timeStart : {4}, master : {5}, users : {6} ",
            roomCid, roomEid, (Server.MatchGameType)gameType, (ROOM_STATUS)roomStatus, timeStart.ToString(), master, users.Count, isOpen);
    }
}
