/*
 * Spawns randomSpawnCount copies of an asset-bundle object at distinct, randomly chosen child
 * transforms named "point", then destroys its own game object. The bundle is first made ready,
 * using the spawn object's name as the key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AreaProjectileSpawner : MonoBehaviour
{

    public GameObject spawnObject;
    public int randomSpawnCount;
    List<Transform> spawnPositions = new List<Transform>();

    void Awake()
    {
        if(spawnObject != null && randomSpawnCount > 0)
        {
            // The search includes this object itself and all active descendants.
            Transform[] child = GetComponentsInChildren<Transform>();
            foreach (Transform t in child)
            {
                if (t.name.Equals("point"))
                {
                    spawnPositions.Add(t);
                }
            }
            StartCoroutine(InstantiateObject());            
        }
         
    }

    public IEnumerator InstantiateObject()
    {
        string strSpawnObject = spawnObject.name;
        int index = 0;
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(strSpawnObject));
        // Each used point is removed, so no position repeats. With 5 points and a count of 7, only
        // 5 are spawned before the loop stops.
        while (randomSpawnCount > 0 )
        {
            if(spawnPositions == null || spawnPositions.Count == 0)
            {
                break;
            }
            GameObject bundleObject = (GameObject)BundleManager.InstantiateObject(strSpawnObject);
            index = UnityEngine.Random.Range(0, spawnPositions.Count);
            bundleObject.transform.position = spawnPositions[index].position;
            spawnPositions.Remove(spawnPositions[index]);
            randomSpawnCount--;
        }

        // Reached after spawning finishes or the points run out. When Awake skips spawning, this
        // object is not destroyed.
        Destroy(gameObject);
    }
}
