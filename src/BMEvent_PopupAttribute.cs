/*
 * Supplies the parent path and prefab name for the BMEventPopup singleton, under the second
 * contents UI middle anchor.
 */
using UnityEngine;
using Server;

public class BMEvent_PopupAttribute : GHSingletonAttribute
{

    public override string OrigianlPath
    {
        get
        {
            return ContentsUI2_MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "BMEventPopup";
        }
    }
}
