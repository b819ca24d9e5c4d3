/*
 * Defines the request for the currently enabled cash-shop group and its reply. The request has no
 * body beyond the game request header. The reply adds one int, the visible group index, after the
 * game result header. Each byte[] constructor parses from offset zero through its own ByteToClass,
 * which reads the base header first.
 */
using System;
using static Definition;
using System.IO;

namespace Server
{
    public partial class MsgStruct
    {
        public class SMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP : SMESSAGE_REQUEST_GAME
        {
            public SMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP() : base(Protocol.CGNETMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP) { }

            public SMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            /// <summary>
            /// This method hides the base method rather than overriding it, so it calls base to
            /// consume the header and returns the updated offset.
            /// </summary>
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
        public class SMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP : SMESSAGE_RESULT_GAME
        {
            public int visibleGroupIndex = 0;

            public SMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The index is the only body field: four bytes, which ToByte writes in the same
                // place.
                visibleGroupIndex = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(visibleGroupIndex));

                return SetLength(ms).ToArray();
            }
        }
    }
}
