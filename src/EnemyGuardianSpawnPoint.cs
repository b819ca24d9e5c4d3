using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyGuardianSpawnPoint : MonoBehaviour
{
	/// <summary>
	/// Keyed by guardianIndex, so two points sharing an index leave only the later one registered.
	/// </summary>
	public static Dictionary<int, EnemyGuardianSpawnPoint> EnemyGuardianSpawnPointMap = new Dictionary<int, EnemyGuardianSpawnPoint>(5);
	
	public int guardianIndex;
	
	public Transform child;

	// Scale of the guardian spawned here; StageWave treats below 0.5 as unset and uses 1.
	public float objectScale = 1f;

	// Set once a guardian has been spawned here, so StageWave uses each point once.
	private bool isEndRegen = false;

	public bool GetIsEndRegen()
	{
		return isEndRegen;
	}

	public void SetIsEndRegen(bool endRegen)
	{
		isEndRegen = endRegen;
	}
	
	void Awake()
	{
		if(EnemyGuardianSpawnPointMap.ContainsKey(guardianIndex))
		{
			Debug.LogError("EnemyGuardianSpawnPoint.ContainsKey( guardianIndex)", transform);
		}
		// Overwrites after logging, so a duplicate index replaces the earlier point instead of
		// being skipped.
		EnemyGuardianSpawnPointMap[guardianIndex] = this;
	}
	
	void OnDestroy()
	{
		EnemyGuardianSpawnPointMap.Remove(guardianIndex);
	}

	/// <summary>
	/// Returns null when no point is registered, so callers must check for null.
	/// </summary>
	internal static EnemyGuardianSpawnPoint GetRandomPoint ()
	{
		if(EnemyGuardianSpawnPointMap.Count == 0)
			return null;
		
		// The random number is used as a position among the registered points, not as a key.
		return new List<EnemyGuardianSpawnPoint>(EnemyGuardianSpawnPointMap.Values)[UnityEngine.Random.Range(0, EnemyGuardianSpawnPointMap.Count)];
	}
}
