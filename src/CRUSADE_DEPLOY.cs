/*
 * One deploy slot record, decoded from and encoded to bytes in the same field order: deployIndex,
 * type, eid, hp.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;


public class CRUSADE_DEPLOY
{
	public int	deployIndex;
	public int	type;
	public long	eid;
	public float	hp;
	
	#region CLASS_MEATHOD
	//==================================================================================
	public CRUSADE_DEPLOY() { }
	public CRUSADE_DEPLOY( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}
	
	/// <summary>
	/// Advances the shared cursor and returns it, so a caller can read the next record from the
	/// same buffer.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		deployIndex 	= TG.ByteToint( data, ref bytePosition );
		type  = TG.ByteToint( data, ref bytePosition );  
		eid  = TG.ByteToENTITY_ID( data, ref bytePosition );
		hp	 = TG.ByteTofloat( data, ref bytePosition );

		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( deployIndex ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( type ) );
		// eid is a long and takes eight bytes; with two ints and a float, ToByte returns 20 bytes.
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( eid ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( hp ) );

		return s.ToArray();
	}
	
	#endregion CLASS_MEATHOD
}
