// Stand-in for the game server: boss raids (the bosses the account opened, their joiners, entering one
// for its keys) and the party play stages and lobby (entering and leaving it). No friend shares a boss
// and the server knows no party room, so the shared list is empty and the lobby is entered with no room.
using System;
using System.IO;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;

	public partial class ServerStandIn
	{
		/// <summary>
		/// BOSS_RAID_OPENED_LIST: the bosses of that raid type the account opened and, for a guild raid, the
		/// guild's tries left (the account belongs to no guild: 0).
		/// </summary>
		void OnBossRaidOpenedList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST request = new SMESSAGE_REQUEST_BOSS_RAID_OPENED_LIST(frame);
			SMESSAGE_RESULT_BOSS_RAID_OPENED_LIST result = Blank<SMESSAGE_RESULT_BOSS_RAID_OPENED_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_OPENED_LIST);
			result.sBossRaidType = request.sBossRaidType;
			if (data.account != null)
			{
				result.m_lstBossRaidOpened.AddRange(data.account.openedBossRaids.FindAll(boss => boss.sBossRaidType == request.sBossRaidType));
			}
			Console.WriteLine("[Game]     boss raids opened (type {0}): {1}, boss raid keys {2}", request.sBossRaidType, result.m_lstBossRaidOpened.Count, data.account == null ? 0 : data.account.bossRaidStamina);
			AnswerTo(result, request, data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// BOSS_RAID_SHARED_LIST: the bosses friends shared with the account (none).
		/// </summary>
		void OnBossRaidSharedList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST request = new SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST(frame);
			SMESSAGE_RESULT_BOSS_RAID_SHARED_LIST result = Blank<SMESSAGE_RESULT_BOSS_RAID_SHARED_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARED_LIST);
			result.sBossRaidType = request.sBossRaidType;
			Console.WriteLine("[Game]     boss raids shared (type {0}): {1}", request.sBossRaidType, result.m_lstBossRaiShared.Count);
			AnswerTo(result, request, data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// BOSS_RAID_JOINER_LIST: who fought the boss and the damage they did; the server keeps no
		/// fights, so none.
		/// </summary>
		void OnBossRaidJoinerList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST request = new SMESSAGE_REQUEST_BOSS_RAID_JOINER_LIST(frame);
			SMESSAGE_RESULT_BOSS_RAID_JOINER_LIST result = Blank<SMESSAGE_RESULT_BOSS_RAID_JOINER_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_JOINER_LIST);
			result.eidOpenUser = request.eidOpenUser;
			result.eidBossRaid = request.eidBossRaid;
			result.sBossRaidType = request.sBossRaidType;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// BOSS_RAID_JOIN: entering an opened boss takes its m_EnterStaminaCount keys. A boss the
		/// account has not opened, too few keys or an entry paid in crystals (no price is known):
		/// ERROR_REASON_INVALID_DATA, nothing paid.
		/// </summary>
		void OnBossRaidJoin(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_JOIN request = new SMESSAGE_REQUEST_BOSS_RAID_JOIN(frame);
			SMESSAGE_RESULT_BOSS_RAID_JOIN result = new SMESSAGE_RESULT_BOSS_RAID_JOIN();
			Account account = data.account;
			Data.CBossRaidInfo boss = data.settings.bossRaids.Find(b => b.m_UID == request.eidBossRaid);
			Data.CBossRaidOpenedInfo opened = account == null ? null : account.openedBossRaids.Find(b => b.eidBossRaid == request.eidBossRaid);
			int nResult = 1;
			if (boss == null || opened == null || request.nEnterUseCrystal != 0 || account.bossRaidStamina < boss.m_EnterStaminaCount)
			{
				nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			}
			else
			{
				account.bossRaidStamina -= boss.m_EnterStaminaCount;
				result.nJoinCount = 1;
				result.nNowBossHP = opened.nNowHP;
				result.nDamagableBossHP = opened.nNowHP;
			}
			Console.WriteLine("[Game]     boss raid {0} joined: {1}, keys {2}", request.eidBossRaid, nResult == 1 ? "yes" : "refused", account == null ? 0 : account.bossRaidStamina);
			AnswerTo(result, request, nResult);
			result.eidOpenUser = request.eidOpenUser;
			result.eidBossRaid = request.eidBossRaid;
			result.sBossRaidType = request.sBossRaidType;
			result.timeRefresh = AccountRecords.Time(DateTime.Now);
			result.nUpdateStamina = account == null ? 0 : account.bossRaidStamina;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// NET_ENTER_LOBBY (SMESSAGE_NET_REQUEST and i32 state): the player is in the party lobby,
		/// in no room (roomeid 0, the u32 SMESSAGE_RESULT_NET_ENTER_LOBBY reads after nResult).
		/// </summary>
		void OnNetEnterLobby(Connection connection, byte[] frame)
		{
			SMESSAGE_NET_RESULT result = new SMESSAGE_NET_RESULT(Definition.Protocol.CGNETMESSAGE_RESULT_NET_ENTER_LOBBY);
			result.nResult = data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1;
			Console.WriteLine("[Game]     party lobby entered (state {0}), no room", BitConverter.ToInt32(frame, 26));
			connection.Send(Frame(result.ToByte(), BitConverter.GetBytes(0u)));
		}

		/// <summary>
		/// SNED_DATA_STAGE_RAID_LIST (pushed after check-in): the party play stages of the settings.
		/// The message class only reads, so its list (i32 count and the rows) follows the head.
		/// </summary>
		void SendStageRaidList(Connection connection)
		{
			MemoryStream rows = new MemoryStream();
			MsgStruct.AddMemoryStream(rows, Int32Bytes(data.settings.stageRaids.Count));
			foreach (Data._STAGE_RAID_INFO_HEAD stage in data.settings.stageRaids)
			{
				stage.AddMemoryStream(rows);
			}
			connection.Send(Frame(new SMESSAGE_HEAD(Definition.Protocol.CGNETMESSAGE_SNED_DATA_STAGE_RAID_LIST).ToByte(), rows.ToArray()));
		}

		void OnNetExitLobby(Connection connection, byte[] frame)
		{
			SMESSAGE_NET_RESULT result = new SMESSAGE_NET_RESULT(Definition.Protocol.CGNETMESSAGE_RESULT_NET_EXIT_LOBBY);
			result.nResult = 1;
			Console.WriteLine("[Game]     party lobby left");
			connection.Send(result.ToByte());
		}
	}
}
