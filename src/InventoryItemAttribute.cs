/*
 * Shows one inventory slot from its InventorySlotData: enchant level, grade icon, item icon,
 * localized name and stack count. On enable, the slot is rebuilt when the slot's enchant level
 * differs from initEnchant.
 */
using UnityEngine;

public class InventoryItemAttribute : ItemAttribute 
{
	/// <summary>
	/// While this holds 0, any slot whose enchant level is positive is rebuilt each time it is
	/// enabled.
	/// </summary>
	private int initEnchant = 0;

	/// <summary>
	/// Requires inventorySlotData to have been set by an earlier Init before the object is enabled.
	/// </summary>
	private void OnEnable()
	{
		if(inventorySlotData.enchantIndex != initEnchant)
		{
			Init(inventorySlotData);
		}
	}

	public override void Init( Client.InventorySlotData inventorySlotData)
	{
		this.inventorySlotData = inventorySlotData;
		GlobalData.NormalItemAttribute attriubute = inventorySlotData.attribute;
		m_Item = attriubute;
		
		gameObject.SetActive(true);
		transform.localScale = Vector3.one;
		UILabel uiEnchant = transform.FindChild("Scale/Enchant").GetComponent<UILabel>();
		// The enchant label is shown only for positive levels. For example, 3 is shown as "+3".
		if(inventorySlotData.enchantIndex > 0)
		{			
			uiEnchant.enabled = true;
			uiEnchant.text = string.Format("+{0}", inventorySlotData.enchantIndex);
		}
		else
		{
			uiEnchant.enabled = false;
		}
		
		// The grade icon is set and enabled only for items that are not normal grade.
		if(GlobalData.NormalItemAttribute.IsNormalGrade(attriubute) == false)
		{
			string spriteName = GlobalData.NormalItemAttribute.GetGradeSpriteNameFromItemInfo(attriubute);
			UISprite uiGradeIcon = transform.FindChild("Scale/GradeIcon").GetComponent<UISprite>();
			uiGradeIcon.spriteName = spriteName;
			uiGradeIcon.enabled = true;
		}
		UISprite uiIcon = transform.FindChild("Scale/Icon").GetComponent<UISprite>();
		uiIcon.spriteName = attriubute.IconIndex;
		TextMesh uiName = transform.FindChild("Scale/ItemName").GetComponent<TextMesh>();
		uiName.text = GetLoc.Get(attriubute.Name);
		TextMesh uiCount = transform.FindChild("Scale/Count").GetComponent<TextMesh>();
		// The count is shown only for stacks above 1, so a single item shows no number.
		if (inventorySlotData.count > 1)
		{
			uiCount.gameObject.SetActive(true);
			uiCount.text = inventorySlotData.count.ToString();
		}
		else
		{
			uiCount.gameObject.SetActive(false);
		}
	}
	
	void OnClick()
	{
	}
}
