/*
 * Once at start, turns the object so its up axis points along world forward (+z).
 */
using UnityEngine;

public class FixLookUp : MonoBehaviour
{
    private void Start()
    {
        base.transform.up = Vector3.forward;
    }
}
