/*
 * Declares the nested delegates and enums of the partial ServerMessage component: callback
 * signatures for received bytes, endpoints, socket events and plain actions, plus states for
 * connection progress, server kinds and global UI. Each enum starts at zero and counts upward.
 */
using UnityEngine;
using Data;
using Server;

public partial class ServerMessage : MonoBehaviour
{
	private delegate void BeginReceiveCallback(System.Net.Sockets.SocketAsyncEventArgs ar);

	public delegate void CallBackFn(byte[] resultData);

	public enum ConnectedState
	{
		Ready = 0,
		BeginConnect,
		Connected,
	}

	public delegate void GetEndPointFn(System.Net.IPEndPoint fn);

	public enum GlobalUIType
	{
		None = 0,
		ConnectWaitIcon,
		EndGameWindow,
		ReConneWindow,
	}

	private enum ServerConnectUIType
	{
		LoginServerConnectionWait = 0,
		GameServerConnectionWait,
		RequestWait,
	}

	public enum ServerType
	{
		None = 0,
		LoginServer,
		GameServer,
		ChatServer,
		GuildChatServer,
	}

	private enum SocketConnectState
	{
		Ready = 0,
		Ing,
		Failed,
		Succeed,
	}

	public delegate void VoidFn();
}
