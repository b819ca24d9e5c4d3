/*
 * Drives the monster league screen. On Init it finds its child widgets once, then shows the
 * player's win/loss record, league grade, progress toward the next grade, the stamina count with a
 * countdown to the next restore and the season's remaining time, and finally requests rankings
 * from the server. Ranking replies are kept in static fields, and the list is drawn from those
 * caches by cloning a template row under a scrolling panel. The season end time arrives through
 * OnRequest_Arena_EndTime, which releases the waiting remaining-time coroutine and schedules a
 * reset of the cached rankings at rollover. The Message* handlers pass control to other singleton
 * windows or hide this one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Server;
using static Server.MsgStruct;

public class LeagueInfo : GHSingleton<LeagueInfo, LeagueInfoAttribute>
{
    /// <summary>
    /// Capacity of the row pool and the number of ranks requested: RequestRankingStart asks for
    /// ranks 1 through this value.
    /// </summary>
    private const int MaxTopRankingCount = 50;

    private GameObject btnTabLeagueRank;
    private TextMesh validPlayCount;
    private TextMesh chargeTime;

    private TextMesh leagueName;

    private TextMesh tipText;
    private TextMesh RemainTime;
    private TextMesh winningRate;
    private UILabel battlePoint;
    private UISprite battlePointSliderFill;
    /// <summary>
    /// Filled by SettingPrefabs from the fill sprite's scale. The progress bar width is this x
    /// multiplied by the point ratio.
    /// </summary>
    private Vector3 battlePointPregressBarOriginalSize = Vector3.zero;

    public MonsterLeagueRankItemBox listRankingItemBox;
    /// <summary>
    /// Row pool indexed by list position. The individual list fills up to all 50 slots and the
    /// guild list at most 15.
    /// </summary>
    private MonsterLeagueRankItemBox[] listRankingItemBoxs = new MonsterLeagueRankItemBox[MaxTopRankingCount];
    UIAnchor m_ItemBoxUIAnchor;
    private Transform itemListParent;


    private UIDraggableCamera uIDraggableCamera;
    private UIViewport uIViewport;
    private Transform topLeft;
    private Transform bottomRight;

    private Transform cameraInitPosTr;
    private Transform menuMainItemListUI;
    private Transform _gaeinRanking;
    private Transform _GuildRanking;

    /// <summary>
    /// Makes SettingPrefabs run only on the first Init, so the child lookups are not repeated.
    /// </summary>
    private bool isSettingPrefabs = false;

    /// <summary>
    /// Prefix of a PlayerPrefs key. Init appends today's day of year to it.
    /// </summary>
    private readonly string strIsBoughtToday = "isBoughtToday";

    DateTime ArenaEndTime;

    /// <summary>
    /// Set by OnRequest_Arena_EndTime. Show_RemainTime waits on it, and OnEnable clears it so each
    /// opening waits for a new end time.
    /// </summary>
    bool ReqArenaEndtime;

    /// <summary>
    /// Season length in days, stored as at least 1.
    /// </summary>
    int m_intervalMA;

    string STRArenaTitle;
    string STRArenaSubTitle;

    private bool isGuild;

    /// <summary>
    /// Destroys every instantiated row and hides the template. The template is kept because each
    /// rebuild clones it.
    /// </summary>
    private void DestroyBox()
    {
        if (null != listRankingItemBoxs)
        {
            for (int i = 0; i < listRankingItemBoxs.Length; i++)
            {
                if (listRankingItemBoxs[i] != null)
                {
                    Destroy(listRankingItemBoxs[i].gameObject);
                }
            }
        }
        if (listRankingItemBox)
        {
            listRankingItemBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pushes this window onto the global closer stack, keyed by instance ID, with MessageHome as
    /// its close action. It also drops the cached season and accumulated rankings so old ranks are
    /// not drawn. The guild cache is not cleared here.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UICloser uicloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uicloser.closeFn = MessageHome;
        uicloser.tr = transform;
        GHGlobal.PushUiCloserStack(uicloser);

        ReqArenaEndtime = false;
        monsterLeagueSeasonRankingData = null;
        monsterLeagueAccumulatedRankingData = null;
    }

    void OnDisable()
    {
        // Must use the same instance ID that OnEnable pushed, or the entry stays on the stack.
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());

		// When no stage is running, this returns after the stack entry is removed but before rows
		// are destroyed or the user info window is closed.
		if((null == StagePropertie.instance) || (false == StagePropertie.instance.StageStart) )
		{
			return;
		}

        DestroyBox();
        // Closes the user info window only if that singleton has already been created.
        if (GHSingleton<UserInfoWindow, UserInfoWindowAttribute>.IsInitInstance)
        {
            GHSingleton<UserInfoWindow, UserInfoWindowAttribute>.instance.MessageClose();
        }
    }

	/// <summary>
	/// Resolves widgets by fixed child paths, so a renamed path throws when GetComponent is called
	/// on the missing transform. The rank-area corner and camera-start transforms come from the
	/// root, not from this object, and InitPrefabs needs them later.
	/// </summary>
	private void SettingPrefabs()
	{
        validPlayCount = transform.FindChild("RightInfo/PlayCount/ValidPlayCount").GetComponent<TextMesh>();
		chargeTime = transform.FindChild("RightInfo/PlayCount/ChargeTime").GetComponent<TextMesh>();

        btnTabLeagueRank = transform.FindChild("BtnTabGroupRank").gameObject;
        btnTabLeagueRank.SetActive(false);

		leagueName = transform.Find("ArenaInfo/LeagueName").GetComponent<TextMesh>();

        tipText = transform.FindChild("RightInfo/Season_Info/Tip/TipText").GetComponent<TextMesh>();
		RemainTime = transform.FindChild("RightInfo/Season_Info/Tip/RemainTime").GetComponent<TextMesh>();

        winningRate = transform.FindChild("ArenaInfo/WinningRate").GetComponent<TextMesh>();
        battlePoint = transform.Find("ArenaInfo/BattlePoint").GetComponent<UILabel>();
		battlePointSliderFill = transform.Find("ArenaInfo/BattlePointSliderFill").GetComponent<UISprite>();
		// Captured once, so every later rescale of the fill starts from its designed full size.
		battlePointPregressBarOriginalSize = battlePointSliderFill.transform.localScale;

		topLeft = transform.root.FindChild("Camera/MonsterLeagueRankArea/TopLeft").transform;
		bottomRight = transform.root.FindChild("Camera/MonsterLeagueRankArea/BottomRight").transform;
		cameraInitPosTr = transform.root.FindChild("Camera/MonsterLeagueRankArea/CameraInitPos").transform;

	}

    /// <summary>
    /// Kind of ranking a request is for. It is only stored in m_listType and checked when the rank
    /// reply arrives.
    /// </summary>
    public enum ListType
    {
        SeasonPoint = 0,
        AccumulatedPoints,
    }

    /// <summary>
    /// Type of the last request. The rank reply handler reads it, and a season reset re-requests
    /// with it. currentListType is the tab state checked by MessageTabGroupRank.
    /// </summary>
    private ListType m_listType;
    public ListType currentListType;


    UISprite invidualRankingSprite;
    UISprite guildRankingSprite;

    /// <summary>
    /// SettingPrefabs must run before InitStaminaInfo and Show_RankingList, because both write to
    /// the text meshes it finds.
    /// </summary>
    public void Init()
    {
        if (BMEvent.instance && BMEvent.instance.isWaitDirectPopup)
        {
            BMEvent.instance.SetFalseIsWaitDirectPopup();
            //UI가 켜진상태가되면 팝업창을 닫도록 오늘 Day를 저장. [BMEvent.cs/Update()]
            PlayerPrefs.SetInt(string.Format(strIsBoughtToday + System.DateTime.Today.DayOfYear), 1);
            PlayerPrefs.Save();
        }

		StagePropertie.RegisteUnload(this, false);

		if( !isSettingPrefabs )
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}

        // Sets both the current top menu mode and the mode to return to.
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.LeagueInfo);
        MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.LeagueInfo;

        SeasonInfo.instance.Init();
        InitStaminaInfo();

        Show_RankingList();
    }

    /// <summary>
    /// Updates the record panel, then requests rankings. No rows are drawn here; they are built
    /// later from the caches by the tab handlers or the week reply.
    /// </summary>
    public void Show_RankingList()
    {
        RefreshMyBattelRecord();
        MessageShowTopRanker();
    }

    void RefreshMyBattelRecord()
    {
        //승패
		winningRate.text = string.Format("{0:n0}{1} {2:n0}{3}",GHGlobal.instance.userInfo.mAWinCount,GetLoc.Get("승"),GHGlobal.instance.userInfo.mALostCount,GetLoc.Get("패"));

		// The user's grade indexes monsterArenaMap directly, so it must be a valid index.
		leagueName.text = GetLoc.Get(GlobalData.instance.monsterArenaMap[GHGlobal.instance.userInfo.mAGrade].Title);

        // nextGrade is capped at the map count. With Count 5, grade 4 gives nextGrade 5, which is
        // above the last index 4, so the label shows Max and the current grade's points are used.
        // Grade 2 gives nextGrade 3, and the label shows the user's points over grade 3's points.
        int nextGrade = Math.Min(GlobalData.instance.monsterArenaMap.Count, GHGlobal.instance.userInfo.mAGrade + 1);
        int monsterArenaMapPoint = 0;
        if (GlobalData.instance.monsterArenaMap.Count - 1 < nextGrade)
        {
            monsterArenaMapPoint = GlobalData.instance.monsterArenaMap[GHGlobal.instance.userInfo.mAGrade].Point;
            battlePoint.text = string.Format("{0}", "Max");
        }
        else
        {
            monsterArenaMapPoint = GlobalData.instance.monsterArenaMap[nextGrade].Point;
            battlePoint.text = string.Format("{0} / {1}", GHGlobal.instance.userInfo.mAPoint, monsterArenaMapPoint);
        }

        //배틀포인트바
        float value = (float)GHGlobal.instance.userInfo.mAPoint / (float)monsterArenaMapPoint;
		// The ratio is scaled by the original width and floored at 0.01 so the fill never
		// collapses to nothing. For example, 300 of 1200 points with width 200 gives 50.
		value = Math.Max(0.01f , value * battlePointPregressBarOriginalSize.x);
		battlePointSliderFill.transform.localScale = new Vector3(value, battlePointPregressBarOriginalSize.y, battlePointPregressBarOriginalSize.z);

		// A coroutine cannot start on an inactive object, so the countdown starts only while the
		// window is shown.
		if (gameObject.activeInHierarchy)
		{
            StartCoroutine(Show_RemainTime());
		}

    }

    /// <summary>
    /// First brings stamina up to date. DataType.UpdateStaminaCount gets the current real time, 10,
    /// 30, the stored count and the last refresh time by ref. Its returned count and possibly moved
    /// refresh time are written back before the label and countdown use them.
    /// </summary>
    public void InitStaminaInfo()
    {
        // When the window is hidden, returns without changing the texts or the stored stamina.
        if (!gameObject.activeInHierarchy)
            return;

        chargeTime.text = "30:00";
        Client.UserInfo userInfo = GHGlobal.instance.userInfo;
        DateTime lastRefreshTime = userInfo.GetMALastRefreshStaminaTime();
        userInfo.MAStaminaCount = DataType.UpdateStaminaCount(new DateTime(GHGlobal.GetCurrentRealTimeTicks()), 10, 30, userInfo.MAStaminaCount, ref lastRefreshTime);
        userInfo.SetMALastRefreshStaminaTime(lastRefreshTime);

        if (userInfo.MAStaminaCount < 10)
        {
            // Stopping by name before starting keeps a single restore countdown. The name-based
            // stop only matches coroutines started by name.
            StopCoroutine("BeginTimerMonsterLeagueRestore");
            StartCoroutine("BeginTimerMonsterLeagueRestore", userInfo);
        }
        else
        {
            chargeTime.text = "Max";
        }

        validPlayCount.text = string.Format("{0}/{1}", userInfo.MAStaminaCount, 10);
    }

    /// <summary>
    /// Once per second, shows 30 minutes minus the time since the last refresh as mm:ss. For
    /// example, 12 min 20 s elapsed shows 17:40. When a period ends, the refresh time moves
    /// forward, the count goes up by one, and the loop ends at 10.
    /// </summary>
    IEnumerator BeginTimerMonsterLeagueRestore(Client.UserInfo userInfo)
    {
        // Only its Ticks are used, giving a span of exactly 30 minutes.
        DateTime needRestoreTime = new DateTime(1, 1, 1, 0, 30, 0); // 30 Min

        while (userInfo.MAStaminaCount < 10)
        {
            TimeSpan intervalTime = new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - userInfo.GetMALastRefreshStaminaTime();
            DateTime remainTimeTick;

            while (intervalTime.TotalMinutes < 30)
            {
                remainTimeTick = new DateTime(needRestoreTime.Ticks - intervalTime.Ticks);
                chargeTime.text = string.Format("{0:mm}:{0:ss}", remainTimeTick);
                yield return new WaitForSeconds(1);
                intervalTime = new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - userInfo.GetMALastRefreshStaminaTime();
            }

            // The refresh time advances by 30 minutes, so time spent past the mark is carried over
            // and every elapsed period restores an attempt.
            userInfo.SetMALastRefreshStaminaTime(userInfo.GetMALastRefreshStaminaTime().AddMinutes(Definition.RESTORE_MONSTER_ARENA_STAMINA_MIN));
            ++userInfo.MAStaminaCount;
            validPlayCount.text = string.Format("{0} / {1}", userInfo.MAStaminaCount, 10); 

            if (userInfo.MAStaminaCount == 10)
                break;
        }
    }

    void CreateItemBox()
    {
    }

    /// <summary>
    /// Waits frame by frame until the end time has arrived, then updates once a minute. A past end
    /// is stepped forward from ArenaEndTime by whole seasons. count persists, so later searches
    /// continue from the last step. For example, an end 3 days ago with a 7-day season gives 4 days
    /// left. It stops after 100 steps.
    /// </summary>
    IEnumerator Show_RemainTime()
    {
        while (!ReqArenaEndtime)
        {
            yield return null;
        }

        var waittime = 60f;

        tipText.text = string.Format("{0} {1}", GetLoc.Get("_Season"), GetLoc.Get("_RemainTime"));
        DateTime newEndDay = ArenaEndTime;
        var span = newEndDay - GHGlobal.GetCurrentRealDateTime();
        int count = 1;
        while (true)
        {
            // m_intervalMA is already at least 1. Repeating the floor here keeps the AddDays step
            // from being zero.
            var seasonSpan = Mathf.Max(m_intervalMA, 1);
            span = newEndDay - GHGlobal.GetCurrentRealDateTime();
            var loopCount = 1;
            while (span.TotalMilliseconds < 0)
            {
                newEndDay = ArenaEndTime.AddDays(count++ * seasonSpan);
                span = newEndDay - GHGlobal.GetCurrentRealDateTime();

                if (loopCount++ > 100 || seasonSpan == 0)
                {
                    if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("ErrorLoop , {0}, {1}", loopCount, seasonSpan));
                    yield break;
                }
            }

            // Under one day only hours and minutes are shown. For example, 2 days 5 hours 10
            // minutes shows all three parts.
            if (span.Days < 1)
            {
                RemainTime.text = string.Format("{0}{1} {2}{3}", span.Hours, GetLoc.Get("시간"), span.Minutes, GetLoc.Get("분"));
            }
            else
            {
                RemainTime.text = string.Format("{0}{1} {2}{3} {4}{5}", span.Days, GetLoc.Get("일"), span.Hours, GetLoc.Get("시간"), span.Minutes, GetLoc.Get("분"));
            }
			yield return new WaitForSeconds(waittime);
        }
    }

    void RequestRanking(ListType listTpye)
    {
        RequestRankingStart(listTpye);
    }

    /// <summary>
    /// Parses the end-time notice and stores the end time, both title strings and the interval
    /// (floored at 1). Setting the flag releases Show_RemainTime. The reset coroutine is restarted
    /// by name so only one reset is pending.
    /// </summary>
    public void OnRequest_Arena_EndTime(byte[] receiveByte)
    {
        SMESSAGE_NOFITY_CALC_TIME SMESSAGE = new SMESSAGE_NOFITY_CALC_TIME(receiveByte);

        ArenaEndTime = TG.GetDateTimeFromSystemTime(SMESSAGE.timeCalcMA);
        STRArenaTitle = SMESSAGE.strTitleMA;
        STRArenaSubTitle = SMESSAGE.strSubTitleMA;

        m_intervalMA = Math.Max(SMESSAGE.intervalMA,1);
        ReqArenaEndtime = true;

        if (null != LeagueInfo.instance && LeagueInfo.instance.gameObject.activeInHierarchy)
        {
            StopCoroutine("ResetMonsterArenaSeasonRecordCo");
            // Passes the unfloored server interval, so a zero reaches the zero check in
            // ResetMonsterArenaSeasonRecordCo.
            StartCoroutine("ResetMonsterArenaSeasonRecordCo", SMESSAGE.intervalMA);
        }

    }

    /// <summary>
    /// Uses the same stepping as Show_RemainTime to find the next season end, then waits that many
    /// whole seconds before resetting. For example, 90.7 s waits 90 s. If ArenaEndTime is still
    /// ahead, the loop is skipped and it waits until then.
    /// </summary>
    IEnumerator ResetMonsterArenaSeasonRecordCo(int intervalMA)
    {
        var span = ArenaEndTime - GHGlobal.GetCurrentRealDateTime();
        DateTime newEndDay = ArenaEndTime;
        int count = 1;
        int seasonSpan = intervalMA;

        var loopCount = 1;
        while (span.TotalMilliseconds < 0)
        {
            newEndDay = ArenaEndTime.AddDays(count++ * seasonSpan);
            span = newEndDay - GHGlobal.GetCurrentRealDateTime();

            if (loopCount++ > 100 || seasonSpan == 0)
            {
                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("ErrorLoop , {0}, {1}", loopCount, seasonSpan));
                yield break;
            }
        }

        yield return new WaitForSeconds((int)span.TotalSeconds);    //남은 시간 만큼 Wait

        ReSetMonsterArenaSeasonData();
    }

    /// <summary>
    /// Clears the season record in SeasonInfo and blanks each cached ranking entry in place, so the
    /// cached lists keep their length. When SeasonInfo is visible, it re-requests with the last
    /// list type. The guild cache is left as is.
    /// </summary>
    public void ReSetMonsterArenaSeasonData()
    {
        if (SeasonInfo.instance)
        {
            SeasonInfo.instance.ResetMonsterArenaSeasonRecord();
        }
        
        if (monsterLeagueAccumulatedRankingData != null)
        {
            foreach (var rank in monsterLeagueAccumulatedRankingData.rankList)
            {
                if (rank != null)
                {
                    rank.aNickName = string.Empty;
                    rank.nScore = rank.nScoreWeek = 0;
                    rank.eidUser = 0;
                }
            }
        }

        if (monsterLeagueSeasonRankingData != null)
        {
            foreach (var rank in monsterLeagueSeasonRankingData.rankList)
            {
                if (rank != null)
                {
                    rank.aNickName = string.Empty;
                    rank.nScore = rank.nScoreWeek = 0;
                    rank.eidUser = 0;
                }
            }
        }

        if (SeasonInfo.instance != null && SeasonInfo.instance.gameObject.activeInHierarchy)
        {
            RequestRankingStart(m_listType);
        }

    }

    /// <summary>
    /// Holds the title from the last end-time notice. It is null until a notice arrives.
    /// </summary>
    public string Send_STRArenaTitle()
    {
        return STRArenaTitle;
    }

    public string Send_STRArenaSubTitle()
    {
        return STRArenaSubTitle;
    }

    /// <summary>
    /// Records the list type before sending, because the rank reply handler reads it. Sends two
    /// requests: ranks 1 through 50, answered by OnRequestMonsterArenaRankResult, and the guild
    /// ranking, whose lambda stores the reply in the static guild cache. Neither reply redraws the
    /// list, and they may arrive in either order.
    /// </summary>
    void RequestRankingStart(ListType listType)
    {
        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("RequestRankingStart, {0}", listType));

        m_listType = listType;

        ServerMessage.instance.RequestMonsterArenaRank(1, MaxTopRankingCount, Definition.Protocol.CGNETMESSAGE_RESULT_MONSTER_ARENA_RANK, OnRequestMonsterArenaRankResult);

		SMESSAGE_REQUEST_GUILD_ARENA_RANK SMESSAGE_HEAD = new SMESSAGE_REQUEST_GUILD_ARENA_RANK();

		ServerMessage.CallBackFn fn = (byte[] rb) =>
		{
			var rankingData = new SMESSAGE_RESULT_GUILD_ARENA_RANK(rb);
			monsterLeagueGuildRankingData = rankingData;

			if (GHGlobal.ShowDebugLog)
			{
				Debug.LogWarning("rankingData.rankListCount : " + rankingData.rankList.Count);
				var sb = new System.Text.StringBuilder();
				for (int i = 0; i < rankingData.rankList.Count; i++)
				{
					sb.AppendFormat("{0} {1} {2}\n", i, rankingData.rankList[i].aNickName, rankingData.rankList[i].eidUser);
				}
				Debug.LogWarning(sb.ToString());
			}
		};

		ServerMessage.instance.SendToServer(SMESSAGE_HEAD, Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_ARENA_RANK, fn, true);

    }

    /// <summary>
    /// Does nothing when SeasonPoint is already the current tab. Otherwise it switches the tab and
    /// sends a new request.
    /// </summary>
    void MessageTabGroupRank()
    {
        if (currentListType == ListType.SeasonPoint)
            return;

        currentListType = ListType.SeasonPoint;
        RequestRanking(currentListType);
    }

    /// <summary>
    /// Draws the individual list from the cache. Draws nothing until a reply has arrived since
    /// OnEnable cleared the cache.
    /// </summary>
    void MessageInitRankingInvidualSeasonRank()
    {
        if (monsterLeagueSeasonRankingData == null)
        {
            return;
        }

        InitRankingInvidualSeasonRank(monsterLeagueSeasonRankingData);
    }

    public void InitRankingInvidualSeasonRank(SMESSAGE_RESULT_MONSTER_LEAGUE_RANK rankingDataSendable)
    {
        InitRankingCoInvidualSeasonRank(rankingDataSendable);
    }

    IEnumerator CoroutineInitRankingCoSeasonRank(SMESSAGE_RESULT_MONSTER_LEAGUE_RANK rankingDataSendable)
    {
        while (!gameObject.activeInHierarchy)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Finds the shared item-list UI by global object name on every call, then takes and hides the
    /// template. Points the anchor and viewport at the nearest parent camera and bounds the
    /// viewport with the corners from SettingPrefabs, so Init must have run first. Resets the drag
    /// camera to its start position and disables its spring so the spring cannot move it away.
    /// </summary>
    void InitPrefabs()
    {
        menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
        listRankingItemBox = menuMainItemListUI.Find("AnchorCenter/Panel/MonsterLeagueRankItemBox").GetComponent<MonsterLeagueRankItemBox>();
        listRankingItemBox.gameObject.SetActive(false);
        m_ItemBoxUIAnchor = menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();

        uIDraggableCamera = menuMainItemListUI.FindChild("Camera").GetComponent<UIDraggableCamera>();
        uIViewport = menuMainItemListUI.FindChild("Camera").GetComponent<UIViewport>();
        itemListParent = menuMainItemListUI.FindChild("AnchorCenter/Panel/MonsterLeagueRankItemList").transform;

        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera",this.transform).GetComponent<Camera>();
        uIViewport.sourceCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
        
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        
        // A zero x scale means dragging scrolls the list only vertically.
        uIDraggableCamera.scale = new Vector2(0, 1);
        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;

        invidualRankingSprite = transform.FindChild("Ranking/GaeinRanking/invidualRankingSprite").GetComponent<UISprite>();
        guildRankingSprite = transform.FindChild("Ranking/GuildRanking/GuildRankingSprite").GetComponent<UISprite>();

        _gaeinRanking = transform.FindChild("Ranking/GaeinRanking");
        _GuildRanking = transform.FindChild("Ranking/GuildRanking");

        SpringPosition springPosition = uIDraggableCamera.transform.GetComponent<SpringPosition>();
        if (springPosition != null) springPosition.enabled = false;
    }

    /// <summary>
    /// Rebuilds the rows and marks the individual tab as active. Each entry, up to 50, is cloned
    /// from the template and placed 48 units below the previous one, starting at -48, with rank
    /// i+1. For example, the third entry sits at y -144 with rank 3.
    /// </summary>
    void InitRankingCoInvidualSeasonRank(SMESSAGE_RESULT_MONSTER_LEAGUE_RANK rankingDataSendable)
    {
        DestroyBox();

        List<RANK_INFO_BASE> rankingList = rankingDataSendable.rankList;
        
        InitPrefabs();

        invidualRankingSprite.spriteName = "BtnTabAActive";
        guildRankingSprite.spriteName = "BtnTabADeactive";

        _gaeinRanking.FindChild("soloRankText").GetComponent<MaterialConfig>().ChangeFontColor(UIColor.ActiveTabText);
        _GuildRanking.FindChild("guildRankText").GetComponent<MaterialConfig>().ChangeFontColor(UIColor.DeactiveTabText);

        Vector3 currentBoxPos = new Vector3(0, 0, 0);
        Vector3 itemDistanceVec = new Vector3(0, -48f, 0);

        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("rankingList.Count = " + rankingList.Count);
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < rankingList.Count; i++)
            {
                sb.AppendFormat("{0} {1} {2}\n", i, rankingList[i].aNickName, rankingList[i].eidUser);
            }
            Debug.LogWarning(sb.ToString());
        }

		int StartRankingNumber = 1;

        for (int i = 0; i < listRankingItemBoxs.Length; i++)
        {
            if (rankingList.Count > i)
            {
                GameObject goItem = (GameObject)TG.Instantiate(listRankingItemBox.gameObject);
                listRankingItemBoxs[i] = goItem.GetComponent<MonsterLeagueRankItemBox>();
                listRankingItemBoxs[i].transform.parent = itemListParent;

                currentBoxPos.y += itemDistanceVec.y;

                listRankingItemBoxs[i].transform.localScale = Vector3.one;
                listRankingItemBoxs[i].transform.localPosition = currentBoxPos;
                listRankingItemBoxs[i].name = goItem.name + i;
                listRankingItemBoxs[i].gameObject.SetActive(true);

                listRankingItemBoxs[i].ClearData();
                var info = rankingList[i];

				isGuild = false;
				listRankingItemBoxs[i].InitItemWeek(i + StartRankingNumber, info , isGuild);

                // Reference comparison: only when the cached season data is drawn does the row
                // with the player's own nickname lose its collider so it cannot be clicked. Every
                // other row gets its collider enabled again.
                if ((object)rankingDataSendable == (object)monsterLeagueSeasonRankingData)
                {
                    if (info.aNickName == GHGlobal.instance.userInfo.nickName)
                    {
                        listRankingItemBoxs[i].GetComponent<Collider>().enabled = false;
                    }
                    else
                    {
                        listRankingItemBoxs[i].GetComponent<Collider>().enabled = true;
                    }
                }
            }
            else if (listRankingItemBoxs[i] != null)
            {
                // Slots beyond the list length that still hold a reference are cleared instead of
                // refilled.
                listRankingItemBoxs[i].ClearData();
            }
        }
    }


    /// <summary>
    /// Draws the guild list from the cache. Draws nothing until a guild reply has arrived.
    /// </summary>
    void MessageInitRankingGuildSeasonRank()
    {
        if (monsterLeagueGuildRankingData == null)
        {
            return;
        }

        InitRankingGuildSeasonRank(monsterLeagueGuildRankingData);
    }

    /// <summary>
    /// Builds the list the same way as the individual one, but marks the guild tab as active and
    /// flags rows as guild rows. Here the player's own row only has its collider disabled; no row
    /// has its collider turned back on.
    /// </summary>
    void InitRankingGuildSeasonRank(SMESSAGE_RESULT_GUILD_ARENA_RANK rankingDataSendable)
    {
        // At most 15 guild rows are drawn even though the pool holds 50.
        int serverListCount = 15;

        DestroyBox();

        List<RANK_INFO_BASE> rankingList = rankingDataSendable.rankList;

        InitPrefabs();
        
        invidualRankingSprite.spriteName = "BtnTabADeactive";
        guildRankingSprite.spriteName = "BtnTabAActive";

        _gaeinRanking.FindChild("soloRankText").GetComponent<MaterialConfig>().ChangeFontColor(UIColor.DeactiveTabText);
        _GuildRanking.FindChild("guildRankText").GetComponent<MaterialConfig>().ChangeFontColor(UIColor.ActiveTabText);
        
        Vector3 currentBoxPos = new Vector3(0, 0, 0);
        Vector3 itemDistanceVec = new Vector3(0, -48f, 0);

		int StartRankingNumber = 1;

        for (int i = 0; i < serverListCount; i++)
        {
            if (rankingList.Count > i)
            {
                GameObject goItem = (GameObject)TG.Instantiate(listRankingItemBox.gameObject);
                listRankingItemBoxs[i] = goItem.GetComponent<MonsterLeagueRankItemBox>();
                listRankingItemBoxs[i].transform.parent = itemListParent;

                currentBoxPos.y += itemDistanceVec.y;

                listRankingItemBoxs[i].transform.localScale = Vector3.one;
                listRankingItemBoxs[i].transform.localPosition = currentBoxPos;
                listRankingItemBoxs[i].name = goItem.name + i;
                listRankingItemBoxs[i].gameObject.SetActive(true);

                listRankingItemBoxs[i].ClearData();
                var info = rankingList[i];

				isGuild = true;
				listRankingItemBoxs[i].InitItemWeek(i + StartRankingNumber, info , isGuild );

				if ((object)rankingDataSendable == (object)monsterLeagueGuildRankingData)
				{
					if (info.aNickName == GHGlobal.instance.userInfo.nickName)
					{
						listRankingItemBoxs[i].GetComponent<Collider>().enabled = false;
					}
				}
            }
            else if (listRankingItemBoxs[i] != null)
            {
                listRankingItemBoxs[i].ClearData();
            }
        }
    }


    /// <summary>
    /// Static caches are shared by all instances and survive disabling. The guild cache is written
    /// both by the lambda in RequestRankingStart and by OnRequestMonsterArenaGuildRankResult.
    /// </summary>
    public static SMESSAGE_RESULT_MONSTER_LEAGUE_RANK monsterLeagueSeasonRankingData = null;
    public static SMESSAGE_RESULT_MONSTER_LEAGUE_RANK monsterLeagueAccumulatedRankingData = null;
	public static SMESSAGE_RESULT_GUILD_ARENA_RANK monsterLeagueGuildRankingData = null;

    /// <summary>
    /// Every rank reply becomes the accumulated ranking. It also becomes the season ranking unless
    /// the last request was AccumulatedPoints, in which case both caches hold the same object.
    /// </summary>
    void OnRequestMonsterArenaRankResult(byte[] receiveByte)
    {
        SMESSAGE_RESULT_MONSTER_LEAGUE_RANK rankingData = new SMESSAGE_RESULT_MONSTER_LEAGUE_RANK(receiveByte);
        monsterLeagueAccumulatedRankingData = rankingData;
        ListType listType = m_listType;

        switch (listType)
        {
            case ListType.AccumulatedPoints:
                break;
            default:
                monsterLeagueSeasonRankingData = rankingData;
                break;
        }
    }

    /// <summary>
    /// Stores the week reply as the season ranking and draws it at once. The reference check then
    /// matches, so the player's own row is not clickable.
    /// </summary>
    public void OnRequestMonsterArenaRankWeekResult(byte[] receiveByte)
    {
        SMESSAGE_RESULT_MONSTER_LEAGUE_RANK rankingData = new SMESSAGE_RESULT_MONSTER_LEAGUE_RANK(receiveByte);
        monsterLeagueSeasonRankingData = rankingData;

        InitRankingInvidualSeasonRank(monsterLeagueSeasonRankingData);
    }

	/// <summary>
	/// Stores the guild reply without drawing it.
	/// </summary>
	public void OnRequestMonsterArenaGuildRankResult(byte[] receiveByte)
	{
		SMESSAGE_RESULT_GUILD_ARENA_RANK rankingData = new SMESSAGE_RESULT_GUILD_ARENA_RANK(receiveByte);
		monsterLeagueGuildRankingData = rankingData;

		if (GHGlobal.ShowDebugLog)
		{
			Debug.LogWarning("rankingData.rankListCount : " + rankingData.rankList.Count);
		}
	}

    /// <summary>
    /// Hides only this window.
    /// </summary>
    void MessageGuardianSetup()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// With stamina left, opens the monster change screen without using crystals and hides this
    /// window. Otherwise it asks in a modal dialog whether to use crystals, and InsufficientStamina
    /// handles the answer.
    /// </summary>
    void MessageNext()
    {
        if (GHGlobal.instance.userInfo.MAStaminaCount > 0)
        {
            MatchModeManager.useCrystalEnterArena = false;
            GHSingleton<LeagueMonsterChange, LeagueMonsterChangeAttribute>.instance.Init();
            this.gameObject.SetActive(false);
        }
        else
        {
            // GUIContent only carries the dialog title as text and its message as tooltip.
            GUIContent content = new GUIContent(GetLoc.Get("대전가능횟수부족"), GetLoc.Get("대전가능크리스탈"));
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(InsufficientStamina, content.text, content.tooltip, Modalable.ModalType.Modal);
        }
    }

    /// <summary>
    /// Only Yes is handled; any other answer does nothing. With crystals, entry continues with the
    /// crystal flag set. Without crystals, a shortage dialog opens and CashBuyWindow handles its
    /// answer.
    /// </summary>
    void InsufficientStamina(ConfirmUI.QueryType query)
    {
        switch (query)
        {
            case ConfirmUI.QueryType.Yes:
                if (GHGlobal.instance.UserCrystal > 0)
                {
                    MatchModeManager.useCrystalEnterArena = true;
                    GHSingleton<LeagueMonsterChange, LeagueMonsterChangeAttribute>.instance.Init();
                    this.gameObject.SetActive(false);
                }
                else
                {
                    ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(CashBuyWindow.InsufficientCrystalkFn,
                        GetLoc.Get("크리스탈 부족"), GetLoc.Get("크리스탈부족안내"), Modalable.ModalType.Modeless,
                        GetLoc.Get("확인"), GetLoc.Get("취소"),true);
                }
                break;
        }
    }

    /// <summary>
    /// Parses the match-user reply and passes the matched player to GHGlobal for loading as a
    /// monster arena match.
    /// </summary>
    void OnFindMatchPlayer(byte[] receiveByte)
    {
        SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER matchUserInfoResultSendMessage = new SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER(receiveByte);
        GHGlobal.instance.LoadDCMatchPlayer(matchUserInfoResultSendMessage.matchUserInfo, MatchGameType.MonsterArenaMatch);
    }

    /// <summary>
    /// Close action registered on the closer stack. It defers to the top menu's home handler.
    /// </summary>
    public void MessageHome()
    {
        MenuBtnTopUI.instance.MessageHome();
    }
    public void MessageClose()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the arena screen of the mode (match search or guardian managing) in place of the
    /// league screen; any other mode reopens the league screen itself.
    /// </summary>
    public void ChangeUI(MenuBtnTopUI.TopMenuMode mode)
    {
        // Any mode other than the two arena screens runs a full Init, which also re-requests
        // rankings.
        switch (mode)
        {
            case MenuBtnTopUI.TopMenuMode.ArenaFindUI:
                this.gameObject.SetActive(false);
                GHSingleton<ArenaMatchingUI, ArenaMatchingUIAttribute>.instance.Show();
                break;
            case MenuBtnTopUI.TopMenuMode.ArenaManagingUI:
                this.gameObject.SetActive(false);
                GHSingleton<ArenaGuardianManagingUI, ArenaGuardianManagingUIAttribute>.instance.Show();
                break;
            default:
                this.gameObject.SetActive(true);
                Init();
                break;
        }
    }

    /// <summary>
    /// Back from editing the defence line-up: the league screen is shown again with its record.
    /// </summary>
    public void RefreshDefenceGuardianBox()
    {
        // Only the record panel is refreshed. Stamina and rankings are not requested again.
        this.gameObject.SetActive(true);
        RefreshMyBattelRecord();
    }

    /// <summary>
    /// Each slot button maps to one defender slot. The enum's integer value is the index looked up
    /// in myMatchGuardianInfoMap.
    /// </summary>
    void MessageShowGuardianInfo0()
    {
        if (GHGlobal.ShowDebugLog)           Debug.Log("MessageShowGuardianInfo0");
        OnClickGuardian(MyGuardianList.ListType.DefenderBoss);
    }
    void MessageShowGuardianInfo1()
    {
        if (GHGlobal.ShowDebugLog)           Debug.Log("MessageShowGuardianInfo1");
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal1);
    }
    void MessageShowGuardianInfo2()
    {
        if (GHGlobal.ShowDebugLog)           Debug.Log("MessageShowGuardianInfo2");
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal2);
    }
    void MessageShowGuardianInfo3()
    {
        if (GHGlobal.ShowDebugLog)           Debug.Log("MessageShowGuardianInfo3");
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal3);
    }
    void MessageShowGuardianInfo4()
    {
        OnClickGuardian(MyGuardianList.ListType.DefenderNormal4);
    }

    /// <summary>
    /// Both branches pass the same value: 0 when no guardian holds the slot, otherwise its key. In
    /// the else branch GetGuardianUID is called a second time.
    /// </summary>
    void OnClickGuardian(MyGuardianList.ListType listType)
    {
        int index = (int)listType;
        long UID = GetGuardianUID(index);

        if (UID == 0)
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(0, listType);
        }
        else
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(GetGuardianUID(index), listType);
        }
    }

    /// <summary>
    /// Linear scan that returns the first key whose value has this index, or 0 when none matches. A
    /// guardian stored under key 0 would therefore look like an empty slot.
    /// </summary>
    public long GetGuardianUID(int index)
    {
        foreach (var item in GHGlobal.instance.userInfo.myMatchGuardianInfoMap)
        {
            if (item.Value.index == index)
            {
                return item.Key;
            }
        }

        return 0;
    }

    void MessageShowMatchInfo()
    {
        // When the global menu gate is set, nothing opens.
        if (GHGlobal.instance.DontShowOtherMenu())
        {
            return;
        }

		GHSingleton<LeagueMatchRecord, LeagueMatchRecordAttribute>.instance.Init();
    }

    void MessageShowReward()
    {
        if (GHGlobal.instance.DontShowOtherMenu())
        {
            return;
        }

        GHSingleton<ArenaRewardView, ArenaRewardViewAttribute>.instance.Init();
    }

    /// <summary>
    /// Also called from Show_RankingList, so the ranking request made by Init is subject to this
    /// gate too. It sets m_listType to SeasonPoint.
    /// </summary>
    public void MessageShowTopRanker()
    {
        if (GHGlobal.instance.DontShowOtherMenu())
        {
            return;
        }
        RequestRanking(ListType.SeasonPoint);
    }

    void MessageLeagueReward()
    {
		// Opens the league reward view without checking the menu gate.
		if (GHGlobal.ShowDebugLog)           Debug.Log("MessageLeagueReward");
		GHSingleton<LeagueRewardView, LeagueRewardViewAttribute>.instance.Init();
    }
}
