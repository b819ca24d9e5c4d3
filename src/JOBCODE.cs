/// <summary>
/// Hero class in battle logs; numbered as ClassType.
/// </summary>
public enum JOBCODE
{
	WARRIOR = 0,
	ARCHER = 1,
	MAGICIAN = 2,
}
