/*
 * Shows the selected character's equipped items on one button per item type, with gem sockets for
 * weapon and armor and a count or enchant label. Each button adds itself to the static equipIcons
 * map in Awake and leaves it in OnDestroy. The static RefreshUI walks that map against the
 * selected character's equipItemMap in GHGlobal.classAttributeMap, sets icon, grade background,
 * socket frames, gem sprites and label, and stores the slot data shown. OnClick uses that stored
 * data to open an info box for the current menu and moves the shared SelectSlot outline onto the
 * button.
 */
using System.Collections.Generic;
using UnityEngine;

using Client;
using Server;

public class EquipItemButton : MonoBehaviour 
{
	/// <summary>
	/// One button per ITEM_TYPE; a second button with the same itemType replaces the first in
	/// Awake, and the first one's OnDestroy then removes the second's entry too, because removal is
	/// by key.
	/// </summary>
	public static Dictionary<ITEM_TYPE, EquipItemButton> equipIcons = new Dictionary<ITEM_TYPE, EquipItemButton>(5);

	/// <summary>
	/// Set by RefreshUI or SetItem and cleared in OnDisable; OnClick does nothing while it is null
	/// or has id 0.
	/// </summary>
	public InventorySlotData inventorySlotData = null;
	public ITEM_TYPE itemType;
	public UILabel enchantLabel;	
	
	/// <summary>
	/// UITexture on this same GameObject, found in Awake; its material is cleared there and it is
	/// passed to GHGlobal.Release in OnDestroy.
	/// </summary>
	UITexture iconTexture;
	public UITexture bg;
	public string bgIconName;

	/// <summary>
	/// Found in Awake under the parent, so every button's parent must hold ArmorSlots and
	/// WeaponSlots with the three slot and gem-slot children each; a missing child makes Awake
	/// throw.
	/// </summary>
	GameObject armorSlots;
	GameObject weaponSlots;

	/// <summary>
	/// Gem sprites whose parents are their socket frames; RefreshUI toggles and places the frames
	/// by the item's socket count, and toggles the sprites separately by whether a gem is set.
	/// </summary>
	UISprite armorGemSlot1;
	UISprite weaponGemSlot1;
	
	UISprite armorGemSlot2;
	UISprite weaponGemSlot2;
	
	UISprite armorGemSlot3;
	UISprite weaponGemSlot3;
	
	void Awake()
	{
		iconTexture = GetComponent<UITexture>();
		
		// Keyed by the itemType set on the component before Awake runs.
		equipIcons[itemType] = this;
		
		iconTexture.material = null;
		
		armorSlots = transform.parent.FindChild("ArmorSlots").gameObject;
		weaponSlots = transform.parent.FindChild("WeaponSlots").gameObject;
		
		armorGemSlot1 = transform.parent.FindChild("ArmorSlots/IconArmorSlot1/IconArmorGemSlot1").GetComponent<UISprite>();
		armorGemSlot2 = transform.parent.FindChild("ArmorSlots/IconArmorSlot2/IconArmorGemSlot2").GetComponent<UISprite>();
		armorGemSlot3 = transform.parent.FindChild("ArmorSlots/IconArmorSlot3/IconArmorGemSlot3").GetComponent<UISprite>();
		weaponGemSlot1 = transform.parent.FindChild("WeaponSlots/IconWeaponSlot1/IconWeaponGemSlot1").GetComponent<UISprite>();
		weaponGemSlot2 = transform.parent.FindChild("WeaponSlots/IconWeaponSlot2/IconWeaponGemSlot2").GetComponent<UISprite>();
		weaponGemSlot3 = transform.parent.FindChild("WeaponSlots/IconWeaponSlot3/IconWeaponGemSlot3").GetComponent<UISprite>();
	}
	
	void OnDestroy()
	{
		equipIcons.Remove(itemType);
		
		GHGlobal.Release(iconTexture);
	}
	
	void OnDisable()
	{
		// Clearing this stops OnClick from opening stale data after a disable; RefreshUI must run
		// again to restore it, and it does so only for buttons with a non-null entry.
		inventorySlotData = null;
	}
	
	/// <summary>
	/// Expects Awake to have run on every registered button. It first enables all buttons, then
	/// hides all enchant labels, then restyles the buttons whose type is in the selected
	/// character's equipItemMap. A button with no entry stays enabled and keeps its previous
	/// texture and inventorySlotData.
	/// </summary>
	public static void RefreshUI()
	{
		foreach(EquipItemButton x in equipIcons.Values)
		{
			x.iconTexture.enabled = true;
			x.iconTexture.shader = StagePropertie.AlphaTest;
			x.enchantLabel.enabled = true;
			x.GetComponent<Collider>().enabled = true;
			x.bg.shader = StagePropertie.AlphaTest;
			x.bg.enabled = true;
		}
		
		// Labels start hidden so only items that pass the potion or enchant checks below show one.
		foreach(EquipItemButton x in equipIcons.Values)
		{
			x.enchantLabel.enabled = false;
		}
		
		if(GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType ))
		{
			foreach(KeyValuePair<ITEM_TYPE, InventorySlotData> x in GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap)
			{
				// Map entries without a matching button in the scene are skipped.
				if(!equipIcons.ContainsKey(x.Key))
					continue;
				
				equipIcons[x.Key].GetComponent<Collider>().enabled = true;
				equipIcons[x.Key].bg.shader = StagePropertie.AlphaTest;
				// A null value marks an empty equip slot, which the else branch fills with the
				// placeholder icon.
				if(x.Value != null)
				{
					equipIcons[x.Key].bg.mainTexture = TG.LoadIconBgByGrade(x.Value.attribute.Grade);
				}
				equipIcons[x.Key].bg.enabled = true;
				if(x.Value != null)
				{
					equipIcons[x.Key].inventorySlotData = x.Value;
					equipIcons[x.Key].iconTexture.mainTexture = TG.GetIcon(x.Value.attribute.IconIndex);
					equipIcons[x.Key].iconTexture.shader = StagePropertie.AlphaTest;
					equipIcons[x.Key].iconTexture.enabled = true;
					
					equipIcons[x.Key].bg.shader = StagePropertie.AlphaTest;

					if(x.Key == ITEM_TYPE.WEAPON)
					{
						// leftStyle, midStyle and rightStyle are read as nested: a middle socket
						// counts only with a left one, a right only with a middle. Frames sit 14
						// apart and the row stays centred on x -425: one socket at -425, two at
						// -432 and -418, three at -439, -425 and -411; weapon rows use y 532.
						if(x.Value.leftStyle > 0)
						{
							equipIcons[x.Key].weaponSlots.SetActive(true);
							equipIcons[x.Key].weaponGemSlot1.transform.parent.gameObject.SetActive(true);

							if(x.Value.midStyle > 0)
							{
								equipIcons[x.Key].weaponGemSlot2.transform.parent.gameObject.SetActive(true);
								if(x.Value.rightStyle > 0)
								{
									equipIcons[x.Key].weaponGemSlot3.transform.parent.gameObject.SetActive(true);
									equipIcons[x.Key].weaponGemSlot1.transform.parent.transform.localPosition = new Vector3(-439, 532, -1);
									equipIcons[x.Key].weaponGemSlot2.transform.parent.transform.localPosition = new Vector3(-425, 532, -1);
									equipIcons[x.Key].weaponGemSlot3.transform.parent.transform.localPosition = new Vector3(-411, 532, -1);
								}
								else
								{
									equipIcons[x.Key].weaponGemSlot3.transform.parent.gameObject.SetActive(false);
									equipIcons[x.Key].weaponGemSlot1.transform.parent.transform.localPosition = new Vector3(-432, 532, -1);
									equipIcons[x.Key].weaponGemSlot2.transform.parent.transform.localPosition = new Vector3(-418, 532, -1);
								}
							}
							else
							{
								equipIcons[x.Key].weaponGemSlot2.transform.parent.gameObject.SetActive(false);
								equipIcons[x.Key].weaponGemSlot3.transform.parent.gameObject.SetActive(false);
								equipIcons[x.Key].weaponGemSlot1.transform.parent.transform.localPosition = new Vector3(-425, 532, -1);
							}
						}
						else
						{
							equipIcons[x.Key].weaponSlots.SetActive(false);
							equipIcons[x.Key].weaponGemSlot1.transform.parent.gameObject.SetActive(false);
							equipIcons[x.Key].weaponGemSlot2.transform.parent.gameObject.SetActive(false);
							equipIcons[x.Key].weaponGemSlot3.transform.parent.gameObject.SetActive(false);
						}

						// Gem sprites are toggled apart from their frames, and a sprite turned on
						// under an inactive frame still does not show. A nonzero gem id must be a
						// key of GHGlobal.inventoryGemUIDMap, or the indexer throws
						// KeyNotFoundException.
						if(x.Value.eidGemLeftStyle > 0)
						{
							equipIcons[x.Key].weaponGemSlot1.gameObject.SetActive(true);
							GemInventorySlotData data = GHGlobal.inventoryGemUIDMap [x.Value.eidGemLeftStyle];
							
							equipIcons[x.Key].weaponGemSlot1.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(data);
						}
						else 
						{
							equipIcons[x.Key].weaponGemSlot1.gameObject.SetActive(false);
						}
						if(x.Value.eidGemMidStyle > 0)
						{
							equipIcons[x.Key].weaponGemSlot2.gameObject.SetActive(true);
							GemInventorySlotData data = GHGlobal.inventoryGemUIDMap [x.Value.eidGemMidStyle];
							equipIcons[x.Key].weaponGemSlot2.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(data);
						}
						else 
						{
							equipIcons[x.Key].weaponGemSlot2.gameObject.SetActive(false);
						}
						if(x.Value.eidGemRightStyle > 0)
						{
							equipIcons[x.Key].weaponGemSlot3.gameObject.SetActive(true);
							GemInventorySlotData data = GHGlobal.inventoryGemUIDMap [x.Value.eidGemRightStyle];
							equipIcons[x.Key].weaponGemSlot3.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(data);
						}
						else 
						{
							equipIcons[x.Key].weaponGemSlot3.gameObject.SetActive(false);
						}
					}
					// Same layout as the weapon branch, with the armor frames on y 440.
					if(x.Key == ITEM_TYPE.ARMOR)
					{
						if(x.Value.leftStyle > 0)
						{
							equipIcons[x.Key].armorSlots.SetActive(true);
							equipIcons[x.Key].armorGemSlot1.transform.parent.gameObject.SetActive(true);

							if(x.Value.midStyle > 0)
							{
								equipIcons[x.Key].armorGemSlot2.transform.parent.gameObject.SetActive(true);
								if(x.Value.rightStyle > 0)
								{
									equipIcons[x.Key].armorGemSlot3.transform.parent.gameObject.SetActive(true);
									equipIcons[x.Key].armorGemSlot1.transform.parent.transform.localPosition = new Vector3(-439, 440, -1);
									equipIcons[x.Key].armorGemSlot2.transform.parent.transform.localPosition = new Vector3(-425, 440, -1);
									equipIcons[x.Key].armorGemSlot3.transform.parent.transform.localPosition = new Vector3(-411, 440, -1);
								}
								else
								{
									equipIcons[x.Key].armorGemSlot3.transform.parent.gameObject.SetActive(false);
									equipIcons[x.Key].armorGemSlot1.transform.parent.transform.localPosition = new Vector3(-432, 440, -1);
									equipIcons[x.Key].armorGemSlot2.transform.parent.transform.localPosition = new Vector3(-418, 440, -1);
								}
							}
							else
							{
								equipIcons[x.Key].armorGemSlot2.transform.parent.gameObject.SetActive(false);
								equipIcons[x.Key].armorGemSlot3.transform.parent.gameObject.SetActive(false);
								equipIcons[x.Key].armorGemSlot1.transform.parent.transform.localPosition = new Vector3(-425, 440, -1);
							}
						}
						else
						{
							equipIcons[x.Key].armorSlots.SetActive(false);
							equipIcons[x.Key].armorGemSlot1.transform.parent.gameObject.SetActive(false);
							equipIcons[x.Key].armorGemSlot2.transform.parent.gameObject.SetActive(false);
							equipIcons[x.Key].armorGemSlot3.transform.parent.gameObject.SetActive(false);
						}

						if(x.Value.eidGemLeftStyle > 0)
						{
							equipIcons[x.Key].armorGemSlot1.gameObject.SetActive(true);
							GemInventorySlotData data = GHGlobal.inventoryGemUIDMap [x.Value.eidGemLeftStyle];
							equipIcons[x.Key].armorGemSlot1.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(data);
						}
						else 
						{
							equipIcons[x.Key].armorGemSlot1.gameObject.SetActive(false);
						}
						if(x.Value.eidGemMidStyle > 0)
						{
							equipIcons[x.Key].armorGemSlot2.gameObject.SetActive(true);
							GemInventorySlotData data = GHGlobal.inventoryGemUIDMap [x.Value.eidGemMidStyle];
							equipIcons[x.Key].armorGemSlot2.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(data);
						}
						else 
						{
							equipIcons[x.Key].armorGemSlot2.gameObject.SetActive(false);
						}
						if(x.Value.eidGemRightStyle > 0)
						{
							equipIcons[x.Key].armorGemSlot3.gameObject.SetActive(true);
							GemInventorySlotData data = GHGlobal.inventoryGemUIDMap [x.Value.eidGemRightStyle];
							equipIcons[x.Key].armorGemSlot3.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(data);
						}
						else 
						{
							equipIcons[x.Key].armorGemSlot3.gameObject.SetActive(false);
						}						
					}

					// Potions show their stack count, e.g. count 5 gives "5"; other items show the
					// enchant level with a plus, e.g. enchantIndex 3 gives "+3", and no label at 0
					// or below.
					if(x.Key == ITEM_TYPE.POTION1 || x.Key == ITEM_TYPE.POTION2)
					{
						equipIcons[x.Key].enchantLabel.enabled = true;
						equipIcons[x.Key].enchantLabel.text = string.Format("{0}", x.Value.count);
					}
					else if(x.Value.enchantIndex > 0)
					{
						equipIcons[x.Key].enchantLabel.enabled = true;
						equipIcons[x.Key].enchantLabel.text = string.Format("+{0}", x.Value.enchantIndex);					
					}
					else
					{
						equipIcons[x.Key].enchantLabel.enabled = false;
					}
				}
				else
				{
					// The placeholder icon name comes from a GHUITextureLoader on the same
					// GameObject, which each button needs for its empty case.
					GHUITextureLoader loader = equipIcons[x.Key].GetComponent<GHUITextureLoader>();
					equipIcons[x.Key].iconTexture.mainTexture = TG.GetIcon(loader.textureName);
					equipIcons[x.Key].iconTexture.shader = StagePropertie.AlphaTest;
					equipIcons[x.Key].iconTexture.enabled = true;

					equipIcons[x.Key].bg.shader = StagePropertie.AlphaTest;
					equipIcons[x.Key].bg.enabled = false;
					equipIcons[x.Key].inventorySlotData = null;
					
					equipIcons[x.Key].enchantLabel.enabled = false;

					// An empty weapon or armor slot hides only its own socket row, though these
					// buttons hold references to both.
					if(x.Key == ITEM_TYPE.WEAPON)
					{
						equipIcons[x.Key].weaponSlots.SetActive(false);
						equipIcons[x.Key].weaponGemSlot1.transform.parent.gameObject.SetActive(false);
						equipIcons[x.Key].weaponGemSlot2.transform.parent.gameObject.SetActive(false);
						equipIcons[x.Key].weaponGemSlot3.transform.parent.gameObject.SetActive(false);
					}
					if(x.Key == ITEM_TYPE.ARMOR)
					{
						
						equipIcons[x.Key].armorSlots.SetActive(false);						
						equipIcons[x.Key].armorGemSlot1.transform.parent.gameObject.SetActive(false);
						equipIcons[x.Key].armorGemSlot2.transform.parent.gameObject.SetActive(false);
						equipIcons[x.Key].armorGemSlot3.transform.parent.gameObject.SetActive(false);
					}
				}
			}
		}
		else //없을경우 보여주지 않는다
		{
			// Colliders are disabled too, so clicks cannot reach the hidden buttons.
			foreach(EquipItemButton x in equipIcons.Values)
			{
				x.iconTexture.enabled = false;
				x.iconTexture.shader = StagePropertie.AlphaTest;
				x.enchantLabel.enabled = false;
				x.GetComponent<Collider>().enabled = false;
				x.bg.shader = StagePropertie.AlphaTest;
				x.bg.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Stores data for OnClick only; nothing on screen changes until RefreshUI runs.
	/// </summary>
	public void SetItem(InventorySlotData inventorySlotData)
	{
		this.inventorySlotData = inventorySlotData; 
	}
	
	void OnClick()
	{
		if(inventorySlotData == null || inventorySlotData.id == 0)
			return;
		
		// Inventory uses NewItemInfoBox, while Shop and LuckyBox use ItemInfoBox; any other UI
		// opens no box but still moves the outline below.
		switch(MenuMainCastle.instance.currentUI)
		{
		case MenuMainCastle.UIType.Inventory:
			NewItemInfoBox.instance.ShowItemInfo(inventorySlotData);
			break;
		case MenuMainCastle.UIType.Shop:
			ItemInfoBox.instance.ShowItemInfo(inventorySlotData);
			break;
		case MenuMainCastle.UIType.LuckyBox:
			ItemInfoBox.instance.ShowItemInfo(inventorySlotData);
			break;
		}
		ShowSelectedBoxOutline();
	}
	
	public void ShowSelectedBoxOutline()
	{
		// Position is set before the parent, and Unity keeps world position when the parent
		// property changes, so the outline stays on the button; the 80x80 scale that follows is
		// local to the new parent, and the copied layer puts the outline under the same camera
		// culling as the button.
		SelectSlot.instance.transform.position = transform.position;
		SelectSlot.instance.transform.parent = transform.parent;
		SelectSlot.instance.transform.localScale = new Vector3(80, 80, 1);
		SelectSlot.instance.GetComponent<UISprite>().spriteName = "selectSlot";
		SelectSlot.instance.gameObject.layer = transform.gameObject.layer;
		
		SelectSlot.Show(false);
		SelectSlot.Show();		
	}
}
