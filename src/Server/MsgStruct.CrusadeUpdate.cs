/*
 * Handles the crusade update exchange. The request carries CRUSADE_DEPLOY entries in the same
 * count-then-entries layout as the deploy request, and the result returns REWARD_OBJECT entries in
 * that same layout. Both classes can write and read their bodies. Each reader starts with the
 * inherited header, so the shared bytePosition lands on the 4-byte count.
 */
using System.Collections.Generic;
using System;
using System.IO;

namespace Server
{
	public partial class MsgStruct
	{
        //////////////////////////////////////////////////////////////////////////
        public class SMESSAGE_REQUEST_CRUSADE_UPDATE : SMESSAGE_REQUEST_GAME
        {
            public List<CRUSADE_DEPLOY> crusadeGuardianDeploy = new List<CRUSADE_DEPLOY>();
            public SMESSAGE_REQUEST_CRUSADE_UPDATE()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_CRUSADE_UPDATE)
            {
            }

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
                // The count is taken from the list before writing, so count and entries always
                // agree. With two entries, the body is 4 bytes of count plus each entry's own
                // ToByte output.
                int temp = this.crusadeGuardianDeploy.Count;
                AddMemoryStream(ms, BitConverter.GetBytes(temp));

                for (int i = 0; i < temp; i++)
                {
                    AddMemoryStream(ms, crusadeGuardianDeploy[i].ToByte());
                }

                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_CRUSADE_UPDATE : SMESSAGE_RESULT_GAME
        {    
            /// <summary>
            /// Filled during construction; entries keep the order they had on the wire.
            /// </summary>
            public List<REWARD_OBJECT> infoRewards = new List<REWARD_OBJECT>();
            public SMESSAGE_RESULT_CRUSADE_UPDATE(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_UPDATE)
            {
                int bytePosition = 0;
                this.ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
               
                // Reading stops after exactly rewardCount entries, so the returned position marks
                // the end of the reward block.
                int rewardCount = TG.ByteToint(data, ref bytePosition);
               
                for (int i = 0; i < rewardCount; i++)
                {
                    infoRewards.Add(new REWARD_OBJECT(data, ref bytePosition));
                }
               
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new MemoryStream();
                AddMemoryStream(ms, base.ToByte());

                // Mirrors ByteToClass, so a result written here parses back to the same list.
                int rewardCount = infoRewards.Count;
                AddMemoryStream(ms, BitConverter.GetBytes(rewardCount));
                for (int nCnt = 0; nCnt < rewardCount; nCnt++)
                {
                    AddMemoryStream(ms, this.infoRewards[nCnt].ToByte());
                }

                return SetLength(ms).ToArray();
            }
        }
	}
}
