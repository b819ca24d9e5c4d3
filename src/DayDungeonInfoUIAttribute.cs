using UnityEngine;

/// <summary>
/// Tells the singleton loader where the DayDungeonInfoUI prefab is placed and which prefab name to load.
/// </summary>
public class DayDungeonInfoUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuAttackMonsterPopUpUIPanel;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "DayDungeonInfoUI";
        }
    }

}
