/*
 * Gives the item sell UI singleton its anchor path and prefab name.
 */
using UnityEngine;

public class ItemSellUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return MenuContentsUI2MiddleAnchor; } }
    public override string PrefabName { get { return "ItemSellUI"; } }
}
