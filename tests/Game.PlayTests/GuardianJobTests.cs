using System.Linq;
using Client;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The guardian jobs run from the main menu, as a player reaches them.
	public class GuardianJobTests
	{
		const string GuardianMenu = "MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianMenu/";
		const string GuardianList = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianList/";
		const string MyGuardianList = "MenuContentsUI2/Camera/Panel/MiddleAnchor/MyGuardianList/";

		// Guardians, Inventory: the list shows the account's guardians; the second box's info
		// shows the Slime; Set attacker, then the first slot's change button makes it the main
		// attacker, on the client and (GUARDIAN_DEPLOY_ATTACKER) on the server.
		[Fact]
		public void Attacker_FromTheGuardianList() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnInventory");
			Assert.True(game.RunUntil(() => game.Screen().Contains(GuardianList + "ExtendButton/SlotCount  \"6 / 100\"") && InfoReady(), 300), "the guardian list did not fill:\n" + game.Screen());
			Assert.Contains(GuardianList + "GuardianItem6", game.Screen());

			game.Click(GuardianList + "GuardianItem2");
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ItemInfo/GuardianName  \"Slime\""), 300), "no guardian info:\n" + game.Screen());
			// The stats' arrow shows the stats; their skill box opens the skill popup (GuardianSkillInfo) with the stats
			// and the Slime's active skill: its name and cool time (20 s, less 1 s for each of its skill levels above 1: 16 at Lv.5).
			const string skill = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/GuardianSkillInfo/";
			game.Click(MyGuardianList + "ItemInfo/StatOpenBtn");
			game.Click(MyGuardianList + "ItemInfo/Stat/Skill");
			Assert.True(game.RunUntil(() => game.Screen().Contains(skill + "Type  \"Tank\""), 60), "no skill popup:\n" + game.Screen());
			Assert.Contains(skill + "SkillName  \"Sticky shield\"", game.Screen());
			Assert.Contains(skill + "CoolTime  \"16\"", game.Screen());
			game.Click(skill + "BtnClose");
			game.Wait(5);
			Assert.DoesNotContain(skill, game.Screen());
			game.Click(MyGuardianList + "BtnSetAttacker");
			game.Wait(30);
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianAttacker/HelperGuardian1/BtnChange");

			long attacker = GHGlobal.instance.userInfo.attackGuardianUID;
			Assert.True(game.RunUntil(() => game.Server.Account.guardians.Any(g => g.mainAttacker == 1), 300), "the server kept no attacker:\n" + game.Screen());
			Guardian deployed = game.Server.Account.guardians.Single(g => g.mainAttacker == 1);
			Assert.Equal(attacker, deployed.eid);
			Assert.Equal(800001, deployed.cid);
		});

		// Guardians, Inventory: the favourite toggled in the Slime's panel marks its box at once; the
		// sort button's popup (GuardianSortPopup) hands the chosen sort to the list and hides: by
		// level the Lv 30 guardian comes first, then the Lv 3; by favourite the Slime, marked again.
		[Fact]
		public void SortAndFavourite_InTheGuardianList() => GameSession.Run(game =>
		{
			const string Popup = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/GuardianSortPopup/";
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnInventory");
			Assert.True(game.RunUntil(() => game.Screen().Contains(GuardianList + "GuardianItem6") && InfoReady(), 300), "the guardian list did not fill:\n" + game.Screen());
			game.Click(GuardianList + "GuardianItem2");
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ItemInfo/GuardianName  \"Slime\""), 300), "no guardian info:\n" + game.Screen());
			game.Click(MyGuardianList + "ItemInfo/LikeSprite");
			Assert.Contains(GuardianList + "GuardianItem2/UI/LikeSprite\n", game.Screen());

			game.Click(MyGuardianList + "BtnAlign");
			Assert.Contains(Popup + "BtnLike/Label  \"Liked\"", game.Screen());
			game.Click(Popup + "BtnLevel");
			Assert.True(game.RunUntil(() => game.Screen().Contains(GuardianList + "GuardianItem2/UI/Level  \"Lv 3\""), 300), "not sorted by level:\n" + game.Screen());
			Assert.Contains(GuardianList + "GuardianItem1/UI/Level  \"Lv 30\"", game.Screen());
			Assert.Contains(MyGuardianList + "BtnAlign/AlignText  \"Level\"", game.Screen());
			Assert.DoesNotContain(Popup, game.Screen());
			game.Click(MyGuardianList + "BtnAlign");
			game.Click(Popup + "BtnLike");
			Assert.True(game.RunUntil(() => game.Screen().Contains(GuardianList + "GuardianItem1/UI/LikeSprite\n"), 300), "the favourite is not first:\n" + game.Screen());
			Assert.DoesNotContain(GuardianList + "GuardianItem2/UI/LikeSprite\n", game.Screen());
		});

		// Guardians, Summon: the Goblin soul stone (12 of 10), Summon, Summon: the server takes
		// 10 stones and SoulStone/NeedGold[0] gold and adds a Goblin; the client counts the same.
		[Fact]
		public void SummonWithSoulStones_FromTheGuardianMenu() => GameSession.Run(game =>
		{
			const string summon = "MenuContentsUI/Camera/SoulStoneSubmonUI/";
			const string stone = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/SoulStoneItemList/Goblin soul stone1";
			game.ReachMainMenu();
			int gold = game.Server.Account.gold;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnSummon");
			Assert.True(game.RunUntil(() => game.Screen().Contains(stone + "/UI/HaveStoneInfo/lblStoneCnt  \"12 / 10\""), 300), "no soul stones listed:\n" + game.Screen());
			game.Click(stone);
			Assert.True(game.RunUntil(() => game.Screen().Contains(summon + "RightInfo/lblGuardianName  \"Goblin\""), 300), "the stone was not chosen:\n" + game.Screen());
			game.Click(summon + "RightInfo/SummonMatInfo/SummonBtn/BG");
			game.Wait(15);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/SummonWindow/BtnSummon");

			Assert.True(game.RunUntil(() => GHGlobal.instance.guardianInfoMap.Count == 7, 300), "nothing was summoned:\n" + game.Screen());
			// The summon's staging shows the summoned guardian, then hides.
			const string directing = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/GuardianSummonDirecting/";
			Assert.True(game.RunUntil(() => game.Screen().Contains(directing + "GuardianName  \"Goblin\""), 30), "no summon staging:\n" + game.Screen());
			Assert.True(game.RunUntil(() => !game.Screen().Contains(directing), 120), "the staging stayed:\n" + game.Screen());
			Assert.Equal(7, game.Server.Account.guardians.Count);
			Assert.Equal(800002, game.Server.Account.guardians[^1].cid);
			Assert.Equal(2, game.Server.Account.items.Single(i => i.cid == 610002).count);
			Assert.Equal(gold - 100, game.Server.Account.gold);
			Assert.Equal(game.Server.Account.gold, GHGlobal.instance.UserGold);
			Assert.True(game.RunUntil(() => game.Screen().Contains(stone + "/UI/HaveStoneInfo/lblStoneCnt  \"2 / 10\""), 300), "the stone count stayed:\n" + game.Screen());
		});

		// Guardians, Compose: the Goblin (level 3) as the base, Compose, the first guardian as
		// material, Choose: the server takes (3 + 1 star) × 1 × UpgradeGold 100 gold, gives the
		// material's level × FoodExp 10 and drops the material; the client shows the same.
		[Fact]
		public void Compose_FromTheGuardianMenu() => GameSession.Run(game =>
		{
			const string window = "MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianComposeWindow/";
			game.ReachMainMenu();
			using LogTee log = new LogTee();
			int gold = game.Server.Account.gold;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnCompose");
			Assert.True(game.RunUntil(() => BoxOfLevel(game, 3) != null && InfoReady(), 300), "the guardian list did not fill:\n" + game.Screen());
			game.Click(BoxOfLevel(game, 3));
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ItemInfo/GuardianName  \"Goblin\""), 300), "the Goblin was not chosen:\n" + game.Screen());
			game.Click(MyGuardianList + "BtnCompose");
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ComposeSelect/BaseGuardianName  \"Goblin\""), 300), "no material choice:\n" + game.Screen());
			Assert.True(game.RunUntil(() => BoxOfLevel(game, 1) != null && InfoReady(), 300), "no materials listed:\n" + game.Screen());
			game.Click(BoxOfLevel(game, 1));
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ComposeSelect/EnchantPrice  \"400\""), 300), "no material chosen:\n" + game.Screen());
			game.Click(MyGuardianList + "BtnChange");

			Assert.True(game.RunUntil(() => game.Server.Account.guardians.Count == 5 && GHGlobal.instance.guardianInfoMap.Count == 5, 300), "the compose did not go through:\n" + game.Screen());
			Guardian goblin = game.Server.Account.guardians.Single(g => g.eid == 302);
			Assert.Equal(10, goblin.exp);
			Assert.Equal(gold - 400, game.Server.Account.gold);
			Assert.Equal(game.Server.Account.gold, GHGlobal.instance.UserGold);
			Assert.True(game.RunUntil(() => GHGlobal.instance.guardianInfoMap.GetByUID(302).exp == 10, 300), "the client kept the old experience");
			Assert.Contains(window + "UI/BaseGuardian/PriceNExp/ComposePrice  \"400\"", game.Screen());
			// The preview model's MonsterFSM is gone before it could start (no exception after the result).
			game.Wait(30);
			Assert.DoesNotContain("Exception:", log.Text);
		});

		// Guardians, Compose: the Goblin 302 (level 59, 10 experience short of 60, skill level 5 and
		// 10000 gold on the server before the login; the Goblin's maxLV is 60) fed a level-1 guardian
		// reaches level 60.
		// Inventory, Awaken: step 1 (Max HP up) for AwakeNeedGold[0] with a super material or another
		// Goblin; the server takes 200 gold and the material and raises the step to 1; the result and
		// the step's icon show. Awaken again: step 2's result shows its own name (Attack up).
		[Fact]
		public void Awaken_FromTheGuardianList() => GameSession.Run(game =>
		{
			const string ready = "MenuContentsUI2/Camera/Panel/MiddleAnchor/AwakeningReady/";
			const string awakening = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianListAwakening/";
			const string complete = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/AwakeningComplete/UI/";
			Guardian goblin = game.Server.Account.guardians.Single(g => g.eid == 302);
			goblin.level = 59;
			goblin.exp = 58990;
			goblin.skillLev = 5;
			// Feeding a level-59 guardian costs (59 + 1 star) × UpgradeGold 100.
			game.Server.Account.gold = 10000;
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnCompose");
			Assert.True(game.RunUntil(() => BoxOfLevel(game, 59) != null && InfoReady(), 300), "the guardian list did not fill:\n" + game.Screen());
			game.Click(BoxOfLevel(game, 59));
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ItemInfo/GuardianName  \"Goblin\""), 300), "the Goblin was not chosen:\n" + game.Screen());
			game.Click(MyGuardianList + "BtnCompose");
			Assert.True(game.RunUntil(() => BoxOfLevel(game, 1) != null && InfoReady(), 300), "no materials listed:\n" + game.Screen());
			game.Click(BoxOfLevel(game, 1));
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ComposeSelect/EnchantPrice  \"6,000\""), 300), "no material chosen:\n" + game.Screen());
			game.Click(MyGuardianList + "BtnChange");
			Assert.True(game.RunUntil(() => goblin.level == 60 && GHGlobal.instance.guardianInfoMap.GetByUID(302).lev == 60, 300), "the Goblin did not reach level 60:\n" + game.Screen());
			game.Wait(150);
			game.Command("key Escape");
			game.Wait(30);
			game.Command("key Escape");
			game.Wait(30);

			int gold = game.Server.Account.gold, guardians = game.Server.Account.guardians.Count;
			using LogTee log = new LogTee();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnInventory");
			Assert.True(game.RunUntil(() => BoxOfLevel(game, 60) != null && InfoReady(), 300), "the guardian list did not fill:\n" + game.Screen());
			// The normal list puts the top menu in General mode, where the info shows the awaken button.
			Assert.Equal(MenuBtnTopUI.TopMenuMode.General, MenuBtnTopUI.topMenuMode);
			game.Click(BoxOfLevel(game, 60));
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ItemInfo/GuardianName  \"Goblin\"") && InfoReady(), 300), "the Goblin was not chosen:\n" + game.Screen());
			void Awaken(string step)
			{
				game.Click(MyGuardianList + "ItemInfo/AwakeningGroup/BtnAwakening");
				Assert.True(game.RunUntil(() => game.Screen().Contains(ready + "State/Stat/NextAwakeningName  \"" + step + "\""), 300), "no awakening window:\n" + game.Screen());
				Assert.True(game.RunUntil(() => game.Screen().Contains(awakening + "GuardianItem/UI/Level"), 300), "no materials listed:\n" + game.Screen());
				game.Click(awakening + "GuardianItem");
				Assert.True(game.RunUntil(() => game.Screen().Contains(ready + "State/Slot/GuardianMaterial/GuardianBox_General"), 300), "no material chosen:\n" + game.Screen());
				game.Click(ready + "BtnAwakeningStart");
				Assert.True(game.RunUntil(() => game.Screen().Contains(complete + "SkillText  \"" + step + "\""), 300), "no awakening result:\n" + game.Screen());
				Assert.Contains(complete + "SkillTitle  \"Awakened!\"", game.Screen());
				// A touch closes the result.
				game.Click(complete.TrimEnd('/'));
				Assert.True(game.RunUntil(() => InfoReady() && game.Screen().Contains(MyGuardianList + "ItemInfo/AwakeningGroup/BtnAwakening"), 300), "the result did not close:\n" + game.Screen());
			}
			Assert.Contains(MyGuardianList + "ItemInfo/AwakeningGroup/BtnAwakening", game.Screen());
			Awaken("Max HP up");
			// The window's first opening (its prefab saved hidden) throws nothing (AwakeningReady.OnDisable).
			Assert.DoesNotContain("Exception:", log.Text);
			Assert.Equal(1, goblin.awakeLev);
			Assert.Equal(guardians - 1, game.Server.Account.guardians.Count);
			Assert.Equal(gold - 200, game.Server.Account.gold);
			Assert.Equal(1, GHGlobal.instance.guardianInfoMap.GetByUID(302).awakeLev);
			Assert.Equal(game.Server.Account.gold, GHGlobal.instance.UserGold);
			// The list's info shows the first step's icon unlocked.
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ItemInfo/AwakeningGroup/Awakening1/AwakeningIcon\n"), 300), "no awakening icon:\n" + game.Screen());
			Assert.DoesNotContain(MyGuardianList + "ItemInfo/AwakeningGroup/Awakening2/AwakeningIcon\n", game.Screen());
			// Held, the icon shows its step's tip; let go, the tip goes.
			const string tip = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/GuardianAwakeningInfo/AwakeningName  \"Max HP up\"";
			Assert.True(game.Press(MyGuardianList + "ItemInfo/AwakeningGroup/Awakening1/AwakeningIcon"));
			Assert.True(game.RunUntil(() => game.Screen().Contains(tip), 30), "no tip while held:\n" + game.Screen());
			game.Release();
			Assert.DoesNotContain(tip, game.Screen());

			Awaken("Attack up");
			Assert.Equal(2, goblin.awakeLev);
		});

		// Guardians, Inventory: the Goblin 302 at its last step (awakening 4 of maxAwakeCount 4),
		// Awaken: the window says it is fully awakened, asks no gold and still lists the materials.
		[Fact]
		public void Awaken_AtTheLastStep_ShowsFullyAwakened() => GameSession.Run(game =>
		{
			const string ready = "MenuContentsUI2/Camera/Panel/MiddleAnchor/AwakeningReady/";
			Guardian goblin = game.Server.Account.guardians.Single(g => g.eid == 302);
			goblin.level = 60;
			goblin.skillLev = 5;
			goblin.awakeLev = 4;
			game.ReachMainMenu();
			using LogTee log = new LogTee();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnInventory");
			Assert.True(game.RunUntil(() => BoxOfLevel(game, 60) != null && InfoReady(), 300), "the guardian list did not fill:\n" + game.Screen());
			game.Click(BoxOfLevel(game, 60));
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ItemInfo/GuardianName  \"Goblin\"") && InfoReady(), 300), "the Goblin was not chosen:\n" + game.Screen());
			game.Click(MyGuardianList + "ItemInfo/AwakeningGroup/BtnAwakening");
			Assert.True(game.RunUntil(() => game.Screen().Contains(ready + "State/Stat/NextAwakeningName  \"Fully awakened\""), 300), "no awakening window:\n" + game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains("MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianListAwakening/GuardianItem/UI/Level"), 300), "no materials listed:\n" + game.Screen());
			Assert.Contains(ready + "State/Gold/GoldValue  \"0\"", game.Screen());
			Assert.DoesNotContain("Exception:", log.Text);
		});

		// Guardians, Inventory: the Goblin 302, Extra growth: a Wolf (exceed material of the Goblin,
		// ExceedGuardianAddExp 100) as material costs Gold[0] × Gold[1] × 1 × (0 + 1) = 100; Exceed:
		// the server takes the gold and the Wolf and raises the exceed level to 1 (Exp0 100); the
		// result shows level 0 to 1 and the first step.
		[Fact]
		public void ExtraGrowth_FromTheGuardianList() => GameSession.Run(game =>
		{
			const string growth = "MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianExtraGrowth/";
			const string material = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/ListGroup/ExtraGrowthMaterialList/GuardianItem";
			const string result = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/GuardianExtraGrowthResult/UI/";
			game.ReachMainMenu();
			using LogTee log = new LogTee();
			int gold = game.Server.Account.gold;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnInventory");
			Assert.True(game.RunUntil(() => BoxOfLevel(game, 3) != null && InfoReady(), 300), "the guardian list did not fill:\n" + game.Screen());
			game.Click(BoxOfLevel(game, 3));
			Assert.True(game.RunUntil(() => game.Screen().Contains(MyGuardianList + "ItemInfo/GuardianName  \"Goblin\"") && InfoReady(), 300), "the Goblin was not chosen:\n" + game.Screen());
			game.Click(MyGuardianList + "BtnExtraGrowth");
			Assert.True(game.RunUntil(() => game.Screen().Contains(growth + "ExceedInfo/Left_Info/Text_Exceed  \"Guardians (0 / 10)\""), 300), "no extra growth window:\n" + game.Screen());
			Assert.Equal(2, game.Screen().Split('\n').Count(l => l == material || l.StartsWith(material + "#") && !l.Substring(material.Length).Contains('/')));
			// Held, the first step's icon shows the step's tip; let go, the tip goes.
			const string tip = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/GuardianAwakeningInfo/AwakeningName  \"Attack up\"";
			Assert.True(game.Press(growth + "ExceedInfo/Right_Info/Skill_1/SkBase"));
			Assert.True(game.RunUntil(() => game.Screen().Contains(tip), 30), "no tip while held:\n" + game.Screen());
			game.Release();
			Assert.DoesNotContain(tip, game.Screen());
			game.Click(material);
			Assert.True(game.RunUntil(() => game.Screen().Contains(growth + "CommonInfo/Right_Info/Cost_Gold/Cost_Text  \"100\""), 300), "no material chosen:\n" + game.Screen());
			game.Click(growth + "BtnExceed");

			Guardian goblin = game.Server.Account.guardians.Single(g => g.eid == 302);
			Assert.True(game.RunUntil(() => goblin.exceedLevel == 1, 300), "the server did not exceed it:\n" + game.Screen());
			Assert.Equal(0, goblin.exceedExp);
			Assert.Equal(gold - 100, game.Server.Account.gold);
			Assert.Single(game.Server.Account.guardians, g => g.cid == 800003);
			Assert.True(game.RunUntil(() => game.Screen().Contains(result + "SkillBox/textSkill  \"Attack up\""), 300), "no extra growth result:\n" + game.Screen());
			Assert.Contains(result + "Level/Result_Lv  \"Lv 1\"", game.Screen());
			Assert.Equal(1, GHGlobal.instance.guardianInfoMap.GetByUID(302).exceedLevel);
			Assert.Equal(5, GHGlobal.instance.guardianInfoMap.Count);
			Assert.Equal(game.Server.Account.gold, GHGlobal.instance.UserGold);
			// The result's guardian box has its collider (GuardianBox_General turns it on).
			Assert.DoesNotContain("Exception:", log.Text);
		});

		// The castle: a touch on the deployed attacker (the Slime 301, main attacker on the server before
		// the login) zooms in on it: its info panel shows its name, level and type.
		[Fact]
		public void ZoomOnTheAttacker_FromTheCastle() => GameSession.Run(game =>
		{
			const string info = "MenuContentsUI/Camera/Panel/MiddleAnchor/MenuGuardianInfo/ItemInfo/";
			game.Server.Account.guardians.Single(g => g.eid == 301).mainAttacker = 1;
			game.ReachMainMenu();
			Assert.True(game.RunUntil(() => MenuMainCastle.instance.attackerGuardian1 != null, 300), "no attacker in the castle:\n" + game.Screen());
			game.Click("MenuContentsUI/Camera/Panel/MiddleAnchor/MenuGuardianInfo/BtnShowGuardian1");
			Assert.True(game.RunUntil(() => game.Screen().Contains(info + "GuardianName  \"Slime\""), 300), "no zoom:\n" + game.Screen());
			Assert.Contains(info + "Level  \"Lv 1\"", game.Screen());
			Assert.Contains(info + "Stat/TypeValue  \"Tank\"", game.Screen());
		});

		// The list takes touches and its info panel (when shown) has finished showing a guardian.
		static bool InfoReady()
		{
			GameObject info = GameObject.Find(MyGuardianList + "ItemInfo");
			return global::MyGuardianList.instance.Get_isSelectOK() && (info == null || info.GetComponent<MyGuardianInfoUI>().Get_isSelectOK());
		}

		// The first guardian box of the list showing that level.
		static string BoxOfLevel(GameSession game, int level)
		{
			string label = "/UI/Level  \"Lv " + level + "\"";
			string line = game.Screen().Split('\n').FirstOrDefault(l => l.StartsWith(GuardianList) && l.EndsWith(label));
			return line == null ? null : line.Substring(0, line.Length - label.Length);
		}

		// Guardians, Evolution: the Slime at its top level and skill level (306), Evolve: the
		// server takes AttributeStone NeedAttributeStone[0] fire stones and NeedGold[0] gold and
		// turns it into the Fire slime; the client counts the same stones, gold and guardians.
		[Fact]
		public void Evolve_FromTheGuardianMenu() => GameSession.Run(game =>
		{
			const string evolution = "MenuContentsUI/Camera/Panel/MiddleAnchor/GuardianEvolution/";
			const string box = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GuardianEvolutionItemList/GuardianEvolutionItem0";
			game.ReachMainMenu();
			int gold = game.Server.Account.gold;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnEvolution");
			Assert.True(game.RunUntil(() => game.Screen().Contains(box + "/UI/level  \"30\""), 300), "no guardian to evolve:\n" + game.Screen());
			Assert.Contains(evolution + "ElementalBase/Elementals/Fire/FireCnt  \"10\"", game.Screen());
			// Held, the box shows the guardian's tip; let go, the tip goes and (NGUI's click on release) the guardian is chosen.
			const string tip = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/MiniGuardianInfo/GuardianName  ";
			Assert.True(game.Press(box));
			Assert.True(game.RunUntil(() => game.Screen().Contains(tip + "\"Lv.30 Slime\""), 30), "no tip while held:\n" + game.Screen());
			game.Release();
			Assert.DoesNotContain(tip, game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains(evolution + "FixEvolution/EvolutionInfo/EvolutionPrice  \"300\""), 300), "the guardian was not chosen:\n" + game.Screen());
			// The evolution's target icon, held, shows the target's tip: its name, with no level (not owned).
			Assert.True(game.Press(evolution + "FixEvolution/EvolutionInfo/MakeTargetGuardian1/MakeTargetGuardianIcon"));
			Assert.True(game.RunUntil(() => game.Screen().Contains(tip + "\"Fire slime\""), 30), "no tip while held:\n" + game.Screen());
			game.Release();
			Assert.DoesNotContain(tip, game.Screen());
			game.Click(evolution + "FixEvolution/EvolutionInfo/BtnCompose");

			Assert.True(game.RunUntil(() => game.Server.Account.guardians.Any(g => g.cid == 800004), 300), "nothing evolved:\n" + game.Screen());
			Assert.DoesNotContain(game.Server.Account.guardians, g => g.eid == 306);
			Assert.Equal(5, game.Server.Account.items.Single(i => i.cid == 510001).count);
			Assert.Equal(gold - 300, game.Server.Account.gold);
			Assert.True(game.RunUntil(() => GHGlobal.instance.UserGold == gold - 300 && GHGlobal.instance.UserFireStone.Count == 5, 300), "the client kept the old gold or stones");
			Assert.False(GHGlobal.instance.guardianInfoMap.ContainsUID(306));
			Assert.True(GHGlobal.instance.guardianInfoMap.ContainsUID(game.Server.Account.guardians.Single(g => g.cid == 800004).eid));
			Assert.True(game.RunUntil(() => game.Screen().Contains(evolution + "ElementalBase/Elementals/Fire/FireCnt  \"5\""), 300), "the stone count stayed:\n" + game.Screen());
		});

		// Guardians, Book: the first chapter's tab and its line of the four table guardians, with
		// the count of those the account has had (userInfo.hadMonsters, from the login's HadGuardianInfo).
		[Fact]
		public void GuardianBook_FromTheGuardianMenu() => GameSession.Run(game =>
		{
			const string line = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/GuardianBookBoxList/GuardianBookBox/";
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnListBook");

			Assert.True(game.RunUntil(() => game.Screen().Contains(line + "CollectCount  \"3 / 4\""), 300), "the book did not fill:\n" + game.Screen());
			Assert.Contains(line + "SubTitleName  \"Adventurers\"", game.Screen());
			Assert.Contains("NewGuardianBook/UI/Labels/ScaleAdventurers/lblAdventurers  \"Adventurers\"", game.Screen());
			Assert.Equal(4, game.Screen().Split('\n').Count(l => l.StartsWith(line + "GuardianIcon#") && !l.Substring(line.Length).Contains('/')));

			// A touch on the line's first shown guardian (after the inactive icon template) opens its detail.
			const string detail = "MenuContentsUI/Camera/Panel/MiddleAnchor/NewGuardianBookDetailInfo/UI/";
			GuardianBookBoxIcon icon = Object.FindObjectsOfType<GuardianBookBoxIcon>().First(i => i.gameObject.activeInHierarchy && i.transform.parent.name == "GuardianBookBox");
			var row = global::GlobalData.instance.guardianCollectRateAttributeMap[icon.guardianID];
			string name = global::GlobalData.instance.monsterAttributeMap[row.GuardianBaseID].Name;
			Assert.True(game.Touch(icon.gameObject));
			Assert.True(game.RunUntil(() => game.Screen().Contains(detail + "NameTitleUI/Name  \"" + name + "\""), 300), "no detail:\n" + game.Screen());
			Assert.Contains(detail + "DetailUI/StatLabels/MaxLevel  \"(MaxLv" + row.MaxLV + ")\"", game.Screen());
			Assert.Contains(detail + "DetailUI/StatLabels/Type  \"Type\"", game.Screen());

			// A guardian that awakens (the Goblin): its detail's awakening info lists the four steps.
			const string awake = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/AwakeInfoUI/";
			game.Click(detail + "BtnBack");
			game.Wait(30);
			GuardianBookBoxIcon goblin = Object.FindObjectsOfType<GuardianBookBoxIcon>().First(i => i.gameObject.activeInHierarchy && global::GlobalData.instance.guardianCollectRateAttributeMap[i.guardianID].MaxAwakeCount > 0);
			Assert.True(game.Touch(goblin.gameObject));
			Assert.True(game.RunUntil(() => game.Screen().Contains(detail + "AwakeInfoButton\n"), 300), "no awakening info button:\n" + game.Screen());
			game.Click(detail + "AwakeInfoButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(awake + "InfoBoxs/Awake_0/lblName  \"Max HP up\""), 60), "no awakening info:\n" + game.Screen());
			Assert.Contains(awake + "InfoBoxs/Awake_3/lblName  \"Critical rate up\"", game.Screen());
			game.Click(awake + "BtnClose");
			game.Wait(5);
			Assert.DoesNotContain(awake, game.Screen());
		});

		// Guardians, Sell: the first guardian is picked (1 / 20, its price), Sell, OK; the server
		// pays GuardianSell × GuardianSellMount of its level and drops it, and so does the client.
		[Fact]
		public void SellGuardian_FromTheGuardianMenu() => GameSession.Run(game =>
		{
			const string sell = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuardianSell/";
			game.ReachMainMenu();
			int gold = game.Server.Account.gold;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnGuardianSetup");
			game.Wait(30);
			game.Click(GuardianMenu + "BtnSell");
			Assert.True(game.RunUntil(() => game.Screen().Contains(sell + "ItemList/lblBgaSpace  \"Guardian storage ( 6 / 100 )\""), 300), "the sale window did not open:\n" + game.Screen());
			game.Wait(30);
			game.Click(sell + "BtnAlign");
			Assert.Contains("GuardianSellSortPopup/BtnGrade/Label  \"Grade\"", game.Screen());
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/GuardianSellSortPopup/BtnClose");
			game.Click(GuardianList + "GuardianItem");
			Assert.True(game.RunUntil(() => game.Screen().Contains(sell + "SellItemList/SellCntLabels/lblSellCnt  \"1 / 20\""), 300), "no guardian picked:\n" + game.Screen());
			string price = game.Screen().Split('\n').Single(l => l.StartsWith(sell + "SellItemList/SellTotalGold/lblTotalGoldCnt"));
			game.Click(sell + "SellItemList/SellBtn/ImageBtn");
			game.Wait(15);
			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/ConfirmUI/ConfirmButton");

			Assert.True(game.RunUntil(() => GHGlobal.instance.guardianInfoMap.Count == 5, 300), "the sale did not go through:\n" + game.Screen());
			Assert.Equal(5, game.Server.Account.guardians.Count);
			Assert.True(game.Server.Account.gold > gold);
			Assert.Equal(game.Server.Account.gold, GHGlobal.instance.UserGold);
			Assert.EndsWith("\"" + (game.Server.Account.gold - gold) + "\"", price);
			Assert.Contains("SellResultConfirm/MainInfo/GoodsInfo/lblResultGoods  \"" + (game.Server.Account.gold - gold) + "\"", game.Screen());
		});
	}
}
