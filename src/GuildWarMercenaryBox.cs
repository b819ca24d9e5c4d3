/*
 * Builds one row of a guild-war mercenary list. Init looks up its child widgets, spawns a guardian
 * box under the GuardianBox child, and fills in the member's nickname, localized guild rank and
 * guardian name. A tap on a row that is not the local player's own goes through every box in the
 * GuildWarCamp_OtherMercenary list, lighting only this one and passing its guardian data to that
 * owner. The spawned guardian box is destroyed with the row, and ChangeMyGeneralBox can later
 * reload it with the player's own chosen mercenary.
 */
using UnityEngine;

public class GuildWarMercenaryBox : MonoBehaviour
{
	//prefab transform.
	UnityEngine.Transform		m_GuardianBox;

	/// <summary>
	/// Guardian box created by CreateGeneralBox. OnDestroy removes it explicitly, and
	/// ChangeMyGeneralBox reuses it, so Init must run before that call.
	/// </summary>
	GuardianBox_General			m_GeneralBox;

	UILabel						m_PositionName;
	UILabel						m_PlayerName;
	UILabel						m_GuardianName;
	UISlicedSprite				m_Bg;
	UISlicedSprite				m_SelectedBg;

	[HideInInspector]
	public long					playerEid;
	[HideInInspector]
	public long					guardianEid; 
	GUILD_MEMBER_INFO			guildMemberInfo;
	GUILDWAR_GUARDIAN			mercenaryInfo;

	/// <summary>
	/// Set by Init when the row's player is the local user. Such rows ignore clicks and so never
	/// become the selected box.
	/// </summary>
	bool isMine = false;

	void OnDestroy()
	{
		// Null when Init never ran or the box is already gone; Unity's bool conversion covers both
		// cases.
		if(m_GeneralBox)
		{
			GameObject.Destroy(m_GeneralBox.gameObject);
		}
	}

	//prefab set
	void SettingPrefab()
	{	
		m_GuardianBox				= transform.FindChild("GuardianBox");
		// Every child must exist under these names; a missing one makes GetComponent throw and
		// Init stops partway.
		m_PositionName				= transform.FindChild("PositionName").GetComponent<UILabel>();
		m_PlayerName				= transform.FindChild("PlayerName").GetComponent<UILabel>();
		m_GuardianName				= transform.FindChild("GuardianName").GetComponent<UILabel>();
		m_Bg						= transform.FindChild("Bg").GetComponent<UISlicedSprite>();
		m_SelectedBg				= transform.FindChild("SelectedBg").GetComponent<UISlicedSprite>();
	}

	/// <summary>
	/// _id is the owning player's eid and is later compared with the local user's UID. _info
	/// supplies the guardian eid and the cid used for the name lookup.
	/// </summary>
	public void Init(long _id, GUILDWAR_GUARDIAN _info, GUILD_MEMBER_INFO _member)
	{
		mercenaryInfo				= _info;
		playerEid					= _id;
		guardianEid					= mercenaryInfo.eid;
		guildMemberInfo				= _member;

		// Must come first, since every widget field is null until it runs.
		SettingPrefab();

		CreateGeneralBox(mercenaryInfo);
		m_PlayerName.text			= guildMemberInfo.strNickname;
		// Only the three listed classes set the label; any other value leaves the prefab's text in
		// place.
		switch((GUILD_MEMBER_CLASS)guildMemberInfo.nGuildMemberClass)
		{
			case GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_MASTER:
				m_PositionName.text = GetLoc.Get("GUILD_MEMBER_CLASS_MASTER");
				break;
			case GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_SUBMASTER:
				m_PositionName.text = GetLoc.Get("GUILD_MEMBER_CLASS_SUBMASTER");
				break;
			case GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_NORMAL:
				m_PositionName.text = GetLoc.Get("GUILD_MEMBER_CLASS_NORMAL");
				break;
		}
		// Cleared first so the label stays blank when either lookup below fails.
		m_GuardianName.text			= string.Empty;

		// The guardian cid maps to a base ID, which is the key into monsterAttributeMap for the
		// localized name.
		GlobalData.GuardianAttribute atb = GlobalData.GetGuardianAttributeByGuardianID(mercenaryInfo.cid); 
		if(atb != null)
		{
			int Guardian_cid = atb.GuardianBaseID;
			if(GlobalData.instance.monsterAttributeMap.ContainsKey(Guardian_cid))
			{
				m_GuardianName.text = GetLoc.Get(GlobalData.instance.monsterAttributeMap[Guardian_cid].Name); 
			}
		}

		// The player's own row gets a dimmed background, and isMine makes it ignore clicks.
		if(playerEid == GHGlobal.instance.userInfo.userUID)
		{
			m_Bg.color = UIColor.DeactiveFriendBox;
			isMine = true;
		}
	}

	void OnClick()
	{
		if(!isMine)
		{
			PlaySelectBox();
		}
	}

	void PlaySelectBox()
	{
		// Boxes are compared by reference, so this box is lit and every other box in the shared
		// list is cleared.
		if(GuildWarCamp_OtherMercenary.instance.guildMemberMercenaryItemBoxs != null)
		{
			foreach(GuildWarMercenaryBox mercenary in GuildWarCamp_OtherMercenary.instance.guildMemberMercenaryItemBoxs)
			{
				if(mercenary == this)
				{
					mercenary.SelectBox(true);
				}
				else
				{
					mercenary.SelectBox(false);
				}
			}
		}
	}

	public void SelectBox(bool _isB)
	{
		// Deselecting only hides the background. Only selecting notifies the camp owner with this
		// row's guardian data.
		m_SelectedBg.enabled = _isB;
		if(_isB)
		{
			GuildWarCamp_OtherMercenary.instance.SelectFriendMercenaryBox(mercenaryInfo);
		}
	}

	void CreateGeneralBox(GUILDWAR_GUARDIAN _info)
	{
		// Spawned at the origin of the GuardianBox child. Its colliders are turned off right
		// after, so the inner box does not take clicks itself.
		GameObject generalBox = GHGlobal.instance.CreateGuardianBoxGeneral_GuildwarCampInfo(m_GuardianBox, new Vector3(0.0f, 0.0f, 0.0f), _info);
		m_GeneralBox = generalBox.GetComponent<GuardianBox_General>();
		m_GeneralBox.AllOffCollider();
	}

	public void ChangeMyGeneralBox()
	{
		// Looks up the local player's chosen guild-war mercenary by UID, reloads the existing box
		// with it, turns its colliders off again and shows the row.
		Client.GuardianInfo myGeneral = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.myGuildWarMercenary);
		m_GeneralBox.init(myGeneral, MyGuardianList.SortType.None,
		                         true, new Boxinterface.BoxBasicInfo(),
		                         GuardianBox_General.BoxGroupType.eReStarGroup, 0.0f);
		m_GeneralBox.AllOffCollider();
		gameObject.SetActive(true);
	}
}
