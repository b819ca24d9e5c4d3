/*
 * Placement settings for the SummonWindow singleton: its prefab name, its parent path under the
 * menu confirm UI, and a local position at z -1000.
 */
using UnityEngine;

public class SummonWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
        }
    }

    public override string PrefabName
    {
        get
        {
            return "SummonWindow";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0, 0, -1000f);
        }
    }
}
