/*
 * A code entry holds a group code, a code and a count-prefixed list of strings, read from and
 * written to bytes in that order.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Text;
using Server;

[Serializable]
public class CodeItem
{
	public string m_GroupCode;
	public string m_Code;
	public List< string > m_Value = new List< string >( 10 );

	public CodeItem( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}

	public int ByteToClass( byte[] data, ref int bytePosition )
	{
		m_GroupCode = TG.ByteToVariableSizeUnicodeString( data, ref bytePosition );
		m_Code = TG.ByteToVariableSizeUnicodeString( data, ref bytePosition );
		
		// The count comes first; zero or a negative count reads no values.
		int count = TG.ByteToint( data, ref bytePosition );
		for( int i = 0; i < count; ++i )
		{
			// Values are appended, so calling ByteToClass again on the same object adds to the
			// list instead of replacing it.
			m_Value.Add( TG.ByteToVariableSizeUnicodeString( data, ref bytePosition ) );
		}
		
		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		MsgStruct.AddMemoryStream( s, TG.ToByteVariableSizeUnicodeCharArray( m_GroupCode ) );
		MsgStruct.AddMemoryStream( s, TG.ToByteVariableSizeUnicodeCharArray( m_Code ) );
		
		int count = m_Value.Count;
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( count ) );
		
		for( int i = 0; i < count; ++i )
		{			
			MsgStruct.AddMemoryStream( s, TG.ToByteVariableSizeUnicodeCharArray( m_Value[ i ] ) );
		}
		
		return s.ToArray();
	}
};
