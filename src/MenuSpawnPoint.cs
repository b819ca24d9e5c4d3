using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawn marker of the menu scene. Each marker registers under its kind (set on the scene
/// object) in guardianSpawnPointMap; a marker may carry a level label, and remembers the
/// guardian placed on it and its slot.
/// </summary>
public class MenuSpawnPoint : MonoBehaviour
{
	public enum SpawnerType
	{
		Player1,
		Player2,
		Player3,
		GuardianNormal1,
		GuardianNormal2,
		GuardianNormal3,
		GuardianNormal4,
		GuardianNormal5,
	}

	public static Dictionary<SpawnerType, MenuSpawnPoint> guardianSpawnPointMap = new Dictionary<SpawnerType, MenuSpawnPoint>();

	public SpawnerType spawnerType;
	public UILabel levelLabel;
	public int guardianID;
	public int slotIndex;

	void Awake()
	{
		guardianSpawnPointMap[spawnerType] = this;
	}

	void OnDestroy()
	{
		MenuSpawnPoint registered;
		if (guardianSpawnPointMap.TryGetValue(spawnerType, out registered) && registered == this)
		{
			guardianSpawnPointMap.Remove(spawnerType);
		}
	}
}
