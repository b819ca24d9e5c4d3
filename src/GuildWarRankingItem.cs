/*
 * Fills one ranking row, either from a guild's rank entry or from a guild member's record. Both
 * Init overloads look up the labels and turn the zero-based index into an English ordinal. They
 * differ only in the name shown, the score source and whether the point icon appears.
 */
using UnityEngine;

public class GuildWarRankingItem : MonoBehaviour
{
	UILabel _PointLabel;
	UILabel _NumberLabel;
	UILabel _NicknameLabel;
	UISprite _GuildWarPointIcon;

	void SettingPrefab()
	{
		_GuildWarPointIcon	= transform.FindChild("SpriteGroup/pointIcon").GetComponent<UISprite>();
		_PointLabel			= transform.FindChild("SpriteGroup/_PointLabel").GetComponent<UILabel> ();
		_NumberLabel		= transform.FindChild("LabelGroup/_Number").GetComponent<UILabel> ();
		_NicknameLabel		= transform.FindChild("LabelGroup/_Nickname").GetComponent<UILabel> ();
	}
	
	public void Init(GUILDWAR_RANK_INFO _Info, int _Number)
	{
		SettingPrefab ();

		// The index is zero-based, so 0 shows as 1st, 1 as 2nd and 2 as 3rd. Every number from 4
		// up uses th; index 3 shows as 4th.
		_Number++;
		switch(_Number)
		{
			case 1:
				_NumberLabel.text = string.Format("{0}st", _Number);
				break;
			case 2:
				_NumberLabel.text = string.Format("{0}nd", _Number);
				break;
			case 3:
				_NumberLabel.text = string.Format("{0}rd", _Number);
				break;
			default:
				_NumberLabel.text = string.Format("{0}th", _Number);
				break;
		}
		// Guild rows show the guild name and its ELO value as the score, without the point icon.
		_GuildWarPointIcon.enabled = false;
		_NicknameLabel.text = _Info.GuildName;
		
		int score = (int)_Info.ELO; 
		_PointLabel.text	= score.ToString(); 
	}

	public void Init(GUILD_MEMBER_INFO _Info, int _Number)
	{
		SettingPrefab ();
		
		_Number++;
		switch(_Number)
		{
			case 1:
				_NumberLabel.text = string.Format("{0}st", _Number);
				break;
			case 2:
				_NumberLabel.text = string.Format("{0}nd", _Number);
				break;
			case 3:
				_NumberLabel.text = string.Format("{0}rd", _Number);
				break;
			default:
				_NumberLabel.text = string.Format("{0}th", _Number);
				break;
		}
		// Member rows show the nickname and total guild-war score.
		_GuildWarPointIcon.enabled = true;			//길드전 점수 표시
		_NicknameLabel.text = _Info.strNickname;
		
		int score = _Info.nGuildWarTotalScore; 
		_PointLabel.text	= score.ToString(); 
	}
}
