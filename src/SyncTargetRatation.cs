/*
 * Each frame, keeps this object at its starting distance directly behind the target along the
 * target's forward axis. A Warrior target's rotation is copied, an Archer target is looked at, and
 * for other classes the rotation is left unchanged.
 */
using UnityEngine;

public class SyncTargetRatation : MonoBehaviour
{
    public Transform target;
    Player TargetPlayer;
    float originalDistance;

    void Start()
    {
        originalDistance = Vector3.Distance(transform.position, target.position);
        TargetPlayer = target.GetComponent<Player>();
    }

    void Update()
    {
        transform.position = target.position - (target.forward * originalDistance);

        switch ( TargetPlayer.classType )
        {
            case Server.ClassType.PC_Warrior:
                transform.rotation = target.transform.rotation;
                break;

            case Server.ClassType.PC_Archer:
                transform.LookAt(target);
                break;

        }


    }
}
