/*
 * Builds a grid of the player's own guardians so one can be registered as the guild war camp
 * mercenary, and tracks a single pick. Init finds scene objects, clears earlier boxes, resets the
 * shared camera, builds one box per eligible guardian and pre-selects the one already registered.
 * AddGuardianInfo and DeleteGuardianSelectedList are called with a box's guardian to set or clear
 * that pick, which is held in mercenaryGuardianID, the check mark and the selected icon.
 * MessageConfirm sends the pick to the server, and the reply updates userInfo.myGuildWarMercenary.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildWarCamp_MyMercenaryAttribute : GHSingletonAttribute
{
    /// <summary>
    /// Hierarchy path of this panel's game object under MenuContentsUI2.
    /// </summary>
    public override string OrigianlPath
    {
        get
        {
            return "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildWarCamp/GuildWarCamp_MyMercenary";
        }
    }
}

public class GuildWarCamp_MyMercenary : GHSingleton<GuildWarCamp_MyMercenary, GuildWarCamp_MyMercenaryAttribute>
{
    Transform m_ItemListParent;
    GameObject m_ItemBox;

    Transform menuMainItemListUI2;

    Transform m_TopListDot;
    Transform m_BotListDot;

    GuildWarDefensiveTacticsListBox selectedBox;
    GameObject checkMark;

    /// <summary>
    /// itemUID of the picked guardian. A value of 0 means nothing is picked, and MessageConfirm
    /// then does nothing.
    /// </summary>
    public long mercenaryGuardianID;

    /// <summary>
    /// Boxes cloned by CreateGuardianBox; DestroyItemBox destroys and clears them.
    /// </summary>
    public BetterList<GuildWarDefensiveTacticsListBox> guardianChangeBoxs = new BetterList<GuildWarDefensiveTacticsListBox>();
    public List<Client.GuardianInfo> sortedGuardianList = new List<Client.GuardianInfo>();

    void SettingPrefab()
    {
        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        m_ItemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItemList");
        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItem2").gameObject;

        m_TopListDot = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItemList/TopDot");
        m_BotListDot = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItemList/BotDot");

        // The check mark sits under the list parent, and AddGuardianInfo uses whether it is active
        // to decide if a pick already exists.
        checkMark = m_ItemListParent.FindChild("Checkmark0").gameObject;
        selectedBox = transform.FindChild("SelecetedGroup/SelectedGuardianIcon0").GetComponent<GuildWarDefensiveTacticsListBox>();
    }

    /// <summary>
    /// Undoes everything Init builds and resets the pick to 0. The null checks let this run from
    /// CloseFn before SettingPrefab has ever set the fields.
    /// </summary>
    public void DestroyItemBox()
    {
        if (checkMark != null)
        {
            checkMark.SetActive(false);
        }

        if (guardianChangeBoxs != null)
        {
            foreach (var p in guardianChangeBoxs)
            {
                if (p != null)
                    Destroy(p.gameObject);
            }
            guardianChangeBoxs.Clear();
        }

        if (selectedBox != null)
        {
            selectedBox.DestroyBottomGuardianBox();
        }
        mercenaryGuardianID = 0;
    }

    /// <summary>
    /// SettingPrefab runs first so that DestroyItemBox and the list code have their references, and
    /// the panel is activated before any boxes are created.
    /// </summary>
    public void Init()
    {
        SettingPrefab();
        DestroyItemBox();
        GHSingleton<GuildWarCamp, GuildWarCampAttribute>.instance.SetCamera();

        m_TopListDot.gameObject.SetActive(true);
        m_BotListDot.gameObject.SetActive(true);
        gameObject.SetActive(true);
        CreateGuardianList();

        CreatemyMercenaryBox();
    }

    void CreatemyMercenaryBox()
    {
        // Pre-selects the box whose guardian matches the registered mercenary by clicking it. When
        // nothing is registered, or the UID is 0, no box is pre-selected.
        Client.GuardianInfo myGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.myGuildWarMercenary);

        if (guardianChangeBoxs != null && myGuardianInfo != null && myGuardianInfo.itemUID != 0)
        {
            foreach (var box in guardianChangeBoxs)
            {
                if (box.guardianInfo.itemUID == myGuardianInfo.itemUID)
                {
                    box.ClickEvent(true);
                }
            }
        }
    }


    public void AddGuardianInfo(Client.GuardianInfo _info, Vector3 _pos)
    {
        if (_info == null)
        {
            return;
        }

        if (_info.itemUID == 0)
        {
            return;
        }

        // Only one pick is allowed at a time: while the check mark is active a new pick is
        // ignored, so the current guardian must first be removed through
        // DeleteGuardianSelectedList. The mark moves to the box's x and y but keeps its own z.
        if (!checkMark.activeInHierarchy)
        {
            checkMark.transform.position = new Vector3(_pos.x, _pos.y, checkMark.transform.position.z);
            checkMark.SetActive(true);

            selectedBox.Init(_info, true, true, GuildWarManager.GuildWarTacticsMode.Camp_MyMercenary);
            mercenaryGuardianID = _info.itemUID;
        }
    }

    public void DeleteGuardianSelectedList(Client.GuardianInfo _info)
    {
        if (_info == null)
        {
            return;
        }

        if (_info.itemUID == 0)
        {
            return;
        }

        // Clears the pick only when the removed guardian is the current one; removing any other
        // guardian changes nothing.
        if (mercenaryGuardianID == _info.itemUID)
        {
            checkMark.SetActive(false);
            selectedBox.DestroyBottomGuardianBox();
            mercenaryGuardianID = 0;
        }
    }

    void CreateGuardianList()
    {
        // Copies every guardian from the global map in the order its enumerator yields them.
        // Enchant and Evolution kinds are filtered out later, in CreateGuardianBox.
        sortedGuardianList.Clear();

        var guardianEnumerator = GHGlobal.instance.guardianInfoMap.GetEnumerator();
        while (guardianEnumerator.MoveNext())
        {
            Client.GuardianInfo guardian = guardianEnumerator.Current;
            sortedGuardianList.Add(guardian);
        }

        CreateGuardianBox();
    }

    /// <summary>
    /// Lays boxes out 9 per row, 96 units apart in both directions, with rows going downward.
    /// boxCount advances only for boxes actually shown, so skipped guardians leave no gaps: the
    /// 11th shown box (boxCount 10) sits at column 1, row 1, local (96, -96, 0). The bottom dot
    /// follows the last placed box.
    /// </summary>
    void CreateGuardianBox()
    {
        int baseCount = 0;
        int posX = 0;
        int posY = 0;
        int eachX = 96;
        int eachYLineNum = 9;
        m_TopListDot.transform.localPosition = Vector3.zero;

        // baseCount caps the loop but is never below the list size. With 23 guardians and a
        // maximum of 20, it is (23 / 5 + 1) * 5 = 25. Otherwise it equals the maximum, which is at
        // least the count, so every guardian is visited.
        if (sortedGuardianList.Count > GHGlobal.instance.userInfo.maxHaveGuardianCount)
        {
            baseCount = (sortedGuardianList.Count / 5 + 1) * 5;
        }
        else
        {
            baseCount = GHGlobal.instance.userInfo.maxHaveGuardianCount;
        }


        int boxCount = 0;
        int skipCount = 0;
        for (int i = 0; i < sortedGuardianList.Count && i <baseCount; i++)
        {
            Client.GuardianInfo guardianInfo = sortedGuardianList[i];

            bool isContinu = true;

            // Enchant and Evolution guardians are counted in skipCount and get no box.
            switch (guardianInfo.monsterAttribute.MonsterKind)
            {
                case MonsterType.Enchant:
                    isContinu = false;
                    break;
                case MonsterType.Evolution:
                    isContinu = false;
                    break;
            }

            if (!isContinu)
            {
                skipCount++;
                continue;
            }

            GameObject cloneBox = (GameObject)TG.Instantiate(m_ItemBox);

            posX = boxCount % (eachYLineNum);
            posY = boxCount / (eachYLineNum);

            cloneBox.name = string.Format("{0}{1}", m_ItemBox.name, boxCount);
            cloneBox.transform.parent = m_ItemListParent;
            cloneBox.transform.localPosition = new Vector3(eachX * posX, -eachX * posY, 0);
            cloneBox.transform.localScale = Vector3.one;
            cloneBox.SetActive(true);

            m_BotListDot.transform.localPosition = new Vector3(eachX * posX, -eachX * posY, 0);

            GuildWarDefensiveTacticsListBox guardian = cloneBox.GetComponent<GuildWarDefensiveTacticsListBox>();
            guardian.Init(guardianInfo, false, false, GuildWarManager.GuildWarTacticsMode.Camp_MyMercenary);
            
            guardianChangeBoxs.Add(guardian);

            boxCount++;
        }
    }

    void MessageConfirm()
    {
        // With no pick, nothing happens. A request is sent only in the BATTLE_READY or ATTEND
        // schedule states; any other state shows an error dialog.
        if (mercenaryGuardianID > 0)
        {
            if (GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY
                || GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND)
            {
                ChangeMyMercenaryToServer(mercenaryGuardianID);
            }
            else
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_오류"), GetLoc.Get("_GuildWarDontSetMercenary"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            }
        }
    }

    public void ChangeMyMercenaryToServer(long _guardianID)
    {
        // The local record changes only in the reply callback, and it is set to the id that was
        // sent.
        ServerMessage.instance.GuildWarSetCampGuardian(_guardianID, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_CAMP_GUARDIAN, (byte[] datas) =>
        {
            GHGlobal.instance.userInfo.myGuildWarMercenary = _guardianID;

            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarMyMercenary_Title"), GetLoc.Get("_GuildWarMyMercenary_Explanation"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        });
    }

    /// <summary>
    /// GuildWarCamp calls this before switching tabs or hiding, possibly before Init has run; the
    /// dot null checks cover that case.
    /// </summary>
    public void CloseFn()
    {
        DestroyItemBox();

        if (m_TopListDot != null)
        {
            m_TopListDot.gameObject.SetActive(false);
        }
        if (m_BotListDot != null)
        {
            m_BotListDot.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
