/// <summary>
/// Kind of a general reward box.
/// </summary>
public enum GeneralItemType
{
	StageRaid,
}
