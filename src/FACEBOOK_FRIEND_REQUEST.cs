/*
 * A friend request result is read as an unsigned 64-bit id then a short, and written back in the
 * same order as ten bytes.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;

public class FACEBOOK_FRIEND_REQUEST
{
	public ulong facebookUID;
	public short	nResult;
	#region CLASS_METHOD
	//==================================================================================
	public FACEBOOK_FRIEND_REQUEST( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}
	
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		// Returns the cursor after both fields so the next record can follow.
		facebookUID = TG.ByteToQWORD( data, ref bytePosition ); 
		nResult = TG.ByteToSHORT( data, ref bytePosition );

		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(facebookUID) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(nResult) );

		return s.ToArray();
	}
	
	#endregion CLASS_METHOD
}
