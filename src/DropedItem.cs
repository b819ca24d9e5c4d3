/*
 * Base class for pickups lying on the ground. Each instance registers in the static items list in
 * OnAwake and leaves it on destroy. GetNearestPickupableItem scans that list for the closest item
 * that is not yet picked up and lies within its own pickableRange. OnStart resolves dropItemID to
 * an item attribute. On pickup, consumables apply their recovery and stat options one after
 * another, and other items record their ID with GHStage. The parent object is then destroyed once
 * the remaining lifetime has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Server;

public class DropedItem : DropItem
{
    public float pickUpVolume = 1.0f;
    public float pickUpPitch = 1.0f;

    public int useableItemCount = 1;
    public string pickUpAudio;
    public GameObject useableItemPrefab;

	GlobalData.NormalItemAttribute consumeDropItemAttribute;

	public bool pickUped = false;

	public  int dropItemID;

	private NavMeshAgent navMeshAgent;

	static public BetterList<DropedItem> items = new BetterList<DropedItem> ();

	/// <summary>
	/// Returns false when OnStart found no attribute; otherwise true if any option matches the
	/// requested recovery kind, whether regen or instant.
	/// </summary>
	public override bool IsIncludeItemOption(ItemOption findType)
	{
		if(consumeDropItemAttribute == null)
			return false;
		
		foreach(GlobalData.OptionType type in consumeDropItemAttribute.itemOption)
		{
			switch(findType)
			{
			case ItemOption.HpRecorvery :
				if (type.optionType == GlobalData.SkillOption.HPRegen ||
					type.optionType == GlobalData.SkillOption.HPRecovery)
						return true;
				break;
			case ItemOption.MpRecorvery :
				if (type.optionType == GlobalData.SkillOption.SPRegen ||
					type.optionType ==GlobalData.SkillOption.SPRecovery) 
				{	return true;	}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// Gets the nearest pickupable item.
	/// </summary>
	/// <returns>The nearest pickupable item.</returns>
	/// <param name="fromPosition">From position.</param>
	static public DropedItem GetNearestPickupableItem (Vector3 fromPosition)
	{
		DropedItem ret = null;

		if (items.size == 0)
			return null;

		float nearestDistance = float.MaxValue; 

		// Picked-up items are skipped, and an item qualifies only when closer than its own
		// pickableRange; on equal distances the earlier list entry wins because the comparison is
		// strict.
		for (int i = 0; i < items.size; i++) {

			DropedItem item = items[i];

			if (item.pickUped == true)
				continue;
			
			float tempDistance = Vector3.Distance (item.transform.position, fromPosition);
			
			if (tempDistance < item.pickableRange) {
				if (tempDistance < nearestDistance) {
                    ret = item;
					nearestDistance = tempDistance;
				}
			}
		}

		return ret;
	}

	//------------------------------------------------------------
	// INI
	//------------------------------------------------------------
	public override void OnAwake()
	{
		base.OnAwake();

		tag = "DropItem";

		// Stays visible to nearest-item searches until OnDestroy removes it from the shared list.
		items.Add (this);

		navMeshAgent = GetComponent<NavMeshAgent>();
		if (navMeshAgent)
		{
			StartCoroutine(OffNavMesh());
		}
	}

	/// <summary>
	/// Disables the NavMeshAgent 0.2 seconds after Awake.
	/// </summary>
	IEnumerator OffNavMesh()
	{
		yield return new WaitForSeconds(0.2f);
		navMeshAgent.enabled = false;
	}
	
	protected override void OnStart()
	{
		makeTime = Time.time;

		// Without a matching attribute, consumeDropItemAttribute stays null, so
		// IsIncludeItemOption returns false and the pickup coroutine exits at once.
		if(GlobalData.instance.itemAttributesMap.ContainsKey(dropItemID) == false)
		{
			Debug.LogWarning("GlobalData.instance.itemAttributesMap.ContainsKey(dropItemID) == false:" + dropItemID + this.transform);
			return;
		}
		
		consumeDropItemAttribute = GlobalData.instance.itemAttributesMap [dropItemID];
	}
    
	void OnDestroy()
	{
		base.OnDestroy();
		if (items != null)
		{
			items.Remove (this);
		}
	}

    //플레이어가 인식했을 경우 물약 등이 아이템이 된 후에 실행되게끔 로직 작업
	public virtual void OnPickUpEvent(Player player)
	{
        StartCoroutine(IEOnPickUpEvent(player));
	}

    IEnumerator IEOnPickUpEvent(Player player)
    {
        if (consumeDropItemAttribute == null)
        {
            yield break;
        }

        // DROPITEM types are consumed on the spot; any other type is handed to GHStage by ID.
        if (consumeDropItemAttribute.ItemType == ITEM_TYPE.DROPITEM)
        {
            int i = 0;

            if (!string.IsNullOrEmpty(this.pickUpAudio))
            {
                // The audio bundle must be ready before BundleManager.Load can return the clip, so
                // the coroutine waits for it.
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(this.pickUpAudio));
                AudioClip soundSouce = BundleManager.Load(this.pickUpAudio, typeof(AudioClip)) as AudioClip;

                if (soundSouce)
                {
                    GHGlobal.PlaySound(soundSouce, this.pickUpVolume, this.pickUpPitch, 1, 110);
                }
            }

            foreach (GlobalData.OptionType type in consumeDropItemAttribute.itemOption)
            {
                i++;
                float multiplyValue = 1.0f;

                switch (type.optionType)
                {
                    case GlobalData.SkillOption.HPRecovery:
                        float sumValue = 0.0f; ;
                        GlobalData.Calculate(type.optionOperator, ref sumValue, ref multiplyValue, type.optionValue);
                        // With a Multiply operator the heal is a fraction of max HP, e.g. a
                        // resulting multiplyValue of 0.3 with HpMax 500 heals 150; otherwise the
                        // summed flat value is used.
                        float addHP = type.optionOperator == GlobalData.OptionOperator.Multiply ? (player.playerAttribute.HpMax * multiplyValue) : sumValue;
                        player.AddHP(addHP);

                        //몬스터 체력 회복
                        foreach (MonsterFSM monsterFSM in MonsterFSM.monsters)
                        {
                            if (!monsterFSM.isAlly)
                                continue;

                            if (monsterFSM.state == Attackable.State.Die)
                                continue;

                            addHP = type.optionOperator == GlobalData.OptionOperator.Multiply ? monsterFSM.HpMax * multiplyValue : sumValue;
                            int monsterHp = (int)((float)monsterFSM.HitPoint + addHP);
                            monsterHp = Mathf.Min((int)monsterFSM.HpMax, monsterHp);
                            monsterFSM.SetHP(monsterHp);
                        }

                        break;

                    case GlobalData.SkillOption.SPRecovery:
                        float sum = 0.0f; ;
                        GlobalData.Calculate(type.optionOperator, ref sum, ref multiplyValue, type.optionValue);
                        float resultSP = type.optionOperator == GlobalData.OptionOperator.Multiply ? (player.playerAttribute.SpMax * multiplyValue) : sum;
                        player.AddSP(resultSP, true);
                        break;

                    case GlobalData.SkillOption.AllState:
                        GHStage bufManager = GHStage.instance;
                        bufManager.ApplyStatPotion(player, type.optionValue);

                        break;
                }

                // Spaces successive options 0.1 seconds apart.
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            // A zero BundleBaseID means the item's own Id is reported; otherwise the bundle base
            // ID is used.
            int getItemID = consumeDropItemAttribute.BundleBaseID == 0 ? consumeDropItemAttribute.Id : consumeDropItemAttribute.BundleBaseID;
            Debug.Log(getItemID);

            GHStage.instance.getItemID.Add(getItemID);
        }

        // Waits out any positive time left from GetRemainTime, then destroys the parent object
        // holding this item.
        float remainTime = GetRemainTime();
        if (remainTime > 0.0f)
        {
            yield return new WaitForSeconds(remainTime);
        }

        if (this.gameObject.transform.parent)
        {
            Object.Destroy(this.gameObject.transform.parent.gameObject);
        }
	}
}
