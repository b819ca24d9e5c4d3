/*
 * Tracks timed buffs and debuffs on one Attackable, keeping nice and bad entries in two lists and
 * running one coroutine per added entry. OnDotDamageOrDebuff, called directly or through
 * BeginBuff, sorts a request into a list, then refreshes the existing entry of that type or adds a
 * new one and starts DotDamageOrDebuffCo. That coroutine spawns and places the visual effect,
 * applies the stat change to the target, and loops until the end time, a stop flag, a stopped
 * entry or the target's death. It then resets the stat to a neutral value and removes the entry.
 * EndDebuff, EndNiceBuff and EndAllBuff end entries early through the shared stop flags and
 * EndBuff.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BuffType = BuffManager.BuffType;
using static GlobalData;

public class BuffManager : MonoBehaviour
{
	/// <summary>
	/// Number ranges do not decide whether an entry is nice or bad; the switch in
	/// OnDotDamageOrDebuff does. For example, BuffMoveSpeed (203) goes to the nice list when its
	/// value is above 1.
	/// </summary>
	public enum BuffType
	{
        None = 0,
		Poison = 1,	// 포이즌
		DefenceDebuff = 2,	// 방어감소
		Fire = 3,	// 화상
		Darkness = 4,	// 어둠
		Fear = 5,	// 공포
		Test = 6,	// 땅
		MoveSpeed = 7,	// 이동속도
        Provoke = 8,	// 도발
        AddedDamage = 9,	// 추가데미지.

        // 버프
        BuffAttackPower = 100,	// 공격력강화
        HpRecoveryOnSucceedAllyAttack = 101,	// 피가회복
        AddAttackedDamage = 102,	// 받는피해
        Shield = 103,	// 실드
        Cure = 104,	// 정화
        invincible = 105,	// 무적
        immunity = 106,	// 면역
        ElementBuffAttackPower = 107,

        // 배드
        PurplePoison = 200,
        Silence = 201,	// 침묵
        PowerDecrease = 202,	// 위력감소
        BuffMoveSpeed = 203, // 이동속도 버프
        BuffAttackSpeed = 204, // 공격속도 버프
        DecreaseHPRegen = 205, // 체력회복 감소
        MoveStop = 206,
    }
    /// <summary>
    /// One active effect. The coroutine rereads endTime, value and stopBuff on each pass, so
    /// changing these on a live entry changes how it runs.
    /// </summary>
    class BuffDamageType
    {
        public BuffType buffType;
        public float value;
        /// <summary>
        /// An absolute Time.time deadline, not a duration.
        /// </summary>
        public float endTime;
        public GameObject effect; //버프에 관련된 Prefab
        public bool manageDestroyEffect;	// 버프지속시간동안에만 이펙트를 유지시킬것인가
		public bool stopBuff; // Off,Die 등 버프가 중지되는 어떤 상태에서 버프를 멈추게 하고 싶을때.

		/// <summary>
		/// The list (nice or bad) that holds this entry. EndBuff removes the entry from it, and the
		/// restore step checks it for other entries of the same type.
		/// </summary>
		public List<BuffDamageType> containingBuffMap;

        public Attackable buffSpawner;
        bool isNice;
        public List<GameObject> multiEffect = new List<GameObject>();
        public BuffDamageType(BuffType damageType, float value, float endTime)
        {
            this.buffType = damageType;
            this.value = value;
            this.endTime = endTime;
        }

        public void SetIsNice(bool _b)
        {
            isNice = _b;
        }
        public bool GetIsNice()
        {
            return isNice;
        }

		/// <summary>
		/// Destroys the tracked effect, marks the entry stopped so its coroutine loop exits at its
		/// next check, and removes the entry from its list. The coroutine also calls this after its
		/// loop, so it can run twice for one entry.
		/// </summary>
		public void EndBuff()
		{
			if (effect != null)
			{
				UnityEngine.Object.Destroy (effect);
			}

			stopBuff = true;

			// Removes this exact entry from its list.
			containingBuffMap.Remove (this);
		}
    }

    /// <summary>
    /// Stop flags shared by every running coroutine of each category. OnDotDamageOrDebuff clears
    /// both on each accepted request; the End methods set them.
    /// </summary>
    bool isBadBuffStop;
    bool isNiceBuffStop;
    List<BuffDamageType> badBuffMap = new List<BuffDamageType>();
    List<BuffDamageType> niceBuffMap = new List<BuffDamageType>();
    /// <summary>
    /// Set only on the first accepted request, so every later entry applies to this target,
    /// whatever target argument it came with.
    /// </summary>
    Attackable m_target; // target은 버프효과를 적용받는 검,비무기

    /// <summary>
    /// Searches only the bad list. For example, a MoveSpeed entry with value 1.2 sits in the nice
    /// list, so asking for MoveSpeed returns false.
    /// </summary>
    public bool GetisBadBuff(BuffType _buffType)
    {
        for (int i = 0; i < badBuffMap.Count; i++)
        {
            if (badBuffMap[i].buffType == _buffType)
            {
                return true;
            }
        }
        return false;
    }

    void Awake()
    {
        // Registers this component in SceneLoader's static list.
        SceneLoader.needStopAllCorutineComponents.Add(this);
    }

    public void EndDebuff()
    {
        for (int i = badBuffMap.Count - 1; i >= 0; i--)
        {
            BuffDamageType buff = badBuffMap[i];
			// EndBuff removes the entry from badBuffMap while this loop runs, so the loop walks
			// backwards and reaches every entry.
			buff.EndBuff ();
        }
        // Running bad-list coroutines see this flag at their next loop check: on the next frame,
        // or up to a second later for damage-over-time types waiting between ticks. With the list
        // already emptied, their restore step finds no other entry of the same type and resets the
        // stat.
        isBadBuffStop = true;
        badBuffMap.Clear();

        if (m_target && m_target.meshRenderer != null)
        {
            // Puts back the shader copied from the target on the first accepted request.
            m_target.meshRenderer.material.shader = this.originalShader;
        }
    }

    public void EndNiceBuff()
    {
        for (int i = niceBuffMap.Count - 1; i >= 0; i--)
        {
            BuffDamageType buff = niceBuffMap[i];
			buff.EndBuff ();
        }
        // Same as EndDebuff, but for the nice list and its flag.
        isNiceBuffStop = true;
        niceBuffMap.Clear();
        if (m_target && m_target.meshRenderer != null)
        {
            m_target.meshRenderer.material.shader = this.originalShader;
        }
    }

    /// <summary>
    /// Sets both stop flags. The coroutines leave their wait at the next check and run their
    /// restore steps.
    /// </summary>
    public void EndAllBuff()
    {
        isNiceBuffStop = true;
        isBadBuffStop = true;
        EndNiceBuff();
        EndDebuff();
        if (m_target && m_target.meshRenderer != null)
        {
            m_target.meshRenderer.material.shader = this.originalShader;
        }
    }


    /// <summary>
    /// Icon-style debuff effects in arrival order. The index sets each icon's place in the grid
    /// beside the target's effect point.
    /// </summary>
    List<GameObject> iconDebuffs = new List<GameObject>();

    //buffSpawner 독이든 화염이든 디버프건 스킬구니건, spawn 하는 놈을 적어줘
    public void OnDotDamageOrDebuff(Attackable buffSpawner, Attackable target, float continueTime, float value, BuffType buffType)
    {
        //화염면역 체크
        if (buffType == BuffType.Fire && target is MonsterFSM)
        {
            MonsterFSM monster = target as MonsterFSM;
            float persent = (float)monster.GetAwakeningPassiveValue(AwakeningName.Resistance_Burn) * 100;
            int min = 0;
            int max = 100;
            int check = UnityEngine.Random.Range(min, max);
            if (check < persent)
            {
                return;
            }
        }
        if (buffType == BuffType.Silence && target is MonsterFSM)
        {
            MonsterFSM monster = target as MonsterFSM;
            float persent = 0;
            persent = (float)monster.GetAwakeningPassiveValue(AwakeningName.Resistance_Silence) * 100;
            int min = 0;
            int max = 100;
            int check = UnityEngine.Random.Range(min, max);
            if (check < persent)
            {
                return;
            }
        }

        // Clearing both flags lets the entry started below, and any entry still running, keep
        // looping until an End method sets them again.
        this.isNiceBuffStop = false;
        this.isBadBuffStop = false;

        float endTime = Time.time + continueTime;

        // A zero or negative duration leaves the spawned effect untracked by the entry, so EndBuff
        // does not destroy it. It still ends at once, because the loop condition fails at the
        // start.
        bool hasContinuousTime = (continueTime > 0);

        if (m_target == null)
        {
            this.m_target = target;

            this.originalShader = target.originalShader;
        }

        List<BuffDamageType> buffMap = null;
        bool isNice = false;
        // For the stat-multiplier types, a value above 1 counts as a buff and anything else as a
        // debuff. For example, 1.2 goes to the nice list, while 0.8 or exactly 1 goes to the bad
        // list. Types not listed go to the bad list.
        switch (buffType)
        {
            case BuffType.HpRecoveryOnSucceedAllyAttack:
            case BuffType.Shield:
            case BuffType.Cure:
            case BuffType.invincible:
            case BuffType.immunity:
                buffMap = niceBuffMap;
                isNice = true;
                break;
            case BuffType.Silence:
            case BuffType.DecreaseHPRegen:
            case BuffType.MoveStop:
                buffMap = badBuffMap;
                isNice = false;
                break;
            case BuffType.BuffAttackPower:
            case BuffType.ElementBuffAttackPower:
            case BuffType.BuffMoveSpeed:
            case BuffType.BuffAttackSpeed:
            case BuffType.MoveSpeed:
                if (value > 1f)
                {
                    buffMap = niceBuffMap;
                    isNice = true;
                }
                else
                {
                    buffMap = badBuffMap;
                    isNice = false;
                }
                break;
            default:
                buffMap = badBuffMap;
                isNice = false;
                break;
        }

        // Each list holds at most one entry per type through this path. A repeat request updates
        // the running entry instead of starting a second coroutine. The loop rereads endTime, so
        // the duration is extended, and damage ticks read the new value. The one-time stat change
        // made at the start of the coroutine is not made again.
        BuffDamageType buff = buffMap.Find(p => p.buffType == buffType);
        if (buff != null)
        {
            buff.value = value;
            buff.endTime = endTime;
            buff.manageDestroyEffect = hasContinuousTime;
            buff.containingBuffMap = buffMap;
            buff.buffSpawner = buffSpawner;
        }
        else
        {
            buff = new BuffDamageType(buffType, value, endTime);
            buff.manageDestroyEffect = hasContinuousTime;
            buff.containingBuffMap = buffMap;
            buff.buffSpawner = buffSpawner;
            buff.SetIsNice(isNice);

            buffMap.Add(buff);
            StartCoroutine(DotDamageOrDebuffCo(buff));
        }
    }

	/// <summary>
	/// Maps an attack's damage option to the matching buff type. Options that carry no timed
	/// effect, and unknown ones, return None; unknown ones also log when debug logging is on.
	/// </summary>
	public static BuffType GetBuffType(Attackable.DamageOption damageType)
	{
		switch (damageType) {
		case Attackable.DamageOption.Darkness : 
			return BuffType.Darkness;
		case Attackable.DamageOption.DefenceDebuff : 
			return BuffType.DefenceDebuff;
		case Attackable.DamageOption.Fear : 
			return BuffType.Fear;
		case Attackable.DamageOption.Fire : 
			return BuffType.Fire;
		case Attackable.DamageOption.MoveSpeed : 
			return BuffType.MoveSpeed;
		case Attackable.DamageOption.Poison : 
			return BuffType.Poison;
		case Attackable.DamageOption.Provoke : 
			return BuffType.Provoke;
		case Attackable.DamageOption.AddedDamage : 
			return BuffType.AddedDamage;
        case Attackable.DamageOption.PurplePoison:
            return BuffType.PurplePoison;
		case Attackable.DamageOption.IgnoreDefence : 
			break;
		case Attackable.DamageOption.IgnoreInvincible : 
			break;
		case Attackable.DamageOption.VampiricTouch : 
			break;
        case Attackable.DamageOption.PowerDecrease:
            return BuffType.PowerDecrease;
        case Attackable.DamageOption.MoveStop:
            return BuffType.MoveStop;
        case Attackable.DamageOption.Silence:
            return BuffType.Silence;
		default:
			if (GHGlobal.ShowDebugLog) {
				Debug.LogError (damageType);
			}
			break;
		}

		return BuffType.None;
	}

    /// <summary>
    /// Maps a monster skill state to its buff type. States with no timed buff return None.
    /// </summary>
    BuffType GetBuffType(MonsterFSM.FsmState fsmState)
    {
        switch (fsmState)
        {
            case MonsterFSM.FsmState.BuffAttackPower:
                return BuffType.BuffAttackPower;
            case MonsterFSM.FsmState.HpRecoveryOnSucceedAllyAttack:
                return BuffType.HpRecoveryOnSucceedAllyAttack;
            case MonsterFSM.FsmState.AddAttackedDamage:
                return BuffType.AddAttackedDamage;
            case MonsterFSM.FsmState.Shield:
                return BuffType.Shield;
            case MonsterFSM.FsmState.Cure:
                return BuffType.Cure;
            case MonsterFSM.FsmState.invincible:
                return BuffType.invincible;
            case MonsterFSM.FsmState.immunity:
                return BuffType.immunity;
            case MonsterFSM.FsmState.ChangeAttackAnimationSpeed:
                return BuffType.BuffAttackSpeed;
            case MonsterFSM.FsmState.MassMoveSpeedUp:
                return BuffType.BuffMoveSpeed;
            case MonsterFSM.FsmState.ElementBuffAttackPower:
                return BuffType.ElementBuffAttackPower;
            case MonsterFSM.FsmState.HP_Recovery:
            case MonsterFSM.FsmState.RaidBossDontCutCasting:
            case MonsterFSM.FsmState.DontCutSkill:
            case MonsterFSM.FsmState.None:
                break;
            default:
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.LogError(fsmState);
                }
                break;
        }

        return BuffType.None;
    }

    IEnumerator DotDamageOrDebuffCo(BuffDamageType buff)
    {
        string effectName = null;

        // Waits one frame at a time until the option singleton exists, because the effect names,
        // colours and damage-over-time settings all come from it.
        while (GoblinHunterOption.instance == null)
        {
            yield return null;
        }

        GoblinHunterOption option = GoblinHunterOption.instance;
        List<GameObject> multiEffect = new List<GameObject>();
        BuffAttributeType buffAttributeType = null;
        // True only for Poison, PurplePoison, Fire and Darkness. These lower HP once per second in
        // the loop below; all other types just poll each frame.
        bool addDamageType = false;
        
        switch (buff.buffType)
        {
            case BuffType.Poison:
                buffAttributeType = option.poison;
                addDamageType = true;
                break;

            case BuffType.PurplePoison:
                buffAttributeType = option.purplepoison;
                addDamageType = true;
                break;

            case BuffType.Fire:
                buffAttributeType = option.fire;
                addDamageType = true;
                break;

            case BuffType.Darkness:
                buffAttributeType = option.darkness;
                addDamageType = true;
                break;

            case BuffType.Fear:
                buffAttributeType = option.fear;
                break;

            case BuffType.Provoke:
                buffAttributeType = option.provoke;
                break;

            case BuffType.DefenceDebuff:
                buffAttributeType = option.armorReduceBuff;
                break;
            case BuffType.AddedDamage:
                buffAttributeType = option.addedDamageBuff;
                break;
            case BuffType.MoveSpeed:
                buffAttributeType = option.moveSpeed;
                break;
            case BuffType.BuffAttackPower:
                buffAttributeType = option.buffAttackPower;
                break;
            case BuffType.HpRecoveryOnSucceedAllyAttack:
                buffAttributeType = option.hpRecoveryOnSucceedAllyAttack;
                break;
            case BuffType.AddAttackedDamage:
                buffAttributeType = option.addAttackedDamage;
                break;
            case BuffType.Shield:
                buffAttributeType = option.shield;
                break;
            case BuffType.Cure:
                buffAttributeType = option.cure;
                break;
            case BuffType.invincible:
                buffAttributeType = option.invincible;
                break;
            case BuffType.immunity:
                buffAttributeType = option.immunity;
                break;
            case BuffType.ElementBuffAttackPower:
                buffAttributeType = option.elementBuffAttackPower;
                break;
            case BuffType.PowerDecrease:
                buffAttributeType = option.atkDown;
                break;
            case BuffType.Silence:
                buffAttributeType = option.silence;
                break;
            case BuffType.MoveStop:
                buffAttributeType = option.moveStop;
                break;
            case BuffType.BuffAttackSpeed:
                buffAttributeType = option.buffAttackSpeed;
                break;
            case BuffType.BuffMoveSpeed:
                buffAttributeType = option.buffMoveSpeed;
                break;
            case BuffType.DecreaseHPRegen:
                buffAttributeType = option.decreaseHPRegen;
                break;
        }

        if (buffAttributeType != null)
        {
            effectName = buffAttributeType.effectName;
            // The colour is stored on the target before any effect loads. The end of the coroutine
            // sets it back to white.
            if (m_target) m_target.originalColor = buffAttributeType.color;
        }

        if (!string.IsNullOrEmpty(effectName))
        {
			bool isEffectGo = false;
			string _elementbuffeffectname = "ElementBuffAttackPower";
			// The element buff shows its effect only when the spawner and the target share an
			// element. The stat change below uses the same test.
			isEffectGo = true; // target이 버프 효과를 받는 놈
			if(effectName == _elementbuffeffectname && buff.buffSpawner.GetmonsterElement() != m_target.GetmonsterElement())
			{
				isEffectGo = false;
			}

            // Every child whose name contains "BuffPosition" gets its own hand effect, zeroed
            // under that child. Each one is added to multiEffect and destroyed by name at the end.
            // buff.effect ends up pointing at the last one, and the general spawn below is
            // skipped.
            if (m_target != null && effectName == "PassiveWildActive")
            {
                Transform[] transforms = m_target.GetComponentsInChildren<Transform>();
                foreach (Transform tr in transforms)
                {
                    if (tr.name.Contains("BuffPosition"))
                    {
                        effectName = "HandPositionBuff";
                   
                        // The bundle must finish loading before InstantiateObject. Yielding on the
                        // nested coroutine pauses this one until the load is done.
                        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(effectName));

                        GameObject buffEffect = BundleManager.InstantiateObject(effectName) as GameObject;
                        buffEffect.transform.SetParent(tr);
                        buffEffect.transform.localPosition = Vector3.zero;
                        buffEffect.transform.localRotation = Quaternion.identity;
                        buffEffect.transform.localScale = Vector3.one;
                        buff.effect = buffEffect;
                        multiEffect.Add(buff.effect);
                        isEffectGo = false;
                    }
                }
            }

			if (isEffectGo) {
				yield return StartCoroutine (BundleManager.ReadyToLoadAssetBundle (effectName));
				GameObject buffEffect = BundleManager.InstantiateObject (effectName) as GameObject;

                if (buffEffect == null)
                {
                    Debug.LogWarning(string.Format("{0} is null", effectName));
                }

                if (buffEffect != null)
                {
                    // Only effects of entries with a positive duration are tracked by the entry,
                    // and so destroyed by EndBuff.
                    if (buff.manageDestroyEffect)
                    {
                        buff.effect = buffEffect;
                    }

                    bool spawnHeadPosition = true;
                    Vector3 offset = new Vector3(0, 0.4f, 0.326f);
                    Vector3 offset2 = new Vector3(0, 0f, 0f);
                    BuffAttribute buffAttribute = buffEffect.GetComponent<BuffAttribute>();
                    if (buffAttribute != null)
                    {
                        // Tells the effect how many seconds remain, measured after the bundle load
                        // wait.
                        buffAttribute.buffTime = (buff.endTime - Time.time);

                        // Bottom-spawned effects use the target's root position plus the offset
                        // and skip the icon grid offset. Head effects use GetEffectPos.
                        if (buffAttribute.spawnBottomPosition)
                        {
                            spawnHeadPosition = false;
                        }

                        offset += buffAttribute.spawnOffset;
                        
                        if(buffAttribute.useNaviScale)
                        {
                            if(m_target)
                                buffEffect.transform.localScale = Vector3.one * m_target.GetEffectScale();
                        }
                        
                    }

                    if (m_target)
                    {

                        // Icon layout: indexes 0 to 2 stack down one column at x 1.2, with y at 0,
                        // -1.2 and -2.4. From index 3 the x becomes 2.0 and y restarts at 0. For
                        // example, index 4 gets (2.0, -1.2, 0). Only tracked effects (buff.effect
                        // set) can join the list.
                        if (buff.effect != null && (buff.effect.name == "Icon_Silence" || buff.effect.name == "Icon_Provoke" || buff.effect.name == "Icon_AtkDown" || buff.effect.name == "addedDamageEffect" || buff.effect.name == "armorReduceBuff" || buff.effect.name == "Icon_Fear"))
                        {
                            iconDebuffs.Add(buff.effect);

                            float listHeightNum = 0;
                            float listWeightNum = 1.2f;
                            for (int i = 0; i < iconDebuffs.Count; i++)
                            {
                                if (iconDebuffs[i] == buff.effect)
                                {
                                    if (i > 2)
                                    {
                                        listWeightNum += 0.8f;
                                        listHeightNum = (i - 3) * -1.2f;
                                    }
                                    else
                                    {
                                        listHeightNum = i * -1.2f;
                                    }
                                    offset2 = new Vector3(listWeightNum, listHeightNum, 0);
                                }
                            }
                        }

                        if (spawnHeadPosition)
                        {
                            buffEffect.transform.position = m_target.GetEffectPos() + offset + offset2;
                        }
                        else
                        {
                            buffEffect.transform.position = m_target.transform.position + offset;
                        }



                        MonsterFSM monsterFSM = m_target.GetComponent<MonsterFSM>();
                        // For stun on a monster, the effect moves to the first child named
                        // "NamePosition", replacing the position set above.
                        if (monsterFSM != null && effectName == "Stun")
                        {
                            Transform[] transforms = monsterFSM.GetComponentsInChildren<Transform>();
                            foreach (Transform tr in transforms)
                            {
                                if (tr.name == "NamePosition")
                                {
                                    buffEffect.transform.position = tr.position;
                                    break;
                                }
                            }
                        }

                    }

                    // The effect is parented to this manager's object, not to the target.
                    buffEffect.transform.parent = transform;

                    bool disableBillboard = false;
                    if (buffAttribute != null)
                    {
                        disableBillboard = buffAttribute.disableBillboard;
                    }

                    // Effects with billboarding disabled get MoveToParent. Others get a
                    // MoveToParentNGUI, reused if the prefab already has one, and its
                    // InitOffsetPosition runs only after the effect has its final position and
                    // parent.
                    if (disableBillboard)
                    {
                        disableBillboard = true;
                        buffEffect.AddComponent<MoveToParent>();
                    }
                    else
                    {
                        MoveToParentNGUI moveToParentNGUI = null;
                        moveToParentNGUI = buffEffect.GetComponent<MoveToParentNGUI>();
                        if (moveToParentNGUI == null)
                        {
                            moveToParentNGUI = buffEffect.AddComponent<MoveToParentNGUI>();
                        }
                        moveToParentNGUI.InitOffsetPosition();
                    }
                }
            }
        }

        if (m_target)
        {
            switch (buff.buffType)
            {
                case BuffType.PowerDecrease:
                    break;
                case BuffType.MoveSpeed:
                    m_target.SetBuffMoveSpeed(buff.value);
                    break;
                case BuffType.DefenceDebuff:
                    m_target.defenceRatio = buff.value;
                    break;
                case BuffType.AddedDamage:
                    m_target.SetaddedDamageBuff(buff.value);
                    break;
                case BuffType.BuffAttackPower:
                    // A buff value raises the ratio only if it is above 1 and above the current
                    // ratio. A value below 1 always replaces it, and exactly 1 changes nothing.
                    // For example, with the current ratio at 1.3, 1.2 leaves it at 1.3 and 0.7
                    // sets it to 0.7.
                    if (m_target.attackPowerRatio < buff.value && buff.value > 1)
                    {
                        m_target.attackPowerRatio = buff.value;
                    }
                    else if (buff.value < 1)
                    {
                        m_target.attackPowerRatio = buff.value;
                    }
                    break;
                case BuffType.HpRecoveryOnSucceedAllyAttack:
                    // Every Attackable on the target's side, the target included, stores the heal
                    // value keyed by this target. Other sources' entries stay side by side, and
                    // the restore step removes only this target's key.
                    foreach (Attackable attackable in Attackable.attackables)
                    {
                        if (attackable.isAlly == m_target.isAlly)
                        {
                            attackable.hpRecoverys[m_target] = buff.value;
                        }
                    }
                    break;
                case BuffType.AddAttackedDamage:
                    m_target.buffAddAttackedDamage = buff.value;
                    break;
                case BuffType.Cure:
                    // Cure and invincible end every bad entry on the target's manager, which can
                    // be this same manager.
                    if (m_target.buffManager)
                    {
                        m_target.buffManager.EndDebuff();
                    }
                    break;
                case BuffType.invincible:
                    if (m_target.buffManager)
                    {
                        m_target.buffManager.EndDebuff();
                    }
                    m_target.invincible = true;
                    break;
                case BuffType.immunity:
                    m_target.immunity = true;
                    break;
                case BuffType.Shield:
                    // The shield is a share of max HP. For example, HpMax 1000 and value 0.2 give
                    // 200 shield HP. The loop ends the entry early once this reaches 0.
                    m_target.buffShieldHP = m_target.HpMax * buff.value;
                    break;
                case BuffType.Provoke:
                    // Locks the target's attack onto the spawner until the entry's end time, then
                    // sets its attack state.
                    m_target.LockAttackTarget(buff.buffSpawner, true, false, buff.endTime);
                    m_target.SetAttarkTargetFsm();
                    break;
                case BuffType.ElementBuffAttackPower:
                    if (buff.buffSpawner.GetmonsterElement() == m_target.GetmonsterElement())
                    {
                        if (m_target.attackPowerRatio < buff.value && buff.value > 1)
                        {
                            m_target.attackPowerRatio = buff.value;
                        }
                        else if (buff.value < 1)
                        {
                            m_target.attackPowerRatio = buff.value;
                        }
                    }
                    break;
                case BuffType.BuffAttackSpeed:
                    m_target.SetincreasedAtkSpeed(buff.value);
                    break;
                case BuffType.BuffMoveSpeed:
                    // BuffMoveSpeed stores only the bonus, so 1 is added to it. For example, 0.3
                    // becomes a multiplier of 1.3. MoveSpeed passes its value as the multiplier.
                    m_target.SetBuffMoveSpeed(buff.value + 1f);
                    break;
                case BuffType.DecreaseHPRegen:
                    m_target.SetdecreasePercentHeal(buff.value);
                    break;
                case BuffType.Silence:
                    m_target.SetisSilence(true);
                    break;
                case BuffType.MoveStop:
                    m_target.SetisMoveStop(true);
                    m_target.SetBuffMoveSpeed(0f);
                    break;
                default:
                    break;
            }
        }

        // The loop ends on the deadline, on the target's destruction (Unity null), when EndBuff
        // has run, or when this entry's category stop flag is set.
        while (Time.time < buff.endTime && m_target && !buff.stopBuff)
        {
            if (buff.GetIsNice())
            {
                if (isNiceBuffStop)
                {
                    break;
                }
            }
            else
            {
                if (isBadBuffStop)
                {
                    break;
                }
            }

            if (addDamageType)
            {
                // Each tick shows and subtracts the current value right away, then waits one
                // second. For example, a 5-second poison of 10 gives ticks at about 0, 1, 2, 3 and
                // 4 seconds, so about 50 damage. Any time spent loading the effect shortens the
                // run.
                m_target.ShowAttackDamageText((int)buff.value, false);
                // A false result from SetHP leads straight to BeginDie, ending the entry and
                // resetting the shader and colour before leaving the loop.
                if (!m_target.SetHP(m_target.HitPoint - buff.value))
                {
                    if (GHGlobal.ShowDebugLog)
                    {
						Debug.Log(string.Format("{0} die, Poision Damage", name));
                    }
                    {
                        m_target.BeginDie();
                        buff.EndBuff();

                        if (m_target && m_target.meshRenderer != null)
                        {
                            m_target.SetNormalShader();
                            m_target.originalColor = Color.white;
                        }
                    }
                    break;
                }
                yield return new WaitForSeconds(1);
            }
            else
            {
                // The shield entry ends as soon as the shield HP reaches exactly zero, before its
                // deadline.
                if (buff.buffType == BuffType.Shield && m_target.buffShieldHP == 0)
                {
                    break;
                }
                yield return null;
            }
        }

        // Restore steps set fixed neutral values, not the values held before, and are skipped while
        // a newer entry of the same type runs in this list. Otherwise, if two effects change the
        // same stat, the first to end undoes the other.
        if (m_target && !buff.containingBuffMap.Exists(p => p != buff && p.buffType == buff.buffType))
        {
            switch (buff.buffType)
            {
                case BuffType.PowerDecrease:
                    break;
                case BuffType.MoveSpeed:
                    m_target.SetBuffMoveSpeed(1);
                    break;
                case BuffType.DefenceDebuff:
                    m_target.defenceRatio = 1f;
                    break;
                case BuffType.AddedDamage:
                    m_target.SetaddedDamageBuff(0f);
                    break;
                case BuffType.BuffAttackPower:
                    m_target.attackPowerRatio = 1f;
                    break;
                case BuffType.ElementBuffAttackPower:
                    m_target.attackPowerRatio = 1f;
                    break;
                case BuffType.AddAttackedDamage:
                    m_target.buffAddAttackedDamage = 0;
                    break;
                case BuffType.invincible:
                    m_target.invincible = false;
                    break;
                case BuffType.immunity:
                    m_target.immunity = false;
                    break;
                case BuffType.HpRecoveryOnSucceedAllyAttack:
                    foreach (Attackable attackable in Attackable.attackables)
                    {
                        if (attackable.isAlly == m_target.isAlly)
                        {
                            attackable.hpRecoverys.Remove(m_target);
                        }
                    }
                    break;
                case BuffType.Provoke:
                    m_target.isLockAttackTarget = false;
                    break;
                case BuffType.Shield:
                    m_target.buffShieldHP = 0;
                    break;
                case BuffType.BuffAttackSpeed:
                    m_target.SetincreasedAtkSpeed(1f);
                    break;
                case BuffType.BuffMoveSpeed:
                    m_target.SetBuffMoveSpeed(1f);
                    break;
                case BuffType.DecreaseHPRegen:
                    m_target.SetdecreasePercentHeal(1f);
                    break;
                case BuffType.Silence:
                    m_target.SetisSilence(false);
                    break;
                case BuffType.MoveStop:
                    m_target.SetisMoveStop(false);
                    m_target.SetBuffMoveSpeed(1f);
                    break;
                default:
                    break;
            }
        }

        // Destroys the hand effects spawned for "PassiveWildActive" whose name matches the tracked
        // effect.
        if (multiEffect != null)
        {
            foreach (GameObject go in multiEffect)
            {
                if (go.name == buff.effect.name)
                {
                    UnityEngine.Object.Destroy(go);
                }
            }
            multiEffect.Clear();
        }
        // Removes the entry from its list and destroys its tracked effect. This must come after
        // the restore check above, which relies on the entry still being there to exclude itself.
        buff.EndBuff();

        // Resets the shader and colours to white even when other entries are still running.
        if (m_target && m_target.meshRenderer != null)
        {
			m_target.SetNormalShader();
            m_target.originalColor = Color.white;
            m_target.meshRenderer.material.color = Color.white;
        }

        // Drops this icon and moves the remaining ones so the grid has no gap.
        iconDebuffs.Remove(buff.effect);
        RefreshDebuffEffectPos();
    }






    //target이라는 녀석이 필요가 없다. 자기 몸에 버프 디버프가 걸리기 +아군에게 버프.  owner는 불질하고~ 수류탄 자폭~ 등의 주체.
    internal void BeginBuff(Attackable owner, Attackable enemyTarget, MonsterFSM.FsmState fsmState, GuardianSkillAttribute guardianSkillAttribute, MonsterFSM.TempSkillAttrtbute _tempskillattribute)
    {
        // Skill states with no buff type map to None and still go through OnDotDamageOrDebuff as a
        // bad-list entry.
        BuffType buffType = GetBuffType(fsmState);

        //guardianSkillAttribute안의 값들 복사. 미션형 스킬사용시의 쪽의 버프 처리를 위해.
        if (_tempskillattribute == null)
        {
            _tempskillattribute = new MonsterFSM.TempSkillAttrtbute();
            _tempskillattribute.ContinueTime = guardianSkillAttribute.ContinueTime;
            _tempskillattribute.Value1 = guardianSkillAttribute.Value1;
            _tempskillattribute.Value2 = guardianSkillAttribute.Value2;
            _tempskillattribute.Value3 = guardianSkillAttribute.Value3;
            _tempskillattribute.Value4 = guardianSkillAttribute.Value4;
        }
        
        // AddAttackedDamage is the only type sent to enemies: the given enemy, or every Attackable
        // on the side opposite the owner. All other types go to the owner, or to every Attackable
        // on the owner's side, the owner included.
        if (buffType == BuffType.AddAttackedDamage)
        {
			if (_tempskillattribute.Value2 == 0)
			{
				if(enemyTarget)
					enemyTarget.buffManager.OnDotDamageOrDebuff(owner, enemyTarget, _tempskillattribute.ContinueTime, _tempskillattribute.Value1, buffType);
			}
			else
			{
				foreach(Attackable b in Attackable.attackables)
				{
					if (b.isAlly != owner.isAlly)
					{
						b.buffManager.OnDotDamageOrDebuff(owner, b, _tempskillattribute.ContinueTime, _tempskillattribute.Value1, buffType);
					}
				}
			}
        }
        else
        {
            if (_tempskillattribute.Value2 == 0)
            {
                if (owner)
                    owner.buffManager.OnDotDamageOrDebuff(owner, owner, _tempskillattribute.ContinueTime, _tempskillattribute.Value1, buffType);
            }
            else
            {
                foreach (Attackable b in Attackable.attackables)
                {
                    if (b.isAlly == owner.isAlly)
                    {
                        b.buffManager.OnDotDamageOrDebuff(owner, b, _tempskillattribute.ContinueTime, _tempskillattribute.Value1, buffType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lays out the icons again from index 0. From index 3 the x grows by 0.8 for each further
    /// index, so index 3 sits at (2.0, 0), index 4 at (2.8, -1.2) and index 5 at (3.6, -2.4). Each
    /// icon is parented to the target and its MoveToParentNGUI is set up again.
    /// </summary>
    void RefreshDebuffEffectPos()
    {
        float listHeightNum = 0;
        float listWeightNum = 1.2f;
        Vector3 offset = new Vector3(0, 0.4f, 0.326f);
        Vector3 offset2 = new Vector3(0, 0f, 0f);

        for (int i = 0; i < iconDebuffs.Count; i++)
        {
            if (i > 2)
            {
                listWeightNum += 0.8f;
                listHeightNum = (i - 3) * -1.2f;
            }
            else
            {
                listHeightNum = i * -1.2f;
            }

            offset2 = new Vector3(listWeightNum, listHeightNum, 0);

            iconDebuffs[i].transform.parent = m_target.transform;
            iconDebuffs[i].transform.position = m_target.GetEffectPos() + offset + offset2;

            MoveToParentNGUI moveToParentNGUI = null;
            moveToParentNGUI = iconDebuffs[i].GetComponent<MoveToParentNGUI>();
            if (moveToParentNGUI == null)
            {
                moveToParentNGUI = iconDebuffs[i].AddComponent<MoveToParentNGUI>();
            }
            moveToParentNGUI.InitOffsetPosition();
        }
    }

    /// <summary>
    /// Copied from the target on the first accepted request. The End methods put it back on the
    /// target's material.
    /// </summary>
    public Shader originalShader;

}
