/*
 * Supplies the parent anchor path, prefab name and local position for a GHSingleton type declared
 * with this attribute.
 */
using UnityEngine;


public class OpenGuardianBoxAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return MenuContentsUI2MiddleAnchor; }
    }

    public override string PrefabName
    {
        get { return "OpenGuardianBox"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(0f, 0f, -296.4024f); }
    }
}
