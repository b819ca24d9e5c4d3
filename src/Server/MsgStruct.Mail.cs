/*
 * Defines the mail-related messages, which cover reading, deleting and sending mail and receiving
 * items from it. It also holds the mail list request and reply and the monster arena log request
 * and reply. Every byte[] constructor parses from offset zero through its class's own ByteToClass.
 * That method first lets the base class read its header, then reads its own fields in wire order,
 * moving one shared bytePosition forward. ToByte writes the base bytes and then the same fields in
 * the same order, so both directions must change together. Parsing the mail list also records each
 * group item's class id and icon string through GHGlobal, state held outside the message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static Definition;

namespace Server
{
    public partial class MsgStruct
    {
        public partial class SMESSAGE_REQUEST_READ_MAIL : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Parses a read-mail request from offset zero.
            /// </summary>
            public SMESSAGE_REQUEST_READ_MAIL(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Only the mail entity id follows the game header; ToByte writes it as an
                // eight-byte long.
                eidMail = TG.ByteToENTITY_ID(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(eidMail));
                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_READ_MAIL : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// This reply has no body beyond the game result header, so parsing only moves past the
            /// base fields.
            /// </summary>
            public SMESSAGE_RESULT_READ_MAIL(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_READ_MAIL)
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
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_DELETE_MAIL : SMESSAGE_REQUEST_DELETE_MAIL_HEAD
        {
            public List<long> deleteMailEids = new List<long>();

            public SMESSAGE_REQUEST_DELETE_MAIL() : base(Protocol.CGNETMESSAGE_REQUEST_DELETE_MAIL) { }

            /// <summary>
            /// Parses a delete request from offset zero. The head class adds no fields, so the body
            /// starts right after the game request header.
            /// </summary>
            public SMESSAGE_REQUEST_DELETE_MAIL(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                int cnt = deleteMailEids.Count;

                // The id count comes from the data, and each id then takes one ENTITY_ID read. A
                // count of 2 yields two ids, which ToByte writes as eight-byte longs.
                cnt = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < cnt; ++i)
                    deleteMailEids.Add(TG.ByteToENTITY_ID(data, ref bytePosition));

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());

                int cnt = deleteMailEids.Count;
                AddMemoryStream(ms, BitConverter.GetBytes(cnt));
                for (int i = 0; i < cnt; ++i)
                    AddMemoryStream(ms, BitConverter.GetBytes(deleteMailEids[i]));

                return SetLength(ms).ToArray();
            }
        }

        /// <summary>
        /// Head class for the delete request. Both of its constructors that take no byte data pass
        /// the delete-mail protocol to the base.
        /// </summary>
        public class SMESSAGE_REQUEST_DELETE_MAIL_HEAD : SMESSAGE_REQUEST_GAME
        {

            public SMESSAGE_REQUEST_DELETE_MAIL_HEAD(Protocol cmd) : base(Protocol.CGNETMESSAGE_REQUEST_DELETE_MAIL) { }

            public SMESSAGE_REQUEST_DELETE_MAIL_HEAD() : base(Protocol.CGNETMESSAGE_REQUEST_DELETE_MAIL) { }

            public SMESSAGE_REQUEST_DELETE_MAIL_HEAD(byte[] data)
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
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }

        /// <summary>
        /// Derives straight from SMESSAGE_HEAD and carries its own int result code rather than a
        /// game result header.
        /// </summary>
        public class SMESSAGE_RESULT_DELETE_MAIL : SMESSAGE_HEAD
        {
            public int nResult = 0;

            public SMESSAGE_RESULT_DELETE_MAIL(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_DELETE_MAIL)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The result code is a four-byte int right after the header, and ToByte writes it
                // in the same place.
                nResult = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());

                AddMemoryStream(ms, BitConverter.GetBytes(nResult));
                return SetLength(ms).ToArray();
            }
        }

        /// <summary>
        /// The send-mail request holds the mail text and a list of recipient entity ids.
        /// </summary>
        public class SMESSAGE_REQUEST_SEND_MAIL : SMESSAGE_REQUEST_GAME
        {
            public string strContentsText;
            public List<long> ReceiveIDs = new List<long>();
            public SMESSAGE_REQUEST_SEND_MAIL() : base(Protocol.CGNETMESSAGE_REQUEST_SEND_MAIL) { }

            public SMESSAGE_REQUEST_SEND_MAIL(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The mail text is a fixed field of 513 characters, so its width does not depend
                // on the text length. ToByte uses the same size.
                strContentsText = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 513);
                // Clearing first keeps a repeated parse from appending to ids left by an earlier
                // read.
                ReceiveIDs.Clear();
                int cnt = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < cnt; ++i)
                {
                    // At most five recipient ids are read. With a count of 7, the loop stops at
                    // index 5 after five ids, and bytePosition ends after the fifth.
                    if (i == 5)
                        break;
                    ReceiveIDs.Add(TG.ByteToENTITY_ID(data, ref bytePosition));
                }
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(strContentsText, 513));
                AddMemoryStream(ms, BitConverter.GetBytes(ReceiveIDs.Count));
                for (int i = 0; i < ReceiveIDs.Count; ++i)
                {
                    // The write loop stops at index 5, the same cap the reader uses.
                    if (i == 5)
                        break;
                    AddMemoryStream(ms, BitConverter.GetBytes(ReceiveIDs[i]));
                }
                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_RECEIVE_ITEM_MAIL : SMESSAGE_REQUEST_GAME
        {
            public long eidMail = 0;
            public int nCharacterType = 0;
            public SMESSAGE_REQUEST_RECEIVE_ITEM_MAIL() : base(Protocol.CGNETMESSAGE_REQUEST_RECV_ITEM_IN_MAIL) { }

            public SMESSAGE_REQUEST_RECEIVE_ITEM_MAIL(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Mail id, then character type: eight and four bytes, as ToByte writes them.
                eidMail = TG.ByteToENTITY_ID(data, ref bytePosition);
                nCharacterType = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(eidMail));
                AddMemoryStream(ms, BitConverter.GetBytes(nCharacterType));
                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_RECEIVE_ITEM_MAIL : SMESSAGE_RESULT_GAME
        {
            public long eidMail = 0;
            public int nCharacterType = 0;

            public List<REWARD_OBJECT> infoReward = new List<REWARD_OBJECT>();

            public SYSTEMTIME timeLastRefreshStamina;

            public SMESSAGE_RESULT_RECEIVE_ITEM_MAIL(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_RECV_ITEM_IN_MAIL)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                eidMail = TG.ByteToENTITY_ID(data, ref bytePosition);
                nCharacterType = TG.ByteToint(data, ref bytePosition);

                // The stamina refresh time sits between the character type and the reward count,
                // and its own ByteToClass moves bytePosition past it.
                timeLastRefreshStamina.ByteToClass(data, ref bytePosition);

                // Reward count, then that many REWARD_OBJECT entries. A count of zero leaves
                // infoReward empty.
                int cnt = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < cnt; ++i)
                    infoReward.Add(new REWARD_OBJECT(data, ref bytePosition));

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(eidMail));
                AddMemoryStream(ms, BitConverter.GetBytes(nCharacterType));
                // Written in the same place it is read, before the reward count.
                AddMemoryStream(ms, timeLastRefreshStamina.ToByte());

                int cnt = infoReward.Count;

                AddMemoryStream(ms, BitConverter.GetBytes(cnt));
                for (int i = 0; i < cnt; ++i)
                    AddMemoryStream(ms, infoReward[i].ToByte());

                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_MAIL_INFO : SMESSAGE_MAIL_INFO_HEAD
        {
            /// <summary>
            /// The mail list reply holds the parsed mail entries and the group items named in them.
            /// </summary>
            public List<MAIL_INFO> mail_infos = new List<MAIL_INFO>();
            public List<_groupItemInfo> group_item = new List<_groupItemInfo>();

            /// <summary>
            /// The implicit call to SMESSAGE_MAIL_INFO_HEAD's constructor with no arguments is what
            /// sets the mail-info protocol on a parsed list.
            /// </summary>
            public SMESSAGE_MAIL_INFO(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Two counted sections follow the header: mail entries first, then group item
                // entries, each preceded by its own int count.
                int cnt = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < cnt; ++i)
                    mail_infos.Add(new MAIL_INFO(data, ref bytePosition));

                cnt = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < cnt; ++i)
                {
                    _groupItemInfo item = new _groupItemInfo(data, ref bytePosition);
                    group_item.Add(item);
                    // Each parsed group item also registers its class id and icon string with
                    // GHGlobal, so parsing this message changes state beyond the object itself.
                    GHGlobal.AddGroupItemName(item.cid, item.strIconIndex);
                }

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());

                int cnt = mail_infos.Count;

                AddMemoryStream(ms, BitConverter.GetBytes(cnt));
                for (int i = 0; i < cnt; ++i)
                    AddMemoryStream(ms, mail_infos[i].ToByte());
                // Writes a group item count of zero after the mail entries, so output from this
                // method carries no group items and group_item is not written.
                AddMemoryStream(ms, BitConverter.GetBytes(0));

                return SetLength(ms).ToArray();
            }

            /// <summary>
            /// Holds one group item's class id and icon string, and only supports parsing.
            /// </summary>
            public class _groupItemInfo
            {
                public int cid = 0;
                public string strIconIndex;

                public _groupItemInfo(byte[] data, ref int bytePosition)
                {
                    ByteToClass(data, ref bytePosition);
                }

                public virtual int ByteToClass(byte[] data, ref int bytePosition)
                {
                    cid = TG.ByteToCLASS_ID(data, ref bytePosition);
                    // The icon string is variable-sized, so its byte width depends on the data,
                    // and the next field starts wherever this read stops.
                    strIconIndex = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

                    return bytePosition;
                }
            }
        }

        /// <summary>
        /// Supplies the mail-info protocol for the list reply; the fields and their conversion are
        /// in SMESSAGE_MAIL_INFO.
        /// </summary>
        public class SMESSAGE_MAIL_INFO_HEAD : SMESSAGE_USER
        {
            public SMESSAGE_MAIL_INFO_HEAD() : base(Protocol.CGNETMESSAGE_SEND_MAILINFO) { }
        }

        /// <summary>
        /// Requests the mail list and has no body beyond the request header.
        /// </summary>
        public class SMESSAGE_REQUEST_MAIL_INFO : SMESSAGE_REQUEST
        {
            public SMESSAGE_REQUEST_MAIL_INFO() : base(Protocol.CGNETMESSAGE_REQUEST_MAIL_LIST) { }

            public SMESSAGE_REQUEST_MAIL_INFO(byte[] data)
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
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_MONSTER_ARENA_LOG : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Requests the monster arena log and has no body beyond the game request header.
            /// </summary>
            public SMESSAGE_REQUEST_MONSTER_ARENA_LOG() : base(Protocol.CGNETMESSAGE_REQUEST_MONSTER_ARENA_LOG) { }

            public SMESSAGE_REQUEST_MONSTER_ARENA_LOG(byte[] data)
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
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }
        public class SMESSAGE_RESULT_MONSTER_ARENA_LOG : SMESSAGE_RESULT_GAME
        {

            public List<BATTLE_LOG_INFO> battleLogListItemDatas = new List<BATTLE_LOG_INFO>();

            public SMESSAGE_RESULT_MONSTER_ARENA_LOG(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_MONSTER_ARENA_LOG)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Reads an int count, then that many BATTLE_LOG_INFO records, each moving
                // bytePosition past its own bytes.
                int cnt = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < cnt; ++i)
                    battleLogListItemDatas.Add(new BATTLE_LOG_INFO(data, ref bytePosition));

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();

                AddMemoryStream(ms, base.ToByte());
                // The list goes through the generic TG helper, whose output has to match the
                // layout ByteToClass reads: an int count followed by the records.
                TG.AddMemoryStream<BATTLE_LOG_INFO>(ms, battleLogListItemDatas);

                return SetLength(ms).ToArray();
            }


        }
        public partial class SMESSAGE_RESULT_SEND_MAIL : SMESSAGE_RESULT_GAME
        {
            public int nSendMailCnt = 0;

            /// <summary>
            /// Parses the send-mail reply from offset zero through ByteToClass, after the base
            /// constructor has set the result protocol.
            /// </summary>
            public SMESSAGE_RESULT_SEND_MAIL(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_SEND_MAIL)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);

            }
        }
    }
}
