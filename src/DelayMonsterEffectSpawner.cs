/*
 * Runs a delayed area attack around a fixed point. Start runs a coroutine on GHGlobal.instance
 * that builds one AttackInfo, spawns preEffect on each opposing target within triggerRange, and
 * waits preEffectDelayTime plus delayTime. It then hits the targets that are still in range and
 * active. A hit either spawns damageEffect and passes this spawner's damage settings to its
 * MonsterDamageable children, or calls OnAttacked directly. With isCountDamage, damageCount hits
 * are dealt to randomly picked targets. Finally the object is destroyed lifeTime seconds later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DelayMonsterEffectSpawner : MonsterDamageable
{
    public float triggerRange= 3.0f;
    public float delayTime = 1.0f;
    public float preEffectDelayTime = 0.0f;
    public GameObject preEffect;
    public GameObject damageEffect;
    public float lifeTime = 1.0f;
    public Attackable.DamageType damageType = Attackable.DamageType.RangeAttack;
    public Attackable.AttackedType attackedType = Attackable.AttackedType.DefaultAttack;

    public Attackable.DamageOption damageOption;
    public float moveBack = 1.0f;

    public float stunStopTime;
    public float stunReconveryTime;

    public bool isCountDamage = false;
    public int damageCount = 0;

    GameObject m_go;

    private bool isCountingDestroy = false;

    private void Awake()
    {
        m_go = gameObject;
        SceneLoader.needStopAllCorutineComponents.Add(this);
    }
	void Start ()
    {
        // The coroutine runs on another object, so it is not stopped with this one. The checks on
        // m_go after each wait end it once this GameObject has been destroyed.
        GHGlobal.instance.StartCoroutine(EffectSpawnerNormal());


    }

    IEnumerator EffectSpawnerNormal()
    {
        // Both the hit count and initPos are captured before the waits. Changes made during the
        // delay do not change how many hits land or where range is measured from.
        int nDamageCount = damageCount;
        Attackable.AttackInfo attackInfo = new Attackable.AttackInfo();
        // The attack position is the spawner monster's position when one is set; otherwise it is
        // this object's position.
        attackInfo.attackPosition = (spawnerMonster == null) ? transform.position : spawnerMonster.transform.position;
        attackInfo.damage = damage;
        attackInfo.attackedType = attackedType;
        attackInfo.damageOption = damageOption;
        attackInfo.moveBack = moveBack;
        attackInfo.damageRatio = damageRatio;
        attackInfo.skillStunStopTime = stunStopTime;
        attackInfo.skillStunRecoveryTime = stunReconveryTime;
        attackInfo.attacker = spawnerMonster;
        attackInfo.damageType = damageType;


        MonsterDamageable[] damageables = null;
        Vector3 initPos = transform.position;
        List<Attackable> dmgItem = new List<Attackable>();
        foreach(Attackable attackable in Attackable.attackables)
        {
            // Targets on the same side, and all props, are skipped unless GetisConfuse() returns
            // true. In that case every attackable is considered.
            if ((isAlly == attackable.isAlly || attackable.kind == Attackable.Kind.Prop) &&
              GetisConfuse() == false)
                continue;

            // A target's radius widens the range. With triggerRange 3 and radius 0.5, a target
            // whose center is less than 3.5 away gets the preEffect.
            if (Vector3.Distance(attackable.transform.position, initPos) < triggerRange + attackable.GetRadius()
                && preEffect)
            {
                GameObject go = (GameObject)TG.Instantiate(preEffect, attackable.transform.position, Quaternion.identity);
            }
        }

        yield return new WaitForSeconds(preEffectDelayTime);
        // Unity's == reports a destroyed GameObject as null, so the attack stops if this object
        // was destroyed during the wait.
        if (m_go == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(delayTime);

        if (m_go == null)
        {
            yield break;
        }

        foreach (Attackable attackable in Attackable.attackables)
        {
            // Only the damage pass skips inactive targets; the preEffect pass does not.
            if (!attackable.IsActiveInHierarchy())
                continue;

            if ((isAlly == attackable.isAlly || attackable.kind== Attackable.Kind.Prop) &&
                GetisConfuse()==false)
                continue;

            

            if (Vector3.Distance(attackable.transform.position, initPos) < triggerRange + attackable.GetRadius())
            {
                if (damageEffect)
                {
                    GameObject go = (GameObject)TG.Instantiate(damageEffect, attackable.transform.position,Quaternion.identity);
                    damageables = go.GetComponentsInChildren<MonsterDamageable>();
                    // Each child inherits side, damage, ratio and owner, so the spawned effect
                    // deals this spawner's damage on its behalf.
                    foreach(MonsterDamageable mda in damageables)
                    {
                        mda.isAlly = isAlly;
                        mda.damage = damage;
                        mda.damageRatio = damageRatio;
                        mda.spawnerMonster = spawnerMonster;
                        mda.monsterCustomAttack = monsterCustomAttack;
                    }
                }
                // Direct damage applies only while damageables is null or empty.
                if (damageables == null || damageables.Length == 0)
                {
                    if (isCountDamage)
                    {
                        dmgItem.Add(attackable);
                    }
                    else
                    {
                        attackInfo.attackedType = attackedType;
                        attackInfo.damageType = damageType;

                        attackable.OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);
                    }
                }
            }
        }

        if (dmgItem.Count > 0)
        {
            // The random maximum is exclusive. With three hits and two targets, each hit picks
            // index 0 or 1, so one target can take several hits. A damageCount of 0 deals no hits.
            for (int i = 0; i < nDamageCount; i++)
            {
                int randomc = UnityEngine.Random.Range(0, dmgItem.Count);
                if (dmgItem[randomc] != null)
                {
                    attackInfo.attackedType = attackedType;
                    attackInfo.damageType = damageType;

                    dmgItem[randomc].OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);
                }
            }
        }
        // The flag keeps the delayed Destroy from being scheduled more than once.
        if (!isCountingDestroy)
        {
            isCountingDestroy = true;
            if (!object.Equals(m_go, null))
                Destroy(m_go, lifeTime);
        }

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // The editor sphere shows the bare triggerRange, without the target radius that the range
        // checks add.
        Gizmos.DrawWireSphere(transform.position, triggerRange);
    }


}
