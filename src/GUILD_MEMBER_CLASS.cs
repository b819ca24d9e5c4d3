/// <summary>
/// Guild member rank (nGuildMemberClass, nClass): 0 an applicant (members of class 0 get no row), 1
/// a member, 10 the master (the founder is set to 10).
/// </summary>
public enum GUILD_MEMBER_CLASS
{
	GUILD_MEMBER_CLASS_APPLY_PENDING = 0,
	GUILD_MEMBER_CLASS_NORMAL = 1,
	GUILD_MEMBER_CLASS_SUBMASTER = 5,
	/// <summary>The rank that may approve applicants: the sub-master.</summary>
	GUILD_MEMBER_CLASS_APPROVAL = GUILD_MEMBER_CLASS_SUBMASTER,
	GUILD_MEMBER_CLASS_MASTER = 10,
}
