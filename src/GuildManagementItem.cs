/*
 * Draws one guild member row with the member's guardian portrait, level and skill level, and
 * offers accept and refuse buttons on join requests. Init caches child parts once, applies the
 * drag flag to both the drag component and the collider, then RefreshUI fills the row. Accepting
 * confirms, sends AllowJoinRequest, promotes the entry to Member, raises the guild count, and
 * reruns GuildManagement.Init and GuildChangeClass.Init. Refusing confirms, sends a refusal for
 * this user id, removes the entry from MyGuildMember and rebuilds the GuildManagement list.
 */
using UnityEngine;
using static Server.MsgStruct;

/// <summary>
/// Guild management item box
/// </summary>
public class GuildManagementItem :MonoBehaviour
{
	UIDragCamera _uIDraggableCamera;
	TextMesh _PlayerName;
	GameObject _btnAccept;
	GameObject _buttonDelete;

	UITexture _GuarduanIconM;
	GameObject _StarGradeGroup;
	UISprite _FaceRect;
	UISprite _LevelBg;
	UILabel _GuardianLevel;
	UILabel _GuardianSkillLevel;
	
	/// <summary>
	/// Member shown by this row; its eidUser identifies the user in both server requests and the
	/// local lookups.
	/// </summary>
	GUILD_MEMBER_INFO _MemberInfo;
	
	/// <summary>
	/// Keeps SettingPrefabs to one pass, which also stops a second UITexture from being added to
	/// GuardianIconM.
	/// </summary>
	bool initPrefab = false;
	
	private void SettingPrefabs()
	{
		if( initPrefab == false )
		{
			_PlayerName = transform.FindChild("PlayerName").GetComponent<TextMesh>();
			_btnAccept = transform.FindChild("BtnAccept").gameObject;
			_buttonDelete = transform.FindChild("ButtonDelete").gameObject;
			_uIDraggableCamera = gameObject.GetComponent<UIDragCamera>();
			
			GameObject go = transform.FindChild("GuardianIconM").gameObject;
			// The texture component is added here rather than found, and it starts disabled.
			_GuarduanIconM = go.AddComponent<UITexture>();
			_GuarduanIconM.enabled = false;
			
			_StarGradeGroup = transform.FindChild("StarGradeGroup").gameObject;
			_FaceRect = transform.FindChild("faceRect").GetComponent<UISprite>();
			_LevelBg = transform.FindChild("LevelBg").GetComponent<UISprite>();
			_GuardianLevel = transform.FindChild("GuardianLevel").GetComponent<UILabel>();
			_GuardianSkillLevel = transform.FindChild("GuardianSkillLevel").GetComponent<UILabel>();

			initPrefab = true;
		}
	}
	
	
	public void Init(GUILD_MEMBER_INFO item, bool isDraggable = true)
	{
		SettingPrefabs();
		
		_MemberInfo = item;
		
		_uIDraggableCamera.enabled = isDraggable;
		// The collider follows the drag flag too, so when the list is not draggable the row's own
		// collider takes no hits.
		GetComponent<Collider>().enabled = isDraggable;
		RefreshUI();
	}
	
	void RefreshUI()
	{
		_PlayerName.text = _MemberInfo.strNickname;
		
		GlobalData.MonsterAttribute monsterAttribute = GlobalData.GetMonsterAttributeByGuardianID(_MemberInfo.nGuardianID);
		GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(_MemberInfo.nGuardianID);
		
		GHGlobal.instance.SetGuardianBoxEtcInfo(_FaceRect, guardianAttribute, _StarGradeGroup, _MemberInfo.nGuardianAwakeLev, 0);
		GHGlobal.ChangeLevelBgColor(ref guardianAttribute, ref _LevelBg);
		_GuardianLevel.text = string.Format("Lv {0}", _MemberInfo.nGuardianLev );
		// Skill level is shown as an offset from 1: level 3 shows "+2", and level 1 or lower shows
		// nothing.
		if( _MemberInfo.nGuardianSkillLev > 1 )
		{
			_GuardianSkillLevel.text = string.Format("+{0}", (_MemberInfo.nGuardianSkillLev - 1) );
		}
		else
		{
			_GuardianSkillLevel.text = string.Empty;
		}
		
		// Buttons are hidden first, so a row shows them only when the viewer is an operator and
		// the member is a join requester.
		SetButtonUI( false );
		
		if(GuildManager.instance.isClassOperator() == true && 
		   _MemberInfo.nGuildMemberClass == (int)GUILD_CLASS_KIND.JoinRequester)
			SetButtonUI(true);
		
		// The icon load runs as a coroutine on BundleManager, so it is tied to that object's
		// lifetime rather than this row's.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_GuarduanIconM, monsterAttribute.IconIndex));
	}
	
	private void SetButtonUI( bool b )
	{
		_btnAccept.SetActive( b );
		_buttonDelete.SetActive( b );
	}
	
	void MessageAccept()
	{
		Debug.Log("MessageAccept");
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(AcceptCB, 
		                                                                         GetLoc.Get("길드참여수락하기_타이틀") , 
		                                                                         string.Format(GetLoc.Get("길드참여수락하기_내용"), _PlayerName.text), 
		                                                                         Modalable.ModalType.Modal);
	}
	
	void AcceptCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes) 
		{
			ServerMessage.instance.AllowJoinRequest( _MemberInfo.eidUser, Definition.Protocol.CGNETMESSAGE_RESULT_ALLOW_JOIN_GUILD, AllowJoinRequestCB );
		}
	}
	
	/// <summary>
	/// Updates the shared MyGuildMember entry and the guild count before GuildManagement.Init
	/// rereads them for the count label and the list.
	/// </summary>
	void AllowJoinRequestCB(byte[] byteData)
	{
		GUILD_MEMBER_INFO acceptUser = GuildManager.instance.MyGuildMember.Find( ( GUILD_MEMBER_INFO x ) => x.eidUser == this._MemberInfo.eidUser );
		acceptUser.nGuildMemberClass = (int)GUILD_CLASS_KIND.Member;
		GuildManager.instance.MyGuildInfo.nNowMemberCount ++;

		GuildManagement.instance.Init();
		
		GuildChangeClass.instance.Init();

		ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("길드참여수락완료_타이틀"), GetLoc.Get("길드참여수락완료_내용"), Modalable.ModalType.Modal );
	}
	
	void MessageDelete()
	{
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(RefuseJoinRequestCB, 
		                                                                         GetLoc.Get("길드참여요청거절하기_타이틀") , 
		                                                                         string.Format(GetLoc.Get("길드참여요청거절하기_내용"), _PlayerName.text), 
		                                                                         Modalable.ModalType.Modal);
	}
	
	void RefuseJoinRequestCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes) 
		{
			ServerMessage.instance.RefuseJoinRequest( 0, _MemberInfo.eidUser, Definition.Protocol.CGNETMESSAGE_RESULT_REFUSE_JOIN_GUILD, RefuseJoinRequestCB );
		}
	}
	
	/// <summary>
	/// Removal happens before RefreshMemberList so the rebuilt list leaves this requester out. The
	/// rebuild destroys this row, but Unity defers Destroy to the end of the frame, so the dialog
	/// below still opens.
	/// </summary>
	void RefuseJoinRequestCB(byte[] byteData)
	{
		if( GHGlobal.ShowDebugLog )
			Debug.Log("Refuse join guild complete!");

		GuildManager.instance.MyGuildMember.Remove( GuildManager.instance.MyGuildMember.Find( (GUILD_MEMBER_INFO x) => x.eidUser == _MemberInfo.eidUser ) );
		GuildManagement.instance.RefreshMemberList();

		ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("길드참여요청거절완료_타이틀"), GetLoc.Get("길드참여요청거절완료_내용"), Modalable.ModalType.Modal );
		
	}

	enum ItemType
	{
		Management,
		JoinRequest
	}
}
