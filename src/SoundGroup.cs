/// <summary>
/// Sound group (sub mix).
/// </summary>
public enum SoundGroup
{
	Default,
}
