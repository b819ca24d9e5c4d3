/*
 * Holds a type, id and version triple and converts it to and from three consecutive 32-bit
 * integers in machine byte order. ByteToClass reads them from a shared buffer, and ToByte writes
 * them in the same order.
 */
using UnityEngine;
using System;
using System.IO;

public class IDENTIFICATION_INFO
{
    public int iType;
    public int iID;
    public int iVersion;

    /// <summary>
    /// Reads 12 bytes from _startIndex and returns the offset just past them. _startIndex itself is
    /// not advanced despite being ref, so callers must use the return value.
    /// </summary>
    public int ByteToClass(byte[] data, ref int _startIndex)
    {
        int bytePosition = _startIndex;

        iType = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        iID = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);
        iVersion = BitConverter.ToInt32(data, bytePosition);
        bytePosition += sizeof(Int32);


        return bytePosition;
    }
    public byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(iType));
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(iID));
        Server.MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(iVersion));
        return stream.ToArray();
    }
}
