using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A weapon trigger that hits on entry and then keeps hitting everything listed as inside it every
/// triggerdmgtime seconds.
/// </summary>
public class MeleeWeapon : MonoBehaviour
{
    public delegate void FunctionPointer(Collider other);

    /// <summary>
    /// This list is static, so all weapons share it; a weapon's stay tick hits only the listed
    /// colliders that are inside that weapon.
    /// </summary>
    public static List<Collider> meleeTriggerStayList = new List<Collider>();

    private HashSet<Collider> touchingColliders = new HashSet<Collider>();

    private Player player;

    float boxDefaultSizeY;
    float boxDefaultCenterY;

    /// <summary>
    /// A per-weapon time gate. It starts at 0.30, so stay hits are held back until 0.3 s of game
    /// time has passed.
    /// </summary>
    float nextEnableTime = 0.30f;
    float triggerdmgtime = 0.25f;

    void Start()
    {
        player = transform.root.GetComponent<Player>();
    }

    /// <summary>
    /// Stretches the box along Y by wantAddRange and shifts its centre by half, so only the far end
    /// grows. For example, a size of 1 plus 2 gives a size of 3 and a centre moved 1.
    /// </summary>
    public void AddColliderSize(float wantAddRange)
    {
        BoxCollider boxCollider;
        boxCollider = (BoxCollider)this.GetComponent<Collider>();

        Vector3 temp = boxCollider.size;
        temp.y = boxDefaultSizeY + wantAddRange;
        boxCollider.size = temp;

        float wantPos = wantAddRange / 2;

        Vector3 centerPos = boxCollider.center;
        centerPos.y = boxDefaultCenterY + wantPos;
        boxCollider.center = centerPos;
    }

    /// <summary>
    /// Must run before AddColliderSize, otherwise the defaults stay 0.
    /// </summary>
    public void GetInitBoxColliderInfo()
    {
        BoxCollider boxCollider;
        boxCollider = (BoxCollider)this.GetComponent<Collider>();

        if (boxCollider != null)
        {
            boxDefaultCenterY = boxCollider.center.y;
            boxDefaultSizeY = boxCollider.size.y;
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // Entry hits happen only while the player has an active skill.
        if (player == null || player.currentSkill == null) return;
        if (other.tag == TagKind.Goblin || other.tag == TagKind.Prop)
        {
            DefaultMeleeAttack(other);

            // The Contains check keeps a collider from being added twice, so it is hit only once
            // per tick.
            if (meleeTriggerStayList.Contains(other) == false)
                meleeTriggerStayList.Add(other);
            touchingColliders.Add(other);
        }
    }

    void OnDisable()
    {
        touchingColliders.Clear();
    }

    public void OnTriggerExit(Collider other)
    {
        touchingColliders.Remove(other);
        if (meleeTriggerStayList.Contains(other))
            meleeTriggerStayList.Remove(other);
    }

    /// <summary>
    /// Call this when a target dies, so the stay tick no longer refers to it.
    /// </summary>
    public void DeleteMeleeTriggerStayList(Attackable _attackable)
    {
        if (meleeTriggerStayList.Contains(_attackable.GetComponent<Collider>()))
            meleeTriggerStayList.Remove(_attackable.GetComponent<Collider>());
    }

    public void OnTriggerStay(Collider other)
    {
        if (other.tag == TagKind.Goblin || other.tag == TagKind.Prop)
            touchingColliders.Add(other);
        if (meleeTriggerStayList.Contains(other))
            SetStayDamage(other);
        else if (other.tag == TagKind.Goblin || other.tag == TagKind.Prop)
            meleeTriggerStayList.Add(other);
    }

    private void SetStayDamage(Collider other)
    {
        // Whichever stay callback passes this gate hits every listed collider inside this weapon, not just `other`.
        if (nextEnableTime > Time.time) return;
        nextEnableTime = Time.time + triggerdmgtime;

        if (meleeTriggerStayList.Count > 0)
        {
            for (int i = 0; i < meleeTriggerStayList.Count; i++)
            {
                // Destroyed colliders compare equal to null in Unity, so they are skipped.
                if (meleeTriggerStayList[i] != null && touchingColliders.Contains(meleeTriggerStayList[i]))
                    DefaultMeleeAttack(meleeTriggerStayList[i].GetComponent<Collider>());
            }
        }
    }

    private void DefaultMeleeAttack(Collider other)
    {
        if (player == null || player.playerAttackBase == null || player.playerAttackBase.currentUseAttack == null) return;

        // For such attacks a prop takes the scaled damage directly and never goes down the monster
        // path.
        if (player.playerAttackBase.currentUseAttack.propOnlyRealColliding == true) // enable prop collider only trigger
        {
            AttackableProp targetProp = other.GetComponent<AttackableProp>();
            if (targetProp)
            {
               // The effect is spawned only when the prop reports that the hit landed.
               if (targetProp.OnDamge(player.AttackDamage * player.playerAttackBase.currentUseAttack.physicalDamageRatio, other.ClosestPointOnBounds(transform.position), player, player.currentSkill) == true)
               {
                   InstantiateSwordAttackEffect(other);
               }
                
                return;
            }
        }
        
        MonsterFSM monster = other.transform.root.GetComponent<MonsterFSM>();

        if (monster)
        {

            MonsterAttackOption attackOption = new MonsterAttackOption();
            attackOption.damage = player.AttackDamage;
            attackOption.attackMoveBack = player.attackMoveBack;
            attackOption.attackedType = player.attackMoveFly;
            attackOption.damageOption = player.damageOption;
            attackOption.attackPosition = transform.position;
            attackOption.attacker = player;
            attackOption.customAttack = player.playerAttackBase.currentUseAttack;
            attackOption.attackDamageRatio = player.playerAttackBase.currentUseAttack.physicalDamageRatio;
            attackOption.skillStunTime = player.stunTime;
            attackOption.skillStunRecoveryTime = player.stunRecoveryTime;
            attackOption.forceDamage = 0;
            attackOption.damageType = Attackable.DamageType.None;

            // The player's added elemental damage and type ride along with the physical hit.
            attackOption.SetElementalDamage(player.GetAddedElementalDamage());
            attackOption.SetElementalDamageType(player.GetAddedElemantalType());

            monster.OnDamage(attackOption, true);

            InstantiateSwordAttackEffect(other);
            return;
        }
    }

    private void InstantiateSwordAttackEffect(Collider other)
    {
        player.InstantiateSwordAttackEffect(other);
    }
}
