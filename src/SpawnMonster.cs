using UnityEngine;
using System.Collections;

/// <summary>
/// Places initMonsterSpawn monsters once at start; RespawnMonster keeps adding them each cycle
/// while respawnCycleMinute is not zero.
/// </summary>
public class SpawnMonster : MonoBehaviour
{
	public GameObject spawnMonster;
	public float startAttackChance;
	public float attackChanceRatio;

	//몬스터 생성 숫자
	public int initMonsterSpawn = 10;
	//1분당 몬스터 재생성 숫자
	public int AddRespawnPerMininute = 2;
	//최초 몬스터 생성시 재생성 초깃값
	public int InitRespawnMonster = 2;
	//몬스터 리스폰 주기( 단위: 분 0일때 리스폰 안됨.)
	public int respawnCycleMinute = 60;

	void Start()
	{
		for (int i = 0; i < initMonsterSpawn; ++i)
		{
			Vector3 spawnPoint = new Vector3((float)Random.Range(2, 5), 0, (float)Random.Range(2, 5));
			TG.Instantiate(spawnMonster, spawnPoint, this.transform.rotation);			
		}
		StartCoroutine(RespawnMonster());
	}

	IEnumerator RespawnMonster()
	{
		// Each cycle spawns lastSpawnCount monsters and then grows it by AddRespawnPerMininute, so
		// with the defaults the cycles spawn 2, 4, 6 and so on.
		int lastSpawnCount = 2;
		int cycle = 0;

		if (respawnCycleMinute == 0)
			yield break;

		while (true)
		{
			int sleepTime = respawnCycleMinute * 60;
			for (int i = 0; i < lastSpawnCount; ++i)
			{			
				// Each spawned monster takes one second off the wait, so a 60-minute cycle minus 2
				// spawns gives a 3598-second sleep.
				--sleepTime;
				Vector3 respawnPosition = new Vector3(transform.position.x + Random.Range(-5, 5), 0, this.transform.position.z + Random.Range(-5, 5));
				TG.Instantiate(spawnMonster, respawnPosition, this.transform.rotation);

				float attackChance = startAttackChance + cycle * attackChanceRatio;

				// The attack chance rises by attackChanceRatio per cycle and is capped at 0.9.
				if (attackChance > 0.9f)
					attackChance = 0.9f;
			}

			lastSpawnCount += AddRespawnPerMininute;
			yield return new WaitForSeconds(sleepTime);
			++cycle;
		}
	}
}
