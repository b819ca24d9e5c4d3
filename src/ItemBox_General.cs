/*
 * Renders one inventory item as a slot box, with an icon, a grade background, a stack count, a
 * cash mark, an enhancement label and up to three gem sockets. Defalutinit turns a BoxBasicInfo
 * into slot data and hands it to Init. Init binds the child widgets once, stores the data and
 * calls the base InitComplete with the item box type. UISettingStart then reads the stored data
 * and the current MenuMainCastle screen to decide what each widget shows. SetActiveGemSlot keeps a
 * flag that UISettingStart honors, so sockets can be hidden before or after the box is filled.
 */
using UnityEngine;
using Hanoi;
using Client;

public class ItemBox_General : Boxinterface
{
    /// <summary>
    /// Only Init sets this. UISettingStart reads it, so Init must run before the widgets are
    /// filled.
    /// </summary>
    public Client.InventorySlotData m_ItemInfo { get; private set; }
    
    GameObject m_UI;

    UITexture m_ItemIcon;
    UITexture m_ItemBG;

    UILabel m_lblEnchant;
    UILabel m_lblCount;

    UISprite m_CashMark;
    UISprite m_BlackBG;
    UISprite m_SelectMark;
    UISprite m_SlotBG1;
    UISprite m_SlotBG2;
    UISprite m_SlotBG3;
    
    
    GameObject m_GemSlot;

    bool IsSettingPrefabs = false;
    /// <summary>
    /// Changed through SetActiveGemSlot. When it is false, UISettingStart hides the socket row
    /// whatever the item's styles are.
    /// </summary>
    bool m_IsActiveGem = true;

    /// <summary>
    /// Binds widgets by path under the child named UI. Each path must exist or the chained call
    /// throws. The guard makes the lookups run once per box, and the three socket slots are later
    /// moved and toggled through the parents of their backgrounds.
    /// </summary>
    private void SettingPrefabs()
    {
        if (!IsSettingPrefabs)
        {
            m_UI = transform.FindChild("UI").gameObject;
            m_lblEnchant = transform.FindChild("UI/lblEnchant").GetComponent<UILabel>();
            m_lblCount = transform.FindChild("UI/lblCount").GetComponent<UILabel>();
            m_CashMark = transform.FindChild("UI/CashItemMark").GetComponent<UISprite>();
            m_BlackBG = transform.FindChild("UI/BlackBG").GetComponent<UISprite>();
            m_SelectMark = transform.FindChild("UI/IsSelectedMark").GetComponent<UISprite>();
            m_GemSlot = transform.FindChild("UI/GemSlot").gameObject;
            m_SlotBG1 = transform.FindChild("UI/GemSlot/Slot1/GemSlotBG1").GetComponent<UISprite>();
            m_SlotBG2 = transform.FindChild("UI/GemSlot/Slot2/GemSlotBG2").GetComponent<UISprite>();
            m_SlotBG3 = transform.FindChild("UI/GemSlot/Slot3/GemSlotBG3").GetComponent<UISprite>();
            IsSettingPrefabs = true;
        }
    }

    #region << override >>

    /// <summary>
    /// Looks up the attributes by ItemCID and builds slot data from the info's count, EID, style
    /// and first option, passing zero for the other fields. It then defers to Init, and returns
    /// false when the looked-up attribute is null.
    /// </summary>
    public bool Defalutinit(Boxinterface.BoxBasicInfo _boxInfo)
    {
        var attribute = GlobalData.instance.itemAttributesMap[_boxInfo.ItemCID];
        
        if(attribute == null)
            return false;

        Client.InventorySlotData invenData = new InventorySlotData(attribute, _boxInfo.nCount, 0,  _boxInfo.ItemEID , _boxInfo.iStyle, _boxInfo.iOptionType1, _boxInfo.iOptionLev1, 0, 0, 0);
        
        return Init(invenData, _boxInfo);
    }

    public bool Init(Client.InventorySlotData _itemInfo, Boxinterface.BoxBasicInfo _boxInfo)
    {
        // Binding must come first so m_BlackBG exists on the following lines.
        SettingPrefabs();

        m_ItemInfo = _itemInfo;
        m_BlackBG.enabled = false;
        InitComplete(_boxInfo, Boxinterface.BoxType.eItem);
        return true;
    }
    
    /// <summary>
    /// Needs the data stored by Init. Icon and background textures load through BundleManager
    /// coroutines, so they may appear after this method returns.
    /// </summary>
    protected override void UISettingStart()
    {
        if (m_ItemIcon == null)
            m_ItemIcon = transform.FindChild("UI/ItemIcon").gameObject.AddComponent<UITexture>();
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_ItemIcon, m_ItemInfo.attribute.IconIndex, StagePropertie.AlphaTest, false));

        if (m_ItemBG == null)
        {
            if(m_ItemInfo.attribute.ItemType != Server.ITEM_TYPE.SOUL_STONE)
                m_ItemBG = transform.FindChild("UI/ItemBG").gameObject.AddComponent<UITexture>();
        }
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_ItemBG, GetIconBgByGrade(m_ItemInfo.attribute.Grade), StagePropertie.AlphaTest, false));

        // A count of 1 or less leaves the label empty, while 5 shows "5".
        m_lblCount.text = (m_ItemInfo.count <= 1) ? string.Empty : m_ItemInfo.count.ToString();

        // The cash mark needs both the crystal cash type and the Shop or LuckyBox screen.
        if (m_ItemInfo.attribute.CashType == REWARD_TYPE.eREWARD_CRYSTAL && (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Shop || MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.LuckyBox))
        {
            m_CashMark.enabled = true;
        }
        else
        {
            m_CashMark.enabled = false;
        }

        // The enhancement label shows only on the inventory and sell screens and only at +1 or
        // above; otherwise it is disabled.
        if ((MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Inventory || MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.ItemSell) && m_ItemInfo.enchantIndex > 0 && m_lblEnchant)
        {
            m_lblEnchant.text = string.Format("+{0}", m_ItemInfo.enchantIndex);
            m_lblEnchant.enabled = true;
        }
        else
        {
            m_lblEnchant.enabled = false;
        }

        // Sockets show only for armor and weapons whose leftStyle is above zero, and only while
        // m_IsActiveGem is set.
        if (!m_IsActiveGem)
        {
            m_GemSlot.SetActive(false);
        }
        else if ((m_ItemInfo.attribute.ItemType == Server.ITEM_TYPE.ARMOR || m_ItemInfo.attribute.ItemType == Server.ITEM_TYPE.WEAPON))
        {
            if (m_ItemInfo.leftStyle > 0)
            {
                m_GemSlot.SetActive(true);
                // midStyle is checked only when leftStyle is set, and rightStyle only when
                // midStyle is set, so a right style alone adds no slot. Shown slots are spaced 14
                // units apart and centered: three sit at -14, 0 and 14, two at -7 and 7, and one
                // at 0.
                if (m_ItemInfo.midStyle > 0)
                {
                    if (m_ItemInfo.rightStyle > 0)
                    {
                        m_SlotBG1.transform.parent.transform.localPosition = new Vector3(-14, 0, 0);
                        m_SlotBG2.transform.parent.transform.localPosition = new Vector3(0, 0, 0);
                        m_SlotBG3.transform.parent.transform.localPosition = new Vector3(14, 0, 0);

                        m_SlotBG1.transform.parent.gameObject.SetActive(true);
                        m_SlotBG2.transform.parent.gameObject.SetActive(true);
                        m_SlotBG3.transform.parent.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_SlotBG1.transform.parent.transform.localPosition = new Vector3(-7, 0, 0);
                        m_SlotBG2.transform.parent.transform.localPosition = new Vector3(7, 0, 0);

                        m_SlotBG1.transform.parent.gameObject.SetActive(true);
                        m_SlotBG2.transform.parent.gameObject.SetActive(true);
                        m_SlotBG3.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_SlotBG1.transform.parent.transform.localPosition = new Vector3(0, 0, 0);

                    m_SlotBG1.transform.parent.gameObject.SetActive(true);
                    m_SlotBG2.transform.parent.gameObject.SetActive(false);
                    m_SlotBG3.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                m_GemSlot.SetActive(false);
            }
        }
        else
        {
            m_GemSlot.SetActive(false);
        }
    }

    /// <summary>
    /// Maps grades 2 to 5 to their background names. Any other grade, such as 0, 1 or 6, falls back
    /// to Icon_Blank.
    /// </summary>
    string GetIconBgByGrade(int grade)
    {
        switch (grade)
        {
            case 2:
                return "Icon_BlankRare";
            case 3:
                return "Icon_BlankEpic";
            case 4:
                return "Icon_BlankUniq";
            case 5:
                return "Icon_BlankLegend";
            default:
                return "Icon_Blank";
        }
    }

    /// <summary>
    /// m_GemSlot is null until SettingPrefabs runs, so before then only the flag is stored, and
    /// UISettingStart applies it later.
    /// </summary>
    public void SetActiveGemSlot(bool b)
    {
        if (m_GemSlot)
            m_GemSlot.SetActive(b);

        m_IsActiveGem = b;
    }
    #endregion

    #region << implement >>

    protected override void ShowUI(bool _isShow)
    {
        if(m_UI)
            m_UI.SetActive(_isShow);
    }

    public override void SetSelectMark(bool isActive)
    {
        if (m_SelectMark)
            m_SelectMark.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Uses activeInHierarchy, so it reports false while the box or any parent is inactive, even if
    /// the mark itself is switched on.
    /// </summary>
    public override bool IsSelectMark()
    {
        return (m_SelectMark && m_SelectMark.gameObject.activeInHierarchy);
    }

    #endregion
}
