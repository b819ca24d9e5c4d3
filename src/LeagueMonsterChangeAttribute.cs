/*
 * Places the LeagueMonsterChange prefab under the menu contents middle anchor.
 */
using UnityEngine;

public class LeagueMonsterChangeAttribute : GHSingletonAttribute
{
	public override string OrigianlPath{ get {return MenuContentsUIMiddleAnchor;}}
	public override string PrefabName	{get	{	return "LeagueMonsterChange";	}}
}
