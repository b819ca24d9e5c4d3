/*
 * Two enums name gem item box kinds and sell-list kinds.
 */
using UnityEngine;
using UnityEngine.UI;

public enum GemItemBoxType
{
    GemInventoryUI = 0,
    SellableList,
    SellList,
}

public enum SellItemType
{
    /// <summary>
    /// Zero, so an unset value reads as None.
    /// </summary>
    None = 0,
    SellableList,
    SellList,
}
