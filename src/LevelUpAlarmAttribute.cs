/// <summary>
/// Supplies the prefab name LevelUpAlarm, with MenuContentsUIMiddleAnchor as its OrigianlPath.
/// </summary>
public class LevelUpAlarmAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return MenuContentsUIMiddleAnchor;
		}
	}
	
	public override string PrefabName
	{
		get
		{
			return "LevelUpAlarm";
		}
	}
}
