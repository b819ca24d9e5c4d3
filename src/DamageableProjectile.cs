using UnityEngine;
using System.Collections;

/// <summary>
/// 발사형 데미지 객체
/// 몬스터, 플레이어 모두 같은 시스템을 사용함
/// 오브젝트 지속시간 후 제거됨
/// 공격 방식 (Singe, MultiAttack, Splash)
/// </summary>
[RequireComponent (typeof(SphereCollider))]
public class DamageableProjectile : Damageable
{
	#region Variable
	//*** inspector Value
	/// <summary>
	/// 파괴될 때 발동할 데미지가 있을 경우
	///  0일 경우 파괴될 때 발동하지 않는다.
	/// </summary>
	public float destroyDamageTiming;
	
	/// <summary>
	/// 생성될 화살의 개수
	/// </summary>
	public int projectileCount = 1;
	
	/// <summary>
	/// 각 화살간 벌어질 각도
	/// 중앙 기준 벌어질 각도임
	/// </summary>
	public float angle = 10;
	
	/// <summary>
	/// 타입 별 오브젝트가 파괴가 되면 생성될 오브젝트들의 
	/// 타겟팅 지점
	/// 
	/// projectilePosition 현재 오브젝트가 파괴된 그 자리에 생성됨
	/// projectileDirection 현재 오브젝트가 파괴된 그 자리에서 전방에 생성됨
	/// player 현재 오브젝트를 발사한 주체에게 생성됨
	/// </summary>
	public DamagePositionType damagePositionType = DamagePositionType.projectilePosition;
	/// <summary>
	/// Chooses the point sent as the attack position, both to the destroy effect's damage and to
	/// direct monster hits.
	/// </summary>
	public enum DamagePositionType
	{
		player,
		projectilePosition,		
		projectileDirection,
	}
	
	//*** 로컬 변수 ***
	/// <summary>
	/// 루트 오브젝트
	/// 딸려 나온 오브젝트들이 더 딸려 나오는거 방지하기 위함
	/// </summary>
	bool isRoot = true;
		
	/// <summary>
	/// 투사체 속도
	/// </summary>
	public float speed = 15;
	
	/// <summary>
	/// 공격시 오브젝트 파괴 여부
	/// </summary>
	public bool destroyOnAttack = true;
	
	#endregion
	#region Property
	/// <summary>
	/// 루트 여부 판단
	/// </summary>
	public bool IsRoot{
		get{ return isRoot;}
		set{ isRoot = value;}
	}
	#endregion Property
	#region Unity_CallBack
	/// <summary>
	/// StartCoroutine runs BeginDamage up to its first yield at once, so the collider is already
	/// off when this returns.
	/// </summary>
	protected override void OnStart()
	{
		StartCoroutine(BeginDamage());
		StartCoroutine(DelayedDestroy(destroyTime));
		
		// Clones get IsRoot = false right after Instantiate, so only the fired projectile fans
		// out.
		if (IsRoot)
			MakeArrow();
		
		//*** 콜라이더 설정 히어로 구분 귀찮으니 다 트리거로 바꿔버림
		GetComponent<Collider>().isTrigger = true;
	}
	#endregion Unity_CallBack
	#region Local_Function
	/// <summary>
	/// 발사체 만들기
	/// </summary>
	public void MakeArrow()
	{
		//*** 부채꼴 모양으로 생성된다.
		Vector3 forward = transform.forward;	//*** 방대 벡터값
		Quaternion quaternion = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
		quaternion.SetLookRotation(forward);
		
		int sideArrowCount = projectileCount / 2;
		// Side arrows sit at equal steps out to angle on each side. E.g. projectileCount 5, angle
		// 10: two pairs at ±5° and ±10°, and the root flies as the centre arrow. With
		// projectileCount 1 the loop never runs, so this result goes unused.
		float sideArrowAngle = angle / sideArrowCount;
		
		// The ratio is split once on the root before cloning, and clones never run MakeArrow. E.g.
		// 1.0 over 4 arrows leaves 0.25.
		realDamageRatio = realDamageRatio / projectileCount;
		//*** 좌우 화살 생성
		for (int i = 1; i <= sideArrowCount; i++)
		{
			// Each index gives a mirrored pair, one on each side of the root's heading.
			MakeInstanceProjectile(sideArrowAngle, +i);
			MakeInstanceProjectile(sideArrowAngle, -i);
		}
		
		//*** 중앙 화살이 있을 경우 처리방식
		if (projectileCount % 2 == 1)
		{
			
		}
		//*** 중앙 화살이 없을 경우 처리방식
		else
		{
			// With an even count the side pairs already make up every arrow, so the root itself is
			// removed.
			Destroy(this.gameObject);
		}
	}
	
	
	/// <summary>
	/// 인스턴스 발사체 생성 처리
	/// </summary>
	void MakeInstanceProjectile(float sideArrowAngle, int index)
	{
		GameObject gameObject = TG.Instantiate(base.gameObject, transform.position, transform.rotation) as GameObject;
		// Turns the copy about world up through its own position, so the fan stays level.
		gameObject.transform.RotateAround(gameObject.transform.position, Vector3.up, sideArrowAngle * index);
		
		//*** 루트 오브젝트가 아님을 설정
		DamageableProjectile pj = gameObject.GetComponent<DamageableProjectile>();
		pj.beginDamageTime = beginDamageTime;
		pj.damageRange = base.damageRange;
		pj.targetMoveBack = base.targetMoveBack;
		pj.attackType = attackType;
		
		pj.damage = damage;
		
		pj.isAlly = isAlly;
		pj.makePlayer = makePlayer;
		
		// Keeps the copy from running MakeArrow and multiplying again.
		pj.IsRoot = false;

		pj.skill = skill;
	}
	
	
	/// <summary>
	/// 코루틴 데미지 처리
	/// 잠시 후 데미지 허용
	/// </summary>
	protected override IEnumerator BeginDamage()
	{
		//*** 활성화된 오브젝트에만 코루틴을 사용할 수 있음
		//*** 콜라이더 끄고 시작
		GetComponent<Collider>().enabled = false;
		
		// No hits can register during beginDamageTime because the collider stays off.
		yield return new WaitForSeconds(beginDamageTime);
		
		//*** 콜라이더 켜기
		GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// Moves speed units per second along its facing, independent of frame rate.
	/// </summary>
	void Update()
	{
		//*** 전방으로 이동
		transform.position = transform.position + (transform.forward * speed) * Time.deltaTime;
	}
	
	
	/// <summary>
	/// 파괴됐을 때 첨가될 데미지 오브젝트 생성처리
	/// type이 normal, splash만 추가 데미지 처리가 가능
	/// penetrate는 추가 데미지가 계산이 애매해서 그냥 처리 안됨
	/// </summary>
	protected override void OnInstantiateDestroy()
	{
		if (destroyEffect)
		{
			GameObject obj = TG.Instantiate(destroyEffect, transform.position, transform.rotation) as GameObject;
			
			//*** 파괴될 때 추가 데미지 기능은 normal, splash만 가능
			if (type == projectileType.normal || type == projectileType.splash)
			{
				//*** 파괴 데미지가 있을 경우에만
				if (destroyDamageTiming > 0.0f)
				{
					DestroyDamageable damageable = obj.GetComponent<DestroyDamageable>();
					// Only effects carrying a DestroyDamageable get the projectile's combat
					// values; others stay purely visual.
					if (damageable)
					{
						Vector3 targetingVector = transform.position;
						
						switch (damagePositionType)
						{
						case DamagePositionType.player: targetingVector = makePlayer.transform.position; break;
						// A point 100 units straight ahead of the projectile.
						case DamagePositionType.projectileDirection: targetingVector = transform.position + transform.forward * 100; break;
						case DamagePositionType.projectilePosition: break;
						}
						
						damageable.destroyDamageTiming = destroyDamageTiming;
						damageable.attackPosition = targetingVector;
						
						//*** 디폴트 값 아니면 데미지 사거리 변경해줌
						if (damageRange != 0) damageable.damageRange = damageRange;
						
						damageable.realDamageRatio = realDamageRatio;
						damageable.stunTime = stunTime;
						damageable.stunRecoveryTime = stunRecoveryTime;
						
						damageable.currentUseAttack = currentUseAttack;
						
						//*** 일반 변수
						damageable.makePlayer = makePlayer;
						damageable.damage = damage;
						damageable.targetMoveBack = targetMoveBack;

						//*** 속성 데미지
						damageable.SetDamageableElement(damageableElement);
						
						//*** [buff checked] 속성부여에 관한 수정
						if (makePlayer)
						{
							damageable.SetAddedElementalDamage(makePlayer.GetAddedElementalDamage());
							damageable.SetAddedElemantalType(makePlayer.GetAddedElemantalType());
						}
						
						//*** 공격 타입이 지정되지 않았다면 현 오브젝트의 공격 값을 가져옴
						if (damageable.attackType == Attackable.AttackedType.DefaultAttack)
							damageable.attackType = attackType;
						
						//*** 공격 이펙트는 현 이펙트 그대로 사용함
						damageable.attackEffect = attackEffect;
						
						//******** 스킬별 예외처리
						if (attackType == Attackable.AttackedType.MagicPalm)
						{
							//*** 마공권 마하펀치
							damageable.transform.position = new Vector3(damageable.transform.position.x, makePlayer.transform.position.y, damageable.transform.position.z);
							// The MagicPalm effect is put at the caster's height and reset to
							// world rotation.
							damageable.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
						}
					}
				}
			}
			
		}
	}

	/// <summary>
	/// 스플래쉬 데미지 방식
	/// </summary>
	void ExplosionSplashDamage()
	{
		foreach (MonsterFSM monster in MonsterFSM.monsters)
		{
			// Allies are skipped; every other monster is tested with IsInDamageRange.
			if (monster.isAlly)
				continue;

			//*** 범위에 들어와 있는지 확인
			if (IsInDamageRange(monster))
			{
				OnDamageMonster(monster);
			}
		}
	}

	/// <summary>
	/// 데미지 체크 처리
	/// visibleAttackType이 chain_lightning는 이 함수를 사용하지 않음
	/// 
	/// 트리거일 경우에만 데미지 판단됨
	/// 일반 자기 객체는 데미지 판단이 되지 않음
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		//*** 방전마법은 따로 데미지 체크를 한다
		if (attackType == Attackable.AttackedType.ChainLightning)
			return;

		//*** 콜라이더가 비활성화 되어있으면 무시
		if (other.enabled == false)
			return;

		// Monsters are matched by the tag on their root object, props by the tag on the collider
		// itself.
		if (other.transform.root.tag == "Goblin" ||
			other.tag == "Prop")
		{
			//*** 투사체 타입별 체크
			switch (type)
			{
				case projectileType.normal:

					//*** 폭발 데미지가 없는 오브젝트
					if (destroyDamageTiming == 0)
					{
						// OnAttack returns false when the hit killed its target, so a kill lets
						// the projectile fly on.
						if (OnAttack(other))
							Destroy(this.gameObject);
					}
					else
					{
						//*** 폭발 데미지가 있어도 몬스터가 살아 있다면 그대로 파괴 처리하자
						if (attackType == Attackable.AttackedType.MagicPalm)
						{
							// With a destroy damage set, only MagicPalm reacts on contact,
							// spawning the destroy effect at once.
							OnInstantiateDestroy();
							Destroy(this.gameObject);
						}
					}

					break;
				case projectileType.splash:
					//*** 죽였는지 안죽였는지, 한 대라도 치시오!
					bool isDestroy = true;

					// Touching a monster that is already dead does nothing; props and living
					// monsters set off the splash.
					MonsterFSM targetMonster = other.transform.root.GetComponent<MonsterFSM>();
					if (targetMonster && targetMonster.IsDie())
					{
						isDestroy = false;
					}

					//*** 일반 공격이라면
					if (isDestroy)
					{
						if (destroyDamageTiming == 0)
						{
							//*** 폭발오브젝트는 그 범위에 대한 처리를 한다
							ExplosionSplashDamage();
							Destroy(this.gameObject);
						}
						else
						{
							//*** 폭발 데미지가 있어도 몬스터가 살아 있다면 그대로 파괴 처리하자
							if (attackType == Attackable.AttackedType.MagicPalm)
							{
								OnInstantiateDestroy();
								Destroy(this.gameObject);
							}
						}
					}

					break;
				case projectileType.penetrate:
					// Penetrating projectiles never destroy themselves here; they last until their
					// lifetime ends.
					OnAttack(other);
					break;
			}
		}
	}

	/// <summary>
	/// 몬스터가 죽었는지 여부를 리턴해준다
	/// </summary>
	bool OnAttack(Collider other)
	{
		// Returns true unless the monster or prop just hit is now dead. A collider that yields
		// both damages both.
		bool isDestroy = true;

		MonsterFSM monster = other.transform.root.GetComponent<MonsterFSM>();
		if (monster)
		{
			//*** 몬스터에게 데미지 처리
			OnDamageMonster(monster);

			if (monster.IsDie())
			{
				isDestroy = false;
			}
		}

		AttackableProp prop = other.GetComponent<AttackableProp>();
		if (prop)
		{
			//*** 공격하는 객체에게 데미지 전달
			prop.OnDamge(damage, transform.position, realDamageRatio);

			//*** 속성 미지원

			if (prop.IsDie())
			{
				isDestroy = false;
			}
		}

		if (attackEffect)
		{
			LimitPool.Spawn(attackEffect, transform.position, transform.rotation);
		}

		return isDestroy;
	}
	
	/// <summary>
	/// 몬스터에게 데미지 처리
	/// </summary>
	public void OnDamageMonster(MonsterFSM monster)
	{
		//*** 메이크 플레이어가 null이면 리턴
		if (makePlayer == null) return;
		
		// Defaults to the caster's position, which covers the player case.
		Vector3 targetingVector = makePlayer.transform.position;
		
		switch (damagePositionType)
		{
		case DamagePositionType.player: break;
		case DamagePositionType.projectileDirection: targetingVector = transform.position + transform.forward * 100; break;
		case DamagePositionType.projectilePosition: targetingVector = transform.position; break;
		}
		
		//*** 몬스터 공격
		MonsterAttackOption option = new MonsterAttackOption();
		option.damage = damage;
		option.attackMoveBack = targetMoveBack;
		option.attackedType = attackType;
		option.attackPosition = targetingVector;
		option.attacker = makePlayer;
		option.customAttack = currentUseAttack;
		
		option.attackDamageRatio = realDamageRatio;
		option.skillStunTime = stunTime;
		option.skillStunRecoveryTime = stunRecoveryTime;
		
		option.forceDamage = 0;
		
		//*** 고정데미지 스킬 처리
		option.SetFixedDamage(skillFixedDamage);
		
		//*** 속성 부여
		if (damageableElement != Attackable.MonsterElement.None)
		{
			option.SetuseAttackElement(true);
			option.SetattackElement(damageableElement);
		}

		//*** 몬스터의 속성 데미지 관련 처리
		option.SetElementalDamage(elementalDoubleDamage);
		option.SetElementalDamageType(elementalDoubleDamageType);

		//*** 스킬 데미지 타입
		option.damageType = damageType;
		option.damageOption = damageOption;

		monster.OnDamage(option);
		
		if (attackEffect)
		{
			LimitPool.Spawn(attackEffect, transform.position, transform.rotation);
		}
	}
	
	#endregion Local_Function
}
