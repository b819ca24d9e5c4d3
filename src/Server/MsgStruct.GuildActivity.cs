/*
 * Builds and parses the request and result messages for guild point donation, guild attendance,
 * guild skill use, a dungeon reset, guild info notification, the guild notice and guild mail.
 * Every ToByte here starts from the base class's bytes, appends the class's own fields in a fixed
 * order, and passes the stream through SetLength as the last step. Every byte-array constructor
 * starts bytePosition at zero and calls the class's own ByteToClass. That method lets the base
 * class consume its part first, then reads the fields in the same order ToByte writes them, so the
 * two methods must always be changed together.
 */
using static Definition;
using System;
using System.IO;

namespace Server
{
    public partial class MsgStruct
    {
		#region 길드포인트 기부하기 

		public partial class SMESSAGE_REQUEST_GUILD_POINT_DONATION : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Appends BitConverter's bytes for nGold straight after the base bytes, so a reader
			/// must take that value immediately after the base part, as the result class's
			/// ByteToClass does.
			/// </summary>
			override public Byte[] ToByte() 
			{
				// The stream grows as pieces are appended, so no size has to be worked out in
				// advance.
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nGold));
				// SetLength is called only after every field is appended, and the stream is then
				// copied out with ToArray.
				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Result of a donation, carrying one int after the result base fields.
		/// </summary>
		public class SMESSAGE_RESULT_GUILD_POINT_DONATION : SMESSAGE_RESULT_GAME
		{
			public int nGold;

			/// <summary>
			/// The protocol id goes to the base before parsing, and reading starts at offset zero,
			/// so data must begin with the base header rather than a body alone.
			/// </summary>
			public SMESSAGE_RESULT_GUILD_POINT_DONATION(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILD_POINT_DONATION)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			/// <summary>
			/// Declared with new, not override, so it hides the base method; the constructor's call
			/// binds to this version, and base.ByteToClass runs first so bytePosition sits just
			/// past the base fields before nGold is read.
			/// </summary>
			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// ByteToint moves bytePosition past the int it reads; if the base part ended at
				// offset 20, nGold is read from there and the returned position lies past it.
				nGold = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			/// <summary>
			/// Writes in the same order ByteToClass reads: base bytes, then nGold.
			/// </summary>
			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nGold));
				return SetLength(stream).ToArray();
			}
		} 
		#endregion

		#region 길드 출석

		/// <summary>
		/// Attendance request with no body of its own; its bytes are just the base message.
		/// </summary>
		public class SMESSAGE_REQUEST_GUILD_ATTENDANCE : SMESSAGE_REQUEST_GAME
		{
			public SMESSAGE_REQUEST_GUILD_ATTENDANCE()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILD_ATTENDANCE) { }

			/// <summary>
			/// Parses a message whose only content is the base part.
			/// </summary>
			public SMESSAGE_REQUEST_GUILD_ATTENDANCE(Byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				return SetLength(stream).ToArray();
			}
		}

		public class SMESSAGE_RESULT_GUILD_ATTENDANCE : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// Filled in place by its own ByteToClass and written by its own ToByte, so its layout
			/// is defined by SYSTEMTIME.
			/// </summary>
			public SYSTEMTIME timeAttendance;

			public SMESSAGE_RESULT_GUILD_ATTENDANCE(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILD_ATTENDANCE)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// SYSTEMTIME advances bytePosition by however much it reads; any field added after
				// it must be read after this call.
				timeAttendance.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, timeAttendance.ToByte());
				return SetLength(stream).ToArray();
			}
		} 
		#endregion

		#region 길드 스킬 사용

		public class SMESSAGE_REQUEST_GUILD_SKILL_USE : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Which guild skill is used, sent as one int after the base bytes.
			/// </summary>
			public int nType;

			public SMESSAGE_REQUEST_GUILD_SKILL_USE()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILD_SKILL_USE) { }

			public SMESSAGE_REQUEST_GUILD_SKILL_USE(Byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				nType = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nType));
				return SetLength(stream).ToArray();
			}
		}

		public class SMESSAGE_RESULT_GUILD_SKILL_USE : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// The result echoes nType, then carries nNowGuildPoint and timeSkillUse, in that wire
			/// order.
			/// </summary>
			public int nType;
			public int nNowGuildPoint;
			public SYSTEMTIME timeSkillUse;

			public SMESSAGE_RESULT_GUILD_SKILL_USE(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_USE)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			/// <summary>
			/// Order is nType, nNowGuildPoint, then timeSkillUse; swapping any two reads would
			/// misassign values, because both ints have the same size.
			/// </summary>
			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				nType = TG.ByteToint(data, ref bytePosition);
				nNowGuildPoint = TG.ByteToint(data, ref bytePosition);
				timeSkillUse.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			/// <summary>
			/// Must write in the same three-step order that ByteToClass reads.
			/// </summary>
			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nType));
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nNowGuildPoint));
				MsgStruct.AddMemoryStream(stream, timeSkillUse.ToByte());
				return SetLength(stream).ToArray();
			}
		}
		#endregion

		#region 타방 던전 리셋
		public class SMESSAGE_REQUEST_RESET_DAYDUNGEON : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// nCharacterType is written before nUseCrystal, and ByteToClass reads them back in
			/// that order.
			/// </summary>
			public int nCharacterType;
			public int nUseCrystal;

			public SMESSAGE_REQUEST_RESET_DAYDUNGEON()
				: base(Protocol.CGNETMESSAGE_REQUEST_RESET_DAYDUNGEON) { }

			public SMESSAGE_REQUEST_RESET_DAYDUNGEON(Byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				nCharacterType = TG.ByteToint(data, ref bytePosition);
				nUseCrystal = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nCharacterType));
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nUseCrystal));
				return SetLength(stream).ToArray();
			}
		}

		public class SMESSAGE_RESULT_RESET_DAYDUNGEON : SMESSAGE_RESULT_GAME
		{
			public int nCharacterType;
			/// <summary>
			/// nCurrentCrystal follows nCharacterType on the wire.
			/// </summary>
			public int nCurrentCrystal;

			public SMESSAGE_RESULT_RESET_DAYDUNGEON(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_RESET_DAYDUNGEON)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The two ints are read in the same order ToByte writes them.
				nCharacterType = TG.ByteToint(data, ref bytePosition);
				nCurrentCrystal = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nCharacterType));
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nCurrentCrystal));
				return SetLength(stream).ToArray();
			}
		}
		#endregion

		// 길드 정보 받는다
		public class SMESSAGE_NOFITY_ACCOUNT_GUILD : SMESSAGE_RESULT
		{
			/// <summary>
			/// Created at field initialization so that ByteToClass has an instance to fill; the
			/// class derives from SMESSAGE_RESULT, so its base part is that class's layout.
			/// </summary>
			public DATA_GUILD_INFO m_sGuildInfo = new DATA_GUILD_INFO();

			public SMESSAGE_NOFITY_ACCOUNT_GUILD(Byte[] data)
				: base(Protocol.CGNETMESSAGE_NOFITY_ACCOUNT_GUILD)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// DATA_GUILD_INFO reads its own fields and leaves bytePosition at their end.
				m_sGuildInfo.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, m_sGuildInfo.ToByte());
				return SetLength(stream).ToArray();
			}
		}

		//길드 공지 설정
		public class SMESSAGE_REQUEST_SET_GUILD_NOTICE : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Read and written through the TG fixed-size helpers with the same size argument, 513.
			/// </summary>
			public String strGuildNotice;

			public SMESSAGE_REQUEST_SET_GUILD_NOTICE()
				: base(Protocol.CGNETMESSAGE_REQUEST_SET_GUILD_NOTICE) { }

			public SMESSAGE_REQUEST_SET_GUILD_NOTICE(Byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The size passed here must equal the one in ToByte, or reader and writer will
				// disagree on where the field ends.
				strGuildNotice = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 513);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(strGuildNotice, 513));
				return SetLength(stream).ToArray();
			}

		}

		/// <summary>
		/// Result with no payload beyond the base fields.
		/// </summary>
		public class SMESSAGE_RESULT_SET_GUILD_NOTICE : SMESSAGE_RESULT_GAME
		{
			public SMESSAGE_RESULT_SET_GUILD_NOTICE(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_SET_GUILD_NOTICE)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				return SetLength(stream).ToArray();
			}
		}

		#region 길드 우편 전체 발송

		public class SMESSAGE_REQUEST_GUILD_MAIL_SEND : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Mail body text, handled by the same fixed-size helpers with size 513 in both
			/// directions.
			/// </summary>
			public String strContentsText;

			public SMESSAGE_REQUEST_GUILD_MAIL_SEND()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILD_MAIL_SEND) { }

			public SMESSAGE_REQUEST_GUILD_MAIL_SEND(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILD_MAIL_SEND)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// Must use the same size as ToByte so that later fields, if any are added, line
				// up.
				strContentsText = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 513);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(strContentsText, 513));
				return SetLength(stream).ToArray();
			}

		}

		public class SMESSAGE_RESULT_GUILD_MAIL_SEND : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// A single int follows the base fields.
			/// </summary>
			public int nGuildSendMailCnt;

			public SMESSAGE_RESULT_GUILD_MAIL_SEND(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILD_MAIL_SEND)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				nGuildSendMailCnt = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nGuildSendMailCnt));
				return SetLength(stream).ToArray();
			}
		} 
		#endregion

		#region 길드 우편 정보 보기

		/// <summary>
		/// Mail info request with no fields of its own.
		/// </summary>
		public class SMESSAGE_REQUEST_GUILD_MAIL_INFO : SMESSAGE_REQUEST_GAME
		{
			public SMESSAGE_REQUEST_GUILD_MAIL_INFO()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILD_MAIL_INFO) { }

			public SMESSAGE_REQUEST_GUILD_MAIL_INFO(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILD_MAIL_INFO)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				return SetLength(stream).ToArray();
			}

		}

		public class SMESSAGE_RESULT_GUILD_MAIL_INFO : SMESSAGE_RESULT_GAME
		{
			public int nGuildSendMailCnt;
			/// <summary>
			/// timeGuildMailCntRefresh travels right after nGuildSendMailCnt.
			/// </summary>
			public SYSTEMTIME timeGuildMailCntRefresh;

			public SMESSAGE_RESULT_GUILD_MAIL_INFO(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILD_MAIL_INFO)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				nGuildSendMailCnt = TG.ByteToint(data, ref bytePosition);
				// Read after the count, matching the order ToByte writes them.
				timeGuildMailCntRefresh.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nGuildSendMailCnt));
				MsgStruct.AddMemoryStream(stream, timeGuildMailCntRefresh.ToByte());
				return SetLength(stream).ToArray();
			}

		} 
		#endregion
	}
}
