/*
 * Shows the pending join requests of the player's guild and lets all of them be refused at once.
 * Init looks up list parts in the MenuMainItemListUI and MenuContentsUI objects, resets the drag
 * camera and viewport, then draws the member count and rebuilds the list. RefreshMemberList
 * creates one GuildManagementItem row per JoinRequester in GuildManager.instance.MyGuildMember. It
 * keeps the rows in _itemBoxs so DestroyItemBox can remove them on rebuild and on disable.
 * Refusing all goes through a confirm, a server request, then a second dialog whose callback
 * prunes the local list.
 */
using UnityEngine;

public class GuildManagementAttribute : GHSingletonAttribute
{
	public override string OrigianlPath 
	{
		get	{ return "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/GuildManagement"; }
	}
}

/// <summary>
/// Guild management.
/// </summary>
public class GuildManagement : GHSingleton<GuildManagement, GuildManagementAttribute>
{
	/// <summary>
	/// Rows made by CreateBox; DestroyItemBox destroys and clears them before each rebuild.
	/// </summary>
	BetterList<GameObject> _itemBoxs = new BetterList<GameObject>();
	
	Transform _itemListParent;
	GameObject _ItemBox;
	
	UIDraggableCamera _uIDraggableCamera;
	UIViewport _uIViewport;
	UIAnchor _ItemBoxUIAnchor;
	
	Transform _cameraInitPosTr;
	Transform _TopLeft;
	Transform _BottomRight;
	
	TextMesh _memberCount1;
	
	/// <summary>
	/// Number of join-request rows shown; MessageRefuseAll uses it to choose between the confirm
	/// and the nothing-to-refuse dialog.
	/// </summary>
	int _nCount = 0;
	
	Server.MsgStruct.SMESSAGE_RESULT_GUILD_INFO _GuildInfo;
	
	public void OnDisable()
	{
		DestroyItemBox();
	}
	
	bool initPrefab = false;
	/// <summary>
	/// The Find lookups run on every call; only the member count label is cached once.
	/// </summary>
	void InitPrefab()
	{
		Transform tr = GameObject.Find("MenuMainItemListUI").transform;
		
		_itemListParent = tr.FindChild("AnchorCenter/Panel/GuildManagementItemList").transform;
		_ItemBox = tr.FindChild("AnchorCenter/Panel/GuildManagementItem").gameObject;
		_uIDraggableCamera = tr.Find("Camera").GetComponent<UIDraggableCamera>();
		_ItemBoxUIAnchor = tr.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		_uIViewport = tr.Find("Camera").GetComponent<UIViewport>();
		
		tr = GameObject.Find("MenuContentsUI").transform;
		
		_TopLeft = tr.FindChild("Camera/GuildManagerArea/TopLeft").transform;
		_BottomRight = tr.FindChild("Camera/GuildManagerArea/BottomRight").transform;
		_cameraInitPosTr = tr.FindChild("Camera/GuildManagerArea/CameraInitPos").transform;
		
		if( initPrefab == false )
		{
			_memberCount1 = transform.FindChild("GuildManagement/Member/MemberCount").GetComponent<TextMesh>();
			
			initPrefab = true;
		}
	}
	
	public void Init()
	{
		gameObject.SetActive(true);
		
		InitPrefab();
		
		_GuildInfo = GuildManager.instance.MyGuildInfo;
		
		_nCount = 0;
		
		_uIViewport.topLeft = _TopLeft;
		_uIViewport.bottomRight = _BottomRight;
		_uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		// UI 카메라가 MenuMainItemListUI블 불러 와지지 않는 이유가 있는 게임 오브젝트 동적 생성이므로 생성되고 나서 유니티 카메라를 대입시킨다.
		
		_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		_uIDraggableCamera.Press(true);
		// Puts the drag camera back at its stored start position; the x scale of 0 leaves only
		// vertical drag.
		_uIDraggableCamera.transform.localPosition = _cameraInitPosTr.localPosition;
		_uIDraggableCamera.scale = new Vector2(0,1);
		
		RefreshUI();
		RefreshMemberList();
	}
	
	private void RefreshUI()
	{	
		// The maximum comes from the guild level table; for example, a level entry with
		// PeopleAmount 30 and 12 members shows "12/30".
		int rMaxMemberCount = GlobalData.instance.guildAttributeMap[ _GuildInfo.nGuildLevel ].PeopleAmount;
		_memberCount1.text = string.Format("{0}/{1}", _GuildInfo.nNowMemberCount, rMaxMemberCount);
	}
	
	public void RefreshMemberList()
	{
		DestroyItemBox();
		
		_nCount = 0;
		
		int boxCount = 0;
		
		// Drag is enabled when the whole member list, not just the requesters, has more than 4
		// entries.
		bool isDraggable = ( GuildManager.instance.MyGuildMember.Count > 4 ) ? true : false;
		
		foreach( GUILD_MEMBER_INFO item in GuildManager.instance.MyGuildMember )
		{
			// Only JoinRequester entries get rows; boxCount counts rows, so positions stay
			// contiguous whatever members lie in between.
			if( item.nGuildMemberClass == (int)GUILD_CLASS_KIND.JoinRequester)
			{
				++_nCount;
				CreateBox(boxCount++, isDraggable, item);
			}
		}
	}
	
	
	private void CreateBox(int boxCount, bool isDraggable, GUILD_MEMBER_INFO item)
	{
		GameObject go = (GameObject)TG.Instantiate(_ItemBox);
		go.name = _ItemBox.name + boxCount;
		go.transform.parent = _itemListParent;
		// Rows stack downward 93 units apart: index 0 sits at y 0 and index 2 at y -186.
		go.transform.localPosition = new Vector3(0, -93.0f * boxCount, 0);
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		
		GuildManagementItem gmItem = go.GetComponent<GuildManagementItem>();
		gmItem.Init(item, isDraggable );
		_itemBoxs.Add(go);
	}
	
	public void CloseUI()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Destroys each row, then Release empties the list so the next build starts from an empty
	/// list.
	/// </summary>
	void DestroyItemBox()
	{
		if( _itemBoxs != null )
		{
			foreach( GameObject go in _itemBoxs )
			{
				GameObject.Destroy(go);
			}
			
			_itemBoxs.Release();
		}
	}
	
	void MessageRefuseAll()
	{
		if( _nCount > 0)
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(RefuseAllJoinRequestCB, 
			                                                                            GetLoc.Get("길드참여요청거절하기_타이틀"),
			                                                                            GetLoc.Get("길드참여요청모두거절하기_내용"),
			                                                                            Modalable.ModalType.Modal);
		}
		else
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("길드참여요청없음_타이틀"), GetLoc.Get("길드참여요청없음_내용"), Modalable.ModalType.Modal);
		}
	}
	
	void RefuseAllJoinRequestCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes) 
		{
			// The first two arguments differ from a single refusal in GuildManagementItem, which
			// passes 0 and the requester's user id; the byte[] overload of this method name is the
			// response handler.
			ServerMessage.instance.RefuseJoinRequest( 1, 0, Definition.Protocol.CGNETMESSAGE_RESULT_REFUSE_JOIN_GUILD, RefuseAllJoinRequestCB );
		}
	}
	
	void RefuseAllJoinRequestCB(byte[] byteData)
	{
		if( GHGlobal.ShowDebugLog )
			Debug.Log("Refuse all join guild complete!");

		// Clearing _nCount, removing every JoinRequester entry and rebuilding all run in this
		// dialog's callback, not as soon as the response arrives.
		ConfirmUI.ShowOnlyConfirm((ConfirmUI.QueryType queryType) => { 
			_nCount = 0;
			GuildManager.instance.MyGuildMember.RemoveAll( (GUILD_MEMBER_INFO x) => (x.nGuildMemberClass == (int)GUILD_CLASS_KIND.JoinRequester ) );
			RefreshMemberList();
		},
		GetLoc.Get("길드참여요청거절완료_타이틀") , 
		GetLoc.Get("길드참여요청거절완료_내용"), 
		Modalable.ModalType.Modal);
		
	}
}
