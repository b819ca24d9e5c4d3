/*
 * Handles server replies for login, game-server connection and stage results, and shows the popups
 * tied to them. A login result either starts the logged-in flow, starts new-account setup, or
 * raises an alert. A game-server connect is queued on gHGlobal.mainThreadExcuteNetworkFn and run
 * as an async socket connect; its socket-thread callback queues UI cleanup back onto the
 * main-thread lists. Stage-clear replies write rewards into the global inventory, gem and guardian
 * maps, rebuild experience, stamina and gold, and feed StageResultUI. Popups share a counter
 * through IncreasePopupMessageCountQueue and DecreasePopupMessageCountQueue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Net;
using System.Net.Sockets;
using static Server.MsgStruct;
using ITEM;
using CHARACTER;
using ConfirmType = ConfirmUI.QueryType;

public partial class ServerMessage : MonoBehaviour
{
    /// <summary>
    /// Shows the network-error alert as a coroutine. The title and showMessage arguments are
    /// replaced by the localized network-error texts, and the text is shown with each '$' turned
    /// into a line break. The fn callback is stored and later called by OnAlertButtonPopupMessage.
    /// </summary>
    IEnumerator WaitLocAndShowErrMsg( string title, string showMessage, ConfirmUI.ExcuteFn fn = null )
    {
        // When Localization is not set up yet, this waits a single frame before reading the
        // localized texts.
        if ( Localization.instance == null )
        {
            yield return null;
        }

        title = GetLoc.Get("_Network_Error");
        showMessage = GetLoc.Get("_Network_Error_Msg");
        // A null message stays null here. When the message is empty or null, the block below
        // replaces it, so the null is never passed on.
        string convertedStr = showMessage == null ? null : showMessage.Replace( '$', '\n' );
        // Localization으로 코드 변환 실패했다면 강제로 영어 출력
        if ( string.IsNullOrEmpty( title ) || string.IsNullOrEmpty( showMessage ) )
        {
            // English is the default fallback. The language switch overrides it for the languages
            // it lists. "English", "Thai" and any unlisted language keep the English text.
            title = "Network error";
            showMessage = "Please check your\nnetwork environment.";

            if ( Localization.instance != null )
            {
                switch ( Localization.instance.currentLanguage )
                {
                    case "Korean":
                        title = "통신오류";
                        showMessage = "네트워크 환경을\n확인하십시오.";
                        break;
                    case "English":
                        break;
                    case "Japanese":
                        title = "通信エラー";
                        showMessage = "ネットワーク環境を\n確認してください。";
                        break;
                    case "ChineseS":
                        title = "通讯错误";
                        showMessage = "请确认网络环境。";
                        break;
                    case "ChineseT":
                        title = "連線錯誤";
                        showMessage = "請確認您的網路狀況。";
                        break;
                    case "Thai":
                        break;
                }
            }
            // Recomputed because showMessage was replaced by a fallback. Otherwise convertedStr
            // would still hold the empty or null localized text.
            convertedStr = showMessage.Replace( '$', '\n' );
        }
        // The callback is stored in a shared field, so a second alert shown before the first is
        // dismissed replaces the first callback.
        alertButtonPopupMessageEndFn = fn;
        // The popup counter goes up here and down in OnAlertButtonPopupMessage, so these calls
        // must stay paired.
        IncreasePopupMessageCountQueue();
        EtceteraUtil.AddAlertButtonClickedEvent( OnAlertButtonPopupMessage );
        EtceteraUtil.showAlertWithTitleMessageAndButtons( title, /*message*/convertedStr, new string[] { GetLoc.Get("확인") } );
    }

    /// <summary>
    /// Runs when an alert button is clicked. It resets the reconnect timer to 0, releases the popup
    /// count, removes itself so a later alert does not fire it again, and calls the stored callback
    /// once with Yes.
    /// </summary>
    static void OnAlertButtonPopupMessage(string buttonString)
    {
        Debug.Log(buttonString);
        NextEnableTimeStartConnectHspAndGoblinHunterServer = 0;

        DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent( OnAlertButtonPopupMessage );
        if ( null != alertButtonPopupMessageEndFn ) { alertButtonPopupMessageEndFn( ConfirmType.Yes ); }
        // The callback is cleared after use, so a later click cannot call it a second time.
        alertButtonPopupMessageEndFn = null;
    }

    /// <summary>
    /// Handles the account-login reply. nResult of 1 is success: the account id is stored and
    /// OnAccountLoginCo continues the login. Any other result is handled by errorReason: no-account
    /// info starts new-account setup, a blocked id shows a blocking alert, and every other reason
    /// shows a native popup with the reason text and account key.
    /// </summary>
    public void OnAccountLogin(int nResult, byte[] byteData, ERROR_REASON errorReason)
    {
        if (1 == nResult)
        {
            SMESSAGE_RESULT_ACCOUNT_LOGIN msgRestult = new SMESSAGE_RESULT_ACCOUNT_LOGIN(byteData);
            // The account id is stored before the coroutine starts, so OnAccountLoginCo can
            // already use M_idAccount.
            M_idAccount = msgRestult.idAccount;

            if (GHGlobal.ShowDebugLog) Debug.Log("OnAccountLogin");

            string logStr = NewUser == false ? "Login Complete(New User)" : "Login Complete(Reinstall User)";
            TG.FirstExcuteLog(logStr);
            StartCoroutine(OnAccountLoginCo(msgRestult));
            return;
        }

        switch (errorReason)
        {
            case ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO:
            {
                // 계정 정보 없음, 계정 생성 진행

                SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD msgRestult = new SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD(byteData);

                // Marks that the nickname step is pending; the account itself is created later,
                // when the name is entered.
                waitForNicknameInit = true;
                SetWaitUI(false);

                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(string.Format("정상적으로 신규 계정 체크인 했음 이름 입력할때 계정 생성할 예정", msgRestult.nResult));
                }

                // Tutorial값이 900보다 작으면 게임 시작 바로 진입, 900보다 크면 타이틀 씬으로 이동
                if (TutorialProcess.instance && 900 >= TutorialProcess.instance.currentStep.Index)
                {
                    
                }
                else
                {
                    if (StagePropertie.GameMode != GHGlobal.GameMode.Title)
                    {
                        // 게임 중이라면 타이틀 씬으로 이동
                        StagePropertie.instance.StopAllCoroutines();
                        SceneLoader.LoadScene(StageKind.Title);
                    }

                    // NewAccountInitDataCo waits for bundles and login data, so it can be started
                    // here before either is ready.
                    StartCoroutine(NewAccountInitDataCo());
                }

                TG.FirstExcuteLog("CreateNewAccount ServerConnect");
                // The state is set to Connected in both branches above, including the branch that
                // leaves the scene unchanged.
                instance.connectedState = ConnectedState.Connected;
                break;
            }
            case ERROR_REASON.ERROR_REASON_BLOCKED_ID :
            {
                TG.FirstExcuteLog("BlockUser");
                IncreasePopupMessageCountQueue();
                // BlockConfirm is registered before the alert is shown, so the click always
                // reaches it. BlockConfirm closes the login socket.
                EtceteraUtil.AddAlertButtonClickedEvent(BlockConfirm);
                SMESSAGE_RESULT recMsg = new SMESSAGE_RESULT(byteData);
                EtceteraUtil.showAlertWithTitleMessageAndButtons(GetLoc.Get("사용자 차단"), string.Format("{0}\n{1}", GetLoc.Get("블록된 사용자"), recMsg.idAccount.qwKey), new string[] { GetLoc.Get("확인") });
                break;
            }
            default :
            {
                SMESSAGE_RESULT recMsg = new SMESSAGE_RESULT(byteData);

                // 오류 발생 로그 출력
                Debug.Log(ErrorDefinition.GetErrorReasonString(errorReason));

                // The popup text is the error-reason string followed by the account key on a
                // second line.
                ShowNativePopupMessage(GetLoc.Get("안내"), string.Format("{0}\n{1}", ErrorDefinition.GetErrorReasonString(errorReason), recMsg.idAccount.qwKey), null );
                break;
            }
        }
    }

    /// <summary>
    /// Runs on the blocked-user alert click. It releases the popup count, removes itself, and
    /// closes the login server socket, which ends the session.
    /// </summary>
    void BlockConfirm(string button)
    {
        DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent(BlockConfirm);
        SocketClose(loginServerSocket);
    }

    /// <summary>
    /// Clears all four cached server endpoints, so the next connect must look them up again.
    /// </summary>
    public void ResetNetworkInfo()
    {
        hostServeriPEndPoint = null;
        gameServeriPEndPoint = null;
        chatServeriPEndPoint = null;
        guildChatServeriPEndPoint = null;
    }

    /// <summary>
    /// Prepares a new account. It waits until bundles finish loading and one more frame has passed,
    /// resets the tutorial step to 0, and waits for GHGlobal.initLoginData. It then sets up alarms,
    /// clears local data and opens starting skills.
    /// </summary>
    IEnumerator NewAccountInitDataCo()
    {
        // 유저용 데이터 다운 완료 될 때 까지 대기
        while (BundleManager.LoadComplete == false)
        {
            yield return null;
        }

        yield return null;

        TutorialProcess.SetTutorialProgressStep(0);

        // SInitData 데이터 올 때 데이터 초기화 처리 끝날 때 까지 대기
        GHGlobal.SetAddTutorialProgressStep(GHGlobal.AddTutorialType.WaitEvent);
        while (GHGlobal.instance.initLoginData == false)
        {
            yield return null;
        }
        GHGlobal.instance.InitAlarm();

        // 인벤토리 비우기
        GHGlobal.DeleteLocalData(false);

        // -------------------------------- 튜토리얼 --------------------------------
        // 튜토리얼 때문에 NewAccountCreate 대신 여기서 SkillInquiry합니다.
        // 직업별 스킬 오픈
        Server.ClassType classType = Server.ClassType.PC_Warrior;
        // Walks the class types from PC_Warrior while their integer value is below 3. It opens
        // level-1 skills only for classes whose item attribute has Register equal to 1.
        while ((int)classType < 3)
        {
            int characteClassID = MenuStateUI.ClassTypeToItemID(classType);

            if (1 == GlobalData.instance.itemAttributesMap[characteClassID].Register)
            {
                GHGlobal.NewSkillCheck(classType, 1);
            }
            classType++;
        }
    }

    /// <summary>
    /// Starts a game-server connect at most once at a time. The ingTryConnect flag blocks repeat
    /// calls until OnConnectGameServerCB clears it after a successful connect. The connect itself
    /// is queued to run on the main thread.
    /// </summary>
    void ReadyToConnectGameServer()
    {
        TG.LogCallStack( 3, "[call ReadyToConnectGameServer]" );

        if (ingTryConnect)
        {
            Debug.Log("ingTryConnect = true");
            return;
        }
		
        ingTryConnect = true;

        // The connect is queued instead of called directly, so socket setup happens when the
        // main-thread network list is drained.
        gHGlobal.mainThreadExcuteNetworkFn.Add(ReadyToConnectGameServerWidhEndPointStart);

    }

    void ReadyToConnectGameServerWidhEndPointStart()
    {
        // Skips the connect when the game socket is already connected, so a queued duplicate does
        // nothing.
        if (SocketConnected(gameServerSocket)) return;

        ReadyToConnectGameServerWidhEndPoint(gameServeriPEndPoint);
    }

    /// <summary>
    /// Closes any existing game socket, resets the reconnect timer and begins an async TCP connect
    /// to the endpoint. A SocketException thrown during setup goes to OnDisconnectServer.
    /// </summary>
    void ReadyToConnectGameServerWidhEndPoint(IPEndPoint iPEndPoint)
    {
        if (GHGlobal.ShowDebugLog) Debug.Log("ReadyToConnectGameServerWidhEndPoint : " + iPEndPoint.Address.ToString());

        // The old socket is closed before a new one is assigned, so the previous connection is not
        // left open once the field is overwritten.
        SocketClose(gameServerSocket);

        NextEnableTimeStartConnectHspAndGoblinHunterServer = 0;

        try {
            gameServerSocket = new Socket( gameServeriPEndPoint.Address.AddressFamily, SocketType.Stream, ProtocolType.IP );

            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            args.RemoteEndPoint = iPEndPoint;

            SocketMessage remoteVariable = new SocketMessage( gameServerSocket, null, ServerType.None, Definition.Protocol.NULL_REQUEST, null );
            args.UserToken = remoteVariable;
            args.Completed += OnConnectGameServerCB;
            // The connect completes on a socket thread in OnConnectGameServerCB, so UI work there
            // is queued back to the main thread.
            // A connect that completes at once (false) raises no Completed event.
            if (!gameServerSocket.ConnectAsync(args))
                OnConnectGameServerCB(gameServerSocket, args);
        } catch ( SocketException e ) {
            Debug.LogWarning(string.Format("ReadyToConnectGameServerWidhEndPoint : {0}, {1}, {2}", e.ToString(), iPEndPoint.Address.ToString(), iPEndPoint.Port));
            OnDisconnectServer();
        }
    }

    void OnSend(System.Net.Sockets.SocketAsyncEventArgs ar)
    {
    }

    /// <summary>
    /// Sends the selected player's game mode, class, level and combat stats in one message. Nothing
    /// is sent when there is no selected player.
    /// </summary>
    internal void SendIsJungSang()
    {
        SMESSAGE_REQUEST_IS_JUNG_SANG msg = new SMESSAGE_REQUEST_IS_JUNG_SANG();

        if ( GHGlobal.ShowDebugLog ) Debug.LogWarning( "SMESSAGE_REQUEST_IS_JUNG_SANG" );
        if (Player.SelectPlayer == null)
        {
            return;
        }
        Player p = Player.SelectPlayer;
        if (p == null)
        {
            return;
        }
        msg.gt = (int)StagePropertie.GameMode;
        msg.ct = (int)p.classType;
        msg.lv = GHGlobal.classAttributeMap[p.classType].Level;
        msg.a = p.AttackDamage;
        msg.de = p.Defense;
        msg.dod = p.Dodge;
        msg.hm = p.HpMax;
        msg.sm = p.SpMax;
        msg.hr = p.HpRegen;
        msg.sr = p.SpRegen;
        msg.fd = p.GetAddedFixedDamage();
        msg.cr = p.Critical;
        SendToServer(msg, Definition.Protocol.NULL_REQUEST, null, false, true);
    }

    /// <summary>
    /// Shows the network-error alert on the main thread, at most once every 30 seconds of real
    /// time. For example, after an alert at 100 s, calls before 130 s return at once.
    /// </summary>
    void ShowConnectServerGuideUIMainTh()
    {
        if (Time.realtimeSinceStartup < nextEnableAlertDisconnectGuide) return;

        // 에디터 상반 진행 불가여서 팝업 호출 안함
        if ( Application.isEditor )
        {
            // In the editor, the alert handler is called directly with the confirm label, so the
            // flow goes on without a popup. The 30-second throttle is not set on this path.
            OnAlertDisconnectServer(GetLoc.Get("확인"));
            return;
        }
        nextEnableAlertDisconnectGuide = Time.realtimeSinceStartup + 30f;
        IncreasePopupMessageCountQueue();
        EtceteraUtil.AddAlertButtonClickedEvent( OnAlertDisconnectServer );
        EtceteraUtil.showAlertWithTitleMessageAndButtons( GetLoc.Get("_Network_Error"), GetLoc.Get("_Network_Error_Msg"), new string[] { GetLoc.Get("확인") } );
    }

    /// <summary>
    /// Stops OnDisconnectServerCo and clears its running flag. StopCoroutine with a string stops
    /// only a coroutine that was started by that same name.
    /// </summary>
    void DisableDisconnectServerCo()
    {
        StopCoroutine("OnDisconnectServerCo");
        ingOnDisconnectServerCo = false;
    }

    /// <summary>
    /// Completion handler for the game-server connect, running on a socket thread. Success needs
    /// both a Success socket error and a connected socket. On success, UI cleanup is queued under
    /// the list's lock, then OnConnectGameServer runs. Any other outcome queues OnDisconnectServer
    /// on the main thread.
    /// </summary>
    void OnConnectGameServerCB(object sender, SocketAsyncEventArgs e)
    {
        bool isConnected = SocketConnected(gameServerSocket);

        if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("OnConnectGameServerCB : {0}", isConnected));

        if (SocketError.Success == e.SocketError && true == isConnected)
        {
            instance.connectedState = ConnectedState.Connected;

            if ( GHGlobal.ShowDebugLog ) TG.LogCallStack( 2, "OnConnectGameServerCB::HideReConnectWindow" );
            // The lock keeps these three queue changes together against other threads using the
            // same list. The order matters: the UI hide is queued first, pending connect actions
            // are then pruned, and the disconnect coroutine is stopped last.
            lock (gHGlobal.mainThreadExcuteNetworkFn)
            {
                gHGlobal.mainThreadExcuteNetworkFn.Add( HideReConnectAndConnectWaitUI );

                DeleteNetworkFn();
                gHGlobal.mainThreadExcuteNetworkFn.Add( DisableDisconnectServerCo );
            }

            try {
                // If OnConnectGameServer throws, a disconnect is queued and the method returns
                // before ingTryConnect is cleared.
                OnConnectGameServer();
            } catch { GHGlobal.instance.mainThreadExcuteFn.Add(delegate() { OnDisconnectServer();}); return; }

            ingTryConnect = false;

            if ( GHGlobal.ShowDebugLog ) Debug.LogWarning( "WaitFor : OnConnectGameServerCB" );
            // Records that the UI is now waiting on the game-server connection and shows the wait
            // UI for it.
            LastRequestType = ServerConnectUIType.GameServerConnectionWait;
            ServerWaitUI( true, string.Format("Connect {0}", ServerType.GameServer) );
        }
        else
        {
            Debug.LogWarning(string.Format("OnConnectGameServerCB e.Error = {0}", e.SocketError));
            GHGlobal.instance.mainThreadExcuteFn.Add(delegate() { OnDisconnectServer();});
        }
    }

    /// <summary>
    /// Clears reconnect feedback. It removes queued main-thread actions whose target text and
    /// method text match the given strings, stops the timer and the reconnect window, and resets
    /// the global UI when the reconnect window or the wait icon is still active.
    /// </summary>
    void HideReConnectAndConnectWaitUI()
    {
        Debug.LogWarning("HideReConnectAndConnectWaitUI");

        gHGlobal.mainThreadExcuteFn.RemoveAll( (Action g) => g.Target.ToString() == "ServerMessageUI" && g.Method.ToString() == "Boolean <GiveUpUI>b__9_0()" );
        if ( IngTimer ) { StopTimer(); }
        StopReConnectWindowUI();
        if ( GHGlobal.ShowDebugLog && ReConnectWindow.instance )
        {
            Debug.Log( string.Format( "ReConnectWindow.instance.gameObject.activeInHierarchy : {0}", ReConnectWindow.instance.gameObject.activeInHierarchy ) );
        }
        if ( ReConnectWindow.instance && ReConnectWindow.instance.gameObject.activeInHierarchy )
        {
            ShowGlobalUI( GlobalUIType.None );
        }

        if ( ServerConnectWaitIconSprite.instance && ServerConnectWaitIconSprite.instance.gameObject.activeInHierarchy )
        {
            ShowGlobalUI( GlobalUIType.None );
        }
    }

    /// <summary>
    /// Rebuilds mainThreadExcuteNetworkFn without any action listed in networkConnectFn, keeping
    /// the order of the rest. For example, with [A, Connect, B] the list ends as [A, B]. The caller
    /// holds the list's lock while this runs.
    /// </summary>
    void DeleteNetworkFn()
    {
        Queue<Action> tempQueue = new Queue<Action>(gHGlobal.mainThreadExcuteNetworkFn.Count);

        for (int i = 0; i < gHGlobal.mainThreadExcuteNetworkFn.Count; i++)
        {
            Action fn = gHGlobal.mainThreadExcuteNetworkFn[i];

            if (false == networkConnectFn.Contains(fn))
            {
                tempQueue.Enqueue(fn);
                continue;
            }
            else if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("NewworkFn remove {0}", fn));
            }
        }

        gHGlobal.mainThreadExcuteNetworkFn.Clear();

        while (tempQueue.Count > 0)
        {
            Action fn = tempQueue.Dequeue();

            if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("NewworkFn add {0}", fn));
            }
            gHGlobal.mainThreadExcuteNetworkFn.Add(fn);
        }
    }

    /// <summary>
    /// Alert handler for network-error confirms. It resets the reconnect timer, releases the popup
    /// count and unregisters itself. Unlike OnAlertButtonPopupMessage, it calls no callback.
    /// </summary>
    static void OnAlertNetworkErrorConfirm(string buttonString)
    {
        Debug.Log(buttonString);
        NextEnableTimeStartConnectHspAndGoblinHunterServer = 0;

        DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent( OnAlertNetworkErrorConfirm );
    }

    /// <summary>
    /// Applies the stage give-up reply. It updates stamina from the server values, sets the top
    /// menu to open on MainMenu, and loads GHStage.nextScene.
    /// </summary>
    public void OnReceiveStageGiveUpResult(byte[] byteData)
    {
        SMESSAGE_RESULT_STAGE_GIVEUP msgResult = new SMESSAGE_RESULT_STAGE_GIVEUP(byteData);

        gHGlobal.UpdateCurrentCharacterStamina(msgResult.nUpdateStamina, TG.GetDateTimeFromSystemTime(msgResult.timeRefresh), TG.GetDateTimeFromSystemTime(msgResult.timeCurrentTime));

        MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MainMenu;

        // 메인 화면으로 이동
        SceneLoader.LoadScene(GHStage.nextScene);
    }


    /// <summary>
    /// Applies a stage-clear reply. It updates the stage and result UI, stores the item rewards,
    /// removes experience that came from item 500013, updates level and experience, computes the
    /// experience shown as gained since the stage started, then updates stamina, gold and crystals.
    /// The reward step must run before the experience steps, because the result UI reads the drops
    /// it sets.
    /// </summary>
    public void OnReceiveStageClearResult(byte[] byteData)
    {
        SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO msgRestult = new SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO(byteData);

        // At tutorial step index 2030, this reply also completes the current tutorial condition.
        if(TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 2030)
            TutorialProcess.instance.CompleteCondition = true;

        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(string.Format("{0}, {1}, {2}", msgRestult.eCharacter.eid, msgRestult.eCharacter.nLev, msgRestult.eCharacter.iExp));
        }

        if (GHStage.instance)
        {
            GHStage.instance.OnReceiveStageClearResult();
        }

        if (StageResultUI.instance)
        {
            CLASS itemData = msgRestult.cItemCashReward;

            int cid = itemData.cid;
            int iGemLeftStyle = itemData.iGemLeftStyle;
            int iGemMidStyle = itemData.iGemMidStyle;
            int iGemRightStyle = itemData.iGemRightStyle;
            StageResultUI.instance.dropSecondID = cid;
            StageResultUI.instance.SetDropSecondExpendValue(msgRestult.cidItemCashRewardExtendValue);
            // The second drop is matched against the gem table first and the item table second. An
            // id found in neither table sets only dropSecondID.
            if (GlobalData.instance.gemAttributesMap.ContainsKey(StageResultUI.instance.dropSecondID))
            {
                StageResultUI.instance.secondDropGem = new Client.GemInventorySlotData(GlobalData.instance.gemAttributesMap[cid], cid, iGemLeftStyle, iGemMidStyle, iGemRightStyle, 0);
            }
            else if (GlobalData.instance.itemAttributesMap.ContainsKey(StageResultUI.instance.dropSecondID))
            {
                StageResultUI.instance.secondDropItem = new Client.InventorySlotData(GlobalData.instance.itemAttributesMap[cid], 1, 0, 0, iGemLeftStyle, iGemMidStyle, iGemRightStyle, 0, 0, 0);
            }

            StageResultUI.instance.OnReceiveStageClearResult();
        }
        // 아이템 파일 기록
        ProcessStageClearReward(msgRestult);

        if (StageResultUI.instance)
        {
            StageResultUI.instance.BossRaidEidDiscovered = (int)msgRestult.eidBossRaidDiscovered;
        }

        // 아이템(경험치 포션)에 의해서 증가된 경험치 차감
        if (msgRestult.sItem != null)
        {
            // Only the first reward entry is checked for item 500013. Its count is the amount of
            // experience to take back.
            ITEM.ENTITY itemInfo = msgRestult.sItem[0];
            if (itemInfo.cid == 500013)
            {
                int addedExp = itemInfo.nCount;
                // When the amount to remove is more than the current experience, the level drops
                // by one and the rest is taken from that level's NextExp. For example, iExp 30,
                // addedExp 50 and NextExp 100 for the lower level give 100 + 30 − 50 = 80.
                if (msgRestult.eCharacter.iExp - addedExp < 0)
                {
                    // 현재 레밸 - 1을 하고 NextExp 를 얻어서 차감을 해야 정확하다.
                    msgRestult.eCharacter.nLev -= 1;
                    Server.ClassType classType = (Server.ClassType)msgRestult.eCharacter.cid;
                    int nextExp = GlobalData.instance.playerDataMap[classType].playerAttributeMap[msgRestult.eCharacter.nLev].NextExp;
                    msgRestult.eCharacter.iExp = nextExp + msgRestult.eCharacter.iExp - addedExp;
                }
                else
                {
                    msgRestult.eCharacter.iExp -= addedExp;
                }
            }
        }

        // 아이템(경헙치포션) 획득에 의해 증가한 경험치를 뺀, 순수한 경험치를 넣어 줌.
        ProcessStageClearCharacterExp((Server.ClassType)msgRestult.eCharacter.cid, msgRestult.eCharacter.nLev, msgRestult.eCharacter.iExp);

        // UI 업데이트
        float currentLevelExp = 0;
        {
            Player p = Player.SelectPlayer;

            if (false == GlobalData.instance.playerDataMap[p.classType].playerAttributeMap.ContainsKey(p.playerAttribute.Lv))
            {
                if ( GHGlobal.ShowDebugLog )
                {
                    Debug.Log(p.classAttribute.Level);
                }
            }
            // The fill ratio is Exp / NextExp for the player's current level; it stays 0 when
            // either value is 0. For example, 40 of 160 gives 0.25.
            int nextLevelExp = GlobalData.instance.playerDataMap[p.classType].playerAttributeMap[p.playerAttribute.Lv].NextExp;

            if (0 != nextLevelExp && 0 != p.classAttribute.Exp)
            {
                currentLevelExp = (float)(int)p.classAttribute.Exp / (float)nextLevelExp;
            }
        }
        Player player = Player.SelectPlayer;
        // The slot shows the server's level together with the ratio computed from the
        // already-updated class attribute.
        player.characterSlot.SetLevelExp(msgRestult.eCharacter.nLev, currentLevelExp);

        // 스테이지 클리어 화면 업데이트
        int totalGainedExp = 0;
        CHARACTER.ENTITY_STAMINA playerEntity = msgRestult.eCharacter;
        if (StageResultUI.instance)
        {
            // Gained experience counts from the level and experience the stage started with. For
            // example, start level 3 with 40 exp, end level 5 with 20 exp, and NextExp 100 for
            // level 3 and 150 for level 4 give 20 + 150 + (100 − 40) = 230.
            int pcStartLevel = 0;
            int experienceStartLevel = 0;
            GHStage.instance.GetStartLevelExp(out pcStartLevel, out experienceStartLevel);

            int endLevel = playerEntity.nLev;
            bool raiseLevel = false;
            GlobalData.PlayerAttribute endLevelPlayerAttribute = GlobalData.instance.playerDataMap[player.classType].playerAttributeMap[endLevel];

            if (endLevel < pcStartLevel)
            {
                Debug.LogError(string.Format("tempLevel : {0}, startLevel : {1}", endLevel, pcStartLevel));
            }
            else if (endLevel == pcStartLevel)
            {
                totalGainedExp = playerEntity.iExp - experienceStartLevel;
            }
            else
            {
                raiseLevel = true;
                totalGainedExp = playerEntity.iExp;

                // Each level strictly between the start and end levels adds its full NextExp. The
                // loop stops with endLevel equal to pcStartLevel, and the start level adds only
                // what was left to earn in it.
                endLevel -= 1;
                for( ; endLevel > pcStartLevel; --endLevel )
                {
                    endLevelPlayerAttribute = GlobalData.instance.playerDataMap[player.classType].playerAttributeMap[endLevel];
                    totalGainedExp += endLevelPlayerAttribute.NextExp;
                }

                if (endLevel != pcStartLevel)
                {
                    Debug.LogError(string.Format("tempLevel : {0}, startLevel : {1}", endLevel, pcStartLevel));
                }

                endLevelPlayerAttribute = GlobalData.instance.playerDataMap[player.classType].playerAttributeMap[endLevel];
                totalGainedExp += endLevelPlayerAttribute.NextExp - experienceStartLevel;
            }

            // The result UI gets the attributes of the final server level, not the loop's
            // endLevel.
            endLevelPlayerAttribute = GlobalData.instance.playerDataMap[player.classType].playerAttributeMap[playerEntity.nLev];
            StageResultUI.instance.SetExpUI(totalGainedExp, raiseLevel, endLevelPlayerAttribute);
        }

        gHGlobal.UpdateCurrentCharacterStamina(msgRestult.eCharacter.nStamina, TG.GetDateTimeFromSystemTime(msgRestult.eCharacter.timeLastRefreshStamina), TG.GetDateTimeFromSystemTime(msgRestult.eCharacter.timeCurrentTime));

        // Adds only the difference between the server's gold and the amount
        // GHStage.StageEarnedGold reports. For example, 500 from the server with 300 reported adds
        // 200.
        int earnedGold = msgRestult.nAddGold - GHStage.StageEarnedGold();
        GHGlobal.instance.UserGold += earnedGold;

        // 보상으로 크리스탈을 획득했다면 저장
        if (msgRestult.sAddFreeCrystal > 0)
        {
            gHGlobal.UserCrystal += msgRestult.sAddFreeCrystal;
        }

        // Sends quest data that was held back, after all the reward changes above are applied.
        Client.UserInfo.QuestData.SendDelayedQuestData();
        msgRestult = null;
    }

    /// <summary>
    /// Applies a day-dungeon clear reply. It sets the second drop id, stores the item rewards, adds
    /// the server's gold in full and starts the result animation. This path has no experience or
    /// stamina handling.
    /// </summary>
    public void OnReceiveStageDayDungeonClearResult(byte[] byteData)
    {
        SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO msgRestult = new SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO(byteData);

        if (GHGlobal.ShowDebugLog)
        {
            Debug.LogWarning(string.Format("{0}, {1}, {2}", msgRestult.eCharacter.eid, msgRestult.eCharacter.nLev, msgRestult.eCharacter.iExp));
        }

        if (StageResultUI.instance)
        {
            StageResultUI.instance.dropSecondID = msgRestult.cItemCashReward.cid;
            StageResultUI.instance.SetDropSecondExpendValue(msgRestult.cidItemCashRewardExtendValue);
            StageResultUI.instance.OnReceiveStageClearResult();
        }

        // 아이템 파일 기록
        ProcessStageDayDungeonClearReward(msgRestult);

        // 보상으로 골드를 획득했다면 저장
        GHGlobal.instance.UserGold += msgRestult.nAddGold;


        Client.UserInfo.QuestData.SendDelayedQuestData();

        // StageResultUI.instance is used here without the null check used above.
        StageResultUI.instance.DayDungeonResultAnimation(msgRestult);
    }

    /// <summary>
    /// Public entry point for window-dungeon results. It forwards to the same level and experience
    /// update used for stage clears.
    /// </summary>
    public void ProcessStageClearCharacterExpWindowdungeon(Server.ClassType classType, int level, int currentExp)
    {
        ProcessStageClearCharacterExp(classType, level, currentExp);
    }

    /// <summary>
    /// Stores the server's experience and level on the class attribute and updates the player's exp
    /// bar. In normal, raid and window-dungeon modes, a level change also runs the skill check and
    /// LevelUp. The user's MaxLevel is raised when this class passes it.
    /// </summary>
    void ProcessStageClearCharacterExp(Server.ClassType classType, int level, int currentExp)
    {
        Client.ClassAttribute classAttribute = GHGlobal.classAttributeMap[classType];

        GlobalData.PlayerData playerData = GlobalData.instance.playerData[((int)classType)];

        // A missing level only gets a log line here; the lookup on the next line still runs.
        if ( !playerData.playerAttributeMap.ContainsKey( level ) )
        {
            Debug.Log(string.Format("Level = {0}, playerData.playerAttributeMap = {1}", level, playerData.playerAttributeMap.Count));
        }

        int nextLevelExp = playerData.playerAttributeMap[level].NextExp;

        classAttribute.Exp = currentExp;

        if (Player.Players.ContainsKey(classType))
        {
            Player.Players[classType].SetExpBar(nextLevelExp != 0 ? currentExp / nextLevelExp : 0);
        }

        // 플레이어 레벨업
        if (GHGlobal.GameMode.StageNormal == StagePropertie.GameMode
            || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid
            || StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
        {
            if (classAttribute.Level != level && Player.Players.ContainsKey(classType))
            {
                // The level is set one below the target while the skill check and LevelUp run, and
                // the line after this block then assigns the real level.
                classAttribute.Level = level - 1;
                // 스킬 상용화 획득 체크
                GHGlobal.NewSkillCheck(classType, level);
                Player player = Player.Players[classType];
                player.LevelUp();

            }
        }
        classAttribute.Level = level;

        if (gHGlobal.userInfo.MaxLevel < classAttribute.Level)
        {
            gHGlobal.userInfo.MaxLevel = classAttribute.Level;
        }
    }

    /// <summary>
    /// Writes stage-clear rewards into the global inventories. The first four sItem entries are
    /// read and entries with cid 0 are skipped. The first entry also fills the result UI's main
    /// drop. Items 500012 and 500013 are not stored. Gems go to the gem map with a new-gem alarm,
    /// and other items go to the item map. Collected guardians are then added by UID.
    /// </summary>
    void ProcessStageClearReward(SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO stageClearResult)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("ProcessStageClearReward Start : rewoard itemCount = {0}", stageClearResult.sItem.Length));
        }

        if (StageResultUI.instance)
        {
            StageResultUI.instance.SetBonusItem(stageClearResult.sBounsItem);
        }

		// The loop always reads four entries, so sItem must hold at least four elements.
		for (int i = 0; i < 4; ++i)
		{
			ITEM.ENTITY itemInfo = stageClearResult.sItem[i];
			long itemUID = itemInfo.eid;
			int cid = itemInfo.cid;
			int count = itemInfo.nCount;
			int iGemLeftStyle = itemInfo.iGemLeftStyle;
			int iGemMidStyle = itemInfo.iGemMidStyle;
			int iGemRightStyle = itemInfo.iGemRightStyle;
			if (cid == 0) {
				continue;
			}
			// StageResult에 젬이나 아이템을 보상으로 설정
			if (i == 0 && StageResultUI.instance)
			{
				StageResultUI.instance.dropItemID = cid;
				StageResultUI.instance.rewardItemValue = count;

                if(GlobalDataUtil.instance.GetObjectType(cid) == GlobalDataUtil.ObejctType.Gem)
                {
                    StageResultUI.instance.firstDropGem = new Client.GemInventorySlotData(GlobalData.instance.gemAttributesMap[cid], cid, iGemLeftStyle, iGemMidStyle, iGemRightStyle, itemUID);
                }
                else if(GlobalData.instance.itemAttributesMap.ContainsKey(cid))
                {
                    StageResultUI.instance.firstDropItem = new Client.InventorySlotData(GlobalData.instance.itemAttributesMap[cid], 1, 0, itemUID, iGemLeftStyle, iGemMidStyle, iGemRightStyle, 0, 0, 0);
                }
			}
			// 아이템이 경험치 포션, 각인 석판이 아니라면 아이템 획득
			if (cid != 500012 && cid != 500013)
			{
				if (!GlobalData.instance.itemAttributesMap.ContainsKey(cid) && !GlobalData.instance.gemAttributesMap.ContainsKey(cid))
				{
					Debug.LogError("Stage clear reward ID is Invaild :: " + cid);
				}

				// 보석만 gemInfoMap에 기록
				if (GlobalDataUtil.instance.GetObjectType(cid) == GlobalDataUtil.ObejctType.Gem)
				{
					GlobalData.GemInfoAttribute itemAttribute = GlobalData.instance.gemAttributesMap[cid];
					GHGlobal.inventoryGemUIDMap[itemUID] = new Client.GemInventorySlotData(
						itemAttribute, cid, iGemLeftStyle, iGemMidStyle, iGemRightStyle, itemUID);

					GHGlobal.instance.newGemAlarm.AddID(itemUID);
				}
				else        // 다른 것들은 인벤토리에 추가, 인벤토리에 이미 있다면 아이템 개수만 업데이트
				{
					GlobalData.NormalItemAttribute itemAttribute = GlobalData.instance.itemAttributesMap[cid];
					// An existing stack adds the reward count. A new slot starts at the item's
					// BundleCount and raises a new-item alarm.
					if (GHGlobal.inventoryItemUIDMap.ContainsKey(itemUID))
					{
						GHGlobal.inventoryItemUIDMap[itemUID].count += count;
					}
					else
					{
						GHGlobal.inventoryItemUIDMap[itemUID] = new Client.InventorySlotData(
							itemAttribute, itemAttribute.BundleCount, 0, itemUID, iGemLeftStyle, iGemMidStyle, iGemRightStyle, 0, 0, 0);

						GHGlobal.instance.newItemAlarm.AddID(itemUID);
					}
				}
			}
		}

        // The result UI gets the ids of all collected guardians, including ones the player already
        // owns.
        if (StageResultUI.instance)
        {
            int[] collectedGuardianIDs = new int[stageClearResult.guardianCollectInfo.Count];
            for (int i = 0; i < stageClearResult.guardianCollectInfo.Count; ++i)
            {
                collectedGuardianIDs[i] = stageClearResult.guardianCollectInfo[i].cid;
            }

            if (StageResultUI.instance)
            {
                StageResultUI.instance.SetGetGuardianIDs(collectedGuardianIDs);
            }
        }

		for (int i = 0; i < stageClearResult.guardianCollectInfo.Count; ++i)
		{
			GUARDIAN.ENTITY_LEV guardianData = stageClearResult.guardianCollectInfo[i];

			int cid = guardianData.cid;
			long itemUID = guardianData.eid;

			Client.GuardianInfo newGuardian = new Client.GuardianInfo(itemUID, cid, guardianData.nLev, 1, 0); // 가디언 생성
			int monsterBaseID = GlobalData.GetGuardianAttributeByGuardianID(cid).GuardianBaseID;
			newGuardian.monsterAttribute = GlobalData.instance.monsterAttributeMap[monsterBaseID];

			// 가디언 알람 추가
			gHGlobal.newGuardianAlarm.AddID(newGuardian.itemUID); // AddGuardianAlarm
			gHGlobal.AddNewMonsterCheck(monsterBaseID);

			// A guardian whose UID is already in the map is not added again, so a repeated reward
			// leaves the existing entry unchanged.
			if (false == gHGlobal.guardianInfoMap.ContainsUID(newGuardian.itemUID))
			{
				gHGlobal.guardianInfoMap.AddGuardian(newGuardian);
			}
			else
			{
				// 이미 존재하는 가디언의 경우 받지 않는다.
			}
		}
    }

    /// <summary>
    /// Day-dungeon version of the reward writer. Every non-zero entry except 500012 and 500013 is
    /// treated as a normal item, with no gem branch.
    /// </summary>
    void ProcessStageDayDungeonClearReward(SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO stageClearResult)
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("ProcessStageClearReward Start : rewoard itemCount = {0}", stageClearResult.sItem.Length));
        }

        if (StageResultUI.instance)
        {
            StageResultUI.instance.SetBonusItem(stageClearResult.sBounsItem);
        }

        for (int i = 0; i < 4; ++i)
        {
            ITEM.ENTITY itemInfo = stageClearResult.sItem[i];
            long itemUID = itemInfo.eid;
            int cid = itemInfo.cid;
            int count = itemInfo.nCount;
            int iGemLeftStyle = itemInfo.iGemLeftStyle;
            int iGemMidStyle = itemInfo.iGemMidStyle;
            int iGemRightStyle = itemInfo.iGemRightStyle;
            if (cid == 0)
            {
                continue;
            }
            // StageResult에 젬이나 아이템을 보상으로 설정
            if (i == 0 && StageResultUI.instance)
            {
                StageResultUI.instance.dropItemID = cid;
                StageResultUI.instance.rewardItemValue = count;
            }
            // 아이템이 경험치 포션, 각인 석판이 아니라면 아이템 획득
            if (cid != 500012 && cid != 500013)
            {
                if (!GlobalData.instance.itemAttributesMap.ContainsKey(cid))
                {
                    Debug.LogError("Stage clear reward ID is Invaild :: " + cid);
                }

                // 다른 것들은 인벤토리에 추가, 인벤토리에 이미 있다면 아이템 개수만 업데이트
                {
                    GlobalData.NormalItemAttribute itemAttribute = GlobalData.instance.itemAttributesMap[cid];
                    if (GHGlobal.inventoryItemUIDMap.ContainsKey(itemUID))
                    {
                        GHGlobal.inventoryItemUIDMap[itemUID].count += count;
                    }
                    else
                    {
                        // A new slot here starts at BundleCount times the reward count. For
                        // example, a bundle of 5 with count 2 starts at 10.
                        GHGlobal.inventoryItemUIDMap[itemUID] = new Client.InventorySlotData(
                            itemAttribute, itemAttribute.BundleCount * count, 0, itemUID, iGemLeftStyle, iGemMidStyle, iGemRightStyle, 0, 0, 0);

                        GHGlobal.instance.newItemAlarm.AddID(itemUID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prepares a stage result request. It records stageID as the last played stage even when it
    /// returns false. It returns false when there is no stage or the request was already marked as
    /// sent. Otherwise it marks the stage as sent and resets the result UI's main drop, so a
    /// repeated call cannot send a second request.
    /// </summary>
    bool PreSendStageResultRequest(int stageID)
    {
        GHGlobal.instance.userInfo.lastPlayStage = stageID;

        if (GHStage.instance == null)
        {
            Debug.LogError("GHStage.instance == null", this.transform);
            return false;
        }

        if (GHStage.instance.isSendStageResultRequest)
        {
            return false;
        }

        GHStage.instance.isSendStageResultRequest = true;

        if (StageResultUI.instance)
        {
            StageResultUI.instance.dropItemID = 0;
            StageResultUI.instance.rewardItemValue = 0;
        }
        return true;
    }
}
