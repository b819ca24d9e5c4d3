// Stand-in for the game's game server: check-in, the pushes the client reads after check-in, and an
// answer to each request the main menu sends on entry (attendance, quests, mail, friends, notices,
// events, lucky boxes, popups, heartbeats).
using System;
using System.Collections.Generic;
using System.IO;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	// The login and game servers speak the Server.MsgStruct heads, not the battle server's global ones.
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	public partial class ServerStandIn
	{
		/// <summary>
		/// One handler per protocol the client sends on the game socket.
		/// </summary>
		bool DispatchGame(Connection connection, Definition.Protocol protocol, byte[] frame)
		{
			switch (protocol)
			{
				case Definition.Protocol.CGNETMESSAGE_REQUEST_USER_CHECKIN:
					OnUserCheckin(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_HEART_BEAT_CLIENT:
					OnHeartBeatClient(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_USER_CHECKOUT:
					OnUserCheckout(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_DEVICE_INFO2:
					OnUpdateDeviceInfo2(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_SET_TUTORIAL_PROGRESS:
					OnSetTutorialProgress(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CDN_UPDATE_COMPLETE:
					OnCdnUpdateComplete(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_IS_JUNG_SANG:
					// The hero's stats for a server-side plausibility check; it has no reply.
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NOTICE_LIST:
					OnNoticeList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_MAIL_LIST:
				case Definition.Protocol.CGNETMESSAGE_REQUEST_REFRESH_MAIL_LIST:
					OnMailList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_FRIEND_REQUEST_LIST:
					OnFriendRequestList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_MY_QUEST_INFO:
					OnMyQuestInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_MAINQUEST_PROGRESS:
					OnUpdateMainQuestProgress(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_UPDATE_ATTEND_EVENT:
					OnUpdateAttendEvent(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_NOTI_POPUP_MESSAGE:
					OnNotiPopupMessage(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_CHANNEL:
					OnEnterChannel(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CLIENT_LUCKY_BOX_LIST:
					OnLuckyBoxList(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ACTIVE_EVENT_LIST:
					OnActiveEventList(connection, frame);
					return true;
			}
			return false;
		}

		/// <summary>
		/// RESULT_USER_CHECKIN, the pushes the client reads before it uses the game server (code
		/// table, guardian parameters, gacha, boss raid and window dungeon lists, the account's
		/// BM events for BMEvent.OnResultBMEventWhenLogin), then
		/// RESULT_USER_SOCKET_READY, after which the client sends its waiting requests.
		/// Without an account the check-in is refused with ERROR_REASON_NOACCOUNT_INFO.
		/// </summary>
		void OnUserCheckin(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ACCOUNT_CHECKIN request = new SMESSAGE_REQUEST_ACCOUNT_CHECKIN(frame);
			Console.WriteLine("[Game]     location {0}, client version {1}, CDN version {2}", request.iLocation, request.iClientVersion, request.iCdnversion);

			SMESSAGE_RESULT_ACCOUNT_CHECKIN result = new SMESSAGE_RESULT_ACCOUNT_CHECKIN();
			Account account = data.account;
			if (account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				connection.Send(result.ToByte());
				return;
			}
			account.location = request.iLocation;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());

			SendCodeData(connection);

			SMESSAGE_SEND_DATA_GUARDIAN_PARAMETER_HEAD guardianParameters = Blank<SMESSAGE_SEND_DATA_GUARDIAN_PARAMETER_HEAD>(Definition.Protocol.CGNETMESSAGE_SEND_DATA_GUARDIAN_PARAMETER);
			AnswerTo(guardianParameters, request, 1);
			connection.Send(guardianParameters.ToByte());

			SMESSAGE_GACHA_INFO_HEAD gacha = Blank<SMESSAGE_GACHA_INFO_HEAD>(Definition.Protocol.CGNETMESSAGE_SEND_GACHAINFO);
			connection.Send(gacha.ToByte());

			SMESSAGE_SEND_DATA_BOSS_RAID_LIST bossRaids = Blank<SMESSAGE_SEND_DATA_BOSS_RAID_LIST>(Definition.Protocol.CGNETMESSAGE_SEND_DATA_BOSS_RAID_LIST);
			AnswerTo(bossRaids, request, 1);
			connection.Send(bossRaids.ToByte());

			SMESSAGE_SEND_DATA_WINDOW_DUNGUNE_LIST windowDungeons = Blank<SMESSAGE_SEND_DATA_WINDOW_DUNGUNE_LIST>(Definition.Protocol.CGNETMESSAGE_SNED_DATA_WINDOW_DUNGEON_LIST);
			AnswerTo(windowDungeons, request, 1);
			connection.Send(windowDungeons.ToByte());

			// SMESSAGE_RESULT_BM_INFO has no ToByte of its own (the result header only), so its two
			// counts (events of the account, reward groups), both 0, follow it.
			SMESSAGE_RESULT_BM_INFO bmInfo = Blank<SMESSAGE_RESULT_BM_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_BM_INFO);
			AnswerTo(bmInfo, request, 1);
			connection.Send(Frame(bmInfo.ToByte(), Int32Bytes(0), Int32Bytes(0)));

			SMESSAGE_RESULT_USER_SOCKET_READY ready = Blank<SMESSAGE_RESULT_USER_SOCKET_READY>(Definition.Protocol.CGNETMESSAGE_RESULT_USER_SOCKET_READY);
			AnswerTo(ready, request, 1);
			connection.Send(ready.ToByte());
		}

		/// <summary>
		/// NOTIFY_CODE_DATA with the code table of the settings. CodeItem has only a byte[]
		/// constructor, so each entry is written in its layout (group, code, i32 count, values as
		/// variable-size Unicode) and read back.
		/// </summary>
		void SendCodeData(Connection connection)
		{
			SMESSAGE_NOTIFY_CODE_DATA codeData = Blank<SMESSAGE_NOTIFY_CODE_DATA>(Definition.Protocol.CGNETMESSAGE_NOTIFY_CODE_DATA);
			foreach (Code code in data.settings.codes)
			{
				MemoryStream stream = new MemoryStream();
				MsgStruct.AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(code.group));
				MsgStruct.AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(code.code));
				MsgStruct.AddMemoryStream(stream, Int32Bytes(code.values.Count));
				foreach (string value in code.values)
				{
					MsgStruct.AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(value));
				}
				int position = 0;
				codeData.codes.Add(new CodeItem(stream.ToArray(), ref position));
			}
			Console.WriteLine("[Game]     {0} codes", codeData.codes.Count);
			connection.Send(codeData.ToByte());
		}

		/// <summary>
		/// The client waits for the same protocol back (ServerMessage.ingWaitHeartBeat).
		/// </summary>
		void OnHeartBeatClient(Connection connection, byte[] frame)
		{
			connection.Send(new SMESSAGE_HEAD(Definition.Protocol.CGNETMESSAGE_HEART_BEAT_CLIENT).ToByte());
		}

		void OnUserCheckout(Connection connection, byte[] frame)
		{
			new SMESSAGE_REQUEST_USER_CHECKOUT(frame);
			Console.WriteLine("[Game]     the client leaves");
		}

		void OnUpdateDeviceInfo2(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2 request = new SMESSAGE_REQUEST_UPDATE_DEVICE_INFO2(frame);
			if (data.account != null)
			{
				data.account.pushSet = request.iPushSet;
				data.account.bundleVersionCode = request.iBundleVersionCode;
			}
			Console.WriteLine("[Game]     push bits {0}, bundle version code {1}", request.iPushSet, request.iBundleVersionCode);
		}

		void OnSetTutorialProgress(Connection connection, byte[] frame)
		{
			SMESSAGE_SET_TUTORIAL_PROGRESS request = new SMESSAGE_SET_TUTORIAL_PROGRESS(frame);
			if (data.account != null)
			{
				data.account.tutorialProgress = request.nProgressIndex;
				data.account.tutorialEnd = request.nIsEnd;
			}
			Console.WriteLine("[Game]     tutorial step {0}, end {1}", request.nProgressIndex, request.nIsEnd);
		}

		void OnCdnUpdateComplete(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE request = new SMESSAGE_REQUEST_CDN_UPDATE_COMPLETE(frame);
			Console.WriteLine("[Game]     CDN version {0} loaded", request.nCdnVersion);
		}

		/// <summary>
		/// The notices come one per RESULT_NOTICE_LIST; nResult 10 ends the list
		/// (GHGlobal.TakeNoticeList). The account has no notices, so only the end is sent.
		/// </summary>
		void OnNoticeList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_NOTICE_LIST request = new SMESSAGE_REQUEST_NOTICE_LIST(frame);
			SMESSAGE_RESULT_NOTICE_HEAD end = new SMESSAGE_RESULT_NOTICE_HEAD();
			AnswerTo(end, request, 10);
			connection.Send(end.ToByte());
		}

		/// <summary>
		/// SEND_MAILINFO with the account's mails. SMESSAGE_MAIL_INFO.ToByte leaves out the group
		/// item list that its reader expects after the mails, so its count (0) is added.
		/// </summary>
		void OnMailList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_MAIL_INFO request = new SMESSAGE_REQUEST_MAIL_INFO(frame);
			SMESSAGE_MAIL_INFO mails = Blank<SMESSAGE_MAIL_INFO>(Definition.Protocol.CGNETMESSAGE_SEND_MAILINFO);
			if (data.account != null)
			{
				foreach (Mail mail in data.account.mails)
				{
					mails.mail_infos.Add(AccountRecords.MailRecord(data.account, mail));
				}
			}
			Console.WriteLine("[Game]     {0} mails", mails.mail_infos.Count);
			connection.Send(Frame(mails.ToByte(), Int32Bytes(0)));
		}

		/// <summary>
		/// Friend requests come from other players; the stand-in holds one account, so the list is
		/// empty.
		/// </summary>
		void OnFriendRequestList(Connection connection, byte[] frame)
		{
			new SMESSAGE_REQUEST_FRIEND_REQUEST_LIST(frame);
			SMESSAGE_RESULT_FRIEND_REQUEST_LIST result = new SMESSAGE_RESULT_FRIEND_REQUEST_LIST();
			result.iCount = 0;
			connection.Send(result.ToByte());
		}

		void OnMyQuestInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_MY_QUEST_INFO request = new SMESSAGE_REQUEST_MY_QUEST_INFO(frame);
			SMESSAGE_RESULT_MY_QUEST_INFO result = Blank<SMESSAGE_RESULT_MY_QUEST_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_MY_QUEST_INFO);
			if (data.account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
			}
			else
			{
				AnswerTo(result, request, 1);
				AccountRecords.FillQuests(data.account, result.arrMainQuest, result.arrDailyQuest);
			}
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Stores the progress of main quest slot nIndex (0..36, the slots of MY_QUEST_INFO) and
		/// answers RESULT_UPDATE_MAINQUEST_PROGRESS, which the client waits for without reading it.
		/// </summary>
		void OnUpdateMainQuestProgress(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS request = new SMESSAGE_REQUEST_UPDATE_MAIN_QUEST_PROGRESS(frame);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_MAINQUEST_PROGRESS);
			Account account = data.account;
			if (account == null || request.nIndex < 0 || request.nIndex >= 37)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			while (account.mainQuests.Count <= request.nIndex)
			{
				account.mainQuests.Add(new Quest());
			}
			Quest quest = account.mainQuests[request.nIndex];
			quest.cid = request.nQuestID;
			quest.progress = request.nValue;
			Console.WriteLine("[Game]     main quest slot {0}: quest {1}, progress {2}", request.nIndex, request.nQuestID, request.nValue);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Counts today's attendance with the client's own rule (StagePropertie.CheckAttendEvent): a
		/// new day when 24 hours have passed or the day of the month differs; the streak wraps to 1
		/// after 7 days (table 0) or 28. A second request on the same day changes nothing.
		/// </summary>
		void OnUpdateAttendEvent(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT request = new SMESSAGE_REQUEST_UPDATE_ATTEND_EVENT(frame);
			SMESSAGE_RESULT_UPDATE_ATTEND_EVENT result = Blank<SMESSAGE_RESULT_UPDATE_ATTEND_EVENT>(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_ATTEND_EVENT);
			Account account = data.account;
			if (account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				connection.Send(result.ToByte());
				return;
			}

			DateTime now = DateTime.Now;
			if ((now - account.recentLogin).TotalDays >= 1 || now.Day != account.recentLogin.Day)
			{
				int next = account.continueLoginDay + 1;
				if (next > (account.tableLoginDay == 0 ? 7 : 28))
				{
					next = 1;
				}
				account.continueLoginDay = next;
				account.recentLogin = now;
			}
			AnswerTo(result, request, 1);
			result.nContinueLoginDay = account.continueLoginDay;
			result.nTableLoginDay = account.tableLoginDay;
			result.timeLastUpdateTime = AccountRecords.Time(account.recentLogin);
			Console.WriteLine("[Game]     attendance day {0} (table {1})", account.continueLoginDay, account.tableLoginDay);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Sends each waiting popup text once as POPUP_MESSAGE; nothing when none waits.
		/// </summary>
		void OnNotiPopupMessage(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_NOTI_POPUP_MESSAGE request = new SMESSAGE_REQUEST_NOTI_POPUP_MESSAGE(frame);
			if (data.account == null)
			{
				return;
			}
			foreach (string text in data.account.popupMessages)
			{
				SMESSAGE_POPUP_MESSAGE popup = new SMESSAGE_POPUP_MESSAGE(Definition.Protocol.CGNETMESSAGE_POPUP_MESSAGE);
				AnswerTo(popup, request, 1);
				popup.strMessage = text;
				connection.Send(popup.ToByte());
			}
			data.account.popupMessages.Clear();
		}

		/// <summary>
		/// The answer (RESULT_ENTER_CHANNEL) names a chat server host; there is no chat server
		/// stand-in, and the client sends this without waiting for a reply, so none is sent.
		/// </summary>
		void OnEnterChannel(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ENTER_CHANNEL request = new SMESSAGE_REQUEST_ENTER_CHANNEL(frame);
			Console.WriteLine("[Game]     chat channel {0}: no chat server, no reply", request.iChannel);
		}

		/// <summary>
		/// The account's lucky box (event gacha) list, which is empty.
		/// </summary>
		void OnLuckyBoxList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_LUCKY_BOX_LIST request = new SMESSAGE_REQUEST_LUCKY_BOX_LIST(frame);
			SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST result = Blank<SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The server time and no dungeon events (all event hours 0).
		/// </summary>
		void OnActiveEventList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ACTIVE_EVENT_LIST request = new SMESSAGE_REQUEST_ACTIVE_EVENT_LIST(frame);
			SMESSAGE_RESULT_ACTIVE_EVENT_LIST result = Blank<SMESSAGE_RESULT_ACTIVE_EVENT_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_ACTIVE_EVENT_LIST);
			AnswerTo(result, request, 1);
			result.serverTime = AccountRecords.Time(DateTime.Now);
			connection.Send(result.ToByte());
		}
	}
}
