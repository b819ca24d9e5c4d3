/*
 * Runs the guild menu window: it picks a starting tab from the user's guild state, switches tab
 * visuals and opens the matching sub-panels, and starts the chain of server requests behind the
 * guild war menu. Init opens the window, caches the tab transforms once and routes to the no-guild
 * or guild-info mode, or shows a waiting message when guild info has not arrived. SetActive
 * updates the tabs first, then closes every sub-panel before opening the ones for the new mode;
 * three of the five modes open theirs from a GetRequestMyGuildInfo callback. The guild war path
 * stores its replies on GuildWarManager and GHGlobal. Clear closes everything and returns the top
 * menu to the main menu.
 */
using UnityEngine;

using System;
using Server;

/// <summary>
/// Gives the parent anchor path, prefab name and fixed local position used for the GuildWindow
/// prefab.
/// </summary>
public class GuildWindowAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUIMiddleAnchor; } }
    public override string PrefabName { get { return "GuildWindow"; } }
    public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3(0.0000115037f, 0f, -136.4731f); } }
}

public class GuildWindow : BasicMainUI<GuildWindow, GuildWindowAttribute>
{
	//------------------------------------------------------------
	// 초기화 ------------------------------------------------------
	//------------------------------------------------------------
	public enum GuildWindowMode
	{
		/// <summary>
		/// NoGuildWindow is 0 and the rest follow in order; OtherGuildWindow is set only by
		/// MessageOtherGuildInfo and no tab is highlighted for it.
		/// </summary>
		NoGuildWindow = 0,
		GuildInfo_Member,
		GuildSkill,
		GuildList,
		GuildManagement,
		OtherGuildWindow,
	}

	/// <summary>
	/// Written by SettingTap and MessageOtherGuildInfo.
	/// </summary>
	public GuildWindowMode CurrentMode { get; set; }

	private GameObject _Tab;
    private Transform _TabGuildInfo;
    private Transform _TabGuildManagement;
    private Transform _TabGuildSkill;
    private Transform _TabGuildlist;

    /// <summary>
    /// Set once InitPrefab has cached the tab transforms, so later calls skip the FindChild
    /// lookups.
    /// </summary>
    private bool initPrefab = false;

    private void InitPrefab()
    {
        if (!initPrefab)
        {
			_Tab = this.transform.FindChild("Tab").gameObject;
            _TabGuildInfo = this.transform.FindChild("Tab/TabGuildInfo");
            _TabGuildManagement = this.transform.FindChild("Tab/TabGuildManagement");
            _TabGuildSkill = this.transform.FindChild("Tab/TabGuildSkill");
            _TabGuildlist = this.transform.FindChild("Tab/TabGuildList");

            initPrefab = true;
        }
    }

    public void Init()
    {
        // UIOpen runs before the null check, so the window opens even when the method returns
        // early with the waiting message.
        this.UIOpen(OPTION.UITween|OPTION.UICloser);
        this.InitPrefab();

        // 길드 정보 없을시 일단 길드 못 찾는것에 대한 메세지
        if (GuildManager.instance.UserGuildInfo == null)
        {
            //길드 정보를 받아오는 중입니다.
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("확인"), GetLoc.Get("_길드_정보를_받아오는중입니다"), Modalable.ModalType.Modal);
            return;
        }

        // 소속에 따른 초기화
        DATA_GUILD_INFO userGuildInfo = GuildManager.instance.UserGuildInfo;
        // nState is an int cast to the enum; the no-guild and request states both get the no-guild
        // view, and a state outside the three listed leaves tabs and panels as they were.
        switch ((GUILD_USER_STATE)userGuildInfo.nState)
        {
            case GUILD_USER_STATE.GUILD_USER_STATE_NOGUILD:
            case GUILD_USER_STATE.GUILD_USER_STATE_REQUEST:
                this.MessageTabNoGuild();
                break;
            case GUILD_USER_STATE.GUILD_USER_STATE_GUILD:
                this.MessageTabGuildInfo();
                break;
        }
    }

    public void MessageTabNoGuild()
    {
        this.SetActive(GuildWindowMode.NoGuildWindow);
    }

    public void MessageTabGuildInfo()
    {
        this.SetActive(GuildWindowMode.GuildInfo_Member);
    }

    public void MessageTabGuildSkill()
    {
        this.SetActive(GuildWindowMode.GuildSkill);
    }

    public void MessageTabGuildList()
    {
        this.SetActive(GuildWindowMode.GuildList);
    }

    public void MessageTabGuildManager()
    {
        this.SetActive(GuildWindowMode.GuildManagement);
    }

	/// <summary>
	/// This only records the mode and opens OtherGuildWindow for the given guild ID; unlike
	/// SetActive, it neither closes other panels nor changes tab visuals.
	/// </summary>
	public void MessageOtherGuildInfo(long openedGuildEid)
	{
		CurrentMode = GuildWindowMode.OtherGuildWindow;

		GHSingleton<OtherGuildWindow, OtherGuildWindowAttribute>.instance.Init(openedGuildEid);
	}

    //------------------------------------------------------------
    // 탭 컨트롤 -----------------------------------------------------
    //------------------------------------------------------------
    public void SetActive(GuildWindowMode guildWindowMode)
    {
        // SettingTap reads UserGuildInfo.nClass for every mode except NoGuildWindow, so guild info
        // must be present before this is called with a tab mode.
        this.SettingTap(guildWindowMode);
        this.SetActiveUI(guildWindowMode);
    }

    private void SettingTap(GuildWindowMode guildWindowMode)
    {
        CurrentMode = guildWindowMode;		

        if (guildWindowMode == GuildWindowMode.NoGuildWindow)
        {
			_Tab.SetActive(false);
        }
        else
        {			
			_Tab.SetActive(true);

            int myClass = GuildManager.instance.UserGuildInfo.nClass;

            // Only masters and submasters see the management tab; for other classes it is hidden.
            if (myClass == (int)GUILD_CLASS_TYPE.GUILD_CLASS_SUBMASTER || myClass == (int)GUILD_CLASS_TYPE.GUILD_CLASS_MASTER)
            {
                this._TabGuildManagement.gameObject.SetActive(true);
            }
            else
            {
                this._TabGuildManagement.gameObject.SetActive(false);
            }

            // Each tab is drawn active only when the mode names it, so at most one tab is
            // highlighted.
            this.ChangeTabColor(_TabGuildInfo, guildWindowMode == GuildWindowMode.GuildInfo_Member);
            this.ChangeTabColor(_TabGuildManagement, guildWindowMode == GuildWindowMode.GuildManagement);
            this.ChangeTabColor(_TabGuildSkill, guildWindowMode == GuildWindowMode.GuildSkill);
            this.ChangeTabColor(_TabGuildlist, guildWindowMode == GuildWindowMode.GuildList);
        }
    }

    private void SetActiveUI(GuildWindowMode _guildWindowMode)
    {
        // Closing every sub-panel first keeps panels from the previous mode from staying open
        // under the new one.
        this.UIAllClose();

        switch (_guildWindowMode)
        {
            case GuildWindowMode.GuildList:
                GHSingleton<FindGuild, FindGuildAttribute>.instance.Init();
                break;
            case GuildWindowMode.GuildInfo_Member:
                // These panels are initialised from the callback handed to GetRequestMyGuildInfo
                // rather than at once; the no-guild and management modes below work the same way.
                Action initGuildInfoAndMember = new Action(() =>
                {
                    GHSingleton<GuildInfo, GuildInfoAttribute>.instance.Init();
                    GHSingleton<GuildMember, GuildMemberAttribute>.instance.Init();
                });

                GuildManager.instance.GetRequestMyGuildInfo(initGuildInfoAndMember);
                break;
            case GuildWindowMode.GuildSkill:
                GHSingleton<GuildSkill, GuildSkillAttribute>.instance.OpenUI();
                break;
            case GuildWindowMode.NoGuildWindow:
                Action initNoGuildAndGuildList = new Action(() =>
                {
                    GHSingleton<FindGuild, FindGuildAttribute>.instance.Init();            
                    GHSingleton<NoGuild, NoGuildAttribute>.instance.Init();
                });

                GuildManager.instance.GetRequestMyGuildInfo(initNoGuildAndGuildList);
                break;
            case GuildWindowMode.GuildManagement:
                Action initManageAndClassChange = new Action(() =>
                {
                    GHSingleton<GuildManagement, GuildManagementAttribute>.instance.Init();
                    GHSingleton<GuildChangeClass, GuildChangeClassAttribute>.instance.Init();
                });

                GuildManager.instance.GetRequestMyGuildInfo(initManageAndClassChange);
                break;
        }
    }

    public void InitManagement()
    {
        this.gameObject.SetActive(true);
        print("GuildJoinRequest");
    }

    /// <summary>
    /// tabTr must have Text and Background children; the active flag picks both the font color and
    /// the sprite name.
    /// </summary>
    private void ChangeTabColor(Transform tabTr, bool isActive)
    {
        tabTr.FindChild("Text").GetComponent<MaterialConfig>().ChangeFontColor(isActive ? UIColor.ActiveTabText : UIColor.DeactiveTabText);
        tabTr.FindChild("Background").GetComponent<UISprite>().spriteName = isActive ? "BtnTabAActive" : "BtnTabADeactive";
    }

    //------------------------------------------------------------
    // 콘텐츠 이동 ------------------------------------------------------
    //------------------------------------------------------------
    private void MessageGuildRaid() 
    {
        // This switches the top menu to guild raid info and only deactivates this object, without
        // going through UIClose or Clear.
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.GuildRaidInfo);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// When GHGlobal.GuildWar is false, it shows the maintenance notice and stops; otherwise it
    /// starts the chain of own war info, then enemy data, then camp and schedule.
    /// </summary>
    private void MessageGuildWar()
    {
        //점검중 리턴
        if (GHGlobal.instance.GuildWar == false)
        {
            MenuBtnUI.ShowMaintainance();
            return;
        }

            GetGuildWarInfoFromServer();
        
    }

    void GetGuildWarInfoFromServer()
    {
        GetGuildWarGuildInfo();
    }

    void GetGuildWarGuildInfo()
    {
        // The reply is stored as _ourGuildWarMatchInfo before the enemy lookup starts, because
        // that lookup reads the match guild ID from it.
        ServerMessage.instance.GetGuildWarGuildInfo(GuildManager.instance.UserGuildInfo.eidGuild, Definition.Protocol.CGNETMESSAGE_RESULT_GET_GUILDWAR_INFO,
            (byte[] datas) =>
            {
                Server.MsgStruct.SMESSAGE_RESULT_GET_GUILDWAR_INFO message = new Server.MsgStruct.SMESSAGE_RESULT_GET_GUILDWAR_INFO(datas);

                GuildWarManager.instance._ourGuildWarMatchInfo = message.guildInfo;

                GetEnemyGuildNormalInfo();

            });
    }

    void GetEnemyGuildNormalInfo()
    {
        // A null match info ends the chain here, so camp and schedule are not requested either.
        if (GuildWarManager.instance._ourGuildWarMatchInfo == null)
        {
            return;
        }

        long eidGuild = GuildWarManager.instance._ourGuildWarMatchInfo.MatchGuildUID;
        // With a MatchGuildUID of 0, the enemy requests are skipped and only camp and schedule are
        // fetched.
        if (eidGuild == 0)
        {
            GetGuildWarCamp();
            GetGuildWarSchedule();
            return;
        }

        // Neither enemy callback is awaited before camp and schedule are requested below; each
        // callback fills its own GuildWarManager field.
        ServerMessage.instance.GetGuildWarGuildInfo(eidGuild, Definition.Protocol.CGNETMESSAGE_RESULT_GET_GUILDWAR_INFO,
            (byte[] datas) =>
            {
                Server.MsgStruct.SMESSAGE_RESULT_GET_GUILDWAR_INFO message = new Server.MsgStruct.SMESSAGE_RESULT_GET_GUILDWAR_INFO(datas);

                GuildWarManager.instance._enemyGuildWarMatchInfo = message.guildInfo;

            });

        GuildManager.instance.GetRequestGuildInfoAndGuildMember(eidGuild, (Server.MsgStruct.SMESSAGE_RESULT_GUILD_INFO msgGuildInfo, Server.MsgStruct.SMESSAGE_RESULT_GUILD_MEMBER_LIST msgMember) =>
          {
              GuildWarManager.instance._enemyGuildInfo = msgGuildInfo;
              GuildWarManager.instance._enemyGuildMemberInfoList = msgMember.listGuildMemberInfo;
          });

        GetGuildWarCamp();
        GetGuildWarSchedule();
    }

    void GetGuildWarCamp()
    {
  
        ServerMessage.instance.GuildWarSetCampGuardian(GuildManager.instance.UserGuildInfo.eidGuild, 0, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN,
            (byte[] datas) =>
            {
                Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN message = new Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN(datas);

                // 용병 등록되어있다면 정보셋팅. (EID)
                if (message.m_GuildWarCampList.ContainsKey(GHGlobal.instance.userInfo.userUID))
                {
                    // myGuildWarMercenary is set only when the camp list has an entry keyed by the
                    // current user UID; otherwise it keeps its old value.
                    GHGlobal.instance.userInfo.myGuildWarMercenary = message.m_GuildWarCampList[GHGlobal.instance.userInfo.userUID].eid;
                }
               
            });
    }

    void GetGuildWarSchedule()
    {
        ServerMessage.instance.GuildWarGetScheduleInfo(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO,
            (byte[] datas) =>
            {
                Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO message
                    = new Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO(datas);

                // nNowType is cast straight to the schedule enum. The top menu switches to guild
                // war mode before nextSchedulTime is stored, so code run by SetMode still sees the
                // previous time.
                GuildWarManager.instance.guildwarScheduleState = (GuildWarManager.GuildWar_Schedule_State)message.nNowType;

                MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.GuildWar);

                GuildWarManager.instance.nextSchedulTime = message.timeNext;

            });

    }

    //------------------------------------------------------------
    // 콘텐츠 이동 끝 ---------------------------------------------------
    //------------------------------------------------------------

    public void CloseFn()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts the user's guild members whose class is submaster; an empty member list gives 0.
    /// </summary>
    internal int GetSubMasterCount()
    {
        int count = 0;
        for (int i = 0; i < GuildManager.instance.MyGuildMember.Count; i++)
        {
            GUILD_MEMBER_INFO member = GuildManager.instance.MyGuildMember[i];

            if (member.nGuildMemberClass == (int)GUILD_CLASS_TYPE.GUILD_CLASS_SUBMASTER)
            {
                count++;
            }
        }
        return count;
    }

    public void MessageTabOn()
    {
		_Tab.SetActive(true);
    }

    public void MessageTabOff()
    {
		_Tab.SetActive(false);
    }

    /// <summary>
    /// Hides the tab bar, disables the guild search panel and turns the no-guild panel off;
    /// ShowBasicUIs undoes this by membership.
    /// </summary>
    public void HideBasicUIs()
    {
		MessageTabOff();
		GHSingleton<FindGuild, FindGuildAttribute>.instance.UIDisable();
		GHSingleton<NoGuild, NoGuildAttribute>.instance.MessageGoOff();
	}

    public void ShowBasicUIs()
    {
		GHSingleton<FindGuild, FindGuildAttribute>.instance.UIEnable();
		// Any state other than GUILD, including the request state, brings back the no-guild panel;
		// members get the tab bar instead.
		if (GuildManager.instance.UserGuildInfo.nState != (int)GUILD_USER_STATE.GUILD_USER_STATE_GUILD)
		{
			GHSingleton<NoGuild, NoGuildAttribute>.instance.MessageGoOn();
        }
        else
        {
			MessageTabOn();
		}
    }

    public void MessageHome()
    {
        this.UIClose();
        MenuBtnTopUI.instance.MessageHome();
    }

    /// <summary>
    /// Closes all sub-panels, resets the top menu to main and hides the window; it always returns
    /// true.
    /// </summary>
    protected override bool Clear()
    {
		UIAllClose();

		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);
        this.gameObject.SetActive(false);

        return true;
    }

    /// <summary>
    /// Each panel is closed only when IsInitInstance reports it exists, so panels that were never
    /// opened are skipped.
    /// </summary>
    public void UIAllClose()
    {
        if (GHSingleton<NoGuild, NoGuildAttribute>.IsInitInstance)
            GHSingleton<NoGuild, NoGuildAttribute>.instance.CloseUI();

        if (GHSingleton<FindGuild, FindGuildAttribute>.IsInitInstance)
            GHSingleton<FindGuild, FindGuildAttribute>.instance.CloseUI();

        if (GHSingleton<GuildInfo, GuildInfoAttribute>.IsInitInstance)
            GHSingleton<GuildInfo, GuildInfoAttribute>.instance.CloseUI();

        if (GHSingleton<GuildMember, GuildMemberAttribute>.IsInitInstance)
            GHSingleton<GuildMember, GuildMemberAttribute>.instance.CloseUI();

        if (GHSingleton<GuildSkill, GuildSkillAttribute>.IsInitInstance)
            GHSingleton<GuildSkill, GuildSkillAttribute>.instance.CloseUI();

        if (GHSingleton<GuildManagement, GuildManagementAttribute>.IsInitInstance)
            GHSingleton<GuildManagement, GuildManagementAttribute>.instance.CloseUI();

        if (GHSingleton<GuildChangeClass, GuildChangeClassAttribute>.IsInitInstance)
            GHSingleton<GuildChangeClass, GuildChangeClassAttribute>.instance.CloseUI();

		if (GHSingleton<OtherGuildWindow, OtherGuildWindowAttribute>.IsInitInstance)
		{
			GHSingleton<OtherGuildWindow, OtherGuildWindowAttribute>.instance.CloseUI();
		}
	}
}
