/*
 * Applies a monster-side hit when its trigger touches a target of the opposing side, either to the
 * touched object alone or to every nearby idle attackable, then destroys itself. OnTriggerEnter
 * decides by tags and isAlly, with isConfuse letting any contact through, and OnAttackPlayer
 * builds the range-attack info passed to OnAttacked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageableOnTriggerEnter : MonoBehaviour
{
	public enum ExplosionType
	{
		normal,
		splash		// 광역
	}
	
	// 몬스터의 스킬에 사용되는 커스텀 공격여부 (광역공격 , 추적 , 원거리 등. ) 
	
	public MonsterFSM.MonsterCustomAttack monsterCustomAttack;
	
	public bool isAlly;
	
	public ExplosionType explosionType;
	
	bool isConfuse;
	
	public float damage = 10;

	[HideInInspector]
	public float damageRatio = 1f;
	
	public Attackable.AttackedType attackType = Attackable.AttackedType.DefaultAttack;
	public float moveBack = 1f;

	[HideInInspector]
	public MonsterFSM ownerTransform;
	
	public float stunStopTime;
	public float stunReconveryTime;
	
	public GameObject destroyEffect = null;
	
	public Attackable.DamageOption damageOption;
	public int forceDamage = 0;
	
	/// <summary>
	/// Fixed splash radius, not exposed in the Inspector; IsInDamageRange adds the target's own
	/// radius.
	/// </summary>
	float damageRange = 3f;
	
	public void SetIsConfuse(bool _isB)
	{
		isConfuse = _isB;
	}
	
	/// <summary>
	/// Every hit reports ownerTransform as attacker and RangeAttack as damage type, sent as a local
	/// message.
	/// </summary>
	private void OnAttackPlayer(Attackable fsm)
	{
		Attackable.AttackInfo attackInfo = new Attackable.AttackInfo();
		attackInfo.attackPosition = transform.position;
		attackInfo.damage = damage;
		attackInfo.attackedType = attackType;
		attackInfo.damageOption = damageOption;
		attackInfo.forceDamage = forceDamage;
		attackInfo.moveBack = moveBack;
		attackInfo.damageRatio = damageRatio;
		attackInfo.skillStunStopTime = stunStopTime;
		attackInfo.skillStunRecoveryTime = stunReconveryTime;
		attackInfo.attacker = ownerTransform;
		attackInfo.damageType = Attackable.DamageType.RangeAttack;
		
		attackInfo.monsterCustomAttack = monsterCustomAttack;

		fsm.OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);
	}
	
	private void OnAttack(Collider other)
	{
		MonsterFSM _monster = other.transform.root.GetComponent<MonsterFSM>();
		if(_monster)
		{
			// A hit monster that is not confused switches its AttackTarget to the owner of this
			// attack.
			if(_monster.GetisConfusion().Equals(false))
			{
				_monster.AttackTarget = ownerTransform;
			}
		}
		
		// The hit object's root may have no Attackable. In that case no damage is applied.
		Attackable attackable = other.transform.root.GetComponent<Attackable>();
		if(attackable != null) OnAttackPlayer(attackable);
	}
	
	protected bool IsInDamageRange(Attackable attackable)
	{
		Vector3 targetPosition = attackable.transform.position; 
		targetPosition.y = transform.position.y;
		return Vector3.Distance(transform.position, targetPosition) < damageRange + attackable.GetRadius() ? true : false;
	}
	
    public void OnTriggerEnter(Collider other)
	{
		// && binds tighter than ||, so a non-ally hits Hunter or MyGuardian tags, an ally hits the
		// Goblin tag, and a confused one accepts any contact.
		if(!isAlly && (other.tag == TagKind.Hunter || other.tag == TagKind.MyGuardian) || (isAlly && other.tag == TagKind.Goblin) || isConfuse  ){
			switch(explosionType){
			case ExplosionType.normal:
			{
				OnAttack(other);
				Destroy(gameObject);
			}
				break;
			case ExplosionType.splash:
			{
				foreach(Attackable attackable in Attackable.attackables){
					if(attackable == null)	continue;
					
					// Splash skips null entries, anything not Idle, and props; same-side targets
					// are skipped unless confused.
					if(attackable.state != Attackable.State.Idle || attackable.kind == Attackable.Kind.Prop)	continue;
					if(attackable.isAlly == (isAlly) && !isConfuse) continue;
					
					if(IsInDamageRange(attackable))
					{
						OnAttackPlayer(attackable);
					}
				}
				// Destroyed after one splash even when nothing was in range.
				Destroy(gameObject);
			}
				break;
			}
		}
	}
}
