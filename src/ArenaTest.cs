/*
 * Test harness for an arena fight between two guardian lineups. It loads the game's core asset
 * bundles, spawns each side's guardians with level labels and UI icons, and then reports each
 * guardian's damage per second. Start drives the whole sequence as one coroutine: the CDN update,
 * then singleton bundles in a fixed order, then the icon lookup, then LoadGurdians for allies and
 * for enemies, which calls RegenMonster once per entry. RegenMonster registers each spawned
 * MonsterFSM as a key in myGuardians or enemyGuardians, and GatherDamageInfo adds damage only to
 * those keys. OnGUI divides those totals by the seconds counted in elapsedTime, and its restart
 * button tears everything down and runs Start again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ArenaTest : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened ArenaTest is the one reached through this field.
    /// </summary>
    public static ArenaTest instance;
    /// <summary>
    /// Set only after both lineups are spawned; OnGUI draws nothing until then, and the restart
    /// button clears it again.
    /// </summary>
    bool testStart = false;
    /// <summary>
    /// Used as a seconds counter that starts from the default DateTime (tick 0) and is advanced by
    /// one second per pass of the loop at the end of Start.
    /// </summary>
    DateTime elapsedTime;


    /// <summary>
    /// Lineups to spawn, up to five per side. Each entry's index (1 to 5) picks its icon slot and,
    /// for allies, its spawn point. These lists survive a restart, so the same guardians are
    /// spawned again.
    /// </summary>
    public List<Client.MatchGuardianInfo> myGuardianInfos = new List<Client.MatchGuardianInfo>(5);
    public List<Client.MatchGuardianInfo> enemyGuardianInfos = new List<Client.MatchGuardianInfo>(5);

    /// <summary>
    /// Total damage dealt by each spawned guardian, starting at 0 when RegenMonster registers it;
    /// MonsterFSM attackers that are not keys here add nothing.
    /// </summary>
    Dictionary<MonsterFSM, float> myGuardians = new Dictionary<MonsterFSM, float>(5);
    Dictionary<MonsterFSM, float> enemyGuardians = new Dictionary<MonsterFSM, float>(5);


    /// <summary>
    /// Icon slots Monster1..Monster5 found in Start; slot i belongs to the guardian whose index is
    /// i + 1.
    /// </summary>
    List<MatchAttackMonster> myIcons = new List<MatchAttackMonster>(5);
    List<MatchAttackMonster> enemyIcons = new List<MatchAttackMonster>(5);

    /// <summary>
    /// Hides the stage property object and creates the GHGlobal singleton when one exists, hides
    /// the preview camera, and gives this object an AudioListener if it has none.
    /// </summary>
    void Awake()
    {
        instance = this;

        if (StagePropertie.instance)
        {
            StagePropertie.instance.gameObject.SetActive(false);
            GHStage.InstantiateSingletonObject("GHGlobal");
        }

        var preview = GameObject.Find("PreviewMonster/Camera_BF");
        if (preview)
        {
            preview.SetActive(false);
        }

        if (gameObject.GetComponent<AudioListener>() == null) // add AudioListener
        {
            gameObject.AddComponent<AudioListener>();
        }
    }

    public void InitGuardian()
    {
        // Adds one identical guardian entry to each side.
        myGuardianInfos.Add(new Client.MatchGuardianInfo(800384, 0, 1, 1, 0, 1));
        enemyGuardianInfos.Add(new Client.MatchGuardianInfo(800384, 0, 1, 1, 0, 1));
    }

    /// <summary>
    /// Order matters here: BundleManager must finish its CDN update before any bundle is read, and
    /// GlobalData must exist before guardian attributes are looked up.
    /// </summary>
    IEnumerator Start()
    {
        print("start");
        yield return null;
        BundleManager.InstantiatePersistObject("BundleManager");
        BundleManager.instance.BeginCdnUpdate(1, false);

        while (!BundleManager.LoadComplete)
            yield return null;

        string abName = "GlobalData";

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(abName));
        GHStage.InstantiateSingletonObject(abName);

        // LoadGurdians and RegenMonster read GlobalData.instance, so nothing continues until that
        // singleton exists.
        while (GlobalData.instance == null)
        {
            yield return null;
        }
        abName = "GoblinHunterOption";
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(abName));
        GHStage.InstantiateSingletonObject(abName);


        abName = "GHStage";
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(abName));
        GHStage.InstantiateSingletonObject(abName);

        abName = "StageUIRoot";
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(abName));
        GHStage.InstantiateSingletonObject(abName);

        GHStage.IsFight = true; // 전투중이라고 ㅋㅋ


        var stageUIRoot = GameObject.Find("StageUIRoot").transform;

        var myIconParent = stageUIRoot.FindChild("Camera/NoneStaticPanel/TopRightAnchor/MatchAttackMosnter");
        var enemyIconParent = stageUIRoot.FindChild("Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter");
        myIconParent.localPosition = new Vector3(0, 88, 0);

        // Fills both icon lists with the five slots and hides them all; RegenMonster shows only
        // the slots that receive a guardian, so unused slots stay hidden.
        for (int i = 0; i < 5; i++)
        {
            myIcons.Add(myIconParent.FindChild(string.Format("Monster{0}", i + 1)).GetComponent<MatchAttackMonster>());
            enemyIcons.Add(enemyIconParent.FindChild(string.Format("Monster{0}", i + 1)).GetComponent<MatchAttackMonster>());

            myIcons[i].gameObject.SetActive(false);
            enemyIcons[i].gameObject.SetActive(false);
        }

        // Allies are spawned first, one guardian at a time, and the clock below starts only after
        // both sides are in place.
        yield return StartCoroutine(LoadGurdians(myGuardianInfos, true));
        yield return StartCoroutine(LoadGurdians(enemyGuardianInfos, false));

        Debug.LogWarning("가디언 로드 끝");

        testStart = true;

        // Runs until StopAllCoroutines in the restart handler; each pass adds one second, so after
        // 75 passes the clock reads 01 : 15.
        while (true)
        {
            elapsedTime = elapsedTime.AddSeconds(1);
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Spawns one side in list order. Entries whose base monster ID is missing from
    /// monsterAttributeMap are logged and skipped, so RegenMonster never looks up a missing key.
    /// </summary>
    IEnumerator LoadGurdians(List<Client.MatchGuardianInfo> normalGuardians, bool isAlly)
    {
        var spawnIndex = 0;
        while (spawnIndex < normalGuardians.Count)
        {
            int monsterID = GlobalData.GetGuardianAttributeByGuardianID(normalGuardians[spawnIndex].guardianID).GuardianBaseID;

            if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false)
            {
                Debug.LogWarning("globalData.monsterAttributesMap.ContainsKey(normalGuardians[spawnIndex].itemID) == false: " + monsterID);
                spawnIndex++;
                continue;
            }

            var spawnPos = Vector3.zero;

            var spawnPosIndex = normalGuardians[spawnIndex].index;

            // Allies use the fixed menu spawn point named by the entry's index. Enemies use the
            // spawn point keyed by the entry's position in the list, so an enemy with index 3
            // listed first spawns at key 0. An index outside 1..5 leaves the position at
            // Vector3.zero.
            switch (spawnPosIndex)
            {
                case 1:
                    spawnPos = isAlly == false ? EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnIndex].transform.position : MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal1].transform.position;
                    break;
                case 2:
                    spawnPos = isAlly == false ? EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnIndex].transform.position : MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal2].transform.position;
                    break;
                case 3:
                    spawnPos = isAlly == false ? EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnIndex].transform.position : MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal3].transform.position;
                    break;
                case 4:
                    spawnPos = isAlly == false ? EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnIndex].transform.position : MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal4].transform.position;
                    break;
                case 5:
                    spawnPos = isAlly == false ? EnemyGuardianSpawnPoint.EnemyGuardianSpawnPointMap[spawnIndex].transform.position : MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal5].transform.position;
                    break;
            }

            yield return StartCoroutine(RegenMonster(normalGuardians[spawnIndex], spawnPos, isAlly)); // 내 가디언 or 상대 가디언?
            spawnIndex++;
        }
    }

    /// <summary>
    /// Loads the guardian's prefab bundle, instantiates it at the given point and copies the
    /// entry's ID, level and skill level onto its MonsterFSM. It then binds the guardian to icon
    /// slot index - 1 (index 1 uses Monster1) and adds a level label under it.
    /// </summary>
    public IEnumerator RegenMonster(Client.MatchGuardianInfo guardianInfo, Vector3 menuSpawnPoint, bool isAlly)
    {
        var monsters = isAlly == false ? enemyGuardians : myGuardians;

        int monsterID = GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID).GuardianBaseID;
        GlobalData.MonsterAttribute regenMonster = GlobalData.instance.monsterAttributeMap[monsterID];

        string prefabName = regenMonster.GuardianName;
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));

        GameObject monsterType = (GameObject)MonsterList.LoadResource(prefabName, menuSpawnPoint);

        if (isAlly)
        {
            // Only allies are retagged; enemies keep the prefab's own tag.
            monsterType.tag = TagKind.MyGuardian;
        }
        MonsterFSM goblinFSM = monsterType.GetComponent<MonsterFSM>();
        goblinFSM.monsterID = regenMonster.Id;
        goblinFSM.GuardianID = guardianInfo.guardianID;
        goblinFSM.GuardianLevel = guardianInfo.lev;
        goblinFSM.guardianSkillLevel = guardianInfo.skillLev;
        goblinFSM.isAlly = isAlly;

        foreach (var item in goblinFSM.hitPointMeshBG)
        {
            item.enabled = false;
        }

        var icons = isAlly == false ? enemyIcons : myIcons;

        icons[guardianInfo.index - 1].guardian = goblinFSM;
        // Shows the slot that Start hid.
        icons[guardianInfo.index - 1].transform.SetForceActiveTrue();
        goblinFSM.MatchAttackMonster = icons[guardianInfo.index - 1];
        goblinFSM.MatchAttackMonster.SetIconByFriendGuardianID(guardianInfo.guardianID, guardianInfo.lev, guardianInfo.skillLev, 0, isAlly, guardianInfo.itemUID);


        int level = guardianInfo.lev;

        // Lable lv 표시
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("IngameLable"));

        GameObject go = (GameObject)Instantiate(BundleManager.Load("IngameLable"));
        UILabel lvLable = go.GetComponentInChildren<UILabel>();
        // The label is placed at the effect position and turned to face the other way, then
        // parented so it follows the guardian.
        lvLable.transform.position = goblinFSM.GetEffectPos();
        lvLable.transform.Rotate(0, 180, 0);
        lvLable.transform.parent = goblinFSM.transform;
        lvLable.text = string.Format("Lv {0}", level);

        // Registered last, so damage reported while the prefab and label are still loading is not
        // counted.
        monsters[goblinFSM] = 0;
    }

    /// <summary>
    /// Keys 1 to 5 press the ally icons in slot order, the same as clicking Monster1..Monster5.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            myIcons[0].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            myIcons[1].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            myIcons[2].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            myIcons[3].OnClick();
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            myIcons[4].OnClick();
        }
    }

    void OnGUI()
    {
        if (testStart == false)
        {
            return;
        }

        GUI.Label(new Rect(Screen.width * 0.5f, 0, 200, 100), string.Format("{0:00} : {1:00}", elapsedTime.Minute, elapsedTime.Second));



        // elapsedTime started at tick 0, so its ticks read as a TimeSpan are the elapsed seconds.
        // For example, 90 seconds and 300 damage shows DPS 3.33.
        var seconds = new TimeSpan(elapsedTime.Ticks);
        int totalSec = (int)seconds.TotalSeconds;

        var xPos = Screen.width * 0.5f + 100;
        var xPos2 = Screen.width * 0.5f - 200;

        // Each label adds 20 before drawing, so the headers sit at y 20 and the first guardian row
        // at y 40.
        var yPos = 0f;
        var yPos2 = 0f;

        GUI.Label(new Rect(xPos, yPos += 20, 200, 100), "Ally");
        GUI.Label(new Rect(xPos2, yPos2 += 20, 200, 100), "Enemy");

        // Ally rows go right of center and enemy rows left of center; empty slots are skipped.
        for (int i = 0; i < myIcons.Count; i++)
        {
            var item = myIcons[i].guardian;
            if (item == null)
            {
                continue;
            }

            GUI.Label(new Rect(xPos, yPos += 20, 200, 300), string.Format("guardianID : {0}, DPS {1:0.00}", item.GuardianID, myGuardians[item] / totalSec));
        }

        for (int i = 0; i < enemyIcons.Count; i++)
        {
            var item = enemyIcons[i].guardian;
            if (item == null)
            {
                continue;
            }

            GUI.Label(new Rect(xPos2, yPos2 += 20, 200, 300), string.Format("guardianID : {0}, DPS {1:0.00}", item.GuardianID, enemyGuardians[item] / totalSec));

        }


        int buttonWidth = 100;
        // Restart: destroys every MonsterFSM in the scene and resets the clock, the damage tables
        // and the icon lists. It then stops this object's coroutines, which ends both the timer
        // loop and any load still running, before running Start again from the top.
        if (GUI.Button(new Rect(Screen.width - buttonWidth, 0, buttonWidth, 60), "다시하기"))
        {
            print("다시하기");

            var mFSM = FindObjectsOfType<MonsterFSM>();
            for (int i = 0; i < mFSM.Length; i++)
            {
                mFSM[i].StopAllCoroutines();
                Destroy(mFSM[i].gameObject);
            }

            elapsedTime = new DateTime();

            myGuardians = new Dictionary<MonsterFSM, float>(5);
            enemyGuardians = new Dictionary<MonsterFSM, float>(5);


            myIcons = new List<MatchAttackMonster>(5);
            enemyIcons = new List<MatchAttackMonster>(5);

            testStart = false;

            StopAllCoroutines();
            StartCoroutine(Start());
        }
    }

    /// <summary>
    /// Adds damage to the attacker's total on whichever side registered it; a null attacker is only
    /// logged.
    /// </summary>
    internal void GatherDamageInfo(Attackable attacker, float damage)
    {

        if (attacker == null)
        {
            print("attacker == null");
            return;
        }
        var fsm = attacker as MonsterFSM;

        if (myGuardians.ContainsKey(fsm))
        {
            myGuardians[fsm] += damage;
        }
        if (enemyGuardians.ContainsKey(fsm))
        {
            enemyGuardians[fsm] += damage;
        }
    }
}
