/*
 * Spawn point for window-dungeon stages that holds a list of unique monster IDs and spawns them in
 * turn. Position number 0 uses the base LoadMonster. Other positions spawn a guardian through
 * MatchModeManager at a level chosen by stage difficulty. They then wait for it to start, tag it
 * with the position number and apply boss, toon-shader and scale settings. Regeneration is allowed
 * only in window-dungeon game mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
public class WindowSpawnPoint : SpawnPoint
{
    public int positionNumber = 0;
    /// <summary>
    /// Round-robin cursor into windowdungeonMonsterIDList; it wraps back to 0 after the last entry.
    /// </summary>
    int windowdungeonRegenMonsterNumber = 0;

    public Color gizmoColor = Color.green;

    List<int> windowdungeonMonsterIDList = new List<int>();

    protected override SpawnerType SpawnerKind
    {
        get { return SpawnerType.WindowDungeon; }
    }

    protected override Color GizmoColor
    {
        get { return gizmoColor; }
    }

    /// <summary>
    /// Only a non-zero position with an empty ID list reports an invalid regen count.
    /// </summary>
    public override bool IsValidRegenCount()
    {
        if (windowdungeonMonsterIDList.Count <= 0 && positionNumber != 0)
            return false;

        return true;
    }
   

    public void AddwindowdungeonMonsterIDList(int _id)
    {
        // Duplicates are ignored, so each ID appears once per round-robin cycle.
        if (windowdungeonMonsterIDList.Contains(_id) == false)
            windowdungeonMonsterIDList.Add(_id);
    }

    private IEnumerator LoadMonsterWhereWindowDungeon(UnityEngine.Vector3 spawnPosition, int networkID = 0)
    {
        if (windowdungeonMonsterIDList.Count <= 0)
        {
            yield break;
        }

        // The FightArea is taken from the grandparent, or else the great-grandparent.
        fightArea = transform.parent.parent.GetComponent<FightArea>();
        if (fightArea == null)
        {
            fightArea = transform.parent.parent.parent.GetComponent<FightArea>();
        }

        GlobalData globaldataInstance = GlobalData.instance;


        int _loadMonsterID = windowdungeonMonsterIDList[windowdungeonRegenMonsterNumber];

        // The cursor advances before the ID is checked, so an unknown ID is skipped and the next
        // call uses the following entry; for example, list [11, 12, 13] spawns 11, 12, 13, 11.
        windowdungeonRegenMonsterNumber++;
        if (windowdungeonRegenMonsterNumber >= windowdungeonMonsterIDList.Count)
        {
            windowdungeonRegenMonsterNumber = 0;
        }

        // Non-positive IDs and IDs missing from the guardian map spawn nothing.
        if (globaldataInstance.guardianCollectRateAttributeMap.ContainsKey(_loadMonsterID) == false || _loadMonsterID <= 0)
        {
            yield break;
        }




        GlobalData.GuardianAttribute guardianInfo = globaldataInstance.guardianCollectRateAttributeMap[_loadMonsterID];
        GlobalData.MonsterAttribute monsterInfo = globaldataInstance.monsterAttributeMap[guardianInfo.GuardianBaseID];
        // The monster's asset bundle must be ready before the guardian is loaded.
        yield return (StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterInfo.GuardianName)));

        int dungeonMonsterLevel = 1;
        // The monster level comes from WindowDungeonManager's status for the stage difficulty; any
        // other difficulty keeps level 1.
        switch (GHStage.instance.Difficult)
        {
            case DungeonDifficult.Normal:
                dungeonMonsterLevel = WindowDungeonManager.instance.normalStatus.Level;
                break;
            case DungeonDifficult.Hard:
                dungeonMonsterLevel = WindowDungeonManager.instance.hardStatus.Level;
                break;
            case DungeonDifficult.Elite:
                dungeonMonsterLevel = WindowDungeonManager.instance.eliteStatus.Level;
                break;
            case DungeonDifficult.Hell:
                dungeonMonsterLevel = WindowDungeonManager.instance.eliteStatus.Level;
                break;
            default:
                break;
        }
        MonsterFSM _loadFSM = MatchModeManager.LoadAttackGuardian(_loadMonsterID, dungeonMonsterLevel, 1, null, spawnPosition, false, null);

        if (_loadFSM)
        {
            _loadFSM.monsterID = guardianInfo.GuardianBaseID;
            _loadFSM.isBoss = isBoss;
            _loadFSM.fightArea = fightArea;
            // Waits until the monster reports it has started, then tags it with this spawn point's
            // position number.
            while (!_loadFSM.GetisOnStarted())
            {
                yield return null;
            }

            _loadFSM.SetMonsterwhenWindowDungeon(positionNumber);

            if (useToonShader == true)
            {
                if(rootWarpGate) rootWarpGate.bossMonsters.Add(_loadFSM.gameObject);
                Renderer bossRenderer = _loadFSM.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
                bossRenderer.material.shader = toonShader;
                _loadFSM.toonEdgeColor = toonEdgeColor;
            }

            // A scale of 1 or 0 leaves the monster at its default size.
            if (scale != 1f && scale != 0f)
            {
                _loadFSM.SetScale(scale);
            }
        }
    }

    protected override IEnumerator LoadMonsterStageType(UnityEngine.Vector3 spawnPosition, long networkID)
    {
        if (positionNumber == 0)
        {
            // The network ID is narrowed from long to int for both loaders.
            yield return (StartCoroutine(LoadMonster(spawnPosition, (int)networkID)));
        }
        else
        {
            yield return (StartCoroutine(LoadMonsterWhereWindowDungeon(spawnPosition, (int)networkID)));
        }
    }

    public override bool IsRegenable()
    {
        return (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon);
    }
}
