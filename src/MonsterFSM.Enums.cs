using System;
using Server;
using static Server.MsgStruct;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class MonsterFSM : AnimateEnemy
{
    public enum AfterKnockbackAniChangeState : int
    {
        NotUse,
        ReadyTochange,
        Changed,
    }

    public enum AttackValueType : int
    {
        None,
        Attack1,
        Attack2,
        Attack3,
        Attack4,
        ActiveAttack
    }

    protected enum AttackedMotionEnableType
    {
        AlwaysPlay, // This is default behavior
        OnAttackDontPlay, // Don't play attacked motion until continuous attack end
        AlwaysDontPlay // Never play attacked motion
    }

    public enum FsmState : int
    {
        None = 0,
        WarpFsm,
        CoinGet = 2,
        BuffAttackPower = 3,
        HpRecoveryOnSucceedAllyAttack = 4,
        SpawnOwnerScale = 5,
        AddAttackedDamage = 6,
        Shield = 7,
        Cure = 8,
        invincible = 9,
        immunity = 10,
        SpawnPrefabScale = 11,
        ChangeAttackAnimationSpeed = 12,//추가..
        HP_Recovery = 13,                //일정 주기마다 회복 
        SP_Recovery = 14,                //일정 주기마다 회복 
        ElementBuffAttackPower = 15,
        ChangeSpeed_Atk_N_Move = 21,     //이동속도 혹은 스킬 시전시간 증감 
        Guardian_Revive_Skill = 22,     
        Atk_HP_Drain = 23,
        CoolTime_Recovery = 24,          //스킬 쿨타임 감소
        Dodge_from_Atk = 25,             //일정 확률로 공격피함 
        Buff_Eraser = 26,
        Range_Shield = 28,
        MassMoveSpeedUp = 29,//아군 이동속도 상승
        Send_Sky = 31,
        NoneSkill = 32,
#if UNITY_EDITOR
        MassPowerDecrease = 33, // 적군 파워 감소
#else
        MassPowerDecrease ,
#endif
        MassMoveStop = 34,//이동정지
        LargeArea_LifeDrain = 41,
        IgnoreDefenceBuff = 42,
        IgnoreReduceDamageBuff = 43,
        NearDamage = 44,
        Suicide_Attack = 45,
        Polymorph = 51, // 변신

        ElementShield = 61,

		// PC 버전 스킬 추가
		RaidBossDontCutCasting = 101,
		DontCutSkill = 102,

		Reflect = 200,
		Evasion = 201,			//회피
		DamageReduce = 202,		//데미지 감소
		Clocking = 203,			//클로킹
		Confusion = 204,		//혼란
        Melee_Shield = 205,     // 단거리 보호막
        ShieldExplosion = 206,      // 방패폭발
    }

    private enum HelperType : int
    {
        MyHelper, // 아군 도움이
        FriendHelper, // 친구가 보낸 도움이
    }
    
    public enum MonsterStanceType
    {
        FreeFight,
        FollowPlayer,
    }

    public enum MoveType : int
    {
        ChasePlayer,
        RunAwayFromPlayer,
        OnlyEscape
    }


    protected enum StiffState : int
    {
        noStiffen,
        stiffenWait,
        stiffenWaitContinue,
    }
    public enum UseType
    {
        All, // 몬스터 + 우리 수호신
        MonsterAndDefence, // 적 몬스터, 우리 수호신에게만
        MonsterAndHelper, // 적 몬스터 + 도움이
        HelperOnly,  // 도움이에게만
        DefenceGuardianOnly, // 우리 수호신에게만
    }

    public delegate void UserGuardianCallBackType(MonsterFSM monsterFsm);
}
