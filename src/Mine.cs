using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A trigger mine that explodes when a Goblin-tagged object touches it, or when lifeTime runs out.
/// </summary>
[RequireComponent(typeof (SphereCollider))]
public class Mine : Damageable
{
    public float lifeTime = 3f;
    public float startActiveTime = 0.2f;

    void Start()
    {
        // Forced to a trigger so that OnTriggerEnter fires and the mine does not block movement.
        GetComponent<Collider>().isTrigger = true;
        StartCoroutine(ActiveCollider(startActiveTime));
        StartCoroutine(EndExolosion(lifeTime));
    }

    public void OnTriggerEnter(Collider other)
    {
        OnTrigger(other);
    }

    private void OnTrigger(Collider other)
    {
        if (other.transform.root.tag == "Goblin")
        {
            OnExplosion();
        }
    }

    /// <summary>
    /// The collider is off for the first startActiveTime seconds, so the mine cannot go off on
    /// something it spawned on top of. A value of 0 or less arms it at once.
    /// </summary>
    IEnumerator ActiveCollider(float startActiveTime)
    {
        if(startActiveTime > 0)
        {
            GetComponent<Collider>().enabled = false;

            yield return new WaitForSeconds(startActiveTime);

            GetComponent<Collider>().enabled = true;
        }
    }

    IEnumerator EndExolosion(float delayedTime)
    {
        yield return new WaitForSeconds(delayedTime);

        OnExplosion();
    }

    /// <summary>
    /// Each path that calls this ends by destroying the mine.
    /// </summary>
    void OnExplosion()
    {
        OnDamage();

        if(destroyEffect)
            TG.Instantiate(destroyEffect, transform.position, transform.rotation);

        Destroy(gameObject);
    }
}
