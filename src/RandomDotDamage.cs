/*
 * Damage-over-time area that waits beginDamageTime, scales realDamageRatio down to a per-tick
 * share, and then starts a separate damage loop for each enemy monster and attackable prop in
 * range. Each loop waits a random start delay and then hits its target at jittered intervals while
 * the target stays in range, until the attackDuration timer sets endAttack. Monsters that enter
 * the trigger after that first sweep are picked up by OnTriggerEnter.
 */
using UnityEngine;
using System.Collections;

public class RandomDotDamage : Damageable {

    private bool endAttack = false;
    private bool damageStarted = false;

    public float randomStartTime = 0.5f;
    public float attackDuration = 2f;
    public float ticTime = 0.5f;
    public float randomTicTime = 0.2f;

    /// <summary>
    /// Empty override, so nothing runs at this base hook.
    /// </summary>
    protected override void ProcessLog()
    {
        ;
    }

    protected override IEnumerator BeginDamage()
    {
        if( beginDamageTime > 0 )
            yield return new WaitForSeconds(beginDamageTime);
        
        OnRandomDamage();
    }
    IEnumerator EndTimer()
    {
        yield return new WaitForSeconds(attackDuration);
        endAttack = true;
    }
    protected void OnRandomDamage()
    {
        if (GHGlobal.ShowDebugLog == true)
            Debug.Log("On random dageme");
        StartCoroutine(EndTimer());
        // Spreads the ratio over the ticks; with ticTime 0.5 and attackDuration 2 each tick gets a
        // quarter, so about four ticks add up to the full ratio.
        realDamageRatio = realDamageRatio * ticTime / attackDuration;
        // Enables OnTriggerEnter; monsters entering before this point are ignored there.
        damageStarted = true;
        foreach (MonsterFSM monster in MonsterFSM.monsters)
        {
            // Targets on the same side as this damage are skipped.
            if (monster.isAlly == isAlly)
                continue;

            if (IsInDamageRange(monster) == true)
            {
                StartCoroutine(StartDotDamage(monster));
            }
        }

        foreach(AttackableProp attackable in AttackableProp.attackableProps)
        {
            if (attackable.isAlly == isAlly)
                continue;

            if (IsInDamageRange(attackable) == true)
            {
                StartCoroutine(StartDotDamage(attackable));
            }
        }
    }



    IEnumerator StartDotDamage(MonsterFSM monster)
    {
        // Staggers the first hit on each target by between 0 and randomStartTime seconds.
        float randomWaitTime = Random.Range(0, randomStartTime);
        if( randomWaitTime > 0)
            yield return new WaitForSeconds(randomWaitTime);
        

        // The option is built once and reused for every tick on this target.
        MonsterAttackOption attackOption = new MonsterAttackOption();
        attackOption.damage = damage;
        attackOption.attackMoveBack = targetMoveBack;
        attackOption.attackedType = attackType;

        attackOption.attackPosition = transform.position;
        attackOption.attacker = makePlayer;
        attackOption.customAttack = currentUseAttack;
        attackOption.attackDamageRatio = realDamageRatio;

        attackOption.skillStunTime = stunTime;
        attackOption.skillStunRecoveryTime = stunRecoveryTime;
        attackOption.forceDamage = 0;

        attackOption.damageType = this.damageType;
        attackOption.damageOption = this.damageOption;

		if (skillFixedDamage > 0)
			attackOption.SetFixedDamage (skillFixedDamage);

        if (damageableElement != Attackable.MonsterElement.None)
        {
            attackOption.SetuseAttackElement(true);
            attackOption.SetattackElement(damageableElement);
        }
        attackOption.SetElementalDamage(elementalDoubleDamage);
        attackOption.SetElementalDamageType(elementalDoubleDamageType);

        // Stops when the monster is destroyed or the duration ends; ticks while it is out of range
        // deal nothing but keep the loop going, so a monster that comes back is hit again.
        while( monster != null && endAttack == false )
        {
            if (IsInDamageRange(monster) == true)
            {
                monster.OnDamage(attackOption, true);
            }
            // With ticTime 0.5 and randomTicTime 0.2, the next tick comes 0.3 to 0.7 seconds
            // later.
            yield return new WaitForSeconds(ticTime + Random.Range(-randomTicTime, randomTicTime));
        }
    }

    IEnumerator StartDotDamage(AttackableProp attackable)
    {
        float randomWaitTime = Random.Range(0, randomStartTime);
        if (randomWaitTime > 0)
            yield return new WaitForSeconds(randomWaitTime);

        // Props stop taking hits once their HP reaches zero, as well as when the duration ends.
        while (attackable.HP > 0 && endAttack == false)
        {
            if (attackable != null)
            {
                if (attackable != null && IsInDamageRange(attackable) == true)
                {
                    attackable.OnDamge(damage, transform.position, realDamageRatio);
                }
                yield return new WaitForSeconds(ticTime + Random.Range(-randomTicTime, randomTicTime));
                // The prop may be destroyed during the wait, so it is checked before HP is read
                // again.
                if (attackable == null)
                    yield break;
                if (attackable.transform == null)
                    yield break;
            }
            else
            {
                yield break;
            }

        }
    }


    /// <summary>
    /// Monsters entering after the initial sweep get their own damage loop; one entering before it
    /// is left to the sweep.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (damageStarted == false)
            return;

        // Only objects whose root is tagged Goblin are treated as monsters.
        if (other.transform.root.tag == "Goblin")
        {
            MonsterFSM monsterFSM = other.transform.root.GetComponent<MonsterFSM>();

            if (monsterFSM == null)
                return;

            // 실제로 범위에 있는지 판단 하기 위해 체크
            if (IsInDamageRange(monsterFSM) == true)
            {
                // 몬스터가 아군이면 그냥 리턴
                if (monsterFSM.isAlly == isAlly)
                    return;

                StartCoroutine(StartDotDamage(monsterFSM));
            }
        }
    }

}
