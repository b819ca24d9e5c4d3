/*
 * Writes the crusade enemy formation result as header, nickname and guardian data, in that order.
 */
using System.IO;

namespace Server
{
	public partial class MsgStruct
	{
        //////////////////////////////////////////////////////////////////////////
        public partial class SMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION : SMESSAGE_RESULT_GAME
        {
            public override byte[] ToByte()
            {
                MemoryStream ms = new MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                // The nickname is written with 33 passed as its fixed size, ahead of the guardian
                // data.
                AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(this.strNickName, 33));   
                TG.AddMemoryStream<CRUSADE_GUARDIAN>(ms, this.crusadeGuardian);
                return SetLength(ms).ToArray();
            }
        }
	}
}
