using UnityEngine;
using System;
using System.Net.Sockets;

namespace FlyingWormConsole3
{
	public class ConsoleProRemoteServer : MonoBehaviour
	{
		public bool useNATPunch;
		public int port = 51000;	// this number should be the same a remote devices 

		/// <summary>
		/// Only logs a notice; this build starts no server, so the fields have no effect.
		/// </summary>
		public void Awake()
		{
			Debug.Log("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
		}
	}
}
