using UnityEngine;

/// <summary>
/// Tells the singleton loader where the MenuStateUI prefab is placed and which prefab name to load.
/// </summary>
public class MenuStateUIAttribute : GHSingletonAttribute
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
            return "MenuStateUI";
        }
    }

}
