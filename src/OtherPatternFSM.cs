/*
 * Sets up a boss-grade monster whose attacks are switched on by HP range and by accumulated
 * damage. On start it builds its monster attribute from a raid-boss attribute, scales the per-slot
 * skill damage, and, for raid bosses, points the camera at itself. InitAttacks_Added builds one
 * skill attribute per raid-boss attack and calls InitBossAttack. On the first pass, InitBossAttack
 * registers all attacks and parks them with an unreachable cooldown. On every pass, it re-enables
 * the attacks whose HP window and damage threshold are met.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server;
using CodeStage.AntiCheat.ObscuredTypes;
using static Definition;

public class OtherPatternFSM : MonsterFSM
{
	[System.Serializable]
	public  class OtherPatternCustomAttack
	{
		public MonsterCustomAttack customAttack;   // 액틱될 공격, 스킬
		public float activeHpDownRatio = 1.0f;     // 이 비율 미만일때 액티브된다. 
		public float activeHpUpRatio;              // 이 비율 보다 클때 액티브된다. 
		public float attackTimeDelay;              // 패턴이 액티브된 후 일정딜레이간 패턴을 시전하지 못 하도록 한다.
		public float dontCutTime = 1;			   // 애니메이션 중 최소 1프레임만큼은 보장해준다.
		public string attackName = string.Empty;   // 공격, 스킬의 이름.
		public Vector3 fixedAttackDirection = Vector3.zero;       // 시전시 바라봐야 하는 방향
		public float activeStackDMG; //누적 데미지량이 이 수치를 넘어설 경우 활성화 된다.

		public OtherPatternCustomAttack(float _downRatio, float _upRatio, MonsterCustomAttack attack, float _attackTimeDelay, float _dontCutTime, 
			string _attackName, Vector3 _direction, float _stackDmg){
			this.activeHpDownRatio = _downRatio;
			this.activeHpUpRatio = _upRatio;
			this.customAttack = attack;
			this.attackTimeDelay = _attackTimeDelay;
			this.dontCutTime = _dontCutTime;
			this.attackName = _attackName;
			this.fixedAttackDirection = _direction;
			this.activeStackDMG = _stackDmg;
		}
	}
	
	/// <summary>
	/// Entry i is paired with otherPatternMonsterSkillAttribute[i], so this list must not be longer
	/// than the raid-boss attack list.
	/// </summary>
	public List<OtherPatternCustomAttack> otherPatternAttack;

	public GlobalData.RaidBossAttribute otherPatternMonsterAttribute;
	public GlobalData.GuardianSkillAttribute[] otherPatternMonsterSkillAttribute;

	/// <summary>
	/// Passed to RaidBossStateUI.Init when the boss state UI is bound.
	/// </summary>
	public int hpBarStep = 1;

	private bool isCameraSet = false;

	protected override void OnStart_Added ()
	{
		isOtherPatternMonster = true;
		// Only RaidBossFSM instances move the camera, and not during the battle tutorial.
		if (this is RaidBossFSM) {
			isCameraSet = true;
		}

		if (GHCameraMove.instance != null) {
			if(isCameraSet == true && TutorialProcess.GetIsBattleTutorial() == false){
				GHCameraMove.instance.SetRaidBossTransform(this.transform);
			}
		}
	}

	protected override void InitAttributeOnStart ()
	{
		gradeType = MonsterGradeType.Boss;
		collidType = EnemyAttackable.CollidType.PlayerSpeedSlow;
		dontPlayAttackedMotion = AttackedMotionEnableType.AlwaysDontPlay;

		ChangeAttackedColor = true;

		useStiff = true;

		monsterAttribute = new GlobalData.MonsterAttribute(otherPatternMonsterAttribute);

		// Each slot takes the guardian ratio or the monster ratio depending on GuardianID. In
		// dominate mode it is then scaled; for example, 1.5 × 1.2 gives 1.8.
		for(int i = 0; i < GlobalData.MonsterAttribute.attackCount; ++i)
		{
			skillDamageRatio[i] = GuardianID != 0 ? monsterAttribute.GuardianSkillDamageRatio[i] : monsterAttribute.MonsterSkillDamageRatio[i];

			if(Attackable.IsDominateMode)
				skillDamageRatio[i] *= monsterAttribute.RoyalSkillDamageRate;
		}

		monsterID = monsterAttribute.Id;
		monsterName = monsterAttribute.Name;

		knockbackResi = monsterAttribute.KnockbackResi;

		// Subclass hook that runs after the shared fields are set and before the next FSM state is
		// chosen.
		InitAttribute ();

		SetNextFSMfromString ();
	}

	protected virtual void InitAttribute()
	{
	}
	
	/// <summary>
	/// Waits one frame at a time until the state UI exists, then binds it; skipped entirely in the
	/// battle tutorial.
	/// </summary>
	public System.Collections.IEnumerator SetRaidBossStateUIValue ()
	{
		if (TutorialProcess.GetIsBattleTutorial () == true)
			yield break;
		
		while (RaidBossStateUI.instance == null) {
			yield return null;
		}
		
		RaidBossStateUI.instance.Init(this, hpBarStep);
	}


	protected override bool InitAttacks_Added (bool patternChange, float _accueDamage)
	{
		// The return is true only on the first call, so the caller can tell a first setup from a
		// later pattern change.
		bool alreadyAdded = this.isInitAttacks_Added;
		this.isInitAttacks_Added = true;
		
		otherPatternMonsterSkillAttribute = new GlobalData.GuardianSkillAttribute[otherPatternMonsterAttribute.RaidBossAttacks.Count];
		for (int n = 0; n <otherPatternMonsterAttribute.RaidBossAttacks.Count; n++) {
			otherPatternMonsterSkillAttribute [n] = new GlobalData.GuardianSkillAttribute (otherPatternMonsterAttribute.RaidBossAttacks[n]);
		}
		
		InitBossAttack (patternChange, _accueDamage);

		return !alreadyAdded;
	}

	void InitBossAttack(bool patternChange, float _accuedamage = 0)
	{
		// First setup only; attacks without an animation clip get configured but are never added
		// to monsterAttacks.
		if (!patternChange) {
			for (int i = 0; i < otherPatternAttack.Count; i++) {

				
				if (monsterAttacks.Contains (otherPatternAttack [i].customAttack))
					continue;
				otherPatternAttack [i].customAttack.SetfixedAttackDirection (otherPatternAttack [i].fixedAttackDirection);
				otherPatternAttack [i].customAttack.SetSkillAttribute (otherPatternMonsterSkillAttribute [i]);
				InitAttackDamgeRatio (otherPatternAttack [i].customAttack, otherPatternMonsterSkillAttribute [i].SkillDamageRatio);

				if (otherPatternAttack [i].customAttack.animationClip != null) {
					monsterAttacks.Add (otherPatternAttack [i].customAttack);
				}
			}

			/** 패턴 리뉴얼로 인해 패턴 쿨 타임 때문에 첫 스킬 타격시까지 마냥 대기하는 모습을 보이므로  쿨 타임 계산 이후 이슈 해결 */
			for(int i = 0; i < monsterAttacks.Count; i++){
				MonsterCustomAttack attack = monsterAttacks[i];
				// Parking every attack at float.MaxValue stops any of them from firing until the
				// loop below re-enables the eligible ones.
				attack.nextEnableTime = float.MaxValue;
			}
		}

		// Runs on every call. An attack is eligible when the HP ratio lies in [activeHpUpRatio,
		// activeHpDownRatio] (e.g. 4000/10000 = 0.4 fits 0.3 to 0.5) and either activeStackDMG is
		// 0 or the accumulated damage exceeds it. Ineligible attacks keep their current cooldown.
		for (int i = 0; i < otherPatternAttack.Count; i++) {
			//임시로 그냥 패턴 수치를 때려박자..
			InitAttackDamgeRatio (otherPatternAttack [i].customAttack, otherPatternMonsterSkillAttribute [i].SkillDamageRatio);

			//처음에는 내용만 확인하고 넘어가도록 합니다.
			if(((float)HitPoint / (float)hpMax ) <= otherPatternAttack[i].activeHpDownRatio && ((float)HitPoint/ (float)hpMax ) >= otherPatternAttack[i].activeHpUpRatio)
			{
				//최소 1회는 실행하도록 수정한다.
				if(otherPatternAttack [i].activeStackDMG==0 || _accuedamage > otherPatternAttack[i].activeStackDMG && otherPatternAttack[i].activeStackDMG != 0 )
				{
					otherPatternAttack [i].customAttack.SetfixedAttackDirection (otherPatternAttack [i].fixedAttackDirection);
					otherPatternAttack [i].customAttack.SetSkillAttribute (otherPatternMonsterSkillAttribute [i]);

					if (otherPatternAttack [i].customAttack.animationClip != null) {
						// Zero makes the attack usable at once; it is added only if it isn't
						// already listed.
						otherPatternAttack[i].customAttack.nextEnableTime = 0;
						
						if (!monsterAttacks.Contains (otherPatternAttack [i].customAttack))
							monsterAttacks.Add (otherPatternAttack [i].customAttack);
					}
				}
			}
		}
	}
}
