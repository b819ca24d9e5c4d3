/*
 * Defines the messages that list the contents of a group item attached to a mail and that choose
 * one item from it. Both list messages carry the mail entity id and a class id, and the reply adds
 * a counted list of REWARD_OBJECT entries. The select request instead carries an item class id, a
 * short type and a character type. Each byte[] constructor parses from offset zero through its own
 * ByteToClass, which reads the base game header first. ToByte writes the same fields in the same
 * order after the base bytes.
 */
using System;
using System.Collections.Generic;
using static Definition;
using System.IO;

namespace Server
{
    public partial class MsgStruct
    {
        public class SMEESAGE_REQUEST_GROUPITEM_LIST : SMESSAGE_REQUEST_GAME
        {
            public long eidMail = 0;
            public int cidGroupItem = 0;
            public SMEESAGE_REQUEST_GROUPITEM_LIST() : base(Protocol.CGNETMESSAGE_REQUEST_GROUPITEM_LIST) { }

            /// <summary>
            /// Parses a received list request. ByteToClass is declared without override, so this
            /// constructor binds to the version below, which calls base explicitly.
            /// </summary>
            public SMEESAGE_REQUEST_GROUPITEM_LIST(byte[] data)
            {

                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // ToByte writes these two fields as an eight-byte long and a four-byte int, 12
                // bytes after the base header, so these reads must consume the same widths.
                eidMail = TG.ByteToENTITY_ID(data, ref bytePosition);
                cidGroupItem = TG.ByteToCLASS_ID(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(eidMail));
                AddMemoryStream(ms, BitConverter.GetBytes(cidGroupItem));
                return SetLength(ms).ToArray();
            }
        }

        public class SMEESAGE_RESULT_GROUPITEM_LIST : SMESSAGE_RESULT_GAME
        {
            public long eidMail = 0;
            public int cidGroupItem = 0;
            public List<REWARD_OBJECT> infoRewards = new List<REWARD_OBJECT>();

            /// <summary>
            /// The base constructor sets the result protocol before the body is parsed.
            /// </summary>
            public SMEESAGE_RESULT_GROUPITEM_LIST(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_GROUPITEM_LIST)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                eidMail = TG.ByteToENTITY_ID(data, ref bytePosition);
                cidGroupItem = TG.ByteToCLASS_ID(data, ref bytePosition);

                // Reads the reward count, with the entries right after it. A count of zero ends
                // the body immediately after the class id.
                int cnt = TG.ByteToint(data, ref bytePosition);

                for (int i = 0; i < cnt; ++i)
                    infoRewards.Add(new REWARD_OBJECT(data, ref bytePosition));

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(eidMail));
                AddMemoryStream(ms, BitConverter.GetBytes(cidGroupItem));

                // The count goes first so the reader's loop knows how many REWARD_OBJECT records
                // follow.
                int cnt = infoRewards.Count;

                AddMemoryStream(ms, BitConverter.GetBytes(cnt));

                for (int i = 0; i < cnt; ++i)
                    AddMemoryStream(ms, infoRewards[i].ToByte());

                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_REQUEST_SELECT_GROUPITEM : SMESSAGE_REQUEST_GAME
        {
            public long eidMail = 0;
            public int cidItem = 0;
            public short sType = 0;
            public int nCharacterType = 0;
            public SMESSAGE_REQUEST_SELECT_GROUPITEM() : base(Protocol.CGNETMESSAGE_REQUEST_SELECT_GROUPITEM) { }
            public SMESSAGE_REQUEST_SELECT_GROUPITEM(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                eidMail = TG.ByteToENTITY_ID(data, ref bytePosition);
                cidItem = TG.ByteToCLASS_ID(data, ref bytePosition);
                // The short takes two bytes and sits between the class id and the character type,
                // so changing its width would shift every later field.
                sType = TG.ByteToshort(data, ref bytePosition);
                nCharacterType = TG.ByteToint(data, ref bytePosition);
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(eidMail));
                AddMemoryStream(ms, BitConverter.GetBytes(cidItem));
                // BitConverter.GetBytes on a short yields two bytes, matching the short read in
                // ByteToClass.
                AddMemoryStream(ms, BitConverter.GetBytes(sType));
                AddMemoryStream(ms, BitConverter.GetBytes(nCharacterType));

                return SetLength(ms).ToArray();
            }
        }
    }
}
