using System;
using System.IO;
using Client;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The rules under the guild jobs: guild names (NoGuild), the member cap of a guild level
	// (FINDED_GUILD_INFO), attendance once a calendar day (GuildInfo), a join request clears the
	// class (DATA_GUILD_INFO), the guild skills' one-day buffs and none in the arena (GHGlobal), and
	// a guardian in two guild war roles (GuildWarManager).
	public class GuildTests : IDisposable
	{
		readonly GameObject holder;
		readonly GHGlobal global;
		readonly GlobalData tables;
		readonly DATA_GUILD_INFO saved = GuildManager.instance.UserGuildInfo;

		public GuildTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			Engine.AssetsPath = Directory.CreateTempSubdirectory("game-assets").FullName;
			holder = new GameObject("Holder");
			holder.SetActive(false);
			global = holder.AddComponent<GHGlobal>();
			global.userInfo = new UserInfo();
			GHGlobal.instance = global;
			tables = holder.AddComponent<GlobalData>();
			GlobalData.instance = tables;
			for (int level = 1; level <= 3; ++level)
			{
				tables.guildAttributeMap[level] = new GlobalData.GuildAttribute(level, 1000 * level, 15 + 5 * level, 1, 0.01f, 1, 0.01f,
					1, 0.05f * level, 100, 1, 0.1f * level, 100, 1, 0.02f * level, 100, 1, 0.03f * level, 100);
			}
			GuildManager.instance.UserGuildInfo = new DATA_GUILD_INFO();
			GuildManager.instance.UserGuildInfo.Reset();
		}

		public void Dispose()
		{
			GuildManager.instance.UserGuildInfo = saved;
			GHGlobal.instance = null;
			GlobalData.instance = null;
			StagePropertie.instance = null;
			UnityEngine.Object.DestroyImmediate(holder);
		}

		static SYSTEMTIME Time(DateTime time)
		{
			return new SYSTEMTIME { wYear = (ushort)time.Year, wMonth = (ushort)time.Month, wDay = (ushort)time.Day, wHour = (ushort)time.Hour, wMinute = (ushort)time.Minute, wSecond = (ushort)time.Second };
		}

		// NoGuild.MessageMakeGuild: letters and digits (Hangul and kana too), each counted as one,
		// 2 to 10 of them; spaces and symbols are refused.
		[Theory]
		[InlineData("Nightfall", true, 9)]
		[InlineData("A", true, 1)]
		[InlineData("Guild12345X", true, 11)]
		[InlineData("길드", true, 2)]
		[InlineData("Dawn Riders", false, 4)]
		[InlineData("Nite!", false, 4)]
		public void GuildName_CharactersAndLength(string name, bool valid, int length)
		{
			int counted;
			Assert.Equal(valid, GHGlobal.IsValidNickNameUniCode(name, out counted, false));
			Assert.Equal(length, counted);
		}

		// A guild of a level takes that level's peopleAmount members (the list's join button and
		// GuildInfo's "n/max").
		[Theory]
		[InlineData(1, 20)]
		[InlineData(2, 25)]
		[InlineData(3, 30)]
		public void MemberCap_ComesFromTheGuildLevel(int level, int cap)
		{
			Assert.Equal(cap, new FINDED_GUILD_INFO { nGuildLev = level }.nMaxMemberCount);
		}

		// Attendance is once a calendar day: earlier today counts, yesterday late evening does not.
		[Fact]
		public void Attendance_IsPerCalendarDay()
		{
			DateTime now = GHGlobal.GetCurrentRealDateTime();
			GuildManager.instance.UserGuildInfo.timeAttendance = Time(now.Date.AddMinutes(1));
			Assert.True(GuildInfo.IsAttendCompleteToDay());
			GuildManager.instance.UserGuildInfo.timeAttendance = Time(now.Date.AddMinutes(-1));
			Assert.False(GuildInfo.IsAttendCompleteToDay());
			GuildManager.instance.UserGuildInfo.timeAttendance = Time(now.AddDays(-365));
			Assert.False(GuildInfo.IsAttendCompleteToDay());
		}

		// A join request (state 2) clears the class; the creator is master (10) of a level 1 guild.
		[Fact]
		public void GuildState_RequestClearsClassCreatorIsMaster()
		{
			DATA_GUILD_INFO info = GuildManager.instance.UserGuildInfo;
			info.SetState_GuildRequest("Dawnguard", 7001);
			Assert.True(GuildManager.instance.isGuildRequestMamber());
			Assert.False(GuildManager.instance.isGuildMember());
			info.SetState_GuildCreate("Nightfall", 7007);
			Assert.True(GuildManager.instance.isGuildMaster());
			Assert.True(GuildManager.instance.isClassOperator());
			info.nState = GUILD.GUILD_STATE_TYPE.GUILD_STATE_JOIN_REQUEST;
			Assert.Equal(0, info.nClass);
		}

		// Each guild skill buff lasts one day from its use; an arena fight gets none.
		[Fact]
		public void GuildSkill_BuffsLastOneDayAndNoneInTheArena()
		{
			DATA_GUILD_INFO info = GuildManager.instance.UserGuildInfo;
			info.SetState_GuildCreate("Nightfall", 7007);
			info.nLevel = 2;
			DateTime now = GHGlobal.GetCurrentRealDateTime();
			info.time_H_Atk = Time(now.AddHours(-23));
			info.time_H_HP = Time(now.AddHours(-25));
			info.time_G_Atk = Time(now.AddMinutes(-5));
			info.time_G_HP = Time(now.AddDays(-3));
			global.SetGuildSkill();
			Assert.Equal(2, global.GetactiveGuildSkillCount());
			Assert.Equal(0.1f, global.GetincreaseHAtk(), 4);
			Assert.Equal(0f, global.GetincreaseHHP());
			Assert.Equal(0.04f, global.GetincreaseGAtk(), 4);
			Assert.Equal(0f, global.GetincreaseGHP());

			StagePropertie.instance = holder.AddComponent<StagePropertie>();
			StagePropertie.GameMode = GHGlobal.GameMode.MonsterArena;
			global.SetGuildSkill();
			Assert.Equal(0, global.GetactiveGuildSkillCount());
			Assert.Equal(0f, global.GetincreaseHAtk());
			Assert.Equal(0f, global.GetincreaseGAtk());
		}

		// A guardian in one guild war role is reported when put in another: defenders against the
		// mercenary, attackers against both, the mercenary against the defenders.
		[Theory]
		[InlineData(GuildWarManager.GuildWarGuardianType.GuildWar_Attacker, 301, GuildWarManager.GuildWarGuardianType.GuildWar_Defender)]
		[InlineData(GuildWarManager.GuildWarGuardianType.GuildWar_Attacker, 303, GuildWarManager.GuildWarGuardianType.GuildWar_Mercenary)]
		[InlineData(GuildWarManager.GuildWarGuardianType.GuildWar_Mercenary, 301, GuildWarManager.GuildWarGuardianType.GuildWar_Defender)]
		[InlineData(GuildWarManager.GuildWarGuardianType.GuildWar_Defender, 303, GuildWarManager.GuildWarGuardianType.GuildWar_Mercenary)]
		[InlineData(GuildWarManager.GuildWarGuardianType.GuildWar_Defender, 301, GuildWarManager.GuildWarGuardianType.None)]
		[InlineData(GuildWarManager.GuildWarGuardianType.GuildWar_Attacker, 302, GuildWarManager.GuildWarGuardianType.None)]
		public void GuildWar_GuardianInTwoRoles(GuildWarManager.GuildWarGuardianType role, long eid, GuildWarManager.GuildWarGuardianType other)
		{
			global.userInfo.userUID = 55;
			global.userInfo.myGuildWarDefenderInfoMap[55] = new System.Collections.Generic.List<GUILDWAR_GUARDIAN> { new GUILDWAR_GUARDIAN { eid = 301 } };
			global.userInfo.myGuildWarMercenary = 303;
			Assert.Equal(other, GuildWarManager.instance.CheckOverLapGuardianFromGuildWar(role, eid));
		}
	}
}
