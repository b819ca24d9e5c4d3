using System.Collections;
using System.Collections.Generic;
using static Attackable;
using Server;
using Data;
using Client;
using static Server.MsgStruct;
using System;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;


#if UNITY_EDITOR
using UnityEditor;
#endif

public partial class GHGlobal : MonoBehaviour
{
    #region 이벤트 던전
    internal void TakeActiveEventList(SMESSAGE_RESULT_ACTIVE_EVENT_LIST eventList)
    {
        instance.LoginTime = TG.GetTickFromSystemTime(eventList.serverTime);
        activeEventList = eventList;

        DateTime currDate = GetCurrentRealDateTime();
        DateTime tommorowCurrDate = currDate.AddDays(1);
        DateTime endSettleTime = eventList.nEventEndTime_Hour < currDate.Hour
            || (eventList.nEventEndTime_Hour == currDate.Hour && eventList.nEventEndTime_Minute < currDate.Minute)
            ? tommorowCurrDate : currDate;
        startDungeonEventTime = new DateTime(
            endSettleTime.Year,
            endSettleTime.Month,
            endSettleTime.Day,
            eventList.nEventStartTime_Hour,
            eventList.nEventStartTime_Minute,
            0);
        endDungeonEventTime = new DateTime(
            endSettleTime.Year,
            endSettleTime.Month,
            endSettleTime.Day,
            eventList.nEventEndTime_Hour,
            eventList.nEventEndTime_Minute,
            0);
        nextDungeonEventStartTime = new DateTime(
            endSettleTime.Year,
            endSettleTime.Month,
            endSettleTime.Day,
            eventList.nNextStartTime_Hour,
            eventList.nNextStartTime_Minute,
            0);
        if (nextDungeonEventStartTime < startDungeonEventTime)
        {
            if (ShowDebugLog)
            {
                Debug.LogWarning("nextDungeonEventStartTime < startDungeonEventTime");
            }
            nextDungeonEventStartTime = nextDungeonEventStartTime.AddDays(1);
        }

        if (ShowDebugLog)
        {
            Debug.LogWarning($"now : {currDate.ToLongTimeString()}, start:{startDungeonEventTime.ToLongTimeString()} end:{endDungeonEventTime.ToLongTimeString()}");
        }

        if (StagePropertie.GameMode == GameMode.AttackMonster && MenuAttackMonster.instance && MenuAttackMonster.instance.IsStartComplet())
        {
            MenuAttackMonster.instance.RefreshDungeonEvent(MenuAttackMonster.DUNGEON_EVENT_EXCUTE_TYPE.BY_TIME);

            if (ShowDebugLog)
            {
                TimeSpan refreshTimeSpan = nextDungeonEventStartTime - currDate;
                activeEventList.dungeonEventList.ForEach(x =>
                {
                    Debug.Log($"{x.nStageNumber}, {x.nEventType}");
                });

                if (ShowDebugLog)
                {
                    Debug.Log($"{refreshTimeSpan.TotalSeconds}, {currDate.ToShortTimeString()}, {nextDungeonEventStartTime.ToShortTimeString()}");
                }
            }
        }
        
    }

    public bool NeedUpdateDungeonEvent()
    {
        return nextDungeonEventStartTime.Ticks < GetCurrentRealTimeTicks();
    }

    public bool IsValidExpiryActiveEventList()
    {
        long now = GetCurrentRealTimeTicks();

        return endDungeonEventTime.Ticks > now && now > startDungeonEventTime.Ticks;
    }

    public SMESSAGE_RESULT_ACTIVE_EVENT_LIST ActiveEventList { get { return activeEventList; } }
    #endregion

    #region 공지사항 UI에 표시
    public bool ingWaitNoticeUI
    {
        get { return m_ingWaitNoticeUI; }
        set { m_ingWaitNoticeUI = value; }
    }

    internal void TakeNoticeList(SMESSAGE_RESULT_NOTICE sMESSAGE_RESULT_NOTICE)
    {
        if(TutorialProcess.instance != null)
        {
            return;
        }

        if(tempNotice == null)
        {
            tempNotice = new List<NOTICE>();
        }

        if (sMESSAGE_RESULT_NOTICE.nResult != 10 )
        {
            tempNotice.Add(sMESSAGE_RESULT_NOTICE.notice);
            return;
        }

        receiveNoticeList = true;
        ingWaitNoticeUI = false;

        instance.noticeInfos.Clear();
        for (int i = 0; i < tempNotice.Count; i++)
        {
            instance.noticeInfos.Add(new NoticeInfo(tempNotice[i]));
            if(tempNotice[i].nPlace == 0)
            {
                ingWaitNoticeUI = true;
            }
        }

        tempNotice.Clear();

        StartCoroutine(WaitForMenuScene(() =>
        {
          if (ingWaitNoticeUI)
          {
            NoticePopup.instance.Init(NoticePlaceType.MainGame);
          }

          if (MenuBtnUI.instance && MenuBtnUI.instance.gameObject.activeInHierarchy)
          {
            MenuBtnUI.instance.SetEventIcon();
          }
        }
        ));
    }


#endregion

    public IEnumerator WaitForMenuScene(Action ac)
    {
        while (StagePropertie.GameMode != GameMode.Menu || !StagePropertie.IsStageStart)
        {
            yield return null;
        }

        if (ac != null)
            ac();
    }

    internal float GetStageGoldDropEventRatio()
    {
        if (dungeonEvent == null)
        {
            if (ShowDebugLog)
            {
                Debug.Log("dungeonEvent == null");
            }
            return 1f;
        }

        float goldDropRatio = 1f;
        eStageEventType eventType = (eStageEventType)dungeonEvent.nEventType;
        switch (eventType)
        {
            case eStageEventType.eSE_COIN_1point5:
                goldDropRatio = 1.5f;
                break;
            case eStageEventType.eSE_COIN_2point0:
                goldDropRatio = 2.0f;
                break;
            case eStageEventType.eSE_COIN_2point5:
                goldDropRatio = 2.5f;
                break;
            case eStageEventType.eSE_COIN_3point0:
                goldDropRatio = 3.0f;
                break;
        }

        if (ShowDebugLog)
        {
            Debug.Log($"{dungeonEvent.nEventType}, {goldDropRatio}");
        }
        return goldDropRatio;
    }

    internal void HideEndGameWindow()
    {
        ServerMessage.HideEndGameWindow();
    }

    /// <summary>
    /// 아이템, 룬, 가디언, 머니 등을 서버로부터 받았을 때 보여주는 알림 메시지, infoReward에 데이터 셋팅 필요
    /// </summary>
    /// <param name="message">기본 시작 메시지, 끝에 개행 문자가 붙어서 나온다.</param>
    /// <param name="infoReward">아이템, 가디언, 재화 등의 정보를 담은 INFO_REWARD형 정보.</param>
    /// <returns>알림 메시지 본문.</returns>
    public static string ReceiveItem(string message, REWARD_OBJECT infoReward, ConfirmUI.ExcuteFn excuteFn, bool insertedItem, string addMessage,SYSTEMTIME timeLastRefreshStamina, string titleText = "", bool isShowMessage = true)
    {
        string description = string.Empty;

        var ins = GHGlobal.instance;

        REWARD_TYPE rewardType = (REWARD_TYPE)infoReward.nType;

        if (string.IsNullOrEmpty(titleText))
        {
            titleText = GetLoc.Get("_수신");
        }

        if (!string.IsNullOrEmpty(message))
        {
            message += "\n";
        }

        if (!string.IsNullOrEmpty(addMessage))
        {
            addMessage = "\n" + addMessage;
        }

        switch (rewardType)
        {
            case REWARD_TYPE.eREWARD_RUNE:
                int uid = (int)infoReward.eid;

                int runeInfoID = infoReward.cid;
                GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[runeInfoID];
                description = string.Format(GetLoc.Get("GHGlobal_룬수신"), message, GetLoc.Get(runeInfoAttribute.Name), addMessage);

                if (isShowMessage)
                {
                    ConfirmUI.ShowOnlyConfirm(excuteFn, titleText, description,Modalable.ModalType.Modal);
                }

                DATA_RUNE_INFO runeInfo = new DATA_RUNE_INFO();
                runeInfo.eid = uid;
                runeInfo.cid = runeInfoID;
                runeInfo.iLevel = 1;
                runeInfo.iExp = 0;

                inventoryRuneUIDMap[uid] = runeInfo;

                instance.newRuneAlarm.AddID(uid);

                if (MenuBtnUI.instance)
                {
                    MenuBtnUI.instance.RefreshNewRuneAlarm();
                }

                //퀘스트 확인하여 진행도 증가
                QuestManager.instance.ActionTypeItemValueAdd(infoReward.cid, infoReward.nAdditionalInfo);
                break;
            case REWARD_TYPE.eREWARD_ITEM:
                int itemUid = (int)infoReward.eid;

                int itemInfoID = infoReward.cid;
                int itemCount = infoReward.nAdditionalInfo;
                GlobalData.NormalItemAttribute itemAttribute = GlobalData.instance.GetItemAttribute(itemInfoID);

                if (itemCount > 1)
                {
                    description = string.Format(GetLoc.Get("GHGlobal_복수룬수신"), message, GetLoc.Get(itemAttribute.Name), itemCount, addMessage);
                }
                else
                {
                    description = string.Format(GetLoc.Get("GHGlobal_룬수신"), message, GetLoc.Get(itemAttribute.Name), addMessage);
                }

                if (isShowMessage)
                {
                    ConfirmUI.ShowOnlyConfirm(excuteFn, titleText, description, Modalable.ModalType.Modal);
                }

                if (insertedItem)
                {
                    if (!inventoryItemUIDMap.ContainsKey(itemUid))
                    {
                        inventoryItemUIDMap.Add(itemUid, new InventorySlotData(itemAttribute, itemCount, 0, itemUid)); //방금 획득해서 성장 레벨은 0
                        instance.newItemAlarm.AddID(itemUid);

                        if (MenuBtnUI.instance)
                        {
                            MenuBtnUI.instance.RefreshNewItemAlarm();
                        }
                    }
                    else
                    {
                        inventoryItemUIDMap[itemUid].count += itemCount;
                    }
                }

                //퀘스트 확인하여 진행도 증가
                QuestManager.instance.ActionTypeItemValueAdd(infoReward.cid, infoReward.nAdditionalInfo);
                break;
            case REWARD_TYPE.eREWARD_GUARDIAN:
                GuardianInfo newGuardianInfo = new GuardianInfo(infoReward.eid, infoReward.cid, infoReward.nAdditionalInfo, 1, 0);
                if (insertedItem)
                {
                    ins.guardianInfoMap.AddGuardian(newGuardianInfo);
                }

                GlobalData.MonsterAttribute monsterInfo = GlobalData.GetMonsterAttributeByGuardianID(infoReward.cid);
                int levelUpRewardID = GlobalData.instance.guardianCollectRateAttributeMap[infoReward.cid].GuardianBaseID;
                var finalGuardianID = GlobalData.instance.m_GetGuardianID(levelUpRewardID);
                GlobalData.GuardianAttribute guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(finalGuardianID);
                if (infoReward.nAdditionalInfo == guardianCollectRateAttribute.MaxLV)
                {
                    description = string.Format(GetLoc.Get("가디언수신_본문"), GlobalData.instance.guardianCollectRateAttributeMap[infoReward.cid].StarGrade, GetLoc.Get(monsterInfo.Name), "MAX");
                }
                else
                {
                    description = string.Format(GetLoc.Get("가디언수신_본문"), GlobalData.instance.guardianCollectRateAttributeMap[infoReward.cid].StarGrade, GetLoc.Get(monsterInfo.Name), infoReward.nAdditionalInfo);
                }
                description = string.Format("{0}{1}{2}", message, description, addMessage);

                if (titleText == GetLoc.Get("_수신"))
                {
                    titleText = GetLoc.Get("가디언수신_타이틀");
                }

                if (isShowMessage)
                {
                    ConfirmUI.ShowOnlyConfirm(excuteFn, titleText, description, Modalable.ModalType.Modal);
                }

                instance.newGuardianAlarm.AddID(infoReward.eid);
                instance.AddNewMonsterCheck(levelUpRewardID);

                if (MenuBtnUI.instance)
                {
                    MenuBtnUI.instance.RefreshNewGuardianInvenAlarm();
                }

                //퀘스트 확인하여 진행도 증가
                QuestManager.instance.ActionTypeItemValueAdd(infoReward.cid, infoReward.nAdditionalInfo);
                break;
            case REWARD_TYPE.eREWARD_GOLD:
            case REWARD_TYPE.eREWARD_CRYSTAL:
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
            case REWARD_TYPE.eREWARD_MEDAL:
            case REWARD_TYPE.eREWARD_STAMINA:
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
            case REWARD_TYPE.eREWARD_MILEAGE:
                int rewardVal = infoReward.nAdditionalInfo;
                if (rewardType == REWARD_TYPE.eREWARD_MEDAL)
                {
                    if (instance.UserMedalPoint + rewardVal >= 9999)
                    {
                        int temp = (instance.UserMedalPoint + rewardVal) - 9999;
                        rewardVal -= temp;
                    }
                }
                switch (rewardType)
                {
                    case REWARD_TYPE.eREWARD_GOLD:
                        description = string.Format(GetLoc.Get("GHGlobal_골드수신"), message, rewardVal, addMessage);
                        break;
                    case REWARD_TYPE.eREWARD_CRYSTAL:
                    case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
                        description = string.Format(GetLoc.Get("GHGlobal_크리스탈수신"), message, rewardVal, addMessage);
                        break;
                    case REWARD_TYPE.eREWARD_STAMINA:
                        description = string.Format(GetLoc.Get("GHGlobal_스테미나수신"), message, rewardVal, addMessage);
                        break;
                    case REWARD_TYPE.eREWARD_MEDAL:
                        description = string.Format(GetLoc.Get("GHGlobal_메달수신"), message, rewardVal, addMessage);
                        break;
                    case REWARD_TYPE.eREWARD_HUNTER_POINT:
                        description = string.Format(GetLoc.Get("GHGlobal_헌터포인트수신"), message, rewardVal, addMessage);
                        break;
                    case REWARD_TYPE.eREWARD_MILEAGE:
                        description = string.Format(GetLoc.Get("GHGlobal_마일리지수신"), message, rewardVal, addMessage);
                        break;

                    default:
                        break;
                }

                if (isShowMessage)
                {
                    ConfirmUI.ShowOnlyConfirm(excuteFn, titleText, description, Modalable.ModalType.Modal);
                }

                if (insertedItem)
                {
                    switch (rewardType)
                    {
                        case REWARD_TYPE.eREWARD_GOLD:
                            ins.UserGold += rewardVal;
                            break;
                        case REWARD_TYPE.eREWARD_CRYSTAL:
                        case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
                            ins.UserCrystal += rewardVal;
                            break;
                        case REWARD_TYPE.eREWARD_MEDAL:
                            ins.UserMedalPoint += rewardVal;
                            break;
                        case REWARD_TYPE.eREWARD_STAMINA:
                            instance.UpdateCurrentCharacterStamina_2(rewardVal, TG.GetDateTimeFromSystemTime(timeLastRefreshStamina));
                            break;
                        case REWARD_TYPE.eREWARD_HUNTER_POINT:
                            ins.UserHunterPoint += rewardVal;
                            break;
                        case REWARD_TYPE.eREWARD_MILEAGE:
                            int updatedMileage = instance.UserMileage + infoReward.nAdditionalInfo;
                            if (updatedMileage >= 5000)
                            {
                                updatedMileage %= 5000;
                            }

                            instance.UserMileage = updatedMileage;
                            break;

                        default:
                            break;
                    }
                }

                break;
            default:
                description = GetLoc.Get("을 받았습니다."); // 알수 없는 보상물의 경우 아이템을 획득하였다는 텍스트로 표시
                break;
        }
        return description;
    }

    public void AddNewMonsterCheck(int monsterID)
    {
        if (!userInfo.hadMonsters.Contains(monsterID))
        {
            userInfo.hadMonsters.Add(monsterID);

            newMonsterAlarm.AddID(monsterID);
            userInfo.mainQuestInfo.NewMonsterCollect(monsterID);//신규 몬스터 획득에 따른 퀘스트
        }
    }

    public void RefreshStaminaInfo()
    {
        if (userInfo.InfiniteWarStaminaCount < 5)
            userInfo.InfiniteWarStaminaCount = Server.DataType.UpdateStaminaCount(new DateTime(GHGlobal.GetCurrentRealTimeTicks()), 5, 30, userInfo.InfiniteWarStaminaCount, ref userInfo.lastRefreshInfiniteWarStaminaTime);

        if (userInfo.MAStaminaCount < 10)
        {
            DateTime tmpTime = userInfo.GetMALastRefreshStaminaTime();
            userInfo.MAStaminaCount = Server.DataType.UpdateStaminaCount(new DateTime(GHGlobal.GetCurrentRealTimeTicks()), 10, 30, userInfo.MAStaminaCount, ref tmpTime);
            userInfo.SetMALastRefreshStaminaTime(tmpTime);
        }

        if (userInfo.nBRStamina < 5)
        {
            DateTime tmpTime = userInfo.GetBRLastRefreshStaminaTime();
            userInfo.nBRStamina = Server.DataType.UpdateStaminaCount(new DateTime(GHGlobal.GetCurrentRealTimeTicks()), 5, 59, userInfo.nBRStamina, ref tmpTime);
            userInfo.SetBRLastRefreshStaminaTime(tmpTime);
        }

        if (BossRaidInfo.IsInitInstance)
        {
            BossRaidInfo.instance.RefreshRaidInfo();
        }

        RefreshPremiumDungeonStamina();
        RefreshStageStamina();

        // Only a league window that is already there is refreshed; reading instance would create it.
        if (LeagueInfo.IsInitInstance)
        {
            LeagueInfo.instance.InitStaminaInfo(); //리그별 스테미나 갱신
        }
        if (InfiniteMatchInfo.IsInitInstance) // 이미 초기화 된 경우 해줌, 초기화 단계일 경우 초기화 시점에서 호출됨
            InfiniteMatchInfo.instance.RefreshInfiniteMatchStaminaInfo();

        RefreshStaminaButtonUI();
    }

    public static void RefreshStageStamina()
    {
        foreach (ClassAttribute classAttribute in classAttributeMap.Values)
        {
            DateTime tmpTime = classAttribute.LastRefreshStaminaTime;
            classAttribute.StageStaminaCount = Server.DataType.UpdateStaminaCount(new DateTime(GHGlobal.GetCurrentRealTimeTicks()), 5, 20, classAttribute.StageStaminaCount, ref tmpTime);
            classAttribute.LastRefreshStaminaTime = tmpTime;
        }
    }

    public void OnResultGachaInfo(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_GACHA_INFO_HEAD packetHead = new Server.MsgStruct.SMESSAGE_GACHA_INFO_HEAD(receiveByte);
        EventGachaInfos.Clear();
        foreach (var item in packetHead.gacha_infos)
        {
            EventGachaInfos.Add(item);

        }

      

    }

    public void OnResultGuardianParameter(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_SEND_DATA_GUARDIAN_PARAMETER_HEAD packetHead = new Server.MsgStruct.SMESSAGE_SEND_DATA_GUARDIAN_PARAMETER_HEAD(receiveByte);

        if(GuardianParameterList == null)
        {
            GuardianParameterList = new List<GuardianParameter>();
        }

        GuardianParameterList.Clear();

        foreach (var item in packetHead.m_lstGuardianParameter)
        {
            GuardianParameterList.Add(item);
            GuardianParameterListMap[item.m_GuardianID] = item;
        }


    }

    public COUNTRY_LANGUAGE EventGachaLanguage { get { return eventGachaLanguage; } set { eventGachaLanguage = value; } }

    public void OnResultLuckyBoxList(byte[] receiveByte)
    {
        try
        {
            Server.MsgStruct.SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST packetHead = new Server.MsgStruct.SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST(receiveByte);
            if (EventGachaList == null)
            {
                EventGachaList = new List<CGachaMain>();
            }

            EventGachaList.Clear();
            foreach (var item in packetHead.gachaMainList)
            {
                if (item.m_GachaType == -1)
                {
                    PremiumGacha = item;
                }
                else
                {
                    EventGachaList.Add(item);
                }
            }

            EventGachaList.Sort((x, y) => { return x.m_ListOrder.CompareTo(y.m_ListOrder); });


            //행운의 상자 UI 활성시 호출
            if (LuckyBox.IsInitInstance && LuckyBox.instance.gameObject.activeInHierarchy && !ServerMessage.instance.IsResultTriggerContainsKey(Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_LUCKBOX))
            {
                LuckyBox.instance.MessageShowGuardianBox();
            }
        }
        catch (System.Exception e)
        {
            if (ShowDebugLog)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
        }


    }

    public void OnResultBossRaidList(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_SEND_DATA_BOSS_RAID_LIST packetHead = new Server.MsgStruct.SMESSAGE_SEND_DATA_BOSS_RAID_LIST(receiveByte);
        BossRaidList = new List<CBossRaidInfo>(packetHead.m_lstBossRaid);

        BossRaidList.Sort((x, y) => { return x.m_ListOrder.CompareTo(y.m_ListOrder); });
    }

    public void OnResultWindowDungeonList(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_SEND_DATA_WINDOW_DUNGUNE_LIST packetHead = new Server.MsgStruct.SMESSAGE_SEND_DATA_WINDOW_DUNGUNE_LIST(receiveByte);
        WindowDungeonList = new List<CWindowDungeonInfo>(packetHead.m_lstWindowDungeon);

        for (int i = WindowDungeonList.Count - 1; i >= 0; i--)
        {
            SYSTEMTIME StartTime = WindowDungeonList[i].m_StartTime;
            DateTime startDateTime = new DateTime(StartTime.wYear, StartTime.wMonth, StartTime.wDay, StartTime.wHour, StartTime.wMinute, StartTime.wSecond);

            SYSTEMTIME EndTime = WindowDungeonList[i].m_EndTime;
            DateTime endDateTime = new DateTime(EndTime.wYear, EndTime.wMonth, EndTime.wDay, EndTime.wHour, EndTime.wMinute, EndTime.wSecond);

            if (startDateTime > GetCurrentRealDateTime())
            {
                WindowDungeonList[i].isActive = false;
            }

            if (endDateTime < GetCurrentRealDateTime())
            {
                WindowDungeonList.Remove(WindowDungeonList[i]);
            }
        }

        WindowDungeonList.Sort((x, y) => { return x.m_ListOrder.CompareTo(y.m_ListOrder); });
    }

    internal void CancelLocalNotification()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        if (androidLocalNotiValues == null)
            return;

        if (androidLocalNotiValues.keyValueMap == null)
            return;

        foreach (var key in androidLocalNotiValues.keyValueMap.Keys)
        {
            LocalNotiUtil.cancelLocalNotification(key);
        }

        androidLocalNotiValues.Clear();
        androidLocalNotiValues.Save();
    }

    internal void ResetMonsterArenaSeasonRecordCo(byte[] byteData)
    {
        SMESSAGE_NOFITY_CALC_TIME sMESSAGE_NOFITY_CALC_TIME = new SMESSAGE_NOFITY_CALC_TIME(byteData);
        StopCoroutine("ResetMonsterArenaSeasonCo");
        StartCoroutine("ResetMonsterArenaSeasonCo", sMESSAGE_NOFITY_CALC_TIME);
    }

    IEnumerator ResetMonsterArenaSeasonCo(SMESSAGE_NOFITY_CALC_TIME CalcTime)
    {
        DateTime ArenaEndTime = new DateTime(CalcTime.timeCalcMA.wYear, CalcTime.timeCalcMA.wMonth, CalcTime.timeCalcMA.wDay, CalcTime.timeCalcMA.wHour, CalcTime.timeCalcMA.wMinute, CalcTime.timeCalcMA.wSecond);
        TimeSpan span = ArenaEndTime - GetCurrentRealDateTime();
        int count = 1;
        int seasonSpan = Math.Max(CalcTime.intervalMA, 1);
        int loopCount = 1;
        while (span.TotalMilliseconds < 0)  //현재 시간 보다 이전일 경우
        {
            DateTime newEndDay = ArenaEndTime.AddDays(1 * count++ * seasonSpan);
            span = (newEndDay - GetCurrentRealDateTime());

            if (loopCount++ > 100 || seasonSpan == 0)
            {
                if (ShowDebugLog)
                {
                    Debug.Log(String.Format("ErrorLoop , {0}, {1}", loopCount, seasonSpan));
                }

                yield break;
            }
        }

        yield return new WaitForSeconds((int)span.TotalSeconds);


        instance.userInfo.mAWinCountSeason = 0;
        instance.userInfo.mALoseCountSeason = 0;

    }

    /// <summary>
    /// 가디언 인챈트 값
    /// </summary>
    /// <param name="guardianParameter"></param>
    /// <returns></returns>
    public string GuardianEnchantValue(GuardianParameter guardianParameter)
    {
        string preValue = string.Empty;
        string lastValue = string.Empty;
        switch (guardianParameter.m_Type) //0,1,2일 경우 레퍼런스 참조
        {
            case 0:
                preValue = "Atk x ";
                lastValue = guardianParameter.m_Value.ToString();
                break;
            case 1:
                preValue = "HP x "; //hp
                lastValue = guardianParameter.m_Value.ToString();
                break;
            case 2:
                preValue = "CD - ";  // cool down
                lastValue = string.Format("{0}%", guardianParameter.m_Value);
                break;
            default:
                Debug.LogWarning("Warning Check GUARDIAN_PARAMETER_TYPE!");
                break;
        }


        return string.Format("{0}{1}", preValue, lastValue);
    }

    public bool IsEquipedRune(long equipRuneEid)
    {
        bool isEquiped = false;

        var iter = instance.guardianInfoMap.GetEnumerator();
        while (iter.MoveNext())
        {
            var guardian = iter.Current;
            if (guardian.runeEid1 == equipRuneEid || guardian.runeEid2 == equipRuneEid || guardian.runeEid3 == equipRuneEid || guardian.runeEid4 == equipRuneEid)
            {
                isEquiped = true;
                break;
            }
        }

        return isEquiped;
    }

    public static void ChangeLevelBgColor(ref GlobalData.GuardianAttribute guardianCollectRateAttribute, ref UISprite levelBg)
    {
        switch (guardianCollectRateAttribute.AttributeType)
        {
            case Attackable.MonsterElement.Fire:
                levelBg.spriteName = "guardianLevelBgFire";
                break;
            case Attackable.MonsterElement.Water:
                levelBg.spriteName = "guardianLevelBgWater";
                break;
            case Attackable.MonsterElement.Nature:
                levelBg.spriteName = "guardianLevelBgNature";
                break;
            case Attackable.MonsterElement.Light:
                levelBg.spriteName = "guardianLevelBgLight";
                break;
            case Attackable.MonsterElement.Darkness:
                levelBg.spriteName = "guardianLevelBgDarkness";
                break;
            default:
                var id = guardianCollectRateAttribute.GuardianBaseID;

                if (GlobalData.instance.monsterAttributeMap.ContainsKey(id))
                {
                    GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[guardianCollectRateAttribute.GuardianBaseID];
                    if (ShowDebugLog)
                    {
                        Debug.LogWarning(string.Format("{0}, {2}, Attribute :{1},  Warning check attributeType!", guardianCollectRateAttribute.ID, guardianCollectRateAttribute.AttributeType, monsterAttribute.Name));
                    }
                }
                else
                {
                    if (ShowDebugLog)
                    {
                        Debug.LogWarning(string.Format("{0}, {1}:: Warning check attributeType!", guardianCollectRateAttribute.ID, guardianCollectRateAttribute.AttributeType));
                    }
                }
                break;
        }
    }

    public static string GetAppInfo(string key)
    {
        string value = string.Empty;

        if (appInfoitems.Count == 0) // 처음 init 안되어 있을경우 초기화 해줌
        {
            ReadAppInfo();
        }

        appInfoitems.TryGetValue(key, out value);

        if (ShowDebugLog)
        {
            Debug.LogWarning(string.Format("GetAppInfo :: key : {0}, {1}", key, value));
        }

        return value;
    }

    // Sets a value in the app info that GetAppInfo reads and WriteAppInfo records.
    public static void SetAppInfo(string key, string value)
    {
        if (appInfoitems.Count == 0) // 처음 init 안되어 있을경우 초기화 해줌
        {
            ReadAppInfo();
        }

        appInfoitems[key] = value;
    }

    public static bool GetAppInfoBool(string key, bool defaultValue)
    {
        bool result = defaultValue;

        string value = string.Empty;

        if (appInfoitems.Count == 0) // 처음 init 안되어 있을경우 초기화 해줌
        {
            ReadAppInfo();
        }

        appInfoitems.TryGetValue(key, out value);

        if (ShowDebugLog)
        {
            Debug.LogWarning(string.Format("GetAppInfo :: key : {0}, {1}", key, value));
        }

        if (!bool.TryParse(value, out result))
        {
            result = defaultValue;
        }

        return result;
    }

    public static void ReadAppInfo()
    {
        var appinfo = (TextAsset)Resources.Load("App_info", typeof(TextAsset));
        if (appinfo != null)
        {
            appInfoitems.Clear();

            string[] strs = appinfo.text.Split('\n');
            if (strs.Length > 0)
            {
                int max;
                if (int.TryParse(strs[0], out max))
                {
                    int strIndex = 1;
                    for (int i = 0; i < max; i++)
                    {
                        if (strs.Length < strIndex + 2)
                        {
                            Debug.LogWarning("strs.Length < strIndex + 2");
                            return;
                        }
                        string key = strs[strIndex++].Trim();
                        string value = strs[strIndex++].Trim();

                        appInfoitems.Add(key, value);
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning("appinfo == null");
        }
    }
}
