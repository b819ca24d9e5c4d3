/*
 * Offers a single write-mail tab for sending guild mail, with a cap of five sends that resets
 * daily. Init(int, DateTime) stores the sent count and the time it was last reset, and the
 * parameterless Init does nothing until that has happened. Update works out the next reset moment
 * from the stored time and, once it passes, zeros the count and redraws the form. MessageSendMail
 * checks the text and the cap before sending, and cbSendMailResult takes the new count from the
 * server reply. OnEnable and OnDisable register and remove a closer for this window, keyed by its
 * instance ID.
 */
using UnityEngine;
using System;

/// <summary>
/// Settings for the GuildMailUI singleton: its parent path constant, its prefab name, a local
/// position with z of -200, and starting inactive.
/// </summary>
public class GuildMailUIAttribute : GHSingletonAttribute
{
	public override string OrigianlPath 
	{
		get	{ return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; }
	}
	
	public override string PrefabName
	{
		get	{ return "GuildMailUI"; }
	}
	
	public override MessageVector3 LocalPosition 
	{
		get { return new Vector3( 0,0,-200 ); }
	}

	public override bool InitActiveState { get { return false; } }
}

/// <summary>
/// Guild mail UI.
/// </summary>
public class GuildMailUI : GHSingleton<GuildMailUI, GuildMailUIAttribute>
{
	private GameObject m_WriteGroup;		// 쓰기 그룹
	
	private UILabel m_InputContents;		// 쓰기 - 내용
	
	
	private UISprite m_WriteTabBG;
	private MaterialConfig m_WriteTabMaterialConfig;		// mail type tab
	private UILabel m_MailSendCount;
	
	/// <summary>
	/// Mails sent in the current period; the form shows 5 minus this value as the remaining sends.
	/// </summary>
	private int m_nGuildMailCnt = 0;
	/// <summary>
	/// Time the count was last reset; Update derives the next reset from it.
	/// </summary>
	private DateTime m_timeGuildMailCntRefresh;
	
	enum ListType
	{
		WriteMail,
	}
	
	// 메일함 타입
	private ListType m_CurrTapType = 0;
	
	// 캐싱
	private bool m_IsCaching = false;
	
	/// <summary>
	/// False makes Update recompute m_ResetTime; Init and each reset clear it so the next check
	/// uses the new refresh time.
	/// </summary>
	private bool isSettingResetTime = false;
	private DateTime m_ResetTime;
	
	public bool GetIsCaching()
	{
		return m_IsCaching;
	}
	
	void OnEnable()
	{
		// The closer carries this instance ID so OnDisable can remove the same entry, and it uses
		// MessageClose as the action that hides the window.
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = base.transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	private void Update()
	{
		if(m_CurrTapType == ListType.WriteMail)
		{
			DateTime now = GHGlobal.GetCurrentRealDateTime();
			
			if(isSettingResetTime == false)	// 메일 초기화 시/분/초 정하기
			{
				// The next reset is the start of the day after the last refresh. For example,
				// 15:42:10 plus one day, minus 15 h, 42 min and 10 s, gives 00:00:00 on the next
				// day; milliseconds are not cleared.
				m_ResetTime = m_timeGuildMailCntRefresh.AddDays(1d);
				m_ResetTime = m_ResetTime.AddHours(m_ResetTime.Hour * -1);
				m_ResetTime = m_ResetTime.AddMinutes(m_ResetTime.Minute * -1);
				m_ResetTime = m_ResetTime.AddSeconds(m_ResetTime.Second * -1);
				isSettingResetTime = true;
			}
			
			TimeSpan totalBlockTime = m_ResetTime - now;
			
			// Once now reaches the reset time, the count drops to 0, the refresh time becomes now,
			// and the flag is cleared so the next frame computes the following reset.
			if(totalBlockTime.TotalMilliseconds <= 0)
			{
				m_nGuildMailCnt = 0;
				m_timeGuildMailCntRefresh = now;
				ListTypeUISetting(ListType.WriteMail);
				isSettingResetTime = false;
			}
		}
	}
	
	// 프리팹 등록
	private bool IsSettingPrefabs = false;
	private void SettingPrefabs()
	{
		if( IsSettingPrefabs == false )
		{
			// 쓰기
			m_WriteGroup = transform.FindChild("WriteGroup").gameObject;
			m_InputContents = transform.FindChild("WriteGroup/InputContents/Label").GetComponent<UILabel>();
			m_WriteTabBG = transform.Find("TabWrite/BG").GetComponent<UISprite>();
			m_WriteTabMaterialConfig = transform.Find("TabWrite/lblWriteMail").GetComponent<MaterialConfig>();
			
			m_MailSendCount = transform.FindChild("MailSendCount").GetComponent<UILabel>();
			
			IsSettingPrefabs = true;
		}
	}
	
	/// <summary>
	/// Only entry point that sets m_IsCaching; it also clears the reset-time flag so Update
	/// recomputes from the new refresh time.
	/// </summary>
	public void Init(int _nGuildMailCnt, DateTime _timeGuildMailCntRefresh)
	{
		this.m_nGuildMailCnt = _nGuildMailCnt;
		this.m_timeGuildMailCntRefresh = _timeGuildMailCntRefresh;
		this.m_IsCaching = true;
		this.isSettingResetTime = false;
		
		Init();
	}
	
	/// <summary>
	/// Returns at once until the two-argument Init has run. Otherwise it registers for unload,
	/// caches the children, clears both labels and redraws the write tab, which refills the
	/// placeholder because the text is now empty.
	/// </summary>
	public void Init()
	{
		if (m_IsCaching == false)  return;
		
		StagePropertie.RegisteUnload(this, false);
		SettingPrefabs();
		
		m_InputContents.text = string.Empty;
		
		m_MailSendCount.text = string.Empty;
		
		ListTypeUISetting(ListType.WriteMail);
	}
	
	
	// 클릭 처리
	private void ListTypeUISetting(ListType _listType)
	{
		// Hides the write group first so the switch shows only the chosen group.
		m_CurrTapType = _listType;
		m_WriteGroup.SetActive(false);
		
		switch(_listType)
		{
		case ListType.WriteMail:
			MessageTabWrite();
			break;
		}
	}
	
	private void MessageTabWrite()
	{
		m_WriteGroup.SetActive(true);
		SetTabUI(ListType.WriteMail);
		InitWriteMailForm();
	}
	
	// 클릭에 의한 Tab UI 셋팅
	private void SetTabUI(ListType mailBoxType)
	{
		bool isWriteOn = (ListType.WriteMail == mailBoxType);
		
		// Sprite and font color for the active tab; the other pair is used for a deselected tab.
		m_WriteTabBG.spriteName = (isWriteOn ? "BtnTabAActive" : "BtnTabADeactive");
		m_WriteTabMaterialConfig.ChangeFontColor( (isWriteOn ? new Color32(222, 203, 180, 255) : new Color32(253, 177, 24, 255)) );
	}
	
	// 쓰기 초기화
	private void InitWriteMailForm()
	{
		// An empty label gets the placeholder prompt; MessageSendMail compares against the same
		// formatted string to reject an unedited form.
		if( string.IsNullOrEmpty( m_InputContents.text ) == true )
			m_InputContents.text = string.Format("{0}\n({1})", GetLoc.Get("내용을 적어주세요."), GetLoc.Get("메일_최대글자수안내") );
		else		
			m_InputContents.text = m_InputContents.text;

		// Shows remaining sends out of 5; for example, a count of 2 gives the arguments 3 and 5.
		m_MailSendCount.text = string.Format(GetLoc.Get("DAY_MAILSEND_LIMIT"), 5 - m_nGuildMailCnt, 5);
	}
	
	// 메일 요청
	private void MessageSendMail()
	{
		// Rejects empty text or the untouched placeholder, then a count already at 5, each with an
		// error dialog and no request.
		if(m_InputContents.text == string.Empty || m_InputContents.text == null || m_InputContents.text == string.Format("{0}\n({1})", GetLoc.Get("내용을 적어주세요."), GetLoc.Get("메일_최대글자수안내")))
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("내용을 입력해 주세요."), Modalable.ModalType.Modal);
			return;
		}
		else if(m_nGuildMailCnt >= 5)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("입력_오류"), GetLoc.Get("ERROR_REASON_MAX_MAILSEND_COUNT_OVER"), Modalable.ModalType.Modal);
			return;
		}
		
		ServerMessage.instance.SendGuildMailRequest(m_InputContents.text, Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_MAIL_SEND, cbSendMailResult );
	}
	
	// 메일 요청 후 Callback
	private void cbSendMailResult(byte[] receiveByte)
	{
		Server.MsgStruct.SMESSAGE_RESULT_GUILD_MAIL_SEND packet = new Server.MsgStruct.SMESSAGE_RESULT_GUILD_MAIL_SEND(receiveByte);
		
		// A true result means the error dialog was shown, and the count and text stay as they
		// were.
		if( ErrorDefinition.ShowErrorConfirmMessage( packet.nResult, null ) )
		{
			// 에러.
			return;
		}		
		
		// Takes the count from the server rather than adding one locally. It then clears the text
		// so the redraw puts the placeholder back and updates the remaining sends.
		m_nGuildMailCnt = packet.nGuildSendMailCnt;
		ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_전송완료"), GetLoc.Get("GuildMail_송신완료"), Modalable.ModalType.Modal);
		m_InputContents.text = string.Empty;
		ListTypeUISetting(ListType.WriteMail); // 보내기
	}
	
	// 닫기 클릭 처리
	private void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
