using UnityEngine;
using System.Collections;

/// <summary>
/// A mine the player sets off with a left click, or that goes off by itself just before lifeTime
/// ends.
/// </summary>
public class MineControllable : GHObject
{
    public GameObject explosionSound;
    public GameObject explosion;

    private bool firstExplosion;
    private Player player;

    public float lifeTime = 10f;
    public bool startOnDamage = false;

    public float damage = 80f;
    public float damageRadius = 5f;

    public float moveBackDistance = 1f;
    public float stunTime = 0f;

    private bool on = false;

    void Start()
    {
        player = Player.SelectPlayer;
        if (startOnDamage)
        {
            ((SphereCollider)GetComponent<Collider>()).radius = damageRadius;
        }

        // Fires 0.1 s before the Destroy below, so the explosion happens while the object still
        // exists. For example, a 10 s life explodes at 9.9 s.
        StartCoroutine(EndExolosion(lifeTime - 0.1f));

        Destroy(gameObject, lifeTime);
    }

    public void OnTriggerEnter(Collider other)
    {
        OnTrigger(other);
    }

    /// <summary>
    /// The stay callback also runs the damage path, so monsters already inside the sphere when it
    /// grows are hit.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        OnTrigger(other);
    }

    private void OnTrigger(Collider other)
    {
        // Contact does nothing until `on` is set by a click or by the timed explosion.
        if (!on) return;

        if (other.transform.root.tag == "Goblin")
        {
            MonsterFSM monster = other.transform.root.GetComponent<MonsterFSM>();
            if (monster)
            {
                MonsterAttackOption attackOption = new MonsterAttackOption();
                attackOption.damage = damage;
                attackOption.attackMoveBack = moveBackDistance;
                attackOption.attackedType = Attackable.AttackedType.KnockbackAttack;
                attackOption.attackPosition = transform.position;
                attackOption.attacker = player;
                attackOption.customAttack = null;
                attackOption.attackDamageRatio = 1f;
                attackOption.skillStunTime = stunTime;
                attackOption.forceDamage = 0;
                attackOption.damageType = Attackable.DamageType.Explosion;
                monster.OnDamage(attackOption, true);
            }

            // The effect and sound are spawned only once, even if several monsters are hit.
            if (firstExplosion==false)
            {
                Fire();
            }

            
            // The 0.1 s delay leaves a few physics steps for the enlarged trigger to reach other
            // monsters.
            Destroy(gameObject, 0.1f);
        }
    }

    void Fire()
    {
        firstExplosion = true;
        ((SphereCollider)GetComponent<Collider>()).radius = damageRadius;

        TG.Instantiate(explosion, transform.position, transform.rotation);

        Object soundObject = TG.Instantiate(explosionSound, transform.position, transform.rotation);
        // The sound object is removed after 3 s, independent of the mine's own lifetime.
        Destroy(soundObject, 3f);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Arming happens before Fire, so trigger events in the next steps deal damage.
            on = true;
            Fire();
            
            Destroy(gameObject, 0.1f);
        }
    }

    IEnumerator EndExolosion(float delayedTime)
    {
        yield return new WaitForSeconds(delayedTime);

        on = true;

        if (firstExplosion == false)
        {
            firstExplosion = true;
            ((SphereCollider)GetComponent<Collider>()).radius = damageRadius;

            TG.Instantiate(explosion, transform.position, transform.rotation);

            Object explosionSoundObject = TG.Instantiate(explosionSound, transform.position, transform.rotation);
            Destroy(explosionSoundObject, 3f);
        }

    }
}
