using System;
using Server;
using Xunit;

namespace Game.Tests
{
	// The arena jobs from the main menu's match button (MatchMenu), with the server stand-in's account
	// (account.json: hero max level 60, arena attempts 5, infinite war energy 5, the players Aria, Bram
	// and Cleo). The battles themselves need the 3D stage host: each job is followed to its battle scene.
	public class ArenaJobTests
	{
		const string Middle = "MenuContentsUI/Camera/Panel/MiddleAnchor/";
		const string Ranks = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/";
		const string List = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianList/";

		// Monster league: the league screen (record, grade, attempts, the season's time left), the season ranking
		// (MONSTER_ARENA_RANK), a ranker's profile (RANK_DETAILINFO), the team of two deployed guardians
		// and its cost, and the match search (FIND_MONSTER_ARENA_MATCH_USER) that loads the arena battle.
		[Fact]
		public void League_RanksProfileTeamAndMatch() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 10;	// the arena opens at 10 (MatchMenu)
			game.Server.Account.guardians.Find(g => g.eid == 301).deployIndex = 0;
			game.Server.Account.guardians.Find(g => g.eid == 302).deployIndex = 1;
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnMatch");
			game.Wait(30);
			game.Click(Middle + "MatchMenu/EnterArena");
			Assert.True(game.RunUntil(() => LeagueInfo.monsterLeagueSeasonRankingData != null, 300), "no arena ranking came:\n" + game.Screen());
			string screen = game.Screen();
			Assert.Contains("LeagueInfo/ArenaInfo/LeagueName  \"Bronze League\"", screen);
			Assert.Contains("LeagueInfo/ArenaInfo/BattlePoint  \"0 / 1000\"", screen);
			Assert.Contains("LeagueInfo/RightInfo/PlayCount/ValidPlayCount  \"5/10\"", screen);
			// The season's end (NOFITY_CALC_TIME, pushed before the ranking): the next Monday or Thursday 06:00.
			Assert.True(game.RunUntil(() => game.Screen().Contains("Tip/TipText  \"Season ends in\""), 60), game.Screen());
			TimeSpan left = DataType.GetLeagueEndDateTime(GHGlobal.GetCurrentRealDateTime()) - GHGlobal.GetCurrentRealDateTime();
			Assert.Matches("Tip/RemainTime  \"(" + left.Days + "d )?" + left.Hours + "h \\d+m\"", game.Screen());

			game.Wait(30);
			game.Click(Middle + "LeagueInfo/Ranking/GaeinRanking");
			game.Wait(15);
			screen = game.Screen();
			Assert.Contains("MonsterLeagueRankItemList/MonsterLeagueRankItemBox0/NickName  \"Cleo\"", screen);
			Assert.Contains("MonsterLeagueRankItemList/MonsterLeagueRankItemBox1/Ranking  \"2nd\"", screen);
			// The guild tab ranks the guilds by their members' weekly points: Cleo's Starfall (420) first.
			game.Click(Middle + "LeagueInfo/Ranking/GuildRanking");
			game.Wait(15);
			Assert.Contains("MonsterLeagueRankItemList/MonsterLeagueRankItemBox0/NickName  \"Starfall\"", game.Screen());
			Assert.Contains("MonsterLeagueRankItemList/MonsterLeagueRankItemBox5/Ranking  \"6th\"", game.Screen());
			game.Click(Middle + "LeagueInfo/Ranking/GaeinRanking");
			game.Wait(15);
			game.Click(Ranks + "MonsterLeagueRankItemList/MonsterLeagueRankItemBox1");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Profile/UserName  \"Aria\""), 300), game.Screen());
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/BtnBack");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Middle + "LeagueInfo/BtnNext"), 300), game.Screen());
			game.Wait(30);

			game.Click(Middle + "LeagueInfo/BtnNext");
			Assert.True(game.RunUntil(() => game.Screen().Contains("LeagueMonsterChange/Guardian2/Level  \"Lv 3\""), 300), game.Screen());
			Assert.Contains("LeagueMonsterChange/Cost/TextCost  \"2 / " + GlobalData.instance.costAttributeMap[10].LeagueCost + "\"", game.Screen());
			game.Click(Middle + "LeagueMonsterChange/BtnStart");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena, 300), "the arena battle did not load:\n" + game.Screen());
			Assert.Equal("Bram", GHGlobal.instance.matchPlayerInfo.matchUserInfo.nickName);
			Assert.Equal(5, game.Server.Account.arenaStamina);

			// The battle's end as the last enemy's death starts it (MonsterFSM): the result
			// (UPDATE_MONSTER_ARENA_INFO) on the result window, then back to the menu.
			Assert.True(game.RunUntil(() => MatchResultUI.instance != null && MatchModeManager.instance != null, 300), game.Screen());
			MatchResultUI.instance.MatchResultOpen(true);
			Assert.True(game.RunUntil(() => game.Screen().Contains("MatchResultUI/UI/GetPoint  \"+100\""), 300), StageUI(game));
			Assert.Contains("MatchResultUI/UI/CurrentPoint  \"100\"", game.Screen());
			Assert.Equal(100, game.Server.Account.arenaPoint);
			Assert.Equal(1, GHGlobal.instance.userInfo.mAWinCountSeason);
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/MatchResultUI/BtnConfirm");
			Assert.True(game.RunUntil(() => GameSession.InMainMenu, 600), "not back in the menu:\n" + game.Screen());
		});

		static string StageUI(GameSession game) => string.Join("\n", Array.FindAll(game.Screen().Split('\n'), line => line.StartsWith("StageUIRoot/Camera/Panel/")));

		// The same guardian twice in the league team: the match is refused before any search.
		[Fact]
		public void League_SameGuardianTwice_IsRefused() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 10;	// the arena opens at 10 (MatchMenu)
			game.Server.Account.guardians.Find(g => g.eid == 303).deployIndex = 0;
			game.Server.Account.guardians.Find(g => g.eid == 304).deployIndex = 1;
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnMatch");
			game.Wait(30);
			game.Click(Middle + "MatchMenu/EnterArena");
			game.Wait(30);
			game.Click(Middle + "LeagueInfo/BtnNext");
			Assert.True(game.RunUntil(() => game.Screen().Contains("LeagueMonsterChange/Guardian2/Level  \"Lv 2\""), 300), game.Screen());
			game.Click(Middle + "LeagueMonsterChange/BtnStart");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The same guardian cannot be placed twice."), 300), game.Screen());
			game.Wait(30);
			Assert.Equal(0, GHGlobal.instance.matchPlayerInfo.matchUserInfo.userUID);
			Assert.Equal(GHGlobal.GameMode.Menu, StagePropertie.GameMode);
		});

		// Infinite war: the screen (energy, best round) and its ranking (INFINITE_WAR_RANK), the team
		// screen with the revival item chosen, and the run's start (INFINITE_WAR_BEGIN) that takes one
		// energy and the item's gold and loads the battle.
		[Fact]
		public void InfiniteWar_RanksAndBegin() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 5;	// the infinite war opens at 5 (MatchMenu)
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnMatch");
			game.Wait(30);
			game.Click(Middle + "MatchMenu/EnterInfinite");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteWarRankItemBoxList/0/NickName  \"Bram\""), 300), game.Screen());
			string screen = game.Screen();
			Assert.Contains("InfiniteWarRankItemBoxList/0/RatePoint  \"7,100 Points\"", screen);
			Assert.Contains("InfiniteMatchInfo/RightInfo/PlayCount/ValidPlayCount  \"5/5\"", screen);
			Assert.Contains("InfiniteMatchInfo/RightInfo/Reward/JoinRound  \"0<color=#a39080> times</color>\"", screen);

			game.Click(Middle + "InfiniteMatchInfo/BtnNext");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteMatchMonsterChange/Item1/Price  \"300\""), 300), game.Screen());
			game.Wait(30);
			int gold = game.Server.Account.gold;
			game.Click(Middle + "InfiniteMatchMonsterChange/Item1");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteMatchMonsterChange/PriceBox/Price  \"300\""), 60), game.Screen());
			game.Click(Middle + "InfiniteMatchMonsterChange/BtnStart");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar, 300), "the infinite war did not load:\n" + game.Screen());
			Assert.Equal(4, game.Server.Account.infiniteWarStamina);
			Assert.Equal(4, GHGlobal.instance.userInfo.InfiniteWarStaminaCount);
			Assert.Equal(gold - 300, game.Server.Account.gold);
			Assert.True(GHGlobal.instance.useGuardianRevivalItem);

			// The run's end as the hero's death starts it (Player → InfiniteWarManager.PlayerDieUI), with
			// gold picked up on the way: the result (INFINITE_WAR_RESULT) on the result window, then back.
			Assert.True(game.RunUntil(() => InfiniteWarManager.instance != null && GainMoney.instance != null, 300), StageUI(game));
			GainMoney.instance.AddMoney(120);
			typeof(InfiniteWarManager).GetMethod("PlayerDieUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(InfiniteWarManager.instance, null);
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteMatchResult/PlayedRound  \"1 <color=#a39080>times</color>\""), 300), StageUI(game));
			Assert.Equal(gold - 300 + 120, game.Server.Account.gold);
			Assert.Equal(gold - 300 + 120, GHGlobal.instance.UserGold);
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/InfiniteMatchResult/BtnConfirm");
			Assert.True(game.RunUntil(() => GameSession.InMainMenu, 600), "not back in the menu:\n" + game.Screen());
		});

		// Crusade: the screen asks for the crusade's state (CRUSADE_STATUS check) and, not started, offers
		// the team set-up; starting without a team is refused before any battle; then the team by touch,
		// the enemy, the battle and its end.
		[Fact]
		public void Crusade_TeamByTouchEnemyAndBattle() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 15;	// the crusade opens at 15 (MatchMenu)
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnMatch");
			game.Wait(30);
			game.Click(Middle + "MatchMenu/EnterColosseum");
			Assert.True(game.RunUntil(() => game.Screen().Contains("CrusaderMatchInfo/myTeam/UserIDText  \"Hunter\""), 300), game.Screen());
			game.Wait(30);
			string screen = game.Screen();
			Assert.Contains(Middle + "CrusaderMatchInfo/DeckBtnGroup\n", screen);
			Assert.DoesNotContain(Middle + "CrusaderMatchInfo/TimeGroup", screen);
			Assert.Equal(0, CrusaderModeManager.instance._nRound);

			game.Click(Middle + "CrusaderMatchInfo/BtnStart");
			Assert.True(game.RunUntil(() => game.Screen().Contains("No guardians are placed."), 300), game.Screen());
			Assert.Equal(GHGlobal.GameMode.Menu, StagePropertie.GameMode);

			// The team by touch: the deck button opens the guardian list, two guardians are chosen and
			// confirmed (CRUSADE_DEPLOY, then the START status), round 1's enemy comes
			// (CRUSADE_ENEMY_FORMATION), both go to battle and the crusade's battle loads.
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/OnlyConfirmUI/ConfirmButton");
			game.Wait(30);
			game.Click(Middle + "CrusaderMatchInfo/DeckBtnGroup/BtnDeckChange");
			Assert.True(game.RunUntil(() => game.Screen().Contains(List + "GuardianItem2/") && MyGuardianList.instance.Get_isSelectOK(), 300), game.Screen());
			game.Click(List + "GuardianItem1");
			game.Wait(30);
			game.Click(List + "GuardianItem2");
			Assert.True(game.RunUntil(() => game.Screen().Contains("MyGuardianList/CrusaderCountGroup/SelectCount  \"2 / 20\""), 60), game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/MyGuardianList/BtnChange");
			game.Wait(30);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/CrusaderSelectConfirm/BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("CrusaderMatchInfo/EnemyTeam/EnemyIDText  \"Bram\""), 300), game.Screen());
			Assert.Contains("CrusaderMatchInfo/RoundText  \"Round 1\"", game.Screen());
			Assert.Equal(2, game.Server.Account.crusadeGuardians.Count);
			game.Click(Middle + "CrusaderMatchInfo/BtnRewardInfo");
			// The round's reward info (ACQUIRABLE_GROUPITEM): the two things its group item gives.
			Assert.True(game.RunUntil(() => game.Screen().Split("Panel3/CrusaderRewardItemList2/SimpleItemBox_General\n").Length == 3, 300), game.Screen());
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/CrusaderRewardInfo/BtnClose");
			game.Wait(15);
			game.Click(List.Replace("GuardianList/", "CrusaderMyGuardianList/GuardianBox_General0"));
			game.Wait(15);
			game.Click(List.Replace("GuardianList/", "CrusaderMyGuardianList/GuardianBox_General1"));
			game.Wait(15);
			game.Click(Middle + "CrusaderMatchInfo/BtnStart");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && CrusaderMatchResultUI.instance != null, 300), game.Screen());
			Assert.Equal(MatchGameType.Crusader, GHGlobal.instance.matchPlayerInfo.matchGameType);

			// The battle's end as the last enemy's death starts it (MonsterFSM): the guardians' HP go to
			// the server (CRUSADE_UPDATE) and its reply opens the result window.
			CrusaderModeManager.instance.CrusaderResultUpdateSend_Server(true);
			Assert.True(game.RunUntil(() => CrusaderMatchResultUI.instance.isPopup, 300), StageUI(game));
		});
	}
}
