using System.Collections;
using System.Collections.Generic;
using Client;

/// <summary>
/// The user's guardians keyed by their entity id (itemUID). Enumerating it yields the guardians.
/// </summary>
public class GuardianInfoMap : IEnumerable<GuardianInfo>
{
	private Dictionary<long, GuardianInfo> guardians = new Dictionary<long, GuardianInfo>();

	public int Count
	{
		get { return guardians.Count; }
	}

	public Dictionary<long, GuardianInfo>.ValueCollection Values
	{
		get { return guardians.Values; }
	}

	/// <summary>
	/// Returns null when no guardian has this uid.
	/// </summary>
	public GuardianInfo GetByUID(long uid)
	{
		GuardianInfo info;
		guardians.TryGetValue(uid, out info);
		return info;
	}

	public bool ContainsUID(long uid)
	{
		return guardians.ContainsKey(uid);
	}

	/// <summary>
	/// A guardian with the same uid is replaced.
	/// </summary>
	public void AddGuardian(GuardianInfo info)
	{
		guardians[info.itemUID] = info;
	}

	public void RemoveGuardian(long uid)
	{
		guardians.Remove(uid);
	}

	public void Clear()
	{
		guardians.Clear();
	}

	public List<GuardianInfo> GetGuardiansByGuardianID(int guardianID)
	{
		List<GuardianInfo> result = new List<GuardianInfo>();
		foreach (GuardianInfo info in guardians.Values)
		{
			if (info.guardianID == guardianID)
				result.Add(info);
		}
		return result;
	}

	/// <summary>
	/// Looks each guardian's monster attribute up again, after the data tables were (re)loaded.
	/// Guardians whose id is not in the tables keep the attribute they had.
	/// </summary>
	public void RefreshGuardianInfo()
	{
		if (GlobalData.instance == null)
			return;

		foreach (GuardianInfo info in guardians.Values)
		{
			if (!GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(info.guardianID))
				continue;

			int monsterID = GlobalData.instance.guardianCollectRateAttributeMap[info.guardianID].GuardianBaseID;
			if (GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID))
				info.monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterID];
		}
	}

	public Dictionary<long, GuardianInfo>.ValueCollection.Enumerator GetEnumerator()
	{
		return guardians.Values.GetEnumerator();
	}

	IEnumerator<GuardianInfo> IEnumerable<GuardianInfo>.GetEnumerator()
	{
		return GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
