/*
 * Defines the request asking whom the player recommended, and its reply. The request has no body
 * beyond the game request header. The reply carries the recommender's entity id, a nickname in a
 * fixed 33-character field and an int count. ByteToClass reads these after the base result header
 * in the same order that ToByte writes them, so their order and widths must stay in step.
 */
using System;
using static Definition;
using System.IO;


namespace Server
{
    public partial class MsgStruct
    {
        public class SMESSAGE_REQUEST_WHO_DID_I_RECOMMEND : SMESSAGE_REQUEST_GAME
        {
            public SMESSAGE_REQUEST_WHO_DID_I_RECOMMEND() : base(Protocol.CGNETMESSAGE_REQUEST_WHO_DID_I_RECOMMEND) { }

            public SMESSAGE_REQUEST_WHO_DID_I_RECOMMEND(byte[] data)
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

        public class SMESSAGE_RESULT_WHO_DID_I_RECOMMEND : SMESSAGE_RESULT_GAME
        {
            public long eidRecommender = 0;
            public string strNickName;
            public int nCountRecommendMe = 0;

            /// <summary>
            /// The base constructor sets the result protocol, then the body is parsed from offset
            /// zero.
            /// </summary>
            public SMESSAGE_RESULT_WHO_DID_I_RECOMMEND(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_WHO_DID_I_RECOMMEND)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);


                eidRecommender = TG.ByteToENTITY_ID(data, ref bytePosition);
                // The nickname field is fixed at 33 characters, so its width is the same whatever
                // the name's length; ToByte uses the same size.
                strNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
                nCountRecommendMe = TG.ByteToint(data, ref bytePosition);

                return bytePosition;
            }
            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                // The id is written as an eight-byte long, which the ENTITY_ID read must consume.
                AddMemoryStream(ms, BitConverter.GetBytes(eidRecommender));
                AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(strNickName, 33));
                AddMemoryStream(ms, BitConverter.GetBytes(nCountRecommendMe));
                return SetLength(ms).ToArray();
            }
        }
    }
}
