/*
 * Fills one history row from a battle summary: Init finds its labels and point icons, writes the
 * member position, the one-based row number, nickname, total score, both defender names and the
 * defence count, then enables one point icon per score point in each defence slot. GuildWarHistory
 * calls Init once for each cloned row.
 */
using UnityEngine;

using static Server.MsgStruct;

public class GuildWarHistoryItem : MonoBehaviour
{
	UILabel		_PointLabel;

	UILabel		_Number;
	UILabel		_Position;
	UILabel		_Nickname;

	UILabel		_Defender1;
	UILabel		_Defender2;

	UILabel		_AttackedCount;




	/// <summary>
	/// Five icons per defence slot; SettingPrefab disables all of them before Init enables as many
	/// as the slot's score.
	/// </summary>
	UISprite[]	pointIcon1			= new UISprite[5];
	UISprite[]	pointIcon2			= new UISprite[5];


	void SettingPrefab()
	{
		_PointLabel					= transform.FindChild("SpriteGroup/_PointLabel").GetComponent<UILabel>();

		_Number						= transform.FindChild("LabelGroup/IDGroup/_Number").GetComponent<UILabel>();
		_Position					= transform.FindChild("LabelGroup/IDGroup/_Position").GetComponent<UILabel>();
		_Nickname					= transform.FindChild("LabelGroup/IDGroup/_Nickname").GetComponent<UILabel>();

		_Defender1					= transform.FindChild("LabelGroup/Attack1Group/_Defender1").GetComponent<UILabel>();
		for (int i = 0; i < pointIcon1.Length; i++)
		{
			// Child names are one-based, so index 0 finds "pointIcon1".
			pointIcon1[i]			= transform.FindChild( string.Format("LabelGroup/Attack1Group/pointIcon{0}", i + 1)).GetComponent<UISprite>();
			pointIcon1[i].enabled	= false;
		}


		_Defender2					= transform.FindChild("LabelGroup/Attack2Group/_Defender2").GetComponent<UILabel>();
		for (int i = 0; i < pointIcon2.Length; i++)
		{
			pointIcon2[i]			= transform.FindChild( string.Format("LabelGroup/Attack2Group/pointIcon{0}", i + 1)).GetComponent<UISprite>();
			pointIcon2[i].enabled	= false;
		}

		_AttackedCount				= transform.FindChild("LabelGroup/attackcountGroup/_AttackedCount").GetComponent<UILabel>();
	}


	/// <summary>
	/// _number is the zero-based row index; the row displays it one-based.
	/// </summary>
	public void Init(GuildWarHistory.GUILDWAR_BATTLE_LOG_SUM _battleLog, int _number)
	{
		SettingPrefab();

		// A class value outside the three cases leaves the position text as it is in the prefab.
		switch( (GUILD_MEMBER_CLASS)_battleLog.UserClass )
		{
		case GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_MASTER:		_Position.text = GetLoc.Get("GUILD_MEMBER_CLASS_MASTER");		break;
		case GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_SUBMASTER:	_Position.text = GetLoc.Get("GUILD_MEMBER_CLASS_SUBMASTER");	break;
		case GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_NORMAL:		_Position.text = GetLoc.Get("GUILD_MEMBER_CLASS_NORMAL");		break;
		}

		_Number.text				= (_number + 1).ToString();
		_Nickname.text				= _battleLog.UserName;
		_PointLabel.text			= _battleLog.FullScore.ToString();

		_Defender1.text				= _battleLog.Defence1UserName;
		_Defender2.text				= _battleLog.Defence2UserName;

		_AttackedCount.text			= _battleLog.UserDefenceCount.ToString();

		// A score of -1 or 0 enables no icon; a score of 3 enables pointIcon1[0] to pointIcon1[2],
		// the children named pointIcon1 to pointIcon3.
		if (_battleLog.Defence1GetScore == -1)
		{

		}
		else
		{
			for( int i = 0; i < _battleLog.Defence1GetScore; ++i )
			{
				pointIcon1[i].enabled = true;
			}
		}


		if ( _battleLog.Defence2GetScore == -1 )
		{
		
		}
		else
		{
			for (int i = 0; i < _battleLog.Defence2GetScore; ++i)
			{
				pointIcon2[i].enabled = true;
			}
		}
	}
}
