/// <summary>
/// Training skills, as offsets from a class's first skill id.
/// </summary>
public enum PlayerSkillID
{
	Training_Attack,
	Training_defend,
	Training_Cirtical,
	Training_MaxHP,
	Training_MaxSP,
}
