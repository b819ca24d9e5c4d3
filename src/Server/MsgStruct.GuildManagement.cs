/*
 * Defines guild-management, CDN-update, language and rune-sale messages as classes nested in
 * MsgStruct, which turn their fields into bytes and rebuild them from bytes. To send, use the
 * parameterless constructor, which gives the base a protocol id, then set the public fields and
 * call ToByte. To receive, pass a buffer to the byte[] constructor. It starts a cursor at 0 and
 * calls ByteToClass, which reads the base part first and then this class's fields. Where a class
 * has both ByteToClass and ToByte, they walk the same fields in the same order, so any field
 * added, removed or moved must change both.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Server
{
    public partial class MsgStruct
    {
        public partial class SMESSAGE_RESULT_SELL_RUNE : SMESSAGE_RESULT_GAME
        {
            #region TOBYTE
            /// <summary>
            /// Serializes the rune-sale result: base result bytes first, then nSellPrice, and the
            /// stream passes through SetLength before ToArray copies it out. BitConverter.GetBytes
            /// takes its byte count from nSellPrice's declared type and writes in the machine's
            /// byte order, so a reader must expect the same width and order.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nSellPrice));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }


        /// <summary>
        /// Notification carrying two version numbers. It has only the byte[] constructor, so an
        /// object is created by parsing a buffer, though ToByte can encode it again.
        /// </summary>
        public class SMESSAGE_NOTI_CDN_UPATE_CLIENT : SMESSAGE_HEAD
        {
            #region 변수
            /// <summary>
            /// Both ints travel as 4 bytes each, nUpdateClientVersion before nCdnVersion.
            /// </summary>
            public int nUpdateClientVersion;
            public int nCdnVersion;
            #endregion
            #region 생성자

            /// <summary>
            /// Gives the base the notification's protocol id before parsing; data must begin with
            /// whatever base.ByteToClass reads, because parsing starts at offset 0.
            /// </summary>
            public SMESSAGE_NOTI_CDN_UPATE_CLIENT(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_NOTI_CDN_UPATE_CLIENT)
            {
                // bytePosition is one local cursor passed by ref to every reader, so each read
                // continues exactly where the previous one stopped.
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Declared with new rather than override, so the constructor's call binds to this
            /// version, while a call through a base-typed reference runs the base version and skips
            /// these two fields. Returns the cursor after the last field; the constructor ignores
            /// the return value.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nUpdateClientVersion = TG.ByteToint(data, ref bytePosition);
                nCdnVersion = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE
            /// <summary>
            /// Mirrors ByteToClass: base bytes, nUpdateClientVersion, then nCdnVersion. For
            /// versions 7 and 12 the tail after the base bytes is 07 00 00 00 0C 00 00 00 on a
            /// little-endian machine.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nUpdateClientVersion));
                AddMemoryStream(Memory, BitConverter.GetBytes(nCdnVersion));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

#pragma warning restore 1591




        /// <summary>
        /// CDN 업데이트 완료 메시지
        /// </summary>
        #region SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE : SMESSAGE_HEAD
        {
            #region 변수
            /// <summary>
            /// The only payload field, one int after the base part; this class derives from
            /// SMESSAGE_HEAD directly.
            /// </summary>
            public int nCdnVersion;
            #endregion
            #region 생성자
            /// <summary>
            /// Sending side: supplies the protocol id; set nCdnVersion before calling ToByte.
            /// </summary>
            public SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CDN_UPDATE_COMPLETE)
            {
            }
            /// <summary>
            /// Receiving side: no base initializer is given, so C# runs the base's parameterless
            /// constructor, and nCdnVersion comes only from parsing data.
            /// </summary>
            public SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the base part, then one int; the cursor ends just past nCdnVersion.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nCdnVersion = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE
            /// <summary>
            /// Appends nCdnVersion as 4 bytes after the base bytes, in the position ByteToClass
            /// reads it from.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nCdnVersion));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591








        /// <summary>
        /// Language를 변경
        /// </summary>
        #region SMESSAGE_REQUEST_SET_LANGUAGE
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_SET_LANGUAGE : SMESSAGE_REQUEST
        {
            #region 변수
            /// <summary>
            /// Language value as a raw int; nothing here checks its range on read or write.
            /// </summary>
            public int iLanguage;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_SET_LANGUAGE() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_SET_LANGUAGE)
            {
                
            }
            /// <summary>
            /// Parses from offset 0; as with the other byte[] constructors lacking a base
            /// initializer, the base's parameterless constructor runs first.
            /// </summary>
            public SMESSAGE_REQUEST_SET_LANGUAGE(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// The base here is SMESSAGE_REQUEST, not SMESSAGE_REQUEST_GAME, so the leading part
            /// comes from that class's ByteToClass; iLanguage follows it.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                iLanguage = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE
            /// <summary>
            /// Base bytes then iLanguage; for language 2 the tail is 02 00 00 00 on a little-endian
            /// machine.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(iLanguage));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591







        /// <summary>
        /// 길드 만드는 메시지
        /// </summary>
        #region SMESSAGE_REQUEST_CREATE_GUILD
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_CREATE_GUILD : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Guild name, handled with a fixed width argument of 33 both when written and when
            /// read.
            /// </summary>
            public String strGuildName;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_CREATE_GUILD()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CREATE_GUILD)
            {
            }
            public SMESSAGE_REQUEST_CREATE_GUILD(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the name with width 33; it must equal the width ToByte uses, or any field
            /// after it would be read from the wrong offset.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                strGuildName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// The same width argument 33 is passed whatever the length of strGuildName, keeping
            /// the name field's span independent of the text.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, TG.ToByteFixedSizeUnicodeCharArray(strGuildName, 33));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Creation result: the new guild's id followed by its name.
        /// </summary>
        public class SMESSAGE_RESULT_CREATE_GUILD : SMESSAGE_RESULT_GAME
        {
            #region 변수
            /// <summary>
            /// Written as 8 bytes by BitConverter.GetBytes(Int64) and read back with
            /// TG.ByteToENTITY_ID; both sides must agree on that width.
            /// </summary>
            public Int64 eidGuild;
            public String strGuildName;
            #endregion
            #region 생성자
            /// <summary>
            /// Parses a creation result from offset 0 after giving the base this result's protocol
            /// id.
            /// </summary>
            public SMESSAGE_RESULT_CREATE_GUILD(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_CREATE_GUILD)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Id before name; swapping one method's order without the other would misread both
            /// fields.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
                strGuildName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Tail after the base bytes is 8 bytes of eidGuild, then the name at width 33,
            /// matching ByteToClass.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(eidGuild));
                AddMemoryStream(Memory, TG.ToByteFixedSizeUnicodeCharArray(strGuildName, 33));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591







        /// <summary>
        /// 강퇴/나가기 (둘다 강퇴기능으로 처리함, 나가기시에는 eidUserUID 에 자기 아이디 넣어서 보냄)
        /// </summary>
        #region SMESSAGE_REQUEST_UNJOIN_GUILD
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_UNJOIN_GUILD : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Member id, written as 8 bytes.
            /// </summary>
            public Int64 eidUserUID;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_UNJOIN_GUILD()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_UNJOIN_GUILD)
            {
            }
            public SMESSAGE_REQUEST_UNJOIN_GUILD(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the base part, then the id with the entity-id reader.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidUserUID = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                // The only payload is this 8-byte id.
                AddMemoryStream(Memory, BitConverter.GetBytes(eidUserUID));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Unjoin result; nType selects one of the UnjoinGuildType cases.
        /// </summary>
        public class SMESSAGE_RESULT_UNJOIN_GUILD : SMESSAGE_RESULT_GAME
        {
            #region Enum
            /// <summary>
            /// Backed by int so its values match the 4-byte nType; compare with a cast, e.g.
            /// (UnjoinGuildType)nType == UnjoinGuildType.UnjoinSelf when nType is 1.
            /// </summary>
            public enum UnjoinGuildType : int
            {
                UnjoinOtherUser = 0,       // 다른 유저를 가입해지             
                UnjoinSelf = 1,        // 본인이 가입해지
                UnjoinDissolution = 2      // 길드가 해체됨
            };
            #endregion Enum
            #region 변수
            /// <summary>
            /// Not validated on read: a received 5 stays 5 and matches none of the three members.
            /// </summary>
            public int nType;
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_UNJOIN_GUILD(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_UNJOIN_GUILD)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the base part, then nType as an int.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nType = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Base bytes then the 4-byte nType.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nType));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591












        /// <summary>
        /// 길드찾기 메시지
        /// </summary>
        #region SMESSAGE_REQUEST_FIND_GUILD
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_FIND_GUILD : SMESSAGE_REQUEST_GAME
        {
            #region Enum
            /// <summary>
            /// Selects between listing guilds (0) and finding a specific guild by name (1); sent as
            /// the int nFindType.
            /// </summary>
            public enum FindTypeEnum : int
            { 
                GuildList = 0,       // 길드리스트요청 
                FindGuild = 1,        // 특정길드찾기
            };
            #endregion Enum
            #region 변수
            /// <summary>
            /// Raw FindTypeEnum value; not checked against the enum on read.
            /// </summary>
            public int nFindType;
            /// <summary>
            /// Page number as an int; ToByte writes it for both find types, and no range is checked
            /// here.
            /// </summary>
            public int nPageNum;
            /// <summary>
            /// Serialized at width 33 whatever nFindType is, so a GuildList request still carries
            /// this field.
            /// </summary>
            public String strGuildName;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_FIND_GUILD()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_FIND_GUILD)
            {
            }
            public SMESSAGE_REQUEST_FIND_GUILD(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Field order: nFindType, nPageNum, then the name at width 33.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nFindType = TG.ByteToint(data, ref bytePosition);
                nPageNum = TG.ByteToint(data, ref bytePosition);
                strGuildName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// After the base bytes: 4 bytes nFindType, 4 bytes nPageNum, then the name; for
            /// FindGuild on page 0 the first eight bytes are 01 00 00 00 00 00 00 00 on a
            /// little-endian machine.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nFindType));
                AddMemoryStream(Memory, BitConverter.GetBytes(nPageNum));
                AddMemoryStream(Memory, TG.ToByteFixedSizeUnicodeCharArray(strGuildName, 33));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Search result holding a total count plus the entries of this reply as FINDED_GUILD_INFO
        /// objects.
        /// </summary>
        public class SMESSAGE_RESULT_FIND_GUILD : SMESSAGE_RESULT_GAME
        {

            #region 변수
            /// <summary>
            /// Sent on its own, separate from the entry count; nothing here ties it to
            /// listFindedGuildInfo.Count.
            /// </summary>
            public int nTotalGuildCount;
            /// <summary>
            /// Initialised at declaration so ByteToClass can Add to it at once; parsing appends, so
            /// a second ByteToClass on the same object would add entries after the first set.
            /// </summary>
            public List<FINDED_GUILD_INFO> listFindedGuildInfo = new List<FINDED_GUILD_INFO>();
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_FIND_GUILD(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_FIND_GUILD)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the total, then an entry count, then that many entries. An entry count of 0 or
            /// any negative value leaves the list empty, because the loop never runs.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nTotalGuildCount = TG.ByteToint(data, ref bytePosition);
                int iSize = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < iSize; ++i)
                {
                    // Each FINDED_GUILD_INFO constructor advances the shared cursor past its own
                    // bytes, so the next entry starts where this one ended; one entry consuming
                    // the wrong number of bytes shifts every later one.
                    listFindedGuildInfo.Add(new FINDED_GUILD_INFO(data, ref bytePosition));
                }
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Writes the total, the list's Count, and each entry's own bytes in list order.
            /// Example: a total of 57 with 3 entries gives 57, 3, then three entry blocks, which
            /// ByteToClass reads back as a list of 3.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nTotalGuildCount));
                // Taking the count from the list keeps the written count equal to the number of
                // entry blocks that follow.
                int iSize = listFindedGuildInfo.Count;
                AddMemoryStream(Memory, BitConverter.GetBytes(iSize));
                for (int i = 0; i < iSize; ++i)
                {
                    // Each entry serializes itself; its layout must match what the
                    // FINDED_GUILD_INFO(byte[], ref int) constructor reads.
                    AddMemoryStream(Memory, listFindedGuildInfo[i].ToByte());
                }
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591





        /// <summary>
        /// 길드가입신청
        /// </summary>
        #region SMESSAGE_REQUEST_REQUEST_JOIN_GUILD
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_REQUEST_JOIN_GUILD : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Target guild's id, written as 8 bytes.
            /// </summary>
            public Int64 eidGuild;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_REQUEST_JOIN_GUILD()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_REQUEST_JOIN_GUILD)
            {
            }
            public SMESSAGE_REQUEST_REQUEST_JOIN_GUILD(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the base part, then the guild id.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Base bytes then the 8-byte guild id.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(eidGuild));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Join-application result carrying a guild id.
        /// </summary>
        public class SMESSAGE_RESULT_REQUEST_JOIN_GUILD : SMESSAGE_RESULT_GAME
        {
            #region 변수
            public Int64 eidGuild;
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_REQUEST_JOIN_GUILD(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_REQUEST_JOIN_GUILD)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the base part, then eidGuild.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Base bytes then the 8-byte eidGuild.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(eidGuild));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591








        /// <summary>
        /// 가입허가
        /// </summary>
        #region SMESSAGE_REQUEST_ALLOW_JOIN_GUILD
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_ALLOW_JOIN_GUILD : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Id of the user being accepted, written as 8 bytes.
            /// </summary>
            public Int64 eidUserUID;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_ALLOW_JOIN_GUILD()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ALLOW_JOIN_GUILD)
            {
            }
            public SMESSAGE_REQUEST_ALLOW_JOIN_GUILD(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the base part, then eidUserUID.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidUserUID = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Base bytes then the 8-byte eidUserUID.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(eidUserUID));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Has no fields of its own; all it carries comes from SMESSAGE_RESULT_GAME.
        /// </summary>
        public class SMESSAGE_RESULT_ALLOW_JOIN_GUILD : SMESSAGE_RESULT_GAME
        {
            #region 생성자
            public SMESSAGE_RESULT_ALLOW_JOIN_GUILD(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_ALLOW_JOIN_GUILD)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads only the base part, so bytePosition ends where the base result's fields end.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Emits only the base bytes, still passed through SetLength like the other messages.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591






        /// <summary>
        /// 가입거절
        /// </summary>
        #region SMESSAGE_REQUEST_REFUSE_JOIN_GUILD
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_REFUSE_JOIN_GUILD : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Refusal type as a raw int, placed on the wire before the user id.
            /// </summary>
            public int nType;
            public Int64 eidUserUID;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_REFUSE_JOIN_GUILD()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_REFUSE_JOIN_GUILD)
            {
            }
            public SMESSAGE_REQUEST_REFUSE_JOIN_GUILD(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads nType first and eidUserUID second; SMESSAGE_REQUEST_GUILD_CLASS_CHANGE puts
            /// its id before its int, so the two layouts are not interchangeable.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nType = TG.ByteToint(data, ref bytePosition);
                eidUserUID = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Base bytes, 4-byte nType, 8-byte eidUserUID: 12 bytes after the base part.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nType));
                AddMemoryStream(Memory, BitConverter.GetBytes(eidUserUID));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Same two fields, in the same order, as the refusal request.
        /// </summary>
        public class SMESSAGE_RESULT_REFUSE_JOIN_GUILD : SMESSAGE_RESULT_GAME
        {
            #region 변수
            public int nType;
            public Int64 eidUserUID;
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_REFUSE_JOIN_GUILD(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_REFUSE_JOIN_GUILD)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads nType then eidUserUID, matching ToByte.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nType = TG.ByteToint(data, ref bytePosition);
                eidUserUID = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Base bytes, then 4-byte nType and 8-byte eidUserUID.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nType));
                AddMemoryStream(Memory, BitConverter.GetBytes(eidUserUID));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591
        /// <summary>
        /// 길드직책변경
        /// </summary>
        #region SMESSAGE_REQUEST_GUILD_CLASS_CHANGE
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_GUILD_CLASS_CHANGE : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Member id, on the wire before nClass.
            /// </summary>
            public Int64 eidUserUID;
            public int nClass;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_GUILD_CLASS_CHANGE()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_CLASS_CHANGE)
            {
            }
            public SMESSAGE_REQUEST_GUILD_CLASS_CHANGE(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the id with the entity-id reader, then nClass.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidUserUID = TG.ByteToENTITY_ID(data, ref bytePosition);
                nClass = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Tail after base bytes: 8 bytes of id, then 4 bytes of nClass.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(eidUserUID));
                AddMemoryStream(Memory, BitConverter.GetBytes(nClass));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Result carrying only the class value, without a member id.
        /// </summary>
        public class SMESSAGE_RESULT_GUILD_CLASS_CHANGE : SMESSAGE_RESULT_GAME
        {
            #region 변수
            /// <summary>
            /// Raw int class value, not range-checked here.
            /// </summary>
            public int nClass;
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_GUILD_CLASS_CHANGE(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_CLASS_CHANGE)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nClass = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nClass));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591





        /// <summary>
        /// 길드정보
        /// </summary>
        #region SMESSAGE_REQUEST_GUILD_INFO
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_GUILD_INFO : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Guild id for the info request, written as 8 bytes.
            /// </summary>
            public Int64 eidGuild;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_GUILD_INFO()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_INFO)
            {
            }
            public SMESSAGE_REQUEST_GUILD_INFO(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(eidGuild));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Guild details: three strings at fixed widths followed by five 4-byte values, the last
        /// being a flag stored as an int.
        /// </summary>
        public class SMESSAGE_RESULT_GUILD_INFO : SMESSAGE_RESULT_GAME
        {
            #region 변수
            public String strName;
            public String strMaster;
            /// <summary>
            /// Uses width 513, unlike the 33 used for the two name fields.
            /// </summary>
            public String strNotice;
            public int nGuildLevel;
            public int nGuildPoint;
            public int nNowMemberCount;
            public int nAttendanceCnt;
            /// <summary>
            /// Sent as an int: 1 for true, 0 for false.
            /// </summary>
            public bool IsGuildWarAttend;
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_GUILD_INFO(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_INFO)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Strings first at widths 33, 33 and 513, then the ints in declared order; the width
            /// arguments must match those in ToByte.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                strName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                strMaster = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                strNotice = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 513);
                nGuildLevel = TG.ByteToint(data, ref bytePosition);
                nGuildPoint = TG.ByteToint(data, ref bytePosition);
                nNowMemberCount = TG.ByteToint(data, ref bytePosition);
                nAttendanceCnt = TG.ByteToint(data, ref bytePosition);
                // Any nonzero int reads as true, so a received 2 becomes true and ToByte would
                // then send 1.
                IsGuildWarAttend = TG.ByteToint(data, ref bytePosition) == 0 ? false : true; ;
                return bytePosition;
            }

            #endregion
            #region TOBYTE
            /// <summary>
            /// Same order as ByteToClass; after the three strings come 20 bytes: level, point,
            /// member count, attendance count and the flag.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, TG.ToByteFixedSizeUnicodeCharArray(strName, 33));
                AddMemoryStream(Memory, TG.ToByteFixedSizeUnicodeCharArray(strMaster, 33));
                AddMemoryStream(Memory, TG.ToByteFixedSizeUnicodeCharArray(strNotice, 513));
                AddMemoryStream(Memory, BitConverter.GetBytes(nGuildLevel));
                AddMemoryStream(Memory, BitConverter.GetBytes(nGuildPoint));
                AddMemoryStream(Memory, BitConverter.GetBytes(nNowMemberCount));
                AddMemoryStream(Memory, BitConverter.GetBytes(nAttendanceCnt));
                // The bool is widened to an int so the flag fills the 4 bytes ByteToClass reads.
                AddMemoryStream(Memory, BitConverter.GetBytes(IsGuildWarAttend ? 1 : 0));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591






        /// <summary>
        /// 연맹스킬정보
        /// </summary>
        #region SMESSAGE_REQUEST_GUILD_SKILL_INFO
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_GUILD_SKILL_INFO : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Guild id for the skill request, written as 8 bytes.
            /// </summary>
            public Int64 eidGuild;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_GUILD_SKILL_INFO()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_SKILL_INFO)
            {
            }
            public SMESSAGE_REQUEST_GUILD_SKILL_INFO(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(eidGuild));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Skill state: guild level, four SYSTEMTIME values and four int flags.
        /// </summary>
        public class SMESSAGE_RESULT_GUILD_SKILL_INFO : SMESSAGE_RESULT_GAME
        {
            #region 변수
            public int nGuildLevel;
            /// <summary>
            /// Created at declaration so ByteToClass can fill each one in place through its own
            /// ByteToClass rather than assigning a new object.
            /// </summary>
            public SYSTEMTIME time_G_HP = new SYSTEMTIME();
            public SYSTEMTIME time_G_Atk = new SYSTEMTIME();
            public SYSTEMTIME time_H_HP = new SYSTEMTIME();
            public SYSTEMTIME time_H_Atk = new SYSTEMTIME();
            /// <summary>
            /// These four flags stay 0 until parsed or set.
            /// </summary>
            public int H_AtkIsAuto = 0;
            public int H_HPIsAuto = 0;
            public int G_AtkIsAuto = 0;
            public int G_HPIsAuto = 0;
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_GUILD_SKILL_INFO(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_INFO)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Times are read as G_HP, G_Atk, H_HP, H_Atk, but the flags as H_Atk, H_HP, G_Atk,
            /// G_HP; the two groups use different orders, and ToByte follows both exactly.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nGuildLevel = TG.ByteToint(data, ref bytePosition);
                // SYSTEMTIME.ByteToClass advances the same cursor, so each time value begins right
                // after the previous one.
                time_G_HP.ByteToClass(data, ref bytePosition);
                time_G_Atk.ByteToClass(data, ref bytePosition);
                time_H_HP.ByteToClass(data, ref bytePosition);
                time_H_Atk.ByteToClass(data, ref bytePosition);
                H_AtkIsAuto = TG.ByteToint(data, ref bytePosition);
                H_HPIsAuto = TG.ByteToint(data, ref bytePosition);
                G_AtkIsAuto = TG.ByteToint(data, ref bytePosition);
                G_HPIsAuto = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE
            /// <summary>
            /// Writes the level, the four times through their own ToByte, then the four flags,
            /// matching ByteToClass field for field.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nGuildLevel));
                AddMemoryStream(Memory, time_G_HP.ToByte());
                AddMemoryStream(Memory, time_G_Atk.ToByte());
                AddMemoryStream(Memory, time_H_HP.ToByte());
                AddMemoryStream(Memory, time_H_Atk.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(H_AtkIsAuto));
                AddMemoryStream(Memory, BitConverter.GetBytes(H_HPIsAuto));
                AddMemoryStream(Memory, BitConverter.GetBytes(G_AtkIsAuto));
                AddMemoryStream(Memory, BitConverter.GetBytes(G_HPIsAuto));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591









        /// <summary>
        /// 길드원 리스트
        /// </summary>
        #region SMESSAGE_REQUEST_GUILD_MEMBER_LIST
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_GUILD_MEMBER_LIST : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Guild id for the member-list request, written as 8 bytes.
            /// </summary>
            public Int64 eidGuild;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_GUILD_MEMBER_LIST()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_MEMBER_LIST)
            {
            }
            public SMESSAGE_REQUEST_GUILD_MEMBER_LIST(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(eidGuild));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Member-list result, built by parsing a buffer.
        /// </summary>
        public class SMESSAGE_RESULT_GUILD_MEMBER_LIST : SMESSAGE_RESULT_GAME
        {
            #region 변수
            /// <summary>
            /// Initialised at declaration so parsing can append; entries keep the order they have
            /// in data.
            /// </summary>
            public List<GUILD_MEMBER_INFO> listGuildMemberInfo = new List<GUILD_MEMBER_INFO>();
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_GUILD_MEMBER_LIST(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_MEMBER_LIST)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads an int count, then that many GUILD_MEMBER_INFO entries, each advancing the
            /// shared cursor; a count of 0 or less gives an empty list. Unlike the search result,
            /// no separate total comes before the count.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                int iSize = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < iSize; ++i)
                {
                    listGuildMemberInfo.Add(new GUILD_MEMBER_INFO(data, ref bytePosition));
                }
                return bytePosition;
            }

            #endregion
        }
        #endregion

#pragma warning restore 1591





        /// <summary>
        /// 길드LevelUp 메시지
        /// </summary>
        #region SMESSAGE_REQUEST_GUILD_LEVELUP
#pragma warning disable 1591

        public class SMESSAGE_REQUEST_GUILD_LEVELUP : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Level value as a raw int.
            /// </summary>
            public int nLevel;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_GUILD_LEVELUP()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_LEVELUP)
            {
            }
            public SMESSAGE_REQUEST_GUILD_LEVELUP(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the base part, then nLevel.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nLevel = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Base bytes then the 4-byte nLevel.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nLevel));
                return SetLength(Memory).ToArray();
            }
        }
        #endregion

        /// <summary>
        /// Level-up result carrying nLevel and nNowGuildPoint.
        /// </summary>
        public class SMESSAGE_RESULT_GUILD_LEVELUP : SMESSAGE_RESULT_GAME
        {
            #region 변수
            public int nLevel;
            public int nNowGuildPoint;
            #endregion
            #region 생성자
            public SMESSAGE_RESULT_GUILD_LEVELUP(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_LEVELUP)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads nLevel then nNowGuildPoint, matching ToByte.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nLevel = TG.ByteToint(data, ref bytePosition);
                nNowGuildPoint = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            #endregion
            #region TOBYTE

            /// <summary>
            /// Tail after base bytes: 4-byte level, then 4-byte points.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream Memory = new MemoryStream();
                AddMemoryStream(Memory, base.ToByte());
                AddMemoryStream(Memory, BitConverter.GetBytes(nLevel));
                AddMemoryStream(Memory, BitConverter.GetBytes(nNowGuildPoint));
                return SetLength(Memory).ToArray();
            }
            #endregion
        }
        #endregion

#pragma warning restore 1591





        /// <summary>
        /// 길드포인트 기부 메시지
        /// </summary>
        #region SMESSAGE_REQUEST_GUILD_POINT_DONATION
#pragma warning disable 1591

        public partial class SMESSAGE_REQUEST_GUILD_POINT_DONATION : SMESSAGE_REQUEST_GAME
        {
            #region 변수
            /// <summary>
            /// Gold amount as an int; nothing here checks its sign or range.
            /// </summary>
            public int nGold;
            #endregion
            #region 생성자
            public SMESSAGE_REQUEST_GUILD_POINT_DONATION()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUILD_POINT_DONATION)
            {
            }
            public SMESSAGE_REQUEST_GUILD_POINT_DONATION(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            #endregion
            #region function

            /// <summary>
            /// Reads the base part, then nGold.
            /// </summary>
            protected new int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nGold = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }


            #endregion
        }
        #endregion
    }
}
