/*
 * Wraps a login name stored as a fixed-width field of LOGIN_ID_LENGTH. ByteToClass reads it from a
 * buffer at a ref offset, and ToByte writes it back.
 */
using UnityEngine;
using System.IO;
using Server;

public class LOGIN_ID
{
    public const int LOGIN_ID_LENGTH = 32;
    public string strID;

	public LOGIN_ID(){}
	
	public LOGIN_ID(string userName)
	{
		strID = userName;
	}
	
    /// <summary>
    /// The ref offset is handed straight to the helper and returned afterwards, so the caller's
    /// offset moves as well.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        strID = TG.ByteToFixedSizeASCIICharArray(data, ref bytePosition, LOGIN_ID_LENGTH);

        return bytePosition;
    }

    public byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(stream, TG.ToByteFixedSizeASCIICharArray(strID, LOGIN_ID_LENGTH));

        return stream.ToArray();
    }
}
