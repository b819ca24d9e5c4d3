/*
 * Defines network messages for boss raids, item deletion, server-event rewards, infinite-war rank
 * and several data lists, each rebuilt from a received byte array and most also able to serialize
 * back. Decoding starts a shared bytePosition at 0, lets the base class read its header through
 * ByteToClass, then reads each field in a fixed order with TG helpers that advance that same
 * position. Encoding writes base.ToByte() into a MemoryStream, appends each field's BitConverter
 * bytes in the same order, and returns the array from the stream that SetLength hands back. Lists
 * go on the wire as an int count followed by elements that read and write themselves, so read
 * order and write order must match field for field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using Data;

namespace Server
{
	public partial class MsgStruct
	{
		// CGNETMESSAGE_REQUEST_REWARD_SERVER_EVENT
		public partial class SMESSAGE_REQUEST_REWARD_SERVER_EVENT : SMESSAGE_REQUEST
		{
			/// <summary>
			/// Sending-side constructor: gives the base class this message's protocol id before the
			/// fields are filled in and ToByte is called.
			/// </summary>
			public SMESSAGE_REQUEST_REWARD_SERVER_EVENT() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_REWARD_SERVER_EVENT)
			{	}
			
			/// <summary>
			/// Decoding constructor; with no explicit base call, C# runs the base class's
			/// parameterless constructor before this body parses the buffer from offset 0.
			/// </summary>
			public SMESSAGE_REQUEST_REWARD_SERVER_EVENT(byte [] data)
			{
				int bytePosition = 0;
				// The payload field is read inside ByteToClass itself, so once it returns,
				// bytePosition already points past the header and the entity id.
				ByteToClass(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The entity id must sit directly after the base header, because ToByte appends it
				// in exactly that place.
				eidServerEvent	=	TG.ByteToENTITY_ID(data,ref bytePosition);

				// The ref parameter already carries the new offset, and the constructors here
				// ignore this return value.
				return bytePosition;
			}
			
			/// <summary>
			/// The header bytes come first so the body lines up with what ByteToClass expects; the
			/// stream then goes through SetLength, whose result supplies the returned array.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidServerEvent));
				return SetLength(streamData).ToArray();
			}
		};

		
		// CGNETMESSAGE_REQUEST_DELETE_ITEM
		public class SMESSAGE_REQUEST_DELETE_ITEM : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Item entity id; BitConverter turns this Int64 into 8 bytes, placed right after the
			/// header.
			/// </summary>
			public Int64		eidItem;

			public SMESSAGE_REQUEST_DELETE_ITEM() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_DELETE_ITEM)
			{	}

			/// <summary>
			/// Parses a received delete request from offset 0; the base part is built by its
			/// parameterless constructor.
			/// </summary>
			public SMESSAGE_REQUEST_DELETE_ITEM(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// Reads the 8-byte item id that ToByte wrote after the header.
				eidItem	=	TG.ByteToENTITY_ID(data,ref bytePosition);

				return bytePosition;
			}

			/// <summary>
			/// Body is exactly the 8-byte item id, so the message is the header plus 8 bytes before
			/// SetLength handles the stream.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidItem));
				return SetLength(streamData).ToArray();
			}
		}

		// CGNETMESSAGE_RESULT_DELETE_ITEM 
		public class SMESSAGE_RESULT_DELETE_ITEM : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// This result has no fields of its own; the header read by the base class is the whole
			/// message.
			/// </summary>
			public SMESSAGE_RESULT_DELETE_ITEM(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_ITEM)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				// Only the base header is consumed, so bytePosition ends wherever the base class
				// stops reading.
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Re-encodes just the base header and passes it through SetLength.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				return SetLength(streamData).ToArray();
			}
		}


		// CGNETMESSAGE_INFINITEWAR_INDIVIDUAL_RANK_INFO 
		public class SMESSAGE_INFINITEWAR_INDIVIDUAL_RANK_INFO : SMESSAGE_RESULT
		{
			public int		nRank;					//개인 인피니트워 랭킹
			public float	fPercent;				//상위 퍼센트

			/// <summary>
			/// Decodes from offset 0; both payload fields are read inside ByteToClass.
			/// </summary>
			public SMESSAGE_INFINITEWAR_INDIVIDUAL_RANK_INFO(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_INFINITE_WAR_INDIVIDUAL_RANK_INFO)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// Rank is a 4-byte int read before the 4-byte float, giving an 8-byte body; ToByte
				// writes them in the same order.
				nRank	=	TG.ByteToint(data,ref bytePosition);
				fPercent =	TG.ByteTofloat(data,ref bytePosition);
				
				return bytePosition;
			}


			/// <summary>
			/// Writes rank, then percent, matching the read order in ByteToClass.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nRank));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(fPercent));
				return SetLength(streamData).ToArray();
			}
		}


		// CGNETMESSAGE_SEND_DATA_UI_TAG 
		public class SMESSAGE_SEND_DATA_UI_TAG_HEAD : SMESSAGE_RESULT
		{
			/// <summary>
			/// Filled only by the decoding constructor; each CUITag builds itself from the shared
			/// buffer position.
			/// </summary>
			public List<CUITag> m_lstMenuTag = new List<CUITag>();

			public SMESSAGE_SEND_DATA_UI_TAG_HEAD(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_SEND_DATA_UI_TAG)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				
				// The element count is an int that comes right after the header; a count of 0, or
				// a negative one, leaves the list empty because the loop body never runs.
				int nCount = TG.ByteToint(data,ref bytePosition);
				for( int i = 0; i < nCount; i++ )
				{
					// Each CUITag constructor must move bytePosition past exactly its own bytes,
					// or every later tag is read from the wrong offset.
					m_lstMenuTag.Add( new CUITag( data, ref bytePosition ) );
				}
			}
			/// <summary>
			/// Only hands header parsing to the base class; the count and tags are read in the
			/// constructor after this returns.
			/// </summary>
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

		};


		// CGNETMESSAGE_SEND_DATA_GUARDIAN_PARAMETER
		public class SMESSAGE_SEND_DATA_GUARDIAN_PARAMETER_HEAD : SMESSAGE_RESULT
		{

			/// <summary>
			/// Elements arrive in wire order; each GuardianParameter reads itself from the buffer
			/// and, in ToByte, writes itself back.
			/// </summary>
			public List<GuardianParameter> m_lstGuardianParameter = new List<GuardianParameter>();
			public SMESSAGE_SEND_DATA_GUARDIAN_PARAMETER_HEAD(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_SEND_DATA_GUARDIAN_PARAMETER)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				
				// Count prefix after the header; for example a count of 3 makes the loop build
				// three parameters one after another from the same advancing offset.
				int nCount = TG.ByteToint(data,ref bytePosition);
				for( int i = 0; i < nCount; i++ )
				{
					m_lstGuardianParameter.Add( new GuardianParameter( data, ref bytePosition ) );
				}
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			/// <summary>
			/// Mirrors the constructor: header, the list's Count as a 4-byte int, then each
			/// element's own bytes in list order.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				// The count written is the list's current Count, so entries added or removed
				// before this call are reflected in the prefix.
				int nCount = m_lstGuardianParameter.Count;
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nCount));
				for( int i = 0; i < nCount; i++ )
				{
					AddMemoryStream(streamData, m_lstGuardianParameter[i].ToByte());
				}
				return SetLength(streamData).ToArray();
			}
		};


		


		// CGNETMESSAGE_SEND_DATA_BOSS_RAID_LIST
		public class SMESSAGE_SEND_DATA_BOSS_RAID_LIST : SMESSAGE_RESULT
		{
			/// <summary>
			/// Raid entries in wire order, each parsed and serialized by CBossRaidInfo.
			/// </summary>
			public List<CBossRaidInfo> m_lstBossRaid = new List<CBossRaidInfo>();
			
			public SMESSAGE_SEND_DATA_BOSS_RAID_LIST(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_SEND_DATA_BOSS_RAID_LIST)
			{
				int bytePosition = 0;
				
				ByteToClass(data, ref bytePosition);

				// An int count precedes the entries; each CBossRaidInfo constructor advances
				// bytePosition to the start of the next entry.
				int nCount = TG.ByteToint(data, ref bytePosition);

				for( int i = 0; i < nCount; ++i )
					m_lstBossRaid.Add( new CBossRaidInfo(data, ref bytePosition) );
			}
			

			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			/// <summary>
			/// Writes the 4-byte count and then every entry's ToByte output, the same layout the
			/// constructor reads.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());

				int nCount = m_lstBossRaid.Count;

				AddMemoryStream(streamData, System.BitConverter.GetBytes(nCount));
				for( int i = 0; i < nCount; ++i )
					AddMemoryStream(streamData, m_lstBossRaid[i].ToByte());
				return SetLength(streamData).ToArray();
			}
		};

		// CGNETMESSAGE_SNED_DATA_WINDOW_DUNGEON_LIST
		public class SMESSAGE_SEND_DATA_WINDOW_DUNGUNE_LIST : SMESSAGE_RESULT
		{
			/// <summary>
			/// Dungeon entries in wire order, each parsed and serialized by CWindowDungeonInfo.
			/// </summary>
			public List< CWindowDungeonInfo > m_lstWindowDungeon = new List< CWindowDungeonInfo >();
			
			public SMESSAGE_SEND_DATA_WINDOW_DUNGUNE_LIST( byte [] data ) : base( Definition.Protocol.CGNETMESSAGE_SNED_DATA_WINDOW_DUNGEON_LIST )
			{
				int bytePosition = 0;
				
				ByteToClass(data, ref bytePosition);

				// The same count-then-elements layout as the other list messages: the header, an
				// int count, then the entries.
				int nCount = TG.ByteToint(data, ref bytePosition);

				for( int i = 0; i < nCount; ++i )
					m_lstWindowDungeon.Add( new CWindowDungeonInfo(data, ref bytePosition) );
			}
			

			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			/// <summary>
			/// Count first, then each entry's bytes; changing this order would break the
			/// constructor's parsing.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());

				int nCount = m_lstWindowDungeon.Count;

				AddMemoryStream(streamData, System.BitConverter.GetBytes(nCount));
				for( int i = 0; i < nCount; ++i )
					AddMemoryStream(streamData, m_lstWindowDungeon[i].ToByte());
				return SetLength(streamData).ToArray();
			}
		};






		// CGNETMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST(CG)
		public class SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Raid type carried as a 2-byte short after the header.
			/// </summary>
			public short sBossRaidType;

			public SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST)
			{	}
			
			/// <summary>
			/// Unlike the simpler requests, this one reads its field in the constructor after
			/// ByteToClass returns, not inside ByteToClass.
			/// </summary>
			public SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				sBossRaidType	=	TG.ByteToshort(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Body is the 2-byte raid type alone.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				return SetLength(streamData).ToArray();
			}
		}

		// CGNETMESSAGE_RESULT_BOSS_RAID_OPENED_LIST 
		public class SMESSAGE_RESULT_BOSS_RAID_OPENED_LIST : SMESSAGE_RESULT_GAME //서버->클라
		{
			/// <summary>
			/// The first three body fields are fixed-size: short, int, int count; that is 10 bytes
			/// before the first opened entry.
			/// </summary>
			public short	sBossRaidType;
			public int		nGuildBossStamina;
			/// <summary>
			/// Each entry is parsed and serialized by CBossRaidOpenedInfo, in the order it arrives.
			/// </summary>
			public List<CBossRaidOpenedInfo> m_lstBossRaidOpened = new List<CBossRaidOpenedInfo>();
			public SMESSAGE_RESULT_BOSS_RAID_OPENED_LIST(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_OPENED_LIST)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				
				// The fields are read type, stamina, count; ToByte writes them in that same order.
				sBossRaidType		=	TG.ByteToshort(data,ref bytePosition);
				nGuildBossStamina	=	TG.ByteToint(data,ref bytePosition);				
				int nCount			=	TG.ByteToint(data,ref bytePosition);

				for( int i = 0; i < nCount; i++ )
				{
					m_lstBossRaidOpened.Add(new CBossRaidOpenedInfo(data,ref bytePosition));
				}
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			/// <summary>
			/// Writes the type and stamina, then the count prefix, then each opened entry's bytes.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nGuildBossStamina));

				int nCount = m_lstBossRaidOpened.Count;
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nCount));

				for( int i = 0; i < nCount; i++ )
				{
					AddMemoryStream(streamData, m_lstBossRaidOpened[i].ToByte());
				}
				return SetLength(streamData).ToArray();
			}
		};



		// CGNETMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST
		public class SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Raid type as a 2-byte short, the only body field.
			/// </summary>
			public short sBossRaidType;

			public SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST)
			{	}
			
			/// <summary>
			/// The raid type is read after the base header has been consumed by ByteToClass.
			/// </summary>
			public SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				sBossRaidType	=	TG.ByteToshort(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Header followed by the 2-byte raid type.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				return SetLength(streamData).ToArray();
			}
		}

		// CGNETMESSAGE_RESULT_BOSS_RAID_SHARED_LIST 
		public class SMESSAGE_RESULT_BOSS_RAID_SHARED_LIST : SMESSAGE_RESULT_GAME //서버->클라
		{
			public short	sBossRaidType;
			/// <summary>
			/// Shared entries in wire order, each decoded and encoded by CBossRaidSharedInfo.
			/// </summary>
			public List<CBossRaidSharedInfo> m_lstBossRaiShared = new List<CBossRaidSharedInfo>();
			public SMESSAGE_RESULT_BOSS_RAID_SHARED_LIST(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARED_LIST)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				
				// A 2-byte type and a 4-byte count, so the first shared entry starts 6 bytes after
				// the header.
				sBossRaidType			=	TG.ByteToshort(data,ref bytePosition);
				int nCount				=	TG.ByteToint(data,ref bytePosition);

				for( int i = 0; i < nCount; i++ )
				{
					m_lstBossRaiShared.Add(new CBossRaidSharedInfo(data,ref bytePosition));
				}
				
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			/// <summary>
			/// Type, count, then entries, matching the constructor's read order.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));

				int nCount = m_lstBossRaiShared.Count;
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nCount));

				for( int i = 0; i < nCount; i++ )
				{
					AddMemoryStream(streamData, m_lstBossRaiShared[i].ToByte());
				}
				return SetLength(streamData).ToArray();
			}
		};







		//CGNETMESSAGE_REQUEST_BOSS_RAID_OPEN(CG)
		public class SMESSAGE_REQUEST_BOSS_RAID_OPEN : SMESSAGE_REQUEST
		{
			/// <summary>
			/// Raid entity id, written as 8 bytes after the header.
			/// </summary>
			public Int64		eidBossRaid;
			public SMESSAGE_REQUEST_BOSS_RAID_OPEN() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_OPEN)
			{	}
			
			/// <summary>
			/// Decodes from offset 0, reading the raid id once the header has been read.
			/// </summary>
			public SMESSAGE_REQUEST_BOSS_RAID_OPEN(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				
				eidBossRaid = TG.ByteToENTITY_ID(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Body is the single 8-byte raid id.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				return SetLength(streamData).ToArray();
			}
		}
		// CGNETMESSAGE_RESULT_BOSS_RAID_OPEN (GC)
		public class SMESSAGE_RESULT_BOSS_RAID_OPEN : SMESSAGE_RESULT
		{
			public Int64				eidBossRaid;
			/// <summary>
			/// The open and close times have their own ByteToClass and ToByte, which set their
			/// length on the wire.
			/// </summary>
			public SYSTEMTIME	stOpenTime;
			public SYSTEMTIME	stCloseTime;
			public short		sBossRaidType;


			public SMESSAGE_RESULT_BOSS_RAID_OPEN(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_OPEN)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				
				// The id comes first, then the open time, the close time and the 2-byte type;
				// where the type falls depends on the two time encodings before it.
				eidBossRaid		=	TG.ByteToENTITY_ID(data,ref bytePosition);
				stOpenTime.ByteToClass(data,ref bytePosition);
				stCloseTime.ByteToClass(data,ref bytePosition);
				sBossRaidType	=	TG.ByteToshort(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Writes the fields in the order the constructor reads them, with each time serialized
			/// by its own ToByte.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(streamData, stOpenTime.ToByte());
				AddMemoryStream(streamData, stCloseTime.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				return SetLength(streamData).ToArray();
			}
		};
		
		// CGNETMESSAGE_REQUEST_BOSS_RAID_SHARE (CG)
		public class SMESSAGE_REQUEST_BOSS_RAID_SHARE : SMESSAGE_REQUEST
		{
			/// <summary>
			/// The raid entity id being shared, written as 8 bytes.
			/// </summary>
			public Int64		eidBossRaid;

			public SMESSAGE_REQUEST_BOSS_RAID_SHARE() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_SHARE)
			{	}

			public SMESSAGE_REQUEST_BOSS_RAID_SHARE(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				
				eidBossRaid = TG.ByteToENTITY_ID(data, ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Header plus the 8-byte raid id.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				return SetLength(streamData).ToArray();
			}
		};
		// CGNETMESSAGE_RESULT_BOSS_RAID_SHARING(GC)
		public class SMESSAGE_RESULT_BOSS_RAID_SHARE : SMESSAGE_RESULT
		{
			/// <summary>
			/// Body is two 8-byte ids, a 4-byte HP and a 2-byte type: 22 bytes after the header.
			/// </summary>
			public Int64		eidOpenUser;
			public Int64		eidBossRaid;
			public int		nNowBossHP;
			public short	sBossRaidType;

			public SMESSAGE_RESULT_BOSS_RAID_SHARE(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARE)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
				
				// The opener id is read before the raid id; swapping the two reads would silently
				// exchange their values.
				eidOpenUser		=	TG.ByteToENTITY_ID(data, ref bytePosition);
				eidBossRaid		=	TG.ByteToENTITY_ID(data,ref bytePosition);
				nNowBossHP		=	TG.ByteToint(data, ref bytePosition);
				sBossRaidType	=	TG.ByteToshort(data,ref bytePosition);
			}
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Writes the four fields in the order the constructor reads them.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nNowBossHP));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				return SetLength(streamData).ToArray();
			}
		}



		// CGNETMESSAGE_REQUEST_BOSS_RAID_JOIN (CG)
		public class SMESSAGE_REQUEST_BOSS_RAID_JOIN : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Join request body: opener id 8, raid id 8, type 2, crystal 4, for 22 bytes after the
			/// header.
			/// </summary>
			public Int64		eidOpenUser;
			public Int64		eidBossRaid;
			public short		sBossRaidType;
			public int			nEnterUseCrystal;

			public SMESSAGE_REQUEST_BOSS_RAID_JOIN() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_JOIN)
			{	}

			/// <summary>
			/// Decodes from offset 0; the fields come after the header in the declared order.
			/// </summary>
			public SMESSAGE_REQUEST_BOSS_RAID_JOIN(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);

				eidOpenUser			=	TG.ByteToENTITY_ID(data, ref bytePosition);
				eidBossRaid			=	TG.ByteToENTITY_ID(data,ref bytePosition);
				sBossRaidType		=	TG.ByteToshort(data,ref bytePosition);
				nEnterUseCrystal	=	TG.ByteToint(data,ref bytePosition);
			}

			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Field order here must stay the same as in the byte-array constructor above.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nEnterUseCrystal));
				return SetLength(streamData).ToArray();
			}
		};
		// CGNETMESSAGE_RESULT_BOSS_RAID_JOIN (CG)
		public class SMESSAGE_RESULT_BOSS_RAID_JOIN : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// The fixed-size fields add up to 38 bytes, with timeRefresh's encoding placed between
			/// nEnterUsedCrystalAmount and nUpdateStamina.
			/// </summary>
			public Int64			eidOpenUser;
			public Int64			eidBossRaid;
			public int				nJoinCount;
			public int				nNowBossHP;
			public int				nDamagableBossHP;
			public short			sBossRaidType;
			public int				nEnterUsedCrystalAmount;
			public SYSTEMTIME		timeRefresh;
			public int				nUpdateStamina;

			/// <summary>
			/// The only result class in this group with a parameterless constructor, so it can be
			/// built and serialized without a received buffer.
			/// </summary>
			public SMESSAGE_RESULT_BOSS_RAID_JOIN() : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_JOIN)
			{	}

			public SMESSAGE_RESULT_BOSS_RAID_JOIN(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_JOIN)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);

				// Both ids come first, then the three HP and count ints, the 2-byte type and the
				// crystal amount.
				eidOpenUser				=	TG.ByteToENTITY_ID(data,ref bytePosition);
				eidBossRaid				=	TG.ByteToENTITY_ID(data,ref bytePosition);
				nJoinCount				=	TG.ByteToint(data,ref bytePosition);
				nNowBossHP				=	TG.ByteToint(data,ref bytePosition);
				nDamagableBossHP		=	TG.ByteToint(data,ref bytePosition);
				sBossRaidType			=	TG.ByteToshort(data,ref bytePosition);
				nEnterUsedCrystalAmount =	TG.ByteToint(data,ref bytePosition);
				// The time decodes itself and advances bytePosition, so nUpdateStamina is read
				// from whatever offset it leaves.
				timeRefresh.ByteToClass(data,ref bytePosition);
				nUpdateStamina			=	TG.ByteToint(data, ref bytePosition);
			}

			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			/// <summary>
			/// Writes the fields in the constructor's read order, with the time serialized by its
			/// own ToByte.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nJoinCount));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nNowBossHP));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nDamagableBossHP));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nEnterUsedCrystalAmount));
				AddMemoryStream(streamData, timeRefresh.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nUpdateStamina));
				return SetLength(streamData).ToArray();
			}
		};
		
		
		// CGNETMESSAGE_REQUEST_BOSS_RAID_UNJOIN (CG)
		public class SMESSAGE_REQUEST_BOSS_RAID_UNJOIN : SMESSAGE_REQUEST_GAME	// 보스 레이드 참가 해제 요청
		{
			/// <summary>
			/// Body is 8+8+4+4+2 = 26 bytes after the header.
			/// </summary>
			public Int64			eidOpenUser;
			public Int64			eidBossRaid;
			public int				nJoinCount;
			public int				nDamagedBossHP;
			public short			sBossRaidType;

			public SMESSAGE_REQUEST_BOSS_RAID_UNJOIN() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_UNJOIN)
			{	}

			/// <summary>
			/// Decodes the ids, join count, damaged HP and type in that order after the header.
			/// </summary>
			public SMESSAGE_REQUEST_BOSS_RAID_UNJOIN(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);

				eidOpenUser				=	TG.ByteToENTITY_ID(data,ref bytePosition);
				eidBossRaid				=	TG.ByteToENTITY_ID(data,ref bytePosition);
				nJoinCount				=	TG.ByteToint(data,ref bytePosition);
				nDamagedBossHP			=	TG.ByteToint(data,ref bytePosition);
				sBossRaidType			=	TG.ByteToshort(data,ref bytePosition);
			}

			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Writes the same five fields in the same order as the byte-array constructor.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nJoinCount));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nDamagedBossHP));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				return SetLength(streamData).ToArray();
			}
		};
		
		//CGNETMESSAGE_RESULT_BOSS_RAID_UNJOIN
		public class SMESSAGE_RESULT_BOSS_RAID_UNJOIN : SMESSAGE_RESULT_GAME	// 보스 레이드 참가 해제 결과
		{
			/// <summary>
			/// Body is two 8-byte ids, three 4-byte ints and a 2-byte type: 30 bytes after the
			/// header.
			/// </summary>
			public Int64			eidOpenUser;
			public Int64			eidBossRaid;
			public int				nNowBossHP;
			public int				nDamagePoint;
			public int				nIsComplete;
			public short			sBossRaidType;

			public SMESSAGE_RESULT_BOSS_RAID_UNJOIN(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_UNJOIN)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);

				// The fields are read in declared order; ToByte writes them in the same sequence.
				eidOpenUser				=	TG.ByteToENTITY_ID(data,ref bytePosition);
				eidBossRaid				=	TG.ByteToENTITY_ID(data,ref bytePosition);
				nNowBossHP				=	TG.ByteToint(data,ref bytePosition);
				nDamagePoint			=	TG.ByteToint(data,ref bytePosition);
				nIsComplete				=	TG.ByteToint(data,ref bytePosition);
				sBossRaidType			=	TG.ByteToshort(data,ref bytePosition);
			}

			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Header, then the ids, HP, damage point, nIsComplete and type, in the constructor's
			/// read order.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nNowBossHP));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nDamagePoint));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nIsComplete));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				return SetLength(streamData).ToArray();
			}
		};


		// CGNETMESSAGE_REQUEST_BOSS_RAID_DETAIL_INFO
		public class SMESSAGE_REQUEST_BOSS_RAID_DETAIL_INFO : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Body is two 8-byte ids and a 2-byte type, 18 bytes after the header.
			/// </summary>
			public Int64		eidOpenUser;
			public Int64		eidBossRaid;
			public short		sBossRaidType;

			public SMESSAGE_REQUEST_BOSS_RAID_DETAIL_INFO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_DETAIL_INFO)
			{	}

			/// <summary>
			/// The ids and type are read after the header in the same order ToByte writes them.
			/// </summary>
			public SMESSAGE_REQUEST_BOSS_RAID_DETAIL_INFO(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);

				eidOpenUser		=	TG.ByteToENTITY_ID(data,ref bytePosition);
				eidBossRaid		=	TG.ByteToENTITY_ID(data,ref bytePosition);
				sBossRaidType	=	TG.ByteToshort(data,ref bytePosition);
			}

			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Writes the opener id, raid id, then the type.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				return SetLength(streamData).ToArray();
			}
		};


		// CGNETMESSAGE_RESULT_BOSS_RAID_DETAIL_INFO
		public class SMESSAGE_RESULT_BOSS_RAID_DETAIL_INFO : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// Body is two 8-byte ids, a 4-byte HP and a 2-byte type, 22 bytes after the header.
			/// </summary>
			public Int64					eidOpenUser;
			public Int64					eidBossRaid;
			public int					nNowBossHP;
			public short					sBossRaidType;

			/// <summary>
			/// The fields are read after the header in the order ToByte writes them.
			/// </summary>
			public SMESSAGE_RESULT_BOSS_RAID_DETAIL_INFO(byte [] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_DETAIL_INFO)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);

				eidOpenUser		=	TG.ByteToENTITY_ID(data,ref bytePosition);
				eidBossRaid		=	TG.ByteToENTITY_ID(data,ref bytePosition);
				nNowBossHP		=	TG.ByteToint(data,ref bytePosition);
				sBossRaidType	=	TG.ByteToshort(data,ref bytePosition);
			}

			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				
				return bytePosition;
			}

			/// <summary>
			/// Header followed by the ids, HP and type, in the constructor's order.
			/// </summary>
			public override byte [] ToByte()
			{
				System.IO.MemoryStream streamData = new System.IO.MemoryStream();
				AddMemoryStream(streamData, base.ToByte());
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(nNowBossHP));
				AddMemoryStream(streamData, System.BitConverter.GetBytes(sBossRaidType));
				return SetLength(streamData).ToArray();
			}
		};


		// CGNETMESSAGE_REQUEST_BOSS_RAID_HISTORY
		public partial class SMESSAGE_REQUEST_BOSS_RAID_HISTORY : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Body is the 8-byte raid id followed by the 2-byte type, 10 bytes after the header.
			/// </summary>
			public Int64		eidBossRaid;
			public short		sBossRaidType;

			public SMESSAGE_REQUEST_BOSS_RAID_HISTORY() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_HISTORY)
			{	}

			/// <summary>
			/// Decodes the raid id and then the type once the header has been read.
			/// </summary>
			public SMESSAGE_REQUEST_BOSS_RAID_HISTORY(byte [] data)
			{
				int bytePosition = 0;
				ByteToClass(data,ref bytePosition);
			
				eidBossRaid		=	TG.ByteToENTITY_ID(data,ref bytePosition);
				sBossRaidType	=	TG.ByteToshort(data,ref bytePosition);
			}

			/// <summary>
			/// Only passes header parsing to the base class; the body fields are read by the
			/// constructor.
			/// </summary>
			protected int ByteToClass(byte [] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
		};
		
	}
}
