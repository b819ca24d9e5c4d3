/*
 * Tells GHSingleton to build the shop UI from the "Shop" prefab under MenuContentsUI2MiddleAnchor,
 * at local z -619.4589.
 */
using UnityEngine;

public class ShopUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return MenuContentsUI2MiddleAnchor; } }
    public override string PrefabName { get { return "Shop"; } }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return new MessageVector3(0f, 0f, -619.4589f);
        }
    }
}
