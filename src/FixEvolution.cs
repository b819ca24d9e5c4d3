/*
 * Runs a guardian evolution screen. Init gathers the player's guardians that have an evolution
 * target and are not guild-war defenders, the mercenary or already evolved kinds, then sorts them
 * and lays them out as a grid of boxes. It then resets the info panel.
 * RefreshFixEvolutionInfoNList takes the chosen base guardian, finds up to two target monsters and
 * passes the first to RefreshFixEvolutionInfo. That method fills in the base guardian's details
 * and the gold and stone costs, and enables the compose button only when the guardian is ready and
 * affordable. The selection state set by these methods is read later by MessageFixEvolution, which
 * runs its checks and sends the request. OnEvolutionGuardianResult applies the server's reply to
 * global data and calls Init again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Definition;
using Client;
using Server;

public class FixEvolution : MonoBehaviour
{
    /// <summary>
    /// Chooses which of the two target slots gets the highlighted "boxC" background in
    /// RefreshFixEvolutionInfo; the other slot keeps "boxFA".
    /// </summary>
    private enum SelectGuardian {
        firstGuardian,
        secondGuardian
    }

    /// <summary>
    /// Rebuilt from scratch on every Init and sorted with Grade_Comparer; ArrangeMyGuardian reads
    /// it to create one box per entry.
    /// </summary>
    public List<Client.GuardianInfo> sortedGuardianList = new List<Client.GuardianInfo>();
    /// <summary>
    /// Every box cloned by ArrangeMyGuardian is added here, so DestroyBox can remove the whole grid
    /// before a rebuild or when the screen is disabled.
    /// </summary>
    public List<GuardianEvolutionBox> guardianBoxRandoms = new List<GuardianEvolutionBox>();

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so it holds the most recently awakened instance
    /// or null.
    /// </summary>
    public static FixEvolution instance;

    // GameObject for Prefab
    private Transform menuMainItemListUI;
    private Transform menuMainItemListUI2;
    private UIAnchor m_ItemBoxUIAnchor;
    private Transform menuContensUI;
    private UITexture BaseGuardianFace;
    private UISprite BaseGuardianLevelBG;
    private UILabel BaseGuardianLevel;
    private UISprite BaseGuardianStarBg;
    private UILabel BaseGuardianSkillLevel;
    private UITexture MaterialElemetal;
    private UILabel MaterialElemetalCnt;
    private UITexture MaterialElemetalBg;
    private GameObject MaterialElemetalBlack;
    private UISprite MaterialAddImage;
    private GameObject starGradeGroup;
    private GameObject guardianEvolutionItem;
    // GameObject for Prefab
    private UITexture makeTargetGuardianIcon1;
    private UITexture makeTargetGuardianIcon2;
    private UISprite makeTargetGuardianIconBg1;
    private UISprite makeTargetGuardianIconBg2;
    private TextMesh makeTargetGuardianName1;
    private TextMesh makeTargetGuardianName2;
    private GameObject makeTargetGuardian1;
    private GameObject makeTargetGuardian2;
    private UISprite arrowSprite;
    private UISprite evolutionPriceIcon;
    private UILabel evolutionPrice;
    private GameObject btnCompose;
    private Transform myGuarBigTopLeft;
    private Transform myGuarBigBottomRight;
    private Transform myGuarBigCameraInitPosTr;
    private UIViewport uIViewport;
    private UIDraggableCamera uIDraggableCamera;
    
    private Camera listCamera2;

    private GameObject evolutionInfo;
    
    // Items of My Guardians
    private Transform itemListParent;
    private Transform m_TopDot;   // Transform for UIDraggablePanel
    private Transform m_BotDot;
    private UIScrollBar itemListScrollBar;
    /// <summary>
    /// A Time.realtimeSinceStartup deadline; MessageFixEvolution drops calls that arrive before it,
    /// which gives a one-second cooldown between attempts.
    /// </summary>
    private float nextEnableTime = 0f;
    
    /// <summary>
    /// The panel shown in place of evolutionInfo when the selected guardian has no evolution
    /// target.
    /// </summary>
    private GameObject noMaterial;

    /// <summary>
    /// Set by RefreshFixEvolutionInfoNList. RefreshFixEvolutionInfo, CheckEquipedRune,
    /// MessageFixEvolution and the result handler all dereference it, so a guardian must be
    /// selected before any of them run.
    /// </summary>
    private GuardianInfo baseGuardianInfo;
    /// <summary>
    /// Set to null by ResetFixEvolutionInfo and OnDisable. MessageFixEvolution and EvolutionCB read
    /// its ID when they send the request.
    /// </summary>
    public GlobalData.GuardianAttribute makeTargetGuardian {
        get;
        set;
    }
    private GlobalData.MonsterAttribute makeGuardianMonsterAttribute;
    /// <summary>
    /// Keeps the last match of the attribute scans; when a scan finds nothing, the previous value
    /// stays.
    /// </summary>
    private int makeTargetGuardianID;
    /// <summary>
    /// Holds two monster IDs, and an unfilled slot stays 0. Null means nothing is selected, so
    /// MessageSelect1 and MessageSelect2 return without doing anything.
    /// </summary>
    private int[] makeTargetGuardianBaseIDList;
    /// <summary>
    /// The selection mark of the previously chosen box, turned off when another box is chosen.
    /// </summary>
    private UISprite beforeSelectedSprite;

    // Evolution price
    private int evolutionCost_Gold;
    /// <summary>
    /// Gold and stone costs are filled from the code table in RefreshFixEvolutionInfo only when the
    /// base star grade is in range; otherwise the earlier values remain.
    /// </summary>
    private int evolutionCost_Stone;
    private int evolution_StoneID;

    private bool isSettingPrefabs = false;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// The dots are hidden only when both were found, because SettingPrefabs may never have run.
    /// The boxes are destroyed and the target is cleared, so the next Init starts from an empty
    /// grid.
    /// </summary>
    void OnDisable()
    {
        if (TG.IsNull(m_TopDot) == false &&
            TG.IsNull(m_BotDot) == false)
        {
            m_TopDot.gameObject.SetActive(false);
            m_BotDot.gameObject.SetActive(false);
        }
        DestroyBox();

        this.makeTargetGuardian = null;
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Must run before any other method, because SettingPrefabs caches every scene reference the
    /// rest of the class uses.
    /// </summary>
    public void Init()
    {
        StagePropertie.RegisteUnload(this, false);

        // The following lines dereference the references that SettingPrefabs caches, so this call
        // has to come first.
        SettingPrefabs();
        
        m_TopDot.gameObject.SetActive(true);
        m_BotDot.gameObject.SetActive(true);
        
        uIViewport.topLeft = myGuarBigTopLeft;
        uIViewport.bottomRight = myGuarBigBottomRight;
        // Both the viewport and the item anchor use the Camera component found by TG.FindParent
        // from this transform.
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        // Moves the draggable list camera back to its start position, so a rebuilt list opens at
        // the top.
        uIDraggableCamera.transform.position = myGuarBigCameraInitPosTr.position;

        // Stone counts are refreshed here so that GetStoneCnt in RefreshFixEvolutionInfo reads
        // current values.
        GHSingleton<GuardianEvolution, GuardianEvolutionAttribute>.instance.RefreshStoneCnt();
        
        // Sort Guardian for u can get
        this.sortedGuardianList.Clear();

        // A guardian is listed only if some monster attribute names its guardianID as
        // EvolutionBaseGuardianID. It must also not be a guild-war defender or the mercenary, and
        // must not be a MonsterType.Evolution kind.
        foreach (Client.GuardianInfo guardianInfo in GHGlobal.instance.guardianInfoMap.Values)
        {
            bool _canEvolution = false;

            // The inner loop does not break, so every monster attribute is scanned for every
            // guardian; the flag ends true if any of them matches.
            foreach (GlobalData.MonsterAttribute item in GlobalData.instance.monsterAttributeMap.Values)
            {
                if (item.EvolutionBaseGuardianID == guardianInfo.guardianID)
                {
                    _canEvolution = true;
                }
            }

            bool _isGuildDefender = false;
            
            // The defender lists are keyed by user UID, so only this player's own entry is checked
            // against the guardian's itemUID.
            if (GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GHGlobal.instance.userInfo.userUID))
            {
                List<GUILDWAR_GUARDIAN> gw_guards = GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID];

                foreach (GUILDWAR_GUARDIAN gw in gw_guards)
                {
                    if (gw != null && gw.eid == guardianInfo.itemUID)
                    {
                        _isGuildDefender = true;
                    }
                }
            }

            // A myGuildWarMercenary value of 0 means no mercenary is set, so the extra check
            // prevents a match against item UID 0.
            if (GHGlobal.instance.userInfo.myGuildWarMercenary != 0 && GHGlobal.instance.userInfo.myGuildWarMercenary == guardianInfo.itemUID)
            {
                _isGuildDefender = true;
                continue;
            }

            if (_isGuildDefender)
            {
                continue;
            }

            if (_canEvolution == false)
            {
                continue;
            }

            // Guardians whose monster kind is already Evolution are left out even when an
            // evolution entry points at them.
            if (guardianInfo.monsterAttribute.MonsterKind == MonsterType.Evolution)
            {
                continue;
            }

            this.sortedGuardianList.Add(guardianInfo);
        }

        // The grade order set here is kept within each of the two placement passes in
        // ArrangeMyGuardian.
        MyGuardianList.Grade_Comparer gradeComparer = new MyGuardianList.Grade_Comparer();
        this.sortedGuardianList.Sort(gradeComparer);

        // 기존 가디언구슬 없애기
        DestroyBox();
        // 가디언 구슬 배치
        ArrangeMyGuardian();
        // 가디언 합성화면의 합성가능가디언, 합성정보(text), 재료, 합성버튼, 합성가디언정보를 초기화한다
        ResetFixEvolutionInfo();
        // 모모모드되어에재료가디언들판넬숨겨
        ViewMatericals(false);
        // ResetFixEvolutionInfo has just cleared the selection, so the second target slot and the
        // no-material panel start hidden.
        this.makeTargetGuardian2.SetActive(false);
        noMaterial.SetActive(false);

        // This object is the template that ArrangeMyGuardian clones. Each clone is activated after
        // it is created, so hiding the template leaves only the copies visible.
        this.guardianEvolutionItem.SetActive(false);
    }    

    /// <summary>
    /// Looks up scene objects by name and by child path. GameObject.Find only returns active
    /// objects, so the three menu roots must be active when Init runs.
    /// </summary>
    void SettingPrefabs()
    {
        menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        menuContensUI = GameObject.Find("MenuContentsUI").transform;
        m_ItemBoxUIAnchor = menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        guardianEvolutionItem = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuardianEvolutionItem").gameObject;
        // const parent
        myGuarBigTopLeft = menuContensUI.FindChild ("Camera/GuardianEvolutionInventoryArea/MyGuardianBig/TopLeft");
        myGuarBigBottomRight = menuContensUI.FindChild ("Camera/GuardianEvolutionInventoryArea/MyGuardianBig/BottomRight");
        myGuarBigCameraInitPosTr = menuContensUI.FindChild ("Camera/GuardianEvolutionInventoryArea/MyGuardianBig/CameraInitPos");
        uIViewport = GameObject.Find("MenuMainItemListUI2/Camera").GetComponent<UIViewport>();
        
        listCamera2 = GameObject.Find("MenuMainItemListUI2/Camera").GetComponent<Camera>();
        uIDraggableCamera = listCamera2.GetComponent<UIDraggableCamera>();

        itemListScrollBar = this.transform.FindChild ("ScrollBar").GetComponent<UIScrollBar>();

        itemListParent = menuMainItemListUI2.FindChild ("AnchorCenter/Panel/GuardianEvolutionItemList");
        m_TopDot = itemListParent.transform.FindChild ("TopDot");
        m_BotDot = itemListParent.transform.FindChild ("BotDot");
        // Places the list parent at the top-left marker, so the grid offsets used in
        // ArrangeMyGuardian start at that corner.
        itemListParent.transform.position = myGuarBigTopLeft.position;
        
        //========================//
        
        if (isSettingPrefabs == false)
        {
            BaseGuardianFace    = this.transform.FindChild("EvolutionInfo/Materials/BaseGuardian/faceIcon").GetComponent<UITexture>();
            BaseGuardianLevelBG = this.transform.FindChild("EvolutionInfo/Materials/BaseGuardian/LevelBg").GetComponent<UISprite>();
            BaseGuardianLevel   = this.transform.FindChild("EvolutionInfo/Materials/BaseGuardian/level").GetComponent<UILabel>();
            BaseGuardianStarBg  = this.transform.FindChild("EvolutionInfo/Materials/BaseGuardian/StarBg").GetComponent<UISprite>();
            BaseGuardianSkillLevel = this.transform.FindChild("EvolutionInfo/Materials/BaseGuardian/SkillLevelText").GetComponent<UILabel>();
            starGradeGroup      = this.transform.FindChild("EvolutionInfo/Materials/BaseGuardian/StarGradeGroup").gameObject;
            MaterialElemetal    = this.transform.FindChild("EvolutionInfo/Materials/ElementalStone/Elemental").GetComponent<UITexture>();
            MaterialElemetalCnt = this.transform.FindChild("EvolutionInfo/Materials/ElementalStone/ElementalCnt").GetComponent<UILabel>();
            MaterialElemetalBg  = this.transform.FindChild("EvolutionInfo/Materials/ElementalStone/ElementalBg").GetComponent<UITexture>();
            MaterialElemetalBlack = this.transform.FindChild("EvolutionInfo/Materials/ElementalStone/ElementalBlack").gameObject;
            MaterialAddImage    = this.transform.FindChild("EvolutionInfo/Materials/AddImage").GetComponent<UISprite>();
            
            makeTargetGuardian1 = this.transform.FindChild("EvolutionInfo/MakeTargetGuardian1").gameObject;
            makeTargetGuardian2	= this.transform.FindChild("EvolutionInfo/MakeTargetGuardian2").gameObject;
            
            makeTargetGuardianIcon1   = this.transform.FindChild("EvolutionInfo/MakeTargetGuardian1/MakeTargetGuardianIcon").GetComponent<UITexture>();
            makeTargetGuardianIcon2   = this.transform.FindChild("EvolutionInfo/MakeTargetGuardian2/MakeTargetGuardianIcon").GetComponent<UITexture>();
            makeTargetGuardianIconBg1 = this.transform.FindChild("EvolutionInfo/MakeTargetGuardian1/MakeTargetGuardianIconBg").GetComponent<UISprite>();
            makeTargetGuardianIconBg2 = this.transform.FindChild("EvolutionInfo/MakeTargetGuardian2/MakeTargetGuardianIconBg").GetComponent<UISprite>();
            makeTargetGuardianName1   = this.transform.FindChild("EvolutionInfo/MakeTargetGuardian1/MakeTargetGuardianName").GetComponent<TextMesh>();
            makeTargetGuardianName2   = this.transform.FindChild("EvolutionInfo/MakeTargetGuardian2/MakeTargetGuardianName").GetComponent<TextMesh>();
            
            evolutionPriceIcon = this.transform.FindChild("EvolutionInfo/EvolutionPriceIcon").GetComponent<UISprite>();
            evolutionPrice     = this.transform.FindChild("EvolutionInfo/EvolutionPrice").GetComponent<UILabel>();

            btnCompose = this.transform.FindChild("EvolutionInfo/BtnCompose").gameObject;
            
            evolutionInfo = this.transform.FindChild("EvolutionInfo").gameObject;
            noMaterial    = this.transform.FindChild("NoMaterial").gameObject;

            arrowSprite = this.transform.FindChild("EvolutionInfo/ArrowSprite").GetComponent<UISprite>();
        }

    }

    /// <summary>
    /// Converts the first target's monster ID into a guardian attribute ID by scanning for a
    /// matching GuardianBaseID, where the last match wins. It then shows that target with slot 1
    /// highlighted.
    /// </summary>
    void MessageSelect1()
    {
        if (this.makeTargetGuardianBaseIDList == null) return;

        foreach (GlobalData.GuardianAttribute _guardianInfo in GlobalData.instance.guardianCollectRateAttributeMap.Values)
        {
            if (_guardianInfo.GuardianBaseID == this.makeTargetGuardianBaseIDList[0])
            {
                this.makeTargetGuardianID = _guardianInfo.ID;
            }
        }
        
        GlobalData.GuardianAttribute _makeGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(this.makeTargetGuardianID);
        
        this.RefreshFixEvolutionInfo(_makeGuardianAttribute, SelectGuardian.firstGuardian);
    }
    
    /// <summary>
    /// Same as MessageSelect1 but for slot 2. With only one target, index 1 holds 0, so the scan
    /// matches only an attribute whose GuardianBaseID is 0; otherwise makeTargetGuardianID keeps
    /// its old value.
    /// </summary>
    void MessageSelect2()
    {
        if (this.makeTargetGuardianBaseIDList == null) return;
        
        foreach (GlobalData.GuardianAttribute _guardianInfo in GlobalData.instance.guardianCollectRateAttributeMap.Values)
        {
            if (_guardianInfo.GuardianBaseID == this.makeTargetGuardianBaseIDList[1])
            {
                this.makeTargetGuardianID = _guardianInfo.ID;
            }
        }
        
        GlobalData.GuardianAttribute _makeGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(this.makeTargetGuardianID);
        
        this.RefreshFixEvolutionInfo(_makeGuardianAttribute, SelectGuardian.secondGuardian);
    }

    /// <summary>
    /// Clears the selection, so MessageSelect1 and MessageSelect2 return early. Slot 1 is centred
    /// at (0, 16) with the single-arrow sprite and the empty icon. The price icon is dimmed and the
    /// compose button is disabled.
    /// </summary>
    void ResetFixEvolutionInfo()
    {
        this.makeTargetGuardian                 = null;
        this.makeTargetGuardianBaseIDList       = null;
        
        this.makeTargetGuardian1.transform.localPosition = new Vector3(0f, 16f, 0);
        this.makeTargetGuardianIconBg1.spriteName   = "boxC";
        this.makeTargetGuardianName1.text           = string.Empty;
        this.makeTargetGuardian2.SetActive(false);
        this.arrowSprite.spriteName = "evolutionArrow1";
        this.arrowSprite.transform.localScale = new Vector3(11f, 36f, 1f);
        this.arrowSprite.MakePixelPerfect();
        // The coroutine runs on BundleManager rather than on this object, so the texture load
        // continues even if this object is deactivated.
        BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (this.makeTargetGuardianIcon1, "emptyGuardian", StagePropertie.AlphaTest, false));
        this.evolutionPriceIcon.color   = UIColor.tr20;
        this.evolutionPrice.text        = string.Empty;

        SetBtnState(this.btnCompose, false);
    }

	/// <summary>
	/// Creates one box per sorted guardian in a four-column grid. A box's position comes from its
	/// overall placement count, and the scrollbar and bottom dot are sized from the last row used.
	/// </summary>
	private void ArrangeMyGuardian()
	{
		int _guardianCount = 0;
		int _posX = 0;
		int _posY = 0;
        int _scrollHeight = 0;

        // [   2015-1-15 : 진화 불가능한 가디언이 뒤로 가도록 한다.  ] +=
        bool _isScroll = this.sortedGuardianList.Count > 16;
        // A zero x scale on the draggable camera limits dragging to the vertical axis.
        this.uIDraggableCamera.scale = new Vector2(0f, 1f);
        
        // [    가능한 가디언이 먼저 왔으면 하는 요청이 있어 순서를 변경함    ] 
        bool _bool3 = false;

        // Runs two passes. In the first, _bool3 is true and only guardians at MaxLV with skillLev
        // 5 are placed; the second places all the others. Every guardian lands in exactly one
        // pass, and ready ones come first.
        for (int i = 0; i <2; i++)
        {
            _bool3 = !_bool3;


            for (int j = 0; j < this.sortedGuardianList.Count; j++)
            {
                Client.GuardianInfo _guardianInfo2 = this.sortedGuardianList[j];

                GlobalData.GuardianAttribute _guardianAttribute2 = GlobalData.GetGuardianAttributeByGuardianID(_guardianInfo2.guardianID);
                
                if (_bool3)
                {
                    if (_guardianAttribute2.MaxLV != _guardianInfo2.lev || _guardianInfo2.skillLev != 5) continue;
                }
                else
                {
                    if (_guardianAttribute2.MaxLV == _guardianInfo2.lev && _guardianInfo2.skillLev == 5) continue;
                }
                
                // Worked example: the sixth box has _guardianCount 5, which gives column 1 and row
                // 1, so its local position is (1*95+43, -94*1-18) = (138, -112).
                _posX = _guardianCount % 4;
                _posY = _guardianCount / 4;

                GameObject _item = (GameObject)TG.Instantiate(guardianEvolutionItem);
                // Naming each clone with its placement count keeps sibling names unique.
                _item.name = string.Format("{0}{1}", guardianEvolutionItem.name, _guardianCount);
                _item.transform.parent = this.itemListParent.transform;
                _item.transform.localPosition = new Vector3(_posX * 95 + 43f, -94 * _posY - 18, 0f);
                _item.transform.localScale = Vector3.one;
                _item.SetActive(true);

                GuardianEvolutionBox _guardianBox = _item.GetComponent<GuardianEvolutionBox>();

                _guardianBox.InitGuardianInfo(_guardianInfo2, false, _isScroll);
                guardianBoxRandoms.Add(_guardianBox);

                _guardianCount++;
            }
        }
        // After both passes _posY is the last row index, (count-1)/4. For example, 9 guardians end
        // on row 2, so the scroll height is 188. An empty list hides the scrollbar and leaves
        // _posY at 0.
        if (this.sortedGuardianList.Count == 0)
        {
            this.itemListScrollBar.gameObject.SetActive(false);
        }
        else
        {
            this.itemListScrollBar.gameObject.SetActive(true);
            _scrollHeight = 94 * _posY;
            
            ScrollPosition _scroll = this.itemListScrollBar.GetComponent<ScrollPosition>();
            _scroll.SetScrollbarSize((float)_scrollHeight, this.itemListScrollBar, myGuarBigTopLeft, myGuarBigBottomRight);
            _scroll.InitHeight(this.itemListParent.position.y, _scrollHeight, this.uIViewport);
        }
        this.m_TopDot.localPosition = new Vector3 (0, 0, 0);
        // 밑 좌표 결정
        this.m_BotDot.localPosition = new Vector3 (0, -94 * _posY-18, 0);
	}
    
    /// <summary>
    /// Handles the choice of a base guardian. It moves the selection mark, collects the monster IDs
    /// whose EvolutionBaseGuardianID equals the base attribute ID, maps the first to a guardian
    /// attribute and shows one or two target slots. It then fills in the material and cost panel
    /// through RefreshFixEvolutionInfo.
    /// </summary>
    public void RefreshFixEvolutionInfoNList(GuardianInfo _baseGuardianInfo, GlobalData.GuardianAttribute _baseGuardianAttribute, UISprite _isSelectedMark)
    {
        // [ 2014-9-21 가디언선택창 버튼UI변경이 필요해  || isSelectedMark 을 넘겨 UISprite를 받아 활성화시끼째. 불필요함으로쎄인하다 ]
        if (this.beforeSelectedSprite != null)
        {
            this.beforeSelectedSprite.enabled = false;
        }

        // The array has two slots, so at most two matching monsters can be stored; a third match
        // would throw IndexOutOfRangeException.
        this.makeTargetGuardianBaseIDList = new int[2];
        this.baseGuardianInfo = _baseGuardianInfo;
        
        this.beforeSelectedSprite = _isSelectedMark;
        this.beforeSelectedSprite.enabled = true;

        int _optionCnt = 0;

        foreach (GlobalData.MonsterAttribute _monsterAttribute in GlobalData.instance.monsterAttributeMap.Values)
        {
            if (_monsterAttribute.EvolutionBaseGuardianID == _baseGuardianAttribute.ID)
            {
                this.makeTargetGuardianBaseIDList[_optionCnt] = _monsterAttribute.Id;
                _optionCnt++;
            }
        }
        
        // Monster IDs are matched against GuardianBaseID to find the guardian attribute ID; if
        // several match, the last one wins.
        foreach (GlobalData.GuardianAttribute _guardianInfo in GlobalData.instance.guardianCollectRateAttributeMap.Values)
        {
            if (_guardianInfo.GuardianBaseID == this.makeTargetGuardianBaseIDList[0])
            {
                this.makeTargetGuardianID = _guardianInfo.ID;
            }
        }

        // [ Make GuardianAttribute ]
        this.makeTargetGuardian = GlobalData.GetGuardianAttributeByGuardianID(this.makeTargetGuardianID);

        // [ 모 모드에서 모가 없거나 가능한 가 안들어 가는 오류를 잡음 ] +=
        if (this.makeTargetGuardianBaseIDList[0] == 0)
        {
            this.evolutionInfo.SetActive (false);
            this.noMaterial.SetActive (true);
            this.evolutionInfo.SetActive (false);
            return;
        }

        // [ 가디언을 진화시킬 수 있음 ] -+-
        this.evolutionInfo.SetActive(true);
        this.noMaterial.SetActive(false);

        // The monster attribute map is keyed by the target's GuardianBaseID, which is the same ID
        // stored in makeTargetGuardianBaseIDList.
        this.makeGuardianMonsterAttribute = GlobalData.instance.monsterAttributeMap[this.makeTargetGuardian.GuardianBaseID];

        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.makeTargetGuardianIcon1, this.makeGuardianMonsterAttribute.IconIndex, StagePropertie.AlphaTest, false));
        this.makeTargetGuardianIcon1.GetComponent<PreviewGuardianInfo>().guardianId = this.makeTargetGuardian.ID;
        makeTargetGuardianName1.text = GetLoc.Get(this.makeGuardianMonsterAttribute.Name);
        // With two targets, slot 1 shifts to x = -115 and slot 2 appears with the wide arrow. With
        // one target, slot 1 returns to the centre position used by ResetFixEvolutionInfo.
        if (_optionCnt == 2)
        {
            this.makeTargetGuardian2.SetActive(true);
            this.makeTargetGuardian1.transform.localPosition = new Vector3(-115f, 16f, 0);
            this.arrowSprite.spriteName = "evolutionArrow2";
            this.arrowSprite.transform.localScale = new Vector3(236f, 36f, 1f);
            this.arrowSprite.MakePixelPerfect();

            int makeTargetGuardianID2 = 0;
            foreach (GlobalData.GuardianAttribute _guardianInfo in GlobalData.instance.guardianCollectRateAttributeMap.Values)
            {
                if (_guardianInfo.GuardianBaseID == this.makeTargetGuardianBaseIDList[1])
                    makeTargetGuardianID2 = _guardianInfo.ID;
            }

            GlobalData.GuardianAttribute _makeGuardianAttribute2 = GlobalData.GetGuardianAttributeByGuardianID(makeTargetGuardianID2);
            GlobalData.MonsterAttribute _makeGuardianMonsterAttribute2 = GlobalData.instance.monsterAttributeMap[_makeGuardianAttribute2.GuardianBaseID];

            BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (this.makeTargetGuardianIcon2, _makeGuardianMonsterAttribute2.IconIndex, StagePropertie.AlphaTest, false));
            this.makeTargetGuardianIcon2.GetComponent<PreviewGuardianInfo>().guardianId = _makeGuardianAttribute2.ID;
            makeTargetGuardianName2.text = GetLoc.Get(_makeGuardianMonsterAttribute2.Name);
        }
        else
        {
            this.makeTargetGuardian2.SetActive(false);
            this.makeTargetGuardian1.transform.localPosition = new Vector3(0f, 16f, 0f);
            this.arrowSprite.spriteName = "evolutionArrow1";
            this.arrowSprite.transform.localScale = new Vector3(11f, 36f, 1f);
            this.arrowSprite.MakePixelPerfect();

            this.makeTargetGuardianIconBg1.spriteName = "boxC";
        }

        // The first target is always preselected after a new base guardian is chosen.
        this.RefreshFixEvolutionInfo(this.makeTargetGuardian, SelectGuardian.firstGuardian);
    }
    
    //기존의 OneKindFixMode(), TwoKindsFixMode() 이 호출 처리한 함수
    private void RefreshFixEvolutionInfo(GlobalData.GuardianAttribute makeTargetGuardian, SelectGuardian selectGuardian)
    {
        this.ViewMatericals(true);

        bool isMaterialGuardianReady = false;  // 합성에 필요한 2마리 가디언이 모두 만렙인가?
        bool isHaveComposeStone = false;       // 합성에 필요한 속성석을 보유했는가?

        // MaxLV comes from the base guardian's own attribute entry, not the target's.
        int maxLevel = GlobalData.instance.guardianCollectRateAttributeMap[baseGuardianInfo.guardianID].MaxLV;
        
        this.makeTargetGuardian = makeTargetGuardian;
        this.makeGuardianMonsterAttribute = GlobalData.instance.monsterAttributeMap[makeTargetGuardian.GuardianBaseID];

        GlobalData.GuardianAttribute _baseGuardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(baseGuardianInfo.guardianID);

        if (baseGuardianInfo.lev >= maxLevel && baseGuardianInfo.skillLev == 5)
            isMaterialGuardianReady = true;

        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.BaseGuardianFace, this.baseGuardianInfo.monsterAttribute.IconIndex, StagePropertie.AlphaTest, false));
        this.BaseGuardianLevel.text = string.Format("{0}", this.baseGuardianInfo.lev);

        // The label shows one less than skillLev: skillLev 1 shows nothing, and skillLev 5 shows
        // "+4".
        int skillLevel = baseGuardianInfo.skillLev - 1;
        if (skillLevel > 0)
            BaseGuardianSkillLevel.text = string.Format("+{0}", skillLevel);
        else
            BaseGuardianSkillLevel.text = string.Empty;
        
        // The star group is looked up again if its cached reference is missing, because
        // SetGuardianBoxEtcInfo writes into it next.
        if (this.starGradeGroup == null)
        {
            this.starGradeGroup = this.transform.FindChild("EvolutionInfo/Materials/BaseGuardian/StarGradeGroup").gameObject;
        }
        
		GHGlobal.instance.SetGuardianBoxEtcInfo(null, _baseGuardianAttribute, this.starGradeGroup, this.baseGuardianInfo.awakeLev);
        
		GHGlobal.ChangeLevelBgColor(ref _baseGuardianAttribute, ref this.BaseGuardianLevelBG);

        /************************************************************************/
        /* Compare Costs
        /************************************************************************/
        int haveGoldQty = GHGlobal.instance.UserGold;              // 가지고있는 골드
        // The stone kind depends on the target's AttributeType; the same type gives the item ID
        // stored in evolution_StoneID for later checks and the result handler.
        int haveStoneQty = GHSingleton<GuardianEvolution, GuardianEvolutionAttribute>.instance.GetStoneCnt(makeTargetGuardian.AttributeType);// 가지고 있는 속성석 개수

        evolution_StoneID = GHGlobal.instance.GetStoneID(makeTargetGuardian.AttributeType);

        GlobalData.NormalItemAttribute _makeElementalAttribute = GlobalData.instance.GetItemAttribute(evolution_StoneID);

        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.MaterialElemetal, _makeElementalAttribute.IconIndex, StagePropertie.AlphaTest, false));
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.MaterialElemetalBg, "Icon_Blank", StagePropertie.AlphaTest, false));

        // StarGrade 1 to 5 maps to table index 0 to 4; for example, StarGrade 3 reads the third
        // entry of both cost lists. Out of range, only a log is written, isHaveComposeStone stays
        // false and the button stays disabled.
        int _gradeIndex = _baseGuardianAttribute.StarGrade - 1;

        // Check for Over Array index
        if (_gradeIndex >= 0 && _gradeIndex < 5)
        {
            this.evolutionCost_Stone = int.Parse( CodeMGR.GetCode("AttributeStone", "NeedAttributeStone", true)[_gradeIndex]);
            this.evolutionCost_Gold  = int.Parse( CodeMGR.GetCode("AttributeStone", "NeedGold", true)[_gradeIndex]);

            bool _isEnoughStones  = haveStoneQty >= this.evolutionCost_Stone;      // Is Player have enough stone?
            bool _isEnoughGold    = haveGoldQty  >= this.evolutionCost_Gold;   // Is Player have enough gold?

            if (_isEnoughStones == true && _isEnoughGold == true) // Can evolve guardian if has both of stone needed and qty
                isHaveComposeStone = true;

            // The black overlay covers the stone icon only when the stones held fall short of the
            // cost.
            this.MaterialElemetalBlack.SetActive(!_isEnoughStones);
            this.evolutionPrice.color = _isEnoughGold ? UIColor.Yellow : UIColor.YellowTr;
            this.evolutionPriceIcon.color = _isEnoughGold ? UIColor.white : UIColor.tr20;
            // The "n0" format adds digit grouping with no decimals, so 12000 shows as "12,000" in
            // cultures that group with commas.
            evolutionPrice.text = string.Format("{0:n0}", this.evolutionCost_Gold);

            MaterialElemetalCnt.text = string.Format("{0}", this.evolutionCost_Stone);
        }
        else
        {
            Debug.Log("Over AttributeStone Code Table Range - Check Code Table");
        }

        this.makeTargetGuardianIcon1.shader = StagePropertie.AlphaTest;
        this.makeTargetGuardianIcon2.shader = StagePropertie.AlphaTest;

        // Both backgrounds are reset first so that only the chosen slot ends with "boxC".
        this.makeTargetGuardianIconBg1.spriteName = "boxFA";
        this.makeTargetGuardianIconBg2.spriteName = "boxFA";

        if (selectGuardian == SelectGuardian.firstGuardian)
        {
            this.makeTargetGuardianIconBg1.spriteName = "boxC";
        }
        else
        {
            this.makeTargetGuardianIconBg2.spriteName = "boxC";
        }


        SetBtnState(this.btnCompose, (isMaterialGuardianReady && isHaveComposeStone)? true : false);
    }

    /// <summary>
    /// Expects the button to have children named Background, Icon and Text plus a Collider. Turning
    /// the collider off is what actually blocks clicks; the colours only show the state.
    /// </summary>
    private void SetBtnState(GameObject btn, bool isOn)
    {
        btn.transform.FindChild("Background").GetComponent<UISprite>().color = (!isOn) ? UIColor.tr20 : Color.white;
        btn.transform.FindChild("Icon").GetComponent<UISprite>().color       = (!isOn) ? UIColor.tr20 : Color.white;
        btn.transform.FindChild("Text").GetComponent<MaterialConfig>().ChangeFontColor( (!isOn) ? UIColor.inactiveBtnText : UIColor.activeBtnText );
        btn.GetComponent<Collider>().enabled   = (!isOn) ? false : true;
    }


    /// <summary>
    /// Checks that the component is enabled and that the cooldown has passed. It then checks gold,
    /// stones, crusader placement and equipped runes, in that order, showing a dialog and stopping
    /// at the first failure, and otherwise sends the evolution request.
    /// </summary>
    void MessageFixEvolution()
    {
        if (enabled == false)
            return;
        
        if (nextEnableTime > Time.realtimeSinceStartup)
            return;

        // The deadline is set before the resource checks, so a rejected attempt also starts the
        // one-second cooldown.
        nextEnableTime = Time.realtimeSinceStartup + 1f;
        
        // 1-1. Check enough gold
        if (evolutionCost_Gold > GHGlobal.instance.userInfo.Gold)
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(OnNeedMoneyConfirmCB, GetLoc.Get("골드 부족"), GetLoc.Get("골드 부족_상점유도"), Modalable.ModalType.Modal);
            return;
        }
        
        // 1-2. Check enough stone
        if (evolutionCost_Stone > GHGlobal.instance.isHadItemsCount_Slow(evolution_StoneID))
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("진화시속성석부족_내용"), Modalable.ModalType.Modal);
            return;
        }

        // [ 성전에 진화시키려는 가디언이 있으면 못하게한다  .성전:배치가디언_진화불가  ] +-
        if (CrusaderModeManager.instance.IsHaveBaseGuardian(this.baseGuardianInfo.itemUID))
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("성전배치가디언_진화불가"), Modalable.ModalType.Modal);
            return;
        }

        // [ 2016-5-5 : 룬을 착용한상태면 진화시킬수 없다 ] ++
        if( CheckEquipedRune() )
        {
            // [ 진화시 착용한 룬가방이동 /타이틀, 진화시 착용한 룬가방이동 /내용 ]
            ConfirmUI.ShowOnlyConfirm(EvolutionCB, GetLoc.Get("진화시착용한룬가방으로이동_타이틀"), GetLoc.Get("진화시착용한룬가방으로이동_내용"), Modalable.ModalType.Modal);
            return;
        }

        // Sends the target guardian ID and the base guardian's item UID; the reply is handled by
        // OnEvolutionGuardianResult.
        ServerMessage.instance.EvolutionGuardian(
            makeTargetGuardian.ID, 
            baseGuardianInfo.itemUID, 
            Protocol.CGNETMESSAGE_RESULT_EVOLUTION_GUARDIAN, 
            OnEvolutionGuardianResult
        );
    }

    /// <summary>
    /// Returns true when any of the four rune slots holds a non-zero item ID.
    /// </summary>
    private bool CheckEquipedRune()
    {
        if( this.baseGuardianInfo.runeEid1 != 0 || 
            this.baseGuardianInfo.runeEid2 != 0 ||
            this.baseGuardianInfo.runeEid3 != 0 ||
            this.baseGuardianInfo.runeEid4 != 0 
          )
            return true;

        return false;
    }

    /// <summary>
    /// Only a Yes answer opens the gold purchase window; any other answer does nothing.
    /// </summary>
    private void OnNeedMoneyConfirmCB(ConfirmUI.QueryType queryType)
    {
        switch (queryType)
        {
        case ConfirmUI.QueryType.Yes:
            CashBuyWindow.Show(REWARD_TYPE.eREWARD_GOLD);
            break;
        }
    }
    
    /// <summary>
    /// Sends the same request as MessageFixEvolution and does not look at queryType.
    /// </summary>
    private void EvolutionCB(ConfirmUI.QueryType queryType)
    {
        ServerMessage.instance.EvolutionGuardian(
            makeTargetGuardian.ID, 
            baseGuardianInfo.itemUID, 
            Protocol.CGNETMESSAGE_RESULT_EVOLUTION_GUARDIAN, 
            OnEvolutionGuardianResult
        );
    }

    /// <summary>
    /// An nResult of 1 means success; any other value is shown as an error code and leaves all
    /// local data unchanged. On success, gold, stones, the guardian map, deployment slots, match
    /// entries and quest progress are updated, the result effect and a possible chat notice follow,
    /// and the screen is rebuilt.
    /// </summary>
    private void OnEvolutionGuardianResult(byte[] receiveByte)
    {
        Debug.Log("OnEvolutionGuardianResult");
        MsgStruct.SMESSAGE_RESULT_EVOLUTION_GUARDIAN _receivePacket = new MsgStruct.SMESSAGE_RESULT_EVOLUTION_GUARDIAN(receiveByte);
        
        // Check for error
        if (_receivePacket.nResult != 1)
        {
            ConfirmUI.ShowOnlyConfirm(GHGlobal.ErrorComfirmCB, GetLoc.Get("에러"), string.Format ("Error : {0}", _receivePacket.nResult), Modalable.ModalType.Modal);
            return;
        }

        long _evolutiongGuardianUID     = _receivePacket.eidGuardian;
        int _evolutiongGuardianID       = _receivePacket.cidGuardian;
        // The UID the server reports as the base material is the entry removed from the guardian
        // map below.
        long _evolutionMaterialGuardianUID = _receivePacket.eidBaseMaterial;
        
        // Change gold that holding
        GHGlobal.instance.UserGold      = _receivePacket.nTotalGold;

        // Change stone that holding
        GHSingleton<GuardianEvolution, GuardianEvolutionAttribute>.instance.SetStoneCnt(evolution_StoneID, _receivePacket.nTotalStone);
        GHSingleton<GuardianEvolution, GuardianEvolutionAttribute>.instance.RefreshStoneCnt();
        
        // move evolutiongGuardian to guardianInfoMap
        GHGlobal.instance.guardianInfoMap.RemoveGuardian(_evolutionMaterialGuardianUID);
        // 합성UI init
		ResetFixEvolutionInfo();
		
        // ResetFixEvolutionInfo leaves baseGuardianInfo untouched, so the following steps can
        // still read the old guardian's UID and ID after the UI has been reset.
        GHGlobal.instance.guardianInfoMap.AddGuardian(new GuardianInfo(_evolutiongGuardianUID, _evolutiongGuardianID, 1, 1, 0));
        
        Debug.Log(String.Format ("baseGuardianUID = {0}, subAttackGuardianUID = {1}, attackGuardianUID = {2}", baseGuardianInfo.itemUID, GHGlobal.instance.userInfo.subAttackGuardianUID, GHGlobal.instance.userInfo.attackGuardianUID));
        
        // If the evolved guardian was deployed, its slot now points at the new UID. Each slot is
        // checked on its own, so LoadDeployedGuardian can run twice.
        if (GHGlobal.instance.userInfo.attackGuardianUID == baseGuardianInfo.itemUID)
        {
			GHGlobal.instance.userInfo.attackGuardianUID = _evolutiongGuardianUID;
			if (MenuMainCastle.instance != null)
			{
				MenuMainCastle.instance.LoadDeployedGuardian();
			}
		}
        
        if (GHGlobal.instance.userInfo.subAttackGuardianUID == baseGuardianInfo.itemUID)
        {
			GHGlobal.instance.userInfo.subAttackGuardianUID = _evolutiongGuardianUID;
			if (MenuMainCastle.instance != null)
			{
				MenuMainCastle.instance.LoadDeployedGuardian();
			}
		}
        
        // The match entry is moved from the old UID key to the new UID, keeping its index, so the
        // order in the match lineup is preserved.
        if (GHGlobal.instance.userInfo.myMatchGuardianInfoMap.ContainsKey(baseGuardianInfo.itemUID))
        {
            MyMatchGuardianInfo _myMatchGuardianInfo = GHGlobal.instance.userInfo.myMatchGuardianInfoMap[baseGuardianInfo.itemUID];
            MyMatchGuardianInfo _newMyMatchGuardianInfo = new MyMatchGuardianInfo(
                _evolutiongGuardianID, 
                _evolutiongGuardianUID, 
                _myMatchGuardianInfo.index
            );

            GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Remove(baseGuardianInfo.itemUID);
            GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Add(_evolutiongGuardianUID, _newMyMatchGuardianInfo);
        }
		
        // [ 가디언 진화성공 퀘스트조건  ]
        if (GHGlobal.instance.userInfo.mainQuestInfo.highEvolutionComplete.IngQuest())
        {
            // The new guardian's star grade minus one is compared with the quest category; for
            // example, a StarGrade 4 result counts toward category 3.
            int makeTargetStarGrade = GlobalData.instance.guardianCollectRateAttributeMap[_evolutiongGuardianID].StarGrade - 1;

            if (GHGlobal.instance.userInfo.mainQuestInfo.highEvolutionComplete.CategoryType == makeTargetStarGrade)
                GHGlobal.instance.userInfo.mainQuestInfo.highEvolutionComplete.ProgressValue += 1;
        }
		
        // [ 가디언 진화연출  ]
        GHSingleton<GuardianEvolutionResult, GuardianEvolutionResultAttribute>.instance.GuardianUpgradeEvolution(_evolutiongGuardianID, evolution_StoneID);

        // [ 진화했을 때 채팅창에 안내 ]
        {
            // A chat notice goes out only when the new monster's star grade from
            // monsterStarGradeMap is above 4. It includes the nickname, the old grade and name,
            // and the new grade and name.
            int _newGuardianID = GlobalData.GetGuardianAttributeByGuardianID(_evolutiongGuardianID).GuardianBaseID;

            if (GlobalData.instance.monsterStarGradeMap.ContainsKey(_newGuardianID) == true)
            {
                int _newGuardianStarGrade = GlobalData.instance.monsterStarGradeMap[_newGuardianID];

                if (4 < _newGuardianStarGrade)
                {
                    int _oldGuardianID = GlobalData.instance.guardianCollectRateAttributeMap[this.baseGuardianInfo.guardianID].GuardianBaseID;

                    string _message = string.Format(GetLoc.Get("채팅알림_진화고급가디언획득"), GHGlobal.instance.userInfo.nickName, GlobalData.instance.guardianCollectRateAttributeMap[this.baseGuardianInfo.guardianID].StarGrade, GetLoc.Get(GlobalData.instance.monsterAttributeMap[_oldGuardianID].Name)
                        , _newGuardianStarGrade, GetLoc.Get(GlobalData.instance.monsterAttributeMap[_newGuardianID].Name));
                    
                    ServerMessage.instance.SendChatMessage(_message, 1);
                }
            }
        }
		
        // Init rebuilds the list from the updated guardian map, so the consumed guardian
        // disappears and the new one is considered.
        Init();
    }
    
    /// <summary>
    /// Init and the early path hide these widgets, and RefreshFixEvolutionInfo shows them once a
    /// target has been resolved.
    /// </summary>
    private void ViewMatericals(bool b)
    {
        // "false" - [ 가디언진화 UI 수정 ]
        this.BaseGuardianFace.gameObject.SetActive(b);         
        this.BaseGuardianLevelBG.gameObject.SetActive(b);      
        this.BaseGuardianLevel.gameObject.SetActive(b);        
        this.BaseGuardianSkillLevel.gameObject.SetActive(b);
        this.MaterialElemetal.gameObject.SetActive(b);         
        this.MaterialElemetalCnt.gameObject.SetActive(b);   
        this.MaterialAddImage.gameObject.SetActive(b);         
        this.BaseGuardianStarBg.gameObject.SetActive(b);       
        this.MaterialElemetalBg.gameObject.SetActive(b);
        this.MaterialElemetalBlack.gameObject.SetActive(b);
        this.starGradeGroup.gameObject.SetActive(b);
    }

    //Destroy
    private void DestroyBox()
    {
        // The TG.IsNull checks skip boxes whose objects are already gone. Unity's Destroy takes
        // effect at the end of the frame, and the list is cleared right away so the next
        // arrangement starts empty.
        for (int i = 0; i < this.guardianBoxRandoms.Count; i++)
        {
            if (TG.IsNull(this.guardianBoxRandoms[i]).Equals(false) &&
                TG.IsNull(this.guardianBoxRandoms[i].gameObject).Equals(false))
            {
                Destroy(this.guardianBoxRandoms[i].gameObject);
            }
        }

        this.guardianBoxRandoms.Clear();
    }
}
