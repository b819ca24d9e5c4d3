/*
 * Drives a singleton item-tooltip panel. After Show activates it and Init caches the child
 * widgets, ShowItemInfo fills in the name, grade, icon, level/class requirement, attack or
 * defense, and up to four option rows, and it rewires the action buttons depending on whether the
 * castle menu is in the inventory, shop or lucky box. Stat rows compare the item with whatever the
 * selected character has equipped in the same item-type slot and append a colored up or down delta
 * built by WriteCompreValue. The Message* button handlers all act on the inventorySlotData stored
 * by the last ShowItemInfo call. Equip and unequip send a server request; on a result of 1 they
 * update the character's equip map, refresh the related UIs and call ShowItemInfo again so the
 * buttons match the new state.
 */
using UnityEngine;

public class ItemInfoBox : GHSingleton<ItemInfoBox, ItemInfoBoxAttribute>
{
    TextMesh grade;
    UITexture itemIcon;
    UITexture itemIconBG;
    UISprite cashTypeIcon;
    TextMesh itemName;
    UILabel labelEnchant;
    UILabel labelCount;
    GameObject cashItemMark;
    /// <summary>
    /// Init fills these from children TextAttributeName1..4. ShowItemInfo writes stat rows in order
    /// from index 0 and hides the rows it did not use, so index 0 is always the first visible stat
    /// line.
    /// </summary>
    TextMesh[] textAttributeNames = new TextMesh[4]; // 5번째는 착용 레벨입니다.
    /// <summary>
    /// Receives a rich-text line with colored level and class requirement segments, built near the
    /// end of ShowItemInfo.
    /// </summary>
    TextMesh textEquipLevelValue;
    /// <summary>
    /// In the shop and lucky box views this shows PriceBuy for items that are not yet equipped. In
    /// every other case ShowItemInfo leaves it empty.
    /// </summary>
    UILabel textSellPriceValue;

    /// <summary>
    /// Toggled by ShowAvataPreview and MessageCloseAvataPreview, which register and remove a closer
    /// entry keyed by this object's instance ID.
    /// </summary>
    GameObject avataPreview;
    /// <summary>
    /// Hidden at the start of every ShowItemInfo call. It is shown again only in the inventory
    /// view, when the item has a nonzero PriceSell and a nonzero EnableSale.
    /// </summary>
    GameObject SellGoldInfo;
    UILabel lblSellGold;
    /// <summary>
    /// Set by ShowItemInfo and nulled by ClearItemInfo. Every Message* handler reads it, so a
    /// handler that fires after a clear sees null.
    /// </summary>
    public Client.InventorySlotData inventorySlotData = null;
    /// <summary>
    /// Makes Init run its child lookups once. Show, ShowItemInfo and MovePosShop all call Init
    /// freely.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// The roles of these four buttons change per view. ShowItemInfo rewrites their
    /// SendMessageParent.functionName, label and icon each time, so a button's action is whatever
    /// the last call set.
    /// </summary>
    GameObject button1st;
    GameObject button2st;
    GameObject button3st;
    GameObject button4st;

    /// <summary>
    /// Shared by MessageEquip and MessageUnEquip. It holds the Time.time before which either
    /// handler ignores clicks.
    /// </summary>
    float fWaitTime = 0.0f;

    /// <summary>
    /// The singleton reference is cleared only if it still points at this object, so destroying a
    /// stray duplicate does not drop the live instance. The icon texture is then handed to
    /// GHGlobal.Release.
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
            instance = null;

        GHGlobal.Release(itemIcon);
    }

    /// <summary>
    /// Static entry point. It does nothing while a stage exists but has not started, or while no
    /// instance has been initialized. Showing the panel also runs Init; hiding it only deactivates
    /// the GameObject.
    /// </summary>
    public static void Show(bool visible)
    {
        if (StagePropertie.instance != null)
        {
            if (StagePropertie.instance.StageStart == false)
                return;
        }

        if (IsInitInstance == false)
            return;

        // Init runs after SetActive(true), so the child lookups happen once the panel is active.
        instance.gameObject.SetActive(visible);

        if (visible)
            instance.Init();
    }

    /// <summary>
    /// Looks up every child widget by path, once. It then calls ClearItemInfo so the panel starts
    /// blank. Any method that touches the widgets must run after this.
    /// </summary>
    void Init()
    {
        if (isInit)
            return;

        isInit = true;

        grade = transform.FindChild("ItemGrade").GetComponent<TextMesh>();
        itemIcon = transform.FindChild("ItemIcon").GetComponent<UITexture>();
        itemIconBG = transform.FindChild("ItemIconBG").GetComponent<UITexture>();
        cashTypeIcon = transform.FindChild("CashTypeIcon").GetComponent<UISprite>();
        itemName = transform.FindChild("ItemName").GetComponent<TextMesh>();
        labelEnchant = transform.FindChild("LabelEnchant").GetComponent<UILabel>();
        labelCount = transform.FindChild("Count").GetComponent<UILabel>();

        // Child names are 1-based: slot 0 maps to TextAttributeName1, and so on up to
        // TextAttributeName4.
        for (int i = 0; i < 4; i++)
        {
            textAttributeNames[i] = transform.FindChild(string.Format("TextAttributeName{0}", (i + 1))).GetComponent<TextMesh>();
        }

        // 여기는 착용 레벨이 들어가는 곳
        textEquipLevelValue = transform.FindChild("TextEquipLevelValue").GetComponent<TextMesh>();

        textSellPriceValue = transform.FindChild("TextPriteMoneyValue").GetComponent<UILabel>();

        button1st = transform.FindChild("1stButton").gameObject;
        button2st = transform.FindChild("2stButton").gameObject;
        button3st = transform.FindChild("3stButton").gameObject;
        button4st = transform.FindChild("4stButton").gameObject;

        cashItemMark = transform.FindChild("CashItemMark").gameObject;
        avataPreview = transform.FindChild("AvataPreview").gameObject;
        SellGoldInfo = transform.FindChild("SellGoldInfo").gameObject;
        // This label is a child of SellGoldInfo rather than of the panel root, so it is found by a
        // nested path.
        lblSellGold = transform.FindChild("SellGoldInfo/lblSellGold").GetComponent<UILabel>();

        // Runs after every field is assigned, so ClearItemInfo's null guards pass and all widgets
        // are blanked.
        ClearItemInfo();
    }

    /// <summary>
    /// Sets the fourth button's label and icon to match the skin filter state. With _hide true the
    /// button offers to show skins; with false it offers to hide them. The button's function name
    /// is left unchanged.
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
    /// Fills the whole panel for one slot and decides which buttons appear. Buttons get defaults
    /// per view first, then inventory-only overrides. After that come the per-view price and
    /// enchant labels, the grade, the requirement line, attack or defense, up to four option rows
    /// with deltas against the equipped item, and the explanation. isEquip only affects the shop
    /// and lucky box views, where it hides the price and cash mark.
    /// </summary>
    public void ShowItemInfo(Client.InventorySlotData inventorySlotData, bool isEquip = false)
    {
        // Calling Init here lets ShowItemInfo work even if Show(true) was never called.
        // ClearItemInfo disables the icons, so they are re-enabled right after.
        Init();
        itemIcon.enabled = true;
        itemIconBG.enabled = true;
        cashTypeIcon.enabled = true;
        StagePropertie.RegisteUnload(this, false);

        // Read once here. The later equip-map lookups that check
        // ContainsKey(MenuMainCastle.SelectCharacterType) but index with currentCharType rely on
        // the two being the same value.
        Server.ClassType currentCharType = MenuMainCastle.SelectCharacterType;

        this.inventorySlotData = inventorySlotData;
        //아이템 툴팁에 예외처리 - 물약의 경우 정보 표시 예외처리
        GlobalData.NormalItemAttribute item = inventorySlotData.attribute;
        // Source for the option rows only. It equals the item unless a bundled potion's base entry
        // is found; name, grade and level still come from item.
        GlobalData.NormalItemAttribute itemPotion = item;

        if (item.BundleBaseID != 0)
        {
            if (item.ItemType == Server.ITEM_TYPE.POTION1 ||
                       item.ItemType == Server.ITEM_TYPE.POTION2)
            {
                // For a bundled potion the options come from the bundle base entry. If that key is
                // absent it is logged and the bundle's own options are shown.
                if (GlobalData.instance.itemAttributesMap.ContainsKey(item.BundleBaseID) == false)
                    Debug.LogError(string.Format(" GlobalData.instance.itemAttributesMap.ContainsKey(item.BundleBaseID) == false) :: bundleBaseID : {0}, ID : {1}", item.BundleBaseID, item.Id));
                else
                    itemPotion = GlobalData.instance.itemAttributesMap[item.BundleBaseID];
            }
        }

        // Buttons depend on both checks. IsEquipableItem with checkLevel true indexes
        // classAttributeMap[currentCharType] directly, so the ContainsKey test runs first.
        bool equipable = GHGlobal.classAttributeMap.ContainsKey(currentCharType) && ItemInfoBox.IsEquipableItem(item, currentCharType, true);
        // 판매 가능한 아이템인지 판단하자.
        bool isBuyItem =
            (item.StoreTapType == GlobalData.ItemLobbyUiTabType.ARMOR
            || item.StoreTapType == GlobalData.ItemLobbyUiTabType.NONE
            || item.StoreTapType == GlobalData.ItemLobbyUiTabType.ACCESSORY
            || item.StoreTapType == GlobalData.ItemLobbyUiTabType.POTION
            )
            && GHGlobal.classAttributeMap.ContainsKey(item.EquipClass)
            && GHGlobal.classAttributeMap.ContainsKey(currentCharType);

        // Reset here so that a previous inventory call cannot leave the sell-gold box visible in
        // the shop.
        SellGoldInfo.SetActive(false);
        // First pass: default button setup per view. The inventory block after this one then
        // overrides visibility of buttons 1, 2 and 4.
        if (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Inventory)
        {
            button1st.SetActive(true);
            button2st.SetActive(true);
            // The sell button only appears when the item has a nonzero sell price. The sell-gold
            // box below also needs EnableSale to be nonzero.
            button3st.SetActive(inventorySlotData.attribute.PriceSell == 0 ? false : true);
            if (inventorySlotData.attribute.PriceSell != 0 && inventorySlotData.attribute.EnableSale != 0)
            {
                SellGoldInfo.SetActive(true);
                lblSellGold.text = string.Format("{0:n0}", inventorySlotData.attribute.PriceSell);
            }

            // Each SendMessageParent stores the name of one of this class's Message* methods. The
            // label and icon are set to match that action.
            SendMessageParent send;
            send = button1st.GetComponent<SendMessageParent>();
            send.functionName = "MessageEquip";
            button1st.transform.FindChild("Text").GetComponent<TextMesh>().text = GetLoc.Get("착용");
            button1st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "iconEquip";

            send = button2st.GetComponent<SendMessageParent>();
            send.functionName = "MessageEnchant";
            button2st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("강화");
            button2st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "iconUpgradeItem";

            send = button3st.GetComponent<SendMessageParent>();
            send.functionName = "MessageSell";
            button3st.transform.FindChild("Icon").gameObject.SetActive(true);
            button3st.transform.FindChild("Text").gameObject.SetActive(true);
            button3st.transform.FindChild("Text").GetComponent<TextMesh>().text = GetLoc.Get("판매");
            button3st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "iconSell";
            // The sell icon gets a different scale here than the buy icon in the shop branch, so
            // switching views does not keep a wrong size.
            button3st.transform.FindChild("Icon").GetComponent<UISprite>().transform.localScale = new Vector3(57, 44, 0f);
        }
        else if (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Shop || MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.LuckyBox)
        {
            button1st.SetActive(false);
            button2st.SetActive(true);
            button3st.SetActive(true);

            SendMessageParent send;
            send = button2st.GetComponent<SendMessageParent>();
            send.functionName = "MessagePreviewEquipItem";
            button2st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("미리보기");
            button2st.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "iconPreview";

            send = button3st.GetComponent<SendMessageParent>();
            send.functionName = "MessageBuy";
            button3st.transform.FindChild("Icon").gameObject.SetActive(false);
            button3st.transform.FindChild("Text").gameObject.SetActive(false);
            button3st.transform.FindChild("Icon").GetComponent<UISprite>().transform.localScale = new Vector3(53, 55, 0f);
        }


        // Second pass for the inventory. Button 1 shows only for equipable items and button 2
        // (enchant) only when isBuyItem holds. Button 4 is hidden unless the skin branch below
        // turns it on.
        if (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Inventory)
        {
            button1st.SetActive(equipable);
            button2st.SetActive(isBuyItem);
            button4st.SetActive(false);

            // Switches button 1 between equip and unequip. Unequip is chosen only when this exact
            // itemUID occupies the character's slot for its item type. Another copy of the same
            // item still gets equip.
            if (equipable == true)
            {
                SendMessageParent send;
                if (GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap.ContainsKey(inventorySlotData.attribute.ItemType) &&
                    GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[inventorySlotData.attribute.ItemType] != null &&
                    GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[inventorySlotData.attribute.ItemType].itemUID == inventorySlotData.itemUID)
                {
					// 스킨은 해제가 가능하도록 바꿔줍니다
					if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.Skin)
					{
						// An equipped skin also gets the fourth button, whose label reflects the
						// current Player.GetSkinFilter value.
						send = button1st.GetComponent<SendMessageParent>();
						send.functionName = "MessageUnEquip";
						button1st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("해제");
						button4st.SetActive(true);
						bool bSkinFilter = Player.GetSkinFilter();

						if (bSkinFilter == true)
						{
							SetSkilFilterButton(true);
						}
						else
						{
							SetSkilFilterButton(false);
						}
					}
					else
					{
						send = button1st.GetComponent<SendMessageParent>();
						send.functionName = "MessageUnEquip";
						button1st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("해제");
					}
                }
                else
                {
                    send = button1st.GetComponent<SendMessageParent>();
                    send.functionName = "MessageEquip";
                    button1st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("착용");
                }
            }

            // Usable items always get a use button, even when equipable is false. This overrides
            // whatever button 1 was set to above.
            if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.USEABLE_ITEM)
            {
                button1st.SetActive(true);

                SendMessageParent send;
                send = button1st.GetComponent<SendMessageParent>();
                send.functionName = "MessageUseEXPItem";
                button1st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("사용");
            }
        }

        // Matches by item id, not by itemUID, so any equipped copy of the same item counts. It is
        // only used to decide whether the shop view shows an enchant label.
        bool isEquipedItem = false;
        if (GHGlobal.classAttributeMap.ContainsKey(currentCharType))
        {
            foreach (Client.InventorySlotData equipItem in GHGlobal.classAttributeMap[currentCharType].equipItemMap.Values)
            {
                if (equipItem != null && equipItem.id == item.Id)
                {
                    isEquipedItem = true;
                }
            }
        }

        // Computed for every view but only read by the shop and lucky box branch.
        bool isPreviewableItem = IsPreviewableItem(inventorySlotData, item);
        switch (MenuMainCastle.instance.currentUI)
        {
            case MenuMainCastle.UIType.Shop:            // 상점에서 아이템 정보 표시
            case MenuMainCastle.UIType.LuckyBox:        // 럭키박스에서 아이템 정보 표시
                {
                    // 버튼 상태 조절
                    button2st.SetActive(isPreviewableItem);

                    // In the shop, the enchant level is shown only when an item with the same id
                    // is equipped, and it reads the enchant index of the slot being shown.
                    if (isEquipedItem)
                    {
                        labelEnchant.text = inventorySlotData.enchantIndex == 0 ? string.Empty : string.Format("+{0}", inventorySlotData.enchantIndex);
                        labelEnchant.enabled = true;
                    }
                    else
                    {
                        labelEnchant.text = string.Empty;
                    }

					// 이미 착용중 이라면 해제, 판매버튼 안보이게 처리
					if (GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType))
					{
						// Same exact-UID test as the equip toggle. When the shown slot is the one
						// equipped, both preview and buy are hidden.
						if ((GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap.ContainsKey(inventorySlotData.attribute.ItemType) && GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[inventorySlotData.attribute.ItemType] != null) &&
							(GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[inventorySlotData.attribute.ItemType].itemUID == inventorySlotData.itemUID))
						{
							button2st.SetActive(false);
							button3st.SetActive(false);
						}
					}

					// 캐시인지 판단
					if (inventorySlotData.attribute.CashType == REWARD_TYPE.eREWARD_CRYSTAL && !isEquip)
					{
						cashItemMark.SetActive(true);
					}
					else
					{
						cashItemMark.SetActive(false);
					}

					// 아직 미착용 아이템일때
					if (!isEquip)
					{
						// The sprite name chosen for the cash type decides the scale below. Names
						// other than the two checked keep whatever scale the icon already had.
						cashTypeIcon.spriteName = GlobalData.NormalItemAttribute.GetCashSpriteNameFromItemInfo(inventorySlotData.attribute);
						cashTypeIcon.enabled = true;
						textSellPriceValue.text = string.Format("{0:n0}", inventorySlotData.attribute.PriceBuy);

						if (cashTypeIcon.spriteName == "IconGold")
						{
							cashTypeIcon.transform.localScale = new Vector3(37, 36, 0);
						}
						else if (cashTypeIcon.spriteName == "IconCrystal")
						{
							cashTypeIcon.transform.localScale = new Vector3(31, 36, 0);
						}
					}
					else
					{
						cashTypeIcon.enabled = false;
						textSellPriceValue.text = string.Empty;
					}
                } break;
            // Inventory view. The enchant label and the MAX text only apply to isBuyItem items;
            // the price icon and price text are always cleared.
            case MenuMainCastle.UIType.Inventory:
                {
                    if (isBuyItem)
                    {
                        labelEnchant.text = inventorySlotData.enchantIndex == 0 ? string.Empty : string.Format("+{0}", inventorySlotData.enchantIndex);
                        labelEnchant.enabled = true;

                        // When the enchant index has reached the item's EnchantCount, the enchant
                        // button reads MAX. MessageEnchant applies the same test and shows a
                        // notice instead of opening the enchant window.
                        if (inventorySlotData.enchantIndex >= item.EnchantCount)
                        {
                            button2st.GetComponentInChildren<TextMesh>().text = "MAX";
                        }
                        else
                        {
                            button2st.GetComponentInChildren<TextMesh>().text = GetLoc.Get("강화");
                        }

                        // A zero enchant index already gives empty text above; the label is also
                        // disabled so it takes no space.
                        if (inventorySlotData.enchantIndex == 0)
                        {
                            labelEnchant.enabled = false;
                        }
                    }
                    else
                    {
                        labelEnchant.enabled = false;
                    }

                    cashTypeIcon.enabled = false;
                    textSellPriceValue.text = string.Empty;
                } break;
        }

        // item setting
        itemName.text = GetLoc.Get(item.Name);
        // The grade label's x position depends on whether GradeToString returns one specific grade
        // string. The lines below may still blank the text.
        grade.transform.localPosition = new Vector3(GlobalData.NormalItemAttribute.GradeToString(item) == "소모품" ? -212 : -217, grade.transform.localPosition.y, grade.transform.localPosition.z);
        grade.text = GetLoc.Get(GlobalData.NormalItemAttribute.GradeToString(item));

		// 크리스탈 교환 권이나 스킨 아이템은 등급 표시 안함
		if (item.ItemType == Server.ITEM_TYPE.TICKET_GUARDIAN_GACHA ||
			item.ItemType == Server.ITEM_TYPE.TICKET_CRYSTAL_ITEM_GACHA ||
			item.ItemType == Server.ITEM_TYPE.TICKET_GOLD_ITEM_GACHA ||
			item.ItemType == Server.ITEM_TYPE.Skin ||
            item.ItemType == Server.ITEM_TYPE.USEABLE_ITEM)
		{
			grade.text = string.Empty;
		}

		// 상점에서 소모품 타입 표시 안함, 인벤토리는 표시.
		if (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Shop || MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.LuckyBox)
		{
			grade.text = string.Empty;
		}

        // The name color follows the item grade through the MaterialConfig component on the name
        // object.
        MaterialConfig matConfig = itemName.GetComponent<MaterialConfig>();
        matConfig.ChangeFontColor(GlobalData.NormalItemAttribute.ColorByItemGrade(item));

        // A count of 1 or less hides the count label, so single items show no number.
        if (inventorySlotData.count > 1)
        {
            labelCount.enabled = true;
            labelCount.text = inventorySlotData.count.ToString();
        }
        else
        {
            labelCount.enabled = false;
        }

        // 아이콘 로딩
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, inventorySlotData.attribute.IconIndex, StagePropertie.UnlitTransparentColored, false));
        // The icon texture loads asynchronously on BundleManager's coroutine, while the background
        // is set immediately from the grade.
        itemIconBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(inventorySlotData.attribute.Grade);
        itemIconBG.shader = StagePropertie.AlphaTest;

        //착용레벨을 흰색으로
        bool isLevelPass = true;
        // Two hex colors used for requirement segments: the first for a met requirement, the
        // second for an unmet one.
        const string passedString = "dfd8bd";
        const string failedSting = "ff0000";

        //종족냐 직업이냐의 따라
        string levelColor;

        // The level passes only if the selected class has an entry and its Level is at least the
        // item's Lv. A class without an entry counts as failing.
        if (GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) && GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level >= inventorySlotData.attribute.Lv)
        {
            levelColor = passedString;
        }
        else
        {
            levelColor = failedSting;
            isLevelPass = false;
        }

        // A class requirement passes for the selected class or for public items. The color and the
        // bool use the same test.
        string classColor = item.EquipClass == MenuMainCastle.SelectCharacterType || item.EquipClass == Server.ClassType.PC_Public ? passedString : failedSting;
        bool isClassPass = item.EquipClass == MenuMainCastle.SelectCharacterType || item.EquipClass == Server.ClassType.PC_Public;

        //불필요한 text변경 제거; FPS Upgrade
        itemIcon.color = (isLevelPass && isClassPass) ? Color.white : Color.red;
        // A level-1 public item outside the POTION tab shows only the class name. The tab test
        // compares the enum's name text. Every other item shows the label, Lv and class, each
        // segment colored separately.
        if (inventorySlotData.attribute.Lv == 1 && StringConverter.ConvertToClassString(item.EquipClass) == GetLoc.Get("공용") && string.Format("{0}", item.StoreTapType) !="POTION")
        {
            textEquipLevelValue.text = string.Format(@"<color=#{0}>{1}</color>", classColor, StringConverter.ConvertToClassString(item.EquipClass));
        }
        else
        {
            textEquipLevelValue.text = string.Format(@"<color=#cfb571>{0}</color><color=#{1}> Lv {2} </color><color=#{3}>/ {4}</color>",
                GetLoc.Get("착용레벨"),
                levelColor,
                inventorySlotData.attribute.Lv,
                classColor,
                StringConverter.ConvertToClassString(item.EquipClass));
        }

        // Write cursor into textAttributeNames. Attack or defense takes the first row, then
        // options follow.
        int currentSlotIndex = 0;
        // 포션의 경우 옵션 4개 전부 보여줌 (1개이상의 옵션 보여지게 될경우 툴팁 이미지 수정 필요)
        if (inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.USEABLE_ITEM)
        {
            // For usable items only rows 1 and up are hidden here; row 0 keeps its earlier active
            // state until the explanation code may turn it on.
            for (int i = 0; i < GlobalData.NormalItemAttribute.MAX_OPTION_COUNT; ++i)
                textAttributeNames[i].gameObject.SetActive(true);
        }
        else
        {
            // 포션 일 경우 깔끔한 툴팁 정보 출력을 위해 첫번째 라인까지만 보여줌 
            for (int i = 1; i < GlobalData.NormalItemAttribute.MAX_OPTION_COUNT; ++i)
                textAttributeNames[i].gameObject.SetActive(false);
        }

        //강화 추가
        GlobalData.EnchantAttribute enchantAttr = null;
        // Only WEAPON and ARMOR set enchantAttr. For other types it stays null, so the
        // AddFixedDamage scaling below leaves the value as it is.
        float currentValue = 0f;
        switch (item.ItemType)
        {
            case Server.ITEM_TYPE.WEAPON:
                // An enchant index missing from enchantAttributeMap is treated as no enchant, and
                // the base value is used.
                enchantAttr = GlobalData.instance.enchantAttributeMap.ContainsKey(inventorySlotData.enchantIndex) == false ? null : GlobalData.instance.enchantAttributeMap[inventorySlotData.enchantIndex];
                // Enchanted attack is (1 + ItemMount) * AttackDamage + Bonus. Example:
                // AttackDamage 100, ItemMount 0.1 and Bonus 5 give 1.1 * 100 + 5 = 115.
                float compareValue = (enchantAttr == null) ? item.AttackDamage : (1.0f + enchantAttr.ItemMount) * item.AttackDamage + enchantAttr.Bonus;
                float equipValue = 0.0f;

                // equipValue stays 0 when the character has no entry for this type or the slot is
                // empty. The full attack is then shown as a gain.
                if (GHGlobal.classAttributeMap.ContainsKey(item.EquipClass) &&
                    GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) &&
                    GHGlobal.classAttributeMap[currentCharType].equipItemMap.ContainsKey(item.ItemType))
                {
                    Client.InventorySlotData slot = GHGlobal.classAttributeMap[currentCharType].equipItemMap[item.ItemType];
                    GlobalData.EnchantAttribute compareEnchantAttr = null;

                    if (slot != null)
                    {
                        compareEnchantAttr = GlobalData.instance.enchantAttributeMap.ContainsKey(slot.enchantIndex) == false ? null : GlobalData.instance.enchantAttributeMap[slot.enchantIndex];
                        equipValue = (compareEnchantAttr == null) ? slot.attribute.AttackDamage : (1.0f + compareEnchantAttr.ItemMount) * slot.attribute.AttackDamage + compareEnchantAttr.Bonus;
                    }
                }

                // If this exact item is the equipped one, both sides match and the delta is 0, so
                // WriteCompreValue returns an empty string.
                currentValue = compareValue - equipValue;

                string wrireCompareString2 = string.Empty;

                // The delta is shown only for items of the selected class. Public items show their
                // attack without an arrow.
                if (item.EquipClass == currentCharType)
                    wrireCompareString2 = ItemInfoBox.WriteCompreValue(currentValue);
                else
                    wrireCompareString2 = string.Empty;

                // compareValue is formatted with n0, so a value such as 115.4 prints as 115.
                textAttributeNames[currentSlotIndex].text = string.Format(@"<color=#b0995c>{0}</color> <color=#e0d9be>{1:n0}</color>{2}", GetLoc.Get("공격력"), compareValue, wrireCompareString2);
                currentSlotIndex++;
                break;
            case Server.ITEM_TYPE.ARMOR:
                enchantAttr = GlobalData.instance.enchantAttributeMap.ContainsKey(inventorySlotData.enchantIndex) == false ? null : GlobalData.instance.enchantAttributeMap[inventorySlotData.enchantIndex];
                // Same formula as the weapon case, using Defense.
                float compareValue_D = (enchantAttr == null) ? item.Defense : (1.0f + enchantAttr.ItemMount) * item.Defense + enchantAttr.Bonus;
                float equipValue_D = 0.0f;
                
                if (GHGlobal.classAttributeMap.ContainsKey(item.EquipClass) &&
                    GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) &&
                    GHGlobal.classAttributeMap[currentCharType].equipItemMap.ContainsKey(item.ItemType))
                {
                    Client.InventorySlotData slot = GHGlobal.classAttributeMap[currentCharType].equipItemMap[item.ItemType];
                    GlobalData.EnchantAttribute compareEnchantAttr = null;
                    
                    if (slot != null)
                    {
                        compareEnchantAttr = GlobalData.instance.enchantAttributeMap.ContainsKey(slot.enchantIndex) == false ? null : GlobalData.instance.enchantAttributeMap[slot.enchantIndex];
                        equipValue_D = (compareEnchantAttr == null) ? slot.attribute.Defense : (1.0f + compareEnchantAttr.ItemMount) * slot.attribute.Defense + compareEnchantAttr.Bonus;
                    }
                }

                // A positive delta means this item's defense is higher than the equipped one. For
                // example, 80 against an equipped 65 gives 15, which shows as a green up arrow.
                currentValue = compareValue_D - equipValue_D;

                string wrireCompareDefString2 = string.Empty;

                if (item.EquipClass == currentCharType)
                    wrireCompareDefString2 = ItemInfoBox.WriteCompreValue(currentValue);
                else
                    wrireCompareDefString2 = string.Empty;

                textAttributeNames[currentSlotIndex].text = string.Format(@"<color=#b0995c>{0}</color> <color=#e0d9be>{1:n0}</color>{2}", GetLoc.Get("방어력"), compareValue_D, wrireCompareDefString2);
                currentSlotIndex++;
                break;
        }

        // Reads at most four options from itemPotion. Shorter lists skip the missing indexes, and
        // the Length guard below stops writes past the end of the row array.
        for (int i = 0; i < 4; ++i)
        {
            if (itemPotion.itemOption.Count <= i)
                continue;

            GlobalData.OptionType option = itemPotion.itemOption[i];

            // Can trigger once attack or defense has taken row 0 and four options remain. The
            // extra option is logged through HUDFPS and dropped.
            if (textAttributeNames.Length <= currentSlotIndex)
            {
                string errorDll = string.Format("{0}, textAttributeNames.Length < currentSlotIndex : {1}", itemPotion.Name, currentSlotIndex);
                HUDFPS.AddLogS(errorDll);
                if (GHGlobal.ShowDebugLog)
                    Debug.Log(errorDll);

                continue;
            }

            // GetItemOptionValue converts the stored value to display units (percent types times
            // 100, and so on) before it is formatted and compared.
            float value = GetItemOptionValue(option);
            string itemAttributeValue = string.Empty;
            float compareValue = value;
            float equipValue = 0.0f;

            // 아래의 숫자에 타입을 추가시킨다.
            // n0 : 정수
            // n1 : 소수점 1자리 까지만
            // n01 : 소수점이 있으면 1자리 까지  소수점이 없으면 정수

            string intString;
            // This group prints whole numbers with no percent sign. The third and fourth
            // placeholders take the delta and, for Multiply options, a trailing %.
            if (option.optionType == GlobalData.SkillOption.HPMax ||
                option.optionType == GlobalData.SkillOption.SPMax ||
                option.optionType == GlobalData.SkillOption.MoveSpeed ||
                option.optionType == GlobalData.SkillOption.AttackPower ||
                option.optionType == GlobalData.SkillOption.Defence ||
                option.optionType == GlobalData.SkillOption.HPRecovery ||
                option.optionType == GlobalData.SkillOption.SPRecovery ||
                option.optionType == GlobalData.SkillOption.AddFixedDamage
                )
            {
                intString = "{0}{1:n0}{2}{3}";
            }
            else if (option.optionType == GlobalData.SkillOption.Critical ||
                option.optionType == GlobalData.SkillOption.Dodge ||
                option.optionType == GlobalData.SkillOption.AddFireDamage ||
                option.optionType == GlobalData.SkillOption.AddWaterDamage ||
                option.optionType == GlobalData.SkillOption.AddNatureDamage ||
                option.optionType == GlobalData.SkillOption.AddLightDamage ||
                option.optionType == GlobalData.SkillOption.AddDarknessDamage ||
                option.optionType == GlobalData.SkillOption.ReduceFireDamage ||
                option.optionType == GlobalData.SkillOption.ReduceWaterDamage ||
                option.optionType == GlobalData.SkillOption.ReduceNatureDamage ||
                option.optionType == GlobalData.SkillOption.ReduceLightDamage ||
                option.optionType == GlobalData.SkillOption.ReduceDarknessDamage
                )
            {
                // Options GetItemOptionValue already multiplies by 100 print as whole numbers
                // followed by %.
                intString = "{0}{1:n0}%{2}{3}";
            }
            else
            {
                intString = "{0}{1:n01}{2}{3}";
            }

            if (option.optionType == GlobalData.SkillOption.AddFixedDamage)
            {
                // Only AddFixedDamage scales with enchantment, using the same (1 + ItemMount) *
                // value + Bonus formula as attack.
                value = (enchantAttr == null) ? value : (1.0f + enchantAttr.ItemMount) * value + enchantAttr.Bonus;
            }

            // The comparison looks in the character's slot for this item's type. It needs no class
            // match, unlike attack and defense.
            if (GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) && GHGlobal.classAttributeMap[currentCharType].equipItemMap.ContainsKey(item.ItemType))
            {
                Client.InventorySlotData slot = GHGlobal.classAttributeMap[currentCharType].equipItemMap[item.ItemType];

                if (slot != null)
                {
                    GlobalData.EnchantAttribute compareEnchantAttr = null;
                    compareEnchantAttr = GlobalData.instance.enchantAttributeMap.ContainsKey(slot.enchantIndex) == false ? null : GlobalData.instance.enchantAttributeMap[slot.enchantIndex];

                    for (int j = 0; j < slot.attribute.itemOption.Count; j++)
                    {
                        // If the equipped item has several options of this type, the last match
                        // decides equipValue. If none matches, compareValue keeps the full value,
                        // so the whole amount shows as a gain.
                        if (slot.attribute.itemOption[j].optionType == option.optionType)
                        {
                            equipValue = GetItemOptionValue(slot.attribute.itemOption[j]);

                            if (option.optionType == GlobalData.SkillOption.AddFixedDamage)
                            {
                                equipValue = (compareEnchantAttr == null) ? equipValue : (1.0f + compareEnchantAttr.ItemMount) * equipValue + compareEnchantAttr.Bonus;
                            }

                            // Example: this item gives Critical 5 and the equipped one gives 3, so
                            // compareValue is 2 and WriteCompreValue renders a green up arrow with
                            // 2.
                            compareValue = value - equipValue;
                        }
                    }
                }
            }
            // Passing 1 for cooldown options swaps the colors in WriteCompreValue: a higher value
            // shows red and a lower one green.
            int value1 = 0;
            if (option.optionType == GlobalData.SkillOption.SKillCoolTime)
            {
                value1 = 1;
            }
            // The delta is truncated toward zero by the int casts in WriteCompreValue, so a delta
            // of 0.6 shows nothing.
            string writeCompareString = WriteCompreValue(compareValue, value1);

            // 남은 공격력을 표시하지 않는다.
            if (option.optionType == GlobalData.SkillOption.AddFixedDamage)
                writeCompareString = string.Empty;

            // The first placeholder is the operator text from ItemUseMgr for this operator and
            // value. The % suffix follows Multiply options after the delta.
            itemAttributeValue = string.Format(intString,
                    ItemUseMgr.GetOperatorTypeToString(option.optionOperator, value),
                    value,
                    writeCompareString,
                    option.optionOperator == GlobalData.OptionOperator.Multiply ? "%" : string.Empty);

            textAttributeNames[currentSlotIndex].text = string.Format(@"<color=#b0995c>{0}</color> <color=#e0d9be>{1}</color>", GetLoc.Get(ItemUseMgr.GetOptionTypeToString(option.optionType)), itemAttributeValue);
            currentSlotIndex++;
        }

        // Hides every row from the write cursor up to MAX_OPTION_COUNT, so rows left from a
        // previously shown item disappear.
        for (; currentSlotIndex < GlobalData.NormalItemAttribute.MAX_OPTION_COUNT; ++currentSlotIndex)
        {
            textAttributeNames[currentSlotIndex].gameObject.SetActive(false);
        }

		// item explain show.
		if ( string.IsNullOrEmpty(inventorySlotData.attribute.Explanation) == false )
		{
			// A non-empty Explanation overwrites row 0 and forces it visible. This replaces the
			// attack, defense or first option text that was written there.
			textAttributeNames[0].gameObject.SetActive(true);
			textAttributeNames[0].text = string.Format(@"<color=#dfd8bd>{0}</color>", GetLoc.Get(inventorySlotData.attribute.Explanation));
		}
	}

    /// <summary>
    /// Previewable means the tab is ARMOR, NONE or SKIN and the item is for the selected class or
    /// public. The slot's attribute is used for the class and the item's attribute for the tab.
    /// </summary>
    static bool IsPreviewableItem(Client.InventorySlotData inventorySlotData, GlobalData.NormalItemAttribute item)
    {
        return 
            (item.StoreTapType == GlobalData.ItemLobbyUiTabType.ARMOR || item.StoreTapType == GlobalData.ItemLobbyUiTabType.NONE || item.StoreTapType == GlobalData.ItemLobbyUiTabType.SKIN) &&
            (MenuMainCastle.SelectCharacterType == inventorySlotData.attribute.EquipClass || inventorySlotData.attribute.EquipClass == Server.ClassType.PC_Public);
    }

    /// <summary>
    /// With checkLevel true, classAttributeMap[classType] is indexed without a check, so the caller
    /// must ensure the key exists. The item must then sit in one of the listed tabs and belong to
    /// the selected class or be public.
    /// </summary>
    public static bool IsEquipableItem(GlobalData.NormalItemAttribute item, Server.ClassType classType, bool checkLevel)
    {
        if (checkLevel)
        {
            // An item whose Lv is above the character's Level is rejected before the tab and class
            // tests.
            int marked_CharacterLevel = GHGlobal.classAttributeMap[classType].Level;
            if (marked_CharacterLevel < item.Lv) return false;
        }

        // '최상위 아이템' 은 클래스전용만 착용 가능하다.
        if (item.StoreTapType == GlobalData.ItemLobbyUiTabType.ARMOR ||
            item.StoreTapType == GlobalData.ItemLobbyUiTabType.NONE ||
            item.StoreTapType == GlobalData.ItemLobbyUiTabType.ACCESSORY ||
			item.StoreTapType == GlobalData.ItemLobbyUiTabType.POTION ||
            item.StoreTapType == GlobalData.ItemLobbyUiTabType.SKIN
            )
        {
            // The outer test uses the menu's selected class and the inner one uses classType. If
            // classType differs from the selected class, only public items return true.
            if (item.EquipClass == MenuMainCastle.SelectCharacterType ||
              item.EquipClass == Server.ClassType.PC_Public)
            {
                return item.EquipClass == Server.ClassType.PC_Public || classType == item.EquipClass;
            }
        }

        return false;
    }

    // 옵션값 퍼센트 여부, float 값 리턴
    float GetItemOptionValue(GlobalData.OptionType optionType)
    {
        // Converts a stored option value to the number shown. Percent-style types are multiplied
        // by 100. Multiply options become a percentage above 1. MoveSpeed is also scaled by 10.
        // Other values pass through unchanged.
        float rv = 0;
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
            optionType.optionType == GlobalData.SkillOption.ReduceDarknessDamage
            )
        {
            // Example: Critical stored as 0.05 returns 5, which the caller prints as 5%.
            rv = (optionType.optionValue * 100.0f);
        }
        else
        {
            // Example: a Multiply option of 1.2 gives (1.2 - 1) * 100 = 20. An additive option of
            // 30 returns 30 unchanged.
            rv = (optionType.optionOperator == GlobalData.OptionOperator.Multiply) ? (optionType.optionValue - 1.0f) * 100.0f : optionType.optionValue;

            // 이동속도 관련 추가 수정
            if (optionType.optionType == GlobalData.SkillOption.MoveSpeed)
            {
                // For example, an additive MoveSpeed of 0.5 becomes 5, and a Multiply MoveSpeed of
                // 1.1 becomes 10 * 10 = 100.
                rv *= 10.0f;
            }
        }

        return rv;
    }

    /// <summary>
    /// Formats with one decimal place and drops the last two characters when the last digit is 0.
    /// For example, 3.0 becomes 3, while 3.5 stays 3.5.
    /// </summary>
    string FloatToString(float value)
    {
        string rv = string.Format("{0:n1}", value);

        if (rv.Substring(rv.Length - 1, 1) == "0")
            rv = rv.Substring(0, rv.Length - 2);

        return rv;
    }

    /// <summary>
    /// Returns a position to the right of leftText. The offset is ConstSize plus textSize for each
    /// character beyond textLength. Example: length 6, textLength 4, textSize 10 and ConstSize 50
    /// give an x offset of 70.
    /// </summary>
    Vector3 ValuePositionByTextLength(TextMesh rightText, TextMesh leftText, int textLength, int textSize, int ConstSize)
    {
        Vector3 rv;
        if (leftText.text.Length > textLength)
        {
            rv = leftText.transform.localPosition + new Vector3(ConstSize + ((leftText.text.Length - textLength) * textSize), 0, 0);
        }
        else
        {
            rv = leftText.transform.localPosition + new Vector3(ConstSize, 0, 0);
        }

        return rv;
    }
    /// <summary>
    /// Builds the rich-text delta suffix. The number is formatted with n0 first, and the sign is
    /// tested on the value truncated to int. A negative delta drops its first character, the minus
    /// sign, so -12.4 becomes "12" under a down arrow.
    /// </summary>
    public static string WriteCompreValue(float compareValue, int _value1 = 0)
    {
        string m_sCompareValue = string.Format("{0:n0}", compareValue);

        if (_value1 == 0)
        {
            // Normal stats: a gain is green with an up arrow and a loss is red with a down arrow.
            // A truncated value of 0 returns an empty string, so no suffix appears.
            if ((int)compareValue > 0)
                return string.Format(@"<color=#00ff00>(▲{0:n0})</color>", m_sCompareValue);
            else if ((int)compareValue < 0)
                return string.Format(@"<color=#c80000>(▼{0:n0})</color>", m_sCompareValue.Substring(1, m_sCompareValue.Length - 1));
            else
            {
                return string.Empty;
            }
        }
        else
        {
            // With _value1 nonzero the colors are reversed, so a larger value, such as a longer
            // cooldown, reads as worse.
            if ((int)compareValue > 0)
                return string.Format(@"<color=#c80000>(▲{0:n0})</color>", m_sCompareValue);
            else if ((int)compareValue < 0)
                return string.Format(@"<color=#00ff00>(▼{0:n0})</color>", m_sCompareValue.Substring(1, m_sCompareValue.Length - 1));
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Unlike WriteCompreValue, this tints the TextMesh's renderer material directly and uses one
    /// decimal place. A zero value returns empty and leaves the color unchanged.
    /// </summary>
    public static string WriteComprePercent(TextMesh textMesh, float compareValue)
    {
        string m_sCompareValue = string.Format("{0:n1}", compareValue);

        if (compareValue > 0)
        {
            // Renderer.material gives this renderer its own material instance, so the tint affects
            // only this text.
            textMesh.GetComponent<Renderer>().material.color = UIColor.statUp;
            return string.Format("(▲{0:n1}%)", m_sCompareValue);
        }
        else if (compareValue < 0)
        {
            textMesh.GetComponent<Renderer>().material.color = UIColor.statDown;
            return string.Format("(▼{0:n1}%)", m_sCompareValue.Substring(1, m_sCompareValue.Length - 1));
        }
        else
        {
            return string.Empty;
        }
    }

	/// <summary>
	/// Toggles the stored skin filter preference. The button then offers the opposite action, and
	/// the current inventory tab is rebuilt with the equip-info change flag set.
	/// </summary>
	private void MessageFilterSkin()
	{
		bool useSkin = Player.GetSkinFilter();

		// When skins are currently used, 0 is stored and the button is set to offer showing them.
		// Otherwise 1 is stored and the button offers hiding them.
		if (useSkin == true)
		{
			PlayerPrefs.SetInt("SkinFilter", 0);
			SetSkilFilterButton(false);
		}
		else
		{
			PlayerPrefs.SetInt("SkinFilter", 1);
			SetSkilFilterButton(true);
		}

		NewInventoryUI.instance.IsChangeEquipInfo = true;
		NewInventoryUI.instance.TapRefreshUI(NewInventoryUI.instance.IvenTapType);
	}

    /// <summary>
    /// Checks for free inventory space first, then the character level, and only then opens the
    /// trading confirmation with the current slot.
    /// </summary>
    public void MessageBuy()
    {
        // A full inventory opens a confirm whose callback can lead to inventory expansion. The
        // purchase stops here either way.
        if (GHGlobal.instance.userInfo.maxHaveItemCount <= GHGlobal.instance.GetInventoryHaveItemCount())
        {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(MessageItemInventoryExtend,
                GetLoc.Get("인벤토리공간부족_타이틀"),        // Text0
                GetLoc.Get("인벤토리 공간이 부족합니다."),      // Text1
                Modalable.ModalType.Modal,                          // 모달 타입
                GetLoc.Get("_확장"),                            // 좌측버튼    
                GetLoc.Get("닫기"),                            // 우측버튼     
                true);
            return;
        }

        // classAttributeMap is indexed without a ContainsKey test, so a selected class must have
        // an entry when the buy button is pressed.
        if (GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level < inventorySlotData.attribute.Lv)
        {
            ConfirmUI.ShowOnlyConfirm(null,
                GetLoc.Get("구매_오류"),        // msg
                GetLoc.Get("ERROR_REASON_GUILD_NOT_ENOUGH_LEV"),        // msg
                Modalable.ModalType.Modeless,    // 모달타입
                GetLoc.Get("_확인"),    // 버튼 이름
                GetLoc.Get("취소"),
                true);
            return;
        }

        TradingConfirmUI.instance.ShowConfirmUI(GetLoc.Get("_구매확인"),
            GetLoc.Get("구매 가격"),
            inventorySlotData);
    }

    /// <summary>
    /// Only a Yes answer opens inventory expansion; any other answer just closes the dialog.
    /// </summary>
    private void MessageItemInventoryExtend(ConfirmUI.QueryType quaryType)
    {
        switch (quaryType)
        {
            case ConfirmUI.QueryType.Yes:
                NewInventoryUI.instance.MessageExtend();
                break;
        }
    }

    /// <summary>
    /// Shows the item on the shop avatar, then opens the preview panel and registers its closer.
    /// </summary>
    public void MessagePreviewEquipItem()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log(this + "inventorySlotData");
        ShopUI.instance.ShowAvataInShop(inventorySlotData.attribute);

		ShowAvataPreview();
    }

    /// <summary>
    /// Hands the current slot to the sell window in its inventory mode. Price checks are left to
    /// that window.
    /// </summary>
    public void MessageSell()
    {
        ItemSellWindow.instance.Init(inventorySlotData, ItemSellWindow.SellUIType.Inventory);
    }

    public void MessageCancle()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log(this + "MessageCancle");
    }

    /// <summary>
    /// The maximum check repeats the MAX label rule from ShowItemInfo, so a press at the limit gets
    /// a notice instead of the enchant window.
    /// </summary>
    public void MessageEnchant()
    {
        if (inventorySlotData.enchantIndex >= inventorySlotData.attribute.EnchantCount)
        {
            ConfirmUI.ShowOnlyConfirm(MaximumEnchantCallBackFn,
                GetLoc.Get("_아이템강화"),        // msg
                string.Format(GetLoc.Get((new string[] { "더 이상 강화할 수 없습니다." })[0])),
                Modalable.ModalType.Modeless,    // 모달타입
                GetLoc.Get("_확인"),         // 좌측버튼 이름
                GetLoc.Get("취소"),         // 우측측버튼 이름 (없으면 string.Empty)
                true);    // 버튼 이름 
            return;
        }
        ItemEnchantWindow.instance.ShowItem(inventorySlotData);
    }

    /// <summary>
    /// Reopens the popup list camera whatever the answer. ShowPopupListCamera below does the same
    /// for the level notice.
    /// </summary>
    private void MaximumEnchantCallBackFn(ConfirmUI.QueryType quaryType)
    {
        PopupListCamera.Show(true);
    }

    private void ShowPopupListCamera(ConfirmUI.QueryType quaryType)
    {
        PopupListCamera.Show(true);
    }

    /// <summary>
    /// The 0.75-second cooldown is set before any check, so a rejected click also blocks the next
    /// 0.75 seconds. It is shared with MessageUnEquip.
    /// </summary>
    public void MessageEquip()
    {
        if (fWaitTime > Time.time)
            return;

        fWaitTime = Time.time + 0.75f;

        // A slot id of 0 marks a locked item, and the handler returns without feedback.
        if (inventorySlotData.id == 0)
        {
            // 잠긴 아이템들은 이벤트가 나오지 않는다.
            return;
        }

        // Repeats the class rule from IsEquipableItem. Reaching this branch means the button was
        // shown for an item of another class.
        if (inventorySlotData.attribute.EquipClass != Server.ClassType.PC_Public && inventorySlotData.attribute.EquipClass != MenuMainCastle.SelectCharacterType)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("착용할 수 없는 클래스 입니다. 여기 오면 버그임");

            return;
        }

        // A level that is too low shows a notice and sends no request.
        if (GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level < inventorySlotData.attribute.Lv)
        {
            ConfirmUI.ShowOnlyConfirm(ShowPopupListCamera,
                       GetLoc.Get("안내"),        // msg
                       GetLoc.Get("착용할 수 없는 레벨입니다."),        // msg
                       Modalable.ModalType.Modeless,    // 모달타입
                       string.Empty,       // 버튼 이름
                       string.Empty,       // 버튼 이름
                       true);    // 버튼 이름

            return;
        }

        if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.CONVENIENCE ||
            inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.DROPITEM)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("착용할 수 없는 아이템 타입 입니다. 이건 버그임!! :" + inventorySlotData.attribute.ItemType);
        }

        // The request names the character, the slot type and the item's UID. MessageUnEquip sends
        // 0 as the UID for the same slot.
        ServerMessage.instance.SendEquipItemRequest(GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].characterUID, inventorySlotData.attribute.ItemType, inventorySlotData.itemUID,
            delegate (byte[] _byte)
            {
                Server.MsgStruct.SMESSAGE_RESULT_INT_GAME pack = new Server.MsgStruct.SMESSAGE_RESULT_INT_GAME(_byte);

                // A result of 1 is success. Any other value is passed to ErrorDefinition to show
                // its message, and local state is left untouched.
                if (pack.nResult != 1)
                {
                    ErrorDefinition.ShowErrorConfirmMessage(pack.nResult);
                    return;
                }

                // The local equip map is updated only after the server confirms. The refreshes and
                // the ShowItemInfo call below then read the new state.
                GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].AddAndChangeEquipItem(inventorySlotData);

                MoveSelectBoxToStat(inventorySlotData);
                EquipItemButton.RefreshUI();
                TrainingCharacterStateUI.RefreshUI();

                // RefreshList rebuilds the list, and the final ShowItemInfo recomputes every
                // button from the updated equip map. The explicit button swap is therefore
                // overwritten by that call.
                RefreshList();
                ButtonChangeToUnEquip();
                instance.ShowItemInfo(inventorySlotData);
            });
    }

    /// <summary>
    /// Points button 1 at MessageUnEquip and relabels it. A missing TextMesh child only skips the
    /// relabel.
    /// </summary>
    private void ButtonChangeToUnEquip()
    {
        SendMessageParent send;
        send = button1st.GetComponent<SendMessageParent>();
        send.functionName = "MessageUnEquip";

        TextMesh buttonText = button1st.GetComponentInChildren<TextMesh>();
        if (buttonText != null)
        {
            buttonText.text = GetLoc.Get("해제");
        }
    }

    /// <summary>
    /// Highlights the matching equip slot in the sibling State panel, comparing by item type. Every
    /// button of that type gets the outline.
    /// </summary>
    private void MoveSelectBoxToStat(Client.InventorySlotData inventorySlotData)
    {
        EquipItemButton[] equipButtons = transform.parent.FindChild("State").GetComponentsInChildren<EquipItemButton>();
        foreach (EquipItemButton equipButton in equipButtons)
        {
            if (equipButton.itemType == inventorySlotData.attribute.ItemType)
            {
                equipButton.ShowSelectedBoxOutline();
            }
        }
    }

    /// <summary>
    /// Uses the same debounce as MessageEquip. For a skin it resets the filter preference to 0
    /// before the request is sent.
    /// </summary>
    public void MessageUnEquip()
    {
        if (fWaitTime > Time.time)
            return;

        fWaitTime = Time.time + 0.75f;

        if (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.Skin)
        {
            PlayerPrefs.SetInt("SkinFilter", 0);
        }

        // Sending 0 as the item UID asks the server to empty this item type's slot for the
        // selected character.
        ServerMessage.instance.SendEquipItemRequest(GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].characterUID, inventorySlotData.attribute.ItemType, 0,
            delegate (byte[] _byte)
            {
                Server.MsgStruct.SMESSAGE_RESULT_INT_GAME pack = new Server.MsgStruct.SMESSAGE_RESULT_INT_GAME(_byte);

                if (pack.nResult != 1)
                {
                    ErrorDefinition.ShowErrorConfirmMessage(pack.nResult);
                    return;
                }

                // On success the item leaves the equip map and the slot icon is cleared by
                // indexing equipIcons with the item type. Several dependent UIs are then redrawn.
                GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].RemoveEquipItem(inventorySlotData);
                EquipItemButton.equipIcons[inventorySlotData.attribute.ItemType].SetItem(null);
                EquipItemButton.RefreshUI();
                TrainingCharacterStateUI.RefreshUI();
                InventoryAvata.RefreshUI();

				RefreshList();
                
                // After RefreshList this forces the ITEM tab to refresh, even when another tab is
                // active.
                NewInventoryUI.instance.TapRefreshUI(NewInventoryUI.eInvenTapType.ITEM);

				ButtonChangeToEquip();
                instance.ShowItemInfo(inventorySlotData);
			});
    }

    /// <summary>
    /// Mirror of ButtonChangeToUnEquip: points button 1 back at MessageEquip with the matching
    /// label.
    /// </summary>
    private void ButtonChangeToEquip()
    {
        SendMessageParent send;
        send = button1st.GetComponent<SendMessageParent>();
        send.functionName = "MessageEquip";

        TextMesh buttonText = button1st.GetComponentInChildren<TextMesh>();
        if (buttonText != null)
        {
            buttonText.text = GetLoc.Get("착용");
        }
    }

    /// <summary>
    /// Only the inventory view rebuilds its current tab. The shop case does nothing, and any other
    /// view only logs in debug mode.
    /// </summary>
    private void RefreshList()
    {
        switch (MenuMainCastle.instance.currentUI)
        {
            case MenuMainCastle.UIType.Shop:
                {
                    break;
                }
            case MenuMainCastle.UIType.Inventory:
                {
                    NewInventoryUI.instance.TapRefreshUI(NewInventoryUI.instance.IvenTapType);
                }
                break;
            default:
                {
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log("error");
                }
                break;
        }
    }

    /// <summary>
    /// Blanks the panel and drops the current slot. The null checks let it run before Init has
    /// cached the widgets; Init itself calls it once they are set.
    /// </summary>
    internal void ClearItemInfo()
    {
        // The buttons and the cash mark are all assigned in the same Init pass, so one null check
        // on button1st stands for all of them.
        if (button1st != null)
        {
            button1st.SetActive(false);
            button2st.SetActive(false);
            button3st.SetActive(false);
            cashItemMark.SetActive(false);
        }
        this.inventorySlotData = null;

        // grade is assigned by Init together with the labels and icons below, so its null check
        // guards all of them.
        if (this.grade != null)
        {
            grade.text = string.Empty;
            labelEnchant.text = string.Empty;
            labelCount.text = string.Empty;
            itemName.text = string.Empty;
            itemIcon.enabled = false;
            itemIconBG.enabled = false;
            cashTypeIcon.enabled = false;
            textSellPriceValue.text = string.Empty;
            textEquipLevelValue.text = string.Empty;
        }

        // Every text is cleared, but the rows' active state is kept until the next ShowItemInfo
        // decides which rows show.
        for (int i = 0; i < textAttributeNames.Length; i++)
        {
            if (textAttributeNames[i] != null)
                textAttributeNames[i].text = string.Empty;
        }

        // Turns off the shared slot-selection highlight whenever the panel is cleared.
        SelectSlot.instance.enabled = false;
    }

    /// <summary>
    /// Repositions the panel and buttons 2 and 3 for the shop layout, and hides button 4. It calls
    /// Init first so the button references exist.
    /// </summary>
    public void MovePosShop()
    {
        Init();
        Vector3 pos = new Vector3(-167, -54, -620);
        this.transform.localPosition = pos;

        button2st.transform.localPosition = new Vector3(336, -200, 0);
        button3st.transform.localPosition = new Vector3(512, -200, 0);
        if (!Equals(button4st.gameObject, null))
            button4st.SetActive(false);
    }

    /// <summary>
    /// Inventory counterpart of MovePosShop, with inventory coordinates. It does not call Init, so
    /// the button fields must already be set.
    /// </summary>
    public void MovePosIven()
    {
        Vector3 pos = new Vector3(179, -3.5f, 0);
        this.transform.localPosition = pos;

        button2st.transform.localPosition = new Vector3(-7, -256, 0);
        button3st.transform.localPosition = new Vector3(164, -256, 0);
        if (!Equals(button4st.gameObject, null))
            button4st.SetActive(false);
    }

    //미리보기 창 보여주는 함수,
    public void ShowAvataPreview()
    {
        // The closer is keyed by the preview's instance ID, which MessageCloseAvataPreview uses to
        // remove the same entry. The closer's close function is the same method.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(avataPreview.GetInstanceID());
        uiCloser.closeFn = MessageCloseAvataPreview;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);

        avataPreview.SetActive(true);
    }

    /// <summary>
    /// Removes the closer entry first, then hides the panel and tells the shop to close its avatar
    /// preview. This undoes both halves of MessagePreviewEquipItem.
    /// </summary>
    public void MessageCloseAvataPreview()
    {
        GHGlobal.RemoveUiCloseStack(avataPreview.GetInstanceID());
        avataPreview.SetActive(false);
        ShopUI.instance.CloseAvataInShop();
    }
}
