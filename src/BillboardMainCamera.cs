/*
 * Each LateUpdate puts this object height units above target. Once target is unset or destroyed,
 * it destroys itself.
 */
using UnityEngine;

public class BillboardMainCamera : MonoBehaviour
{
    public Transform target;

    public float height = 0.5f;

    void Start()
    {

    }

    void LateUpdate()
    {
        if (target)
        {
            Vector3 pos = target.position;
            pos.y += height;
            transform.position = pos;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
