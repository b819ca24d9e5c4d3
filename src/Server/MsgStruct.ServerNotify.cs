/*
 * Defines nested message types of MsgStruct that turn mail, attendance, device, access-denial,
 * popup, quest, gacha, lucky-box, URL, server-notice, tutorial and account-transfer data into
 * bytes and back. Most types pair a ByteToClass, which reads fields in order from a byte array
 * through one shared position passed by ref, with a ToByte, which writes the base part and then
 * the same fields in the same order to a MemoryStream that is passed through SetLength. Each level
 * reads and writes its base part first, so the wire layout is always base fields followed by
 * derived fields, matched only by position. The byte[] constructors parse from offset 0. Parsing
 * SMESSAGE_RECV_MAIL also registers an item name in GHGlobal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Server
{
	public partial class MsgStruct
	{
		/// <summary>
		/// 보상창 메일보내기 결과값 전송 메세지
		/// </summary>
		public partial class SMESSAGE_RESULT_SEND_MAIL : MsgStruct.SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// ByteToClass
			/// </summary>
			/// <param name="data"></param>
			/// <param name="bytePosition"></param>
			/// <returns></returns>
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				// The base result fields are read first, so bytePosition reaches the start of this
				// class's own data before nSendMailCnt is read as a single int.
				base.ByteToClass(data, ref bytePosition);
				nSendMailCnt				= TG.ByteToint(	data, ref bytePosition);
				return(bytePosition);
			}

			/// <summary>
			/// ToByte
			/// </summary>
			/// <returns></returns>
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				// The base bytes go in first and the 4-byte count follows, the same order
				// ByteToClass reads them; reordering only one side would misread every field after
				// the header.
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nSendMailCnt));
				
				// Every field must be added before SetLength runs on the stream, because its
				// result is what gets turned into the returned array; the base bytes inside have
				// already been through their own SetLength.
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// Full mail message: the head's fixed fields followed by three variable-length strings.
		/// </summary>
		public class SMESSAGE_RECV_MAIL : MsgStruct.SMESSAGE_RECV_MAIL_HEAD
		{
			public string			strContentsText;
			public string			strNickName;
			public string			strIconIndex;

			/// <summary>
			/// No base constructor is named, so SMESSAGE_RECV_MAIL_HEAD's parameterless constructor
			/// runs first and supplies CGNETMESSAGE_RECV_MAIL; the data is then parsed from offset
			/// 0.
			/// </summary>
			public SMESSAGE_RECV_MAIL(byte[] data)
			{
				int byteOffset = 0;
				// Binds at compile time to this class's ByteToClass, which chains down through the
				// head and result readers before reading the strings.
				ByteToClass(data, ref byteOffset);
			}

			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				// The head reader consumes every fixed field, including cidAttachItem, which the
				// GHGlobal registration below uses.
				base.ByteToClass(data, ref bytePosition);
				// The strings are read as content, nickname, then icon; each helper call moves
				// bytePosition past its own string, so the next one starts where the previous one
				// ended.
				strContentsText			=	TG.ByteToVariableSizeUnicodeString(	data, ref bytePosition);
				strNickName				=	TG.ByteToVariableSizeUnicodeString(	data, ref bytePosition);
				strIconIndex			=	TG.ByteToVariableSizeUnicodeString(	data, ref bytePosition);
				// A received mail registers its icon name under cidAttachItem.
				GHGlobal.AddGroupItemName( cidAttachItem , strIconIndex ) ;
				
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				// Written in the same order they are read; swapping two of these lines would swap
				// the values on the receiving side, since fields are matched only by position.
				MsgStruct.AddMemoryStream(m,	TG.ToByteVariableSizeUnicodeCharArray(strContentsText));
				MsgStruct.AddMemoryStream(m,	TG.ToByteVariableSizeUnicodeCharArray(strNickName));
				MsgStruct.AddMemoryStream(m,	TG.ToByteVariableSizeUnicodeCharArray(strIconIndex));
				
				return SetLength(m).ToArray();
			}
		}
		/// <summary>
		/// 메일수신
		/// </summary>
		public class SMESSAGE_RECV_MAIL_HEAD : MsgStruct.SMESSAGE_RESULT
		{
			/// <summary>
			/// Entity ids are held as long and written by BitConverter.GetBytes(long) as 8 bytes
			/// each.
			/// </summary>
			public long				eid;
			public short			sType;
			public long				eidSendUser;
			public long				eidReceiveUser;
			public int              nRewardType;
			public int              cidAttachItem;
			public int              nRewardAdditionalInfo;
			public int              nIsRead;
			/// <summary>
			/// Both SYSTEMTIME values are created at declaration so ByteToClass can fill them in
			/// place instead of assigning new ones.
			/// </summary>
			public SYSTEMTIME           dtReceiveItemTime   = new SYSTEMTIME();
			public SYSTEMTIME           dtSendTime          = new SYSTEMTIME();
			/// <summary>
			/// This is the only constructor here, and it fixes the protocol to
			/// CGNETMESSAGE_RECV_MAIL; SMESSAGE_RECV_MAIL reaches it implicitly.
			/// </summary>
			public SMESSAGE_RECV_MAIL_HEAD() : base(Definition.Protocol.CGNETMESSAGE_RECV_MAIL)
			{
				
			}

			/// <summary>
			/// Declared new, so it hides the base reader instead of overriding it: a call through a
			/// base-typed reference runs only the base version, and each level must call
			/// base.ByteToClass itself to keep the chain.
			/// </summary>
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// Once the TG readers consume the widths that ToByte writes, eid (8), sType (2),
				// eidSendUser (8) and eidReceiveUser (8) take 26 bytes before dtReceiveItemTime
				// starts.
				eid					=	TG.ByteToENTITY_ID(	data,	ref bytePosition);
				sType				=	TG.ByteToshort(	data, ref bytePosition);
				eidSendUser			=	TG.ByteToENTITY_ID(	data,	ref bytePosition);
				eidReceiveUser		=	TG.ByteToENTITY_ID(	data,	ref bytePosition);
				dtReceiveItemTime.ByteToClass(data, ref bytePosition);
				// Four 4-byte ints, 16 bytes in all, sit between the two time values;
				// cidAttachItem is read with the CLASS_ID reader but written as a plain int.
				nRewardType			=	TG.ByteToint(data, ref bytePosition);
				cidAttachItem		=	TG.ByteToCLASS_ID(data, ref bytePosition);
				nRewardAdditionalInfo = TG.ByteToint(data, ref bytePosition);
				nIsRead             =   TG.ByteToint(data,ref bytePosition);
				dtSendTime.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				// Each GetBytes call writes the field's own width (long 8, short 2, int 4) in the
				// platform's byte order, so the matching TG reader must use the same width and
				// order.
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(eid));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(sType));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(eidSendUser));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(eidReceiveUser));
				// The time values are placed by their own ToByte at exactly the points where
				// ByteToClass reads them, so their order among the ints must not change.
				MsgStruct.AddMemoryStream(m, dtReceiveItemTime.ToByte());
                MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nRewardType));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(cidAttachItem));
                MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nRewardAdditionalInfo));
                MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nIsRead));
                MsgStruct.AddMemoryStream(m, dtSendTime.ToByte());
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 클라이언트의 소켓 연결을 끊을 것을 서버에 요청
		/// </summary>
		public class SMESSAGE_REQUEST_CLOSESOCKET : MsgStruct.SMESSAGE_REQUEST
		{
			/// <summary>
			/// Carries no payload beyond the request header; this form sets the close-socket
			/// protocol for sending.
			/// </summary>
			public SMESSAGE_REQUEST_CLOSESOCKET() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CLOSE_SOCKET)
			{
			}

			/// <summary>
			/// This form passes no protocol to the base, so the header values come only from
			/// parsing data.
			/// </summary>
			public SMESSAGE_REQUEST_CLOSESOCKET(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			/// <summary>
			/// No fields of its own, so the returned position is wherever the base request header
			/// ends.
			/// </summary>
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 출석 이벤트 가져가기
		/// </summary>
		public class SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT : MsgStruct.SMESSAGE_REQUEST_GAME
		{
			///<summary> 무슨 보상을 가져가는가 </summary>
			public REQUEST_REWARD_OBJECT	infoReward = new REQUEST_REWARD_OBJECT();
			///<summary> 연속 출석 일수 </summary>
			public int nContinueLoginDay;
			///<summary> 통합 출석 일수 </summary>
			public int nTableLoginDay;
			///<summary> 이벤트 마지막 갱신시간 </summary>
			public SYSTEMTIME timeLastUpdateTime = new SYSTEMTIME();
			///<summary> 클라이언트 Device id정보 </summary>
			public string szDeviceUID;

			/// <summary>
			/// Sets the attend-event protocol; infoReward and timeLastUpdateTime already exist
			/// through their initializers, so callers only assign values.
			/// </summary>
			public SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_ATTEND_EVENT )
			{
				
			}
			
			public SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// infoReward reads itself from the shared position, so its own layout decides
				// where nContinueLoginDay begins.
				infoReward.ByteToClass(data, ref bytePosition);
				nContinueLoginDay	= TG.ByteToint(data, ref bytePosition);
				nTableLoginDay		= TG.ByteToint(data, ref bytePosition);
				timeLastUpdateTime.ByteToClass(data, ref bytePosition);
				// The width 32 must match the one passed to ToByteFixedSizeASCIICharArray in
				// ToByte; as the last field, a mismatch would change the total message length.
				szDeviceUID			= TG.ByteToFixedSizeASCIICharArray(data, ref bytePosition, 32);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				// The reward object's bytes are placed right after the header, in the same order
				// they are read.
				MsgStruct.AddMemoryStream(m, infoReward.ToByte());
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nContinueLoginDay));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nTableLoginDay));
				MsgStruct.AddMemoryStream(m, timeLastUpdateTime.ToByte());
				MsgStruct.AddMemoryStream(m, TG.ToByteFixedSizeASCIICharArray(szDeviceUID, 32));
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 출석 이벤트 정보
		/// </summary>
		public class SMESSAGE_RESULT_UPDATE_ATTEND_EVENT : MsgStruct.SMESSAGE_RESULT_GAME
		{
			///<summary> 연속 출석 일수 </summary>
			public int nContinueLoginDay;
			///<summary> 통합 출석 일수 </summary>
			public int nTableLoginDay;
			///<summary> 이벤트 마지막 갱신시간 </summary>
			public SYSTEMTIME timeLastUpdateTime = new SYSTEMTIME();

			/// <summary>
			/// Only a byte[] constructor exists, so this result is built by parsing; it passes the
			/// result protocol to the base and reads from offset 0.
			/// </summary>
			public SMESSAGE_RESULT_UPDATE_ATTEND_EVENT(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_ATTEND_EVENT )
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				// Same two day counters and time value as the request, but without the reward
				// object before them or the device id after them.
				base.ByteToClass(data, ref bytePosition);
				nContinueLoginDay	= TG.ByteToint(data, ref bytePosition);
				nTableLoginDay		= TG.ByteToint(data, ref bytePosition);
				timeLastUpdateTime.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nContinueLoginDay));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nTableLoginDay));
				MsgStruct.AddMemoryStream(m, timeLastUpdateTime.ToByte());
				return SetLength(m).ToArray();
			}
		}
		
		/// <summary>
		/// Three ints, 12 bytes, follow the request header in the order iOSType, iPushSet,
		/// iBundleVersionCode.
		/// </summary>
		public class SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2 : MsgStruct.SMESSAGE_REQUEST
		{			
			public int iOSType;
			public int iPushSet;
			public int iBundleVersionCode;
			
			public SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_DEVICE_INFO2)
			{
			}
			
			/// <summary>
			/// Passes no protocol to the base; the fields are filled from data starting at offset
			/// 0.
			/// </summary>
			public SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				iOSType				= TG.ByteToint(data, ref bytePosition);
				iPushSet			= TG.ByteToint(data, ref bytePosition);
				iBundleVersionCode	= TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(iOSType));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(iPushSet));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(iBundleVersionCode));
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 서버에서 클라이언트로 ban걸려서 게임접속불가하다고 메세지 전송
		/// </summary>
		public class SMESSAGE_DENY_ACCESS : MsgStruct.SMESSAGE_RESULT
		{
			///<summary>  차단사유메세지 </summary>
			public string			strMessage;
			
			/// <summary>
			/// Built only by parsing; the deny-access protocol is given to the base before the
			/// payload is read.
			/// </summary>
			public SMESSAGE_DENY_ACCESS(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_DENY_ACCESS)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The width 129 is passed both here and in ToByte; the two must match, or the
				// receiver's position would drift and the string would be cut or padded
				// differently.
				strMessage				=	TG.ByteToFixedSizeUnicodeCharArray(	data, ref bytePosition, 129);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m,	TG.ToByteFixedSizeUnicodeCharArray(strMessage, 129));
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// /down 명과 /kick 명령어 받으면 관리자가 팝업메세지를 보낼 수 있음.
		/// </summary>
		public class SMESSAGE_POPUP_MESSAGE : MsgStruct.SMESSAGE_RESULT
		{
			///<summary>  차단사유메세지 </summary>
			public string			strMessage;

			/// <summary>
			/// Lets the same layout be built under any protocol value; the byte[] form below passes
			/// CGNETMESSAGE_POPUP_MESSAGE instead.
			/// </summary>
			public SMESSAGE_POPUP_MESSAGE(Definition.Protocol cmd) : base(cmd)
			{
			}

			public SMESSAGE_POPUP_MESSAGE(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_POPUP_MESSAGE)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// Width 513 here, unlike 129 in SMESSAGE_DENY_ACCESS, so the two single-string
				// messages are not interchangeable on the wire.
				strMessage				=	TG.ByteToFixedSizeUnicodeCharArray(	data, ref bytePosition, 513);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m,	TG.ToByteFixedSizeUnicodeCharArray(strMessage, 513));
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 내가 속해있는 채널이 최대 인원인 경우에만 보내지는 메세지
		/// </summary>
		public class SMESSAGE_NOTIFY_FULL_CHAT : MsgStruct.SMESSAGE_RESULT
		{
			public string			strMessage;
			
			/// <summary>
			/// Same layout as SMESSAGE_POPUP_MESSAGE, a header plus one 513-wide string; this form
			/// accepts any protocol value.
			/// </summary>
			public SMESSAGE_NOTIFY_FULL_CHAT(Definition.Protocol cmd) : base(cmd)
			{
			}
			
			/// <summary>
			/// Parsing tags the message with CGNETMESSAGE_NOTIFY_FULL_CHAT_CHANNEL regardless of
			/// the data.
			/// </summary>
			public SMESSAGE_NOTIFY_FULL_CHAT(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_NOTIFY_FULL_CHAT_CHANNEL)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				strMessage				=	TG.ByteToFixedSizeUnicodeCharArray(	data, ref bytePosition, 513);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m,	TG.ToByteFixedSizeUnicodeCharArray(strMessage, 513));
				
				return SetLength(m).ToArray();
			}
		}
		/// <summary>
		/// 퀘스트 정보를 서버에 요청
		/// </summary>
		public class SMESSAGE_REQUEST_MY_QUEST_INFO : MsgStruct.SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// No payload; only the game request header is sent.
			/// </summary>
			public SMESSAGE_REQUEST_MY_QUEST_INFO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_MY_QUEST_INFO)
			{
			}
			
			public SMESSAGE_REQUEST_MY_QUEST_INFO(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				
				return SetLength(m).ToArray();
			}
		}
		/// <summary>
		/// 퀘스트 정보 결과
		/// </summary>
		public class SMESSAGE_RESULT_MY_QUEST_INFO : MsgStruct.SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// The sizes 37 and 4 are repeated as literals in both loops below; shrinking an array
			/// without changing its loop would throw IndexOutOfRangeException, and growing it would
			/// leave the extra entries unread and unsent.
			/// </summary>
			public QUEST_PROGRESS[] arrMainQuest = new QUEST_PROGRESS[37];
			public QUEST_PROGRESS[] arrDailyQuest = new QUEST_PROGRESS[4];
			
			public SMESSAGE_RESULT_MY_QUEST_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_MY_QUEST_INFO )
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// All 37 main quests are read first, then the 4 daily quests; there is no count
				// prefix, so sender and receiver must agree on both numbers, and each element
				// reads itself in place from the shared position.
				for( int iLoop = 0 ; iLoop < 37 ; iLoop++ )
				{
					arrMainQuest[iLoop].ByteToClass(data, ref bytePosition);
				}
				for( int iLoop = 0 ; iLoop < 4 ; iLoop++ )
				{
					arrDailyQuest[iLoop].ByteToClass(data, ref bytePosition);
				}
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				// Written in the same main-then-daily order that ByteToClass reads.
				for( int iLoop = 0 ; iLoop < 37 ; iLoop++ )
				{
					MsgStruct.AddMemoryStream(m, arrMainQuest[iLoop].ToByte());
				}
				for( int iLoop = 0 ; iLoop < 4 ; iLoop++ )
				{
					MsgStruct.AddMemoryStream(m, arrDailyQuest[iLoop].ToByte());
				}
				return SetLength(m).ToArray();
			}
		}
		/// <summary>
		/// 게임 메일을 가져옴
		/// </summary>
		public class SMESSAGE_REQUEST_REFRESH_MAIL_LIST : MsgStruct.SMESSAGE_REQUEST
		{
			/// <summary>
			/// No payload; only the request header is sent.
			/// </summary>
			public SMESSAGE_REQUEST_REFRESH_MAIL_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_REFRESH_MAIL_LIST)
			{
			}
			public SMESSAGE_REQUEST_REFRESH_MAIL_LIST(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				
				return SetLength(m).ToArray();
			}
		}
		/// <summary>
		/// No payload; only the request header is sent.
		/// </summary>
		public class SMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO : MsgStruct.SMESSAGE_REQUEST
		{
			public SMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO)
			{
			}
			
			public SMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				
				return SetLength(m).ToArray();
			}
		}
		public class SMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO : MsgStruct.SMESSAGE_RESULT
		{
			/// <summary>
			/// Six floats of 4 bytes each, so 24 bytes follow the result header.
			/// </summary>
			public float[] guardianCashGachaRatio = new float[6];
			
			public SMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The loop bound 6 must equal the array length and the count the sender writes,
				// since no count is sent.
				for( int i = 0 ; i < 6 ; i++ )
				{
					guardianCashGachaRatio[i] = TG.ByteTofloat(data, ref bytePosition);
				}
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				for( int i = 0 ; i < 6 ; i++ )
				{
					MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(guardianCashGachaRatio[i]));
				}
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 럭키박스 리스트 새로받기
		/// </summary>
		public class SMESSAGE_REQUEST_LUCKY_BOX_LIST : MsgStruct.SMESSAGE_REQUEST
		{
			/// <summary>
			/// No payload; only the request header is sent.
			/// </summary>
			public SMESSAGE_REQUEST_LUCKY_BOX_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CLIENT_LUCKY_BOX_LIST)
			{
			}
			
			public SMESSAGE_REQUEST_LUCKY_BOX_LIST(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 럭키박스 리스트 결과
		/// </summary>
		public class SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST_HEAD : MsgStruct.SMESSAGE_RESULT
		{
			/// <summary>
			/// The only constructor, which sets the lucky-box-list result protocol;
			/// SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST reaches it implicitly from its byte[]
			/// constructor.
			/// </summary>
			public SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST_HEAD() : base(Definition.Protocol.CGNETMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST)
			{
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				return SetLength(m).ToArray();
			}
		}

		public class SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST : MsgStruct.SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST_HEAD
		{
			/// <summary>
			/// Starts empty for each instance, so a single parse fills it from nothing.
			/// </summary>
			public List<Data.CGachaMain> gachaMainList = new List<Data.CGachaMain>();
			public SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// A count prefix gives the number of CGachaMain records that follow; for example a
				// cnt of 3 parses three records back to back, and a cnt of zero or below adds
				// none.
				int cnt = TG.ByteToint(data, ref bytePosition);

				for (int i = 0; i < cnt; i++)
					gachaMainList.Add(new Data.CGachaMain(data, ref bytePosition));
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				// The count comes from the list's current size and is written before the records,
				// the prefix ByteToClass expects.
				int cnt = gachaMainList.Count;
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(cnt));
				for (int i = 0; i < cnt; i++)
					MsgStruct.AddMemoryStream(m, gachaMainList[i].ToByte());

				return SetLength(m).ToArray();
			}
		}
		
		/// <summary>
		/// 앱 리뷰 사이트를 가져옴
		/// </summary>
		public class SMESSAGE_REQUEST_APP_REVIEW_URL : MsgStruct.SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// One 4-byte int after the game request header.
			/// </summary>
			public int iOSType;
			
			public SMESSAGE_REQUEST_APP_REVIEW_URL() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_APP_REVIEW_URL)
			{
			}
			public SMESSAGE_REQUEST_APP_REVIEW_URL(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				iOSType	= TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(iOSType));

				return SetLength(m).ToArray();
			}
		}
		
		/// <summary>
		/// 앱 리뷰 사이트 결과
		/// </summary>
		public class SMESSAGE_RESULT_APP_REVIEW_URL : MsgStruct.SMESSAGE_RESULT_GAME
		{
			public string			appReviewURL;
			
			/// <summary>
			/// Built only by parsing; the review-URL result protocol is passed to the base first.
			/// </summary>
			public SMESSAGE_RESULT_APP_REVIEW_URL(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_APP_REVIEW_URL)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The URL is a variable-size string read by the same helper family that ToByte
				// uses to write it.
				appReviewURL		=	TG.ByteToVariableSizeUnicodeString(	data, ref bytePosition);
				
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m,	TG.ToByteVariableSizeUnicodeCharArray(appReviewURL));
				
				return SetLength(m).ToArray();
			}
		}
		
		public class SMESSAGE_REQUEST_MAINTAINANCE_URL : MsgStruct.SMESSAGE_REQUEST
		{
			/// <summary>
			/// No payload; only the request header is sent.
			/// </summary>
			public SMESSAGE_REQUEST_MAINTAINANCE_URL() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_MAINTAINANCE_URL)
			{
			}
			public SMESSAGE_REQUEST_MAINTAINANCE_URL(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());

				return SetLength(m).ToArray();
			}
		}
		
		public class SMESSAGE_RESULT_MAINTAINANCE_URL : MsgStruct.SMESSAGE_RESULT
		{
			public string appMaintainanceURL;
			
			public SMESSAGE_RESULT_MAINTAINANCE_URL(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_MAINTAINANCE_URL)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// Stored as a variable-size string, unlike the fixed-width popup messages.
				appMaintainanceURL		=	TG.ByteToVariableSizeUnicodeString(	data, ref bytePosition);
				
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m,	TG.ToByteVariableSizeUnicodeCharArray(appMaintainanceURL));
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 클라이언트 인포메이션
		/// </summary>
		public class SMESSAGE_NOTIFY_ENABLE_CONTENTS : MsgStruct.SMESSAGE_HEAD
		{
			///<summary> 클라이언트에 보여질 서버 이벤트 목록들 </summary>
			public int[]			enableContentsList = new int[40];
			
			/// <summary>
			/// Built only by parsing, with the enable-contents protocol passed to the base.
			/// </summary>
			public SMESSAGE_NOTIFY_ENABLE_CONTENTS(byte[] data) : base( Definition.Protocol.CGNETMESSAGE_NOTIFY_ENABLE_CONTENTS)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// Reads exactly 40 ints, 160 bytes, with no count prefix; the array is allocated
				// at declaration so the values land in place.
				for(int i=0;i<40;i++)
				{
					enableContentsList[i] = TG.ByteToint(data, ref bytePosition);
				}
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				
				// Writes all 40 entries in index order, matching the read loop.
				for(int i=0;i<40;i++)
				{
					MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(enableContentsList[i]));
				}

				return SetLength(m).ToArray();
			}
		}
		
		/// <summary>
		/// 서버 점검 안내 메세지
		/// </summary>
		public class SMESSAGE_NOTIFY_SERVER_INSPECTION : MsgStruct.SMESSAGE_HEAD
		{
			///<summary> 서버 점검 메세지 </summary>
			public string			contents;
			
			public SMESSAGE_NOTIFY_SERVER_INSPECTION(byte[] data) : base( Definition.Protocol.CGNETMESSAGE_NOTIFY_SERVER_INSPECTION )
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The notice text is a variable-size string that takes up the rest of this
				// message's payload.
				contents				=	TG.ByteToVariableSizeUnicodeString(	data, ref bytePosition);
				
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m,	TG.ToByteVariableSizeUnicodeCharArray(contents));
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 하트비트체크가 왔을때 현재시간을 보내줌
		/// </summary>
		public class SMESSAGE_NOTIFY_SERVER_TIME : MsgStruct.SMESSAGE_HEAD
		{
			/// <summary>
			/// Created at declaration so ByteToClass can fill it in place.
			/// </summary>
			public SYSTEMTIME			timeServerTime = new SYSTEMTIME();
			
			public SMESSAGE_NOTIFY_SERVER_TIME(byte[] data) : base( Definition.Protocol.CGNETMESSAGE_NOTIFY_SERVER_TIME )
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The time value is the only payload after the header, so its own layout sets the
				// message length.
				timeServerTime.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m, timeServerTime.ToByte());
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 튜토리얼 진행 상황을 서버에 전송해줌. 
		/// </summary>
		public class SMESSAGE_SET_TUTORIAL_PROGRESS : MsgStruct.SMESSAGE_LOG
		{
			///<summary> 진행중인 튜토리얼 인덱스 </summary>
			public int				nProgressIndex;
			///<summary> 마지막 튜토리얼인지 </summary>
			public int				nIsEnd;
			
			/// <summary>
			/// Derives from SMESSAGE_LOG and sets the tutorial-progress protocol for sending.
			/// </summary>
			public SMESSAGE_SET_TUTORIAL_PROGRESS() : base(Definition.Protocol.CGNETMESSAGE_SET_TUTORIAL_PROGRESS)
			{
			}
			public SMESSAGE_SET_TUTORIAL_PROGRESS(byte[] data)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				nProgressIndex	= TG.ByteToint(data, ref bytePosition);
				// nIsEnd is an int, not a bool, so it takes 4 bytes after nProgressIndex.
				nIsEnd			= TG.ByteToint(data, ref bytePosition);
				
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nProgressIndex));
				MsgStruct.AddMemoryStream(m, BitConverter.GetBytes(nIsEnd));
				
				return SetLength(m).ToArray();
			}
		}
		
		/// <summary>
		/// 계정이양을 행한 1시간이 지난후 처리 결과 물품을 얻을 수 있다는 데이터 클라에 전달.
		/// </summary>
		public class SMESSAGE_RESULT_WORK_AFTER_ACCOUNT_TRANSFER : MsgStruct.SMESSAGE_RESULT
		{
			///<summary>  계정밴여부 </summary>
			public bool bBan;
			///<summary>  채굴쿼츠 0으로 세팅여부 </summary>
			public bool bSetCrystalToZero;
			
			public SMESSAGE_RESULT_WORK_AFTER_ACCOUNT_TRANSFER(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_WORK_AFTER_ACCOUNT_TRANSFER)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// Each flag takes one byte on the wire, because BitConverter.GetBytes(bool)
				// returns a single byte; the reader must consume exactly one per flag.
				bBan				=	TG.ByteTobool( data, ref bytePosition);
				bSetCrystalToZero	=	TG.ByteTobool( data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				// The ban flag goes before the crystal flag, the same order they are read.
				MsgStruct.AddMemoryStream(m,	BitConverter.GetBytes(bBan));
				MsgStruct.AddMemoryStream(m,	BitConverter.GetBytes(bSetCrystalToZero));
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 서버 이벤트 탭이 열려있음을 체크
		/// </summary>
		public class SMESSAGE_IS_ALIVE_FOR_REWARD_SERVER_EVENT : MsgStruct.SMESSAGE_HEAD
		{
			public long eidServerEvent;
			
			public SMESSAGE_IS_ALIVE_FOR_REWARD_SERVER_EVENT(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_IS_ALIVE_FOR_REWARD_SERVER_EVENT)
			{
				int byteOffset = 0;
				ByteToClass(data, ref byteOffset);
			}
			
			protected new int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// One 8-byte entity id follows the header; the writer uses GetBytes(long) to
				// match.
				eidServerEvent			=	TG.ByteToENTITY_ID(  data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream m	= new MemoryStream();
				MsgStruct.AddMemoryStream(m, base.ToByte());
				MsgStruct.AddMemoryStream(m,  BitConverter.GetBytes(eidServerEvent));
				
				return SetLength(m).ToArray();
			}
		}

		/// <summary>
		/// 보상형 서버이벤트 목록 요청
		/// </summary>
		public partial class SMESSAGE_REQUEST_REWARD_SERVER_EVENT : MsgStruct.SMESSAGE_REQUEST
		{
			///<summary>  서버 이벤트용 아이디 </summary>
			public long				eidServerEvent;
		}
	}
}
