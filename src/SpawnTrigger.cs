/*
 * Spawns the monsters of one area when the local player reaches its trigger with the required
 * allies. Each instance joins a static list on Awake, and its position in that list is compared
 * with networkID on PC. Start waits until global data, bundles and the stage exist, then
 * optionally spawns at once. It then finds the FightArea two levels up and places item boxes if
 * that area has no previous door. On entry, once all monsters are dead, EnterTrriger waits until
 * IsInAlly passes. It then either sends a stage event in network mode or runs ProcessSpawnMosnter
 * directly. Each spawn schedules a respawn until maximumRespawnCount is reached, then flags the
 * waypoint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SpawnTrigger : MonoBehaviour
{
    /// <summary>
    /// Registry of live triggers in Awake order; entries are removed in OnDestroy, so indexes shift
    /// when one is destroyed.
    /// </summary>
    public static List<SpawnTrigger> SpawnTriggers = new List<SpawnTrigger>();
    /// <summary>
    /// Share of mobGold split among an area's item boxes; BossGoldRatio is not read here.
    /// </summary>
    public static float itemBoxGoldRatio = 0.1f;
    public static float BossGoldRatio = 0.2f;
    [HideInInspector]
    public SpawnTrigger NextSpawnTrigger;

    /// <summary>
    /// Colliders counted by IsInAlly. Only player-tagged colliders are added, while any collider is
    /// removed on exit.
    /// </summary>
    public HashSet<Collider> isInObject = new HashSet<Collider>();

    public bool autoRespawnOnStart = false;
    public float respawnCoolTime = 30f;
    public int maximumRespawnCount = 2;
    /// <summary>
    /// Counts spawns, including the first one, against maximumRespawnCount.
    /// </summary>
    int respawnCount = 0;

    FightArea fightArea;
    WayPoint wayPoint = null;

    [HideInInspector]
    public int networkID = -1;

    void Awake()
    {
        if (GetComponent<Renderer>())
        {
            GetComponent<Renderer>().enabled = false;
        }

        if (transform.GetComponent<WayPoint>() != null)
        {
            wayPoint = transform.GetComponent<WayPoint>();
        }
        gameObject.layer = StagePropertie.instance.ignoreLayer;

        SceneLoader.needStopAllCorutineComponents.Add(this);
        SpawnTriggers.Add(this);
    }
    void OnDestroy()
    {
        SpawnTriggers.Remove(this);
    }
    IEnumerator Start()
    {
        while (GHGlobal.instance == null || GHGlobal.instance.initLoginData == false || BundleManager.LoadComplete == false || GHStage.instance == null)
            yield return null;

        if (autoRespawnOnStart)
            SpwanMonster();
        // This assumes the trigger sits two levels below a FightArea object.
        fightArea = transform.parent.parent.GetComponent<FightArea>();

        // The bSpawnItemBox flag makes the later call from ProcessSpawnMosnter do nothing if boxes
        // were already placed here.
        if (fightArea.previousDoor == null) SpawnItemBox();
    }

    public void OnTriggerEnter(Collider other)
    {
        // Entry is ignored while the current area still has living monsters.
        if (FightArea.IsMonserAllDie() == false)
            return;

        bool isPlayer = (other.tag == "Hunter");
        bool isGuardian = (other.tag == "MyGuardian");
        if((isPlayer == false) && (isGuardian == false))
            return;

        // Static and shared: it always points to the trigger the local or latest player entered
        // last. OnTriggerExit clears it, and EnterTrriger stops when it changes.
        if(isPlayer)
            SpawnTrigger.playerInTrigger = this;

        //Hole 충돌체크 때문에 콜라이더 부모(HunterColliderRoot) 말고 콜라이더 본체가 들어감 

        if(isPlayer && isInObject.Contains(other) == false) 
            isInObject.Add(other);
                
        if (isPlayer)
        {
            Player p = other.GetComponent<Player>();
            if (StagePropertie.IsStageRaidOrBoss && p != null && p.IsNetworkActor)
            {
                //NOTE : Raid 는 Leader 에서만 실행한다.
            } else {
                // Starting the coroutine by name allows StopCoroutine by the same name, so only
                // one waiting EnterTrriger runs per trigger.
                StopCoroutine("EnterTrriger");
                StartCoroutine("EnterTrriger", other.gameObject);
            }
        }
    }

    /// <summary>
    /// The predicate is cached so the lambda is created once.
    /// </summary>
    static Predicate<CNetUserInfo> jgo;

    /// <summary>
    /// Requires at least 1 + (alive, online party users − 1) colliders inside. Example: three such
    /// users give a helperCount of 2, so isInObject needs 3 entries. Outside network mode one entry
    /// is enough.
    /// </summary>
    public static bool IsInAlly()
    {
        if(MonsterFSM.monsters == null || playerInTrigger == null || playerInTrigger.isInObject == null)
            return false;

        int meCount = 1;
        int helperCount = (PartyPlayManager.IsNetworkGameMode) ? 
            PartyPlayManager.instance.UserInfoList.FindAll(jgo ?? (jgo = x=>x.IsOfflineUser == false && x.player != null && x.player.state != Attackable.State.Die)).Count - 1 :
            0;
        int originalCount = meCount + helperCount;
        if (playerInTrigger.isInObject.Count >= originalCount)
            return true;

        return false;
    }

    IEnumerator EnterTrriger(GameObject other)
    {
        if (other.tag != TagKind.Hunter)
            yield break;

        while (SpawnPoint.SpawnMonsterPoints == null || SpawnPoint.SpawnMonsterPoints.Count == 0)
            yield return null;


        //플레이어가 엔터하면 가디언이 따라오게 한다.
        if (GHStage.instance == null) yield break;

        

        foreach (MatchAttackMonster mam in GHStage.instance.helperGuardians)
        {
            if (mam != null && mam.guardian != null)
            {
                mam.guardian.SetFollowMove();
            }
        }

        // The wait ends without spawning if the player leaves or enters another trigger.
        while(IsInAlly() == false)
        {
            yield return null;

            if(playerInTrigger != this)
                yield break;
        }

        if (PartyPlayManager.IsNetworkGameMode)
        {
            if (Is.PcsPC) {
                // On PC, this checks that the networkID assigned elsewhere matches this trigger's
                // index in SpawnTriggers.
                int targetID = SpawnTriggers.FindIndex(x => x == this);
                if (networkID != targetID) {
                    Debug.LogError(string.Format("networkID:{0} != targetID:{1}", networkID, targetID));
                }
            }
            
            ServerMessage.instance.SendStageEvent(networkID, Attackable.Kind.SpawnerBox, RealTimeBlockType.OnlyFirstArriveExcute, RealTimeObjectEventType.NONE, null, -1);
        }
        else
        {
            ProcessSpawnMosnter();
        }
    }

    public void ReceiveSpawnMosnter()
    {
        ProcessSpawnMosnter();
    }
    void ProcessSpawnMosnter()
    {
        Player.DestroyHelpersSpawnObject();
        
        SpwanMonster();
        SpawnItemBox();

        // Disabling the collider stops this trigger from firing again for the area.
        GetComponent<Collider>().enabled = false;

        fightArea.CountMonster();

        if (fightArea.previousDoor)
            fightArea.ClosePreviousDoor();

        MonsterCountPanel.instance.MoveNextArea();
    }

    bool bSpawnItemBox = false;
    void SpawnItemBox()
    {
        if (GHGlobal.GameMode.WindowDungeon == StagePropertie.GameMode)
            return;

        if (bSpawnItemBox) return;

        bSpawnItemBox = true;

        ItemSpawner[] itemSpawners = transform.parent.GetComponentsInChildren<ItemSpawner>();
        if (itemSpawners.Length > 0)
        {
            GlobalData.DungeonAttribute dungeonAttribute = GlobalData.instance.dungeonAttributeMap[StagePropertie.StageID];
            // Example: a mobGold of 1000, a ratio of 0.1 and 4 spawners gives 25 gold per box,
            // truncated to int. If the result is not positive, no box is spawned.
            float rewardGold = (GHGlobal.instance.mobGold * itemBoxGoldRatio) / itemSpawners.Length;
            
            if(rewardGold > 0)
                for(int i = 0; i < itemSpawners.Length; i++)
                {
                    int rewardGoldInt = (int)rewardGold;
                    itemSpawners[i].Spawn(dungeonAttribute, rewardGoldInt);
                }
            else if(GHGlobal.ShowDebugLog)
                Debug.LogWarning("rewardGold > 0 == false");
        }

        BombSpawner[] bombSpawners = transform.parent.GetComponentsInChildren<BombSpawner>();
        foreach(BombSpawner bs in bombSpawners)
        {
            bs.Spawn();
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (isInObject.Contains(other))
            isInObject.Remove(other);

        if (other.tag != "Hunter") return;
        Player exitingPlayer = other.GetComponent<Player>();
        // Exits by network actors leave playerInTrigger and the running wait untouched.
        if (exitingPlayer != null && exitingPlayer.IsNetworkActor) return;
        playerInTrigger = null;
        StopCoroutine("EnterTrriger");

        if (other.tag != "Hunter") return;
        Player player = other.gameObject.GetComponent<Player>();
        if (player == null)
        {
            Debug.LogError("if (player == null)", transform);
            return;
        }
    }

    public static SpawnTrigger playerInTrigger;

    public void SpwanMonster()
    {
        foreach (SpawnPoint spawnPoint in SpawnPoint.SpawnMonsterPoints)
        {
            // Only spawn points that are siblings of this trigger or its children are started.
            if (transform.parent != spawnPoint.transform.parent && transform != spawnPoint.transform.parent)
                continue;

            spawnPoint.StartSpawn();
        }

        // With the defaults (2 spawns, 30 s), the first spawn sets the count to 1 and schedules a
        // respawn 30 s later. That respawn brings it to 2, and PointNextDoor runs 5 s after.
        respawnCount++;
        if (respawnCount < maximumRespawnCount)
            StartCoroutine(EnableSpawn(respawnCoolTime));
        else
            StartCoroutine(PointNextDoor());
    }

    /// <summary>
    /// Respawns and also advances the monster counter panel, which SpwanMonster alone does not do.
    /// </summary>
    public void AutoRespawn()
    {
        SpwanMonster();
        MonsterCountPanel.instance.MoveNextArea();
    }

    IEnumerator EnableSpawn(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // The count is checked again because AutoRespawn may have raised it during the delay.
        if (respawnCount < maximumRespawnCount)
            SpwanMonster();
    }

    IEnumerator PointNextDoor()
    {
        yield return new WaitForSeconds(5f);
        if (wayPoint != null) wayPoint.CheckIn = true;
    }

}
