/*
 * Gathers the FightArea components under this object at Start and, on request, hands a guardian ID
 * to every spawn point that matches a position number across all those areas. A static instance is
 * set in Awake and cleared on destroy only while it still refers to this object. Calls must come
 * after Start, since that is when fightAreas is filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterSpawnTrigger : MonoBehaviour
{
    public static MonsterSpawnTrigger instance;

    [HideInInspector]
    public FightArea[] fightAreas;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Init();
    }

    void OnDestroy()
    {
        // Keeps a newer instance from being cleared by an older one that is being destroyed.
        if (instance == this)
        {
            instance = null;
        }
    }

    void Init()
    {
        // Without the includeInactive argument, inactive children are skipped; this object's own
        // FightArea is included.
        fightAreas = gameObject.GetComponentsInChildren<FightArea>();
    }

    public void FindSpawnMonsterPointFromFightAreasChildrenSpawnPositionNumber(int _posNumber, int _guardianID)
    {
        if (fightAreas.Length < 0)
        {
            return;
        }

        List<WindowSpawnPoint> findWindownSpanPoints = new List<WindowSpawnPoint>();

        for (int i = 0; i < fightAreas.Length; ++i)
        {
            if (fightAreas[i] == null)
            {
                continue;
            }

            // Each area's results replace the list, so points are handled only within that area's
            // iteration.
            findWindownSpanPoints = fightAreas[i].FindSpawnMonsterPointFromSpawnPositionNumber(_posNumber);

            if (findWindownSpanPoints == null)
            {
                continue;
            }

            if (findWindownSpanPoints.Count > 0)
            {
                for (int j = 0; j < findWindownSpanPoints.Count; ++j)
                {
                    if (findWindownSpanPoints[j] != null)
                    {
                        // The same guardian ID goes to every matching point in every area.
                        findWindownSpanPoints[j].AddwindowdungeonMonsterIDList(_guardianID);
                            
                        findWindownSpanPoints[j].GetPrefabName();
                    }
                }
            }
        }
    }
}
