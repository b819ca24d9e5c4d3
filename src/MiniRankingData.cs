
/// <summary>
/// A ranking entry as shown in the user info window.
/// </summary>
public class MiniRankingData
{
	public long userUID;
	public string nickName;
	public int ratingPoint;
}
