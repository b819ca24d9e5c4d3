using System;
using System.IO;
using System.Reflection;
using Client;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The rules under the arena jobs: when a league season ends, how a rank is written, which
	// league team may fight, and when the crusade resets.
	public class ArenaTests : IDisposable
	{
		readonly GameObject holder;

		public ArenaTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			// An inactive holder: the components' Awake does not run.
			holder = new GameObject("Holder");
			holder.SetActive(false);
			GHGlobal.instance = holder.AddComponent<GHGlobal>();
			GHGlobal.instance.userInfo = new UserInfo();
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(holder);
			GHGlobal.instance = null;
		}

		// A league season ends at 06:00 on a Monday or a Thursday: the next one from the given time.
		[Theory]
		[InlineData("2026-12-14T05:00", "2026-12-14T06:00")]	// Monday before the hour -> that Monday
		[InlineData("2026-12-14T10:00", "2026-12-17T06:00")]	// Monday -> Thursday
		[InlineData("2026-12-15T23:00", "2026-12-17T06:00")]	// Tuesday -> Thursday
		[InlineData("2026-12-16T01:00", "2026-12-17T06:00")]	// Wednesday -> Thursday
		[InlineData("2026-12-17T05:00", "2026-12-17T06:00")]	// Thursday before the hour -> that Thursday
		[InlineData("2026-12-17T06:30", "2026-12-21T06:00")]	// Thursday from the hour -> Monday
		[InlineData("2026-12-18T12:00", "2026-12-21T06:00")]	// Friday -> Monday
		[InlineData("2026-12-19T12:00", "2026-12-21T06:00")]	// Saturday -> Monday
		[InlineData("2026-12-20T12:00", "2026-12-21T06:00")]	// Sunday -> Monday
		public void LeagueSeasonEndsOnMondayOrThursdayAtSix(string now, string end)
		{
			Assert.Equal(DateTime.Parse(end), DataType.GetLeagueEndDateTime(DateTime.Parse(now)));
		}

		// A ranking row writes its rank with the English ordinal; 11 to 13 take "th".
		[Theory]
		[InlineData(1, "1st")]
		[InlineData(2, "2nd")]
		[InlineData(3, "3rd")]
		[InlineData(4, "4th")]
		[InlineData(11, "11th")]
		[InlineData(12, "12th")]
		[InlineData(13, "13th")]
		[InlineData(22, "22nd")]
		[InlineData(101, "101st")]
		[InlineData(112, "112th")]
		public void RankIsWrittenWithItsOrdinal(int rank, string text)
		{
			Assert.Equal(text, string.Format("{0}" + MonsterLeagueRankItemBox.AddOrdinal(rank), rank));
		}

		// A league team may not hold the same guardian twice (two of its copies); different guardians
		// may fight together.
		[Theory]
		[InlineData(800001, 800002, false)]
		[InlineData(800003, 800003, true)]
		public void LeagueTeamRefusesTheSameGuardianTwice(int first, int second, bool refused)
		{
			GHGlobal.instance.userInfo.myMatchGuardianInfoMap[303] = new MyMatchGuardianInfo(first, 303, 0);
			GHGlobal.instance.userInfo.myMatchGuardianInfoMap[304] = new MyMatchGuardianInfo(second, 304, 1);
			LeagueMonsterChange team = holder.AddComponent<LeagueMonsterChange>();
			MethodInfo check = typeof(LeagueMonsterChange).GetMethod("SameGuardianCheck", BindingFlags.Instance | BindingFlags.NonPublic);

			Assert.Equal(refused, (bool)check.Invoke(team, null));
		}

		// The crusade resets at the next midnight.
		[Fact]
		public void CrusadeResetsAtNextMidnight()
		{
			CrusaderModeManager crusade = CrusaderModeManager.instance;
			DateTime today = GHGlobal.GetCurrentRealDateTime().Date;

			crusade.ResetTimeCrusader();

			Assert.Equal(today.AddDays(1), crusade.m_CrusaderResetTime.Date);
			Assert.True(crusade.m_CrusaderResetTime.TimeOfDay < TimeSpan.FromSeconds(1));
		}

		// The crusade team is saved in PlayerPrefs and restored from it; a uid past the 32-bit range
		// comes back whole and its guardian stays in the team.
		[Fact]
		public void CrusadeTeamKeepsALargeUidThroughSaveAndRestore()
		{
			CrusaderModeManager crusade = CrusaderModeManager.instance;
			CRUSADE_GUARDIAN guardian = new CRUSADE_GUARDIAN { eid = 5000000302L, hp = 100f };
			crusade._GuardianBaseInfos = new System.Collections.Generic.List<CRUSADE_GUARDIAN> { guardian };
			crusade._GuardianBattleInfos.Clear();
			try
			{
				crusade.AddBattleGuardian(guardian);
				crusade.GetCrusaderBattleGuardianData();

				Assert.Equal(new[] { guardian }, crusade._GuardianBattleInfos);
			}
			finally
			{
				crusade._GuardianBaseInfos = null;
				crusade._GuardianBattleInfos.Clear();
			}
		}
	}
}
