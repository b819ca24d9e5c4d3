/*
 * Holds client copies of match data built from server records: an opponent's user info and
 * deployed guardians, the local player's own guardian deployment, and battle log entries.
 * MatchPlayerInfo wraps a MATCH_USER_INFO record into a MatchUserInfo plus up to five
 * MatchGuardianInfo entries. MatchGuardianInfo also implements IByteConvertable. It writes and
 * reads its fields as a fixed 64-byte sequence, so it can be stored or sent and then restored.
 * BattleLogInfo turns one log record's five enemy guardian ids into a list and its timestamp into
 * a DateTime.
 */
using System.Collections.Generic;
using System;
using Server;


namespace Client
{
    [Serializable]
    public class MatchPlayerInfo
    { 
        public long revengeItemUID;
        public MatchGameType matchGameType;
        public MatchUserInfo matchUserInfo;
        public List<MatchGuardianInfo> matchGuardianInfos = new List<MatchGuardianInfo>();

        /// <summary>
        /// Leaves matchUserInfo null and the guardian list empty.
        /// </summary>
        public MatchPlayerInfo() { }

        public MatchPlayerInfo(MATCH_USER_INFO matchPlayerInfo)
        {
            matchUserInfo = new MatchUserInfo(matchPlayerInfo);

            // Copies guardian deploy entries in array order and stops after the fifth; any further
            // entries are dropped.
            int cnt = 0;
            foreach (GUARDIAN.DEPLOY deplayInfo in matchPlayerInfo.aGuardianDeploy)
            {
                if (cnt == 5)
                {
                    break;
                }
                cnt ++;
                matchGuardianInfos.Add(new MatchGuardianInfo(deplayInfo));
            }
        }
    }

    [Serializable]
    public class MatchUserInfo
    {
        public long userUID;
        public int point;
        public int pointweek;
        public string nickName;

        public MatchUserInfo() { }

        public MatchUserInfo(MATCH_USER_INFO matchUserInfo)
        {
            userUID = matchUserInfo.llUid;
            // The total point is cast to int; the weekly point is copied as it is.
            point = (int)matchUserInfo.nMAPoint;
			pointweek = matchUserInfo.nMAPointWeek;
            nickName = matchUserInfo.strNickName;
        }
    }

    [Serializable]
    public class MyMatchGuardianInfo {

        /// <summary>
        /// itemID is stored as guardianID, and index is the deploy position.
        /// </summary>
        public MyMatchGuardianInfo(int itemID, long itemUID, int index)
        {
            guardianID = itemID;
            this.itemUID = itemUID;
            this.index = index;
        }

        /// <summary>
        /// The owned guardian deployed at index.
        /// </summary>
        public MyMatchGuardianInfo(GuardianInfo guardianInfo, int index)
            : this(guardianInfo.guardianID, guardianInfo.itemUID, index)
        {
        }

        /// <summary>
        /// Takes cid, eid and iDeployIndex from the server record.
        /// </summary>
        public MyMatchGuardianInfo(DATA_GUARDIAN_INFO matchGuardianInfo)
        {
            guardianID = matchGuardianInfo.cid;
            itemUID = matchGuardianInfo.eid;
            index = matchGuardianInfo.iDeployIndex;
        }

        public int guardianID;
        public long itemUID;
        public int index;
    }

    [Serializable]
    public class MatchGuardianInfo : IByteConvertable
    {
        public int guardianID;
        public long itemUID;
        public int lev;
        public int skillLev;
        public int awakeLev;
        public int index;
        public int nEquipRuneID1;
        public int nEquipRuneLev1;
        public int nEquipRuneID2;
        public int nEquipRuneLev2;
        public int nEquipRuneID3;
        public int nEquipRuneLev3;
        public int nEquipRuneID4;
        public int nEquipRuneLev4;
        public int exceedLev;

        public MatchGuardianInfo()
        {
        }

        /// <summary>
        /// As the six-argument form, with the guardian's exceed level before the index.
        /// </summary>
        public MatchGuardianInfo(int itemID, int itemUID, int lev, int skillLev, int awakeLev, int exceedLev, int index)
            : this(itemID, itemUID, lev, skillLev, awakeLev, index)
        {
            this.exceedLev = exceedLev;
        }

        /// <summary>
        /// itemUID arrives as an int and is widened into the long field. The rune fields and
        /// exceedLev stay 0.
        /// </summary>
        public MatchGuardianInfo(int itemID, int itemUID, int lev, int skillLev, int awakeLev, int index)
        {
            guardianID = itemID;
            this.itemUID = itemUID;
            this.lev = lev;
            this.skillLev = skillLev;
            this.awakeLev = awakeLev;
            this.index = index;
        }

        /// <summary>
        /// This constructor leaves exceedLev at 0 and copies every other field.
        /// </summary>
        public MatchGuardianInfo(GUARDIAN.DEPLOY matchGuardianInfo)
        {
            guardianID = matchGuardianInfo.cid;
            itemUID = matchGuardianInfo.eid;
            lev = matchGuardianInfo.nLev;
            skillLev = matchGuardianInfo.nSkillLev;
            awakeLev = matchGuardianInfo.nAwakeLev;
            index = matchGuardianInfo.deployIndex;

            nEquipRuneID1 = matchGuardianInfo.nEquipRuneID1;
            nEquipRuneLev1 = matchGuardianInfo.nEquipRuneLev1;
            nEquipRuneID2 = matchGuardianInfo.nEquipRuneID2;
            nEquipRuneLev2 = matchGuardianInfo.nEquipRuneLev2;
            nEquipRuneID3 = matchGuardianInfo.nEquipRuneID3;
            nEquipRuneLev3 = matchGuardianInfo.nEquipRuneLev3;
            nEquipRuneID4 = matchGuardianInfo.nEquipRuneID4;
            nEquipRuneLev4 = matchGuardianInfo.nEquipRuneLev4;
        }

        /// <summary>
        /// Every field in declaration order: guardianID, itemUID (8 bytes), then the ints.
        /// </summary>
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            // Each read moves bytePosition forward, so fields must be read in the same order
            // AddMemoryStream writes them. The returned value is the position just after
            // exceedLev, where a following record would start.
            guardianID = TG.ByteToint(data, ref bytePosition);
            itemUID = TG.ByteToInt64(data, ref bytePosition);
            lev = TG.ByteToint(data, ref bytePosition);
            skillLev = TG.ByteToint(data, ref bytePosition);
            awakeLev = TG.ByteToint(data, ref bytePosition);
            index = TG.ByteToint(data, ref bytePosition);
            nEquipRuneID1 = TG.ByteToint(data, ref bytePosition);
            nEquipRuneLev1 = TG.ByteToint(data, ref bytePosition);
            nEquipRuneID2 = TG.ByteToint(data, ref bytePosition);
            nEquipRuneLev2 = TG.ByteToint(data, ref bytePosition);
            nEquipRuneID3 = TG.ByteToint(data, ref bytePosition);
            nEquipRuneLev3 = TG.ByteToint(data, ref bytePosition);
            nEquipRuneID4 = TG.ByteToint(data, ref bytePosition);
            nEquipRuneLev4 = TG.ByteToint(data, ref bytePosition);
            exceedLev = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }

        public byte[] ToByte()
        {
            // Serializes into a fresh stream and returns that stream's contents as an array.
            return AddMemoryStream(new System.IO.MemoryStream()).ToArray();
        }

        public System.IO.MemoryStream AddMemoryStream(System.IO.MemoryStream s)
        {
            // A null stream is replaced by a new one. The stream is returned so several records
            // can be written one after another.
            if (s == null)
                s = new System.IO.MemoryStream();
            // BitConverter writes in the machine's byte order, 4 bytes per int and 8 for the long
            // itemUID, 64 bytes in all. guardianID fills bytes 0-3, itemUID 4-11, lev 12-15, and
            // exceedLev 60-63.
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(guardianID));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(itemUID));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(lev));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(skillLev));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(awakeLev));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(index));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneID1));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneLev1));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneID2));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneLev2));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneID3));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneLev3));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneID4));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneLev4));
            MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(exceedLev));
            return s;
        }
    }

    

	[Serializable]
	public class BattleLogInfo
	{
		public BattleLogInfo()
		{
		}

		public BattleLogInfo(BATTLE_LOG_INFO battleLogInfo)
		{
            eidEnemyUser = battleLogInfo.eidEnemyUser;
            // Win is true only when the server value is exactly 1.
            nIsWin = battleLogInfo.nIsWin == 1;
            nGetPoint = battleLogInfo.nGetPoint;
            // The five enemy guardian ids are kept in slot order, 1 to 5.
            enemyGuardianCids.Add(battleLogInfo.iEnemyGuardianCid1);
            enemyGuardianCids.Add(battleLogInfo.iEnemyGuardianCid2);	      
            enemyGuardianCids.Add(battleLogInfo.iEnemyGuardianCid3);
            enemyGuardianCids.Add(battleLogInfo.iEnemyGuardianCid4);
            enemyGuardianCids.Add(battleLogInfo.iEnemyGuardianCid5);
            strEnemyNickname = battleLogInfo.strEnemyNickname;
            timemRecordedTime = TG.GetDateTimeFromSystemTime(battleLogInfo.timemRecordedTime);
			// Entries built from server data are marked as not cached.
			isCachedData = false;
		}

		public long eidEnemyUser;
		public bool nIsWin;
		
		public int nGetPoint;
		
		public List<int> enemyGuardianCids = new List<int>(5);
		public string strEnemyNickname;
		public DateTime timemRecordedTime = new DateTime();

		public bool isCachedData;
	}
	
}
