/*
 * Listens on a port on all local addresses, starts an asynchronous receive on each accepted
 * connection and passes its completions to Receive_Complete. After each accept it posts the next
 * one on the same event args. StopListen clears the listening flag before closing the socket, so a
 * completion arriving afterwards returns without posting another accept.
 */
using System;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// 서버로부터 접속이 올 경우 처리하는 소켓
/// </summary>
class ListenSocket : SimpleSocket
{
    private Socket listenSocket;

    private Action<Socket> OnAcceptCB;

    bool nInglistenSocket = false;

    public ListenSocket(
        Action<Socket> _OnAcceptCB,
        Action<SocketAsyncEventArgs> _onDisconnectedCB,
        Action<SocketAsyncEventArgs, byte[]> _OnReceiveCB,
        Action<string> addLog)
    {
        logFn = addLog;

        this.OnAcceptCB = _OnAcceptCB;
        this.onDisconnectedCB = _onDisconnectedCB;
        this.onReceiveCB = _OnReceiveCB;
    }
    
    ~ListenSocket()
    {
        SocketClose(listenSocket);
    }

    public void StartListen(int port)
    {
        nInglistenSocket = true;
        // Any protocol other than TCP gets a datagram socket.
        SocketType socketType = protocolType == ProtocolType.Tcp ? SocketType.Stream : SocketType.Dgram;

        var ep = new IPEndPoint(IPAddress.Any, port);
        listenSocket = new Socket(ep.AddressFamily, socketType, protocolType);
        listenSocket.Bind(ep);
        AddLog( string.Format("리슨 시작 : {0}", port) );
        listenSocket.Listen(20);

        SocketAsyncEventArgs acceptArg = new SocketAsyncEventArgs();
        acceptArg.Completed += Accept_Completed;
        // AcceptAsync returns false when it finished synchronously, and Completed is not raised
        // then, so the handler is called directly.
        if (!listenSocket.AcceptAsync(acceptArg))
            Accept_Completed(listenSocket, acceptArg);
    }

    /// <summary>
    /// Accept가 완료되었을 때의 처리
    /// </summary>
    private void Accept_Completed(object sender, SocketAsyncEventArgs e)
    {
        AddLog("Accept_Completed");
        if (!nInglistenSocket)
        {
            return;
        }
        OnAcceptCB(null);
        Socket remote = e.AcceptSocket;

        if (e.SocketError == SocketError.Success)
        {
            SocketAsyncEventArgs receiveArg = new SocketAsyncEventArgs();
            receiveArg.Completed += Receive_Complete;
            SocketInfo newInfo = GetSocketInfo(remote);
            // Each remote socket receives into the buffer held by its SocketInfo from
            // GetSocketInfo.
            receiveArg.SetBuffer(newInfo.receiveBuffer, 0, newInfo.receiveBuffer.Length);
            receiveArg.UserToken = new SocketMessage(remote, null, ServerMessage.ServerType.None, Definition.Protocol.NULL_REQUEST, null);
            if (!remote.ReceiveAsync(receiveArg))
                Receive_Complete(remote, receiveArg);
        }


        Socket socket = sender as Socket;
        // The args object is reused, and AcceptSocket must be null before the next AcceptAsync, or
        // the call would try to use the socket already handed off.
        e.AcceptSocket = null;
        if (!socket.AcceptAsync(e)) //다음 손님 요청 받기
            Accept_Completed(socket, e);
    }

    internal void StopListen()
    {
        // The flag is cleared before the close, so the aborted accept that the close completes is
        // ignored rather than re-posted.
        nInglistenSocket = false;
        SocketClose(listenSocket);
    }

}
