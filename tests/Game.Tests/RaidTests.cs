using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Client;
using Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rules under the boss raid and party play jobs: a boss raid's guardian waves start by the
	// boss's HP percent (BossRaidWarManager.QueueingBossRaidNormalGuardian); a party's level spread
	// sets the stage boss's level (StageRaidManager.GetScalingLevel in the battle,
	// PartyPlayManager.GetSelectStageBossLev in the room); only the master's start button waits for
	// every member to be ready (PartyPlayRoomUI.IsBtnActive); today's party reward counts go back to
	// 0 at the reset time (PartyPlayManager.RewardCountResetTimeCheck); a raid deck holds a guardian
	// once (MyGuardianList.ChangeRaideDeck); raid keys come back one at a time
	// (BossRaidInfo.BeginTimerBossRaidRestore); the friend picker ticks up to its cap
	// (SelectFriend.AddFriendInfo); the room commands keep clear of the load's and start's wire values;
	// a guild boss row's button follows the boss's state and the member's class (ShareBossItem.InitRaidBoss).
	public class RaidTests : IDisposable
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		readonly GameObject holder;
		readonly GHGlobal global;

		public RaidTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			holder = new GameObject("Holder");
			holder.SetActive(false);
			global = holder.AddComponent<GHGlobal>();
			global.userInfo = new UserInfo();
			global.userInfo.userUID = 100;
			global.userInfoEXT = new UserInfoEXT();
			global.userInfoEXT.Data = new DATA_ACCOUNT_INFO_EXT();
			GHGlobal.instance = global;
			PartyPlayManager.instance.UserInfoList.Clear();
			PartyPlayManager.instance.RoomInfo = null;
		}

		public void Dispose()
		{
			PartyPlayManager.instance.UserInfoList.Clear();
			PartyPlayManager.instance.RoomInfo = null;
			GHGlobal.RaidGuardian = null;
			GHGlobal.instance = null;
			UnityEngine.Object.DestroyImmediate(holder);
		}

		void Party(params int[] levels)
		{
			for (int i = 0; i < levels.Length; i++)
			{
				CNetUserInfo member = new CNetUserInfo();
				member.uid = 100 + i;
				member.character.nLev = levels[i];
				PartyPlayManager.instance.UserInfoList.Add(member);
			}
		}

		static CRoomUser RoomUser(ulong uid, ROOM_USER_STATUS status)
		{
			MemoryStream bytes = new MemoryStream();
			bytes.Write(BitConverter.GetBytes(uid), 0, 8);
			bytes.Write(BitConverter.GetBytes((ushort)status), 0, 2);
			CRoomUser user = new CRoomUser();
			int position = 0;
			user.ByteToClass(bytes.ToArray(), ref position);
			return user;
		}

		// A wave waits while the boss's HP is above its percent and starts at or below it.
		[Theory]
		[InlineData(40, 5000f, true)]
		[InlineData(40, 4001f, true)]
		[InlineData(40, 4000f, false)]
		[InlineData(100, 10000f, false)]
		public void BossRaidWaveStartsAtItsHpPercent(int regenPercent, float hitPoint, bool stillWaiting)
		{
			BossRaidWarManager war = holder.AddComponent<BossRaidWarManager>();
			RaidBossFSM boss = holder.AddComponent<RaidBossFSM>();
			boss.SetHpMax(10000f);
			boss.HitPoint = hitPoint;
			typeof(BossRaidWarManager).GetField("boss", Private).SetValue(war, boss);
			CBossRaidMonsterInfo wave = new CBossRaidMonsterInfo(800001, 10, 0, regenPercent, 2);

			IEnumerator queue = (IEnumerator)typeof(BossRaidWarManager).GetMethod("QueueingBossRaidNormalGuardian", Private).Invoke(war, new object[] { wave });

			Assert.Equal(stillWaiting, queue.MoveNext());
		}

		// The battle's boss level from the party's levels: a spread up to 2 gives the highest +5,
		// up to 6 the highest, more the lowest; 1..55. Levels above 50 never lower the lowest (50),
		// and an empty party counts as a spread of -49 (1 + 5).
		[Theory]
		[InlineData(new[] { 5, 6, 7 }, 12)]
		[InlineData(new[] { 10, 13 }, 13)]
		[InlineData(new[] { 10, 16 }, 16)]
		[InlineData(new[] { 10, 17 }, 10)]
		[InlineData(new[] { 50, 52 }, 55)]
		[InlineData(new[] { 52, 60 }, 50)]
		[InlineData(new int[0], 6)]
		public void StageRaidScalesTheBossToThePartysLevels(int[] levels, int expected)
		{
			Party(levels);
			StageRaidManager raid = holder.AddComponent<StageRaidManager>();

			Assert.Equal(expected, (int)typeof(StageRaidManager).GetMethod("GetScalingLevel", Private).Invoke(raid, null));
		}

		// The room's boss level shown before the start: spread 0..2 gives the highest +5, 3..5 the
		// highest, more the lowest; room members not in the user list are left out.
		[Theory]
		[InlineData(new[] { 10, 12 }, 17)]
		[InlineData(new[] { 10, 14 }, 14)]
		[InlineData(new[] { 10, 16 }, 10)]
		[InlineData(new[] { 10, 20 }, 10)]
		public void RoomShowsTheBossLevelOfItsMembers(int[] levels, int expected)
		{
			Party(levels);
			CRoom room = new CRoom { master = 100, users = new List<CRoomUser>() };
			for (int i = 0; i < levels.Length; i++)
				room.users.Add(RoomUser((ulong)(100 + i), ROOM_USER_STATUS.READY));
			room.users.Add(RoomUser(999, ROOM_USER_STATUS.READY));
			PartyPlayManager.instance.RoomInfo = room;

			Assert.Equal(expected, PartyPlayManager.instance.GetSelectStageBossLev());
		}

		// The master's start button: not alone, and every other member ready; a member's button
		// is always usable.
		[Theory]
		[InlineData(100, new[] { ROOM_USER_STATUS.NONE }, false)]
		[InlineData(100, new[] { ROOM_USER_STATUS.NONE, ROOM_USER_STATUS.READY }, true)]
		[InlineData(100, new[] { ROOM_USER_STATUS.NONE, ROOM_USER_STATUS.READY, ROOM_USER_STATUS.NONE }, false)]
		[InlineData(101, new[] { ROOM_USER_STATUS.NONE, ROOM_USER_STATUS.NONE }, true)]
		public void OnlyTheMasterWaitsForEveryoneReady(ulong master, ROOM_USER_STATUS[] statuses, bool usable)
		{
			CRoom room = new CRoom { master = master, users = new List<CRoomUser>() };
			for (int i = 0; i < statuses.Length; i++)
				room.users.Add(RoomUser((ulong)(100 + i), statuses[i]));
			PartyPlayManager.instance.RoomInfo = room;

			Assert.Equal(usable, (bool)typeof(PartyPlayRoomUI).GetMethod("IsBtnActive", Private).Invoke(null, null));
		}

		// Today's hunting and participation reward counts go back to 0 once the reset time has
		// passed (and the screen is told); before it they stay.
		[Theory]
		[InlineData(-1, true)]
		[InlineData(1, false)]
		public void PartyRewardCountsResetAtTheResetTime(int hoursToReset, bool reset)
		{
			global.userInfoEXT.Data.HuntingRewardCount = 3;
			global.userInfoEXT.Data.ParticipationRewardCount = 5;
			typeof(PartyPlayManager).GetField("_RewardCountResetTime", Private).SetValue(PartyPlayManager.instance, new GHTime(GHGlobal.GetCurrentRealDateTime().AddHours(hoursToReset)));
			bool refreshed = false;

			Assert.Equal(reset, PartyPlayManager.instance.RewardCountResetTimeCheck(() => refreshed = true));

			Assert.Equal(reset, refreshed);
			Assert.Equal(reset ? 0 : 3, global.userInfoEXT.Data.HuntingRewardCount);
			Assert.Equal(reset ? 0 : 5, global.userInfoEXT.Data.ParticipationRewardCount);
		}

		// The boss raid keys (5 at most): the screen counts down from the last refresh to the next
		// key, one every RESTORE_BOSS_RAID_STAMINA_MIN minutes (the shown time keeps its last 59 s);
		// a key that is due is added and the refresh time advances by one period, so the time past it
		// is carried over; 5 keys show "Full".
		[Theory]
		[InlineData(3, 10, 3, "59:49")]
		[InlineData(3, 59 * 60 + 5, 4, null)]
		[InlineData(4, 59 * 60 + 5, 5, null)]
		[InlineData(5, 0, 5, "_TimeInBossRaidStaminaFull")]
		public void BossRaidKeysComeBackOneAtATime(int keys, int secondsSinceRefresh, int keysAfter, string label)
		{
			global.userInfo.nBRStamina = keys;
			global.userInfo.SetBRLastRefreshStaminaTime(new DateTime(GHGlobal.GetCurrentRealTimeTicks()).AddSeconds(0.5 - secondsSinceRefresh));
			BossRaidInfo screen = holder.AddComponent<BossRaidInfo>();
			UILabel time = holder.AddComponent<UILabel>();
			typeof(BossRaidInfo).GetField("keyChargeTime", Private).SetValue(screen, time);
			IEnumerator countdown = (IEnumerator)typeof(BossRaidInfo).GetMethod("BeginTimerBossRaidRestore", Private, new[] { typeof(UserInfo) }).Invoke(screen, new object[] { global.userInfo });

			countdown.MoveNext();

			Assert.Equal(keysAfter, global.userInfo.nBRStamina);
			if (keysAfter > keys)
				Assert.InRange((new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - global.userInfo.GetBRLastRefreshStaminaTime()).TotalSeconds, secondsSinceRefresh - Definition.RESTORE_BOSS_RAID_STAMINA_MIN * 60 - 1, secondsSinceRefresh - Definition.RESTORE_BOSS_RAID_STAMINA_MIN * 60 + 1);
			if (label != null)
				Assert.Equal(label, time.text);
		}

		// A guardian put in a slot of the raid deck leaves the slot it had, so it is never in two;
		// the deck's other guardians stay.
		[Theory]
		[InlineData(0, 0)]
		[InlineData(3, 0)]
		[InlineData(0, 7)]
		public void RaidDeckSlotTakesTheGuardianFromItsOldSlot(int oldSlot, int newSlot)
		{
			GHGlobal.RaidGuardian = new RaidGuardianInfo();
			RadeGuardianDeck deck = GHGlobal.RaidGuardian.deck[GHGlobal.RaidGuardian.CurrentSelectIndex];
			deck.guardians[oldSlot].eid = 301;
			deck.guardians[5].eid = 302;
			MyGuardianList list = holder.AddComponent<MyGuardianList>();

			typeof(MyGuardianList).GetMethod("ChangeRaideDeck", Private).Invoke(list, new object[] { 301L, MyGuardianList.ListType.RaidDeck1 + newSlot });

			Assert.Equal(301, deck.guardians[newSlot].eid);
			Assert.Single(deck.guardians, g => g.eid == 301);
			Assert.Equal(302, deck.guardians[5].eid);
		}

		// Ticking a friend in the friend picker: -1 is no cap (the party invite), a cap refuses
		// the friend past it (the mail's 5), and a radio picker swaps its one friend.
		[Theory]
		[InlineData(-1, false, 3, true, 4)]
		[InlineData(5, false, 4, true, 5)]
		[InlineData(5, false, 5, false, 5)]
		[InlineData(1, true, 1, true, 1)]
		public void FriendPickerTicksUpToItsCap(int max, bool radio, int ticked, bool added, int count)
		{
			SelectFriend picker = holder.AddComponent<SelectFriend>();
			List<FriendInfo> chosen = new List<FriendInfo>();
			for (int i = 0; i < ticked; i++)
				chosen.Add(new FriendInfo { friendUID = 9000 + i });
			typeof(SelectFriend).GetField("selectFriendInfo", Private).SetValue(picker, chosen);
			typeof(SelectFriend).GetField("m_MaxAddFriend", Private).SetValue(picker, max);
			typeof(SelectFriend).GetField("m_UseRadioButtonRoot", Private).SetValue(picker, radio);
			FriendInfo aria = new FriendInfo { friendUID = 9100 };

			Assert.Equal(added, picker.AddFriendInfo(aria));
			Assert.Equal(count, chosen.Count);
			Assert.Equal(added, chosen.Contains(aria));
		}

		// A guild boss row: a boss not called yet (NONE) offers the call to the master and the
		// sub-master only, an open one can be fought (and is sorted first), one being settled or
		// closed shows its result (the clear history) until it can be called again.
		[Theory]
		[InlineData(0, GUILD_CLASS.MASTER, "MessageGuildRaidOpen", true, false)]
		[InlineData(0, GUILD_CLASS.OPERATE, "MessageGuildRaidOpen", true, false)]
		[InlineData(0, GUILD_CLASS.MEMBER, "MessageGuildRaidOpen", false, false)]
		[InlineData(1, GUILD_CLASS.MEMBER, "MessageEnter", true, true)]
		[InlineData(2, GUILD_CLASS.MEMBER, "MessageShowGuildRaidResult", true, false)]
		[InlineData(3, GUILD_CLASS.MEMBER, "MessageShowGuildRaidResult", true, false)]
		public void GuildBossRowFollowsTheBossStateAndTheClass(int state, GUILD_CLASS guildClass, string button, bool shown, bool canWar)
		{
			GameObject row = new GameObject("ShareBossItem");
			foreach (string text in new[] { "BossName", "RemainTime", "RequestUser" })
				new GameObject(text).AddComponent<TextMesh>().transform.parent = row.transform;
			new GameObject("GuardianIcon").transform.parent = row.transform;
			new GameObject("GuildIcon").transform.parent = row.transform;
			new GameObject("Background").AddComponent<UISprite>().transform.parent = row.transform;
			GameObject hp = new GameObject("HP");
			hp.transform.parent = row.transform;
			new GameObject("HpLabel").AddComponent<UILabel>().transform.parent = hp.transform;
			new GameObject("HpBar").AddComponent<UISprite>().transform.parent = hp.transform;
			GameObject enter = new GameObject("BtnEnter");
			enter.transform.parent = row.transform;
			enter.AddComponent<SendMessageParent>().functionName = "MessageEnter";
			new GameObject("StartIcon").transform.parent = enter.transform;
			new GameObject("StartGuildIcon").transform.parent = enter.transform;
			new GameObject("SummonText").AddComponent<GHLocalize>().transform.parent = enter.transform;
			GlobalData tables = holder.AddComponent<GlobalData>();
			GlobalData.instance = tables;
			tables.raidBossAttributeMap[1] = new GlobalData.RaidBossAttribute(1, 2, "_RaidBoss1", "Goblin", "Icon_Goblin", "", "GuildBoss01", 0, 50000, 0, 0, 0, 0, 0, 0, null, 1);
			DATA_GUILD_INFO saved = GuildManager.instance.UserGuildInfo;
			GuildManager.instance.UserGuildInfo = new DATA_GUILD_INFO();
			GuildManager.instance.UserGuildInfo.nClass = (byte)guildClass;
			CBossRaidInfo boss = new CBossRaidInfo { m_UID = 2, m_BossID = 1, m_BossHP = 50000, m_IsClass = 1, m_NeedGuildPoint = 300 };
			CBossRaidOpenedInfo opened = new CBossRaidOpenedInfo { eidBossRaid = 2, nNowHP = 50000, nState = state, sBossRaidType = 1 };
			opened.stCloseTime = new SYSTEMTIME { wYear = (ushort)(DateTime.Now.Year + 1), wMonth = 1, wDay = 1 };
			try
			{
				ShareBossItem item = row.AddComponent<ShareBossItem>();
				typeof(ShareBossItem).GetMethod("InitRaidBoss", Private, null, new[] { typeof(CBossRaidInfo), typeof(CBossRaidOpenedInfo), typeof(bool) }, null).Invoke(item, new object[] { boss, opened, true });

				Assert.Equal(button, enter.GetComponent<SendMessageParent>().functionName);
				Assert.Equal(shown, enter.activeSelf);
				Assert.Equal(canWar, item.GetisCanWar());
			}
			finally
			{
				GuildManager.instance.UserGuildInfo = saved;
				ShareBossItem.shareBossItems.Clear();
				GlobalData.instance = null;
				UnityEngine.Object.DestroyImmediate(row);
			}
		}

		// The room commands on the wire: the start is 6 (ServerMessage.SendRoomCommandStart) and
		// none of the others is the load's 2 (ServerMessage.StartSendLoad).
		[Theory]
		[InlineData(ROOM_COMMAND.ROOM_COMMAND_NOT_READY)]
		[InlineData(ROOM_COMMAND.ROOM_COMMAND_READY)]
		[InlineData(ROOM_COMMAND.ROOM_COMMAND_KICK)]
		[InlineData(ROOM_COMMAND.ROOM_COMMAND_CLOSE)]
		[InlineData(ROOM_COMMAND.ROOM_COMMAND_OPEN)]
		public void RoomCommandsKeepClearOfTheLoadAndTheStart(ROOM_COMMAND command)
		{
			Assert.Equal(6, (int)ROOM_COMMAND.ROOM_COMMAND_START);
			Assert.NotEqual(2, (int)command);
			Assert.NotEqual(6, (int)command);
		}
	}
}
