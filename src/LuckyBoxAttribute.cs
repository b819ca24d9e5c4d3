using UnityEngine;

/// <summary>
/// Tells the singleton loader where the LuckyBox prefab is placed and which prefab name to load.
/// </summary>
public class LuckyBoxAttribute : GHSingletonAttribute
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
            return "LuckyBox";
        }
    }

}
