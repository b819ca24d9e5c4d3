/*
 * A quest entry is read from and written to bytes in one order. The expiry time sits third and is
 * handled by its own Time_t ByteToClass and ToByte, with the five ints for group, quest type,
 * action and target following it.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;


public class NEW_QUEST_INFO_ITEM
{
	public int		id;
	public int		value;
	public Time_t	expired;
	public int		groupId;
	public int		questType;
	public int		actionType;
	public int		targetValueId;
	public int		targetValueCount;
		
	#region CLASS_MEATHOD
	//==================================================================================
	public NEW_QUEST_INFO_ITEM() {}
	public NEW_QUEST_INFO_ITEM( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}

	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		// id is read through the class id helper but written by ToByte as a plain four-byte int.
		id		= TG.ByteToCLASS_ID( data, ref bytePosition );
		value	= TG.ByteToint( data, ref bytePosition );
		// expired fills itself from the buffer and advances the shared cursor, so the following
		// ints start right after its bytes.
		expired.ByteToClass( data, ref bytePosition); 
		groupId	 	= TG.ByteToint( data, ref bytePosition );  
		questType	= TG.ByteToint( data, ref bytePosition );  
		actionType	= TG.ByteToint( data, ref bytePosition );  
		targetValueId	= TG.ByteToint( data, ref bytePosition );  
		targetValueCount= TG.ByteToint( data, ref bytePosition );	 

		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( id ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( value ) );
		MsgStruct.AddMemoryStream( s, expired.ToByte() );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( groupId ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( questType ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( actionType ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( targetValueId ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( targetValueCount ) );

		return s.ToArray();
	}
	
	/// <summary>
	/// Assigns c's id, value, expired, questType, actionType and targetValueCount to this object;
	/// groupId and targetValueId keep their current values.
	/// </summary>
	public void Copy(NEW_QUEST_INFO_ITEM c)
	{
		id = c.id;
		value = c.value;
		expired = c.expired;
		questType = c.questType;
		actionType = c.actionType;
		targetValueCount = c.targetValueCount;
	}
	
	/// <summary>
	/// Prints the same six fields that Copy assigns, ending with a trailing comma and space.
	/// </summary>
	public override string ToString()
	{
		return string.Format("id : {0}, value : {1}, expired : {2}, questType : {3}, actionType: {4}, targetValueCount : {5}, ",
			id, value,  expired.ToString(), questType, actionType, targetValueCount );
	}
	
	#endregion CLASS_MEATHOD
}
