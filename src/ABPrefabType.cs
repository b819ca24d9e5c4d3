/*
 * Holds an asset bundle name, a prefab name and a loaded bundle.
 */
using System;
using UnityEngine;

[Serializable]
public class ABPrefabType
{
    public string bundleName;
    public string prefabName;
    public AssetBundle assetBundle;
}
