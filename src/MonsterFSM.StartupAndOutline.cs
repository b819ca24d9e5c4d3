/*
 * Runs a monster's start-up as a coroutine. It first hides the monster and makes it unhittable,
 * then waits for the option singleton and applies settings that depend on game mode, ally or enemy
 * side, boss status and grade. It then loads the spawn effect, shadow, HP bar and sound bundles,
 * and only at the end turns the collider, renderer and particles back on and sets isOnStarted.
 * ChangeOutlineMaterial is called early in that run; it picks the renderer that later steps hide,
 * recolor and show, and sets its shader, outline and shadow flags. The helper-type setters only
 * affect the select-mark color if they run before the coroutine reaches that step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Server;
using UnityEngine;

public partial class MonsterFSM : AnimateEnemy
{
	/// <summary>
	/// The coroutine yields at several points, so its steps are spread over frames. In MonsterArena
	/// outside a fight it stops early, which leaves the monster with its collider off, state
	/// NotAttackedable, particles hidden and isOnStarted still false.
	/// </summary>
	private IEnumerator OnStartCo()
	{
		// Child particle systems are switched off and remembered so that they stay hidden until
		// the renderer is shown near the end.
		ParticleSystem[] tempParticleSystem = base.gameObject.GetComponentsInChildren<ParticleSystem>();
		if (tempParticleSystem.Length > 0)
		{
			for (int i = 0; i < tempParticleSystem.Length; i++)
			{
				tempParticleSystem[i].gameObject.SetActive(false);
				this.particleSystemList.Add(tempParticleSystem[i]);
			}
		}
		// These three settings keep the monster from being hit while it loads. Only the end of the
		// coroutine lifts them again, and it does so only for non-sheep monsters.
		this.state = Attackable.State.NotAttackedable;
		this.nextAttackedEnableTime = float.MaxValue;
		base.GetComponent<Collider>().enabled = false;
		// Only the option singleton is waited for. The other singletons are cached with whatever
		// value they hold at this moment, and gHStage is waited for again later, but only in
		// StageRaidBoss.
		while (GoblinHunterOption.instance == null)
		{
			yield return null;
		}
		this.cameraMove = GHCameraMove.instance;
		this.gHGlobal = GHGlobal.instance;
		this.spawnPool = LimitPool.instance;
		this.option = GoblinHunterOption.instance;
		this.gHStage = GHStage.instance;
		this.matchModeManager = MatchModeManager.instance;
		if (this.OwnerPlayer == null && this.isAlly && StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena)
		{
			Debug.LogWarning("isAlly && StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena");
		}
		if (GHStage.instance != null && GlobalData.instance.dungeonAttributeMap.ContainsKey(GHStage.instance.stageID))
		{
			this.dungeonAttribute = GlobalData.instance.dungeonAttributeMap[GHStage.instance.stageID];
		}
		if (this.logOn)
		{
			this.LogtextMesh = base.GetComponentInChildren<TextMesh>();
			if (this.LogtextMesh)
			{
				this.LogtextMesh.gameObject.GetComponent<MeshRenderer>().enabled = true;
				this.LogtextMesh.gameObject.GetComponent<BillboardFor3DText>().enabled = true;
			}
		}
		// This call reads this.option, so it has to come after the wait above.
		this.ChangeOutlineMaterial();
		// Disabling the component in Menu stops its per-frame callbacks, but a coroutine that has
		// already started keeps running, so the rest of this start-up still happens.
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			base.enabled = false;
		}
		// A provoking monster pulls every opposing Monster or Hunter onto itself if that unit has
		// no target or its target is not provoking. Units that are already locked on a provoking
		// target are left alone.
		if (this.provoke)
		{
			for (int j = 0; j < Attackable.attackables.Count; j++)
			{
				if (Attackable.attackables[j].isAlly != this.isAlly)
				{
					if (Attackable.attackables[j].kind == Attackable.Kind.Monster || Attackable.attackables[j].kind == Attackable.Kind.Hunter)
					{
						if (Attackable.attackables[j].AttackTarget == null || (Attackable.attackables[j].AttackTarget != null && !Attackable.attackables[j].AttackTarget.provoke))
						{
							Attackable.attackables[j].LockAttackTarget(this, true);
							Attackable.attackables[j].SetAttarkTargetFsm();
						}
					}
				}
			}
		}
		// If the ID is missing, monsterAttribute keeps its previous value, and the grade checks
		// further down still read it.
		if (GlobalData.instance.monsterAttributeMap.ContainsKey(this.monsterID))
		{
			this.monsterAttribute = GlobalData.instance.monsterAttributeMap[this.monsterID];
		}
		else if (GHGlobal.ShowDebugLog && StagePropertie.GameMode != GHGlobal.GameMode.BossRaid && StagePropertie.GameMode != GHGlobal.GameMode.StageRaidBoss)
		{
			if (StagePropertie.GameMode != GHGlobal.GameMode.WindowDungeon)
			{
				Debug.LogWarning(string.Format("GlobalData.instance.monsterAttributeMap.ContainsKey(monsterID) == false, {0}의 아이디[{1}]이 Data에 없습니다. :: {2}, {1}", new object[]
				{
					base.name,
					this.monsterID,
					base.transform.position
				}), base.transform);
			}
		}
		// A boss that starts during the tutorial step with this index marks that step's condition
		// as complete.
		if (this.isBoss && TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 2180)
		{
			TutorialProcess.instance.CompleteCondition = true;
		}
		if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && !GHStage.IsFight)
		{
			yield break;
		}
		// NavMeshAgent treats a lower avoidancePriority as more important. Here the order is boss
		// 5, elite 10, ally 40, normal 50, and any other grade keeps its prefab value.
		if (this.isAlly)
		{
			this.navMeshAgent.avoidancePriority = 40;
			if (StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena)
			{
				// The helper overrides apply only when the value is positive; zero or a negative
				// value keeps the prefab speeds.
				if (this.helperMoveSpeed > 0f)
				{
					this.NormalMoveSpeed = this.helperMoveSpeed;
					this.SetNavSpeed = this.NormalMoveSpeed;
				}
				if (this.helperMoveAnimationSpeed > 0f)
				{
					this.SetAnimationSpeed(this.helperMoveAnimationSpeed, AniKind.monster_run);
					this.SetAnimationSpeed(this.helperMoveAnimationSpeed, AniKind.monster_walk);
				}
			}
		}
		else
		{
			base.tag = TagKind.Goblin;
			if (this.isBoss)
			{
				this.navMeshAgent.avoidancePriority = 5;
			}
			else
			{
				MonsterGradeType monsterGradeType = this.monsterAttribute.GradeType;
				if (monsterGradeType != MonsterGradeType.Elite)
				{
					if (monsterGradeType == MonsterGradeType.Normal)
					{
						this.navMeshAgent.avoidancePriority = 50;
					}
				}
				else
				{
					this.navMeshAgent.avoidancePriority = 10;
				}
			}
		}
		base.OnStart();
		if (this.meshRenderer != null)
		{
			this.meshRenderer.enabled = false;
		}
		// Only monsters without a spawner are added to the fight area's alive count.
		if (this.spawnerMonster == null && this.fightArea)
		{
			this.fightArea.AliveMonsterCount++;
		}
		// attackedShader is static, so the first monster to start picks it using the mode of that
		// moment, and every later monster shares that choice.
		if (Attackable.attackedShader == null)
		{
			if (StagePropertie.GameMode == GHGlobal.GameMode.Stage || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid || StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
			{
				Attackable.attackedShader = Shader.Find("Unlit/ColorOnly");
			}
			else
			{
				Attackable.attackedShader = Shader.Find("Toon/Basic Outline");
			}
		}
		this.CurrentAttack = null;
		if (this.monsterOptionPropertie.noCollide)
		{
			this.navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		}
		else
		{
			// Low-quality avoidance applies only to a non-boss that is either an enemy or an ally
			// outside network mode. For example, a boss gets none, an ally in a network game gets
			// none, and a normal enemy gets low quality.
			this.navMeshAgent.obstacleAvoidanceType = ((!this.isBoss && (!this.isAlly || !PartyPlayManager.IsNetworkGameMode)) ? ObstacleAvoidanceType.LowQualityObstacleAvoidance : ObstacleAvoidanceType.NoObstacleAvoidance);
		}
		this.InitAttributeOnStart();
		if (this.gHStage == null && StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
		{
			while (GHStage.instance == null)
			{
				yield return null;
			}
			this.gHStage = GHStage.instance;
		}
		// The Contains check stops the same boss from being added twice if it starts again.
		if (this.gHStage && this.isBoss && !this.gHStage.bossMonsters.Contains(this))
		{
			this.gHStage.bossMonsters.Add(this);
		}
		this.monsterDie = this.option.monsterDieName;
		this.monsterSpawn = this.option.monsterSpawnName;
		// Bosses and elites take the pull force configured for them; any other grade keeps its own
		// pullForce.
		if (this.isBoss)
		{
			this.pullForce = this.bossPullForce;
		}
		else
		{
			MonsterGradeType monsterGradeType = this.monsterAttribute.GradeType;
			if (monsterGradeType == MonsterGradeType.Elite)
			{
				this.pullForce = this.elitePullForce;
			}
		}
		this.attackToPlayerEffect = this.option.attackEffectName;
		this.attackEffectCenter = this.option.attackEffectCenter;
		this.specialAttackText = this.option.specialAttackTextName;
		this.attackedText = this.option.attackedTextName;
		this.bloodEffect = this.option.bloodEffectName;
		this.bloodEffect1 = this.option.bloodEffect1Name;
		this.healEffect = this.option.hpRecoveryEffectName;
		this.stunTimeEffect = this.option.stunTimeEffectName;
		this.frozenTimeEffect = this.option.frozen.effectName;
		// A sound set on the monster is kept when it has an audio name; otherwise the shared
		// default from the options is used.
		if (string.IsNullOrEmpty(this.attackedSound.audioName))
		{
			this.attackedSound = this.option.mon_attacked;
		}
		if (string.IsNullOrEmpty(this.dieSound.audioName))
		{
			this.dieSound = this.option.mon_die;
		}
		if (string.IsNullOrEmpty(this.idleSound.audioName))
		{
			this.idleSound = this.option.mon_idle;
		}
		this.InitAttacks(false, 0f);
		this.Check_Parameter_Change();
		this.SetRuneForMonster();
		this.SetAwakeningSkill();
		base.StartCoroutine(this.ApplyOptionStatus());
		// Guild bonuses are percentages. For example, an attack of 200 with a 15 bonus becomes 200
		// + 200 × 0.15 = 230. HP raises both the maximum and the current value, then pushes the
		// result to the HP display.
		if (this.isAlly && GHGlobal.instance && StagePropertie.GameMode != GHGlobal.GameMode.MonsterArena)
		{
			float increGskAtk = GHGlobal.instance.GetincreaseGAtk();
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log(string.Format("길드스킬, 가디언 공격력 : {0}", increGskAtk));
			}
			if (increGskAtk > 0f)
			{
				ObscuredFloat obscuredFloat = this.attackDamage;
				this.attackDamage = obscuredFloat + obscuredFloat * (increGskAtk / 100f);
			}
			float increGskHp = GHGlobal.instance.GetincreaseGHP();
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log(string.Format("길드스킬, 가디언 체력 : {0}", increGskHp));
			}
			if (increGskHp > 0f)
			{
				ObscuredFloat obscuredFloat = this.hpMax;
				this.hpMax = obscuredFloat + obscuredFloat * (increGskHp / 100f);
				obscuredFloat = this.HitPoint;
				this.HitPoint = obscuredFloat + obscuredFloat * (increGskHp / 100f);
				this.SetHP(this.HitPoint);
			}
		}
		// originDamage is recorded after the guild bonus, so it includes that bonus.
		this.originDamage = this.attackDamage;
		// In BossRaid, every monster that is not the raid boss, on either side, has its maximum
		// and current HP scaled by the configured ratio.
		if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
		{
			if (!this.isRaidBoss)
			{
				MonsterFSM monsterFSM = this;
				monsterFSM.hpMax *= GlobalData.instance.guardianHitpointRatioInRaid;
				this.HitPoint *= GlobalData.instance.guardianHitpointRatioInRaid;
				this.SetHP(this.HitPoint);
			}
		}
		// The effect scale multiplies the root X scale, the bip X scale and spawnEffectScale; for
		// example, 1.2 × 0.5 × 2 = 1.2. The values are captured before the bundle-load yield, and
		// MoveToTarget keeps the effect following the monster.
		if (!string.IsNullOrEmpty(this.monsterSpawn) && StagePropertie.GameMode != GHGlobal.GameMode.Menu && !this.isPolymorph)
		{
			Vector3 localScale = base.transform.localScale;
			float effectScale = localScale.x * this.m_bip.transform.localScale.x * this.spawnEffectScale;
			yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(this.monsterSpawn));
			GameObject spawnEffect = (GameObject)BundleManager.InstantiateObject(this.monsterSpawn, base.transform.position, Quaternion.identity);
			if (spawnEffect != null)
			{
				MoveToTarget moveToTarget = spawnEffect.AddComponent<MoveToTarget>();
				moveToTarget.target = base.transform;
				spawnEffect.transform.localScale = spawnEffect.transform.localScale * effectScale;
			}
		}
		if (this.isBoss)
		{
			if (BossAppearEffect.instance)
			{
				if (StagePropertie.GameMode == GHGlobal.GameMode.Stage || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid || StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss || StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
				{
					// In stage-type modes the boss appearance waits for stage init. This wait
					// happens only when BossAppearEffect.instance exists, and TurnOn below is
					// likewise called only then, outside InfiniteWar.
					while (!GHStage.IsInitInstance)
					{
						yield return null;
					}
				}
			}
			if (StagePropertie.GameMode != GHGlobal.GameMode.InfiniteWar && BossAppearEffect.instance)
			{
				BossAppearEffect.instance.TurnOn();
			}
		}
		// In Menu, an owned ally whose ID matches the player's attack guardian becomes the first
		// helper slot on the selected player and on each AvataStat in the menu UI, which is then
		// refreshed.
		if (this.isAlly)
		{
			if (this.OwnerPlayer)
			{
				Client.GuardianInfo playermainAttacker = GHGlobal.instance.guardianInfoMap.GetByUID(this.gHGlobal.userInfo.attackGuardianUID);
				if (playermainAttacker != null && this.monsterID == playermainAttacker.monsterAttribute.Id && StagePropertie.GameMode == GHGlobal.GameMode.Menu)
				{
					Player.SelectPlayer.helperGuardians[0] = this;
					if (MenuContentsUI.instance != null)
					{
						AvataStat[] avataStats = MenuContentsUI.instance.transform.GetComponentsInChildren<AvataStat>(true);
						for (int k = 0; k < avataStats.Length; k++)
						{
							avataStats[k].helperGuardians[0] = this;
							avataStats[k].InitUpgradeValue(null);
						}
					}
				}
			}
		}
		// A shadow is created only when none is assigned yet. It is parented just above the origin
		// at a uniform scale.
		if (this.fakeShadow == null)
		{
			yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("Shadow"));
			GameObject shadowGo = BundleManager.InstantiateObject("Shadow") as GameObject;
			if (shadowGo != null)
			{
				shadowGo.transform.parent = base.transform;
				shadowGo.transform.localPosition = new Vector3(0f, 0.01f, 0f);
				shadowGo.transform.localScale = new Vector3(this.shadowScale, this.shadowScale, this.shadowScale);
				this.fakeShadow = shadowGo.transform;
			}
		}
		// Allies, arena monsters and bosses get a select mark, but never in Menu. The mark color
		// depends on helperType at this point.
		bool showSelectMakr = this.isAlly || StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena || this.isBoss;
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			showSelectMakr = false;
		}
		if (showSelectMakr)
		{
			if (this.helperType == MonsterFSM.HelperType.MyHelper)
			{
				base.StartCoroutine(this.AttachSelectMark(0.08f, new Color32(0, byte.MaxValue, 138, byte.MaxValue)));
			}
			else
			{
				base.StartCoroutine(this.AttachSelectMark(0.08f, new Color32(0, 213, byte.MaxValue, byte.MaxValue)));
			}
		}
		// Bosses use a fixed HP bar prefab and other monsters use HpBarPrefabName. The bar is
		// built only if none exists yet.
		if (StagePropertie.GameMode != GHGlobal.GameMode.Menu && this.hitPointMesh == null)
		{
			string hpBarName = (!this.isBoss) ? this.HpBarPrefabName : "HPBarMeshBossP";
			yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(hpBarName));
			GameObject hpBar = (GameObject)BundleManager.InstantiateObject(hpBarName);
			if (hpBar != null)
			{
				hpBar.transform.position = this.GetEffectPos();
				hpBar.transform.parent = base.transform;
				this.SetHpBarPos(hpBar.transform);
				this.hitPointMesh = hpBar.GetComponentInChildren<UIFilledSprite>();
				this.hitPointMeshBG = hpBar.GetComponentsInChildren<UISprite>();
				this.isGotHitPointMesh = true;
				if (this.isPolymorph)
				{
					hpBar.gameObject.SetActive(false);
				}
				// The revive factor applies only when the bar is created here. For example, 1000
				// HP with a factor of 0.5 gives 500.
				this.HitPoint *= this.reviveHitPoint;
				this.SetHP(this.HitPoint);
				// The bar stays hidden for sheep and is closed entirely for raid bosses or
				// monsters flagged to have no HP bar.
				this.hitPointMesh.enabled = false;
				if (!this.isSheep)
				{
					this.hitPointMesh.enabled = true;
				}
				if (this.isRaidBoss || this.isNoHpBar)
				{
					this.CloseHitPointMesh();
				}
			}
		}
		// Every appearance-change slot is reset to 0 on each start-up.
		for (int i = 0; i < this.changeAppearnceMonsterID.Length; i++)
		{
			this.changeAppearnceMonsterID[i] = 0;
		}
		this.isSilence = false;
		this.isStun = false;
		// Each sound bundle is readied before its clip is loaded, one after another, so every load
		// costs at least one yield.
		yield return base.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(this.idleSound.audioName));
		this.idleSoundClip = (BundleManager.Load(this.idleSound.audioName, typeof(AudioClip)) as AudioClip);
		yield return base.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(this.attackedSound.audioName));
		this.attackedSoundClip = (BundleManager.Load(this.attackedSound.audioName, typeof(AudioClip)) as AudioClip);
		yield return base.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(this.KnockbackSound.audioName));
		this.KnockbackSoundClip = (BundleManager.Load(this.KnockbackSound.audioName, typeof(AudioClip)) as AudioClip);
		yield return base.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(this.dieSound.audioName));
		this.dieSoundClip = (BundleManager.Load(this.dieSound.audioName, typeof(AudioClip)) as AudioClip);
		// Attack sound bundles are only readied here and not loaded into clips. Empty names are
		// skipped, and a name used twice is readied twice.
		List<string> bundleName = new List<string>(this.monsterAttacks.Count);
		foreach (MonsterFSM.MonsterCustomAttack monsterCustomAttack in this.monsterAttacks)
		{
			MonsterFSM.MonsterCustomAttack item = monsterCustomAttack;
			if (!string.IsNullOrEmpty(item.sound.audioName))
			{
				bundleName.Add(item.sound.audioName);
			}
		}
		using (List<string>.Enumerator enumerator = bundleName.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string soundBundleName = enumerator.Current;
				yield return base.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(soundBundleName));
			}
		}
		// Sheep stay unhittable. All other monsters become attackable once 0.1 seconds have
		// passed.
		if (!this.isSheep)
		{
			base.GetComponent<Collider>().enabled = true;
			this.state = Attackable.State.Normal;
		}
		else
		{
			base.GetComponent<Collider>().enabled = false;
			this.state = Attackable.State.NotAttackedable;
		}
		this.nextAttackedEnableTime = Time.time + 0.1f;
		// Raid bosses replace the outline color set by ChangeOutlineMaterial with one for their
		// element; any other element keeps the earlier color.
		if (this.isRaidBoss)
		{
			Attackable.MonsterElement _myElement = this.GetmonsterElement();
			switch (_myElement)
			{
			case Attackable.MonsterElement.Fire:
				this.meshRenderer.material.SetColor("_OutlineColor", new Color(0.925f, 0f, 0.019f, 1f));
				break;
			case Attackable.MonsterElement.Water:
				this.meshRenderer.material.SetColor("_OutlineColor", new Color(0f, 0.545f, 1f, 1f));
				break;
			case Attackable.MonsterElement.Nature:
				this.meshRenderer.material.SetColor("_OutlineColor", new Color(0.211f, 0.843f, 0f, 1f));
				break;
			case Attackable.MonsterElement.Light:
				this.meshRenderer.material.SetColor("_OutlineColor", new Color(1f, 0.784f, 0f, 1f));
				break;
			case Attackable.MonsterElement.Darkness:
				this.meshRenderer.material.SetColor("_OutlineColor", new Color(0.615f, 0f, 1f, 1f));
				break;
			}
		}
		// A polymorphed monster stays invisible, with its particles off and no idle animation.
		if (this.meshRenderer != null && !this.isPolymorph)
		{
			this.meshRenderer.enabled = true;
			if (this.particleSystemList.Count > 0)
			{
				for (int l = 0; l < this.particleSystemList.Count; l++)
				{
					this.particleSystemList[l].gameObject.SetActive(true);
				}
			}
		}
		if (!this.isPolymorph)
		{
			this.Play_IdleAnimation();
		}
		// This flag is set only here, so a run that stopped early never reports itself as started.
		this.isOnStarted = true;
		yield break;
	}

	/// <summary>
	/// Lets other code poll whether the start-up coroutine has reached its end.
	/// </summary>
	public bool GetisOnStarted()
	{
		return this.isOnStarted;
	}

	/// <summary>
	/// helperType is read when the select mark is attached, so call this before that step.
	/// </summary>
	public void SetMyHelperGuandian()
	{
		this.helperType = MonsterFSM.HelperType.MyHelper;
	}

	public void SetFriendHelperGuardian()
	{
		this.helperType = MonsterFSM.HelperType.FriendHelper;
	}

	/// <summary>
	/// Spawned monsters keep the default width of 0.0015 and take their edge color from the spawn
	/// colors. Other allies and enemies take both width and color from the option color defines.
	/// </summary>
	public void ChangeOutlineMaterial()
	{
		float width = 0.0015f;
		if (this.spawnerMonster != null)
		{
			if (this.isAlly)
			{
				this.toonEdgeColor = this.option.colorDefines.spawnAllyEdgeColor;
			}
			else
			{
				this.toonEdgeColor = this.option.colorDefines.spawnEnemyEdgeColor;
			}
		}
		else if (this.isAlly)
		{
			width = this.option.colorDefines.allyEdgeWidth;
			this.toonEdgeColor = this.option.colorDefines.allyEdgeColor;
		}
		else
		{
			width = this.option.colorDefines.enemyEdgeWidth;
			this.toonEdgeColor = this.option.colorDefines.enemyEdgeColor;
		}
		// The renderer is the first SkinnedMeshRenderer, or failing that the first Renderer not
		// named "Shadow". The start-up coroutine later hides and shows this renderer.
		this.meshRenderer = base.transform.GetComponentInChildren<SkinnedMeshRenderer>();
		if (this.meshRenderer == null)
		{
			Renderer[] renderers = base.transform.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				if (!(renderers[i].name == "Shadow"))
				{
					this.meshRenderer = renderers[i];
					break;
				}
			}
		}
		// originalShader records the shader from before the toon swap. Accessing .material gives
		// this renderer its own material instance, so the changes do not touch other objects.
		this.originalShader = this.meshRenderer.material.shader;
		if (this.toonShader == null)
		{
			this.toonShader = Shader.Find("Toon/Basic Outline");
		}
		this.meshRenderer.material.shader = this.toonShader;
		this.meshRenderer.material.SetColor("_OutlineColor", this.toonEdgeColor);
		this.meshRenderer.material.SetColor("_Color", Color.white);
		this.meshRenderer.material.SetFloat("_Outline", width);
		// With outlines enabled, or with GHGlobal missing, the game mode decides the result. The
		// arena and stage modes keep the toon shader, and the stage modes keep it only when width
		// is positive. Menu swaps the shader, and GuildWar and the default case restore the
		// original.
		if (GHGlobal.instance == null || GHGlobal.instance.EnableOutLine)
		{
			switch (StagePropertie.GameMode)
			{
			case GHGlobal.GameMode.MonsterArena:
				// In the arena the toon shader itself becomes the recorded original.
				this.originalShader = this.meshRenderer.material.shader;
				this.meshRenderer.castShadows = false;
				this.meshRenderer.receiveShadows = false;
				break;
			case GHGlobal.GameMode.Menu:
				// Weaker devices get Mobile/Diffuse with shadows; the others get Unlit/Texture
				// without shadows.
				if (!GHGlobal.isHighThanIphone4th)
				{
					this.meshRenderer.castShadows = true;
					this.meshRenderer.receiveShadows = true;
					this.meshRenderer.material.shader = Shader.Find("Mobile/Diffuse");
				}
				else
				{
					this.meshRenderer.castShadows = false;
					this.meshRenderer.receiveShadows = false;
					this.meshRenderer.material.shader = Shader.Find("Unlit/Texture");
				}
				break;
			case GHGlobal.GameMode.Stage:
			case GHGlobal.GameMode.InfiniteWar:
			case GHGlobal.GameMode.BossRaid:
			case GHGlobal.GameMode.WindowDungeon:
			case GHGlobal.GameMode.StageRaid:
			case GHGlobal.GameMode.StageRaidBoss:
				this.meshRenderer.castShadows = false;
				this.meshRenderer.receiveShadows = false;
				// For example, a spawned monster with width 0.0015 keeps the outline and records
				// the toon shader as its original, while an ally whose configured width is 0 gets
				// its pre-toon shader back.
				if (width > 0f)
				{
					this.meshRenderer.material.SetColor("_OutlineColor", this.toonEdgeColor);
					this.originalShader = this.meshRenderer.material.shader;
				}
				else
				{
					this.meshRenderer.material.shader = this.originalShader;
				}
				break;
			case GHGlobal.GameMode.GuildWar:
			default:
				this.meshRenderer.material.shader = this.originalShader;
				break;
			}
		}
		else if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			if (!GHGlobal.isHighThanIphone4th)
			{
				this.meshRenderer.material.shader = Shader.Find("Mobile/Diffuse");
				this.meshRenderer.castShadows = true;
				this.meshRenderer.receiveShadows = true;
			}
			else
			{
				this.meshRenderer.castShadows = false;
				this.meshRenderer.receiveShadows = false;
				this.meshRenderer.material.shader = Shader.Find("Unlit/Texture");
			}
		}
		else
		{
			// With outlines disabled, every mode except Menu uses Unlit/Texture without shadows.
			this.meshRenderer.material.shader = Shader.Find("Unlit/Texture");
			this.meshRenderer.castShadows = false;
			this.meshRenderer.receiveShadows = false;
		}
	}
}
