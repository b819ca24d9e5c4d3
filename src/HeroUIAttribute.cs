/*
 * Supplies the Hero UI singleton's values: the menu contents middle-anchor path constant and the
 * prefab name Hero.
 */
using UnityEngine;


public class HeroUIAttribute : GHSingletonAttribute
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
            return "Hero";
        }
    }
}
