/*
 * Holds one gem from the inventory: its UID, key id, style and first option type and level.
 */
using UnityEngine;
using System;

namespace Client
{
	[Serializable]
	public class GemInventorySlotData
	{
		/// <summary>
		/// Only copies server fields; attribute stays null here, and only the second constructor
		/// sets it.
		/// </summary>
		public GemInventorySlotData(DATA_GEM_INFO serverItemInfo)
		{
			this.itemUID = serverItemInfo.eid;
			this.id = serverItemInfo.cid;
			this.iStyle = serverItemInfo.iStyle;
			this.iOptionType1 = serverItemInfo.iOptionType1;
			this.iOptionLev1 = serverItemInfo.iOptionLev1;
		}

		public GemInventorySlotData(GlobalData.GemInfoAttribute attribute, int id, int iStyle, int iOptionType1, int iOptionLev1, long itemUID)
		{
			this.itemUID = itemUID;
			this.id = id;
			this.iStyle = iStyle;
			this.iOptionType1 = iOptionType1;
			this.iOptionLev1 = iOptionLev1;
			this.attribute = attribute;
		}


		public long itemUID;                //아이템 고유 UID
		public int id;                      //key
		public int iStyle;
		public int iOptionType1;
		public int iOptionLev1;
		public GlobalData.GemInfoAttribute attribute;
	}
}
