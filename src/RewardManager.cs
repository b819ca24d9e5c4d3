/*
 * Turns reward records into icons and display names, and applies received rewards to the player's
 * inventory, currencies and quest progress. The display path first passes the record through
 * CheckRewardEffectiveness, which maps an unknown type or a zero cid or amount to eREWARD_NONE.
 * The apply path switches on the raw type instead. Display starts icon loads as coroutines on
 * BundleManager and sets background textures directly from a grade. Applying an item, gem, rune or
 * guardian also flags it as new, refreshes the menu badge when the menu exists and advances
 * matching quest progress through QuestManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Server.MsgStruct;
using Server;
using Client;

public class RewardManager
{
	RewardManager()
    {

    }

	public static readonly RewardManager instance = new RewardManager();

    /// <summary>
    /// Packs the separate fields into a REWARD_OBJECT and delegates to the overload below.
    /// </summary>
    public string RewardTypeIconSetting_GetItemName(int rewardType, long eid, int cid, int additionalInfo, UITexture icon, UITexture iconBG, ClassType classType = ClassType.PC_Public)
    {
        return RewardTypeIconSetting_GetItemName(new REWARD_OBJECT(rewardType, eid, cid, additionalInfo), icon, iconBG, classType);
    }

    /// <summary>
    /// Returns the display name, or an empty string for types that set none. icon and iconBG may be
    /// null, and each is only touched when given; classType matters only for stamina icons.
    /// </summary>
    public string RewardTypeIconSetting_GetItemName(REWARD_OBJECT boxInfo, UITexture icon, UITexture iconBG, ClassType classType = ClassType.PC_Public)
    {
        string name = string.Empty;

        // Because the checked type is used, an item with cid 0 or amount 0 falls to eREWARD_NONE.
        // Only the grade-1 background is set for it, and the name stays empty.
        switch (CheckRewardEffectiveness(boxInfo))
        {
            case REWARD_TYPE.eREWARD_ITEM:
                GlobalData.NormalItemAttribute normalItemAttribute = GlobalData.instance.itemAttributesMap[boxInfo.cid];

                if (icon != null)
                {
                    // The texture is loaded by a coroutine, so the icon changes later while the
                    // name is returned at once.
                    BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, normalItemAttribute.IconIndex, StagePropertie.AlphaTest));
                }
                // Soul stones keep whatever background iconBG already has.
                if (iconBG != null && normalItemAttribute.ItemType != ITEM_TYPE.SOUL_STONE)
                {
                    iconBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(normalItemAttribute.Grade);
                    iconBG.shader = StagePropertie.AlphaTest;
                }

                name = GetLoc.Get(normalItemAttribute.Name);

                break;
            case REWARD_TYPE.eREWARD_GUARDIAN:
                // Two lookups: the guardian entry for cid gives GuardianBaseID, which selects the
                // monster whose icon and name are shown. No background is set for guardians.
                GlobalData.GuardianAttribute guardianAttribute = GlobalData.instance.guardianCollectRateAttributeMap[boxInfo.cid];
                GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[guardianAttribute.GuardianBaseID];

                if (icon != null)
                {
                    BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, monsterAttribute.IconIndex, StagePropertie.AlphaTest));
                }

                name = GetLoc.Get(monsterAttribute.Name);

                break;
            case REWARD_TYPE.eREWARD_RUNE:
                GlobalData.RuneInfoAttribute runeinfo = GlobalData.instance.runeInfoAttributeMap[boxInfo.cid];
                if(icon != null)
                {
                    BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, runeinfo.IconIndex, StagePropertie.AlphaTest));
                }

                if(iconBG != null)
                {
                    iconBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);
                    iconBG.shader = StagePropertie.AlphaTest;
                }

                // Rune names are used as stored, without passing through GetLoc.
                name = runeinfo.Name;

                break;

            case REWARD_TYPE.eREWARD_GEM:

                // A gem already in the inventory under this eid is shown with its own style.
                // Otherwise the icon comes from LoadIconAttributeRandomStyle on the catalogue
                // entry for cid.
                if(GHGlobal.inventoryGemUIDMap.ContainsKey(boxInfo.eid) == true)
                {
                    GemInventorySlotData data = GHGlobal.inventoryGemUIDMap[boxInfo.eid];
                    // The icon key is the attribute's IconIndex with the shape suffix for iStyle
                    // appended.
                    string ShapeFromiStyle = data.attribute.IconIndex + GlobalData.GemInfoAttribute.GetShapeFromiStyle(data.iStyle);

                    if(icon != null)
                    {
                        if(ShapeFromiStyle.Equals(string.Empty) == false)
                        {
                            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, ShapeFromiStyle, StagePropertie.AlphaTest));
                        }
                    }

                    if(iconBG != null)
                    {
                        iconBG.mainTexture = GlobalData.GemInfoAttribute.LoadIconBgByGrade(data.attribute.GemGrade);
                        iconBG.shader = StagePropertie.AlphaTest;
                    }

                    // The name is filled only for PartsType 0 or 1, formatted with the weapon-gem
                    // shape name; other inventory gems return an empty name.
                    if(data.attribute.PartsType == 0 || data.attribute.PartsType == 1)
                    {
                        name = string.Format(GetLoc.Get(data.attribute.Name), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleWeaponGem(data.iStyle));
                    }                    
                }
                else
                {
                    GlobalData.GemInfoAttribute attribute = GlobalData.instance.gemAttributesMap[boxInfo.cid];
                    if(icon != null)
                    {
                        string iconName = GlobalData.GemInfoAttribute.LoadIconAttributeRandomStyle(attribute);
                        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, iconName, StagePropertie.AlphaTest));
                    }

                    if(iconBG != null)
                    {
                        iconBG.mainTexture = GlobalData.GemInfoAttribute.LoadIconBgByGrade(attribute.GemGrade);
                        iconBG.shader = StagePropertie.AlphaTest;
                    }
                    // The name template's placeholder is filled with an empty string.
                    name = string.Format(GetLoc.Get(attribute.Name), "");
                }
                

                break;
            case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
                if(icon != null)
                    BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, "Icon_RandomGuardianTicket", StagePropertie.AlphaTest));
                name = GetLoc.Get("_가디언뽑기티켓");
                break;
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
                if(icon != null)
                    BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, "iconRaidpoint", StagePropertie.AlphaTest));
                if(iconBG != null)
                {
                    iconBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);
                    iconBG.shader = StagePropertie.AlphaTest;
                }
                name = GetLoc.Get("헌터포인트");
                break;
            case REWARD_TYPE.eREWARD_GROUPITEM:
                {
                    // Uses Unity's object truth test, which is false for null or destroyed
                    // objects. Group items get an icon and a background but no name.
                    if (icon)
                        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, GHGlobal.GetGroupItemName(boxInfo.cid), StagePropertie.AlphaTest));
                    if(iconBG)
                    {
                        iconBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);
                        iconBG.shader = StagePropertie.AlphaTest;
                    }
                }
                break;
            case REWARD_TYPE.eREWARD_NONE:
            {
                    if(iconBG != null)
                    {
                        iconBG.mainTexture         = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);
                        iconBG.shader = StagePropertie.AlphaTest;
                    }
            }
                break;
            case REWARD_TYPE.eREWARD_STAMINA:
                if(icon != null)
                {
                    string iconName = "iconStaminaAll_s";
                    // Warrior, archer and magician get class-specific icons; any other class,
                    // including the default PC_Public, gets the shared icon.
                    if(classType == ClassType.PC_Warrior)
                    {
                        iconName = "iconStaminaSword";
                    }
                    else if(classType == ClassType.PC_Archer)
                    {
                        iconName = "iconStaminaArrow";
                    }
                    else if(classType == ClassType.PC_Magician)
                    {
                        iconName = "iconStaminaStaff";
                    }
                    BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, iconName, StagePropertie.AlphaTest));
                }
                if(iconBG != null)
                {
                    iconBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);
                    iconBG.shader = StagePropertie.AlphaTest;
                }
                name = GetLoc.Get("스테미너");
                break;
            case REWARD_TYPE.eREWARD_GOLD:
            case REWARD_TYPE.eREWARD_CRYSTAL:
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
            case REWARD_TYPE.eREWARD_MEDAL:
            case REWARD_TYPE.eREWARD_MILEAGE:
            {
                // Both the icon key and the display name come from the reward type through
                // StringConverter.
                string strIconIndex = StringConverter.ConvertRewardTypeToString((REWARD_TYPE)boxInfo.nType);

                if (icon != null)
                {
                    BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(icon, strIconIndex, StagePropertie.AlphaTest));
                }
                if (iconBG != null)
                {
                    iconBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);
                    iconBG.shader = StagePropertie.AlphaTest;
                }

                name = StringConverter.ConvertToCashName((REWARD_TYPE)boxInfo.nType);
            }
                
                break;

            default:
                break;
        }

        return name;
    }

    /// <summary>
    /// Only type, cid and amount are checked, so eid is passed as 0.
    /// </summary>
    public REWARD_TYPE CheckRewardEffectiveness(int rewardType, int cid, int additionalInfo)
    {
        return CheckRewardEffectiveness(new REWARD_OBJECT(rewardType, 0, cid, additionalInfo));
    }

    /// <summary>
    /// Returns the record's own type when it is usable, otherwise eREWARD_NONE. Items need both a
    /// cid and an amount, guardians and gems need a cid, and currencies and stamina need an amount.
    /// Tickets, hunter points, runes and group items pass as they are; any other type, eREWARD_BM
    /// included, maps to eREWARD_NONE. For example, eREWARD_GOLD with nAdditionalInfo 500 stays
    /// eREWARD_GOLD, but with 0 it becomes eREWARD_NONE.
    /// </summary>
    public REWARD_TYPE CheckRewardEffectiveness(REWARD_OBJECT rewardInfo)
    {
        switch ((REWARD_TYPE)rewardInfo.nType)
        {
            case REWARD_TYPE.eREWARD_ITEM:
                if (rewardInfo.cid == 0 || rewardInfo.nAdditionalInfo == 0)
                    return REWARD_TYPE.eREWARD_NONE;
                break;
            case REWARD_TYPE.eREWARD_GUARDIAN:
                if (rewardInfo.cid == 0)
                    return REWARD_TYPE.eREWARD_NONE;
                break;
            case REWARD_TYPE.eREWARD_GEM:
                if (rewardInfo.cid == 0)
                    return REWARD_TYPE.eREWARD_NONE;
                break;
            case REWARD_TYPE.eREWARD_GOLD:
            case REWARD_TYPE.eREWARD_CRYSTAL:
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
            case REWARD_TYPE.eREWARD_MEDAL:
            case REWARD_TYPE.eREWARD_STAMINA:
            case REWARD_TYPE.eREWARD_MILEAGE:
                if (rewardInfo.nAdditionalInfo == 0)
                    return REWARD_TYPE.eREWARD_NONE;
                break;
            case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
            case REWARD_TYPE.eREWARD_RUNE:
            case REWARD_TYPE.eREWARD_GROUPITEM:
                break;
            default:
                return REWARD_TYPE.eREWARD_NONE;
        }

        return (REWARD_TYPE)rewardInfo.nType;
    }

    /// <summary>
    /// True only for guardian, guardian ticket, rune, group item and BM types; every other type
    /// returns false.
    /// </summary>
    public bool IsMaxCountOne(int rewardType)
    {
        switch ((REWARD_TYPE)rewardType)
        {
            case REWARD_TYPE.eREWARD_GUARDIAN:
            case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
            case REWARD_TYPE.eREWARD_RUNE:
            case REWARD_TYPE.eREWARD_GROUPITEM:
            case REWARD_TYPE.eREWARD_BM:
                return true;
        }

        return false;
    }

    /// <summary>
    /// The start character class is only the initial value; it is replaced by each entry's
    /// characterType before that entry is applied.
    /// </summary>
    public void AddReceiveItem(List<REWARD_OBJECT_SERVER> infoReward)
    {
        // Each entry is applied with its own characterType.
        ClassType classType = GHGlobal.instance.userInfo.startCharacterClassType;
        for (int i = 0; i < infoReward.Count; i++)
        {
            classType = (ClassType)infoReward[i].characterType;
            AddReceiveItem(new REWARD_OBJECT(infoReward[i].nType, infoReward[i].eid, infoReward[i].cid, infoReward[i].nAdditionalInfo), classType);
        }
    }

    /// <summary>
    /// Applies every record with the same classType.
    /// </summary>
    public void AddReceiveItem(List<REWARD_OBJECT> infoReward, ClassType classType)
    {
        for(int i = 0 ; i < infoReward.Count; i++)
        {
            AddReceiveItem(infoReward[i], classType);
        }
    }

    /// <summary>
    /// Builds a REWARD_OBJECT from the server record and applies it with that record's
    /// characterType.
    /// </summary>
    public void AddReceiveItem(REWARD_OBJECT_SERVER infoReward)
    {
        AddReceiveItem(new REWARD_OBJECT(infoReward), (ClassType)infoReward.characterType);
    }

    /// <summary>
    /// Applies one reward by its raw type, without CheckRewardEffectiveness; ticket, group item, BM
    /// and unknown types change nothing here.
    /// </summary>
    public void AddReceiveItem(REWARD_OBJECT infoReward, ClassType classType)
    {
        switch ((REWARD_TYPE)infoReward.nType)
        {
            case REWARD_TYPE.eREWARD_GEM:
                GlobalData.GemInfoAttribute gemAttribute = GlobalData.instance.gemAttributesMap[infoReward.cid];
                // The gem slot is keyed by eid and assigned, so a repeated eid replaces the
                // earlier slot; quest progress for the cid rises by one.
                GHGlobal.inventoryGemUIDMap[infoReward.eid] = new GemInventorySlotData(gemAttribute, infoReward.cid, infoReward.iStyle, infoReward.iOptionType1, infoReward.iOptionLev1, infoReward.eid);
                GHGlobal.instance.newGemAlarm.AddID(infoReward.eid);

                // MenuBtnUI.instance goes through Unity's object truth test, so the badge refresh
                // is skipped when the menu is absent or destroyed.
                if (MenuBtnUI.instance)
                {
                    MenuBtnUI.instance.RefreshNewItemAlarm();
                }
                QuestManager.instance.ActionTypeItemValueAdd(infoReward.cid);
                break;

            case REWARD_TYPE.eREWARD_RUNE:
                // Runes follow the gem pattern: a slot keyed by eid, the new-rune flag, a badge
                // refresh and quest progress plus one.
                GHGlobal.inventoryRuneUIDMap[infoReward.eid] = new DATA_RUNE_INFO(infoReward);
                GHGlobal.instance.newRuneAlarm.AddID(infoReward.eid);

                if(MenuBtnUI.instance)
                {
                    MenuBtnUI.instance.RefreshNewRuneAlarm();
                }
                QuestManager.instance.ActionTypeItemValueAdd(infoReward.cid);
                break;
            case REWARD_TYPE.eREWARD_ITEM:
                GlobalData.NormalItemAttribute itemAttribute = GlobalData.instance.GetItemAttribute(infoReward.cid);
                // A new eid creates a slot with nAdditionalInfo as its count and flags it as new.
                // A known eid only adds to the count, with no new flag.
                if (GHGlobal.inventoryItemUIDMap.ContainsKey(infoReward.eid) == false)
                {
                    GHGlobal.inventoryItemUIDMap[infoReward.eid] = new InventorySlotData(itemAttribute, infoReward.nAdditionalInfo, 0, infoReward.eid, infoReward.iGemLeftStyle, infoReward.iGemMidStyle, infoReward.iGemRightStyle);
                    GHGlobal.instance.newItemAlarm.AddID(infoReward.eid);

                    if (MenuBtnUI.instance)
                    {
                        MenuBtnUI.instance.RefreshNewItemAlarm();
                    }
                }
                else
                    GHGlobal.inventoryItemUIDMap[infoReward.eid].count += infoReward.nAdditionalInfo;
                // Quests advance by the amount received, so a stack of 3 receiving 2 becomes 5 and
                // matching quests gain 2; ActionTypeItemValueAdd ignores this unless
                // SceneLoader.instance.ingLoad is true.
                QuestManager.instance.ActionTypeItemValueAdd(infoReward.cid, infoReward.nAdditionalInfo);
                break;
            case REWARD_TYPE.eREWARD_GUARDIAN:
                // Adds the guardian, flags it as new and passes its base monster ID to
                // AddNewMonsterCheck.
                GuardianInfo guardianInfo = new GuardianInfo(infoReward.eid, infoReward.cid, infoReward.nAdditionalInfo, 1, 0);
                GHGlobal.instance.guardianInfoMap.AddGuardian(guardianInfo);
                GHGlobal.instance.newGuardianAlarm.AddID(infoReward.eid);
                GHGlobal.instance.AddNewMonsterCheck(GlobalData.GetGuardianAttributeByGuardianID(infoReward.cid).GuardianBaseID);

                if (MenuBtnUI.instance)
                {
                    MenuBtnUI.instance.RefreshNewGuardianInvenAlarm();
                }
                QuestManager.instance.ActionTypeItemValueAdd(infoReward.cid);
                break;
            case REWARD_TYPE.eREWARD_CRYSTAL:
            case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
                // Paid and free crystal rewards both add to the same UserCrystal total.
                GHGlobal.instance.UserCrystal += infoReward.nAdditionalInfo;
                break;
            case REWARD_TYPE.eREWARD_GOLD:
                GHGlobal.instance.UserGold += infoReward.nAdditionalInfo;
                break;
            case REWARD_TYPE.eREWARD_MEDAL:
                // Medal points cap at 9999, so 9990 plus 20 gives 9999.
                int temp = GHGlobal.instance.UserMedalPoint + infoReward.nAdditionalInfo;
                GHGlobal.instance.UserMedalPoint = temp <= 9999 ? temp : 9999;
                break;
            case REWARD_TYPE.eREWARD_STAMINA:

                // The stamina goes to the character of classType and is stamped with the current
                // real time.
                GHGlobal.instance.UpdateCharacterStamina_2(classType, infoReward.nAdditionalInfo, GHGlobal.GetCurrentRealDateTime());
                break;
            case REWARD_TYPE.eREWARD_HUNTER_POINT:
                GHGlobal.instance.UserHunterPoint += infoReward.nAdditionalInfo;
                break;
            case REWARD_TYPE.eREWARD_MILEAGE:
                // Mileage wraps once it reaches 5000: 4800 plus 300 gives 100, and exactly 5000
                // gives 0.
                int temp2 = GHGlobal.instance.UserMileage + infoReward.nAdditionalInfo;
                if (temp2 >= 5000)
                    temp2 = temp2 % 5000;

                GHGlobal.instance.UserMileage = temp2;
                break;
            default:
                break;
        }

}

}
