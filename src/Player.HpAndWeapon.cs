/*
 * Manages the player's hit points, mana, death and revive flow, trail effects, input queries and
 * weapon model. SetHP and SetMana clamp values and refresh the on-body bars and the character
 * slot; a fatal SetHP calls BeginDie, which hands control to another local player or runs the
 * current game mode's end or revive handling. Trail coroutines share trailOwnerFn, so only the
 * latest caller can switch emission at the end of a delay. PutOnWeapon resolves a prefab name
 * through GetWeaponObject, waits for its asset bundle, mounts it on rHand and attaches an enchant
 * effect chosen by weapon grade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class Player : Attackable
{
	/// <summary>
	/// Pairs a weapon prefab name with a scale offset; PutOnWeapon finds the entry in weaponList
	/// whose prefabName matches the resolved weapon and scales the enchant effect by 1 +
	/// offsetScale.
	/// </summary>
	[System.Serializable]
	public class ScaledObject
	{
		public float offsetScale;
		public string prefabName;
	}

	/// <summary>
	/// Claims trail ownership for ownerFn, waits startTime, then turns emission on with lifeTime
	/// unless the player has died. It then waits a further endTime, so endTime is a duration rather
	/// than an end moment. For example, startTime 0.2 and endTime 0.5 give emission from 0.2 s to
	/// 0.7 s.
	/// </summary>
	public IEnumerator StartEmitTrail(float startTime, float endTime, float lifeTime, FunctionPointerCo ownerFn)
	{
		if (_trail == null)
		{
			yield break;
		}
		trailOwnerFn = ownerFn;
		yield return new WaitForSeconds(startTime);
		if (IsDie())
		{
			yield break;
		}
		_trail.Emit = true;
		_trail.LifeTime = lifeTime;
		yield return new WaitForSeconds(endTime);
		// Another caller may have set trailOwnerFn during the waits; in that case this coroutine
		// leaves emission as that caller set it.
		if (ownerFn == trailOwnerFn)
		{
			_trail.Emit = false;
		}
		yield break;
	}

	/// <summary>
	/// Sets the lifetime before the emit flag and does not change trailOwnerFn, so a pending
	/// ownership-checked coroutine can still overwrite this state when it finishes.
	/// </summary>
	public void SetEmitTrail(bool state, float lifeTime)
	{
		_trail.LifeTime = lifeTime;
		_trail.Emit = state;
	}

	/// <summary>
	/// Restores the colours kept in keepTrailColos after SetEmitColor has replaced them.
	/// </summary>
	public void SetNormalColor()
	{
		_trail.Colors = keepTrailColos;
	}

	public void SetEmitColor(Color[] inColors)
	{
		_trail.Colors = inColors;
	}

	public void SetEmitTrail(bool state)
	{
		if (_trail)
		{
			_trail.Emit = state;
		}
	}

	/// <summary>
	/// Claiming ownership here makes any earlier StartEmitTrail or DelayedEmitTrail coroutine skip
	/// its final emission change.
	/// </summary>
	public void SetEmitTrail(bool state, FunctionPointerCo ownerFn)
	{
		trailOwnerFn = ownerFn;
		if (_trail)
		{
			_trail.Emit = state;
		}
	}

	/// <summary>
	/// Claims ownership immediately and applies state after delayTime, but only if no later caller
	/// has taken ownership during the wait.
	/// </summary>
	public IEnumerator DelayedEmitTrail(bool state, float delayTime, FunctionPointerCo ownerFn)
	{
		trailOwnerFn = ownerFn;
		yield return new WaitForSeconds(delayTime);
		if (ownerFn == trailOwnerFn)
		{
			_trail.Emit = state;
		}
		yield break;
	}

	/// <summary>
	/// Shrinks the trail lifetime linearly from its current value to zero over hideTime, then stops
	/// emission. For example, with hideTime 0.5 and 0.25 s elapsed, lerpTime is 0.5 and the
	/// lifetime is half the start value. If hideTime is zero or negative, the loop is skipped and
	/// emission stops at once.
	/// </summary>
	public IEnumerator HideTrail(float hideTime)
	{
		float hideEndTime = Time.time + hideTime;
		float lerpTime = 0.0f;
		float startLifeTime = _trail.LifeTime;
		while (Time.time < hideEndTime)
		{
			lerpTime = (hideEndTime - Time.time) / hideTime;
			_trail.LifeTime = Mathf.Lerp(0, startLifeTime, lerpTime);
			yield return null;
		}
		_trail.Emit = false;
		yield break;
	}

	protected void LockDirection(bool state)
	{
		moveControll.lockDirection = state;
	}

	/// <summary>
	/// The parameter named Time hides UnityEngine.Time inside this method. After the wait it
	/// returns facing to keyboard direction, restores MoveSpeed and unlocks the direction, undoing
	/// a movement lock applied elsewhere.
	/// </summary>
	public IEnumerator DelayedRestoreMovingState(float Time)
	{
		yield return new WaitForSeconds(Time);
        moveControll.LockLookAt = GHMouseMove.LookAtType.KeyboardDirection;
		moveControll.SetSpeed(MoveSpeed);
        LockDirection(false);
	}

	/// <summary>
	/// Returns true when the player survives, and false when already dead or when this call kills.
	/// Values at or below zero become 0 and values above HpMax become HpMax. For example, with
	/// HpMax 1000 and a new value of 150, the bars fill to 0.15, the slot label reads 150, and the
	/// low-HP alert starts for a local player.
	/// </summary>
	public override bool SetHP(float _hitPoint)
	{
		if (state == State.Die)
		{
			return false;
		}

		// The state switches to Die before HitPoint and the bars are written, so the UI shows 0
		// before BeginDie runs at the end.
		if (_hitPoint <= 0)
		{
			state = State.Die;

			if (moveControll)
				moveControll.LockLookAt = GHMouseMove.LookAtType.FixDirection;
			_hitPoint = 0;
            if (!string.IsNullOrEmpty(playerDie))
            {
                StartCoroutine(InstantiatePlayerDieCo());
            }
        }
		else
		{
            // Any positive set re-enables the HP and mana bars, which BeginDie hides.
            if (hitPointMesh != null && hitPointMesh.enabled == false)
            {
                hitPointMesh.enabled = true;
                manaPointMesh.enabled = true;
            }
		}

		HitPoint = _hitPoint;
		if (HitPoint > HpMax)
		{
			HitPoint = HpMax;
		}

		// The low-HP warning starts only for a local player below 20% of HpMax, for example below
		// 100 when HpMax is 500. It does not restart while an alert is already processing.
		if ((!IsNetworkActor && HitPoint < HpMax * 0.2f) && (bloodAlert && !bloodAlert.processingAlert))
		{
			bloodAlert.WarningHPStart(this);
		}

        if (hitPointMesh != null)
		{
			hitPointMesh.fillAmount = HitPoint / HpMax;
		}

		if (characterSlot != null)
		{
			float slotHp = HitPoint / HpMax;
			characterSlot.hp.fillAmount = slotHp;
			if (characterSlot.lableHP)
				characterSlot.lableHP.text = ((int)HitPoint).ToString();
		}

		// Death handling runs only after the bars and label are updated. The call still returns
		// false so callers treat the hit as fatal.
		if (state == State.Die)
		{
			BeginDie();
			return false;
		}

		return true;
	}

    /// <summary>
    /// Waits for the death-effect bundle before spawning it, so the effect appears at the player's
    /// position when loading finishes, not when death began.
    /// </summary>
    IEnumerator InstantiatePlayerDieCo()
    {
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(playerDie));
        dieSpawnEffect = (GameObject)BundleManager.InstantiateObject(playerDie, transform.position, Quaternion.identity);
    }

	/// <summary>
	/// The base class decides whether death proceeds. After that, the player reports to the server
	/// in network mode, ends all buffs, plays the die animation and hides the HP bar. With the tag
	/// system on, control passes to another living local player and the per-mode handling below is
	/// skipped.
	/// </summary>
	public override bool BeginDie()
	{
		if (!base.BeginDie())
		{
			return false;
		}

        if (PartyPlayManager.IsNetworkGameMode == true && IsNetworkHunter == false)
        {
            ServerMessage.instance.SendHunterDieInfo(NetworkID);
        }

		if (buffManager)
		{
			buffManager.EndAllBuff();
		}

		PlayAnimation(AniKind.die);

        if (hitPointMesh != null)
        {
            hitPointMesh.enabled = false;
        }

        // SelectNextPlayer is evaluated only when the tag system is enabled, because &&
        // short-circuits.
        if (GHGlobal.UseHunterTagSystem && SelectNextPlayer())
        {
            return true;
        }

        // Chooses what follows death by game mode. The stage modes offer a revive, while boss
        // raid, window dungeon and infinite war show their result UI and make the player's
        // guardian run away.
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                StartCoroutine(ShowReviveUI());
                // In raid modes, every living helper guardian is killed along with the player.
                for (int i = 0; i < helperGuardians.Length; i++)
                {
                    if (helperGuardians[i] != null && helperGuardians[i].state != State.Die)
                    {
                        helperGuardians[i].KillByLogic();
                    }
                }
                break;
            case GHGlobal.GameMode.Stage:
                StartCoroutine(ShowReviveUI());
                break;
            case GHGlobal.GameMode.BossRaid:
                if (GHGlobal.ShowDebugLog)
                    Debug.Log(" Player die In BossRaid Mode");
                BossRaidWarManager.instance.ShowBossRaidResultUI(false);
                MonsterFSM.RunAwayMyGuardian();
                break;
            case GHGlobal.GameMode.WindowDungeon:
                WindowDungeonManager.instance.ShowWindowDungeonResultUI(false);
                MonsterFSM.RunAwayMyGuardian();
                break;
            case GHGlobal.GameMode.GuildWar:
                break;
            case GHGlobal.GameMode.InfiniteWar:
                if (GHGlobal.ShowDebugLog)
                    Debug.Log(" Player die In InfiniteWar Mode");
                ///무한의 전쟁 종료
                InfiniteWarManager.instance.PlayerDieUI();
                MonsterFSM.RunAwayMyGuardian();
                break;
            default:
                Debug.LogError("PlayerDie Check game mode! :: StagePropertie.GameMode = " + StagePropertie.GameMode);
                break;
        }

		return true;
	}

	/// <summary>
	/// Locks actions first. Offline, the time scale drops to 0.1, then each frame adds 0.02 for one
	/// second before being reset to 1, so the level reached before the reset depends on frame
	/// count. The revive popup appears only if a stage fight is still running.
	/// </summary>
	IEnumerator ShowReviveUI()
	{
		LockAction = true;
		if (PartyPlayManager.IsNetworkGameMode == false)
		{
			GHGlobal.TimeScale = 0.1f;
			yield return new WaitForSeconds(0.2f);

			// The ramp runs for one second of game time, measured from the moment it begins.
			float rampEndTime = Time.time + 1f;
			while (Time.time < rampEndTime)
			{
				GHGlobal.TimeScale = GHGlobal.TimeScale + 0.02f;
				yield return null;
			}

			GHGlobal.TimeScale = 1;

			if (StagePropertie.IsStageOrStageRaid && GHStage.IsFight)
			{
				ReviveUI.Instante.Popup(this);
			}
		}
		else
		{
			// Online, the revive UI is shown only to the local player, and only when neither the
			// party result UI nor the defeat UI is already open.
			if (StagePropertie.IsStageOrStageRaid && GHStage.IsFight && IsNetworkActor == false 
                && GHSingleton<PartyPlayResultUI, PartyPlayResultUIAttribute>.IsActive == false
                && GHSingleton<PartyPlayDefeatUI, PartyPlayDefeatUIAttribute>.IsActive == false)
			{
				GHSingleton<SimpleHunterReviveUI, SimpleHunterReviveUIAttribute>.instance.ShowUI(1, 5, () =>
				{
					// Giving up leaves the room, ends the stage raid, and loads the main menu with
					// the party-play tab preselected.
					PartyPlayManager.instance.SendExitRoom(() =>
					{
                        PartyPlayManager.instance.OnEndStageRaid();

						MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.PartyPlay;
						SceneLoader.LoadScene(StageKind.MenuMain);
					});
				}, (p_UseReviveStone, p_Count) =>
					{
						// Sends a revive count of 0 when a revive stone is used, and p_Count
						// otherwise.
						PartyPlayManager.instance.SendPartyPlayStageRevival(0, (uint)(p_UseReviveStone ? 0 : p_Count));
					}, 0.5f);
			}
		}
	}

	/// <summary>
	/// Selects the first local, living player in AllPlayers order and refreshes the selection.
	/// Returns false when none qualifies, which lets BeginDie fall through to game-mode handling.
	/// </summary>
	private static bool SelectNextPlayer()
	{
		//다음 플레이어를 찾는 루틴
        foreach (var item in AllPlayers)
        {
			//네트워크 플레이어일경우는 변경하지 않음
            if (item.IsNetworkActor == true)
            {
                continue;
            }
            //죽은 사용자일경우는 skip
            if (item.IsDie())
            {
                continue;
            }

            item.SetSelectPlayer(true);

            RefreshSelectPlayer();

            return true;
        }

        return false;
	}

	/// <summary>
	/// Returns false if the player is already dead or if this damage kills. In the tutorial, lethal
	/// damage goes straight to SetHP and its result is ignored, so the method still runs the
	/// follow-up steps and returns true.
	/// </summary>
	protected bool OnDamage(float damage, MonsterElement _attackElemental = MonsterElement.None)
	{
		if (state == State.Die)
		{
			return false;
		}

		if (TutorialProcess.instance && ((float)HitPoint - damage <= 0))
		{
			SetHP((float)HitPoint - damage);
		}
		else
		{
			if (GHGlobal.DevOption[DevOptionType.HP])
			{
				Debug.LogWarning(string.Format("== HP name {0}, IsNetworkActor : {1}, Set hitPoint : {2}", this.name, IsNetworkActor, this.HitPoint));
			}



			// Damage below 1, including negative values, is raised to 1. For example, 0.3 removes
			// 1 HP, so this path can never heal.
			if (damage < 1.0f)
			{
				damage = 1.0f;
			}

			if (false == SetHP((float)HitPoint - damage))
			{
				return false;
			}
		}
		// These steps run only when the player survives the hit, or on the tutorial path:
		// auto-potion check, attacked counter, then combo suspension.
		StartCoroutine(DrinkHpPotionPlayingAuto());
		GHStage.playerAttackedNumber++;
		SuspendCombo();

		return true;
	}

    /// <summary>
    /// Applies damage without an element and discards OnDamage's survival result.
    /// </summary>
    internal void DirectOnDamageHunter(float _value)
    {
        OnDamage(_value);
    }

    /// <summary>
    /// SetMana clamps only the upper bound, so the result drops below zero if useMana exceeds the
    /// current mana.
    /// </summary>
    public void UseManaPoint(float useMana)
	{
		SetMana(manaPoint - useMana);
	}

	/// <summary>
	/// Caps addSP so mana does not pass SpMax. For example, with SpMax 100, mana 95 and addSP 20,
	/// only 5 is added. At full mana addSP becomes 0, which the floating text shows as Max.
	/// </summary>
	public void AddSP(float addSP, bool showEffect)
	{
		if (SpMax - manaPoint < addSP)
			addSP = SpMax - manaPoint;
		if (GHGlobal.instance == null || GHGlobal.instance.visiblEffect)
		{
			if (showEffect && !string.IsNullOrEmpty(attackedText))
			{
				StartCoroutine(InstantiateAttackedTextCo(addSP));
			}
		}

		SetMana(manaPoint + addSP);
	}

	/// <summary>
	/// Spawns the floating text from the pool when one exists, otherwise instantiates it directly.
	/// A non-zero amount is shown with thousands grouping, for example 1234 as +1,234. The colour
	/// is written into the shared whiteBlue field on every call.
	/// </summary>
	IEnumerator InstantiateAttackedTextCo(float addSP)
	{
		GameObject inst = null;
		if (spawnPool != null)
		{
			inst = spawnPool.Spawn(BundleManager.Load(attackedText, typeof(GameObject)) as GameObject);
		}
		else
		{
			inst = (GameObject)BundleManager.InstantiateObject(attackedText);
		}
		if (inst == null)
		{
			Debug.LogWarning("inst is null");
			yield break;
		}

		string tempString;
		if (addSP == 0)
		{
			tempString = "Max";
		}
		else
		{
			tempString = string.Format("+{0:n0}", addSP);
		}

		whiteBlue.r = 0.222f;
		whiteBlue.g = 0.605f;
		whiteBlue.b = 1f;
		whiteBlue.a = 255;

		inst.transform.position = transform.position;

		inst.gameObject.GetComponent<UINumberLabel>().PlayChildAnimation(tempString.ToString(), whiteBlue);
		yield break;
	}

	public void BufStat(float butStat)
	{
	}

	/// <summary>
	/// Clamps to SpMax only, then updates the slot bar and label, the on-body bar, and passes the
	/// new mana to each screen button's UpdateLockState.
	/// </summary>
	public void SetMana(float setManaPoint)
	{
		manaPoint = setManaPoint;
		if (manaPoint > SpMax)
		{
			manaPoint = SpMax;
		}

		if (characterSlot && characterSlot.mp)
		{
			float slotMp = manaPoint / SpMax;
			characterSlot.mp.fillAmount = slotMp;
			characterSlot.lableMP.text = ((int)manaPoint).ToString();
		}

		if (manaPointMesh != null)
		{
			manaPointMesh.fillAmount = manaPoint / SpMax;
		}

		foreach (GHScreenButton screenButton in playerAttackBase.screenButtons.Values)
		{
			screenButton.UpdateLockState(manaPoint);
		}	
	}

	/// <summary>
	/// When no weapon is mounted, PutOnWeapon starts as a coroutine. The skill is assigned
	/// immediately, before the weapon has finished loading.
	/// </summary>
	public void SetCurrentSkill(GlobalData.PlayerSkillAttribute skill)
	{
		if (weaponTransform == null)
		{
			StartCoroutine(PutOnWeapon());
		}
		currentSkill = skill;
	}

	/// <summary>
	/// Skips when there is no attack damage. The coroutine is stopped and started by name because
	/// Unity's StopCoroutine(string) stops only coroutines started by string, so at most one damage
	/// window runs at a time.
	/// </summary>
	public void SetSwordAttackDamage()
	{
		if (AttackDamage <= 0)
			return;
		StopCoroutine("SetSwordAttackDamageCo");
		StartCoroutine("SetSwordAttackDamageCo");
	}

	/// <summary>
	/// Enables the main weapon's collider for the current attack's attackingTime, then disables it.
	/// With no current attack or a zero time, it is enabled and disabled in the same frame.
	/// </summary>
	public IEnumerator SetSwordAttackDamageCo()
	{
		SetWeaponColliderDamage(AttackDamage);
		if (playerAttackBase.currentUseAttack != null && playerAttackBase.currentUseAttack.attackingTime > 0f)
		{
			yield return new WaitForSeconds(playerAttackBase.currentUseAttack.attackingTime);
		}
		SetWeaponColliderDamage(0);
	}

	/// <summary>
	/// Only the sign of damage matters here: the collider is enabled when it is positive, and the
	/// amount itself is not stored.
	/// </summary>
	public void SetWeaponColliderDamage(float damage)
	{
		if (mainWeapon)
		{
			mainWeapon.GetComponent<Collider>().enabled = (damage > 0);
		}
	}

    /// <summary>
    /// Unselected players always get false. For the selected player, an on-screen button mapped to
    /// the key takes precedence over the keyboard.
    /// </summary>
    public bool NetGetKey(KeyCode keyCode)
    {
        if (IsSelectPlayer == false)
        {
            return false;
        }

        if (IsSelectPlayer)
        {
            if (playerAttackBase.screenButtons.ContainsKey(keyCode))
            {
                return playerAttackBase.screenButtons[keyCode].Pressing;
            }
            else
            {
                return Input.GetKey(keyCode);
            }
        }
        else
        {
            switch (keyCode)
            {
                case KeyCode.W:
                    return keyStates.upKeyPress;
                case KeyCode.A:
                    return keyStates.leftKeyPress;
                case KeyCode.S:
                    return keyStates.downKeyPress;
                case KeyCode.D:
                    return keyStates.rightKeyPress;
                case KeyCode.Mouse0:
                    return keyStates.mouse0Press;
                default:
                    if (GHGlobal.ShowDebugLog)
                        Debug.Log("invalid key input, keycode : " + keyCode);
                    return false;
            }
        } 
    }

    /// <summary>
    /// Reads the per-key isDown cache. A key with no cache entry reports false.
    /// </summary>
    public bool NetGetKeyDown(KeyCode keyCode)
    {
        if (IsSelectPlayer == false)
        {
            return false;
        }

        return (IsSelectPlayer && keyCaches.ContainsKey(keyCode) && keyCaches[keyCode].isDown);
    }

    internal bool NetGetKeyUp(KeyCode keyCode)
    {
        if (IsSelectPlayer == false)
        {
            return false;
        }

        return (IsSelectPlayer && keyCaches.ContainsKey(keyCode) && keyCaches[keyCode].isUp);
    }

    /// <summary>
    /// The selected player uses Unity's anyKeyDown. Others derive the answer from the synced
    /// keyStates flags.
    /// </summary>
    internal bool NetAnyKeyDown()
    {
        if (IsSelectPlayer)
        {
            return Input.anyKeyDown;
        }
        else
        {
            return keyStates.upKeyPress || keyStates.downKeyPress || keyStates.leftKeyPress || keyStates.rightKeyPress || keyStates.spaceKeyDown || keyStates.mouse0Down || keyStates.mouse1Down;
        }
    }

	/// <summary>
	/// The selected player reads the scroll axis. Others map item1 to 1 and item2 to -1, with item1
	/// winning when both are set.
	/// </summary>
	public float GetWheelMove()
	{
		if (IsSelectPlayer)
		{
			return Input.GetAxis("Mouse ScrollWheel");
		}
		else
		{
			if (keyStates.item1)
			{
				return 1;
			}
			if (keyStates.item2)
			{
				return -1;
			}
		}
		return 0;
	}

	public virtual void UseDefaultItem()
	{
        playerAttackBase.UseDefaultItem();
	}

	/// <summary>
	/// Overlapping calls share lockAction, so the first to finish clears it. A 2 s lock at t=0 and
	/// a 1 s lock at t=1.5 both end up released at t=2.
	/// </summary>
	private IEnumerator LockActionCo(float lockTime)
	{
		lockAction = true;
		yield return new WaitForSeconds(lockTime);
		lockAction = false;
		yield break;
	}

	public void LockActionDuration(float lockTime)
	{
		StartCoroutine(LockActionCo(lockTime));
	}

	/// <summary>
	/// Replaces the mounted weapon: keeps the old local position, disables and destroys the old
	/// model, resolves the new prefab, waits for its bundle and parents it to rHand. It then
	/// applies menu-only shadow, shader and collider changes, and attaches the enchant effect for
	/// the weapon grade.
	/// </summary>
	public IEnumerator PutOnWeapon()
	{
		if (go == null)
		{
			yield break;
		}
        
        if (GHGlobal.ShowDebugLog)
            Debug.LogWarning(string.Format("NetworkID:{0}", NetworkID));

        ////#1 스킨 필터체크
        bool filterSkin = false;
        filterSkin = GetSkinFilter();

        Vector3 weaponLocalPosition = weaponTransform ? weaponTransform.localPosition : Vector3.zero;

		if (weaponTransform)
		{
			if (weaponTransform.GetComponent<Collider>() != null)
			{
				weaponTransform.GetComponent<Collider>().enabled = false;
			}
			Destroy(weaponTransform.gameObject);
		}

		if (!GHGlobal.classAttributeMap.ContainsKey(classType) && GHGlobal.ShowDebugLog)
		{
			Debug.Log(classType);
		}

		// Reads weaponList[0], so weaponList must hold at least one entry even though a match or a
		// new object replaces it.
		ScaledObject weaponGO = weaponList[0];
		var ignoreSkin = true;
		string weaponPrefabName = GetWeaponObject(classType, this, ignoreSkin);
		// The lookup uses the skin-free weapon name, so offsetScale comes from the base weapon.
		// When no entry matches, a new one with offset 0.01 is used.
		bool find = false;
		foreach(ScaledObject item in weaponList)
		{
            if (item != null && item.prefabName == weaponPrefabName)
            {
                weaponGO = item;
                find = true;
                break;
            }
		}
        if (find == false)
        {
            weaponGO = new ScaledObject();
            weaponGO.offsetScale = 0.01f;
            weaponGO.prefabName = weaponPrefabName;
        }

		// When an entry matched, this overwrites that weaponList entry's prefabName with the
		// skin-aware name.
		weaponGO.prefabName = GetWeaponObject(classType, this, false);
		if (!string.IsNullOrEmpty(weaponGO.prefabName))
		{
			if (rHand == null)
			{
				if (GHGlobal.ShowDebugLog)
					Debug.LogWarning(string.Format("rHand == null, {0}, {1}", weaponGO, classType));
				yield break;
			}

			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(weaponGO.prefabName));

			if (weaponGO == null)//람다식에 의해서 변경될 수 있음.
			{
				yield break;
			}
			if (rHand == null)
			{
				yield break;
			}

			// Spawned at the hand and reparented, then given the previous weapon's local position,
			// or zero on the first mount.
			weapon = (GameObject)BundleManager.InstantiateObject(weaponGO.prefabName, rHand.position, rHand.rotation);

			weaponTransform = weapon.transform;
			weaponTransform.parent = rHand;
			weaponTransform.localPosition = weaponLocalPosition;

			if (weaponTransform == true && weaponTransform.GetComponent<Collider>() != null)
			{
				weaponTransform.GetComponent<Collider>().enabled = false;
			}
		}

		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			if (useRealShadow == true)
			{
				Transform tr = transform.FindChild("Shadow");
				if (tr == true)
				{
					Destroy(tr.gameObject);
				}
			}

			SkinnedMeshRenderer[] renderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i].material != null)
				{
					renderers[i].material.shader = Shader.Find("Mobile/Diffuse");
					renderers[i].castShadows = useRealShadow;
					renderers[i].receiveShadows = useRealShadow;
				}
			}

			GetComponent<NavMeshAgent>().enabled = false;
            SetGroundPosition();
		}

		// Stays 0 when no grade is found, so the grade-0 effect entry, if any, is attached.
		int weaponEnchant = 0;

		// Network hunters take the grade of the first weapon item in NetUserItems.
		if (HunterType == HunterTypeEnum.NetworkAuto || HunterType == HunterTypeEnum.NetworkManual)
		{
            for (int i = 0; i < NetUserItems.Count; ++i)
			{
                var item = NetUserItems[i];

                if (item.itemAttribute.ItemType == Server.ITEM_TYPE.WEAPON)
				{
					weaponEnchant = item.iGrade;
					break;
				}
			}
		}
		else
		{
			// When visiting a friend of the same class in the menu, the grade comes from the
			// friend's first equipped weapon.
			if (StagePropertie.instance.gameMode == GHGlobal.GameMode.Menu && MenuMainCastle.instance.CurrentVisitFriendInfo != null && MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterType == (int)this.classType)
			{
				var matchEquipItem = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.equipItems.Find(x =>
				{
                    return GlobalData.instance.itemAttributesMap[x.cid].ItemType == Server.ITEM_TYPE.WEAPON;
				});

				if (matchEquipItem != null)
				{
					weaponEnchant = matchEquipItem.sGrade;
				}
			}
			else
			{
				if (GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.WEAPON] != null)
				{
					weaponEnchant = GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.WEAPON].enchantIndex;
				}
			}
		}

		// Only the first effect whose enchantGrade matches is attached, because of the break.
		foreach (EnchantEffect item in enchantEffects)
		{
			if (item.enchantGrade == weaponEnchant)
			{
				yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(item.prefabName));
				GameObject weaponEffect = BundleManager.InstantiateObject(item.prefabName) as GameObject;
				weaponEffect.transform.parent = weapon.transform;
				weaponEffect.transform.localPosition = Vector3.zero;
				// An offset of 0 keeps the effect's scale. An offset of 0.01 gives 1.01 on each
				// axis.
				if (weaponGO.offsetScale != 0)
				{
					// All three axes are set from 1 + offsetScale.
					weaponEffect.transform.localScale = new Vector3(1 + weaponGO.offsetScale, 1 + weaponGO.offsetScale, 1 + weaponGO.offsetScale);
				}

				// Archer effects are turned 270° on Y. Magician effects are turned -12° only for
				// one specific skin weapon when skins are not filtered. All others use no
				// rotation.
				if (classType == Server.ClassType.PC_Archer)
				{
					weaponEffect.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
				}
				else if (classType == Server.ClassType.PC_Magician)
				{
					if (GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.Skin] != null && filterSkin == false)
					{
						string skinWeaponPrefabName = GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.Skin].attribute.SkinWeaponName;
						if (skinWeaponPrefabName == "Magician_WC_06P")
						{
							weaponEffect.transform.localRotation = Quaternion.Euler(new Vector3(0f, -12f, 0f));
						}
						else
						{
							weaponEffect.transform.localRotation = Quaternion.identity;
						}
					}
					else
					{
						weaponEffect.transform.localRotation = Quaternion.identity;
					}
				}
				else
				{
					weaponEffect.transform.localRotation = Quaternion.identity;
				}
				break;
			}
		}

		// In the menu, every collider under the weapon is disabled so the display model takes no
		// part in hits.
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			Collider[] colliders = weaponTransform.GetComponentsInChildren<Collider>();
			foreach (Collider col in colliders)
			{
				col.enabled = false;
			}
		}

		yield break;
	}

	/// <summary>
	/// Forwards with isSuper false.
	/// </summary>
	public static string GetWeaponObject(Server.ClassType classType, Player player = null, bool ignoreSkin = false)
	{
		return GetWeaponObject(classType, false, player, ignoreSkin);
	}

	/// <summary>
	/// A menu visit to a friend of the same class overrides the hunter type. Friends use their skin
	/// weapon when nSkinID is non-zero, otherwise their first equipped weapon. Network hunters
	/// return a skin weapon immediately unless ignoreSkin is set. Local players use their equipped
	/// skin, unless filtered or ignored, and otherwise their weapon. An empty result falls back to
	/// the default weapon.
	/// </summary>
	public static string GetWeaponObject(Server.ClassType classType, bool isSuper, Player player = null, bool ignoreSkin = false)
	{
		HunterTypeEnum hunterType = HunterTypeEnum.ManualControl;
		if (player != null)
		{
			hunterType = player.HunterType;
		}

		if (StagePropertie.instance.gameMode == GHGlobal.GameMode.Menu && MenuMainCastle.instance.CurrentVisitFriendInfo != null && MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterType == (int)classType)
		{
			hunterType = HunterTypeEnum.MenuVisiteFriend;
		}

		string prefabName = string.Empty;
		switch (hunterType)
		{
			case HunterTypeEnum.MenuVisiteFriend:

				int defautlWeaponId = 0;

				if (MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.nSkinID != 0)
				{
					defautlWeaponId = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.nSkinID;

                    prefabName = GlobalData.instance.itemAttributesMap[defautlWeaponId].SkinWeaponName;
				}
				else
				{
					var matchEquipItem = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.equipItems.Find(x =>
					{
                        return GlobalData.instance.itemAttributesMap[x.cid].ItemType == Server.ITEM_TYPE.WEAPON;
					});

					if (matchEquipItem != null)
					{
						defautlWeaponId = matchEquipItem.cid;

                        prefabName = GlobalData.instance.itemAttributesMap[defautlWeaponId].PrefabName;
					}
				}
				break;

			case HunterTypeEnum.NetworkAuto:
			case HunterTypeEnum.NetworkManual:
				if (player.NetUserItems == null)
				{
					Debug.LogError("player.netUserItems == null일 순 없습니다");
				}

                for (int i = 0; i < player.NetUserItems.Count; ++i)
                {
                    var item = player.NetUserItems[i];
                    
					//#1 스킨체크
                    var itemAttribute = item.itemAttribute;
                    if (itemAttribute == null)
					{
						continue;
					}
                    
                    switch (itemAttribute.StoreTapType)
                    {
                        case GlobalData.ItemLobbyUiTabType.SKIN:
                            if (ignoreSkin == false)
                            {
                                return itemAttribute.SkinWeaponName;
                            }
                            break;
                            
                        // Each weapon entry overwrites the last, so the final weapon listed wins
                        // unless a skin returned earlier.
                        case GlobalData.ItemLobbyUiTabType.WEAPON:
                            prefabName = itemAttribute.PrefabName;
                            break;
                    }
				}
				break;

			default:
				if (GHGlobal.classAttributeMap.ContainsKey(classType))
				{
					//#1 스킨 필터체크
					bool filterSkin = GetSkinFilter();

					//#3 스킨 타입 체크
					if (filterSkin == false)
					{
						//#4 weapon type
						if (ignoreSkin == false
                            && GHGlobal.classAttributeMap[classType].equipItemMap.ContainsKey(Server.ITEM_TYPE.Skin) == true
							&& GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.Skin] != null)
						{
							prefabName = GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.Skin].attribute.SkinWeaponName;
						}
                        else if (GHGlobal.classAttributeMap[classType].equipItemMap.ContainsKey(Server.ITEM_TYPE.WEAPON) == true
                            && GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.WEAPON] != null)
						{
							prefabName = GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.WEAPON].attribute.PrefabName;
						}
					}
                    else
                    {
                        //#5 default weapon type
                        if (GHGlobal.classAttributeMap[classType].equipItemMap.ContainsKey(Server.ITEM_TYPE.WEAPON) == true
                            && GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.WEAPON] != null)
                        {
                            prefabName = GHGlobal.classAttributeMap[classType].equipItemMap[Server.ITEM_TYPE.WEAPON].attribute.PrefabName;
                        }
                    }
				}
				else if (isSuper == true)
				{
					prefabName = GetSuperWeaponObjectName(classType);
				}
				break;
		}

		// For classes outside the three handled cases, the default is also empty, so the result is
		// empty.
		if (string.IsNullOrEmpty(prefabName))
		{
			prefabName = GetDefaultWeaponObjectName(classType);
		}

		return prefabName;
	}

	/// <summary>
	/// Each of these four lookups maps the three player classes to fixed prefab names and returns
	/// an empty string for any other class.
	/// </summary>
	public static string GetDefaultBodyObjectName(Server.ClassType classType)
	{
		switch (classType)
		{
			case Server.ClassType.PC_Warrior:
				return "Warrior_M_00P";
			case Server.ClassType.PC_Archer:
				return "Archer_F_00P";
			case Server.ClassType.PC_Magician:
				return "Magician_F_00P";
			default:
				return string.Empty;
		}
	}

	public static string GetDefaultWeaponObjectName(Server.ClassType classType)
	{
		switch (classType)
		{
			case Server.ClassType.PC_Warrior:
				return "Warrior_W_00P";
			case Server.ClassType.PC_Archer:
				return "Archer_W_00P";
			case Server.ClassType.PC_Magician:
				return "Magician_W_00P";
			default:
				return string.Empty;
		}
	}

	public static string GetSuperBodyObjectName(Server.ClassType classType)
	{
		switch (classType)
		{
			case Server.ClassType.PC_Warrior:
				return "Warrior_M_08P";
			case Server.ClassType.PC_Archer:
				return "Archer_F_08P";
			case Server.ClassType.PC_Magician:
				return "Magician_F_08P";
			default:
				return string.Empty;
		}
	}

	public static string GetSuperWeaponObjectName(Server.ClassType classType)
	{
		switch (classType)
		{
			case Server.ClassType.PC_Warrior:
				return "Warrior_W_08P";
			case Server.ClassType.PC_Archer:
				return "Archer_W_08P";
			case Server.ClassType.PC_Magician:
				return "Magician_W_08P";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Forwards with isSuper false to the four-argument GetBodyObject.
	/// </summary>
	public static string GetBodyObject(Server.ClassType classType, Player player = null, bool ignoreSkin = false)
	{
		return GetBodyObject(classType, false, player, ignoreSkin);
	}
}
