using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using Data;
#if UNITY_EDITOR
using UnityEditor;
#endif
namespace Server
{
	public partial class MsgStruct
	{
		public enum ACCOUNT_MAPPING_TYPE
		{
			UPDATE_MACHINEUID       = 0,
			DELETE_PREVIOUS_MACHINEUID,
			TRANSFER_ACCOUNT,
		}

		#region Normal
		#region Room

		public class SMESSAGE_REQUEST_NET_ENTER_ROOM : SMESSAGE_NET_REQUEST
		{
			public SMESSAGE_REQUEST_NET_ENTER_ROOM()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_ENTER_ROOM)
			{
			}
			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(roomid));
				return SetLength(ByteMemoryStream).ToArray();
			}

			public uint roomid;
		}

		public class SMESSAGE_REQUEST_NET_STATUS : SMESSAGE_NET_REQUEST
		{
			public SMESSAGE_REQUEST_NET_STATUS()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_STATUS)
			{
			}
			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(command));
				AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(uid));
				return SetLength(ByteMemoryStream).ToArray();
			}

			public ushort command;
			public UInt64 uid;
		}

		public class SMESSAGE_REQUEST_NET_ENTER_RANDOM_ROOM : SMESSAGE_NET_REQUEST
		{
			public SMESSAGE_REQUEST_NET_ENTER_RANDOM_ROOM()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_ENTER_RANDOM_ROOM)
			{

			}
			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(cid));
				AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(maxuser));
				return SetLength(ByteMemoryStream).ToArray();
			}

			public uint cid;
			public int maxuser;
		}

		public class SMESSAGE_REQUEST_NET_ENTER_BATTLE : SMESSAGE_NET_REQUEST
		{
			public SMESSAGE_REQUEST_NET_ENTER_BATTLE()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_ENTER_BATTLE)
			{

			}
		}

		public class SMESSAGE_RESULT_NET_ENTER_BATTLE : SMESSAGE_NET_RESULT
		{
			public SMESSAGE_RESULT_NET_ENTER_BATTLE()
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_NET_ENTER_BATTLE)
			{

			}
			public SMESSAGE_RESULT_NET_ENTER_BATTLE(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_NET_ENTER_BATTLE)
			{
				int result = 0;
				ByteToClass(data, ref result);
			}
		}

		public class SMESSAGE_NOTIFY_NET_ALL_LOAD : SMESSAGE_HEAD
		{
			public SMESSAGE_NOTIFY_NET_ALL_LOAD(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_ALL_LOAD)
			{
				int result = 0;
				ByteToClass(data, ref result);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				time.ByteToClass(data, ref bytePosition);
				madeTicks = time.time.Ticks;
				return bytePosition;
			}

			public long madeTicks;

			public Time_t time = new Time_t();
		}

		public class SMESSAGE_NOTIFY_NET_TICKS : SMESSAGE_HEAD
		{
			public SMESSAGE_NOTIFY_NET_TICKS(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_TICKS)
			{
				int result = 0;
				ByteToClass(data, ref result);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				time.ByteToClass(data, ref bytePosition);
				tick = TG.ByteToUInt64(data, ref bytePosition);
				madeTicks = time.time.Ticks;
				return bytePosition;
			}

			public long madeTicks;
			public UInt64 tick;
			public Time_t time = new Time_t();
		}

		public class SMESSAGE_RESULT_NET_TICKS : SMESSAGE_USER
		{
			public SMESSAGE_RESULT_NET_TICKS()
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_NET_TICKS)
			{
			}
			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(tick));
				return SetLength(ByteMemoryStream).ToArray();
			}

			public UInt64 tick;
		}

		public class SMESSAGE_NOTIFY_NET_CHANGE_MOVING : SMESSAGE_NET_TIME
		{

			public SMESSAGE_NOTIFY_NET_CHANGE_MOVING()
				: base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_CHANGE_MOVING)
			{ }

			public SMESSAGE_NOTIFY_NET_CHANGE_MOVING(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				pos.Set(data, ref bytePosition);
				dir.Set(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				pos.AddMemoryStream(ByteMemoryStream);
				dir.AddMemoryStream(ByteMemoryStream);
				return SetLength(ByteMemoryStream).ToArray();
			}
			public UnityEngine.Vector3 pos;
			public UnityEngine.Vector2 dir;
		}

		public class SMESSAGE_NOTIFY_NET_EXCUTE_ACTION : SMESSAGE_NET_TIME_SEED
		{
			public SMESSAGE_NOTIFY_NET_EXCUTE_ACTION()
				: base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_EXCUTE_ACTION)
			{ }

			public SMESSAGE_NOTIFY_NET_EXCUTE_ACTION(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				actorType = (ActorType)TG.ByteToint(data, ref bytePosition);
				skillID = TG.ByteToint(data, ref bytePosition);
				position.Set(data, ref bytePosition);
				forward.Set(data, ref bytePosition);
				targetID = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes((int)actorType));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(skillID));
				position.AddMemoryStream(ByteMemoryStream);
				forward.AddMemoryStream(ByteMemoryStream);
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(targetID));
				return SetLength(ByteMemoryStream).ToArray();
			}

			public ActorType actorType;
			public int skillID;
			public UnityEngine.Vector3 position;
			public UnityEngine.Vector3 forward;
			public int targetID;
		}

		public class SMESSAGE_REQUEST_NET_STAGE_EVENT  : SMESSAGE_NET_TIME_SEED
		{
			public SMESSAGE_REQUEST_NET_STAGE_EVENT()
				: base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_STAGE_EVENT)
			{
				moreInfo = new List<byte>();
			}

			public SMESSAGE_REQUEST_NET_STAGE_EVENT(byte[] data)
			{
				int bytePosition = 0;

				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				blockType = (RealTimeBlockType)TG.ByteToint(data, ref bytePosition);
				objectID = TG.ByteToInt64(data, ref bytePosition);
				objectType = (Attackable.Kind)TG.ByteToint(data, ref bytePosition);
				blockPriority = TG.ByteToint(data, ref bytePosition);
				blockEndTicks = TG.ByteToInt64(data, ref bytePosition);
				commandIndex = TG.ByteToint(data, ref bytePosition);
				eventType = (RealTimeObjectEventType)TG.ByteToint(data, ref bytePosition);
				int count = TG.ByteToint(data, ref bytePosition);
				if (count > 0)
				{
					if (bytePosition < 0 || bytePosition > data.Length || count > data.Length - bytePosition)
					{
						throw new ArgumentOutOfRangeException("count");
					}
					byte[] array = new byte[count];
					Array.Copy(data, bytePosition, array, 0, count);
					moreInfo = new List<byte>(count);
					moreInfo.AddRange(array);
				}

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes((int)blockType));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(objectID));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes((int)objectType));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(blockPriority));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(blockEndTicks));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(commandIndex));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes((int)eventType));
				if (moreInfo != null)
				{
					TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(moreInfo.Count));
					TG.AddMemoryStream(ByteMemoryStream, moreInfo.ToArray());
				}
				else
				{
					TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(0));
				}

				return SetLength(ByteMemoryStream).ToArray();
			}

			public RealTimeBlockType blockType;
			public Int64 objectID;
			public Attackable.Kind objectType;
			public int blockPriority;
			public Int64 blockEndTicks;
			public int commandIndex;
			public RealTimeObjectEventType eventType;
			public List<byte> moreInfo;
		}

		public class SMESSAGE_SNED_DATA_STAGE_RAID_LIST : SMESSAGE_HEAD
		{
			public SMESSAGE_SNED_DATA_STAGE_RAID_LIST()
				: base(Definition.Protocol.CGNETMESSAGE_SNED_DATA_STAGE_RAID_LIST)
			{
			}

			public SMESSAGE_SNED_DATA_STAGE_RAID_LIST(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				list = TG.ByteToList<Data._STAGE_RAID_INFO_HEAD>(data, ref bytePosition);

				return bytePosition;
			}

			public List<Data._STAGE_RAID_INFO_HEAD> list;
		}

		public class SMESSAGE_REQUEST_MONSTER_DIE_INFO : SMESSAGE_NET_REQUEST
		{

			public SMESSAGE_REQUEST_MONSTER_DIE_INFO()
				: base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_MONSTER_DIE_INFO)
			{

			}

			public SMESSAGE_REQUEST_MONSTER_DIE_INFO(byte[] data)
			{
				int result = 0;
				ByteToClass(data, ref result);
			}
			protected int ByteToClass(byte[] byteData, ref int bytePosition)
			{
				base.ByteToClass(byteData, ref bytePosition);

				dieMonsterCid = TG.ByteToint(byteData, ref bytePosition);
				killerUserEID = TG.ByteToENTITY_ID(byteData, ref bytePosition);
				networkID = TG.ByteToENTITY_ID(byteData, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(dieMonsterCid));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(killerUserEID));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(networkID));

				return SetLength(ByteMemoryStream).ToArray();
			}

			public int dieMonsterCid;
			public Int64 killerUserEID;
			public Int64 networkID;
		}

		public class SMESSAGE_REQUEST_FRIEND_CONNECT_CHK : SMESSAGE_REQUEST
		{
			public SMESSAGE_REQUEST_FRIEND_CONNECT_CHK()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_CONNECT_CHK)
			{
			}
		}

		public class SMESSAGE_RESULT_FRIEND_CONNECT_CHK : SMESSAGE_RESULT
		{
			public SMESSAGE_RESULT_FRIEND_CONNECT_CHK()
				:base(Definition.Protocol.CGNETMESSAGE_REQUEST_CHALLENGE_FRIEND)
			{
				
			}

			public SMESSAGE_RESULT_FRIEND_CONNECT_CHK(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				list = new List<Int64>();
				int count = TG.ByteToint(data, ref bytePosition);
				for(int i = 0; i < count; i++)
				{
					list.Add(TG.ByteToENTITY_ID(data, ref bytePosition));
				}
				return bytePosition;
			}
			public List<Int64> list;
		}

		public class SMESSAGE_FRIEND_ROOM_INVITATION : SMESSAGE_REQUEST
		{
			public SMESSAGE_FRIEND_ROOM_INVITATION()
				:base(Definition.Protocol.CGNETMESSAGE_RESULT_CHALLENGE_FRIEND)
			{
				
			}

			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream();
				AddMemoryStream(ByteMemoryStream, base.ToByte());
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(roomcid));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(roomeid));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(list.Count));
				foreach (Int64 item in list)
				{
					TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(item));
				}
				return SetLength(ByteMemoryStream).ToArray();
			}

			public UInt32 roomcid;
			public UInt32 roomeid;
			public List<Int64> list = new List<long>();
		}

		public class SMESSAGE_NOTIFY_FRIEND_ROOM_INVITATION : SMESSAGE_USER
		{
			public SMESSAGE_NOTIFY_FRIEND_ROOM_INVITATION()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_CHALLENGE_FRIEND_RESULT)
			{

			}

			public SMESSAGE_NOTIFY_FRIEND_ROOM_INVITATION(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				roomcid = TG.ByteToDWORD(data, ref bytePosition);
				roomeid = TG.ByteToDWORD(data, ref bytePosition);
				nickname = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
				return bytePosition;
			}
			public UInt32 roomcid;
			public UInt32 roomeid;
			public string nickname;
		}

		public class SMESSAGE_REQUEST_HUNTER_DIE_INFO : SMESSAGE_NET_REQUEST
		{
			public SMESSAGE_REQUEST_HUNTER_DIE_INFO()
				:base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_HUNTER_DIE_INFO)
			{

			}
			public SMESSAGE_REQUEST_HUNTER_DIE_INFO(byte[] data)
			{
				int result = 0;
				ByteToClass(data, ref result);
			}
			public override byte[] ToByte()
			{
				MemoryStream ms = new MemoryStream();
				AddMemoryStream(ms, base.ToByte());
				TG.AddMemoryStream(ms, BitConverter.GetBytes(dieHunterEid));
				return SetLength(ms).ToArray();
			}
			protected int ByteToClass(byte[] byteData, ref int bytePosition)
			{
				base.ByteToClass(byteData, ref bytePosition);
				dieHunterEid = TG.ByteToENTITY_ID(byteData, ref bytePosition);
				return bytePosition;
			}

			
			public Int64 dieHunterEid;
		}

		public class SMESSAGE_NOTIFY_NET_STAGE_RAID_CLEAR : SMESSAGE_USER
		{
			public SMESSAGE_NOTIFY_NET_STAGE_RAID_CLEAR()
				:base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_STAGE_RAID_CLEAR)
			{

			}

			public SMESSAGE_NOTIFY_NET_STAGE_RAID_CLEAR(byte[] data)
			{
				int result = 0;
				ByteToClass(data, ref result);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				roomCid = TG.ByteToDWORD(data, ref bytePosition);
				roomEid = TG.ByteToDWORD(data, ref bytePosition);

				gameType = TG.ByteToint(data, ref bytePosition);
				exp = TG.ByteToint(data, ref bytePosition);
				startTime = TG.ByteToQWORD(data, ref bytePosition);
				clearTime = TG.ByteToint(data, ref bytePosition);
				scaledLev = TG.ByteToDWORD(data, ref bytePosition);
				ParticipationRewardCount = TG.ByteToint(data, ref bytePosition);
				HuntingRewardCount = TG.ByteToint(data, ref bytePosition);
				eCharacter.ByteToClass(data, ref bytePosition);


				list = TG.ByteToList<NetWorkGameReward>(data, ref bytePosition);

				return bytePosition;
			}
			public uint roomCid;
			public uint roomEid;
			public int gameType;
			public int exp;
			public UInt64 startTime;
			public int clearTime;
			public UInt32 scaledLev;


			public int ParticipationRewardCount;
			public int HuntingRewardCount;
			public List<NetWorkGameReward> list;
			public CHARACTER.ENTITY_STAMINA eCharacter = new CHARACTER.ENTITY_STAMINA();
		}

		#endregion

		#region Raid
		/// <summary>
		/// 3단계 게임 부활; 부활할래 안할래? 
		/// </summary>
		public class SMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL : SMESSAGE_NET_REQUEST
		{
			public SMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL)
			{
				
			}
			
			public SMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL(byte[] data)
			{
				int result = 0;
				ByteToClass(data, ref result);
			}

			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream(); // 빈 stream 생성하고
				AddMemoryStream(ByteMemoryStream, base.ToByte()); // params를 ms로 변환 후 params에 추가
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(roomEid));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(target));
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(useCrystal));
				return SetLength(ByteMemoryStream).ToArray(); // params을 byte[]로 변환;
			}

			protected int ByteToClass(byte[] byteData, ref int bytePosition)
			{
				base.ByteToClass(byteData, ref bytePosition);
				roomEid = TG.ByteToDWORD(byteData, ref bytePosition);
				target = TG.ByteToDWORD(byteData, ref bytePosition);
				useCrystal = TG.ByteToDWORD(byteData, ref bytePosition);
				return bytePosition;
			}
			public UInt32 roomEid;
			public UInt32 target;
			public UInt32 useCrystal;
		}

		public class SMESSAGE_RESULT_NET_STAGE_RAID_REVIVAL : SMESSAGE_NET_RESULT
		{
			public SMESSAGE_RESULT_NET_STAGE_RAID_REVIVAL()
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_NET_STAGE_RAID_REVIVAL)
			{

			}
		}
		#endregion
		#region Notify
		public class SMESSAGE_NOTIFY_NET_STAGE_RAID_TIMEOUT : SMESSAGE_USER
		{
			public SMESSAGE_NOTIFY_NET_STAGE_RAID_TIMEOUT()
				:base(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_STAGE_RAID_TIMEOUT)
			{

			}

			public SMESSAGE_NOTIFY_NET_STAGE_RAID_TIMEOUT(byte[] data)
			{
				int result = 0;
				ByteToClass(data, ref result);
			}

			protected int ByteToClass(byte[] byteData, ref int bytePosition)
			{
				base.ByteToClass(byteData, ref bytePosition);
				roomEid = TG.ByteToDWORD(byteData, ref bytePosition);
				return bytePosition;
			}

			public UInt32 roomEid;
		}
		#endregion
		#region Exit
		// 방 나가기
		public class SMESSAGE_REQUEST_NET_EXIT_ROOM : SMESSAGE_NET_REQUEST
		{
			public SMESSAGE_REQUEST_NET_EXIT_ROOM()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_NET_EXIT_ROOM)
			{

			}

			public override byte[] ToByte()
			{
				MemoryStream ByteMemoryStream = new MemoryStream(); // 빈 stream 생성하고
				AddMemoryStream(ByteMemoryStream, base.ToByte()); // params를 ms로 변환 후 params에 추가
				TG.AddMemoryStream(ByteMemoryStream, BitConverter.GetBytes(quiet));
				return SetLength(ByteMemoryStream).ToArray(); // params을 byte[]로 변환;
			}

			public int quiet = 1;
		}
		#endregion
		#endregion
	}
}
