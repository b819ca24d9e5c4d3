/*
 * Spawn waits for BundleManager to ready the BombDrum bundle, instantiates it at the spawner's
 * position, and replaces the drum's default damage values with those of the current stage's
 * dungeon attributes.
 */
using UnityEngine;
using System.Collections;
using Prime31;


public class BombSpawner : MonoBehaviour {
	string itemBoxPrefab = "BombDrum";

	public void Spawn()
	{
		StartCoroutine(SpawnBoxCo());
	}

	IEnumerator SpawnBoxCo()
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(itemBoxPrefab));

		GameObject go = BundleManager.InstantiateObject(itemBoxPrefab, transform.position, Quaternion.identity) as GameObject;

		BombDrum itemBox = go.GetComponent<BombDrum>();

		GlobalData.DungeonAttribute dungeonAttribute = GlobalData.instance.dungeonAttributeMap [StagePropertie.StageID];

		itemBox.enemyDamage = dungeonAttribute.BoomDamage;
		itemBox.playerDamage = dungeonAttribute.PlayerBoomDamage;
	}
}
