/*
 * Supplies the parent path, prefab name and local position used to place the ItemInfoBox
 * singleton.
 */
using UnityEngine;

using Hanoi;

public class ItemInfoBoxAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; }
    }

    public override string PrefabName
    {
        get { return "ItemInfoBox"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(182.0708f, 0.0001599789f, 0); }
    }
}
