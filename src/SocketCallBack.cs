/*
 * Sends messages over client sockets with SocketAsyncEventArgs and reports each completion through
 * a callback. The two Send overloads take two different message-head types. Each serializes with
 * ToByte, attaches a token describing the message, posts SendAsync and routes completion to its
 * own handler. Both handlers call OnSendCB with the socket. SocketMessage bundles a socket and
 * message with a target server type, an expected result protocol and a callback; Send sets only
 * the socket and message.
 */
using System;
using System.Net.Sockets;
using Server;

public class SocketMessage {
	public Socket socket;
	public global::Server.MsgStruct.SMESSAGE_HEAD msgToSend;
	public ServerMessage.ServerType sendServerString;
	public Definition.Protocol resultProtocol;
	public ServerMessage.CallBackFn waitCallBackFn;	

	public SocketMessage(Socket clientSocket, global::Server.MsgStruct.SMESSAGE_HEAD msgToSend = null, ServerMessage.ServerType sendServerString = ServerMessage.ServerType.None, Definition.Protocol resultProtocol = Definition.Protocol.NULL_REQUEST, ServerMessage.CallBackFn waitCallBackFn = null) {
		this.socket = clientSocket;
		this.msgToSend = msgToSend;
		this.sendServerString = sendServerString;
		this.resultProtocol = resultProtocol;
		this.waitCallBackFn = waitCallBackFn;
	}
}

public class SocketCallBack {
	private class SocketMessageTemp {
		public Socket socket;
		public SMESSAGE_HEAD msgToSend;

		public SocketMessageTemp(Socket socket, SMESSAGE_HEAD msgToSend) {
			this.msgToSend = msgToSend;
			this.socket = socket;
		}
	}

	private Action<string, int> logFn;
	private Action<SocketAsyncEventArgs> onDisconnectedCB;
	private Action<Socket> OnSendCB;
	
	public SocketCallBack(Action<string, int> logFn, Action<SocketAsyncEventArgs> onDisconnectedCB, Action<Socket> OnSendCB) {
		this.logFn = logFn;
		this.onDisconnectedCB = onDisconnectedCB;
		this.OnSendCB = OnSendCB;
	}

	void AddLog(string str, int skipFrame = 4) {
		logFn(str, skipFrame);
	}

	/// <summary>
	/// A socket that is not connected drops the message without notice. Any exception from
	/// serializing or posting is logged and reported as a disconnection with null event args, so
	/// that handler must accept null.
	/// </summary>
	public void Send(Socket _socket, SMESSAGE_HEAD sendMsg) {
		if(!_socket.Connected)
			return;

		try {
			byte[] sendByte = sendMsg.ToByte();
			SocketAsyncEventArgs e = new SocketAsyncEventArgs();
			e.SetBuffer(sendByte, 0, sendByte.Length);
			e.Completed += new EventHandler<SocketAsyncEventArgs>(Send_Completed_temp);
			e.UserToken = new SocketMessageTemp(_socket, sendMsg);
			// SendAsync returns false when it finished synchronously and then raises no Completed
			// event, so the handler is called directly; OnSendCB therefore fires once per send
			// either way.
			if(!_socket.SendAsync(e))
				Send_Completed_temp(_socket, e);
		}
		catch (Exception ex) {
			AddLog(ex.Message, 4);
			onDisconnectedCB(null);
		}
	}
	
	/// <summary>
	/// Only notifies with the socket; the token is not read.
	/// </summary>
	void Send_Completed_temp(object sender, SocketAsyncEventArgs e) {
		Socket s = (Socket)sender;
		OnSendCB(s);	//받은 것을 보낸 소켓이 있을 수 있으므로 마지막에 호출한다.
	}

	public void Send(Socket _socket, Server.MsgStruct.SMESSAGE_HEAD sendMsg) {
		if(!_socket.Connected)
			return;

		try {
			byte[] sendByte = sendMsg.ToByte();
			SocketAsyncEventArgs e = new SocketAsyncEventArgs();
			e.SetBuffer(sendByte, 0, sendByte.Length);
			e.Completed += new EventHandler<SocketAsyncEventArgs>(Send_Completed);
			e.UserToken = new SocketMessage(_socket, sendMsg);
			if(!_socket.SendAsync(e))
				Send_Completed(_socket, e);
		}
		catch (Exception ex) {
			AddLog(ex.Message, 4);
			onDisconnectedCB(null);
		}
	}
	
	/// <summary>
	/// The token is cast to SocketMessage, which only the Server.MsgStruct overload attaches. The
	/// command is logged as NULL_REQUEST when no message is present.
	/// </summary>
	void Send_Completed(object sender, SocketAsyncEventArgs e) {
		Definition.Protocol cmdCommand = Definition.Protocol.NULL_REQUEST;
		SocketMessage socketMessage = (SocketMessage)e.UserToken;
		if(socketMessage != null && socketMessage.msgToSend != null)
		{
			cmdCommand = socketMessage.msgToSend.cmdCommand;
		}
		AddLog(string.Format("SimpleSocket::Send_Completed : {0}", cmdCommand), 4);
		Socket s = (Socket)sender;
		OnSendCB(s);	//받은 것을 보낸 소켓이 있을 수 있으므로 마지막에 호출한다.
	}
}
