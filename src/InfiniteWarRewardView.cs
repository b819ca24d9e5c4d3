/*
 * Shows the infinite-war reward tables in a scrolling list. Init takes over a shared draggable
 * camera and viewport, then shows the ranking rewards followed by the percent rewards in one list.
 * The play-count tab replaces that list with its own rows. Each row is a clone of a hidden
 * template, placed 60 units below the one before it and tracked in RewardItemBoxs. Tab switches,
 * disabling and closing destroy the rows, and MessageClose restores the camera bounds.
 */
using UnityEngine;

public class InfiniteWarRewardViewAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return MenuContentsUI2MiddleAnchor; } }   
    public override string PrefabName { get { return "InfiniteWarRewardView"; } }
    /// <summary>
    /// Fixed local placement of the prefab under the middle anchor.
    /// </summary>
    public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3(1.192093E-07f, 9.536743E-07f, -91.85335f); } }
}

public class InfiniteWarRewardView : GHSingleton<InfiniteWarRewardView, InfiniteWarRewardViewAttribute>
{
	public enum InfoType
	{
		PercentRewardInfo,
		RankingRewardInfo,
        PlayCountRewardInfo,
	}

    private UIDraggableCamera uIDraggableCamera;
    private Transform OriginRootForBounds;
    private UIViewport uIViewport;

    private GameObject m_ItemBox;
    private UIAnchor m_ItemBoxUIAnchor;

    private Transform itemListParent;

    private Transform cameraInitPosTr;
    private Transform topLeft, bottomRight;

    private GameObject btnTabRankReward, btnTabPlayReward;

    Transform menuContentsUI2;
    Transform menuMainItemListUI2;

    /// <summary>
    /// Static, so the tracked rows are shared by every instance of this view.
    /// </summary>
    static BetterList<InfiniteWarRewardViewItem> RewardItemBoxs;

    bool initPrefab = false;
    int boxCount = 0;

    void SettingPrefabs()
    {
        // The tab lookups run only once per instance. A missing tab child leaves its field null.
        if (initPrefab) return;
        else initPrefab = true;

		if (RewardItemBoxs == null)
		{
			RewardItemBoxs = new BetterList<InfiniteWarRewardViewItem>();
		}

		if (transform.FindChild("BtnTabRankReward") != null)
		{
			btnTabRankReward = transform.FindChild("BtnTabRankReward").gameObject;
		}
		
        if (transform.FindChild("BtnTabJoinReward") != null)
        {
            btnTabPlayReward = transform.FindChild("BtnTabJoinReward").gameObject;
        }
    }

    void OnEnable()
    {
        // Registers MessageClose on the closer stack under this object's instance ID. OnDisable
        // removes the entry by the same ID.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;

        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
		// Rows are destroyed on every disable, so a reopened view always starts with an empty
		// list.
		DestroyItemBox();
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    public void Init()
    {
        SettingPrefabs();

        menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;

        uIDraggableCamera = GameObject.Find("MenuMainItemListUI2/Camera").GetComponent<UIDraggableCamera>();
        uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();

        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/InfiniteWarRewardViewItem").gameObject;
        m_ItemBox.SetActive(false);
        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

        topLeft = menuContentsUI2.FindChild("Camera/InfiniteWarRewardViewArea/TopLeft");
        bottomRight = menuContentsUI2.FindChild("Camera/InfiniteWarRewardViewArea/BottomRight");

        cameraInitPosTr = menuContentsUI2.FindChild("Camera/InfiniteWarRewardViewArea/CameraInitPos");

        itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LeagueRewardViewItemList");


        // A drag scale of (0, 1) keeps dragging on the vertical axis only.
        uIDraggableCamera.Press(true);
        uIDraggableCamera.scale = new Vector2(0f, 1f);

        // Keeps the original bounds root so that MessageClose can hand it back; until then,
        // dragging is bounded by the reward list.
        OriginRootForBounds = uIDraggableCamera.rootForBounds;
        uIDraggableCamera.rootForBounds = itemListParent;

        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;

        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        StagePropertie.RegisteUnload(this, false, null);

		MessageShowRankReward();
	}

	void MessageShowRankReward()
	{
        if (GHGlobal.instance.DontShowOtherMenu()) return;

		OnReeiveIwRankingRewardInfo();
	}

	void OnReeiveIwRankingRewardInfo()
	{
		// 글로벌 데이터에서 
		RankingRewardInfo rankRewardInfo = new RankingRewardInfo("IWRankReward", "{0}{1}");

		// With no ranking rewards the method returns before clearing anything, and the percent
		// rewards are not shown.
		if (rankRewardInfo.iwRewardInfo.Count == 0)
		{
            return;
		}

		// Reset here but not in the percent method, so percent rows continue the same row count
		// and stack below the ranking rows.
		boxCount = 0;

		if (!instance.gameObject.activeInHierarchy)
		{
			return;
		}

		BtnSet(btnTabRankReward, true);
		BtnSet(btnTabPlayReward, false);

		// 리워드 닫지 않음으로 에러 발생
		DestroyItemBox();

		// 시작 랭킹
		int startRank = 0;
		for (int i = 0; i < rankRewardInfo.iwRewardInfo.Count; i++)
		{
			RANKING_REWARD_INFO leagueRewardInfo = rankRewardInfo.iwRewardInfo[i];
			GameObject clone = (GameObject)TG.Instantiate(m_ItemBox);
			InfiniteWarRewardViewItem rewardViewItem = clone.GetComponent<InfiniteWarRewardViewItem>();

            // Rows for rankings 1, 5, 10 and 50 get the previous ranking + 1 as their range start;
            // any other ranking gets 0. With rankings 1, 3 and 5: row 1 gets 0, row 3 gets 0 and
            // row 5 gets 4.
            switch (leagueRewardInfo.nRanking)
            {
                case 1:
                case 5:
                case 10:
                case 50:
                    rewardViewItem.InitRankReward(leagueRewardInfo.nRanking.ToString(), startRank, GHGlobal.GetRewardItemIcon((REWARD_TYPE)leagueRewardInfo.nRankingReward.nType, leagueRewardInfo.nRankingReward.cid), leagueRewardInfo.nRankingReward.nAdditionalInfo);
                    break;
                default:
                    rewardViewItem.InitRankReward(leagueRewardInfo.nRanking.ToString(), 0, GHGlobal.GetRewardItemIcon((REWARD_TYPE)leagueRewardInfo.nRankingReward.nType, leagueRewardInfo.nRankingReward.cid), leagueRewardInfo.nRankingReward.nAdditionalInfo);
                    break;
            }

			RewardItemBoxs.Add(rewardViewItem);
			clone.transform.parent = itemListParent;
			// y = 25 − 60 × row, giving 25, −35, −95 and so on.
			clone.transform.localPosition = new Vector3(0, -(60 * boxCount) + 25, 0);
			clone.transform.localScale = Vector3.one;
			startRank = leagueRewardInfo.nRanking;
			startRank++;
			boxCount++;
        }

        uIDraggableCamera.transform.position = cameraInitPosTr.position;

        // Appends the percent rows to the list without clearing the ranking rows.
        OnReeiveIwPercentRewardInfo(); 
    }

    void OnReeiveIwPercentRewardInfo()
    {
        // 글로벌 데이터에서 
        RankingRewardInfo RewardInfo = new RankingRewardInfo("IWPercentReward", "{0}{1:00}");

        if (RewardInfo.iwRewardInfo.Count == 0)
        {
            return;
        }

        if (!instance.gameObject.activeInHierarchy)
        {
            return;
        }

        short startRank = 0;
        for (int i = 0; i < RewardInfo.iwRewardInfo.Count; i++)
        {
            RANKING_REWARD_INFO rewardInfoElement = RewardInfo.iwRewardInfo[i];
            GameObject clone = (GameObject)TG.Instantiate(m_ItemBox);
            InfiniteWarRewardViewItem rewardViewItem = clone.GetComponent<InfiniteWarRewardViewItem>();

            // startRank is the previous entry's ranking + 1, and 0 for the first entry. It is
            // passed as text together with the whole reward struct.
            rewardViewItem.InitRankWeekReward(rewardInfoElement.nRanking.ToString(), startRank.ToString(),
                GHGlobal.GetRewardItemIcon((REWARD_TYPE)rewardInfoElement.nRankingReward.nType, rewardInfoElement.nRankingReward.cid),
                rewardInfoElement.nRankingReward);

            RewardItemBoxs.Add(rewardViewItem);
            clone.transform.parent = itemListParent;
            clone.transform.localPosition = new Vector3(0, -(60 * boxCount) + 25, 0);
            clone.transform.localScale = Vector3.one;
            startRank = (short)rewardInfoElement.nRanking;
            startRank++;
            boxCount++;
        }
        uIDraggableCamera.transform.position = cameraInitPosTr.position;
	}

    void MessageShowPlayReward()
    {
		// 서버와 상관없이 항상 보여줌.
		if (GHGlobal.ShowDebugLog) Debug.Log("MessageShowPlayReward");
		
        if (GHGlobal.instance.DontShowOtherMenu()) return;

        OnReeiveIwPlayCountRewardInfo();
    }

    /// <summary>
    /// Clears the list first, so these rows start at the top and use i for placement instead of
    /// boxCount.
    /// </summary>
    void OnReeiveIwPlayCountRewardInfo()
    {
        // 글로벌 데이터에서 
        RankingRewardInfo rankRewardInfo = new RankingRewardInfo("IWPlayReward", "{0}{1}");

        if (rankRewardInfo.iwRewardInfo.Count == 0)
        {
            return;
        }

        if (!instance.gameObject.activeInHierarchy)
        {
            return;
        }

		BtnSet(btnTabRankReward, false);
		BtnSet(btnTabPlayReward, true);

		// 리워드 닫지 않음으로 에러 발생
		DestroyItemBox();
		
        string strMessage;
        int rollCount;

        int startRank = 1;
        int rank = 0;

        for (int i = 0; i < rankRewardInfo.iwRewardInfo.Count; i++)
        {
            RANKING_REWARD_INFO rankInfo = rankRewardInfo.iwRewardInfo[i];
            GameObject clone = (GameObject)TG.Instantiate(m_ItemBox);
            InfiniteWarRewardViewItem rewardViewItem = clone.GetComponent<InfiniteWarRewardViewItem>();

            rollCount = rankInfo.nRankingReward.nAdditionalInfo;
            rank = rankInfo.nRanking;

            // An entry whose count equals the running start gets the single-count wording.
            // Otherwise the text shows a range from the start to the entry's count. For entries 5
            // and 10 this gives 1～5 and then 6～10.
            if (startRank == rank)
            {
                strMessage = string.Format("{0} {1}{2} {3}", GetLoc.Get("무한던전 플레이 횟수"), startRank,
                    GetLoc.Get("회"), GetLoc.Get("이상"));
            }
            else
            {
                strMessage = string.Format("{0} {1}{2}～{3}{4}", GetLoc.Get("무한던전 플레이 횟수"), startRank,
                    GetLoc.Get("회"), rank, GetLoc.Get("회"));
            }
            
            rewardViewItem.InitPlayReward(strMessage, GHGlobal.GetRewardItemIcon((REWARD_TYPE)rankInfo.nRankingReward.nType, rankInfo.nRankingReward.cid), rollCount);

            RewardItemBoxs.Add(rewardViewItem);
            clone.transform.parent = itemListParent;
            clone.transform.localPosition = new Vector3(0, -(60 * i) + 25, 0);
            clone.transform.localScale = Vector3.one;
            startRank = rank + 1;
        }
        uIDraggableCamera.transform.position = cameraInitPosTr.position;
    }
	
	/// <summary>
	/// Marks one tab as active or inactive by recoloring its text and swapping its sprite name.
	/// Each part is changed only if that child component exists.
	/// </summary>
	void BtnSet( GameObject btn, bool isActive )
	{
        if (btn.transform.GetComponentInChildren<MaterialConfig>() != null)
        {
            btn.transform.GetComponentInChildren<MaterialConfig>().ChangeFontColor(isActive ? UIColor.ActiveTabText : UIColor.DeactiveTabText);
        }

        if (btn.transform.GetComponentInChildren<UISprite>() != null)
        {
            btn.transform.GetComponentInChildren<UISprite>().spriteName = isActive ? "BtnTabAActive" : "BtnTabADeactive";
        }
    }

    void DestroyItemBox()
    {
        foreach (InfiniteWarRewardViewItem item in RewardItemBoxs)
        {
            // Skips entries whose objects are already destroyed, and always clears the list
            // afterward.
            if (item == null) continue;

            Destroy(item.gameObject);
        }

        RewardItemBoxs.Clear();
    }

	void MessageClose()
	{
        // Closing is refused while DontShowOtherMenu is true, and the view then stays open.
        if (GHGlobal.instance.DontShowOtherMenu()) return;

        DestroyItemBox();

        uIDraggableCamera.rootForBounds = OriginRootForBounds;
        // Deactivating fires OnDisable, which runs DestroyItemBox again on the now empty list and
        // removes the closer entry.
        gameObject.SetActive(false);
    }
}
