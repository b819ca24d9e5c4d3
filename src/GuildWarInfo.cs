/*
 * Runs the guild war screen. Init looks up the UI nodes, lays out the gate panels from saved flags
 * and sets up the map camera, then waits for the player's own guild data before filling in both
 * guilds' names, attack tallies, scores and ranks. Server replies arrive in a callback chain: our
 * match info, then the enemy's match info, then the enemy guild and its members, then the enemy
 * defenders, and last the enemy member boxes placed in numbered map slots. The PlayerPrefs flags
 * "nPlayOpenGate" and "nPlayCloseGate" record across sessions whether a gate opening or closing
 * animation is still owed. A countdown coroutine refetches the schedule twenty seconds after the
 * next schedule time passes and reruns the whole refresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildWarInfo : GHSingleton<GuildWarInfo, GuildWarInfoAttribute>
{
	
	/// <summary>
	/// Denominator of the personal attack score label, so a total of 4 shows as "4 / 10".
	/// </summary>
	private const int MaxTakePoint = 10;
	private const int bonusPeoplePoint = 5;
	/// <summary>
	/// Guild score that fills a score bar. The fill is score divided by this, so 150 gives
	/// fillAmount 0.5.
	/// </summary>
	private const int MaxTakeGuildPoint = 300;
	private const int maxSumPoint = 10;
	/// <summary>
	/// Attacks each member gets. Each non-empty attack name uses one, and the same two-per-member
	/// rule sets the "attacks/slots" tallies.
	/// </summary>
	private const int maxAttackChance = 2;

    /// <summary>
    /// Set in GuildSettingCheckAfterInit from the guild class. MessageAttend refuses to change
    /// attendance when this is false.
    /// </summary>
    public bool isManager;
    /// <summary>
    /// True shows the enemy member boxes and false shows ours. ChangeAlly flips it, and Init and
    /// GuildSettingCheckAfterInit reset it to true.
    /// </summary>
    public bool isEnemyWindow = true;
	public GUILD_MEMBER_INFO myGuildMemberInfo;
	/// <summary>
	/// Keyed by enemy member user id. ResultEnemyDefender replaces the whole map, and
	/// CreateEnemyGuildMemberBox builds a box only for members that have a key here.
	/// </summary>
	public Dictionary<long, List<GUILDWAR_GUARDIAN>> enemyGuildWarDefenderInfoMap = new Dictionary<long, List<GUILDWAR_GUARDIAN>>();
	/// <summary>
	/// Static so it can be read without the instance. Init sets it and MessageClose clears it.
	/// </summary>
	public static bool isOpenedGuildWar = false;
	/// <summary>
	/// Read only by RegenStarEffect after the gate opens. It is cleared after one use, and a zero
	/// isAfterStarPos skips the star effect.
	/// </summary>
	public static bool isAfterBattle = false;
	public static Vector3 isAfterStarPos = new Vector3();

	private List<GUILD_MEMBER_INFO> _enemyGuildMemberInfoList;

	private UILabel m_AttackPoint;
	private UILabel m_AttackChance;

	private UILabel m_OurGuildName;
	private UILabel m_OurGuildMemberCount;
	private UILabel m_OurGuildNameClose;
	private UILabel m_OurGuildMemberCountClose;

	private UILabel m_EnemyGuildName;
	private UILabel m_EnemyGuildMemberCount;
	private UILabel m_EnemyGuildNameClose;
	private UILabel m_EnemyGuildMemberCountClose;

	private UILabel m_OurGuildRankClose;
	private UILabel m_EnemyGuildRankClose;

    private UILabel m_ourSumPoint;
	private UILabel m_enemySumPoint;

	private UISprite m_OurBar;
	private UISprite m_EnemyBar;

	/// <summary>
	/// Thirty map slots resolved from children "Position0" to "Position29". Both box builders index
	/// this by the number of boxes created so far, so that count has to stay below 30.
	/// </summary>
	private Transform[] m_memberBoxPosition = new Transform[30];


	private UILabel m_guildState;
	private UILabel m_remainTime;

	private GameObject mapObject;
    private UISprite m_changeAllyIcon;
	private Transform m_TransOurStarBox;
    private UISprite m_backGround;
    private UISprite m_AttendToggle;
    private UISprite m_AttendToggle2;

	/// <summary>
	/// Filled from this window's child colliders in SettingPrefabs. OnOffButtonBoxCollider switches
	/// all of them together.
	/// </summary>
	private List<BoxCollider> colliderList = new List<BoxCollider>();

	/// <summary>
	/// Live member boxes for each side. DestroyItemBox and the two create methods destroy their
	/// GameObjects and then Release the lists, so the lists never outlive a rebuild.
	/// </summary>
	private BetterList<GuildWarMemberBox> enemyMemberBox = new BetterList<GuildWarMemberBox>();
	private BetterList<GuildWarMemberBox> ourMemberBox = new BetterList<GuildWarMemberBox>();

	private Transform menuMainItemListUI1;
	private UIDraggableCamera mapCamera;
	private Camera camera3;

	private Transform menuContentsUI2;
    private Transform m_MapItem;
	private Transform m_ItemListParent;
	private GameObject m_ItemBox;
	private UIViewport m_uiViewport;
	private UIAnchor m_ItemBoxUIAnchor;
	private Transform m_CameraInitPosTr;
	private GameObject m_SmallAttendBox;

	/// <summary>
	/// Cached scores. ShowBaseUI writes ours and SetUITextGuildWarInfo writes the enemy's; the
	/// depth path reads both to decide whether to show the result window.
	/// </summary>
	private int enemyGetSumPoint = 0;
	/// <summary>
	/// Local copies of the PlayerPrefs gate flags, reread before each layout or animation decision.
	/// </summary>
	private int nPlayOpenGate = 0;
	private int nPlayCloseGate = 0;
	private int ourGetSumPoint = 0;

	private Animation animPointInfoBox;
	private Animation animTopGroup;
	private Animation animGateGroup;

	/// <summary>
	/// Registered as the close callback in OnEnable. SetActive(false) fires OnDisable, which
	/// destroys the boxes and removes the closer entry. EndOption then turns off the map camera and
	/// restores the hidden side panels before the guild window is rebuilt.
	/// </summary>
	public void MessageClose()
	{
        if (m_backGround != null)
        {
            m_backGround.enabled = true;
        }
		this.gameObject.SetActive(false);
		this.EndOption();
		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.Guild);
		if (mapObject != null)
		{
			mapObject.SetActive(false);
		}
		isOpenedGuildWar = false;

		GuildWindow.instance.Init();
	}

	void OnEnable()
	{
		// The closer is keyed by this object's instance id, and OnDisable removes it by the same
		// id. A global close request therefore runs MessageClose only while this window is
		// enabled.
		GHGlobal.UICloser uiClosr = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiClosr.closeFn = MessageClose;
		uiClosr.tr = transform;
		GHGlobal.PushUiCloserStack(uiClosr);
	}

	void OnDisable()
	{
		DestroyItemBox();
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void OnDestroy()
	{
        DestroyItemBox();

		// Clears the shared singleton reference only if it still points at this object, so a newer
		// instance is left registered.
		if (m_instance == this)
		{
			instance = null;
		}
	}

	public void DestroyItemBox()
	{
        if (enemyMemberBox != null)
        {
            // Unity objects that were already destroyed compare equal to null and are skipped.
            // Release then empties the list for the next build.
            foreach (GuildWarMemberBox memberBox in enemyMemberBox)
            {
                if (memberBox != null)
                {
                    Destroy(memberBox.gameObject);
                }
            }
            enemyMemberBox.Release();
        }

        if (ourMemberBox != null)
        {
            foreach (GuildWarMemberBox memberBox in ourMemberBox)
            {
                if (memberBox != null)
                {
                    Destroy(memberBox.gameObject);
                }
            }
            ourMemberBox.Release();
        }
	}


	public void OnOffButtonBoxCollider(bool _isBoolen)
	{
		for (int i = 0; i < colliderList.Count; i++)
		{
			colliderList[i].enabled = _isBoolen;
		}
	}

	private void SettingPrefabs()
	{
		// Every path is resolved by name. A missing node makes the chained transform or
		// GetComponent access throw, so the hierarchy names must match. This must run before any
		// method that touches these fields, which is why Init calls it first.
		menuMainItemListUI1 = GameObject.Find("MenuMainItemListUI").transform;
        m_MapItem = menuMainItemListUI1.FindChild("AnchorCenter/Panel4/GuildWarMap");
		mapCamera = menuMainItemListUI1.FindChild("Camera3").GetComponent<UIDraggableCamera>();
		camera3 = menuMainItemListUI1.FindChild("Camera3").GetComponent<Camera>();
		m_uiViewport = menuMainItemListUI1.Find("Camera3").GetComponent<UIViewport>();
		m_ItemListParent = menuMainItemListUI1.FindChild("AnchorCenter/Panel4/GuildWarMemberBoxList");
		string tempString = string.Empty;
		for (int i = 0; i < m_memberBoxPosition.Length; i++)
		{
			tempString = string.Format("Position{0}", i);
			// A missing "Position{i}" child leaves that slot null. A box later parented to it
			// would then sit at the scene root.
			m_memberBoxPosition[i] = m_ItemListParent.FindChild(tempString);
		}
		m_ItemBox = menuMainItemListUI1.FindChild("AnchorCenter/Panel4/GuildWarMemberBox").gameObject;
		m_ItemBoxUIAnchor = menuMainItemListUI1.FindChild("AnchorCenter").GetComponent<UIAnchor>();


		menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
        m_CameraInitPosTr = menuContentsUI2.FindChild("Camera/GuildWarMapArea/CameraInitPos").transform;	

		//위아래 길드 이름 등등 Text 셋팅

		m_TransOurStarBox = transform.FindChild("InfoGroup/TopAnchor/TopGroup/HpGroup/OurGuild/Icon");

		m_ourSumPoint = transform.FindChild("InfoGroup/TopAnchor/TopGroup/HpGroup/OurGuild/Text").GetComponent<UILabel>();
		m_enemySumPoint = transform.FindChild("InfoGroup/TopAnchor/TopGroup/HpGroup/EnemyGuild/Text").GetComponent<UILabel>();

		m_OurBar = transform.FindChild("InfoGroup/TopAnchor/TopGroup/HpGroup/OurGuild/Bar").GetComponent<UISprite>();
		m_EnemyBar = transform.FindChild("InfoGroup/TopAnchor/TopGroup/HpGroup/EnemyGuild/Bar").GetComponent<UISprite>();

		m_OurGuildName = transform.FindChild("InfoGroup/TopAnchor/TopGroup/TextGroup/OurGroup/OurGuildName").GetComponent<UILabel>();
		m_OurGuildMemberCount = transform.FindChild("InfoGroup/TopAnchor/TopGroup/TextGroup/OurGroup/OurGuildMemberCount").GetComponent<UILabel>();

		m_EnemyGuildName = transform.FindChild("InfoGroup/TopAnchor/TopGroup/TextGroup/EnemyGroup/EnemyGuildName").GetComponent<UILabel>();
		m_EnemyGuildMemberCount = transform.FindChild("InfoGroup/TopAnchor/TopGroup/TextGroup/EnemyGroup/EnemyGuildMemberCount").GetComponent<UILabel>();

		m_OurGuildNameClose = transform.FindChild("InfoGroup/CenterAnchor/OurGroup/OurGuildName").GetComponent<UILabel>();
		m_OurGuildMemberCountClose = transform.FindChild("InfoGroup/CenterAnchor/OurGroup/OurGuildMemberCount").GetComponent<UILabel>();

		m_EnemyGuildNameClose = transform.FindChild("InfoGroup/CenterAnchor/EnemyGroup/EnemyGuildName").GetComponent<UILabel>();
		m_EnemyGuildMemberCountClose = transform.FindChild("InfoGroup/CenterAnchor/EnemyGroup/EnemyGuildMemberCount").GetComponent<UILabel>();

		m_OurGuildRankClose = transform.FindChild("InfoGroup/CenterAnchor/OurGroup/OurGuildRank").GetComponent<UILabel>();
		m_EnemyGuildRankClose = transform.FindChild("InfoGroup/CenterAnchor/EnemyGroup/EnemyGuildRank").GetComponent<UILabel>();
		// Placeholder dashes for the enemy rank. ShowRank overwrites them only if the enemy guild
		// name appears in the rank list.
		m_EnemyGuildRankClose.text = string.Format("[48ff00]{0}{1}[-] [c5b49c]{2}{3}[-]", "-", GetLoc.Get("점"), "-", GetLoc.Get("위"));

		m_guildState = transform.FindChild("InfoGroup/TopAnchor/TopGroup/MainGroup/ScheduleState").GetComponent<UILabel>();
		m_remainTime = transform.FindChild("InfoGroup/TopAnchor/TopGroup/MainGroup/RemainTime").GetComponent<UILabel>();

        m_changeAllyIcon = transform.FindChild("BtnGroup/RightTopAnchor/BtnChangeAlly/Icon2").GetComponent<UISprite>();
        m_AttackPoint = transform.FindChild("InfoGroup/BottomLeftAnchor/PointInfoBox/InfoBox/AttackPoint/Text").GetComponent<UILabel>();
        m_AttackChance = transform.FindChild("InfoGroup/BottomLeftAnchor/PointInfoBox/InfoBox/AttackChance/Text").GetComponent<UILabel>();
        m_SmallAttendBox = transform.FindChild("InfoGroup/BottomLeftAnchor/PointInfoBox/AttendBox").gameObject;
        // Hidden until GuildSettingCheckAfterInit finds that the user is a manager.
        m_SmallAttendBox.SetActive(false);
        m_AttendToggle2 = transform.FindChild("InfoGroup/BottomLeftAnchor/PointInfoBox/AttendBox/Switch").GetComponent<UISprite>();
        m_backGround = transform.FindChild("BackGround").GetComponent<UISprite>();
        m_AttendToggle = transform.FindChild("InfoGroup/CenterAnchor/AttendButtonGroup/AttendToggle").GetComponent<UISprite>();

		SettingAnimationPrefab();

		//BoxColliderList

		BoxCollider[] tempBoxColl = transform.GetComponentsInChildren<BoxCollider>();
		// GetComponentsInChildren without the includeInactive argument skips inactive children, so
		// colliders on objects inactive at this moment are not collected.
		for (int i = 0; i < tempBoxColl.Length; i++)
		{
			colliderList.Add(tempBoxColl[i]);
		}
	}

	public void SetCamera()
	{
		// 카메라 셋팅
		m_uiViewport.sourceCamera = null;
		// The anchor's uiCamera is taken from the "Camera" parent of this transform. The map
		// camera is then reset to the CameraInitPos marker each time the screen opens.
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		mapCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
		// NGUI's draggable camera multiplies drag by this scale, so a zero Y allows only
		// horizontal drag across the map.
		mapCamera.scale = new Vector2(1F, 0F);
		mapCamera.Press(true);

	}

	void StartOption()
	{
		// These panels stay hidden while the war screen is open. EndOption shows them again and
		// also disables the map camera.
		MenuCharacterInfo.instance.gameObject.SetActive(false);
		MenuGuardianinfo.instance.gameObject.SetActive(false);
	}

	void EndOption()
	{
		camera3.enabled = false;
		MenuCharacterInfo.instance.gameObject.SetActive(true);
		MenuGuardianinfo.instance.gameObject.SetActive(true);
	}

	public void Init(MenuBtnTopUI.TopMenuMode _topMenuMode = MenuBtnTopUI.TopMenuMode.GuildWar)
	{
        // SettingPrefabs must run before UISpriteStartPos and SetCamera, because both read the
        // fields it fills.
        MenuBtnTopUI.topMenuMode = _topMenuMode;
		GuildWindow.instance.gameObject.SetActive(false);
		isEnemyWindow = true;
		isOpenedGuildWar = true;

		SettingPrefabs();
		UISpriteStartPos();
		SetCamera();
		StartOption();

        bool isGetGuildInfo = false;
        // The callback proceeds only if isGetGuildInfo is already true when it fires, which means
        // after GetRequestMyGuildInfo has returned true. If the callback ran before that
        // assignment, GuildSettingCheckAfterInit would be skipped.
        Action guildWarAction = () => {
            if (isGetGuildInfo)
            {
                GuildSettingCheckAfterInit();
            }
        };
        isGetGuildInfo = GuildManager.instance.GetRequestMyGuildInfo(guildWarAction);
	}

    void GuildSettingCheckAfterInit()
    {
        // Base labels come first so that the later enemy and schedule text can overwrite them. The
        // player's own record is then found by matching the user id.
        ShowBaseUI();
        //자신
        myGuildMemberInfo = GuildManager.instance.MyGuildMember.Find(x => x.eidUser == GHGlobal.instance.userInfo.userUID);

        // Only positive scores are added. For example, scores 4 and -1 give 4, shown as "4 / 10".
        int attackScore = 0;
        if (myGuildMemberInfo.nGuildWarAttackScore1 > 0)
        {
            attackScore += myGuildMemberInfo.nGuildWarAttackScore1;
        }
        if (myGuildMemberInfo.nGuildWarAttackScore2 > 0)
        {
            attackScore += myGuildMemberInfo.nGuildWarAttackScore2;
        }
        m_AttackPoint.text = string.Format("{0} / {1}", attackScore, MaxTakePoint);

        // Each recorded attack name uses one chance. One filled name gives "1 / 2".
        int attackTurn = maxAttackChance;
        if (!string.IsNullOrEmpty(myGuildMemberInfo.strGuildWarAttack1Name))
        {
            attackTurn--;
        }
        if (!string.IsNullOrEmpty(myGuildMemberInfo.strGuildWarAttack2Name))
        {
            attackTurn--;
        }
        m_AttackChance.text = string.Format("{0} / {1}", attackTurn, maxAttackChance);

        //다른 길드가 있다면 텍스트 셋팅
        if (GuildWarManager.instance._enemyGuildInfo != null)
        {
            // Only when an enemy guild is already cached from an earlier fetch. Otherwise the
            // fetch that ReturnMenu starts fills it in later.
            SetUITextGuildWarInfo(false);
        }

        //길드 셋팅 갔다왔을때 스케쥴 체크 // 실제 정보 업데이트
        ReturnMenu();

        //베이스 UI 셋팅 끝나고 남은 시간 체크
        ShowRemainTime();

        //나의 길드원들에 대한 체크
        GuildWarManager.instance.RequestGetGuildWarDefenderFromServer(() => {
            // Our boxes are rebuilt only after the defender reply arrives, because
            // CreateOurGuildMemberBox reads the user's defender map that this request fills.
            CreateOurGuildMemberBox();
        });

        int classID = GuildManager.instance.UserGuildInfo.nClass;
        // Guild classes 5 and 10 are the only ones treated as managers here. Only they see the
        // small attend switch.
        if (classID == 5 || classID == 10)
        {
            this.isManager = true;
            m_SmallAttendBox.SetActive(true);
        }
        else
        {
            this.isManager = false;
        }

        // The screen always opens on the enemy view, so the switch button shows the home icon.
        isEnemyWindow = true;
        if (isEnemyWindow)
        {
            m_changeAllyIcon.spriteName = "Guildwar_btn_home";
        }
        else
        {
            m_changeAllyIcon.spriteName = "Guildwar_btn_enemy";
        }

        StartOption();
        // Overrides the centre enemy labels when the schedule is in matching or application.
        SetFixedScheduleText();
    }

    void SetFixedScheduleText()
    {
        // Only matching and application change anything here. In those states the centre enemy
        // panel shows a status text and has its count and rank cleared. Several methods call this
        // last so it takes precedence over the enemy name, count and rank text they set, including
        // the asynchronous rank reply.
        if (GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_MATCHING)
        {
            m_EnemyGuildNameClose.text = GetLoc.Get("매칭중");
            m_EnemyGuildMemberCountClose.text = string.Empty;
            m_EnemyGuildRankClose.text = string.Empty;
		}
        else if (GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND)
        {
            m_EnemyGuildNameClose.text = GetLoc.Get("참가신청중");
            m_EnemyGuildMemberCountClose.text = string.Empty;
            m_EnemyGuildRankClose.text = string.Empty;
        }
    }

	void GetGuildWarMatchInfo()
	{
		// Asks for our own guild's match record. The reply is stored in the manager and continues
		// the chain through GetEnemyGuildNormalInfo(false).
		ServerMessage.instance.GetGuildWarGuildInfo(GuildManager.instance.UserGuildInfo.eidGuild, Definition.Protocol.CGNETMESSAGE_RESULT_GET_GUILDWAR_INFO, (datas) =>
		{
		    Server.MsgStruct.SMESSAGE_RESULT_GET_GUILDWAR_INFO msgResult = new Server.MsgStruct.SMESSAGE_RESULT_GET_GUILDWAR_INFO(datas);
		    GuildWarManager.instance._ourGuildWarMatchInfo = msgResult.guildInfo;

            GetEnemyGuildNormalInfo(false);
		});

	}

    void GetEnemyGuildNormalInfo(bool _isDepth)
	{
        // With no match record, the layout snaps to the closed gate and the chain stops.
        if (GuildWarManager.instance._ourGuildWarMatchInfo == null)
        {
            FixedCloseGate();
            return;
        }
        long enemyGuildEid = GuildWarManager.instance._ourGuildWarMatchInfo.MatchGuildUID;
        // Chooses the enemy guild id. A nonzero MatchGuildUID wins. When it is zero, only the
        // depth path falls back to MatchGuildUID_Depth1. For example, with MatchGuildUID 0 and
        // Depth1 77, _isDepth true uses 77 and _isDepth false closes the gate.
        if (enemyGuildEid == 0)
        {
            if (_isDepth)
            {
                if (GuildWarManager.instance._ourGuildWarMatchInfo.MatchGuildUID_Depth1 != 0)
                {
                    enemyGuildEid = GuildWarManager.instance._ourGuildWarMatchInfo.MatchGuildUID_Depth1;
                }
                else
                {
                    FixedCloseGate();
                    return;
                }
            }
            else
            {
                FixedCloseGate();
                return;
            }
        }

        // The member request is sent only after this reply stores _enemyGuildWarMatchInfo, so
        // SetUITextGuildWarInfo reads the current match info.
        ServerMessage.instance.GetGuildWarGuildInfo(enemyGuildEid, Definition.Protocol.CGNETMESSAGE_RESULT_GET_GUILDWAR_INFO, (datas) =>
        {
            Server.MsgStruct.SMESSAGE_RESULT_GET_GUILDWAR_INFO msgResult = new Server.MsgStruct.SMESSAGE_RESULT_GET_GUILDWAR_INFO(datas);
            GuildWarManager.instance._enemyGuildWarMatchInfo = msgResult.guildInfo;

            // The member request is nested so the guild info and member list are both stored
            // before the labels are drawn.
            GuildManager.instance.GetRequestGuildInfoAndGuildMember(enemyGuildEid, (msgGuildInfo, msgMember) =>
            {
                GuildWarManager.instance._enemyGuildInfo = msgGuildInfo;
                GuildWarManager.instance._enemyGuildMemberInfoList = msgMember.listGuildMemberInfo;

                SetUITextGuildWarInfo(_isDepth);
            });
        });
	}

    void SetUITextGuildWarInfo(bool _isDepth)
	{
		m_EnemyGuildName.text = GuildWarManager.instance._enemyGuildInfo.strName;
		// The centre panel mirrors the top label.
		m_EnemyGuildNameClose.text = m_EnemyGuildName.text;

		// Skipped on the depth path because SetClientSchedule is what started that path. The
		// non-depth chain reaches SetClientSchedule at most once, and the depth call it may start
		// does not call back in.
		if (GuildWarManager.instance._enemyGuildInfo != null && !_isDepth)
		{
			SetClientSchedule();
		}

		// Counts only attending members, each with two attack slots. Three attendees with four
		// recorded attacks show "4/6".
		int attackCount = 0;
		int attendCount = 0;
		for (int i = 0; i < GuildWarManager.instance._enemyGuildMemberInfoList.Count; i++)
		{
			if (GuildWarManager.instance._enemyGuildMemberInfoList[i].nIsGuildWarAttend != 0)
			{
				attendCount++;
				if (!string.IsNullOrEmpty(GuildWarManager.instance._enemyGuildMemberInfoList[i].strGuildWarAttack1Name))
				{
					attackCount++;
				}
				if (!string.IsNullOrEmpty(GuildWarManager.instance._enemyGuildMemberInfoList[i].strGuildWarAttack2Name))
				{
					attackCount++;
				}
			}
		}

		m_EnemyGuildMemberCount.text = string.Format("{0}/{1}", attackCount, attendCount * 2);
		m_EnemyGuildMemberCountClose.text = m_EnemyGuildMemberCount.text;


        enemyGetSumPoint = GuildWarManager.instance._enemyGuildWarMatchInfo.NowScore;
        m_enemySumPoint.text = enemyGetSumPoint.ToString();

		int maxAttackPoint = MaxTakeGuildPoint;
		// The bar fill is score over 300, so 90 gives 0.3.
		float enemyDefenceValue = (float)enemyGetSumPoint / maxAttackPoint;
		m_EnemyBar.fillAmount = enemyDefenceValue;

		// The normal path goes on to fetch defenders. The depth path instead opens the result
		// window, once either side has a positive score.
		if (!_isDepth)
		{
			GetEnemyDefender();
		}
        else
        {
            if (ourGetSumPoint > 0 || enemyGetSumPoint > 0)
            {
                GuildWarResult.instance.Init(ourGetSumPoint, enemyGetSumPoint, GuildManager.instance.MyGuildInfo.strName, m_EnemyGuildName.text);
            }
        }

        SetFixedScheduleText();
	}

	void GetEnemyDefender()
	{
		// Defenders are requested only in battle ready, info update and battle states, and only
		// with a nonzero matched guild id. In every other state nothing is fetched and no enemy
		// boxes are rebuilt.
		switch (GuildWarManager.instance.guildwarScheduleState)
		{
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_MATCHING:
			break;

		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_RESULT_UPDATE:
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_INFO_UPDATE:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE:
			if (GuildWarManager.instance._ourGuildWarMatchInfo.MatchGuildUID != 0)
			{
				ServerMessage.instance.GuildGetDefenceGuardian(GuildWarManager.instance._ourGuildWarMatchInfo.MatchGuildUID, 0, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_DEFENCE_GUARDIAN, ResultEnemyDefender);
			}
			break;
		}
	}

	void ResultEnemyDefender(byte[] datas)
	{
		Server.MsgStruct.SMESSAGE_RESULT_GUILD_GET_DEFENCE_GUARDIAN msgResult = new Server.MsgStruct.SMESSAGE_RESULT_GUILD_GET_DEFENCE_GUARDIAN(datas);
		// The field holds the reply's map itself, so the de-duplication below edits the same lists
		// the boxes will read.
		enemyGuildWarDefenderInfoMap = msgResult.vDefenceGuardian;

		List<GUILDWAR_GUARDIAN> tempList;
		foreach (var iterDic in msgResult.vDefenceGuardian.Values)
		{
			tempList = iterDic;
			// Removes later repeats of a guardian eid within each member's list, and i-- rechecks
			// the shifted index. For example, [1,2,1,3] becomes [1,2,3]. Only the first six
			// distinct eids are remembered, so repeats of later ids are kept.
			List<long> tempDistinct = new List<long>();
			for (int i = 0; i < tempList.Count; i++)
			{
				if (tempDistinct.Contains(tempList[i].eid))
				{
					tempList.Remove(tempList[i]);
					i--;
					continue;
				}
				else
				{
					if (tempDistinct.Count < 6)
					{
						tempDistinct.Add(tempList[i].eid);
					}
				}
			}
		}

		CreateEnemyGuildMemberBox();
	}

	void CreateEnemyGuildMemberBox()
	{
		// 위치를 잡아주는 부분
        if (enemyMemberBox != null)
        {
            // Boxes from the previous fetch are destroyed first so that repeated schedule
            // refreshes do not stack duplicates in the slots.
            foreach (GuildWarMemberBox memberBox in enemyMemberBox)
            {
                if (memberBox != null )
                {
                    Destroy(memberBox.gameObject);
                }
            }
            enemyMemberBox.Release();
        }


		int tempCount = 0;
		// Skips members with no defender entry and members not attending. tempCount counts only
		// created boxes, so slots fill from 0 without gaps, while the name suffix uses the member
		// index.
		for (int i = 0; i < GuildWarManager.instance._enemyGuildMemberInfoList.Count; i++)
		{
			if (!enemyGuildWarDefenderInfoMap.ContainsKey(GuildWarManager.instance._enemyGuildMemberInfoList[i].eidUser))
			{
				continue;
			}
			if (GuildWarManager.instance._enemyGuildMemberInfoList[i].nIsGuildWarAttend == 0)
			{
				continue;
			}
			GameObject tempGo = (GameObject)TG.Instantiate(m_ItemBox);
			tempGo.name = m_ItemBox.name + i;
			tempGo.transform.parent = m_memberBoxPosition[tempCount];
			tempGo.transform.localPosition = new Vector3(0,0,0);
			tempGo.transform.localScale = Vector3.one;
            // Enemy boxes start visible to match the initial enemy view.
            tempGo.SetActive(true);

			List<GUILDWAR_GUARDIAN> guildWarDefender = enemyGuildWarDefenderInfoMap[GuildWarManager.instance._enemyGuildMemberInfoList[i].eidUser];
			GuildWarMemberBox guildMemberInfo = tempGo.GetComponent<GuildWarMemberBox>();

			guildMemberInfo.Init(GuildWarManager.instance._enemyGuildMemberInfoList[i], guildWarDefender, tempCount, GuildWarMemberBox.GuildWarMemberType.EnemyMember);

			enemyMemberBox.Add(guildMemberInfo);

			tempCount++;
		}

	}

	/// <summary>
	/// Linear scan by user id that returns the first match. It returns 0 when the id is absent or
	/// the list is empty.
	/// </summary>
	public int GetEnemyGuildMemberClass(long _enemyID)
	{
		int result = 0;
		for (int i = 0; i < GuildWarManager.instance._enemyGuildMemberInfoList.Count; i++)
		{
			if (GuildWarManager.instance._enemyGuildMemberInfoList[i].eidUser == _enemyID)
			{
				return GuildWarManager.instance._enemyGuildMemberInfoList[i].nGuildMemberClass;
			}
		}
		return result;
	}

	/// <summary>
	/// Same scan as GetEnemyGuildMemberClass, returning the defence count, or 0 if not found.
	/// </summary>
	public int GetEnemyGuildMemberDefenceCount(long _enemyID)
	{
		int result = 0;
		for (int i = 0; i < GuildWarManager.instance._enemyGuildMemberInfoList.Count; i++)
		{
			if (GuildWarManager.instance._enemyGuildMemberInfoList[i].eidUser == _enemyID)
			{
				return GuildWarManager.instance._enemyGuildMemberInfoList[i].nGuildWarDefenceCount;
			}
		}
		return result;
	}

	void CreateOurGuildMemberBox()
	{
        if (ourMemberBox != null)
        {
            foreach (GuildWarMemberBox memberBox in ourMemberBox)
            {
                if (memberBox != null)
                {
                    Destroy(memberBox.gameObject);
                }
            }
            ourMemberBox.Release();
        }

		int tempCount = 0;
		// Our boxes need only a defender entry, with no attendance check. The player's own entry
		// gets the Mine type.
		for (int i = 0; i < GuildManager.instance.MyGuildMember.Count; i++)
		{
			if (!GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GuildManager.instance.MyGuildMember[i].eidUser))
			{
				continue;
			}
			GameObject tempGo = (GameObject)TG.Instantiate(m_ItemBox);
			tempGo.name = m_ItemBox.name + i;
			tempGo.transform.parent = m_memberBoxPosition[tempCount];
			tempGo.transform.localPosition = new Vector3(0,0,-1);
			tempGo.transform.localScale = Vector3.one;
            // Our boxes start hidden because the screen opens on the enemy view, and ChangeAlly
            // reveals them.
            tempGo.SetActive(false);

			List<GUILDWAR_GUARDIAN> guildWarDefender = GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GuildManager.instance.MyGuildMember[i].eidUser];
			GuildWarMemberBox guildMemberInfo = tempGo.GetComponent<GuildWarMemberBox>();
			if (GuildManager.instance.MyGuildMember[i].eidUser == GHGlobal.instance.userInfo.userUID)
			{
				guildMemberInfo.Init(GuildManager.instance.MyGuildMember[i], guildWarDefender, tempCount, GuildWarMemberBox.GuildWarMemberType.Mine);
			}
			else
			{
				guildMemberInfo.Init(GuildManager.instance.MyGuildMember[i], guildWarDefender, tempCount, GuildWarMemberBox.GuildWarMemberType.OurMember);

			}

            ourMemberBox.Add(guildMemberInfo);
			tempCount++;
		}
	}

	void ReturnMenu()
	{
		// The match fetch is asynchronous, so SetClientSchedule runs first with whatever match and
		// enemy data are cached.
		GetGuildWarMatchInfo();

		SetClientSchedule();
	}

	void SetClientSchedule()
	{
		// The raw enum name is shown first and replaced by localized text in the second switch. A
		// state not listed there keeps the raw name.
		m_guildState.text = GuildWarManager.instance.guildwarScheduleState.ToString();
        nPlayOpenGate = PlayerPrefs.GetInt("nPlayOpenGate", 0);
        nPlayCloseGate = PlayerPrefs.GetInt("nPlayCloseGate", 0);

        // In the result period, a pending close animation means a battle was in progress, so the
        // enemy is fetched by the depth path to show the final scores.
        if (GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_RESULT_UPDATE && nPlayCloseGate == 1)
        {
            GetEnemyGuildNormalInfo(true);
        }
        ShowRank();
		switch (GuildWarManager.instance.guildwarScheduleState)
		{
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_DAYOFF:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_MATCHING:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_RESULT_UPDATE:
                m_backGround.enabled = false;
                // Outside battle, a pending close animation plays and the open flag is raised for
                // the next battle. In battle the reverse happens, and the open animation also
                // needs a known enemy guild. Each animation clears its own flag when it finishes,
                // so each plays once per transition.
                if (nPlayCloseGate == 1)
                {
                    StartCoroutine(PlayAnimCloseGuildWar());
                }
                PlayerPrefs.SetInt("nPlayOpenGate", 1);
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_INFO_UPDATE:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE:
                m_backGround.enabled = false;
                if (nPlayOpenGate == 1 && GuildWarManager.instance._enemyGuildInfo != null)
                {
                    StartCoroutine(PlayAnimOpenGuildWar());
                }
                PlayerPrefs.SetInt("nPlayCloseGate", 1);
			break;
		}

		switch (GuildWarManager.instance.guildwarScheduleState)
		{
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_DAYOFF:
			m_guildState.text = GetLoc.Get("길드전_DayOff");
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND:
			m_guildState.text = GetLoc.Get("길드전_참가신청기간");
    		m_EnemyGuildMemberCountClose.text = string.Empty;
			m_EnemyGuildRankClose.text = string.Empty;
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_MATCHING:
			m_guildState.text = GetLoc.Get("길드전_매칭기간");
			m_EnemyGuildMemberCountClose.text = string.Empty;
			m_EnemyGuildRankClose.text = string.Empty;
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY:
			m_guildState.text = GetLoc.Get("길드전_전투준비기간");
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_INFO_UPDATE:
			m_guildState.text = GetLoc.Get("길드전_정보갱신기간");
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE:
			m_guildState.text = GetLoc.Get("길드전_전투기간");
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_RESULT_UPDATE:
			m_guildState.text = GetLoc.Get("길드전_결과기간");
			break;
		}
        SetFixedScheduleText();
	}

    void FixedOpenGate()
    {
        // Open layout: the point box and top groups slide into view, and the centre guild groups
        // and attend button are pushed 1000 units outward. FixedCloseGate uses the opposite
        // offsets.
        m_SmallAttendBox.transform.localPosition = new Vector3(180f, 0f, 0f);
        transform.FindChild("InfoGroup/BottomLeftAnchor/PointInfoBox/InfoBox").transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.FindChild("InfoGroup/TopAnchor/TopGroup/HpGroup").localPosition = new Vector3(0f, -49f, 0f);
        transform.FindChild("InfoGroup/TopAnchor/TopGroup/TextGroup").localPosition = new Vector3(0f, -49f, 0f);
        transform.FindChild("InfoGroup/CenterAnchor/OurGroup").localPosition = new Vector3(1125f, 70f, 0f);
        transform.FindChild("InfoGroup/CenterAnchor/EnemyGroup").localPosition = new Vector3(-1321f, 70f, 0f);
        transform.FindChild("InfoGroup/CenterAnchor/AttendButtonGroup").localPosition = new Vector3(1000f, 0f, 0f);
    }

    void FixedCloseGate()
    {
        m_SmallAttendBox.transform.localPosition = new Vector3(180f, -200f, 0f);
        transform.FindChild("InfoGroup/BottomLeftAnchor/PointInfoBox/InfoBox").transform.localPosition = new Vector3(0f, -200f, 0f);
        transform.FindChild("InfoGroup/TopAnchor/TopGroup/HpGroup").localPosition = new Vector3(0f, 100f, 0f);
        transform.FindChild("InfoGroup/TopAnchor/TopGroup/TextGroup").localPosition = new Vector3(0f, 100f, 0f);
        transform.FindChild("InfoGroup/CenterAnchor/OurGroup").localPosition = new Vector3(125f, 70f, 0f);
        transform.FindChild("InfoGroup/CenterAnchor/EnemyGroup").localPosition = new Vector3(-321f, 70f, 0f);
        transform.FindChild("InfoGroup/CenterAnchor/AttendButtonGroup").localPosition = new Vector3(0f, 0f, 0f);
    }

    void UISpriteStartPos()
	{
        // A pending animation starts the layout in its pre-animation state. For example, in battle
        // with the open flag set, the gate starts closed so the open animation can play from
        // there.
        nPlayOpenGate = PlayerPrefs.GetInt("nPlayOpenGate", 0);
        nPlayCloseGate = PlayerPrefs.GetInt("nPlayCloseGate", 0);

		switch (GuildWarManager.instance.guildwarScheduleState)
		{
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_DAYOFF:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_MATCHING:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_RESULT_UPDATE:
                if (nPlayCloseGate == 1)
                {
                    FixedOpenGate();
                }
                else
                {
                    FixedCloseGate();
                }
			break;
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_INFO_UPDATE:
		case GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE:
                if (nPlayOpenGate == 1)
                {
                    FixedCloseGate();
                }
                else
                {
                    FixedOpenGate();
                }
			break;
		}
	}

	void ShowRemainTime()
	{
		// Both calls use the string form because Unity's StopCoroutine(string) stops only
		// coroutines started by name. This keeps a single countdown running.
		StopCoroutine("ShowRemainTimeCo");
		StartCoroutine("ShowRemainTimeCo");
	}

	IEnumerator ShowRemainTimeCo()
	{
		float Second01 = 1f;

		float Second20 = 20f;

        TimeSpan remainTime = TG.GetDateTimeFromSystemTime(GuildWarManager.instance.nextSchedulTime) - GHGlobal.GetCurrentRealDateTime();
        // If the schedule time has already passed, the state label shows a refresh message for 20
        // s. The loop is then skipped, so the refetch comes about 40 s later.
        if (remainTime.Ticks <= 0)
		{
			m_guildState.text = GetLoc.Get("길드전_스케쥴갱신중");
			yield return new WaitForSeconds(Second20);
		}

		while (remainTime.Ticks > 0)
		{
            remainTime = TG.GetDateTimeFromSystemTime(GuildWarManager.instance.nextSchedulTime) - GHGlobal.GetCurrentRealDateTime();
	
			// Only the hours and minutes components are shown. One day, 2 hours and 5 minutes
			// displays as "02:05".
			m_remainTime.text = string.Format("{0:00}:{1:00}", remainTime.Hours, remainTime.Minutes);

			yield return new WaitForSeconds(Second01);
		}
		m_remainTime.text = string.Format("{0:00}:{1:00}", 0, 0);

		// Waits 20 s after expiry before refetching, and the refetch restarts this countdown.
		yield return new WaitForSeconds(Second20);
		GetScheduleFromServer();
	}

	void GetScheduleFromServer()
	{
		ServerMessage.instance.GuildWarGetScheduleInfo(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO, (datas) =>
		{
			Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO msgResult = new Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO(datas);
			// The new state and time are stored before ReturnMenu and ShowRemainTime read them.
			GuildWarManager.instance.guildwarScheduleState = (GuildWarManager.GuildWar_Schedule_State)msgResult.nNowType;
            GuildWarManager.instance.nextSchedulTime = msgResult.timeNext; 

			ReturnMenu();
			ShowRemainTime();
		});
	}

	void ShowBaseUI()
	{
		// The map bundle loads only once. Later openings reactivate it and re-enable the camera.
		if (mapObject == null)
		{
			StartCoroutine(LoadMapUI());	
		}
		else
		{
			mapObject.SetActive(true);
			camera3.enabled = true;
		}

        if (GuildManager.instance.MyGuildInfo.IsGuildWarAttend)
        {
            m_AttendToggle.spriteName = "Guildwar_toggle_on";
            m_AttendToggle2.spriteName = "Guildwar_toggle_on";
        }
        else
        {
            m_AttendToggle.spriteName = "Guildwar_toggle_off";
            m_AttendToggle2.spriteName = "Guildwar_toggle_off";
        }
		
		// Default enemy text until a match is fetched.
		m_EnemyGuildName.text = GetLoc.Get("매칭안됨");
		m_EnemyGuildNameClose.text = m_EnemyGuildName.text;

		m_EnemyGuildMemberCount.text = string.Empty;
		m_EnemyGuildMemberCountClose.text = m_EnemyGuildMemberCount.text;

		m_enemySumPoint.text = string.Empty;

		m_EnemyBar.fillAmount = 0;

		m_OurGuildName.text = GuildManager.instance.MyGuildInfo.strName;
		m_OurGuildNameClose.text = m_OurGuildName.text;

		int attackCount = 0;
		int attendCount = 0;
		for (int i = 0; i < GuildManager.instance.MyGuildMember.Count; i++)
		{
			if (GuildManager.instance.MyGuildMember[i].nIsGuildWarAttend != 0)
			{
				attendCount++;
				if (!string.IsNullOrEmpty(GuildManager.instance.MyGuildMember[i].strGuildWarAttack1Name))
				{
					attackCount++;
				}
				if (!string.IsNullOrEmpty(GuildManager.instance.MyGuildMember[i].strGuildWarAttack2Name))
				{
					attackCount++;
				}
			}
		}

		m_OurGuildMemberCount.text = string.Format("{0}/{1}", attackCount, attendCount * 2);
		m_OurGuildMemberCountClose.text = m_OurGuildMemberCount.text;

		// Our score comes from the match record cached at this moment. GetGuildWarMatchInfo stores
		// a fresh record later but does not redraw this label.
		ourGetSumPoint = GuildWarManager.instance._ourGuildWarMatchInfo.NowScore;
		m_ourSumPoint.text = ourGetSumPoint.ToString();

		int maxAttackPoint = MaxTakeGuildPoint;
		float ourDefenceValue = ((float)ourGetSumPoint / maxAttackPoint);
		m_OurBar.fillAmount = ourDefenceValue;
	}

	IEnumerator LoadMapUI()
	{
        // The instantiated map is found by name, so the bundle's root must be named
        // "GuildWarMapUI".
        yield return StartCoroutine(BundleManager.DownLoadAndInstantiateObject("GuildWarMapUI"));
        mapObject = GameObject.Find("GuildWarMapUI");

        mapObject.transform.parent = m_MapItem;
		mapObject.transform.localPosition = Vector3.one;
		mapObject.transform.localScale = Vector3.one;
        // Includes inactive children, so every drag surface in the map moves the shared map
        // camera.
        UIDragCamera[] uiDragCameras = mapObject.GetComponentsInChildren<UIDragCamera>(true);
        for (int i = 0; i < uiDragCameras.Length; i++)
        {
            uiDragCameras[i].draggableCamera = mapCamera;
        }

        // One frame passes before the camera is enabled.
        yield return null;
        
		camera3.enabled = true;
	}

	void MessageEnemyInfo()
	{
        //상대방의 정보를 보여줌 해당 길드의 길드원 + 선택 버튼(상대 방어) 추가
        bool thisTurnGoNoMatching = true;
        // The enemy panel is blocked with a no-match dialog when there is no enemy match record or
        // the schedule is still in application or matching.
        if (GuildWarManager.instance._enemyGuildWarMatchInfo == null)
        {
            thisTurnGoNoMatching = false;
        }
        else if (GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_MATCHING || GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND)
        {
            thisTurnGoNoMatching = false;
        }

        if (!thisTurnGoNoMatching)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarNoMatching_Title"), GetLoc.Get("_GuildWarNoMatching_Explanation"));
            return;
        }
        GuildWarEnemyDefensiveTactics.instance.Init();
	}

	void MessageCard()
	{
        GuildWarDefensiveTactics.instance.Init();
	}

	void MessageCamp()
	{
        GuildWarCamp.instance.Init();
	}

	void MessageInfo()
	{
        //전적 정보

        bool thisTurnGoHistory = true;
        if (GuildWarManager.instance._enemyGuildWarMatchInfo == null)
        {
            thisTurnGoHistory = false;
        }
        else if (GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_MATCHING || GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_ATTEND)
        {
            thisTurnGoHistory = false;
        }

        if (!thisTurnGoHistory)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarNoMatching_Title"), GetLoc.Get("_GuildWarNoMatching_Explanation"));
            return;
        }

        GuildWarHistory.instance.Init();
	}

	void MessageAttend()
	{
		// Only managers may toggle attendance. Everyone else gets an error dialog and no request
		// is sent.
		if (!isManager)
		{
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_오류"), GetLoc.Get("_GuildWarAttendNotManager_Explanation"));
			return;
		}

		int temp1stParameter = 1;
		// Sends the opposite of the current attendance: 0 to withdraw and 1 to apply.
		if (GuildManager.instance.MyGuildInfo.IsGuildWarAttend)
		{
			temp1stParameter = 0;
		}
		else
		{
			temp1stParameter = 1;
		}

		ServerMessage.instance.GuildWarSetAttendInfo(temp1stParameter, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_ATTEND_INFO, (datas) =>
			{
                // The reply data is not read. The toggles and the local attend flag follow the
                // value that was sent.
                if (temp1stParameter == 0)
				{
					m_AttendToggle.spriteName = "Guildwar_toggle_off";
					m_AttendToggle2.spriteName = "Guildwar_toggle_off";
					GuildManager.instance.MyGuildInfo.IsGuildWarAttend = false;
                    ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarAttendSubscribe_Title"), GetLoc.Get("_GuildWarDontAttendSubscribe_Explanation"));
				}
				else
				{
					m_AttendToggle.spriteName = "Guildwar_toggle_on";
					m_AttendToggle2.spriteName = "Guildwar_toggle_on";
					GuildManager.instance.MyGuildInfo.IsGuildWarAttend = true;
                    ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarAttendSubscribe_Title"), GetLoc.Get("_GuildWarAttendSubscribe_Explanation"));
				}
			});
	}

	void MessageChangeAlly()
	{
		ChangeAlly();
	}

	void ChangeAlly()
	{
		// Shows exactly one side's boxes. Null entries left after destruction are skipped.
		isEnemyWindow = !isEnemyWindow;
		if (isEnemyWindow)
		{
			m_changeAllyIcon.spriteName = "Guildwar_btn_home";
		}
		else
		{
			m_changeAllyIcon.spriteName = "Guildwar_btn_enemy";
		}

        if (enemyMemberBox != null)
        {
            foreach (GuildWarMemberBox memberBox in enemyMemberBox)
            {
                if (memberBox != null)
                {
                    memberBox.gameObject.SetActive(isEnemyWindow);
                }
            }
        }
        if (ourMemberBox != null)
        {
            foreach (GuildWarMemberBox memberBox in ourMemberBox)
            {
                if (memberBox != null)
                {
                    memberBox.gameObject.SetActive(!isEnemyWindow);
                }
            }
        }
	}

	void MessageChatting()
	{
        // Window colliders are disabled so buttons behind the chat ignore touches while it is
        // open.
        OnOffButtonBoxCollider(false);
		MenuBtnUI.instance.PlayChatOn();
	}

	void MessageRanking()
	{
        //길드 랭킹 창
        GuildWarRank.instance.Init();
	}

	void MessageTest()
	{
        MessageAttend();
	}

	void SettingAnimationPrefab()
	{
		animPointInfoBox = transform.FindChild("InfoGroup/BottomLeftAnchor/PointInfoBox").GetComponent<Animation>();
		animTopGroup = transform.FindChild("InfoGroup/TopAnchor/TopGroup").GetComponent<Animation>();
		animGateGroup = transform.FindChild("InfoGroup/CenterAnchor").GetComponent<Animation>();
	}

	IEnumerator PlayAnimOpenGuildWar()
	{
		// Waits 3 s, then plays the side and gate animations. It polls once per second until the
		// gate finishes before running the top animation and the star effect.
		yield return new WaitForSeconds(3.0f);

		PlayUIAnimation(animPointInfoBox, "LeftGearAnim");
		PlayUIAnimation(animGateGroup, "OpenGateGuildWarAnim");

		while (animGateGroup.isPlaying)
		{
			yield return new WaitForSeconds(1.0f);
		}
		PlayUIAnimation(animTopGroup, "TopGearAnim");

        RegenStarEffect();

        // Clearing the flag stops the opening from replaying the next time the screen opens.
        PlayerPrefs.SetInt("nPlayOpenGate", 0);
	}

	IEnumerator PlayAnimCloseGuildWar()
	{
		yield return new WaitForSeconds(3.0f);

		// Closes in reverse order: side and top first, then the gate once the top stops. The close
		// flag is cleared at the end.
		PlayUIAnimation(animPointInfoBox, "LeftGearCloseAnim");
		PlayUIAnimation(animTopGroup, "TopGearCloseAnim");

		while (animTopGroup.isPlaying)
		{
			yield return new WaitForSeconds(1.0f);
		}
		PlayUIAnimation(animGateGroup, "CloseGateGuildWarAnim");

        PlayerPrefs.SetInt("nPlayCloseGate", 0);
	}

	void ShowRank()
	{
        ServerMessage.instance.GuildWarRankList(Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_RANK_LIST, (datas) =>
		{
			Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_RANK_LIST msgResult = new Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_RANK_LIST(datas);
			int findCount = 0;
			// Matches guilds by name. The rank is the list index plus one, and ELO is truncated,
			// so ELO 1523.7 at index 4 shows 1523 points and rank 5. With no enemy guild, only our
			// rank is set.
			for (int i = 0; i < msgResult.RankList.Count; i++)
			{
				if (GuildManager.instance.MyGuildInfo.strName == msgResult.RankList[i].GuildName)
				{
					m_OurGuildRankClose.text = string.Format("[48ff00]{0}{1}[-] [c5b49c]{2}{3}[-]", (int)msgResult.RankList[i].ELO, GetLoc.Get("점"), i + 1, GetLoc.Get("위"));
					findCount++;
				}
                if (GuildWarManager.instance._enemyGuildInfo == null)
                {
                    continue;
                }
                if (GuildWarManager.instance._enemyGuildInfo.strName == msgResult.RankList[i].GuildName)
                {
                    m_EnemyGuildRankClose.text = string.Format("[48ff00]{0}{1}[-] [c5b49c]{2}{3}[-]", (int)msgResult.RankList[i].ELO, GetLoc.Get("점"), i + 1, GetLoc.Get("위"));
                    findCount++;
                }
				// Stops once two matches are found. Either way, SetFixedScheduleText runs last so
				// that schedule text still overrides the ranks.
				if (findCount >= 2)
				{
                    SetFixedScheduleText();
					return;
				}
			}
            SetFixedScheduleText();
		});
	}

	void PlayUIAnimation(Animation _anim, string _name)
	{
		_anim.Play(_name);
	}

	void RegenStarEffect()
	{
		// Runs the star effect at most once per battle result, then clears the flag.
		if (isAfterBattle)
		{
            if (isAfterStarPos != Vector3.zero)
            {
                StartCoroutine(MoveTimePositionCo(isAfterStarPos));
            }
			isAfterBattle = false;
		}
	}

	IEnumerator MoveTimePositionCo(Vector3 spawnPosition)
	{
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("GetStar"));

		GameObject soulEffect = (GameObject)BundleManager.InstantiateObject("GetStar", spawnPosition, Quaternion.identity);

		Animation effectAnimation = soulEffect.GetComponentInChildren<Animation>();
		AnimationClip effectClip = effectAnimation.GetClip(effectAnimation.clip.name);
		// Waits out the spawn animation. A 2 s clip at speed 0.5 takes 4 s.
		float animationLength = effectClip.length / effectAnimation[effectClip.name].speed;

		yield return new WaitForSeconds(animationLength);
		
		float speed = 0F;
		float startTime = Time.time - float.Epsilon;
		
		const float maxMoveTime = 4.0f;

		while (Vector3.Distance(m_TransOurStarBox.position, soulEffect.transform.localPosition) > 0.5f)
		{
			// The lerp factor grows as elapsed time over 4 s, squared. At 2 s it is 0.25, and from
			// 4 s on it is at least 1, so the effect snaps to the target. The effect is destroyed
			// once it is within 0.5 units.
			speed = (Time.time - startTime) / maxMoveTime;
			speed *= speed;

			soulEffect.transform.localPosition = Vector3.Lerp(soulEffect.transform.localPosition, 
			                                                  m_TransOurStarBox.position, speed);
			yield return null;
		}
		Destroy(soulEffect);
	}
}
