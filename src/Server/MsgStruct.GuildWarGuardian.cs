/*
 * Builds and parses the guild-war messages for placing and fetching defence guardians, signing up
 * for the war, getting the schedule, and setting, listing and using camp guardians, plus a request
 * that holds a GUILDWAR_BEN_LIST. Each byte-array constructor passes its protocol id to the base
 * and parses from offset zero through a ByteToClass that reads the base part first. Lists travel
 * as an int count followed by that many element records, and each element parses itself and
 * advances the shared bytePosition. Two results fold the parsed GUILDWAR_GUARDIAN entries into
 * dictionaries keyed by eidUser: one groups every entry per user, and the other keeps only the
 * first entry per user.
 */
using static Definition;
using System;
using System.IO;
using System.Collections.Generic;

namespace Server
{
    public partial class MsgStruct
	{
		#region 수호자 배치 (공격측 준비물)
		/// <summary>
		/// Sends a variable number of GUILDWAR_DEPLOY records, prefixed by their count.
		/// </summary>
		public class SMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN : SMESSAGE_REQUEST_GAME
		{
			public List<GUILDWAR_DEPLOY> GuildwarGuardianList = new List<GUILDWAR_DEPLOY>();	// 배치할 길드전 가디언 정보

			public SMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN) { }

			public SMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			/// <summary>
			/// A new object starts with an empty list, so parsing fills it rather than mixing with
			/// old entries.
			/// </summary>
			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// The count says how many records follow; a count of zero or less adds nothing and
				// leaves bytePosition just past the count.
				int count = TG.ByteToint(data, ref bytePosition);

				for (int i = 0; i < count; i++)
				{
					// Each GUILDWAR_DEPLOY constructor reads its own record and moves bytePosition
					// to the start of the next one.
					GuildwarGuardianList.Add(new GUILDWAR_DEPLOY(data, ref bytePosition));
				}
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				// The list's Count is written as an int before the records; with two deploys, the
				// output is the base bytes, then the count 2, then two record blocks in list
				// order.
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(GuildwarGuardianList.Count));

				for (int i = 0; i < GuildwarGuardianList.Count; i++)
				{
					// Records are written in list order, which is the order the reader adds them
					// back.
					MsgStruct.AddMemoryStream(stream, GuildwarGuardianList[i].ToByte());
				}
				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Result with no payload beyond the base fields.
		/// </summary>
		public class SMESSAGE_RESULT_GUILD_SET_DEFENCE_GUARDIAN : SMESSAGE_RESULT_GAME
		{
			public SMESSAGE_RESULT_GUILD_SET_DEFENCE_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_DEFENCE_GUARDIAN)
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
		#endregion

		#region 수비측 수호자 1,2,3배치
		public class SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Both ids are written with BitConverter as Int64 values and read back with
			/// ByteToENTITY_ID, so the two sides must agree on width and order.
			/// </summary>
			public Int64 eidGuild;
			public Int64 eidUser;

			public SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN) { }

			public SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// eidGuild is read before eidUser, matching ToByte.
				eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
				eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(eidGuild));
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(eidUser));
				return SetLength(stream).ToArray();
			}
		}

		public class SMESSAGE_RESULT_GUILD_GET_DEFENCE_GUARDIAN : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// Maps each eidUser to every guardian parsed for that user.
			/// </summary>
			public Dictionary<Int64, List<GUILDWAR_GUARDIAN>> vDefenceGuardian = new Dictionary<Int64, List<GUILDWAR_GUARDIAN>>();

			public SMESSAGE_RESULT_GUILD_GET_DEFENCE_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_DEFENCE_GUARDIAN)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// Cleared before parsing so that entries from an earlier parse do not remain.
				vDefenceGuardian.Clear();

				// Number of GUILDWAR_GUARDIAN records that follow.
				int nCursize = TG.ByteToint(data, ref bytePosition);

				for (int i = 0; i < nCursize; ++i)
				{
					// Each record is parsed in full before it is grouped, so bytePosition always
					// advances even for repeated users.
					GUILDWAR_GUARDIAN guildGuardian = new GUILDWAR_GUARDIAN(data, ref bytePosition);

					// A user's list is created on first sight; with records for users A, A, B, the
					// result is A with two guardians in arrival order and B with one.
					if (vDefenceGuardian.ContainsKey(guildGuardian.eidUser) == false)
						vDefenceGuardian.Add(guildGuardian.eidUser, new List<GUILDWAR_GUARDIAN>());

					vDefenceGuardian[guildGuardian.eidUser].Add(guildGuardian);
				}

				return bytePosition;
			}
		} 
		#endregion

		#region 길드전 참가신청 하기
		public class SMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Sent as an int rather than a bool, so any int value can be carried.
			/// </summary>
			public int isGuildWarAttend;										// 참가신청을 하고싶다, 하지 않겠다

			public SMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO) { }

			public SMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				isGuildWarAttend = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(isGuildWarAttend));
				return SetLength(stream).ToArray();
			}
		}

		public class SMESSAGE_RESULT_GUILDWAR_SET_ATTEND_INFO : SMESSAGE_RESULT_GAME
		{
			public SMESSAGE_RESULT_GUILDWAR_SET_ATTEND_INFO(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_ATTEND_INFO)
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
		#endregion

		#region 길드전 스케줄 정보 요청하기
		public class SMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO : SMESSAGE_REQUEST_GAME
		{
			public SMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO) { }

			public SMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO)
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

		public class SMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// nNowType comes first on the wire and timeNext follows it.
			/// </summary>
			public int nNowType;
			public SYSTEMTIME timeNext;				// 다음 이벤트 날짜

			public SMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				nNowType = TG.ByteToint(data, ref bytePosition);
				// SYSTEMTIME reads its own fields after the int, matching the order in ToByte.
				timeNext.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(nNowType));
				MsgStruct.AddMemoryStream(stream, timeNext.ToByte());

				return SetLength(stream).ToArray();
			}
		}
		#endregion

		#region 길드전 진영 쿠데타용 수호자 리스트 얻기
		/// <summary>
		/// 내 수호자의 진영 쿠데타 방어를 요청
		/// </summary>
		public class SMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// The guardian's id, written as an Int64 after the base bytes.
			/// </summary>
			public Int64 eidGuardian;

			public SMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN) { }

			public SMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				eidGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);

				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(eidGuardian));
				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Result with no payload beyond the base fields.
		/// </summary>
		public class SMESSAGE_RESULT_GUILDWAR_SET_CAMP_GUARDIAN : SMESSAGE_RESULT_GAME
		{
			public SMESSAGE_RESULT_GUILDWAR_SET_CAMP_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_CAMP_GUARDIAN)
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

		/// <summary>
		/// 길드의 수호자중 진영내에 배치된 수호자 list 요청
		/// </summary>
		public class SMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// The guild and user ids are sent in that order as Int64 values.
			/// </summary>
			public Int64 eidGuild;
			public Int64 eidUser;

			public SMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN) { }

			public SMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
				eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);
				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(eidGuild));
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(eidUser));

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// 길드의 수호자중 진영내에 배치된 수호자 list 응답
		/// </summary>
		public class SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// Holds at most one guardian per eidUser.
			/// </summary>
			public Dictionary<Int64, GUILDWAR_GUARDIAN> m_GuildWarCampList = new Dictionary<long, GUILDWAR_GUARDIAN>();

			public SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// Number of guardian records that follow the base fields.
				int count = TG.ByteToint(data, ref bytePosition);

				for (int i = 0; i < count; ++i)
				{
					// The record is read in full first, so its bytes are consumed even when it is
					// then dropped.
					GUILDWAR_GUARDIAN Data = new GUILDWAR_GUARDIAN(data, ref bytePosition);

					// Only the first guardian per user is kept; for records for users A, A, B, the
					// map holds A with the first record and B, and the second A record is skipped.
					if (m_GuildWarCampList.ContainsKey(Data.eidUser) == false)
						m_GuildWarCampList.Add(Data.eidUser, Data);
				}

				return bytePosition;
			}
		}
		#endregion

		#region 길드전 진영내 가디언 사용

		/// <summary>
		/// 길드의 진영내 수호자 사용 요청
		/// </summary>
		public class SMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// The camp guardian to use, sent as an Int64 after the base bytes.
			/// </summary>
			public Int64 eidGuardian;

			public SMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN) { }

			public SMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				eidGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);

				return bytePosition;
			}

			override public Byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, base.ToByte());
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(eidGuardian));
				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Result with no payload beyond the base fields; the object only parses.
		/// </summary>
		public class SMESSAGE_RESULT_GUILDWAR_USE_CAMP_GUARDIAN : SMESSAGE_RESULT_GAME
		{
			public SMESSAGE_RESULT_GUILDWAR_USE_CAMP_GUARDIAN(Byte[] data)
				: base(Protocol.CGNETMESSAGE_RESULT_GUILDWAR_USE_CAMP_GUARDIAN)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}

			protected new int ByteToClass(Byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
		}
		#endregion

		//길드전 BEN 리스트 설정 요청
		public partial class SMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// The list this request carries.
			/// </summary>
			public GUILDWAR_BEN_LIST BenList;

			/// <summary>
			/// Gives the base the set-ban-list protocol id.
			/// </summary>
			public SMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST()
				: base(Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST) { }
		}
	}
}
