using UnityEngine;


public class GuildSkillAttribute : GHSingletonAttribute
{
	public override string OrigianlPath 
	{
		// This path must match the GuildSkill object in the scene, next to GuildMember under the
		// guild window.
		get	{ return "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/GuildSkill"; }
	}
}
