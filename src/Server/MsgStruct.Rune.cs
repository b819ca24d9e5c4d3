/*
 * Defines the byte layouts for boss raid, attendance event, guild boss call, heartbeat, monster
 * arena rank, bulk mail claim, daily calculation time and rune messages, each as a nested
 * MsgStruct class. Most types have two constructors: one takes a protocol id to build an outgoing
 * message, the other takes a byte array to decode an incoming one. ToByte writes the base class
 * bytes first, appends each field through AddMemoryStream in a fixed order, then calls SetLength
 * before returning the array. Decoding passes one position index through base.ByteToClass and then
 * through the TG readers, advancing it by each field's width. Lists go out as an int count
 * followed by that many elements, so the write order and the read order must stay identical or
 * every later field shifts.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Array = System.Array;

namespace Server
{
    public partial class MsgStruct
    {
		#region BossRaid
		public partial class SMESSAGE_REQUEST_BOSS_RAID_HISTORY : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Appends eidBossRaid and then sBossRaidType after the base request bytes.
			/// BitConverter writes each value at its own type's width, so the receiver must read
			/// the same types in this order.
			/// </summary>
			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(memory, BitConverter.GetBytes(sBossRaidType));
				// SetLength runs only after every field has been appended, so whatever it derives
				// from the stream sees the complete body.
				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// Unlike most messages here, this result decodes its own fields in the constructor after
		/// calling ByteToClass, and ByteToClass reads only the base result fields.
		/// </summary>
		public class SMESSAGE_RESULT_BOSS_RAID_HISTORY_HEAD : SMESSAGE_RESULT_GAME
		{
			public short sBossRaidType = 0;
			public List<BOSS_RAID_HISTORY> bossRaidHistory = new List<BOSS_RAID_HISTORY>();

			public SMESSAGE_RESULT_BOSS_RAID_HISTORY_HEAD(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_HISTORY)
			{
				var start = 0;

				// Moves start past the base result fields, so the reads below begin at the first
				// byte specific to this message.
				ByteToClass(data, ref start);

				sBossRaidType = TG.ByteToshort(data, ref start);

				// The int count says how many BOSS_RAID_HISTORY entries follow. Each entry's
				// constructor advances start by its own size, so entries must lie back to back. A
				// count of zero leaves the list empty.
				int count = TG.ByteToint(data, ref start);
				for(int i = 0; i < count; ++i) {
					bossRaidHistory.Add(new BOSS_RAID_HISTORY(data, ref start));
				}
			}
			/// <summary>
			/// Only forwards to the base decoder and returns the advanced position. None of this
			/// class's own fields are read here.
			/// </summary>
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(sBossRaidType));
				// The count is written before the entries so the decoding constructor knows how
				// many to read. For example, two entries give a 4-byte count of 2 followed by the
				// bytes of both entries.
				int count = bossRaidHistory.Count;
				AddMemoryStream(memory, BitConverter.GetBytes(count));
				for (int i = 0; i < count; ++i)
				{
					AddMemoryStream(memory, bossRaidHistory[i].ToByte());
				}

				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// Request for the joiners of a boss raid. After the base request fields it carries two
		/// longs and a short: 8 + 8 + 2 = 18 bytes.
		/// </summary>
		public class SMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST : SMESSAGE_REQUEST_GAME
		{
			public long eidOpenUser = 0;
			public long eidBossRaid = 0;
			public short sBossRaidType = 0;

			/// <summary>
			/// The protocol-id constructor builds a request for sending. The byte array constructor
			/// rebuilds one from received data.
			/// </summary>
			public SMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST) { }
			public SMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);

				// These three reads follow the write order in ToByte: opener id, raid id, raid
				// type. Reading them in any other order would swap the two ids without any error.
				eidOpenUser = TG.ByteToENTITY_ID(data, ref start);
				eidBossRaid = TG.ByteToENTITY_ID(data, ref start);
				sBossRaidType = TG.ByteToshort(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(memory, BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(memory, BitConverter.GetBytes(sBossRaidType));
				return SetLength(memory).ToArray();
			}
		}
		#endregion

		#region 출석 이벤트 관련 처리

		/// <summary>
		/// Request carrying only an attendance table number, a 4-byte int after the base request
		/// fields.
		/// </summary>
		public class SMESSAGE_REQUEST_UPDATE_BM_INFO : SMESSAGE_REQUEST_GAME
		{
			public int nAttendTable = 0;

			public SMESSAGE_REQUEST_UPDATE_BM_INFO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_BM_INFO) { }
			public SMESSAGE_REQUEST_UPDATE_BM_INFO(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);

				nAttendTable = TG.ByteToint(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(nAttendTable));
				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// Result holding three ints and two SYSTEMTIME values. The constructor decodes them in the
		/// same order ToByte writes them.
		/// </summary>
		public class SMESSAGE_RESULT_UPDATE_BM_INFO : SMESSAGE_RESULT_GAME
		{
			public int nAttendTable = 0;
			public int nContinueCount = 0;

			public int nIsUsed = 0;

			public SYSTEMTIME timeLastReceiveTime;
			public SYSTEMTIME timeLastExpiredTime;

			public SMESSAGE_RESULT_UPDATE_BM_INFO() : base(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_BM_INFO) { }
			public SMESSAGE_RESULT_UPDATE_BM_INFO(byte[] data) 
			{
				var start = 0;
				ByteToClass(data, ref start);

				nAttendTable = TG.ByteToint(data, ref start);
				nContinueCount = TG.ByteToint(data, ref start);
				nIsUsed = TG.ByteToint(data, ref start);
				// Each SYSTEMTIME decodes itself from the shared position, so its width is
				// whatever SYSTEMTIME.ToByte produces. Changing that type would shift the second
				// timestamp read after it.
				timeLastReceiveTime.ByteToClass(data, ref start);
				timeLastExpiredTime.ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(nAttendTable));
				AddMemoryStream(memory, BitConverter.GetBytes(nContinueCount));
				AddMemoryStream(memory, BitConverter.GetBytes(nIsUsed));
				AddMemoryStream(memory, timeLastReceiveTime.ToByte());
				AddMemoryStream(memory, timeLastExpiredTime.ToByte());
				return SetLength(memory).ToArray();
			}
		}
		/// <summary>
		/// 유저 이벤트(출석) 정보 요청
		/// </summary>
		public class SMESSAGE_REQUEST_BM_INFO : SMESSAGE_REQUEST
		{
			/// <summary>
			/// This request has no body. Both encoding and decoding cover only the base
			/// SMESSAGE_REQUEST fields.
			/// </summary>
			public SMESSAGE_REQUEST_BM_INFO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BM_INFO) { }
			public SMESSAGE_REQUEST_BM_INFO(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);

			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				return SetLength(memory).ToArray();
			}
		}
		/// <summary>
		/// 유저 이벤트 Table 정보 결과
		/// </summary>
		public class SMESSAGE_RESULT_BM_INFO : SMESSAGE_RESULT
		{
			public List<BM_INFO_CLIENT> BM_Myinfos = new List<BM_INFO_CLIENT>();		// 유저 이벤틀 정보
			/// <summary>
			/// Maps an attendance table id to its reward list. It is filled only by ByteToClass.
			/// </summary>
			public Dictionary<int , List<REWARD_OBJECT>> DicRecvItem = new Dictionary<int , List<REWARD_OBJECT>>();

			/// <summary>
			/// This class adds no ToByte override, so its lists are decoded here but not
			/// re-encoded.
			/// </summary>
			public SMESSAGE_RESULT_BM_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BM_INFO)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// Both counts come before any element. The layout is: info count, dictionary
				// count, all BM_INFO_CLIENT entries, then the dictionary entries. Reading the
				// second count after the info entries would misalign everything that follows.
				int nBMInfoCnt = TG.ByteToint(data, ref bytePosition);
				int nDicCnt = TG.ByteToint(data, ref bytePosition);

				//유저 이벤트 정보.
				for (int i = 0; i < nBMInfoCnt; i++)
				{
					BM_Myinfos.Add(new BM_INFO_CLIENT(data,ref bytePosition));
				}

				//유저 이벤트 보상 Dictionary 정보.
				for (int i = 0; i < nDicCnt; i++)
				{
					// Each dictionary entry stores its reward count before its table id, not key
					// first. For example, the values 2, 7, reward, reward produce key 7 with two
					// rewards.
					int nValueCnt = TG.ByteToint(data , ref bytePosition);
					int nAttendTableid = TG.ByteToint(data , ref bytePosition);
					List<REWARD_OBJECT> lstReward = new List<REWARD_OBJECT>();

					for (int j = 0 ;j <nValueCnt ; j++)
					{
						lstReward.Add(new REWARD_OBJECT(data,ref bytePosition));
					}

					// Dictionary.Add throws ArgumentException if the same table id arrives twice,
					// which aborts the decode. ByteToClass also appends to the existing
					// collections, so decoding twice into one instance would duplicate list
					// entries and throw on the dictionary.
					DicRecvItem.Add(nAttendTableid , lstReward);
				}

				return bytePosition;
			}

        }

		#endregion

		#region BossRaid Broadcast
		/// <summary>
		/// Broadcast result with the same id and type prefix as the joiner-list request, followed
		/// by a count-prefixed list of BR_JOINER_INFO_2 records.
		/// </summary>
		public class SMESSAGE_RESULT_BOSS_RAID_JOINER_LIST : SMESSAGE_RESULT_GAME
		{
			public long eidOpenUser = 0;
			public long eidBossRaid = 0;
			public short sBossRaidType = 0;

			public List<BR_JOINER_INFO_2> listJoiner = new List<BR_JOINER_INFO_2>();

			public SMESSAGE_RESULT_BOSS_RAID_JOINER_LIST(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_JOINER_LIST)
			{
				var start = 0;
				ByteToClass(data, ref start);

				eidOpenUser = TG.ByteToENTITY_ID(data, ref start);
				eidBossRaid = TG.ByteToENTITY_ID(data, ref start);
				sBossRaidType = TG.ByteToshort(data, ref start);

				// Clearing first ensures the list holds only the joiners decoded from this data.
				listJoiner.Clear();
				int count = TG.ByteToint(data, ref start);
				for (int i = 0; i < count; ++i)
					listJoiner.Add(new BR_JOINER_INFO_2(data, ref start));
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(eidOpenUser));
				AddMemoryStream(memory, BitConverter.GetBytes(eidBossRaid));
				AddMemoryStream(memory, BitConverter.GetBytes(sBossRaidType));

				// The count goes first so the decoding constructor knows how many joiner records
				// to read.
				int count = listJoiner.Count;
				AddMemoryStream(memory, BitConverter.GetBytes(count));
				for(int i = 0; i < count; ++i)
				{
					AddMemoryStream(memory, listJoiner[i].ToByte());
				}
				return SetLength(memory).ToArray();
			}
		}
		#endregion

		#region Guild / KingdomBattle

		/// <summary>
		/// Unlike the joiner-list request, this request decodes its ids inside ByteToClass. Any
		/// call to this ByteToClass therefore yields the whole message.
		/// </summary>
		public class SMESSAGE_REQUEST_GUILD_BOSS_CALL : SMESSAGE_REQUEST_GAME
		{
			public long eidGuild = 0;
			public long eidBossRaid = 0;

			public SMESSAGE_REQUEST_GUILD_BOSS_CALL() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_BOSS_CALL) { }
			public SMESSAGE_REQUEST_GUILD_BOSS_CALL(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The guild id comes first, then the raid id, in the same order ToByte writes
				// them: 16 bytes past the base fields.
				eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
				eidBossRaid = TG.ByteToENTITY_ID(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(eidGuild));
				AddMemoryStream(memory, BitConverter.GetBytes(eidBossRaid));
				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// This result carries only the base game result fields in both directions.
		/// </summary>
		public class SMESSAGE_RESULT_GUILD_BOSS_CALL : SMESSAGE_RESULT_GAME
		{
			public SMESSAGE_RESULT_GUILD_BOSS_CALL() : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_BOSS_CALL) { }
			public SMESSAGE_RESULT_GUILD_BOSS_CALL(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                var memory = new MemoryStream();
                AddMemoryStream(memory, base.ToByte());
                return SetLength(memory).ToArray();
            }
        }

		#endregion
		/// <summary>
		/// This request carries only the base request fields in both directions.
		/// </summary>
		public class SMESSAGE_REQUEST_NOTI_POPUP_MESSAGE : SMESSAGE_REQUEST
		{
			public SMESSAGE_REQUEST_NOTI_POPUP_MESSAGE() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_NOTI_POPUP_MESSAGE) { }
			public SMESSAGE_REQUEST_NOTI_POPUP_MESSAGE(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// Built directly on SMESSAGE_HEAD, so its body is just the head fields, with SetLength
		/// applied when it is encoded.
		/// </summary>
		public class SEMSSAGE_HEART_BEAT_FROM_CLIENT : SMESSAGE_HEAD
		{
			public SEMSSAGE_HEART_BEAT_FROM_CLIENT() : base(Definition.Protocol.CGNETMESSAGE_HEART_BEAT_CLIENT) { }
			public SEMSSAGE_HEART_BEAT_FROM_CLIENT(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                var memory = new MemoryStream();
                AddMemoryStream(memory, base.ToByte());
                return SetLength(memory).ToArray();
            }
        }
        #region MonsterArena
        /// <summary>
        /// Rank result: an int rank followed by a float percent after the base result fields, 4 + 4
        /// = 8 bytes.
        /// </summary>
        public class SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO : SMESSAGE_RESULT
		{
			public int nRank = 0;
			public float fPercent = 0f;

			public SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				nRank = TG.ByteToint(data, ref bytePosition);
				// ByteTofloat must consume exactly the 4 bytes that BitConverter.GetBytes(float)
				// writes in ToByte.
				fPercent = TG.ByteTofloat(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(nRank));
				AddMemoryStream(memory, BitConverter.GetBytes(fPercent));
				return SetLength(memory).ToArray();
			}
		}
		#endregion
        /// <summary>
        /// Only a protocol constructor exists, so this class builds and encodes the request but
        /// cannot decode one.
        /// </summary>
        public class SMESSAGE_REQUEST_TAP_ALL_GET_MAIL_ITEM : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Left null until the caller sets it. ToByte handles the null case itself.
            /// </summary>
            public List<long> MailUIDs;

            public SMESSAGE_REQUEST_TAP_ALL_GET_MAIL_ITEM() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_TAP_ALL_GET_MAIL_ITEM) { }

            public override byte[] ToByte()
            {
                var memory = new MemoryStream();
                AddMemoryStream(memory, base.ToByte());

                // A null list is replaced by an empty one, so ToByte writes a count of 0 instead
                // of throwing. The field keeps the new empty list afterwards.
                if (MailUIDs == null)
                {

                    MailUIDs = new List<long>();
                }

                // The layout is a 4-byte count, then 8 bytes per id. Three ids add 4 + 24 = 28
                // bytes after the base fields.
                AddMemoryStream(memory, BitConverter.GetBytes(MailUIDs.Count));

                for (int i = 0; i < MailUIDs.Count; i++)
                {
                    AddMemoryStream(memory, BitConverter.GetBytes(MailUIDs[i]));
                }

                return SetLength(memory).ToArray();
            }
        }

        /// <summary>
        /// The reward list is count-prefixed and encoded in the same order ByteToClass reads it.
        /// </summary>
        public class SMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM : SMESSAGE_RESULT_GAME
        {
            public List<REWARD_OBJECT_MAILUID> rewardInfo = new List<REWARD_OBJECT_MAILUID>();

            public SMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM)
            {
                var start = 0;
                ByteToClass(data, ref start);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // A size of zero leaves rewardInfo empty. Each REWARD_OBJECT_MAILUID advances the
                // shared position by its own width.
                int iSize = TG.ByteToint(data, ref bytePosition);

                for (int i = 0; i < iSize; i++)
                {
                    rewardInfo.Add(new REWARD_OBJECT_MAILUID(data, ref bytePosition));
                }

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                var memory = new MemoryStream();
                AddMemoryStream(memory, base.ToByte());
                AddMemoryStream(memory, BitConverter.GetBytes(rewardInfo.Count));

                for (int i = 0; i < rewardInfo.Count; i++)
                {
                    AddMemoryStream(memory, rewardInfo[i].ToByte());
                }

                return SetLength(memory).ToArray();
            }
        }
        #region MonsterArena
        /// <summary>
        /// Same layout as the individual rank info (int rank, then float percent) but under a
        /// different protocol id. Only the id tells the two apart.
        /// </summary>
        public class SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO : SMESSAGE_RESULT
        {
            public int nRank = 0;
            public float fPercent = 0f;

            public SMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO)
            {
                var start = 0;
                ByteToClass(data, ref start);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                nRank = TG.ByteToint(data, ref bytePosition);
                fPercent = TG.ByteTofloat(data, ref bytePosition);

                return bytePosition;
            }
            public override byte[] ToByte()
            {
                var memory = new MemoryStream();
                AddMemoryStream(memory, base.ToByte());
                AddMemoryStream(memory, BitConverter.GetBytes(nRank));
                AddMemoryStream(memory, BitConverter.GetBytes(fPercent));
                return SetLength(memory).ToArray();
            }
        }
        #endregion
        /// <summary>
        /// 인원스와 매일정산 계산 ( 기준시간 , 인터발 )
        /// </summary>
        public class SMESSAGE_NOFITY_CALC_TIME : SMESSAGE_RESULT
		{
			/// <summary>
			/// Both SYSTEMTIME fields get a value up front so ByteToClass can fill them in place.
			/// </summary>
			public SYSTEMTIME timeCalcIW = new SYSTEMTIME();
			public SYSTEMTIME timeCalcMA = new SYSTEMTIME();

			public string strTitleMA = "";
			public string strSubTitleMA = "";

			public int intervalIW = 0;
			public int intervalMA = 0;

			/// <summary>
			/// Decoding order is two SYSTEMTIME values, two fixed-size strings, then two ints,
			/// matching ToByte.
			/// </summary>
			public SMESSAGE_NOFITY_CALC_TIME(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_NOFITY_CALC_TIME) 
			{
				var start = 0;
				ByteToClass(data, ref start);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				timeCalcIW.ByteToClass (data, ref bytePosition);
				timeCalcMA.ByteToClass (data, ref bytePosition);

				// The size 128 is passed here and in ToByte, so each string occupies the same
				// fixed span whatever its text length. Changing the size on one side only would
				// shift intervalIW and intervalMA.
				strTitleMA = TG.ByteToFixedSizeUnicodeCharArray (data, ref bytePosition, 128);
				strSubTitleMA = TG.ByteToFixedSizeUnicodeCharArray (data, ref bytePosition, 128);

				intervalIW = TG.ByteToint(data, ref bytePosition);
				intervalMA = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}

			public override byte[] ToByte()
			{
				var memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());

				AddMemoryStream(memory, timeCalcIW.ToByte());
				AddMemoryStream(memory, timeCalcMA.ToByte());
				AddMemoryStream(memory, TG.ToByteFixedSizeUnicodeCharArray (strTitleMA,128));
				AddMemoryStream(memory, TG.ToByteFixedSizeUnicodeCharArray (strSubTitleMA,128));

				// The two intervals are written after the fixed-size strings, matching where
				// ByteToClass reads them.
				AddMemoryStream(memory, BitConverter.GetBytes(intervalIW));
				AddMemoryStream(memory, BitConverter.GetBytes(intervalMA));

				return SetLength(memory).ToArray();
			}
		}
		#region Rune
		/// <summary>
		/// Request with a guardian id, four rune slot ids, and a count-prefixed list of rune ids to
		/// delete. With two deletions the body after the base fields is 5 × 8 + 4 + 2 × 8 = 60
		/// bytes.
		/// </summary>
		public class SMESSAGE_REQUEST_CHANGE_EQUIP_RUNE_HEAD : SMESSAGE_REQUEST_GAME
		{
			public long guardianEid = 0;                 //가디언 entity id
			public long runeEid1 = 0;                    //장착할 룬Eid부위 RUNE_ATTACH
			public long runeEid2 = 0;                    //장착할 룬Eid부위 RUNE_DEFENSE
			public long runeEid3 = 0;                    //장착할 룬Eid부위 RUNE_ATTACHED
			public long runeEid4 = 0;                    //장착할 룬Eid부위 RUNE_GUARD
			public List<long> deletedRuneEid = new List<long>();   //삭제할 룬(EntityID);

			public SMESSAGE_REQUEST_CHANGE_EQUIP_RUNE_HEAD() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CHANGE_EQUIP_RUNE) { }
			public SMESSAGE_REQUEST_CHANGE_EQUIP_RUNE_HEAD(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				guardianEid = TG.ByteToENTITY_ID(data, ref bytePosition);
				runeEid1 = TG.ByteToENTITY_ID(data, ref bytePosition);
				runeEid2 = TG.ByteToENTITY_ID(data, ref bytePosition);
				runeEid3 = TG.ByteToENTITY_ID(data, ref bytePosition);
				runeEid4 = TG.ByteToENTITY_ID(data, ref bytePosition);

				// If the count is zero, deletedRuneEid stays empty. Otherwise one 8-byte id is
				// read per entry.
				int count = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < count; ++i)
				{
					deletedRuneEid.Add(TG.ByteToENTITY_ID(data, ref bytePosition));
				}

				return bytePosition;
			}
			/// <summary>
			/// The write order here must match ByteToClass above: the guardian id, runeEid1 to
			/// runeEid4, then the deletion count and its ids.
			/// </summary>
			public override byte[] ToByte()
			{
				MemoryStream memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(guardianEid));
				AddMemoryStream(memory, BitConverter.GetBytes(runeEid1));
				AddMemoryStream(memory, BitConverter.GetBytes(runeEid2));
				AddMemoryStream(memory, BitConverter.GetBytes(runeEid3));
				AddMemoryStream(memory, BitConverter.GetBytes(runeEid4));

				int count = deletedRuneEid.Count;
				AddMemoryStream(memory, BitConverter.GetBytes(count));
				for (int i = 0; i < count; ++i)
					AddMemoryStream(memory, BitConverter.GetBytes(deletedRuneEid[i]));

				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// This result adds no fields to SMESSAGE_RESULT_INT_GAME. Encoding and decoding cover only
		/// the base.
		/// </summary>
		public class SMESSAGE_RESULT_CHANGE_EQUIP_RUNE : SMESSAGE_RESULT_INT_GAME
		{
			public SMESSAGE_RESULT_CHANGE_EQUIP_RUNE(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_EQUIP_RUNE)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
            {
                var memory = new MemoryStream();
                AddMemoryStream(memory, base.ToByte());
                return SetLength(memory).ToArray();
            }
        }

		/// <summary>
		/// The wire order differs from the field declaration order. The hammer ITEM.ENTITY is
		/// written first, then the guardian id, the rune id and the crystal count.
		/// </summary>
		public class SMESSAGE_REQUEST_EXTRACT_RUNE : SMESSAGE_REQUEST_GAME
		{
			public long guardianEid = 0;
			public long runeEid = 0;
			/// <summary>
			/// Initialized here so both ToByte and ByteToClass can call into it without a null
			/// check.
			/// </summary>
			public ITEM.ENTITY eItemRuneHammer = new ITEM.ENTITY();
			public int nCrystal = 0;

			public SMESSAGE_REQUEST_EXTRACT_RUNE() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_EXTRACT_RUNE) { }
			public SMESSAGE_REQUEST_EXTRACT_RUNE(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				// The entity's ByteToClass advances the ref position and also returns it, so the
				// assignment keeps the same value. The reads that follow start right after the
				// entity's bytes.
				bytePosition = eItemRuneHammer.ByteToClass(data, ref bytePosition);
				guardianEid = TG.ByteToENTITY_ID(data, ref bytePosition);
				runeEid = TG.ByteToENTITY_ID(data, ref bytePosition);
				nCrystal = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, eItemRuneHammer.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(guardianEid));
				AddMemoryStream(memory, BitConverter.GetBytes(runeEid));
				AddMemoryStream(memory, BitConverter.GetBytes(nCrystal));

				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// This result adds no fields to SMESSAGE_RESULT_INT.
		/// </summary>
		public class SMESSAGE_RESULT_EXTRACT_RUNE : SMESSAGE_RESULT_INT
		{
			public SMESSAGE_RESULT_EXTRACT_RUNE(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_EXTRACT_RUNE)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				return SetLength(memory).ToArray();
			}
		}

		public class SMESSAGE_REQUEST_ENCHANT_RUNE_HEAD : SMESSAGE_REQUEST_GAME
		{ // CGNETMESSAGE_REQUEST_ENCHANT_RUNE
			public long baseRuneEid = 0;
			/// <summary>
			/// The initial capacity of 8 only preallocates space. The list grows beyond it, and the
			/// count written on the wire is not limited by it.
			/// </summary>
			public List<long> materialRuneEids = new List<long> (8);

			public SMESSAGE_REQUEST_ENCHANT_RUNE_HEAD() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ENCHANT_RUNE) { }
			public SMESSAGE_REQUEST_ENCHANT_RUNE_HEAD(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				baseRuneEid = TG.ByteToENTITY_ID(data, ref bytePosition);

				// Reads a count and then that many ids. For example, a count of 3 consumes 4 + 24
				// bytes.
				int count = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < count; ++i)
				{
					materialRuneEids.Add (TG.ByteToENTITY_ID(data, ref bytePosition));
				}
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(baseRuneEid));
				// The count is written before the ids, matching the decode loop above.
				int count = materialRuneEids.Count;
				AddMemoryStream(memory, BitConverter.GetBytes(count));
				for (int i = 0; i < count; ++i)
					AddMemoryStream(memory, BitConverter.GetBytes(materialRuneEids [i]));

				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// Result with the enchanted rune's id and its new level and exp: 8 + 4 + 4 = 16 bytes
		/// after the base fields.
		/// </summary>
		public class SMESSAGE_RESULT_ENCHANT_RUNE : SMESSAGE_RESULT_GAME
		{ // CGNETMESSAGE_RESULT_ENCHANT_RUNE

			public long baseRuneEid = 0;
			public int iLevel = 0;
			public int iExp = 0;
			public SMESSAGE_RESULT_ENCHANT_RUNE(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_ENCHANT_RUNE)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				baseRuneEid = TG.ByteToENTITY_ID(data, ref bytePosition);
				iLevel = TG.ByteToint(data, ref bytePosition);
				iExp = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(baseRuneEid));
				AddMemoryStream(memory, BitConverter.GetBytes(iLevel));
				AddMemoryStream(memory, BitConverter.GetBytes(iExp));
				return SetLength(memory).ToArray();
			}
		}

		/// <summary>
		/// Request to sell a rune: an 8-byte rune id followed by a 4-byte int price.
		/// </summary>
		public class SMESSAGE_REQUEST_SELL_RUNE : SMESSAGE_REQUEST_GAME
		{
			public long sellRuneEid = 0;
			public int nSellPrice = 0;

			public SMESSAGE_REQUEST_SELL_RUNE() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_SELL_RUNE) { }
			public SMESSAGE_REQUEST_SELL_RUNE(byte[] data)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				sellRuneEid = TG.ByteToENTITY_ID(data, ref bytePosition);
				nSellPrice = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream memory = new MemoryStream();
				AddMemoryStream(memory, base.ToByte());
				AddMemoryStream(memory, BitConverter.GetBytes(sellRuneEid));
				AddMemoryStream(memory, BitConverter.GetBytes(nSellPrice));
				return SetLength(memory).ToArray();
			}
		}

		public partial class SMESSAGE_RESULT_SELL_RUNE : SMESSAGE_RESULT_GAME
		{
			public int nSellPrice = 0;

			/// <summary>
			/// Decodes the sell price that follows the base game result fields.
			/// </summary>
			public SMESSAGE_RESULT_SELL_RUNE(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_SELL_RUNE)
			{
				var start = 0;
				ByteToClass(data, ref start);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);
				nSellPrice = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}
		}
		#endregion
	}
}
