/// <summary>
/// What a lucky box gave (sLuckyBoxType of the result).
/// </summary>
public enum LuckyBoxResultType
{
	Item,
	Guardian,
}
