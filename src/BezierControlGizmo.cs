/*
 * Editor gizmo: a yellow sphere of radius 0.5 and a five-unit line along local up.
 */
using UnityEngine;

public class BezierControlGizmo : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.5f);
        Gizmos.DrawLine(transform.position, transform.position + transform.up * 5.0f);
    }
}
