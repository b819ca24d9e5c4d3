using System;
using System.Collections.Generic;
using Client;
using Server;
using static Server.MsgStruct;
using UnityEngine;

public class FriendListItemBox : MonoBehaviour
{
    public enum FriendListType
    {
        FriendList,
        FriendRequest,
        SendMail
    }

    public enum MatchMode
    {
        MonsterLeagueMatch,
        ChallengeMatchFromFriendHome,
        ChallengeMatchFromFriendList
    }

    public TextMesh playerName;
    public UITexture playerPicture;
    public TextMesh lastestPlayTime;
    public SendMessageParent btnDeleteMessage;
    public FriendInfo friendInfo;
    public UISprite challengeIcon;
    public GameObject buttonChallenge;
    public GameObject buttonView;
    private Transform m_guardianBoxPosition;
    private List<GameObject> boxList = new List<GameObject>();
    private string gameid = string.Empty;
    public static FriendInfo sendFriendInfo;
    public TextMesh processTextmesh;
    private bool m_isPressMessageConfirm;
    public static FriendListItemBox.MatchMode lastMatchMode;
    public static FriendInfo lastMatchUserInfo;
    public FriendListItemBox.FriendListType friendListType;

    public void MessageChallenge()
    {
        this.friendListType = FriendListItemBox.FriendListType.FriendList;
        this.MessageConfirm();
    }

    private bool isPressMessageConfirm
    {
        get
        {
            return this.m_isPressMessageConfirm;
        }
        set
        {
            this.m_isPressMessageConfirm = value;
        }
    }

    private void MessageConfirm()
    {
        if (this.isPressMessageConfirm)
        {
            return;
        }
        this.isPressMessageConfirm = true;
        switch (this.friendListType)
        {
            case FriendListItemBox.FriendListType.FriendList:
                FriendListItemBox.ChallengeMatchWithFriend(this.friendInfo, FriendListItemBox.MatchMode.ChallengeMatchFromFriendList);
                return;
            case FriendListItemBox.FriendListType.FriendRequest:
                if (GHGlobal.instance.userInfo.maxHaveFriendCount <= GHGlobal.instance.friendInfos.Count)
                {
                    ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.OnConfirmMessage), GetLoc.Get("친구수초과_타이틀"), string.Format(GetLoc.Get("ERROR_REASON_OVER_MAX_FRIEND_COUNT"), GHGlobal.instance.userInfo.maxHaveFriendCount), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
                    return;
                }
                this.isPressMessageConfirm = false;
                FriendListItemBox.sendFriendInfo = this.friendInfo;
                ServerMessage.instance.AddFriend(0, this.friendInfo.eidItem, this.friendInfo.friendUID, this.friendInfo.iSenderIndex, true, Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_ANSWER, new ServerMessage.CallBackFn(this.AddFriendResult));
                return;
            default:
                Debug.LogError(string.Format("{0} is invaild type", this.friendListType));
                return;
        }
    }

    private void OnConfirmMessage(ConfirmUI.QueryType type)
    {
        this.isPressMessageConfirm = false;
    }

    public static void ChallengeMatchWithFriend(FriendInfo friendInfo, FriendListItemBox.MatchMode matchMode)
    {
        if (GHGlobal.instance.userInfo.friendShipMatchRemainCount > 0)
        {
            FriendListItemBox.lastMatchMode = matchMode;
            FriendListItemBox.lastMatchUserInfo = friendInfo;
            return;
        }
        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("오늘은 더이상 도전하기를\n할 수 없습니다."), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    private static void ChallengeFriendResult(byte[] byteData)
    {
        SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER sMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER = new SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER(byteData);
        GHGlobal.instance.LoadDCMatchPlayer(sMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER.matchUserInfo, MatchGameType.FriendShipMatch);
    }

    private void AddFriendResult(byte[] byteData)
    {
        this.isPressMessageConfirm = false;
        SMESSAGE_RESULT_FRIEND_ANSWER sMESSAGE_RESULT_FRIEND_ANSWER = new SMESSAGE_RESULT_FRIEND_ANSWER(byteData);
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("{0}, {1}", sMESSAGE_RESULT_FRIEND_ANSWER.eid, sMESSAGE_RESULT_FRIEND_ANSWER.sResultAnswer));
        }
        if (ErrorDefinition.ShowErrorConfirmMessage(sMESSAGE_RESULT_FRIEND_ANSWER.nResult, null))
        {
            if (sMESSAGE_RESULT_FRIEND_ANSWER.nResult == 510)
            {
                if (this.friendInfo.friendUID != sMESSAGE_RESULT_FRIEND_ANSWER.eid)
                {
                    Debug.Log(string.Format("friendInfo.friendUID != requestJoinFriendResultData.eid :: {0}, {1}", sMESSAGE_RESULT_FRIEND_ANSWER.eid, this.friendInfo.friendUID));
                }
                FriendListUI.DeleteFriendRequestItem(this.friendInfo.friendUID);
            }
            return;
        }
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(GHGlobal.instance.friendInfos.Count);
        }
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("{0}, {1}, {2}", this.friendInfo.eidItem, this.friendInfo.userNickName, this.friendInfo.guardianID));
        }
        FriendListUI.DeleteFriendRequestItem(this.friendInfo.friendUID);
        if (GHGlobal.instance.friendInfos.Find((FriendInfo x) => x.friendUID == this.friendInfo.friendUID) == null)
        {
            GHGlobal.instance.friendInfos.Add(this.friendInfo);
        }
        ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.RemoveRequestList), GetLoc.Get("친구수락"), string.Format(GetLoc.Get("FriendListItemBox_요청수락"), this.friendInfo.userNickName), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    private void RemoveRequestList(ConfirmUI.QueryType queryType)
    {
        GHSingleton<FriendListUI, FriendListUIAttribute>.instance.RemoveBox(this);
        PopupListCamera.Show(true);
    }

    private void GetPrefab()
    {
        if (this.m_guardianBoxPosition == null)
        {
            this.m_guardianBoxPosition = base.transform.FindChild("guardianBoxPosition");
        }
    }

    public void Init(FriendInfo friendInfo, FriendListItemBox.FriendListType friendListType, bool isScroll)
    {
        this.DestroyItemBox();
        this.GetPrefab();
        StagePropertie.RegisteUnload(this, false, null);
        this.friendListType = friendListType;
        UIDragCamera component = base.GetComponent<UIDragCamera>();
        component.enabled = isScroll;
        this.buttonChallenge.transform.localPosition = new Vector3(514f, -51f, 0f);
        switch (friendListType)
        {
            case FriendListItemBox.FriendListType.FriendList:
                this.processTextmesh.text = GetLoc.Get("도전");
                this.challengeIcon.spriteName = "iconChallenge";
                this.buttonChallenge.SetActive(false);
                break;
            case FriendListItemBox.FriendListType.FriendRequest:
                this.processTextmesh.text = GetLoc.Get("수락");
                this.challengeIcon.spriteName = "iconConfirm";
                {
                    UISlicedSprite component2 = this.buttonChallenge.transform.FindChild("Background").GetComponent<UISlicedSprite>();
                    if (component2 != null)
                    {
                        component2.transform.localScale = new Vector3(145f, 64f, 1f);
                        component2.transform.localPosition = new Vector3(0f, 0f, 0f);
                    }
                    this.buttonChallenge.SetActive(true);
                    break;
                }
            case FriendListItemBox.FriendListType.SendMail:
                this.processTextmesh.text = "send mail";
                break;
        }
        this.friendInfo = friendInfo;
        GlobalData.MonsterAttribute monsterAttributeByGuardianID = GlobalData.GetMonsterAttributeByGuardianID(friendInfo.guardianID);
        if (monsterAttributeByGuardianID != null)
        {
            GlobalData.GuardianAttribute guardianAttributeByGuardianID = GlobalData.GetGuardianAttributeByGuardianID(friendInfo.guardianID);
            if (guardianAttributeByGuardianID != null)
            {
                GuardianInfo guardianInfoFromFriendInfo = GHGlobal.instance.GetGuardianInfoFromFriendInfo(friendInfo);
                GameObject item = GHGlobal.instance.CreateGuardianBoxGeneral(this.m_guardianBoxPosition, guardianInfoFromFriendInfo, GuardianBox_General.BoxGroupType.eStarGroup);
                this.boxList.Add(item);
            }
        }
        this.playerName.text = friendInfo.userNickName;
        DateTime dateTime = new DateTime(friendInfo.lastGamePlayTime);
        TimeSpan timeSpan = GHGlobal.GetCurrentRealDateTime().Subtract(dateTime);
        if (timeSpan.Days >= 1)
        {
            this.lastestPlayTime.text = string.Format(GetLoc.Get("FriendListItemBox_최근플레이"), timeSpan.Days);
        }
        else
        {
            this.lastestPlayTime.text = string.Format(GetLoc.Get("FriendListItemBox_최근플레이금일"), new object[0]);
        }
    }

    private void DestroyItemBox()
    {
        if (this.boxList != null)
        {
            foreach (GameObject current in this.boxList)
            {
                UnityEngine.Object.Destroy(current);
            }
            this.boxList.Clear();
        }
    }

    private void OnDestroy()
    {
        this.DestroyItemBox();
    }

    private void MessageInviteFacebookFriend()
    {
        GHSingleton<FriendListUI, FriendListUIAttribute>.instance.AddFriendFB(this.gameid);
    }

    public static FACEBOOK_FRIEND_GAMEINFO GetFacebookFriendGameinfo(string _hspID)
    {
        if (string.IsNullOrEmpty(_hspID))
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogError("int.TryParse Failed GetFacebookFriendGameinfo" + _hspID);
            }
        }
        else
        {
            ulong memberNo;
            if (ulong.TryParse(_hspID, out memberNo))
            {
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(memberNo);
                }
                for (int i = 0; i < GHFacebookManager.instance.facebookFriendGameinfo.Count; i++)
                {
                    if (GHFacebookManager.instance.facebookFriendGameinfo[i].nSNO == memberNo)
                    {
                        return GHFacebookManager.instance.facebookFriendGameinfo[i];
                    }
                }
            }
            else if (GHGlobal.ShowDebugLog)
            {
                Debug.LogError("int.TryParse Failed GetFacebookFriendGameinfo");
            }
        }
        return null;
    }

    public void FacebookFriendBoxInit(FriendListUI.FacebookFriendInfoST friendInfost, FriendListItemBox.FriendListType friendListType, bool isScroll)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("FacebookFriendBoxInit");
        }
        this.GetPrefab();
        bool isGameFriend = true;
        if (string.IsNullOrEmpty(friendInfost.gameid))
        {
            isGameFriend = false;
        }
        if (isGameFriend)
        {
            return;
        }
        FACEBOOK_FRIEND_GAMEINFO facebookFriendGameinfo = FriendListItemBox.GetFacebookFriendGameinfo(friendInfost.hspID);
        if (facebookFriendGameinfo == null)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogWarning("GetFacebookFriendGameinfo Failed::_friendInfo==null");
            }
            return;
        }
        try
        {
            for (int i = 0; i < GHGlobal.instance.friendInfos.Count; i++)
            {
                if (GHGlobal.instance.friendInfos[i] != null)
                {
                    if (!string.IsNullOrEmpty(facebookFriendGameinfo.strNickName) && !string.IsNullOrEmpty(GHGlobal.instance.friendInfos[i].userNickName) && facebookFriendGameinfo.strNickName == GHGlobal.instance.friendInfos[i].userNickName)
                    {
                        isGameFriend = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogWarning(ex.Message);
            }
        }
        if (isGameFriend)
        {
            return;
        }
        GlobalData.MonsterAttribute monsterAttributeByGuardianID = GlobalData.GetMonsterAttributeByGuardianID(facebookFriendGameinfo.cidPartnerGuardian);
        if (monsterAttributeByGuardianID == null)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogWarning("GetFacebookFriendGameinfo Failed::monsterAttribute==null");
            }
            return;
        }
        GlobalData.GuardianAttribute guardianAttributeByGuardianID = GlobalData.GetGuardianAttributeByGuardianID(facebookFriendGameinfo.cidPartnerGuardian);
        if (guardianAttributeByGuardianID != null)
        {
            GuardianInfo guardianInfo = new GuardianInfo();
            guardianInfo.guardianID = facebookFriendGameinfo.cidPartnerGuardian;
            guardianInfo.lev = (int)facebookFriendGameinfo.sPartnerGuardianLev;
            guardianInfo.skillLev = facebookFriendGameinfo.sPartnerGuardianSkillLev;
            guardianInfo.awakeLev = facebookFriendGameinfo.sPartnerGuardianAwakeLev;
            GameObject item = GHGlobal.instance.CreateGuardianBoxGeneral(this.m_guardianBoxPosition, guardianInfo, GuardianBox_General.BoxGroupType.eStarGroup);
            this.boxList.Add(item);
        }
        this.playerPicture = base.transform.FindChild("PlayerPicture").GetComponent<UITexture>();
        GHGlobal.DownLoadTexture(friendInfost.pictureurl, this.playerPicture);
        this.friendListType = friendListType;
        UIDragCamera component = base.GetComponent<UIDragCamera>();
        component.enabled = isScroll;
        if (isGameFriend)
        {
            this.processTextmesh.text = GetLoc.Get("방문하기");
        }
        else
        {
            this.processTextmesh.text = GetLoc.Get("친구신청");
        }
        this.processTextmesh.transform.localPosition = new Vector3(26f, -5f, -23.65f);
        this.challengeIcon.spriteName = "iconConfirm";
        this.challengeIcon.enabled = false;
        this.buttonView.gameObject.SetActive(false);
        this.buttonChallenge.transform.localPosition = new Vector3(669f, -51f, 0f);
        this.buttonChallenge.SetActive(true);
        UISlicedSprite component2 = this.buttonChallenge.transform.FindChild("Background").GetComponent<UISlicedSprite>();
        if (component2 != null)
        {
            component2.transform.localScale = new Vector3(200f, 64f, 1f);
            component2.transform.localPosition = new Vector3(22f, 0f, 0f);
        }
        this.gameid = facebookFriendGameinfo.strNickName;
        SendMessageParent component3 = this.buttonChallenge.GetComponent<SendMessageParent>();
        component3.functionName = "MessageInviteFacebookFriend";
        this.playerName.text = string.Format("{0}<color=#1414fdf>({1})</color>", facebookFriendGameinfo.strNickName, friendInfost.name);
        try
        {
            DateTime dateTimeFromDBTIMESTAMP = TG.GetDateTimeFromDBTIMESTAMP(facebookFriendGameinfo.dtLastGamePlayTime);
            TimeSpan timeSpan = GHGlobal.GetCurrentRealDateTime().Subtract(dateTimeFromDBTIMESTAMP);
            if (timeSpan.Days >= 1)
            {
                this.lastestPlayTime.text = string.Format(GetLoc.Get("FriendListItemBox_최근플레이"), timeSpan.Days);
            }
            else
            {
                this.lastestPlayTime.text = string.Format(GetLoc.Get("FriendListItemBox_최근플레이금일"), new object[0]);
            }
        }
        catch (Exception ex2)
        {
            Debug.Log(string.Format("FacebookFriendBoxInit : {0}", ex2.ToString()));
        }
        base.gameObject.SetActive(true);
    }

    public void MessageDeleteFriend()
    {
        if (GHSingleton<FriendListUI, FriendListUIAttribute>.instance.friendListUIType != FriendListUI.FriendListUIType.FriendList)
        {
            return;
        }
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(this.DeleteFriendQueryBoxCB), GetLoc.Get("_친구삭제확인"), string.Format(GetLoc.Get("FriendListItemBox_삭제경고"), this.friendInfo.userNickName), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    public void DeleteFriendQueryBoxCB(ConfirmUI.QueryType queryType)
    {
        PopupListCamera.Show(true);
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            if (GHGlobal.instance.friendInfos.Find((FriendInfo x) => x.friendUID == this.friendInfo.friendUID) != null)
            {
                ServerMessage.instance.DeleteFriend(this.friendInfo.friendUID, Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_FRIEND, new ServerMessage.CallBackFn(this.DeleteFriendResultCB));
            }
            else
            {
                SMESSAGE_RESULT_DELETE_FRIEND sMESSAGE_RESULT_DELETE_FRIEND = new SMESSAGE_RESULT_DELETE_FRIEND();
                sMESSAGE_RESULT_DELETE_FRIEND.eidFriend = this.friendInfo.friendUID;
                sMESSAGE_RESULT_DELETE_FRIEND.nResult = 1;
                this.DeleteFriendResultCB(sMESSAGE_RESULT_DELETE_FRIEND.ToByte());
            }
        }
    }

    private void DeleteFriendResultCB(byte[] byteData)
    {
        SMESSAGE_RESULT_DELETE_FRIEND sMESSAGE_RESULT_DELETE_FRIEND = new SMESSAGE_RESULT_DELETE_FRIEND(byteData);
        if (ErrorDefinition.ShowErrorConfirmMessage(sMESSAGE_RESULT_DELETE_FRIEND.nResult, null))
        {
            return;
        }
        ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.DeleteFriendCompleteCB), GetLoc.Get("_친구삭제종료"), string.Format(GetLoc.Get("FriendListItemBox_삭제완료"), this.friendInfo.userNickName), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        GHGlobal.instance.friendInfos.Remove(this.friendInfo);
        GHSingleton<FriendListUI, FriendListUIAttribute>.instance.RemoveBox(this);
    }

    public void DeleteFriendCompleteCB(ConfirmUI.QueryType quaryType)
    {
        PopupListCamera.Show(true);
    }

    private void MessageDetailView()
    {
        MenuBtnTopUI.instance.MoveFriendHome(this.friendInfo);
        FriendHome.instance.FromSceneM = FriendHome.FromScene.FriendList;
        GHSingleton<FriendListUI, FriendListUIAttribute>.instance.MessageClose();
    }

    private void MessageRequestRefuse()
    {
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(this.RequestRefuseCB), GetLoc.Get("친구_타이틀_요청거절"), string.Format(GetLoc.Get("FriendListItemBox_요청거절확인"), this.friendInfo.userNickName), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    private void RequestRefuseCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            ServerMessage.instance.AddFriend(0, this.friendInfo.eidItem, this.friendInfo.friendUID, this.friendInfo.iSenderIndex, false, Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_ANSWER, new ServerMessage.CallBackFn(this.RefuseFriendResult));
        }
        PopupListCamera.Show(true);
    }

    private void RefuseFriendResult(byte[] byteData)
    {
        SMESSAGE_RESULT_FRIEND_ANSWER sMESSAGE_RESULT_FRIEND_ANSWER = new SMESSAGE_RESULT_FRIEND_ANSWER(byteData);
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("{0}, {1}", sMESSAGE_RESULT_FRIEND_ANSWER.eid, sMESSAGE_RESULT_FRIEND_ANSWER.sResultAnswer));
        }
        if (ErrorDefinition.ShowErrorConfirmMessage(sMESSAGE_RESULT_FRIEND_ANSWER.nResult, null))
        {
            if (sMESSAGE_RESULT_FRIEND_ANSWER.nResult == 510)
            {
                if (this.friendInfo.friendUID != sMESSAGE_RESULT_FRIEND_ANSWER.eid)
                {
                    Debug.Log(string.Format("friendInfo.friendUID != requestJoinFriendResultData.eid :: {0}, {1}", sMESSAGE_RESULT_FRIEND_ANSWER.eid, this.friendInfo.friendUID));
                }
                FriendListUI.DeleteFriendRequestItem(this.friendInfo.friendUID);
            }
            return;
        }
        ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.RemoveRequestList), GetLoc.Get("친구거절"), string.Format(GetLoc.Get("FriendListItemBox_요청거절완료"), this.friendInfo.userNickName), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }
}
