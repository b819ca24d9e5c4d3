/*
 * Defines the wire messages for guardian compose, awaken, sell, evolve and recall, item buy, sell,
 * equip and enchant, friend recommendation, quests and mail reading. Each is nested in MsgStruct
 * and derives from SMESSAGE_REQUEST_GAME or SMESSAGE_RESULT_GAME. In every class that decodes, a
 * constructor taking byte[] starts at offset 0 and calls ByteToClass, which lets the base class
 * consume its fields first and then reads the class's own fields through the shared bytePosition
 * cursor. ToByte goes the other way: it writes base.ToByte() into a MemoryStream, appends the same
 * fields in the same order, and passes the stream through SetLength before returning the array.
 * Nothing on the wire names a field, so the order and width of each write in ToByte must match the
 * read in ByteToClass exactly, and any change must be made on both sides and on the peer.
 */
using UnityEngine;
using System;
using System.IO;
using static Definition;
using System.Collections.Generic;
using ITEM;
using CHARACTER;
using ENTITY_ID = System.Int64;
using CLASS_ID = System.Int32;

namespace Server
{
	public partial class MsgStruct
    {
        /// <summary>
        /// Compose request whose only payload after the base fields is one guardian entity ID,
        /// which ToByte writes as 8 bytes with BitConverter.
        /// </summary>
        public class SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT_HEAD : SMESSAGE_REQUEST_GAME
        {
			public ENTITY_ID	eidDestGuardian;
            
            /// <summary>
            /// Lets the caller choose the protocol value while keeping this same payload layout.
            /// </summary>
            public SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT_HEAD(Protocol protocol) : base(protocol)
            {
            }

            public SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT_HEAD() : base(Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_COMPOSE)
            {
            }
			/// <summary>
			/// Decoding constructor. It uses the base class's parameterless constructor, so every
			/// value it ends up with, base fields included, comes from data, read from offset 0.
			/// </summary>
			public SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT_HEAD(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			/// <summary>
			/// Returns the offset just past the last field read, and also advances the caller's
			/// bytePosition by reference, so parsing can continue after this message.
			/// </summary>
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);

				// ENTITY_ID is an alias of Int64, so this reads the value that ToByte writes with
				// BitConverter.GetBytes(long).
				eidDestGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);

				return bytePosition;
			}

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
				// BitConverter.GetBytes(long) yields 8 bytes in the machine's byte order, and that
				// order has to agree with what TG.ByteToENTITY_ID expects on the reading side.
				AddMemoryStream(stream, BitConverter.GetBytes(eidDestGuardian));
				// SetLength is applied only after every field has been appended, so it works on
				// the complete message.
				return SetLength(stream).ToArray();
            }
		}

	    /// <summary>
	    /// Awaken request naming two guardians: ToByte writes the base guardian first and the
	    /// material guardian second, 16 bytes in all after the base fields.
	    /// </summary>
	    public class SMESSAGE_REQUEST_GUARDIAN_AWAKE : SMESSAGE_REQUEST_GAME
        {
			public ENTITY_ID	eidBaseGuardian;
			public ENTITY_ID	eidMaterialGuardian;
            
            public SMESSAGE_REQUEST_GUARDIAN_AWAKE(Protocol protocol) : base(protocol)
            {
            }

            public SMESSAGE_REQUEST_GUARDIAN_AWAKE() : base(Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_AWAKE)
            {
            }
			public SMESSAGE_REQUEST_GUARDIAN_AWAKE(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
               	
				// Both IDs have the same type and width, so swapping this order on one side only
				// would not fail; it would silently exchange base and material.
				eidBaseGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
				eidMaterialGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
               
				return bytePosition;
			}

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(eidBaseGuardian));
				AddMemoryStream(stream, BitConverter.GetBytes(eidMaterialGuardian));
			
				return SetLength(stream).ToArray();
            }
		}
	    /// <summary>
	    /// Awaken result carrying the guardian's new level values and the gold subtracted.
	    /// </summary>
	    public class SMESSAGE_RESULT_GUARDIAN_AWAKE : SMESSAGE_RESULT_GAME
        {			
			public ENTITY_ID eidBaseGuardian;
			/// <summary>
			/// A 2-byte short on the wire, unlike the 4-byte int of the same name in
			/// SMESSAGE_RESULT_COMPOSE_GUARDIAN.
			/// </summary>
			public short sIsMaxLevReward;
			public int nLev;
			public int nSkillLev;
			public int nAwakeLev;
			public int nExp;
			public int nSubGold;

            /// <summary>
            /// Result messages here are built only from received bytes: the constructor passes its
            /// protocol to the base and then decodes data from offset 0.
            /// </summary>
            public SMESSAGE_RESULT_GUARDIAN_AWAKE(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_GUARDIAN_AWAKE)
            {
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data , ref bytePosition);
               
				eidBaseGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);

				// After the 8-byte ID this short takes 2 bytes and five 4-byte ints follow, so the
				// payload is 8 + 2 + 5×4 = 30 bytes. Any change in the short's width moves every
				// later field.
				sIsMaxLevReward = TG.ByteToshort(data, ref bytePosition);
				nLev = TG.ByteToint(data, ref bytePosition);
				nSkillLev = TG.ByteToint(data, ref bytePosition);
				nAwakeLev = TG.ByteToint(data, ref bytePosition);
				nExp = TG.ByteToint(data, ref bytePosition);

				nSubGold = TG.ByteToint(data, ref bytePosition);
			
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();

                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(eidBaseGuardian));
			
				// GetBytes(short) emits exactly 2 bytes, keeping the write the same width as the
				// ByteToshort read.
				AddMemoryStream(stream, BitConverter.GetBytes(sIsMaxLevReward));
				AddMemoryStream(stream, BitConverter.GetBytes(nLev));
				AddMemoryStream(stream, BitConverter.GetBytes(nSkillLev));
				AddMemoryStream(stream, BitConverter.GetBytes(nAwakeLev));
				AddMemoryStream(stream, BitConverter.GetBytes(nExp));

				AddMemoryStream(stream, BitConverter.GetBytes(nSubGold));
				
				return SetLength(stream).ToArray();
            }
		}

	    /// <summary>
	    /// Sell request carrying a count-prefixed list of guardian entity IDs.
	    /// </summary>
	    public class SMESSAGE_REQUEST_SELL_GUARDIAN_LIST : SMESSAGE_REQUEST_GAME
        {
			/// <summary>
			/// The capacity of 20 only preallocates; the decoder appends as many IDs as the count
			/// field says, with no upper limit.
			/// </summary>
			public List<ENTITY_ID>				arrSellGuardianList = new List<ENTITY_ID>(20);

            public SMESSAGE_REQUEST_SELL_GUARDIAN_LIST() : base(Protocol.CGNETMESSAGE_REQUEST_SELL_GUARDIAN_LIST)
			{
            }
			public SMESSAGE_REQUEST_SELL_GUARDIAN_LIST(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data , ref bytePosition);
                
                // The count prefix is a 4-byte int. With 3 IDs the payload is 4 + 3×8 = 28 bytes.
                // A count of zero or less reads no IDs. Decoding appends to the list from the
                // field initializer, which is empty when the constructor runs.
                int nGuardianCount = TG.ByteToint(data, ref bytePosition);
				for(int i = 0; i < nGuardianCount; i++)
				{
					arrSellGuardianList.Add(TG.ByteToENTITY_ID(data, ref bytePosition));
				}

				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();

				AddMemoryStream(stream, base.ToByte());

                // Count is taken once and used for both the prefix and the loop, so the number of
                // IDs written always equals the prefix.
                int nGuardianCount = arrSellGuardianList.Count;
				AddMemoryStream(stream, BitConverter.GetBytes(nGuardianCount));
				for(int i = 0 ; i < nGuardianCount ; ++i)
				{
					AddMemoryStream(stream, BitConverter.GetBytes(arrSellGuardianList[i]));
				}

				return SetLength(stream).ToArray();
            }
		}
        /// <summary>
        /// Uses the same protocol value as SMESSAGE_REQUEST_SELL_GUARDIAN_LIST but carries only a
        /// 4-byte money total instead of the ID list. The protocol value alone does not tell the
        /// two layouts apart, so a reader must pick the class by context.
        /// </summary>
        public class SMESSAGE_REQUEST_SELL_GUARDIAN_LIST_HEAD : SMESSAGE_REQUEST_GAME
        {
            public int nSumSellMoney;

            public SMESSAGE_REQUEST_SELL_GUARDIAN_LIST_HEAD() : base(Protocol.CGNETMESSAGE_REQUEST_SELL_GUARDIAN_LIST)
            {
            }

            public SMESSAGE_REQUEST_SELL_GUARDIAN_LIST_HEAD(byte[] data)
            {
                int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }

            protected int ByteToClass(byte[] data, ref int bytePosition)
            {
                base.ByteToClass(data, ref bytePosition);
                      
				nSumSellMoney = TG.ByteToint(data, ref bytePosition);
            
				return bytePosition;
            }

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();

                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(nSumSellMoney));
				
				return SetLength(stream).ToArray();
            }
        }

		/// <summary>
		/// Evolution request: ToByte writes a 4-byte CLASS_ID and then an 8-byte entity ID, 12
		/// bytes after the base fields.
		/// </summary>
		public class SMESSAGE_REQUEST_EVOLUTION_GUARDIAN : SMESSAGE_REQUEST_GAME
        {
			public CLASS_ID							cidMaker;
			public ENTITY_ID						eidBaseGuardian;
            
            public SMESSAGE_REQUEST_EVOLUTION_GUARDIAN() : base(Protocol.CGNETMESSAGE_REQUEST_EVOLUTION_GUARDIAN)
			{
            }
			public SMESSAGE_REQUEST_EVOLUTION_GUARDIAN(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
               
				cidMaker = TG.ByteToCLASS_ID(data, ref bytePosition);
				eidBaseGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
				
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
				AddMemoryStream(stream, BitConverter.GetBytes(cidMaker));
				AddMemoryStream(stream, BitConverter.GetBytes(eidBaseGuardian));

                return SetLength(stream).ToArray();
            }
		}
        /// <summary>
        /// Recall request mixing nested structures with plain values. The soul-stone item and the
        /// cost serialize themselves, so their widths are set by ITEM.ENTITY and COST, and three
        /// 4-byte ints follow them.
        /// </summary>
        public class SMESSAGE_REQUEST_RECALL_GUARDIAN : SMESSAGE_REQUEST_GAME
        {
			public ITEM.ENTITY						eItemSoulStone = new ITEM.ENTITY();
			public COST								sUseCost;
			public CLASS_ID							cidRecallGuardian;
			public int								nRecallGuardianLev;
			public int								nAllRoundStone;
            
            public SMESSAGE_REQUEST_RECALL_GUARDIAN() : base(Protocol.CGNETMESSAGE_REQUEST_RECALL_GUARDIAN)
            {}

			public SMESSAGE_REQUEST_RECALL_GUARDIAN(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
                
				// The nested readers advance bytePosition themselves. The order of item, cost,
				// class ID, level and stone count mirrors ToByte.
				eItemSoulStone.ByteToClass(data, ref bytePosition);
				sUseCost.ByteToClass(data, ref bytePosition);
				cidRecallGuardian = TG.ByteToCLASS_ID(data, ref bytePosition);
				nRecallGuardianLev = TG.ByteToint(data, ref bytePosition);
				nAllRoundStone = TG.ByteToint(data, ref bytePosition);
               
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();

                AddMemoryStream(stream, base.ToByte());
				AddMemoryStream(stream, eItemSoulStone.ToByte());
				AddMemoryStream(stream, sUseCost.ToByte());
				AddMemoryStream(stream, BitConverter.GetBytes(cidRecallGuardian));
				AddMemoryStream(stream, BitConverter.GetBytes(nRecallGuardianLev));
				AddMemoryStream(stream, BitConverter.GetBytes(nAllRoundStone));

                return SetLength(stream).ToArray();
            }
		}
        /// <summary>
        /// Recall result. Unlike the request, it puts the guardian's entity ID, class and level
        /// before the cost and ends with the used stone count, so the two layouts are not
        /// interchangeable.
        /// </summary>
        public class SMESSAGE_RESULT_RECALL_GUARDIAN : SMESSAGE_RESULT_GAME
        {
			public ENTITY_ID						eidRecallGuardian;
			public CLASS_ID							cidRecallGuardian;
			public int								nRecallGuardianLev;
			public COST								sUseCost = new COST();
			public int								nUseAllRoundStoneCount;

            public SMESSAGE_RESULT_RECALL_GUARDIAN(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_RECALL_GUARDIAN)
            {
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
                      
				eidRecallGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
				cidRecallGuardian = TG.ByteToCLASS_ID(data, ref bytePosition);
				nRecallGuardianLev = TG.ByteToint(data, ref bytePosition);
				// The cost sits between the level and the stone count here, and ToByte writes it
				// at the same place.
				sUseCost.ByteToClass(data, ref bytePosition);
				nUseAllRoundStoneCount = TG.ByteToint(data, ref bytePosition);
               
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();

                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(eidRecallGuardian));
				AddMemoryStream(stream, BitConverter.GetBytes(cidRecallGuardian));
				AddMemoryStream(stream, BitConverter.GetBytes(nRecallGuardianLev));
				AddMemoryStream(stream, sUseCost.ToByte());
				AddMemoryStream(stream, BitConverter.GetBytes(nUseAllRoundStoneCount));
				
				return SetLength(stream).ToArray();
            }
		}

		/// <summary>
		/// Reward result with two self-serializing parts, an item entity followed by a stamina
		/// entity. Each part's ByteToClass consumes exactly what its ToByte wrote.
		/// </summary>
		public class SMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM : SMESSAGE_RESULT_GAME
		{
			public ITEM.ENTITY						eItem = new ITEM.ENTITY();
			public ENTITY_STAMINA					eCharcter = new ENTITY_STAMINA();

            public SMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
                
				eItem.ByteToClass(data, ref bytePosition);
				eCharcter.ByteToClass(data, ref bytePosition);
            
				return bytePosition;
			}
			
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();

				AddMemoryStream(stream, base.ToByte());
				AddMemoryStream(stream, eItem.ToByte());
				AddMemoryStream(stream, eCharcter.ToByte());

				return SetLength(stream).ToArray();
            }
		}

		/// <summary>
		/// Uses the same protocol value as SMESSAGE_REQUEST_BUY_EXIST_ITEM but carries a whole
		/// ITEM.ENTITY instead of an ID, a count and a cost, so the receiver must know which of the
		/// two it is reading.
		/// </summary>
		public class SMESSAGE_REQUEST_BUY_EXIST_ITEM_CLIENT : SMESSAGE_REQUEST_GAME
		{
			public ITEM.ENTITY						eItem = new ITEM.ENTITY();

            public SMESSAGE_REQUEST_BUY_EXIST_ITEM_CLIENT() : base(Protocol.CGNETMESSAGE_REQUEST_BUY_EXIST_ITEM)
            {
            }
			public SMESSAGE_REQUEST_BUY_EXIST_ITEM_CLIENT(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data , ref bytePosition);
               
                // The value returned by eItem.ByteToClass is assigned back to bytePosition on top
                // of the ref update, so that returned offset is what this method passes on.
                bytePosition = eItem.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, eItem.ToByte());

                return SetLength(stream).ToArray();
            }
		}

        /// <summary>
        /// Buy request for an existing item: 8-byte item ID, then the count as a 4-byte int, then
        /// the COST structure.
        /// </summary>
        public class SMESSAGE_REQUEST_BUY_EXIST_ITEM : SMESSAGE_REQUEST_GAME
        {
			public ENTITY_ID						eidItem;
			public int 								sItemCount;
			public COST								sCost;

            public SMESSAGE_REQUEST_BUY_EXIST_ITEM() : base(Protocol.CGNETMESSAGE_REQUEST_BUY_EXIST_ITEM)
            {
            }

			public SMESSAGE_REQUEST_BUY_EXIST_ITEM(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data , ref bytePosition);
               
				eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
				sItemCount = TG.ByteToint(data, ref bytePosition);

                // As with the item above, the position returned by the nested reader becomes the
                // cursor value this method returns.
                bytePosition = sCost.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(eidItem));
				AddMemoryStream(stream, BitConverter.GetBytes(sItemCount));
				AddMemoryStream(stream, sCost.ToByte());

                return SetLength(stream).ToArray();
            }
		}
		/// <summary>
		/// Buy result: the item class first and the cost second, in both directions.
		/// </summary>
		public class SMESSAGE_RESULT_BUY_EXIST_ITEM : SMESSAGE_RESULT_GAME
		{
			public ITEM.CLASS						cItem = new ITEM.CLASS();
			public COST 							sCost;

            public SMESSAGE_RESULT_BUY_EXIST_ITEM(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_BUY_EXIST_ITEM)
            {
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
               
                bytePosition = cItem.ByteToClass(data, ref bytePosition);
				bytePosition = sCost.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();

                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, cItem.ToByte());
				AddMemoryStream(stream, sCost.ToByte());

                return SetLength(stream).ToArray();
            }
		}
	    /// <summary>
	    /// Uses the same protocol value as SMESSAGE_REQUEST_BUY_NEW_ITEM but sends only the item
	    /// class, with no cost after it.
	    /// </summary>
	    public class SMESSAGE_REQUEST_BUY_NEW_ITEM_CLIENT : SMESSAGE_REQUEST_GAME
        {
			public ITEM.CLASS						cItem = new ITEM.CLASS();

            public SMESSAGE_REQUEST_BUY_NEW_ITEM_CLIENT() : base(Protocol.CGNETMESSAGE_REQUEST_BUY_NEW_ITEM)
            {
            }
			public SMESSAGE_REQUEST_BUY_NEW_ITEM_CLIENT(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data , ref bytePosition);
               
                bytePosition = cItem.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, cItem.ToByte());

                return SetLength(stream).ToArray();
            }
		}

		/// <summary>
		/// Buy-new request. The fields are declared cost first, but both directions put the item
		/// class on the wire before the cost.
		/// </summary>
		public class SMESSAGE_REQUEST_BUY_NEW_ITEM : SMESSAGE_REQUEST_GAME
		{
			public COST 							sCost;
			public ITEM.CLASS						cItem = new ITEM.CLASS();

			public SMESSAGE_REQUEST_BUY_NEW_ITEM() : base(Protocol.CGNETMESSAGE_REQUEST_BUY_NEW_ITEM)
			{
			}
			public SMESSAGE_REQUEST_BUY_NEW_ITEM(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data , ref bytePosition);
                              
                bytePosition = cItem.ByteToClass(data, ref bytePosition);
				bytePosition = sCost.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, cItem.ToByte());
				AddMemoryStream(stream, sCost.ToByte());

                return SetLength(stream).ToArray();
            }
		}
        /// <summary>
        /// Buy-new result: the created item entity, then the cost.
        /// </summary>
        public class SMESSAGE_RESULT_BUY_NEW_ITEM : SMESSAGE_RESULT_GAME
        {
			public ITEM.ENTITY						eItem = new ITEM.ENTITY();
			public COST 							sCost;

            public SMESSAGE_RESULT_BUY_NEW_ITEM(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_BUY_NEW_ITEM)
            {
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
               
                bytePosition = eItem.ByteToClass(data, ref bytePosition);
				bytePosition = sCost.ByteToClass(data, ref bytePosition);

				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

                AddMemoryStream(stream, eItem.ToByte());
                AddMemoryStream(stream, sCost.ToByte());

                return SetLength(stream).ToArray();
            }
		}

	    /// <summary>
	    /// Sell result whose only payload is the 4-byte sale price.
	    /// </summary>
	    public class SMESSAGE_RESULT_SELL_ITEM : SMESSAGE_RESULT_GAME
        {
			public int 								nSellPrice;

            public SMESSAGE_RESULT_SELL_ITEM(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_SELL_ITEM)
            {
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data , ref bytePosition);
               
				nSellPrice = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(nSellPrice));

                return SetLength(stream).ToArray();
            }
		}
	    /// <summary>
	    /// Equip-change request: character ID, item ID and a 2-byte equip type, 18 bytes after the
	    /// base fields.
	    /// </summary>
	    public class SMESSAGE_REQUEST_CHANGE_EQUIP_ITEM : SMESSAGE_REQUEST_GAME
        {
			public ENTITY_ID						eidCharacter;
			public ENTITY_ID						eidItem;
			public short							sEquipType;

            public SMESSAGE_REQUEST_CHANGE_EQUIP_ITEM() : base(Protocol.CGNETMESSAGE_REQUEST_CHANGE_EQUIP_ITEM)
            {
            }
			public SMESSAGE_REQUEST_CHANGE_EQUIP_ITEM(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);

				eidCharacter = TG.ByteToENTITY_ID(data, ref bytePosition);
				eidItem = TG.ByteToENTITY_ID(data, ref bytePosition);
				sEquipType = TG.ByteToshort(data, ref bytePosition);

				return bytePosition;
			}

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(eidCharacter));
				AddMemoryStream(stream, BitConverter.GetBytes(eidItem));
				AddMemoryStream(stream, BitConverter.GetBytes(sEquipType));

                return SetLength(stream).ToArray();
            }
		}

	    /// <summary>
	    /// Friend recommendation result with a short count followed by that many serialized
	    /// RECOMMEND_FRIEND entries.
	    /// </summary>
	    public class SMESSAGE_RESULT_RECOMMEND_FRIEND_LIST : SMESSAGE_RESULT_GAME
        {
			public short							nSearchCount;
			//배열로 보내진 친구들을 하나로 묶어서 저장해주는 역활
			public List<RECOMMEND_FRIEND>			recommendFriends = new List<RECOMMEND_FRIEND>();

            public SMESSAGE_RESULT_RECOMMEND_FRIEND_LIST(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_RECOMMEND_FRIEND_LIST)
			{
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
                      
				// Entries have no length prefix, so each friend's ByteToClass must consume exactly
				// what its ToByte wrote. One mismatched entry shifts every entry after it. A count
				// of zero or less reads none.
				nSearchCount = TG.ByteToshort(data, ref bytePosition);
                for (short i = 0; i < nSearchCount; ++i)
				{
					RECOMMEND_FRIEND friend = new RECOMMEND_FRIEND();
					friend.ByteToClass(data, ref bytePosition);
					recommendFriends.Add(friend);
				}
               
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();

                AddMemoryStream(stream, base.ToByte());
                
				// Casting Count to short wraps above 32767, so 40000 becomes -25536. The loop
				// bound is that cast value, so a negative count writes no entries, and a reader
				// would also read none.
				short nCount = (short)recommendFriends.Count;
				AddMemoryStream(stream, BitConverter.GetBytes(nCount));
				for(int i = 0 ; i < nCount ; ++i)
				{
					AddMemoryStream(stream, recommendFriends[i].ToByte());
				}

                return SetLength(stream).ToArray();
            }
		}
	    /// <summary>
	    /// Enchant result whose only payload is a 4-byte int result code.
	    /// </summary>
	    public class SMESSAGE_RESULT_ENCHANT_ITEM : SMESSAGE_RESULT_GAME
        {
			public int							nEnchantResult;

            public SMESSAGE_RESULT_ENCHANT_ITEM(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_ENCHANT_ITEM)
            {
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
               
				nEnchantResult = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(nEnchantResult));

                return SetLength(stream).ToArray();
            }
		}

	    /// <summary>
	    /// Compose result: the guardian's new values followed by a variable-length list of compose
	    /// steps.
	    /// </summary>
	    public class SMESSAGE_RESULT_COMPOSE_GUARDIAN : SMESSAGE_RESULT_GAME
        {
			public ENTITY_ID		eidGuardian;
			/// <summary>
			/// Despite the s prefix, sLev, sSkillLev and sIsMaxLevReward are ints here. The fixed
			/// part is 8 + 4 + 4 + 4 + 4 (float) + 4 = 28 bytes before the list.
			/// </summary>
			public int 				sLev;
			public int 				sSkillLev;
			public int 				nExp;
			public float			fBonusRate;
			public int 				sIsMaxLevReward;
			// One entry per compose step, in order.
			public List<GuardianComposeStep>	list;

            public SMESSAGE_RESULT_COMPOSE_GUARDIAN(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_GUARDIAN_COMPOSE)
            {
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
                
				eidGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);

				sLev = TG.ByteToint(data, ref bytePosition);
				sSkillLev = TG.ByteToint(data, ref bytePosition);
				nExp = TG.ByteToint(data, ref bytePosition);
				// A 4-byte float, written below with GetBytes(float), so both sides must agree on
				// the same IEEE single-precision layout.
				fBonusRate = TG.ByteTofloat(data, ref bytePosition);
				sIsMaxLevReward = TG.ByteToint(data, ref bytePosition);
				// The list's wire format is whatever TG.ByteToList reads, and it has to mirror
				// TG.AddMemoryStream as used in ToByte.
				list = TG.ByteToList<GuardianComposeStep>(data, ref bytePosition);
               
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());              

				AddMemoryStream(stream, BitConverter.GetBytes(eidGuardian));
				AddMemoryStream(stream, BitConverter.GetBytes(sLev));
				AddMemoryStream(stream, BitConverter.GetBytes(sSkillLev));
				AddMemoryStream(stream, BitConverter.GetBytes(nExp));
				AddMemoryStream(stream, BitConverter.GetBytes(fBonusRate));
				AddMemoryStream(stream, BitConverter.GetBytes(sIsMaxLevReward));
				// A null list is written as an empty one, so the list section is always present
				// for ByteToList to read.
				TG.AddMemoryStream(stream, list ?? new List<GuardianComposeStep>());

                return SetLength(stream).ToArray();
            }
		}

	    /// <summary>
	    /// Quest completion result. The reward comes first on the wire and the next quest ID
	    /// second, the reverse of the field declaration order.
	    /// </summary>
	    public class SMESSAGE_RESULT_QUEST_COMPLETE : SMESSAGE_RESULT_GAME
        {
			public int									nNextQuestID;
			public REWARD_OBJECT							infoReward = new REWARD_OBJECT();

            public SMESSAGE_RESULT_QUEST_COMPLETE(byte[] data) : base(Protocol.CGNETMESSAGE_RESULT_QUEST_COMPLETE)
            {
				int bytePosition = 0;
                ByteToClass(data, ref bytePosition);
            }
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
               
				infoReward.ByteToClass(data, ref bytePosition);
				// CLASS_ID is an alias of Int32, so this reader fills the int field from the same
				// 4 bytes that GetBytes(int) writes in ToByte.
				nNextQuestID = TG.ByteToCLASS_ID(data, ref bytePosition);
			
				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, infoReward.ToByte());
				AddMemoryStream(stream, BitConverter.GetBytes(nNextQuestID));

                return SetLength(stream).ToArray();
            }
		}

	    /// <summary>
	    /// Quest completion request: two 4-byte ints and a 2-byte short, 10 bytes after the base
	    /// fields.
	    /// </summary>
	    public class SMESSAGE_REQUEST_QUEST_COMPLETE : SMESSAGE_REQUEST_GAME
        {
			public int 		nCurrentStepGroupIndex;
			public int		nQuestID;
			public short	sIsMainQuest;

            public SMESSAGE_REQUEST_QUEST_COMPLETE() : base(Protocol.CGNETMESSAGE_REQUEST_QUEST_COMPLETE)
            {
            }
			public SMESSAGE_REQUEST_QUEST_COMPLETE(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);

				nCurrentStepGroupIndex = TG.ByteToint(data, ref bytePosition);
				nQuestID = TG.ByteToint(data, ref bytePosition);
				sIsMainQuest = TG.ByteToshort(data, ref bytePosition);

				return bytePosition;
			}

            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(nCurrentStepGroupIndex));
				AddMemoryStream(stream, BitConverter.GetBytes(nQuestID));
				AddMemoryStream(stream, BitConverter.GetBytes(sIsMainQuest));

                return SetLength(stream).ToArray();
            }
		}

	    /// <summary>
	    /// Main quest progress request: index, value and quest ID as three 4-byte ints, 12 bytes,
	    /// in that order both ways.
	    /// </summary>
	    public class SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS : SMESSAGE_REQUEST_GAME
        {
			public int										nIndex;
			public int										nValue;
			public int										nQuestID;

            public SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS() : base(Protocol.CGNETMESSAGE_REQUEST_UPDATE_MAINQUEST_PROGRESS)
            {
            }
			public SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
                base.ByteToClass(data, ref bytePosition);
               
				nIndex = TG.ByteToint(data, ref bytePosition);
				nValue = TG.ByteToint(data, ref bytePosition);
				nQuestID = TG.ByteToCLASS_ID(data, ref bytePosition);

				return bytePosition;
			}
            public override byte[] ToByte()
            {
                MemoryStream stream = new MemoryStream();
                AddMemoryStream(stream, base.ToByte());
				
				AddMemoryStream(stream, BitConverter.GetBytes(nIndex));
				AddMemoryStream(stream, BitConverter.GetBytes(nValue));
				AddMemoryStream(stream, BitConverter.GetBytes(nQuestID));

                return SetLength(stream).ToArray();
            }
		}

		public partial class SMESSAGE_REQUEST_READ_MAIL : SMESSAGE_REQUEST_GAME
		{
			/// <summary>
			/// Entity ID of the mail to read.
			/// </summary>
			public ENTITY_ID		eidMail;

			/// <summary>
			/// Tags the message with the read-mail protocol value. It has no decoding constructor
			/// or serialization members of its own to keep in step.
			/// </summary>
			public SMESSAGE_REQUEST_READ_MAIL() : base(Protocol.CGNETMESSAGE_REQUEST_READ_MAIL)
			{
			}
		}
	}
}
