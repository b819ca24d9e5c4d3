using UnityEngine;
using static Server.MsgStruct;

/// <summary>
/// A ranker's home in the league: opened with the ranker's detail info. When it was opened from
/// the guild war defender view (isInitGuildDefenderView), back returns to the guild war.
/// </summary>
public class RankerHome : GHSingleton<RankerHome, RankerHomeAttribute>
{
	public bool isInitGuildDefenderView;

	private SMESSAGE_RESULT_RANK_DETAILINFO rankerData;

	public void Init(SMESSAGE_RESULT_RANK_DETAILINFO _rankerData)
	{
		rankerData = _rankerData;
		gameObject.SetActive(true);
	}

	public void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
