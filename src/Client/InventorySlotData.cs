/*
 * Represents one inventory slot's item: its ids, count, enchant level, three style values and
 * their gem ids. It is built from a server DATA_ITEM_INFO or from a table attribute plus values.
 * Every change to count, including the first assignment in a constructor, is reported to
 * QuestManager as a delta. So QuestManager.instance must exist before any slot is built.
 */
using System;

namespace Client
{
    /*
     * 인벤토리 슬롯당 1:1 매칭 구조
     * enchantIndex :0 이면 강화 안된 장비 1이상이면 강화가 진행된 장비
     */
    [System.Serializable]
    public class InventorySlotData
    {
        public InventorySlotData(DATA_ITEM_INFO serverItemInfo)
        {
            this.itemUID = serverItemInfo.eid;
            this.id = serverItemInfo.cid;
            this.count = serverItemInfo.iCount;

            // This server form leaves attribute null; only the attribute constructors set it.
            this.enchantIndex = serverItemInfo.iGrade;
            this.leftStyle = serverItemInfo.iStyle; // 스타일
            this.midStyle = serverItemInfo.iOptionType1; // 이펙트 타입 1
            this.rightStyle = serverItemInfo.iOptionLev1; // 이펙트 수치 1

            eidGemLeftStyle = serverItemInfo.eidGemLeftStyle;
            eidGemMidStyle = serverItemInfo.eidGemMidStyle;
            eidGemRightStyle = serverItemInfo.eidGemRightStyle;
        }

        
        public InventorySlotData(GlobalData.NormalItemAttribute attribute,int count, int enchantIndex, long itemUID)
        {
            this.itemUID = itemUID;
            this.id = attribute.Id;
            this.attribute = attribute;
            // count is assigned after id so that its setter reports the quest delta for this
            // item's id rather than 0.
            this.count = count;
            this.enchantIndex = enchantIndex;
            // A stacked item with an enchant is only logged, not rejected.
            if (count > 1 && enchantIndex >= 1 && GHGlobal.ShowDebugLog)
            {
                UnityEngine.Debug.Log("error ( count > 1 && enchant >= 1) 수량이 있는 아이템은 강화 될 수 없습니다.");
            }
        }

        public InventorySlotData(GlobalData.NormalItemAttribute attribute, int count, int enchantIndex, long itemUID, long leftStyle, long midStyle, long rightStyle, long eidGemLeftStyle = 0, long eidGemMidStyle = 0, long eidGemRightStyle = 0)
        {
            this.itemUID = itemUID;
            this.id = attribute.Id;
            this.attribute = attribute;
            this.count = count;
            this.enchantIndex = enchantIndex;
            this.leftStyle = leftStyle;
            this.midStyle = midStyle;
            this.rightStyle = rightStyle;

            this.eidGemLeftStyle = eidGemLeftStyle;
            this.eidGemMidStyle = eidGemMidStyle;
            this.eidGemRightStyle = eidGemRightStyle;

            if (count > 1 && enchantIndex >= 1 && GHGlobal.ShowDebugLog)
            {
                UnityEngine.Debug.Log("error ( count > 1 && enchant >= 1) 수량이 있는 아이템은 강화 될 수 없습니다.");
            }
        }
        public long itemUID;
        public int id;
        public long leftStyle;
        public long midStyle;
        public long rightStyle;

        public long eidGemLeftStyle;
        public long eidGemMidStyle;
        public long eidGemRightStyle;


        public GlobalData.NormalItemAttribute attribute;

        /// <summary>
        /// Serialized directly, so Unity deserialization restores the count without going through
        /// the setter or the quest report.
        /// </summary>
        [UnityEngine.SerializeField]
        int _count;

		public int count
		{ 
			get
			{
				return _count;
			}
			set
			{
				// gap is new minus old. Going from 3 to 5 reports +2, and a new slot's first
				// assignment, from 0 to 3, reports +3.
				int gap = value - _count;
				QuestManager.instance.ActionTypeItemValueAdd(id,gap);
				_count = value;
			}
		}
		public int enchantIndex;//현재 강화인덱스
    }
}
