using System;
using GameServer;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The stage and dungeon jobs as a player does them, from the start, against the server
	// stand-in: the hunt menu, the map, a stage's information, the helper choice and the stage's
	// entry, its pause menu and give-up; the day dungeon's window and its run count; the window
	// dungeon's window. The battle itself needs a 3D host, so each job is followed until its stage
	// scene has started.
	public class StageJobTests
	{
		internal const string Popup = "MenuAttackMonsterPopUpUI/Camera/Anchor/Panel/Popup/";
		internal const string Helper = "SelectHelperUIRoot/HelperBoxUI/Camera1/BottomLeftAnchor/Panel/SelectHelperWindow/";
		internal const string HelperBox = "SelectHelperUIRoot/HelperBoxList/ListCamera/Panel/HelperBox1/";

		// From the main menu to the hunt menu's stage entry, after the potion question.
		static void EnterStage(GameSession game)
		{
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnAttackMonster");
			game.Wait(30);
			if (game.Screen().Contains("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton\n"))
				game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/AttackMonsterMenu/EnterStage");
		}

		// From the main menu to the map select.
		internal static void ReachMap(GameSession game)
		{
			EnterStage(game);
			Assert.True(game.RunUntil(() => GameObject.Find("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton/StageIcon") != null, 900), "the map did not start:\n" + game.Screen());
		}

		// The recommended helper chosen, the stage's start.
		internal static void StartWithHelper(GameSession game)
		{
			game.Click(HelperBox.TrimEnd('/'));
			Assert.True(game.RunUntil(() => GHGlobal.instance.userInfo.friendInfo != null, 60), "no helper chosen:\n" + game.Screen());
			game.Wait(35);
			game.Click(Helper + "BtnStartAttack");
		}

		// Stage 1: its information shows the stamina cost and, while a drop is held, its tip; with a
		// recommended helper chosen the stage is entered (ENTER_STAGE takes the cost from the account
		// and credits the helper's medals) and its scene starts.
		[Fact]
		public void Stage_EnterWithHelperStartsTheStage() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter((int)ClassType.PC_Warrior).level = 16;	// past the warrior's first 15 levels
			ReachMap(game);
			int stamina = game.Server.Account.FindCharacter(game.Server.Account.startCharType).stamina;
			int medals = game.Server.Account.medal;

			game.Click("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Popup + "content1  \"Stage 1\""), 150), "no stage information:\n" + game.Screen());
			Assert.Contains(Popup + "EnterCost/TextPrice  \"1\"", game.Screen());
			// The drops' box shows the item's tip while held (the enchant stone; the HP potion is not listed).
			const string tip = "MenuAttackMonsterPopUpUI/ItemInfoCamera/Anchor/Panel/ItemInfo/ItemName  \"Enchant stone\"";
			Assert.True(game.Press("MenuAttackMonsterItemListUI4/AnchorCenter/Panel/DropItemList/DropItemBox0"), "no drop listed:\n" + game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains(tip), 30), "no tip while held:\n" + game.Screen());
			game.Release();
			Assert.DoesNotContain(tip, game.Screen());

			game.Click(Popup + "BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains(HelperBox + "friendNickName  \"Aria\""), 300), "no recommended helper:\n" + game.Screen());

			// Starting before a helper is chosen only asks for one.
			game.Click(Helper + "BtnStartAttack");
			game.Wait(15);
			Assert.Contains("OnlyConfirmUI/TextTitle  \"Helper\"", game.Screen());
			Assert.Equal(stamina, game.Server.Account.FindCharacter(game.Server.Account.startCharType).stamina);
			game.Click("MenuAttackMonsterConfirmUI/Camera/Anchor/Panel/OnlyConfirmUI/ConfirmButton");

			StartWithHelper(game);

			Assert.True(game.RunUntil(() => GHStage.instance != null && StagePropertie.GameMode == GHGlobal.GameMode.Stage && StagePropertie.IsStageStart, 900), "the stage did not start:\n" + game.Screen());
			Assert.Equal(1001, StagePropertie.StageID);
			Assert.True(game.RunUntil(() => Player.SelectPlayer?.playerAttribute?.Lv == 16, 300), string.Join("\n", game.Exceptions));	// its level's row (Player.OnStart)
			Assert.Equal(stamina - 1, game.Server.Account.FindCharacter(game.Server.Account.startCharType).stamina);
			Assert.Equal(stamina - 1, GHGlobal.instance.CurrentCharacterStamina);
			Assert.Equal(medals + 5, game.Server.Account.medal);	// Aria is no friend
			Assert.Equal(medals + 5, GHGlobal.instance.UserMedalPoint);
		});

		// The hunt menu's stage entry with a full inventory (room for 2 items): the choice of extending or
		// selling (multipleChoice, two buttons); Sell opens the item sale instead of the map.
		[Fact]
		public void Stage_EnterWithAFullInventoryOffersToSell() => GameSession.Run(game =>
		{
			const string choice = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/multipleChoice/";
			game.Server.Account.maxItemCount = 2;
			EnterStage(game);
			Assert.True(game.RunUntil(() => game.Screen().Contains(choice + "Btn2/Text"), 60), "no choice:\n" + game.Screen());
			Assert.DoesNotContain(choice + "Btn3", game.Screen());
			game.Click(choice + "Btn2");
			Assert.True(game.RunUntil(() => game.Screen().Contains("ItemSellUI/ItemList/lblBgaSpace2  \"Inventory ( 11 / 2 )\""), 300), "no item sale:\n" + game.Screen());
			Assert.DoesNotContain(choice, game.Screen());
		});

		// Stage 1, its normal and hard cleared by the warrior: its information's hard tab, then its elite tab
		// (map 1001 plus 10000 and 20000) are chosen and the elite stage is entered. The HUD's HP potion (the
		// warrior's equipped 5) heals the hurt hero: USE_ITEM takes one from the account and the button shows 4.
		// Back (the back key) the pause menu shows the stage, its difficulty and its three clear conditions and opens
		// the options; its home button asks to give up; "no" keeps the stage, "yes" sends STAGE_GIVEUP: the castle loads
		// and the stamina paid stays paid.
		[Fact]
		public void Stage_GiveUpFromThePauseMenuReturnsToTheCastle() => GameSession.Run(game =>
		{
			Character warrior = game.Server.Account.FindCharacter((int)ClassType.PC_Warrior);
			warrior.hpPotion = 104;
			warrior.stageClear.Add(3);
			warrior.stageHardClear.Add(3);
			ReachMap(game);
			int stamina = game.Server.Account.FindCharacter(game.Server.Account.startCharType).stamina;
			game.Click("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Popup + "BtnEnterStage"), 150), "no stage information:\n" + game.Screen());
			game.Click(Popup + "BtnTabHard");
			Assert.Equal((int)DungeonType.StageHard, GHGlobal.instance.keepDifficultLevelWarrior.Get(1001));
			game.Click(Popup + "BtnTabElite");
			Assert.Equal((int)DungeonType.StageElite, GHGlobal.instance.keepDifficultLevelWarrior.Get(1001));
			game.Click(Popup + "BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains(HelperBox + "friendNickName  \"Aria\""), 300), "no recommended helper:\n" + game.Screen());
			StartWithHelper(game);
			Assert.True(game.RunUntil(() => GHStage.instance != null && StagePropertie.IsStageStart && GHMenu.instance != null, 900), "the stage did not start:\n" + game.Screen());
			Assert.Equal(21001, StagePropertie.StageID);
			game.Wait(30);

			const string Potion = "StageUIRoot/Camera/NoneStaticPanel/HUD/BottomRight/BtnHpPotion";
			Assert.Contains(Potion + "/Count  \"5\"", game.Screen());
			Assert.Contains("StageUIRoot/Camera/NoneStaticPanel/HUD/BottomLeft/virtualPad", game.Screen());
			Player.SelectPlayer.SetHP(Player.SelectPlayer.HpMax / 2);	// no monster here to hurt the hero
			game.Click(Potion);
			Assert.True(game.RunUntil(() => game.Server.Account.items.Find(i => i.eid == 104).count == 4, 60), "no potion used:\n" + game.Screen());
			Assert.Contains(Potion + "/Count  \"4\"", game.Screen());

			const string Menu = "StageUIRoot/Camera/Panel/MiddleAnchor/GHMenu/UI/";
			game.Command("key Escape");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Menu + "StageQuest/StageName  \"Stage 1\""), 60), "no pause menu:\n" + game.Screen());
			Assert.Equal(Menu + "StageQuest/StageIndex  \"Stage 1\"", Array.Find(game.Screen().Split('\n'), line => line.StartsWith(Menu + "StageQuest/StageIndex")));
			Assert.Contains(Menu + "StageQuest/StageDifficulty  \"<color=#76df19>(Elite)</color>\"", game.Screen());
			Assert.Contains(Menu + "StageQuest/StageQuest/ClearCondition1/ClearCondition  \"Take 10 hits or fewer\"", game.Screen());
			Assert.Contains(Menu + "StageQuest/StageQuest/ClearCondition2/ClearCondition  \"Clear within 3m\"", game.Screen());
			Assert.Contains(Menu + "StageQuest/StageQuest/ClearCondition3/ClearCondition  \"Reach a 20 combo\"", game.Screen());
			// Its options open the stage's option window (the auto skill's mode shown) and close back to it.
			game.Click(Menu + "MenuBtns/OptionButton");
			const string Option = "StageUIRoot/Camera/Panel/MiddleAnchor/StageOption/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Option + "SkillAutoListBox/BtnAutoSkill/AutoSkillText  \"Auto skill: all\""), 30), "no options:\n" + game.Screen());
			Assert.Contains(Option + "FixPadCheckBox/Label  \"Static pad\"", game.Screen());
			game.Click(Option + "BtnClose");
			Assert.True(game.RunUntil(() => !game.Screen().Contains(Option), 30), "the options stayed:\n" + game.Screen());
			// A "no" to the give-up question keeps the stage.
			Assert.Contains(Menu + "MenuBtns/HomeButton/New Text  \"Home\"", game.Screen());
			game.Click(Menu + "MenuBtns/HomeButton");
			Assert.True(game.RunUntil(() => GiveUpStage.instance.Live_GiveUpStageObj(), 30), "no give-up question:\n" + game.Screen());
			Assert.Contains("GiveUpStage/DefaultGiveUp  \"Give up this stage?\"", game.Screen());
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/GiveUpStage/BtnCancel");
			Assert.True(game.RunUntil(() => !GiveUpStage.instance.Live_GiveUpStageObj(), 30), "the give-up question stayed:\n" + game.Screen());
			game.Wait(15);
			Assert.NotNull(GHStage.instance);

			game.Click(Menu + "MenuBtns/HomeButton");
			Assert.True(game.RunUntil(() => GiveUpStage.instance.Live_GiveUpStageObj(), 30), "no give-up question:\n" + game.Screen());
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/GiveUpStage/BtnConfirm");

			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Menu && StagePropertie.IsStageStart, 900), "the castle did not load:\n" + game.Screen());
			Assert.Null(GHStage.instance);
			Assert.Equal(stamina - 1, game.Server.Account.FindCharacter(game.Server.Account.startCharType).stamina);
			Assert.Equal(stamina - 1, GHGlobal.instance.CurrentCharacterStamina);
		});

		// Stage 1 cleared by the level 10 warrior (its last boss's death opens the result, as MonsterFSM
		// does): UPDATE_STAGE_CLEAR_INFO gives the all-clear crystals, the exp (level 11) and a first box
		// drawn from the stage's drop group to the account; the result shows the exp and level, the first box opens to the item, the paid second box
		// is bought for crystals, and the map button (after the helper's friend offer) leads back to the map,
		// which asks for a review as the top level rose past 10.
		[Fact]
		public void Stage_ClearShowsTheRewardsAndLeadsBackToTheMap() => GameSession.Run(game =>
		{
			Character warrior = game.Server.Account.FindCharacter((int)ClassType.PC_Warrior);
			warrior.level = 10;
			ReachMap(game);
			int crystals = game.Server.Account.crystal + game.Server.Account.crystalFree;
			game.Click("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Popup + "BtnEnterStage"), 150), "no stage information:\n" + game.Screen());
			game.Click(Popup + "BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains(HelperBox + "friendNickName  \"Aria\""), 300), "no recommended helper:\n" + game.Screen());
			StartWithHelper(game);
			Assert.True(game.RunUntil(() => GHStage.instance != null && StagePropertie.IsStageStart && GHStage.IsFight, 900), "the stage did not start:\n" + game.Screen());
			game.Wait(30);

			Player.SelectPlayer.SetStageEarnedExp(1000);	// the monsters' exp: level 10's nextExp
			StageResultUI.instance.ShowUI(true);	// the last boss's death (no boss spawns here)
			const string Result = "StageUIRoot/Camera/Panel/MiddleAnchor/StageResultUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Result + "Exp  \"+"), 120), "no result:\n" + game.Screen());
			Assert.Equal(crystals + 5, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.NotEqual(0, StageResultUI.instance.dropItemID);
			Assert.Contains(game.Server.Account.items, i => i.cid == StageResultUI.instance.dropItemID);
			Assert.Contains(Result + "Level  \"Lv 11\"", game.Screen());
			Assert.Contains(Result + "Exp  \"+1000\"", game.Screen());
			Assert.Equal(11, warrior.level);
			Assert.Equal(11, GHGlobal.instance.userInfo.MaxLevel);
			game.Wait(60);
			game.Click(Result + "Box1");
			Assert.True(game.RunUntil(() => StageResultUI.instance.isOnMenuButton, 300), "the box did not open:\n" + game.Screen());
			Assert.True(StageRewardButton.SelectedItemButton.isOpenedBox);
			// The paid second box: its 10 crystals (bonusItemBoxCost) are asked, STAGE_CASH_REWARD_ITEM takes
			// them and gives the item, and a second box opens to it.
			const string Confirm = "StageUIRoot/Camera/Panel/MiddleAnchor/ConfirmUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmButton\n"), 60), "no second box offer:\n" + game.Screen());
			game.Click(Confirm + "ConfirmButton");
			Assert.True(game.RunUntil(() => StageResultUI.instance.isActiveSecondBox, 60), "no second box:\n" + game.Screen());
			Assert.Equal(crystals + 5 - 10, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.Equal(crystals + 5 - 10, GHGlobal.instance.UserCrystal);
			Item bought = game.Server.Account.items.Find(i => i.cid == StageResultUI.instance.cashStageRewardItemID);
			Assert.Equal(bought.cid, GHGlobal.inventoryItemUIDMap[bought.eid].id);
			game.Wait(30);
			game.Click(Result + "Box2");
			Assert.True(game.RunUntil(() => StageRewardButton.SelectedItemButton.name == "Box2" && StageRewardButton.SelectedItemButton.isOpenedBox, 300), "the second box did not open:\n" + game.Screen());

			game.Click(Result + "BtnSelectMap");
			// The helper (not a friend yet) is offered as a friend first; "no" goes on to the map.
			Assert.True(game.RunUntil(() => game.Screen().Contains("AddFriendWindow/FriendNickName  \"Aria\""), 60), "no friend offer:\n" + game.Screen());
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/AddFriendWindow/BtnCancel");
			Assert.True(game.RunUntil(() => GameObject.Find("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton/StageIcon") != null, 900), "the map did not load:\n" + game.Screen());
			// The top level rose past 10: the map asks for a review (answered OK).
			Assert.True(game.RunUntil(() => GHGlobal.instance.DisableReviewAnswer, 300), "no review prompt:\n" + game.Screen());
		});

		// Stage 1 cleared by the level 11 warrior with a Wolf caught (GHStage.GetGuardian): the monsters' exp raise
		// it to 12, where the evolution opens (GHGlobal.LevelUp), so the result refuses the stage list and its home
		// button leads to the castle; UPDATE_STAGE_CLEAR_INFO adds the Wolf to the account and the result names it.
		// The castle opens the level-up alarm (LevelUpAlarm), whose close button closes it.
		[Fact]
		public void Stage_ClearAtANewContentLevelLeadsHome() => GameSession.Run(game =>
		{
			game.Server.Account.FindCharacter((int)ClassType.PC_Warrior).level = 11;
			ReachMap(game);
			int wolves = game.Server.Account.guardians.FindAll(g => g.cid == 800003).Count;
			game.Click("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Popup + "BtnEnterStage"), 150), "no stage information:\n" + game.Screen());
			game.Click(Popup + "BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains(HelperBox + "friendNickName  \"Aria\""), 300), "no recommended helper:\n" + game.Screen());
			StartWithHelper(game);
			Assert.True(game.RunUntil(() => GHStage.instance != null && StagePropertie.IsStageStart && GHStage.IsFight, 900), "the stage did not start:\n" + game.Screen());
			game.Wait(30);

			GHStage.instance.getGuardianID[800003] = 1;
			Player.SelectPlayer.SetStageEarnedExp(1100);	// level 11's nextExp
			StageResultUI.instance.ShowUI(true);
			const string Result = "StageUIRoot/Camera/Panel/MiddleAnchor/StageResultUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Result + "GetGuardians  \"Wolf\""), 120), "no guardians on the result:\n" + game.Screen());
			Assert.Equal(wolves + 1, game.Server.Account.guardians.FindAll(g => g.cid == 800003).Count);
			Assert.Contains(Result + "Level  \"Lv 12\"", game.Screen());
			game.Wait(60);
			game.Click(Result + "Box1");
			Assert.True(game.RunUntil(() => StageResultUI.instance.isOnMenuButton, 300), "the box did not open:\n" + game.Screen());
			const string Confirm = "StageUIRoot/Camera/Panel/MiddleAnchor/ConfirmUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "CancelButton\n"), 60), "no second box offer:\n" + game.Screen());
			game.Click(Confirm + "CancelButton");
			game.Wait(15);
			Assert.False(game.Touch(Result + "BtnSelectMap"));
			game.Click(Result + "BtnHome");
			Assert.True(game.RunUntil(() => game.Screen().Contains("AddFriendWindow/BtnCancel\n"), 60), "no friend offer:\n" + game.Screen());
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/AddFriendWindow/BtnCancel");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Menu && StagePropertie.IsStageStart, 900), "the castle did not load:\n" + game.Screen());
			const string Alarm = "MenuContentsUI/Camera/Panel/MiddleAnchor/LevelUpAlarm/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Alarm + "TitleText  \"You reached level 12!\""), 600), "no level-up alarm:\n" + game.Screen());
			Assert.Contains("LevelUpAlarmItemList/LevelUpAlarmItem/ItemText  \"More friends allowed\"", game.Screen());
			game.Wait(30);
			game.Click(Alarm + "BtnClose");
			game.Wait(15);
			Assert.DoesNotContain(Alarm, game.Screen());
		});

		// The hero falls in stage 1: the revive window offers a
		// revive for the configured crystals; it is taken (USE_CRYSTAL) and the hero stands again. Felled
		// again by hits, the window's give-up (STAGE_GIVEUP) leads to the castle, where the growth guide
		// opens and closes back to the castle's menu.
		[Fact]
		public void Stage_HeroDiesRevivesForCrystalsOrGivesUp() => GameSession.Run(game =>
		{
			ReachMap(game);
			int crystals = game.Server.Account.crystal + game.Server.Account.crystalFree;
			game.Click("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Popup + "BtnEnterStage"), 150), "no stage information:\n" + game.Screen());
			game.Click(Popup + "BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains(HelperBox + "friendNickName  \"Aria\""), 300), "no recommended helper:\n" + game.Screen());
			StartWithHelper(game);
			Assert.True(game.RunUntil(() => GHStage.instance != null && StagePropertie.IsStageStart && GHStage.IsFight, 900), "the stage did not start:\n" + game.Screen());
			game.Wait(30);

			const string Revive = "StageUIRoot/Camera/Panel/MiddleAnchor/ReviveUI/";
			Player.SelectPlayer.SetHP(0);	// no monster here to fell the hero
			Assert.True(game.RunUntil(() => game.Screen().Contains(Revive + "BtnRevive\n"), 200), "no revive window:\n" + game.Screen());
			int price = (int)GlobalData.instance.configDataMap["CharacterRevival"];
			Assert.Contains(Revive + "BtnRevive/Price  \"" + price + "\"", game.Screen());
			game.Click(Revive + "BtnRevive");
			const string Confirm = "StageUIRoot/Camera/Panel/MiddleAnchor/ConfirmUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmButton\n"), 30), "no revive question:\n" + game.Screen());
			game.Click(Confirm + "ConfirmButton");
			Assert.True(game.RunUntil(() => game.Server.Account.crystal + game.Server.Account.crystalFree == crystals - price, 60), "no crystals taken:\n" + game.Screen());
			Assert.False(Player.SelectPlayer.IsDie());
			Assert.DoesNotContain(Revive + "BtnRevive\n", game.Screen());

			// Felled again by hits, as a monster's attack delivers them (OnAttacked; the hero's dodge rate
			// lets a few through undodged): the give-up leads to the castle, where the growth guide opens.
			for (int i = 0; i < 20 && !Player.SelectPlayer.IsDie(); i++)
			{
				Player.SelectPlayer.OnAttacked(new Attackable.AttackInfo { forceDamage = 100000, attackPosition = Player.SelectPlayer.transform.position });
				game.Wait(10);
			}
			Assert.True(Player.SelectPlayer.IsDie(), "every hit was dodged");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Revive + "BtnCancel\n"), 200), "no revive window:\n" + game.Screen());
			game.Click(Revive + "BtnCancel");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmButton\n"), 30), "no give-up question:\n" + game.Screen());
			game.Click(Confirm + "ConfirmButton");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Menu && StagePropertie.IsStageStart, 900), "the castle did not load:\n" + game.Screen());
			const string Guide = "MenuContentsUI/Camera/Panel/MiddleAnchor/GrowGuide/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Guide + "BtnClose\n"), 1200), "no growth guide:\n" + game.Screen());
			Assert.False(GHGlobal.needGrothGuide);
			game.Wait(30);
			game.Click(Guide + "BtnClose");
			Assert.True(game.RunUntil(() => !game.Screen().Contains(Guide), 60), "the growth guide stayed:\n" + game.Screen());
			Assert.Contains("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnAttackMonster\n", game.Screen());
		});

		// The window dungeon the server pushes at check-in (open this week) shows its button on the
		// map; its window gives the dungeon, its soul stone reward and the 3 runs WINDOW_DUNGEON_STAMINA
		// left. Its team needs two guardians (without them the start only asks for them); with the two
		// kept from an earlier visit, ENTER_WINDOW_DUNGEON takes a run and the stamina cost. Cleared, it
		// gives its soul stone and exp and leads back to the castle.
		[Fact]
		public void WindowDungeon_EnterTakesARunAndStamina() => GameSession.Run(game =>
		{
			ReachMap(game);
			int stamina = game.Server.Account.FindCharacter(game.Server.Account.startCharType).stamina;
			const string Window = "MenuAttackMonsterPopUpUI/Camera/Panel/WindowDungeonPopup/";
			const string Team = "MenuAttackMonsterPopUpUI/Camera/Panel/WindowDungeonGuardianChange/";
			Assert.True(game.RunUntil(() => game.Screen().Contains("MenuAttackMonsterItemListUI/WindowDungeon/BtnWindowDungeon/DungeonName  \"Window Dungeon\""), 90), "no window dungeon:\n" + game.Screen());
			game.Click("MenuAttackMonsterItemListUI/WindowDungeon/BtnWindowDungeon");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "PlayInfo/PlayCount/icon_Cnt  \"3 / 3\""), 90), "no window dungeon window:\n" + game.Screen());
			Assert.Contains(Window + "DungeonInfo/StageName  \"Goblin Window\"", game.Screen());
			Assert.Contains(Window + "DungeonInfo/lblSoulStoneName  \"Goblin soul stone\"", game.Screen());

			game.Click(Window + "BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Team + "BtnStart/StaminaCnt  \"1\""), 60), "no team window:\n" + game.Screen());
			game.Click(Team + "BtnStart");
			Assert.True(game.RunUntil(() => game.Screen().Contains("OnlyConfirmUI/LabelDescription  \"Choose a helper guardian.\""), 60), "no guardian question:\n" + game.Screen());
			Assert.Equal(0, game.Server.Account.windowDungeonRunsUsed);
			game.Click("MenuAttackMonsterConfirmUI/Camera/Anchor/Panel/OnlyConfirmUI/ConfirmButton");
			game.Click(Team + "BtnClose");

			// Each guardian slot opens the guardian list; a guardian touched there and "Select" place it in the team.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "BtnEnterStage\n"), 60), "no window dungeon window:\n" + game.Screen());
			game.Click(Window + "BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Team + "Guardian1\n"), 60), "no team window:\n" + game.Screen());
			Assert.Equal(ChooseGuardian(game, Team + "Guardian1", "GuardianItem2"), GHGlobal.windowdungeonData.guardian01UID);
			Assert.Equal(ChooseGuardian(game, Team + "Guardian2", "GuardianItem3"), GHGlobal.windowdungeonData.guardian02UID);
			Assert.Contains(Team + "Guardian2/GuardianInfoBox/GuardianBox_General\n", game.Screen());
			game.Click(Team + "BtnStart");

			Assert.True(game.RunUntil(() => game.Server.Account.windowDungeonRunsUsed == 1, 300), "not entered:\n" + game.Screen());
			Assert.Equal(stamina - 1, game.Server.Account.FindCharacter(game.Server.Account.startCharType).stamina);
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Stage01" && StagePropertie.IsStageStart, 600), "the window dungeon's scene did not load:\n" + game.Screen());
			Assert.Equal(GHGlobal.GameMode.WindowDungeon, StagePropertie.GameMode);
			game.Wait(30);

			// The boss dies (what MonsterFSM then calls on the manager; no boss spawns here): CLEAR_WINDOW_DUNGEON
			// gives the soul stone and the exp; the result shows them, its home button leads to the castle.
			int stones = game.Server.Account.items.Find(i => i.cid == 610002).count;
			WindowDungeonManager.instance.ClearWindowDungeon();
			typeof(WindowDungeonManager).GetMethod("ShowWindowDungeonResultUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(WindowDungeonManager.instance, new object[] { true });
			const string Result = "StageUIRoot/Camera/Panel/MiddleAnchor/WindowDungeonResult/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Result + "RewardInfo/RewardLabels/lblRewardCnt  \"1\""), 600), "no result:\n" + game.Screen());
			Assert.Contains(Result + "ExpGroup/ExpBar/OutputRewardExpBonus  \"+30\"", game.Screen());
			Assert.Equal(stones + 1, game.Server.Account.items.Find(i => i.cid == 610002).count);
			Assert.Equal(30, game.Server.Account.FindCharacter(game.Server.Account.startCharType).exp);
			game.Click(Result + "Buttons/Home/BG");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Menu && StagePropertie.IsStageStart, 900), "the castle did not load:\n" + game.Screen());
		});

		const string GuardianList = "MenuAttackMonsterPopUpUI/Camera/Panel/MyGuardianListMenuAttackMonster/";
		const string GuardianBoxes = "MenuAttackMonsterItemListUI2/AnchorCenter/Panel/MyGuardianListMenuAttackMonsterItems/GuardianList/";
		// A team slot touched opens the guardian list (its boxes show their guardians' levels); the box
		// touched shows its guardian in the list's panel, and "Select" places it and brings the team
		// window back.
		static long ChooseGuardian(GameSession game, string slot, string box)
		{
			game.Click(slot);
			Assert.True(game.RunUntil(() => game.Screen().Contains(GuardianBoxes + box + "\n"), 60), "no guardian list:\n" + game.Screen());
			Assert.Contains(GuardianList + "TextTitle  \"Choose a guardian\"", game.Screen());
			game.Wait(30);
			Assert.Contains(GuardianBoxes + box + "/UI/Level  \"Lv ", game.Screen());
			long uid = GameObject.Find(GuardianBoxes + box).GetComponent<GuardianBox>().guardianInfo.itemUID;
			game.Click(GuardianBoxes + box);
			var info = MyGuardianListMenuAttackMonster.instance.GetComponentsInChildren<MyGuardianInfoUI>(true)[0];
			Assert.True(game.RunUntil(() => info.guardianUID == uid && MyGuardianListMenuAttackMonster.instance.Get_isSelectOK(), 60), "the touched guardian is not shown:\n" + game.Screen());
			game.Click(GuardianList + "BtnChange");
			Assert.True(game.RunUntil(() => game.Screen().Contains(slot + "/GuardianInfoBox/GuardianBox_General\n") && !game.Screen().Contains(GuardianList + "BtnChange\n"), 60), "not placed in the team:\n" + game.Screen());
			return uid;
		}

		// From the map, the window dungeon's button, its window and the team window's start (the team kept
		// from an earlier visit) load the window dungeon's scene.
		static void EnterWindowDungeon(GameSession game)
		{
			Assert.True(game.RunUntil(() => game.Screen().Contains("MenuAttackMonsterItemListUI/WindowDungeon/BtnWindowDungeon\n"), 90), "no window dungeon:\n" + game.Screen());
			game.Click("MenuAttackMonsterItemListUI/WindowDungeon/BtnWindowDungeon");
			Assert.True(game.RunUntil(() => game.Screen().Contains("WindowDungeonPopup/BtnEnterStage\n"), 90), "no window dungeon window:\n" + game.Screen());
			game.Click("MenuAttackMonsterPopUpUI/Camera/Panel/WindowDungeonPopup/BtnEnterStage");
			Assert.True(game.RunUntil(() => game.Screen().Contains("WindowDungeonGuardianChange/BtnStart\n"), 60), "no team window:\n" + game.Screen());
			game.Click("MenuAttackMonsterPopUpUI/Camera/Panel/WindowDungeonGuardianChange/BtnStart");
			Assert.True(game.RunUntil(() => Application.loadedLevelName == "Stage01" && StagePropertie.IsStageStart, 600), "the window dungeon's scene did not load:\n" + game.Screen());
		}

		// In the window dungeon (guardians kept from an earlier visit) with the archer as the start hunter
		// (its prefab Archer_FP: the hero in the HUD's slot) the pause menu's home button asks to give up;
		// "yes" fells the hero, the defeat result sends GIVEUP_WINDOW_DUNGEON and leads to the castle; the
		// run stays used, nothing is given.
		[Fact]
		public void WindowDungeon_GiveUpFromThePauseMenu() => GameSession.Run(game =>
		{
			game.Server.Account.startCharType = (int)ClassType.PC_Archer;
			PlayerPrefs.SetInt("WindowDungeonGuardian01UID", 301);
			PlayerPrefs.SetInt("WindowDungeonGuardian02UID", 302);
			ReachMap(game);
			int stones = game.Server.Account.items.Find(i => i.cid == 610002).count;
			EnterWindowDungeon(game);
			Assert.True(game.RunUntil(() => GHMenu.instance != null, 600), "no pause menu's holder:\n" + game.Screen());
			game.Wait(60);
			Assert.True(game.Screen().Contains("StageUIRoot/Camera/NoneStaticPanel/HUD/CharacterSlots/Slot1\n"), "no hero in the HUD:\n" + string.Join("\n", game.Exceptions));
			Assert.Equal(ClassType.PC_Archer, Player.SelectPlayer.classType);

			game.Command("key Escape");
			const string Menu = "StageUIRoot/Camera/Panel/MiddleAnchor/GHMenu/UI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Menu + "MenuBtns/HomeButton\n"), 60), "no pause menu:\n" + game.Screen());
			game.Click(Menu + "MenuBtns/HomeButton");
			const string Confirm = "StageUIRoot/Camera/Panel/MiddleAnchor/ConfirmUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmButton\n"), 60), "no give-up question:\n" + game.Screen());
			game.Click(Confirm + "ConfirmButton");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Menu && StagePropertie.IsStageStart, 1200), "the castle did not load:\n" + game.Screen());
			Assert.Empty(game.Exceptions);
			Assert.Equal(1, game.Server.Account.windowDungeonRunsUsed);
			Assert.Equal(stones, game.Server.Account.items.Find(i => i.cid == 610002).count);
		});

		// A clear the server refuses (CLEAR_WINDOW_DUNGEON of a run it no longer holds: INVALID_DATA)
		// gives nothing: no soul stone in the inventory and the hero's exp stays; the result still
		// shows and its home button leads to the castle.
		[Fact]
		public void WindowDungeon_RefusedClearGivesNothing() => GameSession.Run(game =>
		{
			PlayerPrefs.SetInt("WindowDungeonGuardian01UID", 301);
			PlayerPrefs.SetInt("WindowDungeonGuardian02UID", 302);
			ReachMap(game);
			EnterWindowDungeon(game);
			game.Wait(30);

			typeof(ServerStandIn).GetField("windowDungeonGame", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(game.Server, 0L);
			int items = GHGlobal.inventoryItemUIDMap.Count;
			int exp = (int)Player.SelectPlayer.classAttribute.Exp;
			WindowDungeonManager.instance.ClearWindowDungeon();
			typeof(WindowDungeonManager).GetMethod("ShowWindowDungeonResultUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(WindowDungeonManager.instance, new object[] { true });
			const string Result = "StageUIRoot/Camera/Panel/MiddleAnchor/WindowDungeonResult/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Result + "Buttons/Home/BG\n"), 600), "no result:\n" + game.Screen());
			Assert.Equal(items, GHGlobal.inventoryItemUIDMap.Count);
			Assert.Equal(exp, (int)Player.SelectPlayer.classAttribute.Exp);
			game.Click(Result + "Buttons/Home/BG");
			Assert.True(game.RunUntil(() => StagePropertie.GameMode == GHGlobal.GameMode.Menu && StagePropertie.IsStageStart, 900), "the castle did not load:\n" + game.Screen());
		});

		// The day dungeon entered from its window with a helper (a run taken) and cleared (its last boss's
		// death): UPDATE_STAGE_CLEAR_INFO gives its crystals and a first box to the account and the
		// inventory, the result's first box and its paid second box open to the reply's items, and the
		// map button leads back to the map.
		[Fact]
		public void DayDungeon_ClearGivesItsRewards() => GameSession.Run(game =>
		{
			Character warrior = game.Server.Account.FindCharacter((int)ClassType.PC_Warrior);
			ReachMap(game);
			int crystals = game.Server.Account.crystal + game.Server.Account.crystalFree;
			const string Window = "MenuAttackMonsterPopUpUI/Camera/Panel/DayDungeonInfoUI/";
			game.Click("MenuAttackMonsterItemListUI/EventDungeon/BtnEventDungeon");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "PlayInfo/Warrior/icon_Warrior_Cnt  \"3 / 3\""), 150), "no day dungeon:\n" + game.Screen());
			game.Click(Window + "AttackStart");
			Assert.True(game.RunUntil(() => game.Screen().Contains(HelperBox + "friendNickName  \"Aria\""), 300), "no recommended helper:\n" + game.Screen());
			StartWithHelper(game);
			Assert.True(game.RunUntil(() => GHStage.instance != null && StagePropertie.IsStageStart && GHStage.IsFight, 900), "the day dungeon did not start:\n" + game.Screen());
			Assert.Equal(2, warrior.dayDungeonStamina);
			game.Wait(30);

			StageResultUI.instance.ShowUI(true);	// the last boss's death (no boss spawns here)
			const string Result = "StageUIRoot/Camera/Panel/MiddleAnchor/StageResultUI/";
			Assert.True(game.RunUntil(() => StageResultUI.instance.dropItemID != 0 && game.Screen().Contains(Result + "Box1\n"), 120), "no result:\n" + game.Screen());
			Assert.Equal(crystals + 5, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.Contains(game.Server.Account.items, i => i.cid == StageResultUI.instance.dropItemID);
			Assert.True(GHGlobal.inventoryItemUIDMap.ContainsKey(game.Server.Account.items.Find(i => i.cid == StageResultUI.instance.dropItemID).eid));
			game.Wait(60);
			// Both boxes open to the reply's items (their icons are missing art): the first box's, and the paid
			// box's, for the day dungeon's bonusItemBoxCost (10 crystals, asked and paid), which STAGE_CASH_REWARD_ITEM adds to the account.
			Assert.Equal(StageResultUI.instance.dropItemID, StageResultUI.instance.firstDropItem.id);
			game.Click(Result + "Box1");
			Assert.True(game.RunUntil(() => StageRewardButton.SelectedItemButton != null && StageRewardButton.SelectedItemButton.isOpenedBox, 300), "the box did not open:\n" + game.Screen());
			int cid = StageResultUI.instance.dropSecondID, count = game.Server.Account.items.Exists(i => i.cid == cid) ? game.Server.Account.items.Find(i => i.cid == cid).count : 0;
			const string Confirm = "StageUIRoot/Camera/Panel/MiddleAnchor/ConfirmUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmButton\n"), 60), "no second box offer:\n" + game.Screen());
			Assert.Contains("\"10 Crystals\"", game.Screen());
			game.Click(Confirm + "ConfirmButton");
			Assert.True(game.RunUntil(() => StageResultUI.instance.isActiveSecondBox, 60), "no second box:\n" + game.Screen());
			Assert.Equal(crystals + 5 - 10, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.Equal(cid, StageResultUI.instance.cashStageRewardItemID);
			Assert.Equal(cid, StageResultUI.instance.secondDropItem.id);
			Assert.Equal(count + 1, game.Server.Account.items.Find(i => i.cid == cid).count);
			game.Wait(30);
			game.Click(Result + "Box2");
			Assert.True(game.RunUntil(() => StageRewardButton.SelectedItemButton.name == "Box2" && StageRewardButton.SelectedItemButton.isOpenedBox, 300), "the second box did not open:\n" + game.Screen());
			game.Click(Result + "BtnSelectMap");
			Assert.True(game.RunUntil(() => game.Screen().Contains("AddFriendWindow/BtnCancel\n"), 60), "no friend offer:\n" + game.Screen());
			game.Click("StageUIRoot/Camera/Panel/MiddleAnchor/AddFriendWindow/BtnCancel");
			Assert.True(game.RunUntil(() => GameObject.Find("MenuAttackMonster/Anchor/Panel/FirstContinent/StageBtn/1/NumberButton/StageIcon") != null, 900), "the map did not load:\n" + game.Screen());
		});

		// The warrior has used today's day dungeon runs: the window shows 0 of 3 and its refill;
		// the refill (RESET_DAYDUNGEON) costs the code's 30 crystals and gives the 3 runs back, as its notice says.
		[Fact]
		public void DayDungeon_RefillGivesThreeRunsForCrystals() => GameSession.Run(game =>
		{
			Character warrior = game.Server.Account.FindCharacter((int)ClassType.PC_Warrior);
			warrior.dayDungeonStamina = 0;
			int crystals = game.Server.Account.crystal + game.Server.Account.crystalFree;
			ReachMap(game);
			const string Window = "MenuAttackMonsterPopUpUI/Camera/Panel/DayDungeonInfoUI/";
			const string Refill = "MenuAttackMonsterConfirmUI/Camera/Anchor/Panel/DayDungeonRefillConfirm/";

			game.Click("MenuAttackMonsterItemListUI/EventDungeon/BtnEventDungeon");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "PlayInfo/Warrior/icon_Warrior_Cnt  \"0 / 3\""), 150), "no day dungeon:\n" + game.Screen());
			game.Click(Window + "PlayInfo/Warrior/WarriorRefillIcon");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Refill + "TextBox/NeedInfo/NeedCnt  \"30 crystals\""), 60), "no refill question:\n" + game.Screen());
			game.Click(Refill + "BtnConfirm");

			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "PlayInfo/Warrior/icon_Warrior_Cnt  \"3 / 3\""), 150), "not refilled:\n" + game.Screen());
			Assert.Contains("\"The Warrior's day dungeon runs are refilled.\"", game.Screen());
			Assert.Equal(Definition.DAY_DUNGEON_COUNT_MAX, warrior.dayDungeonStamina);
			Assert.Equal(crystals - 30, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.Equal(crystals - 30, GHGlobal.instance.UserCrystal);
		});
	}
}
