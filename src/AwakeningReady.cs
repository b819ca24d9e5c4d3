/*
 * Runs a guardian awakening screen. Init records the guardian to awaken, finds its UI references
 * and resets state, then shows that guardian with its next awakening effect, works out the gold
 * cost and the set of deployed guardian UIDs, and builds an inventory grid of candidate materials.
 * Choosing a candidate calls SetMaterialGuardian, which turns away deployed guardians and base
 * guardians that cannot awaken, then enables the start button. MessageAwakeningStart sends the
 * base and material UIDs to the server, and a result of 1 leads to ResultAwakening, which updates
 * client data and opens the completion screen. The flags and UID set filled during Init gate the
 * later calls, so Init must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Server.MsgStruct;

/// <summary>
/// Reached through GHSingleton so other screens can call Init and SetMaterialGuardian on the single
/// instance.
/// </summary>
public class AwakeningReady : GHSingleton<AwakeningReady, AwakeningReadyAttribute>
{
    /// <summary>
    /// Set by Init; every later step reads its UID, guardian ID and levels.
    /// </summary>
    private Client.GuardianInfo nowAwakeningGuardianInfo;
    /// <summary>
    /// Stays null until SetMaterialGuardian accepts a guardian; MessageAwakeningStart does nothing
    /// while it is null.
    /// </summary>
    private Client.GuardianInfo nowMaterialGuardianInfo;
    private Transform m_GuardianAwakening;
    private Transform m_GuardianMaterial;
    private UITexture m_GuardianMaterialBlank;
    private UITexture m_NextAwakeningIcon;
    private UILabel m_NextAwakeningName;
    private UILabel m_NextAwakeningExplanation;
    private UILabel m_GoldValue;

    //인벤토리
    private Transform menuMainItemListUI2;
    private Transform menuContentsUI;
    private UIDraggableCamera uIDraggableCamera;
    private UIViewport uIViewport;
    private Transform topLeft;
    private Transform bottomRight;
    private Transform cameraInitPosTr;
    private UIAnchor m_ItemBoxUIAnchor;
    private GameObject uICamera2;
    private ScrollPosition scrollPosition;
    private UIScrollBar invenScrollBar;
    private Transform itemListParent;
    private GameObject m_ItemBox;
    private GameObject m_BlankBox;
    private GameObject m_LockBox;
    /// <summary>
    /// Holds every grid cell CreateGuardianBox instantiates (items, blanks and locks) so
    /// DestroyItemBox can remove them all before a rebuild or close.
    /// </summary>
    BetterList<GameObject> itemBoxs = new BetterList<GameObject>();
    /// <summary>
    /// Candidate materials: every owned guardian minus the one being awakened, those
    /// GetisAbleMaterial rejects and liked ones.
    /// </summary>
    List<Client.GuardianInfo> itemList = new List<Client.GuardianInfo>();
    /// <summary>
    /// Boxes under the base-guardian slot, kept apart from material boxes so the material can be
    /// replaced without touching the base box.
    /// </summary>
    List<GameObject> leftBoxList = new List<GameObject>();
    List<GameObject> leftMaterialBoxList = new List<GameObject>();
    /// <summary>
    /// Grid columns per row: cell i goes to column i % 4 and row i / 4.
    /// </summary>
    private readonly int m_LimitIndex = 4;
    /// <summary>
    /// Built by SetInfomation; IsUsedGuardian reads it, so material selection needs SetInfomation
    /// to have run.
    /// </summary>
    private HashSet<long> deployedUIDs;

    /// <summary>
    /// Set when the base guardian's awakeLev has reached its MaxAwakeCount; blocks material
    /// selection and skips the gold lookup.
    /// </summary>
    bool isMaxAwakeLevel = false;
    /// <summary>
    /// Cleared unless the base guardian is at level 60 with skill level 5.
    /// </summary>
    bool isAbleAwakeLevelAndEnchant = true;

    /// <summary>
    /// The awakening effect last shown, handed to the completion screen after a successful result.
    /// </summary>
    GlobalData.AwakeningValue awakeningSendValue;

    void OnEnable()
    {
        // Registers a closer keyed by this object's instance ID so the shared close stack calls
        // MessageClose; OnDisable removes it with the same ID.
        GHGlobal.UIScaleTween(gameObject);

        var newUiClose = new GHGlobal.UICloser(gameObject.GetInstanceID());
        newUiClose.closeFn = MessageClose;
        newUiClose.tr = transform;
        GHGlobal.PushUiCloserStack(newUiClose);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        // Also takes the second list camera out of PopupListCamera and hides it, which undoes what
        // ItemListRefresh turned on.
        PopupListCamera.instance.Remove(uICamera2.gameObject);
        uICamera2.SetActive(false);
    }

    public void CloseUI()
    {
       
        // Closes without reinitialising MyGuardianList; base-guardian boxes are left in place and
        // are cleared by the next Init.
        DestroyItemBox();
        DestroyleftMaterialBoxList();
        gameObject.SetActive(false);
    }

    void MessageClose()
    {
        DestroyItemBox();
        DestroyleftMaterialBoxList();
        gameObject.SetActive(false);
        // Unlike CloseUI, hands control back to MyGuardianList in Normal mode, passing the
        // awakened guardian's UID.
        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(nowAwakeningGuardianInfo.itemUID, MyGuardianList.ListType.Normal);
    }

    #region init

    void SettingPrefab()
    {
        // Every reference is found again on each Init by hierarchy path. GameObject.Find only
        // returns active objects, so MenuMainItemListUI2 and MenuContentsUI must be active when
        // Init runs.
        m_GuardianAwakening = transform.FindChild("State/Slot/GuardianAwakening");
        m_GuardianMaterial = transform.FindChild("State/Slot/GuardianMaterial");
        m_GuardianMaterialBlank = transform.FindChild("State/Slot/GuardianMaterialBlank").GetComponent<UITexture>();
        m_NextAwakeningIcon = transform.FindChild("State/Stat/NextAwakeningIcon").GetComponent<UITexture>();
        m_NextAwakeningName = transform.FindChild("State/Stat/NextAwakeningName").GetComponent<UILabel>();
        m_NextAwakeningExplanation = transform.FindChild("State/Stat/NextAwakeningExplanation").GetComponent<UILabel>();
        m_GoldValue = transform.FindChild("State/Gold/GoldValue").GetComponent<UILabel>();

        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        menuContentsUI = GameObject.Find("MenuContentsUI").transform;
        uIDraggableCamera = menuMainItemListUI2.FindChild("Camera").GetComponent<UIDraggableCamera>();
        uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
        topLeft = menuContentsUI.FindChild("Camera/AwakeningReadyArea/TopLeft").transform;
        bottomRight = menuContentsUI.FindChild("Camera/AwakeningReadyArea/BottomRight").transform;
        cameraInitPosTr = menuContentsUI.FindChild("Camera/AwakeningReadyArea/CameraInitPos").transform;
        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        uICamera2 = menuMainItemListUI2.FindChild("Camera2").gameObject;
        scrollPosition = transform.FindChild("ScrollBar").GetComponent<ScrollPosition>();
        invenScrollBar = transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();
        itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuardianListAwakening").transform;
        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuardianItem").gameObject;
        m_BlankBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/BlankItemBox").gameObject;
        m_LockBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LockItemBox").gameObject;
    
    }

    public void Init(Client.GuardianInfo _guardianInfo)
    {
        // Switches the guardian list to AwakeningReady mode only when that singleton already
        // exists.
        if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.IsInitInstance)
        {
            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.listType = MyGuardianList.ListType.AwakeningReady;
        }
        // References must exist before ClearInfo uses the labels and textures.
        // SetAwakeningMainGuardian must come before SetInfomation because it sets isMaxAwakeLevel,
        // which decides whether a gold cost is read.
        SettingPrefab();

        nowAwakeningGuardianInfo = _guardianInfo;
        ClearInfo();
        this.gameObject.SetActive(true);

        DestroyLeftItemBox();

        SetAwakeningMainGuardian();
        SetInfomation();
    }
    
    void ClearInfo()
    {
        // Resets both gates and the effect display, and greys out the start button until a
        // material is accepted.
        isAbleAwakeLevelAndEnchant = true;
        isMaxAwakeLevel = false;

        m_GuardianMaterialBlank.enabled = true;
        m_NextAwakeningName.text = string.Empty;
        m_NextAwakeningExplanation.text = string.Empty;
        m_NextAwakeningIcon.enabled = false;
        ChangeColorBtnAwakening(false);
    }

    void DestroyLeftItemBox()
    {
        //왼쪽 부분 
        if (leftBoxList != null)
        {
            foreach (GameObject box in leftBoxList)
            {
                Destroy(box);
            }
            leftBoxList.Clear();
        }
    }

    void DestroyleftMaterialBoxList()
    {
        if (leftMaterialBoxList != null)
        {
            foreach (GameObject box in leftMaterialBoxList)
            {
                Destroy(box);
            }
            leftMaterialBoxList.Clear();
        }
    }

    /// <summary>
    /// Creates a general guardian box under the given slot and files it in the base or material
    /// list according to isMaterial.
    /// </summary>
    void CreateLeftGuardianBox(Transform _parentTranform, long _uid, bool isMaterial = false)
    {
        GameObject gb = GHGlobal.instance.CreateGuardianBoxGeneral(_parentTranform
            , _uid
            , GuardianBox_General.BoxGroupType.eNoneGroup
            , false);


        if (isMaterial)
        {
            leftMaterialBoxList.Add(gb);
        }
        else
        {
            leftBoxList.Add(gb);
        }
    }

    void SetAwakeningMainGuardian()
    {
        CreateLeftGuardianBox(m_GuardianAwakening, nowAwakeningGuardianInfo.itemUID);
        GlobalData.AwakeningAttribute awakeningAttribute = GlobalData.instance.GetAwakeningAttribute(nowAwakeningGuardianInfo.guardianID);

        GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(nowAwakeningGuardianInfo.guardianID);

        // Checked before the attribute lookup returns early, so a maxed guardian is flagged even
        // when it has no awakening attribute.
        if (nowAwakeningGuardianInfo.awakeLev >= guardianAttribute.MaxAwakeCount)
        {
            isMaxAwakeLevel = true;
        }

        if (awakeningAttribute == null)
        {
            return;
        }

        GlobalData.AwakeningName awakeningName = GlobalData.AwakeningName.None;
        int index = 0;

        // Both level 60 and skill level 5 are needed. Because this comes after the early return, a
        // guardian with no awakening attribute keeps the flag true.
        if ( nowAwakeningGuardianInfo.lev  != 60 ||  nowAwakeningGuardianInfo.skillLev  != 5)
        {
            isAbleAwakeLevelAndEnchant = false;
        }
        // The current awakeLev picks the next stage: for example awakeLev 2 gives Awake3 and
        // Awake3Index. Any other value leaves awakeningName at None, so only the max message can
        // show.
        switch (nowAwakeningGuardianInfo.awakeLev)
        {
            case 0:
                awakeningName = awakeningAttribute.Awake1;
                index = awakeningAttribute.Awake1Index;
                break;
            case 1:
                awakeningName = awakeningAttribute.Awake2;
                index = awakeningAttribute.Awake2Index;
                break;
            case 2:
                awakeningName = awakeningAttribute.Awake3;
                index = awakeningAttribute.Awake3Index;
                break;
            case 3:
                awakeningName = awakeningAttribute.Awake4;
                index = awakeningAttribute.Awake4Index;
                break;
            case 4:
                // 최대 레벨
                break;
        }

        if (isMaxAwakeLevel)
        {
            ShowMaxAwakening();
        }

        if (awakeningName == GlobalData.AwakeningName.None)
        {
            return;
        }
        if (!GlobalData.instance.awakeningValueAttributeMap.ContainsKey(awakeningName))
        {
            return;
        }
        // index selects the entry inside the list stored for this awakening name.
        StartCoroutine( LoadAwakeningInfo( GlobalData.instance.awakeningValueAttributeMap[awakeningName][index] ,index));

    }

    void ShowMaxAwakening()
    {
        m_NextAwakeningName.text = GetLoc.Get("각성_최대레벨");
        m_NextAwakeningExplanation.text = GetLoc.Get("각성_최대레벨설명");
    }

    IEnumerator LoadAwakeningInfo( GlobalData.AwakeningValue _value , int _index)
    {
        // Stored before any waiting so the completion screen gets this value even while the icon
        // is still loading.
        awakeningSendValue = _value;

        string iconname = _value.AwakeIcon;
        m_NextAwakeningIcon.enabled =true;
        // Waits until the icon's bundle is ready, then runs the texture load on BundleManager's
        // own coroutine host instead of this object.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(iconname));
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_NextAwakeningIcon, iconname, StagePropertie.AlphaTest, false));
        float v1 = _value.Value1;
        float v2 = _value.Value2;
        float v3 = _value.Value3;
        // Percent values at or below 1 are treated as fractions: 0.15 shows as 15 and 20 stays 20.
        // An exact 1.0 becomes 100.
        if ( _value.ValueType == "%")
        {
            if (v1 <= 1.0f)
            {
                v1 *= 100;
            }
            if (v2 <= 1.0f)
            {
                v2 *= 100;
            }
            if (v3 <= 1.0f)
            {
                v3 *= 100;
            }
        }

        // The localized explanation is a format string that receives the three values as {0}, {1}
        // and {2}.
        m_NextAwakeningExplanation.text = string.Format(GetLoc.Get(_value.AwakeExplanation),
                                                    v1,
                                                    v2,
                                                    v3);
        m_NextAwakeningName.text = GetLoc.Get(_value.AwakeName);
    }

    public void SetMaterialGuardian(Client.GuardianInfo _meterialInfo)
    {
        // Checks run in order: deployed guardian, then maxed base guardian, then base guardian not
        // at required levels. Each failure shows a balloon with the same placement and parameters,
        // then stops without changing the current material.
        if (IsUsedGuardian(_meterialInfo.itemUID))
        {
            if (GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.IsInitInstance)
            {
                GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get("각성_사용중인가디언")
                    , new Vector3(187.0f, -197.0f, 0.0f)
                    , 2.0f
                    , 48.0f
                    , ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
            }

            return;
        }

        if (isMaxAwakeLevel)
        {
            if (GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.IsInitInstance)
            {
                GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get("각성_최대레벨설명")
                    , new Vector3(187.0f, -197.0f, 0.0f)
                    , 2.0f
                    , 48.0f
                    , ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
            }

            return;
        }

        if (!isAbleAwakeLevelAndEnchant)
        {
            if (GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.IsInitInstance)
            {
                GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init(GetLoc.Get("각성_레벨부족설명")
                    , new Vector3(187.0f, -197.0f, 0.0f)
                    , 2.0f
                    , 48.0f
                    , ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
            }

            return;
        }
        if (_meterialInfo == null)
        {
            return;

        }
        m_GuardianMaterialBlank.enabled = false;

        nowMaterialGuardianInfo = _meterialInfo;

        // Replaces any earlier material box, so only one material is shown and later sent.
        DestroyleftMaterialBoxList();
        CreateLeftGuardianBox(m_GuardianMaterial, nowMaterialGuardianInfo.itemUID, true);

        m_GuardianMaterial.gameObject.SetActive(true);
        // The start button is enabled only here, once a material is accepted.
        ChangeColorBtnAwakening(true);
    }

    void SetInfomation()
    {
        int needGold = 0;
        if (!isMaxAwakeLevel)
        {
            // The gold table is indexed by the current awakeLev, so awakeLev 1 reads the second
            // entry. The "n0" format adds group separators, for example 12000 becomes "12,000".
            needGold = int.Parse(CodeMGR.GetCode("AwakeValue", "AwakeNeedGold", true)[nowAwakeningGuardianInfo.awakeLev]);
        }
        m_GoldValue.text = string.Format("{0:n0}", needGold);

        // Rebuilt on every Init from the attack and sub-attack guardians, the crusader base
        // guardians, match guardians and raid deck guardians. Zero IDs are skipped for the match
        // and raid sources.
        deployedUIDs = new HashSet<long>();
        deployedUIDs.Add(GHGlobal.instance.userInfo.attackGuardianUID);
        deployedUIDs.Add(GHGlobal.instance.userInfo.subAttackGuardianUID);

        if (CrusaderModeManager.instance != null && CrusaderModeManager.instance._GuardianBaseInfos != null)
        {
            for (int i = 0; i < CrusaderModeManager.instance._GuardianBaseInfos.Count; i++)
            {
                deployedUIDs.Add(CrusaderModeManager.instance._GuardianBaseInfos[i].eid);
            }
        }

        foreach (int eid in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Keys)
        {
            if (eid != 0)
                deployedUIDs.Add(eid);
        }

        RaidGuardianInfo raidInfo = GHGlobal.RaidGuardian;
        foreach (RadeGuardianDeck guard in raidInfo.deck)
        {
            foreach (RadeGuardianInfo info in guard.guardians)
            {
                if (info.eid != 0)
                    deployedUIDs.Add(info.eid);
            }
        }

        // Copies every owned guardian first, then removes ineligible ones while walking the map,
        // so the list being edited is never the one being iterated.
        itemList.Clear();

        Dictionary<long, Client.GuardianInfo>.ValueCollection.Enumerator guardianEnumerator = GHGlobal.instance.guardianInfoMap.GetEnumerator();
        while (guardianEnumerator.MoveNext())
        {
            itemList.Add(guardianEnumerator.Current);
        }

        foreach (Client.GuardianInfo guardian in GHGlobal.instance.guardianInfoMap)
        {
            // 진행중인 가디언
            if (guardian.itemUID == nowAwakeningGuardianInfo.itemUID)
            {
                itemList.Remove(guardian);
            }
            else if (!GetisAbleMaterial(guardian.guardianID))
            {
                itemList.Remove(guardian);
            }
            else if (GHGlobal.instance.likeGuardianList.Contains(guardian.itemUID)) // 좋아하는 가디언.
            {                
                itemList.Remove(guardian);
            }
        }
        ItemListRefresh();
    }
    
    void ItemListRefresh()
    {
        // Points the viewport and anchor at the parent camera, then resets the draggable camera to
        // its start position.
        PopupListCamera.Show(true);
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // Disabled so an active spring does not move the camera away from the reset position.
        SpringPosition springPosition = uIDraggableCamera.transform.GetComponent<SpringPosition>();
        if (springPosition != null)
        {
            springPosition.enabled = false;
        }

        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;

        // With a capacity of 25 or less, dragging is turned off on both axes; above that, only
        // vertical dragging is allowed.
        if (GHGlobal.instance.userInfo.maxHaveGuardianCount <= 25)
        {
            uIDraggableCamera.scale = new Vector2(0, 0);
        }
        else
        {
            uIDraggableCamera.scale = new Vector2(0, 1);
        }

        invenScrollBar.gameObject.SetActive(true);

        uICamera2.SetActive(true);

        StartCoroutine(CreateGuardianBox());
    }

    /// <summary>
    /// Coroutine that rebuilds the material grid. Cells before itemList.Count get a guardian box,
    /// cells at or beyond maxHaveGuardianCount get a lock box, and the rest get a blank box.
    /// </summary>
    IEnumerator CreateGuardianBox()
    {
        DestroyItemBox();

        int lastIndex = 0;
        int lastLine = 0;

        int boxCount;

        // When items exceed capacity, the count rounds up past the item count to a multiple of 5.
        // For example 23 items with capacity 20 gives (4 + 1) * 5 = 25 cells, and exactly 25 items
        // gives 30.
        if (itemList.Count > GHGlobal.instance.userInfo.maxHaveGuardianCount)
        {
            boxCount = (itemList.Count / 5 + 1) * 5;
        }
        else
        {
            boxCount = GHGlobal.instance.userInfo.maxHaveGuardianCount;
        }

        bool isScroll = true;


        for (int i = 0; i < boxCount; i++)
        {
            // 5의 배수만큼 초기화.
            GameObject obj = null;
            GuardianBox guardianItemBox = null;
            if (i < itemList.Count)
            {
                obj = (GameObject)TG.Instantiate(m_ItemBox);
                guardianItemBox = obj.GetComponent<GuardianBox>();

                guardianItemBox.InitGuardianInfo(itemList[i], MyGuardianList.SortType.None, false);

                // Guardians marked as new get an "iconNew" child on the box's layer, waiting for
                // its bundle first.
                if (GHGlobal.instance.newItemAlarm.Contains(itemList[i].itemUID))
                {
                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));

                    GameObject newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");

                    newIcon.transform.parent = guardianItemBox.transform;
                    NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);

                    newIcon.layer = newIcon.transform.parent.gameObject.layer;
                    newIcon.transform.localPosition = new Vector3(15, 30, -45);

                    UISprite sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
                    sprite.depth = 19;
                    sprite.MakePixelPerfect();

                    guardianItemBox.newIcon = newIcon;
                }

                // Guardian boxes that fall beyond capacity have their GuardianBox component
                // explicitly enabled.
                if (i >= GHGlobal.instance.userInfo.maxHaveGuardianCount)
                {
                    guardianItemBox.enabled = true;
                }
            }
            else
            {
                if (i >= GHGlobal.instance.userInfo.maxHaveGuardianCount)
                {
                    obj = (GameObject)TG.Instantiate(m_LockBox);
                }
                else
                {
                    obj = (GameObject)TG.Instantiate(m_BlankBox);
                }
                // Yields a frame on every fourth empty cell so large grids are spread over several
                // frames.
                if (i % m_LimitIndex == 0)
                    yield return null;
            }

            //인벤토리 넣기
            itemBoxs.Add(obj);
            obj.SetActive(true);

            lastIndex = i % m_LimitIndex;
            lastLine = i / m_LimitIndex;

            obj.transform.parent = itemListParent;
            // Cell 6, for example, lands in column 2 and row 1, at (-90, -135).
            obj.transform.localPosition = new Vector3(100 * lastIndex - 290, -100 * lastLine - 35, 0);
            obj.transform.localScale = Vector3.one;

            if (i < itemList.Count)
            {
                if (guardianItemBox == null)
                    continue;
                // Deployed guardians stay in the grid but carry a mark, and SetMaterialGuardian
                // refuses them.
                if (this.IsUsedGuardian(itemList[i].itemUID))
                {
                    guardianItemBox.SetDeployedMark(true);
                }
            }
        }

        // Height is 100 per row index of the last cell and feeds the scrollbar size and scroll
        // limits.
        float itemListHeight = 100 * lastLine;
        scrollPosition.SetScrollbarSize(itemListHeight, invenScrollBar, topLeft, bottomRight, false);
        scrollPosition.InitHeight(itemListParent.position.y, itemListHeight, uIViewport);
        invenScrollBar.alpha = (isScroll) ? 1 : 0;
    }

    void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            foreach (GameObject box in itemBoxs)
            {
                Destroy(box);
            }
            itemBoxs.Clear();
        }
    }

    bool IsUsedGuardian(long guardianUID)
    {
        // Answers from the set built in SetInfomation.
        return deployedUIDs.Contains(guardianUID);
    }



    #endregion



    //위에가 init



    public bool GetisAbleMaterial(int _materialID)
    {
        // Returns true if the candidate has the same guardian ID as the base guardian. Otherwise
        // it returns true only if the candidate ID is in the super-material map and the base
        // guardian's ID is not in the not-able map. For example, a candidate in the super map is
        // rejected when the base is in the not-able map, unless both IDs match.
        bool returnValue = false;

        // 각성수치가 있는 경우
        if (GlobalData.instance.awakeningSuperMaterialAttributesMap.ContainsKey(_materialID))
        {
            returnValue = true;
        }

        // 수치가 나오지만 메인 불가.
        if (GlobalData.instance.awakeningNotAbleSuperMaterialAttributesMap.ContainsKey(nowAwakeningGuardianInfo.guardianID))
        {
            returnValue = false;
        }

        // 내 가디언 아이디랑 같을 경우
        bool isSamelID = false;
        if (_materialID == nowAwakeningGuardianInfo.guardianID)
        {
            isSamelID = true;
        }

        if (!isSamelID)
        {
            if (returnValue)
            {
                isSamelID = true;
            }
        }

       

        return isSamelID;
    }

    /// <summary>
    /// Start-button parts, found on first use by ChangeColorBtnAwakening and cached for later
    /// calls.
    /// </summary>
    private Collider btnAwakeningCol;
    private UISprite btnAwakeningBG;
    private TextMesh btnAwakeningText;

    void ChangeColorBtnAwakening(bool _isActive)
    {
        if (btnAwakeningCol == null)
        {
            btnAwakeningCol = transform.FindChild("BtnAwakeningStart").GetComponent<BoxCollider>();
        }
        if (btnAwakeningBG == null)
        {
            btnAwakeningBG = transform.FindChild("BtnAwakeningStart/Background").GetComponent<UISprite>();
        }

        if (btnAwakeningText == null)
        {
            btnAwakeningText = transform.FindChild("BtnAwakeningStart/StaticText").GetComponent<TextMesh>();
        }

        // Turning off the collider blocks clicks, and the grey tint shows the button is inactive.
        if (!_isActive)
        {
            btnAwakeningCol.enabled = false;
            btnAwakeningBG.color = UIColor.gray150;
            btnAwakeningText.color = UIColor.gray150;
        }
        else
        {
            btnAwakeningCol.enabled = true;
            btnAwakeningBG.color = UIColor.white;
            btnAwakeningText.color = UIColor.white;
        }
    }



    void MessageAwakeningStart()
    {
        // Does nothing until a material is chosen.
        if (nowMaterialGuardianInfo != null)
        {
            SMESSAGE_REQUEST_GUARDIAN_AWAKE msgData = new SMESSAGE_REQUEST_GUARDIAN_AWAKE();
            msgData.eidBaseGuardian = nowAwakeningGuardianInfo.itemUID;
            msgData.eidMaterialGuardian = nowMaterialGuardianInfo.itemUID;
            Debug.Log(string.Format("Awake! BaseEID {0}, MaterialEID {1} , idPacket {2}", msgData.eidBaseGuardian, msgData.eidMaterialGuardian, msgData.idPacket));
            ServerMessage.instance.SendToServer(msgData, Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_AWAKE,
            (byte[] rb) =>
            {
                Server.MsgStruct.SMESSAGE_RESULT_GUARDIAN_AWAKE _msg = new Server.MsgStruct.SMESSAGE_RESULT_GUARDIAN_AWAKE(rb);
                // Only nResult 1 changes anything; any other result leaves the screen and client
                // data as they were.
                if (_msg.nResult == 1)
                {
                    ResultAwakening(_msg);
                }
            },
            true, true);
        }
    }

    void ResultAwakening(Server.MsgStruct.SMESSAGE_RESULT_GUARDIAN_AWAKE _msg)
    {
        // The material's runes are removed from the rune map using its entry while it is still in
        // guardianInfoMap, ahead of RemoveGuardian.
        itemList.Remove(GHGlobal.instance.guardianInfoMap.GetByUID(nowMaterialGuardianInfo.itemUID));
       
        /////유저 정보 초기화
        //룬장착한 머테리얼 해제.
        Client.GuardianInfo materialGuardian = GHGlobal.instance.guardianInfoMap.GetByUID(nowMaterialGuardianInfo.itemUID);
        GHGlobal.inventoryRuneUIDMap.Remove(materialGuardian.runeEid1);
        GHGlobal.inventoryRuneUIDMap.Remove(materialGuardian.runeEid2);
        GHGlobal.inventoryRuneUIDMap.Remove(materialGuardian.runeEid3);
        GHGlobal.inventoryRuneUIDMap.Remove(materialGuardian.runeEid4);


        GHGlobal.instance.guardianInfoMap.RemoveGuardian(nowMaterialGuardianInfo.itemUID);
      
        //재화 감소
        int needGold = _msg.nSubGold;
        // Gold is reduced by the amount the server reports, not by the table value shown in
        // SetInfomation.
        GHGlobal.instance.UserGold -= needGold;

        // 진화된 가디언정보.
        Client.GuardianInfo nowAwakeningInfo = GHGlobal.instance.guardianInfoMap.GetByUID(nowAwakeningGuardianInfo.itemUID);
        // The stored entry for the base guardian takes the server's new awake level, level, skill
        // level and experience.
        nowAwakeningInfo.awakeLev = _msg.nAwakeLev;
        nowAwakeningInfo.lev = _msg.nLev;
        nowAwakeningInfo.skillLev = _msg.nSkillLev;
        nowAwakeningInfo.exp = _msg.nExp;

        // When the server flags a max-level reward, the base guardian's GuardianBaseID is added to
        // hadMaxLevMonsters.
        if (_msg.sIsMaxLevReward != 0)
        {
            Client.GuardianInfo maxGuardianInfo =  GHGlobal.instance.guardianInfoMap.GetByUID(_msg.eidBaseGuardian);
            if (maxGuardianInfo == null && GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("No Has Guardian ( {0} ) - 가지고있지않은 가디언.", _msg.eidBaseGuardian));
            }

            GlobalData.GuardianAttribute maxGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(maxGuardianInfo.guardianID);

            if (maxGuardianAttribute == null && GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("Empty BaseGuardian ID ( {0} ) - 존재하지않은 가디언.", maxGuardianInfo.guardianID));
            }

            GHGlobal.instance.userInfo.hadMaxLevMonsters.Add(maxGuardianAttribute.GuardianBaseID);
        }

        // The completion screen gets the updated guardian and the effect stored by
        // LoadAwakeningInfo, then this screen closes through CloseUI, which leaves MyGuardianList
        // as it is.
        GHSingleton<AwakeningComplete, AwakeningCompleteAttribute>.instance.Init(nowAwakeningInfo,awakeningSendValue);
        
        CloseUI();
    }

    void MessageHelpInfo()
    {
        // Closes this screen and the guardian menu, then switches the top menu to the awakening
        // help mode.
        DestroyItemBox();
        DestroyleftMaterialBoxList();
        gameObject.SetActive(false);
        MenuBtnUI.CloseButton(MenuMainCastle.UIType.GuardianMenu);
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.HelpInfoAwake);
    }
}
