/*
 * Holds miscellaneous helpers of the game's global singleton: icon and texture loading,
 * control-mode switching, match and guardian setup before scene loads, text wrapping, bad-word and
 * nickname checks, friend-use tracking, confirm-dialog queueing, and the app-quit and
 * local-data-reset path. Most static helpers forward to `instance`, so they need the singleton to
 * exist; several of them return silently when it is null. Long-running work runs as coroutines on
 * this object, which wait frame by frame for other UI or bundles to become ready. The quit path
 * goes from `ApplicationQuit` to a coroutine that waits for the confirm popup to be free and can
 * wipe local data. It then shows the message, whose callback ends in `DoCloseApp` and
 * `Application.Quit`.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System;
using UnityEngine;

using Server;
using Client;
using System.Security.Cryptography;


public partial class GHGlobal : MonoBehaviour
{
    private IEnumerator CaptureGuardianCo()
    {
        // Forces the guardian detail panel active and initialised before selecting a guardian,
        // then waits one frame so the selection is drawn before the screenshot named "<id>.jpg" is
        // requested.
        TG.SetForceActiveTrue(GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>.instance.transform);
        GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>.instance.Init();
        int guardianID = 800115;
        yield return instance.StartCoroutine(GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>.instance.SelectGuardianIcon(guardianID));
        yield return null;
        Application.CaptureScreenshot(string.Format("{0}.jpg", guardianID));
        // The screenshot is written at the end of the frame, so one more frame passes before the
        // panel's resources are cleared and it is hidden.
        yield return null;
        GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>.instance.ResourcesClear();
        GHSingleton<NewGuardianBookDetailInfo, NewGuardianBookDetailInfoAttribute>.instance.gameObject.SetActive(false);
    }

    // Delayed Load Icon
    private IEnumerator LoadIcon(DelayedLoadTexture delayedLoadTexture)
    {
        // Waits until the icon's bundle is ready, then one more frame, before reading the icon
        // into the stored texture.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(delayedLoadTexture.iconName));
        yield return null;
        delayedLoadTexture.uITexture.mainTexture = TG.GetIcon(delayedLoadTexture.iconName);
    }

    public static void LoadIcon(UITexture uITexture, string iconName, Shader shader = null)
    {
        // Runs on the singleton so the load survives even when the caller's object is not a
        // MonoBehaviour or is later disabled.
        instance.StartCoroutine(instance.LoadIconCo(uITexture, iconName, shader));
    }

    public IEnumerator LoadIconCo(UITexture uITexture, string iconName, Shader shader)
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(iconName));
        // The UITexture may be destroyed while the bundle loads; Unity's overloaded null check
        // catches that and the icon is dropped.
        if (uITexture == null)
        {
            yield break;
        }
        uITexture.mainTexture = TG.GetIcon(iconName);
        // The shader is optional; when null, the texture keeps its current shader.
        if (shader != null)
        {
            uITexture.shader = shader;
        }
    }

    public void SetControllerMode(ControllModeType mode)
    {
        controllMode=mode;
    }

    public ControllModeType ControllerMode
    {
        get
        {
            return controllMode;
        }

        set
        {
            // Switching to the virtual pad re-enables the parent object of every registered screen
            // pad and turns off nav-agent updates for the selected player; other modes only store
            // the value.
            if (value == ControllModeType.vPad)
            {
                // Iterates a snapshot of the pad dictionary, so pads added or removed while
                // parents are activated do not affect this pass.
                List<GHScreenPad> screenPadList = new List<GHScreenPad>(GHScreenPad.screenPads.Values.Count);
                foreach (GHScreenPad screenPad in GHScreenPad.screenPads.Values)
                {
                    screenPadList.Add(screenPad);
                }
                for (int i = 0; i < screenPadList.Count; i++)
                {
                    GHScreenPad screenPad = screenPadList[i];
                    screenPad.transform.parent.gameObject.SetActive(true);
                }
                if (Player.SelectPlayer)
                {
                    Player.SelectPlayer.NavAgentUpdate(false);
                }
            }

            // Both backing fields are written, so `controllerMode` and the field read by the
            // getter stay equal after a set through this property.
            controllerMode = value;
            controllMode = value;
        }
    }

    internal void SetMaintainRatio(bool state)
    {
        maintainRatio = state;
    }

    public void ToggleEffect()
    {
        // The new flag is applied to the dust emitter of every player in `Player.AllPlayers`.
        visiblEffect = !visiblEffect;
        foreach (Player player in Player.AllPlayers)
        {
            player.playerAttackBase.dust.enableEmission = visiblEffect;
        }
    }

    public void ToggleVisibleDebugInfo()
    {
        visibleDebugInfo = !visibleDebugInfo;
        VisibleDebugInfo(visibleDebugInfo);
    }

    private void VisibleDebugInfo(bool visible)
    {

    }

    public void LoadEnchantStoneShop()
    {
        StartCoroutine(LoadEnchantStoneShopCo());
    }

    private IEnumerator LoadEnchantStoneShopCo()
    {
        // The item category and item id are set first, then the lucky-box menu is opened, so the
        // shop lists the chosen item.
        SelectItemTypeLobbyUI.CurSelectItemType = SEL_ITEM_TYPE.CONVENIENCE;
        GHSingleton<ShopUI, ShopUIAttribute>.instance.SetSelectItem(500005);
        MenuBtnUI.SetButton(MenuMainCastle.UIType.LuckyBox, true);
        // `SelectSpecialItem` is only valid once the shop has finished listing its items, so this
        // polls every frame until then.
        while (!GHSingleton<ShopUI, ShopUIAttribute>.instance.endShopItemListing)
        {
            yield return null;
        }
        GHSingleton<ShopUI, ShopUIAttribute>.instance.SelectSpecialItem();
    }

    static public void LoadNextScene(string loadStageName)
    {
    }

    public bool CheckVersion
    {
        get { return checkVersion; }
        set { checkVersion = value; }
    }

    static public void ResultQueryMoveMaintainance(ConfirmUI.QueryType queryType)
    {
        // Only Yes asks the server for the maintenance URL, passing `OpenMaintainanceURL` as the
        // reply handler; No closes with no action.
        switch (queryType)
        {
            case ConfirmUI.QueryType.Yes:
                ServerMessage.instance.RequestMaintainanceURL(Definition.Protocol.CGNETMESSAGE_RESULT_MAINTAINANCE_URL, OpenMaintainanceURL);
                break;
            case ConfirmUI.QueryType.No:
                break;
        }
    }

    static public void OpenMaintainanceURL(byte[] receiveByte)
    {
        // Parses the server reply bytes, then returns early unless the game is on the main menu,
        // so the web view never opens mid-stage.
        Server.MsgStruct.SMESSAGE_RESULT_MAINTAINANCE_URL msgResultBanUser = new Server.MsgStruct.SMESSAGE_RESULT_MAINTAINANCE_URL(receiveByte);
        //! 메인화면에 있을때만 open 합니다.
        if (StagePropertie.GameMode != GHGlobal.GameMode.Menu) { return; }

        if (ShowDebugLog)
        {
            Debug.Log("Maintainance webview On! URL: " + msgResultBanUser.appMaintainanceURL);
        }
        OpenWebView(webViewUrl: msgResultBanUser.appMaintainanceURL, titleText: GetLoc.Get("점검_타이틀"));
    }

    static public void OpenWebView(string webViewUrl, string titleText)
    {
        // Builds a web-view UI URI carrying the title and page address as parameters and hands it
        // to the launcher.
        HSPUiUri hspWebviewUiUri = HSPUgalleLix.GetUiUri("webview");
        hspWebviewUiUri.SetParameter("_title", titleText);
        hspWebviewUiUri.SetParameter("weburl", webViewUrl);

        HSPUiLauncher.GetInstance().Launch(hspWebviewUiUri);
    }

    static public void InitNullItem(ClassAttribute classAttribute, ITEM_TYPE itemType)
    {
        // Adds a null entry only for a missing slot; an existing equipped item is left untouched.
        if (!classAttribute.equipItemMap.ContainsKey(itemType))
        {
            classAttribute.equipItemMap[itemType] = null;
        }
    }

    internal void LoadDCMatchPlayer(MATCH_USER_INFO matchPlayerInfo, MatchGameType matchGameType)
    {
        // 튜토리얼인 경우
        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 21000)
        {
            // On the tutorial step shown, the server data and game type are ignored. A fixed
            // practice opponent with three guardians and zero points is built instead.
            this.matchPlayerInfo = new MatchPlayerInfo();
            this.matchPlayerInfo.matchGuardianInfos.Add(new MatchGuardianInfo(800001, 0, 1, 1, 0, 0));
            this.matchPlayerInfo.matchGuardianInfos.Add(new MatchGuardianInfo(800004, 0, 1, 1, 0, 1));
            this.matchPlayerInfo.matchGuardianInfos.Add(new MatchGuardianInfo(800006, 0, 1, 1, 0, 2));

            MatchUserInfo matchUserInfo = new MatchUserInfo();
            matchUserInfo.nickName = GetLoc.Get("연습상대");
            matchUserInfo.point = 0;
            matchUserInfo.userUID = 0;
            matchUserInfo.point = 0;

            this.matchPlayerInfo.matchUserInfo = matchUserInfo;
        }
        else
        {
            // Otherwise the server match info is copied into a new `MatchPlayerInfo` and tagged
            // with the requested game type; either branch then loads the defence field scene.
            this.matchPlayerInfo = new MatchPlayerInfo(matchPlayerInfo);
            this.matchPlayerInfo.matchGameType = matchGameType;
        }

        SceneLoader.LoadScene(StageKind.DefenceField);
    }

    internal void LoadDCCrusaderPlayer()
    {
        // Reuses the match info already stored and only changes its game type, so
        // `matchPlayerInfo` must be set before this is called.
        matchPlayerInfo.matchGameType = MatchGameType.Crusader;

        SceneLoader.LoadScene(StageKind.Crusader);
    }
    internal void LoadDCGuildWarPlayer()
    {
        // Like the crusader loader, this needs a stored `matchPlayerInfo` and only retags it
        // before loading the guild-war scene.
        matchPlayerInfo.matchGameType = MatchGameType.GuildWar;

        SceneLoader.LoadScene(StageKind.GuildWar);
    }

    static internal void Release(UITexture texture)
    {
        // Destroys the material instance and clears the main texture before detaching, so the
        // texture no longer references the destroyed material.
        if (texture == null) { return; }

        if (texture.material != null)
        {
            Destroy(texture.material);
        }
        if (texture.mMat != null)
        {
            texture.mainTexture = null;
        }
        texture.material = null;
    }

    // 특정 개체를 서서히 움직이게 해주는 함수...
    public void MoveObject(Transform moveObjectTr, Vector3 toPosition, float moveTime, bool destroyNavAgent)
    {
        // Moves an object toward a point over `moveTime` seconds, snapped to the nav mesh each
        // frame, optionally removing its NavMeshAgent at the end.
        StartCoroutine(MoveObjectCo(moveObjectTr, toPosition, moveTime, destroyNavAgent));
    }

    private IEnumerator MoveObjectCo(Transform moveObjectTr, Vector3 toPosition, float moveTime, bool destroyNavAgent)
    {
        float startTime = Time.time;
        float endMotionTime = startTime + moveTime;
        Vector3 startPosition = moveObjectTr.position;
        NavMeshAgent navMeshAgent = moveObjectTr.GetComponentInChildren<NavMeshAgent>();
        // The child NavMeshAgent is enabled because its Raycast is used below to project each step
        // onto the nav mesh.
        navMeshAgent.enabled = true;
        while (endMotionTime > Time.time)
        {
            float remainTime = Time.time - startTime;
            // The factor runs from 1 down to 0. With moveTime 2 and elapsed 0.5, it is (2-0.5)/2 =
            // 0.75, giving 25% of the way from start to target.
            moveObjectTr.position = Vector3.Lerp(toPosition, startPosition, (moveTime - remainTime) / moveTime);
            NavMeshHit navMeshHit;
            navMeshAgent.Raycast(moveObjectTr.position, out navMeshHit);
            // The position is replaced by the nav-mesh hit point, so the object stays on walkable
            // ground.
            moveObjectTr.position = navMeshHit.position;
            yield return null;
            // The target can be destroyed between frames; the loop stops early in that case.
            if (moveObjectTr == null)
            {
                yield break;
            }
        }
        if (moveObjectTr == null)
        {
            yield break;
        }
        // The agent is destroyed only when requested and only if it still exists after the move.
        if (navMeshAgent)
        {
            if (destroyNavAgent)
            {
                Destroy(navMeshAgent);
            }
        }
    }

    static public string LoadIconBgByGrade(int grade)
    {
        // Grades 2 to 5 map to rarity frames; any other grade, including 0, 1 or 6, gets the plain
        // inventory box.
        switch (grade)
        {
            case 2:
                return "Icon_BlankRare";
            case 3:
                return "Icon_BlankEpic";
            case 4:
                return "Icon_BlankUniq";
            case 5:
                return "Icon_BlankLegend";
            default:
                return "InventoryBoxA";
        }
    }

    public string NewLineByTextLength(string text, int maximumText)
    {
        // Existing newlines become spaces, so the only breaks in the result are the ones inserted
        // here.
        text = text.Replace("\n", " ");
        if (text.Length > maximumText)
        {
            // Looks at the character just past the limit: if it is one of these punctuation marks,
            // it stays on the current line instead of starting the next one.
            string deletedText = text.Substring(maximumText, 1);
            if (deletedText == "."
                || deletedText == ","
                || deletedText == "。"
                || deletedText == "、"
                || deletedText == "」"
                )
            {
                // Example with "ab.cd" and limit 2: index 2 is '.', giving "ab." + "\r\n" + the
                // result for "cd" with limit 3, which is "cd".
                string firstLine = text.Substring(0, maximumText + 1);
                return firstLine + "\r\n" + NewLineByTextLength(text.Substring(maximumText + 1, text.Length - maximumText - 1).TrimStart(), maximumText + 1);
            }
            else
            {
                // Example with "abcdefgh" and limit 3: this gives "abc\r\n" + the result for
                // "defgh", ending as "abc\r\ndef\r\ngh"; TrimStart drops leading spaces on each
                // new line.
                string firstLine = text.Substring(0, maximumText);
                return firstLine + "\r\n" + NewLineByTextLength(text.Substring(maximumText, text.Length - maximumText).TrimStart(), maximumText);
            }
        }
        else
        {
            return text;
        }
    }

    internal void SetAttackerGuardian(long attackerGuardianUID1, long attackerGuardianUID2)
    {
        userInfo.attackGuardianUID = attackerGuardianUID1;
        userInfo.subAttackGuardianUID = attackerGuardianUID2;
    }

    internal void SetDefenderGuardian(long guardianUID, MyGuardianList.ListType listType)
    {
        // Each list type maps to one slot index, and at most one guardian per slot is kept in the
        // match map.
        GuardianInfo guardianInfo = guardianInfoMap.GetByUID(guardianUID);
        int index = (int)listType;

        long removeUID = 0;
        foreach (KeyValuePair<long, MyMatchGuardianInfo> kvp in userInfo.myMatchGuardianInfoMap)
        {
            if (kvp.Value.index == index)
            {
                removeUID = kvp.Key;
                break;
            }
        }
        // Drops the guardian currently holding this slot. If none was found, `removeUID` stays 0,
        // which only removes an entry keyed 0.
        userInfo.myMatchGuardianInfoMap.Remove(removeUID);
        // The new guardian takes the slot under its own UID; if it was already in another slot,
        // that entry is overwritten with this index.
        userInfo.myMatchGuardianInfoMap[guardianUID] = new MyMatchGuardianInfo(guardianInfo.guardianID, guardianUID, index);
    }

    internal void SetMyCrusaderGuardian(List<CRUSADE_GUARDIAN> _guardianInfo)
    {
        //( 미리 정렬 되어서 왔지만...index 를 올려줌 )
        userInfo.myMatchGuardianInfoMap.Clear();

        // Slot indices follow list order, 0, 1, 2 and so on; a repeated eid overwrites the earlier
        // entry with the later index.
        for (int i = 0; i < _guardianInfo.Count; i++)
        {
            userInfo.myMatchGuardianInfoMap[_guardianInfo[i].eid] = new MyMatchGuardianInfo(_guardianInfo[i].cid, _guardianInfo[i].eid, i);
        }
    }

    static public void UIScaleTween(GameObject go)
    {
        // 스테이지가 셋팅 된 다음에 발생 되도록... TG와 동일한 코드 하지만 중복되서는 안되는 함수가 존재..!!.
        if (StagePropertie.instance == null) { return; }
        // Runs only after the stage has started, so UI built during stage setup does not animate.
        if (!StagePropertie.instance.StageStart) { return; }

        // Shrinks the object to 90% and tweens it back to full size over half a second.
        go.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        iTween.ScaleTo(go, new Vector3(1f, 1f, 1f), 0.5f, true);
    }

    // 최초 한번만 (인벤처리가 완료된 다음에만!)
    internal static void SetAddTutorialProgressStep(AddTutorialType state)
    {
        // Stores the step as an int under the tutorial key in PlayerPrefs, overwriting any earlier
        // value.
        PlayerPrefs.SetInt(TutorialProcess.GetTutorialKey(), (int)state);
    }

    static public RaidGuardianInfo RaidGuardian
    {
        get
        {
            // Created lazily on first read. At that moment, any deck entry whose eid is not in the
            // owned-guardian map is reset to 0.
            if (raidGuardian == null)
            {
                raidGuardian = new RaidGuardianInfo();

                // 셋팅 된 후 소유하고 있는 eid를 체크해서 소유를 하고 있지 않은 경우
                // eid를 0으로 만들어서 서버에 보내지 않도록 조취
                // 이 문제는 온보딩( 지난 부분 다시 체크하게 세팅 ) 하였을 경우
                // 다시 체크하기 때문
                GuardianInfoMap guardianInfoMap = GHGlobal.instance.guardianInfoMap;
                foreach (RadeGuardianDeck guardianDeck in raidGuardian.deck)
                {
                    foreach (RadeGuardianInfo guardianInfo in guardianDeck.guardians)
                    {
                        // The ownership check runs only when the object is first created; a value
                        // given through the setter is not checked.
                        if (!guardianInfoMap.ContainsUID(guardianInfo.eid))
                        {
                            guardianInfo.eid = 0;
                        }
                    }
                }


            }
            return raidGuardian;
        }
        set
        {
            raidGuardian = value;
        }
    }

    // Use Friend ( 현재 공지사항에 이벤트 진행 때문에 만듬 )
    static internal void AddLogFriendUseTime(long toFriendUserUID)
    {
        // Records a use of the given friend in the tracked list that `UsedHour` reads.
        instance.useFriendList.AddUID(toFriendUserUID);
    }

    // If already used less 24 hour, used hour.
    // maximum 24 *24
    static public DateTime UsedHour(long userUID)
    {
        // Unknown users get `DateTime.MinValue`.
        DateTime none = DateTime.MinValue;
        if (!instance.useFriendList.items.ContainsKey(userUID))
        {
            return none;
        }

        List<DateTime> useTimeList = instance.useFriendList.items[userUID];

        int usedCount = 0;
        for (int i = 0; i < useTimeList.Count; i++)
        {
            DateTime useTime = useTimeList[i];
            // Counts only the uses of this friend within the last 24 hours.
            if ((DateTime.Now - useTime).TotalHours <= 24)
            {
                ++usedCount;
            }
        }

        // The product is capped at 24. One or more recent uses give 24, which becomes day 1 and
        // hour 0, returned as 2 January of year 1. No recent use gives 0, which matches
        // `DateTime.MinValue`.
        int usedHour = Math.Min(24, usedCount * 24);

        int day = usedHour / 24;
        int hour = usedHour % 24;

        return new DateTime(1, 1, 1 + day, hour, 0, 0, 0);
    }

    internal void WaitConfirmUI(ConfirmUI.ConfirmTypes confirmTypes, ConfirmUI.ExcuteFn excuteFn, string title, string description, Modalable.ModalType modalType, string confirmButtonTitle, string cancelButtonTitle)
    {
        // The field is replaced on every call, but each coroutine receives its own request as an
        // argument, so earlier queued requests are kept.
        queueConfirm = new QueueConfirmType(confirmTypes, excuteFn, title, description, modalType, confirmButtonTitle, cancelButtonTitle);
        // Started by name, so it can also be stopped by name through `StopCoroutine`.
        instance.StartCoroutine("QueueConfirmCo", queueConfirm);
    }

    private IEnumerator QueueConfirmCo(QueueConfirmType queueConfirm)
    {
        // First waits until a confirm window of this type is registered, then until it is no
        // longer showing, so this request never replaces one on screen.
        while (!ConfirmUI.confirmUIMap.ContainsKey(queueConfirm.confirmTypes))
        {
            yield return null;
        }
        while (ConfirmUI.confirmUIMap[queueConfirm.confirmTypes].gameObject.activeInHierarchy)
        {
            yield return null;
        }

        ConfirmUI.confirmUIMap[queueConfirm.confirmTypes].ShowConfirmUI(queueConfirm.excuteFn, queueConfirm.title, queueConfirm.description, queueConfirm.modalType, queueConfirm.confirmButtonTitle, queueConfirm.cancleButtonTitle, true);
    }

    static public void NewSkillCheck(Server.ClassType classType, int currentLevel)
    {
        // Walks every skill group of the class and flags a group when one of its entries unlocks
        // exactly at this level with a non-zero step. One group can be passed to `AddID` more than
        // once.
        foreach (KeyValuePair<int, GlobalData.PlayerSkillAttribute[]> studyData in GlobalData.instance.playerDataMap[classType].playerSkillAttributeMap)
        {
            for (int i = 0; i < studyData.Value.Length; i++)
            {
                if (studyData.Value[i].StudyLv == currentLevel && studyData.Value[i].StudyStep != 0)
                {
                    instance.newSkillAlarm.AddID(studyData.Key);
                }
            }
        }
    }

    internal void LoadLeagueInfo()
    {
        // Unity's overloaded comparison makes this true for a destroyed singleton, so no coroutine
        // is started on it.
        if (this == null) { return; }
        StartCoroutine(LoadLeagueMonsterChangeCo());
    }

    private IEnumerator LoadLeagueMonsterChangeCo()
    {
        // Waits in turn for the stage to start, the top menu to exist and the menu scene to be
        // ready, since the branches below use those UIs.
        while (!StagePropertie.IsStageStart)
        {
            yield return null;
        }
        while (MenuBtnTopUI.instance == null)
        {
            yield return null;
        }
        while (!MenuContentsUI.IsReadyMenuScene())
        {
            yield return null;
        }
        // A challenge from a friend's home returns there; one from the friend list reopens that
        // list. Otherwise the arena result opens league info, crusader and guild-war results do
        // nothing, and any other result opens the monster change panel.
        switch (FriendListItemBox.lastMatchMode)
        {
            case FriendListItemBox.MatchMode.ChallengeMatchFromFriendHome:
                MenuBtnTopUI.instance.MoveFriendHome(FriendListItemBox.lastMatchUserInfo);
                break;
            case FriendListItemBox.MatchMode.ChallengeMatchFromFriendList:
                MenuBtnUI.SetButton(MenuMainCastle.UIType.FriendList, false);
                break;
            default:
                if (isArenaMatchClear)
                {
                    GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.Init();
                }
                else if (isCrusaderMatchClear)
                {

                }
                else if (isGuildWarMatchClear)
                {

                }
                else
                {
                    GHSingleton<LeagueMonsterChange, LeagueMonsterChangeAttribute>.instance.Init();
                }
                break;
        }
    }

    static public Regex BadWord_Regex
    {
        get
        {
            // Built once from the global bad-word list and cached; setting the property to null
            // forces a rebuild on the next read.
            if (_BadWord_Regex == null)
            {
                //정규화를 설정합니다. 대소문자 구분없이 검색
                _BadWord_Regex = CreateRegex(GlobalData.instance.badWords, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            }
            return _BadWord_Regex;
        }

        set { _BadWord_Regex = value; }
    }

    static Regex CreateRegex(string[] filters, RegexOptions options)
    {
        StringBuilder pattern = new StringBuilder();
        for (int i = 0; i < filters.Length; ++i)
        {
            // Joins the words as "a | b | c". The spaces around the bar are ignored under
            // IgnorePatternWhitespace, and each word is inserted as regex syntax without escaping.
            // An empty array gives an empty pattern, which matches any input.
            if (i >= filters.Length - 1)
            {
                pattern.AppendFormat("{0}", filters[i]);
            }
            else
            {
                pattern.AppendFormat("{0} | ", filters[i]);
            }
        }
        return new Regex(pattern.ToString(), options);
    }
    static public bool IsIncludeBadWord(string input)
    {
        return BadWord_Regex.IsMatch(input);
    }
    static public string GetCleanString(string input)
    {
        // Each whole match becomes one "*", so a four-letter word shrinks to a single character.
        return BadWord_Regex.Replace(input, "*");
    }

    /// <summary>
    /// Fails on the first character outside the accepted sets. Otherwise it returns the total size,
    /// for example "ab가" gives 1+1+2 = 4, or 3 when `useDifferentSize` is false. An empty name is
    /// valid with size 0.
    /// </summary>
    static public bool IsValidNickNameUniCode(string nickName, out int nickNameSize, bool useDifferentSize = true)
    {
        nickNameSize = 0;
        int cSize = 0;
        for (int i = 0; i < nickName.Length; i++)
        {
            if (!IsValidCharacter(nickName[i], out cSize))
            {
                return false;
            }
            if (!useDifferentSize)
            {
                cSize = 1;
            }

            nickNameSize += cSize;
        }
        return true;
    }

    static private bool IsValidCharacter(char c, out int cSize)
    {
	    // ASCII digits, upper-case letters and lower-case letters count as size 1.
	    if ( 0x0030 <= c && c <= 0x0039 )
	    {
		    cSize = 1;
		    return true;
	    }
	    if ( 0x0041 <= c && c <= 0x005A )
	    {
		    cSize = 1;
		    return true;
	    }
	    if ( 0x0061 <= c && c <= 0x007A )
	    {
		    cSize = 1;
		    return true;
	    }
	    // Hangul syllables, CJK ideographs, hiragana, katakana and the katakana long-vowel mark
	    // count as size 2.
	    if( 0xAC00 <= c && c <= 0xD7A2 )
        {
		    cSize = 2;
		    return true;
	    }
	    if ( 0x3400 <= c && c <= 0x9FBB )
	    {
		    cSize = 2;
		    return true;
	    }
	    if ( 0x3041 <= c && c <= 0x3096 )
	    {
		    cSize = 2;
		    return true;
	    }
	    if ( 0x309D <= c && c <= 0x30F6 )
	    {
		    cSize = 2;
		    return true;
	    }
	    if ( 0x30FC == c )
	    {
		    cSize = 2;
		    return true;
	    }

	    // Any other character, including spaces and symbols, is rejected with size 0.
	    cSize = 0;
	    return false;
    }

    static public bool IsValidCoupon(string nickName)
    {
        // The class negates letters, digits and the comma written between ranges, so commas also
        // pass. An empty string has no match and returns true.
        string pattern = @"[^A-Z,a-z,0-9]";
        Regex regexPattern = new Regex(pattern);
        Match m = regexPattern.Match(nickName);
        return !m.Success;
    }

    //! 앱 종료
    private void MessageConfirmQuit()
    {
        if (ShowDebugLog)
        {
            Debug.Log("MessageConfirmQuit");
        }
        // Sets the restart flag and hides the end-game window before the shared shutdown.
        restartGame = true;
        ServerMessage.HideEndGameWindow();
        DoCloseApp();
    }

    static public void ApplicationQuit(string closeMessage, ConfirmUI.ExcuteFn closeCallBackFn = null, bool deleteData = false)
    {
        instance.m_ApplicationQuit(closeMessage, closeCallBackFn, deleteData);
    }

    private void m_ApplicationQuit(string closeMessage, ConfirmUI.ExcuteFn closeCallBackFn, bool deleteData)
    {
        // Without a caller callback, confirming the message runs `CloseApp`, which ends in
        // `DoCloseApp`.
        ConfirmUI.ExcuteFn appCloseCallFn = closeCallBackFn?? CloseApp;
        StartCoroutine(ApplicationQuitDelayedMessage(closeMessage, appCloseCallFn, deleteData));
    }


    private void CloseApp(ConfirmUI.QueryType queryType)
    {
        if (ShowDebugLog)
        {
            Debug.Log("CloseApp");
        }
        DoCloseApp();
    }


    static public void DoCloseApp()
    {
        if (ShowDebugLog)
        {
            Debug.Log("DoCloseApp");
        }

        // Before quitting, this destroys the cash purchase window and clears the wait UI and
        // socket-ready state. It also marks the connection Ready and schedules the stamina local
        // notification.
        if (CashBuyWindow.instance)
        {
            Destroy(CashBuyWindow.instance.gameObject);
        }

        if (ServerMessage.instance)
        {
            ServerMessage.instance.SetWaitUI(false);
            ServerMessage.instance.isGameServerSocketReady = false;

            ServerMessage.instance.connectedState = ServerMessage.ConnectedState.Ready;
        }

        instance.SetLocalNotiStageStamina();

        Application.Quit();
    }

    //! 화면 터치하면 종료.
    private IEnumerator ApplicationQuitDelayedMessage(string message, ConfirmUI.ExcuteFn closeCallBackFn, bool deleteData)
    {
        // Waits until the confirm-only window is free, so the quit message does not replace a
        // popup already on screen.
        while (ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.onlyConfirm].gameObject.activeInHierarchy)
        {
            yield return null;
        }

        if ( deleteData )
        {
            // Clears local data and destroys this object. Destroy takes effect after the frame, so
            // the message below is still shown in this same step.
            DeleteLocalObject();
        }

        ConfirmUI.ShowOnlyConfirm(closeCallBackFn, GetLoc.Get("안내"), message, Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    public void DeleteLocalObject()
    {
        // Always clears as a user deletion, which also resets the terms-agreement flag.
        DeleteLocalData(true);
        Destroy(this.gameObject);
    }

    static public void DeleteLocalData(bool isDeleteUser)
    {
        // Without the singleton there is nothing to clear, and none of the PlayerPrefs resets
        // below run.
        if (GHGlobal.instance == null) { return; }

        GHGlobal instance = GHGlobal.instance;

        instance.newSkillAlarm.Clear();
        instance.newSkillAlarm.Save();

        // Clears and saves the stage alarms for every class value from PC_Warrior up to, but not
        // including, integer 3, skipping classes without an entry.
        for (ClassType classType = ClassType.PC_Warrior; (int)classType < 3; ++classType)
        {
            if (instance.newStageAlarm.ContainsKey(classType))
            {
                instance.newStageAlarm[classType].Clear();
                instance.newStageAlarm[classType].Save();
            }
        }

        instance.newItemAlarm.Clear();
        instance.newItemAlarm.Save();
        instance.newGuardianAlarm.Clear();
        instance.newGuardianAlarm.Save();
        instance.newMonsterAlarm.Clear();
        instance.newMonsterAlarm.Save();
        instance.newFriendAlarm.Clear();
        instance.newFriendAlarm.Save();
        instance.newRuneAlarm.Clear();
        instance.newRuneAlarm.Save();
        instance.newGemAlarm.Clear();
        instance.newGemAlarm.Save();
        instance.optionData.Clear();
        instance.optionData.Save();
        // Each alarm and option store is cleared and then saved, so the empty state persists
        // across restarts.
        instance.keepDifficultLevelWarrior.Clear();
        instance.keepDifficultLevelWarrior.Save();
        instance.keepDifficultLevelArcher.Clear();
        instance.keepDifficultLevelArcher.Save();
        instance.keepDifficultLevelWizard.Clear();
        instance.keepDifficultLevelWizard.Save();

        instance.useFriendList.Clear();

        instance.likeGuardianList.Clear();
        instance.likeItemList.Clear();

        MailManager.instance.ClearCachedMail();

        ServerMessage.ResetNotifications();
        if (isDeleteUser)
        {
            PlayerPrefs.SetInt("HspAgreeTerms", 0);
        }
        // Resets the per-class camera keys, list sort orders and friend lists to their starting
        // values, then flushes PlayerPrefs to disk.
        PlayerPrefs.SetInt("LatestWarriorStage_Camera", 1);
        PlayerPrefs.SetInt("LatestArcherStage_Camera", 1);
        PlayerPrefs.SetInt("LatestMagicianStage_Camera", 1);

        PlayerPrefs.SetInt("currentSortTypeGuardianList", (int)MyGuardianList.SortType.Combat);
        PlayerPrefs.SetInt("currentSortTypeSellGuardianList", (int)BoxAndSellSelector.SortType.Skill);

        PlayerPrefs.SetString("RequestFriendList", string.Empty);
        PlayerPrefs.SetString("UseFriendList", string.Empty);

        PlayerPrefs.SetInt(Keys.DisableReviewAnswer, TG.BoolToInt(false));

        PlayerPrefs.Save();
    }

    public static float TimeScale
    {
        get { return Time.timeScale; }
        set
        {
            // Changes the global Unity time scale and logs it only when the matching dev option is
            // on.
            Time.timeScale = value;
            if ( DevOption[DevOptionType.TimeScaleShow] )
            {
                Debug.Log("TimeScale = " + value);
            }
        }
    }

    static internal bool IsFriend(long userUID)
    {
        // Linear search of the friend list by UID.
        return (instance.friendInfos.Find(x => x.friendUID == userUID) != null);
    }

    static public void LoadBigTexture( SkinnedMeshRenderer skinnedMeshRenderer )
    {
        // Returns without starting the coroutine when the singleton, renderer, material or main
        // texture is missing.
        if ( instance == null ||  skinnedMeshRenderer == null || skinnedMeshRenderer.material == null || skinnedMeshRenderer.material.mainTexture == null ) { return; }
        instance.StartCoroutine(LoadBigTextureCo(skinnedMeshRenderer));
    }

    static private IEnumerator LoadBigTextureCo(SkinnedMeshRenderer skinnedMeshRenderer)
    {
        if (skinnedMeshRenderer == null ||  skinnedMeshRenderer.material == null || skinnedMeshRenderer.material.mainTexture == null )
        {
            yield break;
        }
        // The large version lives in a bundle named after the texture plus "B", lower-cased; for
        // example "Hero_D" becomes "hero_db".
        string checkBundleName = string.Format("{0}B", skinnedMeshRenderer.material.mainTexture.name).ToLower();
        if (BundleManager.instance.IsAssetBundle(checkBundleName))
        {
            // The bundle is prepared only if it is registered as one; the load below is attempted
            // either way.
            yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(checkBundleName));
        }
        Texture bigTexture = (Texture)BundleManager.Load(checkBundleName, typeof(Texture), true);
        if (bigTexture != null)
        {
            // The renderer may be destroyed during the load, so it is checked again before the
            // texture is swapped.
            if (skinnedMeshRenderer == null || skinnedMeshRenderer.material == null)
            {
                yield break;
            }
            skinnedMeshRenderer.material.mainTexture = bigTexture;
        }
    }

    static internal void PushUiCloserStack(UICloser uICloser)
    {
        // Without the singleton, closers are neither tracked nor removed.
        if (instance)
        {
            instance.uICloserStack.Push(uICloser);
        }
    }

    static internal void RemoveUiCloseStack(int instanceID)
    {
        if (instance)
        {
            // Removes a closer by its instance ID rather than by reference.
            instance.uICloserStack.Remove(instanceID);
        }
    }

    static internal bool AllUiCloseCall( Action p_cbAllClose )
    {
        if (instance )
        {
            // When the singleton exists, this returns what `DeleayFunctionCall` returns. The first
            // lambda pops one closer and reports whether any remain; the second calls the given
            // callback if it is not null.
            return GlobalDelegate.instance.DeleayFunctionCall(() => 
            {
                instance.uICloserStack.Pop();

                return instance.uICloserStack.Count > 0; 
            }, 
            () => { if (p_cbAllClose != null) p_cbAllClose();} );
        }
        // Without the singleton there is nothing to close, and true is returned.
        return true;
    }
}
