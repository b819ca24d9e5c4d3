/*
 * Defines the chat message request. After the request header it carries an int message type and a
 * variable-length Unicode string for the text. ByteToClass and ToByte handle these two fields in
 * the same order, so the two must stay in step.
 */
using System;
using static Definition;
using System.IO;

namespace Server 
{
    public partial class MsgStruct 
    {
        public class SEMSSAGE_REQUEST_SEND_CHAT_MSG : SMESSAGE_REQUEST
        {
            public int msgType = 0;
            public string chatMsg;
            public short eidGuild = 0;

            public int nResult = 0;

            public SEMSSAGE_REQUEST_SEND_CHAT_MSG() : base(Protocol.CGNETMESSAGE_REQUEST_SEND_CHAT_MSG) { }

            public SEMSSAGE_REQUEST_SEND_CHAT_MSG(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition); 
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The message type comes first as a four-byte int, matching the first field ToByte
                // writes after the header.
                msgType = TG.ByteToint(data, ref bytePosition);
                // The text is variable-sized, so the bytes it takes depend on the message, and
                // anything read after it would start wherever this read ends.
                chatMsg = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(msgType));
                AddMemoryStream(ms, TG.ToByteVariableSizeUnicodeCharArray(chatMsg));

                return SetLength(ms).ToArray();
            }
        }
    }
}
