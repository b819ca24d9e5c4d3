using UnityEngine;
using static Server.MsgStruct;

/// <summary>
/// A ranker's home in the league: opened with the ranker's detail info, it shows the ranker's
/// nickname, hero (level and class) and league points of the season and of the week. When it was
/// opened from the guild war defender view (isInitGuildDefenderView), back returns to the guild war.
/// </summary>
public class RankerHome : GHSingleton<RankerHome, RankerHomeAttribute>
{
	public bool isInitGuildDefenderView;

	private SMESSAGE_RESULT_RANK_DETAILINFO rankerData;

	// The class names by Server.ClassType (PC_Warrior 0, PC_Archer 1, PC_Magician 2), as AccountLoadNSave names them.
	static readonly string[] classNames = { "워리어", "아처", "위자드" };

	public void Init(SMESSAGE_RESULT_RANK_DETAILINFO _rankerData)
	{
		rankerData = _rankerData;
		gameObject.SetActive(true);

		RANK_INFO info = rankerData.rankInfo;
		string className = info.nCharacterType >= 0 && info.nCharacterType < classNames.Length ? GetLoc.Get(classNames[info.nCharacterType]) : string.Empty;
		transform.FindChild("NickName").GetComponent<UILabel>().text = info.infoBase.aNickName;
		transform.FindChild("Hero").GetComponent<UILabel>().text = string.Format("Lv {0} {1}", info.nCharacterLev, className);
		transform.FindChild("Score").GetComponent<UILabel>().text = string.Format("{0} {1:n0} {2}", GetLoc.Get("RankerHome_Season"), info.infoBase.nScore, GetLoc.Get("_BPoint"));
		transform.FindChild("ScoreWeek").GetComponent<UILabel>().text = string.Format("{0} {1:n0} {2}", GetLoc.Get("RankerHome_Week"), info.infoBase.nScoreWeek, GetLoc.Get("_BPoint"));
	}

	public void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
