/*
 * A friend's game summary is decoded from and encoded to bytes in matching order. The last play
 * time and the nickname come after the three short guardian values on the wire, even though the
 * fields are declared in another order. Both the timestamp and the nickname handle their own bytes
 * through their helpers.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;

public class FACEBOOK_FRIEND_GAMEINFO
{
	public long eidFind;
	public UInt64 nSNO;
	public int	cidPartnerGuardian;
	public short sPartnerGuardianLev;
	public short sPartnerGuardianSkillLev;
	public short sPartnerGuardianAwakeLev;
	public string strNickName;    
	/// <summary>
	/// Created with the object so ByteToClass can fill it in place.
	/// </summary>
	public DBTIMESTAMP dtLastGamePlayTime = new DBTIMESTAMP();
	#region CLASS_METHOD
	//==================================================================================
	public FACEBOOK_FRIEND_GAMEINFO( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}
	
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		eidFind = TG.ByteToENTITY_ID( data, ref bytePosition ); 
		nSNO = TG.ByteToUInt64( data, ref bytePosition );
		cidPartnerGuardian = TG.ByteToCLASS_ID( data, ref bytePosition );  
		sPartnerGuardianLev = TG.ByteToSHORT( data, ref bytePosition );
		sPartnerGuardianSkillLev = TG.ByteToSHORT( data, ref bytePosition );  
		sPartnerGuardianAwakeLev = TG.ByteToSHORT( data, ref bytePosition );
		// The timestamp reads its own bytes and moves the shared cursor before the nickname is
		// read.
		dtLastGamePlayTime.ByteToClass( data, ref bytePosition );  
		// The nickname uses a fixed width of 33, passed to both TG helpers; the reader and the
		// writer need the same width to stay aligned.
		strNickName = TG.ByteToFixedSizeUnicodeCharArray( data, ref bytePosition, 33 );
		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(eidFind) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(nSNO) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(cidPartnerGuardian) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(sPartnerGuardianLev) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(sPartnerGuardianSkillLev) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(sPartnerGuardianAwakeLev) );
		MsgStruct.AddMemoryStream( s, dtLastGamePlayTime.ToByte() );
		MsgStruct.AddMemoryStream( s, TG.ToByteFixedSizeUnicodeCharArray(strNickName, 33 ) );
		return s.ToArray();
	}
	
	#endregion CLASS_METHOD
}
