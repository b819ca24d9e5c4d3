/*
 * Defines the request and result messages for guild war battles, guild treasure auto-clear, guild
 * join cancellation, chat blocking, machine ID checks, account mapping, campaign completion, cash
 * purchases, guardian purchases and Facebook ID registration. An outgoing message is built in
 * ToByte: the inherited header bytes go first, then each field in a fixed order, and the stream
 * passes through SetLength. An incoming message is rebuilt by a byte-array constructor that starts
 * at offset 0 and calls ByteToClass. ByteToClass reads the header and then each field, moving one
 * shared ref position forward. Fields carry no tags, so the write order on one side must match the
 * read order on the other. The UNITY_64 symbol defined here applies only to this file.
 */
#define UNITY_64

using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Server
{
	public partial class MsgStruct
	{
        #region 길드전


        //전투 배치 설정
        public partial class SMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Rebuilds the battle-placement request from a received buffer. Parsing starts at
            /// offset 0 so that the inherited header is consumed before anything else.
            /// </summary>
            public SMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_BEN_LIST)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            /// <summary>
            /// The payload is the base header followed by BenList's own serialized bytes. BenList
            /// is used directly, so it must be set before this is called.
            /// </summary>
            public override byte[] ToByte()
            {

                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, BenList.ToByte());

                // SetLength runs only after the last field has been appended, so it works on the
                // complete stream rather than on a partial one.
                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_GUILDWAR_SET_BEN_LIST : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// This result carries no fields of its own. Building it from bytes only parses the
            /// inherited result header.
            /// </summary>
            public SMESSAGE_RESULT_GUILDWAR_SET_BEN_LIST(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_BEN_LIST)
            {

                int position = 0;
                ByteToClass(data, ref position);
            }

            /// <summary>
            /// Reads the inherited result header and returns the offset just past it. Because the
            /// method is declared in this class, the constructor's call resolves here.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }
        }
        //보호 수호천사 설정
        public class SMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Serialized through its own ToByte. The field has no initializer, so a sender must
            /// assign it before calling ToByte.
            /// </summary>
            public GUILDWAR_CARD_LIST CardList;

            /// <summary>
            /// Parameterless form, used when building a request to send. The protocol ID passed to
            /// the base identifies the message type.
            /// </summary>
            public SMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST) { }
            /// <summary>
            /// Parses a received card-list request from offset 0. Only the inherited ByteToClass
            /// runs here.
            /// </summary>
            public SMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_SET_CARD_LIST)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                // The card list's bytes follow the header directly, with no count or length
                // written in this method.
                AddMemoryStream(stream, CardList.ToByte());

                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_GUILDWAR_SET_CARD_LIST : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// The card-list result has no payload beyond the inherited result header.
            /// </summary>
            public SMESSAGE_RESULT_GUILDWAR_SET_CARD_LIST(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_CARD_LIST)
            {

                int position = 0;
                ByteToClass(data, ref position);
            }

            /// <summary>
            /// Reads only the header, so the returned offset marks the end of the message body.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }
        }
        //특정 클랜의 정보 얻기
        public class SMESSAGE_REQUEST_GET_GUILDWAR_INFO : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// The ID of the guild whose war information is requested. On the wire it takes 8 bytes
            /// after the header.
            /// </summary>
            public Int64 GuildUID;

            public SMESSAGE_REQUEST_GET_GUILDWAR_INFO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GET_GUILDWAR_INFO) { }
            public SMESSAGE_REQUEST_GET_GUILDWAR_INFO(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GET_GUILDWAR_INFO)
            {
                int position = 0;
                // The header must be read first. The position it leaves behind is where GuildUID
                // begins.
                ByteToClass(data, ref position);
                // Uses the same ref position as the header read, so GuildUID is taken from the 8
                // bytes that follow the header.
                GuildUID = TG.ByteToENTITY_ID(data, ref position);
            }
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                // BitConverter.GetBytes on an Int64 yields 8 bytes in the machine's byte order.
                // The reader must use that same order.
                AddMemoryStream(stream, BitConverter.GetBytes(GuildUID));

                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_GET_GUILDWAR_INFO : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Created at declaration because C# runs field initializers before the constructor
            /// body. That means ByteToClass can fill this object in place without checking for
            /// null.
            /// </summary>
            public GUILDWAR_GUILDINFO guildInfo = new GUILDWAR_GUILDINFO();

            public SMESSAGE_RESULT_GET_GUILDWAR_INFO(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GET_GUILDWAR_INFO)
            {

                int position = 0;
                ByteToClass(data, ref position);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The guild info is parsed by its own ByteToClass, continuing at the offset where
                // the result header ended.
                guildInfo.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }
        }

        //길드 전 출격선언
        public class SMESSAGE_REQUEST_GUILDWAR_ENTER_ATTACK : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// The attacking side's guild and user IDs are written in this order, each as 8 bytes.
            /// </summary>
            public Int64 eidGuild;
            public Int64 eidUser;
            /// <summary>
            /// The deck used for the attack. It has no initializer, so it must be assigned before
            /// ToByte, which reads its Count.
            /// </summary>
            public List<GUILDWAR_GUARDIAN> AttackGuardianDeck;

            public SMESSAGE_REQUEST_GUILDWAR_ENTER_ATTACK() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_ENTER_ATTACK) { }
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(eidGuild));
                AddMemoryStream(stream, BitConverter.GetBytes(eidUser));
                // The deck size is written as a 4-byte int before the entries. For example, with 3
                // guardians the body after the two IDs is the count 3 followed by the three
                // guardians' serialized bytes.
                AddMemoryStream(stream, BitConverter.GetBytes(AttackGuardianDeck.Count));

                // Entries are written in list order. The receiver reads exactly the number of
                // entries given by the count that precedes them.
                for (int i = 0; i < AttackGuardianDeck.Count; i++)
                {
                    AddMemoryStream(stream, AttackGuardianDeck[i].ToByte());
                }

                return SetLength(stream).ToArray();
            }
        }
        public class SMESSAGE_RESULT_GUILDWAR_ENTER_ATTACK : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// The opponent chosen for this attack: guild ID, user ID and card class ID, read in
            /// that order.
            /// </summary>
            public Int64 eidOpponentGuild;
            public Int64 eidOpponentUser;
            public int cidOpponentCard;
            public SMESSAGE_RESULT_GUILDWAR_ENTER_ATTACK(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_ENTER_ATTACK)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // The header comes first. Each following read advances bytePosition past the value
                // it took, so the three opponent fields must stay in this order.
                base.ByteToClass(data, ref bytePosition);
                eidOpponentGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
                eidOpponentUser = TG.ByteToENTITY_ID(data, ref bytePosition);
                // Read with the class ID reader, not the entity ID reader used for the two fields
                // before it.
                cidOpponentCard = TG.ByteToCLASS_ID(data, ref bytePosition);
                return bytePosition;
            }
        }

        //클라가 길드전 결과 서버에 알림
        public class SMESSAGE_REQUEST_GUILDWAR_RESULT_ATTACK : SMESSAGE_REQUEST_GAME
        {
            public Int64 eidGuild;
            public Int64 eidUser;

            /// <summary>
            /// The score the client reports for the finished attack. It is written as a 4-byte
            /// Int32 after the two IDs.
            /// </summary>
            public Int32 nScore;

            /// <summary>
            /// Both IDs start at 0 here, and nScore is 0 by default, so an unset request reports
            /// zeros.
            /// </summary>
            public SMESSAGE_REQUEST_GUILDWAR_RESULT_ATTACK() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_RESULT_ATTACK)
            {
                eidGuild = 0;
                eidUser = 0;
            }
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(eidGuild));
                AddMemoryStream(stream, BitConverter.GetBytes(eidUser));
                // Wire order is guild ID, user ID, then score. This must match the server's read
                // order.
                AddMemoryStream(stream, BitConverter.GetBytes(nScore));
                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_GUILDWAR_RESULT_ATTACK : SMESSAGE_RESULT_GAME
        {

            /// <summary>
            /// The score the server grants in reply to the reported attack result.
            /// </summary>
            public Int32 nGetScore;

            public SMESSAGE_RESULT_GUILDWAR_RESULT_ATTACK(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_RESULT_ATTACK)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The score is read as a 4-byte int right after the result header.
                nGetScore = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }
        }

        //배틀 조회
        public class SMESSAGE_REQUEST_GUILDWAR_GET_BATTLE_LOG : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// The battle log request carries only the header. No filter or paging fields are sent.
            /// </summary>
            public SMESSAGE_REQUEST_GUILDWAR_GET_BATTLE_LOG() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_GET_BATTLE_LOG)
            {
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                return SetLength(stream).ToArray();
            }
        }
        public class SMESSAGE_RESULT_GUILDWAR_GET_BATTLE_LOG : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Created at declaration so that the constructor can append entries straight away. A
            /// count of 0 leaves it empty rather than null.
            /// </summary>
            public List<GUILDWAR_BATTLE_LOG> battleLog = new List<GUILDWAR_BATTLE_LOG>();

            public SMESSAGE_RESULT_GUILDWAR_GET_BATTLE_LOG(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_BATTLE_LOG)
            {

                int position = 0;
                // After the header, position points at the entry count.
                ByteToClass(data, ref position);

                // The count is read as a 4-byte int. For example, a count of 2 makes the loop
                // build two log entries back to back.
                int nCnt = TG.ByteToint(data, ref position);
                for (int i = 0; i < nCnt; ++i)
                {
                    // Each entry's constructor takes position by ref and advances it. The next
                    // entry therefore begins exactly where the previous one ended.
                    battleLog.Add(new GUILDWAR_BATTLE_LOG(data, ref position));
                }
            }
        }

        //랭킹 조회
        public class SMESSAGE_REQUEST_GUILDWAR_RANK_LIST : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// The ranking request, like the battle log request, sends only the header.
            /// </summary>
            public SMESSAGE_REQUEST_GUILDWAR_RANK_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILDWAR_RANK_LIST) { }
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_GUILDWAR_RANK_LIST : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Initialized up front so that the parsing loop can add to it. It stays empty when the
            /// count is 0.
            /// </summary>
            public List<GUILDWAR_RANK_INFO> RankList = new List<GUILDWAR_RANK_INFO>();
            public SMESSAGE_RESULT_GUILDWAR_RANK_LIST(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_RANK_LIST)
            {
                int position = 0;
                ByteToClass(data, ref position);

                // Same layout as the battle log result: a 4-byte count after the header, then that
                // many rank entries.
                int nCnt = TG.ByteToint(data, ref position);
                for (int i = 0; i < nCnt; ++i)
                {
                    // Each rank entry reads its own fields and moves the shared position past
                    // them.
                    RankList.Add(new GUILDWAR_RANK_INFO(data, ref position));
                }
            }
        }
        #endregion

        #region 길드 보물 자동 클리어 선택

        //길드 보물 자동 클리어
        public class SMESSAGE_REQUEST_GUILD_SKILL_IS_AUTO : SMESSAGE_REQUEST_GAME
        {
            public Int32 nType; //보물 enum 값
            public Int32 nIsAuto; //0이면 오토 끄기, 1이면 오토 선택

            public SMESSAGE_REQUEST_GUILD_SKILL_IS_AUTO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_SKILL_IS_AUTO) { }
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                // The treasure type is written before the on/off flag. Both are 4-byte Int32
                // values.
                AddMemoryStream(stream, BitConverter.GetBytes(nType));
                AddMemoryStream(stream, BitConverter.GetBytes(nIsAuto));

                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_GUILD_SKILL_IS_AUTO : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// The result for the auto-clear setting carries only the result header.
            /// </summary>
            public SMESSAGE_RESULT_GUILD_SKILL_IS_AUTO(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_IS_AUTO)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
        }

        #endregion

        //가입 신청 취소 추가
        #region 가입 신청 취소
        public class SMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD : SMESSAGE_REQUEST_GAME
        {
            public SMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD) { }
            /// <summary>
            /// Rebuilds the cancel request from bytes. It contains nothing beyond the header.
            /// </summary>
            public SMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);

            }

            /// <summary>
            /// Header only. The returned offset is the end of the message.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_CANCEL_REQUEST_JOIN_GUILD : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// The cancel result has no payload, so parsing and writing both touch only the header.
            /// </summary>
            public SMESSAGE_RESULT_CANCEL_REQUEST_JOIN_GUILD(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_CANCEL_REQUEST_JOIN_GUILD)
            {
                int position = 0;
                ByteToClass(data, ref position);

            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }
            /// <summary>
            /// Re-serializes just the header through SetLength. Its shape mirrors the request's
            /// ToByte.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                return SetLength(stream).ToArray();
            }
        }
        #endregion


        //채팅 차단
        #region 채팅 차단
        public class SMESSAGE_NOFITY_SET_CHATTING_BLOCK : SMESSAGE_REQUEST
        {

            /// <summary>
            /// The user whose chat block state changes, sent as an 8-byte Int64.
            /// </summary>
            public Int64 eidUserUID;
            /// <summary>
            /// A 4-byte int flag for the block state.
            /// </summary>
            public int nIsChattingBlock;

            /// <summary>
            /// Built from a received notice. It derives from the plain request base rather than the
            /// game request base.
            /// </summary>
            public SMESSAGE_NOFITY_SET_CHATTING_BLOCK(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_NOFITY_SET_CHATTING_BLOCK)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The user ID is read before the flag. This mirrors the write order in ToByte.
                eidUserUID = TG.ByteTo__int64(data, ref bytePosition);
                nIsChattingBlock = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                // Writes 8 bytes for the user ID and then 4 bytes for the flag, after the header.
                AddMemoryStream(stream, BitConverter.GetBytes(eidUserUID));
                AddMemoryStream(stream, BitConverter.GetBytes(nIsChattingBlock));
                return SetLength(stream).ToArray();
            }

            #endregion
        }


        //is_exist_machine_uid 메세지 추가
        #region is_exist_machine_uid

        public class SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID : SMESSAGE_REQUEST
        {
            /// <summary>
            /// Created at declaration so that ByteToClass can fill it in place. Its layout is
            /// defined by the login ID type's own ToByte and ByteToClass.
            /// </summary>
            public LOGIN_ID loginID = new LOGIN_ID();

            public SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_IS_EXIST_MACHINE_UID) { }
            public SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The login ID is the only payload and follows the header directly.
                loginID.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, loginID.ToByte());
                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_IS_EXIST_MACHINE_UID : SMESSAGE_RESULT
        {
            /// <summary>
            /// The nickname is held as a string but travels as a fixed block of 33 Unicode
            /// characters.
            /// </summary>
            public string szNickName;
            public int nStartCharacterType;
            public int nMaxCharacterLevel;

            public SMESSAGE_RESULT_IS_EXIST_MACHINE_UID(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_IS_EXIST_MACHINE_UID)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The same length, 33, is used in ToByte. Keeping both sides equal is what keeps
                // the two ints that follow at the right offsets.
                szNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                nStartCharacterType = TG.ByteToint(data, ref bytePosition);
                nMaxCharacterLevel = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                // Writes the nickname padded or cut to the fixed 33-character size expected by the
                // reader.
                AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(szNickName, 33));
                AddMemoryStream(stream, BitConverter.GetBytes(nStartCharacterType));
                AddMemoryStream(stream, BitConverter.GetBytes(nMaxCharacterLevel));
                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID2 : SMESSAGE_REQUEST
        {
            /// <summary>
            /// A 4-byte int sent after the login ID, even though it is declared before it.
            /// </summary>
            public int type;
            public LOGIN_ID loginID = new LOGIN_ID();

            public SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID2() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_IS_EXIST_MACHINE_UID2) { }
            public SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID2(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                loginID.ByteToClass(data, ref bytePosition);
                // Wire order is header, login ID, then type. ToByte writes in the same order.
                type = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, loginID.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(type));
                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_IS_EXIST_MACHINE_UID2 : SMESSAGE_RESULT
        {
            /// <summary>
            /// The second machine ID result carries no fields of its own. Building it from bytes
            /// only parses the inherited result header.
            /// </summary>
            public SMESSAGE_RESULT_IS_EXIST_MACHINE_UID2(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_IS_EXIST_MACHINE_UID2)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
        }


        #endregion

        // 계정연동 메세지 추가
        #region account_mapping

        public class SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD : SMESSAGE_REQUEST
        {
            public int iMessageType;
            public string ticket;
            public LOGIN_ID previousLoginID = new LOGIN_ID();            // request 메세지로는 previousLoginID
            public LOGIN_ID newLoadLoginID = new LOGIN_ID();                          // response 메세지로는 currentLoginID

            public SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_MAPPING) {}
            public SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // Layout: message type as an int, the previous login ID, the new login ID, then
                // the variable-length ASCII string.
                iMessageType = TG.ByteToint(data, ref bytePosition);
                previousLoginID.ByteToClass(data, ref bytePosition);
                newLoadLoginID.ByteToClass(data, ref bytePosition);
                // The variable-length string is read last, so its size can be worked out without
                // affecting the offsets of the fixed fields before it.
                ticket = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(iMessageType));
                AddMemoryStream(stream, previousLoginID.ToByte());
                AddMemoryStream(stream, newLoadLoginID.ToByte());
                // Written with the ASCII writer that matches ByteToVariableSizeASCIIString on the
                // reading side.
                AddMemoryStream(stream, TG.ToByteVariableSizeASCIICharArray(ticket));
                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_ACCOUNT_MACHINE : SMESSAGE_RESULT
        {
            /// <summary>
            /// Echoes the message type carried by the mapping request.
            /// </summary>
            public int iMessageType;

            public SMESSAGE_RESULT_ACCOUNT_MACHINE(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_MAPPING)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // A single 4-byte int follows the result header.
                iMessageType = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(iMessageType));
                return SetLength(stream).ToArray();
            }
        }

        #endregion

        // 제다르 캠페인 관련 메세지 추가
        #region campaign
        public class SMESSAGE_REQUEST_CAMPAIGN_COMPLETE : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Two strings, sent key first and then value.
            /// </summary>
            public string strKey;
            public string strValue;

            public SMESSAGE_REQUEST_CAMPAIGN_COMPLETE() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CAMPAIGN_COMPLETE) { }
            public SMESSAGE_REQUEST_CAMPAIGN_COMPLETE(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // Both strings use the variable-size ASCII form. The second read starts where the
                // first one ended.
                strKey = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);
                strValue = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                // Key then value, matching the read order in ByteToClass.
                AddMemoryStream(stream, TG.ToByteVariableSizeASCIICharArray(strKey));
                AddMemoryStream(stream, TG.ToByteVariableSizeASCIICharArray(strValue));

                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_CAMPAIGN_COMPLETE : SMESSAGE_RESULT_GAME
        {
            public int iRewardResult; // 보상결과(CAMPAIGN_REWARD_RESULT)

            public SMESSAGE_RESULT_CAMPAIGN_COMPLETE(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_CAMPAIGN_COMPLETE)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The reward result is a 4-byte int right after the header.
                iRewardResult = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(iRewardResult));
                return SetLength(stream).ToArray();
            }
        }
        #endregion

        // IN-APP PURCHASE
        #region 캐쉬아이템 구매
        public class HSP_CASH_ItemInfo
        {
            /// <summary>
            /// The 8-byte sequence number, the 4-byte quantity and the item ID string form one
            /// purchased-item record.
            /// </summary>
            public long itemSequence;
            public int quantity;

            public string strItemID;
            public HSP_CASH_ItemInfo() { }

            /// <summary>
            /// Reads the three fields in the same order as ToByte: long, int, then the
            /// variable-size ASCII string. It returns the offset past them.
            /// </summary>
            public int ByteToClass(byte[] data, ref int bytePosition)
            {
                itemSequence = TG.ByteToLONG(data, ref bytePosition);
                quantity = TG.ByteToint(data, ref bytePosition);
                strItemID = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);
                return bytePosition;
            }
            /// <summary>
            /// An embedded record rather than a standalone message. It writes no header and skips
            /// SetLength, so its bytes can be placed inside an enclosing message.
            /// </summary>
            public byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, BitConverter.GetBytes(itemSequence));
                AddMemoryStream(stream, BitConverter.GetBytes(quantity));
                AddMemoryStream(stream, TG.ToByteVariableSizeASCIICharArray(strItemID));
                return stream.ToArray();
            }
        }
        public class SMESSAGE_REQUEST_BUY_CASH_HSP : SMESSAGE_REQUEST_GAME
        {

            /// <summary>
            /// The transaction ID of the delivery, written as 8 bytes right after the header.
            /// </summary>
            public long deliveryTxId;
            public string receipt;
            /// <summary>
            /// Must be non-null before ToByte, which reads its Length and walks its elements.
            /// </summary>
            public long[] itemDeliverySequences;

            public SMESSAGE_REQUEST_BUY_CASH_HSP() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_CASH_HSP) { }
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(deliveryTxId));
                AddMemoryStream(stream, TG.ToByteVariableSizeASCIICharArray(receipt));
                // The element count is written as a 4-byte int. For example, two sequences produce
                // the count 2 followed by 16 bytes of longs.
                AddMemoryStream(stream, BitConverter.GetBytes(itemDeliverySequences.Length));
                // Each sequence is written as an 8-byte long, in array order.
                foreach (long seq in itemDeliverySequences)
                {
                    AddMemoryStream(stream, BitConverter.GetBytes(seq));
                }
                return SetLength(stream).ToArray();
            }
        }
        #endregion

        //미인증 유저가 PVP/RAID/LEND 악용을 시도할시
        #region Check_BM_info
        public class SMESSAGE_REQUEST_CHECK_BM_INFO : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// The attendance table ID, sent as a 4-byte int after the header.
            /// </summary>
            public int nAttendTableID;
            public SMESSAGE_REQUEST_CHECK_BM_INFO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CHECK_BM_INFO) { }
            public SMESSAGE_REQUEST_CHECK_BM_INFO(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // A single int follows the header, mirroring ToByte.
                nAttendTableID = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(nAttendTableID));

                return SetLength(stream).ToArray();
            }
        }

        public class SMESSAGE_RESULT_CHECK_BM_INFO : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// The BM info result carries only the result header, whether it is built for sending
            /// or parsed from bytes.
            /// </summary>
            public SMESSAGE_RESULT_CHECK_BM_INFO() : base(Definition.Protocol.CGNETMESSAGE_RESULT_CHECK_BM_INFO) { }
            public SMESSAGE_RESULT_CHECK_BM_INFO(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                return SetLength(stream).ToArray();
            }
        }

        #endregion

        #region 캐시로 가디언 구매
        public class SMESSAGE_REQUEST_BUY_GUARDIAN : SMESSAGE_REQUEST
        {
            /// <summary>
            /// The ID of the guardian to buy. It is written before the cost.
            /// </summary>
            public int buyGuardianID;
            /// <summary>
            /// Created at declaration so that ByteToClass can fill it in place. Its bytes come from
            /// its own ToByte.
            /// </summary>
            public COST cost = new COST();

            public SMESSAGE_REQUEST_BUY_GUARDIAN() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_GUARDIAN) { }
            public SMESSAGE_REQUEST_BUY_GUARDIAN(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                buyGuardianID = TG.ByteToint(data, ref bytePosition);
                // The cost is parsed right after the guardian ID and moves the shared position by
                // its own size.
                cost.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(buyGuardianID));
                AddMemoryStream(stream, cost.ToByte());

                return SetLength(stream).ToArray();
            }
        }


        public class SMESSAGE_RESULT_BUY_GUARDIAN : SMESSAGE_RESULT
        {
            public int buyGuardianID;
            /// <summary>
            /// The UID of the guardian that was bought. On the wire it comes after the cost, not in
            /// declaration order.
            /// </summary>
            public long i64GuardianUID;
            public int guardianLev;
            public COST cost = new COST();

            public SMESSAGE_RESULT_BUY_GUARDIAN(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_GUARDIAN)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // Wire order is guardian ID, cost, UID, then level. ToByte uses the same sequence.
                buyGuardianID = TG.ByteToint(data, ref bytePosition);
                cost.ByteToClass(data, ref bytePosition);
                i64GuardianUID = TG.ByteTo__int64(data, ref bytePosition);
                guardianLev = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(buyGuardianID));
                AddMemoryStream(stream, cost.ToByte());
                // Writes the UID as 8 bytes after the cost's bytes. The level follows as a 4-byte
                // int.
                AddMemoryStream(stream, BitConverter.GetBytes(i64GuardianUID));
                AddMemoryStream(stream, BitConverter.GetBytes(guardianLev));
                return SetLength(stream).ToArray();
            }

        }

        #endregion

        #region 페북UID 전달
        public class SMESSAGE_REQUEST_REGISTER_FACEBOOK : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// An unsigned 64-bit ID, written as 8 bytes after the header.
            /// </summary>
            public UInt64 uidFacebook;
            public SMESSAGE_REQUEST_REGISTER_FACEBOOK() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_REGISTER_FACEBOOK) { }
            public SMESSAGE_REQUEST_REGISTER_FACEBOOK(byte[] data)
            {
                int position = 0;
                ByteToClass(data, ref position);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // Read with the QWORD reader so that the value stays unsigned, matching the UInt64
                // written by BitConverter in ToByte.
                uidFacebook = TG.ByteToQWORD(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
                AddMemoryStream(stream, BitConverter.GetBytes(uidFacebook));
                return SetLength(stream).ToArray();
            }
        }
        #endregion
    }
}
