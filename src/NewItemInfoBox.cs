/*
 * Drives the singleton item detail popup of the lobby inventory. It shows one inventory slot's
 * name, equip requirement, enchant level and stats, compared against what the selected character
 * wears, along with gem slots, sell price and like state. It wires up to four action buttons to
 * equip, unequip, enchant, gem crafting, EXP item use or the skin filter. Show activates the panel
 * and runs Init, which caches child widgets and clears the display; ShowItemInfo must then load a
 * slot before any handler runs. The server-backed handlers share one 0.75 second tap cooldown, and
 * on a result of 1 they update client maps and call ShowItemInfo again to redraw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



/// <summary>
/// Reached through GHSingleton&lt;NewItemInfoBox, NewItemInfoBoxAttribute&gt;.instance. The static
/// members Show, IsEquipableItem, WriteCompreValue and WriteComprePercent need no instance, and
/// every other method works on the one slot that is currently shown.
/// </summary>
public class NewItemInfoBox : GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>
{
    /// <summary>
    /// Header copies of the name and equip-level text that sit outside DetailItemInfo. They are
    /// what shows while the detail panel is closed, and base_itemName is hidden while that panel is
    /// open.
    /// </summary>
    private TextMesh base_itemName;
    private TextMesh base_textEquipLevelValue;

    /// <summary>
    /// Found by a scene-wide path in Init rather than under this transform. It is switched off
    /// while the detail panel is open and back on when the panel closes.
    /// </summary>
    private GameObject itemListCamera;
    private GameObject detailItemInfo;

    /// <summary>
    /// Detail-panel counterparts of the header texts. textEquipLevelValue always receives the same
    /// string as base_textEquipLevelValue, in both branches of ShowItemInfo.
    /// </summary>
    private TextMesh textEquipLevelValue;
    private TextMesh itemName;
    private TextMesh grade;

    /// <summary>
    /// itemIcon receives its texture asynchronously from a BundleManager coroutine. itemIconBG is
    /// chosen synchronously from the item's grade.
    /// </summary>
    private UITexture itemIcon;
    private UITexture itemIconBG;
    private UISprite iconLike;
    /// <summary>
    /// labelEnchant shows "+N" only for previewable items with a nonzero enchant index. labelCount
    /// is enabled only for stacks larger than one.
    /// </summary>
    private UILabel labelEnchant;
    private UILabel labelCount;

    // 판매
    private GameObject SellGoldInfo;
    /// <summary>
    /// Sell price text inside SellGoldInfo. It is filled only when the item has a price, is marked
    /// for sale, and is not one of the excluded ticket, key or id cases.
    /// </summary>
    private UILabel lblSellGold;

    /// <summary>
    /// Four stat rows (name and value label pairs) and three gem slots, sized to match the loops in
    /// Init. Row 0 holds attack or defense for weapons and armor, and item options follow from the
    /// next free row.
    /// </summary>
    private UILabel[] textAttributeNames = new UILabel[4];
    private UILabel[] textAttributeValues = new UILabel[4];
    private UILabel[] textAttributeGems = new UILabel[3];
    /// <summary>
    /// For each gem slot, gemIcons holds the inserted gem's icon and gemIconBGs holds the slot
    /// frame. A slot that exists but has no gem shows only the frame.
    /// </summary>
    private UITexture[] gemIcons = new UITexture[3];
    private UITexture[] gemIconBGs = new UITexture[3];
    /// <summary>
    /// The slot currently displayed. ShowItemInfo sets it and ClearItemInfo resets it to null, so
    /// each Message handler may only run after a ShowItemInfo call.
    /// </summary>
    [HideInInspector]
    public Client.InventorySlotData inventorySlotData;

    /// <summary>
    /// Action buttons in screen order. Each one's SendMessageParent.functionName is set to the name
    /// of one of this class's Message methods, which selects what a tap does. button4st is used
    /// only as the skin filter toggle.
    /// </summary>
    private GameObject button1st;
    private GameObject button2st;
    private GameObject button3st;
    private GameObject button4st;

    /// <summary>
    /// A Time.time value; MessageEquip, MessageUnEquip and MessageUseEXPItemCB ignore calls made
    /// before it. Each of them sets it 0.75 seconds ahead, so all three share one cooldown.
    /// Example: a tap at 10.0 blocks any of them until after 10.75.
    /// </summary>
    private float fWaitTime;

    /// <summary>
    /// item is the slot's own attribute; itemOption is the attribute whose option list is
    /// displayed. ShowItemInfo may swap itemOption to a bundle base entry for potions, and
    /// MessageViewDetailInfo resets it to item.
    /// </summary>
    private GlobalData.NormalItemAttribute item;
    private GlobalData.NormalItemAttribute itemOption;

    /// <summary>
    /// Cached like state for the shown item's UID. It is refreshed from likeItemList whenever the
    /// detail panel is drawn or the like is toggled.
    /// </summary>
    private bool isLikeItem;

    /// <summary>
    /// Turns the panel on or off. Every show rebuilds the cached references through Init, which
    /// also clears the display and drops the stored slot, so ShowItemInfo has to follow. Calls are
    /// ignored while a stage instance exists and its StageStart is false.
    /// </summary>
    public static void Show(bool visible)
    {
        // 코드 해킹 대비. (게임 진행중에만 visible = true가 가능하도록 막기.)
        if (StagePropertie.instance == null || StagePropertie.instance.StageStart == true)
        {
        }
        else
        {
            // Reached only when a stage instance exists and StageStart is false. Nothing is
            // toggled, so the panel keeps its current active state.
            return;
        }

        // Hiding only deactivates the object, which triggers OnDisable. Cached references and slot
        // data stay as they were.
        GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>.instance.gameObject.SetActive(visible);

        if (visible == true)
        {
            // Init runs on every show rather than once, so the references are looked up again from
            // the current hierarchy each time.
            GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>.instance.Init();
        }
    }


    /// <summary>
    /// Restores the header name, which MessageViewDetailInfo hides. Without this, closing the panel
    /// while the detail view is open would leave the header name hidden.
    /// </summary>
    void OnDisable()
    {
        this.base_itemName.gameObject.SetActive(true);
    }

    /// <summary>
    /// Looks up each child widget by its path under this transform and caches it, then clears the
    /// display. FindChild returns null for a missing path, so the GetComponent or gameObject access
    /// on that line would throw.
    /// </summary>
    void Init()
    {
        for (int i = 0; i < 4; i++)
        {
            // Child names are numbered from 1, so index i maps to the name ending in i + 1.
            // Example: i = 0 finds TextAttributeName1 and TextAttributeValue1.
            textAttributeNames[i] = transform.FindChild(string.Format("DetailItemInfo/Attributes/TextAttributeName{0}", i + 1)).GetComponent<UILabel>();
            textAttributeValues[i] = transform.FindChild(string.Format("DetailItemInfo/Attributes/TextAttributeValue{0}", i + 1)).GetComponent<UILabel>();
        }

        for (int i = 0; i < 3; i++)
        {
            textAttributeGems[i] = transform.FindChild(string.Format("DetailItemInfo/Attributes/TextAttributeGem{0}", i + 1)).GetComponent<UILabel>();
            gemIcons[i] = transform.FindChild(string.Format("DetailItemInfo/Attributes/GemIcon{0}", i + 1)).GetComponent<UITexture>();
            gemIconBGs[i] = transform.FindChild(string.Format("DetailItemInfo/Attributes/GemIconBG{0}", i + 1)).GetComponent<UITexture>();
        }

        base_itemName = transform.FindChild("ItemName").GetComponent<TextMesh>();
        base_textEquipLevelValue = transform.FindChild("TextEquipLevelValue").GetComponent<TextMesh>();

        // The names 1stButton to 4stButton are matched exactly as written in the hierarchy.
        button1st = transform.FindChild("1stButton").gameObject;
        button2st = transform.FindChild("2stButton").gameObject;
        button3st = transform.FindChild("3stButton").gameObject;
        button4st = transform.FindChild("4stButton").gameObject;

        // GameObject.Find searches the whole scene and returns only active objects, so
        // MenuMainItemListUI2 and its Camera must be active when Init runs.
        itemListCamera = GameObject.Find("MenuMainItemListUI2/Camera").gameObject;
        detailItemInfo = transform.FindChild("DetailItemInfo").gameObject;

        grade = transform.FindChild("DetailItemInfo/ItemGrade").GetComponent<TextMesh>();
        itemIcon = transform.FindChild("DetailItemInfo/ItemIcon").GetComponent<UITexture>();
        itemIconBG = transform.FindChild("DetailItemInfo/ItemIconBG").GetComponent<UITexture>();
        labelEnchant = transform.FindChild("DetailItemInfo/LabelEnchant").GetComponent<UILabel>();
        labelCount = transform.FindChild("DetailItemInfo/Count").GetComponent<UILabel>();
        textEquipLevelValue = transform.FindChild("DetailItemInfo/TextEquipLevelValue").GetComponent<TextMesh>();
        itemName = transform.FindChild("DetailItemInfo/ItemName").GetComponent<TextMesh>();

        // 판매
        SellGoldInfo = transform.FindChild("DetailItemInfo/SellGoldInfo").gameObject;
        // The sell price label is looked up under SellGoldInfo, so both are found whether or not
        // the price is visible.
        lblSellGold = transform.FindChild("DetailItemInfo/SellGoldInfo/lblSellGold").GetComponent<UILabel>();
        iconLike = transform.FindChild("DetailItemInfo/BtnLike/IconLike").GetComponent<UISprite>();

        // ClearItemInfo writes to itemName and textEquipLevelValue, so this call must stay after
        // those lookups.
        ClearItemInfo();
    }

    /// <summary>
    /// Labels button 4 with the opposite action of the given state. _hide true gives the 스킨보이기 text
    /// with iconShowSkin; false gives the 스킨숨기기 text with iconHideSkin. Callers pass
    /// Player.GetSkinFilter() or the value just stored in the SkinFilter pref.
    /// </summary>
    void SetSkilFilterButton(bool _hide)
    {
        if (_hide == true)
        {
            button4st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("스킨보이기");
            button4st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "iconShowSkin";

        }
        else
        {
            button4st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("스킨숨기기");
            button4st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "iconHideSkin";
        }
    }

    /// <summary>
    /// Loads a slot into the panel. It stores the slot, decides which buttons appear and which
    /// handler each calls, sets the enchant label and the header name and equip-level line, and
    /// redraws the detail view when it is open. The equip and unequip callbacks call it again after
    /// each server change, so it is rerun on the same slot.
    /// </summary>
    public void ShowItemInfo(Client.InventorySlotData inventorySlotData, bool isEquip = false)
    {
        StagePropertie.RegisteUnload(this, false);

        // The selected character, not the account's start character, is the reference for the
        // equip checks and level colors here.
        Server.ClassType currentClassTypes = MenuMainCastle.SelectCharacterType;
        this.inventorySlotData = inventorySlotData;
        item = inventorySlotData.attribute;

        // By default the item's own option list is displayed. A potion with a nonzero BundleBaseID
        // takes its options from the base entry in itemAttributesMap instead.
        itemOption = item;
        if (item.BundleBaseID != 0)
        {
            if (item.ItemType == Server.ITEM_TYPE.POTION1 || item.ItemType == Server.ITEM_TYPE.POTION2)
            {
                // If the base entry is absent it is logged and the item's own options are shown.
                if (false == GlobalData.instance.itemAttributesMap.ContainsKey(item.BundleBaseID))
                {
                    // The log carries both the missing base ID and the item's own ID; display
                    // continues with the item's own options.
                    Debug.LogError(string.Format(" GlobalData.instance.itemAttributesMap.ContainsKey(item.BundleBaseID) == false) :: bundleBaseID : {0}, ID : {1}", item.BundleBaseID, item.Id));
                }
                else
                {
                    itemOption = GlobalData.instance.itemAttributesMap[item.BundleBaseID];
                }
            }
        }

        // IsEquipableItem is called with checkLevel true, so it indexes classAttributeMap by the
        // selected class; the ContainsKey test runs first.
        bool isEquipable = GHGlobal.classAttributeMap.ContainsKey(currentClassTypes) && IsEquipableItem(item, currentClassTypes, true);

        // Previewable here means a weapon, armor, accessory or potion tab item, where both the
        // item's equip class and the selected class have entries in classAttributeMap. This flag
        // controls the enchant button and the enchant label.
        bool enablePreview = (item.StoreTapType == GlobalData.ItemLobbyUiTabType.ARMOR || item.StoreTapType == GlobalData.ItemLobbyUiTabType.WEAPON || item.StoreTapType == GlobalData.ItemLobbyUiTabType.ACCESSORY || item.StoreTapType == GlobalData.ItemLobbyUiTabType.POTION)
            && GHGlobal.classAttributeMap.ContainsKey(item.EquipClass) && GHGlobal.classAttributeMap.ContainsKey(currentClassTypes);

        // 장갑이나, 무기등 착용이 가능한가? => MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Inventory : 인벤
        if (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Inventory)
        {
            // First pass for the inventory screen sets the default wiring: equip on button 1,
            // enchant on button 2, and craft on button 3. Outside the inventory screen this method
            // changes no button, so all of them keep their previous state.
            this.button1st.SetActive(true);
            this.button2st.SetActive(true);
            this.button3st.SetActive(false);

            // Setting functionName decides which of this class's methods a tap on the button
            // reaches. The same component is rewired each time a slot is shown.
            SendMessageParent sendMessageParent = this.button1st.GetComponent<SendMessageParent>();
            sendMessageParent.functionName = "MessageEquip";
            this.button1st.transform.FindChild("Text").GetComponent<TextMesh>().text = GetLoc.Get("착용");
            this.button1st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "iconEquip";

            sendMessageParent = this.button2st.GetComponent<SendMessageParent>();
            sendMessageParent.functionName = "MessageEnchant";
            this.button2st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("강화");
            this.button2st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "iconUpgradeItem";

            // Only weapons and armor get the craft button; other types keep it hidden from the
            // line above.
            if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.WEAPON || 
                inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.ARMOR)
            {
                this.button3st.SetActive(true);
                sendMessageParent = this.button3st.GetComponent<SendMessageParent>();
                sendMessageParent.functionName = "MessageCraft";
                this.button3st.transform.FindChild("Icon").gameObject.SetActive(true);
                this.button3st.transform.FindChild("Text").gameObject.SetActive(true);
                this.button3st.transform.FindChild("Text").GetComponent<TextMesh>().text = GetLoc.Get("세공");
                this.button3st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "Icon_GemMenu";
                // The craft icon is rescaled to 44 by 35 each time this branch runs.
                this.button3st.transform.FindChild("Icon").GetComponent<UISprite>().transform.localScale = new Vector3(44, 35, 1);
            }
        }

        // 인벤 : 강화 버튼
        if (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Inventory)
        {
            // Second pass narrows visibility. Button 1 shows only when the selected character can
            // equip the item, and button 2 only when the item is previewable. The skin filter
            // button is hidden until the worn-skin case below turns it back on.
            this.button1st.SetActive(isEquipable);
            this.button2st.SetActive(enablePreview);
            this.button4st.SetActive(false);

            if (isEquipable == true) // 착용가능 상황
            {
                // The item counts as worn only when the class's equip map holds a non-null entry
                // for this item type whose itemUID matches this slot's. Another item of the same
                // type being worn leaves the button on equip.
                if (GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap.ContainsKey(inventorySlotData.attribute.ItemType) == true &&
                    GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[inventorySlotData.attribute.ItemType] != null &&
                    GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[inventorySlotData.attribute.ItemType].itemUID == inventorySlotData.itemUID
                    ) // 착용중
                {
                    // 스킨 예외 처리
                    if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.Skin)
                    {
                        // A worn skin gets the unequip action plus the filter toggle.
                        SendMessageParent SendMessagePa = this.button1st.GetComponent<SendMessageParent>();
                        SendMessagePa.functionName = "MessageUnEquip";
                        this.button1st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("해제");

                        button4st.SetActive(true);
                        // The toggle's label follows the stored filter state through
                        // SetSkilFilterButton.
                        bool isFilter = Player.GetSkinFilter();
                        if (isFilter == true)
                            SetSkilFilterButton(true);
                        else
                            SetSkilFilterButton(false);

                    }
                    else
                    {
                        // Any other worn item only switches button 1 to unequip.
                        SendMessageParent sendMessageParent1 = this.button1st.GetComponent<SendMessageParent>();
                        sendMessageParent1.functionName = "MessageUnEquip";
                        this.button1st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("해제");
                    }
                }
                else// 미착용
                {
                    // An equipable item that is not worn keeps the equip action and label.
                    SendMessageParent sendMessageParent = this.button1st.GetComponent<SendMessageParent>();
                    sendMessageParent.functionName = "MessageEquip";
                    this.button1st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("착용");
                }
            }

            if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.USEABLE_ITEM)
            {
                // Usable items override the equip wiring. Button 1 is shown even when
                // IsEquipableItem returned false, and a tap goes to MessageUseEXPItem.
                this.button1st.SetActive(true);
                SendMessageParent sendMessageParent1 = this.button1st.GetComponent<SendMessageParent>();
                sendMessageParent1.functionName = "MessageUseEXPItem";
                this.button1st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("사용");
            }
        }

        if (enablePreview == true)
        {
            // Example: enchantIndex 3 gives "+3"; 0 gives an empty string, and the label is
            // disabled a few lines below.
            labelEnchant.text = inventorySlotData.enchantIndex == 0 ? string.Empty : string.Format("+{0}", inventorySlotData.enchantIndex);

            labelEnchant.enabled = true;
            // At or above the item's EnchantCount, the enchant button reads MAX instead of the
            // localized enchant text. MessageEnchant makes the same comparison and shows a notice
            // instead of opening the window. Example: enchantIndex 10 with EnchantCount 10 reads
            // MAX.
            if (inventorySlotData.enchantIndex >= item.EnchantCount)
            {
                this.button2st.GetComponentInChildren<TextMesh>().text = "MAX";
            }
            else
            {
                this.button2st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("강화");
            }

            if (inventorySlotData.enchantIndex == 0)
                labelEnchant.enabled = false;
        }
        else
        {
            // Items that are not previewable never show an enchant label.
            labelEnchant.enabled = false;
        }

        // The header name is colored by the item's grade through its MaterialConfig component.
        base_itemName.text = GetLoc.Get(item.Name);
        MaterialConfig base_itemNameConfig = this.base_itemName.GetComponent<MaterialConfig>();
        base_itemNameConfig.ChangeFontColor(GlobalData.NormalItemAttribute.ColorByItemGrade(item));

        // Color codes for rich text: nColor marks a requirement that is met, rColor one that is
        // not.
        string nColor = "dfd8bd";
        string rColor = "ff0000";
        string levelColor;
        string limitColor;
        // The level part uses rColor when the selected class has no entry in classAttributeMap, or
        // when its Level is below the item's Lv. Example: level 29 against Lv 30 gives rColor;
        // level 30 gives nColor.
        if (GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) == true && GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level >= inventorySlotData.attribute.Lv)
            levelColor = nColor;
        else
            levelColor = rColor;

        // The class part uses nColor for items of the selected class or PC_Public, and rColor for
        // any other class.
        if(item.EquipClass == MenuMainCastle.SelectCharacterType || item.EquipClass == Server.ClassType.PC_Public )
            limitColor = nColor;
        else
            limitColor = rColor;

        // Level 1 items whose class string equals the localized 공용 text, excluding potion-tab
        // items, show only the class. The tab check compares the enum value's name with "POTION".
        // Every other item shows the localized equip-level label, "Lv N" and the class.
        if(inventorySlotData.attribute.Lv == 1 && StringConverter.ConvertToClassString(item.EquipClass) == GetLoc.Get("공용")
			&& (string.Format("{0}", item.StoreTapType) != "POTION"))
        {
            this.base_textEquipLevelValue.text = string.Format("<color=#{1}>{0}</color>", StringConverter.ConvertToClassString(item.EquipClass), limitColor);
            this.textEquipLevelValue.text = this.base_textEquipLevelValue.text;
        }
        else
        {
            // The label is a fixed color; the level and class parts take levelColor and
            // limitColor. Example: "Lv 30" in rColor when the character is level 29.
            this.base_textEquipLevelValue.text = string.Format("<color=#cfb571>{0}</color><color=#{1}> Lv {2} </color><color=#{3}>/ {4}</color>", GetLoc.Get("착용레벨"), levelColor, inventorySlotData.attribute.Lv, limitColor, StringConverter.ConvertToClassString(item.EquipClass));
            this.textEquipLevelValue.text =  string.Format("<color=#cfb571>{0}</color><color=#{1}> Lv {2} </color><color=#{3}>/ {4}</color>", GetLoc.Get("착용레벨"), levelColor, inventorySlotData.attribute.Lv, limitColor, StringConverter.ConvertToClassString(item.EquipClass));
        }

        // Keeps an already open detail view in step with the new slot. While the detail view is
        // closed, its widgets are filled only when MessageViewDetailInfo runs.
        if (this.detailItemInfo.activeInHierarchy == true)
        {
            MessageViewDetailInfo();
        }
    }

    /// <summary>
    /// True for weapon, armor and skin tab items whose equip class is the selected character's or
    /// PC_Public.
    /// </summary>
    private static bool IsPreviewableItem(Client.InventorySlotData inventorySlotData, GlobalData.NormalItemAttribute item)
    {
        return (item.StoreTapType == GlobalData.ItemLobbyUiTabType.ARMOR || item.StoreTapType == GlobalData.ItemLobbyUiTabType.WEAPON || item.StoreTapType == GlobalData.ItemLobbyUiTabType.SKIN)
            && (MenuMainCastle.SelectCharacterType == inventorySlotData.attribute.EquipClass
            || inventorySlotData.attribute.EquipClass == Server.ClassType.PC_Public);  
    }

    /// <summary>
    /// Decides whether classType can equip item. With checkLevel true, classType must be a key of
    /// classAttributeMap, because a missing key throws; a class level below item.Lv returns false.
    /// A class-bound item must then match both the selected character and classType. Example: an
    /// archer item checked with PC_Archer while a warrior is selected returns false.
    /// </summary>
    public static bool IsEquipableItem(GlobalData.NormalItemAttribute item, Server.ClassType classType, bool checkLevel)
    {
        if (checkLevel)
        {
            int level = GHGlobal.classAttributeMap[classType].Level;
            if (level < item.Lv)
            {
                return false;
            }
        }

        // The tab must be armor, weapon, accessory, potion or skin. The two class clauses together
        // mean a PC_Public item always passes, and any other item needs EquipClass, the selected
        // class and classType to be equal.
        return (item.StoreTapType == GlobalData.ItemLobbyUiTabType.ARMOR || item.StoreTapType == GlobalData.ItemLobbyUiTabType.WEAPON || item.StoreTapType == GlobalData.ItemLobbyUiTabType.ACCESSORY || item.StoreTapType == GlobalData.ItemLobbyUiTabType.POTION || item.StoreTapType == GlobalData.ItemLobbyUiTabType.SKIN)
            && (item.EquipClass == MenuMainCastle.SelectCharacterType || item.EquipClass == Server.ClassType.PC_Public)
            && (item.EquipClass == Server.ClassType.PC_Public || classType == item.EquipClass);
    }

    /// <summary>
    /// Converts an option's stored value into the number displayed. Percent-style options
    /// (critical, dodge, and the elemental add and reduce types) are multiplied by 100, so 0.05
    /// gives 5. Other Multiply options show their excess over 1 as a percentage, so 1.2 gives about
    /// 20; additive ones keep their value.
    /// </summary>
    private float GetItemOptionValue(GlobalData.OptionType optionType)
    {
        float optionValue = 0;

        if (optionType.optionType == GlobalData.SkillOption.Critical ||
            optionType.optionType == GlobalData.SkillOption.Dodge ||

            optionType.optionType == GlobalData.SkillOption.AddFireDamage ||
            optionType.optionType == GlobalData.SkillOption.AddWaterDamage ||
            optionType.optionType == GlobalData.SkillOption.AddNatureDamage ||
            optionType.optionType == GlobalData.SkillOption.AddLightDamage ||
            optionType.optionType == GlobalData.SkillOption.AddDarknessDamage ||

            optionType.optionType == GlobalData.SkillOption.ReduceFireDamage ||
            optionType.optionType == GlobalData.SkillOption.ReduceWaterDamage ||
            optionType.optionType == GlobalData.SkillOption.ReduceNatureDamage ||
            optionType.optionType == GlobalData.SkillOption.ReduceLightDamage ||
            optionType.optionType == GlobalData.SkillOption.ReduceDarknessDamage)
        {
            optionValue = (float)(optionType.optionValue * 100);
        }
        else
        {
            optionValue = optionType.optionOperator == GlobalData.OptionOperator.Multiply ? (optionType.optionValue - 1) * 100 : optionType.optionValue;

            if (optionType.optionType == GlobalData.SkillOption.MoveSpeed)
            {
                // MoveSpeed is scaled after the operator step. Example: additive 0.5 gives 5, and
                // Multiply 1.1 gives about 100.
                optionValue *= 10;
            }
        }

        return optionValue;
    }

    /// <summary>
    /// Formats with one decimal and, when that decimal digit is 0, drops the last two characters
    /// together with the separator. Example: 3.0 gives "3" and 2.5 stays "2.5". The n1 format also
    /// adds group separators from the current culture.
    /// </summary>
    private string FloatToString(float value)
    {
        string retString = string.Format("{0:n1}", value);
        if (retString.Substring(retString.Length - 1, 1) == "0")
            retString = retString.Substring(0, retString.Length - 2);

        return retString;
    }

    /// <summary>
    /// Places a value text to the right of its label: ConstSize past leftText's local position,
    /// plus textSize for each character beyond textLength. Example: a 7-character label with
    /// textLength 4, textSize 10 and ConstSize 50 lands 80 units to the right.
    /// </summary>
    private Vector3 ValuePositionByTextLength(TextMesh rightText, TextMesh leftText, int textLength, int textSize, int ConstSize)
    {
        Vector3 tempVector = Vector3.zero;

        if (leftText.text.Length > textLength)
        {
            tempVector = leftText.transform.localPosition + new Vector3(ConstSize + (leftText.text.Length - textLength) * textSize, 0, 0);
        }
        else
        {
            tempVector = leftText.transform.localPosition + new Vector3(ConstSize, 0, 0);
        }

        return tempVector;
    }

    /// <summary>
    /// Builds a color-tagged delta such as "[00ff00](▲12)[-]" for NGUI labels. With _value1 0 an
    /// increase is green and a decrease red; any other _value1 swaps the two colors, which the
    /// option list uses for SKillCoolTime.
    /// </summary>
    public static string WriteCompreValue(float compareValue, int _value1 = 0)
    {
        string strValue = "";
        strValue = string.Format("{0:n0}", compareValue);

        if (_value1 == 0)
        {
            // The sign test truncates to int, so any value strictly between -1 and 1 returns an
            // empty string. Example: 0.7 shows nothing even though n0 would print 1.
            if ((int)compareValue > 0)
            {
                return string.Format("[00ff00](▲{0:n0})[-]", strValue);
            }
            else if ((int)compareValue < 0)
            {
                // strValue already carries the minus sign from the n0 format, so Substring(1)
                // strips it and only the arrow shows direction. Example: -12 gives
                // "[c80000](▼12)[-]".
                return string.Format("[c80000](▼{0:n0})[-]", strValue.Substring(1, strValue.Length - 1));
            }
            else
            {
                return "";
            }
        }
        else
        {
            if ((int)compareValue > 0)
            {
                return string.Format("[c80000](▲{0:n0})[-]", strValue);
            }
            else if ((int)compareValue < 0)
            {
                return string.Format("[00ff00](▼{0:n0})[-]", strValue.Substring(1, strValue.Length - 1));
            }
            else
            {
                return "";
            }
        }
    }

    /// <summary>
    /// Percent variant for TextMesh labels. It colors the mesh's material with statUp or statDown
    /// and returns text such as "(▲2.5%)", dropping the minus for decreases. Here the sign test
    /// uses the float itself, so 0.3 still counts; zero returns empty and leaves the color
    /// unchanged.
    /// </summary>
    public static string WriteComprePercent(TextMesh textMesh, float compareValue)
    {
        string strValue = "";
        strValue = string.Format("{0:n1}", compareValue);

        if (compareValue > 0)
        {
            textMesh.GetComponent<Renderer>().material.color = UIColor.statUp;
            return string.Format("(▲{0:n1}%)", strValue);
        }
        else if (compareValue < 0)
        {
            textMesh.GetComponent<Renderer>().material.color = UIColor.statDown;
            return string.Format("(▼{0:n1}%)", strValue.Substring(1, strValue.Length - 1));
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Flips the SkinFilter PlayerPref between 1 and 0 according to Player.GetSkinFilter(), and
    /// relabels button 4 to match. It then flags the inventory to refresh its equip info and
    /// rebuilds the hero mesh.
    /// </summary>
    private void MessageFilterSkin()
    {
        bool isFilter = Player.GetSkinFilter();
        if (isFilter == true)
        {
            PlayerPrefs.SetInt("SkinFilter", 0);
            SetSkilFilterButton(false);
        }

        else
        {
            PlayerPrefs.SetInt("SkinFilter", 1);
            SetSkilFilterButton(true);
        }

        // Setting IsChangeEquipInfo here marks the inventory's equip info for a refresh after the
        // filter changes.
        GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.IsChangeEquipInfo = true;

        GHSingleton<MenuStateUI, MenuStateUIAttribute>.instance.RefreshHeroMesh();
    }
    // 구매
    public void MessageBuy()
    {
        // Buying is refused once the held item count reaches maxHaveItemCount. The dialog's
        // callback, MessageItemInventoryExtend, offers to extend the inventory. Example: 100 of
        // 100 slots in use blocks the purchase.
        if (GHGlobal.instance.userInfo.maxHaveItemCount <= GHGlobal.instance.GetInventoryHaveItemCount())
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(MessageItemInventoryExtend,
                GetLoc.Get("인벤토리공간부족_타이틀"),
                GetLoc.Get("인벤토리 공간이 부족합니다."),
                Modalable.ModalType.Modal,
                GetLoc.Get("_확장"),
                GetLoc.Get("닫기"), true
                );
            return;
        }

        // 착용 레벨제한
        if(GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level < inventorySlotData.attribute.Lv)
        {
            // Reached when the selected character's level is below the item's Lv.
            // classAttributeMap is indexed directly in the test above, so the selected class must
            // have an entry.
            ConfirmUI.ShowOnlyConfirm(null,
                GetLoc.Get("구매_오류"),
                GetLoc.Get("ERROR_REASON_GUILD_NOT_ENOUGH_LEV"),
                Modalable.ModalType.Modeless,
                GetLoc.Get("_확인"),
                GetLoc.Get("취소"), true
                );
            return;
        }

        // Only after both checks does the trading confirm UI receive the slot, with the
        // buy-confirmation title and the price label.
        GHSingleton<TradingConfirmUI, TradingConfirmUIAttribute>.instance.ShowConfirmUI(GetLoc.Get("_구매확인"),
            GetLoc.Get("구매 가격"),
            inventorySlotData
            );
    }

    /// <summary>
    /// Confirm callback; only a Yes answer asks the inventory UI to extend.
    /// </summary>
    private void MessageItemInventoryExtend(ConfirmUI.QueryType quaryType)
    {
        if (quaryType == ConfirmUI.QueryType.Yes)
        {
            GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.MessageExtend();
        }
    }

    /// <summary>
    /// Cancel handler that only writes a log line, and only when debug logging is on.
    /// </summary>
    public void MessageCancle()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(this + ("MessageCancle"));
        }
    }

    /// <summary>
    /// Opens the enchant window for the shown slot. If its enchantIndex has reached the item's
    /// EnchantCount, a notice is shown instead, and its callback restores the popup list camera.
    /// </summary>
    public void MessageEnchant()
    {
        if (inventorySlotData.enchantIndex >= inventorySlotData.attribute.EnchantCount)
        {
            ConfirmUI.ShowOnlyConfirm(MaximumEnchantCallBackFn,
                GetLoc.Get("_아이템강화"),
                string.Format(GetLoc.Get("더 이상 강화할 수 없습니다.")),
                Modalable.ModalType.Modeless,
                GetLoc.Get("_확인"),
                GetLoc.Get("취소"), true
                );
            return;
        }
        GHSingleton<ItemEnchantWindow, ItemEnchantWindowAttribute>.instance.ShowItem(inventorySlotData); //이건 다른 강화 ui에 들어가는 것.
    }

    /// <summary>
    /// Runs on any answer to the max-enchant notice. It shows the popup list camera and closes the
    /// detail view if it is open.
    /// </summary>
    private void MaximumEnchantCallBackFn(ConfirmUI.QueryType quaryType)
    {
        PopupListCamera.Show(true);
        if (detailItemInfo.activeInHierarchy == true)
        {
            MessageOffDetailInfo();
        }
    }

    /// <summary>
    /// Callback for the level notice in MessageEquip; it brings back the popup list camera whatever
    /// the answer.
    /// </summary>
    private void ShowPopupListCamera(ConfirmUI.QueryType quaryType)
    {
        PopupListCamera.Show(true);
    }
    // 장비 착용
    public void MessageEquip()
    {
        //단계가 진행되는
        if (fWaitTime > Time.time)
            return;
        // The cooldown starts before the checks below, so a rejected tap also blocks the next 0.75
        // seconds.
        fWaitTime = Time.time + 0.75f;

        // A slot id of 0 is treated as no item, and nothing is sent.
        if (inventorySlotData.id == 0)
        {
            return;
        }

        // Items bound to another class are rejected with only a debug log. ShowItemInfo hides the
        // equip button for them on the inventory screen.
        if (inventorySlotData.attribute.EquipClass != Server.ClassType.PC_Public && inventorySlotData.attribute.EquipClass != MenuMainCastle.SelectCharacterType)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("착용할 수 없는 클래스 입니다. 여기 오면 버그임");
            }
            return;
        }

        // A level below the item's Lv shows a notice with empty button texts and sends nothing to
        // the server.
        if (GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level < inventorySlotData.attribute.Lv)
        {
            ConfirmUI.ShowOnlyConfirm(ShowPopupListCamera,
                GetLoc.Get("안내"),
                GetLoc.Get("착용할 수 없는 레벨입니다."),
                Modalable.ModalType.Modeless,
                string.Empty,
                string.Empty, true);
            return;
        }

        if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.CONVENIENCE || inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.DROPITEM)
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("착용할 수 없는 아이템 타입 입니다. 이건 버그임!! :" + inventorySlotData.attribute.ItemType);
            }
        }

        // Asks the server to put this item's UID into the slot for its item type on the selected
        // character. The callback parses the reply and treats nResult 1 as success. Any other
        // value is shown through ErrorDefinition and leaves local state unchanged.
        ServerMessage.instance.SendEquipItemRequest(GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].characterUID, inventorySlotData.attribute.ItemType, inventorySlotData.itemUID,
            delegate(byte[] _byte)
            {
                Server.MsgStruct.SMESSAGE_RESULT_INT_GAME msg = new Server.MsgStruct.SMESSAGE_RESULT_INT_GAME(_byte);

                if (msg.nResult != 1)
                {
                    ErrorDefinition.ShowErrorConfirmMessage(msg.nResult);
                    return;
                }

                // The local equip map is updated first, because the refreshes that follow and the
                // ShowItemInfo call read it to find the item now worn and to label button 1 as
                // unequip.
                GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].AddAndChangeEquipItem(inventorySlotData);
                MoveSelectBoxToStat(inventorySlotData);
                EquipItemButton.RefreshUI();
                InventoryStateUI.RefreshUI();
                InventoryStateUI.instances.ViewDetailInfo();
                RefreshList();
                ButtonChangeToUnEquip();
                // Rerunning ShowItemInfo also redraws the open detail view, so the comparisons now
                // measure against this item.
                GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>.instance.ShowItemInfo(inventorySlotData, false);
                GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.IsChangeEquipInfo = true;
            });
    }

    /// <summary>
    /// Rewires button 1 to MessageUnEquip and relabels it; the text is set only when the button has
    /// a TextMesh child.
    /// </summary>
    private void ButtonChangeToUnEquip()
    {
        SendMessageParent SendMessagePa = this.button1st.GetComponent<SendMessageParent>();
        SendMessagePa.functionName = "MessageUnEquip";

        TextMesh txt = this.button1st.GetComponentInChildren<TextMesh>();
        if (txt != null)
            txt.text = GetLoc.Get("해제");
    }

    /// <summary>
    /// Highlights each equipment button under the sibling State object whose itemType equals this
    /// slot's type. It needs this panel's parent to have a child named State.
    /// </summary>
    private void MoveSelectBoxToStat(Client.InventorySlotData inventorySlotData)
    {
        EquipItemButton[] equipItems = transform.parent.FindChild("State").GetComponentsInChildren<EquipItemButton>();
        for (int i = 0; i < equipItems.Length; i++)
        {
            if (equipItems[i].itemType == inventorySlotData.attribute.ItemType)
            {
                equipItems[i].ShowSelectedBoxOutline();
            }
        }
    }

    // 장비 해제
    public void MessageUnEquip()
    {
        //단계가 진행되는
        if (fWaitTime > Time.time)
            return;

        // Shares the equip cooldown, so an unequip within 0.75 seconds of an equip is ignored.
        fWaitTime = Time.time + 0.75f;

        // Unequipping a skin resets the SkinFilter pref to 0 before the request is sent, so the
        // pref is reset even if the server refuses.
        if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.Skin)
            PlayerPrefs.SetInt("SkinFilter", 0);

        // Same request as MessageEquip, except that the item UID sent for this item type's slot is
        // 0.
        ServerMessage.instance.SendEquipItemRequest(GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].characterUID, inventorySlotData.attribute.ItemType, 0,
            delegate(byte[] _byte)
            {
                Server.MsgStruct.SMESSAGE_RESULT_INT_GAME msg = new Server.MsgStruct.SMESSAGE_RESULT_INT_GAME(_byte);

                if (msg.nResult != 1)
                {
                    ErrorDefinition.ShowErrorConfirmMessage(msg.nResult);
                    return;
                }

                // On success the item leaves the class's equip map and its equipment icon is
                // cleared. equipIcons is indexed by item type and must hold an entry for this one.
                GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].RemoveEquipItem(inventorySlotData);

                EquipItemButton.equipIcons[inventorySlotData.attribute.ItemType].SetItem(null);
                EquipItemButton.RefreshUI();
                InventoryStateUI.RefreshUI();
                InventoryStateUI.instances.ViewDetailInfo();
                InventoryAvata.RefreshUI();
                // Refreshes the inventory tab that is open. ShowItemInfo then rebuilds the buttons
                // from the updated equip map.
                GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.TapRefreshUI(GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.IvenTapType);
                ButtonChangeToEquip();
                GHSingleton<NewItemInfoBox, NewItemInfoBoxAttribute>.instance.ShowItemInfo(inventorySlotData, false);
                GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.IsChangeEquipInfo = true;
            });
    }

    /// <summary>
    /// Counterpart of ButtonChangeToUnEquip: it routes button 1 back to MessageEquip with the equip
    /// label.
    /// </summary>
    private void ButtonChangeToEquip()
    {
        SendMessageParent SendMessagePa = this.button1st.GetComponent<SendMessageParent>();
        SendMessagePa.functionName = "MessageEquip";

        TextMesh txt = this.button1st.GetComponentInChildren<TextMesh>();
        if (txt != null)
            txt.text = GetLoc.Get("착용");
    }

    /// <summary>
    /// Redraws the inventory tab that is currently open.
    /// </summary>
    private void RefreshList()
    {
        GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.TapRefreshUI(GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.IvenTapType);
    }

    /// <summary>
    /// Resets the panel to an empty state. It hides the first three buttons, drops the slot, blanks
    /// the detail name, the level line and the attribute rows, and disables the SelectSlot
    /// singleton. The buttons are null until Init assigns them all together, so one test guards the
    /// three.
    /// </summary>
    internal void ClearItemInfo()
    {
        if (this.button1st != null)
        {
            this.button1st.SetActive(false);
            this.button2st.SetActive(false);
            this.button3st.SetActive(false);
        }

        // After this point, handlers that read inventorySlotData need a new ShowItemInfo call
        // first.
        this.inventorySlotData = null;

        itemName.text = string.Empty;
        textEquipLevelValue.text = string.Empty;

        // Label entries are null-checked because the arrays start with empty elements until Init
        // fills them.
        for (int i = 0; i < textAttributeNames.Length; i++)
        {
            if (this.textAttributeNames[i] != null)
                this.textAttributeNames[i].text = string.Empty;

            if (this.textAttributeValues[i] != null)
                this.textAttributeValues[i].text = string.Empty;
        }

        GHSingleton<SelectSlot, SelectSlotAttribute>.instance.enabled = false;
    }

    public void MessageUseEXPItem()
    {
        // EXP items apply to the account's start character, not to the selected one.
        Client.ClassAttribute nowClassAttribute = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
        // At level 50 a notice is shown and nothing further happens.
        if (nowClassAttribute.Level == 50)
        {
            ConfirmUI.ShowOnlyConfirm(null,
                GetLoc.Get("사용불가"),
                GetLoc.Get("경험치아이템사용불가"),
                Modalable.ModalType.Modeless,
                GetLoc.Get("_확인"),
                string.Empty, true);
            return;
        }

        GlobalData.NormalItemAttribute item = inventorySlotData.attribute;
        GlobalData.NormalItemAttribute itemOption = item;

        // These are the same three IDs that MessageUseInstantEXPItemCB maps to the warrior, archer
        // and magician classes. Each of them asks for confirmation with the class name and the
        // first option's value, truncated to int.
        int instantPowderWarriorBaseID = 500079;
        int instantPowderArcherBaseID = 500080;
        int instantPowderMagicianBaseID = 500081;
        if (item.Id == instantPowderWarriorBaseID)
        {
            int instantEXP = (int)item.itemOption[0].optionValue;
            ConfirmUI.ShowDefaultConfirm(MessageUseInstantEXPItemCB,
                GetLoc.Get("_인스턴트경험치아이템사용"),
                string.Format(GetLoc.Get("_인스턴트경험치아이템사용안내"), GetLoc.Get("워리어"), instantEXP),
                Modalable.ModalType.Modeless,
                GetLoc.Get("_확인"),
                GetLoc.Get("취소"), true);
        }
        else if (item.Id == instantPowderArcherBaseID)
        {
            int instantEXP = (int)item.itemOption[0].optionValue;
            ConfirmUI.ShowDefaultConfirm(MessageUseInstantEXPItemCB,
                GetLoc.Get("_인스턴트경험치아이템사용"),
                string.Format(GetLoc.Get("_인스턴트경험치아이템사용안내"), GetLoc.Get("아처"), instantEXP),
                Modalable.ModalType.Modeless,
                GetLoc.Get("_확인"),
                GetLoc.Get("취소"), true);
        }
        else if (item.Id == instantPowderMagicianBaseID)
        {
            int instantEXP = (int)item.itemOption[0].optionValue;
            ConfirmUI.ShowDefaultConfirm(MessageUseInstantEXPItemCB,
                GetLoc.Get("_인스턴트경험치아이템사용"),
                string.Format(GetLoc.Get("_인스턴트경험치아이템사용안내"), GetLoc.Get("소서리스"), instantEXP),
                Modalable.ModalType.Modeless,
                GetLoc.Get("_확인"),
                GetLoc.Get("취소"), true);
        }
        else if (item.itemOption.Count > 1)
        {
            // Timed items need at least two options, with the second being ExpBoost. Any other
            // item falls through every branch, and the tap does nothing.
            GlobalData.OptionType optionType = itemOption.itemOption[1];
            if (optionType.optionType == GlobalData.SkillOption.ExpBoost)
            {
                // Option 0 supplies the number in the title and option 1 the number in the body,
                // both truncated to int. Example: values 2.0 and 50.0 give 2 and 50.
                int addLevel = (int)item.itemOption[0].optionValue;
                int expPersentValue = (int)item.itemOption[1].optionValue;

                ConfirmUI.ShowDefaultConfirm(MessageUseEXPItemCB,
                    string.Format(GetLoc.Get("_경험치아이템사용"), addLevel),
                    string.Format(GetLoc.Get("_경험치아이템사용안내"), expPersentValue, addLevel),
                    Modalable.ModalType.Modeless,
                    GetLoc.Get("_확인"),
                    GetLoc.Get("취소"), true);
            }
        }
    }

    /// <summary>
    /// Confirmed use of a timed EXP boost. Only Yes continues; the shared cooldown applies, and a
    /// boost already running is refused. The requested expiry is the current real time cut to whole
    /// seconds plus option 1's value in hours.
    /// </summary>
    private void MessageUseEXPItemCB(ConfirmUI.QueryType quaryType)
    {
        if (quaryType == ConfirmUI.QueryType.Yes)
        {
            if (fWaitTime > Time.time)
                return;

            fWaitTime = Time.time + 0.75f;

            // While IsEXPBoostNow is true, a second timed item cannot be used.
            if (EXPItemUseInfo.IsEXPBoostNow == true)
            {
                ConfirmUI.ShowOnlyConfirm(null,
                    GetLoc.Get("사용불가"),
                    GetLoc.Get("경험치아이템_사용오류"),
                    Modalable.ModalType.Modeless,
                    GetLoc.Get("_확인"),
                    GetLoc.Get("취소"), true);
                return;
            }

            GlobalData.NormalItemAttribute item = inventorySlotData.attribute;
            GlobalData.NormalItemAttribute itemOption = item;
            DateTime currentTime = GHGlobal.GetCurrentRealDateTime();
            // Rebuilding the time from its fields drops the fractions of a second. Example:
            // 12:30:15.640 becomes 12:30:15.
            DateTime currentMinute = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, currentTime.Hour, currentTime.Minute, currentTime.Second);
            float expValue = 0;

            // 2개 있음. EXP, 시간
            if (item.itemOption.Count > 1)
            {
                GlobalData.OptionType optionType = itemOption.itemOption[1];
                if (optionType.optionType == GlobalData.SkillOption.ExpBoost)
                {
                    expValue = item.itemOption[1].optionValue;
                    // AddHours takes a double, so fractional values work. Example: 1.5 moves
                    // 12:30:15 to 14:00:15.
                    currentMinute = currentMinute.AddHours(expValue);
                }
            }

            ServerMessage.instance.SendUseEXPItemRequest(0, inventorySlotData.itemUID, currentMinute,
           delegate(byte[] _byte)
           {
               Server.MsgStruct.SMESSAGE_RESULT_USE_ITEM_INVEN msg = new Server.MsgStruct.SMESSAGE_RESULT_USE_ITEM_INVEN(_byte);

               if (msg.nResult != 1)
               {
                   ErrorDefinition.ShowErrorConfirmMessage(msg.nResult);
                   return;
               }

               // The expiry stored locally comes from the server's reply, not from the requested
               // time.
               DateTime duration = TG.GetDateTimeFromSystemTime(msg.timeExpiredTime);
               GHGlobal.instance.userInfo.isActiveExpItemTime = duration;
               GHGlobal.instance.userInfo.isActiveExpItem = item.Id;
               // The flag set here makes later calls hit the refusal above while it stays true.
               EXPItemUseInfo.IsEXPBoostNow = true;

               // The local item count is reduced only when the client still lists this item ID.
               if (GHGlobal.instance.IshaveItem(inventorySlotData.attribute.Id))
               {
                   GHGlobal.instance.UseItem(inventorySlotData.attribute.Id);   // 아이템 획득 > 아이템 사용까지 처리완료..
               }

               // The consumable tab is redrawn explicitly, whichever tab was open, and the top
               // menu's EXP item button is updated.
               GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.TapRefreshUI(NewInventoryUI.eInvenTapType.CONSUMABLE);
               MenuBtnTopUI.instance.OnBtnExpItem();
           });
        }
    }

    /// <summary>
    /// Confirmed use of an instant EXP item. The item ID picks the class, and any other ID leaves
    /// it as warrior. prevLevel is read before the request so the callback can tell whether the
    /// server's new level is a level-up.
    /// </summary>
    private void MessageUseInstantEXPItemCB(ConfirmUI.QueryType quaryType)
    {
        if (quaryType == ConfirmUI.QueryType.Yes)
        {
            GlobalData.NormalItemAttribute item = inventorySlotData.attribute;

            // 워리어 500079 +1
            // 아처 500080 +1
            // 소서리스 500081 +1

            int nIndexBaseItem_Warrior = 500079;
            int nIndexBaseItem_Archer = 500080;
            int nIndexBaseItem_Magician = 500081;

            Server.ClassType classType = Server.ClassType.PC_Warrior;
            if (item.Id == nIndexBaseItem_Warrior)
            {
                classType = Server.ClassType.PC_Warrior;
            }
            if (item.Id == nIndexBaseItem_Archer)
            {
                classType = Server.ClassType.PC_Archer;
            }
            if (item.Id == nIndexBaseItem_Magician)
            {
                classType = Server.ClassType.PC_Magician;
            }

            // classAttributeMap is indexed directly, so the chosen class must have an entry.
            Client.ClassAttribute nowClassAttribute = GHGlobal.classAttributeMap[classType];
            int prevLevel = nowClassAttribute.Level;

            // The time argument is a default DateTime here, unlike the timed boost, which sends an
            // expiry.
            ServerMessage.instance.SendUseEXPItemRequest(0, inventorySlotData.itemUID,new DateTime(),
           delegate(byte[] _byte)
           {
               Server.MsgStruct.SMESSAGE_RESULT_USE_ITEM_INVEN msg = new Server.MsgStruct.SMESSAGE_RESULT_USE_ITEM_INVEN(_byte);

               if (msg.nResult != 1)
               {
                   ErrorDefinition.ShowErrorConfirmMessage(msg.nResult);
                   return;
               }

               #region 서버 캐릭터 데이터 갱신
               // Level and EXP are taken from the reply as they are and replace the local values.
               GHGlobal.classAttributeMap[classType].Level = msg.nLev;
               GHGlobal.classAttributeMap[classType].Exp = msg.nExp;

               if (GHGlobal.instance.IshaveItem(inventorySlotData.attribute.Id))
               {
                   GHGlobal.instance.UseItem(inventorySlotData.attribute.Id);   // 아이템 획득 > 아이템 사용까지 처리완료..
               }

               // Level-up effects run only when the returned level is above prevLevel. New skills
               // are checked, the character is recorded as the latest level-up, the spawn point
               // label shows "Lv N", and the inventory's level-up flag is set.
               if (prevLevel < GHGlobal.classAttributeMap[classType].Level)
               {
                   GHGlobal.NewSkillCheck(classType, GHGlobal.classAttributeMap[classType].Level);

                   GHGlobal.instance.userInfo.recentLevelUpCharacterType = classType;

                   MenuMainCastle.instance.playerSpawnPoint.levelLabel.text = string.Format("Lv {0}", GHGlobal.classAttributeMap[classType].Level);

                   GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.IsLevelUp = true;

                   // When current stamina is below 5, the class's stage stamina is set to 5 and
                   // its refresh time to now. Example: stamina 2 becomes 5; stamina 7 is left
                   // alone.
                   if (GHGlobal.instance.CurrentCharacterStamina < 5)
                   {
                       GHGlobal.classAttributeMap[classType].StageStaminaCount = 5;
                       GHGlobal.classAttributeMap[classType].LastRefreshStaminaTime = GHGlobal.GetCurrentRealDateTime();
                       GHGlobal.instance.RefreshStaminaButtonUI();
                   }
               }

               #endregion

               GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.TapRefreshUI(NewInventoryUI.eInvenTapType.CONSUMABLE);

               // The level-up effect appears only when the class is the start character and the
               // menu state UI exists. It is parented to the avatar position's parent at the same
               // local position, so it shows where the avatar stands.
               if (classType == GHGlobal.instance.userInfo.startCharacterClassType && GHSingleton<MenuStateUI, MenuStateUIAttribute>.instance != null)
               {
                   GameObject invenLevelupEffect = (GameObject)BundleManager.InstantiateObject("invenLevelupEffect");
                   Transform tempTransform = transform.parent.FindChild("State/AvataPosition").transform;
                   invenLevelupEffect.transform.parent = tempTransform.parent;
                   invenLevelupEffect.transform.localPosition = tempTransform.localPosition;
               }
           });
        }
    }

    /// <summary>
    /// Opens the detail view and fills it from the stored slot: name and grade, count, icon, stat
    /// rows compared with the selected character's worn item of the same type, gem slots,
    /// description, sell price and like state. A running row index, currentSlotIndex, is advanced
    /// by the base stat and by each option written.
    /// </summary>
    private void MessageViewDetailInfo()
    {
        // Gem texts and frames start cleared. Gem icons are set only by the weapon and armor
        // branches or cleared by the default branch.
        for (int i = 0; i < 3; i++)
        {
            textAttributeGems[i].text = string.Empty;
            gemIconBGs[i].gameObject.SetActive(false);
        }

        // Opening the detail view hides the item list camera and the header name;
        // MessageOffDetailInfo reverses all three.
        this.detailItemInfo.SetActive(true);
        this.itemListCamera.SetActive(false);
        this.base_itemName.gameObject.SetActive(false);
        StagePropertie.RegisteUnload(this, false);

        Server.ClassType currentClassTypes = MenuMainCastle.SelectCharacterType;
        // Unlike ShowItemInfo, options here are taken from the item itself, so a bundled potion
        // shows its own option list.
        item = inventorySlotData.attribute;
        itemOption = item;

        itemName.text = GetLoc.Get(item.Name);
        MaterialConfig itemNameConfig = this.itemName.GetComponent<MaterialConfig>();
        itemNameConfig.ChangeFontColor(GlobalData.NormalItemAttribute.ColorByItemGrade(item));

        // Items whose grade string is 소모품 put the grade label at x -165 and other grades at -170;
        // y and z are kept.
        grade.transform.localPosition = new Vector3(
            GlobalData.NormalItemAttribute.GradeToString(item) == "소모품" ? -165 : -170,
            grade.transform.localPosition.y, grade.transform.localPosition.z);

        string level = GetLoc.Get(GlobalData.NormalItemAttribute.GradeToString(item));
        grade.text = level;
        MaterialConfig levelConfig = this.grade.GetComponent<MaterialConfig>();
        levelConfig.ChangeFontColor(GlobalData.NormalItemAttribute.ColorByItemGrade(item));

        if (item.ItemType == Server.ITEM_TYPE.TICKET_GUARDIAN_GACHA || item.ItemType == Server.ITEM_TYPE.TICKET_CRYSTAL_ITEM_GACHA || item.ItemType == Server.ITEM_TYPE.TICKET_GOLD_ITEM_GACHA ||
            item.ItemType == Server.ITEM_TYPE.Skin || item.ItemType == Server.ITEM_TYPE.USEABLE_ITEM)
        {
            // Tickets, skins and usable items show no grade.
            grade.text = string.Empty;
        }

        // 상점이나 뽑기상점일 경우 강화칸 안보이게
        if (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Shop || MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.LuckyBox)
        {
            // In the shop and lucky box screens the grade is blank for every item.
            grade.text = string.Empty;
        }

        // 몇개든 표시
        if (inventorySlotData.count > 1)
        {
            // Single items hide the count. Example: a stack of 3 shows "3"; a count of 1 or 0
            // shows nothing.
            labelCount.enabled = true;
            labelCount.text = inventorySlotData.count.ToString();
        }
        else
        {
            labelCount.enabled = false;
        }

        // The icon texture is loaded by a coroutine started on BundleManager. It finishes after
        // this method returns and is not stopped if this panel is deactivated.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.itemIcon, inventorySlotData.attribute.IconIndex, StagePropertie.UnlitTransparentColored));

        // The icon frame is chosen from the item's grade and drawn with the alpha-test shader.
        itemIconBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(inventorySlotData.attribute.Grade);
        itemIconBG.shader = StagePropertie.AlphaTest;

        int currentSlotIndex = 0;

        // Other items turn every row up to MAX_OPTION_COUNT back on before filling, because the
        // trailing loop may have hidden some on the previous item.
        if (inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.USEABLE_ITEM)
        {
            for (int i = 0; i < GlobalData.NormalItemAttribute.MAX_OPTION_COUNT; i++)
            {
                textAttributeNames[i].gameObject.SetActive(true);
                textAttributeValues[i].gameObject.SetActive(true);
            }
        }
        else
        {
            // Usable items keep only row 0 active.
            for (int i = 1; i < GlobalData.NormalItemAttribute.MAX_OPTION_COUNT; i++)
            {
                textAttributeNames[i].gameObject.SetActive(false);
                textAttributeValues[i].gameObject.SetActive(false);
            }
        }


        // itemOption과 강화
        GlobalData.EnchantAttribute enchantAttribute = null;
        // enchantAttribute stays null outside the weapon and armor branches, so only weapons and
        // armor scale fixed damage by enchant below.
        float enchantValue = 0.0f;


        //옵션 보강 
        Client.GemInventorySlotData gemInventorySlot = null;

        // Weapons and armor fill row 0 with their base stat and the three gem slots, then advance
        // currentSlotIndex to 1. Other types clear gems and values, so options start at row 0.
        switch (item.ItemType)
        {
            case Server.ITEM_TYPE.WEAPON:
                {
                    // 계산
                    enchantAttribute = !GlobalData.instance.enchantAttributeMap.ContainsKey(inventorySlotData.enchantIndex) ? null :
                        GlobalData.instance.enchantAttributeMap[inventorySlotData.enchantIndex];

                    // Enchanted attack is (1 + ItemMount) × AttackDamage + Bonus. When the enchant
                    // index has no entry, the raw AttackDamage is used. Example: 100 damage with
                    // ItemMount 0.1 and Bonus 5 gives 115.
                    float attackPower = enchantAttribute == null ? (float)item.AttackDamage :
                        (1 + enchantAttribute.ItemMount) * item.AttackDamage + enchantAttribute.Bonus;

                    float currentEquipAttackPower = 0;

                    // The comparison base is the attack of the item the selected character wears
                    // in the same slot, computed with that item's own enchant. With nothing worn
                    // it stays 0, so the full attack counts as a gain.
                    if (GHGlobal.classAttributeMap.ContainsKey(item.EquipClass) &&
                        GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) &&
                        GHGlobal.classAttributeMap[currentClassTypes].equipItemMap.ContainsKey(item.ItemType))
                    {
                        Client.InventorySlotData currentEquipItem = GHGlobal.classAttributeMap[currentClassTypes].equipItemMap[item.ItemType];
                        GlobalData.EnchantAttribute currectEquipEnchant = null;
                        if (currentEquipItem != null)
                        {
                            currectEquipEnchant = !GlobalData.instance.enchantAttributeMap.ContainsKey(currentEquipItem.enchantIndex) ? null :
                                GlobalData.instance.enchantAttributeMap[currentEquipItem.enchantIndex];

                            currentEquipAttackPower = currectEquipEnchant == null ? (float)currentEquipItem.attribute.AttackDamage :
                                (1 + currectEquipEnchant.ItemMount) * currentEquipItem.attribute.AttackDamage + currectEquipEnchant.Bonus;
                        }
                    }

                    // Example: 115 against a worn 90 gives 25, written as a green ▲25.
                    enchantValue = (attackPower - currentEquipAttackPower);

                    string compreValueStr = "";
                    // The difference shows only for items of exactly the selected class; PC_Public
                    // items show the attack alone.
                    if (item.EquipClass == currentClassTypes)
                    {
                        compreValueStr = WriteCompreValue(enchantValue, 0);
                    }
                    else
                    {
                        compreValueStr = string.Empty;
                    }

                    this.textAttributeNames[currentSlotIndex].text = string.Format("[b0995c]{0}[-]", GetLoc.Get("공격력"));
                    this.textAttributeValues[currentSlotIndex].text = string.Format("[e0d9be]{0:n0}[-]{1}", attackPower, compreValueStr);

                    // 젬 슬롯..
                    if (inventorySlotData.leftStyle > 0)
                    {
                        // leftStyle above 0 means the slot exists, and eidGemLeftStyle above 0
                        // means a gem is set in it. That gem is looked up by id in
                        // inventoryGemUIDMap, which must contain it.
                        if (inventorySlotData.eidGemLeftStyle > 0)
                        {
                            gemInventorySlot = GHGlobal.inventoryGemUIDMap[inventorySlotData.eidGemLeftStyle];
                            float opvValue = 0;

                            if (gemInventorySlot.iOptionType1 > 0)
                            {
                                GlobalData.GemSkillAttribute gemSkillAttribute = GlobalData.instance.gemSkillAttributesMap[gemInventorySlot.iOptionType1];
                                print(gemSkillAttribute.OptionLevel1);
                                // The gem's first option supplies the number placed in the
                                // localized effect text; with no option type the number stays 0.
                                opvValue = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(gemSkillAttribute, gemInventorySlot.iOptionLev1);
                            }

                            string value = string.Empty;
                            // Grade-0 gems show an icon but no effect text.
                            if (gemInventorySlot.attribute.GemGrade > 0)
                            {
                                // 스킬 타입 번역
                                value = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain(gemInventorySlot.attribute.HunterType, gemInventorySlot.iOptionType1);
                                textAttributeGems[0].text = string.Format(GetLoc.Get(value), opvValue);
                            }
                            else
                            {
                                textAttributeGems[0].text = string.Empty;
                            }

                            string shape = GlobalData.GemInfoAttribute.GetShapeFromiStyle(gemInventorySlot.iStyle);
                            // The gem icon name joins the gem's IconIndex with a shape suffix
                            // derived from its iStyle.
                            string serIcon = string.Format("{0}{1}", gemInventorySlot.attribute.IconIndex, shape);
                            gemIcons[0].mainTexture = TG.GetIcon(serIcon);
                            gemIcons[0].shader = StagePropertie.AlphaTest;
                            gemIcons[0].gameObject.SetActive(true);
                        }
                        else
                        {
                            // An empty slot shows the name for its style and no gem icon; the
                            // frame below is drawn in both cases.
                            textAttributeGems[0].text = GlobalData.NormalItemAttribute.GetEmptySlotNameFromiStyle_Weapon((int)inventorySlotData.leftStyle);
                            gemIcons[0].gameObject.SetActive(false);
                        }

                        // The frame icon depends only on the slot style, so it is the same with or
                        // without a gem.
                        string emptySlotIconName = GlobalData.NormalItemAttribute.GetEmptyGemIconFromiStyle_Weapon((int)inventorySlotData.leftStyle);
                        gemIconBGs[0].mainTexture = TG.GetIcon(emptySlotIconName);
                        gemIconBGs[0].shader = StagePropertie.UnlitTransparent;
                        gemIconBGs[0].gameObject.SetActive(true);
                    }
                    else
                    {
                        // Without a left style, all three widgets of slot 0 are cleared.
                        textAttributeGems[0].text = string.Empty;
                        gemIcons[0].gameObject.SetActive(false);
                        gemIconBGs[0].gameObject.SetActive(false);
                    }

                    // The mid and right slots repeat the left slot's steps with their own style
                    // and gem id fields, writing to indices 1 and 2.
                    if (inventorySlotData.midStyle > 0)
                    {
                        if (inventorySlotData.eidGemMidStyle > 0)
                        {
                            gemInventorySlot = GHGlobal.inventoryGemUIDMap[inventorySlotData.eidGemMidStyle];
                            float opvValue = 0;

                            if (gemInventorySlot.iOptionType1 > 0)
                            {
                                GlobalData.GemSkillAttribute gemSkillAttribute = GlobalData.instance.gemSkillAttributesMap[gemInventorySlot.iOptionType1];
                                print(gemSkillAttribute.OptionLevel1);
                                opvValue = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(gemSkillAttribute, gemInventorySlot.iOptionLev1);
                            }

                            string value = string.Empty;
                            if (gemInventorySlot.attribute.GemGrade > 0)
                            {
                                // 스킬 타입 번역
                                value = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain(gemInventorySlot.attribute.HunterType, gemInventorySlot.iOptionType1);
                                textAttributeGems[1].text = string.Format(GetLoc.Get(value), opvValue);
                            }
                            else
                            {
                                textAttributeGems[1].text = string.Empty;
                            }

                            string shape = GlobalData.GemInfoAttribute.GetShapeFromiStyle(gemInventorySlot.iStyle);
                            string serIcon = string.Format("{0}{1}", gemInventorySlot.attribute.IconIndex, shape);
                            gemIcons[1].mainTexture = TG.GetIcon(serIcon);
                            gemIcons[1].shader = StagePropertie.AlphaTest;
                            gemIcons[1].gameObject.SetActive(true);
                        }
                        else
                        {
                            textAttributeGems[1].text = GlobalData.NormalItemAttribute.GetEmptySlotNameFromiStyle_Weapon((int)inventorySlotData.midStyle);
                            gemIcons[1].gameObject.SetActive(false);
                        }

                        string emptySlotIconName = GlobalData.NormalItemAttribute.GetEmptyGemIconFromiStyle_Weapon((int)inventorySlotData.midStyle);
                        gemIconBGs[1].mainTexture = TG.GetIcon(emptySlotIconName);
                        gemIconBGs[1].shader = StagePropertie.UnlitTransparent;
                        gemIconBGs[1].gameObject.SetActive(true);
                    }
                    else
                    {
                        textAttributeGems[1].text = string.Empty;
                        gemIcons[1].gameObject.SetActive(false);
                        gemIconBGs[1].gameObject.SetActive(false);
                    }

                    if (inventorySlotData.rightStyle > 0)
                    {
                        if (inventorySlotData.eidGemRightStyle > 0)
                        {
                            gemInventorySlot = GHGlobal.inventoryGemUIDMap[inventorySlotData.eidGemRightStyle];
                            float opvValue = 0;

                            if (gemInventorySlot.iOptionType1 > 0)
                            {
                                GlobalData.GemSkillAttribute gemSkillAttribute = GlobalData.instance.gemSkillAttributesMap[gemInventorySlot.iOptionType1];
                                print(gemSkillAttribute.OptionLevel1);
                                opvValue = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(gemSkillAttribute, gemInventorySlot.iOptionLev1);
                            }

                            string value = string.Empty;
                            if (gemInventorySlot.attribute.GemGrade > 0)
                            {
                                // 스킬 타입 번역
                                value = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain(gemInventorySlot.attribute.HunterType, gemInventorySlot.iOptionType1);
                                textAttributeGems[2].text = string.Format(GetLoc.Get(value), opvValue);
                            }
                            else
                            {
                                textAttributeGems[2].text = string.Empty;
                            }

                            string shape = GlobalData.GemInfoAttribute.GetShapeFromiStyle(gemInventorySlot.iStyle);
                            string serIcon = string.Format("{0}{1}", gemInventorySlot.attribute.IconIndex, shape);
                            gemIcons[2].mainTexture = TG.GetIcon(serIcon);
                            gemIcons[2].shader = StagePropertie.AlphaTest;
                            gemIcons[2].gameObject.SetActive(true);
                        }
                        else
                        {
                            textAttributeGems[2].text = GlobalData.NormalItemAttribute.GetEmptySlotNameFromiStyle_Weapon((int)inventorySlotData.rightStyle);
                            gemIcons[2].gameObject.SetActive(false);
                        }

                        string emptySlotIconName = GlobalData.NormalItemAttribute.GetEmptyGemIconFromiStyle_Weapon((int)inventorySlotData.rightStyle);
                        gemIconBGs[2].mainTexture = TG.GetIcon(emptySlotIconName);
                        gemIconBGs[2].shader = StagePropertie.UnlitTransparent;
                        gemIconBGs[2].gameObject.SetActive(true);
                    }
                    else
                    {
                        textAttributeGems[2].text = string.Empty;
                        gemIcons[2].gameObject.SetActive(false);
                        gemIconBGs[2].gameObject.SetActive(false);
                    }

                    // Row 0 now holds attack, so options start at row 1.
                    ++currentSlotIndex;
                }
                break;

            // Armor mirrors the weapon branch, using Defense and the armor versions of the
            // empty-slot name and icon lookups.
            case Server.ITEM_TYPE.ARMOR:
                {
                    // 계산
                    enchantAttribute = !GlobalData.instance.enchantAttributeMap.ContainsKey(inventorySlotData.enchantIndex) ? null :
                        GlobalData.instance.enchantAttributeMap[inventorySlotData.enchantIndex];

                    // Example: 80 defense with ItemMount 0.2 and Bonus 4 gives 100.
                    float defense = enchantAttribute == null ? (float)item.Defense :
                        (1 + enchantAttribute.ItemMount) * item.Defense + enchantAttribute.Bonus;

                    float currentEquipDefense = 0;

                    if (GHGlobal.classAttributeMap.ContainsKey(item.EquipClass) &&
                        GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) &&
                        GHGlobal.classAttributeMap[currentClassTypes].equipItemMap.ContainsKey(item.ItemType))
                    {
                        Client.InventorySlotData currentEquipItem = GHGlobal.classAttributeMap[currentClassTypes].equipItemMap[item.ItemType];
                        GlobalData.EnchantAttribute currectEquipEnchant = null;
                        if (currentEquipItem != null)
                        {
                            currectEquipEnchant = !GlobalData.instance.enchantAttributeMap.ContainsKey(currentEquipItem.enchantIndex) ? null :
                                GlobalData.instance.enchantAttributeMap[currentEquipItem.enchantIndex];

                            currentEquipDefense = currectEquipEnchant == null ? (float)currentEquipItem.attribute.Defense :
                                (1 + currectEquipEnchant.ItemMount) * currentEquipItem.attribute.Defense + currectEquipEnchant.Bonus;
                        }
                    }

                    enchantValue = (defense - currentEquipDefense);

                    // As with weapons, only items of the selected class show the difference;
                    // others get the plain value.
                    if (item.EquipClass == currentClassTypes)
                    {
                        string compreValueDefStr = WriteCompreValue(enchantValue, 0);
                        this.textAttributeNames[currentSlotIndex].text = string.Format("[b0995c]{0}[-]", GetLoc.Get("방어력"));
                        this.textAttributeValues[currentSlotIndex].text = string.Format("[e0d9be]{0:n0}[-]{1}", defense, compreValueDefStr);
                    }
                    else
                    {
                        this.textAttributeNames[currentSlotIndex].text = string.Format("[b0995c]{0}[-]", GetLoc.Get("방어력"));
                        this.textAttributeValues[currentSlotIndex].text = string.Format("[e0d9be]{0:n0}[-]{1}", defense, string.Empty);
                    }

                    // 젬 슬롯..  
                    if (inventorySlotData.leftStyle > 0)
                    {
                        if (inventorySlotData.eidGemLeftStyle > 0)
                        {
                            gemInventorySlot = GHGlobal.inventoryGemUIDMap[inventorySlotData.eidGemLeftStyle];
                            float opvValue = 0;

                            if (gemInventorySlot.iOptionType1 > 0)
                            {
                                GlobalData.GemSkillAttribute gemSkillAttribute = GlobalData.instance.gemSkillAttributesMap[gemInventorySlot.iOptionType1];
                                print(gemSkillAttribute.OptionLevel1);
                                opvValue = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(gemSkillAttribute, gemInventorySlot.iOptionLev1);
                            }

                            string value = string.Empty;
                            if (gemInventorySlot.attribute.GemGrade > 0)
                            {
                                // 스킬 타입 번역
                                value = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain(gemInventorySlot.attribute.HunterType, gemInventorySlot.iOptionType1);
                                textAttributeGems[0].text = string.Format(GetLoc.Get(value), opvValue);
                            }
                            else
                            {
                                textAttributeGems[0].text = string.Empty;
                            }

                            string shape = GlobalData.GemInfoAttribute.GetShapeFromiStyle(gemInventorySlot.iStyle);
                            string serIcon = string.Format("{0}{1}", gemInventorySlot.attribute.IconIndex, shape);
                            gemIcons[0].mainTexture = TG.GetIcon(serIcon);
                            gemIcons[0].shader = StagePropertie.AlphaTest;
                            gemIcons[0].gameObject.SetActive(true);
                        }
                        else
                        {
                            textAttributeGems[0].text = GlobalData.NormalItemAttribute.GetEmptySlotNameFromiStyle_Armor((int)inventorySlotData.leftStyle);
                            gemIcons[0].gameObject.SetActive(false);
                        }

                        string emptySlotIconName = GlobalData.NormalItemAttribute.GetEmptyGemIconFromiStyle_Armor((int)inventorySlotData.leftStyle);
                        gemIconBGs[0].mainTexture = TG.GetIcon(emptySlotIconName);
                        gemIconBGs[0].shader = StagePropertie.UnlitTransparent;
                        gemIconBGs[0].gameObject.SetActive(true);
                    }
                    else
                    {
                        textAttributeGems[0].text = string.Empty;
                        gemIcons[0].gameObject.SetActive(false);
                        gemIconBGs[0].gameObject.SetActive(false);
                    }

                    if (inventorySlotData.midStyle > 0)
                    {
                        if (inventorySlotData.eidGemMidStyle > 0)
                        {
                            gemInventorySlot = GHGlobal.inventoryGemUIDMap[inventorySlotData.eidGemMidStyle];
                            float opvValue = 0;

                            if (gemInventorySlot.iOptionType1 > 0)
                            {
                                GlobalData.GemSkillAttribute gemSkillAttribute = GlobalData.instance.gemSkillAttributesMap[gemInventorySlot.iOptionType1];
                                print(gemSkillAttribute.OptionLevel1);
                                opvValue = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(gemSkillAttribute, gemInventorySlot.iOptionLev1);
                            }

                            string value = string.Empty;
                            if (gemInventorySlot.attribute.GemGrade > 0)
                            {
                                // 스킬 타입 번역
                                value = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain(gemInventorySlot.attribute.HunterType, gemInventorySlot.iOptionType1);
                                textAttributeGems[1].text = string.Format(GetLoc.Get(value), opvValue);
                            }
                            else
                            {
                                textAttributeGems[1].text = string.Empty;
                            }

                            string shape = GlobalData.GemInfoAttribute.GetShapeFromiStyle(gemInventorySlot.iStyle);
                            string serIcon = string.Format("{0}{1}", gemInventorySlot.attribute.IconIndex, shape);
                            gemIcons[1].mainTexture = TG.GetIcon(serIcon);
                            gemIcons[1].shader = StagePropertie.AlphaTest;
                            gemIcons[1].gameObject.SetActive(true);
                        }
                        else
                        {
                            textAttributeGems[1].text = GlobalData.NormalItemAttribute.GetEmptySlotNameFromiStyle_Armor((int)inventorySlotData.midStyle);
                            gemIcons[1].gameObject.SetActive(false);
                        }

                        string emptySlotIconName = GlobalData.NormalItemAttribute.GetEmptyGemIconFromiStyle_Armor((int)inventorySlotData.midStyle);
                        gemIconBGs[1].mainTexture = TG.GetIcon(emptySlotIconName);
                        gemIconBGs[1].shader = StagePropertie.UnlitTransparent;
                        gemIconBGs[1].gameObject.SetActive(true);
                    }
                    else
                    {
                        textAttributeGems[1].text = string.Empty;
                        gemIcons[1].gameObject.SetActive(false);
                        gemIconBGs[1].gameObject.SetActive(false);
                    }

                    if (inventorySlotData.rightStyle > 0)
                    {
                        if (inventorySlotData.eidGemRightStyle > 0)
                        {
                            gemInventorySlot = GHGlobal.inventoryGemUIDMap[inventorySlotData.eidGemRightStyle];
                            float opvValue = 0;

                            if (gemInventorySlot.iOptionType1 > 0)
                            {
                                GlobalData.GemSkillAttribute gemSkillAttribute = GlobalData.instance.gemSkillAttributesMap[gemInventorySlot.iOptionType1];
                                print(gemSkillAttribute.OptionLevel1);
                                opvValue = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(gemSkillAttribute, gemInventorySlot.iOptionLev1);
                            }

                            string value = string.Empty;
                            if (gemInventorySlot.attribute.GemGrade > 0)
                            {
                                // 스킬 타입 번역
                                value = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain(gemInventorySlot.attribute.HunterType, gemInventorySlot.iOptionType1);
                                textAttributeGems[2].text = string.Format(GetLoc.Get(value), opvValue);
                            }
                            else
                            {
                                textAttributeGems[2].text = string.Empty;
                            }

                            string shape = GlobalData.GemInfoAttribute.GetShapeFromiStyle(gemInventorySlot.iStyle);
                            string serIcon = string.Format("{0}{1}", gemInventorySlot.attribute.IconIndex, shape);
                            gemIcons[2].mainTexture = TG.GetIcon(serIcon);
                            gemIcons[2].shader = StagePropertie.AlphaTest;
                            gemIcons[2].gameObject.SetActive(true);
                        }
                        else
                        {
                            textAttributeGems[2].text = GlobalData.NormalItemAttribute.GetEmptySlotNameFromiStyle_Armor((int)inventorySlotData.rightStyle);
                            gemIcons[2].gameObject.SetActive(false);
                        }

                        string emptySlotIconName = GlobalData.NormalItemAttribute.GetEmptyGemIconFromiStyle_Armor((int)inventorySlotData.rightStyle);
                        gemIconBGs[2].mainTexture = TG.GetIcon(emptySlotIconName);
                        gemIconBGs[2].shader = StagePropertie.UnlitTransparent;
                        gemIconBGs[2].gameObject.SetActive(true);
                    }
                    else
                    {
                        textAttributeGems[2].text = string.Empty;
                        gemIcons[2].gameObject.SetActive(false);
                        gemIconBGs[2].gameObject.SetActive(false);
                    }

                    ++currentSlotIndex;
                }
                break;

            default:
                {
                    // Other item types clear all gem widgets and all four value texts; their names
                    // are left for the option loop.
                    for (int i = 0; i < 3; i++)
                    {
                        textAttributeGems[i].text = string.Empty;
                        gemIcons[i].gameObject.SetActive(false);
                        gemIconBGs[i].gameObject.SetActive(false);
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        textAttributeValues[i].text = string.Empty;
                    }
                }
                break;
        }

        // Writes up to four options, one per row starting at currentSlotIndex. An item with fewer
        // options skips the rest. A row index past the four labels is logged and skipped, which
        // happens for the fourth option of weapons and armor because their base stat takes row 0.
        for (int i = 0; i < 4; ++i)
        {
            if (itemOption.itemOption.Count <= i)
                continue;

            GlobalData.OptionType optionType = itemOption.itemOption[i];

            if (textAttributeNames.Length <= currentSlotIndex)
            {
                string logStr = string.Format("{0}, textAttributeNames.Length < currentSlotIndex : {1}", itemOption.Name, currentSlotIndex);
                HUDFPS.AddLogS(logStr);

                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(logStr);
                }
                continue;
            }

            // optionValue is the display number from GetItemOptionValue. floatCompareValue starts
            // as that same number, so when the worn item lacks the option the whole value shows as
            // a gain.
            float optionValue = GetItemOptionValue(optionType);
            string optionValueStr = string.Empty;

            float floatCompareValue = optionValue;
            float equippedValue = 0;
            string sOptionParam = null;
            // Flat stats print without decimals, the percent-style ones with a % after the number,
            // and all other types use the {1:n01} format.
            if (optionType.optionType == GlobalData.SkillOption.HPMax ||
                optionType.optionType == GlobalData.SkillOption.SPMax ||
                optionType.optionType == GlobalData.SkillOption.MoveSpeed ||
                optionType.optionType == GlobalData.SkillOption.AttackPower ||
                optionType.optionType == GlobalData.SkillOption.Defence ||
                optionType.optionType == GlobalData.SkillOption.HPRecovery ||
                optionType.optionType == GlobalData.SkillOption.SPRecovery ||
                optionType.optionType == GlobalData.SkillOption.AddFixedDamage)
            {
                sOptionParam = "{0}{1:n0}{2}{3}";
            }
            else if (optionType.optionType == GlobalData.SkillOption.Critical ||
                optionType.optionType == GlobalData.SkillOption.Dodge ||
                optionType.optionType == GlobalData.SkillOption.AddFireDamage ||
                optionType.optionType == GlobalData.SkillOption.AddWaterDamage ||
                optionType.optionType == GlobalData.SkillOption.AddNatureDamage ||
                optionType.optionType == GlobalData.SkillOption.AddLightDamage ||
                optionType.optionType == GlobalData.SkillOption.AddDarknessDamage ||
                optionType.optionType == GlobalData.SkillOption.ReduceFireDamage ||
                optionType.optionType == GlobalData.SkillOption.ReduceWaterDamage ||
                optionType.optionType == GlobalData.SkillOption.ReduceNatureDamage ||
                optionType.optionType == GlobalData.SkillOption.ReduceLightDamage ||
                optionType.optionType == GlobalData.SkillOption.ReduceDarknessDamage)
            {
                sOptionParam = "{0}{1:n0}%{2}{3}";
            }
            else
            {
                sOptionParam = "{0}{1:n01}{2}{3}";
            }

            // Fixed damage follows the attack enchant formula. Example: 20 with ItemMount 0.1 and
            // Bonus 5 gives 27.
            if (optionType.optionType == GlobalData.SkillOption.AddFixedDamage)
            {
                optionValue = enchantAttribute == null ? optionValue :
                    (1 + enchantAttribute.ItemMount) * optionValue + enchantAttribute.Bonus;
            }

            // When the selected character wears an item of this type, the worn item's option of
            // the same type becomes the comparison. If that item lists the type more than once,
            // the last match wins.
            if (GHGlobal.classAttributeMap.ContainsKey(currentClassTypes) &&
                GHGlobal.classAttributeMap[currentClassTypes].equipItemMap.ContainsKey(item.ItemType))
            {
                Client.InventorySlotData currentEquipItem = GHGlobal.classAttributeMap[currentClassTypes].equipItemMap[item.ItemType];
                if (currentEquipItem != null)
                {
                    GlobalData.EnchantAttribute currectEquipEnchant = null;
                    currectEquipEnchant = !GlobalData.instance.enchantAttributeMap.ContainsKey(currentEquipItem.enchantIndex) ? null :
                        GlobalData.instance.enchantAttributeMap[currentEquipItem.enchantIndex];

                    for (int a = 0; a < currentEquipItem.attribute.itemOption.Count; a++)
                    {
                        if (currentEquipItem.attribute.itemOption[a].optionType == optionType.optionType)
                        {
                            equippedValue = GetItemOptionValue(currentEquipItem.attribute.itemOption[a]);
                            if (optionType.optionType == GlobalData.SkillOption.AddFixedDamage)
                            {
                                equippedValue = currectEquipEnchant == null ? equippedValue :
                                    (1 + currectEquipEnchant.ItemMount) * equippedValue + currectEquipEnchant.Bonus;
                            }
                            // Example: critical 8 on this item against 5 on the worn item gives 3.
                            floatCompareValue = optionValue - equippedValue;
                        }
                    }
                }
            }

            int conVale = 0;
            // For SKillCoolTime the colors are swapped, so an increase reads red and a decrease
            // green.
            if (optionType.optionType == GlobalData.SkillOption.SKillCoolTime)
            {
                conVale = 1;
            }

            string compareValue = WriteCompreValue(floatCompareValue, conVale);

            // Fixed damage never shows a difference.
            if (optionType.optionType == GlobalData.SkillOption.AddFixedDamage)
            {
                compareValue = string.Empty;
            }

            // The four format arguments are the operator text from ItemUseMgr, the value, the
            // difference text, and a trailing % for Multiply options. Example: additive HPMax 150
            // against a worn 100 gives the operator text, 150 and "[00ff00](▲50)[-]".
            optionValueStr = string.Format(sOptionParam,
                ItemUseMgr.GetOperatorTypeToString(optionType.optionOperator, optionValue),
                optionValue, compareValue, optionType.optionOperator == GlobalData.OptionOperator.Multiply ? "%" : string.Empty);


            // The option's name comes from ItemUseMgr's mapping of its type, then localization.
            this.textAttributeNames[currentSlotIndex].text = string.Format("[b0995c]{0}[-]", GetLoc.Get(ItemUseMgr.GetOptionTypeToString(optionType.optionType)));
            this.textAttributeValues[currentSlotIndex].text = string.Format("[e0d9be]{0}[-]", optionValueStr);


            ++currentSlotIndex;
        }

        // Rows left unfilled up to MAX_OPTION_COUNT are hidden, so text from an earlier item does
        // not show.
        for (; currentSlotIndex < GlobalData.NormalItemAttribute.MAX_OPTION_COUNT; ++currentSlotIndex)
        {
            this.textAttributeNames[currentSlotIndex].gameObject.SetActive(false);
            this.textAttributeValues[currentSlotIndex].gameObject.SetActive(false);
        }

        // A description replaces row 0's name and reactivates it even if the loop above hid that
        // row; row 0's value is left as it was.
        if (!string.IsNullOrEmpty(inventorySlotData.attribute.Explanation))
        {
            this.textAttributeNames[0].gameObject.SetActive(true);
            this.textAttributeNames[0].text = string.Format("[dfd8bd]{0}[-]", GetLoc.Get(inventorySlotData.attribute.Explanation));
        }

        // 가격이 0보다 클때 판매가 가능한 아이템 판매 가격 띄우기
        // 판매가 불가능 한 아이템은 0로 깔림 -1 은 서버에서 판매불가란걸 출력하기 위함
        // 보석 픽업 가격 불러오기
        if (inventorySlotData.attribute.PriceSell != 0 && inventorySlotData.attribute.EnableSale != 0)
        {
            // A price shows only when PriceSell and EnableSale are both nonzero. Gacha tickets,
            // the PREMINU_KEY type and two item IDs never show one.
            if (inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.TICKET_CRYSTAL_ITEM_GACHA
                && inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.TICKET_GOLD_ITEM_GACHA
                && inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.TICKET_GUARDIAN_GACHA
                && inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.PREMINU_KEY
                && inventorySlotData.attribute.Id != 500075
                && inventorySlotData.attribute.Id != 500078
                )
            {
                SellGoldInfo.SetActive(true);
                // The price is grouped without decimals. Example: 12500 shows as 12,500 in an
                // English culture.
                lblSellGold.text = string.Format("{0:n0}", inventorySlotData.attribute.PriceSell);
            }
            else
            {
                SellGoldInfo.SetActive(false);
                lblSellGold.text = string.Empty;
            }
        }
        else
        {
            SellGoldInfo.SetActive(false);
            lblSellGold.text = string.Empty;
        }

        //좋아요 아이콘 표시
        if (iconLike != null)
        {
            // The like state is read only when the iconLike widget exists.
            isLikeItem = GHGlobal.instance.likeItemList.Contains(inventorySlotData.itemUID);

            if (isLikeItem == true)
                iconLike.spriteName = "iconLikeOn";
            else
                iconLike.spriteName = "iconLikeOff";
        }
    }

    /// <summary>
    /// Closes the detail view and restores the item list camera and the header name, reversing
    /// MessageViewDetailInfo.
    /// </summary>
    private void MessageOffDetailInfo()
    {
        this.detailItemInfo.SetActive(false);
        this.itemListCamera.SetActive(true);
        this.base_itemName.gameObject.SetActive(true);
    }

    /// <summary>
    /// Adds or removes the shown item's UID in likeItemList, switches the like sprite to match, and
    /// calls Save on the list after each toggle.
    /// </summary>
    private void MessageToggleLikeItem()
    {
        isLikeItem = GHGlobal.instance.likeItemList.Contains(inventorySlotData.itemUID);

        if (isLikeItem == true)
        {
            GHGlobal.instance.likeItemList.Remove(inventorySlotData.itemUID);
            iconLike.spriteName = "iconLikeOff";
        }
        else
        {
            GHGlobal.instance.likeItemList.Add(inventorySlotData.itemUID);
            iconLike.spriteName = "iconLikeOn";
        }

        GHGlobal.instance.likeItemList.Save();
    }

    /// <summary>
    /// Hands the shown slot to the gem craft UI, then closes the detail view and the inventory and
    /// sets the GemInventory menu button. The slot is passed before MessageClose runs.
    /// </summary>
    public void MessageCraft()
    {
        GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.MessageResultEquipGem(inventorySlotData);
        MessageOffDetailInfo();
        GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.MessageClose();

        MenuBtnUI.SetButton(MenuMainCastle.UIType.GemInventory, false);
    }
}
