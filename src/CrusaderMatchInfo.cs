/*
 * Runs the setup window of a round-based battle mode. Init binds UI references, points a viewport
 * and anchor at the window's area markers, reads the player's cost limit, and asks the server for
 * the mode status. The status callback, UIRefresh, destroys every box it spawned earlier and then
 * shows one of four layouts. In the started state it loads the player's roster, its chosen battle
 * entries and the opponent formation into three box collections. Clicks on boxes add or remove
 * entries in CrusaderModeManager's battle list and mirror that here, after which cost is summed
 * and the start button is lit or greyed. CrusaderModeManager.instance holds the shared data, and
 * this class owns and destroys the spawned GameObjects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrusaderMatchInfo : GHSingleton<CrusaderMatchInfo, CrusaderMatchInfoAttribute>
{
    /// <summary>
    /// 상위 앵커
    /// </summary>
    private UIAnchor m_ItemBoxUIAnchor;
    /// <summary>
    /// 상위 뷰포트
    /// </summary>
    private UIViewport m_uiViewport;
    /// <summary>
    /// 뷰포트 적용 왼족 상단
    /// </summary>
    private Transform m_AreaTopLeft;
    /// <summary>
    /// 뷰포트 적용 우측 하단
    /// </summary>
    private Transform m_AreaBotRight;
    /// <summary>
    /// 아이템 프리팹 
    /// </summary>
    private GameObject m_GuardianBox;
    /// <summary>
    /// 아이템 프리팹 
    /// </summary>
    private GameObject m_SimpleBox;
    /// <summary>
    /// 리스트를 표시할 영역 설정
    /// </summary>
    private Transform m_itemMyGuardianList;
    /// <summary>
    /// 리스트를 표시할 영역 설정
    /// </summary>
    private Transform m_itemMyBattleList;
    /// <summary>
    /// 리스트를 표시할 영역 설정
    /// </summary>
    private Transform m_itemEnemyList;

    /// <summary>
    /// SetBtnDisable toggles the BoxCollider on these two button objects to block or allow clicks.
    /// </summary>
    private GameObject m_btnEnd;
    private GameObject m_btnRewardInfo;

    /// <summary>
    /// 종료 버튼 아이콘
    /// </summary>
    private UISprite m_btnEndBG;
    /// <summary>
    /// 종료 버튼 아이콘
    /// </summary>
    private UISprite m_btnEndIcon;
    /// <summary>
    /// 보상 정보 버튼 아이콘
    /// </summary>
    private UISprite m_btnRewardInfoBG;
    /// <summary>
    /// 보상 정보 버튼 아이콘
    /// </summary>
    private UISprite m_btnRewardInfoIcon;

    /// <summary>
    /// StartActivation swaps this texture and this shader to show whether starting is allowed. It
    /// only changes the look.
    /// </summary>
    private UITexture m_btnStartBG;
    private UITexture m_btnStartText;
    /// <summary>
    /// Roster boxes keyed by guardian eid. Empty slots use negative keys (i - 500), so all 20 keys
    /// stay distinct: empty slot 3 gets -497.
    /// </summary>
    private Dictionary<long, GameObject> m_BaseItemBoxs = new Dictionary<long, GameObject>();
    /// <summary>
    /// Battle-column boxes keyed by eid. RefreshBattleGuardianPos restacks them in this
    /// dictionary's enumeration order.
    /// </summary>
    private Dictionary<long, GameObject> m_BattleItemBoxs = new Dictionary<long, GameObject>();
    /// <summary>
    /// Opponent boxes need no lookup, so a plain list is enough to destroy them later.
    /// </summary>
    private List<GameObject> m_EnemyItemBoxs = new List<GameObject>();
    private Transform m_itemListSelect;

    private Transform m_rewardItemList;
    private Transform m_rewardItemList2;
    private Transform m_rewardWindowEffectTr;

    /// <summary>
    /// Divisor that turns a box index into a row. With 1, every box gets its own row: index 3 gives
    /// row 3 and y = -282.
    /// </summary>
    private readonly int m_SelectLimitIndex = 1;
    private UILabel m_roundText;
    private UILabel m_crystalCountText;
    private TextMesh m_timeText;
    private TextMesh m_btnEndText;
    private TextMesh m_btnRewardInfoText;
    private GameObject m_deckBtnGroup;
    private GameObject m_refreshDeckBtnGroup;
    private GameObject m_effectPrefab;
    private GameObject m_timeGroup;
    private GameObject m_btnSearchEnemy;
    private GameObject m_EnemyEmptyIcon;
    private TextMesh m_userID;
    private TextMesh m_enemyID;
    private UILabel m_costText;

    /// <summary>
    /// Sum of NeedPopulation over the battle list. CostReCalculation_RefreshCostUI sets it, and the
    /// start checks compare it to m_LeagueCost.
    /// </summary>
    private int m_SumGuardianCost;
    /// <summary>
    /// Cost ceiling read in Init from the cost table for the user's MaxLevel.
    /// </summary>
    private int m_LeagueCost;
    /// <summary>
    /// Crystal prices parsed from the code table when they are needed. int.Parse throws if the
    /// entry is not numeric.
    /// </summary>
    private int m_CRPlayCrystalCost;
    private int m_HpCrystalCost;
    /// <summary>
    /// Number of battle boxes placed, which is also the row for the next box added.
    /// CreatePlayerBettleFomationBox and RefreshBattleGuardianPos reset it.
    /// </summary>
    private int m_SelectItemIndex;

    /// <summary>
    /// True only after an opponent reply holds at least one guardian. MessageStart will not proceed
    /// while it is false.
    /// </summary>
    private bool m_isEnemy;



    /// <summary>
    /// 최초 한번만 프리팹 세팅을 하자
    /// </summary>
    private bool initPrefeb = false;

    /// <summary>
    /// 오버레이 윈도우 연결 확인
    /// </summary>
    void OnEnable()
    {
        // Registers a closer keyed by this object's instance id so the ESC stack calls
        // MessageHome. OnDisable removes the closer by the same id.
        GHGlobal.UICloser uiLayoutManager = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiLayoutManager.closeFn = MessageHome;
        uiLayoutManager.tr = transform;
        GHGlobal.PushUiCloserStack(uiLayoutManager);
    }

    /// <summary>
    /// 비 활성화 되었을때 ESC 연결 끊기
    /// </summary>
    void OnDisable()
    {
        // Unity object truth test. Removal is skipped when GHGlobal.instance is missing or
        // destroyed, as during teardown.
        if (GHGlobal.instance)
        {
            GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
        }
        // 비 활성화 됐을때 다른 창 닫기
        if (GHSingleton<UserInfoWindow, UserInfoWindowAttribute>.IsInitInstance)
            GHSingleton<UserInfoWindow, UserInfoWindowAttribute>.instance.MessageClose();
    }

    /// <summary>
    /// Destroys each stored box, then clears the dictionary so the next build can add the same keys
    /// again. A null collection does nothing. Unity's Destroy takes effect at the end of the frame.
    /// </summary>
    private void DestroyItemBox(Dictionary<long, GameObject> _boxs)
    {
        if (_boxs != null)
        {
            foreach (var item in _boxs)
            {

                // 프리팹 파괴
                GameObject.Destroy(item.Value);
            }
            _boxs.Clear();
        }
    }
    /// <summary>
    /// List version of the same teardown, used for the opponent boxes.
    /// </summary>
    private void DestroyItemBox(List<GameObject> _boxs)
    {
        if (_boxs != null)
        {
            foreach (var item in _boxs)
            {

                // 프리팹 파괴
                GameObject.Destroy(item);
            }
            _boxs.Clear();
        }
    }
    /// <summary>
    /// 클로닝될 아이템 펩리브를 세팅한다. 
    /// </summary>
    void SettingPrefab()
    {
#region 프리팹 세팅

        // GameObject.Find only returns active objects. Both roots must be active when Init runs,
        // or .transform throws.
        Transform Content = GameObject.Find("MenuContentsUI").transform;
        m_AreaTopLeft = Content.FindChild("Camera/CrusaderMatchBoxArea/TopLeft").transform;
        m_AreaBotRight = Content.FindChild("Camera/CrusaderMatchBoxArea/BottomRight").transform;
        Transform MenuMainItemList = GameObject.Find("MenuMainItemListUI2").transform;

        m_itemMyGuardianList = MenuMainItemList.FindChild("AnchorCenter/Panel/CrusaderMyGuardianList").transform;
        m_itemMyBattleList = MenuMainItemList.FindChild("AnchorCenter/Panel/CrusaderMyBattleGuardianList").transform;
        m_itemEnemyList = MenuMainItemList.FindChild("AnchorCenter/Panel/CrusaderEnemyGuardianList").transform;

        m_ItemBoxUIAnchor = MenuMainItemList.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        m_uiViewport = MenuMainItemList.FindChild("Camera").GetComponent<UIViewport>();


        // The box prefabs are fetched again on every call, unlike the window-local references
        // below.
        m_GuardianBox = BoxFctoryManager.instance.GetGuardianBox_General();
        m_SimpleBox = BoxFctoryManager.instance.GetSimpleItemBox_General();

#endregion

#region RewardWindow

        // This window's own child references are looked up only on the first call. Later calls
        // reuse the cached components.
        if (!this.initPrefeb)
        {
            // 버튼
            m_btnEnd = this.transform.FindChild("BtnEnd").gameObject;
            m_btnEndBG = this.transform.FindChild("BtnEnd/Background").GetComponent<UISprite>();
            m_btnEndIcon = this.transform.FindChild("BtnEnd/Icon").GetComponent<UISprite>();
            m_btnEndText = this.transform.FindChild("BtnEnd/Text").GetComponent<TextMesh>();
            m_btnRewardInfo = this.transform.FindChild("BtnRewardInfo").gameObject;
            m_btnRewardInfoBG = this.transform.FindChild("BtnRewardInfo/Background").GetComponent<UISprite>();
            m_btnRewardInfoIcon = this.transform.FindChild("BtnRewardInfo/Icon").GetComponent<UISprite>();
            m_btnRewardInfoText = this.transform.FindChild("BtnRewardInfo/Text").GetComponent<TextMesh>();
            m_btnStartText = this.transform.FindChild("BtnStart/Text").GetComponent<UITexture>();
            m_btnStartBG = this.transform.FindChild("BtnStart/Background").GetComponent<UITexture>();

            m_roundText = this.transform.FindChild("RoundText").GetComponent<UILabel>();
            m_refreshDeckBtnGroup = this.transform.FindChild("RefreshDeckBtnGroup").gameObject;
            m_crystalCountText = this.transform.FindChild("RefreshDeckBtnGroup/BtnDeckSetup/CountText").GetComponent<UILabel>();
            m_timeText = this.transform.FindChild("TimeGroup/TimeText").GetComponent<TextMesh>();
            m_deckBtnGroup = this.transform.FindChild("DeckBtnGroup").gameObject;
            m_timeGroup = this.transform.FindChild("TimeGroup").gameObject;
            m_btnSearchEnemy = this.transform.FindChild("BtnSearchEnemy").gameObject;
            m_userID = this.transform.FindChild("myTeam/UserIDText").GetComponent<TextMesh>();
            m_enemyID = this.transform.FindChild("EnemyTeam/EnemyIDText").GetComponent<TextMesh>();
            m_EnemyEmptyIcon = this.transform.FindChild("EnemyTeam/Icons").gameObject;
            m_costText = this.transform.FindChild("CostText").GetComponent<UILabel>();

            // Set last so a throwing lookup above causes a full retry next time.
            this.initPrefeb = true;
        }

#endregion

    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {
        // unload 등록
        StagePropertie.RegisteUnload(this, false);


        // 프리팹 세팅
        SettingPrefab();


        // UIViewport 및 UIAnchor에 참조 잡기
        this.m_uiViewport.topLeft = m_AreaTopLeft;
        this.m_uiViewport.bottomRight = m_AreaBotRight;
        // The viewport and the anchor both render through the nearest parent named Camera above
        // this window.
        this.m_uiViewport.sourceCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();
        this.m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", this.transform).GetComponent<Camera>();

        // Resets the viewport's position so the area markers alone define the visible region.
        this.m_uiViewport.transform.localPosition = Vector3.zero;

        MenuBtnTopUI.topMenuMode = MenuBtnTopUI.TopMenuMode.Crusader;



        // The cost map must contain the user's MaxLevel. A missing key throws
        // KeyNotFoundException, and the status request below is then never sent.
        m_LeagueCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;

        // Init returns before the window is filled. All box building happens in UIRefresh once the
        // server replies.
        GetCrusadeStatus_Server(CRUSADE_COMMAND.CRUSADE_COMMAND_CHECK, UIRefresh);
    }

    /// <summary>
    /// Receives the status value from the server reply.
    /// </summary>
    delegate void cbCrusaderStatus(CRUSADE_STATUS _status);
    /// <summary>
    /// Sends one command byte and waits for the status reply. The callback copies status, round,
    /// HP-recovery count and start count into CrusaderModeManager, then calls the optional callback
    /// with the status. CHECK, END, CASH_INIT and HP_RECOVERY all use this path, each with its own
    /// follow-up.
    /// </summary>
    private void GetCrusadeStatus_Server(CRUSADE_COMMAND _CrusadeCommand, cbCrusaderStatus _cbCrusaderStatus = null)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_STATUS sMsg = new Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_STATUS();
        sMsg.command = (byte)_CrusadeCommand;

        ServerMessage.instance.SendToServer(sMsg, Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_STATUS, (rByte) =>
        {
            Server.MsgStruct.SMESSAGE_RESULT_CRUSADE_STATUS sEvent = new Server.MsgStruct.SMESSAGE_RESULT_CRUSADE_STATUS(rByte);

            // The manager is updated before the callback runs, so UIRefresh reads the new _nRound.
            CrusaderModeManager.instance._Status = sEvent.status;
            CrusaderModeManager.instance._nRound = sEvent.round;
            CrusaderModeManager.instance._nHPRecoveryCount = sEvent.hpRecoveryCount;
            CrusaderModeManager.instance._nStartCount = sEvent.startCount;

            if(_cbCrusaderStatus != null)
                _cbCrusaderStatus((CRUSADE_STATUS)sEvent.status);
        });
    }

    /// <summary>
    /// 성전 UI 다시 그리기
    /// </summary>
    private void UIRefresh(CRUSADE_STATUS _status)
    {
        // Clearing first keeps a second refresh from stacking boxes. It also lets the
        // Dictionary.Add calls later succeed, since Add throws on a key that already exists.
        DestroyItemBox(m_BaseItemBoxs);
        DestroyItemBox(m_BattleItemBoxs);
        DestroyItemBox(m_EnemyItemBoxs);

        m_userID.text = string.Format("{0}", GHGlobal.instance.userInfo.nickName);
        m_enemyID.text = string.Empty;
        m_costText.text = string.Empty;

        // Defaults for every status. Each case below switches on only what it needs.
        m_EnemyEmptyIcon.SetActive(true);
        m_timeGroup.SetActive(false);
        
        // A status not listed here leaves the window in the reset state above.
        switch (_status)
        {
            // A new run can be set up. The deck group is shown and End/Reward stay greyed.
            case CRUSADE_STATUS.CRUSADE_STATUS_AVAILABLE_START:
                {
                    m_deckBtnGroup.SetActive(true);
                    m_refreshDeckBtnGroup.SetActive(false);
                    SetBtnDisable(false);
                    if (GHGlobal.ShowDebugLog) Debug.Log("CRUSADE_STATUS : CRUSADE_STATUS_AVAILABLE_START");
                }
                break;

            // No run is possible yet. Everything is hidden except the countdown to the reset time.
            case CRUSADE_STATUS.CRUSADE_STATUS_NOT_AVAILABLE_START:
                {
                    m_roundText.text = string.Empty;
                    m_refreshDeckBtnGroup.SetActive(false);
                    StartActivation(false);
                    m_deckBtnGroup.SetActive(false);                    
                    SetBtnDisable(false);
                    m_timeGroup.SetActive(true);
                    // RefreshRemainTime updates the countdown once per second until the reset time
                    // passes.
                    StartCoroutine(RefreshRemainTime());
                    if (GHGlobal.ShowDebugLog) Debug.Log("CRUSADE_STATUS : CRUSADE_STATUS_NOT_AVAILABLE_START");
                }
                break;

            // A run is in progress. End/Reward become clickable, and the round number decides what
            // else loads.
            case CRUSADE_STATUS.CRUSADE_STATUS_STARTED:
                {
                    m_deckBtnGroup.SetActive(false);
                    m_refreshDeckBtnGroup.SetActive(false);
                    SetBtnDisable(true);
                    // 12라운드 초과시 완료
                    if (CrusaderModeManager.instance._nRound > 12)
                    {
                        // Rounds above 12 count as finished. Round 13, for example, opens the
                        // completion window and greys out start.
                        GHSingleton<CrusaderCompleteWindow, CrusaderCompleteWindowAttribute>.instance.Init();
                        m_roundText.text = string.Empty;
                        StartActivation(false);
                    }
                    else if (CrusaderModeManager.instance._nRound == 0)
                    {
                        // Round 0 shows no round text and loads no formations.
                        m_roundText.text = string.Empty;
                    }
                    else
                    {
                        // Round 3, for example, shows "Round 3".
                        m_roundText.text = string.Format("Round {0}", CrusaderModeManager.instance._nRound);

                        if (CrusaderModeManager.instance._GuardianBattleInfos.Count > 0)
                        {
                            // Removes battle entries with hp <= 0 before any box is built, so
                            // defeated guardians do not reappear.
                            CheckBattleGuardianHP();
                        }

                        // The first callback fills the 20-slot roster grid. The second fills the
                        // battle column from the list the manager rebuilt.
                        GetPlayerFormation_Server(CreatePlayerFomationBox, CreatePlayerBettleFomationBox);

                        // The opponent request goes out without waiting for the player formation.
                        // Each reply writes only its own box collection.
                        GetEnemyBattleFormation_Server(CreateEnemyBettleFormationBox);
                    }
                }
                break;

            // A paid reset is offered. The deck-refresh group shows the crystal price and the
            // countdown runs.
            case CRUSADE_STATUS.CRUSADE_STATUS_AVAILABLE_CASH_INIT:
                {
                    m_roundText.text = string.Empty;
                    m_refreshDeckBtnGroup.SetActive(true);
                    StartActivation(false);
                    m_deckBtnGroup.SetActive(false);
                    m_CRPlayCrystalCost = int.Parse(CodeMGR.GetCode("Crusade", "CASH_INIT")[0]);
                    m_crystalCountText.text = string.Format("{0}", m_CRPlayCrystalCost);
                    SetBtnDisable(false);
                    m_timeGroup.SetActive(true);
                    StartCoroutine(RefreshRemainTime());
                    if (GHGlobal.ShowDebugLog) Debug.Log("CRUSADE_STATUS : CRUSADE_STATUS_AVAILABLE_CASH_INIT");
                }
                break;
        }
    }

    /// <summary>
    /// b == false greys out the End and Reward buttons and turns off their colliders. b == true
    /// restores full colour and clicks.
    /// </summary>
    private void SetBtnDisable(bool b)
    {
        if (b == false)
        {
            m_btnEnd.GetComponent<BoxCollider>().enabled = false;
            m_btnRewardInfo.GetComponent<BoxCollider>().enabled = false;
            m_btnEndText.color = new UnityEngine.Color32(133, 124, 110, 255);
            m_btnRewardInfoText.color = new UnityEngine.Color32(133, 124, 110, 255);
            m_btnEndIcon.alpha = 0.3f;
            m_btnRewardInfoIcon.alpha = 0.3f;
            m_btnEndBG.color = new UnityEngine.Color32(199, 199, 199, 255);
            m_btnRewardInfoBG.color = new UnityEngine.Color32(199, 199, 199, 255);

            // The background sprite is switched along with the colour tint.
            m_btnEndBG.spriteName = string.Format("btnCB");
            m_btnRewardInfoBG.spriteName = string.Format("btnCB");
        }
        else
        {
            m_btnEndBG.spriteName = string.Format("btnC");
            m_btnRewardInfoBG.spriteName = string.Format("btnC");

            m_btnEndText.color = new UnityEngine.Color32(246, 235, 219, 255);
            m_btnRewardInfoText.color = new UnityEngine.Color32(246, 235, 219, 255);
            m_btnEnd.GetComponent<BoxCollider>().enabled = true;
            m_btnRewardInfo.GetComponent<BoxCollider>().enabled = true;
            m_btnEndIcon.alpha = 1.0f;
            m_btnRewardInfoIcon.alpha = 1.0f;
            m_btnEndBG.alpha = 1.0f;
            m_btnRewardInfoBG.alpha = 1.0f;
        }
    }

    /// <summary>
    /// 유저 배치 가디언 가져오기
    /// </summary>
    private void GetPlayerFormation_Server(cbGuardianInfos _CallbackFn_Base, cbGuardianInfos _CallbackFn_Battle)
    {
        // Cache path. If the manager already holds roster entries, the battle list is rebuilt from
        // them and both callbacks run at once, with no request.
        if (CrusaderModeManager.instance._GuardianBaseInfos != null)
        {
            if (CrusaderModeManager.instance._GuardianBaseInfos.Count > 0)
            {
                CrusaderModeManager.instance.GetCrusaderBattleGuardianData();
                if (_CallbackFn_Base != null)
                    _CallbackFn_Base(CrusaderModeManager.instance._GuardianBaseInfos);
                if (_CallbackFn_Battle != null)
                    _CallbackFn_Battle(CrusaderModeManager.instance._GuardianBattleInfos);
                return;
            }
        }

        // The roster is not cached, so it is requested from the server.
        Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_FORMATION sMsg = new Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_FORMATION();

        ServerMessage.instance.SendToServer(sMsg, Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_FORMATION, (rByte) =>
        {
            Server.MsgStruct.SMESSAGE_RESULT_CRUSADE_FORMATION sEvent = new Server.MsgStruct.SMESSAGE_RESULT_CRUSADE_FORMATION(rByte);

            // Replaces the roster with an empty list before filling it, so earlier entries never
            // carry over.
            CrusaderModeManager.instance._GuardianBaseInfos = new List<CRUSADE_GUARDIAN>(20);

            for (int i = 0; i < sEvent.crusadeGuardian.Count; i++)
            {
                // Reply entries whose eid is not in the local guardian map are skipped and never
                // shown.
                Client.GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(sEvent.crusadeGuardian[i].eid);
                if (guardian == null)
                {
                    continue;
                }
                // Attaches the local guardian data, keeping the server's deploy index and HP.
                sEvent.crusadeGuardian[i].SetGuardianInfo(guardian, 0, sEvent.crusadeGuardian[i].deployIndex, sEvent.crusadeGuardian[i].hp);
                // base 리스트 갱신
                CrusaderModeManager.instance._GuardianBaseInfos.Add(sEvent.crusadeGuardian[i]);
            }
            // The battle list is derived only after the roster is complete.
            CrusaderModeManager.instance.GetCrusaderBattleGuardianData();   // battle 리스트 갱신

            if (_CallbackFn_Base != null)
                _CallbackFn_Base(CrusaderModeManager.instance._GuardianBaseInfos);
            if (_CallbackFn_Battle != null)
                _CallbackFn_Battle(CrusaderModeManager.instance._GuardianBattleInfos);
        });
    }   // GetPlayerFormation_Server

    /// <summary>
    /// Callback that receives a list of guardian entries to turn into boxes.
    /// </summary>
    delegate void cbGuardianInfos(List<CRUSADE_GUARDIAN> _guardianInfos);

    /// <summary>
    /// 유저 전체 가디언 표시
    /// </summary>
    private void CreatePlayerFomationBox(List<CRUSADE_GUARDIAN> _guardianInfos)
    {
        // No list means no grid, not even empty slots.
        if (_guardianInfos == null)
        {
            return;
        }
        // 최대 20개
        for (int i = 0; i < 20; i++)
        {
            // Always builds 20 slots, 5 per row in 4 rows, each a guardian box or an empty-slot
            // box.
            GameObject boxPrefab = null;
            // Placeholder key for an empty slot: slot 0 gets -500 and slot 19 gets -481. It is
            // replaced by the real eid when the slot holds a guardian.
            long eid = i - 500;         // 비어있는 칸위치 : 음수로 초기화

            // The roster list fills from index 0, so every index at or past Count, or with eid 0,
            // is shown empty.
            if (_guardianInfos.Count > i && _guardianInfos[i].eid != 0)     // 가디언 전체에 리스트를 대입하였으니 가디언이 있는 공간이면
            {
                boxPrefab = TG.Instantiate(this.m_GuardianBox) as GameObject;

                Boxinterface.BoxBasicInfo boxBasic = new Boxinterface.BoxBasicInfo();
                boxBasic.ItemEID = _guardianInfos[i].eid;
                boxBasic.ItemCID = _guardianInfos[i].cid;
                boxBasic.nType = (int)Boxinterface.BoxType.eGuardian;
                boxBasic.nCount = 0;

                // Clicking a roster box toggles that guardian in or out of the battle list.
                boxBasic.cbOnClickFn = SelectBaseGuardianBox;
                boxBasic.cbOnPressFn = null;
                boxBasic.IsOnBecame = false;
                boxBasic.IsScroll = false;

                GuardianBox_General guardianBox = boxPrefab.GetComponent<GuardianBox_General>();

                Client.GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(_guardianInfos[i].eid);
                guardianBox.init(guardian, MyGuardianList.SortType.None, true, boxBasic, GuardianBox_General.BoxGroupType.eHPGroup, _guardianInfos[i].hp);

                // Roster boxes already in the battle list get the selection mark.
                if (CrusaderModeManager.instance.IsHaveBattleGuardian(_guardianInfos[i].eid))
                {
                    guardianBox.SetSelectMark(true);
                }

                eid = _guardianInfos[i].eid;
                guardianBox.SetIsMiniIcon(true);
            }
            else
            {
                // Empty slots use the simple box with default info, so ItemEID stays 0 and clicks
                // on them are ignored.
                boxPrefab = TG.Instantiate(this.m_SimpleBox) as GameObject;
                SimpleItemBox_General simpleBox = boxPrefab.GetComponent<SimpleItemBox_General>();

                simpleBox.CustomInit(new Boxinterface.BoxBasicInfo(), "emptyGuardian", null);
            }

            // Skips the slot if no instance was created.
            if (boxPrefab == null)
            {
                continue;
            }

            boxPrefab.name = m_GuardianBox.name + i;
            boxPrefab.transform.parent = m_itemMyGuardianList;
            boxPrefab.transform.localScale = Vector3.one;
            // Grid position from the slot index. Slot 7 lands at x = 94 * 2 = 188 and y = -96 * 1
            // = -96.
            boxPrefab.transform.localPosition = new Vector3(94 * (i % 5), -96 * (i / 5), 0);

            boxPrefab.SetActive(true);

            // The key must be new. The clear in UIRefresh and the distinct placeholder keys
            // provide that for empty slots.
            m_BaseItemBoxs.Add(eid, boxPrefab);            
        }
    }

    /// <summary>
    /// 적 배치 정보 및 UI Box 생성
    /// </summary>
    private void GetEnemyBattleFormation_Server(cbGuardianInfos _CallbackFn)
    {
        // Until a reply with guardians arrives, the window assumes no opponent and offers the
        // search button.
        m_isEnemy = false;
        m_EnemyEmptyIcon.SetActive(false);
        m_btnSearchEnemy.SetActive(true);

        Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_ENEMY_FORMATION sMsg = new Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_ENEMY_FORMATION();
        sMsg.strNickName = GHGlobal.instance.userInfo.nickName;

        // The manager's opponent list is emptied now and replaced by the reply's list on arrival.
        CrusaderModeManager.instance._GuardianEnemyInfos.Clear();

        ServerMessage.instance.SendToServer(sMsg, Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION, (rByte) =>
        {
            Server.MsgStruct.SMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION sEvent = new Server.MsgStruct.SMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION(rByte);

            // An opponent counts as found only if the reply holds at least one guardian.
            if (sEvent.crusadeGuardian.Count > 0)
            {
                m_isEnemy = true;
                m_EnemyEmptyIcon.SetActive(true);
                m_btnSearchEnemy.SetActive(false);
            }

            CrusaderModeManager.instance._GuardianEnemyInfos = sEvent.crusadeGuardian;
            // An empty nickname is replaced with a fixed fallback label before display.
            CrusaderModeManager.instance._EnemyName = sEvent.strNickName == string.Empty ? "UnNone" : sEvent.strNickName;

            m_enemyID.text = CrusaderModeManager.instance._EnemyName;

            if (_CallbackFn != null)
                _CallbackFn(CrusaderModeManager.instance._GuardianEnemyInfos);
        });
    }   // GetEnemyBattleFormation_Server(cbGuardianInfos _CallbackFn)

    /// <summary>
    /// 적 배치 목록 UI 생성
    /// </summary>
    private void CreateEnemyBettleFormationBox(List<CRUSADE_GUARDIAN> _enemyGuardianInfos)
    {
        // If the window was closed before the reply came, no boxes are created.
        if (gameObject.activeInHierarchy == false)
            return;

        // size가 5 미만으로가 몇군데 배치되었다는 의미로 for문으로 처리
        for (int i = 0; i < _enemyGuardianInfos.Count; i++)
        {
            // At most five opponent boxes are shown, even if the reply holds more.
            if (i >= 5)
                break;

            GameObject boxPrefab = TG.Instantiate(this.m_GuardianBox) as GameObject;

            Boxinterface.BoxBasicInfo boxBasic = new Boxinterface.BoxBasicInfo();
            boxBasic.ItemEID = _enemyGuardianInfos[i].eid;
            boxBasic.ItemCID = _enemyGuardianInfos[i].cid;
            boxBasic.nType = (int)Boxinterface.BoxType.eGuardian;
            boxBasic.nCount = 0;
            boxBasic.cbOnClickFn = null;
            boxBasic.cbOnPressFn = null;
            boxBasic.IsOnBecame = false;
            boxBasic.IsScroll = false;

            GuardianBox_General guardianBox = boxPrefab.GetComponent<GuardianBox_General>();


            // Opponent guardians are not in the local map, so their info is built from the reply's
            // eid, cid, level, skill level and awake level.
            Client.GuardianInfo guardian = new Client.GuardianInfo(
                _enemyGuardianInfos[i].eid,
                _enemyGuardianInfos[i].cid,
                _enemyGuardianInfos[i].nLev,
                _enemyGuardianInfos[i].nSkillLev,
                _enemyGuardianInfos[i].nAwakeLev);

            guardianBox.init(guardian, MyGuardianList.SortType.None, true, boxBasic, GuardianBox_General.BoxGroupType.eHPGroup, _enemyGuardianInfos[i].hp);

            // The row comes from the server's deploy index, not list order. deployIndex 2 gives y
            // = -188.
            int setIdx = _enemyGuardianInfos[i].deployIndex / m_SelectLimitIndex;

            boxPrefab.transform.parent = m_itemEnemyList;
            boxPrefab.transform.localPosition = new Vector3(0, -94 * setIdx, 0);
            boxPrefab.transform.localScale = new Vector3(1, 1, 1);

            boxPrefab.SetActive(true);

            m_EnemyItemBoxs.Add(boxPrefab);
        }   // for (int i = 0; i < _enemyGuardianInfos.Count; i++)
    }

    /// <summary>
    /// 리스트에 표시되는 유저 배치
    /// </summary>
    private void CreatePlayerBettleFomationBox(List<CRUSADE_GUARDIAN> _PlayerGuardianInfos)
    {
        // If the reply came after the window closed, nothing is built.
        if (gameObject.activeInHierarchy == false)
            return;
        // Restarts the row count so the column is laid out from the top.
        m_SelectItemIndex = 0;
        for (int i = 0; i < _PlayerGuardianInfos.Count; i++)
        {
            if (i >= 5)
                break;

            GameObject boxPrefab = TG.Instantiate(this.m_GuardianBox) as GameObject;

            Boxinterface.BoxBasicInfo boxBasic = new Boxinterface.BoxBasicInfo();
            boxBasic.ItemEID = _PlayerGuardianInfos[i].eid;
            boxBasic.ItemCID = _PlayerGuardianInfos[i].cid;
            boxBasic.nType = (int)Boxinterface.BoxType.eGuardian;
            boxBasic.nCount = 0;
            // Clicking a battle box removes it from the battle list.
            boxBasic.cbOnClickFn = SelectBettleGuardianBox;
            boxBasic.cbOnPressFn = null;
            boxBasic.IsOnBecame = false;
            boxBasic.IsScroll = false;

            GuardianBox_General guardianBox = boxPrefab.GetComponent<GuardianBox_General>();
            Client.GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(_PlayerGuardianInfos[i].eid);

            guardianBox.init(guardian, MyGuardianList.SortType.None, true, boxBasic, GuardianBox_General.BoxGroupType.eHPGroup, _PlayerGuardianInfos[i].hp);

            // Row equals the list index here. The third entry gets y = -188.
            int setIdx = i / m_SelectLimitIndex;

            boxPrefab.transform.parent = m_itemMyBattleList;
            boxPrefab.transform.localPosition = new Vector3(0, -94 * setIdx, 0);
            boxPrefab.transform.localScale = Vector3.one;

            boxPrefab.SetActive(true);

            // A repeated eid in the list would make Add throw here.
            m_BattleItemBoxs.Add(_PlayerGuardianInfos[i].eid, boxPrefab);

            m_SelectItemIndex++;
        }   // for (int i = 0; i < _guardianInfos.Count; i++)
        // Cost and start-button state are updated after the whole column is placed.
        CostReCalculation_RefreshCostUI();

        BattleGuardianCountAndCostCheck();
    }

    /// <summary>
    /// 전투 리스트 추가
    /// </summary>
    private void AddPlayerBettleFomationBox(Client.GuardianInfo _PlayerGuardianInfo, float _hp)
    {
        // Does nothing while the window is inactive. The caller has already added the guardian to
        // the manager's list.
        if (gameObject.activeInHierarchy == false)
            return;
        GameObject boxPrefab = TG.Instantiate(this.m_GuardianBox) as GameObject;

        Boxinterface.BoxBasicInfo boxBasic = new Boxinterface.BoxBasicInfo();
        boxBasic.ItemEID = _PlayerGuardianInfo.itemUID;
        boxBasic.ItemCID = _PlayerGuardianInfo.guardianID;
        boxBasic.nType = (int)Boxinterface.BoxType.eGuardian;
        boxBasic.nCount = 0;
        boxBasic.cbOnClickFn = SelectBettleGuardianBox;
        boxBasic.cbOnPressFn = null;
        boxBasic.IsOnBecame = false;
        boxBasic.IsScroll = false;

        GuardianBox_General guardianBox = boxPrefab.GetComponent<GuardianBox_General>();
        Client.GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(_PlayerGuardianInfo.itemUID);

        guardianBox.init(guardian, MyGuardianList.SortType.None, true, boxBasic, GuardianBox_General.BoxGroupType.eHPGroup, _hp);

        // The new box goes one row below the current ones. With two boxes placed,
        // m_SelectItemIndex is 2 and y = -188.
        int setIdx = m_SelectItemIndex / m_SelectLimitIndex;

        boxPrefab.transform.parent = m_itemMyBattleList;
        boxPrefab.transform.localPosition = new Vector3(0, -94 * setIdx, 0);
        boxPrefab.transform.localScale = Vector3.one;

        boxPrefab.SetActive(true);

        m_SelectItemIndex++;
        // A highlight effect is placed at the new row, slightly in front (z = -5). Only the latest
        // effect is kept in m_effectPrefab.
        m_effectPrefab = BundleManager.InstantiateObject("selectEffect2") as GameObject;
        m_effectPrefab.transform.parent = m_itemMyBattleList;
        m_effectPrefab.transform.localPosition = new Vector3(0, -94 * setIdx, -5);

        // Keyed by itemUID, so removal by eid later finds this box.
        m_BattleItemBoxs.Add(_PlayerGuardianInfo.itemUID, boxPrefab);

        CostReCalculation_RefreshCostUI();

        BattleGuardianCountAndCostCheck();
    }

    /// <summary>
    /// Three outcomes. No battle boxes gives a grey start and blank cost. A sum over the limit,
    /// such as 12 / 10, gives a grey start and red text. Otherwise start is lit and the text is
    /// white, replacing the colour CostReCalculation_RefreshCostUI set.
    /// </summary>
    private void BattleGuardianCountAndCostCheck()
    {
        if (m_BattleItemBoxs.Count <= 0)
        {
            StartActivation(false);
            m_costText.text = string.Empty;
        }
        else if (m_SumGuardianCost > m_LeagueCost)
        {
            StartActivation(false);
            m_costText.text = string.Format("{0} / {1}", m_SumGuardianCost, m_LeagueCost);
            m_costText.color = new UnityEngine.Color32(250, 10, 10, 255);
        }
        else
        {
            StartActivation(true);
            m_costText.text = string.Format("{0} / {1}", m_SumGuardianCost, m_LeagueCost);
            m_costText.color = new UnityEngine.Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// Countdown coroutine. It stops by itself once the reset time has passed.
    /// </summary>
    private IEnumerator RefreshRemainTime()
    {
        // Asks the manager to recompute its reset time before it is read.
        CrusaderModeManager.instance.ResetTimeCrusader();

        DateTime m_CRResetTime = CrusaderModeManager.instance.m_CrusaderResetTime;

        // The countdown runs from local real time. When the span is zero or negative, the loop
        // never runs and the text keeps its old value.
        TimeSpan span = m_CRResetTime - GHGlobal.GetCurrentRealDateTime();
        WaitForSeconds waitTick = new WaitForSeconds(1.0f);

        while (span.Ticks > 0)
        {
            // Shows the hours, minutes and seconds parts as two digits each. Hours is the 0–23
            // part, so whole days are not shown.
            m_timeText.text = string.Format("<color=#72ff00>{0:d2}:{1:d2}:{2:d2}</color>", span.Hours, span.Minutes, span.Seconds);
            yield return waitTick;
            span = m_CRResetTime - GHGlobal.GetCurrentRealDateTime();
        }
    }

    /// <summary>
    /// 선택된 박스 위치 재조정 (선택 해제시)
    /// </summary>
    private void RefreshBattleGuardianPos()
    {
        // Moves the remaining boxes up after a removal. Removing the second of three leaves two
        // boxes at rows 0 and 1 and sets m_SelectItemIndex to 2.
        m_SelectItemIndex = 0;
        foreach (var item in m_BattleItemBoxs)
        {
            int setIdx = m_SelectItemIndex / m_SelectLimitIndex;

            //전투 리스트는 섞이지 않으니 바로 대입
            item.Value.transform.localPosition = new Vector3(0, -94 * setIdx, 0);
            m_SelectItemIndex++;
        }
    }

    /// <summary>
    /// 배치 선택한 가디언이 추가 또는 제거되었을때 코스트 계산을 다시한다.
    /// </summary>
    private void CostReCalculation_RefreshCostUI()
    {
        // 코스트 계산
        m_SumGuardianCost = 0;
        // Looks up each battle entry's guardian by eid and adds that monster type's NeedPopulation
        // to the total.
        foreach (var item in CrusaderModeManager.instance._GuardianBattleInfos)
        {            
            int monserId = GHGlobal.instance.guardianInfoMap.GetByUID(item.eid).guardianID;

            m_SumGuardianCost += GlobalData.GetMonsterAttributeByGuardianID(monserId).NeedPopulation;
        }       // foreach (var item in CrusaderModeManager.instance._GuardianBattleInfos)


        // A zero total leaves the cost text blank.
        if (m_SumGuardianCost > 0)
        {
            m_costText.text = string.Format("{0} / {1}", m_SumGuardianCost, m_LeagueCost);
        }
        else
        {
            m_costText.text = string.Empty;
        }

        // Red above the league cost, green at or below it.
        if (m_SumGuardianCost > m_LeagueCost)
        {
            m_costText.color = new UnityEngine.Color32(250, 10, 10, 255);
        }
        else
        {
            m_costText.color = new UnityEngine.Color32(0, 255, 44, 255);
        }
    }

    /// <summary>
    /// Changes only the start button's look. MessageStart still runs its own checks when pressed.
    /// </summary>
    public void StartActivation(bool b)
    {
        if (b == true)
        {
            m_btnStartBG.mainTexture = TG.GetIcon("BtnImageAttackCastle");
            m_btnStartText.shader = StagePropertie.UnlitTransparentColored;
        }
        else
        {
            m_btnStartBG.mainTexture = TG.GetIcon("BtnImageAttackCastleGray"); ;
            m_btnStartText.shader = StagePropertie.GrayWithAlpha;
        }
    }

    /// <summary>
    /// Counts spawned battle boxes, not the manager's list.
    /// </summary>
    public bool IsSelectMaxCount()
    {
        return m_BattleItemBoxs.Count >= 5;
    }

    /// <summary>
    /// 기본 리스트 선택
    /// </summary>
    private void SelectBaseGuardianBox(Boxinterface _boxInfo)
    {
        // Empty-slot boxes carry ItemEID 0 and are ignored.
        if (_boxInfo.m_BoxInfo.ItemEID == 0)
        {
            return;
        }

        // A guardian that is not yet selected cannot be added once the battle list holds 5.
        // Already selected ones can still be removed.
        if (_boxInfo.IsSelectMark() == false && CrusaderModeManager.instance._GuardianBattleInfos.Count >= 5)
        {
            return;
        }

        // This handler is only attached to GuardianBox_General instances, so the cast matches.
        GuardianBox_General selectGuardian = _boxInfo as GuardianBox_General;
        long eid = selectGuardian.m_GuardianInfo.itemUID;

        // Toggle. A guardian already in the battle list is removed from the manager, its box is
        // destroyed, the column is restacked and its roster mark is cleared.
        if (CrusaderModeManager.instance.IsHaveBattleGuardian(eid))
        {
            CrusaderModeManager.instance.RemoveBattleGuardian(eid);

            if (m_BattleItemBoxs.ContainsKey(eid) == true)
            {
                GameObject.Destroy(m_BattleItemBoxs[eid]);
                m_BattleItemBoxs.Remove(eid);
            }

            RefreshBattleGuardianPos();
            _boxInfo.SetSelectMark(false);
            CostReCalculation_RefreshCostUI();
            BattleGuardianCountAndCostCheck();
            return;
        }

        // A second cap, this time on the number of spawned battle boxes.
        if (IsSelectMaxCount())
        {
            return;
        }

        // The guardian must be in the roster list. If it is not, nothing is added.
        CRUSADE_GUARDIAN guardian = CrusaderModeManager.instance.GetBaseGuardian(selectGuardian.m_GuardianInfo.itemUID);
        if (guardian == null)
        {
            return;
        }

        // The manager list is updated before the box is added, so the cost sum inside
        // AddPlayerBettleFomationBox already includes this guardian.
        CrusaderModeManager.instance.AddBattleGuardian(guardian);
        AddPlayerBettleFomationBox(selectGuardian.m_GuardianInfo, selectGuardian.m_GuardianHPRate);
        _boxInfo.SetSelectMark(true);
    }

    /// <summary>
    /// 전투 리스트 선택 선택
    /// </summary>
    private void SelectBettleGuardianBox(Boxinterface _boxInfo)
    {
        // Ignores boxes that carry ItemEID 0.
        if (_boxInfo.m_BoxInfo.ItemEID == 0)
        {
            return;
        }

        GuardianBox_General selectGuardian = _boxInfo as GuardianBox_General;
        long eid = selectGuardian.m_GuardianInfo.itemUID;

        // Clicking a battle box only removes. It also clears the mark on the matching roster box,
        // if one exists.
        if (CrusaderModeManager.instance.IsHaveBattleGuardian(eid))
        {
            CrusaderModeManager.instance.RemoveBattleGuardian(eid);

            if (m_BattleItemBoxs.ContainsKey(eid) == true)
            {
                GameObject.Destroy(m_BattleItemBoxs[eid]);
                m_BattleItemBoxs.Remove(eid);
            }

            RefreshBattleGuardianPos();

            if (m_BaseItemBoxs.ContainsKey(eid))
            {
                GuardianBox_General box = m_BaseItemBoxs[eid].GetComponent<GuardianBox_General>();
                if (box != null)
                {
                    box.SetSelectMark(false);
                }
            }
            CostReCalculation_RefreshCostUI();

            BattleGuardianCountAndCostCheck();
        }
    }

    /// <summary>
    /// Opens the guardian list in this mode's selection type and closes this window.
    /// </summary>
    private void ChangeCrusaderGuardian()
    {
        GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(-1, MyGuardianList.ListType.CrusaderGuardian);
        MessageClose();
    }

    /// <summary>
    /// 적 검색
    /// </summary>
    private void MessageSearchEnemy()
    {
        // Asks again for an opponent. The new boxes are added next to any opponent boxes already
        // shown.
        GetEnemyBattleFormation_Server(CreateEnemyBettleFormationBox);
    }   // MessageSearchEnemy()

    /// <summary>
    /// 전투 시작
    /// </summary>
    private IEnumerator MessageStart()
    {
        // Waits three frames before running the checks.
        yield return null;
        yield return null;
        yield return null;

        // Three checks in order: at least one battle guardian, an opponent found, and cost within
        // the limit. Each failure shows a modal and stops.
        if (CrusaderModeManager.instance._GuardianBattleInfos.Count <= 0)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("가디언미배치안내_타이틀"), GetLoc.Get("가디언미배치안내_내용"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            yield break;
        }

        if (m_isEnemy == false)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_적정보없음"), GetLoc.Get("_적정보갱신누르세요"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            yield break;
        }

        if (m_SumGuardianCost > m_LeagueCost)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_DontEnter"), GetLoc.Get("가디언_코스트부족"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            yield break;
        }

        // All checks passed, so the battle loads and this window is hidden.
        GHGlobal.instance.LoadDCCrusaderPlayer();
        gameObject.SetActive(false);
    }   // MessageStart()

    #region RewardWindow

    /// <summary>
    /// Opens the reward information window.
    /// </summary>
    private void MessageRewardInfo()
    {
        GHSingleton<CrusaderRewardInfo, CrusaderRewardInfoAttribute>.instance.Init();
    }

    /// <summary>
    /// Opens the reward confirmation window.
    /// </summary>
    private void MessageCrusaderComplete()
    {
        GHSingleton<RewardConfirm, RewardConfirmAttribute>.instance.Init();
    }

    /// <summary>
    /// 성전 완료 창 닫기
    /// => 성전 기록 날리기
    /// </summary>
    public void MessageCloseCompleteWindow()
    {
        // Sends END. The reply clears all cached lists and redraws the window.
        GetCrusadeStatus_Server(CRUSADE_COMMAND.CRUSADE_COMMAND_END, MessageEndAndUIRefresh);
    }

    /// <summary>
    /// Esc 눌렀을때 닫기
    /// </summary>
    public void MessageHome()
    {
        // ESC goes to the top menu's home action.
        MenuBtnTopUI.instance.MessageHome();
    }

    /// <summary>
    /// 선택 항목 확정
    /// </summary>
    private void MessageSelcetComplete()
    {
        // Sends START. The reply only updates the manager's status fields and closes the guardian
        // list. This window is not redrawn here.
        Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_STATUS sMsg = new Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_STATUS();
        sMsg.command = (byte)CRUSADE_COMMAND.CRUSADE_COMMAND_START;

        ServerMessage.instance.SendToServer(sMsg, Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_STATUS, (rByte) =>
        {
            Server.MsgStruct.SMESSAGE_RESULT_CRUSADE_STATUS sEvent = new Server.MsgStruct.SMESSAGE_RESULT_CRUSADE_STATUS(rByte);

            CrusaderModeManager.instance._Status = sEvent.status;
            CrusaderModeManager.instance._nRound = sEvent.round;
            CrusaderModeManager.instance._nHPRecoveryCount = sEvent.hpRecoveryCount;
            CrusaderModeManager.instance._nStartCount = sEvent.startCount;

            GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.MessageClose();
        });
    }

    /// <summary>
    /// 성전 덱과 선택한 가디언의 비교
    /// </summary>
    public void ChangeCrusaderDeck()
    {
        Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_DEPLOY sMsg = new Server.MsgStruct.SMESSAGE_REQUEST_CRUSADE_DEPLOY();

        // Dropping the cached roster makes the next GetPlayerFormation_Server call fetch it from
        // the server.
        CrusaderModeManager.instance._GuardianBaseInfos = null;

        // Builds one deploy entry per chosen guardian in the list window's selection.
        foreach (var item in GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.m_guardianInfos)
        {
            CRUSADE_DEPLOY deployGuardian = new CRUSADE_DEPLOY();

            // Each entry is sent with deployIndex 0.
            deployGuardian.deployIndex = 0;
            deployGuardian.eid = item.Value.eid;
            deployGuardian.type = item.Value.type;
            deployGuardian.hp = item.Value.hp;

            sMsg.crusadeGuardianDeploy.Add(deployGuardian);
        }

        ServerMessage.instance.SendToServer(sMsg, Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_DEPLOY, (rByte) =>
        {
            // START is sent only after the server answers the deploy.
            MessageSelcetComplete();
        });
    }

    /// <summary>
    /// 성전 입장 초기화 : 덱 재조합
    /// </summary>
    public void ResetCrusaderPlay()
    {
        // Asks the user to confirm, showing the crystal price from the code table.
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(
        new ConfirmUI.ExcuteFn(ResetCrusaderPlayCB),
        GetLoc.Get("성전입장초기화"),
        string.Format(GetLoc.Get("성전초기화크리스탈"), int.Parse(CodeMGR.GetCode("Crusade", "CASH_INIT")[0])),
        Modalable.ModalType.Modal,
        string.Empty,
        string.Empty,
        true);
    }
    private void ResetCrusaderPlayCB(ConfirmUI.QueryType query)
    {
        if (query == ConfirmUI.QueryType.Yes)
        {
            // The local crystal count is checked before the request. If it is too low, a purchase
            // prompt appears instead.
            if (GHGlobal.instance.UserCrystal >= int.Parse(CodeMGR.GetCode("Crusade", "CASH_INIT")[0]))
            {
                // On reply, the price is deducted and the window redrawn.
                GetCrusadeStatus_Server(CRUSADE_COMMAND.CRUSADE_COMMAND_CASH_INIT, UseCRPlayCrystalAndUIRefresh);
            }
            else
            {
                ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(
                new ConfirmUI.ExcuteFn(CashBuyWindow.InsufficientCrystalkFn),
                GetLoc.Get("크리스탈 부족"),
                GetLoc.Get("크리스탈부족안내"),
                Modalable.ModalType.Modeless,
                GetLoc.Get("확인"),
                GetLoc.Get("취소"),
                true);
            }
        }
        else
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("return : QueryType.No");
            return;
        }
    }
    /// <summary>
    /// Deducts the reset price from the local crystal count after the server answers, then redraws.
    /// </summary>
    private void UseCRPlayCrystalAndUIRefresh(CRUSADE_STATUS status)
    {
        m_CRPlayCrystalCost = int.Parse(CodeMGR.GetCode("Crusade", "CASH_INIT")[0]);
        GHGlobal.instance.UserCrystal -= m_CRPlayCrystalCost;
        UIRefresh(status);
    }
    private void UseHpRegenCrystalAndUIRefresh(CRUSADE_STATUS status)
    {
        // The HP recovery price comes from its own code-table entry and is deducted locally after
        // the reply.
        m_HpCrystalCost = int.Parse(CodeMGR.GetCode("Crusade", "HP_RECOVERY")[0]);
        GHGlobal.instance.UserCrystal -= m_HpCrystalCost;

        // Sets every roster entry to full HP (100) on the client.
        for (int i = 0; i < CrusaderModeManager.instance._GuardianBaseInfos.Count; i++)
        {
            CrusaderModeManager.instance._GuardianBaseInfos[i].hp = 100f;
        }

        m_effectPrefab = BundleManager.InstantiateObject("CrusedeHealEfftct") as GameObject;
        // The heal effect goes under this window's child named effectTr.
        m_effectPrefab.transform.parent = CrusaderMatchInfo.instance.transform.FindChild("effectTr").transform;
        m_effectPrefab.transform.localPosition = Vector3.one;
        UIRefresh(status);
    }

    private void MessageEndAndUIRefresh(CRUSADE_STATUS status)
    {
        // Clears roster, battle and opponent caches before the redraw, so no old formation
        // appears.
        CrusaderModeManager.instance._GuardianBaseInfos.Clear();
        CrusaderModeManager.instance._GuardianBattleInfos.Clear();
        // Called after the battle list is emptied, so the manager's stored data is also emptied.
        CrusaderModeManager.instance.SetCrusaderBattleGuardianData();
        CrusaderModeManager.instance._GuardianEnemyInfos.Clear();

        UIRefresh(status);
    }

    /// <summary>
    /// 창 닫기
    /// </summary>
    public void MessageClose()
    {
        // Destroys all spawned boxes before hiding, so a reopen starts empty.
        DestroyItemBox(m_BaseItemBoxs);
        DestroyItemBox(m_BattleItemBoxs);
        DestroyItemBox(m_EnemyItemBoxs);

        gameObject.SetActive(false);
        // Only the most recently spawned effect is destroyed.
        if (m_effectPrefab != null)
        {
            GameObject.Destroy(m_effectPrefab);    
        }
    }

    private void CheckBattleGuardianHP()
    {
        // Removes entries with hp <= 0 in place. i-- keeps the next entry from being skipped: HP
        // values [0, 0, 50] become [50].
        for (int i = 0; i < CrusaderModeManager.instance._GuardianBattleInfos.Count; i++)
        {
            CRUSADE_GUARDIAN item = CrusaderModeManager.instance._GuardianBattleInfos[i];
            if (item.hp <= 0)
            {
                CrusaderModeManager.instance._GuardianBattleInfos.RemoveAt(i);
                i--;
            }
        }

        // Stores the pruned battle list back in the manager.
        CrusaderModeManager.instance.SetCrusaderBattleGuardianData();
    }

    /// <summary>
    /// 가디언사 HP회복
    /// </summary>
    public void MessageHPRegenComplete()
    {
        // Sends HP_RECOVERY. The reply deducts crystals, refills roster HP, plays the heal effect
        // and redraws.
        GetCrusadeStatus_Server(CRUSADE_COMMAND.CRUSADE_COMMAND_HP_RECOVERY, UseHpRegenCrystalAndUIRefresh);        
    }
    #endregion RewardWindow
}   // class CrusaderMatchInfo : GHSingleton<CrusaderMatchInfo, CrusaderMatchInfoAttribute>
