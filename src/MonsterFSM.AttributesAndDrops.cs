/*
 * Computes a monster's combat stats when it starts, choosing base values and scaling factors by
 * game mode and by whether it fights on the player's side, and exposes the derived values through
 * properties. InitAttributeOnStart reads monsterAttribute, dungeonAttribute and the global level
 * tables, then writes the shared fields that the properties and combat code read: hpMax,
 * attackDamage, defense, currentLevel and others. In a boss raid it restores an ally's saved hit
 * points and skill cool-down before falling back to SetHP(hpMax). The hit helpers pick a damage
 * multiplier for airborne, counter and back attacks and spawn floating text, while DropItem and
 * SpawnDieEffect hand out gold and scheduled guardian drops when a hostile monster dies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class MonsterFSM : AnimateEnemy {

	/// <summary>
	/// Sheep return before any field is touched, so they keep their existing stats. The order of
	/// the steps matters. The first switch sets the mode factors and may set currentLevel. The
	/// level block may overwrite currentLevel and builds the level ratios. The second switch
	/// combines both into hpMax and attackDamage.
	/// </summary>
	protected virtual void InitAttributeOnStart()
	{
		if(isSheep)
		{
			return;
		}

		// These factors default to 1, so modes the switch below does not handle, and all allies,
		// leave the base stats unscaled.
		float hpMaxCalcRateByGameMode	= 1f;
		float attackDamageCalcRateByGameMode	= 1f;
		float defenseCalcRateByGameMode	= 1f;

		allCriticalAttack	= false;

		valueDodge	= 0f;
		dodgeEffect	= option.dodgeEffectName;

		if(!isAlly)
		{
			switch(StagePropertie.GameMode)
			{
			case GHGlobal.GameMode.StageRaid:
			case GHGlobal.GameMode.StageRaidBoss:

				// CurrentLevel counts from 1, so level 1 reads entry 0 of levelScalings.
				int infiniteWarLevelIndex = CurrentLevel - 1;

				if(GlobalData.instance.levelScalings.Length <= infiniteWarLevelIndex)
				{
					Debug.LogError(
						string.Format("GlobalData.instance.levelScalings.Length <= indexLevel : Length{0}, indexLevel{1}",
								GlobalData.instance.levelScalings.Length, infiniteWarLevelIndex));
				}

				GlobalData.LevelScaling levelScaling	= GlobalData.instance.levelScalings[infiniteWarLevelIndex];

				// In raid modes only HP and attack follow the level's scaling entry; defense stays
				// unscaled.
				hpMaxCalcRateByGameMode	= levelScaling.MonsterHPFactor;
				attackDamageCalcRateByGameMode	= levelScaling.MonsterATKFactor;
				defenseCalcRateByGameMode	= 1f;

				break;

			case GHGlobal.GameMode.Stage:

				// In a plain stage, hostile monsters take the dungeon's multipliers, and the
				// dungeon also fixes their level.
				hpMaxCalcRateByGameMode	= dungeonAttribute.HPMaxMount;
				attackDamageCalcRateByGameMode	= dungeonAttribute.AttackMount;
				defenseCalcRateByGameMode	= dungeonAttribute.DefenseMount;

				currentLevel	= dungeonAttribute.MonsterLevel;

				break;
			}
		}

		monsterID = monsterAttribute.Id;
		gradeType	= monsterAttribute.GradeType;
		accrueGotDamage	= 0f;

		// Bosses and elites both flash on hit and use stiffening. Bosses never play the hit motion
		// and slow the player on contact, while elites use OnAttackDontPlay instead.
		if(isBoss == true)
		{
			collidType	= EnemyAttackable.CollidType.PlayerSpeedSlow;

			dontPlayAttackedMotion	= AttackedMotionEnableType.AlwaysDontPlay;
			ChangeAttackedColor	= true;
			useStiff	= true;
		}
		else
		if(GradeType == Server.MonsterGradeType.Elite)
		{
			dontPlayAttackedMotion	= AttackedMotionEnableType.OnAttackDontPlay;
			ChangeAttackedColor	= true;
			useStiff	= true;
		}

		monsterName = monsterAttribute.Name;

		float monsterATKLevelRatio	= 1f;
		float monsterHPLevelRatio	= 1f;

		// In arena, boss raid and window dungeon every monster, and in the other listed modes only
		// allies, take their level from GuardianLevel. Each level ratio is the monster's per-level
		// weight times that level's multiplier: AttackLvWeight 1.2 with AttackMount 2 gives
		// monsterATKLevelRatio 2.4. guardianLevelAttributesMap must contain GuardianLevel.
		if(StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena ||
				StagePropertie.GameMode == GHGlobal.GameMode.BossRaid ||
				StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon  ||
				(StagePropertie.GameMode == GHGlobal.GameMode.Stage && isAlly) 	||
				(StagePropertie.GameMode == GHGlobal.GameMode.StageRaid && isAlly) 	  ||
				(StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss && isAlly) ||
				(StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar && isAlly)	)
		{
			currentLevel = GuardianLevel;

			monsterATKLevelRatio	= monsterAttribute.AttackLvWeight *
					GlobalData.instance.guardianLevelAttributesMap[GuardianLevel].AttackMount;
			monsterHPLevelRatio		= monsterAttribute.HpLvWeight *
					GlobalData.instance.guardianLevelAttributesMap[GuardianLevel].HPMaxMount;
		}
		else
		if(StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar && isAlly == false)
		{
			if(isAlly == false)
			{
				// Hostile infinite-war monsters take the current round as their level; without a
				// manager, currentLevel is left unchanged.
				if(InfiniteWarManager.instance != null)
				{
					currentLevel = InfiniteWarManager.instance.currentPlayRound;
				}
			}
			else
			{
				currentLevel = guardianLevel;
			}
		}

		switch(StagePropertie.GameMode)
		{
		case GHGlobal.GameMode.Stage:
		case GHGlobal.GameMode.StageRaid:
			if(isAlly)
			{
				// Ally HP is FollowHP × level ratio × enchant factor. guardianSkillLevel 1 gives a
				// factor of 1, and each further level adds enchatRatio: level 3 with enchatRatio
				// 0.1 gives 1.2. Attack leaves that factor out here because the AttackDamage
				// property applies it on read.
				hpMax	= monsterAttribute.FollowHP *
						monsterHPLevelRatio *
						(1 + (guardianSkillLevel - 1) * enchatRatio);

				attackDamage	= monsterAttribute.FollowAP *
						monsterATKLevelRatio;
			}
			else
			{
				//	Raid monsterHPRatio by PartyPlayPlayer
				float monsterHPRatio = 1f;
				// With 2 or 3 users in the room, the matching HP constant applies; any other count
				// keeps 1. PartyPlayManager.instance must exist.
				if(PartyPlayManager.instance.RoomInfo != null)
				{
					switch(PartyPlayManager.instance.RoomInfo.users.Count)
					{
					case 2:
						monsterHPRatio	= GHGlobal.StageRaid2PlayerMonsterHP;
						break;
					case 3:
						monsterHPRatio	= GHGlobal.StageRaid3PlayerMonsterHP;
						break;
					}
				}

				hpMax	= monsterAttribute.HpMax *
						hpMaxCalcRateByGameMode *
						monsterHPRatio;

				attackDamage	= monsterAttribute.AttackDamage *
						attackDamageCalcRateByGameMode;
			}
			break;

		// For hostile monsters in this mode, neither hpMax nor attackDamage is assigned here, so
		// both keep the values they already held.
		case GHGlobal.GameMode.StageRaidBoss:
			if(isAlly)
			{
				hpMax	= monsterAttribute.FollowHP *
						monsterHPLevelRatio *
						(1 + (guardianSkillLevel - 1) * enchatRatio);

				attackDamage	= monsterAttribute.FollowAP *
						monsterATKLevelRatio;
			}
			break;

		case GHGlobal.GameMode.InfiniteWar:
			if(isAlly)
			{
				hpMax	= monsterAttribute.FollowHP *
						monsterHPLevelRatio *
						(1 + (guardianSkillLevel - 1) * enchatRatio);

				attackDamage	= monsterAttribute.FollowAP *
						monsterATKLevelRatio;
			}
			else
			{
				// Hostile infinite-war monsters scale their base stats by the match weights rather
				// than by level ratios.
				hpMax	= monsterAttribute.HpMax *
						infiniteMatchHPWeight;

				attackDamage	= monsterAttribute.AttackDamage *
						infiniteMatchAttackPowerWeight;
			}
			break;

		case GHGlobal.GameMode.MonsterArena:
			// In the arena, both sides use the league stats, and HP is further scaled by
			// option.matchHp.
			hpMax	= monsterAttribute.LeagueHP *
					monsterHPLevelRatio *
					option.matchHp *
					(1 + (guardianSkillLevel - 1) * enchatRatio);

			attackDamage	= monsterAttribute.LeagueAP *
					monsterATKLevelRatio;

			break;

		case GHGlobal.GameMode.BossRaid:
			if(isAlly)
			{
				hpMax	= monsterAttribute.FollowHP *
						monsterHPLevelRatio *
						(1 + (guardianSkillLevel - 1) * enchatRatio);

				attackDamage	= monsterAttribute.FollowAP *
						monsterATKLevelRatio;
			}
			else
			{
				hpMax	= monsterAttribute.HpMax *
						monsterHPLevelRatio;

				attackDamage	= monsterAttribute.AttackDamage *
						monsterATKLevelRatio;
			}
			break;
		case GHGlobal.GameMode.WindowDungeon:
			if(isAlly)
			{
				hpMax	= monsterAttribute.FollowHP *
						monsterHPLevelRatio *
						(1 + (guardianSkillLevel - 1) * enchatRatio);

				attackDamage	= monsterAttribute.FollowAP * monsterATKLevelRatio;
			}
			else
			{
				// Hostile window-dungeon monsters also use the league stats and the enchant
				// factor.
				hpMax	= monsterAttribute.LeagueHP *
						monsterHPLevelRatio *
						(1 + (guardianSkillLevel - 1) * enchatRatio);

				attackDamage	= monsterAttribute.LeagueAP * monsterATKLevelRatio;
			}
			break;

		default:
			// Only attack is set here; hpMax keeps its previous value.
			attackDamage	= monsterAttribute.AttackDamage;
			break;
		}

		// defenseCalcRateByGameMode is 1 except for hostile monsters in a plain stage, where the
		// dungeon's DefenseMount applies.
		defense	= monsterAttribute.Defense * defenseCalcRateByGameMode;
        knockbackResi = monsterAttribute.KnockbackResi;
		expRatio = monsterAttribute.ExpRatio;
		goldRatio = monsterAttribute.GoldRatio;
		tenacity = monsterAttribute.Tenacity;


		// Monsters backed by a guardian (GuardianID non-zero) use the guardian skill ratios; all
		// others use the monster ratios. skillDamageRatio needs at least attackCount slots.
		for(int i = 0; i < GlobalData.MonsterAttribute.attackCount; i++)
		{
			skillDamageRatio[i]	=
					(GuardianID == 0) ? monsterAttribute.MonsterSkillDamageRatio[i] :
							monsterAttribute.GuardianSkillDamageRatio[i];
		}

		if(GuardianID != 0)
		{
			guardianAttribute	= GlobalData.GetGuardianAttributeByGuardianID(GuardianID);

			// guardianSkillAttribute is replaced only when the active skill is in the map;
			// otherwise it keeps its old value, which the cool-down code below reads.
			if(GlobalData.instance.guardianActiveSkillAttributeMap.ContainsKey(guardianAttribute.ActiveID))
			{
				guardianSkillAttribute	= GlobalData.instance.guardianActiveSkillAttributeMap[guardianAttribute.ActiveID];
			}
		}



		// Marks that the raid restore already set HP, so the default SetHP(hpMax) below does not
		// overwrite it.
		bool 	passSetHP	= false;

		if(BossRaidWarManager.instance && isAlly)
		{
			if(BossRaidWarManager.instance.guardianIndexMap.ContainsKey(GuardianID) == false)
			{
				if(GuardianID != 800090 && GuardianID != 800089 &&
						GuardianID != 800328 && GuardianID != 800329 && GHGlobal.ShowDebugLog)
				{
					Debug.Log(GuardianID);
				}
			}
			else
			if(IsDummy() == false)
			{
				// Raid allies that are not dummies resume from their shared userGuardianInfo
				// entry: a guardian that was alive but hidden gets its saved hit points back and
				// is marked ReLoad.
				int raidMonsterTempInfoIndex	= BossRaidWarManager.instance.guardianIndexMap[GuardianID];
				var raidMonsterTempInfo	= BossRaidWarManager.instance.userGuardianInfo[raidMonsterTempInfoIndex];

				if(matchAttackMonster != null)
				{
					matchAttackMonster.ResetCoolTimeUI();
				}

				if(raidMonsterTempInfo.state == BossRaidWarManager.RaidGuardianStateType.AliveHide)
				{
					raidMonsterTempInfo.state	= BossRaidWarManager.RaidGuardianStateType.ReLoad;

					if(GHGlobal.ShowDebugLog && raidMonsterTempInfo.hitPoint == 0)
					{
						Debug.LogWarning("raidMonsterTempInfo.hitPoint == 0", transform);
					}

					SetHP(raidMonsterTempInfo.hitPoint);
					passSetHP	= true;
				}

				// Elapsed time is Time.time − startCoolTime, and the cool-down is CoolTime −
				// ReduceCoolTime × (level − 1). Example: a start at 100, a current time of 104,
				// CoolTime 10, ReduceCoolTime 1 and level 3 give a cool-down of 8. Since 4 < 8,
				// the UI continues counting from the original start; otherwise it is cleared to 0.
				// A start time of 0 or less skips all of this.
				if(raidMonsterTempInfo.startCoolTime > 0)
				{
					float deltaCoolTime	= Time.time - raidMonsterTempInfo.startCoolTime;

					activeSkill.coolTime	= guardianSkillAttribute.CoolTime -
							guardianSkillAttribute.ReduceCoolTime * (guardianSkillLevel - 1);

					if(deltaCoolTime < activeSkill.coolTime)
					{
						if(matchAttackMonster != null)
						{
							matchAttackMonster.StartCoolTime(activeSkill.coolTime);
							matchAttackMonster.SetStartTime(raidMonsterTempInfo.startCoolTime);
						}
					}
					else
					{
						if(matchAttackMonster != null)
						{
							matchAttackMonster.StartCoolTime(0f);
							matchAttackMonster.SetStartTime(0f);
						}
					}
				}
			}
			else
			{
				if(GHGlobal.ShowDebugLog)
				{
					Debug.LogWarning("BossRaidWarManager.instance.guardianIndexMap.ContainsKey(guardianID) == false, IsDummy() == true");
				}
			}
		}

		if(passSetHP == false)
		{
			SetHP(hpMax);
		}


		// The next FSM state and the active-skill timing are set last, after the stats and HP are
		// in place.
		SetNextFSMfromString();

		SetableActiveSkillTimeEnemyGuardian();
	}
	internal void SetCurrentLevel(int _currentLevel){
		// InitAttributeOnStart overwrites this level in the modes where it assigns currentLevel.
		currentLevel = _currentLevel;
	}

	public Server.MonsterGradeType GradeType	{ get { return gradeType; } }

	public string MonsterName					{ get { return monsterName; } }

	public int CurrentLevel						{ get { return currentLevel; } }

	public override float HpMax
	{
		get
		{
			return hpMax;
		}
	}

	public float AttackDamage
	{
		get
		{
			// Example: a base of 100 × attackPowerRatio 1.5 × enchant factor 1.2, plus a flat
			// bonus of 10, gives 190.
			return attackDamage * attackPowerRatio *
					(1 + (guardianSkillLevel - 1) * enchatRatio) +
					GetSkillAddedDamage();
		}
	}

	/// <summary>
	/// The flat bonus currently consists only of increaseAttackPointWithGuardianDamage.
	/// </summary>
	private float GetSkillAddedDamage()
	{
		float result = 0;

		result += increaseAttackPointWithGuardianDamage;
		return result;
	}

	public float Defense
	{
		get
		{
			return defense * defenceRatio;
		}
	}

	public float KnockbackResi
	{
		get
		{
			return knockbackResi;
		}
	}

	public float ExpRatio
	{
		get
		{
			return expRatio;
		}
	}

	public float GoldRatio
	{
		get
		{
			return goldRatio;
		}
	}

	public ObscuredFloat[] SkillDamageRatio
	{
		get
		{
			// Returns the array itself, so a caller that writes an element changes this monster's
			// ratios.
			return skillDamageRatio;
		}
	}

	protected void ShowKindAttackText(string message)
	{
		// Refreshes the cached gHGlobal that ShowAttackDamageText and DropItem also read. The
		// popup prefab is named by specialAttackText, placed at dmgPos when that is non-zero and
		// otherwise at the monster, and its UISprite is switched to the sprite named by message.
		gHGlobal	= GHGlobal.instance;


		if(!string.IsNullOrEmpty(specialAttackText))
		{
			if(gHGlobal == null || gHGlobal.visiblEffect == true)
			{
				GameObject bundleObject	= BundleManager.Load(specialAttackText, typeof(GameObject)) as GameObject;
				GameObject inst = null;
				UISprite uiSprite	= null;

				if(bundleObject != null)
				{
					if (spawnPool != null) inst = spawnPool.Spawn(bundleObject);
					else inst = TG.Instantiate(bundleObject) as GameObject;

					inst.transform.position = transform.position;

					if(dmgPos != Vector3.zero)
					{
						inst.transform.position = dmgPos;
					}

					uiSprite	= inst.gameObject.GetComponentInChildren<UISprite>();
				}
				else
				{
					Debug.LogWarning(string.Format("bundleObject={0}, inst={1}, specialAttackText={2}",
							bundleObject, inst, specialAttackText));
				}

				if(uiSprite == null)
				{
					if(GHGlobal.ShowDebugLog)
					{
						Debug.Log(name);
					}

					if(GHGlobal.ShowDebugLog)
					{
						Debug.Log(inst.name);
					}
				}
				else
				{
					uiSprite.spriteName	= message;
					uiSprite.MakePixelPerfect();
				}
			}
		}
	}

	protected virtual bool IsAttacking()
	{
		return isAttacking;
	}

	bool IsBackAttack(Vector3 attackPosition)
	{
		// An attacker counts as behind when the angle between the monster's forward direction and
		// the direction to the attacker is 90° or more: straight behind gives 180° and true,
		// square to the side gives exactly 90° and also true.
		Vector3 direction	= attackPosition - transform.position;
		Vector3 fowardDir	= transform.forward;
		float angle		    = Vector3.Angle(direction, fowardDir);

		if(Mathf.Abs(angle) < 90)
		{
			return false;
		}

		return true;
	}

	protected float ShowKindAttack(Vector3 attackPosition, GlobalData.PlayerSkillAttribute skill, MonsterFSM _monsterEnemy)
	{
		// Multiplier for monster-versus-monster hits. An airborne target gives 1. If the target is
		// mid-attack, the attacker's counterAtk is added, and the counter text shows only when
		// that pushes the result above 1.
		float result = 1.0f;

		if(isFly == true)
		{
			result = 1.0f;
		}
		else
		if(IsAttacking() == true)
		{
			result += _monsterEnemy.counterAtk;
			if( result > 1f )
				ShowKindAttackText("zTextCounterAttack");
		}
		else if(IsBackAttack(attackPosition) == true)
		{
			result = 1.0f;
			if( result > 1f )
				ShowKindAttackText("zTextBackAttack");
		}

		return result;
	}

	protected float ShowKindAttack(Vector3 attackPosition, GlobalData.PlayerSkillAttribute skill)
	{
		// Multiplier for player skill hits, checked in priority order: airborne, then counter (the
		// target is attacking), then back attack; otherwise 1. The popup text appears only for
		// counter and back attacks.
		float result = 1.0f;

		if(isFly == true)
		{
			result = skill.AirAttackDamageWeight;
		}
		else if(IsAttacking() == true)
		{
			result = skill.CounterAttackDamageWeight;
			ShowKindAttackText("zTextCounterAttack");
		}
		else if(IsBackAttack(attackPosition) == true)
		{
			result = skill.BackAttackDamageWeight;
			ShowKindAttackText("zTextBackAttack");
		}

		return result;
	}


	public override void ShowAttackDamageText(int damage, bool _plusYValue = false)
	{
		// Non-positive damage shows nothing.
		if(damage <= 0)
			return;

		if(!string.IsNullOrEmpty(attackedText))
		{
			if(gHGlobal == null || gHGlobal.visiblEffect == true)
			{
				GameObject bundleObject	= BundleManager.Load(attackedText, typeof(GameObject)) as GameObject;
				GameObject inst = null;

				if (spawnPool != null) inst = spawnPool.Spawn(bundleObject);
				else inst = TG.Instantiate(bundleObject) as GameObject;
				if (inst == null || transform == null || inst.transform == null)
					return;

				inst.transform.position = transform.position;

				if(dmgPos != Vector3.zero)
				{
					// The 0.7 raise is written into dmgPos itself, so it carries into later uses
					// of that field.
					if(_plusYValue)
					{
						dmgPos.y += 0.7f;
					}

					inst.transform.position = dmgPos;
				}

				inst.transform.localScale = new Vector3(15f, 15f, 15f);

				UINumberLabel uiNumberLabel	= inst.gameObject.GetComponent<UINumberLabel>();

				// Damage to hostile monsters is shown in yellow, damage to allies in red.
				uiNumberLabel.PlayChildAnimation(damage.ToString(), isAlly == false ? Color.yellow : Color.red);
			}
		}
	}

	public bool IsGotHitPointMesh()
	{
		return isGotHitPointMesh;
	}

	public void CloseHitPointMesh()
	{
		// Hides the HP bar and every non-null background mesh.
		if(hitPointMesh != null)
			hitPointMesh.enabled = false;

		if(hitPointMeshBG.Length > 0)
		{
			for(int i = 0; i < hitPointMeshBG.Length; i++)
			{
				if(hitPointMeshBG[i] != null)
					hitPointMeshBG[i].enabled = false;
			}
		}
	}

	// 아이템 떨어지는 함수
	protected void DropItem()
	{
		// Arena kills and allies drop no gold.
		if(StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
		{
			return;
		}

		if(isAlly == true)
			return;

		if(gHGlobal == null || gHGlobal.visiblEffect == true)
		{
			// dungeonAttribute is reloaded from the current stage ID, which must be present in
			// dungeonAttributeMap.
			dungeonAttribute	= GlobalData.instance.dungeonAttributeMap[GHStage.instance.stageID];

			if(gHGlobal == null)
			{
				return;
			}

			//여기서 SpawnTrigger.GoldRatio로 뽑도록 한다. 아이템 박스랑, 보스 골드 비율 계산해서 전체에서 몬스터 비율 계산해서
			float mobGoldRatio = goldRatio * gHGlobal.mobGold
					* (1f - SpawnTrigger.itemBoxGoldRatio - SpawnTrigger.BossGoldRatio)
					/ gHGlobal.sumMobGoldRatio;

			// The monster's share of the mob gold pool, after the item box and boss portions are
			// removed. Example: mobGold 1000 with ratios 0.2 and 0.3, goldRatio 2 and
			// sumMobGoldRatio 100 gives 1000 × 0.5 × 2 / 100 = 10. The value is truncated and
			// raised to at least 1.
			int getMoney	= (int)mobGoldRatio;

			if(getMoney <= 0)
			{
				getMoney = 1;
			}

			// Coins drop only while the money earned this stage is still below that pool, for
			// example 500 in the example above.
			if(getMoney > 0 && GHStage.stageEarnedMoney
					< gHGlobal.mobGold
					* (1f - SpawnTrigger.itemBoxGoldRatio - SpawnTrigger.BossGoldRatio))
			{
				StartCoroutine(DropGiftCoinCo(getMoney));
			}
		}
	}

	IEnumerator DropGiftCoinCo(int getMoney)
	{
		// Waits for the GiftCoin bundle, then spawns the coin at the monster's position as it is
		// at that moment and sends it toward the player carrying the amount.
		yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("GiftCoin"));
		GameObject tempObj = BundleManager.InstantiateObject("GiftCoin", transform.position, Quaternion.identity) as GameObject;
		GHStage.instance.CoinMoveToPlayer(tempObj.transform, getMoney, true);
	}

	private void SpawnDieEffect()
	{
		// The flag is set only when an effect spawns, which prevents a second death effect.
		// Monsters that have a spawnerMonster skip the effect and the drops.
		if(spawnDieEffect == true)
			return;

		if(spawnerMonster == null)
		{
			// The effect scale is the root x scale × bip x scale × dieEffectScale, applied to a
			// base of 320.
			float scale	= transform.localScale.x * m_bip.transform.localScale.x * dieEffectScale;

			if(!string.IsNullOrEmpty(monsterDie))
			{
				spawnDieEffect	= true;

				GameObject inst;
				if (spawnPool != null) inst = spawnPool.Spawn((BundleManager.Load(monsterDie, typeof(GameObject)) as GameObject));
				else inst = BundleManager.InstantiateObject(monsterDie) as GameObject;
				inst.transform.localScale = new Vector3(320f, 320f, 320f) * scale;
				inst.transform.position		= transform.position;
			}


			// Dummies show the effect but never drop guardians.
			if(IsDummy() == true)
			{
				return;
			}

			if(StagePropertie.GameMode == GHGlobal.GameMode.Stage
					|| StagePropertie.GameMode == GHGlobal.GameMode.StageRaid
					|| StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
			{

				int getGuardianID	= 0;

				int dropMonsterID	= monsterAttribute.Id;

				if(!isAlly)
				{
					bool isContainsDropIndex	= false;

					if(gHGlobal && gHGlobal.dropMonsterMap.ContainsKey(dropMonsterID))
					{
						// Each hostile death of a listed monster advances currentIndex. If
						// dropIndexes holds an entry for the index before the increment, its
						// guardian ID drops and the entry is removed. Example: currentIndex 2 with
						// an entry {2, X} drops X and moves the index to 3.
						Server.IntIntData dropIndex	= gHGlobal.dropMonsterMap[dropMonsterID].
								dropIndexes.Find(p => p.m_int1 == gHGlobal.dropMonsterMap[dropMonsterID].currentIndex);

						if(dropIndex != null)
						{
							isContainsDropIndex	= true;

							getGuardianID	= dropIndex.m_int2;

							gHGlobal.dropMonsterMap[dropMonsterID].dropIndexes.Remove(dropIndex);
						}

						gHGlobal.dropMonsterMap[dropMonsterID].currentIndex++;
					}

					if(isContainsDropIndex)
					{
						// The drop is new only if the player owns none of this monster and the
						// stage has not yet recorded its ID.
						bool isNew	= false;
						if(!(GHGlobal.instance.userInfo.hadMonsters.Contains(monsterID) ||
								gHStage.getGuardianID.ContainsKey(dropMonsterID)))
						{
							isNew	= true;
						}

						// Counts drops per guardian ID, starting at 1. GetGuardian below is passed
						// the monster ID, not the guardian ID.
						if(!gHStage.getGuardianID.ContainsKey(getGuardianID))
							gHStage.getGuardianID[getGuardianID] = 1;

						else
							gHStage.getGuardianID[getGuardianID]++;

						gHStage.GetGuardian(dropMonsterID, isNew);
					}
				}
			}
		}
	}

	/// <summary>
	/// The cool-down UI holder; InitAttributeOnStart works when it is null and skips the UI calls.
	/// </summary>
	public MatchAttackMonster MatchAttackMonster
	{
		get
		{
			return matchAttackMonster;
		}
		set
		{
			matchAttackMonster	= value;
		}
	}
}
