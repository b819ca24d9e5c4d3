/*
 * Spawns the player's matched guardian monsters as a preview and tracks them by slot. Start waits
 * for login data. It takes the entry at list position 0 as the boss, if that entry is valid, and
 * the other valid entries as normal guardians. Each one is spawned through RegenMonster, and every
 * spawn is yielded on, so they run one after another. RegenMonster loads the prefab and a larger
 * texture from asset bundles and records the object in spawnMonster, spawnMonsterIDSlot and
 * previewMonsters. It also returns normal guardians through a shared list so Start can reorder
 * them by size.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Client;

public class DefenceCastle : MonoBehaviour
{
    public static DefenceCastle instance;

    /// <summary>
    /// Cached from GHGlobal.instance when Start begins, then read for the login flag and the match
    /// guardian list.
    /// </summary>
    private GHGlobal gHGlobal;

    /// <summary>
    /// Holds every object RegenMonster spawns, boss included; RemovePreviewMonster destroys them
    /// all.
    /// </summary>
    [SerializeField]
    private BetterList<GameObject> previewMonsters = new BetterList<GameObject>();

    /// <summary>
    /// 소환한 각 슬롯별 수호몬스터(0=Boss, 1~5=일반)
    /// </summary>
    public GameObject[] spawnMonster = new GameObject[6];

    /// <summary>
    /// 수호몬스터 ID별 슬롯 인덱스
    /// </summary>
    public Dictionary<int, int> spawnMonsterIDSlot = new Dictionary<int, int>(4);

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        // Compares before clearing, so a newer DefenceCastle that already took over instance in
        // its own Awake is not wiped when this older one is destroyed.
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// MatchGuardianInfo[0]을 보스로 수호몬스터 소환(GuardianID != 0)
    /// </summary>
    IEnumerator Start()
    {
        gHGlobal = GHGlobal.instance;

        MatchGuardianInfo bossGuardian = null;
        List<MatchGuardianInfo> normalGuardians = new List<MatchGuardianInfo>();

        // Polls once per frame until login data is flagged ready, because matchPlayerInfo is read
        // right after.
        while (gHGlobal.initLoginData == false)
            yield return null;

        yield return null;

        List<MatchGuardianInfo> matchGuardianInfos = null;

        matchGuardianInfos = gHGlobal.matchPlayerInfo.matchGuardianInfos;

        // Entries with guardianID 0 or no monster attribute are skipped. Only list position 0 can
        // become the boss, so if entry 0 is skipped there is no boss and a valid entry at position
        // 1 still counts as normal.
        for (int i = 0; i < matchGuardianInfos.Count; i++)
        {
            MatchGuardianInfo info = matchGuardianInfos[i];

            //  ID가 없으면 skip
            if (info.guardianID == 0)
                continue;

            // 수호몬스터의 정보
            int monsterID = GlobalData.GetGuardianAttributeByGuardianID(info.guardianID).GuardianBaseID;

            //몬스터 테이블 정보가 없으면 skip
            if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false)
            {
                Debug.LogWarning("globalData.monsterAttributesMap.ContainsKey(matchGuardianInfo.itemID) == false: " + monsterID);
                continue;
            }

            // 처음 0번만 보스로 넘겨준다.
            if (i == 0)
            {
                bossGuardian = info;
            }
            else
            {
                normalGuardians.Add(info);
            }
        }

        if (bossGuardian != null)
        {
            // The boss uses the GuardianNormal1 point with isBoss true. It therefore stays out of
            // the preview list, and in arena mode its level label gets the boss offset and scale.
            yield return StartCoroutine(RegenMonster(bossGuardian, MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal1], true, null));
        }

        List<MonsterFSM> previewNormalMonsters = new List<MonsterFSM>();

        for (int spawnIndex = 0; spawnIndex < normalGuardians.Count; spawnIndex++)
        {
            // 수호몬스터의 정보
            int monsterID = GlobalData.GetGuardianAttributeByGuardianID(normalGuardians[spawnIndex].guardianID).GuardianBaseID;

            //  몬스터 테이블 정보가 없으면 skip
            if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false)
            {
                Debug.LogWarning("globalData.monsterAttributesMap.ContainsKey(normalGuardians[spawnIndex].itemID) == false: " + monsterID);
                continue;
            }
            // Placement follows the guardian's own index, not its list position. An index outside
            // 1 to 5 spawns nothing.
            switch (normalGuardians[spawnIndex].index)
            {
                case 1:
                    yield return StartCoroutine(RegenMonster(normalGuardians[spawnIndex], MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal1], false, previewNormalMonsters));
                    break;
                case 2:
                    yield return StartCoroutine(RegenMonster(normalGuardians[spawnIndex], MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal2], false, previewNormalMonsters));
                    break;
                case 3:
                    yield return StartCoroutine(RegenMonster(normalGuardians[spawnIndex], MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal3], false, previewNormalMonsters));
                    break;
                case 4:
                    yield return StartCoroutine(RegenMonster(normalGuardians[spawnIndex], MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal4], false, previewNormalMonsters));
                    break;
                case 5:
                    yield return StartCoroutine(RegenMonster(normalGuardians[spawnIndex], MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal5], false, previewNormalMonsters));
                    break;
                default:
                    break;
            }
        }

        // Only three or more normal guardians are reordered; with one or two, each keeps its
        // index-based point.
        if (previewNormalMonsters.Count > 2)
        {
            // 크기에 따른 정렬
            previewNormalMonsters.Sort((m1, m2) => m1.viewScale.CompareTo(m2.viewScale) * -1);

            // The comparison is multiplied by -1, so the list is sorted by viewScale in descending
            // order, and rank sets the point. For example, scales 1.2, 0.8, 1.5 become 1.5, 1.2,
            // 0.8 on GuardianNormal1, 2, 3. A sixth or later entry keeps its position. Only
            // positions move; spawnMonster and spawnMonsterIDSlot keep the index-based slots.
            for (int i = 0; i < previewNormalMonsters.Count; i++)
            {
                MonsterFSM monster = previewNormalMonsters[i];

                switch (i)
                {
                    case 0:
                        monster.transform.position = MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal1].transform.position;
                        break;
                    case 1:
                        monster.transform.position = MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal2].transform.position;
                        break;
                    case 2:
                        monster.transform.position = MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal3].transform.position;
                        break;
                    case 3:
                        monster.transform.position = MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal4].transform.position;
                        break;
                    case 4:
                        monster.transform.position = MenuSpawnPoint.guardianSpawnPointMap[MenuSpawnPoint.SpawnerType.GuardianNormal5].transform.position;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    // 몬스터 정보 출력 및 설정
    public IEnumerator RegenMonster(MatchGuardianInfo guardianInfo, MenuSpawnPoint menuSpawnPoint, bool isBoss, List<MonsterFSM> previewNormalMonsters)
    {
        // 몬스터가 들어갈 자리가 마련되었는지
        int slotIndex = guardianInfo.index;
        // Stamps the guardian ID and slot onto the spawn point used. The slot is
        // guardianInfo.index and also indexes spawnMonster, so it must be 0 to 5.
        menuSpawnPoint.guardianID = guardianInfo.guardianID;
        menuSpawnPoint.slotIndex = slotIndex;

        // 수호 몬스터가 어떤 종류인지 확인
        // 수호몬스터의 정보
        int monsterID = GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID).GuardianBaseID;

        // 장착한 몬스터가 들어갈 위치
        Transform SpawnPositon = menuSpawnPoint.transform;

        // Indexes the map directly, so a missing monster ID throws; Start filters those IDs out
        // before calling.
        GlobalData.MonsterAttribute regenMonster = GlobalData.instance.monsterAttributeMap[monsterID];

        // 몬스터 이름
        string prefabName = regenMonster.GuardianName;

        // The bundle must be ready before LoadResource instantiates the prefab at the spawn
        // position.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));

        GameObject monsterType = (GameObject)MonsterList.LoadResource(prefabName, SpawnPositon.position);

        SkinnedMeshRenderer skinnedMeshRenderer = monsterType.GetComponentInChildren<SkinnedMeshRenderer>();

        // The large texture name is the current main texture name plus B, so Goblin becomes
        // GoblinB. If that texture fails to load, the original stays. Reading material gives this
        // renderer its own material instance, so the swap leaves other objects alone.
        string bigTextureName = string.Format("{0}B", skinnedMeshRenderer.material.mainTexture.name);

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(bigTextureName));

        Texture bigTexture = (Texture)BundleManager.Load(bigTextureName, typeof(Texture));

        if (bigTexture != null)
        {
            skinnedMeshRenderer.material.mainTexture = bigTexture;
        }

        // An object already in this slot is destroyed and replaced, so respawning a slot does not
        // leave the old monster behind.
        if (spawnMonster[slotIndex] != null)
        {
            Debug.Log("비어 있는 슬롯 = " + spawnMonster[slotIndex]);
            Destroy(spawnMonster[slotIndex]);
        }
        spawnMonster[slotIndex] = monsterType;

        // A repeated guardian ID overwrites its earlier slot entry.
        spawnMonsterIDSlot[guardianInfo.guardianID] = slotIndex;

        previewMonsters.Add(monsterType);

        MonsterFSM goblinFSM = monsterType.GetComponent<MonsterFSM>();
        // The Unity object bool check skips setup when the prefab has no MonsterFSM.
        if (goblinFSM)
        {
            // 몬스터 아이디 초기화
            goblinFSM.monsterID = regenMonster.Id;
            // 수호 아이디 초기화
            goblinFSM.GuardianID = guardianInfo.guardianID;
            // 수호 몬스터 레벨
            goblinFSM.GuardianLevel = guardianInfo.lev;
            // 수호 스킬 레벨
            goblinFSM.guardianSkillLevel = guardianInfo.skillLev;

            // HP bar만 없애는 방법과 빈 스프라이트를 보여주는 방법 검토 결과 없애는 방법을 선정.
            foreach (UISprite item in goblinFSM.hitPointMeshBG)
            {
                // Disables each HP bar background sprite so the preview shows no health bar.
                item.enabled = false;
            }
        }

        int level = guardianInfo.lev;

        // In MonsterArena mode, a level label is loaded at the monster's effect position and
        // rotated 180 degrees about Y. For the boss, it is moved 3 units along Z and scaled to
        // 0.8.
        if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("IngameLable"));

            GameObject go = (GameObject)Instantiate(BundleManager.Load("IngameLable"));

            UILabel lvLable = go.GetComponentInChildren<UILabel>();
            lvLable.transform.position = goblinFSM.GetEffectPos();
            lvLable.transform.Rotate(0, 180, 0);

            if (isBoss)
            {
                lvLable.transform.position = goblinFSM.GetEffectPos() + new Vector3(0, 0, 3);
                lvLable.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }

            // Parenting comes after positioning, so the world position set above is kept and the
            // label then follows the monster.
            lvLable.transform.parent = goblinFSM.transform;
            lvLable.text = string.Format("Lv {0}", level);
        }

        // Only normal guardians go into the caller's list, which Start reorders once all spawns
        // finish.
        if (isBoss == false && previewNormalMonsters != null)
        {
            previewNormalMonsters.Add(goblinFSM);
        }
    }

    /// <summary>
    /// 프리뷰 몬스터를 파괴하고 리스트도 정리한다.
    /// </summary>
    public void RemovePreviewMonster()
    {
        // Destroys every tracked preview object, then releases the list. spawnMonster and
        // spawnMonsterIDSlot are not cleared here.
        if (previewMonsters != null)
        {
            foreach (GameObject previewMonster in previewMonsters)
            {
                Destroy(previewMonster);
            }
            previewMonsters.Release();
        }
    }
}
