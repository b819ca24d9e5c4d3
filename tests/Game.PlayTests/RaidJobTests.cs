using System;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The boss raid and party play jobs as a player reaches them from the hunt menu, against the
	// server stand-in. Their battles need a 3D host, so boss raid is followed to its battle's map
	// (keys, deck, the opened and shared boss lists, the join) and party play to its room.
	public class RaidJobTests
	{
		const string HuntMenu = "MenuContentsUI/Camera/Panel/MiddleAnchor/AttackMonsterMenu/";

		// The main menu's hunt button, past the potion question, to the hunt menu.
		static void ReachHuntMenu(GameSession game, bool inMainMenu = false)
		{
			if (!inMainMenu)
				game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnAttackMonster");
			game.Wait(30);
			if (game.Screen().Contains("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton\n"))
				game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(HuntMenu + "EnterBossRaid"), 300), "no hunt menu:\n" + game.Screen());
		}

		// A level 15 hero who opened the boss raid 1 (pushed at check-in) sees it on the boss raid
		// screen with its HP left; the first visit explains the screen; the account's 5 keys are
		// lit and full; a guardian set in the raid deck's window lets the challenge take a key; the
		// result window shares the boss with the account's friend Bram.
		[Fact]
		public void BossRaid_OpensWithTheOpenedBossAndFullKeys() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 15;
			Data.CBossRaidOpenedInfo opened = new Data.CBossRaidOpenedInfo { eidBossRaid = 1, nNowHP = 12000, nState = 1 };
			opened.stOpenTime = AccountRecords.Time(DateTime.Now.AddMinutes(-10));
			opened.stCloseTime = AccountRecords.Time(DateTime.Now.AddMinutes(110));
			game.Server.Account.openedBossRaids.Add(opened);
			GameServer.Friend bram = new GameServer.Friend { eid = 9002, nickName = "Bram", classType = 1, level = 12 };
			game.Server.Account.friends.Add(bram);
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

			// The deck window shows the deck's name: its first slot opens the guardian list, the first
			// guardian goes in and shows in the slot, and closing the window saves the deck and shows it
			// on the boss raid screen.
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/OnlyConfirmUI/ConfirmButton");
			game.Wait(15);
			game.Click(Info + "BtnClose");
			game.Wait(30);
			game.Click(Screen + "Deck_Info/BtnGuardianSetting");
			const string Deck = "MenuContentsUI2/Camera/Panel/MiddleAnchor/BossRaidDeckInfo/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Deck + "Slot1"), 300), "no deck window:\n" + game.Screen());
			Assert.Contains(Deck + "DeckGroup/DeckName  \"Raid Deck 1\"", game.Screen());
			game.Click(Deck + "Slot1");
			const string List = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianList/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(List + "GuardianItem1"), 300), "no guardian list:\n" + game.Screen());
			game.Wait(30);
			game.Click(List + "GuardianItem1");
			game.Wait(30);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/MyGuardianList/BtnChange");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Deck + "BtnClose"), 300), "the deck window did not come back:\n" + game.Screen());
			long placed = GHGlobal.RaidGuardian.deck[0].guardians[0].eid;
			Assert.NotEqual(0, placed);
			int level = game.Server.Account.guardians.Find(g => g.eid == placed).level;
			Assert.True(game.RunUntil(() => game.Screen().Contains(Deck + "Slot1/GuardianBox_General/UI/Level  \"Lv " + level + "\""), 60), game.Screen());
			Assert.DoesNotContain(Deck + "Slot2/GuardianBox_General", game.Screen());
			game.Click(Deck + "BtnClose");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Row + "BtnEnter"), 300), "no boss raid screen:\n" + game.Screen());
			Assert.StartsWith("0|" + placed + ",", PlayerPrefs.GetString("RaidGuardianInfo" + GHGlobal.UserUID));
			Assert.True(game.RunUntil(() => game.Screen().Contains(Screen + "GuardianItem0/UI/Level  \"Lv " + level + "\""), 60), game.Screen());

			// With a guardian in the deck the challenge takes one key (BOSS_RAID_JOIN) and the
			// boss's map starts.
			game.Wait(30);
			game.Click(Row + "BtnEnter");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Info + "BtnChallenge"), 300), "no boss information:\n" + game.Screen());
			game.Wait(30);
			game.Click(Info + "BtnChallenge");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "BossRaid01", 300), "the boss raid did not start:\n" + game.Screen());
			Assert.Equal(4, game.Server.Account.bossRaidStamina);
			Assert.Equal(4, GHGlobal.instance.userInfo.nBRStamina);
			Assert.Equal(12000, GHGlobal.remainedRaidBossHp);
			// The boss (its RaidBossFSM prefab), the level 15 hero and the deck's guardian come in and the fight starts.
			Assert.True(game.RunUntil(() => GHStage.IsFight && MonsterFSM.userGuardians.Count == 1, 900), "the fight did not start:\n" + string.Join("\n", game.Exceptions));
			game.Wait(60);
			Assert.Empty(game.Exceptions);

			// The raid's end as the hero's death starts it (Player.HpAndWeapon.cs): the result window's share, once
			// asked, sends BOSS_RAID_SHARE for the boss entered, and Bram's shared list holds it.
			typeof(BossRaidWarManager).GetMethod("ShowBossRaidResultUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(BossRaidWarManager.instance, new object[] { false });
			const string Stage = "StageUIRoot/Camera/Panel/MiddleAnchor/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Stage + "BossRaidResult/UI/BtnReGame\n"), 400), game.Screen());
			game.Click(Stage + "BossRaidResult/UI/BtnReGame");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Stage + "ConfirmUI/TextTitle  \"Share Boss\""), 60), game.Screen());
			game.Click(Stage + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Stage + "OnlyConfirmUI/TextTitle  \"Shared\""), 300), game.Screen());
			Assert.Same(opened, Assert.Single(bram.sharedBossRaids));
			Assert.True(opened.bIsShared);
			Assert.Empty(game.Exceptions);
		});

		// Bram, whose friend request the player takes first, shared the Goblin King he opened: the boss
		// raid screen lists it under his name (BOSS_RAID_SHARED_LIST), and its challenge joins his boss
		// (BOSS_RAID_JOIN with him as the opener) for one key; the boss's map starts with the HP he left. Given up, the
		// boss is shared on from the result window, then retried and killed.
		[Fact]
		public void BossRaid_JoinsABossAFriendShared() => GameSession.Run(game =>
		{
			GameServer.Account account = game.Server.Account;
			account.FindCharacter(account.startCharType).level = 15;
			Data.CBossRaidOpenedInfo shared = new Data.CBossRaidOpenedInfo { eidBossRaid = 1, nNowHP = 8000, nState = 1, bIsShared = true };
			shared.stOpenTime = AccountRecords.Time(DateTime.Now.AddMinutes(-10));
			shared.stCloseTime = AccountRecords.Time(DateTime.Now.AddMinutes(110));
			account.friendRequests.Find(f => f.nickName == "Bram").openedBossRaids.Add(shared);
			BefriendBram(game);
			ReachHuntMenu(game, true);

			game.Click(HuntMenu + "EnterBossRaid");
			const string Row = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/ShareBossItemList/ShareBossItem1(Friend)/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Row + "HP/HpLabel"), 300), "no shared boss:\n" + game.Screen());
			Assert.Contains(Row + "RequestUser  \"Bram's boss\"", game.Screen());
			Assert.Contains(Row + "HP/HpLabel  \"8,000 / 20,000\"", game.Screen());

			GHGlobal.RaidGuardian.deck[GHGlobal.RaidGuardian.CurrentSelectIndex].guardians[0].eid = account.guardians[0].eid;
			game.Wait(30);
			game.Click(Row + "BtnEnter");
			const string Info = "MenuContentsUI2/Camera/Panel/MiddleAnchor/SharedBossInfo/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Info + "DefaultInfo/HpGroup/HpGauge/HpLabel  \"8,000 / 20,000\""), 300), "no boss information:\n" + game.Screen());
			game.Wait(30);
			game.Click(Info + "BtnChallenge");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "BossRaid01", 300), "the boss raid did not start:\n" + game.Screen());
			Assert.Equal(4, account.bossRaidStamina);
			Assert.Equal(9002, GHGlobal.instance.raidBossEnterResult.eidOpenUser);
			Assert.Equal(8000, GHGlobal.remainedRaidBossHp);

			// The player gives up after 3,000 damage (the pause's BtnGiveUp): the result window's share (BtnReGame) shares
			// Bram's boss, and its retry (BtnRetry) joins it again for a key.
			const string Stage = "StageUIRoot/Camera/Panel/MiddleAnchor/";
			Assert.True(game.RunUntil(() => BossRaidWarManager.instance != null && GHStage.IsFight, 900), "no raid fight");
			RaidBossStateUI.instance.SetHp(5000, 0f);
			game.Command("key Escape");
			game.Wait(15);
			game.Click(Stage + "RaidPauseUI/BtnGiveUp");
			game.Wait(15);
			game.Click(Stage + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Stage + "BossRaidResult/UI/BossInfo/HpGroup/HpLabel  \"5,000 / 20,000\""), 400), game.Screen());
			game.Click(Stage + "BossRaidResult/UI/BtnReGame");
			game.Wait(15);
			game.Click(Stage + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Stage + "OnlyConfirmUI/TextTitle  \"Shared\""), 300), game.Screen());
			Assert.Empty(game.Exceptions);
			game.Wait(15);
			game.Click(Stage + "OnlyConfirmUI/ConfirmButton");
			game.Wait(15);
			BossRaidWarManager first = BossRaidWarManager.instance;
			game.Click(Stage + "BossRaidResult/UI/BtnRetry");

			// The raid's end as the boss's death starts it (its HP shown 0; MonsterFSM: ClearBossRaid, ShowBossRaidResultUI):
			// the damage done to Bram's boss (BOSS_RAID_UNJOIN with him as the opener) on the result window.
			Assert.True(game.RunUntil(() => BossRaidWarManager.instance != null && BossRaidWarManager.instance != first && GHStage.IsFight, 900), "no raid fight");
			Assert.Equal(3, account.bossRaidStamina);
			RaidBossStateUI.instance.SetHp(0, 0f);	// the boss's HP at its death
			BossRaidWarManager.instance.ClearBossRaid();
			typeof(BossRaidWarManager).GetMethod("ShowBossRaidResultUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(BossRaidWarManager.instance, new object[] { true });
			const string Result = "StageUIRoot/Camera/Panel/MiddleAnchor/BossRaidResult/UI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Result + "BossInfo/HpGroup/HpLabel  \"0 / 20,000\""), 400), game.Screen());
			Assert.Contains(Result + "BossInfo/RaidDamage  \"5,000\"", game.Screen());
			Assert.Equal(0, shared.nNowHP);
			Assert.Contains(Result + "BtnHome/_Share  \"Home\"", game.Screen());
			game.Click(Result + "BtnHome");
			Assert.True(game.RunUntil(() => GameSession.InMainMenu, 600), "not back in the menu:\n" + game.Screen());
		});

		// Raid alarms, which only another player's act causes (the server stand-in sends them as that player's game
		// would, with no request of the player waiting): Bram, now a friend, shares the Goblin King he opened
		// (RESULT_BOSS_RAID_SHARE) and Aria fights the player's own boss (RESULT_BOSS_RAID_UNJOIN). The game server's
		// message switch keeps both as alarms; the menu's raid alarm button shows, its window lists them, and a row's
		// touch opens the boss raid screen with Bram's boss and empties the alarms. The boss information's skills and
		// story window opens and closes.
		[Fact]
		public void BossRaid_AlarmsOfAFriendsShareAndAnotherPlayersFight() => GameSession.Run(game =>
		{
			GameServer.Account account = game.Server.Account;
			account.FindCharacter(account.startCharType).level = 15;
			Data.CBossRaidOpenedInfo own = new Data.CBossRaidOpenedInfo { eidBossRaid = 1, nNowHP = 12000, nState = 1 };
			own.stOpenTime = AccountRecords.Time(DateTime.Now.AddMinutes(-10));
			own.stCloseTime = AccountRecords.Time(DateTime.Now.AddMinutes(110));
			account.openedBossRaids.Add(own);
			BefriendBram(game);
			const string Button = "MenuUI/MenuBtnUI/Camera/Panel/CenterAnchor/BtnRaidAlarm";
			Assert.DoesNotContain(Button + "\n", game.Screen());

			Data.CBossRaidOpenedInfo shared = new Data.CBossRaidOpenedInfo { eidBossRaid = 1, nNowHP = 8000, nState = 1, stOpenTime = own.stOpenTime, stCloseTime = own.stCloseTime };
			game.Server.FriendSharesBossRaid(account.friends.Find(f => f.nickName == "Bram"), shared);
			game.Server.PlayerFightsBossRaid(9001, own, 2000);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Button + "\n") && GHGlobal.instance.raidAlramMsgs.Count == 1, 300), "no raid alarm button:\n" + game.Screen());
			Assert.Equal(9002, Assert.Single(GHGlobal.instance.raidShareAlramMsgs).eidOpenUser);
			Assert.Equal(9001, GHGlobal.instance.raidAlramMsgs[0].idAccount.qwKey);
			Assert.Equal(2000, GHGlobal.instance.raidAlramMsgs[0].nDamagePoint);
			Assert.Equal(10000, own.nNowHP);

			game.Click(Button);
			const string Alarms = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/BossRaidAlarmList/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Alarms + "BossRaidAlarmItem2/Content"), 300), "no alarms:\n" + game.Screen());
			game.Click(Alarms + "BossRaidAlarmItem1");
			Assert.True(game.RunUntil(() => game.Screen().Contains("(Friend)/RequestUser  \"Bram's boss\""), 300), "no boss raid screen:\n" + game.Screen());
			Assert.DoesNotContain(Alarms, game.Screen());
			Assert.DoesNotContain(Button + "\n", game.Screen());
			Assert.Empty(GHGlobal.instance.raidAlramMsgs);

			game.Wait(30);
			game.Click("MenuUI/MenuMainItemListUI/AnchorCenter/Panel/ShareBossItemList/ShareBossItem1(MY)/BtnEnter");
			const string Info = "MenuContentsUI2/Camera/Panel/MiddleAnchor/SharedBossInfo/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Info + "BtnBossInfo"), 300), "no boss information:\n" + game.Screen());
			game.Wait(30);
			game.Click(Info + "BtnBossInfo");
			const string Story = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/RaidBossSkillNStory/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Story + "TextLabel  \"Swings his club"), 60), game.Screen());
			Assert.Contains(Story + "TabStory/Text  \"Story\"", game.Screen());
			game.Click(Story + "BtnClose");
			game.Wait(15);
			Assert.DoesNotContain(Story, game.Screen());
			Assert.Empty(game.Exceptions);
		});

		// An alarm whose boss raid (99) is in no raid list is left out; the window lists the other
		// one and empties the alarms.
		[Fact]
		public void BossRaid_AlarmOfAnUnlistedRaidIsLeftOut() => GameSession.Run(game =>
		{
			GameServer.Account account = game.Server.Account;
			account.FindCharacter(account.startCharType).level = 15;
			Data.CBossRaidOpenedInfo own = new Data.CBossRaidOpenedInfo { eidBossRaid = 1, nNowHP = 12000, nState = 1 };
			game.ReachMainMenu();
			game.Server.PlayerFightsBossRaid(9001, new Data.CBossRaidOpenedInfo { eidBossRaid = 99, nNowHP = 12000, nState = 1 }, 2000);
			game.Server.PlayerFightsBossRaid(9001, own, 2000);
			const string Button = "MenuUI/MenuBtnUI/Camera/Panel/CenterAnchor/BtnRaidAlarm";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Button + "\n") && GHGlobal.instance.raidAlramMsgs.Count == 2, 300), "no raid alarm button:\n" + game.Screen());
			game.Click(Button);
			const string Alarms = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/BossRaidAlarmList/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Alarms + "BossRaidAlarmItem1/Content"), 300), "no alarms:\n" + game.Screen());
			Assert.DoesNotContain(Alarms + "BossRaidAlarmItem2", game.Screen());
			Assert.Empty(GHGlobal.instance.raidAlramMsgs);
		});

		// A boss raid's result mail (type 8, eMAIL_TYPE_BOSS_RAID_MAIN; its text the boss, its HP and each joiner's id,
		// nickname, damage and reward flags) opens the raid result window from the mail list: the finder Bram with
		// his damage and Aria's row with hers, ranked second behind him; Close shuts it. A guild raid's result mail
		// (type 22) has its own note; a delete the server refuses keeps it.
		[Fact]
		public void BossRaid_ResultMailShowsTheFinderAndTheJoiners() => GameSession.Run(game =>
		{
			game.Server.Account.mails.Clear();
			game.Server.Account.mails.Add(new GameServer.Mail { eid = 405, type = (short)eMAIL_TYPE.eMAIL_TYPE_BOSS_RAID_MAIN, rewardType = (int)REWARD_TYPE.eREWARD_NONE, sendTime = DateTime.Now.AddHours(-1),
				text = "1&20000&2&9002&Bram&12000&4368&9001&Aria&8000&65536" });
			game.Server.Account.mails.Add(new GameServer.Mail { eid = 406, type = (short)eMAIL_TYPE.eMAIL_TYPE_GUILD_BOSS_RAID_MAIN, rewardType = (int)REWARD_TYPE.eREWARD_NONE, sendTime = DateTime.Now.AddHours(-2),
				text = "1&20000&1&9001&Aria&8000&65536" });
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnMail");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/Mail/MailTypeTaps/TabOtherList");
			game.Wait(15);
			game.Click("MenuUI/MenuMainItemListUI/AnchorCenter/Panel/ReceiveMailBoxList/ReceiveMailBox(Clone)0");
			const string Content = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/ViewRaidResultMailContent/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Content + "OpenerTr/OpenerName  \"<color=#00d2ff>Bram</color>\""), 300), "no raid result:\n" + game.Screen());
			Assert.Contains(Content + "OpenerTr/OpenerDamage  \"12,000\"", game.Screen());
			Assert.Contains("/Damage  \"8,000\"", game.Screen());
			Assert.Contains(Content + "FighterItem/RankName  \"2. Aria\"", game.Screen());
			Assert.Contains("MiddleAnchor/ViewRaidResultMail/BtnDelete/Text  \"Delete\"", game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ViewRaidResultMail/BtnClose");
			game.Wait(15);
			Assert.DoesNotContain(Content, game.Screen());
			Assert.DoesNotContain("MiddleAnchor/ViewRaidResultMail/", game.Screen());
			game.Click("MenuUI/MenuMainItemListUI/AnchorCenter/Panel/ReceiveMailBoxList/ReceiveMailBox(Clone)1");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Content + "ViewRaidResultMailContent_Text3  \"The guild raid's rewards come in separate mails.\""), 300), game.Screen());
			// A delete the server refuses (the mail is gone there) shows its error and keeps the mail.
			game.Server.Account.mails.RemoveAll(m => m.eid == 406);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ViewRaidResultMail/BtnDelete");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The server refused the request."), 300), game.Screen());
			Assert.DoesNotContain("The mail was deleted.", game.Screen());
			Assert.NotNull(MailManager.instance.FindMail(406));
			Assert.Empty(game.Exceptions);
		});

		// From the main menu the player takes Bram's friend request and comes back to the main menu.
		static void BefriendBram(GameSession game)
		{
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnFriend");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/Friend/TabRequest");
			game.Wait(30);
			game.Click("MenuUI/MenuMainItemListUI/AnchorCenter/Panel/FriendListItemBoxList/FriendListItemBox/ButtonChallenge");
			Assert.True(game.RunUntil(() => GHGlobal.instance.friendInfos.Exists(f => f.userNickName == "Bram"), 300), "Bram did not become a friend");
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/OnlyConfirmUI/ConfirmButton");
			game.Wait(30);
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/BtnBack");
			Assert.True(game.RunUntil(() => game.Screen().Contains("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnAttackMonster\n"), 300), "no main menu:\n" + game.Screen());
			game.Wait(30);
		}

		const string GuildScreen = "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/";
		const string GuildRow = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/ShareBossItemList/ShareBossItem1(MY)/";

		// The account in Dawnguard with that class, to the guild raid screen from the guild window.
		static GameServer.Guild ReachGuildRaid(GameSession game, GUILD_CLASS guildClass)
		{
			GameServer.Guild dawnguard = game.Server.Guilds.Find(g => g.name == "Dawnguard");
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = game.Server.Account.accountKey, nickName = "Hunter", guildClass = (int)guildClass });
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuild");
			Assert.True(game.RunUntil(() => game.Screen().Contains(GuildScreen + "GuildInfo/BtnGuildRaid"), 300), "no guild window:\n" + game.Screen());
			game.Wait(30);
			game.Click(GuildScreen + "GuildInfo/BtnGuildRaid");
			Assert.True(game.RunUntil(() => game.Screen().Contains(GuildRow + "BtnEnter"), 300), "no guild raid screen:\n" + game.Screen());
			Assert.Equal(MenuBtnTopUI.TopMenuMode.GuildRaidInfo, MenuBtnTopUI.topMenuMode);
			return dawnguard;
		}

		// The guild's sub-master calls the guild boss for its 300 guild points (GUILD_BOSS_CALL): the
		// guild has 100 left and the boss is open with full HP on the guild raid screen; then fights it
		// with one of the account's 3 tries (the client's top).
		[Fact]
		public void GuildRaid_SubMasterCallsTheGuildBoss() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = ReachGuildRaid(game, GUILD_CLASS.OPERATE);
			Assert.Contains(GuildRow + "RemainTime  \"300\"", game.Screen());
			Assert.Contains("MenuContentsUI2/Camera/Panel/MiddleAnchor/BossRaidInfo/GuildRaidObject/CanTryCount/Text  \"3 / 3\"", game.Screen());

			game.Click(GuildRow + "BtnEnter");
			const string Info = "MenuContentsUI2/Camera/Panel/MiddleAnchor/SharedBossInfo/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Info + "BtnChallenge/Text1  \"300\""), 300), "no call window:\n" + game.Screen());
			game.Wait(30);
			game.Click(Info + "BtnChallenge");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Call the guild boss for 300 guild points?"), 60), game.Screen());
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(GuildRow + "RemainTime  \"<color=#c1a169>Time left</color> <color=#72ff00>01:59</color>\""), 300), "the boss was not called:\n" + game.Screen());
			Assert.Contains(GuildRow + "HP/HpLabel  \"50,000 / 50,000\"", game.Screen());
			Assert.Equal(100, dawnguard.point);
			Assert.Equal(1, dawnguard.openedBossRaids[0].nState);
			Assert.Equal(100, GuildManager.instance.MyGuildInfo.nGuildPoint);

			// The called boss is fought for one of the account's guild boss tries (BOSS_RAID_JOIN, type 1).
			GHGlobal.RaidGuardian.deck[GHGlobal.RaidGuardian.CurrentSelectIndex].guardians[0].eid = game.Server.Account.guardians[0].eid;
			game.Wait(30);
			game.Click(GuildRow + "BtnEnter");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Info + "BtnChallenge/Text1  \"1\""), 300), "no guild boss information:\n" + game.Screen());
			Assert.Contains(Info + "BtnChallenge/Text  \"Fight\"", game.Screen());
			Assert.Contains(Info + "HelperlInfo/_Helper  \"Fight the boss with your raid deck.", game.Screen());
			game.Wait(30);
			game.Click(Info + "BtnChallenge");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "BossRaid01", 300), "the guild raid did not start:\n" + game.Screen());
			Assert.Equal(2, game.Server.Account.guildBossStamina);
			Assert.Equal(50000, GHGlobal.remainedRaidBossHp);
		});

		// A guild boss that was beaten (closed, 30,000 and 20,000 damage of its 50,000 HP): its row's
		// result button shows who hit it (BOSS_RAID_HISTORY) and that it was defeated.
		[Fact]
		public void GuildRaid_ShowsTheClearHistory() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = game.Server.Guilds.Find(g => g.name == "Dawnguard");
			Data.CBossRaidOpenedInfo closed = new Data.CBossRaidOpenedInfo { eidBossRaid = 2, nNowHP = 0, nState = 3, sBossRaidType = 1 };
			closed.stOpenTime = AccountRecords.Time(DateTime.Now.AddHours(-2));
			closed.stCloseTime = AccountRecords.Time(DateTime.Now.AddHours(1));
			dawnguard.openedBossRaids.Add(closed);
			dawnguard.bossRaidAttacks.Add(new GameServer.BossRaidAttack { eidBossRaid = 2, eidAttacker = 9001, nDamagePoint = 30000, nNowHP = 20000 });
			dawnguard.bossRaidAttacks.Add(new GameServer.BossRaidAttack { eidBossRaid = 2, eidAttacker = game.Server.Account.accountKey, nDamagePoint = 20000, nNowHP = 0 });
			ReachGuildRaid(game, GUILD_CLASS.MEMBER);

			game.Click(GuildRow + "BtnEnter");
			const string History = "MenuContentsUI2/Camera/Panel/MiddleAnchor/BossClearHistory/UI/GuideText/";
			const string Hits = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/BossClearHistoryList/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Hits + "BossClearHistoryItem2/Name"), 300), "no clear history:\n" + game.Screen());
			string screen = game.Screen();
			Assert.Contains(History + "BossClearHistoryText1  \"Goblin King was defeated!\"", screen);
			Assert.Contains(Hits + "BossClearHistoryItem1/Name  \"1. Aria  30,000\"", screen);
			Assert.Contains(Hits + "BossClearHistoryItem2/Name  \"2. Hunter  20,000\"", screen);
		});

		// A player whose best hero is level 1 finds both entries locked, each showing the level it opens at.
		[Fact]
		public void Raids_LockedBelowTheirLevels() => GameSession.Run(game =>
		{
			ReachHuntMenu(game);

			string screen = game.Screen();
			Assert.Contains(HuntMenu + "EnterBossRaid/MainImage_Lock/EnterLevel  \"Lv 15\"", screen);
			Assert.Contains(HuntMenu + "EnterPartyPlay/MainImage_Lock/EnterLevel  \"Lv 5\"", screen);
			Assert.False(GameObject.Find("AttackMonsterMenu").transform.FindChild("EnterBossRaid").GetComponent<Collider>().enabled);
			Assert.False(GameObject.Find("AttackMonsterMenu").transform.FindChild("EnterPartyPlay").GetComponent<Collider>().enabled);
		});

		// A level 5 hero enters the party lobby (NET_ENTER_LOBBY): the party play screen shows
		// the hero, the stages pushed at check-in and today's reward counts; then a room.
		[Fact]
		public void PartyPlay_EntersTheLobbyAndCreatesARoom() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 5;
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

			// A room of the chosen stage (NET_CREATE_ROOM): the hero alone is its master, the boss
			// takes the party's top level + 5 (a spread of 0), and the start stays off until
			// another member is ready. Closing the room to others (NET_STATUS) shows it closed.
			game.Wait(30);
			game.Click(Screen + "RightUI/StageList/BtnCreateRoom");
			const string Member = Screen + "RightUI/AttendUserList/UserInfo_0/Exist/Title/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Member + "lblName  \"Hunter\""), 300), "no room:\n" + game.Screen());
			screen = game.Screen();
			Assert.Contains(Member + "lblLev  \"Lv 5\"", screen);
			Assert.Contains(Screen + "LeftMiddleUI/StageInfo/DetailInfo/Text/lblBossLevel  \"10\"", screen);
			Assert.Contains(Screen + "RightUI/AttendUserList/ClickBnt/lblText  \"Start\"", screen);
			Assert.False(GameObject.Find("PartyPlayRoomUI").transform.FindChild("RightUI/AttendUserList/ClickBnt/BG").GetComponent<Collider>().enabled);
			Assert.Contains(Screen + "LeftMiddleUI/StageInfo/OpenInfo/BtnOpen/lblIsOpen  \"Open\"", screen);
			game.Wait(30);
			game.Click(Screen + "LeftMiddleUI/StageInfo/OpenInfo/BtnOpen/BG");
			Assert.True(game.RunUntil(() => game.Screen().Contains("OpenInfo/BtnOpen/lblIsOpen  \"Closed\""), 300), "the room did not close:\n" + game.Screen());
			Assert.Equal(0, PartyPlayManager.instance.RoomInfo.isOpen);

			// Back leaves the room (NET_EXIT_ROOM) for the lobby's stage list.
			game.Wait(30);
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/BtnBack");
			Assert.True(game.RunUntil(() => PartyPlayManager.instance.RoomInfo == null && game.Screen().Contains(Screen + "RightUI/StageList/BtnCreateRoom"), 300), "the room was not left:\n" + game.Screen());
		});

		// The party play screen of a level 5 hero, from the hunt menu.
		static void ReachPartyLobby(GameSession game, bool inMainMenu = false)
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 5;
			ReachHuntMenu(game, inMainMenu);
			game.Click(HuntMenu + "EnterPartyPlay");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Party + "RightUI/StageList/BtnAttendRoom"), 300), "no party play screen:\n" + game.Screen());
			game.Wait(30);
		}

		const string Party = "MenuContentsUI/Camera/Panel/MiddleAnchor/PartyPlayRoomUI/";

		// Joining a random room of the chosen stage (NET_ENTER_RANDOM_ROOM): no other player has
		// one open, so the server refuses and the player stays in the lobby without a room.
		[Fact]
		public void PartyPlay_RandomJoinFindsNoRoom() => GameSession.Run(game =>
		{
			ReachPartyLobby(game);

			game.Click(Party + "RightUI/StageList/BtnAttendRoom");
			Assert.True(game.RunUntil(() => game.Screen().Contains("OnlyConfirmUI/LabelDescription  \"The server refused the request.\""), 300), "no refusal:\n" + game.Screen());
			Assert.Null(PartyPlayManager.instance.RoomInfo);
			Assert.Contains(Party + "RightUI/StageList/BtnCreateRoom", game.Screen());
		});

		// The master of a new room invites a friend into an empty slot: the friends the game knows
		// (Bram, whose request the player takes first) that FRIEND_CONNECT_CHK lists on line; the
		// chosen one goes out in FRIEND_ROOM_INVITATION.
		[Fact]
		public void PartyPlay_InvitesAFriendToTheRoom() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 5;	// before the login: party play opens at 5
			BefriendBram(game);
			ReachPartyLobby(game, true);
			game.Click(Party + "RightUI/StageList/BtnCreateRoom");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Party + "RightUI/AttendUserList/UserInfo_1/Empty/BG\n"), 300), "no room:\n" + game.Screen());
			game.Wait(30);

			game.Click(Party + "RightUI/AttendUserList/UserInfo_1/Empty/BG");
			const string Pick = "MenuContentsUI2/Camera/Panel/MiddleAnchor/SelectFriend/";
			const string Row = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/SelectFriendItemList/SelectFriendItem/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Row + "FriendName  \"Bram\""), 300), "no friend list:\n" + game.Screen());
			Assert.Contains(Pick + "Title  \"Invite friends\"", game.Screen());
			game.Wait(30);
			game.Click(Row + "Checkbox");
			game.Wait(30);
			game.Click(Pick + "BtnSelect");
			Assert.True(game.RunUntil(() => game.Server.roomInvitations.Count == 1, 300), "no invitation:\n" + game.Screen());
			Assert.Equal(game.Server.Account.friends.Find(f => f.nickName == "Bram").eid, game.Server.roomInvitations[0]);

			// The friend's game is not there to take the invitation: the slot stays empty.
			game.Wait(30);
			Assert.Single(PartyPlayManager.instance.RoomInfo.users);
		});
	}
}
