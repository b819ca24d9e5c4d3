/*
 * Represents one guardian cell in the tactics lists and moves it into or out of the lineup of the
 * panel that its tacticsMode names. InitBanItem shows only a monster icon, while Init and
 * MercenaryInit build a child guardian box from a guardian record. When a box is not selected, a
 * click first runs conflict checks: CheckGuildWarDeck for the ban list and the defender or
 * attacker lineups, and a direct overlap query for mercenaries. The guardian is added only if
 * nothing blocks. When a box is selected, a click removes it, and bottom boxes also forget their
 * guardian. isSelectedBox flips only when the add or remove went through.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildWarDefensiveTacticsListBox : MonoBehaviour {

	/// <summary>
	/// Becomes 0 when a selected bottom box is cleared.
	/// </summary>
	public int monsterID;
	public Client.GuardianInfo guardianInfo;

	public GuildWarManager.GuildWarTacticsMode tacticsMode;

	GameObject guardianGeneralBox;
	UITexture m_GuardianIconTexture;
	private bool isSelectedBox;

	/// <summary>
	/// Bottom boxes are emptied when deselected and lose their monster ID and guardian record;
	/// other boxes keep their content.
	/// </summary>
	private bool isBottomBox;
	private string iconName = string.Empty;

	/// <summary>
	/// Destroys the child box made by Init or MercenaryInit.
	/// </summary>
	public void DestroyBottomGuardianBox()
	{
		Destroy(guardianGeneralBox);
	}

	/// <summary>
	/// Runs the load on GHGlobal.instance, because Unity cannot start a coroutine on an inactive
	/// object; this way the load does not depend on this box being active.
	/// </summary>
	public void DeleteTexture()
	{
		GHGlobal.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_GuardianIconTexture, "emptyGuardian", StagePropertie.AlphaTest));
	}

	public void SetIsSelectedBox(bool _isB)
	{
		isSelectedBox = _isB;
	}

	public bool GetIsBottomBox()
	{
		return isBottomBox;
	}

	public void InitBanItem(int _monsterid, bool _isBottomBox, bool _isSelectedBox, GuildWarManager.GuildWarTacticsMode _modeType)
	{
		tacticsMode = _modeType;

		isBottomBox = _isBottomBox;
		isSelectedBox = _isSelectedBox;

		monsterID = _monsterid;
		

		// A bottom box may be initialized again, so it reuses its UITexture when one exists and
		// adds one only the first time. Other boxes always add one.
		if (!isBottomBox) {
			m_GuardianIconTexture = gameObject.AddComponent<UITexture>();
		}else {
			m_GuardianIconTexture = transform.GetComponent<UITexture>();
			if(m_GuardianIconTexture == null)
			{
				m_GuardianIconTexture = gameObject.AddComponent<UITexture>();
			}
		}

		// The icon name comes from the monster attribute of monsterID, and a coroutine on this
		// object loads it into the texture.
		iconName = GlobalData.instance.monsterAttributeMap[monsterID].IconIndex;
		StartCoroutine(BundleManager.BundleTextureLoad(m_GuardianIconTexture, iconName, StagePropertie.AlphaTest));
	}

	public void Init(Client.GuardianInfo _info, bool _isBottomBox, bool _isSelectedBox, GuildWarManager.GuildWarTacticsMode _modeType) {
		tacticsMode = _modeType;

		isBottomBox = _isBottomBox;
		isSelectedBox = _isSelectedBox;

		monsterID = _info.monsterAttribute.Id;
		guardianInfo = _info;

		// Builds a general guardian box as a child from the record's itemUID, with no box group.
		guardianGeneralBox = GHGlobal.instance.CreateGuardianBoxGeneral(transform, guardianInfo.itemUID, GuardianBox_General.BoxGroupType.eNoneGroup, true); 
	}

	public void MercenaryInit(Client.GuardianInfo _info, bool _isBottomBox, bool _isSelectedBox, GuildWarManager.GuildWarTacticsMode _modeType, GUILDWAR_GUARDIAN _guardian) {
		tacticsMode = _modeType;
		
		isBottomBox = _isBottomBox;
		isSelectedBox = _isSelectedBox;
		
		monsterID = _info.monsterAttribute.Id;
		guardianInfo = _info;
		
		// Builds the box from the GUILDWAR_GUARDIAN record and keeps its GameObject, so
		// DestroyBottomGuardianBox can remove this box too.
		GuardianBox_General tmpGuardianGeneral = GHGlobal.instance.CreateGuardianBoxGeneral_GuildwarDefenderInfo(this.transform, new Vector3(0, 0, -5), _guardian, true, false);
		guardianGeneralBox = tmpGuardianGeneral.gameObject;
	}
	
	/// <summary>
	/// A user click always goes through ClickEvent with isAutoClick false, so the battle locks
	/// below apply to it.
	/// </summary>
	void OnClick() {
		ClickEvent(false);
	}


	public void ClickEvent(bool isAutoClick) {
		// Stays true unless a check blocks the action, and it decides whether the selection flips
		// at the end.
		bool isPleaseChanged = true;

		switch (tacticsMode) {
		case GuildWarManager.GuildWarTacticsMode.BanList:
			if (!isSelectedBox) {
				// CheckGuildWarDeck returns true when the guardian must not be added, and it has
				// already shown the reason by then.
				if (!CheckGuildWarDeck(GuildWarBanList.instance.GetEnteringIDList(), GuildWarManager.GuildWarGuardianType.GuildWar_BanList)) {
					GuildWarBanList.instance.AddGuardianInfo(monsterID, transform.position);
				}else {
					isPleaseChanged = false;
				}
			}else  {
				// Removing a ban always goes through. A bottom box also drops its ID and shows the
				// empty icon.
				GuildWarBanList.instance.DeleteGuardianIDBanList(monsterID);
				if (isBottomBox) {
					monsterID= 0;
					StartCoroutine(BundleManager.BundleTextureLoad(m_GuardianIconTexture, "emptyGuardian", StagePropertie.AlphaTest));
				} 
			}
			break;
		case GuildWarManager.GuildWarTacticsMode.Defender:
			// During the BATTLE schedule state, a user click in the Defender UI type is refused
			// with a message and returns before the flip. Clicks in the Attacker UI type and auto
			// clicks pass.
			if(GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE && !isAutoClick && (GuildWarDefender.uiType == GuildWarDefender.GuildWarDefenderUIType.Defender))
			{
				isPleaseChanged = false;
				GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init( GetLoc.Get ("_GuildWarDontBatchGuardian"), new Vector3(206, -155, 0), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
				return;
			}
			if (!isSelectedBox) {
				GuildWarManager.GuildWarGuardianType _guildWarGuardianType = GuildWarManager.GuildWarGuardianType.GuildWar_Defender;
				// The type is the lineup the guardian joins, checked against the other uses.
				if(GuildWarDefender.uiType == GuildWarDefender.GuildWarDefenderUIType.Attacker)
				{
					_guildWarGuardianType = GuildWarManager.GuildWarGuardianType.GuildWar_Attacker;
				}else {
					_guildWarGuardianType = GuildWarManager.GuildWarGuardianType.GuildWar_Defender;
				}


				if (!CheckGuildWarDeck(GuildWarDefender.instance.GetEnteringIDList(), _guildWarGuardianType)) {
					GuildWarDefender.instance.AddGuardianInfo(guardianInfo, transform);
				}else {
					isPleaseChanged = false;
				}

			}else  {
				// A bottom box also forgets its guardian record and ID. A later click on it is
				// then blocked without a message, because CheckGuildWarDeck finds a guardian ID of
				// 0.
				GuildWarDefender.instance.DeleteGuardianSelectedList(guardianInfo);
				if (isBottomBox) {
					guardianInfo = null;
					monsterID= 0;
				}
			}
			break;
		case GuildWarManager.GuildWarTacticsMode.Camp_MyMercenary:
			// Unlike the Defender case, this lock ignores the UI type, so any user click in the
			// BATTLE state is refused.
			if(GuildWarManager.instance.guildwarScheduleState == GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE && !isAutoClick)
			{
				isPleaseChanged = false;
				GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init( GetLoc.Get ("_GuildWarDontBatchGuardian"), new Vector3(206, -155, 0), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
				return;
			}
			if (!isSelectedBox) {
				// With no record there is nothing to add. The break reaches the flip with
				// isPleaseChanged false, so the selection does not change.
				if (guardianInfo == null) { isPleaseChanged = false; break; }
				// Only placement in other guild war contents is checked here, not duplicates
				// within the mercenary list itself.
				GuildWarManager.GuildWarGuardianType anotherMenuCheck = GuildWarManager.instance.CheckOverLapGuardianFromGuildWar(GuildWarManager.GuildWarGuardianType.GuildWar_Mercenary, guardianInfo.itemUID);
				if( anotherMenuCheck == GuildWarManager.GuildWarGuardianType.None)
				{
					GHSingleton<GuildWarCamp_MyMercenary, GuildWarCamp_MyMercenaryAttribute>.instance.AddGuardianInfo(guardianInfo, transform.position);
				}else {
					ShowShortTimeMessageGuardianOverLapMercenary(anotherMenuCheck);
					isPleaseChanged = false;
				}
				
			}else  {
				GHSingleton<GuildWarCamp_MyMercenary, GuildWarCamp_MyMercenaryAttribute>.instance.DeleteGuardianSelectedList(guardianInfo);
				if (isBottomBox) {
					guardianInfo = null;
					monsterID = 0;
				}
			}
			break;
		}

		if (isPleaseChanged)
			isSelectedBox = !isSelectedBox;
	}

	/// <summary>
	/// Returns true when adding must be blocked. The ban list takes the guardian ID from the
	/// attribute of monsterID, and the other lineups take it from guardianInfo. An ID of 0 blocks
	/// without a message. The scan stops at the first exact match or same-group conflict. For
	/// example, with the list {101, 205} and 205 joining, the exact match shows _GuardianSetOverLap
	/// and the method returns true.
	/// </summary>
	bool CheckGuildWarDeck(List<int> _guardianList, GuildWarManager.GuildWarGuardianType _type)
	{
		bool isShort = false;
		// isFind stays true until an identical ID turns up in the list.
		bool isFind = true;
		bool isSameGuardianCheck = false;

		int tempNum = 0;

		int guardianNum = 0;

		if (_type == GuildWarManager.GuildWarGuardianType.GuildWar_BanList) {
			if(GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID))
				guardianNum = GlobalData.instance.monsterAttributeMap[monsterID].guardianId;
		} else {
			if(guardianInfo != null)
				guardianNum = guardianInfo.guardianID;
		}

		if (guardianNum == 0) return true;

	
		for (int i=0;i<_guardianList.Count;i++) {
			tempNum = _guardianList[i];
			if (tempNum == guardianNum){
				isFind = false;
				break;
			}else {
				bool checkValue = SameGuardianCheckForDeck(tempNum, guardianNum);
				if( checkValue )
				{
					isSameGuardianCheck = true;
					break;
				}
			}
		}

		//다른 전투컨텐츠에 이미 배치되어 있는 길드원인지 체크

		GuildWarManager.GuildWarGuardianType _anotherMenuCheck = GuildWarManager.GuildWarGuardianType.None;
		// The overlap query runs only when the scan found no conflict and the GuildWarInfo
		// singleton exists.
		if(isFind && !isSameGuardianCheck && GHSingleton<GuildWarInfo, GuildWarInfoAttribute>.instance != null)  
		{
			_anotherMenuCheck = GuildWarManager.instance.CheckOverLapGuardianFromGuildWar(_type, guardianInfo.itemUID);
		}

		// The two scan flags can't both be set, and the other-contents query runs only when both
		// are clear, so at most one message shows.
		if (!isFind) {
			isShort = true;
			GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init( GetLoc.Get ("_GuardianSetOverLap"), new Vector3(206, -155, 0), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
		}

		if(isSameGuardianCheck)
		{
			isShort = true;
			GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init( GetLoc.Get ("_GuardianSetOverLap"), new Vector3(206, -155, 0), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
		}

		if(_anotherMenuCheck != GuildWarManager.GuildWarGuardianType.None)
		{
			isShort = true;
			ShowShortTimeMessageGuardianOverLapMercenary(_anotherMenuCheck);
		}

		return isShort;
	}

	/// <summary>
	/// Maps the content the guardian already serves in to its localized message. BanList and any
	/// other type leave the string empty, and the balloon still shows.
	/// </summary>
	void ShowShortTimeMessageGuardianOverLapMercenary(GuildWarManager.GuildWarGuardianType _type)
	{
		string _tmpMargeString = string.Empty;

		switch(_type)
		{
		case GuildWarManager.GuildWarGuardianType.GuildWar_Attacker:
			_tmpMargeString = GetLoc.Get("_GuildWar_OtherContentsBatch_Attacker");
			break;
		case GuildWarManager.GuildWarGuardianType.GuildWar_Defender:
			_tmpMargeString = GetLoc.Get("_GuildWar_OtherContentsBatch_Defender");
			break;
		case GuildWarManager.GuildWarGuardianType.GuildWar_Mercenary:
			_tmpMargeString = GetLoc.Get("_GuildWar_OtherContentsBatch_Mercenary");
			break;
		case GuildWarManager.GuildWarGuardianType.GuildWar_BanList:
			break;
		}

		GHSingleton<ShortTimeMessageGuardianOverLap, ShortTimeMessageGuardianOverLapAttribute>.instance.Init( _tmpMargeString, new Vector3(206, -155, 0), 2f, 48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
	}


	/// <summary>
	/// Returns true only when _joinID is in the group of _usedID and their star grades differ; the
	/// same grade returns false. For example, a used 101 of grade 5 with a joining 102 of grade 4
	/// in its group gives true and blocks the add.
	/// </summary>
	private bool SameGuardianCheckForDeck(int _usedID, int _joinID)
	{
		List<int> _sameGuardiansIDList = GlobalData.instance.guardianGroupMap[_usedID];
		if (_sameGuardiansIDList.Contains (_joinID)) {
			GlobalData.GuardianAttribute _usedAttr = GlobalData.GetGuardianAttributeByGuardianID(_usedID);
			GlobalData.GuardianAttribute _joinAttr = GlobalData.GetGuardianAttributeByGuardianID(_joinID);
			if (_usedAttr.StarGrade == _joinAttr.StarGrade) {
				return false;
			}  else  {
				return true;
			}
		}
		return false;
		
	}
}
