/*
 * Gives the singleton base the prefab name "GuildWarInfo" and the MenuContentsUIMiddleAnchor path.
 */
using UnityEngine;



using static Definition;
using static Server.MsgStruct;

public class GuildWarInfoAttribute : GHSingletonAttribute
{
	public override string	OrigianlPath	{ get { return MenuContentsUIMiddleAnchor; } }
	public override string	PrefabName		{ get { return "GuildWarInfo"; } }
}
