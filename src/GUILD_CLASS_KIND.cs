/// <summary>
/// Guild member rank as the management list tells applicants (0) from members (1).
/// </summary>
public enum GUILD_CLASS_KIND
{
	JoinRequester = 0,
	Member = 1,
}
