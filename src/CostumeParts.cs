/// <summary>
/// Costume part; GHGlobal.PartsToInt numbers them 1 to 3.
/// </summary>
public enum CostumeParts
{
	Skin = 1,
	MainWeapon = 2,
	SubWeapon = 3,
}
