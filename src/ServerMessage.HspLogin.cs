using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Server;
using static Server.MsgStruct;
using Hanoi;

public partial class ServerMessage : MonoBehaviour
{
	IEnumerator CloseGlobalShowUICo()
	{
		yield return null;
		InfiniteShowWaitingUI = false;
		while (instance.ServerConnectWaitIcon != null && instance.ServerConnectWaitIcon.gameObject.activeInHierarchy && UICamera.nextEnableClickTime > Time.realtimeSinceStartup)
		{
			yield return null;
		}

		yield return null;
		ShowGlobalUI(GlobalUIType.None);
	}

	static float iOSVersion
	{
		get 
		{
			float result = -1.0f;
			string versionString = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			string majorString = versionString.Split('.')[0];
			float.TryParse(majorString, out result);

			Debug.Log(string.Format("versionString:{0}, SystemInfo.operatingSystem:{1}, osVersion:{2}, {3}", versionString, SystemInfo.operatingSystem, result, majorString));
			return result;
		}
	}

    IEnumerator Start()
    {
        yield return StartCoroutine(SetServerIP());
		gHGlobal = GHGlobal.instance;
		while(GetLoc.loc == null || GetLoc.loc.currentLanguage == null) {
			yield return null;
		}
    }

    public IEnumerator ReadyToConnectLoginServer()
    {
		while(TitleScene.hspAgreeTerms == false) {
			yield return null;
		}
		while(string.Empty == GHGlobal.AuthTicket || hostServeriPEndPoint == null)
		{
			yield return null;
		}
		connectToServerTryCount++;
		if(GHGlobal.ShowServerLog)
			print(string.Format("connectToLoginServerTryCount::{0}", connectToServerTryCount));

        if (connectToServerTryCount < 10)
        {
            gHGlobal.mainThreadExcuteNetworkFn.Add(StartConnectLoginServer);
        }
        else
        {
            connectToServerTryCount = 0;
            gHGlobal.mainThreadExcuteNetworkFn.Add(ShowConnectServerGuideUIMainTh);
        }

    }

	void OnApplicationPause(bool isPaused)
	{
		if (isPaused == false)
		{
			PerftestManager.C();
		}

		Debug.Log(string.Format("OnApplicationPause isPause = {0}", isPaused));
		isPaused = !isPaused;
		AppStateChange(isPaused);
	}

	private void AppStateChange(bool isPaused)
	{
		StopCoroutine("DelayDisconnectChattingSocket");

		if (GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("AppStateChange Start : {0}", isPaused));
		if (disableAppStateChange)
		{
			if (isPaused)
			{
				if (GHGlobal.ShowDebugLog)
					Debug.Log(string.Format("disableAppStateChange {0}", disableAppStateChange));
				disableAppStateChange = false;
				return;
			}

		}

		if (gHGlobal)
			gHGlobal.SavePlayerPrefs();

		if (GHGlobal.UserUID == 0)
		{
			Debug.Log("GHGlobal.UserUID == 0 AppStateChange return");

			return;
		}


		if (HSPCore.GetInstance() == null)
		{
			Debug.Log("HSPCore.GetInstance() == null");
			return;
		}

		if (isPaused)
		{
			Debug.Log("go to Foreground ServerMessage");
			EtceteraUtil.AlertCancelEvent();
			System.GC.Collect();
			ResetNotifications();

			if(TutorialProcess.instance == null) {
				if(StagePropertie.GameMode == GHGlobal.GameMode.Adventure 
				   || StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar 
				   || StagePropertie.GameMode == GHGlobal.GameMode.BossRaid)
				{
					if(GHMenu.instance != null
					   && !StageResultUI.instance.GetResultPanelLive()
					   && !GHMenu.instance.Get_isLiveShowMenu()
					   && !StageOption.instance.Live_StageOptionObj()
					   && !GiveUpStage.instance.Live_GiveUpStageObj()
					   && !StageResultUI.instance.IsLiveStageReustUI
					   && !GetRewardWindow.stageInstance.gameObject.activeInHierarchy
					   && !AddFriendWindow.instance.gameObject.activeInHierarchy
					   && !ReviveUI.Instante.gameObject.activeInHierarchy
					   && !GHGlobal.instance.IsLiveChattingUI)
					{
						StartCoroutine(ShowMenuCo());
					}
				}
			}

			if (CashBuyWindow.instance != null && CashBuyWindow.instance.gameObject.activeInHierarchy && !CashBuyWindow.waitForServerResult)
			{
				Debug.Log("StartCoroutine(RefreshCashSop())");
				StartCoroutine(RefreshCashSop());
			}

			if (GHGlobal.ShowDebugLog)
				Debug.Log(string.Format("{0}, {1}", HspCbManager.LoginCB.loginSuccess, SocketConnected(gameServerSocket)));

			if (HspCbManager.LoginCB.loginSuccess)
			{
				if (SocketConnected(gameServerSocket))
				{
					if (gHGlobal.cdnAddressDownComplete)
					{
						if (popupMessageCountQueue > 0 || resultTrigger.ContainsKey(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_CASH) || CashBuyWindow.waitForServerResult)
						{
							if (StagePropertie.ingMoveReviewURL)
							{
								StagePropertie.ingMoveReviewURL = false;
								DecreasePopupMessageCountQueue();
							}
						}
						else
						{
							StartConnectHspAndGoblinHunterServer(false, true);
							instance.RequestLastUpdateStamina();
							if (isGameServerSocketReady)
							{
								if (SocketConnected(instance.publicChatSocket.socket) == false)
									OnDisconnectedChat(null);
							}
						}
					}
				}
				else
				{
					OnDisconnectServer();
				}
			}
			else
			{
				Debug.Log("App state Change Start Hsp Login");
				if (HspCbManager.LoginCB.LoginObjectCount() == 0)
				{
					StartOnConnectGameserverStartHspLogin();
				}
			}
		}
		else
		{
			Debug.Log("go to Background ServerMessage");
			if (gHGlobal) {
				gHGlobal.StopStaminaButtonUI();
			}

			if (GHGlobal.instance) {
				GHGlobal.instance.SetLocalNotiStageStamina();
			}
			
			StartCoroutine("DelayDisconnectChattingSocket");
		}
	}


	IEnumerator DelayDisconnectChattingSocket()
	{
		yield return new WaitForSeconds(300.0f);
		SocketClose(publicChatSocket.socket);
		SocketClose(guildChatSocket.socket);
	}

	void StartOnConnectGameserverStartHspLogin()
	{
		if (GHGlobal.ShowDebugLog)
			Debug.LogWarning("StartOnConnectGameserverStartHspLogin");

		StopCoroutine("OnConnectGameserverStartHspLogin");
		StartCoroutine("OnConnectGameserverStartHspLogin");
	}

	IEnumerator OnConnectGameserverStartHspLogin()
	{
		SendToHeartBeat();

		while (ingWaitHeartBeat)
		{
			yield return null;
		}

		StartHspLogin(null);
	}

	IEnumerator ShowMenuCo()
	{
		yield return new WaitForSeconds(0.5f);
		GHMenu.instance.ShowMenu();
	}

	public IEnumerator RefreshCashSop()
	{
		Debug.Log("RefreshCashSop");
		CashBuyWindow.instance.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		CashBuyWindow.instance.ShowLastItemList();
	}

	void RequestLastUpdateStamina()
	{
		if (GHGlobal.instance == null || GHGlobal.instance.userInfo == null)
			return;

		GHGlobal.instance.RefreshStaminaInfo();
	}

	public static void ResetNotifications()
	{
		GHGlobal.instance.CancelLocalNotification();
	}
	public static void IncreasePopupMessageCountQueue()
	{
		GHGlobal.instance.mainThreadExcuteFn.Add(instance.DelayIncreasePopupMessageCountQueue);
	}
	
	void DelayIncreasePopupMessageCountQueue()
	{
		popupMessageCountQueue++;
		if(GHGlobal.ShowDebugLog)
			TG.LogCallStack(1, string.Format("popupMessageCountQueue ++ , {0}", popupMessageCountQueue));
	}

	public static void DecreasePopupMessageCountQueue()
	{
		GHGlobal.instance.mainThreadExcuteFn.Add(instance.DelayDecreasePopupMessageCountQueue);
		
	}

	void DelayDecreasePopupMessageCountQueue()
	{
		popupMessageCountQueue--;
		if(GHGlobal.ShowDebugLog)
			TG.LogCallStack(1, string.Format("popupMessageCountQueue -- , {0}", popupMessageCountQueue));
	}

	public static void ResetNextEnableTimeStartConnectHspAndGoblinHunterServer()
	{
		NextEnableTimeStartConnectHspAndGoblinHunterServer = 0.0f;
		if (instance)
		{
			instance.enableReconnectWindowTime = Time.realtimeSinceStartup + 5.0f; 
		}

	}

	static float NextEnableTimeStartConnectHspAndGoblinHunterServer
	{
		get
		{
			return nextEnableTimeStartConnectHspAndGoblinHunterServer;
		}
		set
		{
			nextEnableTimeStartConnectHspAndGoblinHunterServer = value;
		}
	}

	//! 서버 접속 혹은 재접속 함수 : 접속해체 안되면 재접속, 연결되어있으면 pass
	public void StartConnectHspAndGoblinHunterServer(bool firstLogin = false, bool callFromForeground = false)
	{
		if (GHGlobal.ShowDebugLog)
			TG.LogCallStack(2, string.Format("StartConnectHspAndGoblinHunterServer , {0}", popupMessageCountQueue));
		
		// 0.9초 단위로 연결 시도 제한
		if (NextEnableTimeStartConnectHspAndGoblinHunterServer > Time.realtimeSinceStartup)
		{
			Debug.LogWarning("nextEnableTimeStartConnectHspAndGoblinHunterServer > Time.realtimeSinceStartup");
			return;
		}

		NextEnableTimeStartConnectHspAndGoblinHunterServer = Time.realtimeSinceStartup + 1.0f - 0.1f;

		ShowGlobalUI(GlobalUIType.ConnectWaitIcon);

		#if !UNITY_EDITOR
		if(HSPCore.IsLoggedIn == false) {
			StartHspLogin(new HspCbManager.LoginCB(loginCB, callFromForeground));
		} else {
		#endif
			if(hostServeriPEndPoint != null) {
				StartOnConnectGameserverStartHspLogin();
			}
		#if !UNITY_EDITOR
		}
		#endif
	}

	public void StartHspLogin(HspCbManager.LoginCB logCB)
	{
		if (GHGlobal.ShowDebugLog)
			Debug.Log("StartHspLogin");

		CreateHSPInstance();

		disableAppStateChange = true;

		if(logCB == null)
		{
			if (HSPCore.GetInstance() != null && HSPCore.IsLoggedIn == true)
			{
				Debug.Log("자동 로그인 호출");
				HSPCore.GetInstance().Login(false, new HspCbManager.AutoLoginCB());
			}
			disableAppStateChange = false;
		}
		else
		{
			int firstLogin = PlayerPrefs.GetInt("HspFirstLogin");
			if (firstLogin != 1)
			{
				Debug.Log("StartHspLogin FirstLogin");

				if(GetLastLoginType() == HSPCore.HSPOAuthProviderType.GUEST)
				{
					Debug.Log("FirstLogin -> Guest");

					isFirstLoginSave = true;
					HSPCore.GetInstance().Login(HSPCore.HSPOAuthProviderType.GOOGLE, logCB); 
				}
				else
				{
					Debug.Log("FirstLogin -> Not Guest");

					HSPCore.GetInstance().Login(GetLastLoginType(), logCB); 
				}
			}
			else
			{
				if (GHGlobal.ShowDebugLog)
					Debug.Log(string.Format("StartHspLogin Login, fn = {0}", logCB == null || logCB.fn == null? "fn == null": logCB.fn.ToString()));

				isFirstLoginSave = false;
				HSPCore.GetInstance().Login(GetLastLoginType(), logCB); 
			}
		}
	}
	void CreateHSPInstance()
	{
		HSPCore core = HSPCore.GetInstance();
		if (core == null)
		{
			Debug.Log("HSPCore.CreateInstance");
			HSPCore.CreateInstance();
		}
	}
	public void StartHspReLogin()
	{
		if(HspCbManager.LoginCB.LoginObjectCount() > 0) {
			if (GHGlobal.ShowDebugLog)
				Debug.Log("StartHspReLogin::HspCbManager.LoginCB.ingLogin return");	
		    InfiniteShowWaitingUI = false;
			return;
		} 

		if (GHGlobal.ingFaceMapping) {
			HSPCore.GetInstance().Login(HSPCore.HSPOAuthProviderType.FACEBOOK, new HspCbManager.LoginCB(loginCB));
		} else {
			HSPCore.GetInstance().Login(HSPCore.HSPOAuthProviderType.GOOGLE, new HspCbManager.LoginCB(loginCB));
		}
	}

	public static string GetLoginTypeString()
	{
		string result = string.Empty;
		HSPCore.HSPOAuthProviderType lastLoginType = instance.GetLastLoginType();
		switch (lastLoginType)
		{
		case HSPCore.HSPOAuthProviderType.GUEST:
			result = GetLoc.Get("_LoginTypeGuest");
			break;
		case HSPCore.HSPOAuthProviderType.GOOGLE:
			result = GetLoc.Get("_LoginTypeGuestGoogle");
			break;
		case HSPCore.HSPOAuthProviderType.FACEBOOK:
			result = GetLoc.Get("_LoginTypeGuestFacebook");
			break;
		default:
			Debug.LogWarning(string.Format("Invalid Type : {0}", lastLoginType));
			break;
		}

		return result;
	}

	public HSPCore.HSPOAuthProviderType GetLastLoginType()
	{
		HSPCore.HSPOAuthProviderType lastLoginType = HSPCore.HSPOAuthProviderType.GUEST;

		string lastLoginString = PlayerPrefs.GetString("HSP_LastLoginType");

		switch (lastLoginString)
		{
		case "HSPGOOGLE":
			lastLoginType = HSPCore.HSPOAuthProviderType.GOOGLE;
			break;
		case "HSPFACEBOOK":
			lastLoginType = HSPCore.HSPOAuthProviderType.FACEBOOK;
			break;
		case "HSPGUEST":
			lastLoginType = HSPCore.HSPOAuthProviderType.GUEST;
			break;
		default:
			lastLoginType = HSPCore.HSPOAuthProviderType.GOOGLE;
			break;
		}

		if (GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("GetLastLoginType : {0}", lastLoginType));
		return lastLoginType;
	}
	public static void SetLastLoginType()
	{
		string type = string.Empty;

		HSPCore.HSPLoginType loginType = HSPCore.GetInstance().GetLoginType();

		switch (loginType)
		{
		case HSPCore.HSPLoginType.GOOGLE:
			PlayerPrefs.SetString("HSP_LastLoginType", "HSPGOOGLE");
			type = "HSPGOOGLE";
			break;
		case HSPCore.HSPLoginType.FACEBOOK:
			PlayerPrefs.SetString("HSP_LastLoginType", "HSPFACEBOOK");
			type = "HSPFACEBOOK";
			break;
		case HSPCore.HSPLoginType.GUEST:
			PlayerPrefs.SetString("HSP_LastLoginType", "HSPGUEST");
			type = "HSPGUEST";
			break;
		}

		if (GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("SaveHspLoginType = {0}", type));
		PlayerPrefs.Save();
	}

	public IEnumerator ReqItemDeliveryBeforeWaitServerCo(long _transactionId, List<HSPItemDelivery.HSPItemInfo> _itemInfoList, string _receipt)
	{
		while (!instance.isGameServerSocketReady) yield return null;
		yield return null;
		Debug.Log("ReqItemDeliveryBeforeWaitServer, transactionID : " + _transactionId);

		HspCbManager.ReqItemDeliveryBeforeWaitServer(_transactionId, _itemInfoList, _receipt);
	}

	public void loginCB(HSPResult result, bool isPlayable)
	{
		HSPCore.HSPState state = HSPCore.GetInstance().GetState();
		if (GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("loginCB result : {0}, isPlayable : {1}, hspCoreState : {2}", result.IsSuccess(), isPlayable, state));	
		if (result.IsSuccess() && AccountSetting.prevLoadResult == AccountSetting.HSPMappingPrevLoadResult.NowMapping) {
			AccountSetting.prevLoadResult = AccountSetting.HSPMappingPrevLoadResult.ReLoginSuccess;
		}

		HSPServiceProperties serviceProperties = HSPCore.GetInstance().GetServiceProperties();
        HSPServiceProperties.HSPLaunchingState launchingState = serviceProperties.GetLaunchingState();
        string LaunchingStateString = "";
        switch (launchingState)
        {
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_OK:
                LaunchingStateString = "HSPLaunchingState : OK";
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_GAME_INFO_FAIL:
                LaunchingStateString = GetLoc.Get("_등록되지 않은 게임입니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_CLIENT_VERSION_FAIL:
                LaunchingStateString = GetLoc.Get("_필수 업그레이드해야 하는 최신 버전의 게임이 발견되었습니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_CLIENT_LATESET_VERSION_EXIST:
                LaunchingStateString = GetLoc.Get("_권장 업그레이드해야 하는 최신 버전의 게임이 발견되었습니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_HANGAME_INSPECTION:
                LaunchingStateString = GetLoc.Get("_한게임 점검 중입니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_GAME_INSPECTION:
                LaunchingStateString = GetLoc.Get("_게임 점검 중입니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_PLATFORM_INSPECTION:
                LaunchingStateString = GetLoc.Get("_플랫폼 점검 중입니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_BLOCKED_DEVICE:
                LaunchingStateString = GetLoc.Get("_차단된 기기입니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_NOT_USABLE_DEVICE:
                LaunchingStateString = GetLoc.Get("_사용할 수 없는 기기입니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_RESOURCE_UPDATE_FAIL:
                LaunchingStateString = GetLoc.Get("_리소스 업데이트에 실패했습니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_SERVICE_CLOSED:
                LaunchingStateString = GetLoc.Get("_서비스가 종료되었습니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_ACCESS_DENIED:
                LaunchingStateString = GetLoc.Get("_서버와의 연결에 실패했습니다.");
                break;
            case HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_INTERNAL_ERROR:
                LaunchingStateString = GetLoc.Get("_내부 오류 입니다.");
                break;
            default:
                LaunchingStateString = GetLoc.Get("_서버와의 연결에 실패했습니다.");
                break;
        }

		if (launchingState != HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_OK)
			Debug.Log(string.Format("launchingState != HSPServiceProperties.HSPLaunchingState.HSP_LAUNCHINGSTATE_OK) : {0}", LaunchingStateString));

		if (result.IsSuccess())
		{
			if (state == HSPCore.HSPState.HSP_STATE_INIT || state == HSPCore.HSPState.HSP_STATE_ONLINE)
			{
				if (isPlayable)
				{
					Debug.Log(string.Format("GH Hsp ID : {0}", HSPCore.GetInstance().GetMemberNo()));
					print(string.Format("StartConnectHspAndGoblinHunterServer, UID = {0}", GHGlobal.UserDeviceUID));

					if (StagePropertie.GameMode != GHGlobal.GameMode.Title && gameServeriPEndPoint != null)
					{
						if (GHGlobal.ShowDebugLog)
							Debug.Log("ReadyToConnectGameServer 1");
						SendToHeartBeat();
					}
					else
					{
						if (GHGlobal.ShowDebugLog)
							Debug.Log(string.Format("ReadyToConnectLoginServer {0}, {1}", StagePropertie.GameMode, gameServeriPEndPoint));
						BeginServerConnect();
					}
				}
				else
				{
					Debug.LogWarning("게임을 실행할 수 없습니다. : isPlayable == false");
				}
			}
			else
			{
				string strErrorResult = string.Empty;
				strErrorResult += string.Format("HSP Login Failed - error = {0}\n", result);
				strErrorResult += string.Format("Detail Error code = {0}, domain = , detail = \n", result.GetCode(), result.GetDomain(), result.GetMessage());
				strErrorResult += string.Format("HSP state = {0}\n", HSPCore.GetInstance().GetState());
				GHGlobal.AddLog(strErrorResult);
			}
		}
		else
		{
			string strErrorResult = string.Empty;
			strErrorResult += string.Format("HSP Login Failed - error = {0}\n", result);
			strErrorResult += string.Format("Detail Error code = {0}, domain = , detail = \n", result.GetCode(), result.GetDomain(), result.GetMessage());
			strErrorResult += string.Format("HSP state = {0}\n", HSPCore.GetInstance().GetState());

			GHGlobal.AddLog(strErrorResult);
		}
		result.Dispose();
	}

    public void SendToHeartBeat()
    {
		ingWaitHeartBeat = true;
        SEMSSAGE_HEART_BEAT_FROM_CLIENT msg = new SEMSSAGE_HEART_BEAT_FROM_CLIENT();
		SendToServer(msg, Definition.Protocol.CGNETMESSAGE_HEART_BEAT_CLIENT
					 , null, true, true);
    }
		
	void BeginServerConnect()
	{
		InitServerConnect();
		StartCoroutine("ReadyToConnectLoginServer");
	}

	void InitServerConnect()
	{
		InfiniteShowWaitingUI = true;

		StopCoroutine("ServerConnectingUICo");
        StopCoroutine("ReadyToConnectLoginServer");
		ingTryConnect = false;
	}

	public void SendChangeSelectCharacter(long unselectCharacterUID, long selectCharacterUID, short startClassType)
	{
		SMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER msg = new SMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER();
		msg.eidCharacterSelect = selectCharacterUID;
		msg.eidCharacterUnselect = unselectCharacterUID;
		msg.sStartClassType = startClassType;
		SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_SELECT_CHARACTER,
			(byte[] _byte) =>
			{
				SMESSAGE_RESULT_INT_GAME result = new SMESSAGE_RESULT_INT_GAME(_byte);
				if (result.nResult != 1)
				{
					ErrorDefinition.ShowErrorConfirmMessage(result.nResult);
					return;
				}

				gHGlobal.userInfo.startCharacterClassType = (ClassType)startClassType;
				gHGlobal.RefreshStaminaButtonUI();
			}, true, true);
	}

    public void StartConnectLoginServer()
    {
        try
        {
			LastRequestType = ServerConnectUIType.LoginServerConnectionWait;

			ServerConnectingUI(true);
            
            SocketClose(loginServerSocket);
            loginServerSocket = new Socket(hostServeriPEndPoint.AddressFamily,
                                          SocketType.Stream, ProtocolType.Tcp);
            if (hostServeriPEndPoint != null)
                if (GHGlobal.ShowServerLog)
                Debug.Log(string.Format("로그인 서버에 연결하는 중입니다.{0}", this.hostServeriPEndPoint.Address.ToString()));
            SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
            socketEventArg.RemoteEndPoint = hostServeriPEndPoint;
            socketEventArg.UserToken = new SocketMessage(null, null, ServerType.None,
                                                         Definition.Protocol.NULL_REQUEST,null);            	
            socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(OnConnectLoginServer);
            // A connect that completes at once (false) raises no Completed event.
            if (!loginServerSocket.ConnectAsync(socketEventArg))
                OnConnectLoginServer(loginServerSocket, socketEventArg);
        }
        catch (SocketException sex)
        {
        	if(GHGlobal.ShowServerLog)
        	Debug.LogWarning(string.Format("ReadyToConnectLoginServerWidhEndPoint : {0}",sex.ToString()));
        }
    }

	public void ServerWaitUI(bool state, string logStr = null)
	{
		if (GHGlobal.ShowDebugLog)
			TG.LogCallStack(2, string.Format("ServerWaitUI : {0}, {1}", state, logStr == null ? string.Empty : logStr));

		gHGlobal.mainThreadExcuteFn.Add(() =>
		{
			if(state)
				GHGlobal.SetGuiText(logStr);
		});
		
		if (state)
		{
			ServerConnectingUI(true);
		}
		else
		{
			if (isGameServerSocketReady)
			{
				gHGlobal.mainThreadExcuteFn.Add(ServerWaitingUIEnd);
			}
			else
			{
				if (GHGlobal.ShowDebugLog)
					Debug.Log("isGameServerSocketReady == false");
			}
		}
	}

    public void SetServerWaitingUIStart()
    {
        if (!gHGlobal.mainThreadExcuteFn.Contains(ServerWaitingUIStart))
            gHGlobal.mainThreadExcuteFn.Add(ServerWaitingUIStart);
    }

	ServerConnectUIType LastRequestType
	{
		get { return lastRequestType; }
		set
		{
			lastRequestType = value;
		}
	}

	void ServerWaitingUIStart()
	{
		if (GHGlobal.ShowDebugLog)
			print("StartCoroutine(ServerWaitingUIStart)");
		StopCoroutine("ServerConnectingUICo");
		InfiniteShowWaitingUI = true;
        StartCoroutine("ServerConnectingUICo", ServerConnectUIType.RequestWait);
    }

	void ServerConnectingUIStart()
	{
		if (GHGlobal.ShowDebugLog)
			print("ServerConnectingUIStart");
		StopCoroutine("ServerConnectingUICo");
		InfiniteShowWaitingUI = true;
		StartCoroutine("ServerConnectingUICo", LastRequestType);
	}

	void ServerWaitingUIEnd()
	{
		InfiniteShowWaitingUI = false;
		StopCoroutine("ServerConnectingUICo");
	}

	public static void DisableUICamera(float time, bool init = false)
	{
		if(init)
		{
			UICamera.nextEnableClickTime = 0.0f;
		}

		float nextEnableClickTime = Time.realtimeSinceStartup + time;
		if(nextEnableClickTime < UICamera.nextEnableClickTime)
		{
			return;
		}

		UICamera.nextEnableClickTime = nextEnableClickTime;

		ShowGlobalUI(GlobalUIType.ConnectWaitIcon);
	}

	public void SetWaitUI(bool state)
	{
		if (waitForNicknameInit)
		{
			if (state == true)
				return;
		}
		if (state)
		{
			ShowGlobalUI(GlobalUIType.ConnectWaitIcon);
		}
		else
		{
			DisableServerConnectWaitIcon();
		}
	}

    private void ServerConnectingUI(bool state)
    {
		if (GHGlobal.ShowDebugLog)
        Debug.Log("ServerConnectingUI : " + state);
        if (state)
        {
            gHGlobal.mainThreadExcuteFn.Add(ServerConnectingUIStart);
        }
        else
        {
            gHGlobal.mainThreadExcuteFn.Add(ServerConnectingUIEnd);
        }
    }
    
	void ServerConnectingUIEnd()
    {
		InfiniteShowWaitingUI = false;
        StopCoroutine("ServerConnectingUICo");
    }

	public static void InfiniteShowWaitingUIfromMappingfn(bool _isShow)
	{
		if (GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("ServerMessage.InfiniteShowWaitingUIfromMapping == {0}", _isShow));
		InfiniteShowWaitingUIfromMapping = _isShow;

		if (instance != null)
		{
			ShowGlobalUI(_isShow ? GlobalUIType.ConnectWaitIcon : GlobalUIType.None);
		}
	}

	public static bool InfiniteShowWaitingUI
	{
		get
		{
			return ingServerConnectingUI;
		}
		set
		{
			ingServerConnectingUI = value;
			if (GHGlobal.ShowDebugLog)
				TG.LogCallStack(2, string.Format("InfiniteShowWaitingUI : {0} ", ingServerConnectingUI));
		}
	}
}
