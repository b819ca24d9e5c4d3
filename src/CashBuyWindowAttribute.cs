/*
 * Supplies the parent path and prefab name for the CashBuyWindow singleton, under the second
 * contents UI middle anchor.
 */
using UnityEngine;
using Server;

public class CashBuyWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.ContentsUI2_MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "CashBuyWindow";
        }
    }
}
