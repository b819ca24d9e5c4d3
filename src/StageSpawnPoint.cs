/*
 * A stage spawn point that draws its gizmo in a color set in the inspector, checks its monster ID
 * against the loaded monster table, and can be turned off separately for normal and hard
 * difficulty.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class StageSpawnPoint : SpawnPoint
{
    public bool hideNormalMode = false;
    public bool hideHardMode = false;

    public Color gizmoColor = Color.red;

    protected override Color GizmoColor
    {
        get
        {
            return gizmoColor;
        }
    }

    protected override SpawnerType SpawnerKind
    {
        get
        {
            return SpawnerType.Stage;
        }
    }

    /// <summary>
    /// Logs an error when the monster ID is missing from the table. The check is skipped when
    /// GlobalData.instance is null.
    /// </summary>
    protected override void OnStartValidCheck()
    {
        if (GlobalData.instance != null && GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false)
        {
            Debug.LogError(string.Format("유효하지 않은 몬스터 아이디가 스폰포인트에 지정되어 있습니다. : {0}", monsterID), transform);
        }
    }

    /// <summary>
    /// Returns false when the hide flag for the current difficulty is set. Any other difficulty
    /// always returns true.
    /// </summary>
    public override bool IsRegenable()
    {
        if (GHStage.instance.Difficult == DungeonDifficult.Normal && hideNormalMode == true)
        {
            return false;
        }
        if (GHStage.instance.Difficult == DungeonDifficult.Hard && hideHardMode == true)
        {
            return false;
        }
        return true;
    }
}
