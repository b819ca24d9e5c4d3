using UnityEngine;
using System;

/// <summary>
/// Damages the monster whose root owns the collider with a random amount, credited to the owning
/// player.
/// </summary>
public class MeleeAttack : MonoBehaviour
{
    private Player formPlayer;

    private Vector3 attackPosition;

    public float stunTime = 0f;

    public Attackable.DamageOption damageOption;

    public float minDamage = 1f;
    public float maxDamage = 3f;

    public float attackMoveBack = 1f;

    public float attackStartDelay = 0.2f;
    public float attackDelay = 0.2f;

    public Attackable.AttackedType attackMoveFly = Attackable.AttackedType.DefaultAttack;
    
    public float attackedObjectRatate = 0.3f;

    public Color damageTargetColor = Color.red;
    public float damageTargetColorDelaytime = 1.0f;

	void Start ()
    {
        // The position is taken once at Start from the parent, so knockback comes from where the
        // attack began.
        attackPosition = transform.parent.transform.position;
        // Needs a Player on the root. It is used below for the attacker and for currentUseAttack.
        formPlayer = transform.root.GetComponent<Player>();
    }

    void OnSendDamage(Collider other)
    {
        MonsterFSM monster = other.transform.root.GetComponent<MonsterFSM>();
        if (monster)
        {
            MonsterAttackOption attackOption = new MonsterAttackOption();
            // The float overload of Random.Range returns a value between minDamage and maxDamage
            // inclusive.
            attackOption.damage = UnityEngine.Random.Range(minDamage, maxDamage);
            attackOption.attackMoveBack = attackMoveBack;
            attackOption.attackedType = attackMoveFly;
            attackOption.attackPosition = attackPosition;
            attackOption.attacker = formPlayer;
            attackOption.customAttack = formPlayer.playerAttackBase.currentUseAttack;
            attackOption.attackDamageRatio = 1f;
            attackOption.skillStunTime = stunTime;
            attackOption.forceDamage = 0;
            attackOption.damageType = Attackable.DamageType.RangeAttack;
            attackOption.damageOption = damageOption;

            // Gives the target a small random twist of up to ±attackedObjectRatate as hit
            // feedback.
            monster.transform.RotateAroundLocal(Vector3.up, UnityEngine.Random.Range(-attackedObjectRatate, attackedObjectRatate));

            monster.OnDamage(attackOption, true);
            return;
        }
    }
}
