/*
 * Places the RuneInventory prefab under the shared MenuContentsUI2MiddleAnchor path at a fixed
 * local position, with x and y near zero and z about -620.
 */
using UnityEngine;

public class RuneInventoryAttribute : GHSingletonAttribute
{
    public RuneInventoryAttribute()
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
        get { return "RuneInventory"; }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3(1.597404E-05f, -1.600385E-05f, -619.5394f);
        }
    }

}
