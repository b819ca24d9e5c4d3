/*
 * Defines the gacha information message, which carries a counted list of GACHA_INFO_CLIENT entries
 * after the user message header. Both parsing and ToByte lay out the header, an int count, then
 * each entry in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static Definition;

namespace Server
{
    public partial class MsgStruct
    {
        public class SMESSAGE_GACHA_INFO_HEAD : SMESSAGE_USER
        {
            public List<GACHA_INFO_CLIENT> gacha_infos = new List<GACHA_INFO_CLIENT>();
            public SMESSAGE_GACHA_INFO_HEAD(byte[] data) : base(Protocol.CGNETMESSAGE_SEND_GACHAINFO)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // A count of three reads three entries back to back; each constructor moves
                // bytePosition past its own bytes.
                int cnt = TG.ByteToint(data, ref bytePosition);

                for(int i = 0; i < cnt; ++i)
                {
                    gacha_infos.Add(new GACHA_INFO_CLIENT(data, ref bytePosition));
                }
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new System.IO.MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                // Writes the list size before the entries so ByteToClass knows how many to read.
                int cnt = gacha_infos.Count;
                AddMemoryStream(ms, BitConverter.GetBytes(cnt));
                for (int i = 0; i < cnt; ++i)
                {
                    AddMemoryStream(ms, gacha_infos[i].ToByte());
                }
                return SetLength(ms).ToArray();
            }
        }
    }
}
