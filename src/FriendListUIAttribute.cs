/*
 * Supplies singleton settings for the prefab named "Friend". It reports the base class's
 * middle-anchor path as OrigianlPath and gives a fixed local position.
 */
using UnityEngine;

public class FriendListUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUIMiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "Friend";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            // The Vector3 is cast explicitly to MessageVector3, with x and y left at zero and only
            // the z offset set.
            return (MessageVector3)new Vector3(0f, 0f, -136.3669f);
        }
    }
}
