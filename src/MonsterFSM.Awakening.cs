/*
 * Applies and answers queries about this monster's awakening passives. These are kept in
 * activationAwakeningSkillMap, where each entry carries an Index, three floats, a StringValue
 * (often an asset bundle name) and three value lists. SetAwakeningSkillToStatusPassive walks the
 * map once. It applies direct stat changes at once and starts coroutines for effects that must
 * wait for the fight or run during it. BuffSkill holds its change until a mode-specific readiness
 * signal plus half a second. The Get helpers return 0, false or an empty string for a missing
 * passive, and the event handlers below read their tuning numbers through them. Berserk,
 * heal-to-attack, guardian-death and the guardian-proximity bonus all compute from originDamage,
 * so that field acts as the shared base for attack changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static GlobalData;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class MonsterFSM : AnimateEnemy
{
    #region awakeningSkill
    /// <summary>
    /// Runs once over every active awakening and changes the fields in place. The multiplicative
    /// cases scale whatever the fields already hold, so each extra call compounds them again.
    /// </summary>
    private void SetAwakeningSkillToStatusPassive()
    {
        foreach (KeyValuePair<AwakeningName, AwakeningValue> awake in activationAwakeningSkillMap)
        {
            AwakeningName awakeningName = awake.Key;
            // Each value is read back through the map by key. In the increase_ cases Value1 is a
            // fraction: x + x*Value1 with Value1 0.2 turns 500 into 600.
            int awakingIndex = activationAwakeningSkillMap[awakeningName].Index;
            float value1 = activationAwakeningSkillMap[awakeningName].Value1;
            float value2 = activationAwakeningSkillMap[awakeningName].Value2;
            float value3 = activationAwakeningSkillMap[awakeningName].Value3;
            string stringValue = activationAwakeningSkillMap[awakeningName].StringValue;

            switch (awakeningName)
            {
                case AwakeningName.None:
                    {
                        break;
                    }
                case AwakeningName.increase_MaxHP: //체력증가
                    {
                        // Both the maximum and the current HP are scaled by 1+Value1, so the HP
                        // ratio is kept: 800/1000 with 0.25 becomes 1000/1250. SetHP then pushes
                        // the new HitPoint through the normal HP path.
                        hpMax = (ObscuredFloat)((float)hpMax + ((float)hpMax * value1));
                        HitPoint = (ObscuredFloat)(HitPoint + ((float)HitPoint * value1));
                        SetHP(HitPoint);
                        break;
                    }
                case AwakeningName.increase_AttackPoint: //공격력증가
                    {
                        attackDamage = (ObscuredFloat)((float)attackDamage + ((float)attackDamage * value1));
                        // originDamage is resynced so that berserk, heal-to-attack, guardian-death
                        // and the guardian-proximity bonus later start from the boosted attack
                        // rather than the earlier one.
                        originDamage = attackDamage;
                        break;
                    }
                case AwakeningName.increase_DefencePoint: //방어력증가
                    {
                        defense = (ObscuredFloat)((float)defense + ((float)defense * value1));
                        break;
                    }
                case AwakeningName.increase_HPRegen:  // 체력회복
                    {
                        // Unlike the HP, attack and defense cases, regen and critical rate add
                        // Value1 directly instead of scaling by it.
                        restoreHP += value1;
                        break;
                    }
                case AwakeningName.increase_CriticalRate: //치명타공격비율
                    {
                        criticalPerMyAtk += value1;
                        break;
                    }
                case AwakeningName.decrease_CoolTimeSpecialAttack: //특수공격 쿨타임 감소
                    {
                        // Each special-attack cooldown above 1 is cut by the Value1 fraction, so
                        // 10 with 0.3 becomes 7. A cooldown of 1 or less is left unchanged.
                        if (attack2.coolTime > 1.0f)
                        {
                            attack2.coolTime -= (attack2.coolTime * value1);
                        }

                        if (attack3.coolTime > 1.0f)
                        {
                            attack3.coolTime -= (attack3.coolTime * value1);
                        }

                        if (attack4.coolTime > 1.0f)
                        {
                            attack4.coolTime -= (attack4.coolTime * value1);
                        }
                        break;
                    }
                case AwakeningName.increase_AttackPoint_WithGuardian:
                    {
                        // Starts a loop that lasts for the whole fight. Value1 is the per-unit
                        // ratio, Value2 picks the side to count, Value3 is the radius and the
                        // string names the effect bundle.
                        StartCoroutine(GetIncreaseAttackPointWithGuardian(value1, value2, value3, stringValue));
                        break;
                    }
                case AwakeningName.Add_ActiveSkillContinueTime:
                    {
                        // Only when guardianSkillAttribute is set are the first three
                        // tempSkillAttribute entries extended by Value1. Those entries must exist,
                        // or the indexing throws.
                        if (guardianSkillAttribute != null)
                        {
                            tempSkillAttribute[0].ContinueTime += value1;
                            tempSkillAttribute[1].ContinueTime += value1;
                            tempSkillAttribute[2].ContinueTime += value1;
                        }
                        break;
                    }
                // The resistance cases change no field here. Only their presence in the map
                // matters, and GetIsAwakeningPassive reports it.
                case AwakeningName.Resistance_Silence: //침묵면역
                    {
                        break;
                    }

                case AwakeningName.Resistance_Stun: //기절면역
                    {
                        break;
                    }

                case AwakeningName.Resistance_Freeze: //빙결면역
                    {
                        break;
                    }

                case AwakeningName.Resistance_Burn: //화상면역
                    {
                        break;
                    }

                case AwakeningName.Buff_CCReduceAlly2:
                    {
                        // Deferred to BuffSkill, which waits for the mode's readiness signal
                        // before it changes this or any other monster.
                        StartCoroutine(BuffSkill(awake.Key, awake.Value));
                        break;
                    }
                case AwakeningName.Make_Arrow: //개전 - 화살 소환
                    {
                        // Takes the first AwakeMakePrefabList entry whose awakeIndex equals this
                        // awakening's Index. If none matches, neither awakeMakePrefamSkillInfo nor
                        // isMakeArrow is touched.
                        for (int i = 0; i < option.AwakeMakePrefabList.Count; i++)
                        {
                            if (option.AwakeMakePrefabList[i].awakeIndex == awakingIndex)
                            {
                                awakeMakePrefamSkillInfo = option.AwakeMakePrefabList[i];
                                isMakeArrow = true;
                                break;
                            }
                        }
                        break;
                    }
                case AwakeningName.Rare_Revival: //개전 - 부활
                    {
                        // Only the flag is set here; nothing in this file reads it back.
                        isRevive = true;
                        break;
                    }
                case AwakeningName.BuffGuardian_AllyElement_AttackPoint: //개전 - 가디언시작시 동일속성 가디언 공격력 버프
                    {
                        StartCoroutine(BuffSkill(awake.Key, awake.Value));
                        break;
                    }
                case AwakeningName.BuffHunter_AttackPoint: //개전 - 헌터 공격력 버프
                    {
                        // Unity's bool conversion is false for a null or destroyed SelectPlayer,
                        // so the hunter call is skipped then. In menu mode every AvataStat under
                        // MenuContentsUI also gets the same multiplier, including inactive ones
                        // because of the true argument.
                        if (Player.SelectPlayer)
                        {
                            Player.SelectPlayer.MutipleGuardianAwakeningStatusAttackPoint(value1);
                        }
                        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu &&
                            MenuContentsUI.instance != null)
                        {
                            foreach (var item in MenuContentsUI.instance.transform.GetComponentsInChildren<AvataStat>(true))
                            {
                                item.MutipleGuardianAwakeningStatusAttackPoint(value1);
                            }
                        }

                        break;
                    }
                case AwakeningName.BuffHunter_SPRegen: //개전 - 헌터 SP 회복력 버프
                    {
                        if (Player.SelectPlayer)
                        {
                            Player.SelectPlayer.MutipleGuardianAwakeningStatusSpRegen(value1);
                        }
                        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu &&
                            MenuContentsUI.instance != null)
                        {
                            foreach (var item in MenuContentsUI.instance.transform.GetComponentsInChildren<AvataStat>(true))
                            {
                                item.MutipleGuardianAwakeningStatusSpRegen(value1);
                            }
                        }
                        break;
                    }
                case AwakeningName.BuffHunter_HpRegenByKill: //개전 - 킬 시 체력회복 증가
                    {
                        // Applied only to the selected player; there is no menu-avatar counterpart
                        // as in the two cases above.
                        if (Player.SelectPlayer)
                        {
                            Player.SelectPlayer.PlushpRegenByKillValue(value1);
                        }
                        break;
                    }
                // No work at load time. PlaySuicideAttack reads this entry's values when the
                // explosion happens.
                case AwakeningName.Rare_Suicide: //희귀 - 자폭
                    {
                        break;
                    }
                // No work at load time. RefreshBerserkMode checks the entry and scales attack by
                // lost HP.
                case AwakeningName.Rare_Berserk: //희귀 - 광폭화
                    {
                        
                        break;
                    }
                // GetincreaseDamageReduce reads this entry when HP is checked.
                case AwakeningName.DamageReduce_WhenHPDown:
                    {
                        break;
                    }
                case AwakeningName.Buff_CCReduceAlly: //개전 - 최초 아군의 Tenacity 증가
                    {
                        StartCoroutine(BuffSkill(awake.Key, awake.Value));
                        break;
                    }
                case AwakeningName.Buff_CCReduceSelf: //개전 - 고질라 자신의 Tenacity 증가
                    {
                        StartCoroutine(BuffSkill(awake.Key, awake.Value));
                        break;
                    }
                case AwakeningName.ElementalAttack: //개전 - 속공
                    {
                        break;
                    }
                case AwakeningName.ElementalGuard: //개전 - 속성방어
                    {
                        break;
                    }
                // Slot 0 is raised only when guardianSkillAttribute is set. Slots 1 and 2 receive
                // Value1 in either case.
                case AwakeningName.IncreaseSpawnPrefabCount: //개전 - 스킬중...스킬 생성 갯수 증가
                    {
                        if (guardianSkillAttribute != null)
                        {
                            tempSkillAttribute[0].Value3 += value1;
                        }
                        tempSkillAttribute[1].Value3 += value1;
                        tempSkillAttribute[2].Value3 += value1;
                        break;
                    }
                case AwakeningName.ReduceSkillDamage:
                    {
                        StartCoroutine(BuffSkill(awake.Key, awake.Value));
                        break;
                    }
                case AwakeningName.SplitDamage:
                    {
                        StartCoroutine(BuffSkill(awake.Key, awake.Value));
                        break;
                    }
                case AwakeningName.increase_HealPoint:
                    {
                        StartCoroutine(BuffSkill(awake.Key, awake.Value));
                        break;
                    }
                // The three cases below are read later by GetdeadANDAlive, by
                // GetisAbleSkillWhenDeadAndAlive through its flags, and by IncreaseAPOnHeal.
                case AwakeningName.DeadANDAlive:
                    {
                        break;
                    }
                case AwakeningName.Resistance_ChangeAppearance:
                    {
                        break;
                    }
                case AwakeningName.increase_AttackPoint_When_Heal:
                    {
                        break;
                    }
            }
        }


    }

    /// <summary>
    /// Coroutine that applies one buff exactly once. It first waits for the mode's start signal and
    /// then another half second. For modes not listed it ends without applying anything.
    /// </summary>
    private IEnumerator BuffSkill(AwakeningName _name, AwakeningValue _value)
    {
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                {
                    // Stage-like modes poll once per frame until GHStage reports that the
                    // end-monster ratio is set.
                    while (GHStage.instance.GetisSetEndMonsterRatio() == false)
                    {
                        yield return null;
                    }
                    break;
                }
            case GHGlobal.GameMode.MonsterArena:
                {
                    // Arena waits for the shared fight flag.
                    while (GHStage.IsFight == false)
                    {
                        yield return null;
                    }
                    break;
                }
            case GHGlobal.GameMode.BossRaid:
                {
                    // BossRaid waits on this monster's own isAbleBuff flag instead of a stage-wide
                    // signal.
                    while (isAbleBuff == false)
                    {
                        yield return null;
                    }
                    break;
                }
            default:
                {
                    yield break;
                }
        }

        // The extra half second is counted after readiness, so buffs land shortly after the fight
        // begins.
        yield return new WaitForSeconds(0.5f);


        switch (_name)
        {
            #region Buff_CCReduceAlly
            case AwakeningName.Buff_CCReduceAlly:
                {
                    // Every non-null monster on this side, this one included, gets tenacity of at
                    // least Value1. Higher values are kept: 0.2 with Value1 0.5 becomes 0.5, while
                    // 0.7 stays 0.7.
                    for (int i = 0; i < MonsterFSM.monsters.Count; i++)
                    {
                        if (MonsterFSM.monsters[i] == null) continue;
                        if (MonsterFSM.monsters[i].isAlly != isAlly) continue;

                        if (MonsterFSM.monsters[i].tenacity < _value.Value1)
                        {
                            MonsterFSM.monsters[i].tenacity = _value.Value1;
                        }
                    }
                    break;
                }
            #endregion
            #region Buff_CCReduceSelf
            case AwakeningName.Buff_CCReduceSelf:
                {
                    if (tenacity < _value.Value1)
                    {
                        tenacity = _value.Value1;
                    }
                    break;
                }
            #endregion
            #region Buff_CCReduceAlly2
            case AwakeningName.Buff_CCReduceAlly2:
                {
                    for (int i = 0; i < MonsterFSM.monsters.Count; i++)
                    {
                        if (MonsterFSM.monsters[i] == null) continue;
                        if (MonsterFSM.monsters[i].isAlly != isAlly) continue;

                        // This monster, when below Value1, is set to Value1*Value2, while allies
                        // get plain Value1. With Value1 0.4 and Value2 1.5, self becomes 0.6 and
                        // allies 0.4.
                        if (MonsterFSM.monsters[i] == this)
                        {
                            if (MonsterFSM.monsters[i].tenacity < _value.Value1)
                            {
                                MonsterFSM.monsters[i].tenacity = _value.Value1 * _value.Value2;
                            }
                        }
                        else
                        {
                            if (MonsterFSM.monsters[i].tenacity < _value.Value1)
                            {
                                MonsterFSM.monsters[i].tenacity = _value.Value1;
                            }
                        }
                    }
                    break;
                }
            #endregion
            #region BuffGuardian_AllyElement_AttackPoint
            case AwakeningName.BuffGuardian_AllyElement_AttackPoint:
                {
                    for (int i = 0; i < MonsterFSM.monsters.Count; i++)
                    {
                        if (MonsterFSM.monsters[i] == null) continue;
                        if (MonsterFSM.monsters[i].isAlly != isAlly) continue;

                        // Same-side monsters whose element matches this one's, this monster
                        // included, get attack scaled by 1+Value1. originDamage is resynced so
                        // later recomputations keep the buff. Each run compounds on the current
                        // attackDamage.
                        Attackable.MonsterElement thisElement = GetmonsterElement();
                        Attackable.MonsterElement allyElement = Attackable.MonsterElement.None;

                        allyElement = MonsterFSM.monsters[i].GetmonsterElement();
                        if (thisElement == allyElement)
                        {
                            MonsterFSM.monsters[i].attackDamage = (ObscuredFloat)((float)MonsterFSM.monsters[i].attackDamage + ((float)MonsterFSM.monsters[i].attackDamage * _value.Value1));
                            MonsterFSM.monsters[i].originDamage = (float)MonsterFSM.monsters[i].attackDamage;
                        }

                    }
                    break;
                }
            #endregion
            #region SplitDamage
            case AwakeningName.SplitDamage:
                {
                    // Every same-side attackable is flagged for split damage and given this
                    // monster as the holder of the awakening.
                    for (int i = 0; i < Attackable.attackables.Count; i++)
                    {
                        if (Attackable.attackables[i] == null) continue;
                        if (Attackable.attackables[i].isAlly != isAlly) continue;

                        Attackable.attackables[i].SetisHaveSplitAwakeningAlly(true);
                        Attackable.attackables[i].SethaveSplitAwakeningMonsterFSM(this);
                    }
                    break;
                }
            #endregion
            #region ReduceSkillDamage
            case AwakeningName.ReduceSkillDamage:
                {
                    for (int i = 0; i < Attackable.attackables.Count; i++)
                    {
                        if (Attackable.attackables[i] == null) continue;
                        if (Attackable.attackables[i].isAlly != isAlly) continue;

                        Attackable.attackables[i].SetisSkillReduceForAwakening(true);
                    }
                    break;
                }
            #endregion
            #region increase_HealPoint
            case AwakeningName.increase_HealPoint:
                {
                    // The multiplier is 1+Value1, so 0.3 gives 1.3. Value3 of 0 targets this side
                    // and any other value targets the opposite side. Value2 of 0 limits the change
                    // to this object, and any other value applies it to every target on the chosen
                    // side. With Value3 nonzero and Value2 0, no target passes both filters,
                    // because this monster is on its own side.
                    float increasePoint = 1.0f + (1.0f * _value.Value1);
                    for (int i = 0; i < Attackable.attackables.Count; i++)
                    {
                        if (Attackable.attackables[i] == null) continue;

                        if (_value.Value3 == 0.0f)
                        {
                            if (Attackable.attackables[i].isAlly != isAlly) continue;
                        }
                        else
                        {
                            if (Attackable.attackables[i].isAlly == isAlly) continue;
                        }

                        if(_value.Value2 == 0.0f)
                        {
                            if (Attackable.attackables[i] == this)
                            {
                                Attackable.attackables[i].SetdecreasePercentHeal(increasePoint);
                            }
                        }
                        else
                        {
                            Attackable.attackables[i].SetdecreasePercentHeal(increasePoint);
                        }
               
                    }
                    break;
                }
            #endregion
        }

    }

    /// <summary>
    /// True only for a name other than None that is present in the map.
    /// </summary>
    public bool GetIsAwakeningPassive(AwakeningName _awakeSkill)
    {
        if (_awakeSkill == AwakeningName.None) return false;

        if (!activationAwakeningSkillMap.ContainsKey(_awakeSkill)) return false;

        return true;

    }

    /// <summary>
    /// Returns 0 for None or for an absent name. Otherwise it counts map entries whose key equals
    /// the name.
    /// </summary>
    public int GetIsAwakeningPassiveCount(AwakeningName _awakeSkill)
    {
        int count = 0;

        if (_awakeSkill == AwakeningName.None) return 0;

        if (!activationAwakeningSkillMap.ContainsKey(_awakeSkill)) return 0;

        foreach (var item in activationAwakeningSkillMap)
        {
            if (item.Key == _awakeSkill)
            {
                count++;
            }
        }


        return count;
    }

    /// <summary>
    /// _value selects the field: 2 gives Value2, 3 gives Value3, and any other number, including
    /// the default 1, gives Value1. An absent passive yields 0.
    /// </summary>
    public float GetAwakeningPassiveValue(AwakeningName _awakeSkill, int _value = 1)
    {
        if (!activationAwakeningSkillMap.ContainsKey(_awakeSkill)) return 0;

        if (_value == 2)
        {
            return activationAwakeningSkillMap[_awakeSkill].Value2;
        }
        else if (_value == 3)
        {
            return activationAwakeningSkillMap[_awakeSkill].Value3;
        }

        return activationAwakeningSkillMap[_awakeSkill].Value1;
    }

    /// <summary>
    /// An absent passive yields string.Empty, which callers compare against to skip loading an
    /// effect.
    /// </summary>
    public string GetAwakeningPassiveValueString(AwakeningName _awakeSkill)
    {
        if (!activationAwakeningSkillMap.ContainsKey(_awakeSkill)) return string.Empty;

        return activationAwakeningSkillMap[_awakeSkill].StringValue;
    }


    /// <summary>
    /// Returns the first element of the chosen list, truncated toward zero by the int cast, so 2.9
    /// gives 2. It yields 0 for an absent passive, an empty list or an index outside 1 to 3.
    /// </summary>
    public int ValueListFirstValue(AwakeningName _awakeSkill, int _index)
    {
        if (!activationAwakeningSkillMap.ContainsKey(_awakeSkill)) return 0;
        switch (_index)
        {
            case 1:
                if(activationAwakeningSkillMap[_awakeSkill].Value1List.Count > 0)
                {
                    return (int)activationAwakeningSkillMap[_awakeSkill].Value1List[0];
                }
                break;
            case 2:
                if (activationAwakeningSkillMap[_awakeSkill].Value2List.Count > 0)
                {
                    return (int)activationAwakeningSkillMap[_awakeSkill].Value2List[0];
                }
                break;
            case 3:
                if (activationAwakeningSkillMap[_awakeSkill].Value3List.Count > 0)
                {
                    return (int)activationAwakeningSkillMap[_awakeSkill].Value3List[0];
                }
                break;
        }


        return 0;
    }
    /// <summary>
    /// Counts how many Value2List entries equal the element's enum number.
    /// </summary>
    public int GetHaveAwakeningElementalEqualCountValue(AwakeningName _awakeSkill, Attackable.MonsterElement _element)
    {
        if (!activationAwakeningSkillMap.ContainsKey(_awakeSkill)) return 0;

        int count = 0;
        int i = 0;
        while(i < activationAwakeningSkillMap[_awakeSkill].Value2List.Count)
        {
            if(activationAwakeningSkillMap[_awakeSkill].Value2List[i] == (int)_element)
            {
                count++;
            }
            i++;
        }

        return count;
    }
    /// <summary>
    /// Sums the Value1List entries at the positions where Value2List holds the element's number.
    /// The lists are read in parallel, so Value1List must be at least as long as Value2List.
    /// Value2List [1,3,1] with Value1List [0.1,0.2,0.3] and element 1 gives 0.4.
    /// </summary>
    public float GetAwakeningElementalEquaValue(AwakeningName _awakeSkill, Attackable.MonsterElement _element)
    {
        if (!activationAwakeningSkillMap.ContainsKey(_awakeSkill)) return 0;

        float count = 0;
        int i = 0;
        while (i < activationAwakeningSkillMap[_awakeSkill].Value2List.Count)
        {
            if (activationAwakeningSkillMap[_awakeSkill].Value2List[i] == (int)_element)
            {
                count += activationAwakeningSkillMap[_awakeSkill].Value1List[i];
            }
            i++;
        }

        return count;
    }
  
    /// <summary>
    /// Waits until half of _endTime has passed from now, so 2 gives 1 second. It then spawns the
    /// bundle named "Wait" plus Rare_Suicide's string at the current position.
    /// </summary>
    private IEnumerator PlaySuicideAttackWaitEffect(float _endTime)
    {
        float _waitTime = (_endTime * 0.5f) + Time.time;
        while (Time.time < _waitTime)
        {
            yield return null;
        }

        string _suicideEffect = "Wait" + GetAwakeningPassiveValueString(AwakeningName.Rare_Suicide);

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_suicideEffect));
        GameObject _effectGo = BundleManager.InstantiateObject(_suicideEffect, transform.position, Quaternion.identity) as GameObject;

        ChangeEffectScale(_effectGo);
    }

    /// <summary>
    /// Spawns the Rare_Suicide effect if its string is set, then damages every opposite-side target
    /// in range. Value1 is the fixed damage and Value2 the radius. Targets are skipped when null,
    /// when their state is NotAttackedable or Die, or when they are props.
    /// </summary>
    IEnumerator PlaySuicideAttack()
    {
        float _forceDamage = GetAwakeningPassiveValue(AwakeningName.Rare_Suicide, 1);
        float _damageRange = GetAwakeningPassiveValue(AwakeningName.Rare_Suicide, 2);
        string _suicideEffect = GetAwakeningPassiveValueString(AwakeningName.Rare_Suicide);

        if (_suicideEffect != string.Empty)
        {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_suicideEffect));
            GameObject _effectGo = BundleManager.InstantiateObject(_suicideEffect, transform.position, Quaternion.identity) as GameObject;

            ChangeEffectScale(_effectGo);
        }

        MonsterAttackOption _monsterAttackOption = new MonsterAttackOption();
        _monsterAttackOption.attackDamageRatio = 1.0f;
        _monsterAttackOption.attackMoveBack = 10;
        _monsterAttackOption.damage = 0;
        _monsterAttackOption.attackedType = Attackable.AttackedType.DefaultAttack;
        _monsterAttackOption.attackPosition = transform.position;
        _monsterAttackOption.attacker = this;
        _monsterAttackOption.customAttack = null;
        _monsterAttackOption.skillStunTime = 0;
        // The int cast truncates Value1, so 99.7 deals 99 to monsters. The hunter branch below
        // receives the untruncated float instead.
        _monsterAttackOption.forceDamage = (int)_forceDamage;
        _monsterAttackOption.damageType = Attackable.DamageType.Explosion;

        foreach (Attackable _item in Attackable.attackables)
        {
            if (_item == null)
            {
                continue;
            }

            if (_item.state == Attackable.State.NotAttackedable || _item.state == Attackable.State.Die || _item.isAlly == isAlly)
            {
                continue;
            }

            if (_item.kind == Attackable.Kind.Prop)
            {
                continue;
            }

            if (IsInDamageRange(_item, _damageRange))
            {
                // Monsters take the option through OnDamage. Any other kind that passed the
                // filters is treated as the hunter, and the damage goes to the selected player.
                if (_item is MonsterFSM)
                {
                    MonsterFSM _monsterFSM = _item as MonsterFSM;
                    _monsterFSM.OnDamage(_monsterAttackOption, true);
                }
                else
                {
                    Player.SelectPlayer.DirectOnDamageHunter(_forceDamage);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds attack from originDamage plus the fraction of HP lost. With originDamage 100 and HP
    /// 300/1000, lostHp is 0.7 and attack becomes 170. Full HP gives originDamage.
    /// </summary>
    private void RefreshBerserkMode()
    {
        if (GetIsAwakeningPassive(AwakeningName.Rare_Berserk) == true)
        {
            float lostHp = 0.0f;
            // A zero HitPoint or HpMax leaves lostHp at 0. That avoids dividing by zero and resets
            // attack to originDamage.
            if (HitPoint != 0.0f && HpMax != 0.0f)
            {
                lostHp = 1 - (((float)HitPoint) / HpMax);
            }

            attackDamage = (ObscuredFloat)((originDamage) + (originDamage * lostHp));
        }
    }

    /// <summary>
    /// Turns healing into attack: heal times Value1 is added, capped at originDamage times
    /// (1+Value2). For example, origin 100, Value1 0.1, Value2 0.5, attack 140 and heal 200 would
    /// give 160, so attack is clamped to 150. Heals of zero or less are ignored.
    /// </summary>
    private void IncreaseAPOnHeal(float _healPoint)
    {
        if (_healPoint <= 0.0f) return;

        if (GetIsAwakeningPassive(AwakeningName.increase_AttackPoint_When_Heal) == true)
        {
            float _increaseRatio = GetAwakeningPassiveValue(AwakeningName.increase_AttackPoint_When_Heal, 1);
            float _uplimitRatio = GetAwakeningPassiveValue(AwakeningName.increase_AttackPoint_When_Heal, 2);
            float _healToAP = _healPoint * _increaseRatio;

            float _uplimit = _uplimitRatio * originDamage;
            // A negative cap ratio is replaced by a fixed 1.0, which makes the ceiling
            // originDamage+1.
            if (_uplimit < 0.0f)
            {
                _uplimit = 1.0f;
            }

            if ((float)attackDamage + _healToAP > _uplimit + originDamage)
            {
                attackDamage = (ObscuredFloat)(_uplimit + originDamage);
            }
            else
            {
                attackDamage = (ObscuredFloat)((float)attackDamage + _healToAP);
            }

        }
    }

    /// <summary>
    /// While GHStage.IsFight holds, recounts each second the living attackables within Value3 of
    /// this monster. Value2 0 counts this side, 1 counts the other side, and any other value counts
    /// both. The bonus is originDamage*Value1*count, so 100*0.05*3 gives 15, and it is stored apart
    /// from attackDamage.
    /// </summary>
    IEnumerator GetIncreaseAttackPointWithGuardian(float _value1, float _value2, float _value3, string _stringValue)
    {
        float OneTime = 1.0f;
        int withCount = 0;

        GameObject skillEffect = null;

        float distance = _value3;

        while (GHStage.IsFight == true)
        {
            withCount = 0;

            for (int i = 0; i < Attackable.attackables.Count; i++)
            {
                if (Attackable.attackables[i] == null) continue;
                if (Attackable.attackables[i].state == Attackable.State.Die) continue;
                if (_value2 == 0)
                {
                    if (Attackable.attackables[i].isAlly != isAlly) continue;
                }
                else if (_value2 == 1)
                {
                    if (Attackable.attackables[i].isAlly == isAlly) continue;
                }
                if (Vector3.Distance(Attackable.attackables[i].transform.position, transform.position) < distance)
                {
                    withCount++;
                }
            }

            // The effect is created on the first pass with a nonzero count and follows this
            // transform. It is destroyed when the count drops to zero. Unity reports the destroyed
            // object as null on the next pass, so it is recreated when units come back.
            if (skillEffect == null)
            {
                if (!string.IsNullOrEmpty(_stringValue) && withCount >= 1)
                {
                    yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_stringValue));

                    GameObject bundleObject = BundleManager.Load(_stringValue, typeof(GameObject)) as GameObject;
                    skillEffect = TG.Instantiate(bundleObject, transform.position, Quaternion.identity) as GameObject;

                    MoveToTarget moveToTarget = skillEffect.AddComponent<MoveToTarget>();
                    moveToTarget.target = transform;
                }
            }
            if (withCount <= 0)
            {
                if (skillEffect != null)
                {
                    Destroy(skillEffect);
                }
            }

            increaseAttackPointWithGuardianDamage = originDamage * (_value1 * (float)(withCount));
            yield return new WaitForSeconds(OneTime);
        }

        // Removes a still-live effect once the fight flag clears and the loop exits.
        if (skillEffect != null)
        {
            Destroy(skillEffect);
        }
    }

    /// <summary>
    /// A one-shot reduction. Once HP is above zero but below Value1 times HpMax, Value2 is added to
    /// reduceRuneFromDMG and the flag blocks any further addition. With Value1 0.3 and HpMax 1000,
    /// it triggers below 300 HP.
    /// </summary>
    private void GetincreaseDamageReduce()
    {
        if (isAwakeningDamageReduce == true) return;
        if (GetIsAwakeningPassive(AwakeningName.DamageReduce_WhenHPDown) == true)
        {
            float orign_value = GetAwakeningPassiveValue(AwakeningName.DamageReduce_WhenHPDown, 1);
            if ((float)HitPoint < orign_value * HpMax && (float)HitPoint > 0)
            {
                reduceRuneFromDMG += GetAwakeningPassiveValue(AwakeningName.DamageReduce_WhenHPDown, 2);
                isAwakeningDamageReduce = true;
            }
        }
    }

    /// <summary>
    /// Skills are allowed unless the death reprieve is running, in which case daadAndAliveAbleSkill
    /// decides.
    /// </summary>
    public bool GetisAbleSkillWhenDeadAndAlive()
    {
        if (deadANDAlive == true)
        {
            if (daadAndAliveAbleSkill == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Grants the death reprieve if the passive exists and awakeningUsedMap does not record it as
    /// used. HP is set to 1, the timer coroutine starts and the use is recorded, so one monster
    /// gets it once.
    /// </summary>
    private void GetdeadANDAlive()
    {
        bool canActiveOptoion = false;
        if (GetIsAwakeningPassive(AwakeningName.DeadANDAlive) == true)
        {
            if (awakeningUsedMap.ContainsKey(AwakeningName.DeadANDAlive) == true)
            {
                if (awakeningUsedMap[AwakeningName.DeadANDAlive] == false)
                {
                    canActiveOptoion = true;
                }
            }
            else
            {
                canActiveOptoion = true;
            }
        }
        if (canActiveOptoion == true)
        {
            deadANDAlive = true;
            SetHP(1.0f);
            StartCoroutine(PlayDeadAndAlive());
            awakeningUsedMap.Add(AwakeningName.DeadANDAlive, true);
        }
    }

    /// <summary>
    /// Value1 is the reprieve length added to Time.time. A Value2 of exactly 1.0 enables skills
    /// during the reprieve. The optional effect follows this transform.
    /// </summary>
    private IEnumerator PlayDeadAndAlive()
    {
        string skillEffectName = GetAwakeningPassiveValueString(AwakeningName.DeadANDAlive);

        float valuee = GetAwakeningPassiveValue(AwakeningName.DeadANDAlive, 1) + Time.time;

        float value2 = GetAwakeningPassiveValue(AwakeningName.DeadANDAlive, 2);
        if (value2 == 1.0f)
        {
            daadAndAliveAbleSkill = true;
        }

        if (!string.IsNullOrEmpty(skillEffectName))
        {
            yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(skillEffectName));

            GameObject bundleObject = BundleManager.Load(skillEffectName, typeof(GameObject)) as GameObject;
            GameObject newSkillEffect = TG.Instantiate(bundleObject, transform.position, Quaternion.identity) as GameObject;

            MoveToTarget moveToTarget = newSkillEffect.AddComponent<MoveToTarget>();
            moveToTarget.target = transform;
        }

        while (valuee > Time.time)
        {
            yield return null;
        }

        // When the time runs out, the flag clears and NetworkValueCheckFsm is pointed at DieCo.
        deadANDAlive = false;
        NetworkValueCheckFsm = DieCo;
    }

    /// <summary>
    /// Loads the named bundle, spawns it at GetEffectPos and makes it follow this transform.
    /// </summary>
    IEnumerator PlayEffect(string _effectName)
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_effectName));
        GameObject bundleObject = BundleManager.Load(_effectName, typeof(GameObject)) as GameObject;
        GameObject newEffect = TG.Instantiate(bundleObject, GetEffectPos(), Quaternion.identity) as GameObject;

        MoveToTarget moveToTarget = newEffect.AddComponent<MoveToTarget>();
        moveToTarget.target = transform;
    }


    /// <summary>
    /// Applies a one-off reaction for the given passive and does nothing if it is absent. In the
    /// healing case Value1 is a fraction of HpMax, so 0.2 of 5000 restores 1000. A Value1 of zero
    /// or less skips both cases.
    /// </summary>
    void PlayAwakeningSkillWhenRareSituation(AwakeningName _awakeningName)
    {
        if (GetIsAwakeningPassive(_awakeningName) == false) return;

        float _value1 = GetAwakeningPassiveValue(_awakeningName, 1);
        string _awakeningSkillName = GetAwakeningPassiveValueString(_awakeningName);

        switch (_awakeningName)
        {
            case AwakeningName.HpRegenWhenDeathOurGuardian: //가디언 사망시 회복량 증가
                {
                    if (_value1 > 0)
                    {
                        RecoveryHP(_value1 * HpMax);
                        if (!string.IsNullOrEmpty(_awakeningSkillName) && _awakeningSkillName != string.Empty)
                        {
                            StartCoroutine(PlayEffect(_awakeningSkillName));
                        }
                    }
                    break;
                }
            case AwakeningName.Increase_APWhenDeathOurGuardian: //가디언 사망시 공격력 증가
                {
                    if (_value1 > 0)
                    {
                        // Sets attack from originDamage instead of adding to the current value, so
                        // repeated triggers do not stack.
                        attackDamage = (ObscuredFloat)(originDamage + (originDamage * _value1));
                        if (!string.IsNullOrEmpty(_awakeningSkillName) && _awakeningSkillName != string.Empty)
                        {
                            StartCoroutine(PlayEffect(_awakeningSkillName));
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Rolls an enchant using the passive held by _awakeningMonster, which need not be this
    /// monster. The chance is Value1*100 compared with GetRandomRange(0,100); Value1 0.25 succeeds
    /// on rolls below 25. On success, Value2 and Value3 are written into the stun time and stun
    /// recovery refs. Burn and silence set the damage option, while freeze and stun set the
    /// attacked type. On a failed roll every ref is left untouched.
    /// </summary>
    void SetEnchantSpecialAttack(MonsterFSM _awakeningMonster, AwakeningName _awakeningName, ref float _skillStunTime, ref float _skillStunRecoveryTime, ref Attackable.DamageOption _damageOption, ref Attackable.AttackedType _attackedType)
    {
        if (_awakeningMonster.GetIsAwakeningPassive(_awakeningName) == false) return;

        float _randomRatio = _awakeningMonster.GetAwakeningPassiveValue(_awakeningName, 1) * 100;

        int _randomMin = 0;
        int _randomMax = 100;

        int _random = GetRandomRange(_randomMin, _randomMax);

        if (_random < _randomRatio)
        {
            _skillStunTime = _awakeningMonster.GetAwakeningPassiveValue(_awakeningName, 2);
            _skillStunRecoveryTime = _awakeningMonster.GetAwakeningPassiveValue(_awakeningName, 3);

            switch (_awakeningName)
            {
                case AwakeningName.EnchantSpecialAttack_Burn: //강제 - 특공- 화염
                    {
                        _damageOption = Attackable.DamageOption.Fire;
                        break;
                    }
                case AwakeningName.EnchantSpecialAttack_Silence: //강제 - 특공- 침묵
                    {
                        _damageOption = Attackable.DamageOption.Silence;
                        break;
                    }
                case AwakeningName.EnchantSpecialAttack_Freeze: //강제 - 특공- 빙결
                    {
                        _attackedType = Attackable.AttackedType.Frozen;
                        break;
                    }
                case AwakeningName.EnchantSpecialAttack_Stun: //강제 - 특공- 기절
                    {
                        _attackedType = Attackable.AttackedType.StunAttack;
                        break;
                    }
            }
        }
    }

    #endregion
}
