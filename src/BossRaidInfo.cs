/*
 * Shows the boss raid panel in two modes, a personal raid and a guild raid, each with a scrollable
 * list of boss boxes. Init caches child objects, binds the list viewport and camera, and clears
 * old boxes. It then refreshes the key icons and recharge timer, builds eight guardian slots for
 * the selected deck, and requests boss lists from the server. In normal mode, the opened-list
 * callback starts RefreshBossList, which adds "(MY)" boxes and then requests the shared list whose
 * callback appends "(Friend)" boxes. In guild mode, RefreshGuildBossList's callback runs
 * SetGuildBossList, which places opened guild bosses and then unopened ones. Every box takes its
 * row from the shared boxYPosition counter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Server;
using static Server.MsgStruct;
using Data;

/// <summary>
/// Singleton panel; the static box lists below outlive a single instance until OnDestroy releases
/// them and sets them to null.
/// </summary>
public class BossRaidInfo : GHSingleton<BossRaidInfo , BossRaidInfoAttribute>
{
    /// <summary>
    /// Template for the eight guardian slots; it is active only while LoadRaidGuardianInfo clones
    /// it and is hidden afterwards.
    /// </summary>
    private GameObject originalGuardianItem;
    private GameObject m_ItemBox;
    /// <summary>
    /// Static list of the guardian slot clones, created lazily in SettingPrefabs and emptied by
    /// DestroyItemBox before each rebuild.
    /// </summary>
    private static BetterList<GameObject> itemBoxs;
    /// <summary>
    /// One entry per deck slot; LoadRaidGuardianInfo lays them out four per row over two rows.
    /// </summary>
    private GameObject[] guardianItems = new GameObject[8];
    
    private UIDraggableCamera uIDraggableCamera;
    private UIViewport uIViewport;
    private Transform cameraInitPosTr;
    private Transform topLeft;
    private Transform bottomRight;

    private UIAnchor      m_ItemBoxUIAnchor;
    private Transform itemListParent;

    /// <summary>
    /// Static list of every boss box currently in the list, both personal and shared;
    /// DestroyShareBossItemBox clears it but keeps the list for the next fill.
    /// </summary>
    private static BetterList<GameObject> shareBossBoxs;
    private List<Data.CBossRaidOpenedInfo> openedGuildBossList = new List<Data.CBossRaidOpenedInfo>();
    /// <summary>
    /// Holds the last opened-boss list handed to RefreshBossList.
    /// </summary>
    private static List<Data.CBossRaidOpenedInfo> bossRaidOpened;

    private UILabel keyChargeTime;
    /// <summary>
    /// Count of boss boxes placed since the last reset, used as the row index of the next box (y =
    /// -140 * row). Its final value decides whether dragging stays on (3 or more rows) and whether
    /// the no-boss mark shows (0 rows).
    /// </summary>
    private int boxYPosition;
    private GameObject noBossMark;
    private TextMesh deckName;
    private GameObject keyObj;
    private GameObject pointObj;
    private GameObject btnPointShopObj;
    
    private GameObject guildRaidInfoObj;
    private TextMesh guildPoint;
    private TextMesh guildPointTryCount;
    private GameObject btnHelp;

    /// <summary>
    /// Makes SettingPrefabs do its lookups only once per instance.
    /// </summary>
    private bool isSettingPrefabs = false;
    /// <summary>
    /// Set by Init from the menu mode; while true, noBossMark is never toggled.
    /// </summary>
    private bool isGuildRaid;

    private RaidGuardianInfo raidGuardian;

    /// <summary>
    /// Registers a closer keyed by this object's instance ID, so closing through the UI closer
    /// stack routes to MessageHome.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);

        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = this.MessageHome;
        uiCloser.tr = transform;

        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        // Uses the same instance ID key as OnEnable, so the entry pushed there is the one removed.
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Tears down shared state so the next instance starts fresh: guardian clones are destroyed,
    /// and the static lists are released and nulled so SettingPrefabs recreates them.
    /// </summary>
    void OnDestroy()
    {
        DestroyItemBox();

        // Clears the singleton only when it still points at this object, so a newer instance that
        // has already taken over is not cleared.
        if (m_instance == this)
        {
            instance = null; // Singleton variable must to be clear .
        }

        if(itemBoxs != null)
        {
            itemBoxs.Release();
            itemBoxs = null;
        }


        if (shareBossBoxs != null)
        {
            shareBossBoxs.Release();
            shareBossBoxs = null;
        }
    }

    /// <summary>
    /// Destroys each guardian clone and releases the list but keeps the reference, so
    /// LoadRaidGuardianInfo can add new clones to the same list.
    /// </summary>
    static void DestroyItemBox()
    {
        if(itemBoxs != null)
        {
            foreach(var item in itemBoxs)
            {
                Destroy(item);
            }

            itemBoxs.Release();

        }
    }
    /// <summary>
    /// Destroys the boss boxes, skipping entries already destroyed elsewhere, then clears the list
    /// so boxes from an earlier fill never stay behind the next one.
    /// </summary>
    public void DestroyShareBossItemBox()
    {
        if (shareBossBoxs == null)
            return;

        foreach (var item in shareBossBoxs)
        {
            if (item == null)
                continue;
            Destroy(item);
        }

        shareBossBoxs.Clear();

        if(openedGuildBossList != null && openedGuildBossList.Count > 0)
        {
            openedGuildBossList.Clear();
        }
    }

    /// <summary>
    /// Lazily creates the static lists and finds the template and labels that LoadRaidGuardianInfo
    /// and the timer write to; Init calls it before either of them runs.
    /// </summary>
    void SettingPrefabs()
    {
        if (isSettingPrefabs)
            return;

        if (shareBossBoxs == null)
            shareBossBoxs = new BetterList<GameObject>();

        if(itemBoxs == null)
            itemBoxs = new BetterList<GameObject>();

        originalGuardianItem = transform.FindChild("GuardianItem").gameObject;

        deckName = transform.FindChild("Deck_Info/DeckGroup/DeckName").GetComponent<TextMesh>();
        keyChargeTime = transform.FindChild("Boss_Point/Key/KeyChargeTime").GetComponent<UILabel>();

        isSettingPrefabs = true;
    }

    /// <summary>
    /// Expects Init to have assigned all four objects first; normal-mode widgets are shown or
    /// hidden together.
    /// </summary>
    private void ShowNCloseNormalRaidGameObject(bool _isbool)
    {
        keyObj.gameObject.SetActive(_isbool);
        pointObj.gameObject.SetActive(_isbool);
        btnPointShopObj.gameObject.SetActive(_isbool);
        noBossMark.gameObject.SetActive(_isbool);
    }

    private void ShowNCloseGuildRaidGameObject(bool _isbool)
    {
        guildRaidInfoObj.gameObject.SetActive(_isbool);
    }

    /// <summary>
    /// Order matters. SettingPrefabs must run before RefreshRaidInfo and LoadRaidGuardianInfo,
    /// which use keyChargeTime, deckName and the template. The viewport and camera must be bound
    /// and old boxes destroyed before the list requests go out, because their callbacks add boxes
    /// at boxYPosition.
    /// </summary>
    public void Init(MenuBtnTopUI.TopMenuMode _topMenuMode = MenuBtnTopUI.TopMenuMode.BossRaidInfo)
    {
        StagePropertie.RegisteUnload(this, false, null);
        SettingPrefabs();

        // NoBossMark is optional; every later use checks it for null.
        if(transform.FindChild("Boss_Point/NoBossMark") != null)
        {
            noBossMark = transform.FindChild("Boss_Point/NoBossMark").gameObject;
        }
        keyObj = transform.FindChild("Boss_Point/Key").gameObject;
        pointObj = transform.FindChild("Deck_Info/PointGroup").gameObject;
        btnPointShopObj = transform.FindChild("BtnPointShop").gameObject;
        
        guildRaidInfoObj = transform.FindChild("GuildRaidObject").gameObject;
        guildPointTryCount = transform.FindChild("GuildRaidObject/CanTryCount/Text").GetComponent<TextMesh>();
        guildPoint = transform.FindChild("GuildRaidObject/GuildPointGroup/GuildPoint").GetComponent<TextMesh>();
        btnHelp = transform.FindChild("BtnHelp").gameObject;

        // Any other mode matches neither case, so visibility stays as it was and isGuildRaid keeps
        // its previous value.
        switch (_topMenuMode)
        {
            case MenuBtnTopUI.TopMenuMode.BossRaidInfo:
                if(GHGlobal.ShowDebugLog)
                {
                    Debug.Log("Normal BossRaidInfo");
                }
                ShowNCloseNormalRaidGameObject(true);
                ShowNCloseGuildRaidGameObject(false);
                isGuildRaid = false;
                btnHelp.SetActive(true);
                break;
            case MenuBtnTopUI.TopMenuMode.GuildRaidInfo:
                if(GHGlobal.ShowDebugLog)
                {
                    Debug.Log("Guild BossRaidInfo");
                }
                ShowNCloseNormalRaidGameObject(false);
                ShowNCloseGuildRaidGameObject(true);
                isGuildRaid = true;
                btnHelp.SetActive(false);
                break;
        }

        // Both roots are found by name and must exist and be active, because GameObject.Find only
        // returns active objects.
        Transform itemListContent = GameObject.Find("MenuMainItemListUI").transform;
        Transform bg = GameObject.Find("MenuContentsUI").transform;

        itemListParent = itemListContent.FindChild("AnchorCenter/Panel/ShareBossItemList");
        uIDraggableCamera = itemListContent.Find("Camera").GetComponent<UIDraggableCamera>();
        m_ItemBoxUIAnchor = itemListContent.FindChild("AnchorCenter").GetComponent<UIAnchor>();
        uIViewport = itemListContent.Find("Camera").GetComponent<UIViewport>();
        topLeft = bg.FindChild("Camera/ShareBossItemArea/TopLeft");
        bottomRight = bg.FindChild("Camera/ShareBossItemArea/BottomRight").transform;
        cameraInitPosTr = bg.FindChild("Camera/ShareBossItemArea/CameraInitPos").transform;
        m_ItemBox = itemListContent.FindChild("AnchorCenter/Panel/ShareBossItem").gameObject;

        // Resets the row counter so the new list starts at the top.
        boxYPosition = 0;
        if (noBossMark != null && !isGuildRaid)
        {
            noBossMark.SetActive(false);
        }

        // The list camera renders only the area between these two markers.
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;

        // The source camera is the nearest ancestor named "Camera", so this panel must sit under
        // one.
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        uIDraggableCamera.Press(true);
        DestroyShareBossItemBox();


        // Set after the player kills their own raid boss; the coroutine opens the clear history
        // popup one frame later.
        if (GHGlobal.instance.isMyRaidBossKillByMe)
        {
            StartCoroutine(ShowBossClearHistoryCo());
        }

        RefreshRaidInfo();
        LoadRaidGuardianInfo();

        // Chooses the request flow: personal opened list followed by the shared list, or guild
        // opened list only.
        if (!isGuildRaid)
        {
            RefreshMyOpenBossList();
        }
        else
        {
            RefreshGuildBossList();
        }

    }

    /// <summary>
    /// Opens the popup at once with its last argument true, and clears the flag so the popup is not
    /// shown again.
    /// </summary>
    public void ShowBossClearHistory(CBossRaidInfo _boss)
    {
        BossClearHistory.instance.Init(_boss, BossClearHistory.PopupPosition.Center , true);
        GHGlobal.instance.isMyRaidBossKillByMe = false;
    }

    /// <summary>
    /// Waits one frame before opening the popup, then clears the flag so it shows only once per
    /// kill.
    /// </summary>
    IEnumerator ShowBossClearHistoryCo()
    {
        yield return null;

        BossClearHistory.instance.Init(GHGlobal.instance.KillByMeBossRaidInfo, BossClearHistory.PopupPosition.Center , false);
        GHGlobal.instance.isMyRaidBossKillByMe = false;
    }

    /// <summary>
    /// Returns while the panel is inactive because Unity cannot start a coroutine on an inactive
    /// object. A key icon is lit while its index is below the stamina; with stamina 3, icons 1–3
    /// show On and icons 4–5 show Off.
    /// </summary>
    public void RefreshRaidInfo()
    {
        if (!BossRaidInfo.instance.gameObject.activeInHierarchy)
            return;

        UISprite[] keyIcons = new UISprite[5];

        for (int i = 0; i < 5; i++)
        {
            keyIcons[i] = transform.FindChild(string.Format("Boss_Point/Key/KeyIcon{0}", i + 1)).GetComponent<UISprite>();

            keyIcons[i].spriteName = (GHGlobal.instance.userInfo.nBRStamina <= i ? "iconBossRaidKeyOff" : "iconBossRaidKeyOn");
        }

        StartCoroutine(BeginTimerBossRaidRestore(GHGlobal.instance.userInfo));
    }

    /// <summary>
    /// Five keys means full, so the full text is shown and the coroutine ends. Otherwise it counts
    /// down to the next key once per second and adds keys locally until it reaches five.
    /// </summary>
    IEnumerator BeginTimerBossRaidRestore(Client.UserInfo userInfo)
    {
        if (userInfo.nBRStamina == 5)
        {
            keyChargeTime.text = string.Format(GetLoc.Get("_TimeInBossRaidStaminaFull"));
        }
        else
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("Definition.RESTORE_BOSS_RAID_STAMINA_MIN = " + Definition.RESTORE_BOSS_RAID_STAMINA_MIN);
            }
            // The minute field must stay within 0–59 for this constructor, so the restore constant
            // must be below 60. With a value of 10, the target is 10:59.
            DateTime needRestoreTime = new DateTime(1, 1, 1, 0, Definition.RESTORE_BOSS_RAID_STAMINA_MIN, 59);

            while (userInfo.nBRStamina < 5)
            {
                // 이전 갱신 시간
                TimeSpan interval = new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - userInfo.GetBRLastRefreshStaminaTime();

                // Remaining time is the target minus the elapsed time. With a 10-minute restore
                // and 3:20 elapsed, 10:59 − 3:20 = 7:39 shows as "07:39"; hours are not shown by
                // the format.
                while (interval.TotalMinutes < Definition.RESTORE_BOSS_RAID_STAMINA_MIN)
                {
                    DateTime remainTimeTick = new DateTime(needRestoreTime.Ticks - interval.Ticks);
                    keyChargeTime.text = string.Format("{0:mm}:{0:ss}", remainTimeTick);
                    yield return new WaitForSeconds(1.0f);
                    // 이전 갱신 시간
                    interval = new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - userInfo.GetBRLastRefreshStaminaTime();
                }

                // The refresh stamp advances by one restore period after each key is granted, so
                // time spent past the mark is carried over and every elapsed period grants a key.
                userInfo.SetBRLastRefreshStaminaTime(userInfo.GetBRLastRefreshStaminaTime().AddMinutes(Definition.RESTORE_BOSS_RAID_STAMINA_MIN));
                // Only the local stamina copy is raised here; nothing is sent to the server.
                userInfo.nBRStamina++;
                if (userInfo.nBRStamina == 5)
                {
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Rebuilds the eight guardian slots for the currently selected deck. Old clones are destroyed
    /// first, and the template is active only while it is cloned.
    /// </summary>
    private void LoadRaidGuardianInfo()
    {
        DestroyItemBox();

        raidGuardian = GHGlobal.RaidGuardian;
        int idx = 0;
        originalGuardianItem.SetActive(true);

        RadeGuardianDeck deckData = raidGuardian.deck[raidGuardian.CurrentSelectIndex];

        raidGuardian.ValidCheck();

        deckName.text = deckData.deckName;

        // idx starts at 0 and rises with i, so both index the same slot.
        for(int i = idx; i < 8 ; ++i)
        {
            guardianItems[idx] = (GameObject)TG.Instantiate(originalGuardianItem);
            GuardianBox guardianBox = guardianItems[idx].GetComponent<GuardianBox>();
            // A slot shows a guardian only when the deck has an entry at that index with a nonzero
            // id. A deck of three guardians therefore leaves slots 3–7 empty.
            if(deckData.guardians.Count > i && deckData.guardians[i].eid != 0) // 실제 가디언 데이터 이용
            {
                Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(deckData.guardians[i].eid);
                guardianBox.InitGuardianInfo(guardianInfo, MyGuardianList.SortType.None);
            }
            else // 빈 박스
            {
                guardianBox.InitEmptyBox();
            }
            
            // 기존 프리팹 속성으로부터 복제
            guardianItems[idx].name = originalGuardianItem.name + (idx);
            guardianItems[idx].transform.parent = originalGuardianItem.transform.parent;
            guardianItems[idx].transform.localScale = Vector3.one;

            // 아이템박스 모양별로 위치 할당
            guardianItems[idx].transform.localPosition = new Vector3(originalGuardianItem.transform.localPosition.x + 96 * (idx % 4),
                                                                originalGuardianItem.transform.localPosition.y - 127 * (idx / 4),
                                                                originalGuardianItem.transform.localPosition.z);

            itemBoxs.Add(guardianItems[idx]);
            guardianItems[idx].SetActive(true);
            ++idx;
        }
        
        originalGuardianItem.SetActive(false);
    }

    // 서버에 현재 오픈 상태인 보스 리스트 요청
    private void RefreshMyOpenBossList()
    {
        // Starts the personal flow; the response creates the "(MY)" boxes and then requests the
        // shared list.
        ServerMessage.instance.RequestOpendBossRaidList(OnReceiveOpendBossRaidList);
    }

    // 공유 보스 리스트 요청
    private void RefreshShareBossList(bool _isGuildRaid = false)
    {
        // Both shared requests use the same callback, which appends "(Friend)" boxes after the
        // rows already placed.
        if (!_isGuildRaid)
        {
            ServerMessage.instance.RequestSharedRaidBossList(OnReceiveSharedRaidBossList);
        }
        else
        {
            ServerMessage.instance.RequestSharedGuildBossList(OnReceiveSharedRaidBossList);
        }
    }

    // 보유 금액 설정
    public void RefreshGuildPoint()
    {
        // Writes the guild point with group separators, for example 12345 as "12,345" (separators
        // follow the current culture).
        if (guildPoint != null)
        {
            if (GuildManager.instance.MyGuildInfo.nGuildPoint == 0)
            {
                guildPoint.text = "0";
            }
            else
            {
                guildPoint.text = string.Format("{0:n0}", GuildManager.instance.MyGuildInfo.nGuildPoint);
            }
        }
    }

    /// <summary>
    /// Clears the try count until the reply arrives, then asks for the guild-type opened list. The
    /// reply shows stamina as "current / max", with max taken from the first code table entry or
    /// "3" when that entry is missing.
    /// </summary>
    public void RefreshGuildBossList()
    {
        // 서버에게 초기화
        guildPointTryCount.text = string.Empty;
        RefreshGuildPoint();

        SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST rqestRefBossList = new SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST();
        rqestRefBossList.sBossRaidType = (byte)BossRaidType.GUILD_BOSSRAID;
        if(GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST send"));
        }
        ServerMessage.instance.SendToServer(rqestRefBossList, Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_OPENED_LIST, (byte[] rb) =>
        {
            // 길드 도전회수 초기화
            SMESSAGE_RESULT_BOSS_RAID_OPENED_LIST result = new SMESSAGE_RESULT_BOSS_RAID_OPENED_LIST(rb);
            if(GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format(" GuildBossStamina = {0}", result.nGuildBossStamina));
            }
            List<string> guildStaminaCode = CodeMGR.GetCode("GuildBossRaid", "Stamina");

            if(guildStaminaCode != null)
            {
                guildPointTryCount.text = result.nGuildBossStamina.ToString() + " / " + guildStaminaCode[0];
            }
            else
            {
                guildPointTryCount.text = result.nGuildBossStamina.ToString() + " / " + "3";
            }
            
            List<CBossRaidOpenedInfo> serverMyBossRaidOpenedList = new List<CBossRaidOpenedInfo>(result.m_lstBossRaidOpened.Count);

            foreach (CBossRaidOpenedInfo itr in result.m_lstBossRaidOpened)
            {
                if (GHGlobal.ShowDebugLog)
                {
                    DateTime OpenTime = TG.GetDateTimeFromSystemTime(itr.stOpenTime);
                    DateTime CloseTime = TG.GetDateTimeFromSystemTime(itr.stCloseTime);
                    DateTime AbleTime = TG.GetDateTimeFromSystemTime(itr.stCloseTime);
                    Debug.Log(string.Format("Open: {0}, {1:d/M/yyyy HH:mm:ss}, Close: {2}, {3:d/M/yyyy HH:mm:ss}, Able: {4}, {5:d/M/yyyy HH:mm:ss}, eidBoss {6}, NowHp {7}"
                            , OpenTime.ToShortDateString(), OpenTime.ToLongTimeString(), CloseTime.ToShortDateString(), CloseTime.ToLongTimeString(), AbleTime.ToShortDateString(), AbleTime.ToLongTimeString(), itr.eidBossRaid, itr.nNowHP));
                }

                serverMyBossRaidOpenedList.Add(itr);
            }

            // Runs on GHGlobal's coroutine host rather than this panel, so it does not depend on
            // this panel being active.
            GHGlobal.instance.StartCoroutine(SetGuildBossList(serverMyBossRaidOpenedList));

            if(GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST SUCCESS recv"));
            }
        });
    }

    // 내가 공유한 상태인 얘들이 가장 처음에 오도록 정렬
    public void SortShareBossItemGuildBoss()
    {
        // Drops destroyed boxes, moves the boxes that can fight to the front with CanWarComparer,
        // and re-lays the rows 140 apart. List.Sort is unstable, so boxes with equal status may
        // swap places.
        if (ShareBossItem.shareBossItems != null && ShareBossItem.shareBossItems.Count > 0)
        {
            ShareBossItem.shareBossItems.RemoveAll(x => x.IsDestroy());
            ShareBossItem.shareBossItems.Sort(new CanWarComparer());
            for (int i = 0; i < ShareBossItem.shareBossItems.Count; ++i)
            {
                if(ShareBossItem.shareBossItems[i] != null)
                {
                    ShareBossItem.shareBossItems[i].transform.localPosition = new Vector3(0, -140 * i, 0);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the guild list. Opened guild bosses from the server come first, then guild-class
    /// bosses in BossRaidList that the server did not list as opened. Afterwards the camera is
    /// reset, drag is set from the row count, and the boxes are sorted.
    /// </summary>
    IEnumerator SetGuildBossList(List<CBossRaidOpenedInfo> _openedlist)
    {
        ShareBossItem.shareBossItems.Clear();
        DestroyShareBossItemBox();
        boxYPosition = 0;

        yield return StartCoroutine(RefreshGuildBossListCo(_openedlist));

        List<CBossRaidInfo> notOpenList = new List<CBossRaidInfo>();
        // With no boss list, it stops after the opened phase, so the camera is not reset and no
        // sort happens.
        if (GHGlobal.BossRaidList == null)
            yield break;

        for (int i = 0; i < GHGlobal.BossRaidList.Count; ++i)
        {
            // Only guild-class bosses are candidates for the unopened rows.
            if (GHGlobal.BossRaidList[i].m_IsClass == (int)BossRaidType.GUILD_BOSSRAID)
            {
                var notOpenedInfo = _openedlist.Find(x => x.eidBossRaid == GHGlobal.BossRaidList[i].m_UID);
                if (notOpenedInfo == null)
                {
                    notOpenList.Add(GHGlobal.BossRaidList[i]);
                }
            }
        }

        // Resolves to the list-taking overload below, not the parameterless request method with
        // the same name.
        yield return StartCoroutine(RefreshGuildBossList(notOpenList));

        // Puts the list back at its starting scroll position; a zero X scale leaves only vertical
        // dragging.
        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
        uIDraggableCamera.scale = new Vector2(0f, 1.0f);

        // With fewer than three rows the list fits, so drag is switched off on every box; for
        // example, two boxes occupy rows 0 and 1.
        if (boxYPosition < 3)
        {
            if (itemListParent == null)
                yield break;

            UIDragCamera[] uidragcameras = itemListParent.GetComponentsInChildren<UIDragCamera>();
            foreach (var item in uidragcameras)
            {
                if (item != null)
                    item.enabled = false;
            }
        }

        // In guild mode isGuildRaid is true, so the mark is left as it is.
        if (boxYPosition == 0)
        {
            if (noBossMark != null && !isGuildRaid)
                noBossMark.SetActive(true);
        }
        else
        {
            if (noBossMark != null && !isGuildRaid)
                noBossMark.SetActive(false);
        }

        SortShareBossItemGuildBoss();
    }

    /// <summary>
    /// Waits for user info, then walks BossRaidList in its own order. The boxes therefore follow
    /// that order rather than the server's, and bosses the server did not list are skipped.
    /// </summary>
    IEnumerator RefreshGuildBossListCo(List<CBossRaidOpenedInfo> _openeddlist)
    {
        while (GHGlobal.instance.userInfo == null)
        {
            yield return null;
        }

        // 아이템의 갯수만큼 아이템 박스 생성
        int itemCount = 0;
        if(GHGlobal.BossRaidList != null && GHGlobal.BossRaidList.Count > 0)
        {
            itemCount = GHGlobal.BossRaidList.Count;
        }
        for (int i = 0; i < itemCount; ++i)
        {
            var serverMyBossInfo = _openeddlist.Find(x => x.eidBossRaid == GHGlobal.BossRaidList[i].m_UID);

            // 서버 목록에 없으면 스킵
            if (serverMyBossInfo == null)
                continue;

            GameObject obj = (GameObject)TG.Instantiate(m_ItemBox);
            shareBossBoxs.Add(obj);
            obj.name = m_ItemBox.name + (boxYPosition + 1).ToString() + "(MY)";
            obj.transform.parent = itemListParent;
            obj.transform.localPosition = new Vector3(0, -140 * boxYPosition, 0);
            obj.transform.localScale = Vector3.one;

            boxYPosition += 1;

            var shareBossItem = obj.GetComponent<ShareBossItem>();
            shareBossItem.InitRaidBoss(GHGlobal.BossRaidList[i], serverMyBossInfo , true);
        }
    }

    /// <summary>
    /// Same layout as the opened pass but matches against the unopened definitions and passes the
    /// definition itself as InitRaidBoss's second argument. Rows continue from where the opened
    /// pass stopped.
    /// </summary>
    IEnumerator RefreshGuildBossList(List<CBossRaidInfo> _notOpenedlist)
    {
        while (GHGlobal.instance.userInfo == null)
        {
            yield return null;
        }

        // 아이템의 갯수만큼 아이템 박스 생성
        int itemCount = 0;
        if(GHGlobal.BossRaidList != null && GHGlobal.BossRaidList.Count > 0)
        {
            itemCount = GHGlobal.BossRaidList.Count;
        }
        for (int i = 0; i < itemCount; ++i)
        {
            var serverMyBossInfo = _notOpenedlist.Find(x => x.m_UID == GHGlobal.BossRaidList[i].m_UID);

            // 서버 목록에 없으면 스킵
            if (serverMyBossInfo == null)
                continue;

            GameObject obj = (GameObject)TG.Instantiate(m_ItemBox);
            shareBossBoxs.Add(obj);
            obj.name = m_ItemBox.name + (boxYPosition + 1).ToString() + "(MY)";
            obj.transform.parent = itemListParent;
            obj.transform.localPosition = new Vector3(0, -140 * boxYPosition, 0);
            obj.transform.localScale = Vector3.one;

            boxYPosition += 1;

            var shareBossItem = obj.GetComponent<ShareBossItem>();
            shareBossItem.InitRaidBoss(GHGlobal.BossRaidList[i], serverMyBossInfo, true);
        }
    }

    /// <summary>
    /// Copies the parsed list and runs RefreshBossList on GHGlobal's host, so the chain continues
    /// even if this panel is disabled.
    /// </summary>
    void OnReceiveOpendBossRaidList(byte[] receiveByte)
    {
        SMESSAGE_RESULT_BOSS_RAID_OPENED_LIST result = new SMESSAGE_RESULT_BOSS_RAID_OPENED_LIST(receiveByte);
        List<CBossRaidOpenedInfo> serverMyBossRaidOpenedList = new List<CBossRaidOpenedInfo>(result.m_lstBossRaidOpened.Count);

        foreach (CBossRaidOpenedInfo lst in result.m_lstBossRaidOpened)
        {
            serverMyBossRaidOpenedList.Add(lst);
        }

        GHGlobal.instance.StartCoroutine(RefreshBossList(serverMyBossRaidOpenedList));
    }

    /// <summary>
    /// Ignores the reply once the panel is gone or inactive. Otherwise it appends a "(Friend)" box
    /// for each non-null shared boss and then applies the same camera, drag, mark and sort steps as
    /// the guild flow.
    /// </summary>
    void OnReceiveSharedRaidBossList(byte[] receiveByte)
    {
        if (BossRaidInfo.instance.gameObject == null)
        {
            Debug.LogWarning("instance.gameObject == null");
            return;
        }
        if (!BossRaidInfo.instance.gameObject.activeInHierarchy)
        {
            Debug.LogWarning("instance.gameObject.activeInHierarchy == false");
            return;
        }

        SMESSAGE_RESULT_BOSS_RAID_SHARED_LIST result = new SMESSAGE_RESULT_BOSS_RAID_SHARED_LIST(receiveByte);

        for (int i = 0; i < result.m_lstBossRaiShared.Count; i++)
        {
            CBossRaidSharedInfo bossRaidSharedInfo = null;

            if (result.m_lstBossRaiShared[i] != null)
            {
                bossRaidSharedInfo = result.m_lstBossRaiShared[i];
            }

            if (bossRaidSharedInfo != null)
            {
                // 시간 계산
                DateTime OpenTime = TG.GetDateTimeFromSystemTime(bossRaidSharedInfo.stOpenTime);
                DateTime CloseTime = TG.GetDateTimeFromSystemTime(bossRaidSharedInfo.stCloseTime);

                // 닉네임 찾기  
                string nickName = string.Empty;
                if (bossRaidSharedInfo.eidOpenUser == GHGlobal.instance.userInfo.userUID)
                {
                    nickName = GHGlobal.instance.userInfo.nickName;
                }
                else
                {
                    Client.FriendInfo friendInfo = GHGlobal.instance.friendInfos.Find(x => x.friendUID == bossRaidSharedInfo.eidOpenUser);
                    if (friendInfo != null)
                    {
                        nickName = friendInfo.userNickName;
                    }
                }

                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(string.Format("{0}, {1}, {2}, {3}, {4}"
                            , bossRaidSharedInfo.eidBossRaid, bossRaidSharedInfo.nNowHP, OpenTime.ToString(),
                            bossRaidSharedInfo.eidOpenUser, nickName));
                }

                // Looks up the boss definition by raid UID, then its attribute entry by boss id.
                CBossRaidInfo bossRaidInfo = GHGlobal.BossRaidList.Find(delegate(CBossRaidInfo param)
                {
                    return param.m_UID == bossRaidSharedInfo.eidBossRaid;
                });

                GlobalData.RaidBossAttribute Bossinfo = GlobalData.instance.raidBossAttributeMap[bossRaidInfo.m_BossID];
                Debug.LogWarning(Bossinfo.Id + ", " + Bossinfo.PrefabName + ", " + Bossinfo.IconIndex);

                GameObject obj = (GameObject)TG.Instantiate(m_ItemBox);
                shareBossBoxs.Add(obj);
                obj.name = m_ItemBox.name + (boxYPosition + 1).ToString() + "(Friend)";
                obj.transform.parent = itemListParent;
                obj.transform.localPosition = new Vector3(0, -140 * boxYPosition, 0);
                obj.transform.localScale = Vector3.one;
                obj.SetActive(true);
                boxYPosition += 1;
                var shareBossItem = obj.GetComponent<ShareBossItem>();
                shareBossItem.Init(bossRaidInfo, nickName, OpenTime, CloseTime, bossRaidSharedInfo);
            }
        }

        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
        uIDraggableCamera.scale = new Vector2(0f, 1.0f);

        // Rows from the personal pass and this pass are counted together.
        int minBoxYPosition = 3; // 보스 배치가 이 값을 넘으면 드래그ON, 이 값을 넘지 않으면 드래그 off;
        if (boxYPosition < minBoxYPosition)
        {
            if (itemListParent == null)
                return;

            UIDragCamera[] uidragcameras = itemListParent.GetComponentsInChildren<UIDragCamera>();
            foreach (var item in uidragcameras)
            {
                if (item != null)
                    item.enabled = false;
            }
        }

        // The no-boss mark shows only when neither pass placed any row, and only in normal mode.
        if (boxYPosition == 0)
        {
            if (noBossMark != null && !isGuildRaid)
                noBossMark.SetActive(true);
        }
        else
        {
            if (noBossMark != null && !isGuildRaid)
                noBossMark.SetActive(false);
        }

        SortShareBossItemGuildBoss();
    }

    /// <summary>
    /// Stores the list, waits for user info, and adds a "(MY)" box for each listed boss in
    /// BossRaidList order. It then requests the shared list, so friend boxes always come after the
    /// player's own.
    /// </summary>
    IEnumerator RefreshBossList(List<CBossRaidOpenedInfo> _bossRaidOpened,bool _guildRaid = false)
    {
        bossRaidOpened = _bossRaidOpened;
        while (GHGlobal.instance.userInfo == null)
        {
            yield return null;
        }

        // 아이템의 갯수만큼 아이템 박스 생성
        int itemCount = 0;
        if(GHGlobal.BossRaidList != null && GHGlobal.BossRaidList.Count > 0)
        {
            itemCount = GHGlobal.BossRaidList.Count;
        }
        for (int i = 0; i < itemCount; ++i)
        {
            var serverMyBossInfo = bossRaidOpened.Find(x => x.eidBossRaid == GHGlobal.BossRaidList[i].m_UID);

            // 서버 목록에 없으면 스킵
            if (serverMyBossInfo == null)
                continue;

            GameObject obj = (GameObject)TG.Instantiate(m_ItemBox);
            shareBossBoxs.Add(obj);
            obj.name = m_ItemBox.name + (boxYPosition + 1).ToString() + "(MY)";
            obj.transform.parent = itemListParent;
            obj.transform.localPosition = new Vector3(0, -140 * boxYPosition, 0);
            obj.transform.localScale = Vector3.one;

            boxYPosition += 1;

            var shareBossItem = obj.GetComponent<ShareBossItem>();
            shareBossItem.Init(GHGlobal.BossRaidList[i], serverMyBossInfo , _guildRaid);

        }

        RefreshShareBossList(false);
    }
    IEnumerator BeginTimerBossRaidRestore()
    {
        Debug.LogWarning("서버에서 충전 시간 받아와야함, userInfo.lastRefreshInfiniteWarStaminaTime 보스레이드 껄로 교체해야함");
        yield return null;
    }

    /// <summary>
    /// Target of the closer registered in OnEnable.
    /// </summary>
    public void MessageHome()
    {
        MenuBtnTopUI.instance.MessageHome();
    }

    /// <summary>
    /// Destroys the boss boxes before hiding; the guardian slots remain until OnDestroy.
    /// </summary>
    public void MessageClose()
    {
        DestroyShareBossItemBox();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the deck editor, passing the current guardian config.
    /// </summary>
    void MessageGuardianSetting()
    {
        BossRaidDeckInfo.instance.Init();
        BossRaidDeckInfo.instance.KeepRaidBossConfig(GHGlobal.RaidGuardian);
    }

    /// <summary>
    /// Cycles the index through 0–7 and saves it: 7 is above 6, so it becomes −1 and then 0, while
    /// 3 becomes 4. The slots are then rebuilt for the new deck.
    /// </summary>
    void MessageNextDeck()
    {
        if (raidGuardian.CurrentSelectIndex > 6)
        {
            raidGuardian.CurrentSelectIndex = -1;
        }
        raidGuardian.CurrentSelectIndex++;
        raidGuardian.WriteData();
        LoadRaidGuardianInfo();
    }

    /// <summary>
    /// Wraps the other way: 0 is below 1, so it becomes 8 and then 7.
    /// </summary>
    void MessagePreviousDeck()
    {
        if (raidGuardian.CurrentSelectIndex < 1)
        {
            raidGuardian.CurrentSelectIndex = 8;
        }
        raidGuardian.CurrentSelectIndex--;
        raidGuardian.WriteData();
        LoadRaidGuardianInfo();
    }

    /// <summary>
    /// Does nothing while the tutorial is on its point shop step.
    /// </summary>
    void MessageOpenPointShop()
    {
        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == (int)TutorialIndex.BossRaid_PointShop)
        {
            return;
        }

        BossRaidPointShop.instance.Init();
    }

    void MessageDonate()
    {
        GuildDonateUI.instance.OpenUI();
    }

    /// <summary>
    /// Hides this panel and switches the top menu to the raid help mode.
    /// </summary>
    public void MessageHelpInfo()
    {
        gameObject.SetActive(false);
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.HelpInfoRaid);
    }
    /// <summary>
    /// Orders boxes that can fight before those that cannot. When exactly one of the pair can
    /// fight, that one sorts first; when both or neither can, they compare as equal. A null on
    /// either side returns −1.
    /// </summary>
    public class CanWarComparer : IComparer<ShareBossItem>
    {
        public int Compare(ShareBossItem param1, ShareBossItem param2)
        {
            if (param1 == null)
                return -1;

            if (param2 == null)
                return -1;

            if (param1 == param2)
                return 0;


            bool param1canWarResult = param1.GetisCanWar();
            bool param2canWarresult = param2.GetisCanWar();

            // A만 전시중
            if (param1canWarResult == true)
            {
                if (param2canWarresult == false)
                    return -1;

                else if (param2canWarresult == true)
                    return 0;
            }

            else if (param1canWarResult == param2canWarresult)
            {
                return 0;
            }

            else if (param1canWarResult == false)
            {
                if (param2canWarresult == false)
                {
                    return -1;

                }
                    
                else if (param2canWarresult == true)
                    return 1;
            }

            // 여기로 리턴되면 없는부분으로, 개발자들의 실수

            return -1;
        }
    }
}
