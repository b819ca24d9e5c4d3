/*
 * Gives the singleton loader its settings for the guild skill use confirm panel: the prefab name,
 * the middle-anchor parent path from GHSingletonAttribute, and a fixed local position.
 */
using UnityEngine;

public class GuildSkillUseConfirmAttribute : GHSingletonAttribute
{
    public GuildSkillUseConfirmAttribute()
        : base()
    {
    }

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
            return "GuildSkillUseConfirm";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0f, 0f, -700.0455f);
        }
    }
}
