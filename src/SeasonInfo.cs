/*
 * Fills an arena season panel with the user's weekly points, rank and win/loss record. Init
 * registers the panel for unload and looks up its four text meshes; refresh and reset need those,
 * since they stay null until then. The refresh coroutine waits for the LeagueInfo singleton before
 * it writes any text. MessageSeasonInfo opens the season history unless DontShowOtherMenu is true.
 */
using UnityEngine;
using System.Collections;

public class SeasonInfo : MonoBehaviour 
{
	public static SeasonInfo instance ;

	TextMesh SeasonPoint;
	TextMesh SeasonRank;
	TextMesh SeasonRecord;
	TextMesh titleText;

	void Awake()
	{
		instance = this ;
	}

	void OnDestroy()
	{
		if( instance == this ) instance = null ;
	}

	public void Init()
	{
        if (GHGlobal.ShowDebugLog) Debug.LogWarning(TG.FnName());
        StagePropertie.RegisteUnload(this);
		SettingPrefab();
	}

	public void RefreshArenaInfo()
	{
		StartCoroutine(RefreshArenaInfo_Co());
	}

	IEnumerator RefreshArenaInfo_Co()
	{
		while(GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance == null)
		{
			yield return null;
		}

		if( GHGlobal.instance != null )
		{
			titleText.text = GHSingleton<LeagueInfo,LeagueInfoAttribute>.instance.Send_STRArenaTitle();
			
			// Only positive weekly points are shown; zero or a negative value gives "-".
			if( GHGlobal.instance.userInfo.mAPointWeek != 0 && GHGlobal.instance.userInfo.mAPointWeek > 0 )
			{
				SeasonPoint.text = string.Format( "{0}", GHGlobal.instance.userInfo.mAPointWeek.ToString() );
			}
			else
			{
				SeasonPoint.text = "-";
			}
		}
		else
		{
			SeasonPoint.text = "-";
		}
		
		float seasonPersent = GHGlobal.instance.getmyweekpercent();
		// The percentage is floored and zero is shown as 1, so 12.7 becomes 12 and 0 becomes 1.
		double TempPercent = seasonPersent != 0 ? System.Math.Floor( seasonPersent ) : 1 ;

		// Rank stays hidden until at least one season win or loss exists.
		if( GHGlobal.instance.userInfo.mAWinCountSeason == 0 && GHGlobal.instance.userInfo.mALoseCountSeason == 0 )
		{
			SeasonRank.text = "-";
		}
		else
		{
			SeasonRank.text = string.Format( GetLoc.Get( "_RankText_Season" ), GHGlobal.instance.getmyweekRank(), TempPercent );
		}
		
		// The n0 format adds group separators, so 1234 wins show as 1,234 in cultures that use a
		// comma.
		SeasonRecord.text = string.Format("{0:n0}{1} {2:n0}{3}", GHGlobal.instance.userInfo.mAWinCountSeason, GetLoc.Get("승"), GHGlobal.instance.userInfo.mALoseCountSeason, GetLoc.Get("패"));
	}

	private void SettingPrefab()
	{
		SeasonPoint = transform.FindChild("SeasonPoint").GetComponent<TextMesh>();
		SeasonRank = transform.FindChild("SeasonRank").GetComponent<TextMesh>();
		SeasonRecord = transform.FindChild("SeasonRecord").GetComponent<TextMesh>();
		titleText = transform.FindChild("TitleText").GetComponent<TextMesh>();

		RefreshArenaInfo();
	}

	void MessageSeasonInfo()
	{
		if (GHGlobal.instance.DontShowOtherMenu() == true)
			return;

		MessageSeasonHistory();
	}

	public void MessageSeasonHistory()
	{
		// 리더보드
		GHSingleton<SeasonWeekHistory,SeasonWeekHistoryAttribute>.instance.Init();
	}

	/// <summary>
	/// Only the record is rebuilt from the zeroed counts; point and rank are set to "-" directly
	/// without a refresh.
	/// </summary>
	public void ResetMonsterArenaSeasonRecord()
	{
		GHGlobal.instance.userInfo.mAWinCountSeason = 0;
		GHGlobal.instance.userInfo.mALoseCountSeason = 0;
		GHGlobal.instance.userInfo.mAPointWeek = 0;
		
		SeasonRecord.text = string.Format("{0:n0}{1} {2:n0}{3}", GHGlobal.instance.userInfo.mAWinCountSeason, GetLoc.Get("승"), GHGlobal.instance.userInfo.mALoseCountSeason, GetLoc.Get("패"));
		SeasonPoint.text = "-";
		SeasonRank.text = "-";
	}
}
