/*
 * Shows a pre-match banner with both players' names, weekly points and guardian icons, then starts
 * the stage and plays the intro animation. Init finds the child widgets once, then in MonsterArena
 * game mode activates the object and runs the ShowMatchInfo coroutine. That coroutine reads player
 * and guardian data from GHGlobal, CrusaderModeManager or GuildWarManager, depending on the match
 * type. Each side's icons are filtered and capped by the same league cost budget. The
 * IsMatchUiAnimation flag tells other code when the intro sequence has finished. While the object
 * is enabled, a closer pushed on GHGlobal's stack routes a close request to the forfeit
 * confirmation in MessageGoHome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Definition;
using Server;

public class MatchInfoUI : MonoBehaviour
{

    /// <summary>
    /// Set by InitInstance and cleared in OnDestroy only if it still points at this object, so a
    /// newer instance is never wiped by an older one being destroyed.
    /// </summary>
    public static MatchInfoUI instance;
    TextMesh enemyUserName;
    TextMesh enemyUserPointWeek;
    TextMesh myName;
    TextMesh userPointWeek;
    Transform mGTransform;
    Transform eGTransform;
    /// <summary>
    /// Five fixed slots per side, filled by SettingPrefab from children whose names are numbered 1
    /// to 5; icons are written into them in order, packed from index 0.
    /// </summary>
    UITexture[] myGuardianIcons = new UITexture[5];
    UITexture[] enemyGuardianIcons = new UITexture[5];
    /// <summary>
    /// Guards SettingPrefab so the transform lookups happen only on the first Init call.
    /// </summary>
    bool isSettingPrefab = false;
    /// <summary>
    /// Starts true, is set true again at the end of icon setup and goes false only when the whole
    /// intro sequence, including any guild war card show, has finished.
    /// </summary>
    bool isMatchUiAnimation = true;
    public void InitInstance()
    {
        instance = this;
    }

    /// <summary>
    /// Looks up each widget by a fixed child path under this transform; GetComponent is called
    /// directly on the result, so a renamed or missing child fails here with a null reference.
    /// </summary>
    void SettingPrefab()
    {
        enemyUserName = transform.FindChild("EnemyGuardianIcon/EnemyUserName").GetComponent<TextMesh>();
        enemyUserPointWeek = transform.FindChild("EnemyGuardianIcon/EnemyUserPointWeek").GetComponent<TextMesh>();
        myName = transform.FindChild("MyGuardianIcon/UserName").GetComponent<TextMesh>();
        userPointWeek = transform.FindChild("MyGuardianIcon/UserPointWeek").GetComponent<TextMesh>();

        for (int i = 0; i < 5; i++)
        {
            myGuardianIcons[i] = transform.FindChild(string.Format("MyGuardianIcon/MGTransform/MyGuardianIcon{0}", (i + 1))).GetComponent<UITexture>();
            enemyGuardianIcons[i] = transform.FindChild(string.Format("EnemyGuardianIcon/EGTransform/EnemyGuardianIcon{0}", (i + 1))).GetComponent<UITexture>();
        }
        mGTransform = transform.FindChild("MyGuardianIcon/MGTransform");
        eGTransform = transform.FindChild("EnemyGuardianIcon/EGTransform");
        
    }

    
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Each enable pushes a closer keyed by this object's instance ID, whose close function is the
    /// forfeit prompt, then plays the scale tween.
    /// </summary>
    void OnEnable()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("MatchInfoUIOnEnable");
        }
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());        
        uiCloser.closeFn = new GHGlobal.ReturnVoidFn(MessageGoHome);
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
        GHGlobal.UIScaleTween(gameObject);
    }    

    /// <summary>
    /// Removes the closer by the same instance ID used in OnEnable and closes the guild war card
    /// display, whatever the match type.
    /// </summary>
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        GuildWarShowCard.instance.Closefn();
    }
    
    /// <summary>
    /// Safe to call more than once: the lookups run only the first time, but each call registers
    /// for stage unload again and, in MonsterArena mode, starts a new ShowMatchInfo run.
    /// </summary>
    public void Init()
    {
        if (isSettingPrefab == false)
        {
            SettingPrefab();
            isSettingPrefab = true;
        }
        StagePropertie.RegisteUnload(this, false, null);
   
        // In any other game mode the object is not activated and no match info is shown.
        if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
        {
            gameObject.SetActive(true);
            StartCoroutine(ShowMatchInfo());
        }
    }

    public bool IsMatchUiAnimation
    {
        get { return isMatchUiAnimation; }
    }

    /// <summary>
    /// Hides every icon and waits one frame, fills in the names, then fills the enemy and own icon
    /// rows. Each icon waits for its asset bundle to be ready before it is set. It then starts the
    /// stage, plays the animation and clears the animation flag. Total time after setup is at least
    /// 4.5 seconds, plus the card show and 2 more seconds in a guild war.
    /// </summary>
    IEnumerator ShowMatchInfo()
    {        
        // The if checks skip slots whose lookup gave no component, so hiding never throws on an
        // empty slot.
        for (int i = 0; i < enemyGuardianIcons.Length; i++)
        {
            if (enemyGuardianIcons[i])
            {
                enemyGuardianIcons[i].enabled = false;
            }         
        }

        for (int i = 0; i < myGuardianIcons.Length; i++)
        {
            if (myGuardianIcons[i])
            {
                myGuardianIcons[i].enabled = false;
            }
        }
        yield return null;

        myName.text = GHGlobal.instance.userInfo.nickName;
                       
        switch(GHGlobal.instance.matchPlayerInfo.matchGameType)
        {
            case MatchGameType.MonsterArenaMatch:
                {
                    enemyUserName.text = GHGlobal.instance.matchPlayerInfo.matchUserInfo.nickName;
                    int pointWeekint = GHGlobal.instance.matchPlayerInfo.matchUserInfo.pointweek;
                    // A negative weekly point value is shown as 0, so -3 displays as 0; the
                    // player's own value below gets the same clamp.
                    if(pointWeekint < 0) pointWeekint = 0;
                    enemyUserPointWeek.text = string.Format("{0}: {1} {2}", GetLoc.Get("_Now_BP"), pointWeekint, GetLoc.Get("_BPoint"));
                    int userPointWeekint = GHGlobal.instance.userInfo.mAPointWeek;
                    if(userPointWeekint < 0) userPointWeekint = 0;
                    userPointWeek.text = string.Format("{0}: {1} {2}", GetLoc.Get("_Now_BP"), userPointWeekint, GetLoc.Get("_BPoint"));
                    break;
                }
            case MatchGameType.Crusader:
                {
                    enemyUserName.text = CrusaderModeManager.instance._EnemyName;
                    enemyUserPointWeek.text = "";
                    userPointWeek.text = "";
                    break;
                }
            case MatchGameType.GuildWar:
                {
                    enemyUserName.text = GuildWarManager.instance._enemyInfo.strNickname;
                    enemyUserPointWeek.text = "";
                    userPointWeek.text = "";
                    // The card show is set up only when the enemy has a current card;
                    // GetIsOnShowCard later decides whether the coroutine waits for it.
                    if (GuildWarManager.instance._enemyCurrentCard != null)
                    {
                        GuildWarShowCard.instance.Init();
                    }
                    break;
                }
        }
        
        // The budget comes from the cost table row for the player's MaxLevel; each guardian adds
        // its StarGrade, and the loop stops at the first one that pushes the total past the
        // budget.
        int leagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
        int useCurrentCost = 0;

        // Records the guardian IDs already shown, so each enemy guardian appears once even if it
        // is listed twice.
        List<int> containEnemyGuardianCheckList = new List<int>();
        int useEnemyGuardianIndex = 0;

        // The loop bound comes from the list that the switch below reads, so the index stays
        // within that list; a match type not named here leaves the bound at 0 and shows no enemy
        // icons.
        int MaxLoopCount = 0;
        switch (GHGlobal.instance.matchPlayerInfo.matchGameType)
        {
            case MatchGameType.Crusader:
                MaxLoopCount = CrusaderModeManager.instance._GuardianEnemyInfos.Count;
                    break;
            case MatchGameType.MonsterArenaMatch:
                    MaxLoopCount = GHGlobal.instance.matchPlayerInfo.matchGuardianInfos.Count;
                    break;
            case MatchGameType.GuildWar:
                    MaxLoopCount = GuildWarManager.instance._EnemyGuardianInfos.Count;
                    break;
        }

        for (int i = 0; i < MaxLoopCount; i++)
        {
            int GuardianID = 0;
            switch ( GHGlobal.instance.matchPlayerInfo.matchGameType)
            {
                case MatchGameType.Crusader :
                    // In Crusader mode, enemies with hp of 0 or less are skipped, so only living
                    // guardians are shown.
                    if(CrusaderModeManager.instance._GuardianEnemyInfos[i].hp <= 0)
                        continue;
                    GuardianID = CrusaderModeManager.instance._GuardianEnemyInfos[i].cid;
                    break;
                case MatchGameType.GuildWar:
                    GuardianID = GuildWarManager.instance._EnemyGuardianInfos[i].cid;
                    break;
                default :
                    GuardianID = GHGlobal.instance.matchPlayerInfo.matchGuardianInfos[i].guardianID;
                    break;
            }

            // An ID of 0 is skipped without using a slot or any cost.
            if (GuardianID == 0)
                continue;
            if (containEnemyGuardianCheckList.Contains(GuardianID))
                continue;

            // Only MonsterArenaMatch and any other type outside Crusader and GuildWar cap enemy
            // icons by cost. For example, with a budget of 10 and grades 3, 4 and 5, the totals
            // run 3, 7, 12, so the third guardian breaks the loop and two icons show.
            if (GHGlobal.instance.matchPlayerInfo.matchGameType != MatchGameType.Crusader && GHGlobal.instance.matchPlayerInfo.matchGameType != MatchGameType.GuildWar)
            {
                useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[GuardianID].StarGrade;
                if (useCurrentCost > leagueCost)
                    break;
            }            
            int monsterID = GlobalData.GetGuardianAttributeByGuardianID(GuardianID).GuardianBaseID;
            
            // A guardian whose base monster is not in the table is logged and skipped, and the
            // slot index does not advance, so later icons fill the gap.
            if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false)
            {
                Debug.LogWarning(string.Format("{0}은 없는 아이디입니다.", monsterID));
                continue;
            }
            GlobalData.MonsterAttribute regenMonster = GlobalData.instance.monsterAttributeMap[monsterID];
            GlobalData.MonsterAttribute miniGuardianMonsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(GuardianID);

            // Icons are set only after the bundle named by the guardian's mini monster attribute
            // is ready; the icon image itself comes from the base monster's IconIndex.
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(miniGuardianMonsterAttribute.GuardianName));

            enemyGuardianIcons[useEnemyGuardianIndex].mainTexture = TG.GetIcon(regenMonster.IconIndex);
            enemyGuardianIcons[useEnemyGuardianIndex].enabled = true;
            enemyGuardianIcons[useEnemyGuardianIndex].mainTexture = TG.GetIcon(regenMonster.IconIndex);
            enemyGuardianIcons[useEnemyGuardianIndex].shader = StagePropertie.AlphaTest;

            containEnemyGuardianCheckList.Add(GuardianID);
            useEnemyGuardianIndex++;
        }

        // Shifts the enemy row according to how many icons were filled; see GuardianIconPos.
        eGTransform.localPosition = GuardianIconPos(useEnemyGuardianIndex);

        // The own side starts with a fresh cost total against the same leagueCost budget.
        containEnemyGuardianCheckList.Clear();
        useCurrentCost = 0;
        
        int useMyGuardianIndex = 0;
        // Unlike the enemy side, all three own-guardian loops apply the cost cap in every match
        // type and do not skip repeated IDs.
        if (GHGlobal.instance.matchPlayerInfo.matchGameType == MatchGameType.Crusader)
        {
            for (int j = 0; j < CrusaderModeManager.instance._GuardianBattleInfos.Count; j++)
            {
                int GuardianID = CrusaderModeManager.instance._GuardianBattleInfos[j].cid;

                useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[GuardianID].StarGrade;
                if (useCurrentCost > leagueCost)
                    break;

                int monsterID = GlobalData.GetGuardianAttributeByGuardianID(GuardianID).GuardianBaseID;
                if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false)
                {
                    Debug.LogWarning(string.Format("{0}은 없는 아이디입니다.", monsterID));
                    continue;
                }
                GlobalData.MonsterAttribute regenMonster = GlobalData.instance.monsterAttributeMap[monsterID];

                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(regenMonster.GuardianName));


                myGuardianIcons[useMyGuardianIndex].enabled = true;
                myGuardianIcons[useMyGuardianIndex].mainTexture = TG.GetIcon(regenMonster.IconIndex);
                myGuardianIcons[useMyGuardianIndex].shader = StagePropertie.AlphaTest;
                useMyGuardianIndex++;
            }
        }
        else if (GHGlobal.instance.matchPlayerInfo.matchGameType == MatchGameType.GuildWar)
        {
            for (int j = 0; j < GuildWarManager.instance._OurGuardianInfos.Count; j++)
            {
                int GuardianID = GuildWarManager.instance._OurGuardianInfos[j].cid;

                useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[GuardianID].StarGrade;
                if (useCurrentCost > leagueCost)
                    break;

                int monsterID = GlobalData.GetGuardianAttributeByGuardianID(GuardianID).GuardianBaseID;
                if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false)
                {
                    Debug.LogWarning(string.Format("{0}은 없는 아이디입니다.", monsterID));
                    continue;
                }
                GlobalData.MonsterAttribute regenMonster = GlobalData.instance.monsterAttributeMap[monsterID];

                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(regenMonster.GuardianName));


                myGuardianIcons[useMyGuardianIndex].enabled = true;
                myGuardianIcons[useMyGuardianIndex].mainTexture = TG.GetIcon(regenMonster.IconIndex);
                myGuardianIcons[useMyGuardianIndex].shader = StagePropertie.AlphaTest;
                useMyGuardianIndex++;
            }
        }
        else
        {
            // Outside Crusader and GuildWar, the player's own guardians come from the values of
            // myMatchGuardianInfoMap, in that map's enumeration order.
            foreach (Client.MyMatchGuardianInfo item in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Values)
            {
                useCurrentCost += GlobalData.instance.guardianCollectRateAttributeMap[item.guardianID].StarGrade;
                if (useCurrentCost > leagueCost)
                    break;

                int monsterID = GlobalData.GetGuardianAttributeByGuardianID(item.guardianID).GuardianBaseID;
                if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false)
                {
                    Debug.LogWarning(string.Format("{0}은 없는 아이디입니다.", monsterID));
                    continue;
                }
                GlobalData.MonsterAttribute regenMonster = GlobalData.instance.monsterAttributeMap[monsterID];

                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(regenMonster.GuardianName));


                myGuardianIcons[useMyGuardianIndex].enabled = true;
                myGuardianIcons[useMyGuardianIndex].mainTexture = TG.GetIcon(regenMonster.IconIndex);
                myGuardianIcons[useMyGuardianIndex].shader = StagePropertie.AlphaTest;
                useMyGuardianIndex++;
            }
        }

        mGTransform.localPosition = GuardianIconPos(useMyGuardianIndex);

        // Set back to true here because an earlier run of this coroutine will have left the flag
        // false.
        isMatchUiAnimation = true;

        // Crusader and GuildWar start the stage coroutine on this component, so it stops if this
        // object is deactivated; other types send the stage-start message at once.
        if (GHGlobal.instance.matchPlayerInfo.matchGameType == MatchGameType.Crusader)
            StartCoroutine(MatchModeManager.instance.StageStartCo());
        else if (GHGlobal.instance.matchPlayerInfo.matchGameType == MatchGameType.GuildWar)
            StartCoroutine(MatchModeManager.instance.StageStartCo());
        else
            MessageStart();
        
        // The animation starts half a second after the stage start, and the flag stays true for at
        // least 4 more seconds while it plays.
        yield return new WaitForSeconds(0.5f);
        GetComponent<Animation>().Play();
        yield return new WaitForSeconds(4.0f);

        // When a guild war card show is running, waits frame by frame until it reports its end,
        // then holds 2 more seconds.
        if (GuildWarShowCard.instance.GetIsOnShowCard()) // 길드전 카드 쇼 테이블 애니메이션
        {
            while (!GuildWarShowCard.instance.GetIsEndShowCard())
                yield return null;

            yield return new WaitForSeconds(2.0f);
        }

        // The tutorial condition is set only after the flag clears, so that step completes only
        // once the intro is fully over.
        isMatchUiAnimation = false;
        if (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index == 20900)
            TutorialProcess.instance.CompleteCondition = true;
    }

    /// <summary>
    /// Places the icon row by how many icons are shown: 1 gives x 200, 2 gives 150, 3 gives 100 and
    /// 4 gives 50, a 50-unit step per icon. Any other count, including 0 and 5, gives the zero
    /// position.
    /// </summary>
    Vector3 GuardianIconPos(int useGuardianIndex)
    {
        Vector3 pos = Vector3.zero;                        
        
        switch (useGuardianIndex)
        {
            case 1:
                pos = new Vector3(200, 0, 0);
                break;
            case 2:
                pos = new Vector3(150, 0, 0);
                break;
            case 3:
                pos = new Vector3(100, 0, 0);
                break;
            case 4:
                pos = new Vector3(50, 0, 0);
                break;
            default:
                pos = Vector3.zero;
                break;
        }
        return pos;
    }

    /// <summary>
    /// Used for match types outside Crusader and GuildWar, which start the stage through the
    /// manager's message instead of its coroutine.
    /// </summary>
    void MessageStart()
    {
        MatchModeManager.instance.MessageStageStart();
    }

    /// <summary>
    /// Registered as the close function in OnEnable. It opens a modal confirmation, and only the
    /// Yes answer acts.
    /// </summary>
    void MessageGoHome()
    {
        ConfirmUI.ExcuteFn excuteFnOk = (queryType) =>
        {
            if (queryType == ConfirmUI.QueryType.Yes)
            {

                // Sends a match clear request with false and the opponent's UID, using the monster
                // arena update request and result protocols; the reply bytes are ignored and the
                // main menu scene is loaded.
                ServerMessage.instance.SendMatchClearRequest(false, GHGlobal.instance.matchPlayerInfo.matchUserInfo.userUID, (short)GHGlobal.instance.userInfo.startCharacterClassType,
                                Protocol.CGNETMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO, Protocol.CGNETMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO,
                                (rByte) =>
                                {
                                    SceneLoader.LoadScene(StageKind.MenuMain);
                                });

            }
        };
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(excuteFnOk, GetLoc.Get("_경기포기"), GetLoc.Get("기권_질의"),
                    Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"), true);
    }

    /// <summary>
    /// Only deactivates the object, which triggers OnDisable and so removes the closer and closes
    /// the card display.
    /// </summary>
    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }
}
