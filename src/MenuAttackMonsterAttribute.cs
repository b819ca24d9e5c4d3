/*
 * Points the menu attack monster singleton at the MenuAttackMonsterP prefab, placed under the
 * ContentsUI1 right-anchor path given by GHSingletonAttribute.
 */
using UnityEngine;

#region Attack monster in menu

public class MenuAttackMonsterAttribute : GHSingletonAttribute 
{
    public override string OrigianlPath
    {
        get { return GHSingletonAttribute.ContentsUI1_RightAnchor; }
    }

    //---------------------------------------------------------------------------------------
    public override string PrefabName 
    {
        get
        {
            return "MenuAttackMonsterP";
        }
    }    
}
#endregion
