/*
 * Flickers the Light on the same object. Each loop sets a random intensity between minIntensity
 * and maxIntensity, then waits a random time from 0 up to changeTimeInstensity, by default 0 to
 * 0.26 s. The loop runs forever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lightRandomIntensity : MonoBehaviour
{
    // VARIABLE
    Light myLIght;

    float changeIntensity;
    public float minIntensity = 2.0f;
    public float maxIntensity = 4.0f;
    public float changeTimeInstensity = 0.26f;

    void Start()
    {
        myLIght      = transform.GetComponent<Light>();

        StartCoroutine(ChangeLightPropertie());
    }

    // LOOP
    IEnumerator ChangeLightPropertie()
    {
        while (true)
        {
            changeIntensity = Random.Range(minIntensity, maxIntensity);
            myLIght.intensity    = changeIntensity;

            float changeTime = changeTimeInstensity*Random.value;

            yield return new WaitForSeconds(changeTime);
        }
    }
}
