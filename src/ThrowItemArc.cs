/*
 * Flies a usable item along a gravity arc, aiming at the cursor on the ground plane unless a
 * target was given, and bursts on landing or on touching a goblin or prop. OnStart fixes the
 * target and launch velocity once; Update then recomputes the position from elapsed time each
 * frame.
 */
using UnityEngine;

public class ThrowItemArc : UseableItem
{
    private Vector3 moveToPoint;
    private Vector3 startPoint;
    private Vector3 moveVector;
    private float moveStartTime;
    private bool isInitMoveToPosition = false;

    public GameObject explosionEffect;
    public float gravity = 9.8f;
    public float moveTime = 1.0f;
    public float maximumThrowDistance = 8.0f;
    public int passableMask = 1;
    public float navMeshMaxDistance = 0.3f;

    public void InitMoveToPoint(Vector3 toPosition)
    {
        isInitMoveToPosition = true;
        moveToPoint = toPosition;
    }

    protected override void OnStart()
    {
        base.OnStart();
        // InitMoveToPoint has to run before this start hook, or its target is replaced by the
        // cursor point.
        if (!isInitMoveToPosition)
        {
            GetmousePoint(out moveToPoint);
        }

        transform.LookAt(moveToPoint);

        if (Vector3.Distance(transform.position, moveToPoint) > maximumThrowDistance)
        {
            moveToPoint = transform.position + transform.forward * maximumThrowDistance;
        }

        startPoint = transform.position;
        moveStartTime = Time.time;


        moveVector.x = (moveToPoint.x - startPoint.x) / moveTime;
        moveVector.y = (moveToPoint.y - startPoint.y + 0.5f * gravity * moveTime * moveTime) / moveTime;
        moveVector.z = (moveToPoint.z - startPoint.z) / moveTime;
    }

    void Update()
    {
        if (GHGlobal.TimeScale == 0.0f) return;

        Vector3 position = transform.position;
        float moveDeltatime = Time.time - moveStartTime;
        position.x = startPoint.x + moveVector.x * moveDeltatime;
        position.y = startPoint.y + moveVector.y * moveDeltatime - 0.5f * gravity * moveDeltatime * moveDeltatime;
        position.z = startPoint.z + moveVector.z * moveDeltatime;
        transform.position = position;

        NavMeshHit hit;
        // Landing test: any point of the passableMask areas within navMeshMaxDistance of the item
        // ends the flight.
        if (NavMesh.SamplePosition(transform.position, out hit, navMeshMaxDistance, passableMask))
        {
            OnExplosion();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // Matches colliders whose root object is tagged Goblin or which are themselves tagged
        // Prop; nothing is damaged here, the item only bursts.
        if (other.transform.root.tag == "Goblin" ||
            other.tag == "Prop")
        {
            OnExplosion();
        }
    }

    void OnExplosion()
    {
        if (explosionEffect)
        {
            TG.Instantiate(explosionEffect, transform.position, transform.rotation);
        }
        Destroy(gameObject);
    }

    public override void OnUseItemEvent(Player player)
    {
        player.PlayAnimation(AniKind.throwItem);
    }
}
