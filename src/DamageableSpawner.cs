/*
 * Finds the single nearest target, preferring a live non-ally monster over a prop, and spawns
 * spawnEffect at that target's position. The spawned object's Damageable components take on this
 * object's damage settings. OnStart destroys the object at once when makePlayer is null and
 * otherwise starts BeginDamage. OnDamage searches MonsterFSM.monsters, then
 * AttackableProp.attackableProps, calls SpawnAttackEffect for the winner and destroys itself. A
 * target counts when it is within damageRange horizontally and either inside a cone of
 * halfAttackAngle or inside an extra circle offset from makePlayer.
 */
using UnityEngine;

/// <summary>
/// 범위 안의 가장 가까운 대상 위치에 spawnEffect 오브젝트를 생성하는 Damageable
/// </summary>
public class DamageableSpawner : Damageable
{
	#region Variable

	/// <summary>
	/// 생성될 이펙트 오브젝트
	/// </summary>
	public GameObject spawnEffect;

	/// <summary>
	/// 카메라 연출 시작 지연 시간
	/// </summary>
	public float cameraStartDelay;

	/// <summary>
	/// 카메라 연출 애니메이션
	/// </summary>
	public AnimationClip cameraAniClip;

	/// <summary>
	/// 카메라 연출 시간
	/// </summary>
	public float cameraMoveTime;
	#endregion Variable

	#region Unity_CallBack
	/// <summary>
	/// Returning right after Destroy keeps BeginDamage from being started on an object that is
	/// already being removed.
	/// </summary>
	protected override void OnStart()
	{
		//*** 공격한 플레이어 정보가 없으면 생성되지 않음
		if (makePlayer == null)
		{
			Destroy(this.gameObject);
			return;
		}

		StartCoroutine(BeginDamage());
	}
	#endregion Unity_CallBack
	#region Local_Function

	/// <summary>
	/// 데미지 처리
	/// </summary>
	protected override void OnDamage()
	{
		//*** 메이크 플레이어가 null이면 리턴
		if (this.makePlayer == null)
			return;

		//*** 자기 위치
		Vector3 selfPosition = transform.position;
		// playerPosition serves two uses: the extra attack circle sits addAttackAreaCenterOffset
		// along -transform.forward from it, and targets caught only by that circle are ranked by
		// their distance to it.
		Vector3 playerPosition = makePlayer.transform.position;

		//*** 공격지역 지정
		addAttackZonePosition = playerPosition - transform.forward * addAttackAreaCenterOffset;

		bool ismonsterHit = false;
		Vector3 secondEffectPosition = Vector3.zero;

		var monsterList = MonsterFSM.monsters;
		
		// Starting at float.MaxValue lets the first qualifying target always win. The same
		// variable is reused by the prop search, which runs only when no monster qualified, so
		// there it still starts at MaxValue.
		float closestDistance = float.MaxValue;
		
		foreach (var monster in monsterList)
		{
			if(monster == null || monster.IsDie() || monster.isAlly)
				continue;
			Vector3 monsterPos = monster.transform.position;
			// Copying the target's height into selfPosition makes the next distance horizontal.
			// Example: spawner at (0,5,0) and monster at (3,0,4) gives 5, not the 3D value.
			selfPosition.y = monsterPos.y;
			
			float dist = Vector3.Distance(monster.transform.position, selfPosition);
			
			// Quick reject: a target more than its own radius farther away than the current best
			// cannot win.
			if (dist > closestDistance + monster.GetRadius())
				continue;
			
			if (dist <= damageRange)
			{
				bool isAttackRange = false;
				
				// A half angle of 180 or more covers every direction, so the cone test is skipped.
				if (halfAttackAngle >= 180.0f)
				{
					isAttackRange = true;
				}
				else
				{
					Vector3 vec3 = monster.transform.position - this.transform.position;
					// The cone opens around the spawner's backward direction. vec3 uses
					// unflattened positions, so height difference affects this angle.
					Vector3 forward = -this.transform.forward;
					float angle = Vector3.Angle(vec3, forward);
					
					if (Mathf.Abs(angle) <= halfAttackAngle)
					{
						isAttackRange = true;
					}
				}
				
				if (!isAttackRange)
				{
					float monsterAddDist = Vector3.Distance(monster.transform.position, addAttackZonePosition);
					// A target outside the cone still counts if it reaches the extra circle. The
					// target's radius is added, so touching the circle's edge is enough.
					if (monsterAddDist < addAttackAreaRadius + monster.GetRadius())
					{
						isAttackRange = true;
						// Targets caught this way are ranked by full 3D distance to makePlayer
						// instead of horizontal distance to the spawner.
						dist = Vector3.Distance(monster.transform.position, playerPosition);
					}
				}
				
				
				if (!isAttackRange)
					continue;
				
				// Only a strictly larger distance is skipped, so on a tie the later target in the
				// list replaces the earlier one.
				if (dist > closestDistance)
					continue;
				
				closestDistance = dist;
				
				ismonsterHit = true;
				secondEffectPosition = monster.transform.position;
			}
		}
		
		// Any qualifying monster ends the search here, so props are considered only when no
		// monster qualifies.
		if (ismonsterHit)
		{
			SpawnAttackEffect(secondEffectPosition);
			Destroy(this.gameObject);
			return;
		}
		else
		{
			foreach (var prop in AttackableProp.attackableProps)
			{
				// Props at zero or negative HP are skipped, the way dead monsters are above.
				if (prop.HP <= 0.0f) continue;

				Vector3 propPos = prop.transform.position;
				selfPosition.y = propPos.y;

				float dist = Vector3.Distance(prop.transform.position, selfPosition);

				if (dist > closestDistance + prop.GetRadius())
					continue;

				if (dist <= damageRange)
				{
					bool isAttackRange = false;

					if (halfAttackAngle >= 180.0f)
					{
						isAttackRange = true;
					}
					else
					{
						Vector3 vec3 = prop.transform.position - this.transform.position;
						Vector3 forward = -this.transform.forward;
						float angle = Vector3.Angle(vec3, forward);

						if (Mathf.Abs(angle) <= halfAttackAngle)
						{
							isAttackRange = true;
						}
					}

					if (!isAttackRange)
					{
						float monsterAddDist = Vector3.Distance(prop.transform.position, addAttackZonePosition);
						if (monsterAddDist < addAttackAreaRadius + prop.GetRadius())
						{
							isAttackRange = true;
							dist = Vector3.Distance(prop.transform.position, playerPosition);
						}
					}


					if (!isAttackRange)
						continue;

					if (dist > closestDistance)
						continue;

					closestDistance = dist;
					ismonsterHit = true;
					secondEffectPosition = prop.transform.position;
				}
			}

			if (ismonsterHit)
			{
				SpawnAttackEffect(secondEffectPosition);
			}
		}

		// Reached whether or not a prop was found, so every OnDamage call that passes the
		// makePlayer check ends by destroying the spawner.
		Destroy(this.gameObject);
	}

	/// <summary>
	/// 이펙트
	/// </summary>
	/// <param name="spawnPosition"></param>
	void SpawnAttackEffect(Vector3 spawnPosition)
	{
		//*** 카메라 연출이 필요할 경우 처리
		if (cameraAniClip != null)
		{
			// The camera move starts before the spawnEffect null check, so it plays even when
			// there is nothing to spawn.
			GHCameraMove.instance.StartCameraMove(cameraStartDelay, cameraAniClip, cameraMoveTime);
		}

		if (spawnEffect == null)
			return;


		GameObject obj = TG.Instantiate(spawnEffect, spawnPosition, Quaternion.identity) as GameObject;
		
		//*** 혹시 몰라서 다수의 오브젝트 처리를 할 수 있도록 컴포넌트를 갖고 옴
		Damageable[] ary = obj.GetComponentsInChildren<Damageable>();
		
		//*** 컴포넌트 기반의 모든 값은 그대로 적용
		foreach (Damageable projectile in ary)
		{
			// GetComponentsInChildren includes the spawned root. Every Damageable found has these
			// damage, owner, skill and timing fields overwritten by this spawner's values.
			projectile.beginDamageTime = beginDamageTime;
			projectile.targetMoveBack = targetMoveBack;
			projectile.attackType = attackType;
			
			projectile.stunTime = stunTime;
			projectile.stunRecoveryTime = stunRecoveryTime;
			
			projectile.damage = damage;
			projectile.isAlly = isAlly;
			
			projectile.realDamageRatio = realDamageRatio;
			
			projectile.makePlayer = makePlayer;
			projectile.skill = skill;
			projectile.currentUseAttack = currentUseAttack;

			//*** 지정된 게 없다면 처리함
			if (projectile.attackEffect == null)
			{
				// attackEffect is the one copied value a prefab can keep its own of: only an unset
				// one is filled in.
				projectile.attackEffect = attackEffect;
			}

			//*** 스킬 옵션
			projectile.skillOption = skillOption;
			projectile.optionOperator = optionOperator;
			projectile.optionValue = optionValue;

			projectile.optionValue = optionValue;
			
			//*** 구름 기능 등에 사용할 수 있게 일정 시간 동안 데미지를 처리할 수 있도록 한다
			projectile.continueTime = continueTime;
		}
	}
	#endregion Local_Function
}
