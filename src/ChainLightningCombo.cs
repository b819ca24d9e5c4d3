/*
 * Hits, in two phases, every enemy that ChainLightning gathered in the static
 * chainAttackableComboList. The first phase spawns preEffect at each valid target. After waiting
 * preEffectDelayTime plus delayTime, the second phase spawns damageEffect at each target and
 * copies this component's damage and current-skill settings onto every Damageable in it. Both
 * phases skip targets that are null, on this component's side, or props. The coroutine runs on
 * GHGlobal, so destroying this object does not stop it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChainLightningCombo : Damageable
{
    /// <summary>
    /// Shared by all instances: ChainLightning.PlayChain adds to it and ChainLightningRoot.Awake
    /// clears it, so it holds the targets of the latest chain.
    /// </summary>
    public static List<Attackable> chainAttackableComboList = new List<Attackable>();

    public float preEffectDelayTime;
    public GameObject preEffect;

    public GameObject damageEffect;

    public float triggerRange = 3f;
    public float delayTime = 1f;
    public float lifeTime = 1f;
    public float moveBack = 1f;
    public float stunStopTime;
    public bool isCountDamage;
    public int damageCount;

    void Start()
    {
        GHGlobal.instance.StartCoroutine(EffectSpawnerChainLightingCombo());
    }


    IEnumerator EffectSpawnerChainLightingCombo()
    {
        GameObject goAfter = new GameObject();

        if (preEffect)
        {
            foreach (var item in chainAttackableComboList)
            {
                if (item == null)
                {
                    continue;
                }

                if (isAlly == item.isAlly || item.kind == Attackable.Kind.Prop)
                {
                    continue;
                }

                TG.Instantiate(preEffect, item.transform.position, Quaternion.identity);
            }
        }

        // The waits run back to back, so the damage phase starts preEffectDelayTime plus delayTime
        // seconds after Start.
        yield return new WaitForSeconds(preEffectDelayTime);
        yield return new WaitForSeconds(delayTime);

        // The list is read again here, so targets added or destroyed during the wait are taken
        // into account.
        foreach (var item in chainAttackableComboList)
        {
            if (item == null)
            {
                continue;
            }

            if (isAlly == item.isAlly || item.kind == Attackable.Kind.Prop)
            {
                continue;
            }

            if (damageEffect)
            {
                goAfter = (GameObject)TG.Instantiate(damageEffect, item.transform.position, Quaternion.identity);
            }

            Damageable[] damageables = goAfter.transform.GetComponentsInChildren<Damageable>();

            foreach (var damageable in damageables)
            {
                // 출동한 자식 이펙트의 데미지 컴포넌트에 현재 스킬 정보 Set, Clone Cast Skill 참고
                damageable.beginDamageTime = this.beginDamageTime;
                damageable.damageRange = this.damageRange;
                damageable.targetMoveBack = this.targetMoveBack;
                damageable.attackType = this.attackType;
                damageable.damageOption = this.damageOption;
                damageable.stunTime = this.stunTime;
                damageable.stunRecoveryTime = this.stunRecoveryTime;
                damageable.damage = this.damage;
                damageable.isAlly = this.isAlly;
                damageable.realDamageRatio = this.realDamageRatio;
                damageable.makePlayer = this.makePlayer;
                damageable.skill = this.skill;
                damageable.currentUseAttack = this.currentUseAttack;

                // Fixed skill damage is copied only when positive; otherwise the child keeps its
                // own value.
                int fixeddamage = this.GetSkillFixedDamage();

                if (fixeddamage > 0)
                {
                    damageable.SetSkillFixedDamage(fixeddamage);
                }

                // Options come from the player's current skill at the moment of the hit, not from
                // this component.
                GlobalData.PlayerSkillAttribute attr = Player.SelectPlayer.currentSkill;

                if (attr != null && attr.OptionType != GlobalData.SkillOption.None)
                {
                    damageable.skillOption = attr.OptionType;

                    damageable.optionOperator = attr.OperatorType;

                    // HPRecovery copies only the value; Defence, Critical and AddFixedDamage also
                    // copy the duration; other options keep just type and operator.
                    switch (attr.OptionType)
                    {
                        case GlobalData.SkillOption.HPRecovery:
                            damageable.optionValue = attr.Value;
                            break;
                        case GlobalData.SkillOption.Defence:
                        case GlobalData.SkillOption.Critical:
                        case GlobalData.SkillOption.AddFixedDamage:
                            damageable.optionValue = attr.Value;
                            damageable.continueTime = attr.ContinueTime;
                            break;
                        default:
                            break;
                    }
                }

                // fixedRotation on any child sets the rotation of the whole spawned effect.
                if (damageable.fixedRotation)
                {
                    goAfter.transform.localEulerAngles = damageable.fixedRotationAulerAngle;
                }
            }
        }
    }
}
