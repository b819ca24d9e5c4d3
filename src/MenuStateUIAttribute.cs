using UnityEngine;

/// <summary>
/// Tells the singleton loader where the MenuStateUI panel is: the State panel of MenuContentsUI2,
/// the sibling that NewItemInfoBox and ItemInfoBox look up by name, so no prefab is loaded.
/// </summary>
public class MenuStateUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor + "/State";
        }
    }

}
