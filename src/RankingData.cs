
/// <summary>
/// A ranking entry with the ranker's helper guardian, shown in the rank detail view.
/// </summary>
public class RankingData
{
	public long userUID;
	public string nickName;
	public int ratingPoint;
	public int helperGuardianID;
	public int helperGuardianLevel;
}
