/*
 * Socket client built on SimpleSocket's helpers. BeginConnect closes any earlier socket and
 * creates a new one, a stream for TCP and a datagram otherwise, then connects asynchronously.
 * Connect_Completed starts one receive into the socket's receive buffer and reports success, or
 * reports a disconnect on failure. Send wraps the bytes in async send arguments. If starting the
 * send throws, the bytes are queued in needResendByte, the error is logged, and the disconnect
 * callback is called.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System;

using System.Collections.Generic;

/// <summary>
/// 소켓 테스트
/// </summary>
public class SocketClient : SimpleSocket
{
	public	Socket socket;
	private IPEndPoint ipEndPoint;
	System.Action<SocketAsyncEventArgs, ConnectState> onConnectCompleteCB; 
	
	/// <summary>
	/// Filled only by a failed Send; nothing here reads it.
	/// </summary>
	List< byte[] > needResendByte = new List< byte[] >(); 	//재전송해야 할 byte array
	
	public SocketClient(System.Action<SocketAsyncEventArgs, ConnectState> _onConnectComplete, 
						System.Action<SocketAsyncEventArgs> _onDisconnectedCB, 
						System.Action<SocketAsyncEventArgs, byte[]> _onReceive,
					 	System.Action<string> addLog = null) 
	{
		onConnectCompleteCB = _onConnectComplete;
		onDisconnectedCB = _onDisconnectedCB;
		onReceiveCB = _onReceive;
		this.logFn = addLog;
	}
	
	/// <summary>
	/// Finalizer that closes whatever socket the instance still holds.
	/// </summary>
	~SocketClient()
	{
		SocketClose(socket);
	}
		
	//연결시도
	internal void BeginConnect(IPEndPoint _epServer, SocketDestinatiion socketDestinatiion = SocketDestinatiion.None)
	{
		ipEndPoint = _epServer;
		
		EndPoint endServer = ipEndPoint;
		
		SocketType sockType = (protocolType == ProtocolType.Tcp) ? SocketType.Stream : SocketType.Dgram;
				
		if (socket != null)
		{
			SocketClose(socket);
		}
		socket = new Socket(ipEndPoint.AddressFamily,  sockType, protocolType);

		SocketAsyncEventArgs connArg = new SocketAsyncEventArgs();
		connArg.RemoteEndPoint = endServer;
		connArg.UserToken = new SocketMessage(socket, null, ServerMessage.ServerType.None);
		connArg.Completed += new EventHandler<SocketAsyncEventArgs>(Connect_Completed);		
		// A connect that completes at once (false) raises no Completed event.
	    if (!socket.ConnectAsync(connArg))
			Connect_Completed(socket, connArg);
	}
	
	void Connect_Completed(object sender, SocketAsyncEventArgs e) 
	{		
		// Success needs both the event's SocketError and the live connection state to agree.
		ConnectState result = SocketConnected(socket);

		if (e.SocketError == SocketError.Success && result == ConnectState.Connected)
		{
			SocketInfo socketInfo = GetSocketInfo(socket, SocketDestinatiion.None);

			SocketAsyncEventArgs recvArg = new SocketAsyncEventArgs();
			recvArg.UserToken = new SocketMessage(socket, null, ServerMessage.ServerType.None);			
			recvArg.SetBuffer(socketInfo.receiveBuffer, 0, socketInfo.receiveBuffer.Length);
			recvArg.Completed += new EventHandler<SocketAsyncEventArgs>(Receive_Complete);
			// Same pattern as connect: a receive that completes at once is handled directly.
			if (!socket.ReceiveAsync(recvArg))
				Receive_Complete(socket, recvArg);
			
			onConnectCompleteCB(e, result);			
		}
		else
		{
			onDisconnectedCB(e);
		}
	}
	

	public ConnectState SocketConnected() 
	{
		return SocketConnected(socket);
	}
	
	internal void Send(SMESSAGE_HEAD msg)
	{
		Send(msg.ToByte());
	}
	

	internal void Send(byte[] byteData) 
	{
		try
		{
		    SocketAsyncEventArgs sendArg = new SocketAsyncEventArgs();
		    
		    sendArg.SetBuffer(byteData, 0, byteData.Length);
		
		    sendArg.Completed += new EventHandler<SocketAsyncEventArgs>(Send_Completed);
		    sendArg.UserToken = new SocketMessage(socket, null, ServerMessage.ServerType.None);
		    
		    socket.SendAsync(sendArg);
	    }
	    catch(System.Exception e)
	    {
	    	needResendByte.Add(byteData);
	        AddLog(e.Message, 4);
	        
	        // The disconnect callback gets null here, so its handlers must accept a null argument.
	        onDisconnectedCB(null);
	    }
	}	
	
	void Send_Completed(object sender, SocketAsyncEventArgs e) 
	{

	}
		
	//소켓 종료
	internal void Close()
	{
		SocketClose(socket);
	}
}
