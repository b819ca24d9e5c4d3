/*
 * Projectile that aims once at the selected player when it starts, then flies straight ahead at
 * speed units per second and removes itself after lifeTime seconds, so with the defaults it
 * travels at most about 100 units. Touching anything tagged Hunter or Prop ends it, and only a
 * Player component on that collider takes the ranged hit.
 */
using UnityEngine;


public class AttackToPlayer : MonoBehaviour
{
    public float stunStopTime = 0;
    public float stunReconveryTime = 0;
    public float lifeTime = 10.0f;
    public float speed = 10.0f;
    public float damage = 2.0f;

    void Start()
    {

        // The direction is fixed here, so the projectile does not follow the player afterward.
        transform.LookAt(Player.SelectPlayer.transform);
        Destroy(gameObject, lifeTime);

    }

    void Update()
    {
        transform.position = transform.position + transform.forward * speed * Time.deltaTime;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Hunter" || other.tag == "Prop")
        {
            Player player = other.GetComponent<Player>();
            if (player)
            {
                Attackable.AttackInfo attackInfo = new Attackable.AttackInfo();
                attackInfo.attackPosition = transform.position;
                attackInfo.damage = damage;
                attackInfo.attackedType = Attackable.AttackedType.DefaultAttack;
                attackInfo.moveBack = 0;        //뒤로 밀려나게
                attackInfo.damageRatio = 0;     //스턴용으로
                attackInfo.skillStunStopTime = 0;
                attackInfo.skillStunRecoveryTime = 0;
				attackInfo.damageType = Attackable.DamageType.RangeAttack;


                player.OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);
            }

            Destroy(gameObject);
        }
    }
}
