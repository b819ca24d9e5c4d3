/*
 * Runs a test scene that spawns each guardian in an ID range, fires its skill and logs how many
 * hits it landed and its average damage. Awake and the first half of Start bring up the shared
 * singletons in order, waiting for the bundle load and for GlobalData before anything reads them.
 * Each guardian gets two rounds, first against a fixed guardian and then against a boss. Both
 * rounds use the hit counters that UseSkillInfo fills, and GuardianSkillUse starts the round
 * timer. Each finished round is appended to PlayLog, and the whole text so far is rewritten to one
 * log file.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Server;

public class ArenaSkillTest : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake, through which GuardianSkillUse and UseSkillInfo are reached.
    /// </summary>
    public static ArenaSkillTest instance;

    /// <summary>
    /// First guardian ID to test; Start raises it to at least 800001 and adds one after each pair
    /// of rounds.
    /// </summary>
    public int CurrentGuardianID;
    /// <summary>
    /// Exclusive upper bound of the ID loop; zero or less is replaced by the guardianId of the last
    /// entry in monsterAttributes.
    /// </summary>
    public int MaxGuardianID;

    public Client.MatchGuardianInfo MyGuardianInfo;
    public Client.MatchGuardianInfo EnemyGuardianInfo;

    /// <summary>
    /// One formatted line per round, kept for the whole run.
    /// </summary>
    public List<string> PlayLog = new List<string>();

    private MonsterFSM MyGuardianFSM;
    private MonsterFSM EnemyGuardianFSM;

    List<MatchAttackMonster> myIcons = new List<MatchAttackMonster>(5);
    List<MatchAttackMonster> enemyIcons = new List<MatchAttackMonster>(5);

    /// <summary>
    /// Set by GuardianSkillUse; until then the seven-second round timer does not advance.
    /// </summary>
    private bool SkillUse;
    /// <summary>
    /// Hit count and damage total for the current round, reset before each spawn and filled by
    /// UseSkillInfo.
    /// </summary>
    int SkillHitCount;
    float SumDamage;

    /// <summary>
    /// Set by the OnGUI button and cleared at the start of every round, so a press ends only the
    /// round in progress.
    /// </summary>
    bool isSkip;

    void Awake()
    {
        instance = this;

        if (StagePropertie.instance != null)
        {
            StagePropertie.instance.gameObject.SetActive(false);

            GHStage.InstantiateSingletonObject("GHGlobal");
        }

        var a = GameObject.Find("PreviewMonster/Camera_BF");
        if (a != null)
        {
            a.SetActive(false);
        }

        // When no PlayerPrefs value is stored, the three debug flags default to on, off and on.
        GHGlobal.ShowDebugLog = PlayerPrefs.GetInt(Keys.ShowDevLog, 1).IntToBool();
        GHGlobal.ShwoDownLoadBundleLog = PlayerPrefs.GetInt(Keys.ShwoDownLoadBundleLog, 0).IntToBool();
        GHGlobal.ShowServerLog = PlayerPrefs.GetInt(Keys.ShowServerLog, 1).IntToBool();

    }

    IEnumerator Start()
    {
        BundleManager.InstantiatePersistObject("BundleManager");
        BundleManager.instance.BeginCdnUpdate(GHGlobal.instance ? GHGlobal.instance.cdnVersion : 0, false);

        // Later steps read GlobalData and bundled prefabs, so the coroutine yields one frame at a
        // time until the bundle load and then the GlobalData singleton are ready.
        while (BundleManager.LoadComplete == false)
        {
            yield return null;
        }

        var abName = "GlobalData";
        GHStage.InstantiateSingletonObject(abName);

        while (GlobalData.instance == null)
        {
            yield return null;
        }

        abName = "GoblinHunterOption";
        GHStage.InstantiateSingletonObject(abName);

        abName = "GHStage";
        GHStage.InstantiateSingletonObject(abName);

        abName = "StageUIRoot";
        GHStage.InstantiateSingletonObject(abName);

        if (gameObject.GetComponent<AudioListener>() == null)
        {
            gameObject.AddComponent<AudioListener>();
        }

        GHStage.IsFight = true;
        StagePropertie.instance.StageStart = true;

        var stageUIRoot = GameObject.Find("StageUIRoot").transform;
        var myIconParent = stageUIRoot.Find("Camera/NoneStaticPanel/TopRightAnchor/MatchAttackMosnter");
        var enemyIconParent = stageUIRoot.Find("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter");

        myIconParent.localPosition = new Vector3(0, 88, 0);

        // Slots are found by the names Monster1 to Monster5 and start hidden; RegenMonster only
        // uses slot 0 and shows it again.
        for (int i = 0; i < 5; ++i)
        {
            this.myIcons.Add(myIconParent.Find(string.Format("Monster{0}", i + 1)).GetComponent<MatchAttackMonster>());
            this.enemyIcons.Add(enemyIconParent.Find(string.Format("Monster{0}", i + 1)).GetComponent<MatchAttackMonster>());

            myIcons[i].gameObject.SetActive(false);
            enemyIcons[i].gameObject.SetActive(false);
        }

        if (this.CurrentGuardianID < 800001) this.CurrentGuardianID = 800001;
        if (this.MaxGuardianID <= 0) this.MaxGuardianID = GlobalData.instance.monsterAttributes[GlobalData.instance.monsterAttributes.Length - 1].guardianId;


        Vector3 myGaurdianSpawnPoint = GuardianSpawnPoint.GuardianSpawnPointMap[0].transform.position;
        Vector3 enemyGaurdianSpawnPoint = EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[0].transform.position;
        // The enemy guardian spawns at x = -3, keeping the spawn point's height and depth.
        enemyGaurdianSpawnPoint = new Vector3(-3.0f, enemyGaurdianSpawnPoint.y, enemyGaurdianSpawnPoint.z);

        GHStage.IsFight = true;
        var data = string.Empty;
        // Day, hour, minute and second joined without separators, e.g. day 5 at 14:07:09 gives
        // "51479"; it names this run's log file.
        var StartKey = string.Format("{0}{1}{2}{3}", DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

        // Example: Current 800001 and Max 800004 test 800001, 800002 and 800003; Max itself is not
        // tested.
        while (this.CurrentGuardianID < this.MaxGuardianID)
        {
            // 가디언 info
            this.MyGuardianInfo = new Client.MatchGuardianInfo(this.CurrentGuardianID, 0, 60, 1, 0, 0, 0);
            this.EnemyGuardianInfo = new Client.MatchGuardianInfo(800123, 0, 60, 1, 0, 0, 0);

            // 두번 실행할거임
            for (int i = 0; i < 2; ++i)
            { 
                // 가디언 스폰
                this.MyGuardianFSM = RegenMonster(this.MyGuardianInfo, 0, myGaurdianSpawnPoint, true);

                // i == 1 이면.. 엔피시 가디언 탱커 보스
                if (i == 0) this.EnemyGuardianFSM = RegenMonster(this.EnemyGuardianInfo, 0, enemyGaurdianSpawnPoint, false);
                else this.EnemyGuardianFSM = RegenEnemyMonsterBoss(900001, new Vector3(-1.0f, enemyGaurdianSpawnPoint.y, enemyGaurdianSpawnPoint.z));

                // Counters and flags are reset per round, so each log line covers one spawn pair.
                this.SkillHitCount = 0;
                this.SumDamage = 0;
                this.SkillUse = false;
                this.isSkip = false;

                var myGuardianName = GetLoc.Get(MyGuardianFSM.monsterAttribute.Name);

                float tick = 0;
                float totalTick = 0.0f;
                // A destroyed guardian compares equal to null, which also ends the round.
                while (MyGuardianFSM != null && EnemyGuardianFSM != null)
                {
                    if (isSkip == true)
                        break;

                    // Enemy hit points are refilled every frame and AllSkipFSM is set, keeping the
                    // target standing for the whole measurement.
                    EnemyGuardianFSM.HitPoint = 1000000;
                    EnemyGuardianFSM.AllSkipFSM = true;

                    if (SkillUse == true)
                    {
                        tick += Time.deltaTime;
                    }

                    // The round ends seven seconds after the skill is reported as used; without
                    // that report, only the skip button or a missing guardian ends it.
                    if (tick >= 7.0f) break;

                    totalTick += Time.deltaTime;
                    // After three seconds the first ally icon is clicked on every following frame,
                    // not just once.
                    if (totalTick >= 3.0f)
                    {
                        myIcons[0].OnClick();
                    }
                    yield return null;
                }

                // The average is SumDamage / SkillHitCount in float, so a round with no hits logs
                // NaN.
                PlayLog.Add(string.Format(
                    "[GuardianID : {0}] [Guardian Name : {1}] [HitCount : {2}] [DamageAvg : {3}] [IsBoss : {4}] [IsSkip : {5}]",
                    this.CurrentGuardianID,
                    myGuardianName,
                    SkillHitCount,
                    SumDamage / SkillHitCount, i == 1,
                    isSkip));

                UnityEngine.Debug.LogWarning(PlayLog[PlayLog.Count - 1]);

                // The boss round adds a blank line, so each guardian's two lines form one block in
                // the file.
                if (i == 1)
                    data += PlayLog[PlayLog.Count - 1] + "\r\n\r\n";
                else
                    data += PlayLog[PlayLog.Count - 1] + "\r\n";

                var savePath = string.Format("{0}/../ArenaLog/ArenaSkillLog/log_Temp_{1}.txt", Application.dataPath, StartKey);
                // The file is rewritten with every round so far, so a stopped run keeps its
                // finished results.
                File.WriteAllText(savePath, data, Encoding.Default);

                if (this.MyGuardianFSM != null)
                {
                    this.MyGuardianFSM.DestroySpawnObjects();
                    DestroyImmediate(this.MyGuardianFSM.gameObject);
                }
                if (this.EnemyGuardianFSM != null)
                {
                    this.EnemyGuardianFSM.DestroySpawnObjects();
                    DestroyImmediate(this.EnemyGuardianFSM.gameObject);
                }

                this.MyGuardianFSM = null;
                this.EnemyGuardianFSM = null;

                // Waits one second between rounds, after both objects are destroyed.
                yield return new WaitForSeconds(1f);
            }

            this.CurrentGuardianID++;
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width - 100, 0, 100, 60), "스킵하기"))
        {
            isSkip = true;
        }
    }

    public void GuardianSkillUse()
    {
        this.SkillUse = true;
    }

    /// <summary>
    /// Adds one hit and its damage to the current round's totals; a null attacker is logged and not
    /// counted.
    /// </summary>
    public void UseSkillInfo(Attackable attacker, float _damage)
    {
        if (attacker == null)
        {
            Debug.Log("attacker == null");
            return;
        }

        SkillHitCount++;
        SumDamage += _damage;
        var m = attacker as MonsterFSM;

        Debug.Log(string.Format("[GuardianName : {0}] [Damage : {1}]", GetLoc.Get(m.MonsterName), _damage));
    }

    /// <summary>
    /// Maps the guardian ID to its base monster attribute and loads that prefab at the spawn point.
    /// It copies level and skill level into the FSM, hides the hit-point meshes, and links the FSM
    /// and icon slot _iconIndex to each other.
    /// </summary>
    private MonsterFSM RegenMonster(Client.MatchGuardianInfo _guardianInfo, int _iconIndex, Vector3 _spawnPoint, bool _isAlly)
    {
        var id = GlobalData.GetGuardianAttributeByGuardianID(_guardianInfo.guardianID).GuardianBaseID;
        var _monsterAttribute = GlobalData.instance.monsterAttributeMap[id];

        var _obj = (GameObject)MonsterList.LoadResource(_monsterAttribute.GuardianName, _spawnPoint);
        if (_isAlly) _obj.tag = TagKind.MyGuardian;

        var fsm = _obj.GetComponent<MonsterFSM>();
        // 몬스터
        fsm.monsterID = _monsterAttribute.Id;
        // 가디언
        fsm.GuardianID = _guardianInfo.guardianID;

        fsm.GuardianLevel = _guardianInfo.lev;
        fsm.guardianSkillLevel = _guardianInfo.skillLev;
        fsm.isAlly = _isAlly;
        fsm.monsterAttribute = _monsterAttribute;

        foreach (var hitpointUI in fsm.hitPointMeshBG)
        {
            hitpointUI.enabled = false;
        }

        var myIcon = _isAlly ? myIcons : enemyIcons;
        myIcon[_iconIndex].guardian = fsm;

        TG.SetForceActiveTrue(myIcon[_iconIndex].transform);
        fsm.MatchAttackMonster = myIcon[_iconIndex];
        fsm.MatchAttackMonster.SetIconByFriendGuardianID(_guardianInfo.guardianID, _guardianInfo.lev, _guardianInfo.skillLev, 0, _isAlly, _guardianInfo.itemUID);

        return fsm;
    }

    /// <summary>
    /// Spawns the raid boss from raidBossAttributeMap, turned 90 degrees around Y, and writes its
    /// level, attack, defense and HP into the global raid boss data.
    /// </summary>
    private MonsterFSM RegenEnemyMonsterBoss(int _bossMonsterID, Vector3 _spawnPoint)
    {
        GlobalData.RaidBossAttribute bossAttribute = GlobalData.instance.raidBossAttributeMap[_bossMonsterID];
        var monsterObject = (GameObject)MonsterList.LoadResource(bossAttribute.PrefabName, _spawnPoint);
        monsterObject.tag = TagKind.MyGuardian;

        OtherPatternFSM fsm = monsterObject.GetComponent<OtherPatternFSM>();

        fsm.isBoss = true;
        fsm.transform.position = _spawnPoint;
        fsm.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        fsm.otherPatternMonsterAttribute = bossAttribute;

        // hardcoded
        fsm.SetHpMax(10000000f);

        // Boss HP and remaining HP are both read from HpMax after SetHpMax, so they follow its
        // value.
        GHGlobal.instance.raidBoss.m_BossLev = 60;
        GHGlobal.instance.raidBoss.m_BossAtk = 1;
        GHGlobal.instance.raidBoss.m_BossHP = (int)fsm.HpMax;
        GHGlobal.instance.raidBoss.m_BossDef = 10000;
        GHGlobal.remainedRaidBossHp = (int)fsm.HpMax;

        return fsm;
    }
}
