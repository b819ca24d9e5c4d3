using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lets a spawner set a skill's hit radii and damage values without knowing its concrete type.
/// </summary>
public interface IRangeable
{
    void SetRange1(float range);

    void SetRange2(float range);

    void SetMonsterDamage(float range);

    void SetPlayerDamage(float range);
}

/// <summary>
/// Explodes once, explosionTime seconds after spawning, and hits the selected player, enemy
/// monsters and attackable props in range.
/// </summary>
public class EnemyBomb : MonoBehaviour, IRangeable, IDamageable
{
    /// <summary>
    /// Every bomb adds itself on Awake and removes itself on OnDestroy, so this list holds only
    /// live bombs.
    /// </summary>
    public static List<EnemyBomb> enemyBombs = new List<EnemyBomb>();

    private Attackable.AttackedType attackType = Attackable.AttackedType.KnockbackAttack;

    public GameObject explosionEffect;
    public float explosionTime = 1f;

    public float monsterDamage = 10f;
    public float playerDamage = 10f;

    public float moveDistance = 5f;

    public float attackDistance = 3f;
    /// <summary>
    /// The player check uses this radius, and monsters and props use attackDistance.
    /// </summary>
    public float playerAttackDistance = 1.5f;

    public bool destoryGameobject = true;

    public float stunStopTime;
    public float stunReconveryTime;
    public float stunTime;

    private bool isBombflexibleAtk = false;

    private bool Bomb_IsAlly;
    private float Bomb_damage;

    private void Awake()
    {
        enemyBombs.Add(this);
    }

    private void OnDestroy()
    {
        enemyBombs.Remove(this);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackDistance);
    }

    /// <summary>
    /// Start runs as a coroutine, so the explosion waits the full delay after the bomb is created.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(explosionTime);

        if (explosionEffect != null)
        {
            TG.Instantiate(explosionEffect, transform.position, Quaternion.identity);
        }

        Player player = Player.SelectPlayer;
        // The player's radius is added so that a hit counts from the edge of the body, not its
        // centre. For example, 1.5 + 0.5 reaches 2 units from the centre.
        if (player != null && Vector3.Distance(player.transform.position, transform.position) < playerAttackDistance + player.GetRadius())
        {
            var attackInfo = new Attackable.AttackInfo();
            attackInfo.attackPosition = transform.position;
            attackInfo.damage = playerDamage;
            attackInfo.attackedType = Attackable.AttackedType.KnockbackAttack;
            attackInfo.moveBack = moveDistance;
            attackInfo.damageRatio = 1f;
            attackInfo.skillStunStopTime = stunStopTime;
            attackInfo.skillStunRecoveryTime = stunReconveryTime;
            attackInfo.damageType = Attackable.DamageType.None;

            // After Get_AtkInfo, only a player on the other side is hit, and it takes Bomb_damage
            // instead of playerDamage.
            if (isBombflexibleAtk)
            {
                if (Bomb_IsAlly != player.isAlly)
                {
                    attackInfo.damage = Bomb_damage;
                    player.OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);
                }
            }
            else
            {
                player.OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);
            }
        }

        MonsterFSM[] monsters = NGUITools.FindActive<MonsterFSM>();

        // One option object is shared by every monster hit in this explosion.
        var monsterAttackOption = new MonsterAttackOption();
        monsterAttackOption.damage = monsterDamage;
        monsterAttackOption.attackMoveBack = moveDistance;
        monsterAttackOption.attackedType = attackType;
        monsterAttackOption.attackPosition = transform.position;
        monsterAttackOption.attacker = null;
        monsterAttackOption.customAttack = null;
        monsterAttackOption.attackDamageRatio = 1f;
        monsterAttackOption.skillStunTime = stunTime;
        monsterAttackOption.forceDamage = 0;
        monsterAttackOption.damageType = Attackable.DamageType.Explosion;

        foreach (MonsterFSM fsm in monsters)
        {
            // Without Get_AtkInfo, allied monsters are never damaged by this bomb.
            if (!isBombflexibleAtk && fsm.isAlly) continue;

            var distance = Vector3.Distance(fsm.transform.position, transform.position);
            if (distance < attackDistance + fsm.GetRadius())
            {
                if (isBombflexibleAtk)
                {
                    if (Bomb_IsAlly != fsm.isAlly)
                    {
                        // This overwrites the shared option, so every later monster in the loop
                        // also gets Bomb_damage.
                        monsterAttackOption.damage = Bomb_damage;
                        fsm.OnDamage(monsterAttackOption, true);
                    }
                }
                else
                {
                    fsm.OnDamage(monsterAttackOption, true);
                }
            }
        }

        foreach (AttackableProp attackable in AttackableProp.attackableProps)
        {
            if (attackable == null)
            {
                Debug.Log(attackable);
                continue;
            }

            var distance = Vector3.Distance(attackable.transform.position, transform.position);
            // Props use <=, while players and monsters use <, so a prop exactly on the edge is
            // still hit.
            if (distance <= attackDistance + attackable.GetRadius())
            {
                attackable.OnDamge(monsterDamage, transform.position);
            }
        }
        
        if (destoryGameobject)
        {
            // Destroys the whole hierarchy from the root, not just this child object.
            GameObject.Destroy(transform.root.gameObject);
        }
    }

    public void SetRange1(float range) { attackDistance = range; }

    public void SetRange2(float range) { playerAttackDistance = range; }

    public void SetMonsterDamage(float range) { monsterDamage = range; }

    public void SetPlayerDamage(float range) { playerDamage = range; }

    /// <summary>
    /// Switches the bomb to side-aware damage. A ratio of 0 means the damage is used unscaled, so
    /// 20 with ratio 1.5 gives 30, and 20 with ratio 0 gives 20.
    /// </summary>
    public void Get_AtkInfo(bool isBoolen, float fDamage, float fDMGratio)
    {
        isBombflexibleAtk = true;
        Bomb_IsAlly = isBoolen;

        if (fDMGratio != 0)
            Bomb_damage = fDamage * fDMGratio;
        else
            Bomb_damage = fDamage;
    }
}
