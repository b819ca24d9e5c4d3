/// <summary>
/// Arena kind.
/// </summary>
public enum ArenaType
{
	Monster,
}
