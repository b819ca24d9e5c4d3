/*
 * Builds and runs the guild member class-change list. GuildChangeClass is a singleton panel that
 * sorts the shared GuildManager member list: the local user comes first, then higher class values,
 * then nickname. It then clones one GuildChangeClassItem row for each member who is not pending
 * approval, stacking the rows 93 units apart. Each row fills its labels from its member record and
 * shows either a change control or a read-only class label, depending on the viewer's rights.
 * Picking a class from a row's dropdown asks for confirmation and sends a change request. A
 * successful reply updates local state and rebuilds the panel through Init, and the rows handle
 * member removal and join refusals the same way.
 */
using System;
using System.Collections.Generic;
using static Server.MsgStruct;
using UnityEngine;

/// <summary>
/// Guild change class.
/// </summary>
public class GuildChangeClass : GHSingleton<GuildChangeClass , GuildChangeClassAttribute>
{
    /// <summary>
    /// Parent under MenuMainItemListUI that each cloned row is attached to. InitPrefab looks it up
    /// again on every call.
    /// </summary>
    private Transform _ItemListParent;
    /// <summary>
    /// Template row that CreateBox clones. Each clone is named after it plus its 1-based position.
    /// </summary>
    private GameObject _ItemBox;
    /// <summary>
    /// Anchor whose uiCamera is assigned in Init.
    /// </summary>
    private UIAnchor _ItemBoxUIAnchor;
    private UIDraggableCamera _uIDraggableCamera;
    /// <summary>
    /// Viewport that clips the scrolling list. Init gives it its corner markers and source camera.
    /// </summary>
    private UIViewport _uIViewport;
    
    /// <summary>
    /// Its localPosition is where the draggable camera returns after each rebuild, so every rebuilt
    /// list starts from the same scroll position.
    /// </summary>
    private Transform _CameraInitPosTr;
    
    /// <summary>
    /// Top-left and bottom-right markers that bound the visible list area. Both are read from
    /// MenuContentsUI.
    /// </summary>
    private Transform _TopLeft;
    private Transform _BottomRight;
    
    /// <summary>
    /// Every row created by CreateBox. It stays null until the first InitPrefab, and AllDestroyBox
    /// empties it.
    /// </summary>
    private BetterList<GameObject> _ItemBoxs;
    
    /// <summary>
    /// Guards only the creation of _ItemBoxs. The scene lookups in InitPrefab run on every call.
    /// </summary>
    private bool initPrefab = false;

	/// <summary>
	/// Disabling the panel by any route destroys its rows, so the next Init always rebuilds the
	/// list from scratch.
	/// </summary>
	public void OnDisable()
	{
        AllDestroyBox();
	}

    /// <summary>
    /// Resolves scene objects by fixed paths under two roots. If a path is renamed, the lookup
    /// returns null and the following .transform, .gameObject or GetComponent access throws.
    /// </summary>
    private void InitPrefab()
    {
        Transform tr = GameObject.Find("MenuMainItemListUI").transform;
        _ItemListParent = tr.FindChild("AnchorCenter/PanelIgnoreRaycast/GuildChangeClassItemList");
        _ItemBox = tr.FindChild("AnchorCenter/PanelIgnoreRaycast/GuildChangeClassItem").gameObject;
        
        _uIDraggableCamera = tr.Find("Camera2").GetComponent<UIDraggableCamera>();
        _ItemBoxUIAnchor = tr.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        _uIViewport = tr.Find("Camera2").GetComponent<UIViewport>();
        
      
        
        // The viewport corners and the camera start position come from a different root,
        // MenuContentsUI, than the list itself.
        Transform tr2 = GameObject.Find("MenuContentsUI").transform;
        _TopLeft = tr2.FindChild("Camera/GuildMemberBArea/TopLeft").transform;
        _BottomRight = tr2.FindChild("Camera/GuildMemberBArea/BottomRight").transform;
        _CameraInitPosTr = tr2.FindChild("Camera/GuildMemberBArea/CameraInitPos").transform;
        if (!initPrefab)
        {
            if (_ItemBoxs == null) _ItemBoxs = new BetterList<GameObject>();
            initPrefab = true;
        }
        
    }

    public void Init()
    {
        // Activates the panel before anything else. CloseUI is the counterpart that deactivates it
        // again.
        this.gameObject.SetActive(true);
        InitPrefab();
        
        // Clips the list camera to the rectangle between the two markers. The viewport and the
        // anchor are both given the Camera returned by TG.FindParent for this transform.
        _uIViewport.topLeft = _TopLeft;
        _uIViewport.bottomRight = _BottomRight;
        _uIViewport.sourceCamera = TG.FindParent("Camera",transform).GetComponent<Camera>();
        _ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        _uIDraggableCamera.Press(true);

        // Must run after InitPrefab, because RefreshMemberList uses _ItemBoxs, the template row
        // and the camera start position resolved there.
        RefreshMemberList();
    }

    /// <summary>
    /// Destroys the old rows, sorts GuildManager.instance.MyGuildMember in place, and creates a row
    /// for each member not pending approval. Because the sort is in place, every other reader of
    /// that list also sees the new order.
    /// </summary>
    void RefreshMemberList()
    {
        AllDestroyBox();

        // 리스틑를 순서대로 재배치 
        GuildManager.instance.MyGuildMember.Sort(
            delegate(GUILD_MEMBER_INFO x1, GUILD_MEMBER_INFO x2)
            {
                // Neither entry is the local user, so the higher nGuildMemberClass comes first
                // because the comparison is negated. For example, classes 3 and 1 give
                // 3.CompareTo(1) = 1, times -1 = -1, so 3 sorts first. Equal classes fall back to
                // nickname order.
                if (x1.eidUser != GHGlobal.instance.userInfo.userUID && x2.eidUser != GHGlobal.instance.userInfo.userUID)
                {
                    if (x1.nGuildMemberClass != x2.nGuildMemberClass)
                        return (x1.nGuildMemberClass.CompareTo(x2.nGuildMemberClass) * -1);

                    // x1,x2 모두 본인이 아닌 경우 닉네임 순서로 재정렬
                    return x1.strNickname.CompareTo(x2.strNickname);
                }
                else if (x1.eidUser == x2.eidUser)
                {
                    // x1,x2 모두 본인인 경우. 이렇게 되면 로직상 문제가 발생함
                    return x1.strNickname.CompareTo(x2.strNickname);
                }
                else
                {
                    // Exactly one entry is the local user here, and that entry sorts first. If x1
                    // is another member and x2 is the local user, the result is 1, which places x2
                    // before x1.
                    if (x1.eidUser != GHGlobal.instance.userInfo.userUID)
                        return 1;
                    return -1;
                }
            }
        );
        
        // 1-based position among the rows actually created. Pending members are skipped without
        // using a number, so row positions stay contiguous.
        int boxCount = 0;
        // Counts every entry in MyGuildMember, including pending ones. With 5 or more entries,
        // each row gets dragging enabled.
        bool isDraggable = GuildManager.instance.MyGuildMember.Count > 4 ? true : false;
        foreach (GUILD_MEMBER_INFO item in GuildManager.instance.MyGuildMember)
        {
            if (item.nGuildMemberClass == (int)GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_APPLY_PENDING)
                continue;
            boxCount++;
            CreateBox(boxCount, isDraggable, item);
        }
        
        // Returns the list camera to its start position after the rebuild. A scale of (0, 1) on
        // the draggable camera limits dragging to the vertical axis.
        _uIDraggableCamera.transform.localPosition = _CameraInitPosTr.localPosition;
        _uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);

    }

    /// <summary>
    /// Clones the template under _ItemListParent at y = -93 × (boxCount − 1): row 1 sits at 0 and
    /// row 3 at -186. It hands the clone its member and tracks it in _ItemBoxs so AllDestroyBox can
    /// remove it later.
    /// </summary>
    void CreateBox(int boxCount, bool isDraggable, GUILD_MEMBER_INFO item)
    {
        GameObject box = (GameObject)TG.Instantiate(_ItemBox);
        box.name = _ItemBox.name + boxCount;
        box.transform.parent = _ItemListParent;
        box.transform.localPosition = new Vector3(0.0f, (93 * (boxCount - 1)) * -1, 0.0f);
        // Scale is reset after reparenting because assigning transform.parent keeps the clone's
        // world scale.
        box.transform.localScale = Vector3.one;
        box.SetActive(true);

        GuildChangeClassItem guildChangeClassItem = box.GetComponent<GuildChangeClassItem>();
        guildChangeClassItem.Init(item, isDraggable);
        _ItemBoxs.Add(box);
    }

    /// <summary>
    /// Does nothing before the first Init, while _ItemBoxs is still null. Otherwise it destroys
    /// every tracked row and empties the list with Release, so the next build starts at zero.
    /// </summary>
    public override void AllDestroyBox()
    {
        if (_ItemBoxs != null)
        {
            foreach (GameObject box in _ItemBoxs)
            {
                GameObject.Destroy(box);
            }

            _ItemBoxs.Release();
        }
    }

    /// <summary>
    /// Destroys the rows explicitly and then deactivates the panel. Deactivation triggers
    /// OnDisable, which calls AllDestroyBox a second time.
    /// </summary>
    public void CloseUI()
    {
        AllDestroyBox();
        this.gameObject.SetActive(false);
    }
}
/// <summary>
/// One member row. It binds a GUILD_MEMBER_INFO to its labels, icon and class controls, and owns
/// the class-change dropdown for that member. All rows share the static activeDropDownItem, so only
/// one dropdown is open at a time.
/// </summary>
public class GuildChangeClassItem : MonoBehaviour
{
    /// <summary>
    /// The drag component on this row. Init enables it only when the list is draggable.
    /// </summary>
    private UIDragCamera _uIDraggableCamera;
    private TextMesh _PlayerName;
    private TextMesh _LastestPlayTime;

    private UITexture _GuarduanIconM;
    private GameObject _StarGradeGroup;
    private UISprite _FaceRect;
    private UISprite _LevelBg;
    private UILabel _GuardianLevel;
    private UILabel _GuardianSkillLevel;
    private TextMesh _TextStatus;

    private GameObject _ClassChange;
    private GameObject _ClassChangeDropdownList;
    private GameObject _ClassChangeNormal;
    private TextMesh _MemberChangeClass;
    private GameObject _ShowClass;
    private TextMesh _MemberClass;

    private TextMesh _TextLastLogin;

    /// <summary>
    /// Member shown by this row. OnResultGulidClassChange writes the new class into it after a
    /// successful change.
    /// </summary>
    private GUILD_MEMBER_INFO _MemberInfo;

    /// <summary>
    /// Guards SettingPrefabs so the child lookups run only once per row.
    /// </summary>
    private bool initPrefab = false;

    /// <summary>
    /// Resolves child components once, on the row's first Init. The child paths must match the row
    /// prefab's hierarchy, or the lookup fails.
    /// </summary>
    private void SettingPrefabs()
    {

        if (!initPrefab)
        {
            _uIDraggableCamera = this.gameObject.GetComponent<UIDragCamera>();
            _PlayerName = transform.FindChild("PlayerName").GetComponent<TextMesh>();
            _LastestPlayTime = transform.FindChild("LastestPlayTime").GetComponent<TextMesh>();
            _TextLastLogin = transform.FindChild("_TextLastLogin").GetComponent<TextMesh>();

            GameObject go_guardianIconM = transform.FindChild("GuardianIconM").gameObject;
            // Adds a new UITexture to the icon object, disabled. RefreshUI later starts the bundle
            // load that fills it.
            _GuarduanIconM = go_guardianIconM.AddComponent<UITexture>();
            _GuarduanIconM.enabled = false;

            _StarGradeGroup = transform.FindChild("StarGradeGroup").gameObject;
            _FaceRect = transform.FindChild("faceRect").GetComponent<UISprite>();
            _LevelBg = transform.FindChild("LevelBg").GetComponent<UISprite>();
            _GuardianLevel = transform.FindChild("GuardianLevel").GetComponent<UILabel>();
            _GuardianSkillLevel = transform.FindChild("GuardianSkillLevel").GetComponent<UILabel>();
            _MemberClass = transform.FindChild("ShowClass/MemberClass").GetComponent<TextMesh>();
            _MemberChangeClass = transform.FindChild("ClassChange/Normal/MemberChangeClass").GetComponent<TextMesh>();
            _ClassChange = transform.FindChild("ClassChange").gameObject;
            _ClassChangeNormal = _ClassChange.transform.FindChild("Normal").gameObject;
            _ClassChangeDropdownList = _ClassChange.transform.FindChild("DropdownList").gameObject;
            _ShowClass = transform.FindChild("ShowClass").gameObject;
            _TextStatus = transform.FindChild("_TextStatus").GetComponent<TextMesh>();

            initPrefab = true;
        }
    }
    /// <summary>
    /// Classes in the open dropdown, in display order. Index 0 is always the member's current
    /// class, and an entry named itemN maps to dropDownItems[N-1].
    /// </summary>
    private List<GUILD_MEMBER_CLASS> dropDownItems = new List<GUILD_MEMBER_CLASS>();
    /// <summary>
    /// Clones made for the extra dropdown entries and their shades. Closing the dropdown destroys
    /// them.
    /// </summary>
    private List<GameObject> tempItems = new List<GameObject>();


    /// <summary>
    /// CreateBox calls this once per row. isDraggable switches both the drag component and the
    /// row's collider.
    /// </summary>
    public void Init(GUILD_MEMBER_INFO item, bool isDraggable = true)
    {

        SettingPrefabs();

        _MemberInfo = item;
        _uIDraggableCamera.enabled = isDraggable;
        GetComponent<Collider>().enabled = isDraggable;

        RefreshUI();

    }


    /// <summary>
    /// Fills every label from _MemberInfo and chooses which class control is visible. Apply-pending
    /// rows hide both controls. When a class operator views another member, a guild master gets the
    /// change control and anyone else gets the read-only label. The own row and non-operators
    /// always get the read-only label.
    /// </summary>
    void RefreshUI()
    {
        // Here the local user's row is matched by nickname rather than by eidUser, and its name is
        // tinted #fff000.
        if (GHGlobal.instance.userInfo.nickName == _MemberInfo.strNickname)
        {
           _PlayerName.text = string.Format("<color=#fff000>{0}</color>", _MemberInfo.strNickname);
        }
        else
            _PlayerName.text = _MemberInfo.strNickname;
        // Shows year, month and day joined by hyphens with no zero padding. For example, wMonth 3
        // and wDay 7 end the text with "-3-7".
        _LastestPlayTime.text = string.Format("{0}-{1}-{2}", _MemberInfo.timeRecentLoginDateTime.wYear, _MemberInfo.timeRecentLoginDateTime.wMonth, _MemberInfo.timeRecentLoginDateTime.wDay);

        GlobalData.MonsterAttribute guardianMonsterAttr = GlobalData.GetMonsterAttributeByGuardianID(_MemberInfo.nGuardianID);
        GlobalData.GuardianAttribute guardianAttr = GlobalData.GetGuardianAttributeByGuardianID(_MemberInfo.nGuardianID);
        GHGlobal.instance.SetGuardianBoxEtcInfo(_FaceRect, guardianAttr, _StarGradeGroup, _MemberInfo.nGuardianAwakeLev, 0.0f);
        GHGlobal.ChangeLevelBgColor(ref guardianAttr, ref _LevelBg);

        _GuardianLevel.text = string.Format("Lv " + _MemberInfo.nGuardianLev);
        // Skill level 1 shows nothing. Higher levels show the amount above 1, so nGuardianSkillLev
        // 4 shows "+3".
        if (_MemberInfo.nGuardianSkillLev > 1)
            _GuardianSkillLevel.text = string.Format("+{0}", (_MemberInfo.nGuardianSkillLev -1));
        else
            _GuardianSkillLevel.text = string.Empty;

        _TextStatus.text = string.Format(GetLoc.Get("_Contribution_N"), _MemberInfo.nPoint);
        // Chooses one of two localized captions, depending on whether the member is still pending
        // approval.
        _TextLastLogin.text = (GUILD_MEMBER_CLASS)(_MemberInfo.nGuildMemberClass) != GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_APPLY_PENDING ? GetLoc.Get("최종접속일") : GetLoc.Get("가입신청일");

        if (GuildManager.instance.isClassOperator())
        {
            if (((GUILD_MEMBER_CLASS)_MemberInfo.nGuildMemberClass == GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_APPLY_PENDING))
            {
                _ClassChange.SetActive(false);
                _ShowClass.SetActive(false);
            }
            else if(_MemberInfo.eidUser != GHGlobal.instance.userInfo.userUID) 
            {
                // Collapses this row's dropdown, destroying its temporary clones, before the class
                // controls are shown again.
                ShowClassChangeDropdownList(false);

                if (GuildManager.instance.isGuildMaster())
                {
                    _ClassChange.SetActive(true);
                    _ShowClass.SetActive(false);
                }
                else
                {
                    ShowStatusOnly((GUILD_MEMBER_CLASS)_MemberInfo.nGuildMemberClass);
                }
                // The collapsed change control shows the localized enum name of the current class.
                _MemberChangeClass.text = GetLoc.Get(((GUILD_MEMBER_CLASS)_MemberInfo.nGuildMemberClass).ToString());

            }
            else
            {
                ShowStatusOnly((GUILD_MEMBER_CLASS)_MemberInfo.nGuildMemberClass);
            }
        }
        else
        {
            ShowStatusOnly((GUILD_MEMBER_CLASS)_MemberInfo.nGuildMemberClass);
        }

        // The icon load runs as a coroutine on BundleManager.instance, not on this row. The icon
        // may therefore appear after the rest of the row is filled.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_GuarduanIconM, guardianMonsterAttr.IconIndex));
    }

    /// <summary>
    /// Read-only mode hides the change control and shows the localized class name instead.
    /// </summary>
    void ShowStatusOnly(GUILD_MEMBER_CLASS classType)
    {
        _ShowClass.SetActive(true);
        _ClassChange.SetActive(false);
        _MemberClass.text = GetLoc.Get(classType.ToString());
    }

    /// <summary>
    /// Opens this row's dropdown and builds its entries, with item1 always showing the current
    /// class. When the viewer is guild master, a normal member gets one extra entry (submaster) and
    /// a submaster gets two (master, then normal). Every other case leaves only item1.
    /// </summary>
    void MessageChangeMemberClass()
    {
        // Opening closes any other row's open dropdown first, through the static
        // activeDropDownItem.
        ShowClassChangeDropdownList(true);

        GUILD_MEMBER_CLASS currentClass = (GUILD_MEMBER_CLASS)(_MemberInfo.nGuildMemberClass);

        GameObject item1Prefabs = transform.FindChild("ClassChange/DropdownList/item1").gameObject;
        GameObject shadePrefabs = transform.FindChild("ClassChange/DropdownList/_item1BG").gameObject;

        TextMesh staticText = item1Prefabs.transform.Find("StaticText").GetComponent<TextMesh>();
        staticText.text = GetLoc.Get(currentClass.ToString());

        // 리스트 초기화
        dropDownItems.Clear();

        // The current class sits at index 0, so selecting item1 (target 1) means no change.
        dropDownItems.Add(currentClass);

        Vector3 item1Scale = item1Prefabs.transform.localScale;
        Vector3 shadeScale = shadePrefabs.transform.localScale;
        Vector3 shadePosition = shadePrefabs.transform.localPosition;
        Vector3 item1Position;

        switch (currentClass)
        {
            case GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_NORMAL:
                if (GuildManager.instance.UserGuildInfo.nClass == (int)GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_MASTER)
                {
                    dropDownItems.Add(GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_SUBMASTER);

                    // Extra entries are placed relative to item1. The first clone sits 60 units
                    // below item1, and its shade sits 64 units below the shade template.
                    item1Position = item1Prefabs.transform.localPosition;
                    item1Position.y = item1Position.y - 60;
                    shadePosition.y = shadePosition.y - 64;

                    GameObject duplicatedItem = (GameObject)Instantiate(item1Prefabs);
                    tempItems.Add(duplicatedItem);
                    // The name ends with the new entry's 1-based index, for example item2.
                    // MessageSelectItem1 reads this back as the list index.
                    duplicatedItem.name = string.Format("item{0}", dropDownItems.Count);
                    duplicatedItem.transform.parent = item1Prefabs.transform.parent;
                    duplicatedItem.transform.localPosition = item1Position;
                    duplicatedItem.transform.localScale = item1Scale;
                    TextMesh staticText1 = duplicatedItem.transform.FindChild("StaticText").GetComponent<TextMesh>();
                    staticText1.text = GetLoc.Get(dropDownItems[dropDownItems.Count-1].ToString());


                    GameObject duplicatedShade = (GameObject)Instantiate(shadePrefabs);
                    tempItems.Add(duplicatedShade);

                    duplicatedShade.transform.parent = shadePrefabs.transform.parent;
                    duplicatedShade.transform.localPosition = shadePosition;
                    duplicatedShade.transform.localScale = shadeScale;

                }
                break;

            case GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_SUBMASTER:
                if (GuildManager.instance.UserGuildInfo.nClass == (int)GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_MASTER)
                {
                    dropDownItems.Add(GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_MASTER);

                    item1Position = item1Prefabs.transform.localPosition;
                    item1Position.y = item1Position.y - 60;
                    shadePosition.y = shadePosition.y - 64;

                    GameObject duplicatedItem = (GameObject)Instantiate(item1Prefabs);
                    tempItems.Add(duplicatedItem);
                    duplicatedItem.name = string.Format("item{0}", dropDownItems.Count);
                    duplicatedItem.transform.parent = item1Prefabs.transform.parent;
                    duplicatedItem.transform.localPosition = item1Position;
                    duplicatedItem.transform.localScale = item1Scale;
                    TextMesh staticText1 = duplicatedItem.transform.FindChild("StaticText").GetComponent<TextMesh>();
                    staticText1.text = GetLoc.Get(dropDownItems[dropDownItems.Count-1].ToString());

                    GameObject duplicatedShade = (GameObject)Instantiate(shadePrefabs);
                    tempItems.Add(duplicatedShade);
                    duplicatedShade.transform.parent = shadePrefabs.transform.parent;
                    duplicatedShade.transform.localPosition = shadePosition;
                    duplicatedShade.transform.localScale = shadeScale;


                    // The offsets keep accumulating from the first extra entry. item3 therefore
                    // sits 120 units below item1, and its shade sits 128 units below the shade
                    // template.
                    dropDownItems.Add(GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_NORMAL);

                    item1Position.y = item1Position.y - 60;
                    shadePosition.y = shadePosition.y - 64;

                    // The position passed to Instantiate is replaced by the localPosition set
                    // after reparenting.
                    GameObject duplicatedItem2 = (GameObject)Instantiate(item1Prefabs, item1Position, Quaternion.identity);
                    tempItems.Add(duplicatedItem2);
                    duplicatedItem2.name = string.Format("item{0}", dropDownItems.Count);
                    duplicatedItem2.transform.parent = item1Prefabs.transform.parent;
                    duplicatedItem2.transform.localPosition = item1Position;
                    duplicatedItem2.transform.localScale = item1Scale;
                    TextMesh staticText2 = duplicatedItem2.transform.FindChild("StaticText").GetComponent<TextMesh>();
                    staticText2.text = GetLoc.Get(dropDownItems[dropDownItems.Count-1].ToString());
                    GameObject duplicatedShade2 = (GameObject)Instantiate(shadePrefabs);
                    tempItems.Add(duplicatedShade2);
                    duplicatedShade2.transform.parent = shadePrefabs.transform.parent;
                    duplicatedShade2.transform.localPosition = shadePosition;
                    duplicatedShade2.transform.localScale = shadeScale;

                }
                break;

        }

        staticText.text = GetLoc.Get(currentClass.ToString());

        Transform shade = transform.FindChild("ClassChange/DropdownList/_shade");
        Vector3 shadeBGScale = shade.localScale;
        // The backdrop height is 60 per entry plus 8. For example, 3 entries give a y scale of
        // 188.
        shadeBGScale.y = (60 * dropDownItems.Count) + 8;
        shade.localScale = shadeBGScale;

        Transform dropdownlist = transform.Find("ClassChange/DropdownList");
        Vector3 pos = Vector3.zero;
        pos.z = -30;
        // When this row's member is the last entry of a list with at least 3 members, a dropdown
        // with 2 or more entries moves up by 64 per extra entry. For example, 3 entries give y =
        // 128. In every other case it sits at y 0, and z is -30 either way.
        if (dropDownItems.Count >= 2 && GuildManager.instance.MyGuildMember.Count >= 3 && GuildManager.instance.MyGuildMember[GuildManager.instance.MyGuildMember.Count - 1] == _MemberInfo)
        {

            pos.y =  (dropDownItems.Count - 1) * 64;
            dropdownlist.localPosition = pos;
        }
        else
        {
           
            dropdownlist.localPosition = pos;
        }

    }
    
    /// <summary>
    /// Handles a click on a dropdown entry. The last character of the sender's name gives the
    /// 1-based entry index, so entry names must end in a single digit. Entry 1 is the current class
    /// and only redraws the row, which collapses the dropdown.
    /// </summary>
    void MessageSelectItem1(GameObject sender)
    {
        string itemNumber = sender.name.Substring(sender.name.Length - 1);
        int target = Int32.Parse(itemNumber);
        GUILD_MEMBER_CLASS clickedItem = dropDownItems[target-1];

        if (target == 1)
        {
            RefreshUI();
            return;
        }

        // A viewer whose own class is APPROVAL cannot change anyone to submaster or master. The
        // click is dropped, with only an optional debug log.
        if (GuildManager.instance.UserGuildInfo.nClass == (int)GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_APPROVAL)
        {
            if (clickedItem == GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_SUBMASTER || clickedItem == GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_MASTER)
            {
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("자신의 권한이 부길마라서, 부길마나 마스터로 권한 변경은 할 수 없음");
                return;
            }
        }


        // Nothing is sent until the user answers Yes. The prompt names the member and the target
        // class.
        ConfirmUI.ShowDefaultConfirm(delegate(ConfirmUI.QueryType queryType)
        {
            if (queryType == ConfirmUI.QueryType.Yes)
            {
                // 부길마를 선택했을 때는, 길마가 길드개편 견습을 하지 않았을 경우, 부길마 3명 초과시 부길마 추가 불가 처리.
                if (clickedItem == GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_SUBMASTER)
                {
                    // If there are exactly 3 submasters, choosing submaster shows the over-count
                    // error and rebuilds the panel through Init instead of sending the request.
                    int submasterCount = GHSingleton<GuildWindow, GuildWindowAttribute>.instance.GetSubMasterCount();
                    if (submasterCount == 3)
                    {
                        ConfirmUI.ShowOnlyConfirm(delegate(ConfirmUI.QueryType _queryType)
                        {
                            // 어쩔수 없다.. 따로 목록 불러오기 처리 createBoxByCondition 으로 처리하려 해도 안됨
                            // 목록도 불러와야하고, 버튼도 처리해야함
                            GHSingleton<GuildChangeClass, GuildChangeClassAttribute>.instance.Init();
                        }, ErrorDefinition.GetErrorTitle(ERROR_REASON.ERROR_REASON_GUILD_OVER_SUBMASTER_COUNT), ErrorDefinition.GetErrorReasonString(ERROR_REASON.ERROR_REASON_GUILD_OVER_SUBMASTER_COUNT), Modalable.ModalType.Modal, "", "");
                        return;
                    }
                }

                // The request is kept in sMsg so that OnResultGulidClassChange can read the member
                // and class it asked for. Each confirmed change overwrites it.
                sMsg = new Server.MsgStruct.SMESSAGE_REQUEST_GUILD_CLASS_CHANGE();
                sMsg.eidUserUID = _MemberInfo.eidUser;
                sMsg.nClass = (int)clickedItem;

                ServerMessage.instance.SendToServer(sMsg, Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_CLASS_CHANGE, OnResultGulidClassChange);
            }
        }
        , GetLoc.Get("_확인"), string.Format(GetLoc.Get("길드유저 권한 변경 메시지"), _MemberInfo.strNickname, GetLoc.Get(clickedItem.ToString())));
    }

    /// <summary>
    /// Last class-change request sent from this row. The result handler reads it.
    /// </summary>
    Server.MsgStruct.SMESSAGE_REQUEST_GUILD_CLASS_CHANGE sMsg;
    void OnResultGulidClassChange(byte[] rByte)
    {
        // An error result is shown and the local record keeps its class; on success it takes the
        // requested class.
        Server.MsgStruct.SMESSAGE_RESULT_GUILD_CLASS_CHANGE result = new Server.MsgStruct.SMESSAGE_RESULT_GUILD_CLASS_CHANGE(rByte);
        if (ErrorDefinition.ShowErrorConfirmMessage(result.nResult, null))
            return;
        _MemberInfo.nGuildMemberClass = sMsg.nClass;
        // The follow-up runs from the success dialog's callback. If the local user's own class
        // changed, UserGuildInfo and the guild info tab are updated. If mastership went to another
        // member, the local user's recorded class drops to normal. Otherwise only this panel is
        // rebuilt.
        ConfirmUI.ShowOnlyConfirm(delegate(ConfirmUI.QueryType queryType)
        {
            // 내가 길드원일 때는 길드 UI도 리프레쉬 하려면 여기에서.. (있어야 합니다.)
            if (sMsg.eidUserUID == GHGlobal.instance.userInfo.userUID)
            {
                GuildManager.instance.UserGuildInfo.nClass = sMsg.nClass;
                GHSingleton<GuildWindow, GuildWindowAttribute>.instance.MessageTabGuildInfo();
            }
            // 길마를 다른 유저에게 넘겼을 때는 길드 UI의 버튼도 일반길드원처럼 변경처리되도록 한다.
            else if (sMsg.nClass == (int)GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_MASTER)
            {
                GuildManager.instance.UserGuildInfo.nClass = (int)GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_NORMAL;
                GHSingleton<GuildWindow, GuildWindowAttribute>.instance.MessageTabGuildInfo();
            }
            // 내가 길드원이 아닐 땐, 길원원 정보를 UI에 다시 Refresh 하려면 여기에서.. (있어야 합니다.)
            else
            {
                GHSingleton<GuildChangeClass, GuildChangeClassAttribute>.instance.Init();
            }
        }
        , GetLoc.Get("_확인")
        , string.Format(GetLoc.Get("{0} 유저를 {1}으로 변경했습니다"), _MemberInfo.strNickname, GetLoc.Get(((GUILD_MEMBER_CLASS)sMsg.nClass).ToString()))
        );
    }

    /// <summary>
    /// Switches between the collapsed control and the dropdown. Opening closes any other open row
    /// and records this row as activeDropDownItem. Closing destroys each clone in tempItems,
    /// skipping those already destroyed, but leaves the list entries in place.
    /// </summary>
    void ShowClassChangeDropdownList(bool state)
    {
        _ClassChangeNormal.SetActive(!state);
        _ClassChangeDropdownList.SetActive(state);
        if (state)
        {
            if (activeDropDownItem != null && activeDropDownItem != this)
            {
                activeDropDownItem.ShowClassChangeDropdownList(false);
            }
            activeDropDownItem = this;
        }
        else
        {
            for (int i = 0; i < tempItems.Count; i++)
            {
                if (tempItems[i] != null)
                    Destroy (tempItems[i]);
            }
        }
    }

    /// <summary>
    /// Static, so its value lasts beyond this row. It is set to the member's nickname when a
    /// removal is confirmed.
    /// </summary>
    public static string unjoinUserNickname = string.Empty;

    /// <summary>
    /// Shared by all rows: the row whose dropdown was opened most recently. Closing a dropdown does
    /// not clear it.
    /// </summary>
    private static GuildChangeClassItem activeDropDownItem;
    
    /// <summary>
    /// Asks for confirmation to remove this member. It uses the row's displayed name text, which
    /// carries color markup on the local user's own row.
    /// </summary>
    void MessageDelete()
    {
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(WithdrawalCB, GetLoc.Get("길드원퇴출하기_타이틀"), string.Format(GetLoc.Get("길드원퇴출하기_내용"), _PlayerName.text));
    }

    /// <summary>
    /// On Yes, stores the nickname and sends the removal request. UnJoinRequestCB handles the
    /// reply.
    /// </summary>
    void WithdrawalCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        { 
            unjoinUserNickname = _MemberInfo.strNickname;
            print(string.Format("UnJoin : {0}",_MemberInfo.eidUser));
            ServerMessage.instance.UnJoinRequest(_MemberInfo.eidUser, UnJoinRequestCB);
        }
    }
    /// <summary>
    /// On Yes, sends a refuse-join request for this member, with the byte[] overload of
    /// RefuseJoinRequestCB as the reply handler. JoinRequestCB below sends the same request.
    /// </summary>
    void RefuseJoinRequestCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            ServerMessage.instance.RefuseJoinRequest(0, _MemberInfo.eidUser, Definition.Protocol.CGNETMESSAGE_RESULT_REFUSE_JOIN_GUILD, RefuseJoinRequestCB);
        }
    }
    void JoinRequestCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            ServerMessage.instance.RefuseJoinRequest(0, _MemberInfo.eidUser, Definition.Protocol.CGNETMESSAGE_RESULT_REFUSE_JOIN_GUILD, RefuseJoinRequestCB);
        }
    }
    
    /// <summary>
    /// On an error code, shows the error dialog and refreshes nothing. On success, rebuilds the
    /// panel and then shows the completion dialog.
    /// </summary>
    void RefuseJoinRequestCB(byte[] byteData)
    {
        Debug.Log("Refuse join guild complete!");    
        Server.MsgStruct.SMESSAGE_RESULT_REFUSE_JOIN_GUILD result = new Server.MsgStruct.SMESSAGE_RESULT_REFUSE_JOIN_GUILD(byteData);
        print(result.nResult);
        if (ErrorDefinition.ShowErrorConfirmMessage(result.nResult, null))
            return;

        GHSingleton<GuildChangeClass, GuildChangeClassAttribute>.instance.Init();

        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("길드참여요청거절완료_타이틀"), GetLoc.Get("길드참여요청거절완료_내용"));
    }

     

    /// <summary>
    /// On success, removes the member from the local list by eidUser, decrements the member count,
    /// and reinitializes GuildManagement and this panel. The nickname is read before these
    /// refreshes, which schedule this row for destruction.
    /// </summary>
    void UnJoinRequestCB(byte[] byteData)
    {
        Debug.Log("Unjoin guild complete!");
        Server.MsgStruct.SMESSAGE_RESULT_UNJOIN_GUILD result = new Server.MsgStruct.SMESSAGE_RESULT_UNJOIN_GUILD(byteData);
        print(result.nResult);
        if (ErrorDefinition.ShowErrorConfirmMessage(result.nResult, null))
            return;

        GuildManager.instance.MyGuildMember.Remove(GuildManager.instance.MyGuildMember.Find(x => x.eidUser == _MemberInfo.eidUser));
        string nickname = _MemberInfo.strNickname;
        GuildManager.instance.MyGuildInfo.nNowMemberCount--;
        GuildManagement.instance.Init();
        GHSingleton<GuildChangeClass, GuildChangeClassAttribute>.instance.Init();
        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_확인"), string.Format(GetLoc.Get("{0}유저를 퇴출시켰습니다"), nickname));
    }

    /// <summary>
    /// A click on the row itself closes whichever row's dropdown is open, including this row's own.
    /// </summary>
    void OnClick()
    {
        Debug.Log(TG.FnName());
        if (activeDropDownItem != null)
        {
            activeDropDownItem.ShowClassChangeDropdownList(false);
        }
    }
}
