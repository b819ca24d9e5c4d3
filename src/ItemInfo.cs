/*
 * Shows a small info popup for an item or a rune while this object is pressed, and hides it on
 * release. Setting ItemID classifies the ID by looking it up first in the item attributes and then
 * in the rune table. OnPress then sends the request to MiniItemInfo or RuneInfoWindow according to
 * that class.
 */
using UnityEngine;


public class ItemInfo : MonoBehaviour {


    enum ItemType
    {
        None = 0,
        Item,
        Rune,
    }

    private ItemType itemType;
    
    private int itemID;
    public int ItemID
    {
        get
        {
            return this.itemID;
        }
        set
        {
            this.itemID = value;
            this.itemType = SetItemType(itemID);
        }
    }

    /// <summary>
    /// An ID found in both tables counts as an item. One found in neither logs a warning and gets
    /// None, so presses then do nothing.
    /// </summary>
    private ItemType SetItemType(int itemID)
    {
        if (GlobalData.instance.itemAttributesMap.ContainsKey(itemID))
        {
            return ItemType.Item;
        }
        else if (GlobalData.instance.runeInfoAttributeMap.ContainsKey(itemID))
        {
            return ItemType.Rune;
        }
        else
        {
            Debug.LogWarning("Not find item type! check item id :" + itemID);
            return ItemType.None;
        }
    }

    void OnPress(bool isPressed)
    {
        if(enabled)
        {
            if (isPressed)
            { 
                ShowItemInfo();
            }
            else
            {
                HideItemInfo();
            }
        }
    }

    void ShowItemInfo()
    {
        if (itemType == ItemType.Item)
        {
            MiniItemInfo.instance.ShowItemInfo(itemID, false, 0, null);
            // Popups are placed at a fixed offset from this object's local position.
            MiniItemInfo.instance.transform.localPosition = new Vector3(this.transform.localPosition.x - 66f, this.transform.localPosition.y - 33, 0);
        }
        else if(itemType == ItemType.Rune)
        {
            RuneInfoWindow.instance.ShowRuneInfo(itemID);
            RuneInfoWindow.instance.transform.localPosition = new Vector3(this.transform.localPosition.x - 58f, this.transform.localPosition.y + 18, 0);
        }
    }

    void HideItemInfo()
    {
        if (itemType == ItemType.Item)
        {
            MiniItemInfo.instance.HideItemInfo();
        }
        else if(itemType == ItemType.Rune)
        {
            RuneInfoWindow.instance.HideRuneInfo();
		}
    }

}
