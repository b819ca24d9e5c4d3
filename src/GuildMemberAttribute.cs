/*
 * Gives the GuildWindow/GuildMember scene path as this singleton attribute's OrigianlPath.
 */
using UnityEngine;


public class GuildMemberAttribute : GHSingletonAttribute
{
	public override string OrigianlPath 
	{
		get	{ return "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/GuildMember"; }
	}
}
