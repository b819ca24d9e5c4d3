/*
 * Holds the state of one opened boss raid. ByteToClass reads its seven fields from a shared buffer
 * position, and ToByte writes them back in the same order.
 */
using System;
using System.IO;
using Server;

namespace Data
{
	[Serializable]
	public class CBossRaidOpenedInfo
	{
		public long eidBossRaid;
		public SYSTEMTIME stOpenTime;
		public SYSTEMTIME stCloseTime;
		public int nNowHP;
		public bool bIsShared;
		public short sBossRaidType;
		public int nState;

		public CBossRaidOpenedInfo()
		{
		}

		public CBossRaidOpenedInfo(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}

		/// <summary>
		/// Each time is filled through its own ByteToClass. Returns the position just past the
		/// record, which is also left in bytePosition.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			eidBossRaid = TG.ByteToENTITY_ID(data, ref bytePosition);
			stOpenTime.ByteToClass(data, ref bytePosition);
			stCloseTime.ByteToClass(data, ref bytePosition);
			nNowHP = TG.ByteToint(data, ref bytePosition);
			bIsShared = TG.ByteTobool(data, ref bytePosition);
			sBossRaidType = TG.ByteToSHORT(data, ref bytePosition);
			nState = TG.ByteToint(data, ref bytePosition);
			return bytePosition;
		}

		public virtual byte[] ToByte()
		{
			MemoryStream memoryStream = new MemoryStream();
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(eidBossRaid));
			MsgStruct.AddMemoryStream(memoryStream, stOpenTime.ToByte());
			MsgStruct.AddMemoryStream(memoryStream, stCloseTime.ToByte());
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(nNowHP));
			// BitConverter writes a bool as one byte and a short as two.
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(bIsShared));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(sBossRaidType));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(nState));
			return memoryStream.ToArray();
		}
	}
}
