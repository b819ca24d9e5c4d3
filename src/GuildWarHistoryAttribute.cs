/*
 * Configures the guild war history prefab for the GHSingleton base: the shared
 * MenuContentsUI2MiddleAnchor path, the prefab name, and fixed local position and scale overrides
 * cast to MessageVector3, with the same scale on all three axes.
 */
using UnityEngine;

public class GuildWarHistoryAttribute : GHSingletonAttribute {
    public GuildWarHistoryAttribute()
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
            return "GuildWarHistory";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3(9.555244e-05f, 9.322166e-05f, 22.22519f);
        }
    }
    public override MessageVector3 LocalScale
    {
        get
        {
            return (MessageVector3)new Vector3(0.8888313f, 0.8888313f, 0.8888313f);
        }
    }
}
