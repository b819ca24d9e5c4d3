/*
 * Points a GHSingleton at the FindGuild object under the guild window.
 */
using UnityEngine;


public class FindGuildAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/FindGuild";
        }
    }
}
