/*
 * Drives the player in auto mode and moves remote hunters from network messages. Auto mode picks
 * the nearest target, dashes or walks with the nav agent, rolls random numbers to choose evasion
 * and skill presses on the cached buttons, and drinks potions below set thresholds. Move and dash
 * requests work by assigning NetworkValueCheckFsm, and MoveToPositionAC reads the destination,
 * search flag and end function stored before it runs. For network play, movement messages become a
 * per-frame move vector through ChangeDirectionCo, and nav destinations are either broadcast or
 * awaited through waitSyncNetworkDestination. HunterType, derived from the actor and control
 * flags, decides which auto routines run at all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class Player : Attackable
{




    /// <summary>
    /// Passes false for findTargetIsAlly, so this overload searches only non-ally targets.
    /// </summary>
    public static Attackable FindNearestAttackTargetAC(bool includeFarAwayProp, Vector3 position)
    {
        return FindNearestAttackTargetAC(includeFarAwayProp, position, false);
    }

    /// <summary>
    /// Scans every registered Attackable and skips nulls, the wrong side, dead targets and
    /// BombDrum. Props farther than 7 units are skipped unless includeFarAwayProp is set. Returns
    /// the closest remaining target, or null if none qualifies; because the test is a strict
    /// less-than, ties keep the one found first.
    /// </summary>
    public static Attackable FindNearestAttackTargetAC(bool includeFarAwayProp, Vector3 position, bool findTargetIsAlly)
    {
        float minDistance = float.MaxValue;
        Attackable ret = null;
        foreach (Attackable target in Attackable.attackables)
        {
            if (target == null)
                continue;
            if (target.isAlly != findTargetIsAlly)
                continue;
            if (target.state == State.Die)
                continue;

            if (target is BombDrum)
            {
                continue;
            }

            Vector3 destPos = target.transform.position;
            // The parameter is a local copy, so setting its height to the target's height makes
            // each distance horizontal only; e.g. (0,5,0) to (3,0,4) measures 5 instead of about
            // 7.07.
            position.y = destPos.y;
            float distance = Vector3.Distance(position, destPos);
            if (!includeFarAwayProp && target.kind == Kind.Prop && distance > 7f)
                continue;
            if (distance < minDistance)
            {
                minDistance = distance;
                ret = target;
            }
        }
        return ret;
    }


    /// <summary>
    /// Empty coroutine that ends at once; derived classes can override it with a real idle routine.
    /// </summary>
    public virtual IEnumerator IdleAnimationAC()
    {
        yield break;
    }



    /// <summary>
    /// The nav agent is switched off while the transform is turned and switched back on afterwards.
    /// After LookAt the forward points at the target, and the 180° turn about up reverses it, so
    /// LastLookAt stores the direction pointing away from the target.
    /// </summary>
    private void LookAtTarget(Vector3 _targetPosition)
    {
        navMeshAgent.enabled = false;
        transform.LookAt(_targetPosition);
        transform.Rotate(Vector3.up, 180);
        moveControll.LastLookAt = transform.forward;
        navMeshAgent.enabled = true;
    }


    /// <summary>
    /// The turn toward the target happens before any check, so it also occurs when the dash fails.
    /// Only the attack whose key matches the dash button is considered. It returns false on low
    /// mana, on a partly filled button sprite, or when no attack uses that key. On success the
    /// attack is fired and the FSM moves to DefaultPositionMoveAC.
    /// </summary>
    public bool SetMoveToDashAC(Vector3 _targetPosition)
    {
        LookAtTarget(_targetPosition);

        foreach (PlayerAttackBase.CustomAttack ca in playerAttackBase.attacks)
        {
            if (ca.key == playerAttackBase.dashButton.keycode)
            {
                if (manaPoint < ca.skill.UseSp)
                {
                    Debug.LogWarning("마나부족");
                    return false;
                }

                // Only an exactly full fill counts as ready; any partial fill is treated as
                // cooldown and rejects the dash.
                if (playerAttackBase.screenButtons[ca.key].sprite.fillAmount != 1.0f)
                {
                    Debug.LogWarning("쿨타임중");
                    return false; //쿨타임중.
                }

                this.playerAttackBase.ProcessCustomAttackEx(ca);

                NetworkValueCheckFsm = DefaultPositionMoveAC;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stores the destination and search flag that MoveToPositionAC reads, and queues
    /// DefaultPositionMoveAC as the state to enter after arrival.
    /// </summary>
    public void SetMoveToPositionAttackAC(Vector3 _targetPosition, bool searchable)
    {
        this.moveAndSearch = searchable;
        keepMoveToPositionAttackDestination = _targetPosition;
        moveToPositionEndFnAC = DefaultPositionMoveAC;
        NetworkValueCheckFsm = MoveToPositionAC;
    }


    /// <summary>
    /// Polls once per frame until CurrentAttackID passes ingManualAttack, then returns control to
    /// MainFSMAC; any state change ends it without calling MainFSMAC.
    /// </summary>
    public IEnumerator WaitIngAttack()
    {
        while (this.CurrentAttackID <= ingManualAttack)
        {
            yield return null;
            //모든 종류의 스테이트 변경에서 빠져나감.
            if (StateChange)
                yield break;
        }

        MainFSMAC();
    }



    /// <summary>
    /// Waits for NavDestination, which in network play may wait for a synced destination, then
    /// plays the run animation and follows the path. The loop ends on a state change, on arrival
    /// within the agent radius, or, when moveAndSearch is set, as soon as CanSkillAcOrAi returns
    /// true. If it ends without a state change, the queued end function takes over, or MainFSMAC
    /// runs when none is queued.
    /// </summary>
    public IEnumerator MoveToPositionAC()
    {
        if (!navMeshAgent.enabled)
            yield break;

        //네비 정보 설정
        NavAgentUpdate(true);

        
        //네비 목적지 설정
        yield return StartCoroutine(NavDestination(keepMoveToPositionAttackDestination));

        yield return null;

        if (!stateChange)
        {
            PlayAnimation(AniKind.monster_run, true);
        }

        if (!navMeshAgent.enabled)
            yield break;

        // Arrival is judged against the agent radius, so a 0.5 radius stops the loop once the
        // remaining path is 0.5 or less.
        while (stateChange == false && navMeshAgent.remainingDistance > navMeshAgent.radius)
        {
            LookAtMoveDestination();

            if (this.moveAndSearch && this.CanSkillAcOrAi())
            {
                break;
            }
            yield return null;
            // Suspends the loop while the agent is disabled, for example during LookAtTarget, so
            // remainingDistance is only read from an enabled agent.
            while (!navMeshAgent.enabled)
            {
                yield return null;
            }
        }

        // Cleared on every exit path, so a later move does not inherit the search behaviour.
        this.moveAndSearch = false;
        if (stateChange == false)
        {
            if (this.moveToPositionEndFnAC != null)
            {
                // While a control-mode change is in progress, the end function is neither applied
                // nor cleared.
                if (ingChangeControlMode == false)
                {
                    NetworkValueCheckFsm = this.moveToPositionEndFnAC;
                    // Cleared after use so each SetMoveToPositionAttackAC call triggers its end
                    // function at most once.
                    this.moveToPositionEndFnAC = null;

                }
            }
            else
            {
                MainFSMAC();
            }

        }

        yield break;
    }


#region[PlayerAutoAction]
    /// <summary>
    /// Reads the stored auto-mode number from GHGlobal, casts it to the enum and caches it in the
    /// static selectAutoMode, which the evasion and skill checks test.
    /// </summary>
    public static StageOption.SelectAutoMode GetisAutoAddedFunction()
    {
        int value = GHGlobal.instance.GetAutoModeValue();        
        selectAutoMode =  (StageOption.SelectAutoMode)value; ;
        return selectAutoMode;

    }
    public void SetisAutoAddedFunction(StageOption.SelectAutoMode _selectAutoMode)
    {
        selectAutoMode = _selectAutoMode;
    }

    /// <summary>
    /// Does nothing without a SelectPlayer. Otherwise it sets the flag, which stops the drink
    /// coroutines from reloading the thresholds on each call.
    /// </summary>
    public void SetPotionDrinkWherePercent()
	{
		if(SelectPlayer!=null)
		{
			SetHPPotionDrinkPercent();
			SetMPPotionDrinkPercent();
			isSetPotionDringWherePercent = true;
		}
	}

	public void SetHPPotionDrinkPercent()
	{
		// The threshold is the saved setting times StageOption.maxAutoPotionValue and is used as a
		// fraction of HpMax; e.g. 0.3 with HpMax 1000 drinks at 300 HP or less.
		hpPotionDrinkPercent = GHGlobal.instance.GetAutoModeHPPotionValue() * StageOption.maxAutoPotionValue; 
	}

	public void SetMPPotionDrinkPercent()
	{
		spPotionDrinkPercent = GHGlobal.instance.GetAutoModeSPPotionValue() * StageOption.maxAutoPotionValue;
	}
	
	/// <summary>
	/// Skipped for manual and network-manual hunters, and a threshold of zero or less disables it.
	/// HP is compared once before the 0.1 s wait, and the potion button is pressed after the wait
	/// based on that earlier result.
	/// </summary>
	IEnumerator DrinkHpPotionPlayingAuto()
	{
		if(HunterType == HunterTypeEnum.ManualControl || HunterType == HunterTypeEnum.NetworkManual)
			yield break;
		
		if(!isSetPotionDringWherePercent)
			SetPotionDrinkWherePercent();
			
		if(hpPotionDrinkPercent <= 0)
			yield break;
	
		bool isLowHp = HitPoint <= (float)HpMax * hpPotionDrinkPercent;
			
		if(!isLowHp)
		{
			yield break;
		}
			

		yield return new WaitForSeconds(0.1f);
		
		if(isLowHp)
		{
			DrinkHpPotion();
		}
	}
	
	/// <summary>
	/// MP counterpart of the HP routine, comparing manaPoint with SpMax times the threshold;
	/// IsSkillAttackAC starts it before each skill roll.
	/// </summary>
	IEnumerator DrinkMpPotionPlayingAuto()
	{
		if(HunterType == HunterTypeEnum.ManualControl || HunterType == HunterTypeEnum.NetworkManual)
			yield break;
			
		if(!isSetPotionDringWherePercent)
			SetPotionDrinkWherePercent();
	
		if(spPotionDrinkPercent <= 0)
			yield break;
	
		bool isLowMp = manaPoint <= SpMax * spPotionDrinkPercent;
			
		if(!isLowMp)
		{
			yield break;
		}
			
		yield return new WaitForSeconds(0.1f);
		
		if(isLowMp)
		{
			DrinkMpPotion();
		}
	}
	
	/// <summary>
	/// The button is assigned by SetUseItemButton; if it is absent, the call does nothing.
	/// </summary>
	public void DrinkMpPotion()
	{
		if(mpPotionBtn)
		{
			mpPotionBtn.UseItemOnClick(this);
		}
	}	
	public void DrinkHpPotion()
	{
		if(hpPotionBtn)
		{
			hpPotionBtn.UseItemOnClick(this);
		}			
	}
	
	public void DrinkHpPotionPlayingAutoFn()
	{
		StartCoroutine(DrinkHpPotionPlayingAuto());
	}
	
	/// <summary>
	/// POTION1 fills the HP button and POTION2 the MP button; any other item type is ignored.
	/// </summary>
	public void SetUseItemButton(UseItemButton _useItemButton , Server.ITEM_TYPE _potionType)
	{		
		if(_potionType == Server.ITEM_TYPE.POTION1)
		{
			hpPotionBtn = _useItemButton;
		}
		
		else if(_potionType == Server.ITEM_TYPE.POTION2)
		{
			mpPotionBtn = _useItemButton;
		}
	}


	
	/// <summary>
	/// Returns false for missing buttons, manual hunters, or the None or Guardian auto modes. While
	/// a knockdown or launch animation plays, an attack press is queued before the other checks. It
	/// also returns false during damage animations or when the dash can't be used. A roll in [min,
	/// max) then chooses between a dash evasion and skill 2.
	/// </summary>
	bool EvasionAtkPlayingAuto()
	{
		if(go == null)
			return false;
			
		if(btnDash == null || btnAttack1 == null || btnSkill2 == null)
			return false;
	
		if(HunterType == HunterTypeEnum.ManualControl || HunterType == HunterTypeEnum.NetworkManual)
		{
			return false;
		}
		
		if(selectAutoMode == StageOption.SelectAutoMode.None || selectAutoMode == StageOption.SelectAutoMode.Guardian)
			return false;
		
		if(!string.IsNullOrEmpty(AniKind.attackedDown) && !string.IsNullOrEmpty(AniKind.attackedJump))
			if(IsPlayingAnimation(AniKind.attackedDown) || IsPlayingAnimation(AniKind.attackedJump))
				if(btnAttack1!=null)
					StartCoroutine(btnAttack1.OnPressOtherScript(true,0.1f));
		
        if (IsPlayingDamagedAnimation())
            return false;
		
        if (btnDash)
        {
            if (!btnDash.Get_isUseSkill(manaPoint))
                return false;
        }
        else
        {
            Debug.DebugBreak();
        }
				
		// With 51, a roll below 51 dodges, a roll of 52 to 60 may fire skill 2, and 51 or 61 and
		// above do nothing.
		int playPercent = 51;
		int rndperMob = UnityEngine.Random.Range(min, max);
		
		//회피 아니면 몹이 옆으로 다가오는지 확인
		if(rndperMob < playPercent)
		{
			Vector3 EvaDirVector = this.transform.forward;
			
			// Random.Range with ints excludes the upper bound, giving 0 to 6: 0 keeps forward (1
			// in 7), 1 to 3 turn left and 4 to 6 turn right (3 in 7 each).
			int rndDir = Random.Range(0,7);		//7개 방향으로 랜덤 회피
			switch(rndDir)
			{
				case 0:
					break;
				case 1:
					EvaDirVector = this.transform.localRotation * Vector3.left;
					break;
				case 2:
					EvaDirVector = this.transform.localRotation * Vector3.left;	
					break;	
				case 3:
					EvaDirVector = this.transform.localRotation * Vector3.left;	
					break;
											
				case 4:
					EvaDirVector = this.transform.localRotation * Vector3.right;
					break;
					
				case 5:
					EvaDirVector = this.transform.localRotation * Vector3.right;
					break;
					
				case 6:
					EvaDirVector = this.transform.localRotation * Vector3.right;
					break;
					
				default:
					break;
			}
			
			Forward = this.transform.localRotation * EvaDirVector;
			
			StartCoroutine(btnDash.OnPressOtherScript(true));
			StartCoroutine(EvasionAtk());
			
			// EvasionAtk waits 0.2 s before touching isEva, so this reads the value left from
			// earlier; a second roll below 36 then queues an attack press.
			if(isEva == false)
			{
				rndperMob = UnityEngine.Random.Range(min, max);
				
				if(rndperMob < (playPercent - 15))
					StartCoroutine(btnAttack1.OnPressOtherScript(true,0.1f));
			}		
			return true;
		}
		else if(rndperMob > playPercent && rndperMob < playPercent + 10 && btnSkill2.Get_isUseSkill(manaPoint))
		{
			StartCoroutine(btnSkill2.OnPressOtherScript(true));					
			return true;
		}
		   	
	    return false;
	}
	
	/// <summary>
	/// After 0.2 s, looks for any live non-ally monster within a squared distance of 15 (about 3.87
	/// units), presses attack for the first one found and stops scanning. isEva always ends false.
	/// </summary>
	IEnumerator EvasionAtk()
	{
		yield return new WaitForSeconds(0.2f);
		
		Vector3 MyPos = this.transform.position;
		int MobsCount = 0;
		
		foreach (var item in MonsterFSM.monsters)
		{
			if(!item.isAlly && !item.IsDie())
			{
				float distance = (item.transform.position - MyPos).sqrMagnitude;
			
				if(distance < 15f)
				{
					MobsCount++;
				}
					
				if(MobsCount>0)
				{
					StartCoroutine(btnAttack1.OnPressOtherScript(true,0.1f));
					isEva = true;
					break;
				}
			}
		}	
		
		isEva = false;
	}
	
    /// <summary>
    /// True while any hit, stun, death or knockdown animation plays; evasion uses it to skip
    /// dodging while stunned or knocked down.
    /// </summary>
    bool IsPlayingDamagedAnimation()
	{
		if(IsPlayingAnimation(AniKind.attacked)) return true;
		if(IsPlayingAnimation(AniKind.stun)) return true;
		if(IsPlayingAnimation(AniKind.die)) return true;
		if(IsPlayingAnimation(AniKind.attackedJump)) return true;
		if(IsPlayingAnimation(AniKind.attackedDown)) return true;
		if(IsPlayingAnimation(AniKind.attackedGetUp)) return true;
		
		return false;
	}
	
	bool IsPlayingEvasionAnimation()
	{
		if(IsPlayingAnimation(AniKind.dashRun)) return true;
		
		return false;
	}
	
	/// <summary>
	/// Fills the five cached button fields by name. The auto routines and the GetButtonDown methods
	/// dereference these fields, so this must run first.
	/// </summary>
	public void GetPlayerKeycode()
	{
		playerAttackBase.SendButtonKeycode("attack1",ref btnAttack1);
		playerAttackBase.SendButtonKeycode("skill1",ref btnSkill1);
		playerAttackBase.SendButtonKeycode("skill2",ref btnSkill2);
		playerAttackBase.SendButtonKeycode("skill3",ref btnSkill3);
		playerAttackBase.SendButtonKeycode("dash",ref btnDash);
	}
		
		
	/// <summary>
	/// Returns false for network actors, the None or Guardian auto modes, and manual hunters. It
	/// starts the MP potion check and rolls once. A roll of 20 or more first tries skill 3 when a
	/// boss is alive or more than 3 enemies are near. The roll then picks a bucket: 0 to 24 for
	/// skill 1, 25 to 49 for skill 2, 50 to 69 for skill 3. Any other roll returns false.
	/// </summary>
	public bool IsSkillAttackAC()
	{
		if(IsNetworkActor)
			return false;

        if (selectAutoMode == StageOption.SelectAutoMode.None || selectAutoMode == StageOption.SelectAutoMode.Guardian)
			return false;
		
		if(HunterType == HunterTypeEnum.ManualControl || HunterType == HunterTypeEnum.NetworkManual)
		{
			return false;
		}

			
		StartCoroutine(DrinkMpPotionPlayingAuto());
			
		var rndperatk = UnityEngine.Random.Range(min, max);

		if(rndperatk >= 20 && btnSkill3.Get_isUseSkill(manaPoint))
		{
			bool isCondition = false;
			float distanceMob;
			// This range is compared with squared distances: 80 is about 8.94 units, and the
			// magician's 40 is about 6.32.
			float viewRangeMagic = 80;
			
			if(SelectPlayer.classType == Server.ClassType.PC_Magician)
			{
				viewRangeMagic = 40;
			}
			
			Vector3 mypos = this.transform.position;
			int MobsCount = 0;
			
			foreach (var item in MonsterFSM.monsters)
			{
				if(!item.isAlly && !item.IsDie())
				{
					Vector3 mobpos = item.transform.position - mypos;
					distanceMob = mobpos.sqrMagnitude;
				
					if(distanceMob < viewRangeMagic)
					{
						MobsCount++;
					}
					
					// Any live enemy boss qualifies, whatever its distance.
					if(item.isBoss)
					{
						isCondition = true;
					}
				}
			}	
				
		
			// Four or more enemies in range are needed; exactly 3 is not enough.
			if(MobsCount > 3)
			{
				isCondition = true;
			}
			
			if(isCondition && btnSkill3.Get_isUseSkill(manaPoint))
			{
				StartCoroutine(btnSkill3.OnPressOtherScript(true));
				return true;
			}
		}
		// Example: a roll of 30 first tries skill 3 and, if that fails, lands in the skill 2
		// bucket; a roll of 75 matches no bucket and returns false.
		int unitSkill1 = 25;
		int unitSkill2 = 50;
		int unitSkill3 = 70;

		if( rndperatk >= 0 && rndperatk < unitSkill1 )
		{

			if(btnSkill1.Get_isUseSkill(manaPoint))
			{			
				// The archer fires skill 1 only when an enemy is within a squared distance of 20
				// (about 4.47 units); other classes fire it whenever it is usable.
				if(SelectPlayer.classType == Server.ClassType.PC_Archer)
				{
					Vector3 mypos = this.transform.position;

					
					
					foreach (var item in MonsterFSM.monsters)
					{
						if(!item.isAlly && !item.IsDie())
						{
							float distanceMob = (item.transform.position - mypos).sqrMagnitude;
						
							if(distanceMob < 20f)
							{
								StartCoroutine(btnSkill1.OnPressOtherScript(true));					
								return true;
							}
						}
					}
				}
				else
				{
					StartCoroutine(btnSkill1.OnPressOtherScript(true));					
					return true;
				}
			}
		}
		else if( rndperatk >= unitSkill1 && rndperatk < unitSkill2 )
		{
			if(btnSkill2.Get_isUseSkill(manaPoint))
			{
				StartCoroutine(btnSkill2.OnPressOtherScript(true));
			
				// The magician presses skill 2 a second time, 0.15 s later, if the skill is still
				// usable after the first press.
				if(SelectPlayer.classType == Server.ClassType.PC_Magician)
				{
					if(btnSkill2.Get_isUseSkill(manaPoint))
					{
						StartCoroutine(btnSkill2.OnPressOtherScript(true,0.15f));
					}
				}
				
				return true;
			}
		}
		else if( rndperatk >= unitSkill2 && rndperatk < unitSkill3 )
		{
			if(btnSkill3.Get_isUseSkill(manaPoint))
			{
				StartCoroutine(btnSkill3.OnPressOtherScript(true));
				return true;
			}
		}
		
		
		return false;
	}
#endregion


    /// <summary>
    /// Passes the press flag to the cached attack button; this and the four methods after it rely
    /// on GetPlayerKeycode having filled their fields.
    /// </summary>
    public void GetButtonDownSkillNormalAttack(bool _isboolen)
    {
        btnAttack1.OnPressOtherScriptAttack(_isboolen);
    }

    public void GetButtonDownSkill1(bool _isboolen)
    {
        btnSkill1.OnPressOtherScriptAttack(_isboolen);
    }

    public void GetButtonDownSkill2(bool _isboolen)
    {
        btnSkill2.OnPressOtherScriptAttack(_isboolen);
    }

    public void GetButtonDownSkill3(bool _isboolen)
    {
        btnSkill3.OnPressOtherScriptAttack(_isboolen);
    }

    public void GetButtonDownSkillDash(bool _isboolen)
    {
        btnDash.OnPressOtherScriptAttack(_isboolen);
    }

    /// <summary>
    /// Pre-increments, so each call returns one more than the previous value and never repeats
    /// within this player.
    /// </summary>
    public int GeneratPolyMorphID()
    {
        generatedPolyMorphID++;
        return generatedPolyMorphID;
    }



    #region[NetPlayer]	


    public _CNetUserCharacter NetUserCharacter
    {
        get
        {
            return netUserCharacter;
        }
        set
        {
            netUserCharacter = value;
        }
    }
    /// <summary>
    /// The getter returns null when no list is set. Otherwise it fills each item's attribute once,
    /// on the first read, and later reads skip that work through the initItemAttribute flag.
    /// </summary>
    public List<DATA_ITEM_INFO> NetUserItems
    {
        get
        {
            if (netUserItems == null)
                return null;
            if (initItemAttribute == false)
            {
                InitItemAttribute();
                initItemAttribute = true;
            }
            return netUserItems;
        }
        set
        {
            netUserItems = value;
        }
    }

	//아이템 스텟 견고한가 불경의 가호 참고
	class ItemEnchantAttributeState
	{
		public GlobalData.NormalItemAttribute attribute;
		public int enchantIndex;		
		
		/// <summary>
		/// Looks up the attribute by item id in GlobalData's attribute map.
		/// </summary>
		public ItemEnchantAttributeState(int _itemID, int _enchantIndex)
		{
			attribute = GlobalData.instance.itemAttributesMap[_itemID];
		    enchantIndex = _enchantIndex;
		}
	}
	
    /// <summary>
    /// Each item's attribute comes from the global map, keyed by the item's cid.
    /// </summary>
    void InitItemAttribute()
    {
        for (int i = 0; i < netUserItems.Count; ++i)
        {
            netUserItems[i].itemAttribute
                = GlobalData.instance.itemAttributesMap[netUserItems[i].cid];
        }
    }

    [System.Serializable]
    public class AnimaintionClipSpeedModifyStruct
    {
        public string clipName;
        public float speed;
    }


    
	#endregion

	#region[NetworkGuardian]
	/// <summary>
	/// Keeps up to two helper guardians. A guardian already in either slot is left as is, otherwise
	/// the first empty slot is filled. When both are full, slot 0 is overwritten and an error is
	/// logged on PC. Every call assigns this player's characterSlot to the guardian.
	/// </summary>
	public void SetHelperGuardian(MonsterFSM guardian)
	{
        if (helperGuardians[0] == guardian || helperGuardians[1] == guardian)
        {	//이미 구조된 상태이다. 아무것도 안함
        }
        else if (helperGuardians[0] == null)
        {
            helperGuardians[0] = guardian;
        }
        else if (helperGuardians[1] == null)
        {
            helperGuardians[1] = guardian;
        }
        else
        {
            helperGuardians[0] = guardian;
            if (Is.PcsPC)
            {
                Debug.LogError("네트워크 헌터 헬퍼 가디언 1,2가 이미 채워져 있음");
            }
        }
        guardian.SetCharacterSlot(characterSlot);

	}

    #endregion




    #region[autoControllMember]
    public class KeyCache
    {
        public bool isUp;
        public bool isDown;  
    }

    [System.Serializable]
    public class ChangeSpeedVariable
    {
        public float moveDelayTime;
        public float moveStartSpeed;
        public float moveEndSpeed;
        public float moveSpeedInterval;
        public bool navDestinationForward;
    }



    
    #endregion
    #region[SummonMember]
    #endregion
    #region[EnchantStruct]
    [System.Serializable]
    public class EnchantEffect
    {
        public int enchantGrade;
        public string prefabName;
    }

    #endregion
    #region[NetworkProperty]
    public bool IsNetworkHunter
    {
        get
        {
            if (HunterType == HunterTypeEnum.NetworkAuto
                || HunterType == HunterTypeEnum.NetworkManual)
            {
                return true;
            }
            return false;
        }
    }

    
    /// <summary>
    /// A network actor is NetworkAuto while its FSM loop runs and NetworkManual otherwise. The
    /// local selected player is AutoControl or ManualControl depending on GHGlobal.AutoControlMode.
    /// Every other player is AutoControlChangeable.
    /// </summary>
    public HunterTypeEnum HunterType
    {
        get
        {
            if (IsNetworkActor)
            {
                if (fsmLoopAlive)
                {
                    return HunterTypeEnum.NetworkAuto;
                }
                else
                {
                    return HunterTypeEnum.NetworkManual;
                }
            }
            else if (IsSelectPlayer)
            {
                if (GHGlobal.AutoControlMode)
                    return HunterTypeEnum.AutoControl;
                return HunterTypeEnum.ManualControl;
            }
            return HunterTypeEnum.AutoControlChangeable;
        }
    }

    public Vector3 NetworkMoveVector
    {
		get{return networkMoveVector;}
	}

    public Vector3 NetworkViewVector
    {
        get
        {
            return networkViewVector;
        }
        set
        {
            networkViewVector = value;
        }
    }
    /// <summary>
    /// Writes only x and z, so the move vector's height component is left untouched.
    /// </summary>
    public void SetNetworkVector(float x, float z)
    {
        networkMoveVector.x = x;
        networkMoveVector.z = z;
    }

    /// <summary>
    /// Ticks elapsed since this peer's stage start offset, which ChangeDirectionCo may recalibrate
    /// when a message appears to come from the future.
    /// </summary>
    long GetStagePlayPeerTimeTicks()
    {
        return GHGlobal.GetCurrentRealTimeTicks() - stageStartOffsetTimeTicks;
    }
    public System.DateTime GetStagePlayPeerDateTime()
    {
        return new System.DateTime(GetStagePlayPeerTimeTicks());
    }

    protected override void SetNetworkID(long id)
    {
        Debug.LogWarning(string.Format("SetNetworkID ::{0}",id));
        NetworkPlayer[id] = this;
    }
    #endregion

	#region[NetworkMovePacket]

	/// <summary>
	/// SetX and SetY each store one component and rebuild the move vector, with _y going into the
	/// vector's z.
	/// </summary>
	public void SetX(float x)
	{
	    _x = x;

        ChangeKeyState();
	}

	public void SetY(float y)
	{
	    _y = y;

	    ChangeKeyState();
	}

	void ChangeKeyState()
	{
	    SetNetworkVector(_x, _y);
	}
	

    /// <summary>
    /// A message more than 10 units from the current position first teleports the player there. A
    /// zero direction means stop: the player steers toward the message position and then snaps to
    /// it. Any other direction is extrapolated from the time passed since requestTime and followed
    /// until the steering direction matches it.
    /// </summary>
    IEnumerator ChangeDirectionCo(REQUEST_NOTIFY_CHANGE_MOVING sMsg)
    {
        #region[위치차이 순간이동]
        float distance = GetDistance(sMsg.pos);
        //만약 위치차이가 많이 나면 순간이동
        if (distance > 10f)
        {
            ForceMovePositoin(sMsg.pos);
            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log("지금 위치와 이동메시지 발생 위치와 멀어서 순간이동합니다");
            }
        }
        #endregion
        
        var requestTime = new System.DateTime(sMsg.requestTime);
        var player = this;

		float offset = 1.0f;
        
        Vector3 lastDirection = new Vector3(sMsg.dir.x, 0, sMsg.dir.y);
        bool stopDirection = (lastDirection == Vector3.zero);
        lastDirection.Normalize();

        #region[방향 전환]
        if (stopDirection)
        {
            while (player != null)
            {
                distance = Vector3.Distance(player.transform.position, sMsg.pos);
          
                // Within 1 unit of the stop point, the player snaps to it, stops, and faces
                // opposite the view vector.
                if (distance < 1f)
                {
                    player.SetNetworkVector(0, 0);
                    player.transform.position = sMsg.pos;
                    player.moveControll.LastLookAt = -player.NetworkViewVector;
                    break;
                }

                Vector3 newDirection = (sMsg.pos - player.transform.position).normalized;

                Vector3 checkDirection = lastDirection + newDirection;

                // Two unit vectors sum to less than 0.5 only when they are more than about 151°
                // apart, so this catches overshooting the stop point and snaps there.
                if (checkDirection.magnitude < 0.5)
                {
                    player.SetNetworkVector(0, 0);
                    player.transform.position = sMsg.pos;
                    player.moveControll.LastLookAt = -player.NetworkViewVector;
                    break;
                }

                lastDirection = newDirection;

                player.SetNetworkVector(lastDirection.x, lastDirection.z);

                yield return null;
            }
        }
        else
        {
            player.NetworkViewVector = lastDirection;

            while (player != null)
            {
                var passedTime = player.GetStagePlayPeerDateTime();
                var offsetTime = passedTime - requestTime;

                float _speed = this.moveControll.GetRealMoveSpeed();

                float seconds = (float)offsetTime.TotalMilliseconds * 0.001f;

				// A negative elapsed time means this peer's clock offset is behind the sender. The
				// offset is recomputed from the current real time minus requestTime, and seconds
				// is clamped to 0 so extrapolation never runs backward.
				if(seconds < 0)
				{
                    var previoustics = player.stageStartOffsetTimeTicks;
                    player.stageStartOffsetTimeTicks = (GHGlobal.GetCurrentRealDateTime() - requestTime).Ticks;
                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.LogWarning(string.Format("seconds < 0, : {0}, {1}, {2} 유저별 시간 보정\n{3},{4}", 
                            seconds, offsetTime , requestTime, 
                            new System.DateTime(previoustics).Millisecond,
                            new System.DateTime(player.stageStartOffsetTimeTicks).Millisecond));
                    }
                    seconds = 0;
				}

				// Where the sender should be now; e.g. at speed 5 with 0.2 s elapsed, this is 1
				// unit from the message position along its direction.
				Vector3 currentPosition = sMsg.pos + (lastDirection * (_speed * seconds));

				Vector3 nextPosition = currentPosition + (lastDirection * (_speed * Time.deltaTime));

				Vector3 toDirection = (nextPosition - player.transform.position).normalized;

				// Difference between the steering direction and the message direction; once it
				// falls below 0.1 the player is on the extrapolated track and steering stops.
				offset = (toDirection - lastDirection).magnitude;

                player.SetNetworkVector(toDirection.x, toDirection.z);

                if (offset < 0.1)
                    break;

                yield return null;
            }
        }
        #endregion




    }

    /// <summary>
    /// Ignored unless the game is Playing. The coroutine is stopped and restarted by its string
    /// name, so only the latest message steers the player.
    /// </summary>
    public void ChangeDirecton(REQUEST_NOTIFY_CHANGE_MOVING sMsg)
    {
        if (PartyPlayManager.GameStatus != GameState.Playing)
        {
            if(Is.PcsPC)
                print("게임중이 아닌데 메시지 보냈음 : " + PartyPlayManager.GameStatus);
            return;
        }
        StopCoroutine("ChangeDirectionCo");
        StartCoroutine("ChangeDirectionCo", sMsg);
	}

    /// <summary>
    /// Snaps position and facing to the values in the message before replaying the attack, so the
    /// attack starts from the sender's pose.
    /// </summary>
    internal void ExcuteSkill(REQUEST_NOTIFY_EXCUTE_ACTION rMsg)
    {
        this.transform.position = rMsg.position;
        this.transform.forward = rMsg.forward;
        moveControll.LastLookAt = rMsg.forward;

		playerAttackBase.ReceiveExcuteAttack(rMsg);
	}
    #endregion

    #region[PlayerNavDestination]

    /// <summary>
    /// Does nothing without an enabled agent. In network games, local or offline actors broadcast
    /// the destination. Network actors instead wait for waitSyncNetworkDestination, apply it and
    /// clear it, so each call waits for a fresh value, and they give up on any StateChange. Outside
    /// network games, the destination is applied directly.
    /// </summary>
    IEnumerator NavDestination(Vector3 value)
    {
        if (navMeshAgent == null)
        {
            yield break;
        }

        if (navMeshAgent.enabled)
        {

            if (PartyPlayManager.IsNetworkGameMode)
            {
                if (IsNetworkActor == false || IsOfflineActor)
                {
                    //p2p 오프라인 처리중.
                    SendEvent(RealTimeBlockType.UniqueConmmandNumber
                        , RealTimeObjectEventType.HunterDestinationChange
                        , MyExtensions.ToByte(value) , 100);
                }

                if (IsNetworkActor)
                {
                    while(waitSyncNetworkDestination == null)
                    {
                        yield return null;

                        //큰상태 변경 발생함. 오류 상황임.
                        if (this.StateChange)
                            yield break;
                    }
                    //네트워크 액터인 경우.
                    if (this.StateChange == false)
                    {

                        LookAtTarget(waitSyncNetworkDestination.Value);
                        NetworkViewVector = waitSyncNetworkDestination.Value;
                        Destination = waitSyncNetworkDestination.Value;
                        waitSyncNetworkDestination = null;
                    }
                }
                else
                {
                    // 이경우는 오프라인 동기화인데, 사용만 하고 체크용 데이터는 보내지 않는 경우임.
                    LookAtTarget(value);
                    Destination = value;
                }
            }
            else
            {
                LookAtTarget(value);
                Destination = value;
            }

        }

    }

	#endregion



	#region[SimulationPositionChange_Get_Follow_Transform]
	/// <summary>
	/// In network games, an offline actor follows the first online user whose NetworkID differs
	/// from its own, and gets null with an error log if none exists; other actors get their own
	/// transform. Outside network games it returns the selected player's transform, or null.
	/// </summary>
	private Transform GetFollowTransform()
	{
		Transform returnValue = null;
		if(PartyPlayManager.IsNetworkGameMode)
		{
			//p2p 로컬인 경우 나를 제외한 다른 훈터를 체크합니다
            if (IsOfflineActor)
	        {
                var netUserInfo = PartyPlayManager.instance.UserInfoList.Find(
                     x => { return x.IsOfflineUser == false && x.player.NetworkID != NetworkID; });

                if (netUserInfo != null)
                {
                    returnValue = netUserInfo.player.transform;
                }
                if (returnValue == null)
                {
                    Debug.LogError(string.Format("NetworkID : {0} 해당 유저 정보가 없음. ps.도윤 , netUserInfo = {1}", NetworkID, netUserInfo));
                }
            }
            else
            {
                returnValue = this.transform;
            }
		}
		else if(SelectPlayer)
		{
			returnValue = SelectPlayer.transform;
		}
		return returnValue;
	}
	#endregion

    /// <summary>
    /// Applies a full hunter snapshot: IDs, command indexes, class, state and HP. Auto mode and FSM
    /// are set only for players other than the local selected one. The position is applied last,
    /// through ForceMovePositoin.
    /// </summary>
    internal void SetNetworkStatus(StageRaidManager.NetworkHunterInfo networkHunter)
    {
        this.NetworkID = networkHunter.networkID;

        this.networkCommandIndex = networkHunter.networkCommandIndex;
        this.networkAttackCommandIndex = networkHunter.networkAttackCommandIndex;

        this.classType = (Server.ClassType)(networkHunter.classType);

		this.state = networkHunter.status;
		this.HitPoint = (ObscuredFloat)networkHunter.hP;
        if (!IsSelectPlayer)
        {
            SetAutoControlMode(networkHunter.isAutoControl, false, false);
            this.Fsm = GetFsmMethod(networkHunter.fsmIndex);
        }
        SetRandomSeed(networkHunter.randomSeed);

        ForceMovePositoin(networkHunter.pos);
    }

    /// <summary>
    /// Broadcasts an auto-control change as one of two event types, carrying the current position
    /// as bytes.
    /// </summary>
    internal void SendAutoControllState(bool state)
    {
        SendEvent(RealTimeBlockType.NoBlock, state ? RealTimeObjectEventType.AutoControllerChanged_true : RealTimeObjectEventType.AutoControllerChanged_false,
                    base.transform.position.ToByte(), 100);
    }
}
