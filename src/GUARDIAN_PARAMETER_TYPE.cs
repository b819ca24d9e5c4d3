/// <summary>
/// Guardian book parameter.
/// </summary>
public enum GUARDIAN_PARAMETER_TYPE
{
	DAMAGE,
	HP,
	COOL_TIME,
}
