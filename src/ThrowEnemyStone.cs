/*
 * Flies an enemy-thrown stone along a gravity arc to a target and knocks back players near where
 * it lands. The thrower calls InitMoveToPoint before Start; Start clamps the range and solves the
 * launch velocity, Update places the stone on the arc from elapsed time, and OnExplosion hits
 * players and destroys the stone.
 */
using UnityEngine;

public class ThrowEnemyStone : MonoBehaviour
{
    private Vector3 moveToPoint;
    private Vector3 startPoint;
    private Vector3 moveVector;
    private float moveStartTime;
    /// <summary>
    /// When this is still false at Start, the target stays the zero vector.
    /// </summary>
    private bool isInitMoveToPosition = false;

    public float stunStopTime;
    public float stunReconveryTime;

    public float gravity = 9.8f;
    public float moveTime = 1.0f;
    public float maximumThrowDistance = 8.0f;
    private int navPassableMask = 1;
    public float navMeshMaxDistance = 0.3f;
    public GameObject explosionEffect;
    public float playerAttackDistance = 2.0f;
    public float playerDamage = 10.0f;
    public float moveDistance = 2.0f;

    public void InitMoveToPoint(Vector3 toPosition)
    {
        isInitMoveToPosition = true;
        moveToPoint = toPosition;
    }

    protected void Start()
    {
        if (!isInitMoveToPosition)
        {
            Debug.Log("is Not InitPosition");
        }

        transform.LookAt(moveToPoint);

        // Clamp example: with maximumThrowDistance 8 and a target 10 units away, the target
        // becomes the point 8 units along the new facing, which LookAt has just pointed at the
        // original target.
        if (Vector3.Distance(transform.position, moveToPoint) > maximumThrowDistance)
        {
            moveToPoint = transform.position + transform.forward * maximumThrowDistance;
            Debug.Log(moveToPoint);
        }
        startPoint = transform.position;
        moveStartTime = Time.time;

        moveVector.x = (moveToPoint.x - startPoint.x) / moveTime;
        // The vertical speed adds back the drop gravity causes over moveTime, so the arc ends at
        // the target height: start and target at y 0, gravity 9.8 and moveTime 1 give 4.9, a peak
        // of 1.225 at t 0.5, and y 0 again at t 1.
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
        // The stone lands once a point in the navPassableMask areas lies within navMeshMaxDistance
        // of it.
        if (NavMesh.SamplePosition(transform.position, out hit, navMeshMaxDistance, navPassableMask))
        {
            OnExplosion();
        }
    }

    void OnExplosion()
    {
        if (explosionEffect)
        {
            TG.Instantiate(explosionEffect, transform.position, Quaternion.identity);
        }

        foreach (var player in Player.AllPlayers)
        {
            // Each player's radius widens the reach: with playerAttackDistance 2 and radius 0.5, a
            // player 2.4 away is hit.
            if (Vector3.Distance(player.transform.position, transform.position) < playerAttackDistance + player.GetRadius())
            {
                Attackable.AttackInfo attackInfo = new Attackable.AttackInfo();
                attackInfo.attackPosition = transform.position;
                attackInfo.damage = playerDamage;
                attackInfo.attackedType = Attackable.AttackedType.KnockbackAttack;
                attackInfo.moveBack = moveDistance;
                attackInfo.damageRatio = 1.0f;
                attackInfo.skillStunStopTime = stunStopTime;
                attackInfo.skillStunRecoveryTime = stunReconveryTime;
                attackInfo.damageType = Attackable.DamageType.RangeAttack;
                player.OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);
            }
        }

        Destroy(gameObject);
    }
}
