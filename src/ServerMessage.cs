/*
 * Manages a client's server connections and how they look on screen: login, game, public and guild
 * chat, and battle sockets. It registers a response trigger for each protocol request and removes
 * it after a timeout. It handles a dropped connection by restarting the login flow, retrying, or
 * showing a reconnect window. It reads the live game server address from the HSPCore service
 * properties and resolves it to an endpoint. Awake must run first: it sets the static instance,
 * wires the socket callbacks and caches the UI objects that the static ShowGlobalUI family
 * toggles.
 */
using static SimpleSocket;
using Server;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net;
using System.Net.Sockets;
using static Server.MsgStruct;
using static Definition;
using System.IO;

public partial class ServerMessage : MonoBehaviour
{ 
#region 타임아웃 관련 및 Trigger 관련 기본설정
	
	//Trigger 기본 대기시간
	public const float DefaultMaxWaitRequestTime = 600f;
	
	// 최대로 기다리는 서버 연결/요청과 대기시간
	private const float MaxWaitSendTime = 1f;

	private const float AddTimeNextEnableTimeStartConnectHspAndGoblinHunterServer = 1f;

	// LastHspLogin 타입 변경
	private const string HspLastLoginTypeKey = "HspLastLoginType";

	public readonly int MAX_RECEIVE_PACKET_SIZE = 512000;
    /// <summary>
    /// Evaluates to 4, the size in bytes of an Int32.
    /// </summary>
    public static readonly int SOCKET_SIZEOF = sizeof (Int32);

	//프로토콜 버전이 맞습니다를 뿌리지 않아서 일단 버전 1 처리.
	//서버 1534 이후 방어
	public int iVersion = 1;

	/// <summary>
	/// The singleton is set in Awake and cleared in OnDestroy, but only when the destroyed object
	/// is the current instance.
	/// </summary>
	public static ServerMessage instance;

	#region 라미디아
	// 응답이 오면 지우고 로그인 끝나면 로그인 끝났다는 콜백 보냄
	public System.Action LoginEndCallBack = null;
	#endregion 라미디아

#region Trigger

	/// <summary>
	/// Maps each protocol to its own map of pending triggers. The inner key is a unique number from
	/// removeTriggerKeyIndex, so several requests on one protocol can wait at the same time. A
	/// timeout removes only the inner entry. The protocol key stays once it has been created.
	/// </summary>
	Dictionary<Definition.Protocol, Dictionary<int, TriggerParam>> resultTrigger =
			  new Dictionary<Definition.Protocol, Dictionary<int, TriggerParam>>();

	// 다른 코루틴의 실행유무에 관계없이 TriggerClear 코루틴이 실행될 수 있으므로
	// 혹시 가장 마지막 코루틴을 실행완료했을 때 트리거가 정상적으로 지워지지 않는 버그 방지
	public bool IsResultTriggerContainsKey( Protocol findKey )
	{
		return resultTrigger.ContainsKey( findKey );
	}

	/// <summary>
	/// Static, so it is shared by every instance. It is pre-incremented before each use, so the
	/// first key is 1 and no two registrations in a session get the same key.
	/// </summary>
	private static int removeTriggerKeyIndex = 0;
	/// <summary>
	/// Waits DefaultMaxWaitRequestTime (600 seconds) and has no timeout callback.
	/// </summary>
	internal void SetMessageTrigger(Definition.Protocol protocol, TriggerParam cb)
	{
		SetMessageTrigger(protocol, cb, null, DefaultMaxWaitRequestTime);
	}

	/// <summary>
	/// Same wait as above, but runs timeOverCB if the trigger is still registered when the wait
	/// ends.
	/// </summary>
	internal void SetMessageTrigger(Definition.Protocol protocol, TriggerParam cb, VoidFn timeOverCB)
	{
		SetMessageTrigger(protocol, cb, timeOverCB, DefaultMaxWaitRequestTime);
	}

	// 델리게이트가 지정되어 있지않을 경우(null) 델리게이트안에 에디터삭제 코드, 언링크 등이 포함되어 있을 경우 nullRef가 날 수 있음
	internal void SetMessageTrigger( Protocol protocol, TriggerParam triggerParam, VoidFn timeOverCB,float maxWaitRequestTime )
    {
		// The inner map is created with capacity 1 the first time a protocol is seen.
		if(resultTrigger.ContainsKey(protocol) == false)
			resultTrigger[protocol] =
                                    new Dictionary <int, TriggerParam>(1);

		// MSG 타입별로 딜리게이트를 구분하기 위해 Dictionary로 구성된 등록 패킷의 키 값을 증가시킨다.
		// 동일 기능에서 다른 MSG 타입이 호출이 필요할 경우 별도의 트리거를 할당한다.
		resultTrigger[protocol][++removeTriggerKeyIndex] = (triggerParam);

		if (GHGlobal.ShowServerLog)
			UnityEngine.Debug.Log(string.Format("SetMessageTrigger :: {0}, {1}, {2}, {3}", protocol, removeTriggerKeyIndex, triggerParam.msgToSend, resultTrigger[protocol][removeTriggerKeyIndex].callBackFn));

		// The coroutine gets the inner map itself and the key as it is now. A later increment of
		// the static counter therefore can't change which entry this timeout targets. The
		// coroutine belongs to this MonoBehaviour, so disabling or destroying its GameObject stops
		// the timeout.
		StartCoroutine ( RemoveMessageTrigger(maxWaitRequestTime, resultTrigger[protocol], removeTriggerKeyIndex, timeOverCB) );
        
    }

	/// <summary>
	/// Unity's WaitForSeconds uses scaled time, so a timeScale of 0 holds the timeout. If the entry
	/// is already gone when the wait ends, nothing happens and timeOverCB is not called.
	/// </summary>
	private IEnumerator RemoveMessageTrigger(float maxWaitRequestTime, Dictionary<int, TriggerParam> cbMap, int targetRemoveIndex, VoidFn timeOverCB)
	{
		yield return new WaitForSeconds(maxWaitRequestTime);
		if(cbMap == null)
			yield break;

		// 응답 메시지가 오지 않을 경우에서야 정상적으로 타임아웃짐
		if(cbMap.ContainsKey(targetRemoveIndex)) 
		{
			cbMap.Remove(targetRemoveIndex);
			if(timeOverCB != null) timeOverCB();
		}
	}

	/// <summary>
	/// Checks only the outer key, the same as IsResultTriggerContainsKey. A protocol whose inner
	/// map has been emptied by timeouts still returns true.
	/// </summary>
	internal bool TriggeroverlapCheck(Protocol _resultProtocol)
    {
        if(resultTrigger.ContainsKey(_resultProtocol))
        { 
            return true;
        }
        return false;
    } 

#endregion

	#region 라미디아
	/// <summary>
	/// Fills the event lucky box request from the gacha id and the event flag, then sends it with
	/// both trailing SendToServer flags set to true.
	/// </summary>
	internal void ExecuteEventLuckyBox( long gachaEid, bool appliedEvent, Protocol protocol, ServerMessage.CallBackFn cb )
	{
		CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX sendMessage = new CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX();
		sendMessage.eidGachaInfo = gachaEid;
		sendMessage.bAppliedEvent = appliedEvent;

		// 응답 받으면 트리거 열려야지!!!!
		SendToServer(sendMessage, protocol, cb, true, true);
	}
	#endregion 라미디아
	#region 인피니티
	//인피니티에 코드에서 빼왓음
	internal void ExecuteLuckyBox(int luckyBoxIndex, Server.ClassType classType, Protocol protocol, ServerMessage.CallBackFn cb)
    {
        // The class type is narrowed to short to fit the request field.
        SMESSAGE_REQUEST_OPEN_LUCKY_BOX_CLIENT sendMessage = new SMESSAGE_REQUEST_OPEN_LUCKY_BOX_CLIENT();
        sendMessage.nIndex = luckyBoxIndex;
        sendMessage.sClassType = (short)classType;
        // 응답 받으면 트리거 열려야지!!!!
        SendToServer(sendMessage, protocol, cb, true, true);
    }
    #endregion 인피니티

	/// <summary>
	/// Each of these four helpers opens a confirm-only dialog titled with the localized "에러"
	/// string. They differ only in the message key, and each passes GHGlobal.ErrorComfirmCB as the
	/// confirm action.
	/// </summary>
	public static void TimeOverMessage()
	{
        ConfirmUI.ShowOnlyConfirm(GHGlobal.ErrorComfirmCB, GetLoc.Get("에러"), GetLoc.Get("에러_응답시간초과"));
	}
	public static void DefaultErrorMessage()
	{
        ConfirmUI.ShowOnlyConfirm(GHGlobal.ErrorComfirmCB, GetLoc.Get("에러"), GetLoc.Get("에러_발생"));
	}
	public static void NotEnoughMoneyMessage()
	{
        ConfirmUI.ShowOnlyConfirm(GHGlobal.ErrorComfirmCB, GetLoc.Get("에러"), GetLoc.Get("에러_돈부족"));
	}
	public static void UnknownErrorMessage()
	{
        ConfirmUI.ShowOnlyConfirm(GHGlobal.ErrorComfirmCB, GetLoc.Get("에러"), GetLoc.Get("에러_알수없는에러"));
	}

#endregion

	/// <summary>
	/// Locks the UI camera for 0.5 seconds first. It starts the coroutine by its string name only
	/// when m_go has been cached by Awake.
	/// </summary>
	void OnDisconnectServer()
	{
		DisableUICamera(0.5f);
		DisableDisconnectServerCo();

		if (this.gameObject == null)
		{
			Debug.LogWarning("ServerMessage::gameObject == null");
			return;
		}

		if(m_go != null)
		{
			StartCoroutine("OnDisconnectServerCo");
		}
	}

    bool ingOnDisconnectServerCo = false;
    /// <summary>
    /// Waits one frame before acting. After that the body has no further yields, so the guard flag
    /// is set and cleared within that one frame.
    /// </summary>
    IEnumerator OnDisconnectServerCo()
    {
        yield return null;

        if (ingOnDisconnectServerCo)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("OnDisconnectServerCo::ingOnDisconnectServerCo == true");

            yield break;
        }

        ingOnDisconnectServerCo = true;

        if(GHGlobal.ShowDebugLog)
            print("연결이 끈어졌습니다. 연결을 재시도 합니다.");


		// 연결중 에러 가이드UI가 연속적으로 여러번 나타나는 문제
		if( popupMessageCountQueue == 0 && nextEnableAlertDisconnectGuide > Time.realtimeSinceStartup )
		{
			Debug.Log( "popupMessageCountQueue == 0 && nextEnableAlertDisconnectGuide > Time.realtimeSinceStartup" );
		}
        if ( nextEnableAlertDisconnectGuide > Time.realtimeSinceStartup )
            Debug.Log(string.Format("ingAlertDisconnectServer, {0}", popupMessageCountQueue));


        // The game socket is marked not ready before any reconnect begins.
        isGameServerSocketReady = false;

        // Until the CDN address download has completed, the whole login server connection is
        // restarted. After that, only the game connection is retried, or the reconnect window is
        // shown.
        if (gHGlobal.cdnAddressDownComplete == false)
        {
            AutoConnectLoginServer();
        }
        else
        {
            if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("OnDisconnectServerCo::AutoConnectGameServer "));
            AutoReconnectOrShowReconnectUI();
        }

        ingOnDisconnectServerCo = false;
    }

	void AutoReconnectOrShowReconnectUI()
    {
        if (ingAutoReconnectOrShowReconnectUICoroutine)
        {
            if (GHGlobal.ShowDebugLog) print("ingAutoReconnectOrShowReconnectUICoroutine == true -> return");
            return;
        }

        AutoReconnectOrShowReconnectUICoroutine();
    }

    bool ingAutoReconnectOrShowReconnectUICoroutine = false;
    int autoReconnectOrShowReconnectUIExcuteCount = 0;
    float autoReconnectLastExcuteTime = float.MinValue;
    int connectToServerTryCount;
    GHGlobal gHGlobal;
    public Socket loginServerSocket;
    MemoryStream gameCombineBuffer = new MemoryStream();

    /// <summary>
    /// Each call counts up. A retry runs for counts not divisible by 3 while the game is not
    /// paused. For example, counts 1 and 2 retry, count 3 shows the reconnect window, and counts 4
    /// and 5 retry again. A timeScale of 0 always shows the window.
    /// </summary>
    void AutoReconnectOrShowReconnectUICoroutine()
    {
        autoReconnectOrShowReconnectUIExcuteCount++;
        ingAutoReconnectOrShowReconnectUICoroutine = true;

        if (autoReconnectOrShowReconnectUIExcuteCount % 3 != 0 && Time.timeScale>0f)
        {
            MessageRetryBtn();
        }
        else ShowGlobalUI(GlobalUIType.ReConneWindow);
            
        ingAutoReconnectOrShowReconnectUICoroutine = false;
    }

	/// <summary>
	/// Returns false for a null or not-Connected socket, or when any Poll throws. Otherwise it
	/// polls with a zero timeout: writable or readable returns true, an error state returns false,
	/// and if none of these match the result is still true.
	/// </summary>
	public bool SocketConnected(Socket s)
    {
        try
        {
            bool _return = true;
            if (s == null)
                _return = false;
            else if (!s.Connected)
                _return = false;
            else if (s.Poll(0, SelectMode.SelectWrite))
            {
                // Set _return to true to pass
            }
            else if (s.Poll(0, SelectMode.SelectRead))
            {
                // Set _return to true to pass
            }
            else if (s.Poll(0, SelectMode.SelectError))
            {
                Debug.LogWarning("This Socket has an error.");
                return false;
            }
            
            return _return;
        }
        catch{
            return false;
        }

    }

	/// <summary>
	/// Only the current singleton does the teardown. If the game socket still answers a poll, it
	/// first sends a checkout request with NULL_REQUEST and no callback, then closes every socket.
	/// Any exception is logged as a warning and not rethrown.
	/// </summary>
	void OnDestroy()
	{
		UnityEngine.Debug.Log("ServerMessage OnDestroy");

        if (instance != this)
            return;

        if (instance == this)
            instance = null;

		//GameReStart
		try
		{
            if (gHGlobal != null)
            {
                if (gameServerSocket != null && gameServerSocket.Connected && SocketConnected(gameServerSocket))
                {
                    SMESSAGE_REQUEST_USER_CHECKOUT sendMessage = new SMESSAGE_REQUEST_USER_CHECKOUT();
                    SendToServer(sendMessage, Definition.Protocol.NULL_REQUEST, null, false, true);
                }
            }

            CloseAllSocket(true);
		}
		catch(Exception e)
		{
            UnityEngine.Debug.LogWarning(e.Message);
		}
	}

	/// <summary>
	/// Returns an empty string until SetServerIP has resolved the host endpoint.
	/// </summary>
	public string GetLoginServerIPAddress()
	{
		if (hostServeriPEndPoint == null)
			return string.Empty;
		return hostServeriPEndPoint.Address.ToString();
	}

	/// <summary>
	/// Truncating with SetLength discards the buffered bytes after position. A MemoryStream whose
	/// Position was past the new length is moved back to it.
	/// </summary>
	void InitMemoryStream(MemoryStream memoryStream, int position = 0)
    {
        memoryStream.SetLength(position);
	}

	public string GetGameVersion()
	{
		return GHGlobal.GetAppInfo("bundleVersion");
	}

	int GetBundleVersionCode()
	{
		string returnVersion = GHGlobal.GetAppInfo("bundleVersion");
		if (string.IsNullOrEmpty(returnVersion))
		{
			Debug.LogWarning("string.IsNullOrEmpty(returnVersion)");
			return 0;
		}

		return GetBundleVersonCodeFromString(returnVersion);
	}

    /// <summary>
    /// Removes the dots and right-pads short results with zeros to five digits. For example,
    /// "1.2.3" becomes "123", then "12300", which parses to 12300. "1.2.34" becomes "1234", then
    /// "12340". Five or six digits are kept as they are. Any other length is logged but still
    /// parsed. A string that isn't numeric fails TryParse and gives 0.
    /// </summary>
    public static int GetBundleVersonCodeFromString(string returnVersion)
    {
		string versionString = returnVersion.Replace(".", string.Empty);
		switch (versionString.Length)
		{
			case 3:
				versionString += "00";
				break;
			case 4:
				versionString += "0";
				break;
			case 5:
				break;
			case 6:
				break;
			default:
				Debug.LogError(string.Format("Invalid version length : {0}, {1}", versionString, versionString.Length));
				break;
		}

		int versionValue = 0;
		int.TryParse(versionString, out versionValue);
		return versionValue;
    }

    #region PartyPlayWaitUI(파티플레이 대기창)
    /// <summary>
    /// Static, so ShowGlobalUI can check it without an instance. While it is true, ShowGlobalUI
    /// changes no panel.
    /// </summary>
    public static bool isPartyPlayWait { get; private set; }

    GameObject PartyPlayWait = null;
    TextMesh PartyPlayWaitText = null;
    float fPartyPlayWaitMaxTime = 10;
    /// <summary>
    /// Any running timer is stopped by name before a new one starts, so the latest call sets the
    /// deadline. A customWaitTime of 0 or less falls back to fPartyPlayWaitMaxTime (10 seconds).
    /// Hiding the panel just cancels the timer.
    /// </summary>
    public void ShowPartyPlayWaitUI(bool isActive, string p_Text, float customWaitTime = 0f)
    {
        PartyPlayWait.SetActive(isActive);
        PartyPlayWaitText.text = p_Text;

		isPartyPlayWait = isActive;

        StopCoroutine("_PartyPlayWaitEnd");
        if (isActive)
        {
            if (customWaitTime > 0)
            {
                StartCoroutine("_PartyPlayWaitEnd", customWaitTime);
            }
            else
            {
                StartCoroutine("_PartyPlayWaitEnd", fPartyPlayWaitMaxTime);
            }
        }
    }

    /// <summary>
    /// Started by name so that StopCoroutine("_PartyPlayWaitEnd") can cancel it. After t seconds it
    /// hides the panel, clears its text and resets the flag.
    /// </summary>
    IEnumerator _PartyPlayWaitEnd(float t)
    {
        yield return new WaitForSeconds(t);
        PartyPlayWait.SetActive(false);
        PartyPlayWaitText.text = string.Empty;

		isPartyPlayWait = false;
	}

	public string devServerIP = "203.0.113.1";
    public string betaServerIP = "203.0.113.2";
    /// <summary>
    /// liveServerIP and liveServerPort are overwritten by GetServerAddressFromHSP before
    /// SetServerIP reads them.
    /// </summary>
    public string liveServerIP = "203.0.113.3";

    public int devServerPort = 10803;
    public int betaServerPort = 10802;
    public int liveServerPort = 10801;

    void OnDisconnectedLogin(SocketAsyncEventArgs e)
    {
        if (e != null) 
        {
            Debug.LogWarning(string.Format("OnDisconnectedLogin {0}",e.SocketError));      
        }
    }

	void OnDisconnectedGame(SocketAsyncEventArgs e)
    {
        if (e != null)
        {
            Debug.LogWarning(string.Format("OnDisconnectedGame e.SocketError:{0}",e.SocketError));
		}
    }

	/// <summary>
	/// Both chat sockets use this handler, so a drop on either one queues
	/// FindChatRoomAndConnectGuildChatServer. The function is added to
	/// gHGlobal.mainThreadExcuteNetworkFn, not called directly.
	/// </summary>
	void OnDisconnectedChat(SocketAsyncEventArgs e)
	{
		if (e != null)
		{
			Debug.LogWarning(string.Format("OnDisconnectedChat e.SocketError:{0}", e.SocketError));
		}

		gHGlobal.mainThreadExcuteNetworkFn.Add(FindChatRoomAndConnectGuildChatServer);
	}

	/// <summary>
	/// The order matters. m_go is cached before anything else because OnDisconnectServer checks it.
	/// instance is set before ShowGlobalUI(None) runs, which would otherwise return early and leave
	/// the panels in their scene state.
	/// </summary>
	void Awake()
    {
		m_go = this.gameObject;
		// 로그인
		onDisconnectedLoginCB = OnDisconnectedLogin;
		onReceiveLoginCB = OnReceiveMainThreadLoginServer;

		// 서버 연결
		onDisconnectedGameCB = OnDisconnectedGame;
		onReceiveGameCB = OnReceiveMainThreadGameServer;

		publicChatSocket = new SocketClient(
					  OnConnectChatServer,
					  OnDisconnectedChat,
					  OnReceiveMainThreadChatServer
					  );

		guildChatSocket = new SocketClient(
			  OnConnectGuildChatServer,
			  OnDisconnectedChat,
              OnReceiveMainThreadGuildChatServer
              );

        instance = this;

		// networkConnectFn is a HashSet, and delegates from the same method on the same target
		// compare equal. Adding one of these methods again therefore keeps a single entry.
		networkConnectFn.Add( ReadyToConnectGameServerWidhEndPointStart );
		networkConnectFn.Add( ShowConnectServerGuideUIMainTh );
		networkConnectFn.Add( ServerConnectingUIStart );
		networkConnectFn.Add( StartConnectLoginServer );
		networkConnectFn.Add( DelayConnectGameServer );
		networkConnectFn.Add( RequestAccountcheckin );
		networkConnectFn.Add( OnDisconnectServer );
		networkConnectFn.Add( MessageRetryBtn );

		gHGlobal = GHGlobal.instance;

        PartyPlayWait = transform.FindChild("ServerUI/Camera/Panel/CenterAnchor/PartyPleyWaitImage").gameObject;
        PartyPlayWaitText = transform.FindChild("ServerUI/Camera/Panel/CenterAnchor/PartyPleyWaitImage/Text").GetComponent<TextMesh>();

        ServerConnectWaitIcon = transform.Find("ServerUI/Camera/Panel/CenterAnchor/ServerConnectWaitIcon/sprite").GetComponent<UIFilledSprite>();
        reConnectBtn = transform.Find("ServerUI/Camera/Panel/CenterAnchor/ReConnectWindow").gameObject;
        endGameWindow = transform.Find("ServerUI/Camera/Panel/CenterAnchor/EndGameWindow").gameObject;

		ShowGlobalUI(GlobalUIType.None);

    }

	/// <summary>
	/// Starts the HSP login, then polls every frame until GetServerAddressFromHSP reports an
	/// address. It resolves the live IP and port asynchronously and waits until the callback
	/// delivers a non-null endpoint before storing it.
	/// </summary>
	IEnumerator SetServerIP()
	{
        StartHspLogin(new HspCbManager.LoginCB(loginCB, true));

		isGetServerIPfromHSP = false;
		string serverip = string.Empty;
        int serverPort = 0;

		StartCoroutine( GetServerAddressFromHSP() );
		while(isGetServerIPfromHSP == false)
		{
			yield return null;
		}

		serverip = liveServerIP;
		serverPort = liveServerPort;

		if(GHGlobal.ShowDebugLog)
			Debug.Log( string.Format("Server IP = {0}", serverip) );

		IPEndPoint callBackIPEndPoint = null;
		yield return StartCoroutine( AsyncGetIpEndPoint( serverip, serverPort,
                                    (iPEndPoint) => callBackIPEndPoint = iPEndPoint ) );

        while (callBackIPEndPoint == null) yield return null;
        hostServeriPEndPoint = callBackIPEndPoint;
    }

	bool isGetServerIPfromHSP = false;

    /// <summary>
    /// If HSPCore has no instance yet, one is created. When the properties are null or the address
    /// is empty, it yields one frame and starts a fresh copy of itself, so it retries once per
    /// frame until an address arrives.
    /// </summary>
    IEnumerator GetServerAddressFromHSP()
    {
        HSPCore hspcoresave = HSPCore.GetInstance();
        if (hspcoresave == null)
        {
			if (GHGlobal.ShowDebugLog)
				Debug.Log( "HSPCore.CreateInstance" );
			HSPCore.CreateInstance();
        }

		HSPServiceProperties hspProperties = HSPCore.GetInstance().GetServiceProperties();
        // A null properties object is retried on the next frame, like an empty address.
        if (hspProperties == null)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("hspproperties null");
            yield return null;
            StartCoroutine(GetServerAddressFromHSP());
            yield break;
        }

        string hspGameServerAddress = hspProperties.GetServerAddress( HSPServiceProperties.HSPServerName.HSP_SERVERNAME_GAMESVR );

		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(string.Format("properties from GetServerAddressFromHSP : {0}", hspProperties));
			Debug.Log(string.Format("gameServerAddress from GetServerAddressFromHSP : [{0}]", hspGameServerAddress));
		}

        if (string.IsNullOrEmpty(hspGameServerAddress) == false)
        {
			// The address is expected as host and port separated by a colon. For example,
			// "host:1234" gives the IP "host" and port 1234. A port that doesn't parse leaves
			// liveServerPort at 0.
			string[] gameServerAddress = hspGameServerAddress.Split(':');
			for (int i = 0; i < gameServerAddress.Length; i++)
                if (GHGlobal.ShowDebugLog)
					Debug.Log(string.Format ("HSPserveraddressSplit = [{0}]", gameServerAddress[i]));

            int nLivePort = 0;
			int.TryParse(gameServerAddress[1], out nLivePort);
			liveServerIP = gameServerAddress[0].Trim();
			liveServerPort = nLivePort;
            if (GHGlobal.ShowDebugLog)
                Debug.Log(string.Format("Live Server IP = [{0}], Live Port = [{1}]", liveServerIP, liveServerPort));

            isGetServerIPfromHSP = true;
        }
		else
        {
            yield return null;
            StartCoroutine(GetServerAddressFromHSP());
            yield break;
        }
    }
#endregion PartyPlayWaitUI(파티플레이 대기창)

	#region GlobalServerUI

	// 로비서버연결
	UIFilledSprite ServerConnectWaitIcon;
	// 재접속?과 끝남
	GameObject endGameWindow, reConnectBtn;

    GameObject m_go;

    public static bool disableAppStateChange = false;

	/// <summary>
	/// The checks run in order. On the title screen after a successful login, any request becomes
	/// None. With no instance nothing happens. While waiting for the nickname, only None is
	/// applied. A ConnectWaitIcon request is ignored while the icon is visible and the click lock
	/// is still pending. During a party wait every request is ignored. Otherwise exactly the
	/// requested panel is shown, and None hides all three.
	/// </summary>
	public static void ShowGlobalUI(GlobalUIType activeUI)
	{
		if (GHGlobal.ShowDebugLog)
			Debug.LogWarning(string.Format("begin ShowGlobalUI :: {0}", activeUI));

		if (StagePropertie.GameMode == GHGlobal.GameMode.Title && HspCbManager.LoginCB.loginSuccess)
		{
			TG.LogCallStack(2, "ServerConnectWaitIconSprite::ServerMessage.GlobalUIType.None");
			activeUI = GlobalUIType.None;
		}

		if (instance == null)
			return;

		if (instance.waitForNicknameInit && activeUI != GlobalUIType.None)
			return;

		if (activeUI == GlobalUIType.ConnectWaitIcon && instance.ServerConnectWaitIcon != null
			&& instance.ServerConnectWaitIcon.gameObject.activeInHierarchy
			&& UICamera.nextEnableClickTime > Time.realtimeSinceStartup)
		{
			if (GHGlobal.ShowDebugLog)
				Debug.Log(string.Format("ShowGlobalUI, instance.ServerConnectWaitIcon.gameObject.activeInHierarchy && UICamera.nextEnableClickTime > Time.realtimeSinceStartup :: {0}, {1}", instance.ServerConnectWaitIcon.gameObject.activeInHierarchy, UICamera.nextEnableClickTime > Time.realtimeSinceStartup));
			return;
		}

		if (isPartyPlayWait)
			return;

		instance.reConnectBtn.gameObject.SetActive(activeUI == GlobalUIType.ReConneWindow);
		// The wait icon is shown and hidden through its parent object, not the sprite itself.
		instance.ServerConnectWaitIcon.transform.parent.gameObject.SetActive(activeUI == GlobalUIType.ConnectWaitIcon);
		instance.endGameWindow.gameObject.SetActive(activeUI == GlobalUIType.EndGameWindow);
	}

	/// <summary>
	/// Leaves the icon visible while it is shown and UICamera.nextEnableClickTime is still in the
	/// future.
	/// </summary>
	public static void DisableServerConnectWaitIcon()
	{
		if (instance == null)
			return;

		if (instance.ServerConnectWaitIcon.gameObject.activeInHierarchy && UICamera.nextEnableClickTime > Time.realtimeSinceStartup)
		{
			if (GHGlobal.ShowDebugLog)
				Debug.Log(string.Format("DisableServerConnectWaitIcon, instance.ServerConnectWaitIcon.gameObject.activeInHierarchy && UICamera.nextEnableClickTime > Time.realtimeSinceStartup :: {0}, {1}", instance.ServerConnectWaitIcon.gameObject.activeInHierarchy, UICamera.nextEnableClickTime > Time.realtimeSinceStartup));
			return;
		}

		instance.ServerConnectWaitIcon.transform.parent.gameObject.SetActive(false);
	}

	public static void HideEndGameWindow()
	{
		if (instance == null)
			return;

		instance.endGameWindow.SetActive(false);
	}

	/// <summary>
	/// Returns false when the end window isn't already active. Otherwise it re-applies it through
	/// ShowGlobalUI to hide the other panels and returns true, even if ShowGlobalUI returned early.
	/// </summary>
	public static bool ShowEndWindow()
	{
		if (instance == null || !instance.endGameWindow.activeInHierarchy)
			return false;

		ShowGlobalUI(GlobalUIType.EndGameWindow);
		return true;
	}

	public void CloseGlobalShowUI()
	{
		StartCoroutine(CloseGlobalShowUICo());
	}
	#endregion GlobalServerUI

	ServerConnectUIType lastRequestType;

	public UICamera childUICamera;

	public static UIInput lastUIInput = null;

	public static string lastTouchScreenKeyboardText =null;

	public bool resultInfiniteWait = false;
	static int LimitServerConnectWaitTime = 60;
	static int LimitMessageResultWaitTime = 10;
	public static bool InfiniteShowWaitingUIfromMapping = false;
	public static bool ingServerConnectingUI = false;
	public static bool NewUser = false;

	public static int popupMessageCountQueue = 0;
	static float nextEnableTimeStartConnectHspAndGoblinHunterServer = 0f;

	public static bool hspLoginComplete = false;
	public static bool isFirstLoginSave = false;
	public static int hspLoginCount = 0;
	int currentBundleVersionCode;
	bool ingWaitHeartBeat = false;

    public ConnectedState connectedState;
    protected System.Action<SocketAsyncEventArgs, byte[]> onReceiveLoginCB;
    protected System.Action<SocketAsyncEventArgs> onDisconnectedLoginCB;
    protected System.Action<SocketAsyncEventArgs, byte[]> onReceiveGameCB;
    protected System.Action<SocketAsyncEventArgs> onDisconnectedGameCB;
    protected System.Action<SocketAsyncEventArgs, byte[]> onReceiveChatCB;
	protected System.Action<SocketAsyncEventArgs> onDisconnectedChatCB;

    /// <summary>
    /// Static cache keyed by string, shared across instances, with an initial capacity of 4.
    /// </summary>
    static Dictionary<string, IpAddressInfo> ipAddressInfos = new Dictionary<string, IpAddressInfo>(4);
	bool changeHostIP;

	public static bool ingCheckPopupEvent =false;
	static ConfirmUI.ExcuteFn alertButtonPopupMessageEndFn = null;

	string newAppURL = string.Empty;


  #region HSP

  bool waitForNicknameInit = false;

	IPEndPoint hostServeriPEndPoint;
    IPEndPoint gameServeriPEndPoint;
    IPEndPoint chatServeriPEndPoint;
	IPEndPoint guildChatServeriPEndPoint;

	readonly int CHAT_SERVER_PORT = 10321;
	readonly int GAME_SERVER_PORT = 10200;

    bool ingTryConnect = true;

    float nextEnableAlertDisconnectGuide = 0f;

    HashSet<Action> networkConnectFn = new HashSet<Action>();
	static List<Client.UserInfo.QuestData.DelaySendType> delayedWaitMessages = new List<Client.UserInfo.QuestData.DelaySendType>();
	static List<Client.UserInfo.QuestData.DelaySendType> delayedSendMessages = new List<Client.UserInfo.QuestData.DelaySendType>();

	bool ingWait = false;

	public ServerMessage()
	{
		needUpdateDeviceInfo = true;
	}
	
	/// <summary>
	/// The finalizer runs on the garbage collector's finalizer thread, not on Unity's main thread,
	/// and closes every socket again.
	/// </summary>
	~ServerMessage()
	{
		CloseAllSocket(true);
	}

	bool needUpdateDeviceInfo = true;
	public static bool IngTimer = false;
	float enableReconnectWindowTime = 0f; // 리포트용
	bool ingWaitShowReConnectWindowUICo = false; 

	// should call connectChatServer & add chatRoom mainthread loop
	public SocketClient publicChatSocket;
	public SocketClient guildChatSocket;

	public static readonly int StartGuildChannel = 10000;

	bool waitCoroutine = false;
	List<TempMsgType> tempMsgList= new List<TempMsgType>();

	string battleServerIP = "192.168.0.22";
	public static int battleServerPort = 10400;

    #endregion HSP

    // restoreGameSign으로 서버가 클리어 되는 것을 기다리기 위한 ing flag
    bool waitRestoreGameSign = false;
    DateTime lastTryConnectTime = DateTime.MinValue;

    public SocketClient toBattleServerSocket;

    static ACCOUNT_ID m_idAccount = new ACCOUNT_ID();

    LOGIN_ID m_LOGIN_ID = new LOGIN_ID();

    public Socket gameServerSocket;
	public bool isGameServerSocketReady = false;

    /// <summary>
    /// A single static CRC instance shared by every ServerMessage.
    /// </summary>
    static CRC crc = new CRC();
	static bool firstGetLocationRequest = true;
	List<Server.MsgStruct.SMESSAGE_HEAD> onReconnectGameSendDataBuffer = new List<Server.MsgStruct.SMESSAGE_HEAD>();
}
