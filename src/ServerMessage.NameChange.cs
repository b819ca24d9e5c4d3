using Server;
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Name changes, the arena deck change, the level-up reward, and the waits NewSocket starts on
/// the main thread.
/// </summary>
public partial class ServerMessage
{
    internal void AccountNickNameChange(string oldNickName, string newNickName, Definition.Protocol protocol, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME msgToSend = new MsgStruct.SMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME();
        msgToSend.oldNickName = oldNickName;
        msgToSend.newNickName = newNickName;
        SendToServer(msgToSend, protocol, cb);
    }

    internal void GuildNameChange(string guildName, Definition.Protocol protocol, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_GUILD_NAME_CHANGE msgToSend = new MsgStruct.SMESSAGE_REQUEST_GUILD_NAME_CHANGE();
        msgToSend.strGuildName = guildName;
        SendToServer(msgToSend, protocol, cb);
    }

    /// <summary>
    /// Like SendGuardianConfigRequest, from the deck slots: each slot's entity id goes to the same
    /// array index, 0 for an empty slot.
    /// </summary>
    internal void SendGuardianConfigChangeRequest(long[] deployedGuardianEids, Definition.Protocol protocol, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA msgToSend = new MsgStruct.SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA();
        for (int i = 0; i < deployedGuardianEids.Length && i < msgToSend.array_eIdEntity.Length; i++)
        {
            msgToSend.array_eIdEntity[i] = deployedGuardianEids[i];
        }
        SendToServer(msgToSend, protocol, cb, false);
    }

    internal void TakeLevelUpReward(long characterUID, int classType, int hunterLevel, Definition.Protocol protocol, CallBackFn cb)
    {
        MsgStruct.SMESSAGE_REQUEST_LEVUP_REWARD msgToSend = new MsgStruct.SMESSAGE_REQUEST_LEVUP_REWARD();
        msgToSend.eidCharacter = characterUID;
        msgToSend.nClassType = classType;
        msgToSend.nLevel = hunterLevel;
        SendToServer(msgToSend, protocol, cb);
    }

    /// <summary>
    /// Runs excuteFn once waitCondition is true, or timeOutFn when it is still false after
    /// timeOut seconds.
    /// </summary>
    internal void CheckSocketReady(Func<bool> waitCondition, Action excuteFn, float timeOut, Action timeOutFn)
    {
        StartCoroutine(CheckSocketReadyCo(waitCondition, excuteFn, timeOut, timeOutFn));
    }

    IEnumerator CheckSocketReadyCo(Func<bool> waitCondition, Action excuteFn, float timeOut, Action timeOutFn)
    {
        float endTime = Time.realtimeSinceStartup + timeOut;
        while (!waitCondition())
        {
            if (Time.realtimeSinceStartup > endTime)
            {
                if (timeOutFn != null)
                    timeOutFn();
                yield break;
            }
            yield return null;
        }
        if (excuteFn != null)
            excuteFn();
    }

    /// <summary>
    /// Shows the connect wait icon until endCondition is true.
    /// </summary>
    internal void StartWaitUI(Func<bool> endCondition)
    {
        StartCoroutine(StartWaitUICo(endCondition));
    }

    IEnumerator StartWaitUICo(Func<bool> endCondition)
    {
        SetWaitUI(true);
        while (!endCondition())
            yield return null;
        SetWaitUI(false);
    }
}
