/*
 * Turns a shortcut kind into the action that opens the matching screen or mode after every open UI
 * is closed. AllUICloseAndShortcuts builds the action through Shortcuts_CallBack and hands it to
 * GHGlobal.AllUiCloseCall to run afterward. Several actions first check a level or stage
 * requirement and show a localized tip instead of opening when it is not met. Others first chain
 * server requests.
 */
using System;
using UnityEngine;

public class ShortcutsUtile
{
	public enum ShortcutsTpye
	{
		NONE = 0,
		STAGE = 1,
		SELECT_HUNTER = 2,
		GUARDIAN_INVENTORY = 3,
		ITEM_INVENTORY = 4,
		GEM_INVENTORY = 5,
		GUARDIAN_EVOLUTION = 6,
		LUCKYBOX_GUARDIAN = 7,
		LUCKYBOX_ITEM = 8,
		ARENA = 9,
		INFINITY = 10,
		BOSSRAID = 11,
		DAY_DUNGEON = 12,
		WINDOW_DUNGEON = 13,
		DAY_QUEST = 14,
		CRUSADE = 15,
		GUILD = 16,
		GUILD_BOSS = 17,
		GUARDIAN_SUMMON = 18
	}

	/// <summary>
	/// Set only by the DAY_DUNGEON and WINDOW_DUNGEON shortcuts after the stage menu opens; nothing
	/// here resets it.
	/// </summary>
	public static ShortcutsUtile.ShortcutsTpye currentShortcutsType;

	public static void AllUICloseAndShortcuts(ShortcutsUtile.ShortcutsTpye _shortcutsTpye)
	{
		// NONE returns before any UI is closed.
		if (_shortcutsTpye == ShortcutsUtile.ShortcutsTpye.NONE)
		{
			return;
		}
		GHGlobal.AllUiCloseCall(ShortcutsUtile.Shortcuts_CallBack(_shortcutsTpye));
	}

	public static Action Shortcuts_CallBack(ShortcutsUtile.ShortcutsTpye _shortcutsTpye)
	{
		// Returns null for NONE or any value outside the listed cases, and that null is what
		// AllUiCloseCall receives.
		switch (_shortcutsTpye)
		{
		case ShortcutsUtile.ShortcutsTpye.STAGE:
			return delegate
			{
				GHSingleton<AttackMonsterMenu, AttackMonsterMenuAttribute>.instance.MeesageStartStage();
			};
		case ShortcutsUtile.ShortcutsTpye.SELECT_HUNTER:
			return delegate
			{
				GHSingleton<SelectHunter, SelectHunterAttribute>.instance.ShowUI(SelectHunter.UIType.SelectHunter, null);
			};
		case ShortcutsUtile.ShortcutsTpye.GUARDIAN_INVENTORY:
			return delegate
			{
				// Three asynchronous requests run one inside the other's callback, so the guardian
				// list opens only after the crusade formation and both guild-war requests
				// complete.
				CrusaderModeManager.instance.CrusadeFormationInit(delegate
				{
					GuildWarManager.instance.RequestGetGuildWarDefenderFromServer(delegate
					{
						GuildWarManager.instance.RequestGetGuildWarMercenaryFromServer(delegate
						{
							GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(0L, MyGuardianList.ListType.Normal);
						});
					});
				});
			};
		case ShortcutsUtile.ShortcutsTpye.ITEM_INVENTORY:
			return delegate
			{
				// Updates the character mesh before the inventory button opens the screen.
				GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.UpdateSceneCharacterMesh();
				MenuBtnUI.SetButton(MenuMainCastle.UIType.Inventory, false);
			};
		case ShortcutsUtile.ShortcutsTpye.GEM_INVENTORY:
			return delegate
			{
				MenuBtnUI.SetButton(MenuMainCastle.UIType.GemInventory, false);
			};
		case ShortcutsUtile.ShortcutsTpye.GUARDIAN_EVOLUTION:
			return delegate
			{
				CrusaderModeManager.instance.CrusadeFormationInit(delegate
				{
					GuildWarManager.instance.RequestGetGuildWarDefenderFromServer(delegate
					{
						GuildWarManager.instance.RequestGetGuildWarMercenaryFromServer(delegate
						{
							MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianEvolution, false);
						});
					});
				});
			};
		case ShortcutsUtile.ShortcutsTpye.LUCKYBOX_GUARDIAN:
			return delegate
			{
				GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.InitInMain(false, false);
			};
		case ShortcutsUtile.ShortcutsTpye.LUCKYBOX_ITEM:
			return delegate
			{
				// The two lucky box shortcuts differ only in the second argument to InitInMain.
				GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.InitInMain(false, true);
			};
		case ShortcutsUtile.ShortcutsTpye.ARENA:
			return delegate
			{
				// Requires max level 10; the same number is formatted into the tip, so change both
				// together. The other level gates follow this pattern with 5, 15 and 20.
				if (GHGlobal.instance.userInfo.MaxLevel < 10)
				{
					ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), string.Format(GetLoc.Get("_ContentsOpenLevelTip_MA"), 10), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
					return;
				}
				GHSingleton<MatchMenu, MatchMenuAttribute>.instance.MessageMatchArena();
			};
		case ShortcutsUtile.ShortcutsTpye.INFINITY:
			return delegate
			{
				if (GHGlobal.instance.userInfo.MaxLevel < 5)
				{
					ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), string.Format(GetLoc.Get("_ContentsOpenLevelTip_IW"), 5), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
					return;
				}
				GHSingleton<MatchMenu, MatchMenuAttribute>.instance.MessageMatchInfinite();
			};
		case ShortcutsUtile.ShortcutsTpye.BOSSRAID:
			return delegate
			{
				if (GHGlobal.instance.userInfo.MaxLevel < 15)
				{
					ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), string.Format(GetLoc.Get("_ContentsOpenLevelTip_BossRaid"), 15), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
					return;
				}
				GHSingleton<AttackMonsterMenu, AttackMonsterMenuAttribute>.instance.MessageMatchBossRaid();
			};
		case ShortcutsUtile.ShortcutsTpye.DAY_DUNGEON:
			return delegate
			{
				// Gates on the stage count enterable by the user's starting character class, not
				// on level; fewer than 15 shows the tip.
				if (GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].GetEnterableStageNumber() < 15)
				{
					ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), string.Format(GetLoc.Get("_ContentsOpenTip_EventDungeon"), 15), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
					return;
				}
				GHSingleton<AttackMonsterMenu, AttackMonsterMenuAttribute>.instance.MeesageStartStage();
				ShortcutsUtile.currentShortcutsType = ShortcutsUtile.ShortcutsTpye.DAY_DUNGEON;
			};
		case ShortcutsUtile.ShortcutsTpye.WINDOW_DUNGEON:
			return delegate
			{
				// Gates on CharactersMaxClearStage; below 20 shows the tip and leaves
				// currentShortcutsType unchanged.
				if (GHGlobal.instance.CharactersMaxClearStage < 20)
				{
					ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), string.Format(GetLoc.Get("_ContentsOpenTip_WindowDungeon"), 20), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
					return;
				}
				GHSingleton<AttackMonsterMenu, AttackMonsterMenuAttribute>.instance.MeesageStartStage();
				ShortcutsUtile.currentShortcutsType = ShortcutsUtile.ShortcutsTpye.WINDOW_DUNGEON;
			};
		case ShortcutsUtile.ShortcutsTpye.DAY_QUEST:
			return delegate
			{
				GHSingleton<QuestUI, QuestUIAttribute>.instance.Init();
			};
		case ShortcutsUtile.ShortcutsTpye.CRUSADE:
			return delegate
			{
				if (GHGlobal.instance.userInfo.MaxLevel < 20)
				{
					ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), string.Format(GetLoc.Get("_ContentsOpenLevelTip_Colosseum"), 20), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
					return;
				}
				GHSingleton<MatchMenu, MatchMenuAttribute>.instance.MessageMatchColosseum();
			};
		case ShortcutsUtile.ShortcutsTpye.GUILD:
			return delegate
			{
				MenuBtnUI.SetButton(MenuMainCastle.UIType.Guild, false);
			};
		case ShortcutsUtile.ShortcutsTpye.GUILD_BOSS:
			return delegate
			{
				// Fetches the user's guild info first; the raid info view opens only in the
				// request's callback.
				GuildManager.instance.GetRequestMyGuildInfo(delegate
				{
					MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.GuildRaidInfo);
				});
			};
		case ShortcutsUtile.ShortcutsTpye.GUARDIAN_SUMMON:
			return delegate
			{
				GHSingleton<GuardianSummonUI, GuardianSummonUIAttribute>.instance.Init();
			};
		}
		return null;
	}
}
