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
	// 0 at the reset time (PartyPlayManager.RewardCountResetTimeCheck).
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
	}
}
