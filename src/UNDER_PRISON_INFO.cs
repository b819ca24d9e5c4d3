/*
 * Reads and writes the user's under-prison season record in the server's byte layout. The
 * byte-array constructor runs ByteToClass, which reads the tower id, two counts, the end time and
 * a count-prefixed list of floor records, moving bytePosition past each. ToByte writes the same
 * fields in the same order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Server;

/// <summary>
/// The user's under-prison (tower) season: the tower (cidServerID) of this season, how many
/// times it was reset and may be reset, the season end, and the floors cleared so far.
/// </summary>
public class UNDER_PRISON_INFO
{
	public int								cidServerID;
	public int								nNowResetCount;
	public int								nUnderPrisonResetValue;
	public SYSTEMTIME						timeEnd;
	public List<UNDER_PRISON_USER_INFO>		infoUserUnderPrison = new List<UNDER_PRISON_USER_INFO>();

	public UNDER_PRISON_INFO()
	{
	}

	public UNDER_PRISON_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		cidServerID = TG.ByteToCLASS_ID(data, ref bytePosition);
		nNowResetCount = TG.ByteToint(data, ref bytePosition);
		nUnderPrisonResetValue = TG.ByteToint(data, ref bytePosition);
		timeEnd.ByteToClass(data, ref bytePosition);
		// The list is replaced rather than appended to, so reading into a reused object drops the
		// floors from an earlier read.
		infoUserUnderPrison = new List<UNDER_PRISON_USER_INFO>();
		int count = TG.ByteToint(data, ref bytePosition);
		for (int i = 0; i < count; i++)
			infoUserUnderPrison.Add(new UNDER_PRISON_USER_INFO(data, ref bytePosition));
		// Returns the advanced position, which is also left in bytePosition, so the caller can
		// read the next record.
		return bytePosition;
	}

	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidServerID));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nNowResetCount));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nUnderPrisonResetValue));
		MsgStruct.AddMemoryStream(s, timeEnd.ToByte());
		// The count goes before the entries, as the prefix that ByteToClass reads before the floor
		// records.
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(infoUserUnderPrison.Count));
		foreach (UNDER_PRISON_USER_INFO info in infoUserUnderPrison)
			MsgStruct.AddMemoryStream(s, info.ToByte());
		return s.ToArray();
	}
}
