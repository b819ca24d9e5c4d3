/*
 * Placement data paired with BossRaidPointShop as its GHSingleton attribute type: the parent path,
 * the prefab name and a z offset.
 */
using UnityEngine;

public class BossRaidPointShopAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return MenuContentsUI2MiddleAnchor; } }
    public override string PrefabName { get { return "BossRaidPointShop"; } }
    public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3(0, 0, -91.85344f); } }
}
