/*
 * Defines a family of network messages built on SMESSAGE_USER. SMESSAGE_NET_REQUEST and
 * SMESSAGE_NET_RESULT add a server index and a location, the result also adds a result code, and
 * SMESSAGE_NET_TIME adds a timestamp that SMESSAGE_NET_TIME_SEED extends with a seed. The lobby,
 * user, room, server and room-creation messages inherit these and append their own fields, so
 * every serialized message is its chain of base fields followed by its own. Each ByteToClass calls
 * its base first and hides rather than overrides the parent's, so the version run is chosen at
 * compile time from the class making the call. ToByte is an override, so base.ToByte writes every
 * ancestor field.
 */
using System;
using System.IO;

namespace Server
{
	public partial class MsgStruct
	{
		[Serializable]
		public class SMESSAGE_NET_REQUEST : SMESSAGE_USER
		{
			/// <summary>
			/// svrIdx and location are 2-byte fields, written from ushort and read with ByteToWORD,
			/// so the request adds 4 bytes to the user header.
			/// </summary>
			public ushort	svrIdx = 0;
			public ushort	location = 0;

			public SMESSAGE_NET_REQUEST() { }
			public SMESSAGE_NET_REQUEST(Definition.Protocol p_wMessage) : base(p_wMessage) { }

			protected int ByteToClass (byte [] data, ref int bytePosition)
			{
				base.ByteToClass (data, ref bytePosition);

				this.svrIdx = TG.ByteToWORD( data, ref bytePosition);
				this.location = TG.ByteToWORD( data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte ()
			{
				MemoryStream	os = new MemoryStream ();
				AddMemoryStream (os, base.ToByte ());

				AddMemoryStream (os, BitConverter.GetBytes (this.svrIdx));
				AddMemoryStream (os, BitConverter.GetBytes (this.location));

				return SetLength (os).ToArray();
			}
		}

		[Serializable]
		public class SMESSAGE_NET_RESULT : SMESSAGE_USER
		{
			public ushort	svrIdx = 0;
			public ushort	location = 0;
			public int		nResult = 0;

			public SMESSAGE_NET_RESULT() { }
			public SMESSAGE_NET_RESULT(Definition.Protocol p_wMessage) : base(p_wMessage) { }
			/// <summary>
			/// Parses from offset 0 with this class's reader, which takes the user header, svrIdx,
			/// location and nResult.
			/// </summary>
			public SMESSAGE_NET_RESULT(byte [] data) { int bytePosition = 0; this.ByteToClass (data, ref bytePosition); }

			protected int ByteToClass (byte [] data, ref int bytePosition)
			{
				base.ByteToClass (data, ref bytePosition);

				this.svrIdx = TG.ByteToWORD( data, ref bytePosition);
				this.location = TG.ByteToWORD( data, ref bytePosition);
				// nResult follows the two 2-byte fields, so it starts 4 bytes after the user
				// header, and the result adds 8 bytes in all.
				this.nResult = TG.ByteToint( data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte ()
			{
				MemoryStream	os = new MemoryStream ();
				AddMemoryStream (os, base.ToByte ());

				AddMemoryStream (os, BitConverter.GetBytes (this.svrIdx));
				AddMemoryStream (os, BitConverter.GetBytes (this.location));
				AddMemoryStream (os, BitConverter.GetBytes (this.nResult));

				return SetLength (os).ToArray();
			}
		}
		
//*********************************

		[Serializable]
		public class SMESSAGE_NET_TIME : SMESSAGE_USER
		{		
			public long requestTime;
			
			public SMESSAGE_NET_TIME() { }
			public SMESSAGE_NET_TIME(Definition.Protocol p_wMessage) : base(p_wMessage) { }

			protected int ByteToClass (byte [] data, ref int bytePosition)
			{
				base.ByteToClass (data, ref bytePosition);
				// requestTime is an 8-byte value, written from a long and read with ByteToInt64.
				this.requestTime = TG.ByteToInt64( data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte ()
			{
				MemoryStream	os = new MemoryStream ();
				AddMemoryStream (os, base.ToByte ());
				AddMemoryStream (os, BitConverter.GetBytes(this.requestTime));			
				return SetLength (os).ToArray();
			}
		}
		
		[Serializable]
		public class SMESSAGE_NET_TIME_SEED : SMESSAGE_NET_TIME
		{		
			public uint randomSeed;

			public SMESSAGE_NET_TIME_SEED() { }
			public SMESSAGE_NET_TIME_SEED(Definition.Protocol p_wMessage) : base(p_wMessage) { }

			protected int ByteToClass (byte [] data, ref int bytePosition)
			{
				// Calls the SMESSAGE_NET_TIME reader first, so requestTime is consumed before
				// randomSeed.
				base.ByteToClass (data, ref bytePosition);				
				this.randomSeed = TG.ByteToUInt32( data, ref bytePosition);
				return bytePosition;
			}
			
			public override byte[] ToByte ()
			{
				MemoryStream	os = new MemoryStream ();
				// base.ToByte already contains requestTime, so the body is 8 bytes of time
				// followed by 4 bytes of seed.
				AddMemoryStream (os, base.ToByte ());
				AddMemoryStream (os, BitConverter.GetBytes(this.randomSeed));
				return SetLength (os).ToArray();
			}
		}
		
//*********************************

		public class SMESSAGE_REQUEST_NET_ENTER_LOBBY : SMESSAGE_NET_REQUEST
		{
			public int 		state;
		
			public SMESSAGE_REQUEST_NET_ENTER_LOBBY() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_ENTER_LOBBY) { }

			public override byte[] ToByte ()
			{
				MemoryStream	os = new MemoryStream ();
				AddMemoryStream (os, base.ToByte ());
				// state follows svrIdx and location, giving 2 + 2 + 4 = 8 bytes after the user
				// header.
				AddMemoryStream (os, BitConverter.GetBytes(this.state));
				return SetLength (os).ToArray();
			}
		}
		
		public class SMESSAGE_RESULT_NET_ENTER_LOBBY : SMESSAGE_NET_RESULT
		{									
			public uint roomeid = 0; 

			public SMESSAGE_RESULT_NET_ENTER_LOBBY() : base(Definition.Protocol.CGNETMESSAGE_RESULT_NET_ENTER_LOBBY) { }
			/// <summary>
			/// Passes the protocol id to the base and then parses. this.ByteToClass here resolves
			/// to this class's reader, which adds roomeid after the inherited result fields.
			/// </summary>
			public SMESSAGE_RESULT_NET_ENTER_LOBBY(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_NET_ENTER_LOBBY) 
			{ 
                int bytePosition = 0;
                this.ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass (byte [] data, ref int bytePosition)
			{
				base.ByteToClass (data, ref bytePosition);
			
				
				// roomeid is read as a 4-byte DWORD after nResult, so it sits 8 bytes past the
				// user header.
				this.roomeid = TG.ByteToDWORD( data, ref bytePosition);
				
				return bytePosition;
			}
		}

		//***************************

		public class SMESSAGE_REQUEST_NET_EXIT_LOBBY : SMESSAGE_NET_REQUEST
		{
			/// <summary>
			/// Carries only the inherited svrIdx and location, and serializes through the
			/// SMESSAGE_NET_REQUEST ToByte.
			/// </summary>
			public SMESSAGE_REQUEST_NET_EXIT_LOBBY() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_EXIT_LOBBY) { }
		}
		
		public class SMESSAGE_RESULT_NET_EXIT_LOBBY : SMESSAGE_NET_RESULT
		{									
			public SMESSAGE_RESULT_NET_EXIT_LOBBY() : base(Definition.Protocol.CGNETMESSAGE_RESULT_NET_EXIT_LOBBY) { }
			public SMESSAGE_RESULT_NET_EXIT_LOBBY(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_NET_EXIT_LOBBY) 
			{ 
                int bytePosition = 0;
                // No fields are added, so this parses with the SMESSAGE_NET_RESULT reader: user
                // header, svrIdx, location, nResult.
                this.ByteToClass(data, ref bytePosition);
			}
		}

		public class SMESSAGE_REQUEST_NET_USER_INFO_SERVER : SMESSAGE_NET_REQUEST
		{
			public SMESSAGE_REQUEST_NET_USER_INFO_SERVER() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_USER_INFO_SERVER) { }
		}

		public class SMESSAGE_NOTIFY_NET_USER_INFO : SMESSAGE_USER
		{
			/// <summary>
			/// Created in its initializer, so ByteToClass can fill it in place after the user
			/// header.
			/// </summary>
			public CNetUserInfo ui = new CNetUserInfo();
			public SMESSAGE_NOTIFY_NET_USER_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_USER_INFO) { int bytePosition = 0; this.ByteToClass(data, ref bytePosition); }

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass (data, ref bytePosition);
				this.ui.ByteToClass( data, ref bytePosition);
				return bytePosition;
			}
		}
		public class SMESSAGE_NOTIFY_NET_ROOM_INFO : SMESSAGE_USER
		{
			public CRoom room = new CRoom();
			public SMESSAGE_NOTIFY_NET_ROOM_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_ROOM_INFO) { int bytePosition = 0; this.ByteToClass(data, ref bytePosition); }

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass (data, ref bytePosition);
				this.room.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
		}

		public class SMESSAGE_NOTIFY_NET_SERVER_INFO : SMESSAGE_USER
		{
			public string 	host;			
			public SMESSAGE_NOTIFY_NET_SERVER_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_SERVER_INFO) { int bytePosition = 0; this.ByteToClass(data, ref bytePosition); }

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass (data, ref bytePosition);
				// host is the only body field and is read by ByteToVariableSizeASCIIString from
				// the current position.
				this.host = TG.ByteToVariableSizeASCIIString( data, ref bytePosition);
				return bytePosition;
			}
		}

////////////////////////////////////////////

		public class SMESSAGE_REQUEST_NET_CREATE_ROOM : SMESSAGE_NET_REQUEST
		{
			public uint cid;
			public int maxuser;
			
			public SMESSAGE_REQUEST_NET_CREATE_ROOM() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_CREATE_ROOM) { }

			public override byte[] ToByte ()
			{
				MemoryStream	os = new MemoryStream ();
				AddMemoryStream (os, base.ToByte ());
				// cid (4 bytes from uint) and maxuser (4 bytes) follow svrIdx and location, so the
				// body is 12 bytes after the user header.
				AddMemoryStream (os, BitConverter.GetBytes(this.cid));
				AddMemoryStream (os, BitConverter.GetBytes(this.maxuser));
				return SetLength (os).ToArray();
			}
		}
	}
}
