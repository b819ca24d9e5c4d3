/*
 * Shows the enhancement screen for one inventory item as a singleton window. It displays the
 * item's icon, its current and next-grade stats, the stone and crystal costs, and the success rate
 * for the next grade. ShowItem binds the widgets on first use, fills everything from the slot data
 * and the GlobalData tables, and remembers the slot and current grade for the button handlers.
 * Confirm and the crystal path, which first asks through a modal dialog, both hide the window and
 * pass the slot to MenuMainCastle.EnchatStart, differing only in the final flag. OnEnable pushes a
 * closer that runs Cancle, and OnDisable removes it.
 */
using UnityEngine;



using Hanoi;

//강화 창

public class ItemEnchantWindowAttribute : GHSingletonAttribute
{
    /// <summary>
    /// Gives the parent path, prefab name and local position used to place the singleton window.
    /// </summary>
    public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }
    public override string PrefabName { get { return "ItemEnchantWindow"; } }
    public override MessageVector3 LocalPosition { get { return new Vector3(0, 0, -633.3422f); } }
}

public class ItemEnchantWindow : GHSingleton<ItemEnchantWindow, ItemEnchantWindowAttribute>
{
    /// <summary>
    /// Arrays hold four entries, one a row; SettingPrefabs binds all four.
    /// </summary>
    private TextMesh[] textAttributeNames = new TextMesh[4];
    private TextMesh[] textAttributeValues = new TextMesh[4];
    private UISprite[] arrows = new UISprite[4];
    
    private UILabel enchantCount;
    private UITexture itemIcon;
    private UITexture itemIconBg;
    private TextMesh description;
    private TextMesh enchantStoneCount;
    private TextMesh crystalCount;
    private TextMesh needStoneCount;

    private GameObject normalEnchantButton;
    private GameObject cashEnchantButton;

    private GlobalData.NormalItemAttribute item;
    private Client.InventorySlotData inventorySlotData;

    private bool isSettingPrefab = false;
    private TextMesh enchantSucceedRateByEnchantStone;
    private TextMesh needCrystalCount;

    private GlobalData.EnchantAttribute nextUpgradeAttribute;
    private int currentEnchantGrade;

    /// <summary>
    /// Clears the static instance only when it points at this object, then releases the icon
    /// texture through GHGlobal.Release.
    /// </summary>
    void OnDestroy()
    {
        if (m_instance == this)
            instance = null;

        GHGlobal.Release(itemIcon);
    }

    /// <summary>
    /// Each FindChild path must exist under this window or the chained GetComponent call throws.
    /// ShowItem runs this once, guarded by isSettingPrefab.
    /// </summary>
    void SettingPrefabs()
    {
        enchantCount = transform.FindChild("enchantCount").GetComponent<UILabel>();
        itemIcon = transform.FindChild("itemIcon").GetComponent<UITexture>();
        itemIconBg = transform.FindChild("itemIconBG").GetComponent<UITexture>();
        description = transform.FindChild("description").GetComponent<TextMesh>();
        enchantStoneCount = transform.FindChild("ConfirmButton/GetUpgradeStone/enchantStoneCount").GetComponent<TextMesh>();
        // The crystal balance label sits under the cash button, but its child shares the name
        // enchantStoneCount with the stone label.
        crystalCount = transform.FindChild("ConfirmCashButton/GetCrystal/enchantStoneCount").GetComponent<TextMesh>();
        needStoneCount = transform.FindChild("ConfirmButton/needStoneCount").GetComponent<TextMesh>();
        normalEnchantButton = transform.FindChild("ConfirmButton").gameObject;
        cashEnchantButton = transform.FindChild("ConfirmCashButton").gameObject;

        // Row objects carry their index in the name, from TextAttributeName0 and arrow0 up to
        // TextAttributeName3 and arrow3, matching the four-entry arrays.
        for (int loop = 0; loop < textAttributeNames.Length; loop++)
        {
            textAttributeNames[loop] = transform.FindChild(string.Format("TextAttributeName{0:n0}", loop)).GetComponent<TextMesh>();
            textAttributeValues[loop] =  transform.FindChild(string.Format("TextAttributeValue{0:n0}", loop)).GetComponent<TextMesh>();
            arrows[loop] = transform.FindChild(string.Format("arrow{0}", loop)).GetComponent<UISprite>();
        }

        enchantSucceedRateByEnchantStone = transform.FindChild("ConfirmButton/EnchantSucceedRateByEnchantStone").GetComponent<TextMesh>();
        needCrystalCount = transform.FindChild("ConfirmCashButton/needCrystalCount").GetComponent<TextMesh>();
    }

    #region << unity function >>

    /// <summary>
    /// Plays the scale tween and registers a closer keyed by this object's instance ID, so the
    /// shared close stack can dismiss the window through Cancle.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        GHGlobal.UICloser _uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        _uiCloser.closeFn = Cancle;
        _uiCloser.tr = gameObject.transform;
        GHGlobal.PushUiCloserStack(_uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    #endregion

    #region << logic function >>

    /// <summary>
    /// Requires itemUpgradeAttributeMap to hold the item's Lv and enchantAttributeMap to hold the
    /// next grade, because both are read with the indexer. Stores the slot and the current grade
    /// for Confirm, EnchantByCrystal and RefreshCrystalCount.
    /// </summary>
    public void ShowItem(Client.InventorySlotData inventorySlotData)
    {
        if (!isSettingPrefab)
        {
            SettingPrefabs();
            isSettingPrefab = true;
        }

        StagePropertie.RegisteUnload(this, false, null);

        MenuChracterSceneRoot.currentActiveWindow = gameObject;

        this.inventorySlotData = inventorySlotData;
        item = inventorySlotData.attribute;

        // The grade label shows only at +1 or higher. For example, enchantIndex 3 shows "+3".
        if (inventorySlotData.enchantIndex > 0)
        {
            enchantCount.text = string.Format("+{0}", inventorySlotData.enchantIndex);
            enchantCount.enabled = true;
        }
        else
        {
            enchantCount.enabled = false;
        }


        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon, item.IconIndex, StagePropertie.AlphaTest, false));

        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIconBg, GHGlobal.LoadIconBgByGrade(item.Grade), StagePropertie.AlphaTest, false));

        currentEnchantGrade = inventorySlotData.enchantIndex;
        var nextEnchantGrade = inventorySlotData.enchantIndex + 1;

        description.text = string.Format(GetLoc.Get("ItemEnchantWindow_다음단계로"), GlobalData.NormalItemAttribute.ColorCodeByItemGrade(item), GetLoc.Get(item.Name), nextEnchantGrade);

        // The current stat uses the table entry for the current grade when one exists, and
        // otherwise the raw item stat. With AttackDamage 100, ItemMount 0.1 and Bonus 5, the shown
        // value is (1 + 0.1) * 100 + 5 = 115.
        var beforeEnchantGrade = GlobalData.instance.enchantAttributeMap.ContainsKey(currentEnchantGrade) ? GlobalData.instance.enchantAttributeMap[currentEnchantGrade] : null;
        var before_ATK = beforeEnchantGrade == null ? item.AttackDamage : (1 + beforeEnchantGrade.ItemMount) * item.AttackDamage + beforeEnchantGrade.Bonus;
        var before_DEF = beforeEnchantGrade == null ? item.Defense : (1 + beforeEnchantGrade.ItemMount) * item.Defense + beforeEnchantGrade.Bonus;

        var itemUpgradeAttribute = GlobalData.instance.itemUpgradeAttributeMap[inventorySlotData.attribute.Lv];
        nextUpgradeAttribute = GlobalData.instance.enchantAttributeMap[nextEnchantGrade];



        // The stone cost comes from the level's consumeStone list at the current grade, so an item
        // at +0 uses the first entry.
        needStoneCount.text = itemUpgradeAttribute.consumeStone[currentEnchantGrade].ToString();
        enchantStoneCount.text = GHGlobal.instance.UserEnchantStone.Count.ToString();
        crystalCount.text = GHGlobal.instance.UserCrystal.ToString();

        // Affordability only recolors the cost text; nothing here disables the buttons.
        if (GHGlobal.instance.UserEnchantStone.Count < itemUpgradeAttribute.consumeStone[currentEnchantGrade])
        {
            IsNormalEnchanteEnable(false);
        }
        else
        {
            IsNormalEnchanteEnable(true);
        }
        // The item counts as maxed when its current grade equals the number of entries in
        // enchantAttributeMap; with ten entries, an item at +10 greys the crystal cost.
        // Affordability is judged on userInfo.allCrystal, while the label shows UserCrystal.
        bool isEnchatMax = inventorySlotData.enchantIndex == GlobalData.instance.enchantAttributeMap.Count;
        if (GHGlobal.instance.userInfo.allCrystal < MenuMainCastle.GetNeedEnchantCrystal(currentEnchantGrade) || isEnchatMax)
        {
            IsCashEnchanteEnable(false);
        }
        else
        {
            IsCashEnchanteEnable(true);
        }

        int addressIndex = 0;

        // Weapons and armor fill only row 0, putting the current stat on the name line and the
        // next-grade stat in the value. Other item types list their options with raw values and no
        // next-grade figure.
        switch (inventorySlotData.attribute.ItemType)
        {
            case Server.ITEM_TYPE.WEAPON:

                textAttributeNames[addressIndex].text = string.Format("{0} {1:n0}", GetLoc.Get("공격력"), before_ATK);
                textAttributeValues[addressIndex].text = string.Format("{0:n0}", item.AttackDamage *  (1 + nextUpgradeAttribute.ItemMount) + nextUpgradeAttribute.Bonus);

                addressIndex++;

                break;
            case Server.ITEM_TYPE.ARMOR:

                textAttributeNames[addressIndex].text = string.Format("{0} {1:n0}", GetLoc.Get("방어력"), before_DEF);
                textAttributeValues[addressIndex].text = string.Format("{0:n0}", item.Defense *  (1 + nextUpgradeAttribute.ItemMount) + nextUpgradeAttribute.Bonus);

                addressIndex++;
                
                break;
            default:

                // Each option uses the next row; an item has at most four options
                // (NormalItemAttribute), as many as there are rows.
                foreach (GlobalData.OptionType opType in item.itemOption)
                {
                    textAttributeNames[addressIndex].text =ItemUseMgr.GetOptionTypeToString(opType.optionType);
                    textAttributeValues[addressIndex].text = opType.optionValue.ToString();
                    addressIndex++;
                }

                break;
        }

        needCrystalCount.text = MenuMainCastle.GetNeedEnchantCrystal(currentEnchantGrade).ToString();

        // SuccessRate is scaled by 100 and printed with no decimals inside the color tag, so 0.35
        // becomes 35%.
        enchantSucceedRateByEnchantStone.text = string.Format("<color=#80ff04>{0:n0}%</color>", 100 * GlobalData.instance.enchantAttributeMap[nextEnchantGrade].SuccessRate);
    }

    /// <summary>
    /// Shows the stone cost in the limit color when it is unaffordable and in yellow otherwise.
    /// </summary>
    void IsNormalEnchanteEnable(bool isEnable)
    {
        normalEnchantButton.transform.FindChild("needStoneCount").GetComponent<MaterialConfig>().ChangeFontColor(!isEnable ? UIColor.limit : UIColor.Yellow);
    }

    void IsCashEnchanteEnable(bool isEnable)
    {
        cashEnchantButton.transform.FindChild("needCrystalCount").GetComponent<MaterialConfig>().ChangeFontColor(!isEnable ? UIColor.limit : UIColor.Yellow);
    }

    #endregion

    #region << button event handler >>

    /// <summary>
    /// Refreshes the inventory's current tab before hiding. The closer pushed in OnEnable also runs
    /// this.
    /// </summary>
    void Cancle()
    {
        NewInventoryUI.instance.TapRefreshUI(NewInventoryUI.instance.IvenTapType);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides first, then starts a stone enhancement by passing false as the last argument; the
    /// crystal path passes true.
    /// </summary>
    void Confirm()
    {
        gameObject.SetActive(false);
        MenuMainCastle.instance.EnchatStart(this.gameObject, inventorySlotData, false);
    }

    void MessageEnchantByCrystal()
    {
        // Opens a modal yes/no dialog whose answer goes to EnchantByCrystal.
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(EnchantByCrystal, GetLoc.Get("특수 강화"), GetLoc.Get("_EnchantByCryStal"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
    }

    void EnchantByCrystal(ConfirmUI.QueryType quaryType)
    {
        // Any answer other than Yes leaves the window open and does nothing.
        if(quaryType == ConfirmUI.QueryType.Yes)
        {
            gameObject.SetActive(false);
            MenuMainCastle.instance.EnchatStart(this.gameObject, inventorySlotData, true);
        }
    }

    #endregion

    /// <summary>
    /// Uses the grade stored by the last ShowItem. The null check covers calls made before the
    /// widgets were bound.
    /// </summary>
    public void RefreshCrystalCount()
    {
        if(GHGlobal.ShowDebugLog) Debug.Log("GHGlobal.instance.UserCrystal =" + GHGlobal.instance.UserCrystal);

        if(crystalCount)
        {
            crystalCount.text = GHGlobal.instance.UserCrystal.ToString();
        }

        if (GHGlobal.instance.userInfo.allCrystal < MenuMainCastle.GetNeedEnchantCrystal(currentEnchantGrade))
        {
            IsCashEnchanteEnable(false);
        }
        else
        {
            IsCashEnchanteEnable(true);
        }
    }
}
