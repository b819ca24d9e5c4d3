/*
 * Holds a pair of body and weapon item IDs, and tells the singleton loader to place the
 * NewInventory prefab under the middle menu-contents anchor.
 */
using UnityEngine;

public struct ViewMeshID
{
    public int bodyItemID;

    public int weaponItemID;

    public ViewMeshID(int bodyItemID, int weaponItemID)
    {
        this.bodyItemID = bodyItemID;
        this.weaponItemID = weaponItemID;
    }
}

public class NewInventoryUIAttribute : GHSingletonAttribute
{
    public NewInventoryUIAttribute()
    {
    }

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
            return "NewInventory";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            // The prefab sits at the anchor's origin.
            return (MessageVector3)new Vector3(0f, 0f, 0f);
        }
    }
}
