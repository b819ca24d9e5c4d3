/*
 * Gives the singleton base the placement for the raid-result mail view: the middle menu anchor
 * path, the ViewRaidResultMail prefab and a fixed local position.
 */
using UnityEngine;
using Server;
using Client;

public class ViewRaidResultMailAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }
    public override string PrefabName
    {
        get
        {
            return "ViewRaidResultMail";
        }
    }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new UnityEngine.Vector3(0.0001835823f, 0f, -179.5346f);
        }
    }
}
