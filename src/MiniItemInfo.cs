/*
 * Fills and shows a small item-detail panel made of TextMesh children and a UILabel. It keeps one
 * panel per UI mode in static fields: InitInstance sets them, the instance property reads the one
 * for the current mode, and OnDestroy clears them. Each ShowItemInfo overload first calls
 * SettingPrefabs to look up its child components, then writes localized text. The int overload
 * shows the item's name, its level and class line, its attack or defense against the item equipped
 * in that slot, and up to four option lines. Awake hooks SceneEnd into the end-of-scene callback
 * list so the panel hides, and OnDestroy unhooks it.
 */
using System;
using System.Collections.Generic;
using Client;
using UnityEngine;

public class MiniItemInfo : MonoBehaviour
{
    /// <summary>
    /// One slot per UISceneType; each is null until the panel for that mode calls InitInstance, and
    /// is reset to null when that panel is destroyed.
    /// </summary>
    public static MiniItemInfo menuInstance;
    public static MiniItemInfo stageInstance;
    public static MiniItemInfo menuAttackInstance;

    private TextMesh itemName;

    /// <summary>
    /// Filled by SettingPrefabs from children TextAttributeName1 to TextAttributeName4; the int
    /// ShowItemInfo writes the stat line first and option lines after it into these slots.
    /// </summary>
    private TextMesh[] textAttributeNames = new TextMesh[4];

    private TextMesh textEquipLevelValue;

    private UILabel explanation;

    private Transform m_ItemInfoCamera;

    private GameObject m_go;
    /// <summary>
    /// Picks the registered panel for the mode StagePropertie reports now; an unexpected mode logs
    /// an error and falls back to menuInstance, which may itself be null.
    /// </summary>
    public static MiniItemInfo instance
    {
        get
        {
            switch (StagePropertie.GetUIMode())
            {
                case UISceneType.MenuUI:
                    return menuInstance;
                case UISceneType.StageUI:
                    return stageInstance;
                case UISceneType.MenuAttackMonsterUI:
                    return menuAttackInstance;
                default:
                    Debug.LogError(string.Format("InValid Mode : {0}", StagePropertie.GetUIMode()));
                    return menuInstance;
            }
        }
    }

    /// <summary>
    /// Only checks that InitInstance already registered a panel for the current mode, so
    /// InitInstance has to run before this object's first frame; nothing is assigned here.
    /// </summary>
    void Start()
    {
        switch (StagePropertie.GetUIMode())
        {
            case UISceneType.MenuUI:
                if (menuInstance == null)
                {
                    Debug.LogError("민수에게 알려주세요");
                }
                break;
            case UISceneType.StageUI:
                if (stageInstance == null)
                {
                    Debug.LogError("민수에게 알려주세요");
                }
                break;
            case UISceneType.MenuAttackMonsterUI:
                if (menuAttackInstance == null)
                {
                    Debug.LogError("민수에게 알려주세요");
                }
                break;
        }
    }
    /// <summary>
    /// Modes outside the three cases are ignored, and a later call for the same mode overwrites the
    /// earlier panel.
    /// </summary>
    public void InitInstance(UISceneType uiType)
    {
        switch (uiType)
        {
            case UISceneType.MenuUI:
                MiniItemInfo.menuInstance = this;
                break;
            case UISceneType.StageUI:
                MiniItemInfo.stageInstance = this;
                break;
            case UISceneType.MenuAttackMonsterUI:
                MiniItemInfo.menuAttackInstance = this;
                break;
        }
    }
    /// <summary>
    /// Runs on every Show call and looks every child up again, so renamed children break all
    /// overloads.
    /// </summary>
    void SettingPrefabs()
    {
        try
        {
            // Find returns null when that popup is absent, and the resulting exception is
            // swallowed, so m_ItemInfoCamera keeps whatever it held before.
            m_ItemInfoCamera = GameObject.Find("MenuAttackMonsterPopUpUI").transform.FindChild("ItemInfoCamera").transform;
        }
        catch (Exception exception)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log(exception.ToString());
        }

        // These lookups are unguarded: a missing child throws to the caller, which the int
        // overload catches and the other overloads do not.
        this.itemName = this.transform.FindChild("ItemName").GetComponent<TextMesh>();
        for (int i = 0; i < 4; i++)
            this.textAttributeNames[i] = this.transform.FindChild(string.Format("TextAttributeName{0}", i + 1)).GetComponent<TextMesh>();
        this.textEquipLevelValue = this.transform.FindChild("TextEquipLevelValue").GetComponent<TextMesh>();
        this.explanation = this.transform.FindChild("Explanation").GetComponent<UILabel>();
    }

    public void Awake()
    {
        // Cached so HideItemInfo can test it with Unity's destroyed-object check after the
        // component is gone.
        this.m_go = this.gameObject;

        // Paired with the Remove in OnDestroy; without it the callback list would keep calling a
        // destroyed panel.
        StagePropertie.OnEndSceneExecuteRepeat.Add(this.SceneEnd);
    }

    void SceneEnd()
    {
        this.HideItemInfo();
    }

    void OnDestroy()
    {
        // Each static is cleared only if it still points at this panel, so a newer panel
        // registered for the same mode is left in place.
        if (menuInstance == this)
            menuInstance = null;
        if (stageInstance == this)
            stageInstance = null;
        if (menuAttackInstance == this)
            menuAttackInstance = null;

        StagePropertie.OnEndSceneExecuteRepeat.Remove(this.SceneEnd);
    }

    /// <summary>
    /// Everything runs inside one try, so a missing item ID (KeyNotFoundException from
    /// itemAttributesMap) or a missing child is logged as an error, and the panel stays active with
    /// whatever text was written up to that point.
    /// </summary>
    public void ShowItemInfo(int dropItemID, bool _isPreview, int additinalInfo = 0, GemInventorySlotData gemInventorySlotData = null)
    {
        try
        {
            SettingPrefabs();
            // The camera is activated before the panel so the panel is visible once it is shown.
            if (m_ItemInfoCamera != null)
                m_ItemInfoCamera.gameObject.SetActive(true);
            this.gameObject.SetActive(true);
            int currentSlotIndex = 0;

            Server.ClassType currentSelectedClassType = GHGlobal.instance.userInfo.startCharacterClassType;

            float itemCompareValue = 0f;
            int compareFontSize = 12;
            int nomalFontSize = 25;
            int middleFontSize = 21;//옵션 네임 길이 관계로, 폰트 사이즈 변경

            if (GlobalDataUtil.instance.GetObjectType(dropItemID) == GlobalDataUtil.ObejctType.Gem)
            {
            }
            else
            {
                // GlobalData.NormalItemAttribute 에서 얻어와야 할 속성을 불러옴
                GlobalData.NormalItemAttribute attribute = GlobalData.instance.itemAttributesMap[dropItemID];

                // Names shorter than 12 characters get size 25, longer ones get 21; an 8-character
                // name gets 25 and a 15-character name gets 21.
                if (GetLoc.Get(attribute.Name).Length < compareFontSize)
                {
                    this.itemName.fontSize = nomalFontSize;
                }
                else
                {
                    this.itemName.fontSize = middleFontSize;
                }

                this.itemName.text = GetLoc.Get(attribute.Name);
                MaterialConfig matConfig = itemName.GetComponent<MaterialConfig>();
                matConfig.ChangeFontColor(GlobalData.NormalItemAttribute.ColorByItemGrade(attribute));
                string Black = "dfd8bd";
                string Red = "ff0000";

                // Red unless the user has a record for the selected class and that class's Level
                // is at least the item's Lv; for example, class level 10 against item Lv 12 gives
                // red.
                string classColor = GHGlobal.classAttributeMap.ContainsKey(currentSelectedClassType) && GHGlobal.classAttributeMap[currentSelectedClassType].Level >= attribute.Lv ? Black : Red;

                // Public (PC_Public) items count as wearable by any class.
                string equipClassColor = (attribute.EquipClass == currentSelectedClassType || attribute.EquipClass == Server.ClassType.PC_Public) ? Black : Red;

                // The two IDs listed here show the caller's additinalInfo as a plus value in place
                // of the level line.
                switch (dropItemID)
                {
                    case 500013: this.textEquipLevelValue.text = string.Format("<color=#cfb571>+{0}</color>", additinalInfo); break;
                    case 500012: this.textEquipLevelValue.text = string.Format("<color=#cfb571>+{0}</color>", additinalInfo); break;
                    default:
                        {
                            // Level-1 public items that are not in the POTION store tab show only
                            // the class string; every other item shows the level label, "Lv N"
                            // colored by classColor, and "/ class" colored by equipClassColor.
                            if (attribute.Lv == 1 && StringConverter.ConvertToClassString(attribute.EquipClass) == GetLoc.Get("공용")
                                && string.Format("{0}", attribute.StoreTapType) != "POTION")
                                this.textEquipLevelValue.text = string.Format("<color=#{0}>{1}</color>", equipClassColor, StringConverter.ConvertToClassString(attribute.EquipClass));
                            else
                                this.textEquipLevelValue.text = string.Format("<color=#cfb571>{0}</color><color=#{1}> Lv {2} </color><color=#{3}>/ {4}</color>",
                                    GetLoc.Get("착용레벨"), classColor, attribute.Lv, equipClassColor, StringConverter.ConvertToClassString(attribute.EquipClass));
                        } break;
                }

                #region 아이템 옵션 표시

                // All slots are re-enabled first because the loop at the end disabled unused ones
                // on an earlier call.
                for (int j = 0; j < GlobalData.NormalItemAttribute.MAX_OPTION_COUNT; ++j)
                {
                    this.textAttributeNames[j].gameObject.SetActive(true);
                }
                string compareValue = string.Empty;
                switch (attribute.ItemType)
                {
                    case Server.ITEM_TYPE.WEAPON:
                        this.textAttributeNames[currentSlotIndex].text = GetLoc.Get("공격력");

                        float equipItemAttackDamage = 0f;
                        // When the user has no record for either class, or nothing is equipped in
                        // this item type's slot, equipItemAttackDamage stays 0 and the comparison
                        // equals the full attack value.
                        if (GHGlobal.classAttributeMap.ContainsKey(attribute.EquipClass) &&
                            GHGlobal.classAttributeMap.ContainsKey(currentSelectedClassType) &&
                            GHGlobal.classAttributeMap[currentSelectedClassType].equipItemMap.ContainsKey(attribute.ItemType))
                        {

                            InventorySlotData inventorySlotData = GHGlobal.classAttributeMap[currentSelectedClassType].equipItemMap[attribute.ItemType];
                            GlobalData.EnchantAttribute enchantAttribute = null;

                            if (inventorySlotData != null)
                            {
                                if (!GlobalData.instance.enchantAttributeMap.ContainsKey(inventorySlotData.enchantIndex))
                                    enchantAttribute = null;
                                else
                                    enchantAttribute = GlobalData.instance.enchantAttributeMap[inventorySlotData.enchantIndex];
                                // Enchanted attack is (1 + ItemMount) * base + Bonus; base 100
                                // with ItemMount 0.2 and Bonus 5 gives 125, so a new weapon with
                                // 140 attack compares as +15.
                                equipItemAttackDamage = (enchantAttribute == null) ? inventorySlotData.attribute.AttackDamage : (1.0f + enchantAttribute.ItemMount) * inventorySlotData.attribute.AttackDamage + enchantAttribute.Bonus;
                            }
                        }

                        itemCompareValue = attribute.AttackDamage - equipItemAttackDamage;

                        // The difference is shown only for items of exactly the selected class;
                        // public items get no comparison text.
                        if (attribute.EquipClass == currentSelectedClassType)
                        {
                            compareValue = ItemInfoBox.WriteCompreValue(itemCompareValue);
                        }
                        else
                        {
                            compareValue = string.Empty;
                        }
                        this.textAttributeNames[currentSlotIndex].text = string.Format("<color=#b0995c>{0}</color> <color=#e0d9be>{1:n0}</color>{2}", GetLoc.Get("공격력"), attribute.AttackDamage, compareValue);
                        ++currentSlotIndex;

                        break;
                    case Server.ITEM_TYPE.ARMOR:
                        this.textAttributeNames[currentSlotIndex].text = GetLoc.Get("방어력");
                        float equipItemDefend = 0f;
                        // Same scheme as the weapon branch, applied to Defense.
                        if (GHGlobal.classAttributeMap.ContainsKey(attribute.EquipClass) &&
                            GHGlobal.classAttributeMap.ContainsKey(currentSelectedClassType) &&
                            GHGlobal.classAttributeMap[currentSelectedClassType].equipItemMap.ContainsKey(attribute.ItemType))
                        {
                            InventorySlotData inventorySlotData = GHGlobal.classAttributeMap[currentSelectedClassType].equipItemMap[attribute.ItemType];
                            GlobalData.EnchantAttribute enchantAttribute = null;

                            if (inventorySlotData != null)
                            {
                                if (!GlobalData.instance.enchantAttributeMap.ContainsKey(inventorySlotData.enchantIndex))
                                    enchantAttribute = null;
                                else
                                    enchantAttribute = GlobalData.instance.enchantAttributeMap[inventorySlotData.enchantIndex];
                                // Same enchant formula as for attack; base defense 50 with
                                // ItemMount 0.1 and Bonus 2 gives 57.
                                equipItemDefend = (enchantAttribute == null) ? inventorySlotData.attribute.Defense : (1.0f + enchantAttribute.ItemMount) * inventorySlotData.attribute.Defense + enchantAttribute.Bonus;
                            }
                        }

                        itemCompareValue = attribute.Defense - equipItemDefend;

                        if (attribute.EquipClass == currentSelectedClassType)
                        {
                            compareValue = ItemInfoBox.WriteCompreValue(itemCompareValue);
                        }
                        else
                        {
                            compareValue = string.Empty;
                        }
                        this.textAttributeNames[currentSlotIndex].text = string.Format("<color=#b0995c>{0}</color> <color=#e0d9be>{1:n0}</color>{2}", GetLoc.Get("방어력"), attribute.Defense, compareValue);
                        ++currentSlotIndex;
                        break;
                }

                // Options past the item's count are skipped. A weapon or armor uses slot 0, so a
                // fourth option finds no free slot and is logged and dropped by the check below.
                for (int j = 0; j < 4; j++)
                {
                    if (attribute.itemOption.Count <= j)
                        continue;

                    GlobalData.OptionType optinoType = attribute.itemOption[j];
                    if (this.textAttributeNames.Length <= currentSlotIndex)
                    {
                        string error = string.Format("{0}, textAttributeNames.Length < currentSlotIndex : {1}", attribute.Name, currentSlotIndex);
                        HUDFPS.AddLogS(error);
                        if (GHGlobal.ShowDebugLog) Debug.Log(error);
                        continue;
                    }
                    // GetItemOptionValue already multiplies percentage types by 100, so the type
                    // list here has to match the list in that method or "%" lands on an unscaled
                    // value.
                    float value = GetItemOptionValue(optinoType);
                    string itemOperatorValue = string.Empty;

                    this.textAttributeNames[currentSlotIndex].text = GetLoc.Get(ItemUseMgr.GetOptionTypeToString(optinoType.optionType));
                    if (optinoType.optionType == GlobalData.SkillOption.Critical || optinoType.optionType == GlobalData.SkillOption.Dodge ||
                        optinoType.optionType == GlobalData.SkillOption.AddFireDamage || optinoType.optionType == GlobalData.SkillOption.AddWaterDamage ||
                        optinoType.optionType == GlobalData.SkillOption.AddNatureDamage || optinoType.optionType == GlobalData.SkillOption.AddLightDamage ||
                        optinoType.optionType == GlobalData.SkillOption.AddDarknessDamage || optinoType.optionType == GlobalData.SkillOption.ReduceFireDamage ||
                        optinoType.optionType == GlobalData.SkillOption.ReduceWaterDamage || optinoType.optionType == GlobalData.SkillOption.ReduceNatureDamage ||
                        optinoType.optionType == GlobalData.SkillOption.ReduceLightDamage || optinoType.optionType == GlobalData.SkillOption.ReduceDarknessDamage)
                    {
                        // An optionValue of 0.05 becomes 5 and shows as "+ 5%".
                        itemOperatorValue = string.Format("+ {0}%", value);
                    }
                    else
                    {
                        string str = null;
                        if (optinoType.optionType == GlobalData.SkillOption.HPMax ||
                            optinoType.optionType == GlobalData.SkillOption.SPMax ||
                            optinoType.optionType == GlobalData.SkillOption.MoveSpeed ||
                            optinoType.optionType == GlobalData.SkillOption.AttackPower ||
                            optinoType.optionType == GlobalData.SkillOption.Defence ||
                            optinoType.optionType == GlobalData.SkillOption.HPRecovery ||
                            optinoType.optionType == GlobalData.SkillOption.SPRecovery ||
                            optinoType.optionType == GlobalData.SkillOption.AddFixedDamage)
                        {
                            // These types print with group separators and no decimals; all other
                            // types use the second format string.
                            str = "{0} {1:n0}{2}";
                        }
                        else
                        {
                            str = "{0} {1:n01}{2}";
                        }

                        // Fixed-damage options are rescaled with the enchant of the item the user
                        // has equipped in the same slot, not of the item shown, and only when not
                        // in preview mode.
                        if (optinoType.optionType == GlobalData.SkillOption.AddFixedDamage)
                        {
                            InventorySlotData inventorySlotData = null;
                            if (GHGlobal.classAttributeMap.ContainsKey(currentSelectedClassType) &&
                                GHGlobal.classAttributeMap[currentSelectedClassType].equipItemMap.ContainsKey(attribute.ItemType))
                                inventorySlotData = GHGlobal.classAttributeMap[currentSelectedClassType].equipItemMap[attribute.ItemType];
                            GlobalData.EnchantAttribute enchantAttribute = null;

                            if (inventorySlotData != null)
                            {
                                if (!_isPreview)
                                {
                                    if (!GlobalData.instance.enchantAttributeMap.ContainsKey(inventorySlotData.enchantIndex))
                                        enchantAttribute = null;
                                    else
                                        enchantAttribute = GlobalData.instance.enchantAttributeMap[inventorySlotData.enchantIndex];
                                    // Example: a value of 20 with ItemMount 0.5 and Bonus 3
                                    // becomes 1.5 * 20 + 3 = 33.
                                    value = (enchantAttribute == null) ? value : (1.0f + enchantAttribute.ItemMount) * value + enchantAttribute.Bonus;
                                }
                            }
                        }

                        // The "%" suffix appears only for Multiply operators, matching the (value
                        // - 1) * 100 conversion in GetItemOptionValue.
                        itemOperatorValue = string.Format(str, ItemUseMgr.GetOperatorTypeToString(optinoType.optionOperator, value), value, (optinoType.optionOperator != GlobalData.OptionOperator.Multiply) ? string.Empty : "%");
                    }

                    this.textAttributeNames[currentSlotIndex].text = string.Format("<color=#b0995c>{0}</color> <color=#e0d9be>{1}</color>", GetLoc.Get(ItemUseMgr.GetOptionTypeToString(optinoType.optionType)), itemOperatorValue);
                    ++currentSlotIndex;
                }

                // Hides every slot after the last one filled; currentSlotIndex now counts the stat
                // line plus the options shown.
                for (; currentSlotIndex < GlobalData.NormalItemAttribute.MAX_OPTION_COUNT; ++currentSlotIndex)
                {
                    this.textAttributeNames[currentSlotIndex].gameObject.SetActive(false);
                }

                #endregion
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }

    }

    /// <summary>
    /// Shows a name and explanation from localization keys at a world position; it does not call
    /// SetActive itself.
    /// </summary>
    internal void ShowItemInfo(string nameKey, string commentKey, Vector3 position)
    {
        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("{0}, {1}, {2}", nameKey, commentKey, position));
        SettingPrefabs();
        this.itemName.text = GetLoc.Get(nameKey);
        this.explanation.text = GetLoc.Get(commentKey);
        // Registers the panel with StagePropertie.RegisteUnload in the same way the attendance
        // overload does.
        StagePropertie.RegisteUnload(this, false, null);
        transform.position = position;
    }

    public void ShowItemInfo(GlobalData.AttendEventData attendEventData)
    {//출석이벤트 보상의 정보 표시
        if (GHGlobal.ShowDebugLog) Debug.Log("attendEventData = " + attendEventData);
        SettingPrefabs();

        // Cleared first so the gold, crystal and medal rewards, which set only the name, do not
        // show a stale explanation.
        this.explanation.text = string.Empty;
        StagePropertie.RegisteUnload(this, false, null);
        switch (attendEventData.GiftType)
        {
            case REWARD_TYPE.eREWARD_ITEM:
            case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
            case REWARD_TYPE.eREWARD_RUNE:
                // giftvalue is used as an item ID; if it is missing from the map the exception is
                // not caught here.
                this.itemName.text = GetLoc.Get(GlobalData.instance.itemAttributesMap[attendEventData.giftvalue].Name);
                this.explanation.text = GetLoc.Get(GlobalData.instance.itemAttributesMap[attendEventData.giftvalue].Explanation);
                break;
            case REWARD_TYPE.eREWARD_GOLD: this.itemName.text = GetLoc.Get("골드"); break;
            case REWARD_TYPE.eREWARD_CRYSTAL: this.itemName.text = GetLoc.Get("크리스탈"); break;
            case REWARD_TYPE.eREWARD_MEDAL: this.itemName.text = GetLoc.Get("메달"); break;
            // Unknown reward types leave the name from the previous call in place.
            default: Debug.LogError(string.Format("invaild Type : {0}", attendEventData.GiftType)); break;
        }
    }

    public void HideItemInfo()
    {
        // Unity's bool conversion is false for an unassigned or destroyed object, so SceneEnd
        // firing during teardown does nothing.
        if (m_go)
        {
            m_go.SetActive(false);
        }
    }


    /// <summary>
    /// Converts a raw option value into the number shown. Percentage types and Multiply operators
    /// are scaled to percent; MoveSpeed is also multiplied by 10.
    /// </summary>
    float GetItemOptionValue(GlobalData.OptionType optionType)
    {
        float value = 0f;
        if (optionType.optionType == GlobalData.SkillOption.Critical || optionType.optionType == GlobalData.SkillOption.Dodge ||
            optionType.optionType == GlobalData.SkillOption.AddFireDamage || optionType.optionType == GlobalData.SkillOption.AddWaterDamage ||
            optionType.optionType == GlobalData.SkillOption.AddNatureDamage || optionType.optionType == GlobalData.SkillOption.AddLightDamage ||
            optionType.optionType == GlobalData.SkillOption.AddDarknessDamage || optionType.optionType == GlobalData.SkillOption.ReduceFireDamage ||
            optionType.optionType == GlobalData.SkillOption.ReduceWaterDamage || optionType.optionType == GlobalData.SkillOption.ReduceNatureDamage ||
            optionType.optionType == GlobalData.SkillOption.ReduceLightDamage || optionType.optionType == GlobalData.SkillOption.ReduceDarknessDamage)
        {
            // A fraction becomes a percent: 0.12 returns 12.
            value =  optionType.optionValue * 100f;
        }
        else
        {
            // Multiply stores a factor, so 1.1 returns about 10 (the percent increase); other
            // operators return the stored value unchanged.
            value = optionType.optionOperator != GlobalData.OptionOperator.Multiply ? optionType.optionValue : (optionType.optionValue - 1.0f) * 100f;
            if (optionType.optionType == GlobalData.SkillOption.MoveSpeed)
            {
                // A MoveSpeed Multiply of 1.05 returns about 5 * 10 = 50, and an additive 0.3
                // returns 3.
                value *= 10.0f;
            }
        }
        return value;
    }
}
