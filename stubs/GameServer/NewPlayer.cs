// Stand-in for the game server's first-launch requests: the language the player picks
// (SET_LANGUAGE, no reply) and the tutorial item the client deletes when the tutorial is skipped
// (DELETE_ITEM), which a new account is given.
using System;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	public partial class ServerStandIn
	{
		// The guardian summon ticket the tutorial's skip deletes (TutorialProcess.Skip_Tutorial_CB_2).
		const int TutorialItemCid = 500041;

		/// <summary>
		/// SET_LANGUAGE: the client sends it without waiting (ServerMessage.SetLanguage), so it has no reply.
		/// </summary>
		void OnSetLanguage(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SET_LANGUAGE request = new SMESSAGE_REQUEST_SET_LANGUAGE(frame);
			if (data.account != null)
			{
				data.account.language = request.iLanguage;
			}
			Console.WriteLine("[Game]     language {0}", request.iLanguage);
		}

		/// <summary>
		/// DELETE_ITEM: removes the item (the whole stack) from the account. An item the account
		/// does not hold (eid 0 when the client has none) is refused with ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnDeleteItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_DELETE_ITEM request = new SMESSAGE_REQUEST_DELETE_ITEM(frame);
			SMESSAGE_RESULT_DELETE_ITEM result = Blank<SMESSAGE_RESULT_DELETE_ITEM>(Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_ITEM);
			Account account = data.account;
			Item item = account == null ? null : account.items.Find(i => i.eid == request.eidItem);
			if (item == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     delete of item {0} refused: not held", request.eidItem);
				connection.Send(result.ToByte());
				return;
			}
			TakeItem(account, item, item.count);
			AnswerTo(result, request, 1);
			Console.WriteLine("[Game]     deleted item {0} (cid {1}), {2} items left", item.eid, item.cid, account.items.Count);
			connection.Send(result.ToByte());
		}
	}
}
