/// <summary>
/// Server constants.
/// </summary>
public static class SvrConstant
{
	/// <summary>
	/// Mail type (mailType). UserMail (0) is mail from a user, the only kind that can be replied
	/// to; the other kinds are not among eMAIL_TYPE and are numbered after its last type.
	/// </summary>
	public enum MailType
	{
		UserMail = (int)eMAIL_TYPE.eMAIL_TYPE_FROM_USER,
		NewsMail = (int)eMAIL_TYPE.eMAIL_TYPE_STAGE_RAID_HUNT_REWARD + 1,
		ApprovalLeagueInviteChallenge,
		FameSuccessFail,
	}
}
