using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Client;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rules under the stage and dungeon jobs: the stage stamina's refill (one point per 20 minutes
	// up to 5, GHGlobal.RefreshStageStamina), the hard and elite maps of a stage, the one-day rule of
	// a friend's helper, the day dungeon's 3 runs a day, given back at midnight, and a window
	// dungeon's opening time.
	public class StageTests : IDisposable
	{
		readonly GameObject holder;
		readonly GHGlobal global;
		readonly GlobalData tables;

		public StageTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			holder = new GameObject("Holder");
			holder.SetActive(false);
			global = holder.AddComponent<GHGlobal>();
			global.userInfo = new UserInfo();
			PlayerPrefs.DeleteKey("UseFriendList");
			global.useFriendList = new GHGlobal.UidAndTimeListClass("UseFriendList");
			GHGlobal.instance = global;
			tables = holder.AddComponent<GlobalData>();
			GlobalData.instance = tables;
		}

		public void Dispose()
		{
			GHGlobal.instance = null;
			GlobalData.instance = null;
			UnityEngine.Object.DestroyImmediate(holder);
		}

		void Dungeon(int id, int stageNumber, DungeonType type)
		{
			tables.dungeonAttributeMap[id] = new GlobalData.DungeonAttribute(id, stageNumber, 1, 0, "Stage01", "Stage", "Stage", 1, 0, 1, 1, 1, 1, 1,
				120, 10, 100, 1, 100, 50, 5, 10, 10, 1, new List<int> { 1, 1, 1 }, new List<DungeonQuestInfo>(), 5, 0, type,
				new List<int>(), 0, 0);
		}

		// The hunt map opens at the first uncleared stage slot (MenuAttackMonster); a hunter who
		// cleared every slot gets 0, and no slot past the 128 is read.
		[Fact]
		public void EnterableStage_FirstUnclearedSlotOrZeroWhenAllAreCleared()
		{
			ClassAttribute hunter = new ClassAttribute(ClassType.PC_Warrior);
			for (int i = 0; i < hunter.stageClearInfo.Length; i++)
				hunter.stageClearInfo[i] = 3;
			Assert.Equal(0, hunter.GetEnterableStageNumber());
			hunter.stageClearInfo[85] = 0;
			Assert.Equal(85, hunter.GetEnterableStageNumber());
		}

		// Stage stamina: cap 5, a point per full 20 minutes past the last refresh (exactly 20 is not
		// yet one); at the cap the clock restarts, below it the clock keeps the part of a period.
		[Theory]
		[InlineData(2, 70, 5, 70)]
		[InlineData(2, 50, 4, 40)]
		[InlineData(2, 20, 2, 0)]
		[InlineData(5, 300, 5, 0)]
		public void StageStaminaRefillsAPointEvery20Minutes(int count, int minutesSinceRefresh, int expected, int clockMovedMinutes)
		{
			DateTime now = new DateTime(2026, 12, 13, 12, 0, 0);
			DateTime lastRefresh = now.AddMinutes(-minutesSinceRefresh);
			DateTime refresh = lastRefresh;

			int result = DataType.UpdateStaminaCount(now, Definition.STAGE_STAMINA_MAX, Definition.RESTORE_STAGE_STAMINA_MIN, count, ref refresh);

			Assert.Equal(expected, result);
			Assert.Equal(lastRefresh.AddMinutes(clockMovedMinutes), refresh);
		}

		// The hard and elite maps of a stage are the dungeons of the same stage number and type; a
		// stage without one keeps its own map.
		[Fact]
		public void HardAndEliteMapsShareTheStageNumber()
		{
			Dungeon(1001, 1, DungeonType.StageNormal);
			Dungeon(11001, 1, DungeonType.StageHard);
			Dungeon(21001, 1, DungeonType.StageElite);
			Dungeon(1002, 2, DungeonType.StageNormal);

			Assert.Equal(11001, StageNumberButton.GetHardMapID(1001));
			Assert.Equal(21001, StageNumberButton.GetEliteMapID(1001));
			Assert.Equal(1002, StageNumberButton.GetHardMapID(1002));
			Assert.Equal(1002, StageNumberButton.GetEliteMapID(1002));
		}

		// A friend helps for one day after their last play, and not again once this device has
		// used them within the last day.
		[Theory]
		[InlineData(20, false, true)]
		[InlineData(25, false, false)]
		[InlineData(20, true, false)]
		public void FriendHelperServesOneDayAfterTheirLastPlay(int hoursSinceTheirPlay, bool usedToday, bool useable)
		{
			FriendInfo friend = new FriendInfo();
			friend.friendUID = 9001;
			friend.lastGamePlayTime = DateTime.Now.AddHours(-hoursSinceTheirPlay).Ticks;
			if (usedToday)
			{
				global.useFriendList.AddUID(friend.friendUID);
			}

			long remain;
			Assert.Equal(useable, SelectHelperWindow.UseableFriendHelper(friend, out remain));
			if (useable)
			{
				Assert.InRange(TimeSpan.FromTicks(remain).TotalHours, 3.9, 4.0);
			}
		}

		// A window dungeon pushed by the server is on the map only between its start and end time.
		[Theory]
		[InlineData(-1, 1, true)]
		[InlineData(1, 2, false)]
		[InlineData(-2, -1, false)]
		public void WindowDungeonShowsOnlyWhileOpen(int startDays, int endDays, bool shown)
		{
			GameObject map = new GameObject("WindowDungeon");
			GameObject button = new GameObject("BtnWindowDungeon");
			button.transform.parent = map.transform;
			new GameObject("Texture").AddComponent<UITexture>().transform.parent = button.transform;
			new GameObject("DungeonName").AddComponent<TextMesh>().transform.parent = button.transform;
			new GameObject("EventIcon").transform.parent = button.transform;
			Data.CWindowDungeonInfo dungeon = new Data.CWindowDungeonInfo();
			dungeon.m_UID = 1;
			dungeon.DungeonID_Normal = 1001;
			dungeon.m_StartTime = GameServer.AccountRecords.Time(DateTime.Now.AddDays(startDays));
			dungeon.m_EndTime = GameServer.AccountRecords.Time(DateTime.Now.AddDays(endDays));
			GHGlobal.WindowDungeonList = new List<Data.CWindowDungeonInfo> { dungeon };
			try
			{
				map.AddComponent<BtnWindowDungeon>().Init();

				Assert.Equal(shown, button.activeSelf);
				Assert.Equal(shown, dungeon.isActive);
			}
			finally
			{
				GHGlobal.WindowDungeonList = new List<Data.CWindowDungeonInfo>();
				UnityEngine.Object.DestroyImmediate(map);
			}
		}

		// Each hunter's day dungeon runs come back to 3 at the next midnight, not before.
		[Fact]
		public void DayDungeonRunsComeBackToThreeAtMidnight()
		{
			ClassAttribute warrior = new ClassAttribute(ClassType.PC_Warrior);
			ClassAttribute archer = new ClassAttribute(ClassType.PC_Archer);
			warrior.DayDungeonStaminaCount = 0;
			archer.DayDungeonStaminaCount = 1;
			global.classAttributes.Add(warrior);
			global.classAttributes.Add(archer);
			FieldInfo offset = typeof(GHGlobal).GetField("serverOffsetTimeTicks", BindingFlags.NonPublic | BindingFlags.Static);
			try
			{
				DayDungeonManager.instance.ResetTimeCheckAndStaminaCharging();
				Assert.False(DayDungeonManager.instance.ResetTimeCheckAndStaminaCharging());
				Assert.Equal(0, warrior.DayDungeonStaminaCount);

				offset.SetValue(null, TimeSpan.FromDays(1).Ticks);

				Assert.True(DayDungeonManager.instance.ResetTimeCheckAndStaminaCharging());
				Assert.Equal(Definition.DAY_DUNGEON_COUNT_MAX, warrior.DayDungeonStaminaCount);
				Assert.Equal(Definition.DAY_DUNGEON_COUNT_MAX, archer.DayDungeonStaminaCount);
			}
			finally
			{
				offset.SetValue(null, 0L);
			}
		}

		// An item buff (GHStage.OnBuff) adds its value while it lasts; when it ends the hunter's
		// attack is back to what it was.
		[Fact]
		public void ItemBuffEndsWithTheStatBack()
		{
			Player player = holder.AddComponent<Player>();
			player.playerAttribute = new GlobalData.PlayerAttribute(1, "Warrior", 1, 100, 1, 50, 1, 20, 5, 1, 1, 4, 10);
			player.InitUpgradeValue();
			float attack = player.AttackDamage;
			System.Collections.IEnumerator buff = (System.Collections.IEnumerator)typeof(GHStage).GetMethod("StartBuffTimer", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(holder.AddComponent<GHStage>(), new object[] { player, GlobalData.SkillOption.AttackPower, GlobalData.OptionOperator.Plus, 10f, 5f });

			Assert.True(buff.MoveNext());
			Assert.Equal(attack + 10f, player.AttackDamage, 3);
			Assert.False(buff.MoveNext());
			Assert.Equal(attack, player.AttackDamage, 3);
		}

		// A hero who falls while invincible and silenced (BeginDie ends every effect through
		// BuffManager.EndAllBuff) has both taken off by the next frame, so a revived hero keeps neither.
		[Fact]
		public void EffectsEndedAtDeathAreTakenOff()
		{
			GoblinHunterOption option = GoblinHunterOption.instance = holder.AddComponent<GoblinHunterOption>();
			option.invincible.effectName = option.silence.effectName = null;	// no visual to load
			Player player = holder.AddComponent<Player>();
			GameObject unit = new GameObject("Unit");
			BuffManager buffs = unit.AddComponent<BuffManager>();
			buffs.OnDotDamageOrDebuff(player, player, 10f, 1f, BuffManager.BuffType.invincible);
			buffs.OnDotDamageOrDebuff(player, player, 10f, 1f, BuffManager.BuffType.Silence);
			Assert.True(player.invincible && player.GetisSilence());

			buffs.EndAllBuff();
			Engine.RunFrame();

			Assert.False(player.invincible);
			Assert.False(player.GetisSilence());
			GoblinHunterOption.instance = null;
			UnityEngine.Object.DestroyImmediate(unit);
		}

		// A damage effect's scattered children (MonsterDamageable.ChangeChildIsAlly) hit the side it hits.
		[Fact]
		public void DamageEffectChildrenTakeItsSide()
		{
			GameObject effect = new GameObject("DaggerMap");
			GameObject dagger = new GameObject("Dagger");
			dagger.transform.parent = effect.transform;
			effect.AddComponent<MonsterDamageEffect>().isAlly = true;
			MonsterDamageEffect child = dagger.AddComponent<MonsterDamageEffect>();
			child.beginDamageTime = 1f;

			Engine.RunFrame();

			Assert.True(child.isAlly);
			UnityEngine.Object.DestroyImmediate(effect);
		}

		// A selected monster flashes twice, then has its own colour back.
		[Fact]
		public void SelectedMonsterFlashesBackToItsColour()
		{
			MonsterFSM monster = holder.AddComponent<MonsterFSM>();
			monster.meshRenderer = holder.AddComponent<MeshRenderer>();
			monster.meshRenderer.material.color = Color.red;
			System.Collections.IEnumerator flash = (System.Collections.IEnumerator)typeof(MonsterFSM).GetMethod("EnemySelectTargetMaterialCo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(monster, null);

			while (flash.MoveNext()) { }

			Assert.Equal(Color.red, monster.meshRenderer.material.color);
		}

		// The stage's remembered difficulties: a broken (odd) saved array is dropped, not read past its end.
		[Fact]
		public void OddSavedDifficultiesAreDropped()
		{
			PlayerPrefsX.SetIntArray("keepDifficultLevelTest", new[] { 1001, (int)DungeonType.StageHard, 1002 });

			Assert.Equal(0, new GHGlobal.IntKeyValueData("keepDifficultLevelTest").Get(1001));
		}

		// A waypoint destroyed mid-stage leaves the route; the others still check in and are searched.
		[Fact]
		public void WayPointsCheckInAfterAnotherIsDestroyed()
		{
			WayPoint.WayPointList.Clear();
			WayPoint first = new GameObject("WayPoint1").AddComponent<WayPoint>();
			WayPoint second = new GameObject("WayPoint2").AddComponent<WayPoint>();
			WayPoint third = new GameObject("WayPoint3").AddComponent<WayPoint>();
			third.priority = 20f;

			UnityEngine.Object.DestroyImmediate(first.gameObject);
			second.OnBroken();

			Assert.Same(third, WayPoint.GetHighPriorityNearDistance(Vector3.zero));
			UnityEngine.Object.DestroyImmediate(second.gameObject);
			UnityEngine.Object.DestroyImmediate(third.gameObject);
		}
	}
}
