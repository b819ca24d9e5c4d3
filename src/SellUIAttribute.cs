/*
 * Attribute for the SellUI singleton: places its prefab under the shared content middle anchor at
 * a fixed local position.
 */
using UnityEngine;
using Server;

public class SellUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return GHSingletonAttribute.ContentsUI1_MiddleAnchor; }
    }

    public override string PrefabName
    {
        get { return "SellUI"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(-0.0001599193f, 0.0001599789f, 0.0000000000f); }
    }
}
