/*
 * Defines a singleton popup that shows the player's weekly arena record. The attribute supplies
 * the prefab name, the parent path and the local position. Init must run before the popup is
 * enabled, because it caches the TextMesh children that RefreshInfo writes into. Enabling pushes a
 * closer, keyed by instance id, onto the global UI close stack and starts RefreshInfo; disabling
 * removes that closer. MessageClose hides the popup and shows the ranking list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region SeasonWeekHistoryAttribute
public class SeasonWeekHistoryAttribute : GHSingletonAttribute
{
	public override string OrigianlPath {
		get { return MenuContentsUI2MiddleAnchor;   }
	}
	
	public override string PrefabName {
		get { return "SeasonWeekHistory";   }
	}
	public override MessageVector3 LocalPosition {
		get { return new Vector3(0.0f, 0.0f, -91.88939f); }
	}
}
#endregion

public class SeasonWeekHistory : GHSingleton<SeasonWeekHistory, SeasonWeekHistoryAttribute> 
{
	TextMesh allBattlePoint;
	TextMesh allJoinCount;
	TextMesh arenaseasontitle, arenaseasonsubtitle;
	TextMesh ArenaTime;
	TextMesh SeasonRank;
	TextMesh winCount, lostCount;

	bool initPrefab = false;
	void OnEnable()
	{
		if(ServerMessage.instance == null)
			return;

		// Neither registers a closer nor refreshes unless a ServerMessage exists and the stage has
		// started.
		if(!StagePropertie.instance.StageStart)
			return;

		GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		closer.closeFn = MessageClose;
		
		closer.tr = transform;
		
		GHGlobal.PushUiCloserStack(closer);


		StartCoroutine(RefreshInfo());

	}
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	IEnumerator RefreshInfo(){

		// Total battles is season wins plus season losses, e.g. 12 and 5 give 17. These values are
		// read before the one-frame wait.
		int mASumBattleCount = GHGlobal.instance.userInfo.mAWinCountSeason + GHGlobal.instance.userInfo.mALoseCountSeason;

		int mASumBattlePoint = GHGlobal.instance.userInfo.mAPointWeek;


		// The texts are written one frame later.
		yield return null;
		
		arenaseasontitle.text = LeagueInfo.instance.Send_STRArenaTitle();
		arenaseasonsubtitle.text = LeagueInfo.instance.Send_STRArenaSubTitle();
		allBattlePoint.text = mASumBattlePoint.ToString();
		allJoinCount.text = mASumBattleCount.ToString();
		
		ArenaTime.text = string.Empty;
		
		
		float seasonPersent = GHGlobal.instance.getmyweekpercent();
		// The percent is floored, and zero is shown as 1, e.g. 12.7 gives 12.
		double TempPercent = seasonPersent != 0 ? System.Math.Floor(seasonPersent) : 1;
		
		SeasonRank.text = string.Format(GetLoc.Get("_RankText_Season"), GHGlobal.instance.getmyweekRank(), TempPercent);
		
		
		// "{0:n0}" formats the count with group separators and no decimals, e.g. 1234 as "1,234"
		// in cultures that use commas.
		winCount.text = string.Format("{0:n0}{1}", GHGlobal.instance.userInfo.mAWinCountSeason, GetLoc.Get("승"));
		lostCount.text = string.Format("{0:n0}{1}", GHGlobal.instance.userInfo.mALoseCountSeason, GetLoc.Get("패"));
		

	}
	
	
	
	public void Init()
	{
		// Child lookups by name happen only once; a missing child makes GetComponent fail here.
		if(!initPrefab) {

			arenaseasontitle = transform.Find("ArenaSeasonTitle").GetComponent<TextMesh>();
			arenaseasonsubtitle = transform.Find("ArenaSeasonSubTitle").GetComponent<TextMesh>();
			allBattlePoint = transform.Find("AllBattlePoint").GetComponent<TextMesh>();
			allJoinCount = transform.Find("AllJoinCount").GetComponent<TextMesh>();
			ArenaTime = transform.Find("ArenaTime").GetComponent<TextMesh>();
			SeasonRank = transform.Find("SeasonRank").GetComponent<TextMesh>();
			winCount = transform.Find("WinCount").GetComponent<TextMesh>();
			lostCount = transform.Find("LostCount").GetComponent<TextMesh>();
			
			initPrefab = true;
		}
		
		// Registers with the stage unload list on every call.
		StagePropertie.RegisteUnload(this);
	}
	
	public void MessageClose()
	{
		gameObject.SetActive(false);
		
		LeagueInfo.instance.Show_RankingList();
	}
}
