/*
 * Item detail popup for a shop item, built on ConfirmUI. Awake caches the child widgets, claims
 * the static instance if none is set yet, and deactivates the window. ShowItemInfo makes it the
 * active window in MenuChracterSceneRoot and fills in the name, enchant level, icon, grade, price,
 * level and first attribute row from the given slot data. The Message handlers only log.
 * PreviewEquipItem passes the item stored by ShowItemInfo to InventoryAvata.
 */
using UnityEngine;

public class ShopItemInfoWindow : ConfirmUI
{
    UISprite gradeIcon;
    UISprite shopItemIcon;
    TextMesh itemName;
    UILabel labelEnchant;
    /// <summary>
    /// Both arrays have room for four entries, but Awake fills only the first two and ShowItemInfo
    /// writes only entry 0.
    /// </summary>
    TextMesh[] textAttributeNames = new TextMesh[4];
    TextMesh[] textAttributeValues = new TextMesh[4];
    TextMesh textEquipLevelValue;
    TextMesh textSellPriceValue;

    public static ShopItemInfoWindow instance;
    public Client.InventorySlotData inventorySlotData;

    void OnDestroy()
    {
        // instance is cleared only when it points at this window, so destroying a second window
        // leaves the first registered.
        base.OnDestroy();
        if (instance == this)
            instance = null;
    }

    // Use this for initialization
    void Awake()
    {
        // The first window to wake becomes instance. Later windows keep working but are not
        // reachable through it.
        if (instance == null)
        {
            instance = this;
        }

        if (GHGlobal.ShowDebugLog) Debug.Log(instance);

        gradeIcon = transform.FindChild("GradeIcon").GetComponent<UISprite>();
        shopItemIcon = transform.FindChild("ItemIcon").GetComponent<UISprite>();
        cashTypeIcon = transform.FindChild("CashTypeIcon").GetComponent<UISprite>();
        itemName = transform.FindChild("ItemName").GetComponent<TextMesh>();
        labelEnchant = transform.FindChild("LabelEnchant").GetComponent<UILabel>();

        // Binds the children TextAttributeName1 and 2 and TextAttributeValue1 and 2.
        for (int i = 0; i < 2; ++i)
        {
            textAttributeNames[i] = transform.FindChild(string.Format("TextAttributeName{0}", i + 1)).GetComponent<TextMesh>();
            textAttributeValues[i] = transform.FindChild(string.Format("TextAttributeValue{0}", i + 1)).GetComponent<TextMesh>();
        }

        textEquipLevelValue = transform.FindChild("TextEquipLevelValue").GetComponent<TextMesh>();
        textSellPriceValue = transform.FindChild("TextSellMoneyValue").GetComponent<TextMesh>();

        // Deactivates itself after caching so the window starts hidden.
        gameObject.SetActive(false);
    }

    public void ShowItemInfo(Client.InventorySlotData inventorySlotData)
    {
        MenuChracterSceneRoot.currentActiveWindow = gameObject;

        this.inventorySlotData = inventorySlotData;

        Debug.LogWarning("구매하는 가격 : " + inventorySlotData.attribute.PriceBuy);

        GlobalData.NormalItemAttribute attribute = inventorySlotData.attribute;
        StagePropertie.RegisteUnload(this);
        // The preview button is hidden for accessory, other and potion tabs, and shown for every
        // other tab.
        if (attribute.StoreTapType == GlobalData.ItemLobbyUiTabType.ACCESSORY || attribute.StoreTapType == GlobalData.ItemLobbyUiTabType.ETC || attribute.StoreTapType == GlobalData.ItemLobbyUiTabType.POTION)
        {
            transform.FindChild("LookAheadButton").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("LookAheadButton").gameObject.SetActive(true);
        }

        if (!GlobalData.NormalItemAttribute.IsNormalGrade(attribute))
        {
            string grade = GlobalData.NormalItemAttribute.GetGradeSpriteNameFromItemInfo(attribute);
            gradeIcon.spriteName = grade;
            gradeIcon.enabled = true;
        }

        itemName.text = attribute.Name;

        if(inventorySlotData.enchantIndex > 0)
        {
            labelEnchant.text = string.Format("+{0}", inventorySlotData.enchantIndex);
            labelEnchant.enabled = true;
        }
        else
        {
            labelEnchant.enabled = false;
        }

        shopItemIcon.spriteName = inventorySlotData.attribute.IconIndex;

        // This check decides the grade icon's final state. An empty sprite name disables it,
        // overriding the setting made earlier for non-normal grades.
        string grade2 = GlobalData.NormalItemAttribute.GetGradeSpriteNameFromItemInfo(inventorySlotData.attribute);
        if (grade2 != string.Empty)
        {
            gradeIcon.spriteName = grade2;
            gradeIcon.enabled = true;
        }
        else
        {
            gradeIcon.enabled = false;
        }

        cashTypeIcon.spriteName = GlobalData.NormalItemAttribute.GetCashSpriteNameFromItemInfo(inventorySlotData.attribute);

        // The price field shows the item's buy price.
        textSellPriceValue.text = inventorySlotData.attribute.PriceBuy.ToString();
        textEquipLevelValue.text = inventorySlotData.attribute.Lv.ToString();

        // Only weapons and armor fill the first attribute row; other types leave it blank.
        int nominalAttributeIndex = 0;
        // Row 0 is cleared first so that a reused window does not keep a previous weapon's or
        // armor's values.
        textAttributeNames[nominalAttributeIndex].text = string.Empty;
        textAttributeValues[nominalAttributeIndex].text = string.Empty;
        switch (inventorySlotData.attribute.ItemType)
        {
            case Server.ITEM_TYPE.WEAPON:
                textAttributeNames[nominalAttributeIndex].text = GetLoc.Get("공격력");
                textAttributeValues[nominalAttributeIndex].text = attribute.AttackDamage.ToString();

                nominalAttributeIndex++;
                break;
            case Server.ITEM_TYPE.ARMOR:
                textAttributeNames[nominalAttributeIndex].text = GetLoc.Get("방어력");
                textAttributeValues[nominalAttributeIndex].text = attribute.Defense.ToString();

                nominalAttributeIndex++;
                break;
        }
    }

    public void MessageSell()
    {
        UnityEngine.Debug.Log(this + "MessageSell");
    }

    public void MessageCancle()
    {
        UnityEngine.Debug.Log(this + "MessageCancle");
    }

    public void MessageEnchant()
    {
        UnityEngine.Debug.Log(this + "MessageEnchant");
    }

    public void MessageEquip()
    {
        UnityEngine.Debug.Log(this + "MessageEquip");
    }

    public void PreviewEquipItem()
    {
        UnityEngine.Debug.Log(this + "PreviewEquipItem");
        // Uses the slot data stored by ShowItemInfo, so ShowItemInfo must run first.
        InventoryAvata.PreviewEquipItemUI(inventorySlotData.attribute);
    }
}
