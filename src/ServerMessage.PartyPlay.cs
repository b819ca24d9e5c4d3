/*
 * Sends party-play and raid messages to the matching and battle servers and routes the messages
 * that come back to players, monsters, spawners and PartyPlayManager. Outgoing stage, die and tick
 * messages go through ToSendBattleServer, which drops them while waitRestoreGameSign is set. Move
 * and action messages are written straight to the battle socket. RestoreStageRaid clears that flag
 * once a restored raid's monsters have loaded. OnReceiveMatchingServer parses the header command
 * and dispatches by object kind and event type. It finds targets in the static
 * Player.NetworkPlayer and MonsterFSM.NetworkMonsters maps by network id. Per-member load states
 * are kept in PartyPlayManager, and each load phase advances once it reports every member ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System;
using static Definition;
using Data;
using Server;
using Client;
using static Server.MsgStruct;

public partial class ServerMessage : MonoBehaviour
{
    /// <summary>
    /// Sends room command 6 through SendStatus, which logs the number as its ROOM_COMMAND name.
    /// </summary>
    public void SendRoomCommandStart()
    {
        SendStatus(6);
    }


    /// <summary>
    /// Spends one stage stamina on the selected hunter and counts one participation, then reports
    /// status 2. The count is clamped at MAX_ATTEND_REWARD_COUNT. Example: with a maximum of 5 and
    /// a count of 5 before the call, the count rises to 6 and is set back to 5. Both changes are
    /// made locally before anything is sent.
    /// </summary>
    public void StartSendLoad()
    {
        GHGlobal.GetSelectHunter().StageStaminaCount -= 1;
        GHGlobal.instance.userInfoEXT.Data.ParticipationRewardCount += 1;
        if (PartyPlayManager.instance.MAX_ATTEND_REWARD_COUNT <= GHGlobal.instance.userInfoEXT.Data.ParticipationRewardCount)
        {
            GHGlobal.instance.userInfoEXT.Data.ParticipationRewardCount = PartyPlayManager.instance.MAX_ATTEND_REWARD_COUNT;
        }

        SendStatus(2);
    }

    /// <summary>
    /// Wraps a room command in a net-status request and sends it through SendToServer with
    /// NULL_REQUEST and a null callback. The command is also logged as a warning under its
    /// ROOM_COMMAND name.
    /// </summary>
    void SendStatus(ushort ststus)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_NET_STATUS kStruct = new Server.MsgStruct.SMESSAGE_REQUEST_NET_STATUS();
        kStruct.command = ststus;
        Debug.LogWarning(string.Format("Send : {0}", (ROOM_COMMAND)ststus));
        instance.SendToServer(kStruct, Protocol.NULL_REQUEST, null, false, true);
    }

    /// <summary>
    /// Writes the move notice straight to toBattleServerSocket, so the restore gate in
    /// ToSendBattleServer is not applied. The socket must already exist when this is called.
    /// </summary>
    internal void SendMoveEvent(long hunterEid, Vector3 position, Vector3 direction)
    {
        if (GHGlobal.DevOption[DevOptionType.ShowHunterMoveLog])
        {
            Debug.Log(string.Format("{2}, SendMoveEvent position: {0}, direction : {1}", position, direction, GHGlobal.GetCurrentRealDateTime().ToLongTimeString()));
        }
        REQUEST_NOTIFY_CHANGE_MOVING sMessage = new REQUEST_NOTIFY_CHANGE_MOVING();
        sMessage.hunterEid = hunterEid;
        sMessage.pos = position;
        // Only the x and y of the direction are packed into the message; z is not sent.
        sMessage.dir = new MessageVector2(direction.x, direction.y);
            
        toBattleServerSocket.Send(sMessage);
    }
    /// <summary>
    /// Sends a player skill execution straight on the battle socket, bypassing the restore gate. On
    /// receipt, the EXCUTE_ACTION case skips messages whose userUID is the local user.
    /// </summary>
    internal void SendPlayerAction(long actorEid, int skillID, Vector3 position, Vector3 forward)
    {
        REQUEST_NOTIFY_EXCUTE_ACTION sMessage = new REQUEST_NOTIFY_EXCUTE_ACTION();
        sMessage.actorType = ActorType.Player;
        sMessage.actorEid = actorEid;
        sMessage.skillID = skillID;
        sMessage.position = position;
        sMessage.forward = forward;

        if (GHGlobal.DevOption[DevOptionType.ShowHunterActionSendLog])
            print(string.Format("REQUEST_NOTIFY_EXCUTE_ACTION :: {0}, {1}, pos:{2}, forward:{3}", skillID, sMessage.userUID, position, forward));

        toBattleServerSocket.Send(sMessage);
    }

    /// <summary>
    /// Builds a stage event for one object and sends it through ToSendBattleServer, so it is
    /// dropped while a restore is pending. moreByte is appended to moreInfo as the event payload,
    /// and a null array leaves moreInfo empty. networkCommandIndex defaults to -1.
    /// </summary>
    public void SendStageEvent(long objectID, Attackable.Kind eventTarget, RealTimeBlockType blockType, RealTimeObjectEventType eventType = RealTimeObjectEventType.NONE, byte[] moreByte = null, int networkCommandIndex = -1)
    {
        if (GHGlobal.DevOption[DevOptionType.ShowStageEventLog])
        {
            print(string.Format("SendStageEvent : {0}, {1}, {2}, {3}", objectID, eventTarget, blockType, networkCommandIndex));
        }

        SMESSAGE_REQUEST_NET_STAGE_EVENT kStruct = new SMESSAGE_REQUEST_NET_STAGE_EVENT();
        kStruct.blockType = blockType;
        kStruct.objectID = objectID;
        kStruct.objectType = eventTarget;
        kStruct.eventType = eventType;
        kStruct.commandIndex = networkCommandIndex;
        if (moreByte != null)
            kStruct.moreInfo.AddRange(moreByte);

        ToSendBattleServer(kStruct);
    }

    /// <summary>
    /// Common exit for serialized battle-server sends. Nothing is sent while waitRestoreGameSign is
    /// true or when there is no battle socket. Such a message is discarded, not queued.
    /// </summary>
    void ToSendBattleServer(Server.MsgStruct.SMESSAGE_HEAD msg)
    {
        if (waitRestoreGameSign) return;

        if (toBattleServerSocket != null)
        {
            toBattleServerSocket.Send(msg.ToByte());
        }

    }
    /// <summary>
    /// Sends a tick back to the battle server. The NET_TICKS receive case calls this with the tick
    /// it just read.
    /// </summary>
    public void SendResultTicks(ulong tick)
    {
        SMESSAGE_RESULT_NET_TICKS sMessage = new SMESSAGE_RESULT_NET_TICKS();
        sMessage.tick = tick;
        ToSendBattleServer(sMessage);
    }
    /// <summary>
    /// Reads the header command, then re-parses the same buffer as the struct for that command.
    /// Handlers look actors up by network id and log or skip when the id is not known yet. Messages
    /// for actors that have not loaded are dropped here and never retried.
    /// </summary>
    public void OnReceiveMatchingServer(SocketAsyncEventArgs ar, byte[] rByte)
    {
        // The header is read with ref rByte, and each case builds its own message struct from that
        // same buffer.
        SMESSAGE_HEAD sMsg = new SMESSAGE_HEAD(ref rByte);
        switch (sMsg.command)
        {
            case Protocol.CGNETMESSAGE_NOTIFY_NET_TICKS:
                {
                    SMESSAGE_NOTIFY_NET_TICKS sRealTimeMessage = new SMESSAGE_NOTIFY_NET_TICKS(rByte);
                    // The received tick value is echoed back at once.
                    SendResultTicks(sRealTimeMessage.tick);
                }
                break;
            case Protocol.CGNETMESSAGE_RESULT_NET_ENTER_BATTLE:
                Debug.Log(string.Format("recv SMESSAGE_RESULT_NET_ENTER_BATTLE"));
                // Stage info is requested only when a local player is selected; otherwise the
                // enter result only produces the log line.
                if (Player.SelectPlayer != null)
                {
                    RequestStageInfo();
                }
                break;
            case Protocol.CGNETMESSAGE_NOTIFY_NET_ALL_LOAD:
                {
                    SMESSAGE_NOTIFY_NET_ALL_LOAD sRealTimeMessage = new SMESSAGE_NOTIFY_NET_ALL_LOAD(rByte);
                    // Every member has loaded. The state switches to Playing, and the stage start
                    // time and tick offset are taken from the server message. The local user then
                    // announces StageRaidLoad, which the NoBlockEvent case handles on receipt.
                    PartyPlayManager.GameStatus = GameState.Playing;
                    // The server time is converted to local time before it is stored as the stage
                    // start.
                    PartyPlayManager.instance.EnterStageStartTime = sRealTimeMessage.time.time.ToLocalTime();
                    GHGlobal.SetStageStartTimeOffset = sRealTimeMessage.madeTicks;

                    // objectID carries the local user's uid, so receivers can mark this member as
                    // StagePlay.
                    SendStageEvent(GHGlobal.UserUID, Attackable.Kind.NoBlockEvent, RealTimeBlockType.NoBlock, RealTimeObjectEventType.StageRaidLoad);
                }
                break;
            case Protocol.CGNETMESSAGE_NOTIFY_CHANGE_MOVING:
                {
                    REQUEST_NOTIFY_CHANGE_MOVING sRealTimeMessage = new REQUEST_NOTIFY_CHANGE_MOVING(rByte);

                    if (GHGlobal.DevOption[DevOptionType.ShowHunterMoveLog])
                    { 
                        Debug.Log(string.Format("{4}, {0}, 유저 {1} 포지션{2} 방향{3}으로 움직임 변화 자기 자신이면 무시함( 서버에서 이 유저에게는 안보내는게 더 좋겠다", sRealTimeMessage.counter, sRealTimeMessage.userUID, sRealTimeMessage.pos, sRealTimeMessage.dir, GHGlobal.GetCurrentRealDateTime().ToLongTimeString()));
                    }

                    // Only hunters already present in NetworkPlayer are updated; move notices for
                    // unknown ids are ignored.
                    long hunterEid = sRealTimeMessage.hunterEid;
                    if (Player.NetworkPlayer.ContainsKey(hunterEid))
                    {
                        Player kHunter = Player.NetworkPlayer[hunterEid];
                        kHunter.ChangeDirecton(sRealTimeMessage);
                    }

                }
                break;
            case Protocol.CGNETMESSAGE_NOTIFY_NET_STAGE_EVENT:
                {
                    SMESSAGE_REQUEST_NET_STAGE_EVENT sRealTimeMessage = new SMESSAGE_REQUEST_NET_STAGE_EVENT(rByte);
                    long targetID = sRealTimeMessage.objectID;

                    if (GHGlobal.DevOption[DevOptionType.ShowStageEventLog])
                    {
                        print(string.Format("receive REQUEST_STAGE_EVENT {0}, {1}, {2}, {3}, {4}", sRealTimeMessage.objectType, sRealTimeMessage.objectID, sRealTimeMessage.commandIndex, sRealTimeMessage.blockType, sRealTimeMessage.eventType));
                    }

                    // Attacker kinds carry attack results. The local account's own message is
                    // skipped, and the kind is mapped back to its base kind. The target's command
                    // index is then advanced, and MonsterAttacked payloads are decoded. This
                    // branch always breaks, so attacker kinds never reach the switch below.
                    if (sRealTimeMessage.objectType == Attackable.Kind.AttackerMonster
                        || sRealTimeMessage.objectType == Attackable.Kind.AttackerGuardian
                        || sRealTimeMessage.objectType == Attackable.Kind.AttackerHunter)
                    {
                        // Messages from the local account are skipped, so the local client does
                        // not apply its own attack result a second time.
                        if (sRealTimeMessage.idAccount.qwKey == GHGlobal.UserUID)
                            break;

                        sRealTimeMessage.objectType = Attackable.GetOriginalTypeFromAttackerType(sRealTimeMessage.objectType);
                        // This must follow the kind mapping, because SyncAttackCommandIndex
                        // accepts only Hunter, Monster and Guardian and logs a warning for any
                        // other kind.
                        SyncAttackCommandIndex(sRealTimeMessage.objectType, sRealTimeMessage.objectID, sRealTimeMessage.commandIndex);
                        if (sRealTimeMessage.eventType == RealTimeObjectEventType.MonsterAttacked)
                        {
                            // The payload is read in order: attacker kind as an int, then attacker
                            // id as an Int64, then the MonsterAttackOption fields. pos moves
                            // forward through the buffer, so the option starts where the id ends.
                            byte[] ttByteBufffer = sRealTimeMessage.moreInfo.ToArray();
                            int pos = 0;
                            Attackable.Kind attackerType = (Attackable.Kind)TG.ByteToint(ttByteBufffer, ref pos);
                            long attackerID = TG.ByteToInt64(ttByteBufffer, ref pos);
                            // attackerID, not objectID, picks the monster that handles the event.
                            // attackerType is read only to keep the offset right and for the log.
                            if (MonsterFSM.NetworkMonsters.ContainsKey(attackerID))
                            {
                                MonsterFSM kMonster = MonsterFSM.NetworkMonsters[attackerID];
                                MonsterAttackOption option = new MonsterAttackOption(ttByteBufffer, ref pos, kMonster);
                                kMonster.OnReceiveNetworkAttacked(sRealTimeMessage, option);
                            }
                            else
                            {
                                // An unknown attacker id is logged and the event is dropped.
                                Debug.Log(string.Format("MonsterFSM.NetworkMonsters.ContainsKey(networkID) == false\r\n몬스터가 이미 죽은경우라면 여기 올 수도 있음. \r\n타입이 틀린건 아닌지 확인해 봐야함. : {0}, iD:{1}", attackerType, attackerID));
                            }
                        }
                        break;
                    }

                    switch (sRealTimeMessage.objectType)
                    {
                        // The warp gate entry is forwarded only when a StageRaidManager instance
                        // exists. Unity's bool conversion also treats a destroyed instance as
                        // missing.
                        case Attackable.Kind.UserWarpGateEnter:
                            if (StageRaidManager.instance)
                            {
                                StageRaidManager.instance.ReceiveWarpGateEnter();
                            }
                            break;
                        case Attackable.Kind.User:

                            // The raid is restored only when the play info is addressed to the
                            // local user's uid; any other User event does nothing.
                            if (sRealTimeMessage.eventType == RealTimeObjectEventType.ResultStagePlayInfo)
                            {
                                if (sRealTimeMessage.objectID == GHGlobal.UserUID)
                                    StartCoroutine(RestoreStageRaid(sRealTimeMessage));
                            }

                            break;
                        case Attackable.Kind.Hunter:

                            // This is logging only and runs only when the HunterFsmChange dev
                            // option is on.
                            if (GHGlobal.DevOption[DevOptionType.HunterFsmChange] && sRealTimeMessage.eventType == RealTimeObjectEventType.HunterFsmChange)
                            {
                                EventFsmChange ev = new EventFsmChange(sRealTimeMessage.moreInfo.ToArray());
                                Debug.LogWarning(string.Format("{0} HunterFsmChange, {1} {2}", sRealTimeMessage.commandIndex, sRealTimeMessage.objectID, ev.nextFsm));
                            }

                            // Events for the local selected hunter are ignored. Remote hunters
                            // found in NetworkPlayer get the whole message, and unknown ids are
                            // logged.
                            if (targetID != GHGlobal.GetSelectHunter().characterUID)
                            {

                                if (Player.NetworkPlayer.ContainsKey(targetID))
                                {
                                    Player kHunter = Player.NetworkPlayer[targetID];
                                    kHunter.OnReceiveNetworkMessage(sRealTimeMessage);

                                }
                                else
                                {
                                    Debug.LogWarning(string.Format("!!!!! 상대방이 너무 빨리 보냈다. Player.NetworkPlayer.ContainsKey(targetID) == false, ::{0}, {1}", MonsterFSM.NetworkMonsters.Count, targetID));
                                }
                            }
                            break;
                        case Attackable.Kind.Monster:
                        case Attackable.Kind.Guardian:
                            // Monsters and guardians share one lookup. A known id gets the
                            // message, and an unknown one is logged with the current map size.
                            if (MonsterFSM.NetworkMonsters.ContainsKey(targetID))
                            {
                                MonsterFSM monster = MonsterFSM.NetworkMonsters[targetID];
                                monster.OnReceiveNetworkMessage(sRealTimeMessage);
                                break;
                            }
                            Debug.Log(string.Format("MonsterFSM.NetworkMonsters.ContainsKey(targetID) == false, ::{0}, {1}", MonsterFSM.NetworkMonsters.Count, targetID));
                            break;
                        case Attackable.Kind.SpawnerBox:

                            // Spawner ids are used as indexes into SpawnTriggers, so ids outside 0
                            // to Count-1 are logged and dropped. Example: with 4 triggers, id 4 is
                            // rejected and id 3 selects the last trigger.
                            if (targetID < 0 || targetID >= SpawnTrigger.SpawnTriggers.Count)
                            {
                                Debug.LogWarning(string.Format("count:{0}, spawnerID:{1}", SpawnTrigger.SpawnTriggers.Count, targetID));
                                break;
                            }
                            else
                            {
                                SpawnTrigger kSpawner = SpawnTrigger.SpawnTriggers[(int)targetID];
                                // On PcsPC the trigger's own networkID is checked against the
                                // index. A mismatch is logged, but the spawn still runs.
                                if (Is.PcsPC && kSpawner.networkID != targetID)
                                {
                                    Debug.LogError(string.Format("networkID:{0} != targetID:{1}", kSpawner.networkID, targetID));
                                }
                                kSpawner.ReceiveSpawnMosnter();
                            }
                            break;
                        case Attackable.Kind.SpawnerPoint:
                            {
                                long pointID = targetID;
                                // The code is the point id times 0.01, truncated toward zero.
                                // Example: id 1203 gives 12.03, so the code is 12.
                                int code = (int)(targetID * 0.01);
                                // The message's randomSeed is narrowed to int before it is passed
                                // with the code and the full point id.
                                SpawnPoint.OnReceiveSpawnMessage((int)sRealTimeMessage.randomSeed, code, pointID);
                            }
                            break;
                        case Attackable.Kind.NoBlockEvent:
                            {
                                switch (sRealTimeMessage.eventType)
                                {
                                    case RealTimeObjectEventType.StageRaidLoad:
                                        if (GHGlobal.ShowDebugLog)
                                            print(string.Format("StageRaidLoad targetID:{0}", targetID));
                                        ;
                                        {
                                            // Marks the sender as StagePlay. When PartyPlayManager
                                            // reports every member ready, auto-control starts and
                                            // the wait UI is hidden. Members already disconnected
                                            // are then switched to offline auto-control. Otherwise
                                            // the list of members still loading is shown.
                                            PartyPlayManager.UserState checkState = PartyPlayManager.UserState.StagePlay;
                                            PartyPlayManager.instance.SetMemberState(targetID, checkState);
                                            if (PartyPlayManager.instance.IsStageReadyCompleteAll())
                                            {
                                                if (Is.PcsPC)
                                                    Debug.Log("[stage]플레이어 움직임 가능하게 하자.");

                                                Attackable.StartAutoControllMode();
                                                {
                                                    instance.ShowPartyPlayWaitUI(false, string.Empty, 0); //혹시라도 기존에 남아있는 정보가 있다면 삭제

                                                    //미리 종료한 유저 체크하기
                                                    for (int ii = 0; ii < PartyPlayManager.instance.RoomInfo.users.Count; ii++)
                                                    {
                                                        CRoomUser user = PartyPlayManager.instance.RoomInfo.users[ii];
                                                        // Users who disconnected during loading are switched
                                                        // to auto-control when play begins.
                                                        // SetOfflineUserActor returns early for users
                                                        // already marked offline.
                                                        if (user.Status == ROOM_USER_STATUS.ROOM_USER_STATUS_DISCONNECTED)
                                                        {
                                                            SetOfflineUserActor(user);
                                                        }
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                ShowStageRaidWaitingUserList(checkState);
                                            }
                                        }
                                        break;
                                    case RealTimeObjectEventType.StageRaidBossLoad:
                                        if (GHGlobal.ShowDebugLog)
                                            print(string.Format("StageRaidBossLoad targetID:{0}", targetID));
                                        ;
                                        {
                                            // The boss stage follows the same pattern. The sender
                                            // is marked BossStageLoadComplete, and the boss start
                                            // coroutine runs once all members are reported ready.
                                            PartyPlayManager.UserState checkState = PartyPlayManager.UserState.BossStageLoadComplete;
                                            PartyPlayManager.instance.SetMemberState(targetID, checkState);
                                            if (PartyPlayManager.instance.IsBossStageReadyCompleteAll())
                                            {
                                                StartCoroutine(PartyPlayManager.instance.RaidBossStartCo());
                                                instance.ShowPartyPlayWaitUI(false, string.Empty, 0); //혹시라도 기존에 남아있는 정보가 있다면 삭제
                                            }
                                            else
                                            {
                                                // Candidates come from GetUserInfoDiffenceState for
                                                // these two states. Only those whose room status is
                                                // still ROOM_USER_STATUS_LOAD are named, and uids
                                                // missing from the room list are logged and skipped.
                                                List<CNetUserInfo> notLoadUsers = PartyPlayManager.instance.GetUserInfoDiffenceState(checkState, PartyPlayManager.UserState.BossAnimationEnd);
                                                if (notLoadUsers != null && notLoadUsers.Count > 0)
                                                {
                                                    string strNames = string.Empty;
                                                    for (int ii = 0; ii < notLoadUsers.Count; ii += 1)
                                                    {
                                                        CRoomUser cruser = PartyPlayManager.instance.RoomInfo.users.Find(X => (long)X.Uid == notLoadUsers[ii].uid);
                                                        if (cruser == null)
                                                        {
                                                            Debug.LogWarning("notLoadUsers[i].uid : " + notLoadUsers[ii].uid);
                                                            continue;
                                                        }
                                                        if (cruser.Status != ROOM_USER_STATUS.ROOM_USER_STATUS_LOAD)
                                                            continue;
                                                        if (!string.IsNullOrEmpty(strNames))
                                                            strNames += ", ";
                                                        strNames += notLoadUsers[ii].strNickName;
                                                    }

                                                    // The wait UI, with the value 60, is shown only when
                                                    // at least one name was collected. With no names,
                                                    // any current wait UI is left unchanged.
                                                    if (!string.IsNullOrEmpty(strNames))
                                                    {
                                                        string str = string.Format(GetLoc.Get("{0}의 로딩을 기다리고 있습니다"), strNames);
                                                        instance.ShowPartyPlayWaitUI(true, str, 60);
                                                    }

                                                }

                                            }
                                        }

                                        break;
                                    case RealTimeObjectEventType.StageRaidBossReadyToPlay:
                                        if (GHGlobal.ShowDebugLog)
                                            print(string.Format("StageRaidBossReadyToPlay targetID:{0}", targetID));
                                        // Marks the sender BossAnimationEnd. The boss game starts
                                        // on the message that makes IsAllComplteBossAnimationEnd
                                        // true.
                                        PartyPlayManager.instance.SetMemberState(targetID, PartyPlayManager.UserState.BossAnimationEnd);
                                        if (PartyPlayManager.instance.IsAllComplteBossAnimationEnd())
                                        {
                                            PartyPlayManager.instance.StageRaidBossGameStart();
                                        }
                                        break;
                                    case RealTimeObjectEventType.RequestStagePlayInfo:
                                        // Another member asks for the current play info, and
                                        // StageRaidManager answers with the next command index.
                                        // Requests from the local account, or with no
                                        // StageRaidManager, are ignored.
                                        ACCOUNT_ID idAccoun = sRealTimeMessage.idAccount;
                                        if (StageRaidManager.instance && idAccoun.qwKey != GHGlobal.UserUID)
                                        {
                                            // The reply index is one more than the request's.
                                            // Example: a request carrying 7 is answered with 8.
                                            StageRaidManager.instance.BeginSendStagePlayInfo(idAccoun.qwKey, sRealTimeMessage.commandIndex + 1);
                                        }
                                        break;

                                }
                            }
                            break;
                        default:
                            Debug.LogWarning(string.Format("Invalid type : {0}, eventType : {1}", sRealTimeMessage.objectType, sRealTimeMessage.eventType));
                            break;
                    }

                }
                break;
            case Protocol.CGNETMESSAGE_NOTIFY_EXCUTE_ACTION:
                {
                    REQUEST_NOTIFY_EXCUTE_ACTION message = new REQUEST_NOTIFY_EXCUTE_ACTION(rByte);
                    // Actions from the local user are ignored. Only Player actors found in
                    // NetworkPlayer are handled; any other actor type matches no case and has no
                    // effect.
                    if (message.userUID != GHGlobal.UserUID)
                    {
                        switch (message.actorType)
                        {
                            case ActorType.Player:
                                {
                                    long actorEid = message.actorEid;
                                    if (Player.NetworkPlayer.ContainsKey(actorEid))
                                    {
                                        Player.NetworkPlayer[actorEid].ExcuteSkill(message);
                                    }
                                }
                                break;
                        }
                    }
                }
                break;
            case Protocol.CGNETMESSAGE_NOTIFY_NET_HUNTER_DIE_INFO:
                {
                    SMESSAGE_REQUEST_HUNTER_DIE_INFO message = new SMESSAGE_REQUEST_HUNTER_DIE_INFO(rByte);

                    long targetPlayerEid = message.dieHunterEid;
                    if (Player.NetworkPlayer.ContainsKey(targetPlayerEid))
                    {
                        Player kTargetPlayer = Player.NetworkPlayer[targetPlayerEid];
                        // The death is applied once. A hunter already in Die is left alone, so a
                        // repeated notice does not restart BeginDie.
                        if (kTargetPlayer.state != Attackable.State.Die)
                        {
                            // StateChange is raised and state set to Die before BeginDie runs.
                            kTargetPlayer.StateChange = true;
                            kTargetPlayer.state = Attackable.State.Die;
                            kTargetPlayer.BeginDie();
                        }
                    }

                }
                break;
            case Protocol.CGNETMESSAGE_NOTIFY_NET_MONSTER_DIE_INFO:
                {
                    SMESSAGE_REQUEST_MONSTER_DIE_INFO message = new SMESSAGE_REQUEST_MONSTER_DIE_INFO(rByte);

                    long networkID = message.networkID;
                    if (MonsterFSM.NetworkMonsters.ContainsKey(networkID))
                    {
                        MonsterFSM targetMonster = MonsterFSM.NetworkMonsters[networkID];
                        // On PcsPC the monster's attribute id is compared with the reported cid. A
                        // mismatch is only logged and the kill still proceeds.
                        if (Is.PcsPC && targetMonster.monsterAttribute.Id != message.dieMonsterCid)
                        {
                            Debug.LogError(string.Format("ID :{0}, {1}, {2}", targetMonster.monsterAttribute.Id, message.dieMonsterCid, targetMonster.state));
                        }
                        // KillByLogic runs only for monsters that are not already dead, so
                        // duplicate die notices have no further effect.
                        if (targetMonster.state != Attackable.State.Die)
                        {
                            targetMonster.KillByLogic();
                        }
                    }
                    else
                    {
                        Debug.LogWarning("몬스터 로드 되기 전에 죽었다는 신호를 보냈음. 에디터에서 우클릭으로 빨리 죽인경우가 아니라면 에러");
                    }
                }
                break;
            case Protocol.CGNETMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL:
                {
                    // Revival needs room info; without it the message is dropped before parsing.
                    if (PartyPlayManager.instance.RoomInfo == null) break;

                    SMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL resultData = new SMESSAGE_REQUEST_NET_STAGE_RAID_REVIVAL(rByte);
                    CNetUserInfo matchUser = PartyPlayManager.instance.UserInfoList.Find(p => p.uid == resultData.idAccount.qwKey);
                    if (matchUser == null) break;
                    // Target 0 revives the hunter, and any other value skips that step. The
                    // guardian branch below runs whatever the target is, whenever the member has
                    // at least one guardian.
                    if (resultData.target == 0)//target 0 은 헌티 1은 가디언 
                    {
                        matchUser.player.RevivePlayer();
                    }
                    if (matchUser.guardians.Count > 0)
                    {
                        // A guardian still in Die is destroyed first. The revival then waits until
                        // its network id is gone from NetworkMonsters before building the new one.
                        MonsterFSM gm = MonsterFSM.monsters.Find(p => p.NetworkID == matchUser.guardians[0].eid);
                        if (gm != null && gm.state == Attackable.State.Die)
                        {
                            Destroy(gm.gameObject);
                        }

                        // With no guardian found the wait id is -1. The delayed call keeps waiting
                        // while NetworkMonsters still holds that id, so -1 fires at once.
                        long waitNetworkID = (!gm) ? -1 : gm.NetworkID;
                        // The first delegate is the wait condition. The second builds GuardianInfo
                        // from the member's first guardian entry and revives it as local or
                        // network depending on whether the member is the local user.
                        GlobalDelegate.instance.DeleayFunctionCall(() =>
                        {
                            return MonsterFSM.NetworkMonsters.ContainsKey(waitNetworkID);
                        }, () =>
                        {
                            GuardianInfo sData = new GuardianInfo(matchUser.guardians[0]);
                            bool myUser = matchUser.uid == GHGlobal.UserUID;
                            MatchAttackMonster localNonCtrlGuardian = null;
                            if (myUser)
                            {
                                // Only the local user's revival passes the stage's first helper
                                // guardian; remote members pass null.
                                localNonCtrlGuardian = GHStage.instance.helperGuardians[0];
                            }
                            ReviveGuardianUI.RevivalLocalOrNetworkGuardian(sData
                                , localNonCtrlGuardian
                                , myUser
                                , matchUser);
                        });

                    }

                }
                break;
            default:
                // Unhandled commands are logged only on PcsPC and are otherwise silently ignored.
                if (Is.PcsPC)
                    print(string.Format("Error! Not Implement Message {0}", sMsg.command));
                break;
        }
    }

    #region Party Play Functions

    /// <summary>
    /// Collects names of members that GetUserInfoDiffenceState returns for checkState. It skips
    /// uids missing from the room list, disconnected users and the local user, joins the rest with
    /// commas and shows the wait UI. Example: A still loading, B disconnected and the local user
    /// give a message naming only A. With no names left, the UI is not touched.
    /// </summary>
    public static void ShowStageRaidWaitingUserList(PartyPlayManager.UserState checkState)
    {
        List<CNetUserInfo> notLoadUsers = PartyPlayManager.instance.GetUserInfoDiffenceState(checkState);
        //서버에서 체크한 로드 진행중 인 사람을 클라에서 보여 줌. 
        if (notLoadUsers != null && notLoadUsers.Count > 0)
        {
            string strNames = string.Empty;
            for (int ii = 0; ii < notLoadUsers.Count; ii += 1)
            {
                ROOM_USER_STATUS userStatus = ROOM_USER_STATUS.NONE;
                CRoomUser cRUser = PartyPlayManager.instance.RoomInfo.users.Find(X => (long)X.Uid == notLoadUsers[ii].uid);
                if (cRUser == null)
                    continue;
                userStatus = cRUser.Status;
                if (userStatus == ROOM_USER_STATUS.ROOM_USER_STATUS_DISCONNECTED)
                    continue;
                if ((long)cRUser.Uid == GHGlobal.UserUID)
                    continue;
                if (!string.IsNullOrEmpty(strNames))
                    strNames += ", ";
                strNames += notLoadUsers[ii].strNickName;
            }
            if (!string.IsNullOrEmpty(strNames))
            {
                string str = string.Format(GetLoc.Get("{0}의 로딩을 기다리고 있습니다"), strNames);
                instance.ShowPartyPlayWaitUI(true, str, 60);
            }

        }

    }
    #endregion
    #region ReStore

    /// <summary>
    /// 레이드룸 복구하기
    /// </summary>
    IEnumerator RestoreStageRaid(SMESSAGE_REQUEST_NET_STAGE_EVENT rMsg)
    {
        //레이드 정보를 지우고 디폴트 값으로 세팅해 준다.
        yield return StartCoroutine(PartyPlayManager.instance.StopRaidBoss());
        // Each yield waits for its coroutine to finish. The boss is stopped and its info reset
        // before any restored value below is applied.
        yield return StartCoroutine(PartyPlayManager.instance.RestartRaidBossInfoAsync());
        // The restore payload in moreInfo holds the start time, tick offset, area name, wave HP,
        // remaining ticks, event point share and the monster list.
        StageRaidManager.NetworkRestoreInfo networkInfo = StageRaidManager.deserializeFromNetworkRestoreInfo(rMsg.moreInfo.ToArray());
        // A missing stage is only logged; the restore carries on and uses
        // StageRaidManager.instance below.
        if (!GHStage.instance)
        {
            Debug.LogError("Stage is Null");
        }

        GHStage.MonsterRestoreOnWarpGate = false;

        //시간을 맞춰주고, 게임을 시작한다.

        PartyPlayManager.instance.EnterStageStartTime = networkInfo.stageEnterStartTime;

        // This mirrors the ALL_LOAD case, except the start time and tick offset come from the
        // restore payload.
        GHGlobal.SetStageStartTimeOffset = networkInfo.madeTicks;

        StageRaidManager.instance.RestoreArea(networkInfo.currentAreaName);

        GHGlobal.CurrentTotalWaveHp = networkInfo.currentTotalWaveHP;

        // The party timeout restarts from the remaining ticks carried in the payload and runs
        // alongside the rest of the restore.
        StartCoroutine(PartyPlayManager.instance.AsyncPartyPlayTimeOutStart(GHGlobal.UserUID, networkInfo.remainStageTicks));
        StageRaidManager.instance.ApplyEventPointShare(networkInfo.eventPointShareAmount);
        PartyPlayManager.GameStatus = GameState.Playing;
        // Disconnected members get offline auto-control here too, as in the StageRaidLoad case.
        for (int ii = 0; ii < PartyPlayManager.instance.RoomInfo.users.Count; ii++)
        {
            CRoomUser user = PartyPlayManager.instance.RoomInfo.users[ii];
            if (user.Status == ROOM_USER_STATUS.ROOM_USER_STATUS_DISCONNECTED)
            {
                SetOfflineUserActor(user);
            }
        }

        //네트워크 몬스터 복구
        List<Attackable> allMonsterLoadComplete = new List<Attackable>();
        // Monsters load in parallel. Each one adds an entry to the shared list when its load
        // ends (null if it failed to spawn), so the wait below completes when every load is done.
        for (int ii = 0; ii < networkInfo.monsterInfo.Count; ii++)
        {
            StartCoroutine(LoadNetworkRestoreGameMonster(networkInfo.monsterInfo[ii], allMonsterLoadComplete));
        }

        // The wait compares counts only, so it relies on each LoadNetworkRestoreGameMonster call
        // adding exactly one entry. With an empty monster list it passes on the first check.
        yield return new WaitUntil(() =>
        {
            return allMonsterLoadComplete.Count == networkInfo.monsterInfo.Count;
        });

        // Sending is allowed again only after every restored monster load has ended. Events for
        // monsters that are not loaded yet would have no target.
        waitRestoreGameSign = false;

    }

    /// <summary>
    /// Takes the prefab name from the raid boss map first, and from the general monster map
    /// otherwise. It waits for the asset bundle, spawns the prefab at the saved position and
    /// applies the boss flag, fight area, scale and network status. The monster id must exist in
    /// one of the two maps, because the second lookup uses the indexer.
    /// </summary>
    IEnumerator LoadNetworkRestoreGameMonster(StageRaidManager.NetworkMonsterInfo networkMonster, List<Attackable> existItems)
    {
        int monsterID = networkMonster.monsterID;
        string spawnMonsterName = null;
        if (GlobalData.instance.raidBossAttributeMap.ContainsKey(monsterID))
        {
            spawnMonsterName = GlobalData.instance.raidBossAttributeMap[monsterID].PrefabName;
        }
        else
        {
            GlobalData.MonsterAttribute monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterID];
            spawnMonsterName = monsterAttribute.PrefabName;
        }

        Vector3 spawnPosition = networkMonster.pos;
        bool isBoss = (networkMonster.monsterType == StageRaidManager.MonsterType.IsBoss);
        float scale = networkMonster.scale;
        FightArea fightArea = null;
        // A fightAreaNetworkID of -1 means no fight area. Any other id is used directly as an
        // index into FightArea.fightAreas.
        if (networkMonster.fightAreaNetworkID != -1)
            fightArea = FightArea.fightAreas[(int)networkMonster.fightAreaNetworkID];

        // The asset bundle must be ready before LoadResource is called on the prefab name.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(spawnMonsterName));

        GameObject spawnObject = (GameObject)MonsterList.LoadResource(spawnMonsterName, spawnPosition);

        if (spawnObject == null)
        {
            Debug.LogWarning("monsterType==null" + spawnMonsterName + name);
            // If spawning fails a null entry is added, so the restore wait in RestoreStageRaid
            // still finishes.
            existItems.Add(null);
            yield break;
        }

        MonsterFSM kMonsterFSM = spawnObject.GetComponent<MonsterFSM>();

        kMonsterFSM.SetNetworkActor(null, false);
        kMonsterFSM.isBoss = isBoss;
        kMonsterFSM.fightArea = fightArea;
        kMonsterFSM.SetScale(scale);

        //추후 확장성을 위해 여기서 보내준다.
        kMonsterFSM.SetNetworkStatus(networkMonster);

        existItems.Add(kMonsterFSM);
    }


    /// <summary>
    /// Moves a hunter's or monster's next expected attack index to one past the received index,
    /// only when the stored value is not already ahead, so it never moves backward. Example: stored
    /// 5 and received 5 gives 6. Received 3 leaves 5, and received 9 gives 10. Unknown ids and
    /// other kinds are logged.
    /// </summary>
    void SyncAttackCommandIndex(Attackable.Kind objectType, long objectID, int commandIndex)
    {
        switch (objectType)
        {
            case Attackable.Kind.Hunter:
                {
                    if (Player.NetworkPlayer.ContainsKey(objectID))
                    {
                        if (Player.NetworkPlayer[objectID].NetworkAttackCommandIndex <= commandIndex)
                        {
                            Player.NetworkPlayer[objectID].NetworkAttackCommandIndex = commandIndex + 1;
                        }
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("Player.NetworkPlayer.ContainsKey(objectID) == false : objectID::{0}", objectID));
                    }
                }
                break;
            case Attackable.Kind.Monster:
            case Attackable.Kind.Guardian:
                {
                    if (MonsterFSM.NetworkMonsters.ContainsKey(objectID))
                    {
                        if (MonsterFSM.NetworkMonsters[objectID].NetworkAttackCommandIndex <= commandIndex)
                        {
                            MonsterFSM.NetworkMonsters[objectID].NetworkAttackCommandIndex = commandIndex + 1;
                        }
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("MonsterFSM.NetworkMonsters.ContainsKey(objectID) == false : objectID::{0}", objectID));
                    }
                }
                break;
            default:
                Debug.LogWarning(string.Format("Invalid Type : {0}", objectType));
                break;

        }
    }

    #endregion
    /// <summary>
    /// Builds a join result locally with one joiner and fixed HP values. It selects the boss whose
    /// m_UID equals groupID from BossRaidList, or null if none matches. The serialized result then
    /// goes through SharedBossInfo's receive handler.
    /// </summary>
    void EnterBossRaid(int groupID)
    {
        SMESSAGE_RESULT_BOSS_RAID_JOIN raidBossEnterResult = new SMESSAGE_RESULT_BOSS_RAID_JOIN();
        raidBossEnterResult.eidBossRaid = groupID;
        raidBossEnterResult.eidOpenUser = GHGlobal.UserUID;
        raidBossEnterResult.nJoinCount = 1;
        raidBossEnterResult.nNowBossHP = 1000000;
        raidBossEnterResult.nDamagableBossHP = 10000;
        GHGlobal.instance.raidBoss = GHGlobal.BossRaidList.Find(x => x.m_UID == raidBossEnterResult.eidBossRaid);
        SharedBossInfo.OnReceiveEnterBossRaid(raidBossEnterResult.ToByte());
    }

    /// <summary>
    /// Does nothing while the game status is None; otherwise sends an exit-room request through the
    /// same SendToServer call that SendStatus uses.
    /// </summary>
    public static void SendExitRoom()
    {
        if (PartyPlayManager.GameStatus == GameState.None)
        {
            return;
        }

        SMESSAGE_REQUEST_NET_EXIT_ROOM sMessage = new SMESSAGE_REQUEST_NET_EXIT_ROOM();
        instance.SendToServer(sMessage, Protocol.NULL_REQUEST, null, false, true);
    }

    /// <summary>
    /// Fills the same fields as SendStageEvent plus blockPriority. When networkDelay is positive,
    /// the send is put off by that many seconds. Either way it ends in ToSendBattleServer, so the
    /// restore gate is checked when the message actually goes out, not at this call.
    /// </summary>
    public void SendMessageToBattleSerever(long _networkID, Attackable.Kind _kind, RealTimeBlockType blockType, RealTimeObjectEventType eventType, int networkIndex, byte[] moreByte, int blockPriority)
    {
        SMESSAGE_REQUEST_NET_STAGE_EVENT kStruct = new SMESSAGE_REQUEST_NET_STAGE_EVENT();
        kStruct.blockType = blockType;
        kStruct.objectID = _networkID;
        kStruct.objectType = _kind;
        kStruct.eventType = eventType;
        kStruct.commandIndex = networkIndex;
        kStruct.blockPriority = blockPriority;
        if (moreByte != null)
            kStruct.moreInfo.AddRange(moreByte);

        if (PartyPlayManager.instance.networkDelay > 0)
        {
            StartCoroutine(DeleaySendMessage(kStruct, PartyPlayManager.instance.networkDelay));
        }
        else
        {
            ToSendBattleServer(kStruct);
        }


    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the delay stretches or stops with Time.timeScale.
    /// </summary>
    IEnumerator DeleaySendMessage(Server.MsgStruct.SMESSAGE_HEAD sMsg, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        ToSendBattleServer(sMsg);
    }

    /// <summary>
    /// Reports a monster death with its cid, killer and network id. Receivers look the monster up
    /// by networkID and use the cid only for the PcsPC check.
    /// </summary>
    internal void SendMonsterDieInfo(int dieMonsterCid, long killerUserEID, long networkID)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_MONSTER_DIE_INFO sDieMessage = new Server.MsgStruct.SMESSAGE_REQUEST_MONSTER_DIE_INFO();
        sDieMessage.dieMonsterCid = dieMonsterCid;
        sDieMessage.killerUserEID = killerUserEID;
        sDieMessage.networkID = networkID;
        ToSendBattleServer(sDieMessage);
    }

    /// <summary>
    /// Reports a hunter death. Receivers apply it only to a hunter found in NetworkPlayer that is
    /// not already dead.
    /// </summary>
    internal void SendHunterDieInfo(long hutnerEid)
    {
        SMESSAGE_REQUEST_HUNTER_DIE_INFO message = new SMESSAGE_REQUEST_HUNTER_DIE_INFO();
        message.dieHunterEid = hutnerEid;
        ToSendBattleServer(message);
    }

    /// <summary>
    /// Marks a room user's net info offline and posts a chat alert. If the user's player is alive,
    /// it switches the player to auto-control and restarts the FSM of each non-null helper
    /// guardian. A user missing from UserInfoList is logged and ignored.
    /// </summary>
    static void SetOfflineUserActor(CRoomUser exitUser)
    {
        CNetUserInfo netUser = PartyPlayManager.instance.UserInfoList.Find(x => x.uid == (long)exitUser.Uid);
        if (netUser == null)
        {
            Debug.LogError("netUser == null: " + exitUser.Uid);
            return;
        }

        // This early return means repeated calls, such as from both the StageRaidLoad case and
        // RestoreStageRaid, post only one alert.
        if (netUser.IsOfflineUser)
            return;

        netUser.IsOfflineUser = true;
        ChattingUI.AddChatMessage(string.Format(GetLoc.Get("{0}유저의 연결이 끊어졌습니다\n자동 조정 모드로 전환 합니다"), netUser.strNickName), MessageType.GameAlert);
        //자동 조운 설정
        if (netUser.player)
        {
            // The offline flag and alert are set before this check, so a dead player still counts
            // as offline but keeps its current control mode.
            if (netUser.player.state == Attackable.State.Die)
            {
                return;
            }

            netUser.player.SetAutoControlMode(true, false);

            for (int i = 0; i < netUser.player.helperGuardians.Length; i++)
            {
                if (netUser.player.helperGuardians[i] != null)
                {
                    netUser.player.helperGuardians[i].RestartFsm();
                }
            }
        }
    }

    /// <summary>
    /// A static pass-through to m_idAccount; reading and writing it touch the same field.
    /// </summary>
    public static ACCOUNT_ID M_idAccount
    {
        get { return ServerMessage.m_idAccount; }
        set { ServerMessage.m_idAccount = value; }
    }
    void AddLog(string str)
    {
        Debug.Log(str);
    }
}
