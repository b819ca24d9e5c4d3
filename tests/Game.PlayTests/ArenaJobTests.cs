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
		const string Middle2 = "MenuContentsUI2/Camera/Panel/MiddleAnchor/";
		const string Ranks = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/";
		const string List = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianList/";

		// Monster league: the league screen (the account's record, points and grade, attempts, the season's time
		// left), the season ranking (MONSTER_ARENA_RANK), a ranker's profile (RANK_DETAILINFO), the team of two
		// deployed guardians and its cost, the match search (FIND_MONSTER_ARENA_MATCH_USER) that loads the arena
		// battle, its intro and paid entry (ENTER_MONSTER_ARENA), a match given up, and the infinite war after it.
		[Fact]
		public void League_RanksProfileTeamAndMatch() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 10;	// the arena opens at 10 (MatchMenu)
			game.Server.Account.arenaPoint = game.Server.Account.arenaPointWeek = 200;
			game.Server.Account.arenaWins = 3;
			game.Server.Account.arenaLosses = 2;
			game.Server.Account.guardians.Find(g => g.eid == 301).deployIndex = 0;
			game.Server.Account.guardians.Find(g => g.eid == 302).deployIndex = 1;
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnMatch");
			game.Wait(30);
			game.Click(Middle + "MatchMenu/EnterArena");
			Assert.True(game.RunUntil(() => LeagueInfo.monsterLeagueSeasonRankingData != null, 300), "no arena ranking came:\n" + game.Screen());
			string screen = game.Screen();
			Assert.Contains("LeagueInfo/ArenaInfo/LeagueName  \"Bronze League\"", screen);
			Assert.Contains("LeagueInfo/ArenaInfo/BattlePoint  \"200 / 1000\"", screen);
			Assert.Contains("LeagueInfo/ArenaInfo/WinningRate  \"3W 2L\"", screen);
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
			Assert.Contains(Middle + "LeagueInfo/Ranking/GaeinRanking/soloRankText  \"Solo ranking\"", screen);
			Assert.Contains(Middle + "LeagueInfo/Ranking/GuildRanking/guildRankText  \"Guild ranking\"", screen);
			// The guild tab ranks the guilds by their members' weekly points: Cleo's Starfall (420) first.
			game.Click(Middle + "LeagueInfo/Ranking/GuildRanking");
			game.Wait(15);
			Assert.Contains("MonsterLeagueRankItemList/MonsterLeagueRankItemBox0/NickName  \"Starfall\"", game.Screen());
			Assert.Contains("MonsterLeagueRankItemList/MonsterLeagueRankItemBox5/Ranking  \"6th\"", game.Screen());
			game.Click(Middle + "LeagueInfo/Ranking/GaeinRanking");
			game.Wait(15);
			game.Click(Ranks + "MonsterLeagueRankItemList/MonsterLeagueRankItemBox1");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Profile/UserName  \"Aria\""), 300), game.Screen());
			Assert.Contains(Middle + "RankerHome/Hero  \"Lv 20 Warrior\"", game.Screen());
			Assert.Contains(Middle + "RankerHome/Score  \"Season 1,800 BP\"", game.Screen());
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/BtnBack");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Middle + "LeagueInfo/BtnNext"), 300), game.Screen());
			Assert.DoesNotContain(Middle + "RankerHome/", game.Screen());
			game.Wait(30);

			game.Click(Middle + "LeagueInfo/BtnNext");
			Assert.True(game.RunUntil(() => game.Screen().Contains("LeagueMonsterChange/Guardian2/Level  \"Lv 3\""), 300), game.Screen());
			Assert.Contains("LeagueMonsterChange/Cost/TextCost  \"2 / " + GlobalData.instance.costAttributeMap[10].LeagueCost + "\"", game.Screen());
			game.Click(Middle + "LeagueMonsterChange/BtnStart");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena, 300), "the arena battle did not load:\n" + game.Screen());
			Assert.Equal("Bram", GHGlobal.instance.matchPlayerInfo.matchUserInfo.nickName);
			Assert.True(game.RunUntil(() => game.Screen().Contains("MatchInfoUI/MyGuardianIcon/UserPointWeek  \"Current: 200 BP\""), 300), "no match intro:\n" + game.Screen());

			// The intro over, the entry is paid (ENTER_MONSTER_ARENA) and both teams stand; the defender panel's
			// give-up button asks, and given up the match ends as a loss (UPDATE_MONSTER_ARENA_INFO) that
			// takes 50 points and counts as a loss on the result window, then back to the menu.
			MatchModeManager match = null;
			Assert.True(game.RunUntil(() => (match = MatchModeManager.instance) != null && GHStage.IsArenaReady && match.myGuardians.Count == 2 && match.enemyGuardians.Count == 1, 600), StageUI(game));
			Assert.Equal(4, game.Server.Account.arenaStamina);
			Assert.Contains(Defenders + "Monster1\n", game.Screen());
			game.Click(Defenders + "BtnGiveUp");
			Assert.True(game.RunUntil(() => game.Screen().Contains("ConfirmUI/LabelDescription  \"Give up this match?\""), 30), StageUI(game));
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("MatchResultUI/UI/GetPoint  \"-50\""), 300), StageUI(game));
			Assert.Contains("MatchResultUI/UI/CurrentPoint  \"150\"", game.Screen());
			Assert.Contains("MatchResultUI/UI/ResultTexts/RankValue  \"3 <color=#ffc600>W</color> / 3 L\"", game.Screen());
			Assert.Equal(150, game.Server.Account.arenaPoint);
			Assert.Equal(3, game.Server.Account.arenaLosses);
			game.Wait(30);
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/MatchResultUI/BtnConfirm");
			// Back on the league screen: the record, the points and the week's rank (3rd of 4, after Cleo and Aria).
			Assert.True(game.RunUntil(() => game.Screen().Contains("LeagueInfo/ArenaInfo/WinningRate  \"3W 3L\""), 900), "not back on the league screen:\n" + game.Screen());
			Assert.Contains("LeagueInfo/ArenaInfo/BattlePoint  \"150 / 1000\"", game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains("Season_Info/SeasonRank  \"Rank 3 (top 75%)\""), 300), game.Screen());

			// Its windows: the match record (MONSTER_ARENA_LOG) headed by the lost match, the season's record,
			// the ranking's weekly rewards (the Ranking codes) and the grades.
			game.Wait(30);
			game.Click(Middle + "LeagueInfo/BtnMatchInfo");
			Assert.True(game.RunUntil(() => game.Screen().Contains("LeagueMatchRecordItemList/LeagueMatchRecordItem/EnamyName  \"Bram\""), 300), game.Screen());
			Assert.Contains("LeagueMatchRecordItemList/LeagueMatchRecordItem/GetPoint  \"-50\"", game.Screen());
			game.Wait(30);
			game.Click(Middle2 + "LeagueMatchRecord/BtnClose");
			game.Wait(30);
			game.Click(Middle + "LeagueInfo/RightInfo/Season_Info");
			Assert.True(game.RunUntil(() => game.Screen().Contains("SeasonWeekHistory/AllJoinCount  \"6\""), 60), game.Screen());
			game.Wait(30);
			game.Click(Middle2 + "SeasonWeekHistory/BtnClose");
			game.Wait(30);
			game.Click(Middle + "LeagueInfo/BtnReward");
			Assert.True(game.RunUntil(() => game.Screen().Contains("ArenaRewardView/BtnClose"), 60), game.Screen());
			Assert.Contains("LeagueRewardViewItemList/InfiniteWarRewardViewItem/titleText  \"0～10%\"", game.Screen());
			game.Wait(30);
			game.Click(Middle2 + "ArenaRewardView/BtnClose");
			game.Wait(30);
			game.Click(Middle + "LeagueInfo/BtnLeagueReward");
			Assert.True(game.RunUntil(() => game.Screen().Contains("LeagueRewardViewItem/title  \"<color=#ffffff>Bronze League</color>\""), 60), game.Screen());
			game.Wait(30);
			game.Click(Middle2 + "LeagueRewardView/BtnClose");
			game.Wait(15);
			Assert.DoesNotContain(Middle2 + "LeagueRewardView", game.Screen());

			// The next battle, the infinite war, shows no defender panel: the match's field hid it.
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/BtnBack");
			game.Wait(60);
			game.Click(Middle + "MatchMenu/EnterInfinite");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteWarRankItemBoxList/0/NickName  \"Bram\""), 300), game.Screen());
			game.Click(Middle + "InfiniteMatchInfo/BtnNext");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteMatchMonsterChange/Item1/Price  \"300\""), 300), game.Screen());
			game.Wait(30);
			game.Click(Middle + "InfiniteMatchMonsterChange/BtnStart");
			Assert.True(game.RunUntil(() => InfiniteWarManager.instance != null && GainMoney.instance != null, 900), StageUI(game));
			Assert.DoesNotContain(Defenders, game.Screen());
		});

		// The arena's defender panel (the enemy's guardians), which only the arena's battle shows.
		const string Defenders = "StageUIRoot/Camera/NoneStaticPanel/TopLeftAnchor/MatchDefenderMosnter/";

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
			game.Server.Account.FindCharacter(game.Server.Account.startCharType).level = 16;	// the infinite war opens at 5 (MatchMenu); 16 is past the warrior's first 15 levels
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnMatch");
			game.Wait(30);
			game.Click(Middle + "MatchMenu/EnterInfinite");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteWarRankItemBoxList/0/NickName  \"Bram\""), 300), game.Screen());
			string screen = game.Screen();
			Assert.Contains("InfiniteWarRankItemBoxList/0/RatePoint  \"7,100 Points\"", screen);
			Assert.Contains("InfiniteMatchInfo/RightInfo/PlayCount/ValidPlayCount  \"5/5\"", screen);
			Assert.Contains("InfiniteMatchInfo/RightInfo/Reward/JoinRound  \"0<color=#a39080> times</color>\"", screen);
			// The ranking's rewards (the Ranking codes), by rank and percent, then by runs played.
			game.Click(Middle + "InfiniteMatchInfo/BtnRewardInfo");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteWarRewardViewItem/titleText  \"11～50%\""), 60), game.Screen());
			game.Wait(30);
			game.Click(Middle2 + "InfiniteWarRewardView/BtnTabJoinReward");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteWarRewardViewItem/rewardCount  \"500\""), 60), game.Screen());
			game.Wait(30);
			game.Click(Middle2 + "InfiniteWarRewardView/BtnClose");
			game.Wait(30);
			Assert.DoesNotContain(game.Exceptions, e => e.Contains("InfiniteWarRewardView"));

			game.Click(Middle + "InfiniteMatchInfo/BtnNext");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteMatchMonsterChange/Item1/Price  \"300\""), 300), game.Screen());
			game.Wait(30);
			int gold = game.Server.Account.gold;
			// The 5-round skip is not open yet (no best round): touched, it says from when.
			game.Click(Middle + "InfiniteMatchMonsterChange/Item2");
			Assert.True(game.RunUntil(() => game.Screen().Contains("InfiniteMatchMonsterChange/Tip/ItemInfo  \"Usable from round 5.\""), 60), game.Screen());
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
			Assert.DoesNotContain(Defenders, game.Screen());
			// The hero stands with its level's row of the level table (Player.OnStart).
			Assert.True(game.RunUntil(() => Player.SelectPlayer?.playerAttribute?.Lv == 16, 300), string.Join("\n", game.Exceptions));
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

			// Once both teams stand, the battle's end as the last enemy's death starts it (MonsterFSM): the
			// guardians' HP go to the server (CRUSADE_UPDATE), the round is won (its gold, round 2), the reply
			// opens the result window, and its confirm leads back to the menu at round 2.
			MatchModeManager match = null;
			Assert.True(game.RunUntil(() => (match = MatchModeManager.instance) != null && GHStage.IsArenaReady && match.myGuardians.Count == 2 && match.enemyGuardians.Count == 1, 600), StageUI(game));
			int gold = game.Server.Account.gold;
			CrusaderModeManager.instance.CrusaderResultUpdateSend_Server(true);
			Assert.True(game.RunUntil(() => game.Screen().Contains("CrusaderMatchResultUI/UI/RoundNum  \"Round 1\""), 300), StageUI(game));
			Assert.Contains("CrusaderMatchResultUI/UI/Reward/ItemRewardList/SimpleItemBox_General\n", game.Screen());
			Assert.Equal(gold + 100, game.Server.Account.gold);
			Assert.Equal(gold + 100, GHGlobal.instance.UserGold);
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/CrusaderMatchResultUI/BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("CrusaderMatchInfo/RoundText  \"Round 2\""), 900), "not back at round 2:\n" + game.Screen());

			// The end button: the end question shows round 2's rewards. Its HP button heals the team for the
			// code's 10 crystals (CRUSADE_COMMAND_HP_RECOVERY); its confirm opens the complete window (one round
			// cleared), whose confirm ends the crusade (CRUSADE_COMMAND_END) and offers a new team.
			const string Dialogs = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";
			int crystals = game.Server.Account.crystal + game.Server.Account.crystalFree;
			game.Server.Account.crusadeGuardians[0].hp = 40f;
			game.Wait(30);
			game.Click(Middle + "CrusaderMatchInfo/BtnEnd");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Dialogs + "RewardConfirm/BtnHpRegen\n"), 300), game.Screen());
			Assert.Contains(Dialogs + "RewardConfirm/TextTitle  \"Crusade over\"", game.Screen());
			game.Click(Dialogs + "RewardConfirm/BtnHpRegen");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Dialogs + "ConfirmUI/ConfirmButton\n"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => CrusaderModeManager.instance._nHPRecoveryCount == 1, 300), game.Screen());
			Assert.Equal(crystals - 10, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.Equal(crystals - 10, GHGlobal.instance.UserCrystal);
			Assert.All(game.Server.Account.crusadeGuardians, g => Assert.Equal(100f, g.hp));
			// With 5 crystals left the recovery is refused, and the crusade stays at round 2.
			game.Server.Account.crystal = 5;
			game.Server.Account.crystalFree = 0;
			game.Wait(30);
			game.Click(Middle + "CrusaderMatchInfo/BtnEnd");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Dialogs + "RewardConfirm/BtnHpRegen\n"), 300), game.Screen());
			game.Click(Dialogs + "RewardConfirm/BtnHpRegen");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Dialogs + "ConfirmUI/ConfirmButton\n"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			game.Wait(60);
			Assert.Equal(2, CrusaderModeManager.instance._nRound);
			Assert.Equal(1, CrusaderModeManager.instance._nHPRecoveryCount);
			Assert.DoesNotContain(Middle + "CrusaderMatchInfo/DeckBtnGroup\n", game.Screen());
			Assert.Equal(5, game.Server.Account.crystal);
			game.Wait(30);
			game.Click(Middle + "CrusaderMatchInfo/BtnEnd");
			Assert.True(game.RunUntil(() => game.Screen().Split("Panel3/CrusaderRewardItemList/SimpleItemBox_General\n").Length == 3, 300), game.Screen());
			game.Click(Dialogs + "RewardConfirm/BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Dialogs + "CrusaderCompleteWindow/BtnConfirm\n"), 60), game.Screen());
			Assert.DoesNotContain(Dialogs + "RewardConfirm/", game.Screen());
			Assert.Equal(string.Format(GetLoc.Get("_RoundClearMessage"), 1), UnityEngine.GameObject.Find(Dialogs + "CrusaderCompleteWindow/Text").GetComponent<UnityEngine.TextMesh>().text);
			game.Click(Dialogs + "CrusaderCompleteWindow/BtnConfirm");
			Assert.True(game.RunUntil(() => CrusaderModeManager.instance._nRound == 0 && game.Screen().Contains(Middle + "CrusaderMatchInfo/DeckBtnGroup\n"), 300), game.Screen());
			Assert.DoesNotContain(Dialogs + "CrusaderCompleteWindow/", game.Screen());
			Assert.Empty(game.Exceptions);
		});
	}
}
