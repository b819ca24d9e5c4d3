/*
 * Spawns one chicken prefab at this object's position the first time any collider enters its
 * sphere trigger, then disables itself so it cannot fire again.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ChickenSpawner : MonoBehaviour {
    public GameObject chicken;
    public float radius = 3.0f;
    bool spawned =false;
    SphereCollider sphereCollider;

	// Use this for initialization
	void Start () {
        // Forced into trigger mode so that entering it raises OnTriggerEnter.
        GetComponent<Collider>().isTrigger = true;
        sphereCollider = GetComponent<SphereCollider>();
	}


    void OnTriggerEnter()
    {
        if (spawned)
            return;

        if (chicken == null)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("chicken is null");
            return;
        }
        TG.Instantiate(chicken, transform.position, Quaternion.identity);
        spawned = true;
        gameObject.SetActive(false);
    }

    void OnDrawGizmos()
    {
        if ( sphereCollider )
        {
            Gizmos.color = Color.red;
            // The gizmo shows the collider's radius, not the radius field. sphereCollider is set
            // in Start, so nothing is drawn before play.
            Gizmos.DrawWireSphere(transform.position, sphereCollider.radius);
        }
    }
}
