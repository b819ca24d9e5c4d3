/*
 * Tracks the player's story quest progress. A lazily built singleton groups every quest definition
 * from GlobalData into per-group lists sorted by predecessor ID, and SetUserStoryQuestInfoMap
 * merges the server's progress into them. Result packets from other features are mapped by
 * ResultPacketRequestQuestAction to an action type and two values. RequestQuestAction matches
 * these against unfinished, unrewarded quests whose predecessor is clear and sends an update for
 * each match, and ResultQuestStoryUpdate writes the server's count back and, on completion,
 * rechecks live state through CurrentQuestClearCheck. Rewards are requested separately; the last
 * requested quest is remembered until ChangeLastRequestQuestStateChange_RewardRecive marks it as
 * rewarded.
 */
using Server;
using static Server.MsgStruct;
using UnityEngine;
using System.Collections.Generic;
using System;




public class StoryQuestManager : BASEManager
{

    /// <summary>
    /// Null until instance is first read, and reset to null by InstanceDestory, so the next read
    /// builds a fresh manager and rebuilds DataList from GlobalData.
    /// </summary>
    private static StoryQuestManager _instance = null;

    public static StoryQuestManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StoryQuestManager();
                // Needs GlobalData.instance.questStoryInfoMap to be loaded already, because the
                // lists are built once here and never refilled for this instance.
                _instance.CreateDataList_AllClear();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Pairs one quest definition with the player's progress on it, and resolves its predecessor
    /// and successor in the same chain on demand.
    /// </summary>
    public class DetailQuestInfo
    {
        public bool isReward;
        public int AchieveCount;
        public GlobalData.QuestStoryInfo Info;

        /// <summary>
        /// Cached links. A null value means no match has been found yet, so each call that finds
        /// nothing repeats the full search.
        /// </summary>
        private DetailQuestInfo PrevQuestData = null;
        private DetailQuestInfo NextQuestData = null;

        public DetailQuestInfo(bool _isReward, int _achieveCount, GlobalData.QuestStoryInfo _info)
        {
            SetProgressInfo(_isReward, _achieveCount);

            Info = _info;

            PrevQuestData = null;
            NextQuestData = null;
        }

        /// <summary>
        /// 이전 퀘스트 정보를 리턴한다 ID = 0 인 경우 null
        /// </summary>
        public DetailQuestInfo GetPrevQuestData()
        {
            if(StoryQuestManager.instance.DataList == null)
            {
                LogUtile.LogError("instance.DataList == null");
                return null;
            }

            // A cached link is returned without searching. Otherwise the search runs across all
            // groups.
            if (PrevQuestData != null)
            {
                return PrevQuestData;
            }

            for (int i = 0; i < StoryQuestManager.instance.DataList.Count; i++)
            {
                // Searches every group, not only this quest's own, for the quest whose ID equals
                // this quest's PrecededID. Find returns null when nothing matches, which is how a
                // chain's first quest ends up with no predecessor.
                PrevQuestData = StoryQuestManager.instance.DataList[i].Find(p => p.Info.ID == Info.PrecededID);

                if (PrevQuestData != null)
                {
                    break;
                }
            }

            return PrevQuestData;
        }

        public DetailQuestInfo GetNextQuestData()
        {
            if (StoryQuestManager.instance.DataList == null)
            {
                LogUtile.LogError("instance.DataList == null");
                return null;
            }

            if (NextQuestData != null)
            {
                return NextQuestData;
            }

            for (int i = 0; i < StoryQuestManager.instance.DataList.Count; i++)
            {
                // Finds the quest that names this one as its predecessor. If several quests do,
                // only the first one found in group order is returned and cached.
                NextQuestData = StoryQuestManager.instance.DataList[i].Find(p => p.Info.PrecededID == Info.ID);

                if (NextQuestData != null)
                {
                    break;
                }
            }

            return NextQuestData;
        }

        public bool IsQuestClear()
        {
            // Example: with Value2 = 5, an AchieveCount of 5 or more is clear and 4 is not. Every
            // quest is built with AchieveCount = Value2, so every quest reads as clear until
            // server data replaces the counts.
            return AchieveCount >= Info.Value2;
        }

        /// <summary>
        /// For GUARDIAN_COM_SUCCESS, the reported value must also reach the target. For example, a
        /// target Value2 of 3 passes a reported 4 but fails a reported 2. Every other action only
        /// compares Value1.
        /// </summary>
        public bool ConditionCheck(int _value1, int _value2, QUEST_STORY_ACTION _actionType)
        {
            switch (_actionType)
            {
                case QUEST_STORY_ACTION.GUARDIAN_COM_SUCCESS:
                    return Info.Value1 == _value1 && Info.Value2 <= _value2 ? true : false;
            }

            return Info.Value1 == _value1 ? true : false;
        }


        /// <summary>
        /// Runs before server data is applied, so a quest with no server record ends with zero
        /// progress and unrewarded.
        /// </summary>
        public void ProgressReset()
        {
            isReward = false;
            AchieveCount = 0;
        }

        public void SetProgressInfo(bool _isReward, int _achieveCount)
        {
            isReward = _isReward;
            AchieveCount = _achieveCount;
        }
    }



    #region override
    /// <summary>
    /// Drops the static instance so that the next access to instance constructs a new manager.
    /// </summary>
    protected override void InstanceDestory()
    {
        _instance = null;
    }
    #endregion



    /// <summary>
    /// The outer index is a QUEST_STORY_GROUP value cast to int, and each inner list holds that
    /// group's quests in chain order. It is assigned only in CreateDataList_AllClear.
    /// </summary>
    public List<List<DetailQuestInfo>> DataList { get; private set; }
    /// <summary>
    /// 서버 타입별 하드코딩 된 List<List<QuestInfo>> 형태 를 만든후 
    /// QUEST_STORY_USER_INFO까지 처리를 완료하면 표시할 퀘스트스토리 리스트를 완성한다
    /// </summary>
    void CreateDataList_AllClear()
    {
        if (DataList == null)
        {
            // One list is created per enum member. Each quest's GroupType must be below this count
            // or the indexer used to add it throws.
            int typeSize = Enum.GetValues(typeof(QUEST_STORY_GROUP)).Length;

            DataList = new List<List<DetailQuestInfo>>(typeSize);

            for (int i = 0; i < typeSize; i++)
            {
                DataList.Add(new List<DetailQuestInfo>());
            }


            foreach (KeyValuePair<int, GlobalData.QuestStoryInfo> item in GlobalData.instance.questStoryInfoMap)
            {
                // Each quest starts as rewarded with a full count, so before the server's progress
                // arrives every quest reads as finished and claimed.
                DataList[item.Value.GroupType].Add(new DetailQuestInfo(true, item.Value.Value2, item.Value));
            }

            for(int i = 0; i < DataList.Count; i++)
            {
                // Sorts each group ascending by PrecededID, for example 0, 101, 102. The later
                // methods treat this order as quest order: the first entry that is not clear is
                // the current quest, and the last entry decides whether the group is done.
                DataList[i].Sort((a, b) => a.Info.PrecededID.CompareTo(b.Info.PrecededID));
            }
        }
    }


    /// <summary>
    /// 서버에서 받아온 스토리퀘스트 진행도 데이터를 토대로 각 pojo중 DetailQuestInfo 데이터에 업데이트 후 UI를 갱신한다
    /// </summary>
    public void SetUserStoryQuestInfoMap(List<QUEST_STORY_USER_INFO> _userQuestInfoMap)
    {
        // Every quest is reset and then looked up in the server list by ID. The lookup is a linear
        // Find, so the cost grows with quests times records.
        for (int i = 0; i < DataList.Count; i++)
        {
            for (int j = 0; j < DataList[i].Count; j++)
            {
                DetailQuestInfo questInfo = DataList[i][j];
                questInfo.ProgressReset();
                

                QUEST_STORY_USER_INFO questInfo_User = _userQuestInfoMap.Find(p => p.nQuestID == questInfo.Info.ID);

                if (questInfo_User != null)
                {
                    // Only an sIsReward value of 1 counts as rewarded.
                    questInfo.SetProgressInfo(questInfo_User.sIsReward == 1 ? true : false, questInfo_User.nAchieveCount);

                    // Flags finished but unclaimed quests for the NEW alarm and clears the flag
                    // otherwise. Quests with no server record leave their alarm entry untouched.
                    if (questInfo.IsQuestClear() && !questInfo.isReward)
                    {
                        NewAlarmManager.instance.StoryQuest.Add(questInfo.Info.ID);
                    }
                    else
                    {
                        NewAlarmManager.instance.StoryQuest.Remove(questInfo.Info.ID);
                    }
                }
            }
        }

        // Until this flag is set, isQuestAllClear and isGroupQuestAllClear report true.
        IsReciveServerQuestData = true;
    }

    /// <summary>
    /// 그룹별 클리어 수량과 최대 갯수 리턴
    /// </summary>
    /// <returns>타당한 결과가 나왓을경우 true  아니면 false</returns>
    public bool GroupQeustTotalAndClearCount(QUEST_STORY_GROUP _group, out int _totalCount, out int _clearCount)
    {
        // Both outputs are zeroed first, so a false return leaves 0 and 0.
        _totalCount = 0;
        _clearCount = 0;

        // A group index past the end of DataList throws here; the null check only covers a null
        // inner list.
        List<DetailQuestInfo> groupList = DataList[(int)_group];

        if (groupList == null) return false;

        _totalCount = groupList.Count;

        for (int i = 0; i < _totalCount; i++)
        {
            // Counts clear quests whether or not they are rewarded. For example, counts of 5/5,
            // 2/5 and 0/1 give a total of 3 and a clear count of 1.
            if (groupList[i].IsQuestClear()) ++_clearCount;
        }

        return true;
    }

    /// <summary>
    /// 명시된 그룹에서 현재 진행중인 퀘스트를 리턴해준다
    /// </summary>
    public DetailQuestInfo GroupQuestProceedingQuest(QUEST_STORY_GROUP _group)
    {
        // Returns the first quest in sorted order that is not clear, the last quest when all are
        // clear, and null for an empty group.
        List<DetailQuestInfo> groupList = DataList[(int)_group];

        for (int i = 0; i < groupList.Count; i++)
        {
            if (!groupList[i].IsQuestClear())
            {
                return groupList[i];
            }
        }

        if (groupList.Count <= 0) return null;

        // 전부 클리어 한경우
        return groupList[groupList.Count - 1];
    }


    /// <summary>
    /// 메뉴에 NEW 마크를 달기위한 체크
    /// </summary>
    public bool isQuestAllClear()
    {
        // Reports true before the server data arrives, so no NEW mark is raised on stale defaults.
        if(!IsReciveServerQuestData)
        {
            return true;
        }
        for (int i = 0; i < DataList.Count; i++)
        {
            // Casts the list index back to a group, which relies on the list index matching the
            // enum value.
            if (!isGroupQuestAllClear((QUEST_STORY_GROUP)i))
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Only the last quest in the sorted group is checked, so a group counts as finished once its
    /// final quest reaches its target, whatever the earlier quests show.
    /// </summary>
    public bool isGroupQuestAllClear(QUEST_STORY_GROUP _group)
    {
        if (!IsReciveServerQuestData)
        {
            return true;
        }

        // Missing data or a group past the end of the list is reported as finished, which means
        // nothing is left to do.
        if (DataList == null) return true;

        if (DataList.Count <= 0) return true;

        if ((int)_group >= DataList.Count) return true;

        List<DetailQuestInfo> groupList = DataList[(int)_group];

        if (groupList.Count <= 0) return true;

        return groupList[groupList.Count - 1].IsQuestClear();
    }

    /// <summary>
    /// 기존 퀘스트 정보가 서버에 전송되었는지 체크후 전송되지 않았다면 전송하는 함수
    /// </summary>
    public void CurrentQuestClearCheck()
    {
        // Re-evaluates each group's current quest against the live client state and reports the
        // quest's action when the goal is already met. This catches progress that was made before
        // the quest became current.
        for (int i = 0; i < DataList.Count; i++)
        {
            DetailQuestInfo proceedingDetailInfo = GroupQuestProceedingQuest((QUEST_STORY_GROUP)i);

            // A null result means the group is empty. A clear result can only be the group's last
            // quest, which means the group is finished.
            if (proceedingDetailInfo == null || proceedingDetailInfo.IsQuestClear()) continue;

            bool isClear = false;

            switch ((QUEST_STORY_ACTION)proceedingDetailInfo.Info.ActionType)
            {
                case QUEST_STORY_ACTION.GUARDIAN_AWAKE:

                    // Counts down from Value2 for each guardian whose awakeLev is above 1. For
                    // example, Value2 = 2 with awake levels 1, 3 and 2 goes 2, 1, 0 and is clear.
                    int evolutionCount = proceedingDetailInfo.Info.Value2;

                    foreach (Client.GuardianInfo item in GHGlobal.instance.guardianInfoMap)
                    {
                        if (item.awakeLev > 1) --evolutionCount;
                        if (evolutionCount <= 0) // 목표치 도달
                        {
                            isClear = true;
                            break;
                        }
                    }
                    break;

                case QUEST_STORY_ACTION.GUARDIAN_COM_SUCCESS:

                    foreach (Client.GuardianInfo item in GHGlobal.instance.guardianInfoMap)
                    {
                        // Needs one guardian whose star grade equals Value1 and whose skillLev
                        // minus 1 reaches Value2. This mirrors the endSkillLevel - 1 that a
                        // compose result reports. For example, Value1 = 4 and Value2 = 2 is met by
                        // a 4-star guardian at skillLev 3.
                        if (item._guardianAttribute.StarGrade == proceedingDetailInfo.Info.Value1 && item.skillLev - 1 >= proceedingDetailInfo.Info.Value2)
                        {
                            isClear = true;
                            break;
                        }
                    }
                    break;

                case QUEST_STORY_ACTION.ITEM_ENCHANT_COUNT:

                    // 목표 강화 수치 이상 장비 찾기
                    foreach (Client.InventorySlotData item in GHGlobal.inventoryItemUIDMap.Values)
                    {
                        // Any single item whose enchantIndex reaches Value1 is enough.
                        if (item.enchantIndex >= proceedingDetailInfo.Info.Value1)
                        {
                            isClear = true;
                            break;
                        }
                    }
                    break;

                case QUEST_STORY_ACTION.ALLHUNTER_LEVEL:

                    // 사냥꾼 레벨별로 클리어 하고 있는지 체크
                    isClear = true;

                    // Starts as clear and fails on the first class below level Value1, so an empty
                    // map leaves the quest clear.
                    foreach (KeyValuePair<ClassType, Client.ClassAttribute> item in GHGlobal.classAttributeMap)
                    {
                        if (item.Value.Level < proceedingDetailInfo.Info.Value1)
                        {
                            isClear = false;
                            break;
                        }
                    }

                    break;

                case QUEST_STORY_ACTION.GUILD_JOIN:

                    // Any nonzero guild state is taken as membership.
                    if (GuildManager.instance.UserGuildInfo.nState != 0)
                    {
                        isClear = true;
                    }

                    break;
            }

            if (isClear)
            {
                // Reports the quest's own Value1 and Value2, so ConditionCheck passes and the
                // count reaches the target. For example, AchieveCount 0 plus Value2 3 gives 3.
                // RequestQuestAction still scans every quest with this action type, not only this
                // one.
                RequestQuestAction((QUEST_STORY_ACTION)proceedingDetailInfo.Info.ActionType, proceedingDetailInfo.Info.Value1, proceedingDetailInfo.Info.Value2);
            }
        }
    }


    /// <summary>
    /// 만약 리턴 결과에 결과 프로토콜이 있을경우 해당 타입을 찾아 차이를 비교하여 퀘스트를 서버에 실행명령해준다
    /// </summary>
    public void ResultPacketRequestQuestAction(Definition.Protocol _resultProtocol, byte[] _bytes)
    {
        // Stops when every group is finished, and also before server data has arrived, because
        // isQuestAllClear reports true then.
        if (isQuestAllClear()) return;

        QUEST_STORY_ACTION actionType = QUEST_STORY_ACTION.CHANGE_HUNTER;

        // By default, a value1 of 0 means no qualifier and a value2 of 1 means one occurrence.
        // Cases overwrite these where the event carries a stage, grade or count. Any unlisted
        // protocol returns at the default branch without sending anything.
        int value1 = 0;

        int value2 = 1;

        switch (_resultProtocol)
        {
            // 탐험가 입장 성공
            case Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_RESULT:
                actionType = QUEST_STORY_ACTION.ENTER_IW;
                break;

            // 사신 던전 입장 성공
            case Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO:
                actionType = QUEST_STORY_ACTION.ENTER_MA;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_JOIN:

                SMESSAGE_RESULT_BOSS_RAID_JOIN resultBossRaidJoin = new SMESSAGE_RESULT_BOSS_RAID_JOIN(_bytes);

                // The parsed raid type chooses between the boss raid entry action and the guild
                // boss entry action.
                if (resultBossRaidJoin.sBossRaidType == (int)Server.BossRaidType.BossRaid)
                    actionType = QUEST_STORY_ACTION.ENTER_BOSSRAID;
                else
                    actionType = QUEST_STORY_ACTION.ENTER_GUILD_BOSS;

                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO:

                SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO resultUpdateStageClearInfo = new SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO(_bytes);

                GlobalData.DungeonAttribute resultinfo = GlobalData.instance.dungeonAttributeMap[resultUpdateStageClearInfo.nStageID];

                if (resultinfo == null) return;

                // Event dungeons count as a daily dungeon clear with no stage number. Other
                // dungeons report the stage number as value1, so SELECT_STAGE_CLEAR quests match
                // on their Value1.
                switch (resultinfo.DungeonType)
                {
                    case DungeonType.Event:
                        actionType = QUEST_STORY_ACTION.CLEAR_DAY_DUNGEON;
                        break;
                    default:
                        actionType = QUEST_STORY_ACTION.SELECT_STAGE_CLEAR;
                        value1 = resultUpdateStageClearInfo.nStageNumber;
                        break;
                }

                // Boss discovery and max-level guardians are reported at once as separate actions.
                // The stage action itself is sent afterwards, at the end of the method.
                if (resultUpdateStageClearInfo.eidBossRaidDiscovered > 0)
                    RequestQuestAction(QUEST_STORY_ACTION.FIND_BOSS, 0, 1);


                if (resultUpdateStageClearInfo.sIsMaxLevMain == 1)
                {
                    Client.GuardianInfo mainGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(resultUpdateStageClearInfo.eidMainGuardian);

                    if (mainGuardianInfo != null)
                    {
                        // Reports the guardian's star grade as value1, so max-level quests match
                        // by grade.
                        RequestQuestAction(QUEST_STORY_ACTION.GUARDIAN_MAXLEVEL, mainGuardianInfo._guardianAttribute.StarGrade, 1);
                    }
                }

                if (resultUpdateStageClearInfo.sIsMaxLevSub == 1)
                {
                    Client.GuardianInfo subGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(resultUpdateStageClearInfo.eidSubGuardian);

                    if (subGuardianInfo != null)
                    {
                        RequestQuestAction(QUEST_STORY_ACTION.GUARDIAN_MAXLEVEL, subGuardianInfo._guardianAttribute.StarGrade, 1);
                    }
                }

                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON:
                actionType = QUEST_STORY_ACTION.CLEAR_WINDOW_DUNGEON;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_SELECT_CHARACTER:
                actionType = QUEST_STORY_ACTION.CHANGE_HUNTER;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_AWAKE:
                actionType = QUEST_STORY_ACTION.GUARDIAN_AWAKE;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ENCHANT_ITEM:
                actionType = QUEST_STORY_ACTION.ITEM_UPGRADE;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_MOUNT_GEM:
                actionType = QUEST_STORY_ACTION.EQUIP_GEM;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_OPTIONCHANGE_GEM:
                actionType = QUEST_STORY_ACTION.OPTIONCHANGE_GEM;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_UPGRADE_GEM:
                actionType = QUEST_STORY_ACTION.COMPOSE_GEM;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_EQUIP_RUNE:
                actionType = QUEST_STORY_ACTION.EQUIP_RUNE;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_COMPOSE:

                SMESSAGE_RESULT_COMPOSE_GUARDIAN resultComposeGuardian = new SMESSAGE_RESULT_COMPOSE_GUARDIAN(_bytes);

                Client.GuardianInfo resultGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(resultComposeGuardian.eidGuardian);

                if (resultGuardianInfo == null || resultGuardianInfo._guardianAttribute == null || resultComposeGuardian.list == null) return;

                // Sums the material counts over every compose step. For example, steps using 2 and
                // 3 materials report 5, which is added to AchieveCount.
                int composeCount = 0;

                for (int i = 0; i < resultComposeGuardian.list.Count; i++)
                {
                    composeCount += resultComposeGuardian.list[i].nMaterialCount;
                }

                RequestQuestAction(QUEST_STORY_ACTION.GUARDIAN_COMPOSE, 0, composeCount);

                // Compares the skill level before the first step with the level after the last
                // step. If they are equal, only the compose count is reported. For example, going
                // from 2 to 4 reports a value2 of 3.
                int startSkillLevel = resultComposeGuardian.list[0].nDestGuardianSkillLevOrigin;

                int endSkillLevel = resultComposeGuardian.list[resultComposeGuardian.list.Count - 1].nDestGuardianSkillLev;

                if (startSkillLevel == endSkillLevel) return;

                actionType = QUEST_STORY_ACTION.GUARDIAN_COM_SUCCESS;
                value1 = resultGuardianInfo._guardianAttribute.StarGrade;
                value2 = endSkillLevel - 1;
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_EVOLUTION_GUARDIAN:

                SMESSAGE_RESULT_EVOLUTION_GUARDIAN resultEvolution = new SMESSAGE_RESULT_EVOLUTION_GUARDIAN(_bytes);

                // An unknown base material returns without reporting. Otherwise that material's
                // star grade becomes value1.
                if (!GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(resultEvolution.cidBaseMaterial)) return;

                actionType = QUEST_STORY_ACTION.GUARDIAN_EVO_SUCCESS;
                value1 = GlobalData.instance.guardianCollectRateAttributeMap[resultEvolution.cidBaseMaterial].StarGrade;

                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_LUCKBOX:

                SMESSAGE_RESULT_OPEN_LUCKY_BOX resultLuckyBox = new SMESSAGE_RESULT_OPEN_LUCKY_BOX(_bytes);

                // The box type chooses between the equipment gacha action and the guardian summon
                // action.
                switch (resultLuckyBox.sLuckyBoxType)
                {
                    case (int)LuckyBoxResultType.Item: actionType = QUEST_STORY_ACTION.EQUIP_GACHA; break;

                    case (int)LuckyBoxResultType.Guardian: actionType = QUEST_STORY_ACTION.GUARDIAN_SUMMON; break;
                }

                break;

            case Definition.Protocol.CGNETMESSAGE_SEND_NEW_QUEST_USER_INFO:

                SMESSAGE_SEND_NEW_QUEST_USER_INFO resultQuestUserInfo = new SMESSAGE_SEND_NEW_QUEST_USER_INFO(_bytes);

                // One daily mission with the COMMON action whose value has reached
                // targetValueCount is enough to report a daily quest clear.
                bool oneClear = false;

                for (int i = 0; i < resultQuestUserInfo.infoQuests.Count; i++)
                {
                    NEW_QUEST_INFO_ITEM questItemInfo = resultQuestUserInfo.infoQuests[i];

                    if (questItemInfo == null) continue;

                    if (questItemInfo.questType != (short)NEW_QUEST_TYPE.DAY_MISSION) continue;

                    if (questItemInfo.actionType != (short)NEW_QUEST_ACTION_TYPE.COMMON) continue;

                    if (questItemInfo.value >= questItemInfo.targetValueCount)
                    {
                        oneClear = true;
                        break;
                    }
                }

                if (!oneClear) return;

                actionType = QUEST_STORY_ACTION.CLEAR_DAY_QUEST;

                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_EVENT_LUCKBOX:

                actionType = QUEST_STORY_ACTION.GUARDIAN_SUMMON;

                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_CREATE_GUILD:
            // Creating a guild and requesting to join one both report the same guild action.
            case Definition.Protocol.CGNETMESSAGE_REQUEST_REQUEST_JOIN_GUILD:

                actionType = QUEST_STORY_ACTION.GUILD_JOIN;

                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_RECALL_GUARDIAN:

                SMESSAGE_RESULT_RECALL_GUARDIAN recallResult = new SMESSAGE_RESULT_RECALL_GUARDIAN(_bytes);

                actionType = QUEST_STORY_ACTION.SOULSTONE_SUMMON_GUARDIAN;

                // Reports the recalled guardian's ID as value1, so the quest matches a specific
                // guardian.
                value1 = recallResult.cidRecallGuardian;

                break;

            default:
                return;
        }


        // Sends the single final action. Some cases above have already sent extra actions of their
        // own.
        RequestQuestAction(actionType, value1, value2);
    }

    /// <summary>
    /// Walks every group that is not finished and sends one update per qualifying quest, so a
    /// single event can advance several quests across groups.
    /// </summary>
    public void RequestQuestAction(QUEST_STORY_ACTION _actionType, int _value1, int _value2)
    {
        if (DataList == null) return;

        for (int i = 0; i < DataList.Count; i++)
        {
            if (isGroupQuestAllClear((QUEST_STORY_GROUP)i)) continue;

            for (int j = 0; j < DataList[i].Count; j++)
            {
                DetailQuestInfo questInfo = DataList[i][j];

                if (questInfo.Info.ActionType != (int)_actionType) continue;

                if (questInfo.isReward) continue;

                if (questInfo.IsQuestClear()) continue;

                if (!questInfo.ConditionCheck(_value1, _value2, _actionType)) continue;

                // A quest progresses only when it has no predecessor or its predecessor is clear,
                // which keeps later steps from collecting progress early. The second call returns
                // the cached link.
                if (questInfo.GetPrevQuestData() != null && !questInfo.GetPrevQuestData().IsQuestClear()) continue;

                switch (_actionType)
                {
                    case QUEST_STORY_ACTION.GUARDIAN_COM_SUCCESS:
                        // A compose success sets the count straight to the target. Other actions
                        // add up, for example AchieveCount 2 plus a value2 of 3 gives 5.
                        questInfo.AchieveCount = questInfo.Info.Value2;
                        break;

                    default:
                        questInfo.AchieveCount += _value2;
                        break;
                }

                SMESSAGE_REQUEST_QUESTSTORY_UPDATE msg = new SMESSAGE_REQUEST_QUESTSTORY_UPDATE();
                msg.nQuestID = questInfo.Info.ID;
                msg.nQuestGroupType = questInfo.Info.GroupType;
                msg.nActionType = questInfo.Info.ActionType;
                msg.nValue1 = questInfo.Info.Value1;
                // Sends the new total rather than the increment. The server's reply then
                // overwrites the local count in ResultQuestStoryUpdate.
                msg.nValue2 = questInfo.AchieveCount;

                ServerMessage.instance.SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_QUESTSTORY_UPDATE, ResultQuestStoryUpdate, false, true);
            }
        }
    }


    void ResultQuestStoryUpdate(byte[] bytes)
    {
        SMESSAGE_RESULT_QUESTSTORY_UPDATE resultMsg = new SMESSAGE_RESULT_QUESTSTORY_UPDATE(bytes);

        // The reply's group type indexes DataList directly, and the quest ID finds the entry
        // within that group.
        DetailQuestInfo resultInfo = DataList[resultMsg.nQuestGroupType].Find(p => p.Info.ID == resultMsg.nQuestID);

        if (resultInfo == null)
        {
            LogUtile.LogError(string.Format("resultInfo == null GroupType : {0} QuestID : {1}", resultMsg.nQuestGroupType, resultMsg.nQuestID));
            return;
        }

        // The server's count replaces the local count, and the quest is marked as not yet
        // rewarded.
        resultInfo.AchieveCount = resultMsg.nValue2;
        resultInfo.isReward = false;

        if (resultMsg.nComplete == 1)
        {
            // The quest's position in the sorted group, plus 1, is shown as its step number. For
            // example, the third quest shows step 3.
            int currentIndex = DataList[resultMsg.nQuestGroupType].FindIndex(p => p.Info.ID == resultMsg.nQuestID);

            ScrollAlarm.instance.Show(3f, string.Format(GetLoc.Get("_STORY_QUEST_ALARM"), StringConverter.ConvertStoryQuestGroup(resultMsg.nQuestGroupType), currentIndex + 1));
            NewAlarmManager.instance.StoryQuest.Add(resultMsg.nQuestID);

            // Completing a quest can make the next quest current, so its goal is checked against
            // the live state right away.
            CurrentQuestClearCheck();
        }
    }

    /// <summary>
    /// Holds only the most recently requested quest. Each reward request overwrites it.
    /// </summary>
    DetailQuestInfo LastRequestRewardQuestInfo = null;
    public void RequestQuestReward(DetailQuestInfo _questInfo, Server.ClassType _classType, int _selectItemType, int _selectItmeID, ServerMessage.CallBackFn _callBack)
    {
        SMESSAGE_REQUEST_QUESTSTORY_REWARD msg = new SMESSAGE_REQUEST_QUESTSTORY_REWARD();
        msg.nQuestID = _questInfo.Info.ID;
        msg.nQuestGroupType = _questInfo.Info.GroupType;
        msg.eidCharacter = GHGlobal.classAttributeMap[_classType].characterUID;

        msg.nSelectItemType = _selectItemType;
        msg.cidSelectItem = _selectItmeID;


        // Stored before sending so that the caller's callback can mark this quest through
        // ChangeLastRequestQuestStateChange_RewardRecive.
        LastRequestRewardQuestInfo = _questInfo;

        ServerMessage.instance.SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_QUESTSTORY_REWARD, _callBack, true, true);
    }

    public void ChangeLastRequestQuestStateChange_RewardRecive()
    {
        // The field is not cleared after use, so calling this again marks the same quest again.
        if (LastRequestRewardQuestInfo == null) return;

        LastRequestRewardQuestInfo.isReward = true;

        NewAlarmManager.instance.StoryQuest.Remove(LastRequestRewardQuestInfo.Info.ID);

        if (GHSingleton<StoryQuestBook, StoryQuestBookAttribute>.IsActive)
        {
            // Refreshes the quest book only while it is active, so the new reward state shows at
            // once.
            GHSingleton<StoryQuestBook, StoryQuestBookAttribute>.instance.RefreshFocus(-1, true);
        }
    }

    /// <summary>
    /// Set only by SetUserStoryQuestInfoMap and never cleared on this instance.
    /// </summary>
    private bool IsReciveServerQuestData = false;
}
