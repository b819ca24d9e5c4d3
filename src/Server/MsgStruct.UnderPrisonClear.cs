/*
 * Reads and writes the result message for an under-prison floor. The base game result comes first,
 * then the clear type, the friend id and the reward list. ToByte writes these fields in the same
 * order that ByteToClass reads them.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Server
{
	public partial class MsgStruct
	{
		/// <summary>
		/// Under-prison floor result. nClearType: 0 clear, 1 dead, 2 time over. eidFriend is the
		/// borrowed friend's account (0 when none was used); the rewards follow as a 4-byte count
		/// and that many REWARD_OBJECT_SERVER records.
		/// </summary>
		public class SMESSAGE_RESULT_UNDER_PRISON_CLEAR : SMESSAGE_RESULT_GAME
		{
			public int							nClearType;
			public Int64						eidFriend;
			public List<REWARD_OBJECT_SERVER>	infoRewards = new List<REWARD_OBJECT_SERVER>();

			public SMESSAGE_RESULT_UNDER_PRISON_CLEAR() : base(Definition.Protocol.CGNETMESSAGE_RESULT_UNDER_PRISON_CLEAR)
			{
			}
			/// <summary>
			/// Parsing starts at offset 0, so data must begin with the base message's own fields.
			/// </summary>
			public SMESSAGE_RESULT_UNDER_PRISON_CLEAR(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_UNDER_PRISON_CLEAR)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nClearType = TG.ByteToint(data, ref bytePosition);
				eidFriend = TG.ByteToInt64(data, ref bytePosition);
				// The list is rebuilt on every parse, so parsing again never adds to earlier
				// rewards. A count of zero or less leaves it empty.
				infoRewards = new List<REWARD_OBJECT_SERVER>();
				int rewardCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < rewardCount; i++)
					infoRewards.Add(new REWARD_OBJECT_SERVER(data, ref bytePosition));

				// The returned offset points just past the last reward, so a caller can keep
				// reading after this message.
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				// Sizes: 4 bytes for nClearType, 8 for eidFriend and 4 for the count. These must
				// stay in step with the reads in ByteToClass.
				AddMemoryStream(stream, BitConverter.GetBytes(nClearType));
				AddMemoryStream(stream, BitConverter.GetBytes(eidFriend));
				AddMemoryStream(stream, BitConverter.GetBytes(infoRewards.Count));
				foreach (REWARD_OBJECT_SERVER reward in infoRewards)
					AddMemoryStream(stream, reward.ToByte());

				return SetLength(stream).ToArray();
			}
		}
	}
}
