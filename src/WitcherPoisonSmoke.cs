using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A poison cloud that slows the selected player at once and then poisons them every damageInterval
/// seconds while they are in range.
/// </summary>
public class WitcherPoisonSmoke : MonoBehaviour
{
    public Player player;

    public float lifeTime = 5f;
    public float damageInterval = 2f;
    public float attackRange = 5f;
    public float stunStopTime;
    public float stunReconveryTime;

    private float attackedSpeed = 0.5f;
    private float startAttackTime = 1f;

    void Start()
    {
        // Needs a selected player. Only that player is ever hit or slowed.
        player = Player.SelectPlayer;
        float distance = Vector3.Distance(player.transform.position, transform.position);

        if (distance < attackRange + player.GetRadius())
        {
            float attackedSpeedMaintainTime = 1f;
            // Each slow halves speed for 1 s. With damageInterval at 2 s, the slow ends between
            // ticks.
            StartCoroutine(player.moveControll.SetAttackedSpeedRatio(attackedSpeed, attackedSpeedMaintainTime));
        }

        StartCoroutine(PeriodicallyAttack());

        Destroy(gameObject, lifeTime);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
    }

    IEnumerator PeriodicallyAttack()
    {
        float distance = Vector3.Distance(player.transform.position, transform.position);

        // The first damage comes 1 s after spawning. After that it repeats every 2 s until the
        // object is destroyed at lifeTime.
        yield return new WaitForSeconds(startAttackTime);

        while (true)
        {
            distance = Vector3.Distance(player.transform.position, transform.position);
            if (distance < attackRange + player.GetRadius())
            {
                var attackInfo = new Attackable.AttackInfo();
                attackInfo.attackPosition = transform.position;
                // The damage of 5 is fixed and cannot be set in the inspector.
                attackInfo.damage = 5f;
                attackInfo.attackedType = Attackable.AttackedType.DefaultAttack;
                attackInfo.damageOption = Attackable.DamageOption.None;
                attackInfo.moveBack = 0f;
                attackInfo.damageRatio = 1f;
                attackInfo.skillStunStopTime = stunStopTime;
                attackInfo.skillStunRecoveryTime = stunReconveryTime;
                attackInfo.damageType = Attackable.DamageType.PosionAttack;

                player.OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);

                float attackedSpeedMaintainTime = 1f;
                StartCoroutine(player.moveControll.SetAttackedSpeedRatio(attackedSpeed, attackedSpeedMaintainTime));
            }

            yield return new WaitForSeconds(damageInterval);
        }
    }
}
