/*
 * Runs a potion quick-use button for the player's start character. OpenUI starts CoroutineOpenUI.
 * That coroutine caches child widgets, reads the equipped potion of potionType, caps the usable
 * count by game mode, loads the icon and registers the button with Player.SelectPlayer. A click
 * goes through UseItemOnClick, which applies the first recovery that has an effect, starts the
 * cooldown and reports the used item UID to the server. When the equipped stack empties, it equips
 * the smallest other stack of the same item. The usable count is recomputed on the first open
 * after each enable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UseItemButton : MonoBehaviour
{
	public UILabel itemCountLabel;
	public UITexture potionIcon;
	public float coolTime = 3f;
	/// <summary>
	/// Uses left; capped when the button opens at MaxUsePotionCount, or MaxRaidUsePotionCount in
	/// BossRaid.
	/// </summary>
	public int remainUsePotionCount = 5;
	public const int MaxUsePotionCount = 5;
    private const int MaxRaidUsePotionCount = 99;
	private UILabel coolTimeLabel;
	/// <summary>
	/// Reset by OnEnable so the next open recomputes remainUsePotionCount; later opens keep the
	/// decremented value.
	/// </summary>
	private bool isInitPotionCount;
	/// <summary>
	/// False while SetCoolTime runs; UseItemOnClick ignores clicks until then.
	/// </summary>
	private bool useable = true;

	private GHGlobal gHGlobal;

	public Server.ITEM_TYPE potionType;
	public Client.InventorySlotData potionData;
	/// <summary>
	/// Other inventory stacks with the same item id, sorted by ascending count; the first one
	/// replaces potionData when it empties.
	/// </summary>
	private List<Client.InventorySlotData> anotherPotionDatas;

	private bool initPrefab;
	private int remainPotionCount;
	private UISprite iconSprite;
	private UILabel iconLabel;

	/// <summary>
	/// Total owned is the equipped stack plus every other stack with the same id; for example, 3
	/// equipped plus stacks of 2 and 7 gives 12. If potionData is unset, it is looked up in the
	/// start character's equip map, and 0 is returned if none is found.
	/// </summary>
	private int GetRemainPotionCount()
	{
		if(null == potionData)
		{
			potionData = GHGlobal.classAttributeMap[gHGlobal.userInfo.startCharacterClassType].equipItemMap[potionType];
		}

		if(null == potionData)
		{
			return 0;
		}

		if(null == anotherPotionDatas)
		{
			InitAnotherPotionData(potionData);			
		}

		return potionData.count + GetAnotherPotionCount();	// 사용 포션의 개수 + 인벤의 같은 종류의 포션 합계
	}

	private int GetAnotherPotionCount()
	{
		if(null == anotherPotionDatas)
		{
			InitAnotherPotionData(potionData);
		}

		if(anotherPotionDatas.Count >= 0)
		{
			int rtn = 0;
			for(int i = 0; i < anotherPotionDatas.Count; i++)
			{
				rtn += anotherPotionDatas[i].count;
			}

			return rtn;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Rebuilds the list from GHGlobal.inventoryItemUIDMap, keeping entries with the same item id
	/// but a UID key different from the given stack. A null item leaves the list as it was.
	/// </summary>
	private void InitAnotherPotionData(Client.InventorySlotData potionItem)
	{
		if(potionItem == null)
		{
			return;
		}

		anotherPotionDatas = new List<Client.InventorySlotData>(1);
		foreach(KeyValuePair<long, Client.InventorySlotData> each in GHGlobal.inventoryItemUIDMap)
		{
			if(each.Value.id == potionItem.id && each.Key != potionItem.itemUID)
			{
				anotherPotionDatas.Add(each.Value);
			}
		}

		// Ascending order puts the smallest stack first, so it is the one equipped next.
		if(anotherPotionDatas.Count > 0)
		{
			anotherPotionDatas.Sort((Client.InventorySlotData x1, Client.InventorySlotData x2) =>
			{
				return x1.count.CompareTo(x2.count);
			});
		}
	}

	/// <summary>
	/// Child lookups happen once, guarded by initPrefab, and potionIcon is replaced by the
	/// PotionIcon child even if set in the Inspector. Hiding the cooldown label runs on every call.
	/// </summary>
	void InitPrefab()
	{
		if (!initPrefab)
		{
			iconSprite = transform.FindChild("Background").GetComponent<UISprite>();
			potionIcon = transform.FindChild("PotionIcon").GetComponent<UITexture>();
			iconLabel = transform.FindChild("Label").GetComponent<UILabel>();
            coolTimeLabel = transform.FindChild("CoolTime").GetComponent<UILabel>();
			gHGlobal = GHGlobal.instance;
			initPrefab = true;
		}
		
		if(coolTimeLabel)
        {
        	coolTimeLabel.enabled = false;
		}	
	}

	#region 공개 메서드
	public void OpenUI()
	{
		StagePropertie.RegisteUnload(this, false, null);
		StartCoroutine(CoroutineOpenUI());
	}

	public void CloseUI()
	{
		gameObject.SetActive(false);
	}
	#endregion
	
	void OnEnable()
	{
		isInitPotionCount = false;		
	}

    /// <summary>
    /// Deactivating the object stops a running SetCoolTime, so the ready state is restored here:
    /// useable, full fill, enabled collider and hidden timer.
    /// </summary>
    IEnumerator CoroutineOpenUI()
    {
		InitPrefab();

		useable = true;
		iconSprite.fillAmount = 1;
        GetComponent<Collider>().enabled = true;
		if (coolTimeLabel)
		{
			coolTimeLabel.enabled = false;
		}

        // Only logs; the lookup below handles the missing key by setting potionData to null.
        if (!GHGlobal.classAttributeMap[gHGlobal.userInfo.startCharacterClassType].equipItemMap.ContainsKey(potionType))
        {
            Debug.LogWarning("GHGlobal.classAttributeMap[gHGlobal.userInfo.startCharacterClassType].equipItemMap.ContainsKey(potionType) == false");
        }

		// InfiniteWar hides the button before the count, icon or player registration are set up.
		if(StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar)
		{
			gameObject.SetActive(false);
            Debug.LogWarning("StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar");
			yield break;
		}

	    if (GHGlobal.classAttributeMap[gHGlobal.userInfo.startCharacterClassType].equipItemMap.ContainsKey(potionType))
        {
	        potionData = GHGlobal.classAttributeMap[gHGlobal.userInfo.startCharacterClassType].equipItemMap[potionType];
	    } else
	    {
	        potionData = null;
	    }


		// Example: 12 owned potions give 5 uses outside BossRaid and 12 in BossRaid.
		if(isInitPotionCount == false)
		{
			if(StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
			{
				remainUsePotionCount = potionData != null ? Mathf.Min(GetRemainPotionCount(), MaxRaidUsePotionCount) : 0;
			}
			else
			{
				remainUsePotionCount = potionData != null ? Mathf.Min(GetRemainPotionCount(), MaxUsePotionCount) : 0;
			}

			isInitPotionCount = true;
		}
		
		iconLabel.enabled = true;		
		iconSprite.enabled = true;

		// With a potion equipped, waits for the icon's asset bundle before fetching the texture;
		// without one, the icon is hidden.
		if(potionData != null)
		{
			// 1. 아이콘을 리소스 번들에서 읽어오기.
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(potionData.attribute.IconIndex));
			potionIcon.mainTexture = TG.GetIcon(potionData.attribute.IconIndex);
			potionIcon.shader = StagePropertie.AlphaTest;
			potionIcon.enabled = true;
            potionIcon.gameObject.SetActive(true);
		}
		else
		{			
			potionIcon.enabled = false;
		}
		
		// 2. 남은 횟수 만큼 표시
		if (itemCountLabel == null)
        {
			itemCountLabel = GetComponentInChildren<UILabel>();
		}
		
		int itemCount = GetItemCount();
		// A zero count shows an empty label rather than 0.
		if(itemCount == 0 )
		{
			itemCountLabel.text = string.Empty;
		}
		else
		{
			itemCountLabel.text = itemCount.ToString();
		}

		if(remainUsePotionCount <= 0)
		{
			potionIcon.enabled = false;
		}

		if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
		{
			gameObject.SetActive(false);
		}

		// Polls each frame until a player is selected, then registers this button for potionType
		// with that player.
		while(Player.SelectPlayer == null)
		{
			yield return null;
		}
		
		Player.SelectPlayer.SetUseItemButton(this, potionType);
	}
	
	private int GetItemCount()
	{
		return remainUsePotionCount;
	}
	
	/// <summary>
	/// 포션을 하나 사용하고 그 포션의 유저의 ITEM UID 를 반환한다.
	/// </summary>
	/// <returns>usedItemUid</returns>
	private long UseItem()
	{
		// Lowers both the stack count and the usable count; UseItemOnClick checks GetItemCount() >
		// 0 first. Example: 2 left becomes 1 and the label shows 1; at 0 the label clears and the
		// icon hides.
		potionData.count -= 1;
		remainUsePotionCount--;

		remainPotionCount = GetItemCount();
		itemCountLabel.text = remainPotionCount.ToString();
		
		if (remainPotionCount == 0) {
			itemCountLabel.text = string.Empty;
			potionIcon.enabled = false; 
		}
		
		return potionData.itemUID;
	}
	
	private IEnumerator SetCoolTime()
	{
		// Overwrites coolTime on every run, so an Inspector value only affects UseItemOnClick's
		// coolTime > 0 check before the first cooldown.
		if(StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
		{
			coolTime = 10f;     // 보스레이드에서 10초 임시 커스텀.
		}
		else
		{
			coolTime = 3f;	// 포션 쿨타임은 3초.
		}

		useable = false;

		if (coolTimeLabel)
        {
			coolTimeLabel.enabled = true;
		}
		
		float endTime = Time.time + coolTime;
		float remaintime = endTime - Time.time;

        // Whole seconds are shown rounded up. With 3 s, the label starts at (int)3.0 = 3, and
        // printedCoolTime starts at 4. The first frame computes (int)2.98 + 1 = 3, and the label
        // is rewritten only when that number changes.
        int printedCoolTime = ((int)remaintime + 1);

        if (coolTimeLabel)
            coolTimeLabel.text = ((int)remaintime).ToString();
        float iconAlpha = 0.5f;

        // Half-alpha tint and transparent shader mark the cooldown; both are restored after the
        // loop.
        potionIcon.color = new Color(1.0f, 1.0f, 1.0f, iconAlpha);
        potionIcon.shader = StagePropertie.UnlitTransparentColored;
        while (Time.time < endTime)
        {
            // Example: a 10 s raid cooldown with 4 s left gives fill 0.6.
            iconSprite.fillAmount = 1f - (endTime - Time.time) / coolTime;
            if (coolTimeLabel)
            {
                int currentRemainCoolTime = (int)(endTime - Time.time) + 1;
                if (printedCoolTime != currentRemainCoolTime)
                {
                    coolTimeLabel.text = currentRemainCoolTime.ToString();
                    printedCoolTime = currentRemainCoolTime;
                }
            }
            yield return null;
        }

        potionIcon.shader = StagePropertie.AlphaTest;
        potionIcon.color = Color.white;
		
		iconSprite.fillAmount = 1f;

        // After an HP potion's cooldown, DrinkHpPotionPlayingAutoFn is called on the selected
        // player.
        if (potionType == Server.ITEM_TYPE.POTION1 && Player.SelectPlayer != null)
        {
            Player.SelectPlayer.DrinkHpPotionPlayingAutoFn();
        }

		if (coolTimeLabel)
        {
			coolTimeLabel.enabled = false;
		}
		
		useable = true;
	}
	
	void OnClick()
	{
        UseItemOnClick(Player.SelectPlayer);
	}

    public void UseItemOnClick(Player player)
    {
        // Does nothing before the stage starts, for a missing or dead player, during cooldown, or
        // with no uses left.
        if (!StagePropertie.instance.StageStart)
        {
            return;
        }

        if (player == null || player.IsDie())
        {
            return;
        }

        if (!useable)
        {
            return;
        }

        if (GetItemCount() <= 0)
        {
            return;
        }
        bool used = false;
        // Applies only the first HPRecovery or SPRecovery option whose bar is not already full, so
        // a potion is not consumed when its bars are full. In network games the amount is also
        // sent as a real-time event.
        foreach (GlobalData.OptionType optionType in potionData.attribute.itemOption)
        {
            switch (optionType.optionType)
            {
                case GlobalData.SkillOption.HPRecovery:
                    if (player.HpMax != player.HitPoint)
                    {
                        if(PartyPlayManager.IsNetworkGameMode)
                            player.SendEvent(RealTimeBlockType.NoBlock, RealTimeObjectEventType.HPRecovery, BitConverter.GetBytes(optionType.optionValue), 100);
                        player.AddHP(optionType.optionValue);
						GHStage.useHpPotionCount++;
						used = true;
                    }
                    break;
                case GlobalData.SkillOption.SPRecovery:
                    if (player.SpMax != player.manaPoint)
                    {
                        if(PartyPlayManager.IsNetworkGameMode)
                            player.SendEvent(RealTimeBlockType.NoBlock, RealTimeObjectEventType.MPRecovery, BitConverter.GetBytes(optionType.optionValue), 100);
                        player.AddSP(optionType.optionValue, true);
						GHStage.useMpPotionCount++;
						used = true;
                    }
                    break;
                default:
                    break;
            }

            if (used)
            {
                break;
            }
        }

        if (!used)
        {
            return;
        }

        if (coolTime > 0)
        {
            StartCoroutine(SetCoolTime());
        }

        // UseItem runs before the send, so the server receives the UID of the stack just
        // decremented.
        ServerMessage.instance.SendUseItemEvent(UseItem());

        // 포션을 다 사용해서 포션이 없다면,
        if (potionData.count == 0)
        {
            // The emptied stack leaves the inventory map and its equip slot is cleared before a
            // replacement is chosen.
            GHGlobal.inventoryItemUIDMap.Remove(potionData.itemUID);
            GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].equipItemMap[potionData.attribute.ItemType] = null;

            // 다른 포션이 인벤에 남아있다면
            if (anotherPotionDatas != null && anotherPotionDatas.Count > 0)
            {
                // Takes the smallest remaining stack and asks the server to equip it. The local
                // equip map is updated only when the reply result is 1; otherwise an error dialog
                // is shown.
                potionData = anotherPotionDatas[0];

                anotherPotionDatas.Remove(potionData);

                ServerMessage.instance.SendEquipItemRequest(GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].characterUID, potionData.attribute.ItemType, potionData.itemUID, (byte[] _byte) =>
                {
                    Server.MsgStruct.SMESSAGE_RESULT_INT_GAME d = new Server.MsgStruct.SMESSAGE_RESULT_INT_GAME(_byte);

                    if (d.nResult != 1)
                    {
                        ErrorDefinition.ShowErrorConfirmMessage(d.nResult, null);
                        return;
                    }

                    GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].AddAndChangeEquipItem(potionData);
                });
            }
        }
    }
}
