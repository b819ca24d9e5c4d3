/*
 * Carries out several monster skills inside the MonsterFSM state machine: reviving dead guardians,
 * clearing buffs, turning a monster into another monster for a while, applying timed state buffs
 * or debuffs, and spawning a damaging effect when a monster is destroyed. Each skill reads its
 * numbers from a tempSkillAttribute slot and usually waits a configured delay before acting.
 * Revival and polymorph both build a fresh guardian through GHStage.LoadAttackGuardian and move it
 * with its NavMeshAgent briefly off. They then patch the roster list or link fields that other
 * code reads. Longer work is started on BundleManager.instance or GHGlobal.instance, so it runs
 * apart from this monster's own coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class MonsterFSM : AnimateEnemy
{	
    /// <summary>
    /// Revives dead guardians after a delay. Value1 is the fraction of HpMax the revived guardian
    /// starts with, and ContinueTime is the delay in seconds. Value2 is the mode: 2 ends every game
    /// mode before anything happens, and in MonsterArena and BossRaid 0 revives one guardian while
    /// 1 revives every dead one. A revive never brings the old object back. It loads a new guardian
    /// from the dead one's ID, levels and cGuardianInfo and swaps it into the roster slot. GuildWar
    /// and game modes not listed in the switch revive nothing.
    /// </summary>
    IEnumerator Revive_Guardian_Skill(int _skillNumber)
    {
       
        float HPpercent = tempSkillAttribute[_skillNumber].Value1;
        float RevType = tempSkillAttribute[_skillNumber].Value2;
        float skillDelayTime = tempSkillAttribute[_skillNumber].ContinueTime;
        yield return new WaitForSeconds(skillDelayTime);
        // This check runs after the delay, so a skill with Value2 of 2 still waits its full
        // ContinueTime before ending.
        if (RevType == 2) yield break;
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
            case GHGlobal.GameMode.InfiniteWar:
            case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                {
					
                    // In these modes the target is the first of the owner player's helper
                    // guardians that is not this monster, whatever Value2 holds.
                    MonsterFSM TempMFsm = new MonsterFSM();
                    for (int i = 0; i < OwnerPlayer.helperGuardians.Length; i++)
                    {
                        if (OwnerPlayer.helperGuardians[i] != this)
                        {
                            TempMFsm = OwnerPlayer.helperGuardians[i];
                            break;
                        }
                    }
					
                    // Revival needs the companion to be dead and its MatchAttackMonster to report
                    // isReviveIcon as true; otherwise this case ends with no effect.
                    if (TempMFsm.IsDie() && TempMFsm.MatchAttackMonster.isReviveIcon() == true)
                    {
						
                        // The replacement is built from the dead guardian's ID, level, skill
                        // level, match slot and cGuardianInfo, so it returns as that guardian, not
                        // as a copy of this one.
                        MonsterFSM fsm = GHStage.LoadAttackGuardian(TempMFsm.GuardianID,
							(int)TempMFsm.guardianLevel, (int)TempMFsm.guardianSkillLevel,
                        TempMFsm.matchAttackMonster, false, true, TempMFsm.cGuardianInfo);
						fsm.isAlly = this.isAlly;
						NavMeshAgent fNavMesh = fsm.GetComponent<NavMeshAgent>();
						fsm.matchAttackMonster.SetGaurdianRevive();
						// The agent is switched off while the transform is moved and switched on
						// again afterwards, so the new guardian is placed at the owner player's
						// position instead of being held by the agent at its spawn point.
						fNavMesh.enabled = false;
						fsm.transform.position = OwnerPlayer.transform.position;
						fNavMesh.enabled = true;
                        // Writes the new guardian into the slot the search above picked, the first
                        // entry that is not this monster, so helperGuardians no longer points at
                        // the dead object.
                        for (int i = 0; i < OwnerPlayer.helperGuardians.Length; i++)
                        {
                            if (OwnerPlayer.helperGuardians[i] != this)
                            {
                                OwnerPlayer.helperGuardians[i] = fsm;
                                break;
                            }
                        }
                        // The effect bundle must finish loading before InstantiateObject is
                        // called. HP is set only after this wait, so until then the new guardian
                        // keeps whatever HP LoadAttackGuardian gave it.
                        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                        BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);

                        // Example: HpMax 2000 and Value1 0.25 give ReHP 500. SetHP applies it, and
                        // SetHitPointMeshFiilAmountChange is started so the HP bar catches up.
                        float ReHP = fsm.HpMax * HPpercent;

                        fsm.SetHP(ReHP);
                        StartCoroutine(fsm.SetHitPointMeshFiilAmountChange());
                    }
                    break;
                }
            case GHGlobal.GameMode.MonsterArena:
                // Arena revival works on this monster's own side: myGuardians when isAlly is true,
                // enemyGuardians otherwise.
                if (isAlly)
                {
                    if (RevType == 0)
                    {
                        if (matchModeManager.myGuardians.Count > 0)
                        {	// 최초 비교 대상
                            MonsterFSM Tempfsm;
                            if (matchModeManager.myGuardians[0] != null) Tempfsm = matchModeManager.myGuardians[0];
                            else Tempfsm = null;

                            // Chooses one dead guardian. While the candidate is alive, the first
                            // dead entry replaces it; once it is dead, any later dead entry of
                            // equal or higher guardianLevel replaces it. Example: [alive 5, dead
                            // 3, dead 7, dead 7] ends on index 3, because ties go to the later
                            // entry. If nobody is dead, the candidate stays alive and nothing is
                            // revived.
                            for (int i = 0; i < matchModeManager.myGuardians.Count; i++)
                            {
                                if (!Tempfsm.IsDie())
                                {
                                    if (matchModeManager.myGuardians[i].IsDie()) Tempfsm = matchModeManager.myGuardians[i];
                                }
                                else if (Tempfsm.IsDie() && matchModeManager.myGuardians[i].IsDie() && (int)Tempfsm.guardianLevel <= (int)matchModeManager.myGuardians[i].guardianLevel)
                                    Tempfsm = matchModeManager.myGuardians[i];
                            }
                            if (Tempfsm.IsDie())
                            {

                                MonsterFSM fsm = GHStage.LoadAttackGuardian(Tempfsm.GuardianID,
									(int)Tempfsm.guardianLevel, (int)Tempfsm.guardianSkillLevel,
                                Tempfsm.matchAttackMonster, false, true, Tempfsm.cGuardianInfo);
								fsm.isAlly = this.isAlly;
								NavMeshAgent fNavMesh = fsm.GetComponent<NavMeshAgent>();
								fsm.matchAttackMonster.SetGaurdianRevive();
								fNavMesh.enabled = false;
								// Unlike the Stage modes, the revived guardian appears at this
								// monster's position, not at the owner player's.
								fsm.transform.position = transform.position;
								fNavMesh.enabled = true;
                                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                                BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
								
                                // The roster slot is found again by matching a dead entry with the
                                // same GuardianID, not by reusing the chosen index. When two dead
                                // entries share an ID, the first of them is the one replaced.
                                for (int i = 0; i < matchModeManager.myGuardians.Capacity; i++)
                                {
                                    if (matchModeManager.myGuardians[i].IsDie() && matchModeManager.myGuardians[i].GuardianID == fsm.GuardianID)
                                    {
                                        matchModeManager.myGuardians[i] = fsm;
                                        break;
                                    }
                                }
                                float ReHP = fsm.HpMax * HPpercent;
								fsm.SetHP(ReHP);
								StartCoroutine(fsm.SetHitPointMeshFiilAmountChange());
                            }
                        }
                    }
                    else if (RevType == 1)
                    {
                        if (matchModeManager.myGuardians.Count > 0)
                        {
                            MonsterFSM Tempfsm;
                            if (matchModeManager.myGuardians[0] != null) Tempfsm = matchModeManager.myGuardians[0];
                            else Tempfsm = null;

                            // Revives every dead guardian in list order. Each revive waits for the
                            // effect bundle, and the yield at the end of every pass handles at
                            // most one entry per frame, so a roster of four takes at least four
                            // frames.
                            for (int i = 0; i < matchModeManager.myGuardians.Count; i++)
                            {
                                Tempfsm = matchModeManager.myGuardians[i];
                                if (Tempfsm.IsDie())
                                {

                                    MonsterFSM fsm = GHStage.LoadAttackGuardian(Tempfsm.GuardianID,
										(int)Tempfsm.guardianLevel, (int)Tempfsm.guardianSkillLevel,
                                     Tempfsm.matchAttackMonster, false, true, Tempfsm.cGuardianInfo);
									fsm.isAlly = this.isAlly;
									NavMeshAgent fNavMesh = fsm.GetComponent<NavMeshAgent>();
									fsm.matchAttackMonster.SetGaurdianRevive();
									fNavMesh.enabled = false;
									fsm.transform.position = transform.position;
									fNavMesh.enabled = true;
                                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                                    BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
									
                                    // Only an entry that is still dead and has this GuardianID is
                                    // replaced, so a guardian swapped in on an earlier pass is
                                    // never matched again.
                                    for (int j = 0; j < matchModeManager.myGuardians.Capacity; j++)
                                    {
                                        if (matchModeManager.myGuardians[j].IsDie() && matchModeManager.myGuardians[j].GuardianID == fsm.GuardianID)
                                        {
                                            matchModeManager.myGuardians[j] = fsm;
                                            break;
                                        }
                                    }
                                    float ReHP = fsm.HpMax * HPpercent;
									fsm.SetHP(ReHP);
									StartCoroutine(fsm.SetHitPointMeshFiilAmountChange());
									
                                }
                                yield return null;
                            }
                        }
                    }
                }
                else
                {
                    // The enemy side mirrors the ally logic over enemyGuardians.
                    if (RevType == 0)
                    {
                        if (matchModeManager.enemyGuardians.Count > 0)
                        {
                            MonsterFSM Tempfsm;
                            if (matchModeManager.enemyGuardians[0] != null) Tempfsm = matchModeManager.enemyGuardians[0];
                            else Tempfsm = null;

                            for (int i = 0; i < matchModeManager.enemyGuardians.Count; i++)
                            {
                                if (!Tempfsm.IsDie())
                                {
                                    if (matchModeManager.enemyGuardians[i].IsDie()) Tempfsm = matchModeManager.enemyGuardians[i];
                                }
                                else if (Tempfsm.IsDie() && matchModeManager.enemyGuardians[i].IsDie() && (int)Tempfsm.guardianLevel <= (int)matchModeManager.enemyGuardians[i].guardianLevel)
                                    Tempfsm = matchModeManager.enemyGuardians[i];
                            }
                            if (Tempfsm.IsDie())
                            {
                                // Same as the ally branch, except that LoadAttackGuardian gets
                                // false as its sixth argument.
                                MonsterFSM fsm = GHStage.LoadAttackGuardian(Tempfsm.GuardianID,
									(int)Tempfsm.guardianLevel, (int)Tempfsm.guardianSkillLevel,
                                Tempfsm.matchAttackMonster, false, false, Tempfsm.cGuardianInfo);
								fsm.isAlly = this.isAlly;
								NavMeshAgent fNavMesh = fsm.GetComponent<NavMeshAgent>();
								fsm.matchAttackMonster.SetGaurdianRevive();
								fNavMesh.enabled = false;
								fsm.transform.position = transform.position;
								fNavMesh.enabled = true;
                                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                                BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
								
                                for (int i = 0; i < matchModeManager.enemyGuardians.Capacity; i++)
                                {
                                    if (matchModeManager.enemyGuardians[i].IsDie() && matchModeManager.enemyGuardians[i].GuardianID == fsm.GuardianID)
                                    {
                                        matchModeManager.enemyGuardians[i] = fsm;
                                        break;
                                    }
                                }
                                float ReHP = fsm.HpMax * HPpercent;
                                
								fsm.SetHP(ReHP);
								 StartCoroutine(fsm.SetHitPointMeshFiilAmountChange());
								
                            }
                        }
                    }
                    else if (RevType == 1)
                    {
                        if (matchModeManager.enemyGuardians.Count > 0)
                        {
                            MonsterFSM Tempfsm;
                            if (matchModeManager.enemyGuardians[0] != null) Tempfsm = matchModeManager.enemyGuardians[0];
                            else Tempfsm = null;

                            for (int i = 0; i < matchModeManager.enemyGuardians.Count; i++)
                            {
                                Tempfsm = matchModeManager.enemyGuardians[i];
                                if (Tempfsm.IsDie())
                                {
                                    MonsterFSM fsm = GHStage.LoadAttackGuardian(Tempfsm.GuardianID,
										(int)Tempfsm.guardianLevel, (int)Tempfsm.guardianSkillLevel,
                                    Tempfsm.matchAttackMonster, false, false, Tempfsm.cGuardianInfo);
									fsm.isAlly = this.isAlly;
									NavMeshAgent fNavMesh = fsm.GetComponent<NavMeshAgent>();
									fsm.matchAttackMonster.SetGaurdianRevive();
									fNavMesh.enabled = false;
									fsm.transform.position = transform.position;
									fNavMesh.enabled = true;
                                    yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                                    BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
                                    
                                    for (int j = 0; j < matchModeManager.enemyGuardians.Capacity; j++)
                                    {
                                        if (matchModeManager.enemyGuardians[j].IsDie() && matchModeManager.enemyGuardians[j].GuardianID == fsm.GuardianID)
                                        {
                                            matchModeManager.enemyGuardians[j] = fsm;
                                            break;
                                        }
                                    }
                                    float ReHP = fsm.HpMax * HPpercent;
									fsm.SetHP(ReHP);
									StartCoroutine(fsm.SetHitPointMeshFiilAmountChange());
									
                                }
                                yield return null;
                            }
                        }
                    }
                }
                break;
            // BossRaid uses the static MonsterFSM.userGuardians list shared by all instances,
            // whatever this monster's side is, and passes false as the sixth LoadAttackGuardian
            // argument in both branches.
            case GHGlobal.GameMode.BossRaid:
                if (RevType == 0)
                {
                    if (MonsterFSM.userGuardians.Count > 0)
                    {
                        MonsterFSM Tempfsm;
                        if (MonsterFSM.userGuardians[0] != null) Tempfsm = MonsterFSM.userGuardians[0];
                        else Tempfsm = null;

                        for (int i = 0; i < MonsterFSM.userGuardians.Count; i++)
                        {
                            if (!Tempfsm.IsDie())
                            {
                                if (MonsterFSM.userGuardians[i].IsDie()) Tempfsm = MonsterFSM.userGuardians[i];
                            }
                            else if (Tempfsm.IsDie() && MonsterFSM.userGuardians[i].IsDie() && (int)Tempfsm.guardianLevel <= (int)MonsterFSM.userGuardians[i].guardianLevel)
                                Tempfsm = MonsterFSM.userGuardians[i];
                        }
                        if (Tempfsm.IsDie())
                        {
                            MonsterFSM fsm = GHStage.LoadAttackGuardian(Tempfsm.GuardianID,
								(int)Tempfsm.guardianLevel, (int)Tempfsm.guardianSkillLevel,
                            Tempfsm.matchAttackMonster, false, false, Tempfsm.cGuardianInfo);

							fsm.isAlly = this.isAlly;
							NavMeshAgent fNavMesh = fsm.GetComponent<NavMeshAgent>();
							fsm.matchAttackMonster.SetGaurdianRevive();
							fNavMesh.enabled = false;
							fsm.transform.position = transform.position;
							fNavMesh.enabled = true;
                            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                            BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
							
                            for (int i = 0; i < MonsterFSM.userGuardians.Capacity; i++)
                            {
                                if (MonsterFSM.userGuardians[i].IsDie() && MonsterFSM.userGuardians[i].GuardianID == fsm.GuardianID)
                                {
                                    MonsterFSM.userGuardians[i] = fsm;
                                    break;
                                }
                            }
                            float ReHP = fsm.HpMax * HPpercent;
                            
							fsm.SetHP(ReHP);
							 StartCoroutine(fsm.SetHitPointMeshFiilAmountChange());
                        }
                    }
                }
                else if (RevType == 1)
                {
                    if (MonsterFSM.userGuardians.Count > 0)
                    {
                        MonsterFSM Tempfsm;
                        if (MonsterFSM.userGuardians[0] != null) Tempfsm = MonsterFSM.userGuardians[0];
                        else Tempfsm = null;

                        for (int i = 0; i < MonsterFSM.userGuardians.Count; i++)
                        {
                            // Null roster entries are skipped here before the dead check.
                            if (MonsterFSM.userGuardians[i] == null) continue;
                            Tempfsm = MonsterFSM.userGuardians[i];
                            if (Tempfsm.IsDie())
                            {
                                MonsterFSM fsm = GHStage.LoadAttackGuardian(Tempfsm.GuardianID,
									(int)Tempfsm.guardianLevel, (int)Tempfsm.guardianSkillLevel,
                                Tempfsm.matchAttackMonster, false, false, Tempfsm.cGuardianInfo);
								fsm.isAlly = this.isAlly;
								NavMeshAgent fNavMesh = fsm.GetComponent<NavMeshAgent>();
								fsm.matchAttackMonster.SetGaurdianRevive();
								fNavMesh.enabled = false;
								fsm.transform.position = transform.position;
								fNavMesh.enabled = true;
                                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("ReviveEffect"));
                                BundleManager.InstantiateObject("ReviveEffect", transform.position, Quaternion.identity);
								
                                for (int j = 0; j < MonsterFSM.userGuardians.Capacity; j++)
                                {
                                    if (MonsterFSM.userGuardians[j].IsDie() && MonsterFSM.userGuardians[j].GuardianID == fsm.GuardianID)
                                    {
                                        MonsterFSM.userGuardians[j] = fsm;
                                        break;
                                    }
                                }
                                float ReHP = fsm.HpMax * HPpercent;
                                
								fsm.SetHP(ReHP);
								 StartCoroutine(fsm.SetHitPointMeshFiilAmountChange());
                            }
                            yield return null;
                        }
                    }
                }
                break;
            // GuildWar has no revive behaviour; the delay above still runs before the skill ends.
            case GHGlobal.GameMode.GuildWar:
                break;
        }
    }

    /// <summary>
    /// Hands EndAllofNiceBuff to PlayFnAllofAttackable together with the inverse of this monster's
    /// isAlly.
    /// </summary>
    void Buff_Erase(int _skillNumber)
    {
        PlayFnAllofAttackable(!isAlly, EndAllofNiceBuff);
    }
	
	/// <summary>
	/// Turns this monster into another monster for a while. Skill slot 0 supplies Value4 as the
	/// start delay, ContinueTime as the duration and Value2 as the monsterAttributeMap key of the
	/// new form. A second guardian object plays the form while this one stays hidden, follows it
	/// and keeps the real HP. When time runs out, this monster dies, or the form object is gone,
	/// everything hidden is restored and the form is destroyed.
	/// </summary>
	protected IEnumerator PolymorphSkill()
	{
        
        yield return new WaitForSeconds(tempSkillAttribute[0].Value4);
        // polyTime is set after the delay, so ContinueTime counts from the moment the change
        // begins. Example: Value4 1 and ContinueTime 8, called at time 10, give polyTime 19.
        polyTime = tempSkillAttribute[0].ContinueTime + Time.time;

		int changeMonsterID = (int)tempSkillAttribute[0].Value2;
		
		// The spawn position is captured before the bundle load, so the form appears where this
		// monster stood when the change began.
		Vector3 polymorphSpawnPosition = transform.position;
		
        // This monster is taken off the navmesh, made non-collidable and stripped of its
        // particles, skill sprite and selection mark, so only the form is seen. Each of these is
        // undone in the restore block after the timed loop.
        navMeshAgent.enabled = false;
		ischangeAppearnce = true;
		
		GetComponent<Collider>().enabled = false;
		if (particleSystemList.Count > 0)
		{
			for (int i = 0; i < particleSystemList.Count; i++)
			{
				particleSystemList[i].gameObject.SetActive(false);
			}
		}
		
		if (this.MatchAttackMonster != null)
		{
			this.MatchAttackMonster.SetSkillSprite(false);
		}
		
		//머리위의 마크를 지운다.
		if (selectmark)
		{
			selectmark.gameObject.SetActive(false);
    	}
		 
		GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[changeMonsterID];
		
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(monsterAttribute.PrefabName));
		
		// HP can reach zero while the bundle loads. In that case the change is dropped and
		// BeginDie runs instead.
		if (HitPoint <= 0)
		{
			BeginDie();
			yield break;
		}
		
		//fmonsterFsm초기화.
		MonsterFSM fmonsterFsm = GHStage.LoadAttackGuardian(monsterAttribute.guardianId, (int)guardianLevel, (int)guardianSkillLevel, null, false, isAlly, cGuardianInfo, (MessageVector3)polymorphSpawnPosition);
		
		// The form links back to this monster through sheepOriginalMonster and is flagged
		// isPolymorph, isDontMez and immunity. This monster gets isDontMez and immunity too, and
		// both are cleared on restore.
		fmonsterFsm.sheepOriginalMonster = this;
		fmonsterFsm.isDontMez = true;
		fmonsterFsm.immunity = true;
		fmonsterFsm.isPolymorph = true;
		fmonsterFsm.isAlly = this.isAlly;
		
		//사신 회전 추가
		fmonsterFsm.transform.rotation = transform.rotation;
        isDontMez = true;
        immunity = true;
		
		// sheepFSM links this monster to its form while the change lasts; it is set back to null
		// on restore. In network game modes the form also gets an ID from GetPolyMorphNetworkID.
		sheepFSM = fmonsterFsm;
        if (PartyPlayManager.IsNetworkGameMode) fmonsterFsm.NetworkID = GetPolyMorphNetworkID();

		// 가디언 초기화
		if (this.cGuardianInfo != null) fmonsterFsm.SetcGuardianInfo(this.cGuardianInfo);
		
		// 생성한 메모리개체가 로드될때까지 대기
        fmonsterFsm.GetComponent<Collider>().enabled = false;
        fmonsterFsm.state = State.NotAttackedable;
		// Polls each frame until the form sets isOnStarted; InitSheepAttribute is called only
		// after that.
		while (fmonsterFsm.isOnStarted == false){
			yield return null;
		}
		
		fmonsterFsm.InitSheepAttribute(this);
		
		// The collider and NotAttackedable state are applied again after the start wait and
		// InitSheepAttribute, so they are the values in force once the form is initialised.
		fmonsterFsm.GetComponent<Collider>().enabled = false;
		fmonsterFsm.state = State.NotAttackedable;
		
		// 초상화 이미지를 바꾼다.
		if (this.MatchAttackMonster != null)
		{
			// Icon loads run on BundleManager.instance, so they keep going even if this monster's
			// GameObject is disabled or destroyed. The texture load itself is not awaited.
			yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GlobalData.instance.monsterAttributeMap[changeMonsterID].IconIndex));
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.MatchAttackMonster.guardianIcon, GlobalData.instance.monsterAttributeMap[changeMonsterID].IconIndex, StagePropertie.AlphaTest, false));
		}
		
		fmonsterFsm.UseActiveSkill();
		
		// The form's mesh and particles are switched on only after this wait of about 0.1 seconds,
		// which follows UseActiveSkill.
		meshRenderer.enabled = false;
        float _activeWaitTime = Time.time + 0.1f;
        while (_activeWaitTime > Time.time)
        {
            yield return null;
        }
		
		// In BossRaid the form joins the shared userGuardians list, so code that reads that roster
		// sees it.
		if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid) MonsterFSM.userGuardians.Add(fmonsterFsm);
		
		fmonsterFsm.meshRenderer.enabled = true;
		
		if (fmonsterFsm.particleSystemList.Count > 0)
		{
			for (int i = 0; i < fmonsterFsm.particleSystemList.Count; i++)
			{
				fmonsterFsm.particleSystemList[i].gameObject.SetActive(true);
			}
		}
		
		// This monster's collider is turned back on while the monster stays hidden; the form keeps
		// its collider off.
		GetComponent<Collider>().enabled = true;
		
		if (Player.SelectPlayer != null) fmonsterFsm.SetOwnerPlayer(Player.SelectPlayer, false);
		
		
		// StateChange is cleared before MainFSM starts the form's own state machine.
		fmonsterFsm.StateChange = false;
		fmonsterFsm.MainFSM();

		// 양의 시간동안만 유지
        while (polyTime > Time.time && state != State.Die)
        {

            // The loop ends early if the form has been destroyed (Unity's null check) or this
            // monster's HP hits zero. Otherwise it keeps the hidden original on the form's
            // position and overwrites the form's HitPoint with the original's every frame, so this
            // monster's HP is the one that counts.
            if (fmonsterFsm == null) break;
            if (HitPoint <= 0) break;

			transform.position = fmonsterFsm.transform.position;
            fmonsterFsm.HitPoint = this.HitPoint;
            
			yield return null;
		}

		
		if(this.MatchAttackMonster != null)
		{
			// Restores the portrait to the icon of this monster's own monsterID before the rest of
			// the state is rolled back.
			yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(GlobalData.instance.monsterAttributeMap[monsterID].IconIndex));
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.MatchAttackMonster.guardianIcon, GlobalData.instance.monsterAttributeMap[monsterID].IconIndex, StagePropertie.AlphaTest, false));
		}

		//양의 Unload이펙트
		BundleManager.InstantiateObject("CarsteinMorph", transform.position, transform.rotation);

		
		// Every flag changed at the start is reversed here. The form is hidden and taken off the
		// navmesh at once, ahead of its deactivation and destroy below.
		meshRenderer.enabled = true;
        navMeshAgent.enabled = true;
        isDontMez = false;
        immunity = false;
		sheepFSM = null;
		
		if (fmonsterFsm != null)
		{	
			fmonsterFsm.navMeshAgent.enabled = false;
			fmonsterFsm.meshRenderer.enabled = false;
		}
		
		if (particleSystemList.Count > 0)
		{
			for (int i = 0; i < particleSystemList.Count; i++)
			{
				particleSystemList[i].gameObject.SetActive(true);
			}
		}
		
		if (this.MatchAttackMonster != null)
		{
			this.MatchAttackMonster.SetSkillSprite(true);
		}
		
		//머리위의 마크를 다시 나타나게함.
		if (selectmark)
		{
			selectmark.gameObject.SetActive(true);
    	}
		ischangeAppearnce = false;
		
		// If the original died during the change, BeginDie runs and the portrait is reloaded grey
		// with GrayWithAlpha; otherwise MainFSM restarts this monster's state machine.
		if (HitPoint <= 0)
		{
			BeginDie();
			if(this.MatchAttackMonster != null)
			{
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.MatchAttackMonster.guardianIcon, GlobalData.instance.monsterAttributeMap[monsterID].IconIndex, StagePropertie.GrayWithAlpha, false));
			}
		}
		else  MainFSM();
		// Unity's bool conversion skips a form that is already destroyed. A live form is
		// deactivated at once and destroyed one second later.
		if(fmonsterFsm)
		{
			fmonsterFsm.gameObject.SetActive(false);
        	Destroy(fmonsterFsm.gameObject, 1f);
		}
            
	}

	/// <summary>
	/// Does nothing when destroyEffectName is null or empty. The coroutine runs on
	/// BundleManager.instance rather than on this monster, so it still completes if this monster is
	/// destroyed during the bundle load. When _ownerFSM is given, it becomes the owner of any
	/// projectiles in the effect.
	/// </summary>
	void InstantiateDestroyEffect(MonsterFSM _ownerFSM = null)
	{
		if (!string.IsNullOrEmpty(destroyEffectName))
		{	
			BundleManager.instance.StartCoroutine(InstantiateDestroyEffectCo(destroyEffectName, _ownerFSM));
		}
	}
	
	private IEnumerator InstantiateDestroyEffectCo(string destroyEffectName, MonsterFSM _ownerFSM)
	{
		// Position and scale are copied before the first yield because this monster may be gone by
		// the time the bundle is ready.
		Vector3 effectPosition = transform.position;
		Vector3 effectScale = transform.localScale;
		yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(destroyEffectName));
		Object obj = BundleManager.Load(destroyEffectName, typeof(GameObject));
		// If the bundle has no such asset, no effect is spawned.
		if (obj == null) yield break;
		GameObject effectObject = null;
		effectObject = (GameObject)Instantiate(obj, effectPosition, Quaternion.identity);
		effectObject.transform.localScale = effectScale;
		
		// Damage parts take the monster's attackDamage, side and activeSkill. The this != null
		// test uses Unity's destroyed-object comparison, so if the monster was destroyed meanwhile
		// these parts keep their prefab values.
		MonsterDamageable[] damageables = effectObject.GetComponentsInChildren<MonsterDamageable>();
		MonsterProjectile[] projectile = effectObject.GetComponentsInChildren<MonsterProjectile>();
		
		foreach(MonsterDamageable mda in damageables)
		{
			if(this != null)
			{
				mda.damage = (float)attackDamage;
				mda.spawnerMonster = this;
				mda.isAlly = isAlly;
				mda.monsterCustomAttack = activeSkill;
			}
		}

		// Projectiles always get side and damage. Their owner is _ownerFSM if it was supplied,
		// otherwise this monster if it still exists, otherwise it stays unset.
		foreach(MonsterProjectile mda in projectile)
		{
			mda.isAlly = isAlly;
			mda.damage = (float)attackDamage;
			if(_ownerFSM != null)
			{
				mda.ownerTransform = _ownerFSM;
			}
			else if(this != null)
			{
				mda.ownerTransform = this;
			}
		}
	}

    /// <summary>
    /// Applies a timed FsmState effect after a delay. The skill slot supplies ContinueTime as the
    /// duration, Value1 and Value3 as the values passed on, Value2 as the target selector and
    /// Value4 as the delay. The effect itself runs in StartFsmStateBuffSkill, started on
    /// GHGlobal.instance. This monster's AttackDamage, its element and the monster itself are
    /// passed as the source.
    /// </summary>
    IEnumerator SetFsmStateBuffSkill(FsmState _fsmState, int _skillNumber, bool _isBuff)
    {
        float activeTime = tempSkillAttribute[_skillNumber].ContinueTime;
        float activeValue = tempSkillAttribute[_skillNumber].Value1;
        float activeTarget = tempSkillAttribute[_skillNumber].Value2;
        float activeAddValue = tempSkillAttribute[_skillNumber].Value3;
        float skillDelayTime = tempSkillAttribute[_skillNumber].Value4;
        // The wait comes first, so the element and the attackables list are read as they stand
        // when the delay ends.
        yield return new WaitForSeconds(skillDelayTime);
        string skillEffectName = string.Empty;
        string buffEffectStr = "BuffEffect";
        // Chooses the visual effect name; states not handled below leave it empty.
        switch (_fsmState)
        {
            case FsmState.Range_Shield:
                skillEffectName = GoblinHunterOption.instance.rangeShield.effectName;
                break;
            case FsmState.Melee_Shield:
                skillEffectName = GoblinHunterOption.instance.meleeShield.effectName;
                break;
			case FsmState.Atk_HP_Drain:
				// Value2 also picks the effect here: 0 uses SoloVampiricEffect, 1 and 2 use
				// SaintBuff, and any other value leaves the name empty.
				if (activeTarget == 0)
					skillEffectName = "SoloVampiricEffect";
				else if (activeTarget == 1)
					skillEffectName = "SaintBuff";
				else if (activeTarget == 2)
					skillEffectName = "SaintBuff";
				break;
			case FsmState.NearDamage:
				// The origin element indexes nearDamageEffect: Darkness 0, Light 1, Fire 2, Water
				// 3, Nature 4, None 5. Any other element leaves the name empty.
				switch(monsterOriginElement)
				{
					case MonsterElement.Darkness:
						skillEffectName = GoblinHunterOption.instance.nearDamageEffect[0];
						break;
					case MonsterElement.Light:
						skillEffectName = GoblinHunterOption.instance.nearDamageEffect[1];
						break;
					case MonsterElement.Fire:
						skillEffectName = GoblinHunterOption.instance.nearDamageEffect[2];
						break;
					case MonsterElement.Water:
						skillEffectName = GoblinHunterOption.instance.nearDamageEffect[3];
						break;
					case MonsterElement.Nature:
						skillEffectName = GoblinHunterOption.instance.nearDamageEffect[4];
						break;
					case MonsterElement.None:
						skillEffectName = GoblinHunterOption.instance.nearDamageEffect[5];
						break;
				}
				break;
			case FsmState.ElementShield:
				// Uses the same element-to-index order as above, applied to elementalShieldEffect.
				switch(monsterOriginElement)
				{
					case MonsterElement.Darkness:
						skillEffectName = GoblinHunterOption.instance.elementalShieldEffect[0];
						break;
					case MonsterElement.Light:
						skillEffectName = GoblinHunterOption.instance.elementalShieldEffect[1];
						break;
					case MonsterElement.Fire:
						skillEffectName = GoblinHunterOption.instance.elementalShieldEffect[2];
						break;
					case MonsterElement.Water:
						skillEffectName = GoblinHunterOption.instance.elementalShieldEffect[3];
						break;
					case MonsterElement.Nature:
						skillEffectName = GoblinHunterOption.instance.elementalShieldEffect[4];
						break;
					case MonsterElement.None:
						skillEffectName = GoblinHunterOption.instance.elementalShieldEffect[5];
						break;
				}
				break;
	
		
			
			// Names are built from the state name; for example, Reflect becomes ReflectBuffEffect.
			case FsmState.MassMoveSpeedUp:
			case FsmState.MassPowerDecrease:
			case FsmState.Reflect:
			case FsmState.Evasion:
			case FsmState.DamageReduce:
			case FsmState.Clocking:
			case FsmState.Confusion:
            case FsmState.ChangeAttackAnimationSpeed:
                skillEffectName = _fsmState.ToString() + buffEffectStr;
                break;
        }

        // For a buff, Value2 of 0 affects only this monster. Any other value starts the effect on
        // every attackable that is alive and on this monster's side.
        if (_isBuff)
        {
            if (activeTarget == 0)
            {
                GHGlobal.instance.StartCoroutine(StartFsmStateBuffSkill(_fsmState, activeTime, activeValue, activeAddValue, skillEffectName, this.AttackDamage, monsterOriginElement, this));
            }
            else
            {
                for (int i = 0; i < attackables.Count; i++)
                {
                    if (attackables == null) continue;
                    if (attackables[i].state == State.Die) continue;
                    if (attackables[i].isAlly != isAlly) continue;
                    GHGlobal.instance.StartCoroutine(attackables[i].StartFsmStateBuffSkill(_fsmState, activeTime, activeValue, activeAddValue, skillEffectName, this.AttackDamage, monsterOriginElement, this));
                }
            }
        }
        else
        {
            // A debuff goes to every living attackable on the other side, skipping any flagged
            // invincible or immune.
            for (int i = 0; i < attackables.Count; i++)
            {
                if (attackables == null) continue;
                if (attackables[i].state == State.Die) continue;
                if (attackables[i].isAlly == isAlly) continue;
                if (attackables[i].invincible == true || attackables[i].immunity == true) continue;
                GHGlobal.instance.StartCoroutine(attackables[i].StartFsmStateBuffSkill(_fsmState, activeTime, activeValue, activeAddValue, skillEffectName, this.AttackDamage, monsterOriginElement, this));
            }
        }
    }
	
}
