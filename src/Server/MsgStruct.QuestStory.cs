/*
 * Three story-quest packets, each converting its fields to bytes and back in one fixed order.
 * ToByte writes the header from base.ToByte() first, then each field through BitConverter, and
 * finishes the stream with SetLength. The byte[] constructor starts at position 0, and ByteToClass
 * reads the header through base.ByteToClass before reading the same fields in the same order.
 * Reader and writer must change together, because moving or resizing a field in one shifts every
 * later offset in the other.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Server
{
	public partial class MsgStruct
	{
		/// <summary>
		/// Story quest progress update: five ints, quest id, group, action, value1 and the
		/// accumulated value2.
		/// </summary>
		public class SMESSAGE_REQUEST_QUESTSTORY_UPDATE : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Five ints of 4 bytes each, so the payload after the header is 20 bytes, laid out in
			/// declared order.
			/// </summary>
			public int		nQuestID;
			public int		nQuestGroupType;
			public int		nActionType;
			public int		nValue1;
			public int		nValue2;

			public SMESSAGE_REQUEST_QUESTSTORY_UPDATE() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_QUESTSTORY_UPDATE)
			{
			}
			public SMESSAGE_REQUEST_QUESTSTORY_UPDATE(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			/// <summary>
			/// Advances the shared bytePosition by ref and also returns it, so a caller can
			/// continue from the same offset after this message.
			/// </summary>
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nQuestID = TG.ByteToint(data, ref bytePosition);
				nQuestGroupType = TG.ByteToint(data, ref bytePosition);
				nActionType = TG.ByteToint(data, ref bytePosition);
				nValue1 = TG.ByteToint(data, ref bytePosition);
				nValue2 = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(nQuestID));
				AddMemoryStream(stream, BitConverter.GetBytes(nQuestGroupType));
				AddMemoryStream(stream, BitConverter.GetBytes(nActionType));
				AddMemoryStream(stream, BitConverter.GetBytes(nValue1));
				AddMemoryStream(stream, BitConverter.GetBytes(nValue2));

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Story quest progress result: the quest, its stored value2 and nComplete (1 = the quest
		/// is now complete).
		/// </summary>
		public class SMESSAGE_RESULT_QUESTSTORY_UPDATE : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// On the wire nQuestGroupType comes before nQuestID, the reverse of the request, so
			/// parsing code must not reuse the request's order. The four ints make a 16-byte
			/// payload.
			/// </summary>
			public int		nQuestGroupType;
			public int		nQuestID;
			public int		nValue2;
			public int		nComplete;

			public SMESSAGE_RESULT_QUESTSTORY_UPDATE() : base(Definition.Protocol.CGNETMESSAGE_RESULT_QUESTSTORY_UPDATE)
			{
			}
			/// <summary>
			/// Unlike the request's byte[] constructor, this one passes the result protocol id to
			/// the base explicitly before parsing.
			/// </summary>
			public SMESSAGE_RESULT_QUESTSTORY_UPDATE(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_QUESTSTORY_UPDATE)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nQuestGroupType = TG.ByteToint(data, ref bytePosition);
				nQuestID = TG.ByteToint(data, ref bytePosition);
				nValue2 = TG.ByteToint(data, ref bytePosition);
				nComplete = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(nQuestGroupType));
				AddMemoryStream(stream, BitConverter.GetBytes(nQuestID));
				AddMemoryStream(stream, BitConverter.GetBytes(nValue2));
				AddMemoryStream(stream, BitConverter.GetBytes(nComplete));

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Story quest reward request: the quest, the character that takes the reward, and the
		/// chosen item (type and class id) when the reward lets the user choose.
		/// </summary>
		public class SMESSAGE_REQUEST_QUESTSTORY_REWARD : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// eidCharacter is Int64, so the payload is 4 + 4 + 8 + 4 + 4 = 24 bytes, and the
			/// character id starts at byte 8 after the header.
			/// </summary>
			public int		nQuestID;
			public int		nQuestGroupType;
			public Int64	eidCharacter;
			public int		nSelectItemType;
			public int		cidSelectItem;

			public SMESSAGE_REQUEST_QUESTSTORY_REWARD() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_QUESTSTORY_REWARD)
			{
			}
			public SMESSAGE_REQUEST_QUESTSTORY_REWARD(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nQuestID = TG.ByteToint(data, ref bytePosition);
				nQuestGroupType = TG.ByteToint(data, ref bytePosition);
				// Reads 8 bytes to match BitConverter.GetBytes on an Int64 in ToByte; reading it
				// as an int would misalign both selection fields that follow.
				eidCharacter = TG.ByteToInt64(data, ref bytePosition);
				nSelectItemType = TG.ByteToint(data, ref bytePosition);
				cidSelectItem = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(nQuestID));
				AddMemoryStream(stream, BitConverter.GetBytes(nQuestGroupType));
				AddMemoryStream(stream, BitConverter.GetBytes(eidCharacter));
				AddMemoryStream(stream, BitConverter.GetBytes(nSelectItemType));
				AddMemoryStream(stream, BitConverter.GetBytes(cidSelectItem));

				return SetLength(stream).ToArray();
			}
		}
	}
}
