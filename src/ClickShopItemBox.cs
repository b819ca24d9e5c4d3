/*
 * Opens the shop's item info window for the slot data of the ItemAttribute on this object's
 * parent. The slot data is read once in Start, and a click hides the shop's current item before
 * showing it.
 */
using UnityEngine;
using Client;

public class ClickShopItemBox : MonoBehaviour {

    ItemAttribute m_ItemInfo;
    InventorySlotData m_InvenSlotData;

    // Use this for initialization
	void Start () {
        m_ItemInfo = gameObject.transform.parent.GetComponent<ItemAttribute>();

        if (m_ItemInfo == null)
            Debug.LogWarning("m_ItemInfo == null");

        m_InvenSlotData = m_ItemInfo.inventorySlotData;
	}

    void OnClick()
    {
        if (ShopItemInfoWindow.instance == null)
            Debug.LogWarning("ShopItemInfoWindow.instance == null");

        ItemShop.instance.HideCurrentItem();

        ShopItemInfoWindow.instance.ShowItemInfo(m_InvenSlotData);
    }
}
