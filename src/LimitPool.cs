/*
 * Keeps a fixed ring of pre-made inactive copies for each prefab name and hands them out in turn
 * from Spawn. The first LimitPool to wake becomes the static instance, builds the startPool rings
 * and registers ReleaseResource to run at each scene end, which destroys every copy and empties
 * the map. There is no return call, so a copy is handed out again after limitCount more spawns of
 * its prefab, whether or not it is still in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class LimitPool : MonoBehaviour
{
    public static LimitPool instance;

    public LimitPoolObject[] startPool;
    private GameObject m_go;

    /// <summary>
    /// Keyed by the prefab's name, so two prefabs that share a name share one ring.
    /// </summary>
    public Dictionary<string, LimitPoolObject> poolMap = new Dictionary<string, LimitPoolObject>();
    /// <summary>
    /// Ring size for prefabs first seen by Spawn rather than listed in startPool.
    /// </summary>
    public static int defaultLimitCount = 5;

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        ReleaseResource();
    }

    void Awake()
    {
        // A later LimitPool leaves the existing instance in place and builds nothing.
        if (instance != null)
        {
            return;
        }
        m_go = gameObject;
        instance = this;
        ReleaseResource();
        // Registered once; ReleaseResource unregisters itself when it finds its object already
        // destroyed.
        StagePropertie.OnEndSceneExecuteRepeat.Add(ReleaseResource);

        foreach (LimitPoolObject item in startPool)
        {
            InitPoolObject(item);
        }
    }

    public void InsertPoolObject(GameObject obj, int count)
    {
        LimitPoolObject newPoolObject = new LimitPoolObject(obj, count);
        InitPoolObject(newPoolObject);
    }

    void ReleaseResource()
    {
        // m_go is null once this object is destroyed, or when this component never became the
        // instance.
        if (m_go == null)
        {
            StagePropertie.OnEndSceneExecuteRepeat.Remove(ReleaseResource);
            return;
        }

        foreach (LimitPoolObject pool in poolMap.Values)
        {
            // Destroys every slot of each ring, including copies that are still active in the
            // scene.
            for (int i = 0; i < pool.limitCount; i++)
            {
                Destroy(pool.spawnedObject[i]);
            }
        }

        poolMap.Clear();
    }

    /// <summary>
    /// Creates limitCount inactive copies parented under the instance and stores the ring under the
    /// prefab name, replacing any ring already there. A scale of 0 keeps the prefab's own scale.
    /// </summary>
    private void InitPoolObject(LimitPoolObject item, float scale = 0)
    {
        item.spawnedObject = new GameObject[item.limitCount];

        for (int i = 0; i < item.limitCount; i++)
        {
            item.spawnedObject[i] = TG.Instantiate(item.poolObject) as GameObject;
            item.spawnedObject[i].SetActive(false);
            if (scale != 0)
            {
                item.spawnedObject[i].transform.localScale = new Vector3(scale, scale, scale);
            }
            item.spawnedObject[i].transform.parent = instance.transform;
        }

        poolMap[item.poolObject.name] = item;
    }

    /// <summary>
    /// Returns the next copy in the ring, activated and moved to the given pose, or null when there
    /// is no instance or no prefab. The scale applies only when this call is the one that creates
    /// the ring.
    /// </summary>
    public static GameObject Spawn(GameObject spawnType, Vector3 position, Quaternion rotation, float scale = 0)
    {
        if (instance == null || spawnType == null)
        {
            return null;
        }

        if (!instance.poolMap.ContainsKey(spawnType.name))
        {
            var limitPoolObject = new LimitPoolObject(spawnType, defaultLimitCount);
            instance.InitPoolObject(limitPoolObject, scale);
        }

        var poolObject = instance.poolMap[spawnType.name];
        int nextIndex = poolObject.GetIndex();
        var spawnedObject = poolObject.spawnedObject[nextIndex];

        // A slot whose copy was destroyed is refilled with a fresh instance at the requested pose,
        // and that instance is not parented under the pool.
        if (spawnedObject != null)
        {
            spawnedObject.SetActive(true);
            spawnedObject.transform.position = position;
            spawnedObject.transform.rotation = rotation;
            return spawnedObject;
        }

        var obj = Instantiate(spawnType, position, rotation) as GameObject;
        poolObject.spawnedObject[nextIndex] = obj;
        return obj;
    }

    /// <summary>
    /// Unlike the static overload, this one leaves position and rotation as the copy last had them.
    /// </summary>
    public GameObject Spawn(GameObject spawnType)
    {
        if (spawnType == null)
        {
            return null;
        }

        if (!poolMap.ContainsKey(spawnType.name))
        {
            var limitPoolObject = new LimitPoolObject(spawnType, defaultLimitCount);
            InitPoolObject(limitPoolObject);
        }

        var poolObject = poolMap[spawnType.name];
        int nextIndex = poolObject.GetIndex();
        var spawnedObject = poolObject.spawnedObject[nextIndex];

        if (spawnedObject != null)
        {
            spawnedObject.SetActive(true);
        }
        else
        {
            spawnedObject = Instantiate(spawnType) as GameObject;
            poolObject.spawnedObject[nextIndex] = spawnedObject;
        }

        return spawnedObject;
    }


    [System.Serializable]
    public class LimitPoolObject
    {
        public GameObject poolObject;
        [HideInInspector]
        public GameObject[] spawnedObject;
        public int limitCount = 5;

        [HideInInspector]
        public int nextSpawnIndex = -1;

        /// <summary>
        /// Calls SetPoolObject on every DelayDestroy and AnimationClipControll in the prefab,
        /// inactive children included. Entries in startPool are deserialized rather than built
        /// through this constructor, so they skip this step.
        /// </summary>
        public LimitPoolObject(GameObject poolObject, int limitCount)
        {
            this.poolObject = poolObject;

            var dd = poolObject.GetComponentsInChildren<DelayDestroy>(true);
            foreach (var item in dd)
            {
                item.SetPoolObject();
            }

            var ac = poolObject.GetComponentsInChildren<AnimationClipControll>(true);
            foreach (var item in ac)
            {
                item.SetPoolObject();
            }

            this.limitCount = limitCount;
        }

        /// <summary>
        /// Starts at -1 so the first call gives 0; with limitCount 5 the calls give 0, 1, 2, 3, 4
        /// and then 0 again.
        /// </summary>
        public int GetIndex()
        {
            nextSpawnIndex++;
            if (nextSpawnIndex >= limitCount)
            {
                nextSpawnIndex = 0;
            }
            return nextSpawnIndex;
        }
    }
}
