using Server;
using Xunit;

namespace Game.Tests
{
	// The quest, reward and account jobs run from the start, as a player reaches them.
	public class QuestJobTests
	{
		const string Options = "MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnOption";
		const string OptionWindow = "MenuContentsUI/Camera/Panel/MiddleAnchor/NewOptionGV/";
		const string InputCode = "MenuContentsUI/Camera/Panel/MiddleAnchor/InputCode/";
		const string Confirm = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";

		// The achievements tab lists the account's main quest; a finished one is claimed with its
		// reward button, the server pays the table's reward (1 crystal for quest 1) and moves the
		// slot to the group's next step, and the game adds the crystal.
		[Fact]
		public void MainQuest_ClaimPaysTheRewardAndMovesToTheNextStep() => GameSession.Run(game =>
		{
			// The new account holds the first step of the table's group; here it is done.
			game.Server.Account.mainQuests[0].progress = 1;
			game.ReachMainMenu();
			int crystals = GHGlobal.instance.UserCrystal;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnQuest");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/Quest/BtnTabAchievements");
			game.Wait(30);
			Assert.Contains("QuestItemBox/scale/QuestTitleText  \"Main quest 1\"", game.Screen());

			game.Click("MenuUI/MenuMainItemListUI/AnchorCenter/Panel/QuestItemBoxList/QuestItemBox/BtnGetReward");

			Assert.True(game.RunUntil(() => GHGlobal.instance.UserCrystal == crystals + 1, 300), "no quest reward:\n" + game.Screen());
			Assert.Equal(2, game.Server.Account.mainQuests[0].cid);
			Assert.Equal(0, game.Server.Account.mainQuests[0].progress);
			Assert.Equal(2, GHGlobal.instance.userInfo.mainQuestIDs[0]);
		});

		// The daily tab lists the server's quests (sent at check-in); the finished one is claimed,
		// the server pays its 300 gold and marks it taken (-1), and the row shows it done.
		[Fact]
		public void DailyQuest_ClaimPaysTheServerQuestReward() => GameSession.Run(game =>
		{
			const string Row = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/QuestItemBoxList/NewQuestItemBox/UI/";
			game.ReachMainMenu();
			int gold = game.Server.Account.gold;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnQuest");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/Quest/BtnTabDaily");
			game.Wait(30);
			string screen = game.Screen();
			Assert.Contains(Row + "Center/Title  \"Daily hunt\"", screen);
			// The daily reset counts down to the quests' expiry, the next midnight.
			Assert.Contains("Quest/RemainTime  \"New quests in ", screen);

			game.Click(Row + "Right/GetBtn");

			Assert.True(game.RunUntil(() => game.Server.Account.events.serverQuests[0].value == -1, 300), "no quest reward:\n" + game.Screen());
			Assert.Equal(gold + 300, game.Server.Account.gold);
			Assert.True(game.RunUntil(() => GHGlobal.instance.UserGold == gold + 300, 60), "the game kept its gold");
			Assert.Contains(Confirm + "SimpleRewardEffectPopup/MainUI/lblRewardInfo  \"Gold 300\"", game.Screen());
			game.Click(Confirm + "SimpleRewardEffectPopup/BtnClose");
			game.Wait(15);
			Assert.Contains(Row + "Complete", game.Screen());
		});

		// A finished daily quest whose reward is a hero (REWARD_TYPE 23) asks for the class first
		// (HunterChoiceUI); the class tapped is claimed on confirm and the window closes.
		[Fact]
		public void DailyQuest_HeroRewardAsksForTheClass() => GameSession.Run(game =>
		{
			const string Choice = Confirm + "HunterChoiceUI/";
			game.Server.Account.events.serverQuests.Add(new GameServer.ServerQuest { id = 5002, questType = 1, groupId = 1, actionType = 1,
				valueCount = 1, value = 1, rewardType = (int)REWARD_TYPE.eREWARD_HERO, rewardAmount = 1, name = "New hunter" });
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnQuest");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/Quest/BtnTabDaily");
			game.Wait(30);
			game.Click("MenuUI/MenuMainItemListUI/AnchorCenter/Panel/QuestItemBoxList/NewQuestItemBox#2/UI/Right/GetBtn");
			game.Wait(15);
			Assert.Contains(Choice + "SelectBoxUI/SubBox/Archer/Name  \"Archer\"", game.Screen());

			game.Click(Choice + "SelectBoxUI/SubBox/Archer");
			game.Click(Choice + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Server.Account.events.serverQuests[1].value == -1, 300), "the hero was not claimed:\n" + game.Screen());
			Assert.False(HunterChoiceUI.IsActive);
		});

		// Options, info tab -> Coupon: an empty code is refused before sending; the 16-character code
		// of the server's settings is accepted once, its gift (500 gold) is mailed and its title
		// shown. Then Options -> Recommender.
		[Fact]
		public void CouponAndRecommender_EmptyCodeIsRefusedAValidCodeMailsTheGiftAndARecommenderPays() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			game.Click(Options);
			game.Wait(30);
			game.Click(OptionWindow + "Taps/Info/Image");
			game.Wait(5);
			game.Click(OptionWindow + "InfoUI/Coupon");
			game.Wait(30);
			game.Input(InputCode + "BeforeInput/Input", "");
			game.Click(InputCode + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"Enter the coupon number."), 60), game.Screen());
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			Assert.Empty(game.Server.Account.events.usedCoupons);

			game.Input(InputCode + "BeforeInput/Input", "WELCOME2026GIFTS");
			game.Click(InputCode + "BtnConfirm");

			Assert.True(game.RunUntil(() => game.Server.Account.events.usedCoupons.Count == 1, 300), "the coupon was not used:\n" + game.Screen());
			Assert.Contains(game.Server.Account.mails, mail => mail.text == "Welcome gift" && mail.rewardType == (int)REWARD_TYPE.eREWARD_GOLD && mail.rewardInfo == 500);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"Welcome gift\""), 60), game.Screen());
			game.Wait(30);
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			game.Wait(15);
			game.Click(InputCode + "BtnClose");
			game.Wait(15);

			// Options -> Recommender: naming a known player registers them once, for 10 crystals.
			int crystals = GHGlobal.instance.UserCrystal;
			game.Click(OptionWindow + "InfoUI/Recommender");
			Assert.True(game.RunUntil(() => game.Screen().Contains(InputCode + "Title  \"Enter the nickname of the player who recommended you.\""), 120), game.Screen());
			game.Input(InputCode + "BeforeInput/Input", "Aria");
			game.Click(InputCode + "BtnConfirm");

			Assert.True(game.RunUntil(() => game.Server.Account.events.recommender == "Aria", 300), "no recommender:\n" + game.Screen());
			Assert.True(game.RunUntil(() => GHGlobal.instance.UserCrystal == crystals + 10, 60), "the game kept its crystals");
			Assert.Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"You received 10 crystals.\"", game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains(InputCode + "AfterInput/RecommenderNickname  \"Aria\""), 60), game.Screen());

			// Confirm on the registered view only closes it; the name is not sent again.
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			game.Wait(15);
			game.Click(InputCode + "BtnConfirm");
			game.Wait(60);
			Assert.DoesNotContain("No player has that nickname.", game.Screen());
			Assert.False(CouponUI.IsActive, game.Screen());
		});

		// A guardian (its info's mark) and an item (its box's button) are marked as favourites by
		// touch. Options, account tab -> link to Google when the Google identity is another member's
		// (8) that holds no account: the game asks whether to take it over and, on yes, the platform
		// maps it to the guest member (same member number), the game sends ACCOUNT_MAPPING and says
		// the account is linked; the server keeps the account under that id. Then the favourites are
		// backed up (SAVE_DATA).
		[Fact]
		public void AccountTab_LinkToGoogleAndBackUp() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			string loginId = game.Server.Account.loginId;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianMenu/BtnInventory");
			game.Wait(60);
			game.Click("MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianList/GuardianItem2");
			Assert.True(game.RunUntil(() => game.Screen().Contains("MyGuardianList/ItemInfo/GuardianName  \"Slime\""), 300), game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/MyGuardianList/ItemInfo/LikeSprite");
			Assert.Single(GHGlobal.instance.likeGuardianList.items);
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnInventory");
			game.Wait(60);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/ItemMenu/BtnItemInventory");
			Assert.True(game.RunUntil(() => game.Screen().Contains("ItemListInventory/ItemBox\n"), 300), game.Screen());
			game.Click("MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/ItemListInventory/ItemBox");
			game.Wait(30);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/NewItemInfoBox/DetailItemInfo/BtnLike");
			Assert.Single(GHGlobal.instance.likeItemList.items);

			HspNative.MappedMemberNo = 8;
			game.Click(Options);
			game.Wait(30);
			game.Click(OptionWindow + "Taps/Account/Image");
			game.Wait(5);
			Assert.Contains(OptionWindow + "AccountUI/NickName/lblNickName  \"[B39876]Nickname[-] [ffffff]Hunter[-]\"", game.Screen());

			game.Click(OptionWindow + "AccountUI/GameCenter/BG");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmUI/LabelDescription  \"This account is linked to another member. Link it to this one?\""), 300), game.Screen());
			// The old options window that runs the take-over is filled while it is up, and gone after the link.
			Assert.Contains("MiddleAnchor/OptionGV/Info/MemberNumber  \"", game.Screen());
			game.Click(Confirm + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"Your account was linked.\""), 300), game.Screen());
			Assert.Equal(HSPCore.HSPLoginType.GOOGLE, HSPCore.GetInstance().GetLoginType());
			Assert.Equal(loginId, game.Server.Account.loginId);
			game.Wait(30);
			Assert.False(OptionGV.IsActive, "the old options window stayed");
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			game.Wait(15);
			Assert.False(OptionGV.IsActive, "the old options window came back");
			game.Click(OptionWindow + "Taps/Account/Image");
			game.Wait(5);
			Assert.Contains(OptionWindow + "AccountUI/GameCenter/label  \"[e5a200]Google linked[-]\"", game.Screen());

			game.Click(OptionWindow + "AccountUI/BtnSaveToCloud");
			game.Wait(15);
			game.Click(Confirm + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"The backup was saved.\""), 300), game.Screen());
			Assert.Equal(UnityEngine.PlayerPrefs.GetString("isLikeGuardian"), game.Server.Account.events.likeGuardian);
			Assert.Equal(UnityEngine.PlayerPrefs.GetString("isLikeItem"), game.Server.Account.events.likeItem);
		});

		// Options, account tab -> link to Google when the Google identity is another member's (7)
		// and the account file holds that member's account (Rowan's, in otherAccounts):
		// IS_EXIST_MACHINE_UID finds it and the game offers to load it (AccountLoadNSave); loading
		// signs in again, moves Rowan's account to this member in place of the guest's
		// (ACCOUNT_MAPPING) and restarts.
		[Fact]
		public void AccountTab_LinkToAnIdentityWithAnAccountOffersToLoadIt() => GameSession.Run(game =>
		{
			const string Choice = Confirm + "AccountLoadNSave/";
			game.ReachMainMenu();
			string loginId = game.Server.Account.loginId;
			HspNative.MappedMemberNo = 7;
			game.Click(Options);
			game.Wait(30);
			game.Click(OptionWindow + "Taps/Account/Image");
			game.Wait(5);

			game.Click(OptionWindow + "AccountUI/GameCenter/BG");
			Assert.True(game.RunUntil(() => AccountLoadNSave.IsActive, 300), game.Screen());
			game.Wait(5);
			Assert.Contains(Choice + "LoadGroup/LoadID  \"Archer  Rowan\"", game.Screen());
			Assert.False(OptionGV.IsActive, "the old options window is up under the choice");

			game.Click(Choice + "BtnLoad");
			game.Wait(15);
			game.Click(Confirm + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"Your account was linked.\""), 600), game.Screen());
			Assert.Equal("Rowan", game.Server.Account.nickName);
			Assert.Equal(loginId, game.Server.Account.loginId);
			game.Wait(30);
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => !AccountLoadNSave.IsActive, 60), "the account choice stayed open:\n" + game.Screen());
		});

		// Options, account tab -> nickname change: a one-letter name is refused before sending;
		// another player's (Aria) is sent and refused by the server, which keeps the name and the
		// crystals; a good one is sent (CHANGE_ACCOUNT_NICKNAME, 100 crystals) and shown in the tab.
		[Fact]
		public void AccountTab_NickNameChangeRefusesAShortNameThenTakesAGoodOne() => GameSession.Run(game =>
		{
			const string Window = Confirm + "NickNameChangeWindow/";
			game.ReachMainMenu();
			int crystals = game.Server.Account.crystal + game.Server.Account.crystalFree;
			game.Click(Options);
			game.Wait(30);
			game.Click(OptionWindow + "Taps/Account/Image");
			game.Wait(5);
			game.Click(OptionWindow + "AccountUI/NickName/BtnChange");
			game.Wait(15);

			game.Input(Window + "Sub/Input", "A");
			game.Click(Window + "Sub/Cancellation/Checkbox");
			game.Click(Window + "ChangeBtn/BG");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"The nickname is too short.\""), 60), game.Screen());
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			Assert.Equal("Hunter", game.Server.Account.nickName);

			game.Input(Window + "Sub/Input", "Aria");
			game.Click(Window + "Sub/Cancellation/Checkbox");
			game.Click(Window + "ChangeBtn/BG");
			game.Wait(15);
			game.Click(Confirm + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"The server refused the request.\""), 300), game.Screen());
			Assert.Equal("Hunter", GHGlobal.UserName);
			Assert.Equal(crystals, GHGlobal.instance.userInfo.allCrystal);
			Assert.Equal(crystals, game.Server.Account.crystal + game.Server.Account.crystalFree);
			game.Wait(30);
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");

			game.Input(Window + "Sub/Input", "Hunter2");
			game.Click(Window + "Sub/Cancellation/Checkbox");
			game.Click(Window + "ChangeBtn/BG");
			game.Wait(15);
			game.Click(Confirm + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Server.Account.nickName == "Hunter2", 300), "the nickname was not changed:\n" + game.Screen());
			Assert.Equal(crystals - 100, game.Server.Account.crystal + game.Server.Account.crystalFree);
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"Your name was changed.\""), 60), game.Screen());
			Assert.Contains(OptionWindow + "AccountUI/NickName/lblNickName  \"[B39876]Nickname[-] [ffffff]Hunter2[-]\"", game.Screen());
			Assert.False(NickNameChangeWindow.IsActive);
		});

		// The menu's level-up reward button opens the warrior's rows; the level 12 warrior took the
		// level 10 row before this login (the character record's flags show it "Received") and takes
		// the level 5 row (LEVUP_REWARD: the table's 3 enchant stones and an EXP boost). The window
		// reopens after the reward list with the row taken. The class icons show the archer's rows
		// (the level 5 archer's row to take) and the magician's.
		[Fact]
		public void LevelUpReward_TakesTheReachedLevelsItemsOnce() => GameSession.Run(game =>
		{
			const string Window = "MenuContentsUI2/Camera/Panel/RightAnchor/AchieveLevelUp/UI/";
			GameServer.Character warrior = game.Server.Account.characters.Find(c => c.classType == (int)ClassType.PC_Warrior);
			warrior.level = 12;
			warrior.levelUpRewards.Add(10);
			game.Server.Account.characters.Find(c => c.classType == (int)ClassType.PC_Archer).level = 5;
			game.ReachMainMenu();
			int items = game.Server.Account.items.Count;

			game.Click("MenuUI/MenuBtnUI/Camera/Panel/CenterAnchor/BtnAchieveLevelUp");

			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "BoxOrigin1/Complete/Label  \"Received\""), 120), game.Screen());
			string screen = game.Screen();
			Assert.Contains(Window + "BoxOrigin0/Level  \"Lv 5\"", screen);
			Assert.Contains(Window + "BoxOrigin1/Level  \"Lv 10\"", screen);
			Assert.DoesNotContain(Window + "BoxOrigin1/Take", screen);

			game.Click(Window + "BoxOrigin0/Take");

			// The server (its own thread) marks the level before it adds the items: wait for the items.
			Assert.True(game.RunUntil(() => game.Server.Account.items.Count == items + 2, 300), "no reward:\n" + game.Screen());
			Assert.Contains(5, warrior.levelUpRewards);
			Assert.Contains(game.Server.Account.items, item => item.cid == 500005 && item.count == 3);
			const string Rewards = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/RewardListInfoUI/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(Rewards + "BtnClose"), 120), game.Screen());
			game.Click(Rewards + "BtnClose");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "BoxOrigin0/Complete/Label  \"Received\""), 120), game.Screen());
			Assert.DoesNotContain(Window + "BoxOrigin0/Take", game.Screen());

			game.Click(Window + "HunterIcon/Archer");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "BoxOrigin1/NotQualification"), 60), game.Screen());
			Assert.Contains(Window + "BoxOrigin0/Take", game.Screen());

			game.Click(Window + "HunterIcon/Sorceress");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "BoxOrigin0/NotQualification"), 60), game.Screen());
			Assert.Contains(Window + "BoxOrigin1/Level  \"Lv 10\"", game.Screen());
		});

		// Options, account tab -> delete account: the nickname typed and the agreement ticked, the
		// confirm sends DELETE_REDIS_INFO; the server drops the account (the next login is a new
		// player's) and the game says it closes, then closes.
		[Fact]
		public void DeleteAccount_DropsTheAccountAndClosesTheGame() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			game.Click(Options);
			game.Wait(30);
			game.Click(OptionWindow + "Taps/Account/Image");
			game.Wait(5);
			game.Click(OptionWindow + "AccountUI/BtnDeactivate");
			game.Wait(15);
			game.Input(Confirm + "NickNameChangeWindow/Sub/Input", "Hunter");
			game.Click(Confirm + "NickNameChangeWindow/Sub/Cancellation/Checkbox");
			game.Click(Confirm + "NickNameChangeWindow/ChangeBtn/BG");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "ConfirmUI/LabelDescription  \"Delete this account and all its data?\""), 60), game.Screen());

			game.Click(Confirm + "ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => game.Server.Account == null, 300), "the account stayed:\n" + game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains(Confirm + "OnlyConfirmUI/LabelDescription  \"The account was deleted. The game closes.\""), 120), game.Screen());
			game.Wait(30);
			game.Click(Confirm + "OnlyConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => UnityEngine.Engine.QuitRequested, 60), "the game did not close");
		});
	}
}
