/*
 * Defines binary request and result messages for account login, creation, check-in and logout,
 * channel entry, infinite war, stage entry and monster arena ranking. Each class pairs a
 * byte-array constructor, which parses from offset 0 through ByteToClass, with ToByte, which
 * writes the same fields in the same order. Both methods call the base class first, so the base
 * bytes always lead the body. ByteToClass moves one shared ref cursor forward, so the order of
 * reads is the wire layout and must match the order of writes exactly. Lists are sent as an int
 * count followed by entries, except in stage entry, where the count is a field of the head.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;


namespace Server
{
	public partial class MsgStruct
	{
		/// <summary>
		/// Full login result: the head (result base, server time, 40 content values), then account
		/// data, its extension, and five lists. ByteToClass reads each list as an int count
		/// followed by that many entries, so TG.AddMemoryStream must write the same layout for a
		/// round trip to work.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_ACCOUNT_LOGIN : SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD
		{
			public List<DATA_CHARACTER_INFO> m_infoCharacter = new List<DATA_CHARACTER_INFO>();
			public List<DATA_ITEM_INFO> m_infoItem = new List<DATA_ITEM_INFO>();
			public List<DATA_GUARDIAN_INFO> m_infoGuardian = new List<DATA_GUARDIAN_INFO>();
			public List<DATA_RUNE_INFO> m_infoRune = new List<DATA_RUNE_INFO>();
			public List<DATA_GEM_INFO> m_infoGem = new List<DATA_GEM_INFO>();
			public DATA_ACCOUNT_INFO m_sData = new DATA_ACCOUNT_INFO();
			public DATA_ACCOUNT_INFO_EXT m_sDataExt = new DATA_ACCOUNT_INFO_EXT();

			/// <summary>
			/// The implicit base call runs the head's parameterless constructor, then the whole
			/// buffer is parsed from offset 0. The final cursor is discarded, so bytes left after
			/// the gem list are ignored.
			/// </summary>
			public SMESSAGE_RESULT_ACCOUNT_LOGIN(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				// The head's fields come first on the wire, so they must be read before the
				// account data for the cursor to line up.
				base.ByteToClass(data, ref bytePosition);

				m_sData.ByteToClass(data, ref bytePosition);

				m_sDataExt.ByteToClass(data, ref bytePosition);

				// Clearing first means a second parse replaces the list instead of adding to it. A
				// count of 0 leaves the list empty and reads no entries.
				m_infoCharacter.Clear();
				int iCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < iCount; ++i)
				{
					// Each entry constructor moves the shared cursor past its own bytes, so the
					// next entry starts where the last one ended.
					m_infoCharacter.Add(new DATA_CHARACTER_INFO(data, ref bytePosition));
				}

				// The remaining lists use the same count-then-entries pattern. Their order (item,
				// guardian, rune, gem) must stay the same as the TG.AddMemoryStream calls in
				// ToByte.
				m_infoItem.Clear();
				iCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < iCount; ++i)
				{
					m_infoItem.Add(new DATA_ITEM_INFO(data, ref bytePosition));
				}

				m_infoGuardian.Clear();
				iCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < iCount; ++i)
				{
					m_infoGuardian.Add(new DATA_GUARDIAN_INFO(data, ref bytePosition));
				}

				m_infoRune.Clear();
				iCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < iCount; ++i)
				{
					m_infoRune.Add(new DATA_RUNE_INFO(data, ref bytePosition));
				}

				m_infoGem.Clear();
				iCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < iCount; ++i)
				{
					m_infoGem.Add(new DATA_GEM_INFO(data, ref bytePosition));
				}

				// The cursor is returned as well as updated through ref, which lets a caller read
				// further data after this message.
				return bytePosition;
			}

			/// <summary>
			/// Writes in the same order ByteToClass reads: head bytes, account data, extension,
			/// then the five lists.
			/// </summary>
			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, m_sData.ToByte());
				AddMemoryStream(mem, m_sDataExt.ToByte());
				// m_sDataExt is written right after m_sData, matching the order ByteToClass reads.
				TG.AddMemoryStream<DATA_CHARACTER_INFO>(mem, m_infoCharacter);
				TG.AddMemoryStream<DATA_ITEM_INFO>(mem, m_infoItem);
				TG.AddMemoryStream<DATA_GUARDIAN_INFO>(mem, m_infoGuardian);
				TG.AddMemoryStream<DATA_RUNE_INFO>(mem, m_infoRune);
				TG.AddMemoryStream<DATA_GEM_INFO>(mem, m_infoGem);

				// SetLength is applied once, after every part is in the stream, so it covers the
				// whole message.
				return SetLength(mem).ToArray();
			}
		}

		/// <summary>
		/// Login result head: the common result base, the server's time, then exactly
		/// ENABLE_CONTENTS_COUNT ints with no count prefix.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD : SMESSAGE_RESULT
		{
			public SYSTEMTIME serverTime = new SYSTEMTIME();
			/// <summary>
			/// The array length is not sent on the wire, so both sides must agree on it. At 40
			/// entries of 4 bytes each, the block is 160 bytes after serverTime.
			/// </summary>
			public const int ENABLE_CONTENTS_COUNT = 40;
			/// <summary>
			/// Both loops index up to ENABLE_CONTENTS_COUNT. If this array is replaced by a shorter
			/// one, they throw IndexOutOfRangeException.
			/// </summary>
			public int[] enableContentsList = new int[ENABLE_CONTENTS_COUNT];

			/// <summary>
			/// Lets a subclass keep this head layout under a different protocol value.
			/// </summary>
			public SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD(Definition.Protocol cmd)
				: base(cmd)
			{

			}

			/// <summary>
			/// Used when a head is built to be sent, and implicitly by the full login result's byte
			/// constructor.
			/// </summary>
			public SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD()
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_LOGIN)
			{
			}

			/// <summary>
			/// Parses only the head from offset 0. Any list data after it is ignored.
			/// </summary>
			public SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				serverTime.ByteToClass(data, ref bytePosition);
				// Reads a fixed 40 ints, whatever the real length of the buffer.
				for (int i = 0; i < ENABLE_CONTENTS_COUNT; ++i )
				{
					enableContentsList[i] = TG.ByteToint(data, ref bytePosition);
				}

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, serverTime.ToByte());
				for (int i = 0; i < ENABLE_CONTENTS_COUNT; ++i)
				{
					// BitConverter.GetBytes(int) gives 4 bytes in the machine's byte order, which
					// matches the ints read back by TG.ByteToint.
					AddMemoryStream(mem, BitConverter.GetBytes(enableContentsList[i]));
				}
				return SetLength(mem).ToArray();
			}
		}

		/// <summary>
		/// Account creation request: base request bytes, then the login id, a character type int
		/// and a variable-length Unicode nickname.
		/// </summary>
		public class SMESSAGE_REQUEST_ACCOUNT_CREATE_HEAD : SMESSAGE_REQUEST
		{
			public LOGIN_ID	idLogin		= new LOGIN_ID();
			public int		iCharacterType	= 0;
			public string	nickName	= String.Empty;									///< 닉네임

			public SMESSAGE_REQUEST_ACCOUNT_CREATE_HEAD()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_CREATE)
			{
			}

			public SMESSAGE_REQUEST_ACCOUNT_CREATE_HEAD(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// ByteToClass updates the same cursor through ref and returns it, so assigning the
				// result leaves the position unchanged either way.
				bytePosition = idLogin.ByteToClass(data, ref bytePosition);
				iCharacterType = TG.ByteToint(data, ref bytePosition);
				// The nickname is the last field, and its length comes from TG's variable-size
				// encoding. This must match ToByteVariableSizeUnicodeCharArray in ToByte.
				nickName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				MsgStruct.AddMemoryStream(mem, base.ToByte());
				MsgStruct.AddMemoryStream(mem, idLogin.ToByte());
				MsgStruct.AddMemoryStream(mem, BitConverter.GetBytes(iCharacterType));
				MsgStruct.AddMemoryStream(mem, TG.ToByteVariableSizeUnicodeCharArray(nickName));

				return SetLength(mem).ToArray();
			}
		};

		/// <summary>
		/// Creation result with no fields of its own. The body is only the result base.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_ACCOUNT_CREATE : SMESSAGE_RESULT
		{
			public SMESSAGE_RESULT_ACCOUNT_CREATE()
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_CREATE)
			{
			}

			public SMESSAGE_RESULT_ACCOUNT_CREATE(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				return base.ByteToClass(data, ref bytePosition);
			}

			/// <summary>
			/// The message is the base bytes alone, finished with SetLength.
			/// </summary>
			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				return SetLength(mem).ToArray();
			}
		}

		/// <summary>
		/// Logout request with no body. Only the request base is sent.
		/// </summary>
		[Serializable]
		public class SMESSAGE_REQUEST_ACCOUNT_LOGOUT : SMESSAGE_REQUEST
		{
			public SMESSAGE_REQUEST_ACCOUNT_LOGOUT()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_LOGOUT)
			{
			}

			public SMESSAGE_REQUEST_ACCOUNT_LOGOUT(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				return SetLength(mem).ToArray();
			}
		}
		
		/// <summary>
		/// Check-in request: three ints (location, client version, CDN version), 12 bytes in all
		/// after the request base.
		/// </summary>
		public class SMESSAGE_REQUEST_ACCOUNT_CHECKIN : SMESSAGE_REQUEST
		{
			public int	iLocation	= 0;
			public int	iClientVersion = 0;
			public int	iCdnversion = 0;
			public SMESSAGE_REQUEST_ACCOUNT_CHECKIN()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN)
			{
			}

			public SMESSAGE_REQUEST_ACCOUNT_CHECKIN(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// The read order location, client version, CDN version must match the three
				// GetBytes calls in ToByte.
				iLocation		= TG.ByteToint(data, ref bytePosition);
				iClientVersion	= TG.ByteToint(data, ref bytePosition);
				iCdnversion		= TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(iLocation));
				AddMemoryStream(mem, BitConverter.GetBytes(iClientVersion));
				AddMemoryStream(mem, BitConverter.GetBytes(iCdnversion));

				return SetLength(mem).ToArray();
			}
		};

		/// <summary>
		/// Check-in result with no fields beyond the result base.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_ACCOUNT_CHECKIN : SMESSAGE_RESULT
		{
			public SMESSAGE_RESULT_ACCOUNT_CHECKIN()
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_USER_CHECKIN)
			{
			}

			public SMESSAGE_RESULT_ACCOUNT_CHECKIN(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				return SetLength(mem).ToArray();
			}
		}

		/// <summary>
		/// Socket-ready result. The byte constructor sets its protocol through the base, then
		/// parses the base fields from offset 0.
		/// </summary>
		[Serializable]
		public class SMESSAGE_RESULT_USER_SOCKET_READY : SMESSAGE_RESULT
		{
			public SMESSAGE_RESULT_USER_SOCKET_READY(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_USER_SOCKET_READY)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				return SetLength(mem).ToArray();
			}
		}

		/// <summary>
		/// Check-out request with no body beyond the request base.
		/// </summary>
		public class SMESSAGE_REQUEST_USER_CHECKOUT : SMESSAGE_REQUEST
		{
			public SMESSAGE_REQUEST_USER_CHECKOUT()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_USER_CHECKOUT)
			{
			}

			public SMESSAGE_REQUEST_USER_CHECKOUT(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Channel creation result carrying a channel number, a socket number and an ASCII host
		/// name. It derives from SMESSAGE_REQUEST, so its base bytes follow that class's layout.
		/// </summary>
		public class SMESSAGE_RESULT_CHANNEL_CREATE : SMESSAGE_REQUEST
		{
			public int	iChannel;
			public int	iSocket;
			public string hostname;
			public SMESSAGE_RESULT_CHANNEL_CREATE(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_CREATE_CHANNEL)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				iChannel	= TG.ByteToint(data, ref bytePosition);
				iSocket		= TG.ByteToint(data, ref bytePosition);
				// The host name has variable length and comes last. It is read with the ASCII
				// form, which must match ToByteVariableSizeASCIICharArray in ToByte.
				hostname	= TG.ByteToVariableSizeASCIIString( data, ref bytePosition );
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(iChannel));
				AddMemoryStream(mem, BitConverter.GetBytes(iSocket));
				AddMemoryStream(mem, TG.ToByteVariableSizeASCIICharArray(hostname));

				return SetLength(mem).ToArray();
			}
		};

		/// <summary>
		/// Channel entry result carrying one channel int after the result base.
		/// </summary>
		public class SMESSAGE_RESULT_ENTER_CHANNEL_INFO : SMESSAGE_RESULT
		{
			public int	iChannel;
			
			public SMESSAGE_RESULT_ENTER_CHANNEL_INFO(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_CHANNEL_INFO)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				iChannel	= TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(iChannel));

				return SetLength(mem).ToArray();
			}
		};

		/// <summary>
		/// Game-data request with no body. Its base class is SMESSAGE_RESULT, so its leading bytes
		/// use the result layout.
		/// </summary>
		public class SMESSAGE_REQUEST_GAMEDATA : SMESSAGE_RESULT
		{
			public SMESSAGE_REQUEST_GAMEDATA()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_GAMEDATA)
			{
			}

			public SMESSAGE_REQUEST_GAMEDATA(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				return SetLength(mem).ToArray();
			}
		};

		/// <summary>
		/// Infinite war start request: two times, a stamina value, a crystal cost block, a
		/// crystal-use int and a gold int, after the game request base.
		/// </summary>
		public class SMESSAGE_REQUEST_INFINIT_WAR_BEGIN : SMESSAGE_REQUEST_GAME
		{
			public SYSTEMTIME timeRefresh = new SYSTEMTIME();
			public SYSTEMTIME timeCurrentTime = new SYSTEMTIME();
			public int				nUpdateStamina;
			public CRYSTAL_COST		useCrystal = new CRYSTAL_COST();
			/// <summary>
			/// Sent as a full 4-byte int, unlike bNewRecord in the end request, which is a 1-byte
			/// bool.
			/// </summary>
			public int				bUseCrystal;
			public int				nUseItemGold;
			
			public SMESSAGE_REQUEST_INFINIT_WAR_BEGIN()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_INFINITE_WAR_BEGIN )
			{
			}

			public SMESSAGE_REQUEST_INFINIT_WAR_BEGIN(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// The two SYSTEMTIME blocks and the crystal cost block each move the cursor by
				// their own size. Their order must match ToByte.
				timeRefresh.ByteToClass(data, ref bytePosition);
				timeCurrentTime.ByteToClass(data, ref bytePosition);
				nUpdateStamina	= TG.ByteToint(data, ref bytePosition);
				useCrystal.ByteToClass(data, ref bytePosition);
				bUseCrystal = TG.ByteToint(data, ref bytePosition);
				nUseItemGold = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, timeRefresh.ToByte());
				AddMemoryStream(mem, timeCurrentTime.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(nUpdateStamina));
				AddMemoryStream(mem, useCrystal.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(bUseCrystal));
				AddMemoryStream(mem, BitConverter.GetBytes(nUseItemGold));
				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Infinite war start result: the refresh time and the updated stamina after the game
		/// result base.
		/// </summary>
		public class SMESSAGE_RESULT_INFINIT_WAR_BEGIN : SMESSAGE_RESULT_GAME
		{
			public SYSTEMTIME timeRefresh = new SYSTEMTIME();
			public int				nUpdateStamina;
			
			public SMESSAGE_RESULT_INFINIT_WAR_BEGIN(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_BEGIN )
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				timeRefresh.ByteToClass(data, ref bytePosition);
				nUpdateStamina	= TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, timeRefresh.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(nUpdateStamina));
				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Infinite war end request: four ints, a bool record flag, then a rank block.
		/// </summary>
		public class SMESSAGE_REQUEST_INFINIT_WAR_END : SMESSAGE_REQUEST_GAME
		{
			public int				nIWPoint;
			public int				nTakeGold;
			public int				nMaxCombo;
			public int				nPlayRound;
			public bool				bNewRecord = false;
			public RANK_INFO		infoRank = new RANK_INFO();
			
			public SMESSAGE_REQUEST_INFINIT_WAR_END()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_INFINITE_WAR_RESULT )
			{
			}

			public SMESSAGE_REQUEST_INFINIT_WAR_END(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nIWPoint	= TG.ByteToint(data, ref bytePosition);
				nTakeGold	= TG.ByteToint(data, ref bytePosition);
				nMaxCombo	= TG.ByteToint(data, ref bytePosition);
				nPlayRound	= TG.ByteToint(data, ref bytePosition);
				// BitConverter.GetBytes(bool) in ToByte writes 1 byte, so TG.ByteTobool must read
				// the same width, or infoRank is read from the wrong offset.
				bNewRecord	= TG.ByteTobool(data, ref bytePosition);
				infoRank.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(nIWPoint));
				AddMemoryStream(mem, BitConverter.GetBytes(nTakeGold));
				AddMemoryStream(mem, BitConverter.GetBytes(nMaxCombo));
				AddMemoryStream(mem, BitConverter.GetBytes(nPlayRound));
				AddMemoryStream(mem, BitConverter.GetBytes(bNewRecord));
				AddMemoryStream(mem, infoRank.ToByte());
				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Rank range request: a start rank and an end rank as two ints.
		/// </summary>
		public class SMESSAGE_REQUEST_INFINIT_WAR_RANK : SMESSAGE_REQUEST
		{
			public int nStartRank;
			public int nEndRank;
            
			public SMESSAGE_REQUEST_INFINIT_WAR_RANK()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_INFINITE_WAR_RANK)
			{
			}

			public SMESSAGE_REQUEST_INFINIT_WAR_RANK(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nStartRank = TG.ByteToint(data, ref bytePosition);
				nEndRank = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(nStartRank));
				AddMemoryStream(mem, BitConverter.GetBytes(nEndRank));
				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Infinite war rank result built on SMESSAGE_HEAD: an int count, then that many
		/// RANK_INFO_BASE entries.
		/// </summary>
		public class SMESSAGE_RESULT_INFINIT_WAR_RANK : SMESSAGE_HEAD
		{
			public List<RANK_INFO_BASE>		rankList = new List<RANK_INFO_BASE>();
			
			public SMESSAGE_RESULT_INFINIT_WAR_RANK(byte[] data)
				: base( Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_RANK )
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				//랭킹
				int iCount = TG.ByteToint(data, ref bytePosition);
				// The list is not cleared first. The constructor parses only once into a fresh
				// list, so it holds exactly iCount entries. A count of 0 leaves it empty.
				for (int i = 0; i < iCount; ++i)
				{
					RANK_INFO_BASE infoRank = new RANK_INFO_BASE();
					infoRank.ByteToClass(data, ref bytePosition);
					rankList.Add(infoRank);
				}

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				// The count is taken from rankList.Count, so the prefix always equals the number
				// of entries written after it.
				int iCount = rankList.Count;
				AddMemoryStream(mem, BitConverter.GetBytes(iCount));
				for (int i = 0; i < iCount; ++i)
				{
					AddMemoryStream(mem, rankList[i].ToByte());
				}
				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Stage entry result: the stage head followed by countDrop drop ids. No separate count
		/// goes before the ids.
		/// </summary>
		public class SMESSAGE_RESULT_ENTER_STAGE : SMESSAGE_RESULT_ENTER_STAGE_HEAD
		{
			public List<int> aDropCollectID = new List<int>();

			public SMESSAGE_RESULT_ENTER_STAGE(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_STAGE)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// countDrop was set by the head's ByteToClass, which must run before this loop.
				for (int i = 0; i < countDrop; ++i)
				{
					aDropCollectID.Add(TG.ByteToint(data, ref bytePosition));
				}
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());

				// aDropCollectID must hold at least countDrop entries, or indexing throws. Entries
				// beyond countDrop are not written.
				for (int i = 0; i < countDrop; ++i )
				{
					AddMemoryStream(mem, BitConverter.GetBytes(aDropCollectID[i]));
				}

				return SetLength(mem).ToArray();
			}
		};

		/// <summary>
		/// Stage entry head: gold, exp and drop count, then two times and four more ints.
		/// Subclasses add their body after all of it.
		/// </summary>
		public class SMESSAGE_RESULT_ENTER_STAGE_HEAD : SMESSAGE_RESULT_GAME
		{
			public SYSTEMTIME timeLastRefreshStamina = new SYSTEMTIME();
			public SYSTEMTIME timeCurrentTime = new SYSTEMTIME();

			public int				mobGold;
			public int				mobExp;
			/// <summary>
			/// This count is read from the head, but the ids it counts start only after
			/// nDayDungeonStamina. For example, countDrop 3 means three 4-byte ids (12 bytes) after
			/// the full head.
			/// </summary>
			public int				countDrop;
			public int				nUpdateStamina;
			public int				nGuerrillaDungeon_InCount;
			public int				nSubCrystalCount;
			public int				nDayDungeonStamina;
			

			/// <summary>
			/// Only a protocol constructor exists, so the subclass chooses the protocol and does
			/// the parsing.
			/// </summary>
			public SMESSAGE_RESULT_ENTER_STAGE_HEAD(Definition.Protocol protocol)
				: base(protocol)
			{
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				mobGold = TG.ByteToint(data, ref bytePosition);
				mobExp = TG.ByteToint(data, ref bytePosition);
				// countDrop is read before the SYSTEMTIME fields. ToByte writes it in the same
				// place.
				countDrop = TG.ByteToint(data, ref bytePosition);

				timeLastRefreshStamina.ByteToClass(data, ref bytePosition);
				timeCurrentTime.ByteToClass(data, ref bytePosition);
				nUpdateStamina = TG.ByteToint(data, ref bytePosition);
				nGuerrillaDungeon_InCount = TG.ByteToint(data, ref bytePosition);
				nSubCrystalCount = TG.ByteToint(data, ref bytePosition);
				nDayDungeonStamina = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(mobGold));
				AddMemoryStream(mem, BitConverter.GetBytes(mobExp));
				AddMemoryStream(mem, BitConverter.GetBytes(countDrop));				
				AddMemoryStream(mem, timeLastRefreshStamina.ToByte());
				AddMemoryStream(mem, timeCurrentTime.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(nUpdateStamina));
				AddMemoryStream(mem, BitConverter.GetBytes(nGuerrillaDungeon_InCount));
				AddMemoryStream(mem, BitConverter.GetBytes(nSubCrystalCount));
				AddMemoryStream(mem, BitConverter.GetBytes(nDayDungeonStamina));

				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Monster arena match result: the matched user's info, then two ints.
		/// </summary>
		public class SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER : SMESSAGE_RESULT_GAME
		{
			public MATCH_USER_INFO matchUserInfo = new MATCH_USER_INFO();
			// The searches paid so far and the gold this search took, as the server counts them.
			public int nSearchCount;
			public int nUseGold;

			public SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER(byte[] data)
				: base( Definition.Protocol.CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER )
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// The match info block comes first and moves the cursor past its own size before
				// the two ints are read.
				matchUserInfo.ByteToClass(data, ref bytePosition);
				nSearchCount = TG.ByteToint(data, ref bytePosition);
				nUseGold = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, matchUserInfo.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(nSearchCount));
				AddMemoryStream(mem, BitConverter.GetBytes(nUseGold));
				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Monster league rank request: rank range, group filter fields, power, then a fixed-width
		/// nickname.
		/// </summary>
		public class SMESSAGE_REQUEST_MONSTER_LEAGUE_RANK : SMESSAGE_REQUEST
		{
			public int nStartRank;
			public int nEndRank;
			public short sIsGroupOnly;
			public int nGroupID;
			public short sGroupGrade;
			public int nPower;
			public string strNickName;
            
			public SMESSAGE_REQUEST_MONSTER_LEAGUE_RANK()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_MONSTER_ARENA_RANK)
			{
			}

			public SMESSAGE_REQUEST_MONSTER_LEAGUE_RANK(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nStartRank	= TG.ByteToint(data, ref bytePosition);
				nEndRank	= TG.ByteToint(data, ref bytePosition);
				// The shorts are 2 bytes each on the write side, because
				// BitConverter.GetBytes(short) is used there.
				sIsGroupOnly = TG.ByteToshort(data, ref bytePosition);
				// nGroupID is written as a 4-byte int, so TG.ByteToCLASS_ID must read 4 bytes for
				// the fields after it to line up.
				nGroupID = TG.ByteToCLASS_ID(data, ref bytePosition);
				sGroupGrade = TG.ByteToshort(data, ref bytePosition);
				nPower = TG.ByteToint(data, ref bytePosition);
				// The nickname is a fixed 33-character field, and ToByte uses the same 33.
				// Changing it on one side only breaks the match between send and parse.
				strNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				AddMemoryStream(mem, BitConverter.GetBytes(nStartRank));
				AddMemoryStream(mem, BitConverter.GetBytes(nEndRank));
				AddMemoryStream(mem, BitConverter.GetBytes(sIsGroupOnly));
				AddMemoryStream(mem, BitConverter.GetBytes(nGroupID));
				AddMemoryStream(mem, BitConverter.GetBytes(sGroupGrade));
				AddMemoryStream(mem, BitConverter.GetBytes(nPower));
				AddMemoryStream(mem, TG.ToByteFixedSizeUnicodeCharArray(strNickName, 33));
				return SetLength(mem).ToArray();
			}
		};
		
		/// <summary>
		/// Monster league rank result with the same layout as the infinite war rank result: an int
		/// count, then RANK_INFO_BASE entries.
		/// </summary>
		public class SMESSAGE_RESULT_MONSTER_LEAGUE_RANK : SMESSAGE_HEAD
		{
			public List<RANK_INFO_BASE>		rankList = new List<RANK_INFO_BASE>();

			public SMESSAGE_RESULT_MONSTER_LEAGUE_RANK(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_MONSTER_ARENA_RANK)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				//랭킹
				int iCount = TG.ByteToint(data, ref bytePosition);
				// The list starts empty and is filled once from the constructor. It holds exactly
				// iCount entries.
				for (int i = 0; i < iCount; ++i)
				{
					RANK_INFO_BASE infoRank = new RANK_INFO_BASE();
					infoRank.ByteToClass(data, ref bytePosition);
					rankList.Add(infoRank);
				}
				
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream mem = new MemoryStream();
				AddMemoryStream(mem, base.ToByte());
				// The count prefix comes from rankList.Count, so it always matches the number of
				// entries written.
				int iCount = rankList.Count;
				AddMemoryStream(mem, BitConverter.GetBytes(iCount));
				for (int i = 0; i < iCount; ++i)
				{
					AddMemoryStream(mem, rankList[i].ToByte());
				}
				return SetLength(mem).ToArray();
			}
		};
		
		public partial class SMESSAGE_REQUEST_ENTER_MONSTER_ARENA : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Arena entry fields: four ints and one long.
			/// </summary>
			public int nEnterUseCrystal;
			/// <summary>
			/// The only 64-bit field here. BitConverter gives 8 bytes for a long, compared with 4
			/// for each int.
			/// </summary>
			public long eidHelper;
			public int	nMatchType;
			public int nAddMedal;
			public int nUpdateStamina;
		};
	}
};
