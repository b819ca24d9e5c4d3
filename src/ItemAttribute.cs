/*
 * Fills one item slot's display from an InventorySlotData: it keeps the slot and its attribute,
 * activates the object, then writes the localized name, buy price, cash-type sprite, grade sprite
 * and icon into fixed child objects.
 */
using UnityEngine;
using Client;

public class ItemAttribute : MonoBehaviour {
	public InventorySlotData inventorySlotData;

	public GlobalData.NormalItemAttribute m_Item;

	public void Awake()
	{
		
	}
	
	public virtual void Init(InventorySlotData inventorySlotData)
	{
		this.inventorySlotData = inventorySlotData;

		GlobalData.NormalItemAttribute item = inventorySlotData.attribute;
		m_Item = item;

		gameObject.SetActive(true);
		
		// Change name
		transform.FindChild("ItemName").GetComponent<TextMesh>().text = GetLoc.Get(item.Name);

		// Change price
		transform.FindChild("Price").GetComponent<UILabel>().text = item.PriceBuy.ToString();

		// Scale is reset to one on each Init.
		transform.localScale = new Vector3(1f , 1f , 1f);

		string iconTypeSpriteString = GlobalData.NormalItemAttribute.GetCashSpriteNameFromItemInfo(item);
		transform.FindChild("Sprite (iconCashType)").GetComponent<UISprite>().spriteName = iconTypeSpriteString;

		string iconGradeSpriteString = GlobalData.NormalItemAttribute.GetGradeSpriteNameFromItemInfo(item);
		// The grade icon is set and enabled only when a grade sprite name exists; otherwise it is
		// left as it was.
		if(iconGradeSpriteString != string.Empty)
		{
			UISprite iconGrade = transform.FindChild("Sprite (iconGrade)").GetComponent<UISprite>();
			iconGrade.spriteName = iconGradeSpriteString;
			iconGrade.enabled = true;
		}
		

		// An empty IconIndex leaves the icon sprite unchanged.
		if(item.IconIndex != string.Empty)
		{
			transform.FindChild("Sprite (iconItem)").GetComponent<UISprite>().spriteName = item.IconIndex;
		}

	}
}
