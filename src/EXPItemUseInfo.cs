/// <summary>
/// State of the EXP boost item: only one boost can run at a time.
/// </summary>
public static class EXPItemUseInfo
{
	public static bool IsEXPBoostNow;
}
