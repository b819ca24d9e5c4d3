/*
 * Holds the one shared party-play state: lobby and room membership, the room's network user list,
 * a three-line chat buffer, alarm counters and the game state that other code reads through static
 * properties. Requests go out through ServerMessage. The lobby, room-exit, friend-list and revival
 * requests pass reply callbacks that update this state, while the create, enter and status
 * requests only send, show the wait UI and switch GameStatus. The raid boss flow is a chain of
 * coroutines: LoadStageRaidBossMapCo carries actors across the scene load, LoadRaidBoss spawns the
 * boss, and ForceGameStart or another caller leads to StageRaidBossGameStart. OnEndStageRaid,
 * queued on StagePropertie.OnUnLoadExcuteOnlyOnce, tears it all down.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Server.MsgStruct;
using static Definition;

/** @file PartyPlayManager.cs
 *  @brief 블레이드 게임 로직과 벗어난 파티 플레이에 영향을 미치는 로직을 PartyPlayManager에 기술한다 */
//------------------------------------------------------------------------------
public partial class PartyPlayManager
{
    // protocol refer::
    // Definition.Protocol or PACKET definition.h

    public const int POLYMORP_GENERATED_NETWORK = 1000000000;
    public const int MAX_SUCCECSS_REWARD_COUNT = 7; // 최대 출석보상 일수
    /// <summary>
    /// Seconds that ComputePartyAlarmDelayTime adds to the current real time when it sets
    /// UsePartyAlarmTime.
    /// </summary>
    public const int ALARM_DELAY_TIME_SECONDS = 30;
    /// <summary>
    /// PartyAlarmCount is set back to this value on construction and by each of the three room
    /// create or enter requests.
    /// </summary>
    public const int MAX_PARTY_ALARM_COUNT = 3;
    /// <summary>
    /// Length of SimpleChattingText; once this many lines are held, AddChattingLine pushes the
    /// oldest one out.
    /// </summary>
    public const int MAX_CHATTING_LINE = 3;

    public int PartyAlarmCount;
    /// <summary>
    /// Stays at DateTime.MinValue until ComputePartyAlarmDelayTime sets it.
    /// </summary>
    public DateTime UsePartyAlarmTime;
    /// <summary>
    /// Cleared when a room is created or entered; if it is non-empty when the room exit succeeds,
    /// it is sent to chat again with a [Del] prefix.
    /// </summary>
    public string PartyAlarmLastMsg;

    public List<Data._STAGE_RAID_INFO_HEAD> StageRaidInfoList;
    /// <summary>
    /// Set by FindAndSetEnterStage and null when no stage matched, in which case EnterStageEndTime
    /// returns the default DateTime.
    /// </summary>
    public Data._STAGE_RAID_INFO_HEAD EnterStageInfo;
    public DateTime EnterStageStartTime;
    /// <summary>
    /// The newest line is at index 0. Empty slots hold a newline string, which Reset and
    /// RemoveChattingLine both write.
    /// </summary>
    public string[] SimpleChattingText = new string[MAX_CHATTING_LINE];
    /// <summary>
    /// Receives the whole buffer after each add or remove. It refreshes the room UI only while that
    /// UI is active, so the buffer can still change while the UI is closed.
    /// </summary>
    System.Action<string[]> cbSimpleChattingAdd = delegate(string[] p_str) {
        if (GHSingleton<PartyPlayRoomUI, PartyPlayRoomUIAttribute>.IsActive)
        {
            GHSingleton<PartyPlayRoomUI, PartyPlayRoomUIAttribute>.instance.RefreshSimpleChattingText(p_str);
        }
        return;
    };


    // LOCAL_DATA
    //---------------------------------------------------------

    private List<Client.FriendInfo> _InviteFriendList = new List<Client.FriendInfo>();

    //---------------------------------------------------------
    public CRoom RoomInfo;
    /// <summary>
    /// Created lazily by the first RewardCountResetTimeCheck call.
    /// </summary>
    private GHTime _RewardCountResetTime;
    //---------------------------------------------------------
    public bool IsEnterLobby;

    public float networkDelay;

    /// <summary>
    /// Backing field of the static GameStatus. Write it through that property so the change is
    /// logged when the dev option is on.
    /// </summary>
    public GameState gameStatus;

    public int limitUserCount;

    public int MAX_ATTEND_REWARD_COUNT = 7; // 최대 출석보상 일수

    /// <summary>
    /// Created by the static initializer, so Reset has run before first use; every static member
    /// here reads and writes this one object.
    /// </summary>
    public static readonly PartyPlayManager instance = new PartyPlayManager();

    // SINGLETON
    //---------------------------------------------------------
    private PartyPlayManager()
    {
        Reset();
        return;
    }

    /// <summary>
    /// Sets the alarm count, alarm time, lobby flag and chat buffer to their start values. It
    /// leaves the room, the user list and the game state alone.
    /// </summary>
    void Reset()
    {
        PartyAlarmCount = MAX_PARTY_ALARM_COUNT;
        UsePartyAlarmTime = DateTime.MinValue;
        IsEnterLobby = false;
        for (int i = 0; i < this.SimpleChattingText.Length; i++)
        {
            this.SimpleChattingText[i] = "\n";
        }
        return;
    }

    /// <summary>
    /// Drops the room and its members and returns to local play, but keeps IsEnterLobby as it is.
    /// </summary>
    public void DestroyRoom()
    {
        this.UserInfoList.Clear();
        this.RoomInfo = null;
        GameStatus = GameState.LocalGame;
    }

    /// <summary>
    /// Does the same clearing as DestroyRoom and also clears IsEnterLobby, so the next
    /// SendEnterLobby sends a new enter request.
    /// </summary>
    public void BannedRoom()
    {
        this.RoomInfo = null;
        GameStatus = GameState.LocalGame;
        IsEnterLobby = false;
        UserInfoList.Clear();
    }

    /// <summary>
    /// Stores the result in EnterStageInfo and returns it; an unknown cid stores null.
    /// </summary>
    public Data._STAGE_RAID_INFO_HEAD FindAndSetEnterStage(int p_RoomCid)
    {
        return EnterStageInfo = FindStageInfo(p_RoomCid);
    }

    /// <summary>
    /// Stores the caller's list reference itself, so later changes the caller makes to that list
    /// show up here.
    /// </summary>
    public void SetInviteFriend(List<Client.FriendInfo> p_List)
    {
        _InviteFriendList = p_List;
        return;
    }

    /// <summary>
    /// Must be called before FindStageInfo or GetStageRaidName, because both search this list.
    /// </summary>
    public void SetStageList(List<Data._STAGE_RAID_INFO_HEAD> p_StageList)
    {
        StageRaidInfoList = p_StageList;
        return;
    }

    /// <summary>
    /// Returns the first entry whose m_CID matches, or null if none does.
    /// </summary>
    public Data._STAGE_RAID_INFO_HEAD FindStageInfo(int p_RoomCid)
    {
        return StageRaidInfoList.Find(p => p.m_CID == p_RoomCid);
    }

    /// <summary>
    /// Looks up each room user's level in UserInfoList through FindUserInfo and skips null users
    /// and users missing there. It falls back to the local character's level when there is no room
    /// or the room is empty.
    /// </summary>
    public int GetSelectStageBossLev()
    {
        if (RoomInfo != null && 0 < RoomInfo.users.Count)
        {
            // These are sentinels; maxLev stays int.MinValue only when no user was found, which is
            // what the check below tests.
            int maxLev = int.MinValue;
            int minLev = int.MaxValue;
            for (int i = 0; i < RoomInfo.users.Count; i++)
            {
                CRoomUser roomUser = RoomInfo.users[i];
                if (roomUser == null)
                {
                    continue;
                }
                // FindUserInfo takes a long, so the room Uid is cast to match.
                CNetUserInfo netUserInfo = FindUserInfo((long)roomUser.Uid);
                if (netUserInfo == null)
                {
                    continue;
                }
                maxLev = Math.Max(maxLev, netUserInfo.character.nLev);
                minLev = Math.Min(minLev, netUserInfo.character.nLev);
            }
            // The boss level comes from the level spread of members found in UserInfoList. Spread
            // 0..2 gives max+5 (levels 10 and 12 give 17), 3..5 gives max (10 and 14 give 14),
            // above 5 gives min (10 and 20 give 10). If no user is found, the boss level follows
            // the local character's level.
            if (maxLev == int.MinValue)
            {
                return GHGlobal.instance.CurrentCharacterInfo.Level;
            }
            int calcMaxmin = maxLev - minLev;

            if (calcMaxmin <= 2)
            {
                return maxLev + 5;
            }
            else if (calcMaxmin <= 5)
            {
                return maxLev;
            }
            else
            {
                return minLev;
            }
        }
        return GHGlobal.instance.CurrentCharacterInfo.Level;
    }

    /// <summary>
    /// Returns string.Empty rather than null when no stage has this cid.
    /// </summary>
    public string GetStageRaidName(uint cid)
    {
        var info = StageRaidInfoList.Find(p => p.m_CID == cid);
        return info == null ? string.Empty : info.m_Name;
    }

    /// <summary>
    /// Example: start time T with m_PlayTime 300 gives T plus five minutes. With no stage, the
    /// default DateTime (DateTime.MinValue) is returned.
    /// </summary>
    public DateTime EnterStageEndTime()
    {
        if (EnterStageInfo == null)
        {
            return new DateTime();
        }
        return EnterStageStartTime.AddSeconds(EnterStageInfo.m_PlayTime);
    }

    /// <summary>
    /// When GHTime's ResetTimeCheck returns true, zeroes both reward counters, calls cbRefresh if
    /// one was given and returns true. Otherwise it changes nothing and returns false.
    /// </summary>
    public bool RewardCountResetTimeCheck(System.Action cbRefresh)
    {
        if (_RewardCountResetTime == null)
        {
            _RewardCountResetTime = new GHTime();
        }
        if (_RewardCountResetTime.ResetTimeCheck())
        {
            GHGlobal.instance.userInfoEXT.Data.HuntingRewardCount = 0;    // 난이도 0 입장시 보상갯수에 따른 방 제한 체크하는곳
            GHGlobal.instance.userInfoEXT.Data.ParticipationRewardCount = 0;   // 난이도 0 보상갯수

            if (cbRefresh != null)
            {
                cbRefresh();
            }
            return true;
        }

        return false;
    }

    public void ComputePartyAlarmDelayTime()
    {
        this.UsePartyAlarmTime = GHGlobal.GetCurrentRealDateTime().AddSeconds(ALARM_DELAY_TIME_SECONDS);
        return;
    }

    //---------------------------------------------------------
    public List<CNetUserInfo> UserInfoList = new List<CNetUserInfo>();

    /// <summary>
    /// Replaces an existing entry with the same uid in place, or else appends the new entry and
    /// sorts by uid. A null argument is ignored. Example: with uids 5 and 9 held, adding 7 gives 5,
    /// 7, 9; adding another 9 swaps that entry and keeps the order.
    /// </summary>
    public void AddNetUserInfo(CNetUserInfo p_NetUserInfo)
    {
        if (p_NetUserInfo == null)
        {
            return;
        }
        bool isAddNew = false;
        for (int i = 0; i < this.UserInfoList.Count; i++)
        {
            if (this.UserInfoList[i] == null)
            {
                continue;
            }
            if (this.UserInfoList[i].uid == p_NetUserInfo.uid)
            {
                this.UserInfoList[i] = p_NetUserInfo;
                // The flag is true on replacement, so only a real addition leads to the sort.
                isAddNew = true;
                break;
            }
        }
        if (isAddNew == false)
        {
            this.UserInfoList.Add(p_NetUserInfo);
            // The order matters later: LoadStageRaidBossMapCo uses a hunter's index in this list
            // to pick its offset from GHStage.networkActorPos, so uid order decides where each
            // member spawns.
            this.UserInfoList.Sort((p1, p2) =>
            {
                return p1.uid.CompareTo(p2.uid);
            });
        }
        return;
    }

    /// <summary>
    /// Returns the first entry with this uid, or null.
    /// </summary>
    public CNetUserInfo FindUserInfo(long UID)
    {
        return this.UserInfoList.Find(p => p.uid == UID);
    }
    //---------------------------------------------------------
    //---------------------------------------------------------
    public void AddChattingLine(string p_str)
    {
        // Shifts every line down one slot from the end, so the last line falls off, then writes
        // the new line at index 0 and notifies the UI. Example with A, B, C: adding D gives D, A,
        // B.
        if (this.SimpleChattingText.Length <= 0)
        {
            return;
        }
        // Walking from the end keeps each slot's old value until that value has been copied into
        // the next slot.
        for (int i = this.SimpleChattingText.Length - 1; i >= 0; i--)
        {
            int prevID = i - 1;
            if (prevID >= 0)
            {
                this.SimpleChattingText[i] = this.SimpleChattingText[prevID];
            }
        }
        this.SimpleChattingText[0] = p_str;
        if (cbSimpleChattingAdd != null)
        {
            cbSimpleChattingAdd(this.SimpleChattingText);
        }
        return;
    }

    /// <summary>
    /// Clears each line containing p_str and pulls the later lines up to close the gap, then
    /// notifies the UI. Example: removing B from A, B, C gives A, C and a newline slot.
    /// </summary>
    public void RemoveChattingLine(string p_str)
    {
        if (this.SimpleChattingText.Length <= 0)
        {
            return;
        }
        for (int i = 0; i < this.SimpleChattingText.Length; i++)
        {
            // Contains, not equality, so any line that holds p_str as a substring is removed.
            if (this.SimpleChattingText[i].Contains(p_str))
            {
                this.SimpleChattingText[i] = "\n";
                bool isMove = false;
                for (int j = i, k = i + 1; k < this.SimpleChattingText.Length; j++, k++)
                {
                    this.SimpleChattingText[j] = this.SimpleChattingText[k];
                    this.SimpleChattingText[k] = "\n";
                    isMove = true;
                }
                if (isMove)
                {
                    // Index i now holds the line pulled up from i + 1, so it is checked again; two
                    // matching lines in a row are both removed this way.
                    i--;
                }
            }
        }
        if (cbSimpleChattingAdd != null)
        {
            cbSimpleChattingAdd(this.SimpleChattingText);
        }
        return;
    }
    //---------------------------------------------------------

    public class KeepActorStatus
    {
        /// <summary>
        /// Command counters kept per actor id; GetActorStatus creates them on demand.
        /// </summary>
        public int commandIndex;
        public int attackCommandIndex;

    }

    /// <summary>
    /// Keyed by actor id and cleared by OnEndStageRaid; the capacity of 3 only sizes the table at
    /// the start.
    /// </summary>
    readonly Dictionary<long, KeepActorStatus> keepActorStatusMap = new Dictionary<long, KeepActorStatus>(3);

    /// <summary>
    /// Returns the stored status for id and adds a zeroed one on the first request, so callers
    /// share one object per id until OnEndStageRaid clears the map.
    /// </summary>
    public static KeepActorStatus GetActorStatus(long id)
    {
        if (instance == null)
        {
            return null;
        }

        if (!instance.keepActorStatusMap.ContainsKey(id))
        {
            instance.keepActorStatusMap[id] = new KeepActorStatus();
        }

        return instance.keepActorStatusMap[id];
    }

    public int commandIndex = 1;

    /// <summary>
    /// True in every state other than LocalGame, including room waiting states such as
    /// WaitMasterStartSignal, not only during play.
    /// </summary>
    static public bool IsNetworkGameMode
    {
        get
        {
            return GameStatus != GameState.LocalGame;
        }
    }

    /// <summary>
    /// True only in Playing; use IsNetworkGameMode to cover any network state.
    /// </summary>
    static public bool IngNetworkGame
    {
        get
        {
            bool isNetworkPlaying = GameStatus == GameState.Playing;
            return isNetworkPlaying;
        }
    }

    /// <summary>
    /// The getter falls back to LocalGame when instance is null. The setter writes
    /// instance.gameStatus directly.
    /// </summary>
    static public GameState GameStatus
    {
        get
        {
            return instance == null ? GameState.LocalGame : instance.gameStatus;
        }

        set
        {
            if (GHGlobal.DevOption[DevOptionType.ShowGameStateLog])
            {
                // The format puts the time first and the new state second.
                UnityEngine.Debug.LogWarning(string.Format("{1} RoomStatus : {0}", value, DateTime.Now.ToShortTimeString()));
            }
            instance.gameStatus = value;
        }
    }

    //---------------------------------------------------------
    // 서버와 접속종료시 정보 엔티티 초기화
    static public void ClearNetworkRoomInfo()
    {
        // A new list is assigned rather than the old one cleared, so any reference to the old list
        // held elsewhere keeps its entries.
        instance.UserInfoList = new List<CNetUserInfo>();
    }

    //---------------------------------------------------------
    // !!![CG] 레이드 보스대전 START!!!
    public void LoadStageRaidBossMap(Data._STAGE_RAID_INFO_HEAD stageRaidInfo)
    {
        // The coroutine runs on GHGlobal.instance, so it lives with that object.
        GHGlobal.instance.StartCoroutine(LoadStageRaidBossMapCo(stageRaidInfo));
    }

    /// <summary>
    /// Spawns the boss from raidBossAttributeMap by m_BossID, loading its asset bundle first when
    /// needed, and copies the boss stats into GHGlobal.raidBoss. It turns all players and guardians
    /// toward the spawn point and idles the living ones, then notifies the server. After that it
    /// waits for the idle-animation and camera flags and starts the camera walk and ForceGameStart.
    /// </summary>
    System.Collections.IEnumerator LoadRaidBoss(Data._STAGE_RAID_INFO_HEAD stageRaidInfo)
    {
        // 보스 소환
        GlobalData.RaidBossAttribute raidBossAttribute = GlobalData.instance.raidBossAttributeMap[(int)(stageRaidInfo.m_BossID)];
        GHGlobal.remainedRaidBossHp = (int)(stageRaidInfo.m_Boss_HP);
        string prefabName = raidBossAttribute.PrefabName;

        if (prefabName.Contains("Robot"))
        {
            GHCameraMove.instance.MinimumZoomDistance = 32f;
        }

        if (BundleManager.IsVersionAssetBundle(prefabName) == false)
        {
            yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));
        }

        GameObject monsterType = (GameObject)MonsterList.LoadResource(prefabName, Vector3.zero);
        RaidBossFSM boss = monsterType.GetComponent<RaidBossFSM>();
        boss.isBoss = true; // ALL TYPE 보스 : true
        boss.raidBossAttribute = raidBossAttribute;
        boss.SetCurrentLevel(StageRaidManager.instance.scalingLevel);
        // Network id is m_BossID times 10000; boss id 3 gives 30000.
        boss.NetworkID = stageRaidInfo.m_BossID * 10000;

        // 잔여 보스 체력 설정
        GHGlobal.remainedRaidBossHp = (int)(stageRaidInfo.m_Boss_HP);
        // Cleared first, so any fields not set below start from their cleared values.
        GHGlobal.instance.raidBoss.Clear();
        GHGlobal.instance.raidBoss.m_BossAtk = (int)(stageRaidInfo.m_Boss_Atk);
        GHGlobal.instance.raidBoss.m_BossHP = (int)(stageRaidInfo.m_Boss_HP);
        GHGlobal.instance.raidBoss.m_BossDef = (int)(stageRaidInfo.m_Boss_Def);

        if (IsNetworkGameMode == true)
        {
            boss.SetNetworkActor(null, false);
        }

        Vector3 pos = BossRaidSpawnPoint.GetPosition(BossRaidSpawnPoint.SpawnType.Boss, true);
        boss.transform.position = pos;
        StageRaidManager.StopPlayerAndGuardian();
        for (int i = 0; i < Player.AllPlayers.Count; i++)
        {
            Player p = Player.AllPlayers[i];
            p.transform.LookAt(pos);
            p.moveControll.LastLookAt = -p.transform.forward;
            if (p.state != Attackable.State.Die)
            {
                p.SetStateIdle();
            }
            for (int j = 0; j < p.helperGuardians.Length; j++)
            {
                if (p.helperGuardians[j] != null)
                {
                    p.helperGuardians[j].transform.LookAt(pos);
                    if (p.helperGuardians[j].state != Attackable.State.Die)
                    {
                        p.helperGuardians[j].Play_IdleAnimation();
                    }
                }
            }
        }
        // Sent as soon as the boss is placed, before the entry animation starts.
        StageRaidManager.instance.SendStageRaidBosssSceneLoadComplete();
        GHStage.instance.StartCoroutine(RaidBossAnimationPlayer.Init());
        // Both waits poll once per frame with no timeout; the coroutine stays here until each flag
        // turns true.
        while (RaidBossAnimationPlayer.isIngBossIdleAnimation == false)
        {
            yield return null;
        }
        while (GHCameraMove.instance.GetisLiveCameraMove() == false)
        {
            yield return null;
        }

        // Stored so that ForceGameStart and RaidBossStartCo can wait on this same coroutine; both
        // poll until it is non-null.
        raidCameraWalkAnimationCoroutine = GHStage.instance.StartCoroutine(RaidBossAnimationPlayer.RaidCameraWalkAnimation());

        // 보스 대전 강제 실행 안하면 또 어쩔 건데
        GHStage.instance.StartCoroutine(ForceGameStart());
    }

    /// <summary>
    /// Null until LoadRaidBoss starts the camera walk, and set back to null by OnEndStageRaid.
    /// </summary>
    UnityEngine.Coroutine raidCameraWalkAnimationCoroutine = null;

    /// <summary>
    /// Waits for the camera walk to finish before its five-second window starts. If GameStatus
    /// becomes Playing in that time, it ends without doing anything.
    /// </summary>
    System.Collections.IEnumerator ForceGameStart()
    {
        while (raidCameraWalkAnimationCoroutine == null)
        {
            yield return null;
        }
        yield return raidCameraWalkAnimationCoroutine;

        // 이 시점에 호스트 신호가 도달하지 않으면 시작 신호를 보낸다 
        float waitEndTime = Time.realtimeSinceStartup + 5;
        // realtimeSinceStartup ignores Time.timeScale, so a paused or slowed game still times out
        // after five seconds.
        while(Time.realtimeSinceStartup < waitEndTime)
        {
            if (GameStatus == GameState.Playing)
            {
                yield break; // 이미 게임 시작된 경우 맞으면 아웃
            }
            yield return null;
        }

        // Both the server message and the local start happen here; an earlier switch to Playing
        // skips both.
        ServerMessage.instance.StartGame();
        if (instance != null)
        {
            instance.StageRaidBossGameStart();
        }
    }

    /// <summary>
    /// Waits for the same camera walk coroutine as ForceGameStart, then reports ready-to-play to
    /// the server. The debug line is logged only when Is.PcsPC is set.
    /// </summary>
    public System.Collections.IEnumerator RaidBossStartCo()
    {
        while (raidCameraWalkAnimationCoroutine == null)
        {
            yield return null;
        }
        yield return raidCameraWalkAnimationCoroutine;

        if (Is.PcsPC)
        {
            UnityEngine.Debug.LogWarning("[boss]플레이어 움직임 가능하게 하자. 보스와 가디언들 Fsm시작 시키자.");
        }
        StageRaidManager.instance.SendStageRaidBosssReadyToPlay();
    }

    /// <summary>
    /// Sets Playing first, which also ends any ForceGameStart wait still running. It then starts
    /// every monster's main FSM and puts auto-control hunters and offline network players into auto
    /// mode.
    /// </summary>
    public void StageRaidBossGameStart()
    {
        GameStatus = GameState.Playing;
        GHStage.IsFight = true;

        for (int i = 0; i < MonsterFSM.monsters.Count; i++)
        {
            MonsterFSM monster = MonsterFSM.monsters[i];
            monster.StartCoroutine(monster.StartMainFSM());
        }
        
        for (int i = 0; i < Player.AllPlayers.Count; i++)
        {
            Player p = Player.AllPlayers[i];
            if (p.HunterType == Player.HunterTypeEnum.AutoControl ||
                (p.IsNetworkActor && p.IsOfflineActor))
            {
                p.SetAutoControlMode(true, false, true);
            }
        }

        // Unity's bool check skips this when there is no button; the effect follows
        // GHGlobal.AutoControlMode.
        if (AutoControlButton.instance)
        {
            AutoControlButton.instance.SetActiveEffect(GHGlobal.AutoControlMode);
        }
    }
    /// <summary>
    /// Destroys the players and allies that were kept with DontDestroyOnLoad, which would otherwise
    /// persist into later scenes. It then clears the network actor lists, boss stats, room and
    /// lobby state, actor statuses and the camera coroutine, and returns to LocalGame.
    /// </summary>
    public void OnEndStageRaid()
    {
        for (int i = 0; i < dontDestroyItems.Count; i++)
        {
            Attackable item = dontDestroyItems[i];
            // Unity's overloaded null check treats destroyed objects as null, so items that are
            // already gone are skipped.
            if (item == null || item.gameObject == null)
            {
                continue;
            }
            UnityEngine.Object.Destroy(item.gameObject);
        }

        StagePropertie.prevStagePropertieInfo.isSetThisPropertieInfo = false;
        MonsterFSM.NetworkMonsters.Clear();
        Player.NetworkPlayer.Clear();
        GHGlobal.instance.raidBoss.Clear();
        RoomInfo = null;
        IsEnterLobby = false;
        UserInfoList.Clear();
        keepActorStatusMap.Clear();
        GameStatus = GameState.LocalGame;
        raidCameraWalkAnimationCoroutine = null;
    }

    /// <summary>
    /// Objects carried across the raid scene load; filled by LoadStageRaidBossMapCo and destroyed
    /// by OnEndStageRaid.
    /// </summary>
    List<Attackable> dontDestroyItems = new List<Attackable>();
    /// <summary>
    /// Sets the stage properties for the raid and loads the scene bundle, then keeps every player
    /// and every allied monster alive across LoadLevel. In the new scene it places them at the
    /// player spawn point with per-user offsets, fixes the first guardian's icon or HP, clears
    /// monster spawn objects and memory, and finally runs LoadRaidBoss.
    /// </summary>
    public System.Collections.IEnumerator LoadStageRaidBossMapCo(Data._STAGE_RAID_INFO_HEAD stageRaidInfo)
    {
        string scene = stageRaidInfo.m_BossRaidScene;
        StagePropertie.SetCurrentDungeonStagePropertieInfo((int)stageRaidInfo.m_CID, GHGlobal.GameMode.StageRaidBoss);
        yield return GHGlobal.instance.StartCoroutine(BundleManager.instance.LoadSceneBundleCo(scene));


        // Cleared first so that objects from an earlier raid are not carried again.
        dontDestroyItems.Clear();
        for (int i = 0; i < Player.AllPlayers.Count; i++)
        {
            Player p = Player.AllPlayers[i];
            if (p == null || p.gameObject == null)
            {
                continue;
            }
            dontDestroyItems.Add(p);
            p.playerAttackBase.RestorePropertiesAndRestoreKeyState();
        }
        for (int i = 0; i < MonsterFSM.monsters.Count; i++)
        {
            MonsterFSM monster = MonsterFSM.monsters[i];
            // Only monsters with isAlly set are carried over; the others unload with the old
            // scene.
            if (monster == null || monster.gameObject == null || monster.isAlly == false)
            {
                continue;
            }
            dontDestroyItems.Add(monster);
        }        
        for (int i = 0; i < dontDestroyItems.Count; i++)
        {
            Attackable item = dontDestroyItems[i];
            UnityEngine.Object.DontDestroyOnLoad(item.gameObject);
        }
      
        SceneLoader.OnUnloadStopCoroutine();
        Application.LoadLevel(scene);
        yield return null;
        StagePropertie.OnUnLoadExcuteOnlyOnce.Add(delegate ()
        {
            OnEndStageRaid();
        });
        // The player spawn point is read one frame after LoadLevel. Application.LoadLevel completes at
        // the end of the frame, so this lookup runs once the new scene is active.
        Vector3 position = BossRaidSpawnPoint.GetPosition(BossRaidSpawnPoint.SpawnType.Player, false);
        for (int i = 0; i < dontDestroyItems.Count; i++)
        {
            Attackable item = dontDestroyItems[i];
            if (item == null || item.gameObject == null)
            {
                continue;
            }
            Vector3 offset = Vector3.zero;
            // Hunters take the offset at their own UserInfoList index. Guardians take their
            // owner's offset plus (1, 0, 1). Other kinds only log and stay at the spawn point.
            // Example: an owner at index 1 with networkActorPos[1] = (2, 0, 0) puts the guardian
            // at spawn plus (3, 0, 1).
            switch (item.kind)
            {
                case Attackable.Kind.Hunter:
                    {
                        Player p = item as Player;
                        int idx = this.UserInfoList.FindIndex(x => x.character.eid == p.NetworkID);
                        // FindIndex returns -1 when no user matches the hunter's NetworkID, and
                        // the index can also be past the end of networkActorPos; in both cases the
                        // offset stays zero.
                        if (GHStage.networkActorPos.Length > idx && idx >= 0)
                        {
                            offset = GHStage.networkActorPos[idx];
                        }
                        p.SetNetworkVector(0, 0);
                    }
                    break;
                case Attackable.Kind.Guardian:
                    {
                        MonsterFSM guardian = item as MonsterFSM;
                        Player p = guardian.OwnerPlayer;
                        // A guardian without an owner uses index 0.
                        int idx = 0;
                        if (p)
                        {
                            idx = this.UserInfoList.FindIndex(x => x.character.eid == p.NetworkID);
                        }
                        if (GHStage.networkActorPos.Length > idx && idx >= 0)
                        {
                            offset = GHStage.networkActorPos[idx];
                        }
                        offset = offset + new Vector3(1, 0, 1);
                    }
                    break;
                case Attackable.Kind.Prop:
                case Attackable.Kind.Door:
                default:
                    Debug.Log(string.Format("정의되지 않은 타입입니다. {0}", item.kind));
                    break;
            }
            item.ForceMovePositoin(position + offset);
        }
        // When the selected player's first guardian is missing or dead, the icon shader is set to
        // null and then to GrayWithAlpha one frame later. Otherwise the guardian's HP is set to
        // its current HitPoint.
        if (Player.SelectPlayer.helperGuardians[0] == null ||
            Player.SelectPlayer.helperGuardians[0].state == Attackable.State.Die)
        {
            GHStage.instance.helperGuardians[0].guardianIcon.shader = null;

            yield return null;
            GHStage.instance.helperGuardians[0].guardianIcon.shader
                = StagePropertie.GrayWithAlpha;
        }
        else
        {
            GHStage.instance.helperGuardians[0].guardian.SetHP(GHStage.instance.helperGuardians[0].guardian.HitPoint);
        }

        for (int i = 0; i < MonsterFSM.monsters.Count; i++)
        {
            MonsterFSM monster = MonsterFSM.monsters[i];
            if (monster == null)
            {
                continue;
            }
            monster.DestroySpawnObjects();
        }
        GHGlobal.MemoryClear();

        // This coroutine ends only after LoadRaidBoss has finished.
        yield return GHGlobal.instance.StartCoroutine(LoadRaidBoss(stageRaidInfo));
    }

    // 방에서 특정 상태의 유저 카운트
    private int MemberStateCount(UserState p_CheckState)
    {
        // Counts UserInfoList entries in the given state. Offline users are included here, unlike
        // in GetUserInfoDiffenceState.
        int calcCount = UserInfoList.FindAll(x => x.userState == p_CheckState).Count;
        return calcCount;
    }

    /// <summary>
    /// Returns online users that are not in the given state; with StagePlay, for example, these are
    /// the members that have not reached play yet.
    /// </summary>
    public List<CNetUserInfo> GetUserInfoDiffenceState(UserState p_CheckState)
    {
        return UserInfoList.FindAll(x => x.userState != p_CheckState && x.IsOfflineUser == false);
    }

    /// <summary>
    /// The two-state form leaves out users in either state, and offline users as well.
    /// </summary>
    public List<CNetUserInfo> GetUserInfoDiffenceState(UserState p_CheckState
                                                     , UserState p_CheckState1)
    {
        return UserInfoList.FindAll(x => x.userState != p_CheckState 
                                      && x.userState != p_CheckState1
                                      && x.IsOfflineUser == false);
    }

    // 방에 속한 맴버들의 로딩이 종료됐는지 체크한다
    public bool IsStageReadyCompleteAll()
    {
        // Precondition: RoomInfo and RoomInfo.users are set, because these checks only log.
        if (RoomInfo == null)
        {
            UnityEngine.Debug.LogError("RoomInfo == null");
        }
        if (RoomInfo.users == null)
        {
            UnityEngine.Debug.LogError("RoomInfo.users == null");
        }
        // Compares room users with LOAD status in RoomInfo against UserInfoList members in
        // StagePlay. The two lists are counted separately. Example: 3 and 3 give true, 3 and 2
        // give false, and 0 and 0 also give true.
        int stageLoadCount = GetStatusCount(ROOM_USER_STATUS.ROOM_USER_STATUS_LOAD);         // 총방인원
        int stagePlayCount = MemberStateCount(UserState.StagePlay);     // 작업완료
        return stageLoadCount == stagePlayCount;
    }

    /// <summary>
    /// Counts RoomInfo.users that have the given server status.
    /// </summary>
    private int GetStatusCount(ROOM_USER_STATUS checkStatus)
    {
        int statusCount = RoomInfo.users.FindAll(x => x.Status == checkStatus).Count;
        return statusCount;
    }

    // 방에 속한 맴버들의 로딩이 종료됐는지 체크한다
    public bool IsBossStageReadyCompleteAll()
    {
        if (RoomInfo == null)
        {
            UnityEngine.Debug.LogError("RoomInfo == null");
        }
        if (RoomInfo.users == null)
        {
            UnityEngine.Debug.LogError("RoomInfo.users == null");
        }
        int stageLoadCount = GetStatusCount(ROOM_USER_STATUS.ROOM_USER_STATUS_LOAD); // 총방인원
        // Members already at BossAnimationEnd still count as loaded, so the check stays true after
        // some members move on to the later state.
        int stageCompleteCount = MemberStateCount(UserState.BossStageLoadComplete)         // 작업완료
                               + MemberStateCount(UserState.BossAnimationEnd);             // 입장 애니메이션 완료
        return stageLoadCount == stageCompleteCount;
    }

    public bool IsAllComplteBossAnimationEnd()
    {
        if (RoomInfo == null)
        {
            UnityEngine.Debug.LogError("RoomInfo == null");
        }
        if (RoomInfo.users == null)
        {
            UnityEngine.Debug.LogError("RoomInfo.users == null");
        }
        int stageLoadCount = GetStatusCount(ROOM_USER_STATUS.ROOM_USER_STATUS_LOAD); // 총방인원
        // Stricter than IsBossStageReadyCompleteAll: only BossAnimationEnd counts here.
        int stageCompleteCount = MemberStateCount(UserState.BossAnimationEnd);             // 입장 애니메이션 완료
        return stageLoadCount == stageCompleteCount;
    }

    // 방에 속한 맴버의 상태를 변경
    public void SetMemberState(long p_UserUID, UserState p_ChangeState)
    {
        // An unknown uid only logs a warning and changes nothing.
        CNetUserInfo netUserInfo = UserInfoList.Find(p => p.uid == p_UserUID);
        if (netUserInfo == null)
        {
            UnityEngine.Debug.LogWarning(string.Format("netUserInfo == null ::{0}", p_UserUID, UserInfoList.Count));
            return;
        }
        netUserInfo.userState = p_ChangeState;
        return;
    }

    /// <summary>
    /// Per-member progress that SetMemberState sets and the readiness checks count.
    /// </summary>
    public enum UserState
    {
        None,
        Ready,
        IngStageLoad,
        StagePlay,
        IngBossLoad,
        BossStageLoadComplete,
        BossAnimationEnd,
        Disconnect,
    }
    //---------------------------------------------------------
    // NETWORK
    //---------------------------------------------------------

    public void SendEnterLobby(System.Action p_cbEnterLobby)
    {
        // When party play is switched off globally, the maintenance UI is shown and the callback
        // is never called.
        if (GHGlobal.instance.PartyPlay == false)  // CONFIG GLOVAL OPEN CHK
        {
            MenuBtnUI.ShowMaintainance();
            return;
        }
        // Already in the lobby: the callback runs at once and no request is sent.
        if (IsEnterLobby)
        {
            if (p_cbEnterLobby != null)
            {
                p_cbEnterLobby();
            }
            return;
        }
        if (GHSingleton<PartyPlayRoomUI, PartyPlayRoomUIAttribute>.IsActive)
        {
            GHSingleton<PartyPlayRoomUI, PartyPlayRoomUIAttribute>.instance.gameObject.SetActive(false);
        }
        SMESSAGE_REQUEST_NET_ENTER_LOBBY sendServerData = new SMESSAGE_REQUEST_NET_ENTER_LOBBY();
        // The reply handler ignores the payload. IsEnterLobby turns true only when the reply
        // arrives, so a call made before then sends another request.
        ServerMessage.instance.SendToServer(sendServerData, Protocol.CGNETMESSAGE_RESULT_NET_ENTER_LOBBY,
        delegate (byte[] rByte)
        {
            IsEnterLobby = true;
            if (p_cbEnterLobby != null)
            {
                p_cbEnterLobby();
            }
            return;
        }
        , true);      // isWaitResult
        return;
    }

    public void SendExitLobby(System.Action p_cbExitLobby)
    {
        // GameStatus becomes LocalGame before anything else, even when no request is sent.
        GameStatus = GameState.LocalGame;
        if (IsEnterLobby == false)
        {
            if (p_cbExitLobby != null)
            {
                p_cbExitLobby();
            }
            return;
        }
        SMESSAGE_REQUEST_NET_EXIT_LOBBY sendServerData = new SMESSAGE_REQUEST_NET_EXIT_LOBBY();
        ServerMessage.instance.SendToServer(sendServerData, Protocol.CGNETMESSAGE_RESULT_NET_EXIT_LOBBY,
        delegate (byte[] rByte)
        {
            // Lobby members are cleared only when the server replies.
            IsEnterLobby = false;
            UserInfoList.Clear();
            if (p_cbExitLobby != null)
            {
                p_cbExitLobby();
            }
            return;
        }
        , true);      // isWaitResult
        return;
    }

    // 방의 주장, 방장은 STAGE스테이지 대기상태가 된다
    public void SendCreateRoom(uint cid, int maxuser)
    {
        // Starts a fresh room session before sending: shows the wait UI, resets the alarm count
        // and last message, forgets past invites and enters WaitMasterStartSignal. No reply
        // callback is passed.
        SMESSAGE_REQUEST_NET_CREATE_ROOM sendServerData = new SMESSAGE_REQUEST_NET_CREATE_ROOM();
        sendServerData.cid = cid;
        sendServerData.maxuser = maxuser;
        ServerMessage.instance.ShowPartyPlayWaitUI(true, GetLoc.Get("_WaitPartyPlayCreateRoom_"));
        PartyAlarmCount = MAX_PARTY_ALARM_COUNT;
        _InviteFriendList.Clear();
        PartyAlarmLastMsg = string.Empty;
        GameStatus = GameState.WaitMasterStartSignal;
        ServerMessage.instance.SendToServer(sendServerData);
    }

    public void SendEnterRoom(uint eid)
    {
        // Goes through SendEnterLobby, so the room request is sent once lobby entry succeeds, or
        // at once when already in the lobby. Unlike the other two room requests, this one keeps
        // _InviteFriendList.
        SendEnterLobby(delegate ()
        {
            SMESSAGE_REQUEST_NET_ENTER_ROOM sendServerData = new SMESSAGE_REQUEST_NET_ENTER_ROOM();
            sendServerData.roomid = eid;
            ServerMessage.instance.ShowPartyPlayWaitUI(true, GetLoc.Get("_PartyEnterRoom_"));
            PartyAlarmCount = MAX_PARTY_ALARM_COUNT;
            PartyAlarmLastMsg = string.Empty;
            GameStatus = GameState.WaitMasterStartSignal;
            ServerMessage.instance.SendToServer(sendServerData);
        });
    }

    public void SendEnterRandomRoom(uint cid, int maxuser)
    {
        // Same setup as SendCreateRoom, with a different request and wait message.
        SMESSAGE_REQUEST_NET_ENTER_RANDOM_ROOM sendServerData = new SMESSAGE_REQUEST_NET_ENTER_RANDOM_ROOM();
        sendServerData.cid = cid;
        sendServerData.maxuser = maxuser;
        ServerMessage.instance.ShowPartyPlayWaitUI(true, GetLoc.Get("_PartyMathing_"));
        PartyAlarmCount = MAX_PARTY_ALARM_COUNT;
        PartyAlarmLastMsg = string.Empty;
        _InviteFriendList.Clear();
        GameStatus = GameState.WaitMasterStartSignal;
        ServerMessage.instance.SendToServer(sendServerData);
    }

    public void SendExitRoom(System.Action p_cbExitRoom)
    {
        // Leaves network mode right away; with no room, the callback runs without a request.
        GameStatus = GameState.LocalGame;
        if (RoomInfo == null)
        {
            if (p_cbExitRoom != null)
            {
                p_cbExitRoom();
            }
            return;
        }

        SMESSAGE_REQUEST_NET_EXIT_ROOM sendServerData = new SMESSAGE_REQUEST_NET_EXIT_ROOM();
        ServerMessage.instance.SendToServer(sendServerData, Protocol.CGNETMESSAGE_RESULT_NET_EXIT_ROOM,
        delegate (byte[] rByte)
        {
            RoomInfo = null;
            // A stored alarm message is sent again with a [Del] prefix on the JoinWaitRoom chat
            // channel.
            if (!string.IsNullOrEmpty(PartyAlarmLastMsg))
            {
                string system_msg = string.Format("[Del]{0}", PartyAlarmLastMsg);
                ServerMessage.instance.SendChatMessage(system_msg, (byte)ChatKind.JoinWaitRoom);
            }
            if (p_cbExitRoom != null)
            {
                p_cbExitRoom();
            }
            return;
        }
        , true);      // isWaitResult
        return;
    }

    public void SendStatus(ROOM_COMMAND p_RoomState, ulong p_KickUserUID = 0)
    {
        // p_KickUserUID defaults to 0 and carries the kicked user only for ROOM_COMMAND_KICK. Each
        // listed command shows its own wait message; any other command is sent with no wait UI.
        SMESSAGE_REQUEST_NET_STATUS sendServerData = new SMESSAGE_REQUEST_NET_STATUS();
        sendServerData.command = (ushort)p_RoomState;
        sendServerData.uid = p_KickUserUID;      // 강퇴 유저 UID, 그외에는 0
        switch (p_RoomState)
        {
            case ROOM_COMMAND.ROOM_COMMAND_NOT_READY:
                ServerMessage.instance.ShowPartyPlayWaitUI(true, GetLoc.Get("_WaitNotReady_"));
                break;
            case ROOM_COMMAND.ROOM_COMMAND_READY:
                ServerMessage.instance.ShowPartyPlayWaitUI(true, GetLoc.Get("_WaitReady_"));
                break;
            case ROOM_COMMAND.ROOM_COMMAND_KICK:
                ServerMessage.instance.ShowPartyPlayWaitUI(true, GetLoc.Get("_WaitKick_"));
                break;
            case ROOM_COMMAND.ROOM_COMMAND_CLOSE:
                ServerMessage.instance.ShowPartyPlayWaitUI(true, GetLoc.Get("_WaitClose_"));
                break;
            case ROOM_COMMAND.ROOM_COMMAND_OPEN:
                ServerMessage.instance.ShowPartyPlayWaitUI(true, GetLoc.Get("_WaitOpen_"));
                break;
        }
        ServerMessage.instance.SendToServer(sendServerData);
    }

    public void SendUserInfo()
    {
        SMESSAGE_REQUEST_NET_USER_INFO_SERVER sendServerData = new SMESSAGE_REQUEST_NET_USER_INFO_SERVER();
        ServerMessage.instance.SendToServer(sendServerData);
    }

    public void SendGetFriendList(System.Action<List<Client.FriendInfo>> p_cbFrindList)
    {
        // The reply carries friend UIDs. Each is skipped if already invited and otherwise kept
        // only when it is found in GHGlobal.friendInfos, so the callback gets FriendInfo objects
        // in reply order.
        SMESSAGE_REQUEST_FRIEND_CONNECT_CHK sendServerData = new SMESSAGE_REQUEST_FRIEND_CONNECT_CHK();
        ServerMessage.instance.SendToServer(sendServerData, Protocol.CGNETMESSAGE_REQUEST_CHALLENGE_FRIEND,
        delegate (byte[] rByte)
        {
            SMESSAGE_RESULT_FRIEND_CONNECT_CHK sendToMsg = new SMESSAGE_RESULT_FRIEND_CONNECT_CHK(rByte);

            List<Client.FriendInfo> calcList = new List<Client.FriendInfo>(sendToMsg.list.Count);

            for (int i = 0; i < sendToMsg.list.Count; i += 1)
            {
                // 초대는 한번만 가능하게 목록 캐싱
                Client.FriendInfo invited = _InviteFriendList.Find(p => p.friendUID == sendToMsg.list[i]);
                if (invited != null)
                {
                    continue;
                }
                Client.FriendInfo friendInfo = GHGlobal.instance.friendInfos.Find(p => p.friendUID == sendToMsg.list[i]);
                if (friendInfo != null)
                {
                    calcList.Add(friendInfo);
                }

            }
            if (p_cbFrindList != null)
            {
                p_cbFrindList(calcList);
            }
            return;
        }
        , true);
        return;
    }

    public void SendInviteFriend(List<Client.FriendInfo> p_FrindList)
    {
        // Nothing is sent for an empty list or when not in a room. Otherwise the list becomes
        // _InviteFriendList, which SendGetFriendList then filters out.
        if (p_FrindList.Count <= 0)
        {
            return;
        }
        if (this.RoomInfo == null)
        {
            return;
        }
        this.SetInviteFriend(p_FrindList);
        SMESSAGE_FRIEND_ROOM_INVITATION sendServerData = new SMESSAGE_FRIEND_ROOM_INVITATION();
        sendServerData.roomcid = this.RoomInfo.roomCid;
        sendServerData.roomeid = this.RoomInfo.roomEid;
        for (int i = 0; i < p_FrindList.Count; i++)
        {
            sendServerData.list.Add(p_FrindList[i].friendUID);
        }
        ServerMessage.instance.SendToServer(sendServerData);
        return;
    }
    /// <summary>
    /// Asks the server to revive p_Target in the current room; RoomInfo must be set. On reply, a
    /// nonzero p_UseCrystal is taken from UserCrystal (50 turns 120 into 70), while zero uses a
    /// revive stone instead; then p_callBack runs.
    /// </summary>
    public void SendPartyPlayStageRevival(uint p_Target, uint p_UseCrystal, System.Action p_callBack = null)
    {
        SMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL sendMessage = new SMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL();
        sendMessage.roomEid = this.RoomInfo.roomEid;
        sendMessage.target = p_Target;
        sendMessage.useCrystal = p_UseCrystal;
        ServerMessage.instance.SendToServer(sendMessage, Definition.Protocol.CGNETMESSAGE_RESULT_NET_STAGE_RAID_REVIVAL
            , delegate (byte[] rByte)
            {
                if (p_UseCrystal > 0)
                {
                    int _p_UseCrystal = (int)p_UseCrystal;
                    GHGlobal.instance.UserCrystal -= _p_UseCrystal;
                }
                else
                {
                    GHGlobal.instance.UserReviveStone.UseItem();
                }

                if (p_callBack != null)
                {
                    p_callBack();
                }
            }
            , true);
    }
}
