/*
 * Builds and runs a scrollable grid of the player's guardians, used to pick an attacker, a
 * sub-attacker, a raid deck or defender member, a compose base or materials, or guardians to sell.
 * Init caches scene objects through InitPrefab, copies GHGlobal.instance.guardianInfoMap into
 * sortedGuardianList, picks a sort type and calls StartSort. StartSort reorders the list with one
 * of the nested comparers, saves the choice to PlayerPrefs and starts the RefreshUI coroutine.
 * RefreshUI destroys the old cells, collects the UIDs already in use for the current list type,
 * and lays out cells in rows of five through two CreateGuardianBox passes, then pads with blank or
 * locked cells. The static itemBoxs list holds every cell so DestroyItemBox can remove them, and
 * OnDisable resets the list type and preselection when the window closes.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Client;
using static Attackable;

#endregion

/// <summary>
/// Singleton window component; OnDestroy clears the shared instance only when m_instance refers to
/// this object, so a newer window is not unregistered by an older one being destroyed.
/// </summary>
public class MyGuardianListMenuAttackMonster : GHSingleton<MyGuardianListMenuAttackMonster, MyGuardianListMenuAttackMonsterAttribute>
{
    /// <summary>
    /// Looked up only when still null; after each layout RefreshUI passes it the list height, and
    /// List2_CameraMove asks it to update its position.
    /// </summary>
    private ScrollPosition scrollPosition;

    private MyGuardianInfoUI myGuardianInfoUI;
    /// <summary>
    /// A snapshot of GHGlobal.instance.guardianInfoMap taken in Init. StartSort reorders it in
    /// place and CreateGuardianBox walks it in that order, so sorting again without a new Init
    /// works on the same set of guardians.
    /// </summary>
    public List<GuardianInfo> sortedGuardianList = new List<GuardianInfo>();
    /// <summary>
    /// Container for the cell templates; Init activates it before any layout happens.
    /// </summary>
    private GameObject m_MyGuardianListMenuAttackMonsterItems;
    /// <summary>
    /// Templates cloned per cell: m_ItemBox for a guardian, m_BlankBox for an empty owned slot,
    /// m_LockBox for slots at or beyond maxHaveGuardianCount, and m_ExceptBox for the leading
    /// exclude cell. InitPrefab hides them only when an earlier call already cached them, because
    /// that check runs before the lookups.
    /// </summary>
    private GameObject m_ItemBox;
    private GameObject m_BlankBox;
    private GameObject m_LockBox;
    private GameObject m_ExtendBox;
    private GameObject m_ExceptBox; //제외박스
    private UIAnchor m_ItemBoxUIAnchor;
    private TextMesh textTitle;
    private GameObject itemListDot;
    /// <summary>
    /// Parent of every cell; all cell positions are local to this transform.
    /// </summary>
    private Transform itemListParent;
    private UIViewport uIViewport;
    /// <summary>
    /// topLeft and bottomRight bound the visible list area; they feed the viewport and the scroll
    /// bar size.
    /// </summary>
    private Transform topLeft;
    private Transform bottomRight;
    /// <summary>
    /// RefreshUI moves the drag camera back to this transform's local position before each layout,
    /// so a re-sort starts scrolled to the top.
    /// </summary>
    private Transform cameraInitPosTr;
    private TextMesh alignText;
    private UIDraggableCamera uIDraggableCamera;
    private UIDragCamera uIDragCamera;
    private UIScrollBar gInvenScrollBar;
    public UILabel guideText;

    /// <summary>
    /// GuardianBox components of the guardian cells in display order, cleared at each RefreshUI.
    /// Index 0 is clicked automatically when nothing is preselected, and LimitGemCheck walks the
    /// whole list to enable or disable cells.
    /// </summary>
    public BetterList<GuardianBox> guardianChangeBoxs = new BetterList<GuardianBox>();

    private Camera listCamera;
    private GameObject btnChange;
    private TextMesh btnChangeText;

    /// <summary>
    /// Set to true at the start of every RefreshUI.
    /// </summary>
    public bool isFirstClick = false; // 길드 튜토리얼 연출때문에 임시로 

    public GuardianBox TutorialMaterialGuardian_Box;

    /// <summary>
    /// Set in Init only for SelectComposeBase and SelectComposeMaterial; LimitGemCheck looks up the
    /// base guardian by this UID to price the upgrade.
    /// </summary>
    public long originalComposeBaseUID;

    /// <summary>
    /// Set by Init and never cleared, so OnDisable reloads the castle's deployed guardians only
    /// once Init has run at least once.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// Starts as the zero vector; each List2_CameraMove lowers y by 88 before moving the list
    /// camera there, so repeated calls keep stepping further down.
    /// </summary>
    private Vector3 List2Camerapos = new Vector3();

    /// <summary>
    /// Guardian to preselect. Cells with this UID get an OnClick and, in compose modes, the base
    /// mark; OnDisable resets it to 0, which makes the next RefreshUI click the first cell instead.
    /// </summary>
    public long initGuardianUID;
    /// <summary>
    /// Window mode kept between sorts so StartSort(sortType) can rebuild with the same rules;
    /// OnDisable resets it to None.
    /// </summary>
    public MyGuardianList.ListType listType;
    /// <summary>
    /// Rebuilt as a new set on every RefreshUI; IsUsedGuardian answers from the set of the last
    /// layout.
    /// </summary>
    private HashSet<long> deployedUIDs;
    /// <summary>
    /// Checked at the end of RefreshUI, where a true value starts List2_CameraMove; it is set back
    /// to false right after.
    /// </summary>
    private bool EndExtend = false;
    /// <summary>
    /// Columns per row. Cell index i goes to column i % 5 and row i / 5; index 7 gives column 2,
    /// row 1, so local position (2*95+43, -94*1-45) = (233, -139).
    /// </summary>
    private readonly int limitIndex = 5;
    /// <summary>
    /// Total number of cells including padding; CreateGuardianBox computes it and RefreshUI's
    /// padding loop fills up to it.
    /// </summary>
    private int boxCount = 0;


    /// <summary>
    /// Reset to 0 at the start of each RefreshUI and overwritten at the end of each
    /// CreateGuardianBox call.
    /// </summary>
    private int hideBoxCount = 0;

    /// <summary>
    /// Static, so it is shared by every instance: InitPrefab creates it when null, DestroyItemBox
    /// destroys and empties its contents, and OnDestroy drops it so the next InitPrefab allocates a
    /// fresh one.
    /// </summary>
    public static BetterList<GameObject> itemBoxs = null;

    /// <summary>
    /// Static, so the last sort choice carries across openings; Init overwrites it from PlayerPrefs
    /// or with Grade during the tutorial.
    /// </summary>
    private static MyGuardianList.SortType currentSortTypeWhereMenuAttackMonster = MyGuardianList.SortType.Level; // 가디언 인벤에서 사용하는 soty type

    /// <summary>
    /// While false, closing a ComposeInit window with the guardian menu open turns that menu button
    /// off; OnDisable sets it back to false.
    /// </summary>
    private bool isComposeExecute = false;

    private GHGlobal gHGlobal;

    /// <summary>
    /// Cleared on every Init.
    /// </summary>
    public List<long> deleteGuardianUIDs = new List<long>();


    #region just for support

    public enum GuardianShopListType
    {
        All = 0,		// 전체 가디언 리스트
        Boss = 1,	// 보스 가디언 리스트
        Normal = 2	// 일반 가디언 리스트
    }

    /// <summary>
    /// Ranks by the StarGrade stored in guardianCollectRateAttributeMap for each guardianID,
    /// highest first; equal grades return 0 with no second key.
    /// </summary>
    public class Population_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            int param1CollectRate = GlobalData.instance.guardianCollectRateAttributeMap[param1.guardianID].StarGrade;
            int param2CollectRate = GlobalData.instance.guardianCollectRateAttributeMap[param2.guardianID].StarGrade;

            if (param1CollectRate == param2CollectRate)
            {
                return 0;
            }
            else if (param1CollectRate > param2CollectRate)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Ranks by the value MonsterFSM.SetAttackDamege computes from each guardian's monsterAttribute
    /// and the level row for its lev, highest first.
    /// </summary>
    public class Defence_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            // The level row is keyed by lev cast to int, so both guardians' levels must have
            // entries in guardianLevelAttributesMap.
            var param1GuardianBaseData = GlobalData.instance.guardianLevelAttributesMap[(int)param1.lev];
            var param2GuardianBaseData = GlobalData.instance.guardianLevelAttributesMap[(int)param2.lev];

            float param1defence = MonsterFSM.SetAttackDamege(param1.monsterAttribute, param1GuardianBaseData);
            float param2defence = MonsterFSM.SetAttackDamege(param2.monsterAttribute, param2GuardianBaseData);

            if (param1defence == param2defence)
            {
                return 0;
            }
            else if (param1defence > param2defence)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Used for SortType.Attack: ranks by MonsterFSM.SetAttackDamege from monsterAttribute and the
    /// level row, largest first, so List.Sort yields descending attack.
    /// </summary>
    public class Attack_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            var param1GuardianBaseData = GlobalData.instance.guardianLevelAttributesMap[(int)param1.lev];
            var param2GuardianBaseData = GlobalData.instance.guardianLevelAttributesMap[(int)param2.lev];

            float param1Attack = MonsterFSM.SetAttackDamege(param1.monsterAttribute, param1GuardianBaseData);
            float param2Attack = MonsterFSM.SetAttackDamege(param2.monsterAttribute, param2GuardianBaseData);

            if (param1Attack == param2Attack)
            {
                return 0;
            }
            else if (param1Attack > param2Attack)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Used for SortType.Level: higher level first, with skillLev as the tie-breaker (also higher
    /// first). Enchant and Evolution kinds count as level 0, so a level 10 Evolution guardian (0)
    /// sorts after a normal level 3 one (3).
    /// </summary>
    public class Level_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            float param1lev = (int)param1.lev;
            float param2lev = (int)param2.lev;
            float param1skillLev = param1.skillLev;
            float param2skillLev = param2.skillLev;
            var param1Kind = param1.monsterAttribute.MonsterKind;
            var param2Kind = param2.monsterAttribute.MonsterKind;

            //진화 가디언과 환상 가디언일시 레벨 0으로 설정
            if (param1Kind == MonsterType.Enchant || param1Kind == MonsterType.Evolution)
            {
                param1lev = 0;
            }
            if (param2Kind == MonsterType.Enchant || param2Kind == MonsterType.Evolution)
            {
                param2lev = 0;
            }

            //레벨이 같으면
            if (param1lev == param2lev)
            {
                //스킬레벨이 같으면
                if (param1skillLev == param2skillLev)
                {
                    return 0;
                }
                else if (param1skillLev > param2skillLev)
                {
                    return -1;
                }
                return 1;
            }
            else if (param1lev > param2lev)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Used for SortType.Grade and for the tutorial default: higher StarGrade first, then higher
    /// skillLev; both values come from the guardian's attribute row and info.
    /// </summary>
    public class Grade_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            var param1GuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID);
            var param2GuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID);

            float param1grade = param1GuardianAttribute.StarGrade;
            float param2grade = param2GuardianAttribute.StarGrade;
            float param1skillLev = param1.skillLev;
            float param2skillLev = param2.skillLev;

            //등급이 같으면
            if (param1grade == param2grade)
            {
                //스킬레벨이 같으면
                if (param1skillLev == param2skillLev)
                {
                    return 0;
                }
                else if (param1skillLev > param2skillLev)
                {
                    return -1;
                }
                return 1;
            }
            else if (param1grade > param2grade)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Used for SortType.Hp: ranks by MonsterFSM.SetHelperGuardianMaxHp from monsterAttribute and
    /// the level row, largest first.
    /// </summary>
    public class Hp_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            var param1GuardianBaseData = GlobalData.instance.guardianLevelAttributesMap[(int)param1.lev];
            var param2GuardianBaseData = GlobalData.instance.guardianLevelAttributesMap[(int)param2.lev];

            float param1Hp = MonsterFSM.SetHelperGuardianMaxHp(param1.monsterAttribute, param1GuardianBaseData);
            float param2Hp = MonsterFSM.SetHelperGuardianMaxHp(param2.monsterAttribute, param2GuardianBaseData);

            if (param1Hp == param2Hp)
            {
                return 0;
            }
            else if (param1Hp > param2Hp)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Ascending by localized name; string.CompareTo compares with the current culture, so the
    /// order can differ by language.
    /// </summary>
    public class Name_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            return GetLoc.Get(param1.monsterAttribute.Name).CompareTo(GetLoc.Get(param2.monsterAttribute.Name));
        }
    }

    /// <summary>
    /// Used for SortType.Date: orders by itemUID, largest first.
    /// </summary>
    public class Date_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            float param1Date = param1.itemUID;
            float param2Date = param2.itemUID;

            if (param1Date == param2Date)
            {
                return 0;
            }
            else if (param1Date > param2Date)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Guardians whose itemUID is in GHGlobal.instance.likeGuardianList come first; within each
    /// group the higher level comes first, and equal levels return 0.
    /// </summary>
    public class Like_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            float param1Like = (GHGlobal.instance.likeGuardianList.Contains(param1.itemUID)) ? 1 : 0;
            float param2Like = (GHGlobal.instance.likeGuardianList.Contains(param2.itemUID)) ? 1 : 0;

            //좋아요가 같으면
            if (param1Like == param2Like)
            {
                float param1lev = (int)param1.lev;
                float param2lev = (int)param2.lev;

                //레벨이 같으면
                if (param1lev == param2lev)
                {
                    return 0;
                }
                else if (param1lev > param2lev)
                {
                    return -1;
                }
                return 1;
            }
            else if (param1Like > param2Like)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Used for SortType.Element. The first key is the AttributeType as an int, lower first; ties
    /// fall back to higher StarGrade, then higher level, then higher skillLev.
    /// </summary>
    public class Element_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            var param1Element = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID).AttributeType;
            var param2Element = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID).AttributeType;

            var param1GuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID);
            var param2GuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID);

            float param1grade = param1GuardianAttribute.StarGrade;
            float param2grade = param2GuardianAttribute.StarGrade;
            float param1skillLev = param1.skillLev;
            float param2skillLev = param2.skillLev;
            float param1lev = (int)param1.lev;
            float param2lev = (int)param2.lev;


            //속성
            int param1Int = (int)param1Element;
            int param2Int = (int)param2Element;
            // Forcing key 6 puts Enchant and Evolution guardians into one group whatever their
            // element.
            if (param1.monsterAttribute.MonsterKind == MonsterType.Enchant || param1.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                param1Int = 6;
            }
            if (param2.monsterAttribute.MonsterKind == MonsterType.Enchant || param2.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                param2Int = 6;
            }

            //속성이 같으면
            if (param1Int == param2Int)
            {
                //등급이 같으면
                if (param1grade == param2grade)
                {
                    //레벨이 같으면
                    if (param1lev == param2lev)
                    {
                        //스킬레벨이 같으면
                        if (param1skillLev == param2skillLev)
                        {
                            return 0;
                        }
                        else if (param1skillLev < param2skillLev)
                        {
                            return 1;
                        }
                        return -1;
                    }
                    else if (param1lev < param2lev)
                    {
                        return 1;
                    }
                    return -1;
                }
                else if (param1grade > param2grade)
                {
                    return -1;
                }
                return 1;
            }
            else if (param1Int < param2Int)
            {
                return -1;
            }
            else if(param1Int == 0)
            {
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// Higher StarGrade first, then higher skillLev, giving the same order as Grade_Comparer.
    /// </summary>
    public class SkillLevel_Comparer : System.Collections.Generic.IComparer<GuardianInfo>
    {
        public int Compare(GuardianInfo param1, GuardianInfo param2)
        {
            var param1GuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(param1.guardianID);
            var param2GuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(param2.guardianID);

            float param1grade = param1GuardianAttribute.StarGrade;
            float param2grade = param2GuardianAttribute.StarGrade;
            float param1skillLev = param1.skillLev;
            float param2skillLev = param2.skillLev;

            //등급이 같으면
            if (param1grade == param2grade)
            {
                //스킬레벨이 같으면
                if (param1skillLev == param2skillLev)
                {
                    return 0;
                }
                else if (param1skillLev < param2skillLev)
                {
                    return 1;
                }
                return -1;
            }
            else if (param1grade > param2grade)
            {
                return -1;
            }
            return 1;
        }
    }

    #endregion

    /// <summary>
    /// Destroys every cell tracked in the static list, then drops that list so the next InitPrefab
    /// starts with an empty one.
    /// </summary>
    private void OnDestroy()
    {
        DestroyItemBox();
        itemBoxs = null;
        if (m_instance == this) { instance = null; }
    }

    /// <summary>
    /// Called at the start of every Init, so all lookups run again each time. Each path must exist:
    /// Transform.Find returns null for a missing child, and the GetComponent or gameObject call
    /// after it would then throw.
    /// </summary>
    private void InitPrefab()
    {
        gHGlobal = GHGlobal.instance;

        if (scrollPosition == null) { scrollPosition = transform.Find("ScrollBar").GetComponent<ScrollPosition>(); }
        if (itemBoxs == null) { itemBoxs = new BetterList<GameObject>(); }
        topLeft = transform.root.Find("Camera/GuardianInventoryArea/TopLeft").transform;
        bottomRight = transform.root.Find("Camera/GuardianInventoryArea/BottomRight").transform;
        cameraInitPosTr = transform.root.Find("Camera/GuardianInventoryArea/CameraInitPos").transform;
        gInvenScrollBar = transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();
        textTitle = transform.FindChild("TextTitle").GetComponent<TextMesh>();
        myGuardianInfoUI = transform.FindChild("ItemInfo").GetComponent<MyGuardianInfoUI>();
        guideText = transform.FindChild("GuideText").GetComponent<UILabel>();
        btnChange = transform.FindChild("BtnChange").gameObject;
        alignText = transform.FindChild("BtnAlign/AlignText").GetComponent<TextMesh>();
        btnChangeText = btnChange.transform.Find("StaticText").GetComponent<TextMesh>();
        btnChangeText.text = GetLoc.Get("선택");

        if (m_ItemBox)
        {
            m_ItemBox.SetActive(false);
            m_BlankBox.SetActive(false);
            m_LockBox.SetActive(false);
            m_ExtendBox.SetActive(false);
            m_ExceptBox.SetActive(false);
        }

        btnChange.SetActive(false);

        guideText.text = string.Empty;

        // GameObject.Find only sees active objects, so the list UI root must be active when Init
        // runs.
        var trUI = GameObject.Find("MenuAttackMonsterItemListUI2").transform;
        listCamera = trUI.Find("Camera").GetComponent<Camera>();
        uIViewport = trUI.Find("Camera").GetComponent<UIViewport>();
        m_ItemBoxUIAnchor = trUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        m_MyGuardianListMenuAttackMonsterItems = trUI.Find("AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems").gameObject;
        m_ItemBox = trUI.Find("AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems/GuardianItem").gameObject;
        m_ExceptBox = trUI.Find("AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems/ExceptItem").gameObject;
        m_BlankBox = trUI.Find("AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems/BlankBox").gameObject;
        m_LockBox = trUI.Find("AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems/GuardianLockBox").gameObject;
        itemListParent = trUI.Find("AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems/GuardianList");
        itemListDot = trUI.Find("AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems/GuardianList/Dot").gameObject;
        m_ExtendBox = trUI.Find("AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems/ExtendButton").gameObject;

        // Linking the background's drag component to the list camera makes drags on the background
        // scroll the grid.
        uIDraggableCamera = listCamera.GetComponent<UIDraggableCamera>();
        uIDragCamera = transform.Find("GuardianList/BG").GetComponent<UIDragCamera>();
        uIDragCamera.draggableCamera = uIDraggableCamera;
    }

    /// <summary>
    /// Marks the global list type, plays the open tween and pushes a closer keyed by this object's
    /// instance ID so a shared close stack can call MessageClose; OnDisable removes the same ID.
    /// </summary>
    private void OnEnable()
    {
        GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.MenuAttackMonster;
        GHGlobal.UIScaleTween(gameObject);

        var closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    /// <summary>
    /// Entry point for opening the window. StartSort starts RefreshUI only when the object is
    /// active in the hierarchy, so Init on an inactive window sorts the list but builds no cells.
    /// </summary>
    public void Init(long guardianUID, MyGuardianList.ListType listType)
    {
        InitPrefab();

        m_MyGuardianListMenuAttackMonsterItems.SetActive(true);
        isInit = true;

        switch (listType)
        {
            case MyGuardianList.ListType.DeleteMode:
                textTitle.text = GetLoc.Get("판매");
                break;
            case MyGuardianList.ListType.Attacker:
                textTitle.text = GetLoc.Get("동료선택");
                break;
            case MyGuardianList.ListType.SubAttacker:
                textTitle.text = GetLoc.Get("동료선택");
                break;
            default:
                textTitle.text = GetLoc.Get("가디언");
                break;
        }
         
        StagePropertie.RegisteUnload(this, false, null);
        // Only the compose modes record guardianUID as the compose base; LimitGemCheck prices the
        // upgrade from it.
        if (listType == MyGuardianList.ListType.SelectComposeBase || listType == MyGuardianList.ListType.SelectComposeMaterial)
        {
            originalComposeBaseUID = guardianUID;
        }

        // The viewport clips the list camera to the area between topLeft and bottomRight, measured
        // against the window's parent camera.
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // Rebuilds the working copy each time so guardians added or removed since the last opening
        // are picked up.
        sortedGuardianList.Clear();

        foreach (var item in GHGlobal.instance.guardianInfoMap)
        {

            sortedGuardianList.Add(item);
        }

        deleteGuardianUIDs.Clear();
        // The change button is hidden for ComposeInit and Normal, shown but disabled for
        // SelectComposeMaterial until a choice is made, left as InitPrefab hid it for DeleteMode,
        // and shown enabled for every other mode.
        switch (listType)
        {
            case MyGuardianList.ListType.ComposeInit:
                btnChange.SetActive(false);
                break;
            case MyGuardianList.ListType.SelectComposeMaterial:
                btnChangeText = btnChange.transform.Find("StaticText").GetComponent<TextMesh>();
                btnChange.SetActive(true);
                SetBtn(btnChange, false);
                btnChangeText.text = GetLoc.Get("선택");
                guideText.text = GetLoc.Get("가디언_강화재료선택");
                RefershGuideText();
                break;
            case MyGuardianList.ListType.DeleteMode:
                break;
            case MyGuardianList.ListType.Normal:
                guideText.text = string.Empty;
                btnChange.SetActive(false);
                break;
            default:
                btnChange.SetActive(true);
                SetBtn(btnChange, true);
                break;
        }

        // The tutorial always uses Grade; otherwise the saved PlayerPrefs value is used, with raw
        // value 5 when nothing was saved, and StartSort writes the choice back.
        if (TutorialProcess.instance)
        {
            currentSortTypeWhereMenuAttackMonster = MyGuardianList.SortType.Grade;
        }
        else
        {
            int value = PlayerPrefs.GetInt("currentSortTypeGuardianList", 5);
            currentSortTypeWhereMenuAttackMonster = (MyGuardianList.SortType)value;
        }

        StartSort(currentSortTypeWhereMenuAttackMonster, guardianUID, listType);
    }

    //정렬할때 가이드 텍스트도 같이 초기화해줘서 다시 넣어줌
    void RefershGuideText()
    {
        StopCoroutine("RefershGuideTextCo");
        StartCoroutine("RefershGuideTextCo");
    }
    /// <summary>
    /// Empties the label for one frame and then puts the same text back.
    /// </summary>
    IEnumerator RefershGuideTextCo()
    {
        string originalText = guideText.text;
        guideText.text = string.Empty;
        yield return null;
        guideText.text = originalText;
    }

    public void SetBtnChange(bool isOn)
    {
        SetBtn(btnChange, isOn);
    }

    /// <summary>
    /// Disabling greys the background and icon with UIColor.tr20, swaps the text colour and turns
    /// off the collider so the button cannot be clicked; enabling reverses all three.
    /// </summary>
    private void SetBtn(GameObject btn, bool isOn)
    {
        UISprite back = btn.transform.FindChild("Background").GetComponent<UISprite>();
        UISprite icon = btn.transform.FindChild("Icon").GetComponent<UISprite>();
        MaterialConfig text = btn.transform.FindChild("StaticText").GetComponent<MaterialConfig>();
        Collider collider = btn.GetComponent<Collider>();

        back.color = isOn ? Color.white : UIColor.tr20;
        icon.color = isOn ? Color.white : UIColor.tr20;
        text.ChangeFontColor(isOn ? UIColor.activeBtnText : UIColor.inactiveBtnText);
        collider.enabled = isOn ? true : false;
    }

    

    /// <summary>
    /// Rebuilds the whole grid: first the optional exclude cell, then a pass for guardians in use,
    /// then a pass for unused ones, then blank or locked padding, and finally scroll sizing and the
    /// automatic selection. lastIndex, lastLine and viewItemIndex are shared by reference across
    /// the passes, so each pass continues where the previous one stopped.
    /// </summary>
    private IEnumerator RefreshUI(long guardianUID, MyGuardianList.ListType listType, bool _checkGuardian = true)
    {
        hideBoxCount = 0;
        // A zero x scale keeps the list camera from moving sideways when dragged, leaving only
        // vertical scrolling.
        uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);
        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
        initGuardianUID = guardianUID;
        this.listType = listType;
        PopupListCamera.Show(true);

        // The old cells are removed before new ones are made, so repeated sorts do not stack grids
        // on top of each other.
        DestroyItemBox();
        isFirstClick = true;

        itemListDot.SetActive(true);

        // Resumes after the frame has rendered, so the cells destroyed above are gone before the
        // new ones are created.
        yield return new WaitForEndOfFrame();
        int lastIndex = 0;
        int lastLine = 0;


        int viewItemIndex = 0;
        // Cells at or past this count are drawn as locked padding, and guardian cells past it are
        // tinted red.
        int maxHaveGuardianCount = GHGlobal.instance.userInfo.maxHaveGuardianCount;
        bool IsExceptBox = false; //제외박스 출력 유무
        
        // Sub-attacker and raid deck modes always get an exclude cell; the defender modes listed
        // below get one only when myMatchGuardianInfoMap holds at least two entries.
        if (listType == MyGuardianList.ListType.SubAttacker || listType == MyGuardianList.ListType.RaidDeck1
            || listType == MyGuardianList.ListType.RaidDeck2 || listType == MyGuardianList.ListType.RaidDeck3
            || listType == MyGuardianList.ListType.RaidDeck4 || listType == MyGuardianList.ListType.RaidDeck5
            || listType == MyGuardianList.ListType.RaidDeck6 || listType == MyGuardianList.ListType.RaidDeck7
            || listType == MyGuardianList.ListType.RaidDeck8)
        {
            IsExceptBox = true;
        }
        else if (listType == MyGuardianList.ListType.Defenders || listType == MyGuardianList.ListType.DefenderNormal1
            || listType == MyGuardianList.ListType.DefenderNormal2 || listType == MyGuardianList.ListType.DefenderNormal3
            || listType == MyGuardianList.ListType.DefenderNormal4)
        {
            if (gHGlobal.userInfo.myMatchGuardianInfoMap.Count >= 2)
            {
                IsExceptBox = true;
            }
        }
        //제외 박스 생성 튜토리얼에선 방어전으로, 제외상자를 표시하지않음, 수비가디언+공격자가디언 셋팅도 잘못되어 크래시 남.
        if (IsExceptBox && guardianUID != 0 && TutorialProcess.instance == null)
        {
            if (GHGlobal.ShowDebugLog) { Debug.Log(m_ExceptBox); }
            var box = TG.Instantiate(m_ExceptBox) as GameObject;
            itemBoxs.Add(box);

            box.SetActive(true);
            lastIndex = viewItemIndex % limitIndex;
            lastLine = viewItemIndex / limitIndex;
            box.transform.parent = itemListParent;
            // The exclude cell takes index 0, so it sits at (43, -45) and the first guardian cell
            // moves to column 1.
            box.transform.localPosition = new Vector3((lastIndex * 95) + 43, -45f, 0f);
            box.transform.localScale = Vector3.one;
            viewItemIndex++;
        }
        deployedUIDs = new HashSet<long>();
        guardianChangeBoxs.Clear();
        var raidGuardian = GHGlobal.RaidGuardian;
        // The current raid deck is read for every list type, so CurrentSelectIndex must be a valid
        // deck index even outside raid modes.
        var deck = raidGuardian.deck[raidGuardian.CurrentSelectIndex];
        // Each case first runs a pass that shows in-use guardians under a filter, then the shared
        // call after the switch shows the unused ones. With the Attacker filter only the two
        // current attacker UIDs survive; the material, Defenders and RaidDeck1 filters keep every
        // in-use guardian.
        switch (listType)
        {
            case MyGuardianList.ListType.Attacker:
            case MyGuardianList.ListType.SubAttacker:
            case MyGuardianList.ListType.Normal:
                // 공격 가디언 지정시
                deployedUIDs.Add(GHGlobal.windowdungeonData.guardian01UID); // 공격자 셋팅
                deployedUIDs.Add(GHGlobal.windowdungeonData.guardian02UID); // 공격자 셋팅
                CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, maxHaveGuardianCount, deployedUIDs, MyGuardianList.ListType.Attacker);
                break;
            // For material picking, sale and compose, in use means set as an attacker, placed in
            // the match defense deck, or placed in any raid deck.
            case MyGuardianList.ListType.SelectComposeMaterial:
            case MyGuardianList.ListType.ComposeInit:
            case MyGuardianList.ListType.DeleteMode:
                // 재료 가디언 지정시
                deployedUIDs.Add(GHGlobal.windowdungeonData.guardian01UID); // 공격자 셋팅
                deployedUIDs.Add(GHGlobal.windowdungeonData.guardian02UID); // 공격자 셋팅

                foreach (var item in gHGlobal.userInfo.myMatchGuardianInfoMap.Keys)
                {
                    if (item != 0)
                    {
                        deployedUIDs.Add(item);
                    }
                }

                foreach (var eachDeck in raidGuardian.deck)
                {
                    foreach (var item in eachDeck.guardians)
                    {
                        if (item.eid != 0)
                        {
                            deployedUIDs.Add(item.eid);
                        }
                    }
                }
                CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, maxHaveGuardianCount, deployedUIDs, listType);
                break;
            // For defender modes, in use means a key of the match defense map; a zero key is
            // skipped.
            case MyGuardianList.ListType.DefenderBoss:
            case MyGuardianList.ListType.DefenderNormal1:
            case MyGuardianList.ListType.DefenderNormal2:
            case MyGuardianList.ListType.DefenderNormal3:
            case MyGuardianList.ListType.DefenderNormal4:
                // MatchUserDefenseDeckInfo 가디언이면
                foreach (var item in gHGlobal.userInfo.myMatchGuardianInfoMap.Keys)
                {
                    if (item != 0)
                    {
                        deployedUIDs.Add(item);
                    }
                }
                CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, maxHaveGuardianCount, deployedUIDs, MyGuardianList.ListType.Defenders);
                break;
            case MyGuardianList.ListType.RaidDeck1:
            case MyGuardianList.ListType.RaidDeck2:
            case MyGuardianList.ListType.RaidDeck3:
            case MyGuardianList.ListType.RaidDeck4:
            case MyGuardianList.ListType.RaidDeck5:
            case MyGuardianList.ListType.RaidDeck6:
            case MyGuardianList.ListType.RaidDeck7:
            case MyGuardianList.ListType.RaidDeck8:

                // Raid modes count only the currently selected deck as in use, so guardians in
                // other decks appear in the unused pass.
                foreach (var item in deck.guardians)
                {
                    if (item.eid != 0)
                    {
                        deployedUIDs.Add(item.eid);
                    }
                }

                CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, maxHaveGuardianCount, deployedUIDs, MyGuardianList.ListType.RaidDeck1);

                break;
        }
        // The UnDeployed pass skips every UID in deployedUIDs, so each guardian appears at most
        // once across the two passes.
        CreateGuardianBox(listType, ref lastIndex, ref lastLine, ref viewItemIndex, maxHaveGuardianCount, deployedUIDs, MyGuardianList.ListType.UnDeployed);


        // Pads from the next free index up to boxCount. With capacity 30, 12 guardians and no
        // exclude cell, indices 12 to 29 become 18 blank cells; with 40 guardians, boxCount is 45
        // and indices 40 to 44 are all locked cells.
        int addedBoxCount = 0;
        for (int i = viewItemIndex; i < boxCount; i++)
        {
            GameObject blankBox;
            if (i >= maxHaveGuardianCount)
            {
                blankBox = TG.Instantiate(m_LockBox) as GameObject;
            }
            else
            {
                blankBox = TG.Instantiate(m_BlankBox) as GameObject;
            }
            itemBoxs.Add(blankBox);
            blankBox.SetActive(true);
            lastIndex = viewItemIndex % limitIndex;
            lastLine = viewItemIndex / limitIndex;
            blankBox.transform.parent = itemListParent;
            blankBox.transform.localPosition = new Vector3((lastIndex * 95) + 43, ((-94) * lastLine) - 45, 0f);
            blankBox.transform.localScale = Vector3.one;
            viewItemIndex++;
            addedBoxCount++;
        }


        // lastLine is the zero-based row of the last placed cell, so 30 cells in 6 rows give 94 *
        // 5 = 470.
        float height = (94) * lastLine;
        SetScrollbarSize(height);
        scrollPosition.InitHeight(itemListParent.position.y, height, uIViewport);

        // Only the local copy changes here; initGuardianUID stays 0, so the click below still
        // fires.
        if (guardianUID == 0 && guardianChangeBoxs.size > 0)
            guardianUID = guardianChangeBoxs[0].guardianInfo.itemUID;

        // With no preselection, the first laid-out guardian is clicked so the info panel shows
        // something; _checkGuardian false skips this.
        if (_checkGuardian && initGuardianUID == 0 && guardianChangeBoxs.size > 0)
            guardianChangeBoxs[0].SendMessage("OnClick");

        

        //리미트 젬(0.6.6) 실시간 체크
        if (listType == MyGuardianList.ListType.SelectComposeMaterial)
        {
            LimitGemCheck();
        }

        if (EndExtend)
        {
            StartCoroutine(List2_CameraMove());
        }
        EndExtend = false;
    }

    /// <summary>
    /// Lowers the list camera by 88 units from its accumulated position; after one frame the scroll
    /// bar position is resynced.
    /// </summary>
    private IEnumerator List2_CameraMove()
    {

        List2Camerapos.y -= 88;
        listCamera.transform.localPosition = List2Camerapos;

        //0.6.3 리스트가 만들어진 다음 재정렬을 하기위해 수정(리스트 추가에 프레임이 약 0.1초 정도 필요)
        if (scrollPosition != null)
        {
            yield return null;
            scrollPosition.UpdatePosition_Pu();
        }
    }

    /// <summary>
    /// The bar size is the visible height divided by the content height; a 400-unit viewport over a
    /// 470-unit list gives about 0.85.
    /// </summary>
    private void SetScrollbarSize(float itemListHeight)
    {
        float height = Mathf.Abs(bottomRight.transform.localPosition.y - topLeft.transform.localPosition.y);
        float barSize = height / itemListHeight;
        gInvenScrollBar.barSize = barSize;
    }

    /// <summary>
    /// Adds one filtered group of guardian cells to the grid: first those in newGuardianAlarm, then
    /// the rest, in sortedGuardianList order within each. showListType chooses which guardians pass
    /// the filter, windowType chooses the marks drawn on them, and the by-ref counters carry the
    /// grid position across calls.
    /// </summary>
    private void CreateGuardianBox(MyGuardianList.ListType windowType, ref int lastIndex, ref int lastLine, ref int viewItemIndex, int maxHaveGuardianCount, HashSet<long> deployedUIDs, MyGuardianList.ListType showListType)
    {
        int foundIndex = 0;
        // With more guardians than capacity, the total rounds up to the next multiple of five
        // above the count (40 gives 45, 43 gives 45); otherwise it equals the capacity.
        if (sortedGuardianList.Count > maxHaveGuardianCount)
        {
            boxCount = ((sortedGuardianList.Count / 5) + 1) * 5;
        }
        else
        {
            boxCount = maxHaveGuardianCount;
        }
        int hideBoxCount = 0;

        //신규 가디언 출력 리스트 만들기 시작
        for (int index = 0; index < sortedGuardianList.Count && index < boxCount; index++)
        {
            var guardianInfo = sortedGuardianList[index];
            //0.5.6 신규 가디언 출력 셋팅
            bool NewGuardian = false;
            // New guardians are placed in this first loop so they lead their group; the second
            // loop takes everything else.
            if (GHGlobal.instance.newGuardianAlarm.Contains(guardianInfo.itemUID))
            {
                NewGuardian = true;
            }
            
            //신규 가디언을 먼저 출력한다.
            if (NewGuardian)
            {
                //재료 장착중인 가디언
                bool IsDeployed = false;
                if (deployedUIDs.Contains(guardianInfo.itemUID))
                {
                    IsDeployed = true;
                }
                //생략을 위한 bool 설정
                bool IsJump = false;
                if (IsDeployed)
                {
                    //공격자 설정을 위한 시작

                    switch (showListType)
                    {
                        case MyGuardianList.ListType.Attacker:
                            //현재 셋팅하는 공격자 이면 continue하지 않는다.
                            if (guardianInfo.itemUID != GHGlobal.windowdungeonData.guardian01UID && guardianInfo.itemUID != GHGlobal.windowdungeonData.guardian02UID)
                            {
                                IsJump = true;
                            }

                            break;

                        case MyGuardianList.ListType.UnDeployed:
                            //생략 bool을 true로 바꾼다.
                            IsJump = true;
                            break;

                    }

                }
                else
                {
                    //재료 장착중이 아닌데 미장착 가디언 창이 아니면 넘어간다.
                    if (showListType != MyGuardianList.ListType.UnDeployed)
                    {
                        continue;
                    }

                }
                if (IsJump)
                {
                    continue;
                }


                // foundIndex restarts at zero on each call, and the Deployed infix separates names
                // from the in-use pass from those of the UnDeployed pass, because each pass shows
                // only one of the two kinds.
                foundIndex++;
                var box = TG.Instantiate(m_ItemBox) as GameObject;
                box.name = string.Format("{0}{1}{2}", m_ItemBox.name, (IsDeployed ? "Deployed" : string.Empty), foundIndex);
                var guardianBox = box.GetComponent<GuardianBox>();
                guardianChangeBoxs.Add(guardianBox);
                guardianBox.InitGuardianInfo(guardianInfo, currentSortTypeWhereMenuAttackMonster);

                itemBoxs.Add(box);
                box.SetActive(true);
                // Same grid formula as the padding loop: 95 units per column and 94 per row,
                // offset by (43, -45) from the parent.
                lastIndex = viewItemIndex % limitIndex;
                lastLine = viewItemIndex / limitIndex;
                box.transform.parent = itemListParent;
                box.transform.localPosition = new Vector3((lastIndex * 95) + 43, ((-94) * lastLine) - 45, 0f);
                box.transform.localScale = Vector3.one;

                ++viewItemIndex;
                //공격자에 표시하기
                if (IsDeployed)
                {
                    bool IsAttackGuardian = false;
                    if (guardianInfo.itemUID == GHGlobal.windowdungeonData.guardian01UID)
                    {
                        IsAttackGuardian = true;
                    }
                    guardianBox.SetDeployedMark(IsAttackGuardian);
                }

                // SelectComposeBase marks the base guardian and any UID already in
                // GuardianCompose's material list, so GuardianCompose.instance must exist in that
                // mode. SelectComposeMaterial marks the base guardian and, in the in-use pass
                // only, all other cells as materials. ComposeInit and DeleteMode mark in-use cells
                // as used.
                switch (windowType)
                {
                    case MyGuardianList.ListType.SelectComposeBase:
                        {
                            //기본 강화 대상 가디언은 체크 표시
                            if (initGuardianUID == guardianInfo.itemUID)
                            {
                                guardianBox.SetComposeBaseGuardian();
                            }
                            //재료 가디언은 추가 표시
                            if (GuardianCompose.instance.materialGuardianUIDs.Contains(guardianInfo.itemUID))
                            {

                                guardianBox.SetComposeMaterialGuardian();

                            }

                            break;
                        }
                    case MyGuardianList.ListType.SelectComposeMaterial:
                        {
                            if (initGuardianUID == guardianInfo.itemUID)
                            {
                                guardianBox.SetComposeBaseGuardian();
                            }
                            else
                            {
                                if (showListType == MyGuardianList.ListType.SelectComposeMaterial)
                                {
                                    guardianBox.SetComposeMaterialGuardian();
                                }
                            }

                            break;
                        }
                    case MyGuardianList.ListType.ComposeInit:
                        {
                            // 컨텐츠 리스트에서는 이미 사용된 가디언 표시
                            if (showListType == MyGuardianList.ListType.ComposeInit)
                            {
                                guardianBox.SetUsedGuardian();
                            }

                            break;
                        }
                    case MyGuardianList.ListType.DeleteMode:
                        {
                            // 컨텐츠 리스트에서는 이미 사용된 가디언 표시
                            if (showListType == MyGuardianList.ListType.DeleteMode)
                            {
                                guardianBox.SetUsedGuardian();
                            }
                            break;
                        }
                }

                // Only cells from the new-guardian loop get the new icon, and it is attached
                // asynchronously after its bundle loads.
                StartCoroutine(InstantiateIconNewCo(box, guardianBox));

                // SendMessage calls OnClick on any component of the cell, selecting the
                // preselected guardian the same way a tap would.
                if (initGuardianUID == guardianInfo.itemUID)
                {
                    guardianBox.SendMessage("OnClick");
                }

                // viewItemIndex has already been incremented, so this tests the one-based
                // position: with capacity 30, the cell at index 30 (the 31st) and every later one
                // is tinted red.
                if (viewItemIndex > maxHaveGuardianCount)
                {
                    var color = new Color32(255, 90, 90, 255);
                    guardianBox.SetColor(color);
                }
            }
        }
        //나머지 가디언 출력
        for (int index = 0; index < sortedGuardianList.Count && index < boxCount; index++)
        {
            var guardianInfo = sortedGuardianList[index];

            if (!GHGlobal.instance.newGuardianAlarm.Contains(guardianInfo.itemUID))
            {
                //재료 장착중인 가디언
                bool IsDeployed = false;
                if (deployedUIDs.Contains(guardianInfo.itemUID))
                {
                    IsDeployed = true;
                }
                //생략을 위한 bool 설정
                bool IsJump = false;
                if (IsDeployed)
                {
                    //공격자 설정을 위한 시작

                    switch (showListType)
                    {
                        case MyGuardianList.ListType.Attacker:
                            //현재 셋팅하는 공격자 이면 continue하지 않는다.
                            if (guardianInfo.itemUID != GHGlobal.windowdungeonData.guardian01UID && guardianInfo.itemUID != GHGlobal.windowdungeonData.guardian02UID)
                            {
                                IsJump = true;
                            }

                            break;

                        case MyGuardianList.ListType.UnDeployed:
                            //생략 bool을 true로 바꾼다.
                            IsJump = true;
                            break;
                    }

                }
                else
                {
                    //재료 장착중이 아닌데 미장착 가디언 창이 아니면 넘어간다.
                    if (showListType != MyGuardianList.ListType.UnDeployed)
                    {
                        continue;
                    }

                }
                if (IsJump)
                {
                    continue;
                }

                foundIndex++;
                var box = TG.Instantiate(m_ItemBox) as GameObject;
                box.name = string.Format("{0}{1}{2}", m_ItemBox.name, (IsDeployed ? "Deployed" : string.Empty), foundIndex);
                var guardianBox = box.GetComponent<GuardianBox>();
                guardianChangeBoxs.Add(guardianBox);
                guardianBox.InitGuardianInfo(guardianInfo, currentSortTypeWhereMenuAttackMonster);

                itemBoxs.Add(box);
                box.SetActive(true);
                lastIndex = viewItemIndex % limitIndex;
                lastLine = viewItemIndex / limitIndex;
                box.transform.parent = itemListParent;
                box.transform.localPosition = new Vector3((lastIndex * 95) + 43, ((-94) * lastLine) - 45, 0f);
                box.transform.localScale = Vector3.one;

                ++viewItemIndex;
                //공격자에 표시하기
                if (IsDeployed)
                {
                    bool IsAttackGuardian = false;
                    if (guardianInfo.itemUID == GHGlobal.windowdungeonData.guardian01UID)
                    {
                        IsAttackGuardian = true;
                    }
                    guardianBox.SetDeployedMark(IsAttackGuardian);
                }

                switch (windowType)
                {
                    case MyGuardianList.ListType.SelectComposeBase:
                        {
                            //기본 강화 대상 가디언은 체크 표시
                            if (initGuardianUID == guardianInfo.itemUID)
                            {
                                guardianBox.SetComposeBaseGuardian();
                            }
                            //재료 가디언은 추가 표시
                            if (GuardianCompose.instance.materialGuardianUIDs.Contains(guardianInfo.itemUID))
                            {

                                guardianBox.SetComposeMaterialGuardian();

                            }

                            break;
                        }
                    case MyGuardianList.ListType.SelectComposeMaterial:
                        {
                            if (initGuardianUID == guardianInfo.itemUID)
                            {
                                guardianBox.SetComposeBaseGuardian();
                            }
                            else
                            {
                                if (showListType == MyGuardianList.ListType.SelectComposeMaterial)
                                {
                                    guardianBox.SetComposeMaterialGuardian();
                                }
                            }

                            break;
                        }
                    case MyGuardianList.ListType.ComposeInit:
                        {
                            // 컨텐츠 리스트에서는 이미 사용된 가디언 표시
                            if (showListType == MyGuardianList.ListType.ComposeInit)
                            {
                                guardianBox.SetUsedGuardian();
                            }

                            break;
                        }
                    case MyGuardianList.ListType.DeleteMode:
                        {
                            // 컨텐츠 리스트에서는 이미 사용된 가디언 표시
                            if (showListType == MyGuardianList.ListType.DeleteMode)
                            {
                                guardianBox.SetUsedGuardian();
                            }
                            break;
                        }
                }

                // A preselected guardian in this group is clicked here the same way as in the
                // new-guardian loop.
                if (initGuardianUID == guardianInfo.itemUID)
                {
                    guardianBox.SendMessage("OnClick");
                }

                if (viewItemIndex > maxHaveGuardianCount)
                {
                    var color = new Color32(255, 90, 90, 255);
                    guardianBox.SetColor(color);
                }
            }
        }

        // Publishes the local count to the field read by later code.
        this.hideBoxCount = hideBoxCount;
        hideBoxCount = this.hideBoxCount;
    }


    /// <summary>
    /// Waits for the iconNew bundle, then clones the icon under the cell and stores it on the
    /// GuardianBox.
    /// </summary>
    private IEnumerator InstantiateIconNewCo(GameObject obj, GuardianBox itemBox)
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));

        var newIcon = BundleManager.InstantiateObject("iconNew") as GameObject;

        newIcon.layer = obj.transform.gameObject.layer;
        newIcon.transform.parent = obj.transform;
        // The layer is copied to the whole icon hierarchy so the list camera, which renders the
        // cell's layer, also renders the icon.
        NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
        newIcon.transform.localPosition = new Vector3(19f, 34f, -45f);
        newIcon.transform.localScale = new Vector3(1f, 1f, 1f);
        var sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
        // Depth 20 keeps the icon sprite drawn above the cell's own sprites at lower depth.
        sprite.depth = 20;
        sprite.MakePixelPerfect();
        itemBox.newIcon = newIcon;
    }

    /// <summary>
    /// Prices an upgrade as (base level + StarGrade) * (material count + 1) * UpgradeGold: level
    /// 10, grade 3, two materials and UpgradeGold 100 give 13 * 3 * 100 = 3900. More than three
    /// materials or too little gold shows a red warning and disables unpicked cells; otherwise
    /// cells are re-enabled.
    /// </summary>
    public void LimitGemCheck()
    {
        var BaseInfo = GHGlobal.instance.guardianInfoMap.GetByUID(originalComposeBaseUID);
        int gem = ((int)BaseInfo.lev + GlobalData.GetGuardianAttributeByGuardianID(BaseInfo.guardianID).StarGrade) * (GuardianCompose.instance.materialGuardianUIDs.Count + 1) * BaseInfo.monsterAttribute.UpgradeGold;
        // The material-count message wins over the gold message when both limits are exceeded.
        if (GuardianCompose.instance.materialGuardianUIDs.Count > 3)
        {
            guideText.text = String.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_최대선택"));
        }
        else if (gem > GHGlobal.instance.UserGold)
        {

            guideText.text = String.Format("[ff0000]{0}[-]", GetLoc.Get("가디언_골드부족"));
        }
        else
        {
            guideText.text = GetLoc.Get("가디언_강화재료선택");
        }

        RefershGuideText();
        if (gem > GHGlobal.instance.UserGold || GuardianCompose.instance.materialGuardianUIDs.Count > 3)
        {
            for (int i = 0; i < guardianChangeBoxs.size; i++)
            {
                GuardianBox item = guardianChangeBoxs[i];

                // Cells already chosen as materials stay active so they can still be deselected.
                if (GuardianCompose.instance.materialGuardianUIDs.Contains(item.guardianInfo.itemUID))
                {
                    continue;
                }
                // Only cells without the selected mark are disabled; selected ones are left as
                // they are.
                if (item.isSelectedMark.enabled == false)
                {
                    item.SetActivation(false);
                }
                else
                {
                    if (GHGlobal.ShowDebugLog) { Debug.Log("item.guardianInfo.guardianID=" + item.guardianInfo.guardianID); }
                }
            }
        }
        else
        {
            for (int i = 0; i < guardianChangeBoxs.size; i++)
            {
                GuardianBox item = guardianChangeBoxs[i];

                // Re-enables only cells whose ItemCurrentType is 0, leaving cells of other types
                // as they are.
                if (item.ItemCurrentType == 0)
                {
                    item.SetActivation(true);
                }
            }
        }
    }

    /// <summary>
    /// Static because the cell list itself is static. Unity's Destroy is deferred to the end of the
    /// frame, while Release empties the list at once, so a following layout starts from an empty
    /// list.
    /// </summary>
    private static void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            foreach (GameObject box in itemBoxs)
            {
                Destroy(box);
            }

            itemBoxs.Release();
        }
    }

    /// <summary>
    /// SelectInfo_co sets this to false while the info panel loads and back to true afterwards;
    /// OnDisable also sets it to true.
    /// </summary>
    bool isListSelectOK = true; // 아이템 만들고 리스트 창에서 쓰이는 변수. 리스트에서 터치 했을 경우 창의 리스트 셋팅이 끝났으면 true, 리스트 셋팅 안했으면 false
    public bool Get_isSelectOK()
    {
        return isListSelectOK;
    }

    public void Change_isSelectOK(bool B)
    {
        isListSelectOK = B;
    }

    /// <summary>
    /// Shows a guardian's details, running the load as a coroutine on this window.
    /// </summary>
    internal void SelectInfo(long guardianUID)
    {
        StartCoroutine(SelectInfo_co(guardianUID));
    }

    /// <summary>
    /// The flag stays false for one frame before and one frame after MyGuardianInfoUI.Init,
    /// covering the whole panel update.
    /// </summary>
    IEnumerator SelectInfo_co(long guardianUID)
    {
        isListSelectOK = false;
        yield return null;
        yield return StartCoroutine(myGuardianInfoUI.Init(guardianUID, myGuardianInfoUI.transform.localPosition));
        yield return null;
        isListSelectOK = true;
    }

    /// <summary>
    /// Closes the overlap message and skill info popups if they exist, removes the close-stack
    /// entry, may switch off the guardian menu button, reloads the castle's deployed guardians,
    /// then resets the mode and preselection so the next opening starts clean.
    /// </summary>
    private void OnDisable()
    {
        if (GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.IsInitInstance) GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Close();
        isListSelectOK = true;

        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());

        if (GHSingleton<GuardianSkillInfo, GuardianSkillInfoAttribute>.IsInitInstance) GHSingleton<GuardianSkillInfo, GuardianSkillInfoAttribute>.instance.Close();

        if (listType == MyGuardianList.ListType.ComposeInit || listType == MyGuardianList.ListType.DeleteMode || listType == MyGuardianList.ListType.All || listType == MyGuardianList.ListType.Normal)// 메뉴에서 길드전, 가디언 전시 가디언 버튼을 누르면 이창이 꺼진다. 그때 전에 창이 나타나지 않도록
        {
            if (GHSingleton<MenuGuardianinfo, MenuGuardianinfoAttribute>.IsInitInstance && !GHSingleton<MenuGuardianinfo, MenuGuardianinfoAttribute>.instance.isOn) // 메시지를 뛰우기전에 가디언 정보창이 켜져있지 않다면
            {
                // Each branch needs GuardianMenu open; ComposeInit also needs that no compose ran,
                // while DeleteMode and Normal need nothing more. Setting listType to another value
                // before closing, as MessageRune and MessageSetAttacker do, skips all of this.
                if (GuardianMenu.isOn && listType == MyGuardianList.ListType.ComposeInit && isComposeExecute == false)
                {
                    MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);
                }
                else if (GuardianMenu.isOn && listType == MyGuardianList.ListType.DeleteMode)
                {
                    MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);
                }
                else if (GuardianMenu.isOn && listType == MyGuardianList.ListType.Normal)
                {
                    MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);
                }
            }
        }
        if (MenuMainCastle.instance && isInit)
        {
            MenuMainCastle.instance.LoadDeployedGuardian();
        }
        SelectSlot.Show(false);
        // Reset after all checks above have read the mode.
        listType = MyGuardianList.ListType.None;
        initGuardianUID = 0;
        isComposeExecute = false;
        // When the tutorial's current step index is 10800, closing this window satisfies that
        // step's condition.
        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 10800)
        {
            TutorialProcess.instance.CompleteCondition = true;
        }

        if (itemListDot)
        {
            itemListDot.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the new-guardian set so the next opening shows no new icons, destroys the cells and
    /// deactivates the window, which runs OnDisable; the guardian change window is then
    /// re-initialised if it exists.
    /// </summary>
    public void MessageClose()
    {
        gHGlobal.newGuardianAlarm.Clear();
        DestroyItemBox();
        gameObject.SetActive(false);

        if (GHSingleton<WindowDungeonGuardianChange, WindowDungeonGuardianChangeAttribute>.IsInitInstance)
            GHSingleton<WindowDungeonGuardianChange, WindowDungeonGuardianChangeAttribute>.instance.Init();
    }

    private void ShowPopupListCamera(ConfirmUI.QueryType quaryType)
    {
        PopupListCamera.Show(true);
    }

    /// <summary>
    /// Needs a guardian shown in the info panel; Attacker writes it to slot one and SubAttacker to
    /// slot two, other modes change no slot, and SetWindowDungeonGuardianData runs in every case.
    /// The window stays open only in material selection.
    /// </summary>
    private void MessageChange()
    {
        if (myGuardianInfoUI.guardianUID == 0)
        {
            if (GHGlobal.ShowDebugLog) { Debug.Log("가디언을 먼저 선택해야한다. 가디언을 선택하기 전까지 교체버튼을 비활성화 시키자."); }
            return;
        }

        switch (listType)
        {
            case MyGuardianList.ListType.Attacker:
                GHGlobal.windowdungeonData.guardian01UID = myGuardianInfoUI.guardianUID;
                break;
            case MyGuardianList.ListType.SubAttacker:
                GHGlobal.windowdungeonData.guardian02UID = myGuardianInfoUI.guardianUID;
                break;
        }

        GHGlobal.windowdungeonData.SetWindowDungeonGuardianData();

        if (listType != MyGuardianList.ListType.SelectComposeMaterial)
        {
            DestroyItemBox();
            gameObject.SetActive(false);
        }

        if (GHSingleton<WindowDungeonGuardianChange, WindowDungeonGuardianChangeAttribute>.IsInitInstance)
            GHSingleton<WindowDungeonGuardianChange, WindowDungeonGuardianChangeAttribute>.instance.Init();
    }

    /// <summary>
    /// Answers from deployedUIDs as it was at the last RefreshUI.
    /// </summary>
    private bool IsUsedGuardian(long guardianUID)
    {
        return deployedUIDs.Contains(guardianUID);
    }

    /// <summary>
    /// In Attacker or SubAttacker mode, zeroes that slot and sends both attacker UIDs to the
    /// server; every mode then closes the window.
    /// </summary>
    public void ExceptGuardianSlot()
    {
        //공격자 슬롯에 다른 가디언을 우연히 넣어도 제외하기 버튼을 눌러 비활성화될수 있게한다.

        switch (listType)
        {
            case MyGuardianList.ListType.Attacker:
                GHGlobal.windowdungeonData.guardian01UID = 0;
                ServerMessage.instance.SetMatchAttackGuardianInfo(GHGlobal.windowdungeonData.guardian01UID, GHGlobal.windowdungeonData.guardian02UID);
                break;
            case MyGuardianList.ListType.SubAttacker:
                GHGlobal.windowdungeonData.guardian02UID = 0;
                ServerMessage.instance.SetMatchAttackGuardianInfo(GHGlobal.windowdungeonData.guardian01UID, GHGlobal.windowdungeonData.guardian02UID);
                break;
        }
        MessageClose();
    }
    public void MessageShowSortingButton()
    {
        GuardianSortPopup.instance.Init();
    }

    /// <summary>
    /// Each sort handler rebuilds the grid with the current initGuardianUID and listType.
    /// </summary>
    public void MessageLevelSort()
    {
        StartSort(MyGuardianList.SortType.Level);
    }

    public void MessageGradeSort()
    {
        StartSort(MyGuardianList.SortType.Grade);
    }

    public void MessageAttackSort()
    {
        StartSort(MyGuardianList.SortType.Attack);
    }

    public void MessageHpSort()
    {
        StartSort(MyGuardianList.SortType.Hp);
    }

    /// <summary>
    /// Reapplies the stored sort type, which rebuilds the grid in its current order rules.
    /// </summary>
    public void MessageCurrentSort()
    {
        StartSort(currentSortTypeWhereMenuAttackMonster);
    }


    public void MessageNameSort()
    {
        StartSort(MyGuardianList.SortType.Name);
    }

    public void MessageDateSort()
    {
        StartSort(MyGuardianList.SortType.Date);
    }
    public void MessageLikeSort()
    {
        StartSort(MyGuardianList.SortType.Like);
    }
    public void MessageElementSort()
    {
        StartSort(MyGuardianList.SortType.Element);
    }
    private void StartSort(MyGuardianList.SortType sortType)
    {
        StartSort(sortType, initGuardianUID, listType);
    }

    /// <summary>
    /// Saves the choice, sorts sortedGuardianList in place and sets the align label. A sort type
    /// with no case leaves the list order unchanged and shows the generic label. List.Sort is not
    /// stable, so guardians with equal keys may change places between sorts.
    /// </summary>
    private void StartSort(MyGuardianList.SortType sortType, long guardianUID, MyGuardianList.ListType listType)
    {
        currentSortTypeWhereMenuAttackMonster = sortType;

        SelectSlot.Show(false);

        PlayerPrefs.SetInt("currentSortTypeGuardianList", (int)sortType);

        switch (sortType)
        {
            case MyGuardianList.SortType.Level:
                //강화도는 소울이 많을 수록 높게 표기해야한다
                //-> Reborn의 경우 0이므로 같이 보여야 함
                Level_Comparer levelComparer = new Level_Comparer();
                sortedGuardianList.Sort(levelComparer);
                alignText.text = GetLoc.Get("레벨");
                break;
            case MyGuardianList.SortType.Attack:
                Attack_Comparer attackComparer = new Attack_Comparer();
                sortedGuardianList.Sort(attackComparer);
                alignText.text = GetLoc.Get("공격력");
                break;
            case MyGuardianList.SortType.Hp:
                Hp_Comparer hpComparer = new Hp_Comparer();
                sortedGuardianList.Sort(hpComparer);
                alignText.text = GetLoc.Get("체력");
                break;
            case MyGuardianList.SortType.Name:
                Name_Comparer nameComparer = new Name_Comparer();
                sortedGuardianList.Sort(nameComparer);
                alignText.text = GetLoc.Get("정렬_종류");
                break;
            case MyGuardianList.SortType.Grade:
                Grade_Comparer gradeComparer = new Grade_Comparer();
                sortedGuardianList.Sort(gradeComparer);
                alignText.text = GetLoc.Get("등급");
                break;
            case MyGuardianList.SortType.Date:
                Date_Comparer dateComparer = new Date_Comparer();
                sortedGuardianList.Sort(dateComparer);
                alignText.text = GetLoc.Get("_입수");
                break;
            case MyGuardianList.SortType.Like:
                Like_Comparer likeComparer = new Like_Comparer();
                sortedGuardianList.Sort(likeComparer);
                alignText.text = GetLoc.Get("_좋아요");
                break;
            case MyGuardianList.SortType.Element:
                Element_Comparer elementComparer = new Element_Comparer();
                sortedGuardianList.Sort(elementComparer);
                alignText.text = GetLoc.Get("_Attribute");
                break;
            default:
                alignText.text = GetLoc.Get("_정렬");
                break;
        }
        PopupListCamera.Show(true);
        // An inactive window cannot run coroutines, so the grid is rebuilt only when the window is
        // active.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(RefreshUI(guardianUID, listType));
        }
    }

    internal void ToggleMaterialLikeGuardian()
    {
        guideText.text = GetLoc.Get("_가디언_판매좋아요가디언선택");

    }

    /// <summary>
    /// Set through SetSelectGuardianBox; SetLikeIcon and MessageRune use it directly, so it must be
    /// set before either runs.
    /// </summary>
    GuardianBox selectGuardianBox;

    public void SetSelectGuardianBox(GuardianBox selectGuardianBox)
    {
        this.selectGuardianBox = selectGuardianBox;
    }
    public void SetLikeIcon(bool isLike)
    {
        selectGuardianBox.SetLikeIcon(isLike);
        selectGuardianBox.isLikeGuardian = isLike;
    }
    /// <summary>
    /// Setting Rune before closing keeps OnDisable from turning off the guardian menu button. The
    /// rune inventory coroutine runs on GHGlobal because this object is deactivated by MessageClose
    /// and could not keep a coroutine running.
    /// </summary>
    void MessageRune()
    {
        listType = MyGuardianList.ListType.Rune;
        MessageClose();
        GHGlobal.instance.StartCoroutine(GHSingleton<RuneInventory, RuneInventoryAttribute>.instance.Init(selectGuardianBox.guardianInfo));
    }

    /// <summary>
    /// Setting None before closing skips OnDisable's menu-button logic; the info panel still holds
    /// the selected UID after the close, so it is read afterwards for GuardianAttacker.
    /// </summary>
    void MessageSetAttacker()
    {
        if (GHGlobal.ShowDebugLog) { Debug.Log("MessageSetAttacker: " + myGuardianInfoUI.guardianUID); }
        listType = MyGuardianList.ListType.None;
        MessageClose();
        GHSingleton<GuardianAttacker, GuardianAttackerAttribute>.instance.Init(myGuardianInfoUI.guardianUID);
    }
}
