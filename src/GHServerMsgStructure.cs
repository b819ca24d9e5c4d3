/*
 * Binary message records for quest story, under-prison and special attendance data, each read from
 * a byte array and written back to bytes. Each class reads its fields in a fixed order in
 * ByteToClass, moves the caller's shared bytePosition forward and returns it, so several records
 * can be parsed one after another from one buffer. ToByte appends the same fields in the same
 * order to a MemoryStream. Nested records and SYSTEMTIME values use their own ByteToClass and
 * ToByte. Read and write order must stay identical, or every later field in the buffer shifts.
 */
using System;
using System.IO;
using Server;

public class QUEST_STORY_USER_INFO
{
	public int						nGroupType;
	public int						nQuestID;
	public int						nAchieveCount;
	public short					sIsReward;
	////////////////////////////////////////////////////////////////////////////

	public QUEST_STORY_USER_INFO()
	{
	}

	/// <summary>
	/// Parses in place starting at bytePosition; the ref argument is moved past this record so the
	/// caller can go on to the next one.
	/// </summary>
	public QUEST_STORY_USER_INFO( byte[] data, ref int bytePosition)
	{
	   	ByteToClass(data, ref bytePosition);
	}
	
	/// <summary>
	/// Reads three ints and then a short; the returned value is the updated bytePosition.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		nGroupType = TG.ByteToint(data, ref bytePosition);
		nQuestID = TG.ByteToint(data, ref bytePosition);
		nAchieveCount = TG.ByteToint(data, ref bytePosition);
		sIsReward = TG.ByteToshort(data, ref bytePosition);
		return bytePosition;
	}
	
	/// <summary>
	/// Writes 4 + 4 + 4 + 2 = 14 bytes, in the same field order that ByteToClass reads them.
	/// </summary>
	public byte[]	ToByte()
	{
		MemoryStream s = new MemoryStream();
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nGroupType));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nQuestID));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nAchieveCount));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sIsReward));
		return s.ToArray();
	}
}

public class UNDER_PRISON_USER_INFO
{
	public int							cidServerID;	//   이것은 시스템에서 부여된 CLIENT_ID
	public int							nStageOrder;
	public int							cidClientID;	//   이것은 클라이언트가 보낸 CLIENT_ID
	public SYSTEMTIME					timeClearTime;
	////////////////////////////////////////////////////////////////////////////

	public UNDER_PRISON_USER_INFO()
	{
	}

	public UNDER_PRISON_USER_INFO( byte[] data, ref int bytePosition)
	{
	   	ByteToClass(data, ref bytePosition);
	}
	
	// 주의: UNDER_PRISON_USER_INFO는 packet structure 내부에서 사용되는 structure
	//       이 structure 안에 다른 structure이 들어있을 떈
	//       반드시 handwritten 코드로 ByteToClass를 작성해야 한다
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		// Both client ID fields go through ByteToCLASS_ID, while nStageOrder between them is a
		// plain int; keep this interleaving in step with ToByte.
		cidServerID = TG.ByteToCLASS_ID(data, ref bytePosition);
		nStageOrder = TG.ByteToint(data, ref bytePosition);
		cidClientID = TG.ByteToCLASS_ID(data, ref bytePosition);
		// The clear time is parsed in place by the SYSTEMTIME value itself, continuing from the
		// same position.
		timeClearTime.ByteToClass(data, ref bytePosition);
		return bytePosition;
	}
	
	public byte[]	ToByte()
	{
		MemoryStream s = new MemoryStream();
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidServerID));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nStageOrder));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidClientID));
		// The time bytes come from SYSTEMTIME.ToByte and follow the three ints.
		MsgStruct.AddMemoryStream(s, timeClearTime.ToByte());
		return s.ToArray();
	}
}

public class SPECIAL_ATTEND_USER_INFO
{
	public int								nDay;
	public SYSTEMTIME					timeReceiveTime;
	////////////////////////////////////////////////////////////////////////////

	public SPECIAL_ATTEND_USER_INFO()
	{
	}

	public SPECIAL_ATTEND_USER_INFO( byte[] data, ref int bytePosition)
	{
	   	ByteToClass(data, ref bytePosition);
	}
	
	// 주의: SPECIAL_ATTEND_USER_INFO는 packet structure 내부에서 사용되는 structure
	//       이 structure 안에 다른 structure이 들어있을 떈
	//       반드시 handwritten 코드로 ByteToClass를 작성해야 한다
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		nDay = TG.ByteToint(data, ref bytePosition);
		// The receive time is read right after the 4-byte day, from the same position.
		timeReceiveTime.ByteToClass(data, ref bytePosition);
		return bytePosition;
	}
	
	public byte[]	ToByte()
	{
		MemoryStream s = new MemoryStream();
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nDay));
		MsgStruct.AddMemoryStream(s, timeReceiveTime.ToByte());
		return s.ToArray();
	}
}

public class _SPECIAL_ATTEND_INFO_KEY
{
	public long						eidSpecialUID;
	public int						nDay;
	////////////////////////////////////////////////////////////////////////////

	public _SPECIAL_ATTEND_INFO_KEY()
	{
	}

	public _SPECIAL_ATTEND_INFO_KEY( byte[] data, ref int bytePosition)
	{
	   	ByteToClass(data, ref bytePosition);
	}
	
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		// The 64-bit ID comes first; ToByte writes it as 8 bytes from the long, then the 4-byte
		// day, 12 bytes in all.
		eidSpecialUID = TG.ByteToENTITY_ID(data, ref bytePosition);
		nDay = TG.ByteToint(data, ref bytePosition);
		return bytePosition;
	}
	
	public byte[]	ToByte()
	{
		MemoryStream s = new MemoryStream();
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidSpecialUID));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nDay));
		return s.ToArray();
	}
}

public class SPECIAL_ATTEND_INFO_HEAD
{
	/// <summary>
	/// Created here so that ByteToClass can fill the key in place without allocating it first.
	/// </summary>
	public _SPECIAL_ATTEND_INFO_KEY				sKey = new _SPECIAL_ATTEND_INFO_KEY();
	public SYSTEMTIME						timeBeginTime;
	public SYSTEMTIME						timeEndTime;
	public int						nRewardType;
	public int						nRewardID;
	public int						nRewardAdditionalInfo;
	public string							strLocalizeKey;
	public string							strIconkey;
	////////////////////////////////////////////////////////////////////////////

	public SPECIAL_ATTEND_INFO_HEAD()
	{
	}

	public SPECIAL_ATTEND_INFO_HEAD( byte[] data, ref int bytePosition)
	{
	   	ByteToClass(data, ref bytePosition);
	}
	
	// 주의: SPECIAL_ATTEND_INFO_HEAD는 packet structure 내부에서 사용되는 structure
	//       이 structure 안에 다른 structure이 들어있을 떈
	//       반드시 handwritten 코드로 ByteToClass를 작성해야 한다
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		// The key comes first, then the begin and end times, three reward ints and two strings;
		// because the strings vary in size, the record's total length is only known after parsing.
		sKey.ByteToClass(data, ref bytePosition);
		timeBeginTime.ByteToClass(data, ref bytePosition);
		timeEndTime.ByteToClass(data, ref bytePosition);
		nRewardType = TG.ByteToint(data, ref bytePosition);
		nRewardID = TG.ByteToint(data, ref bytePosition);
		nRewardAdditionalInfo = TG.ByteToint(data, ref bytePosition);
		strLocalizeKey = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
		strIconkey = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
		return bytePosition;
	}
	
	public byte[]	ToByte()
	{
		MemoryStream s = new MemoryStream();
		MsgStruct.AddMemoryStream(s, sKey.ToByte());
		MsgStruct.AddMemoryStream(s, timeBeginTime.ToByte());
		MsgStruct.AddMemoryStream(s, timeEndTime.ToByte());
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nRewardType));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nRewardID));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nRewardAdditionalInfo));
		// Strings are written in variable-size form, matching ByteToVariableSizeUnicodeString in
		// ByteToClass.
		MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(strLocalizeKey));
		MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(strIconkey));
		return s.ToArray();
	}
}
