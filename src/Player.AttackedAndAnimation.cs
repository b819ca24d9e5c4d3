/*
 * Runs a hunter's combat reactions, input-driven animation state and animation helpers. OnAttacked
 * takes an AttackInfo through shield, network, dodge and immunity checks. It then scales the
 * damage by level gap, defence, buffs, ally passives and elemental defence, and either applies it
 * or passes it to an elemental shield. After that it sets attack locks, debuffs and the
 * attacked-move or death handling. OnAwake wires components and NavMeshAgent settings, and Update
 * regenerates mana and HP, copies screen buttons into keyCaches and switches between idle and run.
 * In networked games a local hit from a controllable hunter is scaled and sent once, and the
 * received copy reuses the damage that was sent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Server;
using Client;

/// <summary>
/// Player.cs
/// </summary>
public partial class Player : Attackable
{
	/// <summary>
	/// Counts hits that land within enableComboTime of each other. A hit after the window has
	/// lapsed resets the count to 0, and the next hit inside the window makes it 1. Counts of 3 to
	/// 9 show blue, and 10 or more show red, with a big red pop on multiples of ten: 20 is big red,
	/// 13 is red, 5 is blue, and 2 shows nothing.
	/// </summary>
	[HideInInspector]
	public void ShowCombo()
	{
		if(comboText == null) return;
		if(Time.time < vaildComboTime)
		{
			comboCount++;

			// GHStage.instance is checked first because MaxComboCount is only tracked while a
			// stage exists.
			if(GHStage.instance != null && comboCount > GHStage.MaxComboCount)
			{
				GHStage.MaxComboCount = comboCount;
			}

			// In InfiniteWar, each hit from the 11th on adds one combo point.
			if(StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar && comboCount > 10)
			{
				InfiniteWarManager.instance.AddComboPoint();
			}
		}
		else
		{
			SuspendCombo();
		}
		// The window is pushed forward on every hit, reset or not, so a chain lasts as long as
		// hits keep coming in time.
		vaildComboTime = Time.time + enableComboTime;

		if(comboCount >= 10)
		{
			if(comboCount % 10 == 0)
				comboText.BigRedComboAni(comboCount.ToString());
			else
				comboText.RedComboAni(comboCount.ToString());
		}
		else if(comboCount >= 3)
		{
			comboText.BlueComboAni(comboCount.ToString());
		}
	}
	/// <summary>
	/// Clears the chain and restarts the window from now.
	/// </summary>
	private void SuspendCombo()
	{
		comboCount = 0;
		vaildComboTime = Time.time + enableComboTime;
	}

	public override void OnAttacked(Attackable.AttackInfo attackInfo, MessageFrom messageFrom = MessageFrom.FromLocal)
	{
		// A ranged hit against an active range shield plays the shield effect at the current
		// position and is dropped before any other check. The coroutine runs on the GHGlobal
		// instance rather than on this object.
		if(attackInfo.damageType == DamageType.RangeAttack && GetIsBuffOn(MonsterFSM.FsmState.Range_Shield))
		{
			GHGlobal.instance.StartCoroutine(OnShieldFixed(transform.position));
			return;
		}

		// A network actor that is not offline-driven ignores locally detected hits and takes
		// damage only from received messages.
		if(IsNetworkActor && IsOfflineActor == false && messageFrom == MessageFrom.FromLocal)
			return;

		// 서버 또는 오프라인 플레이 정보를 수신했음 로컬에서는 이미 적용된 데미지를 중복되는 문제
		// 기존에는 전부 무시됬기 때문에 남는 문제 없었음, 점진적 방식으로 전환 강제 여부 구별
		if(!IsNetworkHunter)
		{
			// Invincibility and auto-evasion only apply to hunters that are not network hunters.
			if(invincible)
				return;

			if(EvasionAtkPlayingAuto())
				return;
		}
		nextMainFsm = null;

		Vector3 attackPosition		= attackInfo.attackPosition;
		float	damage				= attackInfo.damage;
		AttackedType attackedType	= attackInfo.attackedType;
		DamageOption damageOption 	= attackInfo.damageOption;
		int forceDamage				= attackInfo.forceDamage;
		float moveBack				= attackInfo.moveBack;
		float damageRatio			= attackInfo.damageRatio;
		float skillStunStopTime		= attackInfo.skillStunStopTime;
		float skillStunRecoveryTime	= attackInfo.skillStunRecoveryTime;
		Attackable attacker			= attackInfo.attacker;
		DamageType damageType		= attackInfo.damageType;
		MonsterFSM.MonsterCustomAttack	monsterCustomAttack = attackInfo.monsterCustomAttack;
		
		// Stays null unless the attacker is a MonsterFSM. It is later used for the skill-damage
		// reduction and as the source of a PowerDecrease buff.
		MonsterFSM monsterFSM = null;
		if (attacker != null && attacker is MonsterFSM)
		{
			monsterFSM = attacker as MonsterFSM;
		}

		// The element comes from an explicit attack element when one is flagged, otherwise from
		// the attacker's own element, and is None when there is no attacker.
		MonsterElement element = MonsterElement.None;
		bool useAttackElement = attackInfo.GetuseAttackElement();
		if (useAttackElement)
		{
			element = attackInfo.GetattackElement();
		}
		else if (attackInfo.attacker != null)
		{
			element = attackInfo.attacker.GetmonsterElement();
		}  

		// 아주 가끔 죽지 않고, 클리어 보상으로 넘길 때 몬스터에게 맞아서 죽은 문제
		// 클리어 이후 데미지를 받지 않도록 수정
		if(GHStage.IsFight == false || state == State.Die)
			return;

		#region 로컬에서 전투 진행
		// Hits from a message skip the melee shield, immunity, dodge and damage-buff steps below,
		// because the sender already applied them.
		if(messageFrom != MessageFrom.FromLocal)
		{
		}
		else
		{
			if(damageType == DamageType.MeleeAttack && GetIsBuffOn(MonsterFSM.FsmState.Melee_Shield))
			{
				return;
			}
			
			// Immunity downgrades stun, frozen and knockback to a default hit and removes Fear,
			// but leaves the damage unchanged.
			if(immunity)
			{
				switch(attackedType)
				{
				case AttackedType.StunAttack:
				case AttackedType.Frozen:
				case AttackedType.KnockbackAttack:
					attackedType = AttackedType.DefaultAttack;
					break;
				}

				if(damageOption == DamageOption.Fear)
					damageOption = DamageOption.None;
			}
	
			// The dodge roll compares Random.value in [0,1] with Dodge plus any evasion buff. For
			// example, Dodge 0.1 plus a 0.15 buff gives a 25% chance of ending the hit here.
			float dodge = Dodge;
			
			if(GetIsBuffOn(MonsterFSM.FsmState.Evasion))
			{
				dodge += GetBuffValue(MonsterFSM.FsmState.Evasion);
			}
				
			if(UnityEngine.Random.value < dodge)
			{
				// 회피 사운드 없음
				if(string.IsNullOrEmpty(dodgeEffect) == false)
				{
					GameObject effect;

					// With a spawn pool the prefab is loaded and then spawned through the pool;
					// without one it is instantiated directly.
					if(spawnPool != null)
					{
						effect = BundleManager.Load(dodgeEffect, typeof(GameObject)) as GameObject;
						effect = spawnPool.Spawn(effect);
					}
					else
					{ 
						effect = BundleManager.InstantiateObject(dodgeEffect) as GameObject;
					}

					if(effect == null)
						Debug.LogWarning("inst is null");
					else
						effect.transform.position = transform.position;
				}
				return;
			}
			
			if(CanAttacked() == false)
				return;	
	
			// Restores normal move speed and unlocks facing before the hit is processed.
			SetNormalMove();
			
			// The added-damage debuff is a fraction: a value of 0.2 turns 100 into 120.
			damage += damage * GetaddedDamageBuff();
		}
		#endregion
		
		int damageByHp = 0;
		// A non-zero forceDamage replaces all scaling, including the floor of 1 set below.
		if(forceDamage != 0)
		{
			damage = forceDamage;
		}
		else
		{
            int levelGap = 0;

            if(attackInfo.attacker != null)
			{
                // When a boss attacks in BossRaid, levelGap stays 0, so no level revision is
                // applied.
                bool isRaidMode = (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid) ? attackInfo.attacker.isBoss : false;

                if (isRaidMode == false)
                {
                    // The gap counts only when the player out-levels the attacker. A player at
                    // level 30 hit by a level-25 monster gets gap 5; the reverse case gives 0.
                    levelGap = playerAttribute.Lv - attackInfo.attacker.CurrentLevel;
                    levelGap = Mathf.Max(levelGap, 0);
                }
			}
           
            float attackRevisionRatio = 1f;

            if (levelGap > 0)
            {
                attackRevisionRatio = GlobalData.instance.costAttributeMap[levelGap].AttackRevisionRatio;
            }
            else
            {
                attackRevisionRatio = 1f;
            }

            damage = damage * attackRevisionRatio ;
            damage = damage * damageRatio;
			// Defence removes Defense/(Defense+reduceDefence) of the damage. With Defense 50 and
			// reduceDefence 150, 0.25 is removed, so 100 becomes 75.
			damage -= damage * (Defense / (Defense + reduceDefence));
			
			if(GetIsBuffOn(MonsterFSM.FsmState.DamageReduce))
			{
				damage -= damage * GetBuffValue(MonsterFSM.FsmState.DamageReduce);
			}

            if (HunterType == HunterTypeEnum.AutoControlChangeable)
            {
                damage *= aiDamageRatio;
            }

            // Computed damage never falls below 1, so a hit that passed every check still
            // registers.
            damage = Mathf.Max(1, damage);
		}

		// 네트워크로 보낼 경우에는 한번만
		if(PartyPlayManager.IngNetworkGame)
		{
			// Only locally detected hits on these three control types write the damage back into
			// attackInfo and send it. A received message replaces the local result with the
			// sender's value, so both sides apply the same number.
			if(messageFrom == MessageFrom.FromLocal)
			{
				if(HunterType == HunterTypeEnum.AutoControl
				|| HunterType == HunterTypeEnum.ManualControl
				|| HunterType == HunterTypeEnum.AutoControlChangeable)
				{
					attackInfo.damage = damage;

					if(GHGlobal.DevOption[DevOptionType.HP])
						Debug.LogWarning(string.Format("Send Damage : {0}", damage));
					
					SendEvent(RealTimeBlockType.NoBlock, RealTimeObjectEventType.HunterAttacked,
					          attackInfo.ToByte(), 100);
				}
			}
			else
			{
				damage = attackInfo.damage;
			}
		}
		
		if(damage > 0)
		{
			// 분신
			if (isHaveSplitAwakeningAlly && haveSplitAwakeningMonsterFSM != null 
				&& haveSplitAwakeningMonsterFSM.state != State.Die && haveSplitAwakeningMonsterFSM.GetIsAwakeningPassive(GlobalData.AwakeningName.SplitDamage))
			{
				{
					// The split ally takes a share of the hit as forced ReflectAttack damage. With
					// damage 200 and percent 0.3, the ally takes 60, truncated to int, and the
					// player keeps 140.
					float percent = haveSplitAwakeningMonsterFSM.GetAwakeningPassiveValue(GlobalData.AwakeningName.SplitDamage, 1);

					float splitDamage = damage * percent;

					damage = damage - splitDamage;

					MonsterAttackOption splitAttackInfo = new MonsterAttackOption();
					splitAttackInfo.attackedType = Attackable.AttackedType.ReflectAttack;
					splitAttackInfo.damageOption = DamageOption.None;
					splitAttackInfo.attackPosition = attackPosition;
					splitAttackInfo.attacker = attacker;
					splitAttackInfo.damage = 0;
					splitAttackInfo.forceDamage = (int)splitDamage;
					haveSplitAwakeningMonsterFSM.OnDamage(splitAttackInfo, true);
				}
			}

			if(isSkillReduceForAwakening && monsterFSM != null)
			{
				bool isSkill = false;

				// An attack counts as a skill when it matches the monster's active or enemy-active
				// skill. For raid bosses, a null custom attack or any attack not named like the
				// first raid attack also counts.
				if(monsterFSM.activeSkill == monsterCustomAttack || monsterFSM.enemyActiveSkill == monsterCustomAttack)
					isSkill = true;

				if(monsterFSM.GetisRaidBoss())
				{
					RaidBossFSM raidFsm = monsterFSM as RaidBossFSM;

					if(monsterCustomAttack == null)
						isSkill = true;
					else
					if(raidFsm.raidBossAttack[0].attack.skillName != monsterCustomAttack.skillName)
						isSkill = true;
				}

				if(isSkill == true)
				{
					// Each living ally on this side whose ReduceSkillDamage passive has value 1 at
					// index 2 applies its reduction in turn, so the reductions multiply: two 0.2
					// reductions turn 100 into 64.
					for(int i = 0; i < MonsterFSM.monsters.Count; i++)
					{
						if(MonsterFSM.monsters[i] == null)
							continue;

						if(MonsterFSM.monsters[i].isAlly != isAlly)
							continue;

						if(MonsterFSM.monsters[i].state == State.Die)
							continue;

						// 각성자 스킬 데미지 경감
						if (MonsterFSM.monsters[i].GetIsAwakeningPassive(GlobalData.AwakeningName.ReduceSkillDamage))
						{
							float percent = MonsterFSM.monsters[i].GetAwakeningPassiveValue(GlobalData.AwakeningName.ReduceSkillDamage, 2);
								
							if(percent == 1)
							{
								float reduce = MonsterFSM.monsters[i].GetAwakeningPassiveValue(GlobalData.AwakeningName.ReduceSkillDamage, 1);

								damage = damage - (damage * reduce);
							}
						}
					}
				}
			}

			// inDamage is the number shown in the floating text, which can differ from the HP
			// actually lost when a shield absorbs the hit.
			float inDamage = damage;

			// Each attack element is matched against the defence stat of a different element. The
			// None case clears gemReduceElementalDamage, so no elemental defence applies.
			switch(element)
			{
				case MonsterElement.None:
				gemReduceElementalDamage = 0;
				break;
			case MonsterElement.Fire:
				gemReduceElementalDamage = IceDefence;
				break;
			case MonsterElement.Water:
				gemReduceElementalDamage = NatureDefence;
				break;
			case MonsterElement.Nature:
				gemReduceElementalDamage = FireDefence;
				break;
			case MonsterElement.Light:
				gemReduceElementalDamage = DarkDefence;
				break;
			case MonsterElement.Darkness:
				gemReduceElementalDamage = LightDefence;
				break;
			}
			
			// 속성방어막이 있으면 속성방어막의 수치로 대체
			bool isElementShield = GetIsBuffOn(MonsterFSM.FsmState.ElementShield);
			// Without an element shield, gear elemental reduction applies only when its type
			// matches the attack element, and then it adds to the gem value: 0.1 plus 0.2 turns
			// 100 into 70. If the gear has a reduction but the element differs, nothing is
			// removed. If the gear has none, or the attack has no element, only the gem value is
			// used.
			if(isElementShield == false)
			{
				// 장비 속성강화가 되어있고 속성이 있는 몬스터를 만났다면 속성방어는 최대
                if (reduceElementalDamage > 0 && element != MonsterElement.None)
				{
					if (reduceElementalDamageType == element)
					{
						damage -= damage * (gemReduceElementalDamage + reduceElementalDamage);
					}
				}
				else
				{
					damage -= damage * gemReduceElementalDamage;
				}

				inDamage = damage;
				OnDamage(damage, element);
			}
			else if(elementaShieldInfomation != null)
			{
				// With an element shield, the shield takes the damage and returns what is
				// displayed, and OnDamage is not called here.
				inDamage = elementaShieldInfomation.OnDamage(damage, element);
			}
			// damageByHp is 0 on every path, so this text is drawn in the red colour.
			ShowAttackedDamageText((int)inDamage, damageByHp);
		}

        // The hurt sound plays whenever this point is reached, even when the final damage is not
        // positive.
        if (GHGlobal.instance.EffectSoundVolume != 0f)
        {
            GHGlobal.PlaySound(attackAudioClip, attackedVolume, attackedPitch, 2, 50
            , transform.position);
        }
		
		// Any hit cancels the current skill unless it is bound to Mouse1; the last spawned effect
		// of the cancelled skill is destroyed.
		bool cancelSkill = 
		playerAttackBase.currentUseAttack == null || 
		playerAttackBase.currentUseAttack.key != KeyCode.Mouse1;
		if(cancelSkill)
		{
			// 스킬 사용중이던 것 취소
			playerAttackBase.DestroyLastestInstiateEffect();
		}
		
		// 사망 했다면 취소
		{
			// State is read after OnDamage, so a hit that kills falls into the death branch below.
			if(state != State.Die)
			{
				if(damageOption == DamageOption.PowerDecrease)
				{
					GHGlobal.instance.StartCoroutine(StartFsmStateBuffSkill(MonsterFSM.FsmState.MassPowerDecrease, skillStunStopTime, skillStunRecoveryTime,
					         				0f, GoblinHunterOption.instance.atkDown.effectName, 0f, MonsterElement.None, monsterFSM));
				}

				// Stores the hit details for the attacked-move handling that starts below.
				damageStruct.attackedType = attackedType;
				damageStruct.attackPosition = attackPosition;
				damageStruct.moveBack = moveBack;
				damageStruct.skillStunTime = skillStunStopTime;
				damageStruct.skillStunRecoveryTime = skillStunRecoveryTime;
				
				// Sets how long attacking stays locked for the hit kind; other attacked types
				// leave the lock unchanged.
				switch(attackedType)
				{
					case AttackedType.DefaultAttack:
					attackEnableTime = attackLockTimeOnAttacked + Time.time;
					break;
					
					case AttackedType.KnockbackAttack:
					attackEnableTime = attackLockTimeOnKnockback + Time.time;
					break;
					
					case AttackedType.StunAttack:
					case AttackedType.Frozen:
					attackEnableTime = attackLockTimeOnStun + Time.time;
					break;
				}

				// Damage-over-time options scale with damage times recovery time times
				// damageRatio. For example, 50 × 0.1 × 2 gives 10 for Poison. Debuff options use
				// the recovery time alone.
				float buffTime = damage * skillStunRecoveryTime;

				switch(damageOption)
				{
					case DamageOption.Poison:
					case DamageOption.Fire:
					case DamageOption.Darkness:
					case DamageOption.PurplePoison:
					buffTime *= damageRatio;
					break;
					
					case DamageOption.DefenceDebuff:
					case DamageOption.MoveSpeed:
					case DamageOption.AddedDamage:
					buffTime = skillStunRecoveryTime;
					break;
				}

				if(damageOption != DamageOption.None)
				{
					buffManager.OnDotDamageOrDebuff(attacker, this, skillStunStopTime, buffTime, BuffManager.GetBuffType(damageOption));
				}

				if(cancelSkill)
				{
					// Auto-controlled hunters hand AttackedMove to the FSM value check.
					// NetworkAuto does the same through SetFsmValueCheck, and manual hunters stop
					// their attack coroutines and run AttackedMove directly.
					switch(HunterType)
					{
						case HunterTypeEnum.AutoControl:
						case HunterTypeEnum.AutoControlChangeable:
						NetworkValueCheckFsm = AttackedMove;
						break;

						case HunterTypeEnum.NetworkAuto:
						SetFsmValueCheck(AttackedMove, true);
						break;

						case HunterTypeEnum.ManualControl:
						case HunterTypeEnum.NetworkManual:
						if(state != State.Die)
						{
							playerAttackBase.StopAllCoroutinesAndRestoreProperties();
							StartCoroutine(AttackedMove());
						}
						break;
					}
				}
			}
			else
			{
				GHGlobal.DelayPlaySound(0, dieAudio, dieVolume, diePitch, 2, 50
				, transform.position);

				if(characterSlot)
				{
					characterSlot.InitDieFaceSprite();

					// Raid-type modes invert the HP gauge; every other mode greys the face
					// background.
					switch(StagePropertie.GameMode)
					{
						case GHGlobal.GameMode.BossRaid:
							case GHGlobal.GameMode.WindowDungeon:
							case GHGlobal.GameMode.StageRaid:
							case GHGlobal.GameMode.StageRaidBoss:
							characterSlot.hp.invert = true;
						break;

						default:
							if(characterSlot.faceBg)
								characterSlot.faceBg.spriteName = "ingameGaugeBgGray";
						break;
					}

					if(characterSlot.mp)
						characterSlot.mp.enabled = false;
					characterSlot.hp.enabled = false;
				}
				
				// AI-driven hunters, including offline-driven network actors, switch their FSM to
				// AiDie.
				if(HunterType == HunterTypeEnum.AutoControl || HunterType == HunterTypeEnum.AutoControlChangeable
				|| (IsNetworkActor && IsOfflineActor))
				{
					NetworkValueCheckFsm = AiDie;
				}
				
				// Death in a single-player stage or stage raid sets the growth guide flag.
				if(StagePropertie.IsStageOrStageRaid && PartyPlayManager.IngNetworkGame == false)
				{
					GHGlobal.needGrothGuide = true;

					if (GHGlobal.ShowDebugLog)
					{
						Debug.Log(string.Format("StagePropertie.GameMode = {0}, needGrothGuide = {1}", StagePropertie.GameMode, GHGlobal.needGrothGuide));
					}
				}

			}
		}

		// Flashes the portrait red and tweens it back to white over startBerserkOnHpRate seconds.
		// This also runs on death and on zero damage.
		if(characterSlot && characterSlot.faceBg)
		{
			characterSlot.faceBg.color = Color.red;
			TweenColor.Begin(characterSlot.faceBg.gameObject, startBerserkOnHpRate, Color.white);
		}
	}
	
	protected override void OnAwake()
	{
		// In StageRaid modes on this platform, a second Player with an already registered class
		// type is logged as an error.
		if(Is.PcsPC)
		{
			if(StagePropertie.GameMode == GHGlobal.GameMode.StageRaid || StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
			{
				foreach(KeyValuePair<Server.ClassType, Player> kv in Players)
				{
					if(classType == kv.Key)
					{
						Debug.LogError(classType);
					}
				}
			}
		}

		// --------------------- 게임 오브젝트 ----------------------
		base.OnAwake();
		
		go = gameObject;

        // Registers the component so that scene loading stops its coroutines.
        SceneLoader.needStopAllCorutineComponents.Add(this);

		isAlly = true;

  		kind = Kind.Hunter;
		
		AllPlayers.Add(this);

		effectTransformParent = GetComponentInChildren<MoveToParent>();
		
		playerAttackBase = GetComponent<PlayerAttackBase>();
			
		// -------------- Castable로 부터 상속 받은 초기화 함수 2 ---------
		// 로그인에서 찾아오지 못했을 경우만 온다.
		if(GHGlobal.instance.initLoginData == false)
		{
			// Without login data, every equipment slot is filled with a null item so that later
			// lookups find entries.
			classAttribute.equipItemMap = new Dictionary<ITEM_TYPE, InventorySlotData>();
			GHGlobal.InitNullItem(classAttribute, ITEM_TYPE.WEAPON);
			GHGlobal.InitNullItem(classAttribute, ITEM_TYPE.ARMOR);
			GHGlobal.InitNullItem(classAttribute, ITEM_TYPE.NECKLACE);
			GHGlobal.InitNullItem(classAttribute, ITEM_TYPE.EARRING);
			GHGlobal.InitNullItem(classAttribute, ITEM_TYPE.RING);
			GHGlobal.InitNullItem(classAttribute, ITEM_TYPE.Skin);
		}

		gHGlobal		= GHGlobal.instance;

		skillGradeMap	= GHGlobal.classAttributeMap[classType].skillGradeMap;

		audioListener = GetComponentInChildren<AudioListener>();
		if(audioListener != null)
			audioListener.enabled	= false;
		
		moveControll	= GetComponent<GHMouseMove>();

		// -------------- NavMeshAgent 설정 -------------
		navMeshAgent = GetComponent<NavMeshAgent>();
		// A NavMeshAgent added here gets a 0.67 radius; the settings below are applied to an
		// existing agent too.
		if(navMeshAgent == null)
		{
			navMeshAgent = gameObject.AddComponent<NavMeshAgent>();

			navMeshAgent.radius = 0.67f;
		}
		navMeshAgent.acceleration = 1000;
		navMeshAgent.stoppingDistance = 0f;
		navMeshAgent.autoTraverseOffMeshLink = false;
		navMeshAgent.autoRepath = false;
		navMeshAgent.height = 0;
		navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		// A walkable mask of 1 limits the agent to navmesh area 0.
		navMeshAgent.walkableMask = 1;
		// ---------------------------------------------

		if(manaPointRegenTime != 0)
		{
			// A non-zero manaPointRegenTime overrides the default regen speed.
			manaResenSpeed		= manaPointRegenTime;
		}
		
		// In the menu scene the hunter is only displayed, so navigation, attack, movement and this
		// component are disabled.
		if(StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			Destroy(GetComponent<SpawnNavigator>());
			playerAttackBase.enabled = false;
			moveControll.enabled = false;
			this.enabled = false;
		}
		else
			InitSelectPlayer();
		
		StartCoroutine(InitAssetBundleRedyToLoad());
	}

	public override Vector3 GetEffectPos()
	{
		Vector3 temp = transform.position;
		temp.y += hpBarHeight;
		return temp;
	}
	
	void InitSelectPlayer()
	{
		if(GHGlobal.instance && GHGlobal.instance.initLoginData)
		{
			// With login data, the stored selection for the class decides whether this hunter is
			// the selected one.
			IsSelectPlayer	= GHGlobal.classAttributeMap[classType].IsSelect;
		}

		if(isSelectPlayer)
		{
			// The first selected hunter claims SelectPlayer; another one flagged as selected is
			// set unselected.
			if(SelectPlayer == null)
				SetSelectPlayer(true);
			else if(SelectPlayer != this)
				SetSelectPlayer(false);
		}
		else
		{
			SetSelectPlayer(false);
		}
	}

	// 특정 요구에 의해 마지막 공격 시간(Hit)시간이 필요하다.
	public float LastAttackTime
	{
		get
		{
			return lastAttackTime;
		}
		
		set
		{
			lastAttackTime = value;
		}
	}

	/// <summary>
	/// Actions are blocked while time is frozen or the hunter is dead.
	/// </summary>
	public bool CanAction()
	{
		if(GHGlobal.TimeScale == 0)
			return false;
		
		if(state == State.Die)
			return false;
		
		return true;
	}
	
	// Operator
	void Update()
	{
		// Nothing runs until the animation component is assigned.
		if(m_bip == null)
			return;
		
		/** Cut-Scene playing... cancel updateAction. */
		if(GHStage.isControlCharacter == false)
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log(string.Format("return because isControlCharacter={0}", GHStage.isControlCharacter));
			return;
		}

		if(GHGlobal.TimeScale == 0 || state == State.Die)
			return;
				
		// Regen is added per frame, and a negative result is clamped at zero.
		if(manaPoint < SpMax)
		{
			SetMana(manaPoint + SpRegen * Time.deltaTime);

			if(manaPoint < 0)
			{
				manaPoint = 0;
			}
		}
		
		if(HitPoint < HpMax)
		{
			RecoveryHP(HpRegen * Time.deltaTime);
		}
		
		if(IsSelectPlayer)
		{
			// Only the selected hunter mirrors on-screen button hit and release states into
			// keyCaches, and only for keys that have a button.
			foreach(KeyValuePair<KeyCode, KeyCache> kv in keyCaches)
			{
				if(playerAttackBase.screenButtons.ContainsKey(kv.Key) == false)
					continue;

				keyCaches[kv.Key].isDown = playerAttackBase.screenButtons[kv.Key].Hit;
				keyCaches[kv.Key].isUp = playerAttackBase.screenButtons[kv.Key].Release;
			}
		}
		
		// The early returns below run in order. Locked animation, death, pause, AutoControl and an
		// active network FSM all skip the idle/run switching.
		if(lockAnimation)
			return;
		
		if(state == State.Die)
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log(string.Format("return because state={0}", state));
			
			moveControll.LockLookAt = GHMouseMove.LookAtType.FixDirection;
			return;
		}
		
		if(IsPause())
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log(string.Format("return because Pause", string.Empty));
			
			SetStateIdle();
			return;
		}

		if(HunterType == HunterTypeEnum.AutoControl)
			return;

		if(IsNetworkActor && FsmLoopAlive)
			return;
		
		if(LockAction && lockAnimationTime > Time.time)
		{
			// 에니메이션이 잠긴 상황에서 이동 불가, 다른 에니메이션이 선행되어야 함
			if(GHStage.isControlCharacter == false)
			{
				if(IsPlayingAnimation(AniKind.run) || ((IsPlayingAnimation() == false) && IsPlayingAnimation(AniKind.idle) == false))
					SetStateIdle();
			}
			return;
		}

		if(IsPlayingAnimation(AniKind.attacked))
			return;

		// While moving, run starts when idle is playing, nothing is playing or the lock has
		// expired. lockAnimationTime is then set to MaxValue so later frames do not restart it.
		if(moveControll.bIsMoving)
		{
			if( IsPlayingAnimation(AniKind.idle) 
			|| IsPlayingAnimation() == false
			|| lockAnimationTime < Time.time)
			{
				if(IsPlayingAnimation(AniKind.run) == false)
				{
					lockAnimationTime = float.MaxValue;
					SetStateRun();
				}
			}
		}
		else
		{
			// When stopped, a running or empty animation state falls back to idle.
			if(IsPlayingAnimation(AniKind.run) || IsPlayingAnimation() == false)
			{
				if(IsPlayingAnimation(AniKind.idle) == false)
				{
					SetStateIdle();
				}
			}
		}
	}
	
	public void SetNormalMove()
	{
		moveControll.SetSpeed(MoveSpeed, null, true);
		LockDirection(false);
	}

	void SpeedPow() {
	}

	/// <summary>
	/// Waits for startDelay, then lerps the speed from startSpeed to endSpeed over intervalTime,
	/// adding the buff speed and capping at MaxBuffSpeedValue. For example, start 2, end 6 and
	/// interval 1 give 4 plus buff at 0.5s. An interval of 0 skips the loop and sets the end speed,
	/// and death aborts at any step.
	/// </summary>
	public IEnumerator SetSpeedPow(float startDelay, float startSpeed, float endSpeed, float intervalTime, bool navDestinationForward = false)
	{
		yield return new WaitForSeconds(startDelay);

		if(state == State.Die)
			yield break;

		float newStartSpeed = startSpeed + GetBuffSpeedValue();

		if(newStartSpeed > MaxBuffSpeedValue)
		{
			newStartSpeed = MaxBuffSpeedValue;
		}

		moveControll.SetSpeed(newStartSpeed, null, true);

		if(navDestinationForward)
		{
			NavDestinationForward();
		}

		float elapsedTime = 0f;

		while(elapsedTime < intervalTime)
		{
			if(state == State.Die)
				yield break;
			
			elapsedTime += Time.deltaTime;

			float lerpValue = elapsedTime / intervalTime;

			newStartSpeed = Mathf.Lerp(startSpeed, endSpeed, lerpValue) + GetBuffSpeedValue();

			if(newStartSpeed > MaxBuffSpeedValue)
			{
				newStartSpeed = MaxBuffSpeedValue;
			}

			moveControll.SetSpeed(newStartSpeed, null, true);
			
			yield return null;
		}

		newStartSpeed = endSpeed + GetBuffSpeedValue();

		if(newStartSpeed > MaxBuffSpeedValue)
		{
			newStartSpeed = MaxBuffSpeedValue;
		}

		moveControll.SetSpeed(newStartSpeed, null, true);
	}

	/// <summary>
	/// Starts the full trail coroutine with a 0.1 value and returns after one frame; the overloads
	/// below do the same.
	/// </summary>
	public IEnumerator StartEmitTrail(float endTime)
	{
		StartCoroutine(StartEmitTrail(endTime, 0.1f, null));
		
		yield return null;
	}

	public IEnumerator StartEmitTrail(float endTime, FunctionPointerCo ownerFn)
	{
		StartCoroutine(StartEmitTrail(endTime, 0.1f, ownerFn));
		
		yield return null;
	}

	public IEnumerator StartEmitTrail(float endTime, float lifeTime, FunctionPointerCo ownerFn)
	{
		StartCoroutine(StartEmitTrail(0, endTime, 0.1f, ownerFn));
		
		yield return null;
	}
	
	/// <summary>
	/// After the delay, releases the lock with keyboard-direction facing and then clears the attack
	/// state.
	/// </summary>
	public IEnumerator DelayedRestoreAttackProperties(float delayedTime)
	{
		yield return new WaitForSeconds(delayedTime);
		
		Lock(false, GHMouseMove.LookAtType.KeyboardDirection, false, false);
		
		restoreAttackProperties();
	}
	
	/// <summary>
	/// Bumps fsmChangeIndex and clears the current skill.
	/// </summary>
	public virtual void restoreAttackProperties()
	{
		fsmChangeIndex++;
		
		currentSkill = null;
	}

	/// <summary>
	/// Also stops this object's AudioSource, which ends the run loop sound.
	/// </summary>
	public void SetStateIdle()
	{
		restoreAttackProperties();
		
		PlayAnimation(AniKind.idle, animationFadeTime);
		
		GetComponent<AudioSource>().Stop();
	}
	
	/// <summary>
	/// The looping run sound only plays for the selected hunter.
	/// </summary>
	protected void SetStateRun()
	{
		restoreAttackProperties();
		
		if(runAudioClip != null && IsSelectPlayer)
			PlaySoundLoop(runAudioClip, runVolume, runPitch,
			              2, 50
			, transform, 0);
		
		
		PlayAnimation(AniKind.run, 0f, true);
	}

	/// <summary>
	/// Skips the text when effects are hidden, and uses passive colour index 2 instead of red when
	/// damageByHp is positive.
	/// </summary>
	public void ShowAttackedDamageText(int damage, int damageByHp)
	{
		if(attackedText == null)
		{
			Debug.LogWarning("attackedText == null", this.transform);
			return;
		}
		
		if(GHGlobal.instance == null || GHGlobal.instance.visiblEffect)
		{
			if(string.IsNullOrEmpty(attackedText) == false)
			{
				GameObject inst;

				if(spawnPool != null)
				{
					inst = BundleManager.Load(attackedText, typeof(GameObject)) as GameObject;
					inst = spawnPool.Spawn(inst);
				}
				else
				{ 
					inst = BundleManager.InstantiateObject(attackedText) as GameObject;
				}
				if(inst == null)
				{
					Debug.LogWarning("inst is null");
					return;
				}
				
				inst.transform.position = transform.position;

				
				UINumberLabel number = inst.gameObject.GetComponent<UINumberLabel>();
				
				
				if(damageByHp > 0)
					number.PlayChildAnimation(damage.ToString(), GoblinHunterOption.instance.passiveColors[2]);
				else
					number.PlayChildAnimation(damage.ToString(), Color.red);
			}
		}
	}

	public bool IsLoopAnimationPlayed()
	{
		if(IsPlayingAnimation(AniKind.idle) || IsPlayingAnimation(AniKind.run))
			return true;
		
		return false;
	}
	
	// 이미 같은 애니메이션이 재생중인 경우에도 재생한다
	public void PlayAnimationCrossFade(string clipString)
	{
		m_bip.CrossFade(clipString);
	}
	
	/// <summary>
	/// A non-zero fade cross-fades into the clip; a zero fade plays it at once. A missing clip is
	/// ignored.
	/// </summary>
	public void PlayAnimation(string clipString, float fadeLength)
	{
		if(m_bip.GetClip(clipString) == null)
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log("Error!!, Not exist clip : " + clipString);
			return;
		}



		if(fadeLength != 0f)
		{
			// Play last
			if(GHGlobal.DevOption[DevOptionType.ShowHunterAnimationLog])
				Debug.LogWarning(name + " " + clipString);
			
			m_bip.CrossFade(clipString, fadeLength);
		}
		else
		{
			// CrossFadeQueued를 사용하지 않으면 즉시 적용
			ExecutePlayAnimation(clipString);
		}
	}

	private void ExecutePlayAnimation(string clipString)
	{
		if(GHGlobal.DevOption[DevOptionType.ShowHunterAnimationLog])
			Debug.LogWarning(name + " " + clipString);
		m_bip.Play(clipString);
	}
	
	public void PlayAnimation(string clipString, float fadeLength, bool loopAnimationCheck)
	{
		if(m_bip.GetClip(clipString) == null)
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log("Error!!, Not exist clip : " + clipString);
			return;
		}
		
		// With loopAnimationCheck, a clip already playing is left alone so that looping clips do
		// not restart.
		if(loopAnimationCheck && m_bip.IsPlaying(clipString))
			return;
		
		if(fadeLength != 0f)
		{
			m_bip.CrossFade(clipString, fadeLength);
		}
		else
		{
			// CrossFadeQueued를 사용하지 않으면 즉시 적용
			ExecutePlayAnimation(clipString);
		}
	}

	public void StopAnimation()
	{
		if(GHGlobal.DevOption[DevOptionType.ShowHunterAnimationLog])
			Debug.LogWarning("Hunter StopAnimation");
		
		m_bip.Stop();
	}
	
	/// <summary>
	/// force stops every clip before playing; otherwise the clip is played only if it is not
	/// already playing. No clip check is made here.
	/// </summary>
	public void PlayAnimation(string clipString, bool force)
	{
		if(force)
		{
			m_bip.Stop();
			ExecutePlayAnimation(clipString);
		}
		else if(m_bip.IsPlaying(clipString) == false)
		{
			ExecutePlayAnimation(clipString);
		}
	}

	/// <summary>
	/// Checks that the clip exists and then forces a restart.
	/// </summary>
	public void PlayAnimation(string clipString)
	{
		if(m_bip.GetClip(clipString) == null)
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log(string.Format("{0}애니메이션이 없습니다. {1}에, {0}애니메이션을 넣어주세요", clipString , name));
			return;
		}
		
		PlayAnimation(clipString, true);
	}
	
	public float GetLengthAnimation(string clipString)
	{
		if(m_bip.GetClip(clipString) == null)
		{
			if(GHGlobal.ShowDebugLog)
				Debug.Log("Error!!, Not exist clip : " + clipString);
			return 0;
		}
		
		// Returns the real play time: a 2s clip at speed 2 lasts 1s. A missing clip returns 0.
		return m_bip[clipString].length / m_bip[clipString].speed;
	}
	
	public void QueueAnimation(string clipString)
	{
		m_bip.PlayQueued(clipString);
	}
	
	public bool IsPlayingAnimation(string clipName)
	{
		return m_bip.IsPlaying(clipName);
	}
	
	public bool IsPlayingAnimation()
	{
		return m_bip.isPlaying;
	}
	
	protected void IncreaseManaResenTime(float increaseRatio)
	{
		manaResenSpeed							+= increaseRatio;
	}
	
	public bool IsPause()
	{
		return pauseState;
	}
	
	/// <summary>
	/// Records the hit time, spawns the sword effect at the struck collider, and turns it toward
	/// the hunter at the effect's own height so it stays level.
	/// </summary>
	public void InstantiateSwordAttackEffect(Collider other)
	{
		LastAttackTime = Time.time;

		if(GHGlobal.instance == null || GHGlobal.instance.visiblEffect)
		{
			if(swordAttackEffect)
			{
				GameObject inst;

				if(spawnPool != null)
				{
					inst = spawnPool.Spawn(swordAttackEffect).gameObject;
				}
				else
				{ 
					inst = TG.Instantiate(swordAttackEffect) as GameObject;
				}

				if(inst == null)
				{
					Debug.LogWarning("swordAttackEffect inst is null, ");
					return;
				}
				
				inst.transform.position = other.transform.position;
				
				Vector3 swordPos = transform.position;
				swordPos.y = inst.transform.position.y;
				inst.transform.LookAt(swordPos);
				
				if(spawnPool)
				{
					inst.transform.parent = inst.transform;
				}
			}
		}
	}
}
