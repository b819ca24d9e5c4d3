/*
 * Manages a monster's hit points, its setup when it wakes, and the coroutines that run its state
 * machine. SetHP clamps the new value, updates the gauges and boss UIs, and on zero HP tears down
 * attached objects. In the arena it also spawns guardians as boss HP crosses thresholds. OnAwake
 * sizes the navigation radius from the collider, fills in missing animation names, and starts
 * StartMenuFSM or StartMainFSM. These wait for start-up and then run the current fsm coroutine in
 * a loop. InitAttacks and InitAttackDamgeRatio gather the attack list, scale ranges and damage
 * once per attack, and derive the attackable range bounds that target search uses.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using Hanoi;
using UnityEngine;
using UnityEngine.UI;

public partial class MonsterFSM : AnimateEnemy
{
    /// <summary>
    /// Returns false once HP reaches zero and true otherwise. For example, with HpMax 1000 and
    /// current HP 800, a request of 1200 is clamped to 1000, and IncreaseAPOnHeal receives 200. A
    /// drop in HP passes a negative amount instead.
    /// </summary>
    public override bool SetHP(float _hitPoint)
	{
		if (_hitPoint < 0)
		{
			_hitPoint = 0;
		}
		if (_hitPoint > HpMax)
		{
			_hitPoint = HpMax;
		}
		float healedPoint = _hitPoint - base.HitPoint;
		base.HitPoint = _hitPoint;
		// The heal, berserk and damage-reduce refreshes run before the zero check, so they also
		// run on the call that kills the monster.
		IncreaseAPOnHeal(healedPoint);
		RefreshBerserkMode();
		GetincreaseDamageReduce();
		if (MatchAttackMonster != null || characterSlot != null)
		{
			float hpRatio = 0f;
			// The ratio stays 0 when HP or HpMax is zero, so the gauge never divides by zero.
			if (((float)HitPoint != 0) && (HpMax != 0))
			{
				hpRatio = (float)HitPoint / HpMax;
			}
			
			if(MatchAttackMonster){
				MatchAttackMonster.setHPGuage(hpRatio);
			}

			if (characterSlot != null)
			{
				characterSlot.setHPGuage(hpRatio);
			}
		}

		// Zero HP hides the background sprites and destroys spawned, child and provoke objects.
		// Arena bosses pass ratio 0, so every guardian still pending spawns now.
		if (((float)HitPoint) <= 0)
		{
			foreach (var sprite in hitPointMeshBG)
			{
				if (sprite != null)
				{
					sprite.enabled = false;
				}
			}

			DestroySpawnObjects();

			DestroyChildObject();
            
            if (provokedEffect != null)
            {
                Destroy(provokedEffect);
            }

			if (isBoss && StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
			{
				MatchModeManager.instance.SetPlayerGemByMatchModeEnemyGuardianHP(0);
				SpawnRegenOnBossHpMatchGuardian(0);
			}

			if (isRaidBoss)
			{
				RaidBossStateUI.instance.SetHp(0,0);
			}

			return false;
		}
		else
		{
			float hpRatio = 0f;
			if (((float)HitPoint != 0) && (HpMax != 0))
			{
				hpRatio = (float)HitPoint / HpMax;
			}

			if (isBoss && StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
			{
				MatchModeManager.instance.SetPlayerGemByMatchModeEnemyGuardianHP(hpRatio);
				SpawnRegenOnBossHpMatchGuardian(hpRatio);
			}

			if (hitPointMesh != null)
			{
				hitPointMesh.fillAmount = hpRatio;
			}

			if ( isRaidBoss && RaidBossStateUI.instance)
			{
				RaidBossStateUI.instance.SetHp((int)HitPoint, hpRatio);
			}
		}

		return true;
	}

	/// <summary>
	/// Waits one frame and samples the HP ratio at that moment. It then waits until hitPointMesh
	/// exists before applying that sampled value; HP is not read again after the wait.
	/// </summary>
	private IEnumerator SetHitPointMeshFiilAmountChange()
	{
		yield return null;

		float fillAmount = 0f;
		if (((float)HitPoint != 0) && (HpMax != 0))
		{
			fillAmount = (float)HitPoint / HpMax;
		}
		while (hitPointMesh == null)
		{
			yield return null;
		}
		hitPointMesh.fillAmount = fillAmount;
	}


	/// <summary>
	/// Entries whose parent carries a LimitPool are skipped, so pooled objects stay alive for their
	/// pool. Only the other non-null entries are destroyed.
	/// </summary>
	private void DestroyChildObject()
	{
		if (destroyChild != null)
		{
			for (int i = 0; i < destroyChild.Count; i++)
			{
				if (destroyChild[i] != null)
				{
					Transform parent = destroyChild[i].transform.parent;
					if (parent != null)
					{
						LimitPool limitPool = parent.GetComponent<LimitPool>();
						if (limitPool != null)
						{
							continue;
						}
					}

					Destroy(destroyChild[i]);
				}
			}
		}
	}

	/// <summary>
	/// Each guardian k in the list has threshold 1 - k/N, and regenOnBossHpmatchGuardianIndex
	/// persists, so each one spawns once. With N = 4 the thresholds are 1, 0.75, 0.5 and 0.25. At a
	/// ratio of 0.6, guardians 0 and 1 spawn and the index stops at 2.
	/// </summary>
	private void SpawnRegenOnBossHpMatchGuardian(float bossHpRatio)
	{

		List<MatchModeManager.RandomRegenOrderMonster> regenOnBossHpGuardianList = matchModeManager.regenOnBossHpGuardianList;
		if (regenOnBossHpGuardianList == null)
		{
			return;
		}

		float targetBossHpRatio = (regenOnBossHpmatchGuardianIndex != 0) ? (1 - ((float)regenOnBossHpmatchGuardianIndex / (float)regenOnBossHpGuardianList.Count)) : 1;
		
		// The loop ends when the index reaches N at the latest, because the target becomes 0 and a
		// ratio below 0 cannot occur after SetHP clamps it.
		while (bossHpRatio < targetBossHpRatio)
		{
			StartCoroutine(matchModeManager.RegenNormalandEliteMonster(regenOnBossHpGuardianList[regenOnBossHpmatchGuardianIndex].monsterAttribute,
				regenOnBossHpGuardianList[regenOnBossHpmatchGuardianIndex].lev,
				regenOnBossHpGuardianList[regenOnBossHpmatchGuardianIndex].skillLev, 0, regenOnBossHpGuardianList[regenOnBossHpmatchGuardianIndex].guardianID,
				0, false, null ));

			++regenOnBossHpmatchGuardianIndex;
			targetBossHpRatio = 1 - ((float)regenOnBossHpmatchGuardianIndex / (float)regenOnBossHpGuardianList.Count);
		}
	}

	/// <summary>
	/// Runs only for raid bosses. It decides whether a RaidBossFSM attack entry's trigger has newly
	/// been crossed, and if so re-runs InitAttacks.
	/// </summary>
	private IEnumerator PatternChangeCo(float _accrueGotDamage)
	{
		if(isRaidBoss == false)
			yield break;
		if (raidbossfsm == null)
		{
			raidbossfsm = GetComponent<RaidBossFSM>();
		}
		if (raidbossfsm != null)
		{
			bool isPatternChange = false;
			bool isPatternChangeTypeAccrueDamage = false;
			float remainHpPercent = ((float)HitPoint) / hpMax;
			// The accrued-damage flag is never reset inside the loop. Once an entry has a nonzero
			// activeStackDMG, every later entry is judged by damage, not by HP.
			for (int iTemp = 0; iTemp < raidbossfsm.raidBossAttack.Count; iTemp++)
			{
				if (raidbossfsm.raidBossAttack[iTemp].activeStackDMG != 0 )
				{
					isPatternChangeTypeAccrueDamage = true;
				}

				if (isPatternChangeTypeAccrueDamage == true)
				{
					// A damage threshold fires only if it is above the last one saved. The loop
					// does not break here, so a larger later threshold can overwrite the saved
					// value in the same pass.
					if ((_accrueGotDamage > raidbossfsm.raidBossAttack[iTemp].activeStackDMG) && (savePatternChagneAccrueDamage < raidbossfsm.raidBossAttack[iTemp].activeStackDMG) )
					{
						isPatternChange = true;
						savePatternChagneAccrueDamage = raidbossfsm.raidBossAttack[iTemp].activeStackDMG;
					}
				}
				else if (raidbossfsm.raidBossAttack[iTemp].activeHpDownRatio == 1f)
				{
					continue;
				}
				else if ( (remainHpPercent <= raidbossfsm.raidBossAttack[iTemp].activeHpDownRatio) && (savePatternChangeHp > raidbossfsm.raidBossAttack[iTemp].activeHpDownRatio) )
				{
					isPatternChange = true;
					savePatternChangeHp = raidbossfsm.raidBossAttack[iTemp].activeHpDownRatio;
					break;
				}
			}

			if (isPatternChange == true)
			{
				float waitTimeF = 0.1f;
				yield return new WaitForSeconds(waitTimeF);

				// Pushing nextEnableTime to float.MaxValue keeps every current attack from being
				// selected by time before InitAttacks rebuilds the set.
				for (int iTemp = 0; iTemp < monsterAttacks.Count; iTemp++)
				{
					monsterAttacks[iTemp].nextEnableTime = float.MaxValue;
				}

				InitAttacks(isPatternChange,_accrueGotDamage);
			}
		}
		
	}
	
	public void DestroyAttackEffect()
	{
		foreach (GameObject attackEffect in attackEffects)
		{
			if (attackEffect != null)
			{
				Destroy(attackEffect);
			}
		}
	}
	
	protected void LookAtTarget()
	{
		if (AttackTarget == null)
			return;
		var targetPosition = AttackTarget.transform.position;
		// Flattening the target height keeps the rotation to a turn about the vertical axis, so
		// the monster never tilts.
		targetPosition.y = transform.position.y;
		transform.LookAt(targetPosition);
	}

	private void AllCleardisableObjectMap()
	{
		foreach (Attackable.AttackedType key in disableObjectMap.Keys)
		{
			if (disableObjectMap[key])
			{
				Destroy(disableObjectMap[key]);
			}
		}
	}
	
	public override Vector3 GetEffectPos()
	{
		var effectPos = transform.position;

		// For example, with boundingHeight 0.5, a local y scale of 2, a bip scale of 1 and
		// stunStarHeight 0.3, the effect sits 1.3 above the pivot.
		effectPos.y += (stunStarHeight + (boundingHeight * transform.localScale.y * m_bip.transform.localScale.y));

		return effectPos;
	}

	protected override void OnAwake()
	{
		// m_go is checked after waits in AttackedMaterial to stop once the object has been
		// destroyed.
		m_go = gameObject;
		if (GHGlobal.ShowDebugLog)
		{
			Debug.LogWarning(gameObject.layer + ":" + name + "::" + isAlly);
		}
		base.OnAwake();
		SceneLoader.needStopAllCorutineComponents.Add(this);
		kind = Attackable.Kind.Monster;

		// Only the first knockback animation change entry is kept. An empty array leaves the state
		// unchanged.
		if (knockbackAniChange.Length >= 1)
		{
			afterKnockbackAniChangeState = AfterKnockbackAniChangeState.ReadyTochange;
			if (knockbackAniChange.Length > 1)
			{
				var reservedItem = knockbackAniChange[0];
				knockbackAniChange = new KnockbackAniChange[1];
				knockbackAniChange[0] = reservedItem;
			}
		}

		var skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		if (skinnedMeshRenderer != null)
		{
			// boundingHeight comes from the x half-extent. A SkinnedMeshRenderer supplies local
			// bounds; the MeshRenderer fallback gives world-space bounds.
			boundingHeight = skinnedMeshRenderer.localBounds.extents.x;
		}
		else
		{
			var meshRenderer = GetComponentInChildren<MeshRenderer>();
			boundingHeight = meshRenderer.bounds.extents.x;
		}

		//Capsule
		var capsuleCollider = GetComponent<Collider>() as CapsuleCollider;
		// A capsule narrower than the agent shrinks the agent radius to the collider radius minus
		// 0.01 plus its horizontal center offset. For example, radius 0.5 with center (0.1, 1, 0)
		// gives 0.59. normalRadius keeps that value.
		if (capsuleCollider != null && capsuleCollider.radius < navMeshAgent.radius)
		{
			var center = capsuleCollider.center;
			center.y = 0;
			navMeshAgent.radius = capsuleCollider.radius - 0.01f + center.magnitude;
			normalRadius = navMeshAgent.radius;
		}
		else
		{
			//Sphere
			var sphereCollider = GetComponent<Collider>() as SphereCollider;
			if (sphereCollider != null && sphereCollider.radius < navMeshAgent.radius)
			{
				var center = sphereCollider.center;
				center.y = 0;
				navMeshAgent.radius = sphereCollider.radius - 0.01f + center.magnitude;
				normalRadius = navMeshAgent.radius;
			}
		}

		monsters.Add(this);
		// Option animation names fill only the slots left null, so names set on the component take
		// precedence.
		if (option != null)
		{
			if (monster_stun == null)
			{
				monster_stun = option.monster_stun;
			}
			if (monster_attacked == null)
			{
				monster_attacked = option.monster_attacked;
			}
			if (monster_die == null)
			{
				monster_die = option.monster_die;
			}
			if (monster_idle == null)
			{
				monster_idle = option.monster_idle;
			}
			if (monster_run == null)
			{
				monster_run = option.monster_run;
			}
			if (monster_walk == null)
			{
				monster_walk = option.monster_walk;
			}
			if (monster_watching == null)
			{
				monster_watching = option.monster_watching;
			}


			ConfigAnimationSetting();
		}

		// In the arena before the fight, the defense idle clip plays when the bip's Animation has
		// it, and plain idle plays otherwise.
		if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && !GHStage.IsFight)
		{
			if(m_bip.GetComponent<Animation>().GetClip(AniKind.monster_defenseIdle) != null)
			{
				PlayAnimation(AniKind.monster_defenseIdle);
			}
			else
			{
				PlayAnimation(AniKind.idle);
			}
		}

		// Menu monsters get no navigation, are placed at y 0 and run the menu loop. Every other
		// mode gets a gravity-free Rigidbody if none exists and runs the main loop.
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			navMeshAgent = GetComponent<NavMeshAgent>();
			navMeshAgent.enabled = false;
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
			StartCoroutine(StartMenuFSM());
		}
		else
		{
			if (GetComponent<Rigidbody>() == null)
			{
				Rigidbody rig = gameObject.AddComponent<Rigidbody>();
				rig.useGravity = false;
			}
			StartCoroutine(StartMainFSM());
		}
	}

	protected override void StartRegistFsmMethod()
	{
		RegistFsmMethod();
	}

	private int RegistFsmMethod()
	{
		// The running fsmIndex continues from the base registration, is passed by reference
		// through each AddMethod call, and its final value is returned.
		int fsmIndex = base.RegistFsmMethod();

		AddMethod(AfterAttacked, ref fsmIndex, 100, AfterAttacked);
		AddMethod(ChangeAppearnceFsm, ref fsmIndex, 100);
		AddMethod(Chase, ref fsmIndex, 100);
		AddMethod(DefaultPositionMove, ref fsmIndex, 100);
		AddMethod(DieCo, ref fsmIndex, 200, DieCo);
		AddMethod(Escape, ref fsmIndex, 200, Escape);
		AddMethod(FollowFsm, ref fsmIndex, 100);
		AddMethod(FollowPlayerStance, ref fsmIndex, 100);
		AddMethod(GotoPositionCo, ref fsmIndex, 100);
		AddMethod(IdleAnimation, ref fsmIndex, 100);
		AddMethod(MenuIdle, ref fsmIndex, 100);
		AddMethod(MoveToAttackAblePosition, ref fsmIndex, 100);
		AddMethod(OnCustomAttack, ref fsmIndex, 100);
		AddMethod(PolymorphSkill, ref fsmIndex, 150);
		AddMethod(RandomMove, ref fsmIndex, 100);
		AddMethod(RunAwayFromTarget, ref fsmIndex, 100);
		AddMethod(RunAwayToRegenPointCo, ref fsmIndex, 100);
		AddMethod(WaitTarget, ref fsmIndex, 100);
		AddMethod(WarpToPlayerFsm, ref fsmIndex, 160);
		AddMethod(WarpToTargetAroundFsm, ref fsmIndex, 160);
		AddMethod(ContinueTimeStop, ref fsmIndex, 100);
		AddMethod(ContinueStun, ref fsmIndex, 100);
		AddMethod(FixedTimeRandomMove, ref fsmIndex, 100);

		return fsmIndex;
	}

	private IEnumerator AttackedMaterial()
	{
		// While the Clocking buff is on, the hit flash is skipped entirely.
		if (GetIsBuffOn(FsmState.Clocking))
		{
			yield break;
		}

		// Flashes the start color, then the end color, then restores the original color and
		// shader. It stops early if the object is destroyed during a wait.
		meshRenderer.material.shader = attackedShader;
		meshRenderer.material.color = attackedColorStart;
		yield return new WaitForSeconds(attackedColorStartInterval);
		if (m_go == null)
		{
			yield break;
		}
		meshRenderer.material.color = attackedColorEnd;
		yield return new WaitForSeconds(attackedColorEndInterval);

		if (m_go == null)
		{
			yield break;
		}
		meshRenderer.material.color = originalColor;
		meshRenderer.material.shader = originalShader;
	}

	public void EnemySelectTargetMaterial()
    {
		StartCoroutine(EnemySelectTargetMaterialCo());
	}

	IEnumerator EnemySelectTargetMaterialCo()
    {
		// Flashes twice. Each pass restores the color captured at its own start, but always resets
		// the shader to originalShader.
		for(int i = 0; i < 2; i++)
        {
			Color oriColor = meshRenderer.material.color;
			meshRenderer.material.shader = attackedShader;
			meshRenderer.material.color = attackedColorStart;
			yield return new WaitForSeconds(selectedColorStartInterval);
			meshRenderer.material.color = attackedColorEnd;
			yield return new WaitForSeconds(selectedColorEndInterval);
			meshRenderer.material.color = oriColor;
			meshRenderer.material.shader = originalShader;
		}
    }

	protected IEnumerator Stiffen()
	{
		stiffType = StiffState.stiffenWaitContinue;
		// This lookup needs lastPlayAnimationName to be a key of attackStiffMotionDic. InitAttacks
		// adds keys only for attacks with a positive stiffTime.
		SetAnimationSpeed(attackStiffMotionDic[lastPlayAnimationName].stiffSpeed, lastPlayAnimationName);
		// If stiffEndAttackTime has already passed, the state goes straight from
		// stiffenWaitContinue to noStiffen.
		while (stiffEndAttackTime > Time.time)
		{
			stiffType = StiffState.stiffenWait;
			yield return null;
		}

		stiffType = StiffState.noStiffen;

		if (attackStiffMotionDic.ContainsKey(lastPlayAnimationName))
		{
			SetAnimationSpeed(attackStiffMotionDic[lastPlayAnimationName].originalSpeed, lastPlayAnimationName);
		}
	}

	/// <summary>
	/// Adds attacks only on its first call; later calls return false. skillDamageRatio is indexed
	/// by list position, so if attack2 has no clip, attack3 takes skillDamageRatio[1].
	/// </summary>
	protected virtual bool InitAttacks_Added(bool patternChange,float _accuedamage)
	{
		if (isInitAttacks_Added == true)
		{
			return false;
		}

		isInitAttacks_Added = true;

		if (attack1.animationClip != null)
		{
			monsterAttacks.Add(attack1);
		}
		if (attack2.animationClip != null)
		{
			monsterAttacks.Add(attack2);
		}
		if (attack3.animationClip != null)
		{
			monsterAttacks.Add(attack3);
		}
		if (attack4.animationClip != null)
		{
			monsterAttacks.Add(attack4);
		}

		for (int i = 0; i < monsterAttacks.Count; ++i)
		{
			InitAttackDamgeRatio(monsterAttacks[i], skillDamageRatio[i]);
		}

		return true;
	}

	void InitAttacks(bool patternChange,float _accuedamage = 0)
	{
		// The range bounds are reset so that InitAttackDamgeRatio can fold each attack into fresh
		// minimum and maximum values.
		minAttackableRange = float.MaxValue;
		maxAttackableRange = 0;

		// isMainGameMode is true only on the first, list-building call. Skill additions and
		// per-attack range scaling happen only then.
		bool isMainGameMode = InitAttacks_Added(patternChange,_accuedamage);

		if (isMainGameMode)
		{
			if (isAlly && activeSkill.animationClip != null)
			{
				activeSkill.attackChance *= option.matchAllyActiveChance;
				monsterAttacks.Add(activeSkill);
			}
			bool isEnemyWithSkill = false;
			// Enemy skills apply to non-allies in MonsterArena and WindowDungeon, and to helper
			// allies in WindowDungeon.
			if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && !isAlly)
			{
				isEnemyWithSkill = true;
			}

			if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon && !isAlly)
			{
				isEnemyWithSkill = true;
			}

			if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon && isAlly && isHelper)
			{
				isEnemyWithSkill = true;
			}

			if (isEnemyWithSkill)
			{
				if (enemyActiveSkill.animationClip != null)
				{
					enemyActiveSkill.attackChance *= option.matchEnemyActiveChance;
					monsterAttacks.Add(enemyActiveSkill);
				}
			}

			if (guardianSkillAttribute != null)
			{
				// For example, CoolTime 10, ReduceCoolTime 0.5 and level 5 give 10 - 0.5 * 4 = 8.
				// A negative result is only logged, and only when debug logging is on.
				float coolTime = guardianSkillAttribute.CoolTime - ((guardianSkillAttribute.ReduceCoolTime) * ((int)guardianSkillLevel - 1));
				if (GHGlobal.ShowDebugLog && coolTime < 0)
					Debug.LogError(string.Format("coolTime : {0}", coolTime));
				activeSkill.coolTime = coolTime;
				// activeSkill is initialised here even when it was not added to monsterAttacks. If
				// its chance is positive, it still widens the range bounds.
				InitAttackDamgeRatio(activeSkill, guardianSkillAttribute.SkillDamageRatio);

				if (isEnemyWithSkill)
				{
					enemyActiveSkill.coolTime = coolTime;
					InitAttackDamgeRatio(enemyActiveSkill, guardianSkillAttribute.SkillDamageRatio);
				}
			}
		}

		for (int i = 0; i < monsterAttacks.Count; ++i)
		{
			if (monsterAttacks[i].animationClip == null)
			{
				continue;
			}

			if (isRaidBoss == false)
			{
				if (isMainGameMode)
				{
					foreach (var attack in monsterAttacks[i].attacks)
					{
						attack.attackRange *= transform.localScale.x;
					}
				}
			}

			// Clips were added to m_bip by InitAttackDamgeRatio before this loop, so their
			// animation states exist here. Attacks whose clip name has no state are skipped.
			AnimationState animationState = m_bip[monsterAttacks[i].animationClip.name];
			if (animationState == null)
			{
				continue;
			}

			attackMotionDic[monsterAttacks[i].animationClip.name] = animationState.speed;

			if (monsterAttacks[i].stiffTime <= 0.0f)
			{
				continue;
			}

			var item = new AttackMotionInfo();
			item.originalSpeed = m_bip[monsterAttacks[i].animationClip.name].speed;
			item.stiffSpeed = monsterAttacks[i].stiffSpeed;
			item.stiffTime = monsterAttacks[i].stiffTime;
			attackStiffMotionDic[monsterAttacks[i].animationClip.name] = item;
		}


		{
			if (skillHitMaxCount != 0)
			{
				// skillmaxDamage is AttackDamage times skillHitMaxCount, and is left unchanged
				// when the count is zero.
				skillmaxDamage = AttackDamage * skillHitMaxCount;
			}
		}
		attack1.SetattackValueType(AttackValueType.Attack1);
		attack2.SetattackValueType(AttackValueType.Attack2);
		attack3.SetattackValueType(AttackValueType.Attack3);
		attack4.SetattackValueType(AttackValueType.Attack4);
		activeSkill.SetattackValueType(AttackValueType.ActiveAttack);
		enemyActiveSkill.SetattackValueType(AttackValueType.ActiveAttack);
	}

	/// <summary>
	/// initedAttack makes the scaling one-time per attack, so repeat calls do not rescale. For
	/// example, AttackDamage 100 with ratio 1.5 gives realDamage 150, and a range of 3 at x scale 2
	/// becomes 6.
	/// </summary>
	protected void InitAttackDamgeRatio(MonsterCustomAttack monsterCustomAttack, float skillDamageRatio)
	{
		if (monsterCustomAttack.animationClip == null)
		{
			return;
		}

		var alreadyInited = true;
		if (initedAttack.Contains(monsterCustomAttack) == false)
		{
			initedAttack.Add(monsterCustomAttack);
			alreadyInited = false;
		}

		if (!alreadyInited)
		{
			m_bip.AddClip(monsterCustomAttack.animationClip, monsterCustomAttack.animationClip.name);
			monsterCustomAttack.realDamage = AttackDamage * skillDamageRatio;
			monsterCustomAttack.maxAttackableRange *= transform.localScale.x;
			monsterCustomAttack.minAttackableRange *= transform.localScale.x;
		}

		// Only attacks with a positive chance widen maxAttackableRange and narrow
		// minAttackableRange. This part runs on every call.
		if (monsterCustomAttack.attackChance > 0.0f)
		{
			if (maxAttackableRange < monsterCustomAttack.maxAttackableRange)
			{
				maxAttackableRange = monsterCustomAttack.maxAttackableRange;
			}
			if (minAttackableRange > monsterCustomAttack.minAttackableRange)
			{
				minAttackableRange = monsterCustomAttack.minAttackableRange;
			}
		}

		if (alreadyInited == false)
		{
			// Effects come first and attacks follow, so every CustomDamage entry of the attack
			// receives the same ratio.
			var customDamageList = new CustomDamage[monsterCustomAttack.effects.Length + monsterCustomAttack.attacks.Length];
			monsterCustomAttack.effects.CopyTo(customDamageList, 0);
			monsterCustomAttack.attacks.CopyTo(customDamageList, monsterCustomAttack.effects.Length);

			foreach (var attack in customDamageList)
			{
				attack.realDamageRatio = attack.skillDamageRatio = skillDamageRatio;
			}
		}
	}

	protected override void SetNetworkID(long id)
	{
		OriginalNetworkID = id;
		Debug.LogWarning(String.Format("{1} SetNetworkID ::{0}", id, name));
		// A second monster given the same id replaces the first in NetworkMonsters.
		NetworkMonsters[id] = this;

		if (GHGlobal.DevOption[DevOptionType.RecordLogString])
			logString += "networkID : " + id.ToString();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (PartyPlayManager.IsNetworkGameMode)
		{
			// In network mode, the command indices are stored in the actor status before the
			// monster is dropped from NetworkMonsters.
			var item = PartyPlayManager.GetActorStatus(NetworkID);
			item.commandIndex = NetworkCommandIndex;
			item.attackCommandIndex = NetworkAttackCommandIndex;
			NetworkMonsters.Remove(NetworkID);
		}
		monsters.Remove(this);
		ChangeSelectGuardian();
		DestroyChildObject();
		if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid && isAlly)
		{
			RemoveUserGuardian(this);
		}
	}

	protected virtual IEnumerator StartMenuFSM()
	{
		// Waits until isOnStarted is set, plus one more frame, before recording startPoint.
		while (!isOnStarted)
		{
			yield return null;
		}


		yield return null;
		startPoint = transform.position;

		if (NetworkValueCheckFsm == null)
		{
			NetworkValueCheckFsm = MenuIdle;
		}

		// Each pass runs the current fsm coroutine to completion, with StateChange cleared first.
		while (fsm != null)
		{
			StateChange = false;
			yield return StartCoroutine(fsm());
		}
	}

	public IEnumerator StartMainFSM()
	{

		while (!isOnStarted)
		{
			yield return null;
		}

		yield return null;

		if (isAlly)
		{
			if (StagePropertie.GameMode == GHGlobal.GameMode.StageMain || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid|| StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
			{
				// Allies in the stage modes wait until OwnerPlayer is assigned.
				while (OwnerPlayer == null)
				{
					yield return null;
				}
			}
		}

		if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && !GHStage.IsFight)
		{
			// In the arena before the fight, this coroutine ends without entering the loop.
			yield break;
		}

		if (AttackTarget == null || AttackTarget.IsDie())
		{
			SetNearestTarget();
		}

        if (logOn && GHGlobal.ShowDebugLog)
			Debug.Log("StartMainFSM");

		forceAttackTiming = true;

		if (monsterOptionPropertie.noCollide)
		{
			// The search radius is whatever maxAttackableRange currently holds, which InitAttacks
			// computes.
			AttackTarget = FindNearestAttackTarget(this, transform.position, isAlly, maxAttackableRange,isConfusion);
			if (AttackTarget == null)
			{
				NetworkValueCheckFsm = WaitTarget;
			}
			else
			{
				NetworkValueCheckFsm = OnCustomAttack;
			}
		}
		else
		{
			if (StagePropertie.GameMode == GHGlobal.GameMode.StageMain || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid || StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
			{
				NetworkValueCheckFsm = RandomMove;
			}
		}
		startPoint = transform.position;

		// MainFSM(false) runs only when no state was chosen above.
		if (NetworkValueCheckFsm == null)
		{
			MainFSM(false);
		}

        if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid || StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
        {
            StartCoroutine(IdleAnimation());
            // Faces the world origin at the monster's own height, then waits while the raid
            // manager exists until the fight starts.
            Vector3 targetPosition = Vector3.zero;
			targetPosition.y = transform.position.y;
			transform.LookAt(targetPosition);

            if (BossRaidWarManager.instance || StageRaidManager.instance)
            {
                if (isBoss)
                {
                    RaidBossAnimationPlayer.SetStartBossIdleAnimation();
                }
            }

            while (BossRaidWarManager.instance)
            {
                if (GHStage.IsFight)
                {
                    break;
                }
                yield return null;
            }
        }

		if (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
		{
			StartCoroutine(IdleAnimation());

			Vector3 targetPosition = Vector3.zero;
			targetPosition.y = transform.position.y;
			transform.LookAt(targetPosition);

			while (WindowDungeonManager.instance)
			{
				if (GHStage.IsFight)
				{
					break;
				}

				yield return null;
			}
		}

		if (PartyPlayManager.IsNetworkGameMode)
		{
			while (!PartyPlayManager.IngNetworkGame)
			{
				yield return null;
			}
		}

		while (fsm != null)
		{
			// While the arena is not ready, idle plays and the pass is skipped without running
			// fsm.
			if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && !GHStage.IsArenaReady)
			{
				PlayAnimation(idleAniName);
				yield return null;
				continue;
			}

			if (!gameObject.activeInHierarchy)
			{
				break;
			}
			if (BossRaidResult.instance && BossRaidResult.instance.GetisLiveResult())
			{
				NetworkValueCheckFsm = IdleAnimation;
			}

			// A negative HP or the Die state starts dying before the next state runs.
			if (((float)HitPoint < 0.0f) || state == State.Die)
			{
				BeginDie();
			}

			StateChange = false;


			yield return StartCoroutine(fsm());
		}
	}
}
