/*
 * An item sale entry holds an id, a count and a price, read and written in the same order.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;

public class SELL_ITEMS_INFO
{
	public long eidItem;
	public short sItemSellCount;
	public int nItemSellPrice;
	
	#region CLASS_METHOD
	//==================================================================================
	public SELL_ITEMS_INFO() {}
	public SELL_ITEMS_INFO( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}
	
	/// <summary>
	/// Returns the advanced cursor for reading the next entry.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		eidItem					= TG.ByteToENTITY_ID( data, ref bytePosition );
		sItemSellCount			= TG.ByteToSHORT( data, ref bytePosition );
		nItemSellPrice			= TG.ByteToint( data, ref bytePosition );

		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( eidItem ) );
		// sItemSellCount is a short, so ToByte writes eight, two and four bytes, 14 in all.
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( sItemSellCount ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( nItemSellPrice ) );
		
		return s.ToArray();
	}
	
	#endregion CLASS_METHOD
}
