/// <summary>
/// Which UI root a popup belongs to.
/// </summary>
public enum UISceneType
{
	None,
	MenuUI,
	MenuAttackMonsterUI,
	StageUI,
	CashBuyWindow,
}
