/*
 * Gives the singleton loader the OpenItemBox prefab, its middle-anchor parent path, and a fixed
 * position pushed back on the z axis.
 */
using UnityEngine;
using Server;

public class OpenItemBoxAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; }
    }

    public override string PrefabName
    {
        get { return "OpenItemBox"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return (MessageVector3)new Vector3( 0, 0, -296.4109f );}
    }
}
