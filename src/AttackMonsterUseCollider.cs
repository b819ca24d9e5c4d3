/*
 * Area hit that stays harmless for delayTime, then damages monsters and props it touches through
 * trigger events. A hit on an object whose root is tagged Goblin, or on an object tagged Prop,
 * damages the MonsterFSM on the root and the AttackableProp on the collider itself. It also spawns
 * the explosion effect on the first hit only, grows the sphere to damageRadius, and schedules
 * destruction unless dontDestroyAttack is set.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))]
public class AttackMonsterUseCollider : MonoBehaviour
{
    public bool dontDestroyAttack;
    public float damage = 10.0f;
    public float delayTime = 0.2f;
    public float moveBackDistance = 0.2f;
    public float damageRadius = 6.0f;
    public GameObject explosionEffect;
    public Attackable.AttackedType attackType = Attackable.AttackedType.DefaultAttack;


    private bool firstHit = false;

    public float stunTime = 0.0f;

    public float destoryDelayTime = 0.0f;

	// Use this for initialization
	void Start ()
    {
        GetComponent<Collider>().enabled = false;
        // Gravity is off, so the body stays where it was spawned while still producing trigger
        // events.
        GetComponent<Rigidbody>().useGravity = false;
        StartCoroutine(EnableCollider(delayTime));
	}

    public void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.tag == "Goblin" || other.tag == "Prop")
        {
            var monsterFSM = other.transform.root.GetComponent<MonsterFSM>();

            if (monsterFSM)
            {
                var attackOption = new MonsterAttackOption();
                attackOption.damage = damage;
                attackOption.attackMoveBack = moveBackDistance;
                attackOption.attackedType = attackType;
                attackOption.attackPosition = transform.position;
                attackOption.attacker = null;
                attackOption.customAttack = null;
                attackOption.attackDamageRatio = 1;
                attackOption.skillStunTime = stunTime;
                attackOption.forceDamage = 0;
                attackOption.damageType = Attackable.DamageType.None;

                monsterFSM.OnDamage(attackOption, true);

            }

            var propFSM = other.GetComponent<AttackableProp>();
            if (propFSM)
            {
                propFSM.OnDamge(damage, transform.position);
            }

            // firstHit limits the explosion to one per object, even when several colliders enter.
            if (!firstHit)
            {
                firstHit = true;
                
                if (explosionEffect)
                {
                    TG.Instantiate(explosionEffect, transform.position + transform.forward * 1, transform.rotation);
                }
            }

            ((SphereCollider)GetComponent<Collider>()).radius = damageRadius;

            // With destoryDelayTime 0 the object is removed at the end of the frame; a larger
            // delay leaves time for targets inside the grown sphere to be hit as well.
            if (false == dontDestroyAttack)
            {
                Destroy(gameObject, destoryDelayTime);
            }
        }
    }

    /// <summary>
    /// Turns damage on after the delay; until then the disabled collider produces no hits.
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
