using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// All boss-raid decks of the user (8 decks of 8 guardian slots) and the selected deck. It is
/// kept on the device in PlayerPrefs per user: built from the saved data when created and saved
/// again by WriteData. Deck names come from the current language, which is why GHGlobal drops
/// this object when the language changes.
/// </summary>
public class RaidGuardianInfo
{
	public const int DeckCount = 8;
	public const int GuardianCount = 8;

	public List<RadeGuardianDeck> deck = new List<RadeGuardianDeck>();
	public int CurrentSelectIndex;

	public RaidGuardianInfo()
	{
		ReadData();
		ValidCheck();
	}

	static string SaveKey
	{
		get { return string.Format("RaidGuardianInfo{0}", GHGlobal.UserUID); }
	}

	/// <summary>
	/// Keeps the index within 0 to 7 and every deck at 8 slots with a name.
	/// </summary>
	public void ValidCheck()
	{
		while (deck.Count < DeckCount)
			deck.Add(new RadeGuardianDeck());
		for (int i = 0; i < deck.Count; i++)
		{
			if (deck[i] == null)
				deck[i] = new RadeGuardianDeck();
			if (string.IsNullOrEmpty(deck[i].deckName))
				deck[i].deckName = string.Format("{0} {1}", GetLoc.Get("_레이드 덱 편성"), i + 1);
			while (deck[i].guardians.Count < GuardianCount)
				deck[i].guardians.Add(new RadeGuardianInfo());
		}
		if (CurrentSelectIndex < 0 || CurrentSelectIndex >= DeckCount)
			CurrentSelectIndex = 0;
	}

	/// <summary>
	/// Saved as "index|eid,eid,...|eid,eid,...", one group per deck.
	/// </summary>
	public void WriteData()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(CurrentSelectIndex);
		foreach (RadeGuardianDeck d in deck)
		{
			sb.Append('|');
			for (int i = 0; i < d.guardians.Count; i++)
			{
				if (i > 0) sb.Append(',');
				sb.Append(d.guardians[i].eid);
			}
		}
		PlayerPrefs.SetString(SaveKey, sb.ToString());
		PlayerPrefs.Save();
	}

	void ReadData()
	{
		string saved = PlayerPrefs.GetString(SaveKey, string.Empty);
		if (string.IsNullOrEmpty(saved))
			return;

		string[] groups = saved.Split('|');
		int.TryParse(groups[0], out CurrentSelectIndex);
		for (int i = 1; i < groups.Length && deck.Count < DeckCount; i++)
		{
			RadeGuardianDeck d = new RadeGuardianDeck();
			foreach (string eidText in groups[i].Split(','))
			{
				RadeGuardianInfo info = new RadeGuardianInfo();
				long.TryParse(eidText, out info.eid);
				d.guardians.Add(info);
			}
			deck.Add(d);
		}
	}
}
