// Stand-in for the game server's guild requests: create, find, join and cancel, the guild's info and
// member list, approve and refuse, leave, notice, classes, attendance, skills (use, auto), mail,
// donation and level up. The guilds the server knows are the "guilds" of the account file; the
// account belongs to the guild whose members hold its accountKey (guildClass 0: it asked to join).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	public class Guild
	{
		public long eid;
		public string name = string.Empty;
		public string notice = string.Empty;
		public int level = 1;
		public int point;
		/// <summary>
		/// guildClass: 0 asks to join (GUILD_CLASS.REQUEST), 1 member, 5 sub-master, 10 master.
		/// </summary>
		public List<GuildMemberRecord> members = new List<GuildMemberRecord>();
		/// <summary>
		/// When each active guild skill was last used, by GUILD_SKILL_TYPE (G_HP, G_ATK, H_HP, H_ATK).
		/// </summary>
		public List<DateTime> skillUse = new List<DateTime> { default(DateTime), default(DateTime), default(DateTime), default(DateTime) };
		/// <summary>
		/// The active skills used again when their day is over (GUILD_SKILL_IS_AUTO), by GUILD_SKILL_TYPE.
		/// </summary>
		public List<int> skillAuto = new List<int> { 0, 0, 0, 0 };
		/// <summary>
		/// The guild boss raids called (GUILD_BOSS_CALL) and the damage each member did to them (Raids.cs).
		/// </summary>
		public List<Data.CBossRaidOpenedInfo> openedBossRaids = new List<Data.CBossRaidOpenedInfo>();
		public List<BossRaidAttack> bossRaidAttacks = new List<BossRaidAttack>();
	}

	public class GuildMemberRecord
	{
		public long eid;
		public string nickName = string.Empty;
		public int guildClass;
		public int point;
		public DateTime attendance;
		public DateTime lastLogin;
		/// <summary>
		/// Guild mails sent on the day of mailDay (GuildMailUI: five a day).
		/// </summary>
		public int mailCount;
		public DateTime mailDay;
	}

	public partial class ServerStandIn
	{
		public List<Guild> Guilds { get { return data.guilds; } }

		/// <summary>
		/// A member who never attended gets a date long past: the client takes a zero SYSTEMTIME as now
		/// (so an unused guild skill would count as active).
		/// </summary>
		static byte[] AttendanceTime(GuildMemberRecord member)
		{
			return AccountRecords.Time(member == null || member.attendance == default(DateTime) ? new DateTime(2000, 1, 1) : member.attendance).ToByte();
		}

		static SYSTEMTIME SkillTime(Guild guild, GUILD_SKILL_TYPE skill)
		{
			DateTime used = guild == null ? default(DateTime) : guild.skillUse[(int)skill];
			return AccountRecords.Time(used == default(DateTime) ? new DateTime(2000, 1, 1) : used);
		}

		Guild AccountGuild(out GuildMemberRecord record)
		{
			record = null;
			long key = data.account == null ? 0 : data.account.accountKey;
			foreach (Guild guild in data.guilds)
			{
				record = guild.members.Find(m => m.eid == key);
				if (record != null)
					return guild;
			}
			return null;
		}

		/// <summary>
		/// The account's DATA_GUILD_INFO for NOFITY_ACCOUNT_GUILD, in the layout its ByteToClass reads
		/// (the name at its fixed size): state 0 none, 1 member, 2 asked to join.
		/// </summary>
		byte[] AccountGuildRecord()
		{
			GuildMemberRecord record;
			Guild guild = AccountGuild(out record);
			if (guild != null)
				UseAutoSkills(guild);
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, Int32Bytes(guild == null ? 0 : record.guildClass == (int)GUILD_CLASS.REQUEST ? 2 : 1));
			AddMemoryStream(stream, BitConverter.GetBytes(guild == null ? 0L : guild.eid));
			AddMemoryStream(stream, Int32Bytes(guild == null ? 0 : record.guildClass));
			AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(guild == null ? string.Empty : guild.name, GUILD.CHAR_GUILDNAME_NOT_NULL_SIZE));
			AddMemoryStream(stream, Int32Bytes(guild == null ? 0 : guild.level));
			AddMemoryStream(stream, AttendanceTime(record));
			AddMemoryStream(stream, AttendanceTime(null));	// last leave: never
			foreach (GUILD_SKILL_TYPE skill in new[] { GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_ATK, GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_HP, GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_ATK, GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_HP })
			{
				AddMemoryStream(stream, SkillTime(guild, skill).ToByte());
			}
			return stream.ToArray();
		}

		void OnCreateGuild(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CREATE_GUILD request = new SMESSAGE_REQUEST_CREATE_GUILD(frame);
			SMESSAGE_RESULT_CREATE_GUILD result = Blank<SMESSAGE_RESULT_CREATE_GUILD>(Definition.Protocol.CGNETMESSAGE_RESULT_CREATE_GUILD);
			Account account = data.account;
			string name = (request.strGuildName ?? string.Empty).TrimEnd('\0');
			GuildMemberRecord record;
			string refused = AccountGuild(out record) != null ? "the account is in a guild or asked to join one"
				: account.gold < GlobalData.WantedRequiredSilverForCreateGuild ? "not enough gold"
				: account.characters.TrueForAll(c => c.level < Definition.REQUIRE_LEVEL_CREATE_GUILD) ? "level under " + Definition.REQUIRE_LEVEL_CREATE_GUILD
				: name.Length < Definition.MIN_GUILD_NAMESIZE || name.Length > Definition.MAX_GUILD_NAMESIZE ? "a name of 2 to 10 characters is needed"
				: data.guilds.Exists(g => g.name == name) ? "the name is taken" : null;
			if (refused != null)
			{
				Console.WriteLine("[Game]     guild \"{0}\" not created: {1}", name, refused);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			// A guild's eid is its chat room, a guild room from 10000 (ServerMessage.StartGuildChannel) up.
			Guild guild = new Guild { eid = 10001, name = name };
			foreach (Guild other in data.guilds)
				guild.eid = Math.Max(guild.eid, other.eid + 1);
			guild.members.Add(new GuildMemberRecord { eid = account.accountKey, nickName = account.nickName, guildClass = (int)GUILD_CLASS.MASTER, lastLogin = DateTime.Now });
			data.guilds.Add(guild);
			account.gold -= GlobalData.WantedRequiredSilverForCreateGuild;
			Console.WriteLine("[Game]     guild {0} \"{1}\" created, master {2}; gold {3}", guild.eid, name, account.nickName, account.gold);
			result.eidGuild = guild.eid;
			result.strGuildName = name;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Type 0 lists every guild, type 1 the guilds whose name holds the text; pages from 1.
		/// </summary>
		void OnFindGuild(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_FIND_GUILD request = new SMESSAGE_REQUEST_FIND_GUILD(frame);
			SMESSAGE_RESULT_FIND_GUILD result = Blank<SMESSAGE_RESULT_FIND_GUILD>(Definition.Protocol.CGNETMESSAGE_RESULT_FIND_GUILD);
			string text = (request.strGuildName ?? string.Empty).TrimEnd('\0');
			List<Guild> found = data.guilds.FindAll(g => request.nFindType == 0 || g.name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
			result.nTotalGuildCount = found.Count;
			for (int i = (request.nPageNum - 1) * Definition.GUILD_LIST_ONE_PAGE_ROW_SIZE; i >= 0 && i < found.Count && i < request.nPageNum * Definition.GUILD_LIST_ONE_PAGE_ROW_SIZE; ++i)
			{
				Guild guild = found[i];
				GuildMemberRecord master = guild.members.Find(m => m.guildClass == (int)GUILD_CLASS.MASTER);
				result.listFindedGuildInfo.Add(new FINDED_GUILD_INFO { eidGuild = guild.eid, strGuildName = guild.name, strMasterNickname = master == null ? string.Empty : master.nickName,
					nGuildLev = guild.level, nNowMemberCount = guild.members.FindAll(m => m.guildClass != (int)GUILD_CLASS.REQUEST).Count, nGuildTotalPoint = guild.point });
			}
			Console.WriteLine("[Game]     find guild (type {0}, \"{1}\", page {2}): {3} of {4}", request.nFindType, text, request.nPageNum, result.listFindedGuildInfo.Count, found.Count);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		void OnRequestJoinGuild(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_REQUEST_JOIN_GUILD request = new SMESSAGE_REQUEST_REQUEST_JOIN_GUILD(frame);
			SMESSAGE_RESULT_REQUEST_JOIN_GUILD result = Blank<SMESSAGE_RESULT_REQUEST_JOIN_GUILD>(Definition.Protocol.CGNETMESSAGE_RESULT_REQUEST_JOIN_GUILD);
			GuildMemberRecord record;
			Guild guild = data.guilds.Find(g => g.eid == request.eidGuild);
			if (guild == null || AccountGuild(out record) != null)
			{
				Console.WriteLine("[Game]     join request to guild {0} refused", request.eidGuild);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			guild.members.Add(new GuildMemberRecord { eid = data.account.accountKey, nickName = data.account.nickName, lastLogin = DateTime.Now });
			Console.WriteLine("[Game]     {0} asks to join guild {1} \"{2}\"", data.account.nickName, guild.eid, guild.name);
			result.eidGuild = guild.eid;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		void OnCancelRequestJoinGuild(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD request = new SMESSAGE_REQUEST_CANCEL_REQUEST_JOIN_GUILD(frame);
			SMESSAGE_RESULT_CANCEL_REQUEST_JOIN_GUILD result = Blank<SMESSAGE_RESULT_CANCEL_REQUEST_JOIN_GUILD>(Definition.Protocol.CGNETMESSAGE_RESULT_CANCEL_REQUEST_JOIN_GUILD);
			GuildMemberRecord record;
			Guild guild = AccountGuild(out record);
			if (guild == null || record.guildClass != (int)GUILD_CLASS.REQUEST)
			{
				Console.WriteLine("[Game]     no join request to cancel");
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			guild.members.Remove(record);
			Console.WriteLine("[Game]     join request to guild {0} \"{1}\" cancelled", guild.eid, guild.name);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		void OnGuildInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_INFO request = new SMESSAGE_REQUEST_GUILD_INFO(frame);
			SMESSAGE_RESULT_GUILD_INFO result = Blank<SMESSAGE_RESULT_GUILD_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_INFO);
			Guild guild = data.guilds.Find(g => g.eid == request.eidGuild);
			if (guild == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			GuildMemberRecord master = guild.members.Find(m => m.guildClass == (int)GUILD_CLASS.MASTER);
			result.strName = guild.name;
			result.strMaster = master == null ? string.Empty : master.nickName;
			result.strNotice = guild.notice;
			result.nGuildLevel = guild.level;
			result.nGuildPoint = guild.point;
			result.nNowMemberCount = guild.members.FindAll(m => m.guildClass != (int)GUILD_CLASS.REQUEST).Count;
			result.nAttendanceCnt = guild.members.FindAll(m => m.guildClass != (int)GUILD_CLASS.REQUEST && m.attendance.Date == DateTime.Now.Date).Count;
			result.IsGuildWarAttend = GuildWarOf(guild.eid).attend;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The members as full records (GUILD_MEMBER_INFO type 0); for the account's own guild the
		/// join requests follow as short records (type 1).
		/// </summary>
		void OnGuildMemberList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_MEMBER_LIST request = new SMESSAGE_REQUEST_GUILD_MEMBER_LIST(frame);
			SMESSAGE_RESULT_GAME head = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_MEMBER_LIST);
			Guild guild = data.guilds.Find(g => g.eid == request.eidGuild);
			GuildMemberRecord own;
			bool ownGuild = guild != null && AccountGuild(out own) == guild && own.guildClass != (int)GUILD_CLASS.REQUEST;
			List<GuildMemberRecord> listed = guild == null ? new List<GuildMemberRecord>() : guild.members.FindAll(m => m.guildClass != (int)GUILD_CLASS.REQUEST || ownGuild);
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, Int32Bytes(listed.Count));
			foreach (GuildMemberRecord member in listed)
			{
				bool full = member.guildClass != (int)GUILD_CLASS.REQUEST;
				AddMemoryStream(stream, Int32Bytes(full ? 0 : 1));
				AddMemoryStream(stream, BitConverter.GetBytes(member.eid));
				if (full)
					AddMemoryStream(stream, Int32Bytes(member.guildClass));
				AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(member.nickName, GUILD.CHAR_NAME_NOT_NULL_SIZE));
				// The last login: the record's, else a known player's last play, else (the account) now.
				Friend player = FindPlayer(member.eid);
				DateTime lastLogin = member.lastLogin != default(DateTime) ? member.lastLogin : player != null ? player.lastPlay
					: member.eid == data.account.accountKey ? DateTime.Now : default(DateTime);
				AddMemoryStream(stream, AccountRecords.Time(lastLogin).ToByte());
				AddMemoryStream(stream, AttendanceTime(member));
				// The guardian shown beside the member: a known player's partner, the account's first guardian.
				Guardian guardian = member.eid == data.account.accountKey && data.account.guardians.Count > 0 ? data.account.guardians[0] : null;
				AddMemoryStream(stream, Int32Bytes(guardian != null ? guardian.cid : player != null ? player.partnerGuardian : 0));
				AddMemoryStream(stream, Int32Bytes(guardian != null ? guardian.level : player != null ? player.partnerGuardianLevel : 0));
				AddMemoryStream(stream, Int32Bytes(guardian != null ? guardian.skillLev : 1));
				AddMemoryStream(stream, Int32Bytes(guardian != null ? guardian.awakeLev : 0));
				if (!full)
					continue;
				AddMemoryStream(stream, Int32Bytes(member.point));
				AddMemoryStream(stream, GuildWarMemberFields(guild, member));
			}
			AnswerTo(head, request, guild == null ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			connection.Send(Frame(head.ToByte(), stream.ToArray()));
		}

		/// <summary>
		/// Leaving (the account's own id) or removing a member (by the master or a sub-master): the
		/// master leaving dissolves the guild (UnjoinDissolution).
		/// </summary>
		void OnUnjoinGuild(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UNJOIN_GUILD request = new SMESSAGE_REQUEST_UNJOIN_GUILD(frame);
			SMESSAGE_RESULT_UNJOIN_GUILD result = Blank<SMESSAGE_RESULT_UNJOIN_GUILD>(Definition.Protocol.CGNETMESSAGE_RESULT_UNJOIN_GUILD);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			GuildMemberRecord member = guild == null ? null : guild.members.Find(m => m.eid == request.eidUserUID && m.guildClass != (int)GUILD_CLASS.REQUEST);
			bool self = member != null && member == own;
			if (member == null || (!self && own.guildClass <= member.guildClass))
			{
				Console.WriteLine("[Game]     unjoin of {0} refused", request.eidUserUID);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			if (self && own.guildClass == (int)GUILD_CLASS.MASTER)
			{
				data.guilds.Remove(guild);
				result.nType = (int)SMESSAGE_RESULT_UNJOIN_GUILD.UnjoinGuildType.UnjoinDissolution;
			}
			else
			{
				guild.members.Remove(member);
				result.nType = (int)(self ? SMESSAGE_RESULT_UNJOIN_GUILD.UnjoinGuildType.UnjoinSelf : SMESSAGE_RESULT_UNJOIN_GUILD.UnjoinGuildType.UnjoinOtherUser);
			}
			Console.WriteLine("[Game]     {0} leaves guild {1} \"{2}\" ({3})", member.nickName, guild.eid, guild.name, (SMESSAGE_RESULT_UNJOIN_GUILD.UnjoinGuildType)result.nType);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Gold given to the guild: a guild point for each 100 (GuildDonateUI); the reply holds the
		/// gold left.
		/// </summary>
		void OnGuildPointDonation(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_POINT_DONATION request = new SMESSAGE_REQUEST_GUILD_POINT_DONATION(frame);
			SMESSAGE_RESULT_GUILD_POINT_DONATION result = Blank<SMESSAGE_RESULT_GUILD_POINT_DONATION>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_POINT_DONATION);
			Account account = data.account;
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			result.nGold = account.gold;
			if (guild == null || own.guildClass == (int)GUILD_CLASS.REQUEST || request.nGold <= 0 || request.nGold > account.gold)
			{
				Console.WriteLine("[Game]     donation of {0} gold refused", request.nGold);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			account.gold -= request.nGold;
			guild.point += request.nGold / Definition.GUILD_GOLD_TO_POINT;
			own.point += request.nGold / Definition.GUILD_GOLD_TO_POINT;
			result.nGold = account.gold;
			Console.WriteLine("[Game]     {0} gold given to guild {1}: {2} points, gold {3}", request.nGold, guild.name, guild.point, account.gold);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		void OnSetGuildNotice(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SET_GUILD_NOTICE request = new SMESSAGE_REQUEST_SET_GUILD_NOTICE(frame);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_SET_GUILD_NOTICE);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			bool allowed = guild != null && (own.guildClass == (int)GUILD_CLASS.MASTER || own.guildClass == (int)GUILD_CLASS.OPERATE);
			if (allowed)
				guild.notice = (request.strGuildNotice ?? string.Empty).TrimEnd('\0');
			Console.WriteLine("[Game]     guild notice {0}", allowed ? "set: " + guild.notice : "refused");
			AnswerTo(result, request, allowed ? 1 : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Master or sub-master answers a join request: allowed, the asker becomes a member; refused
		/// (type 1 with no user: every request), the request goes.
		/// </summary>
		void OnAnswerJoinGuild(Connection connection, long user, bool allow, SMESSAGE_REQUEST_GAME request, SMESSAGE_RESULT_GAME result)
		{
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			List<GuildMemberRecord> asking = guild == null || own.guildClass < (int)GUILD_CLASS.OPERATE ? new List<GuildMemberRecord>()
				: guild.members.FindAll(m => m.guildClass == (int)GUILD_CLASS.REQUEST && (m.eid == user || (!allow && user == 0)));
			foreach (GuildMemberRecord member in asking)
			{
				if (allow)
					member.guildClass = (int)GUILD_CLASS.MEMBER;
				else
					guild.members.Remove(member);
				Console.WriteLine("[Game]     {0}'s join request {1}", member.nickName, allow ? "allowed" : "refused");
			}
			AnswerTo(result, request, asking.Count > 0 ? 1 : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			connection.Send(result.ToByte());
		}

		void OnAllowJoinGuild(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ALLOW_JOIN_GUILD request = new SMESSAGE_REQUEST_ALLOW_JOIN_GUILD(frame);
			OnAnswerJoinGuild(connection, request.eidUserUID, true, request, new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_ALLOW_JOIN_GUILD));
		}

		void OnRefuseJoinGuild(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_REFUSE_JOIN_GUILD request = new SMESSAGE_REQUEST_REFUSE_JOIN_GUILD(frame);
			SMESSAGE_RESULT_REFUSE_JOIN_GUILD result = Blank<SMESSAGE_RESULT_REFUSE_JOIN_GUILD>(Definition.Protocol.CGNETMESSAGE_RESULT_REFUSE_JOIN_GUILD);
			result.nType = request.nType;
			result.eidUserUID = request.eidUserUID;
			OnAnswerJoinGuild(connection, request.eidUserUID, false, request, result);
		}

		void OnGuildSkillInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_SKILL_INFO request = new SMESSAGE_REQUEST_GUILD_SKILL_INFO(frame);
			SMESSAGE_RESULT_GUILD_SKILL_INFO result = Blank<SMESSAGE_RESULT_GUILD_SKILL_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_INFO);
			Guild guild = data.guilds.Find(g => g.eid == request.eidGuild);
			if (guild != null)
			{
				UseAutoSkills(guild);
				result.nGuildLevel = guild.level;
				result.time_G_HP = SkillTime(guild, GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_HP);
				result.time_G_Atk = SkillTime(guild, GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_ATK);
				result.time_H_HP = SkillTime(guild, GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_HP);
				result.time_H_Atk = SkillTime(guild, GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_ATK);
				result.G_HPIsAuto = guild.skillAuto[(int)GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_HP];
				result.G_AtkIsAuto = guild.skillAuto[(int)GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_ATK];
				result.H_HPIsAuto = guild.skillAuto[(int)GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_HP];
				result.H_AtkIsAuto = guild.skillAuto[(int)GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_H_ATK];
			}
			AnswerTo(result, request, guild == null ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A master or sub-master uses an active guild skill of the guild's level (guildAttributes:
		/// its level above 0) for its use points; it lasts a day and cannot be used again before.
		/// </summary>
		void OnGuildSkillUse(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_SKILL_USE request = new SMESSAGE_REQUEST_GUILD_SKILL_USE(frame);
			SMESSAGE_RESULT_GUILD_SKILL_USE result = Blank<SMESSAGE_RESULT_GUILD_SKILL_USE>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_USE);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			int usePoint = guild == null ? 0 : SkillUsePoint(guild, request.nType);
			string refused = usePoint == 0 || own.guildClass < (int)GUILD_CLASS.OPERATE ? "not a master or sub-master, or no such skill at this guild level"
				: DateTime.Now < guild.skillUse[request.nType].AddDays(1) ? "still active"
				: guild.point < usePoint ? "not enough guild points" : null;
			result.nType = request.nType;
			result.nNowGuildPoint = guild == null ? 0 : guild.point;
			if (refused != null)
			{
				Console.WriteLine("[Game]     guild skill {0} refused: {1}", (GUILD_SKILL_TYPE)request.nType, refused);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			guild.point -= usePoint;
			guild.skillUse[request.nType] = DateTime.Now;
			result.nNowGuildPoint = guild.point;
			result.timeSkillUse = AccountRecords.Time(guild.skillUse[request.nType]);
			Console.WriteLine("[Game]     guild skill {0} used for {1} points: {2} left", (GUILD_SKILL_TYPE)request.nType, usePoint, guild.point);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The use points of an active skill (by GUILD_SKILL_TYPE) at the guild's level (guildAttributes);
		/// 0 when the skill is unknown or not open at that level.
		/// </summary>
		static int SkillUsePoint(Guild guild, int skill)
		{
			string[] names = { "guardianHP", "guardianAtk", "hunterHP", "hunterAtk" };
			JsonElement? row = GemTables.Find("guildAttributes", "level", guild.level);
			if (skill < 0 || skill >= names.Length || !row.HasValue || GemTables.Int(row.Value, names[skill] + "Level") <= 0)
				return 0;
			return GemTables.Int(row.Value, names[skill] + "UsePoint");
		}

		/// <summary>
		/// The skills on auto whose day is over are used again from the guild's points, when they
		/// suffice (before their times are sent).
		/// </summary>
		static void UseAutoSkills(Guild guild)
		{
			for (int skill = 0; skill < guild.skillAuto.Count; ++skill)
			{
				int usePoint = SkillUsePoint(guild, skill);
				if (guild.skillAuto[skill] != 0 && usePoint > 0 && DateTime.Now >= guild.skillUse[skill].AddDays(1) && guild.point >= usePoint)
				{
					guild.point -= usePoint;
					guild.skillUse[skill] = DateTime.Now;
					Console.WriteLine("[Game]     guild skill {0} used again (auto) for {1} points: {2} left", (GUILD_SKILL_TYPE)skill, usePoint, guild.point);
				}
			}
		}

		/// <summary>
		/// A master or sub-master puts an active skill (nType: GUILD_SKILL_TYPE) on auto (1) or off (0).
		/// </summary>
		void OnGuildSkillIsAuto(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int type = BitConverter.ToInt32(frame, GameRequestHead);
			int isAuto = BitConverter.ToInt32(frame, GameRequestHead + 4);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_SKILL_IS_AUTO);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			bool allowed = guild != null && own.guildClass >= (int)GUILD_CLASS.OPERATE && SkillUsePoint(guild, type) > 0 && (isAuto == 0 || isAuto == 1);
			if (allowed)
				guild.skillAuto[type] = isAuto;
			Console.WriteLine("[Game]     guild skill {0} auto {1}: {2}", (GUILD_SKILL_TYPE)type, isAuto, allowed ? "set" : "refused");
			AnswerTo(result, request, allowed ? 1 : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The master gives a member another class: at most MAX_SUBMASTER_COUNT sub-masters; making
		/// another member master hands the guild over (the old master becomes a member).
		/// </summary>
		void OnGuildClassChange(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_CLASS_CHANGE request = new SMESSAGE_REQUEST_GUILD_CLASS_CHANGE(frame);
			SMESSAGE_RESULT_GUILD_CLASS_CHANGE result = Blank<SMESSAGE_RESULT_GUILD_CLASS_CHANGE>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_CLASS_CHANGE);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			GuildMemberRecord member = guild == null ? null : guild.members.Find(m => m.eid == request.eidUserUID && m.guildClass != (int)GUILD_CLASS.REQUEST && m != own);
			int nResult = member == null || own.guildClass != (int)GUILD_CLASS.MASTER || !Enum.IsDefined(typeof(GUILD_CLASS), request.nClass) || request.nClass == (int)GUILD_CLASS.REQUEST ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA
				: request.nClass == (int)GUILD_CLASS.OPERATE && member.guildClass != request.nClass && guild.members.FindAll(m => m.guildClass == (int)GUILD_CLASS.OPERATE).Count >= Definition.MAX_SUBMASTER_COUNT ? (int)ERROR_REASON.ERROR_REASON_GUILD_OVER_SUBMASTER_COUNT : 1;
			if (nResult == 1)
			{
				member.guildClass = request.nClass;
				if (request.nClass == (int)GUILD_CLASS.MASTER)
					own.guildClass = (int)GUILD_CLASS.MEMBER;
				result.nClass = request.nClass;
			}
			Console.WriteLine("[Game]     class of {0} to {1}: {2}", member == null ? request.eidUserUID.ToString() : member.nickName, (GUILD_CLASS)request.nClass, nResult == 1 ? "changed" : "refused");
			AnswerTo(result, request, nResult);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A member's attendance, once a calendar day (GuildInfo.IsAttendCompleteToDay): the guild
		/// gets GUILD_ATTENDANCE_POINT points; the reply holds the attendance time.
		/// </summary>
		void OnGuildAttendance(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_ATTENDANCE request = new SMESSAGE_REQUEST_GUILD_ATTENDANCE(frame);
			SMESSAGE_RESULT_GUILD_ATTENDANCE result = Blank<SMESSAGE_RESULT_GUILD_ATTENDANCE>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_ATTENDANCE);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			bool allowed = guild != null && own.guildClass != (int)GUILD_CLASS.REQUEST && own.attendance.Date != DateTime.Now.Date;
			if (allowed)
			{
				own.attendance = DateTime.Now;
				guild.point += Definition.GUILD_ATTENDANCE_POINT;
				result.timeAttendance = AccountRecords.Time(own.attendance);
			}
			Console.WriteLine("[Game]     guild attendance {0}", allowed ? "of " + own.nickName + ": guild points " + guild.point : "refused");
			AnswerTo(result, request, allowed ? 1 : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The guild mails the account sent today and when that count was last reset.
		/// </summary>
		static void CountGuildMailsToday(GuildMemberRecord own)
		{
			if (own.mailDay.Date != DateTime.Now.Date)
			{
				own.mailCount = 0;
				own.mailDay = DateTime.Now;
			}
		}

		void OnGuildMailInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_MAIL_INFO request = new SMESSAGE_REQUEST_GUILD_MAIL_INFO(frame);
			SMESSAGE_RESULT_GUILD_MAIL_INFO result = Blank<SMESSAGE_RESULT_GUILD_MAIL_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_MAIL_INFO);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			if (guild != null)
			{
				CountGuildMailsToday(own);
				result.nGuildSendMailCnt = own.mailCount;
				result.timeGuildMailCntRefresh = AccountRecords.Time(own.mailDay);
			}
			AnswerTo(result, request, guild == null ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A master or sub-master mails every other member (into their mail boxes, which the stand-in
		/// does not hold): five a day.
		/// </summary>
		void OnGuildMailSend(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_MAIL_SEND request = new SMESSAGE_REQUEST_GUILD_MAIL_SEND(frame);
			SMESSAGE_RESULT_GUILD_MAIL_SEND result = Blank<SMESSAGE_RESULT_GUILD_MAIL_SEND>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_MAIL_SEND);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			if (guild != null)
				CountGuildMailsToday(own);
			if (guild == null || own.guildClass < (int)GUILD_CLASS.OPERATE || own.mailCount >= Definition.MAX_GUILD_MAIL_SEND_COUNT)
			{
				Console.WriteLine("[Game]     guild mail refused");
				result.nGuildSendMailCnt = own == null ? 0 : own.mailCount;
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			own.mailCount++;
			int receivers = guild.members.FindAll(m => m.guildClass != (int)GUILD_CLASS.REQUEST && m != own).Count;
			Console.WriteLine("[Game]     guild mail to {0} members of {1}: \"{2}\"; {3} sent today", receivers, guild.name, (request.strContentsText ?? string.Empty).TrimEnd('\0'), own.mailCount);
			result.nGuildSendMailCnt = own.mailCount;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A master or sub-master raises the guild from the level the client shows to the next row of
		/// guildAttributes, for that row's needPoint guild points.
		/// </summary>
		void OnGuildLevelUp(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_LEVELUP request = new SMESSAGE_REQUEST_GUILD_LEVELUP(frame);
			SMESSAGE_RESULT_GUILD_LEVELUP result = Blank<SMESSAGE_RESULT_GUILD_LEVELUP>(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_LEVELUP);
			GuildMemberRecord own;
			Guild guild = AccountGuild(out own);
			JsonElement? next = guild == null ? null : GemTables.Find("guildAttributes", "level", guild.level + 1);
			int needPoint = next.HasValue ? GemTables.Int(next.Value, "needPoint") : 0;
			result.nLevel = guild == null ? 0 : guild.level;
			result.nNowGuildPoint = guild == null ? 0 : guild.point;
			if (guild == null || own.guildClass < (int)GUILD_CLASS.OPERATE || request.nLevel != guild.level || !next.HasValue || guild.point < needPoint)
			{
				Console.WriteLine("[Game]     guild level up from {0} refused", request.nLevel);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			guild.level++;
			guild.point -= needPoint;
			result.nLevel = guild.level;
			result.nNowGuildPoint = guild.point;
			Console.WriteLine("[Game]     guild {0} reaches level {1} for {2} points: {3} left", guild.name, guild.level, needPoint, guild.point);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}
	}
}
