/*
 * Serializes and parses the crusade deploy request, whose body is a 4-byte count followed by that
 * many CRUSADE_DEPLOY entries. It also parses the matching result, which carries only the
 * inherited result header. ToByte and ByteToClass keep the same order, so a request written by one
 * can be read back by the other.
 */
using System.Collections.Generic;
using System;
using System.IO;

namespace Server
{
	public partial class MsgStruct
	{
        //////////////////////////////////////////////////////////////////////////
        public class SMESSAGE_REQUEST_CRUSADE_DEPLOY : SMESSAGE_REQUEST_GAME
        {
            public List<CRUSADE_DEPLOY> crusadeGuardianDeploy = new List<CRUSADE_DEPLOY>();
            public SMESSAGE_REQUEST_CRUSADE_DEPLOY()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_DEPLOY)
            {                
            }

            /// <summary>
            /// Reads the header, then the count, then builds each entry from the shared position. A
            /// zero count yields an empty list.
            /// </summary>
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                
                int count = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < count; i++)
                {
                    CRUSADE_DEPLOY temp = new CRUSADE_DEPLOY(data, ref bytePosition);
                    crusadeGuardianDeploy.Add(temp);
                }

                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                int temp = this.crusadeGuardianDeploy.Count;
                AddMemoryStream(ms, BitConverter.GetBytes(temp));

                for (int i = 0; i < temp; i++)
                {
                    AddMemoryStream(ms, crusadeGuardianDeploy[i].ToByte());
                }

                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_CRUSADE_DEPLOY : SMESSAGE_RESULT_GAME
        {
            public SMESSAGE_RESULT_CRUSADE_DEPLOY(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_DEPLOY)
            {
                int bytePosition = 0;
                // No body fields are added, so this call resolves to the inherited header parser.
                this.ByteToClass(data, ref bytePosition);
            }
        }
	}
}
