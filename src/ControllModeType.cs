/// <summary>
/// Hero controller mode.
/// </summary>
public enum ControllModeType
{
	vPad,
}
