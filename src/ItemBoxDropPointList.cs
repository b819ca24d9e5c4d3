/*
 * Turns each child ItemBoxDropPoint into a spawned ItemBox with chance dropRatio, copying the
 * point's settings onto the new box.
 */
using UnityEngine;

public class ItemBoxDropPointList : MonoBehaviour {
	
	ItemBoxDropPoint[] itemBoxDropPointList;
	public GameObject itemBox;
	public float dropRatio = 0.5f;

	void Start()
	{
		

		// Collected before the loop deactivates the points, since GetComponentsInChildren skips
		// inactive objects by default.
		itemBoxDropPointList = GetComponentsInChildren<ItemBoxDropPoint>();
		
		foreach (ItemBoxDropPoint item in itemBoxDropPointList) {
			
			// disable renderer
			item.gameObject.SetActive(false);
			
			// change to y pos
			Vector3 pos = item.transform.position;
			pos.y = 0;

			if (Random.value < dropRatio && itemBox)
			{
				GameObject itemboxOb =  TG.Instantiate(itemBox, pos, Quaternion.identity) as GameObject;
				
				ItemBox itembox = itemboxOb.GetComponent<ItemBox>();
				
				itembox.attackedMoveDistance = item.attackedMoveDistance; 
				itembox.HP = item.HP;
				itembox.destroyEffect = item.destroyEffect;
				itembox.dropItemMinCount = item.dropItemMinCount;
				itembox.dropItemMaxCount = item.dropItemMaxCount;

				itembox.dropItemRange = item.dropItemRange;
				itembox.regenTime = item.regenTime;
				itembox.luckyRatio = item.luckyRatio;
				itembox.unluckilyObject = item.unluckilyObject;
				itembox.destroyReward = item.destroyReward;
				itembox.destroyRewardMulti = item.destroyRewardMulti;

				// The box is first spawned at height 0 and then moved to the point's full
				// position, so its final y is the point's own.
				itemboxOb.transform.position = item.transform.position;
			}
			
		}
	}
}
