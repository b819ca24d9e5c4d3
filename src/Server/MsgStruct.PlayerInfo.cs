/*
 * Defines the friend, player-lookup, inventory-extension, enchant, stage give-up, stage reward and
 * guardian-compose messages as nested MsgStruct classes, each able to turn itself into bytes and
 * rebuild itself from bytes. Every class follows the same two-way pattern: ByteToClass first lets
 * the base class consume its header, then reads this class's fields at a shared byte position
 * passed by reference; ToByte first writes base.ToByte() into a MemoryStream, then appends the
 * same fields in the same order. SetLength is applied to the finished stream just before ToArray.
 * Any field added to a class must be added at the same place in both methods, or every later field
 * will be read from the wrong offset.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using static Definition;

namespace Server
{
    public partial class MsgStruct
    {
        public partial class SMESSAGE_FRIEND_ADD : SMESSAGE_REQUEST
        {
            /// <summary>
            /// The base header is read first, then infoFriend reads its own bytes from the same
            /// position, so the position returned here points just past the friend data.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                infoFriend.ByteToClass(data, ref bytePosition);
                return bytePosition;
            }

            /// <summary>
            /// Mirrors ByteToClass: the header bytes come first and infoFriend appends itself
            /// directly to the stream, so the two methods must keep the same order.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                infoFriend.AddMemoryStream(memoryInfo);

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_NOTIFY_REFUSE_FRIEND_REQUEST : SMESSAGE_RESULT
        {
            /// <summary>
            /// The only field after the result header. It is 8 bytes on the wire, read with
            /// ByteToENTITY_ID and written with BitConverter.GetBytes(long).
            /// </summary>
            public long eidRefuseFriend;

            public SMESSAGE_NOTIFY_REFUSE_FRIEND_REQUEST()
                : base(Protocol.CGNETMESSAGE_NOTIFY_REFUSE_FRIEND_REQUEST)
            { }

            /// <summary>
            /// Builds the message from received bytes starting at offset 0. The call binds to this
            /// class's ByteToClass, which first hands the header to the base and then reads
            /// eidRefuseFriend.
            /// </summary>
            public SMESSAGE_NOTIFY_REFUSE_FRIEND_REQUEST(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // The header has to be consumed before the entity id, because the base moves
                // bytePosition past the header bytes that ToByte writes first.
                base.ByteToClass(data, ref bytePosition);

                eidRefuseFriend = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }


            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                // BitConverter writes the long in the host's byte order, so both ends are assumed
                // to share that order.
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidRefuseFriend));

                return SetLength(memoryInfo).ToArray();
            }
        }
        
        public class SMESSAGE_RESULT_FIND_USER : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Entity id of the user that was found. Together with the fields below it forms a
            /// fixed layout: 8 bytes for this id, then 4 for rank score, 4 for the guardian class
            /// id, five 2-byte shorts, and 4 for start-character exp, which is 30 bytes before the
            /// timestamp.
            /// </summary>
            public long eidFind;
            public int nRankScore;
            public Int32 cidPartnerGuardian;
            public Int16 sPartnerGuardianLev;
            public Int16 sPartnerGuardianSkillLev;
            public Int16 sPartnerGuardianAwakeLev;            
            public Int16 sStartCharacterType;
            public Int16 sStartCharacterLev;
            /// <summary>
            /// Declared as Int32 despite its s prefix, and both methods treat it as 4 bytes through
            /// ByteToint and GetBytes(Int32).
            /// </summary>
            public Int32 sStartCharacterExp;

            /// <summary>
            /// Created up front so ByteToClass can fill it in place and ToByte can serialise it
            /// even when no value was set.
            /// </summary>
            public DBTIMESTAMP dtLastGamePlayTime = new DBTIMESTAMP();

            public Int16 sCurFriendCount;

            /// <summary>
            /// Always sent as a fixed 33-character field, whatever the string's real length, so the
            /// offset of anything after it stays constant.
            /// </summary>
            public string strNickName;
            
            public SMESSAGE_RESULT_FIND_USER()
                : base(Protocol.CGNETMESSAGE_RESULT_FIND_USER)
            { }

            public SMESSAGE_RESULT_FIND_USER(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // Reads the result header, then every field in declaration order. The timestamp is
                // the one nested struct, and the nickname comes last as a fixed-width block.
                base.ByteToClass(data, ref bytePosition);
                eidFind = TG.ByteToENTITY_ID(data, ref bytePosition);
                nRankScore = TG.ByteToint(data, ref bytePosition);
                cidPartnerGuardian = TG.ByteToint(data, ref bytePosition);
                sPartnerGuardianLev = TG.ByteToshort(data, ref bytePosition);
                sPartnerGuardianSkillLev = TG.ByteToshort(data, ref bytePosition);
                sPartnerGuardianAwakeLev = TG.ByteToshort(data, ref bytePosition);
                sStartCharacterType = TG.ByteToshort(data, ref bytePosition);
                sStartCharacterLev = TG.ByteToshort(data, ref bytePosition);
                sStartCharacterExp = TG.ByteToint(data, ref bytePosition);
                // The timestamp advances bytePosition through the ref argument and also returns
                // the new position, which is assigned back so the two agree.
                bytePosition = dtLastGamePlayTime.ByteToClass(data, ref bytePosition);
                sCurFriendCount = TG.ByteToshort(data, ref bytePosition);
                // The width 33 must match the 33 passed to ToByteFixedSizeUnicodeCharArray in
                // ToByte, or the two sides disagree on the message length.
                strNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                // The write order matches ByteToClass exactly: id, rank score, guardian class id,
                // the five shorts, exp, timestamp, friend count, nickname.
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidFind));

                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nRankScore));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(cidPartnerGuardian));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sPartnerGuardianLev));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sPartnerGuardianSkillLev));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sPartnerGuardianAwakeLev));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sStartCharacterType));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sStartCharacterLev));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sStartCharacterExp));

                AddMemoryStream(memoryInfo, dtLastGamePlayTime.ToByte());

                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sCurFriendCount));
                // Pads or fits strNickName to the same 33-character width that ByteToClass reads
                // back.
                AddMemoryStream(memoryInfo, TG.ToByteFixedSizeUnicodeCharArray(strNickName, 33));

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_FRIEND_REQUEST : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Entity id of the player the request is aimed at, sent as 8 bytes right after the
            /// game request header.
            /// </summary>
            public long eidFriend;

            public SMESSAGE_REQUEST_FRIEND_REQUEST()
                : base(Protocol.CGNETMESSAGE_REQUEST_FRIEND_REQUEST)
            { }

            public SMESSAGE_REQUEST_FRIEND_REQUEST(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            /// <summary>
            /// Consumes the request header, then exactly 8 bytes for eidFriend, and returns the
            /// position just past them.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                eidFriend = TG.ByteToENTITY_ID(data, ref bytePosition);
                
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidFriend));

                return SetLength(memoryInfo).ToArray();
            }
        }
        
        public class SMESSAGE_RESULT_FRIEND_REQUEST : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Result fields in wire order after the header: a 4-byte nAddResult, an 8-byte
            /// receiver id, then a SYSTEMTIME.
            /// </summary>
            public Int32 nAddResult;                // ÇöŔç żäĂ»ŔÚ żěÁ¤ ¸é¸®˝şĆ® Ä«żîĆ└.
            public long eidReceiver;
            public SYSTEMTIME timeRequest = new SYSTEMTIME(); 

            /// <summary>
            /// This is the only constructor, so instances come from received bytes. The protocol is
            /// passed to the base before parsing begins.
            /// </summary>
            public SMESSAGE_RESULT_FRIEND_REQUEST(byte[] data)
                : base(Protocol.CGNETMESSAGE_RESULT_FRIEND_REQUEST)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                nAddResult = TG.ByteToint(data, ref bytePosition);
                eidReceiver = TG.ByteToENTITY_ID(data, ref bytePosition);
                // The time struct moves bytePosition through the ref argument, and its return
                // value is not used here.
                timeRequest.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());

                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nAddResult));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidReceiver));
                // timeRequest is created at declaration, so ToByte can always serialise it even
                // when the message was never parsed.
                AddMemoryStream(memoryInfo, timeRequest.ToByte());

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_DELETE_FRIEND : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// The single payload field: the 8-byte entity id of the friend to remove.
            /// </summary>
            public long eidFriendDelete;

            public SMESSAGE_REQUEST_DELETE_FRIEND()
                : base(Protocol.CGNETMESSAGE_REQUEST_DELETE_FRIEND)
            { }

            public SMESSAGE_REQUEST_DELETE_FRIEND(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            /// <summary>
            /// Header first, then 8 bytes for eidFriendDelete, which matches the two writes in
            /// ToByte.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                eidFriendDelete = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidFriendDelete));

                return SetLength(memoryInfo).ToArray();
            }
        }
        
        public class SMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Payload is the item's 8-byte entity id followed by two 4-byte costs, 16 bytes in all
            /// after the header.
            /// </summary>
            public long eidItem;
            /// <summary>
            /// Declared as Int32, so each cost takes 4 bytes on the wire even though the name
            /// starts with s.
            /// </summary>
            public Int32 sCost;           // CrystalŔÇ °łĽö. -1ŔĚ¸é ˝ÇĆĐ.
            public Int32 sCost2;           // CrystalŔÇ °łĽö. -1ŔĚ¸é ˝ÇĆĐ.
            
            public SMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL()
                : base(Protocol.CGNETMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL)
            { }

            public SMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The read order id, sCost, sCost2 must stay in step with the three writes in
                // ToByte.
                eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
                sCost = TG.ByteToint(data, ref bytePosition);
                sCost2 = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidItem));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sCost));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sCost2));

                return SetLength(memoryInfo).ToArray();
            }
        }
        
        // Extend
        public class SMESSAGE_REQUEST_EXTEND_INVENTORY_CLIENT : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Declared as a 2-byte short and read and written as one, so the whole payload after
            /// the header is 2 bytes.
            /// </summary>
            public short nInventoryType;

            /// <summary>
            /// Uses the same protocol value as SMESSAGE_REQUEST_EXTEND_INVENTORY, whose layout is
            /// longer. A receiver must already know which of the two layouts it is parsing, because
            /// the protocol value alone does not tell them apart.
            /// </summary>
            public SMESSAGE_REQUEST_EXTEND_INVENTORY_CLIENT()
                : base(Protocol.CGNETMESSAGE_REQUEST_EXTEND_INVENTORY)
            { }

            public SMESSAGE_REQUEST_EXTEND_INVENTORY_CLIENT(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Only the inventory type follows the header in this variant; there is no size or
                // cost.
                nInventoryType = TG.ByteToshort(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nInventoryType));

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_EXTEND_INVENTORY : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Payload order after the header is a 2-byte inventory type, a 2-byte extend size,
            /// then the COST block.
            /// </summary>
            public Int16 nInventoryType;
            public Int16 sExtendSize;
            /// <summary>
            /// Not given an initial value here. ByteToClass and ToByte call members on it directly,
            /// so it must hold a usable COST before either one runs.
            /// </summary>
            public COST cost;

            public SMESSAGE_REQUEST_EXTEND_INVENTORY()
                : base(Protocol.CGNETMESSAGE_REQUEST_EXTEND_INVENTORY)
            { }

            public SMESSAGE_REQUEST_EXTEND_INVENTORY(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                nInventoryType = TG.ByteToshort(data, ref bytePosition);
                sExtendSize = TG.ByteToshort(data, ref bytePosition);
                // The COST block moves bytePosition through the ref argument and its return value
                // is assigned back. Since it is the last block, its end is where this message
                // ends.
                bytePosition = cost.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nInventoryType));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sExtendSize));
                // Appended last, mirroring its position in ByteToClass.
                AddMemoryStream(memoryInfo, cost.ToByte());

                return SetLength(memoryInfo).ToArray();
            }
        }


        public class SMESSAGE_RESULT_DELETE_FRIEND : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Entity id of the friend the delete result is about, 8 bytes after the game result
            /// header.
            /// </summary>
            public long eidFriend;

            public SMESSAGE_RESULT_DELETE_FRIEND()
                : base(Protocol.CGNETMESSAGE_RESULT_DELETE_FRIEND)
            { }
            /// <summary>
            /// Unlike several other data constructors here, this one passes the protocol to the
            /// base before parsing the bytes.
            /// </summary>
            public SMESSAGE_RESULT_DELETE_FRIEND(byte[] data)
                : base(Protocol.CGNETMESSAGE_RESULT_DELETE_FRIEND)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // Reads the 8-byte friend id that ToByte appends after the header.
                eidFriend = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidFriend));

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_FRIEND_REQUEST_LIST : SMESSAGE_REQUEST
        {

            /// <summary>
            /// This request has no payload of its own; the bytes are only what the base header
            /// produces.
            /// </summary>
            public SMESSAGE_REQUEST_FRIEND_REQUEST_LIST()
                : base(Protocol.CGNETMESSAGE_REQUEST_FRIEND_REQUEST_LIST)
            { }

            public SMESSAGE_REQUEST_FRIEND_REQUEST_LIST(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // Nothing beyond the header is read, so the returned position is the end of the
                // base header.
                base.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_RESULT_FRIEND_REQUEST_LIST : SMESSAGE_RESULT_FRIEND_REQUEST_LIST_HEAD
        {
            /// <summary>
            /// Starts out empty. ByteToClass appends to it and never clears it, so calling
            /// ByteToClass twice on the same object doubles the entries.
            /// </summary>
            public List<FRIEND_REQUEST_RECV> friendInfos = new List<FRIEND_REQUEST_RECV>();
            /// <summary>
            /// Passes the list-result protocol up through SMESSAGE_RESULT_FRIEND_REQUEST_LIST_HEAD.
            /// </summary>
            public SMESSAGE_RESULT_FRIEND_REQUEST_LIST()
                : base(Protocol.CGNETMESSAGE_RESULT_FRIEND_REQUEST_LIST)
            { }

            public SMESSAGE_RESULT_FRIEND_REQUEST_LIST(byte[] data)
            {
                int bytePosition = 0;

                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // The header is read first because iCount, which is inherited and not assigned in
                // this class, sets how many entries follow.
                base.ByteToClass(data, ref bytePosition);

                // Each FRIEND_REQUEST_RECV constructor reads one entry and moves bytePosition
                // forward. With iCount 3, three entries are read back to back and the final
                // position is just past the third.
                for (int i = 0; i < iCount; ++i)
                {
                    friendInfos.Add(new FRIEND_REQUEST_RECV(data, ref bytePosition));
                }

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());

                // The entry count on the wire comes from the header, not from this list.
                // friendInfos must therefore hold at least iCount items, or indexing past its end
                // throws ArgumentOutOfRangeException. If it holds more, the extra items are not
                // sent.
                for (int i = 0; i < iCount; ++i)
                {
                    // Each entry writes itself straight into the shared stream instead of
                    // returning a byte array.
                    friendInfos[i].AddMemoryStream(memoryInfo);
                }

                return SetLength(memoryInfo).ToArray();
            }
        }

        // Add Friend żäĂ»ŔĚ ŔÖ´ÂÁö żäĂ»ľřŔ¸·Î ĂĽĹ©ÇĎż©. °řĹëŔ¸·Î ľ˛ŔĎ żążř.
        // Result´Â ŔüĽŰŔűŔÎ ŔĚĂ¤´ő·Î ĂĽĹ©ÇŘĽ­ °čĽÓŔüĽŰµĂŔö ľĆ´Ň .
        // ŔĎ´Ü Á¶ŔŻ»óŔÇ ÇŇŔĚ À§ÇŘ div zeroµî.. ˝ÇĆĐ..ŔĚ¶ó¸é ľîÂż °ÇÁö Failµî..
        public class SMESSAGE_RESULT_FRIEND_REQUEST_LIST_HEAD : SMESSAGE_SEND
        {
            /// <summary>
            /// Lets subclasses such as SMESSAGE_RESULT_FRIEND_REQUEST_LIST supply their own
            /// protocol value.
            /// </summary>
            public SMESSAGE_RESULT_FRIEND_REQUEST_LIST_HEAD(Protocol cmd)
                : base(cmd)
            { }

            /// <summary>
            /// With no arguments, the head defaults to the friend-request-list result protocol.
            /// </summary>
            public SMESSAGE_RESULT_FRIEND_REQUEST_LIST_HEAD()
                : base(Protocol.CGNETMESSAGE_RESULT_FRIEND_REQUEST_LIST)
            { }

            /// <summary>
            /// Parses only the base part of the bytes and adds no fields of its own.
            /// </summary>
            public SMESSAGE_RESULT_FRIEND_REQUEST_LIST_HEAD(byte[] data)
            {
                int bytePosition = 0;

                ByteToClass(data, ref bytePosition);
            }

            /// <summary>
            /// Forwards entirely to the base. A subclass's list body starts at the returned
            /// position.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            /// <summary>
            /// Writes only the base bytes, so a subclass appends its entries after this output.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_ADDITIONAL_FRIEND_INFO : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Entity id of the friend whose detailed info is requested, 8 bytes after the header.
            /// </summary>
            public long eidFriend;

            /// <summary>
            /// The class name says ADDITIONAL but the protocol sent is
            /// CGNETMESSAGE_REQUEST_DETAIL_FRIEND_INFO, and its result class uses the matching
            /// DETAIL result protocol.
            /// </summary>
            public SMESSAGE_REQUEST_ADDITIONAL_FRIEND_INFO()
                : base(Protocol.CGNETMESSAGE_REQUEST_DETAIL_FRIEND_INFO)
            { }

            public SMESSAGE_REQUEST_ADDITIONAL_FRIEND_INFO(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Reads the single 8-byte id that ToByte appends.
                eidFriend = TG.ByteToENTITY_ID(data, ref bytePosition);
               
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidFriend));

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO : SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO_HEAD
        {
            /// <summary>
            /// Holds the equipment entries that follow the head fields. Like other lists here, it
            /// is only appended to when parsing.
            /// </summary>
            public List<EQUIP_INFO> equipItems = new List<EQUIP_INFO>();

            /// <summary>
            /// The only constructor, so this result is built from received bytes. The parameterless
            /// base constructor sets the DETAIL result protocol before parsing.
            /// </summary>
            public SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // The head reads the result header and all character and guardian fields first, so
                // the equipment count starts right after nSubGuardianExp.
                base.ByteToClass(data, ref bytePosition);

                // A 4-byte count prefix comes before the equipment entries. A count of 0 reads no
                // entries, and a negative count also skips the loop.
                int count = TG.ByteToint(data, ref bytePosition);

                for (int i = 0; i < count; ++i)
                {
                    // Each EQUIP_INFO constructor consumes one entry and moves bytePosition past
                    // it.
                    equipItems.Add(new EQUIP_INFO(data, ref bytePosition));
                }
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());

                // Unlike the friend-request list, the count here comes from the list itself. For
                // example, 3 items write a 4-byte value 3 followed by three EQUIP_INFO blocks.
                int count = equipItems.Count;
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(count));

                for (int i = 0; i < count; ++i)
                {
                    // Each entry returns its own bytes, which are appended in list order so
                    // ByteToClass rebuilds the list in the same order.
                    AddMemoryStream(memoryInfo, equipItems[i].ToByte());
                }
                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO_HEAD : SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// The head layout after the result header is an 8-byte UID, two 2-byte shorts, a
            /// 4-byte exp, a 20-byte skill-grade block, and then eleven 4-byte ints for the skin
            /// and the two guardians.
            /// </summary>
            public long llFriendUID;
            public Int16 sCharacterType;
            public Int16 sCharacterLev;
            /// <summary>
            /// Declared as Int32 despite its s prefix, and read and written as 4 bytes.
            /// </summary>
            public Int32 sCharacterExp;
            public int nSkinID;
            public int nMainGuardianID;
            public int nMainGuardianLevel;
            public int nMainGuardianSkillLevel;
            public int nMainGuardianAwakeLevel;
            public int nMainGuardianExp;
            public int nSubGuardianID;
            public int nSubGuardianLevel;
            public int nSubGuardianSkillLevel;
            public int nSubGuardianAwakeLevel;
            public int nSubGuardianExp;
            /// <summary>
            /// Always 20 bytes on the wire. ByteToClass copies exactly 20, while ToByte writes
            /// whatever array is stored here, so replacing it with an array of any other length
            /// shifts every later field for the reader.
            /// </summary>
            public byte[] arrSkillGrade = new byte[20];
            
            /// <summary>
            /// Sets the DETAIL result protocol. The subclass's data constructor relies on this
            /// being the parameterless base.
            /// </summary>
            public SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO_HEAD()
                : base(Protocol.CGNETMESSAGE_RESULT_DETAIL_FRIEND_INFO)
            { }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The UID is read with ByteToLONGLONG, which pairs with the 8-byte GetBytes(long)
                // write in ToByte.
                llFriendUID = TG.ByteToLONGLONG(data, ref bytePosition);
                sCharacterType = TG.ByteToshort(data, ref bytePosition);
                sCharacterLev = TG.ByteToshort(data, ref bytePosition);
                sCharacterExp = TG.ByteToint(data, ref bytePosition);

                // The skill grades sit between exp and skin id rather than at the end. Array.Copy
                // needs 20 bytes left in data, or it throws ArgumentException, and bytePosition is
                // advanced by hand because Array.Copy does not move it.
                Array.Copy(data, bytePosition, arrSkillGrade, 0, 20);
                bytePosition += 20;
                
                // The eleven ints follow in a fixed order: skin, five main-guardian values, then
                // five sub-guardian values. This order differs from the field declaration order,
                // so it is ToByte's sequence that must be matched.
                nSkinID = TG.ByteToint(data, ref bytePosition);
                nMainGuardianID = TG.ByteToint(data, ref bytePosition);
                nMainGuardianLevel = TG.ByteToint(data, ref bytePosition);
                nMainGuardianSkillLevel = TG.ByteToint(data, ref bytePosition);
                nMainGuardianAwakeLevel = TG.ByteToint(data, ref bytePosition);
                nMainGuardianExp = TG.ByteToint(data, ref bytePosition);
                nSubGuardianID = TG.ByteToint(data, ref bytePosition);
                nSubGuardianLevel = TG.ByteToint(data, ref bytePosition);
                nSubGuardianSkillLevel = TG.ByteToint(data, ref bytePosition);
                nSubGuardianAwakeLevel = TG.ByteToint(data, ref bytePosition);
                nSubGuardianExp = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(llFriendUID));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sCharacterType));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sCharacterLev));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sCharacterExp));

                // Written raw with no length prefix, in the same slot ByteToClass reads it from,
                // between sCharacterExp and nSkinID.
                AddMemoryStream(memoryInfo, arrSkillGrade);       

                // These eleven writes mirror the reads in ByteToClass one for one. After the 20
                // skill bytes, the ints take 44 more bytes.
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nSkinID));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nMainGuardianID));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nMainGuardianLevel));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nMainGuardianSkillLevel));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nMainGuardianAwakeLevel));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nMainGuardianExp));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nSubGuardianID));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nSubGuardianLevel));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nSubGuardianSkillLevel));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nSubGuardianAwakeLevel));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nSubGuardianExp));

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_STAGE_GIVEUP : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Payload order after the header is two 4-byte ints, five 2-byte shorts, an 8-byte
            /// helper id, then the character entity block.
            /// </summary>
            public Int32 nGold;
            public Int32 nStageID;
            public Int16 sRank;
            public Int16 sPlayTime;
            public Int16 sCombo;
            public Int16 sAttackCount;
            public Int16 sTechnical;
            /// <summary>
            /// Sent as 8 bytes in its fixed slot after sTechnical, as both methods require.
            /// </summary>
            public long eidHelper;          // Ă÷±¸, ŔüżĎÇŘÁŮ»ç¶÷
            /// <summary>
            /// Created up front so the nested entity can be filled in place by ByteToClass and
            /// serialised by ToByte.
            /// </summary>
            public CHARACTER.ENTITY eCharacter = new CHARACTER.ENTITY();

            public SMESSAGE_REQUEST_STAGE_GIVEUP()
                : base(Protocol.CGNETMESSAGE_REQUEST_STAGE_GIVEUP)
            { }

            public SMESSAGE_REQUEST_STAGE_GIVEUP(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                nGold = TG.ByteToint(data, ref bytePosition);
                // Read with ByteToCLASS_ID but written in ToByte as a plain Int32, so both sides
                // treat it as 4 bytes.
                nStageID = TG.ByteToCLASS_ID(data, ref bytePosition);
                sRank = TG.ByteToshort(data, ref bytePosition);
                sPlayTime = TG.ByteToshort(data, ref bytePosition);
                sCombo = TG.ByteToshort(data, ref bytePosition);
                sAttackCount = TG.ByteToshort(data, ref bytePosition);
                sTechnical = TG.ByteToshort(data, ref bytePosition);
                eidHelper = TG.ByteToENTITY_ID(data, ref bytePosition);

                // The entity block is last, and its returned position is assigned back, so the
                // method returns the end of the whole message.
                bytePosition = eCharacter.ByteToClass(data, ref bytePosition);
                
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nGold));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nStageID));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sRank));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sPlayTime));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sCombo));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sAttackCount));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(sTechnical));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(eidHelper));
                AddMemoryStream(memoryInfo, eCharacter.ToByte());

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_RESULT_STAGE_GIVEUP : SMESSAGE_RESULT_GAME
        {
            public Int32 nUpdateStamina;                    // ČÄĽÓ ą«Çę ĹĂ. ±âÁ¸ŔÇ Ŕ§Ä˘°ú ´Ů¸Ą°É ŔŻŔÇÇŘĽ­ Ăł¸®. | Regerating FREE Stamina level.
            /// <summary>
            /// Both SYSTEMTIME fields are created at declaration, which lets ToByte serialise them
            /// even if they were never filled.
            /// </summary>
            public SYSTEMTIME timeRefresh = new SYSTEMTIME();                 // ¸¶Áö¸·żŔÇÂ ˝Ă°Ł.
            public SYSTEMTIME timeCurrentTime = new SYSTEMTIME();

            /// <summary>
            /// The only constructor, so this result is built from received bytes. The protocol is
            /// passed to the base first.
            /// </summary>
            public SMESSAGE_RESULT_STAGE_GIVEUP(byte[] data)
                : base(Protocol.CGNETMESSAGE_RESULT_STAGE_GIVEUP)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // On the wire the two times come before nUpdateStamina, even though the stamina
                // field is declared first. ToByte writes them in this same order.
                timeRefresh.ByteToClass(data, ref bytePosition);
                timeCurrentTime.ByteToClass(data, ref bytePosition);
                
                // The 4-byte stamina value is the last field, read after both time structs have
                // moved bytePosition.
                nUpdateStamina = TG.ByteToint(data, ref bytePosition);
                
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());

                AddMemoryStream(memoryInfo, timeRefresh.ToByte());
                AddMemoryStream(memoryInfo, timeCurrentTime.ToByte());
                // Appended after both time blocks, matching the read order in ByteToClass.
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nUpdateStamina));

                return SetLength(memoryInfo).ToArray();
            }
        }


        public class SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Wire order after the header is the item class block, nCost, nCost2, then the stamina
            /// entity, which differs from the declaration order.
            /// </summary>
            public Int32 nCost;
            public Int32 nCost2;
            public ITEM.CLASS cItem = new ITEM.CLASS();         // ±¸ŔÔÇĎ·Á´Â Ŕű.
            public CHARACTER.ENTITY_STAMINA eCharacter = new CHARACTER.ENTITY_STAMINA();        // ˝şĹ×ąĚłŞ »çżëż©şÎżˇ µű¸Ą ±¸ŔÔ·áżë ĽłÁ¤.

            /// <summary>
            /// Shares CGNETMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM with
            /// SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM_A, which has a much shorter layout. The
            /// parser has to know which class applies.
            /// </summary>
            public SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM()
                : base(Protocol.CGNETMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM)
            { }

            public SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The item block is read first and its returned position is assigned back before
                // the two 4-byte costs are read.
                bytePosition = cItem.ByteToClass(data, ref bytePosition);
                nCost = TG.ByteToint(data, ref bytePosition);
                nCost2 = TG.ByteToint(data, ref bytePosition);
                // The stamina entity moves bytePosition only through the ref argument; its return
                // value is not used.
                eCharacter.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());
                // The item block is written before the costs, mirroring ByteToClass.
                AddMemoryStream(memoryInfo, cItem.ToByte());
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nCost));
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nCost2));
                AddMemoryStream(memoryInfo, eCharacter.ToByte());
 
                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM_A : SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// The whole payload after the header: a 4-byte stage id.
            /// </summary>
            public Int32 nStageID;

            /// <summary>
            /// Uses the same protocol value as SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM but carries
            /// only the stage id.
            /// </summary>
            public SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM_A()
                : base(Protocol.CGNETMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM)
            { }

            public SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM_A(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Reads the single 4-byte stage id that ToByte appends.
                nStageID = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());

                AddMemoryStream(memoryInfo, BitConverter.GetBytes(nStageID));

                return SetLength(memoryInfo).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT : SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT_HEAD
        {
            /// <summary>
            /// The 4 passed in is only the list's starting capacity, not a limit. Any number of ids
            /// can be added and all of them are sent.
            /// </summary>
            public List<long> arrMaterialEntityIDs = new List<long>(4);     // ŔçĽ±ĹĂÇŃ żřĽŇ ŔÎşĄĹä¸® żŕ°ü ˝Ă±×ł»Ăł ĹĂ¸í.

            /// <summary>
            /// Passes the compose protocol through the head base class.
            /// </summary>
            public SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT()
                : base(Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_COMPOSE)
            { }

            public SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT(byte[] data)
            {
                int bytePosition = 0;

                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // The head's fields come first; the material list is a count-prefixed tail after
                // them.
                base.ByteToClass(data, ref bytePosition);

                // A 4-byte count comes before the ids. For example, a count of 2 reads two 8-byte
                // ids, so 20 bytes are used after the head.
                int count = TG.ByteToint(data, ref bytePosition);

                for (int indexMaterial = 0; indexMaterial < count; ++indexMaterial)
                {
                    // Entries are appended to the existing list, so parsing into an object that
                    // already holds ids keeps the old ones.
                    arrMaterialEntityIDs.Add(TG.ByteToENTITY_ID(data, ref bytePosition));
                }

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream memoryInfo = new MemoryStream();
                AddMemoryStream(memoryInfo, base.ToByte());

                // The count written is the list's current size, so the prefix always matches the
                // number of ids that follow.
                int count = arrMaterialEntityIDs.Count;
                AddMemoryStream(memoryInfo, BitConverter.GetBytes(count));

                for (int indexMaterial = 0; indexMaterial < count; ++indexMaterial)
                {
                    // Each id is written as 8 bytes in list order, matching the reads in
                    // ByteToClass.
                    AddMemoryStream(memoryInfo, BitConverter.GetBytes(arrMaterialEntityIDs[indexMaterial]));
                }

                // Length handling runs last, after the count and every id are in the stream.
                return SetLength(memoryInfo).ToArray();
            }
        }
    }
}
