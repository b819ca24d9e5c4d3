using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SocketTests
	{
		// The connection check answers at once, also while the peer reads nothing and the send
		// buffer is full.
		[Fact]
		public void SocketConnected_AnswersAtOnceWhenTheSendBufferIsFull()
		{
			string path = Path.Combine(Directory.CreateTempSubdirectory("game-tests").FullName, "s");
			using var listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
			listener.Bind(new UnixDomainSocketEndPoint(path));
			listener.Listen(1);
			using var client = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
			client.Connect(new UnixDomainSocketEndPoint(path));
			using Socket peer = listener.Accept();
			client.Blocking = false;
			SocketError error = SocketError.Success;
			while (error == SocketError.Success)
				client.Send(new byte[4096], 0, 4096, SocketFlags.None, out error);

			Task<SimpleSocket.ConnectState> check = Task.Run(() => SimpleSocket.SocketConnected(client));
			Assert.True(check.Wait(5000), "the check waited for the send buffer");
			Assert.Equal(SimpleSocket.ConnectState.Connected, check.Result);
		}

		// A host name that resolves to no address (".invalid" never does) is answered with no
		// endpoint; the game goes on running.
		[Fact]
		public void AsyncGetIpEndPoint_AnUnresolvableNameCallsBackWithNoEndpoint()
		{
			var go = new GameObject("Resolver");
			var called = new ManualResetEventSlim();
			IPEndPoint endPoint = new IPEndPoint(IPAddress.Loopback, 1);
			go.AddComponent<Runner>().StartCoroutine(ServerMessage.AsyncGetIpEndPoint("game.invalid", 10200, (iPEndPoint) =>
			{
				endPoint = iPEndPoint;
				called.Set();
			}));

			for (int i = 0; i < 300 && !called.IsSet; i++)
			{
				Engine.RunFrame();
				called.Wait(100);
			}

			Assert.True(called.IsSet, "the lookup did not call back");
			Assert.Null(endPoint);
			UnityEngine.Object.DestroyImmediate(go);
		}

		class Runner : MonoBehaviour
		{
		}
	}
}
