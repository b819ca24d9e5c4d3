/// <summary>
/// Guardian grade filter. All (0, also the default value) shows every grade; NotInit means not read
/// from the saved settings yet.
/// </summary>
public enum GuardianGrade
{
	NotInit = -1,
	All = 0,
}
