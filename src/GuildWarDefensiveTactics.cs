/*
 * Drives a guild war tactics screen with three tabs, Defender, Card and BanList, and each tab is
 * backed by its own panel singleton. Init finds scene objects and the scrolling camera, points the
 * camera at this screen's area, selects the Defender tab and shows the guild point total. Every
 * tab handler closes all three panels, writes the chosen mode into
 * GuildWarManager.instance.tacticsMode and then inits that one panel; AllChangeTabColor reads the
 * same mode to colour the tabs. While enabled, the screen is registered on the global closer
 * stack, and closing hides all three panels and then this object.
 */
using UnityEngine;

/// <summary>
/// Used as the second type argument of the GHSingleton base, this supplies the shared
/// MenuContentsUI2MiddleAnchor path and this screen's prefab name.
/// </summary>
public class GuildWarDefensiveTacticsAttribute : GHSingletonAttribute {
    public GuildWarDefensiveTacticsAttribute()
    {
    }

    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUI2MiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "GuildWarDefensiveTactics";
        }
    }
}

public class GuildWarDefensiveTactics : GHSingleton<GuildWarDefensiveTactics, GuildWarDefensiveTacticsAttribute>
{
	public BetterList<GuildWarMercenaryBox> guildMemberMercenaryItemBoxs = new BetterList<GuildWarMercenaryBox>();

	private Transform _TabDefender;
	private Transform _TabCard;
	private Transform _TabBanList;

	private Transform menuMainItemListUI2;
	private Transform menuContentsUI2;
	private UIDraggableCamera m_uiDraggableCamera;
	private UIViewport		 m_uiViewport;
	private UIAnchor		m_ItemBoxUIAnchor;

	private Transform		m_CameraInitPosTr;

	private Transform		m_TopLeft;
	private Transform		m_BottomRight;

	// guild point
	private UILabel m_GuildPoint;

	#region UICloser
	/// <summary>
	/// Registers a closer keyed by this object's instance ID, with MessageClose as its callback;
	/// OnDisable removes it by the same ID.
	/// </summary>
	void OnEnable()
	{
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser( gameObject.GetInstanceID() );
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = this.transform;
		
		GHGlobal.PushUiCloserStack( uiCloser );
		
	}
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack( gameObject.GetInstanceID() );
		DestroyItemBox();
	}

	public void DestroyItemBox()
	{

	}

	/// <summary>
	/// Clears the static instance only when this object is the registered one, so destroying
	/// another copy leaves the live singleton in place.
	/// </summary>
	void OnDestroy()
	{
		if (m_instance == this)
			instance = null;
	}
	#endregion

	
	#region static function
	//-------------------------------------------------
	//-------------------------------------------------
	private void SettingPrefab()
	{
		// Scene objects are found by global name and by fixed child paths. If one is absent, the
		// chained .transform or GetComponent call throws, so these objects must exist before Init
		// runs.
		menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		m_uiDraggableCamera = menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		m_uiViewport = menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();
		m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

		menuContentsUI2 = GameObject.Find ("MenuContentsUI2").transform;
		m_TopLeft = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/TopLeft");
		m_BottomRight = menuContentsUI2.FindChild ("Camera/GuildWarDefensiveTacticsArea/BottomRight").transform;

		m_CameraInitPosTr = menuContentsUI2.FindChild ("Camera/GuildWarDefensiveTacticsArea/CameraInitPos").transform;

		// Tab transforms are looked up under this prefab, unlike the camera parts above, which
		// live under other scene roots.
		_TabDefender = transform.FindChild("Tab/TabDefender");
		_TabCard = transform.FindChild("Tab/TabCard");
		_TabBanList = transform.FindChild("Tab/TabBanList");
		m_GuildPoint = transform.FindChild("GuildPointGroup/GuildPoint").GetComponent<UILabel>();
	}

	/// <summary>
	/// SettingPrefab must fill the fields first. This moves the drag camera back to the
	/// CameraInitPos marker and bounds its viewport by the TopLeft and BottomRight markers. The
	/// scale picks the drag axis: (0, 1) allows vertical dragging only and is the default, while
	/// (1, 0) allows horizontal dragging when _isScaleX is true.
	/// </summary>
	public void SetCamera(bool _isScaleX = false)
	{
		m_uiViewport.topLeft = m_TopLeft;
		m_uiViewport.bottomRight = m_BottomRight;
		// The viewport and the anchor both use the Camera that TG.FindParent finds from this
		// transform.
		m_uiViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
		if (!_isScaleX) {
			m_uiDraggableCamera.scale = new Vector2(0, 1);
		}else {
			m_uiDraggableCamera.scale = new Vector2(1, 0);
		}
		m_uiDraggableCamera.Press(true);
	}

	/// <summary>
	/// Switches a tab's text colour and background sprite together between the active and the
	/// inactive pair.
	/// </summary>
	private void ChangeTabColor(Transform tabTr, bool isActive)
	{
		tabTr.FindChild("TabText").GetComponent<MaterialConfig>().ChangeFontColor(isActive ? UIColor.ActiveTabText : UIColor.DeactiveTabText);
		tabTr.FindChild("TabBG").GetComponent<UISprite>().spriteName = isActive ? "BtnTabAActive":"BtnTabADeactive";
	}
	

	/// <summary>
	/// Exactly one tab shows as active when the mode is one of these three; any other mode, such as
	/// Camp_MyMercenary, leaves all three inactive.
	/// </summary>
	private void AllChangeTabColor()
	{
		ChangeTabColor(_TabDefender, GuildWarManager.instance.tacticsMode == GuildWarManager.GuildWarTacticsMode.Defender);
		
		ChangeTabColor(_TabCard, GuildWarManager.instance.tacticsMode == GuildWarManager.GuildWarTacticsMode.Card);
		
		ChangeTabColor(_TabBanList, GuildWarManager.instance.tacticsMode == GuildWarManager.GuildWarTacticsMode.BanList);
	}
	
	//-------------------------------------------------
	// GuildWar Defender
	//-------------------------------------------------
	public void Init()
	{
		// The three sub-panels have their instances set up before anything calls their Init or
		// CloseFn. The defender panel gets the Defender UI type, which list boxes read to pick the
		// lineup they check against.
		TG.ActiveFalse(transform, "GuildWarDefender").GetComponent<GuildWarDefender>().InitInstance(GuildWarDefender.GuildWarDefenderUIType.Defender);
		TG.ActiveFalse(transform, "GuildWarCard").GetComponent<GuildWarCard>().InitInstance();
		TG.ActiveFalse(transform, "GuildWarBanList").GetComponent<GuildWarBanList>().InitInstance();

		SettingPrefab();
		
		SetCamera();

		// Stores the current user's own guild member record, matched by user UID, for the war
		// panels.
		GuildWarInfo.instance.myGuildMemberInfo = GuildManager.instance.MyGuildMember.Find ( (x) => {return x.eidUser ==  GHGlobal.instance.userInfo.userUID; });

		// The mode must be set before AllChangeTabColor runs, because that method reads it.
		GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Defender;
		AllChangeTabColor();

		GuildWarDefender.defenderInstance.Init();
		// The n0 format adds group separators and drops decimals, so 1234567 shows as 1,234,567
		// under an English culture.
		m_GuildPoint.text = string.Format("{0:n0}",GuildManager.instance.MyGuildInfo.nGuildPoint);
		// Activation comes last, so OnEnable registers the closer only after setup is done.
		gameObject.SetActive(true);
	}
	
	
	void MessageClose()
	{
		CloseFn();
	}
	
	/// <summary>
	/// Closes all three panels whatever the current tab is, then hides the screen, which triggers
	/// OnDisable.
	/// </summary>
	public void CloseFn()
	{
		GuildWarDefender.defenderInstance.CloseFn();
		GuildWarBanList.instance.CloseFn ();
		GuildWarCard.instance.CloseFn();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Closing all three panels first lets any tab open from any other without tracking which panel
	/// was open.
	/// </summary>
	void MessageShowDefender()
	{
		GuildWarDefender.defenderInstance.CloseFn();
		GuildWarBanList.instance.CloseFn ();
		GuildWarCard.instance.CloseFn();
		GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Defender;
		AllChangeTabColor();
		GuildWarDefender.defenderInstance.Init();
	}

	void MessageShowCard()
	{
		GuildWarDefender.defenderInstance.CloseFn();
		GuildWarBanList.instance.CloseFn ();
		GuildWarCard.instance.CloseFn();
		GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Card;
		AllChangeTabColor();
		GuildWarCard.instance.Init();
	}

	void MessageShowBanList()
	{
		GuildWarDefender.defenderInstance.CloseFn();
		GuildWarBanList.instance.CloseFn();
		GuildWarCard.instance.CloseFn ();
		GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.BanList;
		AllChangeTabColor();
		GuildWarBanList.instance.Init();
	}
	#endregion
	
}
