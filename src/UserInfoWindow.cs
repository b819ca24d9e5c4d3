/*
 * Shows a ranked player's popup, and both of its buttons send the same friend-detail request with
 * different reply handlers. The add-friend reply fills a find-user record from rankingData and
 * from the reply's guardian and character data, then opens AddFriendWindow. The visit reply moves
 * to that player's friend home and closes the league and infinite-match windows. Both handlers
 * read rankingData when the reply arrives.
 */
using UnityEngine;
using Server;
using static Server.MsgStruct;
using Client;

/// <summary>
/// Tells the singleton base where to create the window: under the middle menu anchor, from the
/// UserInfoWindow prefab, at a fixed offset.
/// </summary>
public class UserInfoWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }
    public override string PrefabName
    {
        get
        {
            return "UserInfoWindow";
        }
    }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3(-44.89397f, -134.6864f, 0);
        }
    }
}

public class UserInfoWindow : GHSingleton<UserInfoWindow, UserInfoWindowAttribute>
{
    MiniRankingData rankingData;


    public void MessageAddFriend()
    {
		if (GHGlobal.ShowDebugLog)
        Debug.Log("MessageAddFriend");

        // Without ranking data there is no user id to ask about, so nothing is sent.
        if (rankingData == null) return;

        // Same request as visit, but the reply opens the add-friend dialog.
        ServerMessage.instance.RequestFriendDetailInfo(rankingData.userUID, Definition.Protocol.CGNETMESSAGE_RESULT_DETAIL_FRIEND_INFO, OnRecieveFriendAdditoryInfo);
    }
    void OnRecieveFriendAdditoryInfo(byte[] receiveByte)
    {
        SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO msg = new SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO(receiveByte);

        SMESSAGE_RESULT_FIND_USER userInfo = new Server.MsgStruct.SMESSAGE_RESULT_FIND_USER();
        // Null ranking data leaves the nickname, id and score at their defaults; the guardian and
        // character fields are still copied.
        if (rankingData != null)
        {
            userInfo.strNickName = rankingData.nickName;
            userInfo.eidFind = rankingData.userUID;
            userInfo.nRankScore = rankingData.ratingPoint;
        }
        userInfo.cidPartnerGuardian = msg.nMainGuardianID;
        // Guardian level and skill level are narrowed to short to match the record's fields.
        userInfo.sPartnerGuardianLev = (short)msg.nMainGuardianLevel;
        userInfo.sPartnerGuardianSkillLev = (short)msg.nMainGuardianSkillLevel;

        userInfo.sStartCharacterType = msg.sCharacterType;
        userInfo.sStartCharacterLev = msg.sCharacterLev;
        userInfo.sStartCharacterExp = msg.sCharacterExp;

        AddFriendWindow.instance.Init(userInfo, AddFriendWindow.AddFriendWindowType.FindFriend);
    }

    void MessageVisit()
    {
		if (GHGlobal.ShowDebugLog)
        Debug.Log("MessageVisit");

        if (rankingData != null)
        {
            ServerMessage.instance.RequestFriendDetailInfo(rankingData.userUID, Definition.Protocol.CGNETMESSAGE_RESULT_DETAIL_FRIEND_INFO, OnRecieveFriendInfo);
        }
    }
    void OnRecieveFriendInfo(byte[] receiveByte)
    {
        SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO msg = new SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO(receiveByte);

        FriendInfo friend = new FriendInfo();
        if (rankingData != null)
        {
            friend.friendUID = rankingData.userUID;
            friend.userNickName = rankingData.nickName;
        }
        friend.guardianID = msg.nMainGuardianID;

        MenuBtnTopUI.instance.MoveFriendHome(friend);
        FriendHome.instance.FromSceneM = FriendHome.FromScene.FriendList;
        LeagueInfo.instance.MessageClose();
        InfiniteMatchInfo.instance.MessageClose();
    }

    /// <summary>
    /// Only hides the window; rankingData is kept, so a reply that arrives later still uses it.
    /// </summary>
    public void MessageClose()
    {
        gameObject.SetActive(false);
    }
}
