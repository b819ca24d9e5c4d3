using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The stat block: InitUpgradeValue works out the final values from the level's PlayerAttribute,
/// the upgrade grades and the buffs, and the properties read them.
/// </summary>
public partial class Player
{
    // The attack that ChangeFinalAttackDamage multiplies away from and ReturnOriginDamage restores.
    private float originDamage;

    public float FinalHpMax         { get { return finalHpMax; } }
    public float SpMax              { get { return finalSpMax; } }
    public float AttackDamage       { get { return (float)finalAttackDamage * guardianAwakeningBuff_AttackPoint; } }
    public float Defense            { get { return finalDefence; } }
    public float Critical           { get { return finalCritical; } }
    public float Dodge              { get { return dodge; } }
    public float HpRegen            { get { return hpRegen; } }
    public float SpRegen            { get { return (float)spRegen + guardianAwakeningBuff_SpRegen; } }
    public float MoveSpeed          { get { return moveSpeed; } }

    public float FireDamage         { get { return finalFireDamage; } }
    public float IceDamage          { get { return finalIceDamage; } }
    public float NatureDamage       { get { return finalNatureDamage; } }
    public float LightDamage        { get { return finalLightDamage; } }
    public float DarkDamage         { get { return finalDarkDamage; } }

    public float FireDefence        { get { return finalFireDefence; } }
    public float IceDefence         { get { return finalIceDefence; } }
    public float NatureDefence      { get { return finalNatureDefence; } }
    public float LightDefence       { get { return finalLightDefence; } }
    public float DarkDefence        { get { return finalDarkDefence; } }

    // Gem reductions by skill type, as fractions: 0.2 takes 20% off the cool time or SP use.
    public float ReduceCoolTimeTypeA { get { return finalReduceCoolTimeTypeA; } }
    public float ReduceCoolTimeTypeB { get { return finalReduceCoolTimeTypeB; } }
    public float ReduceCoolTimeTypeC { get { return finalReduceCoolTimeTypeC; } }
    public float ReduceUseSpTypeA   { get { return finalReduceUseSpTypeA; } }
    public float ReduceUseSpTypeB   { get { return finalReduceUseSpTypeB; } }
    public float ReduceUseSpTypeC   { get { return finalReduceUseSpTypeC; } }
    public float ReduceUseSpTypeD   { get { return finalReduceUseSpTypeD; } }
    public float ReduceUseSpTypeE   { get { return finalReduceUseSpTypeE; } }

    public int GetAddedFixedDamage()
    {
        return addedFixedDamage;
    }

    public float GetAddedElementalDamage()
    {
        return addedElementalDamage;
    }

    public Attackable.MonsterElement GetAddedElemantalType()
    {
        return addedElemantalType;
    }

    /// <summary>
    /// Sets the final stats from playerAttribute and the equipment: equipItemInfo (a friend's), or
    /// with null a network hunter's items or the class's own equipped items. Each item adds its
    /// attack and defence at its enchant grade, (1 + ItemMount) × base + Bonus as the item info box
    /// shows them. Attack grows by attGrade × upgradeAttackDamageRatio and HP max by defGrade ×
    /// upgradeHPRatio; each stat then takes its skill buff sum and multiplier, and the potion buff
    /// ratio while m_bPotionStatBuffState is on.
    /// </summary>
    public void InitUpgradeValue(List<EQUIP_INFO> equipItemInfo = null)
    {
        if (playerAttribute == null)
            return;

        if (equipItemInfo == null && (HunterType == HunterTypeEnum.NetworkAuto || HunterType == HunterTypeEnum.NetworkManual) && NetUserItems != null)
            equipItemInfo = NetUserItems.ConvertAll(item => new EQUIP_INFO(item));
        if (equipItemInfo == null && GHGlobal.classAttributeMap.ContainsKey(classType))
        {
            equipItemInfo = new List<EQUIP_INFO>();
            foreach (Client.InventorySlotData slot in GHGlobal.classAttributeMap[classType].equipItemMap.Values)
                if (slot != null)
                    equipItemInfo.Add(new EQUIP_INFO(slot.attribute.Id, (short)slot.enchantIndex));
        }
        float equipAttack = 0.0f, equipDefence = 0.0f;
        foreach (EQUIP_INFO equip in equipItemInfo ?? new List<EQUIP_INFO>())
        {
            if (!GlobalData.instance.itemAttributesMap.ContainsKey(equip.cid))
                continue;
            GlobalData.NormalItemAttribute item = GlobalData.instance.itemAttributesMap[equip.cid];
            GlobalData.EnchantAttribute enchant = GlobalData.instance.enchantAttributeMap.ContainsKey(equip.sGrade) ? GlobalData.instance.enchantAttributeMap[equip.sGrade] : null;
            equipAttack += enchant == null ? item.AttackDamage : (1 + enchant.ItemMount) * item.AttackDamage + enchant.Bonus;
            equipDefence += enchant == null ? item.Defense : (1 + enchant.ItemMount) * item.Defense + enchant.Bonus;
        }

        float potionRatio = m_bPotionStatBuffState ? m_fPotionStatBuffRatio : 1.0f;
        float allStat = skillBuffMultiplyAllStat * potionRatio;

        float attack = playerAttribute.AttackDamage * (1.0f + attGrade * upgradeAttackDamageRatio) + equipAttack;
        finalAttackDamage = (attack + skillBuffSumAttackDamage + skillBuffSumAllStat) * skillBuffMultiplyAttackDamage * allStat;
        originDamage = finalAttackDamage;

        float hpMax = playerAttribute.HpMax + defGrade * upgradeHPRatio;
        finalHpMax = (hpMax + skillBuffSumMaxHp + skillBuffSumAllStat) * skillBuffMultiplyMaxHp * allStat;
        finalSpMax = (playerAttribute.SpMax + skillBuffSumMaxSp) * skillBuffMultiplyMaxSp * allStat;
        finalDefence = (playerAttribute.Defense + equipDefence + skillBuffSumDefence + skillBuffSumAllStat) * skillBuffMultiplyDefence * allStat;
        finalCritical = (playerAttribute.Critical + skillBuffSumCritical) * skillBuffMultiplyCritical;
        dodge = (playerAttribute.Dodge + skillBuffSumDodge) * skillBuffMultiplyDodge;
        hpRegen = (playerAttribute.HpRegen + skillBuffSumHpRegen) * skillBuffMultiplyHpRegen;
        spRegen = (playerAttribute.SpRegen + skillBuffSumSpRegen) * skillBuffMultiplySpRegen;
        moveSpeed = (playerAttribute.MoveSpeed + skillBuffSumMoveSpeed) * skillBuffMultiplyMoveSpeed;
    }

    /// <summary>
    /// Turns on the potion stat buff with the given ratio, e.g. 1.1 raises the stats by 10%.
    /// </summary>
    public IEnumerator ApplyBuffAttribute(float ratio)
    {
        m_fPotionStatBuffRatio = ratio;
        m_bPotionStatBuffState = true;
        InitUpgradeValue();
        yield return null;
    }

    public void ResetBuffAttribute()
    {
        m_fPotionStatBuffRatio = 1.0f;
        m_bPotionStatBuffState = false;
        InitUpgradeValue();
    }
}
