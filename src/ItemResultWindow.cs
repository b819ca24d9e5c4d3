/*
 * Shows the outcome of an enhancement attempt as a singleton window. It displays a success or
 * failure message, the item icon, the new grade and the stat at the old and new grades. ShowResult
 * reads the slot's old grade and fills the window, then writes the new grade back into the slot
 * and refreshes the item info box and the equip buttons. On the first success an effect is loaded
 * from an asset bundle and kept for reuse. Retry reopens ItemEnchantWindow with the same slot, and
 * cancel refreshes the inventory tab and hides.
 */
using UnityEngine;

using System.Collections.Generic;

using Hanoi;

//강화ui
public class ItemEnchantResultWindowAttribute : GHSingletonAttribute
{
    /// <summary>
    /// Gives the parent path, prefab name and local position for the result window.
    /// </summary>
    public override string OrigianlPath
    {
        get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }

    public override string PrefabName
    {
        get { return "ItemEnchantResultWindow"; }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0, 0, -594.894f);
        }
    }
}

public class ItemEnchantResultWindow : GHSingleton<ItemEnchantResultWindow, ItemEnchantResultWindowAttribute>
{
    private UITexture itemIcon2;
    private UITexture itemIcon2BG;
    private UILabel currentEnchant;
    private TextMesh resultMessage;
    private TextMesh textCurrentAttributeValues;
    private TextMesh textPreviousAttributeNameValues;
    private GameObject retryButton;

    private bool changeValue = false;

    private bool initPrefab = false;
    public GameObject enchantedAnimation;

    private Client.InventorySlotData inventorySlotData;

    private GameObject enchantSucceedEffect;

    /// <summary>
    /// Registers MessageCancle as this window's closer on the shared close stack. OnDisable removes
    /// it and hides the success effect.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        GHGlobal.UICloser _uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        _uiCloser.closeFn = MessageCancle;
        _uiCloser.tr = gameObject.transform;
        GHGlobal.PushUiCloserStack(_uiCloser);
    }

    void OnDisable()
    {
        if (enchantSucceedEffect)
        {
            enchantSucceedEffect.SetActive(false);
        }

        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Binds the child widgets once. enchantedAnimation is a public field that may be null, which
    /// is why it is checked.
    /// </summary>
    void InitPrefab()
    {
        if (!initPrefab)
        {
            itemIcon2 = transform.FindChild("itemIcon2").GetComponent<UITexture>();
            itemIcon2BG = transform.FindChild("itemIcon2BG").GetComponent<UITexture>();
            currentEnchant = transform.FindChild("currentEnchant").GetComponent<UILabel>();
            resultMessage = transform.FindChild("ResultMessage").GetComponent<TextMesh>();
            textCurrentAttributeValues = transform.FindChild("TextValue").GetComponent<TextMesh>();
            textPreviousAttributeNameValues = transform.FindChild("TextNameValue").GetComponent<TextMesh>();

            if (enchantedAnimation)
                enchantedAnimation.SetActive(false);

            retryButton = transform.FindChild("RetryButton").gameObject;

            initPrefab = true;
        }
    }

	/// <summary>
	/// enchantedGrade is the grade to display and store, and its label appears only on success. The
	/// old grade is read from the slot before the slot is overwritten near the end, so these two
	/// steps must stay in this order.
	/// </summary>
	public void ShowResult(bool EnchanceResult, Client.InventorySlotData inventorySlotData, int enchantedGrade)
	{
        InitPrefab();

        if(GHGlobal.ShowDebugLog) Debug.Log(EnchanceResult);

        changeValue = true;
        MenuChracterSceneRoot.currentActiveWindow = gameObject;

        this.inventorySlotData = inventorySlotData;
        GlobalData.NormalItemAttribute item = inventorySlotData.attribute;
        var beforeEnchantIndex = inventorySlotData.enchantIndex;

        StagePropertie.RegisteUnload(this, false, null);

        if(enchantedAnimation)
        {
            // Switching it off and on again re-enables its children, which replays it for each
            // result.
            enchantedAnimation.SetActiveRecursively(false);
            enchantedAnimation.SetActiveRecursively(true);
        }


        if (EnchanceResult)
        {
            resultMessage.text = GetLoc.Get("강화성공");

            // EnchantSucceedEffectCo creates the effect once, and later successes only reactivate
            // it.
            if(enchantSucceedEffect)
            {
                enchantSucceedEffect.SetActive(true);
            }
            else
            {
                StartCoroutine(EnchantSucceedEffectCo());
            }
        }
        else
        {
            resultMessage.text = GetLoc.Get("강화실패");
        }

        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon2, inventorySlotData.attribute.IconIndex, StagePropertie.AlphaTest, false));
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(itemIcon2BG, GHGlobal.LoadIconBgByGrade(inventorySlotData.attribute.Grade), StagePropertie.UnlitTexture, false));

        if (EnchanceResult)
        {
            currentEnchant.text = string.Format("+{0}", enchantedGrade);
            currentEnchant.enabled = true;
        }
        else
        {
            currentEnchant.enabled = false;
        }

        // Each stat is (1 + ItemMount) * base + Bonus from the grade's entry, or the raw stat when
        // the table has no entry. Going from +3 to +4, the name line shows the stat at entry 3 and
        // the value line the stat at entry 4. Only weapons and armor set these texts.
        var beforeEnchantGrade = GlobalData.instance.enchantAttributeMap.ContainsKey(enchantedGrade) ? GlobalData.instance.enchantAttributeMap[enchantedGrade] : null;
        var before_ATK = beforeEnchantGrade == null ? item.AttackDamage : (1 + beforeEnchantGrade.ItemMount) * item.AttackDamage + beforeEnchantGrade.Bonus;
        var before_DEF = beforeEnchantGrade == null ? item.Defense : (1 + beforeEnchantGrade.ItemMount) * item.Defense + beforeEnchantGrade.Bonus;

        var afterEnchantGrade = GlobalData.instance.enchantAttributeMap.ContainsKey(beforeEnchantIndex) ? GlobalData.instance.enchantAttributeMap[beforeEnchantIndex] : null;
        var after_ATK = afterEnchantGrade == null ? item.AttackDamage : (1 + afterEnchantGrade.ItemMount) * item.AttackDamage + afterEnchantGrade.Bonus;
        var after_DEF = afterEnchantGrade == null ? item.Defense : (1 + afterEnchantGrade.ItemMount) * item.Defense + afterEnchantGrade.Bonus;

        switch (inventorySlotData.attribute.ItemType)
        {
            case Server.ITEM_TYPE.WEAPON:
                textPreviousAttributeNameValues.text = string.Format("{0} {1:n0}", GetLoc.Get("공격력"), after_ATK);
                textCurrentAttributeValues.text = string.Format("{0:n0}", before_ATK);
                break;
            case Server.ITEM_TYPE.ARMOR:
                textPreviousAttributeNameValues.text = string.Format("{0} {1:n0}", GetLoc.Get("방어력"), after_DEF);
                textCurrentAttributeValues.text = string.Format("{0:n0}", before_DEF);
                break;
        }

        // Changes the caller's slot data so the info box and any retry see the new grade.
        inventorySlotData.enchantIndex = enchantedGrade;
        NewItemInfoBox.instance.ShowItemInfo(inventorySlotData, false);


        // Retry shows while the new grade is below the item's EnchantCount; with EnchantCount 10,
        // a result of +10 hides it.
        retryButton.SetActive(inventorySlotData.enchantIndex < item.EnchantCount);
        EquipItemButton.RefreshUI();
    }


    /// <summary>
    /// Waits for the bundle, instantiates the effect and parents it to this window at unit scale
    /// and z -10. If instantiation fails, the field stays null and the next success tries again.
    /// </summary>
    System.Collections.IEnumerator EnchantSucceedEffectCo()
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("EnchantSucceedEffect"));

        enchantSucceedEffect = BundleManager.InstantiateObject("EnchantSucceedEffect") as GameObject;

        if(enchantSucceedEffect)
        {
            enchantSucceedEffect.transform.parent = this.transform;
            enchantSucceedEffect.transform.localScale = Vector3.one;
            enchantSucceedEffect.transform.localPosition = new Vector3(0,0,-10);
        }
    }

    /// <summary>
    /// Reopens the enhancement window with the same slot, which now carries the new grade.
    /// </summary>
    void MessageRetry()
    {
        gameObject.SetActive(false);
        ItemEnchantWindow.instance.ShowItem(inventorySlotData);
    }

    /// <summary>
    /// Refreshes the inventory tab, then hides.
    /// </summary>
    void MessageCancle()
    {
        NewInventoryUI.instance.TapRefreshUI(NewInventoryUI.instance.IvenTapType);
        gameObject.SetActive(false);
    }
}
