using Xunit;

namespace Game.Tests
{
	// The guild war jobs from the guild window against the server stand-in (GuildWar.cs): the account
	// is the master of Dawnguard, which the server matches with IronWolves, in the battle phase.
	public class GuildWarJobTests
	{
		const string Bottom = "MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/";
		const string Window = "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/";
		const string War = "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWarInfo/";
		const string Tactics = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildWarDefensiveTactics/";
		const string Defender = Tactics + "GuildWarDefender/";
		const string Boxes = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItemList/";
		const string Card = Tactics + "GuildWarCard/";
		const string Cards = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuildWarBoxUI/GuildWarCardItemList/";
		const string Ranks = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuildWarBoxUI/GuildWarRankingItemList/";
		const string Camp = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildWarCamp/";
		const string Mercenaries = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuildWarBoxUI/GuildWarMercenaryItemList/";
		const string History = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuildWarBoxUI/GuildWarHistoryItemList/";
		const string Map = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel4/GuildWarMemberBoxList/";
		const string Member = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildWarMember/";
		const string Result = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildWarResult/";
		const string Enemy = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildWarEnemyDefensiveTactics/";
		const string Dialogs = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";

		// The guild window's guild war button asks for both guilds' standing (GET_GUILDWAR_INFO),
		// the camp, the schedule and the rank list: the screen shows both guilds, their scores and
		// ranks and the battle phase.
		[Fact]
		public void GuildWar_Info() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			game.Server.GuildWarOf(10002).score = 7;
			game.Server.GuildWarOf(10002).elo = 1200;
			game.Server.GuildWarOf(10002).cards.Card1_ID = 903;
			OpenGuildWar(game);
			Assert.True(game.RunUntil(() => game.Screen().Contains(War + "InfoGroup/CenterAnchor/OurGroup/OurGuildRank  \"[48ff00]1000pts[-] [c5b49c]2. place[-]\""), 120), game.Screen());
			string screen = game.Screen();
			Assert.Contains(War + "InfoGroup/CenterAnchor/OurGroup/OurGuildName  \"Dawnguard\"", screen);
			Assert.Contains(War + "InfoGroup/CenterAnchor/EnemyGroup/EnemyGuildRank  \"[48ff00]1200pts[-] [c5b49c]1. place[-]\"", screen);
			Assert.Contains(War + "InfoGroup/TopAnchor/TopGroup/HpGroup/EnemyGuild/Text  \"7\"", screen);
			Assert.Contains(War + "InfoGroup/TopAnchor/TopGroup/MainGroup/ScheduleState  \"Battle\"", screen);
			Assert.Contains(War + "InfoGroup/BottomLeftAnchor/PointInfoBox/InfoBox/AttackChance/Text  \"2 / 2\"", screen);
			Assert.Equal(10002, GuildWarManager.instance._ourGuildWarMatchInfo.MatchGuildUID);
			Assert.Equal(GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE, GuildWarManager.instance.guildwarScheduleState);

			// The enemy's tactics: IronWolves' cards.
			game.Click(War + "BtnGroup/RightBottomAnchor/BtnEnemyInfo");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Enemy + "InfoGroup/CardBox/Position0\n"), 60), game.Screen());
			Assert.Equal(903, GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card1_ID);
			game.Click(Enemy + "BtnConfirm");
			game.Wait(5);

			// The master signs the guild up (GUILDWAR_SET_ATTEND_INFO).
			game.Click(War + "InfoGroup/CenterAnchor/AttendButtonGroup/AttendToggle");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Your guild signed up for the guild war."), 300), game.Screen());
			Assert.True(game.Server.GuildWarOf(10001).attend);
			Assert.True(GuildManager.instance.MyGuildInfo.IsGuildWarAttend);

			// With no defence deck of its own the account may not attack Bram (GuildWarMember.MessageAttack).
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Map + "Position0/GuildWarMemberBox0/TextBox/TextBoxText  \"Bram\""), 120), game.Screen());
			game.Click(Map + "Position0/GuildWarMemberBox0");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Member + "EnemyGuildMember/ID  \"0. Bram\""), 60), game.Screen());
			game.Click(Member + "EnemyGuildMember/BtnAttack");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Set your guild war defence deck before you attack."), 60), game.Screen());
		});

		// Escape as soon as the screen shows, before its map has loaded: the screen closes and the guild
		// window comes back.
		[Fact]
		public void GuildWar_CloseBeforeTheMapLoads() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			game.ReachMainMenu();
			game.Click(Bottom + "BtnGuild");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "GuildInfo/MyGuildInfo/GuildName/GuildName  \"Dawnguard\""), 300), game.Screen());
			game.Click(Window + "GuildInfo/BtnGuildWar");
			Assert.True(game.RunUntil(() => GuildWarInfo.IsActive, 300), game.Screen());
			game.Command("key Escape");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "GuildInfo/MyGuildInfo/GuildName/GuildName  \"Dawnguard\""), 120), game.Screen());
			Assert.False(GuildWarInfo.isOpenedGuildWar);
			Assert.Empty(game.Exceptions);
		});

		// After the battle the screen shows the result (the scores of GET_GUILDWAR_INFO):
		// Dawnguard 12, IronWolves 9; the winner's flag shines.
		[Fact]
		public void GuildWar_Result() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			game.Server.GuildWarOf(10001).score = 12;
			game.Server.GuildWarOf(10002).score = 9;
			OpenGuildWar(game);
			game.Wait(15);
			game.Click(War + "BtnGroup/RightTopAnchor/BtnClose");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "GuildInfo/BtnGuildWar\n"), 60), game.Screen());
			game.Server.GuildWar.phase = (int)GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_RESULT_UPDATE;
			game.Click(Window + "GuildInfo/BtnGuildWar");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Result + "Title  \"Your guild won the guild war!\""), 300), game.Screen());
			string screen = game.Screen();
			Assert.Contains(Result + "OurGroup/Point  \"12\"", screen);
			Assert.Contains(Result + "EnemyGroup/Name  \"IronWolves\"", screen);
			Assert.Contains(War + "InfoGroup/TopAnchor/TopGroup/MainGroup/ScheduleState  \"Results\"", screen);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Result + "OurGroup/Flag/gemShineEffect/Particle System\n"), 120), game.Screen());
		});

		// In the battle preparation the defence deck (GuildWarDefender) takes guardians up to the cost
		// cap: three over a cap of 2 are refused without a request; two are saved
		// (GUILDWAR_SET_DEFENCE_GUARDIAN) and come back chosen when the window opens again.
		[Fact]
		public void GuildWar_DefenceDeck() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			game.Server.GuildWar.phase = (int)GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY;
			GameServer.GuildWarStanding standing = game.Server.GuildWarOf(10001);
			OpenGuildWar(game);
			int level = GHGlobal.instance.userInfo.MaxLevel;
			GlobalData.instance.costAttributeMap[level] = new GlobalData.CostAttribute(level, 10, 10, 10, 10, 100, 100, 100, 100, 10, 2, 1);
			OpenTactics(game, "  \"0 / 2\"");
			for (int i = 0; i < 3; ++i)
				game.Click(Boxes + "GuildWarDefensiveTacticsItem2" + i);
			Assert.Contains(Defender + "InfoGroup/LabelGroup/Cost  \"[ff0000]3 / 2[-]\"", game.Screen());
			game.Click(Defender + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The guardians cost more than your cap."), 60), game.Screen());
			Assert.Empty(standing.defence);
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Click(Boxes + "GuildWarDefensiveTacticsItem22");
			Assert.Contains(Defender + "InfoGroup/LabelGroup/Cost  \"2 / 2\"", game.Screen());
			game.Click(Defender + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Your defence deck was saved."), 300), game.Screen());
			Assert.Equal(2, standing.defence.Count);
			Assert.All(standing.defence, g => Assert.Contains(game.Server.Account.guardians, a => a.eid == g.eid));
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");

			game.Click(Defender + "BtnClose");
			game.Wait(15);
			OpenTactics(game, "  \"2 / 2\"");
			Assert.Contains(Defender + "SelecetedGroup/SelectedGuardianIcon1/GuardianBox_General\n", game.Screen());
			Assert.DoesNotContain(Defender + "SelecetedGroup/SelectedGuardianIcon2/GuardianBox_General\n", game.Screen());
			Assert.Equal(2, GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[game.Server.Account.accountKey].Count);
		});

		// The cards (GuildWarCard, battle preparation): a fourth card is not taken, three costing
		// 450 points are more than the guild's 400 and refused without a request; with the third
		// slot emptied the two are set for the guild (GUILDWAR_SET_CARD_LIST).
		[Fact]
		public void GuildWar_Cards() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			game.Server.GuildWar.phase = (int)GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY;
			GameServer.GuildWarStanding standing = game.Server.GuildWarOf(10001);
			OpenGuildWar(game);
			OpenTactics(game, "");
			game.Click(Tactics + "Tab/TabCard");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Cards + "GuildWarCardItem3/titleLabel  \"Cut Stars\""), 60), game.Screen());
			for (int i = 0; i < 4; ++i)
				game.Click(Cards + "GuildWarCardItem" + i);
			string screen = game.Screen();
			Assert.Contains(Card + "CardGroup/Card3/Explanation  \"Short Fight\"", screen);
			Assert.Contains(Card + "InfoGroup/_GuildPoint  \"[ff0000]450[-]\"", screen);
			game.Click(Card + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The guild does not have enough points."), 60), game.Screen());
			Assert.Equal(0, standing.cards.Card1_ID);
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Click(Card + "CardGroup/Card3");
			Assert.Contains(Card + "InfoGroup/_GuildPoint  \"[ffffff]250[-]\"", game.Screen());
			game.Click(Card + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The guild's cards were set."), 300), game.Screen());
			Assert.Equal(new[] { 901, 902, 0 }, new[] { standing.cards.Card1_ID, standing.cards.Card2_ID, standing.cards.Card3_ID });
			Assert.Equal(902, GuildWarManager.instance._ourGuildWarMatchInfo.CardList.Card2_ID);
		});

		// The ranking button lists the guilds by their rating (GUILDWAR_RANK_LIST).
		[Fact]
		public void GuildWar_Rank() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			game.Server.GuildWarOf(10003).elo = 1300;
			game.Server.GuildWarOf(10003).win = 4;
			OpenGuildWar(game);
			game.Click(War + "BtnGroup/RightBottomAnchor/BtnRanking");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Ranks + "GuildWarRankingItem0/LabelGroup/_Nickname  \"Starfall\""), 300), game.Screen());
			string screen = game.Screen();
			Assert.Contains(Ranks + "GuildWarRankingItem0/SpriteGroup/_PointLabel  \"1300\"", screen);
			Assert.Contains(Ranks + "GuildWarRankingItem1/LabelGroup/_Number  \"2nd\"", screen);
			Assert.Contains(Ranks + "GuildWarRankingItem5/LabelGroup/_Nickname", screen);
			Assert.DoesNotContain(Ranks + "GuildWarRankingItem6", screen);
		});

		// The camp (battle preparation): Aria's mercenary of the account file is listed
		// (GUILDWAR_GET_CAMP_GUARDIAN); a guardian of the defence deck is refused as the account's
		// mercenary, another one is registered (GUILDWAR_SET_CAMP_GUARDIAN).
		[Fact]
		public void GuildWar_Camp() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			game.Server.GuildWar.phase = (int)GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE_READY;
			GameServer.GuildWarStanding standing = game.Server.GuildWarOf(10001);
			long key = game.Server.Account.accountKey;
			standing.defence.Add(new GUILDWAR_GUARDIAN { eid = 301, cid = 800001, nLev = 1, eidUser = key });
			OpenGuildWar(game);
			game.Click(War + "BtnGroup/RightBottomAnchor/BtnCamp");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Mercenaries + "GuildWarMercenaryItem0/PlayerName  \"Aria\""), 300), game.Screen());
			game.Click(Camp + "Tab/TabRegister");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Boxes + "GuildWarDefensiveTacticsItem20/"), 60), game.Screen());
			string defender = null, other = null;
			foreach (GuildWarDefensiveTacticsListBox box in GuildWarCamp_MyMercenary.instance.guardianChangeBoxs)
			{
				if (box.guardianInfo.itemUID == 301)
					defender = box.name;
				else if (box.guardianInfo.itemUID == 302)
					other = box.name;
			}
			game.Click(Boxes + defender);
			Assert.True(game.RunUntil(() => game.Screen().Contains("This guardian is in your defence deck."), 60), game.Screen());
			game.Click(Boxes + other);
			game.Click(Camp + "GuildWarCamp_MyMercenary/BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Your mercenary was registered."), 300), game.Screen());
			Assert.Equal(302, standing.camp.Find(g => g.eidUser == key).eid);
			Assert.Equal(302, GHGlobal.instance.userInfo.myGuildWarMercenary);
		});

		// The history (GUILDWAR_GET_BATTLE_LOG) of the account file's battles: Aria's attack on Bram
		// for 3 stars on our tab, Bram's on Aria for 2 on the enemy's.
		[Fact]
		public void GuildWar_History() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			OpenGuildWar(game);
			game.Click(War + "BtnGroup/RightBottomAnchor/BtnHistory");
			Assert.True(game.RunUntil(() => game.Screen().Contains(History + "GuildWarHistoryItem0/LabelGroup/IDGroup/_Nickname  \"Aria\""), 300), game.Screen());
			Assert.Contains(History + "GuildWarHistoryItem0/LabelGroup/Attack1Group/_Defender1  \"Bram\"", game.Screen());
			Assert.Contains(History + "GuildWarHistoryItem0/SpriteGroup/_PointLabel  \"3\"", game.Screen());
			Assert.Contains(History + "GuildWarHistoryItem0/LabelGroup/IDGroup/_Number  \"1\"", game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildWarHistory/Tab/TabEnemy");
			Assert.True(game.RunUntil(() => game.Screen().Contains(History + "GuildWarHistoryItem0/LabelGroup/IDGroup/_Nickname  \"Bram\""), 60), game.Screen());
			Assert.Contains(History + "GuildWarHistoryItem0/LabelGroup/Attack1Group/_Defender1  \"Aria\"", game.Screen());
			Assert.Contains(History + "GuildWarHistoryItem0/SpriteGroup/_PointLabel  \"2\"", game.Screen());
		});

		// Our side of the map (the ally button) shows a box for each member with a defence deck
		// (GUILDWAR_GET_DEFENCE_GUARDIAN); the account's box opens its member window with the two
		// defence guardians.
		[Fact]
		public void GuildWar_Member() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			long key = game.Server.Account.accountKey;
			GameServer.GuildWarStanding standing = game.Server.GuildWarOf(10001);
			standing.defence.Add(new GUILDWAR_GUARDIAN { eid = 302, cid = 800002, nLev = 3, eidUser = key });
			standing.defence.Add(new GUILDWAR_GUARDIAN { eid = 306, cid = 800001, nLev = 30, eidUser = key, deployIndex = 1 });
			OpenGuildWar(game);
			Assert.True(game.RunUntil(() => GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(key), 120));
			game.Wait(5);
			game.Click(War + "BtnGroup/RightTopAnchor/BtnChangeAlly");
			string box = Map + "Position0/GuildWarMemberBox" + GuildManager.instance.MyGuildMember.FindIndex(m => m.eidUser == key);
			Assert.True(game.RunUntil(() => game.Screen().Contains(box + "/TextBox/TextBoxText  \"Hunter\""), 60), game.Screen());
			Assert.Contains(box + "/NumberBox/NumberText  \"0\"", game.Screen());
			game.Click(box);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Member + "OurGuildMember/ID  \"0. Hunter\""), 60), game.Screen());
			Assert.Contains(Member + "OurGuildMember/GuardianBoxPosition/Position1/GuardianBox_General\n", game.Screen());
			Assert.DoesNotContain(Member + "OurGuildMember/GuardianBoxPosition/Position2/GuardianBox_General", game.Screen());
		});

		// In the battle the enemy member's box (Bram, who defends with one guardian in the account
		// file) opens his window; the attack button opens the attack deck without the account's defender; one
		// guardian attacks (GUILDWAR_ENTER_ATTACK, the reply names the enemy's card) and the battle
		// stage loads (the fight itself runs there).
		// Needs stubs/GameServer/Guild.cs OnGuildMemberList to write the members' guild war fields
		// (GuildWarMemberFields, GuildWar.cs): with them the enemy's boxes show.
		[Fact]
		public void GuildWar_Attack() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			long key = game.Server.Account.accountKey;
			GameServer.GuildWarStanding ours = game.Server.GuildWarOf(10001);
			ours.defence.Add(new GUILDWAR_GUARDIAN { eid = 301, cid = 800001, nLev = 1, eidUser = key });
			// IronWolves set one ban, the Fire slime's (the two left 0 are the ordinary monsters' group 0).
			game.Server.GuildWarOf(10002).bans = new GUILDWAR_BEN_LIST { Ben3_ID = 800004 };
			OpenGuildWar(game);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Map + "Position0/GuildWarMemberBox0/TextBox/TextBoxText  \"Bram\""), 120), game.Screen());
			game.Click(Map + "Position0/GuildWarMemberBox0");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Member + "EnemyGuildMember/ID  \"0. Bram\""), 60), game.Screen());
			game.Click(Member + "EnemyGuildMember/BtnAttack");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Member + "GuildWarAttack/GuildWarDefender/InfoGroup/LabelGroup/Cost  \"0 / "), 120), game.Screen());
			foreach (GuildWarDefensiveTacticsListBox box in GuildWarDefender.attackerInstance.guardianChangeBoxs)
				Assert.NotEqual(301, box.guardianInfo.itemUID);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Boxes + "GuildWarDefensiveTacticsItem20/"), 60), game.Screen());
			// Five guardians are listed; the Fire slime's ban bars the Slime of another star grade (306).
			Assert.Equal(5, GuildWarDefender.attackerInstance.guardianChangeBoxs.size);
			foreach (GuildWarDefensiveTacticsListBox box in GuildWarDefender.attackerInstance.guardianChangeBoxs)
				Assert.Equal(box.guardianInfo.itemUID != 306, box.collider.enabled);
			game.Click(Member + "GuildWarAttack/GuildWarDefender/BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Choose at least one guardian to attack with."), 60), game.Screen());
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Click(Boxes + "GuildWarDefensiveTacticsItem20");
			game.Click(Member + "GuildWarAttack/GuildWarDefender/BtnConfirm");
			Assert.True(game.RunUntil(() => GHGlobal.instance.matchPlayerInfo.matchGameType == Server.MatchGameType.GuildWar, 120), game.Screen());
			GameServer.GuildWarBattle battle = Assert.Single(ours.battles.FindAll(b => b.attacker == key));
			Assert.Equal(9002, battle.defender);
			Assert.Equal(-1, battle.score);
			Assert.Equal(902, GuildWarManager.instance._enemyCurrentCard.CardID);
			Assert.Single(GuildWarManager.instance._OurGuardianInfos);
		});

		// The bans (GuildWarBanList, the tactics' third tab) list the table's guardians of six stars
		// or more, the Red Dragon; the fire filter hides it. The master bans it
		// (GUILDWAR_SET_BEN_LIST) and the tab shows it banned when it opens again.
		[Fact]
		public void GuildWar_BanList() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			GameServer.GuildWarStanding standing = game.Server.GuildWarOf(10001);
			OpenGuildWar(game);
			OpenTactics(game, "");
			game.Click(Tactics + "Tab/TabBanList");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Boxes + "GuildWarDefensiveTacticsItem0\n"), 60), game.Screen());
			Assert.DoesNotContain(Boxes + "GuildWarDefensiveTacticsItem1\n", game.Screen());
			game.Click(Bans + "AttributeIconGroup/Fire");
			Assert.True(game.RunUntil(() => !game.Screen().Contains(Boxes + "GuildWarDefensiveTacticsItem0\n"), 30), game.Screen());
			game.Click(Bans + "AttributeIconGroup/Fire");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Boxes + "GuildWarDefensiveTacticsItem0\n"), 30), game.Screen());
			game.Click(Boxes + "GuildWarDefensiveTacticsItem0");
			Assert.Contains(Boxes + "Checkmark0\n", game.Screen());
			Assert.Equal(800005, Assert.Single(GuildWarBanList.instance.GetEnteringIDList()));
			game.Click(Bans + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The guild's ban list was set."), 300), game.Screen());
			Assert.Equal(new[] { 800005, 0, 0 }, new[] { standing.bans.Ben1_ID, standing.bans.Ben2_ID, standing.bans.Ben3_ID });
			Assert.Equal(800005, GuildWarManager.instance._ourGuildWarMatchInfo.BenList.Ben1_ID);
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");

			game.Click(Tactics + "Tab/TabCard");
			game.Wait(15);
			game.Click(Tactics + "Tab/TabBanList");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Boxes + "Checkmark0\n"), 60), game.Screen());
		});

		const string Bans = Tactics + "GuildWarBanList/";

		// From the main menu the guild window and its guild war button.
		static void OpenGuildWar(GameSession game)
		{
			game.ReachMainMenu();
			game.Click(Bottom + "BtnGuild");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "GuildInfo/MyGuildInfo/GuildName/GuildName  \"Dawnguard\""), 300), game.Screen());
			game.Click(Window + "GuildInfo/BtnGuildWar");
			Assert.True(game.RunUntil(() => game.Screen().Contains(War + "InfoGroup/CenterAnchor/EnemyGroup/EnemyGuildName  \"IronWolves\""), 300), game.Screen());
		}

		// The tactics button, until the defence deck shows its cost; no tab throws as the window opens.
		static void OpenTactics(GameSession game, string cost)
		{
			LogTee log = new LogTee();
			game.Click(War + "BtnGroup/RightBottomAnchor/BtnTactics");
			bool shown = game.RunUntil(() => game.Screen().Contains(Defender + "InfoGroup/LabelGroup/Cost" + cost), 120);
			log.Dispose();
			Assert.DoesNotContain("Exception:", log.Text);
			Assert.True(shown, log.Text + game.Screen());
		}

		// The attack's end as the battle's end starts it (MonsterFSM: GuildWarAttackResultUpdateSend_Server):
		// no guardian of the attack is left (no fight runs here), so it scores 0 (GUILDWAR_RESULT_ATTACK);
		// the result window shows the defeat on Bram and leads back to the menu.
		[Fact]
		public void GuildWar_AttackResult() => GameSession.Run(game =>
		{
			JoinDawnguard(game);
			GameServer.GuildWarStanding ours = game.Server.GuildWarOf(10001), enemy = game.Server.GuildWarOf(10002);
			enemy.attend = true;
			enemy.defence.Add(new GUILDWAR_GUARDIAN { eid = 9901, cid = 800002, nLev = 5, eidUser = 9002 });
			ours.defence.Add(new GUILDWAR_GUARDIAN { eid = 301, cid = 800001, nLev = 1, eidUser = game.Server.Account.accountKey });
			OpenGuildWar(game);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Map + "Position0/GuildWarMemberBox0/TextBox/TextBoxText  \"Bram\""), 120), game.Screen());
			game.Click(Map + "Position0/GuildWarMemberBox0");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Member + "EnemyGuildMember/ID  \"0. Bram\""), 60), game.Screen());
			game.Click(Member + "EnemyGuildMember/BtnAttack");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Member + "GuildWarAttack/GuildWarDefender/InfoGroup/LabelGroup/Cost  \"0 / "), 120), game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains(Boxes + "GuildWarDefensiveTacticsItem20/"), 60), game.Screen());
			game.Click(Boxes + "GuildWarDefensiveTacticsItem20");
			game.Click(Member + "GuildWarAttack/GuildWarDefender/BtnConfirm");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && GuildWarMatchResultUI.instance != null, 300), game.Screen());

			GuildWarManager.instance.GuildWarAttackResultUpdateSend_Server(true);
			const string Window = "StageUIRoot/Camera/Panel/MiddleAnchor/GuildWarMatchResultUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "UI/Attack1/NickName  \"Bram\""), 300), game.Screen());
			Assert.Contains(Window + "UI/Attack1/GuildName  \"IronWolves\"", game.Screen());
			Assert.Equal(0, Assert.Single(ours.battles, b => b.attacker == game.Server.Account.accountKey).score);
			game.Click(Window + "BtnConfirm");
			Assert.True(game.RunUntil(() => GameSession.InMainMenu, 600), "not back in the menu:\n" + game.Screen());
			Assert.True(game.RunUntil(() => MenuBtnTopUI.topMenuMode == MenuBtnTopUI.TopMenuMode.GuildWar, 300), "not back on the guild war:\n" + game.Screen());
		});

		static GameServer.Guild JoinDawnguard(GameSession game)
		{
			GameServer.Guild dawnguard = game.Server.Guilds.Find(g => g.name == "Dawnguard");
			dawnguard.members.Find(m => m.nickName == "Aria").guildClass = (int)GUILD_CLASS.OPERATE;
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = game.Server.Account.accountKey, nickName = "Hunter", guildClass = (int)GUILD_CLASS.MASTER });
			return dawnguard;
		}
	}
}
