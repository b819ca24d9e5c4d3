/*
 * Holds a reward header of two shorts and converts it to and from bytes in the order top percent,
 * then rank reward.
 */
using System;
using System.IO;
using Server;

namespace Data
{
	public class _IW_REWARD_INFO_HEAD
	{
		public short sTopPercent;
		public short sRankReward;

		public _IW_REWARD_INFO_HEAD(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}

		/// <summary>
		/// Uses the lower-case short helper, and returns the position after the two values.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			sTopPercent = TG.ByteToshort(data, ref bytePosition);
			sRankReward = TG.ByteToshort(data, ref bytePosition);
			return bytePosition;
		}

		/// <summary>
		/// BitConverter gives two bytes per short, four in all. Unlike the other records' ToByte
		/// methods, this one is not virtual.
		/// </summary>
		public byte[] ToByte()
		{
			MemoryStream memoryStream = new MemoryStream();
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(sTopPercent));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(sRankReward));
			return memoryStream.ToArray();
		}
	}
}
