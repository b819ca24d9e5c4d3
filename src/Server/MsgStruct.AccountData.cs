/*
 * Defines request and result messages for nickname and guild-name changes, level-up and
 * story-quest rewards, and saving and loading a liked-guardian and liked-item backup. Each message
 * turns its fields into bytes and reads them back. ToByte starts from the base class's bytes,
 * appends the body fields and passes the stream through SetLength. ByteToClass reads the base
 * header first, then the same fields in the same order, all through one shared bytePosition.
 * Writer and reader must stay in step: adding, removing or reordering a field on only one side
 * shifts every later read.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Server
{
	public partial class MsgStruct
	{
		/// <summary>
		/// Account nickname change: the current and the new nickname.
		/// </summary>
		public class SMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// The old name is written before the new one and read back in that order, so swapping
			/// the two lines in only one method swaps the values on arrival.
			/// </summary>
			public string	oldNickName	= String.Empty;
			public string	newNickName	= String.Empty;

			public SMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME)
			{
			}
			/// <summary>
			/// Builds the message from received bytes starting at offset 0, so data must begin with
			/// the base header rather than with the body.
			/// </summary>
			public SMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			/// <summary>
			/// Each TG reader advances bytePosition past what it consumed, so the returned value is
			/// the offset just after the last field, which is the total number of bytes read when
			/// parsing started at zero.
			/// </summary>
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				oldNickName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
				newNickName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				// Each string goes through the variable-size Unicode writer, which is the
				// counterpart of ByteToVariableSizeUnicodeString in ByteToClass.
				AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(oldNickName));
				AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(newNickName));

				// Every body field must be in the stream before SetLength is called, since the
				// returned bytes come from its result.
				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Guild name change: the new name of the user's guild.
		/// </summary>
		public class SMESSAGE_REQUEST_GUILD_NAME_CHANGE : SMESSAGE_REQUEST_GAME
		{
			public string	strGuildName	= String.Empty;

			public SMESSAGE_REQUEST_GUILD_NAME_CHANGE() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_NAME_CHANGE)
			{
			}
			public SMESSAGE_REQUEST_GUILD_NAME_CHANGE(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				strGuildName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(strGuildName));

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Hunter level-up reward request: the character, its class and the level whose reward is
		/// taken.
		/// </summary>
		public class SMESSAGE_REQUEST_LEVUP_REWARD : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// On the wire eidCharacter takes 8 bytes and nClassType and nLevel take 4 bytes each,
			/// so the body after the header is 16 bytes.
			/// </summary>
			public Int64	eidCharacter;
			public int		nClassType;
			public int		nLevel;

			public SMESSAGE_REQUEST_LEVUP_REWARD() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_LEVUP_REWARD)
			{
			}
			public SMESSAGE_REQUEST_LEVUP_REWARD(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				eidCharacter = TG.ByteToInt64(data, ref bytePosition);
				nClassType = TG.ByteToint(data, ref bytePosition);
				nLevel = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				// BitConverter.GetBytes takes its width from the field type. Changing eidCharacter
				// to int would shrink it to 4 bytes here while ByteToInt64 still reads 8, which
				// misaligns nClassType and nLevel.
				AddMemoryStream(stream, BitConverter.GetBytes(eidCharacter));
				AddMemoryStream(stream, BitConverter.GetBytes(nClassType));
				AddMemoryStream(stream, BitConverter.GetBytes(nLevel));

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Hunter level-up reward result: nResult 1 on success, and the rewards given.
		/// </summary>
		public class SMESSAGE_RESULT_LEVUP_REWARD : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// ByteToClass replaces this list with a new one instead of appending to it.
			/// </summary>
			public List<REWARD_OBJECT_SERVER>	infoRewards = new List<REWARD_OBJECT_SERVER>();

			public SMESSAGE_RESULT_LEVUP_REWARD() : base(Definition.Protocol.CGNETMESSAGE_RESULT_LEVUP_REWARD)
			{
			}
			public SMESSAGE_RESULT_LEVUP_REWARD(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_LEVUP_REWARD)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				infoRewards = new List<REWARD_OBJECT_SERVER>();
				// The reward count is a 4-byte int placed ahead of the entries. Each
				// REWARD_OBJECT_SERVER constructor reads its own entry and advances bytePosition,
				// so entries are parsed strictly one after another. A count of zero or less leaves
				// the list empty.
				int rewardCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < rewardCount; i++)
					infoRewards.Add(new REWARD_OBJECT_SERVER(data, ref bytePosition));

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				// The count goes out before the entries so the reader knows how many records to
				// parse. For example, two rewards give a 4-byte value 2 followed by both rewards'
				// ToByte output.
				AddMemoryStream(stream, BitConverter.GetBytes(infoRewards.Count));
				foreach (REWARD_OBJECT_SERVER reward in infoRewards)
					AddMemoryStream(stream, reward.ToByte());

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Story quest reward result: the quest whose reward was taken and the rewards given.
		/// </summary>
		public class SMESSAGE_RESULT_QUESTSTORY_REWARD : SMESSAGE_RESULT_GAME
		{
			public int							nQuestID;
			public List<REWARD_OBJECT_SERVER>	infoRewards = new List<REWARD_OBJECT_SERVER>();

			public SMESSAGE_RESULT_QUESTSTORY_REWARD() : base(Definition.Protocol.CGNETMESSAGE_RESULT_QUESTSTORY_REWARD)
			{
			}
			public SMESSAGE_RESULT_QUESTSTORY_REWARD(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_QUESTSTORY_REWARD)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// nQuestID precedes the reward count, whereas the level-up result's body begins
				// directly with the count.
				nQuestID = TG.ByteToint(data, ref bytePosition);
				infoRewards = new List<REWARD_OBJECT_SERVER>();
				int rewardCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < rewardCount; i++)
					infoRewards.Add(new REWARD_OBJECT_SERVER(data, ref bytePosition));

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(nQuestID));
				AddMemoryStream(stream, BitConverter.GetBytes(infoRewards.Count));
				foreach (REWARD_OBJECT_SERVER reward in infoRewards)
					AddMemoryStream(stream, reward.ToByte());

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Backup of the liked guardian and item lists to the server, as Base64 strings with a
		/// format version.
		/// </summary>
		public class SMESSAGE_REQUEST_SAVE_DATA : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// version is written ahead of both strings, so a reader has it before either list
			/// arrives.
			/// </summary>
			public int		version;
			public string	likeGuardian	= String.Empty;
			public string	likeItem		= String.Empty;

			public SMESSAGE_REQUEST_SAVE_DATA() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_SAVE_DATA)
			{
			}
			public SMESSAGE_REQUEST_SAVE_DATA(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				version = TG.ByteToint(data, ref bytePosition);
				likeGuardian = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
				likeItem = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(version));
				AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(likeGuardian));
				AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(likeItem));

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Backup result: nResult 1 when the server stored the data.
		/// </summary>
		public class SMESSAGE_RESULT_SAVE_DATA : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// Carries no body of its own: its bytes are only the base result fields.
			/// </summary>
			public SMESSAGE_RESULT_SAVE_DATA() : base(Definition.Protocol.CGNETMESSAGE_RESULT_SAVE_DATA)
			{
			}
			/// <summary>
			/// No ByteToClass is declared in this class, so this call reads only what the base
			/// class reads.
			/// </summary>
			public SMESSAGE_RESULT_SAVE_DATA(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_SAVE_DATA)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Request for the backup that SMESSAGE_REQUEST_SAVE_DATA stored.
		/// </summary>
		public class SMESSAGE_REQUEST_LOAD_DATA : SMESSAGE_REQUEST_GAME
		{
			public SMESSAGE_REQUEST_LOAD_DATA() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_LOAD_DATA)
			{
			}
			/// <summary>
			/// Like the save result, this request has no body, and parsing stops after the base
			/// fields.
			/// </summary>
			public SMESSAGE_REQUEST_LOAD_DATA(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// The stored backup: the liked guardian and item lists as Base64 strings.
		/// </summary>
		public class SMESSAGE_RESULT_LOAD_DATA : SMESSAGE_RESULT_GAME
		{
			public string	likeGuardian	= String.Empty;
			public string	likeItem		= String.Empty;

			public SMESSAGE_RESULT_LOAD_DATA() : base(Definition.Protocol.CGNETMESSAGE_RESULT_LOAD_DATA)
			{
			}
			public SMESSAGE_RESULT_LOAD_DATA(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_LOAD_DATA)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// The strings are read in the order ToByte writes them, likeGuardian then
				// likeItem, and there is no version field ahead of them as there is in the save
				// request.
				likeGuardian = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
				likeItem = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(likeGuardian));
				AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(likeItem));

				return SetLength(stream).ToArray();
			}
		}
	}
}
