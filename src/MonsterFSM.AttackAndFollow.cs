using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MonsterFSM : AnimateEnemy
{
	#region CustomAttack

	// End of the current cast; OnCustomAttack sets it from the attack's clip length.
	private float restargetTime;
	// When the monster last went idle to cast a custom attack (UseActiveSkill).
	private float lastIdleActionTime;

	// The attack hits all around the monster as well as in its cone (DamageCircularAttack).
	public bool isCircularAttack = false;

	// The state that runs custom attacks on the current target.
	private StateDelegator attackTargetFSM
	{
		get { return OnCustomAttack; }
	}

	// A hit of the current attack is still winding up; DelayedAttack clears it when it lands.
	private bool IsAttackReady
	{
		get { return IsAttacking(); }
	}

	/// <summary>
	/// In modes from MonsterArena on, a custom attack is allowed once the start delay that
	/// SetableActiveSkillTimeEnemyGuardian set has run out.
	/// </summary>
	private bool IsAuthorizedCustomAttack()
	{
		return Time.time >= ableTimeWhenArenaEnemyGuardian;
	}

	/// <summary>
	/// Fires the current attack: the monster turns to its target, plays the attack's clip, spawns
	/// its effects and starts its melee hits. The attack's cool time starts now.
	/// </summary>
	private void ExcuteCustomAttack()
	{
		MonsterCustomAttack attack = CurrentAttack;
		if (attack == null)
			return;

		state = State.Attack;
		customAttackStartTime = Time.time;
		attack.nextEnableTime = Time.time + attack.coolTime;
		isAttacking = attack.attacks.Length > 0;

		if (AttackTarget != null)
		{
			Vector3 lookPosition = AttackTarget.transform.position;
			lookPosition.y = transform.position.y;
			transform.LookAt(lookPosition);
		}

		PlayAnimation(attack.animationClip.name);

		if (AttackTarget != null)
		{
			InstantiateEffect(AttackTarget.transform.position);
		}

		ProcessMeleeAttack();
	}

	/// <summary>
	/// Ends the custom attack: the monster is back in the normal state, the next attack is rolled
	/// from the pool by weight and the main FSM chooses what to do with it.
	/// </summary>
	private void Random2AttackKindMode()
	{
		if (state == State.Idle || state == State.Attack)
		{
			state = State.Normal;
		}

		SelectCurrentAttack();
		MainFSM();
	}

	/// <summary>
	/// Each hit of the current attack lands, after its delay, on every enemy around the monster
	/// within the hit's range, whatever its angle.
	/// </summary>
	private IEnumerator DamageCircularAttack()
	{
		MonsterCustomAttack customAttack = CurrentAttack;
		if (customAttack == null)
			yield break;

		float startTime = Time.time;
		foreach (CustomAttack attack in customAttack.attacks)
		{
			while (!StateChange && startTime + attack.delayTime > Time.time)
			{
				yield return null;
			}

			if (StateChange)
				yield break;

			CustomAttack circularAttack = new CustomAttack();
			circularAttack.offsetPosition = new Vector2D();
			circularAttack.attackRange = attack.attackRange;
			circularAttack.attackAngle = 180f;
			circularAttack.effectPositionRatio = attack.effectPositionRatio;
			circularAttack.attackedType = attack.attackedType;
			circularAttack.damageType = attack.damageType;
			circularAttack.damageOption = attack.damageOption;
			circularAttack.forceDamage = attack.forceDamage;
			circularAttack.moveBack = attack.moveBack;
			circularAttack.stunStopTime = attack.stunStopTime;
			circularAttack.stunReconveryTime = attack.stunReconveryTime;
			circularAttack.damageRatio = attack.damageRatio;
			circularAttack.skillDamageRatio = attack.skillDamageRatio;
			circularAttack.realDamageRatio = attack.realDamageRatio;

			foreach (Attackable other in attackables.ToArray())
			{
				if (IsOtherTarget(other))
				{
					SetAttackTarget(circularAttack, other);
				}
			}
		}
	}

	/// <summary>
	/// The current attack's hits are applied to the enemies near the monster other than its
	/// target.
	/// </summary>
	private void AttackOtherTargets()
	{
		if (CurrentAttack == null)
			return;

		foreach (Attackable other in attackables.ToArray())
		{
			if (other == AttackTarget || !IsOtherTarget(other))
				continue;

			foreach (CustomAttack attack in CurrentAttack.attacks)
			{
				SetAttackTarget(attack, other);
			}
		}
	}

	// A living unit of the other side, or of either side while confused.
	private bool IsOtherTarget(Attackable other)
	{
		if (other == null || other == this || other.state == State.Die)
			return false;

		return other.isAlly != isAlly || isConfusion;
	}

	#endregion

	#region ActiveSkill

	/// <summary>
	/// The active skill can be fired now: the monster lives, the skill has a clip and is off cool
	/// time, and no transform, silence, stun or frost blocks it.
	/// </summary>
	public bool GetIsAbleUseActiveSkill()
	{
		if (state == State.Die || activeSkill == null || activeSkill.animationClip == null)
			return false;

		if (Time.time < activeSkill.nextEnableTime)
			return false;

		return !GetischangeAppearnce() && !GetisSilence() && !GetisStun()
			&& !GetisDisabledAttackedTypeMap(AttackedType.Frozen) && GetisAbleSkillWhenDeadAndAlive();
	}

	/// <summary>
	/// Casts the active skill: the monster waits idle for OnCustomAttack, which fires it.
	/// </summary>
	public void UseActiveSkill()
	{
		if (state == State.Die || activeSkill == null || activeSkill.animationClip == null)
			return;

		if (AttackTarget == null || AttackTarget.IsDie())
		{
			SetNearestTarget();
		}

		lastIdleActionTime = Time.time;
		state = State.Idle;
		NetworkValueCheckFsm = OnCustomAttack;
	}

	/// <summary>
	/// The gauge's automatic cast: the skill fires and the icon's cool time starts with it.
	/// </summary>
	public void UseMatchActive()
	{
		UseActiveSkill();

		if (matchAttackMonster != null && activeSkill != null)
		{
			matchAttackMonster.StartCoolTime(activeSkill.coolTime);
		}
	}

	public bool GetIsAbleBuff()
	{
		return isAbleBuff;
	}

	// The value is added, so passing its negative takes it back off.
	public void SetcriticalPerMyAtk(float _value)
	{
		criticalPerMyAtk += _value;
	}

	public void PlusAttackPowerRatio2(float _value)
	{
		attackPowerRatio += _value;
	}

	public void PlusDefenceRatio2(float _value)
	{
		defenceRatio += _value;
	}

	/// <summary>
	/// Raises the damage ratio of every effect and hit of the active skill, and its damage with
	/// it.
	/// </summary>
	public void PlusSkillRatio2(float _value)
	{
		if (activeSkill == null)
			return;

		foreach (CustomEffect effect in activeSkill.effects)
		{
			effect.skillDamageRatio += _value;
			effect.realDamageRatio += _value;
		}

		foreach (CustomAttack attack in activeSkill.attacks)
		{
			attack.skillDamageRatio += _value;
			attack.realDamageRatio += _value;
		}

		activeSkill.realDamage += AttackDamage * _value;
	}

	// The skill slots filled by SetNextFSMfromString, one per skill.
	public TempSkillAttrtbute[] multiSkillAttribute
	{
		get { return tempSkillAttribute; }
	}

	/// <summary>
	/// A summon whose copy count is the given slot's Value3. SpawnObjectSkill reads its count from
	/// slot 0 before its first yield, so the slot is lent for that start only.
	/// </summary>
	public void SpawnObjectSkill(bool ownerScale, TempSkillAttrtbute _skillAttribute)
	{
		TempSkillAttrtbute firstSlot = tempSkillAttribute[0];
		tempSkillAttribute[0] = _skillAttribute;
		StartCoroutine(SpawnObjectSkill(ownerScale));
		tempSkillAttribute[0] = firstSlot;
	}

	/// <summary>
	/// Puts a state buff for ContinueTime with Value1 and Value3 on units of this monster's side
	/// within _distance (0 for any distance). Value2 picks them: 0 this monster only, 1 all, 2 all
	/// but this monster.
	/// </summary>
	public void InitFsmStateBuff(FsmState _fsmState, TempSkillAttrtbute _skillAttribute, float _distance)
	{
		int target = (int)_skillAttribute.Value2;

		foreach (Attackable unit in attackables.ToArray())
		{
			if (unit == null || unit.state == State.Die || unit.isAlly != isAlly)
				continue;

			if ((target == 0 && unit != this) || (target == 2 && unit == this))
				continue;

			if (_distance > 0 && Vector3.Distance(transform.position, unit.transform.position) > _distance)
				continue;

			GHGlobal.instance.StartCoroutine(unit.StartFsmStateBuffSkill(_fsmState, _skillAttribute.ContinueTime,
				_skillAttribute.Value1, _skillAttribute.Value3, string.Empty, AttackDamage, monsterOriginElement, this));
		}
	}

	public void SetHpMax(float _hpMax)
	{
		hpMax = _hpMax;
	}

	#endregion

	#region Follow and warp

	// Set while the monster leaps to its owner or warps to it.
	private bool isFollowing;
	private bool isWarping;

	// The collision body whose colliders are switched off for a leap or a warp.
	private Component characterController
	{
		get
		{
			MonsterCharacterController controller = GetComponent<MonsterCharacterController>();
			if (controller == null)
			{
				controller = gameObject.AddComponent<MonsterCharacterController>();
			}
			return controller;
		}
	}

	/// <summary>
	/// States registered above the normal priority of 100 (dying, escaping, transforming, warping)
	/// run to their end; the others can be replaced at once.
	/// </summary>
	private bool IsCancleAbleFsm()
	{
		if (fsm == null || !methodToNumber.ContainsKey(fsm))
			return true;

		return methodToNumber[fsm].priority <= 100;
	}

	// Nothing hits the monster while it leaps.
	private void BeginFollow()
	{
		isFollowing = true;
		if (state != State.Die)
			state = State.NotAttackedable;
	}

	private void EndFollow()
	{
		isFollowing = false;
		if (state == State.NotAttackedable)
			state = State.Normal;
	}

	// The warp effect plays where the monster leaves and again where it lands.
	private void BeginWarp()
	{
		isWarping = true;
		if (warpEffect)
		{
			TG.Instantiate(warpEffect, transform.position, transform.rotation);
		}
	}

	private void EndWarp()
	{
		isWarping = false;
		if (warpEffect)
		{
			TG.Instantiate(warpEffect, transform.position, transform.rotation);
		}
	}

	/// <summary>
	/// Where the monster stands on the A* graph: the node it is bound to and the one it came from.
	/// </summary>
	public class AstarNodeLink
	{
		public Pathfinding.GraphNode currentNode;
		public Pathfinding.GraphNode backNode;

		/// <summary>
		/// Binds to nextNode. Moving on keeps the node left as backNode; moving back forgets it.
		/// </summary>
		public void ChangeNode(Pathfinding.GraphNode nextNode, bool isBackMove)
		{
			backNode = isBackMove ? null : currentNode;
			currentNode = nextNode;
		}
	}

	private AstarNodeLink node = new AstarNodeLink();

	private bool IsValidNode(AstarNodeLink _node)
	{
		return _node != null && _node.currentNode != null;
	}

	// The graph node nearest to the monster, or null where there is no graph.
	private Pathfinding.GraphNode CurrentAstarNode()
	{
		return AstarPath.active.GetNearest(transform.position).node;
	}

	public void SetFollowPlayerStance()
	{
		if (state == State.Die)
			return;

		NetworkValueCheckFsm = FollowPlayerStance;
	}

	/// <summary>
	/// Follow stance: the ally leaves targets alone and keeps near its owner, running while it is
	/// farther than the follow distance and idling beside it otherwise.
	/// </summary>
	protected IEnumerator FollowPlayerStance()
	{
		NavAgentUpdate(true);
		AttackTarget = null;
		CurrentAttack = null;
		OwnerNullCheck();

		while (!StateChange && OwnerPlayer != null)
		{
			Vector3 direction = OwnerPlayer.transform.position - transform.position;
			if (direction.magnitude > GetPlayerOffsetDistance())
			{
				direction.Normalize();
				SetNavDestinationAndLookAt(OwnerPlayer.transform.position - direction * GetPlayerOffsetDistance());
				PlayAnimation(runAniName);
				LookAtMoveDirection();
			}
			else
			{
				navMeshAgent.destination = transform.position;
				PlayAnimation(idleAniName);
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Runs to moveDestination (GotoPosition). Unless moveAttackedable it cannot be hit on the way;
	/// if MoveAttackable it stops to attack a target in reach. On arrival the main FSM takes over.
	/// </summary>
	protected IEnumerator GotoPositionCo()
	{
		NavAgentUpdate(true);

		if (!moveAttackedable && state != State.Die)
		{
			state = State.NotAttackedable;
		}

		SetNavDestinationAndLookAt(moveDestination);
		PlayAnimation(runAniName);
		yield return null;

		bool attacked = false;
		while (!StateChange)
		{
			if (MoveAttackable && CanSkill())
			{
				attacked = true;
				break;
			}

			Vector3 offset = moveDestination - transform.position;
			offset.y = 0;
			if (offset.magnitude <= navMeshAgent.radius + minimumOffset)
			{
				break;
			}

			LookAtMoveDirection();
			yield return null;
		}

		if (!moveAttackedable && state == State.NotAttackedable)
		{
			state = State.Normal;
		}

		if (!attacked && !StateChange)
		{
			MainFSM();
		}
	}

	#endregion

	#region Network

	/// <summary>
	/// A stage event about this monster from another peer: a new destination or the attack the
	/// peers decided on. The command counter is synced past the event's index.
	/// </summary>
	internal void OnReceiveNetworkMessage(Server.MsgStruct.SMESSAGE_REQUEST_NET_STAGE_EVENT rMsg)
	{
		StartCoroutine(SyncNetworkIndex(rMsg.commandIndex));

		byte[] moreInfo = rMsg.moreInfo.ToArray();
		int position = 0;
		switch (rMsg.eventType)
		{
			case RealTimeObjectEventType.MonsterDestinationChange:
				OnReceiveNavDestination(moreInfo.ToVector3(ref position));
				break;
			case RealTimeObjectEventType.MonsterAttackChange:
				receiveNetworkDecidedAttack = new NetworkAttackInfo(moreInfo);
				break;
		}
	}

	#endregion

	#region Stage and boss UI

	protected bool isOtherPatternMonster = false;

	// The under-prison wave this monster counts in; OnDie counts it out.
	private StageWave stageWave;
	// The under-prison floor whose real boss this monster is.
	private GlobalData.TowerInfoAttribute floorInfo;

	public void SetStageWave(StageWave _stageWave)
	{
		stageWave = _stageWave;
	}

	public void InitFloorRealBoss(GlobalData.TowerInfoAttribute _floorInfo)
	{
		floorInfo = _floorInfo;
		isBoss = true;
	}

	/// <summary>
	/// The monster's hit points go to the raid boss state UI instead of its own bar, as a raid
	/// boss's do.
	/// </summary>
	public void SetInitRaidBossStateUI()
	{
		isRaidBoss = true;
		if (hitPointMesh != null)
		{
			CloseHitPointMesh();
		}
	}

	public enum HpArrowType
	{
		None,
		Up,
		Down,
	}

	private HpArrowType hpArrowType = HpArrowType.None;

	/// <summary>
	/// Shows the HP bar's HpArrowUp or HpArrowDown sprite, or neither for None.
	/// </summary>
	public void SetHpArrow(HpArrowType _type)
	{
		hpArrowType = _type;

		foreach (UISprite sprite in GetComponentsInChildren<UISprite>(true))
		{
			if (sprite.name == "HpArrowUp")
				sprite.gameObject.SetActive(hpArrowType == HpArrowType.Up);
			else if (sprite.name == "HpArrowDown")
				sprite.gameObject.SetActive(hpArrowType == HpArrowType.Down);
		}
	}

	/// <summary>
	/// Element matchup, as ElementalShield rates it: fire beats nature, water beats fire, nature
	/// beats water, and darkness and light beat each other. Returns 2 with advant, 0.5 with
	/// decline, else 1.
	/// </summary>
	public static float GetAttributePower(Attackable.MonsterElement attacker, Attackable.MonsterElement defender, ref bool advant, ref bool decline, MonsterFSM defenderFSM)
	{
		advant = (attacker == MonsterElement.Fire && defender == MonsterElement.Nature)
			|| (attacker == MonsterElement.Water && defender == MonsterElement.Fire)
			|| (attacker == MonsterElement.Nature && defender == MonsterElement.Water)
			|| (attacker == MonsterElement.Darkness && defender == MonsterElement.Light)
			|| (attacker == MonsterElement.Light && defender == MonsterElement.Darkness);

		decline = (attacker == MonsterElement.Fire && defender == MonsterElement.Water)
			|| (attacker == MonsterElement.Water && defender == MonsterElement.Nature)
			|| (attacker == MonsterElement.Nature && defender == MonsterElement.Fire);

		return advant ? 2f : (decline ? 0.5f : 1f);
	}

	#endregion

	#region Test

	private bool allSkipFSM;

	/// <summary>
	/// While set, the monster does nothing: its state machine idles in AllSkipWait, and the main
	/// FSM resumes once it is cleared.
	/// </summary>
	public bool AllSkipFSM
	{
		get { return allSkipFSM; }
		set
		{
			if (allSkipFSM == value)
				return;

			allSkipFSM = value;
			if (allSkipFSM)
			{
				Fsm = AllSkipWait;
			}
		}
	}

	private IEnumerator AllSkipWait()
	{
		PlayAnimation(idleAniName);

		while (allSkipFSM && !StateChange)
		{
			yield return null;
		}

		if (!StateChange)
		{
			MainFSM();
		}
	}

	#endregion
}
