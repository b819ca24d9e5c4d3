/*
 * Decides what a monster does next and carries out its approach, retreat and attack-effect steps.
 * OnDetectRange is the decision point: it refreshes the target through SetNearestTarget, draws a
 * weighted attack in SelectCurrentAttack, and stores the next state in NetworkValueCheckFsm as a
 * StateDelegator. The movement coroutines MoveToAttackAblePosition and RunAwayFromTarget steer the
 * nav agent and, unless StateChange is set, call OnDetectRange again when they finish, so control
 * loops between deciding and moving. DelayedEffectInstantiate waits out an attack's timing, spawns
 * the effect object and copies damage, side and owner onto its components, giving up if
 * fsmChangeIndex has moved on meanwhile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public partial class MonsterFSM : AnimateEnemy
{
	/// <summary>
	/// Does nothing while a state change is pending. Each early branch sets a state and returns, so
	/// the order matters: the ally follow stance and the owner leash are checked before any target
	/// search, and an ally that strayed too far drops its target instead of attacking.
	/// </summary>
	protected virtual void OnDetectRange()	{
		if(StateChange)	{
			return;
		}
		
		if(isAlly && MonsterFSM.sg_MonsterStance == MonsterFSM.MonsterStanceType.FollowPlayer) {
			NetworkValueCheckFsm = new StateDelegator(FollowPlayerStance);
			return;
		}

	//몬스터 방어형태 설정
		if(Player.SelectPlayer != null)	{
		//몬스터가 멀리가지 못하도록 함
			if(isAlly) {
				if(OwnerPlayer != null ) {
					// Leash radius for allies is 12 units, or 100 in boss raid and window dungeon.
					// SetPlayerNearTarget reads the same normalOffsetDistance, so this value also
					// caps how far from the owner an ally's target may be.
					normalOffsetDistance = 12;
					if( StagePropertie.GameMode == GHGlobal.GameMode.BossRaid || StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon ) {		// 보스레이드 에서는 범위를 넓혀준다
						normalOffsetDistance = 100;
					}

					// Example: an owner 15 units away in a normal mode exceeds 12, so target and
					// attack are cleared and the monster heads back through DefaultPositionMove.
					if(Vector3.Distance(transform.position, OwnerPlayer.transform.position) > normalOffsetDistance)	{
						AttackTarget = null;
						CurrentAttack = null;
						NetworkValueCheckFsm = new StateDelegator(DefaultPositionMove);
						return;
					}
				}
			} else {
				// When a selected player exists, enemies set to flee only never reach attack
				// selection; they go straight to RunAwayFromTarget.
				if(moveType == MonsterFSM.MoveType.OnlyEscape) {
					NetworkValueCheckFsm = new StateDelegator(RunAwayFromTarget);
					return;
				}
			}
		}		


	//근처에 공격할 대상자가 없으면 타겟을 찾고
		if(AttackTarget == null || AttackTarget.IsDie()) {
			// After this the target can still be null when nothing is found; the later branches
			// handle that.
			SetNearestTarget(); 
		}

		// The detect effect is created once; a non-null detectEffectObject stops later calls from
		// spawning another.
		if(!string.IsNullOrEmpty(option.detectEffectName) && detectEffectObject == null) {
			GameObject pf = BundleManager.Load(option.detectEffectName, typeof(GameObject)) as GameObject;
			detectEffectObject = TG.Instantiate(pf, transform.position, Quaternion.identity);
		}
		
		// While the stun end time has not passed and a disable state exists, that state wins and
		// attack selection is skipped entirely.
		if(Time.time < stunEndTime && controlDisableFsm != null)	{
			NetworkValueCheckFsm = controlDisableFsm;
		}
		else {
		//공격 방식 선택	
			SelectCurrentAttack();

			// No attack was drawn, either because there is no target or every attack is filtered
			// out or on cooldown. Clearing ingRandomMoveFindTarget turns off the stall check for
			// the next RunAwayFromTarget run.
			if (CurrentAttack == null)	{
			//커스텀 공격이 설정돼 있지 않으면 기본 이동방식에 따라 이동
				ingRandomMoveFindTarget = false;
				switch(moveType) 	{
				case MonsterFSM.MoveType.ChasePlayer:
					// Chase only when the target is inside maxAttackableRange plus its radius.
					// Example: range 5 and radius 1 chase below 6 units, otherwise idle.
					if(AttackTarget != null && Vector3.Distance(attackTarget.transform.position, transform.position) < maxAttackableRange + attackTarget.GetRadius()) {
						NetworkValueCheckFsm = new StateDelegator(Chase);
					}
					else {
						NetworkValueCheckFsm = new StateDelegator(IdleAnimation);
					}
					break;
				case MonsterFSM.MoveType.RunAwayFromPlayer:
					NetworkValueCheckFsm = new StateDelegator(RunAwayFromTarget);
					break;
				}
			} 
			else if ((!forceAttackTiming && idleChance > RandomValue) || (idleChance == 1f && attackTarget != null && Vector3.Distance(attackTarget.transform.position, transform.position) < maxAttackableRange + attackTarget.GetRadius())) {
				// Idles when idleChance beats the random roll (skipped when forceAttackTiming is
				// set), or when idleChance is exactly 1 and the target is already in reach.
				NetworkValueCheckFsm = new StateDelegator(IdleAnimation);
			}
			else {
				bool IsAtkAble = false;
				if(AttackTarget != null) {
					float dis = Vector3.Distance(AttackTarget.transform.position, transform.position);

					// Attack needs the distance strictly above the attack's minimum and below its
					// maximum plus the target radius; any other case, including no target, moves
					// toward a usable spot.
					if(dis > CurrentAttack.minAttackableRange && dis < CurrentAttack.maxAttackableRange + AttackTarget.GetRadius()) {
						NetworkValueCheckFsm = new StateDelegator(OnCustomAttack);
						IsAtkAble = true;
					}
				}
				if(IsAtkAble == false)
					NetworkValueCheckFsm = new StateDelegator(MoveToAttackAblePosition);
			}
		}
	}

	/// <summary>
	/// MoveToAttackAblePosition records each destination it picks here.
	/// </summary>
	Vector3 DebugMovePosition {
		get {
			return debugMovePosition;
		}
		set {
			debugMovePosition = value;
		}
	}
	
	/// <summary>
	/// Picks a point at the right distance from the target, drives the nav agent there, then polls
	/// each frame until the target is in reach, the destination is reached or chaseTime expires,
	/// and finally re-decides through OnDetectRange.
	/// </summary>
	protected virtual IEnumerator MoveToAttackAblePosition()	{
		if(AttackTarget == null || AttackTarget.IsDie()) { 
			SetNearestTarget(); 
		}

		// With nothing to attack, stage modes wander through RandomMove and other modes fall back
		// to Chase.
		if(AttackTarget == null || CurrentAttack == null) {
			if(StagePropertie.IsStageOrStageRaid) {
				NetworkValueCheckFsm = new StateDelegator(RandomMove);
			} 
			else {
				NetworkValueCheckFsm = new StateDelegator(Chase);
			}

			yield break;
		}

		
		if( GHGlobal.ShowDebugLog && currentAttack.animationClip == null ) {
			Debug.LogWarning("currentAttack.animationClip == null)");
		}

		// attackPositionFix is one-shot: when set and the monster is already in reach, it is
		// cleared and the attack starts without moving.
		if(attackPositionFix && CurrentAttack != null && AttackAblePosition()) {
			attackPositionFix = false;
			NetworkValueCheckFsm = new StateDelegator(OnCustomAttack);
			yield break;
		}

		PlayAnimation(runAniName);
		
		Vector3 monsterDirection = (AttackTarget.transform.position - transform.position).normalized;
		
		float moveDistanceFromTarget = 0;
		float currentTargetDistance = Vector3.Distance(AttackTarget.transform.position, transform.position);
		// Too close to the target. Chasers back off to exactly min range plus radius; fleeing
		// monsters use a random distance. The direction is then turned by a random angle of up to
		// 30 degrees either way so repeated back-offs do not retrace one line.
		if(currentTargetDistance < CurrentAttack.minAttackableRange + AttackTarget.GetRadius())	{
			if(state == State.NotAttackedable || immunity) {	// 면역이라면 멈추는 가장 짧은 시간을 줘서 몬스터의 행동 고착성을 방지.
				NetworkValueCheckFsm = new StateDelegator(OnCustomAttack);
				yield break;
			}
			switch(moveType) {
			case MonsterFSM.MoveType.ChasePlayer:
				moveDistanceFromTarget = CurrentAttack.minAttackableRange + AttackTarget.GetRadius();
				break;
			case MonsterFSM.MoveType.RunAwayFromPlayer:
				moveDistanceFromTarget = GetRandomRange(CurrentAttack.maxAttackableRange + AttackTarget.GetRadius(), CurrentAttack.maxAttackableRange);
				break;
			}
			monsterDirection = Quaternion.AngleAxis(GetRandomRange(30, -30), Vector3.up) * monsterDirection;
		}
		else if(currentTargetDistance > CurrentAttack.maxAttackableRange + AttackTarget.GetRadius()) {
			// Too far: the stand-off becomes max range plus radius, which places the destination
			// at the edge of reach on the monster's side.
			moveDistanceFromTarget = CurrentAttack.maxAttackableRange + AttackTarget.GetRadius();
		}
		else {
			NetworkValueCheckFsm = new StateDelegator(OnCustomAttack);
			yield break;
		}
		
		// Steps back from the target along the target-to-monster line. Example: monster at
		// (0,0,0), target at (10,0,0), max 4, radius 1 gives direction (1,0,0), distance 5 and
		// toPos (5,0,0).
		Vector3 toPos = AttackTarget.transform.position - monsterDirection * moveDistanceFromTarget;
		DebugMovePosition = toPos;

		// The gap between toPos and the point GetNavPosition returns is used below to judge
		// whether the requested spot was reachable.
		Vector3 inNavPos = GetNavPosition(toPos);
		
		float moveDistanceFromMe = Vector3.Distance(toPos, transform.position);

		// For fleeing monsters, a move that is less than 1 unit longer than that gap counts as
		// blocked. Two probes are cast 80 degrees right and left at twice the target distance, and
		// the side whose probe lands closer to its returned point is taken.
		if(moveType == MonsterFSM.MoveType.RunAwayFromPlayer && moveDistanceFromMe - Vector3.Distance(toPos, inNavPos) < 1 )	{
			
			if(logOn)
				Debug.Log(string.Format("A::{0}, {1}, {2}", Vector3.Distance(toPos, inNavPos), toPos, inNavPos));
			
			Vector3 rightDirection = Quaternion.AngleAxis(80, Vector3.up) * monsterDirection;
			Vector3 rightPos = transform.position + rightDirection * currentTargetDistance * 2;
			float rightDistance = Vector3.Distance(GetNavPosition(rightPos), rightPos);
			
			Vector3 leftDirection = Quaternion.AngleAxis(-80, Vector3.up) * monsterDirection;
			Vector3 leftPos = transform.position + leftDirection * currentTargetDistance * 2;
			float leftDistance = Vector3.Distance(GetNavPosition( leftPos), leftPos);
			
			// The smaller gap wins; on a tie the right side is used.
			if(rightDistance > leftDistance)
			{
				if(logOn)
					Debug.Log("Left" + leftPos);
				toPos = leftPos;
			}
			else
			{
				if(logOn)
					Debug.Log("right" + rightPos);
				toPos = rightPos;
			}
			inNavPos = GetNavPosition(toPos);
		}

		NavAgentUpdate(true);
		
		// The chase timer starts only after NavDestination finishes, so its duration does not
		// include that wait.
		yield return StartCoroutine(NavDestination(inNavPos));
		float chaseEndTime = Time.time + chaseTime;
		
		bool IsInAttackablePosition = false;
		// The loop ends on losing the attack, timeout, state change, death, a disabled agent, or
		// the target being gone.
		while(CurrentAttack != null && Time.time < chaseEndTime && !StateChange && state != State.Die && navMeshAgent.enabled && AttackTarget) {		
			// Frames with zero deltaTime only wait and run no range check.
			if(Time.deltaTime == 0f) {
				yield return null;
			}
			else {	
				currentTargetDistance = Vector3.Distance(AttackTarget.transform.position, transform.position);
				if(currentTargetDistance > CurrentAttack.minAttackableRange && currentTargetDistance < CurrentAttack.maxAttackableRange + AttackTarget.GetRadius())	{
					IsInAttackablePosition = true;
					
					if(logOn)
						Debug.Log(currentTargetDistance);
				}
				// Attacks once in reach, or once within the agent radius plus 0.01 of the
				// destination in 2D even if the target has moved out of reach.
				if(IsInAttackablePosition || GetDistance2D(inNavPos) < navMeshAgent.radius + 0.01f) {
					NetworkValueCheckFsm = new StateDelegator(OnCustomAttack);
					yield break;
				}
				yield return null;
			}
		}

		// Reached on timeout or when the loop conditions fail, and the monster decides again
		// unless a state change is pending.
		if(!StateChange)
			OnDetectRange();
	}

	/// <summary>
	/// Uses inclusive bounds unlike the strict checks elsewhere. Example: min 2, max 5, radius 1
	/// accepts both 2 and 6.
	/// </summary>
	bool AttackAblePosition() {
		float distance = GetTargetDistance();
		if(distance < CurrentAttack.minAttackableRange || distance > CurrentAttack.maxAttackableRange + AttackTarget.GetRadius()) {
			return false;
		}
		else {
			return true;
		}

	}
	
	/// <summary>
	/// Flees from the current target: aims away from it, swaps to a sideways point when that looks
	/// blocked, then walks until arrival or a stall.
	/// </summary>
	protected virtual IEnumerator RunAwayFromTarget()
	{
		if(AttackTarget == null || AttackTarget.IsDie()) { 
			SetNearestTarget(); 
		}
		
		if(AttackTarget == null) {
			if(StagePropertie.IsStageOrStageRaid) {
				NetworkValueCheckFsm = new StateDelegator(RandomMove);
			} 
			else {
				NetworkValueCheckFsm = new StateDelegator(Chase);
			}

			yield break;
		}
		
		PlayAnimation(AniKind.run);
		
		Vector3 monsterDirection = transform.position - AttackTarget.transform.position;
		monsterDirection.Normalize();
		
		// Goes 5 units straight away from the target plus jitter on the world axes: RandomValue
		// minus 0.5 sideways and RandomValue forward.
		Vector3 toPos = transform.position + monsterDirection * 5 + new Vector3(RandomValue - 0.5f, 0, RandomValue) * 1;
		
		float moveDistance = Vector3.Distance(transform.position, toPos);
		
		Vector3 inNavPos = GetNavPosition(toPos);
		
		// A move that gains less than 2 units over the gap to the returned point counts as
		// blocked, and a sideways escape is tried instead.
		if(moveDistance - Vector3.Distance(inNavPos, toPos) < 2)
		{
			
			float _moveDistance = 1 / Vector3.Distance(AttackTarget.transform.position, transform.position);
			// The result is never below 5. Example: a target 4 units away gives 0.25, raised to 5,
			// so the move length is a random value between 5 and 10.
			_moveDistance = Math.Max(_moveDistance, 5f);
			
			moveDistance = GetRandomRange(_moveDistance, _moveDistance * 2);
			
			Vector3 rightDirection = Quaternion.AngleAxis(80, Vector3.up) * monsterDirection;
			Vector3 rightPos = transform.position + rightDirection * moveDistance;
			float rightDistance = Vector3.Distance(GetNavPosition(rightPos), rightPos);
			
			Vector3 leftDirection = Quaternion.AngleAxis(-80, Vector3.up) * monsterDirection;
			Vector3 leftPos = transform.position + leftDirection * moveDistance;
			float leftDistance = Vector3.Distance(GetNavPosition( leftPos), leftPos);
			
			if(rightDistance > leftDistance)
				toPos = leftPos;
			else
				toPos = rightPos;
			inNavPos = GetNavPosition(toPos);
		}
		NavAgentUpdate(true);
		
		SetNavDestinationAndLookAt(inNavPos);

		Vector3 previousPos =  transform.position + transform.forward;//이동 불가를 판단하기 위하여 이동전 전방 위치정보를 갖는다.
		
		// Walks until within the agent radius in 2D. The stall test only runs when
		// ingRandomMoveFindTarget is already true, and moving under 0.01 units since the last
		// frame ends the run early.
		while(GetDistance2D(inNavPos) > navMeshAgent.radius && !StateChange) {
			if(Time.deltaTime == 0) {	
				yield return null;
			}
			else {
				//판단전 약간의 딜레이.
				if(ingRandomMoveFindTarget && Vector3.Distance(previousPos, transform.position) < 0.01f) {
					break;
				}
				previousPos = transform.position;
				yield return null;
			}
			
		}
		// Set after the first run so later flee runs can detect stalls; OnDetectRange clears it
		// again when no attack is drawn.
		ingRandomMoveFindTarget = true;
		if(!StateChange)
			OnDetectRange();
	}
	
	public void SetNearestTarget() {
		// The Unity null comparison catches a destroyed object, so the search below never touches
		// a dead monster.
		if(this == null || transform == null	) {	// Dead Stack dump 방지.
			return;
		}
		
		// Searches with no distance limit; for allies the result is then filtered by distance from
		// the owner.
		AttackTarget = Attackable.FindNearestAttackTarget(this, transform.position, isAlly, float.MaxValue, isConfusion);
		
		if(isAlly)	SetPlayerNearTarget();

	}
	
	/// <summary>
	/// Drops an ally's target that is too far from the owning player. Monster arena and boss raid
	/// never filter, nor does window dungeon when its hunter count is zero or below.
	/// </summary>
	private void SetPlayerNearTarget() {
		if(!isAlly || AttackTarget == null) 
			return;
		
		if(StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena || StagePropertie.GameMode == GHGlobal.GameMode.BossRaid) {
			return;
		}

		if(StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon) {
			if( WindowDungeonManager.instance != null ) {
				if ( WindowDungeonManager.instance.hunterCount <= 0 ) {
					return;
				}
			}
		}

		// OwnerPlayer is dereferenced below, so OwnerNullCheck must run first.
		OwnerNullCheck();

		float opponentDistance = Vector3.Distance(AttackTarget.transform.position, OwnerPlayer.transform.position);
		float opponentLimitDistance = normalOffsetDistance;
		// The limit is whatever normalOffsetDistance OnDetectRange last set, so before its first
		// leash check it holds the field's earlier value.
		if(opponentDistance > opponentLimitDistance )
		{
			AttackTarget = null;
		}
	}
	
	#region 몬스터 공격 Custom 부분
	

	/// <summary>
	/// Weighted random pick among usable attacks. Each attack passing the use-type, active skill,
	/// dummy, zero-chance and cooldown filters adds its attackChance to a running total saved on
	/// it. Example: chances 1 and 3 give thresholds 1 and 4; a roll of 2.5 in 0..4 picks the
	/// second.
	/// </summary>
	private void SelectCurrentAttack() {
		CurrentAttack = null;
		if(AttackTarget == null)	return;
		List<MonsterCustomAttack> selectedMataAttacks = new List<MonsterCustomAttack>(monsterAttacks.Count);
		
		float randomMaxValue = 0f;
		
		// 맞는 방어유형의 스킬만 선택
		bool IsDummy = this.IsDummy();
		foreach(MonsterFSM.MonsterCustomAttack _monsterAttack in monsterAttacks)	{
			//몬스터 스킬 가드너 없고 로우 몬스터와 로우 몬스터 도우미의 몬스터스킬 제한
			
			if((isAlly || GuardianID == 0) && _monsterAttack.useType == MonsterFSM.UseType.DefenceGuardianOnly)continue;
			
			//가드너의 도우미 혹은 행동원리를 가지고있는 가드너에게 몬스터스킬이 세팅되었을때 몬스터스킬 제어
			if(!isAlly && GuardianID != 0 && _monsterAttack.useType == MonsterFSM.UseType.MonsterAndHelper) continue;
			
			//적일때 도우미 스킬 제어.
			if(!isAlly &&  _monsterAttack.useType == MonsterFSM.UseType.HelperOnly) continue;
			//자동스킬이 3회 이상일때만 나오게해야하는데도 나오는 문제 해결
			if(isAlly && !GHStage.useAutoSkill && _monsterAttack == activeSkill) continue;

			if(IsDummy && (_monsterAttack == activeSkill || _monsterAttack == enemyActiveSkill)) continue;

			if(isRaidBoss) {
				if(raidbossfsm == null) {
					raidbossfsm = GetComponent<RaidBossFSM>();
				}
				// 1.6.3 버전에서 돌격 스킬로 보스가 계속 들어가는 현상 개선.
				if(raidbossfsm != null && _monsterAttack == null) {
					continue;
				}
			}
			//스킬별 특성에 따른 예외처리 끝
			
			
			if(_monsterAttack.useType == MonsterFSM.UseType.MonsterAndDefence && GuardianID != 0 && isAlly)continue;
			if(_monsterAttack.attackChance == 0f)continue;
			
			// Only attacks whose cooldown time has passed take part.
			if(_monsterAttack.nextEnableTime < Time.time) {
				selectedMataAttacks.Add(_monsterAttack);
				randomMaxValue += _monsterAttack.attackChance;
				// The cumulative threshold is written onto the shared attack object and is only
				// meaningful for this draw.
				_monsterAttack.randomMaxValue = randomMaxValue;
			}
		}
		
		if(selectedMataAttacks.Count == 0) {
			CurrentAttack = null;
			return;
		}
		
		// The roll is compared against the thresholds in list order, so the first threshold above
		// it wins.
		float atkRandomValue = GetRandomRange(0, randomMaxValue);
		for(int i = 0; i < selectedMataAttacks.Count; i++) {
			MonsterCustomAttack monsterAttack = selectedMataAttacks[i];
			
			if(atkRandomValue < monsterAttack.randomMaxValue) {
				CurrentAttack = monsterAttack;
				return;
			}
		}
	}
	
	/// <summary>
	/// Waits the first animation's delay, so Animations needs at least one entry. GetSkillInfo also
	/// fills awakeMakePrefamSkillInfo by reference, which DelayedEffectInstantiate reads later.
	/// </summary>
	private IEnumerator DelayedMoveCustomAttack(MonsterCustomAttack _customAttack) {
		CustomAttackAnimation customAnimation = _customAttack.Animations[0];
		yield return new WaitForSeconds(customAnimation.delayTime);		// 공격 시작 전에 !!
		GoblinHunterOption.SkillInfo skillInfo = GoblinHunterOption.instance.GetSkillInfo(_customAttack, ref awakeMakePrefamSkillInfo);
		if(skillInfo.beAttacked)
			AttackOtherTargets();
	}
	
	private IEnumerator DelayedMoveChangeSpeed(MonserChangeSpeedVariable _changeSpeed) {
		yield return new WaitForSeconds(_changeSpeed.moveDelayTime);
		// Records the applied speed in preSpeed as well as setting it on the agent.
		navMeshAgent.speed = _changeSpeed.attackSpeed;
		_changeSpeed.preSpeed = _changeSpeed.attackSpeed;
	}
	
	// 일정 시간 후 카메라 흔들기.
	private IEnumerator DelayedCameraMove(float delayTime, AnimationClip animationClip) {
		// Polls instead of using WaitForSeconds so a state change during the delay cancels the
		// camera shake.
		float endTime = Time.time + delayTime;
		while(Time.time < endTime && !StateChange)
			yield return null;
		if(StateChange)	yield break;
		
		if(cameraMove.GetisLiveCameraMove()) {
			cameraMove.StartCameraMove(0f, animationClip);
		}
	}
	#endregion

#region 사운드 관련

	protected IEnumerator PlayAttackSound(AudioClip _audioClip, float forceDelay, float swordAttack1Volume, float swordAttack1Pitch, bool loop){
		for(;;){
			yield return new WaitForSeconds (1f);
		}
	}
#endregion


	/// <summary>
	/// Runs once per effect of an attack. It checks fsmChangeIndex after each wait, so an effect
	/// whose state was left meanwhile is never spawned.
	/// </summary>
	private IEnumerator DelayedEffectInstantiate(Vector3 targetPoint, CustomEffect _effect, int currentFsmIndex, Attackable newAttackTarget, MonsterCustomAttack _CurrentAttack, bool _isAwakeMake) {
		float waitEndTime = _effect.delayTime;
		bool isActiveSkill = false;
		if(_CurrentAttack == activeSkill || _CurrentAttack == enemyActiveSkill) {
			isActiveSkill = true;
		}

		// Attack speed shortens the delay. Example: increasedAtkSpeed 2 gives 0.5, halving a 1
		// second delay.
		float applyedSpeed = 1f / increasedAtkSpeed;
		yield return new WaitForSeconds(_effect.delayTime * applyedSpeed);

		if(currentFsmIndex != fsmChangeIndex) {
			yield break;
		}
		// Also waits until the scaled delay, counted from customAttackStartTime, plus any stiff
		// period has passed; stiffness pushes the effect later.
		while(!StateChange && waitEndTime*applyedSpeed + customAttackStartTime + (stiffEndAttackTime - stiffStartAttackTime) > Time.time) {
			yield return null;
		}
		if(currentFsmIndex != fsmChangeIndex) {
			yield break;
		}
		
			// Head-direction effects aim 10 units along the head bone's up axis; without a head
			// bone the effect is skipped.
			if(_effect.createHeadDirection) {
				if(headTr == null)
				{
					FindHead();
				}
				if(headTr == null)
				{
					if(GHGlobal.ShowDebugLog)
						Debug.LogError("headTr == null, createHeadDirection == tru");
					yield break;
				}
				
				if(headTr != null) 	targetPoint = transform.position + headTr.up * 10f;
			}

			TG.IsNullCheckEditor(_CurrentAttack);
			TG.IsNullCheckEditor(_effect);
			targetPoint.y = _effect.offsetPosition.y;
			
			// For awake-make skills the spawn mode from awakeMakePrefamSkillInfo overwrites
			// spawnTargetPosition on the attack object itself, so it persists for later uses.
			if(_isAwakeMake) {
				if(awakeMakePrefamSkillInfo._spawnPosition == GoblinHunterOption.AwakeMakePrefapsSpawnPosition.TargetPosition) {
					_CurrentAttack.spawnTargetPosition = true;
				}
				else {
					_CurrentAttack.spawnTargetPosition = false;
				}
			}
			// Spawns on the target when requested and one exists, otherwise at the effect's offset
			// in the monster's local x and z.
			Vector3 spawnPosition = _CurrentAttack.spawnTargetPosition && AttackTarget != null
				? AttackTarget.transform.position
					: (transform.position + transform.forward * _effect.offsetPosition.z + transform.right * _effect.offsetPosition.x);
			
			spawnPosition.y += _effect.offsetPosition.y;
			
			// The bundle must be ready before InstantiateObject; the monster can be destroyed
			// during the wait, hence the check that follows.
			yield return StartCoroutine (BundleManager.ReadyToLoadAssetBundle(_effect.effectName));
			
			if(m_go == null || _effect == null)	yield break;
			
			GameObject attackEffectGameObject = (GameObject) BundleManager.InstantiateObject(_effect.effectName, spawnPosition, Quaternion.identity);
			
			attackEffectGameObject.transform.localScale = new Vector3( _effect.effectScale, _effect.effectScale, _effect.effectScale);
			ChangeEffectScale(attackEffectGameObject);
			
			// 이펙트가 바라보는 방향을 고정 시킨다.
			if(_effect.maintainHorizontal) {
				targetPoint.y = attackEffectGameObject.transform.position.y;
			}
			
			Vector3 lookAtPosition = targetPoint;
			
			// Zone effects keep their spawn rotation; others face the target point.
			if(!attackEffectGameObject.GetComponent<ZoneEffectManager>())	attackEffectGameObject.transform.LookAt(lookAtPosition);
			
			if(_effect.followMonster)	attackEffectGameObject.AddComponent<MoveToTarget>().target = transform;
			
			EnemyBomb EnemyBombsc = attackEffectGameObject.GetComponent<EnemyBomb>();
			if(EnemyBombsc != null) {
				EnemyBombsc.Get_AtkInfo(isAlly, AttackDamage, _effect.realDamageRatio);
			}
			
			// Any exception while configuring is logged and the spawned object is left as it is.
			try  {
				ParentSendChildIsAlly ParentSendChildIsAllysc = attackEffectGameObject.GetComponent<ParentSendChildIsAlly>();
				if(ParentSendChildIsAllysc != null) {
					ParentSendChildIsAllysc.SendProjectileInfo(isAlly, this);
					// Projectiles under a relay parent each get owner, damage and a target;
					// targetHunter ones aim at the owning player, and with no target they fly
					// toward a point 100 units ahead.
					MonsterProjectile[] monsterProjectileInfo = ParentSendChildIsAllysc.GetComponentsInChildren<MonsterProjectile>();
					for(int i = 0; i < monsterProjectileInfo.Length; i++)  {
						monsterProjectileInfo[i].Get_MyParentFSM(this, GetComponent<Collider>(), isActiveSkill);
						monsterProjectileInfo[i].damage = AttackDamage;
						monsterProjectileInfo[i].damageRatio = _effect.realDamageRatio;
						if(newAttackTarget) {
							Attackable projectileTarget = newAttackTarget;
							if(monsterProjectileInfo[i].targetHunter && OwnerPlayer != null) {
								projectileTarget = OwnerPlayer;
							}
							monsterProjectileInfo[i].targetTransform = projectileTarget;
							monsterProjectileInfo[i].targetPosition = projectileTarget.transform.position;
						} else {
							monsterProjectileInfo[i].targetPosition = transform.position + transform.forward * 100;
						}
						monsterProjectileInfo[i].ownerTransform = this;
						monsterProjectileInfo[i].monsterCustomAttack = _CurrentAttack;
						monsterProjectileInfo[i].isAlly = isAlly;
					}
				}
				
				// Also handles the single projectile case. The target redirect here overwrites
				// newAttackTarget itself.
				MonsterProjectile monsterProjectile = attackEffectGameObject.GetComponentInChildren<MonsterProjectile>();
				if(monsterProjectile) {
					monsterProjectile.Get_MyParentFSM(this, GetComponent<Collider>(), isActiveSkill);
					monsterProjectile.damage = AttackDamage;
					monsterProjectile.damageRatio = _effect.realDamageRatio;		
					if (newAttackTarget) {
						if(monsterProjectile.targetHunter && OwnerPlayer != null) {
							newAttackTarget = OwnerPlayer;
						}		 
						monsterProjectile.targetTransform = newAttackTarget;
						monsterProjectile.targetPosition = newAttackTarget.transform.position;
					} else {
						monsterProjectile.targetPosition = transform.position + transform.forward * 100;
					}
					monsterProjectile.ownerTransform = this;
					monsterProjectile.monsterCustomAttack = _CurrentAttack;
					monsterProjectile.isAlly = isAlly;
					monsterProjectile.SetIsConfuse(isConfusion);
					
					// An awakening bonus lengthens the projectile's stun time only when positive.
					float awkeningAddActiveTime = GetAwakeningPassiveValue(GlobalData.AwakeningName.Add_ActiveSkillContinueTime, 1);
					if(awkeningAddActiveTime > 0) {
						monsterProjectile.stunStopTime += awkeningAddActiveTime;
					}

					DamageableOnTriggerEnter damageableOnTriggerEnter = attackEffectGameObject.GetComponentInChildren<DamageableOnTriggerEnter>();
					if(damageableOnTriggerEnter) {
						damageableOnTriggerEnter.monsterCustomAttack = _CurrentAttack;
						damageableOnTriggerEnter.isAlly = isAlly;
						damageableOnTriggerEnter.SetIsConfuse(isConfusion);
						damageableOnTriggerEnter.ownerTransform = this;
						damageableOnTriggerEnter.damage = AttackDamage;
						damageableOnTriggerEnter.damageRatio = _effect.realDamageRatio;
					}
					if(monsterProjectile.isDontLookTarget)
						attackEffectGameObject.transform.localRotation = transform.localRotation;

					
				}
				else {
					// Effects without a projectile are tracked in attackEffects.
					attackEffects.Add(attackEffectGameObject);
				}
				MonsterDamageable monsterDamageable = attackEffectGameObject.GetComponentInChildren<MonsterDamageable>();
				if(monsterDamageable) {
					float awkeningAddActiveTime = GetAwakeningPassiveValue(GlobalData.AwakeningName.Add_ActiveSkillContinueTime, 1);
					if(awkeningAddActiveTime > 0 && monsterDamageable is MonsterDamageEffect) {
						MonsterDamageEffect TempMonsterDamageEffect = monsterDamageable as MonsterDamageEffect;
						TempMonsterDamageEffect.stunStopTime += awkeningAddActiveTime;
					}
					
					monsterDamageable.damage = AttackDamage;
					monsterDamageable.damageRatio = _effect.realDamageRatio;			
					monsterDamageable.spawnerMonster = this;
					monsterDamageable.isAlly = isAlly;
					monsterDamageable.SetIsConfuse(isConfusion);
					monsterDamageable.monsterCustomAttack = _CurrentAttack;
					monsterDamageable.Get_MyParentFSM(GetComponent<Collider>(), isActiveSkill);
				}
				
				AttackableProp attackableProp = attackEffectGameObject.GetComponentInChildren<AttackableProp>();
				if(attackableProp) {
					attackableProp.isAlly = isAlly;
					attackableProp.owner = transform;
					
					// Under confusion the prop fights for the other side.
					if(isConfusion) {
						attackableProp.isAlly = !isAlly;
					}
				}
					
				MonsterTotem[] TempMonsterTotem = attackEffectGameObject.GetComponentsInChildren<MonsterTotem>();
				if(TempMonsterTotem.Length > 0) {
					for(int i = 0; i < TempMonsterTotem.Length; i++)  {
						TempMonsterTotem[i].isAlly = isAlly;
						TempMonsterTotem[i].ownerMonster = this;
						TempMonsterTotem[i].totemDeBuffStruct.damage = AttackDamage;
						TempMonsterTotem[i].totemDeBuffStruct.damageRatio = _effect.realDamageRatio;	
						TempMonsterTotem[i].monsterCustomAttack = _CurrentAttack;
					}
					
					// Totems are taken out of attackEffects again.
					if(attackEffects.Contains(attackEffectGameObject)) {
						attackEffects.Remove(attackEffectGameObject);
					}
				}
				
				// Raid boss effects are tracked unless their name is on the option's exclusion
				// list or already tracked.
				if(isRaidBoss && attackEffectGameObject != null && !GoblinHunterOption.instance.RaidBossCantDestroyAttackEffectsWhenAttckedSkill.Contains(attackEffectGameObject.name) && !attackEffects.Contains(attackEffectGameObject))	{
					attackEffects.Add(attackEffectGameObject);
				}
			} catch(Exception ex) {
				Debug.LogError(string.Format("L 4397 , {0}", ex.Message));
			}
	} // 이펙트 인스턴스화 까지 생성 코루틴
	
	
	
	/// <summary>
	/// Caches the head bone in headTr. It tries a fixed bone path first, then scans every child
	/// transform for one named "Bip001 Head", and logs an error when none is found.
	/// </summary>
	void FindHead() {	//머리 찾기
		if(headTr != null) {
			return;
		}
		
		headTr = m_bip.transform.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head"); 
		if(headTr != null) {
			return;
		}
		
		//(\) 슬래시 주의!!
		m_bip.transform.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine1/Bip001 Neck/Bip001 Neck1/Bip001 Head");		
		if(headTr != null) {
			return;
		}
		
		//(\) 슬래시 주의!!
		m_bip.transform.FindChild("Bip001/Bip001 Pelvis/Bip001 Spine1/Bip001 Neck/Bip001 Head");		
		if(headTr != null) {
			return;
		}
		
		if(headTr == null) {
			Transform[] findTralist = GetComponentsInChildren<Transform>();
			for(int i = 0; i < findTralist.Length; i++) {
				if(findTralist[i].name == "Bip001 Head") {
					headTr = findTralist[i];
					return;
				}
			}
		}

		Debug.LogError(string.Format("{0} is Not have head", name));
		
	}


}
