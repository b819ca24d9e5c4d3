/*
 * Raises a statue and fires a prefab when the selected player walks into the trigger, and lowers
 * the statue when they leave. Entering starts BegineStartProcess, which waits for any lowering to
 * finish, plays "StatuUp" and starts Fire; Fire spawns firePrefab at the fire point after
 * delayTime. Leaving starts ToEnd, which waits until that spawn is done before playing
 * "StatuDown". The three bool flags keep each coroutine from being started twice and let ToEnd
 * wait on Fire.
 */
using UnityEngine;
using System.Collections;

public class ChildTrigger : MonoBehaviour {

    enum TriggerState
    {
        down,
        up,
        downAning,
        upAning
    };
    Animation ani;
    Transform firePoint;
    TriggerState state = TriggerState.down;
    public float delayTime = 0f;

    public GameObject temp;
    public GameObject firePrefab;

    bool beginStartProcess = false;
    bool beginEndProcess = false;
    bool endFire = true;

    void Start()
    {
        GetComponent<Collider>().isTrigger = true;
        // The Animation is looked up among the parent's children, and the fire point sits under it
        // at Mesh/FirePoint.
        ani = transform.parent.GetComponentInChildren<Animation>();
        firePoint = ani.transform.FindChild("Mesh/FirePoint");
        if (GHGlobal.ShowDebugLog)
            Debug.Log(firePoint);
    }

    public void OnTriggerEnter(Collider other)
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("TrggerEnter" + state + isLocalPlayer(other));

        // Entries are ignored while a start is in progress or while the statue is already up.
        if (beginStartProcess == true || state == TriggerState.up || isLocalPlayer(other) == false)
            return;

        StartCoroutine(BegineStartProcess());
    }

    IEnumerator Fire(float delayTime)
    {
        endFire = false;
        yield return new WaitForSeconds(delayTime);
        temp = (GameObject)TG.Instantiate(firePrefab, firePoint.position, ani.transform.rotation);
        endFire = true;
        beginStartProcess = false;
    }

    IEnumerator BegineStartProcess()
    {
        beginStartProcess = true;
        while (state == TriggerState.downAning)
            yield return null;

        ani.Play("StatuUp");
        state = TriggerState.up;
        StartCoroutine(Fire(delayTime));
    }

    IEnumerator ToEnd()
    {
        if (GHGlobal.ShowDebugLog)
            Debug.Log("begin ToEnd");

        state = TriggerState.downAning;
        // endFire is false only during Fire's delay, so the statue stays up until the prefab has
        // been spawned.
        while (endFire == false)
        {
            yield return null;
        }
        if(GHGlobal.ShowDebugLog)
            Debug.Log("yiled End");
        ani.Play("StatuDown");
        state = TriggerState.down;
        beginEndProcess = false;
    }

    public void OnTriggerExit(Collider other)
    {

        if (GHGlobal.ShowDebugLog)
            Debug.Log(beginEndProcess);
        if (GHGlobal.ShowDebugLog)
            Debug.Log(state);

        if (beginEndProcess == true || state == TriggerState.downAning || isLocalPlayer(other) == false)
            return;
        if (GHGlobal.ShowDebugLog)
            Debug.Log("StartCoroutine(toEnd)");
        beginEndProcess = true;
        StartCoroutine(ToEnd());
    }

    bool isLocalPlayer(Collider other)
    {
        Player tempPlayer = other.gameObject.GetComponent<Player>(); ;

        // Only the currently selected player counts.
        if (tempPlayer == null || tempPlayer != Player.SelectPlayer)
        {
            return false;
        }

        return true;
    }
}
