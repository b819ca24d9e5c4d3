/*
 * Describes one owned guardian: its item id, table id, level, exp, skill and awake levels, and
 * equipped rune ids. It is built either from explicit values or from a server DATA_GUARDIAN_INFO.
 * The explicit-value constructors also resolve monsterAttribute from GlobalData, which NextExp
 * needs; the server constructor leaves it null. Apart from monsterAttribute, table data is fetched
 * from GlobalData.instance on each use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Client
{
    [System.Serializable]
    public class GuardianInfo
    {
        public long itemUID;
        public int guardianID;
        public ObscuredInt exp;
        public ObscuredInt lev;
        public int skillLev;
        public int awakeLev;
        public long runeEid1;
        public long runeEid2;
        public long runeEid3;
        public long runeEid4;
        // Exceed (limit break) level and exp, as the last exceed result gave them.
        public int exceedLevel;
        public int exceedExp;

        public GlobalData.GuardianAttribute _guardianAttribute
        {
            // Looked up on every read, so it follows any change to guardianID.
            get { return GlobalData.GetGuardianAttributeByGuardianID(guardianID); }
        }

        public GuardianInfo()
        {

        }

        public GuardianInfo(long _itemUID, int _guardianID, int _lev, int _skillLev, int _awakeLev)
        {
            itemUID = _itemUID;
            guardianID = _guardianID;
            lev = _lev;
            skillLev = _skillLev;
            awakeLev = _awakeLev;
            // Clamps a level of 0 or below to 1 before it is used as a table key.
            CheckValidValue();

            // If GlobalData isn't loaded or the guardian has no collect-rate entry,
            // monsterAttribute stays null.
            if(null != GlobalData.instance)
            {
                if(false == GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(this.guardianID))
                {
                    return;
                }

                int monsterID = GlobalData.instance.guardianCollectRateAttributeMap[this.guardianID].GuardianBaseID;
                monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterID];
            }
        }

        /// <summary>
        /// As above, with the exceed (limit break) level.
        /// </summary>
        public GuardianInfo(long _itemUID, int _guardianID, int _lev, int _skillLev, int _awakeLev, int _exceedLevel)
            : this(_itemUID, _guardianID, _lev, _skillLev, _awakeLev)
        {
            exceedLevel = _exceedLevel;
        }

        public GuardianInfo(DATA_GUARDIAN_INFO serverGuardianInfo)
        {
            itemUID = serverGuardianInfo.eid;
            guardianID = serverGuardianInfo.cid;
            exp = serverGuardianInfo.iExp;
            lev = serverGuardianInfo.nLev;;
            skillLev = serverGuardianInfo.iSkillLev;
            awakeLev = serverGuardianInfo.iAwakeLev;
            runeEid1 = serverGuardianInfo.runeEid1;
            runeEid2 = serverGuardianInfo.runeEid2;
            runeEid3 = serverGuardianInfo.runeEid3;
            runeEid4 = serverGuardianInfo.runeEid4;
            CheckValidValue();
        }

        public int NextExp
        {
            get
            {
                // Scales the guardian's base exp by the level table's NextExp and drops the
                // fraction, so a product of 151.5 gives 151. It throws if monsterAttribute was
                // never set.
                return (int)( monsterAttribute.GuardianExp * GlobalData.instance.guardianLevelAttributesMap[lev].NextExp );
            }
        }

        void CheckValidValue()
        {
            if( lev <= 0 )
                lev = 1;
        }

        public bool IsEquipableType( GlobalData.RuneInfoAttribute runeInfoAttribute, ref string errorMessage )
        {
            GlobalData.GuardianAttribute guardianAttribute = GlobalData.instance.guardianCollectRateAttributeMap[this.guardianID];

            // A rune fits only if its attribute type equals the guardian's. errorMessage is
            // written only on a mismatch, with the guardian's attribute name filled into the
            // localized text.
            if (runeInfoAttribute.RuneAttributeType != guardianAttribute.AttributeType)
            {
                string attributeString = StringConverter.ConvertRuneAttribute(guardianAttribute.AttributeType, false, true);
                errorMessage = string.Format(GetLoc.Get("다른속성룬착용중_같은속성룬착용요망"), attributeString);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the rune with id equipedEid is in the inventory and its status type
        /// equals equipType. An id not found in the inventory counts as free.
        /// </summary>
        bool isEqupeable(long equipedEid, Dictionary<int, GlobalData.RuneInfoAttribute> runeInfoAttributeMap, int equipType)
        {
            if (GHGlobal.inventoryRuneUIDMap.ContainsKey(equipedEid))
            {
                DATA_RUNE_INFO equippedRuneInfo = GHGlobal.inventoryRuneUIDMap[equipedEid];
                if (runeInfoAttributeMap[equippedRuneInfo.cid].RuneStatusType == equipType)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resolved by the explicit-value constructors through the guardian's base monster id.
        /// </summary>
        public GlobalData.MonsterAttribute monsterAttribute = null;

        /// <summary>
        /// Rune table ids and levels are properties that no constructor here sets.
        /// </summary>
        public int RuneCid1 { get; set; }
        public int RuneCid2 { get; set; }
        public int RuneCid3 { get; set; }
        public int RuneCid4 { get; set; }

        public int RuneLevel1 { get; set; }
        public int RuneLevel2 { get; set; }
        public int RuneLevel3 { get; set; }
        public int RuneLevel4 { get; set; }
    }
}
