/// <summary>
/// Tutorial step index.
/// </summary>
public enum Tutorial_Step
{
	title_change_hero,
}
