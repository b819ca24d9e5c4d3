/*
 * Defines binary message classes nested in MsgStruct for lucky box and event box opening, crystal
 * use, inventory extension, notices, coupons, recommenders, guardian selling, infinite war,
 * channel entry and friend answers. Most classes pair a byte[] constructor, which starts at offset
 * 0 and calls its own ByteToClass, with a ToByte override. ByteToClass lets the base class consume
 * its fields first and then reads this class's fields. ToByte writes the base bytes and then the
 * same fields in the same order, and returns the stream through SetLength. Head/body pairs share
 * one protocol id through the head's parameterless constructor, and lists travel as an int count
 * followed by their entries.
 */
using System.Collections.Generic;
using System.IO;
using Server;
using UnityEngine;

namespace Server
{
    public partial class MsgStruct
    {
        #region SMESSAGE_REQUEST_USE_CRYSTAL
        public partial class SMESSAGE_REQUEST_USE_CRYSTAL : SMESSAGE_REQUEST
        {
            /// <summary>
            /// No protocol id is passed to the base here, so setting it is left to the base class's
            /// parameterless constructor; the body only starts parsing at offset 0.
            /// </summary>
            public SMESSAGE_REQUEST_USE_CRYSTAL(byte[] data)
            {
                // The final position returned by ByteToClass is discarded, so any bytes in data
                // past the last field read are ignored.
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            /// <summary>
            /// ByteToClass is declared without override, so the constructor's call binds to this
            /// class's own reader, and base.ByteToClass reaches the parent's reader. After the base
            /// fields it reads three ints in the order nConsumeType, nCount, nCount2, so the body
            /// is 3 × 4 = 12 bytes.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // The base must run first because its fields sit at the front of the buffer and it
                // moves bytePosition past them; reading this class's ints first would take them
                // from the header bytes.
                base.ByteToClass(data, ref bytePosition);
                nConsumeType = TG.ByteToint(data, ref bytePosition);
                nCount = TG.ByteToint(data, ref bytePosition);
                nCount2 = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            /// <summary>
            /// Writes in exactly the order ByteToClass reads: base bytes, then each int as 4 bytes
            /// from BitConverter, so a round trip returns the same three values.
            /// </summary>
            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nConsumeType));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nCount));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nCount2));
                // The finished stream is passed to SetLength only after every field has been
                // appended, and the stream it returns is turned into the byte array.
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region 랜덤박스(OpenLuckyBox)
        /// <summary>
        /// Client-side open request carrying an index and a class type; the body after the base is
        /// 6 bytes: a 4-byte int, then a 2-byte short.
        /// </summary>
        public class SMESSAGE_REQUEST_OPEN_LUCKY_BOX_CLIENT : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// The declared types fix the sizes on the wire through BitConverter.GetBytes, so
            /// changing sClassType from short to int would shift every byte after it on both sides.
            /// </summary>
            public int nIndex = 0x00;
            public short sClassType = 0x00;

            /// <summary>
            /// Uses CGNETMESSAGE_REQUEST_OPEN_LUCKBOX, the same protocol id as
            /// SMESSAGE_REQUEST_OPEN_LUCKY_BOX, so the two classes share a command id but not a
            /// byte layout.
            /// </summary>
            public SMESSAGE_REQUEST_OPEN_LUCKY_BOX_CLIENT() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_OPEN_LUCKBOX)
            {
            }

            public SMESSAGE_REQUEST_OPEN_LUCKY_BOX_CLIENT(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            /// <summary>
            /// sClassType is read with ByteToshort, matching the 2 bytes that ToByte writes for a
            /// short.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nIndex = TG.ByteToint(data, ref bytePosition);
                sClassType = TG.ByteToshort(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nIndex));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(sClassType));
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region 랜덤박스(OpenLuckyBox)
        /// <summary>
        /// Fuller open request: box type, an item entity, reward gold, a ticket id, a cost and a
        /// monster base id, in that order on the wire.
        /// </summary>
        public class SMESSAGE_REQUEST_OPEN_LUCKY_BOX : SMESSAGE_REQUEST_GAME
        {
            public short sLuckyBoxType = 0x00;
            public int nRewardGold = 0x00;
            public ITEM.ENTITY eItem = new ITEM.ENTITY();
            public long eidTicket = 0x00;
            public COST sCost;
            public int nMonsterBaseID = 0x00;

            public SMESSAGE_REQUEST_OPEN_LUCKY_BOX() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_OPEN_LUCKBOX)
            {
            }

            public SMESSAGE_REQUEST_OPEN_LUCKY_BOX(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            /// <summary>
            /// The order here is the wire layout: short type, item entity, int gold, ticket id,
            /// cost, monster base id. ToByte below appends the fields in the same order, and any
            /// new field must be added at the same point in both.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                sLuckyBoxType = TG.ByteToshort(data, ref bytePosition);
                // The nested item parses itself from the same buffer, and its return value is
                // assigned back to bytePosition, so reading continues right after the item's
                // bytes.
                bytePosition = eItem.ByteToClass(data, ref bytePosition);
                nRewardGold = TG.ByteToint(data, ref bytePosition);
                // The ticket id is written back in ToByte with GetBytes on a long, so it takes 8
                // bytes there.
                eidTicket = TG.ByteToENTITY_ID(data, ref bytePosition);
                bytePosition = sCost.ByteToClass(data, ref bytePosition);
                // Read through ByteToCLASS_ID but written in ToByte as a 4-byte int from the int
                // field.
                nMonsterBaseID = TG.ByteToCLASS_ID(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                // sLuckyBoxType is a short, so BitConverter writes 2 bytes for it; eidTicket is a
                // long and writes 8.
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(sLuckyBoxType));
                MsgStruct.AddMemoryStream(ms, eItem.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nRewardGold));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eidTicket));
                MsgStruct.AddMemoryStream(ms, sCost.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nMonsterBaseID));

                return SetLength(ms).ToArray();
            }
        }
        #endregion    

        #region 랜덤박스(OpenLuckyBox)
        /// <summary>
        /// Result for the lucky box open. Unlike the request, the cost comes before the ticket id
        /// and there is no monster base id, so the two layouts cannot be read with each other's
        /// code.
        /// </summary>
        public class SMESSAGE_RESULT_OPEN_LUCKY_BOX : SMESSAGE_RESULT_GAME
        {
            public short sLuckyBoxType = 0x00;
            public int nRewardGold = 0x00;
            public ITEM.ENTITY eItem = new ITEM.ENTITY();
            /// <summary>
            /// eidUseTicket and sCost are private, so only this class's parsing and ToByte touch
            /// them.
            /// </summary>
            private long eidUseTicket = 0x00;
            COST sCost = new COST();

            /// <summary>
            /// The protocol id CGNETMESSAGE_RESULT_OPEN_LUCKBOX is handed to the base before the
            /// body parses from offset 0.
            /// </summary>
            public SMESSAGE_RESULT_OPEN_LUCKY_BOX(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_LUCKBOX)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                sLuckyBoxType = TG.ByteToshort(data, ref bytePosition);
                // Here the positions returned by eItem and sCost are not assigned back, so reading
                // depends on the ref parameter having moved bytePosition past each nested
                // structure.
                eItem.ByteToClass(data, ref bytePosition);
                nRewardGold = TG.ByteToint(data, ref bytePosition);
                sCost.ByteToClass(data, ref bytePosition);

                // The ticket id is the last field in this layout, and ToByte also writes it last,
                // after the cost.
                eidUseTicket = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            /// <summary>
            /// Mirrors ByteToClass field by field: type, item, gold, cost, then ticket id.
            /// </summary>
            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(sLuckyBoxType));
                MsgStruct.AddMemoryStream(ms, eItem.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nRewardGold));
                MsgStruct.AddMemoryStream(ms, sCost.ToByte());

                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eidUseTicket));

                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region 이벤트 상점 랜덤박스(Gacha)
        /// <summary>
        /// Event box open request: an 8-byte info id followed by a bool. BitConverter writes a bool
        /// as one byte, so ToByte produces 9 body bytes after the base.
        /// </summary>
        public class CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX : SMESSAGE_REQUEST_GAME
        {
            public long eidGachaInfo = 0x00;
            public bool bAppliedEvent = false;

            public CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX)
            {
            }

            public CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // The info id is read before the flag, matching the order in ToByte.
                base.ByteToClass(data, ref bytePosition);
                eidGachaInfo = TG.ByteToENTITY_ID(data, ref bytePosition);
                bAppliedEvent = TG.ByteTobool(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eidGachaInfo));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(bAppliedEvent));
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region 이벤트 상점 랜덤박스(Gacha)
        /// <summary>
        /// Result head for the event box: a cost, then a count-prefixed list of added guardian
        /// levels, then a count-prefixed list of bonus rewards.
        /// </summary>
        public class SMESSAGE_RESULT_OPEN_EVENT_LUCKY_BOX_HEAD : SMESSAGE_RESULT_GAME
        {
            public COST sCost = new COST();

            /// <summary>
            /// Both lists start empty and parsing only appends to them, so each byte[] construction
            /// fills a fresh pair of lists.
            /// </summary>
            public List<GUARDIAN.ENTITY_LEV> m_vectorAddedGuardianInfo = new List<GUARDIAN.ENTITY_LEV>();
            public List<REWARD_OBJECT> m_vectorBonusItemInfo = new List<REWARD_OBJECT>();

            public SMESSAGE_RESULT_OPEN_EVENT_LUCKY_BOX_HEAD(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_EVENT_LUCKBOX)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The cost's returned position is assigned back so the first list count is read
                // right after the cost bytes.
                bytePosition = sCost.ByteToClass(data, ref bytePosition);

                // Each list is an int count followed by that many entries, and each entry
                // constructor reads from data and advances bytePosition itself. A count of 0 or
                // below adds nothing. For counts 2 and 0, two guardian entries are added, no bonus
                // entries are added, and the bonus count still consumes its int.
                int size = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < size; ++i)
                    m_vectorAddedGuardianInfo.Add(new GUARDIAN.ENTITY_LEV(data, ref bytePosition));

                size = TG.ByteToint(data, ref bytePosition);
                for(int i = 0; i < size; ++i)
                    m_vectorBonusItemInfo.Add(new REWARD_OBJECT(data, ref bytePosition));

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, sCost.ToByte());

                // Counts are written from the current list sizes just before their entries,
                // matching the read side; an empty list writes a lone 0 count.
                int count = m_vectorAddedGuardianInfo.Count;
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(count));
                for (int i = 0; i < count; ++i)
                    MsgStruct.AddMemoryStream(ms, m_vectorAddedGuardianInfo[i].ToByte());

                count = m_vectorBonusItemInfo.Count;
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(count));
                for (int i = 0; i < count; ++i)
                    MsgStruct.AddMemoryStream(ms, m_vectorBonusItemInfo[i].ToByte());
                
                return SetLength(ms).ToArray();
            }
        }
        #endregion


        #region 창고 확장
        /// <summary>
        /// Inventory extension result: two 4-byte ints, the inventory type and then the size, so
        /// the body is 8 bytes after the base.
        /// </summary>
        public class SMESSAGE_RESULT_EXTEND_INVENTORY : SMESSAGE_RESULT_GAME
        {
            public int nInventoryType = 0x00;
            public int nInvenSize = 0x00;

            public SMESSAGE_RESULT_EXTEND_INVENTORY(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_EXTEND_INVENTORY)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The type is read before the size; swapping these two reads without swapping them
                // in ToByte would swap the values.
                nInventoryType = TG.ByteToint(data, ref bytePosition);
                nInvenSize = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nInventoryType));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nInvenSize));
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST
        /// <summary>
        /// Request with no body of its own; only the base fields go out under
        /// CGNETMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST.
        /// </summary>
        public class SMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST : SMESSAGE_REQUEST_GAME
        {
            public SMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST)
            {
            }

            public SMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_REQUEST_NOTICE_LIST
        public class SMESSAGE_REQUEST_NOTICE_LIST : SMESSAGE_REQUEST
        {
            /// <summary>
            /// Lets the same empty-body layout be sent under a protocol id the caller supplies; the
            /// parameterless constructor below uses CGNETMESSAGE_REQUEST_NOTICE_LIST.
            /// </summary>
            public SMESSAGE_REQUEST_NOTICE_LIST(Definition.Protocol cmd) : base(cmd)
            {
            }
            public SMESSAGE_REQUEST_NOTICE_LIST() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_NOTICE_LIST)
            {
            }

            public SMESSAGE_REQUEST_NOTICE_LIST(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_NOTICE
        /// <summary>
        /// The byte[] constructor names no base constructor, so it implicitly runs
        /// SMESSAGE_RESULT_NOTICE_HEAD's parameterless one, which sets
        /// CGNETMESSAGE_RESULT_NOTICE_LIST before parsing.
        /// </summary>
        public class SMESSAGE_RESULT_NOTICE : SMESSAGE_RESULT_NOTICE_HEAD
        {
            public NOTICE notice;
            public SMESSAGE_RESULT_NOTICE(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // nResult is filled by the base parse, so the check below must come after it.
                base.ByteToClass(data, ref bytePosition);
                // When nResult is 10, no NOTICE follows in the buffer and notice keeps its
                // default. Any other value, for example 0, means a NOTICE body is read next.
                if(nResult != 10)
                    notice = new NOTICE(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                // Uses the same nResult test as parsing so the layout round-trips; when nResult is
                // 10, only the base bytes are written.
                if(nResult != 10)
                    MsgStruct.AddMemoryStream(ms, notice.ToByte());
                return SetLength(ms).ToArray();
            }
        }

        /// <summary>
        /// Has no byte[] constructor and no fields; it is parsed only through
        /// SMESSAGE_RESULT_NOTICE, whose ByteToClass calls into this one before reading the notice.
        /// </summary>
        public class SMESSAGE_RESULT_NOTICE_HEAD : SMESSAGE_RESULT
        {
            public SMESSAGE_RESULT_NOTICE_HEAD() : base(Definition.Protocol.CGNETMESSAGE_RESULT_NOTICE_LIST)
            {
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_REQUEST_USE_COUPON
        /// <summary>
        /// Coupon request whose only body field is the coupon text in a fixed-size Unicode array of
        /// size 17.
        /// </summary>
        public class SMESSAGE_REQUEST_USE_COUPON : SMESSAGE_REQUEST_GAME
        {
            public string couponString;
            public SMESSAGE_REQUEST_USE_COUPON() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_USE_COUPON)
            {
            }

            public SMESSAGE_REQUEST_USE_COUPON(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The size 17 must match the one in ToByte, or the two sides would disagree on
                // where the message ends.
                couponString = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 17);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(couponString, 17));
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_USE_COUPON
        /// <summary>
        /// Coupon result: a fixed-size title of size 513, then a count-prefixed list of rewards.
        /// </summary>
        public class SMESSAGE_RESULT_USE_COUPON : SMESSAGE_RESULT_GAME
        {
            public string strTitle;
            public List<REWARD_OBJECT> listCouponReward = new List<REWARD_OBJECT>();
            public SMESSAGE_RESULT_USE_COUPON(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_USE_COUPON)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The title size 513 must equal the size used in ToByte so the reward count is
                // read at the right offset.
                strTitle = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 513);

                int size = TG.ByteToint(data, ref bytePosition);
                // The list is cleared before filling, so a second ByteToClass call on the same
                // instance does not stack rewards from an earlier parse.
                listCouponReward.Clear();
                for (int i = 0; i < size; ++i)
                    listCouponReward.Add(new REWARD_OBJECT(data, ref bytePosition));

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(strTitle, 513));
                // The count is taken from the list right before its entries, so an empty list
                // writes only a 0 count.
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(listCouponReward.Count));
                for (int i = 0; i < listCouponReward.Count; ++i)
                    MsgStruct.AddMemoryStream(ms, listCouponReward[i].ToByte());
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_REGISTER_RECOMMENDER
        /// <summary>
        /// Result with no body beyond the base fields, sent under
        /// CGNETMESSAGE_RESULT_REGISTER_RECOMMENDER.
        /// </summary>
        public class SMESSAGE_RESULT_REGISTER_RECOMMENDER : SMESSAGE_RESULT_GAME
        {

            public SMESSAGE_RESULT_REGISTER_RECOMMENDER(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_REGISTER_RECOMMENDER)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_SELL_GUARDIAN_LIST
        /// <summary>
        /// Sell guardian list: the head holds the total sell money, and this class adds a
        /// count-prefixed list of entity ids. Its byte[] constructor implicitly runs the head's
        /// parameterless constructor, which sets the protocol id.
        /// </summary>
        public class SMESSAGE_RESULT_SELL_GUARDIAN_LIST : SMESSAGE_RESULT_SELL_GUARDIAN_LIST_HEAD
        {
            public List<long> arrENTITY_ID= new List<long>();

            public SMESSAGE_RESULT_SELL_GUARDIAN_LIST(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // After the head's 4-byte sum, reads an int count and then that many ids; a count
                // of 0 or below leaves the list empty. For 3 ids, ToByte writes 4 + 3 × 8 = 28
                // bytes, since each id goes out as an 8-byte long.
                base.ByteToClass(data, ref bytePosition);
                int count = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < count; ++i)
                {
                    long arr = TG.ByteToENTITY_ID(data, ref bytePosition);
                    arrENTITY_ID.Add(arr);
                }
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                int count = arrENTITY_ID.Count;
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(count));
                for (int i = 0; i < count; ++i)
                    MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(arrENTITY_ID[i]));
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_SELL_GUARDIAN_LIST_HEAD
        /// <summary>
        /// Head for the sell list: base fields, then nSumSellMoney as a 4-byte int. It has no
        /// byte[] constructor and is built from bytes only through its subclass.
        /// </summary>
        public class SMESSAGE_RESULT_SELL_GUARDIAN_LIST_HEAD : SMESSAGE_RESULT_GAME
        {
            public int nSumSellMoney = 0x00;

            public SMESSAGE_RESULT_SELL_GUARDIAN_LIST_HEAD() : base(Definition.Protocol.CGNETMESSAGE_RESULT_SELL_GUARDIAN_LIST)
            {
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nSumSellMoney = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nSumSellMoney));
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_INFINITE_WAR_RESULT
        /// <summary>
        /// Infinite war result: base fields, then the user's gold as one 4-byte int.
        /// </summary>
        public class SMESSAGE_RESULT_INFINITE_WAR_RESULT : SMESSAGE_RESULT_GAME
        {
            public int nUserGold = 0x00;
            public SMESSAGE_RESULT_INFINITE_WAR_RESULT(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_RESULT)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                nUserGold = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nUserGold));
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_CALC_INFINITE_WAR
        /// <summary>
        /// Derives from SMESSAGE_RESULT, not SMESSAGE_RESULT_GAME, and adds no body fields.
        /// </summary>
        public class SMESSAGE_RESULT_CALC_INFINITE_WAR : SMESSAGE_RESULT
        {
            public SMESSAGE_RESULT_CALC_INFINITE_WAR(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_CALC_INFINITE_WAR)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());            
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_REQUEST_ENTER_CHANNEL
        /// <summary>
        /// Channel entry request: base fields, then the channel number as a 4-byte int.
        /// </summary>
        public class SMESSAGE_REQUEST_ENTER_CHANNEL : SMESSAGE_REQUEST
        {
            public int iChannel = 0;
            public SMESSAGE_REQUEST_ENTER_CHANNEL() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_CHANNEL)
            {
            }

            public SMESSAGE_REQUEST_ENTER_CHANNEL(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                iChannel = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iChannel));
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_ENTER_CHANNEL
        /// <summary>
        /// Channel entry result: the channel number, then a variable-size ASCII host name.
        /// </summary>
        public class SMESSAGE_RESULT_ENTER_CHANNEL : SMESSAGE_RESULT
        {
            public int iChannel = 0;
            public string hostname;
            public SMESSAGE_RESULT_ENTER_CHANNEL(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_CHANNEL)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                iChannel = TG.ByteToint(data, ref bytePosition);
                // Output is gated by GHGlobal.ShowDebugLog and logs the channel number just read;
                // it does not touch bytePosition.
                if (GHGlobal.ShowDebugLog)
                    Debug.Log(string.Format("{0} 채널로 들어가는 신호 받았음 ", iChannel));

                // The host name comes after the channel number, and ToByte writes it in the same
                // place with the matching variable-size ASCII helper.
                hostname = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iChannel));
                MsgStruct.AddMemoryStream(ms, TG.ToByteVariableSizeASCIICharArray(hostname));

                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_REQUEST_REGISTER_RECOMMENDER
        /// <summary>
        /// Recommender registration request: a nickname in a fixed-size Unicode array of size 33,
        /// the same size SMESSAGE_REQUEST_FIND_USER uses.
        /// </summary>
        public class SMESSAGE_REQUEST_REGISTER_RECOMMENDER : SMESSAGE_REQUEST_GAME
        {
            public string nickname;
            public SMESSAGE_REQUEST_REGISTER_RECOMMENDER() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_REGISTER_RECOMMENDER)
            {
            }

            public SMESSAGE_REQUEST_REGISTER_RECOMMENDER(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The size 33 here and in ToByte must stay equal to keep both sides aligned.
                nickname = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(nickname, 33));

                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_FRIEND_LIST
        /// <summary>
        /// Friend list result: head fields, then an int count and that many FRIEND_INFO entries.
        /// The byte[] constructor implicitly runs SMESSAGE_RESULT_FRIEND_LIST_HEAD's parameterless
        /// constructor for the protocol id.
        /// </summary>
        public class SMESSAGE_RESULT_FRIEND_LIST : SMESSAGE_RESULT_FRIEND_LIST_HEAD
        {
            public List<FRIEND_INFO> friend_infos = new List<FRIEND_INFO>();
            public SMESSAGE_RESULT_FRIEND_LIST(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // friend_count drives the loop, so 0 or a negative count leaves friend_infos
                // empty. Each FRIEND_INFO constructor advances bytePosition past its own entry.
                int friend_count = TG.ByteToint(data, ref bytePosition);

                for (int i = 0; i < friend_count; ++i)
                {
                    friend_infos.Add(new FRIEND_INFO(data, ref bytePosition));
                }
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                // The generic helper writes the whole list. For a round trip its output has to
                // begin with the int count ByteToClass reads, followed by each FRIEND_INFO in list
                // order.
                TG.AddMemoryStream<FRIEND_INFO>(ms, friend_infos);

                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_RESULT_FRIEND_LIST_HEAD
        /// <summary>
        /// Head with no fields of its own; it fixes the protocol id for SMESSAGE_RESULT_FRIEND_LIST
        /// and forwards parsing to SMESSAGE_RESULT.
        /// </summary>
        public class SMESSAGE_RESULT_FRIEND_LIST_HEAD : SMESSAGE_RESULT
        {
            public SMESSAGE_RESULT_FRIEND_LIST_HEAD() : base(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_LIST)
            {
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;

            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_REQUEST_FIND_USER
        /// <summary>
        /// Find user request: the searched nickname in a fixed-size Unicode array of size 33,
        /// written with the same size in ToByte.
        /// </summary>
        public class SMESSAGE_REQUEST_FIND_USER : SMESSAGE_REQUEST_GAME
        {
            public string findUserNickName;
            public SMESSAGE_REQUEST_FIND_USER() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_FIND_USER)
            {
            }

            public SMESSAGE_REQUEST_FIND_USER(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                findUserNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(findUserNickName, 33));

                return SetLength(ms).ToArray();

            }
        }
        #endregion
        #region SMESSAGE_REQUEST_FRIEND_INFO
        /// <summary>
        /// Sent under CGNETMESSAGE_REQUEST_FRIEND_LIST with no body of its own, so only the base
        /// fields go out.
        /// </summary>
        public class SMESSAGE_REQUEST_FRIEND_INFO : SMESSAGE_REQUEST
        {
            public SMESSAGE_REQUEST_FRIEND_INFO() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_LIST)
            {
            }

            public SMESSAGE_REQUEST_FRIEND_INFO(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());

                return SetLength(ms).ToArray();
            }
        }
        #endregion

        #region SMESSAGE_REQUEST_FRIEND_ANSWER
        /// <summary>
        /// Friend answer request: a type, an item index id, the sender id, the sender index and a
        /// short answer code. ToByte writes 4 + 8 + 8 + 4 + 2 = 26 body bytes after the base.
        /// </summary>
        public class SMESSAGE_REQUEST_FRIEND_ANSWER : SMESSAGE_REQUEST_GAME
        {
            public int nType = 0;
            public long eidItemIndex = 0;
            /// <summary>
            /// eidRequestSender has no initializer, but as a long field it still starts at 0 like
            /// the others.
            /// </summary>
            public long eidRequestSender;
            public int iSenderIndex = 0;
            public short sResultAnswer = 0;

            public SMESSAGE_REQUEST_FRIEND_ANSWER() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_ANSWER)
            {
            }

            public SMESSAGE_REQUEST_FRIEND_ANSWER(byte[] data)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // Reads in the same five-field order that ToByte writes. sResultAnswer is a short,
                // so it takes 2 bytes on the wire, not 4.
                nType = TG.ByteToint(data, ref bytePosition);
                eidItemIndex = TG.ByteToENTITY_ID(data, ref bytePosition);
                eidRequestSender = TG.ByteToENTITY_ID(data, ref bytePosition);
                iSenderIndex = TG.ByteToint(data, ref bytePosition);
                sResultAnswer = TG.ByteToshort(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nType));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eidItemIndex));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eidRequestSender));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iSenderIndex));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(sResultAnswer));

                return SetLength(ms).ToArray();

            }
        }
        #endregion

        #region SMESSAGE_RESULT_FRIEND_ANSWER
        /// <summary>
        /// Friend answer result: a type, one entity id and the answer code. ToByte writes 4 + 8 + 2
        /// = 14 body bytes after the base.
        /// </summary>
        public class SMESSAGE_RESULT_FRIEND_ANSWER : SMESSAGE_RESULT_GAME
        {
            public int nType = 0;
            public long eid;
            public short sResultAnswer = 0;

            public SMESSAGE_RESULT_FRIEND_ANSWER(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_ANSWER)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // The field order type, id, answer must match ToByte below, which appends them in
                // the same sequence.
                nType = TG.ByteToint(data, ref bytePosition);
                eid = TG.ByteToENTITY_ID(data, ref bytePosition);
                sResultAnswer = TG.ByteToshort(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                MsgStruct.AddMemoryStream(ms, base.ToByte());
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nType));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eid));
                MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(sResultAnswer));
                return SetLength(ms).ToArray();
            }
        }
        #endregion
        #region SMESSAGE_FRIEND_ADD 
        public partial class SMESSAGE_FRIEND_ADD : SMESSAGE_REQUEST
        {
            /// <summary>
            /// Starts as a new FRIEND_INFO, so the field is not null even before any parsing.
            /// </summary>
            public FRIEND_INFO infoFriend = new FRIEND_INFO();

            /// <summary>
            /// Passes CGNETMESSAGE_FRIEND_ADD to the base, then parses from offset 0 with this
            /// class's ByteToClass, discarding the returned position.
            /// </summary>
            public SMESSAGE_FRIEND_ADD(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_FRIEND_ADD)
            {
                int bytePosition = 0x00;
                ByteToClass(data, ref bytePosition);
            }
        }
        #endregion
    }
}
