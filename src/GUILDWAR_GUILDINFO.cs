/*
 * One guild's war state covers its id, two nested lists, match ids at three depths, counters, ELO
 * and rank. ByteToClass and ToByte handle the fields in one fixed order, with BenList and CardList
 * reading and writing their own bytes inline between the ids. ToString prints the same fields, one
 * per line.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;

public class GUILDWAR_GUILDINFO
{
	public long GuildUID;
	/// <summary>
	/// Both lists are created with the object so ByteToClass can fill them in place.
	/// </summary>
	public GUILDWAR_BEN_LIST BenList = new GUILDWAR_BEN_LIST();
	public GUILDWAR_CARD_LIST CardList = new GUILDWAR_CARD_LIST();
	public long MatchGuildUID;
	public long MatchGuildUID_Depth1;
	public long MatchGuildUID_Depth2;
	public int NowScore;
	public int WinCount;
	public int LoseCount;
	public int DrawCount;
	public int LastOutcome;
	public float ELO;
	public int Rank;
	
	public GUILDWAR_GUILDINFO()
	{
	}
	
	public GUILDWAR_GUILDINFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}
	
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		GuildUID = TG.ByteToENTITY_ID( data, ref bytePosition );
		// The nested lists advance the same cursor, so the fields after them start wherever the
		// lists' data ends.
		BenList.ByteToClass( data, ref bytePosition );
		CardList.ByteToClass( data, ref bytePosition );
		MatchGuildUID = TG.ByteToENTITY_ID( data, ref bytePosition );
		MatchGuildUID_Depth1 = TG.ByteToENTITY_ID( data, ref bytePosition );
		MatchGuildUID_Depth2 = TG.ByteToENTITY_ID( data, ref bytePosition );
		NowScore = TG.ByteToint( data, ref bytePosition );
		WinCount = TG.ByteToint( data, ref bytePosition );
		LoseCount = TG.ByteToint( data, ref bytePosition );
		DrawCount = TG.ByteToint( data, ref bytePosition );
		LastOutcome = TG.ByteToint( data, ref bytePosition );
		ELO = TG.ByteTofloat( data, ref bytePosition );
		Rank = TG.ByteToint( data, ref bytePosition );
			
		
		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream stream = new MemoryStream();
		
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (GuildUID) );
		MsgStruct.AddMemoryStream( stream, BenList.ToByte() );
		MsgStruct.AddMemoryStream( stream, CardList.ToByte() );
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (MatchGuildUID) );		
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (MatchGuildUID_Depth1) );
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (MatchGuildUID_Depth2) );
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (NowScore) );
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (WinCount) );
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (LoseCount) );
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (DrawCount) );
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (LastOutcome) );
		// ELO is a float and goes out as four bytes; the int fields around it take four bytes each
		// and the ids eight.
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (ELO) );
		MsgStruct.AddMemoryStream( stream, BitConverter.GetBytes (Rank) );
		
		return stream.ToArray();
	}
	
	public override string ToString()
	{
		StringBuilder strBuilder = new StringBuilder();

		strBuilder.AppendFormat("GuildUID = {0}\n", GuildUID );
		strBuilder.Append( BenList.ToString() );
		strBuilder.Append( CardList.ToString() );
		strBuilder.AppendFormat("MatchGuildUID = {0}\n", MatchGuildUID );
		strBuilder.AppendFormat("MatchGuildUID_Depth1 = {0}\n", MatchGuildUID_Depth1 );
		strBuilder.AppendFormat("MatchGuildUID_Depth2 = {0}\n", MatchGuildUID_Depth2 );
		strBuilder.AppendFormat("NowScore= {0}\n", NowScore ); 
		strBuilder.AppendFormat("WinCount= {0}\n", WinCount );
		strBuilder.AppendFormat("LoseCount= {0}\n", LoseCount );
		strBuilder.AppendFormat("DrawCount= {0}\n", DrawCount );
		// LastOutcome is cast to GUILDWAR_WINDRAWLOSE, so the enum member name is printed, or the
		// plain number when no member has that value.
		strBuilder.AppendFormat("LastOutcome= {0}\n",(GUILDWAR_WINDRAWLOSE)LastOutcome );
		strBuilder.AppendFormat("ELO= {0}\n",ELO );
		strBuilder.AppendFormat("Rank= {0}\n",Rank );
		
		return strBuilder.ToString();
	}
};
