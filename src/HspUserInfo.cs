
/// <summary>
/// Cached HSP profile of a member, so a profile image URL is asked for only once.
/// </summary>
public class HspUserInfo
{
	public long memberNo;
	public string profileImageUrl;

	public HspUserInfo(long _memberNo)
	{
		memberNo = _memberNo;
	}
}
