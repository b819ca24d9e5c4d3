/*
 * Shows the player's arena league summary in a panel of TextMesh children. The attribute class
 * supplies the singleton's prefab name, parent anchor and local position. Init must run before the
 * panel is enabled, because it caches the child TextMesh references that RefreshInfo writes to.
 * Each enable registers a close callback on a UI closer stack keyed by the instance ID and
 * refreshes the text one frame later; disabling removes that entry.
 */
using UnityEngine;
using System.Collections;

public class LeagueDetailInfoAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; } }
	public override string PrefabName { get { return "LeagueDetailInfo"; } }
	public override MessageVector3 LocalPosition { get { return new Vector3( 0, 0, -91.85941f); } }
}

public class LeagueDetailInfo : GHSingleton<LeagueDetailInfo, LeagueDetailInfoAttribute>
{		
	TextMesh ranking = null;	
	TextMesh allBattlePoint = null;
	TextMesh allJoinCount = null;
	TextMesh allWinCount = null;
	TextMesh arenaRank = null;
	TextMesh arenaScore = null;
	TextMesh allLostPoint = null;	
	bool initPrefab = false;

	void OnEnable()
	{
		// Without server data, or before the stage has started, enabling neither registers the
		// closer nor refreshes the text.
		if(ServerMessage.instance == null ) { return; }
		if(StagePropertie.instance.StageStart == false ) { return; }
		GHGlobal.UICloser ui = new GHGlobal.UICloser(gameObject.GetInstanceID());
		ui.closeFn = new GHGlobal.ReturnVoidFn(MessageClose);
		ui.tr = transform;
		GHGlobal.PushUiCloserStack(ui);

		StartCoroutine(RefreshInfo());
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	IEnumerator RefreshInfo()
	{ 
		yield return null;
		int mASumBattleCount = GHGlobal.instance.userInfo.mAWinCount+GHGlobal.instance.userInfo.mALostCount;
		int mASumBattlePoint = GHGlobal.instance.userInfo.mAPoint;
		float m_winnigRate = 0.0f;
		// Checking wins first also keeps the divisor above zero; 3 wins and 1 loss give 75, which
		// the n0 format shows as 75%.
		if(GHGlobal.instance.userInfo.mAWinCount > 0)
		{
			m_winnigRate = ((float)GHGlobal.instance.userInfo.mAWinCount/(float)(GHGlobal.instance.userInfo.mAWinCount+GHGlobal.instance.userInfo.mALostCount))*100.0f;
		}
		
		ranking.text = string.Format(GetLoc.Get("_RankText"),GHGlobal.instance.getmytotalRank());
		allBattlePoint.text = mASumBattlePoint.ToString();
		allJoinCount.text = mASumBattleCount.ToString();
		allWinCount.text = GHGlobal.instance.userInfo.mAWinCount.ToString();
		arenaRank.text = GetLoc.Get(GlobalData.instance.monsterArenaMap[GHGlobal.instance.userInfo.mAGrade].Title);
		// The labels are localization keys looked up through GetLoc, while the numbers come
		// straight from userInfo.
		arenaScore.text = string.Format("<color=#ae9f84>{0}</color> {1}{2} {3}{4}<color=#b1a194><size=18> ({5}{6:n0}%)</size></color>"
		                                , GetLoc.Get("전적"),GHGlobal.instance.userInfo.mAWinCount,GetLoc.Get("승"),GHGlobal.instance.userInfo.mALostCount,GetLoc.Get("패"),GetLoc.Get("승률"),m_winnigRate);
		allLostPoint.text = GHGlobal.instance.userInfo.mALostCount.ToString();		
	}
		
	public void Init()
	{
		// Child lookups happen only on the first call; later calls only refresh the arena rank
		// title and register for unloading again.
		if(false == initPrefab)
		{
			ranking = transform.Find("Ranking").GetComponent<TextMesh>();
			allBattlePoint = transform.Find("AllBattlePoint").GetComponent<TextMesh>();
			allJoinCount = transform.Find("AllJoinCount").GetComponent<TextMesh>();
			allWinCount = transform.Find("AllWinCount").GetComponent<TextMesh>();
			arenaRank = transform.Find("ArenaRank").GetComponent<TextMesh>();
			arenaScore = transform.Find("ArenaScore").GetComponent<TextMesh>();
			allLostPoint = transform.Find("AllLostPoint").GetComponent<TextMesh>();
			
			initPrefab = true;
		}
		
		arenaRank.text = GetLoc.Get(GlobalData.instance.monsterArenaMap[GHGlobal.instance.userInfo.mAGrade].Title);
		StagePropertie.RegisteUnload(this, false);
	}

	public void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
