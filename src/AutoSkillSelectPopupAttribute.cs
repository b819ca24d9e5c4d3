/*
 * Supplies the parent path, prefab name and local position that place the AutoSkillSelectPopup
 * singleton under the menu UI middle anchor.
 */
using UnityEngine;
using Server;

public class AutoSkillSelectPopupAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return MenuUIMidleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "AutoSkillSelectPopup";
        }
    }
    public override MessageVector3 LocalPosition
    {
        get
        {
            return new MessageVector3(310f, -135f, -700f); 
        }
    }
}
