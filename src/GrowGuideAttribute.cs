/*
 * Gives the singleton its path, the menu contents middle anchor, and its prefab name, "GrowGuide".
 */
using UnityEngine;

public class GrowGuideAttribute : GHSingletonAttribute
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
            return "GrowGuide";
        }
    }

}
