/*
 * Shows a popup with another user's nickname and partner guardian (icon, level, skill bonus, star
 * grade), and depending on the window type either sends a friend request or accepts one. Init must
 * run before Confirm: it caches child components on first use and stores the user record and
 * window type that Confirm, the fake request coroutine and the result handler all read. Server
 * replies arrive in ReceiveResultComplete, which shows a confirm popup, hides the window and shows
 * the popup list camera. For helper requests in stage mode, closing that popup goes on to load the
 * next scene. While enabled, the window sits on GHGlobal's UI closer stack so a shared close
 * action calls Cancle.
 */
using UnityEngine;
using System.Collections;
using Server;
using static Server.MsgStruct;
using System;

public class AddFriendWindow : MonoBehaviour
{
    /// <summary>
    /// Set by InitInstance, one slot per UI scene, so the menu and stage copies of this window can
    /// exist side by side.
    /// </summary>
    public static AddFriendWindow menuInstance;
    public static AddFriendWindow stageInstance;
    /// <summary>
    /// Menu mode returns menuInstance and every other mode returns stageInstance; the result is
    /// null if InitInstance never ran for that UI.
    /// </summary>
    public static AddFriendWindow instance
    {
        get
        {
            if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
            {
                return menuInstance;
            }
            else
            {
                return stageInstance;
            }
        }
    }
    /// <summary>
    /// Child components looked up by name on the first Init call; they stay null until then.
    /// </summary>
    UITexture friendGuardianIcon;
    UILabel friendGuardianLevel;
    UILabel friendGuardianSkillLevel;
    UISprite friendGuardianLevelBg;
    TextMesh friendNickName;
    TextMesh textDescription;
    TextMesh textTitle;

    GameObject starGradeGroup;
    UISprite faceRect;

    /// <summary>
    /// FindFriend sends a request, RequestFriend accepts an incoming one, and AddHelperUser sends a
    /// request to a helping player and can lead on to the next scene; None sets no title and makes
    /// Confirm do nothing.
    /// </summary>
    public enum AddFriendWindowType
    {
        None,
        FindFriend,
        RequestFriend,
        AddHelperUser,
    }
    public AddFriendWindowType addFriendWindowType;

    /// <summary>
    /// User record from Init; eidFind picks the server path and strNickName fills popup texts.
    /// </summary>
    SMESSAGE_RESULT_FIND_USER findUserInfoSendable;
    /// <summary>
    /// Guards only the first block of lookups; starGradeGroup and faceRect are checked by null on
    /// every call.
    /// </summary>
    bool initPrefab;

    /// <summary>
    /// Any other UISceneType leaves both static slots unchanged.
    /// </summary>
    public void InitInstance(UISceneType uiType)
    {
        switch (uiType)
        {
            case UISceneType.MenuUI:
                menuInstance = this;
                break;
            case UISceneType.StageUI:
                stageInstance = this;
                break;
        }
    }

    /// <summary>
    /// Keyed by this object's instance ID so OnDisable removes exactly this entry; Cancle becomes
    /// the close action while the window is shown.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = Cancle;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    public void Init(SMESSAGE_RESULT_FIND_USER _userInfo, AddFriendWindowType _addFriendWindowType)
    {
        StagePropertie.RegisteUnload(this, false);

        if (initPrefab == false)
        {
            friendGuardianIcon = transform.FindChild("FriendGuardianIcon").GetComponent<UITexture>();
            friendGuardianLevel = transform.FindChild("FriendGuardianLevel").GetComponent<UILabel>();
            friendGuardianSkillLevel = transform.FindChild("FriendGuardianSkillLevel").GetComponent<UILabel>();
            // Cleared right after lookup so a user without a skill bonus never shows a stale
            // value.
            friendGuardianSkillLevel.text = string.Empty;
            friendGuardianLevelBg = transform.FindChild("FriendGuardianLevelBg").GetComponent<UISprite>();


            friendNickName = transform.FindChild("FriendNickName").GetComponent<TextMesh>();
            textDescription = transform.FindChild("TextDescription").GetComponent<TextMesh>();
            textTitle = transform.FindChild("TextTitle").GetComponent<TextMesh>();
            initPrefab = true;
        }

        if (starGradeGroup == null)
        {
            starGradeGroup = transform.FindChild("StarGradeGroup").gameObject;
        }
        if (faceRect == null)
        {
            faceRect = transform.FindChild("faceRect").GetComponent<UISprite>();
        }
        findUserInfoSendable = _userInfo;
        addFriendWindowType = _addFriendWindowType;

        // A cidPartnerGuardian of 0 means no partner guardian: only the level text and icon are
        // cleared, so the skill label, star group and face keep what an earlier call set.
        if (findUserInfoSendable.cidPartnerGuardian != 0)
        {
            //캐릭터 정보 셋팅
            int cid = findUserInfoSendable.cidPartnerGuardian;
            int level = findUserInfoSendable.sPartnerGuardianLev;
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(cid);


            // The icon load coroutine runs on BundleManager.instance, but the window is forced
            // active first so the texture target is live.
            if (gameObject.activeInHierarchy == false)
            {
                TG.SetForceActiveTrue(transform);
            }

            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(friendGuardianIcon, monsterAttribute.IconIndex, null, false));

            friendGuardianLevel.text = string.Format("Lv {0}", level);
            // Skill level is shown as a bonus over 1: sPartnerGuardianSkillLev 3 shows "+2", while
            // 1 or 0 shows nothing.
            if (findUserInfoSendable.sPartnerGuardianSkillLev > 1)
            {
                friendGuardianSkillLevel.text = string.Format("+{0}", findUserInfoSendable.sPartnerGuardianSkillLev - 1);
            }
            else
            {
                friendGuardianSkillLevel.text = string.Empty;
            }

            GlobalData.GuardianAttribute guardianInfoTable = GlobalData.GetGuardianAttributeByGuardianID(cid);

            GHGlobal.ChangeLevelBgColor(ref guardianInfoTable, ref friendGuardianLevelBg);


            // 기본 정보
            int awakeLevel = 0;
            awakeLevel = findUserInfoSendable.sPartnerGuardianAwakeLev;
            // Awake level comes from the user record; the star group and face sprite are filled
            // from the same guardian table entry used for the level background.
            GHGlobal.instance.SetGuardianBoxEtcInfo(faceRect, guardianInfoTable, starGradeGroup, awakeLevel, 0.0f);
        }
        else
        {
            friendGuardianLevel.text = string.Empty;
            GHGlobal.Release(friendGuardianIcon);
        }

        string str_name = findUserInfoSendable.strNickName;
        friendNickName.text = str_name;

        // None matches no case, so title and description keep the text from the previous call.
        switch (addFriendWindowType)
        {
            case AddFriendWindowType.FindFriend:
                textDescription.text = string.Format("{0}", GetLoc.Get("친구_신청"));
                textTitle.text = GetLoc.Get("친구 추가");
                break;

            case AddFriendWindowType.RequestFriend:
                textDescription.text = string.Format("{0}", GetLoc.Get("친구_요청받음"));
                textTitle.text = GetLoc.Get("친구 요청");
                break;
            case AddFriendWindowType.AddHelperUser:
                textDescription.text = GetLoc.Get("친구_요청하기");
                textTitle.text = GetLoc.Get("도와준 플레이어");
                break;
        }
    }

    /// <summary>
    /// Used as the close callback of confirm popups. The coroutine runs on GHGlobal.instance
    /// because one started here would stop when this object is deactivated on the line above.
    /// </summary>
    void OnCloseSceneLoad(ConfirmUI.QueryType queryType)
    {
        gameObject.SetActive(false);

        GHGlobal.instance.StartCoroutine(LoadNextScene());
    }

    /// <summary>
    /// Polls once per frame until a SceneLoadButton exists, then loads the stage kind it holds.
    /// </summary>
    IEnumerator LoadNextScene()
    {
        while (SceneLoadButton.instance == null)
        {
            yield return null;
        }
        SceneLoader.LoadScene(SceneLoadButton.instance.stageKind);
    }

    void Confirm()
    {
        // A missing user record only shows a generic error popup; nothing is sent.
        if (findUserInfoSendable == null)
        {
            Debug.LogError("toFriendUserUID == 0");
            ConfirmUI.ShowOnlyConfirm(null,
                                GetLoc.Get("에러"),
                                GetLoc.Get("ERROR_REASON_UNKNOWNED"),
                                Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }

        switch (addFriendWindowType)
        {
            case AddFriendWindowType.FindFriend:
            case AddFriendWindowType.AddHelperUser:
                // 내 친구수가 꽉 찬 경우 팝업 노출만 한다
                if (GHGlobal.instance.userInfo.maxHaveFriendCount <= GHGlobal.instance.friendInfos.Count)
                {
                    // Reached when friendInfos.Count is at or above maxHaveFriendCount, e.g. 30
                    // friends with a maximum of 30; no request is sent.
                    ConfirmUI.ShowOnlyConfirm(null,
                                        GetLoc.Get("친구수초과_타이틀"),
                                        GetLoc.Get("ERROR_REASON_OVER_MAX_FRIEND_COUNT"),
                                        Modalable.ModalType.Modal, string.Empty, string.Empty, true);
                }
                else
                {
                    // Only a positive eidFind goes to the server; 0 or below takes the local
                    // coroutine path, which needs the window active because Unity cannot start a
                    // coroutine on an inactive object.
                    if (findUserInfoSendable.eidFind > 0)
                    {
                        ServerMessage.instance.SendFriendRequest(findUserInfoSendable.eidFind,
                                              Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_REQUEST,
                                              ReceiveResultComplete);
                    }
                    else
                    {
                        if (gameObject.activeSelf == false)
                        {
                            gameObject.SetActive(true);
                        }
                        StartCoroutine(FakeToRequestFriendCo());
                    }
                }
                break;
            case AddFriendWindowType.RequestFriend:
                // Accepting reuses ReceiveResultComplete, so the answer reply is parsed with the
                // same friend request result layout.
                ServerMessage.instance.AddFriend(0,
                                                 -1,
                                                 findUserInfoSendable.eidFind,
                                                 0,
                                                 true,
                                                 Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_ANSWER,
                                                 ReceiveResultComplete);
                break;
        }
    }

    /// <summary>
    /// Shows the server waiting UI for a random 0.2 to 1 second, then shows the same popup as a
    /// friend-limit reply from the server, always with OnCloseSceneLoad as its close callback. It
    /// runs on this window, so it ends early if the window is deactivated during the wait.
    /// </summary>
    IEnumerator FakeToRequestFriendCo()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("WaitFor : FakeToRequestFriendCo");
        ServerMessage.instance.SetServerWaitingUIStart();

        float waitTime = UnityEngine.Random.Range(0.2f, 1f);

        yield return new WaitForSeconds(waitTime);

        ServerMessage.instance.ServerWaitUI(false, null);
        ConfirmUI.ShowOnlyConfirm(OnCloseSceneLoad,
                                              GetLoc.Get("친구신청자격제한_최대친구수초과"),
                                              string.Format(GetLoc.Get("AddFriendWindow_상대방친구수초과"), findUserInfoSendable.strNickName),
                                              Modalable.ModalType.Modal, string.Empty, string.Empty, true);

    }

    /// <summary>
    /// Replies arriving in any mode other than Menu or Stage are dropped after parsing. finishAct
    /// is set only for AddHelperUser outside Menu, so only then does closing the popup lead to
    /// loading the next scene.
    /// </summary>
    public void ReceiveResultComplete(byte[] byteData)
    {
        SMESSAGE_RESULT_FRIEND_REQUEST param = new SMESSAGE_RESULT_FRIEND_REQUEST(byteData);
        if (StagePropertie.GameMode != GHGlobal.GameMode.Menu && StagePropertie.GameMode != GHGlobal.GameMode.Stage)
            return;

        int param_nAddResult = param.nAddResult;
        ConfirmUI.ExcuteFn finishAct = null;
        if (addFriendWindowType == AddFriendWindowType.AddHelperUser)
        {
            if (StagePropertie.GameMode != GHGlobal.GameMode.Menu)
            {
                finishAct = OnCloseSceneLoad;
            }
        }
        string findNickName = findUserInfoSendable.strNickName;

        // Known results map to fixed popups; any other code goes to Error_Stage_Exit.
        switch (param_nAddResult)
        {
            case (int)ERROR_REASON.ERROR_REASON_NONE:
                if (findUserInfoSendable != null)
                {
                    ConfirmUI.ShowOnlyConfirm(finishAct,
                        GetLoc.Get("_친구신청완료"),
                        string.Format(GetLoc.Get("AddFriendWindow_친구요청완료"), findNickName),
                        Modalable.ModalType.Modal);
                }
                break;
            case (int)ERROR_REASON.ERROR_REASON_TO_ADD_FRIEND_REQUEST_ALREADY_REQUESTED:
                ConfirmUI.ShowOnlyConfirm(finishAct,
                    GetLoc.Get("친구_신청완료"),
                    string.Format("{0}", GetLoc.Get("이미 친구신청한 유저입니다.")),
                    Modalable.ModalType.Modal);
                break;
            case (int)ERROR_REASON.ERROR_REASON_TO_ADD_FRIEND_CANT_ADD_MY_FRIEND_LIST:
                ConfirmUI.ShowOnlyConfirm(finishAct,
                    GetLoc.Get("친구신청자격제한_최대친구수초과"),
                    string.Format(GetLoc.Get("AddFriendWindow_상대방친구수초과"), findNickName),
                    Modalable.ModalType.Modal);
                break;
            case (int)ERROR_REASON.ERROR_REASON_TO_REQUEST_FRIEND_ALREADY_REQUEST_TO_ME:
                ConfirmUI.ShowOnlyConfirm(finishAct,
                                          GetLoc.Get("친구 요청"),
                                          GetLoc.Get("ERROR_REASON_TO_REQUEST_FRIEND_ALREADY_REQUEST_TO_ME"),
                                          Modalable.ModalType.Modal);
                break;
            default:
                // Reactivates the window; the error coroutine runs on GHGlobal, so hiding the
                // window right after the switch does not stop it.
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }
                GHGlobal.instance.StartCoroutine(Error_Stage_Exit(param_nAddResult));
                break;
        }
        // Runs for every result code, so the window always closes and its closer entry is removed
        // through OnDisable.
        gameObject.SetActive(false);
        PopupListCamera.Show(true);
    }

    /// <summary>
    /// Waits one frame before showing anything. In Stage mode it shows the title and reason from
    /// ErrorDefinition, closing into the next scene, but only when an onlyConfirm popup is
    /// registered; in any other mode ErrorDefinition shows its own error message.
    /// </summary>
    IEnumerator Error_Stage_Exit(int nresult)
    {
        yield return null;
        if (StagePropertie.GameMode == GHGlobal.GameMode.Stage)
        {
            ERROR_REASON erroReason = (ERROR_REASON)nresult;
            string errorReason = ErrorDefinition.GetErrorReasonString(erroReason);
            string errorTitle = ErrorDefinition.GetErrorTitleString(erroReason);

            if (ConfirmUI.confirmUIMap.ContainsKey(ConfirmUI.ConfirmTypes.onlyConfirm))
            {
                ConfirmUI.ShowOnlyConfirm(OnCloseSceneLoad,
                                          errorTitle,
                                          errorReason,
                                          Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            }

        }
        else
        {
            ErrorDefinition.ShowErrorConfirmMessage(nresult);
        }
    }

    // 취소버튼 눌렀을 때 컨펌 팝업을 닫는 버튼에 연결한다
    void Cancle()
    {
        // For AddHelperUser a cancel still loads the next scene. Other types show the popup list
        // camera and run closeFn once, then clear it so a later cancel does not call it again.
        gameObject.SetActive(false);
        if (addFriendWindowType == AddFriendWindowType.AddHelperUser)
        {
            GHGlobal.instance.StartCoroutine(LoadNextScene());
        }
        else
        {
            PopupListCamera.Show(true);
            if (closeFn != null)
            {
                if (GHGlobal.ShowDebugLog)
                    Debug.Log(closeFn.Method);
                closeFn();
                closeFn = null;
            }
        }
    }

    /// <summary>
    /// One-shot callback set from outside; only Cancle runs it, and only for non-helper window
    /// types.
    /// </summary>
    public Action closeFn;
}
