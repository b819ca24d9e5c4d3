// Stand-in for the game's chat server (ServerMessage's public and guild chat sockets, port 10321):
// a client enters a channel (ENTER_CHANNEL -> RESULT_ENTER_CHANNEL_INFO), and each chat message
// (SEND_CHAT_MSG) is relayed to the other sockets in the same channel. Frames as on the login
// server: a 32-bit length, no CRC byte.
using System;
using System.Collections.Generic;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	public partial class ServerStandIn
	{
		/// <summary>
		/// ServerMessage.CHAT_SERVER_PORT.
		/// </summary>
		public const int CHAT_SERVER_PORT = 10321;

		/// <summary>
		/// The channel each chat socket is in (guild channels are those from 10000 up).
		/// </summary>
		readonly Dictionary<Connection, int> chatChannels = new Dictionary<Connection, int>();

		bool DispatchChat(Connection connection, Definition.Protocol protocol, byte[] frame)
		{
			switch (protocol)
			{
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_CHANNEL:
					OnChatEnterChannel(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_SEND_CHAT_MSG:
					OnSendChatMessage(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_HEART_BEAT_TO_SERVER:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Enters the channel; a negative channel is refused with nResult 0, which makes the
		/// client close the socket (ServerMessage.OnResultEnterChannelInfo).
		/// </summary>
		void OnChatEnterChannel(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ENTER_CHANNEL request = new SMESSAGE_REQUEST_ENTER_CHANNEL(frame);
			SMESSAGE_RESULT_ENTER_CHANNEL_INFO result = Blank<SMESSAGE_RESULT_ENTER_CHANNEL_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_CHANNEL_INFO);
			result.idRequest = request.idRequest;
			result.iChannel = request.iChannel;
			if (request.iChannel < 0)
			{
				result.nResult = 0;
			}
			else
			{
				result.nResult = 1;
				chatChannels[connection] = request.iChannel;
			}
			Console.WriteLine("[Chat]     channel {0} entered: {1}", request.iChannel, result.nResult);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The sender shows its own message already; the others in its channel get it as sent.
		/// Sockets that are gone leave the channel.
		/// </summary>
		void OnSendChatMessage(Connection connection, byte[] frame)
		{
			SEMSSAGE_REQUEST_SEND_CHAT_MSG request = new SEMSSAGE_REQUEST_SEND_CHAT_MSG(frame);
			int channel;
			if (!chatChannels.TryGetValue(connection, out channel))
			{
				Console.WriteLine("[Chat]     message outside a channel dropped");
				return;
			}
			int relayed = 0;
			foreach (Connection member in new List<Connection>(chatChannels.Keys))
			{
				if (member == connection || chatChannels[member] != channel)
				{
					continue;
				}
				try
				{
					member.Send(request.ToByte());
					++relayed;
				}
				catch (Exception)
				{
					chatChannels.Remove(member);
				}
			}
			Console.WriteLine("[Chat]     channel {0}, type {1}: '{2}' relayed to {3}", channel, request.msgType, request.chatMsg, relayed);
		}
	}
}
