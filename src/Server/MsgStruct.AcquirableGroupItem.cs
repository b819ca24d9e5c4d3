/*
 * Builds and reads the byte layouts of the acquirable group item messages. The two request types
 * write themselves into a stream after their inherited header, and the two result types parse a
 * received buffer in their constructor. Every ToByte writes the base header first, then each field
 * in a fixed order. Any reader must consume the fields in that same order, because one
 * bytePosition is shared and advanced by every nested read. Lists go on the wire as a 4-byte count
 * followed by that many entries, so a wrong count shifts every later read.
 */
using System.Collections.Generic;
using System;
using System.IO;

namespace Server
{
	public partial class MsgStruct
	{	
	    //////////////////////////////////////////////////////////////////////////
	    public class SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM : SMESSAGE_REQUEST_GAME
        {
			public int cidGroupItem;
            public uint nDepth = 0;

	        public SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM)
	        {
             
	        }

	        /// <summary>
	        /// Reads the base header first so bytePosition sits on the first body field, then moves
	        /// past cidGroupItem and nDepth. The return value is the position just after nDepth.
	        /// </summary>
	        protected int ByteToClass (byte [] data, ref int bytePosition)
	        {
	            base.ByteToClass (data, ref bytePosition);
	            this.cidGroupItem   = TG.ByteToint( data, ref bytePosition);
	            this.nDepth         = TG.ByteToUInt32(data, ref bytePosition);
	            return bytePosition;
	        }

	        /// <summary>
	        /// The body after the base header is cidGroupItem then nDepth, 4 bytes each, so 8 bytes
	        /// in all; ByteToClass above reads them back in this same order.
	        /// </summary>
	        public override byte[] ToByte ()
	        {
	            MemoryStream    os = new MemoryStream ();
	            AddMemoryStream (os, base.ToByte ());

                AddMemoryStream(os, BitConverter.GetBytes(this.cidGroupItem));
	            AddMemoryStream (os, BitConverter.GetBytes (this.nDepth));
	         
	           
	            return SetLength (os).ToArray();
	        }
	    }
	    
	    public class SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM : SMESSAGE_RESULT_GAME
	    {
	        /// <summary>
	        /// Filled only by ByteToClass during construction, with entries kept in wire order.
	        /// </summary>
	        public List<REWARD_PREVIEW_OBJECT>                  infoRewards = new List<REWARD_PREVIEW_OBJECT>();
            public SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM)
	        {
                int bytePosition = 0;
                // Parsing starts at offset 0 of data, so the buffer must begin with the result
                // header.
                this.ByteToClass(data, ref bytePosition);
	        }

            #region ByteToClass
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // A count of zero leaves infoRewards empty. Each REWARD_PREVIEW_OBJECT gets the
                // shared position by ref, so the next entry starts where the previous one stopped.
                int rewardCount = TG.ByteToint(data, ref bytePosition);

                for (int i = 0; i < rewardCount; i++)
                    infoRewards.Add(new REWARD_PREVIEW_OBJECT(data, ref bytePosition));
                return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream ms = new MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                // The count is taken from the list itself, so the prefix always matches the number
                // of entries written after it.
                int rewardCount = infoRewards.Count;
                AddMemoryStream(ms, BitConverter.GetBytes(rewardCount));
                for (int nCnt = 0; nCnt < rewardCount; nCnt++)
                    AddMemoryStream(ms, this.infoRewards[nCnt].ToByte());
                return SetLength(ms).ToArray();
            }
            #endregion
        }



        public class SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM2 : SMESSAGE_REQUEST_GAME
        {
            public List<int> cidGroupItems = new List<int>();
            public uint nDepth = 0;

            public SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM2()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM2)
            {
            }

            public override byte[] ToByte()
            {
                MemoryStream os = new MemoryStream();
                AddMemoryStream(os, base.ToByte());

                AddMemoryStream(os, BitConverter.GetBytes(this.nDepth));

                // This layout differs from the single-item request because nDepth comes before the
                // id list. For ids 5, 9 and 12 the body is 4 bytes of depth, a 4-byte count of 3,
                // then 12 bytes of ids, 20 bytes in all.
                AddMemoryStream(os, BitConverter.GetBytes(cidGroupItems.Count));
                foreach (int cidGroupItem in cidGroupItems)
                    AddMemoryStream(os, BitConverter.GetBytes(cidGroupItem));

                return SetLength(os).ToArray();
            }
        }

        public class SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM2 : SMESSAGE_RESULT_GAME   
        {
            /// <summary>
            /// Maps each group id read from the buffer to that group's preview rewards.
            /// </summary>
            public Dictionary<int, List<REWARD_PREVIEW_OBJECT>> infoRewards = new Dictionary<int, List<REWARD_PREVIEW_OBJECT>>();

            public SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM2(byte[] data)
                : base(Definition.Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM2)
            {
                int bytePosition = 0;
                this.ByteToClass(data, ref bytePosition);
            }

            #region ByteToClass
            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                int preCount = TG.ByteToint(data, ref bytePosition);
                for (int i = 0; i < preCount; ++i)
                {
                    // Each group is an id read with ByteToCLASS_ID, then a 4-byte reward count,
                    // then that many previews.
                    int preID = TG.ByteToCLASS_ID(data, ref bytePosition);
                    List<REWARD_PREVIEW_OBJECT> preList = new List<REWARD_PREVIEW_OBJECT>();
                    
                    int rewardCount = TG.ByteToint(data, ref bytePosition);
                    for (int j = 0; j < rewardCount; ++j)
                        preList.Add(new REWARD_PREVIEW_OBJECT(data, ref bytePosition));

                    // Dictionary.Add throws if the same id appears twice in one message.
                    infoRewards.Add(preID, preList);
                }
           
                return bytePosition;
            }
            #endregion
        }
	}
}
