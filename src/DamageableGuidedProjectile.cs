/*
 * Fires one or more homing projectiles that damage what they touch instead of running the base
 * area hit. OnStart arms the lifetime timer, keeps the trigger collider off for beginDamageTime,
 * and on the root object calls MakeArrow, which picks a target through TargetingManager and fans
 * out copies of this object at even angle steps. Update turns a projectile that has a target
 * toward it and moves it along -forward. OnTriggerEnter applies damage by projectile type through
 * OnAttack and OnDamageMonster and decides whether the projectile is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(SphereCollider))]
public class DamageableGuidedProjectile : Damageable {
	public enum DamagePositionType
	{
		player, projectilePosition, projectileDirection
	}
	public Transform m_targetTransform;
	
	public int projectileCount = 1;
	
	public float angle = 10f;
	public float skillRange = 50f;
	/// <summary>
	/// True only for the object that spawns the fan; copies are set false so they spawn no further
	/// copies.
	/// </summary>
	bool isRoot = true;
	public float chaseTargetHeight = 1f;
	public float chaseRotateLerp = 0.1f;
	public float speed = 15f;
	public bool destroyOnAttack = true;
	public bool IsRoot
	{
		get
		{
			return isRoot;
		}
		set
		{
			isRoot = value;
		}
	}

	public DamagePositionType damagePositionType = DamagePositionType.projectilePosition;


	/// <summary>
	/// Replaces the base start entirely: no ProcessLog, no spawnPool and no area OnDamage, so
	/// damage comes only from trigger contacts.
	/// </summary>
	protected override void OnStart()
	{
		StartCoroutine(DelayedDestroy(destroyTime));
		
		// Cleared at start, so only the root's MakeArrow leaves a target set.
		m_targetTransform = null;
		
		StartCoroutine (BeginDamage ());

		if (IsRoot) 
		{
			MakeArrow();
		}
		
		GetComponent<Collider>().isTrigger = true;
	}
	public void MakeArrow()
	{
		TargetingManager m_targetingManager = new TargetingManager();
		m_targetingManager.SetBaseObjectInfo(transform);
		
		m_targetingManager.FindTargets();
		m_targetingManager.OrderTargets();
		Component _component = m_targetingManager.GetTarget();


		if(_component != null)
		{
			m_targetTransform = _component.transform;
		}
		Vector3 direction = transform.forward;
		Quaternion rotation = new Quaternion( 0, 0, 0, 1);
		rotation.SetLookRotation(direction);


		// Copies come in pairs: for projectileCount 5, sika is 2 and the step is angle/2 = 5
		// degrees, giving copies at +5, -5, +10 and -10; with a count of 1, sika is 0 and the loop
		// makes none.
		int sika = projectileCount / 2;
		float sideArrowAngle = angle / sika;
		for(int i = 1; i <= sika; i++)
		{
			MakeInstanceProjectile(sideArrowAngle, i);
			MakeInstanceProjectile(sideArrowAngle, -i);
		}

		// An odd count keeps the root as the centre projectile; an even count destroys it, so 4
		// leaves only the four side copies.
		if(projectileCount % 2 == 1)
		{
		}else{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Turns the object returned by TG.Instantiate about the vertical axis by sideArrowAngle *
	/// index and writes the listed damage settings onto its projectile component.
	/// </summary>
	private void MakeInstanceProjectile(float sideArrowAngle, int index)
	{
		GameObject sideArrowObject = (GameObject)TG.Instantiate(gameObject, transform.position, transform.rotation);
		sideArrowObject.transform.RotateAround(sideArrowObject.transform.position, Vector3.up, sideArrowAngle * index);
		
		DamageableGuidedProjectile sideDamageProjectile = sideArrowObject.GetComponent<DamageableGuidedProjectile>();
		sideDamageProjectile.beginDamageTime = beginDamageTime;
		sideDamageProjectile.damageRange = damageRange;
		sideDamageProjectile.targetMoveBack = targetMoveBack;
		sideDamageProjectile.attackType = attackType;
		sideDamageProjectile.damage = damage;
		sideDamageProjectile.makePlayer = makePlayer;
		sideDamageProjectile.IsRoot = false;
		sideDamageProjectile.skill = skill;
		sideDamageProjectile.isAlly = this.isAlly;
	}
	
	/// <summary>
	/// Keeping the collider disabled for beginDamageTime delays trigger hits instead of calling
	/// OnDamage.
	/// </summary>
	protected override IEnumerator BeginDamage()
	{
		GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(beginDamageTime);
		GetComponent<Collider>().enabled = true;
	}
	void Update ()
	{
		Vector3 currentVector = transform.position;
		
		
		if(m_targetTransform)
		{
			// chaseDirection points from the target to this object; slerping forward toward it by
			// chaseRotateLerp each frame while moving along -forward steers the projectile toward
			// the target.
			Vector3 chaseDirection = this.transform.position - m_targetTransform.position;
			this.transform.LookAt(currentVector + Vector3.Slerp(transform.forward, chaseDirection, chaseRotateLerp));
		}
		
		
		// Moves 15 units per second along -forward, the side the projectile flies toward.
		transform.position = this.transform.position  + transform.forward * (-15) * Time.deltaTime; 
	}
	
    public void OnTriggerEnter(Collider other)
    {
		// Only contacts whose root is tagged Goblin, or whose own tag is Prop, are handled.
		if(other.transform.root.tag == "Goblin" || other.tag == "Prop" )
		{
			switch(type)
			{
			case Damageable.projectileType.normal:
			{
				
				// The projectile is destroyed only when a monster was hit and survived; killing it
				// or hitting a prop leaves the projectile flying on.
				if(OnAttack(other))
				{
					Destroy(gameObject);
					GetComponent<Collider>().enabled = false;
				}
			}	
				break;
				
			case Damageable.projectileType.splash:
			{
				//몬스터만 대상으로..사정거리 내에 잇는 몬스터만 데미지..
				foreach(MonsterFSM monster in MonsterFSM.monsters){
					if(monster.isAlly) continue;

					// Destroy takes effect after the frame, so the loop keeps going and every
					// non-ally monster in range is damaged.
					if(IsInDamageRange(monster))
					{
						OnDamageMonster(monster);

						GetComponent<Collider>().enabled = false;
						Destroy(gameObject);
					}
				}
			}
				break;
				
			case Damageable.projectileType.penetrate:
			{
				// Penetrating projectiles never destroy themselves here; only the lifetime timer
				// removes them.
				OnAttack(other);
			}
				break;
			}
		}
	}
	
	/// <summary>
	/// The monster is looked up on the collider's root and the prop on the collider itself; the
	/// result is true only for a monster still alive.
	/// </summary>
	private bool OnAttack(Collider other)
	{
		MonsterFSM _monster = other.transform.root.GetComponent<MonsterFSM>();
		if(_monster)
		{
			OnDamageMonster(_monster);
		}
		
		AttackableProp _prop = other.GetComponent<AttackableProp>();
		if(_prop)
		{
			_prop.OnDamge(damage, transform.position, realDamageRatio );
		}
		
		if(attackEffect)
			LimitPool.Spawn(attackEffect, transform.position, transform.rotation, 0f);
		
		if(_monster){
			if(!_monster.IsDie())
				return true;
			return false;
		}
		return false;
	}
	
	private void OnDamageMonster(MonsterFSM monster)
	{
		// makePlayer must be set, since its position is read before the switch;
		// projectileDirection puts the attack point 100 units along forward.
		Vector3 attackPosition = makePlayer.transform.position;
		switch(damagePositionType)
		{
		case DamagePositionType.player:
			attackPosition = makePlayer.transform.position;
			break;
		case DamagePositionType.projectileDirection:
			attackPosition = transform.position + transform.forward * 100f;
			break;
		case DamagePositionType.projectilePosition:
			attackPosition = transform.position;
			break;
		}
		MonsterAttackOption monsterAttackOption = new MonsterAttackOption();
		monsterAttackOption.damage = damage;
		monsterAttackOption.attackMoveBack = targetMoveBack;
		monsterAttackOption.attackedType = attackType;
		monsterAttackOption.attackPosition = attackPosition;
		monsterAttackOption.attacker = makePlayer;
		monsterAttackOption.customAttack = currentUseAttack;
		monsterAttackOption.attackDamageRatio = realDamageRatio;
		monsterAttackOption.skillStunTime = stunTime;
		monsterAttackOption.skillStunRecoveryTime = stunRecoveryTime;
		monsterAttackOption.forceDamage = 0;
		monsterAttackOption.damageType = damageType;
		monsterAttackOption.damageOption = damageOption;
		
		// Elemental values are passed here even when zero.
		monsterAttackOption.SetElementalDamage(elementalDoubleDamage);
		monsterAttackOption.SetElementalDamageType(elementalDoubleDamageType);
		
		monster.OnDamage(monsterAttackOption, true);
		
		if(attackEffect)
			LimitPool.Spawn(attackEffect, transform.position, transform.rotation, 0f);
	}
	
	
	
}
