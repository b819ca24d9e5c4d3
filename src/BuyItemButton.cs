/*
 * Shows the name, price and currency icon of one item from the global attribute map. A click opens
 * a modal confirmation. On Yes, the button either buys the item or, when the user lacks cash,
 * opens the cash purchase window for that item's currency.
 */
using UnityEngine;

public class BuyItemButton : MonoBehaviour
{
    public int itemID;
    public UISprite cashType;
    public TextMesh itemName;
    public UILabel needCost;

    /// <summary>
    /// Set only in Start, and only when itemID is found in the map.
    /// </summary>
    GlobalData.NormalItemAttribute itemAttribute;

    void Awake()
    {
        // Replaces any references assigned in the inspector with the children found by these
        // names, so each child must exist.
        cashType = transform.FindChild("cashType").GetComponent<UISprite>();
        itemName = transform.FindChild("itemName").GetComponent<TextMesh>();
        needCost = transform.FindChild("needCost").GetComponent<UILabel>();
    }

    void Start()
    {
        // An unknown id is logged and the labels are left unfilled.
        if(GlobalData.instance.itemAttributesMap.ContainsKey(itemID)==false)
        {
            Debug.LogError(itemID, this.transform);
            return;
        }

        itemAttribute = GlobalData.instance.itemAttributesMap[itemID];

        cashType.spriteName = GlobalData.NormalItemAttribute.GetCashSpriteNameFromItemInfo(itemAttribute);
        itemName.text = GetLoc.Get(itemAttribute.Name);
        needCost.text = itemAttribute.PriceBuy.ToString();
    }

    void OnClick()
    {
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.ItemBuy].ShowConfirmUI(BuyCallBackFn, GetLoc.Get("아이템 구매"),
                                                                             string.Format(GetLoc.Get("BuyItemButton_아이템구매확인"), GetLoc.Get(itemAttribute.Name)), itemAttribute.Id, Modalable.ModalType.Modal);
    }

    void BuyCallBackFn(ConfirmUI.QueryType quaryType)
    {
        switch(quaryType)
        {
            case ConfirmUI.QueryType.Yes:

                // When cash is short the item is not bought, and the cash window for the item's
                // currency opens instead.
                if(ItemUseMgr.IsEnoughCash(itemAttribute) == false)
                {
                    Debug.LogWarning("Not Enough Money");
                    CashBuyWindow.Show(itemAttribute.CashType, PopupListCamera.ShowCameraVoidCB);
                }
                else
                {
                    ItemUseMgr.BuyItem(itemAttribute);
                }
            break;

            // Declining does nothing further.
            case ConfirmUI.QueryType.No:
            return;
        }
    }
}
