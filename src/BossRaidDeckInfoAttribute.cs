using UnityEngine;

/// <summary>
/// Tells the singleton loader where the BossRaidDeckInfo prefab is placed and which prefab name to load.
/// </summary>
public class BossRaidDeckInfoAttribute : GHSingletonAttribute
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
            return "BossRaidDeckInfo";
        }
    }

}
