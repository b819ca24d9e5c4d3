/*
 * Defines server description records and their binary message layouts: a server id; a base record
 * with id, fixed-width name and status; a 16-byte IPv4 socket address; and subclasses that append
 * counts and an acceptor address. Each ByteToClass reads fields in order from an offset and
 * returns the offset just past them, so nested and derived records chain those return values.
 * ToByte writes the same fields in the same order. Integers go through BitConverter, so byte order
 * is the machine's. The chatting and log records add fields that neither method reads or writes.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Layout is 12 bytes: group, field, then code as unsigned. The constructors default group and
/// field to -1, and dwCode stays 0 until read.
/// </summary>
public class SERVER_ID
{
    public int iGroup;
    public int iField;
    public uint dwCode;

    public SERVER_ID()
        : this(-1, -1)
    {
    }
    public SERVER_ID(int p_iGroup)
        : this(p_iGroup, -1)
    {
    }
    public SERVER_ID(int p_iGroup, int p_iField)
    {
        iGroup = p_iGroup;
        iField = p_iField;
    }
    /// <summary>
    /// Leaves _startIndex unchanged; SERVER_INFO.ByteToClass continues from the returned offset.
    /// </summary>
    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = _startIndex;

        iGroup = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        iField = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        dwCode = BitConverter.ToUInt32(data, bytePosition);
        bytePosition += sizeof(UInt32);

        return bytePosition;
    }
    public byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(iGroup));
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(iField));
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(dwCode));
        return stream.ToArray();
    }
}

public class SERVER_INFO
{
    public const int SERVER_INFO_NAME_LENGTH = 64;

    /// <summary>
    /// Created up front so ByteToClass can fill it in place.
    /// </summary>
    public SERVER_ID idServer = new SERVER_ID();
    string strName = string.Empty;
    public SERVER_STATUS eStatus = SERVER_STATUS.SERVER_STATE_CLOSED;

    /// <summary>
    /// Throws for names longer than 64 characters. ByteToClass assigns strName directly and skips
    /// this check.
    /// </summary>
    public string StrName { get { return strName; } set { strName = value; if (strName.Length > SERVER_INFO_NAME_LENGTH) throw new Exception(string.Format("over flow SERVER_INFO_NAME_LENGTH")); } }

    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = _startIndex;

        bytePosition = idServer.ByteToClass(data, ref bytePosition);
        // bytePosition goes to the helper by ref and is then used as the status position, so the
        // helper must leave it just past the name.
        strName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, SERVER_INFO_NAME_LENGTH);
        // The raw int is cast with no range check, so unknown codes come through as unnamed enum
        // values.
        eStatus = (SERVER_STATUS)BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);

        return bytePosition;
    }
    /// <summary>
    /// Virtual so each subclass writes base.ToByte() first and appends its own fields after it.
    /// </summary>
    public virtual byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, idServer.ToByte());
        Server.MsgStruct.AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(strName, SERVER_INFO_NAME_LENGTH));
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes((int)eStatus));
        return stream.ToArray();
    }

}

/// <summary>
/// Holds the 16 raw bytes of an IPv4 socket address in a SocketAddress. Bytes are copied one by one
/// in both directions, so reading overwrites all 16, including the family bytes the constructor
/// set.
/// </summary>
public class SOCKADDR_IN
{
    public const int SockAddrSructureSize = 16;
    public SocketAddress socketAddress = new SocketAddress(AddressFamily.InterNetwork, SockAddrSructureSize);

	public SOCKADDR_IN(){}
	/// <summary>
	/// Takes the offset by value, so the caller learns no end offset; ByteToClass is used where
	/// more fields follow.
	/// </summary>
	public SOCKADDR_IN(byte[] data, int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}


    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = _startIndex;
        // Copying to a temporary first means Array.Copy throws before socketAddress changes when
        // fewer than 16 bytes remain.
        byte[] byte_data = new byte[SockAddrSructureSize];
        Array.Copy(data, bytePosition, byte_data, 0, SockAddrSructureSize);

        for (int i = 0; i < SockAddrSructureSize; i++)
            socketAddress[i] = byte_data[i];
        bytePosition += SockAddrSructureSize;

        return bytePosition;
    }
    public byte[] ToByte()
    {
        List<byte> stream = new List<byte>();

        for (int i = 0; i < SockAddrSructureSize; i++)
            stream.Add(socketAddress[i]);

        return stream.ToArray();
    }
}

/// <summary>
/// Layout: base record, index, then acceptor address, i.e. the base length plus 4 plus 16 bytes.
/// </summary>
public class GAMESERVER_INFO : SERVER_INFO
{
    public int iIndex;
    public SOCKADDR_IN addrAcceptor = new SOCKADDR_IN();

    /// <summary>
    /// This ByteToClass hides the base method rather than overriding it. A call through a
    /// SERVER_INFO reference therefore reads only the base fields, while ToByte, a true override,
    /// writes all of them.
    /// </summary>
    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = base.ByteToClass(data, ref _startIndex);

        iIndex = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        bytePosition = addrAcceptor.ByteToClass(data, ref bytePosition);

        return bytePosition;
    }
    public override byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, base.ToByte());
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(iIndex));
        Server.MsgStruct.AddMemoryStream(stream, addrAcceptor.ToByte());
        return stream.ToArray();
    }

}

/// <summary>
/// Layout: base record, user count, user maximum, then acceptor address. The login and host records
/// below use the same layout.
/// </summary>
public class LOGINDBSERVER_INFO : SERVER_INFO
{
    public int countUser;
    public int countUserMax;
    public SOCKADDR_IN addrAcceptor = new SOCKADDR_IN();


	public LOGINDBSERVER_INFO(){}
	/// <summary>
	/// Parses from offset 0, so data must begin with this record.
	/// </summary>
	public LOGINDBSERVER_INFO(byte[] data)
	{
        int bytePosition = 0;
		ByteToClass(data, ref bytePosition);
	}
    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = base.ByteToClass(data, ref _startIndex);

        countUser = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        countUserMax = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        bytePosition = addrAcceptor.ByteToClass(data, ref bytePosition);

        return bytePosition;
    }
    public override byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, base.ToByte());
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(countUser));
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(countUserMax));
        Server.MsgStruct.AddMemoryStream(stream, addrAcceptor.ToByte());

        return stream.ToArray();
    }

}
/// <summary>
/// Same layout and reading rules as LOGINDBSERVER_INFO.
/// </summary>
public class LOGINSERVER_INFO : SERVER_INFO
{
    public int countUser;
    public int countUserMax;
    public SOCKADDR_IN addrAcceptor = new SOCKADDR_IN();

	public LOGINSERVER_INFO()
	{	
	}
	
	public LOGINSERVER_INFO(byte[] data)
	{
        int bytePosition = 0;
		ByteToClass(data, ref bytePosition);
	}
    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = base.ByteToClass(data, ref _startIndex);

        countUser = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        countUserMax = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        bytePosition = addrAcceptor.ByteToClass(data, ref bytePosition);

        return bytePosition;
    }
    public override byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, base.ToByte());
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(countUser));
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(countUserMax));
        Server.MsgStruct.AddMemoryStream(stream, addrAcceptor.ToByte());

        return stream.ToArray();
    }

}
/// <summary>
/// Same layout and reading rules as LOGINDBSERVER_INFO.
/// </summary>
public class HOSTSERVER_INFO : SERVER_INFO
{
    public int countUser;
    public int countUserMax;
    public SOCKADDR_IN addrAcceptor = new SOCKADDR_IN();

	public HOSTSERVER_INFO()
	{	
	}
	
	public HOSTSERVER_INFO(byte[] data)
	{
        int bytePosition = 0;
		ByteToClass(data, ref bytePosition);
	}
    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = base.ByteToClass(data, ref _startIndex);

        countUser = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        countUserMax = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        bytePosition = addrAcceptor.ByteToClass(data, ref bytePosition);

        return bytePosition;
    }
    public override byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, base.ToByte());
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(countUser));
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(countUserMax));
        Server.MsgStruct.AddMemoryStream(stream, addrAcceptor.ToByte());

        return stream.ToArray();
    }

}
/// <summary>
/// Like the login layout but with a user count only: base record, count, acceptor address.
/// </summary>
public class FIELDSERVER_INFO : SERVER_INFO
{
    public int countUser;
    public SOCKADDR_IN addrAcceptor = new SOCKADDR_IN();

	public FIELDSERVER_INFO()
	{	
	}
	
	public FIELDSERVER_INFO(byte[] data)
	{
        int bytePosition = 0;
		ByteToClass(data, ref bytePosition);
	}
    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = base.ByteToClass(data, ref _startIndex);

        countUser = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        bytePosition = addrAcceptor.ByteToClass(data, ref bytePosition);

        return bytePosition;
    }
    public override byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, base.ToByte());
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(countUser));
        Server.MsgStruct.AddMemoryStream(stream, addrAcceptor.ToByte());

        return stream.ToArray();
    }

}
/// <summary>
/// Has no ByteToClass or ToByte of its own, so only the inherited base part is read or written.
/// </summary>
public class CHATTINGSERVER_INFO : SERVER_INFO
{
    public int iIndex;
    public int countUser;
    public int countUserMax;
    public int countChannel;
    public int countChannelMax;
    public SOCKADDR_IN addrAcceptorUser = new SOCKADDR_IN();
}

/// <summary>
/// iIndex is likewise outside the inherited layout.
/// </summary>
public class LOGSERVER_INFO : SERVER_INFO
{
    public int iIndex;
}
