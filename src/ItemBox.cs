/*
 * Makes a one-hit breakable box that, when destroyed, either drops a run of items and gold coins
 * or spawns a damaging object. OnDestroyState hides the renderers at once but keeps the object
 * alive; StartDestroyTrigger waits on the dropEnd flag that StartRandomItemDrop clears and sets,
 * so spawning finishes before the box is destroyed.
 */
using UnityEngine;
using System.Collections;

public class ItemBox : AttackableProp 
{
	public GameObject unluckilyObject;
	
	public string Item____________________ = "______________________";
	public int[] dropItemID = new int[5];
	public int dropItemMinCount = 2;
	public int dropItemMaxCount = 10;
	
	public string Gold____________________ = "______________________";
	public int rewardGold = 1;
	public int minGoldCount = 1;
	public int maxGoldCount = 10;
	
	public string Public____________________ = "______________________";
	public float dropItemRange = 2f;
	public float regenTime = 0.1f;
	public float luckyRatio = 1f;

	public int boomDamage = 100;
	public int playerBoomDamage = 100;

	bool dropEnd = true;

	static readonly int dropItemLimitCount = 100;

	static readonly Vector3 dropOffset = new Vector3(0f, 0.1f, 0f);

	protected override void OnStart ()
	{
		base.OnStart ();

		forceRadius = 0.5f;

		// HP is forced to 1 here, so the check below holds and any HP bar meshes are destroyed.
		HP = 1f;

		if(HP < 2f)
		{
			if(hpBarmeshTr)
			{
				Destroy(hpBarmeshTr.gameObject);
			}
			if(hpBarmeshTrBG)
			{
				Destroy(hpBarmeshTrBG.gameObject);
			}
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

   
	protected override void OnDestroyState ()                   
	{
		base.OnDestroyState ();

		// Random.value lies in [0,1], so luckyRatio acts as a drop chance, e.g. 0.7 drops items
		// about 70% of the time.
		if (luckyRatio > UnityEngine.Random.value)
		{
			// Must start before StartDestroyTrigger: the drop coroutine runs to its first yield at
			// once and clears dropEnd, holding the trigger back.
			StartCoroutine( StartRandomItemDrop() );
		}
		else
		{
			GameObject unluckily = TG.Instantiate(unluckilyObject, transform.position +  dropOffset, Quaternion.identity) as GameObject;

			EnemyBomb ei = unluckily.GetComponent<EnemyBomb>();

			ei.playerDamage		= playerBoomDamage;
			ei.monsterDamage	= boomDamage;
		}
		
		StartCoroutine( StartDestroyTrigger() );

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		
		foreach (Renderer item in renderers) {
			item.enabled = false;
		}
			
	}

	System.Collections.IEnumerator StartDestroyTrigger()
	{
		while(!dropEnd)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		Destroy(gameObject);
	}

	IEnumerator StartRandomItemDrop()
	{
		dropEnd = false;

		// The int overload of Random.Range excludes its maximum, so with 2 and 10 the count is 2
		// to 9.
		int dropItemCount = UnityEngine.Random.Range(dropItemMinCount, dropItemMaxCount);

		if (dropItemCount > dropItemLimitCount)
		{
			dropItemCount = dropItemLimitCount;
		}

		// Items are taken round-robin from a random start, e.g. five IDs, start 3, four drops use
		// indices 3, 4, 0, 1.
		int randomInt = UnityEngine.Random.Range(0, dropItemID.Length);

		int dropGoldCount = UnityEngine.Random.Range(minGoldCount, maxGoldCount);
		
		GameObject[] dropItems = new GameObject[dropItemCount + dropGoldCount];
		int dropedItemCount = 0;
		
		for (int i = 0; i < dropItemCount; i++)
		{
			string prefabName = GlobalData.instance.itemAttributesMap[dropItemID[randomInt]].PrefabName;
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(prefabName));

			dropItems[dropedItemCount++] = GHStage.DropItem(transform.position + dropOffset, dropItemID[randomInt], dropItemRange);
			
			randomInt++;
			if (randomInt >= dropItemID.Length)
				randomInt = 0;
			
			yield return new WaitForSeconds(UnityEngine.Random.value * regenTime);
		}

		if (dropGoldCount > 0)
		{
			// Gold is split evenly with truncation, e.g. 10 over 3 coins gives 3 each; a reward
			// smaller than the coin count gives 0 and no coins drop.
			int dropGold = (int)((float)rewardGold / (float)dropGoldCount);

			if (dropGold > 0)
			{
				for (int i = 0; i < dropGoldCount; i++)
				{
					var rewardType = DropCoin.RewardType.Box;

					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("GiftCoin"));

					dropItems[dropedItemCount++] = GHStage.DropGold(transform.position + dropOffset, dropGold, dropItemRange, rewardType);
					yield return new WaitForSeconds(UnityEngine.Random.value * regenTime);
				}
			}
			else
			{
				if (GHGlobal.ShowDebugLog)
				{
					Debug.LogWarning(string.Format("(dropGold > 0) != false:: {0}, {1}, {2}", dropGold, rewardGold, dropGoldCount));
				}
			}
		}

		// Slots stay null when gold was skipped, hence the null check; each spawned drop has its
		// NavMeshAgent turned off.
		foreach (GameObject item in dropItems)
		{
			if (item == null)
				continue;

			var nma  = item.GetComponentInChildren<UnityEngine.NavMeshAgent>();
			nma.enabled = false;
		}

		// Releases StartDestroyTrigger, which destroys the box on its next 0.2-second check.
		dropEnd = true;
	}

	public void MessageDestroy()
	{	
		Destroy(this.gameObject);
	}
}
