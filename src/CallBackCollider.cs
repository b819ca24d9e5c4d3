/*
 * Forwards trigger-enter events to an assignable callback, so other code can react to this
 * collider without its own component.
 */
using System;
using UnityEngine;

public class CallBackCollider : MonoBehaviour
{
    public enum TriggerType
    {
        TriggerEnter,
    }

    public TriggerType triggerType = TriggerType.TriggerEnter;

    public System.Action<Collider> fn;

    public void OnTriggerEnter(Collider otherCollider)
    {
        if(fn != null)
            fn(otherCollider);
    }
}
