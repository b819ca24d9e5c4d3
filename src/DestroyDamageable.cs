/*
 * Deals one delayed hit. Start optionally waits destroyDamageTiming and then either damages
 * whatever otherCollider belongs to or, with no collider, splash-damages every non-ally prop and
 * monster within damageRange. Monster hits use a MonsterAttackOption built from the public fields
 * plus elemental values from the Set methods, which must be called before the hit fires.
 * attackEffect is spawned through LimitPool at this object's position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestroyDamageable : MonoBehaviour
{
	public float damageRange = 3.0f;
    public float realDamageRatio = 1.0f;
	public float damage = 60.0f;
	public float targetMoveBack = 1.0f;
	public Attackable.AttackedType attackType = Attackable.AttackedType.KnockbackAttack;
	public Vector3 attackPosition;
	public Collider otherCollider;
	public float destroyDamageTiming = 0.0f;
	public float stunTime;
	public float stunRecoveryTime;
	public PlayerAttackBase.CustomAttack currentUseAttack;
	public Player makePlayer;

    public Attackable.DamageOption damageOption;

    public GameObject attackEffect;

    public Attackable.DamageType damageType;

    private float addedElementalDamage = 0.0f;
    private Attackable.MonsterElement addedElemantalType = Attackable.MonsterElement.None;
    private Attackable.MonsterElement damageableElement = Attackable.MonsterElement.None;

    private void Awake()
    {
        SceneLoader.needStopAllCorutineComponents.Add(this);
    }

    /// <summary>
    /// Because Start is a coroutine, a positive destroyDamageTiming delays the hit. At 0 it runs
    /// without yielding.
    /// </summary>
    IEnumerator Start()
	{
		if (destroyDamageTiming > 0f)
		{
			yield return new WaitForSeconds(destroyDamageTiming);
		}

		if (otherCollider != null)
		{
			OnAttack(otherCollider);
		}
		else
		{
			ExplosionSplashDamage();
		}

	}

	void ExplosionSplashDamage()
	{
        // Props are damaged before monsters. Props receive only damage, this object's position and
        // realDamageRatio, not the full attack option.
        foreach (AttackableProp prop in AttackableProp.attackableProps)
        {
            if (prop.isAlly == true)
            {
                continue;
            }

            if (IsInDamageRange(prop) == true && prop)
            {
                prop.OnDamge(damage, transform.position, realDamageRatio);
            }
        }

        foreach (MonsterFSM monster in MonsterFSM.monsters)
		{
			if (monster.isAlly == true)
			{
				continue;
			}

			if (IsInDamageRange(monster))
			{
				OnDamageMonster(monster);
			}
		}

	}

	protected bool IsInDamageRange(Attackable attackable)
	{
		var targetPosition = attackable.transform.position;
		// The target's radius extends the range. With damageRange 3 and radius 1, a target whose
		// center is less than 4 away is hit.
		return (Vector3.Distance(transform.position, targetPosition) < damageRange + attackable.GetRadius());
	}

    void OnAttack(Collider other)
    {
        // The monster is looked up on the collider's root transform, but the prop on the
        // collider's own object. One collider can therefore damage both.
        MonsterFSM monster = other.transform.root.GetComponent<MonsterFSM>();
        if (monster)
        {
            OnDamageMonster(monster);
        }

        AttackableProp prop = other.GetComponent<AttackableProp>();
        if (prop)
        {
            prop.OnDamge(damage, transform.position, realDamageRatio);
		}

        if( attackEffect)
        {
            LimitPool.Spawn(attackEffect, transform.position, transform.rotation, 0.0f);
        }
    }

    void OnDamageMonster(MonsterFSM monster)
    {
        MonsterAttackOption attackOption = new MonsterAttackOption();
        attackOption.damage = damage;
        attackOption.attackMoveBack = targetMoveBack;
        attackOption.attackedType = attackType;
        // Monsters receive the attackPosition field, while props receive this object's current
        // position.
        attackOption.attackPosition = attackPosition;
        attackOption.attacker = makePlayer;
        attackOption.customAttack = currentUseAttack;
        attackOption.attackDamageRatio = realDamageRatio;
        attackOption.skillStunTime = stunTime;
        attackOption.forceDamage = 0;
		attackOption.damageType = damageType;

        attackOption.damageOption = damageOption;

        // The attack element is set and enabled only when SetDamageableElement has been given
        // something other than None.
        if (damageableElement != Attackable.MonsterElement.None)
        {
            attackOption.SetattackElement(damageableElement);
            attackOption.SetuseAttackElement(true);
        }

        // Elemental damage is always passed on; it is 0 with type None unless the setters were
        // called.
        attackOption.SetElementalDamage(addedElementalDamage);
        attackOption.SetElementalDamageType(addedElemantalType);

        monster.OnDamage(attackOption, true);

        if (attackEffect)
        {
            LimitPool.Spawn(attackEffect, transform.position, transform.rotation, 0.0f);
        }
        
    }

    public void SetAddedElementalDamage(float _value)
    {
        addedElementalDamage = _value;
    }

    public void SetAddedElemantalType(Attackable.MonsterElement _value)
    {
        addedElemantalType = _value;
    }

    public void SetDamageableElement(Attackable.MonsterElement _element)
    {
        damageableElement = _element;
    }

}
