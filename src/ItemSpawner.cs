/*
 * Creates an ItemBox from an asset bundle at this object's position, waiting for the bundle loader
 * first, then copies the reward gold and both boom-damage values into it before reparenting it.
 */
using UnityEngine;
using System.Collections;

public class ItemSpawner : MonoBehaviour
{
	string itemBoxPrefab = "ItemBox";

	internal void Spawn(GlobalData.DungeonAttribute dungeonAttribute, int rewardGold)
	{
		// Spawn returns before the box exists, so callers cannot get the ItemBox from it.
		StartCoroutine(SpawnCo(dungeonAttribute, rewardGold));
	}

	IEnumerator SpawnCo(GlobalData.DungeonAttribute dungeonAttribute, int rewardGold)
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(itemBoxPrefab));
		GameObject go = (GameObject)BundleManager.InstantiateObject(itemBoxPrefab, transform.position, Quaternion.identity);
		ItemBox itemBox = go.GetComponent<ItemBox>();
		itemBox.rewardGold = rewardGold;
		itemBox.boomDamage = dungeonAttribute.BoomDamage;
		itemBox.playerBoomDamage = dungeonAttribute.PlayerBoomDamage;
		// 문제 : 이 스크립트는 UI밑에 위치하지 않아 UICamera에 찍히지 않는다. 문제 해결.
		go.transform.parent = transform.parent.parent;
	}
}
