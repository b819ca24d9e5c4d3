/*
 * Maps social, ranking, stat-check, window-dungeon and crusade messages to and from bytes, with
 * one nested class per request or result, each passing its protocol id to a base constructor. A
 * byte[] constructor decodes from offset 0 through ByteToClass. ByteToClass lets the base read the
 * shared header, then reads this class's fields in a fixed order, advancing one position by ref.
 * ToByte mirrors that: base bytes first, then the same fields in the same order, then the stream
 * goes through SetLength before its array is returned. Lists are read as an int count followed by
 * that many entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Hanoi;

namespace Server
{
    public partial class MsgStruct
    {
        /// <summary>
        /// Result of a Facebook registration; it carries nothing beyond the fields the
        /// SMESSAGE_RESULT_GAME base reads and writes.
        /// </summary>
        public class SMESSAGE_RESULT_REGISTER_FACEBOOK : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Decoding starts at offset 0, so data must begin with the header the base expects.
            /// </summary>
            public SMESSAGE_RESULT_REGISTER_FACEBOOK(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_REGISTER_FACEBOOK)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }

            /// <summary>
            /// Declared without override, so it hides the base method and runs only when called
            /// through this type, as the constructor does; it returns the position just past the
            /// header.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }
        }
        
        //페이스북 친구리스트를 가져온다
        public class SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Used to build an outgoing request; nothing follows the base fields, so the inherited
            /// ToByte covers the whole message.
            /// </summary>
            public SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST)
            {

            }
            /// <summary>
            /// Has no explicit base call, so the base's parameterless constructor runs before the
            /// header is decoded from offset 0.
            /// </summary>
            public SMESSAGE_REQUEST_FACEBOOK_FRIEND_LIST(byte[] data)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }
        }

        /// <summary>
        /// Result carrying a list of 64-bit Facebook user ids.
        /// </summary>
        public class SMESSAGE_RESULT_FACEBOOK_FRIEND_LIST : SMESSAGE_RESULT_GAME
        {
            //페이스북 유저아이디
            public System.Collections.Generic.List<ulong> facebookFriendList = new System.Collections.Generic.List<ulong>();
            public SMESSAGE_RESULT_FACEBOOK_FRIEND_LIST(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_FACEBOOK_FRIEND_LIST)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }
            /// <summary>
            /// Layout after the header is an int count, then that many eight-byte ids, read in
            /// order.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Clearing first keeps a second decode from appending to ids left from an earlier
                // one.
                facebookFriendList.Clear();
                // A count of zero or less skips the loop and leaves the list empty; the count is
                // not checked against the remaining buffer length here.
                int count = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < count; i++)
                {
                    facebookFriendList.Add(TG.ByteToQWORD(data, ref bytePosition));
                }

                return bytePosition;
            }

            /// <summary>
            /// Writes the same layout ByteToClass reads. For three ids the payload after the base
            /// bytes is 4 + 3 × 8 = 28 bytes.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                int nCount = facebookFriendList.Count;
                // BitConverter writes in the machine's byte order, which the TG readers on the
                // receiving side must share for the count to decode correctly.
                AddMemoryStream(stream, System.BitConverter.GetBytes(nCount));
                for (int i = 0; i < nCount; i++)
                {
                    AddMemoryStream(stream, System.BitConverter.GetBytes(facebookFriendList[i]));
                }

                // The base bytes were written first, so the header stays at the front of the array
                // SetLength's stream yields.
                return SetLength(stream).ToArray();
            }
        }

        //유저에게 친구요청을 하기 위해 패킷을 보낸다
        public class SMESSAGE_REQUEST_FACEBOOK_INVITATION : SMESSAGE_REQUEST_GAME
        {
            //페이스북 유저아이디
            public System.Collections.Generic.List<ulong> facebookFriendRequestList = new System.Collections.Generic.List<ulong>();
            /// <summary>
            /// Starts with an empty public list, so the ids to send are added to
            /// facebookFriendRequestList before ToByte is called.
            /// </summary>
            public SMESSAGE_REQUEST_FACEBOOK_INVITATION()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_FACEBOOK_INVITATION)
            {
                
            }

            /// <summary>
            /// Same count-then-ids layout as the friend-list result; the list is cleared first so
            /// only the decoded ids remain.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                facebookFriendRequestList.Clear();
                int count = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < count; i++)
                {
                    facebookFriendRequestList.Add(TG.ByteToQWORD(data, ref bytePosition));
                }

                return bytePosition;
            }

            /// <summary>
            /// Writes an int count and then each id as eight bytes; an empty list yields the base
            /// bytes followed by a zero count.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                int nCount = facebookFriendRequestList.Count;
                AddMemoryStream(stream, System.BitConverter.GetBytes(nCount));
                for (int i = 0; i < nCount; i++)
                {
                    AddMemoryStream(stream, System.BitConverter.GetBytes(facebookFriendRequestList[i]));
                }

                return SetLength(stream).ToArray();
            }
        }
        /// <summary>
        /// Result whose entries are FACEBOOK_FRIEND_REQUEST objects that each decode themselves
        /// from the shared position.
        /// </summary>
        public class SMESSAGE_RESULT_FACEBOOK_INVITATION : SMESSAGE_RESULT_GAME
        {
            //페이스북 유저아이디
            public System.Collections.Generic.List<FACEBOOK_FRIEND_REQUEST> facebookFriendRequestList = new System.Collections.Generic.List<FACEBOOK_FRIEND_REQUEST>();
            public SMESSAGE_RESULT_FACEBOOK_INVITATION(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_FACEBOOK_INVITATION)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                facebookFriendRequestList.Clear();
                int count = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < count; i++)
                {
                    // Each FACEBOOK_FRIEND_REQUEST constructor advances bytePosition past its own
                    // fields, so entries must be read strictly in order; a wrong width in one
                    // entry shifts every later one.
                    facebookFriendRequestList.Add(new FACEBOOK_FRIEND_REQUEST(data, ref bytePosition));
                }

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                int nCount = facebookFriendRequestList.Count;
                AddMemoryStream(stream, System.BitConverter.GetBytes(nCount));
                for (int i = 0; i < nCount; i++)
                {
                    // Each entry serializes itself. Its ToByte output must match what its byte
                    // constructor consumes, or the counted entries will not line up when read
                    // back.
                    AddMemoryStream(stream, facebookFriendRequestList[i].ToByte());
                }

                return SetLength(stream).ToArray();
            }
        }

        //게임을 플레이하는 페이스북 친구들의 리스트
        public class SMESSAGE_REQUEST_FACEBOOK_FRIEND_GAME_LIST : SMESSAGE_REQUEST_GAME
        {
            //친구 리스트에 요청할 유저들 목록
            public System.Collections.Generic.List<ulong> facebookFriendRequestList = new System.Collections.Generic.List<ulong>();
            /// <summary>
            /// Built with an empty id list that is filled before ToByte is called.
            /// </summary>
            public SMESSAGE_REQUEST_FACEBOOK_FRIEND_GAME_LIST()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_FACEBOOK_FRIEND_GAME_LIST)
            {

            }
            /// <summary>
            /// Clears the list, then reads an int count and that many eight-byte ids.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                facebookFriendRequestList.Clear();
                int count = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < count; i++)
                {
                    facebookFriendRequestList.Add(TG.ByteToQWORD(data, ref bytePosition));
                }

                return bytePosition;
            }

            /// <summary>
            /// Mirrors ByteToClass: the count from the list, then each id as a ulong.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                int nCount = facebookFriendRequestList.Count;
                AddMemoryStream(stream, System.BitConverter.GetBytes(nCount));
                for (int i = 0; i < nCount; i++)
                {
                    AddMemoryStream(stream, System.BitConverter.GetBytes(facebookFriendRequestList[i]));
                }

                return SetLength(stream).ToArray();
            }

        }
        /// <summary>
        /// Result holding FACEBOOK_FRIEND_GAMEINFO entries in facebookFriendRequestList.
        /// </summary>
        public class SMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST : SMESSAGE_RESULT_GAME
        {
            //게임 친구 유저들의 정보
            public System.Collections.Generic.List<FACEBOOK_FRIEND_GAMEINFO> facebookFriendRequestList = new System.Collections.Generic.List<FACEBOOK_FRIEND_GAMEINFO>();
            public SMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_FACEBOOK_FRIEND_GAME_LIST)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                facebookFriendRequestList.Clear();
                int count = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < count; i++)
                {
                    // The entry constructor reads from and advances the shared position, leaving
                    // it at the next entry.
                    facebookFriendRequestList.Add(new FACEBOOK_FRIEND_GAMEINFO(data, ref bytePosition));
                }

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                int nCount = facebookFriendRequestList.Count;
                AddMemoryStream(stream, System.BitConverter.GetBytes(nCount));
                for (int i = 0; i < nCount; i++)
                {
                    AddMemoryStream(stream, facebookFriendRequestList[i].ToByte());
                }

                return SetLength(stream).ToArray();
            }
        }

        //가지고 있는 코드정보리스트를 서버에 보낸다
        public class SMESSAGE_NOTIFY_CODE_DATA : SMESSAGE_HEAD
        {
            /// <summary>
            /// This message derives from SMESSAGE_HEAD directly, so only the header fields come
            /// before the code list.
            /// </summary>
            public System.Collections.Generic.List<CodeItem> codes = new System.Collections.Generic.List<CodeItem>();
            //생성자
            public SMESSAGE_NOTIFY_CODE_DATA(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_NOTIFY_CODE_DATA)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // Cleared, then refilled from an int count and that many CodeItem entries; a
                // non-positive count leaves it empty.
                codes.Clear();
                int codeCount = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < codeCount; i++)
                {
                    codes.Add(new CodeItem(data, ref bytePosition));
                }
                return bytePosition;
            }

            /// <summary>
            /// Writes the count taken from codes.Count, then each CodeItem's own bytes, matching
            /// what ByteToClass reads.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                int nCount = codes.Count;
                AddMemoryStream(stream, System.BitConverter.GetBytes(nCount));
                for (int i = 0; i < nCount; i++)
                {
                    AddMemoryStream(stream, codes[i].ToByte());
                }

                return SetLength(stream).ToArray();
            }
        }
        //길드아레나전체의 순위(대회순위)를 요구하는 패킷
        public class SMESSAGE_REQUEST_GUILD_ARENA_RANK : SMESSAGE_REQUEST
        {
            private int nStartRank;		// 받고자 하는 StartRank(첫번째면 0전송)
            private int nEndRank;		// 받고자 하는 EndRank(50명씩전송=>예 50면 0~49순위)

            //생성자
            public SMESSAGE_REQUEST_GUILD_ARENA_RANK()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_ARENA_RANK)
            {
            }
            /// <summary>
            /// Reads the two bounds in the same order ToByte writes them: start, then end.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nStartRank = TG.ByteToint(data, ref bytePosition);
                nEndRank = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }
            /// <summary>
            /// After the base bytes the payload is eight bytes, made of the start rank and then the
            /// end rank at four bytes each.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, System.BitConverter.GetBytes(nStartRank));
                AddMemoryStream(stream, System.BitConverter.GetBytes(nEndRank));

                return SetLength(stream).ToArray();
            }
        }
        //길드아레나 전체순위(대회순위)의 결과를 담는 패킷
        public class SMESSAGE_RESULT_GUILD_ARENA_RANK : Server.MsgStruct.SMESSAGE_HEAD
        {
            /// <summary>
            /// Rank entries. This result derives from SMESSAGE_HEAD rather than
            /// SMESSAGE_RESULT_GAME, so the list follows the plain header.
            /// </summary>
            public System.Collections.Generic.List<RANK_INFO_BASE> rankList = new System.Collections.Generic.List<RANK_INFO_BASE>();

            //생성자
            public SMESSAGE_RESULT_GUILD_ARENA_RANK(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_ARENA_RANK)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The list is not cleared first. It is filled only from the constructor on a
                // freshly initialized instance, so it ends with exactly the decoded entries.
                int count = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < count; i++)
                {
                    // Each RANK_INFO_BASE is created empty and then decodes itself, moving the
                    // shared position past its fields.
                    RANK_INFO_BASE info = new RANK_INFO_BASE();

                    info.ByteToClass(data, ref bytePosition);

                    rankList.Add(info);
                }

                return bytePosition;
            }

            /// <summary>
            /// Writes the count and then each entry's own bytes, the inverse of ByteToClass.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                int nCount = rankList.Count;
                AddMemoryStream(stream, System.BitConverter.GetBytes(nCount));
                for (int i = 0; i < nCount; i++)
                {
                    AddMemoryStream(stream, rankList[i].ToByte());
                }

                return SetLength(stream).ToArray();
            }
        }

        //랭킹 상대정보를 요청하는 패킷
        public class SMESSAGE_REQUEST_RANK_DETAILINFO : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Identifier of the user to look up. ToByte writes it as the eight bytes of a long.
            /// </summary>
            public long UserUID;
            //생성자
            public SMESSAGE_REQUEST_RANK_DETAILINFO()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_RANK_DETAILINFO)
            {
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Because ToByte writes this as an eight-byte long, ByteToENTITY_ID must consume
                // the same width for anything after it to stay aligned.
                UserUID = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, System.BitConverter.GetBytes(UserUID));

                return SetLength(stream).ToArray();
            }
        }

        //랭킹 상대정보를 결과를 담는 패킷
        public class SMESSAGE_RESULT_RANK_DETAILINFO : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Detail block created up front so ByteToClass can decode into it in place.
            /// </summary>
            public RANK_INFO rankInfo = new RANK_INFO();
            //생성자
            public SMESSAGE_RESULT_RANK_DETAILINFO(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_RANK_DETAILINFO)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // RANK_INFO advances the shared position through the ref argument; its return
                // value is not used here.
                rankInfo.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, rankInfo.ToByte());

                return SetLength(stream).ToArray();
            }
        }

        /// <summary>
        /// Request carrying a set of combat stats: int fields first, then float fields, in a fixed
        /// order both sides share.
        /// </summary>
        public class SMESSAGE_REQUEST_IS_JUNG_SANG : SMESSAGE_REQUEST
        {
            /// <summary>
            /// The twelve fields form a 48-byte payload after the base: three four-byte ints
            /// followed by nine four-byte floats.
            /// </summary>
            public int gt;		//입은 데미지 타입
            public int ct;		//입은 데미지 타입
            public int lv;		//입은 공격력에 의해 절대 안아프는 레벨
            public float a;		//입은 데미지
            public float de;	//물리 + 마법 방어력
            public float dod;	//회피확률
            public float hm;	//체력 회복력
            public float sm;	//스테미나 회복력
            public float hr;	//체력회복률
            public float sr;	//스테미나회복률
            public float fd;	//파이널 데미지
            public float cr;	//크리티컬 확률		

            public SMESSAGE_REQUEST_IS_JUNG_SANG()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_IS_JUNG_SANG)
            {

            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Read order must match the ToByte write order exactly. The fields share one
                // width, so swapping two lines would misassign values silently rather than fail.
                gt = TG.ByteToint(data, ref bytePosition);
                ct = TG.ByteToint(data, ref bytePosition);
                lv = TG.ByteToint(data, ref bytePosition);
                a = TG.ByteTofloat(data, ref bytePosition);
                de = TG.ByteTofloat(data, ref bytePosition);
                dod = TG.ByteTofloat(data, ref bytePosition);
                hm = TG.ByteTofloat(data, ref bytePosition);
                sm = TG.ByteTofloat(data, ref bytePosition);
                hr = TG.ByteTofloat(data, ref bytePosition);
                sr = TG.ByteTofloat(data, ref bytePosition);
                fd = TG.ByteTofloat(data, ref bytePosition);
                cr = TG.ByteTofloat(data, ref bytePosition);

                return bytePosition;
            }
            /// <summary>
            /// Writes the same twelve fields in the same order; each float goes out as its four raw
            /// bytes via BitConverter.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, System.BitConverter.GetBytes(gt));
                AddMemoryStream(stream, System.BitConverter.GetBytes(ct));
                AddMemoryStream(stream, System.BitConverter.GetBytes(lv));
                AddMemoryStream(stream, System.BitConverter.GetBytes(a));
                AddMemoryStream(stream, System.BitConverter.GetBytes(de));
                AddMemoryStream(stream, System.BitConverter.GetBytes(dod));
                AddMemoryStream(stream, System.BitConverter.GetBytes(hm));
                AddMemoryStream(stream, System.BitConverter.GetBytes(sm));
                AddMemoryStream(stream, System.BitConverter.GetBytes(hr));
                AddMemoryStream(stream, System.BitConverter.GetBytes(sr));
                AddMemoryStream(stream, System.BitConverter.GetBytes(fd));
                AddMemoryStream(stream, System.BitConverter.GetBytes(cr));

                return SetLength(stream).ToArray();
            }
        }
		// 윈도우즈 던젼 입장가능한 DungeonStamina 정보 요청.
		public class SMESSAGE_REQUEST_WINDOW_DUNGEON_STAMINA : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Carries no payload beyond the base fields.
			/// </summary>
			public SMESSAGE_REQUEST_WINDOW_DUNGEON_STAMINA()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_WINDOW_DUNGEON_STAMINA)
			{
			}
		}

		// 윈도우즈 던젼 입장가능한 DungeonStamina 정보 요청 결과 전송.
		public class SMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// Filled by ByteToClass from an int count followed by that many WindowsDungeonStamina
			/// entries.
			/// </summary>
			public List<WindowsDungeonStamina> m_windowDungeon = new List<WindowsDungeonStamina>();

			public SMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA)
			{
				int startpos = 0;
				ByteToClass(data, ref startpos);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				// No Clear is done, because the list is fresh when the constructor calls this
				// method. It ends with exactly count entries, or none for a zero or negative
				// count.
				int count = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < count; ++i)
				{
					// Each WindowsDungeonStamina constructor consumes its own bytes and advances
					// bytePosition to the next entry.
					WindowsDungeonStamina info = new WindowsDungeonStamina(data, ref bytePosition);
					m_windowDungeon.Add(info);
				}

				return bytePosition;
			}

			/// <summary>
			/// Same count-then-entries layout as ByteToClass.
			/// </summary>
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				int count = m_windowDungeon.Count;
				AddMemoryStream(stream, BitConverter.GetBytes(count));
				for (int i = 0; i < count; ++i)
				{
					AddMemoryStream(stream, m_windowDungeon[i].ToByte());
				}

				return SetLength(stream).ToArray();
			}
		}

		// 윈도우즈 던젼 입장 요구.
		public class SMESSAGE_REQUEST_ENTER_WINDOW_DUNGEON : SMESSAGE_REQUEST_GAME
		{
			public int uid;				// StageData의 ID.
			public int difficult;		// 난이도.
			public int stageCID;

			public SMESSAGE_REQUEST_ENTER_WINDOW_DUNGEON()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_WINDOW_DUNGEON)
			{
			}

			/// <summary>
			/// Reads uid, difficult and stageCID in that order, twelve bytes after the header, the
			/// same order ToByte writes them.
			/// </summary>
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				uid = TG.ByteToint(data, ref bytePosition);
				difficult = TG.ByteToint(data, ref bytePosition);
				stageCID = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(uid));
				AddMemoryStream(stream, BitConverter.GetBytes(difficult));
				AddMemoryStream(stream, BitConverter.GetBytes(stageCID));

				return SetLength(stream).ToArray();
			}
		}

		// 윈도우즈 던젼 입장 전송 결과.
		public class SMESSAGE_RESULT_ENTER_WINDOW_DUNGEON : SMESSAGE_RESULT_GAME
		{
			public int uid;				// StageData의 ID.
			public int windowDungeonStamina;
			public long eidGame;	// 게임 아이디.
			public long eidCharacter;

			//GM커맨드로 직접 스테미나 회복시키는 매직넘버 보낸다
			public int nUpdateStamina = 0;
			/// <summary>
			/// Created up front so ByteToClass can decode the time block into it in place.
			/// </summary>
			public SYSTEMTIME timeUpdateRefresh = new SYSTEMTIME();

			public SMESSAGE_RESULT_ENTER_WINDOW_DUNGEON(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_WINDOW_DUNGEON)
			{
				int startpos = 0;
				ByteToClass(data, ref startpos);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				// Layout after the base is uid and windowDungeonStamina as ints, then two entity
				// ids, then nUpdateStamina, then the SYSTEMTIME block.
				base.ByteToClass(data, ref bytePosition);

				uid = TG.ByteToint(data, ref bytePosition);
				windowDungeonStamina = TG.ByteToint(data, ref bytePosition);
				eidGame = TG.ByteToENTITY_ID(data, ref bytePosition);
				eidCharacter = TG.ByteToENTITY_ID(data, ref bytePosition);
				
				//GM커맨드로 직접 스테미나 회복시키는 매직넘버 보낸다
				nUpdateStamina = TG.ByteToint(data, ref bytePosition);
				// The position advances through the ref argument; the return value of
				// SYSTEMTIME.ByteToClass is not used.
				timeUpdateRefresh.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}
		}

		// 윈도우즈 던젼 클리어 요청.
		public class SMESSAGE_REQUEST_CLEAR_WINDOW_DUNGEON : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Game id sent with the clear request, written as an eight-byte long.
			/// </summary>
			public long eidGame;

			public SMESSAGE_REQUEST_CLEAR_WINDOW_DUNGEON()
				: base(Definition.Protocol.CGNETMESSAGE_REQUEST_CLEAR_WINDOW_DUNGEON)
			{
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				eidGame = TG.ByteToENTITY_ID(data, ref bytePosition);
				return bytePosition;
			}

			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(eidGame));

				return SetLength(stream).ToArray();
			}
		}

		// 윈도우즈 던젼 클리어 요청 결과.
		public class SMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON : SMESSAGE_RESULT_GAME
		{
			public int uid;
			public int windowDungeonStamina;
			public int RefillStamina;
			public int getExp;
			/// <summary>
			/// The item and stamina blocks are created up front so ByteToClass can decode into them
			/// and ToByte can write them.
			/// </summary>
			public ITEM.ENTITY sItem = new ITEM.ENTITY();
			public CHARACTER.ENTITY_STAMINA eCharacter = new CHARACTER.ENTITY_STAMINA();

			public SMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON(byte[] data)
				: base(Definition.Protocol.CGNETMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON)
			{
				int startpos = 0;
				ByteToClass(data, ref startpos);
			}

			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				uid = TG.ByteToint(data, ref bytePosition);
				windowDungeonStamina = TG.ByteToint(data, ref bytePosition);
				RefillStamina = TG.ByteToint(data, ref bytePosition);
				getExp = TG.ByteToint(data, ref bytePosition);
				// Assigning the return value overwrites the position that the ref argument already
				// advanced, so each nested ByteToClass must return the position just past its own
				// fields.
				bytePosition = sItem.ByteToClass(data, ref bytePosition);
				bytePosition = eCharacter.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

			/// <summary>
			/// Writes four ints, then the item block, then the stamina block, the exact order
			/// ByteToClass reads. Sixteen bytes of ints come before the nested blocks.
			/// </summary>
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(uid));
				AddMemoryStream(stream, BitConverter.GetBytes(windowDungeonStamina));
				AddMemoryStream(stream, BitConverter.GetBytes(RefillStamina));
				AddMemoryStream(stream, BitConverter.GetBytes(getExp));
				AddMemoryStream(stream, sItem.ToByte());
				AddMemoryStream(stream, eCharacter.ToByte());

				return SetLength(stream).ToArray();
			}
		}
        // 포기 Giveup.
        public class SMESSAGE_REQUEST_GIVEUP_WINDOW_DUNGEON : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Request with no fields of its own beyond the base.
            /// </summary>
            public SMESSAGE_REQUEST_GIVEUP_WINDOW_DUNGEON()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GIVEUP_WINDOW_DUNGEON)
            {
            }

        }
        /// <summary>
        /// Result of giving up, with uid and then windowDungeonStamina as two ints after the base
        /// fields.
        /// </summary>
        public class SMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON : SMESSAGE_RESULT_GAME
        {
            public int uid;
            public int windowDungeonStamina;

            public SMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Read in the same order ToByte writes them, eight bytes in all.
                uid = TG.ByteToint(data, ref bytePosition);
                windowDungeonStamina = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, BitConverter.GetBytes(uid));
                AddMemoryStream(stream, BitConverter.GetBytes(windowDungeonStamina));

                return SetLength(stream).ToArray();
            }
        }

        //원정대 관련 프로토콜

        // 원정대 현황 요청.
        public class SMESSAGE_REQUEST_CRUSADE_STATUS : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Single int payload after the base fields.
            /// </summary>
            public int command;

            public SMESSAGE_REQUEST_CRUSADE_STATUS()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_STATUS)
            {
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                command = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(command));

                return SetLength(stream).ToArray();
            }
        }

        // 원정대 현황 결과.
        public class SMESSAGE_RESULT_CRUSADE_STATUS : SMESSAGE_RESULT_GAME
        {
            public int command;
            public int status;
            public int round;
            public int hpRecoveryCount;
            public int startCount;
            /// <summary>
            /// Time block created up front so decoding and encoding both work on it in place.
            /// </summary>
            public SYSTEMTIME crusadeStartTime = new SYSTEMTIME();

            public SMESSAGE_RESULT_CRUSADE_STATUS(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_STATUS)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }

            /// <summary>
            /// Decodes command, status, round, hpRecoveryCount and startCount as ints, then
            /// crusadeStartTime.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                command = TG.ByteToint(data, ref bytePosition);
                status = TG.ByteToint(data, ref bytePosition);
                round = TG.ByteToint(data, ref bytePosition);
                hpRecoveryCount = TG.ByteToint(data, ref bytePosition);
                startCount = TG.ByteToint(data, ref bytePosition);
                crusadeStartTime.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            /// <summary>
            /// Twenty bytes of ints come before the SYSTEMTIME bytes, matching the order
            /// ByteToClass reads.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, BitConverter.GetBytes(command));
                AddMemoryStream(stream, BitConverter.GetBytes(status));
                AddMemoryStream(stream, BitConverter.GetBytes(round));
                AddMemoryStream(stream, BitConverter.GetBytes(hpRecoveryCount));
                AddMemoryStream(stream, BitConverter.GetBytes(startCount));
                AddMemoryStream(stream, crusadeStartTime.ToByte());

                return SetLength(stream).ToArray();
            }
        }

        // 원정대 수호 영웅 요청.
        public class SMESSAGE_REQUEST_CRUSADE_FORMATION : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Request with no fields of its own beyond the base.
            /// </summary>
            public SMESSAGE_REQUEST_CRUSADE_FORMATION()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_FORMATION)
            {
            }
        }

        // 원정대 수호 영웅 결과.
	    public class SMESSAGE_RESULT_CRUSADE_FORMATION : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Guardians decoded from an int count followed by that many entries.
            /// </summary>
            public List<CRUSADE_GUARDIAN> crusadeGuardian = new List<CRUSADE_GUARDIAN>();
                

            public SMESSAGE_RESULT_CRUSADE_FORMATION(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_FORMATION)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
				base.ByteToClass(data, ref bytePosition);

				int count = TG.ByteToint(data, ref bytePosition);
				for(int i = 0; i < count; i++)
				{
					// Each CRUSADE_GUARDIAN reads itself and advances the shared position; entries
					// are appended to the fresh list in wire order.
					CRUSADE_GUARDIAN cg = new CRUSADE_GUARDIAN(data, ref bytePosition);
					crusadeGuardian.Add(cg);
				}

				return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                // The generic TG helper writes the whole list. ByteToClass expects an int count
                // followed by each guardian, so the helper's layout must match that for a round
                // trip.
                TG.AddMemoryStream<CRUSADE_GUARDIAN>(stream, crusadeGuardian);

                return SetLength(stream).ToArray();
            }
        }

        // 원정대 다른 유저의 수호 영웅 요청.
        public class SMESSAGE_REQUEST_CRUSADE_ENEMY_FORMATION : SMESSAGE_REQUEST_GAME
        {
            public string strNickName;	// 상대 닉네임.
            public int guardianPower;	// 상대 수호 영웅 전투력.
            public int round;	        // 원정대 라운드.

            public SMESSAGE_REQUEST_CRUSADE_ENEMY_FORMATION()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_ENEMY_FORMATION)
            {
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The nickname occupies a fixed 33-character slot whatever its length, so
                // guardianPower and round always sit at the same offset after the header.
                strNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                guardianPower = TG.ByteToint(data, ref bytePosition);
                round = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                // Writes the nickname into the same 33-character fixed slot that ByteToClass
                // reads, then the two ints.
                AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(strNickName, 33));
                AddMemoryStream(stream, BitConverter.GetBytes(guardianPower));
                AddMemoryStream(stream, BitConverter.GetBytes(round));

                return SetLength(stream).ToArray();
            }
        }

        // 원정대 다른 유저의 수호 영웅 결과.
	    public partial class SMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION : SMESSAGE_RESULT_GAME
        {
            public string strNickName;	// 상대 닉네임.
            /// <summary>
            /// Guardians of the named user, decoded after the nickname slot.
            /// </summary>
            public List<CRUSADE_GUARDIAN> crusadeGuardian = new List<CRUSADE_GUARDIAN>();
                

            public SMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION)
            {
                int startpos = 0;
                ByteToClass(data, ref startpos);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
				base.ByteToClass(data, ref bytePosition);

                // The fixed 33-character nickname comes first, then the int count and the guardian
                // entries.
                strNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);

				int count = TG.ByteToint(data, ref bytePosition);
				for(int i = 0; i < count; i++)
				{
					// Each guardian constructor advances the shared position; the list is fresh,
					// so it ends with exactly count entries.
					CRUSADE_GUARDIAN cg = new CRUSADE_GUARDIAN(data, ref bytePosition);
					crusadeGuardian.Add(cg);
				}

				return bytePosition;
            }            
        }
    }
}
