/*
 * A short-lived damage trigger. Start schedules its root object for destruction after destoryTime.
 * Until then, any collider entering it whose root is tagged Goblin and has a MonsterFSM takes a
 * hit built from the public fields.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	public float stunTime;
	public float damage = 10f;
	public float moveBackDistance = 1f;
	public Attackable.AttackedType attackedType = Attackable.AttackedType.KnockbackAttack;
	public float destoryTime = 0.1f;

	void Start () {
		Destroy (gameObject.transform.root.gameObject, destoryTime);
	}
	
	public void OnTriggerEnter (Collider other) {
		MonsterAttackOption monsterAttackOption = new MonsterAttackOption ();

		monsterAttackOption.damage =(damage);
		monsterAttackOption.attackMoveBack =(moveBackDistance);
		monsterAttackOption.attackedType =(attackedType);
		monsterAttackOption.attackPosition =(transform.position);
		// No attacker is set, and the hit uses the Explosion damage type with a ratio of 1 and no
		// forced damage.
		monsterAttackOption.attacker =(null);

		monsterAttackOption.customAttack =(null);
		monsterAttackOption.attackDamageRatio = 1f;
		monsterAttackOption.skillStunTime = stunTime;
		monsterAttackOption.forceDamage = 0;
		monsterAttackOption.damageType = Attackable.DamageType.Explosion;


		if (other.transform.root.tag == "Goblin") 
        {
			MonsterFSM monster = other.transform.root.GetComponent<MonsterFSM> ();
			if (monster)
            {
				monster.OnDamage (monsterAttackOption, true);
			}
		}
	}
}
