using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Client;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The rules under the guild war jobs: the attack deck kept between sessions (GuildWarManager,
	// PlayerPrefs), what the enemy's card takes off (GuildWarManager.GetCardAffectValue) and which
	// guardians can be banned (GuildWarBanList). A
	// guardian in two roles is in GuildTests; the cost cap, three cards and the defence deck's
	// restore are in the play tests (GuildWarJobTests).
	public class GuildWarTests : IDisposable
	{
		readonly GameObject holder;
		readonly GHGlobal global;
		readonly GlobalData tables;

		public GuildWarTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			Engine.AssetsPath = Directory.CreateTempSubdirectory("game-assets").FullName;
			holder = new GameObject("Holder");
			holder.SetActive(false);
			global = holder.AddComponent<GHGlobal>();
			global.userInfo = new UserInfo { userUID = 55 };
			GHGlobal.instance = global;
			tables = holder.AddComponent<GlobalData>();
			GlobalData.instance = tables;
			GuildWarManager.instance.ClearSaveData();
			GuildWarManager.instance._enemyCurrentCard = null;
		}

		public void Dispose()
		{
			GuildWarManager.instance.ClearSaveData();
			GuildWarManager.instance._enemyCurrentCard = null;
			GHGlobal.instance = null;
			GlobalData.instance = null;
			UnityEngine.Object.DestroyImmediate(holder);
		}

		// The attack deck is saved by slot (GuildWarDefender.SaveAttackerDeck) and read back in the
		// next session; a guardian the player no longer has leaves its slot empty.
		[Theory]
		[InlineData(new long[] { 301, 302 }, new long[] { 301, 302 }, new long[] { 301, 302, 0, 0, 0 })]
		[InlineData(new long[] { 301, 302, 303 }, new long[] { 301, 303 }, new long[] { 301, 0, 303, 0, 0 })]
		[InlineData(new long[] { 306, 305, 304, 303, 302 }, new long[] { 302, 303, 304, 305, 306 }, new long[] { 306, 305, 304, 303, 302 })]
		public void AttackDeck_SavedAndRestored(long[] deck, long[] owned, long[] restored)
		{
			foreach (long uid in deck)
				global.guardianInfoMap.AddGuardian(new GuardianInfo(uid, 800001, 1, 1, 0));
			for (int i = 0; i < deck.Length; ++i)
				GuildWarManager.instance.SetGuildWarAttackerGuardianData(deck[i], i);
			GuildWarManager.instance.SaveGuildWarAttackerGuardianData();

			GuildWarManager.instance.ClearSaveData();
			global.guardianInfoMap = new GuardianInfoMap();
			foreach (long uid in owned)
				global.guardianInfoMap.AddGuardian(new GuardianInfo(uid, 800001, 1, 1, 0));
			GuildWarManager.instance.GetGuildWarAttackerGuardianData();

			Assert.Equal(restored, GuildWarManager.instance.guardianUID);
			Assert.Equal(Array.FindAll(restored, uid => uid != 0), GuildWarManager.instance._OurGuardianInfos.ConvertAll(g => g.eid).ToArray());
			Assert.All(GuildWarManager.instance._OurGuardianInfos, g => Assert.Equal(55, g.eidUser));
			Assert.All(GuildWarManager.instance._OurGuardianInfos, g => Assert.Equal(g.eid, restored[g.deployIndex]));
		}

		// The enemy's card counts only for its own effect: a point card takes its value off the
		// attack's stars, a time card shortens the fight, no card takes nothing.
		[Theory]
		[InlineData(GuildWarCard.CardAffectType.DecreasePoint, 1f, GuildWarCard.CardAffectType.DecreasePoint, 1)]
		[InlineData(GuildWarCard.CardAffectType.DecreasePlayTime, 30f, GuildWarCard.CardAffectType.DecreasePlayTime, 30)]
		[InlineData(GuildWarCard.CardAffectType.DecreasePlayTime, 30f, GuildWarCard.CardAffectType.DecreasePoint, 0)]
		[InlineData(null, 0f, GuildWarCard.CardAffectType.DecreasePoint, 0)]
		public void EnemyCard_CountsForItsOwnEffect(GuildWarCard.CardAffectType? card, float value, GuildWarCard.CardAffectType asked, int expected)
		{
			if (card != null)
			{
				GuildWarManager.instance._enemyCurrentCard = new GlobalData.GuildWarCardAttribute(1, 901, "c", "d", 100, "", "",
					GuildWarCard.CardApplyTarget.All, card.Value, 0, value, 0, 0, "");
			}
			Assert.Equal(expected, GuildWarManager.instance.GetCardAffectValue(asked, 1));
		}

		// The ban list offers the chapter monsters of six stars or more that are guardians, of the
		// elements its filter shows; a banned one stays while its element is hidden.
		[Theory]
		[InlineData(6, Attackable.MonsterElement.Fire, true, true, false, true)]
		[InlineData(7, Attackable.MonsterElement.Water, true, true, false, true)]
		[InlineData(5, Attackable.MonsterElement.Fire, true, true, false, false)]
		[InlineData(6, Attackable.MonsterElement.Fire, false, true, false, false)]
		[InlineData(6, Attackable.MonsterElement.Light, true, false, false, false)]
		[InlineData(6, Attackable.MonsterElement.Light, true, false, true, true)]
		public void BanList_SixStarGuardiansOfTheShownElements(int star, Attackable.MonsterElement element, bool guardian, bool shown, bool banned, bool listed)
		{
			if (guardian)
				tables.guardianCollectRateAttributeMap[800005] = new GlobalData.GuardianAttribute(800005, 10005, 1, 30, star, 6, 100, 10, 0, 0, 0, (int)element, 1, 0, 0, 4);
			tables.chapterMonsters = new[] { new GlobalData.ChapterMonster(800005, 0, 0, 2, star) };
			GuildWarBanList banList = holder.AddComponent<GuildWarBanList>();
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			var filter = (Dictionary<Attackable.MonsterElement, bool>)typeof(GuildWarBanList).GetField("elementalOnOffSort", flags).GetValue(banList);
			filter[element] = shown;
			if (banned)
				((Dictionary<int, GameObject>)typeof(GuildWarBanList).GetField("guardianIDBanList", flags).GetValue(banList))[10005] = null;
			typeof(GuildWarBanList).GetMethod("AbleBanGuardianList", flags).Invoke(banList, null);
			var offered = (List<GlobalData.GuardianAttribute>)typeof(GuildWarBanList).GetField("ableBanGuardianList", flags).GetValue(banList);
			Assert.Equal(listed ? new[] { 10005 } : new int[0], offered.ConvertAll(g => g.GuardianBaseID).ToArray());
		}
	}
}
