/*
 * Holds a boss raid opened by another user, with the opener's entity id first, and converts it to
 * and from bytes in one fixed field order. It has only the buffer constructor, so every instance
 * starts from parsed data.
 */
using System;
using System.IO;
using Server;

namespace Data
{
	[Serializable]
	public class CBossRaidSharedInfo
	{
		public long eidOpenUser;
		public long eidBossRaid;
		public SYSTEMTIME stOpenTime;
		public SYSTEMTIME stCloseTime;
		public int nNowHP;
		public short sBossRaidType;

		public CBossRaidSharedInfo(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}

		/// <summary>
		/// Reads two entity ids, two times, the HP and the type, in the order ToByte writes them,
		/// and returns the advanced position.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			eidOpenUser = TG.ByteToENTITY_ID(data, ref bytePosition);
			eidBossRaid = TG.ByteToENTITY_ID(data, ref bytePosition);
			stOpenTime.ByteToClass(data, ref bytePosition);
			stCloseTime.ByteToClass(data, ref bytePosition);
			nNowHP = TG.ByteToint(data, ref bytePosition);
			sBossRaidType = TG.ByteToSHORT(data, ref bytePosition);
			return bytePosition;
		}

		public virtual byte[] ToByte()
		{
			MemoryStream memoryStream = new MemoryStream();
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(eidOpenUser));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(eidBossRaid));
			MsgStruct.AddMemoryStream(memoryStream, stOpenTime.ToByte());
			MsgStruct.AddMemoryStream(memoryStream, stCloseTime.ToByte());
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(nNowHP));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(sBossRaidType));
			return memoryStream.ToArray();
		}
	}
}
