/*
 * Keeps the client's server links alive: it retries the platform login, runs a timeout timer that
 * ends in the reconnect window, and sets up the public and guild chat sockets and the
 * matching-server socket. Chat setup runs in steps. An enter-channel request goes to the game
 * server, and OnResultEnterChannel resolves the returned hostname. It then either re-enters the
 * room on the already connected socket, or stores the new endpoint and queues a connect. When the
 * connect completes, EnterChatRoom or EnterGuildChatRoom sends the enter request over the chat
 * socket. Incoming chat bytes first settle pending callbacks in resultTrigger, then go through a
 * protocol switch. Socket callbacks hand work to the main thread through GHGlobal's
 * mainThreadExcuteFn and mainThreadExcuteNetworkFn queues, and coroutines that must be stoppable
 * are started by name so StopCoroutine(string) can find them.
 */
using Hanoi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Server;
using UnityEngine;

/// <summary>
/// Server message.
/// 이 매니저의 역할은 다음과 같다.
/// 1. 서버로 메세지를 보냄.
/// 2. 서버로 보낸 메세지에 대한 결과를 받음.
/// 결과가 특정 시간 내에 오지 않으면 연결 끊어짐 이벤트에서와 같은 에러 함수 호출
/// 
/// 3. 서버가 주기적으로 보내는 메세지 결과를 받음.
/// --finish 4. 사용자가 특정 행위를 하면 자동으로 서버로 메세지를 보냄 ( 주로 StageController 에서 이 일을 수행 )
/// 
/// </summary>
public partial class ServerMessage : MonoBehaviour
{
    #region 서버 메세지 재전송 / 무응답 연결 후 처리
    /// <summary>
    /// Waits one second, then starts a new login only if no login has succeeded and no login
    /// callback object is still pending. If one is pending, it just clears InfiniteShowWaitingUI.
    /// _isForceGuest chooses the GUEST provider instead of the last login type.
    /// </summary>
    private IEnumerator DelayHspLoginCo(bool _isForceGuest)
    {
        yield return new WaitForSeconds(1f);
        // A login that finished during the one-second wait makes the retry unnecessary.
        if (HspCbManager.LoginCB.loginSuccess)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("HspCbManager.LoginCB.loginSuccess");
            yield break;
        }

        // A count of zero means no login is in flight, so a second concurrent Login call is
        // avoided.
        if (HspCbManager.LoginCB.LoginObjectCount() == 0)
        {
            if (!_isForceGuest)
            {
                HSPCore.GetInstance().Login(GetLastLoginType(), new HspCbManager.LoginCB(loginCB, false));
            }
            else if (_isForceGuest)
            {
                HSPCore.GetInstance().Login(HSPCore.HSPOAuthProviderType.GUEST, new HspCbManager.LoginCB(loginCB, false));
            }
        }
        else
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("DelayHspLoginCo::HspCbManager.LoginCB.ingLogin return");
            InfiniteShowWaitingUI = false;
        }
    }

    /// <summary>
    /// Applies the same in-flight guard as DelayHspLoginCo. It then clears any stored mapping load
    /// result so the new login starts from NoneResult, and logs in again with the last login type.
    /// </summary>
    public void ReHspLoginFromFacebookLoginUserCancle()
    {
        if(HspCbManager.LoginCB.LoginObjectCount() > 0)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log("ReHspLoginFromFacebookLoginUserCancle::HspCbManager.LoginCB.ingLogin return");
            InfiniteShowWaitingUI = false;
            return;
        }
        if(AccountSetting.prevLoadResult != AccountSetting.HSPMappingPrevLoadResult.NoneResult)
        {
            AccountSetting.prevLoadResult = AccountSetting.HSPMappingPrevLoadResult.NoneResult;
        }
        HSPCore.GetInstance().Login(GetLastLoginType(), new HspCbManager.LoginCB(loginCB, false));
    }

    /// <summary>
    /// Only queues ShowReConnectWindowUIBegin on GHGlobal's network queue instead of calling it.
    /// The chain ends in StartCoroutine, which Unity allows only on its main thread, so this entry
    /// point can be called from socket callbacks.
    /// </summary>
    public static void ShowReConnectWindowUIStart()
    {
        Debug.Log("GHGlobal.instance.mainThreadExcuteNetworkFn.Enqueue(ShowReConnectWindowUIBegin)");
        GHGlobal.instance.mainThreadExcuteNetworkFn.Add(ShowReConnectWindowUIBegin);
    }

    static void ShowReConnectWindowUIBegin()
    {
        // Arms the response timer. If nothing calls StopTimer or SetTimer within
        // LimitMessageResultWaitTime seconds, ResetAndReConnectWindowUI runs.
        SetTimer(ResetAndReConnectWindowUI);
    }

    static void ResetAndReConnectWindowUI()
    {
        if (GHGlobal.ShowDebugLog) MonoBehaviour.print("ResetAndReConnectWindowUI");
        // Recreates the HSPCore instance and empties the login object list before showing the
        // window. LoginObjectCount then returns zero, so the guards in DelayHspLoginCo and
        // ReHspLoginFromFacebookLoginUserCancle do not block the next login.
        HSPCore.CreateInstance();
        HspCbManager.LoginCB.ResetLoginObjects();
        ShowReConnectWindowUI();
    }

    /// <summary>
    /// StopCoroutine(string) only stops coroutines started with the string overload, which is why
    /// SetTimer starts SetTimerCo by name.
    /// </summary>
    public static void StopTimer()
    {
        if(GHGlobal.ShowDebugLog) TG.LogCallStack(2, "StopTimer");

        IngTimer = false;
        instance.StopCoroutine("SetTimerCo");
    }

    /// <summary>
    /// Only one timer runs at a time: the previous one is stopped first and its callback never
    /// fires. Example: SetTimer(A) followed two seconds later by SetTimer(B) runs only B,
    /// LimitMessageResultWaitTime seconds after the second call.
    /// </summary>
    public static void SetTimer(VoidFn excuteFn)
    {
        TG.LogCallStack(2, string.Format("SetTimer : {0}, {1}, {2}", excuteFn.Method.ToString(), LimitMessageResultWaitTime, instance.gameObject.activeInHierarchy));
        StopTimer();
        instance.StartCoroutine("SetTimerCo", excuteFn);
    }

    IEnumerator SetTimerCo(VoidFn excuteFn)
    {
        // IngTimer is true only during the wait. It is cleared before the callback runs, so the
        // callback sees no timer active and may arm a new one.
        IngTimer = true;
        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("S SetTimerCo : {0}, {1}", excuteFn.Method.ToString(), LimitMessageResultWaitTime));
        // WaitForSeconds counts scaled game time, so changing Time.timeScale stretches or shortens
        // this timeout.
        yield return new WaitForSeconds(LimitMessageResultWaitTime);
        IngTimer = false;
        if(GHGlobal.ShowDebugLog) Debug.Log(string.Format("E SetTimerCo : {0}, {1}", excuteFn.Method.ToString(), LimitMessageResultWaitTime));
        // delegate null 일 수 있음.
        if( excuteFn != null )
            excuteFn();
    }

    public static void ShowReConnectWindowUI()
    {
        TG.LogCallStack(2, "ShowReConnectWindowUI");
        // Started by name so StopShowReConnectWindowUICo can stop it with StopCoroutine(string).
        instance.StartCoroutine("ShowReConnectWindowUICo");
    }

    public static void StopReConnectWindowUI()
    {
        // The Unity object check skips the call when no live ServerMessage instance exists.
        if ( instance )
            instance.StopShowReConnectWindowUICo();
    }

    private void StopShowReConnectWindowUICo()
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("StopShowReConnectWindowUICo");

        // The flag is cleared here because stopping the coroutine mid-wait skips its own reset. A
        // flag left at true would make every later ShowReConnectWindowUICo exit at its first
        // check.
        ingWaitShowReConnectWindowUICo = false;
        StopCoroutine("ShowReConnectWindowUICo");
        StopCoroutine("SetTimerCo");
    }

    IEnumerator ShowReConnectWindowUICo()
    {
        TG.LogCallStack(2, "ShowReConnectWindowUI");

        // A second request while one is already waiting only cancels the pending timer and exits.
        // The first coroutine still shows the window when its wait ends.
        if (ingWaitShowReConnectWindowUICo)
        {
            // 이미 진행중.
            if (GHGlobal.ShowDebugLog) Debug.Log("return ingWaitShowReConnectWindowUICo ingWaitShowReConnectWindowUICo");
            StopCoroutine("SetTimerCo");
            yield break;
        }
        ingWaitShowReConnectWindowUICo = true;

        // Polls once per second on unscaled time. Example: enableReconnectWindowTime 30.0 at
        // realtime 27.4 gives checks near 28.4, 29.4 and 30.4, after which the window is shown.
        while (enableReconnectWindowTime > Time.realtimeSinceStartup)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("enableReconnectWindowTime > Time.realtimeSinceStartup::{0}, {1}", enableReconnectWindowTime, Time.realtimeSinceStartup));
            yield return new WaitForSeconds(1f);
        }

        // Cleared before the window is shown so a later disconnect can start a fresh wait.
        ingWaitShowReConnectWindowUICo = false;
        // 다시 로그인부터.
        ResetNextEnableTimeStartConnectHspAndGoblinHunterServer();
        ShowGlobalUI(GlobalUIType.ReConneWindow);
    }
    #endregion


    #region 레이드 :: 길드 기부 하기
    /// <summary>
    /// Sends the gold amount to donate. The reply is expected under
    /// CGNETMESSAGE_RESULT_GUILD_POINT_DONATION and is handed to cb.
    /// </summary>
    internal void RequestGuildDonate(int donateGold, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_GUILD_POINT_DONATION msg = new Server.MsgStruct.SMESSAGE_REQUEST_GUILD_POINT_DONATION();
        msg.nGold = donateGold;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_POINT_DONATION, cb, true, true);
    }
	#endregion

	#region 채팅
    internal void DisconnectChattingServer()
    {
        // Only the socket is closed. chatServeriPEndPoint is kept, so the next
        // OnResultEnterChannel still compares against the old address.
        SocketClose(publicChatSocket.socket);
    }

    internal void DisconnectGuildChattingServer()
    {
        SocketClose(guildChatSocket.socket);
    }

    internal void ConnectGuildChat()
    {
        // The guild chat address is requested only for a user with a guild (eidGuild nonzero and
        // nState 1) whose guild chat socket is not connected, so repeated calls while connected
        // send nothing.
        if (GuildManager.instance.UserGuildInfo != null && GuildManager.instance.UserGuildInfo.eidGuild != 0 && GuildManager.instance.UserGuildInfo.nState == 1 && !SocketConnected(guildChatSocket.socket))
            RequestGuildChatServerAddress();
    }

    internal void FindCrusaderMatchPlayer(bool useCrystal, MatchGameType matchType, Definition.Protocol protocol, CallBackFn cb, bool isrefind = false)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT msg = new Server.MsgStruct.SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT();

        // isRefind is sent as 1 or 0. The caller chooses which result protocol cb waits for.
        if (isrefind)
            msg.isRefind = 1;
        else
            msg.isRefind = 0;

        SendToServer(msg, protocol, cb,true, true);
        return;
    }

    public void SendUseEXPItemRequest(long itemID, long itemUID, DateTime expiredTime, CallBackFn cb)
    {
        Server.MsgStruct.SMESSAGE_REQUEST_USE_ITEM_INVEN msg = new Server.MsgStruct.SMESSAGE_REQUEST_USE_ITEM_INVEN();

        // The item is identified by eidItem = itemUID, with cidItem 0. The expiry is converted
        // with TG.GetSystemTimeFromDateTime.
        msg.cidItem = 0;
        msg.eidItem = itemUID;

        msg.timeExpiredTime = TG.GetSystemTimeFromDateTime( expiredTime );
        msg.nExp = 0; // 클라이언트 지정
        msg.nLev = 0; // 클라이언트 지정

        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_USE_ITEM_INVEN, cb, true, true);
    }

    //유저가 채팅서버에 메세지를 보낼 때
    void SendToChatServer(Server.MsgStruct.SMESSAGE_HEAD msgToSend, ChannelTypeEnum chatModeEnum = ChannelTypeEnum.Normal)
    {
        // Guild-mode messages are dropped without notice when the user has guild info whose state
        // is not GUILD_STATE_CREATER. With null guild info they are still sent.
        if (chatModeEnum == ChannelTypeEnum.Guild && GuildManager.instance.UserGuildInfo != null && GuildManager.instance.UserGuildInfo.nState != GUILD.GUILD_STATE_TYPE.GUILD_STATE_CREATER)
        {
            return;
        }

        // Normal mode uses the public socket, and every other mode uses the guild socket. No reply
        // is awaited.
        SendToChatServer(msgToSend, false, chatModeEnum == ChannelTypeEnum.Normal ? publicChatSocket : guildChatSocket);
    }

    /// <summary>
    /// Sends on the given socket only if it is connected. Each failure path (not connected, a Send
    /// exception, or a SocketException from the connection check) ends in OnDisconnectedChat(null),
    /// so the caller never sees an error.
    /// </summary>
    void SendToChatServer(Server.MsgStruct.SMESSAGE_HEAD msgToSend, bool waitResult, SocketClient clientSocket)
    {
        try
        {
            bool t = SocketConnected(clientSocket.socket);

            if (t)
            {
                byte[] btSend = msgToSend.ToByte();
                if (GHGlobal.ShowServerLog)
                {
                    Debug.LogWarning(string.Format("Chat SendTo : {0}", msgToSend.cmdCommand));
                }

                try
                {
                    // This inner catch takes any exception from Send and handles it as a chat
                    // disconnect.
                    clientSocket.Send(btSend);
                }
                catch (Exception e)
                {
                    AddLog(e.Message);
                    OnDisconnectedChat(null);
                }
            }
            else
            {
                OnDisconnectedChat(null);
            }
        }
        catch (SocketException e)
        {
            Debug.LogError(e.Message);
            OnDisconnectedChat(null);
        }
    }
    // 채팅 서버에 메세지를 보내기 전에 채팅 서버에 연결
    void ReadyToConnectChatServerStart()
    {
        if (GHGlobal.ShowDebugLog) print(TG.FnName());
        // BeginConnect reads chatServeriPEndPoint, so it must already be set. OnResultEnterChannel
        // stores it before queuing this method.
        publicChatSocket.BeginConnect(chatServeriPEndPoint, SimpleSocket.SocketDestinatiion.publicChatServer);
    }
    // 채팅 서버에 메세지를 보내기 전에 채팅 서버에 연결
    void ReadyToConnectGuildChatServerStart()
    {
        if (GHGlobal.ShowDebugLog) print(TG.FnName());
        // Reads guildChatServeriPEndPoint, which OnResultEnterChannel stores before queuing this
        // method.
        guildChatSocket.BeginConnect(guildChatServeriPEndPoint, SimpleSocket.SocketDestinatiion.GuildChatServer);
    }

    /// <summary>
    /// The room entry is queued onto the main-thread list rather than sent from this connect
    /// callback.
    /// </summary>
    void OnConnectChatServer(SocketAsyncEventArgs ar, SimpleSocket.ConnectState connectState)
    {
        // 채팅하기 버튼을 눌렀었다.
        GHGlobal.instance.mainThreadExcuteFn.Add(EnterChatRoom);
    }

    void OnConnectGuildChatServer(SocketAsyncEventArgs ar, SimpleSocket.ConnectState connectState)
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("길드 채팅 서버에 연결 되었음.");
        // 채팅하기 버튼을 눌렀었다.
        GHGlobal.instance.mainThreadExcuteFn.Add(EnterGuildChatRoom);
    }

    static int GetPreviousChatChannel()
    {
        // Returns the last public channel saved by OnResultEnterChannel, or 0 when nothing has
        // been saved yet.
        int channelNumber = PlayerPrefs.GetInt(Keys.PreviousChatChannel, 0);
        return channelNumber;
    }

	// 채팅 서버 연결 시도
	public void FindChatRoomAndConnectGuildChatServer()
    {
        // Nothing happens when chatting is turned off in GHGlobal.
        if (!GHGlobal.instance.useChatting)
            return;
        // 채팅 서버 접속 시도. #client 에서 이 함수 실행 시 주의하라.
        if (!SocketConnected(publicChatSocket.socket))
        {
            // Public chat comes first: the guild address is requested only when the public socket
            // is already connected. Starting from two closed sockets therefore takes two calls.
            RequestChatServerAddress();
        }
        else if (!SocketConnected(guildChatSocket.socket))
        {
            RequestGuildChatServerAddress();
        }
    }

    // 채팅 서버 연결 시도
    void RequestChatServerAddress()
    {
        Server.MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL();
        int previousChannelNumberOrIfNotPreviousTryLobby = GetPreviousChatChannel();
        // A saved number at or above StartGuildChannel is replaced with 0, so this public request
        // never asks for a guild-range channel.
        if( previousChannelNumberOrIfNotPreviousTryLobby >= StartGuildChannel )
            previousChannelNumberOrIfNotPreviousTryLobby = 0;
        msgToSend.iChannel = previousChannelNumberOrIfNotPreviousTryLobby;
        // Sent to the game server with NULL_REQUEST and no callback.
        SendToServer(msgToSend, Definition.Protocol.NULL_REQUEST, null, false, true);
    }
    // 채팅 서버 연결 시도
    void RequestGuildChatServerAddress()
    {
        // Only users whose guild state is GUILD_STATE_CREATER get a guild chat address.
        if (GuildManager.instance.UserGuildInfo == null || GuildManager.instance.UserGuildInfo.nState != GUILD.GUILD_STATE_TYPE.GUILD_STATE_CREATER)
            return;

        Server.MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL();

        msgToSend.iChannel = gHGlobal.GetGuildChannelRoomNumber();

        SendToServer(msgToSend, Definition.Protocol.NULL_REQUEST, null, false, true);
    }
    /// <summary>
    /// Uses the same guard and room number as RequestGuildChatServerAddress, but sends the enter
    /// request over the guild chat socket instead of the game server.
    /// </summary>
    void EnterGuildChatRoom()
    {
        if (GuildManager.instance.UserGuildInfo == null || GuildManager.instance.UserGuildInfo.nState != GUILD.GUILD_STATE_TYPE.GUILD_STATE_CREATER)
            return;

        Server.MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL();

        msgToSend.iChannel = gHGlobal.GetGuildChannelRoomNumber();

        if (GHGlobal.ShowDebugLog) Debug.LogWarning(string.Format("[길드] {0} 채널로 입장시도", msgToSend.iChannel));

        SendToChatServer(msgToSend, ChannelTypeEnum.Guild);
    }

    // 채팅 서버 접속이 완료 된 후 <일반>
    void EnterChatRoom()
    {
        Server.MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ENTER_CHANNEL();

        // Unlike RequestChatServerAddress, the saved number is not clamped here.
        // OnResultEnterChannel saves only non-guild channels, though.
        int previousChannelNumberOrIfNotPreviousTryLobby = GetPreviousChatChannel();
        msgToSend.iChannel = previousChannelNumberOrIfNotPreviousTryLobby;

        if (GHGlobal.ShowDebugLog) Debug.LogWarning(string.Format("{0} 채널로 입장시도", msgToSend.iChannel));

        SendToChatServer(msgToSend, ChannelTypeEnum.Normal);
    }

    /// <summary>
    /// Coroutine that handles the enter-channel reply. It saves public channels, resolves the
    /// returned hostname on CHAT_SERVER_PORT, and then either reuses the connected socket or
    /// switches to the new endpoint and reconnects.
    /// </summary>
    IEnumerator OnResultEnterChannel(byte[] receiveByte)
    {
        Server.MsgStruct.SMESSAGE_RESULT_ENTER_CHANNEL resultMsg = new Server.MsgStruct.SMESSAGE_RESULT_ENTER_CHANNEL(receiveByte);

        bool isGuildChannel = ChattingUI.GetChatType(resultMsg.iChannel) == ChannelTypeEnum.Guild;

        if (!isGuildChannel)
        {
            // Guild channels are not saved, so GetPreviousChatChannel keeps returning the public
            // channel.
            PlayerPrefs.SetInt(Keys.PreviousChatChannel, resultMsg.iChannel);
        }

        // 주소를 구하고
        IPEndPoint callBackIPEndPoint = null;
        StartCoroutine(AsyncGetIpEndPoint(resultMsg.hostname, CHAT_SERVER_PORT, delegate (IPEndPoint iPEndPoint)
        {
            callBackIPEndPoint = iPEndPoint;
            return;
        }));

        // Resumes only after the resolution callback has delivered a non-null endpoint, checking
        // once per frame.
        while (callBackIPEndPoint == null)
        {
            yield return null;
        }

        IPEndPoint newEndPoint = callBackIPEndPoint;
        // Each channel type keeps its own stored endpoint and socket.
        IPEndPoint existEndPoint = isGuildChannel ? guildChatServeriPEndPoint : chatServeriPEndPoint;

        // 서버 주소를 비교하자.
        if (existEndPoint != null && existEndPoint.Address.ToString() == newEndPoint.Address.ToString())
        {
            // 서버가 같다면,
            if (SocketConnected(isGuildChannel ? guildChatSocket.socket : publicChatSocket.socket))
            {
                // Same address and a connected socket: no reconnect, only a room entry request
                // over the existing socket. Only the address text is compared, not the port.
                if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("채팅 방에 진입시도 ( %{0} )", resultMsg.iChannel)); // 방에 진입
                this.gHGlobal.mainThreadExcuteFn.Add(delegate ()
                {
                    if (isGuildChannel)
                        EnterGuildChatRoom();
                    else
                        EnterChatRoom();
                });
                yield break;
            }
        }


        // 같지 않다면,
        if (isGuildChannel)
        {
            // Stored before the connect is queued, because ReadyToConnect...Start reads this
            // field.
            guildChatServeriPEndPoint = newEndPoint;
        }
        else
        {
            chatServeriPEndPoint = newEndPoint;
        }

        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("채팅 서버에 연결 시도 {0}, {1}", resultMsg.hostname, isGuildChannel));

        if (isGuildChannel)
        {
            if (GHGlobal.ShowDebugLog) Debug.LogWarning("OnResultEnterChannel ReadyToConnectGuildChatServerStart");
            this.gHGlobal.mainThreadExcuteNetworkFn.Add(ReadyToConnectGuildChatServerStart);
        }
        else
        {
            this.gHGlobal.mainThreadExcuteNetworkFn.Add(ReadyToConnectChatServerStart);
        }
    }

    /// <summary>
    /// Does nothing for null. Shutdown and Close each sit in their own empty catch, so an already
    /// closed or disconnected socket causes no exception, and Close is still tried when Shutdown
    /// fails.
    /// </summary>
    public static void SocketClose(Socket s)
    {
        if (s != null)
        {
            try {
                s.Shutdown(SocketShutdown.Both); 
            } catch { }
            try {
                s.Close();
            } catch { }
        }
    }

    void OnReceiveMainThreadChatServer(SocketAsyncEventArgs ar, byte[] rByte)
    {
        // These two wrappers only fix the channel type passed to the shared handler.
        OnReceiveMainThreadChatOrGuildChatServer(ar, ref rByte, ChannelTypeEnum.Normal);
    }
    void OnReceiveMainThreadGuildChatServer(SocketAsyncEventArgs ar, byte[] rByte)
    {
        OnReceiveMainThreadChatOrGuildChatServer(ar, ref rByte, ChannelTypeEnum.Guild);
    }

    void OnReceiveMainThreadChatOrGuildChatServer(SocketAsyncEventArgs ar, ref byte[] byteData, ChannelTypeEnum chatMode)
    {
        // The socket that delivered this packet. It is closed if the channel entry failed.
        Socket handler = ((SocketMessage)ar.UserToken).socket;

        // The protocol id is the Int16 that follows the first SOCKET_SIZEOF bytes, read in machine
        // byte order by BitConverter.
        Definition.Protocol _protocol = (Definition.Protocol)BitConverter.ToInt16(byteData, SOCKET_SIZEOF);
        if(GHGlobal.ShowDebugLog) if(_protocol != Definition.Protocol.NULL_REQUEST) Debug.LogWarning(string.Format("{1} OnReceive Chat Server :: {0}", _protocol, chatMode));

        if (gHGlobal == null)
        {
            Debug.LogError("gHGlobal == null");
        }

        // Settles a pending request using the first entry the collection enumerates. A key of 0
        // skips this step. The callback gets the whole packet and its entry is removed. Example:
        // entries 5 and 7 pending. The first reply runs 5 and also reaches the switch, because 7
        // remains. The second reply runs 7, empties the set, removes the protocol key and returns
        // before the switch.
        if (resultTrigger.ContainsKey(_protocol))
        {
            int fromMessageIndex = 0;
            foreach (KeyValuePair<int, TriggerParam> item in resultTrigger[_protocol])
            {
                fromMessageIndex = item.Key;
                break;
            }
            if (fromMessageIndex != 0 )
            {
                if (!resultTrigger[_protocol].ContainsKey(fromMessageIndex))
                    Debug.Log(string.Format("{0}:{1}", _protocol, fromMessageIndex));

                if (resultTrigger[_protocol][fromMessageIndex] != null
                    && resultTrigger[_protocol][fromMessageIndex].callBackFn != null)
                {
                    resultTrigger[_protocol][fromMessageIndex].callBackFn(byteData);
                }

                resultTrigger[_protocol].Remove(fromMessageIndex);

                if (resultTrigger[_protocol].Count == 0)
                {
                    resultTrigger.Remove(_protocol);
                    return;
                }
            }
        }

        switch (_protocol)
        {
            #region 응답
            case Definition.Protocol.CGNETMESSAGE_RESULT_ERROR:
                ShowErrorMsg(byteData);
                break;
            case Definition.Protocol.CGNETMESSAGE_RESULT_ERROR_RESEND:
                ShowErrorMsg_Resend(byteData);
                break;

			case Definition.Protocol.CGNETMESSAGE_REQUEST_SEND_CHAT_MSG:
				Server.MsgStruct.SEMSSAGE_REQUEST_SEND_CHAT_MSG broadCastMsg = new Server.MsgStruct.SEMSSAGE_REQUEST_SEND_CHAT_MSG(byteData);

				// 일단 채팅 맨 앞에 공백 하나를 지우더라. 이 수정을 바로 원하는건가? 서버측을 고려하면?
				broadCastMsg.chatMsg = string.Format("{0} ", broadCastMsg.chatMsg);

				// Delivered at once only when ChattingUI exists and is active. Otherwise the
				// message is buffered until the UI is ready.
				if (ChattingUI.instance && ChattingUI.instance.gameObject.activeInHierarchy)
				{
					OnReceiveChatMessage(chatMode, broadCastMsg);
				}
				else
                {
                    if (GHGlobal.ShowDebugLog) Debug.LogWarning("ChattingUI.instance == null");
                    StartCoroutine(DelayedOnReceiveChatMessage(chatMode, broadCastMsg));
				}
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_CHANNEL_INFO:
                Server.MsgStruct.SMESSAGE_RESULT_ENTER_CHANNEL_INFO broadEnterChannel = new Server.MsgStruct.SMESSAGE_RESULT_ENTER_CHANNEL_INFO(byteData);
                // The delivering socket is passed so a failed entry closes that exact connection.
                OnResultEnterChannelInfo(broadEnterChannel, handler);
                break;
            // Heartbeats need no handling.
            case Definition.Protocol.CGNETMESSAGE_HEART_BEAT_TO_CLIENT:
                break;
            #endregion

            default:

                break;
        }
    }

    /// <summary>
    /// Every call appends its message, but only the first call waits: later ones see waitCoroutine
    /// and return. When ChattingUI exists, is active and has set its prefabs, the whole buffer is
    /// delivered in arrival order.
    /// </summary>
    IEnumerator DelayedOnReceiveChatMessage(ChannelTypeEnum chatMode, Server.MsgStruct.SEMSSAGE_REQUEST_SEND_CHAT_MSG chatMessage)
    {
        tempMsgList.Add(new TempMsgType(chatMode, chatMessage));
        if(waitCoroutine)
        {
            yield break;
        }
        while (ChattingUI.instance == null || !ChattingUI.instance.gameObject.activeInHierarchy || !ChattingUI.instance.GetIsSettingPrefabs())
        {
            // Set inside the loop, so when the UI is already ready no wait happens and the flag
            // stays false.
            waitCoroutine = true;
            yield return null;
        }

        for (int i = 0; i < tempMsgList.Count; ++i)
        {
            OnReceiveChatMessage(tempMsgList[i].chatMode, tempMsgList[i].chatMessage);
        }

        if(GHGlobal.ShowDebugLog)
        {
            StringBuilder tI = new StringBuilder();
            for (int i = 0; i < tempMsgList.Count; ++i)
            {
                tI.AppendLine(tempMsgList[i].chatMessage.chatMsg);
            }
            MonoBehaviour.print(string.Format("Msg Line : {0}\n{1}", tempMsgList.Count, tI.ToString()));
        }

        // The buffer is cleared and the flag reset only after every buffered message has been
        // handed to the UI.
        tempMsgList.Clear();
        waitCoroutine = false;
    }

    /// <summary>
    /// Routes by msgType. Type 1 is a channel notice and type 3 a guild notice, which is shown only
    /// for the guild connection. Type 2 shows a fixed text in the Normal channel, and type 10 is
    /// always shown as a party play alarm. Any other type is ordinary chat passed through
    /// GHGlobal.GetCleanString. Types 1 and ordinary chat are shown only when the matching use flag
    /// is 1. ChattingUI.instance must be non-null.
    /// </summary>
    static void OnReceiveChatMessage(ChannelTypeEnum chatMode, Server.MsgStruct.SEMSSAGE_REQUEST_SEND_CHAT_MSG chatMessage)
    {
        if (chatMessage.msgType == 1)
        {
            if ((chatMode == ChannelTypeEnum.Guild && ChattingUI.useGuildChatting == 1) || (chatMode == ChannelTypeEnum.Normal && ChattingUI.useNormalChatting == 1))
                ChattingUI.instance.OnReceiveChatMessage(chatMessage.chatMsg, Server.MessageType.ChannelNotice, chatMode);
        }
        else if (chatMessage.msgType == 2)
        {
            ChattingUI.instance.OnReceiveChatMessage("당신은블락되어서 메세지전송이 되지 않습니다.", ChannelTypeEnum.Normal);
        }
        else if (chatMessage.msgType == 3)
        {
            if (chatMode == ChannelTypeEnum.Guild)
                ChattingUI.instance.OnReceiveChatMessage(chatMessage.chatMsg, Server.MessageType.GuildNotice, chatMode);
        }
        else if (chatMessage.msgType == 10)
        {
            ChattingUI.instance.OnReceiveChatMessage(chatMessage.chatMsg, Server.MessageType.PartyPlayAlarm, chatMode);
        }
        else
        {
            if ((chatMode == ChannelTypeEnum.Guild && ChattingUI.useGuildChatting == 1) || (chatMode == ChannelTypeEnum.Normal && ChattingUI.useNormalChatting == 1))
                ChattingUI.instance.OnReceiveChatMessage(GHGlobal.GetCleanString(chatMessage.chatMsg), chatMode);
        }
    }

    void OnResultEnterChannelInfo(Server.MsgStruct.SMESSAGE_RESULT_ENTER_CHANNEL_INFO resultData, Socket m_chatServerSocket)
    {
        Debug.LogWarning("OnResultEnterChannelInfo");
        // An nResult of 0 means entry failed, and the socket that carried this reply is closed.
        if (resultData.nResult == 0)
        {
            Debug.LogWarning(string.Format("채팅방 입장에 실패했습니다. {0}, {1}, {2}", resultData.iChannel, resultData.idRequest, resultData.nResult));
            SocketClose(m_chatServerSocket);
            return;
        }

        if (ChattingUI.instance)
        {
            ChattingUI.instance.OnChangeChatRoom(resultData.iChannel);
        }
        else
        {
            // Without a ChattingUI yet, the room change is applied when one appears.
            StartCoroutine(DelayedChattringUIEnterChannelInfoRefresh(resultData));
        }
    }

    IEnumerator DelayedChattringUIEnterChannelInfoRefresh(Server.MsgStruct.SMESSAGE_RESULT_ENTER_CHANNEL_INFO resultData)
    {
        Debug.LogWarning("DelayedChattringUIEnterChannelInfoRefresh Start");
        // Waits only for the instance to exist, not for it to be active.
        while (ChattingUI.instance == null)
        {
            yield return null;
        }
        Debug.LogWarning("DelayedChattringUIEnterChannelInfoRefresh End");

        ChattingUI.instance.OnChangeChatRoom(resultData.iChannel, false);
    }

    #endregion


    #region 레이드 매칭 서버 및 게임서버 재연결과 관련된 로직
    public string BattleServerIP
    {
        get
        {
            return battleServerIP;
        }
        // Every assignment starts a new connection attempt, even when the value is unchanged.
        set
        {
            battleServerIP = value;

            ConnectMatchingServer();
        }
    }

    void ConnectMatchingServer()
    {
        Debug.LogWarning("TryConnect Matching Server");
        StartCoroutine(ConnectMatchingServerCo());
    }

    /// <summary>
    /// Records the attempt time and closes and replaces the previous matching socket with one wired
    /// to this class's callbacks. It then resolves BattleServerIP on battleServerPort and starts
    /// the connect.
    /// </summary>
    IEnumerator ConnectMatchingServerCo()
    {
        lastTryConnectTime = System.DateTime.Now;

        if (ServerMessage.instance.toBattleServerSocket != null)
            ServerMessage.instance.toBattleServerSocket.Close();

        ServerMessage.instance.toBattleServerSocket = new SocketClient(
            OnConnectComplete
            , OnDisconnectedToMatching
            , ServerMessage.instance.OnReceiveMatchingServer
            , AddLog);

        IPEndPoint callBackIPEndPoint = null;

        // Waits for the resolution coroutine to finish. The loop below also covers a callback that
        // has not delivered an endpoint yet.
        yield return StartCoroutine(AsyncGetIpEndPoint(BattleServerIP, battleServerPort, delegate (IPEndPoint iPEndPoint)
        {
            callBackIPEndPoint = iPEndPoint;
            return;
        }));

        while (callBackIPEndPoint == null)
        {
            yield return null;
        }

        ServerMessage.instance.toBattleServerSocket.BeginConnect(callBackIPEndPoint);
    }

    /// <summary>
    /// A failed connect state is only logged. On success the enter-battle message is sent on the
    /// main thread through the connected socket.
    /// </summary>
    void OnConnectComplete(SocketAsyncEventArgs ar, SimpleSocket.ConnectState connectState)
    {
        if (connectState != SimpleSocket.ConnectState.Connected)
        {
            string errMessage = string.Format("ConnectFail\n{0}", connectState);
            AddLog(errMessage);
            return;
        }
        else
        {
            Debug.Log("Complete Connect 서버 연결 성공");
            Socket handler = ((SocketMessage)ar.UserToken).socket;

            GHGlobal.instance.mainThreadExcuteFn.Add(delegate ()
            {
                Server.MsgStruct.SMESSAGE_REQUEST_NET_ENTER_BATTLE buf = new Server.MsgStruct.SMESSAGE_REQUEST_NET_ENTER_BATTLE();
                Debug.Log(string.Format("Send : {0}", buf.ToString()));
                try
                {
                    handler.Send(buf.ToByte());
                }
                catch (ObjectDisposedException)
                {
                    // The socket was disposed before the queued send ran, for example because a
                    // newer attempt replaced it, so a fresh connection is started.
                    ConnectMatchingServer();
                }
            });
        }
    }

    /// <summary>
    /// Acts only when an unfinished room exists. The game server is reconnected first, and the
    /// matching server only after the game server is connected.
    /// </summary>
    void ReConnectMatchingServer()
    {
        if (PartyPlayManager.instance.RoomInfo != null)
        {
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("== 끝나지 않은 게임정보가 있음, 게임 재연결 로직 시작 : {0}", PartyPlayManager.instance.RoomInfo.roomEid));

            if (!SocketConnected(gameServerSocket))
            {
                if (GHGlobal.ShowDebugLog) Debug.Log("== 게임서버 연결 끊어져 있음, 게임서버부터 접속해야함.");
                StartConnectHspAndGoblinHunterServer(false, false);
            }
            else if (!SocketConnected(toBattleServerSocket.socket))
            {
                if (GHGlobal.ShowDebugLog) Debug.Log("== 게임서버 연결 되어 있음, 매칭서버 연결안되어 있음. 매칭서버 접속해야함.");
                ConnectMatchingServer();
            }
            else
            {
                if (GHGlobal.ShowDebugLog) Debug.Log("== 게임서버 연결 되어 있음, 매칭서버 연결되어 있음. 아무것도 하지말자");
            }
        }
    }

    void OnDisconnectedToMatching(SocketAsyncEventArgs e)
    {
        Debug.Log("매칭서버 연결 끊어짐");

        // The dev option turns off automatic reconnection entirely.
        if (GHGlobal.DevOption[DevOptionType.DisableAutoReconnectingMatchingServer])
        {
            return;
        }

        TimeSpan lastConnectTimeSpan = DateTime.Now - lastTryConnectTime;

        if (e != null)
            AddLog(string.Format("OnDisconnected : {0} 매칭 서버에 다시 연결하자. {1}", e.SocketError, lastConnectTimeSpan));

        // Delegates built from the same method on the same object compare equal, so repeated
        // disconnect events queue at most one pending reconnect.
        if (!GHGlobal.instance.mainThreadExcuteFn.Contains(ReConnectMatchingServerDelegate))
        {
            GHGlobal.instance.mainThreadExcuteFn.Add(ReConnectMatchingServerDelegate);
        }
    }

    private void ReConnectMatchingServerDelegate()
    {
        if(GHGlobal.ShowDebugLog) Debug.LogWarning("=== ReConnectMatchingServerDelegate");
        ReConnectMatchingServer();
    }

    void RequestStageInfo()
    {
        Debug.Log("RequestStageInfo");
        // The stage info request carries the current commandIndex, which is incremented after
        // sending.
        instance.SendStageEvent(0, Attackable.Kind.NoBlockEvent, RealTimeBlockType.NoBlock, RealTimeObjectEventType.RequestStagePlayInfo, null, PartyPlayManager.instance.commandIndex);
        PartyPlayManager.instance.commandIndex++;

        // Restarting the fallback means only the latest request's five-second deadline counts.
        StopCoroutine("RestoreGameSignInvoke");
        StartCoroutine("RestoreGameSignInvoke");

        Debug.LogWarning("todo: 결과 패킷 받기 전에는 게임 안되게 하자.  최대 5초간 기다리자.기다리고 있단걸 표시하자.");

        // Stays true until StartGame runs, either from the fallback or from another caller.
        waitRestoreGameSign = true;
    }

    IEnumerator RestoreGameSignInvoke()
    {
        // After five seconds StartGame runs even if no reply has arrived.
        yield return new WaitForSeconds(5);
        StartGame();
    }

    public void StartGame()
    {
        // Stopping the fallback first keeps StartGame from running a second time from it.
        StopCoroutine("RestoreGameSignInvoke");
        waitRestoreGameSign = false;

        ReSendWaitMessage();
    }

    #endregion
}
