/*
 * Renders one entry of a guild search result and drives the join or cancel-join request for it.
 * init fills the labels from a FINDED_GUILD_INFO. It also picks the join button's text,
 * clickability and handler from the player's guild state in GuildManager. SetButtonState points
 * the button's functionName at MessageJoinGuild or MessageCancleJoinGuild, or blanks it. Each
 * handler opens a modal confirm and, on Yes, sends the server request, updates GuildManager and
 * calls FindGuild.instance.RefreshItems so the rows are redrawn.
 */
using UnityEngine;
using static Server.MsgStruct;

/// <summary>
/// Guild List Dragable box class.
/// </summary>
public class GuildListItem: MonoBehaviour
{
	/// <summary>
	/// Drag component on this row; init sets its enabled state from the isDraggable argument.
	/// </summary>
	UIDragCamera _uiDraggableCamera = null;

	TextMesh _txtGuildName;
	TextMesh _txtGuildMaster;
	TextMesh _txtMemberCount;
	TextMesh _txtGuildLevel;
	TextMesh _txtJoinGuild;
	UIButtonMessage _uiButtonMessage;
	UISprite _JoinBtnBackground;

	/// <summary>
	/// Row's guild data, kept from init so the click handlers can send its eidGuild and name.
	/// </summary>
	FINDED_GUILD_INFO _GuildInfo;

	/// <summary>
	/// Guards InitPrefabs so the child lookups run once per instance even when init is called
	/// again.
	/// </summary>
	bool isInitPrefabs = false;

	/// <summary>
	/// Every cached field below depends on these fixed child paths existing under this row.
	/// </summary>
	void InitPrefabs()
	{	
		if( isInitPrefabs == false )
		{
			_txtGuildName = transform.FindChild("GuildName").GetComponent<TextMesh>();
			_txtGuildMaster = transform.FindChild("GuildMaster").GetComponent<TextMesh>();
			_txtMemberCount = transform.FindChild("MemberCount/MemberCount").GetComponent<TextMesh>();
			_txtGuildLevel = transform.FindChild("Level/GuildLevel").GetComponent<TextMesh>();
			_txtJoinGuild = transform.FindChild("BtnJoinGuild/Text").GetComponent<TextMesh>();
			_uiButtonMessage = transform.FindChild("BtnJoinGuild").GetComponent<UIButtonMessage>();
			_JoinBtnBackground = transform.FindChild("BtnJoinGuild/Background").GetComponent<UISprite>();
			isInitPrefabs = true;
		}
	}

	/// <summary>
	/// Calls InitPrefabs first because every later line writes into the cached components.
	/// </summary>
	public void init(FINDED_GUILD_INFO item, bool isDraggable = true)
	{
		InitPrefabs();

		_GuildInfo = item;

		// Marks the player's own guild row: it is drawn in yellow and, while a join request is
		// pending, it is the only row with an active cancel button.
		bool isMyGuild = (GuildManager.instance.UserGuildInfo.eidGuild == item.eidGuild);

		_uiDraggableCamera = base.gameObject.GetComponent<UIDragCamera>();
		_uiDraggableCamera.enabled = isDraggable;

		_txtGuildName.text = item.strGuildName;
		_txtGuildName.color = (isMyGuild == true) ? Color.yellow : Color.white;

		_txtGuildMaster.text = item.strMasterNickname;
		_txtGuildLevel.text = item.nGuildLev.ToString();
		_txtMemberCount.text = string.Format("{0} / {1}", item.nNowMemberCount, item.nMaxMemberCount );

		// Button cases: a pending application gives the cancel handler on the own row and a
		// disabled button elsewhere; no guild gives the join handler unless the guild is full; any
		// other state disables the button.
		if(GuildManager.instance.UserGuildInfo.nState == (int)GUILD_STATE_KIND.ApplyJoin )	// 길드 가입 신청중
		{
			if( isMyGuild == true )
			{
				SetButtonState(GetLoc.Get("가입 취소"),true,"MessageCancleJoinGuild");
			}
			else
			{
				SetButtonState(GetLoc.Get("가입 신청"),false,string.Empty);
			}
			
		}
		else if(GuildManager.instance.UserGuildInfo.nState == (int)GUILD_STATE_KIND.None) // 길드가 없다  ( 가입신청 / 불가능 )
		{
			// The full check uses >=, so 20 of 20 members gives a disabled button, while 19 of 20
			// enables MessageJoinGuild.
			if( _GuildInfo.nNowMemberCount >= _GuildInfo.nMaxMemberCount )
			{
				SetButtonState(GetLoc.Get("가입 불가"),false,string.Empty);
			}
			else
			{
				SetButtonState(GetLoc.Get("가입 신청"),true,"MessageJoinGuild");
			}
		}
		else
		{
			SetButtonState(GetLoc.Get("가입 신청"),false,string.Empty);
		}
	}

	/// <summary>
	/// Disabling the collider is what stops clicks; the grey colors only show that state, and an
	/// empty functionName leaves no handler bound.
	/// </summary>
	void SetButtonState(string btnText, bool colliderEnable, string functionName)
	{
		_txtJoinGuild.text = btnText;
		_uiButtonMessage.functionName = functionName;
		_uiButtonMessage.GetComponent<Collider>().enabled = colliderEnable;
		
		if( colliderEnable == false )
		{
			_txtJoinGuild.color = UIColor.gray150;
			_JoinBtnBackground.color = UIColor.inactiveBtnText;
		}
		else
		{
			_txtJoinGuild.color = UIColor.white;
			_JoinBtnBackground.color = UIColor.white;
		}
	}
	
	/// <summary>
	/// Opens the other-guild info view in GuildWindow for this row's guild id.
	/// </summary>
	void MessagePreviewGuild()
	{
		GuildWindow.instance.MessageOtherGuildInfo(_GuildInfo.eidGuild);
	}

	/// <summary>
	/// Asks for confirmation using the row's displayed guild name; on Yes it sends the cancel
	/// request, and the response callback clears the player's guild state before the list is
	/// refreshed.
	/// </summary>
	void MessageCancleJoinGuild()
	{
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI( (ConfirmUI.QueryType queryType) => {

				if( queryType == ConfirmUI.QueryType.Yes )
				{
					ServerMessage.instance.CancleRequestJoinGuild(Definition.Protocol.CGNETMESSAGE_RESULT_CANCEL_REQUEST_JOIN_GUILD, (byte[] rByte) => { 
					
						// SetNoGuild must come before RefreshItems, since init on any redrawn row
						// reads the player's guild state to choose its button.
						GuildManager.instance.SetNoGuild();

						FindGuild.instance.RefreshItems();

					});

				}
			},
			GetLoc.Get("길드가입취소하기_타이틀") , 
			string.Format(GetLoc.Get("길드가입취소하기_내용"), _txtGuildName.text), 
			Modalable.ModalType.Modal);
	}
	
	public void MessageJoinGuild()
	{
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(JoinGuildCB,
			GetLoc.Get("길드참여요청하기_타이틀") , 
			string.Format(GetLoc.Get("길드참여요청하기_내용"), _txtGuildName.text), 
			Modalable.ModalType.Modal);
	}
	
	/// <summary>
	/// Only a Yes answer sends the request; any other answer does nothing here.
	/// </summary>
	void JoinGuildCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes) 
		{
			ServerMessage.instance.RequestJoinGuild( _GuildInfo.eidGuild, Definition.Protocol.CGNETMESSAGE_RESULT_REQUEST_JOIN_GUILD, RequestJoinGuildCB );
		}
	}
	
	/// <summary>
	/// Stores the pending state with this row's name and the guild id from the packet, then fetches
	/// that guild's info, whose callback fills MyGuildInfo and refreshes the list. The completion
	/// dialog is shown right away, without waiting for that second reply.
	/// </summary>
	void RequestJoinGuildCB(byte[] byteData)
	{
		Server.MsgStruct.SMESSAGE_RESULT_REQUEST_JOIN_GUILD packet = new Server.MsgStruct.SMESSAGE_RESULT_REQUEST_JOIN_GUILD( byteData );

		GuildManager.instance.UserGuildInfo.SetState_GuildRequest( _GuildInfo.strGuildName, packet.eidGuild );

		ServerMessage.instance.RequestGuildInfo(packet.eidGuild,
		                                        Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_INFO,
		(byte[] rByte)=>
		{
			GuildManager.instance.MyGuildInfo = new SMESSAGE_RESULT_GUILD_INFO( rByte );

			FindGuild.instance.RefreshItems();
		});
		
		if( GHGlobal.ShowDebugLog )
			Debug.Log("Request join guild Complete : " + packet.eidGuild );

		ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("길드참여요청완료_타이틀"), GetLoc.Get("길드참여요청완료_내용"), Modalable.ModalType.Modal );

	}
}
