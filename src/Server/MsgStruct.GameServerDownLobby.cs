/*
 * Defines the boss raid shop messages and a request that clears stored info for a nickname.
 * Requests view, buy or refresh the shop. Results return refresh counts, shop user entries, shop
 * item entries and purchase details. Each request writes its inherited header and then fixed-width
 * fields, and each result parses in its constructor in the order the sender wrote. The view and
 * refresh results share a layout of two counted lists and differ only in their leading ints. The
 * delete request derives from SMESSAGE_REQUEST rather than SMESSAGE_REQUEST_GAME, so its header
 * comes from a different base.
 */
using System.Collections.Generic;
using System;
using System.IO;

namespace Server
{
	public partial class MsgStruct
	{
	    //////////////////////////////////////////////////////////////////////////
        public class SMESSAGE_REQUEST_VIEW_BOSSRAIDSHOP : SMESSAGE_REQUEST_GAME
        {
            public int nType            = 0;
            public int nNewGroupID      = 0;
			public int nOldGroupID		= 0;

            public SMESSAGE_REQUEST_VIEW_BOSSRAIDSHOP()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_VIEW_BOSSRAIDSHOP)
            {}

            /// <summary>
            /// The body is nType, nNewGroupID and nOldGroupID, 4 bytes each, so 12 bytes after the
            /// header.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream ms = new MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(this.nType));
                AddMemoryStream(ms, BitConverter.GetBytes(this.nNewGroupID));
				AddMemoryStream(ms, BitConverter.GetBytes(this.nOldGroupID));

                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_VIEW_BOSSRAIDSHOP : SMESSAGE_RESULT_GAME
        {
            public int 			nRefreshBossShopCount   = 0;
			public List<BOSSRAIDSHOP_INFO> 						ShopUserInfo = new List<BOSSRAIDSHOP_INFO>();
			public List<_BOSSRAIDSHOP_EVENT_INFO_HEAD> 			ShopItemInfo = new List<_BOSSRAIDSHOP_EVENT_INFO_HEAD>();
 
            public SMESSAGE_RESULT_VIEW_BOSSRAIDSHOP(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_VIEW_BOSSRAIDSHOP)
            {
                int bytePosition = 0;
                this.ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // The layout is the refresh count, then a 4-byte count and that many
                // BOSSRAIDSHOP_INFO, then a second count and that many
                // _BOSSRAIDSHOP_EVENT_INFO_HEAD. A zero count skips its list after consuming only
                // the count itself.
                nRefreshBossShopCount	= TG.ByteToint(data, ref bytePosition);
				
				int shopUserInfoCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < shopUserInfoCount; i ++ )
					this.ShopUserInfo.Add(new BOSSRAIDSHOP_INFO(data, ref bytePosition));
				
				int shopItemInfoCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < shopItemInfoCount; i ++ )
					this.ShopItemInfo.Add(new _BOSSRAIDSHOP_EVENT_INFO_HEAD(data, ref bytePosition));

                return bytePosition;
            }
        }
        
        //////////////////////////////////////////////////////////////////////////
        public class SMESSAGE_REQUEST_BUY_BOSSRAIDSHOP : SMESSAGE_REQUEST_GAME
        {
        	public int nGroupID = 0;
        	public long eidShopItem = 0;
			public REWARD_OBJECT	sItemInfo = new REWARD_OBJECT();
			public COST				sCost;

            public SMESSAGE_REQUEST_BUY_BOSSRAIDSHOP()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_BUY_BOSSRAIDSHOP)
            {}

            /// <summary>
            /// The body is nGroupID (4 bytes), then eidShopItem (8 bytes from a long), then the
            /// item and cost blocks, each written by its own ToByte. The fixed part before
            /// sItemInfo is therefore 12 bytes.
            /// </summary>
            public override byte[] ToByte()
            {
                MemoryStream ms = new MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(this.nGroupID));
                AddMemoryStream(ms, BitConverter.GetBytes(this.eidShopItem));
				AddMemoryStream(ms, this.sItemInfo.ToByte());
				AddMemoryStream(ms, this.sCost.ToByte());

                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_BUY_BOSSRAIDSHOP : SMESSAGE_RESULT_GAME
        {
        	public int nGroupID = 0;
        	public long eidShopItem = 0;
        	public SYSTEMTIME timeLastUpdateTime;
            public REWARD_OBJECT    sItemInfo = new REWARD_OBJECT();
            public COST				sCost;
			/// <summary>
			/// The last field of the buy result. It is read after the cost block, so it depends on
			/// sCost consuming exactly its own bytes.
			/// </summary>
			public long				eidNewobjUID = 0;

            public SMESSAGE_RESULT_BUY_BOSSRAIDSHOP(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_BOSSRAIDSHOP)
            {
                int bytePosition = 0;
                this.ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Fields are read in this order: group id, shop item id, last update time, item,
                // cost, new object id. eidShopItem and eidNewobjUID come through ByteToENTITY_ID,
                // while nGroupID uses ByteToint.
                nGroupID	= TG.ByteToint(data, ref bytePosition);
				eidShopItem	= TG.ByteToENTITY_ID(data, ref bytePosition);
                this.timeLastUpdateTime.ByteToClass(data, ref bytePosition);

				// sItemInfo is created in its field initializer, so it exists before its own
				// ByteToClass fills it.
				sItemInfo.ByteToClass(data, ref bytePosition);
				sCost.ByteToClass(data, ref bytePosition);

				eidNewobjUID = TG.ByteToENTITY_ID(data, ref bytePosition);

                return bytePosition;
            }
        }
        
	    //////////////////////////////////////////////////////////////////////////
        public class SMESSAGE_REQUEST_UPDATE_LIST_BOSSRAIDSHOP : SMESSAGE_REQUEST_GAME
        {
            public int nNewGroupID      = 0;
            public int nUseCrystal		= 0;

            /// <summary>
            /// Sent under the refresh-count protocol id. The body is nNewGroupID then nUseCrystal,
            /// 8 bytes after the header.
            /// </summary>
            public SMESSAGE_REQUEST_UPDATE_LIST_BOSSRAIDSHOP()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_REFRESH_COUNT_BOSSRAIDSHOP)
            {}

            public override byte[] ToByte()
            {
                MemoryStream ms = new MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                AddMemoryStream(ms, BitConverter.GetBytes(this.nNewGroupID));
                AddMemoryStream(ms, BitConverter.GetBytes(this.nUseCrystal));

                return SetLength(ms).ToArray();
            }
        }

        public class SMESSAGE_RESULT_UPDATE_LIST_BOSSRAIDSHOP : SMESSAGE_RESULT_GAME
        {
            public int 			RefreshShopCount	= 0;
            public int 			nUseCrytal			= 0;
			public List<BOSSRAIDSHOP_INFO> 								ShopUserInfo = new List<BOSSRAIDSHOP_INFO>();
			public List<_BOSSRAIDSHOP_EVENT_INFO_HEAD> 					ShopItemInfo = new List<_BOSSRAIDSHOP_EVENT_INFO_HEAD>();
 
            public SMESSAGE_RESULT_UPDATE_LIST_BOSSRAIDSHOP(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_REFRESH_COUNT_BOSSRAIDSHOP)
            {
                int bytePosition = 0;
                this.ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);

                // Same layout as the view result, except that nUseCrytal follows the refresh
                // count. Both ints must be read before the first list count.
                RefreshShopCount		= TG.ByteToint(data, ref bytePosition);
                nUseCrytal				= TG.ByteToint(data, ref bytePosition);
                
				int shopUserInfoCount	= TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < shopUserInfoCount; i ++ )
					this.ShopUserInfo.Add(new BOSSRAIDSHOP_INFO(data, ref bytePosition));
				
				int shopItemInfoCount	= TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < shopItemInfoCount; i ++ )
					this.ShopItemInfo.Add(new _BOSSRAIDSHOP_EVENT_INFO_HEAD(data, ref bytePosition));

                return bytePosition;
            }
        }

	    //////////////////////////////////////////////////////////////////////////
        public class SMESSAGE_REQUEST_DELETE_REDIS_INFO : SMESSAGE_REQUEST
        {
            public string  strNickName;

            public SMESSAGE_REQUEST_DELETE_REDIS_INFO()
                : base(Definition.Protocol.CGNETMESSAGE_REQUEST_DELETE_REDIS_INFO)
            {}

            public override byte[] ToByte()
            {
                MemoryStream ms = new MemoryStream();
                AddMemoryStream(ms, base.ToByte());
                // The nickname is the only body field and is written with 33 passed as its size.
                AddMemoryStream(ms, TG.ToByteFixedSizeUnicodeCharArray(this.strNickName, 33));

                return SetLength(ms).ToArray();
            }
        }
	}
}
