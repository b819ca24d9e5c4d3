
/// <summary>
/// Deck information of rankers, held by GHGlobal. Nothing reads it yet.
/// </summary>
public class RankerDeckInfoMap
{
}
