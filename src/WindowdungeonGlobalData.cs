using System.Collections.Generic;
using UnityEngine;
using Data;
using Server;

/// <summary>
/// Window-dungeon session data held in GHGlobal.windowdungeonData: the dungeon and difficulty
/// chosen, the two guardians taken in (kept in PlayerPrefs like the other modes' guardian
/// slots), the game id of the running entry, and the remaining entries per dungeon as the
/// server last reported them.
/// </summary>
public class WindowdungeonGlobalData
{
	public enum WindowDungeonDifficulty
	{
		Normal,
		Hard,
		Elite,
		Hell,
	}

	public CWindowDungeonInfo currentWindowDungeonInfo;
	public WindowDungeonDifficulty currentWindowDungeonDifficulty = WindowDungeonDifficulty.Normal;
	public long guardian01UID;
	public long guardian02UID;
	public long currentEidGame;
	public bool isWindowDungeonLoading;

	private Dictionary<int, int> remainStaminaMap = new Dictionary<int, int>();

	/// <summary>
	/// A guardian may enter the current dungeon only when both its role (MonsterKind) and its
	/// element are allowed there (the dungeon's Able* value is 1). With no dungeon chosen any
	/// guardian may enter.
	/// </summary>
	public bool GetIsUseableGuardianCurrentWindowDungeon(MonsterType monsterKind, Attackable.MonsterElement element)
	{
		CWindowDungeonInfo info = currentWindowDungeonInfo;
		if (info == null)
			return true;

		int ableKind = 0;
		switch (monsterKind)
		{
			case MonsterType.Fighter:	ableKind = info.AbleMelee;		break;
			case MonsterType.Tank:		ableKind = info.AbleTanker;		break;
			case MonsterType.Marksman:	ableKind = info.AbleRange;		break;
			case MonsterType.Mage:		ableKind = info.AbleMagician;	break;
			case MonsterType.Support:	ableKind = info.AbleSupporter;	break;
		}

		int ableElement = 0;
		switch (element)
		{
			case Attackable.MonsterElement.Fire:		ableElement = info.AbleFire;	break;
			case Attackable.MonsterElement.Water:		ableElement = info.AbleWater;	break;
			case Attackable.MonsterElement.Nature:		ableElement = info.AbleNature;	break;
			case Attackable.MonsterElement.Light:		ableElement = info.AbleLight;	break;
			case Attackable.MonsterElement.Darkness:	ableElement = info.AbleDark;	break;
		}

		return ableKind == 1 && ableElement == 1;
	}

	/// <summary>
	/// Remaining entries of the dungeon with this uid; 0 until the server has reported it.
	/// </summary>
	public int GetWindowDungeonRemainStamina(int uid)
	{
		int stamina;
		remainStaminaMap.TryGetValue(uid, out stamina);
		return stamina;
	}

	/// <summary>
	/// Asks the server for the remaining entries of every window dungeon and keeps the answer.
	/// </summary>
	public void RefreshWindowDungeonStamina()
	{
		if (ServerMessage.instance == null)
			return;

		ServerMessage.instance.SendRequestRefreshStamina(resultData =>
		{
			MsgStruct.SMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA msg = new MsgStruct.SMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA(resultData);
			remainStaminaMap.Clear();
			foreach (WindowsDungeonStamina stamina in msg.m_windowDungeon)
				remainStaminaMap[stamina.m_UID] = stamina.m_Stamina;
		});
	}

	/// <summary>
	/// Saves the two guardian slots. The uids are narrowed to int for PlayerPrefs, as the other
	/// modes do, and read back through the same int.
	/// </summary>
	public void SetWindowDungeonGuardianData()
	{
		PlayerPrefs.SetInt("WindowDungeonGuardian01UID", (int)guardian01UID);
		PlayerPrefs.SetInt("WindowDungeonGuardian02UID", (int)guardian02UID);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Restores the two guardian slots; a uid that is no longer owned becomes 0.
	/// </summary>
	public void GetWindowDungeonGuardianData()
	{
		guardian01UID = PlayerPrefs.GetInt("WindowDungeonGuardian01UID", 0);
		guardian02UID = PlayerPrefs.GetInt("WindowDungeonGuardian02UID", 0);

		GuardianInfoMap guardianInfoMap = GHGlobal.instance.guardianInfoMap;
		if (!guardianInfoMap.ContainsUID(guardian01UID))
			guardian01UID = 0;
		if (!guardianInfoMap.ContainsUID(guardian02UID))
			guardian02UID = 0;
	}
}
