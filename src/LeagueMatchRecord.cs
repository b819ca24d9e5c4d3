/*
 * Displays the player's arena battle log as a scrollable list of rows inside the league menu. Init
 * finds its UI parts by scene path and asks the server for the log only once per run, because of a
 * static flag; on later opens it rebuilds the rows from the cached static list. The static server
 * callback turns the reply into BattleLogInfo entries, caches them, and rebuilds the view if the
 * singleton instance exists. RefreshUI clones a hidden template row for each entry and stacks the
 * clones vertically. Closing destroys the rows, restores the drag camera's original bounds root
 * and returns to the ranking list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LeagueMatchRecordAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; } }
    public override string PrefabName { get { return "LeagueMatchRecord"; } }
    public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3(-0.0001599789f, 0.0001599789f, -91.84737f); } }
}

public class LeagueMatchRecord : GHSingleton<LeagueMatchRecord, LeagueMatchRecordAttribute>
{
    GameObject m_ItemBox;
    /// <summary>
    /// Static cache of the last server reply, kept across opens so that later Init calls can skip
    /// the request.
    /// </summary>
    public static List<Client.BattleLogInfo> battleLogListItemDatas = new List<Client.BattleLogInfo>();
    public static bool initBattleLogData = false;
    /// <summary>
    /// Static list of the row clones, shared by every instance, so the static DestroyItemBox can
    /// clear them from any path.
    /// </summary>
    static BetterList<GameObject> itemBoxs = new BetterList<GameObject>();
    Transform itemListParent;
    UIViewport uIViewport;
    Transform topLeft;
    Transform bottomRight;
    Transform cameraInitPosTr;
    UIDraggableCamera uIDraggableCamera;
    Transform originRootForBound;
    Transform menuContentsUI2;
    Transform menuMainItemListUI2;
    TextMesh guideMessage;
    UIAnchor m_ItemBoxUIAnchor;
    bool initPrefab = false;

    private void OnEnable()
    {
        // Registers MessageClose with the global closer stack, keyed by this object's instance ID;
        // OnDisable removes the entry by the same ID.
        GHGlobal.UICloser temp = new GHGlobal.UICloser(gameObject.GetInstanceID());
        temp.closeFn = MessageClose;
        temp.tr = transform;
        GHGlobal.PushUiCloserStack(temp);
    }
    private void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        // Disabling by any route also destroys the cloned rows, so they do not stay under the
        // shared list parent.
        DestroyItemBox();
    }
    private void InitPrefab()
    {
        if (!initPrefab)
        {
            guideMessage = transform.FindChild("GuideMessage").GetComponent<TextMesh>();
            initPrefab = true;
        }
    }

    public void Close_Record()
    {
        if (itemListParent != null)
            itemListParent.gameObject.SetActive(false);
    }

    public void Init()
    {
        InitPrefab();
        menuContentsUI2 			= GameObject.Find("MenuContentsUI2").transform;
        topLeft 					= menuContentsUI2.FindChild("Camera/LeagueRewardViewArea/TopLeft");
        bottomRight 				= menuContentsUI2.FindChild("Camera/LeagueRewardViewArea/BottomRight");
        cameraInitPosTr 			= menuContentsUI2.FindChild("Camera/LeagueRewardViewArea/CameraInitPos");

        menuMainItemListUI2 		= GameObject.Find("MenuMainItemListUI2").transform;
        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LeagueMatchRecordItem").gameObject;
        // The template row stays inactive; only its clones are shown.
        m_ItemBox.SetActive(false);

        itemListParent 				= menuMainItemListUI2.FindChild("AnchorCenter/Panel/LeagueMatchRecordItemList");
        itemListParent.gameObject.SetActive(true);

        m_ItemBoxUIAnchor    		= menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        uIViewport					= menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
        uIDraggableCamera 			= menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
        StagePropertie.RegisteUnload(this, false, null);

        if (initBattleLogData == false)
        {
            // The flag is set before the request is sent, so an Init that runs before the reply
            // arrives builds from the cached list rather than sending a second request.
            initBattleLogData = true;
            ServerMessage.instance.RequestBattleLogList(Definition.Protocol.CGNETMESSAGE_RESULT_MONSTER_ARENA_LOG, new ServerMessage.CallBackFn(OnBattelLogListResult));
            // Shows a localized waiting message until OnBattelLogListResult clears it through
            // InitList.
            guideMessage.text = GetLoc.Get("최근전적받는중");
        }
        else
        {
            InitList(battleLogListItemDatas);
        }

        uIViewport.topLeft 			= topLeft;
        uIViewport.bottomRight 		= bottomRight;
        uIViewport.sourceCamera 	= TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera 	= TG.FindParent("Camera", transform).GetComponent<Camera>();
        uIDraggableCamera.transform.position = cameraInitPosTr.position;
        // The drag scale of (0, 1) lets the camera move only along the vertical axis.
        uIDraggableCamera.scale 	= new Vector2(0, 1);
        // Saves the shared camera's bounds root before redirecting it to the row list;
        // MessageClose puts the saved root back.
        originRootForBound 			= uIDraggableCamera.rootForBounds;
        uIDraggableCamera.rootForBounds = itemListParent;
    }

    static void OnBattelLogListResult(byte[] byteData)
    {
    	Server.MsgStruct.SMESSAGE_RESULT_MONSTER_ARENA_LOG data = new Server.MsgStruct.SMESSAGE_RESULT_MONSTER_ARENA_LOG(byteData);
        List<Client.BattleLogInfo> list = new List<Client.BattleLogInfo>(data.battleLogListItemDatas.Count);
        Debug.LogWarning(string.Format("SMESSAGE_RESULT_MONSTER_ARENA_LOG.count : {0}", data.battleLogListItemDatas.Count));

    	for ( int i = 0 ; i < data.battleLogListItemDatas.Count; i++)
    	{
    		list.Add(new Client.BattleLogInfo(data.battleLogListItemDatas[i]));
    	}
        battleLogListItemDatas = list;

        // The callback is static, so it can reach the view only through the singleton; if there is
        // no instance yet, the data is just cached for the next Init.
        if (GHSingleton<LeagueMatchRecord, LeagueMatchRecordAttribute>.IsInitInstance)
            GHSingleton<LeagueMatchRecord, LeagueMatchRecordAttribute>.instance.InitList(list);
    }

    void InitList(List<Client.BattleLogInfo> _battleLogListItemDatas)
    {
        if (guideMessage)
            guideMessage.text = string.Empty;

        // RefreshUI reads the static battleLogListItemDatas directly.
        StartCoroutine(RefreshUI());
    }

    IEnumerator RefreshUI()
    {
        // Clears rows from an earlier build before cloning new ones.
        DestroyItemBox();

        int lastLine = 0;
        int viewItemIndex = 0;

        itemListParent.gameObject.SetActive(true);
        for (int i = 0; i < battleLogListItemDatas.Count; i++)
        {
            GameObject obj = TG.Instantiate(m_ItemBox) as GameObject;
            LeagueMatchRecordItem itemBox = obj.GetComponent<LeagueMatchRecordItem>();
            obj.transform.parent = itemListParent;
            
            // Rows can be dragged only when there are more than three entries.
            bool isScroll = battleLogListItemDatas.Count > 3;
            itemBox.Init(battleLogListItemDatas[i], isScroll);
            itemBoxs.Add(obj);
            lastLine++;
            // Rows sit 110 units apart, and lastLine starts at 1: the first row is at y = -92, the
            // second at -202 and the third at -312.
            obj.transform.localPosition = new Vector3(0, -110 * lastLine + 18,0);
            obj.transform.localScale = Vector3.one;
            viewItemIndex++;
        }

        // All rows are built before this single yield.
        yield return null;
    }

    static void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            foreach (GameObject itemBox in itemBoxs)
            {
                GameObject.Destroy(itemBox);
            }
            // Release empties the list once its objects are destroyed.
            itemBoxs.Release();
        }
    }

    void MessageClose()
    {
        DestroyItemBox();
        GHSingleton<LeagueDetailInfo, LeagueDetailInfoAttribute>.instance.MessageClose();
        // Restores the bounds root saved in Init before the window hides.
        uIDraggableCamera.rootForBounds = originRootForBound;
        gameObject.SetActive(false);
        GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.Show_RankingList();
    }
}
