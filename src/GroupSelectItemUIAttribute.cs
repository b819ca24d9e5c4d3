/*
 * Describes how the GroupSelectItem prefab is set up as a singleton UI: its anchor path, prefab
 * name, a local offset of -500 on z, and a hidden start.
 */
using Server;
using UnityEngine;

public class GroupSelectItemUIAttribute : GHSingletonAttribute
{
    public GroupSelectItemUIAttribute()
    {
    }

    public override string OrigianlPath
    {
        get { return MenuContentsUI2MiddleAnchor; }
    }
    public override string PrefabName
    {
        get { return "GroupSelectItem"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3( 0, 0, -500f );	}
    }

    // Created hidden: MailUI.RequestReciveAttachedMailItem takes no mail while it shows.
    public override bool InitActiveState { get { return false; } }
}
