/*
 * Shows the camp mercenaries that guild members listed in GuildWarCamp.guildWarCampList, so the
 * player can pick one to use. Init builds a box for each entry whose owner is still in the guild.
 * It highlights the entry matching the player's eidUseCampGuardian and shows it in the selected
 * slot. SelectFriendMercenaryBox is called with a new pick and updates selectedFriendMercenary and
 * the slot. MessageConfirm sends the pick to the server during the battle state, and the reply
 * updates the player's eidUseCampGuardian.
 */
using UnityEngine;

public class GuildWarCamp_OtherMercenaryAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            // Hierarchy path of this panel's game object under MenuContentsUI2.
            return "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildWarCamp/GuildWarCamp_OtherMercenary";
        }
    }
}

public class GuildWarCamp_OtherMercenary : GHSingleton<GuildWarCamp_OtherMercenary, GuildWarCamp_OtherMercenaryAttribute>
{
    Transform menuMainItemListUI2;
    Transform m_ItemListParent;
    GameObject m_ItemBox;

    Transform m_friendGuardianBox;
    Transform m_guardianBox;

    /// <summary>
    /// The camp entry currently picked, set from the list during Init or by
    /// SelectFriendMercenaryBox.
    /// </summary>
    GUILDWAR_GUARDIAN selectedFriendMercenary;

    /// <summary>
    /// Box in the selected slot. When null it must be created; when set, it is reinitialized in
    /// place.
    /// </summary>
    GuardianBox_General friendMercenaryBox;

    public BetterList<GuildWarMercenaryBox> guildMemberMercenaryItemBoxs = new BetterList<GuildWarMercenaryBox>();
    /// <summary>
    /// Destroys every member box and the selected-slot box. Setting friendMercenaryBox to null
    /// makes the next CreateFriendMercenaryBox build a new box instead of reinitializing a
    /// destroyed one.
    /// </summary>
    public void DestroyItemBox()
    {
        if (guildMemberMercenaryItemBoxs != null)
        {
            foreach (var p in guildMemberMercenaryItemBoxs)
            {
                if (p != null)
                    Destroy(p.gameObject);
            }
            guildMemberMercenaryItemBoxs.Clear();
        }

        if (friendMercenaryBox != null)
        {
            Destroy(friendMercenaryBox.gameObject);
            friendMercenaryBox = null;
        }
    }

    void SettingPrefab()
    {
        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        m_ItemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarMercenaryItemList");
        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarMercenaryItem").gameObject;

        m_friendGuardianBox = transform.FindChild("SelecetedGroup/SelectedGuardianIcon0");
    }


    /// <summary>
    /// Sets tacticsMode itself, so the mode is correct when GuildWarCamp's server reply calls this
    /// directly. It does not clear old boxes; that happens only when the caller runs CloseFn first.
    /// </summary>
    public void Init()
    {
        GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Camp_OtherMercenary;
        SettingPrefab();
        GHSingleton<GuildWarCamp, GuildWarCampAttribute>.instance.SetCamera();

        GetMercenaryInfoFromGuildCampInfo();

        gameObject.SetActive(true);
    }

    void GetMercenaryInfoFromGuildCampInfo()
    {
        CreateGuildMemberMercenaryBox();
    }

    /// <summary>
    /// Lays boxes out 3 per row, 293 units apart horizontally and 100 units down per row. boxNum
    /// advances only for placed boxes, so an entry whose owner is missing from MyGuildMember leaves
    /// no gap: the fifth placed box (boxNum 4) sits at column 1, row 1, local (293, -100, 0).
    /// </summary>
    void CreateGuildMemberMercenaryBox()
    {
        bool isSelected = false;

        int boxNum = 0;
        int posX = 0;
        int posY = 0;

        int eachColliderSizeX = 293;
        int eachPosY = 100;
        int oneLineBox = 3;

        foreach (var item in GHSingleton<GuildWarCamp, GuildWarCampAttribute>.instance.guildWarCampList)
        {
            posX = boxNum % oneLineBox;
            posY = boxNum / oneLineBox;

            // The dictionary key is the owner's user UID, matched against eidUser.
            GUILD_MEMBER_INFO guildMemberInfo = GuildManager.instance.MyGuildMember.Find(x => x.eidUser == item.Key);

            if (guildMemberInfo == null)
            {
                continue;
            }

            GameObject cloneBox = (GameObject)TG.Instantiate(m_ItemBox);
            cloneBox.name = m_ItemBox.name + boxNum;
            cloneBox.transform.parent = m_ItemListParent;
            cloneBox.transform.localPosition = new Vector3(posX * eachColliderSizeX, -eachPosY * posY, 0);
            cloneBox.transform.localScale = Vector3.one;
            cloneBox.SetActive(true);

            GuildWarMercenaryBox guildWarMercenaryBox = cloneBox.GetComponent<GuildWarMercenaryBox>();
            guildWarMercenaryBox.Init(item.Key, item.Value, guildMemberInfo);

            // Highlights the entry the player already uses. If several entries match, the last one
            // becomes selectedFriendMercenary.
            if (item.Value.eid == GHSingleton<GuildWarInfo, GuildWarInfoAttribute>.instance.myGuildMemberInfo.eidUseCampGuardian)
            {
                selectedFriendMercenary = item.Value;
                isSelected = true;
                guildWarMercenaryBox.SelectBox(true);
            }

            guildMemberMercenaryItemBoxs.Add(guildWarMercenaryBox);
            boxNum++;
        }

        // The selected slot is filled only when the player's used mercenary was found in the list.
        if (isSelected)
        {
            CreaterSelectedFriendMercenaryGuardian();
        }
    }

    void CreaterSelectedFriendMercenaryGuardian()
    {
        if (selectedFriendMercenary != null)
        {
            CreateFriendMercenaryBox();
        }
    }

    /// <summary>
    /// The first call builds the slot box from a field-by-field copy of the camp entry. Later calls
    /// reuse that box and reinitialize it from a Client.GuardianInfo filled from the same entry.
    /// </summary>
    void CreateFriendMercenaryBox()
    {
        if (friendMercenaryBox == null)
        {
            GUILDWAR_GUARDIAN guardian = new GUILDWAR_GUARDIAN();
            guardian.eid            = selectedFriendMercenary.eid;
            guardian.cid            = selectedFriendMercenary.cid;
            guardian.eidUser        = selectedFriendMercenary.eidUser;
            guardian.nAwakeLev      = selectedFriendMercenary.nAwakeLev;
            guardian.nLev           = selectedFriendMercenary.nLev;
            guardian.nSkillLev      = selectedFriendMercenary.nSkillLev;
            guardian.nEquipRuneID1  = selectedFriendMercenary.nEquipRuneID1;
            guardian.nEquipRuneID2  = selectedFriendMercenary.nEquipRuneID2;
            guardian.nEquipRuneID3  = selectedFriendMercenary.nEquipRuneID3;
            guardian.nEquipRuneID4  = selectedFriendMercenary.nEquipRuneID4;
            guardian.nEquipRuneLev1 = selectedFriendMercenary.nEquipRuneLev1;
            guardian.nEquipRuneLev2 = selectedFriendMercenary.nEquipRuneLev2;
            guardian.nEquipRuneLev3 = selectedFriendMercenary.nEquipRuneLev3;
            guardian.nEquipRuneLev4 = selectedFriendMercenary.nEquipRuneLev4;
            guardian.nAwakeLev      = selectedFriendMercenary.nAwakeLev;

            // If creation returns null, friendMercenaryBox stays null and the next call tries to
            // create the box again.
            GuardianBox_General selected = GHGlobal.instance.CreateGuardianBoxGeneral_GuildwarDefenderInfo(m_friendGuardianBox, new Vector3(0, 0, 0), guardian, false, true);

            if (selected != null)
            {
                selected.transform.localPosition = new Vector3(selected.transform.localPosition.x, selected.transform.localPosition.y, selected.transform.localPosition.z);
                friendMercenaryBox = selected.GetComponent<GuardianBox_General>();
            }
        }
        else
        {
            // This branch copies the cid, level, skill, awake and rune fields into a fresh
            // Client.GuardianInfo that is passed to the existing box's init.
            Client.GuardianInfo guardian = new Client.GuardianInfo();
            guardian.guardianID   = selectedFriendMercenary.cid;
            guardian.lev          = selectedFriendMercenary.nLev;
            guardian.skillLev     = selectedFriendMercenary.nSkillLev;
            guardian.awakeLev     = selectedFriendMercenary.nAwakeLev;
            guardian.RuneCid1     = selectedFriendMercenary.nEquipRuneID1;
            guardian.RuneLevel1   = selectedFriendMercenary.nEquipRuneLev1;
            guardian.RuneCid2     = selectedFriendMercenary.nEquipRuneID2;
            guardian.RuneLevel2   = selectedFriendMercenary.nEquipRuneLev2;
            guardian.RuneCid3     = selectedFriendMercenary.nEquipRuneID3;
            guardian.RuneLevel3   = selectedFriendMercenary.nEquipRuneLev3;
            guardian.RuneCid4     = selectedFriendMercenary.nEquipRuneID4;
            guardian.RuneLevel4   = selectedFriendMercenary.nEquipRuneLev4;

            friendMercenaryBox.init(guardian, MyGuardianList.SortType.None, true,
                                    new Boxinterface.BoxBasicInfo(null, null, false, false, true), GuardianBox_General.BoxGroupType.eReStarGroup, 0f);
        }
    }

    /// <summary>
    /// Entry point for a new pick; the slot box is reused when one already exists.
    /// </summary>
    public void SelectFriendMercenaryBox(GUILDWAR_GUARDIAN _info)
    {
        selectedFriendMercenary = _info;
        CreateFriendMercenaryBox();
    }

    /// <summary>
    /// Destroys all boxes and hides the panel, but selectedFriendMercenary keeps its value.
    /// </summary>
    public void CloseFn()
    {
        DestroyItemBox();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing without a pick or when its eid is 0. The request is sent only during the BATTLE
    /// schedule state; any other state shows an error dialog.
    /// </summary>
    void MessageConfirm()
    {
        if (selectedFriendMercenary == null)
        {
            return;
        }

        if (selectedFriendMercenary.eid == 0)
        {
            return;
        }
        
        if (GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE)
        {
            var requestedEid = selectedFriendMercenary.eid;
            ServerMessage.instance.GuildWarUseCampGuardian(requestedEid, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_USE_CAMP_GUARDIAN, (byte[] datas) =>
            {
                // The local borrow record changes only in the success callback. It stores the
                // eid that was sent, so a selection changed while waiting does not affect it.
                GHSingleton<GuildWarInfo, GuildWarInfoAttribute>.instance.myGuildMemberInfo.eidUseCampGuardian = requestedEid;

                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarOtherMercenary_Title"), GetLoc.Get("_GuildWarOtherMercenary_Explanation"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            });
        }
        else
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_오류"), GetLoc.Get("_GuildWarDontSetMercenary"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        }
    }
}
