/*
 * Every frame, overwrites the local rotation with fixedRotation, undoing any other rotation
 * applied to it.
 */
using UnityEngine;

public class FixedObjectRotation : MonoBehaviour
{
    public Vector3 fixedRotation;

    private void Update()
    {
        base.transform.localEulerAngles = this.fixedRotation;
    }
}
