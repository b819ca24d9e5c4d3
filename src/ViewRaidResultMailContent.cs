/*
 * Lays out the body of a boss-raid result mail from a BR_REWARD_INFO: the boss title, the rewards
 * the local user earned, the opener with a damage bar, and one cloned row per other joiner. Init
 * destroys the rows from the previous call and looks up child objects once. It then sorts the
 * joiner list in place and places each block vertically, stepping 27 units per reward line and per
 * row. The final height goes to SetBoundArea, which applies it to BoundArea one frame later. In
 * guild mode the opener block shows the guild name with its bar hidden, unless an opener is found
 * among the joiners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// View raid result mail content
/// </summary>
public class ViewRaidResultMailContent : MonoBehaviour
{
	private TextMesh		viewRaidResultMailContent_Text1		= null;
	private TextMesh		viewRaidResultMailContent_Text2		= null;

	private Transform		textHelper							= null;

	private GameObject		fighterItem							= null;

	/// <summary>
	/// Clones of fighterItem made by the last Init, kept so the next Init can destroy them before
	/// building new rows.
	/// </summary>
	private BetterList<GameObject> fighterItemBox				= null;

	GlobalData.RaidBossAttribute raidBoss;

	private TextMesh	openerName;
	private UILabel		openerDamage;
	private UISprite	openerDamageBar;

	private Transform	damegeBarBg;

	/// <summary>
	/// Read once in SettingPrefabs; every opener bar width is computed from this prefab scale, so
	/// repeated Init calls do not compound.
	/// </summary>
	Vector3				damageBarOriginalSize;
	Transform			boundArea;

	Transform			openerTr;
	TextMesh			ViewRaidResultMailContentText3;
	TextMesh			viewRaidResultMailContent_Text4;
	TextMesh			viewRaidResultMailContent_Text5;

	/// <summary>
	/// Makes SettingPrefabs run only on the first Init.
	/// </summary>
	bool				isSettingPrefabs = false;
	bool				isGuildRaid = false;

	void OnDestroy()
	{
		if (fighterItemBox != null)
		{
			fighterItemBox.Release();

			fighterItemBox = null;
		}
	}

	void SettingPrefabs()
	{
		viewRaidResultMailContent_Text1			= transform.FindChild("ViewRaidResultMailContent_Text1").GetComponent<TextMesh>();
		viewRaidResultMailContent_Text2			= transform.FindChild("ViewRaidResultMailContent_Text2").GetComponent<TextMesh>();

		viewRaidResultMailContent_Text4			= transform.FindChild("OpenerTr/ViewRaidResultMailContent_Text4").GetComponent<TextMesh>();
		viewRaidResultMailContent_Text5			= transform.FindChild("ViewRaidResultMailContent_Text5").GetComponent<TextMesh>();

		// textHelper is the same Text5 heading; its position is the anchor the joiner rows are
		// placed from.
		textHelper								= transform.Find("ViewRaidResultMailContent_Text5");

		fighterItem								= transform.Find("FighterItem").gameObject;
		// The template row stays hidden; only its clones are shown.
		fighterItem.SetActive(false);

		openerName								= transform.FindChild("OpenerTr/OpenerName").GetComponent<TextMesh>();
		openerDamage							= transform.FindChild("OpenerTr/OpenerDamage").GetComponent<UILabel>();
		openerDamageBar							= transform.FindChild("OpenerTr/OpenerDamageBar").GetComponent<UISprite>();
		damageBarOriginalSize					= openerDamageBar.transform.localScale;
		damegeBarBg								= transform.FindChild("OpenerTr/DamegeBarBg");
		boundArea								= transform.FindChild("BoundArea");

		openerTr								= transform.FindChild("OpenerTr");
		ViewRaidResultMailContentText3			= transform.FindChild("ViewRaidResultMailContent_Text3").GetComponent<TextMesh>();
	}

	public void Init(BR_REWARD_INFO bossRaidRewardInfo, bool _isGuildRaid = false)
	{
		isGuildRaid = _isGuildRaid;

		// remove
		if (fighterItemBox != null)
		{
			// Destroying the previous clones keeps rows from an earlier mail from stacking under
			// the new ones.
			foreach (GameObject acccessory in fighterItemBox)
			{
				Destroy(acccessory);
			}
			fighterItemBox.Release();
		}

		// allocate
		if (fighterItemBox == null)
		{
			// After Release the same list object is reused; a new one is made only on the first
			// Init.
			fighterItemBox = new BetterList<GameObject>();
		}

		if (GHGlobal.ShowDebugLog) Debug.Log("bossRaidRewardInfo = " + bossRaidRewardInfo);

		if (isSettingPrefabs == false)
		{
			SettingPrefabs();

			isSettingPrefabs = true;
		}
		
		raidBoss	= GlobalData.instance.raidBossAttributeMap[bossRaidRewardInfo.BossID];

		viewRaidResultMailContent_Text1.text = string.Format(GetLoc.Get("ViewRaidResultMailContent_Text1"), GetLoc.Get(raidBoss.Name));
		// Guild mode picks a different closing explanation key.
		ViewRaidResultMailContentText3.text = GetLoc.Get(isGuildRaid ? "길드보스레이드_결과_메일_추가_설명" : "ViewRaidResultMailContent_Text3");
		int rewardCount		= 0;
		string reward		= string.Empty;

		// Sorted by damage, highest first, so a joiner's place in this list, the finder counted,
		// is its damage rank.
		bossRaidRewardInfo.lstJoiner.Sort(new Damage_Comparer());

		// Only the entry whose eidUser matches the local user is read, and the break stops at it;
		// a user missing from the list gets an empty reward text and rewardCount 0.
		foreach (BR_JOINER_INFO item in bossRaidRewardInfo.lstJoiner)
		{
			if (item.eidUser == GHGlobal.instance.userInfo.userUID)
			{
				if (item.IsOpenUser())
				{
					// The open check and the first to fifth damage checks assign reward, while the
					// finish and join checks append after a line break when an earlier check held.
					reward = string.Format(GetLoc.Get("ViewRaidResultMailContent_Text2"), GetLoc.Get("보스 발견 보상"));
					rewardCount++;
				}

				if (item.IsFirstUser())
				{
					reward = string.Format(GetLoc.Get("ViewRaidResultMailContent_Text2"), GetLoc.Get("최고 데미지 보상"));
					rewardCount++;
				}

				if (item.IsSecondUser())
				{
					reward = string.Format(GetLoc.Get("ViewRaidResultMailContent_Text2"), GetLoc.Get("2번째 데미지 보상"));
					rewardCount++;
				}

				if (item.IsThirdUser())
				{
					reward = string.Format(GetLoc.Get("ViewRaidResultMailContent_Text2"), GetLoc.Get("3번째 데미지 보상"));
					rewardCount++;
				}
				
				if (item.IsFOURTHUser())
				{
					reward = string.Format(GetLoc.Get("ViewRaidResultMailContent_Text2"), GetLoc.Get("4번째 데미지 보상"));
					rewardCount++;
				}

				if (item.IsFIFTHUser())
				{
					reward = string.Format(GetLoc.Get("ViewRaidResultMailContent_Text2"), GetLoc.Get("5번째 데미지 보상"));
					rewardCount++;
				}

				if (item.IsFinshUser())
				{
					if (item.IsFirstUser() || item.IsSecondUser() || item.IsThirdUser() || item.IsFOURTHUser() || item.IsFIFTHUser())
					{
						reward += "\n";
					}

					reward += string.Format(GetLoc.Get("ViewRaidResultMailContent_Text2"), GetLoc.Get("마지막 타격 보상"));
					rewardCount++;
				}

				if (item.IsJoinUser())
				{
					if (item.IsOpenUser() || item.IsFirstUser() || item.IsSecondUser() || item.IsThirdUser() || item.IsFOURTHUser() || item.IsFIFTHUser() || item.IsFinshUser())
					{
						reward += "\n";
					}

					reward += string.Format(GetLoc.Get("ViewRaidResultMailContent_Text2"), GetLoc.Get("참여보상"));
					rewardCount++;
				}

				break;
			}
		}
		viewRaidResultMailContent_Text2.text = reward;
		// The heading moves down 27 units per reward line from -180; two rewards put it at -180 -
		// 54 = -234.
		textHelper.localPosition				= new Vector3(0, -180 + (-27 * rewardCount), 0);

		int attackerCount				= 0;

		if (isGuildRaid)
		{
			viewRaidResultMailContent_Text4.text = GetLoc.Get("_소환길드");
			viewRaidResultMailContent_Text5.text = GetLoc.Get("_함께한길드원들");

			openerName.text = GuildManager.instance.UserGuildInfo.strGuildName;
			damegeBarBg.gameObject.SetActive(false);
			openerDamageBar.gameObject.SetActive(false);
		}
		else
		{
			viewRaidResultMailContent_Text4.text = GetLoc.Get("ViewRaidResultMailContent_Text4");
			viewRaidResultMailContent_Text5.text = GetLoc.Get("ViewRaidResultMailContent_Text5");
		}

		// Cleared first, so the damage label stays empty when no joiner is the opener.
		openerDamage.text				= string.Empty;

		foreach (BR_JOINER_INFO item in bossRaidRewardInfo.lstJoiner)
		{
			// The opener fills the fixed opener block instead of a row, so it adds nothing to
			// attackerCount.
			if (item.IsOpenUser())
			{
				openerName.text			= string.Format("<color=#00d2ff>{0}</color>", item.strNickname);
				openerDamage.text		= string.Format("{0:n0}", item.nDamagedBossHP);

				GHLocalize lz			= openerDamage.transform.GetComponent<GHLocalize>();
				if (lz != null) lz.key	= openerDamage.text;

				// Clamp damage to the boss max HP
				float attackDamage		= item.nDamagedBossHP <= bossRaidRewardInfo.BossMaxHP ? item.nDamagedBossHP : bossRaidRewardInfo.BossMaxHP;

				damegeBarBg.gameObject.SetActive(true);
				openerDamageBar.gameObject.SetActive(true);
				// Width is damage over max HP times the prefab width: 3,000 of 10,000 HP on a
				// 200-wide bar gives 60; the clamp above keeps the ratio at most 1.
				openerDamageBar.transform.localScale	= new Vector3(attackDamage / bossRaidRewardInfo.BossMaxHP * damageBarOriginalSize.x, damageBarOriginalSize.y, 1);
			}
			else
			{
				GameObject fighterItemObject			= (GameObject)TG.Instantiate(fighterItem);
				fighterItemBox.Add(fighterItemObject);

				fighterItemObject.transform.parent		= transform;
				// Rows start 25 units under the heading and step down 27 each. The count is raised
				// after placing, so the first row sits at offset zero.
				fighterItemObject.transform.localPosition = new Vector3(0, textHelper.localPosition.y - 25 - (27 * attackerCount), 0);
				fighterItemObject.transform.localScale	= Vector3.one;
				attackerCount++;
				
				// The rank is the index in the sorted list plus one, so the opener's slot still
				// counts: if the opener dealt the most damage, the first row shows rank 2.
				SetDamageInfo(fighterItemObject, bossRaidRewardInfo.lstJoiner.IndexOf(item) + 1, item, bossRaidRewardInfo.BossMaxHP);

				fighterItemObject.SetActive(true);
			}
		}

		int addYPos = 0;
		// With the opener as the only joiner there are no rows, so the joiner heading is hidden,
		// and addYPos of 40 lifts the closing text and adds 40 to the bound height.
		if (bossRaidRewardInfo.lstJoiner.Count == 1 && bossRaidRewardInfo.lstJoiner[0].IsOpenUser())
		{
			textHelper.gameObject.SetActive(false);
			addYPos = 40;
		}
		else
		{
			textHelper.gameObject.SetActive(true);
		}
		
		// The opener block sits 70 units above the joiner heading, and both move down 27 per
		// reward line.
		openerTr.localPosition			= new Vector3(0, -110 + (-27 * rewardCount), 0);
		// Example: 2 reward lines, 3 rows and addYPos 0 give -81 - 54 - 230 = -365.
		ViewRaidResultMailContentText3.transform.localPosition = new Vector3(0, (-27 * attackerCount) + (-27 * rewardCount) + addYPos - 230);

		Debug.Log(string.Format("attackerCount = {0}, rewardCount = {1}, addYPos = {2}, ViewRaidResultMailContentText3.localPosition.y = {3}", attackerCount, rewardCount, addYPos, ViewRaidResultMailContentText3.transform.localPosition.y));

		StagePropertie.RegisteUnload(this);

		// Height grows from 450 by 27 per row and per reward line: the example above gives 450 +
		// 81 + 54 = 585.
		StartCoroutine(SetBoundArea(new Vector3(450, 450 + (27 * attackerCount) + (27 * rewardCount) + addYPos, 1)));
	}

	/// <summary>
	/// Waiting one frame lets this scale land after ViewRaidResultMail.Init sets BoundArea to 450
	/// by 500 in the same frame.
	/// </summary>
	IEnumerator SetBoundArea(Vector3 ColliderScail)
	{
		yield return null;
		boundArea.localScale = ColliderScail;
	}

	/// <summary>
	/// Fills one cloned row. The local user's own row, matched by nickname, uses a different rank
	/// format key. The damage bar is scaled like the opener's but without the clamp.
	/// </summary>
	void SetDamageInfo(GameObject go, int rank, BR_JOINER_INFO item, int bossMaxHP)
	{
		TextMesh rankName		= go.transform.FindChild("RankName").GetComponent<TextMesh>();
		UILabel damage			= go.transform.FindChild("Damage").GetComponent<UILabel>();
		
		GHLocalize lz			= damage.transform.GetComponent<GHLocalize>();

		UISprite damageBar = go.transform.FindChild("DamageBar").GetComponent<UISprite>();
		
		// Each row is a fresh clone, so this is the template's bar scale and serves as the full
		// width.
		Vector3 barInitSize		= damageBar.transform.localScale;

		UISprite bonusIcon1		= go.transform.FindChild("BonusIcon1").GetComponent<UISprite>();
		UISprite bonusIcon2		= go.transform.FindChild("BonusIcon2").GetComponent<UISprite>();

		bonusIcon1.enabled		= false;
		bonusIcon2.enabled		= false;

		if (item.strNickname == GHGlobal.instance.userInfo.nickName)
		{
			rankName.text		= string.Format(GetLoc.Get("ViewRaidResultMailContents_RankName"), rank, item.strNickname);
		}
		else
		{
			rankName.text		= string.Format(GetLoc.Get("ViewRaidResultMailContents_RankName_2"), rank, item.strNickname);
		}
		
		damage.text				= string.Format("{0:n0}", item.nDamagedBossHP);
		if (lz != null) lz.key	= damage.text;

		damageBar.transform.localScale		= new Vector3(item.nDamagedBossHP / (float)bossMaxHP * barInitSize.x, barInitSize.y, 1);

		// A last-hit joiner gets iconFin in the first slot and icon1st in the second if it also
		// has top damage; otherwise a top-damage joiner gets icon1st in the first slot.
		if (item.IsFinshUser())
		{
			bonusIcon1.enabled	= true;
			bonusIcon1.spriteName = "iconFin";

			if (item.IsFirstUser())
			{
				bonusIcon2.enabled = true;
				bonusIcon2.spriteName = "icon1st"; ;
			}
		}
		else if (item.IsFirstUser())
		{
			bonusIcon1.enabled	= true ;
			bonusIcon1.spriteName = "icon1st";
		}
	}

	/// <summary>Setting on / off rewards</summary>
	/// <param name="rewardItem">Reward item prefab</param>
	/// <param name="mailUID">Mail id</param>
	void SetItemInfo(GameObject rewardItem, long mailUID)
	{
		if (GHGlobal.ShowDebugLog) Debug.Log("mailUID = " + mailUID);

		UILabel itemCount	= rewardItem.transform.FindChild("ItemCount").GetComponent<UILabel>();
		UITexture itemIcon	= rewardItem.transform.FindChild("ItemIcon").GetComponent<UITexture>();
		itemCount.text		= string.Empty;

		// Every mail is scanned with no break; when none matches, the only change is the cleared
		// count label.
		foreach (Server.MailInfo mailInfo in MailManager.instance.GetMails().Values)
		{
			if (mailInfo.mailUID == mailUID)
			{
				switch (mailInfo.rewardType)
				{
					case (int)RewardType.ITEM:
						{
							int itemId = mailInfo.attachedItemID;
							GlobalData.NormalItemAttribute itemAttribute = GlobalData.instance.itemAttributesMap[itemId];
							BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, itemAttribute.IconIndex));
							break;
						}
					case (int)RewardType.RUNE:
						{
							GlobalData.RuneInfoAttribute runeAttribute = GlobalData.instance.runeInfoAttributeMap[mailInfo.attachedItemID];
							BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, runeAttribute.IconIndex));

							BoxCollider boxCollider			= itemIcon.gameObject.AddComponent<BoxCollider>();
							boxCollider.center				= new Vector3(0, 0, -50);

							RuneIconInfo runeIconInfo		= itemIcon.gameObject.AddComponent<RuneIconInfo>();
							runeIconInfo.RuneID				= mailInfo.attachedItemID;

							// Two GHButtonMessage components send MessageShowRuneSimpleInfo on
							// press and MessageHideRuneInfo on release to the icon itself, where
							// RuneIconInfo carries the rune ID.
							GHButtonMessage buttonMessage	= itemIcon.gameObject.AddComponent<GHButtonMessage>();
							buttonMessage.target			= itemIcon.gameObject;
							buttonMessage.functionName		= "MessageShowRuneSimpleInfo";
							buttonMessage.trigger			= UIButtonMessage.Trigger.OnPress;

							GHButtonMessage hideMessage		= itemIcon.gameObject.AddComponent<GHButtonMessage>();
							hideMessage.target				= itemIcon.gameObject;
							hideMessage.functionName		= "MessageHideRuneInfo";
							hideMessage.trigger				= UIButtonMessage.Trigger.OnRelease;

							break;
						}
					case (int)RewardType.RAID_TICKET:
						{
							BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, "iconRaidpoint"));
							break;
						}
					case (int)RewardType.GOLD:
						{
							BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, "IconGold"));
							break;
						}
					default:
						{
							Debug.LogWarning("Invalid rewardType : " + mailInfo.rewardType);
							break;
						}
				}

				// The count shows only above 1, so a single item shows no number.
				if (mailInfo.nRewardAdditionalInfo > 1)
				{
					itemCount.text = mailInfo.nRewardAdditionalInfo.ToString(); ;
				}
			}
		}
		rewardItem.SetActive(true);
	}

	/// <summary>
	/// Orders joiners by nDamagedBossHP, highest first, so 900 comes before 500; equal damage
	/// compares as 0, which leaves the order of tied joiners to the sort.
	/// </summary>
	private class Damage_Comparer : IComparer<BR_JOINER_INFO>
	{
		public int Compare(BR_JOINER_INFO param1, BR_JOINER_INFO param2)
		{
			if (param1.nDamagedBossHP == param2.nDamagedBossHP)
			{
				return 0;
			}
			else if (param1.nDamagedBossHP > param2.nDamagedBossHP)
			{
				return -1;
			}

			return 1;
		}
	}
}
