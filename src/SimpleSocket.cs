/*
 * Provides a base for TCP client sockets that cuts the received byte stream into length-prefixed
 * messages. Each connected socket gets a SocketInfo in the static socketBuffers map, which holds a
 * receive buffer and a list of bytes not yet parsed. Receive_Complete passes finished receives to
 * ProcessReceive. ProcessReceive appends the new bytes, cuts out each whole message whose 4-byte
 * header gives its total length, and queues the receive callback for the main thread; then another
 * receive is posted. The callbacks are protected fields for a derived class to set. Helpers poll
 * connection state, find a free local port and close sockets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

using UnityEngine;

public class SimpleSocket
{
	#region classes
	public class SocketInfo
	{
		/// <summary>
		/// ProcessReceive copies received data out of receiveBuffer, so the receive event args must
		/// use this array as their buffer.
		/// </summary>
		const int MAX_RECEIVE_BUFFER_SIZE = 64000;

		/// <summary>
		/// Bytes received but not yet cut into messages; the front always starts at a message
		/// header.
		/// </summary>
		public List<byte> byteList;

		//버퍼의 크기는 메모리셋에서 크기를 바꿔서 조정해야함(전송받는 버퍼 크기보다 작게)
		public byte[] receiveBuffer = new byte[MAX_RECEIVE_BUFFER_SIZE];

		public SocketInfo()
		{
			byteList = new List<byte>();
		}
	}
	#endregion
	
	#region enums
	public enum ConnectState
	{
		Disconnected,
		Connected
	}

	public enum SocketDestinatiion
	{
		None,
		LoginServer,
		GameServer,
		publicChatServer,
		GuildChatServer,
		Max
	}
	#endregion
	
	#region static
	
	/// <summary>
	/// Shared by every instance and keyed by socket; GetSocketInfo creates an entry on first
	/// lookup.
	/// </summary>
	public static Dictionary<Socket, SocketInfo> socketBuffers = new Dictionary<Socket, SocketInfo>();
	
	/// <summary>
	/// GetSocketInfo reads this to drop an older socket's buffer when a new socket is looked up for
	/// the same destination.
	/// </summary>
	static Dictionary<SocketDestinatiion, Socket> insertedSocket = new Dictionary<SocketDestinatiion, Socket>((int)SocketDestinatiion.Max);
	#endregion

	public SimpleSocket()
	{
	}
	#region variables
	/// <summary>
	/// Every message starts with a 4-byte length that counts the header itself.
	/// </summary>
	public const int HEADER_SIZE = 4;
	
	/// <summary>
	/// Receives the event args and one whole message, header included, on the main thread.
	/// </summary>
	protected System.Action<SocketAsyncEventArgs, byte[]> onReceiveCB;
	protected System.Action<SocketAsyncEventArgs> onDisconnectedCB;
	protected Action<string> logFn;

	protected ProtocolType protocolType = ProtocolType.Tcp;

	#endregion
	
	#region logging
	protected void AddLog(Exception ex, int skipFrame = 3) {
        Debug.Log(ex.Message);
    }

	protected void AddLog(string str, int skipFrame = 4) {
		Debug.Log(str);
    }
	#endregion
	
	#region methods
	/// <summary>
	/// Polls with timeout 0, which returns the current state without waiting; any exception
	/// counts as disconnected.
	/// </summary>
	public static ConnectState SocketConnected(Socket s)
	{
		try {
			// A socket that is not marked connected is reported without polling.
			if(s == null || s.Connected == false)
			{
				if(GHGlobal.ShowDebugLog)
				{
					Debug.LogWarning("ConnectState.Disconnected::s == null || s.Connected == false");
				}

				return ConnectState.Disconnected;
			}
		   
			ConnectState ret = ConnectState.Connected;
			// A writable or readable socket counts as connected. Only a socket that is neither and
			// shows an error state is reported disconnected; one showing no state at all stays
			// connected.
			if (s.Poll(0, SelectMode.SelectWrite))
			{   // Free to write to
			}
			else
			{
				if (s.Poll(0, SelectMode.SelectRead))
				{
				}
				else
				{
					// Error probably
					if (s.Poll(0, SelectMode.SelectError))
					{
						if(GHGlobal.ShowDebugLog)
						{
							Debug.LogWarning("ConnectState.Disconnected::s.Poll(-1, SelectMode.SelectError)");
						}

						ret = ConnectState.Disconnected;
					}
				}
			}
			
			return ret;
		}
		catch (System.Exception ex)
		{
			return ConnectState.Disconnected;
		}
	}
	
	/// <summary>
	/// Only receives are handled. A completed send is ignored, and any other operation closes the
	/// socket and reports a disconnection. A socket that is no longer connected returns without
	/// posting another receive.
	/// </summary>
	protected void Receive_Complete(object sender, SocketAsyncEventArgs e) {
		Socket s = (Socket)sender;
		if(s.Connected == false)
		{
			return;
		}
		switch (e.LastOperation) {
		case SocketAsyncOperation.Receive :
			if (ProcessReceive((Socket)sender, e)) {
				// When ReceiveAsync completes synchronously it returns false and raises no
				// Completed event, so the result is handled here directly.
				if (!s.ReceiveAsync(e))	//다시 받을 준비를 한다.
					Receive_Complete(s, e);
			}
			break;
		case SocketAsyncOperation.Send :
			break;
		case SocketAsyncOperation.ReceiveFrom :
		case SocketAsyncOperation.ReceiveMessageFrom :
		default :
			Debug.LogError(string.Format("Invalid Operation : {0}", e.LastOperation));
			SocketClose(s);
			onDisconnectedCB(e);
			break;
		}
	}
	/// <summary>
	/// Returns false after reporting a disconnection on zero bytes, a socket error, an unreadable
	/// header or a length under 4. True lets the caller post the next receive.
	/// </summary>
	private bool ProcessReceive(Socket socket, SocketAsyncEventArgs e) {
		
		int transferredLength = e.BytesTransferred;
		
		SocketInfo socketInfo = GetSocketInfo(socket);
		if(socketInfo == null)
		{
			onDisconnectedCB(e);
			return false;
		}
	
		// Zero bytes with Success is how a graceful close by the peer appears.
		if (transferredLength > 0 && e.SocketError == SocketError.Success) {

			
			byte[] receivedBytes = new byte[transferredLength];
			
			Array.Copy(socketInfo.receiveBuffer, receivedBytes, transferredLength);
			
			socketInfo.byteList.AddRange(receivedBytes);
			
			// Runs while more than a header's worth of bytes is buffered.
			while(socketInfo.byteList.Count > HEADER_SIZE)
			{
				bool isExcute = false;
				
				byte[] headerSizeByte = new byte[HEADER_SIZE];
				
				socketInfo.byteList.CopyTo(0, headerSizeByte, 0, HEADER_SIZE);
				
				int bytePosition = 0;
				int firstMsgSize = 0;
				try
				{
					// The value is the total message size including the header; for example, 10
					// means 4 header bytes and 6 body bytes.
					firstMsgSize = (int)TG.ByteToUInt32(headerSizeByte, ref bytePosition);
				}
				catch(Exception ex)
				{
					Debug.LogError(string.Format("Exception firstMsgSize = (int)TG.ByteToUInt32(headerSizeByte, ref bytePosition)::{0}", ex.Message));
					onDisconnectedCB(e);
					return false;
				}

				// Below 4 the stream can no longer be framed, so the buffer is dropped and the
				// connection is reported lost.
				if(firstMsgSize < HEADER_SIZE)
				{
					Debug.LogError(string.Format("Invalid message size : {0}", firstMsgSize));
					socketInfo.byteList.Clear();
					onDisconnectedCB(e);
					return false;
				}

				// With 14 bytes buffered and a size of 10, one message is cut and 4 bytes stay for
				// the next pass. With 8 bytes buffered, the loop stops and waits for more data.
				if(firstMsgSize <= socketInfo.byteList.Count)
				{				
					// Each message gets its own array, so the queued delegate keeps its bytes
					// after the list is trimmed.
					byte[] bodySizeByte = new byte[firstMsgSize];
					
					socketInfo.byteList.CopyTo(0, bodySizeByte, 0, firstMsgSize);
					
					try
					{
						isExcute = true;
						// The callback is queued rather than called here, because this code runs
						// on a socket completion thread.
						GHGlobal.instance.mainThreadExcuteNetworkFn.Add(delegate
						                                {
							onReceiveCB(e, bodySizeByte);
						}
						);
					}
					catch(Exception ex)
					{
						AddLog(ex, 3);
					}
					finally
					{
						//큐에 넣어주고 버퍼는 삭제
						socketInfo.byteList.RemoveRange(0, firstMsgSize);
					}
				}
				
				// Stops once the next message is incomplete.
				if(!isExcute)
					break;
			}
		}
		else {
			onDisconnectedCB(e);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns null for a socket that is not connected. On first lookup a new SocketInfo is made;
	/// if a destination is given and a socket is recorded for it, that socket's buffer is removed
	/// first.
	/// </summary>
	public static SocketInfo GetSocketInfo(Socket s, SocketDestinatiion socketType = SocketDestinatiion.None)
	{
		if(s.Connected == false)
		{
			return null;
		}

		if(socketBuffers.ContainsKey(s))
		{
			return socketBuffers[s];
		}
		else
		{
			SocketInfo socketInfo = new SocketInfo();
			if(socketType != SocketDestinatiion.None && insertedSocket.ContainsKey(socketType))
			{
				socketBuffers.Remove(insertedSocket[socketType]);
			}
			socketBuffers[s] = socketInfo;

			return socketInfo;
		}
	}


	/// <summary>
	/// A length of 0 means the whole array's length, written from startIndex.
	/// </summary>
	void AddMemoryStream(MemoryStream s, byte[] addByte, int startIndex = 0, int length = 0) {
		if(length == 0) { length = addByte.Length; }
		s.Write(addByte, startIndex, length);
	}

	/// <summary>
	/// Returns the first port at or above minimum that no active TCP connection uses locally and
	/// that can be bound and listened on. Throws when minimum is outside 1 to 65535 or when the
	/// scan reaches 65535. With no active connections, minimum is returned without a bind test.
	/// </summary>
	internal static int GetUseablePort(int minimum)
    {
        const int max = UInt16.MaxValue;

        if (minimum <= 0 || minimum > max)
		{
            throw new Exception();
		}

        // Holds only the local ports of active connections; listeners are not included, which is
        // why each candidate is also bound.
        HashSet<int> usedPortList = new HashSet<int>();
		
        IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
		
		
        TcpConnectionInformation[] connections = properties.GetActiveTcpConnections();
		
        foreach (TcpConnectionInformation connection in connections)
        {
            usedPortList.Add(connection.LocalEndPoint.Port);
        }

        if (usedPortList.Count <= 0)
		{
            return minimum;
		}

        int unusedPort = minimum;

        bool created = false;
        do
        {
            while (usedPortList.Contains(unusedPort))
            {
                unusedPort++;
                if(unusedPort >= max)
                {
                    throw new Exception();
                }
            }

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, unusedPort);
                socket.Bind(endPoint);
                socket.Listen(4);
                // The probe socket is closed at once, so the port is only known to be free at the
                // moment of the check.
                socket.Close(0);
                created = true;
            }
            catch
            {
                // A failed bind moves on to the next port, and the outer loop skips used ports
                // again.
                unusedPort++;
            }
			
			Debug.LogWarning(string.Format("usedPortList.Contains(20000): {0}", usedPortList.Contains(20000)));
			
			Debug.LogWarning(string.Format("unusedPort: {0}", unusedPort));

        } while (created == false);

        return unusedPort;
    }

	/// <summary>
	/// Shutdown and Close each swallow their exceptions, and Close runs even when Shutdown throws,
	/// so an already closed socket can be passed in.
	/// </summary>
	protected void SocketClose(Socket s){


		if(s != null)
		{
			try
			{
				s.Shutdown(SocketShutdown.Both);
			}
			catch (Exception ex)
			{
			}
			finally
			{
				try
				{
					s.Close();
				}
				catch (Exception ex)
				{
				}
			}
		}
	}
	#endregion
}
