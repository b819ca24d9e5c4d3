/*
 * Shows a scrollable preview of the rewards for the current crusade round. Init finds the menu
 * objects it needs, raises the list camera above the others and hides the character camera, then
 * asks the server for the reward group of this round. The server callback builds one box per
 * distinct reward icon in a six-column grid, and RefreshDragList resets the drag camera and turns
 * vertical scrolling on when there are more than two rows. MessageClose, reached through the UI
 * closer stack that OnEnable registers, restores both cameras and destroys the boxes, which are
 * held in a static list.
 */
using System;
using System.Collections.Generic;
using static Definition;
using Server;
using UnityEngine;
using static Server.MsgStruct;


/// <summary>
/// Tells GHSingleton where CrusaderRewardInfo is parented and which prefab it is created from.
/// </summary>
public class CrusaderRewardInfoAttribute : GHSingletonAttribute
{
    /// <summary>
    /// 본래 있을 경로를 작성해 줍니다.
    /// </summary>
    public override string OrigianlPath
    {
        get { return @"MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }

    /// <summary>
    /// 생성될 싱글톤의 Prefab이름을 작성해 줍니다. 이름을 작성해 주지 않을경우
    /// 자신과 이름이 동일한 Prefab을 자동으로 찾아서 생성할 것입니다.
    /// </summary>
    public override string PrefabName
    {
        get { return @"CrusaderRewardInfo"; }
    }

    public override MessageVector3 LocalPosition
    {
        get { return new Vector3(0, 0, -1000); }
    }
}

public class CrusaderRewardInfo : GHSingleton<CrusaderRewardInfo, CrusaderRewardInfoAttribute>
{
    Transform menuMainItemListUI2;
    Transform menuContentsUI;
    Transform rewardItemList;
    GameObject rewardItemBox;
    /// <summary>
    /// Static and created once, so it is shared by every instance; DestroyItemBox destroys what it
    /// holds and empties it, and MessageClose calls it.
    /// </summary>
    static List<GameObject> itemBoxs = new List<GameObject>();
    UIDraggableCamera uIDraggableCamera;
    UIViewport uIViewport;
    Transform topLeft;
    Transform bottomRight;
    Transform cameraInitPosTr;
    UIAnchor m_ItemBoxUIAnchor;
    Camera camera2;
    //내부 참조 변수
    GameObject itemListDot;
    /// <summary>
    /// camera2's depth before Init raised it to 20, kept so MessageClose can put it back.
    /// </summary>
    float m_OriginalCameraDepth;

    /// <summary>
    /// Icon indexes already placed by LoadRewardIcon; cleared at the start of each call, so
    /// duplicates are detected only within one reward list.
    /// </summary>
    List<string> strRewards = new List<string>();

    #region Excute 관련

    public delegate void ExcuteFn();
    public ExcuteFn m_ExcuteFunction;

    #endregion

    #region MonoBehaviour functions

    #region Etc...

    /// <summary>
    /// 이때 제대로 클릭체크를 할 수 있도록 
    /// 리스트에 추가해 줍니다...
    /// </summary>
    void OnEnable()
    {
        // Keyed by this object's instance id; OnDisable removes the same key, so the shared close
        // path can reach MessageClose only while the popup is enabled.
        GHGlobal.UICloser tempCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        tempCloser.closeFn = MessageClose;
        tempCloser.tr = transform;
        GHGlobal.PushUiCloserStack(tempCloser);
    }

    /// <summary>
    /// 해제될코드에서도 삭제 해줍니다..
    /// </summary>
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    #endregion

    #endregion

    #region deinstantiate 관련

    /// <summary>
    /// Destroys the item box.
    /// </summary>
    static void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            foreach (GameObject item in itemBoxs)
            {
                Destroy(item);
            }

            itemBoxs.Clear();
        }
    }

    #endregion

    #region 프로퍼티

    #endregion

    #region instantiate 관련

    bool IsSettingPrefabs = false;

    /// <summary>
    /// Settings the prefabs.
    /// </summary>
    void SettingPrefabs()
    {
        // GameObject.Find only sees active objects, so both menu roots must be active when this
        // runs.
        menuMainItemListUI2 = GameObject.Find(@"MenuMainItemListUI2").transform;
        menuContentsUI = GameObject.Find(@"MenuContentsUI").transform;
        uIDraggableCamera = menuMainItemListUI2.FindChild(@"Camera2").GetComponent<UIDraggableCamera>();
        uIViewport = menuMainItemListUI2.FindChild(@"Camera2").GetComponent<UIViewport>();
        camera2 = menuMainItemListUI2.FindChild(@"Camera2").GetComponent<Camera>();

        topLeft = menuContentsUI.FindChild(@"Camera/CrusadeRewardItemArea2/TopLeft").transform;
        bottomRight = menuContentsUI.FindChild(@"Camera/CrusadeRewardItemArea2/BottomRight").transform;
        cameraInitPosTr = menuContentsUI.FindChild(@"Camera/CrusadeRewardItemArea2/CameraInitPos").transform;
        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild(@"AnchorCenter").GetComponent<UIAnchor>();

        rewardItemList = menuMainItemListUI2.FindChild(@"AnchorCenter/Panel3/CrusaderRewardItemList2").transform;
        rewardItemBox = menuMainItemListUI2.FindChild(@"AnchorCenter/Panel3/SimpleItemBox_General").gameObject;
        itemListDot = rewardItemList.FindChild(@"Dot").gameObject;

        //ui Viewport 제한선
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        // The viewport reads TopLeft and BottomRight through this camera, and the anchor positions
        // the item area with the same camera, so the clipping area and the list line up.
        uIViewport.sourceCamera = TG.FindParent(@"Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent(@"Camera", transform).GetComponent<Camera>();

        if (IsSettingPrefabs == false)
        {
            IsSettingPrefabs = true;
        }
    }

    #endregion

    #region 기능 함수

    /// <summary>
    /// Order matters: SettingPrefabs fills camera2, uIDraggableCamera and the list fields that the
    /// rest of Init and the later server callback use.
    /// </summary>
    public void Init()
    {
        StagePropertie.RegisteUnload(this, false);

        SettingPrefabs();

        //UI창 초기화,.
        gameObject.SetActive(true);

        //카메라 후퇴..다시 땡겨옴..
        m_OriginalCameraDepth = camera2.depth;
        // Depth 20 draws the reward list camera over lower-depth cameras until MessageClose
        // restores the saved value.
        camera2.depth = 20.0f;
        //Main Camera 랑 이중으로 디스플레이 되는건 일단 끄자
        Camera.main.transform.Find("CameraCharacter").GetComponent<Camera>().gameObject.SetActive(false);
        uIDraggableCamera.gameObject.SetActive(true);

        LoadRewardInfo();
    }

    #region 넘버링 된 Depth2 레벨 보상 정보 불러오기
    void LoadRewardInfo()
    {
        int round = CrusaderModeManager.instance._nRound;
        string roundString = null;

        // Pads to two digits: round 7 gives "07 Round", round 12 gives "12 Round", which is the
        // key looked up in the "Crusade" codes.
        if (round >= 10)
        {
            roundString = string.Format("{0} Round", round);
        }
        else if (round < 10)
        {
            roundString = string.Format("0{0} Round", round);
        }

        Server.MsgStruct.SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM msg = new Server.MsgStruct.SMESSAGE_REQUEST_ACQUIRABLE_GROUPITEM();

        // The fourth entry of that code row is parsed as the group item id; int.Parse throws if
        // the entry is not a whole number.
        msg.cidGroupItem = int.Parse(CodeMGR.GetCode("Crusade", roundString)[3]);
        msg.nDepth = 2;

        Debug.Log(string.Format("Send : {0}", msg));

        // The reply is handled later in this delegate; icons are built only when the reply holds
        // at least one reward, so an empty list leaves the area blank.
        ServerMessage.instance.SendToServer(msg,
            Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM,
            delegate(byte[] rByte)
            {
                Server.MsgStruct.SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM result = new SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM(rByte);

                Debug.Log(string.Format("Recv : {0}", Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM.ToString()));

                for (int i = 0; i < result.infoRewards.Count; i++)
                {
                    Debug.Log(result.infoRewards[i].ToString());
                }

                if (result.infoRewards.Count > 0)
                {
                    LoadRewardIcon(result.infoRewards);
                }
            }, true);
    }

    void LoadRewardIcon(List<REWARD_PREVIEW_OBJECT> _rewardObjs)
    {
        strRewards.Clear();

        // Number of rewards skipped so far as repeated icons; subtracting it from i keeps the
        // placed boxes contiguous in the grid.
        int sameIcon = 0;

        for (int i = 0; i < _rewardObjs.Count; i++)
        {
            GameObject original = (GameObject)TG.Instantiate(rewardItemBox);

            Boxinterface.BoxBasicInfo basicInfo = new Boxinterface.BoxBasicInfo();
            basicInfo.ItemCID = _rewardObjs[i].cid;
            basicInfo.nType = _rewardObjs[i].nType;
            basicInfo.IsScroll = true;

            SimpleItemBox_General itemBox = original.GetComponent<SimpleItemBox_General>();

            // Example with icon indexes A, empty, A, B: A takes slot 0, the empty one is built by
            // Init in slot 1, the second A is skipped and raises sameIcon to 1, and B takes slot 3
            // - 1 = 2. The box instantiated for a skipped reward is neither placed nor added to
            // itemBoxs.
            if (_rewardObjs[i].IconIndex.Equals(string.Empty))
            {
                itemBox.Init(basicInfo); //스탬프 스킬은 여기서 처리 됨.
            }
            else //일부 아이템은 아이콘이 유니크하지 않아서 그 경우 아이콘으로 추가 생성 
            {
                if (!strRewards.Contains(_rewardObjs[i].IconIndex))
                {
                    itemBox.CustomInit(new Boxinterface.BoxBasicInfo(), _rewardObjs[i].IconIndex);
                    strRewards.Add(_rewardObjs[i].IconIndex);
                }
                else //이미 넣은 걸 또 넣으려고 하면..,
                {
                    sameIcon++;
                    continue;
                }
            }

            itemBox.SetIconBGActive(false);
            // Six columns 72 apart and rows 80 down: slot 6 sits at (0, -80), slot 8 at (144,
            // -80).
            int row = (i - sameIcon) / 6;
            original.transform.parent = rewardItemList;
            original.transform.localPosition = new Vector3(72 * ((i - sameIcon) % 6), -80 * row, 0);
            original.transform.localScale = new Vector3(.8f, .8f, .8f);
            original.SetActive(true);
            original.GetComponent<UIDragCamera>().enabled = true;
            itemBoxs.Add(original);

            // Runs after every added box with the running count, so the last call sets scrolling
            // from the total.
            RefreshDragList(itemBoxs.Count);
        }
    }

    void RefreshDragList(int _count)
    {
        itemListDot.SetActive(true);
        PopupListCamera.Show(true);

        // Disabling the spring stops an in-progress spring move from pulling the camera away from
        // the reset position set below.
        SpringPosition sg = uIDraggableCamera.transform.GetComponent<SpringPosition>();

        if (sg != null)
        {
            sg.enabled = false;
        }

        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;

        // Up to 12 boxes, two full rows of six, zero scale makes drags not move the camera; above
        // that only vertical dragging moves it.
        if (_count <= 12)
        {
            uIDraggableCamera.scale = new Vector2(0.0f, 0.0f);
        }
        else
        {
            uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);
        }
    }

    #endregion

    /// <summary>
    /// Reverses Init: restores the saved depth, hides the popup, destroys the boxes and turns the
    /// character camera back on.
    /// </summary>
    void MessageClose()
    {
        camera2.depth = m_OriginalCameraDepth;
        gameObject.SetActive(false);
        DestroyItemBox();

        itemListDot.SetActive(false);
        uIDraggableCamera.gameObject.SetActive(false);
        //다시 카메라 복귀..
        Camera.main.transform.Find("CameraCharacter").GetComponent<Camera>().gameObject.SetActive(true);
    }
    #endregion
}
