/*
 * Stamina data for an id is two ints then a SYSTEMTIME refresh time, decoded and encoded in that
 * order.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;

public class WindowsDungeonStamina
{

	public int m_UID;

	public int m_Stamina;

	/// <summary>
	/// Created with the object so ByteToClass can fill it in place and ToByte can write it even for
	/// an instance built without bytes.
	/// </summary>
	public SYSTEMTIME m_StaminaRefreshTime = new SYSTEMTIME();

	#region CLASS_MEATHOD
	//===================================================================================
	public WindowsDungeonStamina()
	{
	}

	public WindowsDungeonStamina(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		m_UID					= TG.ByteToint( data, ref bytePosition );
		m_Stamina				= TG.ByteToint( data, ref bytePosition );
		// The time reads its own bytes and advances the shared cursor, so it stays after the two
		// ints.
		m_StaminaRefreshTime.ByteToClass( data, ref bytePosition );

		return bytePosition;
	}

	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_UID) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_Stamina) );
		MsgStruct.AddMemoryStream( s, m_StaminaRefreshTime.ToByte() );

		return s.ToArray();
	}
	#endregion //CLASS_MEATHOD
}
