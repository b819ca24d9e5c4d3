/*
 * Sets up a stage raid scene with one manager that survives scene loads. It trims the waypoint
 * route to its start and end waypoints, gives raid spawn points the entered stage's monster IDs,
 * and numbers spawn triggers, spawn points and fight areas by their positions for network use.
 * Awake sets the static instance and registers SceneStart, which destroys the manager once a scene
 * starts outside the raid modes. Start runs as a coroutine that can pause until GHStage.instance
 * exists. At the end of the route, ActivateRaidBossWarpGate places a gate whose trigger sends a
 * stage event; ReceiveWarpGateEnter then counts down, stops all players and loads the boss map.
 * GetStagePlayInfo snapshots users, monsters, guardians and hunters into StageRaidPlayInfo, whose
 * nested classes write their fields to a MemoryStream and read them back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class StageRaidManager : MonoBehaviour
{

    /// <summary>
    /// Starts at 1 and is replaced in Start by GetScalingLevel before any raid spawn point receives
    /// it.
    /// </summary>
    [HideInInspector] public int scalingLevel = 1;
    /// <summary>
    /// When left unset in the inspector, Start takes the first waypoint of the first WayPointList
    /// entry. Waypoints keyed below its priority are then dropped.
    /// </summary>
    public WayPoint startWayPoint;
    /// <summary>
    /// When unset, Start takes the first waypoint of the last WayPointList entry. Waypoints keyed
    /// above its priority are dropped and its renderer is hidden.
    /// </summary>
    public WayPoint endWayPoint;


    private bool receiveResult;

    public bool ReceiveResult
    {
        get { return receiveResult; }
        set { receiveResult = value; }
    }

    /// <summary>
    /// The fight area enclosing endWayPoint, found in Start by climbing its parents.
    /// ActivateRaidBossWarpGate searches it for a boss spawn point.
    /// </summary>
    [HideInInspector] public FightArea endFightArea;
    /// <summary>
    /// Set only in Awake in StageRaid mode and cleared in OnDestroy.
    /// </summary>
    public static StageRaidManager instance;

    /// <summary>
    /// Optional. When set, its position wins over both the boss spawn point and endWayPoint as the
    /// warp gate location.
    /// </summary>
    public GameObject bossWarpGatePosition;
    /// <summary>
    /// Asset bundle name that CreateWarpGate readies and then loads.
    /// </summary>
    public string warpGatePrefab = "magicCircle3";
    /// <summary>
    /// Uniform scale applied to all three axes of the instantiated gate model.
    /// </summary>
    public float warpGateScale = 1.74f;

    /// <summary>
    /// Cached in Awake so that SceneStart can tell, through Unity's overloaded null check, that
    /// this object was destroyed while its callback is still registered.
    /// </summary>
    private GameObject m_go;

    void Awake()
    {
        m_go = gameObject;

        // Any other mode disables the object at once, so Start and the raid setup never run.
        if (StagePropertie.GameMode == GHGlobal.GameMode.StageRaid)
        {
            instance = this;
            // The manager outlives scene loads, which is why SceneStart has to destroy it later
            // once the mode leaves the raid modes.
            DontDestroyOnLoad(gameObject);
            StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart);

            GameObject[] startPoints = GHStage.GetStartPoints();
            // With one start point or none, nothing is removed.
            if (startPoints.Length > 1)
            {
                for (int i = 0; i < startPoints.Length; i++)
                {
                    // The start point inside this manager's own hierarchy is kept; every other one
                    // is removed.
                    if (GetRootGameObject(startPoints[i]) == gameObject) continue;
                    // Destroy only takes effect at the end of the frame. Clearing the tag first
                    // keeps tag lookups made later in the same frame from finding these points.
                    startPoints[i].tag = TagKind.Untagged;
                    Destroy(startPoints[i]);
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called on each scene start through OnStartSceneExecuteRepeat. It unregisters itself whenever
    /// it ends the manager, so it is not called again afterwards.
    /// </summary>
    public void SceneStart()
    {
        if (m_go == null)
        {
            Debug.LogError("StageRaidManager::m_go == null");
            StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
            return;
        }

        // Unlike Awake, this also accepts StageRaidBoss, so the manager is kept when a scene
        // starts in that mode.
        if (StagePropertie.GameMode != GHGlobal.GameMode.StageRaid
            && StagePropertie.GameMode != GHGlobal.GameMode.StageRaidBoss)
        {
            StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs as a coroutine. The wait before opening doors delays everything after it, including
    /// monster ID assignment and network ID numbering.
    /// </summary>
    private IEnumerator Start()
    {
        scalingLevel = GetScalingLevel();

        if (Is.PcsPC) print(string.Format("WayPoint.WayPointList.Count:{0}", WayPoint.WayPointList.Count));

        if (startWayPoint == null)
        {
            // Indexes the value list by position: index 0 is the first entry and Count - 1 below
            // is the last.
            IList<List<WayPoint>> wayPointValues = WayPoint.WayPointList.Values;
            List<WayPoint> firstValue = wayPointValues[0];
            if (firstValue.Count > 0)
            {
                startWayPoint = firstValue[0];
            }
        }

        if (endWayPoint == null)
        {
            IList<List<WayPoint>> wayPointValues = WayPoint.WayPointList.Values;
            List<WayPoint> lastValue = wayPointValues[wayPointValues.Count - 1];
            if (lastValue.Count > 0)
            {
                endWayPoint = lastValue[0];
            }
        }

        // Unity's bool conversion is false for a missing or destroyed waypoint, so a route without
        // an end waypoint skips this block.
        if (endWayPoint)
        {
            endFightArea = GetParentFightArea(endWayPoint.transform.parent);
            if (Is.PcsPC) Debug.LogWarning(string.Format("endFightArea : {0}", endFightArea));
            if (endWayPoint.renderer) endWayPoint.renderer.enabled = false;
        }

        // Missing ends widen the range. A start of 0 removes only negative keys from the front,
        // and an end of float.MaxValue removes nothing from the back.
        float startPriority = !startWayPoint ? 0: startWayPoint.priority;
        float endPriority = !endWayPoint ? float.MaxValue : endWayPoint.priority;
        List<float> deleteKey = new List<float>();
        IList<float> keys = WayPoint.WayPointList.Keys;
        // Stays float.MaxValue when nothing is removed from the front. Otherwise it ends as the
        // last key removed before the first loop stops, which is the removed key closest to the
        // start.
        float frontLastDeleteKey = float.MaxValue;

        // Collects the leading run of keys below startPriority and stops at the first key that is
        // not below it. Example: keys 1,2,3,4,5 with start 2 and end 4 collect 1 here and 5 in the
        // next loop, and frontLastDeleteKey becomes 1.
        for (int i = 0; i < keys.Count; i++)
        {
            if (keys[i] < startPriority)
            {
                deleteKey.Add(keys[i]);
                frontLastDeleteKey = keys[i];
                continue;
            }
            break;
        }

        // Mirrors the first loop from the back, collecting the trailing run of keys above
        // endPriority.
        for (int i = keys.Count - 1; i >= 0; i--)
        {
            if (keys[i] > endPriority)
            {
                deleteKey.Add(keys[i]);
                continue;
            }
            break;
        }

        List<WayPoint> frontLastDeleteWayPoint = null;

        // The list is captured here, before the removal loop below drops its key from
        // WayPointList.
        if (WayPoint.WayPointList.ContainsKey(frontLastDeleteKey))
        {
            frontLastDeleteWayPoint = WayPoint.WayPointList[frontLastDeleteKey];
        }

        // Keys are removed only after both loops have finished reading the key list, so that list
        // is not changed while it is walked.
        for (int i = 0; i < deleteKey.Count; i++)
        {
            List<WayPoint> deleteWayPoint = WayPoint.WayPointList[deleteKey[i]];
            for (int j = 0; j < deleteWayPoint.Count; j++)
            {
                SpawnTrigger spawnTrigger = deleteWayPoint[j].GetComponent<SpawnTrigger>();
                if (spawnTrigger)
                {
                    // Searches the waypoint's parent and every ancestor, inactive ones included.
                    // It zeroes the spawn count of each raid spawn point found, so the skipped
                    // section spawns nothing.
                    StageRaidSpawnPoint[] spawnPoints = deleteWayPoint[j].transform.parent.GetComponentsInParent<StageRaidSpawnPoint>(true);
                    for (int k = 0; k < spawnPoints.Length; k++)
                    {
                        spawnPoints[k].spawnCount = 0;
                    }

                    if (deleteWayPoint[j].collider)
                    {
                        deleteWayPoint[j].collider.enabled = false;
                    }

                    // Taking the trigger out of the static list here keeps it out of the network
                    // ID numbering further down, so IDs stay contiguous over the remaining
                    // triggers.
                    SpawnTrigger.SpawnTriggers.Remove(spawnTrigger);
                    Destroy(spawnTrigger);
                }
            }

            WayPoint.WayPointList.Remove(deleteKey[i]);
        }

        // Opens the doors of the fight area around each waypoint of the skipped key nearest the
        // start. This leaves the way open from the skipped part into the kept route.
        if (frontLastDeleteWayPoint != null && frontLastDeleteWayPoint.Count > 0)
        {
            for (int i = 0; i < frontLastDeleteWayPoint.Count; i++)
            {
                if (frontLastDeleteWayPoint[i] == null) continue;
                FightArea fa = GetParentFightArea(frontLastDeleteWayPoint[i].transform.parent);

                if (fa)
                {
                    while (GHStage.instance == null) yield return null;
                    // The wait just above suspends only this coroutine, one frame at a time, until
                    // GHStage.instance is set.
                    fa.OpenDoor();
                }
                else if (Is.PcsPC)
                {
                    Debug.LogWarning(string.Format("FightArea가 없다 :{0}", TG.GetAbsolutePath(frontLastDeleteWayPoint[i].transform.parent)));
                }
            }
        }

        Data._STAGE_RAID_INFO_HEAD info = PartyPlayManager.instance.EnterStageInfo;
        // Order is m_MonsterID1 at index 0 through m_MonsterID5 at index 4. The positionNumber of
        // each raid spawn point indexes this array, so it has to lie between 0 and 4.
        int[] monsterIDs = new[] { (int)info.m_MonsterID1,(int) info.m_MonsterID2,(int) info.m_MonsterID3,(int) info.m_MonsterID4,(int) info.m_MonsterID5};

        // Only StageRaidSpawnPoint entries get an ID and the scaling level; other spawn points are
        // left as they are.
        foreach (SpawnPoint item in SpawnPoint.SpawnMonsterPoints)
        {
            if (item is StageRaidSpawnPoint)
            {
                StageRaidSpawnPoint point = item as StageRaidSpawnPoint;
                point.monsterID = monsterIDs[point.positionNumber];
                point.StageRaidMonsterPropertie(scalingLevel);
                point.GetPrefabName();

            }
        }

        // Sorting by x, then y, then z makes the IDs below depend on scene positions rather than
        // on the order in which triggers registered. List.Sort is not stable, so two triggers at
        // exactly the same position may swap.
        SpawnTrigger.SpawnTriggers.Sort((x1, x2) =>
        {
            if (x1.transform.position.x != x2.transform.position.x)
                return x1.transform.position.x.CompareTo(x2.transform.position.x);

            if (x1.transform.position.y != x2.transform.position.y)
                return x1.transform.position.y.CompareTo(x2.transform.position.y);

            return x1.transform.position.z.CompareTo(x2.transform.position.z);
        });


        for (int i = 0; i < SpawnTrigger.SpawnTriggers.Count; i++)
        {
            // Each trigger's ID is its index after the sort. GetStagePlayInfo reports the active
            // trigger by this ID.
            SpawnTrigger.SpawnTriggers[i].networkID = i;
        }

        // Spawn points are compared only by x and then z; y is not used here, unlike the other two
        // sorts.
        SpawnPoint.SpawnMonsterPoints.Sort((x1, x2) =>
        {
            if (x1.transform.position.x != x2.transform.position.x)
                return x1.transform.position.x.CompareTo(x2.transform.position.x);
            
            return x1.transform.position.z.CompareTo(x2.transform.position.z);
        });

        for (int i = 0; i < SpawnPoint.SpawnMonsterPoints.Count; i++)
        {
            SpawnPoint.SpawnMonsterPoints[i].SetNetworkID(i);
        }

        FightArea.fightAreas.Sort((x1, x2) =>
        {
            if (x1.transform.position.x != x2.transform.position.x)
                return x1.transform.position.x.CompareTo(x2.transform.position.x);

            if (x1.transform.position.y != x2.transform.position.y)
                return x1.transform.position.y.CompareTo(x2.transform.position.y);

            return x1.transform.position.z.CompareTo(x2.transform.position.z);
        });

        // The counter is a short because FightArea.networkID is one. Monsters report this ID as
        // fightAreaNetworkID in the play snapshot.
        for (short i = 0; i < FightArea.fightAreas.Count; i++)
        {
            FightArea.fightAreas[i].networkID = i;
        }
    }

    /// <summary>
    /// Picks a level from the spread between the party's highest and lowest character levels, then
    /// clamps it to 1..55. Examples: levels 30,31,32 have spread 2 and give 37; 30,35 have spread 5
    /// and give 35; 20,40 have spread 20 and give 20.
    /// </summary>
    private int GetScalingLevel()
    {
        int scalingLevel = 50;
        int maxLevel = 1;
        // maxLevel starts at 1 and minLevel at 50, so minLevel can never exceed 50. With no users
        // the spread is 1 - 50 = -49 and the result is 1 + 5 = 6.
        int minLevel = 50;
        List<int> levels = new List<int>(3);

        for (int i = 0; i < PartyPlayManager.instance.UserInfoList.Count; i++)
        {
            int level = PartyPlayManager.instance.UserInfoList[i].character.nLev;

            if (maxLevel < level)
            {
                maxLevel = level;
            }

            if (minLevel > level)
            {
                minLevel = level;
            }

            levels.Add(level);
        }

        int dLevel = maxLevel - minLevel;

        if (dLevel <= 2)
        {
            scalingLevel = maxLevel + 5;
        }
        else if (dLevel <= 6)
        {
            scalingLevel = maxLevel;
        }
        else
        {
            scalingLevel = minLevel;
        }

        // The upper bound applies first: maxLevel 52 with spread 0 gives 57, which is cut to 55.
        scalingLevel = Math.Min(scalingLevel, 55);
        scalingLevel = Math.Max(scalingLevel, 1);

        return scalingLevel;
    }

    /// <summary>
    /// Climbs parent links until the topmost object is reached. A root object returns itself.
    /// </summary>
    private GameObject GetRootGameObject(GameObject go)
    {
        while (go.transform.parent != null)
        {
            go = go.transform.parent.gameObject;
        }

        return go;
    }

    /// <summary>
    /// Checks tr itself and then each ancestor, returning the nearest FightArea. It returns null
    /// once the root has been checked without a match.
    /// </summary>
    private FightArea GetParentFightArea(Transform tr)
    {
        FightArea fa = null;
        while (fa == null)
        {
            fa = tr.GetComponent<FightArea>();
            tr = tr.parent;
            if (tr == null) break;
        }

        return fa;
    }

    /// <summary>
    /// Logs each time the object is disabled, including when Awake deactivates it outside
    /// StageRaid.
    /// </summary>
    private void OnDisable()
    {
        Debug.LogWarning("StageRaidManager::OnDisable");
    }

    /// <summary>
    /// Clearing instance frees the slot for a later manager, and GHStage's object is destroyed
    /// together with this manager.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;

        if (GHStage.instance) Destroy(GHStage.instance.gameObject);
    }

    /// <summary>
    /// The position falls back in this order: bossWarpGatePosition, then the first SpawnPoint under
    /// endFightArea with isBoss set, then endWayPoint. When no gate position is configured, Start
    /// must already have set endFightArea.
    /// </summary>
    internal void ActivateRaidBossWarpGate()
    {
        Vector3 warpGateSpawnPosition = Vector3.zero;

        if (bossWarpGatePosition != null)
        {
            warpGateSpawnPosition = bossWarpGatePosition.transform.position;
        }
        else
        {
            SpawnPoint bossSpawner = null;
            SpawnPoint[] spawners = endFightArea.GetComponentsInChildren<SpawnPoint>();

            for (int i = 0; i < spawners.Length; i++)
            {
                if (spawners[i].isBoss)
                {
                    bossSpawner = spawners[i];
                    break;
                }
            }

            if (bossSpawner != null)
            {
                warpGateSpawnPosition = bossSpawner.transform.position;
            }
            else
            {
                if (endWayPoint == null)
                {
                    Debug.LogError("endWayPoint == null");
                }
                warpGateSpawnPosition = endWayPoint.transform.position;
            }
        }

        // The gate is built in a coroutine because its bundle has to be readied before it can be
        // loaded.
        StartCoroutine(CreateWarpGate(warpGateSpawnPosition));
    }

    IEnumerator CreateWarpGate(Vector3 warpGateSpawnPosition)
    {
        // Waits for the bundle preparation coroutine to finish before Load is called.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(warpGatePrefab));

        GameObject bundleObject = (GameObject)TG.Instantiate(BundleManager.Load(warpGatePrefab, typeof(GameObject)), warpGateSpawnPosition, Quaternion.identity);
        bundleObject.transform.localScale = Vector3.one * warpGateScale;

        // The collider object is separate from the visual gate and is placed at the same position.
        GameObject warpGateCollider = new GameObject("warpGate", new Type[] { typeof(CallBackCollider) });
        WayPoint wayPoint = warpGateCollider.AddComponent<WayPoint>();
        // float.MaxValue is the largest priority a waypoint can hold, so no key that Start kept
        // can be higher.
        wayPoint.priority = float.MaxValue;
        warpGateCollider.transform.position = warpGateSpawnPosition;
        SphereCollider sphereCollider = warpGateCollider.AddComponent<SphereCollider>();
        // The new object is unparented and keeps its default scale, so this radius of 3 is also
        // its world radius.
        sphereCollider.radius = 3f;
        CallBackCollider callBackCollider = warpGateCollider.GetComponent<CallBackCollider>();
        // Only objects tagged Hunter react. Disabling the collider first means this client sends
        // the enter event at most once, and the OnlyFirstArriveExcute block type is passed along
        // with it.
        callBackCollider.fn = otherCollider =>
        {
            if (otherCollider.tag == TagKind.Hunter)
            {
                warpGateCollider.collider.enabled = false;
                ServerMessage.instance.SendStageEvent(0, Attackable.Kind.UserWarpGateEnter,
                    RealTimeBlockType.OnlyFirstArriveExcute, RealTimeObjectEventType.NONE, null, -1);
            }
        };

    }

    /// <summary>
    /// Builds a snapshot with GetStagePlayInfo and stamps it with the requesting user. It then
    /// sends it serialized as ResultStagePlayInfo under the given commandIndex.
    /// </summary>
    internal void BeginSendStagePlayInfo(long requestUserEid, int commandIndex)
    {
        StageRaidPlayInfo stagePlayInfo = GetStagePlayInfo();
        stagePlayInfo.requestUserEid = requestUserEid;

        ServerMessage.instance.SendStageEvent(requestUserEid, Attackable.Kind.User,
            RealTimeBlockType.UniqueConmmandNumber, RealTimeObjectEventType.ResultStagePlayInfo,
            stagePlayInfo.ToByte(), commandIndex);
    }

    /// <summary>
    /// Gathers stage, user, spawn, monster, guardian and hunter state at this moment into a new
    /// StageRaidPlayInfo. Nothing in the scene is changed.
    /// </summary>
    private StageRaidPlayInfo GetStagePlayInfo()
    {
        StageRaidPlayInfo stagePlayInfo = new StageRaidPlayInfo();

        stagePlayInfo.stageName = Application.loadedLevelName;
        stagePlayInfo.enterStageStartTime = PartyPlayManager.instance.EnterStageStartTime.Ticks;
        stagePlayInfo.stageRaidInfo = PartyPlayManager.instance.EnterStageInfo;
        stagePlayInfo.UserInfoList = PartyPlayManager.instance.UserInfoList; //유저들의 정보
        // -1 means no trigger currently holds a player.
        stagePlayInfo.activeSpawnTriggerID = SpawnTrigger.playerInTrigger == null ? -1 : SpawnTrigger.playerInTrigger.networkID;
        stagePlayInfo.ingSpawnPointID = SpawnPoint.ingSpawnMonsterInfo;
        stagePlayInfo.madeTicks = GHGlobal.SetStageStartTimeOffset;
        // An empty string when no fight area is active; otherwise the full hierarchy path of the
        // active one.
        stagePlayInfo.currentAreaName = FightArea.activeFightArea == null ? string.Empty : TG.GetAbsolutePath(FightArea.activeFightArea.transform);

        // Capacity matches the user count, and one client-only entry is added per user in the same
        // order.
        stagePlayInfo.netUserInfoClientOnly = new List<NetUserInfoClientOnly>(stagePlayInfo.UserInfoList.Count);
        for (int i = 0; i < stagePlayInfo.UserInfoList.Count; i++)
        {
            CNetUserInfo src = stagePlayInfo.UserInfoList[i];
            NetUserInfoClientOnly client = new NetUserInfoClientOnly();
            client.userEid = src.uid;
            client.userState = src.userState;
            client.isOfflineUser = src.IsOfflineUser;
            stagePlayInfo.netUserInfoClientOnly.Add(client);
        }

        //몬스터, 가디언의 정보
        foreach (var item in MonsterFSM.NetworkMonsters)
        {
            // Each entry of the monster dictionary becomes one NetworkMonsterInfo, which ends up
            // in exactly one of monsterInfos or guardianInfos.
            MonsterFSM monsterFsm = item.Value;
            NetworkMonsterInfo monsterInfo = new NetworkMonsterInfo();
            monsterInfo.networkCommandIndex = monsterFsm.NetworkCommandIndex;
            monsterInfo.networkAttackCommandIndex = monsterFsm.NetworkAttackCommandIndex;
            monsterInfo.networkID = monsterFsm.NetworkID;
            monsterInfo.monsterID = monsterFsm.monsterAttribute.Id;
            monsterInfo.level = monsterFsm.CurrentLevel;
            monsterInfo.status = monsterFsm.state;

            monsterInfo.hP = (float)monsterFsm.HitPoint;
            Attackable.MethodInfo fsmInfo = monsterFsm.GetFsmInfo(monsterFsm.fsm);
            // -1 when the current FSM has no registered info.
            monsterInfo.fsmIndex = fsmInfo == null ? -1 : fsmInfo.networkIndex;
            monsterInfo.randomSeed = monsterFsm.GetRandomSeed();
            monsterInfo.pos = (MessageVector3)monsterFsm.transform.position;
            monsterInfo.scale = monsterFsm.transform.localScale.x;
            // -1 marks a monster that is outside any fight area.
            monsterInfo.fightAreaNetworkID = monsterFsm.fightArea == null ? (short) - 1 : monsterFsm.fightArea.networkID;

            if (monsterFsm is RaidBossFSM)
            {
                monsterInfo.monsterType = MonsterType.IsRaidBoss;
            }
            else if (monsterFsm.isBoss)
            {
                monsterInfo.monsterType = MonsterType.IsBoss;
            }
            
            // A nonzero GuardianID overrides the boss and raid-boss type set above; other
            // monsters keep that type and are plain Monster otherwise.
            if (item.Value.GuardianID != 0)
            {
                monsterInfo.guardianID = monsterFsm.GuardianID;
                monsterInfo.monsterType = MonsterType.Guardian;
                stagePlayInfo.guardianInfos.Add(monsterInfo);
            }
            else
            {
                if (!(monsterFsm is RaidBossFSM) && !monsterFsm.isBoss) monsterInfo.monsterType = MonsterType.Monster;
                stagePlayInfo.monsterInfos.Add(monsterInfo);
            }



        }

        //헌터들의 정보
        foreach (var item in Player.NetworkPlayer)
        {
            // Each network player becomes one NetworkHunterInfo. Unlike monsters, no scale, type
            // or fight area is recorded.
            Player hunter = item.Value;
            NetworkHunterInfo hunterInfo = new NetworkHunterInfo();
            hunterInfo.networkCommandIndex = hunter.NetworkCommandIndex;
            hunterInfo.networkAttackCommandIndex = hunter.NetworkAttackCommandIndex;
            hunterInfo.networkID = hunter.NetworkID;
            hunterInfo.classType = (int) hunter.classType;
            hunterInfo.level = hunter.classAttribute.Level;
            hunterInfo.status = hunter.state;
            hunterInfo.hP = (float)hunter.HitPoint;
            // Both AutoControl and NetworkAuto count as auto control; every other hunter type is
            // sent as false.
            hunterInfo.isAutoControl = hunter.HunterType == Player.HunterTypeEnum.AutoControl || hunter.HunterType == Player.HunterTypeEnum.NetworkAuto;
            Attackable.MethodInfo fsmInfo = hunter.GetFsmInfo(hunter.fsm);
            hunterInfo.fsmIndex = fsmInfo == null ? -1 : fsmInfo.networkIndex;
            hunterInfo.randomSeed = hunter.GetRandomSeed();
            hunterInfo.pos = (MessageVector3)hunter.transform.position;
            stagePlayInfo.hunterInfos.Add(hunterInfo);
        }

        return stagePlayInfo;
    }

    /// <summary>
    /// Sets the waiting state first and then starts the countdown that ends in loading the boss
    /// map.
    /// </summary>
    public void ReceiveWarpGateEnter()
    {
        PartyPlayManager.GameStatus = GameState.WaitStageRaidBossLoad;
        StartCoroutine(CountDownLoadBossRaid());
    }

    public void SendStageRaidBosssSceneLoadComplete()
    {
        // Carries only this user's UID and the event type, with no payload and command index -1.
        ServerMessage.instance.SendStageEvent(GHGlobal.UserUID, Attackable.Kind.NoBlockEvent, RealTimeBlockType.NoBlock,
            RealTimeObjectEventType.StageRaidBossLoad, null, -1);
    }

    public void SendStageRaidBosssReadyToPlay()
    {
        // Same shape as the load-complete event above, differing only in the event type.
        ServerMessage.instance.SendStageEvent(GHGlobal.UserUID, Attackable.Kind.NoBlockEvent, RealTimeBlockType.NoBlock,
            RealTimeObjectEventType.StageRaidBossReadyToPlay, null, -1);
    }

    /// <summary>
    /// Stops polymorph on every live monster, then shows 3, 2 and 1 in the wait UI one second apart
    /// and hides it. It then halts players and guardians and loads the boss map for the same stage
    /// info, about three seconds after it started.
    /// </summary>
    IEnumerator CountDownLoadBossRaid()
    {
        for (int i = 0; i < MonsterFSM.monsters.Count; i++)
        {
            MonsterFSM monsterFSM = MonsterFSM.monsters[i];
            // Destroyed or empty entries in the monster list are skipped.
            if (monsterFSM == null) continue;
            monsterFSM.StopPolyMorph();
        }

        int CountdonwSecond = 3;
        for (int i = CountdonwSecond; i > 0; i--)
        {
            ServerMessage.instance.ShowPartyPlayWaitUI(true, i.ToString(), 0);
            yield return new WaitForSeconds(1f);
        }

        ServerMessage.instance.ShowPartyPlayWaitUI(false, string.Empty, 0);
        StopPlayerAndGuardian();
        PartyPlayManager.instance.LoadStageRaidBossMap(PartyPlayManager.instance.EnterStageInfo);
    }

    /// <summary>
    /// Static, so it can be called without a manager. It stops every player's coroutines, sets a
    /// zero network vector on network actors and stops the coroutines of each helper guardian.
    /// Player.SelectPlayer must not be null when it runs.
    /// </summary>
    public static void StopPlayerAndGuardian() 
    {
        for (int i = 0; i < Player.AllPlayers.Count; i++)
        {
            Player hunter = Player.AllPlayers[i];
            bool arg = true;
            hunter.StopAllCoroutinesAndRestoreProperties(arg);
            hunter.playerAttackBase.StopAllCoroutinesAndRestoreProperties();
            hunter.FsmLoopAlive = false;

            if (hunter.IsNetworkActor)
            {
                hunter.SetNetworkVector(0, 0);
            }

            for (int j = 0; j < hunter.helperGuardians.Length; j++)
            {
                if (hunter.helperGuardians[j] != null) hunter.helperGuardians[j].StopAllCoroutines();
            }
        }

        // Only the selected player's screen buttons are stopped and reset, not those of other
        // players.
        foreach (GHScreenButton btn in Player.SelectPlayer.playerAttackBase.screenButtons.Values)
        {
            btn.StopAllCoroutines();
            btn.ResetSprite();
        }
    }

    /// <summary>
    /// Per-user state sent alongside CNetUserInfo. AddMemoryStream and ByteToClass must keep the
    /// same field order and sizes.
    /// </summary>
    public class NetUserInfoClientOnly : IByteConvertable
    {
        public long userEid;
        public PartyPlayManager.UserState userState;
        public bool isOfflineUser; //true면 오프라인 유저

        public byte[] ToByte()
        {
            // Passing null makes AddMemoryStream start a fresh stream, so the returned array holds
            // only this object.
            return AddMemoryStream(null).ToArray();
        }

        public MemoryStream AddMemoryStream(MemoryStream s)
        {
            if (s == null) s = new MemoryStream();
            // Wire layout is an 8-byte long, a 4-byte int for the state and a 1-byte bool, 13
            // bytes in all, in the machine byte order that BitConverter uses.
            TG.AddMemoryStream(s, BitConverter.GetBytes(userEid));
            TG.AddMemoryStream(s, BitConverter.GetBytes((int)userState));
            TG.AddMemoryStream(s, BitConverter.GetBytes(isOfflineUser));

            return s;
        }

        /// <summary>
        /// Reads from bytePosition, advances it past the fields and returns the new position, so
        /// the caller can read the next object from the same array.
        /// </summary>
        public int ByteToClass(byte[] byteData, ref int bytePosition)
        {
            userEid = TG.ByteToENTITY_ID(byteData, ref bytePosition);
            userState = (PartyPlayManager.UserState)TG.ByteToint(byteData, ref bytePosition);
            isOfflineUser = TG.ByteTobool(byteData, ref bytePosition);

            return bytePosition;
        }
    }

    /// <summary>
    /// Full play snapshot. The writer and reader below list the same fields in the same order, and
    /// a field added to one has to be added to the other at the same place.
    /// </summary>
    public class StageRaidPlayInfo : IByteConvertable
    {
        public long requestUserEid; //이 정보를 요청한 유저eid

        public string stageName; //현재 스테이지 이름 - Base_x_x in Assets/Scenes/
        public long enterStageStartTime; //스테이지를 입장한 시간(클라이언트에서는 나의 방에 입장해있던 시간)
        public Data._STAGE_RAID_INFO_HEAD stageRaidInfo; //입장하는 스테이지의 정보 - 스폰될 몬스터 번호, ....
        public List<CNetUserInfo> UserInfoList; //유저들의 정보
        public List<NetUserInfoClientOnly> netUserInfoClientOnly; //유저 클라이언트에만 존재하는 정보
        public int activeSpawnTriggerID;
        public List<SpawnPoint.IngSpawnMonsterInfo> ingSpawnPointID = new List<SpawnPoint.IngSpawnMonsterInfo>(); //몬스터가 스폰되기전에 이윽스폰포인트가 활성화되었는지
        public List<NetworkMonsterInfo> monsterInfos = new List<NetworkMonsterInfo>(); //결과치를 요청한 시점의 몬스터정보들
        public List<NetworkMonsterInfo> guardianInfos = new List<NetworkMonsterInfo>(); //결과치를 요청한 시점의 가디언 정보들
        public List<NetworkHunterInfo> hunterInfos = new List<NetworkHunterInfo>(); //결과치를 요청한 시점의 헌터 정보 
        public long madeTicks; //스테이지 시간 기준 ticks (GHGlobal.SetStageStartTimeOffset)
        public string currentAreaName; //현재 싸우고 있는 FightArea의 경로, 없으면 빈 문자열

        public StageRaidPlayInfo()
        {
        }

        /// <summary>
        /// Reads a whole snapshot starting at the beginning of the array.
        /// </summary>
        public StageRaidPlayInfo(byte[] byteData)
        {
            int bytePosition = 0;
            ByteToClass(byteData, ref bytePosition);
        }

        public byte[] ToByte()
        {
            return AddMemoryStream(null).ToArray();
        }

        public MemoryStream AddMemoryStream(MemoryStream s)
        {
            if (s == null) s = new MemoryStream();
            TG.AddMemoryStream(s, BitConverter.GetBytes(this.requestUserEid));
            // stageName is written as ASCII, while currentAreaName at the end uses the Unicode
            // variant. The reader uses the matching encoding for each.
            TG.AddMemoryStream(s, TG.ToByteVariableSizeASCIICharArray(this.stageName));
            TG.AddMemoryStream(s, BitConverter.GetBytes(this.enterStageStartTime));
            // The stage info writes itself into the same stream and is read back by its byte-array
            // constructor.
            this.stageRaidInfo.AddMemoryStream(s);
            // Lists go through the generic helper and are read back with ByteToList of the same
            // element type.
            TG.AddMemoryStream<CNetUserInfo>(s, this.UserInfoList);
            TG.AddMemoryStream<NetUserInfoClientOnly>(s, this.netUserInfoClientOnly);
            TG.AddMemoryStream(s, BitConverter.GetBytes(this.activeSpawnTriggerID));
            TG.AddMemoryStream<SpawnPoint.IngSpawnMonsterInfo>(s, this.ingSpawnPointID);
            TG.AddMemoryStream<NetworkMonsterInfo>(s, this.monsterInfos);
            TG.AddMemoryStream<NetworkMonsterInfo>(s, this.guardianInfos);
            TG.AddMemoryStream<NetworkHunterInfo>(s, this.hunterInfos);
            TG.AddMemoryStream(s, BitConverter.GetBytes(this.madeTicks));
            TG.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(this.currentAreaName));
            return s;
        }

        public int ByteToClass(byte[] byteData, ref int bytePosition)
        {
            requestUserEid = TG.ByteToENTITY_ID(byteData, ref bytePosition);
            stageName = TG.ByteToVariableSizeASCIIString(byteData, ref bytePosition);
            enterStageStartTime = TG.ByteToInt64(byteData, ref bytePosition);
            // The constructor advances bytePosition past its own bytes, so the list reads that
            // follow start in the right place.
            stageRaidInfo = new Data._STAGE_RAID_INFO_HEAD(byteData, ref bytePosition);
            UserInfoList = TG.ByteToList<CNetUserInfo>(byteData, ref bytePosition);
            netUserInfoClientOnly = TG.ByteToList<NetUserInfoClientOnly>(byteData, ref bytePosition);
            activeSpawnTriggerID = TG.ByteToint(byteData, ref bytePosition);
            ingSpawnPointID = TG.ByteToList<SpawnPoint.IngSpawnMonsterInfo>(byteData, ref bytePosition);
            monsterInfos = TG.ByteToList<NetworkMonsterInfo>(byteData, ref bytePosition);
            guardianInfos = TG.ByteToList<NetworkMonsterInfo>(byteData, ref bytePosition);
            hunterInfos = TG.ByteToList<NetworkHunterInfo>(byteData, ref bytePosition);
            madeTicks = TG.ByteToInt64(byteData, ref bytePosition);
            currentAreaName = TG.ByteToVariableSizeUnicodeString(byteData, ref bytePosition);

            return bytePosition;
        }
    }

    /// <summary>
    /// Every field except pos has a fixed size: 8 bytes for networkID, 4 each for nine ints or
    /// enums and two floats, and 2 for fightAreaNetworkID, which makes 54 bytes plus whatever pos
    /// writes.
    /// </summary>
    public class NetworkMonsterInfo : IByteConvertable
    {

        public long networkID; //고유번호
        public int networkCommandIndex; //캐릭터의 경우 Fsm을 통해 명령을 내린 명령번호, 몬스터의 경우 fsm이 아닌 helmjek thread로 destination을 정하므로 -1이 올수 있다.
        public int networkAttackCommandIndex; // 캐릭터가 공격액션을 시작할 때 maxhit을 셈, 몬스터가 데미지를 줄때 모든 몬스터의 정보를 보내므로 N은 큰수로 나간다.

        #region Monster 정보
        public int guardianID; //소환한 가디언의 고유번호 - 몬스터데이터가 목록
        public int monsterID; //가디언id or monsterId; 현재 스테이지에서 특정 몬스터의 고유번호(destructor 물통과 상자도 포함)
        public int level; //몬스터의 레벨 ,  destructor 물통과 상자의 경우 다 합치면 Leve이 됨
        public Attackable.State status; // 가디언 or 몬스터의 현재 상태
        public float hP; //몬스터의 체력
        public int fsmIndex; //가디언or몬스터의 Fsm번호 - MonsterFsm(monsterAttribure.State = GuardianSubType), MonsterFsm(monsterAttribure.State = 나머지)에서 각각 정의됨.
        public int randomSeed; //특정 fsm의 의사난수 번호
        public MessageVector3 pos; //몬스터의 위치
        public float scale; // 몬스터의 크기
        public MonsterType monsterType; //몬스터의 종류(가디언인가??)
        public short fightAreaNetworkID; //몬스터들이 승리조건을 만족해야 문을 여는 portal의 생성번호 
        #endregion

        public NetworkMonsterInfo()
        {

        }

        public byte[] ToByte()
        {
            return AddMemoryStream(null).ToArray();
        }

        public MemoryStream AddMemoryStream(MemoryStream s)
        {
            if (s == null) s = new MemoryStream();
            TG.AddMemoryStream(s, BitConverter.GetBytes(networkID));
            TG.AddMemoryStream(s, BitConverter.GetBytes(networkCommandIndex));
            TG.AddMemoryStream(s, BitConverter.GetBytes(networkAttackCommandIndex));
            TG.AddMemoryStream(s, BitConverter.GetBytes(guardianID));
            TG.AddMemoryStream(s, BitConverter.GetBytes(monsterID));
            TG.AddMemoryStream(s, BitConverter.GetBytes(level));
            // Enums are written as ints, so the order of their members fixes the value on the
            // wire.
            TG.AddMemoryStream(s, BitConverter.GetBytes((int)status));
            TG.AddMemoryStream(s, BitConverter.GetBytes(hP));
            TG.AddMemoryStream(s, BitConverter.GetBytes(fsmIndex));
            TG.AddMemoryStream(s, BitConverter.GetBytes(randomSeed));
            pos.AddMemoryStream(s);
            TG.AddMemoryStream(s, BitConverter.GetBytes(scale));
            TG.AddMemoryStream(s, BitConverter.GetBytes((int)monsterType));
            // fightAreaNetworkID is a short, so GetBytes writes 2 bytes and ByteToshort reads them
            // back.
            TG.AddMemoryStream(s, BitConverter.GetBytes(fightAreaNetworkID));

            return s;
        }

        public int ByteToClass(byte[] byteData, ref int bytePosition)
        {
            networkID = TG.ByteToENTITY_ID(byteData, ref bytePosition);
            networkCommandIndex = TG.ByteToint(byteData, ref bytePosition);
            networkAttackCommandIndex = TG.ByteToint(byteData, ref bytePosition);
            guardianID = TG.ByteToint(byteData, ref bytePosition);
            monsterID = TG.ByteToint(byteData, ref bytePosition);
            level = TG.ByteToint(byteData, ref bytePosition);
            status = (Attackable.State)TG.ByteToint(byteData, ref bytePosition);
            hP = TG.ByteTofloat(byteData, ref bytePosition);
            fsmIndex = TG.ByteToint(byteData, ref bytePosition);
            randomSeed = TG.ByteToint(byteData, ref bytePosition);
            pos = new MessageVector3(byteData, ref bytePosition);
            scale = TG.ByteTofloat(byteData, ref bytePosition);
            monsterType = (MonsterType)TG.ByteToint(byteData, ref bytePosition);
            fightAreaNetworkID = TG.ByteToshort(byteData, ref bytePosition);

            return bytePosition;
        }

    }

    /// <summary>
    /// Same scheme as NetworkMonsterInfo with fewer fields: 8 bytes for networkID, 4 each for seven
    /// ints or enums, 4 for hP and 1 for isAutoControl, which makes 41 bytes plus pos.
    /// </summary>
    public class NetworkHunterInfo : IByteConvertable
    {
        public long networkID; //고유번호
        public int networkCommandIndex; //캐릭터의 경우 Fsm을 통해 명령을 내린 명령번호, 몬스터의 경우 fsm이 아닌 helmjek thread로 destination을 정하므로 -1이 올수 있다.
        public int networkAttackCommandIndex; // 캐릭터가 공격액션을 시작할 때 maxhit을 셈, 몬스터가 데미지를 줄때 모든 몬스터의 정보를 보내므로 N은 큰수로 나간다.
        public int classType;
        public int level;
        public Attackable.State status;
        public float hP;
        public bool isAutoControl;
        public int fsmIndex; //가디언or몬스터의 Fsm번호 - MonsterFsm(monsterAttribure.State = GuardianSubType), MonsterFsm(monsterAttribure.State = 나머지)에서 각각 정의됨.
        public int randomSeed; //특정 fsm의 의사난수 번호
        public MessageVector3 pos;

        public NetworkHunterInfo()
        {
        }

        public byte[] ToByte()
        {
            return AddMemoryStream(null).ToArray();
        }

        public MemoryStream AddMemoryStream(MemoryStream s)
        {
            if (s == null) s = new MemoryStream();
            TG.AddMemoryStream(s, BitConverter.GetBytes(networkID));
            TG.AddMemoryStream(s, BitConverter.GetBytes(networkCommandIndex));
            TG.AddMemoryStream(s, BitConverter.GetBytes(networkAttackCommandIndex));
            TG.AddMemoryStream(s, BitConverter.GetBytes(classType));
            TG.AddMemoryStream(s, BitConverter.GetBytes(level));
            TG.AddMemoryStream(s, BitConverter.GetBytes((int)status));
            TG.AddMemoryStream(s, BitConverter.GetBytes(hP));
            TG.AddMemoryStream(s, BitConverter.GetBytes(isAutoControl));
            TG.AddMemoryStream(s, BitConverter.GetBytes(fsmIndex));
            TG.AddMemoryStream(s, BitConverter.GetBytes(randomSeed));
            pos.AddMemoryStream(s);

            return s;
        }

        public int ByteToClass(byte[] byteData, ref int bytePosition)
        {
            networkID = TG.ByteToENTITY_ID(byteData, ref bytePosition);
            networkCommandIndex = TG.ByteToint(byteData, ref bytePosition);
            networkAttackCommandIndex = TG.ByteToint(byteData, ref bytePosition);
            classType = TG.ByteToint(byteData, ref bytePosition);
            level = TG.ByteToint(byteData, ref bytePosition);
            status = (Attackable.State)TG.ByteToint(byteData, ref bytePosition);
            hP = TG.ByteTofloat(byteData, ref bytePosition);
            isAutoControl = TG.ByteTobool(byteData, ref bytePosition);
            fsmIndex = TG.ByteToint(byteData, ref bytePosition);
            randomSeed = TG.ByteToint(byteData, ref bytePosition);
            pos = new MessageVector3(byteData, ref bytePosition);

            return bytePosition;
        }
    }

    /// <summary>
    /// Sent as its int value: Monster is 0, Guardian 1, IsBoss 2 and IsRaidBoss 3. Reordering the
    /// members changes what receivers read.
    /// </summary>
    public enum MonsterType
    {
        Monster,
        Guardian,
        IsBoss,
        IsRaidBoss, 
    }
}
