/*
 * Supplies the GHSingleton settings for the GuildWarCamp prefab: its parent path under the shared
 * menu middle anchor, its prefab name and a fixed local position.
 */
using UnityEngine;

public class GuildWarCampAttribute : GHSingletonAttribute 
{
    public override string OrigianlPath
    {
        get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; }
    }

    public override string PrefabName
    {
        get { return "GuildWarCamp"; }
    }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(9.555244e-05f, 9.322166e-05f, 22.22519f);
        }
    }
}
