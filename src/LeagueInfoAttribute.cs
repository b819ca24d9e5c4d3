/*
 * Supplies the parent anchor path and prefab name for the LeagueInfo singleton.
 */
using UnityEngine;

public class LeagueInfoAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUIMiddleAnchor; } }
	public override string PrefabName { get { return "LeagueInfo"; } }
}
