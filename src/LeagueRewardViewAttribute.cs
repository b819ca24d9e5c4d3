/*
 * Supplies singleton placement data for the LeagueRewardView prefab: its parent path is the shared
 * middle-anchor constant, with a fixed local position.
 */
using UnityEngine;
using Data;
using Client;

public class LeagueRewardViewAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; }
    }

    public override string PrefabName
    {
        get { return "LeagueRewardView"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(-0.002083392f, 0.002083333f, -0.9121357f); }
    }
}
