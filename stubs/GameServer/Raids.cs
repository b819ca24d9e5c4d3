// Stand-in for the game server: boss raids (the bosses the account opened and those its friends shared,
// opening one, their joiners, entering one for its keys, leaving it with the damage done, sharing it; the guild's
// bosses, called for guild points, and who hit them; leaving the own, a shared or a guild boss) and the party play stages, lobby and room.
// A friend's share and another player's fight on the account's boss are pushed to the account's game (the shares
// made before check-in with check-in; a play test acts as the other player).
// No other player's game is connected, so a random join finds no room, an invitation reaches nobody
// and a party room holds the player alone; the account's friends are listed as on line to be invited.
using System;
using System.Collections.Generic;
using System.IO;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	/// <summary>
	/// A guild member's hit on a guild boss (BOSS_RAID_HISTORY): the damage and the HP left after it.
	/// </summary>
	public class BossRaidAttack
	{
		public long eidBossRaid;
		public long eidAttacker;
		public int nDamagePoint;
		public int nNowHP;
	}

	public partial class ServerStandIn
	{
		/// <summary>
		/// BOSS_RAID_OPENED_LIST: the bosses of that raid type the account opened and, for a guild raid
		/// (type 1), those its guild called, with the account's guild boss tries left.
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
			GuildMemberRecord member;
			Guild guild = AccountGuild(out member);
			if (request.sBossRaidType == (short)BossRaidType.GUILD_BOSSRAID && guild != null)
			{
				result.m_lstBossRaidOpened.AddRange(guild.openedBossRaids);
				result.nGuildBossStamina = data.account.guildBossStamina;
			}
			Console.WriteLine("[Game]     boss raids opened (type {0}): {1}, boss raid keys {2}", request.sBossRaidType, result.m_lstBossRaidOpened.Count, data.account == null ? 0 : data.account.bossRaidStamina);
			AnswerTo(result, request, data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// BOSS_RAID_SHARED_LIST: the bosses of that raid type the account's friends opened and shared.
		/// </summary>
		void OnBossRaidSharedList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST request = new SMESSAGE_REQUEST_BOSS_RAID_SHARED_LIST(frame);
			SMESSAGE_RESULT_BOSS_RAID_SHARED_LIST result = Blank<SMESSAGE_RESULT_BOSS_RAID_SHARED_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARED_LIST);
			result.sBossRaidType = request.sBossRaidType;
			foreach (Friend friend in data.account == null ? new List<Friend>() : data.account.friends)
			{
				foreach (Data.CBossRaidOpenedInfo opened in friend.openedBossRaids.FindAll(b => b.bIsShared && b.sBossRaidType == request.sBossRaidType))
				{
					int at = 0;
					Data.CBossRaidSharedInfo shared = new Data.CBossRaidSharedInfo(new byte[BlankSize], ref at);
					shared.eidOpenUser = friend.eid;
					shared.eidBossRaid = opened.eidBossRaid;
					shared.stOpenTime = opened.stOpenTime;
					shared.stCloseTime = opened.stCloseTime;
					shared.nNowHP = opened.nNowHP;
					shared.sBossRaidType = opened.sBossRaidType;
					result.m_lstBossRaiShared.Add(shared);
				}
			}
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
		/// BOSS_RAID_JOIN: entering an opened boss takes its m_EnterStaminaCount keys; the opener
		/// (eidOpenUser) is the account or a friend who shared the boss, or for a guild boss (type 1)
		/// the account's guild, whose open boss takes guild boss tries instead. A boss neither opened
		/// nor shared, too few keys or an entry paid in crystals (no price is known):
		/// ERROR_REASON_INVALID_DATA, nothing paid.
		/// </summary>
		void OnBossRaidJoin(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_JOIN request = new SMESSAGE_REQUEST_BOSS_RAID_JOIN(frame);
			SMESSAGE_RESULT_BOSS_RAID_JOIN result = new SMESSAGE_RESULT_BOSS_RAID_JOIN();
			Account account = data.account;
			Data.CBossRaidInfo boss = data.settings.bossRaids.Find(b => b.m_UID == request.eidBossRaid);
			Data.CBossRaidOpenedInfo opened = account == null ? null : account.openedBossRaids.Find(b => b.eidBossRaid == request.eidBossRaid);
			Friend opener = account == null || request.eidOpenUser == account.accountKey ? null : account.friends.Find(f => f.eid == request.eidOpenUser);
			if (opener != null)
			{
				opened = opener.openedBossRaids.Find(b => b.bIsShared && b.eidBossRaid == request.eidBossRaid);
			}
			GuildMemberRecord member;
			Guild guild = AccountGuild(out member);
			bool guildBoss = request.sBossRaidType == (short)BossRaidType.GUILD_BOSSRAID;
			if (guildBoss)
			{
				opened = guild == null || guild.eid != request.eidOpenUser ? null : guild.openedBossRaids.Find(b => b.eidBossRaid == request.eidBossRaid && b.nState == 1);
			}
			int nResult = 1;
			if (boss == null || opened == null || request.nEnterUseCrystal != 0 || (guildBoss ? account.guildBossStamina : account.bossRaidStamina) < boss.m_EnterStaminaCount)
			{
				nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			}
			else
			{
				if (guildBoss)
					account.guildBossStamina -= boss.m_EnterStaminaCount;
				else
					account.bossRaidStamina -= boss.m_EnterStaminaCount;
				joinedOpenUser = request.eidOpenUser;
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
		/// BOSS_RAID_UNJOIN (sent by the raid's result screen): the boss joined (the account's own, a
		/// friend's shared one or the guild's, found as BOSS_RAID_JOIN finds it) loses the damage
		/// done, down to 0, where it is over (BOSS_RAID_STATE_CLOSE, 3). A boss not found:
		/// ERROR_REASON_INVALID_DATA, nothing changed.
		/// </summary>
		void OnBossRaidUnjoin(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_UNJOIN request = new SMESSAGE_REQUEST_BOSS_RAID_UNJOIN(frame);
			SMESSAGE_RESULT_BOSS_RAID_UNJOIN result = Blank<SMESSAGE_RESULT_BOSS_RAID_UNJOIN>(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_UNJOIN);
			Data.CBossRaidOpenedInfo opened = JoinedBossRaid(request.eidOpenUser, request.eidBossRaid, request.sBossRaidType);
			if (opened != null)
			{
				Damage(opened, request.nDamagedBossHP, result);
			}
			Console.WriteLine("[Game]     boss raid {0} of {1} left: damage {2}, HP {3}", request.eidBossRaid, request.eidOpenUser, result.nDamagePoint, result.nNowBossHP);
			AnswerTo(result, request, opened == null ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			result.eidOpenUser = request.eidOpenUser;
			result.eidBossRaid = request.eidBossRaid;
			result.sBossRaidType = request.sBossRaidType;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The boss loses the damage done, down to 0, where it is over (BOSS_RAID_STATE_CLOSE, 3).
		/// </summary>
		static void Damage(Data.CBossRaidOpenedInfo opened, int damage, SMESSAGE_RESULT_BOSS_RAID_UNJOIN result)
		{
			result.nDamagePoint = Math.Min(damage, opened.nNowHP);
			opened.nNowHP -= result.nDamagePoint;
			result.nIsComplete = opened.nNowHP == 0 ? 1 : 0;
			if (opened.nNowHP == 0)
			{
				opened.nState = 3;
			}
			result.nNowBossHP = opened.nNowHP;
		}

		/// <summary>
		/// The opened boss a player joins: the account's own (eidOpenUser the account), a friend's
		/// shared one, or for a guild boss the account's guild's; null when there is none.
		/// </summary>
		Data.CBossRaidOpenedInfo JoinedBossRaid(long eidOpenUser, long eidBossRaid, short type)
		{
			Account account = data.account;
			if (account == null)
				return null;
			if (type == (short)BossRaidType.GUILD_BOSSRAID)
			{
				GuildMemberRecord member;
				Guild guild = AccountGuild(out member);
				return guild == null || guild.eid != eidOpenUser ? null : guild.openedBossRaids.Find(b => b.eidBossRaid == eidBossRaid);
			}
			if (eidOpenUser == account.accountKey)
				return account.openedBossRaids.Find(b => b.eidBossRaid == eidBossRaid);
			Friend opener = account.friends.Find(f => f.eid == eidOpenUser);
			return opener == null ? null : opener.openedBossRaids.Find(b => b.bIsShared && b.eidBossRaid == eidBossRaid);
		}

		/// <summary>
		/// BOSS_RAID_OPEN: the account opens a boss of the boss raid list (settings.bossRaids, not a
		/// guild boss) with full HP for m_AppearTime minutes. A boss not in the list, a guild boss, or
		/// one the account has open already: ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnBossRaidOpen(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_OPEN request = new SMESSAGE_REQUEST_BOSS_RAID_OPEN(frame);
			SMESSAGE_RESULT_BOSS_RAID_OPEN result = Blank<SMESSAGE_RESULT_BOSS_RAID_OPEN>(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_OPEN);
			Account account = data.account;
			Data.CBossRaidInfo boss = data.settings.bossRaids.Find(b => b.m_UID == request.eidBossRaid);
			DateTime now = DateTime.Now;
			if (account == null || boss == null || boss.m_IsClass == (int)BossRaidType.GUILD_BOSSRAID || account.openedBossRaids.Exists(b => b.eidBossRaid == boss.m_UID && b.nState != 3))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			Data.CBossRaidOpenedInfo opened = new Data.CBossRaidOpenedInfo { eidBossRaid = boss.m_UID, stOpenTime = AccountRecords.Time(now),
				stCloseTime = AccountRecords.Time(now.AddMinutes(boss.m_AppearTime)), nNowHP = boss.m_BossHP, sBossRaidType = (short)BossRaidType.BossRaid, nState = 1 };
			account.openedBossRaids.RemoveAll(b => b.eidBossRaid == boss.m_UID);
			account.openedBossRaids.Add(opened);
			result.eidBossRaid = opened.eidBossRaid;
			result.stOpenTime = opened.stOpenTime;
			result.stCloseTime = opened.stCloseTime;
			result.sBossRaidType = opened.sBossRaidType;
			Console.WriteLine("[Game]     boss raid {0} opened until {1:HH:mm}", boss.m_UID, now.AddMinutes(boss.m_AppearTime));
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The opener of the boss the account last joined (BOSS_RAID_JOIN): the account or a friend.
		/// </summary>
		long joinedOpenUser;

		/// <summary>
		/// BOSS_RAID_SHARE (from the raid's result screen): the boss the account joined, its own or a
		/// friend's, is shared with its friends: each other friend's shared list holds it. The result
		/// class only reads, so its fields (opener, boss, HP, type) follow the result head.
		/// </summary>
		void OnBossRaidShare(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_SHARE request = new SMESSAGE_REQUEST_BOSS_RAID_SHARE(frame);
			Data.CBossRaidOpenedInfo opened = JoinedBossRaid(joinedOpenUser, request.eidBossRaid, (short)BossRaidType.BossRaid);
			List<Friend> friends = opened == null ? new List<Friend>() : data.account.friends.FindAll(f => f.eid != joinedOpenUser);
			SMESSAGE_RESULT result = new SMESSAGE_RESULT(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARE);
			AnswerTo(result, request, opened == null ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			if (opened != null)
			{
				opened.bIsShared = true;
				foreach (Friend friend in friends)
				{
					friend.sharedBossRaids.Remove(opened);
					friend.sharedBossRaids.Add(opened);
				}
			}
			Console.WriteLine("[Game]     boss raid {0} of {1} shared: {2}, with {3} friends", request.eidBossRaid, joinedOpenUser, opened != null, friends.Count);
			connection.Send(BossRaidShareFrame(result, joinedOpenUser, request.eidBossRaid, opened));
		}

		static byte[] BossRaidShareFrame(SMESSAGE_RESULT result, long eidOpenUser, long eidBossRaid, Data.CBossRaidOpenedInfo opened)
		{
			MemoryStream fields = new MemoryStream();
			MsgStruct.AddMemoryStream(fields, BitConverter.GetBytes(eidOpenUser));
			MsgStruct.AddMemoryStream(fields, BitConverter.GetBytes(eidBossRaid));
			MsgStruct.AddMemoryStream(fields, Int32Bytes(opened == null ? 0 : opened.nNowHP));
			MsgStruct.AddMemoryStream(fields, BitConverter.GetBytes(opened == null ? (short)0 : opened.sBossRaidType));
			return Frame(result.ToByte(), fields.ToArray());
		}

		/// <summary>
		/// The account's game (set at check-in): other players' acts on the account's raids reach it with
		/// no request waiting. No other player's game connects here, so a friend's share made before
		/// check-in is sent with check-in, and a play test acts as the other player through
		/// FriendSharesBossRaid and PlayerFightsBossRaid.
		/// </summary>
		Connection gameConnection;

		/// <summary>
		/// A friend shares a boss he opened: it is in his shared bosses (BOSS_RAID_SHARED_LIST) and the
		/// account's game gets RESULT_BOSS_RAID_SHARE with him as the opener.
		/// </summary>
		public void FriendSharesBossRaid(Friend friend, Data.CBossRaidOpenedInfo opened)
		{
			lock (gate)
			{
				opened.bIsShared = true;
				if (!friend.openedBossRaids.Contains(opened))
				{
					friend.openedBossRaids.Add(opened);
				}
				SendFriendShare(gameConnection, friend, opened);
			}
		}

		void SendFriendShare(Connection connection, Friend friend, Data.CBossRaidOpenedInfo opened)
		{
			SMESSAGE_RESULT result = new SMESSAGE_RESULT(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_SHARE);
			result.nResult = 1;
			Console.WriteLine("[Game]     {0} shares boss raid {1} (HP {2})", friend.nickName, opened.eidBossRaid, opened.nNowHP);
			connection.Send(BossRaidShareFrame(result, friend.eid, opened.eidBossRaid, opened));
		}

		/// <summary>
		/// Another player (eidFighter) fights the account's own open boss and leaves it with the damage
		/// done, as BOSS_RAID_UNJOIN does; the account's game gets RESULT_BOSS_RAID_UNJOIN with the
		/// fighter as the message's account (SMESSAGE_USER writes ServerMessage.M_idAccount there, the
		/// account's own, so the fighter's id takes its place after the 6-byte head).
		/// </summary>
		public void PlayerFightsBossRaid(long eidFighter, Data.CBossRaidOpenedInfo opened, int damage)
		{
			lock (gate)
			{
				SMESSAGE_RESULT_BOSS_RAID_UNJOIN result = Blank<SMESSAGE_RESULT_BOSS_RAID_UNJOIN>(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_UNJOIN);
				Damage(opened, damage, result);
				result.nResult = 1;
				result.eidOpenUser = data.account.accountKey;
				result.eidBossRaid = opened.eidBossRaid;
				result.sBossRaidType = opened.sBossRaidType;
				byte[] frame = result.ToByte();
				Array.Copy(BitConverter.GetBytes(eidFighter), 0, frame, 6, 8);
				Console.WriteLine("[Game]     player {0} fights boss raid {1}: damage {2}, HP {3}", eidFighter, opened.eidBossRaid, result.nDamagePoint, result.nNowBossHP);
				gameConnection.Send(frame);
			}
		}

		/// <summary>
		/// GUILD_BOSS_CALL: the guild's master or sub-master calls a guild boss (m_IsClass 1) for its
		/// m_NeedGuildPoint guild points; it is open for m_AppearTime minutes with full HP. Another guild,
		/// a member of lower class, a boss already open or too few points: ERROR_REASON_INVALID_DATA,
		/// nothing paid.
		/// </summary>
		void OnGuildBossCall(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_BOSS_CALL request = new SMESSAGE_REQUEST_GUILD_BOSS_CALL(frame);
			SMESSAGE_RESULT_GUILD_BOSS_CALL result = new SMESSAGE_RESULT_GUILD_BOSS_CALL();
			GuildMemberRecord member;
			Guild guild = AccountGuild(out member);
			Data.CBossRaidInfo boss = data.settings.bossRaids.Find(b => b.m_UID == request.eidBossRaid && b.m_IsClass == (int)BossRaidType.GUILD_BOSSRAID);
			Data.CBossRaidOpenedInfo opened = guild == null ? null : guild.openedBossRaids.Find(b => b.eidBossRaid == request.eidBossRaid);
			bool called = guild != null && guild.eid == request.eidGuild && boss != null && member.guildClass >= (int)GUILD_CLASS.OPERATE
				&& (opened == null || opened.nState != 1) && guild.point >= boss.m_NeedGuildPoint;
			if (called)
			{
				guild.point -= boss.m_NeedGuildPoint;
				guild.openedBossRaids.Remove(opened);
				guild.bossRaidAttacks.RemoveAll(a => a.eidBossRaid == boss.m_UID);
				DateTime now = DateTime.Now;
				guild.openedBossRaids.Add(new Data.CBossRaidOpenedInfo { eidBossRaid = boss.m_UID, stOpenTime = AccountRecords.Time(now),
					stCloseTime = AccountRecords.Time(now.AddMinutes(boss.m_AppearTime)), nNowHP = boss.m_BossHP, sBossRaidType = (short)BossRaidType.GUILD_BOSSRAID, nState = 1 });
			}
			Console.WriteLine("[Game]     guild boss {0} called: {1}, guild points {2}", request.eidBossRaid, called ? "yes" : "refused", guild == null ? 0 : guild.point);
			AnswerTo(result, request, called ? (int)RESULT_CALL_GUILD_BOSS.RESULT_CALL_GUILD_BOSS_SUCCESS : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// BOSS_RAID_HISTORY: who hit the guild's boss (type 1) and how hard, in the order of the hits.
		/// The server keeps no fights of the account's own bosses, so those have none.
		/// </summary>
		void OnBossRaidHistory(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BOSS_RAID_HISTORY request = new SMESSAGE_REQUEST_BOSS_RAID_HISTORY(frame);
			SMESSAGE_RESULT_BOSS_RAID_HISTORY_HEAD result = Blank<SMESSAGE_RESULT_BOSS_RAID_HISTORY_HEAD>(Definition.Protocol.CGNETMESSAGE_RESULT_BOSS_RAID_HISTORY);
			result.sBossRaidType = request.sBossRaidType;
			GuildMemberRecord member;
			Guild guild = AccountGuild(out member);
			foreach (BossRaidAttack attack in guild == null || request.sBossRaidType != (short)BossRaidType.GUILD_BOSSRAID ? new List<BossRaidAttack>() : guild.bossRaidAttacks.FindAll(a => a.eidBossRaid == request.eidBossRaid))
			{
				int at = 0;
				BOSS_RAID_HISTORY row = new BOSS_RAID_HISTORY(new byte[BlankSize], ref at);
				row.eidAttacker = attack.eidAttacker;
				row.nDamagePoint = attack.nDamagePoint;
				row.nNowHP = attack.nNowHP;
				row.isComplete = attack.nNowHP == 0 ? 1 : 0;
				result.bossRaidHistory.Add(row);
			}
			Console.WriteLine("[Game]     boss raid {0} history (type {1}): {2} hits", request.eidBossRaid, request.sBossRaidType, result.bossRaidHistory.Count);
			AnswerTo(result, request, data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// NET_ENTER_LOBBY (SMESSAGE_NET_REQUEST and i32 state): the player is in the party lobby, with
		/// the room the player is in (roomeid, 0 for none: the u32 SMESSAGE_RESULT_NET_ENTER_LOBBY reads after nResult).
		/// </summary>
		void OnNetEnterLobby(Connection connection, byte[] frame)
		{
			SMESSAGE_NET_RESULT result = new SMESSAGE_NET_RESULT(Definition.Protocol.CGNETMESSAGE_RESULT_NET_ENTER_LOBBY);
			result.nResult = data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1;
			Console.WriteLine("[Game]     party lobby entered (state {0}), room {1}", BitConverter.ToInt32(frame, 26), roomEid);
			connection.Send(Frame(result.ToByte(), BitConverter.GetBytes(roomEid)));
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

		/// <summary>
		/// The party room the player is in (roomEid 0: none). No other player is on line, so the player
		/// is its only member and its master.
		/// </summary>
		uint roomCid, roomEid, lastRoomEid;
		ushort roomOpen;

		/// <summary>
		/// NET_CREATE_ROOM (u32 cid, i32 maxuser after the NET head; no reply waits): a room of that
		/// party stage, open, with the player as master; the member's NOTIFY_NET_USER_INFO and the
		/// room's NOTIFY_NET_ROOM_INFO follow. A stage the settings lack: no room.
		/// </summary>
		void OnNetCreateRoom(Connection connection, byte[] frame)
		{
			uint cid = BitConverter.ToUInt32(frame, 26);
			if (data.account == null || !data.settings.stageRaids.Exists(stage => stage.m_CID == cid))
			{
				Console.WriteLine("[Game]     party room for stage {0} refused", cid);
				return;
			}
			roomCid = cid;
			roomEid = ++lastRoomEid;
			roomOpen = 1;
			roomInvitations.Clear();
			Console.WriteLine("[Game]     party room {0} created for stage {1} (at most {2}), master {3}", roomEid, cid, BitConverter.ToInt32(frame, 30), data.account.nickName);
			SendNetUserInfo(connection);
			SendRoomInfo(connection);
		}

		/// <summary>
		/// NET_USER_INFO_SERVER: the player's party record again (after a guardian change).
		/// </summary>
		void OnNetUserInfoServer(Connection connection, byte[] frame)
		{
			if (data.account != null)
			{
				SendNetUserInfo(connection);
			}
		}

		/// <summary>
		/// NET_STATUS (u16 command, u64 uid): open or close the room (ROOM_COMMAND_OPEN, _CLOSE), then
		/// the room again. Ready, kick and start need other members, whom the room never has.
		/// </summary>
		void OnNetStatus(Connection connection, byte[] frame)
		{
			ROOM_COMMAND command = (ROOM_COMMAND)BitConverter.ToUInt16(frame, 26);
			Console.WriteLine("[Game]     party room {0}: {1}", roomEid, command);
			if (roomEid == 0 || (command != ROOM_COMMAND.ROOM_COMMAND_OPEN && command != ROOM_COMMAND.ROOM_COMMAND_CLOSE))
			{
				return;
			}
			roomOpen = (ushort)(command == ROOM_COMMAND.ROOM_COMMAND_OPEN ? 1 : 0);
			SendRoomInfo(connection);
		}

		/// <summary>
		/// NET_ENTER_RANDOM_ROOM (u32 cid, i32 maxuser; no reply waits): an open room of that stage
		/// that another player made. No other player is on line, so there is none: RESULT_ERROR for
		/// the request, which the client shows; the player stays in the lobby.
		/// </summary>
		void OnNetEnterRandomRoom(Connection connection, byte[] frame)
		{
			Console.WriteLine("[Game]     party room of stage {0} to join: none", BitConverter.ToUInt32(frame, 26));
			SMESSAGE_RESULT_ERROR result = new SMESSAGE_RESULT_ERROR();
			result.nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			result.wMsgDetail = (ushort)Definition.Protocol.CGNETMESSAGE_REQUEST_NET_ENTER_RANDOM_ROOM;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// FRIEND_CONNECT_CHK: the friends on line, to invite to the room (answered under 0x12ED, i32
		/// count and the ids): the account's friends.
		/// </summary>
		void OnFriendConnectChk(Connection connection, byte[] frame)
		{
			SMESSAGE_RESULT result = new SMESSAGE_RESULT(Definition.Protocol.CGNETMESSAGE_RESULT_FRIEND_CONNECT_CHK);
			AnswerTo(result, new SMESSAGE_REQUEST(frame), data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			MemoryStream ids = new MemoryStream();
			int count = data.account == null ? 0 : data.account.friends.Count;
			MsgStruct.AddMemoryStream(ids, Int32Bytes(count));
			for (int i = 0; i < count; i++)
			{
				MsgStruct.AddMemoryStream(ids, BitConverter.GetBytes(data.account.friends[i].eid));
			}
			connection.Send(Frame(result.ToByte(), ids.ToArray()));
		}

		/// <summary>
		/// The friends invited to the room the player is in (FRIEND_ROOM_INVITATION).
		/// </summary>
		public readonly List<long> roomInvitations = new List<long>();

		/// <summary>
		/// FRIEND_ROOM_INVITATION (u32 room cid, u32 room eid, i32 count and the friends' ids; no reply
		/// waits): each friend's game would get NOTIFY_FRIEND_ROOM_INVITATION; no friend's game is
		/// connected here, so the invitations stop at the server and nobody joins.
		/// </summary>
		void OnFriendRoomInvitation(Connection connection, byte[] frame)
		{
			int position = new SMESSAGE_REQUEST(frame).ToByte().Length;
			uint eid = BitConverter.ToUInt32(frame, position + 4);
			for (int i = 0; eid == roomEid && i < BitConverter.ToInt32(frame, position + 8); i++)
			{
				roomInvitations.Add(BitConverter.ToInt64(frame, position + 12 + 8 * i));
			}
			Console.WriteLine("[Game]     party room {0}: friends invited {1}", eid, string.Join(", ", roomInvitations));
		}

		void OnNetExitRoom(Connection connection, byte[] frame)
		{
			SMESSAGE_NET_RESULT result = new SMESSAGE_NET_RESULT(Definition.Protocol.CGNETMESSAGE_RESULT_NET_EXIT_ROOM);
			result.nResult = roomEid == 0 ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1;
			Console.WriteLine("[Game]     party room {0} left", roomEid);
			roomEid = 0;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// NOTIFY_NET_USER_INFO (SMESSAGE_USER and CNetUserInfo): the start hero and the attacking guardians.
		/// </summary>
		void SendNetUserInfo(Connection connection)
		{
			Account account = data.account;
			Character hero = account.FindCharacter(account.startCharType);
			CNetUserInfo user = new CNetUserInfo { uid = account.accountKey, strNickName = account.nickName, strCountryCode = string.Empty };
			user.character.eid = hero.eid;
			user.character.nClassType = hero.classType;
			user.character.nLev = hero.level;
			for (int i = 0; i < hero.skillGrade.Count && i < user.character.byteSkillGrade.Length; i++)
			{
				user.character.byteSkillGrade[i] = (byte)hero.skillGrade[i];
			}
			foreach (Guardian guardian in account.guardians.FindAll(g => g.mainAttacker == 1 || g.subAttacker == 1))
			{
				user.guardians.Add(AccountRecords.GuardianRecord(guardian));
			}
			connection.Send(Frame(new SMESSAGE_USER(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_USER_INFO).ToByte(), user.ToByte()));
		}

		/// <summary>
		/// NOTIFY_NET_ROOM_INFO (SMESSAGE_USER and the CRoom fields): status 0, not started; the player
		/// alone, as ROOM_USER_STATUS.MASTER.
		/// </summary>
		void SendRoomInfo(Connection connection)
		{
			MemoryStream room = new MemoryStream();
			MsgStruct.AddMemoryStream(room, BitConverter.GetBytes(roomCid));
			MsgStruct.AddMemoryStream(room, BitConverter.GetBytes(roomEid));
			MsgStruct.AddMemoryStream(room, Int32Bytes(0));
			MsgStruct.AddMemoryStream(room, BitConverter.GetBytes(roomOpen));
			MsgStruct.AddMemoryStream(room, BitConverter.GetBytes((ushort)0));
			MsgStruct.AddMemoryStream(room, new Time_t { time = DateTime.UtcNow }.ToByte());
			MsgStruct.AddMemoryStream(room, BitConverter.GetBytes((ulong)data.account.accountKey));
			MsgStruct.AddMemoryStream(room, Int32Bytes(1));
			MsgStruct.AddMemoryStream(room, BitConverter.GetBytes((ulong)data.account.accountKey));
			MsgStruct.AddMemoryStream(room, BitConverter.GetBytes((ushort)ROOM_USER_STATUS.MASTER));
			connection.Send(Frame(new SMESSAGE_USER(Definition.Protocol.CGNETMESSAGE_NOTIFY_NET_ROOM_INFO).ToByte(), room.ToArray()));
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
