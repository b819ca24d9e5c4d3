using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Server;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditorInternal;
#endif

public class TowerMonsterChange : GHSingleton<TowerMonsterChange, TowerMonsterChangeAttribute>
{
    /// <summary>
    /// 한번에 몇개의 UI를 그릴건가?
    /// </summary>
    private const int DEPLOYED_ONE_GROUP = 72;


    #region CommonUI
    public static int MAXCOUNT = 3;
    #endregion


    private BoxCollider m_AlignCol = null;

    private UILabel m_AlignText = null;
    private UISprite m_AlignBg = null;
    private UISprite m_AlignIcon = null;
    private GameObject m_ItemMyGuardianListParent = null;
    private GameObject m_ItemFriendListParent = null;


    #region CameraOption
    private Transform menuMainItemListUI = null;
    private UIDraggableCamera m_uiDraggableCamera = null;
    private UIViewport m_uiViewport = null;
    private UIAnchor m_ItemBoxUIAnchor = null;

    private Transform m_CameraInitPosTr = null;
    private Transform m_TopLeft = null;
    private Transform m_BottomRight = null;
    #endregion

    private GameObject m_TopListDot;
    private GameObject m_BotListDot;

    #region SelectBox
    private GameObject m_SelectBox = null;
    #endregion

    private UISprite m_hunterIcon = null;
    private UISprite m_staminaIcon = null;

    private UILabel m_hunterLevel = null;

    private Transform[] guardianGroup = new Transform[MAXCOUNT];
    private GuardianBox_General[] guardianBox = new GuardianBox_General[MAXCOUNT];

    #region helper
    private GameObject baseHelperBox;
    #endregion

    #region BtnMode
    private UISprite _myGuardianBtnIcon = null;
    private UISprite _friendGuardianBtnIcon = null;
    private BoxCollider _friendBox = null;
    #endregion

    private UISprite btnIconDown = null;
    private UISprite btnIconUp = null;

    private GameObject parentPosition = null;
        
    private long[] preDeployedGuardianEids;

    private bool isBatchFriend = false;
    private HelperBox currentHelperBox = null;

    /// <summary>
    /// 대전리스트에 필터가 적용되면서 박스가 재활용 되고 선택마크가 초기화 되는 문제가 있었다 
    /// 이것을 방지하고자 만듦
    /// </summary>
    public List<Client.GuardianInfo> sortedGuardianList = new List<Client.GuardianInfo>();
    public Dictionary<Client.GuardianInfo, GameObject> deployableBoxes = new Dictionary<Client.GuardianInfo, GameObject>();
    private Dictionary<Client.GuardianInfo, UISprite> selectMarkMap = new Dictionary<Client.GuardianInfo, UISprite>(MAXCOUNT);

    private GaurdianBoxSetting[] deployedGuardianBoxes = new GaurdianBoxSetting[MAXCOUNT];
    private UISprite[] selectMarks = new UISprite[MAXCOUNT];

    private readonly string selectEffectName = "selectEffect2";
    private Vector3 selectMarkPos = Vector3.zero;
    private float nextEnableTime;

	private SortKeeper sortKeeper = new SortKeeper("TowerMonster", MyGuardianList.SortType.Level);
	
	public void SortAndRearrange(SortKeeper _sortType)
    {
        ItemSetActiveByFilter();
        m_AlignText.text = MyGuardianList.ExecuteSortGuardianList(_sortType.LastSortType, sortedGuardianList, true);
        SetScendingIcon(_sortType.Order);

        if (btnIconUp.enabled)
        {
            sortedGuardianList.Reverse();
        }

        RefreshBoxPosition();
    }

    private void ClearGuardianBox()
    {
        for (int i = 0; i < guardianBox.Length; ++i)
        {
            if (guardianBox[i] != null)
            {
                guardianBox[i].ClearInfo();
            }
        }
    }

    private void SettingPrefabs()
    {
        guardianGroup[0] = transform.Find("Right_UI/DeployedList/SelecetedGroup/SelectedGuardianIcon0");
        guardianGroup[1] = transform.Find("Right_UI/DeployedList/SelecetedGroup/SelectedGuardianIcon1");
        guardianGroup[2] = transform.Find("Right_UI/DeployedList/SelecetedGroup/SelectedGuardianIcon2");

        m_AlignCol = transform.Find("Left_UI/BtnAlign").GetComponent<BoxCollider>();
        m_AlignText = transform.Find("Left_UI/BtnAlign/Text").GetComponent<UILabel>();
        m_AlignBg = transform.Find("Left_UI/BtnAlign/Background").GetComponent<UISprite>();
        m_AlignIcon = transform.Find("Left_UI/BtnAlign/UpDown/Icon_down").GetComponent<UISprite>();

        parentPosition = transform.Find("BoxParentPosition").gameObject;
        m_SelectBox = transform.Find("SelectMark").gameObject;
        m_SelectBox.SetActive(false);

        m_hunterIcon = transform.Find("Right_UI/Hunter/HunterIcon").GetComponent<UISprite>();
        m_staminaIcon = transform.Find("Right_UI/BtnStart/Icon").GetComponent<UISprite>();
        m_hunterLevel = transform.Find("Right_UI/Hunter/Text").GetComponent<UILabel>();

        m_CameraInitPosTr = transform.Find("Left_UI/DeployableList/ListArea");

        GameObject topLeft = new GameObject("TopLeft");
        GameObject bottomRight = new GameObject("BottomRight");

        m_TopLeft = topLeft.GetComponent<Transform>();
        m_TopLeft.parent = m_CameraInitPosTr;
        m_BottomRight = bottomRight.GetComponent<Transform>();
        m_BottomRight.parent = m_CameraInitPosTr;

        BoxCollider collider = m_CameraInitPosTr.GetComponent<BoxCollider>();

        m_TopLeft.localPosition = new Vector3(-collider.size.x * 0.5f + collider.center.x, collider.size.y * 0.5f + collider.center.y, collider.center.z);
        m_BottomRight.localPosition = new Vector3(collider.size.x * 0.5f + collider.center.x, -collider.size.y * 0.5f + collider.center.y, collider.center.z);

        btnIconDown = transform.Find("Left_UI/BtnAlign/UpDown/Icon_down").GetComponent<UISprite>();
        btnIconUp = transform.Find("Left_UI/BtnAlign/UpDown/Icon_up").GetComponent<UISprite>();

        btnIconDown.alpha = 1f;

        /// sort type에 따른 재정렬을 했으니 화살표 방향도 바꿔준다.
        MyGuardianList.SetScendingIcon(sortKeeper.Order, btnIconUp, btnIconDown);

        if (m_ItemMyGuardianListParent == null)
        {
            menuMainItemListUI = GameObject.Find("MenuMainItemListUI2").transform;
            GameObject obj = new GameObject("TowerMonsterChangeItemList");
            m_ItemMyGuardianListParent = obj.GetComponent<Transform>().gameObject;
            m_ItemMyGuardianListParent.transform.parent = menuMainItemListUI.Find("AnchorCenter/Panel");
            m_ItemMyGuardianListParent.transform.localScale = Vector3.one;
            m_ItemMyGuardianListParent.gameObject.layer = menuMainItemListUI.gameObject.layer;

            AdjustPositionItemListParent();
            m_TopListDot = CreateDot(m_ItemMyGuardianListParent.transform);
            m_BotListDot = CreateDot(m_ItemMyGuardianListParent.transform);
        }

        if (m_ItemFriendListParent == null)
        {
            m_ItemFriendListParent = new GameObject("TowerMonsterChangeFriendItemList");
            m_ItemFriendListParent.transform.parent = menuMainItemListUI.Find("AnchorCenter/Panel");
            m_ItemFriendListParent.transform.localScale = Vector3.one;
            m_ItemFriendListParent.gameObject.layer = menuMainItemListUI.gameObject.layer;

            AdjustPositionItemListParent();
        }

        baseHelperBox = transform.Find("HelperBox").gameObject;

        _myGuardianBtnIcon = transform.Find("Left_UI/BtnMyGuardian/Background").GetComponent<UISprite>();
        _friendGuardianBtnIcon = transform.Find("Left_UI/BtnFriend/Background").GetComponent<UISprite>();
        _friendBox = transform.Find("Left_UI/BtnFriend").GetComponent<BoxCollider>();
        _friendBox.enabled = true;

        SetCamera();
    }

    private GameObject CreateDot(Transform parentTransform)
    {
        GameObject obj = new GameObject("dot");
        UISprite sprite = obj.AddComponent<UISprite>();
        sprite.atlas = AtlasInfo.atlasMap["bigatlas"];
        sprite.spriteName = "dot";
        obj.layer = parentTransform.gameObject.layer;
        obj.transform.parent = parentTransform;
        obj.transform.localScale = Vector3.one;

        return obj;
    }

    private void SetCamera()
    {
        m_uiDraggableCamera = menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
        m_uiDraggableCamera.gameObject.SetActive(true);
        m_uiViewport = menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
        m_ItemBoxUIAnchor = menuMainItemListUI.Find("AnchorCenter").GetComponent<UIAnchor>();
        m_uiViewport.topLeft = m_TopLeft;
        m_uiViewport.bottomRight = m_BottomRight;
        m_uiViewport.sourceCamera = TG.FindParentCamera("Camera", transform);
        m_ItemBoxUIAnchor.uiCamera = TG.FindParentCamera("Camera", transform);

        m_uiDraggableCamera.transform.position = m_CameraInitPosTr.position;
        m_uiDraggableCamera.scale = new Vector2(0, 1);
        m_uiDraggableCamera.Press(true);

        UIDragCamera drag = m_CameraInitPosTr.GetComponent<UIDragCamera>();

        if(drag == null)
        {
            drag = m_CameraInitPosTr.gameObject.AddComponent<UIDragCamera>();
        }

        drag.draggableCamera = m_uiDraggableCamera;
    }

    private void AdjustPositionItemListParent()
    {
        if (m_ItemMyGuardianListParent != null)
        {
            m_ItemMyGuardianListParent.transform.localPosition = parentPosition.transform.localPosition;
        }
        if (m_ItemFriendListParent != null)
        {
            m_ItemFriendListParent.transform.localPosition = parentPosition.transform.localPosition;
        }
    }

    #region Manage UI
    private enum TowerMonsterChangeMode
    {
        MyGuardian,
        FriendGuardian
    }

    public void Init()
    {
        if (gameObject.activeInHierarchy)
        {
            return;
        }

        isBatchFriend = false;

        StagePropertie.RegisteUnload(this, false, null);
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.TowerMonsterChange);
        // 친구의 미리보기는 타워에서 처리
        GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.UnderPrison;
        UnderPrisonManager.instance.friendAccountEID = 0;

        SettingPrefabs();
        selectMarkPos = Vector3.zero;

        TG.DontDestroyOnLoad(gameObject);

        preDeployedGuardianEids = new long[MAXCOUNT];
        for (int i = 0; i < preDeployedGuardianEids.Length; ++i)
        {
            long curEid = UnderPrisonManager.instance.GetUnderPrisonGuardianData(i);
            preDeployedGuardianEids[i] = curEid;
        }

        CreateGuardianList();
        CreateFriendList();
        SetMode(TowerMonsterChangeMode.MyGuardian);

        InitSelectMark();

        StartCoroutine("RefreshDeployableGuardianBox");

        SetClass(GHGlobal.SelectPlayerType);
    }

    private void InitGuardian()
    {
        long[] curUnderPrison = new long[3];
        for(int i=0; i<MAXCOUNT; ++i)
        {
            curUnderPrison[i] = UnderPrisonManager.instance.GetUnderPrisonGuardianData(i);
        }

        if(UnderPrisonManager.instance.guardian01UID > 0)
        {
            guardianBox[0] = ShowGuardianBox(UnderPrisonManager.instance.guardian01UID, guardianGroup[0], guardianBox[0]);
        }

        if (UnderPrisonManager.instance.guardian02UID > 0)
        {
            guardianBox[1] = ShowGuardianBox(UnderPrisonManager.instance.guardian02UID, guardianGroup[1], guardianBox[1]);
        }

        if (UnderPrisonManager.instance.guardian03UID > 0)
        {
            guardianBox[2] = ShowGuardianBox(UnderPrisonManager.instance.guardian03UID, guardianGroup[2], guardianBox[2]);
        }

        for (int i = 0; i < guardianBox.Length; ++i)
        {
            if (guardianBox[i] != null)
            {
                guardianBox[i].DownGuardianLevelCaterForHunterLevel(true);
            }
        }
    }

    private void FindAndSetUnderPrisonGuardianSaveDevice(long _eid)
    {
        if (UnderPrisonManager.instance.guardian01UID == _eid)
        {
            SetSelectedGuardianSelectMark(0, UnderPrisonManager.instance.guardian01UID);
        }
        else if (UnderPrisonManager.instance.guardian02UID == _eid)
        {
            SetSelectedGuardianSelectMark(1, UnderPrisonManager.instance.guardian02UID);
        }
        else if (UnderPrisonManager.instance.guardian03UID == _eid)
        {
            SetSelectedGuardianSelectMark(2, UnderPrisonManager.instance.guardian03UID);
        }
    }
    
    private void SetSelectedGuardianSelectMark(int _selectMarkIndex, long _guardianUID)
    {
        Client.GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(_guardianUID);
        if(guardian != null)
        {
            if (!selectMarkMap.ContainsKey(guardian))
            {
                AddSelectMark(_selectMarkIndex, guardian);
            }
        }
    }

    private int GetDeployedIndex(long eid)
    {
        for (int i = 0; i < preDeployedGuardianEids.Length; ++i)
        {
            if (eid == preDeployedGuardianEids[i])
            {
                return i;
            }
        }

        return -1;
    }

    private void MessageDeployedBox(GuardianBox_General guardianBox, bool _isFriend)
    {
        if (guardianBox == null || guardianBox.m_GuardianInfo == null)
        {
            return;
        }
        RemoveSelectMark(guardianBox.m_GuardianInfo, _isFriend);
    }


    private void OnClickDeployableBox(Boxinterface ibox)
    {
        if(selectMarks[0] == null)
        {
            return;
        }

        Client.GuardianInfo clickedGuardianInfo = ((GuardianBox_General)ibox).m_GuardianInfo;
        if(clickedGuardianInfo != null)
        {
            if(GHGlobal.instance.guardianInfoMap.GetByUID(clickedGuardianInfo.itemUID) == null)
            {
                ClickDeployableGuardianUI(clickedGuardianInfo, true);
            }
            else
            {
                ClickDeployableGuardianUI(clickedGuardianInfo, false);
            }
        }
    }

    private string IsDeployableGuardian(Client.GuardianInfo clickedGuardianInfo, long clickedEid)
    {
        if (selectMarkMap.Count >= preDeployedGuardianEids.Length)
        {
            return "최대_" + preDeployedGuardianEids.Length + "마리_배치_가능합니다";
        }

        List<long> deployedGuardians = new List<long>(preDeployedGuardianEids.Length);
        for (int i = 0; i < preDeployedGuardianEids.Length; ++i)
        {
            long guardianEid = preDeployedGuardianEids[i];
            if (guardianEid == 0)
            {
                continue;
            }

            Client.GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(guardianEid);
            if (guardian == null)
            {
                continue;
            }

            if (guardian.monsterAttribute == null)
            {
                continue;
            }

            deployedGuardians.Add(guardianEid);
        }

        int clickedMonsterId = clickedGuardianInfo.monsterAttribute.Id;
        for (int i = 0; i < deployedGuardians.Count; ++i)
        {
            long deployedEid = deployedGuardians[i];
            if (deployedEid == clickedEid)
            {
                Debug.LogError("로직 에러, 이미 배치되어 있는가디언은 해제되어야 한다.");
                return "가디언_이미배치됨";
            }

            Client.GuardianInfo deployedInfo = GHGlobal.instance.guardianInfoMap.GetByUID(deployedEid);
            if (deployedInfo.monsterAttribute.Id == clickedMonsterId)
            {
                return "동일가디언배치시_교체문구";
            }

            if (GuardianBox.IsSameGuardianCheckForDeck(deployedInfo.guardianID, clickedGuardianInfo.guardianID))
            {
                return "동일가디언배치시_교체문구";
            }
        }

        return null;
    }

    public void ErrorMessageDontuseFriend()
    {
        ShortTimeMessageGuardianOverLap.instance.Init(GetLoc.Get("이미_사용한_친구"), new Vector3(206f, -155f, 0f), 2f, 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
        return;
    }

    public void OnClickDeployFriendGuardian(Client.FriendInfo _friendInfo, HelperBox _helperBox)
    {
        Client.GuardianInfo _guardianInfo = new Client.GuardianInfo(
                            _friendInfo.friendUID,
                            _friendInfo.guardianID,
                            (int)_friendInfo.guardianLevel,
                            (int)_friendInfo.guardianSkillLevel,
                            (int)_friendInfo.guardianAwakeLevel,
                            (int)_friendInfo.guardianExceedLevel
                            );
        _guardianInfo.RuneCid1 = _friendInfo.cidRune1;
        _guardianInfo.RuneCid2 = _friendInfo.cidRune2;
        _guardianInfo.RuneCid3 = _friendInfo.cidRune3;
        _guardianInfo.RuneCid4 = _friendInfo.cidRune4;
        _guardianInfo.RuneLevel1 = _friendInfo.sLevelRune1;
        _guardianInfo.RuneLevel2 = _friendInfo.sLevelRune2;
        _guardianInfo.RuneLevel3 = _friendInfo.sLevelRune3;
        _guardianInfo.RuneLevel4 = _friendInfo.sLevelRune4;
        currentHelperBox = _helperBox;
        ClickDeployableGuardianUI(_guardianInfo, true);
    }

    private void ClickDeployableGuardianUI(Client.GuardianInfo clickedGuardianInfo, bool _isFriend)
    {
        bool clearShortTimeMessage = true;
        long clickedEid = clickedGuardianInfo.itemUID;

        if (selectMarkMap.ContainsKey(clickedGuardianInfo)) // 이미 선택된걸 클릭해서 배치해제
        {
            bool tempBatchFriend = isBatchFriend;
            RemoveSelectMark(clickedGuardianInfo, _isFriend);
            if(currentHelperBox != null)
            {
                currentHelperBox.isSelectMark(false);
            }
            if(tempBatchFriend && _isFriend && UnderPrisonManager.IsInitInstance)
            {
               UnderPrisonManager.instance.friendGuardianInfo = null;
            }
        }
        else
        {
            // 이미 배치한 친구가 있었을때, 이미 배치한걸 선택해서 배치해제
            if (isBatchFriend && _isFriend)
            {
                foreach (Client.GuardianInfo itemGuardianInfo in selectMarkMap.Keys)
                {
                    if (itemGuardianInfo.itemUID == clickedGuardianInfo.itemUID)
                    {
                        RemoveSelectMark(clickedGuardianInfo, _isFriend);
                        if (currentHelperBox != null)
                        {
                            currentHelperBox.isSelectMark(false);
                            if(UnderPrisonManager.IsInitInstance)
                            {
                                UnderPrisonManager.instance.friendGuardianInfo = null;
                            }
                        }
                        return;
                    }
                }
                ShortTimeMessageGuardianOverLap.instance.Init
                    (GetLoc.Get("친구는_한명만_배치가능"), new Vector3(206f, -155f, 0f), 2f, 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
                return;
            }
            string curDeployableResult = IsDeployableGuardian(clickedGuardianInfo, clickedEid);
            if (string.IsNullOrEmpty(curDeployableResult))
            {
                // 남은 Deploayble을 체크하여 선착순으로 배치.
                int deploayableIndex = -1;
                if (preDeployedGuardianEids.Length > 0)
                {
                    for (int i = 0; i < preDeployedGuardianEids.Length; ++i)
                    {
                        if (preDeployedGuardianEids[i] == 0 || preDeployedGuardianEids[i] == -1)
                        {
                            preDeployedGuardianEids[i] = clickedGuardianInfo.itemUID;

                            deploayableIndex = i;
                            break;
                        }
                    }
                }
                if(deploayableIndex == -1)
                {
                    return;
                }

                if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 60910)
                {
                    TutorialProcess.instance.CompleteCondition = true;
                }

                if (!_isFriend)
                {
                    guardianBox[deploayableIndex] = ShowGuardianBox(clickedGuardianInfo.itemUID, guardianGroup[deploayableIndex], guardianBox[deploayableIndex]);
                    if(guardianBox[deploayableIndex] != null)
                    {
                        guardianBox[deploayableIndex].DownGuardianLevelCaterForHunterLevel(true);
                    }
                    UnderPrisonManager.instance.SetUnderPrisonGuardianData(deploayableIndex, clickedGuardianInfo.itemUID);

                    AddSelectMark(deploayableIndex, clickedGuardianInfo);
                }
                else
                {
                    UnderPrisonManager.instance.friendGuardianInfo = clickedGuardianInfo;
                    guardianBox[deploayableIndex] = ShowFriendGuardianBox(clickedGuardianInfo, guardianGroup[deploayableIndex], guardianBox[deploayableIndex]);
                    if (guardianBox[deploayableIndex] != null)
                    {
                        guardianBox[deploayableIndex].DownGuardianLevelCaterForHunterLevel(true);
                    }
                    AddFriendSelectMark(deploayableIndex, clickedGuardianInfo);
                    UnderPrisonManager.instance.SetUnderPrisonGuardianData(deploayableIndex, -1);
                    UnderPrisonManager.instance.friendAccountEID = clickedGuardianInfo.itemUID;
                    UnderPrisonManager.instance.guardianFriendMonsterID = -1;
                    isBatchFriend = true;
                    if (currentHelperBox != null)
                    {
                        currentHelperBox.isSelectMark(true);
                    }
                }
                ShowSelectEffect(guardianBox[deploayableIndex].transform);
            }
            else
            {
                clearShortTimeMessage = false;
                ShortTimeMessageGuardianOverLap.instance.Init
                    (GetLoc.Get(curDeployableResult), new Vector3(206f, -155f, 0f), 2f, 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
            }

        }
        if (clearShortTimeMessage)
        {
            ShortTimeMessageGuardianOverLap.instance.Close();
        }
    }

    private bool SendChangedInfo()
    {
        // 변경 점검.
        bool isChanged = false;

        ArenaGuardianDeckGroup deck = GHGlobal.ArenaGuardianDeckManager.deck;
        for (int i = 0; i < 5; ++i)
        {
            long beforeEid = deck.guardianEids[i];
            if (preDeployedGuardianEids[i] != beforeEid)
            {
                deck.guardianEids.Clear();
                deck.guardianEids.AddRange(preDeployedGuardianEids);

                isChanged = true;
                break;
            }
        }

        if (isChanged)
        {
            return false;
        }

        return false;
    }

    private Vector3 GetLocalPosition(int deployedCount)
    {
        int interval = 96;
        int count = 6;

        int column = deployedCount % count;
        int row = deployedCount / count;

        return new Vector3(interval * column, -interval * row, 0f);
    }
    
    IEnumerator RefreshDeployableGuardianBox()
    {
        int deployedCount = 0;
        Boxinterface.BoxBasicInfo boxInfo = new Boxinterface.BoxBasicInfo(0);
        boxInfo.IsScroll = true;
        boxInfo.cbOnClickFn = new Boxinterface.OnClickFn(OnClickDeployableBox);
        boxInfo.IsOnBecame = true;

        bool initGuardian = false;
        for (int i = 0; i < sortedGuardianList.Count; ++i)
        {
            Client.GuardianInfo item = sortedGuardianList[i];
            boxInfo.ItemEID = item.itemUID;

            GameObject go = GHGlobal.instance.CreateGuardianBoxGeneral(m_ItemMyGuardianListParent.transform, boxInfo);
            if (go == null)
            {
                continue;
            }
            go.transform.localPosition = GetLocalPosition(deployedCount);
            go.GetComponentInChildren<UIDragCamera>().draggableCamera = m_uiDraggableCamera;
            if (!deployableBoxes.ContainsKey(item))
            {
                deployableBoxes.Add(item, go);
            }
            else
            {
                deployableBoxes[item] = go;
            }
            FindAndSetUnderPrisonGuardianSaveDevice(item.itemUID);
            ++deployedCount;

            // 한번에 너무 많은 박싱UI를 렌더링할경우 프로그램이 멈춰버리는 문제가 발생 함
            // 72개 단위로 나눠서 생성하도록 변경
            if (deployedCount == DEPLOYED_ONE_GROUP)
            {
                initGuardian = true;
                InitGuardian();
            }

            if (deployedCount % DEPLOYED_ONE_GROUP == 0)
            {
                yield return null;
            }
        }

        RefreshBoxPosition();

        if(!initGuardian)
        {
            InitGuardian();
        }
    }
    #endregion

    #region SelectMark
    private void InitSelectMark()
    {
        selectMarkMap.Clear();
        for (int i = 0; i < MAXCOUNT; ++i)
        {
            if (selectMarks[i] == null)
            {
                selectMarks[i] = GetSelectMark(i);
            }
        }
    }

    private void AddSelectMark(int i, Client.GuardianInfo guardian)
    {
        if (guardian == null)
        {
            return;
        }

        if (selectMarks[i] == null)
        {
            selectMarks[i] = GetSelectMark(i);
        }
        selectMarks[i].enabled = true;
        selectMarks[i].transform.localPosition = selectMarkPos;

        selectMarks[i].transform.parent = deployableBoxes[guardian].transform;
        selectMarks[i].transform.localPosition = new Vector3(0, 0, -5);

        selectMarkMap[guardian] = selectMarks[i];
    }

    private void AddFriendSelectMark(int i, Client.GuardianInfo guardian)
    {
        if (guardian == null)
        {
            return;
        }
        selectMarks[i].enabled = false;
        selectMarkMap[guardian] = selectMarks[i];
    }

    private void RemoveSelectMark(Client.GuardianInfo clickedGuardianInfo, bool _isFriend)
    {
        long clickedEid = clickedGuardianInfo.itemUID;

        for (int i = 0; i < preDeployedGuardianEids.Length; ++i)
        {
            if (preDeployedGuardianEids[i] == clickedEid)
            {
                preDeployedGuardianEids[i] = 0;
                if (guardianBox[i] != null)
                {
                    guardianBox[i].ClearInfo();
                    UnderPrisonManager.instance.SetUnderPrisonGuardianData(i, 0);
                }
                break;
            }
        }

        Client.GuardianInfo key = null;
        if (!_isFriend)
        {
            key = GHGlobal.instance.guardianInfoMap.GetByUID(clickedGuardianInfo.itemUID);
        }
        else
        {
            if(UnderPrisonManager.instance.friendGuardianInfo != null)
            {
                key = UnderPrisonManager.instance.friendGuardianInfo;
            }
            isBatchFriend = false;
        }

        if (key != null)
        {
            if (selectMarkMap.ContainsKey(key))
            {
                RemoveSelectMarkSprite(selectMarkMap[key]);
                selectMarkMap.Remove(key);
            }
        }
    }

    private void RemoveSelectMarkSprite(UISprite uISprite)
    {
        if(uISprite != null)
        {
            uISprite.transform.parent = m_ItemMyGuardianListParent.transform;
            uISprite.enabled = false;
        }
    }

    private UISprite GetSelectMark(int selectMarkIndex)
    {
        string selectMarkName = "SelectMark" + selectMarkIndex;

        Transform getMarkTransform = m_ItemMyGuardianListParent.transform.Find(selectMarkName);
        if (getMarkTransform == null)
        {
            GameObject obj = TG.Instantiate(m_SelectBox, true);
            obj.name = selectMarkName;
            getMarkTransform = obj.transform;
            obj.layer = m_ItemMyGuardianListParent.gameObject.layer;
            obj.SetActive(true);
            Vector3 temp = obj.transform.localScale;
            obj.transform.parent = m_ItemMyGuardianListParent.transform;
            obj.transform.localScale = temp;
            obj.transform.localPosition = Vector3.zero;
        }

        return getMarkTransform.GetComponent<UISprite>();
    }
    #endregion

    private void RefreshBoxPosition()
    {
        m_TopListDot.transform.localPosition = Vector3.zero;
        int usedCount = 0;

        for (int i = 0; i < sortedGuardianList.Count; ++i)
        {
            Client.GuardianInfo item = sortedGuardianList[i];
            if (deployableBoxes.ContainsKey(item))
            {
                GameObject go = deployableBoxes[item].gameObject;
                if (!go.activeInHierarchy)
                {
                    continue;
                }

                go.transform.localPosition = GetLocalPosition(usedCount);
                usedCount++;
            }
        }
        m_BotListDot.transform.localPosition = GetLocalPosition(usedCount);
    }

    public void DestroyBox()
    {
        for (int i = 0; i < selectMarks.Length; ++i)
        {
            selectMarks[i] = null;
        }

        for (int i = 0; i < deployedGuardianBoxes.Length; ++i)
        {
            if (deployedGuardianBoxes != null && deployedGuardianBoxes[i] != null)
            {
                deployedGuardianBoxes[i].Clear();
            }
        }

        if (deployableBoxes != null)
        {
            foreach (KeyValuePair<Client.GuardianInfo, GameObject> iter in deployableBoxes)
            {
                if (iter.Value != null)
                {
                    Destroy(iter.Value.gameObject);
                }
            }

            deployableBoxes.Clear();
        }

        ClearGuardianBox();
    }

    private void MessageUnDeploy1()
    {
        if(guardianBox[0] != null)
        {
            MessageDeployedBox(guardianBox[0], UnderPrisonManager.instance.guardian01UID == -1);
        }
    }

    private void MessageUnDeploy2()
    {
        if (guardianBox[1] != null)
        {
            MessageDeployedBox(guardianBox[1], UnderPrisonManager.instance.guardian02UID == -1);
        }
    }

    private void MessageUnDeploy3()
    {
        if (guardianBox[2] != null)
        {
            MessageDeployedBox(guardianBox[2], UnderPrisonManager.instance.guardian03UID == -1);
        }
    }

    private GuardianBox_General ShowGuardianBox(long _guardianUID, Transform _group, GuardianBox_General _boxObject)
    {
        if (_guardianUID != 0)
        {
            Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(_guardianUID);
            if (guardianInfo == null)
            {
                return null;
            }

            Boxinterface.BoxBasicInfo boxInfo = new Boxinterface.BoxBasicInfo(0);
            boxInfo.ItemEID = guardianInfo.itemUID;
            boxInfo.cbOnClickFn = OnClickDeployableBox;

            if(_boxObject == null)
            {
                _boxObject = BoxFctoryManager.instance.CreateGuardianBox_General(boxInfo, _group);
            }
            else
            {
                BoxFctoryManager.instance.InitGuardianBox_General(boxInfo, _boxObject);
            }
        }
        else
        {
            _boxObject.GetComponent<BoxCollider>().enabled = false;
        }
        return _boxObject;
    }

    private GuardianBox_General ShowFriendGuardianBox(Client.GuardianInfo _guardianInfo, Transform _group, GuardianBox_General _boxObject)
    {
        if (_guardianInfo != null)
        {
            Client.GuardianInfo guardianInfo = _guardianInfo;
            Boxinterface.BoxBasicInfo boxInfo = new Boxinterface.BoxBasicInfo(0);
            boxInfo.ItemEID = guardianInfo.itemUID;
            boxInfo.cbOnClickFn = OnClickDeployableBox;

            if (_boxObject == null)
            {
                _boxObject = BoxFctoryManager.instance.CreateFriendGuardianBox_General(guardianInfo, boxInfo, _group);
            }
            else
            {
                BoxFctoryManager.instance.InitFriendGuardianBox_General(_guardianInfo, boxInfo, _boxObject);
            }
        }
        else
        {
            _boxObject.GetComponent<BoxCollider>().enabled = false;
        }
        return _boxObject;
    }

    private void ShowSelectEffect(Transform _parentTransform)
    {
        GameObject selectGo = (GameObject)BundleManager.InstantiateObject(selectEffectName);
        selectGo.layer = gameObject.layer;
        selectGo.transform.parent = _parentTransform;
        selectGo.transform.localPosition = new Vector3(0, 0, -5);
        NGUITools.SetLayer(selectGo, _parentTransform.gameObject.layer);
    }

    public void Backfn()
    {
        MenuBtnTopUI.instance.MessageHome();
    }

    private void CloseUI()
    {
        UnderPrisonManager.instance.SaveUnderPrisonGuardianData();

        ShortTimeMessageGuardianOverLap.instance.Close();

        DestroyBox();
        if (m_TopListDot != null)
        {
            Destroy(m_TopListDot);
        }
        if (m_BotListDot != null)
        {
            Destroy(m_BotListDot);
        }
        Destroy(m_ItemMyGuardianListParent.gameObject);
        Destroy(m_ItemFriendListParent.gameObject);
    }

    private void OnEnable()
    {
        if (!StagePropertie.instance.StageStart)
        {
            return;
        }
        GHGlobal.UIScaleTween(gameObject, null, Vector3.one);
        GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(gameObject.GetInstanceID())
        {
            tr = transform,
            closeFn = Backfn
        });
    }

    private void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    private string IsDeployableGuardianDeck()
    {
        string lockString = null;
        if (selectMarkMap.Count == 0)
        {
            lockString = "_가디언을배치해주세요";
        }

        return lockString;
    }
    #region 서버패킷처리

    public void MessageClose()
    {
        CloseUI();
        this.gameObject.SetActive(false);
    }
    #endregion

    #region 하단버튼이벤트
    private void MessageStart()
    {
        string errorString = IsDeployableGuardianDeck();
        if (string.IsNullOrEmpty(errorString) == false)
        {
            ShortTimeMessageGuardianOverLap.instance.Init
                (GetLoc.Get(errorString), new Vector3(206f, -155f, 0f), 2f, 80f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
            return;
        }
        

        if (nextEnableTime > Time.realtimeSinceStartup)
        {
            return;
        }

        if (GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance != null)
        {
            GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Close();
        }
        nextEnableTime = Time.realtimeSinceStartup + 1f;
        int staminaEnoughFlag = 1;
        if (GHGlobal.instance.CurrentCharacterStamina >= staminaEnoughFlag)
        {
            // 정상 OK
            CloseUI();
            StopAllCoroutines();
            UnderPrisonManager.instance.RequestUnderPrisonEnter();
        }
        else
        {
            // 스테미너 부족
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(ShortageStaminaCB, GetLoc.Get("안내"), GetLoc.Get("스테미너부족_구입질의"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        }
    }

    private void ShortageStaminaCB(ConfirmUI.QueryType quaryType)
    {
        if(quaryType == ConfirmUI.QueryType.Yes)
        {
            // 활동력 구입
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("활동력 구입 창으로 간다");
            }
            MessageClose();
            CashBuyWindow.Show(REWARD_TYPE.eREWARD_STAMINA, isEnoughGemCB);
        }
    }

    private void isEnoughGemCB()
    {
    }
    #endregion

    private void SetMode(TowerMonsterChangeMode _mode)
    {
        switch (_mode)
        {
            case TowerMonsterChangeMode.MyGuardian:
                m_ItemFriendListParent.gameObject.SetActive(false);
                m_ItemMyGuardianListParent.gameObject.SetActive(true);
                m_uiDraggableCamera.transform.localPosition = new Vector3(-287.143f, -38.6251f, 0);
                _myGuardianBtnIcon.spriteName = "BtnD_On";
                _friendGuardianBtnIcon.spriteName = "BtnD_Off";
                OnOffBtnAlign(true);
                break;
            case TowerMonsterChangeMode.FriendGuardian:
                StopCoroutine("RefreshDeployableGuardianBox");
                m_ItemFriendListParent.gameObject.SetActive(true);
                m_ItemMyGuardianListParent.gameObject.SetActive(false);
                m_uiDraggableCamera.transform.localPosition = new Vector3(-257.746f, -150.4671f, 0);
                _myGuardianBtnIcon.spriteName = "BtnD_Off";
                _friendGuardianBtnIcon.spriteName = "BtnD_On";
                OnOffBtnAlign(false);
                break;
        }
    }

    private void OnOffBtnAlign(bool _b)
    {
        if(_b)
        {
            m_AlignBg.color = UIColor.white;
            m_AlignIcon.color = UIColor.white;
            m_AlignText.color = UIColor.white;
        }
        else
        {
            m_AlignBg.color = UIColor.inactiveBtnText;
            m_AlignIcon.color = UIColor.inactiveBtnText;
            m_AlignText.color = UIColor.inactiveBtnText;
        }
        m_AlignCol.enabled = _b;
    }
    #region MenuEvents
    private void MessageShowMyGuardian()
    {
        SetMode(TowerMonsterChangeMode.MyGuardian);
    }

    private void MessageShowFriend()
    {
        SetMode(TowerMonsterChangeMode.FriendGuardian);
    }

    private void MessageShowSortingButton()
    {
        GuardianSortPopup.instance.Init(sortKeeper);
    }

    /// <summary>
    /// 영웅변경버튼 액션.
    /// </summary>
    private void MessageChangeHunter()
    {
        m_uiDraggableCamera.gameObject.SetActive(false);
        SelectHunter.instance.ShowUI(SelectHunter.UIType.SelectHunter, ChangeHunterCb);
    }

    public void ChangeHunterCb()
    {
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.TowerMonsterChange);
        SetClass(GHGlobal.SelectPlayerType);
        m_uiDraggableCamera.gameObject.SetActive(true);

    }
    #endregion

    private void CreateFriendList()
    {
        List<Client.FriendInfo> friends = new List<Client.FriendInfo>(GHGlobal.instance.friendInfos.Count);
        for (int i = 0; i < GHGlobal.instance.friendInfos.Count; ++i)
        {
            friends.Add(GHGlobal.instance.friendInfos[i]);
        }

        int viewCount = 0;
        int height = 100;
            
        foreach (Client.FriendInfo itemInfo in friends)
        {
            if(itemInfo.guardianID == 0)// 가디언이 없는 친구는 포함하지 않는다.
            {
                continue;
            }
            long useableEid;
            if (!SelectHelperWindow.UseableFriendHelper(itemInfo, out useableEid))
            {
                continue;
            }

            if(itemInfo.guardianID == 0)
            {
                continue;
            }

            GameObject getObj = TG.Instantiate(baseHelperBox, true);
            getObj.name = baseHelperBox.name + viewCount;
            getObj.transform.parent = m_ItemFriendListParent.transform;
            NGUITools.SetLayer(getObj, m_ItemFriendListParent.gameObject.layer);
            getObj.transform.localScale = Vector3.one;
            getObj.transform.localPosition = new Vector3(285f, getObj.transform.localPosition.y - height * viewCount, 0f);
            getObj.SetActive(true);
            HelperBox select = getObj.GetComponent<HelperBox>();
            select.Init(itemInfo, true);
            ++viewCount;
        }
    }

    private void CreateGuardianList()
    {
        sortedGuardianList.Clear();
        Dictionary<long, Client.GuardianInfo>.ValueCollection.Enumerator enumer = GHGlobal.instance.guardianInfoMap.GetEnumerator();
        while (enumer.MoveNext())
        {
            Client.GuardianInfo guardian = enumer.Current;

            bool visible = true;
            switch (guardian.monsterAttribute.MonsterKind)
            {
                case MonsterType.Evolution:// 진화형은 뺀다.
                case MonsterType.Enchant:// 인챈트 몬스터는 제외 한다.
                    visible = false;
                    break;
            }

            if (visible)
            {
                sortedGuardianList.Add(guardian);
            }
        }

        SortAndRearrange(sortKeeper);
    }

    private void SetClass(Server.ClassType _type)
    {
        switch (_type)
        {
            case Server.ClassType.PC_Warrior:
                m_hunterIcon.spriteName = "Icon_WarriorB";
                break;
            case Server.ClassType.PC_Archer:
                m_hunterIcon.spriteName = "Icon_ArcherB";
                break;
            case Server.ClassType.PC_Magician:
                m_hunterIcon.spriteName = "Icon_MagicianB";
                break;
            default:
                break;
        }
        m_hunterLevel.text = GetLoc.Get("Lv") + " " + GHGlobal.classAttributeMap[_type].Level;
        m_staminaIcon.spriteName = GHGlobal.instance.StaminaName();
    }

    private void MessageChangeScending()
    {
        SetScendingIcon(sortKeeper.ChangeOrder());
        SortAndRearrange(sortKeeper);
    }

    public void SetScendingIcon(GuardianSortPopup.ScendingType _type)
    {
        sortKeeper.Order = _type;
        MyGuardianList.SetScendingIcon(_type, btnIconUp, btnIconDown);
    }

	public void SetFilterType(MyGuardianList.SortType sortType, MyGuardianList.ElementFilterType _type, GuardianGrade _lastSelectGrade = GuardianGrade.All)
    {
        sortKeeper.LastElementFilter = _type;
        sortKeeper.LastSortType = sortType;
        sortKeeper.LastGradeFilter = _lastSelectGrade;

        // 필터 변경시에 오름차순으로
        SetScendingIcon(GuardianSortPopup.ScendingType.Ascending);
        SortAndRearrange(sortKeeper);
    }

    private void ItemSetActiveByFilter()
    {
        if(deployableBoxes != null)
        {
            foreach(KeyValuePair<Client.GuardianInfo, GameObject> item in deployableBoxes)
            {
                Attackable.MonsterElement _type = item.Key._guardianAttribute.AttributeType;
                item.Value.SetActive(MyGuardianList.IsVisibleElement(sortKeeper.LastElementFilter, _type) && MyGuardianList.IsVisibleGrade(sortKeeper.LastGradeFilter, item.Key._guardianAttribute.StarGrade));
            }
        }
    }
}
