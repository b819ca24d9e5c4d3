/*
 * Several player records are turned into and back from bytes or text here. BR_REWARD_INFO fills a
 * list of BR_JOINER_INFO from one '&'-separated string, and each joiner's nType is a set of flags
 * read through the Is*User tests. BR_JOINER_INFO_2 is a separate binary record whose ByteToClass
 * and ToByte use the same field order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Server;

public class BR_JOINER_INFO
{
	public long eidUser;
	public string strNickname;
	public int  nDamagedBossHP;
	
	/// <summary>
	/// Each flag sits in its own hex digit, so several can be combined in nType; REWARD_NORMAL is
	/// zero and marks no flag set.
	/// </summary>
	public const int REWARD_NORMAL		= 0x00;
	public const int REWARD_OPENER		= 0x10;
	public const int REWARD_FINISH		= 0x100;
	public const int REWARD_FIRST		= 0x1000;
	public const int REWARD_SECOND		= 0x10000;
	public const int REWARD_THIRD		= 0x100000;
	public const int REWARD_FOURTH		= 0x1000000;
	public const int REWARD_FIFTH		= 0x10000000;
	
	
	public int nType;
	
	public BR_JOINER_INFO()
	{
	}
	
	public bool IsJoinUser()
	{
		// Returns true for every instance, whatever nType holds.
		return true;
	}
	
	/// <summary>
	/// Each test masks nType with one flag and compares the result with that flag; for nType 0x1010
	/// only IsOpenUser and IsFirstUser return true.
	/// </summary>
	public bool IsOpenUser()
	{
		return (REWARD_OPENER == (nType & REWARD_OPENER));
	}
	public bool IsFirstUser()
	{
		return (REWARD_FIRST == (nType & REWARD_FIRST));
	}
	public bool IsSecondUser()
	{
		return (REWARD_SECOND == (nType & REWARD_SECOND));
	}
	public bool IsThirdUser()
	{
		return (REWARD_THIRD == (nType & REWARD_THIRD));
	}
	
	public bool IsFOURTHUser()
	{
		return (REWARD_FOURTH == (nType & REWARD_FOURTH));
	}
	
	public bool IsFIFTHUser()
	{
		return (REWARD_FIFTH == (nType & REWARD_FIFTH));
	}
	
	public bool IsFinshUser()
	{
		return (REWARD_FINISH == (nType & REWARD_FINISH));
	}
}

public class BR_REWARD_INFO
{
	public int BossID;
	public int BossMaxHP;
	
	public List<BR_JOINER_INFO> lstJoiner;
	
	public BR_REWARD_INFO()
	{
		lstJoiner = new List<BR_JOINER_INFO>();
	}
	
	/// <summary>
	/// Expects BossID&amp;BossMaxHP&amp;count followed by four tokens per joiner: id, nickname,
	/// damage and type. At starts on the count token and is pre-incremented before each read, so
	/// "7&amp;1000&amp;1&amp;42&amp;Ann&amp;300&amp;16" yields one joiner with type 16, an opener.
	/// A nickname containing '&amp;' would split into extra tokens.
	/// </summary>
	public bool ParseFromString( string str )
	{
		lstJoiner.Clear();
		
		bool bRet = true;
		
		try
		{
			string[] tokens = str.Split('&');
			
			BossID = int.Parse( tokens[0] );
			BossMaxHP = int.Parse( tokens[1] );
			int cont = int.Parse( tokens[2] );
			int At = 2;
			for(int i=0; i < cont; i++)
			{
				BR_JOINER_INFO info = new BR_JOINER_INFO();
				info.eidUser = long.Parse ( tokens[++At] );
				info.strNickname = tokens[++At];
				info.nDamagedBossHP = int.Parse ( tokens[++At] );
				info.nType = int.Parse ( tokens[++At] );
				
				lstJoiner.Add( info );
			}
		}
		catch( System.Exception )
		{
			// A null string, a missing token or a non-number all end here and return false;
			// joiners parsed before the failure stay in lstJoiner.
			bRet = false;
		}
		
		return bRet;
	}
}


public class BR_JOINER_INFO_2
{
	public string strNickName;
	public int	nDamagedBossHP;
	public int  nJoinCount;
	
	public BR_JOINER_INFO_2( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}
	
	/// <summary>
	/// Reads nickname, damage and join count in the order ToByte writes them, moves bytePosition
	/// past them and returns its new value.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		strNickName = TG.ByteToVariableSizeUnicodeString( data, ref bytePosition );		
		nDamagedBossHP = TG.ByteToint(  data, ref bytePosition );
		nJoinCount = TG.ByteToint(  data, ref bytePosition );
		
		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		MsgStruct.AddMemoryStream( s, TG.ToByteVariableSizeUnicodeCharArray( strNickName ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(nDamagedBossHP ));
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(nJoinCount ));
		return s.ToArray();
	}
}
