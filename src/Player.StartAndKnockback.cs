/*
 * Sets up a player character when it starts and drives how it reacts to being hit, as one part of
 * the Player class. OnStart registers the player in the per-class map, reads its attribute table
 * by level, fills empty effect and audio names from option defaults, and fills HP, SP and move
 * speed. InitAssetBundleRedyToLoad then loads audio, the HP bar and clothing before moving
 * readyState on. SetSelectPlayer keeps one static SelectPlayer and hands the audio listener and
 * the camera target to it. AttackedMove is an FSM coroutine that plays hit, stun, frozen or
 * knockback motions, pushes the player back, and ends through OnBreakAttackedMove; a StateChange
 * set elsewhere cuts it short at its checkpoints.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class Player : Attackable
{
	#region Server Property
    /// <summary>
    /// When deselected, the player stops its own sound and turns off its listener. When selected,
    /// it turns off obstacle avoidance, deselects the previous SelectPlayer (a recursive call with
    /// false), updates the HUD and points the camera at itself. StateChange is flagged only when
    /// the value really changes.
    /// </summary>
    public void SetSelectPlayer(bool value)
    {
        if (isSelectPlayer != value)
        {
            // 기존의 것과 변경이 있을 경우 스테이지(스킬 버튼의 변경)를 갱신해줍니다.
            StateChange = true;
        }

        IsSelectPlayer = value;

        if (value == false)
        {
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip = null;

            audioListener.enabled = false;
        }
        else
        {
            navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance; 
			// In InfiniteWar and Menu this player's listener takes over from the BGM player's
			// listener; OnDestroy hands it back.
			if (StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar ||
				StagePropertie.GameMode == GHGlobal.GameMode.Menu)
			{
                audioListener.enabled = true;
                BGMPlayer.SetEnableAudioListner(false);
            }

            // The old player is deselected before SelectPlayer is reassigned, so its listener is
            // switched off first and at most one player's listener is left enabled.
            if (Player.SelectPlayer && Player.SelectPlayer != this)
            {
                Player.SelectPlayer.SetSelectPlayer(false);
            }
            // UI 업데이트
            HUDController.SetSelectCharacterButton();

            SelectPlayer = this;
            RefreshSelectPlayer();


            // For a manually controlled player the running FSM is cleared, StateChange is flagged
            // and nav agent updates are stopped.
            if (HunterType == HunterTypeEnum.ManualControl)
            {
                Fsm = null;
                StateChange = true;
                NavAgentUpdate(false);
            }
            if( GHCameraMove.instance)
            {
                GHCameraMove.instance.ChangeChaseTarget( SelectPlayer.transform );
            }
        }
    }

    public bool IsSelectPlayer
    {
        get { return isSelectPlayer; }
        set 
        {
            // Setting true on a network actor is logged as an error, but the value is still
            // stored.
            if (IsNetworkActor)
            {
                if (value)
                {
                    Debug.LogError(string.Format("IsSelectPlayer : {0}, {1}", isSelectPlayer, value));
                }
            }
            isSelectPlayer = value;
        }
    }




    #endregion

    // 현재의 위치 PositionChange를 테스트한 결과 성능상 Distance를 통해서 Change추정을 하지 않고,
    // GetPosition을 통해 바로 접근 하는것이 가장 효율적이다.
    // 그외 GetPosition Override 를 쓰지 않고 기본 Transform.position을 접근하여 쓰는것도 효율적이다.

    //마나 체크
    public bool isUseableMana(float useMana)
    {
        // Having exactly enough SP passes: manaPoint 10 with useMana 10 returns true. When short,
        // the no-SP effect is placed at the effect parent (taken from the pool if one exists,
        // otherwise a new instance), a chat alert is posted, and false is returned.
        if (manaPoint < useMana)
        {
            if (!string.IsNullOrEmpty(noSpEffect))
            {
                GameObject gamobj;
                if (spawnPool)
                {
                    GameObject resObj = BundleManager.Load(noSpEffect, typeof(GameObject)) as GameObject;
                    gamobj = spawnPool.Spawn(resObj);
                }
                else
                {
                    gamobj = (GameObject)BundleManager.InstantiateObject(noSpEffect);
                }
                gamobj.transform.position = effectTransformParent.transform.position; ;
            }
            ChattingUI.AddChatMessage(string.Format("[{0}]{1}[-]", UIColor.chatSystem, GetLoc.Get("SP가 부족합니다.")), MessageType.GameAlert);
            return false;
        }
        else
        {
            return true;
        }

    }
 
    public Vector3 GetPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// A mask of -1 sets every bit, so every navmesh area counts as walkable for this agent.
    /// </summary>
    internal override void SetNetworkNavMeshAgent()
    {
        // 이부분은 NavMesh가 제대로 동기화 되지 않던 Bug를 수정하기 위한 부분입니다. 
        navMeshAgent.walkableMask = -1;
    }

    /// <summary>
    /// The agent is disabled while the transform moves, so the teleport is not undone by the agent;
    /// enabling it again places it at the new spot.
    /// </summary>
    internal override void ForceMovePositoin(Vector3 startPosition)
    {
        navMeshAgent.enabled = false;
        transform.position = startPosition;
        navMeshAgent.enabled = true;
    }

	Vector3 Destination
	{
		set
		{
			// Writes are dropped while the agent is disabled, as it is during ForceMovePositoin.
			if (navMeshAgent.enabled)
			{
				navMeshAgent.destination = value;
			}
		}

		get
		{
			return navMeshAgent.destination;
		}
	}

    public int WalkableMask
    {
        set
        {
            // Any mask other than -1 on a network hunter is logged as an error, because
            // SetNetworkNavMeshAgent expects -1 there. The value is still applied.
            if (value != -1)
            {
                if (IsNetworkHunter)
                {
                    Debug.LogError(string.Format("NetworkHunter 잘못된 설정 시도 : {0}", value));
                }
            }
            navMeshAgent.walkableMask = value;
        }
    }

    public void SetAnimationSpeed(float speed, string clipName)
    {
        // m_bip is indexed by clip name; a missing clip logs a warning and leaves all speeds as
        // they were.
        if (m_bip[clipName] == null)
        {
            Debug.LogWarning(string.Format("{2} (m_bip[clipName] == null), {0}에 {1}클립이 없습니다.", m_bip.name, clipName, name), transform);
            return;
        }
        m_bip[clipName].speed = speed;
    }

    // 플레이어의 위치를 y = 0에 고정합니다.
    public void SetGroundPosition()
    {
        this.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
    }

    /// <summary>
    /// HP and SP are filled to their maximums. Move speed is written to the field and also passed
    /// through SetSpeed.
    /// </summary>
    public void InitAttribute()
    {
        SetHP(HpMax);
        SetMana(SpMax);
        moveControll.moveSpeed = MoveSpeed;
        moveControll.SetSpeed(MoveSpeed);
    }


    #region OVERRIDE
    protected override void OnStart()
    {
        // Only these three hunter types register. The first player of a class wins, because
        // ContainsKey stops later ones from overwriting it.
        if (HunterType == HunterTypeEnum.ManualControl || HunterType == HunterTypeEnum.AutoControl || HunterType == HunterTypeEnum.AutoControlChangeable)
        {
			if (!Players.ContainsKey(classType))
			{
				Players[classType] = this;
			}
		}

        isSetPotionDringWherePercent = false;

        base.OnStart();

        // The renderer stays hidden during setup and is shown again at the end of OnStart.
        if (meshRenderer != null)
        {
            meshRenderer.enabled = false;
        }

        SetPotionDrinkWherePercent();



        StartCoroutine(AttachSelectMark(0.0888f, new Color32(0, 255, 138, 255)));

        gHStage = GHStage.instance;

		classAttribute = GHGlobal.classAttributeMap[classType];

        GlobalData.PlayerData pData = GlobalData.instance.playerDataMap[classType];

        // Network actors take their level from the network character data; local players take it
        // from gHGlobal.
        if (IsNetworkActor)
        {
			playerAttribute = pData.playerAttributeMap[(byte)NetUserCharacter.nLev];
        }
        else
        {
            playerAttribute = pData.playerAttributeMap[(byte)gHGlobal.GetLevel(classType)];
        }

        InitUpgradeValue(null);

        // float.MinValue is earlier than any Time.time, so no previous attack is on record.
        LastAttackTime = float.MinValue;

        navMeshAgent.avoidancePriority = 20;
        spawnPool = LimitPool.instance;
        bloodAlert = BloodAlert.instance;

        playerDie = option.playerDieName;

		stunTimeEffect = option.stunTimeEffectName;
		frozenTimeEffect = option.frozen.effectName;
		attackedText = option.attackedTextName;
        // Names set on the component are kept; only empty ones fall back to the option defaults.
        if (string.IsNullOrEmpty(levelUpEffect))
        {
            levelUpEffect = option.levelUpEffectName;
        }
        if (string.IsNullOrEmpty(noSpEffect))
        {
            noSpEffect = option.noSpEffectName;
        }
        if (string.IsNullOrEmpty(dodgeEffect))
        {
            dodgeEffect = option.dodgeEffectName;
        }

		// The scene must contain StageUIRoot with this child path, or the lookups fail with a null
		// reference.
		Transform defaultRootTransform = GameObject.Find("StageUIRoot").transform;



		comboText = defaultRootTransform.Find("Camera/NoneStaticPanel/TopLeftAnchor/comboText").GetComponent<ComboAnimation>();

		// The trail's colours are saved before emission is turned off.
		_trail = transform.GetComponentInChildren<MeleeWeaponTrail>();
		if (_trail)
		{
			keepTrailColos = _trail.Colors;
			SetEmitTrail(false);
		}


        gHGlobal = GHGlobal.instance;

        // 초기 State
        state = State.Normal;
		pauseState = false;

		FrontDirectionToMovingDirection = false;

		// Name, volume and pitch are taken from the option as a set, and only when the name is
		// empty.
		if (string.IsNullOrEmpty(runAudio))
		{
			runAudio = option.runAudio.audioName;
			runVolume = option.runAudio.volume;
			runPitch = option.runAudio.pitch;
		}

		if (string.IsNullOrEmpty(attackedAudio))
		{
			attackedAudio = option.attackedAudio.audioName;
			attackedVolume = option.attackedAudio.volume;
			attackedPitch = option.attackedAudio.pitch;
		}

		if (string.IsNullOrEmpty(dieAudio))
		{
			dieAudio = option.dieAudio.audioName;
			dieVolume = option.dieAudio.volume;
			diePitch = option.dieAudio.pitch;
		}

        RefreshSelectPlayer();

        InitAttribute();
        

        // Only local players tell the slot manager which class is selected; every player
        // initialises its character slot.
        if (IsNetworkActor == false)
        {
            if (CharacterSlotManager.instance)
            {
                CharacterSlotManager.instance.SelectClass(classType, false);
            }
        }

        CharacterSlotManager.InitCharacterSlot(this);
        
        if (meshRenderer != null)
        {
            meshRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Waits one frame at a time until m_bip is assigned. It then plays infoIdle when that is asked
    /// for and the clip exists, and idle otherwise.
    /// </summary>
    IEnumerator MenuAnimationInit(bool playInfoIdle)
    {
        while (m_bip == null)
        {
            yield return null;
        }
        if (playInfoIdle && m_bip.GetClip(AniKind.infoIdle) != null)
        {
            PlayAnimation(AniKind.infoIdle, false);
        }
        else
        {
            PlayAnimation(AniKind.idle, false);
        }
    }

    /// <summary>
    /// Network game modes wait one frame first. The audio clips arrive through load callbacks, and
    /// the effect bundles are preloaded by coroutines that are not awaited. The HP bar is built
    /// only outside Menu. PutOnCloth is awaited because the later steps read m_bip and its
    /// renderers. readyState moves only from NotReady to InitBundle, so a later state is never
    /// overwritten.
    /// </summary>
    IEnumerator InitAssetBundleRedyToLoad()
    {
        if (PartyPlayManager.IsNetworkGameMode)
        {
            yield return null;
        }


        GlobalDelegate.instance.BundleLoadAndExcute(runAudio, delegate(string bundleName)
        {
            runAudioClip = BundleManager.Load(bundleName, typeof(AudioClip)) as AudioClip;
        });
        GlobalDelegate.instance.BundleLoadAndExcute(attackedAudio, delegate(string bundleName)
        {
            attackAudioClip = BundleManager.Load(bundleName, typeof(AudioClip)) as AudioClip;
        });
        StartCoroutine(BundleManager.ReadyToLoadAssetBundle(attackedText));
        StartCoroutine(BundleManager.ReadyToLoadAssetBundle(noSpEffect));
        StartCoroutine(BundleManager.ReadyToLoadAssetBundle(dodgeEffect));
        StartCoroutine(BundleManager.ReadyToLoadAssetBundle(attackedText));

        if (StagePropertie.GameMode != GHGlobal.GameMode.Menu)
        {
            GlobalDelegate.instance.BundleLoadAndExcute(hPbarMeshName, delegate(string bundleName)
            {
                GameObject temp = (GameObject)BundleManager.InstantiateObject(bundleName);
                // The HP bar is parented to the player at the effect position, so it follows the
                // player.
                temp.transform.position = GetEffectPos();
                temp.transform.parent = transform;

                SetHpBarPos(temp.transform);


                hitPointMesh = temp.transform.FindChild("HpBar").GetComponent<UIFilledSprite>();
                hitPointMesh.enabled = false;
                hitPointMesh.enabled = true;
                // 마나 메시
                manaPointMesh = temp.transform.FindChild("SpBar").GetComponent<UIFilledSprite>();
            });
        }
        yield return StartCoroutine(PutOnCloth());

        ChangeOutlineMaterial();
        mainWeapon = m_bip.GetComponentInChildren<MeleeWeapon>();
        if (mainWeapon)
        {
            // The weapon collider is a trigger and starts disabled.
            mainWeapon.GetComponent<Collider>().isTrigger = true;
            mainWeapon.GetComponent<Collider>().enabled = false;
        }

        InitAnimationSpeed();

		// Menu uses infoIdle when it exists and BossRaid uses plain idle; other modes do not start
		// an idle clip here.
		if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
		{
			StartCoroutine(MenuAnimationInit(true));
		}
        else if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
        {
            StartCoroutine(MenuAnimationInit(false));
        }

    

		if (readyState == ReadyState.NotReady)
		{
			readyState = ReadyState.InitBundle;
		}
    }

	public ReadyState GetReadyState()
	{
		return readyState;
	}

    /// <summary>
    /// If no renderer is cached yet, the first SkinnedMeshRenderer whose name does not end with
    /// "ace" is used. If all of them do, each one is logged and the first is used. Shadows are cast
    /// only in Menu, and only when useRealShadow is set. The outline shader is used in the listed
    /// modes when outlines are enabled; otherwise Menu gets Mobile/Diffuse and the other modes get
    /// Unlit/Texture. originalShader stores the result for later restores.
    /// </summary>
    public void ChangeOutlineMaterial()
    {
        if (meshRenderer == null)
        {
            SkinnedMeshRenderer[] smrs = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (smrs.Length == 0)
            {
                Debug.LogError("smrs.Length == 0");
                return;
            }

			bool bFindTarget = false;

			for(int i=0;i<smrs.Length;++i)
			{
				if (!smrs[i].name.EndsWith("ace") )
				{
					meshRenderer = smrs[i];
					bFindTarget = true;
					break;
				}
			}

			if(bFindTarget == false)
			{
				for(int i=0;i<smrs.Length;++i)
				{
					Debug.LogError(string.Format("smrs.Length == 0 :: {0}", smrs[i]));
				}

				meshRenderer = smrs[0];
			}
        }

        if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
        {
            meshRenderer.castShadows = useRealShadow;
        }
        else
        {
            meshRenderer.castShadows = false;
        }
        meshRenderer.receiveShadows = false;

		if (GHGlobal.instance.EnableOutLine &&
			(StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar || 
				StagePropertie.GameMode == GHGlobal.GameMode.Menu ||
				StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena ||
                StagePropertie.GameMode == GHGlobal.GameMode.BossRaid ||
                StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon))
		{
			if (toonShader == null)
			{
				// The toon shader is found once and cached.
				toonShader = Shader.Find("Toon/Basic Outline");
			}

			meshRenderer.material.shader = toonShader;
			meshRenderer.material.SetColor("_OutlineColor", Color.black);
			meshRenderer.material.SetColor("_Color", Color.white);
			meshRenderer.material.SetFloat("_Outline", GoblinHunterOption.instance.colorDefines.hunterEdgeWidth);
		}
		else
		{
            if (StagePropertie.GameMode == GHGlobal.GameMode.Menu)
            {
                meshRenderer.material.shader = Shader.Find("Mobile/Diffuse");
            }
            else
			meshRenderer.material.shader = Shader.Find("Unlit/Texture");
		}

        originalShader = meshRenderer.material.shader;
    }

    /// <summary>
    /// The class entry is removed only if it points to this player, so destroying a second player
    /// of the same class leaves the first registered. If this player's listener was active, it is
    /// turned off and the BGM player's listener is turned back on.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        NetworkPlayer.Remove(NetworkID);

        skillGradeMap = null;

        if (Players.ContainsKey(classType))
        {
            if (Players[classType] == this)
            {
                Players.Remove(classType);
            }
        }
        AllPlayers.Remove(this);
        if (this == SelectPlayer)
        {
            SelectPlayer = null;
        }

        if (audioListener != null)
        {
            if (audioListener.enabled == true)
            {
                audioListener.enabled = false;

                BGMPlayer.SetEnableAudioListner(true);
            }
        }

        StopAllCoroutines();
    }

    protected virtual void InitAnimationSpeed()
    {
        // Entries with an empty clip name are skipped.
        foreach (AnimaintionClipSpeedModifyStruct data in modifySpeed)
        {
            if (data.clipName.Length == 0)
            {
                continue;
            }
            SetAnimationSpeed(data.speed, data.clipName);
        }
    }

    #endregion

    #region  SelectPlayerControll
    public static Player SelectPlayer
    {
        get { return m_selectPlayer; }
        set { m_selectPlayer = value; }

    }


    #endregion SelectPlayerControll



    public override bool IsDie()
    {
        return state == State.Die;
    }
    
    public bool LockAction
    {
        get
        {
            return lockAction;
        }
        
        set
        {
            lockAction = value;
        }
    }

	public bool FrontDirectionToMovingDirection
	{
		get
		{
			return frontDirectionToMovingDirection;
		}

		set
		{
			frontDirectionToMovingDirection = value;
		}
	}

	/// <summary>
	/// The short form passes false, so calling it also clears LockAction.
	/// </summary>
	public void Lock(bool moveLock, GHMouseMove.LookAtType lookLock, bool pause)
	{
		Lock(moveLock, lookLock, pause, false);
	}

	public void Lock(bool moveLock, GHMouseMove.LookAtType lookLock, bool pause, bool _lockAction)
	{
		moveControll.lockSpeed = moveLock;
		moveControll.LockLookAt = lookLock;
		pauseState = pause;
		LockAction = _lockAction;
	}
    #region FSM

	/// <summary>
	/// Passed as the callback to StartStunSpeed. It removes the stun effect and lets stun attacks
	/// take effect again.
	/// </summary>
	void StunObjectDestroy()
	{
		if (stunObject)
		{
			Destroy(stunObject);
		}

		stunObject = null;
		isDisabledAttackedTypeMap[AttackedType.StunAttack] = false;
	}

	/// <summary>
	/// Same as StunObjectDestroy, but for the frozen effect and AttackedType.Frozen.
	/// </summary>
	void FrozenObjectDestroy()
	{
		if (frozenObject)
		{
			Destroy(frozenObject);
		}

		frozenObject = null;
		isDisabledAttackedTypeMap[AttackedType.Frozen] = false;
	}

    void OnBreakAttackedMove(AttackedType attackedType)
    {
        OnExitAttackedMove(attackedType);
    }

    /// <summary>
    /// Undoes what AttackedMove set. The animation and action locks are cleared, and a looping clip
    /// is stopped. After a knockback a local player gets back the button that showed the getup
    /// skill, and its skill buttons are refreshed. Manual types get back the move speed that
    /// knockback set to zero. Looking follows the keyboard direction again.
    /// </summary>
    void OnExitAttackedMove(AttackedType attackedType)
    {
		ingAttackedMove = false;
        lockAnimation = false;
        LockAction = false;
        if (m_bip.wrapMode == WrapMode.Loop)
        {
            StopAnimation();
        }


        if (attackedType == AttackedType.KnockbackAttack )
        {
			if (!IsNetworkActor)
			{
				playerAttackBase.screenButtons[playerAttackBase.getupAttackSkill.key].ReSetSkill();
				playerAttackBase.RefreshSkillButtonEnable(false);	
				
			}
        }
        if ( HunterType == HunterTypeEnum.ManualControl || HunterType == HunterTypeEnum.NetworkManual )
        {
            moveControll.SetSpeed(MoveSpeed);
        }
        moveControll.LockLookAt = GHMouseMove.LookAtType.KeyboardDirection;
    }


    /// <summary>
    /// Reads damageStruct once at the start. It chooses a clip and a cooldown by attack type, turns
    /// away from the attacker and slides back by moveBack, waits out the motion, and for knockback
    /// plays the down and getup clips. It then chooses the next FSM by hunter type. A StateChange
    /// at any checkpoint ends it early through OnBreakAttackedMove.
    /// </summary>
    public IEnumerator AttackedMove()
    {
		ingAttackedMove = true;
        if (HunterType == HunterTypeEnum.ManualControl || HunterType == HunterTypeEnum.NetworkManual)
        {
            StateChange = false;
        }
        NavAgentUpdate(false);
		attackedType = damageStruct.attackedType;
        Vector3 attackPosition = damageStruct.attackPosition;
        float moveBack = damageStruct.moveBack;

        // 경직일때는 밀림이 없다.
        if (attackedType != AttackedType.NoMotion)
        {
            string clipName = AniKind.attackedJump;
            float motionBlendingTime = 0.5f;

            string lastClipName = AniKind.attackedGetUp;
            float addFirstClipAnimationTime = 0;
            switch (attackedType)
            {
                // 일반공격
                case AttackedType.DefaultAttack:
                    clipName = AniKind.attacked;
                    motionBlendingTime = 0.00f;
					// The cooldown is scaled in WindowDungeon: with an interval of 2 and a ratio
					// of 0.5, the next hit reaction is allowed 1 second later.
					nextAttackedEnableTime = Time.time
						+ nextDefaultAttackedInterval
						* (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon ? GHStage.HellModeAttackedEnableTimeRatio : 1);
                    break;
                // 스턴 공격
                case AttackedType.StunAttack:
                case AttackedType.Frozen:
					// Further stun or frozen hits are blocked until the matching destroy callback
					// clears the flag.
					isDisabledAttackedTypeMap[damageStruct.attackedType] = true;

                    clipName = AniKind.stun;
                    addFirstClipAnimationTime = stunStopTime + damageStruct.skillStunTime;

                    // 이펙트를 표시
					string _effectName = string.Empty;
					GameObject _effectObj;

					if (attackedType == AttackedType.StunAttack)
					{
						_effectName = stunTimeEffect;
						_effectObj = stunObject;
					}
					else
					{
						_effectName = frozenTimeEffect;
						_effectObj = frozenObject;
					}

					// An effect is created only if none is alive, so a second stun reuses the
					// effect that is already there.
					if (!string.IsNullOrEmpty(_effectName) && _effectObj == null)
					{
                        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_effectName));
                        // Loading the bundle can take several frames. If the player died in the
                        // meantime, the coroutine stops before creating the effect.
                        if (state == State.Die)
                        {
                            yield break;
				        }
						_effectObj = (GameObject)BundleManager.InstantiateObject(_effectName, GetEffectPos(), Quaternion.identity);

						MoveToTarget moveToTarget = _effectObj.GetComponent<MoveToTarget>();
						if (moveToTarget == null)
						{
							moveToTarget = _effectObj.AddComponent<MoveToTarget>();
						}

						// The effect follows the player's transform.
						moveToTarget.target = transform;
					}

                    nextAttackedEnableTime = Time.time + nextStunAttackedInterval
						* (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon ? GHStage.HellModeAttackedEnableTimeRatio : 1);

					if (attackedType == AttackedType.StunAttack)
					{
						stunObject = _effectObj;
					}
					else
					{
						frozenObject = _effectObj;
					}

                    break;
                case AttackedType.KnockbackAttack:
					nextAttackedEnableTime = Time.time + nextKnockbackAttackedInterval
						* (StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon ? GHStage.HellModeAttackedEnableTimeRatio : 1);
                    break;
                default:
                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.Log("error current attacktype = " + attackedType);
                    }
                    break;
            }
            if (attackedType == AttackedType.KnockbackAttack)
            {

                LockAction = true;
                moveControll.SetSpeed(0); // 잠시 멈춤
                moveControll.LockLookAt = GHMouseMove.LookAtType.FixDirection;

				// The getup attack becomes usable getupAttackLocktime seconds from now.
				playerAttackBase.getupAttackEnableTime = Time.time + playerAttackBase.getupAttackLocktime;

				if (!IsNetworkActor)
				{
					// For a local player the getup skill's button shows the getup skill, and every
					// other button is locked.
					playerAttackBase.screenButtons[playerAttackBase.getupAttackSkill.key].SetSkill(playerAttackBase.getupAttackSkill);
					foreach (GHScreenButton button in playerAttackBase.screenButtons.Values)
					{
						if (button == playerAttackBase.screenButtons[playerAttackBase.getupAttackSkill.key])
						{
							continue;
						}
						button.LockSkill();
					}
				}

			}
			else if (attackedType == AttackedType.StunAttack )
            {
                LockAction = true;
                // The stun lasts stunStopTime plus the skill's extra time, and recovery is
                // likewise the base plus the skill's extra; StunObjectDestroy runs at the end.
                gHStage.StartStunSpeed(this, stunStopTime + damageStruct.skillStunTime
                    , stunStopRecoveryTime + damageStruct.skillStunRecoveryTime, StunObjectDestroy);
            }
			else if (attackedType == AttackedType.Frozen )
            {
                LockAction = true;
                gHStage.StartStunSpeed(this, stunStopTime + damageStruct.skillStunTime
                    , stunStopRecoveryTime + damageStruct.skillStunRecoveryTime, FrozenObjectDestroy);
            }

            lockAnimation = true;
            // Flattening y keeps LookAt a turn about the vertical axis; the 180° turn then leaves
            // the player facing away from the attacker.
            attackPosition.y = transform.position.y;
            transform.LookAt(attackPosition);

            transform.Rotate(Vector3.up, 180, Space.Self);
            PlayAnimation(clipName, motionBlendingTime);

			// Stun and frozen last exactly addFirstClipAnimationTime. Other types last the clip
			// length plus that value, which is zero for them: a 0.6 s hit clip ends 0.6 s from
			// now.
			var endAniTime = (attackedType == AttackedType.StunAttack || attackedType == AttackedType.Frozen)
                ? Time.time + addFirstClipAnimationTime
                : (GetLengthAnimation(clipName) + Time.time + addFirstClipAnimationTime);

            Vector3 toDirection = attackPosition - transform.position;
            toDirection.Normalize();
            float endAttackedMoveTime = Time.time + attackedMoveTime;
            float startTime = Time.time;
            Vector3 startPosition = transform.position;
            // desPosition is moveBack units from the start, straight away from the attacker.
            Vector3 desPosition = (transform.position - toDirection * moveBack);
			while (endAniTime > Time.time)
			{
				if (StateChange) 
                {
                    OnBreakAttackedMove(attackedType);
                    yield break;
                }

				if (endAttackedMoveTime > Time.time)
				{
					float remainTime = Time.time - startTime;
					// remainTime holds elapsed time, so the Lerp weight falls from 1 to 0 and the
					// player moves from the start toward desPosition. With attackedMoveTime 0.4,
					// after 0.1 s the weight is 0.75, which is a quarter of the way.
					transform.position = Vector3.Lerp(desPosition, startPosition, (attackedMoveTime - remainTime) / attackedMoveTime);
				}

				yield return null;

				// Death is checked after each frame. Network actors switch to the AiDie FSM before
				// the coroutine stops.
				if (state == State.Die)
				{
					if (IsNetworkActor)
					{
						SetFsm(AiDie);
                    }
					yield break;
				}
			}

            StopAnimation();

            //피격 모션 중에 스킬 사용.
            if (StateChange) 
            {
                OnBreakAttackedMove(attackedType);
                yield break;
            }
            if (attackedType == AttackedType.KnockbackAttack)
            {
                // 넉백되서 다운된 상태
                clipName = AniKind.attackedDown;
                PlayAnimation(clipName);
                // Here endAniTime holds a duration, which is passed straight to WaitForSeconds.
                endAniTime = GetLengthAnimation(clipName); ;
                yield return new WaitForSeconds(endAniTime);
            }

            //피격 모션 중에 스킬 사용.
            if (StateChange) 
            {
                OnBreakAttackedMove(attackedType);
                yield break;
            }
            //피격 모션끝 이동 가능;
            LockDirection(false);

            // 넉백 강제로 일어나야 하기때문에 현재 혼자 예외처리 함.
            if (attackedType == AttackedType.KnockbackAttack)
            {
                // Getting up is forced after a knockback. Speed is held at zero for
                // getUpPositionLockTime and actions are locked for getUpActionLockTime. The loop
                // runs until the getup clip ends, unless StateChange is set first.
                float clipLength = GetLengthAnimation(lastClipName);
                StartCoroutine(SetSpeedPow(0, 0, 0, getUpPositionLockTime, false));
                LockActionDuration(getUpActionLockTime);
                PlayAnimation(lastClipName);
                endAniTime = clipLength + Time.time;
                while (endAniTime > Time.time)
                {
                    if (StateChange) 
                    {
                        OnBreakAttackedMove(attackedType);
                        yield break;
                    }

                    yield return null;
                }
            }
        }

        // Chooses the FSM that runs after the reaction. Manual types clear it only while a control
        // mode change is under way.
        switch (HunterType)
        {
            case HunterTypeEnum.NetworkAuto:
                if (IsOfflineActor)
                {
                    NetworkValueCheckFsm = DefaultPositionMoveAC;
                }
                else
                {
		            SetFsmValueCheck(NetworkWaitFsm, true);
                }
                break;
            case HunterTypeEnum.ManualControl:
            case HunterTypeEnum.NetworkManual:
                if (ingChangeControlMode)
                {
                    NetworkValueCheckFsm = null;
                }
                break;
            case HunterTypeEnum.AutoControl:
                NetworkValueCheckFsm = DefaultPositionMoveAC;
                break;
            case HunterTypeEnum.AutoControlChangeable:
                NetworkValueCheckFsm = DefaultPositionMove;
                break;
        }
        // Normal completion also goes through OnBreakAttackedMove, so the locks set above are
        // cleared.
        OnBreakAttackedMove(attackedType);
	}
	//------------------------------------------------------------------------------------

    #endregion
    
    #region Hp
	public void StopAllCoroutinesAndRestoreProperties(bool forceStop = false)
	{
        // The trail, animation lock, buff speed and control-mode flag are reset. A running
        // attacked move is wound down first, because stopping the coroutines would skip its
        // cleanup.
        SetEmitTrail(false);
        lockAnimation = false;
        buffSpeedRatio = 1.0f;
        ingChangeControlMode = false;

		if(ingAttackedMove)
		{
			OnBreakAttackedMove(attackedType);
		}



		// Coroutines are stopped only for manual types or when forceStop is set.
		if (forceStop || HunterType == HunterTypeEnum.ManualControl || HunterType == HunterTypeEnum.NetworkManual)
		{
			StopAllCoroutines();
		}
        // The loop sound is removed from the shared list of loop clips.
        if(ingLoopSoundPlay != null)
        {
            Attackable.loopPlayedAudioClips.Remove(ingLoopSoundPlay);
        }
	}
    #endregion

    public override int GetHP()
    {
        // HitPoint is converted through float and truncated toward zero: 12.9 becomes 12.
        var _tmp = (float)HitPoint;
        return (int)_tmp;
    }
    public override void HpRecoveryOnOwnerAttackEvent(float value)
    {
        // value is a fraction of max HP: 0.1 with HpMax 500 heals 50.
        RecoveryHP(HpMax * value);
    }

    public bool IsLockChangeControllerMode()
    {
        if (ingChangeControlMode)
        {
            return true;
        }
        else
        {
            return false;
        }
    }






    #region FSM



    #region NETWORK

    /// <summary>
    /// Numbering continues from the base class's tabIndex, and each AddMethod moves it on. The
    /// index each method receives therefore depends on this order.
    /// </summary>
    int RegistFsmMethod()
    {
        int tabIndex = base.RegistFsmMethod();

        AddMethod(AiDie, ref tabIndex);
        AddMethod(AttackedMove, ref tabIndex);
        AddMethod(DefaultPositionMove, ref tabIndex);
        //Offline 용 함수 AC == Auto Control
        AddMethod(DefaultPositionMoveAC, ref tabIndex);
        AddMethod(IdleAnimation, ref tabIndex);

        AddMethod(IdleAnimationAC, ref tabIndex);
        AddMethod(MoveToPosition, ref tabIndex);
        AddMethod(MoveToPositionAC, ref tabIndex);
        AddMethod(MoveToPositionAttack, ref tabIndex);
        AddMethod(OnAttack, ref tabIndex);
        AddMethod(SkillMoveToPosition, ref tabIndex);
        AddMethod(SkillMoveToTarget, ref tabIndex);
		AddMethod(WaitIngAttack, ref tabIndex);

		AddMethod(WaitDefaultPositionMoveAC, ref tabIndex);
        AddMethod(PickUpAndUseItemAC, ref tabIndex);


        return tabIndex;
    }

	/// <summary>
	/// The override's entry point calls the RegistFsmMethod declared in this class.
	/// </summary>
	protected override void StartRegistFsmMethod() { RegistFsmMethod(); }

    #endregion

    #endregion
}
