/*
 * Runs the login-server side of the connection. When the async connect completes, it arms a
 * receive on the login socket and then sends either a client-version request or the login,
 * depending on whether CDN info has arrived. Received bytes are split into length-prefixed
 * messages in the socket's byteList, and each message is queued through GHGlobal's function lists.
 * A dispatcher then serves any pending resultTrigger callback and switches on the protocol code.
 * The code also turns host names into endpoints, shows a wait UI that times out, and shows update,
 * check and native popup windows.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System;
using System.Collections;

public partial class ServerMessage : MonoBehaviour
{
    /// <summary>
    /// Keeps the wait UI up until the socket matching serverConnectUIType reports connected, or
    /// until the time limit passes. A type with no matching case is never released by a connection
    /// and ends only on timeout.
    /// </summary>
    IEnumerator ServerConnectingUICo(ServerConnectUIType serverConnectUIType)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(string.Format("serverWaitBackground.SetActive(true); {0}, HspCbManager.LoginCB.loginSuccess {1}, {2}, {3}", serverConnectUIType, HspCbManager.LoginCB.loginSuccess, lastRequestType, SocketConnected(gameServerSocket)));
        }

        // 로그인 안한 상태라면 바로 재시도 
        if (!HspCbManager.LoginCB.loginSuccess)
        {
            // When the login step has not succeeded, the login is retried and the wait UI is never
            // shown, so there is nothing to hide on this path.
            instance.DelayHspLogin(false);
            yield break;
        }

        // Real time keeps counting when Time.timeScale is changed, so a paused game still times
        // out.
        float startTime = Time.realtimeSinceStartup;

        SetWaitUI(true);
        
        // A non-default type such as LoginServerConnectionWait uses LimitMessageResultWaitTime.
        // Only the enum's default value falls back to LimitServerConnectWaitTime.
        int waitTime = serverConnectUIType != default(ServerConnectUIType) ? LimitMessageResultWaitTime : LimitServerConnectWaitTime;
        bool wait = true;
        while (wait)
        {
            // The socket is checked only while this global flag is set. Otherwise the loop can end
            // only through the timeout below.
            if (GHGlobal.isConnectedWaitUIDisable)
            {
                switch (serverConnectUIType)
                {
                    case ServerConnectUIType.LoginServerConnectionWait:
                        if (SocketConnected(loginServerSocket))
                        {
                            wait = false;
                            // This break leaves only the switch. The loop still runs the timeout
                            // check and yields one more frame before the while condition ends it.
                            break;
                        }
                        break;

                    case ServerConnectUIType.GameServerConnectionWait:
                        if (SocketConnected(gameServerSocket))
                        {
                            wait = false;
                        }
                        break;
                }
            }
            // >>>: 타임아웃 시간 동안만 대기한다.
            float elapseTime = (Time.realtimeSinceStartup - startTime);

            // Either flag, waitForNicknameInit or resultInfiniteWait, turns off the timeout, so
            // the coroutine then waits with no limit.
            if (!waitForNicknameInit && !resultInfiniteWait && elapseTime > waitTime)
            {
                CashBuyWindow.waitForServerResult = false;
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log("ServerConnectingUICo::MessageRetryBtn");
                }

                // This break leaves the while loop, so the wait UI is still hidden at the end
                // after the reconnect has been started.
                AutoReconnectOrShowReconnectUI();
               break;
            }
           
            // <<<: 타임아웃 시간 동안만 대기한다.
            yield return null;
        }
        SetWaitUI(false);
    }

    /// <summary>
    /// Button handler that only logs the call stack in debug builds and starts the game-server auto
    /// connect.
    /// </summary>
    public void MessageRetryBtn()
    {
        if (GHGlobal.ShowDebugLog)
        {
            TG.LogCallStack(2, string.Format("MessageRetryBtn, waitForNicknameInit:{0}", waitForNicknameInit));
        }

        AutoConnectGameServer();
    }

    /// <summary>
    /// Completion handler for the async connect to the login server, which .NET may call on a
    /// worker thread. For that reason its follow-up work is queued to GHGlobal's lists and not run
    /// inline.
    /// </summary>
    void OnConnectLoginServer(object sender, SocketAsyncEventArgs e)
    {
        if (e.SocketError != SocketError.Success || (loginServerSocket != null && !loginServerSocket.Connected))
        {
            if (GHGlobal.ShowDebugLog)
            {
                Debug.LogWarning(string.Format("OnConnectLoginServer loginServerSocket.Connected == false :: loginServerSocket : {0}, loginServerSocket.Connected : {1}", loginServerSocket, loginServerSocket.Connected));
            }
            // A socket error or a socket that did not end up connected is routed to
            // OnDisconnectServer, and no receive is armed.
            GHGlobal.instance.mainThreadExcuteFn.Add(() => OnDisconnectServer());
            return;
        }

        InfiniteShowWaitingUI = false;
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("OnConnectLoginServer");
        }
        // The receive path adds to this same list from socket callbacks, so clearing old network
        // functions and adding DisableDisconnectServerCo are done under the list's lock.
        lock (gHGlobal.mainThreadExcuteNetworkFn)
        {
            this.DeleteNetworkFn();

            gHGlobal.mainThreadExcuteNetworkFn.Add(DisableDisconnectServerCo);
        }
        try
        {
            // When changeHostIP is set, RequestLoginServerLogin arms the receive after sending the
            // login. Arming it here as well would put two receives on one buffer.
            if (!changeHostIP)
            {
                SimpleSocket.SocketInfo si = SimpleSocket.GetSocketInfo(loginServerSocket, SimpleSocket.SocketDestinatiion.LoginServer);
                SocketAsyncEventArgs saeaReceiveArgs = new SocketAsyncEventArgs();
                saeaReceiveArgs.UserToken = new SocketMessage(loginServerSocket, null, ServerType.None, Definition.Protocol.NULL_REQUEST, null);
                saeaReceiveArgs.SetBuffer(si.receiveBuffer, 0, si.receiveBuffer.Length);
                saeaReceiveArgs.Completed += new EventHandler<SocketAsyncEventArgs>(OnReceiveLogin);

                // ReceiveAsync returns false when it completed at once, and then no Completed
                // event is raised, so the handler is called directly.
                if (!loginServerSocket.ReceiveAsync(saeaReceiveArgs))
                    OnReceiveLogin(loginServerSocket, saeaReceiveArgs);
            }
        }
        catch
        {
            // An exception while arming the receive ends the connection the same way as a failed
            // connect, and no request is sent.
            GHGlobal.instance.mainThreadExcuteFn.Add(() => OnDisconnectServer());
            return;
        }
        // On the first connect the client-version info is requested; its result sets
        // cdnAddressDownComplete and then leads to the login. Later connects go straight to login
        // or check-in.
        if (gHGlobal.cdnAddressDownComplete == false)
        {
            gHGlobal.mainThreadExcuteFn.Add(DoRequestCdnInfo);
        }
        else
        {
            gHGlobal.mainThreadExcuteFn.Add(DoRequestLoginServerLoginOrPreviousGameServerCheckin);
        }
    }

    /// <summary>
    /// Builds the client-version request and sends it on the login socket.
    /// </summary>
    private void DoRequestCdnInfo()
    {
        GHGlobal.SetGuiText("Request Cdn Info");
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("DoRequestCdnInfo");
        }

        Server.MsgStruct.SMESSAGE_REQUEST_CLIENT_VERSION_INFO msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_CLIENT_VERSION_INFO();
        msgToSend.iClientVersion = this.iVersion;
        // If UserDeviceUID is not a number, TryParse leaves qSNO at 0.
        ulong.TryParse(GHGlobal.UserDeviceUID, out msgToSend.qSNO);
        msgToSend.bNewUser = ServerMessage.NewUser;
        msgToSend.iOSType = 1;
        msgToSend.strIdentifier = GHGlobal.GetAppInfo("bundleIdentifier");
        SendToServer(msgToSend, Definition.Protocol.NULL_REQUEST, null, true, loginServerSocket);
    }

    /// <summary>
    /// Polls once per frame until GHGlobal exists and CDN info is marked done. If both already
    /// hold, it continues at once without yielding.
    /// </summary>
    IEnumerator WaitForCdnDownLoadComplete()
    {
        while (GHGlobal.instance == null || GHGlobal.instance.cdnAddressDownComplete == false)
        {
            yield return null;
        }
        DoRequestLoginServerLoginOrPreviousGameServerCheckin();
    }
    /// <summary>
    /// Picks the next step from gameServeriPEndPoint: with no game-server endpoint known it logs in
    /// through the login server, otherwise it queues a reconnect to that stored endpoint.
    /// </summary>
    public void DoRequestLoginServerLoginOrPreviousGameServerCheckin()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("DoRequestLoginServerLoginOrPreviousGameServerCheckin");
        }

        if (gameServeriPEndPoint == null)
        {
            this.StartCoroutine(RequestLoginServerLogin());
        }
        else
        {
            gHGlobal.mainThreadExcuteNetworkFn.Add(ReadyToConnectGameServerWidhEndPointStart);
        }
    }
    /// <summary>
    /// Waits until asset bundles and the country code are ready, then builds the UID login message
    /// and sends it on the login socket.
    /// </summary>
    IEnumerator RequestLoginServerLogin()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("RequestLoginServerLogin");
        }

        while (BundleManager.LoadComplete == false)
        {
            yield return null;
        }
        while (GHGlobal.contryCodeInitComplete == false)
        {
            yield return null;
        }

        Server.DeviceType deviceType = Server.DeviceType.IOS;
        int savedBundleVersionCode = PlayerPrefs.GetInt(Keys.Key_BundleVersionCode, 0);
        this.currentBundleVersionCode = GetBundleVersionCode();
        deviceType = Server.DeviceType.Android;
        m_LOGIN_ID.strID = GHGlobal.UserDeviceUID;
        // A stored bundle version code that differs from the current one marks device info for
        // update. This method does not write the new code back to PlayerPrefs.
        if (savedBundleVersionCode != this.currentBundleVersionCode)
        {
            Debug.Log(string.Format("savedBundleVersionCode :{0}, currentBundleVersionCode : {1}", savedBundleVersionCode, this.currentBundleVersionCode));
            this.needUpdateDeviceInfo = true;
        }

        Server.MsgStruct.SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID msgToSend = new Server.MsgStruct.SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID();
        // Two different identifiers are used here: the login id takes UserDeviceUID and the device
        // field takes MachineDeviceUID.
        msgToSend.szDeviceUID = GHGlobal.MachineDeviceUID;
        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(msgToSend.szDeviceUID);
        }

        msgToSend.iLoginType = (int)Server.LoginType.UID;
        msgToSend.iIDPType = (int)ServerMessage.instance.GetLastLoginType();
        msgToSend.szAuthTicket = GHGlobal.AuthTicket;
        msgToSend.idLogin = this.m_LOGIN_ID;
        msgToSend.iVersion = this.iVersion;
        msgToSend.iOSType = (int)deviceType;
        msgToSend.iBundleVersionCode = this.currentBundleVersionCode;
        msgToSend.szDeviceModel = SystemInfo.deviceModel;
        msgToSend.szOperatingSystem = SystemInfo.operatingSystem;
        msgToSend.iLanguage = (int)CommonEnum.GetLanguage(Localization.LoadCurrentLanguage());
        msgToSend.iOSType = 1;
        msgToSend.szContryCode = GHGlobal.contryCode;
        GHGlobal.SetGuiText("Login Send Request");

        SendToServer(msgToSend, Definition.Protocol.NULL_REQUEST, null, false, loginServerSocket);
        // After a host change the receive is armed here, after the send, because
        // OnConnectLoginServer skipped it in that case.
        if (changeHostIP)
        {
            SimpleSocket.SocketInfo si = SimpleSocket.GetSocketInfo(loginServerSocket, SimpleSocket.SocketDestinatiion.LoginServer);
            SocketAsyncEventArgs saeaReceiveArgs = new SocketAsyncEventArgs();
            saeaReceiveArgs.UserToken = new SocketMessage(loginServerSocket, null, ServerType.None, Definition.Protocol.NULL_REQUEST, null);
            saeaReceiveArgs.SetBuffer(si.receiveBuffer, 0, si.receiveBuffer.Length);
            saeaReceiveArgs.Completed += new EventHandler<SocketAsyncEventArgs>(OnReceiveLogin);
            
            if (!loginServerSocket.ReceiveAsync(saeaReceiveArgs))
                OnReceiveLogin(loginServerSocket, saeaReceiveArgs);
        }
        yield return null;
    }

    void AlertMessage(string message)
    {
        this.StartCoroutine(AlertMessageCo(message));
    }

    /// <summary>
    /// Retries once a second until StageNoticeUI exists, so a message raised before that UI loads
    /// is shown later rather than dropped.
    /// </summary>
    IEnumerator AlertMessageCo(string message)
    {
        while (StageNoticeUI.instance == null)
        {
            yield return new WaitForSeconds(1.0f);
        }
        StageNoticeUI.instance.ShowMessage(message);
    }
    /// <summary>
    /// Both wrappers pass their own method as the re-arm handler, so a receive that completes at
    /// once keeps looping through the same path.
    /// </summary>
    void OnReceiveLogin(object sender, SocketAsyncEventArgs ar)
    {
        this.OnReceive(ar, this.onReceiveLoginCB, this.onDisconnectedLoginCB, OnReceiveLogin);
    }
    void OnReceiveGame(object sender, SocketAsyncEventArgs ar)
    {
        this.OnReceive(ar, this.onReceiveGameCB, this.onDisconnectedGameCB, OnReceiveGame);
    }

    /// <summary>
    /// Shared completion handler for login and game sockets. It checks the connection, hides the
    /// server wait UI, and for a receive hands the bytes to ProcessReceive before arming the next
    /// receive.
    /// </summary>
    void OnReceive(SocketAsyncEventArgs ar, System.Action<SocketAsyncEventArgs, byte[]> onReceiveB, System.Action<SocketAsyncEventArgs> onDisconnectedCB, System.Action<object, SocketAsyncEventArgs> onReceiveCB)
    {
        Socket socket = ((SocketMessage)ar.UserToken).socket;
        // A result of 0 from SimpleSocket.SocketConnected runs the disconnect callback first and
        // only then closes the socket.
        if (SimpleSocket.SocketConnected(socket) == 0)
        {
            onDisconnectedCB(ar);

            SocketClose(socket);
            return;
        }
        ServerWaitUI(false);

        switch (ar.LastOperation)
        {
            case SocketAsyncOperation.Receive:
                if (this.ProcessReceive(socket, ar, onReceiveB, onDisconnectedCB))
                {
                    // The same SocketAsyncEventArgs and buffer are re-armed only after the bytes
                    // have been copied into byteList. A false return means the disconnect callback
                    // has already run. A receive that completes at once raises no event, so it is
                    // handled here.
                    if (!socket.ReceiveAsync(ar))
                        onReceiveCB(socket, ar);
                }
                break;

            // Send completions need no follow-up here.
            case SocketAsyncOperation.Send:
                break;

            default:
                // Any other operation is treated as fatal: the socket is closed and then the
                // disconnect callback runs.
                Debug.LogError(string.Format("Invalid Operation : {0}", ar.LastOperation));
                SocketClose(socket);
                onDisconnectedCB(ar);
                break;
        }
    }

    /// <summary>
    /// Adds received bytes to the socket's byteList and cuts out every complete message. A message
    /// starts with a 4-byte size that counts the whole message, header included. It returns false
    /// once the disconnect callback has run.
    /// </summary>
    bool ProcessReceive(Socket socket, SocketAsyncEventArgs e, System.Action<SocketAsyncEventArgs, byte[]> onReceiveB, System.Action<SocketAsyncEventArgs> onDisconnectedCB)
    {
        int nRecevceSize = e.BytesTransferred;

        SimpleSocket.SocketInfo si = SimpleSocket.GetSocketInfo(socket, SimpleSocket.SocketDestinatiion.None);

        //5. 연결 종료 요청일 경우, OnDisconnected를 호출해줌
        if (si == null)
        {
            onDisconnectedCB(e);
            return false;
        }

        // Zero bytes transferred means the peer closed, and that case takes the else branch just
        // like a socket error.
        if (nRecevceSize > 0 && e.SocketError == SocketError.Success)
        {
            // The bytes are copied out because the receive buffer is reused by the next
            // ReceiveAsync.
            byte[] byteData = new byte[nRecevceSize];
            Array.Copy(si.receiveBuffer, byteData, nRecevceSize);

            si.byteList.AddRange(byteData);
            // The loop needs more than four bytes to start, so a buffer holding exactly four bytes
            // waits for more data.
            while (si.byteList.Count > sizeof(int))
            {
                bool cut = false;
                byte[] headerSizeByte = new byte[sizeof(int)];

                si.byteList.CopyTo(0, headerSizeByte, 0, sizeof(int));
                int bytePosition = 0;
                int firstMsgSize = 0;
                try
                {
                    // The uint is cast to int, so a size above int.MaxValue turns negative and is
                    // then rejected by the size check below.
                    firstMsgSize = (int)TG.ByteToUInt32(headerSizeByte, ref bytePosition);
                }
                catch (Exception e1)
                {
                    Debug.LogError(string.Format("Exception firstMsgSize = (int)TG.ByteToUInt32(headerSizeByte, ref bytePosition)::{0}", e1.Message));
                    onDisconnectedCB(e);
                    return false;
                }

                // A size below 4 cannot even cover its own header. It is treated as a broken
                // stream, and the connection is dropped.
                if (firstMsgSize < sizeof(int))
                {
                    Debug.LogError(string.Format("Invalid message size : {0}", firstMsgSize));
                    onDisconnectedCB(e);
                    return false;
                }

                // Example: with 10 bytes buffered and a header of 6, the first 6 bytes go out as
                // one message and 4 stay. Since 4 is not more than 4, the loop stops. With a
                // header of 12, cut stays false, and the loop waits for the next receive.
                if (firstMsgSize <= si.byteList.Count)
                {
                    // Each message gets its own array, because the queued lambda runs later while
                    // byteList is trimmed right away.
                    byte[] bodySizeByte = new byte[firstMsgSize];

                    si.byteList.CopyTo(0, bodySizeByte, 0, firstMsgSize);
                    try
                    {
                        cut = true;
                        // Receives run off the main thread, so adding to this shared list is done
                        // under its lock.
                        lock (GHGlobal.instance.mainThreadExcuteNetworkFn) GHGlobal.instance.mainThreadExcuteNetworkFn.Add(() => onReceiveB(e, bodySizeByte));
                    }
                    catch (Exception ex)
                    {
                        GHGlobal.SetGuiText(ex.Message);
                        AddLog(ex.Message);
                    }
                    finally
                    {
                        // The message is removed even when queuing throws, so one bad message
                        // cannot block the bytes after it.
                        si.byteList.RemoveRange(0, firstMsgSize);
                    }
                }
                if (cut == false)
                {
                    break;
                }
            };
        }
        else
        {
            //5. 연결 종료 요청일 경우, OnDisconnected를 호출해줌
            onDisconnectedCB(e);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Handles one complete login-server message: it serves any pending resultTrigger callback for
    /// its protocol and then dispatches on the protocol code.
    /// </summary>
    void OnReceiveMainThreadLoginServer(SocketAsyncEventArgs ar, byte[] byteData)
    {
        // The protocol code is a 16-bit value read at offset SOCKET_SIZEOF.
        Definition.Protocol cmd = (Definition.Protocol)BitConverter.ToInt16(byteData, SOCKET_SIZEOF);
        if (cmd == Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_CREATE)
        {
            // For account-create results, ServerWaitingUIEnd is queued before trigger handling, so
            // it is queued whatever the triggers do.
            gHGlobal.mainThreadExcuteFn.Add(ServerWaitingUIEnd);
        }
        if (gHGlobal == null)
        {
            Debug.LogError("gHGlobal == null");
        }
        if (ConfirmUI.confirmUIMap == null)
        {
            Debug.LogError("ConfirmUI.confirmUIMap == null");
        }
        string localizedString = string.Format("Rec LoginS::{0}", GetProtocolString(cmd));
        if (GHGlobal.ShowServerLog)
        {
            UnityEngine.Debug.LogWarning(localizedString);
        }
        GHGlobal.SetGuiText(localizedString);
        #region resultTrigger
        if (resultTrigger.ContainsKey(cmd))
        {
            // Takes the first key the inner collection yields. A key of 0, or an empty collection,
            // skips trigger handling.
            int firstKey = 0;
            foreach (var item in resultTrigger[cmd])
            {
                firstKey = item.Key;
                break;
            }

            if (firstKey != 0 && resultTrigger.ContainsKey(cmd))
            {
                bool isUseApplyFn = false;
                if (resultTrigger[cmd][firstKey] != null && resultTrigger[cmd][firstKey].callBackFn != null)
                {
                    resultTrigger[cmd][firstKey].callBackFn.Invoke(byteData);
                    isUseApplyFn = true;
                }
                // The trigger entry is removed even when it had no callback, so each message uses
                // up at most one trigger.
                resultTrigger[cmd].Remove(firstKey);

                if (resultTrigger[cmd].Count == 0)
                {
                    resultTrigger.Remove(cmd);
                    if (resultTrigger.Count == 0)
                    {
                        // The server wait UI is hidden only when no protocol has a pending trigger
                        // left.
                        ServerWaitUI(false);
                    }
                    // An early return happens only when a callback ran and it was the last trigger
                    // for this protocol. Example: with two triggers pending for one protocol, the
                    // first message runs the first callback, one trigger is still left, and the
                    // message also reaches the switch below.
                    if (isUseApplyFn)
                    {
                        return;
                    }
                }
            }
        }
        #endregion

        switch (cmd)
        {
            case Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_LOGIN:
                {
                    // The login result code is a 32-bit value at byte offset 26 and is passed on
                    // together with the raw bytes.
                    int result = BitConverter.ToInt32(byteData, 26);
                    ERROR_REASON errorCode = (ERROR_REASON)result;
                    this.OnAccountLogin(result, byteData, errorCode);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD:
                {
                    Server.MsgStruct.SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD clientVersionInfo = new Server.MsgStruct.SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD(byteData);
                    // A non-empty release string means a new app version exists. The URL is kept
                    // in newAppURL for the update window, and the login does not go on.
                    if (!string.IsNullOrEmpty(clientVersionInfo.strNewAppRelease))
                    {
                        Debug.LogWarning(string.Format("새버전이 나왔습니다. 업데이트하기 위해 이동합니다. {0} {1}", clientVersionInfo.iCdnVersion, clientVersionInfo.strNewAppRelease));
                        newAppURL = clientVersionInfo.strNewAppRelease;
                        this.StartCoroutine(InstantiateAlertWindowUpdateCo());
                        return;
                    }
                    else
                    {
                        // CDN info is marked done before the host check, so even a malformed host
                        // string leaves this flag set.
                        gHGlobal.cdnAddressDownComplete = true;
                        gHGlobal.cdnVersion = clientVersionInfo.iCdnVersion;
                        if (string.IsNullOrEmpty(clientVersionInfo.strNewHostAddress) == false)
                        {
                            UnityEngine.Debug.Log(clientVersionInfo.strNewHostAddress);
                            // The new host must have the form "host:port". Any other number of
                            // parts is logged and ends the handling with no reconnect.
                            string[] address = clientVersionInfo.strNewHostAddress.Split(':');
                            if (address.Length != 2)
                            {
                                Debug.LogError(string.Format("address.Length != 0 :: {0}", address.Length));
                                return;
                            }
                            // IPAddress.Parse and int.Parse throw on malformed parts, since
                            // nothing here catches their exceptions.
                            hostServeriPEndPoint.Address = IPAddress.Parse(address[0]);
                            hostServeriPEndPoint.Port = int.Parse(address[1]);
                            // Setting changeHostIP moves the arming of the receive from
                            // OnConnectLoginServer to RequestLoginServerLogin. Resetting the
                            // next-enable time lets the reconnect start at once.
                            changeHostIP = true;
                            ServerMessage.NextEnableTimeStartConnectHspAndGoblinHunterServer = 0;
                            StartConnectHspAndGoblinHunterServer(false);
                            return;
                        }
                        else
                        {
                            if (GHGlobal.ShowDebugLog)
                            {
                                Debug.LogWarning(string.Format("cdn Ver : {0}", gHGlobal.cdnVersion));
                            }
                            this.StartCoroutine(WaitForCdnDownLoadComplete());
                        }


                    }
                }
                break;

            // 전체 채팅의 경우 서버에서 공지로 처리하여 전송해준다.
            case Definition.Protocol.CGNETMESSAGE_POPUP_MESSAGE:
                {
                    this.OnReceivePopupMessage(byteData);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ERROR:
                {
                    ShowErrorMsg(byteData);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ERROR_RESEND:
                {
                    ShowErrorMsg_Resend(byteData);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_DENY_ACCESS:
                {
                    Server.MsgStruct.SMESSAGE_DENY_ACCESS denyMsg = new Server.MsgStruct.SMESSAGE_DENY_ACCESS(byteData);
                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.Log(denyMsg.strMessage);
                    }
                    this.StartCoroutine(InstantiateAlertWindowCheckCo(denyMsg.strMessage));
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_CREATE:
                {
                    int result = BitConverter.ToInt32(byteData, 26);
                    ERROR_REASON errorCode = (ERROR_REASON)result;
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_REQUEST_CLOSE_SOCKET:
                {
                    OnRequestCloseSocket(byteData);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_USER:
                // The game-server host is a variable-length ASCII string read from offset 6. It
                // may be an IP literal or a name, and it is resolved before connecting.
                int nOffsetSend = 6;
                string strPrivateIP = TG.ByteToVariableSizeASCIIString(byteData, ref nOffsetSend);
                this.StartCoroutine(ConnectGameServerByHostName(strPrivateIP));
                break;

            case Definition.Protocol.CGNETMESSAGE_NOTIFY_FULL_CHAT_CHANNEL:
                {
                    OnReceiveNotifyChatNoticeMessage(byteData);
                }
                break;

            case Definition.Protocol.CGNETMESSAGE_HEART_BEAT_TO_CLIENT:
                // The heartbeat reply is a bare header sent back on the login socket.
                SendToServer(new Server.MsgStruct.SMESSAGE_HEAD(Definition.Protocol.CGNETMESSAGE_HEART_BEAT_TO_SERVER), Definition.Protocol.NULL_REQUEST, null, false, loginServerSocket);
                break;
        }

        if (loginServerSocket == null)
        {
            Debug.LogError("loginServerSocket == null");
        }
    }

    /// <summary>
    /// Resolves hostname on port GAME_SERVER_PORT, stores the endpoint, then queues the game-server
    /// connect.
    /// </summary>
    IEnumerator ConnectGameServerByHostName(string hostname)
    {
        IPEndPoint callBackIPEndPoint = null;
        this.StartCoroutine(AsyncGetIpEndPoint(hostname, GAME_SERVER_PORT, (iPEndPoint) => { callBackIPEndPoint = iPEndPoint; }));

        // The resolve callback can run on another thread, so the coroutine polls each frame until
        // a non-null endpoint has been set.
        while (callBackIPEndPoint == null)
        {
            yield return null;
        }
        gameServeriPEndPoint = callBackIPEndPoint;

        if (GHGlobal.ShowDebugLog)
        {
            UnityEngine.Debug.Log(string.Format("게임 서버에 연결 시도 {0}, {1}", hostname, gameServeriPEndPoint));
        }
        gHGlobal.mainThreadExcuteNetworkFn.Add(ReadyToConnectGameServerWidhEndPointStart);
    }

    /// <summary>
    /// hostname을 ip로 변경 시도함.
    /// 에러 발생시 무조건 예외처리 하자.
    /// </summary>
    public static IEnumerator AsyncGetIpEndPoint(string hostname, int port, GetEndPointFn fn)
    {
        IPAddress parseIpAddress = null;
        // An IP literal needs no DNS lookup, so the callback runs at once, before any yield.
        if (IPAddress.TryParse(hostname, out parseIpAddress))
        {
            fn(new IPEndPoint(parseIpAddress, port));
            yield break;
        }

        // A cached IpAddressInfo for this hostname keeps its address list and rotation index
        // between calls. A new one is created when none is cached.
        IpAddressInfo ipAddressInfo = null;
        if (ipAddressInfos.ContainsKey(hostname))
        {
            ipAddressInfo = ipAddressInfos[hostname];
        }
        else
        {
            ipAddressInfo = new IpAddressInfo();
        }
        // Dns.BeginGetHostEntry returns at once, and the lambda runs when the lookup completes,
        // which may be on a thread-pool thread.
        yield return Dns.BeginGetHostEntry(hostname, (ar) =>
            {
                IPAddress ipAdress = null;
                try
                {
                    // 반환은
                    // System.Net.IPHostEntry
                    IPHostEntry ip_host_entry = Dns.EndGetHostEntry(ar);
                    if (ip_host_entry.Aliases.Length > 0)
                    {
                        UnityEngine.Debug.Log("Aliases found are:");
                        foreach (string s in ip_host_entry.Aliases)
                        {
                            UnityEngine.Debug.Log(s);
                        }
                    }
                    // The address list is built only once for each IpAddressInfo, and later calls
                    // reuse it.
                    if (ipAddressInfo.serverIpAddresses == null)
                    {
                        IPAddress addressV6 = null, addressV4 = null;
                        ipAddressInfo.serverIpAddressesIndex = 0;
                        // 같은 단말에서 ipv6으로 들어오는 엉뚱한문제가 여러 대의 단말로 확인됨, 문제가 생기면 다시 풀자 ㅠㅠㅠㅠ

                        ipAddressInfo.serverIpAddresses = new List<IPAddress>(ip_host_entry.AddressList.Length);

                        // IPv6 addresses are only recorded in addressV6. Only the last IPv4
                        // address seen is put in the list, so an answer with only IPv6 addresses
                        // leaves the list empty.
                        foreach (IPAddress ip in ip_host_entry.AddressList)
                        {
                            if (ip == null)
                            {
                                continue;
                            }
                            try
                            {
                                switch (ip.AddressFamily)
                                {
                                    case System.Net.Sockets.AddressFamily.InterNetwork:
                                        addressV4 = ip;
                                        // An index of -1 marks that the answer had addresses.
                                        // Together with a single entry, it selects the first entry
                                        // below.
                                        ipAddressInfo.serverIpAddressesIndex = -1;
                                        break;

                                    case System.Net.Sockets.AddressFamily.InterNetworkV6:
                                        addressV6 = ip;
                                        ipAddressInfo.serverIpAddressesIndex = -1;
                                        break;
                                }
                                MonoBehaviour.print(string.Format("ip {0}, {1}, {2}", ip.AddressFamily, hostname, BitConverter.ToString(ip.GetAddressBytes())));
                            }
                            catch (Exception e)
                            {
                                Debug.LogWarning(e.Message);
                            }
                        }

                        // IPv4을 선호함
                        if (addressV4 != null)
                        {
                            ipAddressInfo.serverIpAddresses.Insert(0, addressV4);
                        }
                    }
                    if (ipAddressInfo.serverIpAddresses.Count <= 0)
                    {
                        Debug.LogError(string.Format("anyIpAddress.Count <= 0 :: hostname : {0}", hostname));
                    }
                    // With an empty list, either branch indexes out of range. The exception is
                    // caught below, and the callback then gets null.
                    if (ipAddressInfo.serverIpAddresses.Count == 1 && ipAddressInfo.serverIpAddressesIndex == -1)
                    {
                        ipAdress = ipAddressInfo.serverIpAddresses[0];
                    }
                    else
                    {
                        // The index moves forward after each read and goes back to 0 at the end.
                        // Example: with 3 entries, calls return entries 0, 1, 2, 0 in turn.
                        ipAdress = ipAddressInfo.serverIpAddresses[ipAddressInfo.serverIpAddressesIndex++];
                        if (ipAddressInfo.serverIpAddressesIndex >= ipAddressInfo.serverIpAddresses.Count)
                        {
                            ipAddressInfo.serverIpAddressesIndex = 0;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("GetIpEndPoint hostname {0}, Exception : {1}\n{2}", hostname, e.Message, e.StackTrace));
                }
                // The callback always runs, even after an exception. In that case the endpoint is
                // null.
                fn(ipAdress != null ? new IPEndPoint(ipAdress, port) : null);
            }, null);
    }

    /// <summary>
    /// Parses a server error result. Only when ErrorDefinition.ShowErrorConfirmMessage returns true
    /// is the failing protocol, taken from wMsgDetail, logged.
    /// </summary>
    static void ShowErrorMsg(byte[] byteData)
    {
        Server.MsgStruct.SMESSAGE_RESULT_ERROR result = new Server.MsgStruct.SMESSAGE_RESULT_ERROR(byteData);
        ERROR_REASON errorCode = (ERROR_REASON)result.nResult;
        if (ErrorDefinition.ShowErrorConfirmMessage((int)errorCode))
        {
            Definition.Protocol protocol = (Definition.Protocol)result.wMsgDetail;

            UnityEngine.Debug.LogWarning(string.Format("Error cmd = {0}", protocol));
        }
    }

    /// <summary>
    /// Same handling as ShowErrorMsg, using the resend form of the error message.
    /// </summary>
    static void ShowErrorMsg_Resend(byte[] byteData)
    {
        Server.MsgStruct.SMESSAGE_RESULT_ERROR_RESEND result = new Server.MsgStruct.SMESSAGE_RESULT_ERROR_RESEND(byteData);
        ERROR_REASON errorCode = (ERROR_REASON)result.nResult;
        if (ErrorDefinition.ShowErrorConfirmMessage((int)errorCode))
        {
            Definition.Protocol protocol = (Definition.Protocol)result.wMsgDetail;

            UnityEngine.Debug.LogWarning(string.Format("Error cmd = {0}", protocol));
        }
    }

    /// <summary>
    /// Reuses an open check window if there is one. Otherwise it loads the asset bundle, creates
    /// the window, and sets the text.
    /// </summary>
    IEnumerator InstantiateAlertWindowCheckCo(string msg)
    {
        if (AlertWindowCheck.instance)
        {
            AlertWindowCheck.instance.SetDialogue(msg);
        }
        else
        {
            yield return this.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("AlertWindowCheck"));
            GameObject alertWindowCheckGo = (GameObject)BundleManager.InstantiateObject("AlertWindowCheck");

            AlertWindowCheck alertWindowCheck = alertWindowCheckGo.GetComponent<AlertWindowCheck>();
            alertWindowCheck.SetDialogue(msg);
        }

    }

    IEnumerator InstantiateAlertWindowUpdateCo()
    {
        // Waits each frame, and logs each time, until the shared font is loaded, so the update
        // window is never built before its font exists.
        while (StagePropertie.StaticFont == null)
        {
            Debug.Log("StagePropertie.StaticFont == null");
            yield return null;
        }

        // newAppURL must already be set by the version-info handler before this coroutine starts,
        // because the window reads it here or after loading.
        if (AlertWindowUpdate.instance)
        {
            AlertWindowUpdate.instance.SetAppURL(newAppURL);
            yield break;
        }
        else
        {
            yield return this.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("AlertWindowUpdate"));
            GameObject alertWindowUpdateGo = (GameObject)BundleManager.InstantiateObject("AlertWindowUpdate");

            AlertWindowUpdate alertWindowUpdate = alertWindowUpdateGo.GetComponent<AlertWindowUpdate>();

            alertWindowUpdate.SetAppURL(newAppURL);
        }
    }

    void OnReceivePopupMessage(byte[] byteData)
    {
        Server.MsgStruct.SMESSAGE_POPUP_MESSAGE msg = new Server.MsgStruct.SMESSAGE_POPUP_MESSAGE(byteData);
        if (GHGlobal.ShowDebugLog)
        {
            UnityEngine.Debug.LogWarning(string.Format("Server PopupMessage : {0}", msg.strMessage));
        }
        // '$' 을 '\n' 으로 바꿔주자!
        msg.strMessage = msg.strMessage.Replace('$', '\n');

        // The message goes to chat as a server notice and also to a native popup. Its '$' signs
        // were already turned into line breaks above.
        ChattingUI.AddChatMessage(msg.strMessage, Server.MessageType.ServerNotice);
        ShowNativePopupMessage(GetLoc.Get("안내"), msg.strMessage);

        // Marks that a server popup is being shown.
        ingCheckPopupEvent = true;
    }
    // 전체 챗 서버에서 공지로 처리하는 방식 ( 과부하 처리 )
    void OnReceiveNotifyChatNoticeMessage(byte[] byteData)
    {
        // Full chat is delivered as a notice and only added to the chat list, with no popup.
        Server.MsgStruct.SMESSAGE_NOTIFY_FULL_CHAT msg = new Server.MsgStruct.SMESSAGE_NOTIFY_FULL_CHAT(byteData);

        UnityEngine.Debug.LogWarning(string.Format("Server NotifyChat Notice Message : {0}", msg.strMessage));

        ChattingUI.AddChatMessage(msg.strMessage, Server.MessageType.ServerNotice);
    }

    #region PopupMessage
    /// <summary>
    /// Shows a native alert with one localized confirm button and keeps fn to be called when it is
    /// dismissed.
    /// </summary>
    public static void ShowNativePopupMessage(string title, string showMessage, ConfirmUI.ExcuteFn fn = null)
    {
        // '$' in the message marks a line break, so it is swapped for '\n'; a null message stays
        // null.
        string reStr = showMessage == null ? null : showMessage.Replace('$', '\n');
        if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(showMessage))
        {
            // A missing title or message is handed to WaitLocAndShowErrMsg, which gets the
            // original text, not the replaced one.
            instance.StartCoroutine(instance.WaitLocAndShowErrMsg(title, showMessage, fn));
        }
        else
        {
            // fn is kept in one static field, so a second popup shown before the first is closed
            // replaces the first callback.
            alertButtonPopupMessageEndFn = fn;
            IncreasePopupMessageCountQueue();
            EtceteraUtil.AddAlertButtonClickedEvent(OnAlertButtonPopupMessage);
            EtceteraUtil.showAlertWithTitleMessageAndButtons(title, reStr, new string[] { GetLoc.Get("확인") });
        }
    }
    #endregion
}
