/*
 * Dispatches each packet received from the game server. The command id is read from the buffer and
 * logged, and the packet is first offered to resultTrigger, which maps a protocol to the requests
 * waiting on it. If a matching callback consumes the packet, its entry is removed, and the wait UI
 * closes once no entries remain. Any packet without a consuming callback goes to the switch, which
 * hands the full buffer to message constructors, managers or open windows. The
 * isGameServerSocketReady and ingWaitHeartBeat flags set here gate the wait UI and the login
 * coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net.Sockets;
using System;
using System.Collections;

public partial class ServerMessage : MonoBehaviour
{
    /// <summary>
    /// byteData is the whole packet with its length field still in front, and every handler below
    /// receives that same buffer.
    /// </summary>
    void OnReceiveMainThreadGameServer(SocketAsyncEventArgs ar, byte[] byteData)
    {
        // The command id is an Int16 read just after the SOCKET_SIZEOF-byte length field.
        Definition.Protocol cmd = (Definition.Protocol)BitConverter.ToInt16(byteData, SOCKET_SIZEOF);
        // The text goes to the debug log only when ShowServerLog is on, but it always goes to the
        // GUI text line.
        string localizedString = string.Format("Rec GameS::{0}", GetProtocolString(cmd));
        if (GHGlobal.ShowServerLog)
        {
            UnityEngine.Debug.LogWarning(localizedString);
        }
        GHGlobal.SetGuiText(localizedString);
        #region resultTrigger
        // The reply goes to the request that waits for it: the first key of its protocol, or with
        // resending on, the key whose request idPacket equals the reply's.
        if (resultTrigger.ContainsKey(cmd))
        {
            // A key of 0 means no waiting request matched, so the packet falls through to the
            // switch.
            int deleteKey = resultTriggerGetDeleteKey(cmd, byteData);

            if (deleteKey != 0 && resultTrigger[cmd].ContainsKey(deleteKey))
            {
                // Stays false when the entry or its callback is null. The entry is still removed
                // in that case, but the packet is also handled by the switch.
                bool isUseApplyFn = false;
                if (resultTrigger[cmd][deleteKey] != null && resultTrigger[cmd][deleteKey].callBackFn != null)
                {
                    resultTrigger[cmd][deleteKey].callBackFn.Invoke(byteData);
                    isUseApplyFn = true;
                }
                // The callback may have cleared the triggers (a resend), so the set is looked up
                // again before it is changed.
                if (resultTrigger.ContainsKey(cmd))
                {
                    // Once the key is removed, a second reply for the same key finds no entry and
                    // falls through to the switch. A protocol with no entries left is dropped, so
                    // ContainsKey(cmd) only holds while something is still waiting.
                    resultTrigger[cmd].Remove(deleteKey);

                    if (resultTrigger[cmd].Count == 0)
                    {
                        resultTrigger.Remove(cmd);
                    }
                }
                // The wait UI closes only when no request of any protocol is pending. For example,
                // with one request each for protocols A and B, A's reply leaves a Count of 1 and
                // the UI stays up.
                if (resultTrigger.Count == 0)
                {
                    ServerWaitUI(false);
                }
                if (isUseApplyFn)
                {
                    return;
                }
            }
        }
        #endregion

        // Commands not listed here are ignored. A packet whose callback ran never gets this far.
        switch (cmd)
        {
            case Definition.Protocol.CGNETMESSAGE_RESULT_USER_SOCKET_READY:
                {
                    // Set before anything else in this case. ServerWaitUI(false) ends the waiting
                    // UI only once this is true, and ReqItemDeliveryBeforeWaitServerCo waits on it
                    // as well.
                    isGameServerSocketReady = true;
                    OnResultUserSocketReady(byteData);
                    // Requests held while the socket was down go out again now, then the chat
                    // servers are looked up.
                    ReSendWaitMessage();
                    ConnectChatingServer();
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_HEART_BEAT_CLIENT:
                // Clears the flag that SendToHeartBeat sets. OnConnectGameserverStartHspLogin
                // yields every frame until it is false and only then starts the login.
                ingWaitHeartBeat = false;
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_CODE_DATA:
                {
                    Server.MsgStruct.SMESSAGE_NOTIFY_CODE_DATA codeData = new Server.MsgStruct.SMESSAGE_NOTIFY_CODE_DATA(byteData);
                    // The code table is rebuilt from the server's list each time this message
                    // arrives.
                    CodeMGR.InitCodeTable(codeData.codes);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_SEND_DATA_GUARDIAN_PARAMETER:
                gHGlobal.OnResultGuardianParameter(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_SEND_GACHAINFO:
                gHGlobal.OnResultGachaInfo(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_SEND_DATA_BOSS_RAID_LIST:
                gHGlobal.OnResultBossRaidList(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_SNED_DATA_WINDOW_DUNGEON_LIST:
                gHGlobal.OnResultWindowDungeonList(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_SNED_DATA_STAGE_RAID_LIST:
                // Only the stage list is kept from the parsed message.
                PartyPlayManager.instance.SetStageList(new Server.MsgStruct.SMESSAGE_SNED_DATA_STAGE_RAID_LIST(byteData).list);
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_USER_INFO:
                PartyPlayManager.instance.AddNetUserInfo(new Server.MsgStruct.SMESSAGE_NOTIFY_NET_USER_INFO(byteData).ui);
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_ROOM_INFO:
                // The room info is replaced and the party wait popup is closed. The room window is
                // reopened only if it is already active, so this never creates it.
                PartyPlayManager.instance.RoomInfo = new Server.MsgStruct.SMESSAGE_NOTIFY_NET_ROOM_INFO(byteData).room;
                ShowPartyPlayWaitUI(false, string.Empty, 0);
                if (GHSingleton<PartyPlayRoomUI, PartyPlayRoomUIAttribute>.IsActive)
                    GHSingleton<PartyPlayRoomUI, PartyPlayRoomUIAttribute>.instance.OpenUI();
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST:
                gHGlobal.OnResultLuckyBoxList(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_BM_INFO:
                BMEvent.OnResultBMEventWhenLogin(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_NOFITY_CALC_TIME:
                {
                    // The season record is reset whether or not the league or infinite match
                    // windows exist.
                    gHGlobal.ResetMonsterArenaSeasonRecordCo(byteData);
                    // Open windows take the new season end times; closed ones are not created.
                    if (LeagueInfo.IsInitInstance)
                    {
                        LeagueInfo.instance.OnRequest_Arena_EndTime(byteData);
                    }
                    if (InfiniteMatchInfo.IsInitInstance)
                    {
                        InfiniteMatchInfo.instance.OnRequest_InfiniteWar_EndTime(byteData);
                    }
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_INFO:
                gHGlobal.OnRequest_Arena_MyTotalRankPercent(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_MONSTER_ARENA_INDIVIDUAL_RANK_WEEK_INFO:
                gHGlobal.OnRequest_Arena_MyWeekRankPercent(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_INFINITE_WAR_INDIVIDUAL_RANK_INFO:
                // Rank data for a window that is not open is dropped, not stored.
                if (InfiniteMatchInfo.IsInitInstance)
                {
                    InfiniteMatchInfo.instance.OnRequestInfiniteWarMyRankPercent(byteData);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_MONSTER_ARENA_RANK_WEEK:
                // Handled only while LeagueInfo exists; otherwise the reply is lost.
                if (LeagueInfo.IsInitInstance)
                {
                    LeagueInfo.instance.OnRequestMonsterArenaRankWeekResult(byteData);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_ARENA_RANK:
                // Guild arena ranks go to the same LeagueInfo instance and are dropped when it
                // does not exist.
                if (LeagueInfo.IsInitInstance)
                {
                    LeagueInfo.instance.OnRequestMonsterArenaGuildRankResult(byteData);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_NOTICE_LIST:
                gHGlobal.TakeNoticeList(new Server.MsgStruct.SMESSAGE_RESULT_NOTICE(byteData));
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ACTIVE_EVENT_LIST:
                gHGlobal.TakeActiveEventList(new Server.MsgStruct.SMESSAGE_RESULT_ACTIVE_EVENT_LIST(byteData));
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_CHANNEL:
                // Handled in a coroutine, so entering the channel can span several frames after
                // this method returns.
                StartCoroutine(OnResultEnterChannel(byteData));
                break;

            // 전체 채팅의 경우 서버에서 공지로 처리하여 전송해준다.
            case Definition.Protocol.CGNETMESSAGE_POPUP_MESSAGE:
                this.OnReceivePopupMessage(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_FULL_CHAT_CHANNEL:
                OnReceiveNotifyChatNoticeMessage(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_ENABLE_CONTENTS:
                {
                    Server.MsgStruct.SMESSAGE_NOTIFY_ENABLE_CONTENTS enableContents = new Server.MsgStruct.SMESSAGE_NOTIFY_ENABLE_CONTENTS(byteData);
                    gHGlobal.SetEnableContents(enableContents.enableContentsList);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_SERVER_INSPECTION:
                {
                    Server.MsgStruct.SMESSAGE_NOTIFY_SERVER_INSPECTION inspection = new Server.MsgStruct.SMESSAGE_NOTIFY_SERVER_INSPECTION(byteData);
                    // The title comes from a localization key, and the contents are shown exactly
                    // as the server sent them.
                    ShowNativePopupMessage(GetLoc.Get("점검_타이틀"), inspection.contents);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_SERVER_TIME:
                {
                    // The server clock replaces the device clock, as at login.
                    Server.MsgStruct.SMESSAGE_NOTIFY_SERVER_TIME serverTime = new Server.MsgStruct.SMESSAGE_NOTIFY_SERVER_TIME(byteData);
                    gHGlobal.LoginTime = TG.GetTickFromSystemTime(serverTime.timeServerTime);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_SEND_DATA_UI_TAG:
                {
                    Server.MsgStruct.SMESSAGE_SEND_DATA_UI_TAG_HEAD uiTag = new Server.MsgStruct.SMESSAGE_SEND_DATA_UI_TAG_HEAD(byteData);
                    // The whole tag list is replaced with the server's list.
                    TagManager.instance.SetTagList(uiTag.m_lstMenuTag);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_SEND_NEW_QUEST_INFO:
                // Quest definitions and the user's quest progress arrive as separate messages, and
                // each one replaces its own list.
                QuestManager.instance.SetQuestInfoList(new Server.MsgStruct.SMESSAGE_SEND_NEW_QUEST_INFO(byteData));
                break;

            case Definition.Protocol.CGNETMESSAGE_SEND_NEW_QUEST_USER_INFO:
                QuestManager.instance.SetUserQuestInfoList(new Server.MsgStruct.SMESSAGE_SEND_NEW_QUEST_USER_INFO(byteData));
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTI_CDN_UPATE_CLIENT:
                {
                    // A runtime bundle update; BundleManager reports CDN_UPDATE_COMPLETE when done.
                    Server.MsgStruct.SMESSAGE_NOTI_CDN_UPATE_CLIENT cdnUpdate = new Server.MsgStruct.SMESSAGE_NOTI_CDN_UPATE_CLIENT(byteData);
                    BundleManager.instance.BeginCdnUpdate(cdnUpdate.nCdnVersion, true);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_SEND_MAILINFO:
                {
                    Server.MsgStruct.SMESSAGE_MAIL_INFO mailInfo = new Server.MsgStruct.SMESSAGE_MAIL_INFO(byteData);
                    // The mail list is replaced with the server's list.
                    MailManager.instance.SetMails(mailInfo.mail_infos);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_FRIEND_REQUEST:
                // A new friend request: the request list is fetched again, as the menu does.
                RequestFriendRequestList(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_REQUEST_LIST, GHSingleton<FriendListUI, FriendListUIAttribute>.instance.ReceiveFriendRequestListResponse);
                break;

            case Definition.Protocol.CGNETMESSAGE_FRIEND_ADD:
                {
                    // A friend the server added (the player asked accepted): kept as an accepted request is.
                    Server.MsgStruct.SMESSAGE_FRIEND_ADD friendAdd = new Server.MsgStruct.SMESSAGE_FRIEND_ADD(byteData);
                    // A friend already present with this eid is not added again, so repeated
                    // notices cause no duplicates.
                    if (gHGlobal.friendInfos.Find(x => x.friendUID == friendAdd.infoFriend.eid) == null)
                    {
                        gHGlobal.friendInfos.Add(new Client.FriendInfo(friendAdd.infoFriend));
                    }
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_NOFITY_SET_CHATTING_BLOCK:
                {
                    Server.MsgStruct.SMESSAGE_NOFITY_SET_CHATTING_BLOCK chattingBlock = new Server.MsgStruct.SMESSAGE_NOFITY_SET_CHATTING_BLOCK(byteData);
                    // Only the player's own block flag is updated; notices about other users are
                    // ignored.
                    if (chattingBlock.eidUserUID == GHGlobal.UserUID)
                    {
                        gHGlobal.userInfo.nIsChattingBlock = chattingBlock.nIsChattingBlock;
                    }
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_NOFITY_ACCOUNT_GUILD:
                {
                    Server.MsgStruct.SMESSAGE_NOFITY_ACCOUNT_GUILD accountGuild = new Server.MsgStruct.SMESSAGE_NOFITY_ACCOUNT_GUILD(byteData);
                    // The guild info is replaced as a whole, including when the player has left a
                    // guild.
                    GuildManager.instance.UserGuildInfo = accountGuild.m_sGuildInfo;
                }
                break;

            // Another player's act on a raid, with no request of this player waiting for it: a friend's
            // share of a boss, another player's fight on this player's boss. Each becomes an alarm that
            // the menu's raid alarm button shows (BossRaidAlarm).
            case Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARE:
                gHGlobal.raidShareAlramMsgs.Add(new Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_SHARE(byteData));
                // The alarm is kept even when the menu button does not exist, so it can still be
                // shown later.
                if (MenuBtnUI.instance)
                    MenuBtnUI.instance.RefreshRaidAlarmBtn();
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_UNJOIN:
                gHGlobal.raidAlramMsgs.Add(new Server.MsgStruct.SMESSAGE_RESULT_BOSS_RAID_UNJOIN(byteData));
                if (MenuBtnUI.instance)
                    MenuBtnUI.instance.RefreshRaidAlarmBtn();
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ERROR:
                // Ordinary errors and errors that ask for a resend go to separate handlers.
                ShowErrorMsg(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ERROR_RESEND:
                ShowErrorMsg_Resend(byteData);
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_DENY_ACCESS:
                {
                    Server.MsgStruct.SMESSAGE_DENY_ACCESS denyMsg = new Server.MsgStruct.SMESSAGE_DENY_ACCESS(byteData);
                    if (GHGlobal.ShowDebugLog)
                    {
                        // The deny text is logged only in debug builds but is always shown to the
                        // player in the alert window.
                        Debug.Log(denyMsg.strMessage);
                    }
                    // The alert is opened through a coroutine rather than directly from this
                    // handler.
                    this.StartCoroutine(InstantiateAlertWindowCheckCo(denyMsg.strMessage));
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_REQUEST_CLOSE_SOCKET:
                // The close request is handed on with the full buffer; the socket is not closed
                // here.
                OnRequestCloseSocket(byteData);
                break;
        }
    }
}
