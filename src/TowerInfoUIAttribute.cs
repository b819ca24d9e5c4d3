/// <summary>
/// Gives GHSingleton the parent anchor path and TowerInfo prefab name.
/// </summary>
public class TowerInfoUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return ContentsUI2_MiddleAnchor; } }
    public override string PrefabName { get { return "TowerInfo"; } }
}
