using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the HUD hero slots of the stage. Each player that loads is given a slot: the local
/// player the first one, network players the next free ones in order. enableChange tells
/// whether the hero may be switched from the slots (off while the stage menu is open).
/// </summary>
public class CharacterSlotManager : MonoBehaviour
{
	public static CharacterSlotManager instance;
	public static bool enableChange = true;

	private CharacterSlot[] slots;
	private List<Player> connectedPlayers = new List<Player>();
	private Server.ClassType selectedClassType;

	void Awake()
	{
		instance = this;
		slots = GetComponentsInChildren<CharacterSlot>(true);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Marks the hero class in use; with showEffect its slot flashes.
	/// </summary>
	public void SelectClass(Server.ClassType classType, bool showEffect)
	{
		selectedClassType = classType;
		if (!showEffect)
			return;
		foreach (Player player in connectedPlayers)
		{
			if (player != null && player.classType == classType && player.characterSlot != null)
				player.characterSlot.StartBGRedColorAnimation();
		}
	}

	public static void InitCharacterSlot(Player player)
	{
		if (instance == null || player == null)
			return;
		instance.ConnectSlot(player);
	}

	void ConnectSlot(Player player)
	{
		connectedPlayers.RemoveAll(p => p == null);
		if (!connectedPlayers.Contains(player))
		{
			if (player.IsNetworkActor)
				connectedPlayers.Add(player);
			else
				connectedPlayers.Insert(0, player);
		}

		for (int i = 0; i < connectedPlayers.Count && i < slots.Length; ++i)
		{
			CharacterSlot slot = slots[i];
			Player slotPlayer = connectedPlayers[i];
			slot.gameObject.SetActive(true);
			slot.SettingUI(slotPlayer.classType);
			slot.ConnectPlayer(slotPlayer);
			slotPlayer.characterSlot = slot;
		}
	}
}
