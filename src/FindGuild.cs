/*
 * Drives a guild-finding list: it asks the server for one page of guilds, either the recommended
 * listing or a name search, and rebuilds one item box per guild when the reply comes back. Init
 * and refresh reset to page 1 of the listing. A name search switches the mode and stores the name,
 * so later paging requests reuse it. Every request goes through RequestGuildList, whose callback
 * parses the reply and calls RefreshItems to redraw. Init must run first, because the other
 * methods use the references that InitPrefab looks up.
 */
using UnityEngine;
using System.Collections.Generic;

using static Server.MsgStruct;
using static Definition;

public class FindGuild : GHSingleton<FindGuild,FindGuildAttribute> {
	
	Transform _ItemListParent;
	GameObject _ItemBox;
	
	UIAnchor _ItemBoxUIAnchor;
	UIDraggableCamera _uiDraggableCamera;
	UIViewport _uiViewport;
	Transform _CameraInitPosTr;
	Transform _TopLeft;
	Transform _BottomRight;
	
	UILabel _FindGuildNameLabel;
	TextMesh _LimitedJoinLevel;
	TextMesh _PageText;
	
	GuildFindType _FindType;
	SMESSAGE_RESULT_FIND_GUILD _GuildList;
	
	List<GameObject> _ItemBoxs = new List<GameObject>();
	
	int _MaxPage;
	string _SearchGuildName = string.Empty;
	int _PageNum = 1;
	
	/// <summary>
	/// Guards only the child lookups under this object; the scene lookups further down run again on
	/// every call.
	/// </summary>
	bool initPrefab = false;
	
	void InitPrefab()
	{
		if(!initPrefab)
		{
			_FindGuildNameLabel = base.transform.FindChild("FindGuildName/FindGuildNameLabel").GetComponent<UILabel>();
			
			_LimitedJoinLevel = base.transform.FindChild("FindGuildName/JoinGuildTerms/_MinLevel").GetComponent<TextMesh>();
			
			_PageText = base.transform.FindChild("PageText").GetComponent<TextMesh>();
			
			initPrefab = true;
		}
		
		// Assumes the named scene objects exist when Init runs; a missing one leaves Find
		// returning null and the .transform access fails.
		Transform targetObject = GameObject.Find("MenuMainItemListUI").transform;
		{
			_ItemListParent = targetObject.FindChild("AnchorCenter/PanelIgnoreRaycast/GuildListItemList");
		
			_ItemBox = targetObject.FindChild("AnchorCenter/PanelIgnoreRaycast/GuildListItem").gameObject;
			
			_uiDraggableCamera = targetObject.FindChild("Camera2").GetComponent<UIDraggableCamera>();
			_uiViewport = targetObject.FindChild("Camera2").GetComponent<UIViewport>();
			
			_ItemBoxUIAnchor =  targetObject.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		}
		
		targetObject = GameObject.Find("MenuContentsUI").transform;
		{
			_TopLeft = targetObject.FindChild("Camera/GuildListArea/TopLeft");	
			
			_BottomRight = targetObject.FindChild("Camera/GuildListArea/BottomRight").transform;
			
			_CameraInitPosTr = targetObject.FindChild("Camera/GuildListArea/CameraInitPos").transform;
		}
	}
	
	public void Init() {
		
		base.gameObject.SetActive(true);
		
		InitPrefab();
		
		// The minimum join level shown is fixed at 10 here and formatted into the localized text.
		_LimitedJoinLevel.text = string.Format(GetLoc.Get("NoGuildLimitedJoinLevel"), 10);
		
		_FindGuildNameLabel.text = string.Empty;
		
		RecommendGuild();
		
		return;
	}
	
	public void InitFindGuildName() {
		
		_FindType = GuildFindType.GuildList;

		_PageNum = 1;
		
		_SearchGuildName = string.Empty;
		
		_FindGuildNameLabel.text = string.Empty;
		
		return;
	}
	
	void RecommendGuild() {
		
		_FindType = GuildFindType.GuildList;
		
		_PageNum = 1;
		
		_SearchGuildName = string.Empty;
		
		_FindGuildNameLabel.text = null;
		
		RequestGuildList();
		
		return;
	}
	
	void MessageFindGuild() {
		
		// A search needs at least 2 characters. Shorter input shows an error dialog and returns
		// before the mode, page or stored name change, so no request is sent.
		if( this._FindGuildNameLabel.text.Length < 2) {
			
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("TITLE_ERROR_REASON_GUILD_INCORRECT_WORD_LENGTH"), GetLoc.Get("ERROR_REASON_GUILD_INCORRECT_WORD_LENGTH"));
			
			return;
		}
		
		_FindType = GuildFindType.SearchGuild;
		
		_PageNum = 1;
		
		// The name is kept so that paging in search mode sends the same term; the label is cleared
		// after it is copied.
		_SearchGuildName = _FindGuildNameLabel.text;
		
		_FindGuildNameLabel.text = null;
		
		RequestGuildList();
		
		return;
	}
	
	void RequestGuildList() {
		
		// The mode goes out as its int value (0 or 1), together with the page and the stored name;
		// the reply is routed to GuildListCB.
		ServerMessage.instance.RequestFindGuild((int)_FindType,
										_PageNum,
										_SearchGuildName,
										Protocol.CGNETMESSAGE_RESULT_FIND_GUILD,
										GuildListCB);
		
		return;
	}


	void GuildListCB(byte[] byteData) {
		
		// Each reply replaces the previously parsed list.
		_GuildList = new SMESSAGE_RESULT_FIND_GUILD(byteData);
		
		RefreshItems();
	}
	
	public void RefreshItems() {
		
		// A reply that arrives after the window was hidden is dropped without drawing.
		if(GHSingleton<FindGuild,FindGuildAttribute>.IsActive == false)
		{
			return;
		}
		
		DestroyItemBox();
		UIEnable();
		
		//Slider Setting
		_uiViewport.topLeft = _TopLeft;
		_uiViewport.bottomRight = _BottomRight;
		_uiViewport.sourceCamera = TG.FindParent("Camera",base.transform).GetComponent<Camera>();
		_ItemBoxUIAnchor.uiCamera =  TG.FindParent("Camera",base.transform).GetComponent<Camera>();
		_uiDraggableCamera.transform.localPosition = _CameraInitPosTr.localPosition;
			
		// NGUI scales drag movement per axis by this value, so a zero X allows vertical dragging
		// only.
		_uiDraggableCamera.scale = new Vector2(0,1);
		_uiDraggableCamera.Press(true);
		
		// Pages hold five guilds. For example, 12 guilds give ceil(2.4) = 3 pages, while 0 guilds
		// give 0 pages, so the text reads "1 / 0" and MessageNext never advances.
		_MaxPage =(int)System.Math.Ceiling(_GuildList.nTotalGuildCount / 5d );
		
		_PageText.text = string.Format("{0} / {1}",this._PageNum, this._MaxPage);
		
		FINDED_GUILD_INFO finded_info;
		DATA_GUILD_INFO userGuildInfo;
		SMESSAGE_RESULT_GUILD_INFO myGuildInfo;
		FINDED_GUILD_INFO myRecommendInfo;
		// On page 1 only, if the player has a guild with a nonzero state, that guild is moved to
		// the top. When the reply lacks it, an entry built from MyGuildInfo is inserted instead,
		// so page 1 can show one more row than the server sent.
		if(_PageNum == 1 && GuildManager.instance.UserGuildInfo.eidGuild != 0 && GuildManager.instance.UserGuildInfo.nState != 0) {
			finded_info = _GuildList.listFindedGuildInfo.Find(x=>x.eidGuild == GuildManager.instance.UserGuildInfo.eidGuild);
			if(finded_info == null) {
				userGuildInfo = GuildManager.instance.UserGuildInfo;
				myGuildInfo = GuildManager.instance.MyGuildInfo;
				myRecommendInfo = new FINDED_GUILD_INFO();
				myRecommendInfo.eidGuild = userGuildInfo.eidGuild;
				myRecommendInfo.strGuildName = myGuildInfo.strName;
				myRecommendInfo.strMasterNickname = myGuildInfo.strMaster;
				myRecommendInfo.nGuildLev = myGuildInfo.nGuildLevel;
				myRecommendInfo.nNowMemberCount = myGuildInfo.nNowMemberCount;
				myRecommendInfo.nGuildTotalPoint = myGuildInfo.nGuildPoint;
				
				_GuildList.listFindedGuildInfo.Insert(0, myRecommendInfo);
			}
			else {
				_GuildList.listFindedGuildInfo.Remove(finded_info);
				_GuildList.listFindedGuildInfo.Insert(0, finded_info);
			}
		}
		
		bool isDraggable;
		// Four or fewer rows fit without scrolling; each item gets this flag.
		if((_GuildList.listFindedGuildInfo.Count <= 4)) {
			
			isDraggable = false;
		} else {
			
			isDraggable = true;
		}
		
		for(int boxCount=0; boxCount < _GuildList.listFindedGuildInfo.Count; boxCount++)
		{
			CreateBox(boxCount, isDraggable, _GuildList.listFindedGuildInfo[boxCount]);
		}
		
		return;
	}
	
	void CreateBox(int boxCount, bool isDraggable, FINDED_GUILD_INFO item) {
		
		if(_ItemBox == null) {
				
			return;
		}
		
		GameObject newInstance = TG.Instantiate( _ItemBox ) as GameObject;
		newInstance.name = _ItemBox.name + boxCount.ToString();
		
		{
			newInstance.transform.parent = _ItemListParent;
			// Rows sit 74 units apart, starting at y = 10; for example, index 2 lands at -148 + 10
			// = -138.
			newInstance.transform.localPosition = new Vector3(0, (-74 * boxCount) + 10, 0);
			newInstance.transform.localScale = Vector3.one;
		}
		
		newInstance.SetActive(true);
		
		GuildListItem guildListItem = newInstance.GetComponent<GuildListItem>();
			
		guildListItem.init(item, isDraggable);
		
		// Tracked so that DestroyItemBox can remove it on the next refresh or on close.
		_ItemBoxs.Add(newInstance);
		
		return;
	}
	
	#region PAGING
	
	void MessagePrevious() {
		
		if( GHGlobal.ShowDebugLog ) Debug.Log( TG.FnName() );
		
		// Already on page 1, so no request is sent.
		if(_PageNum <= 1)
		{
			if( GHGlobal.ShowDebugLog ) Debug.Log(string.Format("이전페이지가 없으므로 요청하지 않고 그냥 나간다. : {0} / {1}",_PageNum,_MaxPage) );
			return;
		}
		
		_PageNum--;
			
		RequestGuildList();
	}
	
	void MessageNext() {
		
		if( GHGlobal.ShowDebugLog ) Debug.Log( TG.FnName() );
		
		// Also stops when _MaxPage is 0, so an empty result never pages forward.
		if(_PageNum >= _MaxPage)
		{
			if( GHGlobal.ShowDebugLog ) Debug.Log(string.Format("다음페이지가 없으므로 요청하지 않고 그냥 나간다. : {0} / {1}",_PageNum,_MaxPage) );
			return;
		}
		
		_PageNum++;
			
		RequestGuildList();
			
		return;			
	}
	
	void MessageRefresh() {
		
		if( GHGlobal.ShowDebugLog ) Debug.Log( TG.FnName() );
		
		RecommendGuild();
	}
	
	#endregion	//PAGING

	void MessageBack() {
		
		if(GHGlobal.ShowDebugLog) Debug.Log( TG.FnName() );
		
		// Returns to the no-guild window when the player has no guild id, and to member info
		// otherwise.
		if(GuildManager.instance.UserGuildInfo.eidGuild == 0)
		{	
			GHSingleton<GuildWindow,GuildWindowAttribute>.instance.SetActive(GuildWindow.GuildWindowMode.NoGuildWindow);
		}
		else
		{
			GHSingleton<GuildWindow,GuildWindowAttribute>.instance.SetActive(GuildWindow.GuildWindowMode.GuildInfo_Member);
		}
		
		return;
	}
	
	public void CloseUI() {
		
		if(_GuildList != null) {
			_GuildList = null;
		}
		
		DestroyItemBox();
		
		base.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Destroys every created row and empties the list, so the next refresh starts from index 0.
	/// </summary>
	void DestroyItemBox() {
		
		if(_ItemBoxs != null) {
			foreach(GameObject target in _ItemBoxs) {
				GameObject.Destroy(target);
			}
			_ItemBoxs.Clear();
		}
	}
	
	public void UIEnable() {
		
		_ItemListParent.gameObject.SetActive(true);	
		
		base.gameObject.SetActive(true);
		
	}
	
	public void UIDisable() {
		
		_ItemListParent.gameObject.SetActive(false);	
		
		base.gameObject.SetActive(false);	
		
	}
	
	/// <summary>
	/// Sent to the server as its int value in RequestGuildList.
	/// </summary>
	enum GuildFindType 
	{
		GuildList = 0,
		SearchGuild = 1
		
	}
}
