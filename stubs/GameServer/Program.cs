// Stand-in for the game's login server and game server (the client talks to them through
// ServerMessage): two TCP listeners on 127.0.0.1, frames as the client writes them, the client's own
// Server.MsgStruct classes to read requests and write replies, one account held in memory.
// This file: start, listeners, framing, dispatch and the helpers every handler shares.
//
// Start: dotnet run --project stubs/GameServer (or dotnet GameServer.dll). Settings (environment):
//   GAME_LOGIN_PORT   login server port (default: the port of GAME_LOGIN_SERVER "host:port", which the
//                     HSP stand-in reports to the client, else 10100)
//   GAME_ACCOUNT_FILE the account data file (default: account.json beside the program)
//   GAME_ASSETS_DIR   where to look for the bundle control file (default: assets/ of the repository)
//   GAME_SERVER_HOST  the game server host sent in REQUEST_ENTER_USER (default 127.0.0.1)
//   GAME_NEW_PLAYER   1: no account until the client creates one (a first launch); otherwise the
//                     returning player's account (see account.json)
// The game server listens on 10200, the port the client uses (ServerMessage.GAME_SERVER_PORT).
// Every request and reply is printed as one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	// The login and game servers speak the Server.MsgStruct heads, not the battle server's global ones.
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	public enum ServerKind { Login, Game, Chat }

	/// <summary>
	/// One accepted client socket. Sends are serialized per socket.
	/// </summary>
	public class Connection
	{
		public readonly Socket socket;
		public readonly ServerKind kind;

		public Connection(Socket socket, ServerKind kind)
		{
			this.socket = socket;
			this.kind = kind;
		}

		public void Send(byte[] frame)
		{
			Definition.Protocol protocol = (Definition.Protocol)BitConverter.ToUInt16(frame, 4);
			lock (socket)
			{
				socket.Send(frame);
			}
			Console.WriteLine("[{0}] -> {1} ({2} bytes)", kind, protocol, frame.Length);
		}
	}

	public partial class ServerStandIn
	{
		/// <summary>
		/// ServerMessage.GAME_SERVER_PORT: the client connects the game server on this fixed port.
		/// </summary>
		public const int GAME_SERVER_PORT = 10200;

		/// <summary>
		/// Size of the zero-filled buffer that Blank parses a reply class from.
		/// </summary>
		const int BlankSize = 64 * 1024;

		static readonly CRC crc = new CRC();

		/// <summary>
		/// All requests of both listeners are handled one at a time: they share the account and the
		/// static ServerMessage.M_idAccount that every SMESSAGE_USER writes.
		/// </summary>
		readonly object gate = new object();

		readonly AccountFile data;
		readonly string accountPath;

		/// <summary>
		/// The account the server holds (null: none yet).
		/// </summary>
		public Account Account { get { return data.account; } }
		public Settings Settings { get { return data.settings; } }
		readonly string gameServerHost;

		public static void Main(string[] args)
		{
			// The HSP stand-in reports GAME_LOGIN_SERVER ("host:port"); its port is the default.
			int loginPort = 10100;
			string loginServer = Environment.GetEnvironmentVariable("GAME_LOGIN_SERVER");
			int reportedPort;
			if (!string.IsNullOrEmpty(loginServer) && int.TryParse(loginServer.Substring(loginServer.LastIndexOf(':') + 1), out reportedPort))
			{
				loginPort = reportedPort;
			}
			loginPort = ReadIntSetting("GAME_LOGIN_PORT", loginPort);
			string accountPath = Environment.GetEnvironmentVariable("GAME_ACCOUNT_FILE");
			if (string.IsNullOrEmpty(accountPath))
			{
				accountPath = Path.Combine(AppContext.BaseDirectory, "account.json");
			}
			string gameServerHost = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
			if (string.IsNullOrEmpty(gameServerHost))
			{
				gameServerHost = "127.0.0.1";
			}

			Start(loginPort, accountPath, gameServerHost, Environment.GetEnvironmentVariable("GAME_NEW_PLAYER") == "1");
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Loads the account file and starts the listeners. Without an account in the file the
		/// player is a returning one, whose account was made from the new-account template with
		/// settings.returningNickName, unless newPlayer (GAME_NEW_PLAYER=1): then the client is
		/// asked for a class and a nickname.
		/// </summary>
		public static ServerStandIn Start(int loginPort, string accountPath, string gameServerHost, bool newPlayer)
		{
			ServerStandIn server = new ServerStandIn(AccountFile.Load(accountPath), accountPath, gameServerHost);
			if (server.data.account == null && !newPlayer)
			{
				server.CreateAccount(string.Empty, server.data.settings.returningNickName, server.data.newAccount.startCharType);
			}
			server.Listen(loginPort, ServerKind.Login);
			server.Listen(GAME_SERVER_PORT, ServerKind.Game);
			server.Listen(CHAT_SERVER_PORT, ServerKind.Chat);
			Console.WriteLine("login server on 127.0.0.1:{0}, game server on 127.0.0.1:{1}, account file {2} ({3})",
				loginPort, GAME_SERVER_PORT, accountPath, server.data.account == null ? "new player" : "account " + server.data.account.nickName);
			return server;
		}

		/// <summary>
		/// Closes the listeners and every connection.
		/// </summary>
		public void Stop()
		{
			lock (connections)
			{
				foreach (Socket socket in listeners)
				{
					socket.Close();
				}
				listeners.Clear();
			}
			DropConnections();
		}

		void DropConnections()
		{
			lock (connections)
			{
				foreach (Socket socket in connections)
				{
					socket.Close();
				}
				connections.Clear();
			}
		}

		static int ReadIntSetting(string name, int defaultValue)
		{
			string text = Environment.GetEnvironmentVariable(name);
			int value;
			return int.TryParse(text, out value) ? value : defaultValue;
		}

		public ServerStandIn(AccountFile data, string accountPath, string gameServerHost)
		{
			this.data = data;
			this.accountPath = accountPath;
			this.gameServerHost = gameServerHost;
			UseAccountId();
		}

		/// <summary>
		/// The listening and the accepted sockets, closed by Stop and DropConnections.
		/// </summary>
		readonly List<Socket> listeners = new List<Socket>();
		readonly List<Socket> connections = new List<Socket>();

		void Listen(int port, ServerKind kind)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			lock (connections)
			{
				listeners.Add(listener.Server);
			}
			Thread thread = new Thread(() =>
			{
				while (true)
				{
					Socket socket;
					try
					{
						socket = listener.AcceptSocket();
					}
					catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
					{
						return;
					}
					lock (connections)
					{
						connections.Add(socket);
					}
					socket.NoDelay = true;
					Connection connection = new Connection(socket, kind);
					Console.WriteLine("[{0}] connected {1}", kind, socket.RemoteEndPoint);
					new Thread(() => Serve(connection)) { IsBackground = true }.Start();
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Cuts frames out of the byte stream. Game-server frames from the client carry
		/// CRC.GetCRC(frame, 0, 3) in byte 3, so their length is the 24-bit value in bytes 0..2;
		/// login frames carry the plain 32-bit length.
		/// </summary>
		void Serve(Connection connection)
		{
			List<byte> buffer = new List<byte>();
			byte[] chunk = new byte[64000];
			try
			{
				while (true)
				{
					int received = connection.socket.Receive(chunk);
					if (received <= 0)
					{
						break;
					}
					for (int i = 0; i < received; ++i)
					{
						buffer.Add(chunk[i]);
					}

					while (buffer.Count >= 6)
					{
						int length = connection.kind == ServerKind.Game
							? buffer[0] | (buffer[1] << 8) | (buffer[2] << 16)
							: (int)BitConverter.ToUInt32(new byte[] { buffer[0], buffer[1], buffer[2], buffer[3] }, 0);
						if (length < 6)
						{
							Console.WriteLine("[{0}] invalid frame length {1}, closing", connection.kind, length);
							connection.socket.Close();
							return;
						}
						if (buffer.Count < length)
						{
							break;
						}
						byte[] frame = buffer.GetRange(0, length).ToArray();
						buffer.RemoveRange(0, length);

						if (connection.kind == ServerKind.Game && crc.GetCRC(frame, 0, 3) != frame[3])
						{
							Console.WriteLine("[Game] <- {0}: CRC byte {1} does not match, dropped", (Definition.Protocol)BitConverter.ToUInt16(frame, 4), frame[3]);
							continue;
						}
						lock (gate)
						{
							Dispatch(connection, frame);
						}
					}
				}
			}
			catch (SocketException e)
			{
				Console.WriteLine("[{0}] socket error {1}", connection.kind, e.SocketErrorCode);
			}
			catch (ObjectDisposedException)
			{
			}
			Console.WriteLine("[{0}] disconnected", connection.kind);
			connection.socket.Close();
		}

		void Dispatch(Connection connection, byte[] frame)
		{
			Definition.Protocol protocol = (Definition.Protocol)BitConverter.ToUInt16(frame, 4);
			Console.WriteLine("[{0}] <- {1} ({2} bytes)", connection.kind, protocol, frame.Length);
			try
			{
				bool handled = connection.kind == ServerKind.Login
					? DispatchLogin(connection, protocol, frame)
					: connection.kind == ServerKind.Chat
					? DispatchChat(connection, protocol, frame)
					: DispatchGame(connection, protocol, frame);
				if (!handled)
				{
					Console.WriteLine("[{0}]    {1} is not handled by the stand-in; no reply", connection.kind, protocol);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("[{0}]    {1} failed: {2}", connection.kind, protocol, e);
			}
		}

		#region helpers

		/// <summary>
		/// The client's reply classes mostly have only a byte[] constructor (the client only reads
		/// them). Parsing a zero-filled buffer gives an instance with empty lists, empty strings and
		/// zero values; the protocol is set afterwards because the parse read it as 0.
		/// </summary>
		static T Blank<T>(Definition.Protocol protocol) where T : SMESSAGE_HEAD
		{
			T msg = (T)Activator.CreateInstance(typeof(T), new object[] { new byte[BlankSize] });
			msg.cmdCommand = protocol;
			return msg;
		}

		/// <summary>
		/// Joins a message's bytes with parts the message class does not write itself, and puts the
		/// total length in the first four bytes, as SetLength does.
		/// </summary>
		static byte[] Frame(byte[] message, params byte[][] parts)
		{
			MemoryStream stream = new MemoryStream();
			stream.Write(message, 0, message.Length);
			foreach (byte[] part in parts)
			{
				stream.Write(part, 0, part.Length);
			}
			byte[] frame = stream.ToArray();
			BitConverter.GetBytes((uint)frame.Length).CopyTo(frame, 0);
			return frame;
		}

		/// <summary>
		/// i16 character count including the NUL, then the ASCII bytes and the NUL: the layout
		/// TG.ByteToVariableSizeASCIIString reads.
		/// </summary>
		static byte[] VariableSizeAscii(string text)
		{
			byte[] chars = System.Text.Encoding.ASCII.GetBytes((text ?? string.Empty) + '\0');
			byte[] result = new byte[2 + chars.Length];
			BitConverter.GetBytes((short)chars.Length).CopyTo(result, 0);
			chars.CopyTo(result, 2);
			return result;
		}

		static byte[] Int32Bytes(int value)
		{
			return BitConverter.GetBytes(value);
		}

		/// <summary>
		/// Fills the result header of a reply from the request it answers: same request id, the
		/// given result, and for game requests the echoed packet id.
		/// </summary>
		static void AnswerTo(SMESSAGE_RESULT result, SMESSAGE_REQUEST request, int nResult)
		{
			result.idRequest = request.idRequest;
			result.nResult = nResult;
			SMESSAGE_RESULT_GAME gameResult = result as SMESSAGE_RESULT_GAME;
			SMESSAGE_REQUEST_GAME gameRequest = request as SMESSAGE_REQUEST_GAME;
			if (gameResult != null && gameRequest != null)
			{
				gameResult.idPacket = gameRequest.idPacket;
			}
		}

		/// <summary>
		/// Every SMESSAGE_USER writes ServerMessage.M_idAccount, so it holds the account's id
		/// (zero while there is no account).
		/// </summary>
		void UseAccountId()
		{
			ACCOUNT_ID id = new ACCOUNT_ID();
			if (data.account != null)
			{
				id.qwKey = data.account.accountKey;
				id.wCertify = data.account.certify;
			}
			ServerMessage.M_idAccount = id;
		}

		#endregion
	}
}
