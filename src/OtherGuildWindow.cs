/*
 * Shows another guild's details and member list inside the guild window. Init hides the basic
 * guild UI, resolves scene references, clears the labels and sets up the list viewport and
 * draggable camera. It then takes the player's own guild data from GuildManager's cache when that
 * is available, and otherwise requests it from the server; either path ends in RefreshGuildInfo
 * followed by RefreshMemberList. Member rows are clones of a template object tracked in _ItemBoxs,
 * and they are destroyed on each refresh, on close and on destroy. The join button is enabled only
 * for a user in the not-joined state; confirming it sends a join request and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using static Server.MsgStruct;

public class OtherGuildWindowAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/OtherGuildWindow"; } }
}

public class OtherGuildWindow : GHSingleton<OtherGuildWindow, OtherGuildWindowAttribute>
{
	/// <summary>
	/// These references point into the MenuMainItemListUI and MenuContentsUI roots, not into this
	/// window, and InitPrefab reassigns them on every call.
	/// </summary>
	Transform _itemListParent;
	GameObject _ItemBox;
	UIDraggableCamera _uiDraggableCamera = null;
	UIViewport _uiViewport = null;
	UIAnchor _ItemBoxUIAnchor = null;
	Transform _CameraInitPosTr = null;
	Transform _TopLeft = null;
	Transform _BottomRight = null;

	TextMesh _GuildName, _GuildMaster;
	UILabel _GuildLevelLabel, _NoticeLabel;
	TextMesh _MemberCount;
	UILabel _GuildDetail;
	GameObject _btnJoinGuild;

	BetterList<GameObject>	_ItemBoxs = null;

	/// <summary>
	/// The id of the guild being viewed, which is also the target of a join request. The info and
	/// member list stay null until cached or server data is assigned.
	/// </summary>
	long _OpenGuildEid = 0;
	SMESSAGE_RESULT_GUILD_INFO _OpenedGuildInfo = null;
	List<GUILD_MEMBER_INFO> _OpenedGuildMemberList = null;

	void OnEnable() {
		// The closer is keyed by this object's instance id so OnDisable removes the same entry;
		// whoever pops it calls MessageClose, which restores the basic guild UI.
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
    }

	void OnDisable() {
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void OnDestroy(){
		DestroyItemBox();
		// The singleton slot is cleared only when it still refers to this object, so destroying a
		// duplicate leaves the live instance registered.
		if( m_instance == this )
			instance = null;
	}

	bool isSettingPrefabs = false;
	/// <summary>
	/// The external lookups run on every call and throw a NullReferenceException if either root
	/// object is missing. The window's own child components are looked up only once, guarded by
	/// isSettingPrefabs.
	/// </summary>
	void InitPrefab()
	{
		// 생성할 박스 컴포넌트 설정
		Transform itemListTr = GameObject.Find("MenuMainItemListUI").transform;
		_itemListParent = itemListTr.FindChild("AnchorCenter/Panel/GuildMemberItemList");
        _ItemBox = itemListTr.FindChild("AnchorCenter/Panel/GuildMemberItem").gameObject;
		_uiDraggableCamera = itemListTr.Find("Camera").GetComponent<UIDraggableCamera>();
		_ItemBoxUIAnchor = itemListTr.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		_uiViewport = itemListTr.Find("Camera").GetComponent<UIViewport>();

		Transform contentsTr = GameObject.Find("MenuContentsUI").transform;
		_TopLeft = contentsTr.FindChild("Camera/GuildMemberArea/TopLeft");
		_BottomRight = contentsTr.FindChild("Camera/GuildMemberArea/BottomRight").transform;
		_CameraInitPosTr = contentsTr.FindChild("Camera/GuildMemberArea/CameraInitPos").transform;

		if(isSettingPrefabs == false)
		{
			if(_ItemBoxs == null)
				_ItemBoxs = new BetterList<GameObject>();

			_MemberCount = transform.FindChild("MyGuildInfo/Member/MemberCount").GetComponent<TextMesh>();
			_GuildMaster = transform.FindChild("MyGuildInfo/GuildMaster/GuildMaster").GetComponent<TextMesh>();
			_GuildName = transform.FindChild("MyGuildInfo/GuildName/GuildName").GetComponent<TextMesh>();
			_GuildLevelLabel = transform.FindChild("MyGuildInfo/Level/GuildLevel").GetComponent<UILabel>();
			_GuildDetail = transform.FindChild("_GuildDetail").GetComponent<UILabel>();
			_NoticeLabel = transform.FindChild("Notice/NoticeTextScale/NoticeText").GetComponent<UILabel>();
			_btnJoinGuild = transform.FindChild("BtnJoin").gameObject;

			isSettingPrefabs = true;
		}
	}

	/// <summary>
	/// InitPrefab must run before the labels and viewport are touched, because those fields are
	/// null until it has run once.
	/// </summary>
	public void Init(long openedGuildEid)
	{
		GuildWindow.instance.HideBasicUIs();

		gameObject.SetActive(true);
        InitPrefab();
        
        _OpenGuildEid = openedGuildEid;
		_OpenedGuildInfo = null;
		_OpenedGuildMemberList = null;

		_GuildMaster.text = string.Empty;
		_GuildName.text = string.Empty;
		_GuildLevelLabel.text = string.Empty;
		// The join button is hidden here and only re-enabled by RefreshUI when the user has not
		// joined a guild.
		_btnJoinGuild.SetActive(false);

		_uiViewport.topLeft = _TopLeft;
		_uiViewport.bottomRight = _BottomRight;
		_uiViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		_uiDraggableCamera.Press(true);
		_uiDraggableCamera.scale = new Vector2(0f, 1f);
		// The list camera returns to its initial position, so each opening starts at the top of
		// the list.
		_uiDraggableCamera.transform.localPosition = _CameraInitPosTr.localPosition;

		// The cached path is used only when the eid matches the user's guild and both the info and
		// the member list are cached. The member list is the manager's own List, so the in-place
		// sort in RefreshMemberList reorders GuildManager's copy too.
		if (_OpenGuildEid == GuildManager.instance.UserGuildInfo.eidGuild && GuildManager.instance.MyGuildInfo != null && GuildManager.instance.MyGuildMember != null)
		{
			_OpenedGuildInfo = GuildManager.instance.MyGuildInfo;
			_OpenedGuildMemberList = GuildManager.instance.MyGuildMember;
			RefreshGuildInfo();
			RefreshMemberList();
		}
		else
		{
			GuildManager.instance.GetRequestGuildInfoAndGuildMember(_OpenGuildEid, delegate(SMESSAGE_RESULT_GUILD_INFO msgGuildInfo, SMESSAGE_RESULT_GUILD_MEMBER_LIST msgMember) {
				_OpenedGuildInfo = msgGuildInfo;
				_OpenedGuildMemberList = msgMember.listGuildMemberInfo;
				RefreshGuildInfo();
				RefreshMemberList();
			});
		}
	}

	private void RefreshGuildInfo()
	{
		RefreshUI();
            
        // Passing true includes inactive labels. Clearing each dynamic font's characterInfo and
        // marking the font dirty forces the label fonts to rebuild after the new text is set.
        UILabel[] children = gameObject.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < children.Length; ++i)
        {
			if(children[i].font.dynamicFont != null)
			{
				children[i].font.dynamicFont.characterInfo = null;
				children[i].font.MarkAsDirty();
			}
        }
	}

	private void RefreshUI()
	{
		// Max members comes from guildAttributeMap keyed by guild level; a level missing from the
		// map throws. Example: 12 members at a level allowing 20 shows "12/20".
		int memberMax = GlobalData.instance.guildAttributeMap[_OpenedGuildInfo.nGuildLevel].PeopleAmount;
		
		_MemberCount.text = string.Format("{0}/{1}", _OpenedGuildInfo.nNowMemberCount, memberMax);
		_GuildLevelLabel.text = string.Format("Lv {0}", _OpenedGuildInfo.nGuildLevel);
		_GuildMaster.text = _OpenedGuildInfo.strMaster;
		_GuildName.text = _OpenedGuildInfo.strName;
		_GuildDetail.text = GetLoc.Get("길드정보");
		_NoticeLabel.text = TG.GetLabelString(_OpenedGuildInfo.strNotice);

		if ( GuildManager.instance.UserGuildInfo.nState == GUILD.GUILD_STATE_TYPE.GUILD_STATE_NOT_JOIN )
		{
			_btnJoinGuild.SetActive(true);
		}
	}

	private void RefreshMemberList()
	{
		DestroyItemBox();

		// Lists with more than 4 entries are flagged draggable, and each row receives that flag.
		bool isDraggable = _OpenedGuildMemberList.Count > 4;

		// The current user sorts first. Everyone else is ordered by member class descending, then
		// by nickname ascending. Example: with classes 3 and 1, CompareTo gives 1, negated to -1,
		// so class 3 comes first.
		_OpenedGuildMemberList.Sort(
			delegate (GUILD_MEMBER_INFO x1, GUILD_MEMBER_INFO x2)
			{
				if (x1.eidUser != GHGlobal.instance.userInfo.userUID && x2.eidUser != GHGlobal.instance.userInfo.userUID)
				{
					if (x1.nGuildMemberClass != x2.nGuildMemberClass)
						return x1.nGuildMemberClass.CompareTo(x2.nGuildMemberClass) * -1;
					else
						return x1.strNickname.CompareTo(x2.strNickname);
				}
				else if (x1.eidUser == x2.eidUser)
				{
					return x1.strNickname.CompareTo(x2.strNickname);
				}
				if (x1.eidUser != GHGlobal.instance.userInfo.userUID)
					return 1;
				else
					return -1;
			}
		);

		for (int itemBoxIdx = 0; itemBoxIdx < _OpenedGuildMemberList.Count; ++itemBoxIdx)
		{
			// Class 0 entries get no row. The loop index rather than a count of created rows is
			// passed as the position, so a skipped entry leaves its slot unused.
			if (_OpenedGuildMemberList[itemBoxIdx].nGuildMemberClass == 0)
				continue;

			CreateBox(itemBoxIdx, isDraggable, _OpenedGuildMemberList[itemBoxIdx]);
		}
	}

	// 박스를 만든다.
	void CreateBox(int boxCount, bool isDraggable, GUILD_MEMBER_INFO item)
	{
		// Rows are spaced 93 units apart, starting at y = 15. For example, index 0 sits at 15 and
		// index 2 at -93*2+15 = -171.
		GameObject box = (GameObject)TG.Instantiate(_ItemBox);
        box.transform.parent = _itemListParent;
        box.name = _ItemBox.name + boxCount;
        box.transform.localPosition = new Vector3(0f, (93 * boxCount * -1) + 15, 0f); // 박스 원근뎁스에 따라 박스크기에 위치값에 곱하기 연산을 처리해줘야 한다.
        box.transform.localScale = Vector3.one;
        box.SetActive(true);

		GuildMemberItem itemBox = box.GetComponent<GuildMemberItem>();
		itemBox.Init(item, isDraggable);

		_ItemBoxs.Add(box);
	}

	/// <summary>
	/// Opens a modal confirm with the guild name formatted into its text; JoinGuildCB handles the
	/// answer.
	/// </summary>
	void MessageJoinGuild()
	{
		if (GHGlobal.ShowDebugLog) Debug.Log("MessageJoinGuild");
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(JoinGuildCB, GetLoc.Get("길드참여요청하기_타이틀"), string.Format(GetLoc.Get("길드참여요청하기_내용"), _GuildName.text), Modalable.ModalType.Modal, string.Empty, string.Empty);
	}

	void JoinGuildCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			// The request goes out and the window closes at once, without waiting for the reply.
			// RequestJoinGuildCB can still read _OpenedGuildInfo later because CloseUI does not
			// clear it.
			ServerMessage.instance.RequestJoinGuild(_OpenGuildEid, Definition.Protocol.CGNETMESSAGE_RESULT_REQUEST_JOIN_GUILD, RequestJoinGuildCB);

			MessageClose();
		}
	}

	void RequestJoinGuildCB(byte[] byteData)
	{
		SMESSAGE_RESULT_REQUEST_JOIN_GUILD msgRequestJoin = new SMESSAGE_RESULT_REQUEST_JOIN_GUILD(byteData);

		ConfirmUI.ShowOnlyConfirm(
			null
			, GetLoc.Get("길드참여요청완료_타이틀")
			, GetLoc.Get("길드참여요청완료_내용"));

		if (GHGlobal.ShowDebugLog) Debug.Log("Request join guild Complete : " + msgRequestJoin.eidGuild);

		// Records the pending request using the guild name from the viewed info and the eid
		// returned by the server, then refreshes the guild search list.
		GuildManager.instance.UserGuildInfo.SetState_GuildRequest(_OpenedGuildInfo.strName, msgRequestJoin.eidGuild);
		FindGuild.instance.RefreshItems();
	}

	public void CloseUI()
	{
		DestroyItemBox();

		gameObject.SetActive(false);
	}

	void MessageClose()
	{
		GuildWindow.instance.ShowBasicUIs();

		CloseUI();
	}

	/// <summary>
	/// The null check covers OnDestroy running before InitPrefab has created the list. Release
	/// empties the list after every box is destroyed.
	/// </summary>
	void DestroyItemBox()
	{
		if( _ItemBoxs != null )
		{
			foreach(GameObject box in _ItemBoxs)
			{
				GameObject.Destroy(box);
			}
			_ItemBoxs.Release();
		}
	}
}
