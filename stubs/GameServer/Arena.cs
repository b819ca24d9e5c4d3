// Stand-in for the game server: the arena (monster league) match search and season ends, the infinite
// war's start and the crusade's status. The opponents are the other players the server knows (account.json
// "players"); each defends with its partner guardian.
using System;
using System.Collections.Generic;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	public partial class ServerStandIn
	{
		int arenaSearches;
		int crusadeRound;
		int crusadeStarts;

		/// <summary>
		/// NOFITY_CALC_TIME, pushed before the league's and the infinite war's rankings (their screens
		/// wait for it to show the season's time left): both seasons end at the league's next end
		/// (DataType.GetLeagueEndDateTime: Monday or Thursday 06:00), the next one that many days later.
		/// </summary>
		void SendSeasonEnds(Connection connection)
		{
			DateTime end = DataType.GetLeagueEndDateTime(DateTime.Now);
			SMESSAGE_NOFITY_CALC_TIME seasons = Blank<SMESSAGE_NOFITY_CALC_TIME>(Definition.Protocol.CGNETMESSAGE_NOFITY_CALC_TIME);
			seasons.nResult = 1;
			seasons.timeCalcMA = AccountRecords.Time(end);
			seasons.timeCalcIW = AccountRecords.Time(end);
			seasons.intervalMA = seasons.intervalIW = (DataType.GetLeagueEndDateTime(end.AddDays(1)) - end).Days;
			Console.WriteLine("[Game]     seasons end {0:yyyy-MM-dd HH:mm}, then every {1} days", end, seasons.intervalMA);
			connection.Send(seasons.ToByte());
		}

		/// <summary>
		/// FIND_MONSTER_ARENA_MATCH_USER: the next opponent, lowest arena score first, a refind
		/// (isRefind 1) moving on to the next one. Without arena guardians deployed, or without
		/// other players: ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnFindMonsterArenaMatchUser(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT request = new SMESSAGE_REQUEST_MONSTER_ARENA_MATCH_USER_CLIENT(frame);
			SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER result = Blank<SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER>(Definition.Protocol.CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER);
			Account account = data.account;
			if (account == null || data.players.Count == 0 || !account.guardians.Exists(g => g.deployIndex >= 0))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			arenaSearches = request.isRefind == 1 ? arenaSearches + 1 : 0;
			List<Friend> players = new List<Friend>(data.players);
			players.Sort((a, b) => a.rankScore.CompareTo(b.rankScore));
			Friend opponent = players[arenaSearches % players.Count];
			result.matchUserInfo = new MATCH_USER_INFO();
			result.matchUserInfo.strNickName = opponent.nickName;
			result.matchUserInfo.llUid = opponent.eid;
			result.matchUserInfo.nMAPoint = opponent.rankScore;
			result.matchUserInfo.nMAPointWeek = opponent.rankScoreWeek;
			result.matchUserInfo.aGuardianDeploy[0].eid = opponent.eid * 10;
			result.matchUserInfo.aGuardianDeploy[0].cid = opponent.partnerGuardian;
			result.matchUserInfo.aGuardianDeploy[0].nLev = opponent.partnerGuardianLevel;
			result.matchUserInfo.aGuardianDeploy[0].nSkillLev = 1;
			result.nSearchCount = arenaSearches;
			Console.WriteLine("[Game]     arena opponent '{0}' (search {1})", opponent.nickName, arenaSearches);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// INFINITE_WAR_BEGIN: a run costs one energy, or one crystal when the client enters with a
		/// crystal (bUseCrystal), plus nUseItemGold gold for the items bought. Not enough of
		/// either: ERROR_REASON_INVALID_DATA, nothing paid.
		/// </summary>
		void OnInfiniteWarBegin(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_INFINIT_WAR_BEGIN request = new SMESSAGE_REQUEST_INFINIT_WAR_BEGIN(frame);
			SMESSAGE_RESULT_INFINIT_WAR_BEGIN result = Blank<SMESSAGE_RESULT_INFINIT_WAR_BEGIN>(Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_BEGIN);
			Account account = data.account;
			bool crystal = request.bUseCrystal != 0;
			if (account == null || Money(account, REWARD_TYPE.eREWARD_GOLD) < request.nUseItemGold
				|| (crystal ? Money(account, REWARD_TYPE.eREWARD_CRYSTAL) < 1 : account.infiniteWarStamina < 1))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			if (crystal)
				Spend(account, REWARD_TYPE.eREWARD_CRYSTAL, 1);
			else
				--account.infiniteWarStamina;
			Spend(account, REWARD_TYPE.eREWARD_GOLD, request.nUseItemGold);
			result.nUpdateStamina = account.infiniteWarStamina;
			result.timeRefresh = AccountRecords.Time(DateTime.Now);
			Console.WriteLine("[Game]     infinite war begins: energy {0}, items {1} gold", account.infiniteWarStamina, request.nUseItemGold);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// CRUSADE_STATUS: CHECK answers the crusade's state (not started, or started at its round),
		/// START starts it at round 1, END ends it. SMESSAGE_REQUEST_CRUSADE_STATUS has no reader:
		/// its game request head, then the command. Other commands: ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnCrusadeStatus(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			// CRUSADE_COMMAND (internal to the game): 0 check, 1 start, 2 end, 3 HP recovery, 4 cash init.
			int command = BitConverter.ToInt32(frame, request.ToByte().Length);
			SMESSAGE_RESULT_CRUSADE_STATUS result = Blank<SMESSAGE_RESULT_CRUSADE_STATUS>(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_STATUS);
			result.command = command;
			if (data.account == null || command < 0 || command > 2)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			if (command == 1)
			{
				crusadeRound = 1;
				++crusadeStarts;
			}
			else if (command == 2)
			{
				crusadeRound = 0;
			}
			// CRUSADE_STATUS: 0 available to start, 1 started.
			result.status = crusadeRound > 0 ? 1 : 0;
			result.round = crusadeRound;
			result.startCount = crusadeStarts;
			result.crusadeStartTime = AccountRecords.Time(DateTime.Now);
			Console.WriteLine("[Game]     crusade command {0}: status {1}, round {2}", command, result.status, crusadeRound);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}
	}
}
