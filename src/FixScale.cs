/*
 * Removes this component as soon as it wakes, so it has no further effect.
 */
using System;
using UnityEngine;

public class FixScale : MonoBehaviour
{
    private void Awake()
    {
        UnityEngine.Object.Destroy(this);
    }
}
