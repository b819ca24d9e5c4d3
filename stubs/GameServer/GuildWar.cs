// Stand-in for the game server's guild war requests: the schedule, each guild's war standing
// (GUILDWAR_GUILDINFO), the defence decks, the camp (mercenaries), cards, bans, attendance, the
// attack entry and result, the battle log and the rank list. The guilds of the account file are
// matched in pairs by their order (the first with the second, ...); the war's phase and each guild's
// standing are the file's "guildWar" (a guild it does not list starts with an empty standing).
using System;
using System.Collections.Generic;
using System.IO;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	public class GuildWarStanding
	{
		public long guild;
		public bool attend;
		public int score;
		public int win;
		public int lose;
		public int draw;
		public float elo = 1000;
		public GUILDWAR_CARD_LIST cards = new GUILDWAR_CARD_LIST();
		public GUILDWAR_BEN_LIST bans = new GUILDWAR_BEN_LIST();
		/// <summary>
		/// The members' defence guardians (eidUser: the member).
		/// </summary>
		public List<GUILDWAR_GUARDIAN> defence = new List<GUILDWAR_GUARDIAN>();
		/// <summary>
		/// One camp guardian (mercenary) a member.
		/// </summary>
		public List<GUILDWAR_GUARDIAN> camp = new List<GUILDWAR_GUARDIAN>();
		public List<GuildWarBattle> battles = new List<GuildWarBattle>();
		/// <summary>
		/// The camp guardian each member took for its attack (GUILDWAR_USE_CAMP_GUARDIAN).
		/// </summary>
		public Dictionary<long, long> campUsed = new Dictionary<long, long>();
	}

	/// <summary>
	/// An attack: score -1 while it is fought (entered, no result yet).
	/// </summary>
	public class GuildWarBattle
	{
		public long attacker;
		public long defender;
		public int score;
		public int card;
		public DateTime start;
	}

	/// <summary>
	/// The guild war of the account file: the schedule phase (GuildWarManager.GuildWar_Schedule_State:
	/// 1 sign-up, 3 battle preparation, 5 battle, 6 result, ...), when it ends (absent: midnight) and
	/// the guilds' standings.
	/// </summary>
	public class GuildWarState
	{
		public int phase = (int)GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE;
		public DateTime phaseEnd;
		public List<GuildWarStanding> standings = new List<GuildWarStanding>();
	}

	public partial class ServerStandIn
	{
		public GuildWarState GuildWar { get { return data.guildWar; } }

		public GuildWarStanding GuildWarOf(long guild)
		{
			GuildWarStanding standing = GuildWar.standings.Find(s => s.guild == guild);
			if (standing == null && data.guilds.Exists(g => g.eid == guild))
			{
				standing = new GuildWarStanding { guild = guild };
				GuildWar.standings.Add(standing);
			}
			return standing;
		}

		long MatchOf(long guild)
		{
			int index = data.guilds.FindIndex(g => g.eid == guild);
			return index < 0 || (index ^ 1) >= data.guilds.Count ? 0 : data.guilds[index ^ 1].eid;
		}

		/// <summary>
		/// The account's guild war standing when it is a member (not one asking to join).
		/// </summary>
		GuildWarStanding AccountGuildWar(out GuildMemberRecord record)
		{
			Guild guild = AccountGuild(out record);
			return guild == null || record.guildClass == (int)GUILD_CLASS.REQUEST ? null : GuildWarOf(guild.eid);
		}

		/// <summary>
		/// The account's guild war standing when it is a sub-master or the master.
		/// </summary>
		GuildWarStanding LeaderGuildWar()
		{
			GuildMemberRecord record;
			GuildWarStanding standing = AccountGuildWar(out record);
			return standing != null && record.guildClass >= (int)GUILD_CLASS.OPERATE ? standing : null;
		}

		GUILDWAR_GUARDIAN WarGuardian(long eid, int deployIndex)
		{
			Guardian guardian = data.account.guardians.Find(g => g.eid == eid);
			return guardian == null ? null : new GUILDWAR_GUARDIAN { eid = guardian.eid, cid = guardian.cid, nLev = guardian.level, nSkillLev = guardian.skillLev,
				nAwakeLev = guardian.awakeLev, eidUser = data.account.accountKey, deployIndex = deployIndex };
		}

		void SendResult(Connection connection, SMESSAGE_REQUEST request, Definition.Protocol protocol, bool done, params byte[][] parts)
		{
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(protocol);
			AnswerTo(result, request, done ? 1 : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			connection.Send(Frame(result.ToByte(), parts));
		}

		static byte[] GuardianList(List<GUILDWAR_GUARDIAN> guardians)
		{
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, Int32Bytes(guardians.Count));
			foreach (GUILDWAR_GUARDIAN guardian in guardians)
				AddMemoryStream(stream, guardian.ToByte());
			return stream.ToArray();
		}

		/// <summary>
		/// A member's guild war part of GUILD_MEMBER_INFO (after its point): total score, attends (its
		/// guild signed up), being attacked and since when, its two attacks (defender, stars), times
		/// attacked and stars lost (at most 5), cards used, the camp guardian taken.
		/// </summary>
		byte[] GuildWarMemberFields(Guild guild, GuildMemberRecord member)
		{
			GuildWarStanding standing = GuildWarOf(guild.eid);
			GuildWarStanding enemy = GuildWarOf(MatchOf(guild.eid));
			List<GuildWarBattle> attacks = standing.battles.FindAll(b => b.attacker == member.eid && b.score >= 0);
			List<GuildWarBattle> defences = enemy == null ? new List<GuildWarBattle>() : enemy.battles.FindAll(b => b.defender == member.eid);
			GuildWarBattle fought = defences.Find(b => b.score < 0);
			defences.RemoveAll(b => b.score < 0);
			int total = 0, lost = 0;
			attacks.ForEach(b => total += b.score);
			defences.ForEach(b => lost += b.score);
			long camp;
			standing.campUsed.TryGetValue(member.eid, out camp);
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, Int32Bytes(total));
			AddMemoryStream(stream, Int32Bytes(standing.attend ? 1 : 0));
			AddMemoryStream(stream, Int32Bytes(fought == null ? 0 : 1));
			AddMemoryStream(stream, (fought == null ? new SYSTEMTIME() : AccountRecords.Time(fought.start)).ToByte());
			for (int i = 0; i < 2; ++i)
			{
				AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(i < attacks.Count ? MemberName(attacks[i].defender) : string.Empty, GUILD.CHAR_NAME_NOT_NULL_SIZE));
				AddMemoryStream(stream, Int32Bytes(i < attacks.Count ? attacks[i].score : 0));
			}
			AddMemoryStream(stream, Int32Bytes(defences.Count));
			AddMemoryStream(stream, Int32Bytes(Math.Min(5, lost)));
			AddMemoryStream(stream, Int32Bytes(0));
			AddMemoryStream(stream, BitConverter.GetBytes(camp));
			return stream.ToArray();
		}

		string MemberName(long eid)
		{
			GuildMemberRecord member = null;
			data.guilds.Find(g => (member = g.members.Find(m => m.eid == eid)) != null);
			return member == null ? string.Empty : member.nickName;
		}

		void OnGetGuildWarInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GET_GUILDWAR_INFO request = new SMESSAGE_REQUEST_GET_GUILDWAR_INFO(frame);
			GuildWarStanding standing = GuildWarOf(request.GuildUID);
			GUILDWAR_GUILDINFO info = new GUILDWAR_GUILDINFO { GuildUID = request.GuildUID };
			if (standing != null)
			{
				info.BenList = standing.bans;
				info.CardList = standing.cards;
				info.MatchGuildUID = MatchOf(request.GuildUID);
				info.NowScore = standing.score;
				info.WinCount = standing.win;
				info.LoseCount = standing.lose;
				info.DrawCount = standing.draw;
				info.ELO = standing.elo;
				info.Rank = RankOrder().IndexOf(standing) + 1;
			}
			Console.WriteLine("[Game]     guild war info of {0}: match {1}, score {2}", request.GuildUID, info.MatchGuildUID, info.NowScore);
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GET_GUILDWAR_INFO, standing != null, info.ToByte());
		}

		void OnGuildWarGetScheduleInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO request = new SMESSAGE_REQUEST_GUILDWAR_GET_SCHEDULE_INFO(frame);
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, Int32Bytes(GuildWar.phase));
			AddMemoryStream(stream, AccountRecords.Time(GuildWar.phaseEnd == default(DateTime) ? DateTime.Today.AddDays(1) : GuildWar.phaseEnd).ToByte());
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_SCHEDULE_INFO, true, stream.ToArray());
		}

		/// <summary>
		/// A guild's defence guardians; eidUser 0: all its members'.
		/// </summary>
		void OnGuildWarGetDefenceGuardian(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN request = new SMESSAGE_REQUEST_GUILDWAR_GET_DEFENCE_GUARDIAN(frame);
			GuildWarStanding standing = GuildWarOf(request.eidGuild);
			List<GUILDWAR_GUARDIAN> listed = standing == null ? new List<GUILDWAR_GUARDIAN>() : standing.defence.FindAll(g => request.eidUser == 0 || g.eidUser == request.eidUser);
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_DEFENCE_GUARDIAN, standing != null, GuardianList(listed));
		}

		/// <summary>
		/// The account's defence deck, replaced whole: each guardian must be the account's, once.
		/// </summary>
		void OnGuildWarSetDefenceGuardian(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN request = new SMESSAGE_REQUEST_GUILDWAR_SET_DEFENCE_GUARDIAN(frame);
			GuildMemberRecord record;
			GuildWarStanding standing = AccountGuildWar(out record);
			List<GUILDWAR_GUARDIAN> deck = new List<GUILDWAR_GUARDIAN>();
			foreach (GUILDWAR_DEPLOY deploy in request.GuildwarGuardianList)
			{
				GUILDWAR_GUARDIAN guardian = deck.Exists(g => g.eid == deploy.eid) ? null : WarGuardian(deploy.eid, deploy.deployIndex);
				if (guardian == null)
				{
					deck = null;
					break;
				}
				deck.Add(guardian);
			}
			if (standing != null && deck != null)
			{
				standing.defence.RemoveAll(g => g.eidUser == data.account.accountKey);
				standing.defence.AddRange(deck);
			}
			Console.WriteLine("[Game]     guild war defence: {0}", standing == null || deck == null ? "refused" : deck.Count + " guardians");
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_DEFENCE_GUARDIAN, standing != null && deck != null);
		}

		void OnGuildWarGetCampGuardian(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN request = new SMESSAGE_REQUEST_GUILDWAR_GET_CAMP_GUARDIAN(frame);
			GuildWarStanding standing = GuildWarOf(request.eidGuild);
			List<GUILDWAR_GUARDIAN> listed = standing == null ? new List<GUILDWAR_GUARDIAN>() : standing.camp.FindAll(g => request.eidUser == 0 || g.eidUser == request.eidUser);
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN, standing != null, GuardianList(listed));
		}

		/// <summary>
		/// The account's camp guardian (its mercenary for the guild); 0 takes it back.
		/// </summary>
		void OnGuildWarSetCampGuardian(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN request = new SMESSAGE_REQUEST_GUILDWAR_SET_CAMP_GUARDIAN(frame);
			GuildMemberRecord record;
			GuildWarStanding standing = AccountGuildWar(out record);
			GUILDWAR_GUARDIAN guardian = WarGuardian(request.eidGuardian, 0);
			bool done = standing != null && (guardian != null || request.eidGuardian == 0);
			if (done)
			{
				standing.camp.RemoveAll(g => g.eidUser == data.account.accountKey);
				if (guardian != null)
					standing.camp.Add(guardian);
			}
			Console.WriteLine("[Game]     guild war camp guardian {0}: {1}", request.eidGuardian, done ? "set" : "refused");
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_CAMP_GUARDIAN, done);
		}

		/// <summary>
		/// Another member's camp guardian taken for the account's attack.
		/// </summary>
		void OnGuildWarUseCampGuardian(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN request = new SMESSAGE_REQUEST_GUILDWAR_USE_CAMP_GUARDIAN(frame);
			GuildMemberRecord record;
			GuildWarStanding standing = AccountGuildWar(out record);
			bool done = standing != null && standing.camp.Exists(g => g.eid == request.eidGuardian && g.eidUser != data.account.accountKey);
			if (done)
				standing.campUsed[data.account.accountKey] = request.eidGuardian;
			Console.WriteLine("[Game]     guild war camp guardian {0} used: {1}", request.eidGuardian, done);
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_USE_CAMP_GUARDIAN, done);
		}

		/// <summary>
		/// Sign the guild up or off (GuildWarInfo: the master and sub-masters, classes 5 and 10).
		/// </summary>
		void OnGuildWarSetAttendInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO request = new SMESSAGE_REQUEST_GUILDWAR_SET_ATTEND_INFO(frame);
			GuildWarStanding standing = LeaderGuildWar();
			bool done = standing != null;
			if (done)
				standing.attend = request.isGuildWarAttend != 0;
			Console.WriteLine("[Game]     guild war attend {0}: {1}", request.isGuildWarAttend, done ? "set" : "refused");
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_ATTEND_INFO, done);
		}

		void OnGuildWarSetCardList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int position = GameRequestHead;
			GUILDWAR_CARD_LIST cards = new GUILDWAR_CARD_LIST(frame, ref position);
			GuildWarStanding standing = LeaderGuildWar();
			bool done = standing != null;
			if (done)
				standing.cards = cards;
			Console.WriteLine("[Game]     guild war cards {0}, {1}, {2}: {3}", cards.Card1_ID, cards.Card2_ID, cards.Card3_ID, done ? "set" : "refused");
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_CARD_LIST, done);
		}

		void OnGuildWarSetBenList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int position = GameRequestHead;
			GUILDWAR_BEN_LIST bans = new GUILDWAR_BEN_LIST(frame, ref position);
			GuildWarStanding standing = LeaderGuildWar();
			bool done = standing != null;
			if (done)
				standing.bans = bans;
			Console.WriteLine("[Game]     guild war bans {0}, {1}, {2}: {3}", bans.Ben1_ID, bans.Ben2_ID, bans.Ben3_ID, done ? "set" : "refused");
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_BEN_LIST, done);
		}

		/// <summary>
		/// An attack on a member of the matched guild in the battle phase: the reply names the
		/// defender and the enemy guild's first card.
		/// </summary>
		void OnGuildWarEnterAttack(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int position = GameRequestHead;
			long eidGuild = BitConverter.ToInt64(frame, position);
			long eidUser = BitConverter.ToInt64(frame, position + 8);
			GuildMemberRecord record;
			GuildWarStanding standing = AccountGuildWar(out record);
			GuildWarStanding enemy = standing == null || MatchOf(standing.guild) != eidGuild ? null : GuildWarOf(eidGuild);
			bool done = enemy != null && GuildWar.phase == (int)GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE && enemy.defence.Exists(g => g.eidUser == eidUser);
			if (done)
				standing.battles.Add(new GuildWarBattle { attacker = data.account.accountKey, defender = eidUser, card = enemy.cards.Card1_ID, score = -1, start = DateTime.Now });
			Console.WriteLine("[Game]     guild war attack on {0} of guild {1}: {2}", eidUser, eidGuild, done ? "entered" : "refused");
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, BitConverter.GetBytes(eidGuild));
			AddMemoryStream(stream, BitConverter.GetBytes(eidUser));
			AddMemoryStream(stream, Int32Bytes(done ? enemy.cards.Card1_ID : 0));
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_ENTER_ATTACK, done, stream.ToArray());
		}

		/// <summary>
		/// The entered attack's score (0 to 5 stars) is added to the guild's.
		/// </summary>
		void OnGuildWarResultAttack(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int score = BitConverter.ToInt32(frame, GameRequestHead + 16);
			GuildMemberRecord record;
			GuildWarStanding standing = AccountGuildWar(out record);
			GuildWarBattle battle = standing == null ? null : standing.battles.FindLast(b => b.attacker == data.account.accountKey && b.score < 0);
			bool done = battle != null && score >= 0 && score <= 5;
			if (done)
			{
				battle.score = score;
				standing.score += score;
			}
			Console.WriteLine("[Game]     guild war attack result {0}: {1}", score, done ? "guild score " + standing.score : "refused");
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_RESULT_ATTACK, done, Int32Bytes(done ? score : 0));
		}

		/// <summary>
		/// The battles of the account's guild and of the guild it is matched with.
		/// </summary>
		void OnGuildWarGetBattleLog(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			GuildMemberRecord record;
			GuildWarStanding standing = AccountGuildWar(out record);
			List<GuildWarStanding> sides = new List<GuildWarStanding>();
			if (standing != null)
			{
				sides.Add(standing);
				GuildWarStanding enemy = GuildWarOf(MatchOf(standing.guild));
				if (enemy != null)
					sides.Add(enemy);
			}
			MemoryStream stream = new MemoryStream();
			List<GuildWarBattle> battles = new List<GuildWarBattle>();
			sides.ForEach(s => battles.AddRange(s.battles.FindAll(b => b.score >= 0)));
			AddMemoryStream(stream, Int32Bytes(battles.Count));
			foreach (GuildWarBattle battle in battles)
			{
				foreach (long user in new[] { battle.attacker, battle.defender })
				{
					Guild guild = data.guilds.Find(g => g.members.Exists(m => m.eid == user));
					AddMemoryStream(stream, BitConverter.GetBytes(user));
					AddMemoryStream(stream, BitConverter.GetBytes(guild == null ? 0L : guild.eid));
					AddMemoryStream(stream, TG.ToByteVariableSizeUnicodeCharArray(MemberName(user)));
					AddMemoryStream(stream, Int32Bytes(0));
				}
				AddMemoryStream(stream, Int32Bytes(battle.score));
				AddMemoryStream(stream, Int32Bytes(battle.card));
			}
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_BATTLE_LOG, standing != null, stream.ToArray());
		}

		/// <summary>
		/// The guilds by ELO, then by wins.
		/// </summary>
		List<GuildWarStanding> RankOrder()
		{
			List<GuildWarStanding> order = new List<GuildWarStanding>();
			data.guilds.ForEach(g => order.Add(GuildWarOf(g.eid)));
			order.Sort((a, b) => a.elo != b.elo ? b.elo.CompareTo(a.elo) : b.win.CompareTo(a.win));
			return order;
		}

		void OnGuildWarRankList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			List<GuildWarStanding> order = RankOrder();
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, Int32Bytes(order.Count));
			foreach (GuildWarStanding standing in order)
			{
				Guild guild = data.guilds.Find(g => g.eid == standing.guild);
				GuildMemberRecord master = guild.members.Find(m => m.guildClass == (int)GUILD_CLASS.MASTER);
				AddMemoryStream(stream, BitConverter.GetBytes(standing.elo));
				AddMemoryStream(stream, Int32Bytes(standing.win));
				AddMemoryStream(stream, Int32Bytes(standing.lose));
				AddMemoryStream(stream, Int32Bytes(standing.draw));
				AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(guild.name, GUILD.CHAR_GUILDNAME_NOT_NULL_SIZE));
				AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(master == null ? string.Empty : master.nickName, GUILD.CHAR_NAME_NOT_NULL_SIZE));
			}
			SendResult(connection, request, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_RANK_LIST, true, stream.ToArray());
		}
	}
}
