using UnityEngine;

/// <summary>
/// Tells the singleton loader where the GemCraftUI prefab is placed and which prefab name to load.
/// </summary>
public class GemCraftUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "GemCraftUI";
        }
    }

}
