/*
 * Handles the Escape/back key, currency and stamina accessors, level helpers, and the per-frame
 * draining of main-thread action queues for the global component. Update polls Escape and calls
 * MoveBack. MoveBack checks the reconnect window, the back-cooldown flag, the tutorial and the
 * overlay flags, then the game mode. It then closes the top UI through UIMenuClose, resumes, opens
 * a pause or give-up menu, or asks to quit. Currency setters write into userInfo and queue a UI
 * refresh on mainThreadExcuteFn, which Update runs and clears. Per-class data lives in
 * ClassAttribute entries of classAttributeMap, mostly read for userInfo.startCharacterClassType.
 */
using UnityEngine;
using System;
using System.IO;
using Server;
using System.Collections;
using System.Collections.Generic;
using Client;

public partial class GHGlobal : MonoBehaviour
{

    /// <summary>
    /// Refreshes every registered crystal button. UpdateCrystalUI queues this on
    /// mainThreadExcuteFn, so it runs in Update rather than inside the setter.
    /// </summary>
    private void RefreshCrystalButtonUI()
    {
        if (GHCrystalButtonUI.gHCrystalButtonUIs != null)
        {
            for (int i = 0; i < GHCrystalButtonUI.gHCrystalButtonUIs.size; i++)
            {
                // Entries that convert to false are skipped, which for Unity objects includes ones
                // already destroyed.
                if (GHCrystalButtonUI.gHCrystalButtonUIs[i])
                {
                    GHCrystalButtonUI.gHCrystalButtonUIs[i].RefreshUI();
                }
            }
        }
    }

    /// <summary>
    /// Medal counterpart of RefreshCrystalButtonUI, queued by the UserMedalPoint setter.
    /// </summary>
    private void RefreshMedalButtonUI()
    {
        if (GHMedalButtonUI.gHMedalButtonUIs != null)
        {
            for (int i = 0; i < GHMedalButtonUI.gHMedalButtonUIs.size; i++)
            {
                if (GHMedalButtonUI.gHMedalButtonUIs[i])
                {
                    GHMedalButtonUI.gHMedalButtonUIs[i].RefreshUI();
                }
            }
        }
    }

    /// <summary>
    /// Subtracts through the property setters, so each spend also queues that currency's UI
    /// refresh. No balance is checked here, so a spend can go below zero; EnoughPrice is the
    /// matching check. Reward types other than these four are ignored.
    /// </summary>
    internal void SpendMoney(REWARD_TYPE cashType, int price)
    {
        switch (cashType)
        {
            case REWARD_TYPE.eREWARD_GOLD:
                UserGold -= price;
                break;
            case REWARD_TYPE.eREWARD_CRYSTAL:
                UserCrystal -= price;
                break;
            case REWARD_TYPE.eREWARD_MEDAL:
                UserMedalPoint -= price;
                break;
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
                UserHunterPoint -= price;
                break;
        }
    }
    /// <summary>
    /// Any reward type outside the four handled cases returns false, so it never counts as
    /// affordable. Example: gold 100, price 100 gives true; price 101 gives false.
    /// </summary>
    public bool EnoughPrice(REWARD_TYPE cashType, int price)
    {
        switch (cashType)
        {
            case REWARD_TYPE.eREWARD_GOLD:
                return UserGold >= price;
            case REWARD_TYPE.eREWARD_CRYSTAL:
                return UserCrystal >= price;
            case REWARD_TYPE.eREWARD_MEDAL:
                return UserMedalPoint >= price;
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
                return UserHunterPoint >= price;
        }
        return false;
    }
    public int UserGold
    {
        get
        {
            return userInfo.Gold;
        }
        set
        {
            // The delta must be taken before SetGold, because afterwards userInfo.Gold already
            // equals value and the delta would always be 0.
            int GoldPlusAmount = value - userInfo.Gold;
            userInfo.SetGold(value);
            mainThreadExcuteFn.Add(RefreshGoldButtonUI);
            // Only gains feed the gold quest progress. Example: 500 set to 800 adds 300 and
            // triggers a quest save, while 800 set to 500 (a spend) leaves progress alone.
            if (GoldPlusAmount > 0)
            {
                userInfo.mainQuestInfo.getGoldMaxAmount.ProgressValue += GoldPlusAmount;
                NewAlarmManager.instance.Quest.SaveDelegateCall();
            }
        }
    }

    public int UserHunterPoint
    {
        get
        {
            return userInfo.HunterPoint;
        }
        set
        {
            // Plain write with a queued refresh. Unlike gold and medals, no quest progress is
            // tracked.
            userInfo.SetHunterPoint(value);
            mainThreadExcuteFn.Add(RefreshHunterPointUI);
        }
    }

    public int UserMileage
    {
        get
        {
            return userInfo.Mileage;
        }
        set
        {
            userInfo.SetMileage(value);
            mainThreadExcuteFn.Add(RefreshMileageUI);
        }
    }

    /// <summary>
    /// ConfirmUI callback. Only a Yes answer loads the FindMatchUser scene; any other answer does
    /// nothing.
    /// </summary>
    private void CancleMatchConfirm(ConfirmUI.QueryType queryType)
    {
        if (ShowDebugLog)
            Debug.Log(queryType);

        if (queryType == ConfirmUI.QueryType.Yes)
        {
            SceneLoader.LoadScene(StageKind.FindMatchUser);
        }
    }

    //공용 버튼 설정===============================
    public void GetMenuBtnTopUI(MenuBtnTopUI MenuBtnTopUI_Origin)
    {
        MenuBtnTopUI_GHGlobal = MenuBtnTopUI_Origin;
        // Caches the back button under a fixed child path, which must exist in the passed UI.
        // MoveBack's Menu case checks whether this button is active.
        MenuBtnTopUI_BackBtn = MenuBtnTopUI_Origin.transform.FindChild("Camera/Panel/TopAnchor/BtnBack").transform;
    }

    public void DeleteMenuBtnTopUI()
    {
        // Clears only the UI reference; MenuBtnTopUI_BackBtn keeps its old value. MoveBack checks
        // MenuBtnTopUI_GHGlobal for null before touching the button, so clearing it turns off that
        // branch of the Menu case.
        MenuBtnTopUI_GHGlobal = null;
    }

    public void Set_isAttackMenuBack(bool B)
    {
        // Read by MoveBack in the AttackMonster/AttackUser modes: true sends the key to
        // MenuBtnTopUI's home action, false to UIMenuClose.
        isAttackMenuBack = B;
    }

    public void Set_isLiveConfirmUI(bool B)
    {
        // This flag, the chatting flag and the attend flag all make MoveBack route Escape to
        // UIMenuClose before any game-mode handling.
        isLiveConfirmUI = B;
    }

    public bool IsLiveChattingUI
    {
        get { return isLiveChattingUI; }
        set { isLiveChattingUI = value; }
    }

    public void Set_isLiveAttendWindow(bool B)
    {
        isLiveAttendWindow = B;
    }

    public void Set_isLiveNoticePopup(bool B)
    {
        // While set, MoveBack only asks NoticePopup to close and consumes the key, even if no
        // NoticePopup instance exists.
        isLiveNoticePopup = B;
    }

    public void isBuyingCashChange(bool isBoolen)
    {
        // While true, UIMenuClose returns at once, so Escape closes nothing and never shows the
        // quit prompt.
        isBuyingCash = isBoolen;
    }

    /// <summary>
    /// Order matters. A cash purchase blocks everything; an active tutorial goes straight to the
    /// quit prompt. Next, one entry is popped from uICloserStack, and the press ends if that popped
    /// value tests true. An active GuardianCompose swallows the key; otherwise the quit prompt is
    /// shown.
    /// </summary>
    private void UIMenuClose()
    {
        if (isBuyingCash)
            return;


        if (TutorialProcess.instance != null)
        {
            QuestionQuitGameAndroid();
            return;
        }



        if (uICloserStack.Count > 0)
        {
            // Pop removes the entry even when it tests false; in that case execution falls through
            // to the GuardianCompose check and possibly the quit prompt.
            if (uICloserStack.Pop())
                return;
        }

        if (GuardianCompose.IsInitInstance && GuardianCompose.instance.gameObject.activeInHierarchy)
            return;

        QuestionQuitGameAndroid();

    }

    /// <summary>
    /// Returns true while the back cooldown is running. Otherwise it starts the cooldown and
    /// returns false, so the first caller proceeds and later calls within WaitCanMoveBack seconds
    /// get true.
    /// </summary>
    public bool DontShowOtherMenu()
    {
        if (!isCanMoveBack)
        {
            return true;
        }
        else
        {
            base.StartCoroutine(instance.isCanMoveBack_OntoOff());
            return false;
        }
    }

    public void SetisCanMoveBack(bool _isBoolen)
    {
        isCanMoveBack = _isBoolen;
    }

    public IEnumerator isCanMoveBack_OntoOff()
    {
        // Clearing the flag first also makes MoveBack ignore Escape for the length of the
        // cooldown.
        isCanMoveBack = false;
        ServerMessage.DisableUICamera(WaitCanMoveBack, false);
        // WaitForSeconds counts scaled game time, so the cooldown lasts longer when Time.timeScale
        // is below 1.
        yield return new WaitForSeconds(WaitCanMoveBack);
        isCanMoveBack = true;
    }

    public void MoveBack()
    {

        // A visible reconnect window takes priority over everything else, including the cooldown.
        // Escape then acts as that window's retry button.
        if (ReConnectWindow.instance != null && ReConnectWindow.instance.gameObject.activeInHierarchy)
        {
            ServerMessage.instance.MessageRetryBtn();
            return;
        }
        if (isCanMoveBack == false)
        {
            return;
        }
        else
        {
            // 튜토리얼 스테이지 나가기 확인팝업 차단
            if (TutorialProcess.instance && !(TutorialProcess.instance.currentStep.Index == 3600 || TutorialProcess.instance.currentStep.Index == 3700))
            {
                // Reached only during a tutorial step other than 3600 or 3700. If no stage option,
                // menu, give-up or result UI is open, and the step is not 2100, 2180 or 2300,
                // Escape shows the quit prompt and stops. Example: step 1000 with nothing open
                // shows the prompt, while step 2100 falls through to normal handling.
                bool IsActiveUI = false;
                if (StageOption.instance && StageOption.instance.Live_StageOptionObj())
                {
                    IsActiveUI = true;
                }
                if (GHMenu.instance && GHMenu.instance.Get_isLiveShowMenu())
                {
                    IsActiveUI = true;
                }
                if (GiveUpStage.instance && GiveUpStage.instance.Live_GiveUpStageObj())
                {
                    IsActiveUI = true;
                }
                if (StageResultUI.instance && StageResultUI.instance.IsLiveStageReustUI)
                {
                    IsActiveUI = true;
                }
                if (TutorialProcess.instance.currentStep.Index == 2100 || TutorialProcess.instance.currentStep.Index == 2180 || TutorialProcess.instance.currentStep.Index == 2300)
                {
                    IsActiveUI = true;
                }

                if (!IsActiveUI)
                {
                    QuestionQuitGameAndroid();
                    return;
                }
            }

            // Any of these overlays, or the server wait icon, means the key closes the top stacked
            // UI instead of acting on the game mode.
            if (isLiveChattingUI || isLiveConfirmUI || isLiveAttendWindow || ServerConnectWaitIconSprite.GetActiveInHierarchy())
            {
                UIMenuClose();
                return;
            }
            if (isLiveNoticePopup)
            {
                if (NoticePopup.IsInitInstance)
                {
                    NoticePopup.instance.MessageClosePopup();
                }
                return;
            }

            // GameMode.GuildWar, and any mode without a case, leaves Escape with no effect here.
            switch (StagePropertie.GameMode)
            {
                case GHGlobal.GameMode.Menu:
                    // Character and guardian info panels are closed first, and both close in one
                    // press if both are on. MessageClose is sent with DontRequireReceiver, so a
                    // missing handler is not an error.
                    if (MenuCharacterInfo.IsInitInstance && MenuCharacterInfo.instance.isOn || MenuGuardianinfo.IsInitInstance && MenuGuardianinfo.instance.isOn)
                    {
                        if (MenuCharacterInfo.IsInitInstance && MenuCharacterInfo.instance.isOn)
                            MenuCharacterInfo.instance.SendMessage("MessageClose", SendMessageOptions.DontRequireReceiver);
                        if (MenuGuardianinfo.IsInitInstance && MenuGuardianinfo.instance.isOn)
                            MenuGuardianinfo.instance.SendMessage("MessageClose", SendMessageOptions.DontRequireReceiver);
                    }
                    else if (MenuBtnTopUI_GHGlobal != null)
                    {
                        // When the top back button is visible but uICloserStack is empty, nothing
                        // happens, so the quit prompt is not reachable from that state.
                        if (MenuBtnTopUI_BackBtn.gameObject.activeInHierarchy)
                        {
                            if (uICloserStack.Count > 0)
                                UIMenuClose();
                        }
                        else if (LeftMenuPanel.instance && LeftMenuPanel.instance.isMenuOn)
                            LeftMenuPanel.instance.HideSubMenu();
                        else
                            UIMenuClose();
                    }
                    break;

                case GHGlobal.GameMode.Stage:
                case GHGlobal.GameMode.WindowDungeon:
                    // With no GHMenu the key is ignored. The checks below read StageOption,
                    // GiveUpStage and StageResultUI instances without null tests, so those must
                    // exist in these modes.
                    if (GHMenu.instance == null)
                        return;
                    //GiveUp
                    if (!GHMenu.instance.Get_isLiveShowMenu() && !StageOption.instance.Live_StageOptionObj() && !GiveUpStage.instance.Live_GiveUpStageObj() && !StageResultUI.instance.IsLiveStageReustUI)
                    {
                        // With no pause, option, give-up or result UI open, the handling goes in
                        // order: close a reward/friend/revive/dungeon-result window, else stop
                        // auto-repeat, else open the pause menu.
                        if (GetRewardWindow.stageInstance.gameObject.activeInHierarchy || AddFriendWindow.instance.gameObject.activeInHierarchy || ReviveUI.Instante.gameObject.activeInHierarchy || ReviveGuardianUI.instance.gameObject.activeInHierarchy || WindowDungeonResult.instance.gameObject.activeInHierarchy)
                        {
                            UIMenuClose();
                        }
                        else if (StopRestartStage.instance.gameObject.activeInHierarchy)
                        {
                            StopRestartStage.instance.MessageStopAutoRepeat();
                        }
                        else
                        {
                            GHMenu.instance.ShowMenu();
                        }
                    }
                    //UnPause
                    else if (GHMenu.instance.Get_isLiveShowMenu() && !StageOption.instance.Live_StageOptionObj() && !GiveUpStage.instance.Live_GiveUpStageObj())
                    {
                        // The pause menu is open and no option or give-up dialog covers it, so
                        // Escape unpauses.
                        GHMenu.instance.Resume();
                    }
                    else
                    {
                        UIMenuClose();
                    }
                    break;

                case GHGlobal.GameMode.StageRaid:
                case GHGlobal.GameMode.StageRaidBoss:
                    // Any revive, result or defeat overlay is closed first; otherwise the key
                    // opens the party give-up dialog.
                    if (SimpleHunterReviveUI.IsActive || ReviveGuardianUI.instance.gameObject.activeInHierarchy || PartyPlayResultUI.IsActive || PartyPlayGiveUpUI.IsActive || PartyPlayDefeatUI.IsActive)
                    {
                        UIMenuClose();
                    }
                    else
                    {
                        PartyPlayGiveUpUI.instance.OpenUI();
                    }
                    break;

                case GHGlobal.GameMode.MonsterArena:
                    // Info and result windows close first. Otherwise the current match type picks
                    // which clear call ends the match; other match types do nothing.
                    if (MatchInfoUI.instance != null && MatchInfoUI.instance.gameObject.activeInHierarchy)
                        UIMenuClose();
                    else if (MatchResultUI.instance != null && MatchResultUI.instance.gameObject.activeInHierarchy)
                        UIMenuClose();
                  
                    //크루세이드
                    else if (CrusaderMatchResultUI.instance != null && CrusaderMatchResultUI.instance.gameObject.activeInHierarchy)
                        UIMenuClose();

                    else if (matchPlayerInfo.matchGameType == MatchGameType.MonsterArenaMatch)
                    {
                        MatchModeManager.instance.MatchClear();
                    }
                    else if (matchPlayerInfo.matchGameType == MatchGameType.Crusader)
                    {
                        MatchModeManager.instance.CrusaderMatchClear();
                    }
                    else if (matchPlayerInfo.matchGameType == MatchGameType.GuildWar)
                    {
                        MatchModeManager.instance.GuildWarMatchClear();
                    }
                    break;

                case GHGlobal.GameMode.InfiniteWar:
                    // Infinite war and boss raid share a pattern. With no pause UI the key is
                    // ignored. With the pause UI hidden, it closes a stacked UI or else opens
                    // GHMenu. With the pause UI showing, the match continues.
                    if (InfiniteMatchPause.instance == null)
                        return;
                    else if (!InfiniteMatchPause.instance.gameObject.activeInHierarchy)
                    {
                        if (uICloserStack.Count > 0)
                            UIMenuClose();
                        else
                            GHMenu.instance.ShowMenu();
                    }
                    else
                    {
                        InfiniteMatchPause.instance.MessageContinue();
                    }
                    break;

                case GHGlobal.GameMode.BossRaid:
                    if (RaidPauseUI.instance == null)
                        return;
                    else if (!RaidPauseUI.instance.gameObject.activeInHierarchy)
                    {
                        if (uICloserStack.Count > 0)
                            UIMenuClose();
                        else
                            GHMenu.instance.ShowMenu();
                    }
                    else
                    {
                        RaidPauseUI.instance.MessageContinue();
                    }
                    break;
                case GHGlobal.GameMode.AttackMonster:
                case GHGlobal.GameMode.AttackUser:
                    // isAttackMenuBack is set through Set_isAttackMenuBack; true sends the player
                    // home via the top menu instead of closing a UI.
                    if (isAttackMenuBack)
                        MenuBtnTopUI.instance.MessageHome();
                    else
                        UIMenuClose();
                    break;
                case GameMode.GuildWar:
                    break;
            }
        }
    }
    /// <summary>
    /// Sets an absolute stamina count for the starting character and its refresh time. It also
    /// stores the server time as ticks in LoginTime, which the two relative update methods below
    /// never touch.
    /// </summary>
    public void UpdateCurrentCharacterStamina(int count, System.DateTime time, System.DateTime serverTime)
    {
        ClassAttribute info = classAttributeMap[userInfo.startCharacterClassType];
        info.StageStaminaCount = count;
        info.LastRefreshStaminaTime = time;
        LoginTime = serverTime.Ticks;
        mainThreadExcuteFn.Add(RefreshStaminaButtonUI);
    }

    public void UpdateCurrentCharacterStamina_2(int plusCount, System.DateTime time)
    {
        ClassAttribute info = classAttributeMap[userInfo.startCharacterClassType];
        // Adds a delta, so a negative plusCount spends. Example: 3 with plusCount -1 becomes 2.
        info.StageStaminaCount += plusCount;
        info.LastRefreshStaminaTime = time;
        mainThreadExcuteFn.Add(RefreshStaminaButtonUI);
    }

    /// <summary>
    /// Same as UpdateCurrentCharacterStamina_2 but for any class, not only the starting character.
    /// </summary>
    public void UpdateCharacterStamina_2(ClassType classType, int plusCount, System.DateTime time)
    {
        ClassAttribute info = classAttributeMap[classType];
        info.StageStaminaCount += plusCount;
        info.LastRefreshStaminaTime = time;
        mainThreadExcuteFn.Add(RefreshStaminaButtonUI);
    }

    public int CurrentCharacterStamina
    {
        get
        {
            // RefreshStageStamina runs before every read, so reading this property may do more
            // than return a stored field.
            RefreshStageStamina();
            return classAttributeMap[userInfo.startCharacterClassType].StageStaminaCount;
        }
    }

    /// <summary>
    /// Read and written directly: there is no refresh call and no UI queueing, unlike stage
    /// stamina.
    /// </summary>
    public int CurrentCharacterDayDungeonStamina
    {
        get
        {
            return classAttributeMap[userInfo.startCharacterClassType].DayDungeonStaminaCount;
        }
        set
        {
            classAttributeMap[userInfo.startCharacterClassType].DayDungeonStaminaCount = value;
        }
    }

    public ClassAttribute CurrentCharacterInfo
    {
        get
        {
            return classAttributeMap[userInfo.startCharacterClassType];
        }
    }

    public string StaminaName()
    {
        string stamina;
        // Archer maps to the arrow name and Warrior to the sword name; every other class falls
        // back to the staff name.
        if (userInfo.startCharacterClassType == ClassType.PC_Archer)
        {
            stamina = "staminaArrow";
        }
        else if(userInfo.startCharacterClassType == ClassType.PC_Warrior)
        {
            stamina = "staminaSword";
        }
        else
        {
            stamina = "staminaStaff";
        }
        return stamina;
    }

    public void BuyCashCrystal(int buyAmount, int bonusCrystal)
    {
        // This method itself queues no crystal UI refresh; UpdateCrystalUI does that separately.
        userInfo.BuyCrystal(buyAmount, bonusCrystal);
    }

    public int UserCrystal
    {
        get
        {
            return userInfo.allCrystal;
        }
        set
        {
            // Writes the combined crystal total that the getter reads back from allCrystal.
            userInfo.SetAllCrystal(value);
            UpdateCrystalUI();
        }
    }
    public void UpdateCrystalUI()
    {
        mainThreadExcuteFn.Add(RefreshCrystalButtonUI);
    }

    public int UserMedalPoint
    {
        get
        {
            return userInfo.MedalPoint;
        }
        set
        {
            // Medals are capped at 9999 before the delta is taken. Example: 9990 set to 10005
            // stores 9999 and adds 9, not 15, to medal quest progress.
            if (value > 9999)
            {
                value = 9999;
            }
            int MedalPlusAmount = value - userInfo.MedalPoint;
            userInfo.SetMedalPoint(value);
            mainThreadExcuteFn.Add(RefreshMedalButtonUI);
            if (MedalPlusAmount > 0)
            {
                userInfo.mainQuestInfo.getMedalMaxAmount.ProgressValue += MedalPlusAmount;
                NewAlarmManager.instance.Quest.SaveDelegateCall();
            }
        }
    }

    /// <summary>
    /// Returns how many medals a gain would lose to the 9999 cap. Example: holding 9995 and adding
    /// 10 gives 6; any total at or below 9999 gives 0.
    /// </summary>
    public int MedalLossCount(int AddCount)
    {
        int LossCount = 0;

        if (instance.UserMedalPoint + AddCount > 9999)
        {
            LossCount = instance.UserMedalPoint + AddCount - 9999;
        }

        return LossCount;

    }

    static void MaxMedalOverAlertFn()
    {
        // Shows a modal with a single confirm button and passes no callback; the title and body
        // come from localization keys.
        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"
            ), GetLoc.Get("메달최대보유개수안내"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    /// <summary>
    /// Starts from 1, so the result is at least 1 even when classAttributes is empty or every level
    /// is lower.
    /// </summary>
    public int GetHighestLevel()
    {
        int LowestLevel = 1;
        foreach (ClassAttribute classAttribute in classAttributes)
        {
            if (classAttribute.Level > LowestLevel)
                LowestLevel = classAttribute.Level;
        }
        return LowestLevel;
    }

    /// <summary>
    /// Increments the level and sets needLevelUpAlarm. The map-select button on the result UI is
    /// then disabled when the new level is 5, 10, 12 or 15 for the first time, that is when
    /// MaxLevel is one lower, and the matching per-user PlayerPrefs flag is 0. Example: level 4 to
    /// 5 with MaxLevel 4 and IsStudyedInfiniteWar flag 0 disables it.
    /// </summary>
    public void LevelUp(ClassType classType)
    {
        classAttributeMap[classType].Level++;
        needLevelUpAlarm = true;

        int GuardianLevelUp = classAttributeMap[classType].Level;

        // Each key is a fixed prefix followed by UserUID, so the flags are stored per account;
        // missing keys read as 0.
        int CheckClearEventInfinity = PlayerPrefs.GetInt(string.Format("IsStudyedInfiniteWar{0}" , UserUID), 0);
        int CheckClearEventArena = PlayerPrefs.GetInt(string.Format("IsStudyedArena{0}" , UserUID), 0);
        int CheckClearEventBossRaid = PlayerPrefs.GetInt(string.Format("isStudyedBossRaid{0}", UserUID), 0);
        int CheckClearEventEvolution = PlayerPrefs.GetInt(string.Format("isStudyedEvolution{0}", UserUID), 0);
        if (GuardianLevelUp == 5 && (instance.userInfo.MaxLevel == 4) && CheckClearEventInfinity == 0)
        {
            if (StageResultUI.instance != null)
                StageResultUI.instance.EnableSelectMapBtn = false;
        }
        else if (GuardianLevelUp == 10 && (instance.userInfo.MaxLevel == 9) && CheckClearEventArena == 0)
        {
            if (StageResultUI.instance != null)
                StageResultUI.instance.EnableSelectMapBtn = false;
        }
        else if (GuardianLevelUp == 12 && (instance.userInfo.MaxLevel == 11) && CheckClearEventEvolution == 0)
        {
            if (StageResultUI.instance != null)
                StageResultUI.instance.EnableSelectMapBtn = false;
        }
        else if (GuardianLevelUp == 15 && (instance.userInfo.MaxLevel == 14) && CheckClearEventBossRaid == 0)
        {
            if (StageResultUI.instance != null)
                StageResultUI.instance.EnableSelectMapBtn = false;
        }
        // MaxLevel is raised only after the checks above, because they need the old value, one
        // below the new level.
        if (instance.userInfo.MaxLevel < classAttributeMap[classType].Level)
            instance.userInfo.MaxLevel = classAttributeMap[classType].Level;

    }

    /// <summary>
    /// 친구들 중에 findEID와 대응되는 닉네임을 찾아내 리턴한다.
    /// </summary>
    public static string GetFriendNameOrGuildName(long findEID)
    {
        // Matches are tried in order: own UID, the guild ID, then the friend list, all compared
        // against the same findEID. If nothing matches, the result is an empty string.
        string returnName = string.Empty;
        if (instance.userInfo.userUID == findEID)
        {
            returnName = instance.userInfo.nickName;
        }
        else if (GuildManager.instance.UserGuildInfo != null && findEID == GuildManager.instance.UserGuildInfo.eidGuild)
        {
            returnName = GuildManager.instance.UserGuildInfo.strGuildName;
        }
        else
        {
            FriendInfo friendInfo = instance.friendInfos.Find(x => x.friendUID == findEID);
            if (friendInfo != null)
            {
                returnName = friendInfo.userNickName;
            }
        }

        return returnName;
    }

    public void LevelDown(ClassType classType)
    {
        // No floor is applied, and userInfo.MaxLevel is not lowered.
        classAttributeMap[classType].Level--;
    }

    public int GetLevel(ClassType classType)
    {
        // An unknown class logs a warning and returns level 1 instead of throwing.
        if (false == classAttributeMap.ContainsKey(classType))
        {
            Debug.LogWarning(string.Format("GetLevel::classAttributeMap.ContainsKey(classType) == false, {0}, {1}", classType, classAttributes.Count));
            return 1;
        }
        return classAttributeMap[classType].Level;
    }

    public int GetExp(ClassType classType)
    {
        // An unknown class returns 0; otherwise Exp is cast down to int.
        if (false == classAttributeMap.ContainsKey(classType))
        {
            Debug.LogWarning(string.Format("GetExp::classAttributeMap.ContainsKey(classType) == false, {0}, {1}", classType, classAttributes.Count));
            return 0;
        }
        return (int)classAttributeMap[classType].Exp;
    }

    public GlobalData.PlayerSkillAttribute GetSkillAttribute(ClassType classType, UpgradeType upgradeType, byte[] arrSkillGradeByte=null)
    {
        GlobalData data = GlobalData.instance;
        // The skill ID is the class's skill ID start plus the training skill's enum offset. An
        // upgrade type without a case leaves skillID 0.
        int classSkillIDStartIndex = DataType.GetClassSkillIDStartIndex(classType);
        int skillID = 0;
        int skillGrade = 0;

        switch (upgradeType)
        {
            case UpgradeType.Attack:
                {
                    skillID = classSkillIDStartIndex + (int)PlayerSkillID.Training_Attack;
                    break;
                }
            case UpgradeType.Defence:
                {
                    skillID = classSkillIDStartIndex + (int)PlayerSkillID.Training_defend;
                    break;
                }
            case UpgradeType.Critical:
                {
                    skillID = classSkillIDStartIndex + (int)PlayerSkillID.Training_Cirtical;
                    break;
                }
            case UpgradeType.HpIncrease:
                {
                    skillID = classSkillIDStartIndex + (int)PlayerSkillID.Training_MaxHP;
                    break;
                }
            case UpgradeType.SpIncrease:
                {
                    skillID = classSkillIDStartIndex + (int)PlayerSkillID.Training_MaxSP;
                    break;
                }
            case UpgradeType.FixedDamageIncrease:
                {
                    skillID = classSkillIDStartIndex + (int)PlayerSkillID.Training_defend;
                    break;
                }
            default:
                {
                    break;
                }
        }

        // The existence check always uses this player's own skillGradeMap, even when the grade
        // itself comes from a byte array or a visited friend. An unknown skill ID logs an error
        // and returns null.
        if (false == classAttributeMap[classType].skillGradeMap.ContainsKey(skillID))
        {
            Debug.LogError("if (GHGlobal.classAttributeMap[classType].skillGradeMap.ContainsKey(skillID) == false)");
            return null;
        }

        // The grade source goes by priority: an explicit byte array first, then the friend whose
        // castle is being visited, then the player's own grades. In both arrays the index is the
        // upgrade type's integer value plus 15, except FixedDamageIncrease, which always reads
        // index 16.
        if (arrSkillGradeByte != null)
        {
            if (upgradeType == UpgradeType.FixedDamageIncrease)
            {
                skillGrade = arrSkillGradeByte[16];
            }
            else
            {
                skillGrade = arrSkillGradeByte[(int)upgradeType + 15];
            }
        }
        else if(MenuMainCastle.instance && MenuMainCastle.instance.CurrentVisitFriendInfo != null)
        {
            if (upgradeType != UpgradeType.FixedDamageIncrease)
            {
                skillGrade = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.arrSkillGrade[(int)upgradeType + 15];
            }
            else
            {
                skillGrade = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.arrSkillGrade[16];
            }
        }
        else 
        {
            skillGrade = classAttributeMap[classType].skillGradeMap[skillID];
        }

        // The final lookup is by class, then skill ID, then grade in GlobalData's player data.
        return data.playerDataMap[classType].playerSkillAttributeMap[skillID][skillGrade];
    }

    public int GetTrainingGrade(ClassType classType, UpgradeType upgradeType)
    {
        int classSkillIDStartIndex = DataType.GetClassSkillIDStartIndex(classType);

        // Reads only the player's own grades. FixedDamageIncrease and any other unlisted type
        // return -1.
        switch (upgradeType)
        {
            case UpgradeType.Attack:
                return classAttributeMap[classType].skillGradeMap[classSkillIDStartIndex + (int)PlayerSkillID.Training_Attack];
            case UpgradeType.Defence:
                return classAttributeMap[classType].skillGradeMap[classSkillIDStartIndex + (int)PlayerSkillID.Training_defend];
            case UpgradeType.Critical:
                return classAttributeMap[classType].skillGradeMap[classSkillIDStartIndex + (int)PlayerSkillID.Training_Cirtical];
            case UpgradeType.HpIncrease:
                return classAttributeMap[classType].skillGradeMap[classSkillIDStartIndex + (int)PlayerSkillID.Training_MaxHP];
            case UpgradeType.SpIncrease:
                return classAttributeMap[classType].skillGradeMap[classSkillIDStartIndex + (int)PlayerSkillID.Training_MaxSP];
            default:
                {
                    return -1;
                }
        }
    }

    public static void TogglePuase()
    {
        // Only an exact 1 counts as running. Any other value, such as 0.5, is treated as paused
        // and is set back to 1. Audio is muted while paused.
        if (TimeScale == 1)
        {
            TimeScale = 0;
            AudioListener.volume = 0;
        }
        else
        {
            TimeScale = 1;
            AudioListener.volume = 1;
        }
    }

    void MessageCancleQuit()
    {
        // Hides the end-game window shown by ServerMessage.ShowEndWindow.
        ServerMessage.HideEndGameWindow();
    }

    void CancleStageConfirm(ConfirmUI.QueryType queryType)
    {
        if (ShowDebugLog)
            Debug.Log(queryType);

        // Yes returns to the SelectStage scene; any other answer keeps the player in place.
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            SceneLoader.LoadScene(StageKind.SelectStage);
        }
    }

    public bool IsActiveRecommendedUserUI
    {
        get
        {
            return isActiveRecommendedUserUI;
        }
        set
        {
            isActiveRecommendedUserUI = value;
        }
    }

    public void PublicRecommendedUserAsking()
    {
        // Nothing happens unless useRecommendFriend is set. The UI flag is raised before the
        // dialog appears, so other code sees it as active right away.
        if (useRecommendFriend)
        {
            IsActiveRecommendedUserUI = true;
            instance.StartCoroutine(RecommendedUserAskingCo());
        }
    }

    private IEnumerator RecommendedUserAskingCo()
    {
        // The dialog is shown one frame later. The value 10 is formatted into the localized
        // question.
        yield return null;

        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(RecommendedUserAsking,
            GetLoc.Get("친구_초대"),
            string.Format(GetLoc.Get("추천인등록_질의"), 10),
            Modalable.ModalType.Modal, GetLoc.Get("입력"), GetLoc.Get("취소"), true);

    }

    private void RecommendedUserAsking(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            // On Yes, IsActiveRecommendedUserUI stays true while the coupon UI opens in
            // recommender mode.
            GHSingleton<CouponUI, CouponUIAttribute>.instance.Init(CouponUI.CouponUIType.recommender, true);
        }
        else
        {
            // Declining clears the flag and continues straight into the attendance-event check.
            IsActiveRecommendedUserUI = false;
            base.StartCoroutine(StagePropertie.instance.CheckAttendEvent(true));
        }
    }

    void QuestionQuitGameAndroid()
    {
        // The log line is written on every platform, but the prompt below is shown only on
        // Android.
        Debug.LogWarning(GetLoc.Get("_종료확인창내용"));

        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // If ShowEndWindow returns false, a native alert is used instead. The popup counter is
        // raised here and lowered in OnQuestionQuitGameAndroid, and the handler is registered
        // before the alert appears.
        if (!ServerMessage.ShowEndWindow())
        {
            ServerMessage.IncreasePopupMessageCountQueue();
            EtceteraUtil.AddAlertButtonClickedEvent(OnQuestionQuitGameAndroid);
            EtceteraUtil.showAlertWithTitleMessageAndButtons(GetLoc.Get("안내"), GetLoc.Get("_종료확인창내용"), new string[] { GetLoc.Get("확인"), GetLoc.Get("취소") });
        }
    }

    void OnQuestionQuitGameAndroid(string button)
    {
        // Unregisters itself and lowers the counter on any button, so each shown alert pairs one
        // increase with one decrease. Quitting happens only when the label matches the localized
        // confirm text.
        ServerMessage.DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent(OnQuestionQuitGameAndroid);
		if (button == GetLoc.Get("확인"))
		{
			MessageConfirmQuit();
		}
	}


	void Update()
	{
		// Mirrors the static TimeScale into the timeScale field once per frame.
		timeScale = TimeScale;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is ignored while a loading animation or scene load is running, so MoveBack
			// never acts during a transition.
			if (LoadingAnimatiion.ingLoadingAnimation || (SceneLoader.instance && SceneLoader.instance.ingLoad))
			{
				if (ShowDebugLog)
					Debug.Log("Move Back Cancle : " + LoadingAnimatiion.ingLoadingAnimation + ", " + (SceneLoader.instance && SceneLoader.instance.ingLoad));
			}
			else
			{
				MoveBack();
			}
		}

		// Each queued action is wrapped in try/catch so one throwing action does not stop the rest
		// of the queue. The list is cleared only after the whole loop, so a failing entry is
		// dropped rather than retried.
		// Socket threads add frames under the same lock, so none lands between the loop and Clear.
		if (mainThreadExcuteNetworkFn != null)
		lock (mainThreadExcuteNetworkFn)
		{
			// The network queue is drained before mainThreadExcuteFn, so actions queued from
			// sockets run first within the same frame.
			for (int i = 0; i < mainThreadExcuteNetworkFn.Count; ++i)
			{
				System.Action fn = mainThreadExcuteNetworkFn[i];
				if (fn != null)
				{
					try
					{
						fn();
					}
					catch (System.Exception e)
					{
						Debug.LogError("mainThreadExcuteNetworkFn : " + e.Message + ", " + e.StackTrace);
					}
				}
			}
			mainThreadExcuteNetworkFn.Clear();
		}

		if (mainThreadExcuteFn != null)
		{
			// Count is re-read on each pass, so an action that queues another, such as a currency
			// setter queueing a refresh, has the new entry run in this same loop before Clear.
			for (int i = 0; i < mainThreadExcuteFn.Count; ++i)
			{
				System.Action fn = mainThreadExcuteFn[i];
				if (fn != null)
				{
					try
					{
						fn();
					}
					catch (System.Exception e)
					{
						Debug.LogError("mainTrhreadException : " + e.Message + ", " + e.StackTrace);
					}
				}
			}
			mainThreadExcuteFn.Clear();
		}



		if (delayedLoadIconQueue != null && delayedLoadIconQueue.Count > 0)
		{
			// Every queued texture starts its own LoadIcon coroutine in this frame; null entries
			// are skipped and the whole list is then cleared.
			for (int i = 0; i < delayedLoadIconQueue.Count; i++)
			{
				if (delayedLoadIconQueue[i] != null)
				{
					DelayedLoadTexture delayedLoadTexture = delayedLoadIconQueue[i];
					StartCoroutine(LoadIcon(delayedLoadTexture));
				}
			}
			delayedLoadIconQueue.Clear();
		}
	}

	void CaptureAllGuardian()
	{
		StartCoroutine(CaptureAllGuardianCo());
	}

	IEnumerator CaptureAllGuardianCo()
	{
		// Raises anti-aliasing, forces the detail view active, and writes captures into an image
		// folder named after the current language. The folder is created relative to the working
		// directory if needed.
		QualitySettings.antiAliasing = 4;
		TG.SetForceActiveTrue(NewGuardianBookDetailInfo.instance.transform);
		NewGuardianBookDetailInfo.instance.Init();
		string path = string.Format("image/{0}", Localization.instance.currentLanguage);

		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		foreach (var item in GlobalData.instance.chapterMonsters)
		{
			// For each chapter monster, the loop waits for its icon to load and for one frame,
			// captures a JPG named by MonsterID, then waits another frame before clearing
			// resources.
			yield return instance.StartCoroutine(NewGuardianBookDetailInfo.instance.SelectGuardianIcon(item.MonsterID));
			yield return null;
			Application.CaptureScreenshot(string.Format("{1}/{0}.jpg", item.MonsterID, path));
			yield return null;
			NewGuardianBookDetailInfo.instance.ResourcesClear();
		}
		// The detail view is hidden only after every monster has been captured.
		NewGuardianBookDetailInfo.instance.gameObject.SetActive(false);
	}

	void CaptureGuardian()
	{
		// Starts CaptureGuardianCo as a coroutine on this component.
		StartCoroutine(CaptureGuardianCo());
	}
}
