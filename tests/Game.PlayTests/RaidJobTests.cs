using System;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The boss raid and party play jobs as a player reaches them from the hunt menu, against the
	// server stand-in. Their battles need a 3D host, so boss raid is followed to its screen (keys,
	// deck, the opened and shared boss lists) and party play to its lobby.
	public class RaidJobTests
	{
		const string HuntMenu = "MenuContentsUI/Camera/Panel/MiddleAnchor/AttackMonsterMenu/";

		// The main menu's hunt button, past the potion question, to the hunt menu.
		static void ReachHuntMenu(GameSession game)
		{
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnAttackMonster");
			game.Wait(30);
			if (game.Screen().Contains("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton\n"))
				game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(HuntMenu + "EnterBossRaid"), 300), "no hunt menu:\n" + game.Screen());
		}

		// A level 15 hero who opened the boss raid 1 (pushed at check-in) sees it on the boss raid
		// screen with its HP left; the first visit explains the screen; the account's 5 keys are
		// lit and full.
		[Fact]
		public void BossRaid_OpensWithTheOpenedBossAndFullKeys() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 15;
			game.Server.Account.maxCharacterLevel = 15;
			Data.CBossRaidOpenedInfo opened = new Data.CBossRaidOpenedInfo { eidBossRaid = 1, nNowHP = 12000, nState = 1 };
			opened.stOpenTime = AccountRecords.Time(DateTime.Now.AddMinutes(-10));
			opened.stCloseTime = AccountRecords.Time(DateTime.Now.AddMinutes(110));
			game.Server.Account.openedBossRaids.Add(opened);
			ReachHuntMenu(game);

			game.Click(HuntMenu + "EnterBossRaid");
			const string Screen = "MenuContentsUI2/Camera/Panel/MiddleAnchor/BossRaidInfo/";
			const string Row = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/ShareBossItemList/ShareBossItem1(MY)/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Row + "HP/HpLabel"), 300), "no boss raid screen:\n" + game.Screen());
			string screen = game.Screen();
			Assert.Contains(Row + "BossName  \"Goblin King\"", screen);
			Assert.Contains(Row + "RequestUser  \"My boss\"", screen);
			Assert.Contains(Row + "HP/HpLabel  \"12,000 / 20,000\"", screen);
			Assert.DoesNotContain(Screen + "Boss_Point/NoBossMark", screen);
			Assert.Contains("ExplanationWindow/GuideText  \"No boss has appeared yet.", screen);
			Assert.Contains(Screen + "Boss_Point/Key/KeyChargeTime  \"Full\"", screen);
			Assert.Equal(5, GHGlobal.instance.userInfo.nBRStamina);
			Assert.Equal("iconBossRaidKeyOn", GameObject.Find("BossRaidInfo").transform.FindChild("Boss_Point/Key/KeyIcon5").GetComponent<UISprite>().spriteName);
			Assert.Contains(Screen + "Deck_Info/DeckGroup/DeckName  \"Raid Deck 1\"", screen);

			// The boss's information, then its challenge: with no guardian in the raid deck the
			// player is asked to place one and no key is spent.
			game.Wait(30);
			game.Click(Row + "BtnEnter");
			const string Info = "MenuContentsUI2/Camera/Panel/MiddleAnchor/SharedBossInfo/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Info + "DefaultInfo/HpGroup/HpGauge/HpLabel  \"12,000 / 20,000\""), 300), "no boss information:\n" + game.Screen());
			Assert.Contains(Info + "DefaultInfo/HpGroup/HpGauge/RankLabel  \"C\"", game.Screen());
			game.Wait(30);
			game.Click(Info + "BtnChallenge");
			game.Wait(15);
			Assert.Contains("OnlyConfirmUI/TextTitle  \"No Guardian\"", game.Screen());
			Assert.Equal(5, game.Server.Account.bossRaidStamina);

			// With a guardian in the deck (saved on the device) the challenge takes one key
			// (BOSS_RAID_JOIN) and the boss's map starts.
			GHGlobal.RaidGuardian.deck[GHGlobal.RaidGuardian.CurrentSelectIndex].guardians[0].eid = game.Server.Account.guardians[0].eid;
			game.Wait(30);
			game.Click(Info + "BtnChallenge");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "BossRaid01", 300), "the boss raid did not start:\n" + game.Screen());
			Assert.Equal(4, game.Server.Account.bossRaidStamina);
			Assert.Equal(4, GHGlobal.instance.userInfo.nBRStamina);
			Assert.Equal(12000, GHGlobal.remainedRaidBossHp);
		});

		// A player whose best hero is level 1 finds both entries locked, each showing the level it opens at.
		[Fact]
		public void Raids_LockedBelowTheirLevels() => GameSession.Run(game =>
		{
			game.Server.Account.maxCharacterLevel = 1;
			ReachHuntMenu(game);

			string screen = game.Screen();
			Assert.Contains(HuntMenu + "EnterBossRaid/MainImage_Lock/EnterLevel  \"Lv 15\"", screen);
			Assert.Contains(HuntMenu + "EnterPartyPlay/MainImage_Lock/EnterLevel  \"Lv 5\"", screen);
			Assert.False(GameObject.Find("AttackMonsterMenu").transform.FindChild("EnterBossRaid").GetComponent<Collider>().enabled);
			Assert.False(GameObject.Find("AttackMonsterMenu").transform.FindChild("EnterPartyPlay").GetComponent<Collider>().enabled);
		});

		// A level 5 hero enters the party lobby (NET_ENTER_LOBBY): the party play screen shows
		// the hero, the stages pushed at check-in and today's reward counts.
		[Fact]
		public void PartyPlay_EntersTheLobby() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 5;
			game.Server.Account.maxCharacterLevel = 5;
			ReachHuntMenu(game);

			game.Click(HuntMenu + "EnterPartyPlay");
			Assert.True(game.RunUntil(() => PartyPlayManager.instance.IsEnterLobby, 300), "the lobby was not entered:\n" + game.Screen());
			const string Screen = "MenuContentsUI/Camera/Panel/MiddleAnchor/PartyPlayRoomUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Screen + "LeftTopUI/UserInfo/lblLevel"), 300), "no party play screen:\n" + game.Screen());
			string screen = game.Screen();
			Assert.Contains(Screen + "LeftTopUI/UserInfo/lblLevel  \"Lv5\"", screen);
			Assert.Contains(Screen + "RightUI/lblList  \"Stages\"", screen);
			// The first stage of the check-in list is chosen; with no room its boss takes the hero's level.
			Assert.Contains(Screen + "LeftMiddleUI/StageInfo/StageName  \"Goblin Fortress\"", screen);
			Assert.Contains(Screen + "LeftMiddleUI/StageInfo/DetailInfo/Text/lblPlayTime  \"5:00\"", screen);
			Assert.Contains(Screen + "LeftMiddleUI/StageInfo/DetailInfo/Text/lblBossLevel  \"5\"", screen);
			Assert.Contains(Screen + "RightUI/StageList/TodayAttend/lblCount  \"0 / 7\"", screen);
			Assert.Equal(MenuBtnTopUI.TopMenuMode.PartyPlay, MenuBtnTopUI.topMenuMode);
		});
	}
}
