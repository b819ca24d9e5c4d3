/*
 * Drives the infinite-war info screen: a stamina counter with a countdown to the next point, the
 * player's record labels, a top-50 ranking list and a countdown to the season end. Init caches
 * scene objects, builds the ranking rows under a separate list root, then calls RefreshMyInfo.
 * RefreshMyInfo fills the labels, requests ranks 1 to 50 and starts the end-time countdown. Server
 * replies come back through the OnRequest callbacks: the rank reply fills the rows, the end-time
 * reply releases the waiting countdown, and the percent reply sets the rank label. Enabling the
 * object registers a closer entry; disabling it removes that entry and destroys the built rows.
 */
using UnityEngine;
using System.Collections;
using System;

public class InfiniteMatchInfoAttribute : GHSingletonAttribute
{
    public InfiniteMatchInfoAttribute()
        : base()
    { }

    override public string OrigianlPath
    {
        get { return GHSingletonAttribute.MenuContentsUIMiddleAnchor; }
    }

    override public string PrefabName
    {
        get { return "InfiniteMatchInfo"; }
    }
}

public class InfiniteMatchInfo : GHSingleton<InfiniteMatchInfo, InfiniteMatchInfoAttribute>
{
    /// <summary>
    /// Sets the row array size, the number of clones Init makes, and the upper bound of the rank
    /// request.
    /// </summary>
    private const int MaxTopRankingCount = 50;

    public bool isOn = false;
    TextMesh myInfirank;
    TextMesh myBestRound;
    TextMesh validPlayCount;
    TextMesh chargeTime;
    GameObject btnTabAllUserRank;
    GameObject btnTabFriendRank;
    TextMesh weeklyRecord;
    TextMesh playCount;
    TextMesh remaintime;

    public InfiniteWarRankingItemBox listRankingItemBox;
    /// <summary>
    /// Filled by Init; InitRankingCo stops at its length, so entries past 50 in a reply are never
    /// shown.
    /// </summary>
    private InfiniteWarRankingItemBox[] listRankingItemBoxs = new InfiniteWarRankingItemBox[MaxTopRankingCount];
    private UIAnchor m_ItemBoxUIAnchor;
    private Transform itemListParent;
    private UIDraggableCamera uIDraggableCamera;
    private UIViewport uIViewport;
    private Transform topLeft;
    private Transform bottomRight;
    private Transform cameraInitPosTr;
    private Transform menuMainItemListUI;

    bool initPrefab = false;

    /// <summary>
    /// Overwritten by every percent reply, which floors it for display.
    /// </summary>
    private float InfiMyRankingPercent = 100f;

    /// <summary>
    /// Season length in days, as used by Show_RemainTime; the reply handler never stores less than
    /// 1.
    /// </summary>
    private int m_intervalIW = 0;

    private DateTime InfiEndTime;
    /// <summary>
    /// Reset to false on every enable; Show_RemainTime waits until the end-time reply sets it.
    /// </summary>
    private bool ReqInfiEndTime = false;
    private int InfiMyRankingRank = 0;
    /// <summary>
    /// Static, so the last rank reply is shared by every instance and survives this one.
    /// </summary>
    private static Server.MsgStruct.SMESSAGE_RESULT_INFINIT_WAR_RANK rankingData = null;

    public InfiniteMatchInfo() { }

    /// <summary>
    /// Destroys the cloned rows and hides the template row; runs from Init and from OnDisable.
    /// </summary>
    void DestroyBox()
    {
        if (listRankingItemBoxs != null)
        {
            for (int i = 0; i < listRankingItemBoxs.Length; ++i)
            {
                if (listRankingItemBoxs[i] != null)
                    Destroy(listRankingItemBoxs[i].gameObject);
            }
        }

		if( listRankingItemBox )
			listRankingItemBox.gameObject.SetActive( false );
    }

    void OnEnable()
    {
        isOn = true;
        ReqInfiEndTime = false;
        // The closer is keyed by this object's instance ID, which lets OnDisable remove exactly
        // this entry; closing it routes to MessageHome.
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = this.MessageHome;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    void OnDisable()
    {
        isOn = false;
        // Checked first because the global object may already be gone, for example while the scene
        // is being torn down.
        if (GHGlobal.instance)
        {
            GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        }
        DestroyBox();
        if (GHSingleton<UserInfoWindow, UserInfoWindowAttribute>.IsInitInstance)
            GHSingleton<UserInfoWindow, UserInfoWindowAttribute>.instance.MessageClose();
    }

    /// <summary>
    /// Runs its lookups once. It also deactivates this object, which triggers OnDisable, and hides
    /// the friend-rank tab.
    /// </summary>
    void InitPrefab()
    {
        if (!initPrefab)
        {
            myBestRound = transform.FindChild("RightInfo/Reward/MyBestRound").GetComponent<TextMesh>();
            validPlayCount = transform.FindChild("RightInfo/PlayCount/ValidPlayCount").GetComponent<TextMesh>();
            chargeTime = transform.FindChild("RightInfo/PlayCount/ChargeTime").GetComponent<TextMesh>();
            btnTabAllUserRank = transform.FindChild("BtnTabAllUserRank").gameObject;
            btnTabFriendRank = transform.FindChild("BtnTabFriendRank").gameObject;
            btnTabFriendRank.SetActive(false);
            myInfirank = transform.FindChild("RightInfo/Reward/MyInfiRank").GetComponent<TextMesh>();
            weeklyRecord = transform.FindChild("RightInfo/Reward/WeeklyRecord").GetComponent<TextMesh>();

            isOn = false;

            playCount = transform.FindChild("RightInfo/Reward/JoinRound").GetComponent<TextMesh>();

            gameObject.SetActive(false);
            remaintime = transform.Find("Tip/RemainTime").GetComponent<TextMesh>();

            initPrefab = true;
        }
    }

    public void Init()
    {
        InitPrefab();

        menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
        Transform MenuContentsUI = GameObject.Find("MenuContentsUI").transform;
        // The template row and its list parent sit under MenuMainItemListUI, not under this
        // object, so they need their own scene lookups.
        listRankingItemBox = menuMainItemListUI.Find("AnchorCenter/Panel/InfiniteWarRankItemBox").GetComponent<InfiniteWarRankingItemBox>();
        m_ItemBoxUIAnchor = menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        uIDraggableCamera = menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
        // Spring motion is switched off so it does not move the camera that is placed at the start
        // position below.
        SpringPosition stopSpring = uIDraggableCamera.transform.GetComponent<SpringPosition>();
        if (stopSpring != null)
            stopSpring.enabled = false;

        uIViewport = menuMainItemListUI.FindChild("Camera").GetComponent<UIViewport>();
        itemListParent = menuMainItemListUI.FindChild("AnchorCenter/Panel/InfiniteWarRankItemBoxList").transform;
        topLeft = MenuContentsUI.Find("Camera/InfiniteWarRank/TopLeft").transform;
        bottomRight = MenuContentsUI.Find("Camera/InfiniteWarRank/BottomRight").transform;
        cameraInitPosTr = MenuContentsUI.Find("Camera/InfiniteWarRank/CameraInitPos").transform;

        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        // The viewport is bounded by the TopLeft and BottomRight markers and renders through the
        // same parent camera as this screen.
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        StagePropertie.RegisteUnload(this, false, null);

        DestroyBox();
        listRankingItemBox.gameObject.SetActive(false);

        itemListParent.gameObject.SetActive(true);
        uIDraggableCamera.transform.position = cameraInitPosTr.position;
        // An x scale of 0 stops horizontal dragging, so the list only scrolls vertically.
        uIDraggableCamera.scale = new Vector2(0, 1);

        // Each row is shifted by -48 before it is placed, so row 0 sits at y 62, row 1 at 14, and
        // row 49 at 110 - 48*50 = -2290.
        Vector3 pos = new Vector3(-221, 110, 0);
        float ItemListUI_OffsetY = -48;

        listRankingItemBoxs[0] = listRankingItemBox;


        for (int i = 0; i < MaxTopRankingCount; i++)
        {
            // Each of the 50 rows is a clone named by its index and cleared; InitRankingCo later
            // fills them in order.
            GameObject go = (GameObject)TG.Instantiate(listRankingItemBox.gameObject);
            listRankingItemBoxs[i] = go.GetComponent<InfiniteWarRankingItemBox>();
            listRankingItemBoxs[i].transform.parent = itemListParent;
            pos.y += ItemListUI_OffsetY;
            listRankingItemBoxs[i].transform.localScale = Vector3.one;
            listRankingItemBoxs[i].transform.localPosition = pos;
            listRankingItemBoxs[i].name = i.ToString();

            listRankingItemBoxs[i].gameObject.SetActive(true);

            listRankingItemBoxs[i].ClearData();
        }

        RefreshMyInfo();
    }

    IEnumerator BeginTimerInfiniteMatchRestore(Client.UserInfo userInfo)
    {
        // Thirty minutes after the minimum DateTime, so its Ticks value equals a 30-minute span.
        DateTime needRestoreTime = new DateTime(1, 1, 1, 0, 30, 0);
        // Runs until the count reaches 5; each outer pass waits out one 30-minute period and adds
        // one point.
        while (userInfo.InfiniteWarStaminaCount < 5)
        {
            TimeSpan interval = new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - userInfo.lastRefreshInfiniteWarStaminaTime;
            validPlayCount.text = string.Format("{0}/{1}", GHGlobal.instance.userInfo.InfiniteWarStaminaCount, 5);
            while (interval.TotalMinutes < 30)
            {
                // Remaining time is 30 minutes minus the elapsed time. With 12:15 elapsed, the
                // label shows 17:45 and refreshes every second.
                DateTime remainTimeTick = new DateTime(needRestoreTime.Ticks - interval.Ticks);
                chargeTime.text = string.Format("{0:mm}:{0:ss}", remainTimeTick);
                yield return new WaitForSeconds(1);
                interval = new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - userInfo.lastRefreshInfiniteWarStaminaTime;
            }
            // The refresh time advances by 30 minutes, so time spent past the mark is carried over
            // and every elapsed period restores a point.
            userInfo.lastRefreshInfiniteWarStaminaTime = userInfo.lastRefreshInfiniteWarStaminaTime.AddMinutes(Definition.RESTORE_INFINITE_WAR_STAMINA_MIN);
            ++userInfo.InfiniteWarStaminaCount;
            validPlayCount.text = string.Format("{0}/{1}", GHGlobal.instance.userInfo.InfiniteWarStaminaCount, 5);
            // Stops as soon as the cap is reached, so the count is never raised past 5 here.
            if (userInfo.InfiniteWarStaminaCount == 5)
                break;
        }
    }

    public void RefreshInfiniteMatchInfo()
    {
        Init();
    }

    void MessageChangeGuardian1()
    {
        itemListParent.gameObject.SetActive(false);
        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(GHGlobal.instance.userInfo.attackGuardianUID, MyGuardianList.ListType.Attacker);
    }
    void MessageChangeGuardian2()
    {
        itemListParent.gameObject.SetActive(false);
        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(GHGlobal.instance.userInfo.subAttackGuardianUID, MyGuardianList.ListType.SubAttacker);
    }

    void MessageNext()
    {
        gameObject.SetActive(false);
        GHSingleton<InfiniteMatchMonsterChange, InfiniteMatchMonsterChangeAttribute>.instance.Init();
    }

    public void MessageHome()
    {
        MenuBtnTopUI.instance.MessageHome();
    }

    public void MessageClose()
    {
        gameObject.SetActive(false);
    }
    void MessageTabAll()
    {
        SetButton(btnTabAllUserRank, true);
    }

    void MessageTabFriend()
    {
        SetButton(btnTabAllUserRank, false);
    }

    void SetButton(GameObject btnObj, bool isOn)
    {
        btnObj.GetComponentInChildren<UISprite>().spriteName = !isOn ? "BtnTabADeactive" : "BtnTabAActive";
        btnObj.GetComponentInChildren<MaterialConfig>().ChangeFontColor(!isOn ? UIColor.DeactiveTabText : UIColor.ActiveTabText);
    }

    public void OnRequest_InfiniteWar_EndTime(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_NOFITY_CALC_TIME endTime = new Server.MsgStruct.SMESSAGE_NOFITY_CALC_TIME(receiveByte);
        // The end time is built field by field from the reply's date parts, with no time-zone
        // conversion.
        this.InfiEndTime = new DateTime((int)endTime.timeCalcIW.wYear, (int)endTime.timeCalcIW.wMonth, (int)endTime.timeCalcIW.wDay, (int)endTime.timeCalcIW.wHour,
                (int)endTime.timeCalcIW.wMinute, (int)endTime.timeCalcIW.wSecond);
        this.ReqInfiEndTime = true;
        // Clamped to at least 1 so the rollover in Show_RemainTime always moves the end date
        // forward.
        m_intervalIW = Math.Max(endTime.intervalIW, 1);
    }
    IEnumerator Show_RemainTime()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("Show_RemainTime");
        while (!ReqInfiEndTime)
        {
            yield return null;
        }
        // The label is redrawn once a minute, which matches its minute resolution.
        float waittime = 60f;
        DateTime newEndDay = this.InfiEndTime;
        TimeSpan span = newEndDay - GHGlobal.GetCurrentRealDateTime(); ;
        // Kept across outer passes, so each rollover continues from the last season instead of
        // starting again.
        int count = 1;
        while (true)
        {
            int seasonSpan = Mathf.Max(m_intervalIW, 1);
            span = newEndDay - GHGlobal.GetCurrentRealDateTime();
            int loopCount = 1;
            // Moves a past end date forward in whole seasons from the original end. With an end 3
            // days ago and a 7-day interval, one step gives a date 4 days ahead.
            while (span.TotalMilliseconds < 0)
            {
                newEndDay = InfiEndTime.AddDays(count++ * seasonSpan);
                span = newEndDay - GHGlobal.GetCurrentRealDateTime();
                // Stops the countdown after 100 steps instead of looping on a bad end date.
                if (loopCount++ > 100 || seasonSpan == 0)
                {
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log(string.Format("ErrorLoop , {0}, {1}", loopCount, seasonSpan));
                    yield break;
                }
            }
            // Under one full day the label shows hours and minutes only; from one day upward it
            // shows days, hours and minutes.
            if (span.Days < 1)/// 1 day remain
            {
                remaintime.text = string.Format("{0}{1} {2}{3}", span.Hours, GetLoc.Get("시간"), span.Minutes, GetLoc.Get("분"));
            }
            else
            {
                remaintime.text = string.Format("{0}{1} {2}{3} {4}{5}", span.Days, GetLoc.Get("일"), span.Hours, GetLoc.Get("시간"), span.Minutes, GetLoc.Get("분"));
            }
            yield return new WaitForSeconds(waittime);
        }
    }

    void RefreshMyInfo()
    {
        RefreshInfiniteMatchStaminaInfo();

        myBestRound.text = string.Format("{0:n0}<color=#a39080> Round</color>", GHGlobal.instance.userInfo.infiniteWarMyTopRoundRecord);
        weeklyRecord.text = string.Format("<color=#6cff00>{0}</color> <color=#a39080><size=24>{1}</size></color>", GHGlobal.instance.userInfo.infiniteWarWeeklyTopPoint, GetLoc.Get("점"));
        playCount.text = string.Format("{0}<color=#a39080> {1}</color>", GHGlobal.instance.userInfo.infiniteWarPlayCount, GetLoc.Get("회"));
        // Asks for ranks 1 to 50; the reply comes back through OnRequestInfiniteWarRankResult.
        ServerMessage.instance.RequestInfiniteMatchRank(1, MaxTopRankingCount, Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_RANK, OnRequestInfiniteWarRankResult);
        // The countdown waits on ReqInfiniteEndTime, so it only starts showing once the end-time
        // reply has arrived.
        StartCoroutine(Show_RemainTime());
    }

    public void RefreshInfiniteMatchStaminaInfo()
    {
        // Returns early while the screen is hidden, because the restore coroutine cannot be
        // started then.
        if (gameObject.activeInHierarchy == false)
            return;

        Client.UserInfo userInfo = GHGlobal.instance.userInfo;
        // Passes 5 and 30, the same cap and minutes per point that the restore timer uses; the
        // last refresh time is updated through the ref argument.
        GHGlobal.instance.userInfo.InfiniteWarStaminaCount = Server.DataType.UpdateStaminaCount( new DateTime(GHGlobal.GetCurrentRealTimeTicks()), 5, 30, GHGlobal.instance.userInfo.InfiniteWarStaminaCount, ref GHGlobal.instance.userInfo.lastRefreshInfiniteWarStaminaTime );

        validPlayCount.text = string.Format("{0}/{1}", GHGlobal.instance.userInfo.InfiniteWarStaminaCount, 5);
        if (userInfo.InfiniteWarStaminaCount < 5)
        {
            if (gameObject.activeInHierarchy)
            {
                // The coroutine is started by name so that this call can stop the previous timer,
                // and only one countdown runs at a time.
                StopCoroutine("BeginTimerInfiniteMatchRestore");
                StartCoroutine("BeginTimerInfiniteMatchRestore", userInfo);
            }
        }
        else
        {
            chargeTime.text = "Max";
        }
    }
    public void InitRanking(Server.MsgStruct.SMESSAGE_RESULT_INFINIT_WAR_RANK rankingDataSendable)
    {
        // A reply that arrives while the screen is hidden is dropped, because its rows could not
        // be shown.
        if (this.gameObject.activeInHierarchy == false)
            return;

        StartCoroutine(InitRankingCo(rankingDataSendable));
    }

    IEnumerator InitRankingCo(Server.MsgStruct.SMESSAGE_RESULT_INFINIT_WAR_RANK rankingDataSendable)
    {
        // Registers this component so the scene loader can stop its coroutines.
        SceneLoader.needStopAllCorutineComponents.Add(this);

        if (GHGlobal.ShowDebugLog)
            Debug.Log("InitRankingCo" + rankingDataSendable);

        System.Collections.Generic.List<RANK_INFO_BASE> rankingList = rankingDataSendable.rankList;

        if (GHGlobal.ShowDebugLog)
            Debug.Log(rankingList.Count);
        for (int i = 0; i < rankingList.Count; i++)
        {
            if (listRankingItemBoxs.Length <= i)
                break;
            listRankingItemBoxs[i].gameObject.SetActive(true);
        }
        // Rows are activated in one frame and filled in the next.
        yield return null;


        int startIndex = 1;
        for (int i = 0; i != rankingList.Count; i++)
        {
            if (listRankingItemBoxs.Length <= i)
                break;
            RANK_INFO_BASE rankingData = rankingList[i];

            // Ranks are 1-based. A reply with 3 entries fills rows 0, 1 and 2 with ranks 1, 2 and
            // 3, and leaves the other rows as cleared.
            listRankingItemBoxs[i].InitItem(i + startIndex, rankingData);
        }

        // 저장
        GHGlobal.instance.Get_InfiRankingList(rankingList);
    }
    public void OnRequestInfiniteWarRankResult(byte[] receiveByte)
    {
        rankingData = new Server.MsgStruct.SMESSAGE_RESULT_INFINIT_WAR_RANK(receiveByte);
        InitRanking(rankingData);
    }

    public void OnRequestInfiniteWarMyRankPercent(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_INFINITEWAR_INDIVIDUAL_RANK_INFO rankingPercent = new Server.MsgStruct.SMESSAGE_INFINITEWAR_INDIVIDUAL_RANK_INFO(receiveByte);
        InfiMyRankingPercent = rankingPercent.fPercent;                   //개인순위
        InfiMyRankingRank = rankingPercent.nRank;

        // The percent is floored, and a floored 0 is shown as 1. For example, 0.4 shows as 1 and
        // 12.7 shows as 12.
        double SInfiMyRankingPercent = (System.Math.Floor((double)InfiMyRankingPercent) != 0) ? System.Math.Floor((double)InfiMyRankingPercent) : 1;
        if (myInfirank != null)
        {
            // A weekly score of 0 shows a dash instead of the rank and percent.
            if (GHGlobal.instance.userInfo.infiniteWarWeeklyTopPoint != 0)
            {
                myInfirank.text = string.Format(GetLoc.Get("InfiniteMatchInfo_myInfirank"), InfiMyRankingRank, SInfiMyRankingPercent, GetLoc.Get("%"));
            }
            else
            {
                myInfirank.text = string.Format("<color=#a39080>{0}</color> <color=#a39080><size=24></size></color>", "-");
            }
        }
    }

    void MessageRewardInfo()
    {
        GHSingleton<InfiniteWarRewardView, InfiniteWarRewardViewAttribute>.instance.Init();
    }
}

/// <summary>
/// Supplies the prefab name and anchor path for the screen that MessageNext opens.
/// </summary>
public class InfiniteMatchMonsterChangeAttribute : GHSingletonAttribute
{
    public InfiniteMatchMonsterChangeAttribute()
        : base()
    { }

    override public string OrigianlPath
    {
        get { return MenuContentsUIMiddleAnchor; }
    }

    override public string PrefabName
    {
        get { return "InfiniteMatchMonsterChange"; }
    }
}
