using UnityEngine;

/// <summary>
/// Tells the singleton loader where the AccountLoadNSave prefab is placed and which prefab name to load.
/// </summary>
public class AccountLoadNSaveAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
        }
    }

    public override string PrefabName
    {
        get
        {
            return "AccountLoadNSave";
        }
    }

}
