// Stand-in for the game server: the arena (monster league) match search, entry, result, match log and season ends,
// the infinite war's start and result and the crusade's status, enemy, team, result and round rewards. The opponents are the other players the server knows (account.json
// "players"); each defends with its partner guardian.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	public partial class ServerStandIn
	{
		int arenaSearches;
		int crusadeRound;
		int crusadeStarts;
		int crusadeHpRecoveries;

		/// <summary>
		/// NOFITY_CALC_TIME, pushed before the league's and the infinite war's rankings (their screens
		/// wait for it to show the season's time left): both seasons end at the league's next end
		/// (DataType.GetLeagueEndDateTime: Monday or Thursday 06:00), the next one that many days later;
		/// the league season's title and subtitle (its end).
		/// </summary>
		void SendSeasonEnds(Connection connection)
		{
			DateTime end = DataType.GetLeagueEndDateTime(DateTime.Now);
			SMESSAGE_NOFITY_CALC_TIME seasons = Blank<SMESSAGE_NOFITY_CALC_TIME>(Definition.Protocol.CGNETMESSAGE_NOFITY_CALC_TIME);
			seasons.nResult = 1;
			seasons.timeCalcMA = AccountRecords.Time(end);
			seasons.timeCalcIW = AccountRecords.Time(end);
			seasons.intervalMA = seasons.intervalIW = (DataType.GetLeagueEndDateTime(end.AddDays(1)) - end).Days;
			seasons.strTitleMA = "Monster League";
			seasons.strSubTitleMA = string.Format("Season ends {0:yyyy-MM-dd HH:mm}", end);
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
		/// START starts it at round 1, END ends it, HP_RECOVERY heals the team for the code's crystals
		/// (Crusade HP_RECOVERY; too few: INVALID_DATA). SMESSAGE_REQUEST_CRUSADE_STATUS has no reader:
		/// its game request head, then the command. Other commands: ERROR_REASON_INVALID_DATA. A refused
		/// command changes nothing and answers the crusade's state as it is.
		/// </summary>
		void OnCrusadeStatus(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			// CRUSADE_COMMAND (internal to the game): 0 check, 1 start, 2 end, 3 HP recovery, 4 cash init.
			int command = BitConverter.ToInt32(frame, request.ToByte().Length);
			SMESSAGE_RESULT_CRUSADE_STATUS result = Blank<SMESSAGE_RESULT_CRUSADE_STATUS>(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_STATUS);
			result.command = command;
			bool refused = data.account == null || command < 0 || command > 3
				|| (command == 3 && (crusadeRound < 1 || !Spend(data.account, REWARD_TYPE.eREWARD_CRYSTAL, CodeValue("Crusade", "HP_RECOVERY", 0))));
			if (refused)
			{
				Console.WriteLine("[Game]     crusade command {0}: refused", command);
			}
			else if (command == 1)
			{
				crusadeRound = 1;
				++crusadeStarts;
			}
			else if (command == 2)
			{
				crusadeRound = 0;
				crusadeHpRecoveries = 0;
				crusadeEnemyHp.Clear();
			}
			else if (command == 3)
			{
				foreach (CrusadeGuardian guardian in data.account.crusadeGuardians)
					guardian.hp = 100f;
				++crusadeHpRecoveries;
			}
			// CRUSADE_STATUS: 0 available to start, 1 started.
			result.status = crusadeRound > 0 ? 1 : 0;
			result.round = crusadeRound;
			result.startCount = crusadeStarts;
			result.hpRecoveryCount = crusadeHpRecoveries;
			result.crusadeStartTime = AccountRecords.Time(DateTime.Now);
			Console.WriteLine("[Game]     crusade command {0}: status {1}, round {2}", command, result.status, crusadeRound);
			AnswerTo(result, request, refused ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// ENTER_MONSTER_ARENA: a match costs one arena attempt, or one crystal when the client
		/// enters with a crystal (nEnterUseCrystal). Not enough: ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnEnterMonsterArena(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ENTER_MONSTER_ARENA request = new SMESSAGE_REQUEST_ENTER_MONSTER_ARENA(frame);
			SMESSAGE_RESULT_ENTER_MONSTER_ARENA result = Blank<SMESSAGE_RESULT_ENTER_MONSTER_ARENA>(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_MONSTER_ARENA);
			Account account = data.account;
			bool crystal = request.nEnterUseCrystal != 0;
			if (account == null || (crystal ? Money(account, REWARD_TYPE.eREWARD_CRYSTAL) < 1 : account.arenaStamina < 1))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			if (crystal)
				Spend(account, REWARD_TYPE.eREWARD_CRYSTAL, 1);
			else
				--account.arenaStamina;
			result.nUpdateStamina = account.arenaStamina;
			result.timeRefresh = AccountRecords.Time(DateTime.Now);
			Console.WriteLine("[Game]     arena entered: attempts {0}", account.arenaStamina);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		// The stand-in's arena rule: a win gives 100 points plus 10 for each win in a row before it,
		// a loss takes 50 (not below 0).
		const int ArenaWinPoint = 100, ArenaStreakPoint = 10, ArenaLossPoint = 50;

		/// <summary>
		/// UPDATE_MONSTER_ARENA_INFO: the match's result (bMAResult) moves the season's and the
		/// week's points and counts a win or a loss; the grade is the highest row of monsterArenaAttributes whose point the
		/// season's points reach. Rising to a grade gives its reward (cashType, rewardMedal) in
		/// infoReward; otherwise infoReward is eREWARD_NONE.
		/// </summary>
		void OnUpdateMonsterArenaInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO request = new SMESSAGE_REQUEST_UPDATE_MONSTER_ARENA_INFO(frame);
			SMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO result = Blank<SMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_MONSTER_ARENA_INFO);
			Account account = data.account;
			if (account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				connection.Send(result.ToByte());
				return;
			}
			int oldGrade = ArenaGrade(account.arenaPoint);
			result.nPreviousPoint = account.arenaPoint;
			result.nPreviousPointWeek = account.arenaPointWeek;
			int change;
			if (request.bMAResult)
			{
				result.nPointSuccessive = ArenaStreakPoint * account.arenaWinStreak;
				change = ArenaWinPoint + result.nPointSuccessive;
				++account.arenaWinStreak;
				++account.arenaWins;
			}
			else
			{
				change = -Math.Min(ArenaLossPoint, account.arenaPoint);
				account.arenaWinStreak = 0;
				++account.arenaLosses;
			}
			account.arenaPoint += change;
			account.arenaPointWeek = Math.Max(0, account.arenaPointWeek + change);
			int grade = ArenaGrade(account.arenaPoint);
			ArenaLog log = new ArenaLog { enemy = request.eidEnemy, win = request.bMAResult, point = account.arenaPointWeek - result.nPreviousPointWeek, time = DateTime.Now };
			Friend enemy = data.players.Find(p => p.eid == request.eidEnemy);
			if (enemy != null)
			{
				log.nickName = enemy.nickName;
				log.guardians[0] = enemy.partnerGuardian;
			}
			account.arenaLog.Insert(0, log);
			result.infoReward.nType = (int)REWARD_TYPE.eREWARD_NONE;
			if (grade > oldGrade)
			{
				JsonElement? row = GuardianTables.Find("monsterArenaAttributes", "index", grade);
				REWARD_TYPE type;
				Enum.TryParse(GuardianTables.Text(row, "cashType"), out type);
				int count = GuardianTables.Int(row, "rewardMedal");
				result.infoReward.cid = GuardianTables.Int(row, "itemID");
				result.infoReward.eid = GiveReward(account, type, result.infoReward.cid, count);
				result.infoReward.nType = (int)type;
				result.infoReward.nAdditionalInfo = count;
			}
			result.nMedal = account.medal;
			result.nPoint = account.arenaPoint;
			result.nPointWeek = account.arenaPointWeek;
			result.nGrade = grade;
			Console.WriteLine("[Game]     arena {0} against {1}: points {2} (week {3}), grade {4}, medals {5}",
				request.bMAResult ? "won" : "lost", request.eidEnemy, account.arenaPoint, account.arenaPointWeek, grade, account.medal);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// MONSTER_ARENA_LOG: the account's league matches, the latest first: the opponent, won or
		/// lost, the week's points it moved and the opponent's guardians.
		/// </summary>
		void OnMonsterArenaLog(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_MONSTER_ARENA_LOG request = new SMESSAGE_REQUEST_MONSTER_ARENA_LOG(frame);
			SMESSAGE_RESULT_MONSTER_ARENA_LOG result = Blank<SMESSAGE_RESULT_MONSTER_ARENA_LOG>(Definition.Protocol.CGNETMESSAGE_RESULT_MONSTER_ARENA_LOG);
			foreach (ArenaLog log in data.account != null ? data.account.arenaLog : new List<ArenaLog>())
			{
				BATTLE_LOG_INFO info = new BATTLE_LOG_INFO();
				info.eidEnemyUser = log.enemy;
				info.nIsWin = log.win ? 1 : 0;
				info.nGetPoint = log.point;
				info.iEnemyGuardianCid1 = log.guardians[0];
				info.iEnemyGuardianCid2 = log.guardians[1];
				info.iEnemyGuardianCid3 = log.guardians[2];
				info.iEnemyGuardianCid4 = log.guardians[3];
				info.iEnemyGuardianCid5 = log.guardians[4];
				info.strEnemyNickname = log.nickName;
				info.timemRecordedTime = AccountRecords.Time(log.time);
				result.battleLogListItemDatas.Add(info);
			}
			Console.WriteLine("[Game]     arena log: {0} matches", result.battleLogListItemDatas.Count);
			AnswerTo(result, request, data.account != null ? 1 : (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
			connection.Send(result.ToByte());
		}

		internal static int ArenaGrade(int point)
		{
			int grade = 0;
			for (int index = 1; GuardianTables.Find("monsterArenaAttributes", "index", index) is JsonElement row; ++index)
			{
				if (GuardianTables.Int(row, "point") <= point)
					grade = index;
			}
			return grade;
		}

		/// <summary>
		/// INFINITE_WAR_RESULT: the gold picked up (nTakeGold) goes to the account and the score
		/// (nIWPoint) is kept when it beats the best; the reply carries the account's gold.
		/// </summary>
		void OnInfiniteWarResult(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_INFINIT_WAR_END request = new SMESSAGE_REQUEST_INFINIT_WAR_END(frame);
			SMESSAGE_RESULT_INFINITE_WAR_RESULT result = Blank<SMESSAGE_RESULT_INFINITE_WAR_RESULT>(Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_RESULT);
			Account account = data.account;
			if (account == null || request.nTakeGold < 0)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			account.gold += request.nTakeGold;
			account.infiniteWarBestPoint = Math.Max(account.infiniteWarBestPoint, request.nIWPoint);
			result.nUserGold = account.gold;
			Console.WriteLine("[Game]     infinite war over: {0} points, round {1}, {2} gold taken; gold {3}, best {4}",
				request.nIWPoint, request.nPlayRound, request.nTakeGold, account.gold, account.infiniteWarBestPoint);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The crusade's enemy HP in percent by guardian id, for the round's opponent.
		/// </summary>
		readonly Dictionary<long, float> crusadeEnemyHp = new Dictionary<long, float>();

		/// <summary>
		/// The opponent of a crusade round: the other players in turn, weakest arena score first.
		/// </summary>
		Friend CrusadeOpponent()
		{
			List<Friend> players = new List<Friend>(data.players);
			players.Sort((a, b) => a.rankScore.CompareTo(b.rankScore));
			return players[(Math.Max(crusadeRound, 1) - 1) % players.Count];
		}

		/// <summary>
		/// CRUSADE_ENEMY_FORMATION: the round's opponent and its guardians (type 1) with the HP they
		/// have left. SMESSAGE_REQUEST_CRUSADE_ENEMY_FORMATION has no reader: its game request head,
		/// then the nickname (33 UTF-16 characters), power and round. Without other players or
		/// before the crusade is started: ERROR_REASON_INVALID_DATA, no enemy.
		/// </summary>
		void OnCrusadeEnemyFormation(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			SMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION result = Blank<SMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION>(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_ENEMY_FORMATION);
			result.strNickName = string.Empty;
			if (data.account == null || data.players.Count == 0 || crusadeRound < 1)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			Friend opponent = CrusadeOpponent();
			result.strNickName = opponent.nickName;
			long eid = opponent.eid * 10;
			float hp;
			if (!crusadeEnemyHp.TryGetValue(eid, out hp))
				hp = crusadeEnemyHp[eid] = 100f;
			result.crusadeGuardian.Add(new CRUSADE_GUARDIAN { eid = eid, cid = opponent.partnerGuardian, nLev = opponent.partnerGuardianLevel, nSkillLev = 1, type = 1, deployIndex = 0, hp = hp });
			Console.WriteLine("[Game]     crusade round {0}: enemy '{1}', guardian {2} at {3}% HP", crusadeRound, opponent.nickName, opponent.partnerGuardian, hp);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// CRUSADE_DEPLOY: the crusade's team becomes the account's guardians named (type 0), each
		/// with the HP it had in the team, full for a newcomer. A guardian not the account's:
		/// ERROR_REASON_INVALID_DATA, the team unchanged. The request class has no reader: its
		/// game request head, the count, then 20-byte CRUSADE_DEPLOY rows.
		/// </summary>
		void OnCrusadeDeploy(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			List<CRUSADE_DEPLOY> rows = CrusadeRows(frame, request.ToByte().Length);
			SMESSAGE_RESULT_CRUSADE_DEPLOY result = Blank<SMESSAGE_RESULT_CRUSADE_DEPLOY>(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_DEPLOY);
			Account account = data.account;
			if (account == null || rows.Exists(r => FindGuardian(account, r.eid) == null))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			List<CrusadeGuardian> team = new List<CrusadeGuardian>();
			foreach (CRUSADE_DEPLOY row in rows)
			{
				CrusadeGuardian old = account.crusadeGuardians.Find(c => c.eid == row.eid);
				team.Add(new CrusadeGuardian { eid = row.eid, hp = old == null ? 100f : old.hp });
			}
			account.crusadeGuardians = team;
			Console.WriteLine("[Game]     crusade team: {0}", string.Join(", ", team.ConvertAll(c => c.eid)));
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// CRUSADE_UPDATE (a crusade battle's end): the team's (type 0) and the enemy's (type 1) HP
		/// are kept; with every enemy guardian down the round is won: the round's reward (column 0
		/// of the "Crusade" code "NN Round", gold) is given and the next round begins.
		/// </summary>
		void OnCrusadeUpdate(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			List<CRUSADE_DEPLOY> rows = CrusadeRows(frame, request.ToByte().Length);
			SMESSAGE_RESULT_CRUSADE_UPDATE result = Blank<SMESSAGE_RESULT_CRUSADE_UPDATE>(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_UPDATE);
			Account account = data.account;
			if (account == null || crusadeRound < 1)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			foreach (CRUSADE_DEPLOY row in rows)
			{
				CrusadeGuardian mine = account.crusadeGuardians.Find(c => c.eid == row.eid);
				if (row.type == 0 && mine != null)
					mine.hp = Math.Max(0f, row.hp);
				else if (row.type == 1 && crusadeEnemyHp.ContainsKey(row.eid))
					crusadeEnemyHp[row.eid] = Math.Max(0f, row.hp);
			}
			bool won = crusadeEnemyHp.Count > 0 && !crusadeEnemyHp.Values.Any(hp => hp > 0);
			if (won)
			{
				int gold = Math.Max(0, CodeValue("Crusade", string.Format("{0:00} Round", crusadeRound), 0));
				account.gold += gold;
				result.infoRewards.Add(new REWARD_OBJECT((int)REWARD_TYPE.eREWARD_GOLD, 0, 0, gold));
				crusadeEnemyHp.Clear();
				++crusadeRound;
			}
			Console.WriteLine("[Game]     crusade battle {0}: team HP {1}; round {2}, gold {3}", won ? "won" : "not won",
				string.Join(", ", account.crusadeGuardians.ConvertAll(c => c.hp)), crusadeRound, account.gold);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		static List<CRUSADE_DEPLOY> CrusadeRows(byte[] frame, int position)
		{
			int count = BitConverter.ToInt32(frame, position);
			position += 4;
			List<CRUSADE_DEPLOY> rows = new List<CRUSADE_DEPLOY>();
			for (int i = 0; i < count && position + 20 <= frame.Length; ++i)
				rows.Add(new CRUSADE_DEPLOY(frame, ref position));
			return rows;
		}

		/// <summary>
		/// ACQUIRABLE_GROUPITEM (the crusade round's reward info): what the group item (settings.groupItems)
		/// can give, each choice with its count. The request class has no reader: its game request head,
		/// the group item's id, then the depth. An unknown group item: ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnAcquirableGroupItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int cidGroupItem = BitConverter.ToInt32(frame, request.ToByte().Length);
			SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM result = Blank<SMESSAGE_RESULT_ACQUIRABLE_GROUPITEM>(Definition.Protocol.CGNETMESSAGE_RESULT_ACQUIRABLE_GROUPITEM);
			GroupItem group = data.settings.groupItems.Find(g => g.cid == cidGroupItem);
			if (group != null)
			{
				foreach (GroupChoice choice in group.choices)
					result.infoRewards.Add(new REWARD_PREVIEW_OBJECT { nType = choice.rewardType, cid = choice.cid, nMinValue = choice.count, nMaxValue = choice.count, LocalizeKey = string.Empty, IconIndex = string.Empty });
			}
			Console.WriteLine("[Game]     group item {0}: {1} rewards", cidGroupItem, result.infoRewards.Count);
			AnswerTo(result, request, group == null ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			connection.Send(result.ToByte());
		}
	}
}
