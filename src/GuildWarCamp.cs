/*
 * Drives the guild war camp screen, whose two tabs pick another member's camp mercenary or
 * register the player's own. Init wires the shared list camera and stores the player's guild
 * member entry. It then sets tacticsMode to the other-mercenary tab and requests the camp guardian
 * list from the server. The reply is stored in guildWarCampList, which the other-mercenary panel
 * reads to build its boxes. Tab handlers close both panels first, then set GuildWarManager's
 * tacticsMode, recolor the tabs and initialize the chosen panel.
 */
using UnityEngine;

public class GuildWarCamp : GHSingleton<GuildWarCamp, GuildWarCampAttribute>
{
    Transform menuMainItemListUI2;
    Transform menuContentsUI2;

    Transform m_ItemListParent;
    UIDraggableCamera m_uiDraggableCamera;
    UIViewport m_uiViewport;
    UIAnchor m_ItemBoxUIAnchor;

    Transform m_CameraInitPosTr;
    Transform m_TopLeft;
    Transform m_BottomRight;

    Transform _TabSelect = null;
    Transform _TabRegister = null;

    /// <summary>
    /// Camp guardians keyed by the owning user's UID, which is matched against userUID here and
    /// eidUser in the other-mercenary panel. Each server reply replaces the whole dictionary rather
    /// than merging into it.
    /// </summary>
    public System.Collections.Generic.Dictionary<System.Int64, GUILDWAR_GUARDIAN> guildWarCampList = new System.Collections.Generic.Dictionary<System.Int64, GUILDWAR_GUARDIAN>();
    /// <summary>
    /// Pushes MessageClose onto the global UI closer stack under this object's instance ID, so the
    /// shared close mechanism can hide this screen. OnDisable removes the same ID, so the entry
    /// lives only while the screen is enabled.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UICloser _mycloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        _mycloser.closeFn = new GHGlobal.ReturnVoidFn(MessageClose);
        _mycloser.tr = transform;
        GHGlobal.PushUiCloserStack(_mycloser);
    }
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }
    /// <summary>
    /// Looks up scene objects by name and path, and every other method here uses these fields, so
    /// this must run before SetCamera and the tab code. If a named object is absent, the chained
    /// .transform or GetComponent call throws.
    /// </summary>
    void SettingPrefab()
    {
        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        m_ItemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarMercenaryItemList");
        m_uiDraggableCamera = menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
        m_uiViewport = menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();
        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

        menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
        m_TopLeft = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/CampGroup/TopLeft");
        m_BottomRight = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/CampGroup/BottomRight").transform;
        m_CameraInitPosTr = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/CampGroup/CameraInitPos").transform;

        _TabSelect = transform.FindChild("Tab/TabSelect");
        _TabRegister = transform.FindChild("Tab/TabRegister");
    }

    void AllChangeTabColor()
    {
        // The tab matching the current tacticsMode is drawn active and the other inactive, so
        // callers set the mode before calling this.
        ChangeTabColor(_TabSelect, GuildWarManager.instance.tacticsMode == GuildWarManager.GuildWarTacticsMode.Camp_OtherMercenary);
        ChangeTabColor(_TabRegister, GuildWarManager.instance.tacticsMode == GuildWarManager.GuildWarTacticsMode.Camp_MyMercenary);
    }

    void ChangeTabColor(Transform tabTr, bool isActive)
    {
        // isActive chooses both the text color and the sprite name; false gives the deactive
        // variant of each.
        tabTr.FindChild("TabText").GetComponent<MaterialConfig>().ChangeFontColor(!isActive ? UIColor.DeactiveTabText : UIColor.ActiveTabText);
        tabTr.FindChild("TabBG").GetComponent<UISprite>().spriteName = !isActive ? "BtnTabADeactive" : "BtnTabAActive";
    }

    /// <summary>
    /// Points the shared list viewport at this screen's corner markers and at the camera found
    /// above this object, then moves the draggable camera back to its start position. Both
    /// sub-panels call this from their Init, so each tab opens with the list at its start.
    /// </summary>
    public void SetCamera()
    {
        m_uiViewport.topLeft = m_TopLeft;
        m_uiViewport.bottomRight = m_BottomRight;
        m_uiViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
        // With NGUI's drag scale, an X of 0 blocks horizontal dragging, so the list only scrolls
        // vertically.
        m_uiDraggableCamera.scale = new Vector2(0, 1.0f);
        m_uiDraggableCamera.Press(true);
    }

    public void Init()
    {
        // Order matters here: the lookups run before camera setup, and the member entry is stored
        // before the server request because the other-mercenary panel built in the reply reads
        // myGuildMemberInfo.eidUseCampGuardian.
        SettingPrefab();
        SetCamera();
        GHSingleton<GuildWarInfo, GuildWarInfoAttribute>.instance.myGuildMemberInfo = GuildManager.instance.MyGuildMember.Find(x => x.eidUser == GHGlobal.instance.userInfo.userUID);
            
        GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Camp_OtherMercenary;
        AllChangeTabColor();
        GetMercenaryInfoFromServer();

        gameObject.SetActive(true);
    }
    
    void GetMercenaryInfoFromServer()
    {
        ServerMessage.instance.GuildWarSetCampGuardian(GuildManager.instance.UserGuildInfo.eidGuild, 0, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN, (byte[] datas) =>
        {
            Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN result = new Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN(datas);

            guildWarCampList = result.m_GuildWarCampList;


            // If the player has a guardian in the camp, its eid is cached in userInfo. Otherwise
            // myGuildWarMercenary keeps whatever value it had before.
            if (guildWarCampList.ContainsKey(GHGlobal.instance.userInfo.userUID))
            {
                GHGlobal.instance.userInfo.myGuildWarMercenary = guildWarCampList[GHGlobal.instance.userInfo.userUID].eid;
            }
            // The panel is built only after the reply arrives, because its boxes come from
            // guildWarCampList.
            GHSingleton<GuildWarCamp_OtherMercenary, GuildWarCamp_OtherMercenaryAttribute>.instance.Init();
        });
    }

    /// <summary>
    /// Finds the camp entry whose eid equals the player's eidUseCampGuardian, copies its stats into
    /// the shared selectedGuildWarMercenary object and returns that object. rValue is set only when
    /// guardian.eid is non-zero, so an unmatched default object with eid 0 gives null. For example,
    /// eidUseCampGuardian 5 and an entry with eid 5 fill and return the shared object.
    /// </summary>
    public Client.GuardianInfo GetSelectMercenaryInfo()
    {
        Client.GuardianInfo rValue = null;
        GUILD_MEMBER_INFO myInfo = GHSingleton<GuildWarInfo, GuildWarInfoAttribute>.instance.myGuildMemberInfo;

        GUILDWAR_GUARDIAN guardian = new GUILDWAR_GUARDIAN();
        foreach (var pair in guildWarCampList)
        {
            // Later matches overwrite earlier ones, so the last matching entry wins.
            if (pair.Value.eid == myInfo.eidUseCampGuardian)
                guardian = pair.Value;
        }

        if (guardian != null && guardian.eid != 0)
        {   
            rValue = GHGlobal.instance.userInfo.selectedGuildWarMercenary;

            rValue.itemUID  = guardian.eid;
            rValue.guardianID = guardian.cid;
            rValue.awakeLev = guardian.nAwakeLev;
            rValue.lev = guardian.nLev;
            rValue.skillLev = guardian.nSkillLev;
            rValue.awakeLev = guardian.nAwakeLev;
            rValue.RuneCid1 = guardian.nEquipRuneID1;
            rValue.RuneCid2 = guardian.nEquipRuneID2;
            rValue.RuneCid3 = guardian.nEquipRuneID3;
            rValue.RuneCid4 = guardian.nEquipRuneID4;
            rValue.RuneLevel1 = guardian.nEquipRuneLev1;
            rValue.RuneLevel2 = guardian.nEquipRuneLev2;
            rValue.RuneLevel3 = guardian.nEquipRuneLev3;
            rValue.RuneLevel4 = guardian.nEquipRuneLev4;
            // The attribute is resolved in two steps: guardianID to its base ID, then the base ID
            // to the monster attribute.
            rValue.monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.instance.guardianCollectRateAttributeMap[rValue.guardianID].GuardianBaseID];
        }

        return rValue;
    }

    /// <summary>
    /// Invoked through the UI closer. Both panels are closed first, so their cloned boxes are
    /// destroyed before the screen hides.
    /// </summary>
    void MessageClose()
    {
        DoubleCloseFn();

        gameObject.SetActive(false);
    }


    /// <summary>
    /// Switches to the own-mercenary panel. Both panels are torn down first, so boxes from the
    /// other panel never remain in the shared list area.
    /// </summary>
    void MessageRegister()
    {
        DoubleCloseFn();

        GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Camp_MyMercenary;
        AllChangeTabColor();
        GHSingleton<GuildWarCamp_MyMercenary, GuildWarCamp_MyMercenaryAttribute>.instance.Init();
    }

    /// <summary>
    /// Returns to the other-mercenary panel and rebuilds it from the guildWarCampList already held,
    /// without a new server request.
    /// </summary>
    void MessageOther()
    {
        DoubleCloseFn();

        GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Camp_OtherMercenary;
        AllChangeTabColor();
        GHSingleton<GuildWarCamp_OtherMercenary, GuildWarCamp_OtherMercenaryAttribute>.instance.Init();
    }

    /// <summary>
    /// This can run before either panel has been initialized; the own-mercenary CloseFn null-checks
    /// its list dots for that case.
    /// </summary>
    void DoubleCloseFn()
    {
        GHSingleton<GuildWarCamp_MyMercenary, GuildWarCamp_MyMercenaryAttribute>.instance.CloseFn();
        GHSingleton<GuildWarCamp_OtherMercenary, GuildWarCamp_OtherMercenaryAttribute>.instance.CloseFn();
    }
}
