/*
 * Holds one monster's combat stats, animation clips, sounds, attack slots, and guardian,
 * awakening, rune and network data, on top of the AnimateEnemy base. Three static collections are
 * shared by every instance: monsters, userGuardians and NetworkMonsters, and RemoveItem takes an
 * instance out of monsters and the base Attackable sets together. Scaling keeps the first
 * transform scale it sees as a base, so each later scale is applied to that base and not stacked
 * on the last one. CurrentAttack is the single path for switching attacks: it hooks
 * ExcuteCustomAttack into the new attack and resets state when leaving an active skill. On start,
 * the OnStart_Added hook runs before the OnStartCo coroutine begins.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class MonsterFSM : AnimateEnemy
{
	#region [Monster Property]

	/// <summary>
	/// Besides its edge-colour use, this value is also the default for selectedColorStartInterval
	/// and selectedColorEndInterval further down.
	/// </summary>
	private const float enchatRatio = 0.05f; // 의도와 다르게 재질값을 검게 변경해버려서..엣지 컬러를 확실히 칠해주기 위해 증폭 계수 지정함.

	public float shadowScale = 17;

	private const float stunTime = 0.5f;
	private const float stunFadeTime = 0.3f;

	private const float playerOffsetDistance = 2;
	private const float playerOffsetMinDistance = 0.5f;

	/// <summary>
	/// Zero means the base scale has not been captured yet. SetScale fills it from
	/// transform.localScale.x on its first call, so every later scale multiplies this base. With a
	/// base of 1.2, SetScale(2) gives 2.4 and a later SetScale(0.5) gives 0.6, not 1.2.
	/// </summary>
	private float originalScale = 0f;

	[HideInInspector] public bool surpriseMonster = false;

	public MonsterFSM.MonsterOptionPropertie monsterOptionPropertie;

	/// <summary>
	/// One list shared by every MonsterFSM instance. It can hold null entries, which PlayMonsterFn
	/// skips, and RemoveItem takes instances out of it.
	/// </summary>
	public static List<MonsterFSM> monsters = new List<MonsterFSM>();

	// 방치형 게임에서 몬스터 아이디는 크게 차별점을 두진 않았지만... 향후에 필요할수도 있으니 프로퍼티는 따로 설정합니다.
	public int monsterID;
	public float helperMoveSpeed = 0f;
	public float helperMoveAnimationSpeed = 0f;
	public int allyGuardianDieItemID;

	private string lastOwnerPlayerSetStr = string.Empty;

	public int guardianID;
	public CRUSADE_GUARDIAN crusadeGuardian { get; set; }
	//가디언 아이디 가디언일경우 의미
	public ObscuredInt guardianLevel = 1;
	//가디언 성장레벨 가디언일경우 의미
	public ObscuredInt guardianSkillLevel = 1;
	//가디언 스킬레벨 가디언일경우 의미
	public GlobalData.MonsterAttribute monsterAttribute { get; set; }

	private Player ownerPlayer = null;
	[SerializeField] private Attackable player = null;

	//보스인가 아닌가 플레이어를 밀어내는거에 효과를줌
	public bool isBoss = false;
	private GlobalData.GuardianSkillAttribute guardianSkillAttribute;
	//보스인지 아닌지 MissionFSM에서 보스인경우 true 아닌경우 false
	public float viewScale = 1.0f;
	public float viewAngle = 20.0f;        // 스캔 각도
	public float bossPullForce = 3.0f;     // 드래그해서 당길때 가해지는 보스 몬스터의 역 당김 힘(force)
	public float elitePullForce = 2.0f;    // 드래그해서 당길때 가해지는 엘리트 몬스터의 역 당김 힘(force)
	private float pullForce = 3.0f;
	private bool isHelper = false;

	public GameObject warpEffect;
	//워프시 이펙트 플레이어쪽으로 이동하세요 객체이름"WarpEffect" 로만들어두면 자동으로 할당됨

	private float maxMoveableDistance = 5f;  //다른몬스터와의 최대거리
	private float minMoveableDistance = 1f;	 //다른몬스터와의 최저거리
	public float spawnEffectScale = 1f;	 //몬스터 스폰 이펙트의 스케일
	public float dieEffectScale = 1f;

	string monsterSpawn;
	string monsterDie;

	public bool stayAndDontKnockback = false;
	//맞아도 넉백주지 않습니다

	public float chaseTime = 2f;
	//기본적으로 플레이어가 주인공을 계속 바라보게하여 플레이어가 다시 이속0.5 에 빠지는 현상을 방지합니다.

	public float stunStarHeight;
	//스턴이펙트를 별을 띄우는 이펙트를 붙이고 높낮이조절을 합니다
	[SerializeField] private float boundingHeight;
	//인원체력높낮이 
	public float idleChance = 0.1f;
	//0.1f면 10프로 idle모드 

	public float idleTimeBase = 5f;
	//중립적 상태 몬스터들이 멈추는 기준시간
	public float idleTimeRandom = 4f;
	//중립적 상태 몬스터들의 멈추는 기준 랜덤주사위
	[HideInInspector]
	public float maxAttackableRange;
	//공격사정거리
	[HideInInspector]
	public float minAttackableRange;
	//공격사정거리

	public float dieMoveBackDistance;
	//죽을떄 플레이어 반대방향으로 밀려나는 거리.
	public float dieMoveBackTime;
	//몬스터가 죽을때 밀려나가는 시간입니다

	public FightArea fightArea;

	/// <summary>
	/// A value of zero or less only triggers a warning, and only when GHGlobal.ShowDebugLog is on.
	/// The value is still stored, and kind is set to Kind.Guardian whatever the value, so any
	/// assignment marks this monster as a guardian.
	/// </summary>
	public int GuardianID { get { return this.guardianID; } set { if (value <= 0 && GHGlobal.ShowDebugLog) Debug.LogWarning(string.Format("적절하지 않은 가디언 아이디 입니다.:{0}", value)); this.kind = Kind.Guardian; this.guardianID = value; } }

	public int GuardianLevel { get { return (int)this.guardianLevel; } set { this.guardianLevel = value; } }

	/// <summary>
	/// Only sets the isHelper flag; nothing else changes here.
	/// </summary>
	public void SetisHelper(bool _isboolen)
	{
		this.isHelper = _isboolen;
	}

	public AnimaintionClipSpeedModifyStruct[] modifySpeed = null;

	#endregion

	#region [ENEMY ANIMATION]

	public AnimationClip monster_stun;
	public AnimationClip monster_attacked;
	public AnimationClip monster_die;
	public AnimationClip monster_idle;
	public AnimationClip monster_run;
	public AnimationClip monster_walk;
	public AnimationClip monster_watching;
	public AnimationClip monster_attackedGetUp;
	public AnimationClip monster_attackedJump;
	public AnimationClip monster_defenseIdle;

	private string idleAniName;
	private string runAniName;
	public string walkAniName;
	private string attackedAniName;

	private AfterKnockbackAniChangeState afterKnockbackAniChangeState;

	public KnockbackAniChange[] knockbackAniChange;
	#endregion //몬스터 애니메이션 정의

	#region [Monster Attack Definition]
	public MonsterCustomAttack attack1;
	public MonsterCustomAttack attack2;
	public MonsterCustomAttack attack3;
	public MonsterCustomAttack attack4;

	public MonsterCustomAttack activeSkill;
	public MonsterCustomAttack enemyActiveSkill;

	public float detectRange = 10f;	//플레이어에게 기본공격을 할 수 있는 범위

	MonsterCustomAttack receiveAttack;

	[SerializeField] MonsterCustomAttack currentAttack;

	MonsterCustomAttack currentAttackSaved;

	#endregion //몬스터 공격정의

	#region [Monster Enum Define]

	public MoveType moveType;

	public float waitDisappearDieTime = 0.5f;
	//몬스터가 죽을때 사라지기전 기다리는 시간 딜레이
	protected float disappearDieTime = 10f;
	//움직임을 멈춘뒤 사라질때까지 이펙트까지 모두 보여주는 시간

	#endregion

	#region [Add 2016.05.12] 몬스터 애니메이션 & 사운드 설정

	protected string attackToPlayerEffect;

	private bool attackEffectCenter = false;
	public SoundInfo idleSound;
	public SoundInfo attackedSound;
	public SoundInfo KnockbackSound;
	public SoundInfo dieSound;

	private AudioClip idleSoundClip;
	private AudioClip attackedSoundClip;
	private AudioClip KnockbackSoundClip;
	private AudioClip dieSoundClip;
	//몬스터 기본 사운드클립입니다.

	GHCameraMove cameraMove;

	public string specialAttackText;
	public string attackedText;
	protected string bloodEffect;
	protected string bloodEffect1;
	protected string healEffect;
	public int dropItemMinCount = 1;
	public int dropItemMaxCount = 1;
	public float HPGemRatio = 0.1f;
	MonsterFSM targetMonster;

	public float m_WaveStatusMount = 1f;
	public Transform fakeShadow = null;

	#endregion

	private GHGlobal gHGlobal;
	/// <summary>
	/// Backing field for HpBarPrefabName. The public hpBarPrefabName below is a separate field with
	/// the same default, and setting one does not change the other.
	/// </summary>
	private string _hpBarPrefabName = "HPbarMeshP";
	[HideInInspector] public string hpBarPrefabName = "HPbarMeshP";

	private List<ParticleSystem> particleSystemList = new List<ParticleSystem>();

	#region [Pvp Member]
	private bool isOnStarted = false;
	private bool isNoHpBar = false;
	#endregion //Pvp Member

	private HelperType helperType;

	[HideInInspector] public float infiniteMatchAttackPowerWeight = 1f;
	[HideInInspector] public float infiniteMatchHPWeight = 1f;

	[SerializeField] protected Server.MonsterGradeType gradeType;

	[SerializeField] protected string monsterName;
	[SerializeField] protected ObscuredInt currentLevel;
	[SerializeField] protected ObscuredFloat hpMax;
	[SerializeField] protected ObscuredFloat attackDamage;
	[SerializeField] protected ObscuredFloat defense;
	[SerializeField] protected float knockbackResi; // 몬스터의 넉백 저항 (0.5면 0.5배)
	[SerializeField] private float expRatio;
	[SerializeField] private float goldRatio;

	/// <summary>
	/// One ratio per attack slot. The length comes from GlobalData.MonsterAttribute.attackCount,
	/// and every element starts at the ObscuredFloat default.
	/// </summary>
	[SerializeField] protected ObscuredFloat[] skillDamageRatio = new ObscuredFloat[GlobalData.MonsterAttribute.attackCount];

	private LimitPool spawnPool = null;

	protected float lastDamageTime;

	private UIFilledSprite hitPointMesh;
	public UISprite[] hitPointMeshBG;
	bool isGotHitPointMesh;
	private bool spawnDieEffect = false;

	private MatchAttackMonster matchAttackMonster = null;
	private bool excutedOnDie = false;

	protected string attackedJumpAnimationClipName = AniKind.monster_attackedJump;

	protected string attackedGetUpAnimationClipName = AniKind.monster_attackedGetUp;

	protected bool isFly = false;

	protected GHStage gHStage;
	private MatchModeManager matchModeManager;
	private Player last_fromPlayer = null;
	private Attackable last_attacker = null;
	public Vector3 groundPosOnDie = new Vector3(0f, 0.1f, 0f);
	public bool haveRevivalItem = false;
	private CharacterSlot characterSlot = null;

	private int regenOnBossHpmatchGuardianIndex = 0;

	private bool forceAttackTiming = false;

	private int lastAttackedID;
	private Vector3 dmgPos;

	private float accrueGotDamage = 0;
	private Dictionary<Attackable, float> accrueDamageFromEnemyAttackable = new Dictionary<Attackable, float>(); // 적 공격자 별 최종으로 피해를 입힌 총량

	private RaidBossFSM raidbossfsm = null;
	private float savePatternChangeHp = 1;
	private float savePatternChagneAccrueDamage = 0;

	[SerializeField] protected AttackedMotionEnableType dontPlayAttackedMotion;

	public DamageStruct damageStruct = new DamageStruct();

	private readonly Dictionary<AttackedType, GameObject> disableObjectMap = new Dictionary<AttackedType, GameObject>();

	public string stunTimeEffect;
	private string frozenTimeEffect;
	private float stunEndTime;
	public float attackedMoveTime = 0.5f;

	private bool lastMotionKnockback;
	protected bool useStiff = false;

	private GameObject m_go;
	public Color toonEdgeColor = Color.green;
	public bool ChangeAttackedColor = false;
	private Color attackedColorStart = Color.white;
	private Color attackedColorEnd = Color.red;
	public float attackedColorStartInterval = 0.15f;
	public float attackedColorEndInterval = 0.03f;
	/// <summary>
	/// Both selection colour intervals start at enchatRatio rather than at their own literals.
	/// </summary>
	public float selectedColorStartInterval = enchatRatio;
	public float selectedColorEndInterval = enchatRatio;

	protected float stiffStartAttackTime = 0.0f;
	protected float stiffEndAttackTime = 0.0f;

	protected StiffState stiffType;

	private Dictionary<string, AttackMotionInfo> attackStiffMotionDic = new Dictionary<string, AttackMotionInfo>();
	private Dictionary<string, float> attackMotionDic = new Dictionary<string, float>();

	public List<MonsterCustomAttack> monsterAttacks = new List<MonsterCustomAttack>();
	protected bool isInitAttacks_Added = false;
	private HashSet<MonsterCustomAttack> initedAttack = new HashSet<MonsterCustomAttack>();
	protected Vector3 startPoint;
	private UnityEngine.Object detectEffectObject;

	private int normalOffsetDistance = 12;

	private Vector3 debugMovePosition;

	private bool attackPositionFix = false;
	private Transform headTr;

	private BetterList<GameObject> attackEffects = new BetterList<GameObject>();

	private Dictionary<GlobalData.AwakeningName, float> awakeningMakeArrowContinueTimeMap = new Dictionary<GlobalData.AwakeningName, float>();

	private TargetSelector targetSelector;
	public float forwardDistance = 4f;
	public float rotateSlerp = 0.1f;

	// 비전투상태를 나타냅니다
	public bool attackable = true;
	private bool findWayDefaultPosition = false;
	private float findDelay = 0.25f;
	private float nextFindTime;
	public float targetMaxDistance = 10f;
	public float playerMaxDistance = 10f;
	protected float nextAttackEnableTime;

	private GlobalData.DungeonAttribute dungeonAttribute;

	private bool ingRandomMoveFindTarget = true;

	private bool stopNextFsm = false;

	private int DistanceMtoP = 2;

	private float vampiricTime;
	private float vampiricCooltime = 0.2f;

	private bool isDontMez = false;

	private StateDelegator controlDisableFsm = null;
	private bool isTimeStop = false;

	private BetterList<Transform> collidingEnemy = new BetterList<Transform>();

	private float colliderRadius = -1;
	private float minimumOffset = 0.1f;

	private bool moveAttackable = false;
	private bool moveAttackedable = false;

	private Vector3 moveDestination;

	// 몬스터 캐릭터 교체에서 사용하는 프로퍼티
	private MonsterFSM originalBody;
	public MonsterFSM spawnerMonster;
	// 원본 몬스터가 이괴물을 변신시켰는가

	MonsterFSM sheepOriginalMonster;
	float changeAppearnceEndTime = 0;
	/// <summary>
	/// Holds five monster IDs. All are zero until something else fills them.
	/// </summary>
	int[] changeAppearnceMonsterID = new int[5];
	int fixedChangeAppearnceMonsterID;

	// 원본 길드몬스터가 소환자 인가
	bool isSpawnObject = false;
	private List<MonsterFSM> spawnedObjects;

	// long형 네트워크 ID
	private long originalNetworkID;

	private float buffMoveSpeed = 1f;
	private float Parameter_Atkfloat = 1;
	private float Parameter_Hpfloat = 1;
	private float Parameter_CDfloat = 1;

	/// <summary>
	/// The 4 is only the starting capacity; the list can still grow past four guardians.
	/// </summary>
	public static List<MonsterFSM> userGuardians = new List<MonsterFSM>(4);

	public static UserGuardianCallBackType removeUserGuardianCallBack;
	public static UserGuardianCallBackType addUserGuardianCallBack;
	public static MonsterStanceType sg_MonsterStance = MonsterStanceType.FreeFight;

	private TempSkillAttrtbute[] tempSkillAttribute = new TempSkillAttrtbute[3];

	private FsmState skill1NextFSM;
	private FsmState skill2NextFSM;
	private FsmState skill3NextFSM;

	private float startCoolTimeWhereArena = 1;


	private readonly string strClientConfig = "ClientConfig";
	private readonly string strGiveStartCooltimeWhereArena = "giveStartCooltimeWhereArena";
	private readonly string strGiveStartCooltimeWhereCrusader = "giveStartCooltimeWhereCrusader";
	private readonly string strGiveStartCooltimeWhereGuildWar = "giveStartCooltimeWhereGuildWar";

	#region 스킬 관련 변수
	private bool activeForceDestroyProcess = false;

	private List<MonsterProjectile> skillProjectilePool = new List<MonsterProjectile>();
	private List<MonsterDamageable> skillMonsterDamageablePool = new List<MonsterDamageable>();
	private List<MonsterFSM> skillDamagedMonster = new List<MonsterFSM>();
	private Dictionary<string, float> skillProjectileAccuedDamage = new Dictionary<string, float>();
	public float skillHitMaxCount;
	private float skillmaxDamage = 500000f;

	private float reduceRuneFromDMG;
	private float criticalPerMyAtk;
	private float vampiric;
	private float meleeReduce;
	private float rangeReduce;
	private float magicReduce;
	private float counterAtk;
	private float moveSpeedUp;
	private float restoreHP;
	private float cooltimeDown;
	private string dodgeEffect;
	private float fixedDodge;

	private float ableTimeWhenArenaEnemyGuardian;
	private float cooltimeofArenaEnemy;

	private bool canArenaSkill = false;
	private float customAttackStartTime;
	private bool isAttacking = false;
	#endregion

	#region 어웨이크닝 관련 변수
	private int awakeMaxCount = 5;
	private int activationAwakeningPoint = 0;
	private List<GlobalData.AwakeningName> activationAwakeningSkill;
	private List<int> activationAwakeningSkillIndex;
	private GlobalData.AwakeningAttribute awakeningAttribute;
	private bool isAbleBuff;
	public Dictionary<GlobalData.AwakeningName, bool> awakeningUsedMap = new Dictionary<GlobalData.AwakeningName, bool>();
	private bool isRevive;
	private float reviveHitPoint = 1f;

	private GoblinHunterOption.PrefapInfo awakeMakePrefamSkillInfo;
	private bool isMakeArrow;
	private Dictionary<GlobalData.AwakeningName, GlobalData.AwakeningValue> activationAwakeningSkillMap = new Dictionary<GlobalData.AwakeningName, GlobalData.AwakeningValue>();

	private float increaseAttackPointWithGuardianDamage;
	private bool isAwakeningDamageReduce;
	private bool deadANDAlive = false;
	private bool daadAndAliveAbleSkill;
	#endregion

	#region PVP#1
	private bool isReceiveDieInfo;
	/// <summary>
	/// Static map from the long network ID to the monster, shared by every instance.
	/// </summary>
	public static Dictionary<long, MonsterFSM> NetworkMonsters = new Dictionary<long, MonsterFSM>();

	private NetworkAttackInfo receiveNetworkDecidedAttack;

	/// <summary>
	/// Nested index: first by Kind, then by a 64-bit ID, then a set of int attack indexes.
	/// Duplicate indexes for the same kind and ID collapse in the HashSet.
	/// </summary>
	private Dictionary<Kind, Dictionary<Int64, HashSet<int>>> attackIndexMap = new Dictionary<Kind, Dictionary<Int64, HashSet<int>>>();
	#endregion

	private float polyTime = 0;

	private bool isPolymorph;
	public string destroyEffectName;

	int runeNum;
	List<int[]> runeIdEquipped; // 장착한 룬
	MonsterRuneStatus runeStatusEquipped = new MonsterRuneStatus(); // 장착한 룬 통합계산값

	// 적 장착 룬
	int[] rune01Enemy;
	int[] rune02Enemy;
	int[] rune03Enemy;
	int[] rune04Enemy;
	bool isSetEnemyRune;
	#region [System Function] MonoBehaviour Initialize
	#endregion //MonoBehaviour

	/// <summary>
	/// The scale field is always updated, but the transform and NormalMoveSpeed change only when
	/// the new scale differs from the old one. NormalMoveSpeed is worked out from the agent's
	/// current speed, so navMeshAgent must exist whenever the scale actually changes.
	/// </summary>
	public override void SetScale(float _scale)
	{
		// The comparison must be taken before scale is overwritten on the next line, otherwise it
		// would always be true.
		var sameScale = scale == _scale;
		this.scale = _scale;

		// This runs on the first call even when the scale is unchanged, so the base is captured
		// the first time SetScale is called. If the transform's x scale is itself 0, the check
		// stays true and the base is read again on the next call.
		if (originalScale == 0)
		{
			originalScale = transform.localScale.x;
		}

		if (!sameScale)
		{
			// Example: with a base of 1.5 and _scale 2, localScale becomes (3, 3, 3). Only the x
			// axis is used as the base, so a non-uniform starting scale becomes uniform.
			transform.localScale = Vector3.one * originalScale * _scale;
			NormalMoveSpeed = navMeshAgent.speed * this.scale;
		}
	}

	/// <summary>
	/// Takes the monster out of this class's shared list and out of the base class's attackables
	/// and provokeSet. List.Remove on monsters returns false and does nothing when the item is not
	/// there, so a repeated removal is harmless for that list.
	/// </summary>
	public static void RemoveItem(MonsterFSM item)
	{
		monsters.Remove(item);

		Attackable.attackables.Remove(item);
		Attackable.provokeSet.Remove(item);
	}

	/// <summary>
	/// Write-only. The mask goes to this monster's own agent when there is one, otherwise a log
	/// line is written. The same value is then passed to sheepFSM when it is set, so both bodies
	/// use the same walkable areas.
	/// </summary>
	public int WalkableMask
	{
		set
		{
			if (navMeshAgent != null)
			{
				navMeshAgent.walkableMask = value;
			}
			else
			{
				Debug.Log("error, Monster have not navMeshAgent");
			}

			if (sheepFSM != null)
			{
				sheepFSM.WalkableMask = value;
			}
		}
	}

	#region [System powerful function]
	/// <summary>
	/// When setHelperGuardian is true and the player is not null, this monster is registered with
	/// the player through SetHelperGuardian before ownerPlayer is assigned. Passing null clears the
	/// owner without telling the previous owner.
	/// </summary>
	public void SetOwnerPlayer(Player player, bool setHelperGuardian = false)
	{
		if (player != null)
		{
			if (setHelperGuardian)
			{
				player.SetHelperGuardian(this);
			}
		}

		ownerPlayer = player;
	}

	public Player OwnerPlayer
	{
		get
		{
			return this.ownerPlayer;
		}
	}

	#endregion //System function

	private void PlayMonsterFn(bool _isAlly)
	{
		for (int i = 0; i < monsters.Count; ++i)
		{
			if (monsters[i] == null)
				continue;


			if (monsters[i].isAlly == _isAlly)
			{
			}
		}
	}

	public GlobalData.GuardianAttribute guardianAttribute { get; set; }

	/// <summary>
	/// Filtered view of currentAttack: an attack with no animationClip reads as null, so callers
	/// treat it as no attack at all. The setter reads this filtered value, not the raw field.
	/// </summary>
	private MonsterCustomAttack CurrentAttack
	{
		get
		{
			if (currentAttack == null || currentAttack.animationClip == null)
				return null;

			return currentAttack;
		}
		set
		{
			if (GHGlobal.DevOption[DevOptionType.ShowMonsterCurrentAttackLog])
			{
				Debug.LogWarning(string.Format("CurrentAttack Set = {0}, Previous : {1}", value != null ? value.skillName : "null", currentAttack != null ? currentAttack.skillName : "null"));
			}

			// The check uses the filtered getter. If the previous attack was activeSkill or
			// enemyActiveSkill and the new value is a different attack, state drops back to
			// Normal. If activeSkill or enemyActiveSkill is null and the current attack reads as
			// null, this check also passes.
			if (CurrentAttack == activeSkill || CurrentAttack == enemyActiveSkill)
			{
				if (currentAttack != value)
				{
					state = Attackable.State.Normal;
				}
			}

			currentAttack = value;
			// Every attack assigned here gets its logic pointed at this monster's
			// ExcuteCustomAttack. Attacks set directly on the field skip this wiring.
			if (currentAttack != null)
				currentAttack.logic = ExcuteCustomAttack;

			// Raid bosses cache the new attack's skill attribute in guardianSkillAttribute on
			// every non-null switch; other monsters leave it unchanged.
			if (isRaidBoss && currentAttack != null)
			{
				guardianSkillAttribute = currentAttack.GetSkillAttribute();
			}
		}
	}

	/// <summary>
	/// HitPoint is converted to float first and then truncated toward zero, so 12.9 reads as 12 and
	/// 0.4 reads as 0.
	/// </summary>
	public override int GetHP()
	{
		return (int)(float)HitPoint;
	}

	public string HpBarPrefabName
	{
		get
		{
			return _hpBarPrefabName;
		}
		set
		{
			_hpBarPrefabName = value;
		}
	}

	#region [Detect System]
	#endregion

	#region 초기 Initialized

	/// <summary>
	/// Empty by default. Subclasses override it to do their own setup, and OnStart runs it before
	/// the start coroutine.
	/// </summary>
	protected virtual void OnStart_Added()
	{

	}

	/// <summary>
	/// The order matters: the hook runs first, so whatever it sets up is already in place when
	/// OnStartCo begins. Unity runs a started coroutine up to its first yield during the
	/// StartCoroutine call.
	/// </summary>
	protected override void OnStart()
	{
		OnStart_Added();
		StartCoroutine(OnStartCo());
	}

	#endregion
}
