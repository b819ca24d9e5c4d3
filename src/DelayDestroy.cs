/*
 * Waits destroyTime seconds, spawns destroyEffect at the object's position and rotation if one is
 * set, then destroys the object. After SetPoolObject has been called it deactivates the object
 * instead, so the object can be reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DelayDestroy : MonoBehaviour
{
    public float destroyTime = 0.0f;
    public GameObject destroyEffect;
    private bool usePoolObject = false;


    // Use this for initialization
    void Start()
    {
        // Start and OnEnable each start the timer in only one mode. An unpooled object therefore
        // times out once, and a pooled one restarts its timer on every enable.
        if (!usePoolObject)
            StartCoroutine(DelayDestoryCo());
    }

    void OnEnable()
    {
        if (usePoolObject)
            StartCoroutine(DelayDestoryCo());

    }

    IEnumerator DelayDestoryCo()
    {
        yield return new WaitForSeconds(destroyTime);
        if (destroyEffect != null)
        {
            TG.Instantiate(destroyEffect, transform.position, transform.rotation);
        }
        if (!usePoolObject)
            Destroy(gameObject);
        else
            gameObject.SetActive(false);
    }

    internal void SetPoolObject()
    {
        usePoolObject = true;
    }
}
