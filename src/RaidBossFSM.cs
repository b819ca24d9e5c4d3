/*
 * Runs a raid boss monster on top of MonsterFSM. On start it marks itself as a raid boss, gives
 * the camera its transform, and takes its stats either from the party stage data or from the
 * shared raid boss data, depending on the game mode. Attack setup builds one skill attribute per
 * configured raid attack. A coroutine then registers the raid attacks, loads their sounds, parks
 * them, and turns on only those whose HP window and damage threshold match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  레이드 보스 몬스터 FSM
/// </summary>
public class RaidBossFSM : MonsterFSM
{
	public GlobalData.RaidBossAttribute raidBossAttribute;
	public GlobalData.GuardianSkillAttribute[] raidBossSkillAttributes;

	/// <summary>
	/// Entry i pairs with raidBossSkillAttributes[i], so this list must not be longer than
	/// raidBossAttribute.RaidBossAttacks.
	/// </summary>
	public List<BossMonsterCustomAttack> raidBossAttack = new List<BossMonsterCustomAttack>(); // 보스 레이드 몬스터

	[System.Serializable]
	public class BossMonsterCustomAttack
	{
		public BossMonsterCustomAttack(float _downRatio, float _upRatio, MonsterFSM.MonsterCustomAttack attack, float _attackTimeDelay, float _dontCutTime, string _attackName)
		{
			activeHpDownRatio = _downRatio;
			activeHpUpRatio = _upRatio;
			this.attack = attack;
			attackTimeDelay = _attackTimeDelay;
			dontCutTime = _dontCutTime;
			attackName = _attackName;
		}

		/// <summary>
		/// Lower bound of the HP ratio HitPoint / hpMax at which the attack may run;
		/// activeHpDownRatio is the upper bound, and both bounds are inclusive.
		/// </summary>
		public float activeHpUpRatio;        // 공격 실행 조건
		public float activeHpDownRatio = 1f;		// 1은 풀체력 0은 죽음을 표현한다..
		public MonsterFSM.MonsterCustomAttack attack;
		public float attackTimeDelay;        // 선딜레이
		public float dontCutTime = 1f;		// 캔슬 불가 시간

		/// <summary>
		/// Zero means no damage condition; otherwise the attack is enabled only when the
		/// accumulated damage passed in is strictly greater than this.
		/// </summary>
		public float activeStackDMG;       // 누적 데미지 몇 도달시 기술 발현

		public string attackName = string.Empty;

		public Vector3 fixedAttackDirection = Vector3.zero; // 고정으로 공격 방향을 정할수 있음.
	}

	/// <summary>
	/// Passed to RaidBossStateUI.Init together with this FSM.
	/// </summary>
	public int hpBarStep = 1;

	protected override void OnStart_Added()
	{
		isRaidBoss = true;
		GHCameraMove.instance.SetRaidBossTransform(transform);
	}


	/// <summary>
	/// On first setup (patternChange false) it registers each raid attack that has an animation
	/// clip, loads sounds and parks every attack at float.MaxValue. On every call it then enables
	/// the attacks that fit the current HP window and damage stack. Attacks that stop matching on a
	/// pattern change keep the nextEnableTime they already had.
	/// </summary>
	IEnumerator InitBossAttack(bool patternChange, float _accuedamage = 0f)
	{
		if (patternChange == false)
		{
			for (int i = 0; i < raidBossAttack.Count; i++)
			{
				if (monsterAttacks.Contains(raidBossAttack[i].attack))
					continue;

				raidBossAttack[i].attack.SetfixedAttackDirection(raidBossAttack[i].fixedAttackDirection);
				raidBossAttack[i].attack.SetSkillAttribute(raidBossSkillAttributes[i]);

				InitAttackDamgeRatio(raidBossAttack[i].attack, raidBossSkillAttributes[i].SkillDamageRatio);

				if (raidBossAttack[i].attack.animationClip != null)
				{
					monsterAttacks.Add(raidBossAttack[i].attack);

				}
			}

			foreach (var item in monsterAttacks)
			{
				// Sound bundles load one after another, and the parking loop below waits until all
				// have loaded.
				if (!string.IsNullOrEmpty(item.sound.audioName)
							&& BundleManager.IsVersionAssetBundle(item.sound.audioName) == false)
				{
					yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(item.sound.audioName));
				}
			}



			for (int i = 0; i < monsterAttacks.Count; i++)
			{
				MonsterCustomAttack item = monsterAttacks[i];
				item.nextEnableTime = float.MaxValue;
			}
		}

		// 보스 몹 관련 조건이 확인되면 여기에 추가해서 공격이 나오게 한다. 해당 조건은 0.0f  ~  1.0f 으로 자기가 구간을 입력하면된다.
		for (int i = 0; i < raidBossAttack.Count; i++)
		{
			InitAttackDamgeRatio(raidBossAttack[i].attack, raidBossSkillAttributes[i].SkillDamageRatio);

			// Example: hpMax 1000 and HitPoint 400 give 0.4, so an attack with window 0.3 to 0.5
			// qualifies, while one with 0.5 to 1.0 does not.
			if (((float)HitPoint / (float)hpMax <= raidBossAttack[i].activeHpDownRatio &&
				(float)HitPoint / (float)hpMax >= raidBossAttack[i].activeHpUpRatio) )
			{

				if (raidBossAttack[i].activeStackDMG == 0f ||  (_accuedamage > raidBossAttack[i].activeStackDMG && raidBossAttack[i].activeStackDMG != 0f))
				{
					raidBossAttack[i].attack.SetfixedAttackDirection(raidBossAttack[i].fixedAttackDirection);
					raidBossAttack[i].attack.SetSkillAttribute(raidBossSkillAttributes[i]);

					if (raidBossAttack[i].attack.animationClip != null)
					{
                            // Zero makes the attack usable at once, lifting the float.MaxValue set
                            // during first setup.
                            raidBossAttack[i].attack.nextEnableTime = 0f;

                            if (!monsterAttacks.Contains(raidBossAttack[i].attack))
                            {
                                monsterAttacks.Add(raidBossAttack[i].attack);
                            }
                        }
				}
			}
		}
	}

	protected override bool InitAttacks_Added(bool patternChange, float _accueDamage)
	{
		// ret records whether setup already ran, so the method returns true only on its first
		// call; the skill attributes are rebuilt every time.
		bool ret = isInitAttacks_Added;
		isInitAttacks_Added = true;
		raidBossSkillAttributes = new GlobalData.GuardianSkillAttribute[raidBossAttribute.RaidBossAttacks.Count];

		for (int i = 0; i < raidBossAttribute.RaidBossAttacks.Count; i++)
		{
			raidBossSkillAttributes[i] = new GlobalData.GuardianSkillAttribute(raidBossAttribute.RaidBossAttacks[i]);
		}

		StartCoroutine(InitBossAttack(patternChange, _accueDamage));
		return !ret;
	}

	protected override void InitAttributeOnStart()
	{
		gradeType = Server.MonsterGradeType.Boss;
		collidType = EnemyAttackable.CollidType.PlayerSpeedSlow;

		dontPlayAttackedMotion = AttackedMotionEnableType.AlwaysDontPlay;

		ChangeAttackedColor = true;
		useStiff = true;

		monsterAttribute = new GlobalData.MonsterAttribute(raidBossAttribute);

		// A GuardianID of 0 takes the monster damage ratios; any other value takes the guardian
		// ones.
		for (int i = 0; i < GlobalData.MonsterAttribute.attackCount; i++)
			skillDamageRatio[i] = (GuardianID == 0) ?
				monsterAttribute.MonsterSkillDamageRatio[i] : monsterAttribute.GuardianSkillDamageRatio[i];

		monsterID = monsterAttribute.Id;
		monsterName = monsterAttribute.Name;

		knockbackResi = monsterAttribute.KnockbackResi;

		// BossRaid and any unlisted mode share the same stat source.
		switch (StagePropertie.GameMode)
		{
			case GHGlobal.GameMode.StageRaidBoss:
				InitStageRaidBossAttribute(); break;
			case GHGlobal.GameMode.BossRaid:
				InitBossRaidAttribute(); break;
				default: InitBossRaidAttribute(); break;
		}


	}

	private void InitStageRaidBossAttribute()  //파티 레이드 공식
	{
        // Levels start at one while levelScalings starts at zero, so level 1 reads entry 0.
        int indexLevel = CurrentLevel - 1;

        if (GlobalData.instance.levelScalings.Length <= indexLevel)
        {
            Debug.LogError(string.Format("GlobalData.instance.levelScalings.Length <= indexLevel : Length{0}, indexLevel{1}", GlobalData.instance.levelScalings.Length, indexLevel));
        }

        GlobalData.LevelScaling ls = GlobalData.instance.levelScalings[indexLevel];
		var cur = PartyPlayManager.instance.EnterStageInfo;
		GuardianLevel = CurrentLevel;
		
		attackDamage = (float)cur.m_Boss_Atk * ls.BossATKFactor;
		float playerFactor = 1f;
		// Only two or three users change the HP factor; any other count keeps 1. Example:
		// m_Boss_HP 10000 with BossHPFactor 1.5 and one user gives hpMax 15000.
		switch (PartyPlayManager.instance.RoomInfo.users.Count)
        {
			case 2:
				playerFactor = GHGlobal.StageRaid2PlayerMonsterHP;
                break;
			case 3:
				playerFactor = GHGlobal.StageRaid3PlayerMonsterHP;
                break;
        }
		hpMax = (float)cur.m_Boss_HP * ls.BossHPFactor * playerFactor;
		defense = (float)cur.m_Boss_Def;
		StartCoroutine(SetRaidBossStateUIValue((int)hpMax));

		// The party stage boss starts at full HP.
		SetHP((float)hpMax);
	}

	private void InitBossRaidAttribute() // 레이드 보스해방 
	{
		GuardianLevel = GHGlobal.instance.raidBoss.m_BossLev;
		currentLevel = GuardianLevel;
		attackDamage = (float)GHGlobal.instance.raidBoss.m_BossAtk;
		hpMax = (float)GHGlobal.instance.raidBoss.m_BossHP;
		defense = (float)GHGlobal.instance.raidBoss.m_BossDef;

		// hpMax is the full HP, but the current HP is set to the remaining raid HP, so the boss
		// resumes in an already damaged state.
		StartCoroutine(SetRaidBossStateUIValue(GHGlobal.remainedRaidBossHp));

		SetHP((float)GHGlobal.remainedRaidBossHp);
	}

	private IEnumerator SetRaidBossStateUIValue(int p)
	{

		// The UI singleton may not exist yet when stats are set, so this checks once per frame
		// until it does.
		while (RaidBossStateUI.instance == null)
		{
			yield return null;
		}

		RaidBossStateUI.instance.Init(this, hpBarStep);


	}

    private void OnDisable()
    {
		Debug.LogWarning("RaidBossFSM::OnDisable");
    }
}
