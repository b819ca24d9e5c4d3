/*
 * Holds the state of a playable character derived from Attackable: hit and stun lock timings, buff
 * sums and multipliers, computed final stats, combo, input, AI, hotkey and network fields. It also
 * keeps static registries that map class types and network ids to Player instances, plus a flat
 * list of players. Most fields are public or serialized so the Unity inspector and other code can
 * set them, and only a few members here carry logic. The static constructor fixes the read-only
 * animation fade time once, before any Player is used. SetScale writes the transform's local scale
 * only when the requested scale differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Server;
using Client;

public partial class Player : Attackable
{
	/// <summary>
	/// Being a const, 16 is compiled directly into every place that reads GRIDSIZE, so changing it
	/// requires recompiling those callers.
	/// </summary>
	public const byte GRIDSIZE = 16;

    public string testLog;
    public float hpBarHeight = 2f;

	/// <summary>
	/// HideInInspector leaves the field public for code but keeps it out of the Unity inspector, so
	/// its value comes only from script.
	/// </summary>
	[HideInInspector]
	public float attackEnableTime;

	/// <summary>
	/// Default lock lengths for each kind of hit: 0.5 for a normal hit, 1 for knockback and 1 for
	/// stun.
	/// </summary>
	public float attackLockTimeOnAttacked = 0.5f;
	public float attackLockTimeOnKnockback = 1f;
	public float attackLockTimeOnStun = 1f;

	private string playerDie;
    public GameObject itemBuffs;

    /// <summary>
    /// stunStopTime, attackedMoveTime and the static animationFadeTime are all initialized from
    /// startBerserkOnHpRate, so changing that value shifts all three together.
    /// </summary>
    public float stunStopTime = startBerserkOnHpRate;
    public float stunStopRecoveryTime = 1f;
	public MoveToParent effectTransformParent;
	public string levelUpEffect;
    public string noSpEffect;
    public string dodgeEffect;
	public bool updatePosition;
	public int currentAttackID;

	[HideInInspector]
    public bool repeatedAttack;

    //PlayerS 관리용
    public static Dictionary<Server.ClassType, Player> Players = new Dictionary<Server.ClassType, Player>();
    /// <summary>
    /// Unlike the Players map, a List allows the same Player to be added twice, so anything
    /// registering here must avoid duplicates itself.
    /// </summary>
    public static List<Player> AllPlayers = new List<Player>();
    
    //캐릭터 타입
    public Server.ClassType classType;
    //캐릭터 능력치들
	public GlobalData.PlayerAttribute playerAttribute;
    //몬스터의 포션 드림 비율에 따른 스텟 버프량(최종계수)
    public float m_fPotionStatBuffRatio = 1.0f;
    //몬스터의 포션 드림 비율에 따른 스텟 버프 상태
    public bool m_bPotionStatBuffState = false;
    //펫 or 버츄얼 펫또는 용병의 스킬 및 포션 중에서 버프류를 얻은 합계 및 몹누적 합
    public float skillBuffSumMaxHp;
    /// <summary>
    /// The Sum fields start at 0 by default, so an unbuffed character adds nothing to the stat they
    /// accumulate into.
    /// </summary>
    public float skillBuffSumMaxSp;
    public float skillBuffSumAttackDamage;
    public float skillBuffSumDefence;
    public float skillBuffSumMoveSpeed;
    public float skillBuffSumHpRegen;
    public float skillBuffSumSpRegen;
    public float skillBuffSumCritical;
    public float skillBuffSumDodge;
    public float skillBuffSumAllStat;
    /// <summary>
    /// The Multiply fields start at 1.0, the identity for multiplication, so a stat scaled by them
    /// stays unchanged until a buff alters the factor.
    /// </summary>
    public float skillBuffMultiplyMaxHp = 1.0f;
    public float skillBuffMultiplyMaxSp = 1.0f;
    public float skillBuffMultiplyAttackDamage = 1.0f;
    public float skillBuffMultiplyDefence = 1.0f;
    public float skillBuffMultiplyMoveSpeed = 1.0f;
    public float skillBuffMultiplyHpRegen = 1.0f;
    public float skillBuffMultiplySpRegen = 1.0f;
    public float skillBuffMultiplyCritical = 1.0f;
    public float skillBuffMultiplyDodge = 1.0f;
    public float skillBuffMultiplyAllStat = 1.0f;
    public float skillBuffSumAddFixedDamage;
    public float skillBuffMultiplyAddFixedDamage;
    //아이템 옵션 쿨타임 적용 (1.0f - 0.2f)값
    public float equipItemOptionMultiplyCootime = 1.0f;
    //펫이 먹은 버프 이동속도
    public float buffMoveSpeed = 1.0f;
    //수호신
    public MonsterFSM[] helperGuardians = new MonsterFSM[2];

    //추가 고정 피해
    private int addedFixedDamage = 0;

    //추가 속성 피해
    private float addedElementalDamage;
    /// <summary>
    /// Pairs with addedElementalDamage: the amount and the element it applies to are stored as two
    /// separate fields.
    /// </summary>
    private Attackable.MonsterElement addedElemantalType;

    //젬을 통해 상승한 피해 감소율 (종족별 적용X)
    private float gemReduceElementalDamage;

    //받게 될 속성 피해 감소율
    private float reduceElementalDamage;
    /// <summary>
    /// Pairs with reduceElementalDamage to name the element whose incoming damage is reduced.
    /// </summary>
    private Attackable.MonsterElement reduceElementalDamageType;

    //최종 계수
    [SerializeField]
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat finalAttackDamage;
    [SerializeField]
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat finalDefence;
    [SerializeField]
    private float finalCritical;
    [SerializeField]
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat finalHpMax;
    [SerializeField]
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat finalSpMax;
    [SerializeField]
    private float dodge = 0.0f;
    [SerializeField]
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat hpRegen;
    [SerializeField]
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat spRegen;
    /// <summary>
    /// Default movement speed of 7, editable in the inspector.
    /// </summary>
    public float moveSpeed = 7f;


    //캐릭터 능력치 적용확인용 추가 변수임 (평규 데미지 확인)
    [SerializeField]
    private float finalFireDamage;
    [SerializeField]
    private float finalIceDamage;
    [SerializeField]
    private float finalNatureDamage;
    [SerializeField]
    private float finalLightDamage;
    [SerializeField]
    private float finalDarkDamage;

    /// <summary>
    /// Per-element defence values kept alongside the per-element damage values above.
    /// </summary>
    [SerializeField]
    private float finalFireDefence;
    [SerializeField]
    private float finalIceDefence;
    [SerializeField]
    private float finalNatureDefence;
    [SerializeField]
    private float finalLightDefence;
    [SerializeField]
    private float finalDarkDefence;

    //종족별 대미지 증폭 증가율
    [SerializeField]
    private float finalIncreaseDamageTypeA;
    [SerializeField]
    private float finalIncreaseDamageTypeB;
    [SerializeField]
    private float finalIncreaseDamageTypeC;
    [SerializeField]
    private float finalIncreaseDamageTypeD;
    [SerializeField]
    private float finalIncreaseDamageTypeE;
    [SerializeField]
    private float finalIncreaseDamageTypeF;

    //MP 사용 스킬 발동시 필요 MP 종족별 감소율
    [SerializeField]
    private float finalReduceUseSpTypeA;
    [SerializeField]
    private float finalReduceUseSpTypeB;
    [SerializeField]
    private float finalReduceUseSpTypeC;
    [SerializeField]
    private float finalReduceUseSpTypeD;
    [SerializeField]
    private float finalReduceUseSpTypeE;

    //스킬 재발동 대기시간 종족별 감소율
    [SerializeField]
    private float finalReduceCoolTimeTypeA;
    [SerializeField]
    private float finalReduceCoolTimeTypeB;
    [SerializeField]
    private float finalReduceCoolTimeTypeC;

    //각 스킬 별 등급
    public Dictionary<int, byte> skillGradeMap = new Dictionary<int, byte>();

    public AnimaintionClipSpeedModifyStruct[] modifySpeed;

    public float nextDefaultAttackedInterval = 1;
    public float nextStunAttackedInterval = 1;
    public float nextKnockbackAttackedInterval = 1;
	public float getUpPositionLockTime = 0.7f;
	public float getUpActionLockTime = 0.37f;

    [SerializeField]
    private bool isSelectPlayer; //현재 이사람으로 달리고 있는가?

    //펫위치
    Vector2 myPetPos = new Vector2(1F, 1F);
    Vector2 petPos1 = new Vector2(2.5F, 1.5F);
    Vector2 petPos2 = new Vector2(1.5F, -1.5F);

    // =======================================
    public string stayChargeClipName = AniKind.stayCharge;
    public string runChargeClipName = AniKind.runCharge;

    public string runAudio;
    public float runVolume = 1;
    public float runPitch = 1;

    public string attackedAudio;
    public float attackedVolume = 1;
    public float attackedPitch = 1;

    public string dieAudio;
    public float dieVolume = 1;
    public float diePitch = 1;

    public Animation m_bip;

	public PlayerAttackBase playerAttackBase;

	[HideInInspector]
	public MeleeWeaponTrail _trail;

	protected Color[] keepTrailColos;

    private Player.FunctionPointerCo trailOwnerFn;
    public GameObject swordAttackEffect;
    protected UIFilledSprite hitPointMesh;
    protected UIFilledSprite manaPointMesh;

	public bool isTriggerStayedAttacking;
    /// <summary>
    /// Mana starts at 100 and is stored as an ObscuredFloat, like the other sensitive stats.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat manaPoint = 100.0f;
    public float manaPointRegenTime;
	protected float manaResenSpeed;

	public GHMouseMove moveControll;

    //검 강화 관련 변수
    public float attack1MoveSpeed = 0.2f;
    public float attack2MoveSpeed = 0.2f;
    public int attGrade;
    public float upgradeAttackDamageRatio = 0.1f;
    public int defGrade;
    public float upgradeHPRatio = 10f;
    public int spdGrade;
    public float upgradeDashSpeed = 0.2f;
    public float upgradeChargeSpeed = 0.2f;

    public bool lockForward;

	protected GHStage gHStage;
	protected GHGlobal gHGlobal;

	public NavMeshAgent navMeshAgent;

	public MeleeWeapon mainWeapon;
    public float lastAttackTime;

	private BloodAlert bloodAlert;

    public float runSpped = 1f;

	private Player.ReadyState readyState;

	/// <summary>
	/// A single static reference shared across all Player instances.
	/// </summary>
	public static Player m_selectPlayer;

	public bool pauseState;

	private bool lockAction;

    [SerializeField]
    private bool frontDirectionToMovingDirection = false;

    private float attackedMoveTime = startBerserkOnHpRate;

    public bool lockAnimation = false;

    public string stunTimeEffect;
    private GameObject stunObject;
    private string frozenTimeEffect;
    private GameObject frozenObject;

	private bool ingAttackedMove;
	private AttackedType attackedType;

	private Player.DamageStruct damageStruct;

	public AnimationClip runBlend;

	private AudioClip runAudioClip;

	private AudioClip attackAudioClip;

	/// <summary>
	/// static readonly, so it can be assigned only in the static constructor; instances cannot
	/// change it.
	/// </summary>
	public static readonly float animationFadeTime;

    private string attackedText;

    // combo count
	public int comboCount = 0;

    // combo count 를 센다
    private float vaildComboTime = float.MaxValue;

    // combo count 가 증가하지 않는 시간?
    private float enableComboTime = 30f;

    // 이 숫자 이상이어야 보이기 시작한다.
    public int viewComboMinCount = 3;

    // 화면에 보이는 콤보 애니메이션
    private ComboAnimation comboText;
    public Color comboStartColor;
    public Color comboMaxColor;

    private LimitPool spawnPool;

    /// <summary>
    /// Also starts at float.MaxValue, the same unset value used for vaildComboTime.
    /// </summary>
    public float lockAnimationTime = float.MaxValue;
    private AudioListener audioListener;

    public string hPbarMeshName = "HPbarMeshPlayerP";

    //머리눕힘
    public Transform headNubTransform;

    //move control
    protected float horizontalMove;
    protected float verticalMove;

    // charge and recharge 키 캐쉬
    public System.Collections.Generic.Dictionary<KeyCode, KeyCache> keyCaches = new System.Collections.Generic.Dictionary<KeyCode, KeyCache>();
    public KeyCode chargeKeyCode;

    /// <summary>
    /// The HP and SP recharge keys default to F3 and F4 and can be remapped in the inspector.
    /// </summary>
    public KeyCode rechargeMaxHPKey = KeyCode.F3;
    public KeyCode rechargeMaxSPKey = KeyCode.F4;

	public bool lockSpeed;

    //피격 발판
	[HideInInspector]
    public float attackMoveBack = 1f;
	[HideInInspector]
    public AttackedType attackMoveFly = Attackable.AttackedType.KnockbackAttack;
	[HideInInspector]
    public DamageOption damageOption;

	[HideInInspector]
    public float stunTime = 0f;
	[HideInInspector]
    public float stunRecoveryTime = 0f;

	public bool speedStateChange = false;

	[HideInInspector]
	public float buffSpeedRatio = 1f;

    public float maxFury = 100;

    public GameObject dieSpawnEffect;

	[HideInInspector]
	public Color whiteBlue;

	public GlobalData.PlayerSkillAttribute currentSkill;

    /// <summary>
    /// Starts at -1 until a network actor number is assigned.
    /// </summary>
    public int actorNr = -1;
    public static bool isSendReliable = false;

    public KeyStates keyStates;

    public ScaledObject[] weaponList;
    public EnchantEffect[] enchantEffects;

    private GameObject body;
    private GameObject weapon;
    private Transform rHand;
	private GameObject go;
    private bool useRealShadow = false;

    //animation 이벤트 override 클립
    public AnimationClip[] clips;
	private Transform weaponTransform;

    //캐릭터 선택창 인포
	public ClassAttribute classAttribute;

    //ai
	public float aiAddDodge;
	public float aiDamageRatio = 0.1f;
    public float petSpeed = 5f;
    public float nearPlayerDistanceOffset = 2f;
    private bool fsmLoopAlive = false;
	private float nearPlayerDistance;
	private float findDelay = 0.25f;
	private float nextFindTime = 0;

    //AI - 이동, 전투 관련
	public float targetMaxDistance = 10f;
	public float skillUseablePlayerDistance = 5f;
	protected float nextAttackEnableTime;
	public float useAttackMana = 10f;
	private PlayerAttackBase.CustomAttack currentAiUseSkill;
	private AiMoveType aiMoveType = AiMoveType.targetObject;
	/// <summary>
	/// Maps each AI custom attack to a float chance; it lives alongside the aiAttacks list, which
	/// holds the attacks themselves.
	/// </summary>
	private Dictionary<PlayerAttackBase.CustomAttack, float> aiAttackNChances = new Dictionary<PlayerAttackBase.CustomAttack, float>();
	private BetterList<PlayerAttackBase.CustomAttack> aiAttacks = new BetterList<PlayerAttackBase.CustomAttack>();
    public int testAISkillIndex = 1;
    public float aiAttackChance = 0.1f;
    public float forwardDistance = 4f;
    public float rotateSlerp = 1f;
    /// <summary>
    /// Starts at float.MinValue, below any real time value.
    /// </summary>
    private float lastSlerpCallTime = float.MinValue;
    #region characterSlot
	private Vector3 selectPlayerSlotScale = new Vector3(1, 1, 1);
	private Vector3 noneSelectPlayerSlotScale = new Vector3(1, 1, 1);
    public CharacterSlot characterSlot;
    #endregion characterSlot


	private Vector3 attackPosition;
    private DropedItem pickUpableItem;

	public StateDelegator moveToPositionEndFn;

	private Vector3 keepMoveToPositionAttackDestination;

	private int comeOnCompleteMonsterCount;

    #region guardianObject
    private float guardianAwakeningBuff_AttackPoint = 1f;
    private float guardianAwakeningBuff_SpRegen;
    #endregion guardianObject

    //kill to hp
    private float hpRegenByKillValue = 0;

    #region autoManual Player
    private bool ingChangeControlMode = false;
    /// <summary>
    /// HashSets ignore repeated adds, so a waypoint or transform is recorded at most once.
    /// </summary>
    private HashSet<WayPoint> acMoveCheckedIn = new HashSet<WayPoint> ();
    private HashSet<Transform> acNotMovePosition = new HashSet<Transform>();

    public Attackable notUseValue;

    public int ingManualAttack = -1;
    public StateDelegator moveToPositionEndFnAC;

    private bool moveAndSearch = false;

    private static StageOption.SelectAutoMode selectAutoMode;
    #endregion autoManual Player

	#region HotKey Control
	private bool isSetPotionDringWherePercent = false;
	/// <summary>
	/// HP and SP potion thresholds both default to 0.1, a fraction of the maximum.
	/// </summary>
	private float hpPotionDrinkPercent = 0.1f;
	private float spPotionDrinkPercent = 0.1f;
	private UseItemButton hpPotionBtn;
	private UseItemButton mpPotionBtn;
	private bool isEva = false;

    private GHScreenButton btnAttack1;
    private GHScreenButton btnSkill1;
    private GHScreenButton btnSkill2;
    private GHScreenButton btnSkill3;
    private GHScreenButton btnDash;
	#endregion HotKey Control

	private int min = 0;
    private int max = 100;
    
    private int generatedPolyMorphID;

    //network ownercharacter
	private _CNetUserCharacter netUserCharacter;
	private List<DATA_ITEM_INFO> netUserItems;
	private bool initItemAttribute = false;
    private Vector3 networkMoveVector;
    private Vector3 networkViewVector = Vector3.forward;

    //network all player
	[HideInInspector]
    public long stageStartOffsetTimeTicks;
	/// <summary>
	/// The constructor argument 4 is only an initial capacity; the dictionary grows past four
	/// entries if needed.
	/// </summary>
	public static Dictionary<long, Player> NetworkPlayer = new Dictionary<long, Player> (4);

    private float _x;
    private float _y;

	static Player()
	{
		// The runtime runs the static constructor once, before the first static access or instance
		// creation, so animationFadeTime is fixed before any Player exists.
		animationFadeTime = startBerserkOnHpRate;
	}

    /// <summary>
    /// Plain pass-through to the public currentAttackID field with no validation, so the field and
    /// the property always hold the same value.
    /// </summary>
    public int CurrentAttackID
    {
        get
        {
            return this.currentAttackID;
        }
        set
        {
            this.currentAttackID = value;
        }
    }

    // scale 값을 설정하고 싶을 때
    public override void SetScale( float _scale )
    {
        // The change check has to run before the assignment below, otherwise it would compare the
        // new value with itself. Example: stored scale 1, SetScale(2) gives true and localScale
        // becomes (2, 2, 2); calling SetScale(2) again gives false and the transform is left
        // alone. The comparison is exact float equality, so even a tiny difference counts as a
        // change.
        bool _bScale = ( this.scale != _scale );

        this.scale = _scale;

        if( _bScale )
        {
            // The scale is applied uniformly to all three axes, and only when it changed, so
            // repeated calls with the same value never touch the transform.
            this.transform.localScale = Vector3.one * _scale;
        }
    }
}
