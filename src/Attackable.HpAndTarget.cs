using UnityEngine;
using System.Collections;

/// <summary>
/// The hit point and attack target members that Attackable calls itself and that Player,
/// MonsterFSM and AttackableProp override.
/// </summary>
public partial class Attackable
{
    /// <summary>
    /// Monsters override this with their own maximum. A player's maximum is the final HP max of
    /// its stat block; any other attackable has no maximum above its current hit points.
    /// </summary>
    public virtual float HpMax
    {
        get
        {
            Player player = this as Player;
            if (player != null)
                return player.FinalHpMax;
            return HitPoint;
        }
    }

    /// <summary>
    /// The hit points are cast through float to int, which truncates toward zero.
    /// </summary>
    public virtual int GetHP()
    {
        return (int)(float)HitPoint;
    }

    /// <summary>
    /// Clamps to [0, HpMax] and returns false when no hit points are left.
    /// </summary>
    public virtual bool SetHP(float _hitPoint)
    {
        if (_hitPoint < 0)
            _hitPoint = 0;
        if (_hitPoint > HpMax)
            _hitPoint = HpMax;
        HitPoint = _hitPoint;
        return _hitPoint > 0;
    }

    /// <summary>
    /// A plain attackable shows no heal popup; Player and MonsterFSM show one.
    /// </summary>
    public virtual void AddHPEffect(int addHP)
    {
    }

    /// <summary>
    /// Whether LockAttackTarget may take a new target now.
    /// </summary>
    protected virtual bool BeginAttackTartet()
    {
        return true;
    }

    /// <summary>
    /// Called when a locked attack target is released.
    /// </summary>
    protected virtual void EndLockAttackTarget()
    {
    }

    /// <summary>
    /// value is a fraction of max HP: 0.1 with HpMax 500 restores 50.
    /// </summary>
    public virtual void HpRecoveryOnOwnerAttackEvent(float value)
    {
        RecoveryHP(HpMax * value);
    }

    /// <summary>
    /// Only guardians have a guardian ID; anything else gives 0.
    /// </summary>
    public virtual int GetGuardianID()
    {
        return 0;
    }

    public enum AttackableType
    {
        None,
        Player,
        MonsterFSM,
    }

    public AttackableType GetAttackableType()
    {
        if (this is Player)
            return AttackableType.Player;
        if (this is MonsterFSM)
            return AttackableType.MonsterFSM;
        return AttackableType.None;
    }

    public Player GetMyPlayer()
    {
        return this as Player;
    }

    public MonsterFSM GetMyMonsterFSM()
    {
        return this as MonsterFSM;
    }

    /// <summary>
    /// The monster that summoned this one, or null for anything not summoned.
    /// </summary>
    public MonsterFSM GetSpawnMonster()
    {
        MonsterFSM monster = this as MonsterFSM;
        return monster != null ? monster.spawnerMonster : null;
    }

    // Free side: a unit of neither side (a neutral tower), which targets and hits either side.
    protected bool isFreeSide = false;

    public bool IsFreeSide
    {
        get { return isFreeSide; }
    }

    /// <summary>
    /// The nearest living unit the finder may attack within maxDistance units of it, any unit
    /// whose kind is in exceptKinds left out. A free-side finder takes either side.
    /// </summary>
    public static Attackable FindNearestAttackTarget(Attackable finder, float maxDistance, System.Collections.Generic.HashSet<Kind> exceptKinds)
    {
        float minDistance = float.MaxValue;
        Attackable nearestTarget = null;
        Vector3 position = finder.transform.position;

        foreach (Attackable unit in attackables)
        {
            if (unit == null || unit == finder)
                continue;

            if (unit.state == State.Die || unit.state == State.NotAttackedable || exceptKinds.Contains(unit.kind))
                continue;

            if (!finder.isFreeSide && unit.isAlly == finder.isAlly)
                continue;

            if (unit.GetIsBuffOn(MonsterFSM.FsmState.Clocking))
                continue;

            Vector3 unitPosition = unit.transform.position;
            unitPosition.y = position.y;
            float distance = Vector3.Distance(position, unitPosition);
            if (distance <= maxDistance && distance < minDistance)
            {
                minDistance = distance;
                nearestTarget = unit;
            }
        }

        return nearestTarget;
    }

    /// <summary>
    /// True while a dominate (royal) match is running.
    /// </summary>
    public static bool IsDominateMode
    {
        get { return DominateMode.instance != null; }
    }

    /// <summary>
    /// Sets the fsm when FsmChangeable allows it, or always when isForce or ForceApplyFsm is true.
    /// </summary>
    protected void SetFsmValueCheck(StateDelegator value, bool isForce)
    {
        if (!isForce && !ForceApplyFsm(value) && !FsmChangeable(value))
            return;

        FsmChangeBegin(value);
        SetFsm(value);
    }
}
