/// <summary>
/// Sound priority.
/// </summary>
public enum SoundPriority
{
	Default,
}
