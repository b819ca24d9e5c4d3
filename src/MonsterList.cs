/*
 * Keeps a single scene instance and spawns monster prefabs by resource name. If the name doesn't
 * load, it tries a chain of fallback names. Every spawn path goes through the first LoadResource.
 * The overload then puts a monster ID into the spawned object's MonsterFSM.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterList : MonoBehaviour
{
    public static MonsterList instance;

    void Awake()
    {
        // Any later copy destroys its own GameObject, so instance stays with the first one that
        // awoke.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.Log("Already have MonsterList, Destroy this gameobject");
            GameObject.Destroy(gameObject);
        }

    }



    public static Object LoadResource(string resourceName, Vector3 spawnPosition)
    {
        try
        {
            Object obj = BundleManager.Load(resourceName, typeof(GameObject));
            if (obj == null)
            {
                // Each fallback swaps the last character, so "Wolf1" tries "WolfP", then "WolfG",
                // and finally the fixed "MushroomP".
                resourceName = resourceName.Remove(resourceName.Length - 1);
                resourceName = resourceName + "P";
                obj = BundleManager.Load(resourceName, typeof(GameObject), true);
            }
            if (obj == null)
            {
                resourceName = resourceName.Remove(resourceName.Length - 1);
                resourceName = resourceName + "G";
                obj = BundleManager.Load(resourceName, typeof(GameObject), true);
            }
            if (obj == null)
            {
                resourceName = "MushroomP";
                obj = BundleManager.Load(resourceName, typeof(GameObject));
            }

            Object client = TG.Instantiate(obj, spawnPosition, Quaternion.identity);

            return client;
        }

        catch (System.Exception e)
        {
            // The log shows the last name tried, which may be a fallback rather than the name that
            // was asked for.
            Debug.LogError(string.Format("{0}, {1}", e, resourceName));
        }
        return null;
    }

    public static Object LoadResource(string resourceName, Vector3 spawnPosition, int nID)
    {
        Object client = LoadResource(resourceName, spawnPosition);

        MonsterFSM data = (client as GameObject).GetComponent<MonsterFSM>();

        if (null == data)
        {
            // The object is still returned when MonsterFSM is missing; only monsterID is left
            // unset.
            Debug.LogWarning("MonsterFSM 못찾음");
        }
        else
        {
            data.monsterID = nID;
        }
        return client;
    }
}
