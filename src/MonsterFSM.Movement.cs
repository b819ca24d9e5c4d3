/*
 * Monster behaviour for spawning attack effects, resolving melee hits, taking damage and moving
 * between states. Each state is a coroutine assigned to NetworkValueCheckFsm, and most states end
 * by picking the next one, either directly or through MainFSM, which chooses between idle, chase,
 * return-to-owner and wandering. A melee hit flows from ProcessMeleeAttack to one DelayedAttack
 * per attack entry, then through SetAttackTarget into the target's OnAttacked, which turns the hit
 * into a MonsterAttackOption for OnDamage. Loops re-check StateChange or stateChange after
 * yielding, so a state assigned elsewhere stops the running one. Movement shares navMeshAgent,
 * AttackTarget, OwnerPlayer and startPoint.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public partial class MonsterFSM : AnimateEnemy
{
	/// <summary>
	/// Each awakening name has its own cooldown. The next allowed time is stored in
	/// awakeningMakeArrowContinueTimeMap. After waiting spawnWaitTime, the method spawns the
	/// awakening effect against the current attack target, passing true for the last argument. For
	/// example, with spawnCoolTime 5, a trigger at time 10 stores 15, and a second trigger at time
	/// 12 exits at once.
	/// </summary>
	protected IEnumerator InstantiateEffectAwakeningTrigger(Vector3 effectCreatePoint, GlobalData.AwakeningName _awakeName)
	{
		if (awakeningMakeArrowContinueTimeMap.ContainsKey(_awakeName) && awakeningMakeArrowContinueTimeMap[_awakeName] > UnityEngine.Time.time)
		{
			yield break;
		}
		// The cooldown is stamped before the wait. A second trigger during the wait is rejected,
		// even if this one later stops because CurrentAttack has become null.
		awakeningMakeArrowContinueTimeMap[_awakeName] = awakeMakePrefamSkillInfo.spawnCoolTime + UnityEngine.Time.time;

		float _waitTime = awakeMakePrefamSkillInfo.spawnWaitTime + UnityEngine.Time.time;
		// This polls scaled Time.time each frame, so the wait does not advance while the time
		// scale is zero.
		while (_waitTime > UnityEngine.Time.time)
		{
			yield return null;
		}

		// The effect belongs to the attack in progress. If no attack is active once the wait ends,
		// nothing is spawned.
		if (CurrentAttack == null)
		{
			yield break;
		}

		StartCoroutine(DelayedEffectInstantiate(
			effectCreatePoint,
			awakeMakePrefamSkillInfo._effectInfo,

			fsmChangeIndex, attackTarget, CurrentAttack, true));
	}

	/// <summary>
	/// Starts one delayed spawn for each named effect of CurrentAttack, plus one for each of its
	/// copies. The leftover attackEffects are released first. A multi-target attack draws a new
	/// target from targetSelector for each named effect. A single-target attack passes a null
	/// target, leaving DelayedEffectInstantiate to decide what a null target means.
	/// </summary>
	protected void InstantiateEffect(Vector3 effectCreatePoint)
	{
		if (attackEffects != null)
		{
			attackEffects.Release();
			if (attackEffects.size > 0)
			{
				// Release is expected to empty the collection. A non-zero size after it is only
				// logged, and the method carries on.
				Debug.LogWarning("attackEffects.Count > 0");
			}
		}

		Attackable eachTargetAttackable = null;

		if (CurrentAttack.useMultiTarget)
		{
			if (targetSelector == null)
			{
				targetSelector = new TargetSelector();
			}

			// The search radius is the attack's maximum range widened by the current target's
			// radius. AttackTarget must therefore be non-null for a multi-target attack.
			targetSelector.Init(transform.position, CurrentAttack.maxAttackableRange + AttackTarget.GetRadius(), isAlly);
		}

		foreach (var effect in CurrentAttack.effects)
		{
			if (string.IsNullOrEmpty(effect.effectName))
			{
				// An effect with no name is skipped before a target is drawn, so it uses up no
				// target from the selector.
				continue;
			}


			if (CurrentAttack.useMultiTarget)
			{
				eachTargetAttackable = targetSelector.GetNextTarget();
			}

			StartCoroutine(DelayedEffectInstantiate(
				effectCreatePoint,
				effect,
				fsmChangeIndex,
				eachTargetAttackable,
				CurrentAttack,
				false));

			// copyEffect is read without a null check, so every effect needs an array here, even
			// an empty one.
			if (effect.copyEffect.Length > 0)
			{
				for (int i = 0; i < effect.copyEffect.Length; i++)
				{
					CustomEffect newEffect = new CustomEffect();
					newEffect.damageRatio = effect.damageRatio;
					newEffect.skillDamageRatio = effect.skillDamageRatio;
					newEffect.realDamageRatio = effect.realDamageRatio;
					newEffect.effectName = effect.effectName;
					newEffect.effectScale = effect.effectScale;
					newEffect.followMonster = effect.followMonster;
					newEffect.maintainHorizontal = effect.maintainHorizontal;
					newEffect.createHeadDirection = effect.createHeadDirection;
					// A copy's delay adds to the base delay. A copy delay of 0.2 on a base of 0.5
					// spawns 0.7 s after the call. The offset, by contrast, replaces the base
					// offset instead of adding to it. Copies hit the same target that the original
					// effect drew.
					newEffect.delayTime = effect.copyEffect[i].delayTime + effect.delayTime;
					newEffect.offsetPosition = effect.copyEffect[i].offsetPosition;

					StartCoroutine(DelayedEffectInstantiate(
									effectCreatePoint,
									newEffect,
									fsmChangeIndex,
									eachTargetAttackable,
									CurrentAttack,
									false));
				}
			}
		}

		if (CurrentAttack.useMultiTarget)
		{
			// The selector is cleared after each pass, and the next multi-target call runs Init
			// again.
			targetSelector.Clear();
		}
	}

	/// <summary>
	/// Waits out one attack entry's delay, then applies the hit to every valid target in range. The
	/// delay is divided by increasedAtkSpeed, which must be above zero, and is measured from
	/// customAttackStartTime plus the stiff window. For example, delay 0.6 at speed 1.5 gives 0.4.
	/// With a start of 10 and a stiff window of 0.2, the hit lands at 10.6.
	/// </summary>
	private IEnumerator DelayedAttack(CustomAttack attack)
	{
		currentAttackSaved = CurrentAttack;

		float waitEndTime = attack.delayTime;

		float stiffWaitTime = stiffEndAttackTime - stiffStartAttackTime;

		float tempDelaySpeed = 1f / increasedAtkSpeed;
		while (!StateChange && waitEndTime * tempDelaySpeed + customAttackStartTime + stiffWaitTime > UnityEngine.Time.time)
		{
			yield return null;
		}

		// A state change during the wait cancels the hit completely.
		if (StateChange)
		{
			yield break;
		}

		isAttacking = false;

		// An allied monster hits non-allied monsters and props of the other side. Under confusion
		// it also hits allies. Monsters that are actually hit get this monster as their
		// AttackTarget, so they turn on it.
		if (isAlly)
		{
			foreach (var eachPlayer in monsters)
			{
				if (eachPlayer == null || eachPlayer.state == Attackable.State.Die)
				{
					continue;
				}

				if (eachPlayer.isAlly && isConfusion == false)
				{
					continue;
				}

				bool checkAttack = SetAttackTarget(attack, eachPlayer);
				if (checkAttack)
				{
					eachPlayer.AttackTarget = this;
				}
			}

			foreach (var attackable in AttackableProp.attackableProps)
			{
				if (attackable == null || attackable.HP <= 0)
				{
					continue;
				}

				if (attackable.isAlly == isAlly && isConfusion == false)
				{
					continue;
				}

				SetAttackTarget(attack, attackable);
			}
		}
		else
		{
			// A non-allied monster hits every living player regardless of confusion. It then hits
			// allied monsters, or all monsters under confusion. Props are not checked on this
			// side.
			foreach (var eachPlayer in Player.AllPlayers)
			{
				if (eachPlayer == null || eachPlayer.state == Attackable.State.Die)
				{
					continue;
				}

				SetAttackTarget(attack, eachPlayer);
			}

			foreach (var eachPlayer in monsters)
			{
				if (eachPlayer == null || eachPlayer.state == Attackable.State.Die)
				{
					continue;
				}

				if (!eachPlayer.isAlly && isConfusion == false)
				{
					continue;
				}

				bool checkAttack = SetAttackTarget(attack, eachPlayer);
				if (checkAttack)
				{
					eachPlayer.AttackTarget = this;
				}
			}
		}
	}

	/// <summary>
	/// Tests one target against one attack entry and applies the hit on success, returning whether
	/// it hit. The attack point is moved by the entry's offset along the monster's forward and
	/// right axes. It is then raised or lowered to the target's height, so the range test is
	/// horizontal. A hit needs a distance strictly below attackRange plus the target radius.
	/// </summary>
	private bool SetAttackTarget(CustomAttack attack, Attackable eachPlayer)
	{
		bool checkAttack = false;
		Vector3 attackPosition = transform.position;
		attackPosition += transform.forward * attack.offsetPosition.z;
		attackPosition += transform.right * attack.offsetPosition.x;
		attackPosition.y = eachPlayer.transform.position.y;

		var distance = Vector3.Distance(eachPlayer.transform.position, attackPosition);
		if (distance < (attack.attackRange + eachPlayer.GetRadius()))
		{
			// An angle of 180 or more counts as a full circle. A smaller value is a half-angle
			// measured from forward: 60 covers a 120 degree cone.
			if (attack.attackAngle >= 180)
			{
				checkAttack = true;
			}
			else
			{
				Vector3 targetDir = eachPlayer.transform.position - attackPosition;
				Vector3 forward = transform.forward;

				float angle = Vector3.Angle(targetDir, forward);
				if (Mathf.Abs(angle) <= attack.attackAngle)
				{
					checkAttack = true;
				}
			}
		}

		if (checkAttack)
		{
			Attackable.AttackInfo attackInfo = new Attackable.AttackInfo();

			attackInfo.attackPosition = attackPosition;
			attackInfo.damage = AttackDamage;

			attackInfo.attackedType = attack.attackedType;
			attackInfo.damageOption = attack.damageOption;
			attackInfo.forceDamage = attack.forceDamage;
			attackInfo.moveBack = attack.moveBack;
			attackInfo.damageRatio = attack.skillDamageRatio;

			// The awakening bonus is only added when it is positive. A value of zero or below
			// leaves the entry's stun time unchanged.
			attackInfo.skillStunStopTime = attack.stunStopTime;

			float increaseTime = GetAwakeningPassiveValue(GlobalData.AwakeningName.Add_ActiveSkillContinueTime, 1);
			if (increaseTime > 0)
			{
				attackInfo.skillStunStopTime += increaseTime;
			}

			attackInfo.skillStunRecoveryTime = attack.stunReconveryTime;

			attackInfo.attacker = this;
			attackInfo.damageType = attack.damageType;
			// This records the whole current attack, not the single entry being tested.
			attackInfo.monsterCustomAttack = CurrentAttack;

			eachPlayer.OnAttacked(attackInfo);
			// effectPositionRatio places the hit effect between the attack point (0) and the
			// target's position (1).
			Vector3 effectPosition = Vector3.Lerp(attackPosition, eachPlayer.transform.position, attack.effectPositionRatio);

			//이펙트 옵션 설정에 따른 이펙트 표시 유무
			if (gHGlobal == null || gHGlobal.visiblEffect == true)
			{
				// A missing pool only changes how the object is created: the code falls back to
				// TG.Instantiate below.
				if (spawnPool == null && GHGlobal.ShowDebugLog)
				{
					Debug.Log("(spawnPool == null)");
				}

				// Hit effects are only spawned for targets tagged "Hunter". An effect with a
				// MoveToTarget component follows the target; any other effect is placed once.
				if (eachPlayer.tag == "Hunter")
				{
					GameObject bundleObject = BundleManager.Load(attackToPlayerEffect, typeof(GameObject)) as GameObject;
					GameObject go = spawnPool != null ? spawnPool.Spawn(bundleObject) : TG.Instantiate(bundleObject) as GameObject;

					var moveComp = go.GetComponent<MoveToTarget>();
					if (moveComp != null)
					{
						moveComp.target = eachPlayer.transform;
					}
					else
					{
						if (attackEffectCenter)
							go.transform.position = eachPlayer.transform.position;
						else
							go.transform.position = effectPosition;
					}
				}
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Converts an incoming AttackInfo into a MonsterAttackOption and passes it to OnDamage.
	/// customAttack is left null, and the skill is carried in monsterSkill instead. A monster in
	/// sheep form takes no hits at all. A hidden renderer also blocks the damage, unless an
	/// appearance change is in progress.
	/// </summary>
	public override void OnAttacked(Attackable.AttackInfo attackInfo, MessageFrom messageFrom = MessageFrom.FromLocal)
	{
		if (isSheep)
		{
			return;
		}

		Vector3 _attackPosition = attackInfo.attackPosition;
		float _attackDamage = attackInfo.damage;
		Attackable.AttackedType _attackedType = attackInfo.attackedType;
		float _attackMoveBack = attackInfo.moveBack;
		float _attackDamageRatio = attackInfo.damageRatio;
		float _attackStunStopTime = attackInfo.skillStunStopTime;
		float _attackStunRecoveryTime = attackInfo.skillStunRecoveryTime;
		MonsterFSM attacker = attackInfo.attacker;

		MonsterAttackOption baseAttackOption = new MonsterAttackOption();
		baseAttackOption.forceDamage = attackInfo.forceDamage;
		baseAttackOption.damageType = attackInfo.damageType;
		baseAttackOption.damageOption = attackInfo.damageOption;

		baseAttackOption.damage = _attackDamage;
		baseAttackOption.attackMoveBack = _attackMoveBack;
		baseAttackOption.attackedType = _attackedType;
		baseAttackOption.attackPosition = _attackPosition;
		baseAttackOption.customAttack = null;

		baseAttackOption.attackDamageRatio = _attackDamageRatio;
		baseAttackOption.skillStunTime = _attackStunStopTime;
		baseAttackOption.skillStunRecoveryTime = _attackStunRecoveryTime;
		baseAttackOption.attacker = attacker;
		baseAttackOption.monsterSkill = attackInfo.monsterCustomAttack;

		baseAttackOption.SetuseAttackElement(attackInfo.GetuseAttackElement());
		baseAttackOption.SetattackElement(attackInfo.GetattackElement());
		baseAttackOption.SetisFieldAtkSkill(attackInfo.GetisFieldAtkSkill());
		baseAttackOption.SetisDontHitEffect(attackInfo.GetisDontHitEffect());

		if (meshRenderer != null && meshRenderer.enabled == false && !ischangeAppearnce)
		{
			return;
		}

		OnDamage(baseAttackOption, true);
	}

	/// <summary>
	/// All entries start in the same frame. Each DelayedAttack then waits for its own delay,
	/// measured from the shared customAttackStartTime.
	/// </summary>
	protected void ProcessMeleeAttack()
	{
		var eachAttacks = CurrentAttack.attacks;
		foreach (var attack in eachAttacks)
		{
			StartCoroutine(DelayedAttack(attack));
		}
	}

	/// <summary>
	/// Runs back to startPoint and waits until it is within 1 unit on the ground plane; this wait
	/// does not check for a state change. It then plays the spawn effect, stops the agent, clears
	/// the state and starts the fade-out that destroys the monster.
	/// </summary>
	protected IEnumerator Escape()
	{
		PlayAnimation(AniKind.run);

		NavAgentUpdate(true);

		if (navMeshAgent && navMeshAgent.enabled)
		{
			SetNavDestinationAndLookAt(startPoint);
		}

		while (GetDistance2D(startPoint) > 1)
		{
			yield return null;
		}

		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("SpawnEffectPre"));
		GameObject effectGo = BundleManager.InstantiateObject("SpawnEffectPre", transform.position, Quaternion.identity) as GameObject;

		ChangeEffectScale(effectGo);

		NavAgentUpdate(false);
		NetworkValueCheckFsm = null;

		StartCoroutine(DestoryTransparentCo());
	}

	/// <summary>
	/// Switches the body material to a transparent shader and fades its alpha from 0.5 to 0 over
	/// spawnEffectRegenTime, then destroys the monster. For example, with a regen time of 2 and 1 s
	/// left, alpha is 0.25. Reading meshRenderer.material gives this renderer its own material
	/// instance, so other monsters keep their look.
	/// </summary>
	private IEnumerator DestoryTransparentCo()
	{
		var goblinHunterOption = GoblinHunterOption.instance;
		float spawnEffectRegenTime = goblinHunterOption.spawnEffectRegenTime;
		float endHideTime = UnityEngine.Time.time + spawnEffectRegenTime;

		Material bodyMaterial = null;
		if (meshRenderer)
		{
			bodyMaterial = meshRenderer.material;
			if (bodyMaterial)
			{
				bodyMaterial.shader = Shader.Find("TG/Transparent");
			}
		}

		while (UnityEngine.Time.time < endHideTime)
		{
			if (bodyMaterial)
			{
				bodyMaterial.color = new Color(1f, 1f, 1f, (endHideTime - UnityEngine.Time.time) / spawnEffectRegenTime * 0.5f);
			}
			yield return new WaitForEndOfFrame();
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// Only a living, non-allied monster can be sent back to its spawn point.
	/// </summary>
	public void EscapeResenPoint()
	{
		if (logOn)
		{
			Debug.Log("EscapeResenPoint");
			LogString("EscapeResenPoint");
		}

		if (IsDie())
			return;

		if (isAlly)
			return;

		NetworkValueCheckFsm = Escape;
	}

	/// <summary>
	/// Moves toward the target until it comes within attack range, reaches the chase point, gets
	/// stuck, or its state changes. A random offset of up to 3 units on x and z spreads out
	/// monsters chasing the same target. With no target, an ally goes idle. An enemy wanders in
	/// stage or stage-raid modes and idles otherwise.
	/// </summary>
	protected virtual IEnumerator Chase()
	{
		if (monsterOptionPropertie.noCollide)
		{
			NetworkValueCheckFsm = IdleAnimation;

			yield break;
		}

		if (AttackTarget == null || AttackTarget.IsDie())
		{
			SetNearestTarget();
		}

		if (AttackTarget == null)
		{
			if (isAlly)
			{
				NetworkValueCheckFsm = IdleAnimation;
			}
			else
			{
				if (StagePropertie.IsStageOrStageRaid)
					NetworkValueCheckFsm = RandomMove;
				else
					NetworkValueCheckFsm = IdleAnimation;
			}

			yield break;
		}

		PlayAnimation(runAniName);
		float randomAngle = 3f;
		Vector3 randomOffsetPosition = new Vector3(GetRandomRange(-randomAngle, randomAngle), 0, GetRandomRange(-randomAngle, randomAngle));

		if (AttackTarget)
		{
			Vector3 toPos = GetNavPosition(AttackTarget.transform.position + randomOffsetPosition);

			NavAgentUpdate(true);

			SetNavDestinationAndLookAt(toPos);

			// Starting one forward-step away keeps the first frame from counting as "not moving".
			Vector3 previousPos = transform.position + transform.forward;

			int errorCount = 0;

			while (GetDistance2D(toPos) > 0.1f)
			{
				// While paused, the loop only yields, so neither the range check nor the stuck
				// counter advances.
				if (UnityEngine.Time.deltaTime == 0)
				{
					yield return null;
					continue;
				}

				if (GetTargetDistance() < maxAttackableRange)
				{
					SelectCurrentAttack();
					NetworkValueCheckFsm = OnCustomAttack;
					break;
				}

				// errorCount is never reset. The sixth frame in total with less than 0.01 of
				// movement ends the chase, even if those frames were not consecutive.
				if (Vector3.Distance(previousPos, transform.position) < 0.01f
					&& GHGlobal.TimeScale != 0)
				{
					if (errorCount < 5)
					{
						errorCount++;
					}
					else
					{
						break;
					}
				}

				previousPos = transform.position;

				yield return null;

				//상태가 바뀌었으면 더 찾을필요가 없다.
				if (StateChange)
				{
					yield break;
				}

				if (AttackTarget)
				{
					// The agent keeps following the target's live position. The loop's exit
					// distance, however, is still measured to the first chase point toPos.
					SetNavDestinationAndLookAt(AttackTarget.transform.position + randomOffsetPosition);
				}
			}
		}

		if (!StateChange)
		{
			OnDetectRange();
		}
	}

	/// <summary>
	/// Picks the next state from allegiance and target. Nav speed is reset to normal before the
	/// state-change check, so the reset happens even when the method returns early. An ally with no
	/// target idles when it is within GetPlayerOffsetDistance plus 0.5 plus its own radius of its
	/// owner. Otherwise it moves back to its default position.
	/// </summary>
	protected virtual void MainFSM(bool ignoreStateChange = false)
	{
		if (navMeshAgent)
		{
			SetNavSpeed = NormalMoveSpeed;
		}

		if (StateChange && (ignoreStateChange == false))
		{
			return;
		}

		if (AttackTarget == null || AttackTarget.IsDie())
		{
			SetNearestTarget();
		}

		if (isAlly)
		{
			if (AttackTarget == null)
			{
				if (OwnerPlayer && Vector3.Distance(transform.position, OwnerPlayer.transform.position) < GetPlayerOffsetDistance() + 0.5f + GetRadius())
				{
					NetworkValueCheckFsm = IdleAnimation;
				}
				else
				{
					NetworkValueCheckFsm = DefaultPositionMove;
				}
			}
			else
			{
				NetworkValueCheckFsm = Chase;
			}
		}
		else
		{
			if (StagePropertie.GameMode == GHGlobal.GameMode.Hell)
			{
				NetworkValueCheckFsm = Chase;
			}
			else
			{
				NetworkValueCheckFsm = RandomMove;
			}
		}
	}

	protected void LookAtPlayerFront()
	{
		// The look point lies forwardDistance behind the owner, along the owner's facing.
		Vector3 forwardPosition = OwnerPlayer.transform.position - OwnerPlayer.transform.forward * forwardDistance;
		transform.LookAt(forwardPosition);
	}

	/// <summary>
	/// Standing distance kept from the owner: the collider's half-width on x, plus 2, plus the
	/// agent radius. For example, 0.5 + 2 + 0.5 = 3. The object must have a Collider.
	/// </summary>
	private float GetPlayerOffsetDistance()
	{
		return GetComponent<Collider>().bounds.extents.x + 2f + navMeshAgent.radius;
	}

	/// <summary>
	/// In network game mode the destination is first sent as an event. A network actor then waits
	/// for waitSyncNetworkDestination to be filled and moves to that synced value instead of its
	/// own. Clearing the value afterwards makes the next call wait for a fresh one. A state change
	/// during the wait drops the move.
	/// </summary>
	private IEnumerator NavDestination(Vector3 value)
	{
		if (object.Equals(m_go, null) || null == navMeshAgent)
		{
			yield break;
		}

		if (navMeshAgent.enabled)
		{
			if (PartyPlayManager.IsNetworkGameMode)
			{
				SendEvent(RealTimeBlockType.UniqueConmmandNumber, RealTimeObjectEventType.MonsterDestinationChange,
					MyExtensions.ToByte(value), 100);

				if (IsNetworkActor)
				{
					while (waitSyncNetworkDestination == null)
					{
						yield return null;

						if (StateChange)
						{
							break;
						}
					}

					if (StateChange == false)
					{
						SetNavDestinationAndLookAt((Vector3)waitSyncNetworkDestination);
						waitSyncNetworkDestination = null;
					}
				}
				else
				{
					SetNavDestinationAndLookAt(value);
				}
			}
			else
			{
				SetNavDestinationAndLookAt(value);
			}
		}
	}

	/// <summary>
	/// Sets the agent destination. The monster only turns when the point is more than 0.1 away.
	/// Flattening y makes it rotate around the vertical axis only.
	/// </summary>
	private void SetNavDestinationAndLookAt(Vector3 value)
	{
		if (object.Equals(m_go, null) || null == navMeshAgent)
		{
			return;
		}

		if (navMeshAgent.enabled)
		{
			navMeshAgent.destination = value;

			if(Vector3.Distance(value, transform.position) > 0.1f)
			{
				value.y = transform.position.y;
				this.transform.LookAt(value);
			}
		}
	}

	/// <summary>
	/// Walks an ally back to a spot GetPlayerOffsetDistance short of its owner, on the line from
	/// the monster to the owner. Rotation is handled here by hand rather than by the agent. The
	/// walk ends when a skill becomes usable, the monster gets stuck, or the state changes. Speed
	/// and acceleration are then restored, attackable is set, and MainFSM runs if no state change
	/// occurred.
	/// </summary>
	protected override IEnumerator DefaultPositionMove()
	{
		NavAgentUpdate(true);
		navMeshAgent.updateRotation = false;

		if (navMeshAgent.walkableMask == -1 && isAlly)
		{
			WalkableMask = 1;
		}

		OwnerNullCheck();

		Vector3 direction = OwnerPlayer.transform.position - transform.position;
		direction.Normalize();

		Vector3 positionDirection = OwnerPlayer.transform.position - direction * GetPlayerOffsetDistance();
		SetNavDestinationAndLookAt(!findWayDefaultPosition ? GetNavPosition(positionDirection) : positionDirection);

		string clipName = runAniName;
		PlayAnimation(clipName);

		Vector3 previousPos = transform.position + transform.forward;

		yield return null;

		var originalSpeed = navMeshAgent.speed;
		var originalAcceleration = navMeshAgent.acceleration;

		bool isAcceleration = false;
		// When farther than 10 plus the radius, acceleration becomes 100. Speed each frame is the
		// original speed plus the remaining distance, so an agent with speed 3.5 and 8 units left
		// runs at 11.5.
		if (Vector3.Distance(transform.position, OwnerPlayer.transform.position) > 10 + GetRadius())
		{
			isAcceleration = true;
			navMeshAgent.acceleration = 100;
		}

		int notMoveTime = 0;

		var beginFindWayFsm = findWayDefaultPosition;
		while (stateChange == false)
		{
			if (UnityEngine.Time.deltaTime == 0)
			{
				yield return null;
				continue;
			}

			if (isAcceleration)
			{
				SetNavSpeed = originalSpeed + Vector3.Distance(transform.position, navMeshAgent.destination);
			}

			if (attackable && CanSkill())
			{
				break;
			}

			if (Vector3.Distance(previousPos, transform.position) < 0.005f)
			{
				notMoveTime++;

				// After ten slow frames, which are never reset, findWayDefaultPosition is set. On
				// the next pass the destination skips GetNavPosition and is not re-aimed every
				// frame.
				if (notMoveTime == 10)
				{
					findWayDefaultPosition = true;
					break;
				}
			}

			previousPos = transform.position;

			if (!findWayDefaultPosition)
			{
				LookAtMoveDirection();

				direction = OwnerPlayer.transform.position - transform.position;
				direction.Normalize();

				SetNavDestinationAndLookAt(OwnerPlayer.transform.position - direction * GetPlayerOffsetDistance());
			}
			yield return null;
		}

		// If this pass began in that raw-destination mode, the flag is cleared, so the mode lasts
		// for one pass.
		if (beginFindWayFsm)
		{
			findWayDefaultPosition = false;
		}

		SetNavSpeed = originalSpeed;
		navMeshAgent.acceleration = originalAcceleration;

		attackable = true;
		if (stateChange == false)
		{
			MainFSM(false);
		}
	}

	private float GetDistance(Vector3 a, Vector3 b)
	{
		return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
	}

	/// <summary>
	/// Faces the agent destination around the vertical axis only. Monsters without collision never
	/// turn here.
	/// </summary>
	private void LookAtMoveDirection()
	{
		if (monsterOptionPropertie.noCollide)
			return;

		Vector3 destination = navMeshAgent.destination;
		destination.y = transform.position.y;

		transform.LookAt(destination);
	}

	/// <summary>
	/// Only checks once both nextAttackEnableTime and nextFindTime have passed. Passing the gate
	/// pushes nextFindTime forward by findDelay even when the result is false. On success the state
	/// switches to OnCustomAttack as a side effect. targetMonster is only filled while it is null,
	/// so it holds the first monster target found.
	/// </summary>
	protected bool CanSkill()
	{
		if (UnityEngine.Time.time > nextAttackEnableTime && UnityEngine.Time.time > nextFindTime)
		{
			nextFindTime = UnityEngine.Time.time + findDelay;

			if (AttackTarget == null || AttackTarget.IsDie())
			{
				SetNearestTarget();
			}

			if (AttackTarget && GetTargetDistance() < targetMaxDistance)
			{
				if(targetMonster == null)
				{
					targetMonster = AttackTarget.GetComponent<MonsterFSM>();
				}

				if(targetMonster && targetMonster.IsDie())
				{
					return false;
				}
					
				NetworkValueCheckFsm = OnCustomAttack;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Teleports to a random spot. Enemies land around startPoint. Allies land around their target,
	/// or around their own position if they have none. Each axis gets a magnitude between
	/// minMoveableDistance and maxMoveableDistance with a random sign. With limits 2 and 4, x might
	/// be -3 and z 2.5. The result is snapped with GetNavPosition, and a warp effect is spawned at
	/// both the old and the new position.
	/// </summary>
	private IEnumerator WarpToTargetAroundFsm()
	{
		if (warpEffect)
		{
			TG.Instantiate(warpEffect, transform.position, transform.rotation);
		}

		NavAgentUpdate(true);

		float addX = GetRandomRange(minMoveableDistance, maxMoveableDistance);
		float addZ = GetRandomRange(minMoveableDistance, maxMoveableDistance);

		if (RandomValue > 0.5)
			addX *= -1;

		if (RandomValue > 0.5)
			addZ *= -1;

		if (AttackTarget == null || AttackTarget.IsDie())
		{
			SetNearestTarget();
		}

		Vector3 toPos = isAlly == false ? startPoint : transform.position;
		if (isAlly && AttackTarget != null)
		{
			toPos = AttackTarget.transform.position;
		}

		toPos += new Vector3(addX, 0, addZ);
		toPos = GetNavPosition(toPos);

		transform.position = toPos;

		if (warpEffect)
		{
			TG.Instantiate(warpEffect, transform.position, transform.rotation);
		}

		if (stateChange == false)
		{
			MainFSM(false);
		}

		yield return null;
	}

	private void SetDieFsm(bool lastMotionKnockback)
	{
		this.lastMotionKnockback = lastMotionKnockback;

		// BeginDie runs before the state becomes Die, so BeginDie still sees the previous state.
		BeginDie();
		PlayAnimation(AniKind.die);
		state = Attackable.State.Die;
	}

	/// <summary>
	/// Wanders to a random point around the owner (for an ally with an owner) or around startPoint,
	/// using the same axis offsets as the warp. Choosing the destination may wait for network sync.
	/// The walk ends when the remaining distance is within the agent radius or the state changes.
	/// It can end early when a target comes within detectRange.
	/// </summary>
	protected IEnumerator RandomMove()
	{
		if (monsterOptionPropertie.noCollide)
		{
			NetworkValueCheckFsm = IdleAnimation;
			yield break;
		}

		NavAgentUpdate(true);

		float addX = GetRandomRange(minMoveableDistance, maxMoveableDistance);
		float addZ = GetRandomRange(minMoveableDistance, maxMoveableDistance);

		if (RandomValue > 0.5)
			addX *= -1;

		if (RandomValue > 0.5)
			addZ *= -1;

		Vector3 toPos = isAlly && (OwnerPlayer != null) ? OwnerPlayer.transform.position : startPoint;
		toPos += new Vector3(addX, 0, addZ);
		toPos = GetNavPosition(toPos);

		yield return StartCoroutine(NavDestination(toPos));

		yield return null;

		PlayAnimation(walkAniName);

		if (navMeshAgent.enabled == false)
		{
			yield break;
		}

		// The deltaTime term keeps the loop alive while paused, even after arrival. Its branch
		// then only yields.
		while ((navMeshAgent.remainingDistance > navMeshAgent.radius && StateChange == false) || UnityEngine.Time.deltaTime == 0)
		{
			if (UnityEngine.Time.deltaTime == 0)
			{
				yield return null;
				continue;
			}

			// target monster target monster detect
			if (ingRandomMoveFindTarget == true && GetTargetDistance() < detectRange)
				if (GetTargetDistance() < detectRange && sheepOriginalMonster == null)
				{
					OnDetectRange();
					break;
				}

			yield return null;

			// A disabled agent suspends the walk here until it is enabled again.
			while (navMeshAgent.enabled == false)
			{
				yield return null;
			}
		}

		// Detection during wandering is switched on after the first walk finishes, so later walks
		// can react to targets.
		ingRandomMoveFindTarget = true;
		// A transformed sheep that is no longer polymorphed keeps wandering.
		if (sheepOriginalMonster != null && isPolymorph == false)
		{
			NetworkValueCheckFsm = RandomMove;
		}

		if (stateChange == false)
		{
			MainFSM(false);
		}
	}

	private float GetDistanceStartPoint()
	{
		return Vector3.Distance(transform.position, startPoint);
	}

	private float GetDistanceStartPoint(Vector3 fromPosition)
	{
		return Vector3.Distance(fromPosition, startPoint);
	}

	/// <summary>
	/// Switches to following at once if the current state can be cancelled. Otherwise a coroutine
	/// waits until it can be.
	/// </summary>
	public void SetFollowMove()
	{
		if (state == Attackable.State.Die)
			return;

		if (IsCancleAbleFsm())
		{
			NetworkValueCheckFsm = FollowFsm;
		}
		else
		{
			StartCoroutine(SetNextFsm(FollowFsm));
		}
	}

	/// <summary>
	/// Checks once per frame, so the switch happens in the first frame in which the state is
	/// cancellable.
	/// </summary>
	IEnumerator SetNextFsm(StateDelegator nextFsm)
	{
		while (IsCancleAbleFsm() == false)
		{
			yield return null;
		}

		NetworkValueCheckFsm = nextFsm;
	}

	/// <summary>
	/// While the agent is enabled and more than 3 units from its destination, or not inside the
	/// ally area, an ally may walk on any area and accelerates at 100. Both settings are reverted
	/// when the loop exits.
	/// </summary>
	private IEnumerator FollowPlayer()
	{
		int DistancePtoM = 3;
		var originalAcceleration = navMeshAgent.acceleration;

		while (navMeshAgent.enabled && (Vector3.Distance(transform.position, navMeshAgent.destination) > DistancePtoM || SpawnTrigger.IsInAlly() == false))
		{
			if (isAlly)
			{
				WalkableMask = -1;
			}

			navMeshAgent.acceleration = 100;

			yield return null;
		}

		navMeshAgent.acceleration = originalAcceleration;

		if (navMeshAgent.walkableMask == -1 && isAlly)
		{
			WalkableMask = 1;
		}
	}

	/// <summary>
	/// Jumps an ally to its owner along an arc with its collider off. The arc lands on the owner's
	/// current position each frame. t grows by 2.5 per second, so the jump takes about 0.4 s. The
	/// peak height is the distance divided by 10, clamped to 1..15: a 40 unit jump peaks 4 units up
	/// at t = 0.5. Afterwards the agent is turned off, a sideways run clip plays, and wandering
	/// follows.
	/// </summary>
	protected IEnumerator FollowFsm()
	{
		BeginFollow();
		NavAgentUpdate(true);
		var beginPosition = transform.position;

		if (navMeshAgent.walkableMask == -1 && isAlly)
		{
			WalkableMask = 1;
		}

		((MonsterCharacterController)characterController).SetEnabledCollider(false);
		Vector3 startPosition = transform.localPosition;
		Vector3 endPosition = OwnerPlayer.transform.position;
		Vector3 vel = Vector3.zero;



		float randomAngle = 5;
		Vector3 randomOffsetPosition = new Vector3(GetRandomRange(-randomAngle, randomAngle), 0, GetRandomRange(-randomAngle, randomAngle));

		var distanceX = Vector3.Distance(transform.position, endPosition);
		float y = distanceX / 10;

		y = Mathf.Clamp(y, 1, 15);

		float t = 0;
		while (t < 1.0f)
		{
			t += 2.5f * UnityEngine.Time.deltaTime;
			if (navMeshAgent.enabled)
			{
				LookAtMoveDirection();
			}

			endPosition = OwnerPlayer.transform.position;
			var yPos = y * Mathf.Sin(Mathf.PI * t);
			var newPos = Vector3.Lerp(startPosition, endPosition, t);
			newPos.y += yPos;
			transform.position = newPos;

			yield return null;
		}

		var destinationPosition = transform.position;

		NavAgentUpdate(false);

		((MonsterCharacterController)characterController).SetEnabledCollider(true);

		// A landing at a smaller x than the take-off point uses the left-run clip; any other
		// landing uses the right-run clip.
		if (beginPosition.x > destinationPosition.x)
		{
			PlayAnimation(AniKind.run_left);
		}
		else
		{
			PlayAnimation(AniKind.run_right);
		}
		yield return new WaitForSeconds(0.1f);

		EndFollow();

		if (navMeshAgent.walkableMask == -1 && isAlly)
		{
			WalkableMask = 1;
		}

		// Wandering runs as the next state, since calling the iterator method directly would not
		// run it.
		NetworkValueCheckFsm = RandomMove;
	}

	public void SetWarpFsm()
	{
		if (state == Attackable.State.Die)
			return;

		NetworkValueCheckFsm = WarpToPlayerFsm;
	}

	/// <summary>
	/// Teleports to the owner with the collider and agent off, waiting one frame in between. The A*
	/// node is then rebound: to the nearest graph node if it has no back node, and to the node from
	/// CurrentAstarNode if it is still invalid.
	/// </summary>
	protected IEnumerator WarpToPlayerFsm()
	{
		BeginWarp();
		((MonsterCharacterController)characterController).SetEnabledCollider(false);

		NavAgentUpdate(false);
		yield return null;

		transform.position = OwnerPlayer.transform.position;
		((MonsterCharacterController)characterController).SetEnabledCollider(true);
		EndWarp();
		if (node.backNode == null)
		{
			var nextNode = AstarPath.active.GetNearest(transform.position);
			node.ChangeNode(nextNode.node, false);
		}

		if (IsValidNode(node))
		{
			yield break;
		}

		var tempNode = CurrentAstarNode();
		if (tempNode == null)
		{
			yield break;
		}

		transform.position = tempNode.position;
		node.ChangeNode(tempNode, false);

		yield return null;
	}

	/// <summary>
	/// While true, IdleAnimation keeps waiting and ends by setting the Idle state instead of
	/// running MainFSM.
	/// </summary>
	bool priorityChasingChange = false;
	/// <summary>
	/// Holds the monster in place by aiming the agent at its own position. An ally stays idle,
	/// checking every 0.1 s, while any listed condition holds and the owner exists. It then steps
	/// to its standing spot by the owner. An enemy waits while its target is within
	/// targetMaxDistance. Afterwards MainFSM runs only for non-colliding monsters, or when the
	/// target is within playerMaxDistance and no priority chase is pending.
	/// </summary>
	protected IEnumerator IdleAnimation()
	{
		NavAgentUpdate(true);
		var idleName = idleAniName;
		PlayAnimation(idleName);
		navMeshAgent.destination = transform.position;

		if (isAlly)
		{
			int DistancePtoM = 1;
			var originalAcceleration = navMeshAgent.acceleration;

			while ((OwnerPlayer != null) && ((GetTargetDistance() < targetMaxDistance) || (SpawnTrigger.IsInAlly() == false) || (originalBody != null && Vector3.Distance(OwnerPlayer.transform.position, transform.position) > GetPlayerOffsetDistance()) || OwnerPlayer.IsMultitargetSkillCoRunning || priorityChasingChange == true))
			{
				if (navMeshAgent.enabled && (Vector3.Distance(transform.position, navMeshAgent.destination) > DistancePtoM || SpawnTrigger.IsInAlly() == false))
				{
					LookAtMoveDirection();

					// Far from the destination, meaning more than twice the standing distance, the
					// agent accelerates at 100. Closer in, acceleration is capped at 6.
					if (Vector3.Distance(transform.position, navMeshAgent.destination) > GetPlayerOffsetDistance() * 2)
					{
						navMeshAgent.acceleration = 100;
					}
					else
					{
						navMeshAgent.acceleration = Mathf.Min(originalAcceleration, 6);
					}
				}

				yield return new WaitForSeconds(0.1f);
			}

			if (priorityChasingChange == false)
				navMeshAgent.acceleration = originalAcceleration;

			Vector3 direction = OwnerPlayer.transform.position - transform.position;
			direction.Normalize();
			SetNavDestinationAndLookAt(OwnerPlayer.transform.position - direction * GetPlayerOffsetDistance());
		}
		else
		{
			// A zero next-waypoint distance only polls each frame. Otherwise speed is held at zero
			// while the monster keeps facing its destination.
			if (navMeshAgent.nextWaypointDistance == 0f)
			{
				while ((GetTargetDistance() < targetMaxDistance) || priorityChasingChange == true)
				{
					yield return null;
				}
			}
			else
			{
				var originalSpeed = navMeshAgent.speed;
				SetNavSpeed = 0;
				while ((GetTargetDistance() < targetMaxDistance) || (Vector3.Distance(transform.position, navMeshAgent.destination) > navMeshAgent.radius) || priorityChasingChange == true)
				{
					LookAtMoveDirection();

					yield return new WaitForSeconds(0.1f);
				}

				SetNavSpeed = originalSpeed;
			}
		}

		yield return new WaitForEndOfFrame();

		if ((monsterOptionPropertie.noCollide) || (priorityChasingChange == false && playerMaxDistance > GetTargetDistance()))
		{
			MainFSM();
		}
		else
		{
			state = Attackable.State.Idle;
		}
	}

	//지속적으로 회복
	public void OnHealPercent(float healPointPerSecond)
	{
		// Heals once per call by a fraction of maximum HP: 0.05 of 2000 HP restores 100. It then
		// attaches a one-second effect that follows the monster. Any exception is logged as a
		// warning rather than passed to the caller.
		try
		{
			if (m_go == null)
			{
				return;
			}

			if (state == Attackable.State.Die)
				return;

			float healPoint = HpMax * healPointPerSecond;
			RecoveryHP(healPoint);
			GameObject bundleObject = BundleManager.Load(healEffect, typeof(GameObject)) as GameObject;

			if (bundleObject == null && GHGlobal.ShowDebugLog)
			{
				Debug.LogError("bundleObject == null, healEffect :" + healEffect);
			}

			if (bundleObject != null)
			{
				GameObject healEffectObject = TG.Instantiate(bundleObject, GetEffectPos(), Quaternion.identity) as GameObject;
				var moveComp = healEffectObject.AddComponent<MoveToTarget>();
				moveComp.target = transform;		//몬스터 자신을 타겟으로 설정
				UnityEngine.Object.Destroy(healEffectObject, 1f);

			}

		}
		catch (System.Exception ex)
		{
			UnityEngine.Debug.LogWarning(string.Format("L 5711 , {0}", ex.Message));
		}
	}

	public void OnHealFixed(float healPoint, bool _vampiric, string _effectName)
	{
		StartCoroutine(OnHealFixedCo(healPoint, _vampiric, _effectName));
	}

	/// <summary>
	/// Vampiric heals share a cooldown based on real time, so the time scale does not affect it.
	/// With a cooldown of 1, a heal at 10.0 blocks another vampiric heal until 11.0, and a blocked
	/// heal restores no HP. HP is restored before the effect bundle loads, so loading delays only
	/// the visual.
	/// </summary>
	private IEnumerator OnHealFixedCo(float healPoint, bool _vampiric, string _effectName)
	{
		if (state == Attackable.State.Die)
			yield break;

		if (_vampiric)
		{
			if (vampiricTime > UnityEngine.Time.realtimeSinceStartup)
			{
				yield break;
			}
			else
			{
				vampiricTime = UnityEngine.Time.realtimeSinceStartup + vampiricCooltime;
			}
		}

		float fixedHealPoint = healPoint;
		RecoveryHP(fixedHealPoint);

		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_effectName));
		GameObject bundleObject = BundleManager.Load(_effectName, typeof(GameObject)) as GameObject;

		GameObject newHealEffect = TG.Instantiate(bundleObject, GetEffectPos(), Quaternion.identity) as GameObject;
		var moveComp = newHealEffect.AddComponent<MoveToTarget>();
		moveComp.target = transform;
		Destroy(newHealEffect, 1f);
	}
}
