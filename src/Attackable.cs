/*
 * Base partial class for units that can be hit. It keeps hit points, element and attack state, and
 * adds each awakened instance to static lists that the nearest-target search walks. Behaviour runs
 * as a state machine of IEnumerator delegates, and every state change bumps fsmChangeIndex so
 * looping sounds and the network wait state can stop. Timed buffs from skills, totems and
 * guild-war cards each run as a coroutine that writes an end time into a shared dictionary entry,
 * polls until that time passes, then calls the matching End method to undo the effect. For network
 * play, states map to integer ids, commands carry per-actor counters, random draws use a per-actor
 * seed, and AttackInfo serializes an attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Reflection;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class Attackable : GHObject
{
    /// <summary>
    /// 힐링몬스터는 HP가 30%보다 낮을 경우 버프가 활성화 된다.
    /// </summary>
    public const float startBerserkOnHpRate = 0.3f;

    /// <summary>
    /// Size factor that ChangeEffectScale applies to spawned effects; the default of 1 makes that
    /// method leave effects untouched.
    /// </summary>
    protected float scale = 1;

    /// <summary>
    /// 몬스터의 백둠 컨트롤에서 아군유닛을 재소환 가능한지에 대한 여부에 사용하기 위한 변수
    /// </summary>
    public bool isAlly = false;

    /// <summary>
    /// 이 변수는 각각의 속성에 따른 몬스터 속성 체크로 인한 가중치 혹은 하락치에 대한 처리를 해주기 위한 변수.
    /// <para>> Palm, Skill을 빼고는 대부분 공격 선택 시, 돈 아르만으로 변신을 시킴.</para>
    /// <para>그 부분에 대한 대처 + 전체 속성에 대한 체크 처리를 위한 요소.</para>
    /// </summary>
    public enum MonsterElement
    {
        None = 0,
        Fire = 1,
        Water = 2,
        Nature = 3,
        Light = 4,
        Darkness = 5
    }

    /// <summary>
    /// Current element of the unit. Guild-war element cards rotate it while they are active and
    /// rotate it back when they end, so during a card buff it can differ from monsterOriginElement.
    /// </summary>
    protected MonsterElement monsterElement;

    /// <summary>
    /// 몬스터의 기본 속성을 임시 저장해두기 위한 변수.
    /// </summary>
    protected MonsterElement monsterOriginElement;

    /// <summary>
    /// 몬스터의 공격속성을 임시 저장해두기 위한 변수.
    /// <para>> Palm, Skill을 빼고는 대부분 공격 선택 시, 돈 아르만으로 변신을 시킴.</para>
    /// <para>그 부분에 대한 대처를 위한 요소.</para>
    /// </summary>
    protected MonsterElement attackMonsterElement;

    /// <summary>
    /// 상황별 방어력 가중치
    /// </summary>
    [HideInInspector] public float defenceRatio = 1;
    /// <summary>
    /// 상황별 공격력 가중치
    /// </summary>
    [HideInInspector] public float attackPowerRatio = 1;

    /// <summary>
    /// 요수의 궁극기가 시간에 비례해서 데미지가 누적되있는 버프를 받은 상태로, 맞을경우 누적된 데미지가 증폭되게 만드는 변수.
    /// </summary>
    [HideInInspector] public float buffAddAttackedDamage = 0;
    /// <summary>
    /// 탱커 버프( 요소 쉴드 )
    /// </summary>
    [HideInInspector] public float buffShieldHP = 0;

    /// <summary>
    /// Current hit points, kept as an ObscuredFloat. AddHP and RecoveryHP clamp healing so it does
    /// not rise above HpMax, but assigning HitPoint directly applies no clamp.
    /// </summary>
    public ObscuredFloat hitPoint = 100;
    /// <summary>
    /// Percentage in the range 0..100. The StartHPRate setter clamps its input, so 150 is stored as
    /// 100 and -5 is stored as 0.
    /// </summary>
    private float startHPRate = 100;

    /// <summary>
    /// Multiplies the object's local scale by this unit's scale factor; for example, a factor of 2
    /// turns a local scale of 0.5 into 1. It returns early when the factor is exactly 1 or the
    /// object is missing. The multiplication repeats on each call, so calling it twice on the same
    /// object scales it twice.
    /// </summary>
    public void ChangeEffectScale(GameObject go)
    {
        if (scale == 1f)
            return;

        if (go == null || go.transform == null)
            return;

        go.transform.localScale = go.transform.localScale * scale;
        if (GHGlobal.ShowDebugLog)
            print(go.name);
    }

    public MonsterElement GetmonsterElement()
    {
        return monsterElement;
    }

    public MonsterElement GetattackMonsterElement()
    {
        return attackMonsterElement;
    }

    public void SetattackMonsterElement(MonsterElement _element)
    {
        attackMonsterElement = _element;
    }

    /// <summary>
    /// Plain pass-through to hitPoint, with no clamping and no death check; healing goes through
    /// RecoveryHP and SetHP instead.
    /// </summary>
    public ObscuredFloat HitPoint
    {
        get
        {
            return hitPoint;
        }
        set
        {
            hitPoint = value;
        }
    }

    public float StartHPRate
    {
        get
        {
            return startHPRate;
        }
        set
        {
            if (value >= 100f)
                startHPRate = 100f;
            else if (value < 0f)
                startHPRate = 0f;
            else
                startHPRate = value;
        }
    }

    [HideInInspector]
    public Renderer meshRenderer = null;

    [HideInInspector]
    public Shader toonShader = null;
    [HideInInspector]
    public Shader originalShader = null;
    protected static Shader attackedShader = null;
    [HideInInspector]
    public Color32 originalColor = Color.white;

    /// <summary>
    /// Registry of every instance between its OnAwake and its OnDestroy, shared by all units.
    /// FindNearestAttackTarget and PlayFnAllofAttackable iterate it and skip entries that are null
    /// or dead.
    /// </summary>
    public static List<Attackable> attackables = new List<Attackable>();

    /// <summary>
    /// HpRecoveryOnOwnerAttackEvent(float value)를 호출해줄 대상 컨테이너
    /// </summary>
    [HideInInspector]
    public Dictionary<Attackable, float> hpRecoverys = new Dictionary<Attackable, float>();

    /// <summary>
    /// 이펙트 Scale
    /// </summary>
    /// <returns></returns>
    public virtual Vector3 GetEffectPos()
    {
        return Vector3.zero;
    }

    public virtual Attackable GetOriginal()
    {
        return this;
    }

    /// <summary>
    /// Heals as a non-drain heal, so the heal effect is shown even when the clamped amount is zero.
    /// </summary>
    public void AddHP(float addHP)
    {
        AddHP(addHP, false);
    }

    /// <summary>
    /// Clamps the heal to the missing HP first; for example, HpMax 1000, HitPoint 950 and addHP 100
    /// become 50. A drain heal that clamps to 0 shows no effect. The effect is drawn when no
    /// GHGlobal instance exists or when effects are visible. The clamped amount then goes to
    /// RecoveryHP, which scales it by decreasePercentHeal and clamps it again.
    /// </summary>
    public void AddHP( float addHP, bool byBloodSucking )
    {
        bool createEffect = true;

        if (HpMax - (float)HitPoint < addHP)
            addHP = HpMax - (float)HitPoint;

        if (byBloodSucking && addHP == 0f)
            createEffect = false;

        if (GHGlobal.instance == null || GHGlobal.instance.visiblEffect)
        {
            if (createEffect)
                AddHPEffect((int)addHP);
        }
        RecoveryHP(addHP);
    }

    /// <summary>
    /// m_go_AttackableNewSkill is set before base.OnAwake so that IsActiveInHierarchy and the buff
    /// coroutines see the object from the start. The unit joins attackables and, if provoke is set,
    /// provokeSet; OnDestroy removes it from both. Network state ids are registered only in network
    /// game mode. No BuffManager is added in the Menu game mode, so buffManager stays null there.
    /// </summary>
    protected override void OnAwake()
    {
        m_go_AttackableNewSkill = this.gameObject;
        base.OnAwake();

        attackables.Add(this);

        if (provoke)
            provokeSet.Add(this);

        kind = Attackable.Kind.None;

        if (PartyPlayManager.IsNetworkGameMode)
            StartRegistFsmMethod();

        // 메뉴에는 버프관리자 부착 시키지 않는다
        if (StagePropertie.GameMode != GHGlobal.GameMode.Menu)
            buffManager = gameObject.AddComponent<BuffManager>();
    }

    /// <summary>
    /// Undoes the registration made in OnAwake. It also frees the shared loop-sound slot held by
    /// this unit: a RandomDelayedPlaySoundCo stopped by destruction never reaches its own removal
    /// step, and the slot would otherwise block RandomDelayedPlaySound for all units.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (ingLoopSoundPlay != null)
            loopPlayedAudioClips.Remove(ingLoopSoundPlay);
        attackables.Remove(this);
        if (provoke)
            provokeSet.Remove(this);
    }

    public virtual void ShowAttackDamageText(int damage, bool _plusYValue = false)
    {
    }

    /// <summary>
    /// Once-only death guard. The first call sets alreadyDie and returns true; later calls return
    /// false until OnRevival clears the flag, so callers can run death handling once per life.
    /// </summary>
    public virtual bool BeginDie()
    {
        if (alreadyDie) return false;
        alreadyDie = true;
        return true;
    }

    protected void OnRevival()
    {
        alreadyDie = false;
    }

    /// <summary>
    /// Checks state only, not alreadyDie, so a unit that has passed BeginDie but has not yet
    /// switched to State.Die still counts as alive.
    /// </summary>
    public virtual bool IsDie()
    {
        return state == Attackable.State.Die;
    }

    /// <summary>
    /// A unit can be hit when it is not dead and the window set by nextAttackedEnableTime, an
    /// absolute Time.time value, has passed.
    /// </summary>
    protected virtual bool CanAttacked()
    {
        if (state == Attackable.State.Die)
            return false;

        if (Time.time < nextAttackedEnableTime)
            return false;

        return true;
    }

    /// <summary>
    /// The base version ignores the attack. PlayInvokeCardAffectCo calls it for fixed-damage cards,
    /// so the outcome depends on the override.
    /// </summary>
    public virtual void OnAttacked(AttackInfo attackInfo, MessageFrom messageFrom = MessageFrom.FromLocal)
    {
    }

    /// <summary>
    /// 서버에서 메시지를 받았을 때 처리
    /// </summary>
    public enum MessageFrom
    {
        FromLocal = 0,
        FromNetwork = 1,
    }

    /// <summary>
    /// 공격 종류
    ///  - Attack에서 pc에 대한 ANIMATOR상태 값만 세팅하는 부분 변경해서 사용한다
    /// </summary>
    public enum AttackedType
    {
        DefaultAttack = 1,
        KnockbackAttack,
        StunAttack,
        Sleep,
        ChangeAppearance,
        Frozen,
        NoMotion,
        ChainLightning,
        MagicPalm,
        ReflectAttack,
        TimeStop,
    }

    public enum DamageOption
    {
        None,
        Poison,         // 시간단위 독뎀
        DefenceDebuff,  // 방어력 감소
        Fire,           // 화어
        Darkness,       // 암흑
        Fear,           // 공포
        Test,           // 디버깅용 변수
        MoveSpeed,      // 이속감소 20퍼
        Provoke,        // 도발
        VampiricTouch,  // 흡혈( 타겟이 채력을 회복하는 버프 추가 )
        IgnoreDefence,  // 방어력 무시( 정상적인 player 혹은 monster의 방어력 대신 1000을 사용하도록 변경 )
        Silence,        // 침묵
        PowerDecrease,  // 힘 감소
        MoveStop,       // 이동정지
        AddedDamage,    // 피격시 추가 데미지를 주는 버프.
        PurplePoison,   // 퍼플독
        IgnoreReduceDamage,   //:데미지 감소무시
        IgnoreInvincible,// = 무적무시
        IgnoreEvasion,//= 회피무시
    }

    public enum DamageType
    {
        None = 0,
        MeleeAttack = 0, // 물리 근접
        RangeAttack,  // 물리 원거리
        MagicAttack,       // 마법 공격력 특정 공격력 계수를 곱함 방어력을 40퍼 무시 데미지가 날아감 
        PosionAttack,
        Explosion,
    }

    /// <summary>
    /// 네트워크로 몬스터 정보를 가져가기 위한 타입 정보
    /// </summary>
    public enum Kind
    {
        None = 0,       // 몬스터 정보를 받아오지 못한 경우
        Monster = 1,    // 몬스터 정보를 받아온 경우 ( 몬스터가 자신 일 경우 자기 자신 몬스터 )
        Hunter = 2,     // 몬스터 정보를 받아온 경우 ( 헌터가 자신 일 경우 자기 자신 플레이어 )
        Prop = 3,       // 몬스터 정보를 받아온 경우 ( 상자 )
        Door = 4,       // 몬스터 정보를 받아온 경우 ( 문 )
        Guardian = 5,   // 몬스터 정보를 받아온 경우 ( 가디언 )
        SpawnerBox = 6, // 스폰 상자 
        SpawnerPoint = 7,// SpawnerPoint

        AttackerMonster = 8,
        AttackerGuardian = 9,
        AttackerHunter = 10,
        AttackableProp = 11,

        NoBlockEvent = 100,         // 블럭 여부가 필요 없는 이벤트

        _UserEventStart = 200,
        User = 201,             // 유저 정보를 가져오기 위한 GH_EVENT_USER(NET_EVENT_CPP.cs에 정의)
        UserReceiveAllLoad = 202,
        UserWarpGateEnter = 203,    // 워프게이트 진입 성공
    }

    public enum State
    {
        Normal = 0,
        Die,
        NotAttackedable,
        NotAttackedMotion,
        Idle,
        Attack,
    }

    [HideInInspector]
    public State state = State.Normal;

    public Kind kind = Kind.None;

    /// <summary>
    /// Set by BeginDie and cleared by OnRevival; it is separate from state, so a death can be
    /// claimed before the state changes.
    /// </summary>
    private bool alreadyDie = false;

    /// <summary>
    /// Absolute Time.time before which CanAttacked returns false; 0 means hits are allowed at once.
    /// </summary>
    [HideInInspector]
    public float nextAttackedEnableTime = 0;

    public bool logOn = false;
    protected TextMesh LogtextMesh = null;

    /// <summary>
    /// Every state is a coroutine method with this signature. Delegate equality compares method and
    /// target, which is what lets methodToNumber find a state from a freshly created delegate.
    /// </summary>
    public delegate IEnumerator StateDelegator();
    public StateDelegator previousFsm = null;
    public StateDelegator fsm = null;
    public StateDelegator nextMainFsm = null;

    /// <summary>
    /// 자동 조작 모드 관련 기능 시작
    /// </summary>
    protected bool autoControllMode = false;

    protected StateDelegator ingWaitNetworkFsm = null;
    public string logString = string.Empty;

    [HideInInspector]
    public bool stateChange = false;

    /// <summary>
    /// Incremented by every SetFsm call. NetworkWaitFsm, PlaySoundLoopCo and
    /// RandomDelayedPlaySoundCo copy it when they start and stop once it changes.
    /// </summary>
    protected int fsmChangeIndex = 0;

    /// <summary>
    /// Static set shared by all units. RandomDelayedPlaySound refuses to start while the set holds
    /// any clip, so only one random-delay loop sound plays across the scene.
    /// </summary>
    protected static HashSet<AudioClip> loopPlayedAudioClips = new HashSet<AudioClip>();
    protected AudioClip ingLoopSoundPlay;


    /// <summary>
    /// 버프매니져
    /// </summary>
    [HideInInspector]
    public BuffManager buffManager;

    public GameObject provokedEffect = null;
    public List<GameObject> destroyChild;
    /// <summary>
    /// provoke로 타켓을 변경해준 시간.
    /// </summary>
    private float provokeBuffTime = 0;

    /// <summary>
    /// Current target, written by LockAttackTargetCo; subclasses can override the AttackTarget
    /// property that wraps it.
    /// </summary>
    protected Attackable attackTarget = null;


    [HideInInspector]
    public bool isLockAttackTarget = false;
    /// <summary>
    /// Forced target, set while a provoke lock is running and cleared when provokeBuffTime elapses.
    /// </summary>
    public Attackable lockAttackTarget = null;

    protected bool isRaidBoss = false;

    protected Transform selectmark = null;


    /// <summary>
    /// One entry per card affect type, created on first use and then updated in place, so every
    /// coroutine for that type reads the same end time.
    /// </summary>
    private Dictionary<GuildWarCard.CardAffectType, CardMapInfo> _CardBuffMap = new Dictionary<GuildWarCard.CardAffectType, CardMapInfo>();

    /// <summary>
    /// 카드 버프용 맵핑 정보
    /// </summary>
    public class CardMapInfo
    {
        public bool isNiceBuff;
        public bool isBuffOn;
        public float buffTime;
        public float buffValue1;
        public float buffValue2;
        public GameObject buffEffect;
    }

    private CNetUserInfo netUserInfo;

    protected long networkID = -1;

    /// <summary>
    /// 각각의 네트웍 게임에 참여하는 사용자들 모두에게 과제거된 연번
    /// </summary>
    protected int networkCommandIndex = 0;

    /// <summary>
    /// 한명의 사용자가 지속 가능한 명령이 공유된 연번
    ///  ( 몬스터 때리는 명령등, 우선순위가 뒤에 껀
    /// 무시되는 치명적인 명령들에 대한 처리 요함 )
    /// </summary>
    protected int networkAttackCommandIndex = 0;

    /// <summary>
    /// Network registration record for a state: the integer id sent in place of the delegate, a
    /// priority, and an optional follow-up wait state. AddMethod creates one per registered state.
    /// </summary>
    public class MethodInfo
    {
        public int networkIndex = 0;
        public int priority = 1;
        public StateDelegator networkWaitFsm = null;
        public MethodInfo(int _networkIndex, int _priority, StateDelegator _networkWaitFsm = null)
        {
            networkIndex = _networkIndex;
            priority = _priority;
            networkWaitFsm = _networkWaitFsm;
        }
    }

    /// <summary>
    /// Two maps kept in step by AddMethod: delegate to id for sending, and id to delegate for
    /// receiving. Registering the same delegate again under a new id leaves the old id in
    /// numberToMethod still pointing at it.
    /// </summary>
    protected Dictionary<StateDelegator, MethodInfo> methodToNumber = new Dictionary<StateDelegator, MethodInfo>();
    protected Dictionary<int, StateDelegator> numberToMethod = new Dictionary<int, StateDelegator>();

    /// <summary>
    /// Set to true by every outgoing SendEvent.
    /// </summary>
    protected bool waitNetworkMessage = false;

    protected MessageVector3 waitSyncNetworkDestination;

    /// <summary>
    /// 네트워크 싱크용 랜덤변수
    /// </summary>
    protected int randomSeed = 0;

    /// <summary>
    /// Cached GameObject. Unity's null check on it becomes true after destruction, which
    /// StartFsmStateBuffSkill and IsActiveInHierarchy use to detect a destroyed unit.
    /// </summary>
    private GameObject m_go_AttackableNewSkill = null;

    private Transform hpBarPos;

    protected MonsterFSM sheepFSM;
    protected GameObject sheepGo;
    protected bool isSkillPlaying;
    protected List<Attackable> ourforcesUnitFsm = new List<Attackable>();
    protected float tenacity;
    protected float reduceDefence = 1000f;
    protected float originDamage;
    protected Dictionary<AttackedType, bool> isDisabledAttackedTypeMap = new Dictionary<AttackedType, bool>();
    protected bool ischangeAppearnce;
    protected bool isSheep;
    protected bool isStun;
    protected bool isKknockbackAttackedAnimationPlaying;
    protected bool isSilence;
    protected bool isMoveStop;
    private float addedDamageBuff;
    /// <summary>
    /// Multiplier applied to every RecoveryHP amount; 1 gives full healing and 0.5 halves it.
    /// </summary>
    protected float decreasePercentHeal = 1f;
    private float recoveryHp;
    /// <summary>
    /// Dodge value accumulated by Clocking buffs; EndFsmBuff subtracts the buff's share and floors
    /// the result at 0.
    /// </summary>
    protected float valueDodge;
    protected bool allCriticalAttack;
    protected float valueCriticalRate = 2f;
    [HideInInspector]
    public bool invincible;
    [HideInInspector]
    public bool immunity;
    private float drainType;
    protected float skillHPDrainTime;
    protected ElementalShield elementaShieldInfomation;
    protected GameObject shieldHpBar;
    protected bool isSkillReduceForAwakening;
    public bool provoke;
    /// <summary>
    /// Static set of units with provoke set. FindNearestAttackTarget checks it before attackables,
    /// so any live opposing provoker wins over closer ordinary targets.
    /// </summary>
    public static HashSet<Attackable> provokeSet = new HashSet<Attackable>();
    protected bool isConfusion;
    protected float increasedAtkSpeed = 1f;
    protected bool isHaveSplitAwakeningAlly;
    protected MonsterFSM haveSplitAwakeningMonsterFSM;
    private List<IEnumerator> niceBuffCoroutineList = new List<IEnumerator>();
    private List<IEnumerator> badCoroutineList = new List<IEnumerator>();

    internal virtual void ComeOnComplete(MonsterFSM monsterFSM)
    {
        Debug.LogError("ComeOnComplete", this.transform);
    }

    protected virtual void FsmChangeBegin(StateDelegator newFsm)
    {
    }

    protected virtual bool ForceApplyFsm(StateDelegator value)
    {
        return false;
    }

    public StateDelegator Fsm
    {
        get
        {
            return fsm;
        }
        set
        {
            SetFsm(value);
        }
    }

    /// <summary>
    /// Records the old state, installs the new one, then bumps fsmChangeIndex and raises
    /// stateChange so running watchers stop. Assigning the same delegate again still counts as a
    /// change. The debug log runs only when a previous state exists, the HunterFsmChange dev option
    /// is on and the unit is a Hunter. It prints the method name by splitting the signature on
    /// spaces, so "System.Collections.IEnumerator Idle()" shows as "Idle()".
    /// </summary>
    public void SetFsm(StateDelegator value)
    {
        previousFsm = fsm;

        fsm = value;

        fsmChangeIndex++;
        stateChange = true;

        if (previousFsm != null )
        if( GHGlobal.DevOption[DevOptionType.HunterFsmChange] )
            if( kind == Kind.Hunter )
            {
                Debug.Log(String.Format("{0}, {3}, {1}, {2}",
                                    this.name,
                                    previousFsm == null ? "previousFsm == null" : previousFsm.Method.ToString().Split(' ')[1],
                                    fsm == null ? "fsm == null" : fsm.Method.ToString().Split(' ')[1],
                                    IsNetworkActor), this.transform);

                if (LogtextMesh)
                    LogtextMesh.text = ( fsm == null ? "fsm == null" : fsm.Method.ToString().Split(' ')[1] );
            }
    }

    /// <summary>
    /// 외부에서 설정된 네트워크 fsm 상태 확인용 fsm 설정
    /// </summary>
    public StateDelegator NetworkValueCheckFsm
    {
        get
        {
            return fsm;
        }
        // Routes through SetFsmValueCheck with false rather than SetFsm, while the getter returns
        // the same fsm as the Fsm property.
        set
        {
            SetFsmValueCheck(value, false);
        }
    }

    protected virtual void LogString(string addString)
    {

    }

    public bool StateChange
    {
        get
        {
            return stateChange;
        }
        set
        {
            stateChange = value;
        }
    }

    protected virtual bool FsmChangeable(StateDelegator setFsm)
    {
        return true;
    }

    protected virtual IEnumerator DefaultPositionMove()
    {
        yield return null;
    }

    protected virtual IEnumerator MatchDefaultPositionMove()
    {
        yield return null;
    }

    /// <summary>
    /// Wait state that idles until any SetFsm call changes fsmChangeIndex, then ends. It has no
    /// timeout, so it lasts until the next state is set.
    /// </summary>
    protected IEnumerator NetworkWaitFsm()
    {
        int startFsmIndex = fsmChangeIndex;
        while (startFsmIndex == fsmChangeIndex)
            yield return null;
    }

    /// <summary>
    /// Starts a repeating sound tied to the current state by passing the current fsmChangeIndex; a
    /// null clip or zero volume starts nothing.
    /// </summary>
    protected void PlaySoundLoop(AudioClip audio, float volume, float pitch, int group, int priority, Transform soundPosition, float loopDelayDelayTime)
    {
        if (audio == null || volume == 0f) return;

        StartCoroutine(PlaySoundLoopCo(audio, volume, pitch, group, priority, soundPosition, loopDelayDelayTime, fsmChangeIndex));
    }

    /// <summary>
    /// Plays once per cycle of clip length plus delay; for example, a 2 s clip with a 0.5 s delay
    /// plays every 2.5 s. The loop ends when the state changes or the fight ends, and it also stops
    /// once the position Transform is destroyed.
    /// </summary>
    IEnumerator PlaySoundLoopCo(AudioClip audio, float volume, float pitch, int group, int priority, Transform soundPosition, float loopDelayDelayTime, int startFsmIndex)
    {
        while (startFsmIndex == fsmChangeIndex && GHStage.IsFight)
        {
            if (soundPosition == null)
                yield break;

            GHGlobal.PlaySound(audio, volume, pitch, group, priority, soundPosition.position);
            yield return new WaitForSeconds(audio.length + loopDelayDelayTime);
        }
    }

    /// <summary>
    /// Unlike PlaySoundLoop, this takes a fixed position and uses the global slot in
    /// loopPlayedAudioClips; if any unit already runs such a loop, the call does nothing.
    /// </summary>
    protected void RandomDelayedPlaySound(AudioClip audio, float volume, float pitch, int group, int priority, Vector3 soundPosition, float randomDelayTime)
    {
        if (audio == null || volume == 0f) return;

        if (loopPlayedAudioClips.Count >= 1) 
            return;

        StartCoroutine(RandomDelayedPlaySoundCo(audio, volume, pitch, group, priority, soundPosition, randomDelayTime, fsmChangeIndex));
    }

    /// <summary>
    /// Claims the global slot before the first play and releases it when the state changes or the
    /// fight ends. Each wait is the clip length plus a uniform random share of randomDelayTime; for
    /// example, a 1.5 s clip with randomDelayTime 2 waits between 1.5 and 3.5 s. It draws from
    /// UnityEngine.Random directly, so it does not advance randomSeed.
    /// </summary>
    IEnumerator RandomDelayedPlaySoundCo(AudioClip audio, float volume, float pitch, int group, int priority, Vector3 soundPosition, float randomDelayTime, int startFsmIndex)
    {
        loopPlayedAudioClips.Add(audio);
        ingLoopSoundPlay = audio;

        while (startFsmIndex == fsmChangeIndex && GHStage.IsFight)
        {
            GHGlobal.PlaySound(audio, volume, pitch, group, priority, soundPosition);

            if (randomDelayTime > 0f)
            {
                float waitTime = UnityEngine.Random.value * randomDelayTime + audio.length;
                yield return new WaitForSeconds(waitTime);
            }
            else
            {
                yield return new WaitForSeconds(audio.length);
            }
        }

        ingLoopSoundPlay = null;
        loopPlayedAudioClips.Remove(audio);
    }

    /// <summary>
    /// Notifies each partner registered in hpRecoverys that this unit landed an attack, passing the
    /// value stored for that partner. Dead partners are skipped but stay in the dictionary.
    /// </summary>
    public void AttackSucceedEvent()
    {
        foreach (var pair in hpRecoverys)
        {
            if (pair.Key.IsDie())
                continue;
            pair.Key.HpRecoveryOnOwnerAttackEvent(pair.Value);
        }
    }

    /// <summary>
    /// 이펙트 스케일 리턴
    /// </summary>
    /// <returns></returns>
    public virtual float GetEffectScale()
    {
        // Effect scale defaults to the unit's radius, which is 0.5 unless a subclass overrides
        // GetRadius.
        return GetRadius();
    }

    public virtual float GetRadius()
    {
        return 0.5f;
    }

    #region new Shield System
    public virtual void SetBuffMoveSpeed(float moveSpeedRatio)
    {

    }

    /// <summary>
    /// Picks a target in two passes. Team filtering uses isAlly: normally only the other side
    /// qualifies, and with _isConfusion only the finder's own side does. Distances are squared and
    /// measured in the horizontal plane, because position.y is set to each candidate's height;
    /// position is a copy, so the caller's vector is unchanged. The fallback pass returns its
    /// result without locking, or null if nothing qualifies.
    /// </summary>
    public static Attackable FindNearestAttackTarget(Attackable finder, Vector3 position, bool findeerIsAlly, float maxDistance = float.MaxValue, bool _isConfusion = false)
    {
        float minDistance = float.MaxValue;
        Attackable nearestTarget = null;

        // The provoke pass ignores maxDistance and Kind, so a live provoker anywhere on the map,
        // even a prop, can be picked.
        foreach (Attackable unit in provokeSet)
        {
            if (unit == null)
            {
                continue;
            }

            if (unit.state == State.Die || unit.state == State.NotAttackedable)
            {
                continue;
            }

            if (finder && finder.Equals(unit))
            {
                continue;
            }

            if (_isConfusion)
            {
                if (unit.isAlly != findeerIsAlly)
                {
                    continue;
                }
            }
            else
            {
                if (unit.isAlly == findeerIsAlly)
                    continue;
            }

            if (unit.GetIsBuffOn(MonsterFSM.FsmState.Clocking) == true)
                continue;

            Vector3 position_2 = unit.transform.position;
            position.y = position_2.y;

            float distance = (position - position_2).sqrMagnitude;

            if (distance < minDistance)
            {
                minDistance = distance;
                nearestTarget = unit;
            }
        }

        // A provoker found in the first pass is locked onto the finder through LockAttackTarget,
        // which uses whatever provokeBuffTime the finder last stored.
        if (nearestTarget != null)
        {
            if (finder) {
                finder.LockAttackTarget(nearestTarget, true);
            }
            return nearestTarget;
        }

        if (nearestTarget == null)
        {
            foreach (Attackable unit in attackables)
            {
                if (unit == null)
                {
                    continue;
                }

                if (finder && finder.Equals(unit))
                {
                    continue;
                }

                // Fallback search skips dead, untargetable and prop units; the provoke pass skips
                // only the first two.
                if (unit.state == State.Die || unit.state == State.NotAttackedable || (unit.kind == Kind.Prop))
                {
                    continue;
                }

                if (unit.GetIsBuffOn(MonsterFSM.FsmState.Clocking) == true)
                    continue;

                if (_isConfusion)
                {
                    if (unit.isAlly != findeerIsAlly)
                    {
                        continue;
                    }
                }
                else
                {
                    if (unit.isAlly == findeerIsAlly)
                    {
                        continue;
                    }
                }

                Vector3 position_2 = unit.transform.position;
                position.y = position_2.y;

                float distance = (position - position_2).sqrMagnitude;

                // maxDistance is compared with the squared distance, so a 10 unit radius means
                // passing 100; the default float.MaxValue disables the limit.
                if (maxDistance < distance)
                {
                    continue;
                }

                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearestTarget = unit;
                }
            }
        }

        return nearestTarget;
    }
    #endregion

    #region NewShieldSystem
    /// <summary>
    /// Restores originalShader only for enemy units, and only when StagePropertie reports a stage
    /// or a stage raid.
    /// </summary>
    internal void SetNormalShader()
    {
        if (isAlly == false && StagePropertie.IsStageOrStageRaid == true)
        {
            meshRenderer.material.shader = originalShader;
        }
    }
    #endregion

    public void LockAttackTarget(Attackable attackable, bool isLockAttackTarget)
    {
        LockAttackTarget(attackable, isLockAttackTarget, true);
    }

    /// <summary>
    /// BeginAttackTartet can veto the lock. This overload reuses the provokeBuffTime left by an
    /// earlier timed lock, because only the four-argument overload sets it.
    /// </summary>
    public void LockAttackTarget(Attackable attackable, bool isLockAttackTarget, bool useProvokedEffect)
    {
        if (!BeginAttackTartet())
            return;

        StartCoroutine(LockAttackTargetCo(attackable, isLockAttackTarget, useProvokedEffect));
    }

    /// <summary>
    /// buffTime is an absolute end time and is converted to a duration here; for example, buffTime
    /// = Time.time + 5 gives a 5 s lock. An end time already in the past gives a duration of 0 or
    /// less, and the target is then set without a lock.
    /// </summary>
    public void LockAttackTarget(Attackable attackable, bool isLockAttackTarget, bool useProvokedEffect, float buffTime)
    {
        if (!BeginAttackTartet())
            return;

        provokeBuffTime = buffTime - Time.time;
        StartCoroutine(LockAttackTargetCo(attackable, isLockAttackTarget, useProvokedEffect));
    }

    /// <summary>
    /// Sets the target at once. When locking with a positive duration, lockAttackTarget holds the
    /// target for that many seconds and is then cleared; without a positive duration it is cleared
    /// immediately. EndLockAttackTarget runs in every case once the coroutine finishes.
    /// </summary>
    IEnumerator LockAttackTargetCo(Attackable attackable, bool isLockAttackTarget, bool useProvokedEffect)
    {
        this.attackTarget = attackable;
        if (isLockAttackTarget)
        {
            if (provokeBuffTime > 0)
            {
                lockAttackTarget = attackable;
                yield return new WaitForSeconds(provokeBuffTime);
            }
            lockAttackTarget = null;
        }
        EndLockAttackTarget();
    }

    /// <summary>
    /// Creates the list on first use; ElementShieldStart adds the shield HP bar to it.
    /// </summary>
    public void AddDestroyChild(GameObject go)
    {
        if (destroyChild == null)
            destroyChild = new List<GameObject>();

        destroyChild.Add(go);
    }

    public virtual Attackable AttackTarget
    {
        get
        {
            return attackTarget;
        }
        set
        {
            attackTarget = value;
        }
    }

    public bool GetisRaidBoss()
    {
        return isRaidBoss;
    }

    /// <summary>
    /// Loads and attaches the selection ring, using the enemy or ally prefab, or the raid boss
    /// circle for raid bosses. The ring is parented at the local origin and sized from the Shadow
    /// child's scale times the scale argument, so a shadow of (2,2,2) with scale 1.5 gives (3,3,3).
    /// Without a Shadow child it keeps the prefab's scale. Only ally rings are tinted with
    /// changeColor, and the scale parameter hides the scale field.
    /// </summary>
    protected IEnumerator AttachSelectMark( float scale, Color changeColor )
    {
        string selectMarkPrefabName = isAlly == false ? "SelectMarkEnemy" : "SelectMarkAlly";
        if(isRaidBoss == true)
            selectMarkPrefabName = "RaidBossCircle";

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(selectMarkPrefabName));
        UnityEngine.GameObject obj = BundleManager.Load(selectMarkPrefabName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        UnityEngine.GameObject selectMarkGO = TG.Instantiate(obj) as UnityEngine.GameObject;

        selectmark = selectMarkGO.transform;
        selectmark.parent = this.transform;

        Transform shadowTr = transform.Find("Shadow");
        if (shadowTr)
        {
            Vector3 selectMarkScale = shadowTr.localScale * scale;
            selectmark.localScale = selectMarkScale;
        }
        selectmark.localPosition = Vector3.zero;

        if (isAlly == true)
        {
            selectMarkGO.GetComponent<MeshRenderer>().material.color = changeColor;
        }
    }

    public virtual void SetAttarkTargetFsm() { }
    public virtual void SetScale(float _scale) { }

    /// <summary>
    /// Sorts the card into a timed buff (element changes and Invincible) or a one-shot effect
    /// (FixedDamage and StartCoolTime). Any other type also takes the one-shot path, and both paths
    /// wait CoolTime seconds first.
    /// </summary>
    public void PlayCardAffect(GlobalData.GuildWarCardAttribute _cardInfo)
    {
        bool isBuff = false;

        switch (_cardInfo.CardAffectType)
        {
            case GuildWarCard.CardAffectType.FixedDamage:
            case GuildWarCard.CardAffectType.StartCoolTime:
                isBuff = false;
                break;

            case GuildWarCard.CardAffectType.Change3Elemental:
            case GuildWarCard.CardAffectType.Change2Elemental:
            case GuildWarCard.CardAffectType.Invincible:
                isBuff = true;
                break;
        }

        float _waitTime = (float)_cardInfo.CoolTime;
        StartCoroutine(PlayCardAppearance(_cardInfo, isBuff, _waitTime));
    }

    /// <summary>
    /// Waits out the card's cool time, then starts the matching coroutine on this unit, so
    /// destroying the unit during the wait cancels the card.
    /// </summary>
    IEnumerator PlayCardAppearance(GlobalData.GuildWarCardAttribute _cardInfo, bool _isBuff, float _waitTime)
    {
        if (_waitTime > 0f)
        {
            yield return new WaitForSeconds(_waitTime);
        }

        if (_isBuff == true)
        {
            StartCoroutine(PlayBuffCardAffectCo(_cardInfo));
        }
        else
        {
            StartCoroutine(PlayInvokeCardAffectCo(_cardInfo));
        }
    }

    /// <summary>
    /// Value1 is the duration in seconds; Value2 and Value3 are stored as buff values.
    /// Change3Elemental rotates Fire to Water, Water to Nature and Nature to Fire, and
    /// Change2Elemental swaps Light and Darkness; other elements are left unchanged. A repeat card
    /// for a type already in the map rotates again and overwrites the shared entry, so earlier
    /// coroutines for that type also wait for the new end time.
    /// </summary>
    IEnumerator PlayBuffCardAffectCo(GlobalData.GuildWarCardAttribute _cardInfo)
    {
        CardMapInfo _mapInfo = new CardMapInfo();
        _mapInfo.isNiceBuff = true;
        _mapInfo.isBuffOn = true;
        _mapInfo.buffTime = (float)_cardInfo.Value1 + Time.time;
        _mapInfo.buffValue1 = _cardInfo.Value2;
        _mapInfo.buffValue2 = _cardInfo.Value3;

        switch (_cardInfo.CardAffectType)
        {
            case GuildWarCard.CardAffectType.Change3Elemental:
                if (monsterElement == MonsterElement.Fire)
                {
                    monsterElement = MonsterElement.Water;
                }
                else if (monsterElement == MonsterElement.Water)
                {
                    monsterElement = MonsterElement.Nature;
                }
                else if (monsterElement == MonsterElement.Nature)
                {
                    monsterElement = MonsterElement.Fire;
                }
                break;

            case GuildWarCard.CardAffectType.Change2Elemental:
                if (monsterElement == MonsterElement.Light)
                {
                    monsterElement = MonsterElement.Darkness;
                }
                else if (monsterElement == MonsterElement.Darkness)
                {
                    monsterElement = MonsterElement.Light;
                }
                break;

            case GuildWarCard.CardAffectType.Invincible:
                invincible = true;
                break;


        }

        // The effect spawns at the unit and gets MoveToTarget aimed at this transform. Its bundle
        // loads through GHGlobal, so the load is not tied to this unit.
        if (string.IsNullOrEmpty(_cardInfo.CardEffect) == false)
        {
            yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_cardInfo.CardEffect));
            UnityEngine.GameObject bundleObject;
            bundleObject = BundleManager.Load(_cardInfo.CardEffect, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;

            _mapInfo.buffEffect = TG.Instantiate(bundleObject, this.transform.position, Quaternion.identity) as GameObject;

            if (_mapInfo.buffEffect != null)
            {

                MoveToTarget moveToTarget = _mapInfo.buffEffect.AddComponent<MoveToTarget>();
                moveToTarget.target = this.transform;

            }
        }

        if (_CardBuffMap.ContainsKey(_cardInfo.CardAffectType) == false)
        {
            _CardBuffMap.Add(_cardInfo.CardAffectType, _mapInfo);
        }
        else
        {
            //이펙트가 어찌되든 신경쓰지 않겠음...
            _CardBuffMap[_cardInfo.CardAffectType].buffEffect = _mapInfo.buffEffect;
            _CardBuffMap[_cardInfo.CardAffectType].buffTime = _mapInfo.buffTime;
            _CardBuffMap[_cardInfo.CardAffectType].buffValue1 = _mapInfo.buffValue1;
            _CardBuffMap[_cardInfo.CardAffectType].buffValue2 = _mapInfo.buffValue2;
            _CardBuffMap[_cardInfo.CardAffectType].isBuffOn = _mapInfo.isBuffOn;
            _CardBuffMap[_cardInfo.CardAffectType].isNiceBuff = _mapInfo.isNiceBuff;
        }
        // Polls every frame. EndCardBuffAffect or a later card can move buffTime, which ends or
        // extends this wait; afterwards this coroutine destroys only its own effect.
        while (_CardBuffMap[_cardInfo.CardAffectType].buffTime > Time.time)
        {
            yield return null;
        }

        if (string.IsNullOrEmpty(_cardInfo.CardEffect) == false && _mapInfo.buffEffect != null)
        {
            GameObject.Destroy(_mapInfo.buffEffect);
        }
        EndCardBuffAffect(_cardInfo);

    }

    /// <summary>
    /// Reverses the rotation: Water back to Fire, Nature to Water, Fire to Nature. Light and
    /// Darkness swap again, and Invincible is cleared. The entry for this type must already exist,
    /// because the map indexer throws otherwise. Setting buffTime to now also ends any coroutine
    /// still waiting on the entry.
    /// </summary>
    public void EndCardBuffAffect(GlobalData.GuildWarCardAttribute _cardInfo)
    {
        switch (_cardInfo.CardAffectType)
        {
            case GuildWarCard.CardAffectType.Change3Elemental:
                if (monsterElement == MonsterElement.Fire)
                {
                    monsterElement = MonsterElement.Nature;
                }
                else if (monsterElement == MonsterElement.Water)
                {
                    monsterElement = MonsterElement.Fire;
                }
                else if (monsterElement == MonsterElement.Nature)
                {
                    monsterElement = MonsterElement.Water;
                }
                break;

            case GuildWarCard.CardAffectType.Change2Elemental:
                if (monsterElement == MonsterElement.Light)
                {
                    monsterElement = MonsterElement.Darkness;
                }
                else if (monsterElement == MonsterElement.Darkness)
                {
                    monsterElement = MonsterElement.Light;
                }
                break;

            case GuildWarCard.CardAffectType.Invincible:
                this.invincible = false;
                break;

        }
        _CardBuffMap[_cardInfo.CardAffectType].buffTime = Time.time;
        _CardBuffMap[_cardInfo.CardAffectType].buffValue1 = 0;
        _CardBuffMap[_cardInfo.CardAffectType].buffValue2 = 0;
        _CardBuffMap[_cardInfo.CardAffectType].isBuffOn = false;
        _CardBuffMap[_cardInfo.CardAffectType].isNiceBuff = false;
    }

    /// <summary>
    /// FixedDamage builds a magic attack with no attacker, marked as a field skill. Its forced
    /// damage is Value1 truncated to int, so 250.7 becomes 250, and the attack is handed to
    /// OnAttacked. StartCoolTime forwards Value1 to the matching attack monster of a MonsterFSM. A
    /// named effect that loads is spawned once at the unit's position.
    /// </summary>
    IEnumerator PlayInvokeCardAffectCo(GlobalData.GuildWarCardAttribute _cardInfo)
    {
        switch (_cardInfo.CardAffectType)
        {
            case GuildWarCard.CardAffectType.FixedDamage:
                Attackable.AttackInfo TempAttackInfo = new Attackable.AttackInfo();
                TempAttackInfo.attackedType = Attackable.AttackedType.DefaultAttack;
                TempAttackInfo.damageOption = Attackable.DamageOption.None;
                TempAttackInfo.damageType = Attackable.DamageType.MagicAttack;
                TempAttackInfo.forceDamage = (int)_cardInfo.Value1;
                TempAttackInfo.damage = _cardInfo.Value1;
                TempAttackInfo.damageRatio = 1.0F;
                TempAttackInfo.attacker = null;
                TempAttackInfo.SetisFieldAtkSkill(true);
                this.OnAttacked(TempAttackInfo);
                break;

            case GuildWarCard.CardAffectType.StartCoolTime:
                if (this is MonsterFSM)
                {
                    MonsterFSM TempMonsterFSM = this as MonsterFSM;
                    if (TempMonsterFSM.MatchAttackMonster != null)
                    {
                        TempMonsterFSM.MatchAttackMonster.StartCoolTime(_cardInfo.Value1);
                    }

                }
                else if (this is Player)
                {
                    Player TempPlayerFSM = this as Player;

                }
                break;


        }

        if (string.IsNullOrEmpty(_cardInfo.CardEffect) == false)
        {
            yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_cardInfo.CardEffect));
            UnityEngine.GameObject bundleObject;
            bundleObject = BundleManager.Load(_cardInfo.CardEffect, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;

            if (bundleObject != null)
            {
                GameObject playObject = TG.Instantiate(bundleObject, this.transform.position, Quaternion.identity) as GameObject;
            }
        }
    }
    #region 네트워크 처리용

    /// <summary>
    /// 네트워크 ID
    /// </summary>
    public long NetworkID
    {
        get
        {
            return networkID;
        }
        // Ignored with a warning outside network game mode, so offline units keep networkID -1.
        // Otherwise the value is stored and passed to the SetNetworkID hook.
        set
        {
            if (PartyPlayManager.IsNetworkGameMode == false)
            {
                UnityEngine.Debug.LogWarning("GHGlobal.IsNetworkGameMode == false");
                return;
            }

            networkID = value;
            SetNetworkID(value);
        }
    }

    /// <summary>
    /// Looks up the owning network user: for a Hunter, the user whose character has this id; for a
    /// Guardian, the user who owns a guardian with this id. Monsters are never offline actors, and
    /// other kinds find no user and return false. With debug logging on, a missing Hunter or
    /// Guardian user prints the known ids and returns false.
    /// </summary>
    public bool IsOfflineActor
    {
        get
        {
            CNetUserInfo netUserInfo = null;
            switch (kind)
            {
                case Attackable.Kind.Hunter:
                    netUserInfo = PartyPlayManager.instance.UserInfoList.Find(x => x.character.eid == NetworkID);
                    break;

                case Attackable.Kind.Guardian:
                    netUserInfo = PartyPlayManager.instance.UserInfoList.Find(x => x.guardians.Find(y => y.eid == NetworkID) != null);
                    break;
                case Kind.Monster:
                    return false;
            }

            if (GHGlobal.ShowDebugLog && netUserInfo == null)
            {
                if (kind == Attackable.Kind.Hunter || kind == Attackable.Kind.Guardian)
                {
                    PartyPlayManager.instance.UserInfoList.ForEach(x => print(x.character.eid));
                    print(NetworkID);
                    return false;
                }
            }

            return netUserInfo != null && netUserInfo.IsOfflineUser;
        }
    }

    /// <summary>
    /// 네트워크 유저 정보
    /// </summary>
    public CNetUserInfo NetUserInfo
    {
        get
        {
            return netUserInfo;
        }
        set
        {
            netUserInfo = value;
        }
    }

    /// <summary>
    /// Builds a 12-byte reference: 4 bytes of kind as an int, then 8 bytes of the long network id,
    /// which is why the stream starts with capacity 4 * 3. FindAttackable reads it back in the same
    /// order.
    /// </summary>
    public byte[] ToByte()
    {
        MemoryStream stream = new MemoryStream(4 * 3);
        TG.AddMemoryStream(stream, BitConverter.GetBytes((int)kind));
        TG.AddMemoryStream(stream, BitConverter.GetBytes(this.NetworkID));
        return stream.ToArray();
    }

    /// <summary>
    /// Reads the kind and id in the order ToByte writes them. Monsters and guardians are looked up
    /// in MonsterFSM.NetworkMonsters and hunters in Player.NetworkPlayer. An unknown id gives null,
    /// and any other kind logs a warning and gives null.
    /// </summary>
    public static Attackable FindAttackable(byte[] byteData, ref int bytePosition)
    {
        Attackable attackable = null;

        Attackable.Kind kind = (Attackable.Kind)TG.ByteToint(byteData, ref bytePosition);
        long networkID = TG.ByteToInt64(byteData, ref bytePosition);

        switch (kind)
        {
            case Attackable.Kind.Monster:
            case Attackable.Kind.Guardian:
                if (MonsterFSM.NetworkMonsters.ContainsKey(networkID))
                {
                    attackable = MonsterFSM.NetworkMonsters[networkID];
                }
                break;

            case Attackable.Kind.Hunter:
                if (Player.NetworkPlayer.ContainsKey(networkID))
                {
                    attackable = Player.NetworkPlayer[networkID];
                }
                break;

            default:
                Debug.LogWarning(string.Format("Invald Type : {0}", kind));
                break;
        }

        return attackable;
    }

    /// <summary>
    /// Monsters count as network actors in any network game; other kinds count only once
    /// SetNetworkActor or NetUserInfo has given them a user.
    /// </summary>
    public bool IsNetworkActor
    {
        get
        {
            if (kind == Attackable.Kind.Monster && PartyPlayManager.IsNetworkGameMode)
                return true;

            return (netUserInfo != null);
        }
    }

    /// <summary>
    /// 네트워크 액터 설정
    /// </summary>
    /// <param name="_netUserInfo">네트워크 유저 정보</param>
    /// <param name="_isAlly">자신 쪽 인지 여부 설정</param>
    public void SetNetworkActor(CNetUserInfo _netUserInfo, bool _isAlly)
    {
        this.isAlly = _isAlly;
        this.netUserInfo = _netUserInfo;

        // Only allied units get the network NavMeshAgent setup hook.
        if (isAlly == true)
            this.SetNetworkNavMeshAgent();
    }

    internal virtual void SetNetworkNavMeshAgent()
    {
    
    }

    internal virtual void ForceMovePositoin(Vector3 startPosition)
    {

    }
    protected virtual void SetNetworkID(long id)
    {
    }

    /// <summary>
    /// 명령어의 연번
    /// </summary>
    public int NetworkCommandIndex
    {
        get
        {
            return networkCommandIndex;
        }
        set
        {
            networkCommandIndex = value;
        }
    }
    /// <summary>
    /// 명령어의 연번
    /// </summary>
    public int NetworkAttackCommandIndex
    {
        get
        {
            return networkAttackCommandIndex;
        }
        set
        {
            networkAttackCommandIndex = value;
        }
    }

    /// <summary>
    /// 네트워크용 명령에 대하여 저장된 인덱스 값 반환
    /// </summary>
    /// <param name="method">찾는 명령</param>
    /// <returns>명령의 인덱스</returns>
    public MethodInfo GetFsmInfo(StateDelegator method)
    {
        if (method == null)
        {
            return null;
        }
        // A state never passed to AddMethod logs a warning and returns null, the same result as a
        // null state.
        if (!methodToNumber.ContainsKey(method))
        {
            UnityEngine.Debug.LogWarning(String.Format("methodToNumber.ContainsKey(method) == false :: {0}, {1}", method.Method.ToString(), methodToNumber.Count));
            return null;
        }
        return methodToNumber[method];
    }

    protected StateDelegator GetFsmMethod(int number)
    {
        // -1 is the silent "no state" id, while other negative ids are logged; all negative and
        // unknown ids return null.
        if (number < 0)
        {
            if (number != -1)
            {
                UnityEngine.Debug.Log(String.Format("number < 0 :: {0}", number));
            }
            return null;
        }
        if (!numberToMethod.ContainsKey(number))
        {
            UnityEngine.Debug.Log(String.Format("numberToMethod.ContainsKey(number) == false:: {0}, {1}", number, numberToMethod.Count));
            return null;
        }
        return numberToMethod[number];
    }

    /// <summary>
    /// Registers fsm under the next id and advances the counter, so a run of calls numbers the
    /// states 0, 1, 2 and so on in call order. Ids therefore depend only on registration order.
    /// </summary>
    protected void AddMethod(StateDelegator fsm, ref int nextIndex, int priority = 100, StateDelegator nextFsm = null)
    {
        methodToNumber[fsm] = new MethodInfo(nextIndex, priority, nextFsm);
        numberToMethod[nextIndex] = fsm;
        nextIndex++;
    }

    virtual protected void StartRegistFsmMethod()
    {
    }

    /// <summary>
    /// Registers the three base states as ids 0 to 2 and returns 3, the next free id, for further
    /// registrations.
    /// </summary>
    protected int RegistFsmMethod()
    {
        int nextIndex = 0;

        AddMethod(DefaultPositionMove, ref nextIndex, 100);
        AddMethod(MatchDefaultPositionMove, ref nextIndex, 100);
        AddMethod(NetworkWaitFsm, ref nextIndex, 100);

        return nextIndex;
    }

    /// <summary>
    /// Switches the selected player to auto control when GHGlobal.AutoControlMode is on; with no
    /// selected player it does nothing.
    /// </summary>
    public static void StartAutoControllMode()
    {
        if (GHGlobal.AutoControlMode == true)
        {
            if (Player.SelectPlayer != null)
            {
                Player.SelectPlayer.SetSelectPlayer(true);
                Player.SelectPlayer.SetAutoControlMode(true, false, true);
            }
        }
    }

    /// <summary>
    /// 네트워크에서 명령어 전달에 사용할 함수 - 서버에 보내지는 명령에 대해서
    /// 한명의 사용자만 명령을 받는 경우 사용
    /// </summary>
    public void SendEvent( RealTimeBlockType blockType
                         , RealTimeObjectEventType eventType
                         , byte[] moreByte = null
                         , int blockPriority = 100)
    {
        // Sends with the general command counter and then increments it, so consecutive events
        // carry 0, 1, 2 and so on.
        SendEvent(this.NetworkID, this.kind, blockType, eventType, this.NetworkCommandIndex, moreByte, blockPriority);
        this.NetworkCommandIndex++;
    }

    public void SendAttackedEvent(RealTimeObjectEventType eventType,
                         byte[] moreByte = null,
                         int blockPriority = 100)
    {
        // Attack events travel under the attacker kind (for example, Monster becomes
        // AttackerMonster) with the UniqueConmmandNumber block type. They use their own counter,
        // separate from NetworkCommandIndex. Kinds without an attacker form are sent as None.
        Kind attackerKind = GetAttackerTypeFromOriginalType(kind);

        SendEvent(this.NetworkID, attackerKind, RealTimeBlockType.UniqueConmmandNumber, eventType, this.networkAttackCommandIndex, moreByte, blockPriority);
        this.NetworkAttackCommandIndex++;
    }

    /// <summary>
    /// Maps Monster, Guardian and Hunter to their attacker forms, and
    /// GetOriginalTypeFromAttackerType maps them back; every other kind maps to None in both
    /// directions.
    /// </summary>
    public static Kind GetAttackerTypeFromOriginalType(Kind kind)
    {
        switch (kind)
        {
            case Kind.Monster:
                return Kind.AttackerMonster;

            case Kind.Guardian:
                return Kind.AttackerGuardian;

            case Kind.Hunter:
                return Kind.AttackerHunter;
        }

        return Kind.None;
    }

    public static Kind GetOriginalTypeFromAttackerType(Kind kind)
    {
        switch (kind)
        {
            case Kind.AttackerMonster:
                return Kind.Monster;

            case Kind.AttackerGuardian:
                return Kind.Guardian;

            case Kind.AttackerHunter:
                return Kind.Hunter;
        }

        return Kind.None;
    }

    private void SendEvent( long _networkID
                          , Kind _kind
                          , RealTimeBlockType blockType
                          , RealTimeObjectEventType eventType
                          , int networkIndex
                          , byte[] moreByte = null
                          , int blockPriority = 100
    )
    {
        // Only warns when sending outside a running network game; the message is still sent.
        if (GHGlobal.ShowDebugLog && PartyPlayManager.IngNetworkGame == false)
        {
            UnityEngine.Debug.LogWarning(String.Format("!!! 게임 시작중이 안닌데 메시지 보냈음 : {0}",
                            PartyPlayManager.GameStatus));
        }

        // Marks this unit as waiting for a server reply before handing the event to ServerMessage.
        waitNetworkMessage = true;
        ServerMessage.instance.SendMessageToBattleSerever( _networkID
                                                             , _kind
                                                             , blockType
                                                             , eventType
                                                             , networkIndex
                                                             , moreByte
                                                             , blockPriority);
    }

    public void OnReceiveNavDestination(Vector3 value)
    {
        waitSyncNetworkDestination = value;
    }

    public int GetRandomSeed()
    {
        return randomSeed;
    }

    /// <summary>
    /// Replaces the per-actor random stream, so the next GetRandomRange or RandomValue call starts
    /// from this seed.
    /// </summary>
    protected void SetRandomSeed(int _randomSeed)
    {
        if (kind == Kind.Monster)
        {
            if (GHGlobal.DevOption[DevOptionType.MonsterRandomLogShow])
                UnityEngine.Debug.LogWarning("SetRandomSeed : " + _randomSeed);
        }

        this.randomSeed = _randomSeed;
    }

    /// <summary>
    /// Loads this actor's seed into the global UnityEngine.Random, draws once, and saves the
    /// resulting seed. Each actor therefore advances its own sequence regardless of other draws
    /// made in between, and the same seed with the same calls yields the same values. The float
    /// Range includes both ends.
    /// </summary>
    protected float GetRandomRange(float min, float max)
    {
        UnityEngine.Random.seed = randomSeed;
        float ret = UnityEngine.Random.Range(min, max);
        int nextRandomSeed = UnityEngine.Random.seed;

        if (kind == Kind.Monster)
        {
            if (GHGlobal.DevOption[DevOptionType.MonsterRandomLogShow])
                UnityEngine.Debug.LogWarning(String.Format("randomSeed:{0}, min/max:{1},{2},ret{3}, nextRandomSeed:{4}",
                    ret
                    , min
                    , max
                    , ret
                    , nextRandomSeed));
        }

        randomSeed = nextRandomSeed;
        return ret;
    }

    /// <summary>
    /// Uses the same seeding as the float overload, but the int Range excludes max, so (0, 3)
    /// returns 0, 1 or 2.
    /// </summary>
    protected int GetRandomRange(int min, int max)
    {
        UnityEngine.Random.seed = randomSeed;
        int ret = UnityEngine.Random.Range(min, max);
        int nextRandomSeed = UnityEngine.Random.seed;

        if (kind == Kind.Monster)
        {
            if (GHGlobal.DevOption[DevOptionType.MonsterRandomLogShow])
                UnityEngine.Debug.LogWarning(String.Format("randomSeed:{0}, min/max:{1},{2},ret{3}, nextRandomSeed:{4}",
                    ret
                    , min
                    , max
                    , ret
                    , nextRandomSeed));
        }

        randomSeed = nextRandomSeed;
        return ret;
    }

    /// <summary>
    /// Draws a value in [0, 1] from the per-actor stream and advances randomSeed like
    /// GetRandomRange, but without logging.
    /// </summary>
    protected float RandomValue
    {
        get
        {
            UnityEngine.Random.seed = randomSeed;
            float value = UnityEngine.Random.value;
            int nextRandomSeed = UnityEngine.Random.seed;
            randomSeed = nextRandomSeed;
            return value;
        }
    }

    #endregion

    /// <summary>
    /// Returns false until OnAwake has run and again after the object is destroyed.
    /// </summary>
    internal bool IsActiveInHierarchy()
    {
        if (m_go_AttackableNewSkill == null)
            return false;
        return m_go_AttackableNewSkill.activeInHierarchy;
    }

    public void SetHpBarPos(Transform _pos)
    {
        hpBarPos = _pos;
    }

    /// <summary>
    /// Requires a prior SetHpBarPos call; ElementShieldStart points it at the shield bar.
    /// </summary>
    public Vector3 GetHpBarPos()
    {
        return hpBarPos.position;
    }

    /// <summary>
    /// Horizontal reach test: the target's height is replaced with this unit's, and its radius is
    /// added to the range. For example, range 2 and radius 0.5 reach a target whose centre is 2.4
    /// away but not one 2.5 away.
    /// </summary>
    protected bool IsInDamageRange(Attackable _attackable, float _damageRange)
    {
        Vector3 _checkPos = _attackable.transform.position;
        _checkPos.y = this.transform.position.y;

        return (Vector3.Distance(this.transform.position, _checkPos) < _damageRange + _attackable.GetRadius());
    }

    #region SkillNewShield
    /// <summary>
    /// Spawns the guard effect 1.5 units above the hit point and destroys it after one second; the
    /// bundle loads through GHGlobal.
    /// </summary>
    public IEnumerator OnShieldFixed(Vector3 _dmgPos)
    {
        _dmgPos.y += 1.5f;
        string damageGuardEffectName = "explosionSprite";

        yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(damageGuardEffectName));
        UnityEngine.GameObject bundleObject;
        bundleObject = BundleManager.Load(damageGuardEffectName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;

        GameObject newDamageGuardEffect = TG.Instantiate(bundleObject, _dmgPos, Quaternion.identity) as GameObject;

        GameObject.Destroy(newDamageGuardEffect, 1.0f);
    }
    #endregion

    #region Skill

    /// <summary>
    /// Applies a timed state buff keyed by FsmState. The entry is created disabled on first use; a
    /// repeat ElementShield tears down the old shield first. The effect object is spawned before
    /// the invincibility check and is destroyed again when a debuff is refused.
    /// </summary>
    public IEnumerator StartFsmStateBuffSkill(MonsterFSM.FsmState _fsmState, float _skilltime, float _value, float _addValue,
        string _effectName, float _attackDamage, MonsterElement _element, MonsterFSM _UseMonster)
    {
        bool isNiceBuff = false;

        // Stays null when no effect name is given. Range_Shield, NearDamage and ElementShield read
        // components from this object, so those states need an effect name.
        GameObject newSkillEffect = null;

        if (_effectName != null)
        {
            yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_effectName));

            UnityEngine.GameObject bundleObject;
            bundleObject = BundleManager.Load(_effectName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;

            newSkillEffect = TG.Instantiate(bundleObject, this.transform.position, Quaternion.identity) as GameObject;

            MoveToTarget moveToTarget = newSkillEffect.AddComponent<MoveToTarget>();
            moveToTarget.target = this.transform;
        }

        // Creates a disabled entry on first use so the handler below can read isBuffOn.
        if (buffInfoMap.ContainsKey(_fsmState) == false)
        {
            BuffInfo tempBuffInfo = new BuffInfo();
            tempBuffInfo.isNiceBuff = true;
            tempBuffInfo.isBuffOn = false;
            tempBuffInfo.buffTime = 0;
            tempBuffInfo.buffValue = 0;
            tempBuffInfo.buffValue2 = 0;

            buffInfoMap.Add(_fsmState, tempBuffInfo);
        }
        else
        {
            switch (_fsmState)
            {
                case MonsterFSM.FsmState.ElementShield:
                    EndFsmBuff(_fsmState);
                    break;

                default:
                    break;
            }
        }

        //버프 이펙트가 나와야할 스크립트에서 담당
        isNiceBuff = GetisNiceBuffAndRareBuffHandle(_fsmState, newSkillEffect, _value, _addValue,
            _skilltime, _attackDamage, _element, _UseMonster);

        // A refused debuff destroys its effect. MassPowerDecrease has already changed the damage
        // inside the handler, so EndFsmBuff restores it before leaving; the entry keeps its old
        // values.
        if (isNiceBuff == false)
        {
            if (invincible == true || immunity == true)
            {
                if (newSkillEffect != null)
                    GameObject.Destroy(newSkillEffect);
                if (_fsmState == MonsterFSM.FsmState.MassPowerDecrease)
                    EndFsmBuff(_fsmState);
                yield break;
            }
        }

        // The end time is written into the shared entry, so a recast extends the earlier
        // coroutine's wait as well. For example, a 10 s buff recast after 4 s keeps both
        // coroutines waiting until the 14 s mark.
        buffInfoMap[_fsmState].buffTime = _skilltime + Time.time;
        buffInfoMap[_fsmState].buffValue = _value;
        buffInfoMap[_fsmState].buffValue2 = _addValue;
        buffInfoMap[_fsmState].isBuffOn = true;
        buffInfoMap[_fsmState].isNiceBuff = isNiceBuff;
        while (buffInfoMap[_fsmState].buffTime > Time.time)
        {
            yield return null;
        }

        if (newSkillEffect != null)
        {
            GameObject.Destroy(newSkillEffect);
        }

        // A destroyed unit skips EndFsmBuff, since the state's undo acts on this unit's own
        // objects.
        if ( m_go_AttackableNewSkill == null )
            yield break;

        EndFsmBuff(_fsmState);
    }


    /// <summary>
    /// Applies the state's immediate side effect and reports whether the state counts as a
    /// beneficial buff. Confusion and MassPowerDecrease return false, so invincible or immune units
    /// can refuse them; Confusion checks this itself and returns before setting anything.
    /// </summary>
    private bool GetisNiceBuffAndRareBuffHandle(MonsterFSM.FsmState _fsmState, GameObject _newSkillEffect, float _value, float _addValue,
        float _continueTime, float _attackDamage, MonsterElement _element, MonsterFSM _UseMonster)
    {
        bool boolen = false;

        switch (_fsmState)
        {
            case MonsterFSM.FsmState.Reflect:
                boolen = true;
                break;

            case MonsterFSM.FsmState.Evasion:
                boolen = true;
                break;

            case MonsterFSM.FsmState.DamageReduce:
                boolen = true;
                break;

            case MonsterFSM.FsmState.Melee_Shield:
                boolen = true;
                break;

            case MonsterFSM.FsmState.Range_Shield:
                boolen = true;
                ChangeEffectScale(_newSkillEffect);
                RangeShield _rangeShield = _newSkillEffect.GetComponent<RangeShield>();
                if (_rangeShield)
                    _rangeShield.isAlly = isAlly;
                break;

            case MonsterFSM.FsmState.Clocking:
                boolen = true;

                Material mtlCache = null;
                if (meshRenderer)
                {
                    // Clocking switches the material to a transparent shader at 20% alpha, adds
                    // dodge, and turns on all-critical attacks when _addValue is non-zero.
                    // EndFsmBuff restores the outline shader and full alpha.
                    mtlCache = meshRenderer.material;
                    if (mtlCache)
                        mtlCache.shader = Shader.Find("TG/Transparent");
                }
                if (mtlCache)
                    mtlCache.color = new Color(1f, 1f, 1f, 0.2f);

                // A recast replaces the running entry's dodge share; EndFsmBuff subtracts this
                // entry's value and floors at 0.
                if (buffInfoMap[_fsmState].isBuffOn)
                    valueDodge -= buffInfoMap[_fsmState].buffValue;
                // For example, a first cast with value 0.3 raises dodge from 0 to 0.3; recasting
                // with 0.5 while it runs gives 0.3 - 0.3 + 0.5 = 0.5.
                valueDodge += _value;

                if (_addValue != 0)
                    allCriticalAttack = true;

                break;

            case MonsterFSM.FsmState.MassMoveSpeedUp:

                boolen = true;
                // _value is a bonus fraction, so 0.2 sets a speed ratio of 1.2; EndFsmBuff resets
                // it to 1.
                SetBuffMoveSpeed(_value + 1f);

                break;

            case MonsterFSM.FsmState.Confusion:
                if (invincible == true || immunity == true)
                {
                    return false;
                }

                boolen = false;
                isConfusion = true;

                //네트워크 게임 Monster의 경우  칼방이 내려가는 현상으로인해 해당 로직을 추가.
                if (this is MonsterFSM)
                {
                    MonsterFSM _monsterFSM = this as MonsterFSM;
                    _monsterFSM.SetNearestTarget();
                }

                break;

            case MonsterFSM.FsmState.MassPowerDecrease:

                boolen = false;
                // Players and monsters each pass _value to ChangeFinalAttackDamage; EndFsmBuff
                // calls ReturnOriginDamage to undo it.
                if (this is Player )
                {
                    Player player = this as Player;
                    if ( player )
                        player.ChangeFinalAttackDamage(_value);
                }
                else
                {
                    MonsterFSM monster = this as MonsterFSM;
                    if ( monster )
                    monster.ChangeFinalAttackDamage(_value);
                }

                break;

			case MonsterFSM.FsmState.Atk_HP_Drain:
                boolen = true;
				break;

            case MonsterFSM.FsmState.ChangeAttackAnimationSpeed:

                boolen = true;
                SetincreasedAtkSpeed(_value);

                break;

            case MonsterFSM.FsmState.NearDamage:		// 스켈레톤용 버블 계열 - 자기 근처 데미지
                boolen = true;
                // Projectile damage is attack damage times _addValue, so 200 × 1.5 = 300, and the
                // projectile lives as long as the buff. It takes this unit's side and the given
                // element, with the using monster as owner.
                MonsterProjectile projectile = _newSkillEffect.GetComponent<MonsterProjectile>();
                projectile.isAlly = isAlly;
                projectile.damage = _attackDamage * _addValue;
                projectile.lifeTime = _continueTime;
                projectile.SetProjectileElement(true, _element);
                projectile.ownerTransform = _UseMonster;
                break;

            case MonsterFSM.FsmState.ElementShield:
                boolen = true;
                // The shield's HP bar and values are set up in a coroutine, so they appear only
                // after the bundle loads.
                StartCoroutine(ElementShieldStart(_newSkillEffect, _value, _element, _attackDamage));
                break;
                
            default:
                break;
        }

        return boolen;
    }

    /// <summary>
    /// Skipped while the unit is a sheep. The bar sits 0.6 below the effect position for the
    /// selected player and 0.2 below for others; it is then parented, registered as the HP bar
    /// position and added to destroyChild. Shield HP is attack times _value, so 500 × 2 = 1000, and
    /// the effect object must carry an ElementalShield.
    /// </summary>
    private IEnumerator ElementShieldStart(GameObject _newSkillEffect, float _value, MonsterElement _element, float _attack)
    {
        if (isSheep)
            yield break;

        string shieldhpbarname = "ElementShieldP";
        yield return BundleManager.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(shieldhpbarname));
        shieldHpBar = BundleManager.InstantiateObject(shieldhpbarname) as GameObject;

        Vector3 _offset = new Vector3(0.0f, -0.2f, -0.15f);

        if (Player.SelectPlayer != null)
        {
            if (Player.SelectPlayer.Equals(this))
            {
                _offset = new Vector3(0.0f, -0.6f, -0.15f);
            }
            else
            {
                _offset = new Vector3(0.0f, -0.2f, -0.15f);
            }
        }
        shieldHpBar.transform.position = this.GetEffectPos() + _offset;
        shieldHpBar.transform.parent = this.transform;
        this.SetHpBarPos(shieldHpBar.transform);//size update
        UIFilledSprite shieldHPMesh = shieldHpBar.GetComponentInChildren<UIFilledSprite>();

        AddDestroyChild(shieldHpBar);

        elementaShieldInfomation = _newSkillEffect.GetComponent<ElementalShield>();
        elementaShieldInfomation.shieldHP = _attack * _value;
        elementaShieldInfomation.isAlly = this.isAlly;
        elementaShieldInfomation.ownerUnit = this;
        elementaShieldInfomation.shieldElement = _element;
        elementaShieldInfomation.GethpBarMesh(shieldHPMesh);
    }

    /// <summary>
    /// When the option is MoveSpeedUp and a totem is given, totemBuffPlay starts as a coroutine of
    /// the totem rather than of this unit, so it follows the totem's lifetime.
    /// </summary>
    public void StartTotemStateBuffSkill(MonsterTotem.TotemBuffValue _totemValue, MonsterTotem _totem, MonsterFSM _UseMonster)
    {

        bool isNiceBuff = false;
        MonsterFSM.FsmState _fsmState = MonsterFSM.FsmState.None;

        switch (_totemValue.totemBuffOption)
        {
            case MonsterTotem.MonsterTotemBuffOption.MoveSpeedUp:
                break;

            case MonsterTotem.MonsterTotemBuffOption.Invincible:
                break;

            case MonsterTotem.MonsterTotemBuffOption.Immunity:
                break;

            default:
                break;
        }

        if (isNiceBuff == true)
        {
            GHGlobal.instance.StartCoroutine(StartFsmStateBuffSkill(_fsmState, _totemValue.totemContinueTime, _totemValue.totemValue1
                , _totemValue.totemValue2, _totemValue.totemBuffEffectName, _totemValue.totemAttackDamage, _totemValue.totemElement, _UseMonster));
        }
        else
        {
            if (_totemValue.totemBuffOption == MonsterTotem.MonsterTotemBuffOption.MoveSpeedUp && _totem != null)
            {
                _totem.StartCoroutine(totemBuffPlay(_totemValue.totemBuffOption, _totemValue));
            }
        }
    }
    /// <summary>
    /// Applies the option's effect first. A following effect is spawned only when the option is not
    /// already running and no child of that name exists, so a refresh keeps the current effect. The
    /// entry's end time is overwritten, which also extends any earlier coroutine for the option,
    /// and EndTotemBuff runs once the time passes.
    /// </summary>
    private IEnumerator totemBuffPlay(MonsterTotem.MonsterTotemBuffOption _option, MonsterTotem.TotemBuffValue _totemValue)
    {
        switch (_option)
        {
            case MonsterTotem.MonsterTotemBuffOption.MoveSpeedUp:
                SetBuffMoveSpeed(_totemValue.totemValue1);
                break;
            case MonsterTotem.MonsterTotemBuffOption.Invincible:
                invincible = true;
                break;

            case MonsterTotem.MonsterTotemBuffOption.Immunity:
                immunity = true;
                break;

            default:
                break;
        }

        bool isCreateEffect = true;

        if (totemBuffInfoMap.ContainsKey(_option) == true)
        {
            if (totemBuffInfoMap[_option].buffTime > Time.time)
            {
                isCreateEffect = false;
            }
        }

        // Starts as an empty scene object and is replaced when the effect prefab spawns. When
        // isCreateEffect holds, it is stored as buffEffect either way, so EndTotemBuff destroys
        // it.
        GameObject newSkillEffect = new GameObject();

        string _effectName = _totemValue.totemBuffEffectName;
        if (string.IsNullOrEmpty(_effectName) == false)
        {
            if (isCreateEffect == true)
            {
                yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle(_effectName));

                UnityEngine.GameObject bundleObject;
                bundleObject = BundleManager.Load(_effectName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;

                if (bundleObject != null)
                {
                    if (base.transform.FindChild(_effectName) == null)
                    {
                        newSkillEffect = TG.Instantiate(bundleObject, this.transform.position, Quaternion.identity) as GameObject;
                        MoveToTarget moveToTarget = newSkillEffect.AddComponent<MoveToTarget>();
                        moveToTarget.target = this.transform;
                        //마지막에 처리해라.
                        newSkillEffect.transform.parent = this.transform;
                    }
                }
            }
        }

        if (totemBuffInfoMap.ContainsKey(_option) == false)
        {
            BuffInfo tempBuffInfo = new BuffInfo();
            tempBuffInfo.buffTime = 0;
            tempBuffInfo.buffValue = 0;
            tempBuffInfo.buffValue2 = 0f;
            tempBuffInfo.isBuffOn = false;
            tempBuffInfo.buffEffect = new GameObject();
            totemBuffInfoMap.Add(_option, tempBuffInfo);
        }

        totemBuffInfoMap[_option].buffTime = _totemValue.totemContinueTime + Time.time;
        totemBuffInfoMap[_option].isBuffOn = true;
        totemBuffInfoMap[_option].buffValue = _totemValue.totemValue1;
        totemBuffInfoMap[_option].buffValue2 = _totemValue.totemValue2;
        totemBuffInfoMap[_option].isNiceBuff = true;

        if (newSkillEffect != null)
        {
            if (isCreateEffect == true)
                totemBuffInfoMap[_option].buffEffect = newSkillEffect;
        }

        while (totemBuffInfoMap[_option].buffTime > Time.time)
        {
            yield return null;
        }

        EndTotemBuff(_option);
    }

    /// <summary>
    /// The isBuffOn guard makes the end run only once, so later calls from overlapping coroutines
    /// return early. Move speed returns to 1 and Invincible or Immunity is cleared. The entry must
    /// already exist.
    /// </summary>
    public void EndTotemBuff(MonsterTotem.MonsterTotemBuffOption _option)
    {
        if (totemBuffInfoMap[_option].isBuffOn == false) return;

        switch (_option)
        {
            case MonsterTotem.MonsterTotemBuffOption.MoveSpeedUp:
                SetBuffMoveSpeed(1f);
                break;

            case MonsterTotem.MonsterTotemBuffOption.Invincible:
                invincible = false;
                break;

            case MonsterTotem.MonsterTotemBuffOption.Immunity:
                immunity = false;
                break;

            default:
                break;
        }

        totemBuffInfoMap[_option].buffTime = Time.time;
        totemBuffInfoMap[_option].isBuffOn = false;
        totemBuffInfoMap[_option].buffValue = 0;
        totemBuffInfoMap[_option].buffValue2 = 0f;
        if (totemBuffInfoMap[_option].buffEffect != null)
        {
            GameObject.Destroy(totemBuffInfoMap[_option].buffEffect);
        }
    }
    /// <summary>
    /// Returns true when any attacked type is marked as disabled in isDisabledAttackedTypeMap.
    /// </summary>
    public bool GetIsHaveAfterAttacked()
    {
        foreach (AttackedType key in isDisabledAttackedTypeMap.Keys)
        {
            if (isDisabledAttackedTypeMap[key] == true)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Types absent from the map count as not disabled.
    /// </summary>
    public bool GetisDisabledAttackedTypeMap(AttackedType _attackedType)
    {
        if (isDisabledAttackedTypeMap.ContainsKey(_attackedType) && isDisabledAttackedTypeMap[_attackedType])
        {
            return true;
        }
        return false;
    }

    public bool GetischangeAppearnce()
    {
        return ischangeAppearnce;
    }

    public void SetIsSheep(bool _isSheep)
    {
        isSheep = _isSheep;
    }

    public bool GetisStun()
    {
        return isStun;
    }

    public bool GetisKknockbackAttackedAnimationPlaying()
    {
        return isKknockbackAttackedAnimationPlaying;
    }

    public bool GetisSilence()
    {
        return this.isSilence;
    }

    public void SetisSilence(bool _boolen)
    {
        this.isSilence = _boolen;
    }

    public bool GetisMoveStop()
    {
        return isMoveStop;
    }

    /// <summary>
    /// Mirrors the flag onto the sheep form when one exists, so movement stays stopped while the
    /// unit is transformed.
    /// </summary>
    public void SetisMoveStop(bool _boolen)
    {
        isMoveStop = _boolen;
        if (sheepFSM != null)
        {
            sheepFSM.isMoveStop = _boolen;
        }
    }

    public float GetaddedDamageBuff()
    {
        return addedDamageBuff;
    }

    public void SetaddedDamageBuff(float _value)
    {
        addedDamageBuff = _value;
    }

    public void SetdecreasePercentHeal(float _value)
    {
        decreasePercentHeal = _value;
    }

    /// <summary>
    /// Scales the heal by decreasePercentHeal and clamps it to HpMax; for example, 200 × 0.5 = 100
    /// with only 50 HP missing gives 50. A heal above option.isShowHealPointExceed shows a heal
    /// number.
    /// </summary>
    public void RecoveryHP(float _addPoint)
    {
        recoveryHp = _addPoint * decreasePercentHeal;
        if (HpMax < HitPoint + recoveryHp)
            recoveryHp = HpMax - HitPoint;

        // 일정 값 이상이 회복 됐을 경우 상황표시
        if (option.isShowHealPointExceed < recoveryHp)
            AddHPEffect((int)recoveryHp);
        
        SetHP(HitPoint + recoveryHp);

    }

    public void SetDrainType(float _type)
    {
        drainType = _type;
    }

    public float GetDrainType()
    {
        return drainType;
    }

    public void SetisSkillReduceForAwakening(bool _isb)
    {
        isSkillReduceForAwakening = _isb;
    }

    public bool GetisConfusion()
    {
        return isConfusion;
    }

    public void SetincreasedAtkSpeed(float _float)
    {
        increasedAtkSpeed = _float;
    }

    public void SetisHaveSplitAwakeningAlly(bool _isb)
    {
        isHaveSplitAwakeningAlly = _isb;
    }

    public void SethaveSplitAwakeningMonsterFSM(MonsterFSM _monster)
    {
        haveSplitAwakeningMonsterFSM = _monster;
    }

    public void AddNiceBuff(IEnumerator _ienumFunc)
    {
        niceBuffCoroutineList.Add(_ienumFunc);
    }

    public void AddBadBuff(IEnumerator _ienumFunc)
    {
        badCoroutineList.Add(_ienumFunc);
    }

    /// <summary>
    /// Starts every stored end coroutine, then resets every debuff entry. A buffTime of 0 makes the
    /// waiting StartFsmStateBuffSkill coroutine exit on its next check and run EndFsmBuff.
    /// </summary>
    public void EndBadBuff()
    {
        for (int i = 0; i < badCoroutineList.Count; i++)
        {
            StartCoroutine(badCoroutineList[i]);
        }

        foreach (KeyValuePair<MonsterFSM.FsmState, BuffInfo> pair in buffInfoMap)
        {
            if (pair.Value == null)
                continue;
            if (pair.Value.isNiceBuff == false)
            {
                pair.Value.isBuffOn = false;
                pair.Value.buffValue = 0f;
                pair.Value.buffValue2 = 0f;
                pair.Value.buffTime = 0f;
            }
        }
    }

    /// <summary>
    /// Works like EndBadBuff, but for beneficial entries and niceBuffCoroutineList.
    /// </summary>
    public void EndNiceBuff()
    {
        for (int i = 0; i < niceBuffCoroutineList.Count; i++)
        {
            StartCoroutine(niceBuffCoroutineList[i]);
        }

        foreach (KeyValuePair<MonsterFSM.FsmState, BuffInfo> pair in buffInfoMap)
        {
            if (pair.Value == null)
                continue;
            if (pair.Value.isNiceBuff == true)
            {
                pair.Value.isBuffOn = false;
                pair.Value.buffValue = 0f;
                pair.Value.buffValue2 = 0f;
                pair.Value.buffTime = 0f;
            }
        }
    }

    /// <summary>
    /// Returns false for states that were never applied, whereas GetBuffValue and GetBuffAddValue
    /// need the entry to exist.
    /// </summary>
    public bool GetIsBuffOn(MonsterFSM.FsmState _fsmState)
    {
        if (!buffInfoMap.ContainsKey(_fsmState))
        {
            return false;
        }
        return buffInfoMap[_fsmState].isBuffOn;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a state that was never applied; check GetIsBuffOn first.
    /// </summary>
    public float GetBuffValue(MonsterFSM.FsmState _fsmState)
    {
        return buffInfoMap[_fsmState].buffValue;
    }

    public float GetBuffAddValue(MonsterFSM.FsmState _fsmState)
    {
        return buffInfoMap[_fsmState].buffValue2;
    }

    /// <summary>
    /// Undoes one state's effect and marks its entry as ended; setting buffTime to now also ends
    /// the waiting coroutine. buffValue2 is left unchanged, and the entry must already exist.
    /// </summary>
    public void EndFsmBuff(MonsterFSM.FsmState _fsmState)
    {
        switch (_fsmState)
        {
            case MonsterFSM.FsmState.Clocking:

                Material mtlCache = null;
                if (meshRenderer)
                {
                    mtlCache = meshRenderer.material;
                    if (mtlCache)
                        mtlCache.shader = Shader.Find("Toon/Basic Outline");
                }
                if (mtlCache)
                    mtlCache.color = new Color(1f, 1f, 1f, 1f);

                // Clocking removes only its own dodge share and clears all-critical only when this
                // buff enabled it.
                valueDodge -= buffInfoMap[_fsmState].buffValue;
                if (valueDodge < 0f)
                {
                    valueDodge = 0f;
                }
                if (buffInfoMap[_fsmState].buffValue2 != 0)
                    allCriticalAttack = false;

                break;

            case MonsterFSM.FsmState.Confusion:
                isConfusion = false;
                break;

            case MonsterFSM.FsmState.ElementShield:

                // The null checks use Unity's destroyed-object equality, so a bar or shield that
                // is already destroyed is skipped.
                if (shieldHpBar != null)
                    Destroy(shieldHpBar);
                if (elementaShieldInfomation != null )
                    Destroy(elementaShieldInfomation.gameObject);
                break;
            case MonsterFSM.FsmState.ChangeAttackAnimationSpeed:

                increasedAtkSpeed = 1f;
                break;

            case MonsterFSM.FsmState.MassMoveSpeedUp:

                SetBuffMoveSpeed(1f);

                break;

            case MonsterFSM.FsmState.MassPowerDecrease:

                if (this is Player)
                {
                    Player player = this as Player;
                    if ( player )
                        player.ReturnOriginDamage();
                }
                else
                {
                    MonsterFSM monster = this as MonsterFSM;
                    if ( monster )
                    monster.ReturnOriginDamage();
                }
                break;

            default:
                break;
        }
        buffInfoMap[_fsmState].buffTime = Time.time;
        buffInfoMap[_fsmState].buffValue = 0;
        buffInfoMap[_fsmState].isBuffOn = false;
    }


    /// <summary>
    /// Calls EndFsmBuff on every beneficial entry, whether it is running or not. EndFsmBuff only
    /// edits entry fields, so iterating the dictionary is not disturbed.
    /// </summary>
    public void EndNiceFsmBuff()
    {
        foreach (KeyValuePair<MonsterFSM.FsmState, BuffInfo> pair in buffInfoMap)
        {
            if (pair.Value.isNiceBuff.Equals(true))
            {
                EndFsmBuff(pair.Key);
            }
        }
    }

    /// <summary>
    /// Works like EndNiceFsmBuff, but for debuff entries.
    /// </summary>
    public void EndBadFsmBuff()
    {
        foreach (KeyValuePair<MonsterFSM.FsmState, BuffInfo> pair in buffInfoMap)
        {
            if (pair.Value.isNiceBuff.Equals(false))
            {
                EndFsmBuff(pair.Key);
            }
        }
    }

    /// <summary>
    /// Timed buff record shared by skill and totem buffs; buffTime is an absolute Time.time end
    /// that the owning coroutine reads every frame.
    /// </summary>
    public class BuffInfo
    {
        public bool isNiceBuff = false;

        public bool isBuffOn = false;
        public float buffTime = 0f;
        public float buffValue = 0f;
        public float buffValue2 = 0f;
        public GameObject buffEffect = null;
    }

    #endregion SKill
    /// <summary>
    /// Keyed by totem option; filled by totemBuffPlay and ended by EndTotemBuff.
    /// </summary>
    protected Dictionary<MonsterTotem.MonsterTotemBuffOption, BuffInfo> totemBuffInfoMap = new Dictionary<MonsterTotem.MonsterTotemBuffOption, BuffInfo>();

    /// <summary>
    /// Keyed by state and filled by StartFsmStateBuffSkill. Entries are created once and never
    /// removed, so isBuffOn, not the key's presence, tells whether a buff is running.
    /// </summary>
    protected Dictionary<MonsterFSM.FsmState, BuffInfo> buffInfoMap = new Dictionary<MonsterFSM.FsmState, BuffInfo>();

    protected List<BuffInfo> niceBuffMap = new List<BuffInfo>();
    protected List<BuffInfo> badBuffMap = new List<BuffInfo>();

    /// <summary>
    /// 몬스터의 백둠 컨트롤에서 아군유닛을 재소환 가능한지에 대한 여부에 사용하기 위한 함수.
    /// 자기가 몸담은 클래스에서 해당 메서드를 실행시키면됨.(PlayFnAllofAttackable( 몬스터에서라면 !IsAlly, Monster ) );
    /// </summary>
    /// <param name="_isAlly">myTeam만 검색하고 싶다면 myTeam.isAlly, </param>
    public void PlayFnAllofAttackable(bool _isAlly, PlayFn _fn)
    {
        // Calls _fn on each living unit of the given side in attackables. The null check uses
        // Unity's destroyed-object equality, so destroyed units are skipped.
        for (int i = 0; i < attackables.Count; ++i)
        {
            if (attackables[i] == null)
            {
                continue;
            }

            if (attackables[i].state == Attackable.State.Die)
            {
                continue;
            }

            if (attackables[i].isAlly != _isAlly)
            {
                continue;
            }

            _fn(attackables[i]);
        }
    }

    /// <summary>
    /// Clears all beneficial buffs of a, not of this, which lets the method be passed as a PlayFn.
    /// a must have a buffManager, which OnAwake does not add in the Menu mode.
    /// </summary>
    public void EndAllofNiceBuff( Attackable a )
    {
        a.buffManager.EndNiceBuff();
        a.EndNiceBuff();
        a.EndNiceFsmBuff();
    }

    /// <summary>
    /// Callback type taken by PlayFnAllofAttackable.
    /// </summary>
    public delegate void PlayFn(Attackable a);

    /// <summary>
    /// 전 액션에 대하여 네트워크 기반을 만들고자 전 공격에 대한 추출.
    /// 
    /// </summary>
    public class AttackInfo
    {
        public Vector3 attackPosition;     // 공격이 일어난 위치
        public float damage;
        public AttackedType attackedType;
        public float moveBack = 0;
        public float damageRatio = 0;

        // 피격자 Skill 자체가  stun 이나 sleep으로 변경 시 
        public float skillStunStopTime = 0.0f;
        public float skillStunRecoveryTime;

        public MonsterFSM attacker;

        public int forceDamage = 0;
        public DamageType damageType = DamageType.MeleeAttack;       ////필요시 수정할 수 있도록 하나
        public DamageOption damageOption = DamageOption.None;

        public MonsterFSM.MonsterCustomAttack monsterCustomAttack = null;

        /// <summary>
        /// The element override, field-skill flag and no-hit-effect flag are not written by
        /// GetMemoryStream, so they do not travel over the network.
        /// </summary>
        bool useAttackElement = false;
        Attackable.MonsterElement attackElement;

        bool isFieldAtkSkill = false;
        bool isDontHitEffect = false;

        public bool GetuseAttackElement()
        {
            return this.useAttackElement;
        }

        public void SetuseAttackElement(bool _isbool)
        {
            this.useAttackElement = _isbool;
        }

        public Attackable.MonsterElement GetattackElement()
        {
            return this.attackElement;
        }

        public void SetattackElement(Attackable.MonsterElement _element)
        {
            this.attackElement = _element;
        }

        public bool GetisFieldAtkSkill()
        {
            return this.isFieldAtkSkill;
        }

        public void SetisFieldAtkSkill(bool _isbool)
        {
            this.isFieldAtkSkill = _isbool;
        }


        public bool GetisDontHitEffect()
        {
            return this.isDontHitEffect;
        }

        public void SetisDontHitEffect(bool _isbool)
        {
            this.isDontHitEffect = _isbool;
        }

        public AttackInfo()
        {
        }

        /// <summary>
        /// Rebuilds an attack from bytes written by ToByte, starting at offset 0.
        /// </summary>
        public AttackInfo(byte[] byteData)
        {
            int bytePosition = 0;
            ByteToClass(byteData, ref bytePosition);
        }

        public byte[] ToByte()
        {
            return this.GetMemoryStream().ToArray();
        }

        /// <summary>
        /// The field order here must match ByteToClass exactly. The attacker is written as its
        /// 12-byte kind-and-id reference, and the custom attack as its index in
        /// attacker.monsterAttacks, or -1 when not found. Both steps read attacker, so it must not
        /// be null.
        /// </summary>
        protected MemoryStream GetMemoryStream()
        {
            MemoryStream stream = new MemoryStream();

            TG.AddMemoryStream(stream, attackPosition.ToByte());
            TG.AddMemoryStream(stream, BitConverter.GetBytes(damage));
            TG.AddMemoryStream(stream, BitConverter.GetBytes((int)attackedType));
            TG.AddMemoryStream(stream, BitConverter.GetBytes(moveBack));
            TG.AddMemoryStream(stream, BitConverter.GetBytes(damageRatio));
            TG.AddMemoryStream(stream, BitConverter.GetBytes(skillStunStopTime));
            TG.AddMemoryStream(stream, BitConverter.GetBytes(skillStunRecoveryTime));
            TG.AddMemoryStream(stream, attacker.ToByte());
            TG.AddMemoryStream(stream, BitConverter.GetBytes(forceDamage));
            TG.AddMemoryStream(stream, BitConverter.GetBytes((int)damageType));
            TG.AddMemoryStream(stream, BitConverter.GetBytes((int)damageOption));
            TG.AddMemoryStream(stream, BitConverter.GetBytes(attacker.monsterAttacks.FindIndex(x => x == monsterCustomAttack)));

            return stream;
        }

        /// <summary>
        /// Reads the fields in GetMemoryStream's order and returns the advanced position, so data
        /// written after the attack can be read next. An attacker that is not found locally leaves
        /// monsterCustomAttack null.
        /// </summary>
        public int ByteToClass(byte[] byteData, ref int bytePosition)
        {
            attackPosition = byteData.ToVector3(ref bytePosition);
            damage = TG.ByteTofloat(byteData, ref bytePosition);
            attackedType = (AttackedType)TG.ByteToint(byteData, ref bytePosition);
            moveBack = TG.ByteTofloat(byteData, ref bytePosition);
            damageRatio = TG.ByteTofloat(byteData, ref bytePosition);
            skillStunStopTime = TG.ByteTofloat(byteData, ref bytePosition);
            skillStunRecoveryTime = TG.ByteTofloat(byteData, ref bytePosition);
            attacker = Attackable.FindAttackable(byteData, ref bytePosition) as MonsterFSM;
            forceDamage = TG.ByteToint(byteData, ref bytePosition);
            damageType = (DamageType)TG.ByteToint(byteData, ref bytePosition);
            damageOption = (DamageOption)TG.ByteToint(byteData, ref bytePosition);

            int attackID = TG.ByteToint(byteData, ref bytePosition);

            if (attacker)
            {
                monsterCustomAttack = attacker.GetAttackAttribute(attackID);
            }

            return bytePosition;
        }
    }
}
