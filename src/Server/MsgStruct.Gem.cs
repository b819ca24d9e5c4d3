/*
 * Converts gem, enchant, guardian, character-select, cash-purchase and monster-arena request and
 * result messages between their fields and a byte array, with each message a nested class of
 * MsgStruct. Decoding goes through a byte[] constructor: it starts a cursor at 0 and calls the
 * class's own ByteToClass, which lets the base class read its header and then reads each field in
 * a fixed order, advancing the shared ref position. Encoding in ToByte adds the base bytes to a
 * MemoryStream, adds the fields in that same order, and passes the stream through SetLength before
 * turning it into an array. Fields sit back to back with no tags, so in every class the read order
 * and the write order must stay identical. Primitive fields are written with
 * BitConverter.GetBytes, which follows the machine's byte order.
 */
using UnityEngine;
using System.IO;
using System;
using System.Linq;
using static Definition;

namespace Server
{
	public partial class MsgStruct
    {
        // Gem *****************************************************************
        #region Request / Result

        public partial class SMESSAGE_REQUEST_MOUNT_GEM : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // The base header is read first through the shared ref cursor, so the IDs that
                // follow start right after it. The base's return value can be ignored because the
                // ref argument already carries the new position.
                base.ByteToClass(data, ref bytePosition);

                // Read in the same order ToByte writes them: mounted item, then left, middle and
                // right gem. Swapping any two lines here without doing the same in ToByte would
                // silently put IDs into the wrong fields.
                eidMountedItem = TG.ByteToENTITY_ID(data, ref bytePosition);
                eidLeftGem = TG.ByteToENTITY_ID(data, ref bytePosition);
                eidMidGem = TG.ByteToENTITY_ID(data, ref bytePosition);
                eidRightGem = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                // A fresh stream per call, so calling ToByte twice yields two independent arrays
                // built from the fields as they are at that moment.
                MemoryStream mstream = new MemoryStream();

                // The base bytes must go in first, because ByteToClass expects the header before
                // the four IDs.
                MsgStruct.AddMemoryStream(mstream, base.ToByte());
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidMountedItem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidLeftGem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidMidGem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidRightGem));

                // SetLength gets the whole stream, header plus the four IDs, and the stream it
                // returns becomes the final array.
                return base.SetLength(mstream).ToArray();
            }
        };

        /// <summary>
        /// Adds no fields of its own. Both directions only delegate to the base, so this result
        /// carries just the base result layout and is built with the CGNETMESSAGE_RESULT_MOUNT_GEM
        /// protocol value.
        /// </summary>
        public class SMESSAGE_RESULT_MOUNT_GEM : MsgStruct.SMESSAGE_RESULT_GAME
        {
            public SMESSAGE_RESULT_MOUNT_GEM() : base(Protocol.CGNETMESSAGE_RESULT_MOUNT_GEM) {}

            /// <summary>
            /// Passes no protocol value to the base; the base's parameterless constructor runs
            /// implicitly, and everything else comes from decoding data from position 0.
            /// </summary>
            public SMESSAGE_RESULT_MOUNT_GEM(byte[] data)
            {
                int nPosition = 0;
                // ByteToClass in these classes is a non-virtual method that hides the base one.
                // This call therefore reaches this class's version, and that version reaches the
                // base through an explicit base call.
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                return base.SetLength(mstream).ToArray();
            }
        };

        public class SMESSAGE_REQUEST_UPGRADE_GEM : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            /// <summary>
            /// Fixed at five slots. ByteToClass and ToByte both loop exactly five times, so
            /// replacing this with a shorter array makes the access at index 4 throw
            /// IndexOutOfRangeException, and slots past index 4 in a longer array are neither sent
            /// nor filled.
            /// </summary>
            public long[] array_eidMaterialGem = new long[5];

            public SMESSAGE_REQUEST_UPGRADE_GEM() : base(Protocol.CGNETMESSAGE_REQUEST_UPGRADE_GEM) {}

            /// <summary>
            /// Field initializers run before this constructor body, so the five-slot array already
            /// exists when ByteToClass writes into it.
            /// </summary>
            public SMESSAGE_REQUEST_UPGRADE_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Reads five IDs back to back right after the header, filling slots 0 to 4 in
                // order.
                for (int i = 0; i < 5; ++i)
                {
                    this.array_eidMaterialGem[i] = TG.ByteToENTITY_ID(data, ref bytePosition);
                }

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                // All five slots are written, including any left at their default of zero, so the
                // payload after the header is always 5 × 8 = 40 bytes.
                for (int i = 0; i < 5; ++i)
                {
                    MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.array_eidMaterialGem[i]));
                }

                return base.SetLength(mstream).ToArray();
            }
        };

        public class SMESSAGE_RESULT_UPGRADE_GEM : MsgStruct.SMESSAGE_RESULT_GAME
        {
            /// <summary>
            /// Declared first but sent last, after the new gem entity. Wire order is set by
            /// ByteToClass and ToByte, not by declaration order.
            /// </summary>
            public int nSubGold;

            public long[] array_eidMaterialGem = new long[5];

            /// <summary>
            /// Created by its initializer so ByteToClass can decode straight into it. How many
            /// bytes it takes is set by its own ByteToClass and ToByte.
            /// </summary>
            public GEM.ENTITY eNewGem = new GEM.ENTITY();

            public SMESSAGE_RESULT_UPGRADE_GEM() : base(Protocol.CGNETMESSAGE_RESULT_UPGRADE_GEM) {}

            public SMESSAGE_RESULT_UPGRADE_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Same five-ID block as the upgrade request, so the first 40 bytes after the
                // header have the same layout in both messages.
                for (int i = 0; i < 5; ++i)
                {
                    this.array_eidMaterialGem[i] = TG.ByteToENTITY_ID(data, ref bytePosition);
                }

                // bytePosition is passed by ref and also overwritten with the returned value. The
                // entity's return value therefore decides where nSubGold is read from.
                bytePosition = this.eNewGem.ByteToClass(data, ref bytePosition);

                this.nSubGold = TG.ByteToint(data, ref bytePosition);
                
                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                // After the header come 40 bytes of material IDs, then whatever eNewGem.ToByte
                // returns, then 4 bytes of nSubGold; ByteToClass reads them back in exactly that
                // order.
                for (int i = 0; i < 5; ++i)
                {
                    MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.array_eidMaterialGem[i]));
                }
                
                MsgStruct.AddMemoryStream( mstream, this.eNewGem.ToByte() );

                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.nSubGold));

                return base.SetLength(mstream).ToArray();
            }
        };

        public class SMESSAGE_REQUEST_OPTIONCHANGE_GEM : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public int nType;
            public long eidEnchantStone;
            /// <summary>
            /// Carries the whole gem entity, not just its ID. Its initializer must run before
            /// decoding, and field initializers do run before the constructor body.
            /// </summary>
            public GEM.ENTITY eChangOptionGem = new GEM.ENTITY();

            public SMESSAGE_REQUEST_OPTIONCHANGE_GEM() : base(Protocol.CGNETMESSAGE_REQUEST_OPTIONCHANGE_GEM) { }

            public SMESSAGE_REQUEST_OPTIONCHANGE_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // After the header: nType as 4 bytes, eidEnchantStone next, then the gem entity,
                // which must come last so its variable part does not shift the fixed fields.
                this.nType = TG.ByteToint(data, ref bytePosition);

                this.eidEnchantStone = TG.ByteToENTITY_ID(data, ref bytePosition);

                // As in the upgrade result, the nested entity's return value replaces
                // bytePosition. The caller then takes the final position from this method's
                // return.
                bytePosition = this.eChangOptionGem.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                // Written in the order ByteToClass reads: 4-byte nType, eidEnchantStone, then the
                // gem's own bytes.
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.nType));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidEnchantStone));

                MsgStruct.AddMemoryStream(mstream, this.eChangOptionGem.ToByte());

                return base.SetLength(mstream).ToArray();
            }
        };

        public class SMESSAGE_RESULT_OPTIONCHANGE_GEM : MsgStruct.SMESSAGE_RESULT_GAME
        {
            public int nType;
            public long eidEnchantStone;
            public int nSubEncahntStone;
            /// <summary>
            /// Declared before eChangedGem but written and read after it, as the last field of the
            /// message.
            /// </summary>
            public long eidPrevGemUID;
            public GEM.ENTITY eChangedGem = new GEM.ENTITY();

            public SMESSAGE_RESULT_OPTIONCHANGE_GEM() : base(Protocol.CGNETMESSAGE_RESULT_OPTIONCHANGE_GEM) { }

            public SMESSAGE_RESULT_OPTIONCHANGE_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Fixed part after the header: nType (4), eidEnchantStone (8), nSubEncahntStone
                // (4), 16 bytes in all. It is followed by the changed gem and then eidPrevGemUID.
                this.nType = TG.ByteToint(data, ref bytePosition);

                this.eidEnchantStone = TG.ByteToENTITY_ID(data, ref bytePosition);

                this.nSubEncahntStone = TG.ByteToint(data, ref bytePosition);

                // The gem decodes from the current cursor, and its return value sets where
                // eidPrevGemUID starts.
                bytePosition = this.eChangedGem.ByteToClass(data, ref bytePosition);

                this.eidPrevGemUID = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                // Mirrors ByteToClass: three fixed fields, the gem entity, then the previous gem
                // ID at the very end.
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.nType));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidEnchantStone));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.nSubEncahntStone));

                MsgStruct.AddMemoryStream(mstream, this.eChangedGem.ToByte());

                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidPrevGemUID));

                return base.SetLength(mstream).ToArray();
            }
        };

        /// <summary>
        /// The sell request and sell result share one layout after their headers: an 8-byte gem ID
        /// followed by a 4-byte nAddGold, 12 bytes in all.
        /// </summary>
        public class SMESSAGE_REQUEST_SELL_GEM : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public long eidGem;
            public int nAddGold;

            public SMESSAGE_REQUEST_SELL_GEM() : base(Protocol.CGNETMESSAGE_REQUEST_SELL_GEM) { }

            public SMESSAGE_REQUEST_SELL_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                this.eidGem = TG.ByteToENTITY_ID(data, ref bytePosition);
                // nAddGold follows the 8-byte gem ID directly, so it starts 8 bytes after the end
                // of the header.
                this.nAddGold = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidGem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.nAddGold));

                return base.SetLength(mstream).ToArray();
            }
        };

        /// <summary>
        /// Field for field the same as the sell request; only the base class and the protocol value
        /// given to the base differ.
        /// </summary>
        public class SMESSAGE_RESULT_SELL_GEM : MsgStruct.SMESSAGE_RESULT_GAME
        {
            public long eidGem;
            public int nAddGold;

            public SMESSAGE_RESULT_SELL_GEM() : base(Protocol.CGNETMESSAGE_RESULT_SELL_GEM) { }

            public SMESSAGE_RESULT_SELL_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                this.eidGem = TG.ByteToENTITY_ID(data, ref bytePosition);
                // Same read order as the request, so one body can be decoded by either class once
                // the headers are read.
                this.nAddGold = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidGem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.nAddGold));

                return base.SetLength(mstream).ToArray();
            }
        };

        /// <summary>
        /// Payload after the header is two IDs, item first and mounted gem second, 16 bytes in all.
        /// </summary>
        public class SMESSAGE_REQUEST_DETACH_GEM : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public long eidItem;
            public long eidMountedGem;

            public SMESSAGE_REQUEST_DETACH_GEM() : base(Protocol.CGNETMESSAGE_REQUEST_DETACH_GEM) { }

            public SMESSAGE_REQUEST_DETACH_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Item ID first, gem ID second. ToByte uses the same order, and swapping one side
                // only would swap the two values.
                this.eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
                this.eidMountedGem = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidItem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidMountedGem));

                return base.SetLength(mstream).ToArray();
            }
        };

        /// <summary>
        /// Starts with the same two IDs as the detach request and appends nSubGold, 8 + 8 + 4 = 20
        /// bytes after the header.
        /// </summary>
        public class SMESSAGE_RESULT_DETACH_GEM : MsgStruct.SMESSAGE_RESULT_GAME
        {
            public long eidItem;
            public long eidMountedGem;
            public int nSubGold;

            public SMESSAGE_RESULT_DETACH_GEM() : base(Protocol.CGNETMESSAGE_RESULT_DETACH_GEM) { }

            public SMESSAGE_RESULT_DETACH_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                this.eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
                this.eidMountedGem = TG.ByteToENTITY_ID(data, ref bytePosition);
                // The extra 4-byte int comes after both IDs, so the first 16 bytes match the
                // request's layout.
                this.nSubGold = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidItem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidMountedGem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.nSubGold));

                return base.SetLength(mstream).ToArray();
            }
        };

        /// <summary>
        /// Payload after the header is the item ID followed by the socket tool ID, 16 bytes.
        /// </summary>
        public class SMESSAGE_REQUEST_NEWSOCKET_GEM : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public long eidItem;
            public long eidSocketTool;

            public SMESSAGE_REQUEST_NEWSOCKET_GEM() : base(Protocol.CGNETMESSAGE_REQUEST_NEWSOCKET_GEM) { }

            public SMESSAGE_REQUEST_NEWSOCKET_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Read in the order ToByte writes: item, then socket tool.
                this.eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
                this.eidSocketTool = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidItem));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidSocketTool));
                
                return base.SetLength(mstream).ToArray();
            }
        };

        public class SMESSAGE_RESULT_NEWSOCKET_GEM : MsgStruct.SMESSAGE_RESULT_GAME
        {
            public long eidSocketTool;

            /// <summary>
            /// Declared after eidSocketTool but sent first. The whole item entity precedes the tool
            /// ID on the wire.
            /// </summary>
            public ITEM.ENTITY eItem = new ITEM.ENTITY();

            public SMESSAGE_RESULT_NEWSOCKET_GEM() : base(Protocol.CGNETMESSAGE_RESULT_NEWSOCKET_GEM) { }

            public SMESSAGE_RESULT_NEWSOCKET_GEM(byte[] data)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                
                // The item entity is decoded first, and its return value replaces bytePosition.
                // eidSocketTool is read from that position.
                bytePosition = this.eItem.ByteToClass(data, ref bytePosition);
                this.eidSocketTool = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());
                // Entity bytes first, then the tool ID, matching the read order in ByteToClass.
                MsgStruct.AddMemoryStream(mstream, this.eItem.ToByte());
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.eidSocketTool));

                return base.SetLength(mstream).ToArray();
            }
        };


        /// <summary>
        /// After the header: eidItem (8), nEnchantResult (4), eidEnchantStone (8), nConsumeCount
        /// (4), 24 bytes. The three fields with zero initializers are still written when left
        /// unset, so the length never changes.
        /// </summary>
        public class SMESSAGE_REQUEST_ENCHANT_ITEM : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public long eidItem;
            public int nEnchantResult = 0;
            public long eidEnchantStone = 0;
            public int nConsumeCount = 0;

            public SMESSAGE_REQUEST_ENCHANT_ITEM() : base(Protocol.CGNETMESSAGE_REQUEST_ENCHANT_ITEM) { }

            public SMESSAGE_REQUEST_ENCHANT_ITEM(byte[] data)
            {
                int nPosition = 0;
                // Unqualified call to the same hiding ByteToClass that the other constructors
                // reach with this.
                ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Order must match ToByte below: item ID, 4-byte result, stone ID, 4-byte count.
                eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
                nEnchantResult = TG.ByteToint(data, ref bytePosition);
                eidEnchantStone = TG.ByteToENTITY_ID(data, ref bytePosition);
                nConsumeCount = TG.ByteToint(data, ref bytePosition);
                
                return bytePosition;

            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                // Every field is written even if still at its initial zero, keeping the payload at
                // 24 bytes.
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.eidItem));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nEnchantResult));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.eidEnchantStone));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nConsumeCount));

                return SetLength(mstream).ToArray();
            }
        };

        #region 수호신
        /// <summary>
        /// Has only a byte[] constructor, so in this code it is built by decoding. Payload after
        /// the header is 48 bytes: 8+4+4 for the first guardian, 8+4 for the base material, then
        /// six 4-byte ints.
        /// </summary>
        public class SMESSAGE_RESULT_EVOLUTION_GUARDIAN : MsgStruct.SMESSAGE_RESULT_GAME
        {
            #region 재료 수호신
            public long eidGuardian;
            public int cidGuardian;
            /// <summary>
            /// Declared int, read with ByteToint and written as 4 bytes.
            /// </summary>
            public int sInitLev = 0;
            #endregion

            #region 베이스 수호신
            public long eidBaseMaterial;
            public int cidBaseMaterial;
            #endregion

            /// <summary>
            /// These three ints sit between the base-material pair and the totals on the wire, in
            /// the order nDeloyIdx, nIsMainAttacker, nIsSubAttacker.
            /// </summary>
            public int nDeloyIdx = 0;
            public int nIsMainAttacker = 0;
            public int nIsSubAttacker = 0;

            public int nTotalGold;
            public int nTotalStone;

            /// <summary>
            /// Unlike most byte[] constructors here, this one gives the base a protocol value
            /// before decoding; base.ByteToClass then reads the header from data.
            /// </summary>
            public SMESSAGE_RESULT_EVOLUTION_GUARDIAN(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_EVOLUTION_GUARDIAN)
            {
                int nPosition = 0;
                this.ByteToClass(data, ref nPosition);
            }   

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                eidGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
                // Read with ByteToCLASS_ID but written with GetBytes on an int, so it takes 4
                // bytes. Both class-ID fields must keep the same width on both sides.
                cidGuardian = TG.ByteToCLASS_ID(data, ref bytePosition);
                sInitLev = TG.ByteToint(data, ref bytePosition);

                // Second block: base material entity ID then its class ID, starting 16 bytes after
                // the header.
                eidBaseMaterial = TG.ByteToENTITY_ID(data, ref bytePosition);
                cidBaseMaterial = TG.ByteToCLASS_ID(data, ref bytePosition);

                nDeloyIdx = TG.ByteToint(data, ref bytePosition);


                nIsMainAttacker = TG.ByteToint(data, ref bytePosition);
                nIsSubAttacker = TG.ByteToint(data, ref bytePosition);

                // The two totals are the last 8 bytes. Anything appended here must also be
                // appended after nTotalStone in ToByte.
                nTotalGold = TG.ByteToint(data, ref bytePosition);
                nTotalStone = TG.ByteToint(data, ref bytePosition);
                
                return bytePosition;

            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                // Written in exactly the order ByteToClass reads: guardian triple, base-material
                // pair, deploy index, two attacker flags, two totals.
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.eidGuardian));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.cidGuardian));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.sInitLev));

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.eidBaseMaterial));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.cidBaseMaterial));

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nDeloyIdx));

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nIsMainAttacker));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nIsSubAttacker));

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nTotalGold));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nTotalStone));

                return SetLength(mstream).ToArray();
            }

        };

        /// <summary>
        /// Same fixed five-slot pattern as the upgrade request: 5 × 8 = 40 bytes after the header.
        /// The array must keep at least five elements, or the loops throw at index 4.
        /// </summary>
        public class SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public long[] array_eIdEntity = new long[5];

            public SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA() : base(Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA) { }

            public SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA(byte[] data)
            {
                int nPosition = 0;
                ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                // Fills slots 0 to 4 in order straight after the header.
                for (int i = 0; i < 5; ++i)
                {
                    array_eIdEntity[i] = TG.ByteToENTITY_ID(data, ref bytePosition);
                }

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                // Unset slots are sent as zero, so the payload length is fixed.
                for (int i = 0; i < 5; ++i)
                {
                    MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.array_eIdEntity[i]));
                }

                return SetLength(mstream).ToArray();
            }
        };

        /// <summary>
        /// Payload after the header is the main guardian ID then the sub guardian ID, 16 bytes.
        /// </summary>
        public class SMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public long eidMainGuardian;
            public long eidSubGuardian;

            public SMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER() : base(Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER) { }

            public SMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER(byte[] data)
            {
                int nPosition = 0;
                ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Main first, sub second, matching ToByte; reversing one side only would swap the
                // two roles.
                eidMainGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
                eidSubGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.eidMainGuardian));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.eidSubGuardian));

                return SetLength(mstream).ToArray();
            }
        };

        #endregion

        /// <summary>
        /// Payload after the header is two 8-byte IDs and a 2-byte short, 8 + 8 + 2 = 18 bytes.
        /// </summary>
        public class SMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public long eidCharacterUnselect;
            public long eidCharacterSelect;
            public short sStartClassType;

            public SMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER() : base(Protocol.CGNETMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER) { }

            public SMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER(byte[] data)
            {
                int nPosition = 0;
                ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                eidCharacterUnselect = TG.ByteToENTITY_ID(data, ref bytePosition);
                eidCharacterSelect = TG.ByteToENTITY_ID(data, ref bytePosition);
                // sStartClassType is a short, so it is read with ByteToshort and written by
                // GetBytes(short) as 2 bytes. Changing its type to int would shift every later
                // byte by 2.
                sStartClassType = TG.ByteToshort(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.eidCharacterUnselect));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.eidCharacterSelect));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.sStartClassType));

                return SetLength(mstream).ToArray();
            }
        };

        #region EtcBuy
        /// <summary>
        /// Extends BUY_CASH_HEAD, so the parameterless constructor implicitly runs HEAD's, which
        /// supplies CGNETMESSAGE_REQUEST_BUY_CASH. The full message and its head therefore use the
        /// same protocol value, and the full one adds three variable-size strings after the head's
        /// three ints.
        /// </summary>
        public class SMESSAGE_REQUEST_BUY_CASH : SMESSAGE_REQUEST_BUY_CASH_HEAD
        {
            public string productID;
            public string receiptParam1;
            public string receiptParam2;

            public SMESSAGE_REQUEST_BUY_CASH() { }

            public SMESSAGE_REQUEST_BUY_CASH(byte[] data)
            {
                int nPosition = 0;
                ByteToClass(data, ref nPosition);
            }


            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                // base.ByteToClass here is HEAD's version, which reads the game header and then
                // nBuyType, nBuyIndex and isSandbox. The cursor then points at the first string.
                base.ByteToClass(data, ref bytePosition);

                // Each variable-size read moves the cursor by however many bytes that string
                // occupied, so the three strings must be read in the order written: productID,
                // receiptParam1, receiptParam2.
                this.productID = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);
                this.receiptParam1 = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);
                this.receiptParam2 = TG.ByteToVariableSizeASCIIString(data, ref bytePosition);
                

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                // base.ToByte() is HEAD's ToByte, which has already passed the header and three
                // ints through SetLength. The strings are added after those bytes, and SetLength
                // runs again over the whole stream, strings included.
                MsgStruct.AddMemoryStream(mstream, base.ToByte());
                // Each string goes through TG.ToByteVariableSizeASCIICharArray, the writing
                // counterpart of the ByteToVariableSizeASCIIString reads in ByteToClass.
                MsgStruct.AddMemoryStream(mstream, TG.ToByteVariableSizeASCIICharArray(this.productID));
                MsgStruct.AddMemoryStream(mstream, TG.ToByteVariableSizeASCIICharArray(this.receiptParam1));
                MsgStruct.AddMemoryStream(mstream, TG.ToByteVariableSizeASCIICharArray(this.receiptParam2));

                return SetLength(mstream).ToArray();
            }

        };

        /// <summary>
        /// Usable alone or as the base of SMESSAGE_REQUEST_BUY_CASH. It adds three 4-byte ints, 12
        /// bytes, after the game header.
        /// </summary>
        public class SMESSAGE_REQUEST_BUY_CASH_HEAD : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public int nBuyType;
            public int nBuyIndex;
            public int isSandbox;

            public SMESSAGE_REQUEST_BUY_CASH_HEAD() : base(Protocol.CGNETMESSAGE_REQUEST_BUY_CASH) { }

            public SMESSAGE_REQUEST_BUY_CASH_HEAD(byte[] data)
            {
                int nPosition = 0;
                ByteToClass(data, ref nPosition);
            }


            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Three ints in a fixed order, nBuyType, nBuyIndex, isSandbox, which the derived
                // class relies on to find where its strings begin.
                this.nBuyType = TG.ByteToint(data, ref bytePosition);

                this.nBuyIndex = TG.ByteToint(data, ref bytePosition);

                this.isSandbox = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nBuyType));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nBuyIndex));
                MsgStruct.AddMemoryStream(mstream, BitConverter.GetBytes(this.isSandbox));

                return SetLength(mstream).ToArray();
            }

        };

        /// <summary>
        /// Has only a byte[] constructor, which gives the base CGNETMESSAGE_RESULT_BUY_CASH before
        /// decoding. After the header come three 4-byte ints (12 bytes) and then the two SYSTEMTIME
        /// values.
        /// </summary>
        public class SMESSAGE_RESULT_BUY_CASH : MsgStruct.SMESSAGE_RESULT_GAME
        {
            public int nCashType;
            public int nBuyIndex;
            public int nFinalQuantity;  // Cash = Total value
            public SYSTEMTIME timeLastRefreshStamina;
            public SYSTEMTIME timeCurrentTime;

            public SMESSAGE_RESULT_BUY_CASH(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_BUY_CASH)
            {
                int nPosition = 0;
                ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                this.nCashType = TG.ByteToint(data, ref bytePosition);

                this.nBuyIndex = TG.ByteToint(data, ref bytePosition);

                this.nFinalQuantity = TG.ByteToint(data, ref bytePosition);

                // Unlike the gem and item entities, the return value is not assigned back. The
                // position moves only through the ref argument, so SYSTEMTIME.ByteToClass must
                // advance it itself for timeCurrentTime to be read from the right place.
                this.timeLastRefreshStamina.ByteToClass(data, ref bytePosition);

                this.timeCurrentTime.ByteToClass(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                // Same order as ByteToClass: cash type, buy index, final quantity, then the two
                // times, last refresh first.
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nCashType));

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nBuyIndex));

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nFinalQuantity));

                MsgStruct.AddMemoryStream(mstream, this.timeLastRefreshStamina.ToByte());
                MsgStruct.AddMemoryStream(mstream, this.timeCurrentTime.ToByte());

                return SetLength(mstream).ToArray();
            }

        };
        #endregion

        #region 몬스터 PVP

        /// <summary>
        /// Uses the same protocol value as SMESSAGE_REQUEST_FIND_MONSTER_ARENA_MATCH_USER, but its
        /// payload is one 4-byte int where that class has 4 + 4 + 2 = 10 bytes. The protocol value
        /// alone does not tell the two layouts apart.
        /// </summary>
        public class SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public int isRefind;
            public SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT() : base(Protocol.CGNETMESSAGE_REQUEST_FIND_MONSTER_ARENA_MATCH_USER) { }

            public SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT(byte[] data)
            {
                int nPosition = 0;
                ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The only field, read straight after the header.
                isRefind = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.isRefind));

                return SetLength(mstream).ToArray();
            }
        };

        /// <summary>
        /// Payload after the header: nMLPoint (4), nSearchCost (4), then sFindDayRange as a 2-byte
        /// short, 10 bytes in all.
        /// </summary>
        public class SMESSAGE_REQUEST_FIND_MONSTER_ARENA_MATCH_USER : MsgStruct.SMESSAGE_REQUEST_GAME
        {
            public int nMLPoint;
            public int nSearchCost;
            public short sFindDayRange;
            public SMESSAGE_REQUEST_FIND_MONSTER_ARENA_MATCH_USER() : base(Protocol.CGNETMESSAGE_REQUEST_FIND_MONSTER_ARENA_MATCH_USER) { }

            public SMESSAGE_REQUEST_FIND_MONSTER_ARENA_MATCH_USER(byte[] data)
            {
                int nPosition = 0;
                ByteToClass(data, ref nPosition);
            }

            //////////////////////////////////////////////////////////////////////////
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                nMLPoint = TG.ByteToint(data, ref bytePosition);
                nSearchCost = TG.ByteToint(data, ref bytePosition);
                // Read with ByteToshort to match the 2 bytes GetBytes(short) writes in ToByte.
                sFindDayRange = TG.ByteToshort(data, ref bytePosition);

                return bytePosition;
            }

            //////////////////////////////////////////////////////////////////////////
            public override byte[] ToByte()
            {
                MemoryStream mstream = new MemoryStream();

                MsgStruct.AddMemoryStream(mstream, base.ToByte());

                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nMLPoint));
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.nSearchCost));
                // The short goes last, so the payload ends on a 2-byte field rather than a 4-byte
                // one.
                MsgStruct.AddMemoryStream(mstream, System.BitConverter.GetBytes(this.sFindDayRange));

                return SetLength(mstream).ToArray();
            }
        };

        #endregion
        #endregion

        #region Skill Cash
        public partial class SMESSAGE_REQUEST_USE_CRYSTAL : SMESSAGE_REQUEST
        {
            /// <summary>
            /// Derives from SMESSAGE_REQUEST, not SMESSAGE_REQUEST_GAME like the other requests
            /// here. It holds three ints, and its constructor passes
            /// CGNETMESSAGE_REQUEST_USE_CRYSTAL to the base.
            /// </summary>
            public int nConsumeType;
            public int nCount;
            public int nCount2;

            public SMESSAGE_REQUEST_USE_CRYSTAL() : base(Protocol.CGNETMESSAGE_REQUEST_USE_CRYSTAL) { }
        }
        #endregion
	}
}
