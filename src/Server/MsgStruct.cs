/*
 * Converts server protocol messages to and from flat byte arrays. SMESSAGE_HEAD holds a 4-byte
 * total length and a command code. Each subclass adds its own fields after those of its base, so a
 * message's layout is the concatenation of every level from the head down. ToByte runs top-down:
 * each override takes the finished bytes of base.ToByte(), appends its own fields, and calls
 * SetLength to overwrite the first four bytes with the new total. Parsing runs the same chain
 * through the byte[] constructors: each level's ByteToClass first calls its base's version, then
 * reads its own fields from the shared bytePosition, so reads must mirror writes field for field.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Server
{
	public partial class MsgStruct
	{
		/// <summary>
		/// Common prefix of every message: messageLength then cmdCommand. ToByte writes the command
		/// as a 2-byte ushort, so a bare head is 6 bytes and its length prefix reads 6.
		/// </summary>
		[Serializable]
		public class SMESSAGE_HEAD
		{
			//메세지 사이즈.
			public uint messageLength;

			//메세지 종류.(Protocol)
			public Definition.Protocol cmdCommand;


			/// <summary>
			/// Parses the head from offset 0. Subclass byte[] constructors don't chain here; each
			/// runs its own ByteToClass from offset 0, which reaches this level's ByteToClass
			/// through the base calls.
			/// </summary>
			public SMESSAGE_HEAD(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			public SMESSAGE_HEAD(Definition.Protocol commend)
			{ 
				cmdCommand  = commend;
			}

			/// <summary>
			/// Subclass byte[] constructors that name no base constructor start from a
			/// parameterless one, so any preset command, NULL_REQUEST or a fixed protocol, is
			/// replaced once ByteToClass reads the real value.
			/// </summary>
			public SMESSAGE_HEAD()
			{ 
				cmdCommand = Definition.Protocol.NULL_REQUEST;
			}

			//헤더 길이를 설정한다.
			protected MemoryStream SetLength(MemoryStream result)
			{
				// Stamps the stream's current total length into its first four bytes. The length
				// is taken before writing, and Write at position 0 overwrites rather than inserts,
				// so a stream of four or more bytes keeps its size. For example, a 10-byte stream
				// gets 10 in bytes 0–3 and stays 10 bytes long. A null argument yields a new
				// 4-byte stream holding 0.
				if(result == null)
				{
					result = new MemoryStream();
				}
				
				byte[] tempbyte = new byte[4];
				uint tlength = (uint)result.Length;
				
				tempbyte = BitConverter.GetBytes(tlength);
				
				result.Position = 0;
				MsgStruct.AddMemoryStream(result, tempbyte);

				// Moves back to the end so any later Write appends instead of overwriting the
				// header.
				result.Position = result.Length;

				return result;
			}

			/// <summary>
			/// Reads the head at bytePosition, advances it and returns it, so callers can continue
			/// with the next level's fields. Subclass versions are declared new, not override, so
			/// the version that runs depends on the static type it is called through; that is why
			/// each one calls base.ByteToClass explicitly.
			/// </summary>
			public int ByteToClass(byte[] data,ref int bytePosition)
			{
				messageLength = TG.ByteToDWORD(data, ref bytePosition);
				cmdCommand =TG.ByteToProtocol(data, ref bytePosition);

				return bytePosition;
			}

			/// <summary>
			/// Writes messageLength as it currently stands, then the command. SetLength then
			/// replaces those first four bytes with the real total, which is 6 here, so the prefix
			/// is correct whatever the field held.
			/// </summary>
			public virtual byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send,BitConverter.GetBytes(messageLength));
				MsgStruct.AddMemoryStream(send,BitConverter.GetBytes((ushort)cmdCommand));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Adds an ACCOUNT_ID block after the head. Its byte size is whatever ACCOUNT_ID's own
		/// ByteToClass and ToByte use.
		/// </summary>
		[Serializable]
		public class SMESSAGE_USER : SMESSAGE_HEAD
		{
			//어카운트ID
			public ACCOUNT_ID idAccount = new ACCOUNT_ID();

			public SMESSAGE_USER() : base()
			{
			}

			public SMESSAGE_USER(Definition.Protocol p_wMessage) : base(p_wMessage)
			{
			}		

			/// <summary>
			/// Parses from offset 0 using this class's hidden ByteToClass, which reads the head
			/// first and then the account block.
			/// </summary>
			public SMESSAGE_USER(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				// The nested parser returns the advanced offset, and assigning it back lets the
				// next level resume right after the account block.
				bytePosition = idAccount.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				// The base bytes already carry a length prefix for the head alone; that prefix
				// stays in place and SetLength below corrects it once the extra bytes are
				// appended.
				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, ServerMessage.M_idAccount.ToByte());

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Layout: head, account block, 4-byte idRequest.
		/// </summary>
		[Serializable]
		public class SMESSAGE_REQUEST : SMESSAGE_USER
		{
			//응답 확인용 ID
			public uint idRequest = 0;

			public SMESSAGE_REQUEST() : base()
			{
			}

			public SMESSAGE_REQUEST(Definition.Protocol p_wMessage) : base(p_wMessage)
			{
			}		

			public SMESSAGE_REQUEST(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				idRequest = TG.ByteToDWORD(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(idRequest));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Layout: head, account block, 4-byte idRequest, 4-byte nResult. The reader takes
		/// idRequest before nResult, matching the write order below.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT : SMESSAGE_USER
		{
			//서버에서 응답 보낼때 씀
			public uint idRequest = 0;
			public int nResult = 0;

			public SMESSAGE_RESULT(Definition.Protocol p_wMessage) : base(p_wMessage)
			{
			}
			public SMESSAGE_RESULT() : base()
			{
			}

			public SMESSAGE_RESULT(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				idRequest = TG.ByteToDWORD(data, ref bytePosition);
				nResult = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(idRequest));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(nResult));

				return SetLength(send).ToArray();
			}
		}
		
		/// <summary>
		/// Appends a 2-byte idPacket after the request fields. Instances built by any constructor
		/// stamp it from a counter shared across instances.
		/// </summary>
		[Serializable]
		public class SMESSAGE_REQUEST_GAME : SMESSAGE_REQUEST
		{ 
			/// <summary>
			/// Static, so every instance shares this counter, and each construction advances it
			/// once, parsing constructions included.
			/// </summary>
			protected static ushort sIdPacket = 0;
			public UInt16 idPacket = 0;
			public SMESSAGE_REQUEST_GAME() : base()
			{
				SetIdPacket();
			}

			public SMESSAGE_REQUEST_GAME(byte[] data)
			{ 
				// The counter advances here even though ByteToClass then replaces idPacket with
				// the received value.
				SetIdPacket();
				
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			public SMESSAGE_REQUEST_GAME(Definition.Protocol p_wMessage) : base(p_wMessage)
			{
				SetIdPacket();
			}		

			/// <summary>
			/// Puts the counter's low byte into the id's high byte and a random value from 0 to 254
			/// into its low byte. Example: a counter at 2 becomes high = 3; with low = 17 the id is
			/// (3&lt;&lt;8)|17 = 785. When the counter reaches 256, the shift gives 0x10000 and the
			/// mask leaves a high byte of 0, so the upper byte cycles every 256 constructions.
			/// </summary>
			protected void SetIdPacket()
			{
				System.Random rand = new System.Random();
				ushort high = ++sIdPacket;
				ushort low = (ushort)rand.Next(0xff);
				idPacket = (ushort)(((high<<8)|low)&0xffff);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				idPacket = TG.ByteToWORD(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, System.BitConverter.GetBytes(idPacket));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Layout: head, account block, idRequest, nResult, then the 2-byte idPacket.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_GAME : SMESSAGE_RESULT
		{
			//클라이언트에서 요청후 응답 받을때 체크.
			public UInt16 idPacket = 0;

			public SMESSAGE_RESULT_GAME(Definition.Protocol p_wMessage) : base(p_wMessage)
			{
			}
			public SMESSAGE_RESULT_GAME() : base()
			{
			}

			public SMESSAGE_RESULT_GAME(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				idPacket = TG.ByteToWORD(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(idPacket));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Derives straight from the head, so it has no account block or idRequest. It is 6 head
		/// bytes plus 4 for nResult: a 10-byte message whose prefix reads 10.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_INT : SMESSAGE_HEAD
		{
			//서버에서 응답 보낼때 씀
			public int nResult = 0;

			public SMESSAGE_RESULT_INT(Definition.Protocol p_wMessage) : base(p_wMessage)
			{
			}
			public SMESSAGE_RESULT_INT() : base()
			{
			}

			public SMESSAGE_RESULT_INT(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nResult = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();
				
				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(nResult));
				
				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Also head-only: nResult, then idPacket, 12 bytes in all. Unlike SMESSAGE_RESULT_GAME, no
		/// account block or idRequest sits between the head and these fields.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_INT_GAME : SMESSAGE_HEAD
		{
			//서버에서 응답 보낼때 씀
			public int nResult = 0;

			//클라이언트에서 요청후 응답 받을때 체크.
			public UInt16 idPacket = 0;

			public SMESSAGE_RESULT_INT_GAME(Definition.Protocol p_wMessage) : base(p_wMessage)
			{
			}
			public SMESSAGE_RESULT_INT_GAME() : base()
			{
			}

			public SMESSAGE_RESULT_INT_GAME(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nResult = TG.ByteToint(data, ref bytePosition);
				idPacket = TG.ByteToWORD(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(nResult));				
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(idPacket));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Built instances get the command CGNETMESSAGE_RESULT_ERROR. The message appends a 2-byte
		/// wMsgDetail after the SMESSAGE_RESULT fields.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_ERROR : SMESSAGE_RESULT
		{
			public ushort wMsgDetail = 0;

			public SMESSAGE_RESULT_ERROR() : base(Definition.Protocol.CGNETMESSAGE_RESULT_ERROR)
			{
			}

			public SMESSAGE_RESULT_ERROR(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				wMsgDetail = TG.ByteToWORD(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(wMsgDetail));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Built on the game result, so wMsgDetail comes after idPacket; built instances get
		/// CGNETMESSAGE_RESULT_ERROR_RESEND.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_ERROR_RESEND : SMESSAGE_RESULT_GAME
		{
			public ushort wMsgDetail = 0;

			public SMESSAGE_RESULT_ERROR_RESEND() : base(Definition.Protocol.CGNETMESSAGE_RESULT_ERROR_RESEND)
			{
			}

			public SMESSAGE_RESULT_ERROR_RESEND(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				wMsgDetail = TG.ByteToWORD(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(wMsgDetail));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Head plus a 4-byte idRequest with no account block, 10 bytes in all. Only the
		/// parameterless constructor exists for building, so the command stays NULL_REQUEST until a
		/// caller sets cmdCommand.
		/// </summary>
		[Serializable]
		public class SMESSAGE_REQUEST_CANCEL : SMESSAGE_HEAD
		{
			public uint idRequest = 0;

			public SMESSAGE_REQUEST_CANCEL() : base()
			{
			}

			public SMESSAGE_REQUEST_CANCEL(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				idRequest = TG.ByteToDWORD(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(idRequest));
				
				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Appends a 4-byte iCount after the account block.
		/// </summary>
		[Serializable]
		public class SMESSAGE_SEND : SMESSAGE_USER
		{
			public int iCount = 0;

			public SMESSAGE_SEND() : base()
			{
			}

			public SMESSAGE_SEND(Definition.Protocol cmd) : base(cmd)
			{
			}

			public SMESSAGE_SEND(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				iCount = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iCount));

				return SetLength(send).ToArray();
			}
		}
		
		/// <summary>
		/// Appends a 2-byte wEventType after the account block.
		/// </summary>
		[Serializable]
		public class SMESSAGE_LOG : SMESSAGE_USER
		{
			public ushort wEventType = 0;

			public SMESSAGE_LOG() : base()
			{
			}

			/// <summary>
			/// Chains implicitly to SMESSAGE_USER(), so the head first gets NULL_REQUEST and the
			/// assignment here then overwrites it.
			/// </summary>
			public SMESSAGE_LOG(Definition.Protocol commend)
			{
				cmdCommand = commend;
			}

			public SMESSAGE_LOG(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				wEventType = TG.ByteToWORD(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();
				
				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, System.BitConverter.GetBytes(wEventType));
				
				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Head followed by an IDENTIFICATION_INFO block. The server-specific subclasses below
		/// append one more block after it.
		/// </summary>
		[Serializable]
		public class SMESSAGE_IDENTIFICATION_INFO : SMESSAGE_HEAD
		{
			public IDENTIFICATION_INFO infoIdentificatino = new IDENTIFICATION_INFO();

			public SMESSAGE_IDENTIFICATION_INFO() : base(Definition.Protocol.CGNETMESSAGE_IDENTIFICATION_INFO)
			{
			}

			public SMESSAGE_IDENTIFICATION_INFO(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
		
				bytePosition = infoIdentificatino.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, infoIdentificatino.ToByte());

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Has only a byte[] constructor. Its implicit base call presets
		/// CGNETMESSAGE_IDENTIFICATION_INFO, which ByteToClass then overwrites from the data.
		/// </summary>
		[Serializable]
		public class SMESSAGE_IDENTIFICATION_INFO_LOGINDBSERVER : SMESSAGE_IDENTIFICATION_INFO
		{
			public LOGINDBSERVER_INFO infoServer = new LOGINDBSERVER_INFO();

			public SMESSAGE_IDENTIFICATION_INFO_LOGINDBSERVER(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				// The identification block is read first, and the LOGINDBSERVER_INFO block is read
				// from the offset it left.
				base.ByteToClass(data, ref bytePosition);

				bytePosition = infoServer.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, infoServer.ToByte());

				return SetLength(send).ToArray();
			}
		}

		[Serializable]
		public class SMESSAGE_IDENTIFICATION_INFO_HOSTSERVER : SMESSAGE_IDENTIFICATION_INFO
		{
			public LOGINSERVER_INFO infoServer = new LOGINSERVER_INFO();

			public SMESSAGE_IDENTIFICATION_INFO_HOSTSERVER(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// The server-specific info follows the identification block the base already read.
				bytePosition = infoServer.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();
				
				MsgStruct.AddMemoryStream(send, base.ToByte());
				// This writes the server info after the identification block. The bytes match
				// what ByteToClass above reads.
				MsgStruct.AddMemoryStream(send, infoServer.ToByte());
				
				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Appends a GAMESERVER_INFO block after the identification block.
		/// </summary>
		[Serializable]
		public class SMESSAGE_IDENTIFICATION_INFO_GAMESERVER : SMESSAGE_IDENTIFICATION_INFO
		{
			public GAMESERVER_INFO infoServer = new GAMESERVER_INFO();

			public SMESSAGE_IDENTIFICATION_INFO_GAMESERVER(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				 base.ByteToClass(data, ref bytePosition);

	 			 // Stores the nested parser's end offset in bytePosition and returns it in the
	 			 // same expression.
	 			 return bytePosition = infoServer.ByteToClass(data, ref bytePosition);
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, infoServer.ToByte());

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Appends a CHATTINGSERVER_INFO block after the identification block.
		/// </summary>
		[Serializable]
		public class SMESSAGE_IDENTIFICATION_INFO_CHATTINGSERVER : SMESSAGE_IDENTIFICATION_INFO
		{
			public CHATTINGSERVER_INFO infoServer = new CHATTINGSERVER_INFO();

			public SMESSAGE_IDENTIFICATION_INFO_CHATTINGSERVER(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				 base.ByteToClass(data, ref bytePosition);

	 			 bytePosition = infoServer.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, infoServer.ToByte());

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Parses a LOGSERVER_INFO block after the identification block.
		/// </summary>
		[Serializable]
		public class SMESSAGE_IDENTIFICATION_INFO_LOGSERVER : SMESSAGE_IDENTIFICATION_INFO
		{
			public LOGSERVER_INFO infoServer = new LOGSERVER_INFO();

			public SMESSAGE_IDENTIFICATION_INFO_LOGSERVER(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				 base.ByteToClass(data, ref bytePosition);

				 return bytePosition = infoServer.ByteToClass(data, ref bytePosition);
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(infoServer.iIndex));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Head plus one GAMESERVER_INFO block, without the identification block that
		/// SMESSAGE_IDENTIFICATION_INFO_GAMESERVER carries before it.
		/// </summary>
		[Serializable]
		public class SMESSAGE_GAMSERVER_INFO : SMESSAGE_HEAD
		{
			public GAMESERVER_INFO infoServer = new GAMESERVER_INFO();

			public SMESSAGE_GAMSERVER_INFO() : base(Definition.Protocol.CGNETMESSAGE_GAMESERVER_INFO)
			{
			}

			public SMESSAGE_GAMSERVER_INFO(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				bytePosition = infoServer.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, infoServer.ToByte());

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Head plus one LOGINSERVER_INFO block, with no identification block in between.
		/// </summary>
		[Serializable]
		public class SMESSAGE_LOGINSERVER_INFO : SMESSAGE_HEAD
		{
			public LOGINSERVER_INFO infoServer = new LOGINSERVER_INFO();

			public SMESSAGE_LOGINSERVER_INFO() : base(Definition.Protocol.CGNETMESSAGE_LOGINSERVER_INFO)
			{
			}

			public SMESSAGE_LOGINSERVER_INFO(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				return bytePosition = infoServer.ByteToClass(data, ref bytePosition);
			}


			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, infoServer.ToByte());

				return SetLength(send).ToArray();
			}
		}
		
		/// <summary>
		/// Client version request: the request fields, then two ints, an 8-byte qSNO, a bool, and a
		/// variable-length Unicode identifier last. The wire order differs from the declaration
		/// order, and ByteToClass and ToByte must keep the same order.
		/// </summary>
		public class SMESSAGE_REQUEST_CLIENT_VERSION_INFO : SMESSAGE_REQUEST
		{
			public int iClientVersion;

			public int iOSType = 0;

			public string strIdentifier;

			public ulong qSNO = 0;

			public bool bNewUser = false;
			
			public SMESSAGE_REQUEST_CLIENT_VERSION_INFO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CLIENT_VERSION_INFO_HEAD)
			{
			}

			public SMESSAGE_REQUEST_CLIENT_VERSION_INFO(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				iClientVersion = TG.ByteToint(data, ref bytePosition);
				iOSType = TG.ByteToint(data, ref bytePosition);

				qSNO = TG.ByteToQWORD(data, ref bytePosition);
				bNewUser = TG.ByteTobool(data, ref bytePosition);
				// The variable-size string is read after every fixed-width field.
				strIdentifier = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition); 

				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iClientVersion));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iOSType));
				//S/No를 보낸다
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(qSNO));
				// BitConverter.GetBytes(bool) yields a single byte.
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(bNewUser));
				MsgStruct.AddMemoryStream(send, TG.ToByteVariableSizeUnicodeCharArray(strIdentifier));

				return SetLength(send).ToArray();
			}
		}

		/// <summary>
		/// Response to the version request: the SMESSAGE_RESULT fields, a 4-byte iCdnVersion, then
		/// two variable-length Unicode strings in declaration order.
		/// </summary>
		public class SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD : SMESSAGE_RESULT
		{
			public int iCdnVersion;

					public string strNewAppRelease;

			public string strNewHostAddress;
			
			public SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD() : base(Definition.Protocol.CGNETMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD)
			{
			}

			public SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// Read right after nResult from the SMESSAGE_RESULT level.
				iCdnVersion = TG.ByteToint(data, ref bytePosition);
				strNewAppRelease = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition); 
				strNewHostAddress = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition); 

				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();

				MsgStruct.AddMemoryStream(send, base.ToByte());
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iCdnVersion));
				MsgStruct.AddMemoryStream(send, TG.ToByteVariableSizeUnicodeCharArray(strNewAppRelease));	
				MsgStruct.AddMemoryStream(send, TG.ToByteVariableSizeUnicodeCharArray(strNewHostAddress));

				return SetLength(send).ToArray();
			}
		}


		/// <summary>
		/// UID login: request fields, the LOGIN_ID block, four ints, two ASCII fields of width 128,
		/// iLanguage, a Unicode country code of width 8, iIDPType, an ASCII device UID of width 32,
		/// and the variable-length ticket last.
		/// </summary>
		public class SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID : SMESSAGE_REQUEST
		{
			//로그인 타입
			public int iLoginType = 0;

			//버전 정보
			public int iVersion = 0;
			
			//OS 타입
			public int iOSType = 0;

			public int iBundleVersionCode = 0;
			
			//유저 하드웨어 기기 종류 
			public string szDeviceModel;

			//유저 OS
			public string szOperatingSystem;

			//OS 언어
			public int iLanguage = 0;

			//국가 코드 - 대한민국은 KR
			public string szContryCode;

			//IDP 종류 
			public int iIDPType = 0;

			public string szDeviceUID;

			//토큰들
			public string szAuthTicket;

			//계정 정보
			public LOGIN_ID idLogin = new LOGIN_ID();			
			
			
			/// <summary>
			/// Uses CGNETMESSAGE_REQUEST_ACCOUNT_LOGIN, as SMESSAGE_REQUEST_ACCOUNT_LOGIN_GLOBAL
			/// does, although the two layouts differ, so the command alone doesn't tell a parser
			/// which class to use.
			/// </summary>
			public SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_LOGIN)
			{
			}

			public SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}

			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				//계정 정보
				bytePosition = idLogin.ByteToClass(data, ref bytePosition);	
				
				// The LOGIN_ID block comes before these ints even though idLogin is declared last;
				// ToByte writes it in the same place.
				iLoginType = TG.ByteToint(data, ref bytePosition);
				iVersion = TG.ByteToint(data, ref bytePosition);
				iOSType = TG.ByteToint(data, ref bytePosition);
				iBundleVersionCode = TG.ByteToint(data, ref bytePosition);
				// The fixed widths here (128, 128, 8, 32) must equal those passed in ToByte, or
				// every later field is read from the wrong offset.
				szDeviceModel = TG.ByteToFixedSizeASCIICharArray(data, ref bytePosition, 128); 
				szOperatingSystem = TG.ByteToFixedSizeASCIICharArray(data, ref bytePosition, 128);
				iLanguage = TG.ByteToint(data, ref bytePosition);
				szContryCode = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 8);
				iIDPType = TG.ByteToint(data, ref bytePosition);
				szDeviceUID = TG.ByteToFixedSizeASCIICharArray(data, ref bytePosition, 32);
				// Read last, after all fixed-width fields, just as ToByte writes it.
				szAuthTicket = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);

				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();
				
				MsgStruct.AddMemoryStream(send, base.ToByte());

				//계정 정보
				MsgStruct.AddMemoryStream(send, idLogin.ToByte());	

				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iLoginType));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iVersion));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iOSType));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iBundleVersionCode));
				MsgStruct.AddMemoryStream(send, TG.ToByteFixedSizeASCIICharArray(szDeviceModel, 128));
				MsgStruct.AddMemoryStream(send, TG.ToByteFixedSizeASCIICharArray(szOperatingSystem, 128));	
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iLanguage));
				MsgStruct.AddMemoryStream(send, TG.ToByteFixedSizeUnicodeCharArray(szContryCode, 8));	
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iIDPType));
				MsgStruct.AddMemoryStream(send, TG.ToByteFixedSizeASCIICharArray(szDeviceUID, 32));
				MsgStruct.AddMemoryStream(send, TG.ToByteVariableSizeASCIICharArray(szAuthTicket));

				return SetLength(send).ToArray();
			}
		}
		
		/// <summary>
		/// Same as the UID login minus the country code and the device UID, so iIDPType follows
		/// iLanguage directly and the ticket follows iIDPType.
		/// </summary>
		public class SMESSAGE_REQUEST_ACCOUNT_LOGIN_GLOBAL : SMESSAGE_REQUEST
		{
			//로그인 타입
			public int iLoginType = 0;
			
			//버전 정보
			public int iVersion = 0;
			
			//OS 타입
			public int iOSType = 0;

			public int iBundleVersionCode = 0;
			
			//유저 하드웨어 기기 종류 
			public string szDeviceModel;

			//유저 OS
			public string szOperatingSystem;

			//OS 언어
			public int iLanguage = 0;

			//IDP 종류 
			public int iIDPType = 0;

			//토큰
			public string szAuthTicket;

			//계정 정보
			public LOGIN_ID idLogin = new LOGIN_ID();			
			
			
			public SMESSAGE_REQUEST_ACCOUNT_LOGIN_GLOBAL() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_LOGIN)
			{
			}
			
			public SMESSAGE_REQUEST_ACCOUNT_LOGIN_GLOBAL(byte[] data)
			{ 
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}
			
			new protected int ByteToClass(byte[] data,ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				//계정 정보
				bytePosition = idLogin.ByteToClass(data, ref bytePosition);	
				
				iLoginType = TG.ByteToint(data, ref bytePosition);
				iVersion = TG.ByteToint(data, ref bytePosition);
				iOSType = TG.ByteToint(data, ref bytePosition);
				iBundleVersionCode = TG.ByteToint(data, ref bytePosition);
				szDeviceModel = TG.ByteToFixedSizeASCIICharArray(data, ref bytePosition, 128); 
				szOperatingSystem = TG.ByteToFixedSizeASCIICharArray(data, ref bytePosition, 128);
				iLanguage = TG.ByteToint(data, ref bytePosition);
				iIDPType = TG.ByteToint(data, ref bytePosition);
				szAuthTicket = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);
				
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream send = new MemoryStream();
				
				MsgStruct.AddMemoryStream(send, base.ToByte());
				
				//계정 정보
				MsgStruct.AddMemoryStream(send, idLogin.ToByte());	
				
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iLoginType));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iVersion));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iOSType));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iBundleVersionCode));
				MsgStruct.AddMemoryStream(send, TG.ToByteFixedSizeASCIICharArray(szDeviceModel, 128));
				MsgStruct.AddMemoryStream(send, TG.ToByteFixedSizeASCIICharArray(szOperatingSystem, 128));	
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iLanguage));
				MsgStruct.AddMemoryStream(send, BitConverter.GetBytes(iIDPType));
				MsgStruct.AddMemoryStream(send, TG.ToByteVariableSizeASCIICharArray(szAuthTicket));
				
				return SetLength(send).ToArray();
			}
		}

		//
		// System Function
		//

		public static List<byte> SetLength(MsgStruct.SMESSAGE_HEAD message, List<byte> result)
		{
			// Static variant for a byte list: writes the list's element count into its first four
			// elements and records it in message.messageLength. The list must already hold at
			// least four elements, since indexes 0–3 are assigned, not inserted.
			byte[] tempbyte = new byte[4];
			uint tlength = (uint)result.Count;
			
			tempbyte = System.BitConverter.GetBytes((UInt32)result.Count);
			
			result[0] = tempbyte[0];
			result[1] = tempbyte[1];
			result[2] = tempbyte[2];
			result[3] = tempbyte[3];
			
			message.messageLength = tlength;
			return result;
		}
		
		/// <summary>
		/// Writes the whole array at the stream's current position and advances it. At position 0
		/// this overwrites existing bytes, which the instance SetLength relies on.
		/// </summary>
		public static void AddMemoryStream(MemoryStream s, byte[] byte1)
		{
			s.Write(byte1, 0, byte1.Length);
		}
	}
}
