/*
 * Defines serializable prefab spawn settings and a component that holds an array of them. It also
 * defines a spawner that waits for bundles to load, readies a named bundle, and instantiates its
 * GameObject at this object's local origin, optionally overriding the scale.
 */
using UnityEngine;
using System;
using System.Collections;

public class PrefabSpawnInfo : MonoBehaviour
{
    public PrefabSpawnerType[] destoryPrefab;
}

[Serializable]
/// <summary>
/// The class of prefab spawn info.
/// </summary>
public class PrefabSpawnerType
{
    public bool applyMonster = true;
    public bool applyGuardian = true;
    public bool applyAlly = true;
    public bool applyEnemy = true;

    public string prefabName = string.Empty;
    public float scale = 1f;
    public Vector3 position = Vector3.zero;
    
    public float delayTime = 0f;
    
    [HideInInspector]
    public Vector3 spawnPosition = Vector3.zero;
    [HideInInspector]
    public Transform spawnTransform = null;
    
}

/// <summary>
/// The class of prefab spawner.
/// </summary>
public class PrefabSpawner : MonoBehaviour
{
    public string bundleName;
    public bool changeLocalScale;
    public Vector3 localscale = Vector3.one;

    private IEnumerator Start()
    {
        
        while (!BundleManager.LoadComplete)
        {
            yield return null;
        }

        // Load is called only after both the global wait and this bundle's readiness coroutine
        // finish.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(bundleName));

        UnityEngine.Object bundleObject = BundleManager.Load(bundleName, typeof(GameObject));

        GameObject loadObject = (GameObject)TG.Instantiate(bundleObject);
        // Parenting first makes the zero localPosition relative to the spawner rather than to the
        // world.
        loadObject.transform.parent = transform;
        loadObject.transform.localPosition = Vector3.zero;

        if(changeLocalScale)
            loadObject.transform.localScale = localscale;
    }    
}
