/*
 * Holds one deployed guardian of a ranked player, with its levels, its deploy index and four
 * equipped runes. It is built from explicit values or from a server RANK_INFO. The server
 * constructor also resolves monsterAttribute from GlobalData the same way GuardianInfo does. It
 * leaves monsterAttribute null when GlobalData isn't loaded or the guardian has no collect-rate
 * entry.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Client
{
    [System.Serializable]
    public class RankerInfo
    {
        /// <summary>
        /// Number of deploy entries read from RANK_INFO.arrinfoDeployMA.
        /// </summary>
        public const int MAX_KIND_NUMBER = 5;

        public GlobalData.MonsterAttribute monsterAttribute;
        public int guardianID;
        public long itemUID;
        public int lev;
        public int skillLev;
        public int index;

        public int nEquipRuneID1;
        public int nEquipRuneLev1;
        public int nEquipRuneID2;
        public int nEquipRuneLev2;
        public int nEquipRuneID3;
        public int nEquipRuneLev3;
        public int nEquipRuneID4;
        public int nEquipRuneLev4;

        /// <summary>
        /// Not set by either constructor, so it stays 0; the deploy index is kept in index.
        /// </summary>
        public int deployIndex;

        /// <summary>
        /// The int itemUID widens to the long field. This form sets no runes and no
        /// monsterAttribute.
        /// </summary>
        public RankerInfo(int itemID, int itemUID, int lev, int skillLev, int index)
        {
            this.guardianID = itemID;
            this.itemUID = itemUID;
            this.lev = lev;
            this.skillLev = skillLev;
            this.index = index;
        }

        public RankerInfo(RANK_INFO rankerGuardianInfo)
        {
            // Reads entries 0 through 4, so arrinfoDeployMA must hold at least MAX_KIND_NUMBER
            // entries or indexing throws.
            for(int i=0; i<MAX_KIND_NUMBER; ++i)
            {
                guardianID = rankerGuardianInfo.arrinfoDeployMA[i].cid;
                itemUID = rankerGuardianInfo.arrinfoDeployMA[i].eid;
                lev = rankerGuardianInfo.arrinfoDeployMA[i].nLev;
                skillLev = rankerGuardianInfo.arrinfoDeployMA[i].nSkillLev;
                index = rankerGuardianInfo.arrinfoDeployMA[i].deployIndex;

                nEquipRuneID1 = rankerGuardianInfo.arrinfoDeployMA[i].nEquipRuneID1;
                nEquipRuneLev1 = rankerGuardianInfo.arrinfoDeployMA[i].nEquipRuneLev1;
                nEquipRuneID2 = rankerGuardianInfo.arrinfoDeployMA[i].nEquipRuneID2;
                nEquipRuneLev2 = rankerGuardianInfo.arrinfoDeployMA[i].nEquipRuneLev2;
                nEquipRuneID3 = rankerGuardianInfo.arrinfoDeployMA[i].nEquipRuneID3;
                nEquipRuneLev3 = rankerGuardianInfo.arrinfoDeployMA[i].nEquipRuneLev3;
                nEquipRuneID4 = rankerGuardianInfo.arrinfoDeployMA[i].nEquipRuneID4;
                nEquipRuneLev4 = rankerGuardianInfo.arrinfoDeployMA[i].nEquipRuneLev4;
            }

            if(null != GlobalData.instance)
            {
                if(false == GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(this.guardianID))
                {
                    return;
                }

                // Maps the guardian id to its base monster id, then to that monster's attributes.
                int monsterID = GlobalData.instance.guardianCollectRateAttributeMap[this.guardianID].GuardianBaseID;
                monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterID];
            }
        }
    }
}
