/*
 * Runs a player's attacks and skills. Start binds the on-screen buttons to keys for a local player
 * only, waits for login data and calls InitAttacks, which merges attacks and chargeAttacks into
 * allAttacks, marks learned skills from the grade map, normalises effect damage and chains
 * default-linked attacks into a loop. Each frame Update reads key presses, charge holds and
 * instant-skill buttons and sends the chosen attack through ProcessCustomAttackEx, which checks
 * mana and button readiness before the component restarts and runs CustomAttackCo. CustomAttackCo
 * turns toward an auto-target, starts cooldowns, animation, sound, effects and locks, waits one
 * clip length and then restores the player. Network peers reach the same path through
 * ReceiveExcuteAttack, and flags such as slowTimeRunning and hiddenMeshRender let a full coroutine
 * stop still undo what the stopped coroutines changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

public class PlayerAttackBase : GHObject {
    [HideInInspector]
    public GHScreenButton attack1Button;
    	
    [HideInInspector]
    public GHScreenButton skill3Button;

    [HideInInspector]
    public GHScreenButton skill1Button;

    [HideInInspector]
    public GHScreenButton skill2Button;

    [HideInInspector]
    public GHScreenButton dashButton;

    protected Player player;

    protected NavMeshAgent navMeshAgent;

	public ParticleSystem dust;

    /// <summary>
    /// Lower and upper bounds for GetRandomMoveBack, which draws a float between them with both
    /// ends included.
    /// </summary>
    public float minEnemyMoveback = 0.1f;

    public float maxEnemyMoveback = 0.3f;

    /// <summary>
    /// Indexes into allAttacks, where attacks come first and chargeAttacks follow; InitAttacks uses
    /// them to fill defaultAttack and the other slot fields, so each must be below attacks.Length +
    /// chargeAttacks.Length.
    /// </summary>
    public int defaultAttackIndex = 2;

    public int targetDoubleClickSkillIndex = 1;

    public int groundDoubleClickSkillIndex = 7;

    public int dragSkillIndex = 6;

    public int getupAttackSkillIndex = 6;

    public float getupAttackLocktime = 0.8f;

    public int reviveAttackSkillIndex = 6;

    public CustomAttack defaultAttack;

    public CustomAttack targetDoubleClickSkill;

    public CustomAttack groundDoubleClickSkill;

    public CustomAttack dragSkill;

    public CustomAttack getupAttackSkill;

    /// <summary>
    /// Update holds back a pending getup skill until Time.time passes this value.
    /// </summary>
    [HideInInspector]
    public float getupAttackEnableTime;

    public CustomAttack reviveAttackSkill;

    /// <summary>
    /// Sentinel for "no combo in progress": InitAttacks sets its nextAutoAttackTime to
    /// float.MaxValue, so the auto-link check in Update can never fire while lastLinkAttack points
    /// here.
    /// </summary>
    [HideInInspector]
    public CustomAttack notLinkAttack;

    /// <summary>
    /// Sentinel for lastChargeAttack with key None, so Update can read lastChargeAttack.key before
    /// any charge key is pressed.
    /// </summary>
    [HideInInspector]
    public CustomAttack nullChargeAttack;

    [HideInInspector]
    public CustomAttack[] allAttacks;

    /// <summary>
    /// Skill ID lookup built by InitAttacks for actions received over the network; with duplicate
    /// IDs the later entry in allAttacks wins.
    /// </summary>
    public Dictionary<int, CustomAttack> allAttacksDic;

    [HideInInspector]
    public CustomAttack[] allAiAttacks;

    public CustomAttack[] attacks;

    public CustomAttack[] chargeAttacks;

    /// <summary>
    /// Window added to Time.time in AttackProcessBegin to form enableComboTime.
    /// </summary>
    float vaildContinueComboTime = 0.3f;

    /// <summary>
    /// Keyed by each button's KeyCode as assigned in Start; attacks reach their button through
    /// their own key, so an attack whose key is missing here has no button.
    /// </summary>
    public Dictionary<KeyCode, GHScreenButton> screenButtons = new Dictionary<KeyCode, GHScreenButton>();

    /// <summary>
    /// Skill ID to attack, used to resolve follow-up IDs into nextCustomAttackMap.
    /// </summary>
    public Dictionary<int, CustomAttack> skillsMap = new Dictionary<int, CustomAttack>();

    /// <summary>
    /// Newest spawned effect objects, capped at ten by DelayedEffect, kept so
    /// DestroyLastestInstiateEffect can remove them.
    /// </summary>
    List<GameObject> lastestInstiateEffect = new List<GameObject>();

	/// <summary>
	/// Starts as an empty attack, so the first default attack never equals it in the repeat check
	/// of ProcessCustomAttackEx.
	/// </summary>
	CustomAttack previousAttack = new CustomAttack();

	// 플레이어가 공격중인지 판별하는 변수
	public bool previusActionStart;

	int lastCombo;

    // 공격버튼을 사용하면 계산되는 시간
    float chargeKeyPressStartTime = float.MaxValue;

    /// <summary>
    /// float.MaxValue means no attack key is held: Time.time minus it is hugely negative, so the
    /// held-time comparisons in Update stay false.
    /// </summary>
    float lastAttackKeyPressStartTime = float.MaxValue;

	protected float endAttackTime;
	
	float enableComboTime;
	
	// 연결된 공격을 못하게 잠그는 변수
	bool lockLinkAction;

    // 현재 공격중인지 활인하는 변수
    public CustomAttack currentUseAttack;

    public bool ingAttackAnimation;
	
    // 이전이 연결된 액션(일반 공격)
    public CustomAttack lastLinkAttack;
	// 이전이 차지 이펙트
    CustomAttack lastChargeAttack;

	/// <summary>
	/// True once the current charge has fired or reached full charge; it stops Update from slowing
	/// movement further and from spawning the full-charge effect again.
	/// </summary>
	bool showHalfTimeChargeEffect;

	/// <summary>
	/// Instant skill picked up by Update and fired on a later pass once locks allow;
	/// instanceSkillEnable marks that one is pending.
	/// </summary>
	CustomAttack instanceEnableSkill;

	bool instanceSkillEnable;

	/// <summary>
	/// Set while StartSlowTime holds a reduced time scale, so StopAllCoroutinesAndRestoreProperties
	/// can put it back to 1 when that coroutine is cut short.
	/// </summary>
	bool slowTimeRunning;

	/// <summary>
	/// Renderer currently switched to the transparent shader by HideCharacter, kept so an early
	/// stop can restore the Unlit/Texture shader.
	/// </summary>
	SkinnedMeshRenderer hiddenMeshRender;

	#region Serialized

	[Serializable]
	public class PetSkillAttribute {
		public enum useTargetType {
			nearest,
			enemyGroupFirst,
			minimumHpBuffParty,
			minimumHpBuffSelectPlayer,
			selectPlayer,
			ManyMonsterCount,
			ManyPlayerCombo,
		}

		/// <summary>
		/// InitAttacks puts an attack into allAiAttacks only when this is set.
		/// </summary>
		public bool useAiSkill;

		public float addCoolTime;

		public float useableSkillDistance = 5f;

		public float targetSearchDistance = 10f;

		public float chance = .5f;

		public useTargetType useTarget;

		public int useTargetValue = 10;

		public float activeBuffHp = 1;
		
		public float increaseBuffChanceOnHp = .1f;

		[HideInInspector]
		public float increasedChance;
	}

	public enum InputEvent
	{
		down, up
	}

	public enum UseWeaponType
	{
		rightWeapon,
		leftWeapon,
		none,
		both
	}

    public delegate IEnumerator FunctionPointerCo();

	protected delegate void FunctionPointer();

	[Serializable]
	public class CustomAttack {
		public enum LinkType
		{
			None,
			DefaultAttack,
			NextSkill
		}

		public string skillName;
		
		/// <summary>
		/// Search radius for auto-targeting in CustomAttackCo; 0 or less turns targeting off, and
		/// boss raids triple it.
		/// </summary>
		public float autoTargetDistance;

		/// <summary>
		/// Full cone width in degrees; CustomAttackCo halves it before searching, so 90 accepts
		/// targets up to 45° either side.
		/// </summary>
		public float autoTargetAngle = 90f;
		
		public bool findNearTargetOnAngleTargetIsNull = true;

		/// <summary>
		/// Recomputed by InitAttacks from the player's grade map; ProcessCustomAttack drops attacks
		/// where it is false.
		/// </summary>
		public bool learnedSkill;

		public string aniClipName;

		/// <summary>
		/// Also selects this attack's screen button and its Player.KeyCache entry.
		/// </summary>
		public KeyCode key;

		public int skillID;

		public float forceMoveBack;

	    public float slowTime;

	    public float timeScale = 0.3f;

        /// <summary>
        /// Follow-up skill IDs; InitAttacks resolves them into nextCustomAttackMap on the button's
        /// original attack, keyed by each follow-up's own key.
        /// </summary>
        public int[] nextAttackSkillIds;

        public Dictionary<KeyCode, CustomAttack> nextCustomAttackMap = new Dictionary<KeyCode, CustomAttack>();
        
        public string normalButtonName = string.Empty;
        public string pressedButtonName = string.Empty;

        public PetSkillAttribute aiSkillAttribute;

		#region New
		
		/// <summary>
		/// Above 0, CustomAttackCo enables sword damage; it is also how long the first follow-up is
		/// shown on the button.
		/// </summary>
		public float attackingTime = .5f;

		public float physicalDamageRatio = 1;

		public float targetMoveBack = 1;

		public Attackable.AttackedType attackType = Attackable.AttackedType.DefaultAttack;

		public bool dontReduceMoveSpeed;

		public bool propOnlyRealColliding;

		public bool repeatedAttack;
		
		public Attackable.DamageOption damageOption;
		
		public float stunTime;
		
		public float stunRecoveryTime;

        public PlayerAttackBase.UseWeaponType useWeaponType;

		public GlobalData.PlayerSkillAttribute skill;

		[HideInInspector]
		public float nextEnableTime;

		public float trailTime = .5f;

		public CustomEffect[] effects;

		public bool walkEffect = true;

	    public InputEvent keyEvent;

	    public LinkType isLink;

		public string aniPrevClipName;

		// 콤보공격시 다음번 공격까지 쿨타임
	    public float nextAutoAttackTime;

	    /// <summary>
	    /// Set by InitAttacks for default-linked attacks; the last attack of a chain points back to
	    /// the first.
	    /// </summary>
	    public CustomAttack nextAttack;

		public CustomAttack prevAttack;

		public float moveStartDelay;

		public float moveStartSpeed;

		public float moveEndSpeed;

		public float moveSpeedInterval;

		// 연속적으로 속도 변경
		public Player.ChangeSpeedVariable[] changeSpeeds;

		/// <summary>
		/// Seconds added to Time.time for player.nextAttackedEnableTime, scaled in WindowDungeon
		/// mode.
		/// </summary>
		public float notAttackedTime;

		/// <summary>
		/// When set, CustomAttackCo blocks default-linked attacks for lockLinkActionTime seconds,
		/// or for the whole clip when that is 0 or less.
		/// </summary>
		public bool lockLinkAction;

		public float lockLinkActionTime;

		/// <summary>
		/// When set, CustomAttackCo locks the player's actions for lockActionTime seconds, or for
		/// the whole clip when that is 0 or less.
		/// </summary>
		public bool lockAction;

		public float lockActionTime;

        public bool lookAtMousePosition;

        
        public bool lockRotation;

		public float lockRotationTime;

        public bool lockDirection;

		public float lockDirectionTime;

        /// <summary>
        /// Above 0, passed with lockDirectionDuration to LockDirectionDuration for manually
        /// controlled players.
        /// </summary>
        public float startLockDirection;

        public float lockDirectionDuration;
		
        public AudioClip audioClip;

		public float audioDelay;

		public float audioVolume;

		public float audioPitch;
		
		public AnimationClip cameraAniClip;

		public float cameraStartDelay;

		public float cameraMoveTime;

		public bool lookAtCharging;
		
		public bool hideCharacter;

		/// <summary>
		/// HideCharacter waits hideStartTime seconds, then keeps the transparent shader for
		/// hideTime seconds.
		/// </summary>
		public float hideStartTime = .2f;

		public float hideTime = .4f;

		public Color transColor;

		/// <summary>
		/// Above 0 marks a charge attack: Update fires it only when its key is released after being
		/// held at least this long, and InitAttacks never makes it a button's original attack.
		/// </summary>
		public float chargeTime;

		// 차지 키를 누르는 시간이 모자름
		[HideInInspector]
		public bool doesAction;

		// 차지가 완료되면 출력되는 위한 이펙트
		public GameObject fullTimeChargeEffect;

		/// <summary>
		/// Move speed applied while the charge key is held and the charge is not yet full.
		/// </summary>
		public float chargeMoveSpeed = 2;
		#endregion
	}

	[Serializable]
	public class CustomEffect
	{
		public GameObject effect;

		public bool moveToMadePlayer;

		public bool syncPlayerRatate;

		public bool useSwordAttackEffect;		

		/// <summary>
		/// x and z run along the player's right and forward at spawn time; y is added straight to
		/// world height.
		/// </summary>
		public Vector3 appearOffeset;

		public float effectScale;

		public float appearEffectTime;

		/// <summary>
		/// Copied to each Damageable's beginDamageTime.
		/// </summary>
		public float damageStartTime;
		
		public bool useAttackDamage;

		public float damageRange;

		/// <summary>
		/// Weight among the attack's effects; InitAttacks turns the weights into realDamageRatio
		/// shares.
		/// </summary>
		public float damageRatio = 1;

		/// <summary>
		/// Normalised share of the attack's damage, filled in by InitAttacks.
		/// </summary>
		[HideInInspector]
		public float realDamageRatio = 1;

        /// <summary>
        /// DelayedEffect copies this to each Damageable except ones already set to ChainLightning.
        /// </summary>
        public Attackable.AttackedType attackType = Attackable.AttackedType.KnockbackAttack;
        
		public float targetMoveBack = 1;

		public Attackable.DamageOption damageOption;

		public float stunTime;
		
		public float stunRecoveryTime;

		public float cameraStartDelay;
		public AnimationClip cameraAniClip;
		public float cameraMoveTime;
	}

	#endregion

	internal float GetRandomMoveBack()
	{
		return UnityEngine.Random.Range (minEnemyMoveback, maxEnemyMoveback);
	}

	/// <summary>
	/// Registers with SceneLoader's list of components whose coroutines are stopped; Start
	/// registers again.
	/// </summary>
	protected override void OnAwake ()
	{
		base.OnAwake ();
		SceneLoader.needStopAllCorutineComponents.Add (this);
	}

	/// <summary>
	/// Clears each skill's back-reference to the player; allAttacks is filled only by InitAttacks.
	/// </summary>
	void OnDestroy()
	{
        base.OnDestroy();
        foreach (var attack in allAttacks)
        {
            attack.skill.player = null;
        }
	}
	
	/// <summary>
	/// Start assigns skill1Button only for a player that is not a network actor.
	/// </summary>
	public bool IsInitScreenButton()
	{
		return skill1Button != null;
	}
	
	/// <summary>
	/// Runs as a coroutine so it can wait for login data before InitAttacks; buttons are found
	/// first because InitAttacks fills screenButtons[...].OriginalAttack.
	/// </summary>
	IEnumerator Start ()
	{
		SceneLoader.needStopAllCorutineComponents.Add (this);
		dust = gameObject.GetComponentInChildren<ParticleSystem> ();
		navMeshAgent = GetComponent<NavMeshAgent> ();
		if (navMeshAgent == null) {
			navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
		}

		player = GetComponent<Player>();
		HUDController.CharacterButtonType character = HUDController.GetButton(player.classType);
		if(!player.IsNetworkActor) {
			Transform buttonGameObject = character.buttons.transform;
			HUDController.SetActiveButton(character.classType);
			attack1Button = buttonGameObject.FindChild ("attack1Button").GetComponent<GHScreenButton>();
            skill1Button = buttonGameObject.FindChild("skill1Button").GetComponent<GHScreenButton>();
            skill2Button = buttonGameObject.FindChild("skill2Button").GetComponent<GHScreenButton>();
			skill3Button = buttonGameObject.FindChild ("skill3Button").GetComponent<GHScreenButton>();
			dashButton = buttonGameObject.FindChild ("dashButton").GetComponent<GHScreenButton>();
			// Key가 연결됨
			attack1Button.keycode = KeyCode.Mouse0;
			dashButton.keycode = KeyCode.Space;
            skill1Button.keycode = KeyCode.LeftShift;
            skill2Button.keycode = KeyCode.Q;
            skill3Button.keycode = KeyCode.Mouse1;


            // Map keys are the default keycodes just assigned, before the saved key settings are
            // applied at the end.
            screenButtons[attack1Button.keycode] = attack1Button;
            screenButtons[dashButton.keycode] = dashButton;
            screenButtons[skill1Button.keycode] = skill1Button;
            screenButtons[skill2Button.keycode] = skill2Button;
            screenButtons[skill3Button.keycode] = skill3Button;

			// 버튼 연결
			foreach(GHScreenButton instance in screenButtons.Values) {
				if (instance != null) {
					instance.InitPrefab();
				}
			}
		}

        // 서버 정보를 얻어옴
        while (!GHGlobal.instance.initLoginData) {            
            yield return null;
        }

        // 공격정보를 셋
        InitAttacks ();
		
		// Attack and dash are always enabled; other buttons light up only for attacks that
		// InitAttacks marked learned.
		if(!player.IsNetworkActor) {
			attack1Button.isEnable = true;
			dashButton.isEnable = true;

			// 스킬을 배운 버튼이면 버튼 이미지 이용가능으로 변경
			foreach (var instance in allAttacks) {
				if (instance.learnedSkill) {
					if (screenButtons.ContainsKey(instance.key)) {
						screenButtons[instance.key].isEnable = true;
					}
				}
			}

            RefreshSkillButtonEnable (true);
			player.GetPlayerKeycode (); //환경설정 keycode 적용
		}
	}

    /// <summary>
    /// Returns through _btn the button stored under that button's current keycode; an unknown name
    /// leaves _btn unchanged.
    /// </summary>
    public void SendButtonKeycode(string _str, ref GHScreenButton _btn)
    {
        switch (_str)
        {
            case "attack1":
                _btn = screenButtons[attack1Button.keycode];
                break;
            case "skill1":
                _btn = screenButtons[skill1Button.keycode];
                break;
            case "skill2":
                _btn = screenButtons[skill2Button.keycode];
                break;
            case "skill3":
                _btn = screenButtons[skill3Button.keycode];
                break;
            case "dash":
                _btn  = screenButtons[dashButton.keycode];
                break;
        }
    }

	/// <summary>
	/// Deferred through a coroutine because it may be called before Start has found the buttons.
	/// </summary>
	public void RefreshSkillButtonEnable(bool init) {
		StartCoroutine (CoroutineRefreshSkillButtonEnable (init));
	}
	
	IEnumerator CoroutineRefreshSkillButtonEnable (bool init)
	{
		while (!IsInitScreenButton ()) {
			yield return null;
		}

		foreach (var instance in screenButtons.Values) {
            instance.OpenUI(init);
		}
	}

    

	/// <summary>
	/// Picks the skill attribute row that matches the player's grade in this skill and links it
	/// back to the player; unlearned skills and IDs missing from the class table are left as they
	/// are.
	/// </summary>
	void SetAttackAttribute(CustomAttack attack) {
		if (attack == null) {
			return;
		}

		if (!attack.learnedSkill) {
			return;
		}
        
        GlobalData.PlayerData playerData = GlobalData.instance.playerDataMap[player.classType];
		
		Dictionary<int, GlobalData.PlayerSkillAttribute[]> skillAttributeMap = playerData.playerSkillAttributeMap;
		
		if(!skillAttributeMap.ContainsKey(attack.skillID)) {
			return;
		}
		
		// With several rows the grade is the index itself, so grade 2 picks row 2; with a single
		// row, grade 1 maps to index 0.
		if (skillAttributeMap [attack.skillID].Length > 1) {
			attack.skill = skillAttributeMap [attack.skillID][(int)player.skillGradeMap[attack.skillID]];

		} else {
			attack.skill = skillAttributeMap [attack.skillID][player.skillGradeMap[attack.skillID]-1];
		}

		if (player != null) {
			attack.skill.player = player;
		}
	}

	/// <summary>
	/// Needs player and its skillGradeMap and returns without changes if either is missing, which
	/// is why Start waits for login data first.
	/// </summary>
	public void InitAttacks() {
		if (player == null) {
			return;
		}

		if (player.skillGradeMap == null) {
			return;
		}

		// Charge attacks are appended after normal ones, the layout the index fields count in.
		allAttacks = new CustomAttack[attacks.Length + chargeAttacks.Length];
		attacks.CopyTo(allAttacks, 0);
		chargeAttacks.CopyTo(allAttacks, attacks.Length);

        allAttacksDic = new Dictionary<int, CustomAttack>(allAttacks.Length);
        for (int i = 0; i < allAttacks.Length; ++i)
        {
            allAttacksDic[allAttacks[i].skillID] = allAttacks[i];
        }

		// An attack counts as learned only when its skill ID is in the grade map with a nonzero
		// grade.
		foreach(var attack in allAttacks) {
			if(!player.skillGradeMap.ContainsKey(attack.skillID)) {
				if(GHGlobal.ShowDebugLog) {
					Debug.Log(attack.skillID);
				}
                attack.learnedSkill = false;
			} else if(player.skillGradeMap[attack.skillID] == 0) {
				attack.learnedSkill = false;
			} else {
				attack.learnedSkill = true;
			}
		}

		// KeyCache entries for None and every attack key are created fresh, so a repeated call
		// resets them.
		player.keyCaches[KeyCode.None] = new Player.KeyCache ();

		int aiCount = 0;

		// 공격키를 연결한다.
		foreach (var attackInstance in allAttacks) {
			skillsMap[attackInstance.skillID] = attackInstance;
			// AI attacks are counted first so allAiAttacks can be sized exactly; the same test
			// selects them in the next loop.
			if(attackInstance.aiSkillAttribute.useAiSkill && string.IsNullOrEmpty(attackInstance.aniPrevClipName)) {
				aiCount ++;
			}

			SetAttackAttribute(attackInstance);
			player.keyCaches [attackInstance.key] = new Player.KeyCache ();

            // Normalises effect weights per attack: ratios 1 and 3 give shares 0.25 and 0.75, and
            // when all ratios are 0 each effect keeps its raw ratio.
            float totalRatio = 0;
			foreach (var effect in attackInstance.effects) {
                totalRatio += effect.damageRatio;
            }

            foreach (var effect in attackInstance.effects) {
                if (totalRatio == 0) {
                    effect.realDamageRatio = effect.damageRatio;
                } else {
                    effect.realDamageRatio = effect.damageRatio / totalRatio;
                }
			}
        }

		allAiAttacks = new CustomAttack[aiCount];
		int aiCountIndex = 0;
		foreach (var attackInstance in allAttacks) {
			if(attackInstance.aiSkillAttribute.useAiSkill && string.IsNullOrEmpty(attackInstance.aniPrevClipName)) {
				allAiAttacks[aiCountIndex++] = attackInstance;
			}
		}

		// With nextAutoAttackTime at float.MaxValue, a chain resting on notLinkAttack never
		// advances by itself.
		notLinkAttack.nextAutoAttackTime = float.MaxValue;
		lastLinkAttack = notLinkAttack;

		lastChargeAttack =  nullChargeAttack;
		lastChargeAttack.key = KeyCode.None;

		// Default-linked attacks are chained by clip name: B follows A when B.aniPrevClipName
		// equals A.aniClipName.
		BetterList<CustomAttack> defaultAttackLinks = new BetterList<CustomAttack> ();
		
		foreach (var attack in attacks) {
			if(attack.isLink == CustomAttack.LinkType.DefaultAttack) {
				defaultAttackLinks.Add (attack);
			}
		}

		// 공격 연결
		foreach (var attack in defaultAttackLinks) {
			foreach (var attack2 in defaultAttackLinks) {
				if(attack2.aniPrevClipName == attack.aniClipName) {
					attack.nextAttack = attack2;
					attack2.prevAttack = attack;
				}
			}
		}

		// 첫공격은 제일 마지막 공격으로 연결
		foreach (var attack in defaultAttackLinks) {
			// Example: A starts, B follows A, C follows B; C has no next, so GetPreviousAttack
			// walks C, B, A and C.nextAttack becomes A, closing the loop.
			if(attack.nextAttack == null) {
				attack.nextAttack = GetPreviousAttack(attack);
			}
		}

		// The slot attacks are read by position in allAttacks.
		defaultAttack = allAttacks [defaultAttackIndex];
		targetDoubleClickSkill = allAttacks [targetDoubleClickSkillIndex];
		groundDoubleClickSkill = allAttacks [groundDoubleClickSkillIndex];
		dragSkill = allAttacks [dragSkillIndex];
		getupAttackSkill = allAttacks [getupAttackSkillIndex];
        reviveAttackSkill = allAttacks[reviveAttackSkillIndex];

        // 원본 공격을 표시함
        foreach (var attack in allAttacks) {
			// Only chain starters become a button's OriginalAttack: follow-up skills, later combo
			// steps and charge attacks are skipped, and a later attack with the same key
			// overwrites an earlier one.
			if (attack.isLink == CustomAttack.LinkType.NextSkill) {
				continue;
			}
			if (attack.isLink == CustomAttack.LinkType.DefaultAttack && !string.IsNullOrEmpty(attack.aniPrevClipName)) {
				continue;
			}
			if (attack.chargeTime > 0f) {
				continue;
			}

			if (screenButtons.ContainsKey(attack.key)) {
				screenButtons[attack.key].OriginalAttack = attack;
			}
		}

        // Each button is expected to hold an OriginalAttack by now, since its follow-up IDs are
        // read directly; the button's current sprite names are saved on that attack and unknown
        // IDs are logged and skipped.
        foreach (var button in screenButtons.Values)
        {
            if (button.OriginalAttack.nextAttackSkillIds.Length == 0)
                continue;

            button.OriginalAttack.normalButtonName = button.uIImageButton.normalSprite;
            button.OriginalAttack.pressedButtonName = button.uIImageButton.pressedSprite;

            foreach (int id in button.OriginalAttack.nextAttackSkillIds)
            {
                if (skillsMap.ContainsKey(id) == false)
                {
                    Debug.LogWarning(string.Format("주의!! 스킬 : {0}, 넥스트 스킬 아이디가 스킬에 없는 아이디 입니다.", button.OriginalAttack.skillName));
                    continue;
                }

                button.OriginalAttack.nextCustomAttackMap[skillsMap[id].key] = skillsMap[id];
            }
        }
    }

	/// <summary>
	/// Follows prevAttack links back to the chain's first attack, stopping at null or at a
	/// self-link.
	/// </summary>
	CustomAttack GetPreviousAttack(CustomAttack attack)  {
		if (attack.prevAttack == attack) {
			return attack;
		}

		if (attack.prevAttack == null) {
			return attack;
		}
		
		return GetPreviousAttack(attack.prevAttack);
	}

	// 공격을 복구함
    private void RestoreProperties() {
		// Undoes what AttackProcessBegin and CustomAttackCo set; the time scale is reset to 1 here
		// only when the stage has boss monsters.
		if (GHStage.instance && GHStage.instance.bossMonsters.size != 0) {
			GHGlobal.TimeScale = 1f;
		}

		// 공격을 끝냄
        if (player.CurrentAttackID == player.ingManualAttack) {
            // ProcessCustomAttackEx sets ingManualAttack to CurrentAttackID + 1 and CustomAttackCo
            // adds 1, so the two match while that attack runs; adding one more moves the ID past
            // it.
            player.CurrentAttackID += 1;
		}

		lockLinkAction = false;
        currentUseAttack = null;
		previusActionStart = false;
		player.SetWeaponColliderDamage (0);
		player.FrontDirectionToMovingDirection = false;
		player.LockAction = false;
		
		// 캐릭터의 움직임을 멈춤
		player.moveControll.MoveVector = Vector3.zero;
	}

    // 모든 코루틴을 멈추고 속성을 복구함
	public void StopAllCoroutinesAndRestoreProperties() {
		// StopAllCoroutines also ends StartSlowTime and HideCharacter before their own cleanup, so
		// the flags they leave are checked here to restore the time scale and the shader.
		RestorePropertiesAndRestoreKeyState ();

		StopAllCoroutines ();

		if (slowTimeRunning) {
			slowTimeRunning = false;
			GHGlobal.TimeScale = 1f;
		}

		if (hiddenMeshRender != null) {
			hiddenMeshRender.material.shader = Shader.Find("Unlit/Texture");
			hiddenMeshRender = null;
		}
	}

    // 속성을 복구하고 사용중인 버튼의 속성을 초기화
    public void RestorePropertiesAndRestoreKeyState()
    {
        RestoreProperties();

        // PreviousAttack's button goes back to its original skill ID, when its key has a button.
        if (screenButtons.ContainsKey(PreviousAttack.key) == false)
            return;

        screenButtons[PreviousAttack.key].ResetSkillID();
    }

	// 공격의 시작시 진행되는 코드
	public void AttackProcessBegin() {
		// Marks an attack in progress: CustomAttackCo waits on previusActionStart, and
		// RestoreProperties clears it.
		player.FrontDirectionToMovingDirection = true;
		player.SetNormalMove();
		player.SetWeaponColliderDamage (0);

		bool isSequenceAttack = false;

		previusActionStart = true;
		enableComboTime = Time.time + vaildContinueComboTime;

        if (Time.time < enableComboTime) {
            isSequenceAttack = true;
        }

        // lastCombo counts 1 to 6 and goes back to 1 after 6.
        if (isSequenceAttack) {
            lastCombo++;
            if (lastCombo > 6) {
                lastCombo = 1;
            }
        } else {
            lastCombo = 1;
        }
	}
    public void ProcessCustomAttackEx (CustomAttack attack) {
        if (player.m_bip == null) {
            return;
        }

        // 만약 현재 자신이 조정 상태인 경우
        if (player.HunterType == Player.HunterTypeEnum.AutoControl) {
            // 만약 스킬을 사용이 불가능한 상태라면 리턴
            if (CanSkill(attack) == false && getupAttackSkill != attack) {
                return;
            }

            // 지금 진행하고 있는 공격이 일어나기
            if (ingAttackAnimation && getupAttackSkill != attack && currentUseAttack == getupAttackSkill ) {
                return;
            }

            // For auto-controlled players, records the attack ID this attack will receive, which
            // RestoreProperties compares against.
            player.ingManualAttack = player.CurrentAttackID + 1;
            player.NetworkValueCheckFsm = player.WaitIngAttack;
        }

        // Non-default attacks always pass, and so do default attacks with follow-ups; a default
        // attack without follow-ups passes only when it differs from PreviousAttack, so pressing
        // the same one twice in a row starts it once.
        if (((attack.isLink == CustomAttack.LinkType.DefaultAttack && attack.nextAttackSkillIds.Length > 0) || (attack.nextAttackSkillIds.Length == 0 && PreviousAttack != attack)) ||
            attack.isLink != CustomAttack.LinkType.DefaultAttack) {
            // PreviousAttack changes only when the attack passes CanSkill, just before it starts.
            if (CanSkill(attack)) {
                PreviousAttack = attack;

                ProcessCustomAttack(attack);
            }
        }
    }

    /// <summary>
    /// Requires enough mana for the skill's SP cost; an unlinked attack also needs its button
    /// sprite's fillAmount to be exactly 1, and its key must be in screenButtons or the lookup
    /// throws.
    /// </summary>
    private bool CanSkill(CustomAttack attack)
    {
        if (!player.isUseableMana(attack.skill.UseSp))
        {
            return false;
        }

        // 연결되지 않은 공격이면
        if (attack.isLink == CustomAttack.LinkType.None)
        {
            if (screenButtons[attack.key].sprite.fillAmount != 1f)
            {
                return false;
            }
        }

        return true;
    }

    // 공격 과정 시작
    public void ProcessCustomAttack(CustomAttack attack) {
		if(!attack.learnedSkill) {
			return;
		}

		StartCoroutine(ProcessCustomAttackCo(attack));
	}

	// The attack that plays clipName, as a state that runs it; null when no attack plays that clip.
	public Attackable.StateDelegator UseSelectAttack(string clipName) {
		foreach(CustomAttack attack in attacks) {
			if(attack.aniClipName == clipName) {
				return delegate { return ProcessCustomAttackCo(attack); };
			}
		}
		return null;
	}

	/// <summary>
	/// Holds an auto-controlled player until its action lock ends, then restarts the attack path.
	/// </summary>
	IEnumerator ProcessCustomAttackCo(CustomAttack attack) {

		while(player.HunterType == Player.HunterTypeEnum.AutoControl && player.LockAction ) {
			yield return null;
		}

		StartCustomAttackCoroutine0 (attack);
	}

    /// <summary>
    /// Stopping every coroutine on this component first ends any running attack, link lock, slow
    /// time or hide before the new attack starts.
    /// </summary>
    public void StartCustomAttackCoroutine(CustomAttack attack) {
        StopAllCoroutinesAndRestoreProperties();
        StartCoroutine (CustomAttackCo (attack));
    }


    /// <summary>
    /// Entry point for an action received over the network: the attack is found by skill ID, and an
    /// unknown ID or a call before InitAttacks is printed and ignored.
    /// </summary>
    public void ReceiveExcuteAttack(REQUEST_NOTIFY_EXCUTE_ACTION rMsg) {
		if (allAttacksDic == null || allAttacksDic.ContainsKey (rMsg.skillID) == false) {
            print(string.Format("allAttacksDic == null || allAttacksDic.ContainsKey(rMsg.skillID) == false:: {0}", rMsg.skillID));
			return;
		}
		
		CustomAttack attack = allAttacksDic [rMsg.skillID];
		
		StartCustomAttackCoroutine0 (attack);
	}

	/// <summary>
	/// Restarts in order: the player's coroutines, the movement controller's, then this component's
	/// through StartCustomAttackCoroutine.
	/// </summary>
	void StartCustomAttackCoroutine0 (CustomAttack attack) {
		// 리스타트시킴
		player.StopAllCoroutinesAndRestoreProperties (false);
		player.moveControll.StopAllCoroutinesAndRestoreProperties ();

		StartCustomAttackCoroutine (attack);
	}

	/// <summary>
	/// Intersects the mouse ray with a horizontal plane at this object's height, since Plane(up,
	/// -y) holds every point whose y equals transform.position.y; a ray that misses yields
	/// Vector3.one.
	/// </summary>
	protected void GetmousePoint(out Vector3 mousePoint)
	{
		Plane plane = new Plane(Vector3.up, -transform.position.y);
		float distance;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if(plane.Raycast(ray, out distance))
		{
			mousePoint = ray.GetPoint(distance);
		} else {
			if(GHGlobal.ShowDebugLog) {
				Debug.Log("Error mousePoint no Hit, Error return");
			}
			mousePoint = Vector3.one;
		}
	}

	/// <summary>
	/// Each call runs its own timer, so the first one to finish clears lockLinkAction.
	/// </summary>
	IEnumerator LockLinkActionCo(float lockTime) {
		lockLinkAction = true;
		yield return new WaitForSeconds(lockTime);
		lockLinkAction = false;
	}

	public void LockLinkActionDuration(float lockTime) {
		StartCoroutine(LockLinkActionCo(lockTime));
	}

	/// <summary>
	/// Holds GHGlobal.TimeScale at timeScale for slowTime seconds as counted by WaitForSeconds,
	/// then sets it back to 1.
	/// </summary>
	IEnumerator StartSlowTime(float slowTime, float timeScale) {
		slowTimeRunning = true;
		GHGlobal.TimeScale = timeScale;
		yield return new WaitForSeconds (slowTime);
		slowTimeRunning = false;
		if (GHGlobal.ShowDebugLog) {
			Debug.Log("StartSlowTime :: Time.timeScale = 1");
		}
		GHGlobal.TimeScale = 1f;
	}

	/// <summary>
	/// Returns the prop in range closest in angle to the facing direction; if that angle exceeds
	/// limitAngle, it returns the nearest prop by distance when the flag allows, otherwise null.
	/// </summary>
	AttackableProp FindNearestAttackableProp(float limitDistance, float limitAngle, bool findNearTargetOnAngleTargetIsNull) {
		if (AttackableProp.attackableProps == null) {
			return null;
		}
		
		AttackableProp findTarget = null;
		AttackableProp disntanceTarget = null;
		float findTargetJungdal = float.MaxValue;
		float nearTargetDist = float.MaxValue;
		List<Transform> attackTargets = new List<Transform> ();
		// CustomAttackCo turns the character so transform.forward points away from its target, and
		// the negated input vector follows the same convention.
		Vector3 lastVector = -player.moveControll.lastValidInputVector;

		for (int i = 0; i < AttackableProp.attackableProps.Count; i++) {
			// Only bomb drums and item boxes with an enabled collider are candidates.
			if(AttackableProp.attackableProps[i] is BombDrum || AttackableProp.attackableProps[i] is ItemBox) {
				if (!AttackableProp.attackableProps[i].GetComponent<Collider>().enabled) {
					 continue;
				}

				float dist = Vector3.Distance(AttackableProp.attackableProps[i].transform.position, transform.position);
				if (dist < limitDistance) {
					attackTargets.Add(AttackableProp.attackableProps[i].transform);
				} else {
					continue;
				}

				// 가장 가까이에 있는 적
				if (dist < findTargetJungdal) {
					findTargetJungdal = dist;
					disntanceTarget = AttackableProp.attackableProps[i];
				}

				Vector3 direction = AttackableProp.attackableProps[i].transform.position - transform.position;
				// Vector3.Angle gives 0 to 180 degrees, so left and right offsets count alike.
				float angle = Vector3.Angle(direction, lastVector);
				float absAngle = Mathf.Abs(angle);

				if (absAngle < nearTargetDist) {
					nearTargetDist = absAngle;
					findTarget = AttackableProp.attackableProps[i];
				}
			}
		}

		// Example with limitAngle 45: a prop at 30° and 4 m beats one at 60° and 2 m; with only
		// the 60° prop, the angle test fails and the 2 m prop is used if the fallback flag is set.
		if (nearTargetDist > limitAngle) {
			findTarget = null;
		}

		if (findTarget == null) {
			if (findNearTargetOnAngleTargetIsNull) {
				findTarget = disntanceTarget;
			}
		}
		
		return findTarget;
	}

	/// <summary>
	/// Same search and fallback as FindNearestAttackableProp, over enemies that are alive and not
	/// allied.
	/// </summary>
	public AnimateEnemy FindNearestEnemy(float limitDistance, float limitAngle, bool findNearTargetOnAngleTargetIsNull) {
		if (AnimateEnemy.animateEnemys == null) {
			return null;
		}
		
		AnimateEnemy findTarget = null;
		AnimateEnemy disntanceTarget = null;
		float findTargetJungdal = float.MaxValue;
		float nearTargetDist = float.MaxValue;
		List<AnimateEnemy> allEnemys = AnimateEnemy.animateEnemys;
		int monsterCount = allEnemys.Count;
		List<Transform> attackTargets = new List<Transform> ();
		Vector3 lastVector = -player.moveControll.lastValidInputVector;

		for (int i = 0; i < monsterCount; i++) {
			if (allEnemys[i].IsDie() || allEnemys[i].isAlly) {
				continue;
			}
			
			float dist = Vector3.Distance(allEnemys[i].transform.position, transform.position);
			
			if (dist < limitDistance) {
				attackTargets.Add(allEnemys[i].transform);
			} else {
				continue;
			}
			
			// 가장 가까이에 있는 적
			if (dist < findTargetJungdal) {
				findTargetJungdal = dist;
				disntanceTarget = allEnemys[i];
			}
			
			Vector3 direction = allEnemys[i].transform.position - transform.position;
			float angle = Vector3.Angle(direction, lastVector);
			float absAngle = Mathf.Abs(angle);
			
			if (absAngle < nearTargetDist) {
				nearTargetDist = absAngle;
				findTarget = allEnemys[i];
			}
		}
		
		if (nearTargetDist > limitAngle) {
			findTarget = null;
		}

		if (findTarget == null) {
			if (findNearTargetOnAngleTargetIsNull) {
				findTarget = disntanceTarget;
			}
		}

		return findTarget;
	}

	/// <summary>
	/// Passes setTime to CoolTime_decrease on every screen button.
	/// </summary>
	public void Set_CoolTime(float setTime) {
		foreach(var instance in screenButtons) { //버튼 KeyCode 반환
			instance.Value.CoolTime_decrease(setTime);
		}
	}


	/// <summary>
	/// Plays one attack from start to end: gates on silence, network mode and the previous attack,
	/// then targets, starts cooldowns, animation, sound, effects and locks, waits one clip length
	/// and restores the player.
	/// </summary>
	public IEnumerator CustomAttackCo(CustomAttack attack) {
		if(Player.SelectPlayer == null) {
			yield break;
		}

		// Falls back to the selected player when Start has not run yet.
		if (player == null) {
			player = Player.SelectPlayer;
		}

        // 침묵이 걸리면서 일반 공격은 허용한다.
		if (Player.SelectPlayer.GetisSilence () && attack.isLink != CustomAttack.LinkType.DefaultAttack) {
			yield break;
		}

		// Waits for the previous attack's RestoreProperties; the restart path normally clears the
		// flag already.
		while (previusActionStart) {
			yield return null;
		}

		if (attack == null) {			
			yield break;
		}

		// 파티대전 네트워크 전투이면 메시지 전송
		if (PartyPlayManager.IsNetworkGameMode && !player.IsNetworkActor) {
			// In networked party mode a local player sends the action before playing it, and drops
			// it when no network game is running.
			if (!PartyPlayManager.IngNetworkGame) {
				yield break;
			}
		
			ServerMessage.instance.SendPlayerAction (player.NetworkID, attack.skillID, player.transform.position, player.transform.forward);
		}

		if (attack.slowTime > 0) {
			StartCoroutine(StartSlowTime(attack.slowTime, attack.timeScale));
		}

		AttackProcessBegin();

        currentUseAttack = attack;
            
        // 자동으로 타겟을 설정
        bool useManualRotation = false;
		// Boss raids triple the search radius, so 4 becomes 12.
		float autoTargetDistance = StagePropertie.GameMode != GHGlobal.GameMode.BossRaid ? attack.autoTargetDistance : attack.autoTargetDistance * 3.0f;
        if (autoTargetDistance > 0) {
            AnimateEnemy nearEnemy = FindNearestEnemy (autoTargetDistance, attack.autoTargetAngle * 0.5f, attack.findNearTargetOnAngleTargetIsNull);
            Transform autoAttackTarget = null;
            if (nearEnemy) {
                autoAttackTarget = nearEnemy.transform;
            }

			// Enemies take priority; props are searched only when no enemy qualifies.
			if (autoAttackTarget == null) {
				AttackableProp nearProp = FindNearestAttackableProp (autoTargetDistance, attack.autoTargetAngle * 0.5f, attack.findNearTargetOnAngleTargetIsNull);
				if (nearProp) {
					autoAttackTarget = nearProp.transform;
				}
			}

            if (autoAttackTarget != null) {
                navMeshAgent.enabled = false;

                // LookAt then a 180° turn about world up leaves transform.forward pointing away
                // from the target, which LastLookAt then stores; the NavMeshAgent is off while the
                // transform is turned directly.
                transform.LookAt(autoAttackTarget);
                transform.Rotate (Vector3.up, 180, Space.World);

                player.moveControll.LastLookAt = transform.forward;

                useManualRotation = true;
                
                navMeshAgent.enabled = true;
            }
        }

        // 자동 조작인 상태이면 자동으로 타겟을 설정
        if (!useManualRotation && player.HunterType == Player.HunterTypeEnum.AutoControl && player.AttackTarget != null && !attack.lockRotation) {
			// Auto-controlled players without a found target turn toward their AttackTarget the
			// same way, unless the attack locks rotation.
			navMeshAgent.enabled = false;
			
			transform.LookAt(player.AttackTarget.transform);
	        transform.Rotate (Vector3.up, 180, Space.World);

			player.moveControll.LastLookAt = transform.forward;

            useManualRotation = true;

            navMeshAgent.enabled = true;
        }

		// Button feedback and cooldowns are handled only for a player that is not a network actor.
		if(!player.IsNetworkActor) {
			// 다음 공격이 존재하면 미리 표시함
			if (attack.isLink == CustomAttack.LinkType.DefaultAttack && attack.nextAttackSkillIds.Length > 0) {
				// Shows the first follow-up on this button for attackingTime seconds.
				screenButtons [attack.key].InstantEnableSkillID (attack.nextAttackSkillIds [0], attack.attackingTime);
			}

			if (attack.nextCustomAttackMap.Values.Count > 0) {
				bool reserveCooltime = false;

				// For non-default attacks, each learned follow-up either replaces the skill on
				// this same button, which holds back the cooldown, or is offered on its own
				// button.
				foreach (var nextCustomAttack in attack.nextCustomAttackMap.Values) {
					if (attack.isLink == CustomAttack.LinkType.DefaultAttack) {
						continue;
					}

					if (!nextCustomAttack.learnedSkill) {
						continue;
					}

					if (nextCustomAttack.key == attack.key) {
						reserveCooltime = true;
						screenButtons[nextCustomAttack.key].ChangeSkill(attack);
					} else {
						screenButtons[nextCustomAttack.key].InstantEnableSkill(attack);
					}
				}

				// The gem-adjusted cooldown starts now unless a same-key follow-up has taken over
				// the button.
				if (player.IsSelectPlayer && !reserveCooltime) {
					float cooltime = attack.skill.CoolTime;
					cooltime = GHScreenButton.GetActiveCoolTimeByGem(attack.skill.SkillType, cooltime);
					screenButtons[attack.key].StartCoolTime(cooltime);
				}
			} else if (player.IsSelectPlayer) {
				float cooltime = attack.skill.CoolTime;
				cooltime = GHScreenButton.GetActiveCoolTimeByGem(attack.skill.SkillType, cooltime);
				screenButtons[attack.key].StartCoolTime(cooltime);
			}
		}

		string clipName = attack.aniClipName;
		float clipLength = player.GetLengthAnimation(clipName);

		// 플레이어를 이동 가능하게 함(공격을 한 프레임 이후에 열림)
		player.CurrentAttackID += 1;
		player.repeatedAttack = attack.repeatedAttack;

		if (player.IsSelectPlayer && attack.cameraAniClip != null && GHCameraMove.instance.GetisLiveCameraMove()) {
			GHCameraMove.instance.StartCameraMove(attack.cameraStartDelay, attack.cameraAniClip, attack.cameraMoveTime);
		}
		player.SetCurrentSkill(attack.skill);
		DelayedPlaySound(attack.audioClip, attack.audioDelay, attack.audioVolume, attack.audioPitch, 2, 50);

		if (player._trail != null) {
			StartCoroutine(player.StartEmitTrail (attack.trailTime));
		}
		player.PlayAnimation (clipName);
		
		// The SP cost goes through the same gem adjustment before it is spent.
		float useSp = GHScreenButton.GetActiveUseSpByGem(attack.skill.SkillType, attack.skill.UseSp);
		player.UseManaPoint(useSp);

		// Outside WindowDungeon the no-hit window is notAttackedTime as is, so 0.5 gives Time.time
		// + 0.5; in WindowDungeon it is scaled by HellModeAttackedEnableTimeRatio.
		player.nextAttackedEnableTime = Time.time + attack.notAttackedTime * (StagePropertie.GameMode != GHGlobal.GameMode.WindowDungeon ? 1f : GHStage.HellModeAttackedEnableTimeRatio);

		if (attack.moveSpeedInterval > 0) {
			StartCoroutine(player.SetSpeedPow(attack.moveStartDelay, attack.moveStartSpeed, attack.moveEndSpeed, attack.moveSpeedInterval, false));
		}

		// 연속적으로 속도를 변경함
		foreach (var instance in attack.changeSpeeds) {
			StartCoroutine(player.SetSpeedPow(instance.moveDelayTime, instance.moveStartSpeed, instance.moveEndSpeed, instance.moveSpeedInterval, instance.navDestinationForward));
		}

		if (attack.lookAtCharging) {
			player.moveControll.LockLookAt = GHMouseMove.LookAtType.FreeDirection;
		}
		
		foreach(var effect in attack.effects) {
			if (effect.effect == null) {
				continue;
			}

			// Each effect runs in its own coroutine, so a later StopAllCoroutines cancels effects
			// that have not spawned yet.
			StartCoroutine(DelayedEffect(effect));
			if (player.IsSelectPlayer && effect.cameraAniClip != null) {
				GHCameraMove.instance.StartCameraMove(effect.cameraStartDelay, effect.cameraAniClip, attack.cameraMoveTime);
			}
		}
		
		// 캐릭터가 공격을 완료할 때까지 이동못하게 잠김
		if (attack.lockAction) {
			// 0 or less falls back to the clip length: lockActionTime 0 with a 1.2 s clip locks
			// for 1.2 s; the link, rotation and direction locks below follow the same rule.
			float lockTime = attack.lockActionTime > 0 ? attack.lockActionTime : clipLength;
			player.LockActionDuration (lockTime);
		}
		
		// 캐릭터가 공격을 완료할 때까지 연결된 공격을 못하게 잠김
		if (attack.lockLinkAction) {
			float lockTime = attack.lockLinkActionTime > 0 ? attack.lockLinkActionTime : clipLength;
			LockLinkActionDuration (lockTime);
		}
		
		// 캐릭터를 마우스 방향으로 바라보게함
		if (attack.lookAtMousePosition) {
			LookAtMouse ();
		}
		
		// 캐릭터의 회전이 잠김
		if (attack.lockRotation) {
			// Rotation and direction locks apply only under manual or network-manual control.
			if (player.HunterType == Player.HunterTypeEnum.ManualControl || player.HunterType == Player.HunterTypeEnum.NetworkManual) {
				float lockTime = attack.lockRotationTime > 0 ? attack.lockRotationTime : clipLength;
				player.moveControll.LockRatation (lockTime);
			}
		}

        // 캐릭터의 방향키가 잠김
        if (attack.lockDirection) {
            if (player.HunterType == Player.HunterTypeEnum.ManualControl || player.HunterType == Player.HunterTypeEnum.NetworkManual) {
                float lockTime = attack.lockDirectionTime > 0 ? attack.lockDirectionTime : clipLength;
                player.moveControll.LockDirectionDuration(lockTime, attack.lookAtMousePosition, autoTargetDistance != 0);
            }
        }

        if (attack.startLockDirection > 0f) {
            if (player.HunterType == Player.HunterTypeEnum.ManualControl || player.HunterType == Player.HunterTypeEnum.NetworkManual) {
                player.moveControll.LockDirectionDuration(attack.startLockDirection, attack.lockDirectionDuration, useManualRotation);
            }
        }

		if (attack.hideCharacter) {
			StartCoroutine(HideCharacter(attack, attack.hideStartTime, attack.hideTime));
		}
		
		if (!attack.walkEffect) {
			// Without a walk effect the dust emitter moves one unit below its usual local spot for
			// the attack and is put back at the end.
			dust.transform.localPosition = new Vector3(0, -1, 0);
		}

		if (attack.attackingTime > 0f) {
			player.SetSwordAttackDamage();
		}

		// Hit parameters are copied onto the player for hits made during this attack.
		player.attackMoveBack = attack.targetMoveBack;
		player.attackMoveFly = attack.attackType;
		player.damageOption = attack.damageOption;
		player.stunTime = attack.stunTime;
		player.stunRecoveryTime = attack.stunRecoveryTime;

		// Animation stays locked until the clip's end minus the fade time.
		player.lockAnimationTime = Time.time + clipLength - Player.animationFadeTime;
		ingAttackAnimation = true;

		// The whole attack lasts one clip length; afterwards look-at mode, dust position and the
		// player's properties are restored.
		yield return new WaitForSeconds (clipLength);
        
        ingAttackAnimation = false;
		if (attack.lookAtCharging) {
			player.moveControll.LockLookAt = GHMouseMove.LookAtType.KeyboardDirection;
		}

		if (!attack.walkEffect) {
			dust.transform.localPosition = new Vector3(0, 0, 0);
		}

		RestoreProperties ();
	}

	/// <summary>
	/// Switches the first skinned mesh to the transparent shader with transColor after
	/// hideStartTime, then back to Unlit/Texture after hideTime; hiddenMeshRender lets an early
	/// stop do the same restore.
	/// </summary>
	IEnumerator HideCharacter(CustomAttack attack, float hideStartTime, float hideTime) {
		yield return new WaitForSeconds(hideStartTime);
		SkinnedMeshRenderer sMeshRender = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		sMeshRender.material.shader = Shader.Find("EVDEFEN/Transparent");
		sMeshRender.material.SetColor("_MainColor", attack.transColor);
		hiddenMeshRender = sMeshRender;
		yield return new WaitForSeconds(hideTime);
		sMeshRender.material.shader = Shader.Find("Unlit/Texture");
		hiddenMeshRender = null;
	}

	void LookAtMouse() {
	}
	
	/// <summary>
	/// Destroyed entries compare equal to null in Unity and are skipped.
	/// </summary>
	public void DestroyLastestInstiateEffect() {
		for (int i = 0; i < lastestInstiateEffect.Count; i++) {
			if (lastestInstiateEffect[i] == null) {
				continue;
			}
			Destroy(lastestInstiateEffect[i]);
		}
	}

	IEnumerator DelayedEffect(CustomEffect effect) {
		// The skill is captured before the delay, so the effect keeps the attack that spawned it
		// even if another attack starts meanwhile.
		GlobalData.PlayerSkillAttribute currentSkill = player.currentSkill;

		if (effect.appearEffectTime > 0) {
			yield return new WaitForSeconds(effect.appearEffectTime);
		}

		// Example: offset (1, 0.5, 2) places the effect 2 units forward, 1 unit right and 0.5
		// units up from the player.
		Vector3 addOffsetPosition = transform.forward * effect.appearOffeset.z + transform.right * effect.appearOffeset.x;
		addOffsetPosition.y = addOffsetPosition.y + effect.appearOffeset.y;
		Vector3 effectPosition = transform.position + addOffsetPosition; 

		GameObject effectObject = null;

		effectObject = (GameObject) TG.Instantiate(effect.effect, effectPosition, transform.rotation);
		effectObject.transform.localScale = new Vector3(effect.effectScale, effect.effectScale, effect.effectScale);

		// Only the ten newest instances are kept for DestroyLastestInstiateEffect.
		lastestInstiateEffect.Add(effectObject);
		if (lastestInstiateEffect.Count > 10) {
			lastestInstiateEffect.RemoveAt(0);
		}

		AnimationClipControll animationClipControll = effectObject.GetComponentInChildren<AnimationClipControll>();
		if (animationClipControll) {
			animationClipControll.distroyOnDisable = true;
		}

        Transform inst = effectObject.transform;
		if (effect.moveToMadePlayer) {
			MoveToTarget moveToParent = inst.gameObject.AddComponent<MoveToTarget>();
			moveToParent.target = transform;
		}

		if (effect.syncPlayerRatate) {
			SyncTargetRatation syncTargetRatation = inst.gameObject.AddComponent<SyncTargetRatation>();
			syncTargetRatation.target = transform;
		}

		Damageable[] damageables = inst.GetComponentsInChildren<Damageable>();
		foreach (var damageable in damageables) {
			damageable.beginDamageTime = effect.damageStartTime;
			damageable.damageRange = effect.damageRange;
			damageable.targetMoveBack = effect.targetMoveBack;
			// A Damageable already set to ChainLightning keeps that type.
			if (damageable.attackType != Attackable.AttackedType.ChainLightning) {
				damageable.attackType = effect.attackType;
			}
			damageable.damageOption = effect.damageOption;
			damageable.stunTime = effect.stunTime;
			damageable.stunRecoveryTime = effect.stunRecoveryTime;
			damageable.damage = player.AttackDamage;
			damageable.isAlly = player.isAlly;
			damageable.realDamageRatio = effect.realDamageRatio;
			damageable.makePlayer = player;
			damageable.skill = currentSkill;
            damageable.currentUseAttack = currentUseAttack;

			// Fixed damage is the skill's value plus the player's bonus and is set only when
			// positive: 30 with a bonus of -10 gives 20, while a bonus of -40 sets nothing.
			if (currentSkill.SkillFixedDamage > 0) {
				int fixeddamage = player.GetAddedFixedDamage() + currentSkill.SkillFixedDamage;
				if ( fixeddamage > 0 )
				{
					damageable.SetSkillFixedDamage( fixeddamage );
				}
			}

			if (player.GetAddedElementalDamage() > 0.0f)
			{
				damageable.SetElementalDoubleDamage( player.GetAddedElementalDamage() );
				damageable.SetElementalDoubleDamageType( player.GetAddedElemantalType() );
			}

			// 몬스터 속성이 있는 경우
			damageable.SetDamageableElement( player.GetattackMonsterElement() );

			if (effect.useSwordAttackEffect) {
				damageable.attackEffect = player.swordAttackEffect;
			}
			// Every option sets skillOption and optionOperator; HPRecovery also takes Value, and
			// Defence, Critical and AddFixedDamage take Value and ContinueTime.
			if (currentSkill.OptionType != GlobalData.SkillOption.None) {
				damageable.skillOption = currentSkill.OptionType;
				damageable.optionOperator = currentSkill.OperatorType;
				switch (currentSkill.OptionType) {
				case GlobalData.SkillOption.HPRecovery:
					damageable.optionValue = currentSkill.Value;
					break;
				case GlobalData.SkillOption.Defence:
				case GlobalData.SkillOption.Critical :
				case GlobalData.SkillOption.AddFixedDamage :
					damageable.optionValue = currentSkill.Value;
					damageable.continueTime = currentSkill.ContinueTime;
					break;
				}
			}
			// A Damageable with fixedRotation overrides the effect object's rotation; when several
			// have it, the last one wins.
			if (damageable.fixedRotation)
				effectObject.transform.localEulerAngles = damageable.fixedRotationAulerAngle;
		}
	}

    /// <summary>
    /// Last attack that passed the checks in ProcessCustomAttackEx.
    /// </summary>
    public CustomAttack PreviousAttack
    {
        get { return previousAttack; }
        set { previousAttack = value; }
    }

	/// <summary>
	/// 각종 공격 키 업데이트
	/// </summary>
	void Update ()
	{
		// 캐릭터가 죽으면 리턴
		if (player == null) {
			return;
		}

		// 자기 자신이 아니면 리턴
		if (!player.IsSelectPlayer) {
			return;
		}

		// 차지공격 종료
		if (lastChargeAttack != null && player.NetGetKeyUp (lastChargeAttack.key)) {
			// Releasing the charge key restores the normal move speed, undoing the charge slowdown
			// set further down.
			player.moveControll.SetMoveSpeed(player.MoveSpeed);
		}

		// 공격 키를 검사
		int i;

		for (i = 0; i < attacks.Length; i++) {
			// 공격키가 올라올 경우
			if (player.NetGetKeyUp(attacks[i].key)) {
                // Releasing any attack key stops held-time tracking until the next key down.
                lastAttackKeyPressStartTime = float.MaxValue;
			}
		}

		// 만약 지금 움직일 수 없거나 공격 가능한 상태가 아니면 리턴		
		if (!player.CanAction()) {
			return;
		}

		// 입력 받은 즉시 사용되는 firstSkill(자동회복류 스킬)
		if (player.attackEnableTime < Time.time) {
            // Instant skills are only collected here and fire on a later pass, once the action
            // lock allows it.
            if (instanceSkillEnable == false)
            {
                foreach (var button in screenButtons.Values)
                {
                    if (button.isInstantSkillEnable == false)
                        continue;

                    // Each button's current attack decides whether key up or key down triggers it.
                    bool isEnable = button.currentAttack.keyEvent == InputEvent.up ? player.NetGetKeyUp(button.currentAttack.key) : player.NetGetKeyDown(button.currentAttack.key);

                    if (isEnable != true)
                        continue;

                    // Skips buttons whose current skill has grade 0 for the selected player's
                    // class.
                    if (GHGlobal.classAttributeMap[Player.SelectPlayer.classType].skillGradeMap[button.CurrentSkillID] == 0)
                        continue;

                    // If several buttons trigger in one frame, the last one is kept.
                    instanceSkillEnable = true;
                    instanceEnableSkill = button.currentAttack;
                    
                    if (button.currentAttack == getupAttackSkill) {
                        screenButtons[getupAttackSkill.key].ReSetSkill ();
                    }

                    RefreshSkillButtonEnable(false);
                }
            }
        }
        
        // 만약 락이 걸리고 일어나는 공격이 아니면 리턴
        if ((player.LockAction && instanceEnableSkill != getupAttackSkill) || (instanceEnableSkill == getupAttackSkill && Time.time < getupAttackEnableTime)) {
			// The getup skill ignores the action lock but waits for getupAttackEnableTime;
			// anything else waits for the lock to lift.
			return;
		}

        // 스킬 사용이 가능한 상태면
        if (instanceSkillEnable) {
            // The pending instant skill fires on this pass, and its button falls back to its
            // original skill.
            instanceSkillEnable = false;
            ProcessCustomAttackEx(instanceEnableSkill);
            screenButtons[instanceEnableSkill.key].CurrentSkillID = screenButtons[instanceEnableSkill.key].OriginalAttack.skillID;
            instanceEnableSkill = null;
            return;
        }

		// 캐릭터의 조작이 활성화 되어 있다면
		float chargeAttackDelta = Time.time - chargeKeyPressStartTime;

		// Charge, normal and link input is read only after player.attackEnableTime has passed.
		if (player.attackEnableTime < Time.time) {
			// 차지 공격 검사 (플레이어가 공격 또는 차지공격을 하지 않았다면)
			int k;
			for (k = chargeAttacks.Length - 1; k >= 0; k--) {
				if (player.NetGetKeyUp (chargeAttacks[k].key)) {
					if (lastChargeAttack.key != chargeAttacks[k].key) {
						continue;
					}
					
					chargeAttackDelta = Time.time - chargeKeyPressStartTime;
					// Example: with chargeTime 1.0 a 0.7 s hold skips the attack and a 1.2 s hold
					// fires it.
					if (chargeAttacks[k].chargeTime > chargeAttackDelta) {
						continue;
					}

					GetComponent<AudioSource>().Stop();

                    ProcessCustomAttackEx (chargeAttacks [k]);
					
					// doesAction tells the normal attack sharing this key not to fire on the same
					// release.
					lastChargeAttack.doesAction = true;
					chargeKeyPressStartTime = float.MaxValue;
					showHalfTimeChargeEffect = true;
					
					continue;
				} else if (player.NetGetKeyDown (chargeAttacks [k].key)) {
					// Pressing a charge key makes it the current charge and starts its hold timer.
					lastChargeAttack = chargeAttacks [k];
					player.chargeKeyCode = lastChargeAttack.key;
					
					chargeKeyPressStartTime = Time.time;
					showHalfTimeChargeEffect = false;
					// 차지키 누르고 사용안함 초기화
					lastChargeAttack.doesAction = false;
				}
			}

			// 일반 공격 검사
			int j;
			// Only the attack currently assigned to a key's button reacts to that key.
			for (j = attacks.Length - 1; j >= 0; j--) {
				if (!screenButtons.ContainsKey(attacks[j].key) || screenButtons[attacks[j].key].CurrentSkillID != attacks[j].skillID) {
					continue;
				}

				if (attacks [j].keyEvent == InputEvent.down) {
					if (player.NetGetKeyDown (attacks[j].key)) {
						if (attacks[j].isLink == CustomAttack.LinkType.DefaultAttack) {
							// Default-linked presses are ignored during a link lock; any other
							// press breaks the chain by pointing lastLinkAttack at notLinkAttack.
							if (lockLinkAction) {
								continue;
							}
							lastLinkAttack = attacks[j];
						} else {
							lastLinkAttack = notLinkAttack;
						}
						
						lastAttackKeyPressStartTime = Time.time;
						
						ProcessCustomAttackEx (attacks[j]);
					}
				} else if (attacks [j].keyEvent == InputEvent.up) {
					// 컴보 공격에 연속으로 여러 버튼을 눌러도 공격이 진행되게 함
					if (player.NetGetKeyDown (attacks[j].key)) {
						if (attacks[j].isLink == CustomAttack.LinkType.DefaultAttack) {
							if (lockLinkAction) {
								continue;
							}
							lastLinkAttack = attacks[j];
						} else {
							lastLinkAttack = notLinkAttack;
						}
						
						lastAttackKeyPressStartTime = Time.time;
					}

					// 컴보 공격에 벗어나는 공격이 들어오면
					if (player.NetGetKeyUp (attacks[j].key)) {
						if (attacks[j].key != lastChargeAttack.key || !lastChargeAttack.doesAction) {
							if (attacks[j].nextAutoAttackTime != 0
							    && attacks[j].nextAutoAttackTime < Time.time - lastAttackKeyPressStartTime) {
                                ProcessCustomAttackEx(attacks [j]);
							}
						}
						
						if (attacks[j].key != lastChargeAttack.key || !lastChargeAttack.doesAction) {
							// With nextAutoAttackTime 0 the attack fires on release, unless this
							// key's charge attack has already fired on it.
							if (attacks[j].nextAutoAttackTime == 0) {
                                ProcessCustomAttackEx(attacks [j]);
							}
						}
					}
				}
			}

			// 마우스 바라보기 검사
			int l;
			for (l = chargeAttacks.Length - 1; l >= 0; l--) {
				if (!player.NetGetKey(chargeAttacks[l].key) || !chargeAttacks[l].lookAtCharging) {
					continue;
				}
				LookAtMouse();
			}
			
			float attackkeyDownDelta = Time.time - lastAttackKeyPressStartTime;
			
			// 연결 공격 자동 진행 검사
			if (lastLinkAttack.nextAutoAttackTime < attackkeyDownDelta) {
				// Holding a linked attack key longer than its nextAutoAttackTime fires the next
				// step and restarts the timer, so a held key cycles A, B, C, A at, say, 0.4 s per
				// step.
				lastAttackKeyPressStartTime = Time.time;
                ProcessCustomAttackEx (lastLinkAttack.nextAttack);
				lastLinkAttack = lastLinkAttack.nextAttack;
			}
		}

		// 차지 키를 사용하면 무조건 속도가 느려짐
		if (lastChargeAttack != null && !showHalfTimeChargeEffect && player.NetGetKey (lastChargeAttack.key)) {
			// Movement slows while a charge key is held and the charge is not yet full.
			player.moveControll.SetMoveSpeed(lastChargeAttack.chargeMoveSpeed);
				
			// 차지 속도가 도달하면 차지 이펙트가 뜸
			if (lastChargeAttack.chargeTime < Time.time - chargeKeyPressStartTime) {
				// Setting the flag spawns the full-charge effect once and ends the slowdown
				// branch; the slower speed itself stays until key up.
				showHalfTimeChargeEffect = true;
				if (lastChargeAttack.fullTimeChargeEffect) {
					GameObject fullChargeEffect = (GameObject) TG.Instantiate(lastChargeAttack.fullTimeChargeEffect, transform.position, Quaternion.identity);
					MoveToTarget test = fullChargeEffect.AddComponent<MoveToTarget>();
					test.target = player.transform;
				}
			}
		}
	}
	
	public virtual void UseDefaultItem() {
	}
}
