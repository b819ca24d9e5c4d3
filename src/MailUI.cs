/*
 * Runs the mailbox screen: five receive tabs that sort mail by reward category, plus a write tab
 * for sending a message to chosen friends. Every tab change goes through ListTypeUISetting, which
 * records the tab, restyles the tab buttons and destroys the current rows. It then either builds
 * rows from MailManager's mail list or prepares the write form. Send, delete, claim-one and
 * claim-all requests go out through ServerMessage, and their callbacks remove the handled mail
 * from _MailContents, MailManager and the new-alarm store before laying out the rows again. InitUI
 * must run first, because SettingPrefabs fills every UI reference that the other methods use.
 */
using UnityEngine;
using System.Collections.Generic;
using Client;
using Server;
using UnityEngine.UI;

public class MailUI : BasicMainUI<MailUI,MailUIAttribute>
{
    #region Variables

	// Prefabs
	private Transform		_MenuMainItemListUI;
	/// <summary>
	/// Scene references resolved in SettingPrefabs. Nothing assigns them anywhere else, so any
	/// method that touches them before InitUI hits null references.
	/// </summary>
	private	Transform		_MenuContentsUI;
	private Transform		_ItemListParent;
	private	UIAnchor		_ItemBoxUIAnchor;
	private GameObject		_ItemBox;
	private UIViewport		_UIViewport;
	private Transform		_TopLeft;
	private Transform		_BottomRight;
	private Transform		_CameraInitPosTr;
	private Camera			_ListCamera;
	private UIDraggableCamera	_UIDraggableCamera;
	// Write Group
	private GameObject		_writeGroup;
	// List Group
	private GameObject		_listGroup;
	// Type 버튼들
	private UISprite		_MedalTabBG;	// 메달.
	private MaterialConfig	_MedalTabMatConfig;
	private UISprite		_CrystalTabBG;	// 정령석.
	private MaterialConfig	_CrystalTabMatConfig;
	private UISprite		_GoldTabBG;		// 황금.
	private MaterialConfig	_GoldTabMatConfig;
	private UISprite		_SummonTicketTabBG; // 수렵권.
	private MaterialConfig	_SummonTicketTabMatConfig;
	private UISprite		_OtherTabBG;	// 기타.
	private MaterialConfig	_OtherTabMatConfig;
	private UISprite		_WriteTabBG;	// 쓰기.

	// 쓰기폼
	private UILabel			_inputReceiverLabel;
	private UILabel			_inputContents;
	private UILabel			_MailSendCount;
	
	// 새 편지
	private	GameObject		_MedalNewIcon;
	private	GameObject		_CrystalNewIcon;
	private	GameObject		_GoldNewIcon;
	private	GameObject		_SummonTickNewIcon;
	private	GameObject		_OtherNewIcon;

	
	#endregion
	
	/// <summary>
	/// Tab currently shown. Because Medal is the enum's first value, it is also the starting value,
	/// and CurrentTapRefresh falls back to it on a first open with no live mail.
	/// </summary>
	MailTapType _CurrTapType;
	/// <summary>
	/// Rows shown for the current tab, each pairing a MailInfo with its instantiated box. Tap-all
	/// delete and claim-all act only on this list, so they only affect the visible tab.
	/// </summary>
	List<MailContents> _MailContents = new List<MailContents>();
	/// <summary>
	/// 쓰기 Tap에서 받는이 (최대 5명)
	/// </summary>
	public List<FriendInfo> _MailReceivers = new List<FriendInfo>();
	/// <summary>
	/// Shared by DeleteMail and the tap-all delete. DeleteMailCB reads it when the response
	/// arrives, so a newer request that refills it changes which rows the earlier response removes.
	/// </summary>
	List<long> _DeleteMailUIDList = new List<long>();
	/// <summary>
	/// Mail eid of the last claim response that was processed. A later response carrying the same
	/// eid is dropped in OnReceiveAttachedMailItem.
	/// </summary>
	long _LastGetItemEid = 0;
	/// <summary>
	/// Text of the last send that was allowed through. MessageSendMail compares each new send
	/// against it to count consecutive sends of the same content.
	/// </summary>
	string _LastSendContents;
	/// <summary>
	/// With the counter starting at 1, the same text can be sent twice in a row, and the third
	/// attempt and any after it are refused until the text changes.
	/// </summary>
	private readonly int _Max_DuplicatedContents = 3;
	private int _DuplicatedSend_Contents = 1;
	#region FrameFunc

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Runs every frame but returns at once unless the write tab is open, so the daily send
		// count only resets while that tab is showing.
		OnUpdate_SendMailReset();
	}

	#endregion

	#region Unity Core

	/// <summary>
	/// Settings the prefabs.
	/// </summary>
	
	bool IsSettingPrefabs;
	/// <summary>
	/// The first block runs on every call, so it re-finds the list camera, the row template and the
	/// scroll bounds each time the screen opens. References under this object's own transform are
	/// looked up only once, guarded by IsSettingPrefabs.
	/// </summary>
	void SettingPrefabs()
	{
		_MenuMainItemListUI						= GameObject.Find("MenuMainItemListUI").transform;
		_MenuContentsUI							= GameObject.Find("MenuContentsUI").transform;

		_ListCamera								= GameObject.Find("MenuMainItemListUI/Camera").GetComponent<Camera>();
		_UIDraggableCamera						= _MenuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
		_ItemBox								= _MenuMainItemListUI.FindChild("AnchorCenter/Panel/ReceiveMailBox").gameObject;
		_ItemBoxUIAnchor						= _MenuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		_ItemListParent							= _MenuMainItemListUI.Find("AnchorCenter/Panel/ReceiveMailBoxList").transform;
		_UIViewport								= _MenuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
		_TopLeft								= _MenuContentsUI.Find("Camera/MailListArea/TopLeft").transform;
		_BottomRight							= _MenuContentsUI.Find("Camera/MailListArea/BottomRight").transform;
		_CameraInitPosTr						= _MenuContentsUI.Find("Camera/MailListArea/CameraInitPos").transform;
		_UIViewport.topLeft						= _TopLeft;
		_UIViewport.bottomRight					= _BottomRight;
		_UIViewport.sourceCamera				= TG.FindParent("Camera", transform).GetComponent<UnityEngine.Camera>();

		_ItemBoxUIAnchor.uiCamera				= TG.FindParent("Camera", transform).GetComponent<Camera>();

		// These lookups are relative to this UI's own transform, which is why caching them across
		// openings is enough.
		if (!IsSettingPrefabs)
        {
			_writeGroup						= transform.FindChild("WriteGroup").gameObject;
			_listGroup						= transform.FindChild("ListGroup").gameObject;
			// Type 버튼들
			_MedalTabBG						= transform.FindChild("MailTypeTaps/TabMedalList/Background").GetComponent<UISprite>();			// 메달.
			_MedalTabMatConfig				= transform.FindChild("MailTypeTaps/TabMedalList/Text").GetComponent<MaterialConfig>();	
			_CrystalTabBG					= transform.FindChild("MailTypeTaps/TabCrystalList/Background").GetComponent<UISprite>();			// 정령석.
			_CrystalTabMatConfig			= transform.FindChild("MailTypeTaps/TabCrystalList/Text").GetComponent<MaterialConfig>();	
			_GoldTabBG						= transform.FindChild("MailTypeTaps/TabGoldList/Background").GetComponent<UISprite>();			// 황금.
			_GoldTabMatConfig				= transform.FindChild("MailTypeTaps/TabGoldList/Text").GetComponent<MaterialConfig>();	
			_SummonTicketTabBG				= transform.FindChild("MailTypeTaps/TabSummonTicketList/Background").GetComponent<UISprite>();	// 수렵권.
			_SummonTicketTabMatConfig		= transform.FindChild("MailTypeTaps/TabSummonTicketList/Text").GetComponent<MaterialConfig>();		// 수렵권.
			_OtherTabBG						= transform.FindChild("MailTypeTaps/TabOtherList/Background").GetComponent<UISprite>();		// 기타.
			_OtherTabMatConfig				= transform.FindChild("MailTypeTaps/TabOtherList/Text").GetComponent<MaterialConfig>();		// 기타.
			_WriteTabBG						= transform.FindChild("MailTypeTaps/TabWrite/Background").GetComponent<UISprite>();				// 쓰기.

			_inputReceiverLabel				= transform.FindChild("WriteGroup/InputReceiver/Label").GetComponent<UILabel>();				// 받는이 입력.
			_inputContents					= transform.FindChild("WriteGroup/InputContents/Label").GetComponent<UILabel>();				// 받는이 입력.
			_MailSendCount					= transform.FindChild("WriteGroup/MailSendCount").GetComponent<UILabel>();				// 받는이 입력.
			
			_MedalNewIcon					= transform.FindChild("MailTypeTaps/TabMedalList/IconNew").gameObject;
			_CrystalNewIcon					= transform.FindChild("MailTypeTaps/TabCrystalList/IconNew").gameObject;
			_GoldNewIcon					= transform.FindChild("MailTypeTaps/TabGoldList/IconNew").gameObject;
			_SummonTickNewIcon				= transform.FindChild("MailTypeTaps/TabSummonTicketList/IconNew").gameObject;
			_OtherNewIcon					= transform.FindChild("MailTypeTaps/TabOtherList/IconNew").gameObject;

            IsSettingPrefabs = true;
        }
	}
	
	/// <summary>
	/// Inits the local data.
	/// </summary>
	public void InitUI( )
	{
				
		// Order matters here: SettingPrefabs fills the labels before they are cleared, and the
		// labels are cleared before FirstMailExistTap so that a write tab opened later shows its
		// placeholders again.
		UIOpen( OPTION.UICloser, null);	

		/// Setting Prefabs.
		SettingPrefabs();

		/// 내용 초기화.
		_inputContents.text = string.Empty;		
		_inputReceiverLabel.text = string.Empty;

		/// 첫번째 Mail타입 선택.
		FirstMailExistTap();

		// Runs after the tab is built so the badges reflect the alarm checks that
		// RefreshReceiveMailList just recorded.
		IconNewRefresh();
	}
	
	#endregion
	
	#region Message Handle
	
	// Tap 버튼 Call.
	public void MessageTabMedalList()
	{
		// Each tab button handler only picks a MailTapType. The rebuild itself happens in
		// ListTypeUISetting, so changes to tab behaviour belong there.
		ListTypeUISetting( MailTapType.Medal );
	}

	public void MessageTabCrystalList()
	{
		ListTypeUISetting( MailTapType.Crystal );
	}

	public void MessageTabGoldList()
	{
		ListTypeUISetting( MailTapType.Gold );
	}

	public void MessageTabSummonTicketList()
	{
		ListTypeUISetting( MailTapType.SummonTicket );
	}

	public void MessageTabOtherList()
	{
		ListTypeUISetting( MailTapType.Other );
	}

	public void MessageTabWrite()
	{
		ListTypeUISetting( MailTapType.WriteMail );		
	}

	// Tab 내리스트 갱신.
	public void CurrentTapRefresh()
	{
		// Rebuilds the current tab from scratch. RemoveAllBox runs first, so no old rows survive.
		ListTypeUISetting(_CurrTapType);
	}

	/// <summary>
	/// 첫번째 메일이 존재하는 Tab으로 Type을 지정하는 함수.
	/// </summary>
	public void FirstMailExistTap()
	{		
		// Opens the category of the first non-expired mail in MailManager's enumeration order and
		// stops there. Expired mail is skipped, so it never chooses the starting tab.
		foreach( MailInfo mail in MailManager.instance.GetMails().Values )
		{
			if( mail.IsOutOfDate() ) continue;			

			ListTypeUISetting( GetRewardMailFilterType(  (REWARD_TYPE)mail.rewardType, mail.attachedItemID ) );
			return;
		}
		
		// With no live mail at all, the previously current tab is shown again instead.
		CurrentTapRefresh();
	}

	#endregion

	#region Event Methods

	/// <summary>
	/// Single entry point for changing tabs. It always clears the send-count label and destroys all
	/// rows before filling the chosen tab, so receive tabs always start from an empty
	/// _MailContents.
	/// </summary>
	void ListTypeUISetting(MailTapType _type)
	{
		_CurrTapType						= _type;
		SetTabUI(_type);
		_MailSendCount.text					= string.Empty;
		RemoveAllBox();
		switch(_type)
		{
		case MailTapType.Medal:
		case MailTapType.Crystal:
		case MailTapType.Gold:
		case MailTapType.SummonTicket:
		case MailTapType.Other:
			// All five receive tabs share one builder, which filters by the tab type.
			RefreshReceiveMailList( _type ); // 각 타입별 Tap 메일리스트.
			break;
		case MailTapType.WriteMail:
			InitWriteMailForm();		// 쓰기 편지.
			break;
		}
	}

	/// <summary>
	/// 탭 UI 변환.
	/// </summary>
	/// <param name="mailBoxType">Mail box type.</param>
	void SetTabUI( MailTapType mailBoxType )
	{
		// The chosen tab gets the active sprite and the orange text colour, and every other tab
		// gets the deactivated pair. The write tab uses its own on/off sprite names and has no
		// text colour.
		Color32 activeColor = new Color32(253,177,24,255);
		Color32 deactiveColor = new Color32(222,203,180,255);

		_MedalTabBG.spriteName				= (mailBoxType == MailTapType.Medal) ? "BtnTabAActive" : "BtnTabADeactive";
		_MedalTabMatConfig.ChangeFontColor(	(mailBoxType == MailTapType.Medal) ? activeColor : deactiveColor );
		_CrystalTabBG.spriteName			= (mailBoxType == MailTapType.Crystal) ? "BtnTabAActive" : "BtnTabADeactive";
		_CrystalTabMatConfig.ChangeFontColor(	(mailBoxType == MailTapType.Crystal) ? activeColor : deactiveColor );
		_GoldTabBG.spriteName				= (mailBoxType == MailTapType.Gold) ? "BtnTabAActive" : "BtnTabADeactive";
		_GoldTabMatConfig.ChangeFontColor(	(mailBoxType == MailTapType.Gold) ? activeColor : deactiveColor );
		_SummonTicketTabBG.spriteName		= (mailBoxType == MailTapType.SummonTicket) ? "BtnTabAActive" : "BtnTabADeactive";		
		_SummonTicketTabMatConfig.ChangeFontColor(	(mailBoxType == MailTapType.SummonTicket) ? activeColor : deactiveColor );
		_OtherTabBG.spriteName				= (mailBoxType == MailTapType.Other) ? "BtnTabAActive" : "BtnTabADeactive";
		_OtherTabMatConfig.ChangeFontColor(	(mailBoxType == MailTapType.Other) ? activeColor : deactiveColor );
		_WriteTabBG.spriteName				= (mailBoxType == MailTapType.WriteMail) ? "Btn_Write_on" : "Btn_Write_off";


		// The list group and the write group are never visible together.
		bool isWrite						= mailBoxType == MailTapType.WriteMail;
		_listGroup.SetActive(!isWrite);
		_writeGroup.SetActive(isWrite);
	}

	#endregion
	
	#region Receive MailList
	
	/// <summary>
	/// 받은 편지 리스트.
	/// </summary>
	void RefreshReceiveMailList( MailTapType _tapType )
	{
		// Puts the list camera back at its starting position before rows are added, so a new tab
		// opens at the top.
		_ListCamera.gameObject.SetActive( true );
		
		_UIDraggableCamera.transform.position	= _CameraInitPosTr.position;
		// Scale (0,1) keeps the draggable camera from moving horizontally while still allowing
		// vertical scrolling.
		_UIDraggableCamera.scale				= new Vector2(0f,1f);
		foreach( MailInfo mail in MailManager.instance.GetMails().Values )
		{
			if( mail.IsOutOfDate() ) continue;			
			
			// A mail is shown only when GetRewardMailFilterType puts it in this tab, which is the
			// same rule the tab choice and the new badges use.
			if( GetRewardMailFilterType( (REWARD_TYPE)mail.rewardType, mail.attachedItemID ) != _tapType )
				continue;

			bool bRead		= (mail.isRead == 1);
			// Each row is a copy of the hidden template box under the same parent, and it is
			// enabled only after Init has filled it.
			GameObject itemBox = (GameObject)GameObject.Instantiate( _ItemBox );
			itemBox.transform.parent = _ItemListParent;			
			MailContents mc = new MailContents(mail , itemBox);
			_MailContents.Add( mc );
			ReceiveMailBox receiveMailBox = itemBox.GetComponent<ReceiveMailBox>();
			receiveMailBox.Init( mc, bRead );
			// Dragging is enabled on every row here; ScrollSet turns it off again when the list is
			// too short to scroll.
			receiveMailBox.GetComponent<UIDragCamera>().enabled = true;

			// Records in the alarm store that this mail was listed. Save is called only once,
			// after the whole loop.
			NewAlarmManager.instance.Mail.SetCheck(mail.mailUID, false);
			itemBox.SetActive( true );
		}		
		// Rows are created in enumeration order and only placed by SortByReceiveDateTime.
		SortByReceiveDateTime();
		IconNewRefresh();
		NewAlarmManager.instance.Mail.Save();
	}
	
	/// <summary>
	/// Sorts the list by receive date time.
	/// </summary>
	void SortByReceiveDateTime()
	{
		// Sorts newest first: a later sendTime returns -1 and comes before an earlier one.
		_MailContents.Sort( delegate(MailContents p1, MailContents p2)
		                   {
			if (p1.mailInfo.sendTime < p2.mailInfo.sendTime)	return 1;
			else if (p1.mailInfo.sendTime > p2.mailInfo.sendTime)	return -1;
			else												return 0;
		});
		
		int iCount = 0;
		foreach( MailContents mc in _MailContents )
		{
			GameObject itembox					= mc.itemBox;
			// Rows are stacked 100 units apart going down, so the row at index 4 sits at y = -400.
			itembox.transform.localPosition		= new Vector3(0f, -100 * iCount, 0f);
			itembox.transform.localScale		= Vector3.one;
			itembox.name						= mc.itemBox.name + iCount;
			iCount++;
		}
		
		Vector3 camPos							= _ListCamera.transform.position;
		// Runs only when the camera has been scrolled below its starting point, which is the case
		// where deleting rows can leave it past the end of the list.
		if (camPos.y < _CameraInitPosTr.position.y)
		{
			Vector3 camLocalPos					= _ListCamera.transform.localPosition;
			
			// Example: with 5 rows left the boundary is -500. A camera at local y -1000 gives
			// -1380, so it moves up by 880 to -120, which makes its y minus 380 equal the
			// boundary.
			float boundaryY						= -100 * iCount;
			float camLocalYPos					= camLocalPos.y - 380f;
			if (camLocalYPos < boundaryY)
			{
				_ListCamera.transform.localPosition	= new Vector3(camLocalPos.x,
				                                             camLocalPos.y + boundaryY - camLocalYPos,
				                                             camLocalPos.z);
			}
		}
		
		// Any shift that carries the camera above world y 0 snaps it back to the start position.
		if (_ListCamera.transform.position.y > 0f)
		{
			_ListCamera.transform.position	= _CameraInitPosTr.position;
		}
		
		// Runs after every re-layout, so removing rows through deletes or claims can also switch
		// dragging off.
		ScrollSet();
	}
	
	void ScrollSet()
	{
		ReceiveMailBox[] _MailItems = _ItemListParent.GetComponentsInChildren<ReceiveMailBox>();
		// With three rows or fewer, dragging is switched off on every row so the short list stays
		// fixed. Longer lists keep the drag state set when the rows were built.
		if(_MailItems.Length <= 3)
		{
			foreach(ReceiveMailBox item in _MailItems)
			{
				item.GetComponent<UIDragCamera>().enabled = false;
			}
		}
	}
	
	#endregion
	
	#region Write MailForm
	
	/// <summary>
	/// 쓰기 폼 설정.
	/// </summary>
	void InitWriteMailForm()
	{		
		// An empty body gets a placeholder built from two localized strings. MessageSendMail
		// rebuilds the same string to reject it, so the two formats must change together.
		if( string.IsNullOrEmpty( _inputContents.text ) )
			_inputContents.text = string.Format("{0}\n({1})" , GetLoc.Get("내용을 적어주세요."), GetLoc.Get("메일_최대글자수안내") );
		else
			_inputContents.text = _inputContents.text;		
		
		
		if( string.IsNullOrEmpty( _inputReceiverLabel.text ) )		
		{
			_inputReceiverLabel.text = GetLoc.Get("우편함_받는이선택");
		}


		// The daily limit of 50 is written out here, in MessageSendMail and in cbSendMailResult.
		// With 12 mails sent, the label shows 38 of 50.
		_MailSendCount.text = string.Format( GetLoc.Get("DAY_MAILSEND_LIMIT"), 50 - GHGlobal.instance.userInfo.SendMailCnt, 50 );
	}
	
	void MessageSendMail()
	{
        if( GHGlobal.ShowDebugLog )
            Debug.Log( "MessageSendMail" );

		
		// The checks run in a fixed order: receivers, content, daily limit, then repeated content.
		// Each one that fails shows a modal and sends nothing.
		if( _MailReceivers.Count <= 0 )
		{
			ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get("입력_오류"), GetLoc.Get("수신자를 선택해 주세요."), Modalable.ModalType.Modal, string.Empty, string.Empty, true );
			return;
		}
		
		// The placeholder text counts as empty content.
		if( _inputContents.text == string.Empty ||
		    _inputContents.text == null ||
		    _inputContents.text == string.Format( "{0}\n({1})" , GetLoc.Get("내용을 적어주세요."), GetLoc.Get("메일_최대글자수안내") ) )
		{
			ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get("입력_오류"), GetLoc.Get("내용을 입력해 주세요."), Modalable.ModalType.Modal, string.Empty, string.Empty, true );
			return;
		}

		// Every receiver counts toward the limit. With 48 mails already sent, 2 receivers are
		// allowed (total 50) but 3 are refused (total 51).
		if (GHGlobal.instance.userInfo.SendMailCnt + _MailReceivers.Count > 50 )
		{
			ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get("입력_오류"), GetLoc.Get( "ERROR_REASON_MAX_MAILSEND_COUNT_OVER" ), Modalable.ModalType.Modal, string.Empty, string.Empty, true );	
			return;
		}

		// The counter goes up even on attempts that get blocked, and it is only reset when the
		// text changes. A request that fails on the server still counts as a send.
		if (_LastSendContents != string.Empty && _LastSendContents != null && _LastSendContents == _inputContents.text)
		{
			_DuplicatedSend_Contents++;
			if (_DuplicatedSend_Contents >= _Max_DuplicatedContents)
			{
				ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get("입력_오류"), GetLoc.Get( "_같은내용편지_연속전송불가_" ), Modalable.ModalType.Modal, string.Empty, string.Empty, true );	
				return;
			}
		}
		else
		{
			_LastSendContents = _inputContents.text;
			_DuplicatedSend_Contents = 1;
		}
		
		// The result goes to cbSendMailResult. Nothing in the form is cleared here, so the same
		// receivers and text stay in place for another send.
		ServerMessage.instance.SendMailRequest( _MailReceivers,	_inputContents.text, Definition.Protocol.CGNETMESSAGE_RESULT_SEND_MAIL, new ServerMessage.CallBackFn(cbSendMailResult) );
	}
	
	
	/// <summary>
	/// 편지 Send 성공.
	/// </summary>
	void cbSendMailResult( byte[] receiveByte )
	{
        if( GHGlobal.ShowDebugLog )
            Debug.Log( "편지 보내기 완료" );

		// When ShowErrorConfirmMessage reports an error, it has already shown the message, and the
		// stored count is left unchanged.
		Server.MsgStruct.SMESSAGE_RESULT_SEND_MAIL receiveData = new Server.MsgStruct.SMESSAGE_RESULT_SEND_MAIL( receiveByte );
		if( ErrorDefinition.ShowErrorConfirmMessage( receiveData.nResult ) ) 
			return;

		// The server's count replaces the local one, so the remaining total shown next follows the
		// server even if the local count had drifted.
		GHGlobal.instance.userInfo.SendMailCnt = receiveData.nSendMailCnt;
		ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get("_전송완료"), string.Format( GetLoc.Get("MailUI_송신완료"), _inputReceiverLabel.text  ), Modalable.ModalType.Modal, string.Empty, string.Empty, true );
		_MailSendCount.text = string.Format( GetLoc.Get("DAY_MAILSEND_LIMIT"), 50 - GHGlobal.instance.userInfo.SendMailCnt, 50 );
	}

	/// <summary>
	/// Set once the reset time has been computed. OnUpdate_SendMailReset clears it after a reset so
	/// the next frame recomputes from the new refresh time.
	/// </summary>
	private bool isSettingResetTime = false;
	/// <summary>
	/// Next moment at which the daily send count returns to zero.
	/// </summary>
	private System.DateTime m_ResetTime;
	/// <summary>
	/// 보낸개수 리셋시간.
	/// </summary>
	void OnUpdate_SendMailReset()
	{
		// Only the write tab displays the count, so the check is skipped on every other tab.
		if( _CurrTapType != MailTapType.WriteMail )
			return;

		System.DateTime time = GHGlobal.GetCurrentRealDateTime();
		if( !isSettingResetTime )
		{
			// The reset is midnight of the day after the last refresh. A refresh at 15:42:10 gives
			// the following day at 00:00:00; milliseconds are not removed.
			m_ResetTime = GHGlobal.instance.userInfo.SendMailCntRefreshTime.AddDays(1); 
			m_ResetTime = m_ResetTime.AddHours( -m_ResetTime.Hour );
			m_ResetTime = m_ResetTime.AddMinutes( -m_ResetTime.Minute );
			m_ResetTime = m_ResetTime.AddSeconds( -m_ResetTime.Second );
			isSettingResetTime = true;
		}

		System.TimeSpan passTime = m_ResetTime - time;
		// Once that moment has passed, the count is zeroed locally, the refresh time becomes now,
		// and the write tab is rebuilt so its label shows the full allowance.
		if( passTime.TotalMilliseconds <= 0 )
		{
			GHGlobal.instance.userInfo.SendMailCnt = 0;
			GHGlobal.instance.userInfo.SendMailCntRefreshTime = time;
			ListTypeUISetting( MailTapType.WriteMail );
			isSettingResetTime = false;
		}
	}

	#endregion
	
	#region Select Friend

	void MessageSelectFriend()
	{
		// Opens the friend picker with a limit of 5, the current receivers and RefreshMailReceiver
		// as the callback that applies the selection.
		SelectFriend.instance.Init("친구 리스트", string.Empty, 5, false, GHGlobal.instance.friendInfos, _MailReceivers, RefreshMailReceiver );
	}
	
	#endregion
	
	#region Delete Mail
	
	/// <summary>
	/// Deletes one mail by loading only its UID into the shared list that DeleteMailCB later uses
	/// to remove rows.
	/// </summary>
	public void DeleteMail( MailInfo mailInfo )
	{
		_DeleteMailUIDList.Clear();
		_DeleteMailUIDList.Add( mailInfo.mailUID );
		
		ServerMessage.instance.DeleteMail( _DeleteMailUIDList, Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_MAIL, new ServerMessage.CallBackFn(DeleteMailCB) );
	}
	
	/// <summary>
	/// When the server reports an error, nothing is removed locally.
	/// </summary>
	void DeleteMailCB( byte[] byteData )
	{
		Server.MsgStruct.SMESSAGE_RESULT_DELETE_MAIL receiveData = new Server.MsgStruct.SMESSAGE_RESULT_DELETE_MAIL( byteData );
		if( ErrorDefinition.ShowErrorConfirmMessage( receiveData.nResult ) )
			return;

		ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get("삭제_완료"), GetLoc.Get("해당 메일을 삭제하였습니다."), Modalable.ModalType.Modal, string.Empty, string.Empty, true );
		
		// Removes the rows whose UIDs are still in the shared list at the moment the response
		// arrives.
		SortDeleteMail( _DeleteMailUIDList );
	}
	
	#endregion

	#region Tap All Cloud Btn
	
	void MessageTapAllDeleteReadMail()
	{
		// Asks for confirmation first; the deletion itself happens in DeleteTapReadMailCB, and
		// only when the answer is Yes.
		ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI( DeleteTapReadMailCB, GetLoc.Get("_읽은메일삭제_타이틀"), GetLoc.Get("_읽은메일삭제_본문"), Modalable.ModalType.Modal, GetLoc.Get("삭제"), GetLoc.Get("닫기"), true );
	}
	
	/// <summary>
	/// Only read mails in the current tab are candidates. A read mail that still carries an
	/// unclaimed reward (additional info above 0, or a QK item box) is kept until IsReceivedItem is
	/// 1.
	/// </summary>
	void DeleteTapReadMailCB( ConfirmUI.QueryType queryType )
	{
		switch( queryType )
		{
		case ConfirmUI.QueryType.Yes:				
			_DeleteMailUIDList.Clear();
			foreach( MailContents mail in _MailContents )
			{
				if( mail.mailInfo.isRead == 1 ) // 해당 UI의 마지막 받은 편지로 만들기.
				{
					// Example: a read mail with nRewardAdditionalInfo 100 that has not been
					// claimed stays, and the same mail after claiming is deleted.
					if( mail.mailInfo.nRewardAdditionalInfo > 0 || mail.mailInfo.rewardType == (int)REWARD_TYPE.eREWARD_ITEMBOX_QK )
					{
						if( mail.mailInfo.IsReceivedItem == 1 )
							_DeleteMailUIDList.Add( mail.mailInfo.mailUID );
					}
					else
					{
						_DeleteMailUIDList.Add( mail.mailInfo.mailUID );
					}
				}
			}
			
			// No request goes out when nothing qualifies, so no completion popup appears either.
			if( _DeleteMailUIDList.Count > 0 )
			{			
				ServerMessage.instance.DeleteMail( _DeleteMailUIDList, Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_MAIL, new ServerMessage.CallBackFn(DeleteMailCB) );
			}
			break;
		default:						
			break;
		}
	}

	#endregion
	
	#region Utility
	
	/// <summary>
	/// Removes each UID's row, list entry, MailManager entry and alarm entry, skipping UIDs with no
	/// row in the current tab. A null list only re-lays out the rows.
	/// </summary>
	public void SortDeleteMail(List<long> deleteMailUIDList)
	{
		if (deleteMailUIDList != null)
		{
			for (int i = 0; i < deleteMailUIDList.Count; i++)
			{
				// Only rows of the current tab can be found, so mail in other tabs is not removed
				// from MailManager here.
				MailContents mail = _MailContents.Find(p => p.mailInfo.mailUID == deleteMailUIDList[i]);
				if (mail == null)	continue;
				if (mail.itemBox != null)
				{
					Destroy(mail.itemBox);
				}
				_MailContents.Remove(mail);
				MailManager.instance.RemoveMail( mail.mailInfo.mailUID );
				NewAlarmManager.instance.Mail.Remove(mail.mailInfo.mailUID, false);
			}
		}
		// Re-layout and a single alarm save happen once, after all removals.
		SortByReceiveDateTime();
		NewAlarmManager.instance.Mail.Save();
	}

	// 선물함 하나에 모든 아이템 가져온다.
	void MessageTapAllGetMailItem()
	{
		// An empty tab sends nothing.
		if( _MailContents.Count <= 0 )
			return;		
		
		if( _CurrTapType == MailTapType.Medal )
		{
			// Only the medal tab adds up the medals it would claim and checks them against
			// MedalLossCount before sending.
			int medalCount = 0;
			for( int mailCountFor = 0; mailCountFor < _MailContents.Count; mailCountFor++ )
			{
				if( _MailContents[ mailCountFor ].mailInfo.rewardType == (int)REWARD_TYPE.eREWARD_MEDAL )
				{
					medalCount += _MailContents[ mailCountFor ].mailInfo.nRewardAdditionalInfo;
				}
			}
			int nLossMedalValue = GHGlobal.instance.MedalLossCount( medalCount );
			if( nLossMedalValue > 0)
			{
				// Example: 300 medals pending with a reported loss of 50 gives a prompt showing
				// 250, and the claim goes ahead only if the user confirms.
				int okValue = medalCount - nLossMedalValue;
				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI( RequestReciveTapAllGetMailItemCB, GetLoc.Get("_수신"), string.Format( GetLoc.Get("메일_최대보유개수안내"), okValue  ), Modalable.ModalType.Modal, string.Empty, string.Empty, true );
				return;
			}
		}
		
		// Every other case skips the prompt and builds the request straight away.
		RequestReciveTapAllGetMailItemCB( ConfirmUI.QueryType.Yes );
	}	
	/// <summary>
	/// Gathers the UIDs that can be claimed in bulk. Mails skipped here stay in the list and have
	/// to be opened one at a time.
	/// </summary>
	void RequestReciveTapAllGetMailItemCB( ConfirmUI.QueryType queryType )
	{
		switch( queryType )
		{
		case ConfirmUI.QueryType.Yes:
			List<long> mailUIDList = new List<long>();
			for( int tapAllGetMiFor = 0; tapAllGetMiFor < _MailContents.Count; tapAllGetMiFor++ )
			{
				// A continue inside the inner switch skips this mail for the whole for loop. A
				// break only leaves the switch, so the mail falls through to Add.
				switch( (REWARD_TYPE)_MailContents[ tapAllGetMiFor ].mailInfo.rewardType )
				{
				// Item mails with no item attribute, gacha tickets, rune tickets and guild war
				// keys are left out.
				case REWARD_TYPE.eREWARD_ITEM:
					GlobalData.NormalItemAttribute itemAttr = GlobalData.instance.GetItemAttribute( _MailContents[ tapAllGetMiFor ].mailInfo.attachedItemID );
					if( itemAttr == null ) continue;
					switch( itemAttr.ItemType )
					{
					case Server.ITEM_TYPE.TICKET_GUARDIAN_GACHA:
					case Server.ITEM_TYPE.TICKET_CRYSTAL_ITEM_GACHA:
					case Server.ITEM_TYPE.TICKET_GOLD_ITEM_GACHA:
					case Server.ITEM_TYPE.RUNE_TICKET:
					case Server.ITEM_TYPE.GUILD_WAR_KEY:
						continue;
					}
					break;
				// Gem mails are included only when their gem attribute exists.
				case REWARD_TYPE.eREWARD_GEM:
					GlobalData.GemInfoAttribute GemAttr = GlobalData.instance.GetGemAttribute( _MailContents[ tapAllGetMiFor ].mailInfo.attachedItemID );
					if( GemAttr == null ) continue;
					break;				
				// These reward types are always left out of bulk claims.
				case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
				case REWARD_TYPE.eREWARD_STAMINA:
				case REWARD_TYPE.eREWARD_GROUPITEM:
				case REWARD_TYPE.eREWARD_BM:
					continue;
				}
				mailUIDList.Add( _MailContents[ tapAllGetMiFor ].mailInfo.mailUID );
			}
			
			// No request goes out when every mail in the tab was filtered out.
			if( mailUIDList.Count == 0 ) return;
			
			ServerMessage.instance.TapAllGetMailItem( mailUIDList, new ServerMessage.CallBackFn( OnResultTapAllGetMailItem ) ); 			
			break;
		}
	}
	
	/// <summary>
	/// 선물함 모두 받기.
	/// </summary>
	/// <param name="byteData">Byte data.</param>
	void OnResultTapAllGetMailItem( byte[] byteData )
	{
		// On an error or an empty reward list it returns before changing any local state.
		Server.MsgStruct.SMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM receiveData = new Server.MsgStruct.SMESSAGE_RESULT_TAP_ALL_GET_MAIL_ITEM( byteData );
		if( ErrorDefinition.ShowErrorConfirmMessage( receiveData.nResult ) ) return;
		
		
		/// 받기 성공 처리.
		if( receiveData.rewardInfo.Count <= 0 ) return;		

		List<REWARD_OBJECT_SERVER> showReward = new List<REWARD_OBJECT_SERVER>();
		for(int rewardInfoFor = 0; rewardInfoFor < receiveData.rewardInfo.Count; rewardInfoFor++ )
		{
			REWARD_OBJECT_MAILUID rewardInfo = receiveData.rewardInfo[rewardInfoFor];
			MailManager.instance.RemoveMail( rewardInfo.MailUID );
			MailContents mail = _MailContents.Find( x => x.mailInfo.mailUID == rewardInfo.MailUID );			
			if( mail != null )
			{
				if( mail.itemBox != null )
				{
					Destroy( mail.itemBox );
				}
				_MailContents.Remove( mail );				
			}
			// Each claimed mail leaves MailManager, the row list and the alarm store, even when
			// its reward is not shown below.
			NewAlarmManager.instance.Mail.Remove( rewardInfo.MailUID, false );
			// Box가 있는것을 따로 클라에서 구분.
			if( (rewardInfo.nType == (int)REWARD_TYPE.eREWARD_GUARDIAN || rewardInfo.nType == (int)REWARD_TYPE.eREWARD_ITEMBOX_CJ || rewardInfo.nType == (int)REWARD_TYPE.eREWARD_ITEMBOX_ITEM || rewardInfo.nType == (int)REWARD_TYPE.eREWARD_ITEMBOX_ACC ) &&
			    rewardInfo.eid == 0 ) continue;

			// Box rewards (guardian, CJ, ITEM and ACC item boxes) with eid 0 are left out of the
			// popup; every other reward is shown.
			showReward.Add( rewardInfo );
		}
			
		// One list popup shows the rewards from all claimed mails together.
		RewardListInfoUI.instance.UIOpen( showReward, true, true, null );

		SortByReceiveDateTime();
		NewAlarmManager.instance.Mail.Save();
	}
	
	#endregion
	
	#region SelectBox
	
	public void OnResult_Select_GroupitemList(byte[] byteData)
	{
		Server.MsgStruct.SMEESAGE_RESULT_GROUPITEM_LIST receiveData = new Server.MsgStruct.SMEESAGE_RESULT_GROUPITEM_LIST( byteData );
		
		// Hands the choice list and the mail eid to the group picker. The picker's own flow
		// completes the claim.
		GroupSelectItemUI.instance.Init( receiveData.infoRewards, receiveData.eidMail );
	}
	
	#endregion
	
	#region Attach Item
	
	/// <summary>
	/// 첨부 아이템 받기.
	/// </summary>
	public void RequestReciveAttachedMailItem( long mailUID )
	{
		// Ignored while a reward popup or the group picker is open, so a tap cannot start a second
		// claim on top of one still showing.
		if( RewardListInfoUI.instance.gameObject.activeInHierarchy || GroupSelectItemUI.instance.gameObject.activeInHierarchy )
		{
			return;
		}
		/// 서버는 수령상태라도 500을 리턴하기때문에 체크.
		MailInfo mailInfo = MailManager.instance.FindMail( mailUID );
        if (mailInfo == null)
        {
            return;
        }
        if (mailInfo.IsReceivedItem == 1)
        {
            return;
        }

		// 우편타입이 메일 / 레이드 결과 메일이 있다.
		eMAIL_TYPE mailType = (eMAIL_TYPE)mailInfo.mailType;
		// Raid result mails open the raid view, with true for guild boss raids and false for
		// regular boss raids. Guild mail and user mail open the plain mail view. Other types go to
		// the claim flow.
		switch(mailType)
		{
		case eMAIL_TYPE.eMAIL_TYPE_GUILD_BOSS_RAID_MAIN:
			ViewRaidResultMail.instance.Init( mailInfo, true );
			break;			
		case eMAIL_TYPE.eMAIL_TYPE_GUILD_MAIL:
			ViewMailUI.instance.Init(mailInfo);
            break;
		case eMAIL_TYPE.eMAIL_TYPE_BOSS_RAID_MAIN:
			ViewRaidResultMail.instance.Init( mailInfo, false );
			break;
		case eMAIL_TYPE.eMAIL_TYPE_FROM_USER:
			ViewMailUI.instance.Init(mailInfo);
			break;
		// A rewardType of -1 opens the plain mail view instead of starting a claim.
		default: 
			if( mailInfo.rewardType == -1 )
			{
				ViewMailUI.instance.Init(mailInfo);
			}
			else
			{
				MailItemEffectivenessCheckAndSend( mailInfo );
			}
			break;
		}		
	}
	
	/// <summary>
	/// 받기 전 우편함 알림창.
	/// </summary>
	void MailItemEffectivenessCheckAndSend( MailInfo mailInfo )
	{
		// Stored here because the confirm and hunter-choice callbacks receive no mail.
		// RequestReceiveItemMailSend claims whatever UID this holds when it runs.
		LastReciveRequestMailUID = mailInfo.mailUID;
		if( mailInfo.rewardType == (int)REWARD_TYPE.eREWARD_GROUPITEM )	// a group mail: the server lists the items to choose one from
		{
			Server.MsgStruct.SMEESAGE_REQUEST_GROUPITEM_LIST msg = new Server.MsgStruct.SMEESAGE_REQUEST_GROUPITEM_LIST();
			msg.eidMail = mailInfo.mailUID;
			msg.cidGroupItem = mailInfo.attachedItemID;
			ServerMessage.instance.SendToServer( msg, Definition.Protocol.CGNETMESSAGE_RESULT_GROUPITEM_LIST, new ServerMessage.CallBackFn( OnResult_Select_GroupitemList ) );
			return;
		}
		// A medal claim that would go past the holding limit asks for confirmation and shows how
		// many medals will actually arrive. A claim that fits is sent without asking.
		if( mailInfo.rewardType == (int)REWARD_TYPE.eREWARD_MEDAL )						//메달이면 개수 체크.
		{
			int nLossMedalValue = GHGlobal.instance.MedalLossCount( mailInfo.nRewardAdditionalInfo);
			if( nLossMedalValue > 0)
			{
				int okValue = mailInfo.nRewardAdditionalInfo - nLossMedalValue;
				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI( cbRequestReceiveItemMailSend, GetLoc.Get("_수신"), string.Format( GetLoc.Get("메일_최대보유개수안내"), okValue  ), Modalable.ModalType.Modal, string.Empty, string.Empty, true );
				return;
			}
		}

		// All-hunter rewards first ask which hunter class receives them. The chosen class reaches
		// the server through cbHunterSelect.
		if( mailInfo.rewardType == (int)REWARD_TYPE.eREWARD_AUTOVALUE_ALLHUNTER )
		{
			HunterChoiceUI.instance.UIOpen( GetLoc.Get("_SelectHunter_"), GetLoc.Get("_AcceptHunterSelect_"), GetLoc.Get("취소"), GetLoc.Get("수령"), cbHunterSelect);
			return;
		}


		// Every remaining case claims for the user's starting character class.
		RequestReceiveItemMailSend( GHGlobal.instance.userInfo.startCharacterClassType );
	}
	/// <summary>
	/// Forwards the class picked in HunterChoiceUI as the claim's target.
	/// </summary>
	private void cbHunterSelect(Server.ClassType type)
	{
		this.RequestReceiveItemMailSend(type);
	}
	
	/// <summary>
	/// Only a Yes answer sends the claim, with the starting character class; any other answer drops
	/// it.
	/// </summary>
	public void cbRequestReceiveItemMailSend( ConfirmUI.QueryType queryType )
	{
		switch( queryType )
		{
		case ConfirmUI.QueryType.Yes:
            RequestReceiveItemMailSend(GHGlobal.instance.userInfo.startCharacterClassType);
			break;	
		}		
	}
	
	/// <summary>
	/// Sends LastReciveRequestMailUID with the class as an int. The result goes to
	/// OnReceiveAttachedMailItem.
	/// </summary>
	public void RequestReceiveItemMailSend( ClassType __classType )
	{
        ServerMessage.instance.ReceiveAttachedItemInMail( LastReciveRequestMailUID, (int)__classType, Definition.Protocol.CGNETMESSAGE_RESULT_RECV_ITEM_IN_MAIL, new ServerMessage.CallBackFn( OnReceiveAttachedMailItem ));
    }
    
    
    /// <summary>
    /// Handles the single-claim result. It drops the row, takes the mail out of MailManager, then
    /// either opens a box-specific popup or a reward list.
    /// </summary>
    public void OnReceiveAttachedMailItem( byte[] recievebyte )
    {
		Server.MsgStruct.SMESSAGE_RESULT_RECEIVE_ITEM_MAIL receiveData = new Server.MsgStruct.SMESSAGE_RESULT_RECEIVE_ITEM_MAIL( recievebyte );
		// A response with the same mail eid as the last one processed is dropped before its result
		// code is checked.
		if( _LastGetItemEid == receiveData.eidMail ) return;

        if (ErrorDefinition.ShowErrorConfirmMessage(receiveData.nResult))
        {
            return;
        }

        // The eid is recorded only after a successful result, so an error response does not block
        // later responses for the same mail.
        _LastGetItemEid = receiveData.eidMail;
		MailContents mail = _MailContents.Find( x => x.mailInfo.mailUID == receiveData.eidMail );
		if( mail != null )
		{
			if( mail.itemBox != null )
			{
				Destroy( mail.itemBox );
			}
			_MailContents.Remove( mail );
		}

		/// 받기 성공 처리.
		MailInfo LastReciveMailInfo = MailManager.instance.PopMail( receiveData.eidMail );


		// A response with no rewards, or for a mail MailManager no longer held, stops here, after
		// the row is gone but before alarms or the re-layout are updated.
		if( receiveData.infoReward.Count <= 0 || LastReciveMailInfo == null ) return;	
        
		NewAlarmManager.instance.Mail.Remove( receiveData.eidMail, true );

		// Whether the mail went through the group picker. A mail chosen there never uses the
		// single-box popups below.
		bool IsSelectGroup = MailManager.instance.POP_MailUID_SelectGroup( receiveData.eidMail );
		// The box check reads the mail's reward type (QK, SPECIAL or ACC), while the branches
		// below read the type of the reward the server actually gave.
		bool IsBoxReward = LastReciveMailInfo.rewardType == (int)REWARD_TYPE.eREWARD_ITEMBOX_QK || LastReciveMailInfo.rewardType == (int)REWARD_TYPE.eREWARD_ITEMBOX_SPECIAL || LastReciveMailInfo.rewardType == (int)REWARD_TYPE.eREWARD_ITEMBOX_ACC;


		/// 2개 이상이면 리스트로.
        if( receiveData.infoReward.Count == 1 && IsSelectGroup == false && IsBoxReward == true )
        {
			// Example: a QK box mail that yields one guardian reward opens OpenGuardianBox. A
			// single reward of a non-box type shows the simple popup and is added through
			// RewardManager.
			REWARD_OBJECT serverData = receiveData.infoReward[ 0 ];
			if( serverData.nType == (int)REWARD_TYPE.eREWARD_GUARDIAN )
			{
				OpenGuardianBox.instance.Init( serverData );
			}
			else if( serverData.nType == (int)REWARD_TYPE.eREWARD_ITEMBOX_CJ )
			{
				OpenItemBox.instance.Init( serverData, false );
			}
			else if( serverData.nType == (int)REWARD_TYPE.eREWARD_ITEMBOX_ACC )
			{
				OpenItemBox.instance.Init( serverData, true );
			}
			else
			{
				SimpleRewardEffectPopup.instance.UIOpen( serverData , GetLoc.Get("_GetReward_"), (ClassType)receiveData.nCharacterType );
				RewardManager.instance.AddReceiveItem( serverData, (ClassType)receiveData.nCharacterType );
			}
        }
		else
		{
			// Several rewards, a group choice or a mail that is not a box all show the list popup
			// for the class the server returned.
			RewardListInfoUI.instance.UIOpen( receiveData.infoReward, (ClassType)receiveData.nCharacterType, true, true );
		}
        
        
		// Re-lays out the remaining rows after the claimed one was destroyed.
		SortByReceiveDateTime();
    }
    #endregion
	
	#region Friend

	/// <summary>
	/// 보낸이 무더블탭해서 친구 리스트에서 수정...
	/// </summary>
	/// <param name="mailReceivers">Mail receivers.</param>
	public void RefreshMailReceiver( List<FriendInfo> mailReceivers )
	{
		// A null selection leaves the receivers and the label unchanged.
		if( mailReceivers == null ) return;

		// Keeps the caller's list object itself rather than a copy, so later changes the caller
		// makes to it also change who MessageSendMail sends to.
		_MailReceivers = mailReceivers;
		_inputReceiverLabel.text = string.Empty;
		if( mailReceivers != null )
		{
			// Nicknames are joined with commas and no spaces: three friends give
			// "nick1,nick2,nick3".
			for( int i = 0; i < mailReceivers.Count; i++ )
			{
				if( i != 0 )
					_inputReceiverLabel.text += ",";

                if( GHGlobal.ShowDebugLog )
                    Debug.Log( mailReceivers[i].friendUID + ", " + mailReceivers[i].eidItem );
				_inputReceiverLabel.text += mailReceivers[i].userNickName;
			}
		}

		// An empty selection shows the pick-a-receiver placeholder again.
		if( string.IsNullOrEmpty( _inputReceiverLabel.text ) )
			_inputReceiverLabel.text = GetLoc.Get("우편함_받는이선택");
	}
	
	/// <summary>
	/// Replaces all receivers with this one friend. The list entry is added even when it is null,
	/// and only the label is guarded.
	/// </summary>
	public void RefreshMailReceiver( FriendInfo mailReceiver )
	{		
		_MailReceivers.Clear();
		_MailReceivers.Add( mailReceiver );
		_inputReceiverLabel.text = string.Empty;
		if( mailReceiver != null )
		{
            if( GHGlobal.ShowDebugLog )
                Debug.Log( mailReceiver.friendUID + ", " + mailReceiver.eidItem );
			_inputReceiverLabel.text += mailReceiver.userNickName;
		}

		if( string.IsNullOrEmpty( _inputReceiverLabel.text ) )
			_inputReceiverLabel.text = GetLoc.Get("우편함_받는이선택");
		
	}
	#endregion
	
	
    #region Close

	/// <summary>
	/// 모든 박스를 지운다.
	/// </summary>
	void RemoveAllBox()
	{		
		// Destroys every row's box and then empties the list. Every tab rebuild and Clear go
		// through here.
		for( int mailCountFor = 0; mailCountFor < _MailContents.Count; mailCountFor++ )
		{
			if( _MailContents[ mailCountFor ].itemBox != null )
				Destroy( _MailContents[ mailCountFor ].itemBox );
		}
		_MailContents.Clear();		
	}
	
	/// <summary>
	/// Close UI.
	/// </summary>
	protected override bool Clear()
	{
        // 데이터 초기화.
        RemoveAllBox();
		// Called when the UI closes. It drops rows and receivers but leaves the typed content and
		// the duplicate-send counter in place.
		_MailReceivers.Clear();
       
        #region 자동 UI 관리 추가
        // 상단 아이콘 및 우편 알림 갱신
        if (MenuBtnTopUI.instance)
        {
            // Refreshes the top menu alarms so they reflect the alarm entries removed while the
            // mailbox was open.
            MenuBtnTopUI.instance.RefreshAllNewAlarm();
        }
        #endregion
		return true;
	}
	
	#endregion


	/// <summary>
	/// The item type is checked first, so an item mail whose cid is a gacha or rune ticket lands in
	/// SummonTicket whatever its reward type. Guild war keys are not in this list and fall through
	/// to the reward-type mapping.
	/// </summary>
	MailTapType GetRewardMailFilterType( REWARD_TYPE rewardType, int cid )
	{
		GlobalData.NormalItemAttribute itemAttr = null;
		// A cid with no item attribute leaves itemAttr null, and the reward type alone decides the
		// tab.
		if( GlobalData.instance.GetItemAttribute( cid ) != null )
			itemAttr = GlobalData.instance.GetItemAttribute( cid );
		if( itemAttr != null )
		{
			switch( itemAttr.ItemType )
			{
			case Server.ITEM_TYPE.TICKET_GUARDIAN_GACHA:
			case Server.ITEM_TYPE.TICKET_CRYSTAL_ITEM_GACHA:
			case Server.ITEM_TYPE.TICKET_GOLD_ITEM_GACHA:
			case Server.ITEM_TYPE.RUNE_TICKET:
				return MailTapType.SummonTicket;
			}
		}
		
		// Example: eREWARD_MILEAGE and eREWARD_CRYSTAL_PAY both go to Crystal. Any type not
		// listed, such as gems or stamina, goes to Other.
		switch( rewardType )
		{
		case REWARD_TYPE.eREWARD_GOLD:
			return MailTapType.Gold;
		case REWARD_TYPE.eREWARD_CRYSTAL:
		case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
		case REWARD_TYPE.eREWARD_MILEAGE:
			return MailTapType.Crystal;
		case REWARD_TYPE.eREWARD_MEDAL:
			return MailTapType.Medal;
		case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
			return MailTapType.SummonTicket;
		}

		return MailTapType.Other;
	}

	/// <summary>
	/// Turns all badges off, then back on for each category that holds at least one mail the alarm
	/// store flags as new. This iterates MailManager, not the current tab's rows.
	/// </summary>
	public void IconNewRefresh()
	{
		IconNewAllOff();
		foreach (MailInfo mail in MailManager.instance.GetMails().Values)
		{
			if(NewAlarmManager.instance.Mail.IsNewAlarm(mail.mailUID))
			{
				SetTypeNewIcon( GetRewardMailFilterType( (REWARD_TYPE)mail.rewardType, mail.attachedItemID ), true );
			}
		}
	}
	/// <summary>
	/// WriteMail has no badge, so that value changes nothing.
	/// </summary>
	void SetTypeNewIcon(MailTapType type, bool active)
	{
		switch(type)
		{
		case MailTapType.Medal:
			_MedalNewIcon.SetActive(active);
			break;
		case MailTapType.Crystal:
			_CrystalNewIcon.SetActive(active);
			break;
		case MailTapType.Gold:
			_GoldNewIcon.SetActive(active);
			break;
		case MailTapType.SummonTicket:
			_SummonTickNewIcon.SetActive(active);
			break;
		case MailTapType.Other:
			_OtherNewIcon.SetActive(active);
			break;
		}
	}
	/// <summary>
	/// Clears all five badges so IconNewRefresh can switch on only the categories that still have
	/// new mail.
	/// </summary>
	void IconNewAllOff()
	{
		_MedalNewIcon.SetActive( false );
		_CrystalNewIcon.SetActive( false );
		_GoldNewIcon.SetActive( false );
		_SummonTickNewIcon.SetActive( false );
		_OtherNewIcon.SetActive( false );		
	}
    // 메일 타입.    
    public enum MailTapType
    {
        /// <summary>
        /// The five receive tabs come before WriteMail, and Medal, as value 0, is what _CurrTapType
        /// starts at.
        /// </summary>
        Medal,
        Crystal,
        Gold,
        SummonTicket,
        Other,
        WriteMail,
    }
	
	/// <summary>
	/// Set by MailItemEffectivenessCheckAndSend and read by RequestReceiveItemMailSend, and it
	/// holds its value across the confirmation and hunter-choice popups in between.
	/// </summary>
	long LastReciveRequestMailUID;
}
