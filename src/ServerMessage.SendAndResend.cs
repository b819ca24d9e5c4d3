/*
 * Sends protocol messages to the game, login, public chat and guild chat sockets, and recovers
 * when a send cannot complete. A request that expects a reply is stored in resultTrigger under the
 * reply's protocol before its bytes go out. A game or guild chat message that fails, or a game
 * message sent while the game socket is down, is kept in onReconnectGameSendDataBuffer and
 * reconnection is started. After reconnection, ReSendWaitMessage rebuilds one request per protocol
 * from both stores, clears them and sends again. resultTriggerGetDeleteKey picks which pending
 * entry a reply settles, and OnConnectGameServer starts receiving before it queues the account
 * check-in.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System.Collections;
using System;
using System.IO;

using Server;
using static Server.MsgStruct;
using Client;


using System.Collections.Generic;
using Hanoi;


public partial class ServerMessage : MonoBehaviour
{
	/// <summary>
	/// Pairs the callback to run when the awaited reply arrives with the message that was sent, so
	/// ReSendWaitMessage can later send the same message object again.
	/// </summary>
	public class TriggerParam
	{
		public ServerMessage.CallBackFn callBackFn;
		public Server.MsgStruct.SMESSAGE_HEAD msgToSend;
		public TriggerParam(ServerMessage.CallBackFn _callBackFn, Server.MsgStruct.SMESSAGE_HEAD _msgToSend)
		{
			this.callBackFn = _callBackFn;
			this.msgToSend = _msgToSend;
		}
	}

	private class IpAddressInfo
	{
		public int serverIpAddressesIndex;
		public List<IPAddress> serverIpAddresses;
	}

	private class TempMsgType
	{
		public ChannelTypeEnum chatMode;
		public Server.MsgStruct.SEMSSAGE_REQUEST_SEND_CHAT_MSG chatMessage;
		public TempMsgType(ChannelTypeEnum _chatMode, Server.MsgStruct.SEMSSAGE_REQUEST_SEND_CHAT_MSG _chatMessage)
		{
			this.chatMode = _chatMode;
			this.chatMessage = _chatMessage;
		}
	}

    /// <summary>
    /// Public entry point, and it always targets gameServerSocket. waitResult shows the wait UI;
    /// overlap false lets the call be dropped when TriggeroverlapCheck reports a pending trigger
    /// for the same result protocol.
    /// </summary>
    public void SendToServer(Server.MsgStruct.SMESSAGE_HEAD msgToSend, Definition.Protocol resultProtocol = Definition.Protocol.NULL_REQUEST, ServerMessage.CallBackFn waitCallBackFn = null, bool waitResult = false, bool overlap = true)
	{
		this.SendToServer(msgToSend, resultProtocol, waitCallBackFn, waitResult, this.gameServerSocket, overlap);
	}

	private void SendToServer(Server.MsgStruct.SMESSAGE_HEAD msgToSend, Definition.Protocol resultProtocol, ServerMessage.CallBackFn waitCallBackFn, bool waitResult, Socket clientSocket, bool overlap = true)
	{
		try
		{
			// When this returns, nothing is registered and no packet is sent, so the caller's
			// callback will not fire for this call.
			if (!overlap && resultProtocol != Definition.Protocol.NULL_REQUEST && this.TriggeroverlapCheck(resultProtocol))
			{
				return;
			}
			// Any socket that is not the game socket or one of the chat sockets is treated as the
			// login server, and that choice decides CRC stamping and the send path below.
			ServerMessage.ServerType sendServerString = ServerMessage.ServerType.LoginServer;
			if (clientSocket == this.gameServerSocket)
			{
				sendServerString = ServerMessage.ServerType.GameServer;
			}
			else if (clientSocket == this.publicChatSocket.socket)
			{
				sendServerString = ServerMessage.ServerType.ChatServer;
			}
			else if (clientSocket == this.guildChatSocket.socket)
			{
				sendServerString = ServerMessage.ServerType.GuildChatServer;
			}
			if (GHGlobal.ShowServerLog)
			{
				Debug.LogWarning(string.Format("{2} SendTo : {1}, {0}", msgToSend.cmdCommand, sendServerString, DateTime.Now.ToLongTimeString()));
			}
			// A user check-in skips the connection test and is always attempted; any other message
			// on a disconnected socket falls through to the recovery branches further down.
			if (this.SocketConnected(clientSocket) || msgToSend.cmdCommand == Definition.Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN)
			{
				if (resultProtocol != Definition.Protocol.NULL_REQUEST)
				{
					// The trigger is stored before sending, so it already exists by the time a
					// reply can be processed. A second call for the same result protocol adds
					// another entry under it.
					this.SetMessageTrigger(resultProtocol, new ServerMessage.TriggerParam(waitCallBackFn, msgToSend));
					if (waitResult)
					{
						if (GHGlobal.ShowServerLog)
						{
							Debug.LogWarning(string.Format("WaitFor : {0}, From : {1}", resultProtocol, msgToSend.cmdCommand));
						}
						this.ShowServerWaitUI(resultProtocol, sendServerString);
					}
				}
				byte[] packetBytes = msgToSend.ToByte();
				if (sendServerString == ServerMessage.ServerType.GameServer)
				{
					// Only game-server packets are stamped: byte 3 is overwritten with
					// crc.GetCRC(packetBytes, 0, 3), replacing whatever ToByte wrote there.
					packetBytes[3] = ServerMessage.crc.GetCRC(packetBytes, 0, 3);
				}
				try
				{
					if (sendServerString == ServerMessage.ServerType.ChatServer || sendServerString == ServerMessage.ServerType.GuildChatServer)
					{
						if (sendServerString == ServerMessage.ServerType.ChatServer)
						{
							this.publicChatSocket.Send(packetBytes);
						}
						else
						{
							this.guildChatSocket.Send(packetBytes);
						}
					}
					else
					{
						// The SocketMessage token carries everything OnFailedMessageSend needs, so
						// an asynchronous failure is handled the same way as a thrown one.
						SocketAsyncEventArgs socketAsyncEventArgs = new SocketAsyncEventArgs();
						socketAsyncEventArgs.SetBuffer(packetBytes, 0, packetBytes.Length);
						socketAsyncEventArgs.Completed += new EventHandler<SocketAsyncEventArgs>(this.Send_Completed);
						socketAsyncEventArgs.UserToken = new SocketMessage(clientSocket, msgToSend, sendServerString, resultProtocol, waitCallBackFn);
						// A false return means the send finished synchronously and Completed will
						// not be raised, so the handler is called by hand.
						if (!clientSocket.SendAsync(socketAsyncEventArgs))
							this.Send_Completed(clientSocket, socketAsyncEventArgs);
					}
				}
				catch (Exception message)
				{
					// Catches failures from both chat Send calls and SendAsync. SocketExceptions
					// thrown before this inner try reach the outer catch instead.
					this.AddLog(message.Message);
					this.OnFailedMessageSend(msgToSend, resultProtocol, waitCallBackFn, sendServerString);
				}
			}
			else if (clientSocket == this.gameServerSocket)
			{
				// The game socket is down: the trigger is still stored and the message is
				// buffered, so ReSendWaitMessage can replay it once reconnected.
				// OnDisconnectServer is skipped while waitForNicknameInit is set.
				if (resultProtocol != Definition.Protocol.NULL_REQUEST)
				{
					this.SetMessageTrigger(resultProtocol, new ServerMessage.TriggerParam(waitCallBackFn, msgToSend));
				}
				this.InsertReconnectGameSendDataBuffer(msgToSend, resultProtocol, waitCallBackFn);
				if (!this.waitForNicknameInit)
				{
					this.OnDisconnectServer();
				}
			}
			else if (clientSocket == this.publicChatSocket.socket)
			{
				// For chat sockets the message is not buffered; only a new server address is
				// requested.
				this.RequestChatServerAddress();
			}
			else if (clientSocket == this.guildChatSocket.socket)
			{
				this.RequestGuildChatServerAddress();
			}
			else if (clientSocket == this.loginServerSocket)
			{
				// The login reconnect is queued onto mainThreadExcuteNetworkFn instead of running
				// here.
				this.gHGlobal.mainThreadExcuteNetworkFn.Add(new Action(this.StartConnectLoginServer));
			}
		}
		catch (SocketException e)
		{
			Debug.LogWarning(string.Format("SendToServer Error : {0}", e.SocketErrorCode));
			// Game and login socket errors restart the login or check-in sequence; chat socket
			// errors are only logged.
			if (clientSocket == this.gameServerSocket || clientSocket == this.loginServerSocket)
			{
				this.DoRequestLoginServerLoginOrPreviousGameServerCheckin();
			}
		}
	}

	/// <summary>
	/// Public chat failures are ignored. Guild chat failures buffer the message but start no
	/// reconnect. SMESSAGE_REQUEST_GAME messages are not buffered; if they were sent with a result
	/// protocol and a callback, ReSendWaitMessage finds them through resultTrigger instead.
	/// </summary>
	private void OnFailedMessageSend(Server.MsgStruct.SMESSAGE_HEAD msgToSend, Definition.Protocol resultProtocol, ServerMessage.CallBackFn waitCallBackFn, ServerMessage.ServerType sendServerString)
	{
		if (sendServerString != ServerMessage.ServerType.ChatServer)
		{
			if (!(msgToSend is Server.MsgStruct.SMESSAGE_REQUEST_GAME))
			{
				this.InsertReconnectGameSendDataBuffer(msgToSend, resultProtocol, waitCallBackFn);
			}
			ServerMessage.ServerType serverType = sendServerString;
			if (serverType != ServerMessage.ServerType.GameServer)
			{
				if (serverType == ServerMessage.ServerType.LoginServer)
				{
					this.BeginServerConnect();
				}
			}
			else if (!this.waitForNicknameInit)
			{
				this.OnDisconnectServer();
			}
		}
	}

	private string GetProtocolString(Definition.Protocol resultProtocol)
	{
		// Takes the int's two lowest bytes in BitConverter's machine order: the second in hex, the
		// first in decimal. On a little-endian machine, 0x0210 gives bytes[1]=2 and bytes[0]=16,
		// so the result is "2:16". Higher bytes are dropped.
		byte[] bytes = BitConverter.GetBytes((int)resultProtocol);
		return string.Format("{0:X}:{1}", bytes[1], bytes[0]);
	}

	private void ShowServerWaitUI(Definition.Protocol resultProtocol, ServerMessage.ServerType sendServerString)
	{
		// Produces wait labels such as "2:16::GameServer".
		this.ServerWaitUI(true, string.Format("{0}::{1}", this.GetProtocolString(resultProtocol), sendServerString));
	}

	private void Send_Completed(object sender, SocketAsyncEventArgs e)
	{
		// A successful send does nothing. The token is always the SocketMessage set in
		// SendToServer.
		if (e.SocketError != SocketError.Success)
		{
			SocketMessage socketMessage = (SocketMessage)e.UserToken;
			this.OnFailedMessageSend(socketMessage.msgToSend, socketMessage.resultProtocol, socketMessage.waitCallBackFn, socketMessage.sendServerString);
		}
	}

	private void InsertReconnectGameSendDataBuffer(Server.MsgStruct.SMESSAGE_HEAD msgToSend, Definition.Protocol resultProtocol, ServerMessage.CallBackFn waitCallBackFn)
	{
		// Check-in and heartbeat are never buffered, because replaying them after reconnection has
		// no use.
		if (msgToSend.cmdCommand == Definition.Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN || msgToSend.cmdCommand == Definition.Protocol.CGNETMESSAGE_HEART_BEAT_CLIENT)
		{
			return;
		}
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(string.Format("onReconnectGameSendDataBuffer.Enqueue {0}", msgToSend.cmdCommand));
		}
		// Buffered messages are unique by cmdCommand. A later message with the same command is
		// dropped and the earlier one is kept.
		if (onReconnectGameSendDataBuffer.Find((Server.MsgStruct.SMESSAGE_HEAD x) => x.cmdCommand == msgToSend.cmdCommand) != null)
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log(string.Format("onReconnectGameSendDataBuffer.Find(x => x.cmdCommand == msgToSend.cmdCommand) != null :: {0}", msgToSend.cmdCommand));
			}
			return;
		}
		this.onReconnectGameSendDataBuffer.Add(msgToSend);
	}

    private void AutoConnectLoginServer()
    {
        Debug.Log("AutoConnectLoginServer fn");
        // The flag only moves to true here. Reconnection is then queued with both
        // StartConnectHspAndGoblinHunterServer arguments false.
        if (!this.ingTryConnect)
        {
            this.ingTryConnect = true;
        }
        this.gHGlobal.mainThreadExcuteNetworkFn.Add(new Action(AutoStartConnectHspAndGoblinHunterServer));
    }

    private void AutoStartConnectHspAndGoblinHunterServer()
    {
        StartConnectHspAndGoblinHunterServer(false, false);
    }

    private void AutoConnectGameServer()
    {
		if (GHGlobal.ShowDebugLog)
		{
			print("AutoConnectGameServer fn");
		}
        // No game reconnect is scheduled while the nickname setup is waiting.
        if (this.waitForNicknameInit)
        {
		    if (GHGlobal.ShowDebugLog)
            {
                Debug.Log(string.Format("AutoConnectGameServer:: waitForNicknameInit == 0 , {0}", this.waitForNicknameInit));
            }
            return;
        }
        if (!this.ingTryConnect)
        {
            this.ingTryConnect = true;
        }
		if (GHGlobal.ShowDebugLog)
		{
			print("gHGlobal.mainThreadExcuteNetworkFn.Enqueue(DelayConnectGameServer");
		}
        // The request runs after two hops through mainThreadExcuteNetworkFn: this item queues
        // DelayConnectGameServer, which then queues
        // DoRequestLoginServerLoginOrPreviousGameServerCheckin.
        this.gHGlobal.mainThreadExcuteNetworkFn.Add(new Action(DelayConnectGameServer));
    }

    private void DelayConnectGameServer()
    {
        if (GHGlobal.ShowDebugLog)
        {
            print("DelayConnectGameServer fn");
        }
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("WaitFor : DelayConnectGameServer");
        }
        this.gHGlobal.mainThreadExcuteNetworkFn.Add(new Action(DoRequestLoginServerLoginOrPreviousGameServerCheckin));
    }

    private void OnAlertDisconnectServer(string buttonString)
    {
        Debug.Log("OnAlertDisconnectGame : " + buttonString);
        // Undoes the popup count and handler registration done when the disconnect alert was
        // shown, so the handler fires at most once per alert.
        DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent(OnAlertDisconnectServer);
        MessageRetryBtn();
        NextEnableTimeStartConnectHspAndGoblinHunterServer = 0;
    }

    private void OnConnectGameServer()
    {
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("OnConnectGameServer");
		}
        this.connectedState = ServerMessage.ConnectedState.Connected;
		// Resets gameCombineBuffer before the first receive, so bytes buffered on an earlier
		// connection are not joined with the new stream.
		this.InitMemoryStream(this.gameCombineBuffer, 0);
		SimpleSocket.SocketInfo socketInfo = SimpleSocket.GetSocketInfo(this.gameServerSocket, SimpleSocket.SocketDestinatiion.GameServer);
		SocketAsyncEventArgs socketAsyncEventArgs = new SocketAsyncEventArgs();
		socketAsyncEventArgs.UserToken = new SocketMessage(this.gameServerSocket, null, ServerMessage.ServerType.None, Definition.Protocol.NULL_REQUEST, null);
		socketAsyncEventArgs.SetBuffer(socketInfo.receiveBuffer, 0, socketInfo.receiveBuffer.Length);
		socketAsyncEventArgs.Completed += new EventHandler<SocketAsyncEventArgs>(this.OnReceiveGame);
		bool receivePending = this.gameServerSocket.ReceiveAsync(socketAsyncEventArgs);
		print(string.Format("ret GameServer: {0}", receivePending));
		// As with SendAsync, a synchronous completion raises no event, so OnReceiveGame is called
		// directly.
		if (!receivePending)
			this.OnReceiveGame(this.gameServerSocket, socketAsyncEventArgs);
        // Check-in is queued only after receiving is armed, so its
        // CGNETMESSAGE_RESULT_USER_CHECKIN reply can be read.
        gHGlobal.mainThreadExcuteNetworkFn.Add(RequestAccountcheckin);
    }

    private void RequestAccountcheckin()
    {
        var msg = new SMESSAGE_REQUEST_ACCOUNT_CHECKIN();
        msg.idAccount = M_idAccount;
        var location = GetLocation();
        msg.iLocation = location;
        msg.iClientVersion = iVersion;
        msg.iCdnversion = gHGlobal.cdnVersion;
        GHGlobal.SetGuiText("CheckIn Send Request");
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_USER_CHECKIN, null, true, true);
    }

    private int GetLocation()
    {
        // An active party play room overrides the game mode. Modes not listed in the switch report
        // 0.
        if (PartyPlayRoomUI.IsActive)
            return (int)EInGameState.PartyPlay;

        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.Stage:
                return (int)EInGameState.Stage;
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
                return (int)EInGameState.PartyPlay;
            case GHGlobal.GameMode.InfiniteWar:
                return (int)EInGameState.Infinity;
            case GHGlobal.GameMode.MonsterArena:
                return (int)EInGameState.MonsterChallenge;
            case GHGlobal.GameMode.WindowDungeon:
                return (int)EInGameState.BossRaid;
            case GHGlobal.GameMode.GuildWar:
                return (int)EInGameState.GuildWar;
        }

        return 0;
    }

	private void AddMemoryStream(MemoryStream s, byte[] addByte, int startIndex = 0, int length = 0)
	{
		// A length of 0 means the whole array, so give an explicit length whenever startIndex is
		// not 0. For a 10-byte array with startIndex 2 and length 0, Write is asked for 10 bytes
		// from offset 2, which MemoryStream.Write rejects.
		if (length == 0)
		{
			length = addByte.Length;
		}
		s.Write(addByte, startIndex, length);
	}
    

	private void ReConnectGameServer(ConfirmUI.QueryType queryType)
	{
		Debug.Log("ReConnectGameServer");
		GHGlobal.ReStartGuardianHunter(false);
	}

	private static void ConnectChatingServer()
    {
		// Chat connection happens only when useChatting is set, and is queued on
		// mainThreadExcuteFn instead of the network queue.
		if (GHGlobal.instance.useChatting)
		{
			if (GHGlobal.ShowDebugLog)
			{
				print("========InitLoginData FindChatRoomAndConnectGuildChatServer");
			}
			GHGlobal.instance.mainThreadExcuteFn.Add(new Action(ServerMessage.instance.FindChatRoomAndConnectGuildChatServer));
		}
    }

	private IEnumerator DelayEnterBossRaidCo(int groupID)
	{
		// Polls once per frame until the boss raid list is loaded and holds groupID. If that never
		// happens, it waits forever.
		while (GHGlobal.BossRaidList == null || GHGlobal.BossRaidList.Find((Data.CBossRaidInfo x) => x.m_UID == groupID) == null)
		{
			yield return null;
		}
		this.EnterBossRaid(groupID);
	}	

    public void SendCompleteCdnUpdate(int cdnVersion)
    {
        var msg = new SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE();
        msg.nCdnVersion = cdnVersion;
        // NULL_REQUEST means no trigger and no wait UI, so this message is sent once with no reply
        // tracking.
        SendToServer(msg, Definition.Protocol.NULL_REQUEST, null, false, true);
    }

	private void OnRequestCloseSocket(byte[] byteData)
	{
        // All sockets are closed before the alert, and its button handler closes the app.
        CloseAllSocket(true);
        IncreasePopupMessageCountQueue();
        EtceteraUtil.AddAlertButtonClickedEvent(CloseAppCallback);
        EtceteraUtil.showAlertWithTitleMessageAndButtons(GetLoc.Get("안내"), GetLoc.Get("Disconnect Server"), new string[] { "확인" });
    }

    private void CloseAppCallback(string msg)
    {
        DecreasePopupMessageCountQueue();
        EtceteraUtil.RemoveAlertButtonClickedEvent(CloseAppCallback);

        GHGlobal.DoCloseApp();
    }

    /// <summary>
    /// Only a zero nResult is reacted to, and only by a debug log.
    /// </summary>
    private void OnResultUserSocketReady(byte[] byteData)
	{
		SMESSAGE_RESULT_USER_SOCKET_READY sMESSAGE_RESULT_USER_SOCKET_READY = new SMESSAGE_RESULT_USER_SOCKET_READY(byteData);
		if (sMESSAGE_RESULT_USER_SOCKET_READY.nResult == 0)
		{
			if (GHGlobal.ShowDebugLog)
			{
                Debug.LogWarning("SMESSAGE_RESULT_USER_SOCKET_READY resultData.nResult == 0");
            }
		}
	}

	private int ReSendWaitMessage()
	{
		// When resending is off, returns 0 and leaves resultTrigger and the buffer untouched.
		if (!CodeTableConfig.instance.GetIsResendOn)
		{
			return 0;
		}
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(string.Format("ReSendWaitMessage : {0}", this.resultTrigger.Count));
		}
		Dictionary<Definition.Protocol, ServerMessage.TriggerParam> resendTriggers = new Dictionary<Definition.Protocol, ServerMessage.TriggerParam>();
		List<int> chosenKeys = new List<int>(5);
		List<int> requestGameKeys = new List<int>();
		// Gathers, across all protocols, the keys of pending SMESSAGE_REQUEST_GAME triggers that
		// have a callback.
		foreach (KeyValuePair<Definition.Protocol, Dictionary<int, ServerMessage.TriggerParam>> current in this.resultTrigger)
		{
			foreach (KeyValuePair<int, ServerMessage.TriggerParam> current2 in current.Value)
			{
				if (current2.Value != null)
				{
					if (current2.Value.callBackFn != null)
					{
						if (current2.Value.msgToSend is Server.MsgStruct.SMESSAGE_REQUEST_GAME)
						{
							requestGameKeys.Add(current2.Key);
						}
					}
				}
			}
		}
		int i;
		int count;
		// Keeps at most the five last-gathered keys, newest first. For requestGameKeys
		// [3,7,8,9,12,15], chosenKeys becomes [15,12,9,8,7].
		for (i = requestGameKeys.Count - 1, count = 0; i >= 0; i--, count++)
		{
			if (count >= 5)
			{
				break;
			}
			chosenKeys.Add(requestGameKeys[i]);
		}
		foreach (KeyValuePair<Definition.Protocol, Dictionary<int, ServerMessage.TriggerParam>> current3 in this.resultTrigger)
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log(string.Format("Key = {0}", current3.Key));
			}
			// Per protocol, only the first non-null entry is examined, because of the break below.
			// If its key was chosen and it is a game request, it becomes that protocol's single
			// resend.
			foreach (KeyValuePair<int, ServerMessage.TriggerParam> current4 in current3.Value)
			{
				if (current4.Value == null)
				{
					continue;
				}
				if (!chosenKeys.Contains(current4.Key))
				{
					continue;
				}
				if (current4.Value.msgToSend is Server.MsgStruct.SMESSAGE_REQUEST_GAME)
				{
					if (!resendTriggers.ContainsKey(current3.Key))
					{
						resendTriggers[current3.Key] = current4.Value;
					}
					if (GHGlobal.ShowDebugLog)
					{
						Server.MsgStruct.SMESSAGE_REQUEST_GAME sMESSAGE_REQUEST_GAME = current4.Value.msgToSend as Server.MsgStruct.SMESSAGE_REQUEST_GAME;
						Debug.LogWarning(string.Format("Resend Add : key = {0}, idPacket = {1}", current3.Key, sMESSAGE_REQUEST_GAME.idPacket));
					}
				}
				break;
			}
		}
		// For each buffered message, only the first trigger entry of each protocol is compared. A
		// protocol not yet taken whose entry has the same command resends the buffered message
		// with that entry's callback.
		foreach (Server.MsgStruct.SMESSAGE_HEAD current5 in this.onReconnectGameSendDataBuffer)
		{
			foreach (KeyValuePair<Definition.Protocol, Dictionary<int, ServerMessage.TriggerParam>> current6 in this.resultTrigger)
			{
				foreach (KeyValuePair<int, ServerMessage.TriggerParam> current7 in current6.Value)
				{
					if (current7.Value.msgToSend.cmdCommand == current5.cmdCommand && !resendTriggers.ContainsKey(current6.Key))
					{
						resendTriggers[current6.Key] = new ServerMessage.TriggerParam(current7.Value.callBackFn, current5);
					}
					break;
				}
			}
			// A buffered message with no matching trigger is keyed by its own cmdCommand, which
			// SendToServer then uses as its result protocol, with no callback.
			if (!resendTriggers.ContainsKey(current5.cmdCommand))
			{
				resendTriggers[current5.cmdCommand] = new ServerMessage.TriggerParam(null, current5);
			}
		}
		// Both stores are cleared before resending, because SendToServer stores triggers again and
		// may buffer again if still disconnected. Clearing afterwards would erase those.
		this.onReconnectGameSendDataBuffer.Clear();
		this.resultTrigger.Clear();
		bool anyResent = false;
		foreach (KeyValuePair<Definition.Protocol, ServerMessage.TriggerParam> current8 in resendTriggers)
		{
			this.SendToServer(current8.Value.msgToSend, current8.Key, current8.Value.callBackFn, true, true);
			anyResent = true;
		}
		if (anyResent)
		{
			// Each resend shows the wait UI via waitResult true; it is hidden once here after all
			// the sends.
			this.ServerWaitUI(false, null);
		}
		// Returns the number of distinct protocols resent, which is 0 when nothing was pending.
		return resendTriggers.Count;
	}

	private int resultTriggerGetDeleteKey(Definition.Protocol cmdCommand, byte[] byteData)
	{
		// Defaults to the first key in the protocol's dictionary, or 0 when the protocol has no
		// entry.
		int deleteKey = 0;
		if (this.resultTrigger.ContainsKey(cmdCommand))
		{
			using (Dictionary<int, ServerMessage.TriggerParam>.Enumerator enumerator = this.resultTrigger[cmdCommand].GetEnumerator())
			{
				KeyValuePair<int, ServerMessage.TriggerParam> keyValuePair;
				while (enumerator.MoveNext())
				{
					keyValuePair = enumerator.Current;
					deleteKey = keyValuePair.Key;
					break;
				}
			}
			if (CodeTableConfig.instance.GetIsResendOn)
			{
				if (this.resultTrigger[cmdCommand][deleteKey].msgToSend is Server.MsgStruct.SMESSAGE_REQUEST_GAME)
				{
					ushort replyIdPacket = 0;
					try
					{
						// The reply is read as SMESSAGE_RESULT_GAME. If that constructor throws,
						// it is read as SMESSAGE_RESULT_INT_GAME to get idPacket.
						Server.MsgStruct.SMESSAGE_RESULT_GAME sMESSAGE_RESULT_GAME = new Server.MsgStruct.SMESSAGE_RESULT_GAME(byteData);
						replyIdPacket = sMESSAGE_RESULT_GAME.idPacket;
					}
					catch
					{
						Server.MsgStruct.SMESSAGE_RESULT_INT_GAME sMESSAGE_RESULT_INT_GAME = new Server.MsgStruct.SMESSAGE_RESULT_INT_GAME(byteData);
						replyIdPacket = sMESSAGE_RESULT_INT_GAME.idPacket;
					}
					bool matched = false;
					// Finds the pending request that carries the reply's idPacket. For entries {4:
					// idPacket 10, 5: idPacket 11} and a reply with idPacket 11, the result is 5.
					// With no match, the first key stays and a warning is logged.
					using (Dictionary<int, ServerMessage.TriggerParam>.Enumerator enumerator = this.resultTrigger[cmdCommand].GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<int, ServerMessage.TriggerParam> current = enumerator.Current;
							if (replyIdPacket == ((Server.MsgStruct.SMESSAGE_REQUEST_GAME)current.Value.msgToSend).idPacket)
							{
								deleteKey = current.Key;
								matched = true;
								break;
							}
						}
					}
					if (!matched)
					{
						Debug.LogWarning(string.Format("{0}에 해당하는 메시지에서 idPacket 값을 못 찾았습니다. {1}", cmdCommand, replyIdPacket));
					}
				}
			}
		}
		else if (GHGlobal.ShowDebugLog)
		{
			Debug.Log(string.Format("false == resultTrigger.ContainsKey(cmdCommand) :: {0}", cmdCommand));
		}
		return deleteKey;
	}

    internal void BuyGuardianByHunterPoint(int _buyGuardianID, ServerMessage.CallBackFn cb, ECashType buyType)
    {
        var msg = new SMESSAGE_REQUEST_BUY_GUARDIAN();
		msg.buyGuardianID = _buyGuardianID;
        // buyType is stored as a short in cost.sType. The reply is awaited with the wait UI shown.
        msg.cost.sType = (short)buyType;
        SendToServer(msg, Definition.Protocol.CGNETMESSAGE_RESULT_BUY_GUARDIAN,
            cb, true, true);
    }
}
