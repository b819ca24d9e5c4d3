using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Movement, AI and network members: the speed cap of SetSpeedPow, moving the destination ahead,
/// the AI's combo entry that OnAttack plays, the skill check of auto control or AI, and the stage
/// events received for a network hunter.
/// </summary>
public partial class Player
{
    // SetSpeedPow caps the buffed speed at this value.
    public const float MaxBuffSpeedValue = 30f;

    /// <summary>
    /// The attack OnAttack plays: the clip AniKind.Combat + animationName, for animationRunTime
    /// seconds.
    /// </summary>
    [System.Serializable]
    public class ComboTable
    {
        [System.Serializable]
        public class AiAttack
        {
            public string animationName;
            public float animationRunTime;
        }

        public AiAttack aiAttack = new AiAttack();
    }

    public ComboTable comboTable = new ComboTable();

    // Cleared when OnAttack starts the AI attack.
    bool isNormalAttacking;

    /// <summary>
    /// The move speed buff that SetSpeedPow adds: the ChangeSpeed_Atk_N_Move value while that buff
    /// is on, 0 otherwise (GetBuffValue throws for a buff never applied).
    /// </summary>
    float GetBuffSpeedValue()
    {
        if (GetIsBuffOn(MonsterFSM.FsmState.ChangeSpeed_Atk_N_Move) == false)
        {
            return 0f;
        }
        return GetBuffValue(MonsterFSM.FsmState.ChangeSpeed_Atk_N_Move);
    }

    /// <summary>
    /// Sets the destination one second of movement ahead in the travel direction. The model faces
    /// backwards, so travel is along -transform.forward.
    /// </summary>
    void NavDestinationForward()
    {
        Destination = transform.position - transform.forward * moveControll.GetRealMoveSpeed();
    }

    /// <summary>
    /// Auto control and offline actors press a skill button (IsSkillAttackAC); an AI hero searches
    /// its AI skills (CanSkill, which hands offline actors back here).
    /// </summary>
    public bool CanSkillAcOrAi()
    {
        if (HunterType == HunterTypeEnum.AutoControl || HunterType == HunterTypeEnum.NetworkAuto || IsOfflineActor)
        {
            return IsSkillAttackAC();
        }
        return CanSkill();
    }

    // True while a multi-target skill of this hero runs; its helper guardians hold still meanwhile.
    // No skill of this version sets it.
    public bool IsMultitargetSkillCoRunning;

    /// <summary>
    /// A stage event about this hunter from its owner's client: a new destination, a switch of
    /// auto control, a hit taken there, or an HP or SP potion drunk there. The command counter is
    /// raised past the event's index, as for monsters.
    /// </summary>
    internal void OnReceiveNetworkMessage(Server.MsgStruct.SMESSAGE_REQUEST_NET_STAGE_EVENT rMsg)
    {
        if (NetworkCommandIndex <= rMsg.commandIndex)
            NetworkCommandIndex = rMsg.commandIndex + 1;

        byte[] moreInfo = rMsg.moreInfo.ToArray();
        int position = 0;
        switch (rMsg.eventType)
        {
            case RealTimeObjectEventType.HunterDestinationChange:
                OnReceiveNavDestination(moreInfo.ToVector3(ref position));
                break;
            case RealTimeObjectEventType.AutoControllerChanged_true:
            case RealTimeObjectEventType.AutoControllerChanged_false:
                SetAutoControlMode(rMsg.eventType == RealTimeObjectEventType.AutoControllerChanged_true, false, false);
                break;
            case RealTimeObjectEventType.HunterAttacked:
                OnAttacked(new AttackInfo(moreInfo), MessageFrom.FromNetwork);
                break;
            case RealTimeObjectEventType.HPRecovery:
                AddHP(System.BitConverter.ToSingle(moreInfo, 0));
                break;
            case RealTimeObjectEventType.MPRecovery:
                AddSP(System.BitConverter.ToSingle(moreInfo, 0), true);
                break;
        }
    }
}
