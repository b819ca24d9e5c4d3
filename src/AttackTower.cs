/*
 * Defends a position in the domination mode and fires at nearby enemies. On creation the tower
 * registers itself in a static map keyed by its position, then waits in a coroutine until bundles
 * finish loading. It then takes its HP and damage from DominateMode values for its position and
 * colours its HP bar by side. While the fight runs, it keeps the same target or picks the nearest
 * one and fires a projectile every attackDelay seconds. Every HP change is mirrored to
 * DominateMode, and on destruction the tower reports its own id and the last attacker's id before
 * shutting down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AttackTower : AttackableProp {

	/// <summary>
	/// Set only while DominateMode exists; sent together with this tower's own id in
	/// OnDestroyState.
	/// </summary>
	short lastAttackerEid = 0;

	public float detectRange = 7f;
	public float attackRange = 10f;
	public float attackDelay = 3f;
	public float attackDamageHpRatio = 0.1f;
	public float attackDamage = 1000f;
	public Attackable.AttackedType attackedType = Attackable.AttackedType.DefaultAttack;
	/// <summary>
	/// -1 means HP has not been read yet, so a second run of DelayAwakeCo reuses the first HP and
	/// damage values instead of reading them again.
	/// </summary>
	float startHP = -1f;

	public DominateMode.TowerPosition towerPosition;
	public MonsterProjectile projectile;
	public bool startIsFreeSide = false;

	/// <summary>
	/// A later tower at the same position overwrites the entry, and OnDestroy removes the key for
	/// its position.
	/// </summary>
	public static Dictionary<DominateMode.TowerPosition,AttackTower> AttackTowerMap = new Dictionary<DominateMode.TowerPosition, AttackTower>(6);
	void Awake()
	{
		OnAwake();
		
		// VibratePosition is added only when the SaveRigidbody dev option is off, and never twice.
		if (!GHGlobal.DevOption[DevOptionType.SaveRigidbody])
		{
			if (null == GetComponent<VibratePosition>())
				gameObject.AddComponent<VibratePosition>();
		}
	}

	protected override void OnAwake()
	{
		AttackTowerMap[towerPosition] = this;
		StartCoroutine(DelayAwakeCo());
	}

	public void InitAwake()
	{
		Debug.LogError("이거 호출안되는것일꺼임");
		transform.parent.gameObject.SetActive(true);
		StartCoroutine(DelayAwakeCo());
	}


	void OnDestroy()
	{
		base.OnDestroy();

		if (AttackTowerMap.ContainsKey(towerPosition))
		{
			AttackTowerMap.Remove(towerPosition);
		}
	}

	public override void OnAttacked(AttackInfo attackInfo, MessageFrom messageFrom = MessageFrom.FromLocal)
	{
		// A nonzero forceDamage wins: forceDamage 50 with damage 200 applies 50, while
		// GatherDamageInfo still records 200.
		float inputValue = attackInfo.forceDamage != 0 ? attackInfo.forceDamage : attackInfo.damage;
		

		if (DominateMode.instance)
		{
			DominateMode.instance.GatherDamageInfo(attackInfo.attacker, attackInfo.damage);
			
			if (attackInfo.attacker != null)
			{
				lastAttackerEid = (short)attackInfo.attacker.NetworkID;
			}
		}

		// 타워는 맞은시점에 어그로를 가짐
		if (CanAttackExistTarget() == null)
		{
			// Reached only when the current target is missing, dead or outside detectRange; a null
			// attacker clears the target.
			AttackTarget = attackInfo.attacker;
		}

		OnDamge(inputValue, attackInfo.attackPosition);
	}

	void OnDie()
	{
		DominateMode.instance.OnDestoryTower(towerPosition);

		state = State.Die;

		// King towers keep their parent active; the four other positions hide the whole parent
		// object.
		if (towerPosition != DominateMode.TowerPosition.LeftKing && towerPosition != DominateMode.TowerPosition.RightKing)
			transform.parent.gameObject.SetActive(false);
	}

	protected override void OnDestroyState()
	{
		// KillByLogic skips this report and calls OnDie directly.
		DominateMode.instance.SendDieInfo((short)NetworkID, lastAttackerEid);
		OnDie();
	}

	public void KillByLogic()
	{
		OnDie();
	}

	IEnumerator DelayAwakeCo()
	{
		// 번들 다운로드 대기
		while (!BundleManager.LoadComplete)
			yield return null;

		if (startHP == -1f)
		{
			attackDamage = GetInitAP();
			HP = GetInitHP();
			startHP = HP;
		}


		state = State.Normal;
		SetHP( startHP );
		maxHP = startHP;
		base.OnAwake();

		kind = Attackable.Kind.AttackableProp;
		tag = TagKind.AttackedableProp;

		isFreeSide = startIsFreeSide;

		// Leaves every AttackableProp, walls included, out of the target search.
		var exceptList = new HashSet<Kind>();
		exceptList.Add(Kind.AttackableProp); //본인제외

		hpBarmeshTr.transform.parent.gameObject.SetActive(true);

		hpBarmeshTr.spriteName = "ingameBarrierHPBar"; // 여기서 스프라이트 변경
		

		// Free side is always yellow; otherwise allies are green and enemies red.
		if (startIsFreeSide)
		{
			hpBarmeshTr.color = Color.yellow;
		}
		else
		{
			if (isAlly)
			{
				hpBarmeshTr.color = Color.green;
			}
			else
			{
				hpBarmeshTr.color = Color.red;
			}
		}
		


		// Targeting starts with the fight and stops when it ends; the coroutine then finishes and
		// does not resume for a later fight.
		while (!GHStage.IsFight)
			yield return null;

		while (GHStage.IsFight)
		{
			// Yielding first gives at least one frame between searches when no enemy is found.
			yield return null;

			Attackable findEnemy = null;
			findEnemy = CanAttackExistTarget();
			if (null == findEnemy)
			{
				findEnemy = FindNearestAttackTarget(this, detectRange, exceptList);
				AttackTarget = findEnemy;
			}
			
			if (findEnemy)
			{
				LaunchProjectile(findEnemy);
				yield return new WaitForSeconds(attackDelay);
			}
		}
	}

	public override bool SetHP(float _HP)
	{
		this.HP = _HP;
		// DominateMode gets the unclamped value, so a result of -20 is reported as -20 while
		// this.HP becomes 0.
		DominateMode.instance.SetTowerHp(isAlly, this.HP);

		if (_HP <= 0.0f)
		{
			this.HP = 0.0f;
			// At zero or below the bar fill is left unchanged.
			return false;
		}

		if (hpBarmeshTr)
		{
			// For example, 300 of 1200 HP fills 0.25 of the bar.
			hpBarmeshTr.fillAmount = _HP / maxHP;
		}

		return true;
	}



	Attackable CanAttackExistTarget()
	{

		// The check is strict, so a target exactly detectRange away is dropped.
		if (attackTarget != null && !attackTarget.IsDie() 
			&& detectRange > Vector3.Distance(transform.position, AttackTarget.transform.position))
		{
			return AttackTarget;
		}
		

		return null;
	}

	float GetInitHP()
	{
		switch (towerPosition)
		{
			case DominateMode.TowerPosition.LeftKing:
			case DominateMode.TowerPosition.RightKing:
				return DominateMode.instance.towerBigHP;

			case DominateMode.TowerPosition.LeftUp:
			case DominateMode.TowerPosition.LeftDown:
			case DominateMode.TowerPosition.RightUp:
			case DominateMode.TowerPosition.RightDown:
				return DominateMode.instance.towerSmallHP;
		}

		// Any other position gets 0 HP.
		return 0.0f;
	}

	float GetInitAP()
	{
		switch (towerPosition)
		{
			case DominateMode.TowerPosition.LeftKing:
			case DominateMode.TowerPosition.RightKing:
				return DominateMode.instance.towerBigAP;

			case DominateMode.TowerPosition.LeftUp:
			case DominateMode.TowerPosition.LeftDown:
			case DominateMode.TowerPosition.RightUp:
			case DominateMode.TowerPosition.RightDown:
				return DominateMode.instance.towerSmallAP;
		}

		return 0.0f;
	}

	void LaunchProjectile(Attackable findEnemy)
	{
		// Without a projectile prefab the tower neither turns nor fires.
		if (null == projectile)
			return;

		Vector3 findEnemyPosition = findEnemy.transform.position;
		// Flattening the height turns the tower only around its vertical axis.
		findEnemyPosition.y = this.transform.position.y;
		this.transform.LookAt(findEnemyPosition);

		var obj = (GameObject)TG.Instantiate(projectile.gameObject, transform.position,transform.rotation);
		var proj = obj.GetComponentInChildren<MonsterProjectile>();

		if (proj)
		{
			proj.SetIgnoreCollider(this.GetComponent<Collider>());
			proj.attackType = attackedType;
			proj.damage = attackDamage;
			proj.damageRatio = 1f;
			proj.targetTransform = findEnemy;      
			proj.targetPosition = findEnemy.transform.position;
			proj.SetIsAlly(isAlly, IsFreeSide);
			// This travel cap is fixed and does not follow detectRange.
			proj.maxDixtance = 8f;

			//여기에서 스마트 타겟(이동타원)
			proj.lockAttackTarget = findEnemy.transform;
		}
	}

	void OnDrawGizmosSelected()
	{
		// In the editor, draws the detect range while the tower is selected.
		Gizmos.DrawWireSphere(transform.position, detectRange);
	}

}
