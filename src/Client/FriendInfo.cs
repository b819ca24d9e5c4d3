/*
 * Holds another player's public profile and partner guardian as the client shows it. It is built
 * from one of four server message types: a friend entry, a received friend request, a recommended
 * friend or a guild join request. Each constructor copies only what its message carries and the
 * rest keep their defaults, so which fields are filled depends on the source. The guardian level
 * fields are ObscuredInt, which keeps them encoded in memory.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Client
{
	[System.Serializable]
	public class FriendInfo
    {
        public string userNickName;
		public long friendUID;
		public int ratingPoint;
		public int guardianID;
		public ObscuredInt guardianLevel;
		public ObscuredInt guardianSkillLevel;
		public ObscuredInt guardianAwakeLevel;
		// No friend message carries it yet, so it stays 0.
		public ObscuredInt guardianExceedLevel;
		/// <summary>
		/// Stored as a tick count converted from the server's time value.
		/// </summary>
		public long lastGamePlayTime;

        public long eidItem;            // 아이템 Unique ID
		public int iSenderIndex;		// 이벤트 아이템 보낸 횟수

        //Unique ID
        public long  runeEid1;
        public long runeEid2;
        public long runeEid3;
        public long runeEid4;

        public FriendInfo()
        {
        }

        /// <summary>
        /// Only this friend-list form fills the rune ids, the rune levels and nSNO.
        /// </summary>
        public FriendInfo(FRIEND_INFO friend_info)
		{
            userNickName = friend_info.aNickName;
			friendUID = friend_info.eid;
			ratingPoint = friend_info.nRankScore;
			guardianID = friend_info.cidPartnerGuardian;
			guardianLevel = friend_info.sPartnerGuardianLev;
			guardianSkillLevel = friend_info.sPartnerGuardianSkillLev;
			guardianAwakeLevel = friend_info.sPartnerGuardianAwakeLev;
			// The recommend constructor converts its time with GetTickFromSystemTime instead.
			lastGamePlayTime = TG.GetTickFromDBTIMESTAMP(friend_info.dtLastGamePlayTime);
            cidRune1 = friend_info.cidRune1;
            cidRune2 = friend_info.cidRune2;
            cidRune3 = friend_info.cidRune3;
            cidRune4 = friend_info.cidRune4;

            sLevelRune1 = friend_info.sLevelRune1;
            sLevelRune2 = friend_info.sLevelRune2;
            sLevelRune3 = friend_info.sLevelRune3;
            sLevelRune4 = friend_info.sLevelRune4;
            
            nSNO        = friend_info.nSNO;
		}
		public FriendInfo(FRIEND_REQUEST_RECV serverGuardianInfo)
		{
            userNickName = serverGuardianInfo.aNickName; 
			// For a friend request, the friend id is the sender's id.
			friendUID = serverGuardianInfo.eidSender;
			ratingPoint = serverGuardianInfo.nRankScore;
			guardianID = serverGuardianInfo.cidPartnerGuardian;
			guardianLevel = serverGuardianInfo.sPartnerGuardianLev;
			guardianSkillLevel = serverGuardianInfo.sPartnerGuardianSkillLev;
			guardianAwakeLevel = serverGuardianInfo.sPartnerGuardianAwakeLev;
			lastGamePlayTime = TG.GetTickFromDBTIMESTAMP(serverGuardianInfo.timeLastLogin);
		}

        public FriendInfo(RECOMMEND_FRIEND serverGuardianInfo)
        {
            userNickName = serverGuardianInfo.szNickName;
            friendUID = serverGuardianInfo.eidUser;
            ratingPoint = serverGuardianInfo.nRankScore;
            guardianID = serverGuardianInfo.cidPartnerGuardian;
            guardianLevel = serverGuardianInfo.iPartnerGuardianLev;
            guardianSkillLevel = serverGuardianInfo.iPartnerGuardianSkillLev;
            guardianAwakeLevel = serverGuardianInfo.iPartnerGuardianAwakeLev;
            lastGamePlayTime = TG.GetTickFromSystemTime(serverGuardianInfo.timeLastGamePlay);
        }

        /// <summary>
        /// Guild join requests carry no rank score or play time, so ratingPoint and
        /// lastGamePlayTime stay 0.
        /// </summary>
        public FriendInfo(REQUEST_JOIN_GUILD_USER_INFO joinUserInfo)
		{
            userNickName = joinUserInfo.strrNickname;
			friendUID = joinUserInfo.eidUser;
			guardianID = joinUserInfo.nGuardianID;
			guardianLevel = joinUserInfo.nGuardianLev;
			guardianSkillLevel = joinUserInfo.nGuardianSkillLev;
			guardianAwakeLevel = joinUserInfo.nGuardianAwakeLev;
		}

        /// <summary>
        /// The rune ids and levels are properties set only by the FRIEND_INFO constructor. runeEid1
        /// to runeEid4 above are set by none of these constructors.
        /// </summary>
        public int cidRune1 { get; set; }
        public int cidRune2 { get; set; }
        public int cidRune3 { get; set; }
        public int cidRune4 { get; set; }


        public short sLevelRune1 { get; set; }
        public short sLevelRune2 { get; set; }
        public short sLevelRune3 { get; set; }
        public short sLevelRune4 { get; set; }

        //facebook
        public ulong nFaceBookUID { get; set; }
        public ulong nSNO { get; set; }
    }
}
