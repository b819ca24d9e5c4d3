/// <summary>
/// Kind of cheat an anti-cheat detector reported.
/// </summary>
public enum CheatType
{
	Value,
	Dll,
	Speed,
}
