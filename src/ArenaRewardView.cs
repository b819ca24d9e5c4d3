/*
 * Singleton panel that lists arena reward tiers as rows copied from a template item. The attribute
 * gives the prefab name, parent path and local position. Init must run first: it finds the scene
 * objects, wires the viewport and camera, then builds the rank-reward rows and stacks the
 * percent-reward rows below them. While enabled, the panel sits on a UI close stack whose callback
 * is MessageClose, and disabling it removes that entry and destroys the rows.
 */
using UnityEngine;


public class ArenaRewardViewAttribute : GHSingletonAttribute
{
    #region implemented abstract members of GHSingletonAttribute

    public override string OrigianlPath
    {
        get { return MenuContentsUI2MiddleAnchor; }
    }

    public override string PrefabName
    {
        get { return "ArenaRewardView"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(1.192093E-07f, 9.536743E-07f, -91.87135f); }
    }

    #endregion
}

public class ArenaRewardView : GHSingleton<ArenaRewardView, ArenaRewardViewAttribute>
{

    private UIDraggableCamera uIDraggableCamera;
    private UIViewport uIViewport;

    private GameObject m_ItemBox;


    private UIAnchor m_ItemBoxUIAnchor;
    private Transform itemListParent;
    private Transform cameraInitPosTr;
    private Transform topLeft;
    private Transform bottomRight;

    private Transform menuContentsUI2;
    private Transform menuMainItemListUI2;

    /// <summary>
    /// Static, so the row list is shared by every instance and survives the instance being
    /// destroyed.
    /// </summary>
    private static BetterList<InfiniteWarRewardViewItem> RewardItemBoxs = new BetterList<InfiniteWarRewardViewItem>();
    /// <summary>
    /// Set from the number of rank rows so that the percent rows start below them. If there are no
    /// rank rows, it keeps its previous value, which starts at 0.
    /// </summary>
    private int CountYSize;
    private Vector3 uidcampos = new Vector3();


    public enum InfoType
    {
        ArenaSeasonReward,
        ArenaSeasonHistory,
    }

    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        // The close entry is keyed by instance ID, and OnDisable removes it under the same key.
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        
        DestroyItemBox();
    }

    void SettingPrefabs()
    {
        menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
        topLeft = menuContentsUI2.FindChild("Camera/InfiniteWarRewardViewArea/TopLeft");
        bottomRight = menuContentsUI2.FindChild("Camera/InfiniteWarRewardViewArea/BottomRight");
        cameraInitPosTr = menuContentsUI2.FindChild("Camera/InfiniteWarRewardViewArea/CameraInitPos");

        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        uIDraggableCamera = GameObject.Find("MenuMainItemListUI2/Camera").GetComponent<UIDraggableCamera>();
        uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();

        itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LeagueRewardViewItemList");

        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/InfiniteWarRewardViewItem").gameObject;
        // The template stays inactive and is only cloned.
        m_ItemBox.SetActive(false);

        uIDraggableCamera.Press(true);
        // A zero x scale leaves the list draggable only vertically.
        uIDraggableCamera.scale = new Vector2(0, 1);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Init()
    {
        StagePropertie.RegisteUnload(this, false, null);
        SettingPrefabs();

        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        MessageShowArenaWeekReward();
    }

    void MessageShowArenaWeekReward()
    {        
        DestroyItemBox();        
        OnArenaWeekReward();
        OnArenaWeekPercentReward();
        
    }

    void OnArenaWeekReward()
    {
        RankingRewardInfo weekReward = new RankingRewardInfo("MARankReward", "{0}{1}");
        if (weekReward.iwRewardInfo.Count == 0) return;
        if (!instance.gameObject.activeInHierarchy) return;

        // Holds the previous entry's rank plus one. It is passed only for ranks 1, 5, 10 and 50;
        // other ranks get 0. For entries 1, 2, 3, 5, rank 5 receives 4.
        int nPreRank = 0;
        for (int i = 0; i < weekReward.iwRewardInfo.Count; i++)
        {
            RANKING_REWARD_INFO rankingMsgItem = weekReward.iwRewardInfo[i];
            GameObject msg = (GameObject)TG.Instantiate(m_ItemBox);

            InfiniteWarRewardViewItem scriptMsg = msg.GetComponent<InfiniteWarRewardViewItem>();
            switch (rankingMsgItem.nRanking)
            {
                case 1:
                case 5:
                case 10:
                case 50:
                    scriptMsg.InitRankReward(rankingMsgItem.nRanking.ToString(), nPreRank, GHGlobal.GetRewardItemIcon((REWARD_TYPE)rankingMsgItem.nRankingReward.nType, rankingMsgItem.nRankingReward.cid), rankingMsgItem.nRankingReward.nAdditionalInfo);
                    break;
                default:
                    scriptMsg.InitRankReward(rankingMsgItem.nRanking.ToString(), 0, GHGlobal.GetRewardItemIcon((REWARD_TYPE)rankingMsgItem.nRankingReward.nType, rankingMsgItem.nRankingReward.cid), rankingMsgItem.nRankingReward.nAdditionalInfo);
                    break;
            }

            RewardItemBoxs.Add(scriptMsg);

            msg.transform.parent = itemListParent;
            // Rows step down 60 units from y 140: row 0 at 140, row 3 at -40.
            msg.transform.localPosition = new Vector3(0f, (-60 * (float)i + 140), 0f);
            msg.transform.localScale = Vector3.one;

            nPreRank = rankingMsgItem.nRanking;
            nPreRank++;
        }
        // 보이는 곳으로 캠을 이동
        uIDraggableCamera.transform.position = cameraInitPosTr.position;
        
        uIDraggableCamera.transform.position = cameraInitPosTr.position;
        uidcampos = uIDraggableCamera.transform.localPosition;
        uidcampos.y = -50f;
        // The camera keeps the x of the start marker but has its local y forced to -50.
        uIDraggableCamera.transform.localPosition = uidcampos;
        CountYSize = -60 * weekReward.iwRewardInfo.Count;
    }

    void OnArenaWeekPercentReward()
    {
        if (!instance.gameObject.activeInHierarchy) return;
        RankingRewardInfo weekReward = new RankingRewardInfo("MAPercentReward", "{0}{1:00}");
        if (weekReward.iwRewardInfo.Count == 0) return;


        short nPreRank = 0;
        for (int i = 0; i < weekReward.iwRewardInfo.Count; i++)
        {
            RANKING_REWARD_INFO rankingMsgItem = weekReward.iwRewardInfo[i];

            GameObject msg = (GameObject)TG.Instantiate(m_ItemBox);

            InfiniteWarRewardViewItem scriptMsg = msg.GetComponent<InfiniteWarRewardViewItem>();

            scriptMsg.InitRankWeekReward(rankingMsgItem.nRanking.ToString(), nPreRank.ToString(),
                GHGlobal.GetRewardItemIcon((REWARD_TYPE)rankingMsgItem.nRankingReward.nType, rankingMsgItem.nRankingReward.cid),
                rankingMsgItem.nRankingReward);

            RewardItemBoxs.Add(scriptMsg);

			msg.transform.parent = itemListParent;
            // With 5 rank rows, CountYSize is -300, so percent row 0 sits at -300 + 120 + 20 =
            // -160. That is 60 below the last rank row at -100, and the following rows step down
            // by 60.
            msg.transform.localPosition = new Vector3(0f, (CountYSize + ((float)i - 2) * -60) + 20, 0f);
            msg.transform.localScale = Vector3.one;

            nPreRank = (short)rankingMsgItem.nRanking;
            nPreRank++;
        }
    }

    void DestroyItemBox()
    {
        foreach (InfiniteWarRewardViewItem item in RewardItemBoxs)
        {
            if (item == null)
            {
                // Entries already destroyed compare equal to null in Unity and are skipped.
                continue;
            }
            Destroy(item.gameObject);
        }

        RewardItemBoxs.Clear();
    }

    void MessageClose()
    {
        // Closes the season history view only if it exists, then clears the rows, hides this panel
        // and shows the league ranking list.
        if (SeasonWeekHistory.IsInitInstance)
        {
            SeasonWeekHistory.instance.MessageClose();
        }
        DestroyItemBox();
        this.gameObject.SetActive(false);
        LeagueInfo.instance.Show_RankingList();
        
    }
}
