/*
 * Keeps one TCP connection to the game server and turns its traffic into work that runs on Unity's
 * main thread. Outgoing messages queue in m_sendList and go out one at a time through
 * SocketAsyncEventArgs. Packets that expect a reply also wait in m_resultList until a matching
 * protocol arrives, and some are held in m_ResendList to be sent again after a reconnect. Received
 * bytes are cut into length-prefixed packets on the I/O thread, then passed through a lock-free
 * queue to Update, which runs execute_packet and the other queued callbacks. Failures go through
 * ProcessDisconnect and SocketErrorStatus, which carry unsent packets over and choose between
 * reconnecting to this server or to the login server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

using Snappy.Sharp;

using UnityEngine;

using static Definition;
using Server;
using static Server.MsgStruct;

using EventType = System.UInt32;
using Protocol = Definition.Protocol;

/// <summary>
/// Used as a singleton through getInstance. Several members lock on that static instance, and lock
/// on null throws, so the instance must exist before ServerIP or ConnectStatus are used.
/// </summary>
public class NewSocket
{

	/// <summary>
	/// Length of the size field at the start of each received packet. Its value counts the whole
	/// packet, header included, because the _RecvPacket copy constructor allocates that many bytes
	/// and copies the header into them.
	/// </summary>
	public const int HEADER_SIZE = 4;
	/// <summary>
	/// Size field plus the protocol field. getProtocol needs this many bytes, and Snappy payloads
	/// begin right after them.
	/// </summary>
	const int SMESSAGE_HEAD_SIZE = 6;
	const int ACCOUNT_ID_SIZE = 16;
	const int SMESSAGE_USER_SIZE = SMESSAGE_HEAD_SIZE + ACCOUNT_ID_SIZE;
	const int SMESSAGE_RESULT_SIZE = 30;
	const int SMESSAGE_RESULT_ERROR_SIZE = 32;
	
	/// <summary>
	/// Bytes taken per ReceiveAsync; a longer packet is assembled across several receives.
	/// </summary>
	protected const int MAX_RECEIVE_BUFFER_SIZE = 8192;
	/// <summary>
	/// Seconds m_ResendList may stay non-empty, counted in Update, before StartConnect is tried
	/// again.
	/// </summary>
	const float ResendWaitMaxSecond = 30f;
	bool UsePacketDebugLog = false;
	

	
	/// <summary>
	/// One buffer shared by every receive; ProcessReceive copies out of it before re-arming.
	/// </summary>
	protected byte[] receiveBuffer = new byte[MAX_RECEIVE_BUFFER_SIZE];
	protected Socket socket;
	protected IPEndPoint ipEndPoint;
	protected SocketConnectState m_connectStatus;
	public enum SocketConnectState
	{
		Ready,
		Failed,
		Succeed,
		Ing
	}
	protected bool m_isSocketReady = false;
	
	/// <summary>
	/// Packet being filled across receives; null while the next header is still being read.
	/// </summary>
	protected _RecvPacket m_lastPacket;
	/// <summary>
	/// Gathers header bytes, which may also be split across receives, until the size field is
	/// complete.
	/// </summary>
	protected _RecvPacket m_msgHeader = new _RecvPacket(HEADER_SIZE);
	
	/// <summary>
	/// FIFO of outgoing packets. The head is the one in flight and stays in the list until
	/// SendPacket sees it complete.
	/// </summary>
	protected List<_SendPacket> m_sendList = new List<_SendPacket>();
	/// <summary>
	/// Protocols that may appear only once in m_sendList; Awake fills it and RestrictSendMessage
	/// enforces it.
	/// </summary>
	HashSet<Protocol> limitSendCount1RequestMessage = new HashSet<Protocol>();
	/// <summary>
	/// Sent packets still waiting for their reply protocol; extract_wait_packet removes them.
	/// </summary>
	protected List<_SendPacket> m_resultList = new List<_SendPacket>();

	/// <summary>
	/// Unfinished packets that Initialize saves across a reconnect; SendRemainList sends them again
	/// and empties the list.
	/// </summary>
	protected List<_SendPacket> m_tempSendList = new List<_SendPacket>();
	
	protected ExecuteFunc m_onConnectChangeCB;
	/// <summary>
	/// Filled from I/O threads and drained by Update on every frame.
	/// </summary>
	Lockfreeq.MSQueue<_ExecuteItem> m_mainThreadExcuteQueue = new Lockfreeq.MSQueue<_ExecuteItem>();
	/// <summary>
	/// Drained only while IsSocketReady is true, so work queued here waits until the session is
	/// ready.
	/// </summary>
	Lockfreeq.MSQueue<_ExecuteItem> m_mainThreadExcuteQueue_SocketReady = new Lockfreeq.MSQueue<_ExecuteItem>();
	public delegate void ExecuteFunc(object obj);
	/// <summary>
	/// Given the raw error packet, returns whether to keep processing it and the protocol it stands
	/// for.
	/// </summary>
	public delegate KeyValuePair<bool, Protocol> ErrorAction(byte[] obj);
	protected Action<SocketAsyncEventArgs, byte[]> m_onExecuteCB;
	protected ErrorAction m_onExecuteErrorCB;
	protected ExecuteFunc m_onSocketReadyCB;

	/// <summary>
	/// Reused by MainThreadExecute as the ref target of each dequeue.
	/// </summary>
	protected _ExecuteItem m_execItem;
	/// <summary>
	/// While true, Update keeps calling StartConnect; ProcessConnect clears it on success.
	/// </summary>
	public bool needConnect;
	/// <summary>
	/// Packets whose reply protocol isRendPacket accepts. They stay here until that reply arrives
	/// and are sent again by AllResend after each reconnect.
	/// </summary>
	protected List<_SendPacket> m_ResendList = new List<_SendPacket>();

	/// <summary>
	/// Minimum seconds between two StartConnect attempts.
	/// </summary>
	private float NextEnableConnectTime = 1f;
	float ResendWaitTime = 0f;
	float reconnectEnableTime = 0f;
	/// <summary>
	/// Previous socket, recorded before it is closed, so a failed receive still pending on it does
	/// not trigger a second disconnect.
	/// </summary>
	private Socket ingDisConnectSocket;
	public NewSocket()
	{
		Awake();
	}
	static public bool IgnoreReceivePacket = false;
private static NewSocket inst = null;
public static bool IsInitInstance
{
	get
	{
		return (inst != null);
	}
}	
public static NewSocket getInstance
{
	get
	{
		if (inst == null)
		{
			inst = new NewSocket();
		}
		return inst;
	}
}
	public IPEndPoint ServerIP {
		get {
			lock (inst) {
				return ipEndPoint;
			}
		}
		set {
			lock (inst) {
				ipEndPoint = value;
			}
		}
	}
	
	/// <summary>
	/// Reads and writes under the instance lock, so I/O and main threads see one value.
	/// </summary>
	public SocketConnectState ConnectStatus
	{
		get {
			lock (inst){
				return m_connectStatus;
			}
		}
		set {
			lock (inst){
				SocketConnectState sc = m_connectStatus;
				m_connectStatus = value;
				// Only a change into Succeed from another state queues the connect-change
				// callback. For example, Ing to Succeed queues it, while Succeed to Succeed does
				// not.
				if (sc != SocketConnectState.Succeed && value == SocketConnectState.Succeed){
					if (m_onConnectChangeCB != null){
						m_mainThreadExcuteQueue.enqueue(new _ExecuteItem( m_onConnectChangeCB));
					}
				}
			}
		}
	}
	public bool IsSocketReady
	{
		set {
			m_isSocketReady = value;
		}
		get {
			return m_isSocketReady;
		}
	}

	public ExecuteFunc ConnectChangeCB{
		set{
			m_onConnectChangeCB = value;
		}
	}
	public Action<SocketAsyncEventArgs,byte[]> ExecuteCB{
		set{
			
			m_onExecuteCB = value;
		}
	}
	public ErrorAction ExecuteErrorCB
	{
		set {
			m_onExecuteErrorCB = value;
		}
	}
	
	public ExecuteFunc SocketReadyCB {
		set {
			m_onSocketReadyCB = value;
		}
	}
	/// <summary>
	/// Closes the socket only while a static instance is still set.
	/// </summary>
	~NewSocket()
	{
		if (null != inst)
			SocketClose();
	}
	/// <summary>
	/// Only forgets the static reference; the socket is not closed here.
	/// </summary>
	static public void DestoryInstance()
	{
		inst = null;
	}
    /// <summary>
    /// Resets receive parsing and moves every unfinished packet from m_sendList to m_tempSendList
    /// so it can be sent again after a reconnect. Both lists are then emptied.
    /// </summary>
    protected void Initialize()
    {
        m_lastPacket = null;
        m_msgHeader.clear();
        lock (m_sendList)
        {

            foreach (_SendPacket sp in m_sendList)
            {
                if (sp.isComplete == false)
                {
                    m_resultList.Remove(sp);

                    // Unfinished check-in and cash purchase requests are dropped instead of
                    // carried over.
                    if (sp.protocol != Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN
                        && sp.protocol != Protocol.CGNETMESSAGE_REQUEST_BUY_CASH_NATIVE
                        )
                        m_tempSendList.Add(sp);

                }
            }

            m_sendList.Clear();
            m_resultList.Clear();
        }

    }

    /// <summary>
    /// Writes one line per packet command, or a count-zero line for an empty list.
    /// </summary>
    void PrintMessage(List<_SendPacket> m_tempList, string prefixLog)
    {

        if (m_tempList.Count == 0)
        {
            Debug.Log(prefixLog + " Count == 0");
        }
        else
        {

            StringBuilder sbmsg = new StringBuilder();
            foreach (_SendPacket sp in m_tempList)
            {
                sbmsg.AppendLine(sp.msg.cmdCommand.ToString());
            }
            Debug.Log(prefixLog + "count :" + m_tempList.Count + "\n" + sbmsg.ToString());
        }
    }
	/// <summary>
	/// Runs from the socket-ready queue after a connect. Packets also held in m_ResendList are
	/// skipped here because AllResend sends those.
	/// </summary>
	protected void SendRemainList(object obj)
	{
		foreach(_SendPacket sp in m_tempSendList){
			// Send makes a new packet from the stored message, so the carried-over one is not
			// reused.
			if (!m_ResendList.Contains(sp))
				Send (sp);
		}

		m_tempSendList.Clear ();
	}
	/// <summary>
	/// ifResendPacket_AddList finds each entry already listed under its reply protocol, so Send
	/// here does not add a second copy while the list is enumerated.
	/// </summary>
	protected void AllResend(object obj)
	{
		foreach(_SendPacket sp in m_ResendList){
			Send(sp);
		}
	}

	/// <summary>
	/// Sets the state to Ready and resets the parser.
	/// </summary>
	public void Cleanup(bool isTimeOut=false)
	{
		ConnectStatus = SocketConnectState.Ready;
		m_lastPacket = null;
		m_msgHeader.clear();
        // After a timeout, queued and awaited packets are kept so they survive the reconnect.
        if (!isTimeOut)
        {
            m_sendList.Clear();
            m_resultList.Clear();
        }
        
	}
	/// <summary>
	/// Runs on the main thread through Reconnect; obj is the boxed timeout flag, and null counts as
	/// false. It first decides from the current mode and open UI whether to close all UI, then
	/// reconnects.
	/// </summary>
	public void SocketErrorStatus(object obj)
	{
		bool isTimeOut = false;
		if (obj != null)
			isTimeOut = (bool)obj;
		Cleanup (isTimeOut);

		bool showErrorUiInThisScene = true;
		bool needRestartApplication = false;
        // During a fight on a GHStage, the game server is reconnected instead of the login server.
        bool connectLoginServer = GHStage.instance && GHStage.instance.isFight ? false : true;
		switch (StagePropertie.GameMode)
		{
		case GHGlobal.GameMode.Menu:
		
			// In the menu the error UI is shown by default; the listed screens turn it off.
			switch (MenuMainCastle.instance.currentUI)
		    {
               
               case MenuMainCastle.UIType.GuardianEvolution:
               case MenuMainCastle.UIType.Guild:
               case MenuMainCastle.UIType.ItemSell:
               case MenuMainCastle.UIType.SummonGuardian:
               case MenuMainCastle.UIType.GemInventory:
               case MenuMainCastle.UIType.None:
               case MenuMainCastle.UIType.Inventory:
               case MenuMainCastle.UIType.ChangeCharacter:
               case MenuMainCastle.UIType.GuardianBook:
                    showErrorUiInThisScene = false;
                    break;
                // Mail drops its cached mail but still shows the error UI.
                case MenuMainCastle.UIType.Mail:
                    MailManager.instance.ClearCachedMail();
                    break;
                case MenuMainCastle.UIType.FriendList:
                    showErrorUiInThisScene = false;
                    break;
                // An open rune inventory also closes the item sell window if it is active. A
                // guardian list, help or sell window likewise suppresses the error UI.
                case MenuMainCastle.UIType.GuardianMenu:
                    if(GHSingleton<RuneInventory, RuneInventoryAttribute>.IsActive)
                    {
                        if(GHSingleton<ItemSellWindow, ItemSellWindowAttribute>.IsActive)
                        {
                            GHSingleton<ItemSellWindow, ItemSellWindowAttribute>.instance.gameObject.SetActive(false); 
                        }
                        showErrorUiInThisScene = false;
                    }
                    if (GHSingleton<MyGuardianList, MyGuardianListAttribute>.IsActive
                       || GHSingleton<HelpInfo, HelpInfoAttribute>.IsActive
                       || GHSingleton<SellUI, SellUIAttribute>.IsActive)
                        showErrorUiInThisScene = false;
                    break;
                // Only the LeagueInfo and InfiniteWar top modes suppress the error UI.
                case MenuMainCastle.UIType.MatchMenu:
                    switch (MenuBtnTopUI.topMenuMode)
                    {
                        case MenuBtnTopUI.TopMenuMode.LeagueInfo:
                        case MenuBtnTopUI.TopMenuMode.InfiniteWar:
                    showErrorUiInThisScene = false;
                    break;
                    }
                    break;
				}
				break;
		case GHGlobal.GameMode.AttackMonster:
			if (GHSingleton<StageInfoUI, StageInfoUIAttribute>.instance) {
			} else {
				if (GHSingleton<WindowDungeonInfoUI, WindowDungeonInfoUIAttribute>.IsActive)
				{
                } 
				else if (GHSingleton<DayDungeonInfoUI, DayDungeonInfoUIAttribute>.IsActive)
				{
                }
			}
				break;
		// Battle modes neither show the error UI nor go to the login server; they reconnect to the
		// game server.
		case GHGlobal.GameMode.Stage:
		case GHGlobal.GameMode.MonsterArena:
		case GHGlobal.GameMode.InfiniteWar:
		case GHGlobal.GameMode.BossRaid:
		case GHGlobal.GameMode.WindowDungeon:
            case GHGlobal.GameMode.GuildWar:
		case GHGlobal.GameMode.StageRaid:
        case GHGlobal.GameMode.UnderPrison:
			showErrorUiInThisScene = false;
			connectLoginServer = false;
			break;
		default:
			break;
		}

		// With the error UI, the reconnect waits until AllUiCloseCall has closed every window.
		// Otherwise only a confirm window on top is closed and the reconnect starts at once.
		if(showErrorUiInThisScene)
		{
			GHGlobal.AllUiCloseCall(()=>
				{
					if (needRestartApplication) {
						GHGlobal.ReStartGuardianHunter(true);
					}
					ConnectGameServerOrLoadTitleScene(needRestartApplication, connectLoginServer);
				});
		}
		else
		{
			GHGlobal.instance.uICloserStack.CloseConfirmUiIfLastUiIsConfirmUI();

			if (needRestartApplication) {
				GHGlobal.ReStartGuardianHunter(true);
			}
			ConnectGameServerOrLoadTitleScene(needRestartApplication, connectLoginServer);
		}
	}

	/// <summary>
	/// A restart takes priority, then a login-server connection queued once through GHGlobal.
	/// Otherwise this socket reconnects if it is not already connected.
	/// </summary>
	void ConnectGameServerOrLoadTitleScene(bool needRestartApplication, bool connectLoginServer)
	{
		if (needRestartApplication) {
			GHGlobal.ReStartGuardianHunter(true);
		} else if (connectLoginServer) {
			GHGlobal.instance.UniqueInsertMainThreadExcuteNetworkFn (ServerMessage.instance.StartConnectLoginServer);
		} else {
			if (!IsConnected ()) {
				StartConnect ();
			}
		}
	}
		
    private void Awake()
    {
        limitSendCount1RequestMessage.Add(Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN);


    }

    /// <summary>
    /// Called once per frame on the main thread. It drives reconnects, the resend timer and both
    /// execution queues.
    /// </summary>
    public void Update()
    {
        // StartConnect is tried every frame while work is pending and the socket is down. Its own
        // time gate limits real attempts to one per NextEnableConnectTime.
        if (((m_tempSendList.Count > 0 || m_sendList.Count > 0 ||m_ResendList.Count>0)
            && !IsConnected()) || needConnect)
        {
            StartConnect();
			ResendWaitTime = 0f;
			
        }

		// deltaTime is added while resends are outstanding. After 30 accumulated seconds
		// StartConnect is called, which returns early if the state is Succeed or Ing.
		if (m_ResendList.Count > 0) {
			ResendWaitTime += Time.deltaTime;
			if(ResendWaitTime >= ResendWaitMaxSecond){
				StartConnect ();
				ResendWaitTime = 0f;
			}
		} else {
			ResendWaitTime = 0f;
		}

        MainThreadExecute(m_mainThreadExcuteQueue);
        if (IsSocketReady)
        {
            MainThreadExecute(m_mainThreadExcuteQueue_SocketReady);
        }
    }

    /// <summary>
    /// Runs queued items in order until the queue is empty. An exception stops this frame's
    /// draining, leaves later items queued and goes through ProcessDisconnect.
    /// </summary>
    protected void MainThreadExecute(Lockfreeq.MSQueue<_ExecuteItem> _excuteQueue)
    {

        try
        {
            while (true)
            {
                if (false == _excuteQueue.deque(ref m_execItem))
                    break;
                m_execItem.func(m_execItem.obj);
            }
        }
        catch (Exception e)
        {
            log(e.Message);
            ProcessDisconnect(null);
        }


    }
    /// <summary>
    /// Does nothing unless ShowServerLog is set. The message and a full stack trace are queued so
    /// Debug.Log runs on the main thread.
    /// </summary>
    protected void log(string str)
    {
        if (GHGlobal.ShowServerLog)
        {
            StringBuilder _outputs = new StringBuilder();
            _outputs.AppendLine(str);

            System.Diagnostics.StackTrace _stackTrace = new System.Diagnostics.StackTrace(true);
            foreach (System.Diagnostics.StackFrame _stackFrame in _stackTrace.GetFrames())
            {
                _outputs.AppendFormat("{0}:{1} {2}\n", System.IO.Path.GetFileNameWithoutExtension(_stackFrame.GetFileName()), _stackFrame.GetMethod(), _stackFrame.GetFileLineNumber());
            }
            m_mainThreadExcuteQueue.enqueue(new _ExecuteItem(WriteLog, _outputs.ToString()));
        }
    }
    void WriteLog(object str)
    {
        Debug.Log(str);
    }
	/// <summary>
	/// A socket that polls readable with nothing available has been closed by the peer, so that
	/// case returns false. Any exception, including a missing instance, also gives false.
	/// </summary>
	public bool IsConnected()
	{
		try {
			lock(inst){
				if(null == socket || false == socket.Connected)
					return false;
				
				return !(socket.Poll(1, SelectMode.SelectRead) && socket.Available == 0);

			}
		} catch {
			
			return false;
		}
	}
	
	/// <summary>
	/// Every connect, receive and send completion runs under the m_sendList lock, so it never
	/// overlaps Send, SendPacket or Initialize.
	/// </summary>
	private void IO_Completed(object sender, SocketAsyncEventArgs ar)
	{
		// Determine which type of operation just completed and call the associated handler.
		lock (m_sendList)
		{
			switch (ar.LastOperation)
			{
			case SocketAsyncOperation.Connect:
				log("IO_Completed>ProcessConnect");
				ProcessConnect(ar);
				break;
			case SocketAsyncOperation.Receive:
				ProcessReceive(ar);
				break;
			case SocketAsyncOperation.Send:
				ProcessSend(ar);
				break;
			case SocketAsyncOperation.Disconnect:
				log("SocketAsyncOperation.Disconnect");
				ProcessDisconnect(ar);
				break;
			default:
				log(string.Format("Invalid Operation : {0}", ar.LastOperation));
				ProcessDisconnect(ar);
				break;
			}
		}
	}

	public void remove_wait_packet(Protocol proto)
	{
		extract_wait_packet(proto);
	}

	/// <summary>
	/// Removes and returns the first awaited packet that matches proto, or returns null.
	/// </summary>
	_SendPacket extract_wait_packet(Protocol proto)
	{
		_SendPacket _sp = null;
		lock (m_resultList) {
			
			if(UsePacketDebugLog)
			{
				StringBuilder _outputs = new StringBuilder();
				_outputs.AppendLine("Packet Remove : "+proto);
				foreach(_SendPacket it in m_resultList)
				{
					
					_outputs.AppendLine(it.resultProtocol.ToString());
				}
					log(_outputs.ToString());
			}
			// A MANY_RESULT packet matches when proto is in its resultProtocols list; any other
			// packet must match its single resultProtocol.
			_sp = m_resultList.Find((x) => {
				if(x.resultProtocol != Protocol.MANY_RESULT) {
					
					
					return x.resultProtocol == proto;
				}
				else
					return x.resultProtocols.Find((y) => {return y == proto;}) == proto;
			});

			if(_sp != null){
				m_resultList.Remove(_sp);
				// A matched reply ends the endless waiting UI.
				ServerMessage.InfiniteShowWaitingUI = false;
			}
			


		}
		return _sp;
	}


	/// <summary>
	/// Main-thread handler for one complete packet. It unwraps Snappy, lets the error callback
	/// rename or drop error packets, then clears resend and wait entries before dispatching. Any
	/// exception forces a disconnect.
	/// </summary>
	private void execute_packet(object obj)
	{

		try {
			_RecvPacket rp = (_RecvPacket)(obj);
			
			if(null == rp  )
				return;
            
            Protocol Proto = rp.getProtocol();
			

			switch (Proto)
			{

			// The body after the head is decompressed into a new packet whose own protocol is
			// used. That inner protocol is not run through this switch again.
			case Protocol.CGNETMESSAGE_SNAPPY:
				byte[] decompressedBytes = SnappyDecompressor.Decompress(rp.m_bytes, SMESSAGE_HEAD_SIZE, rp.m_bytes.Length - SMESSAGE_HEAD_SIZE);
				rp = new _RecvPacket(decompressedBytes);
				Proto = rp.getProtocol();
				break;
			// When the callback returns false, the wait and resend entries for the protocol it
			// names are cleared and nothing is dispatched.
			case Protocol.CGNETMESSAGE_RESULT_ERROR:
                KeyValuePair<bool, Protocol> repairHack = m_onExecuteErrorCB(rp.m_bytes);
                Proto = repairHack.Value;
                if (repairHack.Key == false)
                {
                    remove_wait_packet(Proto);
                    RemoveResendPacket(Proto);                 
                    return;
                }
                break;
            }

            
            {
			
				// Any reply for a protocol clears its resend entry, whether or not a caller was
				// waiting.
				RemoveResendPacket(Proto);

                // A waiting packet's own callback takes precedence over the general execute
                // callback.
                _SendPacket s = extract_wait_packet(Proto);
                if (null != s && null != s.waitCallBackFn)
                {
                    s.waitCallBackFn(rp.m_bytes);

                }
               
                else if (null != m_onExecuteCB)
                {
					m_onExecuteCB(null, rp.m_bytes);

                }


                // Every dispatched packet is also offered to the story quest manager.
                StoryQuestManager.instance.ResultPacketRequestQuestAction(Proto, rp.m_bytes);
            }

        
		} catch (Exception ex) {
            Debug.Log(ex.Message);
            ProcessDisconnect(null);
		}
	}

    /// <summary>
    /// On failure the state becomes Failed, and only a timeout schedules a reconnect from here.
    /// </summary>
    void ProcessConnect(SocketAsyncEventArgs ar)
    {

		if (ar.SocketError != SocketError.Success) {
			ConnectStatus =  SocketConnectState.Failed;
			
			if(null != ar){
                log("OnConnectServerCB Fail.: " + ar.SocketError);
				
                if (SocketError.TimedOut == ar.SocketError)
                {
					ReconnectTimeOut();
				}
			}
			return;
		}

		
        // Receiving starts on the main thread, where the new socket is read from the field.
        m_mainThreadExcuteQueue.enqueue(new _ExecuteItem(InitReceive, null)); 
		

		ConnectStatus = SocketConnectState.Succeed;
		needConnect = false;

		// These run only once IsSocketReady is true, carried-over packets before resends.
		m_mainThreadExcuteQueue_SocketReady.enqueue(new _ExecuteItem(SendRemainList, null)); 
		m_mainThreadExcuteQueue_SocketReady.enqueue(new _ExecuteItem(AllResend, null)); 

        

    }
    /// <summary>
    /// Shared failure path. Nothing happens once the instance is gone; otherwise unsent packets are
    /// saved and SocketErrorStatus is queued with the timeout flag.
    /// </summary>
    void ProcessDisconnect(SocketAsyncEventArgs ar)
    {
        if (null == inst)
            return;
        if (null != ar)
        {
            log(string.Format("OnDisconnect e.SocketError:{0}", ar.SocketError));
        }
		ConnectStatus =  SocketConnectState.Failed;
        
        IsSocketReady = false;
        Initialize();
        if (null != ar && SocketError.TimedOut == ar.SocketError)
        {
            ReconnectTimeOut();
        }
        else
        {
            log("ProcessDisconnect->Reconnect(SocketErrorStatus)");
			Reconnect(false);
        }

    }
	/// <summary>
	/// The enum order Ready, Failed, Succeed, Ing makes both Succeed and Ing count as connected or
	/// connecting. Ready or Failed switches to Ing and returns false, so the caller goes on to
	/// connect.
	/// </summary>
	bool checkConnectStatus()
	{

		lock (inst) {


			if (ConnectStatus >= SocketConnectState.Succeed)
			{
				return true;
			}
			else
			{
				ConnectStatus = SocketConnectState.Ing; 
				return false;
			}
		}


	}
	/// <summary>
	/// Error handling is deferred to the main thread because SocketErrorStatus touches Unity UI.
	/// </summary>
	void Reconnect(bool timeout){

		m_mainThreadExcuteQueue.enqueue(new _ExecuteItem(SocketErrorStatus, timeout)); 
		
	}
    public void ReconnectTimeOut()
    {
        log("ReconnectTimeOut->Reconnect(SocketErrorStatus)");
		Reconnect (true);
    }

    /// <summary>
    /// Opens a new connection unless one was tried within NextEnableConnectTime, no endpoint is
    /// set, or the state is already Succeed or Ing.
    /// </summary>
    public void StartConnect()
    {
		if (Time.realtimeSinceStartup < reconnectEnableTime)
        {
            return;
        }
        // The next allowed attempt is set before any check, so even an attempt that returns early
        // uses up the slot.
        reconnectEnableTime = Time.realtimeSinceStartup + NextEnableConnectTime;


        try
        {
            if (null == ipEndPoint)
                return;


			if (checkConnectStatus()){
                if(GHGlobal.ShowDebugLog)
					Debug.Log(string.Format(ConnectStatus.ToString()+" return"));

                return;
                
			}

            // Unsent packets must be saved before SocketClose, because Cleanup inside SocketClose
            // clears both lists.
            Initialize();


            if (null != socket)
            {
                ingDisConnectSocket = socket;
                SocketClose();
                // Cleanup inside SocketClose set the state to Ready, so it is put back to Ing to
                // keep other StartConnect calls out.
                ConnectStatus = SocketConnectState.Ing;
            }

            socket = new Socket(ipEndPoint.Address.AddressFamily, SocketType.Stream, ProtocolType.IP);

            SocketAsyncEventArgs _endPoint = new SocketAsyncEventArgs();
            _endPoint.RemoteEndPoint = new IPEndPoint(new IPAddress(ipEndPoint.Address.GetAddressBytes()), ipEndPoint.Port);

            _endPoint.Completed += new EventHandler<SocketAsyncEventArgs>(IO_Completed);

            // When ConnectAsync completes synchronously, Completed is not raised, so the result is
            // handled here.
            if (false == socket.ConnectAsync(_endPoint))
            {
                log("StartConnect>ProcessConnect");
                ProcessConnect(_endPoint);
            }



        }
		catch (Exception ex)
		{
            log(ex.ToString());
            ProcessDisconnect(null);
		}
	}

	/// <summary>
	/// Each receive chain gets new args that record their socket, so ProcessReceive can tell
	/// completions on an old socket apart.
	/// </summary>
	protected void InitReceive(object obj)
	{
		SocketAsyncEventArgs ar = new SocketAsyncEventArgs();
		ar.Completed += new EventHandler<SocketAsyncEventArgs>(IO_Completed);
		ar.UserToken = socket;
		StartReceive(ar);
	}
	protected void StartReceive(SocketAsyncEventArgs ar)
	{
		try
		{
			ar.SetBuffer(receiveBuffer, 0, receiveBuffer.Length);
			if (false == socket.ReceiveAsync(ar))
			{
                ProcessReceive(ar);
            }
        }
        catch (System.Exception ex)
		{
            log(ex.ToString());
			ProcessDisconnect(ar); 
		}
	}

	/// <summary>
	/// Parses the bytes just received into packets and re-arms the receive. Errors and zero-byte
	/// reads end the connection, except in the reset case below.
	/// </summary>
	private void ProcessReceive(SocketAsyncEventArgs ar)
	{
		try
		{
            if (ar.BytesTransferred <= 0 || ar.SocketError != SocketError.Success)
			{

                // A reset while the state is still Succeed and the socket still reports a
                // connection only re-arms the receive, without tearing the connection down.
                if (SocketError.ConnectionReset == ar.SocketError && SocketConnectState.Succeed == ConnectStatus && IsConnected())
                {
                    InitReceive(null);
                    return;
                }

                ConnectStatus = SocketConnectState.Failed;



                log("NewSocket ar.BytesTransferred <= 0 && ar.SocketError != SocketError.Success : " + ar.SocketError);

				Socket recvSocket = ar.UserToken as Socket;
                if(null != recvSocket && recvSocket != ingDisConnectSocket)//이전의 소켓일 경우 무시
	                ProcessDisconnect(ar);
                return;
			}

			// Example: 10 bytes arrive and the header says 8. Four bytes fill the header, a packet
			// of 8 takes the next 4 and is queued, and the remaining 2 go into m_msgHeader.
			// getMessageSize then returns 0, so the loop stops and the header finishes on the next
			// receive.
			int offset = 0;
			int remain = ar.BytesTransferred;
			for (; 0 < remain;)
			{
				if (null != m_lastPacket)
					m_lastPacket.Append(receiveBuffer, ref offset, ref remain, m_lastPacket.remainLength);
				else
				{
					m_msgHeader.Append(receiveBuffer, ref offset, ref remain, m_msgHeader.remainLength);

					if (0 >= m_msgHeader.getMessageSize()) // 메시지 헤더 받기 확인 안됨(메시지 사이즈가 아직 전송이 잘못됨.)
						break;

					// The header bytes move into the new packet, and the header collector is reset
					// for the next one.
					m_lastPacket = new _RecvPacket(m_msgHeader);
					m_msgHeader.clear();

					m_lastPacket.Append(receiveBuffer, ref offset, ref remain, m_lastPacket.remainLength);
				}
				if (m_lastPacket.isComplete)
				{
                    // While IgnoreReceivePacket is set, complete packets are thrown away.
                    if (!IgnoreReceivePacket)
                    {
						m_mainThreadExcuteQueue.enqueue(new _ExecuteItem(execute_packet, m_lastPacket)); 

                    }
					m_lastPacket = null;
				}
			}
			// The same args and buffer are reused for the next receive.
			StartReceive(ar);
            
        }
		catch (Exception ex)
		{
            log(ex.ToString());
			ProcessDisconnect(ar);
		}
	}

	/// <summary>
	/// Sends the head of m_sendList. A packet already complete is removed and the next one is
	/// tried. Before the session is ready, only a check-in may go out.
	/// </summary>
	protected void SendPacket(object notUseTemp)
	{
		lock (m_sendList)
		{
            if (m_sendList.Count <= 0)
            {
                return;
            }

			_SendPacket sendData = m_sendList[0];
			// Before the session is ready, a queued check-in is picked ahead of older packets.
			if(!IsSocketReady)
			{
				_SendPacket sendData2 = m_sendList.Find(p => p.protocol == Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN);
				if(null != sendData2)
					sendData = sendData2;
			}
            if (sendData .isComplete)
            {
                if (GHGlobal.ShowServerLog)
                {
                    Debug.Log(string.Format("Complete send : {0}, Offset : {1}",sendData.protocol, sendData.BytesTransferred));
                }
                m_sendList.Remove(sendData);

                if (m_sendList.Count <= 0)
		            return;

                SendPacket(null);
            }
            else 
            {
                if (GHGlobal.ShowServerLog)
                {
                    GHGlobal.SetGuiText(string.Format("Begin send : {0}, remainLength : {1}", sendData.protocol, sendData.remainLength));
                }
                // A packet held back moves to the end of the queue and leaves m_resultList, so its
                // reply will no longer reach its waitCallBackFn. ServerMessage waits up to 25
                // seconds for readiness, then either requeues SendPacket or reconnects.
                if (sendData.protocol != Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN && !IsSocketReady)
                {
                    GHGlobal.SetGuiText(string.Format("!! Not ready {0}", sendData.protocol));

                    m_resultList.Remove(sendData);
                    m_sendList.Remove(sendData);
                    m_sendList.Add(sendData);
					m_mainThreadExcuteQueue.enqueue(new _ExecuteItem((obj)=>{ServerMessage.instance.CheckSocketReady( CheckSocketReadyWaitCondition, CheckSocketReadyExcuteFn, 25f, ReconnectTimeOut);},null)); 
                }
                else
                {
							StartSend(sendData.saeaSend);
				}
			}
		}
	}
	private bool CheckSocketReadyWaitCondition()
	{
		return IsSocketReady;
	}
	private void CheckSocketReadyExcuteFn()
	{
		m_mainThreadExcuteQueue.enqueue(new _ExecuteItem(SendPacket, null)); 
	}
	/// <summary>
	/// Sends whatever remains of the packet from its current Offset. A synchronous completion is
	/// handled at once because Completed is not raised.
	/// </summary>
	protected void StartSend(SocketAsyncEventArgs ar)
	{
		_SendPacket ctx = (_SendPacket)ar.UserToken;
		try
		{
            ar.SetBuffer(ctx.Buffer, ctx.Offset, ctx.remainLength);
			// Records on the packet which socket carried it.
			ctx.socket = inst.socket;
				
			if (false == socket.SendAsync(ar))
			{
				ProcessSend(ar);
			}
		}
		catch (Exception ex)
		{
            EtceteraUtil.ShowToast(ex.ToString(), true);
            // On a send exception the context is kept in the list, appended only if it is
            // missing, after which the disconnect path runs.
            if (!m_sendList.Contains(ctx))
                m_sendList.Add(ctx);
			ProcessDisconnect(ar);
		}
	}

	/// <summary>
	/// Completion of a send. A complete packet lets SendPacket move to the next one on the main
	/// thread; a partial send continues with the unsent bytes.
	/// </summary>
	void ProcessSend(SocketAsyncEventArgs ar)
	{
		_SendPacket ctx = (_SendPacket)ar.UserToken;
        // Only a failure that also moved no bytes counts as a disconnect.
        if (ar.BytesTransferred <= 0 && ar.SocketError != SocketError.Success)
        {
            log("ar.BytesTransferred <= 0 && ar.SocketError != SocketError.Success");
            ProcessDisconnect(ar);
            return;
        }

		if (ctx.isComplete)
		{
			// 전송 완료
            // 다시 보낼 메시지 있는지 확인 후 보냄.
			m_mainThreadExcuteQueue.enqueue(new _ExecuteItem(SendPacket, null)); 
		}
		else
		{
			// Example: 100 bytes, 60 sent. The buffer moves to offset 60 with count 40, and when
			// those 40 go out isComplete sees 60 + 40 = 100.
			ar.SetBuffer(ar.Offset + ar.BytesTransferred, ar.Count - ar.BytesTransferred);
			StartSend(ar);
		}
	}

    /// <summary>
    /// 서버로 메시지를 보내기 전, 이 메시지가 보내기 가능한 메시지인지 확인한다.
    /// </summary>
    /// <param name="requestMsg">서버로 보낼 메시지 Type</param>
    /// <returns>true : 서버로 보내지 않고, return false : 서버로 보냄</returns>
    private bool RestrictSendMessage(Protocol requestMsg)
    {
        bool ret = false;
        //주의사항
        //- 해당 메시지가 한 번도 서버에 안간 경우
        //- 해당 메시지에 대한 서버에 대한 응답을 받지 못한 경우
        // 해당 메시지사 존재함을 체크를 못한다.
        if (limitSendCount1RequestMessage.Contains(requestMsg) && true == m_sendList.Exists(x => x.protocol == requestMsg))
        {

            log(string.Format("Duplcated Send Message : {0}",requestMsg));
            
            if (Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN == requestMsg)
            {
                //checkin이 아직 보내지지 않은 상태(Sendlist)인 상황에서, 
                //다시 checkin을 보낼 때 사전에 checkin보내는 패킷을 지운다
                m_sendList.RemoveAll((x) => x.protocol == (Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN));
                m_resultList.RemoveAll((x) => x.resultProtocol == (Protocol.CGNETMESSAGE_RESULT_USER_CHECKIN));
            }
            else
                ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Queues a message and, when resultProtocol is set, registers it to wait for that reply and
    /// shows the waiting UI. Every call with resultProtocol set has the same effect as passing
    /// waitResult.
    /// </summary>
    public void Send(Server.MsgStruct.SMESSAGE_HEAD msgToSend,Protocol resultProtocol=Protocol.NULL_REQUEST, ServerMessage.CallBackFn waitCallBackFn = null, bool waitResult = false)
    {
		try
		{
			lock (m_sendList)
			{
                // 추가된 메시지 타입
                if (RestrictSendMessage(msgToSend.cmdCommand))
                    return;
			
				_SendPacket sp = new _SendPacket(msgToSend, resultProtocol, waitCallBackFn, IO_Completed);
				m_sendList.Add(sp);
				
				// Eligible packets are remembered for resending before the send is even tried.
				ifResendPacket_AddList(sp);
                if (Protocol.NULL_REQUEST != resultProtocol)
                {
                    lock (m_resultList)
                    {
                        EditorOnlyFn_RestrictExistResultMessage(resultProtocol);

                        m_resultList.Add(sp);
                    }
                    waitResult = true;

                }

				if(waitResult)
					m_mainThreadExcuteQueue.enqueue(new _ExecuteItem((obj)=>{ServerMessage.instance.StartWaitUI( CheckWaitUI);},null)); 
            
				// A longer list means a send chain is already running, and ProcessSend will reach
				// this packet. Only the first packet starts the chain.
				if (m_sendList.Count <= 1){
                    m_mainThreadExcuteQueue.enqueue(new _ExecuteItem(SendPacket,null)); 
                   
                }

            }
		}
		catch (Exception ex) {
            Debug.Log(ex.Message);
        }
    }

	
    void EditorOnlyFn_RestrictExistResultMessage(Protocol resultProtocol)
    {
    }


    /// <summary>
    /// Rebuilds the packet from its stored message, reply protocol and callback, giving new send
    /// args and a fresh buffer.
    /// </summary>
    protected void Send(_SendPacket packet)
    {
        Send(packet.msg, packet.resultProtocol, packet.waitCallBackFn); 

    }
	/// <summary>
	/// Reply protocols whose requests are kept and sent again after a reconnect until the reply
	/// arrives.
	/// </summary>
	protected bool isResendPacket(Protocol protocol)
	{
		switch (protocol) {
            case Protocol.CGNETMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON:
            case Protocol.CGNETMESSAGE_RESULT_CRUSADE_UPDATE:
            case Protocol.CGNETMESSAGE_RESULT_QUESTSTORY_UPDATE:
            case Protocol.CGNETMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO:
            case Protocol.CGNETMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO:
            case Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_RESULT:
                return true;
            default:
                return false;
        }
	}
	/// <summary>
	/// Adds the packet at most once per reply protocol and reports whether it was added.
	/// </summary>
	protected bool ifResendPacket_AddList(_SendPacket packet)
    {
        lock (m_ResendList)
        {
            if (isResendPacket(packet.resultProtocol))
            {
                // A packet is skipped when an entry with the same reply protocol is already held.
                if (m_ResendList.Find(p => p.resultProtocol == packet.resultProtocol) == null)
                {
					m_ResendList.Add(packet);
					return true;
                }
            }

            if (null != packet.resultProtocols)
            {
                for (int i = 0; i < packet.resultProtocols.Count; ++i)
                {
                    if (isResendPacket(packet.resultProtocols[i]))
                    {
                        if (m_ResendList.Find(p => p.resultProtocol == packet.resultProtocols[i]) == null)
                        {
                            m_ResendList.Add(packet);
							return true;
                        }
                    }
				}
			}
		}
		return false;
    }

    /// <summary>
    /// Drops every resend entry whose single reply protocol, or one of whose reply protocols,
    /// equals removeProtocol.
    /// </summary>
    protected void RemoveResendPacket(Protocol removeProtocol)
    {
        lock (m_ResendList)
        {
            m_ResendList.RemoveAll(x => {
                if (x.resultProtocol == removeProtocol ){
                    if (GHGlobal.ShowServerLog) { 
                        Debug.LogWarning(string.Format("Resend Remove : {0}", removeProtocol));
                }


                return true;
                    }
			    else if(null != x.resultProtocols)
			    {
			    	Protocol proto = x.resultProtocols.Find(y=> y == removeProtocol);
			    	if(proto == removeProtocol ){
                        if (GHGlobal.ShowServerLog)
                        {
                            Debug.LogWarning(string.Format("Resend Remove : {0}", removeProtocol));
                        }
                        return true;
                    }
			    }
                    return false;
			    });



        }
	}
	/// <summary>
	/// Cleanup(false) empties the send and result lists first. Errors from Close are ignored.
	/// </summary>
	public void SocketClose()
	{
		Cleanup(false);
		if (null != socket)
		{
			try
			{
				socket.Close();
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Given to StartWaitUI. It is true only when no reply is outstanding and the state is Succeed.
	/// </summary>
	protected bool CheckWaitUI()
	{
		lock (m_resultList)
		{
			if (m_resultList.Count != 0)
				return false;
			if (ConnectStatus != SocketConnectState.Succeed)
				return false;
			return true;
		}
	}

	/// <summary>
	/// Logs each reply protocol still outstanding.
	/// </summary>
	internal void ShowResultWaitMessage()
	{
		for (int i = 0; i < m_resultList.Count; i++)
		{
			Debug.Log("게임서버 메시지 주지 않았음" + m_resultList[i].resultProtocol);
		}
	}


	/// <summary>
	/// One outgoing message with its serialized bytes, its send args and the reply it expects. The
	/// args are reused for every partial send of this packet.
	/// </summary>
	protected class _SendPacket
	{
		public Socket socket;
		public Server.MsgStruct.SMESSAGE_HEAD msg;
		public Protocol resultProtocol;
		public List<Protocol> resultProtocols;
		public SocketAsyncEventArgs saeaSend = new SocketAsyncEventArgs(); //재사용 가능

        public ServerMessage.CallBackFn waitCallBackFn;
        static CRC crc = new CRC();
        public _SendPacket(Server.MsgStruct.SMESSAGE_HEAD msg, Protocol resultProtocol, ServerMessage.CallBackFn waitCallBackFn,Action<object, SocketAsyncEventArgs> iO_Completed)
		{
			this.msg = msg;
			this.resultProtocol = resultProtocol;
			this.waitCallBackFn = waitCallBackFn;
			byte[] buff = this.msg.ToByte();
			// Byte 3 of the serialized message is replaced with the value crc.GetCRC computes from
			// offset 0 with count 3. The static crc is shared by every packet.
			buff[3]= crc.GetCRC(buff,0,3);
			saeaSend.SetBuffer(buff, 0, buff.Length);
			saeaSend.Completed += new EventHandler<SocketAsyncEventArgs>(iO_Completed);
			saeaSend.UserToken = this;
		}
		public byte[] Buffer{get{
				return saeaSend.Buffer;
			}}
		public int Offset{get{
				return saeaSend.Offset;
			}}

		/// <summary>
		/// Complete means the most recent async operation moved the rest of the buffer from Offset.
		/// After a partial send ProcessSend moves Offset past the bytes sent, and StartSend carries
		/// on from there.
		/// </summary>
		public bool isComplete
		{
            get { return (Offset + saeaSend.BytesTransferred == Buffer.Length); }
		}
		/// <summary>
		/// Bytes from the current Offset to the end. StartSend passes them to SetBuffer.
		/// </summary>
		public int remainLength
		{
            get { return Buffer.Length - Offset; }
		}
        public Protocol protocol{

            get{
                return msg.cmdCommand;

            }
        }
        public int BytesTransferred
        {
            get
            {
                return saeaSend.BytesTransferred;
			}
        }
	}
	/// <summary>
	/// Fixed-size byte buffer filled by Append; m_offset counts the bytes written so far.
	/// </summary>
	protected class _RecvPacket
	{
		public byte[] m_bytes;
		protected int m_offset = 0;
		
		public _RecvPacket(uint max_length)
		{
			m_bytes = new byte[max_length];
		}
		public _RecvPacket(_RecvPacket pack)
		{
			uint length = pack.getMessageSize();
			// A size of 10,000,000 or more throws, and ProcessReceive's catch turns that into a
			// disconnect.
			if (length >= 10000000)
				throw new Exception("message size too big : " + length);
			m_bytes = new byte[length];
			Buffer.BlockCopy(pack.m_bytes, 0, m_bytes, 0, HEADER_SIZE);
			m_offset += HEADER_SIZE;
		}
		/// <summary>
		/// Copies a whole message, so the packet is complete as soon as it is built.
		/// </summary>
		public _RecvPacket(byte[] bytes)
		{
			m_bytes = new byte[bytes.Length];
			Buffer.BlockCopy(bytes, 0, m_bytes, 0, bytes.Length);
			m_offset += bytes.Length;
		}

        /// <summary>
        /// 데이터 추가
        /// </summary>
        /// <param name="data">원본 데이터</param>
        /// <param name="offset">원본 데이터 시작 오프셋(Copy 후 최신화)</param>
        /// <param name="remain">원본 데이터 남은 개수(Copy 후 최신화)</param>
        /// <param name="count">복사 할 개수</param>
        public void Append(byte[] data, ref int offset, ref int remain, int count)
        {
            if (m_bytes.Length < count)
            {
                throw new ArgumentOutOfRangeException("복사 하려는 데이터가 원본 데이터보다 큽니다.");
            }
            // The copy is limited to what the source still holds, so a packet can be filled across
            // several calls.
            if (remain < count)
                count = remain;


            Buffer.BlockCopy(data, offset, m_bytes, m_offset, count);
			m_offset += count;
			offset += count;
			remain -= count;
        }
		public bool isComplete
		{
			get
			{
				return (m_offset == m_bytes.Length);
			}
		}
		public int remainLength 
		{
			get
			{
				return m_bytes.Length - m_offset;
			}
		}
		
		public void clear()
		{
			m_offset = 0;
		}

        /// <summary>
        /// Returns 0 until all HEADER_SIZE bytes are present, then reads the size from offset 0.
        /// </summary>
        public uint getMessageSize()
		{
			if (m_offset < HEADER_SIZE)
				return 0;

			int offset = 0;
            return TG.ByteToUInt32(m_bytes, ref offset);
		}
        /// <summary>
        /// Returns NULL_REQUEST until the head is complete, then reads the protocol that follows
        /// the size field.
        /// </summary>
        public Protocol getProtocol()
        {
			if (m_offset < SMESSAGE_HEAD_SIZE)
				return Protocol.NULL_REQUEST;
			int offset = HEADER_SIZE;
            return TG.ByteToProtocol(m_bytes, ref offset);
		}
	}

	/// <summary>
	/// One deferred call for the main thread: a function and its single argument.
	/// </summary>
	public class _ExecuteItem
	{
		public ExecuteFunc func;
		public object obj;

		public _ExecuteItem(ExecuteFunc func, object obj = null)
		{
			this.func = func;
			this.obj = obj;
		}
	}

}
