/*
 * Shows the arena match result and applies the server's outcome. MatchResultOpen looks up the UI
 * children once and runs MatchResultOpenCo, which plays a slow-motion ramp, disables the player,
 * sends the result once for monster arena matches and sets the victory or defeat title.
 * OnReceiveMonsterArenaResult then updates the stored user stats, fills the point labels, reveals
 * the panel and hands out rewards. The close and match-again paths reset shared flags through
 * SetFirstInit before leaving, so the next open starts clean.
 */
using System;
using System.Collections;
using Client;
using static Definition;
using Server;
using static Server.MsgStruct;
using UnityEngine;

public class MatchResultUI : MonoBehaviour {
    public static MatchResultUI instance;

    public GameObject m_MatchResultUI;

    MatchModeManager matchModeManager;

    UITexture matchResutMesh;
    TextMesh rankValue;
    public UILabel getMedal;
    public UILabel getPoint, sVGetPoint;
    UILabel currentPoint;

    TextMesh previousPoint;

    /// <summary>
    /// Guards against sending the result twice; it is set on the first send and cleared only by
    /// SetFirstInit.
    /// </summary>
    bool sendMatchResult;

    /// <summary>
    /// True while a result is being shown; MatchResultOpen returns early while it is set.
    /// </summary>
    public bool isPopup;

    public bool matchResult;

    bool isSettingPrefabs;

    /// <summary>
    /// PlayerPrefs key holding the last successive-win points, compared against the code table
    /// threshold on the next result.
    /// </summary>
    readonly string strPlayerPrefsNamePreviousSuccessivePoint = "PreviousSuccessivePoint";
    readonly string strSuccessive = "successive_2";
    readonly string strArenaMatching = "ArenaMatching";

    /// <summary>
    /// Built in MatchResultOpenCo before the server replies, and completed with the point change in
    /// OnReceiveMonsterArenaResult.
    /// </summary>
    Client.BattleLogInfo lastMonsterArenaLog;

    void OnDestroy() {
        instance = null;
    }

    void OnEnable() {
        // Registers MessageClose as this panel's close action, keyed by instance ID so that
        // OnDisable removes the same entry.
        var newUiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());

        newUiCloser.closeFn = MessageClose;
        newUiCloser.tr = transform;

        GHGlobal.PushUiCloserStack(newUiCloser);
    }

    void OnDisable() {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Must run before MatchResultOpen, which reads isPopup through instance.
    /// </summary>
    public void InitInstance() {
        instance = this;
    }

    void SettingPrefabs() {
        // Caches the title, label and text components by child path; SceneStart then hides the
        // result panel until the server reply shows it.
        matchResutMesh = transform.FindChild("UI/SpriteMatchResultTitle").GetComponent<UITexture>();
        rankValue = transform.FindChild("UI/ResultTexts/RankValue").GetComponent<TextMesh>();
        getMedal = transform.Find("UI/ResultTexts/GetMedal").GetComponent<UILabel>();
        previousPoint = transform.Find("UI/PreviousPoint").GetComponent<TextMesh>();
        getPoint = transform.Find("UI/GetPoint").GetComponent<UILabel>();
        sVGetPoint = transform.Find("UI/SVGetPoint").GetComponent<UILabel>();
        currentPoint = transform.Find("UI/CurrentPoint").GetComponent<UILabel>();

        SceneStart();
    }

    void SceneStart() {
        m_MatchResultUI.SetActive(false);
    }

    public void MatchResultOpen(bool result) {
        // When an ArenaTest instance exists, only the outcome is logged, and no UI, coroutine or
        // server message follows.
        if (ArenaTest.instance) {
            Debug.LogWarning(result ? "아레나 종료(승리)" : "아레나 종료(패배)");
            return;
        }

        if (instance.isPopup) {
            return;
        }

        if (ChattingUI.instance != null) {
            ChattingUI.instance.MessageChattingBoxOff();
        }

        if (isSettingPrefabs == false) {
            SettingPrefabs();

            isSettingPrefabs = true;
        }

        isPopup = false;
        matchModeManager = MatchModeManager.instance;
        // Runs on GHGlobal's MonoBehaviour, so the coroutine belongs to that object and is not
        // stopped by deactivating this panel.
        GHGlobal.instance.StartCoroutine(MatchResultOpenCo(result));
    }
    IEnumerator MatchResultOpenCo(bool result) {
        instance.isPopup = true;

        GHGlobal.instance.isArenaMatchClear = true;
        GHGlobal.instance.isCrusaderMatchClear = false;
        GHGlobal.instance.isGuildWarMatchClear = false;

        GHStage.IsFight = false;
        if (result == false) {
            MatchModeManager.instance.DieMyGuardian();
        }

        matchResult = result;

        if (TutorialProcess.instance) {
            Debug.Log("TutorialProcess.instance.currentStep.Index = " + TutorialProcess.instance.currentStep.Index);

            if (TutorialProcess.instance.currentStep.Index == 21300) {
                TutorialProcess.instance.CompleteCondition = true;
            }
        }

        //대전 결과 도출
        matchModeManager.StopTimer();

        if (GHGlobal.ShowDebugLog) Debug.Log("슬로우모션 시작");
        //대전 결과가 나온후 바로 게임플레이를 중단하고 UI가 나오는 걸 방지하기 위함.
        //슬로우모션 재생후 UI가 나옴
        GHGlobal.TimeScale = 0.1f;

        yield return new WaitForSeconds(0.2f);

        //슬로우모션 진행중
        while (GHGlobal.TimeScale < 1.0f) {
            // Adds 0.04 per frame starting from 0.1; after 23 frames the value is about 1.02,
            // which ends the loop, and the next line pins it to exactly 1.
            GHGlobal.TimeScale += 0.04f;
            if (GHGlobal.ShowDebugLog) Debug.Log("GHGlobal.TimeScale=" + GHGlobal.TimeScale);
            yield return null;
        }

        GHGlobal.TimeScale = 1;

        if (Player.SelectPlayer != null) {
            Player.SelectPlayer.enabled = false;

            if (Player.SelectPlayer.moveControll != null) {
                Player.SelectPlayer.moveControll.enabled = false;
            }
        }

        // Only the first pass after SetFirstInit sends anything; other match types send nothing
        // and leave lastMonsterArenaLog as it was.
        if (sendMatchResult == false) {
            sendMatchResult = true;
            //패킷처리
            GHGlobal.SyncQeust = true;

            Server.MatchGameType matchGameType = GHGlobal.instance.matchPlayerInfo.matchGameType;
            if (matchGameType == Server.MatchGameType.MonsterArenaMatch) {
                //서버로 결과를 보냄.
                ServerMessage.instance.SendMatchClearRequest(result,
                    GHGlobal.instance.matchPlayerInfo.matchUserInfo.userUID,
                    (short)GHGlobal.instance.userInfo.startCharacterClassType,
                    Protocol.CGNETMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO,
                    Protocol.CGNETMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO,
                    OnReceiveMonsterArenaResult);

                // Log entry for this fight, filled from the current match info; the server reply
                // adds nGetPoint before the entry is listed.
                lastMonsterArenaLog = new Client.BattleLogInfo();
                lastMonsterArenaLog.eidEnemyUser = GHGlobal.instance.matchPlayerInfo.matchUserInfo.userUID;
                lastMonsterArenaLog.nIsWin = result;
                lastMonsterArenaLog.enemyGuardianCids.Clear();
                foreach (Client.MatchGuardianInfo e in GHGlobal.instance.matchPlayerInfo.matchGuardianInfos) {
                    lastMonsterArenaLog.enemyGuardianCids.Add(e.guardianID);
                }
                lastMonsterArenaLog.strEnemyNickname = GHGlobal.instance.matchPlayerInfo.matchUserInfo.nickName;
                lastMonsterArenaLog.timemRecordedTime = GHGlobal.GetCurrentRealDateTime();
                lastMonsterArenaLog.isCachedData = true;
            }
        }

        // Each outcome sets its own title texture and scale; a win also advances the monster arena
        // win quest counter.
        if (result) {
            matchResutMesh.mainTexture = TG.GetIcon("textVictory");
            matchResutMesh.transform.localScale = new Vector3(347, 64, 1);

            GHGlobal.instance.userInfo.mainQuestInfo.monsterArenaWinCount.ProgressValue += 1;
        } else {
            matchResutMesh.mainTexture = TG.GetIcon("textDefeat");
            matchResutMesh.transform.localScale = new Vector3(240, 64, 1);
            GHGlobal.instance.HelperUserInfo = null; //아레나 끝. 도우미 지움
        }

        HUDController.instance.Hide();

        StagePropertie.RegisteUnload(this);
    }

    /// <summary>
    /// Handles the server reply to the monster arena result; any nResult other than 1 shows an
    /// error dialog and returns before any state changes.
    /// </summary>
    public void OnReceiveMonsterArenaResult(byte[] byteData) {
        SMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO md = new SMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO(byteData);

        int result = md.nResult;

        if (result != 1) {
            ConfirmUI.ShowOnlyConfirm(GHGlobal.ErrorComfirmCB, GetLoc.Get("에러"), string.Format("Error : {0}", result));
            return;
        }

        // For other match types, the confirm button is pointed at the main menu.
        if (GHGlobal.instance.matchPlayerInfo.matchGameType != Server.MatchGameType.MonsterArenaMatch) {
            SceneLoadButton confirmButton = m_MatchResultUI.transform.Find("BtnConfirm").GetComponent<SceneLoadButton>();
            confirmButton.stageKind = StageKind.MenuMain;
        }

        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].MessageClose();

        // Win or loss is judged by whether weekly points rose over the stored value, which is read
        // here before mAPointWeek is overwritten below; equal points count as a loss. For example,
        // stored 120 and reply 135 gives a win.
        bool victoryContinuation = (md.nPointWeek > GHGlobal.instance.userInfo.mAPointWeek);

        // The medal gain also uses the stored value before UserMedalPoint is replaced.
        var nMedalDiff = md.nMedal - GHGlobal.instance.UserMedalPoint;
        var nMedal = md.nMedal;
        var nPoint = md.nPoint;
        var nPointWeek = md.nPointWeek;
        var nGrade = md.nGrade;
        var nPreviousPointWeek = md.nPreviousPointWeek;
        var nPointSuccessive = md.nPointSuccessive;

        // The key ends with today's day of year, for example isBoughtToday45; string.Format has no
        // placeholders here and returns the text unchanged.
        int isBoughtToday = PlayerPrefs.GetInt(string.Format("isBoughtToday" + System.DateTime.Today.DayOfYear), 0);

        if (isBoughtToday == 0) {
            float previousSuccessivePoint = PlayerPrefs.GetFloat(strPlayerPrefsNamePreviousSuccessivePoint, 0);
            float successive = GHGlobal.GetCodeTableReturnFloatValue(strArenaMatching, strSuccessive);

            // A streak that had reached the code table threshold and now reports no successive
            // points opens BMEvent's direct popup. For example, threshold 3, stored 5 and reply 0
            // triggers it.
            if (previousSuccessivePoint >= successive && nPointSuccessive <= 0) {
                BMEvent.instance.isShowDirectPopup = true;
                BMEvent.instance.isWaitDirectPopup = true;
                GHGlobal.instance.StartCoroutine(BMEvent.instance.WaitDirectPopup(BMEvent.GladiatorBMAtendTableID));
            }

            // Saves the new successive points for the comparison on the next result, but only on
            // days the key above reads 0.
            PlayerPrefs.SetFloat(strPlayerPrefsNamePreviousSuccessivePoint, nPointSuccessive);
            PlayerPrefs.Save();
        }

        bool isUpGrade = false;
        // Compared before mAGrade is overwritten, so a promotion can be detected.
        if (GHGlobal.instance.userInfo.mAGrade < nGrade) {
            isUpGrade = true;
        }

        GHGlobal.instance.UserMedalPoint = nMedal;
        GHGlobal.instance.userInfo.mAPoint = nPoint;
        GHGlobal.instance.userInfo.mAGrade = nGrade;
        GHGlobal.instance.userInfo.mAPointWeek = nPointWeek;

        if (GHGlobal.instance.userInfo.mAPointWeek < 0) {
            GHGlobal.instance.userInfo.mAPointWeek = 0;
        }

        // For weekly 150, previous 120 and successive 10, the week diff is 30 and the successive
        // diff is 20; the 20 is added to mAPointWinSum on a win and shown as +20.
        int nSuccessiveDiff = nPointWeek - nPreviousPointWeek - nPointSuccessive;
        int nPointWeekDiff = nPointWeek - nPreviousPointWeek;

        //승패카운트 올림.
        if (victoryContinuation) {
            GHGlobal.instance.userInfo.mAWinCount++;
            GHGlobal.instance.userInfo.mAWinCountSeason++;
            GHGlobal.instance.userInfo.mAPointWinSum += nSuccessiveDiff;
        } else {
            GHGlobal.instance.userInfo.mALostCount++;
            GHGlobal.instance.userInfo.mALoseCountSeason++;
        }

        if (lastMonsterArenaLog != null) {
            lastMonsterArenaLog.nGetPoint = nPointWeekDiff;

            // Inserted at the front only when the battle log list has been loaded; otherwise it is
            // not added.
            if (LeagueMatchRecord.initBattleLogData) {
                LeagueMatchRecord.battleLogListItemDatas.Insert(0, lastMonsterArenaLog);
            }
        }

        getMedal.text = nMedalDiff.ToString();

        if (nSuccessiveDiff > 0) {
            getPoint.text = string.Format("+{0}", nSuccessiveDiff);
        } else {
            getPoint.text = string.Format("{0}", nSuccessiveDiff);
        }

        if (nPointSuccessive > 0) {
            sVGetPoint.text = string.Format("+{0}", nPointSuccessive);
        } else {
            sVGetPoint.text = string.Format("{0}", nPointSuccessive);
        }

        // Clamping happens after nPointWeekDiff was taken, so the previous points shown are the
        // clamped total minus the diff; with 150 and 30 the label reads 120 P.
        if (nPointWeek < 0) {
            nPointWeek = 0;
        }
        previousPoint.text = string.Format("{0} P", nPointWeek - nPointWeekDiff);
        // The n0 format adds group separators with no decimals, so 1500 shows as 1,500 under a
        // culture that uses commas.
        currentPoint.text = string.Format("{0:n0}", nPointWeek);

        m_MatchResultUI.SetActive(true);
        gameObject.GetComponent<Animation>().Play();
        rankValue.text = string.Format("{0} <color=#ffc600>{1}</color> / {2} {3}",
            GHGlobal.instance.userInfo.mAWinCountSeason, GetLoc.Get("승"),
            GHGlobal.instance.userInfo.mALoseCountSeason, GetLoc.Get("패"));

        GHGlobal.instance.userInfo.SetMedalPoint(nMedal);

        string changedGradeTitle = string.Empty;
        if (GlobalData.instance.monsterArenaMap.ContainsKey(GHGlobal.instance.userInfo.mAGrade)) {
            changedGradeTitle = GlobalData.instance.monsterArenaMap[GHGlobal.instance.userInfo.mAGrade].Title;
        }

        string congraturationMessage = string.Format(GetLoc.Get("MatchResultUI_승격완료"), GetLoc.Get(changedGradeTitle));

        // Only a promotion broadcasts a chat announcement; the congratulation text is passed to
        // ReceiveItem with the reward either way, with an empty grade title when the grade has no
        // arena table entry.
        if (isUpGrade) {
            string chatMessageForAnnounce = string.Format(GetLoc.Get("채팅알림_아레나등급상승"), GHGlobal.instance.userInfo.nickName, GetLoc.Get(changedGradeTitle));

            ServerMessage.instance.SendChatMessage(chatMessageForAnnounce, 1);
        }

        GHGlobal.ReceiveItem(congraturationMessage, md.infoReward, null, false, GetLoc.Get("메일함을 확인해 주세요."), new SYSTEMTIME(), GetLoc.Get("_상승"), true);
    }

    /// <summary>
    /// Clears the rank text only after MatchResultOpen has set matchModeManager.
    /// </summary>
    void TutorialMatchResultResultCB(byte[] byteData) {
        if (matchModeManager == null) {
            return;
        }

        rankValue.text = string.Empty;
    }

    void GetFriendShipPointConfirmCB(ConfirmUI.QueryType queryType) {
        SceneLoader.LoadScene(StageKind.MenuMain);
    }

    /// <summary>
    /// Resets state before the main menu loads, so a later MatchResultOpen is not blocked by
    /// isPopup or sendMatchResult.
    /// </summary>
    void MessageClose() {
        if (MatchModeManager.instance != null) {
            MatchModeManager.instance.OpenNCloseEnemyGuardianIcons(false);
        }
        SetFirstInit();
        gameObject.SetActive(false);
        SceneLoader.LoadScene(StageKind.MenuMain);
    }

    void SetFirstInit() {
        if (GHStage.instance != null && GHStage.instance.helperGuardians[0] != null && GHStage.instance.helperGuardians[0].transform.parent != null) {
            GHStage.instance.helperGuardians[0].transform.parent.localPosition = new Vector3(0, 0, 0);
        }

        isPopup = false;

        if (FightTime.instance != null) {
            FightTime.instance.SetFirstInit();
        }

        sendMatchResult = false;

        // rankValue is null until SettingPrefabs has run, so the labels are cleared only once the
        // panel has been opened.
        if (rankValue != null) {
            rankValue.text = string.Empty;
            getPoint.text = string.Empty;
            sVGetPoint.text = string.Empty;
            previousPoint.text = string.Empty;
            currentPoint.text = string.Empty;
        }
    }

    /// <summary>
    /// Starts another monster arena match using stamina when any is left, clearing
    /// useCrystalEnterArena; otherwise it asks the player through InsufficientStamina.
    /// </summary>
    void MessageMatchAgain() {
        if (GHGlobal.instance.userInfo.MAStaminaCount > 0) {
            MatchModeManager.useCrystalEnterArena = false;
          
            if (MatchModeManager.instance != null) {
                MatchModeManager.instance.OpenNCloseEnemyGuardianIcons(false);
            }
            SetFirstInit();
            gameObject.SetActive(false);
            ServerMessage.instance.FindNextMatchPlayer(false, Server.MatchGameType.MonsterArenaMatch, Protocol.CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER, OnFindMatchPlayer, false);
        } else {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(InsufficientStamina,
                GetLoc.Get("대전가능횟수부족"),
                GetLoc.Get("대전가능크리스탈"));
        }
    }

    /// <summary>
    /// Only a Yes answer acts. With crystals left, it enters using crystals through the same
    /// reset-and-search steps as MessageMatchAgain; otherwise it shows the crystal shortage dialog.
    /// </summary>
    void InsufficientStamina(ConfirmUI.QueryType query) {
        switch (query) {
            case ConfirmUI.QueryType.Yes:
                if (GHGlobal.instance.UserCrystal > 0) {
                    MatchModeManager.useCrystalEnterArena = true;
                  
                    if (MatchModeManager.instance != null) {
                        MatchModeManager.instance.OpenNCloseEnemyGuardianIcons(false);
                    }
                    SetFirstInit();
                    gameObject.SetActive(false);
                    ServerMessage.instance.FindNextMatchPlayer(false, Server.MatchGameType.MonsterArenaMatch, Protocol.CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER, OnFindMatchPlayer, false);
                } else {
                    ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(CashBuyWindow.InsufficientCrystalkFn,
                        GetLoc.Get("크리스탈 부족"),
                        GetLoc.Get("크리스탈부족안내"),
                        Modalable.ModalType.Modeless,
                        GetLoc.Get("확인"),
                        GetLoc.Get("취소")
                    );
                }
                break;
        }
    }

    /// <summary>
    /// Reply to the next-opponent search: removes the pending trigger for this command, then loads
    /// the found player for a monster arena match.
    /// </summary>
    public static void OnFindMatchPlayer(byte[] receiveByte) {
        SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER md = new SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER(receiveByte);

        ServerMessage.instance.RemoveTriggerMessage(md.cmdCommand);
        GHGlobal.instance.LoadDCMatchPlayer(md.matchUserInfo, Server.MatchGameType.MonsterArenaMatch);
    }
}
