/*
 * Client-side store of one account's state: currencies held in ObscuredInt fields, inventory
 * limits, collection sets, arena, infinite-war and treasure stamina, and main-quest progress.
 * InitData copies a login result into the fields and then calls InitMainQuest, which builds a
 * MainQuestInfo that assigns each quest ID to one QuestData slot by the quest attribute's type and
 * category. Raising a QuestData's ProgressValue writes the new value into
 * GHGlobal.instance.userInfo.mainQuestProgresses and either sends it to the server at once or
 * queues it in a static map shared by all QuestData objects until SendDelayedQuestData runs. The
 * quest and monster-collection code reads shared tables from GlobalData.instance and the global
 * user through GHGlobal.instance, so those must be loaded before quests are built or updated.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Hanoi;
using Server;
using static Server.MsgStruct;
using Prime31;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Client
{
    /// <summary>
    /// Serializable holder of the logged-in account's data. Most fields are public and are written
    /// directly by InitData; currencies and the two stamina counters are private and change only
    /// through the setters and properties below, some of which have side effects.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        public int nEventGroup;
        public long userUID;
        public short state;
        /// <summary>
        /// ObscuredInt comes from the Anti-Cheat Toolkit: it keeps its value encoded in memory and
        /// converts implicitly to and from int, so the int setters and properties below can assign
        /// and return these fields directly.
        /// </summary>
        ObscuredInt gold;
        ObscuredInt freeCrystal;
        ObscuredInt cashCrystal;
        ObscuredInt medalPoint;
        ObscuredInt hunterPoint;
        ObscuredInt mileage;
        public ClassType recentLevelUpCharacterType;
        public ClassType startCharacterClassType;
        /// <summary>
        /// Backing field of MaxLevel. InitData writes it through the property, so the review-prompt
        /// check in the setter also runs on login.
        /// </summary>
        int maxLevel;
        public string userDeviceUID = string.Empty; //기기 UID
        public string nickName;
        public int maxHaveItemCount;
        public int maxHaveGuardianCount;
        public int maxHaveFriendCount;
        public int maxHaveRuneCount;
        public int maxHaveGemCount;
        public int guerrillaDungeonInCount;//게릴라 던전 입장횟수
        /// <summary>
        /// Filled by InitData only with IDs found in GlobalData.instance.monsterAttributeMap; being
        /// a set, repeated IDs collapse. The collection quests in MainQuestInfo count monsters from
        /// this set, so a new monster affects those counts only once it has been added here.
        /// </summary>
        public HashSet<int> hadMonsters = new HashSet<int>(); //보유한 몬스터 기록
        public HashSet<int> hadMaxLevMonsters = new HashSet<int>(); //일퀘용 : 몬스터 최대레벨 도감 기록

        public long attackGuardianUID;//출전 한 수호신 UID
        public long subAttackGuardianUID;//출전 한 수호신 UID
        /// <summary>
        /// Has no initializer; InitMainQuest calls Clear on it, so it must already hold a list
        /// before that call.
        /// </summary>
        public List<int> mainQuestIDs; //보유한 퀘스트
        /// <summary>
        /// Parallel to mainQuestIDs: slot i holds the progress of mainQuestIDs[i]. InitMainQuest
        /// reallocates it, and QuestData.ProgressValue writes back into it by the slot index each
        /// QuestData stores.
        /// </summary>
        public int[] mainQuestProgresses;//퀘스트 진행도
        public DateTime timeRecentLoginDateTime = new DateTime();//이전정보
        public FriendInfo friendInfo;
        public ObscuredInt friendAattackerGuardianLevel; // 유저가 설정한 출중한 수호신 레벨 데이터 암호화 되어있음.
        public Dictionary<long, RankerInfo> rankerGuardianInfoMap = new Dictionary<long, RankerInfo>(); // [수호신 uid : 수호신 정보]
        /// <summary>
        /// Each value's index is its arena deck slot; GetArenaGuardianUID searches these values for
        /// a slot number.
        /// </summary>
        public Dictionary<long, MyMatchGuardianInfo> myMatchGuardianInfoMap = new Dictionary<long, MyMatchGuardianInfo>();       //[수호신 uid : 상대방 대전 랭킹 정보]
        public int lastPlayStage;//마지막 진행한 스테이지

        /// <summary>
        /// The uid of the guardian in arena deck slot index (myMatchGuardianInfoMap), 0 when empty.
        /// </summary>
        public long GetArenaGuardianUID(int index)
        {
            // Linear scan over the map; if more than one entry has the same slot index, the first
            // met in dictionary enumeration order wins.
            foreach (KeyValuePair<long, MyMatchGuardianInfo> pair in myMatchGuardianInfoMap)
            {
                if (pair.Value.index == index)
                    return pair.Key;
            }
            // Zero is the result for an empty slot or an empty map, so callers treat uid 0 as "no
            // guardian".
            return 0;
        }
        public int friendShipMatchRemainCount;
        public int nContinueLoginDayCount; // 연속 접속 일수 - 이벤트
        public int nTableLoginDay;         // 주간 접속 한일 비트 - 이벤트
        public MainQuestInfo mainQuestInfo;
        /// <summary>
        /// Both values are copied from the login data in InitData; nothing in this class reads
        /// them.
        /// </summary>
        public int isActiveExpItem;
        public DateTime isActiveExpItemTime = new DateTime();

        #region 몬스터 아레나

        /// <summary>
        /// Every monster arena counter in this region is filled from the login data in InitData;
        /// only the stamina pair has logic attached, in MAStaminaCount and
        /// UpdateMonsterArenaStamina.
        /// </summary>
        public int mAPoint;
        public int mAWinCount;
        public int mALostCount;
        public int mAGrade;
        public int mAMaxGrade;
        public int mAPointWeek;
        public int mAGuardiansPower;
        public int mAFindMatchUserExecCount;
        public int mAWinCountSeason;
        public int mALoseCountSeason;
        /// <summary>
        /// Private; written through MAStaminaCount, which can restamp the refresh time, or through
        /// UpdateMonsterArenaStamina, which sets count and time together without the restamp.
        /// </summary>
        int mAStaminaCount;
        /// <summary>
        /// Read and written from outside through GetMALastRefreshStaminaTime and
        /// SetMALastRefreshStaminaTime.
        /// </summary>
        DateTime mALastRefreshStaminaTime = new DateTime();
        public int mAPointWinSum;
        public int mAWinCountDefense;
        #endregion 

        #region 무한전쟁

        /// <summary>
        /// 무한전쟁 스태미나
        /// </summary>
        int infiniteWarStaminaCount;
        /// <summary>
        /// 무한전쟁 스태미나 갱신 시간
        /// </summary>
        public DateTime lastRefreshInfiniteWarStaminaTime = new DateTime();

        /// <summary>
        /// 개인 최고 라운드 기록
        /// </summary>
        public int infiniteWarMyTopRoundRecord;

        /// <summary>
        /// 주간 최고 기록
        /// </summary>
        public int infiniteWarWeeklyTopPoint;

        /// <summary>
        /// 전적(공식 로비)
        /// </summary>
        public int infiniteWarPlayCount;

        /// <summary>
        /// 보상 미리보기 확인
        /// </summary>
        public int nIWPrePlayCount;

        /// <summary>
        /// Copied from nIWRewardReceiveState of the login data in InitData.
        /// </summary>
        public int nIWRewardReceiveState;

        #endregion



        #region 수호신 뽑기 리뉴얼
        /// <summary>
        /// 수호신을 천위안으로 소환한 횟수
        /// </summary>
        public int guardianCashGachaBuyCount;
        #endregion

        #region 보물전
        /// <summary>
        /// 보물전
        /// </summary>
        public int nBRStamina;
        /// <summary>
        /// 보물전
        /// </summary>
        public DateTime timeBRStaminaRefresh = new DateTime();
        #endregion
        /// <summary>
        /// 유저 채팅 블락 상태.
        /// </summary>
        public int nIsChattingBlock;
        /// <summary>
        /// Mail send count and its refresh time, both copied from the login data in InitData.
        /// </summary>
        public int SendMailCnt;
        public DateTime SendMailCntRefreshTime = new DateTime();
        #region  길드 수호신 전쟁
        /// <summary>
        /// Guild-war mercenary state. selectedGuildWarMercenary starts as an empty GuardianInfo
        /// rather than null, so code reading it before a selection gets default values.
        /// </summary>
        public long myGuildWarMercenary;
        public long selectedGuildWarMercenaryUserID;
        public GuardianInfo selectedGuildWarMercenary = new GuardianInfo();//길드수호신 전쟁에서 선택된 수호신 정보
        /// <summary>
        /// Keyed by user ID; each list holds that user's guild-war guardian entries as received in
        /// the GUILDWAR_GUARDIAN structure.
        /// </summary>
        public Dictionary<long, List<GUILDWAR_GUARDIAN>> myGuildWarDefenderInfoMap = new Dictionary<long, List<GUILDWAR_GUARDIAN>>();// [user ID : 수급 수호신 정보 리스트]
        #endregion
        // Special attendance: the table of days with rewards, and the days already given. Null
        // until the server sends them.
        public List<SPECIAL_ATTEND_INFO_HEAD> listSpecialSpecInfo;
        public List<SPECIAL_ATTEND_USER_INFO> listSpecialUserInfo;
        /// <summary>
        /// 보유 골드 세팅
        /// </summary>
        /// <param name="value">보유 골드</param>
        public void SetGold(int value)
        {
            // No range check here, unlike SetCashCrystal; a negative value is stored as given.
            gold = value;
        }
        /// <summary>
        /// 보유 골드 반환
        /// </summary>
        public int Gold
        {
            get
            {
                // The ObscuredInt is decoded by its implicit conversion to int on each read.
                return gold;
            }
        }

        /// <summary>
        /// 인벤토리에 들어 있는 무료 크리스탈
        /// </summary>
        public int FreeCrystal
        {
            get { return freeCrystal; }
        }

        /// <summary>
        /// 인벤토리에 들어 잇는 유료 크리스탈
        /// </summary>
        public int CashCrystal
        {
            get { return cashCrystal; }
        }

        /// <summary>
        /// 유료 크리스탈 + 무료 크리스탈
        /// </summary>
        public int allCrystal
        {
            // The casts decode each ObscuredInt before adding, so the sum is computed on plain
            // ints.
            get { return (int)cashCrystal + (int)freeCrystal; }
        }




        /// <summary>
        /// 결제를 통해 받은 크리스탈 값을 넣어준다.
        /// 보너스 크리스탈 우선 사용
        /// </summary>
        /// <param name="buyAmount">결제 도중 받은 크리스탈 수</param>
        /// <param name="bonusCrystal">추가 충전 수량</param>
        public void BuyCrystal(int buyAmount, int bonusCrystal)
        {
            // Bonus crystals are taken out of the purchased total so they are not counted twice.
            // Example: buyAmount 100 with bonusCrystal 20 adds 80 to cashCrystal and 20 to
            // freeCrystal, for 100 in total.
            int changeMinerals = buyAmount - bonusCrystal;
            cashCrystal += changeMinerals;
            freeCrystal += bonusCrystal;
        }

        /// <summary>
        /// Moves the combined crystal total to value: gains go to free crystals, and losses come
        /// from free crystals first and then from cash crystals.
        /// </summary>
        public void SetAllCrystal(int value)
        {
            // Current total before the change; equal totals leave both fields untouched.
            int currentMinerals = (int)cashCrystal + (int)freeCrystal;
            if (value == currentMinerals)
                return;

            // Example with cash 50 and free 30 (total 80): value 100 adds the difference of 20 to
            // free, giving free 50.
            if (value > currentMinerals)
            {
                freeCrystal = (int)freeCrystal + (value - currentMinerals);
            }
            else
            {
                // Example with cash 50 and free 30: value 60 leaves free 10; value 20 drops free
                // to -30, which the next step moves onto cash.
                freeCrystal = (int)freeCrystal - (currentMinerals - value);
                // A negative free balance is the part not covered by free crystals; adding it to
                // cash takes that amount from cash, so with the example above cash becomes 50 - 30
                // = 20 and free becomes 0.
                if ((int)freeCrystal < 0)
                {
                    cashCrystal = (int)cashCrystal + (int)freeCrystal;
                    freeCrystal = 0;
                }
            }
        }

        /// <summary>
        /// 유료 크리스탈 세팅
        /// </summary>
        /// <param name="value">세팅할 크리스탈 수치</param>
        public void SetCashCrystal(int value)
        {
            // A negative value is logged and clamped to 0 instead of being stored.
            if (value < 0)
            {
                UnityEngine.Debug.LogError("SetCashCrystal :: value < 0");
                cashCrystal = 0;
                return;
            }
            cashCrystal = value;
        }

        /// <summary>
        /// The medal, hunter point and mileage setters store the value with no checks, and their
        /// properties return the decoded int.
        /// </summary>
        public void SetMedalPoint(int value)
        {
            medalPoint = value;
        }
        public int MedalPoint
        {
            get
            {
                return medalPoint;
            }
        }

        public void SetHunterPoint(int value)
        {
            hunterPoint = value;
        }

        public int HunterPoint
        {
            get
            {
                return hunterPoint;
            }
        }

        public void SetMileage(int value)
        {
            mileage = value;
        }

        public int Mileage
        {
            get
            {
                return mileage;
            }
        }

        /// <summary>
        /// 게릴라 던전 입장 크리스탈 비용
        /// 입장당 5만큼 증가 최초 10회까진 무료
        /// </summary>
        /// <returns></returns>
        public int GetCrystalCostEnterGuerrillaDungeon()
        {
            // The first 10 entries are free, then the cost grows by 5 per entry. Example: a count
            // of 9 costs 0, 10 costs (10 - 10 + 1) * 5 = 5, and 12 costs 15.
            if (guerrillaDungeonInCount < 10)
                return 0;
            else
                return (guerrillaDungeonInCount - 10 + 1) * 5;
        }
        /// <summary>
        /// 최대 레벨.
        /// </summary>
        public int MaxLevel
        {
            get
            {
                return maxLevel;
            }
            // Setter that may also flag the review prompt before storing the new level.
            set
            {
                
                // The test uses the old level: it fires only when the stored level is above 9, a
                // multiple of 5, and is being raised. Example: going from 15 to 16 sets
                // activeReviewUI; going from 16 to 17 or from 8 to 10 does not. It is skipped when
                // GHGlobal.instance.DisableReviewAnswer is true.
                if (GHGlobal.instance.DisableReviewAnswer == false && 
                    maxLevel > 9 &&
                    maxLevel < value &&
                    maxLevel % 5 == 0)
                {
                    GHGlobal.instance.activeReviewUI = true;
                }

                // Stored last so the check above compares against the previous level.
                maxLevel = value;
            }
        }

        /// <summary>
        /// 몬스터 아레나 : 스태미나
        /// </summary>
        public int MAStaminaCount
        {
            get { return mAStaminaCount; }
            set
            {
                // The refresh time is stamped with the current real time only when the count drops
                // from exactly 10; drops from other counts and any increase keep the old time.
                // Example: 10 to 9 stamps the time, 9 to 8 does not.
                if (mAStaminaCount == 10 &&
                    mAStaminaCount > value)
                {
                    mALastRefreshStaminaTime = GHGlobal.GetCurrentRealDateTime();
                }
                mAStaminaCount = value;
            }
        }

        /// <summary>
        /// Plain getters and setters for the monster arena and treasure stamina refresh times, with
        /// no side effects.
        /// </summary>
        public DateTime GetMALastRefreshStaminaTime()
        {
            return mALastRefreshStaminaTime;
        }

        public void SetMALastRefreshStaminaTime(DateTime time)
        {
            mALastRefreshStaminaTime = time;
        }

        public DateTime GetBRLastRefreshStaminaTime()
        {
            return timeBRStaminaRefresh;
        }

        public void SetBRLastRefreshStaminaTime(DateTime time)
        {
            timeBRStaminaRefresh = time;
        }

        /// <summary>
        /// Sets count and time together, bypassing the restamp in MAStaminaCount, so a server-given
        /// time is kept as is.
        /// </summary>
        public void UpdateMonsterArenaStamina(int count, DateTime time)
        {
            mAStaminaCount = count;
            mALastRefreshStaminaTime = time;
        }

        public int InfiniteWarStaminaCount
        {
            get { return infiniteWarStaminaCount; }
            set
            {
                // Same rule as MAStaminaCount but at exactly 5: only a drop from 5 stamps
                // lastRefreshInfiniteWarStaminaTime with the current real time.
                if (infiniteWarStaminaCount == 5 &&
                    infiniteWarStaminaCount > value)
                {
                    lastRefreshInfiniteWarStaminaTime = GHGlobal.GetCurrentRealDateTime();
                }
                infiniteWarStaminaCount = value;
            }
        }

        /// <summary>
        /// Sets count and time directly, bypassing the restamp in the property.
        /// </summary>
        public void UpdateInfiniteWarStamina(int count, DateTime time)
        {
            infiniteWarStaminaCount = count;
            lastRefreshInfiniteWarStaminaTime = time;
        }

        /// <summary>
        /// 보상 받을 수 있는 퀘스트가 있는지
        /// </summary>
        /// <returns></returns>
        public bool HaveCompleteQuest()
        {
            // The result currently depends on main quests alone.
            bool b = false;
            b = HaveCompleteMainQuest();

            return b;
        }

        public bool HaveCompleteMainQuest()
        {
            // Needs mainQuestIDs and mainQuestInfo to be set, which InitMainQuest does. IDs
            // without a matching QuestData are skipped.
            for (int i = 0; i < mainQuestIDs.Count; ++i)
            {
                // For a max-level quest, GetMainQuestData first pushes MaxLevel into that quest's
                // ProgressValue, so this check can itself raise progress and send it to the
                // server.
                UserInfo.QuestData d = mainQuestInfo.GetMainQuestData(mainQuestIDs[i]);
                if (d == null)
                    continue;
                
                // A quest is rewardable when its progress is positive and has reached its target.
                // Example: target 10 with progress 10 returns true, while progress 9, or a quest
                // whose target and progress are both 0, does not.
                if (d.ProgressValue > 0 && d.ProgressValue == d.LastValue)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 유저정보의 정보 초기화
        /// </summary>
        /// <param name="dataLoginResult"></param>
        internal void InitData(SMESSAGE_RESULT_ACCOUNT_LOGIN dataLoginResult)
        {
            // Copies the login result's account block into this object. Fields are plain
            // assignments except MaxLevel, MAStaminaCount and InfiniteWarStaminaCount, which go
            // through their setters.
            DATA_ACCOUNT_INFO data = dataLoginResult.m_sData;
            nickName = data.strName;
            userUID = dataLoginResult.idAccount.qwKey;
            // Plain ints from the message are assigned to the ObscuredInt fields through implicit
            // conversion.
            gold = data.nGold;
            cashCrystal = data.nCrystal;
            freeCrystal = data.nCrystalFree;
            medalPoint = data.nMedal;
            hunterPoint = data.nHunterPoint;
            mileage = data.nMileage;
            startCharacterClassType = (ClassType)data.nStartCharType;
            MaxLevel = data.nMaxCharacterLevel;
            maxHaveGuardianCount = data.nMaxHaveGuardianCount;
            maxHaveItemCount = data.nMaxHaveItemCount;
            maxHaveRuneCount = data.nMaxHaveRuneCount;
            maxHaveFriendCount = data.nMaxHaveFriendCount;
            maxHaveGemCount = data.nMaxHaveGemCount;
            guerrillaDungeonInCount = data.nGuerrillaDungeon_InCount;
            // Only IDs known to monsterAttributeMap are kept. hadMonsters and hadMaxLevMonsters
            // are not cleared first, so entries from an earlier call stay in the sets.
            for (int i = 0; i < data.HadGuardianInfo.Length; ++i)
            {
                if (GlobalData.instance.monsterAttributeMap.ContainsKey(data.HadGuardianInfo[i]))
                {
                    hadMonsters.Add(data.HadGuardianInfo[i]);
                }
            }

            for (int i = 0; i < data.HadMaxLevGuardianInfo.Length; ++i)
            {
                if (GlobalData.instance.monsterAttributeMap.ContainsKey(data.HadMaxLevGuardianInfo[i]))
                {
                    hadMaxLevMonsters.Add(data.HadMaxLevGuardianInfo[i]);
                }
            }

            
            lastPlayStage = data.nLastPlayStage;
            friendShipMatchRemainCount = data.nFriendshipMatchCount;
            nContinueLoginDayCount = data.nContinueLoginDayCount;
            nTableLoginDay = data.nTableLoginDay;
            timeRecentLoginDateTime = TG.GetDateTimeFromSystemTime(data.timeRecentLoginDateTime);


            // Builds mainQuestIDs, mainQuestProgresses and mainQuestInfo from the server's quest
            // array; these must be set before HaveCompleteQuest or any quest lookup is used.
            InitMainQuest(data.arrMainQuest);

            mAPoint = data.nMAPoint;
            mAWinCount = data.nMAWinCount;
            mALostCount = data.nMALoseCount;
            mAGrade = data.nMAGrade;
            mAMaxGrade = data.nMAMaxGrade;
            mAPointWeek = data.nMAPointWeek;
            mAGuardiansPower = data.nMAGuardiansPower;
            mAFindMatchUserExecCount = data.nMAFindMatchUserExecCount;
            mAWinCountSeason = data.nMAWinCountSeason;
            mALoseCountSeason = data.nMALoseCountSeason;
            // Going through the property can stamp the refresh time with the current time when the
            // count drops from 10; the next assignment of mALastRefreshStaminaTime replaces it
            // with the server's value, so that order must be kept.
            MAStaminaCount = data.nMAStamina;
            mAWinCountDefense = data.nMAWinCountDefense;
            mAPointWinSum = data.nMAPointWinSum;
            mALastRefreshStaminaTime = TG.GetDateTimeFromSystemTime(data.timeMAStaminaRefreshTime);


            // The same order matters here: the setter may stamp the time, and the following line
            // sets it to the server's refresh time.
            InfiniteWarStaminaCount = data.nIWStamina;
            lastRefreshInfiniteWarStaminaTime = TG.GetDateTimeFromSystemTime(data.dwIWStaminaRefreshTime);
            infiniteWarWeeklyTopPoint = data.nIWTopPointWeek;
            infiniteWarMyTopRoundRecord = data.nIWTopRound;
            infiniteWarPlayCount = data.nIWPlayCount;
            nIWPrePlayCount = data.nIWPrePlayCount;
            nIWRewardReceiveState = data.nIWRewardReceiveState;
            guardianCashGachaBuyCount = data.nGuardianCashGachaBuyCount;
            nEventGroup = data.nEventGroup;
            nBRStamina = data.nBRStamina;
            nIsChattingBlock = data.nIsChattingBlock;
            timeBRStaminaRefresh = TG.GetDateTimeFromSystemTime(data.timeBRStaminaRefresh);
            SendMailCnt = data.SendMailCnt;
            SendMailCntRefreshTime = TG.GetDateTimeFromSystemTime(data.SendMailCntRefreshTime);
            isActiveExpItem = data.IsActiveExpItem;
            isActiveExpItemTime = TG.GetDateTimeFromSystemTime(data.IsActiveExpItemTime);
        }

        public void InitMainQuest(QUEST_PROGRESS[] arrMainQuest)
        {
            // Holds one counter per chapter, 1 to 17, at index Chapter - 1. It is built from
            // GlobalData.instance.chapterMonsters and passed to MainQuestInfo.
            int[] chapterMonsterCount = new int[17];
            for (int j = 0; j < GlobalData.instance.chapterMonsters.Length; j++)
            {
                GlobalData.ChapterMonster chapterMonster = GlobalData.instance.chapterMonsters[j];
                // Chapters above 17 fall outside the array and are logged and skipped rather than
                // counted.
                if( chapterMonsterCount.Length <= chapterMonster.Chapter - 1 )
                {
                    Debug.LogWarning(string.Format("chapterMonsterCount.Length <= chapterMonster.Chapter - 1 :: {0} , {1}", chapterMonsterCount.Length, chapterMonster.Chapter - 1));
                    continue;
                }
                // Example: three table entries with Chapter 2 leave chapterMonsterCount[1] at 3.
                chapterMonsterCount[chapterMonster.Chapter - 1]++;
            }

            // The old list object is reused, so other holders of this list see the new contents.
            mainQuestIDs.Clear();
            // Fresh 37-slot array; arrMainQuest must have no more than 37 entries, because entry i
            // is written to slot i.
            mainQuestProgresses = new int[37];
            for (int i = 0; i < arrMainQuest.Length; ++i)
            {
                // Unknown quest IDs are only logged (when debug logging is on) and are still
                // added, so slot positions stay aligned with the server array; InitQuestData later
                // skips them.
                if (!GlobalData.instance.mainQuestAttributeMap.ContainsKey(arrMainQuest[i].cidQuest) && GHGlobal.ShowDebugLog)
                {
                    Debug.Log(string.Format("arrMainQuest[i].cidQuest = {0}", arrMainQuest[i].cidQuest));
                }
                mainQuestIDs.Add(arrMainQuest[i].cidQuest);
                mainQuestProgresses[i] = arrMainQuest[i].iProgress;
            }

            // The new MainQuestInfo creates QuestData objects that point into mainQuestProgresses
            // by slot index.
            mainQuestInfo = new MainQuestInfo(mainQuestIDs, mainQuestProgresses
                                            , GlobalData.instance.mainQuestAttributeMap, chapterMonsterCount);
        }

        

        /// <summary>
        /// 유저정보에 획득한 캐릭터인지 확인
        /// </summary>
        /// <param name="classType">캐릭터 종류</param>
        /// <returns></returns>
        internal bool IsHaveableSelectCharacterItem(ClassType classType)
        {
            // PC_Public counts as owned for every account; otherwise only the account's starting
            // class matches.
            if (classType == ClassType.PC_Public)
                return true;

            if (startCharacterClassType == classType)
                return true;

            return false;
        }

        /// <summary>
        /// 퀘스트 진행 데이터
        /// </summary>
        [Serializable]
        public class QuestData
        {
            /// <summary>
            /// Progress record for one quest. index is the slot in
            /// GHGlobal.instance.userInfo.mainQuestProgresses and the slot number sent to the
            /// server; it is 0 when the quest has no attribute.
            /// </summary>
            int index;
            public struct IntintStruct
            {
                public IntintStruct(int int1, int int2)
                {
                    this.int1 = int1;
                    this.int2 = int2;
                }

                public int int1;
                public int int2;
            }

            /// <summary>
            /// Static and shared by all QuestData objects. Progress that cannot be sent is stored
            /// here keyed by quest ID, so a later value for the same quest replaces the earlier
            /// one, and only the latest value waits for SendDelayedQuestData.
            /// </summary>
            public static Dictionary<int, DelaySendType> delaySendMap = new Dictionary<int, DelaySendType>();

            /// <summary>
            /// One queued progress update: the slot index, quest ID, progress value and quest kind,
            /// as captured by SendToServer.
            /// </summary>
            public struct DelaySendType
            {
                public int index;
                public int questID;
                public int questValue;
                public Kind kind;

                public DelaySendType( int index ,int questID, int questValue, Kind kind)
                {
                    this.index = index;
                    this.questID = questID;
                    this.questValue = questValue;
                    this.kind = kind;
                }
            }

            public enum Kind
            {
                MainQuest = 0,
            }
            /// <summary>
            /// Set by both constructors; SendToServer only sends quests of kind MainQuest.
            /// </summary>
            public Kind questType;

            /// <summary>
            /// Target value for the quest; ProgressValue is clamped to it, and IsComplete and
            /// IngQuest compare against it.
            /// </summary>
            [SerializeField]
            int lastValue;         //기준값
            public int LastValue { get { return lastValue; } }

            /// <summary>
            /// Current progress. Besides 0 up to lastValue it can hold -2, set by SetCompplete,
            /// which IngQuest treats as still in progress.
            /// </summary>
            [SerializeField]
            int progressValue;    //진행도


            [SerializeField]
            /// <summary>
            /// 퀘스트 속성(quest.inc)
            /// </summary>
            GlobalData.QuestAttribute questAttribute;
            /// <summary>
            /// Last progress value passed to the server or queue. ProgressValue compares against it
            /// to avoid resending the same value, and a value of -2 blocks further updates.
            /// </summary>
            public int sendValue;    //서버로 보낸 값
            /// <summary>
            /// These properties return 0 (or false for Visible) when there is no attribute, as for
            /// the placeholder objects in MainQuestInfo.
            /// </summary>
            public int QuestStep { get { return questAttribute != null ? questAttribute.QuestStep : 0; } }   //순차 번호
            public int QuestValue { get { return questAttribute != null ? questAttribute.QuestValue : 0; } }   //기준값
            public int StepGroup { get { return questAttribute != null ? questAttribute.StepGroup : 0; } } 
                //진행단계 그룹 (순차퀘스트), 캐릭터 레벨 업 그룹 (순차 퀘스트), 챕터 클리어 그룹(순차 퀘스트)
            public int QeustID { get { return questAttribute != null ? questAttribute.QuestID : 0; } }


            public int CategoryType { get { return questAttribute != null ? questAttribute.CategoryType : 0; } }
            public int SubQuestType { get { return questAttribute != null ? questAttribute.QuestType : 0; } }
            public bool Visible { get { return questAttribute != null ? questAttribute.Visible : false; } }

            /// <summary>
            /// 퀘스트 리스트에 저장
            /// </summary>
            /// <param name="kind">타입</param>
            public QuestData(Kind kind)
            {
                // Builds a placeholder with no attribute; its ProgressValue setter ignores every
                // write.
                this.questType = kind;
            }
            /// <summary>
            /// Builds a live quest record from a table attribute, the stored progress, the target
            /// and the slot index.
            /// </summary>
            public QuestData(GlobalData.QuestAttribute mainQuestAttribute, int currentQuestValue, int lastValue, int index, Kind kind)
            {
                this.questType = kind;
                // Both start at the stored progress, so the loaded value counts as already sent
                // and is not sent again.
                this.sendValue = progressValue = currentQuestValue;
                this.questAttribute = mainQuestAttribute;
                // Without an attribute the slot index is forced to 0.
                if (mainQuestAttribute == null)
                    index = 0;
                this.lastValue = lastValue;
                this.index = index;
            }





            /// <summary>
            /// 쌓인 퀘스트를 서버에 보내는 함수
            /// </summary>
            public static void SendDelayedQuestData()
            {
                // Passes the whole shared map to ServerMessage.DelayedMessageSend if the
                // ServerMessage instance exists; the map is not cleared here.
                if (ServerMessage.instance)
                    ServerMessage.instance.DelayedMessageSend(delaySendMap);
            }


            /// <summary>
            /// 진행도 프로퍼티에 넣어 준다.
            /// </summary>
            public int ProgressValue
            {
                get
                {
                    return progressValue;
                }
                set
                {
                    // Writes are ignored when the quest has no attribute, when the value is
                    // negative, when it does not exceed the current progress, or when sendValue is
                    // -2, so progress only ever rises.
                    if (questAttribute == null)
                        return;

                    if (value < 0)
                        return;

                    if (progressValue >= value)
                        return;

                    if (sendValue == -2)
                        return;

                    // Values above the target are cut down to it. Example: target 10, progress 4,
                    // set to 12 gives progress 10, writes 10 into the global progress array, sets
                    // sendValue to 10 and sends; setting 10 again then stops at the check above.
                    progressValue = value;

                    if (progressValue > lastValue)
                        progressValue = lastValue;
                    // Writes to the global user's array, not to a UserInfo passed in, so
                    // GHGlobal.instance.userInfo must be the object that owns this quest's slot.
                    GHGlobal.instance.userInfo.mainQuestProgresses[index] = progressValue;

                    // Skips the send when this value has already been sent or queued.
                    if (sendValue == progressValue)
                        return; //서버로 값을 보냈는지 확인 후 안보냈으면 서버로 보낸다.

                    sendValue = progressValue;
                    SendToServer();

                }
            }





            /// <summary>
            /// 세팅 완료한 퀘스트를 배열에 추가하고 강제로 서버에 보냄
            /// </summary>
            public void SendToServer()
            {
                // Queues instead of sending while the connection is not in the Connected state or
                // quest sync is off; the queued entry needs questAttribute to be set, which the
                // ProgressValue setter checks before calling.
                if (ServerMessage.instance.connectedState != ServerMessage.ConnectedState.Connected || !GHGlobal.SyncQeust)
                {
                    delaySendMap[questAttribute.QuestID] = new DelaySendType(index, questAttribute.QuestID, this.progressValue, this.questType);
                    return;
                }

                if (this.questType == Kind.MainQuest)
                {
                    // On reaching the target, six quest IDs also unlock a Play Games achievement,
                    // passing true as the second argument, before the progress is sent.
                    if (this.progressValue == this.LastValue)
                    {
                        switch (questAttribute.QuestID)
                        {
                            case 620001:
                                PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_1", true);
                                break;
                            case 620007:
                                PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_2", true);
                                break;
                            case 620031:
                                PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_3", true);
                                break;
                            case 620039:
                                PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_4", true);
                                break;
                            case 620078:
                                PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_5", true);
                                break;
                            case 620081:
                                PlayGameServices.unlockAchievement("YOUR_ACHIEVEMENT_ID_6", true);
                                break;
                        }
                    }

                    // Sends slot index, progress and quest ID; the server tracks quests by the
                    // same slot positions as mainQuestProgresses.
                    ServerMessage.instance.SendMainQuestProgress(index,this.progressValue,questAttribute.QuestID);
                }
            }

            /// <summary>
            /// 완료한 퀘스트
            /// </summary>
            public void SetCompplete()
            {
                // Writes the -2 marker into progressValue directly, without touching sendValue,
                // the global array or the server.
                progressValue = -2; //한번 진행을 완료했는지 표시하는 코드
            }

            internal bool IsComplete()
            {
                // True once progress reaches the target; a -2 marker counts as not complete when
                // the target is not negative.
                return progressValue >= lastValue;
            }

            internal bool IngQuest()
            {
                // True while progress is below the target, and also for the -2 marker.
                return (progressValue < lastValue || progressValue == -2);//-2는 한번 이라도 완료 했었다는 뜻으로 마치 완료 할 수 있는것 처럼 한다.
            }

            /// <summary>
            /// 일일 퀘스트 초기화
            /// </summary>
            public void ResetDailyQuest()
            {
                // Progress short of the target is reset to 0 by writing the field directly, which
                // skips the setter: the global progress array and the server are not updated here.
                // Completed quests keep their progress.
                if (this.ProgressValue != this.LastValue)
                {
                    this.progressValue = 0;
                }
            }
        }
        /// <summary>
        /// Holds one QuestData per known main or sub quest slot. InitQuestData fills the slots from
        /// table attributes, GetMainQuestData maps a quest ID back to its slot, and the two
        /// collection methods count owned monsters and push those counts into the collection slots.
        /// </summary>
        [Serializable]
        public class MainQuestInfo
        {



            //메인 퀘스트
            public QuestData getGoldMaxAmount = new QuestData(QuestData.Kind.MainQuest);
            /// <summary>
            /// Every slot starts as a placeholder with no attribute, whose ProgressValue ignores
            /// writes, until InitQuestData replaces it with a quest from the table.
            /// </summary>
            public QuestData getMedalMaxAmount = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter1Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter2Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter3Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter4Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter5Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData tower1Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData tower2Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData tower3Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData tower4Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData tower5Clear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter1HardClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter2HardClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter3HardClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter4HardClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter5HardClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter1EliteClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter2EliteClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter3EliteClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter4EliteClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData chapter5EliteClear = new QuestData(QuestData.Kind.MainQuest);
            public QuestData characterMaxLevel = new QuestData(QuestData.Kind.MainQuest);
            public QuestData collectChapter1GuardianCount = new QuestData(QuestData.Kind.MainQuest);
            public QuestData collectChapter2GuardianCount = new QuestData(QuestData.Kind.MainQuest);
            public QuestData collectChapter3GuardianCount = new QuestData(QuestData.Kind.MainQuest);
            public QuestData collectChapter4GuardianCount = new QuestData(QuestData.Kind.MainQuest);
            public QuestData collectTowerGuardianCount = new QuestData(QuestData.Kind.MainQuest);
            public QuestData collectChapter5GuardianCount = new QuestData(QuestData.Kind.MainQuest);
            //서브 퀘스트
            public QuestData monsterArenaWinCount = new QuestData(QuestData.Kind.MainQuest);
            public QuestData forestMonsterKill = new QuestData(QuestData.Kind.MainQuest);
            public QuestData desertMonsterKill = new QuestData(QuestData.Kind.MainQuest);
            public QuestData jungleMonsterKill = new QuestData(QuestData.Kind.MainQuest);
            public QuestData stoneMtMonsterKill = new QuestData(QuestData.Kind.MainQuest);
            public QuestData snowMonsterKill = new QuestData(QuestData.Kind.MainQuest);
            public QuestData guardianUpgradeComplete = new QuestData(QuestData.Kind.MainQuest);
            public QuestData highEvolutionComplete = new QuestData(QuestData.Kind.MainQuest);

            /// <summary>
            /// 퀘스트 속성
            /// </summary>
            private Dictionary<int, GlobalData.QuestAttribute> mainQuestAttributeMap;


            /// <summary>
            /// 초기화
            /// </summary>
            /// <param name="mainQuestIDs">퀘스트 ID</param>
            /// <param name="mainQuestProgresses">퀘스트 진행도</param>
            /// <param name="mainQuestAttributeMap">퀘스트 속성</param>
            public MainQuestInfo(List<int> mainQuestIDs, int[] mainQuestProgresses
                                , Dictionary<int, GlobalData.QuestAttribute> mainQuestAttributeMap, int[] chapterMonsterCount)
            {
                // The attribute map is kept for later lookups. All listed IDs are loaded, since an
                // updateQuestGroup of 0 means no group filter.
                this.mainQuestAttributeMap = mainQuestAttributeMap;

                InitQuestData(mainQuestIDs, mainQuestProgresses, 0);
            }

            public void NewMonsterCollect(int monsterID)
            {
                // IDs are normalized with GlobalData.GetGuardianID before the chapter table
                // lookup; a monster with no chapter entry changes nothing.
                int normalizeMonsterID = GlobalData.GetGuardianID(monsterID);
                if (GlobalData.instance.chapterMonsterMap.ContainsKey(normalizeMonsterID))
                {
                    GlobalData.ChapterMonster chapterMonster = GlobalData.instance.chapterMonsterMap[normalizeMonsterID];

                    Dictionary<int, GlobalData.ChapterMonster> chapterMonsterMap = GlobalData.instance.chapterMonsterMap;

                    // Six counters for chapters 1 to 6 at index Chapter - 1; owned monsters of
                    // chapter 17 (index 16) are counted separately in lastCount.
                    List<int> tower = new List<int>() { 0, 0, 0, 0, 0, 0 };
                    int last = 16;
                    int lastCount = 0;
                    // Counts come from hadMonsters, so the monster being collected is included
                    // only if it was already added to that set.
                    foreach (int monsterIndex in GHGlobal.instance.userInfo.hadMonsters)
                    {
                        int normallMonsterIndex = GlobalData.GetGuardianID(monsterIndex);
                        if (chapterMonsterMap.ContainsKey(normallMonsterIndex))
                        {
                            GlobalData.ChapterMonster monster = chapterMonsterMap[normallMonsterIndex];

                            int index = monster.Chapter - 1;

                            // Chapters 7 to 16 and those above 17 are not counted.
                            if (tower.Count > index)
                            {
                                tower[index]++;
                            }
                            else if (index == last)
                            {
                                lastCount++;
                            }
                        }
                    }

                    // Slot 5 is replaced with the chapter-17 count, so the chapter-6 count
                    // gathered above is dropped. Example: owned monsters in chapters 1, 1, 2 and
                    // 17 give tower = [2, 1, 0, 0, 0, 1].
                    tower[5] = lastCount;
                    
                    // Only the collection quest for the new monster's chapter is updated. Because
                    // ProgressValue only rises, a count lower than the stored progress has no
                    // effect.
                    switch (chapterMonster.Chapter)
                    {
                        //평원,밀림,화산,설산
                        case 1: 
                            collectChapter1GuardianCount.ProgressValue = tower[chapterMonster.Chapter - 1];
                            break;
                        case 2: 
                            collectChapter2GuardianCount.ProgressValue = tower[chapterMonster.Chapter - 1];
                            break;
                        case 3: 
                            collectChapter3GuardianCount.ProgressValue = tower[chapterMonster.Chapter - 1];
                            break;
                        case 4: 
                            collectChapter4GuardianCount.ProgressValue = tower[chapterMonster.Chapter - 1];
                            break;
                        //타워
                        case 5: 
                            collectTowerGuardianCount.ProgressValue = tower[chapterMonster.Chapter - 1];
                            break;
                        case 6: 
                            collectChapter5GuardianCount.ProgressValue = tower[chapterMonster.Chapter - 1];
                            break;
                    }

                    // A chapter-17 monster sets collectChapter5GuardianCount to lastCount; in the
                    // example above that is 1.
                    if (chapterMonster.Chapter == 17)
                    {
                        collectChapter5GuardianCount.ProgressValue = lastCount;
                    }
                }
            }

            /// <summary>
            /// Recounts every owned monster and pushes the totals into all six collection quests;
            /// lower totals are ignored by ProgressValue.
            /// </summary>
            public void InitCollectMonsterCheck()
            {
                HashSet<int> hadMonster = GHGlobal.instance.userInfo.hadMonsters;
                List<int> tower = new List<int>() { 0, 0, 0, 0, 0, 0 };
                Dictionary<int, GlobalData.ChapterMonster> chapterMonsterMap = GlobalData.instance.chapterMonsterMap;

                List<int> boss = new List<int>();
                // Monsters whose normalized ID is in this list are all counted into slot 5,
                // whatever their chapter.
                boss.AddRange(new int[] 
                {
                    800065,
                    800066,
                    800067,
                    800068,
                    800069,
                    800070,
                    800071,
                    800072,
                    800073,
                    800074,
                    800075,
                    800076,
                    800077,
                    800078,
                    800079,
                    800082,
                    800154,
                    800155,
                    800156,
                    800161,
                    800162,
                    800163,
                    800270,
                    800271,
                    800272
                });


  
                foreach( int monsterID in hadMonster)
                {
                    int normalizedMonsterID = GlobalData.GetGuardianID(monsterID);

                    // Listed monsters are checked first, so one of them never also counts toward a
                    // line slot.
                    if (boss.Contains(normalizedMonsterID))
                    {
                        tower[5]++;
                    }
                    else if (chapterMonsterMap.ContainsKey(normalizedMonsterID))
                    {
                        GlobalData.ChapterMonster monster = chapterMonsterMap[normalizedMonsterID];

                        // Apart from listed monsters, only chapter-3 monsters are counted, grouped
                        // by their Line value.
                        if (monster.Chapter != 3)
                            continue;

                        int index = monster.Line - 1;

                        if (tower.Count > index)
                        {
                            tower[index]++;
                        }

                    }
                }

                for( int i = 0 ; i < tower.Count; ++i )
                {
                    switch (i)
                    {
                        //평원,밀림,화산,설산
                        case 0: collectChapter1GuardianCount.ProgressValue = tower[i]; break;
                        case 1: collectChapter2GuardianCount.ProgressValue = tower[i]; break;
                        case 2:collectChapter3GuardianCount.ProgressValue = tower[i]; break;
                        case 3: collectChapter4GuardianCount.ProgressValue = tower[i]; break;
                        case 4: collectChapter5GuardianCount.ProgressValue = tower[i]; break;
                        //타워
                        case 5: collectTowerGuardianCount.ProgressValue = tower[i]; break;
                    }
                }
            }

            /// <summary>
            /// Replaces QuestData slots for the given IDs. With updateQuestGroup 0 every known ID
            /// is loaded; otherwise only IDs whose StepGroup equals it, and the loop stops after
            /// the first such ID.
            /// </summary>
            public void InitQuestData(List<int> mainQuestIDs, int[] mainQuestProgresses, int updateQuestGroup)
            {
                for (int i = 0; i < mainQuestIDs.Count; ++i)
                {
                    if (!this.mainQuestAttributeMap.ContainsKey(mainQuestIDs[i]))
                    {
                        if (GHGlobal.ShowDebugLog)
                            Debug.Log(mainQuestIDs[i]);
                        continue;
                    }
                    GlobalData.QuestAttribute mainQuestAttribute = this.mainQuestAttributeMap[mainQuestIDs[i]];
                    // Entries from other step groups are skipped before any slot changes.
                    if (updateQuestGroup != 0 && mainQuestAttribute.StepGroup != updateQuestGroup)
                        continue;

                    // Progress for ID i is read at the same index, so mainQuestProgresses must be
                    // at least as long as mainQuestIDs.
                    int currentQuestValue = mainQuestProgresses[i];

                    // The slot is chosen by QuestType, then CategoryType (StepGroup for type 6).
                    // Each new QuestData uses the table's QuestValue as its target and i as its
                    // slot index. A later ID that maps to the same slot replaces the earlier one,
                    // and combinations not listed are ignored.
                    switch (mainQuestAttribute.QuestType)
                    {
                        case 1:       //골드, 메달 획득
                            switch (mainQuestAttribute.CategoryType)
                            {
                                case 1:
                                    getGoldMaxAmount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 2:
                                    getMedalMaxAmount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                            }
                            break;
                        case 2:       //챕터 클리어
                            switch (mainQuestAttribute.CategoryType)
                            {
                                case 1:
                                    chapter1Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 2:
                                    chapter2Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 3:
                                    chapter3Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 4:
                                    chapter4Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                // Category 13 maps to chapter 5 clear, while categories 9 to 12
                                // and 14 are the hard clears and 15 to 19 the elite clears.
                                case 13:
                                    chapter5Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 9:
                                    chapter1HardClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 10:
                                    chapter2HardClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 11:
                                    chapter3HardClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 12:
                                    chapter4HardClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 14:
                                    chapter5HardClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 15:
                                    chapter1EliteClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 16:
                                    chapter2EliteClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 17:
                                    chapter3EliteClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 18:
                                    chapter4EliteClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 19:
                                    chapter5EliteClear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                            }
                            break;
                        case 102:
                            switch(mainQuestAttribute.CategoryType)
                            {
                                case 5:
                                    tower1Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 6:
                                    tower2Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 7:
                                    tower3Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 8:
                                    tower4Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 20:
                                    tower5Clear = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                            }
                            break;
                        case 3:       //몬스터 수집
                            switch (mainQuestAttribute.CategoryType)
                            {
                                case 1:
                                    collectChapter1GuardianCount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 2:
                                    collectChapter2GuardianCount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 3:
                                    collectChapter3GuardianCount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 4:
                                    collectChapter4GuardianCount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 5:
                                    collectTowerGuardianCount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 6:
                                    collectChapter5GuardianCount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                            }
                            break;
                        case 4:     //최대 레벨 달성
                            characterMaxLevel = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                            break;
                        case 5:     //몬스터 아레나 승리
                            monsterArenaWinCount = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                            break;
                        case 6:     //챕터별 몬스터 도감 완성
                            // Type 6 is keyed by StepGroup instead of CategoryType: 18, 19, 20, 21
                            // and 29.
                            switch (mainQuestAttribute.StepGroup)
                            {
                                case 18:
                                    forestMonsterKill = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 19:
                                    desertMonsterKill = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 20:
                                    jungleMonsterKill = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 21:
                                    stoneMtMonsterKill = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                                case 29:
                                    snowMonsterKill = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                                    break;
                            }
                            break;
                        case 7:     //수호신 레벨 업
                            guardianUpgradeComplete = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                            break;
                        case 8:     //수호신 각성
                            highEvolutionComplete = new QuestData(mainQuestAttribute, currentQuestValue, mainQuestAttribute.QuestValue, i, QuestData.Kind.MainQuest);
                            break;

                    }
                    // A group update stops after the first entry that passed the group filter, so
                    // only one slot changes per call.
                    if (updateQuestGroup != 0)
                    {
                        break;
                    }
                }
            }

            /// <summary>
            /// Inverse of InitQuestData: returns the slot for a quest ID using the same type and
            /// category mapping. The slot may hold whichever quest last filled it, or still be a
            /// placeholder.
            /// </summary>
            internal QuestData GetMainQuestData(int questID)
            {
                // Null when the attribute map is missing or the ID is not in it;
                // HaveCompleteMainQuest skips these.
                if (mainQuestAttributeMap == null)
                    return null;
                if (false == mainQuestAttributeMap.ContainsKey(questID))
                    return null;
                GlobalData.QuestAttribute mainQuestAttribute = mainQuestAttributeMap[questID];
                switch (mainQuestAttribute.QuestType)
                {
                    case 1:       //골드, 메달 획득
                        switch (mainQuestAttribute.CategoryType)
                        {
                            case 1:
                                return getGoldMaxAmount;
                            case 2:
                                return getMedalMaxAmount;
                        }
                        break;
                    case 2:       //챕터 클리어
                        switch (mainQuestAttribute.CategoryType)
                        {
                            case 1:
                                return chapter1Clear;
                            case 2:
                                return chapter2Clear;
                            case 3:
                                return chapter3Clear;
                            case 4:
                                return chapter4Clear;
                            case 13:
                                return chapter5Clear;
                            case 9:
                                return chapter1HardClear;
                            case 10:
                                return chapter2HardClear;
                            case 11:
                                return chapter3HardClear;
                            case 12:
                                return chapter4HardClear;
                            case 14:
                                return chapter5HardClear;
                            case 15:
                                return chapter1EliteClear;
                            case 16:
                                return chapter2EliteClear;
                            case 17:
                                return chapter3EliteClear;
                            case 18:
                                return chapter4EliteClear;
                            case 19:
                                return chapter5EliteClear;
                        }
                        break;
                    case 3:       //몬스터 수집
                        switch (mainQuestAttribute.CategoryType)
                        {
                            case 1:
                                return collectChapter1GuardianCount;
                            case 2:
                                return collectChapter2GuardianCount;
                            case 3:
                                return collectChapter3GuardianCount;
                            case 4:
                                return collectChapter4GuardianCount;
                            case 5:
                                return collectTowerGuardianCount;
                            case 6:
                                return collectChapter5GuardianCount;
                        }
                        break;
                    case 4:     //최대 레벨 달성
                        // Before returning, progress is raised to the current MaxLevel, which may
                        // send the new value or queue it through SendToServer.
                        characterMaxLevel.ProgressValue = GHGlobal.instance.userInfo.MaxLevel;
                        return characterMaxLevel;
                    case 5:     //몬스터 아레나 승리
                        return monsterArenaWinCount;
                    case 6:     //챕터별 몬스터 도감 완성
                        switch (mainQuestAttribute.StepGroup)
                        {
                            case 18:
                                return forestMonsterKill;
                            case 19:
                                return desertMonsterKill;
                            case 20:
                                return jungleMonsterKill;
                            case 21:
                                return stoneMtMonsterKill;
                            case 29:
                                return snowMonsterKill;
                        }
                        break;
                    case 7:     //수호신 레벨 업
                        return guardianUpgradeComplete;
                    case 8:     //수호신 각성
                        return highEvolutionComplete;
                    case 102:
                        switch(mainQuestAttribute.CategoryType)
                        {
                            case 5:
                                return tower1Clear;
                            case 6:
                                return tower2Clear;
                            case 7:
                                return tower3Clear;
                            case 8:
                                return tower4Clear;
                            case 20:
                                return tower5Clear;
                        }
                        break;
                    // An unknown QuestType logs here and then falls through to the invalid-ID log
                    // below, so it produces two errors before returning null.
                    default:
                        Debug.LogError("Invaild QuestType:" + mainQuestAttribute.QuestType);
                        break;
                }
                // Reached when the type is known but its category or step group matches no slot,
                // or after the unknown-type log; the caller gets null.
                Debug.LogError("Invaild QuestID: " + questID);
                return null;
            }
        }
    }

}
