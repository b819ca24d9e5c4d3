/*
 * Snaps this object onto the target's world position every frame.
 */
using UnityEngine;

public class FollowMonster : MonoBehaviour
{
    [HideInInspector]
    public GameObject target;

    private void Start()
    {
    }

    private void Update()
    {
        // Unity treats a destroyed object as false here too, so the object stays put once its
        // target is gone.
        if (this.target)
        {
            base.transform.position = this.target.transform.position;
        }
    }
}
