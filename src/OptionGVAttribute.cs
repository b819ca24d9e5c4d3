/*
 * Supplies the prefab name, the parent path (a shared GHSingletonAttribute constant) and the local
 * position for the OptionGV singleton.
 */
using UnityEngine;

public class OptionGVAttribute : GHSingletonAttribute
{
    public override string PrefabName
    {
        get { return "OptionGV"; }
    }

    public override string OrigianlPath
    {
        get { return GHSingletonAttribute.MenuContentsUIMiddleAnchor; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return (MessageVector3)new Vector3(0.00005882978f, 0f, -136.3677f); }
    }
}
