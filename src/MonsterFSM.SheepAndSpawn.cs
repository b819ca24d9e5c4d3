/*
 * Handles a monster's timed transformation into another monster, its summon skill that spawns
 * timed copies, and helpers for stats, speed, auto-skill choice and a shared registry of user
 * guardians. During a transformation the original hides its renderer, particles and navigation and
 * spawns a replacement object. It waits for that object to start, copies its own health bars and
 * stats onto it, then follows it every frame until time runs out, the original dies, the
 * replacement is gone or health reaches zero. It then restores itself and either dies or resumes
 * its main state machine. The summon skill creates copies one by one and starts a second coroutine
 * that scales their stats a frame later and destroys them when the skill's time ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class MonsterFSM : AnimateEnemy
{
	#region sheep
	/// <summary>
	/// Runs on the replacement object with the original as argument. Its own health-bar backgrounds
	/// are destroyed first because the arrays holding them are overwritten with the original's
	/// meshes just below, and the old objects would otherwise stay behind.
	/// </summary>
	private void InitSheepAttribute(MonsterFSM _originMonster, bool _isRandomMove = true)
	{
		for (int i = 0; i < hitPointMeshBG.Length; i++)
		{
			Destroy(hitPointMeshBG[i].gameObject);
		}


		tag = _originMonster.tag;
		hitPointMesh = _originMonster.hitPointMesh;
		hitPointMeshBG = _originMonster.hitPointMeshBG;
		hpMax = (ObscuredFloat)_originMonster.HpMax;
		defense = (ObscuredFloat)_originMonster.Defense;
		// The current health is copied, not the maximum, so a monster at 300 of 1000 turns into a
		// replacement that also has 300.
		HitPoint = _originMonster.HitPoint;

		// Damage counting starts again from zero for the replacement.
		accrueGotDamage = 0f;


		// The only call shown uses the default of true, so the replacement starts in RandomMove.
		if (_isRandomMove)
		{
			NetworkValueCheckFsm = RandomMove;
		}
	}
	protected IEnumerator ChangeAppearnceFsm()
	{
		if (ischangeAppearnce)
		{
			yield break;
		}

		// Picks the target monster ID. With none fixed yet, the first entry is used. Otherwise the
		// scan takes a nonzero entry that differs from the current one: for entries {5, 7} with 5
		// fixed, the result is 7.
		if (fixedChangeAppearnceMonsterID == 0)
		{
			fixedChangeAppearnceMonsterID = changeAppearnceMonsterID[0];
		}
		else
		{
			for(int i=0; i<changeAppearnceMonsterID.Length; i++)
			{
				if(changeAppearnceMonsterID[i] != 0 && fixedChangeAppearnceMonsterID != changeAppearnceMonsterID[i])
				{
					fixedChangeAppearnceMonsterID = changeAppearnceMonsterID[i];
				}
			}
		}
		
		// Any replacement object left from an earlier transformation is removed before a new one
		// is made.
		if (sheepGo != null)
		{
			Destroy(sheepGo);
		}

		if (MatchAttackMonster != null)
		{
			MatchAttackMonster.SetSkillSprite(false);
		}

		GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[fixedChangeAppearnceMonsterID];
		// Set before the first yield, so a second call made while the bundle loads or the copy
		// starts up exits at the guard above.
		ischangeAppearnce = true;
		// The prefab's bundle must be loaded before InstantiateObject below can create the
		// replacement.
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.PrefabName));

		if (!string.IsNullOrEmpty(option.hexEffectName))
		{
			GameObject effectGo = BundleManager.InstantiateObject(option.hexEffectName, transform.position, Quaternion.identity) as GameObject;
			ChangeEffectScale(effectGo);
		}

		// The original's particles, renderer and navigation agent are switched off, so only the
		// replacement is seen and the original does not path on its own while it is moved along
		// with the replacement.
		if (particleSystemList.Count > 0)
		{
			for (int i = 0; i < particleSystemList.Count; i++)
			{
				particleSystemList[i].gameObject.SetActive(false);
			}
		}

		meshRenderer.enabled = false;
		navMeshAgent.enabled = false;

		sheepGo = BundleManager.InstantiateObject(monsterAttribute.PrefabName, transform.position, transform.rotation) as GameObject;
		sheepFSM = sheepGo.GetComponent<MonsterFSM>();
		sheepFSM.sheepOriginalMonster = this;

		// In network games the replacement also gets a different network ID, so it does not share
		// the original's ID.
		sheepFSM.SetIsSheep(true);

        if (PartyPlayManager.IsNetworkGameMode)
        {
            //ChangeAppearance 시에 다른 네트워크 캐릭으로 변신시 State를 통제하는 NetworkID가 원본 ID와 같은 문제로 임시변경
            sheepFSM.NetworkID = sheepFSM.GetPolyMorphNetworkID();
        }



		sheepFSM.isAlly = isAlly;

		// The element is saved here and restored once the transformation ends.
		MonsterElement originElement = monsterElement;

		// The original's own element, not the replacement's, switches to the attribute type of the
		// guardian matching the target monster. It stays unchanged when no such guardian exists.
		int _tempGuardianid = GlobalData.instance.m_GetGuardianID(fixedChangeAppearnceMonsterID);
		GlobalData.GuardianAttribute _guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(_tempGuardianid);

		if (_guardianCollectRateAttribute != null)
		{
			monsterElement = _guardianCollectRateAttribute.AttributeType;
		}

		// The replacement is made untargetable and its collider is turned off before its start-up
		// runs.
		sheepFSM.state = State.NotAttackedable;
		sheepFSM.gameObject.GetComponent<Collider>().enabled = false;
		// Waits until the replacement's start-up has finished, so the attributes copied next and
		// the state set after them override whatever start-up assigned.
		while (sheepFSM.isOnStarted == false)
		{
			yield return null;
		}

		// Puts the replacement back on the original's position after the frames spent loading and
		// waiting.
		sheepGo.transform.position = transform.position;

		sheepFSM.InitSheepAttribute(this);
		sheepFSM.state = State.NotAttackedable;
		sheepFSM.gameObject.GetComponent<Collider>().enabled = false;
		// Each frame the original is moved onto the replacement, so when the transformation ends
		// it reappears wherever the replacement walked.
		while (changeAppearnceEndTime > Time.time && state != State.Die)
		{
			if (sheepGo == null) //죽거나 변이 중 죽었다.
			{
				break;
			}

			if (HitPoint <= 0) //변신 Hit몬스터 처럼 체력 0 체크
			{
				break;
			}
			transform.position = sheepGo.transform.position;
			yield return null;
		}

		// 외관변경 종료 후 외관변경 몬스터 ID 값을 초기화함
		for (int i = 0; i < changeAppearnceMonsterID.Length; i++)
		{
			// With every entry zero, a later call that finds an ID already fixed keeps it, because
			// the scan skips zeros.
			changeAppearnceMonsterID[i] = 0;
		}
		
		// The same effect is played again at the end of the transformation.
		if (!string.IsNullOrEmpty(option.hexEffectName))
		{
			GameObject effectGo = BundleManager.InstantiateObject(option.hexEffectName, transform.position, transform.rotation) as GameObject;
			ChangeEffectScale(effectGo);
		}

		monsterElement = originElement;
		meshRenderer.enabled = true;
		navMeshAgent.enabled = true;
		state = State.Normal;

		if (particleSystemList.Count > 0)
		{
			for (int i = 0; i < particleSystemList.Count; i++)
			{
				particleSystemList[i].gameObject.SetActive(true);
			}
		}

		if(MatchAttackMonster != null)
		{
			MatchAttackMonster.SetSkillSprite(true);
		}

		// The flag is cleared before BeginDie or MainFSM runs, so a new transformation can start
		// from either path.
		ischangeAppearnce = false;

		if (HitPoint <= 0) //변신 이후 몬스터체력이 0이면 사망
		{
			BeginDie();
		}
		else
		{
			MainFSM();
		}

		// The replacement is destroyed last, after the original has resumed. The check skips
		// objects that are already gone.
		if (sheepGo)
			Destroy(sheepGo);
	}
	#endregion sheep
	#region skill
	/// <summary>
	/// Coroutine for the summon skill. It exits when this monster is itself a spawned copy, when it
	/// has no skill attribute, or when any earlier copy is still alive, so copies never stack.
	/// </summary>
	IEnumerator SpawnObjectSkill(bool ownerScale)
	{
		if (spawnerMonster != null) yield break;
		if (guardianSkillAttribute == null) yield break;

		if (spawnedObjects == null)
		{
			spawnedObjects = new List<MonsterFSM>();
		}

		for (int i = 0; i < spawnedObjects.Count; i++)
		{
			if (spawnedObjects[i] != null)
				yield break;
		}

		// The copy count comes from slot 0 filled by SetNextFSMfromString, and the other values
		// come straight from the skill attribute. The int casts truncate, so a Value3 of 2.9 gives
		// 2 copies.
		int copyGuardianID = (int)guardianSkillAttribute.Value4;
		int copyCount = (int)tempSkillAttribute[0].Value3;

		float hpRate = guardianSkillAttribute.Value2;
		float apRate = guardianSkillAttribute.Value1;
		float continueTime = guardianSkillAttribute.ContinueTime;

		// Only destroyed entries can remain at this point, because any live copy caused the early
		// exit above.
		spawnedObjects.Clear();


		// This spot two units ahead is passed to the loader. Each copy is then moved to the
		// owner's position, or to an offset from it when it has a BuffAttribute: an offset of (1,
		// 0.5, 3) puts it 3 forward, 1 right and 0.5 up.
		Vector3 regenPosition = transform.position + transform.forward * 2.0f;
		for (int i = 0; i < copyCount; i++)
		{
			GlobalData.MonsterAttribute monsterAttributeLoad = GlobalData.instance.monsterAttributeMap[GlobalData.GetGuardianAttributeByGuardianID(copyGuardianID).GuardianBaseID];
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttributeLoad.GuardianName));	

			MonsterFSM spawnObject = MatchModeManager.LoadAttackGuardian(copyGuardianID, GuardianLevel, (int)guardianSkillLevel, null, regenPosition, isAlly);

			// The copy keeps the owner's ID as its original ID. The OriginalNetworkID setter
			// ignores values of 1000000000 or more and keeps the old value.
			if (PartyPlayManager.IsNetworkGameMode)
			{
				//강제로 추가때 원본을 기억함
				spawnObject.OriginalNetworkID = NetworkID;
				spawnObject.NetworkID = GetPolyMorphNetworkID();

            }

			if (spawnObject == null && GHGlobal.ShowDebugLog)
			{
				Debug.Log("copyMonster == null");
			}
			if (spawnObject.navMeshAgent == null && GHGlobal.ShowDebugLog)
			{
				Debug.Log("copyMonster.navMeshAgent == null");
			}		

			// The agent is off while the copy is repositioned and is enabled again afterwards, so
			// it starts from the new spot.
			spawnObject.navMeshAgent.enabled = false;
			
            spawnObject.transform.position = transform.position;

			BuffAttribute buffAttribute = spawnObject.GetComponent<BuffAttribute>();
			if (buffAttribute != null)
			{
                Vector3 spawnPosition = transform.position + transform.forward * buffAttribute.spawnOffset.z + transform.right * buffAttribute.spawnOffset.x;
                spawnPosition = spawnPosition + new Vector3(0, buffAttribute.spawnOffset.y, 0);
                spawnObject.transform.position = spawnPosition;
			}

			spawnObject.navMeshAgent.enabled = true;

			if (ownerScale)
			{
				spawnObject.transform.localScale = transform.localScale;
			}

			spawnObject.spawnerMonster = this;

			//스킬 이펙트 설정
			bool spawnHeadPosition = true;
			Vector3 offset = Vector3.zero;

			// The summon effect is placed at the copy's effect position (head), or at its base
			// when the effect asks for the bottom position, plus the effect's offset. Its buff
			// time is set to the skill duration.
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("SummonP"));
			GameObject buffEffect = BundleManager.InstantiateObject("SummonP") as GameObject;
			BuffAttribute remainTimeBuffAttribute = buffEffect.GetComponent<BuffAttribute>();
			if (remainTimeBuffAttribute != null)
			{
				if (remainTimeBuffAttribute.spawnBottomPosition)
				{
					spawnHeadPosition = false;
				}
				offset = remainTimeBuffAttribute.spawnOffset;
				remainTimeBuffAttribute.buffTime = continueTime;
				if (remainTimeBuffAttribute.useNaviScale)
				{
					buffEffect.transform.localScale = Vector3.one * spawnObject.GetEffectScale();
					ChangeEffectScale(buffEffect);
				}
			}
			if (spawnHeadPosition)
			{
				buffEffect.transform.position = spawnObject.GetEffectPos() + offset;
			}
			else
			{
				buffEffect.transform.position = spawnObject.transform.position + offset;
			}
			// Parenting the effect to the copy makes it follow the copy. AddDestroyChild below
			// ties the effect to the copy's destruction.
			buffEffect.transform.parent = spawnObject.transform;

			// The billboard choice is read from the copy's BuffAttribute, not the effect's. When
			// it is set, the effect gets MoveToParent. Otherwise it gets a single MoveToParentNGUI
			// with its offset initialised.
			bool disableBillboard = false;
			if (buffAttribute != null)
			{
				disableBillboard = buffAttribute.disableBillboard;
			}
			if (disableBillboard == true)
			{
				disableBillboard = true;
				buffEffect.AddComponent<MoveToParent>();
			}
			else
			{
				MoveToParentNGUI moveToParentNGUI = null;
				moveToParentNGUI = buffEffect.GetComponent<MoveToParentNGUI>();
				if (moveToParentNGUI == null)
				{
					moveToParentNGUI = buffEffect.AddComponent<MoveToParentNGUI>();
				}
				moveToParentNGUI.InitOffsetPosition();
			}

			spawnObject.AddDestroyChild(buffEffect);
			
			spawnedObjects.Add(spawnObject);

			// In this case the copy cannot be hit or damaged at all. It has no health bar, its
			// collider is off, and SetisDontMez(true) is applied.
			if (hpRate == 0.777f) //변수를 몇개 사용하기 어려워서 체력변수에 임시코드로 777을 넣은거다.
			{
				spawnObject.state = State.NotAttackedable;
				spawnObject.immunity = true;
				spawnObject.invincible = true;
				spawnObject.isNoHpBar = true;
				spawnObject.CloseHitPointMesh();
				spawnObject.gameObject.GetComponent<Collider>().enabled = false;
				spawnObject.SetisDontMez(true);
			}

			spawnObject.isSpawnObject = true;

			if (OwnerPlayer != null)
			{
				spawnObject.SetOwnerPlayer(OwnerPlayer, false);
			}
		}


		// Started without waiting, so the stat scaling and the timed removal run after this
		// coroutine has finished.
		StartCoroutine(InitSpawnObject(apRate, hpRate, continueTime));
	}
	/// <summary>
	/// The one-frame wait lets the copies finish starting up before their stats are scaled. With an
	/// owner HpMax of 1000, an hpRate of 0.333 and an apRate of 1.5, each copy gets a max of 333
	/// (truncated), health 333, and 1.5 times its own attack.
	/// </summary>
	IEnumerator InitSpawnObject(float apRate,float hpRate,float continueTime)
	{
		yield return null;

		for (int i = 0; i < spawnedObjects.Count; i++)
		{
			if (spawnedObjects[i] == null) continue;
			
			spawnedObjects[i].attackDamage = (ObscuredFloat)(spawnedObjects[i].attackDamage * apRate);
			spawnedObjects[i].hpMax = (ObscuredFloat)(int)(HpMax * hpRate);
			spawnedObjects[i].SetHP(HpMax * hpRate);
		}

		// After the skill duration every copy is removed, including any that are still alive.
		yield return new WaitForSeconds(continueTime);
		
		DestroySpawnObjects();
	}


	/// <summary>
	/// Each live copy gets its destroy effect and the owner's change effect, has its coroutines
	/// stopped and its disable map cleared, and loses its own transformation object before it is
	/// destroyed. Clearing the list lets the next summon pass the alive check.
	/// </summary>
	public void DestroySpawnObjects()
	{
		if (spawnedObjects == null)
		{
			return;
		}

		for (int i = 0; i < spawnedObjects.Count; i++)
		{
			if (spawnedObjects[i] == null) continue;
			
			spawnedObjects[i].InstantiateDestroyEffect(this);
			spawnedObjects[i].StopAllCoroutines();
			if (string.IsNullOrEmpty(this.option.hexEffectName) == false)
			{
				if (spawnedObjects[i])
				{
					GameObject tGameObject = BundleManager.InstantiateObject(this.option.hexEffectName, spawnedObjects[i].transform.position, Quaternion.identity) as GameObject;					
					this.ChangeEffectScale(tGameObject);//이펙트 크기 조절
				}
			}			
			if(spawnedObjects[i])
			{
                spawnedObjects[i].AllCleardisableObjectMap();
            }    

			if (spawnedObjects[i].sheepFSM)
			{ // Change Effect Destroy
				Destroy(spawnedObjects[i].sheepFSM.gameObject);
			}
			Destroy(spawnedObjects[i].gameObject);
		}
		
		spawnedObjects.Clear();			
	}
    #endregion
    #region _override
    /// <summary>
    /// Spawns the floating number from the pool when one exists. The "+" text is played only for a
    /// positive addHP.
    /// </summary>
    public override void AddHPEffect(int addHP)
	{
		if (gHGlobal == null || gHGlobal.visiblEffect)
		{
			GameObject tObject = BundleManager.Load(attackedText, typeof(GameObject)) as GameObject;
            GameObject inst;
            if (spawnPool != null)
            {
                inst = spawnPool.Spawn(tObject);
            }
            else
            {
                inst = TG.Instantiate(tObject) as GameObject;
            }
			if (inst == null)
			{
				Debug.LogWarning("inst is null");
				return;
			}
			inst.transform.position = transform.position;
			UINumberLabel cs_label = inst.gameObject.GetComponent<UINumberLabel>();
			if (addHP > 0)
			{
				cs_label.PlayChildAnimation("+" + addHP, Color.green);
			}
		}
	}
	#endregion _override
	#region _static
	/// <summary>
	/// 몬스터의 공격력을 계산.
	/// </summary>
	/// <param name="skillLevel">길드 연구에 있는 몬스터 강화 스킬(멤버 monsterSkillLevel)</param>
	public static float SetAttackDamege(GlobalData.MonsterAttribute monsterAttribute, GlobalData.GuardianLevelAttribute guardianAttribute, int skillLevel = 1)
	{
		float totalDamage = 1.0f;
		totalDamage = monsterAttribute.LeagueAP * monsterAttribute.AttackLvWeight * guardianAttribute.AttackMount * monsterAttribute.GuardianSkillDamageRatio[0];

		if (totalDamage < 1.0f)
			totalDamage = 1.0f;

		return totalDamage + ((totalDamage * ((skillLevel - 1) * enchatRatio)));
	}

	/// <summary>
	/// Same shape as the attack formula without the damage ratio: LeagueHP 200, HPMaxMount 2 and
	/// HpLvWeight 1 give 400 at level 1.
	/// </summary>
	public static float SetHelperGuardianMaxHp(GlobalData.MonsterAttribute monsterAttribute, GlobalData.GuardianLevelAttribute guardianAttribute, int skillLevel = 1)
	{
		float value = monsterAttribute.LeagueHP * guardianAttribute.HPMaxMount * monsterAttribute.HpLvWeight;

		if (value < 1.0f)
			value = 1.0f;

		return value + ((value * ((skillLevel - 1) * enchatRatio)));
	}
    #endregion
    protected override bool BeginAttackTartet()
    {
        //현재 사용 중인 스킬은 막음. 이외는 끊김
        if (CurrentAttack == activeSkill)
        {
			return false;			
        }
        return true;
    }
    /// <summary>
    /// A monster that is a dummy, has its collider off or is stunned keeps its current state
    /// instead of moving toward an attack position.
    /// </summary>
    protected override void EndLockAttackTarget()
	{
		if (CanUseSkillAndAction() == false)
		{
			return;
		}
        NetworkValueCheckFsm = MoveToAttackAblePosition;
    }

	/// <summary>
	/// The collider check also blocks monsters made untargetable by transformation or by the
	/// untouchable summon case.
	/// </summary>
	internal bool CanUseSkillAndAction()
	{
		if (IsDummy())
			return false;

		if (GetComponent<Collider>().enabled == false)
			return false;

		if (Time.time < stunEndTime)
			return false;

		return true;
    }
    /// <summary>
    /// value is a fraction of max health: 0.05 with HpMax 2000 recovers 100.
    /// </summary>
    public override void HpRecoveryOnOwnerAttackEvent(float value)
    {
        this.RecoveryHP(HpMax * value);
    }

	/// <summary>
	/// The getter applies the buff and the setter stores only the base: base 3 with buff 1.5 reads
	/// 4.5.
	/// </summary>
	protected override float NormalMoveSpeed
	{
		get {
			return (normalMoveSpeed * buffMoveSpeed);
		}
		set {
			normalMoveSpeed = value;
		}
	}

	public long OriginalNetworkID
	{
		get { return originalNetworkID; }
		private set
		{
			if (value >= 1000000000L)
				return;

            originalNetworkID = value;
		}
	}

	/// <summary>
	/// Navigation speed is updated only when an agent exists, but the run animation speed is always
	/// scaled.
	/// </summary>
	public override void SetBuffMoveSpeed(float moveSpeed)
	{
		buffMoveSpeed = moveSpeed;
		if(navMeshAgent)
			SetNavSpeed = NormalMoveSpeed;		
		
		SetAnimationSpeed(buffMoveSpeed, AniKind.monster_run);
	}


	/// <summary>
	/// Falls back to the plain idle clip when the model has no defense idle clip.
	/// </summary>
	public void Play_IdleAnimation()
	{
		if (m_bip.GetComponent<Animation>().GetClip(AniKind.monster_defenseIdle) != null)
		{
			PlayAnimation(AniKind.monster_defenseIdle);
		}
		else
		{
			PlayAnimation(AniKind.idle);
		}
    }

	#region Parameter
	/// <summary>
	/// Resets the factors to neutral, then applies this guardian's parameter entry only when the
	/// current mode's place flag is 1: type 0 scales attack, type 1 scales health and type 2 cuts
	/// the cooldown. The factors multiply the current values, so a second call applies them again.
	/// </summary>
	public void Check_Parameter_Change()
	{
		Parameter_Atkfloat = 1.0f;
		Parameter_Hpfloat = 1.0f;
		// The cooldown factor starts at 0, so the cooldown on the last line does not change unless
		// type 2 sets it to m_Value percent: 20 cuts it by a fifth.
		Parameter_CDfloat = 0f;

		//가디언 패러미터
		if (GHGlobal.GuardianParameterListMap.ContainsKey(GuardianID))
		{
			// The entry must also carry the same guardian ID as its key.
			if (GHGlobal.GuardianParameterListMap[GuardianID].m_GuardianID == GuardianID)
			{
                switch (GHGlobal.GuardianParameterListMap[GuardianID].m_Type)
				{
				case 0:
                {
						bool _boo = false;
						if ((StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceInfiniteWar ==1) ||
					(StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceMonsterArena == 1) ||
					(StagePropertie.IsStageOrStageRaid && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceStage == 1) ||
					(StagePropertie.GameMode == GHGlobal.GameMode.BossRaid && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceBossRaid == 1))
						{
							_boo = true;
						}

						if (_boo)
							Parameter_Atkfloat = Parameter_Atkfloat * GHGlobal.GuardianParameterListMap[GuardianID].m_Value;
				}
				break;
                    
				case 2:
                    {
						bool _boo = false;
						if ((StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceInfiniteWar == 1) ||
					(StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceMonsterArena == 1) ||
					(StagePropertie.IsStageOrStageRaid && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceStage == 1) ||
					(StagePropertie.GameMode == GHGlobal.GameMode.BossRaid && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceBossRaid == 1))
						{
							_boo = true;
						}

						if (_boo)
							Parameter_CDfloat = GHGlobal.GuardianParameterListMap[GuardianID].m_Value * 0.01f;
				}
				break;
					
				case 1:
					{
						bool _boo = false;
						if ((StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceInfiniteWar == 1) ||
					(StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceMonsterArena == 1) ||
					(StagePropertie.IsStageOrStageRaid && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceStage == 1) ||
					(StagePropertie.GameMode == GHGlobal.GameMode.BossRaid && GHGlobal.GuardianParameterListMap[GuardianID].m_PlaceBossRaid == 1))
						{
							_boo = true;
						}

						if (_boo)
							Parameter_Hpfloat = Parameter_Hpfloat * GHGlobal.GuardianParameterListMap[GuardianID].m_Value;
					}
					break;				
				}
			}
		}

		attackDamage = (ObscuredFloat)((float)attackDamage * Parameter_Atkfloat);

		hpMax = (ObscuredFloat)((float)hpMax * Parameter_Hpfloat);
		HitPoint = (ObscuredFloat)((float)HitPoint * Parameter_Hpfloat);
		// Health is scaled twice: 1000 with a type 1 value of 1.2 and a StartHPRate of 50 becomes
		// 1200 and then 600, while the max stays 1200.
		HitPoint = (ObscuredFloat)((float)HitPoint * (StartHPRate * 0.01f));
		SetHP((float)HitPoint);
		activeSkill.coolTime = activeSkill.coolTime - (activeSkill.coolTime * Parameter_CDfloat);
	}
	#endregion Parameter
	#region UserGuardian
	/// <summary>
	/// userGuardians is static, so every instance shares one list. The add callback runs after the
	/// guardian is in the list.
	/// </summary>
	public static void AddUserGuardian(MonsterFSM monsterFsm)
	{
		userGuardians.Add(monsterFsm);
        if (addUserGuardianCallBack != null)
		{
			addUserGuardianCallBack(monsterFsm);
		}
	}

	/// <summary>
	/// The remove callback runs even when the guardian was not in the list.
	/// </summary>
	public static void RemoveUserGuardian(MonsterFSM monsterFsm)
	{
		userGuardians.Remove(monsterFsm);

		if (removeUserGuardianCallBack != null)
		{
			removeUserGuardianCallBack(monsterFsm);
		}
	}
	/// <summary>
	/// Entries are destroyed but stay in the list. Destroyed Unity objects then compare equal to
	/// null, which the null checks in the other loops rely on.
	/// </summary>
	public static void DestroyAllUserGuardian()
	{
		for (int i = 0; i < userGuardians.Count; i++)
		{
			if (userGuardians[i] != null)
			{
                userGuardians[i].StopAllCoroutines();

				if(userGuardians[i].sheepFSM)
				{ // Change Effect Destroy
					Destroy(userGuardians[i].sheepFSM.gameObject);
				}

				Destroy(userGuardians[i].gameObject);
            }
		}
	}

	/// <summary>
	/// Destroyed or missing guardians are skipped with a debug warning. FreeFight restarts the main
	/// state machine with StateChange cleared and stopNextFsm set, and other stances change
	/// nothing.
	/// </summary>
	internal static void ChangeUserGuardianStance(MonsterStanceType monsterStanceType)
	{
		for (int i = 0; i < userGuardians.Count; i++)
		{
            if (userGuardians[i] == null || userGuardians[i].gameObject.Equals(null))

            {
				if (GHGlobal.ShowDebugLog)
				{
					Debug.LogWarning(userGuardians[i]);
					if (userGuardians[i])
					{
						Debug.LogWarning(userGuardians[i].gameObject);
					}					
				}				
                continue;
            }
				

			switch (monsterStanceType)
			{
			case MonsterStanceType.FollowPlayer:
				userGuardians[i].SetFollowPlayerStance();
				break;
			case MonsterStanceType.FreeFight:
				userGuardians[i].StateChange = false;
				userGuardians[i].stopNextFsm = true;
				userGuardians[i].MainFSM();
				break;
			}
		}
	}
    #endregion UserGuardian
    #region AUTO
    /// <summary>
    /// Falls back to the selected player when no owner is set.
    /// </summary>
    private void OwnerNullCheck()
    {
        if (OwnerPlayer == null)
        {
            SetOwnerPlayer(Player.SelectPlayer);
        }
    }
    /// <summary>
    /// Checked in order and only allies can return true. Tutorial, arena, manual control, the
    /// excluded auto modes, transformed monsters and the dead-and-alive case without its skill flag
    /// all refuse.
    /// </summary>
    public bool IsUseActiveFromAutomode() 
	{
		if (TutorialProcess.instance != null)
			return false;

		if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
			return false;

		if (GHGlobal.AutoControlMode == false)
			return false;

		//Option StageOption에서 사용하는 자동 프로퍼티
		if (Player.GetisAutoAddedFunction() == StageOption.SelectAutoMode.Hunter || Player.GetisAutoAddedFunction() == 0)
			return false;

		if (isPolymorph)
			return false;

		if (deadANDAlive)
		{
			if (daadAndAliveAbleSkill == false)
				return false; //귀혼몹 스킬 ON 발동여부( Y면 죽을때 발동 N이면 안함)
		}

		if (isAlly) //플레이어 가디언
		{
			if (MatchAttackMonster == null)
				return false;

			if (MatchAttackMonster.CanActiveCoolTime() == false)
				return false;

			//체력회복 소환몹이면 체력 30% 이하일 때 사용
			if (activeSkill.nextFsm == FsmState.HP_Recovery)
			{
				// In stage-type modes the owner's helper guardians are checked. A helper at 250 of
				// 1000 (0.25) triggers it. The owner's rate is tested only for a non-null helper,
				// so with no helpers this returns false.
				switch (StagePropertie.GameMode)
				{
				case GHGlobal.GameMode.Stage:
				case GHGlobal.GameMode.InfiniteWar:
				case GHGlobal.GameMode.StageRaid:
				case GHGlobal.GameMode.StageRaidBoss:
				{
					//자신의 체력이 30% 이하이면 true을 반환하여 체력 회복 몬스터를 소환하도록 유도함
					for (int i = 0; i < OwnerPlayer.helperGuardians.Length; i++)
					{
						if (OwnerPlayer.helperGuardians[i] != null)
						{
							float helperGuardianHpRate = (float)OwnerPlayer.helperGuardians[i].hitPoint / (float)OwnerPlayer.helperGuardians[i].hpMax;
							float ownerPlayerHpRate = (float)OwnerPlayer.HitPoint / OwnerPlayer.HpMax;
							if (helperGuardianHpRate < 0.3f || ownerPlayerHpRate < 0.3f)
								return true;
						}
					}
				}
				break;
                case GHGlobal.GameMode.BossRaid:
                case GHGlobal.GameMode.WindowDungeon:
                {
						// These modes use the shared user-guardian list instead. The owner's rate
						// counts as 1 when there is no owner.
						for (int i = 0; i < userGuardians.Count; i++)
						{
							if (userGuardians[i] != null)
							{
								float helperGuardianHpRate = (float)userGuardians[i].HitPoint / (float)userGuardians[i].hpMax;
								float ownerPlayerHpRate = 1;
								if (OwnerPlayer != null)
									ownerPlayerHpRate = (float)OwnerPlayer.HitPoint / OwnerPlayer.HpMax;

								if (helperGuardianHpRate < 0.3f || ownerPlayerHpRate < 0.3f)
									return true;
							}
						}
					}
						break;
				}
			}
			else //아니면 공격 몬스터로 간주
			{
				// For a non-normal target any roll below 80 returns true, and higher rolls also
				// fail the second test. A normal target at 70% health returns true on a roll of 15
				// and false on 40.
				int randomMin = 0;
				int randomMax = 100;
				int randomValue = GetRandomRange(randomMin, randomMax);

                int baseProp = 80; //기본 확률 80%로 정함
                int otherProp = 20; // 레어이상 80%, 로우(일반) 20%

                if (AttackTarget != null)
				{
					MonsterFSM tMonsterFsm = AttackTarget.GetComponent<MonsterFSM>();
					if (tMonsterFsm != null)
					{
                        if (tMonsterFsm.monsterAttribute != null)
                        {
                            if (tMonsterFsm.monsterAttribute.GradeType != Server.MonsterGradeType.Normal)
                            {
                                if (randomValue >= 0 && randomValue < baseProp)
                                {
                                    return true; // 레어몹은 80% 확률로 스킬 발동 
                                }
                            }

                            //체력 50% 이상 일 때
                            float tGetMonsterHpRate = (float)tMonsterFsm.HitPoint / (float)tMonsterFsm.hpMax;


                            if (randomValue >= 0 && randomValue < otherProp)
                            {
                                if (tGetMonsterHpRate > 0.5f)
                                {
                                    return true; // 일반각성은 50%이상일 때 20% 확률
                                }
                            }
                        }
                      
                    }
				}

			}
		}

		return false;
	}
	#endregion ~AUTO

	/// <summary>
	/// Fills all three skill slots with new objects on each call, replacing earlier values. Slot 0
	/// is where SpawnObjectSkill reads its copy count.
	/// </summary>
	internal void SetNextFSMfromString()
	{
		if (guardianSkillAttribute != null)
		{           
			skill1NextFSM = (FsmState)guardianSkillAttribute.NextFsm;
			skill2NextFSM = (FsmState)guardianSkillAttribute.skill2NextFsm;
			skill3NextFSM = (FsmState)guardianSkillAttribute.skill3NextFsm;

			//쿨타임 동안 적용할 능력치가 많아서, 중간에서 세팅해서 여기서 새로 세팅하지 않는다.
			tempSkillAttribute[0] = new TempSkillAttrtbute();
			tempSkillAttribute[0].ContinueTime = guardianSkillAttribute.ContinueTime;
			tempSkillAttribute[0].Value1 = guardianSkillAttribute.Value1;
			tempSkillAttribute[0].Value2 = guardianSkillAttribute.Value2;
			tempSkillAttribute[0].Value3 = guardianSkillAttribute.Value3;
			tempSkillAttribute[0].Value4 = guardianSkillAttribute.Value4;

			//추가 스킬 쿨타임 동안 적용할 능력치가 많아서, 중간에서 세팅해서 여기서 새로 세팅하지 않는다.
			tempSkillAttribute[1] = new TempSkillAttrtbute();
			tempSkillAttribute[1].ContinueTime = guardianSkillAttribute.skill2ContinueTime;
			tempSkillAttribute[1].Value1 = guardianSkillAttribute.skill2Value1;
			tempSkillAttribute[1].Value2 = guardianSkillAttribute.skill2Value2;
			tempSkillAttribute[1].Value3 = guardianSkillAttribute.skill2Value3;
			tempSkillAttribute[1].Value4 = guardianSkillAttribute.skill2Value4;

			//추가 스킬 쿨타임 동안 적용할 능력치가 많아서, 중간에서 세팅해서 여기서 새로 세팅하지 않는다.
			tempSkillAttribute[2] = new TempSkillAttrtbute();
			tempSkillAttribute[2].ContinueTime = guardianSkillAttribute.skill3ContinueTime;
			tempSkillAttribute[2].Value1 = guardianSkillAttribute.skill3Value1;
			tempSkillAttribute[2].Value2 = guardianSkillAttribute.skill3Value2;
			tempSkillAttribute[2].Value3 = guardianSkillAttribute.skill3Value3;
			tempSkillAttribute[2].Value4 = guardianSkillAttribute.skill3Value4;
		}
	}
}
