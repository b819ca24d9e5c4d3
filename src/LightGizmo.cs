using UnityEngine;

public class LightGizmo : MonoBehaviour
{
    /// <summary>
    /// Editor-only: draws the light's range as a wire sphere in its color.
    /// </summary>
    void OnDrawGizmos()
    {
        if (GetComponent<Light>() != null)
        {
            // ... then mark it with a wireframe sphere.
            Gizmos.color = GetComponent<Light>().color; // color it the same as the light itself.
            Gizmos.DrawWireSphere(transform.position, GetComponent<Light>().range);
        }
    }
}
