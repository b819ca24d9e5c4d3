using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawn point of the player's own guardians in a match, the twin of EnemyGuardianSpawnPoint:
/// registered by guardianIndex, so a later point with the same index replaces the earlier one.
/// </summary>
public class GuardianSpawnPoint : MonoBehaviour
{
	public static Dictionary<int, GuardianSpawnPoint> GuardianSpawnPointMap = new Dictionary<int, GuardianSpawnPoint>(5);

	public int guardianIndex;

	void Awake()
	{
		if (GuardianSpawnPointMap.ContainsKey(guardianIndex))
		{
			Debug.LogError("GuardianSpawnPoint.ContainsKey( guardianIndex)", transform);
		}
		GuardianSpawnPointMap[guardianIndex] = this;
	}

	void OnDestroy()
	{
		GuardianSpawnPoint registered;
		if (GuardianSpawnPointMap.TryGetValue(guardianIndex, out registered) && registered == this)
		{
			GuardianSpawnPointMap.Remove(guardianIndex);
		}
	}
}
