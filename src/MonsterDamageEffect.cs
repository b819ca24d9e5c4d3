/*
 * Deals one burst of area damage around its position, either at Start or after beginDamageTime
 * seconds. StartDamge scans every registered Attackable and keeps hostile, living targets within
 * range. It then applies the skill damage cap inherited from MonsterDamageable. OnAttackTarget
 * turns each remaining hit into an AttackInfo unless a matching shield buff blocks it.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class MonsterDamageEffect : MonsterDamageable {
	public float beginDamageTime;
	protected GameObject attackedEffect;
	public float damageRange = 3f;
	public Attackable.AttackedType attackType = Attackable.AttackedType.KnockbackAttack;
	public Attackable.DamageOption damageOption;
	public Attackable.DamageType damageType = Attackable.DamageType.Explosion;
	public float moveBack = 1.0f;
	public int forceDamage = 0;
	public float stunStopTime = 0f;
	public float stunReconveryTime = 0f;

	void Start () {
		ChangeChildIsAlly ();
		if(beginDamageTime > 0) {
			StartCoroutine(BeginDamage());
		} else {
			StartDamge ();
		}
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, damageRange);
	}
	
	/// <summary>
	/// Height is ignored, and the target's radius widens the range. With damageRange 3 and a radius
	/// of 0.5, a target 3.4 units away on the ground plane is hit.
	/// </summary>
	protected bool IsInDamageRange(Attackable attackable) {
		Vector3 attackablePos = attackable.transform.position;
		attackablePos.y = transform.position.y;
		
		return (Vector3.Distance(transform.position, attackablePos) < damageRange + attackable.GetRadius());
	}
	
	IEnumerator BeginDamage() {
		if(beginDamageTime > 0) {
			yield return new WaitForSeconds(beginDamageTime);
		}

		StartDamge ();
	}

	void StartDamge() {
		foreach(Attackable attackable in Attackable.attackables) {
			if( attackable == null ) continue;

			#region MonsterDie According Crash
			if(attackable.state == Attackable.State.NotAttackedable ||
			   attackable.state == Attackable.State.Die || 
			   attackable.kind == Attackable.Kind.Prop) {
				continue;
			}
			#endregion
			// Targets on the same side are skipped unless this effect is confused.
			if(attackable.isAlly == isAlly && false == isConfuse) {
				continue;
			}

			if(IsInDamageRange(attackable)) {
				bool exceedsCap = false;
				// When a cap is set, each monster hit is added to monsterCol. For active skills, a
				// true result from the monster's accumulation call drops the hit.
				if(maxSkillDamage != 0) {
					MonsterFSM monsterFSM = attackable.GetComponent<MonsterFSM>();
					if(monsterFSM) {
						monsterCol.Add(monsterFSM);
						if(isActiveSkill) {
							exceedsCap = monsterFSM.AddSkillDamagetoskillProjectileAccuedDamage(this.name, damage, maxSkillDamage);
						}
					}
				}
				if(exceedsCap == false || isActiveSkill == false) {
					OnAttackTarget(attackable);
				}
			}
		}
	}

	/// <summary>
	/// Runs on GHGlobal's instance, so it does not depend on this object. The sprite is raised 1.5
	/// units and removed after 1 second.
	/// </summary>
	public IEnumerator OnShieldFixed(Vector3 _dmgPos) {
		_dmgPos.y = _dmgPos.y + 1.5f;
		string damageGuardEffectName = "explosionSprite";
		yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle (damageGuardEffectName));
		GameObject bundleObject = BundleManager.Load(damageGuardEffectName, typeof(GameObject)) as GameObject;
		GameObject newDamageGuardEffect = (GameObject)TG.Instantiate (bundleObject, _dmgPos, Quaternion.identity);
		Destroy (newDamageGuardEffect, 1f);

	}

	void OnAttackTarget(Attackable fsm) {
		// A range shield blocks RangeAttack damage and shows a guard effect. A melee shield blocks
		// MeleeAttack damage silently.
		if(fsm.GetIsBuffOn (MonsterFSM.FsmState.Range_Shield) && damageType == Attackable.DamageType.RangeAttack) {
			GHGlobal.instance.StartCoroutine(OnShieldFixed(fsm.transform.position));
			return;
		} else if(fsm.GetIsBuffOn (MonsterFSM.FsmState.Melee_Shield) && damageType == Attackable.DamageType.MeleeAttack) {
			return;
		}

		Attackable.AttackInfo attackInfo = new Attackable.AttackInfo();
		attackInfo.attackPosition = transform.position;
		attackInfo.damage = damage;
		attackInfo.attackedType = attackType;
		attackInfo.damageOption = damageOption;
		attackInfo.forceDamage = forceDamage;
		attackInfo.moveBack = moveBack;
		attackInfo.damageRatio= damageRatio;
		attackInfo.skillStunStopTime = stunStopTime;
		attackInfo.skillStunRecoveryTime = stunReconveryTime;
		attackInfo.attacker = spawnerMonster;
		attackInfo.damageType = damageType;
		attackInfo.monsterCustomAttack = monsterCustomAttack;
		
		fsm.OnAttacked(attackInfo, Attackable.MessageFrom.FromLocal);
		
		LimitPool.Spawn(attackedEffect, fsm.transform.position, transform.rotation, 0f);
	}
}
