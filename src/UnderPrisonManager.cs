using System;
using System.Collections.Generic;
using UnityEngine;
using Client;

/// <summary>
/// Under-prison (tower) mode state, created on first use: the season info, the floor being
/// played (tower, monster and prop tables), and the three guardian slots taken in. A slot holds
/// a guardian uid, 0 when empty, or -1 when it holds the borrowed friend guardian
/// (friendGuardianInfo, from the account friendAccountEID). The slots are kept in PlayerPrefs
/// like the other modes' guardian slots.
/// </summary>
public class UnderPrisonManager
{
	private static UnderPrisonManager m_instance;

	public static UnderPrisonManager instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new UnderPrisonManager();
			return m_instance;
		}
	}

	public static bool IsInitInstance
	{
		get { return m_instance != null; }
	}

	public const int GuardianSlotCount = 3;

	public UNDER_PRISON_INFO underPrisonInfo = new UNDER_PRISON_INFO();
	public GlobalData.TowerInfoAttribute floorInfo;
	public GlobalData.TowerMonsterAttribute floorMonstersInfo;
	public GlobalData.TowerPropAttribute floorPropsInfo;
	public bool isUnderPrisonMode;

	public GuardianInfo friendGuardianInfo;
	public long friendAccountEID;
	public int guardianFriendMonsterID;

	public long guardian01UID;
	public long guardian02UID;
	public long guardian03UID;

	private UnderPrisonManager()
	{
		for (int i = 0; i < GuardianSlotCount; ++i)
		{
			long uid = PlayerPrefs.GetInt(string.Format("UnderPrisonGuardian0{0}UID", i + 1), 0);
			if (uid > 0 && GHGlobal.instance != null && !GHGlobal.instance.guardianInfoMap.ContainsUID(uid))
				uid = 0;
			SetUnderPrisonGuardianData(i, uid);
		}
	}

	public long GetUnderPrisonGuardianData(int index)
	{
		switch (index)
		{
			case 0: return guardian01UID;
			case 1: return guardian02UID;
			case 2: return guardian03UID;
		}
		return 0;
	}

	public void SetUnderPrisonGuardianData(int index, long uid)
	{
		switch (index)
		{
			case 0: guardian01UID = uid; break;
			case 1: guardian02UID = uid; break;
			case 2: guardian03UID = uid; break;
		}
	}

	/// <summary>
	/// Saves the own guardians only; the friend slot (-1) is saved as empty, because the friend
	/// guardian is borrowed for one entry. The uids are narrowed to int for PlayerPrefs.
	/// </summary>
	public void SaveUnderPrisonGuardianData()
	{
		for (int i = 0; i < GuardianSlotCount; ++i)
		{
			long uid = GetUnderPrisonGuardianData(i);
			PlayerPrefs.SetInt(string.Format("UnderPrisonGuardian0{0}UID", i + 1), uid > 0 ? (int)uid : 0);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The client id of the floor to clear next: the floor of this season's tower that follows
	/// the highest floor cleared. 0 when the table has no such floor.
	/// </summary>
	public int CurrentHaveToClearClientID()
	{
		int clearedOrder = 0;
		foreach (UNDER_PRISON_USER_INFO info in underPrisonInfo.infoUserUnderPrison)
		{
			if (info.cidServerID == underPrisonInfo.cidServerID && info.nStageOrder > clearedOrder)
				clearedOrder = info.nStageOrder;
		}

		foreach (KeyValuePair<int, GlobalData.TowerInfoAttribute> pair in GlobalData.instance.towerInfoAttributeMap)
		{
			if (pair.Value.ServerID == underPrisonInfo.cidServerID && pair.Value.StageOrder == clearedOrder + 1)
				return pair.Key;
		}
		return 0;
	}

	/// <summary>
	/// The game's protocol (Definition.Protocol) has no under-prison info, enter or reset
	/// message, so these requests cannot be sent; they are logged and do nothing.
	/// </summary>
	public void RequestUnderPrisonInfo(Action callBack)
	{
		Debug.LogError("RequestUnderPrisonInfo :: no under-prison info message in Definition.Protocol");
	}

	public void RequestUnderPrisonEnter()
	{
		Debug.LogError("RequestUnderPrisonEnter :: no under-prison enter message in Definition.Protocol");
	}

	public void ResetUnderPrisonSeason()
	{
		Debug.LogError("ResetUnderPrisonSeason :: no under-prison reset message in Definition.Protocol");
	}
}
