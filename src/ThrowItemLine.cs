/*
 * Fires a usable item straight ahead at a fixed speed and damages goblins and props it touches.
 * OnStart turns it toward the cursor, Update moves it, and each trigger hit runs OnExplosion,
 * which damages the struck monster or prop and then widens the sphere collider to damageRadius so
 * later triggers can reach targets around the impact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThrowItemLine : UseableItem
{
    public float lifeTime = 5.0f;
    public float speed = 15.0f;
    public float damage = 10.0f;
    public float moveBackDistance = 0.2f;
    public float damageRadius = 6.0f;
    public bool dontDestroyAttack = false;
    public Attackable.AttackedType attackedType = Attackable.AttackedType.DefaultAttack;
    public GameObject explosionEffect;
    private bool firstHit = false;
    public float stunTime;
    public float destoryDelayTime;

    protected override void OnStart()
    {
        base.OnStart();
        // This caps the flight: at speed 15 and lifeTime 5 the item travels at most 75 units.
        Destroy(gameObject, lifeTime);

        if (!fromPlayer)
        {
            Debug.Log("fromPlayer is Null");
            return;
        }

        Vector3 mousePoint;
        GetmousePoint(out mousePoint);
        // The cursor point is moved to the item's own height so the flight stays level.
        mousePoint.y = transform.position.y;
        transform.LookAt(mousePoint);
    }

    void Update()
    {
        transform.position = transform.position + transform.forward * speed * Time.deltaTime;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.tag == "Goblin" ||
            other.tag == "Prop")
        {
            OnExplosion(other);
        }
    }

    void OnExplosion(Collider other)
    {
        MonsterFSM monsterFSM = other.transform.root.GetComponent<MonsterFSM>();

        if (monsterFSM)
        {
            MonsterAttackOption option = new MonsterAttackOption();
            option.damage = damage;
            option.attackMoveBack = moveBackDistance;
            option.attackedType = this.attackedType;
            option.attackPosition = transform.position;
            option.attacker = fromPlayer;
            option.customAttack = null;
            option.attackDamageRatio = 1.0f;
            option.skillStunTime = stunTime;
            option.forceDamage = 0;
            option.damageType = Attackable.DamageType.RangeAttack;

            monsterFSM.OnDamage(option, true);
        }

        var attackableProp = other.GetComponent<AttackableProp>();
        if (attackableProp)
        {
            attackableProp.OnDamge(damage, transform.position);
        }

        // firstHit keeps the effect to one spawn, 1 unit ahead, even when several colliders
        // trigger.
        if (!firstHit)
        {
            firstHit = true;
            if (explosionEffect)
            {
                TG.Instantiate(explosionEffect, transform.position + transform.forward * 1.0f, transform.rotation);
            }
        }

        ((SphereCollider)GetComponent<Collider>()).radius = damageRadius;

        // Each hit schedules another delayed Destroy unless dontDestroyAttack is set, in which
        // case only the lifeTime destroy from OnStart removes the item.
        if (!dontDestroyAttack)
        {
            Destroy(gameObject, destoryDelayTime);
        }
    }

    /// <summary>
    /// Waits delayTime seconds, then turns the collider back on if one is still attached.
    /// </summary>
    private IEnumerator EnableCollider(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = true;
        }
    }
}
