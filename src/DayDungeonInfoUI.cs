/*
 * Drives the day-dungeon entry panel: it shows today's weekday tab, sorts the given dungeon IDs
 * into normal, hard and elite tiers, and rebuilds the row of catchable-monster icons for the
 * selected tier. Init must run first, because it calls SettingPrefabs to resolve the child widgets
 * and sets isSettingPrefab, and Update does nothing until then. Selecting a tier goes through
 * RefreshUI, which sets m_SelectMapID; the stamina check, the reward text and MessageEnterStage
 * all read that ID afterwards. Per-class entry counts come from GHGlobal class attributes, and a
 * refill goes to the server with OnStaminaRefillResult as the reply handler. Closing is registered
 * on GHGlobal's closer stack, so a back action calls MessageClose.
 */
#region

using System;
using Data;
using Server;
using static Server.DataType;
using static Server.MsgStruct;
using Client;
using static Definition;
using UnityEngine;

#endregion

/// <summary>
///     요일 던전 정보 UI
/// </summary>
public class DayDungeonInfoUI : GHSingleton<DayDungeonInfoUI, DayDungeonInfoUIAttribute>
{
    // 공통으로 쓰이는 Prefabs
    private Transform m_menuMainItemListUI;
    /// <summary>
    /// Shared list and popup roots, looked up by global object name on every SettingPrefabs call;
    /// the monster icon row and its camera live under them, not under this panel.
    /// </summary>
    private Transform m_menuAttackMonsterPopUpUI;

    //요일 던전 매터리얼 변경용 
    private UITexture m_MondayBG;
    /// <summary>
    /// Background, element image and label for each weekday tab; DayTapEffectReset dims all seven
    /// and then lights the one for today.
    /// </summary>
    private UITexture m_TuesdayBG;
    private UITexture m_WednesdayBG;
    private UITexture m_ThursdayBG;
    private UITexture m_FridayBG;
    private UITexture m_SaturdayBG;
    private UITexture m_SundayBG;

    private UITexture m_MondayImage;
    private UITexture m_TuesdayImage;
    private UITexture m_WednesdayImage;
    private UITexture m_ThursdayImage;
    private UITexture m_FridayImage;
    private UITexture m_SaturdayImage;
    private UITexture m_SundayImage;

    private UILabel m_lblMonday;
    private UILabel m_lblTuesday;
    private UILabel m_lblWednesday;
    private UILabel m_lblThursday;
    private UILabel m_lblFriday;
    private UILabel m_lblSaturday;
    private UILabel m_lblSunday;
    /// <summary>
    /// Selection frame that is re-parented under today's tab.
    /// </summary>
    private UISprite m_TapSelectSlot;

    // 스테이지 정보 표시
    private UILabel m_lblStageName;
    private UILabel m_lblLimitLev;
    private UILabel m_lblRewardCnt;

    //캐릭터별로 사용 횟수 표시
    private UITexture m_WarriorIcon;
    /// <summary>
    /// Each class has a normal icon and a gray icon, and SetDayDungeonStaminaCnt shows exactly one
    /// of the pair depending on whether that class has entries left.
    /// </summary>
    private UITexture m_ArcherIcon;
    private UITexture m_MagicianIcon;

    private UITexture m_WarriorIcon_Gray;
    private UITexture m_ArcherIcon_Gray;
    private UITexture m_MagicianIcon_Gray;
    private UILabel m_lblWarriorCnt;
    private UILabel m_lblArcherCnt;
    private UILabel m_lblMagicianCnt;

    private UILabel m_lblTime;

    // 리필 버튼
    private UISprite m_WarriorRefill;
    /// <summary>
    /// Refill buttons, shown only when that class's day-dungeon count is zero.
    /// </summary>
    private UISprite m_ArcherRefill;
    private UISprite m_MagicianRefill;

    // 입장 비용 정보
    private UISprite m_spriteStamina;
    private UILabel m_lblStaminaCnt;

    //Tap Button
    private GameObject m_Normal;
    /// <summary>
    /// Difficulty tab roots are shown or hidden by Init according to which tiers the dungeon list
    /// contains; the BG and Name sprites are restyled by RefreshUI.
    /// </summary>
    private UISprite m_NormalBG;
    private UISprite m_NormalName;
    private GameObject m_Hard;
    private UISprite m_HardBG;
    private UISprite m_HardName;
    private GameObject m_Elite;
    private UISprite m_EliteBG;
    private UISprite m_EliteName;

    // GuardianListUI
    private UIDraggableCamera m_UIDraggableCamera;
    private UIViewport m_UIViewport;
    /// <summary>
    /// Bounds and start position for the draggable icon strip, taken from the shared popup rather
    /// than this panel.
    /// </summary>
    private Transform m_CameraInitPosTr;
    private Transform m_TopLeft;
    private Transform m_BottomRight;
    private Transform m_itemListParent;
    private GameObject m_ItemBox;

    private UIAnchor m_ItemBoxUIAnchor;
    /// <summary>
    /// Icon boxes cloned for the current tier; ItemBoxClear destroys them all before each rebuild
    /// and on close.
    /// </summary>
    private BetterList<GameObject> m_ItemBoxList;

    /// <summary>
    /// Dungeon ID currently shown; it is the key for the stamina cost, the level colour and
    /// MessageEnterStage.
    /// </summary>
    private int m_SelectMapID;

    //Message에서 쓰이는 전역변수
    private int m_NormalDayDungeonID;
    /// <summary>
    /// One dungeon ID per tier, filled by Init. They are never reset, so a tier missing from a
    /// later Init call keeps the ID from an earlier call. The normal ID is also the key under which
    /// the last chosen difficulty is stored.
    /// </summary>
    private int m_HardDayDungeonID;
    private int m_EliteDayDungeonID;

    /// <summary>
    /// Set once the panel's own children are resolved; SettingPrefabs uses it to skip that work,
    /// and Update uses it to wait for Init.
    /// </summary>
    private bool isSettingPrefab;

    /// <summary>
    ///     OnEnable
    /// </summary>
    private void OnEnable()
    {
        // When the stage is not started the panel opens without the scale tween and without a
        // closer entry, so a back action does not reach MessageClose.
        if (StagePropertie.instance.StageStart == false)
            return;

        GHGlobal.UIScaleTween(gameObject);

        // The closer is keyed by this object's instance ID, and OnDisable removes the entry by the
        // same key, so each open adds one entry and each disable removes it.
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.tr = transform;
        closer.closeFn = MessageClose;
        GHGlobal.PushUiCloserStack(closer);

        if (GHGlobal.instance != null)
            GHGlobal.instance.Set_isAttackMenuBack(false);
    }

    /// <summary>
    ///     OnDisable
    /// </summary>
    private void OnDisable()
    {
        // Runs however the panel was hidden, either through MessageClose or through
        // MessageEnterStage, so the closer stack never keeps a stale entry for this panel.
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }
    

    /// <summary>
    ///     OnDestroy
    /// </summary>
    private void OnDestroy()
    {
        if (m_instance == this)
            instance = null;

        // Destroys the cloned icon boxes, which sit under the shared list parent and not under
        // this object, so destroying the panel alone would leave them in place.
        ItemBoxClear();
        m_ItemBoxList.Release();
    }

    /// <summary>
    ///     MessageClose
    /// </summary>
    public void MessageClose()
    {
        // Icons are cleared before hiding because they belong to the shared list UI and would
        // otherwise stay visible there.
        ItemBoxClear();
        m_ItemBoxList.Release();

        if (GHGlobal.instance)
            GHGlobal.instance.Set_isAttackMenuBack(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    ///     SettingPrefabs
    /// </summary>
    private void SettingPrefabs()
    {
        // GameObject.Find only returns active objects, so both shared UIs must be active whenever
        // Init runs. These lookups repeat on every call, unlike the panel's own children below.
        m_menuMainItemListUI = GameObject.Find("MenuAttackMonsterItemListUI2").transform;
        m_menuAttackMonsterPopUpUI = GameObject.Find("MenuAttackMonsterPopUpUI").transform;

        m_itemListParent = m_menuMainItemListUI.FindChild("AnchorCenter/Panel/AppearGuardianList");
        m_ItemBox = m_menuMainItemListUI.FindChild("AnchorCenter/Panel/AppearGuardian").gameObject;
        m_UIDraggableCamera = m_menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
        m_ItemBoxUIAnchor = m_menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        m_UIViewport = m_menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
        m_TopLeft = m_menuAttackMonsterPopUpUI.FindChild("Camera/AppearGuardianArea_DayDungeon/TopLeft");
        m_BottomRight = m_menuAttackMonsterPopUpUI.FindChild("Camera/AppearGuardianArea_DayDungeon/BottomRight")
            .transform;
        m_CameraInitPosTr =
            m_menuAttackMonsterPopUpUI.FindChild("Camera/AppearGuardianArea_DayDungeon/CameraInitPos").transform;

        // The panel's own hierarchy does not change between opens, so its children are resolved
        // only on the first call.
        if (isSettingPrefab == false)
        {
            // 요일 던전 변경용
            m_MondayBG = transform.FindChild("DayTaps/Monday/bg").GetComponent<UITexture>();
            m_TuesdayBG = transform.FindChild("DayTaps/Tuesday/bg").GetComponent<UITexture>();
            m_WednesdayBG = transform.FindChild("DayTaps/Wednesday/bg").GetComponent<UITexture>();
            m_ThursdayBG = transform.FindChild("DayTaps/Thursday/bg").GetComponent<UITexture>();
            m_FridayBG = transform.FindChild("DayTaps/Friday/bg").GetComponent<UITexture>();
            m_SaturdayBG = transform.FindChild("DayTaps/Saturday/bg").GetComponent<UITexture>();
            m_SundayBG = transform.FindChild("DayTaps/Sunday/bg").GetComponent<UITexture>();

            m_MondayImage = transform.FindChild("DayTaps/Monday/Dark").GetComponent<UITexture>();
            m_TuesdayImage = transform.FindChild("DayTaps/Tuesday/Fire").GetComponent<UITexture>();
            m_WednesdayImage = transform.FindChild("DayTaps/Wednesday/Warter").GetComponent<UITexture>();
            m_ThursdayImage = transform.FindChild("DayTaps/Thursday/Nature").GetComponent<UITexture>();
            m_FridayImage = transform.FindChild("DayTaps/Friday/Light").GetComponent<UITexture>();
            m_SaturdayImage = transform.FindChild("DayTaps/Saturday/Random").GetComponent<UITexture>();
            m_SundayImage = transform.FindChild("DayTaps/Sunday/Gold").GetComponent<UITexture>();

            m_lblMonday = transform.FindChild("DayTaps/Monday/lblMonday").GetComponent<UILabel>();
            m_lblTuesday = transform.FindChild("DayTaps/Tuesday/lblTuesday").GetComponent<UILabel>();
            m_lblWednesday = transform.FindChild("DayTaps/Wednesday/lblWednesday").GetComponent<UILabel>();
            m_lblThursday = transform.FindChild("DayTaps/Thursday/lblThursday").GetComponent<UILabel>();
            m_lblFriday = transform.FindChild("DayTaps/Friday/lblFriday").GetComponent<UILabel>();
            m_lblSaturday = transform.FindChild("DayTaps/Saturday/lblSaturday").GetComponent<UILabel>();
            m_lblSunday = transform.FindChild("DayTaps/Sunday/lblSunday").GetComponent<UILabel>();
            m_TapSelectSlot = transform.FindChild("DayTaps/TapSelectSlot").GetComponent<UISprite>();

            m_lblStageName = transform.FindChild("DungeonInfo/StageName").GetComponent<UILabel>();
            m_lblLimitLev = transform.FindChild("DungeonInfo/lblLimitLev").GetComponent<UILabel>();
            m_lblRewardCnt = transform.FindChild("DungeonInfo/lblRewardCnt").GetComponent<UILabel>();

            m_WarriorIcon = transform.FindChild("PlayInfo/Warrior/icon_Warrior").GetComponent<UITexture>();
            m_ArcherIcon = transform.FindChild("PlayInfo/Archer/icon_Archer").GetComponent<UITexture>();
            m_MagicianIcon = transform.FindChild("PlayInfo/Magician/icon_Magician").GetComponent<UITexture>();

            m_WarriorIcon_Gray = transform.FindChild("PlayInfo/Warrior/icon_Warrior_Gray").GetComponent<UITexture>();
            m_ArcherIcon_Gray = transform.FindChild("PlayInfo/Archer/icon_Archer_Gray").GetComponent<UITexture>();
            m_MagicianIcon_Gray = transform.FindChild("PlayInfo/Magician/icon_Magician_Gray").GetComponent<UITexture>();


            m_lblWarriorCnt = transform.FindChild("PlayInfo/Warrior/icon_Warrior_Cnt").GetComponent<UILabel>();
            m_lblArcherCnt = transform.FindChild("PlayInfo/Archer/icon_Archer_Cnt").GetComponent<UILabel>();
            m_lblMagicianCnt = transform.FindChild("PlayInfo/Magician/icon_Magician_Cnt").GetComponent<UILabel>();

            m_WarriorRefill = transform.FindChild("PlayInfo/Warrior/WarriorRefillIcon").GetComponent<UISprite>();
            m_ArcherRefill = transform.FindChild("PlayInfo/Archer/ArcherRefillIcon").GetComponent<UISprite>();
            m_MagicianRefill = transform.FindChild("PlayInfo/Magician/MagicianRefillIcon").GetComponent<UISprite>();

            m_lblTime = transform.FindChild("PlayInfo/TimeRemaining/lblTime").GetComponent<UILabel>();

            m_spriteStamina = transform.FindChild("AttackStart/StaminaImage").GetComponent<UISprite>();
            m_lblStaminaCnt = transform.FindChild("AttackStart/StaminaCnt").GetComponent<UILabel>();

            ////////////////////////////
            //걍 하드코딩하자

            m_Normal = transform.FindChild("DungeonInfo/Taps/Normal").gameObject;
            m_NormalBG = transform.FindChild("DungeonInfo/Taps/Normal/TapNormal").GetComponent<UISprite>();
            m_NormalName = transform.FindChild("DungeonInfo/Taps/Normal/lblNormal").GetComponent<UISprite>();
            m_Hard = transform.FindChild("DungeonInfo/Taps/Hard").gameObject;
            m_HardBG = transform.FindChild("DungeonInfo/Taps/Hard/TapHard").GetComponent<UISprite>();
            m_HardName = transform.FindChild("DungeonInfo/Taps/Hard/lblHard").GetComponent<UISprite>();
            m_Elite = transform.FindChild("DungeonInfo/Taps/Elite").gameObject;
            m_EliteBG = transform.FindChild("DungeonInfo/Taps/Elite/TapElite").GetComponent<UISprite>();
            m_EliteName = transform.FindChild("DungeonInfo/Taps/Elite/lblElite").GetComponent<UISprite>();

            isSettingPrefab = true;
        }
    }

    #region init DayDungeonGuardian list

    /// <summary>
    ///     Init
    /// </summary>
    /// <param name="DayDungeonIDs"></param>
    public void Init(int[] DayDungeonIDs)
    {
        // Each flag records whether the given list contained a dungeon of that tier; the flags
        // drive tab visibility and the fallback selection order.
        bool isNormal = false;
        bool isHard = false;
        bool isElite = false;

        //난이도에 따른 맵 ID를 가져오자
        //중복으로  세팅됨 명심할것    
        if (m_ItemBoxList == null)
        {
            m_ItemBoxList = new BetterList<GameObject>();
        }

        // Stage 정보 초기화
        StageInfoManager.instance.dungeonType = DungeonType.Event;

        // Widgets must be resolved before DayTapEffectReset and SetDayDungeonStaminaCnt, which
        // write to them.
        SettingPrefabs();
        DayTapEffectReset();

        //캐릭터별로 재도전 수 설정
        foreach (ClassAttribute Hunter in GHGlobal.instance.classAttributes)
        {
            SetDayDungeonStaminaCnt(Hunter);
        }

        if (GHGlobal.ShowDebugLog) Debug.Log("eventDungeonIDs=" + DayDungeonIDs);
        // The tier comes only from the monster level: below 20 is normal, 20 to 29 is hard, and 30
        // or more is elite. For example, levels 15, 25 and 35 fill the three IDs in that order. If
        // two IDs fall in the same tier, the later one wins.
        foreach (int DayDungeonID in DayDungeonIDs)
        {
            // The indexer throws if an ID is absent from dungeonAttributeMap, so every ID passed
            // in must exist there.
            int MonsterLevel = GlobalData.instance.dungeonAttributeMap[DayDungeonID].MonsterLevel;

            if (MonsterLevel < 20)
            {
                m_NormalDayDungeonID = DayDungeonID;
                isNormal= true;
            }
            else if (MonsterLevel < 30)
            {
                m_HardDayDungeonID = DayDungeonID;
                isHard = true;
            }
            else
            {
                m_EliteDayDungeonID = DayDungeonID;
                isElite = true;
            }
        }

        m_Normal.SetActive(isNormal);
        m_Hard.SetActive(isHard);
        m_Elite.SetActive(isElite);

        // The previously chosen difficulty is restored only when a normal ID is known, because
        // LastSelectLevelSave stores it under the normal ID for all three tiers.
        if (m_NormalDayDungeonID >0)
        {
            //캐릭터클래스에 따라 들고있는 난이도를 가져오자(index 0  : 보통, 1: 하드, 2: 엘리트) 
            DungeonType StageLevel;

            // Each player class keeps its own saved difficulty. A class type outside the three
            // listed reads the warrior store.
            switch (GHGlobal.instance.userInfo.startCharacterClassType)
            {
                case ClassType.PC_Warrior:
                    StageLevel =
                        (DungeonType)
                            GHGlobal.instance.keepDifficultLevelWarrior.Get(m_NormalDayDungeonID);
                    break;
                case ClassType.PC_Archer:
                    StageLevel =
                        (DungeonType)
                            GHGlobal.instance.keepDifficultLevelArcher.Get(m_NormalDayDungeonID);
                    break;
                case ClassType.PC_Magician:
                    StageLevel =
                        (DungeonType)
                            GHGlobal.instance.keepDifficultLevelWizard.Get(m_NormalDayDungeonID);
                    break;
                default:
                    StageLevel =
                        (DungeonType)
                            GHGlobal.instance.keepDifficultLevelWarrior.Get(m_NormalDayDungeonID);
                    break;
            }

            // A saved hard or elite choice is honoured only if that tier exists today; otherwise
            // control falls through to the normal default. RefreshUI assigns m_SelectMapID itself
            // according to the tier it is given.
            switch (StageLevel)
            {
                case DungeonType.StageHard:
                    if (isHard)
                    {
                        m_SelectMapID = m_EliteDayDungeonID;
                        MessageSelectHard();
                        return;
                    }
                    break;

                case DungeonType.StageElite:
                    if (isElite)
                    {
                        m_SelectMapID = m_HardDayDungeonID;
                        MessageSelectElite();
                        return;
                    }
                    break;
            }

            //디폴트는 보통등록되있는 것
            if (isNormal)
            {
                m_SelectMapID = m_NormalDayDungeonID;
                MessageSelectNormal();
                return;
            }
        }


        // Reached when no normal ID was ever set. The first existing tier is chosen in the order
        // normal, hard, elite, and elite is used even when no tier flag is set.
        if (isNormal)
        {
            m_SelectMapID = m_NormalDayDungeonID;
            MessageSelectNormal();
        }
        else if (isHard)
        {
            m_SelectMapID = m_HardDayDungeonID;
            MessageSelectHard();
        }
        else
        {
            m_SelectMapID = m_EliteDayDungeonID;
            MessageSelectElite();
        }
    }

    #endregion

    #region Update

    /// <summary>
    ///     Update
    /// </summary>
    private void Update()
    {
        // Before the first Init the label and icon fields are still null.
        if (isSettingPrefab == false)
            return;

        //재도전
        if (DayDungeonManager.instance.ResetTimeCheckAndStaminaCharging() == true)
        {
            foreach (ClassAttribute Hunter in GHGlobal.instance.classAttributes)
            {
                SetDayDungeonStaminaCnt(Hunter);
            }
            BtnEventDungeon.instance.Init();
            BtnEventDungeon.instance.MessageEventDungeon();
        }

        if (m_lblTime != null)
        {
            // TimeSpan.Hours is the hour part within a day (0 to 23), so a span of 1 day 2 hours 5
            // minutes shows "02:05:00". Each part is padded to two digits.
            TimeSpan span = DayDungeonManager.instance._SpanTime;
            m_lblTime.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
        }
    }

    #endregion

    #region Message

    /// <summary>
    ///     MessageSelectNormal
    /// </summary>
    private void MessageSelectNormal()
    {
        RefreshUI(DungeonDifficult.Normal);
    }

    /// <summary>
    ///     MessageSelectHard
    /// </summary>
    private void MessageSelectHard()
    {
        RefreshUI(DungeonDifficult.Hard);
    }

    /// <summary>
    ///     MessageSelectElite
    /// </summary>
    private void MessageSelectElite()
    {
        RefreshUI(DungeonDifficult.Elite);
    }

    /// <summary>
    /// Shared path for all three tab handlers. It restyles the tabs, records the tier, rebuilds the
    /// monster icons, and fills the name, level, cost and reward fields for the new m_SelectMapID.
    /// </summary>
    private void RefreshUI(DungeonDifficult dungeonDifficult)
    {
        //버튼 차이나 효과 전부 리셋
        SetTabButton(m_NormalName, false);
        SetTabButton(m_HardName, false);
        SetTabButton(m_EliteName, false);

        switch (dungeonDifficult)
        {
            case DungeonDifficult.Hard:
                // m_SelectMapID is set here, before the dungeon lookup below, so the icon list and
                // every later field use the tier being shown.
                m_SelectMapID = m_HardDayDungeonID;

                m_HardBG.spriteName = "BtnTabAActive";
                m_HardName.spriteName = "modeHard";

                SetTabButton(m_HardName, true);
                // Saving here means a later Init reopens on this tier for the current class.
                LastSelectLevelSave(DungeonType.StageHard);
                break;

            case DungeonDifficult.Elite:
                m_SelectMapID = m_EliteDayDungeonID;

                m_EliteBG.spriteName = "BtnTabAActive";
                m_EliteName.spriteName = "modeElite";

                SetTabButton(m_EliteName, true);
                LastSelectLevelSave(DungeonType.StageElite);
                break;

            default:
                m_SelectMapID = m_NormalDayDungeonID;

                m_NormalBG.spriteName = "BtnTabAActive";
                m_NormalName.spriteName = "modeNormal";

                SetTabButton(m_NormalName, true);
                LastSelectLevelSave(DungeonType.StageNormal);
                break;
        }


        StagePropertie.RegisteUnload(this, false, null);
        // Old boxes go before new ones are cloned, so repeated tab clicks do not pile up icons.
        ItemBoxClear();

        // 아이템 정보 생성(UI)
        GlobalData.DungeonAttribute DAttribute = GlobalData.instance.dungeonAttributeMap[m_SelectMapID];
        int[] getableMonsters = DAttribute.getableMonsters.ToArray();

        m_UIViewport.topLeft = m_TopLeft;
        m_UIViewport.bottomRight = m_BottomRight;
        // Both the viewport and the anchor take the camera found by walking up from this panel to
        // a parent named "Camera", so clipping and anchoring follow the panel's own camera.
        m_UIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        m_UIDraggableCamera.Press(true);

        // Dragging is enabled only with more than six entries. The count includes IDs that the
        // loop below skips because they are missing from monsterAttributeMap, so 7 IDs with one
        // missing gives 6 boxes that can still be dragged.
        bool isOverBound = getableMonsters.Length <= 6 ? false : true;

        int itemCount = 0;

        foreach (int monidx in getableMonsters)
        {
            // IDs without a monster record produce no box and do not advance itemCount, so the
            // boxes stay evenly spaced.
            if (!GlobalData.instance.monsterAttributeMap.ContainsKey(monidx))
                continue;

            GameObject ItemBox;
            ItemBox = (GameObject) TG.Instantiate(m_ItemBox);

            UITexture uit = ItemBox.AddComponent<UITexture>();

            // The icon texture loads asynchronously on BundleManager's coroutine runner, so a box
            // can show before its image arrives.
            BundleManager.instance.StartCoroutine(
                BundleManager.BundleTextureLoad(uit,
                    GlobalData.instance.monsterAttributeMap[monidx].IconIndex,
                    Shader.Find("Unlit/Transparent Colored")));


            ItemBox.name = m_ItemBox.name + itemCount;
            ItemBox.transform.parent = m_itemListParent;

            // 스케일 작업
            ItemBox.transform.localPosition = new Vector3(95*itemCount, 0, 0);
            ItemBox.transform.localScale = new Vector3(90, 90, 1);
            ItemBox.GetComponent<UIDragCamera>().enabled = isOverBound;

            m_ItemBoxList.Add(ItemBox);

            // GuardianID (이미지 교체 작업)
            int IDGurdian = 0;

            // Scans every guardian record for one whose base ID is this monster. The last match
            // wins, and if none matches the ID stays 0.
            foreach (GlobalData.GuardianAttribute GAttribute in
                GlobalData.instance.guardianCollectRateAttributeMap.Values)
            {
                if (GAttribute.GuardianBaseID == monidx)
                {
                    IDGurdian = GAttribute.ID;
                }
            }

            // GuardianID (Init)
            BoxCollider boxCollider = ItemBox.GetComponent<BoxCollider>();

            if (boxCollider == null)
                boxCollider = ItemBox.AddComponent<BoxCollider>();

            // The collider is moved 50 units toward the camera so it receives presses in front of
            // the icon.
            boxCollider.center = new Vector3(0f, 0f, -50f);
            boxCollider.size = Vector3.one;

            // (*) Show preview menu
            PreviewGuardianInfo previewGuardianInfo =
                ItemBox.AddComponent<PreviewGuardianInfo>();
            previewGuardianInfo.guardianId = IDGurdian;
            // Two button-message components on the same box: pressing sends
            // MessageShowGuardianInfo3 and releasing sends MessageHideGuardianInfo3, so the
            // preview is visible only while the icon is held.
            GHButtonMessage guardianButtonMessage = ItemBox.AddComponent<GHButtonMessage>();
            guardianButtonMessage.target = ItemBox;
            guardianButtonMessage.functionName = "MessageShowGuardianInfo3";
            guardianButtonMessage.trigger = UIButtonMessage.Trigger.OnPress;

            // (*) Hide preview menu
            GHButtonMessage prevGuardianButtonMessage = ItemBox.AddComponent<GHButtonMessage>();
            prevGuardianButtonMessage.target = ItemBox;
            prevGuardianButtonMessage.functionName = "MessageHideGuardianInfo3";
            prevGuardianButtonMessage.trigger = UIButtonMessage.Trigger.OnRelease;

            ItemBox.SetActive(true);

            // This reset runs once per created box, returning the strip camera to its start
            // position. NGUI's draggable-camera scale of (1, 0) allows horizontal movement only.
            m_UIDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
            m_UIDraggableCamera.scale = new Vector2(1, 0);


            itemCount += 1;
        }

        // 스테이지 정보 (Init)
        m_lblStageName.text = GetLoc.Get(DAttribute.DungeonName);

        // Check low monster level!!
        string colorLimitLev;
        // Colour compares the dungeon's monster level with the start class's level. With a player
        // at level 25: monster level 26 is red, 24 or 25 is yellow, and 23 or lower is white.
        if (DAttribute.MonsterLevel > GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level)
        {
            // Red
            colorLimitLev = "ff0000";
        }
        else if (DAttribute.MonsterLevel < GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level - 1)
        {
            // White
            colorLimitLev = "ffffff";
        }
        else
        {
            // Yellow
            colorLimitLev = "fff200";
        }

        // The localised recommended-level text is wrapped in a color tag and passed through
        // TG.GetLabelString before it reaches the label.
        m_lblLimitLev.text = TG.GetLabelString(string.Format("<color=#{0}>{1} Lv {2}</color>", colorLimitLev, GetLoc.Get("권장레벨"), DAttribute.MonsterLevel));

        // 스태미나 (Init)
        InitEnterCostUI(m_SelectMapID);

        // 보상정보 (Init)
        m_lblRewardCnt.text = GetRewardInfoAndCnt(dungeonDifficult);
    }

    /// <summary>
    ///     SetTabButton
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="isActive"></param>
    private void SetTabButton(UISprite sprite, bool isActive)
    {
        // Resets to white first so that an active tab always ends up at full colour, whatever tint
        // it had before.
        sprite.color = Color.white;
        if (!isActive)
            sprite.color = UIColor.tr20;
    }

    /// <summary>
    ///     ItemBoxClear
    /// </summary>
    private void ItemBoxClear()
    {
        // A null list means Init has never run; the method then does nothing, which is why
        // OnDestroy can call it first.
        if (m_ItemBoxList != null)
        {
            foreach (GameObject item in m_ItemBoxList)
            {
                Destroy(item);
            }
            m_ItemBoxList.Clear();
        }
    }

    // 입장 비용 정보
    /// <summary>
    ///     입장 비용 정보
    /// </summary>
    /// <param name="mapID"></param>
    private void InitEnterCostUI(int mapID)
    {
        m_spriteStamina.spriteName = GHGlobal.instance.StaminaName();
        // The cost text is read straight from the dungeon table, and the indexer throws if mapID
        // is unknown.
        m_lblStaminaCnt.text = GlobalData.instance.dungeonAttributeMap[mapID].DungeonStaminaCost.ToString();

        CheckEnoughMoney();
    }

    /// <summary>
    ///     스태미너가 부족하면 붉은 색으로 처리해주세요
    /// </summary>
    private void CheckEnoughMoney()
    {
        //방어코드
        if (GlobalData.instance.dungeonAttributeMap.ContainsKey(m_SelectMapID) == false)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("return" + m_SelectMapID);
            return;
        }
        if (m_lblStaminaCnt == null)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("return" + m_lblStaminaCnt);
            return;
        }


        // The label turns the limit colour only when the current stamina is strictly below the
        // cost; equal stamina counts as enough.
        if ( GHGlobal.instance.CurrentCharacterStamina < GlobalData.instance.dungeonAttributeMap[m_SelectMapID].DungeonStaminaCost)
        {
            m_lblStaminaCnt.color = UIColor.limit;
        }
        else
        {
            m_lblStaminaCnt.color = UIColor.Yellow;
        }
    }

    /// <summary>
    ///     요일 던전 효과
    /// </summary>
    private void DayTapEffectReset()
    {
        // Builds the date from GHGlobal's real-time tick count rather than the device clock.
        // Casting DayOfWeek relies on DayOfTheWeek sharing System.DayOfWeek's numbering.
        DateTime today = new DateTime(GHGlobal.GetCurrentRealTimeTicks());

        DayOfTheWeek dayOfWeek = (DayOfTheWeek) today.DayOfWeek;

        // Normal is the tan label colour, dark is white at alpha 150 for inactive tab art, and
        // active is opaque white.
        Color32 cNormal = new Color32(193, 166, 122, 255);
        Color32 cDark = new Color32(255, 255, 255, 150);
        Color32 cActive = new Color32(255, 255, 255, 255);

        m_lblMonday.color = cNormal;
        m_lblTuesday.color = cNormal;
        m_lblWednesday.color = cNormal;
        m_lblThursday.color = cNormal;
        m_lblFriday.color = cNormal;
        m_lblSaturday.color = cNormal;
        m_lblSunday.color = cNormal;

        m_MondayBG.color = cDark;
        m_TuesdayBG.color = cDark;
        m_WednesdayBG.color = cDark;
        m_ThursdayBG.color = cDark;
        m_FridayBG.color = cDark;
        m_SaturdayBG.color = cDark;
        m_SundayBG.color = cDark;

        m_MondayImage.color = cDark;
        m_TuesdayImage.color = cDark;
        m_WednesdayImage.color = cDark;
        m_ThursdayImage.color = cDark;
        m_FridayImage.color = cDark;
        m_SaturdayImage.color = cDark;
        m_SundayImage.color = cDark;

        switch (dayOfWeek)
        {
            case DayOfTheWeek.Mon:
                m_MondayBG.color = cActive;
                m_MondayImage.color = cActive;
                m_lblMonday.color = UIColor.Yellow;
                // The frame is moved under today's tab and given that tab's background position,
                // so it lines up with the highlighted tab.
                m_TapSelectSlot.transform.parent = transform.FindChild("DayTaps/Monday");
                m_TapSelectSlot.transform.localPosition = m_MondayBG.transform.localPosition;
                break;
            case DayOfTheWeek.Tue:
                m_TuesdayBG.color = cActive;
                m_TuesdayImage.color = cActive;
                m_lblTuesday.color = UIColor.Yellow;
                m_TapSelectSlot.transform.parent = transform.FindChild("DayTaps/Tuesday");
                m_TapSelectSlot.transform.localPosition = m_TuesdayBG.transform.localPosition;
                break;
            case DayOfTheWeek.Wed:
                m_WednesdayBG.color = cActive;
                m_WednesdayImage.color = cActive;
                m_lblWednesday.color = UIColor.Yellow;
                m_TapSelectSlot.transform.parent = transform.FindChild("DayTaps/Wednesday");
                m_TapSelectSlot.transform.localPosition = m_WednesdayBG.transform.localPosition;
                break;
            case DayOfTheWeek.Thu:
                m_ThursdayBG.color = cActive;
                m_ThursdayImage.color = cActive;
                m_lblThursday.color = UIColor.Yellow;
                m_TapSelectSlot.transform.parent = transform.FindChild("DayTaps/Thursday");
                m_TapSelectSlot.transform.localPosition = m_ThursdayBG.transform.localPosition;
                break;
            case DayOfTheWeek.Fri:
                m_FridayBG.color = cActive;
                m_FridayImage.color = cActive;
                m_lblFriday.color = UIColor.Yellow;
                m_TapSelectSlot.transform.parent = transform.FindChild("DayTaps/Friday");
                m_TapSelectSlot.transform.localPosition = m_FridayBG.transform.localPosition;
                break;
            case DayOfTheWeek.Sat:
                m_SaturdayBG.color = cActive;
                m_SaturdayImage.color = cActive;
                m_lblSaturday.color = UIColor.Yellow;
                m_TapSelectSlot.transform.parent = transform.FindChild("DayTaps/Saturday");
                m_TapSelectSlot.transform.localPosition = m_SaturdayBG.transform.localPosition;
                break;
            case DayOfTheWeek.Sun:
                m_SundayBG.color = cActive;
                m_SundayImage.color = cActive;
                m_lblSunday.color = UIColor.Yellow;
                m_TapSelectSlot.transform.parent = transform.FindChild("DayTaps/Sunday");
                m_TapSelectSlot.transform.localPosition = m_SundayBG.transform.localPosition;
                break;
        }

        // z is forced to 0 after re-parenting, so the frame keeps the same depth plane whichever
        // day's tab it sits under.
        Vector3 localPos = m_TapSelectSlot.transform.localPosition;
        m_TapSelectSlot.transform.localPosition = new Vector3(localPos.x, localPos.y, 0);
    }


    /// <summary>
    ///     Reward Icon 표시
    /// </summary>
    private string GetRewardInfoAndCnt(DungeonDifficult dungeonDifficult)
    {
        try
        {
            // Reads the weekday from the same real-time source as DayTapEffectReset, so the tab
            // and the reward text agree on the day.
            DateTime today = new DateTime(GHGlobal.GetCurrentRealTimeTicks());

            DayOfTheWeek dayOfWeek = (DayOfTheWeek) today.DayOfWeek;

            string result = string.Empty;
            string codeAttributeStone = string.Empty;
            string StaminaCountMax = string.Empty;
            string StaminaCountMin = string.Empty;

            // Each weekday maps to a localisation key for the reward name. The keys are resolved
            // through GetLoc only when the final string is built.
            switch (dayOfWeek)
            {

                case DayOfTheWeek.Mon:
                    codeAttributeStone = "어둠 속성석";
                    break;
                case DayOfTheWeek.Tue:
                    codeAttributeStone = "불 속성석";
                    break;
                case DayOfTheWeek.Wed:
                    codeAttributeStone = "냉기 속성석";
                    break;
                case DayOfTheWeek.Thu:
                    codeAttributeStone = "자연 속성석";
                    break;
                case DayOfTheWeek.Fri:
                    codeAttributeStone = "빛 속성석";
                    break;
                case DayOfTheWeek.Sat:
                    codeAttributeStone = "무작위 속성석";
                    break;
                case DayOfTheWeek.Sun:
                    codeAttributeStone = "골드";
                    break;
            }


            // On Sunday the range comes from the Dungeon table's GoldDungeon_0, _1 or _2 entries
            // for normal, hard and elite, and the text reads "min ~ max reward".
            if(dayOfWeek == DayOfTheWeek.Sun)
            {


                StaminaCountMin = "0";
                StaminaCountMax = "0";

                switch (dungeonDifficult)
                {
                    case DungeonDifficult.Hard:
                        StaminaCountMin = CodeMGR.GetCode("Dungeon", "GoldDungeon_1")[0];
                        StaminaCountMax = CodeMGR.GetCode("Dungeon", "GoldDungeon_1")[1];

                        break;
                    case DungeonDifficult.Elite:
                        StaminaCountMin = CodeMGR.GetCode("Dungeon", "GoldDungeon_2")[0];
                        StaminaCountMax = CodeMGR.GetCode("Dungeon", "GoldDungeon_2")[1];

                        break;

                    default:
                        StaminaCountMin = CodeMGR.GetCode("Dungeon", "GoldDungeon_0")[0];
                        StaminaCountMax = CodeMGR.GetCode("Dungeon", "GoldDungeon_0")[1];
                        break;
                }


                result = string.Format("{0} ~ {1} {2}", StaminaCountMin, StaminaCountMax, GetLoc.Get(codeAttributeStone));
            }
            else
            {
            // On other days the AttributeStone table's Dungeon_0, _1 or _2 entry gives a minimum
            // and maximum at indexes 0 and 1.
            switch (dungeonDifficult)
            {
                case DungeonDifficult.Hard:
                    StaminaCountMin = CodeMGR.GetCode("AttributeStone", "Dungeon_1")[0];
                    StaminaCountMax = CodeMGR.GetCode("AttributeStone", "Dungeon_1")[1];

                    break;
                case DungeonDifficult.Elite:
                    StaminaCountMin = CodeMGR.GetCode("AttributeStone", "Dungeon_2")[0];
                    StaminaCountMax = CodeMGR.GetCode("AttributeStone", "Dungeon_2")[1];

                    break;

                default:
                    StaminaCountMin = CodeMGR.GetCode("AttributeStone", "Dungeon_0")[0];
                    StaminaCountMax = CodeMGR.GetCode("AttributeStone", "Dungeon_0")[1];
                    break;
            }

            // With a table pair of "3" and "5", Saturday shows "reward 3 ~ 5" and any weekday from
            // Monday to Friday shows only "reward 5".
            if (dayOfWeek == DayOfTheWeek.Sat)
            {
                result = string.Format("{0} {1} ~ {2}", GetLoc.Get(codeAttributeStone), StaminaCountMin, StaminaCountMax);
            }
            else
            {
                result = string.Format("{0} {1}", GetLoc.Get(codeAttributeStone), StaminaCountMax);
            }
            }

            return result;
        }
        catch (Exception ex)
        {
            // Any exception, such as a missing code entry or a pair shorter than two, leaves the
            // reward label empty instead of stopping the refresh.
            if (GHGlobal.ShowDebugLog)
                Debug.LogWarning(ex.Message);
            return string.Empty;
        }
    }

    /// <summary>
    ///     캐릭터별 요일 던전 입장 횟수 표시
    /// </summary>
    /// <param name="Hunter"></param>
    private void SetDayDungeonStaminaCnt(ClassAttribute Hunter)
    {
        // A count of zero means that class has used all of today's entries. It then shows the gray
        // icon and the refill button; any other count shows the normal icon and hides the refill
        // button.
        bool isUsedDayCharacter = Hunter.DayDungeonStaminaCount == 0 ? true : false;

        if (Hunter.classType == ClassType.PC_Warrior)
        {
            // The maximum of 3 is written directly into the text and matches the value
            // OnStaminaRefillResult restores. Class types other than the three handled are
            // ignored.
            m_lblWarriorCnt.text = string.Format("{0} / 3", Hunter.DayDungeonStaminaCount);

            if (isUsedDayCharacter == true)
            {
                m_WarriorRefill.gameObject.SetActive(true);
                m_WarriorIcon.gameObject.SetActive(false);
                m_WarriorIcon_Gray.gameObject.SetActive(true);
            }
            else
            {
                m_WarriorRefill.gameObject.SetActive(false);
                m_WarriorIcon.gameObject.SetActive(true);
                m_WarriorIcon_Gray.gameObject.SetActive(false);
            }
        }
        else if (Hunter.classType == ClassType.PC_Archer)
        {
            m_lblArcherCnt.text = string.Format("{0} / 3", Hunter.DayDungeonStaminaCount);

            if (isUsedDayCharacter == true)
            {
                m_ArcherRefill.gameObject.SetActive(true);
                m_ArcherIcon.gameObject.SetActive(false);
                m_ArcherIcon_Gray.gameObject.SetActive(true);
            }
            else
            {
                m_ArcherRefill.gameObject.SetActive(false);
                m_ArcherIcon.gameObject.SetActive(true);
                m_ArcherIcon_Gray.gameObject.SetActive(false);
            }
        }
        else if (Hunter.classType == ClassType.PC_Magician)
        {
            m_lblMagicianCnt.text = string.Format("{0} / 3", Hunter.DayDungeonStaminaCount);

            if (isUsedDayCharacter == true)
            {
                m_MagicianRefill.gameObject.SetActive(true);
                m_MagicianIcon.gameObject.SetActive(false);
                m_MagicianIcon_Gray.gameObject.SetActive(true);
            }
            else
            {
                m_MagicianRefill.gameObject.SetActive(false);
                m_MagicianIcon.gameObject.SetActive(true);
                m_MagicianIcon_Gray.gameObject.SetActive(false);
            }
        }
    }




    #endregion

    #region 요일던전 리필

    public void MessageRefill_Warrior()
    {
        // Each refill button opens the shared confirm dialog for its class and passes
        // cbStaminaRefill to run with that class type.
        DayDungeonRefillConfirm.instance.Init(ClassType.PC_Warrior,
            cbStaminaRefill);
    }

    public void MessageRefill_Archer()
    {
        DayDungeonRefillConfirm.instance.Init(ClassType.PC_Archer,
            cbStaminaRefill);
    }

    public void MessageRefill_Magician()
    {
        DayDungeonRefillConfirm.instance.Init(ClassType.PC_Magician,
            cbStaminaRefill);
    }


    public void cbStaminaRefill(ClassType _classType)
    {
        // Invoked by the confirm dialog. Local checks run before any server traffic: entries left,
        // then crystals.
        ClassAttribute Hunter = GHGlobal.classAttributeMap[_classType];

        //클라이언트 체크
        if (Hunter.DayDungeonStaminaCount > 0)
        {
            ConfirmUI.ShowOnlyConfirm(
                null,
                GetLoc.Get("안내"),
                GetLoc.Get("ERROR_REASON_DAYDUNGEON_TOO_ENOUGH_ABLE_COUNT"),
                Modalable.ModalType.Modal);

            SetDayDungeonStaminaCnt(Hunter);
            return;
        }

        // The crystal price is the first value of the AttributeStone NeedResetValue code, and
        // int.Parse throws if it is not numeric.
        int NeedCrystal = int.Parse(CodeMGR.GetCode("AttributeStone", "NeedResetValue")[0]);
        // With too few crystals the player is offered the crystal purchase flow instead, and no
        // request is sent.
        if (GHGlobal.instance.UserCrystal < NeedCrystal)
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm]
                .ShowConfirmUI(CashBuyWindow.InsufficientCrystalkFn,
                    GetLoc.Get("_크리스탈구매"),
                    GetLoc.Get("크리스탈부족안내"),
                    Modalable.ModalType.Modeless,
                    GetLoc.Get("확인"),
                    GetLoc.Get("취소"));
            return;
        }

        // The class, price and reply protocol go to the server; the local count changes only in
        // OnStaminaRefillResult.
        ServerMessage.instance.DayDungeonStaminaRefill((int)_classType,NeedCrystal,Protocol.CGNETMESSAGE_RESULT_RESET_DAYDUNGEON, OnStaminaRefillResult);
    }

    public void OnStaminaRefillResult(byte[] receiveByte)
    {
        Debug.Log("OnStaminaRefillResult");
        SMESSAGE_RESULT_RESET_DAYDUNGEON packet = new SMESSAGE_RESULT_RESET_DAYDUNGEON(receiveByte);
        
        // The reply's character type selects which class attribute to update.
        ClassAttribute Hunter = GHGlobal.classAttributeMap[(ClassType)packet.nCharacterType];
        // A crystal value of -1 leaves the local crystal balance unchanged; any other value
        // replaces it.
        if (packet.nCurrentCrystal != -1)
            GHGlobal.instance.UserCrystal = packet.nCurrentCrystal;

        //로컬처리
        Hunter.DayDungeonStaminaCount = 3;

        SetDayDungeonStaminaCnt(Hunter);

        // Key for the class name in the completion message. Any class other than archer or
        // magician gets the warrior key.
        string characterName = "워리어";
        switch (Hunter.classType)
        {
            case ClassType.PC_Archer:
                characterName = "아처";
                break;
            case ClassType.PC_Magician:
                characterName = "위자드";
                break;
        }
        ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"),
                        string.Format(GetLoc.Get("_DayDungeon_Refill_Complete"), GetLoc.Get(characterName)),
                        Modalable.ModalType.Modal);
    }

    #endregion

    #region Function UI(Button)

    /// <summary>
    /// Checks run in this order, and the first one that fails shows a dialog and stops: a
    /// maintenance event on this stage, zero day-dungeon entries, then too little stamina.
    /// </summary>
    public void MessageEnterStage()
    {
        GlobalData.DungeonAttribute DAttribute = GlobalData.instance.dungeonAttributeMap[m_SelectMapID];

        int dungeonStamina = (int) DAttribute.DungeonStaminaCost;

        DUNGEON_EVENT dgEvent = null;
        if (GHGlobal.instance.ActiveEventList != null)
        {
            // The first active event whose stage number matches this dungeon is used; without an
            // event list no event is considered.
            foreach (DUNGEON_EVENT dgevent in GHGlobal.instance.ActiveEventList.dungeonEventList)
            {
                if (dgevent.nStageNumber == DAttribute.Stagenumber)
                {
                    dgEvent = dgevent;
                    break;
                }
            }
        }


        // An event type of -1 on the matching stage shows the maintenance notice and blocks entry.
        if (dgEvent != null && dgEvent.nEventType == -1)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("점검_타이틀"),
                GetLoc.Get("유지보수_안내"),
                Modalable.ModalType.Modal);
            return;
        }

        if (GHGlobal.instance.CurrentCharacterDayDungeonStamina == 0)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"),
                GetLoc.Get("요일던전 입장횟수 부족"),
                Modalable.ModalType.Modal);
            return;
        }

        if (GHGlobal.instance.CurrentCharacterStamina < dungeonStamina)
        {
            // Too little stamina offers a purchase through ShortageStaminaCB instead of entering.
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm]
                .ShowConfirmUI(ShortageStaminaCB, GetLoc.Get("안내"), GetLoc.Get("스테미너부족_구입질의"),
                    Modalable.ModalType.Modal);
            return;
        }

        // Icons are cleared and the helper list opened for the selected map before this panel
        // hides, which triggers OnDisable's closer removal.
        ItemBoxClear();
        SelectHelperWindow.instance.ShowHelperList(m_SelectMapID, false);

        gameObject.SetActive(false);
    }

    /// <summary>
    ///     ShortageStaminaCB
    /// </summary>
    private void ShortageStaminaCB(ConfirmUI.QueryType quaryType)
    {
        // Only a Yes answer opens the stamina shop, with isEnoughGemCB as the callback that runs
        // after purchase.
        if (quaryType == ConfirmUI.QueryType.Yes)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("활동력 구입 창으로 간다");
            CashBuyWindow.Show(REWARD_TYPE.eREWARD_STAMINA, isEnoughGemCB);
        }
    }

    /// <summary>
    ///     활동력 구입이후에 다시 한번 판단
    /// </summary>
    private void isEnoughGemCB()
    {
        // After a purchase the stamina colour is re-checked on StageInfoUI, and only if that
        // instance exists.
        if (StageInfoUI.instance == null) return;

        StageInfoUI.instance.CheckEnoughMoney();
    }

    //현재 난이도를 다시 한번 저장하자
    private void LastSelectLevelSave(DungeonType DungeonType)
    {
        

        // Without a normal dungeon ID there is no key to save under, so nothing is stored.
        if (m_NormalDayDungeonID <= 0)
            return;        

        // The difficulty is saved per start class, keyed by the normal dungeon ID. Class types
        // other than the three listed are not saved, although Init reads the warrior store for
        // them.
        switch (GHGlobal.instance.userInfo.startCharacterClassType)
        {
            case ClassType.PC_Warrior:
                GHGlobal.instance.keepDifficultLevelWarrior.Set(m_NormalDayDungeonID, (int)DungeonType);
                break;
            case ClassType.PC_Archer:
                GHGlobal.instance.keepDifficultLevelArcher.Set(m_NormalDayDungeonID, (int)DungeonType);
                break;
            case ClassType.PC_Magician:
                GHGlobal.instance.keepDifficultLevelWizard.Set(m_NormalDayDungeonID, (int)DungeonType);
                break;
        }

    }
    #endregion
}
