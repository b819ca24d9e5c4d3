using UnityEngine;

/// <summary>
/// Boss-raid deck window: shows the raid decks. When it is opened from a raid info screen it
/// keeps that screen's raid setup and top menu mode, so leaving the deck goes back to it.
/// </summary>
public class BossRaidDeckInfo : GHSingleton<BossRaidDeckInfo, BossRaidDeckInfoAttribute>
{
	private RaidGuardianInfo raidGuardianInfo;
	private MenuBtnTopUI.TopMenuMode saveTopMenuMode = MenuBtnTopUI.TopMenuMode.BossRaidInfo;

	private GaurdianBoxSetting[] slotBoxes;

	/// <summary>
	/// Shows the selected deck: its name and, in each slot, its guardian's box (blank when empty).
	/// </summary>
	public void Init()
	{
		if (raidGuardianInfo == null)
			raidGuardianInfo = GHGlobal.RaidGuardian;
		gameObject.SetActive(true);

		RadeGuardianDeck deck = raidGuardianInfo.deck[raidGuardianInfo.CurrentSelectIndex];
		transform.Find("DeckGroup/DeckName").GetComponent<TextMesh>().text = deck.deckName;

		if (slotBoxes == null)
		{
			slotBoxes = new GaurdianBoxSetting[RaidGuardianInfo.GuardianCount];
			for (int i = 0; i < slotBoxes.Length; i++)
			{
				GameObject slot = transform.Find("Slot" + (i + 1)).gameObject;
				slotBoxes[i] = new GaurdianBoxSetting();
				slotBoxes[i].SetParentTr(slot.transform);
				slotBoxes[i].onClickFn = (Boxinterface _box) => MessageSlot(slot);
			}
		}
		for (int i = 0; i < slotBoxes.Length; i++)
			GaurdianBoxSetting.RefreshGuardianBox(slotBoxes, deck.guardians[i].eid, i);
	}

	/// <summary>
	/// Keeps the raid setup of the screen the deck was opened from, and that screen's mode.
	/// </summary>
	public void KeepRaidBossConfig(RaidGuardianInfo _raidGuardianInfo)
	{
		raidGuardianInfo = _raidGuardianInfo;
		saveTopMenuMode = MenuBtnTopUI.topMenuMode;
	}

	public MenuBtnTopUI.TopMenuMode GetSaveTopMenuMode()
	{
		return saveTopMenuMode;
	}

	/// <summary>
	/// A slot (Slot1 to Slot8) opens the guardian list for that slot of the selected deck; the list
	/// reopens this window when it closes.
	/// </summary>
	void MessageSlot(GameObject slot)
	{
		int index = int.Parse(slot.name.Substring("Slot".Length)) - 1;
		RadeGuardianDeck deck = raidGuardianInfo.deck[raidGuardianInfo.CurrentSelectIndex];
		gameObject.SetActive(false);
		GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(deck.guardians[index].eid, MyGuardianList.ListType.RaidDeck1 + index);
	}

	/// <summary>
	/// Saves the decks on the device and goes back to the raid screen it was opened from.
	/// </summary>
	void MessageClose()
	{
		raidGuardianInfo.WriteData();
		gameObject.SetActive(false);
		BossRaidInfo.instance.Init(saveTopMenuMode);
	}
}
