/*
 * Defines a monster-fired projectile that moves each frame in one of four ways, finds units
 * through trigger contacts and damages them by building an AttackInfo for Attackable.OnAttacked.
 * Start can hold collisions off for dealStartTime. A root projectile then fans out copies of
 * itself, and the arc or chase motion is set up. After lifeTime the projectile spawns its destroy
 * effect and removes itself. A unit is hit only if it is on the other side, judged by isAlly
 * against tags, unless isConfuse lets every unit through. Skill projectiles register in the
 * shooter's damage pool through Get_MyParentFSM and leave it at the end of their lifetime or in
 * OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class MonsterProjectile : MonoBehaviour {
	/// <summary>
	/// Seconds a chase projectile waits between searches for a new target after its target is lost
	/// or dead, so it searches at most once per second.
	/// </summary>
	private const float nextFindTime = 1.0f;

	public MonsterFSM.MonsterCustomAttack monsterCustomAttack;

	public bool isAlly = false;

	public float dealStartTime = 0.0f; // 적이 던진 돌이 자기한테 닿지 않도록 하기 위함 

	/// <summary>
	/// Set by Start once dealStartTime has passed; OnTriggerEnter ignores every contact until then.
	/// </summary>
	private bool isDealOk = false;

	/// <summary>
	/// When true, the side checks pass for any tag, and splash or arc damage skips no unit for
	/// being on the same side.
	/// </summary>
	private bool isConfuse = false;

	public MoveType moveType = MoveType.Normal;

	public ExplosionType explosionType = ExplosionType.normal;

	public Attackable.DamageOption damageOption = Attackable.DamageOption.None;

	public int forceDamage;

	[HideInInspector]
	public Attackable targetTransform;

	[HideInInspector]
	public MonsterFSM ownerTransform;

	public Vector3 targetPosition;

	public float stunStopTime = 0f;
	public float stunReconveryTime = 0f;
	public GameObject destroyEffect;
	public bool dontHitEffect = false;
	public string destroyEffectName;
	protected string attackedEffect;
	protected GoblinHunterOption option;
	/// <summary>
	/// Horizontal radius used by IsInDamageRange; Start replaces it with arcProperties.damageRange
	/// for arc projectiles.
	/// </summary>
	private float damageRange = 3;

	/// <summary>
	/// Stays null until Start runs, and LateUpdate, OnTriggerEnter and InstantiateAttackedEffect
	/// return early while it is null.
	/// </summary>
	private GameObject m_go;
	/// <summary>
	/// Monsters hit by a skill projectile, handed to DeleteskillDamagePool when the projectile
	/// ends.
	/// </summary>
	private List<MonsterFSM> penetratedMonsterCol = new List<MonsterFSM>();
	//폭발
	public ArcProperties arcProperties;

	//추적 옵션
	public bool isDontLookTarget = false;
	/// <summary>
	/// Only a root projectile fans out copies in Start; MakeInstanceProjectile sets this to false
	/// on every copy so the copies do not fan out again.
	/// </summary>
	private bool isRoot = true;

	//스킬 추가데미지 
	private bool isDeleteSkillProjectile = false;

	//투사체 광역 dmg 
	private Dictionary<Collider, float> isAbleAttackedFieldDMGUnitMap = new Dictionary<Collider, float>();

	// Hunter Tracking
	private float nextEnableRefindTargetTime;

	private MonsterFSM myParentFSM =  null;  // 내 몬스터 FSM -> 이거는 스킬로 나간 발사체들이 추가대미지풀을 갖게해주는 데이터 
	private Collider myParentCollider = null; // 내 몬스터 콜라이더 -> 이거는 스킬로 나간 발사체들이 자기를 쏜 몬스터가 맞지않도록 하는 데이터

	//이펙트 
	private bool isActiveSkill = false; //스킬이 액티브인지 아닌지 
	/// <summary>
	/// A nonzero value marks a skill projectile, and the pool registration, pool removal and
	/// accrued-damage path all depend on it.
	/// </summary>
	private float maxSkillDamage = 0f; //max 대미지 

	//속성 
	private bool useElement = false;
	private Attackable.MonsterElement projectileElement;

	public bool IsRoot { 
		get {
			return isRoot;
		}
		set {
			isRoot = value;
		}
	}

	public void SetIsConfuse (bool _isB) {
		isConfuse = _isB;
	}

	// A free-side shooter belongs to neither side, so its projectile hits anyone, as a confused
	// one does.
	public void SetIsAlly (bool _isAlly, bool _isFreeSide = false) {
		isAlly = _isAlly;
		if(_isFreeSide) {
			isConfuse = true;
		}
	}

	// The shooter's own collider, which its projectile passes through.
	private Collider ignoreCollider = null;

	public void SetIgnoreCollider (Collider _collider) {
		ignoreCollider = _collider;
	}

	// Flight range from where the projectile was first moved; 0 is no limit.
	[HideInInspector]
	public float maxDixtance = 0f;
	/// <summary>
	/// Recorded on the first LateUpdate with a range limit, not at spawn.
	/// </summary>
	private Vector3 launchPosition;
	private bool isLaunchPositionSet = false;

	// A locked target that a straight-flying projectile keeps turning to.
	[HideInInspector]
	public Transform lockAttackTarget;

	/// <summary>
	/// Turning to a locked target runs after Update's forward move, so a Normal projectile moves
	/// along last frame's heading and then turns.
	/// </summary>
	void LateUpdate() {
		if(m_go == null || GHGlobal.TimeScale == 0) {
			return;
		}
		if(lockAttackTarget != null && moveType == MoveType.Normal) {
			Vector3 lockPosition = lockAttackTarget.position;
			lockPosition.y = transform.position.y;
			transform.LookAt(lockPosition);
		}
		// For example, with maxDixtance 10 and speed 15, the projectile is destroyed about 0.67 s
		// after its first LateUpdate.
		if(maxDixtance > 0f) {
			if(!isLaunchPositionSet) {
				launchPosition = transform.position;
				isLaunchPositionSet = true;
			}
			else if(Vector3.Distance(launchPosition, transform.position) > maxDixtance) {
				InstantiateDestroyEffect();
				Destroy(gameObject);
			}
		}
	}
	/// <summary>
	/// Runs as a coroutine, so the deal delay, the fan-out, the motion setup and the lifetime wait
	/// happen in that order. The total life is dealStartTime plus lifeTime.
	/// </summary>
	IEnumerator Start() {
		m_go = gameObject;

		if(dealStartTime <= 0) {
			isDealOk = true;
		} else {
			// Turning the collider off during the delay keeps even trigger events from firing
			// until it is turned back on.
			if(GetComponent<Collider>()) {
				GetComponent<Collider>().enabled = false;
			}
			yield return StartCoroutine(DealOK());
			if(GetComponent<Collider>()) {
				GetComponent<Collider>().enabled = true;
			}
		}

		// Fans out copies before any motion is set up, so each copy runs its own Start and sets up
		// its own arc or chase motion.
		if(IsRoot) { 
			MakeArrow(); 
		}


		if (GetComponent<Collider>() == false) {
			Debug.LogError("스피어 콜라이더를 달아주세요");
		}
		option = GoblinHunterOption.instance;
		attackedEffect = option.attackEffectName;

		if (moveType == MoveType.Arc) {
			arcProperties.InitMoveToPoint(transform, targetPosition, OnExplosion);
			damageRange = arcProperties.damageRange;
		}
		if (moveType == MoveType.Chase) {
			StartCoroutine(ChaseLerpCo());
		}

		// On expiry the projectile removes itself from the pool and sets isDeleteSkillProjectile,
		// so OnDestroy does not remove it a second time.
		yield return new WaitForSeconds(lifeTime);
		if(maxSkillDamage != 0f && this != null && myParentFSM != null) {
			myParentFSM.DeleteskillDamagePool(this, null, penetratedMonsterCol);
			isDeleteSkillProjectile = true;
		}
		InstantiateDestroyEffect();
		Destroy(gameObject);
	}

	/// <summary>
	/// Removes a skill projectile from the pool when it is destroyed some other way, such as by a
	/// hit or a range limit.
	/// </summary>
	private void OnDestroy () {
		if(maxSkillDamage != 0f && isDeleteSkillProjectile == false && this != null && myParentFSM != null) {
			myParentFSM.DeleteskillDamagePool(this, null, penetratedMonsterCol);
		}
	}

	IEnumerator DealOK() {
		yield return new WaitForSeconds(dealStartTime);
		isDealOk = true;
	}

	/// <summary>
	/// Spawns copies at plus and minus angle/halfCount times each index. With projectileCount 5 and
	/// angle 10, halfCount is 2 and copies go out at ±5° and ±10°, and this projectile stays as the
	/// centre shot. With 4 the same four copies are made and this one is destroyed. With 1 no
	/// copies are made.
	/// </summary>
	public void MakeArrow() {
		int halfCount = this.projectileCount / 2;
		float sideArrowAngle = this.angle / halfCount;
		for(int index = 1; index <= halfCount; ++index) {
			MakeInstanceProjectile(sideArrowAngle, index);
			MakeInstanceProjectile(sideArrowAngle, -index);
		}

		// with an odd number of arrows, this projectile stays as the front one.
		if((this.projectileCount % 2) == 1) {
		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The copy starts from this projectile's rotation and is turned about the world up axis. The
	/// parent, skill and custom-attack fields are then set on it one by one.
	/// </summary>
	void MakeInstanceProjectile(float sideArrowAngle, int index) {
		GameObject go = TG.Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
		go.transform.RotateAround(go.transform.position, Vector3.up, sideArrowAngle * (float)index);

		MonsterProjectile mp = go.GetComponent<MonsterProjectile>();
		mp.myParentFSM = this.myParentFSM;
		mp.myParentCollider = this.myParentCollider;
		mp.isActiveSkill = this.isActiveSkill;
		mp.maxSkillDamage = this.maxSkillDamage;
		mp.IsRoot = false;
		mp.monsterCustomAttack = this.monsterCustomAttack;
	}

	void Update() {
		if(GHGlobal.TimeScale == 0) {
			return;
		}
		switch (moveType) {
		case MoveType.Normal:
			transform.position += transform.forward * speed * Time.deltaTime;
			break;
		case MoveType.Chase:
			Vector3 position = transform.position;
			Vector3 ssf = Vector3.zero;
			// With targetHunter set, the target is replaced by the selected player on every frame.
			if(targetHunter && Player.SelectPlayer != null) {
				targetTransform = Player.SelectPlayer;
			}
			if(targetTransform) {
				ssf = targetTransform.transform.position - transform.position;
			}
			if ((targetTransform) && !targetTransform.IsDie()) { 
				ssf.y = ssf.y + this.chaseTargetHeight;
			} else {
				// A missing or dead target leaves ssf pointing at the old position or at zero, and
				// a new nearest target is looked up at most every nextFindTime seconds.
				if(nextEnableRefindTargetTime < Time.time) {
					nextEnableRefindTargetTime = Time.time + MonsterProjectile.nextFindTime;
					targetTransform = Attackable.FindNearestAttackTarget(null, transform.position, isAlly);
				}
			}

			// Blends the current heading toward the target by chaseRotateLerp. A low value gives a
			// gentle turn, and ChaseLerpCo raises it over time so the homing tightens.
			Vector3 position1 = position + Vector3.Slerp(transform.forward, ssf, chaseRotateLerp);
			if (ssf != Vector3.zero) {
				transform.LookAt(position1);
			}

			// Keeps only yaw, so the height offset added to ssf never tilts the flight off the
			// horizontal plane.
			Vector3 eulerAngles1 = transform.rotation.eulerAngles;
			eulerAngles1.x = 0f;
			eulerAngles1.z = 0f;
			transform.rotation = Quaternion.Euler(eulerAngles1);
			transform.position += transform.forward * speed * Time.deltaTime;

			break;
		case MoveType.Arc:
			arcProperties.ArcUpdate();
			break;
		case MoveType.MoveToOnwer:
			if(ownerTransform == null) {
				Destroy(gameObject);
				return;
			}
			// Pinned to the owner's position raised by chaseTargetHeight on every frame, and
			// destroyed once the owner is gone.
			Vector3 ownerPos = ownerTransform.transform.position;
			ownerPos.y = ownerPos.y + this.chaseTargetHeight;
			transform.position = ownerPos;
			break;
		}
	}

	/// <summary>
	/// Ignores height and adds the unit's radius. With damageRange 3 and radius 0.5, a unit 3.4
	/// away is hit and one 3.6 away is not.
	/// </summary>
	protected bool IsInDamageRange(Attackable attackable) {
		Vector3 targetPosition = attackable.transform.position;
		targetPosition.y = transform.position.y;
		return Vector3.Distance(transform.position, targetPosition) < (damageRange + attackable.GetRadius());
	}

	public void OnTriggerEnter(Collider other) { 
		if(m_go == null) {
			return;
		}
		if(ignoreCollider != null && ignoreCollider == other) {
			return;
		}
		if(myParentFSM != null && myParentCollider == other) {
			return;
		}
		// Arc projectiles deal damage only through OnExplosion when they land.
		if(moveType == MoveType.Arc) {
			return;
		}
		if(!isDealOk) {
			return;
		}
		// Field damage is applied repeatedly from OnTriggerStay, not here.
		if(explosionType == ExplosionType.FieldDotDMG) { 
			return;
		}

		// An enemy projectile hits Hunter or MyGuardian tags, an allied one hits Goblin tags, and
		// a confused one hits any collider.
		if((isAlly == false && (other.tag == TagKind.Hunter || other.tag == TagKind.MyGuardian)) || 
		   (isAlly && other.tag == TagKind.Goblin) || isConfuse) {

			switch (explosionType) {
			case ExplosionType.normal:
				OnAttack(other);
				InstantiateDestroyEffect();
				Destroy(gameObject);
				break;
			// The touched collider only sets off the blast. Every opposing unit in range is
			// damaged, which can include units other than the one touched.
			case ExplosionType.splash:
				foreach (Attackable attackable in Attackable.attackables) {
					if(attackable == null) {
						continue;
					}
					if(attackable.state == Attackable.State.NotAttackedable || 
					   attackable.state == Attackable.State.Die ||
					   attackable.kind == Attackable.Kind.Prop) {
						continue;
					}
					if(attackable.isAlly == isAlly && !isConfuse) {
						continue;
					}
					if (IsInDamageRange(attackable)) {
						OnAttackPlayer(attackable);
					}
				}
				InstantiateDestroyEffect();
				Destroy(gameObject);
				break;
			// Damages on contact and keeps flying, so it can hit several units during its
			// lifetime.
			case ExplosionType.penetrate:
				OnAttack(other);
				break;
			// Damages on contact and then drags the unit along while the projectile's animation
			// plays; the projectile is not destroyed by the hit.
			case ExplosionType.grab:
				OnAttack(other);
				StartCoroutine(OnGrab(other));
				break;
			}
		}
	}

	public void OnTriggerStay(Collider other) {
		if (myParentFSM != null && myParentCollider == other) {
			return;
		}
		if(explosionType != ExplosionType.FieldDotDMG) {
			return;
		}
		if((isAlly == false && (other.tag == TagKind.Hunter || other.tag == TagKind.MyGuardian)) || 
		   (isAlly && other.tag == TagKind.Goblin) || isConfuse) {
			OnFieldAttack(other);
		}
	}

	//추가 대미지 풀 스킬 쓴몬스터에 추가 된 데이터 
	public void Get_MyParentFSM(MonsterFSM _myMonsterFSM) {
		myParentFSM = _myMonsterFSM;
	}

	/// <summary>
	/// Registers this projectile in the shooter's skill damage pool and takes the cap from it. A
	/// null argument keeps the earlier FSM or collider.
	/// </summary>
	public void Get_MyParentFSM(MonsterFSM _myMonsterFSM, Collider _parentCol, bool _isActiveSkill) {
		if(_myMonsterFSM != null) {
			myParentFSM = _myMonsterFSM;
		}
		if(_parentCol != null) {
			myParentCollider = _parentCol;
		}
		isActiveSkill = _isActiveSkill;
		myParentFSM.AddskillDamagePool(this);
		maxSkillDamage = myParentFSM.GetSkillMaxDamage();
	}
	public MonsterFSM Get_MyFSM() {
		if(myParentFSM) {
			return myParentFSM;
		}
		return null;
	}
	/// <summary>
	/// Uses a cooldown per collider with stunStopTime as the interval. A new collider starts at 0,
	/// so it is hit at once. With stunStopTime 0.5, a unit that stays in the field 2 s is hit about
	/// every half second.
	/// </summary>
	void OnFieldAttack(Collider other) {
		if(other == null) {
			return;
		}
		if(isAbleAttackedFieldDMGUnitMap.ContainsKey(other) == false) {
			isAbleAttackedFieldDMGUnitMap.Add(other, 0f);
		}
		if(isAbleAttackedFieldDMGUnitMap[other] <= Time.time) {
			isAbleAttackedFieldDMGUnitMap[other] = Time.time + this.stunStopTime;
			Attackable target = other.transform.root.GetComponent<Attackable>();
			if(target != null) {
				OnAttackPlayer(target);
				
				if (ownerTransform != null) {
					// Makes the damaged unit target this projectile's owner.
					target.AttackTarget = this.ownerTransform as Attackable;
				}
			}
		}
	}

	/// <summary>
	/// Started on GHGlobal.instance so the guard effect can finish loading after the projectile is
	/// destroyed; the effect removes itself after 1 s.
	/// </summary>
	public IEnumerator OnShieldFixed (Vector3 _dmgPos) {
		_dmgPos.y = _dmgPos.y + 1.5f;
		string damageGuardEffectName = "explosionSprite";
		yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(damageGuardEffectName));
		GameObject bundleObject = BundleManager.Load(damageGuardEffectName, typeof(GameObject)) as GameObject;
		GameObject newDamageGuardEffect = TG.Instantiate(bundleObject, _dmgPos, Quaternion.identity) as GameObject;
		
		Destroy(newDamageGuardEffect, 1.0f);
	}

	void OnAttack(Collider other) { 
		MonsterFSM monster = other.transform.root.GetComponent<MonsterFSM>();
		
		bool isAttacked = false;
		if (monster) {
			// A ranged hit on a monster with the Range_Shield buff deals no damage. The projectile
			// shows the guard effect, is turned off at once and is destroyed.
			if (monster.GetIsBuffOn(MonsterFSM.FsmState.Range_Shield) && explosionType != ExplosionType.FieldDotDMG && damageType == Attackable.DamageType.RangeAttack) {
				GHGlobal.instance.StartCoroutine(OnShieldFixed(transform.position));
				gameObject.SetActive(false);
				this.GetComponent<Collider>().enabled = false;
				Destroy(gameObject);
				return;
			}
			monster.AttackTarget = this.ownerTransform as Attackable;

			// An active skill hit goes to the monster's accrued skill damage. When that call
			// returns true, the direct damage below is skipped; non-active skill hits and plain
			// hits always deal direct damage.
			if (maxSkillDamage != 0f) {
				penetratedMonsterCol.Add(monster);
				if(isActiveSkill) {
					isAttacked = monster.AddSkillDamagetoskillProjectileAccuedDamage(name, damage, maxSkillDamage);
				}
			}
		}

		if(!isAttacked || !isActiveSkill) {
			Attackable fsm = other.transform.root.GetComponent<Attackable>();
			if(fsm) {
				OnAttackPlayer(fsm);
			}
		}
	}

	public void SetProjectileElement(bool _useElement, Attackable.MonsterElement _projectileElement)
	{
		useElement = _useElement;
		projectileElement = _projectileElement;
	}
	
	/// <summary>
	/// Copies the projectile's damage settings and element into a fresh AttackInfo, marks it as a
	/// field attack only for FieldDotDMG, and then plays the hit effect at the unit.
	/// </summary>
	void OnAttackPlayer(Attackable fsm) {
		if(fsm == null) {
			return;
		}

		Attackable.AttackInfo ai = new Attackable.AttackInfo();
		ai.attackPosition = transform.position;
		ai.damage = damage;
		ai.attackedType = attackType;
		ai.damageOption = damageOption;
		ai.forceDamage = forceDamage;
		ai.moveBack = moveBack;
		ai.damageRatio = this.damageRatio;
		ai.skillStunStopTime = stunStopTime;
		ai.skillStunRecoveryTime = stunReconveryTime;
		ai.attacker = ownerTransform;
		ai.damageType = this.damageType;
		ai.monsterCustomAttack = this.monsterCustomAttack;
		if (this.explosionType == ExplosionType.FieldDotDMG) {
			ai.SetisFieldAtkSkill(true);
		} else {
			ai.SetisFieldAtkSkill(false);
		}
		ai.SetuseAttackElement(useElement);
		ai.SetattackElement(projectileElement);
		ai.SetisDontHitEffect(this.dontHitEffect);
		fsm.OnAttacked(ai, Attackable.MessageFrom.FromLocal);

		if(GHGlobal.instance != null) {
			GHGlobal.instance.StartCoroutine(InstantiateAttackedEffect(fsm.transform.position));
		}
	}

	/// <summary>
	/// Checks the projectile both before and after the asset bundle load, because it may be
	/// destroyed or turned off while the load is pending.
	/// </summary>
	public IEnumerator InstantiateAttackedEffect(Vector3 position) {
		if(m_go == null || m_go.activeInHierarchy == false) {
			yield break;
		}
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(attackedEffect));
		GameObject bundleObject = BundleManager.Load(attackedEffect, typeof(GameObject)) as GameObject;
		if(m_go == null || m_go.activeInHierarchy == false) {
			yield break;
		}

		if(transform != null) {
			LimitPool.Spawn(bundleObject, position, transform.rotation, 0);
		} else {
			LimitPool.Spawn(bundleObject, position, Quaternion.identity, 0);
		}
	}

	/// <summary>
	/// Called by ArcProperties on landing. It damages every opposing unit in range whose state is
	/// the zero value and that is not a prop, then destroys the projectile.
	/// </summary>
	void OnExplosion() {
		InstantiateDestroyEffect();
		Attackable.AttackInfo ai = new Attackable.AttackInfo();
		ai.attackPosition = transform.position;
		ai.damage = damage;
		ai.attackedType = attackType;
		ai.damageOption = damageOption;
		ai.moveBack = moveBack;
		ai.damageRatio = this.damageRatio;
		ai.skillStunStopTime = stunStopTime;
		ai.skillStunRecoveryTime = stunReconveryTime;
		ai.attacker = ownerTransform;
		ai.damageType = this.damageType;

		foreach (Attackable attackable in Attackable.attackables) {
			if(attackable == null) {
				continue;
			}
			if(attackable.state != 0 ||
			   attackable.kind == Attackable.Kind.Prop) {
				continue;
			}
			if(attackable.isAlly == isAlly && !isConfuse) {
				continue;
			}
			if (IsInDamageRange(attackable)) {
				OnAttackPlayer(attackable);
			}
		}
		Destroy (gameObject);
	}

	/// <summary>
	/// Runs on BundleManager.instance so the effect still spawns after this projectile is
	/// destroyed.
	/// </summary>
	void InstantiateDestroyEffect() {
		if(string.IsNullOrEmpty(destroyEffectName) == false) {
			BundleManager.instance.StartCoroutine(InstantiateDestroyEffectCo(destroyEffectName));
		}
	}

	IEnumerator InstantiateDestroyEffectCo(string destroyEffectName) {
		// The position is taken before the load, since the projectile may be gone by then. Arc
		// effects are lowered by the landing tolerance.
		Vector3 effectPosition = moveType != MoveType.Arc ? this.transform.position : this.transform.position - new Vector3(0, arcProperties.navMeshMaxDistance, 0);
		yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(destroyEffectName));
		UnityEngine.Object obj = BundleManager.Load(destroyEffectName, typeof(GameObject));
		if(obj == null) {
			yield break;
		}
		GameObject effectObject = null;
		effectObject = TG.Instantiate(obj, effectPosition, Quaternion.identity) as GameObject;
		effectObject.transform.localScale = new Vector3(this.destroyEffectScale, this.destroyEffectScale, this.destroyEffectScale);

		// Passes damage, side and owner to damage and projectile components inside the effect, so
		// a lingering explosion hits the same side this projectile would.
		MonsterDamageable[] damageables = effectObject.GetComponentsInChildren<MonsterDamageable>();
		MonsterProjectile[] projectile = effectObject.GetComponentsInChildren<MonsterProjectile>();
		ParentSendChildIsAlly[] sendInfo = effectObject.GetComponentsInChildren<ParentSendChildIsAlly>();
		foreach(MonsterDamageable mda in damageables) {
			mda.damage = this.damage;
			mda.damageRatio = this.damageRatio;
			mda.spawnerMonster = this.ownerTransform;
			mda.isAlly = this.isAlly;

			mda.monsterCustomAttack = this.monsterCustomAttack;
		}
		foreach(MonsterProjectile mda in projectile) {
			mda.isAlly = this.isAlly;
			mda.damage = this.damage;
			mda.damageRatio = this.damageRatio;
		}
		foreach(ParentSendChildIsAlly mda in sendInfo) {
			mda.SendProjectileInfo(this.isAlly, this.ownerTransform);
		}
	}

	/// <summary>
	/// After 0.5 s the turn factor rises by 0.05 every 0.1 s until it reaches 0.8. From the default
	/// 0.1 that takes about fourteen steps, roughly 1.4 s.
	/// </summary>
	IEnumerator ChaseLerpCo() {
		yield return new WaitForSeconds(0.5f);
		while(chaseRotateLerp < 0.8) {
			chaseRotateLerp += 0.05f;
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// While the projectile's Animation plays, the unit's NavMeshAgent is turned off and its root
	/// is moved to the projectile on every frame. The agent is turned back on afterwards. A unit
	/// with no agent is not moved at all.
	/// </summary>
	public IEnumerator OnGrab(Collider other) {
		if (other != null) {
			var navMesh = other.transform.root.GetComponent<NavMeshAgent>();
			var ani = this.gameObject.transform.GetComponent<Animation>();
			if (ani != null) {
				while (ani.isPlaying) {
					if(navMesh == null) {
						yield break;
					}
					if(navMesh.enabled) {
						navMesh.enabled = false;
					}
					other.transform.root.position = this.gameObject.transform.position;
					yield return null;
				}
				if(navMesh != null) {
					navMesh.enabled = true;
				}
			}
			yield break;
		}
	}

	[System.Serializable]
	public class ArcProperties {
		/// <summary>
		/// Clamps the target to maximumThrowDistance along the current forward direction, then
		/// solves for a launch velocity that lands there after moveTime. With equal heights,
		/// gravity 9.8 and moveTime 1, the upward speed is 4.9 and the peak is 2.45 above the
		/// start.
		/// </summary>
		public void InitMoveToPoint(Transform _transform, Vector3 toPosition, voidFn onExplosionFn) {
			transform = _transform;
			moveToPoint = toPosition;
			if (Vector3.Distance(transform.position, moveToPoint) > maximumThrowDistance) {
				moveToPoint = transform.position + transform.forward * maximumThrowDistance;
			}
			onExplosion = onExplosionFn;
			startPoint = transform.position;
			moveStartTime = Time.time;
			moveVector.x = (moveToPoint.x - startPoint.x) / moveTime;
			moveVector.y = ((moveToPoint.y - startPoint.y) + 0.5f * gravity * moveTime * moveTime) / moveTime;
			moveVector.z = (moveToPoint.z - startPoint.z) / moveTime;
		}

		/// <summary>
		/// Computes the position in closed form from the elapsed time instead of stepping it, and
		/// calls the explosion callback once the point lies within navMeshMaxDistance of the
		/// navmesh.
		/// </summary>
		public void ArcUpdate() {
			if (transform == null) {
				return;
			}
			Vector3 position = new Vector3();
			float time = Time.time - moveStartTime;

			position.x = startPoint.x + moveVector.x * time;
			position.y = startPoint.y + moveVector.y * time - 0.5f * gravity * time * time;
			position.z = startPoint.z + moveVector.z * time;

			transform.position = position;

			NavMeshHit hit;
			if (NavMesh.SamplePosition(transform.position, out hit, navMeshMaxDistance, navPassableMask)) {
				if (onExplosion != null) {
					onExplosion();
				}
			}
		}

		private Vector3 moveToPoint;
		private Vector3 startPoint;
		private Vector3 moveVector;
		private float moveStartTime;
		private Transform transform;
		public voidFn onExplosion;
		public float gravity = 9.8f;
		public float moveTime = 1.0f;
		public float damageRange = 3;
		public float maximumThrowDistance = 8;
		public float navMeshMaxDistance = 0.1f;
		/// <summary>
		/// Area mask used for the landing test; it selects only area bit 0.
		/// </summary>
		private int navPassableMask = 1;

		public delegate void voidFn();
	}

	public enum ExplosionType { 
		normal, //일반적으로 충돌시 멈춤 
		penetrate, //관통하는 탄 
		splash,     //충돌시 범위 대미지
		FieldDotDMG ,   //일정시간 동안 범위에 데미지 
		grab 
	}
	public enum MoveType { 
		Normal, //그냥 날아감
		Chase, //추적 
		Arc, //폭발
		/// <summary>
		/// Stays attached to its owner, raised by chaseTargetHeight.
		/// </summary>
		MoveToOnwer
	}

	//5월 21일 라운드 2.0 데미지를 나누기 위한 라운드 2.0
	[HideInInspector]
	public float damageRatio = 1.0f;
	//추적
	public float chaseTargetHeight = 1.0f;
	/// <summary>
	/// Slerp factor for the chase turn, raised over time by ChaseLerpCo.
	/// </summary>
	public float chaseRotateLerp = 0.1f;
	//폭발류
	public float destroyEffectScale = 1.0f;
	/// <summary>
	/// Total number of shots in the fan, counting this projectile when the count is odd.
	/// </summary>
	public int projectileCount = 1;
	/// <summary>
	/// Angle of the outermost copies on each side of the centre line.
	/// </summary>
	public float angle = 10f;
	public Attackable.DamageType damageType = Attackable.DamageType.RangeAttack;
	public Attackable.AttackedType attackType = Attackable.AttackedType.DefaultAttack;
	public float moveBack = 1f;
	/// <summary>
	/// Counted from the end of the deal delay.
	/// </summary>
	public float lifeTime = 4;
	public float speed = 15;
	public float damage = 10;
	public bool targetHunter = false;
}
