/*
 * Gives the GuildWarRank singleton its prefab name and the MenuContentsUI2MiddleAnchor path.
 */
using UnityEngine;

public class GuildWarRankAttribute : GHSingletonAttribute 
{
	public override string OrigianlPath { get { return MenuContentsUI2MiddleAnchor; } }
	public override string PrefabName { get { return "GuildWarRank"; } }
}
