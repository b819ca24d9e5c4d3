/*
 * Base class for damage objects spawned by monsters. It holds the damage, side and skill-cap
 * settings that MonsterDamageEffect uses. Get_MyParentFSM registers the object in the spawner's
 * damage pool and reads the cap, and OnDestroy removes it together with the monsters it hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterDamageable : MonoBehaviour {
	public float damage = 10;
	public float damageRatio = 1f;
	public bool isAlly;
	public MonsterFSM spawnerMonster;
	public MonsterFSM.MonsterCustomAttack monsterCustomAttack;
	protected bool isConfuse = false;
	protected bool isActiveSkill = false;
	protected float maxSkillDamage = 0;
	protected List<MonsterFSM> monsterCol = new List<MonsterFSM>();
	protected Collider myParentCollider;

	protected bool isDeleteSkillProjectile = false;

	public bool GetisConfuse() 						   			{ return isConfuse;	}
	public void SetIsConfuse (bool _isB) 						{ isConfuse = _isB;	}
	public void SetIsAlly (bool _isAlly) 						{ isAlly = _isAlly;	}

	void Start () {
		ChangeChildIsAlly ();
	}
	/// <summary>
	/// 부모 isAlly에 따른 뿌려진 자식 isAlly 변경 
	/// 예제 : 도적 단검map (단검단 단검어택)
	/// </summary>
	protected void ChangeChildIsAlly () {
		// GetComponentsInChildren also returns this component, so its own isAlly is reassigned as
		// well.
		MonsterDamageable[] childScript = transform.GetComponentsInChildren<MonsterDamageable>();
		if (childScript.Length > 0) {
			foreach (MonsterDamageable go in childScript) {
				if (go != null) {
					go.isAlly = this.isAlly;					
				}
			}
		}
	}
	public void Get_MyParentFSM(Collider _parentCol, bool _isActiveSkill) {
		if(_parentCol != null) myParentCollider = _parentCol;
		isActiveSkill = _isActiveSkill;
		// spawnerMonster must already be set. A non-zero cap read here turns on damage tracking.
		spawnerMonster.AddskillDamagePool(this);
		maxSkillDamage = spawnerMonster.GetSkillMaxDamage();
	}
	void OnDestroy() {
		// Deregisters only objects that took part in the cap and were not already removed, as
		// recorded by isDeleteSkillProjectile.
		if(maxSkillDamage != 0 && isDeleteSkillProjectile == false) {
			if(this != null) {
				if(spawnerMonster != null) {
					spawnerMonster.DeleteskillDamagePool(null, this, monsterCol);
				}
			}
		}
	}
}
